using System.Collections.Generic;
using UnityEngine;
using lorvenor;

public class library : MonoBehaviour
{
    public static bool over;
    public void hidelib() { }
}

public class mainasi : MonoBehaviour
{
    public float zoom = 1;
    public GameObject filebrowsercanvas;
    public bool thisistouchscreen;
    public Vector2 orgpos;
}

public class mainasi2 : MonoBehaviour
{
    public GameObject deletebutton;
    public Texture2D drawlinkcursor, sizercursor, targetcursor;
    public int pleaseupdatebuttons;
    public bool addaso(string file, byte[] data, ref List<uint> newobjects) { return false; }
}

public class graph : MonoBehaviour
{
    public static bool over;
    public static bool pleaserefreshrefs;
}

public class displayhelper : MonoBehaviour
{
    public static UnityEngine.Rect selrect;
}

public class displayhelper2 : MonoBehaviour
{
    public static List<Vector2> createlinkpreview = new List<Vector2>();
    public static void addpoint(int x, int y, bool preview) { }
    public static void clearallpoints() { }
}

public static class asilanguage
{
    public static string gettranslation(string text, string lang) { return text; }
}
