/*
 * Implements eleven component symbols for the lorvenor.asi host, selected by D.model___ (0 to 10).
 * draw___ paints the static outline of the current model and visudraw___ paints its
 * state-dependent parts. getconnexion___ numbers the connection points, and run___ reads and
 * writes matrix slots at those same indices on each simulation step. The property ids of
 * getproperties___ and setproperties___, mouse clicks, and the animate___ tick all change
 * D.value___, and pleaseredraw___ bits record which drawing pass needs to run again. All state
 * lives in the nested datas object D, which dllinit___ copies into an unmanaged block and
 * validatedata___ copies to and from, so its field layout is shared with that block.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using lorvenor;
using System.Runtime.InteropServices;


/// <summary>
/// Each override switches on D.model___, so a new model needs a case in every method. Model 10 has
/// drawing and connection points but no run___ case and no linked connections.
/// </summary>
public class asi_miscelec : lorvenor.asi.asiobj
{
  /// <summary>
  /// Tick counter for animate___. It counts up from 0 and is reset when it reaches 20, so the
  /// checked increment cannot overflow.
  /// </summary>
  private int gcount___;

  /// <summary>
  /// Unmanaged block allocated in dllinit___ and returned to the caller there. validatedata___
  /// copies D to and from it, so it must be set before validatedata___ is used.
  /// </summary>
  private IntPtr acodata;

  /// <summary>
  /// Returns the live D object itself, not a snapshot, because datas is a class; later changes made
  /// by this instance show through it.
  /// </summary>
  public override object getD()
  {
    return this.D;
  }

  /// <summary>
  /// Paints the static outline of the current model. Coordinates given in the comments below are
  /// the decimal values passed to the wrappers together with rotation. Bit 0 of pleaseredraw___ is
  /// cleared first; init___, setconf___ and setproperties___ set that bit to request this pass.
  /// </summary>
  public override void draw___(lorvenor.asi.gdiobj staticpen, lorvenor.asi.gdiobj mobilpen, lorvenor.asi.gdiobj connexionpen, int rotation)
  {
    this.D.pleaseredraw___ &= 254;
    lorvenor.asi.resetminmax();
    base.SelectObject(staticpen);
    uint model = this.D.model___;
    switch (model)
    {
        // Model 10 draws two leads at x 10 and 30 on top and a 40 by 30 box from y 15 to 45, split
        // by a diagonal from bottom-left to top-right. Three leads at x 0, 20 and 40 hang
        // underneath. These five lead ends are the five points getconnexion___ lists for this
        // model.
        case 10u:
            {
                lorvenor.asi.Rect rect = new lorvenor.asi.Rect();
                this.MoveToEx_(rotation, new decimal(10L), new decimal(15L), null);
                this.LineTo_(rotation, new decimal(10L), default(decimal));
                this.MoveToEx_(rotation, new decimal(30L), new decimal(15L), null);
                this.LineTo_(rotation, new decimal(30L), default(decimal));
                this.Rectangle_(rotation, default(decimal), new decimal(15L), new decimal(40L), new decimal(45L));
                this.MoveToEx_(rotation, default(decimal), new decimal(45L), null);
                this.LineTo_(rotation, new decimal(40L), new decimal(15L));
                this.MoveToEx_(rotation, default(decimal), new decimal(45L), null);
                this.LineTo_(rotation, default(decimal), new decimal(60L));
                this.MoveToEx_(rotation, new decimal(20L), new decimal(45L), null);
                this.LineTo_(rotation, new decimal(20L), new decimal(60L));
                this.MoveToEx_(rotation, new decimal(40L), new decimal(45L), null);
                this.LineTo_(rotation, new decimal(40L), new decimal(60L));
                this.SetBkMode(TRANSPARENT);
                // Each label sits in a 10 by 10 cell inside one of the triangles the diagonal cuts
                // off: 220 in x 5..15, y 15..25, and 380 in x 25..35, y 35..45.
                rect.left = 5;
                rect.right = 15;
                rect.top = 15;
                rect.bottom = 25;
                this.DrawText_(rotation, "220", 3, ref rect, DT_CENTER | DT_VCENTER | DT_SINGLELINE | DT_NOCLIP);
                rect.left = 25;
                rect.right = 35;
                rect.top = 35;
                rect.bottom = 45;
                this.DrawText_(rotation, "380", 3, ref rect, DT_CENTER | DT_VCENTER | DT_SINGLELINE | DT_NOCLIP);
                break;
            }
        
        // Models 7 to 9 share one drawing: a row of contacts at x = 50 + 20i under a body that
        // widens with the count. Example with ncontact___ 2: the body spans x 30..90, contacts sit
        // at x 50 and 70, and the upper bar runs from x 30 to 60.
        case 7u:
        case 8u:
        case 9u:
            {
                lorvenor.asi.Rect rect2 = new lorvenor.asi.Rect();
                // Math.Max runs before the cast, so the count is at least 1, the cast to uint
                // never sees a negative number, and (ncontact - 1U) cannot wrap.
                uint ncontact = (uint)Math.Max(1, this.D.ncontact___);
                // With the stock null brush selected, Rectangle_ draws outlines only, so nothing
                // drawn earlier is covered by a fill.
                base.SelectObject(this.GetStockObject(NULL_BRUSH));
                this.Rectangle_(rotation, new decimal(30L), new decimal(35L), (decimal)checked(70U + (ncontact - 1U) * 20U), new decimal(60L));
                int num2 = 0;
                // Each contact i gets three short stubs at x = 50 + 20i: a bottom lead from y 60
                // to 70, a link from the body up to y 25, and a top lead from y 0 to 10. The gap
                // between y 10 and 25 is drawn further down according to value___.
                while (num2 < ncontact)
                {
                    this.MoveToEx_(rotation, (decimal)checked(50U + num2 * 20U), new decimal(60L), null);
                    this.LineTo_(rotation, (decimal)checked(50U + num2 * 20U), new decimal(70L));
                    this.MoveToEx_(rotation, (decimal)checked(50U + num2 * 20U), new decimal(35L), null);
                    this.LineTo_(rotation, (decimal)checked(50U + num2 * 20U), new decimal(25L));
                    this.MoveToEx_(rotation, (decimal)checked(50U + num2 * 20U), default(decimal), null);
                    this.LineTo_(rotation, (decimal)checked(50U + num2 * 20U), new decimal(10L));
                    num2++;
                }
                this.Rectangle_(rotation, new decimal(10L), new decimal(10L), new decimal(30L), new decimal(30L));
                this.SetBkMode(TRANSPARENT);
                rect2.left = 30;
                rect2.right = 20 + (int)ncontact * 20;
                rect2.top = 35;
                rect2.bottom = 60;
                // Only the label differs between the three models. It is centred in rect2, whose
                // right edge 20 + 20·ncontact moves with the contact count.
                if (this.D.model___ == 7u)
                {
                    this.DrawText_(rotation, "U<", 2, ref rect2, DT_CENTER | DT_VCENTER | DT_SINGLELINE | DT_NOCLIP);
                }
                if (this.D.model___ == 8u)
                {
                    this.DrawText_(rotation, "Id>", 3, ref rect2, DT_CENTER | DT_VCENTER | DT_SINGLELINE | DT_NOCLIP);
                }
                if (this.D.model___ == 9u)
                {
                    this.DrawText_(rotation, "I>", 2, ref rect2, DT_CENTER | DT_VCENTER | DT_SINGLELINE | DT_NOCLIP);
                }
                // When value___ is 0, each contact is closed with a straight line from y 10 to 25.
                // Any other value draws it leaning 5 units left, from (50+20i, 25) to (45+20i,
                // 10), so the gap stays open.
                if (this.D.value___ == 0)
                {
                    int num3 = 0;
                    while (num3 < ncontact)
                    {
                        this.MoveToEx_(rotation, (decimal)checked(50U + num3 * 20U), new decimal(10L), null);
                        this.LineTo_(rotation, (decimal)checked(50U + num3 * 20U), new decimal(25L));
                        num3++;
                    }
                }
                else
                {
                    int num3 = 0;
                    while (num3 < ncontact)
                    {
                        this.MoveToEx_(rotation, (decimal)checked(50U + num3 * 20U), new decimal(25L), null);
                        this.LineTo_(rotation, (decimal)checked(45U + num3 * 20U), new decimal(10L));
                        num3++;
                    }
                }
                this.SetBkMode(TRANSPARENT);
                // Draws the linkage from the body's left side at y 45 up to the 20 by 20 square, a
                // short stub ending in a vertical bar at x 0, and a bar along y 20 that runs right
                // to x = 20 + 20·ncontact.
                this.MoveToEx_(rotation, new decimal(30L), new decimal(45L), null);
                this.LineTo_(rotation, new decimal(20L), new decimal(45L));
                this.LineTo_(rotation, new decimal(20L), new decimal(30L));
                this.MoveToEx_(rotation, new decimal(10L), new decimal(20L), null);
                this.LineTo_(rotation, default(decimal), new decimal(20L));
                this.MoveToEx_(rotation, default(decimal), new decimal(15L), null);
                this.LineTo_(rotation, default(decimal), new decimal(25L));
                this.MoveToEx_(rotation, new decimal(30L), new decimal(20L), null);
                this.LineTo_(rotation, (decimal)checked(20U + ncontact * 20U), new decimal(20L));
                base.SelectObject(staticpen);
                break;
            }
        
        // Models 0, 1 and 6 first draw an optional name label from symbol___. Then they draw
        // either model 6's single box between two leads, or the stacked contact rows of models 0
        // and 1.
        case 0u:
        case 1u:
        case 6u:
            {
                // symbol___[0] != 0 is the test used throughout for "a symbol name is set". The
                // label and its tick mark are skipped when the array starts with a NUL.
                if (this.D.symbol___[0] != 0)
                {
                    lorvenor.asi.Rect rect3 = new lorvenor.asi.Rect();
                    this.SetBkMode(TRANSPARENT);
                    rect3.left = 0;
                    rect3.right = 0;
                    rect3.top = 0;
                    rect3.bottom = 0;
                    // This DrawText_ call passes DT_CALCRECT with rect3 all zeros. Only the
                    // extents it leaves in rect3 are used; they are read back into right and left
                    // to offset the label and its tick mark.
                    this.DrawText_(rotation, lorvenor.asi.asiobj.tostr(this.D.symbol___), this.D.symbol___.Length, ref rect3, DT_RIGHT | DT_VCENTER | DT_SINGLELINE | DT_NOCLIP | DT_CALCRECT);
                    int right = rect3.right;
                    int left = rect3.left;
                    checked
                    {
                        // rotation & 3 is always 0..3, negative rotations included, so exactly one
                        // case runs. Cases 0 and 2 use the measured left, cases 1 and 3 the
                        // measured right. The tick sits at x 25 for model 6 and x 15 otherwise, 3
                        // to 13 units beyond the label's far edge. Example, case 0 on model 0 with
                        // measured left 0: the tick runs from (15,-13) to (15,-23) and the label
                        // is centred in x 0..30, y -10..0.
                        switch (unchecked(rotation & 3L))
                        {
                            case 0L:
                                this.MoveToEx_(rotation, unchecked((decimal)((this.D.model___ == 6u) ? 25L : 15L)), unchecked((decimal)(-(decimal)left - new decimal(13))), null);
                                this.LineTo_(rotation, unchecked((decimal)((this.D.model___ == 6u) ? 25L : 15L)), unchecked((decimal)(-(decimal)left - new decimal(23))));
                                rect3.left = 0;
                                rect3.right = ((this.D.model___ == 6u) ? 50 : 30);
                                rect3.top = -left - 10;
                                rect3.bottom = 0;
                                this.DrawText_(rotation, lorvenor.asi.asiobj.tostr(this.D.symbol___), this.D.symbol___.Length, ref rect3, DT_CENTER | DT_VCENTER | DT_SINGLELINE | DT_NOCLIP);
                                break;
                            case 1L:
                                this.MoveToEx_(rotation, unchecked((decimal)((this.D.model___ == 6u) ? 25L : 15L)), unchecked((decimal)(-(decimal)right - new decimal(3))), null);
                                this.LineTo_(rotation, unchecked((decimal)((this.D.model___ == 6u) ? 25L : 15L)), unchecked((decimal)(-(decimal)right - new decimal(13))));
                                rect3.left = 0;
                                rect3.right = ((this.D.model___ == 6u) ? 50 : 30);
                                rect3.top = 0;
                                rect3.bottom = -right;
                                this.DrawText_(rotation, lorvenor.asi.asiobj.tostr(this.D.symbol___), this.D.symbol___.Length, ref rect3, DT_RIGHT | DT_VCENTER | DT_SINGLELINE | DT_NOCLIP);
                                break;
                            case 2L:
                                this.MoveToEx_(rotation, unchecked((decimal)((this.D.model___ == 6u) ? 25L : 15L)), unchecked((decimal)(-(decimal)left - new decimal(13))), null);
                                this.LineTo_(rotation, unchecked((decimal)((this.D.model___ == 6u) ? 25L : 15L)), unchecked((decimal)(-(decimal)left - new decimal(23))));
                                rect3.left = 0;
                                rect3.right = ((this.D.model___ == 6u) ? 50 : 30);
                                rect3.top = -left - 10;
                                rect3.bottom = 0;
                                this.DrawText_(rotation, lorvenor.asi.asiobj.tostr(this.D.symbol___), this.D.symbol___.Length, ref rect3, DT_CENTER | DT_VCENTER | DT_SINGLELINE | DT_NOCLIP);
                                break;
                            case 3L:
                                this.MoveToEx_(rotation, unchecked((decimal)((this.D.model___ == 6u) ? 25L : 15L)), unchecked((decimal)(-(decimal)right - new decimal(3))), null);
                                this.LineTo_(rotation, unchecked((decimal)((this.D.model___ == 6u) ? 25L : 15L)), unchecked((decimal)(-(decimal)right - new decimal(13))));
                                rect3.left = 0;
                                rect3.right = ((this.D.model___ == 6u) ? 50 : 30);
                                rect3.top = -right;
                                rect3.bottom = 0;
                                this.DrawText_(rotation, lorvenor.asi.asiobj.tostr(this.D.symbol___), this.D.symbol___.Length, ref rect3, DT_RIGHT | DT_VCENTER | DT_SINGLELINE | DT_NOCLIP);
                                break;
                        }
                    }
                }
                // Model 6 draws a hollow 31 by 11 box and one line from lead (0,10) to lead
                // (50,10); those two points are the ones getconnexion___ lists. The line starts at
                // the point set by MoveToEx_ before the box was drawn.
                if (this.D.model___ == 6u)
                {
                    base.SelectObject(this.GetStockObject(NULL_BRUSH));
                    this.MoveToEx_(rotation, default(decimal), new decimal(10L), null);
                    this.Rectangle_(rotation, new decimal(10), new decimal(5), new decimal(41), new decimal(16));
                    this.LineTo_(rotation, new decimal(50), new decimal(10));
                }
                else
                {
                    // Models 0 and 1 draw terminal numbers 1 and 2 left and right of the first row
                    // and a body 20 wide whose height is 10 + max(1, 20·ncontact) units. A stub 15
                    // long hangs below the body. With ncontact___ 1, the body spans y 0..30 and
                    // the stub runs from y 30 to 45.
                    lorvenor.asi.Rect rect4 = new lorvenor.asi.Rect();
                    base.SelectObject(staticpen);
                    this.SetBkMode(TRANSPARENT);
                    asi.SetRect(ref rect4, new decimal(-10), new decimal(10), default(decimal), new decimal(20));
                    this.DrawText_(rotation, "1", 2, ref rect4, DT_CENTER | DT_VCENTER | DT_NOCLIP);
                    asi.SetRect(ref rect4, new decimal(30), new decimal(10), new decimal(40), new decimal(20));
                    this.DrawText_(rotation, "2", 2, ref rect4, DT_CENTER | DT_VCENTER | DT_NOCLIP);
                    this.MoveToEx_(rotation, new decimal(15), checked((decimal)(10 + Math.Max(1, this.D.ncontact___ * 20))), null);
                    this.LineTo_(rotation, new decimal(15), checked((decimal)(10 + Math.Max(1, this.D.ncontact___ * 20) + 15)));
                    base.SelectObject(this.GetStockObject(NULL_BRUSH));
                    base.SelectObject(staticpen);
                    this.Rectangle_(rotation, new decimal(5), default(decimal), new decimal(25), checked((decimal)(10 + Math.Max(1, this.D.ncontact___ * 20))));
                    // One row per contact at y = 10 + 20i. The row's ends at x 0 and 30 are
                    // connection points 2i and 2i+1 in getconnexion___.
                    for (int num4 = 0; num4 < Math.Max(1, this.D.ncontact___); num4++)
                    {
                        // Model 0 draws a rectangular detour in each row: from (10,y) to
                        // (10,y+10), across to (20,y+10), and back to (20,y) before the right
                        // stub.
                        if (this.D.model___ == 0u)
                        {
                            this.MoveToEx_(rotation, default(decimal), checked((decimal)(10 + 20 * num4)), null);
                            this.LineTo_(rotation, new decimal(10), checked((decimal)(10 + 20 * num4)));
                            this.LineTo_(rotation, new decimal(10), checked((decimal)(10 + 20 * num4 + 10)));
                            this.LineTo_(rotation, new decimal(20), checked((decimal)(10 + 20 * num4 + 10)));
                            this.LineTo_(rotation, new decimal(20), checked((decimal)(10 + 20 * num4)));
                            this.LineTo_(rotation, new decimal(30), checked((decimal)(10 + 20 * num4)));
                        }
                        if (this.D.model___ == 1u)
                        {
                            this.MoveToEx_(rotation, default(decimal), checked((decimal)(10 + 20 * num4)), null);
                            this.LineTo_(rotation, new decimal(10), checked((decimal)(10 + 20 * num4)));
                            // Model 1 replaces the detour with a counter-clockwise arc in the box
                            // x 10..20, y 20i..20i+20, with radials toward the row's two ends.
                            // MoveToEx_ then puts the pen at the arc's right side for the final
                            // stub.
                            this.SetArcDirection_(rotation, AD_COUNTERCLOCKWISE);
                            this.Arc_(rotation, new decimal(10), checked((decimal)(20 * num4)), new decimal(20), checked((decimal)(20 * num4 + 20)), default(decimal), checked((decimal)(20 * num4 + 10)), new decimal(30), checked((decimal)(20 * num4 + 10)));
                            this.MoveToEx_(rotation, new decimal(20), checked((decimal)(10 + 20 * num4)), null);
                            this.LineTo_(rotation, new decimal(30), checked((decimal)(10 + 20 * num4)));
                        }
                    }
                }
                break;
            }
        // Models 2 and 3 share the name label and four leads at x 10 and 20, on top at y 0 and at
        // the bottom at y 60. Only model 2 prints v1 and v2, and the two bodies differ below.
        case 2u:
        case 3u:
            {
                if (this.D.model___ == 2u)
                {
                    lorvenor.asi.Rect rect5 = new lorvenor.asi.Rect();
                    this.SetBkMode(TRANSPARENT);
                    // The custom format 0.0V appends a literal V, so 220 prints as 220.0V; the
                    // decimal separator comes from the current culture. The rect chosen for each
                    // rotation quarter places the v1 text, and the later switch places v2.
                    string s = this.D.v1.ToString("0.0V");
                    checked
                    {
                        switch (unchecked(rotation & 3L))
                        {
                            case 0L:
                                rect5.left = 0;
                                rect5.right = 60;
                                rect5.top = 0;
                                rect5.bottom = 20;
                                break;
                            case 1L:
                                rect5.left = 0;
                                rect5.right = 60;
                                rect5.top = -10;
                                rect5.bottom = -10;
                                break;
                            case 2L:
                                rect5.left = 0;
                                rect5.right = 40;
                                rect5.top = 0;
                                rect5.bottom = 0;
                                break;
                            case 3L:
                                rect5.left = 0;
                                rect5.right = 60;
                                rect5.top = 0;
                                rect5.bottom = 20;
                                break;
                        }
                    }
                    this.DrawText_(rotation, s, s.Length, ref rect5, DT_RIGHT | DT_VCENTER | DT_SINGLELINE | DT_NOCLIP);
                    s = this.D.v2.ToString("0.0V");
                    checked
                    {
                        switch (unchecked(rotation & 3L))
                        {
                            case 0L:
                                rect5.left = 0;
                                rect5.right = 60;
                                rect5.top = 50;
                                rect5.bottom = 50;
                                break;
                            case 1L:
                                rect5.left = 0;
                                rect5.right = 60;
                                rect5.top = 0;
                                rect5.bottom = 60;
                                break;
                            case 2L:
                                rect5.left = 0;
                                rect5.right = 40;
                                rect5.top = 40;
                                rect5.bottom = 50;
                                break;
                            case 3L:
                                rect5.left = 0;
                                rect5.right = 60;
                                rect5.top = 70;
                                rect5.bottom = 70;
                                break;
                        }
                    }
                    this.DrawText_(rotation, s, s.Length, ref rect5, DT_RIGHT | DT_VCENTER | DT_SINGLELINE | DT_NOCLIP);
                }
                // Measures symbol___ the same way as models 0, 1 and 6, then places it left of the
                // body around y 30, with a tick 3 to 13 units further left. Cases 0 and 2 use the
                // measured right, cases 1 and 3 the measured left. Example, case 0 with measured
                // right 20: the label is centred in x -30..0, y 25..35, and the tick runs from
                // (-33,30) to (-43,30).
                if (this.D.symbol___[0] != 0)
                {
                    lorvenor.asi.Rect rect6 = new lorvenor.asi.Rect();
                    this.SetBkMode(TRANSPARENT);
                    rect6.left = 0;
                    rect6.right = 0;
                    rect6.top = 0;
                    rect6.bottom = 0;
                    this.DrawText_(rotation, lorvenor.asi.asiobj.tostr(this.D.symbol___), this.D.symbol___.Length, ref rect6, DT_RIGHT | DT_VCENTER | DT_SINGLELINE | DT_NOCLIP | DT_CALCRECT);
                    int right2 = rect6.right;
                    int left2 = rect6.left;
                    checked
                    {
                        switch (unchecked(rotation & 3L))
                        {
                            case 0L:
                                this.MoveToEx_(rotation, unchecked((decimal)(-(decimal)right2 - new decimal(13))), new decimal(30L), null);
                                this.LineTo_(rotation, unchecked((decimal)(-(decimal)right2 - new decimal(23))), new decimal(30L));
                                rect6.left = -right2 - 10;
                                rect6.right = 0;
                                rect6.top = 25;
                                rect6.bottom = 35;
                                this.DrawText_(rotation, lorvenor.asi.asiobj.tostr(this.D.symbol___), this.D.symbol___.Length, ref rect6, DT_CENTER | DT_VCENTER | DT_SINGLELINE | DT_NOCLIP);
                                break;
                            case 1L:
                                this.MoveToEx_(rotation, unchecked((decimal)(-(decimal)left2 - new decimal(13))), new decimal(30L), null);
                                this.LineTo_(rotation, unchecked((decimal)(-(decimal)left2 - new decimal(23))), new decimal(30L));
                                rect6.left = -left2 - 10;
                                rect6.right = 0;
                                rect6.top = 0;
                                rect6.bottom = 60;
                                this.DrawText_(rotation, lorvenor.asi.asiobj.tostr(this.D.symbol___), this.D.symbol___.Length, ref rect6, DT_CENTER | DT_VCENTER | DT_SINGLELINE | DT_NOCLIP);
                                break;
                            case 2L:
                                this.MoveToEx_(rotation, unchecked((decimal)(-(decimal)right2 - new decimal(13))), new decimal(30L), null);
                                this.LineTo_(rotation, unchecked((decimal)(-(decimal)right2 - new decimal(23))), new decimal(30L));
                                rect6.left = -right2 - 10;
                                rect6.right = 0;
                                rect6.top = 25;
                                rect6.bottom = 35;
                                this.DrawText_(rotation, lorvenor.asi.asiobj.tostr(this.D.symbol___), this.D.symbol___.Length, ref rect6, DT_CENTER | DT_VCENTER | DT_SINGLELINE | DT_NOCLIP);
                                break;
                            case 3L:
                                this.MoveToEx_(rotation, unchecked((decimal)(-(decimal)left2 - new decimal(13))), new decimal(30L), null);
                                this.LineTo_(rotation, unchecked((decimal)(-(decimal)left2 - new decimal(23))), new decimal(30L));
                                rect6.left = -left2 - 10;
                                rect6.right = 0;
                                rect6.top = 0;
                                rect6.bottom = 60;
                                this.DrawText_(rotation, lorvenor.asi.asiobj.tostr(this.D.symbol___), this.D.symbol___.Length, ref rect6, DT_CENTER | DT_VCENTER | DT_SINGLELINE | DT_NOCLIP);
                                break;
                        }
                    }
                }
                // The null brush makes model 2's two overlapping circles and model 3's box
                // outline-only, so they do not hide each other or the leads.
                base.SelectObject(this.GetStockObject(NULL_BRUSH));
                // Model 2's top leads run down to a circle spanning y 10..40. A second circle at y
                // 22..52 overlaps it, and the bottom leads run from y 50 to 60.
                if (this.D.model___ == 2u)
                {
                    this.MoveToEx_(rotation, new decimal(10L), new decimal(10L), null);
                    this.LineTo_(rotation, new decimal(10L), default(decimal));
                    this.MoveToEx_(rotation, new decimal(20L), new decimal(10L), null);
                    this.LineTo_(rotation, new decimal(20L), default(decimal));
                    this.Ellipse_(rotation, default(decimal), new decimal(10L), new decimal(30L), new decimal(40L));
                    this.Ellipse_(rotation, default(decimal), new decimal(22L), new decimal(30L), new decimal(52L));
                    this.MoveToEx_(rotation, new decimal(10L), new decimal(60L), null);
                    this.LineTo_(rotation, new decimal(10L), new decimal(50L));
                    this.MoveToEx_(rotation, new decimal(20L), new decimal(60L), null);
                    this.LineTo_(rotation, new decimal(20L), new decimal(50L));
                }

                // Model 3 draws a 30 by 30 box from y 15 to 45 split by a diagonal, with leads
                // from top and bottom. It puts ~ in the two top corner cells, - in the bottom-left
                // cell and + in the bottom-right cell.
                if (this.D.model___ == 3u)
                {
                    lorvenor.asi.Rect rect7 = new lorvenor.asi.Rect();
                    this.MoveToEx_(rotation, new decimal(10L), new decimal(15L), null);
                    this.LineTo_(rotation, new decimal(10L), default(decimal));
                    this.MoveToEx_(rotation, new decimal(20L), new decimal(15L), null);
                    this.LineTo_(rotation, new decimal(20L), default(decimal));
                    this.Rectangle_(rotation, default(decimal), new decimal(15L), new decimal(30L), new decimal(45L));
                    this.MoveToEx_(rotation, default(decimal), new decimal(45L), null);
                    this.LineTo_(rotation, new decimal(30L), new decimal(15L));
                    this.MoveToEx_(rotation, new decimal(10L), new decimal(45L), null);
                    this.LineTo_(rotation, new decimal(10L), new decimal(60L));
                    this.MoveToEx_(rotation, new decimal(20L), new decimal(45L), null);
                    this.LineTo_(rotation, new decimal(20L), new decimal(60L));
                    this.SetBkMode(TRANSPARENT);
                    rect7.left = 0;
                    rect7.right = 10;
                    rect7.top = 15;
                    rect7.bottom = 25;
                    this.DrawText_(rotation, "~", 1, ref rect7, DT_CENTER | DT_VCENTER | DT_SINGLELINE | DT_NOCLIP);
                    rect7.left = 20;
                    rect7.right = 30;
                    rect7.top = 15;
                    rect7.bottom = 25;
                    this.DrawText_(rotation, "~", 1, ref rect7, DT_CENTER | DT_VCENTER | DT_SINGLELINE | DT_NOCLIP);
                    rect7.left = 0;
                    rect7.right = 10;
                    rect7.top = 35;
                    rect7.bottom = 45;
                    this.DrawText_(rotation, "-", 1, ref rect7, DT_CENTER | DT_VCENTER | DT_SINGLELINE | DT_NOCLIP);
                    rect7.left = 20;
                    rect7.right = 30;
                    rect7.top = 35;
                    rect7.bottom = 45;
                    this.DrawText_(rotation, "+", 1, ref rect7, DT_CENTER | DT_VCENTER | DT_SINGLELINE | DT_NOCLIP);
                }
                break;
            }
        // Models 4 and 5 draw an 80 by 91 box with a diagonal and a 40-wide box to its right.
        // Leads sit on top and bottom at x 20 and 60, plus x 40 for model 4 only, and two side
        // leads at y 20 and 40 reach x 130. getconnexion___ lists the same lead ends.
        case 4u:
        case 5u:
            {
                lorvenor.asi.Rect rect8 = new lorvenor.asi.Rect();
                base.SelectObject(this.GetStockObject(NULL_BRUSH));
                base.SelectObject(staticpen);
                this.Rectangle_(rotation, default(decimal), new decimal(10L), new decimal(80L), new decimal(101L));
                this.Rectangle_(rotation, new decimal(80), new decimal(10), new decimal(120), new decimal(101));
                this.MoveToEx_(rotation, default(decimal), new decimal(100L), null);
                this.LineTo_(rotation, new decimal(80), new decimal(10));
                this.MoveToEx_(rotation, new decimal(20L), new decimal(10L), null);
                this.LineTo_(rotation, new decimal(20L), default(decimal));
                if (this.D.model___ == 4u)
                {
                    this.MoveToEx_(rotation, new decimal(40L), new decimal(10L), null);
                    this.LineTo_(rotation, new decimal(40L), default(decimal));
                }
                this.MoveToEx_(rotation, new decimal(60L), new decimal(10L), null);
                this.LineTo_(rotation, new decimal(60L), default(decimal));
                this.MoveToEx_(rotation, new decimal(120), new decimal(20), null);
                this.LineTo_(rotation, new decimal(130), new decimal(20));
                this.MoveToEx_(rotation, new decimal(120), new decimal(40), null);
                this.LineTo_(rotation, new decimal(130), new decimal(40));
                this.MoveToEx_(rotation, new decimal(20L), new decimal(100L), null);
                this.LineTo_(rotation, new decimal(20L), new decimal(110L));
                if (this.D.model___ == 4u)
                {
                    this.MoveToEx_(rotation, new decimal(40L), new decimal(100L), null);
                    this.LineTo_(rotation, new decimal(40L), new decimal(110L));
                }
                this.MoveToEx_(rotation, new decimal(60L), new decimal(100L), null);
                this.LineTo_(rotation, new decimal(60L), new decimal(110L));
                this.SetBkMode(TRANSPARENT);
                rect8.left = 10;
                rect8.right = 20;
                rect8.top = 20;
                rect8.bottom = 30;
                // Model 4 marks the diagonal's two triangles with ~ and model 5 with =. The side
                // leads get - at y 20 and + at y 40.
                this.DrawText_(rotation, (this.D.model___ == 4u) ? "~" : "=", 1, ref rect8, DT_CENTER | DT_VCENTER | DT_SINGLELINE | DT_NOCLIP);
                rect8.left = 60;
                rect8.right = 70;
                rect8.top = 80;
                rect8.bottom = 90;
                this.DrawText_(rotation, (this.D.model___ == 4u) ? "~" : "=", 1, ref rect8, DT_CENTER | DT_VCENTER | DT_SINGLELINE | DT_NOCLIP);
                rect8.left = 100;
                rect8.right = 110;
                rect8.top = 15;
                rect8.bottom = 25;
                this.DrawText_(rotation, "-", 1, ref rect8, DT_CENTER | DT_VCENTER | DT_SINGLELINE | DT_NOCLIP);
                rect8.left = 100;
                rect8.right = 110;
                rect8.top = 35;
                rect8.bottom = 45;
                this.DrawText_(rotation, "+", 1, ref rect8, DT_CENTER | DT_VCENTER | DT_SINGLELINE | DT_NOCLIP);
                break;
            }
    }
  }
  
  /// <summary>
  /// Paints the state-dependent overlay and clears bit 1 of pleaseredraw___, which setproperties___
  /// and setconf___ set along with bit 0. Only models 2 to 5 draw anything here.
  /// </summary>
  public override void visudraw___(lorvenor.asi.gdiobj truepen, lorvenor.asi.gdiobj falsepen, lorvenor.asi.gdiobj unknowpen, int rotation)
  {
    this.D.pleaseredraw___ &= 253;
    uint model = this.D.model___;
       if (model == 2u || model == 3u)
       {
           // While a short-circuit countdown is running, a cross from corner to corner of the
           // largeur___ by hauteur___ area is drawn with unknowpen.
           if (this.D.shortcircuit___ > 0)
           {
               base.SelectObject(unknowpen);
               this.MoveToEx_(rotation, default(decimal), default(decimal), null);
               this.LineTo_(rotation, this.D.largeur___, this.D.hauteur___);
               this.MoveToEx_(rotation, this.D.largeur___, default(decimal), null);
               this.LineTo_(rotation, default(decimal), this.D.hauteur___);
               return;
           }
       }
       else if (model == 4u || model == 5u)
       {
           // prc___ holds a percentage, so it is divided by 100 before the % format multiplies it
           // back. prc___ 50 becomes 0.5 and prints as 50.0%, inside the right-hand box drawn by
           // draw___.
           string s = (this.D.prc___ / 100.0).ToString("0.0%");
           lorvenor.asi.Rect rect = new lorvenor.asi.Rect();
           rect.left = 80;
           rect.right = 120;
           rect.top = 90;
           rect.bottom = 100;
           this.SetBkMode(TRANSPARENT);
           this.DrawText_(rotation, s, s.Length, ref rect, DT_CENTER | DT_VCENTER | DT_SINGLELINE | DT_NOCLIP);
           return;
       }
  }
/// <summary>
/// Each call advances gcount___, and only every 20th call does anything. On that call, models 7 to
/// 9 flip value___ with 1 - value___, so 0 and 1 alternate. In run___, models 7 and 8 may then
/// replace value___ with the symbol variable.
/// </summary>
public override void animate___()
  {
    this.gcount___ = checked(this.gcount___ + 1);
    if (this.gcount___ < 20)
    {
        return;
    }
    this.gcount___ = 0;
    uint model = this.D.model___;
    if (model == 7u || model == 8u || model == 9u)
    {
        this.D.value___ = 1 - this.D.value___;
        return;
    }
    
  }

  /// <summary>
  /// Performs one simulation step. matrixin, matrixout and matrixwrite are indexed like the
  /// connection points from getconnexion___ (0..7 for model 4, for example). A slot set to
  /// ASI_MATRIX_CONNECT gets the partner connection's index in matrixout. The other flags go with a
  /// value written to matrixout. Slots not touched by a model keep whatever the caller passed.
  /// </summary>
  public override void run___(int iEllapsed, ref double[] matrixin, ref double[] matrixout, ref int[] matrixwrite)
  {
        uint model = this.D.model___;
        switch (model)
        {
            // Model 9 only reacts to a short circuit. While the countdown runs and value___ is 0,
            // value___ becomes 1, and if a symbol is set, its variable is written with 1. This
            // model writes no matrix entries.
            case 9u:
                {
                    if (this.D.shortcircuit___ > 0 && this.D.value___ == 0)
                    {
                        this.D.value___ = 1;
                        if (this.D.symbol___[0] != 0)
                        {
                            this.quickvarwrite(this.D.symbol___, this.D.value___);
                        }
                    }
                    break;
                }
            // Models 7 and 8 take their state from the variable named by symbol___ when one is
            // set. A failed quickvarread leaves value___ as it was, and an empty symbol forces
            // value___ to 0. quickread___ records that a read succeeded.
            case 7u:
            case 8u:
                {
                    if (this.D.symbol___[0] != 0)
                    {
                        int value = 0;
                        if (this.quickvarread(this.D.symbol___, ref value))
                        {
                            this.D.quickread___ = 1;
                            this.D.value___ = value;
                        }
                    }
                    else
                    {
                        this.D.value___ = 0;
                    }
                    // When value___ is 0, each contact pair is joined: slot 2i gets
                    // ASI_MATRIX_CONNECT with partner index 2i+1. Example, ncontact___ 2:
                    // matrixout[0] = 1 and matrixout[2] = 3. Any other value writes nothing.
                    if (this.D.value___ == 0)
                    {
                        uint ncontact = (uint)Math.Max(1, this.D.ncontact___);
                        for (uint num = 0u; num < ncontact; num++)
                        {
                            matrixwrite[(int)num * 2] = asi.ASI_MATRIX_CONNECT;
                            matrixout[(int)num * 2] = num * 2u + 1u;
                        }
                    }
                    break;
                }
            // For models 0 and 1, a short circuit forces value___ to 1 ahead of the symbol
            // variable. Otherwise the same read-or-zero rule as models 7 and 8 applies, and
            // value___ 0 joins each row's two ends.
            case 0u:
            case 1u:
                {
                    if (this.D.shortcircuit___ > 0)
                    {
                        this.D.value___ = 1;
                    }
                    else if (this.D.symbol___[0] != 0)
                    {
                        int value = 0;
                        if (this.quickvarread(this.D.symbol___, ref value))
                        {
                            this.D.quickread___ = 1;
                            this.D.value___ = value;
                        }
                    }
                    else
                    {
                        this.D.value___ = 0;
                    }
                    if (this.D.value___ == 0)
                    {
                        int num = 0;
                        while (num < Math.Max(1, this.D.ncontact___))
                        {
                            matrixout[num * 2] = num * 2 + 1;
                            matrixwrite[num * 2] = asi.ASI_MATRIX_CONNECT;
                            num++;
                        }
                    }
                    break;
                }
            // Model 6 joins connection 0 to 1 on every step. During a short circuit value___ is
            // set to 1, and getlinkedconnexion___ is the method that reads it.
            case 6u:
                {
                    if (this.D.shortcircuit___ > 0)
                    {
                        this.D.value___ = 1;
                    }
                    matrixout[0] = 1.0;
                    matrixwrite[0] = asi.ASI_MATRIX_CONNECT;
                    break;
                }
            // Model 2 compares the magnitude across connections 0 and 1 with lastv1, a slow
            // running average of that magnitude. When they differ by more than 1, connection 3
            // gets primary / v1 · v2 as ASI_MATRIX_WRITEAC and connection 2 gets 0; primary 220
            // with v1 220 and v2 24 gives 24. Otherwise both outputs are written 0 and outv2___
            // halves on each step.
            case 2u:
                {
                    double primary = Math.Abs(matrixin[0] - matrixin[1]);
                    double secondary = Math.Abs(matrixin[2] - matrixin[3]);
                    this.D.value___ = 0;
                    if (Math.Abs(primary - this.D.lastv1) > 1.0)
                    {
                        this.D.value___ = 1;
                        double output = primary / this.D.v1 * this.D.v2;
                        matrixout[2] = 0.0;
                        matrixwrite[2] = asi.ASI_MATRIX_WRITE;
                        matrixout[3] = output;
                        this.D.outv2___ = (float)output;
                        matrixwrite[3] = asi.ASI_MATRIX_WRITEAC;
                    }
                    else
                    {
                        matrixout[2] = 0.0;
                        matrixwrite[2] = asi.ASI_MATRIX_WRITE;
                        matrixout[3] = 0.0;
                        matrixwrite[3] = asi.ASI_MATRIX_WRITE;
                        this.D.outv2___ /= 2f;
                    }
                    // lastv1 moves 1% of the way toward primary on each step. Starting from 0 with
                    // a steady 220, the gap after n steps is 220·0.99^n, which stays above 1 for
                    // about 537 steps. So a constant input stops producing output after roughly
                    // 537 steps, while an input that keeps changing keeps the gap above the
                    // threshold.
                    this.D.lastv1 = (this.D.lastv1 * 99.0 + primary) / 100.0;
                    this.D.lastv2 = secondary;
                    // Connections 0 and 1 are each pulled 10% toward the other's value. Inputs 220
                    // and 0 give outputs 198 and 22.
                    matrixout[0] = (matrixin[0] * 9.0 + matrixin[1]) / 10.0;
                    matrixout[1] = (matrixin[1] * 9.0 + matrixin[0]) / 10.0;
                    matrixwrite[0] = asi.ASI_MATRIX_WRITE;
                    matrixwrite[1] = asi.ASI_MATRIX_WRITE;
                    break;
                }
            // Model 3 resets value___ to 0 on each step and joins connection 0 to 1 during a short
            // circuit. Its threshold is 0.1 instead of 1. A change in the primary magnitude drives
            // two bounded accumulators, delta0___ on connection 2 and delta___ on connection 3,
            // both written as ASI_MATRIX_10WRITE.
            case 3u:
                {
                    this.D.value___ = 0;
                    if (this.D.shortcircuit___ > 0)
                    {
                        matrixwrite[0] = asi.ASI_MATRIX_CONNECT;
                        matrixout[0] = 1.0;
                    }
                    double primary = Math.Abs(matrixin[0] - matrixin[1]);
                    double secondary = Math.Abs(matrixin[2] - matrixin[3]);
                    if (Math.Abs(primary - this.D.lastv1) > 0.1)
                    {
                        this.D.value___ = 1;
                        // target is taken from lastv1 before this step updates it, so the output
                        // follows the running average, not the instantaneous primary.
                        double target = this.D.lastv1;
                        // delta0___ moves by half of -matrixin[2], limited to ±1 before halving,
                        // so it changes by at most 0.5 per step and stays within ±24. Example:
                        // matrixin[2] = 3 clamps the correction to -1 and lowers delta0___ by 0.5.
                        double correction = -matrixin[2];
                        if (correction < -1.0)
                        {
                            correction = -1.0;
                        }
                        if (correction > 1.0)
                        {
                            correction = 1.0;
                        }
                        this.D.delta0___ += correction / 2.0;
                        if (this.D.delta0___ > 24.0)
                        {
                            this.D.delta0___ = 24.0;
                        }
                        if (this.D.delta0___ < -24.0)
                        {
                            this.D.delta0___ = -24.0;
                        }
                        matrixout[2] = this.D.delta0___;
                        matrixwrite[2] = asi.ASI_MATRIX_10WRITE;
                        // target is twice the average and is capped at v2 (24 by default) but has
                        // no lower bound. lastv1 averages absolute values, so it stays
                        // non-negative when it starts from 0.
                        target *= 2.0;
                        if (target > this.D.v2)
                        {
                            target = this.D.v2;
                        }
                        // delta___ steps by at most 0.5 toward closing the gap between target and
                        // matrixin[3], and stays within ±target. Example: lastv1 10 with v2 24
                        // gives target 20. matrixin[3] 18 gives a correction of 2, clamped to 1,
                        // so delta___ rises by 0.5 and connection 3 gets 20 + delta___.
                        correction = target - matrixin[3];
                        if (correction < -1.0)
                        {
                            correction = -1.0;
                        }
                        if (correction > 1.0)
                        {
                            correction = 1.0;
                        }
                        this.D.delta___ += correction / 2.0;
                        if (this.D.delta___ > target)
                        {
                            this.D.delta___ = target;
                        }
                        if (this.D.delta___ < -target)
                        {
                            this.D.delta___ = -target;
                        }
                        // outv2___ stores target without delta___; property 1027 reports it.
                        this.D.outv2___ = (float)target;
                        matrixout[3] = target + this.D.delta___;
                        matrixwrite[3] = asi.ASI_MATRIX_10WRITE;
                    }
                    else
                    {
                        matrixout[2] = 0.0;
                        matrixwrite[2] = asi.ASI_MATRIX_WRITE;
                        matrixout[3] = 0.0;
                        matrixwrite[3] = asi.ASI_MATRIX_WRITE;
                        this.D.outv2___ /= 2f;
                    }
                    this.D.lastv1 = (this.D.lastv1 * 99.0 + primary) / 100.0;
                    this.D.lastv2 = secondary;
                    break;
                }
            // Model 4 turns matrixin[4] - matrixin[3], the difference across the two points at x
            // 130, into a scale factor. The difference is clamped to imin___..imax___, mapped
            // linearly onto 0..1, then onto rmin___..rmax___ percent as a fraction. With the
            // defaults 0..10 and 0..100, a difference of 5 gives 0.5 and prc___ 50, and 12 clamps
            // to 10 and gives 1. If imax___ equals imin___, the double division is by zero and
            // gives a non-finite ratio.
            case 4u:
                {
                    double ratio = matrixin[4] - matrixin[3];
                    if (ratio < this.D.imin___)
                    {
                        ratio = this.D.imin___;
                    }
                    if (ratio > this.D.imax___)
                    {
                        ratio = this.D.imax___;
                    }
                    ratio -= this.D.imin___;
                    ratio /= this.D.imax___ - this.D.imin___;
                    ratio *= (this.D.rmax___ - this.D.rmin___) / 100.0;
                    ratio += this.D.rmin___ / 100.0;
                    this.D.prc___ = ratio * 100.0;
                    // A negative factor can only occur when rmin___ or rmax___ is negative. It
                    // swaps which top input feeds outputs 5 and 6 and keeps the sign, while input
                    // 2 always feeds output 7.
                    if (ratio < 0.0)
                    {
                        matrixout[5] = matrixin[1] * ratio;
                        matrixout[6] = matrixin[0] * ratio;
                    }
                    else
                    {
                        matrixout[5] = matrixin[0] * ratio;
                        matrixout[6] = matrixin[1] * ratio;
                    }
                    matrixout[7] = matrixin[2] * ratio;
                    matrixwrite[5] = asi.ASI_MATRIX_WRITE;
                    matrixwrite[6] = asi.ASI_MATRIX_WRITE;
                    matrixwrite[7] = asi.ASI_MATRIX_WRITE;
                    break;
                }
            // Model 5 works the same way with six points. The factor comes from matrixin[3] -
            // matrixin[2], and inputs 0 and 1 feed outputs 4 and 5. Unlike model 4, a negative
            // factor is applied negated, so the swapped outputs keep the inputs' sign.
            case 5u:
                {
                    double ratio = matrixin[3] - matrixin[2];
                    if (ratio < this.D.imin___)
                    {
                        ratio = this.D.imin___;
                    }
                    if (ratio > this.D.imax___)
                    {
                        ratio = this.D.imax___;
                    }
                    ratio -= this.D.imin___;
                    ratio /= this.D.imax___ - this.D.imin___;
                    ratio *= (this.D.rmax___ - this.D.rmin___) / 100.0;
                    ratio += this.D.rmin___ / 100.0;
                    this.D.prc___ = ratio * 100.0;
                    if (ratio < 0.0)
                    {
                        matrixout[4] = matrixin[1] * -ratio;
                        matrixout[5] = matrixin[0] * -ratio;
                    }
                    else
                    {
                        matrixout[4] = matrixin[0] * ratio;
                        matrixout[5] = matrixin[1] * ratio;
                    }
                    matrixwrite[4] = asi.ASI_MATRIX_WRITE;
                    matrixwrite[5] = asi.ASI_MATRIX_WRITE;
                    break;
                }
        }
        // setproperties___ sets shortcircuit___ to 100 (id 259), so a short circuit lasts 100
        // run___ calls. The decrement comes after the model logic, so the current step still sees
        // the short circuit.
        if (this.D.shortcircuit___>0)
        this.D.shortcircuit___--;
  }

  /// <summary>
  /// Writes to list the connection linked internally to connection num and returns how many were
  /// written, 0 or 1. Paired models number the two ends 2i and 2i+1, so the partner is num ^ 1: 4
  /// gives 5 and 5 gives 4. Models 0, 1, 6 and 7 to 9 report the link only while value___ is 0.
  /// Models 4, 5 and 10 and unknown models report none.
  /// </summary>
  public override int getlinkedconnexion___(uint num, ref uint[] list)
  {
       uint model = this.D.model___;
       switch (model)
       {
           case 0u:
           case 1u:
               {
                   int result;
                   if (this.D.value___ == 0)
                   {
                       list[0] = (num ^ 1u);
                       result = 1;
                   }
                   else
                   {
                       result = 0;
                   }
                   return result;
               }
           // Model 2 leaves the switch for the shared block below; every other case returns inside
           // the switch.
           case 2u:
               break;
           // Model 3 links 0 and 1 only during a short circuit, the same pair run___ joins then.
           // Connections 2 and 3 are never linked for this model.
           case 3u:
               {
                   int result;
                   if (this.D.shortcircuit___ > 0)
                   {
                       if (num == 0u)
                       {
                           list[0] = 1u;
                           result = 1;
                       }
                       else if (num == 1u)
                       {
                           list[0] = 0u;
                           result = 1;
                       }
                       else
                       {
                           result = 0;
                       }
                   }
                   else
                   {
                       result = 0;
                   }
                   return result;
               }
           case 4u:
           case 5u:
               return 0;
           case 6u:
               {
                   int result;
                   if (this.D.value___ == 0)
                   {
                       list[0] = (num ^ 1u);
                       result = 1;
                   }
                   else
                   {
                       result = 0;
                   }
                   return result;
               }
           case 7u:
           case 8u:
           case 9u:
               {
                   int result;
                   if (this.D.value___ == 0)
                   {
                       list[0] = (num ^ 1u);
                       result = 1;
                   }
                   else
                   {
                       result = 0;
                   }
                   return result;
               }
           default:
               return 0;
       }
       // Only model 2 reaches this block. Connections 0 and 1 are linked to each other during a
       // short circuit, while 2, 3 and any higher num are always reported linked to num ^ 1.
       checked
       {
           int result;
           if (num == 0u || num == 1u)
           {
               if (this.D.shortcircuit___ > 0)
               {
                   list[0] = (num ^ 1u);
                   result = 1;
               }
               else
               {
                   result = 0;
               }
           }
           else
           {
               list[0] = (num ^ 1u);
               result = 1;
           }
           return result;
       }
  }
  
  /// <summary>
  /// Fills the parallel arrays with one entry of type 2 per connection point and stores the count
  /// in nconnexion[0]. Models 0, 1 and 7 to 9 give 2·max(1, ncontact___) points, models 2 and 3
  /// give 4, model 4 gives 8, model 5 gives 6, model 6 gives 2, model 10 gives 5, and others give
  /// 0. The arrays must hold at least that many entries or indexing throws.
  /// </summary>
  public override void getconnexion___(ref int[] nconnexion, ref int[] connexiontype, ref decimal[] connexionsx, ref decimal[] connexionsy)
  {
        uint num = 0u;
        checked
        {
            uint model = this.D.model___;
            switch (model)
            {
                case 0u:
                case 1u:
                    {
                        int num2 = 0;
                        while (num2 < Math.Max(1, this.D.ncontact___))
                        {
                            unchecked
                            {
                                connexiontype[(int)num] = 2;
                                connexionsx[(int)num] = new decimal(0);
                                // Each row adds its left end at x 0 as index 2i and its right end
                                // at x 30 as 2i+1, both at y = 10 + 20i. ncontact___ 2 gives
                                // (0,10), (30,10), (0,30) and (30,30).
                                connexionsy[(int)num++] = unchecked((decimal)(10 + num2 * 20));
                                connexiontype[(int)num] = 2;
                                connexionsx[(int)num] = new decimal(30);
                                connexionsy[(int)num++] = unchecked((decimal)(10 + num2 * 20));
                            }
                            num2++;
                        }
                        break;
                    }
                case 2u:
                case 3u:
                    {
                        int num2 = 0;
                        // The loop body runs exactly once and gives index 0 at (10,0), 1 at
                        // (20,0), 2 at (10,60) and 3 at (20,60). run___ treats 0 and 1 as the
                        // primary pair and 2 and 3 as the secondary pair.
                        while (num2 < 1)
                        {
                            unchecked
                            {
                                connexiontype[(int)num] = 2;
                                connexionsx[(int)num] = new decimal(10);
                                connexionsy[(int)num++] = new decimal(0);
                                connexiontype[(int)num] = 2;
                                connexionsx[(int)num] = new decimal(20);
                                connexionsy[(int)num++] = new decimal(0);
                                connexiontype[(int)num] = 2;
                                connexionsx[(int)num] = new decimal(10);
                                connexionsy[(int)num++] = new decimal(60);
                                connexiontype[(int)num] = 2;
                                connexionsx[(int)num] = new decimal(20);
                                connexionsy[(int)num++] = new decimal(60);
                            }
                            num2++;
                        }
                        break;
                    }
                case 4u:
                case 5u:
                    {
                        // The order is top leads left to right, then the side leads at y 20 and
                        // 40, then the bottom leads. Model 4 therefore uses 0..2 on top, 3..4 at
                        // the side and 5..7 at the bottom, and model 5 uses 0..1, 2..3 and 4..5:
                        // the indices run___ reads and writes.
                        unchecked
                        {
                            connexiontype[(int)num] = 2;
                            connexionsx[(int)num] = new decimal(20);
                            connexionsy[(int)num++] = new decimal(0);
                        }
                        if (this.D.model___ == 4u)
                        {
                            unchecked
                            {
                                connexiontype[(int)num] = 2;
                                connexionsx[(int)num] = new decimal(40);
                                connexionsy[(int)num++] = new decimal(0);
                            }
                        }
                        unchecked
                        {
                            connexiontype[(int)num] = 2;
                            connexionsx[(int)num] = new decimal(60);
                            connexionsy[(int)num++] = new decimal(0);
                            connexiontype[(int)num] = 2;
                            connexionsx[(int)num] = new decimal(130);
                            connexionsy[(int)num++] = new decimal(20);
                            connexiontype[(int)num] = 2;
                            connexionsx[(int)num] = new decimal(130);
                            connexionsy[(int)num++] = new decimal(40);
                            connexiontype[(int)num] = 2;
                            connexionsx[(int)num] = new decimal(20);
                            connexionsy[(int)num++] = new decimal(110);
                        }
                        if (this.D.model___ == 4u)
                        {
                            unchecked
                            {
                                connexiontype[(int)num] = 2;
                                connexionsx[(int)num] = new decimal(40);
                                connexionsy[(int)num++] = new decimal(110);
                            }
                        }

                        unchecked
                        {
                            connexiontype[(int)num] = 2;
                            connexionsx[(int)num] = new decimal(60);
                            connexionsy[(int)num++] = new decimal(110);
                            break;
                        }
                    }
                case 6u:
                    {
                        unchecked
                        {
                            connexiontype[(int)num] = 2;
                            connexionsx[(int)num] = new decimal(0);
                            connexionsy[(int)num++] = new decimal(10);
                            connexiontype[(int)num] = 2;
                            connexionsx[(int)num] = new decimal(50);
                            connexionsy[(int)num++] = new decimal(10);
                        }
                        break;
                    }
                case 7u:
                case 8u:
                case 9u:
                    {
                        // Contact i adds its top end (50+20i, 0) as index 2i and its bottom end
                        // (50+20i, 70) as 2i+1.
                        int num3 = Math.Max(1, this.D.ncontact___);
                        int num2 = 0;
                        while (num2 < num3)
                        {
                            unchecked
                            {
                                connexiontype[(int)num] = 2;
                                connexionsx[(int)num] = unchecked((decimal)(50 + num2 * 20));
                                connexionsy[(int)num++] = new decimal(0);
                                connexiontype[(int)num] = 2;
                                connexionsx[(int)num] = unchecked((decimal)(50 + num2 * 20));
                                connexionsy[(int)num++] = new decimal(70);
                            }
                            num2++;
                        }
                        break;
                    }
                // Five points: the two top leads, then the three bottom leads, each group left to
                // right.
                case 10u:
                    {
                        unchecked
                        {
                            connexiontype[(int)num] = 2;
                            connexionsx[(int)num] = new decimal(10);
                            connexionsy[(int)num++] = new decimal(0);
                            connexiontype[(int)num] = 2;
                            connexionsx[(int)num] = new decimal(30);
                            connexionsy[(int)num++] = new decimal(0);
                            connexiontype[(int)num] = 2;
                            connexionsx[(int)num] = new decimal(0);
                            connexionsy[(int)num++] = new decimal(60);
                            connexiontype[(int)num] = 2;
                            connexionsx[(int)num] = new decimal(20);
                            connexionsy[(int)num++] = new decimal(60);
                            connexiontype[(int)num] = 2;
                            connexionsx[(int)num] = new decimal(40);
                            connexionsy[(int)num++] = new decimal(60);
                            break;
                        }
                    }
                default:
                    break;
            }
            // num has advanced once per written point, so it equals the count.
            nconnexion[0] = (int)num;
        }
  }
  
  /// <summary>
  /// Sets value and returns 1 when propertie is recognised, and returns 0 otherwise. The switch
  /// tests the unsigned reinterpretation of propertie, so ids above int.MaxValue, such as
  /// 2147483649, arrive as negative ints. Doubles are returned as float and text fields as their
  /// char arrays.
  /// </summary>
  public override int getproperties___(int propertie, ref object value)
  {
        checked
        {
            switch (unchecked((uint)propertie))
            {
                case 0u:
                    value = this.D.largeur___;
                    return 1;
                case 1u:
                    value = this.D.hauteur___;
                    return 1;
                case 2u:
                    value = this.D.selectionne___;
                    return 1;
                case 3u:
                    // Id 3 always reads 0, and setproperties___ accepts it but ignores the value.
                    value = 0;
                    return 1;
                case 4u:
                    value = this.D.rotation___;
                    return 1;
                case 5u:
                    value = this.D.posx___;
                    return 1;
                case 6u:
                    value = this.D.posy___;
                    return 1;
                case 7u:
                    value = this.D.ref___;
                    return 1;
                case 8u:
                    value = this.D.desi___;
                    return 1;
                case 9u:
                    value = this.D.fourni___;
                    return 1;
                case 256u:
                    value = this.D.resistance___;
                    return 1;
                // Id 770 answers only while model 3 or model 2 has a non-zero value___, with 3 or
                // 4 respectively. Otherwise it breaks out and the method returns 0.
                case 770u:
                    if (this.D.model___ == 3u && this.D.value___ != 0)
                    {
                        value = 3;
                        return 1;
                    }
                    if (this.D.model___ == 2u && this.D.value___ != 0)
                    {
                        value = 4;
                        return 1;
                    }
                    break;
                // Ids 1026 and 1027 return 1 for every model but set value only for models 2 and
                // 3; for other models the caller's value is left untouched.
                case 1026u:
                    {
                        uint model = this.D.model___;
                        if (model != 2u)
                        {
                            if (model == 3u)
                            {
                                value = 0f;
                            }
                        }
                        else
                        {
                            value = 0f;
                        }
                        return 1;
                    }
                case 1027u:
                    {
                        uint model = this.D.model___;
                        if (model != 2u)
                        {
                            if (model == 3u)
                            {
                                value = this.D.outv2___;
                            }
                        }
                        else
                        {
                            value = this.D.outv2___;
                        }
                        return 1;
                    }
                case 1280u:
                    value = this.D.symbol___;
                    return 1;
                // This id reads model___, while setproperties___ uses the same id to set value___.
                case 1342177279u:
                    value = this.D.pleaseredraw___;
                    return 1;
                case 1342177280u:
                    value = this.D.model___;
                    return 1;
                case 1342177281u:
                    value = this.D.ncontact___;
                    return 1;
                case 1342177282u:
                    value = (float)this.D.v1;
                    return 1;
                case 1342177283u:
                    value = (float)this.D.v2;
                    return 1;
                case 1342177284u:
                    value = (float)this.D.rmin___;
                    return 1;
                case 1342177285u:
                    value = (float)this.D.rmax___;
                    return 1;
                case 1342177286u:
                    value = (float)this.D.imin___;
                    return 1;
                case 1342177287u:
                    value = (float)this.D.imax___;
                    return 1;
                // Returns one fixed constant for models 0 to 10 and uint.MaxValue for any other
                // model. For a known model it also sets yengine___ to 1, which init___ clears
                // again.
                case 1432778632u:
                    {
                        uint model = this.D.model___;
                        switch (model)
                        {
                            case 0u:
                            case 1u:
                            case 2u:
                            case 3u:
                            case 4u:
                            case 5u:
                            case 6u:
                            case 7u:
                            case 8u:
                            case 9u:
                            case 10u:
                                value = 2147483663u;
                                this.D.yengine___ = 1;
                                return 1;
                        }
                        value = uint.MaxValue;
                        return 1;
                    }
                // These ids return the same v1 and v2 as ids 1342177282 and 1342177283.
                case 2147483649u:
                    value = (float)this.D.v1;
                    return 1;
                case 2147483650u:
                    value = (float)this.D.v2;
                    return 1;
            }
            return 0;
        }
  }
  
  /// <summary>
  /// Mirrors getproperties___ and returns 1 when the id is handled; ids 0 and 1 are refused with 0.
  /// Unboxing casts such as (int)value throw InvalidCastException unless the boxed type is exactly
  /// int, so integers must be passed boxed as int and text ids as char[].
  /// </summary>
  public override int setproperties___(int propertie, object value)
  {
       checked
       {
           switch (propertie)
           {
               case 0:
                   return 0;
               case 1:
                   return 0;
               case 2:
                   this.D.selectionne___ = (int)value;
                   return 1;
               case 3:
                   return 1;
               case 4:
                   // The int bit pattern is kept as uint, so -1 becomes uint.MaxValue.
                   this.D.rotation___ = unchecked((uint)(int)value);
                   return 1;
               case 5:
                   this.D.posx___ = (int)value;
                   return 1;
               case 6:
                   this.D.posy___ = (int)value;
                   return 1;
               case 7:
                   // Text ids build a string from the char[] and pass it to asiproperties.stocs
                   // with 512, the SizeConst of the marshalled arrays. The result replaces the
                   // field.
                   this.D.ref___ = asiproperties.stocs(new string((char[])value), 512);
                   return 1;
               case 8:
                   this.D.desi___ = asiproperties.stocs(new string((char[])value), 512);
                   return 1;
               case 9:
                   this.D.fourni___ = asiproperties.stocs(new string((char[])value), 512);
                   return 1;
               // Any non-zero value starts a short circuit of 100 run___ steps, and zero ends it.
               // A change flags both drawing passes (bits 0 and 1). Setting a non-zero value again
               // during a countdown restarts it at 100.
               case 259:
                   {
                       int num = (Convert.ToInt32(value) != 0) ? 100 : 0;
                       if (num != this.D.shortcircuit___)
                       {
                           this.D.pleaseredraw___ |= 3;
                           this.D.shortcircuit___ = num;
                           return 1;
                       }
                       return 1;
                   }
               case 1280:
                   this.D.symbol___ = asiproperties.stocs(new string((char[])value), 512);
                   return 1;
               case 1342177279:
                   this.D.pleaseredraw___ = (int)value;
                   return 1;
               // Sets value___ and reconciles it with the variable named by symbol___. If value___
               // differs from lastvalue___, the new state wins: the variable gets 0 or 1 (any
               // non-zero input becomes 1) and lastvalue___ catches up. Otherwise the variable
               // wins when it differs. Example: with lastvalue___ 0, setting 1 writes 1 to the
               // variable; a later set of 1 while the variable reads 0 turns value___ back to 0.
               case 1342177280:
                   {
                       int num = 0;
                       if (this.D.value___ != (int)value)
                       {
                           this.D.pleaseredraw___ |= 3;
                           this.D.value___ = (int)value;
                       }
                       if (this.D.symbol___[0] != 0)
                       {
                           int num2 = 0;
                           // A failed read leaves num at 0, so the variable is then compared as 0.
                           if (this.quickvarread(this.D.symbol___, ref num2))
                           {
                               num = num2;
                           }
                           if (this.D.lastvalue___ != this.D.value___)
                           {
                               this.D.pleaseredraw___ |= 3;
                               int val;
                               if (Convert.ToInt32(value) == 0)
                               {
                                   val = 0;
                               }
                               else
                               {
                                   val = 1;
                               }
                               this.quickvarwrite(this.D.symbol___, val);
                               this.D.lastvalue___ = this.D.value___;
                           }
                           else if (num != this.D.value___)
                           {
                               this.D.pleaseredraw___ |= 3;
                               this.D.lastvalue___ = num;
                               this.D.value___ = num;
                           }
                       }
                       return 1;
                   }
               case 1342177281:
                   {
                       // The value may be any type Convert.ToSingle accepts, and the float is
                       // truncated toward zero, so 2.7 gives 2 contacts. Values below 1 are stored
                       // as given, and the drawing, connection and run code treats them as 1.
                       this.D.ncontact___ = (int)Convert.ToSingle(value);
                       return 1;
                   }
           }
           return 0;
       }
  }
  
  /// <summary>
  /// Reports clickable areas: one zone with id 1 for models 0, 1 and 7 to 9, and none for the rest.
  /// rect holds left, top, right and bottom before rotaterect_ adjusts them for rotation, and
  /// nactionzones[0] receives the count.
  /// </summary>
  public override void getactionzones___(int rotation, ref decimal[] nactionzones, ref int[] rect, ref int[] id)
  {
        int nzones = 0;

        uint model = this.D.model___;
        switch (model)
        {
            case 0u:
            case 1u:
                {
                    // The zone x 5..25, y 0..30 matches the body drawn for a single contact row;
                    // with more rows, the extra rows lie outside it.
                    rect[0] = 5;
                    rect[1] = 0;
                    rect[2] = 25;
                    rect[3] = 30;
                    nzones = 1;
                    this.rotaterect_(rotation, ref rect[0], ref rect[1], ref rect[2], ref rect[3]);
                    id[0] = 1;
                    break;
                }
            case 7u:
            case 8u:
            case 9u:
                {
                    // Models 7 to 9 use the whole largeur___ by hauteur___ area.
                    rect[0] = 0;
                    rect[1] = 0;
                    rect[2] = (int)this.D.largeur___;
                    rect[3] = (int)this.D.hauteur___;
                    nzones = 1;
                    this.rotaterect_(rotation, ref rect[0], ref rect[1], ref rect[2], ref rect[3]);
                    id[0] = 1;
                    break;
                }
        }
        nactionzones[0] = new decimal(nzones);
    }

  /// <summary>
  /// Resets the run-time state: short circuit, value___ and lastvalue___, averages, accumulators,
  /// output level and yengine___. It also requests the static draw with bit 0. Configuration such
  /// as model___, ncontact___, v1, v2 and the ranges is kept.
  /// </summary>
  public override void init___()
  {
        this.D.pleaseredraw___ |= 1;
        this.D.yengine___ = 0;
        this.D.lastv1 = 0.0;
        this.D.lastv2 = 0.0;
        this.D.outv2___ = 0f;
        this.D.delta___ = 0.0;
        this.D.delta0___ = 0.0;
        this.D.quickread___ = 0;
        this.D.value___ = 0;
        this.D.lastvalue___ = 0;
        this.D.shortcircuit___ = 0;
        this.D.resistance___ = 0f;
  }
  
  public asi_miscelec()
  {
  }


    /// <summary>
    /// Event 1 toggles value___ when a symbol is set and writes the new state to the variable. It
    /// then calls yfastevent___ with the pre-click state as 0 or 1. If that returns 1, value___
    /// reverts to the state saved on entry, while the variable keeps the value just written.
    /// </summary>
    public override void mouseevent___(int _event, int zone)
    {
        int value = this.D.value___;
        if (_event == 1 && this.D.symbol___[0] != 0)
        {
            this.D.value___ = ((this.D.value___ == 0) ? 1 : 0);
            this.quickvarwrite(this.D.symbol___, this.D.value___);
            if (this.yfastevent___(this.gasi, 0, ((this.D.value___ == 0) ? 1 : 0)) == 1)
            {
                this.D.value___ = value;
            }
        }
    }
    public override void setexternals___(uint num)
  {
    this.D.num___ = num;
  }
  
  
  /// <summary>
  /// Allocates the unmanaged block at Marshal.SizeOf(D) bytes, copies D into it, and returns it
  /// together with that size. The copy happens after the 30 by 30 size is set but before the
  /// defaults below. Those defaults (one contact, v1 220, v2 24, ranges 0..10 and 0..100, and the
  /// 512-char text buffers) are in D but not yet in the block.
  /// </summary>
  public override IntPtr dllinit___(lorvenor.asi asi, ref uint datasize)
  {
    this.gasi = asi;
    this.D.hauteur___ = 30u;
    this.D.largeur___ = 30u;
    datasize = (uint)Marshal.SizeOf(this.D);
    IntPtr intPtr = Marshal.AllocHGlobal((int)datasize);
    Marshal.StructureToPtr(this.D, intPtr, false);
    this.D.etat1___ = -1;
    this.D.etat2___ = -1;
    this.D.ncontact___ = 1;
    this.D.v1 = 220.0;
    this.D.v2 = 24.0;
    this.D.imin___ = 0.0;
    this.D.imax___ = 10.0;
    this.D.rmin___ = 0.0;
    this.D.rmax___ = 100.0;
    this.D.prc___ = 0.0;
    this.D.shortcircuit___ = 0;
    this.D.value___ = 0;
    this.D.desi___ = new char[512];
    this.D.ref___ = new char[512];
    this.D.fourni___ = new char[512];
    this.D.symbol___ = new char[512];
    this.acodata = intPtr;
    return intPtr;
  }
    /// <summary>
    /// true copies D into the unmanaged block, and false refreshes D from it. Both use acodata, so
    /// dllinit___ must have run first.
    /// </summary>
    public override void validatedata___( bool read )
    {
        if (read)
        {
            Marshal.StructureToPtr(this.D, this.acodata, false);
            return;
        }
        Marshal.PtrToStructure(this.acodata, this.D);
    }
    /// <summary>
    /// Reports the current model and the number of models (11, matching models 0 to 10), together
    /// with an empty properties object.
    /// </summary>
    public override object getconf___(out uint model, out int nmodel)
    {
        properties val = new properties();
        model = this.D.model___;
        nmodel = NMODELS;
        return val;
    }
    

    /// <summary>
    /// uint.MaxValue means the model is left unchanged. A different model sets redraw bits 1, 2, 4
    /// and 8 and returns 2; the same model returns 0 without flagging anything.
    /// </summary>
    public override int setconf___(uint model, object P)
    {
        int num = 0;
        if ((model != uint.MaxValue) && (this.D.model___ != model))
        {
            this.D.pleaseredraw___ |= 1 | 2 | 4 | 8;
            this.D.model___ = model;
            num |= 2;
        }
        return num;
    }

    /// <summary>
    /// The single state object for this instance; every method reads and writes through it, and its
    /// layout is what dllinit___ and validatedata___ marshal.
    /// </summary>
    public asi_miscelec.datas D = new asi_miscelec.datas();

    public const int NMODELS = 11;
    

    /// <summary>
    /// Marshal.SizeOf and the structure copies follow this sequential layout with 8-byte packing.
    /// Reordering, adding or retyping fields changes the unmanaged block layout, and each char
    /// array is stored inline as 512 elements.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    public class datas
    {
        public int posx___;

        public int posy___;

        public uint rotation___;

        /// <summary>
        /// Width and height of the symbol area, 30 by 30 from dllinit___. They are read-only
        /// through the properties and used by visudraw___ for the short-circuit cross and by
        /// getactionzones___ for models 7 to 9.
        /// </summary>
        public uint largeur___;

        public uint hauteur___;

        public int selectionne___;

        /// <summary>
        /// Selects one of the NMODELS layouts, 0 to 10, and is changed through setconf___.
        /// </summary>
        public uint model___;

        public int etat1___;

        public int etat2___;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 512)]
        public char[] desi___;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 512)]
        public char[] ref___;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 512)]
        public char[] fourni___;

        /// <summary>
        /// Number of contact rows for models 0, 1 and 7 to 9; values below 1 act as 1.
        /// </summary>
        public int ncontact___;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 512)]
        public char[] symbol___;

        /// <summary>
        /// Ratings used by models 2 and 3, 220 and 24 by default. Model 2 scales its output by v2 /
        /// v1, and model 3 caps its output at v2.
        /// </summary>
        public double v1;

        public double v2;

        /// <summary>
        /// Running average of the primary magnitude, moving 1% per run___ step. lastv2 holds the
        /// latest secondary magnitude.
        /// </summary>
        public double lastv1;

        public double lastv2;

        /// <summary>
        /// Output range in percent for models 4 and 5, mapped from the input range
        /// imin___..imax___.
        /// </summary>
        public double rmin___;

        public double rmax___;

        public double imin___;

        public double imax___;

        /// <summary>
        /// Last scale factor of models 4 and 5 as a percentage, printed by visudraw___.
        /// </summary>
        public double prc___;

        public uint instance___;

        public uint num___;

        /// <summary>
        /// Per-model state. A value of 0 joins the contacts of models 0, 1, 6 and 7 to 9. For
        /// models 2 and 3 it is 1 on steps where run___ produced output, which property 770
        /// reports.
        /// </summary>
        public int value___;

        /// <summary>
        /// Set to 1 after a successful quickvarread in run___ and cleared by init___.
        /// </summary>
        public int quickread___;

        public float resistance___;

        public float intensity___;

        /// <summary>
        /// Accumulators of model 3: delta___ feeds connection 3 and stays within ±target, and
        /// delta0___ feeds connection 2 and stays within ±24.
        /// </summary>
        public double delta___;

        public double delta0___;

        /// <summary>
        /// Number of run___ steps left in a short circuit: 100 when one starts and 0 when none is
        /// active.
        /// </summary>
        public int shortcircuit___;

        /// <summary>
        /// Last output level of models 2 and 3, reported by id 1027; it halves on each step without
        /// output.
        /// </summary>
        public float outv2___;

        /// <summary>
        /// Set to 1 when getproperties___ answers id 1432778632 for a known model, and back to 0 by
        /// init___.
        /// </summary>
        public int yengine___;

        /// <summary>
        /// Last state written to, or taken from, the symbol variable by setproperties___; it is
        /// used to tell which side changed.
        /// </summary>
        public int lastvalue___;

        /// <summary>
        /// Redraw request bits. draw___ clears bit 0 and visudraw___ clears bit 1. setproperties___
        /// sets both, setconf___ sets 1, 2, 4 and 8, and init___ sets 1.
        /// </summary>
        public int pleaseredraw___;
    }
    /// <summary>
    /// Empty object returned by getconf___.
    /// </summary>
    private class properties
    {
    }
}
