/*
 * Tap-to-edit text field drawn with a sprite background and a TextMesh child. A click on this
 * textbox starts editing through the native keyboard. A click elsewhere, or the keyboard reporting
 * done, ends editing and raises InputDone with the text. While editing, the TextMesh follows the
 * keyboard's current text and the background shows focusedColor. Update does nothing until
 * ValidateInputParameters passes and the textbox is visible.
 */
using UnityEngine;

public class textbox : MonoBehaviour
{
    public native_keyboard nativeKeyboard;
    public GameObject textField;
    public int maxLength;
    public Color focusedColor = Color.white;
    public bool readOnly;

    /// <summary>
    /// True only when both the background sprite and the text mesh are rendering; setting it shows
    /// or hides both.
    /// </summary>
    public bool visible
    {
        get
        {
            return
                GetComponent<SpriteRenderer>().enabled
                &&
                textField.GetComponent<MeshRenderer>().enabled;
        }

        set
        {
            GetComponent<SpriteRenderer>().enabled = value;
            textField.GetComponent<MeshRenderer>().enabled = value;
        }
    }

    /// <summary>
    /// Starts with an empty handler, so raising it never needs a null check. The text is passed as
    /// the sender and the event args are null.
    /// </summary>
    public event System.EventHandler InputDone
        = (s, e) => { return; };

    private bool inputActivated = false;
    private Color originalColor = Color.white;
    static System.EventHandler vk;

    public void Clear()
    {
        if (textField == null || textField.GetComponent<TextMesh>() == null)
        {
            print("Отсутствует ссылка на игровой объект, представляющий текстовое поле ввода/вывода, или у этого объекта отсутствует компонент TextMesh!");
            return;
        }

        textField.GetComponent<TextMesh>().text = string.Empty;
    }

    /// <summary>
    /// Returns to idle and clears the shown text, without raising InputDone.
    /// </summary>
    public void Reset()
    {
        Clear();
        inputActivated = false;
        RestoreOriginalColor();
        nativeKeyboard.turnOff();
    }

    /// <summary>
    /// Reads the keyboard's text before turning the keyboard off, then raises InputDone with that
    /// text.
    /// </summary>
    public void StopEditing()
    {
        string text = nativeKeyboard.inputText();

        inputActivated = false;
        RestoreOriginalColor();
        nativeKeyboard.turnOff();

        InputDone(text, null);
    }

    public string GetText()
    {
        if (textField == null || textField.GetComponent<TextMesh>() == null)
        {
            print("Отсутствует ссылка на игровой объект, представляющий текстовое поле ввода/вывода, или у этого объекта отсутствует компонент TextMesh!");
            return string.Empty;
        }

        return textField.GetComponent<TextMesh>().text;
    }

    public bool IsEditing()
    {
        return inputActivated;
    }

    void Update()
    {
        if (!ValidateInputParameters() || !visible)
        {
            return;
        }

        if (Input.GetMouseButtonDown(0))
        {
            // Gathers every 2D collider under the pointer so overlapping controls are all checked.
            // Focus goes to this textbox only if it is among them.
            System.Collections.Generic.List<GameObject> gameObjectsPointedAt = new System.Collections.Generic.List<GameObject>();

            foreach (var collider2DPointedAt in Physics2D.OverlapPointAll((Vector2)Camera.main.ScreenToWorldPoint(Input.mousePosition)))
            {
                gameObjectsPointedAt.Add(collider2DPointedAt.gameObject);
            }

            var textboxesPointedAt = GameObjectsFilters.ExtractTextboxes(gameObjectsPointedAt);

            bool mouseDowndOnCurrentInputControl = false;

            foreach (var textbox in textboxesPointedAt)
            {
                if (textbox == this.gameObject)
                {
                    mouseDowndOnCurrentInputControl = true;
                    break;
                }
            }

            if (mouseDowndOnCurrentInputControl)
            {
                // A click on a textbox that is already editing, or that is readOnly, changes
                // nothing.
                if (!IsEditing() && !readOnly)
                {
                    inputActivated = true;
                    ChangeColorOnFocused();
                    nativeKeyboard.turnOn(maxLength);
                }
            }
            else if (IsEditing())
            {
                // A click anywhere else ends editing.
                StopEditing();
            }
        }

        if (inputActivated)
        {
            TextMesh textMeshComponentOfTextField = textField.GetComponent<TextMesh>();

            // When the keyboard reports done, the final text is written and InputDone is raised
            // once, because inputActivated is cleared first. Otherwise the mesh is updated only
            // when the keyboard's current text differs from it.
            if (nativeKeyboard.inputDone())
            {
                inputActivated = false;
                RestoreOriginalColor();
                textMeshComponentOfTextField.text = nativeKeyboard.inputText();
                InputDone(nativeKeyboard.inputText(), null);
            }
            else if (textMeshComponentOfTextField.text != nativeKeyboard.currentText())
            {
                textMeshComponentOfTextField.text = nativeKeyboard.currentText();
            }
        }
    }

    void ChangeColorOnFocused()
    {
        SpriteRenderer spriteRendererControlBackgroundComponent = GetComponent<SpriteRenderer>();
        // Saves the background color so RestoreOriginalColor can undo the focus tint. Before the
        // first focus, the saved color is white.
        originalColor = spriteRendererControlBackgroundComponent.color;
        spriteRendererControlBackgroundComponent.color = focusedColor;
    }

    void RestoreOriginalColor()
    {
        GetComponent<SpriteRenderer>().color = originalColor;
    }

    /// <summary>
    /// Checks, in order, the keyboard, the TextMesh, the background sprite and a maxLength of at
    /// least 1. It logs the first problem found and returns false.
    /// </summary>
    bool ValidateInputParameters()
    {
        if (nativeKeyboard == null)
        {
            print("Отсутствует ссылка на скрипт, управляющий вводом с клавиатуры (nativeKeyboard)");
            return false;
        }

        if (textField == null || textField.GetComponent<TextMesh>() == null)
        {
            print("Отсутствует ссылка на игровой объект, представляющий текстовое поле ввода/вывода, или у этого объекта отсутствует компонент TextMesh!");
            return false;
        }

        if (GetComponent<SpriteRenderer>() == null)
        {
            print("У выбранного элемента управления отсутствует компонент SpriteRenderer!");
            return false;
        }

        if (maxLength < 1)
        {
            print("Максимальное допустимое количество символов в текстовом поле (maxLength) должно быть больше 0!");
            return false;
        }

        return true;
    }
}
