using UnityEngine;
using lorvenor;

/// <summary>
/// One drawing layer of a diagram object.
/// </summary>
public class draw2d : MonoBehaviour
{
    public static Vector2 screencoef = new Vector2(1, 1);

    public void init() { }
    public void cook(int layer, int objnum) { }
    public void addline(float x1, float y1, float x2, float y2, Color32 color, float thickness) { }
    public void addpolygon(decimal[,] points, int len, Color32 color, float thickness) { }
    public void addRect(float x1, float y1, float x2, float y2, Color32 pen, Color32 brush, float thickness) { }
    public void addEllipse(float x1, float y1, float x2, float y2, Color32 pen, Color32 brush, float thickness) { }
    public void addText(string text, float left, float top, float right, float bottom, Color32 color, float fontsize, uint format, float angle) { }
    public void measureText(string text, ref asi.Rect rect, float fontsize, uint format, float angle) { }
    public void addArc(float x1, float y1, float x2, float y2, float x3, float y3, float x4, float y4, float xA, float yA, float xB, float yB, float xC, float yC, float xD, float yD, float xE, float yE, float xF, float yF, Color32 color, float thickness, int modifier) { }
    public void addChord(float x1, float y1, float x2, float y2, float x3, float y3, float x4, float y4, Color32 color, float thickness, int rotation) { }
}
