/*
 * Turns XML text into objects of the layers, PartsOfCastles, visual_description_parts and
 * entries_of_descriptions_of_sound_effects types, and turns objects back into XML strings. Every
 * reader follows the same path. It wraps the TextAsset text in a StringReader, or opens the file
 * by its full path with a StreamReader. It then builds an XmlReader on that, deserializes with a
 * serializer from createXmlSerializer, closes the reader and returns the result. Malformed XML, or
 * a document that does not fit the target type, makes Deserialize throw, and the exception reaches
 * the caller.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;

public class xml_utils
{
	// получить информацию об объектах на слоях уровня
	public static layers readLayerObjects(TextAsset textAsset)
	{
		XmlReader xmlReader = XmlReader.Create(new StringReader(textAsset.text));
		
		XmlSerializer xmlSerializer = createXmlSerializer(typeof(layers));
		// The as cast yields null instead of throwing if the deserialized object is not a layers
		// instance.
		layers obj = xmlSerializer.Deserialize(xmlReader) as layers;
		
		xmlReader.Close();
		
		return obj;
	}
	/// <summary>
	/// Same as the TextAsset overload, but reads the file from disk through its full path.
	/// </summary>
	public static layers readLayerObjects(FileInfo xmlFileInfo)
	{
		XmlReader xmlReader = XmlReader.Create(new StreamReader(xmlFileInfo.FullName));
			
		XmlSerializer xmlSerializer = createXmlSerializer(typeof(layers));
		layers obj = xmlSerializer.Deserialize(xmlReader) as layers;
		
		xmlReader.Close();
		
		return obj;
		
	}
	
	// получить информацию о деталях частей замков
	//(несколькими загружаемыми частями объекты)
	//(состав загружаемых частей)
	//(координаты и состав перекрывающиъ объектов)
	public static PartsOfCastles readInfoAboutPartsOfCastles(FileInfo xmlFileInfo)
	{
		XmlReader xmlReader = XmlReader.Create(new StreamReader(xmlFileInfo.FullName));
		
		XmlSerializer xmlSerializer = createXmlSerializer(typeof(PartsOfCastles));
		PartsOfCastles obj = xmlSerializer.Deserialize(xmlReader) as PartsOfCastles;
		
		xmlReader.Close();
		
		return obj;
	}
	public static PartsOfCastles readInfoAboutPartsOfCastles(TextAsset xmlFile)
	{
		XmlReader xmlReader = XmlReader.Create(new StringReader(xmlFile.text));
		
		XmlSerializer xmlSerializer = createXmlSerializer(typeof(PartsOfCastles));
		PartsOfCastles obj = xmlSerializer.Deserialize(xmlReader) as PartsOfCastles;
		
		xmlReader.Close();
		
		return obj;
	}
	
	// получить информацию о визуальных описаниях
	public static visual_description_parts readVisualDescriptions(TextAsset textAsset)
	{
		XmlReader xmlReader = XmlReader.Create(new StringReader(textAsset.text));
		
		XmlSerializer xmlSerializer = createXmlSerializer(typeof(visual_description_parts));
		visual_description_parts obj = xmlSerializer.Deserialize(xmlReader) as visual_description_parts;
		
		xmlReader.Close();
		
		return obj;
	}
	
	// получить информацию о словарных описаниях звуковых эффектов
	public static entries_of_descriptions_of_sound_effects readDescriptionsOfSoundEffects
		(TextAsset textAsset)
	{
		XmlReader xmlReader = XmlReader.Create(new StringReader(textAsset.text));
		
		XmlSerializer xmlSerializer = createXmlSerializer(typeof(entries_of_descriptions_of_sound_effects));
		entries_of_descriptions_of_sound_effects obj = xmlSerializer.Deserialize(xmlReader) 
			as entries_of_descriptions_of_sound_effects;
		
		xmlReader.Close();
		
		return obj;
	}	
	
	public static string serialize<T>(T obj)
	{
		var serializer = createXmlSerializer(typeof(T));
		// OmitXmlDeclaration leaves out the leading <?xml ...?> line.
		XmlWriterSettings settings = new XmlWriterSettings () {
			            OmitXmlDeclaration = true,
		}; 
		
		StringWriter strWriter = new StringWriter();
		
		var writer = XmlWriter.Create(strWriter, settings);
		// A namespace list holding only the empty name stops the serializer from adding its
		// default xsi and xsd namespace declarations to the root element.
		XmlSerializerNamespaces ns = new XmlSerializerNamespaces(new XmlQualifiedName[]{XmlQualifiedName.Empty});
		
		serializer.Serialize(writer, obj, ns);
		
		return strWriter.ToString();
	}
	
	/// <summary>
	/// Every reader and serialize go through here, so each serializer also lists its target type
	/// among its extra types.
	/// </summary>
	private static XmlSerializer createXmlSerializer(Type type)
	{
		return new XmlSerializer(type, new Type[] { type });
	}
}
