/*
 * Draws a two-pin part: left leads at y 10 and 30 run into a circle with a zigzag inside, and a
 * pair of short lines runs to two small ellipses on the right, all within a 70 by 40 area. State
 * lives in D, which dllinit___ and validatedata___ mirror into the unmanaged block at acodata.
 * draw___ paints the outline in staticpen, and visudraw___ repaints most of it in a pen chosen
 * from etat1___. animate___ flips etat1___ between 0 and 1, and run___ writes a fixed output on
 * each call.
 */
using System;
using System.Runtime.InteropServices;
using lorvenor;
using static lorvenor.asi;

public class asi_hydrfan : asiobj
{
  /// <summary>
  /// The sequential, 8-byte-packed layout fixes the field order of the unmanaged block copied in
  /// dllinit___ and validatedata___.
  /// </summary>
  [StructLayout(
    LayoutKind.Sequential,
    Pack = 8)]
  public class datas
  {
    public int posx___;
    public int posy___;
    public uint rotation___;
    public uint largeur___;
    public uint hauteur___;
    public int selectionne___;
    public uint model___;
    /// <summary>
    /// Part state: visudraw___ reads -1 as unknown, 0 as false and any other value as true.
    /// Property code 1610612736 writes etat1___ and etat2___ together.
    /// </summary>
    public int etat1___;
    public int etat2___;
    public double seuilpression___;
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 512)]
    public char[] desi___;
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 512)]
    public char[] ref___;
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 512)]
    public char[] fourni___;
    public double fetat1___;
    public uint color___;
    /// <summary>
    /// Written only through property code 513.
    /// </summary>
    public int unit___;
    public uint remplissage___;
    public int pleaseredraw___;
  }

  private class properties
  {
  }

  public datas D = new datas();
  private int gcount___;
  private IntPtr acodata;
  private const int NMODELS = 1;

  public override object getD() => this.D;

  public override void draw___(
    gdiobj staticpen,
    gdiobj mobilpen,
    gdiobj connexionpen,
    int rotation)
  {
    // Clears bit 0 of the redraw flags only.
    this.D.pleaseredraw___ &= 254;
    resetminmax();
    SelectObject(staticpen);
    SelectObject(staticpen);
    SelectObject(GetStockObject(NULL_BRUSH));
    MoveToEx_(rotation, 0m, 10m, null);
    LineTo_(rotation, 25m, 10m);
    MoveToEx_(rotation, 0m, 30m, null);
    LineTo_(rotation, 25m, 30m);
    Ellipse_(rotation, 20m, 5m, 50m, 35m);
    MoveToEx_(rotation, 30m, 25m, null);
    LineTo_(rotation, 30m, 15m);
    LineTo_(rotation, 35m, 20m);
    LineTo_(rotation, 40m, 15m);
    LineTo_(rotation, 40m, 25m);
    MoveToEx_(rotation, 48m, 15m, null);
    LineTo_(rotation, 62m, 15m);
    MoveToEx_(rotation, 48m, 25m, null);
    LineTo_(rotation, 62m, 25m);
    Ellipse_(rotation, 60m, 20m, 70m, 40m);
    Ellipse_(rotation, 60m, 20m, 70m, 0m);
  }

  public override void visudraw___(
    gdiobj truepen,
    gdiobj falsepen,
    gdiobj unknowpen,
    int rotation)
  {
    // Clears bit 1 of the redraw flags only.
    this.D.pleaseredraw___ &= 253;
    SelectObject(GetStockObject(NULL_BRUSH));
    // The symbol is redrawn in the pen of the part's state: unknown, true or false.
    SelectObject(this.D.etat1___ == -1 ? unknowpen : (this.D.etat1___ != 0 ? truepen : falsepen));
    // The right-hand lines at y 15 and 25 are not redrawn here, so only draw___ paints them.
    Ellipse_(rotation, 20m, 5m, 50m, 35m);
    Ellipse_(rotation, 60m, 20m, 70m, 40m);
    Ellipse_(rotation, 60m, 20m, 70m, 0m);
    MoveToEx_(rotation, 0m, 10m, null);
    LineTo_(rotation, 25m, 10m);
    MoveToEx_(rotation, 0m, 30m, null);
    LineTo_(rotation, 25m, 30m);
    Ellipse_(rotation, 20m, 5m, 50m, 35m);
    MoveToEx_(rotation, 30m, 25m, null);
    LineTo_(rotation, 30m, 15m);
    LineTo_(rotation, 35m, 20m);
    LineTo_(rotation, 40m, 15m);
    LineTo_(rotation, 40m, 25m);
  }

  /// <summary>
  /// Every 20th call flips etat1___: 0 becomes 1, and any other value, including -1 for unknown,
  /// becomes 0. etat2___ and pleaseredraw___ are left unchanged.
  /// </summary>
  public override void animate___()
  {
    int count = this.gcount___ + 1;
    this.gcount___ = count;
    if (count < 20)
      return;
    this.D.etat1___ = this.D.etat1___ != 0 ? 0 : 1;
    this.gcount___ = 0;
  }

  /// <summary>
  /// Ignores iEllapsed and matrixin. On every call it sets matrixwrite[0] to ASI_MATRIX_CONNECT and
  /// matrixout[0] to 1.0, so both arrays need at least one slot.
  /// </summary>
  public override void run___(
    int iEllapsed,
    ref double[] matrixin,
    ref double[] matrixout,
    ref int[] matrixwrite)
  {
    matrixwrite[0] = ASI_MATRIX_CONNECT;
    matrixout[0] = 1.0;
  }

  /// <summary>
  /// Reports two pins of type 3 on the left edge at (0,10) and (0,30), matching the two left leads,
  /// and puts 2 in nconnexion[0].
  /// </summary>
  public override void getconnexion___(
    ref int[] nconnexion,
    ref int[] connexiontype,
    ref Decimal[] connexionsx,
    ref Decimal[] connexionsy)
  {
    uint index = 0;
    connexiontype[index] = 3;
    connexionsx[index] = 0m;
    connexionsy[index] = 10m;
    ++index;
    connexiontype[index] = 3;
    connexionsx[index] = 0m;
    connexionsy[index] = 30m;
    ++index;
    nconnexion[0] = (int) index;
  }

  /// <summary>
  /// Gives width 70 and hauteur___ 20 doubled to 40 for the size codes. Code 3 always gives 0, the
  /// char arrays are returned as the same objects held in D, and unknown codes return 0.
  /// </summary>
  public override int getproperties___(int propertie, ref object value)
  {
    switch (propertie)
    {
      case 0:
        value = this.D.largeur___;
        return 1;
      case 1:
        value = this.D.hauteur___ * 2U;
        return 1;
      case 2:
        value = this.D.selectionne___;
        return 1;
      case 3:
        value = 0;
        return 1;
      case 4:
        value = this.D.rotation___;
        return 1;
      case 5:
        value = this.D.posx___;
        return 1;
      case 6:
        value = this.D.posy___;
        return 1;
      case 7:
        value = this.D.ref___;
        return 1;
      case 8:
        value = this.D.desi___;
        return 1;
      case 9:
        value = this.D.fourni___;
        return 1;
      case 1342177279:
        value = this.D.pleaseredraw___;
        return 1;
      case 1719109785:
        value = 2147483650U;
        return 1;
      default:
        return 0;
    }
  }

  /// <summary>
  /// Returns 1 for codes 2 to 9, 513 and 1342177279, and 0 for size codes 0 and 1 and for unknown
  /// codes. The state code also returns 0 even though it stores. Unboxing needs an int or a char[]
  /// exactly as each case casts.
  /// </summary>
  public override int setproperties___(int propertie, object value)
  {
    switch (propertie)
    {
      case 0:
        return 0;
      case 1:
        return 0;
      case 2:
        this.D.selectionne___ = (int) value;
        return 1;
      case 3:
        return 1;
      case 4:
        this.D.rotation___ = (uint) (int) value;
        return 1;
      case 5:
        this.D.posx___ = (int) value;
        return 1;
      case 6:
        this.D.posy___ = (int) value;
        return 1;
      case 7:
        this.D.ref___ = asiproperties.stocs(new string((char[])value), 512);
        return 1;
      case 8:
        this.D.desi___ = asiproperties.stocs(new string((char[])value), 512);
        return 1;
      case 9:
        this.D.fourni___ = asiproperties.stocs(new string((char[])value), 512);
        return 1;
      case 513:
        this.D.unit___ = (int) value;
        return 1;
      case 1342177279:
        this.D.pleaseredraw___ = (int) value;
        return 1;
      // One int sets both etat1___ and etat2___. Bit 1 of the redraw flags is set only when a
      // value changes: 1 over an etat1___ of 0 sets it, while 1 over 1 leaves it.
      case 1610612736:
        if (this.D.etat1___ != (int) value)
        {
          this.D.pleaseredraw___ |= 2;
          this.D.etat1___ = (int) value;
        }
        if (this.D.etat2___ != (int) value)
        {
          this.D.pleaseredraw___ |= 2;
          this.D.etat2___ = (int) value;
        }
        break;
    }
    return 0;
  }

  public override void getactionzones___(
    int rotation,
    ref Decimal[] nactionzones,
    ref int[] rect,
    ref int[] id)
  {
    nactionzones[0] = 0m;
  }

  public override void init___()
  {
    // Sets redraw bit 0, marks both states unknown and sets seuilpression___ to 400.0.
    this.D.pleaseredraw___ |= 1;
    this.D.etat1___ = -1;
    this.D.etat2___ = -1;
    this.D.seuilpression___ = 400.0;
  }

  public override void mouseevent___(int _event, int zone)
  {
  }

  /// <summary>
  /// Fields are copied to unmanaged memory once the states, colour and char arrays are set, so the
  /// block holds the initialised values.
  /// </summary>
  public override IntPtr dllinit___(asi asi, ref uint datasize)
  {
    this.gasi = asi;
    this.D.hauteur___ = 20U;
    this.D.largeur___ = 70U;
    datasize = (uint) Marshal.SizeOf<datas>(this.D);
    IntPtr pData = Marshal.AllocHGlobal((int) datasize);
    this.D.etat1___ = -1;
    this.D.etat2___ = -1;
    this.D.color___ = RGB(255U, 0U, 0U);
    this.D.desi___ = new char[512];
    this.D.ref___ = new char[512];
    this.D.fourni___ = new char[512];
    Marshal.StructureToPtr<datas>(this.D, pData, false);
    this.acodata = pData;
    return pData;
  }

  /// <summary>
  /// read true copies D into acodata, and read false refreshes D from it; acodata is set only in
  /// dllinit___.
  /// </summary>
  public override void validatedata___(bool read)
  {
    if (read)
      Marshal.StructureToPtr<datas>(this.D, this.acodata, false);
    else
      Marshal.PtrToStructure<datas>(this.acodata, this.D);
  }

  /// <summary>
  /// Returns an empty properties object together with the current model and NMODELS (1).
  /// </summary>
  public override object getconf___(out uint model, out int nmodel)
  {
    properties P = new properties();
    model = this.D.model___;
    nmodel = NMODELS;
    return P;
  }

  /// <summary>
  /// uint.MaxValue keeps the current model. Any other value that differs from model___ is stored,
  /// sets redraw bits 0 to 3 and returns 2, while an equal value returns 0. P is not used.
  /// </summary>
  public override int setconf___(uint model, object P)
  {
    int ret = 0;
    if (model != uint.MaxValue && this.D.model___ != model)
    {
      this.D.pleaseredraw___ |= 15;
      this.D.model___ = model;
      ret |= 2;
    }
    return ret;
  }
}
