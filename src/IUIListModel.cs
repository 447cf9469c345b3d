/// <summary>
/// The values behind the rows of a ui_list; a row asks for the value at its own index.
/// </summary>
public interface IUIListModel
{
    object getElementAt(int index);
}
