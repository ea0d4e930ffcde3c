using System.Runtime.InteropServices;
using lorvenor;
using static lorvenor.asi;

/// <summary>
/// Hydraulic tank, the return of the circuit: an open box that the line from its port, above,
/// dips into. The engine takes it by the type 0x80000001, which inityengine writes as a reservoir
/// at the port.
/// </summary>
public class asi_alimexhydr : asi_stdobj<asi_stddatas>
{
  public override void draw___(gdiobj staticpen, gdiobj mobilpen, gdiobj connexionpen, int rotation)
  {
    D.pleaseredraw___ &= 0xFE;
    resetminmax();
    SelectObject(staticpen);
    MoveToEx_(rotation, 0, 8, null);
    LineTo_(rotation, 0, 20);
    LineTo_(rotation, 20, 20);
    LineTo_(rotation, 20, 8);
    MoveToEx_(rotation, 10, 0, null);
    LineTo_(rotation, 10, 16);
  }

  public override void getconnexion___(ref int[] nconnexion, ref int[] connexiontype, ref decimal[] connexionsx, ref decimal[] connexionsy)
  {
    connexiontype[0] = ASI_TECHNOLOGY_HYDR;
    connexionsx[0] = 10;
    connexionsy[0] = 0;
    nconnexion[0] = 1;
  }

  public override int getproperties___(int propertie, ref object value)
  {
    if (propertie == (int)propertyname.type___)
    {
      value = 0x80000001u;
      return 1;
    }
    return base.getproperties___(propertie, ref value);
  }

  public override System.IntPtr dllinit___(asi asi, ref uint datasize)
  {
    D.largeur___ = 20;
    D.hauteur___ = 20;
    return base.dllinit___(asi, ref datasize);
  }
}
