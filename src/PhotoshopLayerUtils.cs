using System.Collections.Generic;
using UnityEngine;
using System.IO;

/// <summary>
/// Класс для работы с объектами Photoshop слоев для приведения к объекту информации 2D-объекта на 3D-сцене.
/// </summary>
public class PhotoshopLayerUtils
{
    /// <summary>
    /// Получить объект координат левого верхнего угла 2D объекта из XML в виде строковой записи.
    /// </summary>
    /// <param name="layerObject">Объекта Photoshop слоя.</param>
    /// <returns>Объект координат левого верхнего угла 2D объекта.</returns>
    public static int_vector2 parseCoordinatesOfTopLeftCorner(layer layerObject)
    {
        // Splits on the last comma, so "120,45" gives (120, 45). A value without a comma, or with
        // a non-numeric part, throws.
        int_vector2 calculatedCoordinates = new int_vector2(int.Parse(layerObject.coors.Substring(0, layerObject.coors.LastIndexOf(","))), int.Parse(layerObject.coors.Substring(layerObject.coors.LastIndexOf(",") + 1)));

        return calculatedCoordinates;
    }

    /// <summary>
    /// Получить информационный объект 2D спрайта на 3D-сцене из объекта Photoshop слоя.
    /// </summary>
    /// <param name="layer">Объект Photoshop слоя.</param>
    /// <returns>Информационный объект 2D спрайта на 3D-сцене.</returns>
    public static InfoOfGraphicalObjectAtScene parseAllData(layer layer)
    {
        InfoOfGraphicalObjectAtScene result = new InfoOfGraphicalObjectAtScene();
        result.setNameOfTexture(layer.name);
        result.setCoordinatesOfTopLeftCorner(parseCoordinatesOfTopLeftCorner(layer));
        // Width and height must be integer strings, otherwise int.Parse throws. The attribute is
        // named heigth, as in the XML.
        result.setWidthOfTexture(int.Parse(layer.width));
        result.setHeightOfTexture(int.Parse(layer.heigth));

        return result;
    }

    /// <summary>
    /// Создает коллекцию-сопоставление информационной записи 2D спрайта в 3D сцене к их названию из спецификации Photoshop слоя.
    /// </summary>
    /// <returns>Коллекция-сопоставление информационной записи 2D спрайта в 3D сцене к их названию.</returns>
    public static Dictionary<string, InfoOfGraphicalObjectAtScene> create_MapOfInfosOfGraphicalObjectsAtScene_FromXML(string xmlFilePath = "")
    {
        // An empty path means the default file in the data folder; the backslash separator is
        // Windows style.
        FileInfo theSourceFile = new FileInfo(((xmlFilePath == string.Empty) ? Application.dataPath + "\\textures_to_objects.xml" : xmlFilePath));

        Dictionary<string, InfoOfGraphicalObjectAtScene> MapOfInfosOfGraphicalObjectsAtScene_abstractedFromXmlFile = new Dictionary<string, InfoOfGraphicalObjectAtScene>();

        layers readingLayers = xml_utils.readLayerObjects(theSourceFile);

        // The layer name is the key, so two layers with the same name make Add throw.
        foreach (layer layer in readingLayers)
        {
            string nameOfLayerObject = layer.name;
            InfoOfGraphicalObjectAtScene resultInformation = parseAllData(layer);
            // Throws on a duplicate layer name instead of keeping either entry.
            MapOfInfosOfGraphicalObjectsAtScene_abstractedFromXmlFile.Add(nameOfLayerObject, resultInformation);
        }

        return MapOfInfosOfGraphicalObjectsAtScene_abstractedFromXmlFile;
    }

    /// <summary>
    /// Создать словарь объектов Photoshop слоев из XML файла.
    /// </summary>
    /// <returns>Словарь объектов Photoshop слоев из XML файла.</returns>
    public static Dictionary<string, layer> createDictionaryOfLayerObjectsFromXmlFile()
    {
        // Always reads the default file; there is no path parameter here.
        FileInfo theSourceFile = new FileInfo(Application.dataPath + "\\textures_to_objects.xml");
        Dictionary<string, layer> MapOfInfosOfGraphicalObjectsAtScene_abstractedFromXmlFile = new Dictionary<string, layer>();

        layers readingLayers = xml_utils.readLayerObjects(theSourceFile);

        foreach (layer layer in readingLayers)
        {
            string nameOfLayerObject = layer.name;
            // Stores the raw layer with its string attributes, nothing parsed; a duplicate name
            // throws.
            MapOfInfosOfGraphicalObjectsAtScene_abstractedFromXmlFile.Add(nameOfLayerObject, layer);
        }

        return MapOfInfosOfGraphicalObjectsAtScene_abstractedFromXmlFile;
    }

    /// <summary>
    /// Создает коллекцию-сопоставление координат к их названиям спрайтов.
    /// </summary>
    /// <returns>Коллекция-сопоставление координат к их названиям спрайтов.</returns>
    public static Dictionary<string, int_vector2> processXmlFileWithCoords()
    {
        // Parses only the coordinates, so bad width or height values do not fail here.
        FileInfo theSourceFile = new FileInfo(Application.dataPath + "\\textures_to_objects.xml");

        Dictionary<string, int_vector2> MapOfSpriteCoordinatesAndNamesOfTextures_abstractedFromXmlFile = new Dictionary<string, int_vector2>();

        layers readingLayers = xml_utils.readLayerObjects(theSourceFile);

        foreach(layer layer in readingLayers)
        {
            string nameOfLayerObject = layer.name;
            int_vector2 calculatedCoordinates = parseCoordinatesOfTopLeftCorner(layer);
            // Throws on a duplicate layer name, as the other loaders do.
            MapOfSpriteCoordinatesAndNamesOfTextures_abstractedFromXmlFile.Add(nameOfLayerObject, calculatedCoordinates);
        }

        return MapOfSpriteCoordinatesAndNamesOfTextures_abstractedFromXmlFile;
    }

}
