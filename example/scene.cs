// Plain stand-in for the engine's part, and no more: builds the scene's objects (prefabs built
// here, art left blank), sets the scripts' fields, calls Awake/Start and then Update once a frame,
// and hands the scene the host's events, one command line at a time.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using lorvenor;
using static System.FormattableString;

/// <summary>
/// Holds the scene's four scripts and a registry of named buttons. The script is driven one line at
/// a time through command, and simulated time moves only inside frame.
/// </summary>
public class scene
{
    /// <summary>
    /// W and H are the screen size in pixels. Script coordinates count y from the top.
    /// Input.mousePosition counts it from the bottom, so pointer flips y with H, and the SVG
    /// translate flips it back the same way.
    /// </summary>
    public const int W = 800, H = 600;
    public mainasi main;
    public mainasi2 main2;
    public library lib;
    public asiproperties props;
    /// <summary>Milliseconds each frame lasts (the simulation steps with real time).</summary>
    public int framems;
    /// <summary>
    /// Awake, Start and Update run through this list in its order: main, main2, lib, then props.
    /// Other components, such as the draw2d layers, get none of these calls from here.
    /// </summary>
    readonly List<MonoBehaviour> scripts = new();
    // A button's click calls a method of a script by name, as the scene wires it.
    readonly Dictionary<string, (GameObject button, object target, string method)> buttons = new();

    /// <summary>
    /// Creates the object and parents it under parent. When parent is null, the ?. passes a null
    /// transform.
    /// </summary>
    static GameObject make(string name, GameObject parent)
    {
        GameObject g = new GameObject(name);
        g.transform.SetParent(parent?.transform);
        return g;
    }

    /// <summary>
    /// Registers the button under its name for the click command. A second button with the same
    /// name replaces the earlier entry.
    /// </summary>
    GameObject button(string name, GameObject parent, object target, string method)
    {
        GameObject b = make(name, parent);
        buttons[name] = (b, target, method);
        return b;
    }

    /// <summary>
    /// Every object and cross-reference is set before any Awake runs. Each script's Awake runs
    /// before any Start. Only after Start is the properties panel hidden, so props is active during
    /// its own Awake and Start.
    /// </summary>
    public scene()
    {
        GameObject canvas = new GameObject("canvas");
        GameObject m = make("main", canvas);
        main = m.AddComponent<mainasi>();
        main2 = m.AddComponent<mainasi2>();
        main.orgpos = new Vector2(0, H);
        main.filebrowsercanvas = make("filebrowser", canvas);
        main.filebrowsercanvas.SetActive(false);
        main.diagram = make("diagram", canvas);
        main.asiobjmodel = new GameObject("asiobj");
        // The asiobj model is created with no parent. It gets a highlight child with a
        // MeshRenderer and five draw2d layers.
        make("highlight", main.asiobjmodel).AddComponent<MeshRenderer>();
        foreach (string l in new[] { "static", "dynamic", "runstatic", "rundynamic", "misc" })
            make(l, main.asiobjmodel).AddComponent<draw2d>();
        main.highlightmaterial = new Material();
        main.regularmaterial = new Material();
        main.overobjinfos = make("probe", canvas);
        main.overobjinfostxt = make("text", main.overobjinfos).AddComponent<TMP_Text>();
        lib = make("library", canvas).AddComponent<library>();
        lib.mainasi = main;
        main.LIB = lib;
        main.LibraryScroll = make("scroll", lib.gameObject).AddComponent<ScrollRect>();

        props = make("properties", canvas).AddComponent<asiproperties>();
        props.content = make("content", props.gameObject);
        // The row prefab is built inactive and lives under no canvas.
        props.fieldmodel = row();
        props.validatebutton = button("validate", props.gameObject, props, "validate");
        props.cancelbutton = button("cancel", props.gameObject, props, "cancel");
        props.closebutton = button("close", props.gameObject, props, "close");
        // validate and cancel start hidden. Until something activates them, click answers "is not
        // shown" for them.
        props.validatebutton.SetActive(false);
        props.cancelbutton.SetActive(false);
        main.Properties = props;

        main.mainasi2 = main2;
        main2.mainasi = main;
        main2.deletebutton = button("delete", canvas, main2, "deleteobject");
        main2.runbutton = button("run", canvas, main2, "gotorunmode");
        main2.stopbutton = button("stop", canvas, main2, "gotostopmode");
        button("undo", canvas, main2, "popundo");
        main2.drawlinkcursor = new Texture2D();
        main2.sizercursor = new Texture2D();
        main2.targetcursor = new Texture2D();

        scripts.AddRange(new MonoBehaviour[] { main, main2, lib, props });
        foreach (MonoBehaviour s in scripts) call(s, "Awake");
        foreach (MonoBehaviour s in scripts) call(s, "Start");
        props.gameObject.SetActive(false);
    }

    // The row prefab of the properties panel: three texts (1 the label, 2 a second text), an
    // input field, a slider, a toggle and the colour image.
    static GameObject row()
    {
        GameObject r = new GameObject("field");
        fieldoptions fo = r.AddComponent<fieldoptions>();
        for (int i = 0; i < 3; i++) make("text" + i, r).AddComponent<Text>();
        make("input", r).AddComponent<InputField>();
        make("slider", r).AddComponent<Slider>();
        make("toggle", r).AddComponent<Toggle>();
        fo.colorimg = make("color", r).AddComponent<Image>();
        fo.colorimg.gameObject.SetActive(false);
        r.SetActive(false);
        return r;
    }

    /// <summary>
    /// Walks from the object up through its parents and fails on the first one whose activeSelf is
    /// false. For example, the validate button counts as hidden while properties is inactive, even
    /// if its own activeSelf is true.
    /// </summary>
    static bool active(GameObject g)
    {
        for (Transform t = g.transform; t != null; t = t.parent)
            if (!t.gameObject.activeSelf) return false;
        return true;
    }

    /// <summary>
    /// Finds a parameterless instance method by name, public or not, and invokes it. If no such
    /// method exists, the ?. makes the call do nothing. Reflection does not return a private method
    /// declared only in a base class.
    /// </summary>
    static void call(object o, string method) =>
        o.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes)?.Invoke(o, null);

    /// <summary>
    /// Sleeps framems first so each frame takes real time; zero or less skips the sleep. Then
    /// Update runs on each listed script whose object and all its parents are active.
    /// </summary>
    public void frame()
    {
        if (framems > 0) System.Threading.Thread.Sleep(framems);
        foreach (MonoBehaviour s in scripts)
            if (active(s.gameObject)) call(s, "Update");
    }

    /// <summary>
    /// Runs one command line and returns what it prints (or null).
    /// </summary>
    public string command(string line)
    {
        // Splits on single spaces, dropping empty words. Commands then read their arguments by
        // position with no count check, so a missing argument throws.
        string[] a = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // Empty lines and lines whose first word starts with # return null.
        if (a.Length == 0 || a[0].StartsWith("#")) return null;
        switch (a[0])
        {
            case "open": main.open(a[1]); break;
            case "save": main.save(a[1]); break;
            case "pointer":
                // For example, "pointer 100 50 L" puts the mouse at (100, 550) with button 0 held,
                // then runs one frame. The buttons are cleared each time, so leaving out the third
                // word releases both.
                Input.mousePosition = new Vector3(float.Parse(a[1], CultureInfo.InvariantCulture), H - float.Parse(a[2], CultureInfo.InvariantCulture));
                Input.buttons.Clear();
                string held = a.Length > 3 ? a[3] : "";
                if (held.Contains('L')) Input.buttons.Add(0);
                if (held.Contains('R')) Input.buttons.Add(1);
                frame();
                break;
            // "frames N" runs N frames; an N of zero or less runs none.
            case "frames": for (int i = int.Parse(a[1]); i > 0; i--) frame(); break;
            case "key":
                KeyCode k = Enum.Parse<KeyCode>(a[1]);
                // Any word other than "down" releases the key.
                if (a[2] == "down") Input.held.Add(k); else Input.held.Remove(k);
                break;
            case "click":
                // An unregistered name throws from the dictionary lookup.
                var b = buttons[a[1]];
                if (!active(b.button)) return a[1] + " is not shown";
                // This GetMethod sees only public methods, a narrower check than call, which also
                // finds non-public ones.
                if (b.target.GetType().GetMethod(b.method, Type.EmptyTypes) == null) return a[1] + " has no handler " + b.method;
                call(b.target, b.method);
                break;
            case "add": return "added " + lib.add(a[1]);
            // Splitting into at most three parts keeps the inner spaces of the text. For example,
            // "type 2 hello world" sets row 2's input to "hello world". With no third word, the
            // input is cleared.
            case "type": widget<InputField>(a[1]).text = a.Length > 2 ? line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries)[2] : ""; break;
            case "slider": widget<Slider>(a[1]).value = float.Parse(a[2], CultureInfo.InvariantCulture); break;
            // Any word other than "on" turns the toggle off.
            case "toggle": widget<Toggle>(a[1]).isOn = a[2] == "on"; break;
            case "svg": File.WriteAllText(a[1], svg()); break;
            case "print": return report();
            default: return "unknown command " + a[0];
        }
        return null;
    }

    /// <summary>
    /// The row number indexes props.fields, and the first component of type T among that row's
    /// children is returned.
    /// </summary>
    T widget<T>(string row) => props.fields[int.Parse(row)].GetComponentsInChildren<T>()[0];

    /// <summary>
    /// Each object's number, class, position, size, selection and model, the probe's text, and
    /// while the panel is shown its rows.
    /// </summary>
    public string report()
    {
        // Writes one line per object, indexed from 0 to GetObjectNumber minus one. The model shows
        // as "-" when getconf___ gives a negative nmodel.
        asi d = main.asi;
        StringBuilder s = new();
        for (int i = 0; i < d.GetObjectNumber(); i++)
        {
            int x = 0, y = 0, r = 0;
            uint w = 0, h = 0;
            d.GetObjectPos(i, ref x, ref y, ref r);
            d.GetObjectSize(i, ref w, ref h);
            d.asiobjs[i].getconf___(out uint model, out int nmodel);
            s.AppendLine($"{i} {d.asiobjs[i].GetType().Name} pos {x},{y} rot {r} size {w}x{h} model {(nmodel < 0 ? "-" : model)}{(d.IsSelectedObject((uint)i) ? " selected" : "")}");
        }
        // The probe line appears only while the probe and all its parents are active.
        if (active(main.overobjinfos)) s.AppendLine("probe " + main.overobjinfostxt.text);
        if (active(props.gameObject))
            for (int i = 0; i < props.fields.Count; i++) s.AppendLine($"row {i} {shown(props.fields[i])}");
        // TrimEnd drops the final newline; with no objects and nothing shown, the result is an
        // empty string.
        return s.ToString().TrimEnd();
    }

    /// <summary>
    /// What a panel row shows: its label (a separator's second text), then the input's text, the
    /// slider's value, the toggle's state or the colour, whichever of them the row shows.
    /// </summary>
    static string shown(GameObject row)
    {
        Text[] t = row.GetComponentsInChildren<Text>();
        string s = t[1].text;
        foreach (InputField f in row.GetComponentsInChildren<InputField>()) s += ": " + f.text;
        foreach (Slider l in row.GetComponentsInChildren<Slider>()) s += Invariant($": slider {l.value}");
        foreach (Toggle g in row.GetComponentsInChildren<Toggle>()) s += g.isOn ? ": on" : ": off";
        // The colour is written as hex RGB without alpha. For example, Color32(255, 128, 0, 255)
        // gives #FF8000.
        foreach (Image c in row.GetComponentsInChildren<Image>()) { Color32 k = c.color; s += $": #{k.r:X2}{k.g:X2}{k.b:X2}"; }
        return s;
    }

    /// <summary>
    /// The shown draw2d content of all objects, as an SVG picture of the screen.
    /// </summary>
    public string svg()
    {
        // A white rectangle covering the full W by H area is drawn first, so every item lies on
        // it.
        StringBuilder s = new($"<svg xmlns=\"http://www.w3.org/2000/svg\" width=\"{W}\" height=\"{H}\" font-family=\"sans-serif\">\n<rect width=\"100%\" height=\"100%\" fill=\"white\"/>\n");
        foreach (asi.asiobj o in main.asi.asiobjs)
        {
            // Objects whose linkedo is missing are skipped.
            if (!o.linkedo) continue;
            Vector3 p = o.linkedo.transform.localPosition;
            // Each object's items are drawn in a group moved to its local position, with y flipped
            // by H and scaled by main.zoom.
            s.Append(Invariant($"<g transform=\"translate({p.x} {H - p.y}) scale({main.zoom})\" stroke-width=\"1\">\n"));
            foreach (draw2d l in o.linkedo.GetComponentsInChildren<draw2d>())
                foreach (draw2d.item it in l.shown) s.Append(svg(it)).Append('\n');
            s.Append("</g>\n");
        }
        return s.Append("</svg>\n").ToString();
    }

    /// <summary>
    /// Zero alpha gives "none", so a transparent pen or brush draws nothing; any other alpha is
    /// ignored.
    /// </summary>
    static string rgb(Color32 c) => c.a == 0 ? "none" : $"rgb({c.r},{c.g},{c.b})";

    static string svg(draw2d.item it)
    {
        float[] p = it.p;
        string pen = $"stroke=\"{rgb(it.pen)}\"", fill = $"fill=\"{rgb(it.brush)}\"";
        switch (it.kind)
        {
            case "line": return Invariant($"<line x1=\"{p[0]}\" y1=\"{p[1]}\" x2=\"{p[2]}\" y2=\"{p[3]}\" {pen}/>");
            // The two corners may come in any order. For example, p = (30, 40, 10, 20) gives x 10,
            // y 20, width 20, height 20.
            case "rect": return Invariant($"<rect x=\"{Math.Min(p[0], p[2])}\" y=\"{Math.Min(p[1], p[3])}\" width=\"{Math.Abs(p[2] - p[0])}\" height=\"{Math.Abs(p[3] - p[1])}\" {pen} {fill}/>");
            case "ellipse": return Invariant($"<ellipse cx=\"{(p[0] + p[2]) / 2}\" cy=\"{(p[1] + p[3]) / 2}\" rx=\"{Math.Abs(p[2] - p[0]) / 2}\" ry=\"{Math.Abs(p[3] - p[1]) / 2}\" {pen} {fill}/>");
            case "polygon":
                StringBuilder pts = new();
                for (int i = 0; i < p.Length; i += 2) pts.Append(Invariant($"{p[i]},{p[i + 1]} "));
                // The polygon is filled with the pen colour, not the brush.
                return $"<polygon points=\"{pts}\" {pen} fill=\"{rgb(it.pen)}\"/>";
            case "text":
                // Bit 1 of format centres the text horizontally between p[0] and p[2], and bit 4
                // centres it vertically. The font size is fontsize / 10 times screencoef.y. The
                // angle is negated because SVG rotate turns clockwise on screen.
                bool center = (it.format & 1) != 0, vcenter = (it.format & 4) != 0;
                float x = center ? (p[0] + p[2]) / 2 : p[0], y = vcenter ? (p[1] + p[3]) / 2 : p[1];
                return Invariant($"<text x=\"{x}\" y=\"{y}\" font-size=\"{it.fontsize / 10 * draw2d.screencoef.y}\" fill=\"{rgb(it.pen)}\" text-anchor=\"{(center ? "middle" : "start")}\" dominant-baseline=\"{(vcenter ? "middle" : "hanging")}\" transform=\"rotate({-it.angle} {x} {y})\">{System.Security.SecurityElement.Escape(it.text)}</text>");
            default:
                // arc and chord: counterclockwise on the screen from the start ray to the end ray.
                double cx = (p[0] + p[2]) / 2, cy = (p[1] + p[3]) / 2, rx = Math.Abs(p[2] - p[0]) / 2, ry = Math.Abs(p[3] - p[1]) / 2;
                // Dividing by rx and ry maps the start and end points onto a unit circle, so Atan2
                // gives their angles on the ellipse.
                double a1 = Math.Atan2((p[5] - cy) / ry, (p[4] - cx) / rx), a2 = Math.Atan2((p[7] - cy) / ry, (p[6] - cx) / rx);
                // span is a1 − a2 wrapped into [0, 2π). For example, a1 = 0 and a2 = π/2 gives
                // −π/2, then 3π/2, so the large-arc flag becomes 1. With a1 = π/2 and a2 = 0, span
                // is π/2 and the flag stays 0.
                double span = ((a1 - a2) % (2 * Math.PI) + 2 * Math.PI) % (2 * Math.PI);
                // A sweep flag of 0 draws toward the end point in the direction matching span. A
                // chord closes back to the start with Z, and neither kind is filled.
                return Invariant($"<path d=\"M {cx + rx * Math.Cos(a1)} {cy + ry * Math.Sin(a1)} A {rx} {ry} 0 {(span > Math.PI ? 1 : 0)} 0 {cx + rx * Math.Cos(a2)} {cy + ry * Math.Sin(a2)}{(it.kind == "chord" ? " Z" : "")}\" {pen} fill=\"none\"/>");
        }
    }
}
