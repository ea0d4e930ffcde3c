using System;
using lorvenor;
using static lorvenor.asi;

/// <summary>
/// A diode: anode on the left point, cathode on the right. The engine is told of it by the
/// command 0x8000000D with subtype 0, which inityengine_e writes as a two-point diode.
/// </summary>
public class asi_diode : asi_stdobj<asi_stddatas>
{
  public override IntPtr dllinit___(asi asi, ref uint datasize)
  {
    D.largeur___ = 40;
    D.hauteur___ = 20;
    return base.dllinit___(asi, ref datasize);
  }

  public override void draw___(gdiobj staticpen, gdiobj mobilpen, gdiobj connexionpen, int rotation)
  {
    D.pleaseredraw___ &= 254;
    resetminmax();
    SelectObject(staticpen);
    MoveToEx_(rotation, 0, 10, null);
    LineTo_(rotation, 15, 10);
    MoveToEx_(rotation, 25, 10, null);
    LineTo_(rotation, 40, 10);
    MoveToEx_(rotation, 25, 3, null);
    LineTo_(rotation, 25, 17);
    SelectObject(GetStockObject(BLACK_BRUSH));
    decimal[,] points = { { 15, 3 }, { 15, 17 }, { 25, 10 } };
    Polygon_(rotation, points, 3);
  }

  public override void getconnexion___(ref int[] nconnexion, ref int[] connexiontype, ref decimal[] connexionsx, ref decimal[] connexionsy)
  {
    connexiontype[0] = ASI_TECHNOLOGY_ELEC;
    connexionsx[0] = 0;
    connexionsy[0] = 10;
    connexiontype[1] = ASI_TECHNOLOGY_ELEC;
    connexionsx[1] = 40;
    connexionsy[1] = 10;
    nconnexion[0] = 2;
  }

  public override int getproperties___(int propertie, ref object value)
  {
    switch (propertie)
    {
      case ASIOBJ + NPARAM + READONLY: value = 0x8000000Du; return 1;
      case ASIOBJ + TYPE + READONLY: value = 0; return 1;
    }
    return base.getproperties___(propertie, ref value);
  }

  public override int setproperties___(int propertie, object value)
  {
    if (propertie == LARGEUR || propertie == HAUTEUR)
      return 0;
    return base.setproperties___(propertie, value);
  }
}
