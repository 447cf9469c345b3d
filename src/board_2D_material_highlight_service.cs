/*
 * Tracks highlight materials on board squares. Each square's renderer gets a MaterialManager that
 * keeps a stack of applied materials and the material the renderer had before its first highlight.
 * Highlight methods resolve a position through boardService to a renderer, push a material onto
 * that renderer's stack and show it. Removals take out one material or the whole stack, then show
 * whatever is left or fall back to the saved material. Managers are created on first access and
 * kept per renderer until RemoveAllHighlights discards them.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class board_2D_material_highlight_service : MonoBehaviour
{
    /// <summary>
    /// Keeps a stack of materials for one renderer: the last entry is the one shown, and the
    /// material present at construction is restored once the stack empties.
    /// </summary>
    private class MaterialManager
    {
        private Material initialMaterial;
        private List<Material> materials = new List<Material>();

        public MaterialManager(Renderer renderer)
        {
            Renderer = renderer;
            initialMaterial = renderer.material;
        }

        public Renderer Renderer { get; private set; }

        public void SetMaterial(Material material)
        {
            // Pushing the material already on top is skipped, so repeated highlights in one colour
            // need only one removal; the same material can still appear twice if another lies
            // between them.
            if (materials.Count > 0 && materials[materials.Count - 1] == material)
            {
                return;
            }

            materials.Add(material);

            Renderer.material = material;
        }

        public void UnsetMaterial(Material material)
        {
            // List.Remove takes out only the first matching entry, so with the stack [red, blue,
            // red] unsetting red leaves [blue, red] and red stays shown; a material not in the
            // stack changes nothing but the top is reassigned anyway.
            materials.Remove(material);

            if (materials.Count > 0)
            {
                Renderer.material = materials[materials.Count - 1];
            }
            else
            {
                Renderer.material = initialMaterial;
            }
        }

        public void UnsetMaterials()
        {
            materials.Clear();

            Renderer.material = initialMaterial;
        }

        public bool IsEmpty
        {
            get
            {
                return materials.Count == 0;
            }
        }
    }

    [SerializeField]
    private board_2D_service boardService;

    private Dictionary<Renderer, MaterialManager> materials = new Dictionary<Renderer, MaterialManager>();

    public void Highlight(board_2D_position position, Material material)
    {
        var materialManager = GetMaterialManager(position);

        materialManager.SetMaterial(material);
    }

    public void Highlight(IEnumerable<board_2D_position> positions, Material material)
    {
        foreach (var position in positions)
        {
            Highlight(position, material);
        }
    }

    public void HihglightRow(uint row, Material material)
    {
        for (uint i = 0; i < boardService.Width; ++i)
        {
            Highlight(new board_2D_position(i, row), material);
        }
    }

    public void HighlightColumn(uint column, Material material)
    {
        for (uint i = 0; i < boardService.Height; ++i)
        {
            Highlight(new board_2D_position(column, i), material);
        }
    }
    /// <summary>
    /// Steps one square on each axis from startPos toward endPos while staying inside their
    /// bounding box. From (2,5) to (4,3) it visits (2,5), (3,4) and (4,3). For a non-diagonal pair
    /// such as (0,0) to (3,1) it stops after (1,1), because the next Y leaves the box.
    /// </summary>
    public void HighlightDiagonal(board_2D_position startPos, board_2D_position endPos, Material material)
    {
        int maxX = Mathf.Max((int)startPos.X, (int)endPos.X);
        int maxY = Mathf.Max((int)startPos.Y, (int)endPos.Y);
        int minX = Mathf.Min((int)startPos.X, (int)endPos.X);
        int minY = Mathf.Min((int)startPos.Y, (int)endPos.Y);

        int dirX = startPos.X > endPos.X ? -1 : 1;
        int dirY = startPos.Y > endPos.Y ? -1 : 1;

        int currentX = (int)startPos.X;
        int currentY = (int)startPos.Y;

        while(currentX >= minX && currentX <= maxX && currentY >= minY && currentY <= maxY)
        {
            Highlight(new board_2D_position((uint)currentX, (uint)currentY), material);
            currentX += dirX;
            currentY += dirY;
        }
    }

    public void RemoveHighlight(board_2D_position position, Material material)
    {
        var materialManager = GetMaterialManager(position);

        materialManager.UnsetMaterial(material);
    }

    public void RemoveHighlight(board_2D_position position)
    {
        var materialManager = GetMaterialManager(position);

        materialManager.UnsetMaterials();
    }

    public void RemoveAllHighlights()
    {
        foreach(var pair in materials)
        {
            pair.Value.UnsetMaterials();
        }

        // Dropping every manager means the next highlight records the square's material at that
        // moment as its new restore point.
        materials.Clear();
    }

    private MaterialManager GetMaterialManager(board_2D_position position)
    {
        var square = boardService.GetSquare(position.X, position.Y);

        var renderer = square.renderer;

        MaterialManager materialManager;

        if (!materials.TryGetValue(renderer, out materialManager))
        {
            materialManager = new MaterialManager(renderer);

            materials[renderer] = materialManager;
        }
        return materialManager;
    }

    private void RemoveMaterialManagerIfEmpty(MaterialManager materialManager)
    {
        if (materialManager.IsEmpty)
        {
            materials.Remove(materialManager.Renderer);
        }
    }
}
