/*
 * These are XML data classes. A part holds a number and entry elements. An entry holds theme, id
 * and description elements. A description holds resource, text and optional x, y and maxWidth
 * numbers. A separate root lists sound effects, each with one description resource. The optional
 * numbers pass through string attributes, formatted and parsed with the invariant culture so the
 * decimal separator does not depend on the locale.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
[System.Xml.Serialization.XmlTypeAttribute(TypeName="part")]
public class visual_description_part
{
    [System.Xml.Serialization.XmlAttributeAttribute]
    public int number { get; set; }
    
    [System.Xml.Serialization.XmlElementAttribute(Type = typeof(visual_description_entry), ElementName = "entry")]
    public visual_description_entry[] entries;
}

[Serializable]
public class visual_description_entry{
	[System.Xml.Serialization.XmlAttributeAttribute]
	public string theme { get; set; }
	[System.Xml.Serialization.XmlAttributeAttribute]
	public string id { get; set; }

    [System.Xml.Serialization.XmlElementAttribute(Type = typeof(visual_description), ElementName = "description")]
	public visual_description[] descriptions;


}
[Serializable]
[System.Xml.Serialization.XmlRootAttribute("description")]
public class visual_description
{    	
	[System.Xml.Serialization.XmlAttributeAttribute()]
	public string resource { get; set; }
	
	[System.Xml.Serialization.XmlAttributeAttribute()]
	public string text { get; set; }
	
	/// <summary>
	/// The serializer skips this property and reads and writes the string twin below instead.
	/// </summary>
	[System.Xml.Serialization.XmlIgnore]
	public Nullable<float> x { get; set; }
	
	[System.Xml.Serialization.XmlIgnore]
	public Nullable<float> y { get; set; }

    [System.Xml.Serialization.XmlIgnore]
    public Nullable<float> maxWidth { get; set; }

	// .NET's XmlSerializer takes no nullable attribute, so x, y and maxWidth are read as text.
	[System.Xml.Serialization.XmlAttributeAttribute("x")]
	public string xText { get { return Format(x); } set { x = Parse(value); } }
	[System.Xml.Serialization.XmlAttributeAttribute("y")]
	public string yText { get { return Format(y); } set { y = Parse(value); } }
	[System.Xml.Serialization.XmlAttributeAttribute("maxWidth")]
	public string maxWidthText { get { return Format(maxWidth); } set { maxWidth = Parse(value); } }

	/// <summary>
	/// A null value returns a null string, which XmlSerializer does not write, so an unset number
	/// leaves no attribute.
	/// </summary>
	static string Format(float? value) { return value.HasValue ? value.Value.ToString(System.Globalization.CultureInfo.InvariantCulture) : null; }
	/// <summary>
	/// The setter runs only when the attribute is present, so an absent attribute leaves the value
	/// null. A present attribute must parse as a number or float.Parse throws.
	/// </summary>
	static float? Parse(string text) { return float.Parse(text, System.Globalization.CultureInfo.InvariantCulture); }
}
/// <summary>
/// The root element is descriptions_of_sound_effects, and each list item is written as a
/// sound_effect element through its XmlType name.
/// </summary>
[System.Xml.Serialization.XmlRootAttribute("descriptions_of_sound_effects")]
public class entries_of_descriptions_of_sound_effects : List<entry_of_description_of_sound_effect> { }

[Serializable]
[System.Xml.Serialization.XmlTypeAttribute(TypeName = "sound_effect")]
public class entry_of_description_of_sound_effect
{
    [System.Xml.Serialization.XmlAttributeAttribute]
    public string id { get; set; }
    
    [System.Xml.Serialization.XmlElementAttribute(Type = typeof(description_of_sound_effect), ElementName = "description")]
    public description_of_sound_effect descriptionOfSoundEffect;
}

[Serializable]
public class description_of_sound_effect
{
    [System.Xml.Serialization.XmlAttributeAttribute]
    public string resource { get; set; }
}
