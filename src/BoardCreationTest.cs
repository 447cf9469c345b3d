/*
 * Exercises the board service through nine manually advanced steps: building boards from two
 * templates, clearing the board, placing pieces from two setup templates, clearing the pieces and
 * clearing the board again. Start checks the references and finishes the episode if any check
 * fails; each right mouse button press requests the next step. The second template is built twice,
 * once without and once with alternating square prefabs per row.
 */
using UnityEngine;

public class BoardCreationTest : TestEpisode
{
    public board_2D_service boardService;
    public board_2D_script[] boardsScripts;
    public board_2D_setup_script[] boardsSetupScripts;

    private void Start()
    {
        if (!ValidateInputParameters())
        {
            print("Тест создания игровой доски настроен некорректно! Тест прерван");
            FinishEpisode();
            return;
        }
        
        testStepsAmount = 9;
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
        print("Создание игровой доски 6x6 по первому шаблону");
        boardService.CreateBoard(boardsScripts[0]);
    }

    protected override void SecondStep()
    {
        print("Создание игровой доски 8x8 по второму шаблону без смены чередования prefab-ов каждую строку");
        // The flag is written onto the shared template object itself, so it stays false until
        // FourthStep sets it back to true.
        boardsScripts[1].revertSquaresPrefabsPerRow = false;
        boardService.CreateBoard(boardsScripts[1]);
    }

    protected override void ThirdStep()
    {
        print("Удаление игровой доски");
        boardService.ClearBoard();
    }

    protected override void FourthStep()
    {
        print("Создание игровой доски 8x8 по второму шаблону со сменой чередования prefab-ов каждую строку");
        boardsScripts[1].revertSquaresPrefabsPerRow = true;
        boardService.CreateBoard(boardsScripts[1]);
    }
    
    protected override void FifthStep()
    {
        print("Расстановка фигур по первому шаблону");
        boardService.SetupBoard(boardsSetupScripts[0]);
    }
    
    protected override void SixthStep()
    {
        print("Расстановка фигур по второму шаблону");
        boardService.SetupBoard(boardsSetupScripts[1]);
    }
    
    protected override void SeventhStep()
    {
        print("Удаление всех фигур");
        boardService.ClearBoardSetup();
    }
    
    /// <summary>
    /// Pieces are placed again after clearing, so NinthStep clears a board that still carries
    /// pieces.
    /// </summary>
    protected override void EighthStep()
    {
        print("Расстановка фигур по первому шаблону");
        boardService.SetupBoard(boardsSetupScripts[0]);
    }
    
    protected override void NinthStep()
    {
        print("Удаление игровой доски");
        boardService.ClearBoard();
    }
    
    private bool ValidateInputParameters()
    {
        if (boardService == null)
        {
            print("Отсутствует ссылка на скрипт, управляющий игровой доской (boardService)");
            return false;
        }
        
        // At least two entries are needed in both arrays because the steps index 0 and 1 directly,
        // with no fallback.
        if (boardsScripts == null || boardsScripts.Length < 2)
        {
            print("Коллекция скриптов с настройками параметров для создания доски (boardsScripts) не может быть пустой!");
            return false;
        }
        
        if (boardsSetupScripts == null || boardsSetupScripts.Length < 2)
        {
            print("Коллекция скриптов с настройками доски (boardsSetupScripts) не может быть пустой!");
            return false;
        }
        
        return true;
    }
}
