/*
 * Drives a manual test that builds a board, places pieces, then shows one arrow prefab at a time
 * on different squares and in different directions. Start checks the serialized references. If any
 * check fails, it prints a message and finishes the episode without running any step; otherwise it
 * sets nine steps and starts the first. Each right mouse button press asks the base class for the
 * next step. From the third step on, each step destroys the arrow kept in currentArrow before
 * creating its own, so arrows from earlier steps do not pile up in the scene.
 */
using UnityEngine;

public class BoardArrowsTest : TestEpisode
{
    public board_2D_service boardService;
    public board_2D_arrows_service boardArrowsService;
    
    public board_2D_script[] boardsScripts;
    public board_2D_setup_script[] boardsSetupScripts;
    public GameObject[] arrowsPrefabs;
    
    /// <summary>
    /// Holds the arrow made by the latest step so the following step can destroy it; it stays null
    /// until a step creates an arrow.
    /// </summary>
    private GameObject currentArrow;

    private void Start()
    {
        if (!ValidateInputParameters())
        {
            print("Тест появления стрелок, указывающих на квадраты доски, настроен некорректно! Тест прерван");
            FinishEpisode();
            return;
        }
        
        testStepsAmount = 9;
        StartFirstTestStep();
    }
    
    private void Update()
    {
        // GetMouseButtonDown(1) is true only in the frame the right button goes down, so holding
        // the button advances just one step.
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
        // Steps two to nine use arrowsPrefabs indices 0 to 7 in order, which is why validation
        // demands exactly eight prefabs.
        currentArrow = boardArrowsService.CreateArrow("a8", Directions.NW, arrowsPrefabs[0]);
    }
    
    protected override void ThirdStep()
    {
        // The previous arrow is destroyed before the field is reassigned; reassigning first would
        // lose the only reference to it.
        Destroy(currentArrow);
        currentArrow = boardArrowsService.CreateArrow("e5", Directions.N, arrowsPrefabs[1]);
    }
    
    protected override void FourthStep()
    {
        Destroy(currentArrow);
        currentArrow = boardArrowsService.CreateArrow("g7", Directions.NE, arrowsPrefabs[2]);
    }
    
    protected override void FifthStep()
    {
        Destroy(currentArrow);
        currentArrow = boardArrowsService.CreateArrow("b2", Directions.W, arrowsPrefabs[3]);
    }
    
    protected override void SixthStep()
    {
        Destroy(currentArrow);
        currentArrow = boardArrowsService.CreateArrow("h8", Directions.E, arrowsPrefabs[4]);
    }
    
    protected override void SeventhStep()
    {
        Destroy(currentArrow);
        currentArrow = boardArrowsService.CreateArrow("a1", Directions.SW, arrowsPrefabs[5]);
    }
    
    protected override void EighthStep()
    {
        Destroy(currentArrow);
        currentArrow = boardArrowsService.CreateArrow("c6", Directions.S, arrowsPrefabs[6]);
    }
    
    protected override void NinthStep()
    {
        Destroy(currentArrow);
        currentArrow = boardArrowsService.CreateArrow("d4", Directions.SE, arrowsPrefabs[7]);
    }
    
    private bool ValidateInputParameters()
    {
        if (boardService == null)
        {
            print("Отсутствует ссылка на скрипт, управляющий игровой доской (boardService)");
            return false;
        }
        
        if (boardArrowsService == null)
        {
            print("Отсутствует ссылка на скрипт, управляющий объектами на игровой доской (boardArrowsService)");
            return false;
        }
        
        // One board template is enough here, because FirstStep falls back to index 0 when index 1
        // does not exist.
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
        
        if (arrowsPrefabs == null || arrowsPrefabs.Length != 8)
        {
            print("Отсутствует ссылка на коллекцию с prefab-ами стрелок или эта длина этой коллекции не равна 8!");
            return false;
        }
        
        return true;
    }
}
