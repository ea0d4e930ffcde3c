/*
 * Handles one frame of pointer input for the schematic, redraws what changed, and supplies the
 * rotating drawing primitives. loop compares the buttons with the previous frame's LASTLDOWN and
 * LASTRDOWN to find presses and releases. Clicks that land on an action zone while running go to
 * mouseevent. Otherwise the state kept across calls (sizephase, moving, selecting, drawlinephase,
 * MOUSEXLDOWN/MOUSEYLDOWN) drives resizing, moving, rubber-band selection, link drawing, the value
 * probe, the cursor and the property inspector. loop then places every object and rebuilds its
 * layers from change flags. Chord_, Ellipse_ and Rectangle_ scale and quarter-turn their
 * coordinates, then draw into curd2d, which must be set first.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace lorvenor
{
public partial class asi
{
    /// <summary>
    /// Meant to be called once per frame with the pointer in pixels. Press and release edges are
    /// found by comparing LDOWN and RDOWN with the stored previous states, so a press and release
    /// that both happen between two calls produce no edge at all.
    /// </summary>
    public void loop(int MOUSEX, int MOUSEY, bool LDOWN, bool RDOWN)
	{
        // normalement en dessous... pour la sonde mais sauf quand double click (en deux passes) : essai en remontant
        if (LDOWN)
            lbuttondownduration = Environment.TickCount - lbuttondowntime;
        else
        {
            lbuttondownduration = 0;
            lbuttondowntime = Environment.TickCount;
        }

        // Hidden at the start of every frame. The probe section turns it back on only while the
        // pointer is over a connection or an object carrying a value, so the tooltip vanishes as
        // soon as the pointer leaves.
        overobjinfos.SetActive(false);

        int i, c;
        // Set only when a left or right press landed on an action zone this frame. Further down it
        // sets actionzonenotreleased, which keeps the editing block from treating that press as a
        // select, move or link press.
        bool actionclick = false;
        
        if (running)
		{
			// == binds tighter than &, so this reads (!LDOWN == LASTLDOWN) & LDOWN. With LDOWN
			// true, !LDOWN is false, so the test holds only when LASTLDOWN is false: the first
			// frame of a left press.
			if (!LDOWN == LASTLDOWN & LDOWN)			// detect mouse down, etap=0
			{
				uint num = 0;
				uint zone = 0;
				if (GetActionZone(MOUSEX, MOUSEY, ref num, ref zone, fscale))
				{
                    // Zones with bit 0x8000 set are not recorded on press. No clickedobject is
                    // stored for them, so neither the press event nor the later release event is
                    // sent from here.
                    if ((zone & 0x8000)==0) // not safe so mouse up can correct state also if no mouse down....
                    {
                        clickedobject = (int)num;
                        clickedzone = (int)zone;
                        // The event codes used here are 2 for a left press and 1 for a left
                        // release. The right button uses 4 and 3.
                        mouseevent(num, 2, (int)zone);
                        actionclick = true;
                    }
				}
			}
			// On every frame the left button is up, a pending clickedobject gets its release event
			// exactly once and is then reset to -1. The stored object and zone are used, not the
			// current pointer, so the release reaches the pressed zone even if the pointer has
			// left it.
			if (!LDOWN)				// detect mouse down, etap=0
			{
				if (clickedobject != -1)
				{
					mouseevent((uint)clickedobject, 1, clickedzone);
					clickedobject = -1;
				}
			}
			// Same edge test for the right button. Its release branch is an else, so a release is
			// never sent on a frame that is also detected as a right press.
			if (!RDOWN == LASTRDOWN & RDOWN)			// detect mouse down, etap=0
			{
				uint num = 0;
				uint zone = 0;
				if (GetActionZone(MOUSEX, MOUSEY, ref num, ref zone, fscale))
				{
                    if ((zone & 0x8000) == 0) // not safe so mouse up can correct state also if no mouse down....
                    {
                        rclickedobject = (int)num;
                        rclickedzone = (int)zone;
                        mouseevent(num, 4, (int)zone);
                        actionclick = true;
                    }
				}
			}
			else if (!RDOWN)				// detect mouse down, etap=0
			{

                // The right release goes to the stored rclickedobject and rclickedzone and is sent
                // once, after which the object is cleared to -1.
                if (rclickedobject != -1)
				{
					mouseevent((uint)rclickedobject, 3, rclickedzone);
					rclickedobject = -1;
				}
			}
		}
        

		// Letting go of the left button ends a resize drag (sizephase 2 back to 0) and clears
		// actionzonenotreleased.
		if (!LDOWN)
        {
            if(sizephase == 2)
                sizephase = 0;

			actionzonenotreleased = false;
        }
		// This runs after the clear above. A right press on an action zone with the left button up
		// therefore still blocks the editing block for this frame.
		if (actionclick)
		{
			actionzonenotreleased = true;
		}

        {

		// Everything from here to the inspector update is skipped while a left press that started
		// on an action zone is still held.
		if (!actionzonenotreleased)
		{
            // True only from the second held frame onward, so these are the drag frames. The else
            // branch runs on release frames and on the first press frame.
            if (LDOWN && LASTLDOWN)
            {
                // A resize drag applies only when exactly one object is selected. The size grows
                // by the pointer travel since the last frame, and the anchor is then moved to the
                // pointer so the next frame adds only new travel. Example: size 100x40 with the
                // pointer going from (200,50) to (215,48) gives 115x38. The misc layer is flagged
                // so its handle is redrawn.
                if (sizephase == 2) {
                    List<uint> selectedobject = new();
                    if (GetSelectedObjects(ref selectedobject)==1)
                    {
                        uint nobjw = 0, nobjh = 0;
                        GetObjectSize((int)selectedobject[0], ref nobjw, ref nobjh);
                        SetObjectSize(selectedobject[0], (int)nobjw + (MOUSEX - MOUSEXLDOWN), (int)nobjh + (MOUSEY - MOUSEYLDOWN));
                        MOUSEXLDOWN = MOUSEX;
                        MOUSEYLDOWN = MOUSEY;
                        asiobjs[(int)selectedobject[0]].d2dmiscneedrefresh = 1;
                    }
                }
                else
                {
                    if (!selecting)
                    {
                        if (startclickoverobject && !moving)
                        {
                            // The pointer must travel at least one grid step of pixels on one
                            // axis before a press on an object turns into a move. This keeps a
                            // plain click from moving it.
                            if (Math.Abs(MOUSEX - MOUSEXLDOWN) >= ASIGRIDX || Math.Abs(MOUSEY - MOUSEYLDOWN) >= ASIGRIDY)
                            {
                                // Starting a move hides the inspector and forgets the inspected
                                // object.
                                Properties.hideconf();
                                inspectedobjnum = -1;
                                moving = true;

                                // Move tracking works in units of 10 pixels: a pointer at x=237
                                // gives MOVEX 23.7.
                                MOVEX = MOUSEX / 10.0;
                                MOVEY = MOUSEY / 10.0;
                            }
                        }
                        if (moving)
                        {
                            // Same 10-pixel units as MOVEX and MOVEY, so the comparison below
                            // measures travel since the last applied step.
                            double wx = MOUSEX / 10.0;
                            double wy = MOUSEY / 10.0;
                            if (wx != MOVEX || wy != MOVEY)
                            {
                                double dx, dy;
                                dx = wx - MOVEX;
                                dy = wy - MOVEY;

                                // Objects move only once the pointer has travelled a whole unit on
                                // an axis. dx and dy are truncated, and MOVEX/MOVEY advance by the
                                // truncated amount, so the leftover fraction carries into later
                                // frames. Example: MOVEX 23.7 and wx 25.9 give dx 2.2. Objects
                                // shift by 2 and MOVEX becomes 25.7, keeping 0.2 toward the next
                                // step.
                                if (Math.Abs(dx) >= 1 || Math.Abs(dy) >= 1)
                                {
                                    // déplacement objet :
                                    {
                                        int o;
                                        // Every selected object shifts by the same integer step,
                                        // so a group keeps its layout. The axis that has not
                                        // reached a whole unit is truncated to 0: dx 1.3 with dy
                                        // 0.4 moves by (1,0).
                                        for (o = 0; o < asiobjs.Count; o++)
                                        {
                                            if (IsSelectedObject((uint)o))
                                            {
                                                // Properties POSX and POSY are read as the X and
                                                // Y position and written back shifted by the move.
                                                double setposx = getintproperty(o, asiobj.POSX);
                                                double setposy = getintproperty(o, asiobj.POSY);

                                                setintproperty(o, asiobj.POSX, (int)setposx + (int)dx);
                                                setintproperty(o, asiobj.POSY, (int)setposy + (int)dy);
                                            }
                                        }
                                    }
                                    MOVEX += (int)dx;
                                    MOVEY += (int)dy;
                                }
                            }
                        }
                    }
                    // A press that started away from any object and has travelled one grid step
                    // begins rubber-band selection. Once selecting, each drag frame rebuilds the
                    // rectangle from the press point to the pointer and applies it at once, so the
                    // selection follows the drag live.
                    if (!moving)
                    {
                        if (!selecting)
                        {
                            if (!startclickoverobject)
                            {
                                if (Math.Abs(MOUSEX - MOUSEXLDOWN) >= ASIGRIDX || Math.Abs(MOUSEY - MOUSEYLDOWN) >= ASIGRIDY)
                                {
                                    Properties.hideconf();
                                    inspectedobjnum = -1;
                                    selecting = true;
                                }
                            }

                        }
                        else
                        {
                            // The rectangle keeps the press point as its origin. Its width and
                            // height are negative when dragging left or up.
                            displayhelper.selrect = new UnityEngine.Rect(MOUSEXLDOWN, MOUSEYLDOWN, MOUSEX - MOUSEXLDOWN, MOUSEY - MOUSEYLDOWN);

                            // selrect's bounds are multiplied by mainasi.zoom and truncated to
                            // int, then handed to SelectObjects together with the zoom.
                            Rect realrect = new((int)(displayhelper.selrect.xMin * mainasi.zoom), (int)(displayhelper.selrect.yMin * mainasi.zoom), (int)(displayhelper.selrect.xMax * mainasi.zoom), (int)(displayhelper.selrect.yMax * mainasi.zoom));

                            // Unless left Shift is held, SelectAllObjects(0) runs before
                            // SelectObjects, so only a Shift drag applies the rectangle on top of
                            // the earlier selection.
                            if(!Input.GetKey(KeyCode.LeftShift))
                                SelectAllObjects(0);
                            SelectObjects(realrect, mainasi.zoom);
                        }
                    }
                }
            }
            else
            {
                // When the button comes up during a rubber-band drag, the rectangle is applied one
                // last time and then reset to an empty Rect, so nothing stays drawn.
                if (selecting)
                {
                    Rect realrect = new((int)(displayhelper.selrect.xMin * mainasi.zoom), (int)(displayhelper.selrect.yMin * mainasi.zoom), (int)(displayhelper.selrect.xMax * mainasi.zoom), (int)(displayhelper.selrect.yMax * mainasi.zoom));
                    if (!Input.GetKey(KeyCode.LeftShift))
                        SelectAllObjects(0);
                    SelectObjects(realrect, mainasi.zoom);
                    displayhelper.selrect = new UnityEngine.Rect(0, 0, 0, 0);
                    selecting = false;
                }
                // The end of a move reactivates the library scroll's parent and reports the
                // document as modified through setmodified.
                if (moving)
                {
                    LibraryScroll.gameObject.transform.parent.gameObject.SetActive(true);
                    setmodified(true, false);
                    moving = false;
                }
            }

        // The sizer cursor is set whenever the pointer is over the resize handle (phase 1) or a
        // resize drag is under way (phase 2). The hotspot is (32,32).
        if (sizephase!=0)
        {
            UnityEngine.Cursor.SetCursor(mainasi2.sizercursor, new Vector2(32, 32), CursorMode.Auto); 
        }

        // Hover check for the resize handle. It runs only when the left button was up this frame
        // and the last, and the pointer is not over the library, properties, graph or file
        // browser. Phase 1 is dropped each time and set again only if the handle is still under
        // the pointer. The handle counts only when exactly one object is selected, no link is
        // being drawn, property 0x11111111 is nonzero and GetPtObject reports sizercorner 2.
        if (!LDOWN && !LASTLDOWN && !library.over && !asiproperties.overproperties && !graph.over && !mainasi.filebrowsercanvas.activeSelf)    // detect mouse hover over asi (correct state)
        { // because mouse down... on mouse up (real) stat is set to off (clicking integrator on then ont mouse up...)
            // change cursor...
            if (sizephase == 1)
                sizephase = 0;
            List<uint> selectedobject = new();
            if (GetSelectedObjects(ref selectedobject) == 1)
            {
                int objnum, sizercorner;
                objnum = -1; sizercorner = -1;
                if (drawlinephase == 0 && GetPtObject(MOUSEX, MOUSEY, ref objnum, 1, ref sizercorner) && getintproperty(objnum, 0x11111111) != 0 && sizercorner == 2)
                {
                    sizernum = sizercorner;
                    sizephase = 1;
                }
            }
        }
        #region sonde

        // The probe runs on a touch-screen press held over 500 ms, or while running with no link
        // drawing, no resize and the pointer off the panels. It forces drawlinephase to 0, so on
        // touch screens a long press also drops a link in progress.
        if ((lbuttondownduration > 500 && mainasi.thisistouchscreen) ||
            (drawlinephase == 0 && running && sizephase==0 && !library.over && !asiproperties.overproperties && !graph.over && !mainasi.filebrowsercanvas.activeSelf))
        {
            drawlinephase = 0;

            uint connum = 0;
            int conx = 0, cony = 0;
            int contechno = 0;
            uint conobj = 0;
            // A connection under the pointer takes priority over an object. For an object, a
            // signed-float data property is shown as a flow value. Failing that, an integer
            // property is shown as a current value, in both cases as an absolute value. If neither
            // call returns 1, the tooltip stays hidden.
            if (GetPtConnexion(MOUSEX, MOUSEY, ref conobj, ref connum, 1, ref conx, ref cony, ref contechno))
            {
                overobjinfos.SetActive(true);
                // Connection coordinates are divided by the grid step to index the value matrix;
                // contechno selects the formatting.
                overobjinfostxt.text = formattechval(getmatrixcurvalue(conx / ASIGRIDX, cony / ASIGRIDY), contechno);

            }
            else
            {
                int objnum = -1;
                int sizercorner = -1;
                if (GetPtObject(MOUSEX, MOUSEY, ref objnum, 1, ref sizercorner))
                {
                    object currval = 0;
                    if (asiobjs[objnum].getproperties___((int)propertyfield.DATA_SIGNEDFLOAT, ref currval) == 1)
                    {
                        overobjinfos.SetActive(true);
                        // Math.Abs means a negative flow reads the same as a positive one in the
                        // tooltip.
                        overobjinfostxt.text = formatflowval(Math.Abs(Convert.ToDouble(currval)));
                    }
                    else if (asiobjs[objnum].getproperties___((int)propertyfield.DATA_INTEGER, ref currval) == 1)
                    {
                        overobjinfos.SetActive(true);
                        overobjinfostxt.text = formatcurrentval(Math.Abs(Convert.ToDouble(currval)));
                    }
                }


            }

            

        }
        #endregion

        // Hover cursor handling, skipped on touch screens and during any resize. Over a connection
        // it shows the target cursor. Elsewhere it shows the default cursor, or the link-drawing
        // cursor while a link is open. While drawlinephase is 1, the pointer is passed to addpoint
        // with true on every frame, and a press commits a point with false.
        if (sizephase==0 && !LDOWN && !LASTLDOWN && !mainasi.thisistouchscreen &&  !library.over && !asiproperties.overproperties && !graph.over && !mainasi.filebrowsercanvas.activeSelf)    // detect mouse hover over asi (correct state)
		{ // because mouse down... on mouse up (real) stat is set to off (clicking integrator on then ont mouse up...)
            // change cursor...
            uint connum = 0;
            int conx = 0, cony = 0;
            int contechno = 0;
            uint conobj = 0;
            if (GetPtConnexion(MOUSEX, MOUSEY, ref conobj, ref connum, 1, ref conx, ref cony, ref contechno))
            {
                UnityEngine.Cursor.SetCursor(mainasi2.targetcursor, new Vector2(32, 32), CursorMode.Auto);
                if (drawlinephase == 1)
                {
                    displayhelper2.addpoint(MOUSEX, MOUSEY, true);
                }
            }
            else
            {
                if (drawlinephase == 0)
                {
                    UnityEngine.Cursor.SetCursor(null, new Vector2(32, 32), CursorMode.Auto);
                }
                else
                {
                  displayhelper2.addpoint(MOUSEX, MOUSEY, true);
                  UnityEngine.Cursor.SetCursor(mainasi2.drawlinkcursor, new Vector2(32, 32), CursorMode.Auto);
                }
                }
        }
        else
        {
            // This resets to the default cursor only when no resize is active, so the sizer cursor
            // set above is not overwritten.
            if(sizephase == 0)
                UnityEngine.Cursor.SetCursor(null, new Vector2(32, 32), CursorMode.Auto);
        }				// change cursor....

        // A right press cancels any link being drawn: the preview points are cleared and drawing
        // returns to phase 0.
        if (RDOWN && !LASTRDOWN)
			{
                displayhelper2.clearallpoints();
                drawlinephase = 0;
			}

        // First frame of a left press. The hover block above did not run this frame because LDOWN
        // is true, so the handle test is repeated here to let a press land straight on the handle
        // and start a resize.
        if (LDOWN && !LASTLDOWN)
        {
            List<uint> selectedobject = new();
            if (GetSelectedObjects(ref selectedobject) == 1)
            {
                int objnum, sizercorner;
                objnum = -1; sizercorner = -1;
                if (drawlinephase == 0 && GetPtObject(MOUSEX, MOUSEY, ref objnum, 1, ref sizercorner) && getintproperty(objnum, 0x11111111) != 0 && sizercorner == 2)
                {
                    sizernum = sizercorner;
                    sizephase = 1;
                }
            }
            // The press point anchors the move and selection thresholds, the origin of the
            // selection rectangle and the first resize delta.
            MOUSEXLDOWN = MOUSEX;
            MOUSEYLDOWN = MOUSEY;


            // A press on the handle only switches to a resize drag. The link, selection and
            // inspector handling below is skipped for this press.
            if (sizephase == 1)
            {
                sizephase = 2;
            }
            else
            {
                int objnum = -1;
                int sizercorner = 0;
                // Cleared on every non-resize press. It is set again further down only when the
                // press lands on an object and no link is being drawn.
                startclickoverobject = false;
                uint connum = 0;
                int conx = 0, cony = 0;
                int contechno = 0;
                uint conobj = 0;

                // A press on a connection adds that connection's own coordinates as a fixed
                // preview point. If a link is already open (phase 1), this press ends it and
                // builds the link objects. If none is open (phase 0), it starts one. Connections
                // are ignored while moving or selecting.
                if (!moving && !selecting && GetPtConnexion(MOUSEX, MOUSEY, ref conobj, ref connum, 1, ref conx, ref cony, ref contechno))
                {
                    displayhelper2.addpoint(conx, cony, false);
                    if (drawlinephase == 1)
                    {
                        // Finishing a link reports the document as modified before any link object
                        // is added.
                        setmodified(true, false);
                        // This removes the middle of any three consecutive preview points that
                        // share an X or a Y, and restarts after each removal until none are left.
                        // For example, (0,0),(0,5),(0,9) becomes (0,0),(0,9). The scan runs from
                        // Count-3 down to 0.
                        for (; ; )
                        {
                            int j, npoints = displayhelper2.createlinkpreview.Count;
                            for (j = npoints - 3; j >= 0; j--)
                            {
                                if (displayhelper2.createlinkpreview[j].x == displayhelper2.createlinkpreview[j + 1].x &&
                                 displayhelper2.createlinkpreview[j].x == displayhelper2.createlinkpreview[j + 2].x)
                                {
                                    displayhelper2.createlinkpreview.RemoveAt(j + 1);
                                    break;
                                }
                                if (displayhelper2.createlinkpreview[j].y == displayhelper2.createlinkpreview[j + 1].y &&
                                 displayhelper2.createlinkpreview[j].y == displayhelper2.createlinkpreview[j + 2].y)
                                {
                                    displayhelper2.createlinkpreview.RemoveAt(j + 1);
                                    break;
                                }
                            }
                            if (j < 0)
                                break;
                        }
                        // Each pair of neighbouring preview points becomes one link object. Pairs
                        // with equal x make a vertical link. Any other pair makes a horizontal
                        // link placed at the first point's y. Example: (10,20) then (10,5) gives
                        // x=10, y=5, vd=15.
                        for (int j = 1; j < displayhelper2.createlinkpreview.Count; j++)
                        {
                            int x = 0, y = 0, hd = 0, vd = 0;
                            Vector2 v0 = displayhelper2.createlinkpreview[j - 1], v1 = displayhelper2.createlinkpreview[j];
                            // x and y take the upper end of the segment, and vd is its length, so
                            // the link starts at the smaller y whatever the drawing direction.
                            if (v0.x == v1.x)
                            {
                                x = (int)v0.x;
                                if (v0.y > v1.y)
                                {
                                    y = (int)v1.y;
                                    vd = (int)(v0.y - v1.y);
                                }
                                else
                                {
                                    y = (int)v0.y;
                                    vd = (int)(v1.y - v0.y);
                                }
                                string vlinkaco = "";
                                // contechno is the technology of the connection hit by this
                                // press, and it picks the link variant. Any other value
                                // leaves the name empty.
                                if (contechno == ASI_TECHNOLOGY_PNEU)
                                    vlinkaco = "vlink.aco";
                                if (contechno == ASI_TECHNOLOGY_ELEC)
                                    vlinkaco = "evlink.aco";
                                if (contechno == ASI_TECHNOLOGY_HYDR)
                                    vlinkaco = "vlinkh.aco";
                                /* tres crade mais je n'ai pas le choix 
                                 * (car miscobjvlink... font des references par des chemins relatifs) */
                                int wasobjectno = GetObjectNumber();

                                // ajout objet...
                                List<uint> newobjects = new();
                                // A one-object item text naming the chosen .aco file. Each char is
                                // cast to one byte, so the byte array has exactly as many entries
                                // as the string has chars.
                                string asotext = "//ASIITEM:BEGINOBJECT___$\r\n//ASIITEM___$:ACO="+ vlinkaco + "\r\n//ASIITEM:ENDOBJECT___$";
                                byte[] asodata = new byte[asotext.Length];
                                for (int k = 0; k < asotext.Length; k++)
                                    asodata[k] = (byte)asotext[k];
                                mainasi2.addaso(null, asodata, ref newobjects);

                                // Success is judged by the object count growing by exactly one.
                                // The new object is then addressed by the old count, wasobjectno,
                                // which is the index it takes when appended last.
                                if (GetObjectNumber() - wasobjectno == 1)
                                {
                                    SetObjectPos((uint)wasobjectno, x, y, 0);
                                    // One of hd or vd is always 0 here. Sizes are in grid units
                                    // times the grid step.
                                    SetObjectSize((uint)wasobjectno, hd * ASIGRIDX, vd * ASIGRIDY);
                                    asiinit(wasobjectno); // prend en compte les nouveaux liens...
                                }
                                else
                                    Debug.LogError("can't create vlink");
                            }
                            else
                            {
                                // Horizontal case: y comes from the first point, x from the left
                                // end, and hd is the length. Example: (30,8) then (12,8) gives
                                // x=12, y=8, hd=18.
                                y = (int)v0.y;
                                if (v0.x > v1.x)
                                {
                                    x = (int)v1.x;
                                    hd = (int)(v0.x - v1.x);
                                }
                                else
                                {
                                    x = (int)v0.x;
                                    hd = (int)(v1.x - v0.x);
                                }
                                // Picks the horizontal variant for the same technology. The name
                                // stays empty for any other technology, as it does in the vertical
                                // case.
                                string hlinkaco = "";
                                if (contechno == ASI_TECHNOLOGY_PNEU)
                                    hlinkaco = "hlink.aco";
                                if (contechno == ASI_TECHNOLOGY_ELEC)
                                    hlinkaco = "ehlink.aco";
                                if (contechno == ASI_TECHNOLOGY_HYDR)
                                    hlinkaco = "hlinkh.aco";
                                /* tres crade mais je n'ai pas le choix 
                                 * (car miscobjhlink... font des references par des chemins relatifs) */
                                int wasobjectno = GetObjectNumber();
                                // ajout objet...
                                List<uint> newobjects = new();
                                string asotext = "//ASIITEM:BEGINOBJECT___$\r\n//ASIITEM___$:ACO=" + hlinkaco + "\r\n//ASIITEM:ENDOBJECT___$";
                                byte[] asodata = new byte[asotext.Length];
                                for (int k = 0; k < asotext.Length; k++)
                                    asodata[k] = (byte)asotext[k];
                                mainasi2.addaso(null, asodata, ref newobjects);
                                // Same check and placement as the vertical case. Here vd is 0, so
                                // the height passed is 0 and the width is hd times ASIGRIDX.
                                if (GetObjectNumber() - wasobjectno == 1)
                                {
                                    SetObjectPos((uint)wasobjectno, x, y, 0);
                                    SetObjectSize((uint)wasobjectno, hd * ASIGRIDX, vd * ASIGRIDY);
                                    asiinit(wasobjectno); // prend en compte les nouveaux liens...
                                }
                                else
                                    Debug.LogError("can't create hlink");
                            }
                        }
                        // Phase 2 lives only until the end of this frame, where it is turned back
                        // to 0. Until then it blocks the object hit test and the inspector below,
                        // so the press that finishes a link does not also select an object.
                        displayhelper2.clearallpoints();
                        drawlinephase = 2;
                    }
                    else if (drawlinephase == 0)
                    {
                        // Starting a link records the connection point in linedraw and opens phase
                        // 1. Further presses then add corners or finish it.
                        linedraw = new List<Vector2>();
                        linedraw.Add(new Vector2(conx, cony));
                        drawlinephase = 1;
                    }
                }
                else if (drawlinephase == 1)
                {
                    // A press on empty space while a link is open fixes a corner at the pointer.
                    displayhelper2.addpoint(MOUSEX, MOUSEY, false);
                }


                // A press on an object that is not selected replaces the selection, or adds to it
                // with left Shift. A press on an already selected object keeps the selection, so a
                // group can be moved. Any other press clears the selection and hides the library,
                // including presses made while a link is open.
                if (drawlinephase == 0 && GetPtObject(MOUSEX, MOUSEY, ref objnum, 1, ref sizercorner))			// detect mouse down, etap=0
                {
                        // En mode déplacement : si on est en mode déplacement on garde la selection si l'objet est déja selectionné...
                        startclickoverobject = true;
                        if (!IsSelectedObject((uint)objnum))
                        {
                            if (!Input.GetKey(KeyCode.LeftShift))
                                SelectAllObjects(0);
                            SelectThisObject((uint)objnum, 1, true);
                        }
                }
                    else
                    {
                        SelectAllObjects(0);
                        LIB.hidelib();
                    }

                    {
                        int n;
                        int lim = GetObjectNumber();

                        int ninspected = 0;
                        bool forceopeninspector = false;
                        // Finds the first selected object whose getconf___ returns non-null and
                        // makes it the inspected one. forceopeninspector records that some object
                        // was already inspected before this press. Example: pressing object 3
                        // while object 5 was inspected sets forceopeninspector and inspectedobjnum
                        // 3.
                        for (n = 0; n < lim && !forceopeninspector; n++)
                        {
                            if (IsSelectedObject((uint)n))
                            {
                                uint type;
                                int typeext;
                                if (asiobjs[n].getconf___(out type, out typeext) != null)
                                {
                                    ninspected = 1;
                                    if (inspectedobjnum != -1)
                                    {
                                        forceopeninspector = true;
                                    }
                                    inspectedobjnum = n;
                                    break;
                                }
                            }
                        }

                        // The panel opens only when forced or when deletebutton is active.
                        // Otherwise inspectedobjnum is updated but the panel is left as it is.
                        // Opening the panel hides the library first and sets pleaseupdatebuttons
                        // to 2.
                        if (drawlinephase == 0 && ninspected > 0)
                        {
                            uint type;
                            int typeext;

                            inspectedobj = asiobjs[inspectedobjnum].getconf___(out type, out typeext);
                            if (inspectedobj!=null)
                            {
                                if (forceopeninspector || mainasi2.deletebutton.activeSelf)
                                {
                                    if (LIB.gameObject.activeSelf)
                                        LIB.hidelib();

                                    Properties.gameObject.SetActive(true);
                                    mainasi2.pleaseupdatebuttons = 2;
                                    Properties.Initialize(asiobjs[inspectedobjnum], this, inspectedobjnum, inspectedobj, type, typeext);
                                }
                            }
                            else
                            {
                                // Not reached in the usual flow, since the search above just got a
                                // non-null value from the same getconf___. If it is reached, the
                                // panel is hidden.
                                Properties.hideconf();
                                inspectedobjnum = -1;
                            }
                        }
                        else
                        {
                            // No configurable object is selected, or a link press is under way:
                            // the inspector is hidden and the selection of an inspected object is
                            // forgotten.
                            Properties.hideconf();
                            inspectedobjnum = -1;
                        }
                    }
                }
        }
		}
        }
        // Ends the one-frame phase 2 set when a link was finished, so the next press can start a
        // new link.
        if (drawlinephase == 2)
            drawlinephase = 0;

        // Saves the left button state for the next frame's edge tests.
        LASTLDOWN = LDOWN;

		// Objects may have been removed since the object was chosen, so an index past the end is
		// dropped before it is used.
		if(inspectedobjnum>=asiobjs.Count)
			inspectedobjnum = -1;
		// setconf___ is called with 0xffffffff and the current inspectedobj. When bit 0x2 of the
		// result is set, inspectedobj is fetched again from getconf___.
		if(inspectedobjnum!=-1
			&& ((asiobjs[inspectedobjnum].setconf___(0xffffffff,inspectedobj)&0x2)!=0))
		{
			uint type;
			int typeext;
			inspectedobj=asiobjs[inspectedobjnum].getconf___(out type, out typeext);
		}

		// Read again because the link creation above may have added objects this frame.
		c = asiobjs.Count;  // re-query asicomp number
		for(i=0;i<c;i++)
		{
			int nposx=0,nposy=0,rotation=0;
			GetObjectPos(i,ref nposx,ref nposy,ref rotation);
            uint nobjw = 0, nobjh = 0;
            GetObjectSize(i, ref nobjw, ref nobjh);

			// Grid positions are multiplied by the grid step to get pixels. The rotation then
			// moves the origin by the object's size. Example: grid position (4,2), step 10, size
			// 60x20 and rotation 2 give (40+60, 20+20) = (100,40).
			nposx *= ASIGRIDX;
            nposy *= ASIGRIDY;

            switch (rotation & 0x3)
			{
			case 1:						// adapt size (should be changed only in case of off rescaling...
                nposx += (int)nobjh;
                break;
			case 2:						// adapt size (should be changed only in case of off rescaling...
                nposx += (int)nobjw;
                nposy += (int)nobjh;
                break;
                case 3:						// adapt size (should be changed only in case of off rescaling...
                nposy += (int)nobjw;
                break;
            }
			// Stored before this object's draw calls run, so those calls see this object's pixel
			// origin.
			DeltaX = nposx;
			DeltaY = nposy;

			curd2d = asiobjs[i].d2ddrawstatic;

			// Objects without a static layer are skipped here, as is every object while
			// screencoef.x is still 0.
			if (curd2d && draw2d.screencoef.x != 0)
			{
				if (asiobjs[i].linkedo)
                {
                    float zposld = asiobjs[i].linkedo.transform.localPosition.z;
                    // The linked object is placed at the origin plus the pixel position scaled by
                    // zoom and screencoef. Y is subtracted because screen y grows downward here,
                    // and the existing z is kept.
                    asiobjs[i].linkedo.transform.localPosition = new UnityEngine.Vector3(mainasi.orgpos.x + nposx * mainasi.zoom * draw2d.screencoef.x, mainasi.orgpos.y - nposy * mainasi.zoom * draw2d.screencoef.y,zposld);
                }

				object dynchg = 0;
				// dynchg starts at 0, so if no value is written every bit reads as clear. Bit 0x1
				// rebuilds the static layer, bit 0x4 redraws the dynamic layer and bit 0x2
				// rebuilds the visualisation static layer.
				asiobjs[i].getproperties___((int)propertyfield.DATA_CHANGEMENT, ref dynchg);
				if (((int)dynchg & 0x1)!=0)
				{
					curd2d.init();
                    curd2d.gameObject.SetActive(true);     // quand un objet est VRAIMENT modifié...

                    arcdirection = 0;
					// Pen and brush are reset before each draw call because SelectObject writes
					// into shared fields that the previous object may have changed.
					SelectObject(GetStockObject(NULL_BRUSH));
					SelectObject(GetStockObject(BLACK_PEN));
					asiobjs[i].draw___(staticpen, mobilepen, connexionpen, rotation);
					curd2d.cook(1,i);
				}
				if (gpleaseredraw>0 || ((int)dynchg & 0x4)!=0)
				{
					arcdirection = 0;
					// curd2d is switched to the dynamic layer, because every primitive writes into
					// whatever curd2d holds.
					curd2d=asiobjs[i].d2ddrawdynamic;
                    SelectObject(GetStockObject(NULL_BRUSH));
                    SelectObject(GetStockObject(BLACK_PEN));
                    asiobjs[i].drawdyn___(curd2d, staticpen, mobilepen, connexionpen, rotation);
				}
				// Visualisation layers are drawn only while running and only when gpleaseredraw is
				// below 2. The dynamic visualisation layer is redrawn on every such frame,
				// whatever the flags.
				if (running && gpleaseredraw<2)
				{
					if (gpleaseredraw>0 || ((int)dynchg & 0x2)!=0)
					{
						curd2d=asiobjs[i].d2dvisudrawstatic;
                        curd2d.init();

                        arcdirection = 0;
                        SelectObject(GetStockObject(NULL_BRUSH));
                        SelectObject(GetStockObject(BLACK_PEN));
                        asiobjs[i].visudraw___(truepen, falsepen, unknowpen, rotation);
						curd2d.cook(2,i);
				}
					curd2d = asiobjs[i].d2dvisudrawdynamic;
					arcdirection = 0;
					asiobjs[i].visudrawdyn___(curd2d, truepen, falsepen, unknowpen, rotation);
				}
			}

			// The misc layer holds the resize handle and the connection markers. It is rebuilt
			// only when d2dmiscneedrefresh is set, and the flag is cleared at once.
			curd2d=asiobjs[i].d2ddrawmisc;
			if(asiobjs[i].d2dmiscneedrefresh!=0)
			{
				if(curd2d != null)
				{
					curd2d.init();
					asiobjs[i].d2dmiscneedrefresh=0;

					drawbrushcolor = 0;
                    // nconnexions[0] is zeroed so the count reads 0 if getconnexion___ reports
                    // none.
                    nconnexions[0] = 0;
                    // The handle is drawn only when this is the sole selected object and property
                    // 0x11111111 is nonzero. It is a filled 20x20 square at the far corner, from
                    // (w,h) to (w-20,h-20), turned with the object's rotation.
                    if (IsSelectedObject((uint)i) && nselectedobjects == 1)
                    {
                        if (getintproperty(i, 0x11111111) != 0)
                        {
                            uint sizew = 0, sizeh = 0;
                            GetObjectSize(i, ref sizew, ref sizeh);
                            selectobject(BLACK_BRUSH);
                            selectobject(BLACK_PEN);
                            Rectangle_(rotation, (int)sizew, (int)sizeh, (int)sizew - 20, (int)sizeh - 20);
                            selectobject(NULL_BRUSH);
                        }
                    }
                    asiobjs[i].getconnexion___(ref nconnexions, ref connexiontype, ref connexionx, ref connexiony);

					// Each array holds 128 entries, indexed by this object's connection number k.
					int [] ncompatible = new int[128];
					int [] nincompatible = new int[128];
                    decimal[] newconnexionx = new decimal[128];
                    decimal[] newconnexiony = new decimal[128];
                    int[] newqconnexiontype = new int[128];
                    uint newqnconnexions = 0;

                    // This object's connection coordinates and types from the matrix are the
                    // reference points every object is checked against below.
                    getmatrixconnexions((uint)i, ref newqnconnexions, ref newconnexionx, ref newconnexiony, ref newqconnexiontype);

                    // pour chaque object
					{
						uint k;
						// Every object, this one included, is scanned for connection points at the
						// same coordinates. ncompatible counts compatible matches and nincompatible
						// incompatible ones.
						for(uint j=0;j<c;j++)
						{
							// pour chaque connexion
							uint qconnexionsno=0;
							decimal[] qconnexionx = new decimal[128];
							decimal[] qconnexiony = new decimal[128];
							int[] qconnexiontype = new int[128];
							getmatrixconnexions(j, ref qconnexionsno, ref qconnexionx, ref qconnexiony, ref qconnexiontype);

							for(uint l=0;l<qconnexionsno;l++)
							{
								for(k=0;k<newqnconnexions;k++)
								{
                                    // A match needs exactly equal decimal coordinates.
                                    // compatibletechnology then decides which of the two counters
                                    // is raised.
                                    if (qconnexionx[l] == newconnexionx[k] && qconnexiony[l] == newconnexiony[k] && compatibletechnology((uint)qconnexiontype[l], (uint)newqconnexiontype[k]) != 0)
                                        ncompatible[k]++;

                                    if (qconnexionx[l] == newconnexionx[k] && qconnexiony[l] == newconnexiony[k] && compatibletechnology((uint)qconnexiontype[l], (uint)newqconnexiontype[k])==0)
                                        nincompatible[k]++;
								}
							}
						}
					}

                    // Markers are drawn in edit mode only, except for the technology dot, which is
                    // drawn in both modes.
                    for (uint j = 0; j < nconnexions[0]; j++)
                    {
                        // Because a point always matches itself, ncompatible below 2 means nothing
                        // else is attached. It then gets an open ring in edit mode.
                        if (!running && ncompatible[j] < 2)
                        {
                            selectobject(truepen);
                            Ellipse_(rotation, (int)connexionx[j] - 8, (int)connexiony[j] - 8, (int)connexionx[j] + 8, (int)connexiony[j] + 8);
                        }

                        // An incompatible match gets a radius-12 ring with a diagonal stroke
                        // across it.
                        if (!running && nincompatible[j] > 0)
                        {
                            selectobject(truepen);
                            Ellipse_(rotation, (int)connexionx[j] - 12, (int)connexiony[j] - 12, (int)connexionx[j] + 12, (int)connexiony[j] + 12);
                            MoveToEx_(rotation, (int)connexionx[j]-7, (int)connexiony[j]-7);
                            LineTo_(rotation, (int)connexionx[j] + 7, (int)connexiony[j] + 7);
                        }

                        // The pen is picked by technology. Any other type keeps whatever pen was
                        // selected before, and each connection then gets a radius-4 dot.
                        switch (connexiontype[j])
                        {
                            case ASI_TECHNOLOGY_PNEU:
                                selectobject(connexionpneupen); break;
                            case ASI_TECHNOLOGY_ELEC:
                                selectobject(connexionelecpen); break;
                            case ASI_TECHNOLOGY_HYDR:
                                selectobject(connexionhydrpen); break;
                        }
                        drawbrushcolor = 0;
                        Ellipse_(rotation, (int)connexionx[j] - 4, (int)connexiony[j] - 4, (int)connexionx[j] + 4, (int)connexiony[j] + 4);
                    }
                    // Cooks the rebuilt misc layer for object i with the same first argument the
                    // static layer uses.
                    curd2d.cook(1,i);
                }
                // Visibility changes only on frames where a refresh was requested. While running,
                // the layer shows only for selected objects; in edit mode it always shows.
                if (curd2d != null)
                {
                    if (running)
                        curd2d.gameObject.SetActive(IsSelectedObject((uint)i));
                    else
                        curd2d.gameObject.SetActive(true);
                }
			}
		}

		// Counts down one per frame. While it is above 0, every dynamic layer is redrawn. The
		// visualisation layers wait until it falls below 2: set to 2, the next frame redraws
		// dynamic layers only, and the frame after also rebuilds the visualisation static layers.
		if (gpleaseredraw>0) gpleaseredraw--;
	}

	/// <summary>
	/// Same as SelectObject, taking the object passed in unchanged.
	/// </summary>
	public void selectobject(asi.gdiobj o) {
		SelectObject(o);
	}

	/// <summary>
	/// Stores the pen style and colour, or the brush colour, in fields that later primitives read.
	/// Objects of any other type change nothing.
	/// </summary>
	public void SelectObject(asi.gdiobj o) {
		switch(o.type) {
			case gdiobj.GDIPEN : // pen
				drawpenstyle = o.style;
				drawpencolor = o.value;
				break;
			case gdiobj.GDIBRUSH : // brush
				drawbrushcolor = o.value;
				break;
		}
	}

	/// <summary>
	/// Returns its argument unchanged, so stock pens and brushes are plain objects passed through.
	/// </summary>
	public asi.gdiobj GetStockObject(asi.gdiobj o) {
		return o;
	}

	/// <summary>
	/// Scales each coordinate when getscalex or getscaley is nonzero, then turns all points by
	/// quarter turns from the low two bits of modifier. 1 maps (x,y) to (-y,x), 2 to (-x,-y), and 3
	/// to (y,-x). Example: (10,0) with 1 becomes (0,10). Scaling happens before rotation, so each
	/// scale factor works on the unrotated axis.
	/// </summary>
	public void Chord_(int modifier, int x1, int y1, int x2, int y2, int x3, int y3, int x4, int y4) {
            int sx = getscalex(modifier), sy = getscaley(modifier);
            if (sx != 0)
                x1 = scale(x1, sx);
            if (sy != 0)
                y1 = scale(y1, sy);
            if (sx != 0)
                x2 = scale(x2, sx);
            if (sy != 0)
                y2 = scale(y2, sy);
            if (sx != 0)
                x3 = scale(x3, sx);
            if (sy != 0)
                y3 = scale(y3, sy);
            if (sx != 0)
                x4 = scale(x4, sx);
            if (sy != 0)
                y4 = scale(y4, sy);

            switch (modifier & 0x3)
            {
                case 1:
                    {
                        int t;
                        t = x1;
                        x1 = -y1;
                        y1 = t;
                        t = x2;
                        x2 = -y2;
                        y2 = t;
                        t = x3;
                        x3 = -y3;
                        y3 = t;
                        t = x4;
                        x4 = -y4;
                        y4 = t;
                        break;
                    }
                case 2:
                    {
                        x1 = -x1;
                        y1 = -y1;
                        x2 = -x2;
                        y2 = -y2;
                        x3 = -x3;
                        y3 = -y3;
                        x4 = -x4;
                        y4 = -y4;
                        break;
                    }
                case 3:
                    {
                        int t;
                        t = x1;
                        x1 = y1;
                        y1 = -t;
                        t = x2;
                        x2 = y2;
                        y2 = -t;
                        t = x3;
                        x3 = y3;
                        y3 = -t;
                        t = x4;
                        x4 = y4;
                        y4 = -t;
                        break;
                    }
            }
            // The full modifier is passed on as the rotation argument, not just its low bits.
            Chord(x1, y1, x2, y2, x3, y3, x4, y4, modifier);
        }

        public void Chord(int x1, int y1, int x2, int y2, int x3, int y3, int x4, int y4, int rotation = 0)
        {
            // Each coordinate is multiplied by screencoef into curd2d's space. The current pen
            // colour and defaultthickness are used, so a pen must be selected first.
            curd2d.addChord(x1 * draw2d.screencoef.x, y1 * draw2d.screencoef.y, x2 * draw2d.screencoef.x, y2 * draw2d.screencoef.y, x3 * draw2d.screencoef.x, y3 * draw2d.screencoef.y, x4 * draw2d.screencoef.x, y4 * draw2d.screencoef.y, Color32fromint(drawpencolor), defaultthickness, rotation);
        }

        /// <summary>
        /// Same scale and quarter-turn steps as Chord_, applied to the two bounding corners.
        /// </summary>
        public void Ellipse_(int modifier, int x1, int y1, int x2, int y2)
        {
            int sx = getscalex(modifier), sy = getscaley(modifier);
            if (sx != 0)
                x1 = scale(x1, sx);
            if (sy != 0)
                y1 = scale(y1, sy);
            if (sx != 0)
                x2 = scale(x2, sx);
            if (sy != 0)
                y2 = scale(y2, sy);

            switch (modifier & 0x3)
            {
                case 1:
                    {
                        int t;
                        t = x1;
                        x1 = -y1;
                        y1 = t;
                        t = x2;
                        x2 = -y2;
                        y2 = t;
                        break;
                    }
                case 2:
                    {
                        x1 = -x1;
                        y1 = -y1;
                        x2 = -x2;
                        y2 = -y2;
                        break;
                    }
                case 3:
                    {
                        int t;
                        t = x1;
                        x1 = y1;
                        y1 = -t;
                        t = x2;
                        x2 = y2;
                        y2 = -t;
                        break;
                    }
            }
            // Unlike Chord, Ellipse receives no rotation argument. After a turn the two corners
            // may come out in swapped order.
            Ellipse(x1, y1, x2, y2);
        }

        /// <summary>
        /// Same scale and quarter-turn steps as Ellipse_. With rotation 2, the handle square from
        /// (w,h) to (w-20,h-20) becomes (-w,-h) to (20-w,20-h).
        /// </summary>
        public void Rectangle_(int modifier, int x1, int y1, int x2, int y2)
        {
            int sx = getscalex(modifier), sy = getscaley(modifier);
            if (sx != 0)
                x1 = scale(x1, sx);
            if (sy != 0)
                y1 = scale(y1, sy);
            if (sx != 0)
                x2 = scale(x2, sx);
            if (sy != 0)
                y2 = scale(y2, sy);

            switch (modifier & 0x3)
            {
                case 1:
                    {
                        int t;
                        t = x1;
                        x1 = -y1;
                        y1 = t;
                        t = x2;
                        x2 = -y2;
                        y2 = t;
                        break;
                    }
                case 2:
                    {
                        x1 = -x1;
                        y1 = -y1;
                        x2 = -x2;
                        y2 = -y2;
                        break;
                    }
                case 3:
                    {
                        int t;
                        t = x1;
                        x1 = y1;
                        y1 = -t;
                        t = x2;
                        x2 = y2;
                        y2 = -t;
                        break;
                    }
            }
            // As with Ellipse, the rotated corners go on with no rotation argument.
            Rectangle(x1, y1, x2, y2);
        }

    }
}
