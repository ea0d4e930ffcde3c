using System;
using System.Runtime.InteropServices;
using lorvenor;
using static lorvenor.asi;

/// <summary>
/// Hydraulic pressure regulator between an inlet (left) and an outlet (right): a box crossed by
/// the regulating arrow, its adjustable spring above. The engine takes it by the type 0x80000014
/// with subtype 11, the two-port regulator record, which carries the set pressure (0x50000001).
/// A values answer gives the measured value (0x202), written beside it, and the states of its
/// ports (0x60000000, 0x60000001), drawn on them.
/// </summary>
public class HydraulicRegulator : asi_stdobj<HydraulicRegulator.datas>
{
  [StructLayout(LayoutKind.Sequential, Pack = 8)]
  public class datas : asi_stddatas
  {
    public double pressure___; // ten-thousandths of a bar, as the panel's regulator pressures
    public double measure___;
    public int etat1___, etat2___;
  }

  public override void draw___(gdiobj staticpen, gdiobj mobilpen, gdiobj connexionpen, int rotation)
  {
    D.pleaseredraw___ &= 0xFE;
    resetminmax();
    SelectObject(staticpen);
    SelectObject(GetStockObject(NULL_BRUSH));
    MoveToEx_(rotation, 0, 30, null);
    LineTo_(rotation, 10, 30);
    MoveToEx_(rotation, 40, 30, null);
    LineTo_(rotation, 50, 30);
    Rectangle_(rotation, 10, 10, 40, 40);
    MoveToEx_(rotation, 10, 30, null);
    LineTo_(rotation, 20, 30);
    LineTo_(rotation, 30, 20);
    LineTo_(rotation, 40, 30);
    decimal[,] p = { { 30, 20 }, { 22, 22 }, { 28, 28 } };
    SelectObject(GetStockObject(BLACK_BRUSH));
    Polygon_(rotation, p, 3);
    SelectObject(GetStockObject(NULL_BRUSH));
    MoveToEx_(rotation, 25, 10, null);
    LineTo_(rotation, 21, 8);
    LineTo_(rotation, 29, 5);
    LineTo_(rotation, 21, 2);
    LineTo_(rotation, 25, 0);
    MoveToEx_(rotation, 18, 9, null);
    LineTo_(rotation, 32, 1);
  }

  public override void visudraw___(gdiobj truepen, gdiobj falsepen, gdiobj unknowpen, int rotation)
  {
    D.pleaseredraw___ &= 0xFD;
    SelectObject(D.etat1___ < 0 ? unknowpen : D.etat1___ != 0 ? truepen : falsepen);
    MoveToEx_(rotation, 0, 30, null);
    LineTo_(rotation, 10, 30);
    SelectObject(D.etat2___ < 0 ? unknowpen : D.etat2___ != 0 ? truepen : falsepen);
    MoveToEx_(rotation, 40, 30, null);
    LineTo_(rotation, 50, 30);
    string text = D.measure___.ToString("0.00");
    SetBkMode(0);
    SetTextColor(RGB(0, 0, 0));
    gasi.TextOut_(rotation, 45, 0, text, text.Length);
  }

  public override void getconnexion___(ref int[] nconnexion, ref int[] connexiontype, ref decimal[] connexionsx, ref decimal[] connexionsy)
  {
    connexiontype[0] = ASI_TECHNOLOGY_HYDR;
    connexionsx[0] = 0;
    connexionsy[0] = 30;
    connexiontype[1] = ASI_TECHNOLOGY_HYDR;
    connexionsx[1] = 50;
    connexionsy[1] = 30;
    nconnexion[0] = 2;
  }

  public override int getproperties___(int propertie, ref object value)
  {
    switch (propertie)
    {
      case (int)propertyname.type___: value = 0x80000014u; return 1;
      case TYPE: value = 11; return 1;
      case 0x50000001: value = D.pressure___; return 1;
    }
    return base.getproperties___(propertie, ref value);
  }

  public override int setproperties___(int propertie, object value)
  {
    int v;
    switch (propertie)
    {
      case 0x202: double m = Convert.ToDouble(value); if (m != D.measure___) { D.measure___ = m; D.pleaseredraw___ |= 2; } return 1;
      case 0x60000000: v = Convert.ToInt32(value); if (v != D.etat1___) { D.etat1___ = v; D.pleaseredraw___ |= 2; } return 1;
      case 0x60000001: v = Convert.ToInt32(value); if (v != D.etat2___) { D.etat2___ = v; D.pleaseredraw___ |= 2; } return 1;
    }
    return base.setproperties___(propertie, value);
  }

  public override void init___()
  {
    D.pleaseredraw___ |= 3;
    D.measure___ = 0;
    D.etat1___ = -1;
    D.etat2___ = -1;
  }

  public override IntPtr dllinit___(asi asi, ref uint datasize)
  {
    D.largeur___ = 50;
    D.hauteur___ = 40;
    D.pressure___ = 500000;
    return base.dllinit___(asi, ref datasize);
  }

  public override object getconf___(out uint model, out int nmodel)
  {
    model = 0;
    nmodel = 1;
    return D;
  }
}
