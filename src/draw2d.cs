using System.Collections.Generic;
using UnityEngine;
using lorvenor;

/// <summary>
/// One drawing layer of a diagram object. It records what it is given between init and cook;
/// cook makes the record the layer's shown content, which stays until the next cook. Coordinates
/// come already multiplied by screencoef, relative to the object's origin, y down.
/// </summary>
public class draw2d : MonoBehaviour
{
    public static Vector2 screencoef = new Vector2(1, 1);

    /// <summary>
    /// One drawing call. kind is line, polygon, rect, ellipse, text, arc or chord; p holds its
    /// points as x, y pairs (for rect and ellipse the two corners, for arc and chord the box
    /// corners, then start and end points).
    /// </summary>
    public class item
    {
        public string kind;
        public float[] p;
        public Color32 pen, brush;
        public float thickness;
        public string text;
        public float fontsize;
        public uint format;
        public float angle;
    }

    List<item> record = new List<item>();
    public List<item> shown = new List<item>();
    public int layer, objnum;

    public void init() { record = new List<item>(); }

    public void cook(int layer, int objnum)
    {
        shown = record;
        record = new List<item>();
        this.layer = layer;
        this.objnum = objnum;
    }

    void add(string kind, Color32 pen, Color32 brush, float thickness, params float[] p) =>
        record.Add(new item { kind = kind, p = p, pen = pen, brush = brush, thickness = thickness });

    public void addline(float x1, float y1, float x2, float y2, Color32 color, float thickness) => add("line", color, default, thickness, x1, y1, x2, y2);

    public void addpolygon(decimal[,] points, int len, Color32 color, float thickness)
    {
        float[] p = new float[len * 2];
        for (int i = 0; i < len; i++)
        {
            p[i * 2] = (float)points[i, 0];
            p[i * 2 + 1] = (float)points[i, 1];
        }
        add("polygon", color, default, thickness, p);
    }

    public void addRect(float x1, float y1, float x2, float y2, Color32 pen, Color32 brush, float thickness) => add("rect", pen, brush, thickness, x1, y1, x2, y2);
    public void addEllipse(float x1, float y1, float x2, float y2, Color32 pen, Color32 brush, float thickness) => add("ellipse", pen, brush, thickness, x1, y1, x2, y2);

    public void addText(string text, float left, float top, float right, float bottom, Color32 color, float fontsize, uint format, float angle) =>
        record.Add(new item { kind = "text", p = new[] { left, top, right, bottom }, pen = color, text = text, fontsize = fontsize, format = format, angle = angle });

    /// <summary>
    /// Sets the rectangle's right and bottom (model units) to fit the text on one line: a
    /// character is fontsize / 10 high and six tenths of that wide; turned a quarter, the two swap.
    /// </summary>
    public void measureText(string text, ref asi.Rect rect, float fontsize, uint format, float angle)
    {
        int h = (int)(fontsize / 10), w = (int)(text.Length * fontsize * 0.06f);
        bool turned = angle == 90 || angle == 270;
        rect.right = rect.left + (turned ? h : w);
        rect.bottom = rect.top + (turned ? w : h);
    }

    /// <summary>
    /// The arc of the ellipse in the box (x1, y1)-(x2, y2) from the ray through (x3, y3) to the ray
    /// through (x4, y4). The helper corners A to F and the modifier are not needed to show it.
    /// </summary>
    public void addArc(float x1, float y1, float x2, float y2, float x3, float y3, float x4, float y4, float xA, float yA, float xB, float yB, float xC, float yC, float xD, float yD, float xE, float yE, float xF, float yF, Color32 color, float thickness, int modifier) =>
        add("arc", color, default, thickness, x1, y1, x2, y2, x3, y3, x4, y4);

    public void addChord(float x1, float y1, float x2, float y2, float x3, float y3, float x4, float y4, Color32 color, float thickness, int rotation) =>
        add("chord", color, default, thickness, x1, y1, x2, y2, x3, y3, x4, y4);
}
