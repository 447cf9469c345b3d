/*
 * Runs a multiplication exercise on the bottle grid. Four target cells are made clickable; the
 * user clicks a cap, types a number on the on-screen keyboard, and the answer is checked against
 * row times column. Each frame, Update first turns a click into a selected cell (currentPos). Once
 * keyboard input is done, it either reports a miss with a sound, or reveals the product, drops the
 * cell from expectedPositions and highlights the next target. The episode finishes when the list
 * is empty, and listeners such as the hint learn each outcome through CorrectNumber and
 * IncorrectNumber.
 */
using System;
using System.Collections.Generic;
using CoroutinesExtension;
using UnityEngine;

public class activity_39 : AbstractEpisode
{
    [SerializeField] private bottle_holder bottleHolder;
    [SerializeField] private visual_manager visualManager;
    [SerializeField] private string failSoundID;
    [SerializeField] private native_keyboard keyboard;
    /// <summary>
    /// Both events start with an empty handler, so they can be raised with no subscribers and no
    /// null check.
    /// </summary>
    public event Action<int_vector2> CorrectNumber = (p) => { };
    public event Action<int_vector2> IncorrectNumber = (p) => { };
    private int_vector2 currentPos;

    /// <summary>
    /// Remaining target cells as 1-based row and column; the first entry is the one highlighted.
    /// </summary>
    List<int_vector2> expectedPositions;

    void Start()
    {
        expectedPositions = new List<int_vector2>()
        {
            new int_vector2( 2, 3),
            new int_vector2(3, 1),
            new int_vector2(3, 2),
            new int_vector2(3, 3)
        };
        foreach (int_vector2 pos in expectedPositions)
        {
            bottleHolder.enableCollider(pos.X, pos.Y);    
        }
        keyboard.enabled = true;
        HighlightExpectedPosition();
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            var collider = InputUtils.GetPressedCollider();
            if (collider != null)
            {
                var pos = bottleHolder.getCellPositionByCapCollider(collider);
                // Contains here and Remove below rely on int_vector2 equality, because
                // bottleHolder builds a new position object. Clicking another target restarts
                // keyboard input and retargets the answer.
                if (expectedPositions.Contains(pos))
                {
                    keyboard.reset();
                    keyboard.turnOn(1);
                    currentPos = pos;
                }
            }
        }
        if ((currentPos != null) && keyboard.inputDone())
        {
            // Empty input counts as 0, which never matches a target, since every product in the
            // list is at least 3.
            int answer = keyboard.inputText() == string.Empty ? 0 : Convert.ToInt32(keyboard.inputText());
            int expectedAnswer = GetExpectedAnswer(currentPos);
            if (answer != expectedAnswer)
            {
                IncorrectNumber(currentPos);
                //play fail sound
                if (failSoundID != string.Empty)
                {
                    if (visualManager == null)
                    {
                        throw new UnityException("Отсутствует ссылка на скрипт, управляющий воспроизведением звука!");
                    }
                    visualManager.play(failSoundID, 0.0f, float.MaxValue);
                }
            }
            else
            {
                bottleHolder.showProduct(currentPos.X, currentPos.Y);
                expectedPositions.Remove(currentPos);
                keyboard.turnOff();
                if (expectedPositions.Count == 0)
                {
                    keyboard.enabled = false;
                    FinishEpisode();
                } else
                {
                    HighlightExpectedPosition();
                }
                CorrectNumber(currentPos);
            }
            // Cleared on both outcomes, so after a wrong answer nothing more is checked until a
            // cell is clicked again.
            currentPos = null;
        }
    }

    public int_vector2 GetExpectedPosition()
    {
        if (expectedPositions.Count == 0)
        {
            return null;
        }
        return expectedPositions[0];
    }

    public int GetExpectedAnswer(int_vector2 position)
    {
        // For example, position (3,2) expects 6.
        return position.X * position.Y;
    }

    public void HighlightExpectedPosition()
    {
        bottleHolder.removeCellHighlights();
        bottleHolder.removeNumbersHighlight();
        int_vector2 pos = GetExpectedPosition();
        if (pos == null)
        {
            return;
        }

        bottleHolder.highlightRowNumber(pos.X);
        bottleHolder.highlightColumnNumber(pos.Y);
        bottleHolder.highlightCell(pos.X, pos.Y);
    }
}
