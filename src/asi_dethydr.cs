using System;
using System.Runtime.InteropServices;
using lorvenor;
using static lorvenor.asi;

/// <summary>
/// Hydraulic detector: a 2/2 valve worked by a roller, its two ports below. Each step of run mode
/// it looks for a mechanical connexion (a cylinder's rod end) on its roller; the valve is open
/// while one is there. A change is drawn and sent to the engine by a fast event under its id. The
/// engine takes it by the type 0xC0000006 with the subtype of a mechanical sensor drive
/// (ASI_DDRIVE_MSENSOR), a two-port record; that type runs the part's run___. A values answer
/// gives the states of the ports (0x60000000, 0x60000001), drawn on them.
/// </summary>
public class asi_dethydr : asi_stdobj<asi_dethydr.datas>
{
  [StructLayout(LayoutKind.Sequential, Pack = 8)]
  public class datas : asi_stddatas
  {
    public int value___;
    public int etat1___, etat2___;
  }

  public override void draw___(gdiobj staticpen, gdiobj mobilpen, gdiobj connexionpen, int rotation)
  {
    D.pleaseredraw___ &= 0xFE;
    resetminmax();
    SelectObject(staticpen);
    SelectObject(GetStockObject(NULL_BRUSH));
    MoveToEx_(rotation, 10, 40, null);
    LineTo_(rotation, 10, 50);
    MoveToEx_(rotation, 30, 40, null);
    LineTo_(rotation, 30, 50);
    Rectangle_(rotation, 0, 20, 40, 40);
    int y = D.value___ == 1 ? 4 : 0;
    MoveToEx_(rotation, 20, y + 8, null);
    LineTo_(rotation, 20, 20);
    Ellipse_(rotation, 16, y, 24, y + 8);
    if (D.value___ == 1)
    {
      MoveToEx_(rotation, 10, 40, null);
      LineTo_(rotation, 10, 30);
      LineTo_(rotation, 30, 30);
      LineTo_(rotation, 30, 40);
    }
    else
    {
      MoveToEx_(rotation, 10, 40, null);
      LineTo_(rotation, 10, 32);
      MoveToEx_(rotation, 6, 32, null);
      LineTo_(rotation, 14, 32);
      MoveToEx_(rotation, 30, 40, null);
      LineTo_(rotation, 30, 32);
      MoveToEx_(rotation, 26, 32, null);
      LineTo_(rotation, 34, 32);
    }
  }

  public override void visudraw___(gdiobj truepen, gdiobj falsepen, gdiobj unknowpen, int rotation)
  {
    D.pleaseredraw___ &= 0xFD;
    SelectObject(D.etat1___ < 0 ? unknowpen : D.etat1___ != 0 ? truepen : falsepen);
    MoveToEx_(rotation, 10, 40, null);
    LineTo_(rotation, 10, 50);
    SelectObject(D.etat2___ < 0 ? unknowpen : D.etat2___ != 0 ? truepen : falsepen);
    MoveToEx_(rotation, 30, 40, null);
    LineTo_(rotation, 30, 50);
  }

  /// <summary>
  /// The roller's square, in the part's own units, is tested against the others' mechanical
  /// connexions; run calls this with eventobject set to this part, whose id the fast event takes.
  /// </summary>
  public override void run___(int iEllapsed, ref double[] matrixin, ref double[] matrixout, ref int[] matrixwrite)
  {
    Rect rect = new Rect(16, 0, 24, 8);
    uint num = 0;
    int value = ismecconnexiontrue___(ref rect, (uint)gasi.asiobjs.IndexOf(this), ref num) ? 1 : 0;
    if (value != D.value___)
    {
      D.value___ = value;
      D.pleaseredraw___ |= 3;
      yfasteventh___(gasi, 0, value);
    }
  }

  public override void getconnexion___(ref int[] nconnexion, ref int[] connexiontype, ref decimal[] connexionsx, ref decimal[] connexionsy)
  {
    connexiontype[0] = ASI_TECHNOLOGY_HYDR;
    connexionsx[0] = 10;
    connexionsy[0] = 50;
    connexiontype[1] = ASI_TECHNOLOGY_HYDR;
    connexionsx[1] = 30;
    connexionsy[1] = 50;
    nconnexion[0] = 2;
  }

  public override int getproperties___(int propertie, ref object value)
  {
    switch (propertie)
    {
      case (int)propertyname.type___: value = 0xC0000006u; return 1;
      case TYPE: value = ASI_DDRIVE_MSENSOR; return 1;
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
    D.value___ = 0;
    D.etat1___ = -1;
    D.etat2___ = -1;
  }

  public override IntPtr dllinit___(asi asi, ref uint datasize)
  {
    D.largeur___ = 40;
    D.hauteur___ = 50;
    return base.dllinit___(asi, ref datasize);
  }
}
