using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using lorvenor;

/// <summary>
/// One row of the properties panel: a field of a part's data.
/// </summary>
public class fieldoptions : MonoBehaviour
{
    public object max;
    public object min;
    public Fieldtype type;
    public int fieldnum;
    public Image colorimg;
    public int pos;
    public int posfield;
}

public partial class asiproperties : MonoBehaviour
{
    /// <summary>
    /// Describes one editable field of a part's data.
    /// </summary>
    public class fielddesc
    {
        public Type aclass;
        public string varname;
        public string label;
        public Fieldtype type;
        public int techno;
        public string txtformat;
        public object min, max;
        public object valuewhenstart;
    }

    /// <summary>
    /// Set while the pointer is over the panel, so loop leaves clicks on it to the panel.
    /// </summary>
    public static bool overproperties;
    public List<GameObject> fields = new List<GameObject>();
    /// <summary>
    /// The panel's schema: the fields of each part's data (D) that the user edits. Entry 0 has no
    /// class: it is the model row, added for parts with several models and applied through
    /// setconf___. Stored pressures are in hundredths of a bar; asi_miscelec keeps at most 64
    /// contacts, since each takes two of the MAXCONNEXIONS (128) connexions, and asi_recepthydr's
    /// cylinder stroke is the 20 that asi_receptpneu's cylinder draws with.
    /// </summary>
    fielddesc[] thefields =
    {
        new fielddesc { varname = "model___", label = "Model", type = Fieldtype._uint },
        new fielddesc { aclass = typeof(asi_seq), varname = "seuilpression___", label = "Threshold ([PU])", type = Fieldtype._doublepressure, techno = asi.ASI_TECHNOLOGY_PNEU },
        new fielddesc { aclass = typeof(asi_seq), varname = "value___", label = "State", type = Fieldtype._bool },
        new fielddesc { aclass = typeof(asi_sensor), varname = "symbol___", label = "Symbol", type = Fieldtype._str },
        new fielddesc { aclass = typeof(asi_miscelec), varname = "symbol___", label = "Symbol", type = Fieldtype._str },
        new fielddesc { aclass = typeof(asi_miscelec), varname = "ncontact___", label = "Contacts", type = Fieldtype._int, min = 1, max = asi.MAXCONNEXIONS / 2 },
        new fielddesc { aclass = typeof(asi_miscelec), varname = "v1", label = "Primary voltage (V)", type = Fieldtype._double, txtformat = "0.0" },
        new fielddesc { aclass = typeof(asi_miscelec), varname = "v2", label = "Secondary voltage (V)", type = Fieldtype._double, txtformat = "0.0" },
        new fielddesc { aclass = typeof(asi_miscelec), varname = "imin___", label = "Minimum current (A)", type = Fieldtype._double },
        new fielddesc { aclass = typeof(asi_miscelec), varname = "imax___", label = "Maximum current (A)", type = Fieldtype._double },
        new fielddesc { aclass = typeof(asi_miscelec), varname = "rmin___", label = "Minimum ratio (%)", type = Fieldtype._double, txtformat = "0.0" },
        new fielddesc { aclass = typeof(asi_miscelec), varname = "rmax___", label = "Maximum ratio (%)", type = Fieldtype._double, txtformat = "0.0" },
        new fielddesc { aclass = typeof(asi_transf), varname = "seuilpression___", label = "Threshold ([PU])", type = Fieldtype._doublepressure, techno = asi.ASI_TECHNOLOGY_PNEU },
        new fielddesc { aclass = typeof(asi_transf), varname = "symbol___", label = "Symbol", type = Fieldtype._str },
        new fielddesc { aclass = typeof(asi_static), varname = "symbol___", label = "Text", type = Fieldtype._str },
        new fielddesc { aclass = typeof(asi_static), varname = "color___", label = "Colour", type = Fieldtype._color },
        new fielddesc { aclass = typeof(asi_refreh), varname = "seuilpression___", label = "Threshold ([PU])", type = Fieldtype._doublepressure, techno = asi.ASI_TECHNOLOGY_HYDR },
        new fielddesc { aclass = typeof(asi_recepthydr), varname = "course___", label = "Stroke", type = Fieldtype._uint, min = 0u, max = 20u },
        new fielddesc { aclass = typeof(asi_recepthydr), varname = "disp___", label = "Displacement", type = Fieldtype._double, txtformat = "0.0000" },
        new fielddesc { aclass = typeof(asi_recepthydr), varname = "friction___", label = "Friction", type = Fieldtype._double, txtformat = "0.0000" },
        new fielddesc { aclass = typeof(asi_recepthydr), varname = "m___", label = "Volume", type = Fieldtype._double, txtformat = "0.0000" },
        new fielddesc { aclass = typeof(asi_receptpneu), varname = "seuilpression___", label = "Threshold ([PU])", type = Fieldtype._doublepressure, techno = asi.ASI_TECHNOLOGY_PNEU },
        new fielddesc { aclass = typeof(asi_receptpneu), varname = "possymbol___", label = "Position symbol", type = Fieldtype._str },
        new fielddesc { aclass = typeof(asi_vannepneu), varname = "seuilpression___", label = "Threshold ([PU])", type = Fieldtype._doublepressure, techno = asi.ASI_TECHNOLOGY_PNEU },
        // Pneumatic parts
        new fielddesc { aclass = typeof(asi_alimpneu), varname = "pression___", label = "Pressure ([PU])", type = Fieldtype._doublepressure, techno = asi.ASI_TECHNOLOGY_PNEU },
        new fielddesc { aclass = typeof(PneumaticCylinder), varname = "seuilpression___", label = "Threshold ([PU])", type = Fieldtype._doublepressure, techno = asi.ASI_TECHNOLOGY_PNEU },
        new fielddesc { aclass = typeof(PneumaticValve), varname = "drive1___", label = "Left drive (1 spring, 2 button, 3 pilot, 4 symbol, 17 lever)", type = Fieldtype._int },
        new fielddesc { aclass = typeof(PneumaticValve), varname = "drive2___", label = "Right drive (1 spring, 2 button, 3 pilot, 4 symbol, 17 lever)", type = Fieldtype._int },
        new fielddesc { aclass = typeof(PneumaticValve), varname = "seuilpression___", label = "Pilot threshold ([PU])", type = Fieldtype._doublepressure, techno = asi.ASI_TECHNOLOGY_PNEU },
        new fielddesc { aclass = typeof(PneumaticValve), varname = "symbol1___", label = "Left symbol", type = Fieldtype._str },
        new fielddesc { aclass = typeof(PneumaticValve), varname = "symbol2___", label = "Right symbol", type = Fieldtype._str },
        new fielddesc { aclass = typeof(PneumaticRegulator), varname = "pression___", label = "Pressure ([PU])", type = Fieldtype._doublepressureregulpneu, techno = asi.ASI_TECHNOLOGY_PNEU },
        new fielddesc { aclass = typeof(asi_acup), varname = "pression___", label = "Pressure ([PU])", type = Fieldtype._doublepressure, techno = asi.ASI_TECHNOLOGY_PNEU },

        // Electrical parts
        new fielddesc { aclass = typeof(asi_alimv), varname = "tension___", label = "Voltage (V)", type = Fieldtype._double, txtformat = "0.0" },
        new fielddesc { aclass = typeof(asi_conn), varname = "symbol___", label = "Name", type = Fieldtype._str },
        new fielddesc { aclass = typeof(asi_conn), varname = "refsymbol___", label = "Joined to", type = Fieldtype._str },
        new fielddesc { aclass = typeof(asi_coil), varname = "symbol___", label = "Symbol", type = Fieldtype._str },
        new fielddesc { aclass = typeof(asi_contact), varname = "symbol___", label = "Symbol", type = Fieldtype._str },
        new fielddesc { aclass = typeof(Motor), varname = "voltage___", label = "Voltage (V)", type = Fieldtype._double, txtformat = "0.0" },
        new fielddesc { aclass = typeof(Motor), varname = "speed___", label = "Speed (rpm)", type = Fieldtype._double, txtformat = "0" },

        // Hydraulic parts
        new fielddesc { aclass = typeof(asi_alimhydr), varname = "pressure___", label = "Pressure ([PU])", type = Fieldtype._doublepressure, techno = asi.ASI_TECHNOLOGY_HYDR },
        new fielddesc { aclass = typeof(asi_alimhydr), varname = "flow___", label = "Flow", type = Fieldtype._double },
        new fielddesc { aclass = typeof(asi_mischydr), varname = "resistance___", label = "Resistance", type = Fieldtype._double },
        new fielddesc { aclass = typeof(HydraulicRegulator), varname = "pressure___", label = "Set pressure ([PU])", type = Fieldtype._doublepressureregulhydr, techno = asi.ASI_TECHNOLOGY_HYDR },
        new fielddesc { aclass = typeof(HydraulicAccumulator), varname = "pressure___", label = "Precharge pressure ([PU])", type = Fieldtype._doublepressure, techno = asi.ASI_TECHNOLOGY_HYDR },
        new fielddesc { aclass = typeof(HydraulicAccumulator), varname = "volume___", label = "Volume", type = Fieldtype._double },

        // Logic and display parts
        new fielddesc { aclass = typeof(asi_rcod), varname = "setting___", label = "Setting", type = Fieldtype._uint, min = 0u, max = 9u },
        new fielddesc { aclass = typeof(asi_affi), varname = "resistance___", label = "Resistance (ohm)", type = Fieldtype._double },
        new fielddesc { aclass = typeof(asi_compt), varname = "preset___", label = "Preset", type = Fieldtype._int, min = 0, max = 9999 },
        new fielddesc { aclass = typeof(asi_logic), varname = "ninputs___", label = "Inputs", type = Fieldtype._uint, min = 2u, max = 8u },
        new fielddesc { aclass = typeof(asi_logice), varname = "ninputs___", label = "Inputs", type = Fieldtype._uint, min = 2u, max = 8u },

    };
    asi myasi;
    int objnum;
    asi.asiobj asiobj;
    object obj;
    uint modelwhenstart;
    public GameObject content;
    public GameObject fieldmodel;
    public int startfieldspos;
    public GameObject validatebutton, cancelbutton, closebutton;
    bool modified;
    bool pleaseupdatefields;
    bool inonvaluechanged;

    /// <summary>
    /// The field of the part's data that fd describes, or null when fd belongs to another class.
    /// </summary>
    FieldInfo GetFI(fielddesc fd, Type t)
    {
        return fd.aclass == t ? t.GetField("D").FieldType.GetField(fd.varname) : null;
    }
    /// <summary>
    /// The redraw field (pleaseredraw___) of the data holding fd's field.
    /// </summary>
    FieldInfo GetFIPD(fielddesc fd, Type t)
    {
        return fd.aclass == t ? t.GetField("D").FieldType.GetField("pleaseredraw___") : null;
    }
    /// <summary>
    /// The unit the user chose for a technology's pressures (asi.setdefunit___).
    /// </summary>
    public static string getpressureunit(int techno)
    {
        switch (asi.getdefunit___(techno))
        {
            case asi.ASI_PUNIT_MPA: return "mPa";
            case asi.ASI_PUNIT_HPA: return "hPa";
            case asi.ASI_PUNIT_BAR: return "bar";
            case asi.ASI_PUNIT_PSI: return "psi";
        }
        return "";
    }
    public static double bartopsi(double v) { return v * 14.5037738; }
    public static double psitobar(double v) { return v / 14.5037738; }
    /// <summary>
    /// The text of a zero-terminated char[] string of the part data.
    /// </summary>
    public static string cstos(char[] c)
    {
        int n = Array.IndexOf(c, '\0');
        return new string(c, 0, n < 0 ? c.Length : n);
    }
    /// <summary>
    /// s as a zero-filled char[] of len chars, cut to len.
    /// </summary>
    public static char[] stocs(string s, int len)
    {
        char[] c = new char[len];
        s.CopyTo(0, c, 0, Math.Min(s.Length, len));
        return c;
    }
    uint currentmodel()
    {
        asiobj.getconf___(out uint model, out int nmodel);
        return model;
    }

    /// <summary>
    /// Opens the panel on a part: one row for each field of its class in thefields, then the model
    /// row when the part has several models (nmodel, given by getconf___ as typeext).
    /// </summary>
    public void Initialize(asi.asiobj o, asi a, int objnum, object conf, uint type, int typeext)
    {
        hideconf();
        gameObject.SetActive(true);
        myasi = a;
        this.objnum = objnum;
        asiobj = o;
        obj = conf;
        keepvalues();
        inonvaluechanged = true;
        Type t = o.GetType();
        int posfield = 0;
        for (int cf = 0; cf < thefields.Length; cf++)
        {
            FieldInfo FI = GetFI(thefields[cf], t);
            if (FI != null) addfield(cf, thefields[cf].type, posfield++, thefields[cf].label, FI.GetValue(o.getD()), thefields[cf].min, thefields[cf].max);
        }
        if (typeext > 1)
        {
            addfield(0, Fieldtype._uint, posfield, thefields[0].label, type, 0u, (uint)(typeext - 1));
            // The model is chosen with the slider only, since a typed number would bypass setconf___.
            fields[posfield].GetComponentsInChildren<InputField>()[0].gameObject.SetActive(false);
        }
        clearmodified();
        inonvaluechanged = false;
    }
    /// <summary>
    /// The values that cancel puts back: the part's current ones.
    /// </summary>
    void keepvalues()
    {
        Type t = asiobj.GetType();
        foreach (fielddesc fd in thefields)
        {
            object v = GetFI(fd, t)?.GetValue(asiobj.getD());
            fd.valuewhenstart = (v is char[] c) ? c.Clone() : v;
        }
        modelwhenstart = currentmodel();
    }
    /// <summary>
    /// Reads every row with a slider back from its slider; the model row applies the chosen model
    /// through setconf___ and has the part redrawn.
    /// </summary>
    void onvaluechangedsld()
    {
        if (inonvaluechanged) return;
        inonvaluechanged = true;
        Type t = asiobj.GetType();
        for (int posfield = 0; posfield < fields.Count; posfield++)
        {
            Slider[] _s = fields[posfield].GetComponentsInChildren<Slider>();
            int cf = fields[posfield].GetComponent<fieldoptions>().fieldnum;
            FieldInfo FI = GetFI(thefields[cf], t);
            if (_s.Length == 0) continue;
            if (FI != null)
            {
                getfieldvalue(cf, asiobj.getD(), FI, FI.GetValue(asiobj.getD()), thefields[cf].type, posfield, GetFIPD(thefields[cf], t), true);
            }
            else if ((asiobj.setconf___((uint)_s[0].value, obj) & 2) != 0)
            {
                asiobj.d2dmiscneedrefresh = 1;
                setmodified();
                pleaseupdatefields = true;
            }
        }
        inonvaluechanged = false;
    }
    /// <summary>
    /// Once per frame: while pleaseupdatefields is set, the rows are shown again from the part's
    /// data, boxes and sliders alike.
    /// </summary>
    public void Update()
    {
        if (!pleaseupdatefields) return;
        pleaseupdatefields = false;
        inonvaluechanged = true;
        Type t = asiobj.GetType();
        for (int posfield = 0; posfield < fields.Count; posfield++)
        {
            int cf = fields[posfield].GetComponent<fieldoptions>().fieldnum;
            FieldInfo FI = GetFI(thefields[cf], t);
            if (FI != null) setfieldvalue(cf, asiobj.getD(), FI, thefields[cf].type, posfield);
            foreach (Slider s in fields[posfield].GetComponentsInChildren<Slider>())
                s.value = Convert.ToSingle(FI != null ? FI.GetValue(asiobj.getD()) : currentmodel());
        }
        inonvaluechanged = false;
    }
    /// <summary>
    /// Closes the panel and drops its rows. The edits made stay in the part.
    /// </summary>
    public void hideconf()
    {
        foreach (GameObject f in fields) Destroy(f);
        fields.Clear();
        overproperties = false;
        gameObject.SetActive(false);
    }
    /// <summary>
    /// The validate button: requests the redraw of the edited part and makes its values the ones
    /// that cancel goes back to.
    /// </summary>
    public void validate()
    {
        validatevalues();
        keepvalues();
        clearmodified();
    }
    /// <summary>
    /// The cancel button: puts back the model and values from the opening (or the last validate).
    /// </summary>
    public void cancel()
    {
        asiobj.setconf___(modelwhenstart, obj);
        restorevalues();
        clearmodified();
        pleaseupdatefields = true;
    }
    /// <summary>
    /// The close button, shown while nothing is pending.
    /// </summary>
    public void close()
    {
        hideconf();
    }
    public void OnPointerEnter(PointerEventData e) { overproperties = true; }
    public void OnPointerExit(PointerEventData e) { overproperties = false; }
}
