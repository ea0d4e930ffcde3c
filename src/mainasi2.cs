using System.Collections.Generic;
using UnityEngine;
using lorvenor;

/// <summary>
/// The editor's buttons and cursors, and the adding of object buffers for loop.
/// </summary>
public class mainasi2 : MonoBehaviour
{
    public mainasi mainasi;
    /// <summary>Shown while objects are selected and the diagram is not running.</summary>
    public GameObject deletebutton;
    public GameObject runbutton, stopbutton;
    public Texture2D drawlinkcursor, sizercursor, targetcursor;
    /// <summary>The buttons are brought up to date on each of the next this many frames.</summary>
    public int pleaseupdatebuttons;

    public void Start()
    {
        mainasi.asi.OnSelectedObjectsChanged += delegate { pleaseupdatebuttons = 1; };
        pleaseupdatebuttons = 1;
    }

    public void Update()
    {
        if (pleaseupdatebuttons <= 0) return;
        pleaseupdatebuttons--;
        asi a = mainasi.asi;
        deletebutton.SetActive(!a.running && a.nselectedobjects > 0);
        runbutton.SetActive(!a.running);
        stopbutton.SetActive(a.running);
    }

    /// <summary>
    /// Adds the objects of a file (or of data when file is null) and gives them their display.
    /// </summary>
    public bool addaso(string file, byte[] data, ref List<uint> newobjects)
    {
        uint n = 0;
        bool ok = mainasi.asi.AddObject(file, ref data, ref newobjects, ref n, false, false);
        mainasi.linkobjects();
        return ok;
    }

    public void gotorunmode()
    {
        mainasi.asi.Properties.hideconf();
        mainasi.asi.gotorunmode();
        showrunlayers(true);
        pleaseupdatebuttons = 1;
    }

    public void gotostopmode()
    {
        mainasi.asi.gotostopmode();
        showrunlayers(false);
        pleaseupdatebuttons = 1;
    }

    // The layers drawn only while running are hidden when stopped.
    void showrunlayers(bool show)
    {
        foreach (asi.asiobj o in mainasi.asi.asiobjs)
        {
            if (!o.linkedo) continue;
            o.d2dvisudrawstatic.gameObject.SetActive(show);
            o.d2dvisudrawdynamic.gameObject.SetActive(show);
        }
    }

    /// <summary>
    /// Deletes the selected objects (their displays go with them) and records it for undo.
    /// </summary>
    public void deleteobject()
    {
        asi a = mainasi.asi;
        List<uint> sel = new();
        a.GetSelectedObjects(ref sel);
        a.Properties.hideconf();
        for (int i = sel.Count - 1; i >= 0; i--)
            a.deleteobject(sel[i]);
        a.setmodified(true, false);
        pleaseupdatebuttons = 1;
    }

    /// <summary>
    /// Goes back to the diagram before the last change.
    /// </summary>
    public void popundo()
    {
        byte[] b = mainasi.asi.popundo();
        if (b == null) return;
        mainasi.asi.Properties.hideconf();
        mainasi.rebuild(b);
        pleaseupdatebuttons = 1;
    }
}
