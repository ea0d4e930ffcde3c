/*
 * Stores default units for two technologies in PlayerPrefs, measures the extent of the placed
 * objects, and declares the types the asi class shares: an integer Rect, a packed pen or brush
 * record, matrix records, element kind ids and asiobj, the base class for placed objects. asiobj's
 * virtual hooks do nothing by default, so a subclass overrides only what it needs. Its plain
 * methods forward drawing calls, symbol access and pipe messages to the owning asi held in gasi.
 * The geometry code reads grid positions from GetObjectPos and scales them by ASIGRIDX and
 * ASIGRIDY. It takes the low two bits of orient as a count of quarter turns.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using UnityEngine;

namespace lorvenor
{
    public partial class asi
    {
        /// <summary>
        /// Stores the default unit for technology u. Only u = 1 and u = 3, the values of
        /// ASI_TECHNOLOGY_PNEU and ASI_TECHNOLOGY_HYDR, have a key; any other u is ignored with no
        /// error.
        /// </summary>
        public static void setdefunit___(int u, int unit)
        {
            if (u == 1)
            {
                PlayerPrefs.SetInt("defaultpneumaticunity", unit);
            }
            if (u == 3)
            {
                PlayerPrefs.SetInt("defaulthydraulicunity", unit);
            }
        }

        /// <summary>
        /// Every u other than 1 reads the hydraulic key, so u = 2 also returns the hydraulic
        /// setting. An unset key gives 1 for pneumatic and 0 for hydraulic.
        /// </summary>
        public static int getdefunit___(int u)
        {
            int result;
            if (u == 1)
            {
                result = PlayerPrefs.GetInt("defaultpneumaticunity", 1);
            }
            else
            {
                result = PlayerPrefs.GetInt("defaulthydraulicunity", 0);
            }
            return result;
        }

        /// <summary>
        /// Finds the far right and bottom edges over all objects, each edge being the object's
        /// origin plus its size. Both outputs are reset to 0 first, so the result is never negative
        /// and an empty drawing gives 0, 0.
        /// </summary>
        public void getmaxsize(ref int dxs, ref int dys)
        {

            int objectNumber = GetObjectNumber();
            dxs = 0;
            dys = 0;
            for (int i = 0; i < objectNumber; i++)
            {
                int posX = 0;
                int posY = 0;
                int orient = 0;
                GetObjectPos(i, ref posX, ref posY, ref orient);
                // GetObjectPos returns grid cells; scaling puts positions in the same units as the
                // sizes that GetObjectSize returns.
                posX *= ASIGRIDX;
                posY *= ASIGRIDY;
                uint sizeX = 0U;
                uint sizeY = 0U;
                GetObjectSize(i, ref sizeX, ref sizeY);
                int scalex = getscalex(orient);
                int scaley = getscaley(orient);
                // A negative x scale mirrors the object, so its area lies on the other side of the
                // anchor, and the anchor moves by sizeX along the axis that the rotation maps x
                // onto. Example: rotation 0, posX 40 and sizeX 30 give an origin of 10, so the far
                // edge is 10 + 30 = 40 rather than 70.
                if (scalex < 0)
                {
                    switch ((long)(orient & 3))
                    {
                        case 0L:
                            posX -= (int)sizeX;
                            break;
                        case 1L:
                            posY -= (int)sizeX;
                            break;
                        case 2L:
                            posX += (int)sizeX;
                            break;
                        case 3L:
                            posY += (int)sizeX;
                            break;
                        default:
                            break;
                    }
                }
                // The same shift for a vertical mirror, using sizeY: at 90 degrees x moves
                // forward, at 270 degrees x moves back, and at 0 or 180 degrees y moves.
                if (scaley < 0)
                {
                    switch ((long)(orient & 3))
                    {
                        case 0L:
                            posY -= (int)sizeY;
                            break;
                        case 1L:
                            posX += (int)sizeY;
                            break;
                        case 2L:
                            posY += (int)sizeY;
                            break;
                        case 3L:
                            posX -= (int)sizeY;
                            break;
                        default:
                            break;
                    }
                }
                // At 90 and 270 degrees width and height are swapped before the far edge is taken;
                // at 0 and 180 degrees they are kept.
                long rotation = orient & 3;
                if (rotation == 1L || rotation == 3L)
                {
                    uint swap = sizeX;
                    sizeX = sizeY;
                    sizeY = swap;
                }
                // posX + sizeX mixes int and uint, so the sum is computed as a long and cast back
                // to int.
                dxs = Math.Max(dxs, (int)(posX + sizeX));
                dys = Math.Max(dys, (int)(posY + sizeY));
            }
        }


        /// <summary>
        /// Lowers dxs and dys to the smallest mirrored origin of any object. Unlike getmaxsize it
        /// does not reset the outputs, so the caller's values are the starting bound; with no
        /// objects they come back unchanged.
        /// </summary>
        public void getminsize(ref int dxs, ref int dys)
        {
            int objectNumber = GetObjectNumber();
            for (int i = 0; i < objectNumber; i++)
            {
                int posX = 0;
                int posY = 0;
                int orient = 0;
                GetObjectPos(i, ref posX, ref posY, ref orient);
                posX *= ASIGRIDX;
                posY *= ASIGRIDY;
                uint sizeX = 0U;
                uint sizeY = 0U;
                GetObjectSize(i, ref sizeX, ref sizeY);
                int scalex = getscalex(orient);
                int scaley = getscaley(orient);
                // These shifts match the ones in getmaxsize, so both methods agree on where each
                // mirrored object starts.
                if (scalex < 0)
                {
                    switch ((long)(orient & 3))
                    {
                        case 0L:
                            posX -= (int)sizeX;
                            break;
                        case 1L:
                            posY -= (int)sizeX;
                            break;
                        case 2L:
                            posX += (int)sizeX;
                            break;
                        case 3L:
                            posY += (int)sizeX;
                            break;
                        default:
                            break;
                    }
                }
                if (scaley < 0)
                {
                    switch ((long)(orient & 3))
                    {
                        case 0L:
                            posY -= (int)sizeY;
                            break;
                        case 1L:
                            posX += (int)sizeY;
                            break;
                        case 2L:
                            posY += (int)sizeY;
                            break;
                        case 3L:
                            posX -= (int)sizeY;
                            break;
                        default:
                            break;
                    }
                }
                // Only the origin counts for the lower bound; the object's size and the
                // width/height swap play no part.
                dxs = Math.Min(dxs, posX);
                dys = Math.Min(dys, posY);
            }
        }

        /// <summary>
        /// Integer rectangle passed by reference to the drawing and connection helpers. Its edges
        /// may arrive in either order; ismecconnexiontrue___ swaps them so that left &lt;= right
        /// and top &lt;= bottom before testing.
        /// </summary>
        public class Rect
        {
            public int left;
            public int top;
            public int right;
            public int bottom;

            /// <summary>
            /// Arguments are taken in the order left, top, right, bottom.
            /// </summary>
            public Rect(int v1, int v2, int v3, int v4)
            {
                left = v1;
                top = v2;
                right = v3;
                bottom = v4;
            }

            public Rect()
            {
                left = 0;
                right = 0;
                top = 0;
                bottom = 0;
            }
        }

        /// <summary>
        /// Pen or brush record: type is GDIPEN or GDIBRUSH, value holds the packed color, and style
        /// holds a PS_ line style. Sequential layout with 1-byte packing keeps the fields in
        /// declared order, without padding, when the record is marshaled.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class gdiobj
        {
            public const int GDIPEN = 1;
            public const int GDIBRUSH = 2;
            public int type;
            public uint value;
            public const uint PS_SOLID = 0U;
            public const uint PS_DASH = 1U;
            public const uint PS_DOT = 2U;
            public const int TRANSPARENT = 0;
            public uint style;

            /// <summary>
            /// Packs red into bits 16-23, green into bits 8-15 and blue into bits 0-7, then ORs the
            /// constant into the top byte; style stays 0, which equals PS_SOLID. Example: r 255, g
            /// 128, b 0 give 0xFF8000 in the low three bytes.
            /// </summary>
            public gdiobj(int t, Color32 c)
            {
                type = t;
                value = (uint)c.r << 16 | (uint)c.g << 8 | (uint)c.b | 4278190080U;
            }

            public gdiobj(int t, Color32 c, uint s)
            {
                type = t;
                value = (uint)c.r << 16 | (uint)c.g << 8 | (uint)c.b | 4278190080U;
                style = s;
            }

            /// <summary>
            /// Stores an already packed value as it is, which is how the stock objects in asiobj
            /// are built.
            /// </summary>
            public gdiobj(int t, uint v)
            {
                type = t;
                value = v;
            }

            public gdiobj(int t, uint v, uint s)
            {
                type = t;
                value = v;
                style = s;
            }

            /// <summary>
            /// These format flags are distinct bits, so they combine with OR. For example,
            /// DT_CENTER | DT_VCENTER | DT_SINGLELINE equals 1 + 4 + 32 = 37.
            /// </summary>
            public const uint DT_CENTER = 1U;
            public const uint DT_VCENTER = 4U;
            public const uint DT_SINGLELINE = 32U;
            public const uint DT_NOCLIP = 256U;
            public const uint DT_CALCRECT = 1024U;
            public const uint DT_RIGHT = 2U;

            /// <summary>
            /// Packs differently from the other color constructors: red goes into bits 24-31, green
            /// into 16-23, blue into 8-15 and a into the low byte, with no constant ORed in.
            /// </summary>
            public gdiobj(int t, Color32 c, byte a)
            {
                type = t;
                value = (uint)c.r << 24 | (uint)c.g << 16 | (uint)c.b << 8 | (uint)a;
            }

            public const uint AD_COUNTERCLOCKWISE = 1U;
            public const uint AD_CLOCKWISE = 0U;
        }

        /// <summary>
        /// Record holding a technology code, two end points and an int flag; it carries no logic of
        /// its own.
        /// </summary>
        public class asimatrixconnexion
        {
            public int technologie;
            public int x1;
            public int y1;
            public int x2;
            public int y2;
            public int pleasedestroy;
        }

        /// <summary>
        /// Matrix cell holding a technology code, a position, current values and stored future
        /// values. Each new item allocates futurevalues with MAXFUTUREVALUES entries, and
        /// nfuturevalues is kept as a separate counter.
        /// </summary>
        public class asimatrixitem
        {
            public int technologie;
            public int x;
            public int y;
            public double curvalue;
            public uint nfuturevalues;
            public int lastwrite;
            public double curvalue2;
            public uint lastaccess;
            public double[] futurevalues = new double[MAXFUTUREVALUES];
        }

        /// <summary>
        /// Static, so every asi instance shares one list; each entry pairs a symbol name with an
        /// int value.
        /// </summary>
        public static List<asisymbol> asisymbols = new List<asisymbol>();
        private static uint unic2_e = 0U;
        public static float YacFrequency = 5f;
        public static int MAXVLINKEDOBJECTS = 8;
        /// <summary>
        /// Electrical element kinds run from 0 to 21. The hydraulic kinds below also start at 0, so
        /// an id only has meaning together with its technology.
        /// </summary>
        public static uint ElementDcVoltage = 0U;
        public static uint ElementAcVoltage = 1U;
        public static uint ElementResistor = 2U;
        public static uint Y_EWIRE = 3U;
        public static uint Y_ECOIL = 4U;
        public static uint Y_ECONTACT = 5U;
        public static uint Y_EOUT = 6U;
        public static uint Y_EMISCELEC = 7U;
        public static uint Y_EMOT = 8U;
        public static uint Y_EVALDRV = 9U;
        public static uint ElementInput = 10U;
        public static uint Y_ECPT = 11U;
        public static uint Y_EVALDRVANA = 12U;
        public static uint Y_EDIODE = 13U;
        public static uint Y_ERCODEUSE = 14U;
        public static uint Y_ERCOMP4BITS = 15U;
        public static uint Y_ECON = 16U;
        public static uint Y_EDETECT = 17U;
        public static uint Y_EFLIPFLOP = 18U;
        public static uint Y_EHORLOGE = 19U;
        public static uint Y_ELOGIC = 20U;
        public static uint Y_ESENSOR = 21U;
        /// <summary>
        /// Hydraulic element kinds, private to asi, numbered 0 to 10.
        /// </summary>
        private static uint Y_HSOURCE = 0U;
        private static uint Y_HRESERVOIR = 1U;
        private static uint Y_HWIRE = 2U;
        private static uint Y_HRESISTOR = 3U;
        private static uint Y_HDACYLINDER = 4U;
        private static uint Y_HSOURCE2 = 5U;
        private static uint Y_HPRESSUREREDUCER = 6U;
        private static uint Y_CHECKVALVE = 7U;
        private static uint Y_MOTOR = 8U;
        private static uint Y_HREGUL = 9U;
        private static uint Y_HVANNE = 10U;
        public const uint TELERUPTEUR = 0U, TELECONTACT = 1U, TELEDETECTEUR = 2U;
        public const int CONNEXIONINT = 2;

        /// <summary>
        /// Base class for every placed object. Subclasses override the virtual ___ hooks, and the
        /// plain methods forward drawing and symbol access to gasi. gasi must be set before any of
        /// these methods runs, since none of them checks it for null.
        /// </summary>
        public class asiobj
        {
            // Property ids as sums: ASIOBJ+NPARAM+READONLY is the engine command (0x55667788),
            // ASIOBJ+TYPE+READONLY the model (0x50000000, as the other parts answer it),
            // AUTROIDU+POINTEURDE+ONLYREDRAW the redraw id (0x4FFFFFFF), and DLLVERSION+YENGINE the
            // detector's engine command, the sensor kind 0xC000001C: inityengine_e sizes it for
            // model 2 with three points, and a 0xC... kind still runs its own run___.
            public const int ASIOBJ = 0, READONLY = 0, NPARAM = 0x55667788, TYPE = 0x50000000;
            public const int LARGEUR = 0, HAUTEUR = 1, SELECT = 2, NBDYNAMICLABEL = 3, ROTATION = 4, POSX = 5, POSY = 6, REF = 7, DESI = 8, FOURNI = 9, SYMBOL = 1280;
            public const int AUTROIDU = 0x4FFFFFF0, POINTEURDE = 0xE, ONLYREDRAW = 1, ONLYVISUALISATION = 2, ONLYMODEL = 4, ONLYVALIDATEDATA = 8;
            public const int DLLVERSION = 0x1C, YENGINE = unchecked((int)0xC0000000);

            /// <summary>
            /// Starts with no engine reference (-1) and builds a separate set of stock pens and
            /// brushes for each object. The null pair uses 0, white uses all bits set, and black
            /// uses only the constant top byte that the color constructors also OR in.
            /// </summary>
            public asiobj()
            {
                yengineref = -1;
                NULL_BRUSH = new gdiobj(gdiobj.GDIBRUSH, 0U);
                WHITE_BRUSH = new gdiobj(gdiobj.GDIBRUSH, uint.MaxValue);
                BLACK_BRUSH = new gdiobj(gdiobj.GDIBRUSH, 4278190080U);
                NULL_PEN = new gdiobj(gdiobj.GDIPEN, 0U);
                BLACK_PEN = new gdiobj(gdiobj.GDIPEN, 4278190080U);
                WHITE_PEN = new gdiobj(gdiobj.GDIPEN, uint.MaxValue);
            }

            /// <summary>
            /// Builds a string from a C-style buffer, stopping at the first '\0'. The buffer must
            /// contain one, because reading past its last element throws IndexOutOfRangeException.
            /// A buffer that starts with '\0' gives an empty string.
            /// </summary>
            public static string tostr(char[] ca)
            {
                string text = "";
                int index = 0;
                while (ca[index] != '\0')
                {
                    text += ca[index++];
                }
                return text;
            }

            /// <summary>
            /// Returns gasi's xengine flag as 1 or 0 for callers that expect an int.
            /// </summary>
            public int isxengine___()
            {
                int result;
                if (!gasi.xengine)
                {
                    result = 0;
                }
                else
                {
                    result = 1;
                }
                return result;
            }

            /// <summary>
            /// Reads property paramnum of object num. It returns false only when num is not below
            /// the object count, and true otherwise. bValid is set only when getproperties___
            /// returns 1, so an object that keeps the base version, which returns 0, always yields
            /// bValid false.
            /// </summary>
            public bool getsonparameter(uint num, int paramnum, ref object pvalue, ref bool bValid)
            {
                int objectNumber = gasi.GetObjectNumber();
                if (num >= objectNumber)
                {
                    return false;
                }
                else
                {
                    bValid = (gasi.asiobjs[(int)num].getproperties___(paramnum, ref pvalue) == 1);
                    return true;
                }
            }

            /// <summary>
            /// Sends a 28-byte message over the fast pipe. Bytes 0-3 hold a fixed header word, 4-7
            /// the length 28, 8-11 the value 1, 12-15 an entry of unics_e, 16-19 the low 15 bits of
            /// property, and 20-27 val as a double. All fields use BitConverter's machine byte
            /// order. The method always returns 1.
            /// </summary>
            public int yfastevent___(asi gasi, int property, double val)
            {
                byte[] array = new byte[28];
                Array.Copy(BitConverter.GetBytes(286370578u), 0, array, 0, 4);
                Array.Copy(BitConverter.GetBytes(28u), 0, array, 4, 4);
                Array.Copy(BitConverter.GetBytes(1u), 0, array, 8, 4);
                // When bit 31 of property is set, bits 16-30 index unics_e directly; otherwise the
                // current eventobject is used. Example: property = unchecked((int)0x80030005)
                // picks unics_e[3] and sends 5. A negative int widens to a negative long, so the
                // bit test still works.
                if ((property & 2147483648L) != 0L)
                {
                    Array.Copy(BitConverter.GetBytes(gasi.unics_e[(int)((property & 2147418112L) >> 16)]), 0, array, 12, 4);
                }
                else
                {
                    Array.Copy(BitConverter.GetBytes(gasi.unics_e[gasi.eventobject]), 0, array, 12, 4);
                }
                Array.Copy(BitConverter.GetBytes((uint)(property & 32767L)), 0, array, 16, 4);
                Array.Copy(BitConverter.GetBytes(val), 0, array, 20, 8);
                gasi.writepipeclientfast_e(28u, array);
                return 1;
            }

            /// <summary>
            /// Uses the same 28-byte layout as yfastevent___, but takes the id from unics instead
            /// of unics_e and sends through writepipeclient.
            /// </summary>
            public int yfasteventh___(asi gasi, int property, double val)
            {
                byte[] array = new byte[28];
                Array.Copy(BitConverter.GetBytes(286370578u), 0, array, 0, 4);
                Array.Copy(BitConverter.GetBytes(28u), 0, array, 4, 4);
                Array.Copy(BitConverter.GetBytes(1u), 0, array, 8, 4);
                if ((property & 2147483648L) != 0L)
                {
                    Array.Copy(BitConverter.GetBytes(gasi.unics[(int)((property & 2147418112L) >> 16)]), 0, array, 12, 4);
                }
                else
                {
                    Array.Copy(BitConverter.GetBytes(gasi.unics[gasi.eventobject]), 0, array, 12, 4);
                }
                Array.Copy(BitConverter.GetBytes((uint)(property & 32767L)), 0, array, 16, 4);
                Array.Copy(BitConverter.GetBytes(val), 0, array, 20, 8);
                gasi.writepipeclient(28u, array);
                return 1;
            }

            /// <summary>
            /// Tests whether testrect, given relative to object num, touches a mechanical
            /// connection of any other object. testrect is first moved into drawing coordinates in
            /// place, so the caller's Rect is changed on return. On the first hit, _object receives
            /// that object's index and the method returns true; otherwise it returns false and
            /// leaves _object untouched.
            /// </summary>
            public bool ismecconnexiontrue___(ref Rect testrect, uint num, ref uint _object)
            {
                uint objectNumber = (uint)gasi.GetObjectNumber();
                int startx = 0;
                int  starty = 0;
                int  orient = 0;
                uint size_x = 0U;
                uint size_y = 0U;
                gasi.GetObjectPos((int)num, ref startx, ref starty, ref orient);
                gasi.GetObjectSize((int)num, ref size_x, ref size_y);
                gasi.rotaterect_(orient, ref testrect.left, ref testrect.top, ref testrect.right, ref testrect.bottom);
                // After rotation the edges are offset by the object's size: 90 degrees shifts x by
                // size_y, 180 degrees shifts x by size_x and y by size_y, and 270 degrees shifts y
                // by size_x.
                switch ((long)(orient & 3))
                {
                    case 0L:
                        break;
                    case 1L:
                        testrect.left += (int)size_y;
                        testrect.right += (int)size_y;
                        break;
                    case 2L:
                        testrect.left += (int)size_x;
                        testrect.right += (int)size_x;
                        testrect.bottom += (int)size_y;
                        testrect.top += (int)size_y;
                        break;
                    case 3L:
                        testrect.bottom += (int)size_x;
                        testrect.top += (int)size_x;
                        break;
                    default:
                        break;
                }
                // Positions arrive in grid cells, so they are scaled before being added to the
                // edges.
                startx *= ASIGRIDX;
                starty *= ASIGRIDY;
                testrect.left += startx;
                testrect.right += startx;
                testrect.bottom += starty;
                testrect.top += starty;
                // Rotation can leave edges reversed; normalizing them keeps the one-way
                // comparisons in IntersectRect valid.
                if (testrect.left > testrect.right)
                {
                    int swap = testrect.left;
                    testrect.left = testrect.right;
                    testrect.right = swap;
                }
                if (testrect.top > testrect.bottom)
                {
                    int swap = testrect.top;
                    testrect.top = testrect.bottom;
                    testrect.bottom = swap;
                }
                // Every object is tested but num itself, whose own connexions always overlap.
                for (uint i = 0U; i < objectNumber; i += 1U)
                {
                    if (i == num) continue;
                    // Holds up to 128 entries, each a Rect that an override of getmecconnexion___
                    // fills in.
                    Rect[] rects = Array.ConvertAll(new Rect[128], r => new Rect());
                    // Overrides must report at most 128 connections, the array length, because j
                    // indexes rects directly. The base getmecconnexion___ reports 0, so objects
                    // that keep it are skipped.
                    int nconnexion = 0;
                    gasi.asiobjs[(int)i].getmecconnexion___(ref nconnexion, ref rects);
                    // This reuses startx, starty and orient, because num's own values are no
                    // longer needed once testrect has been placed.
                    gasi.GetObjectPos((int)i, ref startx, ref starty, ref orient);
                    startx *= ASIGRIDX;
                    starty *= ASIGRIDY;
                    gasi.GetObjectSize((int)i, ref size_x, ref size_y);
                    // Each connection rectangle goes through the same rotation, size offset, grid
                    // offset and normalization as testrect, so both are compared in one coordinate
                    // space.
                    for (uint j = 0U; j < nconnexion; j += 1U)
                    {
                        Rect rect = new Rect();
                        gasi.rotaterect_(orient, ref rects[(int)j].left, ref rects[(int)j].top, ref rects[(int)j].right, ref rects[(int)j].bottom);
                        switch ((long)(orient & 3))
                        {
                            case 0L:
                                break;
                            case 1L:
                                rects[(int)j].left += (int)size_y;
                                rects[(int)j].right += (int)size_y;
                                break;
                            case 2L:
                                rects[(int)j].left += (int)size_x;
                                rects[(int)j].right += (int)size_x;
                                rects[(int)j].bottom += (int)size_y;
                                rects[(int)j].top += (int)size_y;
                                break;
                            case 3L:
                                rects[(int)j].bottom += (int)size_x;
                                rects[(int)j].top += (int)size_x;
                                break;
                            default:
                                break;
                        }
                        rects[(int)j].left += startx;
                        rects[(int)j].right += startx;
                        rects[(int)j].bottom += starty;
                        rects[(int)j].top += starty;
                        if (rects[(int)j].left > rects[(int)j].right)
                        {
                            int swap = rects[(int)j].left;
                            rects[(int)j].left = rects[(int)j].right;
                            rects[(int)j].right = swap;
                        }
                        if (rects[(int)j].top > rects[(int)j].bottom)
                        {
                            int swap = rects[(int)j].top;
                            rects[(int)j].top = rects[(int)j].bottom;
                            rects[(int)j].bottom = swap;
                        }
                        // The first overlap wins, and no later object or connection is examined.
                        if (IntersectRect(ref rect, ref testrect, ref rects[(int)j]))
                        {
                            _object = i;
                            return true;
                        }
                    }
                }
                return false;
            }

            /// <summary>
            /// Inclusive overlap test on normalized rectangles, where edges that only touch count
            /// as intersecting. Example: r1 (0, 0, 10, 10) and r2 (10, 5, 20, 15) share the line x
            /// = 10, so the result is true. The result depends only on r1 and r2.
            /// </summary>
            public static bool IntersectRect(ref Rect lprcDst, ref Rect r1, ref Rect r2)
            {
                return r2.left <= r1.right && r2.right >= r1.left && r2.top <= r1.bottom && r2.bottom >= r1.top;
            }

            /// <summary>
            /// Sets both ydynmodifrequired flags on gasi to 1 together.
            /// </summary>
            public void setydynmodified()
            {
                gasi.ydynmodifrequired = 1;
                gasi.ydynmodifrequired_e = 1;
            }

            /// <summary>
            /// Writes value under symbol unless the name is empty, meaning its first char is '\0';
            /// only then does it return false and write nothing.
            /// </summary>
            public bool quickvarwrite(char[] symbol, int value)
            {
                bool result;
                if (symbol[0] == '\0')
                {
                    result = false;
                }
                else
                {
                    asi.WriteASISymbol(symbol, value);
                    result = true;
                }
                return result;
            }

            /// <summary>
            /// A symbol that is not found is created with 0 and value is set to 0, so this method
            /// always returns true and a read never fails.
            /// </summary>
            public bool quickvarread(char[] symbol, ref int value)
            {
                bool found = false;
                uint position = 0U;
                value = asi.ReadASISymbol(symbol, ref found, ref position);
                bool result;
                if (found)
                {
                    result = true;
                }
                else
                {
                    asi.WriteASISymbol(symbol, 0);
                    value = 0;
                    result = true;
                }
                return result;
            }

            /// <summary>
            /// The ___ variants forward unchanged to the plain methods, so both names behave the
            /// same way.
            /// </summary>
            public bool quickvarread___(char[] symbol, ref int value)
            {
                return quickvarread(symbol, ref value);
            }

            public bool quickvarwrite___(char[] symbol, int value)
            {
                return quickvarwrite(symbol, value);
            }

            public bool getsonparameter___(uint num, int paramnum, ref object pvalue, ref bool bValid)
            {
                return getsonparameter(num, paramnum, ref pvalue, ref bValid);
            }

            public bool getisruning___()
            {
                return gasi.running;
            }

            public void SetArcDirection_(int modifier, int a)
            {
                gasi.SetArcDirection_(modifier, a);
            }

            public void rotaterect_(int modifier, ref int x1, ref int y1, ref int x2, ref int y2)
            {
                gasi.rotaterect_(modifier, ref x1, ref y1, ref x2, ref y2);
            }

            public void SetBkMode(int o)
            {
                gasi.SetBkMode(o);
            }

            public void SetTextColor(uint c)
            {
                gasi.SetTextColor(c);
            }

            public void Polygon_(int modifier, decimal[,] point, int len)
            {
                gasi.Polygon_(modifier, point, len);
            }

            public void Polylines_(int modifier, decimal[,] point, int len)
            {
                gasi.Polylines_(modifier, point, len);
            }

            public void SelectObject(gdiobj o)
            {
                gasi.SelectObject(o);
            }

            public gdiobj GetStockObject(gdiobj o)
            {
                return gasi.GetStockObject(o);
            }

            public int DrawText_(int modifier, string lp, int nCount, ref Rect lpRect, uint format)
            {
                return gasi.DrawText_(modifier, lp, nCount, ref lpRect, format);
            }

            public int DrawRText_(int modifier, string lp, int nCount, ref Rect lpRect, uint format)
            {
                return gasi.DrawRText_(modifier, lp, nCount, lpRect, format);
            }

            /// <summary>
            /// Decimal coordinates are cast to int, which truncates toward zero: 2.7 becomes 2 and
            /// -2.7 becomes -2. A value outside the int range throws OverflowException. The other
            /// drawing forwards below use the same casts.
            /// </summary>
            public void Chord_(int modifier, decimal x1, decimal y1, decimal x2, decimal y2, decimal x3, decimal y3, decimal x4, decimal y4)
            {
                gasi.Chord_(modifier, (int)x1, (int)y1, (int)x2, (int)y2, (int)x3, (int)y3, (int)x4, (int)y4);
            }

            public void Ellipse_(int modifier, decimal x1, decimal y1, decimal x2, decimal y2)
            {
                gasi.Ellipse_(modifier, (int)x1, (int)y1, (int)x2, (int)y2);
            }

            public void Rectangle_(int modifier, decimal x1, decimal y1, decimal x2, decimal y2)
            {
                gasi.Rectangle_(modifier, (int)x1, (int)y1, (int)x2, (int)y2);
            }

            public void RoundRect_(int modifier, decimal x1, decimal y1, decimal x2, decimal y2, decimal dx, decimal dy)
            {
                gasi.Rectangle_(modifier, (int)x1, (int)y1, (int)x2, (int)y2);
            }

            /// <summary>
            /// Forwards to ArcTransformed rather than to a method named Arc_.
            /// </summary>
            public void Arc_(int modifier, decimal x1, decimal y1, decimal x2, decimal y2, decimal x3, decimal y3, decimal x4, decimal y4)
            {
                gasi.ArcTransformed(modifier, (int)x1, (int)y1, (int)x2, (int)y2, (int)x3, (int)y3, (int)x4, (int)y4);
            }

            public void MoveToEx_(int modifier, decimal x, decimal y, object notused = null)
            {
                gasi.MoveToEx_(modifier, (int)x, (int)y);
            }

            /// <summary>
            /// Both the decimal casts and the call sit inside the try, so any exception, including
            /// a cast overflow, is caught and discarded and never reaches the caller.
            /// </summary>
            public void LineTo_(int modifier, decimal x, decimal y)
            {
                try
                {
                    gasi.LineTo_(modifier, (int)x, (int)y);
                }
                catch (Exception)
                {

                }
            }

            /// <summary>
            /// Per-step hook, empty in the base class; the three arrays are passed by reference for
            /// an override to use.
            /// </summary>
            public virtual void run___(int iEllapsed, ref double[] matrixin, ref double[] matrixout, ref int[] matrixwrite)
            {
            }

            public virtual void beforerun___()
            {
            }

            public virtual void afterrun___()
            {
            }

            public virtual void getconnexion___(ref int[] nconnexion, ref int[] connexiontype, ref decimal[] connexionsx, ref decimal[] connexionsy)
            {
            }

            /// <summary>
            /// Returns null when not overridden, so callers must handle a null list.
            /// </summary>
            public virtual List<vconnection> getvconnexion___(uint nco)
            {
                return null;
            }

            /// <summary>
            /// Returning 0 means the property is not supplied; getsonparameter treats only a result
            /// of 1 as valid.
            /// </summary>
            public virtual int getproperties___(int propertie, ref object value)
            {
                return 0;
            }

            public virtual IntPtr dllinit___(asi asi, ref uint datasize)
            {
                return IntPtr.Zero;
            }

            /// <summary>
            /// Frees pdatas with Marshal.FreeHGlobal, so an override of dllinit___ that returns
            /// memory must allocate it with Marshal.AllocHGlobal or also override this method.
            /// </summary>
            public virtual void dlluninit___(IntPtr pdatas)
            {
                Marshal.FreeHGlobal(pdatas);
            }

            /// <summary>
            /// pos is passed by reference, so an override can advance it past the bytes it reads
            /// and the caller sees the new position.
            /// </summary>
            public virtual int load___(byte[] dat, ref int pos)
            {
                return 0;
            }

            public virtual void afterloadinit___()
            {
            }

            public virtual int setproperties___(int propertie, object value)
            {
                return 0;
            }

            public virtual void init___()
            {
            }

            public virtual void draw___(gdiobj staticpen, gdiobj mobilpen, gdiobj connexionpen, int modifier)
            {
            }

            public virtual void visudraw___(gdiobj truepen, gdiobj falsepen, gdiobj unknowpen, int rotation)
            {
            }

            public virtual void drawdyn___(draw2d d2d, gdiobj staticpen, gdiobj mobilpen, gdiobj connexionpen, int modifier)
            {
            }

            public virtual void visudrawdyn___(draw2d d2d, gdiobj truepen, gdiobj falsepen, gdiobj unknowpen, int rotation)
            {
            }

            public virtual void validatedata___(bool read)
            {
            }

            public virtual void getactionzones___(int modifier, ref decimal[] nactionzones, ref int[] rect, ref int[] id)
            {
            }

            public virtual void mouseevent___(int evt, int zone)
            {
            }

            public virtual void animate___()
            {
            }

            public virtual int getlinkedconnexion___(uint num, ref uint[] list)
            {
                return 0;
            }

            /// <summary>
            /// The default of zero connections makes ismecconnexiontrue___ skip this object. An
            /// override fills rectconnn relative to the object, since the caller rotates and places
            /// them, and must report at most 128.
            /// </summary>
            public virtual void getmecconnexion___(ref int nconnexion, ref Rect[] rectconnn)
            {
                nconnexion = 0;
            }

            public virtual void initvd___()
            {
            }

            public virtual void uninitvd___()
            {
            }

            /// <summary>
            /// The base class reports model 0 and nmodel -1, with a null configuration object.
            /// </summary>
            public virtual object getconf___(out uint model, out int nmodel)
            {
                model = 0U;
                nmodel = -1;
                return null;
            }

            public virtual int setconf___(uint model, object P)
            {
                return 0;
            }

            public virtual void modelchange___(int model)
            {
            }

            public virtual void refreshconf___(object P)
            {
            }

            public virtual object getD()
            {
                return null;
            }

            public virtual double getmeasure(int index)
            {
                return 0.0;
            }

            public virtual void setexternals___(uint num)
            {
            }

            public virtual void getmonitoringvariables___(ref List<monitoringvariable> mvs)
            {
            }

            public int yengineref;
            public draw2d d2ddrawstatic;
            public draw2d d2ddrawdynamic;
            public draw2d d2dvisudrawstatic;
            public draw2d d2dvisudrawdynamic;
            public draw2d d2ddrawmisc;
            public GameObject linkedo;
            public int d2dmiscneedrefresh;
            /// <summary>
            /// Technology codes; 1 and 3 are the values the default-unit helpers accept.
            /// </summary>
            public const int ASI_TECHNOLOGY_PNEU = 1;
            public const int ASI_TECHNOLOGY_ELEC = 2;
            public const int ASI_TECHNOLOGY_HYDR = 3;
            public const int ASI_TECHNOLOGY_MEC = 4;
            public gdiobj NULL_BRUSH;
            public gdiobj WHITE_BRUSH;
            public gdiobj BLACK_BRUSH;
            public gdiobj NULL_PEN;
            public gdiobj BLACK_PEN;
            public gdiobj WHITE_PEN;
            private int gx;
            private int gy;
            public const int TRANSPARENT = 0;
            /// <summary>
            /// These values match orient &amp; 3 in the geometry code, counting quarter turns from
            /// 0 to 3.
            /// </summary>
            public const uint ASI_ROTATION_0 = 0U;
            public const uint ASI_ROTATION_90 = 1U;
            public const uint ASI_ROTATION_180 = 2U;
            public const uint ASI_ROTATION_270 = 3U;
            public const uint DT_CENTER = 1U;
            public const uint DT_VCENTER = 4U;
            public const uint DT_SINGLELINE = 32U;
            public const uint DT_NOCLIP = 256U;
            public const uint DT_CALCRECT = 1024U;
            public const uint DT_RIGHT = 2U;
            /// <summary>
            /// DT_NOPREFIX and DT_LEFT are both 0, so OR-ing them into a format changes nothing;
            /// left alignment is what remains when DT_CENTER and DT_RIGHT are absent.
            /// </summary>
            public const uint DT_NOPREFIX = 0U;
            public const uint DT_LEFT = 0U;
            /// <summary>
            /// Declared as int here, while gdiobj declares the same two names as uint.
            /// </summary>
            public const int AD_COUNTERCLOCKWISE = 1;
            public const int AD_CLOCKWISE = 0;
            /// <summary>
            /// The owning asi instance; every forwarding method and property lookup goes through
            /// it.
            /// </summary>
            public asi gasi;

            /// <summary>
            /// One monitored quantity: a display name, a unit name, a technology code and a double
            /// coefficient.
            /// </summary>
            public struct monitoringvariable
            {
                public string name;
                public string unitname;
                public int techno;
                public double coef;
            }

            /// <summary>
            /// Element type of the lists that getvconnexion___ returns.
            /// </summary>
            public struct vconnection
            {
                public int onum;
                public uint color;
            }
        }

        private static int maxundolevel = 10;
        public static float defaultthickness = 0.005f;

        public delegate void OnSelectedObjectsChangedDelegate(int nsel);

        /// <summary>
        /// Element type of the static asisymbols list.
        /// </summary>
        public struct asisymbol
        {
            public string symbol;
            public int val;
        }

        public struct ConnectionPair
        {
            public uint o1;
            public uint c1;
            public uint o2;
            public uint c2;
        }

        public struct xnode
        {
            public int x;
            public int y;
            public uint[] segs;
            public uint nsegs;
            public double v;
            public int knownv;
            public int powerpos;
            public int group;
            public double i;
        }

        public struct CircuitSegment
        {
            public uint n0;
            public uint n1;
            public uint[] objs;
            public uint[] xco;
            public uint[] yco;
            public float[] rs;
            private uint nobjs;
            private bool broken;
            private double r;
            private double i;
        }

        /// <summary>
        /// Pairs a text name with a Type.
        /// </summary>
        private class libasiobj
        {
            public libasiobj(string s, Type c)
            {
                txtname = s;
                classtype = c;
            }

            public string txtname;
            public Type classtype;
        }
    }
}
