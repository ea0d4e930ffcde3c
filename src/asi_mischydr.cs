using System;
using System.Runtime.InteropServices;
using lorvenor;
using static lorvenor.asi;

/// <summary>
/// Hydraulic line parts between two ports, one a model: 0 a check valve, free from the left port
/// to the right one, which the engine takes by the type 0x80000008 (a check valve record); 1 a
/// throttle, type 0x80000003 (a resistor record carrying the resistance, 0x101). A values answer
/// gives the states of the ports (0x60000000, 0x60000001), drawn on them, and for the check valve
/// whether the left port's pressure is under the right one's (0x60000002): the ball then sits on
/// its seat.
/// </summary>
public class asi_mischydr : asi_stdobj<asi_mischydr.datas>
{
  const int NMODELS = 2;

  [StructLayout(LayoutKind.Sequential, Pack = 8)]
  public class datas : asi_stddatas
  {
    public uint model___;
    public double resistance___;
    public int etat1___, etat2___, closed___;
  }

  public override void draw___(gdiobj staticpen, gdiobj mobilpen, gdiobj connexionpen, int rotation)
  {
    D.pleaseredraw___ &= 0xFE;
    resetminmax();
    SelectObject(staticpen);
    SelectObject(GetStockObject(NULL_BRUSH));
    MoveToEx_(rotation, 0, 10, null);
    LineTo_(rotation, 10, 10);
    MoveToEx_(rotation, 30, 10, null);
    LineTo_(rotation, 40, 10);
    if (D.model___ == 0)
    {
      int x = D.closed___ == 1 ? 16 : 11;
      MoveToEx_(rotation, 10, 10, null);
      LineTo_(rotation, x, 10);
      Ellipse_(rotation, x, 5, x + 10, 15);
      MoveToEx_(rotation, 30, 3, null);
      LineTo_(rotation, 24, 10);
      LineTo_(rotation, 30, 17);
      MoveToEx_(rotation, 24, 10, null);
      LineTo_(rotation, 30, 10);
    }
    else
    {
      MoveToEx_(rotation, 10, 10, null);
      LineTo_(rotation, 30, 10);
      MoveToEx_(rotation, 12, 3, null);
      LineTo_(rotation, 20, 7);
      LineTo_(rotation, 28, 3);
      MoveToEx_(rotation, 12, 17, null);
      LineTo_(rotation, 20, 13);
      LineTo_(rotation, 28, 17);
    }
  }

  public override void visudraw___(gdiobj truepen, gdiobj falsepen, gdiobj unknowpen, int rotation)
  {
    D.pleaseredraw___ &= 0xFD;
    SelectObject(D.etat1___ < 0 ? unknowpen : D.etat1___ != 0 ? truepen : falsepen);
    MoveToEx_(rotation, 0, 10, null);
    LineTo_(rotation, 10, 10);
    SelectObject(D.etat2___ < 0 ? unknowpen : D.etat2___ != 0 ? truepen : falsepen);
    MoveToEx_(rotation, 30, 10, null);
    LineTo_(rotation, 40, 10);
  }

  public override void getconnexion___(ref int[] nconnexion, ref int[] connexiontype, ref decimal[] connexionsx, ref decimal[] connexionsy)
  {
    connexiontype[0] = ASI_TECHNOLOGY_HYDR;
    connexionsx[0] = 0;
    connexionsy[0] = 10;
    connexiontype[1] = ASI_TECHNOLOGY_HYDR;
    connexionsx[1] = 40;
    connexionsy[1] = 10;
    nconnexion[0] = 2;
  }

  public override int getproperties___(int propertie, ref object value)
  {
    switch (propertie)
    {
      case (int)propertyname.type___: value = D.model___ == 0 ? 0x80000008u : 0x80000003u; return 1;
      case 0x101: value = D.resistance___; return 1;
    }
    return base.getproperties___(propertie, ref value);
  }

  public override int setproperties___(int propertie, object value)
  {
    int v;
    switch (propertie)
    {
      case 0x60000000: v = Convert.ToInt32(value); if (v != D.etat1___) { D.etat1___ = v; D.pleaseredraw___ |= 2; } return 1;
      case 0x60000001: v = Convert.ToInt32(value); if (v != D.etat2___) { D.etat2___ = v; D.pleaseredraw___ |= 2; } return 1;
      case 0x60000002: v = Convert.ToInt32(value); if (v != D.closed___) { D.closed___ = v; D.pleaseredraw___ |= 3; } return 1;
    }
    return base.setproperties___(propertie, value);
  }

  public override void init___()
  {
    D.pleaseredraw___ |= 3;
    D.etat1___ = -1;
    D.etat2___ = -1;
    D.closed___ = 0;
  }

  public override IntPtr dllinit___(asi asi, ref uint datasize)
  {
    D.largeur___ = 40;
    D.hauteur___ = 20;
    D.resistance___ = 100;
    return base.dllinit___(asi, ref datasize);
  }

  public override object getconf___(out uint model, out int nmodel)
  {
    model = D.model___;
    nmodel = NMODELS;
    return D;
  }

  public override int setconf___(uint model, object P)
  {
    if (model == uint.MaxValue || model == D.model___) return 0;
    D.model___ = model;
    D.pleaseredraw___ |= 15;
    return 2;
  }
}
