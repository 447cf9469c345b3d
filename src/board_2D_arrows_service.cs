using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Набор операций над стрелками, отображаемыми для квадратов игровой доски.
/// </summary>
public class board_2D_arrows_service : MonoBehaviour
{
    /// <summary>
    /// Ссылка на скрипт, управляющий игровой доской.
    /// </summary>
    public board_2D_service boardService = null;

    /// <summary>
    /// Ссылка на GameObject-ту, которая является предком для создаваемых стрелок.
    /// Если parentGameObjectForCreatedArrows = null, то создаваемые стрелки ни к кому не будут привязываться.
    /// </summary>
    public GameObject parentGameObjectForCreatedArrows = null;

    /// <summary>
    /// Коллекция инстанциированных стрелок.
    /// </summary>
    private List<GameObject> arrows = new List<GameObject>();

    /// <summary>
    /// Создает указанную в параметрах стрелку для указанного квадрата игровой доски.
    /// Позиция стрелки (arrowPosition) определяется относительно границ (bounds) квадрата игровой доски.
    /// Если у квадрата отсутствует компонент SpriteRenderer или свойство sprite у компонента SpriteRenderer равно null, стрелка создана не будет.
    /// Если ссылка parentGameObjectForCreatedArrows != null, заданная стрелка будет присоединена к указанному GameObject-ту в качестве потомка.
    /// </summary>
    /// <param name="squarePosition">(обязательное для заполнения поле) Позиция квадрата игровой доски, над которой будет вставлена стрелка, заданная в шахматной нотации, например "A1".</param>
    /// <param name="arrowPosition">Положение стрелки относительно квадрата.</param>
    /// <param name="arrowPrefab">(обязательное для заполнения поле) Prefab, хранящий информацию о стрелке, которую нужно установить над квадратом игровой доски.</param>
    /// <returns>Ссылка на созданную стрелку или null в случае неудачи метода.</returns>
    public GameObject CreateArrow(string squarePosition, Directions arrowPosition, GameObject arrowPrefab)
    {
        // The service, the notation and the prefab are all checked before anything is created, so
        // a failed call leaves no stray object.
        if (!this.ValidateInputParameters(squarePosition, arrowPrefab)) {
            return null;
        }

        GameObject square = this.boardService.GetSquareByPositionInChessNotation(squarePosition);
        if (square == null) {
            print("Отсутствует квадрат в указанной позиции!");
            return null;
        }
        SpriteRenderer spriteRenderer = square.GetComponent<SpriteRenderer>();
        // The sprite bounds are needed to find the edge or corner where the arrow goes.
        if (spriteRenderer == null || spriteRenderer.sprite == null) {
            print("У квадрата игровой доски отсутствует компонент SpriteRenderer или свойство sprite этого компонента равно null!");
            return null;
        }

        GameObject createdArrow = Instantiate(arrowPrefab) as GameObject;
        // Sets the world position first. The reparenting below moves the arrow into the parent's
        // local space, as the existing comment says.
        createdArrow.transform.position = this.CalculateArrowWorldPosition(spriteRenderer.bounds, arrowPosition);
        
        // привязывание стрелки к заданному GameObject-ту
        if (this.parentGameObjectForCreatedArrows != null) {
            // стрелку нужно перемещать в local position
            TransformService.MoveGameObjectIntoAnotherAsChildPlusParentOffset(createdArrow, this.parentGameObjectForCreatedArrows, false);
        }

        // The arrow is tracked so that RemoveAllArrows can destroy it. Arrows destroyed elsewhere
        // stay in the list until it is cleared.
        this.arrows.Add(createdArrow);
        
        return createdArrow;
    }

    /// <summary>
    /// Удаляет все стрелки, установленные над квадратами игровой доски.
    /// Примечание, действие необратимо.
    /// </summary>
    public void RemoveAllArrows()
    {
        foreach (GameObject arrow in this.arrows) {
            Destroy(arrow);
        }

        // The list is cleared after the loop, because changing it inside the foreach would throw.
        this.arrows.Clear();
    }

    private Vector3 CalculateArrowWorldPosition(Bounds squareBounds, Directions arrowPosition)
    {
        float posX;
        float posY;
        switch (arrowPosition)
        {
            // Each direction puts the arrow on the matching edge midpoint or corner of the square.
            // Z is always 0.
            case Directions.N: posX = squareBounds.center.x; posY = squareBounds.center.y + squareBounds.extents.y; break;
            case Directions.NE: posX = squareBounds.center.x + squareBounds.extents.x; posY = squareBounds.center.y + squareBounds.extents.y; break;
            case Directions.NW: posX = squareBounds.center.x - squareBounds.extents.x; posY = squareBounds.center.y + squareBounds.extents.y; break;
            case Directions.S: posX = squareBounds.center.x; posY = squareBounds.center.y - squareBounds.extents.y; break;
            case Directions.SE: posX = squareBounds.center.x + squareBounds.extents.x; posY = squareBounds.center.y - squareBounds.extents.y; break;
            case Directions.SW: posX = squareBounds.center.x - squareBounds.extents.x; posY = squareBounds.center.y - squareBounds.extents.y; break;
            case Directions.E: posX = squareBounds.center.x + squareBounds.extents.x; posY = squareBounds.center.y; break;
            case Directions.W: posX = squareBounds.center.x - squareBounds.extents.x; posY = squareBounds.center.y; break;
            // Any direction value not listed above throws instead of placing the arrow at the
            // centre.
            default: throw new Exception("Позиция стрелки относительно квадрата игровой доски указана некорректно!");
        }
        return new Vector3(posX, posY, 0);
    }

    /// <summary>
    /// Обобщает проверку входных параметеров для данного класса в случаях, когда требуется задание полного набора входных параметров.
    /// </summary>
    private bool ValidateInputParameters(string squarePosition, GameObject arrowPrefab)
    {
        if (this.boardService == null) {
            print("Отсутствует ссылка на скрипт, управляющий игровой доской!");
            return false;
        }
        if (!BoardCoordinatesConverter.ValidatePositionInChessNotation(squarePosition)) {
            print("Позиция квадрата игровой доски указана некорректно! " + squarePosition);
            return false;
        }
        if (arrowPrefab == null) {
            print("Отсутствует prefab стрелки!");
            return false;
        }
            
        return true;
    }
}
