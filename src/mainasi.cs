using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using lorvenor;

/// <summary>
/// The start: the engine creates it with the scene, sets its fields, calls Awake and Start, then
/// Update once a frame. It holds the diagram (asi), hands it the scene's parts, and feeds it the
/// pointer each frame.
/// </summary>
public class mainasi : MonoBehaviour
{
    /// <summary>Screen units per diagram unit (times draw2d.screencoef).</summary>
    public float zoom = 1;
    /// <summary>The host's file browser; active while it is open.</summary>
    public GameObject filebrowsercanvas;
    public bool thisistouchscreen;
    /// <summary>Where the diagram's origin is on the screen (y up).</summary>
    public Vector2 orgpos;

    public asi asi;
    public asiproperties Properties;
    public library LIB;
    public ScrollRect LibraryScroll;
    public mainasi2 mainasi2;
    public GameObject overobjinfos;
    public TMP_Text overobjinfostxt;
    public Material highlightmaterial, regularmaterial;
    /// <summary>
    /// The display of one diagram object: child 0 carries the highlight's MeshRenderer; the five
    /// draw2d layers (static, dynamic, running static, running dynamic, misc) follow in that order.
    /// </summary>
    public GameObject asiobjmodel;
    /// <summary>Where the objects' displays go.</summary>
    public GameObject diagram;
    yenginepipe pipe;

    public void Awake()
    {
        asi = new asi
        {
            Properties = Properties, LIB = LIB, LibraryScroll = LibraryScroll, mainasi = this, mainasi2 = mainasi2,
            overobjinfos = overobjinfos, overobjinfostxt = overobjinfostxt,
            highlightmaterial = highlightmaterial, regularmaterial = regularmaterial
        };
    }

    public void Start()
    {
        pipe = new yenginepipe();
        // The empty diagram is the first undo state.
        asi.setmodified(true, true);
    }

    /// <summary>
    /// Reads the pointer into diagram units, runs the editor, and while running the simulation and
    /// its exchange with the circuit engine.
    /// </summary>
    public void Update()
    {
        int x = (int)((Input.mousePosition.x - orgpos.x) / (zoom * draw2d.screencoef.x));
        int y = (int)((orgpos.y - Input.mousePosition.y) / (zoom * draw2d.screencoef.y));
        asi.loop(x, y, Input.GetMouseButton(0), Input.GetMouseButton(1));
        if (asi.running)
        {
            asi.run();
            pipe.transfer();
        }
    }

    /// <summary>
    /// Gives each diagram object without one its display, a copy of asiobjmodel.
    /// </summary>
    public void linkobjects()
    {
        for (int i = 0; i < asi.asiobjs.Count; i++)
        {
            asi.asiobj o = asi.asiobjs[i];
            if (o.linkedo) continue;
            o.linkedo = Instantiate(asiobjmodel, diagram.transform);
            draw2d[] l = o.linkedo.GetComponentsInChildren<draw2d>();
            o.d2ddrawstatic = l[0];
            o.d2ddrawdynamic = l[1];
            o.d2dvisudrawstatic = l[2];
            o.d2dvisudrawdynamic = l[3];
            o.d2ddrawmisc = l[4];
            o.d2dmiscneedrefresh = 1;
            asi.SelectThisObject((uint)i, asi.IsSelectedObject((uint)i) ? 1 : 0, false);
        }
    }

    /// <summary>
    /// Puts the diagram held in b (as SaveBytes gives it) in place of the current one and records
    /// it for undo.
    /// </summary>
    public void rebuild(byte[] b)
    {
        for (int i = asi.GetObjectNumber() - 1; i >= 0; i--)
            asi.deleteobject((uint)i);
        List<uint> added = new();
        uint n = 0;
        asi.AddObject(null, ref b, ref added, ref n, false, false, true);
        linkobjects();
        asi.setmodified(true, false);
    }

    /// <summary>
    /// Opens a diagram file: the path the file browser gives.
    /// </summary>
    public void open(string path)
    {
        rebuild(File.ReadAllBytes(path));
        asi.undo.RemoveRange(0, asi.undo.Count - 1);
        asi.modified = false;
        filebrowsercanvas.SetActive(false);
    }

    /// <summary>
    /// Saves the diagram to the path the file browser gives.
    /// </summary>
    public void save(string path)
    {
        File.WriteAllBytes(path, asi.SaveBytes());
        asi.modified = false;
        filebrowsercanvas.SetActive(false);
    }
}
