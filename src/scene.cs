using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using lorvenor;

/// <summary>
/// The library panel: the parts that can be added to the diagram, by their .aco names.
/// </summary>
public class library : MonoBehaviour
{
    /// <summary>True while the pointer is over the panel (the editor then leaves the pointer alone).</summary>
    public static bool over;
    public mainasi mainasi;

    public void OnPointerEnter(PointerEventData e) { over = true; }
    public void OnPointerExit(PointerEventData e) { over = false; }

    public void hidelib()
    {
        over = false;
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Adds one part by its .aco name (the same object text that loop builds for links), put in a
    /// free place, and records the change for undo. Returns its object number, or -1.
    /// </summary>
    public int add(string aco)
    {
        asi a = mainasi.asi;
        byte[] b = System.Text.Encoding.Latin1.GetBytes("//ASIITEM:BEGINOBJECT___$\r\n//ASIITEM___$:ACO=" + aco + "\r\n//ASIITEM:ENDOBJECT___$");
        List<uint> added = new();
        uint n = 0;
        int was = a.GetObjectNumber();
        a.AddObject(null, ref b, ref added, ref n, false, true);
        if (a.GetObjectNumber() - was != 1)
            return -1;
        mainasi.linkobjects();
        a.setmodified(true, false);
        return was;
    }
}

/// <summary>
/// The chart of measured values; the diagram asks it to take the parts' references again when
/// they change.
/// </summary>
public class graph : MonoBehaviour
{
    public static bool over;
    public static bool pleaserefreshrefs;
}

/// <summary>
/// Shows the rubber band of a selection, in pointer units (empty when none).
/// </summary>
public class displayhelper : MonoBehaviour
{
    public static UnityEngine.Rect selrect;
}

/// <summary>
/// The points of the link being drawn, in grid units (pointer units / the grid step). loop
/// turns each segment between two of them into one link part, so each segment is kept horizontal
/// or vertical.
/// </summary>
public class displayhelper2 : MonoBehaviour
{
    public static List<Vector2> createlinkpreview = new List<Vector2>();
    // The trailing points that only follow the pointer.
    static int npreview;

    /// <summary>
    /// Adds the point (x, y), in pointer units, after a corner when it is neither level with the
    /// last point nor straight above or below it. A preview point only follows the pointer: the
    /// next point added replaces it.
    /// </summary>
    public static void addpoint(int x, int y, bool preview)
    {
        createlinkpreview.RemoveRange(createlinkpreview.Count - npreview, npreview);
        npreview = 0;
        Vector2 p = new Vector2(MathF.Round(x / (float)asi.ASIGRIDX), MathF.Round(y / (float)asi.ASIGRIDY));
        int n = createlinkpreview.Count;
        if (n > 0 && createlinkpreview[n - 1].x != p.x && createlinkpreview[n - 1].y != p.y)
        {
            createlinkpreview.Add(new Vector2(p.x, createlinkpreview[n - 1].y));
            if (preview) npreview++;
        }
        createlinkpreview.Add(p);
        if (preview) npreview++;
    }

    public static void clearallpoints()
    {
        createlinkpreview.Clear();
        npreview = 0;
    }
}

public static class asilanguage
{
    /// <summary>
    /// The labels are written in English, so "en" gives them back as they are; no other language
    /// has a table.
    /// </summary>
    public static string gettranslation(string text, string lang) { return text; }
}
