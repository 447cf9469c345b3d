/*
 * Instantiates the text prefab, sets the font and size on its TextMesh, lays the text out through
 * its TextArea, and sets its render sorting before returning it.
 */
using UnityEngine;

public class TextFactory : MonoBehaviour {
    public Font font;
    public GameObject textMeshPrefab;

    public GameObject CreateText(string text, int fontSize = 36, float maxWidth = 10.0f) {

        GameObject textObject = Instantiate(textMeshPrefab) as GameObject;
        TextMesh textMesh = textObject.GetComponent<TextMesh>();
        textMesh.fontSize = fontSize;
        textMesh.font = font;

        // The prefab must carry TextArea and MeshRenderer as well as TextMesh; RedrawText runs
        // only after both the width and the text are set.
        TextArea textArea = textObject.GetComponent<TextArea>();
        textArea.MaxWidth = maxWidth;
        textArea.Text = text;
        textArea.RedrawText();

        MeshRenderer meshRenderer = textObject.GetComponent<MeshRenderer>();
        meshRenderer.sortingLayerID = 3;
        meshRenderer.sortingOrder = 100;

        return textObject;
    }
}
