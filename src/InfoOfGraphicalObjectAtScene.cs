/// <summary>
/// A texture placed on the scene as a Photoshop layer describes it: its name, the top left corner
/// and the size, in pixels.
/// </summary>
public class InfoOfGraphicalObjectAtScene
{
    private string nameOfTexture;
    private int_vector2 coordinatesOfTopLeftCorner;
    private int widthOfTexture;
    private int heightOfTexture;

    public void setNameOfTexture(string name)
    {
        nameOfTexture = name;
    }

    public void setCoordinatesOfTopLeftCorner(int_vector2 coordinates)
    {
        coordinatesOfTopLeftCorner = coordinates;
    }

    public void setWidthOfTexture(int width)
    {
        widthOfTexture = width;
    }

    public void setHeightOfTexture(int height)
    {
        heightOfTexture = height;
    }
}
