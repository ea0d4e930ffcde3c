using System;
using System.Runtime.InteropServices;
using lorvenor;
using static lorvenor.asi;

/// <summary>
/// The data that every logic and display part holds besides the electrical parts' fields: the
/// states of its points as the engine last gave them, bit k for point k.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 8)]
public class asi_logicdatas : asi_elecdatas
{
  public uint etats___;
}

/// <summary>
/// Base of the logic and display parts, electrical parts of the _e channel: a box from x 10 to
/// largeur - 10 with electrical points on its left (x 0) and right (x largeur) sides, each with a
/// stub 10 long and a label inside the box. Besides the command and subtype that asi_elecpart
/// gives, inityengine_e reads one parameter (0x50000001); the values answer gives the part its
/// value 0 (0x202) and the state of each point (0x60000000 + k), which visudraw___ shows on the
/// stubs.
/// </summary>
public abstract class asi_logicpart<T> : asi_elecpart<T> where T : asi_logicdatas, new()
{
  protected asi_logicpart(uint command, uint largeur, uint hauteur, int nmodel) : base(command, largeur, hauteur, nmodel, false) { }

  /// <summary>
  /// The points in the engine's order: x (0 or the width), y and the label of each.
  /// </summary>
  protected abstract (int x, int y, string label)[] pins();

  protected override (int x, int y)[] points() => Array.ConvertAll(pins(), p => (p.x, p.y));

  protected abstract object param();

  /// <summary>
  /// Value 0 of the engine's values answer.
  /// </summary>
  protected virtual void setvalue(double v)
  {
  }

  protected virtual uint height() => D.hauteur___;

  /// <summary>
  /// What the part draws in its box besides the pins.
  /// </summary>
  protected virtual void drawinside(gdiobj staticpen, gdiobj connexionpen, int rotation)
  {
  }

  protected virtual void visuinside(gdiobj truepen, gdiobj falsepen, int rotation)
  {
  }

  protected void text(int rotation, string s, int left, int top, int right, int bottom)
  {
    Rect r = new Rect(left, top, right, bottom);
    DrawText_(rotation, s, s.Length, ref r, DT_CENTER | DT_VCENTER | DT_SINGLELINE | DT_NOCLIP);
  }

  void stub(int rotation, int x, int y)
  {
    MoveToEx_(rotation, x, y, null);
    LineTo_(rotation, x == 0 ? 10 : x - 10, y);
  }

  public override void draw___(gdiobj staticpen, gdiobj mobilpen, gdiobj connexionpen, int rotation)
  {
    D.pleaseredraw___ &= 254;
    resetminmax();
    SelectObject(staticpen);
    SelectObject(GetStockObject(NULL_BRUSH));
    SetBkMode(TRANSPARENT);
    Rectangle_(rotation, 10, 0, D.largeur___ - 10, height());
    foreach (var p in pins())
    {
      stub(rotation, p.x, p.y);
      // A character is 6 wide: the label starts or ends 2 inside the box.
      if (p.x == 0)
        text(rotation, p.label, 12, p.y - 4, 12 + 6 * p.label.Length, p.y + 4);
      else
        text(rotation, p.label, p.x - 12 - 6 * p.label.Length, p.y - 4, p.x - 12, p.y + 4);
    }
    drawinside(staticpen, connexionpen, rotation);
  }

  public override void visudraw___(gdiobj truepen, gdiobj falsepen, gdiobj unknowpen, int rotation)
  {
    D.pleaseredraw___ &= 253;
    var l = pins();
    for (int k = 0; k < l.Length; k++)
    {
      SelectObject((D.etats___ & (1u << k)) != 0 ? truepen : falsepen);
      stub(rotation, l[k].x, l[k].y);
    }
    visuinside(truepen, falsepen, rotation);
  }

  public override int getproperties___(int propertie, ref object value)
  {
    switch (propertie)
    {
      case ASIOBJ + TYPE + READONLY + 1: value = param(); return 1;
      case HAUTEUR: value = height(); return 1;
    }
    return base.getproperties___(propertie, ref value);
  }

  public override int setproperties___(int propertie, object value)
  {
    if (propertie == (int)propertyfield.DATA_SIGNEDFLOAT)
    {
      setvalue(Convert.ToDouble(value));
      D.pleaseredraw___ |= 2;
      return 1;
    }
    if (propertie >= 0x60000000 && propertie < 0x60000020)
    {
      uint bit = 1u << (propertie - 0x60000000);
      D.etats___ = (int)value != 0 ? D.etats___ | bit : D.etats___ & ~bit;
      D.pleaseredraw___ |= 2;
      return 1;
    }
    return base.setproperties___(propertie, value);
  }

  public override void init___()
  {
    base.init___();
    D.etats___ = 0;
  }
}
