using System;
using System.Runtime.InteropServices;
using lorvenor;
using static lorvenor.asi;




public class asi_seq : asiobj
{
    public datas D = new datas();

    private int gcount___;

    private IntPtr acodata; // pointer allocated on asi side that hold datas

    private const int NMODELS = 5;

    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    public class datas
    {
        public int posx___;
        public int posy___;
        public int rotation___;
        public uint model___;
        public uint instance___;
        public uint largeur___;
        public uint hauteur___;
        public uint selectionne___;
        public int value___;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 512)]
        public char[] desi___;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 512)]
        public char[] ref___;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 512)]
        public char[] fourni___;
        public double seuilpression___;
        public int valuea___;
        public int valuet___;
        public int value1___;
        public int value2___;
        public int value3___;
        public int value4___;
        public int pleaseredraw___;
    }

    private class properties // Structure used to edit the properties of this ASI instance
    {}

    public override System.Object getD() { return D; }


    public override void draw___(gdiobj staticpen, gdiobj mobilpen, gdiobj connexionpen, int rotation)
    {

        // Bit 0 asks for the static drawing and bit 1 for the state overlay. The mask clears bit 0
        // and keeps bits 1 to 7. For example, flags 3 become 2, so visudraw___ still runs. Bits
        // above 7 are cleared as well.
        D.pleaseredraw___ &= 0xFE; // clear bit

        // Each case must draw inside the size set in init___ for the same model, and at the
        // positions given by getconnexion___. Any other model value draws nothing.
        switch (D.model___) // select the model
        {
            case 0: // Boucle d'usinage
                {
                    // generate code to display one model, intended to be as simple as possible to let users understand
                    // they can add as many models as desired but all desired models must be defined here.
                    SelectObject(staticpen);
                    SelectObject(GetStockObject(NULL_BRUSH)); // not filled

                    // Body from (0,20) to (80,120). Stubs at the top (20,0) and bottom (60,140)
                    // match the connection points at index 0 and index 9.
                    Rectangle_(rotation, 0, 20, 80, 120);
                    Rectangle_(rotation, 30, 30, 40, 40);
                    MoveToEx_(rotation, 20, 0, null);
                    LineTo_(rotation, 20, 20);
                    MoveToEx_(rotation, 60, 120, null);
                    LineTo_(rotation, 60, 140);
                    MoveToEx_(rotation, 0, 120, null);
                    // Diagonal across the body. The visudraw___ overlay does not redraw it, so it
                    // keeps the static pen.
                    LineTo_(rotation, 80, 20);

                    break;
                }

            case 1: // Parallele 4 étapes
                {
                    decimal[,] pointArray = new decimal[3, 2];
                    Rect rc = new Rect();

                    SelectObject(staticpen);
                    SelectObject(GetStockObject(NULL_BRUSH)); // not filled
                    Rectangle_(rotation, 20, 0, 60, 100);

                    MoveToEx_(rotation, 0, 20, null);
                    LineTo_(rotation, 60, 20);
                    MoveToEx_(rotation, 0, 40, null);
                    LineTo_(rotation, 60, 40);
                    MoveToEx_(rotation, 0, 60, null);
                    LineTo_(rotation, 60, 60);
                    MoveToEx_(rotation, 0, 80, null);
                    LineTo_(rotation, 60, 80);
                    // From here the triangles are filled black. The NULL_BRUSH selected above only
                    // affects the rectangle.
                    SelectObject(GetStockObject(BLACK_BRUSH));

                    pointArray[0, 0] = 20; pointArray[0, 1] = 20;
                    pointArray[1, 0] = 40; pointArray[1, 1] = 15;
                    pointArray[2, 0] = 40; pointArray[2, 1] = 25;

                    Polygon_(rotation, pointArray, 3);

                    pointArray[0, 0] = 60; pointArray[0, 1] = 40;
                    pointArray[1, 0] = 40; pointArray[1, 1] = 35;
                    pointArray[2, 0] = 40; pointArray[2, 1] = 45;
                    Polygon_(rotation, pointArray, 3);

                    pointArray[0, 0] = 60; pointArray[0, 1] = 40;
                    pointArray[1, 0] = 40; pointArray[1, 1] = 35;
                    pointArray[2, 0] = 40; pointArray[2, 1] = 45;
                    Polygon_(rotation, pointArray, 3);

                    pointArray[0, 0] = 60; pointArray[0, 1] = 60;
                    pointArray[1, 0] = 40; pointArray[1, 1] = 55;
                    pointArray[2, 0] = 40; pointArray[2, 1] = 65;
                    Polygon_(rotation, pointArray, 3);

                    pointArray[0, 0] = 60; pointArray[0, 1] = 80;
                    pointArray[1, 0] = 40; pointArray[1, 1] = 75;
                    pointArray[2, 0] = 40; pointArray[2, 1] = 85;
                    Polygon_(rotation, pointArray, 3);

                    SetBkMode(TRANSPARENT);  // for DrawText to be transparent
                    rc.right = 40; rc.top = 0; rc.left = 60; rc.bottom = 20;
                    DrawText_(rotation, "B", 1, ref rc, (uint)(Format.DT_SINGLELINE | Format.DT_VCENTER | Format.DT_CENTER));
                    rc.right = 40; rc.top = 20; rc.left = 60; rc.bottom = 40;
                    DrawText_(rotation, "R", 1, ref rc, (uint)(Format.DT_SINGLELINE | Format.DT_VCENTER | Format.DT_CENTER));
                    rc.right = 40; rc.top = 40; rc.left = 60; rc.bottom = 60;
                    DrawText_(rotation, "P", 1, ref rc, (uint)(Format.DT_SINGLELINE | Format.DT_VCENTER | Format.DT_CENTER));
                    rc.right = 40; rc.top = 60; rc.left = 60; rc.bottom = 80;
                    DrawText_(rotation, "A", 1, ref rc, (uint)(Format.DT_SINGLELINE | Format.DT_VCENTER | Format.DT_CENTER));

                    break;
                } 

            case 2: // Normal Marche/Arret
                {
                    decimal[,] pointArray = new decimal[3, 2];
                    Rect rc = new Rect();

                    SelectObject(staticpen);
                    SelectObject(GetStockObject(NULL_BRUSH)); // not filled
                    Rectangle_(rotation, 0, 0, 40, 100);

                    MoveToEx_(rotation, 0, 20, null);
                    LineTo_(rotation, 60, 20);
                    MoveToEx_(rotation, 0, 80, null);
                    LineTo_(rotation, 60, 80);
                    SelectObject(GetStockObject(BLACK_BRUSH));

                    pointArray[0, 0] = 0; pointArray[0, 1] = 20;
                    pointArray[1, 0] = 20; pointArray[1, 1] = 15;
                    pointArray[2, 0] = 20; pointArray[2, 1] = 25;

                    Polygon_(rotation, pointArray, 3);

                    pointArray[0, 0] = 40; pointArray[0, 1] = 80;
                    pointArray[1, 0] = 20; pointArray[1, 1] = 75;
                    pointArray[2, 0] = 20; pointArray[2, 1] = 85;

                    Polygon_(rotation, pointArray, 3);


                    SetBkMode(TRANSPARENT);  // for DrawText to be transparent
                    rc.right = 40; rc.top = 0; rc.left = 60; rc.bottom = 20;
                    DrawText_(rotation, "B", 1, ref rc, (uint)(Format.DT_SINGLELINE | Format.DT_VCENTER | Format.DT_CENTER));
                    rc.right = 40; rc.top = 60; rc.left = 60; rc.bottom = 80;
                    DrawText_(rotation, "A", 1, ref rc, (uint)(Format.DT_SINGLELINE | Format.DT_VCENTER | Format.DT_CENTER));

                    break;
                }

            // Models 3 and 4 share the frame, arrows and stubs. Only the cross symbol differs:
            // near the bottom stub for 3, near the top for 4.
            case 3:
            case 4:
                {
                    SelectObject(staticpen);
                    SelectObject(GetStockObject(NULL_BRUSH)); // not filled
                    Rectangle_(rotation, 10, 0, 80, 50);

                    MoveToEx_(rotation, 70, 10, null);
                    LineTo_(rotation, 70, 40);
                    LineTo_(rotation, 65, 30);
                    MoveToEx_(rotation, 70, 40, null);
                    LineTo_(rotation, 75, 30);

                    MoveToEx_(rotation, 70, 10, null);
                    LineTo_(rotation, 65, 20);
                    MoveToEx_(rotation, 70, 10, null);
                    LineTo_(rotation, 75, 20);


                    MoveToEx_(rotation, 0, 10, null);
                    LineTo_(rotation, 10, 10);
                    MoveToEx_(rotation, 0, 40, null);
                    LineTo_(rotation, 10, 40);

                    MoveToEx_(rotation, 40, 50, null);
                    LineTo_(rotation, 40, 60);

                    MoveToEx_(rotation, 80, 10, null);
                    LineTo_(rotation, 90, 10);


                    // The cross position is the only visual cue that tells model 3 from model 4.
                    if (D.model___ == 3)
                    {
                        MoveToEx_(rotation, 50, 30, null);
                        LineTo_(rotation, 50, 40);
                        MoveToEx_(rotation, 45, 35, null);
                        LineTo_(rotation, 55, 35);

                        MoveToEx_(rotation, 45, 30, null);
                        LineTo_(rotation, 55, 40);
                        MoveToEx_(rotation, 45, 40, null);
                        LineTo_(rotation, 55, 30);
                    }
                    else
                    {
                        MoveToEx_(rotation, 50, 10, null);
                        LineTo_(rotation, 50, 20);

                        MoveToEx_(rotation, 45, 15, null);
                        LineTo_(rotation, 55, 15);

                        MoveToEx_(rotation, 45, 10, null);
                        LineTo_(rotation, 55, 20);

                        MoveToEx_(rotation, 45, 20, null);
                        LineTo_(rotation, 55, 10);
                    }

                    MoveToEx_(rotation, 10, 25, null);
                    LineTo_(rotation, 80, 25);

                    break;
                }
        }

    }



    // this function is used only if the ASI have a default simulation (visudraw=true). No visudraw function means black and white display
    public override void visudraw___(gdiobj truepen, gdiobj falsepen, gdiobj unknowpen, int rotation)
    {
        // Bit 1 is the overlay request that run___ sets with bit 0. Clearing it here pairs with
        // the clear of bit 0 in draw___.
        D.pleaseredraw___ &= 0xFD; // clear bit
        // The overlay redraws only the segments whose colour depends on state, over the static
        // drawing from draw___. The pen follows the matching value field: non-zero uses truepen,
        // zero uses falsepen.
        switch (D.model___)
        {
            case 0: // Boucle d'usinage
                {
                    SelectObject(D.value___ != 0 ? truepen : falsepen);
                    SelectObject(GetStockObject(NULL_BRUSH)); // not filled
                    Rectangle_(rotation, 0, 20, 80, 120);

                    SelectObject(D.valuea___ != 0 ? truepen : falsepen);
                    MoveToEx_(rotation, 20, 0, null);
                    LineTo_(rotation, 20, 20);

                    SelectObject(D.valuet___ != 0 ? truepen : falsepen);
                    MoveToEx_(rotation, 60, 120, null);
                    LineTo_(rotation, 60, 140);

                    break;
                }

            case 1: // Parallele 4 étapes
                {
                    decimal[,] pointArray = new decimal[3, 2];

                    // The black brush fills the arrowheads whatever the pen colour, so only their
                    // outline shows the state.
                    SelectObject(GetStockObject(BLACK_BRUSH));

                    SelectObject(D.value1___ != 0 ? truepen : falsepen);
                    MoveToEx_(rotation, 0, 20, null);
                    LineTo_(rotation, 60, 20);

                    pointArray[0, 0] = 20; pointArray[0, 1] = 20;
                    pointArray[1, 0] = 40; pointArray[1, 1] = 15;
                    pointArray[2, 0] = 40; pointArray[2, 1] = 25;
                    Polygon_(rotation, pointArray, 3);

                    SelectObject(D.value2___ != 0 ? truepen : falsepen);
                    MoveToEx_(rotation, 0, 40, null);
                    LineTo_(rotation, 60, 40);

                    pointArray[0, 0] = 60; pointArray[0, 1] = 40;
                    pointArray[1, 0] = 40; pointArray[1, 1] = 35;
                    pointArray[2, 0] = 40; pointArray[2, 1] = 45;
                    Polygon_(rotation, pointArray, 3);


                    SelectObject(D.value3___ != 0 ? truepen : falsepen);
                    MoveToEx_(rotation, 0, 60, null);
                    LineTo_(rotation, 60, 60);

                    pointArray[0, 0] = 60; pointArray[0, 1] = 60;
                    pointArray[1, 0] = 40; pointArray[1, 1] = 55;
                    pointArray[2, 0] = 40; pointArray[2, 1] = 65;
                    Polygon_(rotation, pointArray, 3);


                    SelectObject(D.value4___ != 0 ? truepen : falsepen);
                    MoveToEx_(rotation, 0, 80, null);
                    LineTo_(rotation, 60, 80);

                    pointArray[0, 0] = 60; pointArray[0, 1] = 80;
                    pointArray[1, 0] = 40; pointArray[1, 1] = 75;
                    pointArray[2, 0] = 40; pointArray[2, 1] = 85;
                    Polygon_(rotation, pointArray, 3);

                    break;
                }

            case 2: // Normal Marche/Arret
                {
                    decimal[,] pointArray = new decimal[3, 2];

                    SelectObject(GetStockObject(BLACK_BRUSH));

                    // This model shows only value1___ and value4___. run___ fills them from inputs
                    // 0 and 1.
                    SelectObject(D.value1___ != 0 ? truepen : falsepen);
                    MoveToEx_(rotation, 0, 20, null);
                    LineTo_(rotation, 60, 20);

                    pointArray[0, 0] = 20; pointArray[0, 1] = 20;
                    pointArray[1, 0] = 40; pointArray[1, 1] = 15;
                    pointArray[2, 0] = 40; pointArray[2, 1] = 25;
                    Polygon_(rotation, pointArray, 3);

                    SelectObject(D.value4___ != 0 ? truepen : falsepen);
                    MoveToEx_(rotation, 0, 80, null);
                    LineTo_(rotation, 60, 80);

                    pointArray[0, 0] = 60; pointArray[0, 1] = 80;
                    pointArray[1, 0] = 40; pointArray[1, 1] = 75;
                    pointArray[2, 0] = 40; pointArray[2, 1] = 85;
                    Polygon_(rotation, pointArray, 3);

                    break;
                }




            case 3:
            case 4:
                {
                    // The frame shows the latched state value___, and each stub shows one
                    // thresholded input.
                    SelectObject(D.value___ != 0 ? truepen : falsepen);
                    SelectObject(GetStockObject(NULL_BRUSH)); // not filled
                    Rectangle_(rotation, 10, 0, 80, 50);

                    SelectObject(D.value1___ != 0 ? truepen : falsepen);
                    MoveToEx_(rotation, 0, 10, null);
                    LineTo_(rotation, 10, 10);

                    SelectObject(D.value2___ != 0 ? truepen : falsepen);
                    MoveToEx_(rotation, 0, 40, null);
                    LineTo_(rotation, 10, 40);

                    SelectObject(D.value3___ != 0 ? truepen : falsepen);
                    MoveToEx_(rotation, 40, 50, null);
                    LineTo_(rotation, 40, 60);

                    SelectObject(D.value4___ != 0 ? truepen : falsepen);
                    MoveToEx_(rotation, 80, 10, null);
                    LineTo_(rotation, 90, 10);

                    break;
                }
        }

    }





    // this function is used only if the ASI have a default simulation (visudraw=true) 
    public override void animate___()
    {
        // Toggles value___ every 100 calls. For example, calls 100, 200 and 300 give 1, 0, 1. The
        // count restarts at 0 after each toggle.
        if (++gcount___ == 100)
        {
            gcount___ = 0;
            D.value___ = D.value___ == 0 ? 1 : 0;
        }
    }


    /// <summary>
    /// Every input is compared with seuilpression___ using &gt;=, so a pressure equal to the
    /// threshold counts as on. When a value changes, bits 0 and 1 are set so that both draw___ and
    /// visudraw___ run again.
    /// </summary>
    public override void run___(int iEllapsed, ref double[] matrixin, ref double[] matrixout, ref int[] matrixwrite)
    {
        switch (D.model___)
        {
            case 3:
            case 4:
                {

                    // The four stubs follow inputs 0 to 3 in order, and the redraw bits are set
                    // only when a bit changes.
                    int value1 = matrixin[0] >= D.seuilpression___ ? 1 : 0;
                    if (value1 != D.value1___)
                    {
                        D.value1___ = value1;
                        D.pleaseredraw___ |= ONLYREDRAW + ONLYVISUALISATION;
                    }
                    int value2 = matrixin[1] >= D.seuilpression___ ? 1 : 0;
                    if (value2 != D.value2___)
                    {
                        D.value2___ = value2;
                        D.pleaseredraw___ |= ONLYREDRAW + ONLYVISUALISATION;
                    }
                    int value3 = matrixin[2] >= D.seuilpression___ ? 1 : 0;
                    if (value3 != D.value3___)
                    {
                        D.value3___ = value3;
                        D.pleaseredraw___ |= ONLYREDRAW + ONLYVISUALISATION;
                    }
                    int value4 = matrixin[3] >= D.seuilpression___ ? 1 : 0;
                    if (value4 != D.value4___)
                    {
                        D.value4___ = value4;
                        D.pleaseredraw___ |= ONLYREDRAW + ONLYVISUALISATION;
                    }

                    // The order of the set and reset tests decides which wins when both inputs are
                    // on. For model 3 the reset runs last, so with inputs 0 and 1 both on,
                    // value___ ends at 0. For model 4 the set runs last, so it ends at 1.
                    if (D.model___ == 3)
                    {
                        if (D.value1___ != 0 && D.value___ != 1)
                        {
                            D.pleaseredraw___ |= ONLYREDRAW + ONLYVISUALISATION;
                            D.value___ = 1;
                        }

                        if (D.value2___ != 0 && D.value___ != 0)
                        {

                            D.pleaseredraw___ |= ONLYREDRAW + ONLYVISUALISATION;
                            D.value___ = 0;
                        }
                    }
                    else
                    {
                        if (D.value2___ != 0 && D.value___ != 0)
                        {

                            D.pleaseredraw___ |= ONLYREDRAW + ONLYVISUALISATION;
                            D.value___ = 0;
                        }

                        if (D.value1___ != 0 && D.value___ != 1)
                        {
                            D.pleaseredraw___ |= ONLYREDRAW + ONLYVISUALISATION;
                            D.value___ = 1;
                        }
                    }




                    // Only slot 3 is written. When on it gets value 2 with write code 2; when off
                    // it gets 0 with write code 1.
                    if (D.value___ != 0)
                    {
                        matrixwrite[3] = 2; matrixout[3] = 2; // bouton poussoir normalement ouvert
                    }
                    else
                    {
                        matrixout[3] = 0; matrixwrite[3] = 1;
                    }



                    break;
                }



            // Boucle Usinage
            case 0:
                {
                    // Slots 6 and 7 get fixed values on every call, even when input 3 is below the
                    // threshold.
                    matrixout[7] = 3;
                    matrixwrite[7] = 2;
                    matrixout[6] = 2;
                    matrixwrite[6] = 2;

                    int valuet = matrixin[9] >= D.seuilpression___ ? 1 : 0;
                    if (valuet != D.valuet___)
                    {
                        D.valuet___ = valuet;
                        D.pleaseredraw___ |= ONLYREDRAW + ONLYVISUALISATION;
                    }

                    int valuea = matrixin[0] >= D.seuilpression___ ? 1 : 0;
                    if (valuea != D.valuea___)
                    {
                        D.valuea___ = valuea;
                        D.pleaseredraw___ |= ONLYREDRAW + ONLYVISUALISATION;
                    }




                    // All outputs below are written only while input 3 reaches the threshold.
                    // Otherwise outputs 0, 1 and 8 keep whatever value they last held, and
                    // value___ does not change.
                    if (matrixin[3] >= D.seuilpression___)
                    {
                        // Input 4 sets the latch. Inputs 5 or 2 then reset it, so the reset wins
                        // when both are on in the same call.
                        if (matrixin[4] >= D.seuilpression___ && D.value___ != 1)
                        {
                            D.pleaseredraw___ |= ONLYREDRAW + ONLYVISUALISATION;
                            D.value___ = 1;
                        }

                        if (((matrixin[5] >= D.seuilpression___)) || (matrixin[2] >= D.seuilpression___))
                        {
                            // desec ou fermeture C0
                            if (D.value___ != 0)
                            {
                                D.pleaseredraw___ |= ONLYREDRAW + ONLYVISUALISATION;
                                D.value___ = 0;
                            }
                        }



                        // Outputs 0 and 1 pass on the pressure from input 3 itself, not a 0 or 1
                        // flag.
                        if (D.value___ == 1)
                        {
                            matrixout[1] = matrixin[3]; matrixwrite[1] = 1;
                            matrixout[0] = matrixin[3]; matrixwrite[0] = 1;
                        }
                        else
                        {
                            matrixout[1] = 0; matrixwrite[1] = 1;
                            matrixout[0] = 0; matrixwrite[0] = 1;
                        }

                        // Output 8 needs both the latch and input 9. For example, with the latch
                        // set and input 9 at 120 against a threshold of 100, output 8 carries the
                        // pressure from input 3.
                        if (D.value___ == 1 && matrixin[9] >= D.seuilpression___)
                        {
                            matrixout[8] = matrixin[3]; matrixwrite[8] = 1;
                        }
                        else
                        {
                            matrixout[8] = 0; matrixwrite[8] = 1;
                        }
                    }

                    break;
                }

            // Parallele 4 étapes
            case 1:
                {
                    int value1 = matrixin[0] >= D.seuilpression___ ? 1 : 0;
                    if (value1 != D.value1___)
                    {
                        D.value1___ = value1;
                        D.pleaseredraw___ |= ONLYREDRAW + ONLYVISUALISATION;
                    }

                    int value2 = matrixin[1] >= D.seuilpression___ ? 1 : 0;
                    if (value2 != D.value2___)
                    {
                        D.value2___ = value2;
                        D.pleaseredraw___ |= ONLYREDRAW + ONLYVISUALISATION;
                    }

                    int value3 = matrixin[2] >= D.seuilpression___ ? 1 : 0;
                    if (value3 != D.value3___)
                    {
                        D.value3___ = value3;
                        D.pleaseredraw___ |= ONLYREDRAW + ONLYVISUALISATION;
                    }

                    int value4 = matrixin[3] >= D.seuilpression___ ? 1 : 0;
                    if (value4 != D.value4___)
                    {
                        D.value4___ = value4;
                        D.pleaseredraw___ |= ONLYREDRAW + ONLYVISUALISATION;
                    }

                    // Constant values 4 to 7 with write code 2 are written on every call. The
                    // thresholded inputs only affect the display.
                    matrixout[0] = 4; matrixwrite[0] = 2;
                    matrixout[1] = 5; matrixwrite[1] = 2;
                    matrixout[2] = 6; matrixwrite[2] = 2;
                    matrixout[3] = 7; matrixwrite[3] = 2;

                    break;
                }

            // Normal Marche/Arret
            case 2:
                {
                    // Input 1 feeds value4___ rather than value2___, because the bottom segment
                    // drawn in visudraw___ reads value4___.
                    int value1 = matrixin[0] >= D.seuilpression___ ? 1 : 0;
                    if (value1 != D.value1___)
                    {
                        D.value1___ = value1;
                        D.pleaseredraw___ |= ONLYREDRAW + ONLYVISUALISATION;
                    }

                    int value4 = matrixin[1] >= D.seuilpression___ ? 1 : 0;
                    if (value4 != D.value4___)
                    {
                        D.value4___ = value4;
                        D.pleaseredraw___ |= ONLYREDRAW + ONLYVISUALISATION;
                    }

                    matrixout[0] = 2; matrixwrite[0] = 2;
                    matrixout[1] = 3; matrixwrite[1] = 2;

                    break;
                }

        }

    }



    // OPTIONNAL function allowing to date inputs/outputs exchanging each visu refresh 
    public override int getlinkedconnexion___(uint num, ref uint[] list)
    {
        // Returning 0 reports that no connection is linked, so list is left untouched.
        return 0;
    }






    /*
    * Update the arrays with the positions of all connexion(s) relatively to the position of the ASI
    */
    public override void getconnexion___(ref int[] nconnexion, ref int[] connexiontype, ref decimal[] connexionsx, ref decimal[] connexionsy)
    {
        // nconnexion[0] holds the count, and indices 0 to count-1 must be filled. Models without a
        // case leave the arrays unchanged.
        switch (D.model___)
        {
            default: // need to complete this function if the ASI has I/O to connect
                break;


            case 3:
            case 4:
                {
                    // The four points match the stubs drawn for models 3 and 4, in the order of
                    // inputs 0 to 3 used by run___.
                    nconnexion[0] = 4; // number of I/O connections
                    connexiontype[0] = 1; // type of connexion 1->right left, 2->top bottom
                    connexionsx[0] = 0; // x position of connexion
                    connexionsy[0] = 10; // y position of connexion

                    connexiontype[1] = 1;
                    connexionsx[1] = 0; // x position of connexion
                    connexionsy[1] = 40; // y position of connexion

                    connexiontype[2] = 1;
                    connexionsx[2] = 40; // x position of connexion
                    connexionsy[2] = 60; // y position of connexion

                    connexiontype[3] = 1;
                    connexionsx[3] = 90; // x position of connexion
                    connexionsy[3] = 10; // y position of connexion
                }
                break;



            case 0:
                {
                    // Ten points, where index 9 at (60,140) is the bottom stub whose input run___
                    // reads as matrixin[9].
                    nconnexion[0] = 10; // number of I/O connections
                    connexiontype[0] = 1; // type of connexion 1->right left, 2->top bottom
                    connexionsx[0] = 20; // x position of connexion
                    connexionsy[0] = 0; // y position of connexion

                    connexiontype[1] = 1;
                    connexionsx[1] = 0; // x position of connexion
                    connexionsy[1] = 40; // y position of connexion
                    
                    connexiontype[2] = 1;
                    connexionsx[2] = 0; // x position of connexion
                    connexionsy[2] = 60; // y position of connexion

                    connexiontype[3] = 1;
                    connexionsx[3] = 0; // x position of connexion
                    connexionsy[3] = 80; // y position of connexion

                    connexiontype[4] = 1;
                    connexionsx[4] = 0; // x position of connexion
                    connexionsy[4] = 100; // y position of connexion

                    connexiontype[5] = 1;
                    connexionsx[5] = 80; // x position of connexion
                    connexionsy[5] = 40; // y position of connexion

                    connexiontype[6] = 1;
                    connexionsx[6] = 80; // x position of connexion
                    connexionsy[6] = 60; // y position of connexion

                    connexiontype[7] = 1;
                    connexionsx[7] = 80; // x position of connexion
                    connexionsy[7] = 80; // y position of connexion

                    connexiontype[8] = 1;
                    connexionsx[8] = 80; // x position of connexion
                    connexionsy[8] = 100; // y position of connexion

                    connexiontype[9] = 1;
                    connexionsx[9] = 60; // x position of connexion
                    connexionsy[9] = 140; // y position of connexion

                }
                break;

            case 1:
                {
                    nconnexion[0] = 8; // number of I/O connections
                    connexiontype[0] = 1; // type of connexion 1->right left, 2->top bottom
                    connexionsx[0] = 0; // x position of connexion
                    connexionsy[0] = 20; // y position of connexion
                    
                    connexiontype[1] = 1;
                    connexionsx[1] = 0; // x position of connexion
                    connexionsy[1] = 40; // y position of connexion
                    
                    connexiontype[2] = 1;
                    connexionsx[2] = 0; // x position of connexion
                    connexionsy[2] = 60; // y position of connexion
                    
                    connexiontype[3] = 1;
                    connexionsx[3] = 0; // x position of connexion
                    connexionsy[3] = 80; // y position of connexion

                    connexiontype[4] = 1;
                    connexionsx[4] = 60; // x position of connexion
                    connexionsy[4] = 20; // y position of connexion

                    connexiontype[5] = 1;
                    connexionsx[5] = 60; // x position of connexion
                    connexionsy[5] = 40; // y position of connexion

                    connexiontype[6] = 1;
                    connexionsx[6] = 60; // x position of connexion
                    connexionsy[6] = 60; // y position of connexion

                    connexiontype[7] = 1;
                    connexionsx[7] = 60; // x position of connexion
                    connexionsy[7] = 80; // y position of connexion

                }
                break;

            case 2:
                {
                    nconnexion[0] = 4; // number of I/O connections
                    connexiontype[0] = 1; // type of connexion 1->right left, 2->top bottom
                    connexionsx[0] = 0; // x position of connexion
                    connexionsy[0] = 20; // y position of connexion

                    connexiontype[1] = 1;
                    connexionsx[1] = 0; // x position of connexion
                    connexionsy[1] = 80; // y position of connexion

                    connexiontype[2] = 1;
                    connexionsx[2] = 60; // x position of connexion
                    connexionsy[2] = 20; // y position of connexion

                    connexiontype[3] = 1;
                    connexionsx[3] = 60; // x position of connexion
                    connexionsy[3] = 80; // y position of connexion
                }
                break;

        }
    }




    // this function is used only if the ASI need an ASI editor parameters windows
    public override int getproperties___(int propertie, ref System.Object value)
    {
        // Returns 1 when the property exists and 0 otherwise. Case 3 always reports 0.
        switch (propertie)
        {
            case 0: value = D.largeur___; return 1; // width
            case 1: value = D.hauteur___; return 1; // height
                
            
            case 2: value = D.selectionne___; return 1; // selected
            case 3: value = 0; return 1; // we give here only the new instance point of view; the management of old instance point of view is automatically perfomed by asi (4 next lines)
            case 4:	value = D.rotation___; return 1; // rotation
            case 5: value = D.posx___; return 1; // x position
            case 6: value = D.posy___; return 1; // y position
    
            case 7:	value = D.ref___; return 1; // reference
            case 8: value = D.desi___; return 1; // designation
            case 9: value = D.fourni___; return 1; // supplier

            // This id exposes the redraw bit flags, so the caller can read and reset them.
            case 0x4FFFFFFF:	value = D.pleaseredraw___; return 1; // redraw flags
        }
        return 0;
    }

    // this function is used only if the ASI need an ASI editor parameters windows
    public override int setproperties___(int propertie, System.Object value)
    {
        // Width, height and property 3 are refused with 0. Width and height come only from init___
        // for the model.
        switch (propertie)
        {
            case 0: return 0; // NOT ALLOWED
            case 1: return 0; // NOT ALLOWED

            // The boxed value must be an int, because unboxing a different numeric type throws
            // InvalidCastException.
            case 2: D.selectionne___ = (uint)(int)value; return 1;
            case 3: return 0; // NOT ALLOWED
            case 4: D.rotation___ = (int)value; return 1;
            case 5: D.posx___ = (int)value; return 1;
            case 6: D.posy___ = (int)value; return 1;

            // The chars are copied into a new array of the 512 chars the structure marshals.
            case 7: D.ref___ = asiproperties.stocs(new string((char[])value), 512); return 1;
            case 8: D.desi___ = asiproperties.stocs(new string((char[])value), 512); return 1;
            case 9: D.fourni___ = asiproperties.stocs(new string((char[])value), 512); return 1;

            case 0x4FFFFFFF: D.pleaseredraw___ = (int)value; return 1;
        }
        return 0;
    }







    /*
        * Update the arrays with the "action zone(s)"; a rectangular zone on the display that is sensible to mouse click
        * 'rect' is a (x1,y1,x2,y2) rectangle
        * 'id' returns the zone identifier on the 'nactionzones+1' array.
        */
    public override void getactionzones___(int rotation, ref decimal[] nactionzones, ref int[] rect, ref int[] id)
    {
        // Only model 0 exposes a click zone. For the other models nactionzones[0] is 0.
        uint nzone = 0;

        if (D.model___ == 0)
        {
            // The zone covers the inner square drawn in draw___ for model 0. It is rotated in
            // place, so rect holds screen-oriented coordinates when this returns.
            rect[0] = 30; rect[1] = 30; rect[2] = 40; rect[3] = 40; id[nzone++] = 1; // zone 1 is a switch 
            rotaterect_(rotation, ref rect[0], ref rect[1], ref rect[2], ref rect[3]);
        }

        nactionzones[0] = nzone;
    }





    // MANDATORY FUNCTIONS ----------------------------------------------------------------------------------


    // this function is used for initialization at ASI instanciation
    public override void init___()
    {
        // Only bit 0 is set here. The state overlay is requested later by run___ or setconf___.
        D.pleaseredraw___ |= ONLYREDRAW; // redraw at start
        // Default threshold. With it, an input of 100 counts as on and 99 counts as off.
        D.seuilpression___ = 100;

        D.value___ = 0;

        D.valuet___ = 0;
        D.valuea___ = 0;

        D.value1___ = 0;
        D.value2___ = 0;
        D.value3___ = 0;
        D.value4___ = 0;

        // The sizes must enclose each model's drawing. For example, model 0 reaches y = 140 with
        // its bottom stub. Unknown models keep their previous size.
        switch (D.model___)
        {
            default:
                break;

            case 0: // Boucle d'usinage
                D.largeur___ = 80; D.hauteur___ = 140;
                break;

            case 1: // Parallele 4 étapes
            case 2: // Normal Marche/Arret
                D.largeur___ = 60; D.hauteur___ = 100;
                break;

            case 3: // BP1NO
            case 4: // BP1NC
                D.largeur___ = 90; D.hauteur___ = 50;
                break;
        }

    }

    // this function is used when user click on mouse in the zone defined by getactionzone
    public override void mouseevent___(int _event, int zone)
    {
        // Only mouse up toggles value___, so a full click flips it once. The zone is ignored
        // because model 0 has a single zone.
        switch(_event)
        {
            case 0: break; // mouse DOWN
            case 1: D.value___ = D.value___ != 0 ? 0 : 1; break; // mouse UP
            case 2: break;
        }
    }

    // this function is used when ASI have to be extracted from loaded asb and have binaries incorporated int it
    // the caller give this function a 'rawdata' buffer allocated with rawdatasize bytes
    // ASI can recover its runtime data at a specific location of this buffer for example its previously saved dialog(s) internal data(s)
    public override IntPtr dllinit___(lorvenor.asi asi, ref uint datasize)
    {
        gasi = asi;

        // all 'runtime data' the ASI needed to store in saveable asb MUST be in the structure 'data' 
        D.seuilpression___ = 100;
        // The size comes from the marshalled layout with Pack = 8, including the three 512-char
        // arrays.
        datasize = (uint)Marshal.SizeOf(D);

        // The buffer is kept in the field as well as returned, because validatedata___ copies
        // through it later.
        IntPtr acodata = Marshal.AllocHGlobal((int)datasize); // allocate the same structure usinf native code
        Marshal.StructureToPtr(D, acodata, false); // transfert shared structure content to a ptr that will be held by ASI

        // init other internal elements that are not 'struct CLASS'
        D.desi___ = new char[512];
        D.ref___ = new char[512];
        D.fourni___ = new char[512];

        this.acodata = acodata;
        return acodata;
    }

    // this function synchronize ASI 'runtime data' (copy runtime data from managed code to unmanage buffer). 
    // 'read' true mean runtime data should be read (we retreive runtime data from the code out of system
    // 'read' false mean runtime data should be write (asi is restoring from file)
    public override void validatedata___(bool read)
    {
        // true copies the managed D into the native buffer. false reloads D from the native
        // buffer, overwriting every field.
        if (read) Marshal.StructureToPtr(D, acodata, false); // we read correct datas
        else Marshal.PtrToStructure(acodata, D); // we write correct datas
    }

    // this function is optional and is used when the ASI has various models (or configuration)
    // it can be usefull for the ASI itself to for example memorize the index of current model choice...
    // caller do not care where is the memory allocated, ASI can return an existing location or allocate a new one
    // caller care only of: (1)what the string it want to display in gui as model column name, (2)how many model available
    public override System.Object getconf___(out uint model, out Int32 nmodel)
    {
        properties P = new properties();
        model = D.model___;
        // NMODELS must match the number of model cases handled in draw___, run___ and init___.
        nmodel = NMODELS;
        return P;
    }

    // this function is used when caller want to set a new configuration corresponding to a configuration entry (here setting a new model)
    // 'model' indicate which model is requested, if uint.MaxValue caller only want to return a pointer on configuration data
    // 'p' indicate a pointer on the configuration data corresponding to the model index
    public override int setconf___(uint model, System.Object P)
    {
        int returncode = 0;
        // uint.MaxValue is only a query. Choosing the current model again changes nothing and
        // returns 0.
        if ((model != uint.MaxValue) && (D.model___ != model))
        {
            // Bits 0 to 3 are all set so that everything is redrawn. Returning 2 reports that the
            // model changed.
            D.pleaseredraw___ |= ONLYREDRAW + ONLYVISUALISATION + ONLYMODEL + ONLYVALIDATEDATA;
            D.model___ = model;
            returncode |= 2;
        }
        return returncode;
    }
}
