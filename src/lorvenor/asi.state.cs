/*
 * Holds the editor and simulator state for the asi class: drawing pens, object and file-format
 * constants, byte queues headed for two engine channels, object selection, a shared symbol table
 * and a byte serializer for objects. Commands are packed into small frames of 32-bit words and
 * appended to static outbound buffers (toyengine and the _e variants), where they wait until read
 * elsewhere. Selection changes go through SelectThisObject, which keeps the nselectedobjects
 * counter, the OnSelectedObjectsChanged event, the mesh material and group members in step.
 * SaveBytes writes a header and then one record per chosen object, each pairing the object's raw
 * data with the text lines held between its begin and end markers in txt.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
namespace lorvenor
{
    public partial class asi
    {
        public asiproperties Properties;
        public library LIB;
        public mainasi2 mainasi2;
        public mainasi mainasi;
        public ScrollRect LibraryScroll;
        /// <summary>
        /// Set to 0x12345678 by the constructor, as is its _e twin unic_e.
        /// </summary>
        uint unic;
        public int ydynmodifrequired;
        int yphase;
        int yenginepipe;
        public bool xengine;

        int gmatsizeyengine;
        public static double gesyengine;

        uint unic_e;
        public int ydynmodifrequired_e;
        int yphase_e;
        public int gmatsizeyengine_e;
        public double gesyengine_e;
        /// <summary>
        /// Pending outbound bytes for the first engine channel; writepipeclient grows this array by
        /// concatenation, and toyenginelen tracks its total length.
        /// </summary>
        public static byte[] toyengine;
        public static UInt32 toyenginelen;
        /// <summary>
        /// Read position into toyengine; writepipeclient sets it back to 0 only when it starts a
        /// new buffer after the old one was cleared to null.
        /// </summary>
        public static int toyenginepos;
        /// <summary>
        /// The _e buffers mirror the first channel, but their writers never touch toyenginepos_e or
        /// toyenginefastpos_e.
        /// </summary>
        public static byte[] toyengine_e;
        public static UInt32 toyenginelen_e;
        public static int toyenginepos_e;
        public static byte[] toyenginefast_e;
        public static UInt32 toyenginefastlen_e;
        public static int toyenginefastpos_e;

        /// <summary>
        /// Buffers for data coming back from the engines; none of the methods here read or write
        /// them.
        /// </summary>
        public static byte[] fromyengine;
        public static UInt32 fromyenginelen;
        public static int fromyenginepos;
        public static byte[] fromyengine_e;
        public static UInt32 fromyenginelen_e;
        public static int fromyenginepos_e;
        public gdiobj staticpen = new gdiobj(gdiobj.GDIPEN, Color.black);
        public gdiobj mobilepen = new gdiobj(gdiobj.GDIPEN, Color.blue);
        public gdiobj connexionpen = new gdiobj(gdiobj.GDIPEN, Color.grey);
        public gdiobj truepen = new gdiobj(gdiobj.GDIPEN, Color.red);
        public gdiobj falsepen = new gdiobj(gdiobj.GDIPEN, Color.blue);
        public gdiobj NULL_BRUSH = new gdiobj(gdiobj.GDIBRUSH, 0u);
        public gdiobj WHITE_BRUSH = new gdiobj(gdiobj.GDIBRUSH, 0xFFFFFFFF);
        public gdiobj BLACK_BRUSH = new gdiobj(gdiobj.GDIBRUSH, 0xFF000000);
        public gdiobj NULL_PEN = new gdiobj(gdiobj.GDIPEN, 0u);
        public gdiobj BLACK_PEN = new gdiobj(gdiobj.GDIPEN, 0xFF000000);
        /// <summary>
        /// Static bounds shared by every instance; resetminmax zeroes all four.
        /// </summary>
        static int minx;
        static int miny;
        static int maxx;
        static int maxy;
        public const int MAXASIOBJECT = (10000);
        public const int MAXACTIONZONES = 128;
        public const int MAXFUTUREVALUES = 64;
        public const int MAXCONNEXIONS = 128;
        public event OnSelectedObjectsChangedDelegate OnSelectedObjectsChanged;


        public const int ASI_PUNIT_MPA = 0;
        public const int ASI_PUNIT_HPA = 1;
        public const int ASI_PUNIT_BAR = 2;
        public const int ASI_PUNIT_PSI = 3;
        /* technology  */
        public const int ASI_TECHNOLOGY_PNEU = 1;
        public const int ASI_TECHNOLOGY_ELEC = 2;
        public const int ASI_TECHNOLOGY_HYDR = 3;
        public const int ASI_TECHNOLOGY_MEC = 4;

        public const int MAXCONNEXIONAGREGA = 8192;
        public const int MAXMATRIXAGREGA = 8192;
        public const int ASIGRIDX = (10);
        public const int ASIGRIDY = (10);
        public const int MAXREMLEN = 512;
        public const int MAXVARLEN = 512;
        public const int MAXCONTACT = 32;
        public static UInt32 arcdirection;
        public const UInt32 ASI_ROTATION_0 = 0;
        public const UInt32 ASI_ROTATION_90 = 1;
        public const UInt32 ASI_ROTATION_180 = 2;
        public const UInt32 ASI_ROTATION_270 = 3;
        public const UInt32 ASI_ROTATION_240 = 3;
        /// <summary>
        /// Rotation takes the two low bits, so the four rotations 0 to 3 fit exactly in this mask.
        /// </summary>
        public const UInt32 ASI_ROTATION_MASK = 3;
        public const int ASI_SCALE_ONE = 0;
        public const int ASI_SCALE_MINUSONE = -64;
        /// <summary>
        /// ScaleX sits at bit 3 and ScaleY at bit 11, each masked to 8 bits, so ScaleY covers bits
        /// 11 to 18.
        /// </summary>
        public const int ASI_SCALEX_POS = 3;
        public const int ASI_SCALEX_MASK = 255;
        public const int ASI_SCALEY_POS = 11;
        public const UInt32 ASI_SCALEY_MASK = 255;
        /// <summary>
        /// 524288 is 1 &lt;&lt; 19, the bit just above the ScaleY byte, so this flag can share a
        /// word with the rotation and scale fields.
        /// </summary>
        public const UInt32 ASI_DISPLAY_REF = 524288;
        public const int ASI_MATRIX_NOTHING = 0;
        public const int ASI_MATRIX_WRITE = 1;
        public const int ASI_MATRIX_CONNECT = 2;
        public const int ASI_MATRIX_BLOCK = 3;
        public const int ASI_MATRIX_10WRITE = 4;
        public const int ASI_MATRIX_WRITE3803P = 5;
        public const int ASI_MATRIX_WRITEAC = 6;
        public const int ASI_MATRIX_PULDOWN = 7;
        public const int ASI_MATRIX_POWERWRITE = 8;
        public const int ASI_MATRIX_VCONNECT = 9;

        /* contact drive types  */

        public const int ASI_DDRIVE_PNONE = 0;
        public const int ASI_DDRIVE_PSPRING = 1;
        public const int ASI_DDRIVE_PLEVER = 2;
        public const int  ASI_DDRIVE_PELEC = 3;
        public const int  ASI_DDRIVE_NONE = 0;
        public const int ASI_DDRIVE_SPRING = 1;
        public const int ASI_DDRIVE_PUSHBUTTON = 2;
        public const int ASI_DDRIVE_PNEU = 3;
        public const int ASI_DDRIVE_ELEC = 4;
        public const int ASI_DDRIVE_MSENSOR = 5;
        public const int ASI_DDRIVE_HYDR = 6;
        public const int ASI_DDRIVE_NOTPNEU = 7;
        public const int ASI_DDRIVE_ELECPNEU = 8;
        public const int ASI_DDRIVE_ELECNOTPNEU = 9;
        public const int ASI_DDRIVE_BUTTON = 10;
        public const int ASI_DDRIVE_PNEUELEC = 11;
        public const int ASI_DDRIVE_ELECDIRECTPLUG = 12;
        public const int ASI_DDRIVE_HYDRELEC = 13;
        public const int ASI_DDRIVE_MSENSOR2 = 14;
        public const int ASI_DDRIVE_MSENSOR3 = 15;
        public const int ASI_DDRIVE_MSENSOR4 = 16;
        public const int ASI_DDRIVE_LEVER = 17;
        public const int ASI_DDRIVE_SPRINGADJ = 18;
        public const int ASI_DDRIVE_PUSHBUTTON2 = 19;
        public const int ASI_VALVE_3CON2POS = 0;
        public const int ASI_VALVE_3CON3POS = 1;
        public const int ASI_VALVE_2CON2POS = 2;
        public const int ASI_VALVE_4CON2POS = 3;
        public const int ASI_VALVE_4CON3POS = 4;
        public const int ASI_VALVE_5CON2POS = 5;
        public const int ASI_VALVE_5CON3POS = 6;
        public const int ASI_VALVE_6CON3POS = 7;
        public const int ASI_VALVE_5CON4POS = 8;


        public const int ASI_OBJPARAM_SPEED = (100);
        /// <summary>
        /// Evaluates to 28674; SaveBytes writes it as a 4-byte unsigned value right after the
        /// signature.
        /// </summary>
        public const UInt32 AUTOMSIMFILEVERSION = 1024 * 28 + 2;

        /// <summary>
        /// Sixteen characters, written one byte each by AppendValue with no terminator; SaveBytes
        /// adds the zero byte after it.
        /// </summary>
        public const string AUTOMSIMFILESIGN = "ASOAUTOMGEN7FILE";

        double ASIAC;
        int lastwrite;
        double[] Values3803PL = new double[3];
        /// <summary>
        /// Fixed-capacity arrays, each paired with the count of entries in use that follows it.
        /// </summary>
        UInt64[] matrixagrega = new UInt64[MAXMATRIXAGREGA];
        UInt32 nmatrixagrega;
        UInt32[] connexionagrega = new UInt32[MAXCONNEXIONAGREGA];
        UInt32 nconnexionagrega;
        UInt32 dwLastRun;
        int speed;
        bool bStop;
        public bool running;
        public Material highlightmaterial;
        public Material regularmaterial;

        public gdiobj unknowpen = new gdiobj(gdiobj.GDIPEN, new Color32(128, 128, 128, 255));
        public gdiobj connexionpneupen = new gdiobj(gdiobj.GDIPEN, new Color32(0, 255, 255, 255));
        public gdiobj connexionelecpen = new gdiobj(gdiobj.GDIPEN, new Color32(0, 128, 0, 255));
        public gdiobj connexionhydrpen = new gdiobj(gdiobj.GDIPEN, new Color32(128, 128, 0, 255));
        public gdiobj connexionsfcapen = new gdiobj(gdiobj.GDIPEN, new Color32(255, 0, 0, 255));
        public gdiobj connexionsfcdpen = new gdiobj(gdiobj.GDIPEN, new Color32(255, 0, 0, 255));
        public gdiobj connexionsfcpen = new gdiobj(gdiobj.GDIPEN, new Color32(255, 255, 0, 255));
        public gdiobj connexionalpen = new gdiobj(gdiobj.GDIPEN, new Color32(255, 255, 255, 255));
        public gdiobj connexionaqpen = new gdiobj(gdiobj.GDIPEN, new Color32(255, 0, 255, 255));
        /// <summary>
        /// Initial capacities of 1024 only reserve space; they set no limit on entries.
        /// </summary>
        Dictionary<UInt64, asimatrixitem> asimatrix = new Dictionary<UInt64, asimatrixitem>(1024);
        List<asimatrixconnexion> asimatrixconnexions = new List<asimatrixconnexion>(1024);
        public List<asiobj> asiobjs = new List<asiobj>();
        public List<UInt32> acodatasize = new List<UInt32>();
        public List<IntPtr> acodata = new List<IntPtr>();
        List<List<UInt32>> grouplist = new List<List<UInt32>>();
        double[] matrixin = new double[MAXCONNEXIONS];
        double[] matrixout = new double[MAXCONNEXIONS];
        int[] matrixwrite = new int[MAXCONNEXIONS];
        /// <summary>
        /// Both arrays hold one slot per possible object index, up to MAXASIOBJECT.
        /// </summary>
        uint[] addedobjects = new uint[MAXASIOBJECT];
        List<int> AsnList = new List<int>();
        List<int> AsrList = new List<int>();
        int[] nconnexions = new int[1];
        byte[] ByteBuffer = new byte[8];
        byte[] ByteBuffer_e = new byte[8];
        decimal[] connexionx = new decimal[256];
        decimal[] connexiony = new decimal[256];
        int[] connexiontype = new int[256];
        int[] technology = new int[256];
        decimal[] connexionx2 = new decimal[256];
        decimal[] connexiony2 = new decimal[256];
        int[] connexiontype2 = new int[256];
        int[] technology2 = new int[256];

        public List<string> atxt = new List<string>();
        uint[] selectedobject = new uint[MAXASIOBJECT];
        /// <summary>
        /// Pairs each library file name with the C# type that goes with it; the position of an
        /// entry in this array is the only order it has.
        /// </summary>
        libasiobj[] libasiobjs = new libasiobj[] {
            new libasiobj("contact.aco",typeof(asi_contact)),
            new libasiobj("coil.aco",typeof(asi_coil)),
            new libasiobj("alim24v.aco",typeof(asi_alim24v)),
            new libasiobj("alim0v.aco",typeof(asi_alim0v)),
            new libasiobj("ehlink.aco",typeof(asi_linkhelec)),
            new libasiobj("evlink.aco",typeof(asi_linkvelec)),
            new libasiobj("alimhydr.aco",typeof(asi_alimhydr)),
            new libasiobj("exhausthydr.aco",typeof(asi_alimexhydr)),
            new libasiobj("hlinkh.aco",typeof(HydraulicLinkH)),
            new libasiobj("vlinkh.aco",typeof(HydraulicLinkV)),
            new libasiobj("cylinderhydr.aco",typeof(HydraulicCylinder)),
            new libasiobj("valvehydr.aco",typeof(asi_valvehydr)),
            new libasiobj("valve.aco",typeof(PneumaticValve)),
            new libasiobj("mot.aco",typeof(Motor)),
            new libasiobj("aliml1.aco",typeof(asi_aliml1)),
            new libasiobj("aliml2.aco",typeof(asi_aliml2)),
            new libasiobj("aliml3.aco",typeof(asi_aliml3)),
            new libasiobj("alimn.aco",typeof(asi_alimn)),
            new libasiobj("alimpneu.aco",typeof(asi_alimpneu)),
            new libasiobj("cylinder.aco",typeof(PneumaticCylinder)),
            new libasiobj("exhaust.aco",typeof(asi_alimechap)),
            new libasiobj("plug.aco",typeof(asi_alimobtur)),
            new libasiobj("hlink.aco",typeof(PneuLinkH)),
            new libasiobj("vlink.aco",typeof(PneuLinkV)),
            new libasiobj("mischydr.aco",typeof(asi_mischydr)),
            new libasiobj("regulhydr.aco",typeof(HydraulicRegulator)),
            new libasiobj("miscpneu.aco",typeof(PneumaticMisc)),
            new libasiobj("regul.aco",typeof(PneumaticRegulator)),
            new libasiobj("light.aco",typeof(asi_light)),
            new libasiobj("accumulateursh.aco",typeof(HydraulicAccumulator)),
            new libasiobj("accumulateursp.aco",typeof(asi_acup)),
            new libasiobj("7segs.aco",typeof(SevenSegment)),
            new libasiobj("aff.aco",typeof(asi_affi)),
            new libasiobj("cdse.aco",typeof(asi_rcod)),
            new libasiobj("comparateur4bits.aco",typeof(asi_comp4)),
            new libasiobj("cmptr.aco",typeof(asi_compt)),
            new libasiobj("connexion.aco",typeof(asi_conn)),
            new libasiobj("detecthydr.aco",typeof(asi_dethydr)),
            new libasiobj("detect.aco",typeof(PneumaticDetector)),
            new libasiobj("diode.aco",typeof(asi_diode)),
            new libasiobj("ff.aco",typeof(asi_flipflop)),
            new libasiobj("alimv.aco",typeof(asi_alimv)),
            new libasiobj("input.aco",typeof(asi_inpu)),
            new libasiobj("logic.aco",typeof(asi_logic)),
            new libasiobj("logelec.aco",typeof(asi_logice)),
            new libasiobj("manometrediff.aco",typeof(asi_manod)),
            new libasiobj("transfo.aco",typeof(asi_transf)),
            new libasiobj("miscelec.aco",typeof(asi_miscelec)),
            new libasiobj("recepteur.aco",typeof(asi_receptpneu)),
            new libasiobj("recepteurhydr.aco",typeof(asi_recepthydr)),
            new libasiobj("refroidisseurs.aco",typeof(asi_refreh)),
            new libasiobj("sensor.aco",typeof(asi_sensor)),
            new libasiobj("seq.aco",typeof(asi_seq)),
            new libasiobj("static.aco",typeof(asi_static)),
            new libasiobj("vanne.aco",typeof(asi_vannepneu)),
            new libasiobj("vannehydr.aco",typeof(asi_vannehydr)),
            new libasiobj("ventilateur.aco",typeof(asi_hydrfan))
        };
        public List<string> txt = new List<string>();
        /// <summary>
        /// Tolerance value; nothing in this part of the class reads it.
        /// </summary>
        double EPSILON = 0.1;
        float fscale = (float)1.0;
        /// <summary>
        /// -1 in these fields means no object or zone is currently clicked, right-clicked or
        /// inspected.
        /// </summary>
        int clickedobject = -1;
        int clickedzone = -1;
        int rclickedobject = -1;
        int rclickedzone = -1;
        int inspectedobjnum = -1;
        public List<byte[]> undo = new List<byte[]>();

        uint drawpencolor = 0xFF808000;
        uint drawbrushcolor = 0xFF808000;
        uint drawtextcolor = 0xFF000000;
        float fontsize = 100;
        uint deltatestptconnexion = (5);
        bool moving;
        bool selecting;
        bool LASTLDOWN;
        bool LASTRDOWN;
        int MOUSEXLDOWN;
        int MOUSEYLDOWN;
        public draw2d curd2d;
        int gpleaseredraw;
        double MOVEX;
        double MOVEY;
        public bool modified;
        int nundo;

        bool actionzonenotreleased = false;
        bool startclickoverobject = false;
        public int drawlinephase;
        List<Vector2> linedraw;
        int sizephase;
        int sizernum;
        public GameObject overobjinfos;
        public TMP_Text overobjinfostxt;

        public int lbuttondownduration;
        public int lbuttondowntime;
        uint drawpenstyle;
        float DeltaX;
        float DeltaY;
        int penx;
        int peny;
        const uint DEFFONTSIZE = 8;
        int TerminalX1, TerminalX2, TerminalX3;
        uint static_unic;
        int static_drvref;
        int static_stat;
        uint static_ncontacts;
        uint static_cco;
        object inspectedobj;
        int eventobject;
        long Attribute21;
        long Attribute22;
        long Attribute23;
        long Attribute211;
        long Attribute212;
        long Attribute213;
        int GlobalTimer;
        int lastyeinforequesttime;
        double staticv0;
        static uint ncontacts = 0, CcoCounter = 0;
        static int stat = 0;
        static double savei, savev0;

        /// <summary>
        /// Both engine channels start out the same way, in phase 0 with no pending dynamic change
        /// and zero size counters.
        /// </summary>
        public asi()
        {
            ydynmodifrequired = 0;
            unic = 0x12345678;
            yphase = 0;
            gesyengine = 0;
            gmatsizeyengine = 0;
            ydynmodifrequired_e = 0;
            unic_e = 0x12345678;
            yphase_e = 0;
            gesyengine_e = 0;
            gmatsizeyengine_e = 0;
            // TickCount counts milliseconds since system start and wraps, so elapsed times
            // measured from this value should be taken as a difference.
            lastyeinforequesttime = System.Environment.TickCount;
            // The selection counter starts at 0 because no object exists yet; SelectThisObject and
            // refreshselectedobjects keep it current afterwards.
            nselectedobjects = 0;
        }

        /// <summary>
        /// Copies characters up to the first '\0'. The array must contain one, or indexing past the
        /// end throws IndexOutOfRangeException; for example {'a','b','\0','c'} gives "ab".
        /// </summary>
        public static string tostr(char[] ca)
        {
            string ss = "";
            int i = 0;
            while (ca[i] != '\0')
            {
                // Each += builds a new string, so cost grows with the square of the length, which
                // only matters for long inputs.
                ss += ca[i++];
            }
            return ss;
        }
        /// <summary>
        /// Queues b for the first channel. If bytes are already pending, b is appended after them
        /// and the len argument is replaced by the combined length; for example 12 pending bytes
        /// plus a 16-byte frame leave toyenginelen at 28.
        /// </summary>
        void writepipeclient(UInt32 len, byte[] b)
        {
            if (toyengine != null)
            {
                b = toyengine.Concat(b).ToArray();
                len = (UInt32)(b.Length);
                // Passing 1,000,000 bytes only logs an error; the data is still kept and queued.
                if (len > 1000000)
                {
                    Debug.LogError("writepipeclient: stack size huge:" + len);
                }
            }
            else
            {
                // A new buffer starts here, so the reader must also start from its first byte.
                toyenginepos = 0;
            }
            toyengine = b;
            toyenginelen = len;
        }
        /// <summary>
        /// Same appending rule as writepipeclient, applied to toyengine_e, but it leaves
        /// toyenginepos_e unchanged even when a new buffer starts.
        /// </summary>
        void writepipeclient_e(UInt32 len, byte[] b)
        {
            if (toyengine_e != null)
            {
                b = toyengine_e.Concat(b).ToArray();
                len = (UInt32)(b.Length);
                if (len > 1000000)
                {
                    Debug.LogError("writepipeclient_e: stack size huge:" + len);
                }
            }
            toyenginelen_e = len;
            toyengine_e = b;
        }
        /// <summary>
        /// Same appending rule as the two methods above, applied to the separate fast _e queue.
        /// </summary>
        void writepipeclientfast_e(UInt32 len, byte[] b)
        {
            if (toyenginefast_e != null)
            {
                b = toyenginefast_e.Concat(b).ToArray();
                len = (UInt32)(b.Length);
                if (len > 1000000)
                {
                    Debug.LogError("writepipeclientfast_e: stack size huge:" + len);
                }
            }
            toyenginefastlen_e = len;
            toyenginefast_e = b;
        }
        /// <summary>
        /// Builds a 12-byte frame of three 32-bit words: the command, the total frame length (12)
        /// and a third word that holds 1 here and 2 in the one-parameter form. BitConverter writes
        /// in machine byte order. Returns 0 in every case.
        /// </summary>
        int sendycmd(UInt32 cmd)
        {
            byte[] b = new byte[12];
            Array.Copy(System.BitConverter.GetBytes(cmd), 0, b, 0, 4);
            // This length must match the array size; sendycmd1param writes 16 for its four words.
            Array.Copy(System.BitConverter.GetBytes((UInt32)(3 * 4)), 0, b, 4, 4);
            Array.Copy(System.BitConverter.GetBytes((UInt32)(1)), 0, b, 8, 4);
            writepipeclient(12, b);
            return 0;
        }
        int sendycmd_e(UInt32 cmd)
        {
            byte[] b = new byte[12];
            Array.Copy(System.BitConverter.GetBytes(cmd), 0, b, 0, 4);
            Array.Copy(System.BitConverter.GetBytes((UInt32)(3 * 4)), 0, b, 4, 4);
            Array.Copy(System.BitConverter.GetBytes((UInt32)(1)), 0, b, 8, 4);
            writepipeclient_e(12, b);
            return 0;
        }
        /// <summary>
        /// Four-word frame: the command, the length 16, the count 2, then the signed parameter in
        /// the last four bytes.
        /// </summary>
        int sendycmd1param(UInt32 cmd, int param)
        {
            byte[] b = new byte[16];
            Array.Copy(System.BitConverter.GetBytes(cmd), 0, b, 0, 4);
            Array.Copy(System.BitConverter.GetBytes((UInt32)(4 * 4)), 0, b, 4, 4);
            Array.Copy(System.BitConverter.GetBytes((UInt32)(2)), 0, b, 8, 4);
            Array.Copy(System.BitConverter.GetBytes(param), 0, b, 12, 4);
            writepipeclient(16, b);
            return 0;
        }
        int sendycmd1param_e(UInt32 cmd, int param)
        {
            byte[] b = new byte[16];
            Array.Copy(System.BitConverter.GetBytes(cmd), 0, b, 0, 4);
            Array.Copy(System.BitConverter.GetBytes((UInt32)(4 * 4)), 0, b, 4, 4);
            Array.Copy(System.BitConverter.GetBytes((UInt32)(2)), 0, b, 8, 4);
            Array.Copy(System.BitConverter.GetBytes(param), 0, b, 12, 4);
            writepipeclient_e(16, b);
            return 0;
        }
        /// <summary>
        /// The shutdown command is only queued here, while yphase drops to 0 at once, before the
        /// engine has read anything.
        /// </summary>
        void uninityengine()
        {
            sendycmd(0x1111BBFF);
            yphase = 0;
        }
        void uninityengine_e()
        {
            sendycmd_e(0x1111BBFF);
            yphase_e = 0;
        }

        /// <summary>
        /// The explicit decimal-to-int cast truncates toward zero (3.9 becomes 3, -3.9 becomes -3)
        /// and throws OverflowException for values outside the int range.
        /// </summary>
        public static void SetRect(ref Rect r, decimal v1, decimal v2, decimal v3, decimal v4)
        {
            r.left = (int)v1;
            r.top = (int)v2;
            r.right = (int)v3;
            r.bottom = (int)v4;
        }

        /// <summary>
        /// One slot more than MAXASIOBJECT, so index MAXASIOBJECT itself is valid.
        /// </summary>
        uint[] unics = new uint[MAXASIOBJECT+1];
        uint[] unics_e = new uint[MAXASIOBJECT+1];
        /// <summary>
        /// Red goes in the low byte, green in the next byte and blue in the third; RGB(255,128,0)
        /// gives 0x0080FF. Nothing is masked, so a component above 255 spills into the next
        /// channel.
        /// </summary>
        public static uint RGB(UInt32 r, UInt32 g, UInt32 b)
        {
            return (uint)((r) | ((g) << 8) | ((b) << 16));
        }

        public static void resetminmax()
        {
            maxy = maxx = miny = minx = 0;
        }

        /// <summary>
        /// Reads the shared static symbol table by index; an index past the end returns 0, the same
        /// result as a symbol stored with value 0.
        /// </summary>
        public static int ReadASISymbol(UInt32 pos)
        {
            if (pos >= asisymbols.Count)
            {
                return 0;
            }
            return asisymbols[(int)pos].val;
        }

        /// <summary>
        /// Upper-cases the name and searches the list in order, so it finds the first match and
        /// ignores case, given that WriteASISymbol stores names upper-cased. On a miss Exist is set
        /// to false, pos is left as it was and 0 is returned.
        /// </summary>
        public static int ReadASISymbol(char[] symbol, ref bool Exist, ref UInt32 pos)
        {
            UInt32 i, n = (uint)asisymbols.Count;

            string s = asiproperties.cstos(symbol);
            s = s.ToUpper();
            for (i = 0; i < n; i++)
            {
                asisymbol sp = asisymbols[(int)i];
                if (sp.symbol == s)
                {
                    Exist = true;
                    pos = i;
                    return sp.val;
                }
            }
            Exist = false;
            return 0;
        }

        /// <summary>
        /// Recounts selected objects from their flags. Use it when nselectedobjects may have
        /// drifted from the flags, since GetSelectedObjects relies on the counter.
        /// </summary>
        public void refreshselectedobjects()
        {
            nselectedobjects = 0;
            int nn = GetObjectNumber();
            for (int i = 0; i < nn; i++)
            {
                if (IsSelectedObject((UInt32)i))
                {
                    nselectedobjects++;
                }
            }
        }

        /// <summary>
        /// Updates the value of an existing symbol (compared in upper case) or appends a new entry,
        /// so a name is only stored once when it is always written through here.
        /// </summary>
        public static void WriteASISymbol(char[] symbol, int val)
        {
            UInt32 i, n = (UInt32)asisymbols.Count;
            string s = asiproperties.cstos(symbol);
            asisymbol xs;
            s = s.ToUpper();
            for (i = 0; i < n; i++)
            {
                asisymbol sp = asisymbols[(int)i];
                if (sp.symbol == s)
                {
                    // asisymbol is a struct, so sp is a copy; the write-back on the next line is
                    // what changes the list entry.
                    sp.val = val;
                    asisymbols[(int)i] = sp;
                    return;
                }
            }
            xs.symbol = s;
            xs.val = val;
            asisymbols.Add(xs);
        }

        /// <summary>
        /// Replaces the first line of txt that starts with key by key + szVal. For example, key
        /// "//ASIHEADER:NOBJECTS=" with line "//ASIHEADER:NOBJECTS=12" and szVal "13" gives
        /// "//ASIHEADER:NOBJECTS=13". Returns false and adds nothing when no line starts with key.
        /// </summary>
        bool setvalue(string key, string szVal)
        {
            for (int i = 0; i < txt.Count; i++)
            {
                // The length check comes first so Substring cannot throw on lines shorter than the
                // key.
                if (key.Length <= txt[i].Length && txt[i].Substring(0, key.Length) == key)
                {
                    txt[i] = key + szVal;
                    return true;
                }
            }
            return false;
        }

        bool setintvalue(string key, int n)
        {
            string s = n.ToString();
            if (setvalue(key, s))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Succeeds only when txt already holds the NOBJECTS header line; the uint is cast to int,
        /// so values above int.MaxValue would be written as negative text.
        /// </summary>
        bool SetObjectNumber(UInt32 n)
        {
            if (!setintvalue("//ASIHEADER:NOBJECTS=", (int)n))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns the index of the first group containing _object and sets pos to its place within
        /// that group; returns -1 and leaves pos as it was when no group contains it.
        /// </summary>
        int getobjectgroup(UInt32 _object, ref uint pos)
        {
            uint nn = (UInt32)grouplist.Count;
            for (uint n = 0; n < nn; n++)
            {
                List<uint> gro = grouplist[(int)n];
                uint mm = (UInt32)gro.Count;
                for (uint m = 0; m < mm; m++)
                {
                    if (gro[(int)m] == _object)
                    {
                        pos = m;
                        return (int)n;
                    }
                }
            }
            return -1;
        }

        /// <summary>
        /// SelectThisObject returns true in every path shown, so in practice this visits every
        /// object. Group members are visited again through propagation, but an object whose flag
        /// already matches is not counted twice.
        /// </summary>
        bool SelectAllObjects(int select)
        {
            int i, n;
            n = GetObjectNumber();
            for (i = 0; i < n; i++)
            {
                if (!SelectThisObject((UInt32)i, select, true))
                {
                    return false;
                }
            }
            return true;
        }
        public int nselectedobjects;

        /// <summary>
        /// Changes the flag, the counter and the event only when the stored SELECT value differs
        /// from select, so repeated calls keep nselectedobjects correct.
        /// </summary>
        public bool SelectThisObject(UInt32 num, int select, bool selectgroupobject = true)
        {
            if (getintproperty((int)num, asiobj.SELECT) != select)
            {
                asiobjs[(int)num].d2dmiscneedrefresh = 1;
                if (select == 0)
                {
                    nselectedobjects--;
                }
                else
                {
                    nselectedobjects++;
                }
                asiobjs[(int)num].setproperties___(asiobj.SELECT, select);
                if (OnSelectedObjectsChanged != null)
                {
                    OnSelectedObjectsChanged(nselectedobjects);
                }
            }
            // The material is swapped even when the flag did not change; it assumes the linked
            // GameObject's first child carries a MeshRenderer.
            if (asiobjs[(int)num].linkedo != null)
                asiobjs[(int)num].linkedo.transform.GetChild(0).gameObject.GetComponent<MeshRenderer>().material = (select == 0) ? regularmaterial : highlightmaterial;
            // Members are selected with selectgroupobject false, so the spread stops after one
            // level and cannot loop back. For group {3,7,9}, selecting 7 also sets 3 and 9.
            if (selectgroupobject)
            {
                int gr;
                uint pos = 0;
                gr = getobjectgroup(num, ref pos);
                if (gr != -1)
                {
                    uint i, n;
                    List<uint> thegroup = grouplist[gr];
                    n = (uint)thegroup.Count;
                    for (i = 0; i < n; i++)
                    {
                        uint lastnum = thegroup[(int)i];
                        if (num != lastnum)
                        {
                            SelectThisObject(lastnum, select, false);
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Sets rotation, then X, then Y, and returns true whatever the property calls do.
        /// </summary>
        public bool SetObjectPos(UInt32 _object, int x, int y, int rotation)
        {
            bool ret = true;
            asiobjs[(int)_object].setproperties___(asiobj.ROTATION, rotation);
            asiobjs[(int)_object].setproperties___(asiobj.POSX, x);
            asiobjs[(int)_object].setproperties___(asiobj.POSY, y);
            return ret;
        }

        public bool SetObjectSize(UInt32 _object, int dx, int dy)
        {
            bool ret = true;
            asiobjs[(int)_object].setproperties___(asiobj.LARGEUR, dx);
            asiobjs[(int)_object].setproperties___(asiobj.HAUTEUR, dy);
            return ret;
        }

        /// <summary>
        /// An object counts as selected only when the property read returns nonzero and the value
        /// converts to a nonzero UInt32; Convert.ToUInt32 throws OverflowException on a negative
        /// value.
        /// </summary>
        public bool IsSelectedObject(UInt32 num)
        {
            object o = 0;
            if (asiobjs[(int)num].getproperties___(asiobj.SELECT, ref o) == 0)
            {
                return false;
            }
            if (Convert.ToUInt32(o) == 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// The array is sized from nselectedobjects, so that counter must equal the number of
        /// objects with a nonzero selection flag. refreshselectedobjects recounts it.
        /// </summary>
        public UInt32 GetSelectedObjects(ref List<UInt32> list)
        {
            UInt32 n = 0;
            int m, i;
            m = GetObjectNumber();
            // The counter is used only as the initial capacity, so a stale count never limits the
            // result, which is always built from the flags themselves.
            list = new List<UInt32>(nselectedobjects);
            for (i = 0; i < m; i++)
            {
                if (IsSelectedObject((UInt32)i))
                {
                    list.Add((UInt32)i);
                    n++;
                }
            }
            // n always equals list.Count.
            return n;
        }

        /// <summary>
        /// Appends o to b, creating b when it is null: uint and int as 4 machine-order bytes,
        /// string as one byte per char (the low 8 bits, with no length or terminator), byte as one
        /// byte. Any other type is ignored, so b may remain null.
        /// </summary>
        void AppendValue(ref byte[] b, object o)
        {
            System.Type T = o.GetType();
            if (T == typeof(uint))
            {
                int len = 4;
                if (b == null)
                {
                    b = new byte[len];
                }
                else
                {
                    Array.Resize(ref b, b.Length + len);
                }
                // Writes into the last len bytes, the space that the resize just added; for
                // example a 16-byte buffer grows to 20 and the value lands at offset 16.
                Array.Copy(System.BitConverter.GetBytes((uint)o), 0, b, b.Length - len, len);
            }
            else
            {
                if (T == typeof(int))
                {
                    int len = 4;
                    if (b == null)
                    {
                        b = new byte[len];
                    }
                    else
                    {
                        Array.Resize(ref b, b.Length + len);
                    }
                    Array.Copy(System.BitConverter.GetBytes((int)o), 0, b, b.Length - len, len);
                }
                else
                {
                    if (T == typeof(string))
                    {
                        int len = ((string)o).Length;
                        if (b == null)
                        {
                            b = new byte[len];
                        }
                        else
                        {
                            Array.Resize(ref b, b.Length + len);
                        }
                        int i;
                        for (i = 0; i < len; i++)
                        {
                            b[b.Length - len + i] = (byte)((string)o)[i];
                        }
                    }
                    else
                    {
                        if (T == typeof(byte))
                        {
                            int len = 1;
                            if (b == null)
                            {
                                b = new byte[len];
                            }
                            else
                            {
                                Array.Resize(ref b, b.Length + len);
                            }
                            // Takes the first byte of the 2-byte Int16 form, which equals the byte
                            // value only on little-endian machines.
                            Array.Copy(System.BitConverter.GetBytes((Int16)(byte)o), 0, b, b.Length - len, len);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// num &gt;= 0 saves that one object, the default -2 saves all objects, and any other
        /// negative value (such as -1) saves only selected objects. The header is 21 bytes: 16
        /// signature bytes, a zero byte and the 4-byte version. No object count is written, so a
        /// reader has to walk the records.
        /// </summary>
        public byte[] SaveBytes(int num = -2)
        {
            byte[] b = null;
            AppendValue(ref b, AUTOMSIMFILESIGN);
            AppendValue(ref b, (byte)0);
            AppendValue(ref b, AUTOMSIMFILEVERSION);
            int n, m = GetObjectNumber();
            if (num >= 0)
            {
                if (!saveoneobject(ref b, num))
                {
                    // A single failed object discards the whole result rather than returning a
                    // partial buffer.
                    return null;
                }
            }
            else if (num == -2)
            {
                for (n = 0; n < m; n++)
                {
                    if (!saveoneobject(ref b, n))
                    {
                        return null;
                    }
                }
            }
            else
            {
                for (n = 0; n < m; n++)
                {
                    if (IsSelectedObject((UInt32)n))
                    {
                        if (!saveoneobject(ref b, n))
                        {
                            return null;
                        }
                    }
                }
            }
            return b;
        }

        /// <summary>
        /// Record layout: group index (int, -1 when in no group), data size (uint), the raw data
        /// bytes, then an int length followed by the object's text lines, each ended by "\n".
        /// </summary>
        bool saveoneobject(ref byte[] b, int n)
        {
            int i;
            uint pos=0;
            i = getobjectgroup((uint)n, ref pos);
            AppendValue(ref b, i);
            AppendValue(ref b, acodatasize[n]);
            Array.Resize(ref b, b.Length + (int)acodatasize[n]);
            // validatedata___(true) runs before the copy so the unmanaged block read next is
            // current.
            asiobjs[n].validatedata___(true);
            // Copies acodatasize[n] bytes from the unmanaged pointer acodata[n] into the space
            // just added at the end of b.
            System.Runtime.InteropServices.Marshal.Copy(acodata[n], b, b.Length - (int)acodatasize[n], (int)acodatasize[n]);
            string s1, s2;
            int beginline = -1, endline = -1;
            // Markers are compared by full equality, so "___1" never matches "___10".
            s1 = "//ASIITEM:BEGINOBJECT___" + n;
            s2 = "//ASIITEM:ENDOBJECT___" + n;
            int j;
            // The search stops once both markers are found. If the end marker comes before the
            // begin marker, the copy loop below writes nothing and the stored length is 0.
            for (j = 0; j < txt.Count && (beginline == -1 || endline == -1); j++)
            {
                if (txt[j] == s1)
                {
                    beginline = j;
                }
                if (txt[j] == s2)
                {
                    endline = j;
                }
            }
            if (endline == -1 || beginline == -1)
            {
                // Returning false leaves b already grown with this record's partial data;
                // SaveBytes then returns null, so that data is discarded.
                return false;
            }
            int ndeb = b.Length;
            // Placeholder at offset ndeb; its value is overwritten below once the text length is
            // known.
            AppendValue(ref b, ndeb);
            int k;
            for (k = beginline; k < endline + 1; k++)
            {
                AppendValue(ref b, txt[k]);
                AppendValue(ref b, "\n");
            }
            int nfin = b.Length;
            int newndeb = ndeb;
            // Text byte count = end minus the placeholder position minus its own 4 bytes; for
            // example ndeb 100 and 50 bytes of text give nfin 154 and a stored length of 50 at
            // offset 100.
            ndeb = nfin - ndeb - 4;
            System.Array.Copy(System.BitConverter.GetBytes(ndeb), 0, b, newndeb, 4);
            return true;
        }

    }
}
