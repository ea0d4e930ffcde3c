using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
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

    public static bool overproperties;
    public List<GameObject> fields = new List<GameObject>();
    fielddesc[] thefields = new fielddesc[0];
    asi myasi;
    int objnum;
    asi.asiobj asiobj;
    object obj;
    public GameObject content;
    public GameObject fieldmodel;
    public int startfieldspos;
    public GameObject validatebutton, cancelbutton, closebutton;
    bool modified;
    bool pleaseupdatefields;
    bool inonvaluechanged;

    FieldInfo GetFI(fielddesc fd, Type t) { return null; }
    FieldInfo GetFIPD(fielddesc fd, Type t) { return null; }
    public static string getpressureunit(int techno) { return "bar"; }
    public static double bartopsi(double v) { return v; }
    public static double psitobar(double v) { return v; }
    public static string cstos(char[] c) { return ""; }
    public static char[] stocs(string s, int len) { return new char[len]; }
    void onvaluechangedsld() { }
    public void hideconf() { }
    public void Initialize(asi.asiobj o, asi a, int objnum, object conf, uint type, int typeext) { }
}
