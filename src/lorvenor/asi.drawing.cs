/*
 * Converts this class's drawing requests into primitives on curd2d and hit-tests its objects and
 * their connection points against a pointer position. Methods that take a modifier first scale
 * coordinates through getscalex, getscaley and scale. They then turn them by the quarter-turn in
 * the modifier's low two bits, and most pass the model units to a plain counterpart that
 * multiplies by draw2d.screencoef and adds a line, shape, arc or text. That counterpart converts
 * drawpencolor, drawbrushcolor or drawtextcolor for the colour. Polygon_ and Polylines_ apply
 * screencoef themselves instead, and MoveToEx and LineTo share the pen position penx, peny. The
 * three hit tests turn stored grid positions into model units with ASIGRIDX and ASIGRIDY, multiply
 * by the zoom level, and compare with a point or rectangle in that zoomed space.
 */
using System;
using System.Collections.Generic;
using lorvenor;
using UnityEngine;
using UnityEngine.UI;
using TMPro;


namespace lorvenor
{
    public partial class asi
    {
        /// <summary>
        /// Scales both corners of a rounded rectangle for the modifier, turns them by its
        /// quarter-turn and forwards them to RoundRect. An axis whose scale factor is 0 keeps its
        /// coordinates as given.
        /// </summary>
        public void RoundRect_(int modifier, int x1, int y1, int x2, int y2, int dx, int dy)
        {

            int scalex = getscalex(modifier);
            int scaley = getscaley(modifier);
            if (scalex != 0) x1 = scale(x1, scalex);
            if (scaley != 0) y1 = scale(y1, scaley);
            if (scalex != 0) x2 = scale(x2, scalex);
            if (scaley != 0) y2 = scale(y2, scaley);

            // The low two bits choose the quarter-turn: 1 maps (x, y) to (-y, x), 2 to (-x, -y), 3
            // to (y, -x), and 0 leaves the point alone. For example (3, 5) becomes (-5, 3), (-3,
            // -5) or (5, -3). Each corner turns about the origin on its own, so after a turn the
            // first corner need not be the one with the smaller coordinates.
            switch (modifier & 3)
            {
                case 1:
                    int x = x1;
                    x1 = -y1;
                    y1 = x;
                    int ix = x2;
                    x2 = -y2;
                    y2 = ix;
                    break;
                case 2:
                    x1 = -x1;
                    y1 = -y1;
                    x2 = -x2;
                    y2 = -y2;
                    break;
                case 3:
                    x = x1;
                    x1 = y1;
                    y1 = -x;
                    ix = x2;
                    x2 = y2;
                    y2 = -ix;
                    break;
                default:
                    break;
            }
            // The corner radii dx and dy are neither scaled nor turned.
            RoundRect(x1, y1, x2, y2, dx, dy);
        }
        /// <summary>
        /// Unpacks a 32-bit colour with alpha from the top byte, green from bit 8 up and blue from
        /// the lowest bits. Red comes from bit 16 up, and every channel is masked with 0xFF before
        /// the byte cast.
        /// </summary>
        Color32 Color32fromint(uint c)
        {
            byte alpha = (byte)((c >> 24) & 0xFF);
            byte red = (byte)((c >> 16) & 0xFF);
            byte green = (byte)((c >> 8) & 0xFF);
            byte blue = (byte)(c & 0xFF);
            // For example 0x80FF0000 gives alpha 128, red 255, green 0 and blue 0.
            return new Color32(red, green, blue, alpha);
        }

        /// <summary>
        /// Draws each segment from point i to point i + 1 and then one more back to point 0, so the
        /// outline is always closed. Coordinates are used as they are, with no screencoef factor,
        /// so callers pass screen values, as Polylines_ does.
        /// </summary>
        void Polylines(decimal[,] point, int len)
        {
            int i;
            for (i = 0; i < len - 1; i++)
                curd2d.addline((float)point[i, 0], (float)point[i, 1],
                (float)point[i + 1, 0], (float)point[i + 1, 1],
                Color32fromint(drawpencolor),
                defaultthickness);
            // After the loop i is len - 1, so this segment joins the last point to the first; with
            // len 1 it is a zero-length segment on point 0.
            curd2d.addline((float)point[i, 0], (float)point[i, 1], (float)point[0, 0], (float)point[0, 1],
            Color32fromint(drawpencolor),
            defaultthickness);
        }
        /// <summary>
        /// Hands the whole point array to curd2d without the screencoef factor, which Polygon_ has
        /// already applied.
        /// </summary>
        void Polygon(decimal[,] point, int len)
        {
            curd2d.addpolygon(point, len,
            Color32fromint(drawpencolor),
            defaultthickness);

        }
        /// <summary>
        /// Takes model units and multiplies both corners by screencoef; the outline gets the pen
        /// colour and the fill the brush colour. No modifier is applied here.
        /// </summary>
        void Rectangle(int x1, int y1, int x2, int y2)
        {
            curd2d.addRect(x1 * draw2d.screencoef.x, y1 * draw2d.screencoef.y,
            draw2d.screencoef.x * x2, draw2d.screencoef.y * y2,
            Color32fromint(drawpencolor), Color32fromint(drawbrushcolor), defaultthickness);
        }

        /// <summary>
        /// Same conversion as Rectangle: both corners times screencoef, pen and brush colours, no
        /// modifier.
        /// </summary>
        public void Ellipse(int x1, int y1, int x2, int y2)
        {
            curd2d.addEllipse(x1 * draw2d.screencoef.x, y1 * draw2d.screencoef.y,
            x2 * draw2d.screencoef.x, y2 * draw2d.screencoef.y,
            Color32fromint(drawpencolor), Color32fromint(drawbrushcolor), defaultthickness);
        }
        /// <summary>
        /// MoveToEx_ must run first, since it sets penx and peny and LineTo_ draws from them. Both
        /// apply the same modifier, so start and end land in the same transformed space.
        /// </summary>
        public void DrawLine_(int modifier, int x1, int y1, int x2, int y2)
        {
            MoveToEx_(modifier, x1, y1);
            LineTo_(modifier, x2, y2);
        }

        /// <summary>
        /// Stores the scaled and turned point in penx and peny in model units; nothing is drawn,
        /// and the screencoef factor is applied later by LineTo.
        /// </summary>
        public void MoveToEx_(int modifier, int x, int y)
        {
            int scalex = getscalex(modifier);
            int scaley = getscaley(modifier);
            if (scalex != 0) x = scale(x, scalex);
            if (scaley != 0) y = scale(y, scaley);

            switch (modifier & 3)
            {
                case 1:
                    int i = x;
                    x = -y;
                    y = i;
                    break;
                case 2:
                    x = -x;
                    y = -y;
                    break;
                case 3:
                    i = x;
                    x = y;
                    y = -i;
                    break;
                default:
                    break;
            }
            penx = x;
            peny = y;
        }
        /// <summary>
        /// Transforms the end point exactly as MoveToEx_ does, then lets LineTo draw from the
        /// current pen position and make this point current.
        /// </summary>
        public void LineTo_(int modifier, int x, int y)
        {

            int scalex = getscalex(modifier);
            int scaley = getscaley(modifier);
            if (scalex != 0) x = scale(x, scalex);
            if (scaley != 0) y = scale(y, scaley);

            switch (modifier & 3)
            {
                case 1:
                    int i = x;
                    x = -y;
                    y = i;
                    break;
                case 2:
                    x = -x;
                    y = -y;
                    break;
                case 3:
                    i = x;
                    x = y;
                    y = -i;
                    break;
                default:
                    break;
            }
            LineTo(x, y);
        }
        /// <summary>
        /// Sets the pen position as given, without the scaling and turn that MoveToEx_ applies.
        /// </summary>
        void MoveToEx(int x, int y)
        {
            penx = x;
            peny = y;

        }
        /// <summary>
        /// Draws from the current position and then makes the end point current, so consecutive
        /// calls form a chain. penx and peny stay in model units and are multiplied by screencoef
        /// only when drawn.
        /// </summary>
        void LineTo(int x, int y)
        {
            curd2d.addline(penx * draw2d.screencoef.x, peny * draw2d.screencoef.y,
             draw2d.screencoef.x * x, draw2d.screencoef.y * y,
             Color32fromint(drawpencolor),
             defaultthickness);
            penx = x;
            peny = y;

        }
        /// <summary>
        /// Works on the caller's array in place: afterwards it holds the scaled, turned and
        /// screencoef-multiplied values, which Polygon then draws. The scaling step casts each
        /// coordinate to int, so fractional parts are dropped whenever it runs.
        /// </summary>
        void Polygon_(int modifier, decimal[,] point, int len)
        {
            int i;
            int scalex = getscalex(modifier);
            int scaley = getscaley(modifier);
            // Once either factor is non-zero, both axes go through scale, including an axis whose
            // factor is 0.
            if (scalex != 0 || scaley != 0)
            {
                for (i = 0; i < len; i++)
                {
                    point[i, 0] = scale((int)point[i, 0], scalex);
                    point[i, 1] = scale((int)point[i, 1], scaley);
                }
            }

            // continue moves straight to the next point from a case; the default case only leaves
            // the switch, which has the same effect.
            for (i = 0; i < len; i++)
                switch (modifier & 3)
                {
                    case 1:
                        int x = (int)point[i, 0];
                        point[i, 0] = -point[i, 1];
                        point[i, 1] = x;
                        continue;
                    case 2:
                        point[i, 0] = -point[i, 0];
                        point[i, 1] = -point[i, 1];
                        continue;
                    case 3:
                        x = (int)point[i, 0];
                        point[i, 0] = point[i, 1];
                        point[i, 1] = -x;
                        continue;
                    default:
                        break;
                }
            // The screencoef factor is applied here because Polygon passes the points on
            // unchanged. The values pass through float, so they keep only float precision.
            for (i = 0; i < len; i++)
            {
                point[i, 0] = (decimal)((float)point[i, 0] * draw2d.screencoef.x);
                point[i, 1] = (decimal)((float)point[i, 1] * draw2d.screencoef.y);
            }
            Polygon(point, len);
        }

        /// <summary>
        /// Runs the same steps as Polygon_ on the caller's array (scale, turn, screencoef) and then
        /// draws a closed outline through Polylines instead of handing the array to addpolygon.
        /// </summary>
        void Polylines_(int modifier, decimal[,] point, int len)
        {
            int i;
            int scalex = getscalex(modifier);
            int scaley = getscaley(modifier);
            if (scalex != 0 || scaley != 0)
            {
                for (i = 0; i < len; i++)
                {
                    point[i, 0] = scale((int)point[i, 0], scalex);
                    point[i, 1] = scale((int)point[i, 1], scaley);
                }
            }

            for (i = 0; i < len; i++)
                switch (modifier & 3)
                {
                    case 1:
                        int x = (int)point[i, 0];
                        point[i, 0] = -point[i, 1];
                        point[i, 1] = x;
                        continue;
                    case 2:
                        point[i, 0] = -point[i, 0];
                        point[i, 1] = -point[i, 1];
                        continue;
                    case 3:
                        x = (int)point[i, 0];
                        point[i, 0] = point[i, 1];
                        point[i, 1] = -x;
                        continue;
                    default:
                        break;
                }
            for (i = 0; i < len; i++)
            {
                point[i, 0] = (decimal)((float)point[i, 0] * draw2d.screencoef.x);
                point[i, 1] = (decimal)((float)point[i, 1] * draw2d.screencoef.y);
            }
            Polylines(point, len);
        }
        /// <summary>
        /// Scales and turns the rectangle for the modifier, writes the sorted result back into the
        /// caller's lpRect, and draws or measures it through DrawText, returning that method's
        /// result.
        /// </summary>
        public int DrawText_(int modifier, String lp, int nCount, ref Rect lpRect, uint format)
        {

            // An empty string returns 0 here, before lpRect is read or replaced.
            if (lp.Length == 0) return 0;

            int scalex = getscalex(modifier);
            int scaley = getscaley(modifier);
            int left = lpRect.left;
            int top = lpRect.top;
            int right = lpRect.right;
            int bottom = lpRect.bottom;
            if (scalex != 0) { left = scale(left, scalex); }
            if (scaley != 0) { top = scale(top, scaley); }
            if (scalex != 0) { right = scale(right, scalex); }
            if (scaley != 0) { bottom = scale(bottom, scaley); }

            switch (modifier & 3)
            {
                case 1:
                    int i = left;
                    left = -top;
                    top = i;
                    int ii = right;
                    right = -bottom;
                    bottom = ii;
                    break;
                case 2:
                    left = -left;
                    top = -top;
                    right = -right;
                    bottom = -bottom;
                    break;
                case 3:
                    i = left;
                    left = top;
                    top = -i;
                    ii = right;
                    right = bottom;
                    bottom = -ii;
                    break;
                default:
                    break;
            }
            // A turn or a negative scale can put left beyond right or top beyond bottom, so the
            // edges are sorted again. For example (0, 0, 10, 20) with turn 2 becomes (-10, -20, 0,
            // 0) after sorting, not (0, 0, -10, -20).
            lpRect = new Rect(Math.Min(left, right), Math.Min(top, bottom), Math.Max(left, right), Math.Max(top, bottom));
            return DrawText(lp, nCount, ref lpRect, format);
        }
        /// <summary>
        /// Draws a string anchored at one point. The point is transformed like a rectangle whose
        /// four edges are x and y, and format 0 is passed, so the text is always drawn and never
        /// measured.
        /// </summary>
        public int TextOut_(int modifier, int x, int y, String lp, int nCount)
        {


            if (lp.Length == 0) return 0;

            int scalex = getscalex(modifier);
            int scaley = getscaley(modifier);
            int left = x;
            int top = y;
            int right = x;
            int bottom = y;
            if (scalex != 0) { left = scale(left, scalex); }
            if (scaley != 0) { top = scale(top, scaley); }
            if (scalex != 0) { right = scale(right, scalex); }
            if (scaley != 0) { bottom = scale(bottom, scaley); }
            Rect r;
            switch (modifier & 3)
            {
                case 1:
                    int i = left;
                    left = -top;
                    top = i;
                    int ii = right;
                    right = -bottom;
                    bottom = ii;
                    break;
                case 2:
                    left = -left;
                    top = -top;
                    right = -right;
                    bottom = -bottom;
                    break;
                case 3:
                    i = left;
                    left = top;
                    top = -i;
                    ii = right;
                    right = bottom;
                    bottom = -ii;
                    break;
                default:
                    break;
            }
            // The rectangle is empty: with turn 1, no scaling and the point (10, 5), left and
            // right both become -5 and top and bottom both become 10.
            r = new Rect(Math.Min(left, right), Math.Min(top, bottom), Math.Max(left, right), Math.Max(top, bottom));
            return DrawText(lp, nCount, ref r, 0);
        }

        /// <summary>
        /// Draws or measures text in lpRect, adding 90 degrees for turn 1 and 270 for turn 3; turn
        /// 2 adds no angle. Unlike DrawRText_, it neither scales nor turns lpRect, which it takes
        /// as already transformed model units. Always returns 0.
        /// </summary>
        public int DrawRText(int modifier, String lp, int nCount, ref Rect lpRect, uint format)
        {


            float angle = 0;
            switch (modifier & 3)
            {
                case 1:
                    angle = 90; // extra angle of text
                    break;
                case 2:
                    break;
                case 3:
                    angle = 270; // extra angle of text
                    break;
                default:
                    break;
            }
            float left = lpRect.left * draw2d.screencoef.x;
            float top = lpRect.top * draw2d.screencoef.y;
            float right = lpRect.right * draw2d.screencoef.x;
            float bottom = lpRect.bottom * draw2d.screencoef.y;
            // When bit 1024 of format is clear, the text is added at screen coordinates. When it
            // is set, nothing is drawn and measureText works on lpRect instead.
            if ((format & 1024u) == 0)
            {

                curd2d.addText(lp, left,
                top,
                right,
                bottom,
                Color32fromint(drawtextcolor), fontsize, format, angle);
            }
            else
            {
                // measureText receives lpRect in model units, not the screencoef-multiplied
                // values, and can write into it through ref.
                curd2d.measureText(lp, ref lpRect, fontsize, format, angle);
            }
            return 0;
        }
        /// <summary>
        /// Makes the same draw-or-measure choice as DrawRText, with no extra angle; DrawText_ and
        /// TextOut_ end here. Always returns 0.
        /// </summary>
        public int DrawText(String lp, int nCount, ref Rect lpRect, uint format)
        {
            float left = lpRect.left * draw2d.screencoef.x;
            float top = lpRect.top * draw2d.screencoef.y;
            float right = lpRect.right * draw2d.screencoef.x;
            float bottom = lpRect.bottom * draw2d.screencoef.y;
            if ((format & 1024u) == 0)
            {
                curd2d.addText(lp, left,
                top,
                right,
                bottom,
                Color32fromint(drawtextcolor), fontsize, format, 0f);
            }
            else
            {
                curd2d.measureText(lp, ref lpRect, fontsize, format, 0f);
            }
            return 0;
        }

        void RoundRect(int x1, int y1, int x2, int y2, int dx, int dy)
        {
        }
        public void SetBkMode(int o)
        {
        }
        /// <summary>
        /// Only stores the colour; DrawText and DrawRText convert it with Color32fromint each time
        /// they add text.
        /// </summary>
        public void SetTextColor(uint c)
        {
            this.drawtextcolor = c;

        }
        /// <summary>
        /// Scales, turns and sorts the rectangle like DrawText_, then passes it with the modifier
        /// to DrawRText, which adds the matching text angle.
        /// </summary>
        public int DrawRText_(int modifier, String lp, int nCount, Rect lpRect, uint format)
        {


            int scalex = getscalex(modifier);
            int scaley = getscaley(modifier);
            int x1, y1, x2, y2;
            x1 = lpRect.left;
            y1 = lpRect.top;

            x2 = lpRect.right;
            y2 = lpRect.bottom;

            if (scalex != 0) { x1 = scale(x1, scalex); }
            if (scaley != 0) { y1 = scale(y1, scaley); }
            if (scalex != 0) { x2 = scale(x2, scalex); }
            if (scaley != 0) { y2 = scale(y2, scaley); }

            switch (modifier & 3)
            {
                case 1:
                    int i = x1;
                    x1 = -y1;
                    y1 = i;
                    int ii = x2;
                    x2 = -y2;
                    y2 = ii;

                    break;
                case 2:
                    x1 = -x1;
                    y1 = -y1;
                    x2 = -x2;
                    y2 = -y2;

                    break;
                case 3:
                    i = x1;
                    x1 = y1;
                    y1 = -i;
                    ii = x2;
                    x2 = y2;
                    y2 = -ii;
                    break;
                default:
                    break;
            }
            int left, top, right, bottom;
            left = Math.Min(x1, x2);
            top = Math.Min(y1, y2);
            right = Math.Max(x1, x2);
            bottom = Math.Max(y1, y2);
            // lpRect is a value parameter, so neither this new rectangle nor anything measureText
            // writes into it reaches the caller, unlike in DrawText_.
            lpRect = new Rect(left, top, right, bottom);
            return DrawRText(modifier, lp, nCount, ref lpRect, format);
        }
        /// <summary>
        /// Stores the arc direction, inverting it when the modifier mirrors exactly one axis.
        /// </summary>
        void SetArcDirection_(int modifier, int b)
        {
            int scalex = getscalex(modifier);
            int scaley = getscaley(modifier);

            // A negative factor on exactly one axis gives a mirror image, which reverses the sense
            // of travel round an arc; both negative keeps it, and a factor of 0 counts as
            // non-negative. When flipped, 1 becomes 0 and every other value becomes 1.
            if (scalex < 0 && scaley >= 0 || scalex >= 0 && scaley < 0)
                if (b == 1) b = 0; else b = 1;
            setarcdirection(b);
        }
        void setarcdirection(int b)
        {
            arcdirection = (uint)b;
        }
        /// <summary>
        /// Scales the corners (x1, y1), (x2, y2) and the points (x3, y3), (x4, y4), derives six
        /// more points from them, turns all ten by the quarter-turn and hands them to Arc.
        /// </summary>
        void ArcTransformed(int modifier, int x1, int y1, int x2, int y2, int x3, int y3, int x4, int y4)
        {

            int scalex = getscalex(modifier);
            int scaley = getscaley(modifier);
            if (scalex != 0) x1 = scale(x1, scalex);
            if (scaley != 0) y1 = scale(y1, scaley);
            if (scalex != 0) x2 = scale(x2, scalex);
            if (scaley != 0) y2 = scale(y2, scaley);
            if (scalex != 0) x3 = scale(x3, scalex);
            if (scaley != 0) y3 = scale(y3, scaley);
            if (scalex != 0) x4 = scale(x4, scalex);
            if (scaley != 0) y4 = scale(y4, scaley);

            // A to F are built from the scaled but not yet turned values: A and B take the two x
            // edges at height y3, C and D at y2, and E and F at y1. The next two switches turn
            // them by the same rule, so E and D always equal the turned first and second corners.
            // x4 and y4 play no part in them.
            int xA = x1;
            int yA = y3;

            int xB = x2;
            int yB = y3;

            int xC = x1;
            int yC = y2;

            int xD = x2;
            int yD = y2;

            int xE = x1;
            int yE = y1;

            int xF = x2;
            int yF = y1;

            switch (modifier & 3)
            {
                case 1:
                    int i = x1;
                    x1 = -y1;
                    y1 = i;
                    int ii = x2;
                    x2 = -y2;
                    y2 = ii;
                    int ia = x3;
                    x3 = -y3;
                    y3 = ia;
                    int ib = x4;
                    x4 = -y4;
                    y4 = ib;

                    break;
                case 2:
                    x1 = -x1;
                    y1 = -y1;
                    x2 = -x2;
                    y2 = -y2;
                    x3 = -x3;
                    y3 = -y3;
                    x4 = -x4;
                    y4 = -y4;

                    break;
                case 3:
                    i = x1;
                    x1 = y1;
                    y1 = -i;
                    ii = x2;
                    x2 = y2;
                    y2 = -ii;
                    ia = x3;
                    x3 = y3;
                    y3 = -ia;
                    ib = x4;
                    x4 = y4;
                    y4 = -ib;


                    break;
                default:
                    break;
            }

            // Same quarter-turn rule as the switch above, applied to A to D; the following switch
            // does E and F.
            switch (modifier & 3)
            {
                case 1:
                    int i = xA;
                    xA = -yA;
                    yA = i;
                    int ii = xB;
                    xB = -yB;
                    yB = ii;
                    int ia = xC;
                    xC = -yC;
                    yC = ia;
                    int ib = xD;
                    xD = -yD;
                    yD = ib;

                    break;
                case 2:
                    xA = -xA;
                    yA = -yA;
                    xB = -xB;
                    yB = -yB;
                    xC = -xC;
                    yC = -yC;
                    xD = -xD;
                    yD = -yD;

                    break;
                case 3:
                    i = xA;
                    xA = yA;
                    yA = -i;
                    ii = xB;
                    xB = yB;
                    yB = -ii;
                    ia = xC;
                    xC = yC;
                    yC = -ia;
                    ib = xD;
                    xD = yD;
                    yD = -ib;


                    break;
                default:
                    break;
            }
            switch (modifier & 3)
            {
                case 1:
                    int i = xE;
                    xE = -yE;
                    yE = i;
                    int ii = xF;
                    xF = -yF;
                    yF = ii;
                    break;

                case 2:
                    xE = -xE;
                    yE = -yE;
                    xF = -xF;
                    yF = -yF;
                    break;
                case 3:
                    i = xE;
                    xE = yE;
                    yE = -i;
                    ii = xF;
                    xF = yF;
                    yF = -ii;
                    break;
                default:
                    break;
            }
            // The modifier goes on unchanged as the last argument, and Arc passes it to addArc.
            Arc(x1, y1, x2, y2, x3, y3, x4, y4, xA, yA, xB, yB, xC, yC, xD, yD, xE, yE, xF, yF, modifier);
        }

        /// <summary>
        /// Multiplies all ten points by screencoef and adds one arc in the pen colour.
        /// </summary>
        void Arc(int x1, int y1, int x2, int y2, int x3, int y3, int x4, int y4, int xA, int yA, int xB, int yB, int xC, int yC, int xD, int yD, int xE, int yE, int xF, int yF, int modifier)
        {
            curd2d.addArc(x1 * draw2d.screencoef.x, y1 * draw2d.screencoef.y, x2 * draw2d.screencoef.x, y2 * draw2d.screencoef.y, x3 * draw2d.screencoef.x, y3 * draw2d.screencoef.y, x4 * draw2d.screencoef.x, y4 * draw2d.screencoef.y,
            xA * draw2d.screencoef.x, yA * draw2d.screencoef.y, xB * draw2d.screencoef.x, yB * draw2d.screencoef.y,
            xC * draw2d.screencoef.x, yC * draw2d.screencoef.y, xD * draw2d.screencoef.x, yD * draw2d.screencoef.y,
            xE * draw2d.screencoef.x, yE * draw2d.screencoef.y, xF * draw2d.screencoef.x, yF * draw2d.screencoef.y,
            Color32fromint(drawpencolor), defaultthickness, modifier);
        }
        /// <summary>
        /// Applies the modifier's scaling and quarter-turn to a rectangle's two corners through the
        /// ref arguments; an axis with factor 0 is left unscaled. The corners are not sorted
        /// afterwards: turn 2 makes (0, 0, 10, 20) into (0, 0, -10, -20).
        /// </summary>
        void rotaterect_(int modifier, ref int x1, ref int y1, ref int x2, ref int y2)
        {
            int scalex = getscalex(modifier);
            int scaley = getscaley(modifier);
            if (scalex != 0) x1 = scale(x1, scalex);
            if (scaley != 0) y1 = scale(y1, scaley);
            if (scalex != 0) x2 = scale(x2, scalex);
            if (scaley != 0) y2 = scale(y2, scaley);
            int i;
            int ii;
            switch (modifier & 3)
            {
                case 1:
                    i = x1;
                    x1 = -y1;
                    y1 = i;
                    ii = x2;
                    x2 = -y2;
                    y2 = ii;
                    break;
                case 2:
                    x1 = -x1;
                    y1 = -y1;
                    x2 = -x2;
                    y2 = -y2;
                    break;
                case 3:
                    i = x1;
                    x1 = y1;
                    y1 = -i;
                    ii = x2;
                    x2 = y2;
                    y2 = -ii;
                    break;
                default:
                    break;
            }
        }
        public bool InitializeLists()
        {
            return true;
        }
        /// <summary>
        /// Finds the first connection point, in object order and then connection order, that lies
        /// within deltatestptconnexion of (xp, yp) in zoomed coordinates. On a hit, num and
        /// connexion hold the object and connection index, and xc and yc the point in model units.
        /// On a miss, xc and yc are set to the test point itself and false is returned. technology
        /// holds the type of the last connection examined, or stays as passed if no object has a
        /// connection.
        /// </summary>
        public bool GetPtConnexion(int xp, int yp, ref uint num, ref uint connexion, double zoomlevel, ref int xc, ref int yc, ref int technology)
        {
            int count = GetObjectNumber();
            for (int i = 0; i < count; i++)
            {
                int x = 0;
                int y = 0;
                int modifier = 0;
                uint cx = 0;
                uint cy = 0;
                uint xsize = 0, ysize = 0;
                int xpos;
                int ypos;
                int scalex;
                int scaley;
                GetObjectSize(i, ref cx, ref cy);
                GetObjectPos(i, ref x, ref y, ref modifier);

                scalex = getscalex(modifier);
                scaley = getscaley(modifier);


                // Stored positions are multiplied by the grid step in all three hit tests. The
                // factor must match in each, or clicks and drag selection stop agreeing with each
                // other.
                x = x * ASIGRIDX;
                y = y * ASIGRIDY;
                // xpos and ypos keep the position in model units for the xc, yc result; x and y
                // are then zoomed for the hit test.
                xpos = x; ypos = y;

                x = (int)(x * zoomlevel);
                y = (int)(y * zoomlevel);

                int[] nbconnexion = new int[] { 0 };

                // The connection count arrives in nbconnexion[0] and the offsets and types in the
                // fields connexionx, connexiony and connexiontype; they are read in the loop
                // below, before the next object's call.
                asiobjs[i].getconnexion___(ref nbconnexion, ref connexiontype, ref connexionx, ref connexiony);
                // xsize and ysize are the zoomed size for the screen-space test, while cx and cy
                // are reduced to whole grid steps for the model-space result. With a grid step of
                // 10 and a height of 25, cy becomes 2 and the turned offsets below use 20, not 25.
                xsize = (uint)(cx * zoomlevel);
                ysize = (uint)(cy * zoomlevel);
                cy = cy / ASIGRIDY;
                cx = cx / ASIGRIDX;



                for (int j = 0; j < nbconnexion[0]; j++)
                {
                    // xc, yc and technology are written for every connection tried, before its
                    // test.
                    xc = (int)connexionx[j];
                    yc = (int)connexiony[j];
                    technology = connexiontype[j];
                    int xconnexion;
                    int yconnexion;
                    xconnexion = (int)((double)connexionx[j] * zoomlevel);
                    yconnexion = (int)((double)connexiony[j] * zoomlevel);
                    int x1 = 0;
                    int y1 = 0;
                    // A negative scale mirrors the offset in both spaces before the turn is
                    // applied.
                    if (scalex < 0) { xc = -xc; xconnexion = -xconnexion; };
                    if (scaley < 0) { yc = -yc; yconnexion = -yconnexion; };
                    // Each turn places the offset inside the object's turned box. Turn 1 puts the
                    // y offset, measured back from the height, on the x axis and the x offset on
                    // the y axis. Turn 2 measures both back from the far corner. Turn 3 measures x
                    // back from the width and puts it on the y axis. For example, at zoom 1 with
                    // ysize 40, origin (100, 200) and offset (5, 10), turn 1 gives the test point
                    // (130, 205).
                    switch (modifier & 3)
                    {

                        case 0:
                            x1 = x + xconnexion;
                            y1 = y + yconnexion;
                            xc = xpos + xc;
                            yc = ypos + yc;
                            break;
                        case 1:
                            x1 = (int)(x + ysize - yconnexion);
                            y1 = (int)(y + xconnexion);
                            int ixc = xc;
                            xc = xpos + (int)(cy * ASIGRIDY - yc);
                            yc = ypos + ixc;
                            break;
                        case 2:
                            x1 = (int)(x + xsize - xconnexion);
                            y1 = (int)(y + ysize - yconnexion);
                            xc = xpos + (int)(cx * ASIGRIDX - xc);
                            yc = ypos + (int)(cy * ASIGRIDY - yc);
                            break;
                        case 3:
                            x1 = (int)(x + yconnexion);
                            y1 = (int)(y + xsize - xconnexion);
                            ixc = xc;
                            xc = xpos + yc;
                            yc = ypos + (int)(cx * ASIGRIDX - ixc);
                            break;
                        default:
                            break;
                    }

                    // The test area is a square reaching deltatestptconnexion on each side of the
                    // point, edges included.
                    if ((xp >= x1 - deltatestptconnexion) && (yp >= y1 - deltatestptconnexion) && (xp <= x1 + deltatestptconnexion) && (yp <= y1 + deltatestptconnexion))
                    {
                        num = (uint)i;
                        connexion = (uint)j;
                        return true;
                    }
                }
            }
            // No connection matched, so xc and yc fall back to the test point, which is in zoomed
            // coordinates rather than the model units a hit returns.
            xc = xp;
            yc = yp;
            return false;
        }

        /// <summary>
        /// Finds an object whose box, padded by 2 on each side, contains (xp, yp) in zoomed
        /// coordinates, searching from the highest index down. With num -1 the first hit wins. With
        /// any other num, hits are passed over until object num itself is hit, and the next hit
        /// below it is returned, which lets a caller step through objects under one point. A
        /// non-zero iOnSizer also asks which corner band, if any, holds the point.
        /// </summary>
        bool GetPtObject(int xp, int yp, ref int num, double zoomlevel, ref int iOnSizer)
        {
            bool skipping = true;
            if (num == -1)
                skipping = false;
            int count = GetObjectNumber();
            Vector2 resizeindex = new Vector2(0f, 0f);
            for (int index = count - 1; index >= 0; --index)
            {
                int x = 0;
                int y = 0;
                int modifier = 0;
                uint cx = 0;
                uint cy = 0;

                int scalex;
                int scaley;
                GetObjectSize(index, ref cx, ref cy);
                GetObjectPos(index, ref x, ref y, ref modifier);
                // An object of zero size still gets a 20 by 20 box. Its anchor moves back before
                // the grid step multiplication, so the shift is one stored step, not one
                // unit.
                if (cx == 0)
                {
                    --x;
                    cx = 20;
                }
                if (cy == 0)
                {
                    --y;
                    cy = 20;
                }
                scalex = getscalex(modifier);
                scaley = getscaley(modifier);
                x *= ASIGRIDX;
                y *= ASIGRIDY;
                // A negative scale makes the object extend the other way from its anchor. So the
                // anchor moves by the unturned width along the axis that width lies on after the
                // turn, and the next block does the same with the height.
                if (scalex < 0)
                    switch (modifier & 3)
                    {
                        case 0:
                            x -= (int)cx;
                            break;
                        case 1:
                            y -= (int)cx;
                            break;
                        case 2:
                            x += (int)cx;
                            break;
                        case 3:
                            y += (int)cx;
                            break;
                        default:
                            break;
                    }
                if (scaley < 0)
                    switch (modifier & 3)
                    {
                        case 0:
                            y -= (int)cy;
                            break;
                        case 1:
                            x += (int)cy;
                            break;
                        case 2:
                            y += (int)cy;
                            break;
                        case 3:
                            x -= (int)cy;

                            break;
                        default:
                            break;
                    }
                // Turns 1 and 3 swap width and height so the box matches the turned object; turn 2
                // keeps them.
                switch (modifier & 3)
                {
                    case 1:
                        uint swap = cx;
                        cx = cy;
                        cy = swap;
                        break;
                    case 3:
                        uint swap2 = cx;
                        cx = cy;
                        cy = swap2;
                        break;
                }
                x = (int)(x * zoomlevel);
                y = (int)(y * zoomlevel);
                x += (int)(resizeindex.x);
                y += (int)(resizeindex.y);

                cx = (uint)(cx * zoomlevel);
                cy = (uint)(cy * zoomlevel);
                int ofimagetopx = x;
                int ofimagebottomx = x + (int)cx;
                int ofimagetopy = y;
                int ofimagebottomy = y + (int)cy;
                bool swappedx = false;
                bool swappedy = false;
                if (ofimagetopx > ofimagebottomx)
                {
                    int tmp = ofimagetopx;
                    ofimagetopx = ofimagebottomx;
                    ofimagebottomx = tmp;
                    swappedx = true;
                }
                if (ofimagetopy > ofimagebottomy)
                {
                    int tmp = ofimagetopy;
                    ofimagetopy = ofimagebottomy;
                    ofimagebottomy = tmp;
                    swappedy = true;
                }
                // The 2-unit margin is added after zooming, so it stays the same at every zoom
                // level.
                ofimagetopx -= 2;
                ofimagebottomx += 2;
                ofimagetopy -= 2;
                ofimagebottomy += 2;

                if (xp >= ofimagetopx && yp >= ofimagetopy && xp <= ofimagebottomx && yp <= ofimagebottomy)
                {
                    // While skipping is set, hits above the current num are ignored; the hit on
                    // num itself only arms the search.
                    if (skipping && num == index)
                        skipping = false;
                    else if (!skipping)
                    {
                        // num takes the hit index unless it was 0 on entry.
                        if (num != 0)
                            num = index;
                        // With a non-zero iOnSizer the box is shrunk by 20 on each side. If the
                        // point lies outside that inner box both across and down, it is in a
                        // corner band and iOnSizer becomes the corner number; otherwise it becomes
                        // -1. With 0 on entry no test is made and 0 is kept, the same value as
                        // corner 0.
                        if (iOnSizer != 0)
                        {
                            ofimagetopx += 20;
                            ofimagebottomx -= 20;
                            ofimagetopy += 20;
                            ofimagebottomy -= 20;
                            // For a padded box from (98, 48) to (202, 152), the inner box runs
                            // from (118, 68) to (182, 132). A point at (100, 150) is left of 118
                            // and below 132, so it is in a corner band.
                            if ((xp < ofimagetopx || xp >= ofimagebottomx) && (yp <= ofimagetopy || yp >= ofimagebottomy))
                            {
                                // Corner 0 has the smaller x and y, 1 the larger x and smaller y,
                                // 2 both larger, 3 the smaller x and larger y. The point (100,
                                // 150) is at or left of 118 and beyond 68, giving 3.
                                if (xp <= ofimagetopx)
                                {
                                    if (yp <= ofimagetopy)
                                        iOnSizer = 0;
                                    else
                                        iOnSizer = 3;
                                }
                                else
                                {
                                    if (yp <= ofimagetopy)
                                        iOnSizer = 1;
                                    else
                                        iOnSizer = 2;
                                }
                                // If the box edges were exchanged above, the number is mapped
                                // back: x alone swaps 0 with 1 and 2 with 3, y alone swaps 0 with
                                // 3 and 1 with 2, and both swap each corner with its opposite.
                                if (swappedx)
                                {
                                    if (swappedy)
                                    {
                                        switch (iOnSizer)
                                        {
                                            case 0:
                                                iOnSizer = 2;
                                                break;
                                            case 1:
                                                iOnSizer = 3;
                                                break;
                                            case 2:
                                                iOnSizer = 0;
                                                break;
                                            case 3:
                                                iOnSizer = 1;
                                                break;
                                        }
                                    }
                                    else
                                    {
                                        switch (iOnSizer)
                                        {
                                            case 0:
                                                iOnSizer = 1;
                                                break;
                                            case 1:
                                                iOnSizer = 0;
                                                break;
                                            case 2:
                                                iOnSizer = 3;
                                                break;
                                            case 3:
                                                iOnSizer = 2;
                                                break;
                                        }
                                    }
                                }
                                else if (swappedy)
                                {
                                    switch (iOnSizer)
                                    {
                                        case 0:
                                            iOnSizer = 3;
                                            break;
                                        case 1:
                                            iOnSizer = 2;
                                            break;
                                        case 2:
                                            iOnSizer = 1;
                                            break;
                                        case 3:
                                            iOnSizer = 0;
                                            break;
                                    }
                                }
                            }
                            else
                                iOnSizer = -1;
                        }
                        return true;
                    }
                }

            }
            // Nothing was hit, or object num was never found under the point; num is left as it
            // was.
            return false;
        }
        /// <summary>
        /// Selects every object whose zoomed box intersects rect, passing selectgroup on to
        /// SelectThisObject. The box is found as in GetPtObject, with the same mirror shifts and
        /// width-height swap, but without the 20-unit default for empty sizes or the 2-unit margin.
        /// Returns true whether or not anything was selected.
        /// </summary>
        bool SelectObjects(Rect rect, double zoomlevel, bool selectgroup = true)
        {
            int count = GetObjectNumber();
            for (int i = 0; i < count; i++)
            {
                int x = 0;
                int y = 0;
                int modifier = 0;
                uint cx = 0;
                uint cy = 0;
                GetObjectSize(i, ref cx, ref cy);
                GetObjectPos(i, ref x, ref y, ref modifier);
                int scalex = getscalex(modifier);
                int scaley = getscaley(modifier);
                x = x * ASIGRIDX;
                y = y * ASIGRIDY;
                if (scalex < 0)
                    switch (modifier & 3)
                    {
                        case 0:
                            x -= (int)cx;
                            break;
                        case 1:
                            y -= (int)cx;
                            break;
                        case 2:
                            x += (int)cx;
                            break;
                        case 3:
                            y += (int)cx;
                            break;
                        default:
                            break;
                    }
                if (scaley < 0)
                    switch (modifier & 3)
                    {
                        case 0:
                            y -= (int)cy;
                            break;
                        case 1:
                            x += (int)cy;
                            break;
                        case 2:
                            y += (int)cy;
                            break;
                        case 3:
                            x -= (int)cy;
                            break;
                        default:
                            break;
                    }
                switch (modifier & 3)
                {
                    case 1:
                        uint num = cx;
                        cx = cy;
                        cy = num;
                        break;
                    case 3:
                        uint num2 = cx;
                        cx = cy;
                        cy = num2;
                        break;
                }
                x = (int)(x * zoomlevel);
                y = (int)(y * zoomlevel);
                cx = (uint)(cx * zoomlevel);
                // A box is at least 1 wide and 1 high after zooming, so an object of zero size, or
                // one zoomed below one unit, can still be caught.
                cx = Math.Max(1, cx);
                cy = (uint)(cy * zoomlevel);
                cy = Math.Max(1, cy);
                // rect may be given with its corners in either order, so its edges are sorted.
                // From the second object on, they are already in order and these swaps do nothing.
                if (rect.right < rect.left)
                {
                    int num3 = rect.right;
                    rect.right = rect.left;
                    rect.left = num3;
                }
                if (rect.bottom < rect.top)
                {
                    int num3 = rect.bottom;
                    rect.bottom = rect.top;
                    rect.top = num3;
                }
                Rect from = new Rect(x, y, (x + (int)cx), (y + (int)cy));
                Rect to = new Rect(0, 0, 0, 0);
                if (from.right < from.left)
                {
                    int num3 = from.right;
                    from.right = from.left;
                    from.left = num3;
                }
                if (from.bottom < from.top)
                {
                    int num3 = from.bottom;
                    from.bottom = from.top;
                    from.top = num3;
                }
                // Only the returned flag decides selection; the rectangle left in to is not used.
                if (asiobj.IntersectRect(ref to, ref rect, ref from))
                    SelectThisObject((uint)i, 1, selectgroup);
            }
            return true;
        }
    }
}
