using System.Xml.Serialization;

/// <summary>
/// Root of the description of castle parts that xml_utils reads. No game code reads anything from it
/// and no such description is in the project, so it holds nothing yet.
/// </summary>
[XmlRoot("PartsOfCastles")]
public class PartsOfCastles
{
}
