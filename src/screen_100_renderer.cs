/*
 * Draws one black line over the camera image after it renders. Start builds a blended,
 * vertex-coloured material from inline shader source. OnPostRender, which Unity calls on scripts
 * attached to a camera, draws drawingLine as several one-pixel GL lines, offset in screen space to
 * give the line thickness.
 */
using UnityEngine;

public class screen_100_renderer : MonoBehaviour {
    public class Line {
        public Vector3 start, end;
    }

    const int lineWidthConst = 6;

    Material lineMaterial;

    public Line drawingLine;
    public bool vertical = false;

    void Start() {
        lineMaterial = new Material("Shader \"Lines/Colored Blended\" {" +
            "SubShader { Pass { " +
            "    Blend SrcAlpha OneMinusSrcAlpha " +
            "    ZWrite Off Cull Off Fog { Mode Off } " +
            "    BindChannels {" +
            "     Bind \"vertex\", vertex Bind \"color\", color }} } }");
        lineMaterial.hideFlags = HideFlags.HideAndDontSave;
        lineMaterial.shader.hideFlags = HideFlags.HideAndDontSave;
    }

    void OnPostRender() {
        if (drawingLine == null) return;
        lineMaterial.SetPass(0);
        GL.Begin(GL.LINES);
        GL.Color(Color.black);
        // Integer halves of 6 give offsets -3 through 2: six lines, shifted along x when vertical
        // is set and along y otherwise.
        for(int i = -lineWidthConst/2; i < lineWidthConst/2; i++)
        {
            // Endpoints are placed one unit in front of the main camera's z before they are
            // projected.
            var start = new Vector3(drawingLine.start.x, drawingLine.start.y, Camera.main.transform.position.z + 1);
            var end = new Vector3(drawingLine.end.x, drawingLine.end.y, Camera.main.transform.position.z + 1);

            start = Camera.main.WorldToScreenPoint(start);
            end = Camera.main.WorldToScreenPoint(end);
            if (vertical) {
                start.x += i;
                end.x += i;
            }
            else {
                start.y += i;
                end.y += i;
            }
            var actualStart = Camera.main.ScreenToWorldPoint(start);
            var actualEnd = Camera.main.ScreenToWorldPoint(end);
            GL.Vertex(actualStart);
            GL.Vertex(actualEnd);
        }
        GL.End ();
    }
}
