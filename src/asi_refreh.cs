/*
 * Implements a drawable component for the lorvenor.asi host, with three models that share a 60 by
 * 40 outline and two side connection points. All of its state lives in the nested datas object D,
 * which dllinit___ mirrors into an unmanaged block and validatedata___ copies in either direction.
 * run___ turns two input values into on/off states against a threshold and raises bits in
 * pleaseredraw___. draw___ clears bit 0 and paints the static symbol, and visudraw___ clears bit 1
 * and colours the two leads. Size, position, texts, connection points and model changes are
 * answered through numeric codes in getproperties___, setproperties___, getconnexion___ and
 * setconf___.
 */
using System;
using System.Runtime.InteropServices;

public class asi_refreh : lorvenor.asi.asiobj
{
    /// <summary>
    /// Every method reads and writes this one instance, and getD hands the same reference to the
    /// host.
    /// </summary>
    public datas D = new datas();
    /// <summary>
    /// Reported by getconf___ and matching the three model cases 0, 1 and 2 handled everywhere
    /// below.
    /// </summary>
    static int NMODELS = 3;
    public override object getD()
    {
        return (D);
    }
    /// <summary>
    /// Counts animate___ calls and is reset to 0 each time it reaches 20.
    /// </summary>
    private int gcount___;
    /// <summary>
    /// Unmanaged block returned by dllinit___, which validatedata___ copies to and from.
    /// </summary>
    private IntPtr acodata;
    /// <summary>
    /// Sequential layout means the field order below is the byte layout that Marshal.SizeOf
    /// measures and StructureToPtr writes, so adding or reordering fields changes the unmanaged
    /// block.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack=8, CharSet=CharSet.Ansi)]
    public class datas
    {
        public int posx___=0;
        public int posy___=0;
        public uint rotation___=0;
        public uint largeur___=0;
        public uint hauteur___=0;
        public int selectionne___=0;
        public uint model___=0;
        /// <summary>
        /// The states take -1 for unknown, 0 for off, and 1 for on, and visudraw___ picks a pen
        /// from them.
        /// </summary>
        public int etat1___ = 0;
        public int etat2___ = 0;
        /// <summary>
        /// Strict upper threshold applied to both inputs in run___, set to 400.0 by init___.
        /// </summary>
        public double seuilpression___;
        [MarshalAs(UnmanagedType.ByValArray,SizeConst=512)]
        public char[] desi___=null;
        [MarshalAs(UnmanagedType.ByValArray,SizeConst=512)]
        public char[] ref___=null;
        [MarshalAs(UnmanagedType.ByValArray,SizeConst=512)]
        public char[] fourni___=null;
        public double fetat1___=0;
        public uint color___=0;
        public int unit___=0;
        public uint remplissage___=0;
        /// <summary>
        /// Bit flags: draw___ clears bit 0, visudraw___ clears bit 1, and run___, init___ and
        /// setconf___ set them.
        /// </summary>
        public int pleaseredraw___=0;
    }
    /// <summary>
    /// Empty type whose only use is the object returned by getconf___.
    /// </summary>
    class properties
    {
    }

    /// <summary>
    /// Paints the fixed symbol for the current model in local coordinates; every primitive takes
    /// rotation so the host transform is applied per point.
    /// </summary>
    public override void draw___( lorvenor.asi.gdiobj staticpen, lorvenor.asi.gdiobj mobilpen, lorvenor.asi.gdiobj connexionpen, int rotation) 
    {
        // The mask 254 keeps bits 1 to 7 only, so bit 0 and any bit above 7 are cleared.
        D.pleaseredraw___ &= 254;
        lorvenor.asi.resetminmax();
        SelectObject(staticpen);
        switch(D.model___)
        {
            // A model outside 0 to 2 draws nothing at all.
            default:
                return;
            
            case 0:
            {
                // Holds three x,y vertices and is refilled before each Polygon_ call.
                decimal[,] polyg = new decimal[3,2];

                // Ligne guide hauteur = 2 * hauteur
                MoveToEx_(rotation,0,20,null);
                // Traces the lead from x 0 to 10 and then the diamond (10,20), (30,40), (50,20),
                // (30,0). The final LineTo runs back across the diamond to x 60, giving the right
                // lead.
                LineTo_(rotation,10,20);
                LineTo_(rotation,30,40);
                LineTo_(rotation,50,20);
                LineTo_(rotation,30,0);
                LineTo_(rotation,10,20);
                LineTo_(rotation,60,20);

                SelectObject(GetStockObject(BLACK_BRUSH));

                // This triangle has its tip at the centre (30,20) and its base from x 28 to 32 at
                // y 30. The next one tips at the top (30,0) with its base at y 10.
                polyg[0, 0] = 30; polyg[0, 1] = 20; // up arrows
                polyg[1, 0] = 32; polyg[1, 1] = 30;
                polyg[2, 0] = 28; polyg[2, 1] = 30;

                Polygon_(rotation, polyg, 3);

                polyg[0, 0] = 30; polyg[0, 1] = 00; // up arrows
                polyg[1, 0] = 32; polyg[1, 1] = 10;
                polyg[2, 0] = 28; polyg[2, 1] = 10;

                Polygon_(rotation, polyg, 3);

                SelectObject(GetStockObject(NULL_BRUSH));

                // The vertical axis spans the full height from y 0 to 40 and passes through both
                // filled triangles.
                MoveToEx_(rotation,30,00,null);
                LineTo_(rotation,30,40);

                // The small figure drawn from here on, two slanted strokes, a diamond centred at
                // (49,39), a square and ticks, is identical in all three models.
                MoveToEx_(rotation,37,33,null);
                LineTo_(rotation,42,38);
    
                MoveToEx_(rotation,43,27,null);
                LineTo_(rotation,48,32);
     
                MoveToEx_(rotation,41,39,null);
                LineTo_(rotation,49,47);
                LineTo_(rotation,57,39);
                LineTo_(rotation,49,31);
                LineTo_(rotation,41,39);

                MoveToEx_(rotation,45,42,null);
                LineTo_(rotation,50,42);
                LineTo_(rotation,50,37);
                LineTo_(rotation,45,37);
                LineTo_(rotation,45,42);

                SelectObject(GetStockObject(BLACK_BRUSH));

                polyg[0, 0] = 48; polyg[0, 1] = 41;
                polyg[1, 0] = 49; polyg[1, 1] = 39;
                polyg[2, 0] = 47; polyg[2, 1] = 39;

                Polygon_(rotation, polyg, 3);
    
                SelectObject(GetStockObject(NULL_BRUSH));

                MoveToEx_(rotation,48,39,null);
                LineTo_(rotation,48,37);

                MoveToEx_(rotation,50,39,null);
                LineTo_(rotation,51,39);
                MoveToEx_(rotation,52,39,null);
                LineTo_(rotation,53,39);

                MoveToEx_(rotation,54,36,null);
                LineTo_(rotation,54,38);
                LineTo_(rotation,51,42);

                MoveToEx_(rotation,54,42,null);
                LineTo_(rotation,54,40);

                return;
            }
            case 1:
            {
                // Model 1 tips its triangles at the top and bottom corners, (30,0) and (30,40),
                // and stops the axis at y 30, at the lower triangle's base.
                decimal[,] polyg = new decimal[3,2];


                // Ligne guide hauteur = 2 * hauteur
                MoveToEx_(rotation,0,20,null);
                LineTo_(rotation,10,20);
                LineTo_(rotation,30,40);
                LineTo_(rotation,50,20);
                LineTo_(rotation,30,0);
                LineTo_(rotation,10,20);
                LineTo_(rotation,60,20);

                SelectObject(GetStockObject(BLACK_BRUSH));

                polyg[0, 0] = 30; polyg[0, 1] = 00; // up arrows
                polyg[1, 0] = 32; polyg[1, 1] = 10;
                polyg[2, 0] = 28; polyg[2, 1] = 10;

                Polygon_(rotation, polyg, 3);

                polyg[0, 0] = 30; polyg[0, 1] = 40; // down arrows
                polyg[1, 0] = 32; polyg[1, 1] = 30;
                polyg[2, 0] = 28; polyg[2, 1] = 30;

                Polygon_(rotation, polyg, 3);

                MoveToEx_(rotation,30,00,null);
                LineTo_(rotation,30,30);

                // rotation arrows
                MoveToEx_(rotation,15,15,null);
                LineTo_(rotation,15,00);
                polyg[0, 0] = 15; polyg[0, 1] = 00; // up arrows
                polyg[1, 0] = 10; polyg[1, 1] = -5;
                polyg[2, 0] = 20; polyg[2, 1] = -5;

                Polygon_(rotation, polyg, 3);

                MoveToEx_(rotation,45,15,null);
                LineTo_(rotation,45,00);
                // Unlike the left head, this triangle spans x 40 to 50 along y 0 with its tip at
                // (45,-5).
                polyg[0, 0] = 40; polyg[0, 1] = 00; // up arrows
                polyg[1, 0] = 45; polyg[1, 1] = -5;
                polyg[2, 0] = 50; polyg[2, 1] = 00;

                Polygon_(rotation, polyg, 3);

                // NULL_BRUSH is selected only here, so the axis at 159 and the side arrows are
                // drawn while the black brush is still selected.
                SelectObject(GetStockObject(NULL_BRUSH));

                MoveToEx_(rotation,37,33,null);
                LineTo_(rotation,42,38);
    
                MoveToEx_(rotation,43,27,null);
                LineTo_(rotation,48,32);
     
                MoveToEx_(rotation,41,39,null);
                LineTo_(rotation,49,47);
                LineTo_(rotation,57,39);
                LineTo_(rotation,49,31);
                LineTo_(rotation,41,39);

                MoveToEx_(rotation,45,42,null);
                LineTo_(rotation,50,42);
                LineTo_(rotation,50,37);
                LineTo_(rotation,45,37);
                LineTo_(rotation,45,42);

                SelectObject(GetStockObject(BLACK_BRUSH));

                polyg[0, 0] = 48; polyg[0, 1] = 41;
                polyg[1, 0] = 49; polyg[1, 1] = 39;
                polyg[2, 0] = 47; polyg[2, 1] = 39;

                Polygon_(rotation, polyg, 3);
    
                SelectObject(GetStockObject(NULL_BRUSH));

                MoveToEx_(rotation,48,39,null);
                LineTo_(rotation,48,37);

                MoveToEx_(rotation,50,39,null);
                LineTo_(rotation,51,39);
                MoveToEx_(rotation,52,39,null);
                LineTo_(rotation,53,39);

                MoveToEx_(rotation,54,36,null);
                LineTo_(rotation,54,38);
                LineTo_(rotation,51,42);

                MoveToEx_(rotation,54,42,null);
                LineTo_(rotation,54,40);

                return;
            }
            case 2:
            {
                // Model 2 is model 1 without the two side arrows.
                decimal[,] polyg = new decimal[3,2];

                // Ligne guide hauteur = 2 * hauteur
                MoveToEx_(rotation,0,20,null);
                LineTo_(rotation,10,20);
                LineTo_(rotation,30,40);
                LineTo_(rotation,50,20);
                LineTo_(rotation,30,0);
                LineTo_(rotation,10,20);
                LineTo_(rotation,60,20);

                SelectObject(GetStockObject(BLACK_BRUSH));

                polyg[0, 0] = 30; polyg[0, 1] = 00; // up arrows
                polyg[1, 0] = 32; polyg[1, 1] = 10;
                polyg[2, 0] = 28; polyg[2, 1] = 10;

                Polygon_(rotation, polyg, 3);

                polyg[0, 0] = 30; polyg[0, 1] = 40; // down arrows
                polyg[1, 0] = 32; polyg[1, 1] = 30;
                polyg[2, 0] = 28; polyg[2, 1] = 30;

                Polygon_(rotation, polyg, 3);
               
                SelectObject(GetStockObject(NULL_BRUSH));

                MoveToEx_(rotation,30,00,null);
                LineTo_(rotation,30,30);

                MoveToEx_(rotation,37,33,null);
                LineTo_(rotation,42,38);
    
                MoveToEx_(rotation,43,27,null);
                LineTo_(rotation,48,32);
     
                MoveToEx_(rotation,41,39,null);
                LineTo_(rotation,49,47);
                LineTo_(rotation,57,39);
                LineTo_(rotation,49,31);
                LineTo_(rotation,41,39);

                MoveToEx_(rotation,45,42,null);
                LineTo_(rotation,50,42);
                LineTo_(rotation,50,37);
                LineTo_(rotation,45,37);
                LineTo_(rotation,45,42);

                SelectObject(GetStockObject(BLACK_BRUSH));

                polyg[0, 0] = 48; polyg[0, 1] = 41;
                polyg[1, 0] = 49; polyg[1, 1] = 39;
                polyg[2, 0] = 47; polyg[2, 1] = 39;

                Polygon_(rotation, polyg, 3);
    
                SelectObject(GetStockObject(NULL_BRUSH));

                MoveToEx_(rotation,48,39,null);
                LineTo_(rotation,48,37);

                MoveToEx_(rotation,50,39,null);
                LineTo_(rotation,51,39);
                MoveToEx_(rotation,52,39,null);
                LineTo_(rotation,53,39);

                MoveToEx_(rotation,54,36,null);
                LineTo_(rotation,54,38);
                LineTo_(rotation,51,42);

                MoveToEx_(rotation,54,42,null);
                LineTo_(rotation,54,40);
                return;
            }
        }
    }


    /// <summary>
    /// Redraws only the two leads, each in the pen that matches its state, over the symbol from
    /// draw___.
    /// </summary>
    public override void visudraw___( lorvenor.asi.gdiobj truepen, lorvenor.asi.gdiobj falsepen, lorvenor.asi.gdiobj unknowpen, int rotation)
    {  
        // The mask 253 clears bit 1 and keeps bits 0 and 2 to 7.
        D.pleaseredraw___ &= 253;
        switch(D.model___)
        {
            default:
                break;
            case 0:
                // The state -1 selects unknowpen and 0 selects falsepen; any other value, not only
                // 1, selects truepen.
                if(D.etat1___ == -1) SelectObject(unknowpen);
                else if(D.etat1___ == 0) SelectObject(falsepen);
                else SelectObject(truepen);
                MoveToEx_(rotation,0,20,null);
                LineTo_(rotation,10,20);

                if(D.etat2___ == -1) SelectObject(unknowpen);
                else if(D.etat2___ == 0) SelectObject(falsepen);
                else SelectObject(truepen);

                // The right lead follows etat2___ and the left lead follows etat1___, and they use
                // the same endpoints that getconnexion___ reports.
                MoveToEx_(rotation,50,20,null);
                LineTo_(rotation,60,20);
            break;
            case 1:
                if(D.etat1___ == -1) SelectObject(unknowpen);
                else if(D.etat1___ == 0) SelectObject(falsepen);
                else SelectObject(truepen);
                MoveToEx_(rotation,0,20,null);
                LineTo_(rotation,10,20);

                if(D.etat2___ == -1) SelectObject(unknowpen);
                else if(D.etat2___ == 0) SelectObject(falsepen);
                else SelectObject(truepen);

                MoveToEx_(rotation,50,20,null);
                LineTo_(rotation,60,20);
            break;
            case 2:
                if(D.etat1___ == -1) SelectObject(unknowpen);
                else if(D.etat1___ == 0) SelectObject(falsepen);
                else SelectObject(truepen);
                MoveToEx_(rotation,0,20,null);
                LineTo_(rotation,10,20);

                if(D.etat2___ == -1) SelectObject(unknowpen);
                else if(D.etat2___ == 0) SelectObject(falsepen);
                else SelectObject(truepen);

                MoveToEx_(rotation,50,20,null);
                LineTo_(rotation,60,20);
            break;
        }
    }
       
    /// <summary>
    /// Toggles etat1___ once every 20 calls without setting any redraw bit.
    /// </summary>
    public override void animate___()
    {
        if(++gcount___ >= 20)
        {   
            // Any nonzero value becomes 0. Starting from -1, the 20th call gives 0 and the 40th
            // gives 1.
            D.etat1___ = D.etat1___ != 0 ? 0 : 1;
            gcount___ = 0;
        }
    }



    /// <summary>
    /// Maps two inputs to two on/off states; the arrays must hold at least two inputs and one
    /// output slot.
    /// </summary>
    public override void run___(int iEllapsed, ref double[] matrixin, ref double[] matrixout, ref int[] matrixwrite)
    {
        switch(D.model___)
        {
            case 0:
            case 1:
            case 2:
                // Writes the same constants on every step for models 0 to 2, and leaves the
                // outputs untouched for any other model.
                matrixwrite[0] = 2;
                matrixout[0] = 1.0;
                     
                // The comparison is strict, so with the threshold at 400.0 an input of 400.0 gives
                // 0 and 400.1 gives 1.
                int v = matrixin[0] > D.seuilpression___ ? 1 : 0;
                if(v != D.etat1___)
                {
                    D.etat1___ = v;
                    // Bits 0 and 1 are both set, so both the symbol and the port colours are
                    // redrawn.
                    D.pleaseredraw___ |= ONLYREDRAW + ONLYVISUALISATION;
                }
                
                // The second input drives etat2___ the same way, and redraw bits are raised only
                // when a state actually changes.
                v = matrixin[1] > D.seuilpression___ ? 1 : 0;
                if(v != D.etat2___)
                {
                    D.etat2___ = v;
                    D.pleaseredraw___ |= ONLYREDRAW + ONLYVISUALISATION;
                }
                break;
        }
    }

    /// <summary>
    /// Reports the connection points in the same local coordinates as draw___, and the arrays need
    /// room for two entries.
    /// </summary>
    public override void getconnexion___(ref int[] nconnexion, ref int[] connexiontype, ref decimal[] connexionsx, ref decimal[] connexionsy)
    {
        uint nconn = 0;
        switch(D.model___)
        {
            case 0:
            case 1:
            case 2:
                // Both points are of type 3 and sit at the lead ends, (0,20) and (60,20).
                connexiontype[nconn] = 3;
                connexionsx[nconn] = 0;
                connexionsy[nconn++] = 20;

                connexiontype[nconn] = 3;
                connexionsx[nconn] = 60;
                connexionsy[nconn++] = 20;
            break;
        }
        // This is 2 for models 0 to 2 and 0 otherwise.
        nconnexion[0] = (int)nconn;
    }
    
    /// <summary>
    /// Returns 1 when the code is known and fills value, and returns 0 otherwise.
    /// </summary>
    public override int getproperties___(int propertie, ref object value)
    {
        switch(propertie)
        {
            case 1342177279: value = D.pleaseredraw___; return 1;
            // A fixed unsigned constant that does not depend on the instance.
            case 1719109785: value = 2147483650u; return 1;
            case 0: value = D.largeur___; return 1;
            // The height is doubled, so 20 gives 40. For a model outside 0 to 2, value is left as
            // the caller passed it but 1 is still returned.
            case 1:
                switch(D.model___)
                {
                    case 0:
                    case 1:
                    case 2:
                        value = D.hauteur___ * 2; break;
                }
            return 1;
            case 2: value = D.selectionne___; return 1;
            case 3: value = 0; return 1;
            case 4: value = D.rotation___; return 1;
            case 5: value = D.posx___; return 1;
            case 6: value = D.posy___; return 1;
            // These return the arrays held in D, so a caller that writes into them changes the
            // component's text directly.
            case 7: value = D.ref___; return 1;
            case 8: value = D.desi___; return 1;
            case 9: value = D.fourni___; return 1;
        }
        return 0;
    }         
    
    /// <summary>
    /// Returns 1 when the value is accepted. Width and height are rejected, and code 3 is accepted
    /// but ignored.
    /// </summary>
    public override int setproperties___(int propertie, object value)
    {
        switch(propertie)
        {
            case 1342177279: D.pleaseredraw___ = (int)value; return 1;
            case 1719109785: return 0;
            case 0: return 0;
            case 1: return 0;
            case 2: D.selectionne___ = (int)value; return 1;
            case 3: return 1;
            // The value must box an int; a boxed uint would throw InvalidCastException at the
            // unboxing step.
            case 4: D.rotation___ = (uint)(int)value; return 1;
            case 5: D.posx___ = (int)value; return 1;
            case 6: D.posy___ = (int)value; return 1;
            // The char array is turned into a string and passed to stocs with 512, the same size
            // as the marshalled arrays.
            case 7: D.ref___ = asiproperties.stocs(new string((char[])value), 512); return 1;
            case 8: D.desi___ = asiproperties.stocs(new string((char[])value), 512); return 1;
            case 9: D.fourni___ = asiproperties.stocs(new string((char[])value), 512); return 1;
            // The unit can be set here but getproperties___ has no code that reads it back.
            case 513: D.unit___ = (int)value; return 1;
        }
        return 0;
    }

    
    /// <summary>
    /// The component exposes no clickable zones.
    /// </summary>
    public override void getactionzones___(int rotation, ref decimal[] nactionzones, ref int[] rect, ref int[] id)
    {
        nactionzones[0] = 0; 
    } 

    
    /// <summary>
    /// Starts both states as unknown so the leads use unknowpen until run___ first compares the
    /// inputs.
    /// </summary>
    public override void init___()
    {
        D.pleaseredraw___ |= ONLYREDRAW;
        D.etat1___ = -1; 
        D.etat2___ = -1; 
        D.seuilpression___ = 400.0;
    }     
              
    
    /// <summary>
    /// Accepts and ignores every event, which matches the empty zone list above.
    /// </summary>
    public override void mouseevent___(int _event, int zone)
    {  
    }     

    
    /// <summary>
    /// Sets the fixed size, allocates an unmanaged block of exactly Marshal.SizeOf(D) bytes, copies
    /// D into it, and returns the block and its size to the host.
    /// </summary>
    public override IntPtr dllinit___(lorvenor.asi asi, ref uint datasize)
    {
        gasi = asi;    
        D.hauteur___ = 20u; 
        D.largeur___ = 60u;
        datasize = (uint)Marshal.SizeOf(D);
        IntPtr paco = Marshal.AllocHGlobal((int)datasize);
        Marshal.StructureToPtr(D, paco, false);
        
        // These values are set after the copy at 495, so the unmanaged block holds them only after
        // the next validatedata___(true).
        D.etat1___ = -1;
        D.etat2___ = -1;
        D.color___ = lorvenor.asi.RGB(255u, 255u, 0u);
        D.desi___ = new char[512];
        D.ref___ = new char[512];
        D.fourni___ = new char[512];
        
        acodata = paco;
               
        return(paco);
    }


    /// <summary>
    /// A true argument copies managed D into the block, and false reads the block back into D.
    /// </summary>
    public override void validatedata___(bool read)
    {
        if(read)
        {
            Marshal.StructureToPtr(D, acodata, false);
        }
        else
        {
            Marshal.PtrToStructure(acodata, D);       
        }
    }
    
    
    /// <summary>
    /// Returns the current model and the model count along with an empty properties instance.
    /// </summary>
    public override object getconf___(out uint model, out int nmodel)
    {
        properties frm = new properties();
        model = D.model___;
        nmodel = NMODELS;
        return(frm);
    }
    
    /// <summary>
    /// Returns 2 when the model changed and 0 otherwise.
    /// </summary>
    public override int setconf___(uint model, object P)
    {
        int rt = 0;
        // uint.MaxValue is taken as no model given. No range check is made, so a model of 3 or
        // more makes draw___ paint nothing and getconnexion___ report zero points.
        if(model != uint.MaxValue)
        {
            if(D.model___ != model)
            {
                // The four low redraw bits are set, so every layer is refreshed after a
                // model switch.
                D.pleaseredraw___ |= ONLYREDRAW + ONLYVISUALISATION + ONLYMODEL + ONLYVALIDATEDATA;
                D.model___ = model;
                rt |= 2;
            }
        }
        return (rt);
    }
}
