/*
 * Runs a maze mini-game where the player drags from the mole to the house. Each drag frame adds a
 * world-space segment, and any segment crossing the maze collider clears the path and plays a
 * retry prompt. Releasing on the house plays a closing clip, and after the clip and the reward
 * finish, the next scene is requested. Update handles input and OnPostRender draws the path; Unity
 * calls OnPostRender only for scripts on a camera.
 */
using UnityEngine;
using System.Collections.Generic;

public class theme6_activity16_maze : MonoBehaviour
{
    private const float textTime = 2.0f;

    public GameObject mazeObject;
    public GameObject textObject;
    public GameObject houseObject;
    public GameObject moleObject;
    public GameObject sceneContainer;
    
    [SerializeField] private AbstractHint soundHint;
    
    private bool dragOK = false;

    private Material lineMaterial;
    private const int lineWidthConst = 4;
    /// <summary>
    /// Path drawn so far, one segment per drag frame; Update grows and clears it, and OnPostRender
    /// draws it.
    /// </summary>
    private List<Line> lines;
    private visual_manager visualManager;
    private Vector3 lastDragPosition;
    private bool introSpeech = false;
    private bool nextLevel = false;
    private bool rewarding = false;
    
    private class Line
    {
        public Vector3 start;
        public Vector3 end;
    }

    void Start()
    {
        // Names the scene that the later RequestSceneChange call moves to.
        scene_event_dispatcher.SetupNextSceneLoad("gf_theme7", -1.0f, false);
		sceneContainer.SetActive(true);
		
		Camera.main.orthographicSize = camera_utils.getCameraOrthographicSizeByWidth(mazeObject.renderer.bounds.size.x);
		
		// Centres the camera on x 0 and lifts it so the view's lower edge sits 0.75 plus
		// lineWidthConst·width/height/5 above the maze's lower edge; on a 1024×768 screen that
		// term is 4·1.333/5 ≈ 1.07.
		Camera.main.transform.position = new Vector3(0.0f, mazeObject.transform.position.y - mazeObject.renderer.bounds.size.y / 2.0f + Camera.main.orthographicSize + 0.75f + (float)lineWidthConst * Screen.width/Screen.height/5, -10.0f);
        dragOK = false;
        lines = new List<Line>();
        
        // Alpha-blended material built from inline shader source for the GL line drawing; the hide
        // flags keep it out of the hierarchy and out of saved scenes.
        lineMaterial = new Material(
                                    "Shader \"Lines/Colored Blended\" {" +                
                                    "SubShader { Pass { " +
                                    "    Blend SrcAlpha OneMinusSrcAlpha " +
                                    "    ZWrite Off Cull Off Fog { Mode Off } " +
                                    "    BindChannels {" +
                                    "      Bind \"vertex\", vertex Bind \"color\", color }} } }" );
        lineMaterial.hideFlags = HideFlags.HideAndDontSave;
        lineMaterial.shader.hideFlags = HideFlags.HideAndDontSave;

        visualManager = GameObject.Find("scene_processor").GetComponent<visual_manager>();
        
        hint_system.SetHints(new AbstractHint[] {soundHint});
    }
    
    void Update()
    {
        if (!introSpeech)
        {
            visualManager.play("maze_intro", 0, float.MaxValue);
            introSpeech = true;
        }
        
        // After success, input is ignored: the reward starts only when the closing clip stops, and
        // the scene change is requested once the reward is no longer running.
        if (nextLevel)
        {
            if (!visualManager.isPlaying())
            {
                if (!rewarding)
                {
                    rewarding = true;
                    rewards_system.GetInstance().Reward(reward_enum.Game_16);
                }
            
                if (!rewards_system.GetInstance().IsPlayerRewardingNow())
                {
                    scene_event_dispatcher.RequestSceneChange();
                }
            }
            return;
        }
        
        if (Input.GetMouseButtonDown(0))
        {
            Vector3 touchPt = Camera.main.ScreenToWorldPoint (Input.mousePosition);
            Collider2D hitCollider = Physics2D.OverlapPoint(new Vector2(touchPt.x, touchPt.y));
            // A drag counts only if the press starts on the mole's collider; the press point
            // becomes the start of the first segment.
            dragOK = hitCollider != null && hitCollider.gameObject == moleObject;
            lastDragPosition = touchPt;
        }
        // On the press frame this also runs, adding a zero-length segment from the press point to
        // itself.
        if (Input.GetMouseButton(0) && dragOK)
        {
            Vector3 touchPt = Camera.main.ScreenToWorldPoint (Input.mousePosition);
            
            Line line = new Line();
            line.end = touchPt;
            line.start = lastDragPosition;
            lastDragPosition = touchPt;
            
            lines.Add(line);
            
            // Check for collission
            bool intersect = false;
            // Every stored segment is recast each frame, not only the new one; the first hit on
            // the maze collider stops both loops.
            foreach (Line l in lines)
            {
                RaycastHit2D[] hitColliders = Physics2D.LinecastAll(l.start, l.end);
                
                foreach (RaycastHit2D hitCollider in hitColliders)
                {
                    if (hitCollider.collider != null && hitCollider.collider.gameObject == mazeObject)
                    {
                        intersect = true;
                        break;
                    }
                }
                
                if (intersect)
                {
                    break;
                }
            }
            
            // A wall hit cancels the drag until a new press on the mole, so held movement adds no
            // more segments.
            if (intersect)
            {
                // Inform about unsuccessful
                visualManager.play("try_again", 0, float.MaxValue);
                dragOK = false;
                lines.Clear();
            }
        }
        if (Input.GetMouseButtonUp(0) && dragOK)
        {
            // Check if end in at the house
            Vector3 touchPt = Camera.main.ScreenToWorldPoint (Input.mousePosition);
            Collider2D hitCollider = Physics2D.OverlapPoint(new Vector2(touchPt.x, touchPt.y));
            // Releasing anywhere but the house discards the path; releasing on it ends play and
            // starts the wait handled at the top of Update.
            if (hitCollider != null && hitCollider.gameObject == houseObject)
            {
                visualManager.play("maze_final", 0, float.MaxValue);
                hint_system.ClearHints();
                
                nextLevel = true;
                lines.Clear();
            }
            else
            {
                lines.Clear();
                dragOK = false;
            }
        }
    }
    
    private void OnPostRender() {
		
        lineMaterial.SetPass(0);

        GL.Begin (GL.LINES);
        foreach (Line line in lines)
        {
            GL.Color(Color.yellow);
            
            // Draws each segment lineWidthConst times, shifted by i = -2, -1, 0, 1 screen pixels
            // in y, giving a four-pixel-thick stroke; points are set at the camera's z plus 1
            // before the round trip through screen space.
            for (int i = -lineWidthConst/2; i < lineWidthConst/2; ++i)
            {
                Vector3 start = new Vector3(line.start.x, line.start.y, Camera.main.transform.position.z + 1);
                Vector3 end = new Vector3(line.end.x, line.end.y, Camera.main.transform.position.z + 1);
                
                start = Camera.main.WorldToScreenPoint(start);
                end = Camera.main.WorldToScreenPoint(end);
                
                start.y = start.y + i;
                end.y = end.y + i;
                
                start = Camera.main.ScreenToWorldPoint(start);
                end = Camera.main.ScreenToWorldPoint(end);
                
                GL.Vertex(start);
                GL.Vertex(end);
            }
        }
        GL.End();
    }
}
