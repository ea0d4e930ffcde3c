/*
 * Builds and keeps in step a panel of editable rows that mirror fields of a live object, read and
 * written through reflection. addfield creates one row per described field from a template, keeps
 * visible only the controls that field type uses (input box, slider, toggle or colour swatch), and
 * routes their change events to onvaluechanged or onvaluechangedsld. onvaluechanged walks the
 * rows, resolves each field with GetFI and GetFIPD, and passes the row to getfieldvalue.
 * getfieldvalue parses the row, converts shown pressure units back to the stored scale, clamps to
 * the row's limits, writes the field and its companion field, and calls setmodified. setfieldvalue
 * pushes stored values back into rows, restorevalues writes back the values captured at start, and
 * setmodified and clearmodified switch which of the validate, cancel and close buttons are
 * visible.
 */
using System;
using UnityEngine;
using System.Reflection;
using UnityEngine.UI;
using lorvenor;

public partial class asiproperties : MonoBehaviour
{
    /// <summary>
    /// cf indexes the descriptor array thefields and posfield is the row index in fields. fi is
    /// appended and then reached again as fields[posfield], so rows must be added in order with
    /// posfield equal to fields.Count before the call. min and max are kept on the row's
    /// fieldoptions so getfieldvalue can clamp typed values later.
    /// </summary>
    private void addfield(int cf, Fieldtype type, int posfield, string label, object val, object min = null, object max = null)
    {
        // The label is translated first, and only then searched for the [PU] placeholder, so the
        // placeholder has to survive in the translated text to be replaced.
        label = asilanguage.gettranslation(label, "en");
        if ((type == Fieldtype._doublepressure) || (type == Fieldtype._doublepressureregulhydr || (type == Fieldtype._doublepressureregulpneu || (type == Fieldtype._doublepressureregulhydr2))))
        {
            // ph + 4 skips the four characters of "[PU]". For example "Max [PU]" with unit "bar"
            // becomes "Max bar".
            int ph = label.IndexOf("[PU]");
            if (ph >= 0)
            {
                label = label.Substring(0, ph) + getpressureunit(thefields[cf].techno) + label.Substring(ph + 4);
            }
        }
        GameObject fi = Instantiate(fieldmodel, content.transform);
        // Rows are stacked 30 units apart going down. With posfield 2 and startfieldspos 0, y is
        // -100 - 60 = -160.
        fi.transform.localPosition = new Vector3(290, -100 - posfield * 30 - startfieldspos);
        fields.Add(fi);
        fi.GetComponent<fieldoptions>().max = max;
        fi.GetComponent<fieldoptions>().min = min;
        fi.GetComponent<fieldoptions>().type = type;
        fi.GetComponent<fieldoptions>().fieldnum = cf;
        fields[posfield].SetActive(true);
        // GetComponentsInChildren with no argument skips inactive children and returns them in
        // hierarchy order. The code relies on the template having, active, at least one
        // InputField, Slider and Toggle and at least three Text components: index 1 is the label
        // and index 2 the secondary text. A child made inactive in the template would shift these
        // indices.
        InputField[] _if = fields[posfield].GetComponentsInChildren<InputField>();
        Toggle[] _t = fields[posfield].GetComponentsInChildren<Toggle>();
        Slider[] _s = fields[posfield].GetComponentsInChildren<Slider>();
        Text[] _txt = fields[posfield].GetComponentsInChildren<Text>();
        fieldoptions _fo = fi.GetComponent<fieldoptions>();
        Image colorimg = _fo.colorimg;
        _fo.pos = cf;
        _fo.posfield = posfield;
        _txt[1].text = label;
        // Each case shows the controls its type uses and hides the rest. Hidden controls are later
        // skipped by GetComponentsInChildren in setfieldvalue and getfieldvalue, which is why
        // those methods check array lengths.
        switch (type)
        {
            case Fieldtype._separator:
                {
                    // A separator shows its label in the secondary text, moved to x -130, and
                    // hides the main label and every input control, so it has no listener.
                    _txt[2].text = label;
                    _txt[2].transform.localPosition = new Vector2(-130, _txt[2].transform.localPosition.y);
                    _txt[1].gameObject.SetActive(false);
                    _if[0].gameObject.SetActive(false);
                    _s[0].gameObject.SetActive(false);
                    _t[0].gameObject.SetActive(false);
                }
                break;
            case Fieldtype._str:
                _if[0].contentType = InputField.ContentType.Standard;
                // val must be a char[]; cstos turns it into the shown string. The box is widened
                // to 300 and shifted left, since neither slider nor toggle shares the row.
                _if[0].text = cstos((char[])val);
                _s[0].gameObject.SetActive(false);
                _t[0].gameObject.SetActive(false);
                RectTransform rt = _if[0].GetComponent<RectTransform>();
                rt.sizeDelta = new Vector2(300, rt.sizeDelta.y);
                _if[0].transform.localPosition = new Vector2(-15, _if[0].transform.localPosition.y);
                _if[0].onValueChanged.AddListener(delegate { onvaluechanged(); });
                _txt[2].gameObject.SetActive(false);
                break;
            case Fieldtype._color:
                _if[0].gameObject.SetActive(false);
                _s[0].gameObject.SetActive(false);
                _t[0].gameObject.SetActive(false);
                // The colour is packed with red in the lowest byte, green in the next and blue in
                // the third. For example 0x0000FF gives red 255, green 0, blue 0. Any top byte is
                // ignored and alpha is forced to opaque. No listener is attached here.
                uint vci = Convert.ToUInt32(val);
                colorimg.gameObject.SetActive(true);
                colorimg.color = new Color32((byte)((vci >> 0) & 0xff), (byte)((vci >> 8) & 0xff), (byte)((vci >> 16) & 0xff), 0xff);
                break;
            case Fieldtype._int:
            case Fieldtype._uint:
                _if[0].contentType = InputField.ContentType.IntegerNumber;
                _if[0].text = val.ToString();
                _if[0].onValueChanged.AddListener(delegate { onvaluechanged(); });
                // The slider is kept only when both limits are given. Its value comes from parsing
                // val's text; a failed parse leaves 0, which the Slider then holds within minValue
                // and maxValue.
                if ((min != null) && (max != null))
                {
                    _s[0].minValue = Convert.ToSingle(min);
                    _s[0].maxValue = Convert.ToSingle(max);
                    string t = val.ToString();
                    float fvalue = 0;
                    float.TryParse(t, out fvalue);
                    _s[0].value = fvalue;
                    _s[0].onValueChanged.AddListener(delegate { onvaluechangedsld(); });
                }
                else
                {
                    _s[0].gameObject.SetActive(false);
                }
                _t[0].gameObject.SetActive(false);
                _txt[2].gameObject.SetActive(false);
                break;
            case Fieldtype._double:
                _if[0].contentType = InputField.ContentType.DecimalNumber;
                // The descriptor's txtformat is used when set, otherwise two decimals, so 1.5
                // shows as "1.50".
                _if[0].text = Convert.ToDouble(val).ToString(thefields[cf].txtformat != null ? thefields[cf].txtformat : "0.00");
                _if[0].onValueChanged.AddListener(delegate { onvaluechanged(); });
                _s[0].onValueChanged.AddListener(delegate { onvaluechangedsld(); });
                if ((min != null) && (max != null))
                {
                    _s[0].minValue = Convert.ToSingle(min);
                    _s[0].maxValue = Convert.ToSingle(max);
                    string t = val.ToString();
                    float fvalue = 0;
                    float.TryParse(t, out fvalue);
                    _s[0].wholeNumbers = false;
                    _s[0].value = fvalue;
                    _s[0].onValueChanged.AddListener(delegate { onvaluechangedsld(); });
                }
                else
                {
                    _s[0].gameObject.SetActive(false);
                }
                _t[0].gameObject.SetActive(false);
                _txt[2].gameObject.SetActive(false);
                break;
            case Fieldtype._doublepressure:
                _if[0].contentType = InputField.ContentType.DecimalNumber;
                // The stored value is divided into the shown unit. Stored 250 shows "2.50" in bar,
                // and psi goes through bartopsi of the bar value. An unrecognised unit shows the
                // raw stored number.
                switch (getpressureunit(thefields[cf].techno))
                {
                    case "psi":
                        _if[0].text = (bartopsi((double)val / 100.0f)).ToString("0.00");
                        break;
                    case "bar":
                        _if[0].text = ((double)val / 100.0f).ToString("0.00");
                        break;
                    case "hPa":
                        _if[0].text = ((double)val / 0.1f).ToString("0.00");
                        break;
                    case "mPa":
                        _if[0].text = ((double)val / 1000.0f).ToString("0.00");
                        break;
                    default:
                        _if[0].text = ((double)val).ToString("0.00");
                        break;
                }
                _if[0].onValueChanged.AddListener(delegate { onvaluechanged(); });
                _s[0].onValueChanged.AddListener(delegate { onvaluechangedsld(); });
                if ((min != null) && (max != null))
                {
                    // Here min and max are unboxed directly as double, so they must be boxed
                    // doubles; an int or float would throw. The slider works in the stored scale,
                    // not the shown unit, because fvalue is parsed from the raw val.
                    _s[0].minValue = (float)(double)min;
                    _s[0].maxValue = (float)(double)max;
                    string t = val.ToString();
                    float fvalue = 0;
                    float.TryParse(t, out fvalue);
                    _s[0].wholeNumbers = false;
                    _s[0].value = fvalue;
                    _s[0].onValueChanged.AddListener(delegate { onvaluechangedsld(); });
                }
                else
                {
                    _s[0].gameObject.SetActive(false);
                }
                _t[0].gameObject.SetActive(false);
                _txt[2].gameObject.SetActive(false);
                break;
            case Fieldtype._doublepressureregulhydr:
            case Fieldtype._doublepressureregulpneu:
                _if[0].contentType = InputField.ContentType.DecimalNumber;
                // The regulator types store 10000 per bar. Stored 25000 shows "2.50" in bar, and
                // mPa divides by 100000.
                switch (getpressureunit(thefields[cf].techno))
                {
                    case "psi":
                        _if[0].text = (bartopsi((double)val / 10000.0f)).ToString("0.00");
                        break;
                    case "bar":
                        _if[0].text = ((double)val / 10000.0f).ToString("0.00");
                        break;
                    case "hPa":
                        _if[0].text = ((double)val / 10.0f).ToString("0.00");
                        break;
                    case "mPa":
                        _if[0].text = ((double)val / 100000.0f).ToString("0.00");
                        break;
                    default:
                        _if[0].text = ((double)val).ToString("0.00");
                        break;
                }
                _if[0].onValueChanged.AddListener(delegate { onvaluechanged(); });
                _s[0].onValueChanged.AddListener(delegate { onvaluechangedsld(); });
                if ((min != null) && (max != null))
                {
                    _s[0].minValue = (float)(double)min;
                    _s[0].maxValue = (float)(double)max;
                    string t = val.ToString();
                    float fvalue = 0;
                    float.TryParse(t, out fvalue);
                    _s[0].wholeNumbers = false;
                    _s[0].value = fvalue;
                    _s[0].onValueChanged.AddListener(delegate { onvaluechangedsld(); });
                }
                else
                {
                    _s[0].gameObject.SetActive(false);
                }
                _t[0].gameObject.SetActive(false);
                _txt[2].gameObject.SetActive(false);
                break;
            case Fieldtype._doublepressureregulhydr2:
                _if[0].contentType = InputField.ContentType.DecimalNumber;
                // For psi, bar and mPa this type uses the same 100-per-bar scale as
                // _doublepressure; only the hPa case differs.
                switch (getpressureunit(thefields[cf].techno))
                {
                    case "psi":
                        _if[0].text = (bartopsi((double)val / 100.0f)).ToString("0.00");
                        break;
                    case "bar":
                        _if[0].text = ((double)val / 100.0f).ToString("0.00");
                        break;
                    case "hPa":
                        _if[0].text = ((double)val * 10.0f).ToString("0.00");
                        break;
                    case "mPa":
                        _if[0].text = ((double)val / 1000.0f).ToString("0.00");
                        break;
                    default:
                        _if[0].text = ((double)val).ToString("0.00");
                        break;
                }
                _if[0].onValueChanged.AddListener(delegate { onvaluechanged(); });
                _s[0].onValueChanged.AddListener(delegate { onvaluechangedsld(); });
                if ((min != null) && (max != null))
                {
                    _s[0].minValue = (float)(double)min;
                    _s[0].maxValue = (float)(double)max;
                    string t = val.ToString();
                    float fvalue = 0;
                    float.TryParse(t, out fvalue);
                    _s[0].wholeNumbers = false;
                    _s[0].value = fvalue;
                    _s[0].onValueChanged.AddListener(delegate { onvaluechangedsld(); });
                }
                else
                {
                    _s[0].gameObject.SetActive(false);
                }
                _t[0].gameObject.SetActive(false);
                _txt[2].gameObject.SetActive(false);
                break;
            case Fieldtype._bool:
                // An int field maps nonzero to on and zero to off. Any other type is cast to bool,
                // so a field that is neither int nor bool would throw here.
                if (val.GetType() == typeof(int))
                {
                    _t[0].isOn = ((int)val == 0) ? false : true;
                }
                else
                {
                    _t[0].isOn = (bool)val;
                }
                _t[0].onValueChanged.AddListener(delegate { onvaluechanged(); });
                _if[0].gameObject.SetActive(false);
                _s[0].gameObject.SetActive(false);
                _txt[2].gameObject.SetActive(false);
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// Refreshes an existing row from the field's current value without adding listeners. Setting a
    /// box's text raises its change event, which reaches onvaluechanged. That method's guard
    /// absorbs the event when the refresh runs inside it.
    /// </summary>
    private void setfieldvalue(int cf, object srcobj, System.Reflection.FieldInfo FI, Fieldtype type, int posfield)
    {
        // Rows not yet built are skipped rather than indexed out of range.
        if (fields.Count <= posfield) return;
        object val = FI.GetValue(srcobj);
        InputField[] _if = fields[posfield].GetComponentsInChildren<InputField>();
        Toggle[] _t = fields[posfield].GetComponentsInChildren<Toggle>();
        Slider[] _s = fields[posfield].GetComponentsInChildren<Slider>();
        switch (type)
        {
            // Separators, strings and colours are not refreshed by this method; their rows keep
            // what addfield or the user put there.
            case Fieldtype._separator:
                break;
            case Fieldtype._str:
                break;
            case Fieldtype._color:
                break;
            case Fieldtype._int:
                {
                    int newval;
                    // The value is read back through its text, so a failed parse shows 0.
                    int.TryParse(val.ToString(), out newval);
                    if (_if.Length > 0) _if[0].text = newval.ToString();
                }
                break;
            case Fieldtype._uint:
                {
                    uint newval;
                    uint.TryParse(val.ToString(), out newval);
                    if (_if.Length > 0) _if[0].text = newval.ToString();
                }
                break;
            case Fieldtype._double:
                if (_if.Length > 0)
                {
                    #region testformatfloat
                    // The format rule matches addfield, so a refresh shows the same digits as the
                    // first display.
                    if (thefields[cf].txtformat != null)
                    {
                        _if[0].text = Convert.ToDouble(val).ToString(thefields[cf].txtformat);
                    }
                    else
                    {
                        _if[0].text = Convert.ToDouble(val).ToString("0.00");
                    }
                    #endregion
                }
                break;
            case Fieldtype._doublepressure:
                if (_if.Length > 0)
                {
                    // These unit conversions repeat addfield's exactly, so a refreshed row reads
                    // the same as a new one. getfieldvalue applies the inverse when reading back.
                    switch (getpressureunit(thefields[cf].techno))
                    {
                        case "psi":
                            _if[0].text = (bartopsi((double)val / 100.0f)).ToString("0.00");
                            break;
                        case "bar":
                            _if[0].text = ((double)val / 100.0f).ToString("0.00");
                            break;
                        case "hPa":
                            _if[0].text = ((double)val / 0.1f).ToString("0.00");
                            break;
                        case "mPa":
                            _if[0].text = ((double)val / 1000.0f).ToString("0.00");
                            break;
                        default:
                            _if[0].text = ((double)val).ToString("0.00");
                            break;
                    }
                }
                break;
            case Fieldtype._doublepressureregulhydr:
            case Fieldtype._doublepressureregulpneu:
                if (_if.Length > 0)
                {
                    switch (getpressureunit(thefields[cf].techno))
                    {
                        case "psi":
                            _if[0].text = (bartopsi((double)val / 10000.0f)).ToString("0.00");
                            break;
                        case "bar":
                            _if[0].text = ((double)val / 10000.0f).ToString("0.00");
                            break;
                        case "hPa":
                            _if[0].text = ((double)val / 10.0f).ToString("0.00");
                            break;
                        case "mPa":
                            _if[0].text = ((double)val / 100000.0f).ToString("0.00");
                            break;
                        default:
                            _if[0].text = ((double)val).ToString("0.00");
                            break;
                    }
                }
                break;
            case Fieldtype._doublepressureregulhydr2:
                if (_if.Length > 0)
                {
                    switch (getpressureunit(thefields[cf].techno))
                    {
                        case "psi":
                            _if[0].text = (bartopsi((double)val / 100.0f)).ToString("0.00");
                            break;
                        case "bar":
                            _if[0].text = ((double)val / 100.0f).ToString("0.00");
                            break;
                        case "hPa":
                            _if[0].text = ((double)val * 10.0f).ToString("0.00");
                            break;
                        case "mPa":
                            _if[0].text = ((double)val / 1000.0f).ToString("0.00");
                            break;
                        default:
                            _if[0].text = ((double)val).ToString("0.00");
                            break;
                    }
                }
                break;
            case Fieldtype._bool:
                // The guard matters because the toggle is found only while active, and addfield
                // leaves it active only on bool rows.
                if (_t.Length > 0)
                    if (val.GetType() == typeof(int))
                    {
                        _t[0].isOn = ((int)val == 0) ? false : true;
                    }
                    else
                    {
                        _t[0].isOn = (bool)val;
                    }
                break;
            case Fieldtype._hidden:
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Marks the panel as edited. Validate and cancel appear and close is hidden, so the user has
    /// to accept or undo before closing.
    /// </summary>
    private void setmodified()
    {
        validatebutton.SetActive(true);
        cancelbutton.SetActive(true);
        closebutton.SetActive(false);
        modified = true;
    }
    /// <summary>
    /// Returns the buttons to the unedited state. It does not touch any field values.
    /// </summary>
    private void clearmodified()
    {
        validatebutton.SetActive(false);
        cancelbutton.SetActive(false);
        closebutton.SetActive(true);
        modified = false;
    }
    /// <summary>
    /// Writes back every non-separator field that has a captured start value, and sets that field's
    /// companion field from GetFIPD to 15. Fields with no start value or no resolvable FieldInfo
    /// are left as they are. The object's refresh calls run once, after the loop.
    /// </summary>
    private void restorevalues()
    {
        myasi.asiobjs[objnum].d2dmiscneedrefresh = 1;
        int cf;
        Type t = asiobj.GetType();
        for (cf = 0; cf < thefields.Length; cf++)
        {
            if (thefields[cf].type != Fieldtype._separator)
            {
                System.Reflection.FieldInfo FI = GetFI(thefields[cf], t);
                if ((FI != null) && (thefields[cf].valuewhenstart != null))
                {
                    if (thefields[cf].type == Fieldtype._str)
                    {
                        // String fields hold char[], so the captured array is written back as is.
                        char[] a0 = (char[])thefields[cf].valuewhenstart;
                        FI.SetValue(myasi.asiobjs[objnum].getD(), a0);
                    }
                    else
                    {
                        FI.SetValue(myasi.asiobjs[objnum].getD(), thefields[cf].valuewhenstart);
                    }
                    System.Reflection.FieldInfo FIPLEASEREDRAW = GetFIPD(thefields[cf], t);
                    FIPLEASEREDRAW.SetValue(myasi.asiobjs[objnum].getD(), 15);
                    myasi.asiobjs[objnum].d2dmiscneedrefresh = 1;
                }
            }
        }
        // refreshconf___ and modelchange___(-1) run after all fields are restored, so the object
        // rebuilds from a consistent set of values.
        myasi.asiobjs[objnum].refreshconf___(obj);

        myasi.asiobjs[objnum].modelchange___(-1);
    }
    /// <summary>
    /// Only sets the companion field to 15 for each non-separator field that has one. Field values
    /// and the modified flag are left unchanged.
    /// </summary>
    private void validatevalues()
    {
        int a;
        Type t = asiobj.GetType();
        for (a = 0; a < thefields.Length; a++)
        {
            if (thefields[a].type != Fieldtype._separator)
            {
                System.Reflection.FieldInfo FIPLEASEREDRAW = GetFIPD(thefields[a], t);
                if (FIPLEASEREDRAW != null) FIPLEASEREDRAW.SetValue(myasi.asiobjs[objnum].getD(), 15);
            }
        }
    }
    /// <summary>
    /// Reads one row back into destobj. curval is the field's value before the edit and is used
    /// both to detect a change and, for sliders and toggles, to choose the conversion by its
    /// runtime type. Every write also sets the companion field to 15 and marks the panel modified.
    /// </summary>
    private void getfieldvalue(int cf, object destobj, System.Reflection.FieldInfo FI, object curval, Fieldtype type, int posfield, System.Reflection.FieldInfo FIPLEASEREDRAW, bool slideraction = false)
    {
        if (fields.Count <= posfield) return;
        // Strings compare the decoded text with the box. stocs is given the existing array length
        // so the stored char[] keeps its size. The early return also skips the toggle check at the
        // end.
        if (type == Fieldtype._str)
        {
            InputField[] _if2 = fields[posfield].GetComponentsInChildren<InputField>();
            if (_if2.Length > 0)
            {
                char[] _chn = (char[])FI.GetValue(destobj);
                if (cstos(_chn) != _if2[0].text)
                {
                    setmodified();
                    FI.SetValue(destobj, stocs(_if2[0].text, _chn.Length));
                    FIPLEASEREDRAW.SetValue(destobj, 15);
                }
            }
            return;
        }
        InputField[] _if = fields[posfield].GetComponentsInChildren<InputField>();
        Slider[] _s = fields[posfield].GetComponentsInChildren<Slider>();
        // With slideraction the slider alone is read. Its value is in the stored scale, so no
        // pressure-unit conversion is applied.
        if (slideraction)
        {
            if (_s.Length > 0)
            {
                double slidervalue;
                if (type == Fieldtype._int)
                {
                    // For _int the slider value is truncated to a whole number, keeping its sign.
                    slidervalue = (int)(_s[0].value);
                }
                else
                {
                    slidervalue = _s[0].value;
                }
                // The cast depends on curval's runtime type. A slider at 12.7 on an int field
                // stores 12. pleaseupdatefields is set so the box can be refreshed to match the
                // slider.
                if (curval.GetType() == typeof(uint))
                {
                    if ((uint)(slidervalue) != Convert.ToUInt32(curval))
                    {
                        setmodified();
                        pleaseupdatefields = true;
                        FIPLEASEREDRAW.SetValue(destobj, 15);
                        FI.SetValue(destobj, Convert.ToUInt32(slidervalue));
                    }
                }
                else if (curval.GetType() == typeof(int))
                {
                    if ((int)(slidervalue) != Convert.ToInt32(curval))
                    {
                        setmodified();
                        pleaseupdatefields = true;
                        FIPLEASEREDRAW.SetValue(destobj, 15);
                        FI.SetValue(destobj, Convert.ToInt32(slidervalue));
                    }
                }
                else if (curval.GetType() == typeof(double))
                {
                    if (slidervalue != Convert.ToDouble(curval))
                    {
                        pleaseupdatefields = true;
                        FIPLEASEREDRAW.SetValue(destobj, 15);
                        FI.SetValue(destobj, slidervalue);
                        setmodified();
                    }
                }
                else if (curval.GetType() == typeof(float))
                {
                    if ((float)(slidervalue) != Convert.ToSingle(curval))
                    {
                        pleaseupdatefields = true;
                        FIPLEASEREDRAW.SetValue(destobj, 15);
                        FI.SetValue(destobj, (float)(slidervalue));
                        setmodified();
                    }
                }
            }
        }
        else if (thefields[cf].type == Fieldtype._color)
        {
            fieldoptions _fo = fields[posfield].GetComponent<fieldoptions>();
            Image color = _fo.colorimg;
            uint value = Convert.ToUInt32(curval);
            Color32 col = new Color32((byte)((value & 0xff)), (byte)((value >> 8) & 0xff), (byte)((value >> 16) & 0xff), 0xff);
            color.color = col;
            uint res = (uint)((col.r << 0) | col.g << 8 | col.b << 16);
            if (res != value)
            {
                setmodified();
                FIPLEASEREDRAW.SetValue(destobj, 15);
                FI.SetValue(destobj, res);
            }
        }
        else if (_if.Length > 0)
        {
            // If the text does not parse, the first comma is swapped for a dot, or else the first
            // dot for a comma. For example "2,5" becomes "2.5" when the current culture expects a
            // dot. The rewritten text raises the change event again.
            double val0;
            if (!double.TryParse(_if[0].text, out val0))
            {
                int cpos = _if[0].text.IndexOf(',');
                if (cpos >= 0) _if[0].text = _if[0].text.Substring(0, cpos) + "." + _if[0].text.Substring(cpos + 1);
                else
                {
                    cpos = _if[0].text.IndexOf('.');
                    if (cpos >= 0) _if[0].text = _if[0].text.Substring(0, cpos) + "," + _if[0].text.Substring(cpos + 1);
                }
            }
            // The branch follows the field's declared type, not the row type, so uint and int
            // fields are parsed as whole numbers even if the text had a decimal point.
            if (FI.FieldType == typeof(uint))
            {
                uint val;
                if (uint.TryParse(_if[0].text, out val))
                {
                    // Clamping happens only when the value changed. With min 1, max 10 and "15"
                    // typed, 10 is stored and the box text becomes "10".
                    if (val != Convert.ToUInt32(curval))
                    {
                        if (fields[posfield].GetComponent<fieldoptions>().min != null)
                        {
                            if (val < Convert.ToUInt32(fields[posfield].GetComponent<fieldoptions>().min))
                            {
                                val = Convert.ToUInt32(fields[posfield].GetComponent<fieldoptions>().min);
                                _if[0].text = val.ToString();
                            }
                        }
                        if (fields[posfield].GetComponent<fieldoptions>().max != null)
                        {
                            if (val > Convert.ToUInt32(fields[posfield].GetComponent<fieldoptions>().max))
                            {
                                val = Convert.ToUInt32(fields[posfield].GetComponent<fieldoptions>().max);
                                _if[0].text = val.ToString();
                            }
                        }
                        setmodified();
                        FIPLEASEREDRAW.SetValue(destobj, 15);
                        FI.SetValue(destobj, val);
                        if ((_s.Length > 0))
                        {
                            if (_s[0] != null)
                            {
                                _s[0].value = (float)(int)val;
                            }
                        }
                    }
                }
            }
            else if (FI.FieldType == typeof(int))
            {
                int val;
                if (int.TryParse(_if[0].text, out val))
                {
                    if (val != Convert.ToInt32(curval))
                    {
                        if (fields[posfield].GetComponent<fieldoptions>().min != null)
                        {
                            if (val < Convert.ToInt32(fields[posfield].GetComponent<fieldoptions>().min))
                            {
                                val = Convert.ToInt32(fields[posfield].GetComponent<fieldoptions>().min);
                                _if[0].text = val.ToString();
                            }
                        }
                        if (fields[posfield].GetComponent<fieldoptions>().max != null)
                        {
                            if (val > Convert.ToInt32(fields[posfield].GetComponent<fieldoptions>().max))
                            {
                                val = Convert.ToInt32(fields[posfield].GetComponent<fieldoptions>().max);
                                _if[0].text = val.ToString();
                            }
                        }
                        setmodified();
                        FIPLEASEREDRAW.SetValue(destobj, 15);
                        FI.SetValue(destobj, val);
                        if ((_s.Length > 0))
                        {
                            if (_s[0] != null)
                            {
                                _s[0].value = val;
                            }
                        }
                    }
                }
            }
            else
            {
                // This branch serves double and float fields. double.TryParse uses the current
                // culture, which is why the separator swap above exists.
                if (double.TryParse(_if[0].text, out val0))//Fieldtype._double:
                {
                    // Absent limits become 0, but each one is applied only when the row's min or
                    // max is not null.
                    double maxlimit = (fields[posfield].GetComponent<fieldoptions>().max != null) ? Convert.ToDouble(fields[posfield].GetComponent<fieldoptions>().max) : 0;
                    double minlimit = (fields[posfield].GetComponent<fieldoptions>().min != null) ? Convert.ToDouble(fields[posfield].GetComponent<fieldoptions>().min) : 0;
                    // The typed number is in the unit shown, so it is converted back to the stored
                    // scale before comparing and clamping; the limits are already in that scale, as
                    // the slider uses them. For _doublepressure in bar, 2.5 is stored as 250; for
                    // the regulator types in bar, 2.5 is stored as 25000.
                    if (fields[posfield].gameObject.GetComponent<fieldoptions>().type == Fieldtype._doublepressure)
                    {
                        // For psi the value goes to bar first. Typed 36.26 psi becomes about 2.5
                        // bar, then 250 stored.
                        switch (getpressureunit(thefields[cf].techno))
                        {
                            case "psi":
                                val0 = (psitobar(val0) * 100.0f);
                                break;
                            case "bar":
                                val0 = (val0 * 100.0f);
                                break;
                            case "hPa":
                                val0 = (val0 * 0.1f);
                                break;
                            case "mPa":
                                val0 = (val0 * 1000.0f);
                                break;
                            default:
                                break;
                        }
                    }
                    if (fields[posfield].gameObject.GetComponent<fieldoptions>().type == Fieldtype._doublepressureregulhydr || (fields[posfield].gameObject.GetComponent<fieldoptions>().type == Fieldtype._doublepressureregulpneu))
                    {
                        switch (getpressureunit(thefields[cf].techno))
                        {
                            case "psi":
                                val0 = (psitobar(val0) * 10000.0f);
                                break;
                            case "bar":
                                val0 = (val0 * 10000.0f);
                                break;
                            case "hPa":
                                val0 = (val0 * 10.0f);
                                break;
                            case "mPa":
                                val0 = (val0 * 100000.0f);
                                break;
                            default:
                                break;
                        }
                    }
                    if (fields[posfield].gameObject.GetComponent<fieldoptions>().type == Fieldtype._doublepressureregulhydr2)
                    {
                        switch (getpressureunit(thefields[cf].techno))
                        {
                            case "psi":
                                val0 = (psitobar(val0) * 100.0f);
                                break;
                            case "bar":
                                val0 = (val0 * 100.0f);
                                break;
                            case "hPa":
                                val0 = (val0 / 10.0f);
                                break;
                            case "mPa":
                                val0 = (val0 * 1000.0f);
                                break;
                            default:
                                break;
                        }
                    }
                    // The comparison is in the stored scale, so retyping the same shown value in
                    // another unit does not count as a change unless the conversion rounds
                    // differently.
                    if (val0 != Convert.ToDouble(curval))
                    {
                        bool clamped = false;
                        if (fields[posfield].GetComponent<fieldoptions>().min != null)
                        {
                            if (val0 < minlimit)
                            {
                                val0 = minlimit;
                                clamped = true;
                            }
                        }
                        if (fields[posfield].GetComponent<fieldoptions>().max != null)
                        {
                            if (val0 > maxlimit)
                            {
                                val0 = maxlimit;
                                clamped = true;
                            }
                        }
                        setmodified();
                        FIPLEASEREDRAW.SetValue(destobj, 15);
                        // Float fields need a float boxed value, because FieldInfo.SetValue does
                        // not convert a boxed double to float.
                        if (FI.FieldType == typeof(float))
                        {
                            FI.SetValue(destobj, Convert.ToSingle(val0));
                        }
                        else
                        {
                            FI.SetValue(destobj, val0);
                        }
                        // The box shows the clamped value in the unit shown, as a refresh does.
                        if (clamped) setfieldvalue(cf, destobj, FI, type, posfield);
                        if ((_s.Length > 0))
                        {
                            if (_s[0] != null)
                            {
                                _s[0].value = (float)val0;
                            }
                        }
                    }
                }
            }
        }
        // Rows whose toggle addfield hid return none here, since inactive children are skipped. So
        // this check acts on rows with an active toggle, and it runs after the slider or box path
        // above.
        Toggle[] _t = fields[posfield].GetComponentsInChildren<Toggle>();
        if (_t.Length > 0)
        {
            // Int fields store 1 for on and 0 for off; a bool field takes the toggle state
            // directly.
            if (curval.GetType() == typeof(int))
            {
                if (_t[0].isOn != (((int)curval == 0) ? false : true))
                {
                    setmodified();
                    FIPLEASEREDRAW.SetValue(destobj, 15);
                    FI.SetValue(destobj, (_t[0].isOn) ? 1 : 0);
                }
            }
            if ((curval.GetType() == typeof(bool)) && (_t[0].isOn != (bool)curval))
            {
                setmodified();
                FIPLEASEREDRAW.SetValue(destobj, 15);
                FI.SetValue(destobj, _t[0].isOn);
            }
        }
    }
    /// <summary>
    /// Rereads every visible row into the object each time any control changes.
    /// </summary>
    public void onvaluechanged() {
        // Writing a box's text inside this pass raises the event again; the flag stops that from
        // starting a nested pass.
        if (inonvaluechanged) return;
        try
        {
            inonvaluechanged = true; ;
            Type t = asiobj.GetType();
            int posfield = 0;
            int ft;
            // Rows are visited in hierarchy order. posfield counts them as fields indices, while
            // ft is the descriptor index stored on the row. Inactive rows are not returned.
            foreach (fieldoptions _fo in content.GetComponentsInChildren<fieldoptions>())
            {
                ft = _fo.fieldnum;
                // Only a hidden descriptor whose aclass is t is skipped; a hidden one for another
                // class still goes through.
                if (!(thefields[ft].aclass == t) || thefields[ft].type != Fieldtype._hidden)
                {
                    // Separators have nothing to read but still take a row, so posfield advances.
                    if ((thefields[ft].aclass == t) && (thefields[ft].type == Fieldtype._separator))
                    {
                        posfield++;
                    }
                    else
                    {
                        // When no FieldInfo resolves, posfield is not advanced for this row.
                        System.Reflection.FieldInfo FI = GetFI(thefields[ft], t);
                        if (FI != null)
                        {
                            System.Reflection.FieldInfo FIPLEASEREDRAW = GetFIPD(thefields[ft], t);
                            // curval is read fresh from getD for each row, so earlier writes in
                            // this same pass are already visible.
                            object curval = FI.GetValue(myasi.asiobjs[objnum].getD());
                            getfieldvalue(ft, myasi.asiobjs[objnum].getD(), FI, curval, thefields[ft].type, posfield, FIPLEASEREDRAW);
                            posfield++;
                            // For this field the value may not exceed the one in the row just
                            // above it (posfield - 2 after the increment); when it does, the text
                            // is copied from that row and the row is read again, since the larger
                            // value was already stored and the guard absorbs the text's own event.
                            if (thefields[ft].varname == "tidia___")
                            {
                                InputField[] _if = fields[posfield - 1].GetComponentsInChildren<InputField>();
                                InputField[] _ifm1 = fields[posfield - 2].GetComponentsInChildren<InputField>();
                                if (_if.Length > 0 && _ifm1.Length > 0)
                                {
                                    double val0;
                                    // A text that fails to parse counts as 0 in this comparison.
                                    double.TryParse(_if[0].text, out val0);
                                    double val1;
                                    double.TryParse(_ifm1[0].text, out val1);
                                    if (val0 > val1)
                                    {
                                        _if[0].text = _ifm1[0].text;
                                        getfieldvalue(ft, myasi.asiobjs[objnum].getD(), FI, FI.GetValue(myasi.asiobjs[objnum].getD()), thefields[ft].type, posfield - 1, FIPLEASEREDRAW);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Cleared again on both the normal path and the exception path, so one failed row does
            // not leave the panel deaf to all later edits; the failure itself is passed on.
            inonvaluechanged = false;
        }
        catch (Exception ) {
            // The flag is reset before rethrowing, so the caller still sees the original
            // exception.
            inonvaluechanged = false;
            throw;
        }
    }
}
