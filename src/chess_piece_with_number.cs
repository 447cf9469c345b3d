/*
 * Shows an integer on two TextMesh objects, a normal one and a highlighted one, and switches which
 * of them is active. Zero is shown as empty text.
 */
using UnityEngine;

public class chess_piece_with_number : MonoBehaviour {

  [SerializeField]
  private int number;

  [SerializeField]
  private GameObject normalText;

  [SerializeField]
  private GameObject highlightText;

  private TextMesh[] textMeshes;

  /// <summary>
  /// textMeshes is filled only here, so changeNumber and removeNumber need Start to have run first.
  /// </summary>
  void Start() {
    textMeshes = new TextMesh[] {
      normalText.GetComponent<TextMesh>(),
      highlightText.GetComponent<TextMesh>(),
    };

    setText( number == 0 ? string.Empty : number.ToString());
  }

  public void changeNumber(int value) {
    if (value == number) {
      return;
    }

    number = value;
    print ("new number: " + value);
    setText( number == 0 ? string.Empty : number.ToString());
  }

  public void removeNumber() {
    print ("number removed");
    setText(string.Empty);
  }

  public int getNumber()  {
    return number;
  }

  public int Number {
    get { 
      return number;
    }

    // Unlike changeNumber, the setter leaves the shown text as it is.
    set {
      number = value;
    }
  }

  public void highlightNumber() {
    normalText.SetActive(false);
    highlightText.SetActive(true);
  }

  public void removeHighlight() {
    normalText.SetActive(true);
    highlightText.SetActive(false);
  }

  private void setText(string text) {
    foreach (var textMesh in textMeshes) {
      textMesh.text = text;
    }
  }

}
