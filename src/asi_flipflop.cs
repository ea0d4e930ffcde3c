/*
 * Draws and describes a flip-flop part in six symbol models on a 60 by 40 grid: S/R (0), S/R with
 * T (1), D/T (2), J/K (3), J/K with T (4) and T only (5). All part state lives in the datas
 * instance D. dllinit___ mirrors D into an unmanaged block, and validatedata___ copies it in
 * either direction. draw___ paints the static outline and labels for model___, and visudraw___
 * recolours the pin leads from the input states etat1___ to etat3___ and the output state
 * stateFF___. getconnexion___ reports pin positions that match those drawings, while redraw
 * requests travel as bits in pleaseredraw___.
 */
using System;
using System.Runtime.InteropServices;
using lorvenor;
using static lorvenor.asi;

public class asi_flipflop : asiobj
{
  /// <summary>
  /// Sequential layout with 8-byte packing fixes the field order and alignment that Marshal.SizeOf
  /// and the copies in dllinit___ and validatedata___ follow. Each ByValArray char field is laid
  /// inline as 512 elements.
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
    public uint truecolor___;
    public uint falsecolor___;
    /// <summary>
    /// Input states for the top (y 10), bottom (y 30) and middle (y 20) pins. visudraw___ treats -1
    /// as unknown, 0 as false and any other value as true.
    /// </summary>
    public int etat1___;
    public int etat2___;
    public int etat3___;
    public int etats___;
    public int etatJK___;
    /// <summary>
    /// Output state. 0 and 1 pick which of the Q and /Q leads is drawn true, and -1 also makes
    /// draw___ show ERR. Any other value, such as the -2 set in dllinit___, draws both outputs in
    /// the unknown pen without ERR.
    /// </summary>
    public int stateFF___;
    public double tension___;
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 512)]
    public char[] desi___;
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 512)]
    public char[] ref___;
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 512)]
    public char[] fourni___;
    public int lastclockstate___;
    public uint instance___;
    public uint num___;
    /// <summary>
    /// Redraw bit flags: draw___ clears bit 0 and visudraw___ clears bit 1. init___ sets bit 0,
    /// setconf___ sets bits 0 to 3, and property code 1342177279 reads or replaces the whole value.
    /// </summary>
    public int pleaseredraw___;
  }

  private class properties
  {
  }

  /// <summary>
  /// Model numbers run from 0 to 5; getconf___ reports this count to the host.
  /// </summary>
  private const int NMODELS = 6;
  /// <summary>
  /// Managed copy of the part data; the unmanaged block at acodata mirrors it and is kept in step
  /// only by validatedata___.
  /// </summary>
  public asi_flipflop.datas D = new asi_flipflop.datas();
  private int gcount___;
  /// <summary>
  /// Unmanaged block allocated in dllinit___ with Marshal.AllocHGlobal, sized from datas and
  /// returned to the caller of dllinit___.
  /// </summary>
  private IntPtr acodata;

  public override object getD() => this.D;

  /// <summary>
  /// Paints the fixed symbol in staticpen for the current model: a body from x 10 to 50 and y 0 to
  /// 40, input leads from x 0 to 10 and output leads from x 50 to 60, with Q at y 10 and /Q at y
  /// 30. rotation is passed to every drawing helper. A model___ outside 0 to 5 matches no case, so
  /// only the bit clear and resetminmax run.
  /// </summary>
  public override void draw___(
    gdiobj staticpen,
    gdiobj mobilpen,
    gdiobj connexionpen,
    int rotation)
  {
    // Clears bit 0 of the redraw flags; bit 1, which visudraw___ clears, is kept.
    this.D.pleaseredraw___ &= 254;
    resetminmax();
    SelectObject(staticpen);
    switch (this.D.model___)
    {
      case 0:
      case 1:
        Rect lpRect1 = new Rect();
        // Transparent background mode stops the label text from filling a background box over the
        // lines.
        SetBkMode(TRANSPARENT);
        lpRect1.left = 14;
        lpRect1.right = 19;
        lpRect1.top = 7;
        lpRect1.bottom = 12;
        this.DrawText_(rotation, "S", 1, ref lpRect1, 293U);
        lpRect1.left = 14;
        lpRect1.right = 19;
        lpRect1.top = 27;
        lpRect1.bottom = 32;
        this.DrawText_(rotation, "R", 1, ref lpRect1, 293U);
        lpRect1.left = 41;
        lpRect1.right = 46;
        lpRect1.top = 7;
        lpRect1.bottom = 12;
        this.DrawText_(rotation, "Q", 1, ref lpRect1, 293U);
        lpRect1.left = 41;
        lpRect1.right = 46;
        lpRect1.top = 27;
        lpRect1.bottom = 32;
        this.DrawText_(rotation, "/Q", 2, ref lpRect1, 293U);
        // Model 1 adds a T input on a middle lead at y 20. For it, ERR needs both stateFF___ -1
        // and etat3___ 1, while model 0 shows ERR whenever stateFF___ is -1.
        if (this.D.model___ == 1U)
        {
          lpRect1.left = 14;
          lpRect1.right = 19;
          lpRect1.top = 17;
          lpRect1.bottom = 22;
          this.DrawText_(rotation, "T", 1, ref lpRect1, 293U);
          if (this.D.stateFF___ == -1 && this.D.etat3___ == 1)
          {
            lpRect1.left = 25;
            lpRect1.right = 35;
            lpRect1.top = 15;
            lpRect1.bottom = 25;
            this.DrawText_(rotation, "ERR", 3, ref lpRect1, 293U);
          }
        }
        else if (this.D.stateFF___ == -1)
        {
          lpRect1.left = 25;
          lpRect1.right = 35;
          lpRect1.top = 15;
          lpRect1.bottom = 25;
          this.DrawText_(rotation, "ERR", 3, ref lpRect1, 293U);
        }
        // The null brush leaves the body rectangle unfilled, so the labels drawn before it stay
        // visible.
        this.SelectObject(this.GetStockObject(NULL_BRUSH));
        this.Rectangle_(rotation, new Decimal(10L), new Decimal(0), new Decimal(50L), new Decimal(40L));
        this.MoveToEx_(rotation, new Decimal(0), new Decimal(10L), null);
        this.LineTo_(rotation, new Decimal(10L), new Decimal(10L));
        this.MoveToEx_(rotation, new Decimal(0), new Decimal(30L), null);
        this.LineTo_(rotation, new Decimal(10L), new Decimal(30L));
        this.MoveToEx_(rotation, new Decimal(50L), new Decimal(10L), null);
        this.LineTo_(rotation, new Decimal(60L), new Decimal(10L));
        this.MoveToEx_(rotation, new Decimal(50L), new Decimal(30L), null);
        this.LineTo_(rotation, new Decimal(60L), new Decimal(30L));
        // Only model 1 gets the middle input lead; model 0 stops here.
        if (this.D.model___ != 1U)
          break;
        this.MoveToEx_(rotation, new Decimal(0), new Decimal(20L), null);
        this.LineTo_(rotation, new Decimal(10L), new Decimal(20L));
        break;
      // D model: D on the top lead, T on the bottom lead, and no ERR label.
      case 2:
        Rect lpRect2 = new Rect();
        SetBkMode(TRANSPARENT);
        lpRect2.left = 14;
        lpRect2.right = 19;
        lpRect2.top = 7;
        lpRect2.bottom = 12;
        this.DrawText_(rotation, "D", 1, ref lpRect2, 293U);
        lpRect2.left = 14;
        lpRect2.right = 19;
        lpRect2.top = 27;
        lpRect2.bottom = 32;
        this.DrawText_(rotation, "T", 1, ref lpRect2, 293U);
        lpRect2.left = 41;
        lpRect2.right = 46;
        lpRect2.top = 7;
        lpRect2.bottom = 12;
        this.DrawText_(rotation, "Q", 1, ref lpRect2, 293U);
        lpRect2.left = 41;
        lpRect2.right = 46;
        lpRect2.top = 27;
        lpRect2.bottom = 32;
        this.DrawText_(rotation, "/Q", 2, ref lpRect2, 293U);
        SelectObject(GetStockObject(NULL_BRUSH));
        Rectangle_(rotation, new Decimal(10L), new Decimal(0), new Decimal(50L), new Decimal(40L));
        MoveToEx_(rotation, new Decimal(0), new Decimal(10L), null);
        LineTo_(rotation, new Decimal(10L), new Decimal(10L));
        MoveToEx_(rotation, new Decimal(0), new Decimal(30L), null);
        LineTo_(rotation, new Decimal(10L), new Decimal(30L));
        MoveToEx_(rotation, new Decimal(50L), new Decimal(10L), null);
        LineTo_(rotation, new Decimal(60L), new Decimal(10L));
        MoveToEx_(rotation, new Decimal(50L), new Decimal(30L), null);
        LineTo_(rotation, new Decimal(60L), new Decimal(30L));
        break;
      // J/K models. Model 4 adds the T label and the middle lead as model 1 does, and neither
      // model draws an ERR label.
      case 3:
      case 4:
        Rect lpRect3 = new Rect();
        SetBkMode(TRANSPARENT);
        lpRect3.left = 14;
        lpRect3.right = 19;
        lpRect3.top = 7;
        lpRect3.bottom = 12;
        this.DrawText_(rotation, "J", 1, ref lpRect3, 293U);
        lpRect3.left = 14;
        lpRect3.right = 19;
        lpRect3.top = 27;
        lpRect3.bottom = 32;
        this.DrawText_(rotation, "K", 1, ref lpRect3, 293U);
        lpRect3.left = 41;
        lpRect3.right = 46;
        lpRect3.top = 7;
        lpRect3.bottom = 12;
        this.DrawText_(rotation, "Q", 1, ref lpRect3, 293U);
        lpRect3.left = 41;
        lpRect3.right = 46;
        lpRect3.top = 27;
        lpRect3.bottom = 32;
        this.DrawText_(rotation, "/Q", 2, ref lpRect3, 293U);
        if (this.D.model___ == 4U)
        {
          lpRect3.left = 14;
          lpRect3.right = 19;
          lpRect3.top = 17;
          lpRect3.bottom = 22;
          this.DrawText_(rotation, "T", 1, ref lpRect3, 293U);
        }
        this.SelectObject(this.GetStockObject(NULL_BRUSH));
        this.Rectangle_(rotation, new Decimal(10L), new Decimal(0), new Decimal(50L), new Decimal(40L));
        this.MoveToEx_(rotation, new Decimal(0), new Decimal(10L), null);
        this.LineTo_(rotation, new Decimal(10L), new Decimal(10L));
        this.MoveToEx_(rotation, new Decimal(0), new Decimal(30L), null);
        this.LineTo_(rotation, new Decimal(10L), new Decimal(30L));
        this.MoveToEx_(rotation, new Decimal(50L), new Decimal(10L), null);
        this.LineTo_(rotation, new Decimal(60L), new Decimal(10L));
        this.MoveToEx_(rotation, new Decimal(50L), new Decimal(30L), null);
        this.LineTo_(rotation, new Decimal(60L), new Decimal(30L));
        if (this.D.model___ != 4U)
          break;
        this.MoveToEx_(rotation, new Decimal(0), new Decimal(20L), null);
        this.LineTo_(rotation, new Decimal(10L), new Decimal(20L));
        break;
      // Model 5 has one input, T, on the middle lead at y 20, with no top or bottom input leads.
      case 5:
        Rect lpRect4 = new Rect();
        SetBkMode(TRANSPARENT);
        lpRect4.left = 14;
        lpRect4.right = 19;
        lpRect4.top = 17;
        lpRect4.bottom = 22;
        this.DrawText_(rotation, "T", 1, ref lpRect4, 293U);
        lpRect4.left = 41;
        lpRect4.right = 46;
        lpRect4.top = 7;
        lpRect4.bottom = 12;
        this.DrawText_(rotation, "Q", 1, ref lpRect4, 293U);
        lpRect4.left = 41;
        lpRect4.right = 46;
        lpRect4.top = 27;
        lpRect4.bottom = 32;
        this.DrawText_(rotation, "/Q", 2, ref lpRect4, 293U);
        SelectObject(GetStockObject(NULL_BRUSH));
        Rectangle_(rotation, new Decimal(10L), new Decimal(0), new Decimal(50L), new Decimal(40L));
        MoveToEx_(rotation, new Decimal(0), new Decimal(20L), null);
        LineTo_(rotation, new Decimal(10L), new Decimal(20L));
        MoveToEx_(rotation, new Decimal(50L), new Decimal(10L), null);
        LineTo_(rotation, new Decimal(60L), new Decimal(10L));
        MoveToEx_(rotation, new Decimal(50L), new Decimal(30L), null);
        LineTo_(rotation, new Decimal(60L), new Decimal(30L));
        break;
    }
  }

  /// <summary>
  /// Overdraws the pin leads in the pens for their states: first the output leads from stateFF___,
  /// then the input leads from etat1___, etat2___ and etat3___. Example: with stateFF___ 1 and
  /// etat1___ 0, Q (y 10) is drawn in truepen, /Q (y 30) in falsepen and the top input in falsepen.
  /// Unmatched model___ values draw nothing.
  /// </summary>
  public override void visudraw___(
    gdiobj truepen,
    gdiobj falsepen,
    gdiobj unknowpen,
    int rotation)
  {
    // Clears bit 1 of the redraw flags and keeps bit 0 for draw___.
    this.D.pleaseredraw___ &= 253;
    switch (this.D.model___)
    {
      case 0:
      case 1:
      case 2:
      case 3:
      case 4:
        // stateFF___ 0 means /Q true and Q false, and 1 means the reverse. Any other value,
        // including -1 and -2, puts both leads in unknowpen.
        if (this.D.stateFF___ == 0)
        {
          SelectObject(truepen);
          MoveToEx_(rotation, new Decimal(50L), new Decimal(30L), null);
          LineTo_(rotation, new Decimal(60L), new Decimal(30L));
          SelectObject(falsepen);
          MoveToEx_(rotation, new Decimal(50L), new Decimal(10L), null);
          LineTo_(rotation, new Decimal(60L), new Decimal(10L));
        }
        else if (this.D.stateFF___ == 1)
        {
          SelectObject(truepen);
          MoveToEx_(rotation, new Decimal(50L), new Decimal(10L), null);
          LineTo_(rotation, new Decimal(60L), new Decimal(10L));
          SelectObject(falsepen);
          MoveToEx_(rotation, new Decimal(50L), new Decimal(30L), null);
          LineTo_(rotation, new Decimal(60L), new Decimal(30L));
        }
        else
        {
          SelectObject(unknowpen);
          MoveToEx_(rotation, new Decimal(50L), new Decimal(10L), null);
          LineTo_(rotation, new Decimal(60L), new Decimal(10L));
          MoveToEx_(rotation, new Decimal(50L), new Decimal(30L), null);
          LineTo_(rotation, new Decimal(60L), new Decimal(30L));
        }
        // Any etat1___ other than -1 and 0, such as 2, falls through to the true pen.
        if (this.D.etat1___ == -1)
        {
          SelectObject(unknowpen);
          MoveToEx_(rotation, new Decimal(0), new Decimal(10L), null);
          LineTo_(rotation, new Decimal(10L), new Decimal(10L));
        }
        else if (this.D.etat1___ == 0)
        {
          SelectObject(falsepen);
          MoveToEx_(rotation, new Decimal(0), new Decimal(10L), null);
          LineTo_(rotation, new Decimal(10L), new Decimal(10L));
        }
        else
        {
          SelectObject(truepen);
          MoveToEx_(rotation, new Decimal(0), new Decimal(10L), null);
          LineTo_(rotation, new Decimal(10L), new Decimal(10L));
        }
        if (this.D.etat2___ == -1)
        {
          SelectObject(unknowpen);
          MoveToEx_(rotation, new Decimal(0), new Decimal(30L), null);
          LineTo_(rotation, new Decimal(10L), new Decimal(30L));
        }
        else if (this.D.etat2___ == 0)
        {
          SelectObject(falsepen);
          MoveToEx_(rotation, new Decimal(0), new Decimal(30L), null);
          LineTo_(rotation, new Decimal(10L), new Decimal(30L));
        }
        else
        {
          SelectObject(truepen);
          MoveToEx_(rotation, new Decimal(0), new Decimal(30L), null);
          LineTo_(rotation, new Decimal(10L), new Decimal(30L));
        }
        // Models 0, 2 and 3 have no middle pin, so etat3 is not drawn for them.
        if (this.D.model___ != 1U && this.D.model___ != 4U)
          break;
        // Each etat3___ branch ends the switch case itself, so nothing is drawn after the middle
        // lead.
        if (this.D.etat3___ == -1)
        {
          SelectObject(unknowpen);
          MoveToEx_(rotation, new Decimal(0), new Decimal(20L), null);
          LineTo_(rotation, new Decimal(10L), new Decimal(20L));
          break;
        }
        if (this.D.etat3___ == 0)
        {
          SelectObject(falsepen);
          MoveToEx_(rotation, new Decimal(0), new Decimal(20L), null);
          LineTo_(rotation, new Decimal(10L), new Decimal(20L));
          break;
        }
        SelectObject(truepen);
        MoveToEx_(rotation, new Decimal(0), new Decimal(20L), null);
        LineTo_(rotation, new Decimal(10L), new Decimal(20L));
        break;
      // Model 5 has only the middle input, so etat1___ and etat2___ are not drawn even when set.
      case 5:
        if (this.D.stateFF___ == 0)
        {
          SelectObject(truepen);
          MoveToEx_(rotation, new Decimal(50L), new Decimal(30L), null);
          LineTo_(rotation, new Decimal(60L), new Decimal(30L));
          SelectObject(falsepen);
          MoveToEx_(rotation, new Decimal(50L), new Decimal(10L), null);
          LineTo_(rotation, new Decimal(60L), new Decimal(10L));
        }
        else if (this.D.stateFF___ == 1)
        {
          SelectObject(truepen);
          MoveToEx_(rotation, new Decimal(50L), new Decimal(10L), null);
          LineTo_(rotation, new Decimal(60L), new Decimal(10L));
          SelectObject(falsepen);
          MoveToEx_(rotation, new Decimal(50L), new Decimal(30L), null);
          LineTo_(rotation, new Decimal(60L), new Decimal(30L));
        }
        else
        {
          SelectObject(unknowpen);
          MoveToEx_(rotation, new Decimal(50L), new Decimal(10L), null);
          LineTo_(rotation, new Decimal(60L), new Decimal(10L));
          MoveToEx_(rotation, new Decimal(50L), new Decimal(30L), null);
          LineTo_(rotation, new Decimal(60L), new Decimal(30L));
        }
        if (this.D.etat3___ == -1)
        {
          SelectObject(unknowpen);
          MoveToEx_(rotation, new Decimal(0), new Decimal(20L), null);
          LineTo_(rotation, new Decimal(10L), new Decimal(20L));
          break;
        }
        if (this.D.etat3___ == 0)
        {
          SelectObject(falsepen);
          MoveToEx_(rotation, new Decimal(0), new Decimal(20L), null);
          LineTo_(rotation, new Decimal(10L), new Decimal(20L));
          break;
        }
        SelectObject(truepen);
        MoveToEx_(rotation, new Decimal(0), new Decimal(20L), null);
        LineTo_(rotation, new Decimal(10L), new Decimal(20L));
        break;
    }
  }

  /// <summary>
  /// Counts calls from 0 up to 100 and then wraps to 0; the counter changes no drawn state.
  /// </summary>
  public override void animate___()
  {
    ++this.gcount___;
    if (this.gcount___ < 100)
      return;
    this.gcount___ = 0;
  }

  /// <summary>
  /// Reports no linked connections and leaves list untouched.
  /// </summary>
  public override int getlinkedconnexion___(uint num, ref uint[] list) => 0;

  /// <summary>
  /// Fills the caller's arrays with one entry per pin: top input (0,10), middle input (0,20) for
  /// models 1 and 4, bottom input (0,30), then Q (60,10) and /Q (60,30). Model 5 gives (0,20),
  /// (60,10) and (60,30). nconnexion[0] receives 4 for models 0, 2 and 3, 5 for models 1 and 4, 3
  /// for model 5 and 0 for any other model. The arrays need at least 5 slots, or indexing throws
  /// IndexOutOfRangeException.
  /// </summary>
  public override void getconnexion___(
    ref int[] nconnexion,
    ref int[] connexiontype,
    ref Decimal[] connexionsx,
    ref Decimal[] connexionsy)
  {
    uint index = 0;
    switch (this.D.model___)
    {
      case 0:
      case 1:
      case 2:
      case 3:
      case 4:
        connexiontype[(int) index] = 2;
        connexionsx[(int) index] = new Decimal();
        connexionsy[(int) index] = new Decimal(10L);
        ++index;
        if (this.D.model___ == 1U || this.D.model___ == 4U)
        {
          connexiontype[(int) index] = 2;
          connexionsx[(int) index] = new Decimal();
          connexionsy[(int) index] = new Decimal(20L);
          ++index;
        }
        connexiontype[(int) index] = 2;
        connexionsx[(int) index] = new Decimal();
        connexionsy[(int) index] = new Decimal(30L);
        ++index;
        connexiontype[(int) index] = 2;
        connexionsx[(int) index] = new Decimal(60L);
        connexionsy[(int) index] = new Decimal(10L);
        ++index;
        connexiontype[(int) index] = 2;
        connexionsx[(int) index] = new Decimal(60L);
        connexionsy[(int) index] = new Decimal(30L);
        ++index;
        break;
      case 5:
        connexiontype[(int) index] = 2;
        connexionsx[(int) index] = new Decimal();
        connexionsy[(int) index] = new Decimal(20L);
        ++index;
        connexiontype[(int) index] = 2;
        connexionsx[(int) index] = new Decimal(60L);
        connexionsy[(int) index] = new Decimal(10L);
        ++index;
        connexiontype[(int) index] = 2;
        connexionsx[(int) index] = new Decimal(60L);
        connexionsy[(int) index] = new Decimal(30L);
        ++index;
        break;
    }
    nconnexion[0] = (int) index;
  }

  /// <summary>
  /// Sets value and returns 1 for each known code, and returns 0 otherwise. Codes 0 and 1 give the
  /// size: width 60, and hauteur___ 20 doubled to 40, matching the 60 by 40 symbol. Code 3 always
  /// gives 0. The char arrays are handed out as the same array objects, so a caller that edits them
  /// edits D.
  /// </summary>
  public override int getproperties___(int propertie, ref object value)
  {
    switch (propertie)
    {
      case 0:
        value = this.D.largeur___;
        return 1;
      case 1:
        // For a model___ above 5, value keeps whatever the caller passed in, and the call still
        // returns 1.
        if (this.D.model___ <= 5U)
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
      case 1342177280:
        value = this.D.model___;
        return 1;
      case 1432778632:
        value = 2147483672U;
        return 1;
      default:
        return 0;
    }
  }

  /// <summary>
  /// Stores the value for a writable code and returns 1. Size codes 0 and 1 are refused with 0,
  /// code 3 is accepted without storing anything, and unknown codes return 0. value must box
  /// exactly the cast type: an int for codes 2, 4 to 6 and 1342177279, and a char[] for codes 7 to
  /// 9. Anything else throws InvalidCastException.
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
        // The int is reinterpreted as uint, so -1 becomes 4294967295 under the default unchecked
        // conversion.
        this.D.rotation___ = (uint) (int) value;
        return 1;
      case 5:
        this.D.posx___ = (int) value;
        return 1;
      case 6:
        this.D.posy___ = (int) value;
        return 1;
      case 7:
        // The char array is turned into a string and passed through asiproperties.stocs with 512,
        // the inline size of the field.
        this.D.ref___ = asiproperties.stocs(new string((char[]) value), 512);
        return 1;
      case 8:
        this.D.desi___ = asiproperties.stocs(new string((char[]) value), 512);
        return 1;
      case 9:
        this.D.fourni___ = asiproperties.stocs(new string((char[]) value), 512);
        return 1;
      case 1342177279:
        this.D.pleaseredraw___ = (int) value;
        return 1;
      default:
        return 0;
    }
  }

  /// <summary>
  /// Reports zero action zones and leaves rect and id untouched; mouseevent___ does nothing either.
  /// </summary>
  public override void getactionzones___(
    int rotation,
    ref Decimal[] nactionzones,
    ref int[] rect,
    ref int[] id)
  {
    nactionzones[0] = new Decimal();
  }

  /// <summary>
  /// Sets redraw bit 0 and marks all three inputs unknown. stateFF___ is not reset here, so it
  /// keeps whatever dllinit___ or a load from acodata left in it.
  /// </summary>
  public override void init___()
  {
    this.D.pleaseredraw___ |= 1;
    this.D.etat1___ = -1;
    this.D.etat2___ = -1;
    this.D.etat3___ = -1;
    this.D.etatJK___ = 1;
    this.D.etats___ = -1;
    this.D.tension___ = 6.0;
    this.D.lastclockstate___ = 0;
  }

  public override void mouseevent___(int _event, int zone)
  {
  }

  /// <summary>
  /// Sets the 60 by 20 size, allocates the unmanaged block sized from datas, writes D into it and
  /// returns it. The block receives D as it stands at that write, before stateFF___, the input
  /// states and the char arrays are assigned. Those later values reach the block only through
  /// validatedata___(true).
  /// </summary>
  public override IntPtr dllinit___(asi asi, ref uint datasize)
  {
    this.gasi = asi;
    this.D.hauteur___ = 20U;
    this.D.largeur___ = 60U;
    // The size comes from the marshalled layout, including three inline 512-char arrays, not from
    // the managed object.
    datasize = (uint) Marshal.SizeOf<asi_flipflop.datas>(this.D);
    IntPtr pData = Marshal.AllocHGlobal((int) datasize);
    Marshal.StructureToPtr<asi_flipflop.datas>(this.D, pData, false);
    this.D.stateFF___ = -2;
    this.D.etat1___ = -1;
    this.D.etat2___ = -1;
    this.D.desi___ = new char[512];
    this.D.ref___ = new char[512];
    this.D.fourni___ = new char[512];
    this.acodata = pData;
    return pData;
  }

  /// <summary>
  /// read true writes D out to acodata, and read false loads acodata back into the existing D
  /// object. acodata is set only by dllinit___, so dllinit___ has to run first.
  /// </summary>
  public override void validatedata___(bool read)
  {
    if (read)
      Marshal.StructureToPtr<asi_flipflop.datas>(this.D, this.acodata, false);
    else
      Marshal.PtrToStructure<asi_flipflop.datas>(this.acodata, this.D);
  }

  /// <summary>
  /// Returns an empty properties object together with the current model and NMODELS (6).
  /// </summary>
  public override object getconf___(out uint model, out int nmodel)
  {
    asi_flipflop.properties properties = new asi_flipflop.properties();
    model = this.D.model___;
    nmodel = asi_flipflop.NMODELS;
    return properties;
  }

  /// <summary>
  /// uint.MaxValue means keep the current model. A different model is stored, all four redraw bits
  /// are set and 2 is returned; for example, going from model 2 to 4 with pleaseredraw___ 0 leaves
  /// it at 15. The same model, or MaxValue, returns 0 and changes nothing. P is not used.
  /// </summary>
  public override int setconf___(uint model, object P)
  {
    int num = 0;
    if (model != uint.MaxValue && this.D.model___ != model)
    {
      this.D.pleaseredraw___ |= 15;
      this.D.model___ = model;
      num |= 2;
    }
    return num;
  }
}
