using System.Runtime.InteropServices;
using lorvenor;
using static lorvenor.asi;

/// <summary>
/// Hydraulic supply: a circle with a filled triangle, its port below. The engine takes it as a
/// source (type 0x80000000): inityengine writes a reservoir one grid unit above the port and a
/// source from there to the port, followed by the flow (0x500) and the pressure (0x400, divided
/// by 1000 there).
/// </summary>
public class asi_alimhydr : asi_stdobj<asi_alimhydr.datas>
{
  [StructLayout(LayoutKind.Sequential, Pack = 8)]
  public class datas : asi_stddatas
  {
    public double pressure___; // hundredths of a bar, as the panel's pressures
    public double flow___;
  }

  public override void draw___(gdiobj staticpen, gdiobj mobilpen, gdiobj connexionpen, int rotation)
  {
    D.pleaseredraw___ &= 0xFE;
    resetminmax();
    SelectObject(staticpen);
    SelectObject(GetStockObject(NULL_BRUSH));
    Ellipse_(rotation, 0, 0, 20, 20);
    MoveToEx_(rotation, 10, 20, null);
    LineTo_(rotation, 10, 30);
    decimal[,] p = { { 5, 8 }, { 15, 8 }, { 10, 17 } };
    SelectObject(GetStockObject(BLACK_BRUSH));
    Polygon_(rotation, p, 3);
    SelectObject(GetStockObject(NULL_BRUSH));
  }

  public override void getconnexion___(ref int[] nconnexion, ref int[] connexiontype, ref decimal[] connexionsx, ref decimal[] connexionsy)
  {
    connexiontype[0] = ASI_TECHNOLOGY_HYDR;
    connexionsx[0] = 10;
    connexionsy[0] = 30;
    nconnexion[0] = 1;
  }

  public override int getproperties___(int propertie, ref object value)
  {
    switch (propertie)
    {
      case (int)propertyname.type___: value = 0x80000000u; return 1;
      case 0x400: value = D.pressure___; return 1;
      case 0x500: value = D.flow___; return 1;
    }
    return base.getproperties___(propertie, ref value);
  }

  /// <summary>
  /// One model; the conf is not null, so the panel opens on the part's values.
  /// </summary>
  public override object getconf___(out uint model, out int nmodel)
  {
    model = 0;
    nmodel = 1;
    return D;
  }

  public override System.IntPtr dllinit___(asi asi, ref uint datasize)
  {
    D.largeur___ = 20;
    D.hauteur___ = 30;
    D.pressure___ = 10000;
    D.flow___ = 10;
    return base.dllinit___(asi, ref datasize);
  }
}
