using System;
using System.Runtime.InteropServices;
using lorvenor;
using static lorvenor.asi;

/// <summary>
/// An input of the circuit: a box that a click in run mode switches on and off, over the point
/// that it feeds. The engine holds it as an input element and takes each new state from a fast
/// event.
/// </summary>
public class asi_inpu : asi_stdobj<asi_inpu.datas>
{
  [StructLayout(LayoutKind.Sequential, Pack = 8)]
  public class datas : asi_stddatas
  {
    public int value___;
  }

  public override void draw___(gdiobj staticpen, gdiobj mobilpen, gdiobj connexionpen, int rotation)
  {
    D.pleaseredraw___ &= ~ONLYREDRAW;
    resetminmax();
    SelectObject(staticpen);
    SelectObject(GetStockObject(NULL_BRUSH));
    Rectangle_(rotation, 0, 0, 20, 20);
    MoveToEx_(rotation, 10, 20, null);
    LineTo_(rotation, 10, 30);
  }

  /// <summary>
  /// The box in the true pen while on, in the false pen while off.
  /// </summary>
  public override void visudraw___(gdiobj truepen, gdiobj falsepen, gdiobj unknowpen, int rotation)
  {
    D.pleaseredraw___ &= ~ONLYVISUALISATION;
    SelectObject(D.value___ != 0 ? truepen : falsepen);
    SelectObject(GetStockObject(NULL_BRUSH));
    Rectangle_(rotation, 0, 0, 20, 20);
  }

  public override void getconnexion___(ref int[] nconnexion, ref int[] connexiontype, ref decimal[] connexionsx, ref decimal[] connexionsy)
  {
    connexiontype[0] = ASI_TECHNOLOGY_ELEC;
    connexionsx[0] = 10;
    connexionsy[0] = 30;
    nconnexion[0] = 1;
  }

  /// <summary>
  /// The box is the zone that a click switches.
  /// </summary>
  public override void getactionzones___(int rotation, ref decimal[] nactionzones, ref int[] rect, ref int[] id)
  {
    rect[0] = 0;
    rect[1] = 0;
    rect[2] = 20;
    rect[3] = 20;
    rotaterect_(rotation, ref rect[0], ref rect[1], ref rect[2], ref rect[3]);
    id[0] = 1;
    nactionzones[0] = 1;
  }

  /// <summary>
  /// A release of the left button on the box (event 1) switches the input and sends its new state
  /// to the engine.
  /// </summary>
  public override void mouseevent___(int _event, int zone)
  {
    if (_event != 1)
      return;
    D.value___ = D.value___ == 0 ? 1 : 0;
    D.pleaseredraw___ |= ONLYVISUALISATION;
    yfastevent___(gasi, 0, D.value___);
  }

  /// <summary>
  /// The engine command 0xC0000012 with the subtype 1 (0x50000000) makes inityengine_e write it as
  /// an input element (ElementInput) of one point.
  /// </summary>
  public override int getproperties___(int propertie, ref object value)
  {
    switch (propertie)
    {
      case ASIOBJ + NPARAM + READONLY: value = 0xC0000012u; return 1;
      case ASIOBJ + TYPE + READONLY: value = 1; return 1;
    }
    return base.getproperties___(propertie, ref value);
  }

  /// <summary>
  /// A run starts with the input off.
  /// </summary>
  public override void init___()
  {
    base.init___();
    D.value___ = 0;
  }

  public override IntPtr dllinit___(asi asi, ref uint datasize)
  {
    D.largeur___ = 20;
    D.hauteur___ = 30;
    return base.dllinit___(asi, ref datasize);
  }
}
