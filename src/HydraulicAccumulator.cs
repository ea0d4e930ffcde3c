using System;
using System.Runtime.InteropServices;
using lorvenor;
using static lorvenor.asi;

/// <summary>
/// Hydraulic accumulator: the gas-over-fluid oval on a line with a port at each end. The engine
/// takes it as storage, by the type 0x80000005: inityengine writes a source between the two ports
/// followed by the volume (0x500) and the precharge pressure (0x400, divided by 10000 there). A
/// values answer gives the states of the ports (0x60000000, 0x60000001), drawn on them.
/// </summary>
public class HydraulicAccumulator : asi_stdobj<HydraulicAccumulator.datas>
{
  [StructLayout(LayoutKind.Sequential, Pack = 8)]
  public class datas : asi_stddatas
  {
    public double pressure___; // hundredths of a bar, as the panel's pressures
    public double volume___;
    public int etat1___, etat2___;
  }

  public override void draw___(gdiobj staticpen, gdiobj mobilpen, gdiobj connexionpen, int rotation)
  {
    D.pleaseredraw___ &= 0xFE;
    resetminmax();
    SelectObject(staticpen);
    SelectObject(GetStockObject(NULL_BRUSH));
    MoveToEx_(rotation, 0, 40, null);
    LineTo_(rotation, 30, 40);
    Ellipse_(rotation, 5, 0, 25, 30);
    MoveToEx_(rotation, 5, 15, null);
    LineTo_(rotation, 25, 15);
    MoveToEx_(rotation, 15, 30, null);
    LineTo_(rotation, 15, 40);
  }

  public override void visudraw___(gdiobj truepen, gdiobj falsepen, gdiobj unknowpen, int rotation)
  {
    D.pleaseredraw___ &= 0xFD;
    SelectObject(D.etat1___ < 0 ? unknowpen : D.etat1___ != 0 ? truepen : falsepen);
    MoveToEx_(rotation, 0, 40, null);
    LineTo_(rotation, 15, 40);
    SelectObject(D.etat2___ < 0 ? unknowpen : D.etat2___ != 0 ? truepen : falsepen);
    LineTo_(rotation, 30, 40);
  }

  public override void getconnexion___(ref int[] nconnexion, ref int[] connexiontype, ref decimal[] connexionsx, ref decimal[] connexionsy)
  {
    connexiontype[0] = ASI_TECHNOLOGY_HYDR;
    connexionsx[0] = 0;
    connexionsy[0] = 40;
    connexiontype[1] = ASI_TECHNOLOGY_HYDR;
    connexionsx[1] = 30;
    connexionsy[1] = 40;
    nconnexion[0] = 2;
  }

  public override int getproperties___(int propertie, ref object value)
  {
    switch (propertie)
    {
      case (int)propertyname.type___: value = 0x80000005u; return 1;
      case 0x400: value = D.pressure___; return 1;
      case 0x500: value = D.volume___; return 1;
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
    }
    return base.setproperties___(propertie, value);
  }

  public override void init___()
  {
    D.pleaseredraw___ |= 3;
    D.etat1___ = -1;
    D.etat2___ = -1;
  }

  public override IntPtr dllinit___(asi asi, ref uint datasize)
  {
    D.largeur___ = 30;
    D.hauteur___ = 40;
    D.pressure___ = 5000;
    D.volume___ = 1;
    return base.dllinit___(asi, ref datasize);
  }

  public override object getconf___(out uint model, out int nmodel)
  {
    model = 0;
    nmodel = 1;
    return D;
  }
}
