using System;
using System.IO;
using UnityEngine;
using Xunit;

// Picture layers: PhotoshopLayerUtils reads the layer description textures_to_objects.xml from
// the data folder (the path joined with a backslash, as the Windows editor had it).
public class PictureLayersTests : SceneTest
{
	[Fact]
	public void ALayerDescriptionOfTwoLayersGivesTwoObjectsAtTheirCoordinatesAndANameTwiceIsRefused()
	{
		string dataPath = Host.ResourcesPath, folder = Path.Combine(Path.GetTempPath(), "layers-" + Guid.NewGuid().ToString("N"));
		Host.ResourcesPath = Path.Combine(folder, "Assets");
		Directory.CreateDirectory(Host.ResourcesPath);
		try
		{
			string file = Application.dataPath + "\\textures_to_objects.xml";
			File.WriteAllText(file, "<layers><layer name=\"sky\" coors=\"120,45\" width=\"800\" heigth=\"300\"/>"
				+ "<layer name=\"castle\" coors=\"300,410\" width=\"200\" heigth=\"250\"/></layers>");
			var coordinates = PhotoshopLayerUtils.processXmlFileWithCoords();
			Assert.Equal(2, coordinates.Count);
			Assert.Equal(new int_vector2(120, 45), coordinates["sky"]);
			Assert.Equal(new int_vector2(300, 410), coordinates["castle"]);
			Assert.Equal(new[] { "sky", "castle" }, PhotoshopLayerUtils.create_MapOfInfosOfGraphicalObjectsAtScene_FromXML().Keys);
			Assert.Equal("250", PhotoshopLayerUtils.createDictionaryOfLayerObjectsFromXmlFile()["castle"].heigth);

			// Two layers under one name: the description is refused.
			File.WriteAllText(file, "<layers><layer name=\"sky\" coors=\"1,2\" width=\"1\" heigth=\"1\"/><layer name=\"sky\" coors=\"3,4\" width=\"1\" heigth=\"1\"/></layers>");
			Assert.Throws<ArgumentException>(() => PhotoshopLayerUtils.create_MapOfInfosOfGraphicalObjectsAtScene_FromXML());
		}
		finally
		{
			Host.ResourcesPath = dataPath;
			Directory.Delete(folder, true);
		}
	}
}
