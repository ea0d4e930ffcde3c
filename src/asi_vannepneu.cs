/*
 * Defines a two-port drawable component for the lorvenor asi framework that also takes part in a
 * simulation step. run___ writes matrix connect or block entries from D.etatvanne and sets
 * D.etat1___ and D.etat2___ by comparing two input values with D.seuilpression___. draw___ traces
 * the outline for the current etatvanne, and visudraw___ colours the two stubs from the etat
 * flags. A double click toggles D.ouvferm and sets etatvanne to match, so the next run___ writes
 * different matrix entries. All state sits in the marshalled datas instance D, mirrored into an
 * unmanaged block by dllinit___ and validatedata___, with redraw requests kept as bits in
 * D.pleaseredraw___.
 */
using System.Runtime.InteropServices;
using System;
using lorvenor;
using static lorvenor.asi;

public class asi_vannepneu : asiobj
{
    // ============================================================= CONF -------------------------------
    private const int NMODELS = 1;
    /// <summary>
    /// Empty configuration holder returned by getconf___, so setconf___ has only the model number
    /// to act on.
    /// </summary>
    private class properties
    {
    }
    // ============================================================= DATA -------------------------------
    [StructLayout(LayoutKind.Sequential, Pack = 8)] 
    public class datas
    {
        /// <summary>
        /// Field order and types fix the sequential layout that Marshal copies to and from the
        /// unmanaged block; changing them changes datasize and every later offset.
        /// </summary>
        public int ouvferm, etatvanne, peint;
        public int posx___, posy___;
        public uint rotation___, largeur___, hauteur___;
        public int selectionne___;
        public uint model___;
        public uint truecolor___, falsecolor___;
        public int etat1___, etat2___;
        public double seuilpression___;
        /// <summary>
        /// Each text field is marshalled inline as 512 chars, the size setproperties___ passes to
        /// asiproperties.stocs.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 512)] public char[] desi___;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 512)] public char[] ref___;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 512)] public char[] fourni___;
        public uint instance___;
        public uint num___;
        /// <summary>
        /// pleaseredraw___ holds bits: bit 0 (1) is cleared by draw___ and bit 1 (2) by
        /// visudraw___, so 3 becomes 0 after both have run.
        /// </summary>
        public int lastouvferm, pleaseredraw___;
    }
    public datas	D = new datas();
    /// <summary>
    /// Counts animate___ calls and is reset to 0 each time it reaches 20.
    /// </summary>
    private int	gcount___ = 0;
    /// <summary>
    /// Unmanaged copy of D allocated in dllinit___ and synchronised by validatedata___.
    /// </summary>
    private IntPtr acodata;

    // redefinition of getters ----------------------------------------- 
    public override Object getD() { return D; }

    // draw --------------------------------------------------------------
    public override void draw___(gdiobj staticpen, gdiobj mobilpen, gdiobj connexionpen, int rotation)
    {
        // Clearing only bit 0 keeps a stub redraw requested by run___ pending for visudraw___.
        D.pleaseredraw___ &= 0xFE;	
        resetminmax();
        SelectObject(staticpen);
        if (D.model___ == 0)
        {
            decimal[,] p3=new decimal[3,2];
            // etatvanne 0 draws the outline with both triangles filled and a short stem; 1 draws
            // it open with the stem reaching y 0; any other value draws no shape.
            if (D.etatvanne == 0)
            {
                MoveToEx_(rotation,5m,3m);
                LineTo_(rotation,5m,17m);
                LineTo_(rotation,35m,3m);
                LineTo_(rotation,35m,17m);
                LineTo_(rotation,5m,3m);
                MoveToEx_(rotation,0m,10m);
                LineTo_(rotation,5m,10m);
                MoveToEx_(rotation,35m,10m);
                LineTo_(rotation,40m,10m);
                MoveToEx_(rotation,20m,4m);
                LineTo_(rotation,20m,10m);
                MoveToEx_(rotation,16m,5m);
                
                LineTo_(rotation,24m,3m);

                // The black brush is active only for the two triangles and is set back to
                // NULL_BRUSH afterwards.
                SelectObject(GetStockObject(BLACK_BRUSH));
                p3[0,0]=5m;p3[0,1]=3m;p3[1,0]=5m;p3[1,1]=17m;p3[2,0]=20m;p3[2,1]=10m;
                Polygon_(rotation, p3, 3);
                p3[0,0]=20m;p3[0,1]=10m;p3[1,0]=35m;p3[1,1]=3m;p3[2,0]=35m;p3[2,1]=17m;
                Polygon_(rotation, p3, 3);
                SelectObject(GetStockObject(NULL_BRUSH));
            }
            if (D.etatvanne == 1)
            {
                MoveToEx_(rotation,5m,3m);
                LineTo_(rotation,5m,17m);
                LineTo_(rotation,35m,3m);
                LineTo_(rotation,35m,17m);
                LineTo_(rotation,5m,3m);
                MoveToEx_(rotation,0m,10m);
                LineTo_(rotation,5m,10m);
                MoveToEx_(rotation,35m,10m);
                LineTo_(rotation,40m,10m);
                MoveToEx_(rotation,20m,0m);
                LineTo_(rotation,20m,10m);
                
                MoveToEx_(rotation,16m,0m);
                LineTo_(rotation,24m,0m);
            }            
        }
    }
    

    public override void visudraw___(gdiobj truepen, gdiobj falsepen, gdiobj unknowpen, int rotation)
    {
        // 0xFD clears bit 1 only, leaving an outline request in bit 0 intact.
        D.pleaseredraw___ &= 0xFD;
        if (D.model___ == 0)
        {
            // The left stub follows etat1___ and the right stub follows etat2___, nonzero drawing
            // with truepen and zero with falsepen, so the four branches cover every pair.
            if (D.etat1___ == 0 && D.etat2___ == 0)
            {
                SelectObject(falsepen);
                MoveToEx_(rotation,0m,10m);
                LineTo_(rotation,5m,10m);
                MoveToEx_(rotation,35m,10m);
                LineTo_(rotation,40m,10m);	    
            }
            if (D.etat1___ == 0 && D.etat2___ != 0)
            {
                SelectObject(falsepen);
                MoveToEx_(rotation,0m,10m);
                LineTo_(rotation,5m,10m);
                SelectObject(truepen);
                MoveToEx_(rotation,35m,10m);
                LineTo_(rotation,40m,10m);	    
            }
            if (D.etat1___ != 0 && D.etat2___ == 0)
            {
                SelectObject(truepen);
                MoveToEx_(rotation,0m,10m);
                LineTo_(rotation,5m,10m);
                SelectObject(falsepen);
                MoveToEx_(rotation,35m,10m);
                LineTo_(rotation,40m,10m);	    
            }
            if (D.etat1___ != 0 && D.etat2___ != 0)
            {
                SelectObject(truepen);
                MoveToEx_(rotation,0m,10m);
                LineTo_(rotation,5m,10m);
                MoveToEx_(rotation,35m,10m);
                LineTo_(rotation,40m,10m);	    
            }
        }
    }

    // -------------------------------------------------------------------- 
    public override void animate___()
    {
        // Every 20th call flips etat1___, but with model 0 the next run___ call recomputes it from
        // matrixin[0], so the flip only lasts until then.
        if (++gcount___ >= 20)
        {
            D.etat1___ = (D.etat1___ != 0) ? 0 : 1 ;
            gcount___ = 0;
        }
    }

    // ------------------------------------------------------------- 
    public override void run___(int iEllapsed, 
		ref double[]		matrixin, ref double[]		matrixout, ref int[] matrixwrite)
    {
	// A model other than 0 leaves the output arrays and both state flags untouched.
	if (D.model___ == 0)
	{
        // etatvanne 0 marks only entry 0 as ASI_MATRIX_CONNECT with output 1.0; etatvanne 1 marks
        // entries 0 and 1 as ASI_MATRIX_BLOCK with 0.0; other values write nothing, and the arrays
        // need at least two entries.
        if (D.etatvanne == 0)
        {
	        matrixwrite[0] = ASI_MATRIX_CONNECT;
	        matrixout[0] = 1.0;
	    }
        if (D.etatvanne == 1)
        {
	        matrixwrite[0] = ASI_MATRIX_BLOCK;
	        matrixout[0] = 0.0;
	        matrixwrite[1] = ASI_MATRIX_BLOCK;
	        matrixout[1] = 0.0;
	    }
	    // algo de gestion 
        int v1 = ((matrixin[0] > D.seuilpression___) ? 1 : 0);
        // Only a value strictly above the threshold counts as 1: with the default 400.0, an input
        // of 450 gives 1 and exactly 400 gives 0; a change ORs in bit 1 so only the stubs are
        // repainted.
        if (v1 != D.etat1___) {
            D.etat1___ = v1;
            D.pleaseredraw___ |= 2;
        }
        
        // Port 2 pressure is read from input index 1, the second connection.
        int v2 = ((matrixin[1] > D.seuilpression___) ? 1 : 0);
        // Checked independently of etat1___, so either stub can change colour on its own.
        if (v2 != D.etat2___) {
            D.etat2___ = v2;
            D.pleaseredraw___ |= 2;
        }

	}
    }
    
    // ----------------------------------------------------------- 
    public override void getconnexion___(
				ref int[]	nconnexion, ref int[] connexiontype,
				ref decimal[]	connexionsx, ref decimal[]	connexionsy)
    {
    // The caller's arrays must hold at least two entries; model 0 reports (0,10) and (40,10), both
    // type 1, and any other model a count of 0.
    uint nlocalconn = 0;
	if (D.model___ == 0)
	{
	    connexiontype[nlocalconn] = 1;
	    connexionsx[nlocalconn] = 0m;
	    connexionsy[nlocalconn] = 10m;
	    nlocalconn++;
	    connexiontype[nlocalconn] = 1;
	    connexionsx[nlocalconn] = 40m;
	    connexionsy[nlocalconn] = 10m;
	    nlocalconn++;
	}
	nconnexion[0] = (int)nlocalconn;
    }

    // ------------------ Get properties ------------------ 
    public override int getproperties___(int propertie, ref Object value)
    {
        // Returns 1 for a known property and 0 otherwise, leaving value untouched for unknown ids.
        switch (propertie)
        {
            // general
            case (int)propertyname.pleaseredraw___: value = D.pleaseredraw___; return 1;
            case (int)propertyname.largeur___: value = D.largeur___ ; return 1;
            // With a model other than 0, value keeps what the caller passed but 1 is still
            // returned.
            case (int)propertyname.hauteur___: if (D.model___ == 0) value = D.hauteur___; return 1;
            case (int)propertyname.selectionne___: value = D.selectionne___; return 1;
            case (int)propertyname.horizontal___: value = 0; return 1;
            case (int)propertyname.rotation___: value = D.rotation___; return 1;
            case (int)propertyname.posx___: value = D.posx___; return 1;
            case (int)propertyname.posy___: value = D.posy___; return 1;
            case (int)propertyname.ref___: value = D.ref___; return 1;
            case (int)propertyname.desi___: value = D.desi___; return 1;
            case (int)propertyname.fourni___: value = D.fourni___; return 1;
        }
        return 0;
    }

    // ------------------ Set properties ------------------
    public override int setproperties___(int propertie, Object value)
    {
	    // Only the generic properties are accepted here; etatvanne, etat1 and etat2 are not
	    // listed, so they return 0 and change only through mouseevent___ and run___.
	    switch ((propertyname)propertie)
	    {
		    case propertyname.pleaseredraw___: D.pleaseredraw___ = (int)value; return 1;
		    // Width and height are refused with 0, keeping the 40 by 20 set in dllinit___.
		    case propertyname.largeur___: return 0;
		    case propertyname.hauteur___: return 0;
		    case propertyname.selectionne___: D.selectionne___ = (int)value; return 1;
		    case propertyname.horizontal___: return 1;
		    // The boxed value must be an int; a negative one wraps in the default unchecked
		    // context, e.g. -90 becomes 4294967206.
		    case propertyname.rotation___: D.rotation___ = (uint)((int)value); return 1;
		    case propertyname.posx___: D.posx___ = (int)value; return 1;
		    case propertyname.posy___: D.posy___ = (int)value; return 1;
		    case propertyname.ref___: D.ref___ = asiproperties.stocs(new string((char[])value), 512); return 1;
		    case propertyname.desi___: D.desi___ = asiproperties.stocs(new string((char[])value), 512); return 1;
		    case propertyname.fourni___: D.fourni___ = asiproperties.stocs(new string((char[])value), 512); return 1;
	    }
        return 0;
    }
    // ------------------ Action Zones ------------------
    public override void getactionzones___(
				int rotation, ref decimal[] nactionzones,
				ref int[] rect, ref int[]  id)
    {
    uint nlocalzones = 0;
	if (D.model___ == 0)
	{
	    // The clickable rectangle (15,0)-(25,10) covers the stem and top bar and is rotated in
	    // place by rotaterect_.
	    rect[0] = 15;
	    rect[1] = 0;
	    rect[2] = 25;
	    rect[3] = 10;
	    nlocalzones = 1;
	    rotaterect_(rotation, ref rect[0], ref rect[1], ref rect[2], ref rect[3]);
	    // Zone 0 has id 1.
	    id[0] = 1;
	}
	// The zone count is written into a decimal array: 1m for model 0, otherwise 0m.
	nactionzones[0] = nlocalzones;
    }
    
    // ------------------------------------------------------------- 
    public override void init___()
    {
        // ouvferm, lastouvferm and etatvanne start together at 1, so a first double click moves
        // all of them to 0.
        D.pleaseredraw___ |= 1;
        D.ouvferm = 1;
        D.lastouvferm = 1;
        D.etatvanne = 1;
        D.etat1___ = 0;
        D.etat2___ = 0;
        D.seuilpression___=400.0; 
    }    

    // ------------------------------------------------------------- 
    public override void  setexternals___(uint num)
    {
        D.num___ = num;
    }    
    
    // ------------------------------------------------------------- 
    public override void mouseevent___(int _event, int zone)
    {
        // Only event 2 acts; events 0, 1, any other code and the zone argument are ignored.
        switch (_event)
        {
            case 0:	//  left action
            case 1:	// right action
                break;
            case 2:	// double left action
                // Toggles between 0 and 1; any other value stays unchanged.
                if (D.ouvferm == 0) D.ouvferm = 1;
                else if (D.ouvferm == 1) D.ouvferm = 0;
                // etatvanne follows ouvferm and both redraw bits are raised only on an actual
                // change: from the init state a double click gives ouvferm 0, etatvanne 0 and
                // pleaseredraw___ ORed with 3.
                if (D.ouvferm == 0 && D.etatvanne != 0) { D.etatvanne = 0; D.pleaseredraw___ |= 3; }
                if (D.ouvferm == 1 && D.etatvanne != 1) { D.etatvanne = 1; D.pleaseredraw___ |= 3; }
                // lastouvferm simply tracks ouvferm; unlike a notifying double click, nothing is
                // sent to gasi here.
                if (D.ouvferm != D.lastouvferm)  D.lastouvferm = D.ouvferm;
                break;
        }
    }


// ------------------------------------------------------------- 
    public override IntPtr dllinit___(asi asi, ref uint datasize)
    {
        // Keeps the host object in gasi and fixes the size at 40 by 20.
        gasi = asi;
        D.hauteur___ = 20;
        D.largeur___ = 40;
        // The block is sized to the marshalled datas and filled from D as it is now.
        datasize = (uint)Marshal.SizeOf(D);
        IntPtr p = Marshal.AllocHGlobal((int)datasize);
        Marshal.StructureToPtr(D, p, false);
        // Set after StructureToPtr, so these values reach the unmanaged block only on the next
        // validatedata___(true); run___ replaces the -1 states with 0 or 1.
        D.etat1___ = -1;
        D.etat2___ = -1;
        D.desi___ = new char[512];
        D.ref___ = new char[512];
        D.fourni___ = new char[512];
        acodata = p;
        return p ;
    }


    // ------------------------------------------------------------- 
    public override void validatedata___(bool read)
    {
        // read true pushes D into acodata and false overwrites D from it, so dllinit___ must have
        // run first.
        if (read) Marshal.StructureToPtr(D, acodata, false);
        else Marshal.PtrToStructure(acodata, D);
    }
    
    // =========================================================================
    // =============== MANAGE CONF EDIT ==============================
    // ------------------------------------------------------------- 
    public override Object getconf___(out uint model, out int nmodel)
    {
	    // Returns a new empty properties object with the current model and NMODELS (1).
	    properties P = new properties();
	    model = D.model___;
	    nmodel = NMODELS;
	    return P;
    }
    
    public override int setconf___(uint model, Object P)
    {
	    int ret = 0;
	    // uint.MaxValue means no change; a different model ORs 15 into pleaseredraw___ and returns
	    // 2, otherwise 0, and P is never read.
	    if (model != uint.MaxValue)
	    {
	        if (D.model___ != model)
	        {
	            D.pleaseredraw___ |= 15;
	            D.model___ = model;
	            ret |= 2;
	        }
	    }
	    return ret;
    }    
}
