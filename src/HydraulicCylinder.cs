using System;
using System.Runtime.InteropServices;
using lorvenor;
using static lorvenor.asi;

/// <summary>
/// Single-acting hydraulic cylinder, its port under the cap end and a spring in the rod chamber.
/// The engine takes it by the type 0x80000016: inityengine writes a cylinder at the one port with
/// a stroke of 10000, and a values answer gives the rod's position (0x66000000, in the units of
/// that stroke) and a second value (0x66000001), shown beside the rod. The rod's end is the
/// cylinder's mechanical connexion, which detectors see.
/// </summary>
public class HydraulicCylinder : asi_stdobj<HydraulicCylinder.datas>
{
  const double STROKE = 10000;

  [StructLayout(LayoutKind.Sequential, Pack = 8)]
  public class datas : asi_stddatas
  {
    public double position___;
    public double value2___;
  }

  // The piston's x: 5 retracted, 45 out.
  int piston()
  {
    return 5 + (int)(40 * Math.Min(Math.Max(D.position___ / STROKE, 0), 1));
  }

  public override void draw___(gdiobj staticpen, gdiobj mobilpen, gdiobj connexionpen, int rotation)
  {
    D.pleaseredraw___ &= 0xFE;
    resetminmax();
    SelectObject(staticpen);
    SelectObject(GetStockObject(NULL_BRUSH));
    Rectangle_(rotation, 0, 0, 60, 20);
    MoveToEx_(rotation, 10, 20, null);
    LineTo_(rotation, 10, 30);
    int x = piston();
    SelectObject(mobilpen);
    MoveToEx_(rotation, x, 0, null);
    LineTo_(rotation, x, 20);
    Rectangle_(rotation, x, 8, x + 60, 12);
    // The spring, from the piston to the rod end's wall.
    MoveToEx_(rotation, x, 10, null);
    for (int k = 1; k <= 6; k++)
      LineTo_(rotation, x + (60 - x) * k / 6m, k == 6 ? 10 : (k % 2 == 1 ? 3 : 17));
  }

  public override void visudraw___(gdiobj truepen, gdiobj falsepen, gdiobj unknowpen, int rotation)
  {
    D.pleaseredraw___ &= 0xFD;
    string text = D.value2___.ToString("0.00");
    SetBkMode(0);
    SetTextColor(RGB(0, 0, 0));
    gasi.TextOut_(rotation, 65, 15, text, text.Length);
  }

  public override void getconnexion___(ref int[] nconnexion, ref int[] connexiontype, ref decimal[] connexionsx, ref decimal[] connexionsy)
  {
    connexiontype[0] = ASI_TECHNOLOGY_HYDR;
    connexionsx[0] = 10;
    connexionsy[0] = 30;
    nconnexion[0] = 1;
  }

  public override void getmecconnexion___(ref int nconnexion, ref Rect[] rectconn)
  {
    int x = piston() + 60;
    rectconn[0] = new Rect(x - 2, 8, x + 2, 12);
    nconnexion = 1;
  }

  public override int getproperties___(int propertie, ref object value)
  {
    if (propertie == (int)propertyname.type___)
    {
      value = 0x80000016u;
      return 1;
    }
    return base.getproperties___(propertie, ref value);
  }

  public override int setproperties___(int propertie, object value)
  {
    switch (propertie)
    {
      case 0x66000000:
        double p = Convert.ToDouble(value);
        if (p != D.position___)
        {
          D.position___ = p;
          D.pleaseredraw___ |= 3;
        }
        return 1;
      case 0x66000001:
        double v = Convert.ToDouble(value);
        if (v != D.value2___)
        {
          D.value2___ = v;
          D.pleaseredraw___ |= 2;
        }
        return 1;
    }
    return base.setproperties___(propertie, value);
  }

  public override void init___()
  {
    D.pleaseredraw___ |= 3;
    D.position___ = 0;
    D.value2___ = 0;
  }

  public override IntPtr dllinit___(asi asi, ref uint datasize)
  {
    D.largeur___ = 110;
    D.hauteur___ = 30;
    return base.dllinit___(asi, ref datasize);
  }
}
