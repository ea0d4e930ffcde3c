using System;
using System.Runtime.InteropServices;
using lorvenor;
using static lorvenor.asi;

/// <summary>
/// The data that every hydraulic part holds besides the standard fields: its model, for the parts
/// that have several, and the states of its two ports as the engine last gave them (-1 unknown).
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 8)]
public class asi_hydrdatas : asi_stddatas
{
  public uint model___;
  public int etat1___, etat2___;
}

/// <summary>
/// Base of the hydraulic parts: a fixed size and hydraulic ports, each with its line from the port
/// into the symbol. The engine takes a part by its type (propertyname.type___), which inityengine
/// reads to write its record. A values answer gives the parts with two ports the states of these
/// (0x60000000, 0x60000001), drawn on their lines; the parts with one port get none. A part with
/// values or models (nmodels 1 or more) opens the panel on D.
/// </summary>
public abstract class asi_hydrpart<T> : asi_part<T> where T : asi_hydrdatas, new()
{
  private readonly (int x, int y, int tox, int toy)[] ports;

  protected asi_hydrpart(uint largeur, uint hauteur, int nmodels, params (int x, int y, int tox, int toy)[] ports) : base(ASI_TECHNOLOGY_HYDR, largeur, hauteur, nmodels)
  {
    this.ports = ports;
  }

  protected override (int x, int y)[] points() => Array.ConvertAll(ports, p => (p.x, p.y));

  protected override uint curmodel { get => D.model___; set => D.model___ = value; }

  protected abstract uint type();

  /// <summary>
  /// The symbol besides the port lines, drawn in the static pen with no brush.
  /// </summary>
  protected abstract void symbol(gdiobj mobilpen, int rotation);

  void line(int rotation, int k)
  {
    MoveToEx_(rotation, ports[k].x, ports[k].y, null);
    LineTo_(rotation, ports[k].tox, ports[k].toy);
  }

  // A shape filled in black, an arrow's head.
  protected void filled(int rotation, decimal[,] p)
  {
    SelectObject(GetStockObject(BLACK_BRUSH));
    Polygon_(rotation, p, p.GetLength(0));
    SelectObject(GetStockObject(NULL_BRUSH));
  }

  // A value written with two decimals, its corner at (x, y).
  protected void text(int rotation, int x, int y, double v)
  {
    string text = v.ToString("0.00");
    SetBkMode(TRANSPARENT);
    SetTextColor(RGB(0, 0, 0));
    gasi.TextOut_(rotation, x, y, text, text.Length);
  }

  // Keeps v in f and asks for the redraw bits when it changes.
  protected int set<V>(ref V f, V v, int redraw) where V : IEquatable<V>
  {
    if (!v.Equals(f))
    {
      f = v;
      D.pleaseredraw___ |= redraw;
    }
    return 1;
  }

  public override void draw___(gdiobj staticpen, gdiobj mobilpen, gdiobj connexionpen, int rotation)
  {
    D.pleaseredraw___ &= 0xFE;
    resetminmax();
    SelectObject(staticpen);
    SelectObject(GetStockObject(NULL_BRUSH));
    for (int k = 0; k < ports.Length; k++)
      line(rotation, k);
    symbol(mobilpen, rotation);
  }

  public override void visudraw___(gdiobj truepen, gdiobj falsepen, gdiobj unknowpen, int rotation)
  {
    D.pleaseredraw___ &= 0xFD;
    if (ports.Length < 2) return;
    SelectObject(D.etat1___ < 0 ? unknowpen : D.etat1___ != 0 ? truepen : falsepen);
    line(rotation, 0);
    SelectObject(D.etat2___ < 0 ? unknowpen : D.etat2___ != 0 ? truepen : falsepen);
    line(rotation, 1);
  }

  public override int getproperties___(int propertie, ref object value)
  {
    if (propertie == (int)propertyname.type___)
    {
      value = type();
      return 1;
    }
    return base.getproperties___(propertie, ref value);
  }

  public override int setproperties___(int propertie, object value)
  {
    switch (propertie)
    {
      case 0x60000000: return set(ref D.etat1___, Convert.ToInt32(value), 2);
      case 0x60000001: return set(ref D.etat2___, Convert.ToInt32(value), 2);
    }
    return base.setproperties___(propertie, value);
  }

  public override void init___()
  {
    D.pleaseredraw___ |= 3;
    D.etat1___ = -1;
    D.etat2___ = -1;
  }
}
