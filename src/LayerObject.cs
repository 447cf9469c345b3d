using System.Collections.Generic;
using System.Xml.Serialization;

/// <summary>
/// Класс объектов Photoshop слоев.
/// </summary>
[System.Serializable]
[XmlRoot("layer")]
public class layer
{
    /// <summary>
    /// Название Photoshop слоя.
    /// </summary>
    [XmlAttribute]
    public string name { get; set; }

    /// <summary>
    /// Координаты верхнего левого угла Photoshop слоя.
    /// </summary>
    [XmlAttribute]
    public string coors { get; set; }

    /// <summary>
    /// Ширина Photoshop слоя.
    /// </summary>
    [XmlAttribute]
    public string width { get; set; }

    /// <summary>
    /// Высота Photoshop слоя.
    /// </summary>
    [XmlAttribute]
    public string heigth { get; set; }
}

/// <summary>
/// Класс коллекуии объектов Photoshop слоев.
/// </summary>
[XmlRoot("layers")]
public class layers : List<layer>
{
}
