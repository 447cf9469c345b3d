/*
 * XML-serializable list of visual_description_part under root element visual_description_parts.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

[XmlRoot("visual_description_parts")]
public class visual_description_parts : List<visual_description_part>
{
}
