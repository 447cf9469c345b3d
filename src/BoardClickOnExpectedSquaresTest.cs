/*
 * Runs a four-step manual test of the script that waits for left clicks over board squares. After
 * checking its references, it builds a board with pieces and enables the click script. It then
 * registers three squares in chess notation and finally disables the script, advancing one step
 * per right mouse button press. Around each change it prints IsAnySquareExpectingClick, so the
 * console shows the value before and after squares are added and just before the script is turned
 * off.
 */
using System.Collections.Generic;
using UnityEngine;

public class BoardClickOnExpectedSquaresTest : TestEpisode
{
    public board_2D_service boardService;
    public expected_click_on_board_squares_script expectedClickOnBoardSquaresScript;
    
    public board_2D_script[] boardsScripts;
    public board_2D_setup_script[] boardsSetupScripts;

    private void Start()
    {
        if (!ValidateInputParameters())
        {
            print("Тест скрипта, позволяющего ожидать нажатия левой кнопки мыши над квадратами доски настроен некорректно! Тест прерван");
            FinishEpisode();
            return;
        }
        
        testStepsAmount = 4;
        StartFirstTestStep();
    }
    
    private void Update()
    {
        if (Input.GetMouseButtonDown(1))
        {
            StartNextTestStep();
        }
    }
    
    protected override void FirstStep()
    {
        print("Создание игровой доски и размещение на ней фигур");
        // Uses index 1, or index 0 when the array holds only one element.
        boardService.CreateBoard(boardsScripts[Mathf.Min(1, boardsScripts.Length - 1)]);
        boardService.SetupBoard(boardsSetupScripts[Mathf.Min(1, boardsSetupScripts.Length - 1)]);
    }
    
    protected override void SecondStep()
    {
        print("Включение скрипта, позволяющего ожидать нажатия левой кнопки мыши над квадратами доски");
        // The script is enabled before its state is printed, so the first printed value reflects
        // the enabled script with no squares added by this test yet.
        expectedClickOnBoardSquaresScript.enabled = true;
        
        print(expectedClickOnBoardSquaresScript.IsAnySquareExpectingClick());
    }
    
    protected override void ThirdStep()
    {
        print("Добавление позиций квадратов доски в шахматной нотации, которые будут ожидать нажатие левой кнопки мыши над ними");
        print(expectedClickOnBoardSquaresScript.IsAnySquareExpectingClick());
        // The prints on either side of this call bracket it, so any change in the printed value
        // comes from these three squares.
        expectedClickOnBoardSquaresScript.AddSquaresExpectingClick(new List<string>() { "a8", "g5", "h4" });
        print(expectedClickOnBoardSquaresScript.IsAnySquareExpectingClick());
    }
    
    protected override void FourthStep()
    {
        print("Выключение скрипта, позволяющего ожидать нажатия левой кнопки мыши над квадратами доски");
        // Printed while the script is still enabled, so it shows whether the added squares are
        // still waiting just before disabling.
        print(expectedClickOnBoardSquaresScript.IsAnySquareExpectingClick());
        expectedClickOnBoardSquaresScript.enabled = false;
    }
    
    private bool ValidateInputParameters()
    {
        if (boardService == null)
        {
            print("Отсутствует ссылка на скрипт, управляющий игровой доской (boardService)");
            return false;
        }
        
        if (expectedClickOnBoardSquaresScript == null)
        {
            print("Отсутствует ссылка на скрипт, позволяющий ожидать нажатия левой кнопки мыши над квадратами доски (expectedClickOnBoardSquaresScript)");
            return false;
        }
        
        // One template in each array is enough, since FirstStep picks index 1 only when it exists.
        if (boardsScripts == null || boardsScripts.Length < 1)
        {
            print("Коллекция скриптов с настройками параметров для создания доски (boardsScripts) не может быть пустой!");
            return false;
        }
        
        if (boardsSetupScripts == null || boardsSetupScripts.Length < 1)
        {
            print("Коллекция скриптов с настройками доски (boardsSetupScripts) не может быть пустой!");
            return false;
        }
        
        return true;
    }
}
