using UnityEngine;

/// <summary>
/// Wraps the text of the TextMesh beside it into lines no wider than MaxWidth (world units), breaking
/// between words. The width of a line is measured on the text's own renderer, so the font and size
/// must be set before RedrawText.
/// </summary>
public class TextArea : MonoBehaviour
{
    public float MaxWidth { get; set; }

    public string Text { get; set; }

    public void RedrawText()
    {
        TextMesh textMesh = GetComponent<TextMesh>();
        string wrapped = string.Empty;
        string line = string.Empty;

        foreach (string word in Text.Split(' '))
        {
            string longerLine = line == string.Empty ? word : line + " " + word;
            textMesh.text = longerLine;

            // A word wider than the area on its own still gets a line of its own.
            if (line != string.Empty && GetComponent<Renderer>().bounds.size.x > MaxWidth)
            {
                wrapped += line + "\n";
                line = word;
            }
            else
            {
                line = longerLine;
            }
        }

        textMesh.text = wrapped + line;
    }
}
