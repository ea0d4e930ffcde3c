using System.Runtime.InteropServices;
using lorvenor;
using static lorvenor.asi;

/// <summary>
/// Hydraulic 2/2 valve: one box between two ports, a through arrow when open and two stops when
/// closed, its drive above it. The drive is the model: 0 a lever that a press on the valve throws
/// over, 1 a push button that holds it open while pressed, with a spring (drawn below) that
/// closes it on release. The valve keeps its position and tells it to the engine by a fast event
/// under its id, as asi_vannehydr does; the engine takes it by the type 0x80000015 with subtype 0,
/// and a values answer gives the states of its ports (0x60000000, 0x60000001), drawn on them.
/// </summary>
public class asi_valvehydr : asi_stdobj<asi_valvehydr.datas>
{
  const int NMODELS = 2;

  [StructLayout(LayoutKind.Sequential, Pack = 8)]
  public class datas : asi_stddatas
  {
    public uint model___;
    public int position___;
    public int etat1___, etat2___;
  }

  public override void draw___(gdiobj staticpen, gdiobj mobilpen, gdiobj connexionpen, int rotation)
  {
    D.pleaseredraw___ &= 0xFE;
    resetminmax();
    SelectObject(staticpen);
    SelectObject(GetStockObject(NULL_BRUSH));
    MoveToEx_(rotation, 0, 20, null);
    LineTo_(rotation, 10, 20);
    MoveToEx_(rotation, 40, 20, null);
    LineTo_(rotation, 50, 20);
    Rectangle_(rotation, 10, 10, 40, 30);
    MoveToEx_(rotation, 25, 10, null);
    LineTo_(rotation, 25, 5);
    if (D.model___ == 0)
      LineTo_(rotation, D.position___ != 0 ? 32 : 18, 0);
    else
    {
      Rectangle_(rotation, 19, 1, 31, 5);
      MoveToEx_(rotation, 25, 30, null);
      LineTo_(rotation, 21, 33);
      LineTo_(rotation, 29, 36);
      LineTo_(rotation, 25, 40);
    }
    if (D.position___ != 0)
    {
      MoveToEx_(rotation, 10, 20, null);
      LineTo_(rotation, 40, 20);
      decimal[,] p = { { 33, 16 }, { 40, 20 }, { 33, 24 } };
      SelectObject(GetStockObject(BLACK_BRUSH));
      Polygon_(rotation, p, 3);
      SelectObject(GetStockObject(NULL_BRUSH));
    }
    else
    {
      MoveToEx_(rotation, 10, 20, null);
      LineTo_(rotation, 18, 20);
      MoveToEx_(rotation, 18, 15, null);
      LineTo_(rotation, 18, 25);
      MoveToEx_(rotation, 40, 20, null);
      LineTo_(rotation, 32, 20);
      MoveToEx_(rotation, 32, 15, null);
      LineTo_(rotation, 32, 25);
    }
  }

  public override void visudraw___(gdiobj truepen, gdiobj falsepen, gdiobj unknowpen, int rotation)
  {
    D.pleaseredraw___ &= 0xFD;
    SelectObject(D.etat1___ < 0 ? unknowpen : D.etat1___ != 0 ? truepen : falsepen);
    MoveToEx_(rotation, 0, 20, null);
    LineTo_(rotation, 10, 20);
    SelectObject(D.etat2___ < 0 ? unknowpen : D.etat2___ != 0 ? truepen : falsepen);
    MoveToEx_(rotation, 40, 20, null);
    LineTo_(rotation, 50, 20);
  }

  public override void getconnexion___(ref int[] nconnexion, ref int[] connexiontype, ref decimal[] connexionsx, ref decimal[] connexionsy)
  {
    connexiontype[0] = ASI_TECHNOLOGY_HYDR;
    connexionsx[0] = 0;
    connexionsy[0] = 20;
    connexiontype[1] = ASI_TECHNOLOGY_HYDR;
    connexionsx[1] = 50;
    connexionsy[1] = 20;
    nconnexion[0] = 2;
  }

  public override void getactionzones___(int rotation, ref decimal[] nactionzones, ref int[] rect, ref int[] id)
  {
    rect[0] = 10;
    rect[1] = 0;
    rect[2] = 40;
    rect[3] = 30;
    rotaterect_(rotation, ref rect[0], ref rect[1], ref rect[2], ref rect[3]);
    id[0] = 1;
    nactionzones[0] = 1;
  }

  /// <summary>
  /// A press (2) throws the lever over or pushes the button; a release (1) lets the button's
  /// spring close the valve. A change is drawn and sent to the engine.
  /// </summary>
  public override void mouseevent___(int _event, int zone)
  {
    int position = D.position___;
    if (_event == 2)
      position = (D.model___ == 0) ? 1 - D.position___ : 1;
    if (_event == 1 && D.model___ == 1)
      position = 0;
    if (position != D.position___)
    {
      D.position___ = position;
      D.pleaseredraw___ |= 3;
      yfasteventh___(gasi, 0, position);
    }
  }

  public override int getproperties___(int propertie, ref object value)
  {
    if (propertie == (int)propertyname.type___)
    {
      value = 0x80000015u;
      return 1;
    }
    return base.getproperties___(propertie, ref value);
  }

  public override int setproperties___(int propertie, object value)
  {
    int v;
    switch (propertie)
    {
      case 0x60000000: v = System.Convert.ToInt32(value); if (v != D.etat1___) { D.etat1___ = v; D.pleaseredraw___ |= 2; } return 1;
      case 0x60000001: v = System.Convert.ToInt32(value); if (v != D.etat2___) { D.etat2___ = v; D.pleaseredraw___ |= 2; } return 1;
    }
    return base.setproperties___(propertie, value);
  }

  public override void init___()
  {
    D.pleaseredraw___ |= 3;
    D.position___ = 0;
    D.etat1___ = -1;
    D.etat2___ = -1;
  }

  public override System.IntPtr dllinit___(asi asi, ref uint datasize)
  {
    D.largeur___ = 50;
    D.hauteur___ = 40;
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
