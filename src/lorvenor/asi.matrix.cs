/*
 * Keeps a sparse grid of cell values keyed by a packed 64-bit coordinate, with y in the high 32
 * bits and x in the low 32 bits. Values queued with setmatrixfuturevalue are averaged into each
 * cell by updatematrix. updatematrix then walks the registered connection list so that every cell
 * joined through non-electric, non-hydraulic links shares one averaged value, prunes near-zero
 * idle cells and discards the connection list. The getmatrixcurvalue overloads read cells back,
 * giving 0 for absent points. The remaining methods serve the editor: mapping an object's
 * connection points and action zones into grid or zoomed pixel coordinates, hit-testing the mouse,
 * marking the document modified with an undo snapshot, and formatting voltages, pressures, flows
 * and currents.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace lorvenor
{
    public partial class asi
    {
        /// <summary>
        /// Looks up the cell key for (x, y) without creating it. The key is y shifted left by
        /// 32 bits OR'd with x, so x must fit in 32 bits or two points collide.
        /// Returns -1 with found false when the point has no entry.
        /// </summary>
        private long getmatrixnum(int x, int y, ref bool found)
        {
            // The (uint) casts keep a negative coordinate from sign-extending into the other half
            // of the key; x = -1, for example, fills only the low 32 bits with 0xFFFFFFFF.
            ulong num = (uint)y;
            num <<= 32;
            num |= (uint)x;
            if (asimatrix.TryGetValue(num, out _))
            {
                found = true;
                return (long)num;
            }
            found = false;
            return -1L;
        }

        /// <summary>
        /// Recursively walks the network of connections that meet at shared grid points, starting
        /// from one end of link linknum (start 1 picks x1,y1, any other value x2,y2). Each cell
        /// reached is appended to matrixagrega. When that cell was stamped in the current pass (its
        /// lastwrite matches), its value is added to cumul and counted in nvalue. Each link
        /// followed is appended to connexionagrega, which serves as the visited set, so callers
        /// must reset both counters and seed connexionagrega with the starting link first.
        /// </summary>
        private void collecttimeagregamatrix(uint lastwrite, uint linknum, int start, ref double cumul, ref int nvalue)
        {
            int x;
            int y;
            if (start == 1)
            {
                x = asimatrixconnexions[(int)linknum].x1;
                y = asimatrixconnexions[(int)linknum].y1;
            }
            else
            {
                x = asimatrixconnexions[(int)linknum].x2;
                y = asimatrixconnexions[(int)linknum].y2;
            }
            long matrixnum;
            bool found = false;
            matrixnum = getmatrixnum(x, y, ref found);
            if (found)
            {
                if (asimatrix[(ulong)matrixnum].lastwrite == lastwrite)
                {
                    cumul += asimatrix[(ulong)matrixnum].curvalue;
                    nvalue++;
                }
            }
            else
            {
                // A missing cell is created so that the group average can be written to it later.
                // Its lastwrite is set one behind the current pass, so it adds nothing to cumul
                // now.
                asimatrixitem value = new asimatrixitem();
                value.curvalue = 0.0;
                value.curvalue2 = 0.0;
                value.nfuturevalues = 0u;
                value.technologie = asimatrixconnexions[(int)linknum].technologie;
                value.x = x;
                value.y = y;
                value.lastwrite = (int)lastwrite - 1;
                value.lastaccess = GetTickCount();
                matrixnum = (uint)y;
                matrixnum <<= 32;
                matrixnum |= (uint)x;
                asimatrix.Add((ulong)matrixnum, value);
            }
            // The index only advances, so the buffer must be large enough for every cell the walk
            // can reach.
            matrixagrega[(int)nmatrixagrega++] = (ulong)matrixnum;
            int count = asimatrixconnexions.Count;
            for (int i = 0; i < count; i++)
            {
                // Links marked pleasedestroy were consumed by an earlier group in updatematrix, so
                // they never join a second group.
                if (i == linknum || asimatrixconnexions[i].pleasedestroy != 0)
                {
                    continue;
                }
                bool alreadyagregated = false;
                uint nconnexion = nconnexionagrega;
                for (uint j = 0u; j < nconnexion; j++)
                {
                    if (i == connexionagrega[j])
                    {
                        alreadyagregated = true;
                        break;
                    }
                }
                if (alreadyagregated)
                {
                    continue;
                }
                // A link touching this point at its first end is followed to its second end, and
                // the reverse, so the walk always continues at the link's far side.
                if (asimatrixconnexions[i].x1 == x && asimatrixconnexions[i].y1 == y)
                {
                    connexionagrega[(int)nconnexionagrega++] = (uint)i;
                    collecttimeagregamatrix(lastwrite, (uint)i, 2, ref cumul, ref nvalue);
                }
                if (asimatrixconnexions[i].x2 == x && asimatrixconnexions[i].y2 == y)
                {
                    connexionagrega[(int)nconnexionagrega++] = (uint)i;
                    collecttimeagregamatrix(lastwrite, (uint)i, 1, ref cumul, ref nvalue);
                }
            }
        }

        private void updatematrix()
        {
            // Advancing the pass counter makes every cell stale until it is stamped below.
            // collecttimeagregamatrix counts only cells carrying this exact stamp as current.
            lastwrite++;
            uint tickCount = GetTickCount();
            foreach (ulong key in asimatrix.Keys)
            {
                // Pending values are averaged and the queue is emptied; queued 1.0, 2.0 and 6.0,
                // for example, give curvalue 3.0.
                if (asimatrix[key].nfuturevalues > 0)
                {
                    double sum = 0.0;
                    uint nfuturevalues = asimatrix[key].nfuturevalues;
                    for (uint j = 0u; j < nfuturevalues; j++)
                    {
                        sum += asimatrix[key].futurevalues[j];
                    }
                    sum /= asimatrix[key].nfuturevalues;
                    asimatrix[key].curvalue = sum;
                    asimatrix[key].nfuturevalues = 0u;
                    asimatrix[key].lastwrite = lastwrite;
                    asimatrix[key].lastaccess = tickCount;
                }
                else if (asimatrix[key].technologie != ASI_TECHNOLOGY_ELEC)
                {
                    asimatrix[key].lastwrite = lastwrite;
                }
            }
            bool agregated;
            // Each pass takes the first live link that is neither electric nor hydraulic and
            // averages the current values over its whole connected group. It writes that average
            // to every cell of the group and marks the group's links destroyed, then scans again
            // from the start. Each pass consumes at least its starting link, so the loop ends.
            // Example: a group whose current cells hold 2.0 and 4.0, plus one stale cell, ends
            // with 3.0 in all three cells.
            do
            {
                agregated = false;
                uint count = (uint)asimatrixconnexions.Count;
                for (uint linknum = 0u; linknum < count; linknum++)
                {
                    if (asimatrixconnexions[(int)linknum].pleasedestroy != 0 || asimatrixconnexions[(int)linknum].technologie == ASI_TECHNOLOGY_ELEC || asimatrixconnexions[(int)linknum].technologie == ASI_TECHNOLOGY_HYDR)
                    {
                        continue;
                    }
                    nmatrixagrega = 0u;
                    nconnexionagrega = 0u;
                    // Seeding the visited list with the starting link stops the walk from crossing
                    // back over it.
                    connexionagrega[(int)nconnexionagrega++] = linknum;
                    double cumul = 0.0;
                    int nvalue = 0;
                    collecttimeagregamatrix((uint)lastwrite, linknum, 1, ref cumul, ref nvalue);
                    collecttimeagregamatrix((uint)lastwrite, linknum, 2, ref cumul, ref nvalue);
                    // A group with no current cell is set to 0 instead of dividing by zero.
                    if (nvalue == 0)
                    {
                        cumul = 0.0;
                    }
                    else
                    {
                        cumul /= nvalue;
                    }
                    uint nmatrix = nmatrixagrega;
                    for (uint i = 0u; i < nmatrix; i++)
                    {
                        ulong key = matrixagrega[(int)i];
                        asimatrix[key].curvalue = cumul;
                    }
                    uint nconnexion = nconnexionagrega;
                    for (uint i = 0u; i < nconnexion; i++)
                    {
                        uint link = connexionagrega[(int)i];
                        asimatrixconnexions[(int)link].pleasedestroy = 1;
                    }
                    agregated = true;
                    break;
                }
            }
            while (agregated);
            // Keys are gathered first and removed afterwards, because removing from a Dictionary
            // while enumerating its keys throws.
            List<ulong> list = new List<ulong>();
            foreach (ulong key in asimatrix.Keys)
            {
                double curvalue = asimatrix[key].curvalue;
                // A cell is dropped only when its value is within EPSILON of zero and it has gone
                // untouched for more than 1000 ticks. The unsigned subtraction still gives the
                // elapsed count after the tick counter wraps.
                if (curvalue < EPSILON && curvalue > -EPSILON && tickCount - asimatrix[key].lastaccess > 1000)
                {
                    list.Add(key);
                }
            }
            for (int i = 0; i < list.Count; i++)
            {
                asimatrix.Remove(list[i]);
            }
            // The connection list is replaced with an empty one after every update, so links must
            // be registered again before the next call. The pleasedestroy marks set above are
            // discarded with it.
            asimatrixconnexions = new List<asimatrixconnexion>(1024);
        }

        private double getmatrixcurvalue(int x, int y)
        {
            ulong num = (uint)y;
            num <<= 32;
            num |= (uint)x;
            if (asimatrix.TryGetValue(num, out var value))
            {
                return value.curvalue;
            }
            return 0.0;
        }

        /// <summary>
        /// Besides the value, reports the cell's pass stamp, stored key, technology and secondary
        /// value. When the cell is absent, technologie becomes -1 and value2 becomes 0, while
        /// lastwrite and pos keep whatever the caller passed in.
        /// </summary>
        private double getmatrixcurvalue(int x, int y, ref int lastwrite, ref ulong pos, ref int technologie, ref double value2)
        {
            ulong num = (uint)y;
            num <<= 32;
            num |= (uint)x;
            if (asimatrix.TryGetValue(num, out var value))
            {
                lastwrite = value.lastwrite;
                technologie = value.technologie;
                value2 = value.curvalue2;
                pos = num;
                return value.curvalue;
            }
            technologie = -1;
            value2 = 0.0;
            return 0.0;
        }

        /// <summary>
        /// Same lookup, reporting only the technology, which is -1 when the cell is absent.
        /// </summary>
        private double getmatrixcurvalue(int x, int y, ref int technologie)
        {
            ulong num = (uint)y;
            num <<= 32;
            num |= (uint)x;
            if (asimatrix.TryGetValue(num, out var value))
            {
                technologie = value.technologie;
                return value.curvalue;
            }
            technologie = -1;
            return 0.0;
        }

        /// <summary>
        /// Queues a value for the next updatematrix to average into the cell, creating the cell
        /// with technology technologie if it is absent. For an existing cell the technologie
        /// argument is ignored. Returns false, dropping the value, when MAXFUTUREVALUES values are
        /// already queued.
        /// </summary>
        private bool setmatrixfuturevalue(int x, int y, double value, int technologie)
        {
            ulong key = (uint)y;
            key <<= 32;
            key |= (uint)x;
            if (asimatrix.TryGetValue(key, out var value2))
            {
                if (value2.nfuturevalues == MAXFUTUREVALUES)
                {
                    return false;
                }
                value2.futurevalues[value2.nfuturevalues++] = value;
                asimatrix[key] = value2;
            }
            else
            {
                asimatrixitem value3 = new asimatrixitem();
                value3.curvalue = 0.0;
                value3.curvalue2 = 0.0;
                value3.nfuturevalues = 0u;
                // A new cell starts with pass stamp 0 and curvalue 0 until updatematrix averages
                // its queue.
                value3.lastwrite = 0;
                value3.x = x;
                value3.y = y;
                value3.futurevalues[value3.nfuturevalues++] = value;
                value3.technologie = technologie;
                value3.lastaccess = GetTickCount();
                asimatrix.Add(key, value3);
            }
            return true;
        }

        /// <summary>
        /// Converts object num's connection points into absolute grid cells. Each point is divided
        /// down to grid units, rotated within the object's footprint by its rotation, then offset
        /// by the object's grid position. The results overwrite connexionx and connexiony in place,
        /// and ncon receives the count.
        /// </summary>
        private void getmatrixconnexions(uint num, ref uint ncon, ref decimal[] connexionx, ref decimal[] connexiony, ref int[] technology)
        {
            int commandx = 0;
            int commandy = 0;
            int commandr = 0;
            uint commandl = 0u;
            uint commandh = 0u;
            GetObjectPos((int)num, ref commandx, ref commandy, ref commandr);
            GetObjectSize((int)num, ref commandl, ref commandh);
            int[] nbconnexion = new int[1];
            nbconnexion[0] = 0;
            asiobjs[(int)num].getconnexion___(ref nbconnexion, ref technology, ref connexionx, ref connexiony);
            for (uint i = 0u; i < nbconnexion[0]; i++)
            {
                // The decimal-to-int cast and the integer division both truncate, so 45 with a
                // grid step of 10 lands in cell 4.
                int x = (int)connexionx[(int)i] / ASIGRIDX;
                int y = (int)connexiony[(int)i] / ASIGRIDY;
                rotatepoint_((uint)commandr, ref x, ref y, commandl / ASIGRIDX, commandh / ASIGRIDY);
                x += commandx;
                y += commandy;
                connexionx[(int)i] = x;
                connexiony[(int)i] = y;
            }
            ncon = (uint)nbconnexion[0];
        }

        /// <summary>
        /// Technologies count as compatible only when equal; the result is 1 or 0.
        /// </summary>
        private int compatibletechnology(uint tech1, uint tech2)
        {
            if (tech1 == tech2)
            {
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// Same equality test as compatibletechnology.
        /// </summary>
        private int compatibletechnology2(uint tech1, uint tech2)
        {
            if (tech1 == tech2)
            {
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// Hit-tests the point (xp, yp), in zoomed pixels, against every object's action zones in
        /// object order and stops at the first match. On a match it returns the object index in num
        /// and the zone's id in zone. On false, both are left untouched.
        /// </summary>
        private bool GetActionZone(int xp, int yp, ref uint num, ref uint zone, double zoomlevel)
        {
            int objectNumber = GetObjectNumber();
            for (int i = 0; i < objectNumber; i++)
            {
                int commandx = 0;
                int commandy = 0;
                int commandr = 0;
                uint commandl = 0u;
                uint commandh = 0u;
                GetObjectSize(i, ref commandl, ref commandh);
                GetObjectPos(i, ref commandx, ref commandy, ref commandr);
                // Quarter turns (rotation 1 or 3) swap width and height so the footprint matches
                // the rotated object.
                switch (commandr & 3)
                {
                    case 1:
                        {
                            uint num2 = commandl;
                            commandl = commandh;
                            commandh = num2;
                            break;
                        }
                    case 3:
                        {
                            uint num2 = commandl;
                            commandl = commandh;
                            commandh = num2;
                            break;
                        }
                }
                // The grid position becomes pixels, then the reference corner moves by the rotated
                // size: right for 1, right and down for 2, down for 3. Example: grid (3,2) with a
                // step of 10, rotation 2 and size 40x20 gives the origin (70,40).
                commandx *= ASIGRIDX;
                commandy *= ASIGRIDY;
                switch (commandr & 3)
                {
                    case 1:
                        commandx += (int)commandl;
                        break;
                    case 2:
                        commandx += (int)commandl;
                        commandy += (int)commandh;
                        break;
                    case 3:
                        commandy += (int)commandh;
                        break;
                }
                commandx = (int)(commandx * zoomlevel);
                commandy = (int)(commandy * zoomlevel);
                commandl = (uint)(commandl * zoomlevel);
                commandh = (uint)(commandh * zoomlevel);
                // Room for 128 zones of four ints (x1, y1, x2, y2) each, plus one id per zone; the
                // object reports the zone count in array3[0].
                int[] array = new int[512];
                int[] array2 = new int[128];
                decimal[] array3 = new decimal[1];
                array3[0] = default(decimal);
                asiobjs[i].getactionzones___(commandr, ref array3, ref array, ref array2);
                for (uint num3 = 0u; num3 < (uint)array3[0]; num3++)
                {
                    // Corners are reordered so each zone runs from min to max on both axes,
                    // whichever way the rotation left them.
                    if (array[num3 * 4] > array[num3 * 4 + 2])
                    {
                        int num4 = array[num3 * 4];
                        array[num3 * 4] = array[num3 * 4 + 2];
                        array[num3 * 4 + 2] = num4;
                    }
                    if (array[num3 * 4 + 1] > array[num3 * 4 + 3])
                    {
                        int num4 = array[num3 * 4 + 1];
                        array[num3 * 4 + 1] = array[num3 * 4 + 3];
                        array[num3 * 4 + 3] = num4;
                    }
                    double num5 = array[num3 * 4];
                    num5 *= zoomlevel;
                    array[num3 * 4] = (int)num5;
                    num5 = array[num3 * 4 + 1];
                    num5 *= zoomlevel;
                    array[num3 * 4 + 1] = (int)num5;
                    num5 = array[num3 * 4 + 2];
                    num5 *= zoomlevel;
                    array[num3 * 4 + 2] = (int)num5;
                    num5 = array[num3 * 4 + 3];
                    num5 *= zoomlevel;
                    array[num3 * 4 + 3] = (int)num5;
                    // Bounds are inclusive. Continuing the example at zoom 0.5: the origin becomes
                    // (35,20), and a zone (-40,-20,0,0) scaled to (-20,-10,0,0) accepts x from 15
                    // to 35 and y from 10 to 20.
                    if (xp < commandx + array[num3 * 4] || yp < commandy + array[num3 * 4 + 1] || xp > commandx + array[num3 * 4 + 2] || yp > commandy + array[num3 * 4 + 3])
                    {
                        continue;
                    }
                    num = (uint)i;
                    zone = (uint)array2[num3];
                    return true;
                }
            }
            return false;
        }

        private void mouseevent(uint o, int evt, int zone)
        {
            // Remembers which object received the latest mouse event before forwarding the event
            // to it.
            eventobject = (int)o;
            asiobjs[(int)o].mouseevent___(evt, zone);
        }

        /// <summary>
        /// Starts a drag and stores the pressed grid cell, found by integer division of the pixel
        /// point.
        /// </summary>
        public void entermove(int X, int Y)
        {
            moving = true;
            startclickoverobject = true;
            LASTLDOWN = true;
            MOVEX = X / ASIGRIDX;
            MOVEY = Y / ASIGRIDY;
        }

        /// <summary>
        /// Rebuilds every object's visual data. Each object is uninitialised, given its properties
        /// again with the redraw, visualisation, model and data-validation flags, initialised
        /// again, and flagged for refresh.
        /// </summary>
        public void askredraw()
        {
            for (int i = 0; i < asiobjs.Count; i++)
            {
                asiobjs[i].uninitvd___();
                asiobjs[i].setproperties___(1342177279, asiobj.ONLYREDRAW + asiobj.ONLYVISUALISATION + asiobj.ONLYMODEL + asiobj.ONLYVALIDATEDATA);
                asiobjs[i].initvd___();
                asiobjs[i].d2dmiscneedrefresh = 1;
            }
        }

        /// <summary>
        /// Marks the document changed: a full rebuild sets both required flags to 2 and redraws all
        /// objects, otherwise both flags are set to 1. A snapshot of the resulting state is then
        /// pushed for undo. Always returns 0.
        /// </summary>
        public int setmodified(bool rebuildall = false, bool dontsetmodifiedflag = false)
        {
            if (rebuildall)
            {
                ydynmodifrequired = 2;
                ydynmodifrequired_e = 2;
                askredraw();
            }
            else
            {
                ydynmodifrequired = 1;
                ydynmodifrequired_e = 1;
            }
            pushundo(SaveBytes(-2));
            refreshselectedobjects();
            if (!dontsetmodifiedflag)
            {
                modified = true;
            }
            return 0;
        }

        public void pushundo(byte[] b)
        {
            // At capacity, the oldest snapshot is dropped first.
            if (undo.Count == maxundolevel)
            {
                undo.RemoveAt(0);
            }
            if (undo.Count > 0 && undo[undo.Count - 1].Length == b.Length)
            {
                for (int i = 0; i < b.Length && undo[undo.Count - 1][i] == b[i]; i++)
                {
                }
            }
            undo.Add(b);
            nundo++;
        }

        public byte[] popundo()
        {
            // setmodified pushes the state after each change, so the newest entry is the current
            // state and the one before it is the undo target. Both entries are removed: [A, B, C],
            // for example, returns B and leaves [A]. Returns null when fewer than two snapshots
            // exist.
            if (undo.Count < 2)
            {
                return null;
            }
            byte[] result = undo[undo.Count - 2];
            int index = undo.Count - 1;
            int index2 = undo.Count - 2;
            undo.RemoveAt(index);
            undo.RemoveAt(index2);
            return result;
        }

        /// <summary>
        /// Formats a voltage or pressure with precision chosen by magnitude: 100 and above gets no
        /// decimals, below 0.01 (zero and negatives included) gets four, anything else two. Digits
        /// follow the current culture. Technologies other than electric, pneumatic and hydraulic
        /// give an empty string.
        /// </summary>
        private string formattechval(double v, int tech)
        {
            string text = "";
            switch (tech)
            {
                case ASI_TECHNOLOGY_ELEC:
                    {
                        if (v >= 100.0)
                        {
                            text = v.ToString("0");
                        }
                        else if (v < 0.01)
                        {
                            text = v.ToString("0.0000");
                        }
                        else
                        {
                            text = v.ToString("0.00");
                        }
                        text += " V";
                        break;
                    }
                case ASI_TECHNOLOGY_PNEU:
                    {
                        // Stored pressures use 100 units per bar. bar divides by 100, hPa
                        // multiplies by about 10 through the float 0.1f, mPa divides by 1000, and
                        // psi converts from bar; any other unit string shows the raw value.
                        // Example: 250 shown in bar becomes "2.50 bar".
                        string pressureunit = asiproperties.getpressureunit(ASI_TECHNOLOGY_PNEU);
                        if (!(pressureunit == "psi"))
                        {
                            if (pressureunit == "bar")
                            {
                                v /= 100.0;
                            }
                            else if (pressureunit == "hPa")
                            {
                                v /= 0.1f;
                            }
                            else if (pressureunit == "mPa")
                            {
                                v /= 1000.0;
                            }
                        }
                        else
                        {
                            v = asiproperties.bartopsi(v / 100.0);
                        }
                        if (v >= 100.0)
                        {
                            text = v.ToString("0");
                        }
                        else if (v < 0.01)
                        {
                            text = v.ToString("0.0000");
                        }
                        else
                        {
                            text = v.ToString("0.00");
                        }
                        text = text + " " + pressureunit;
                        break;
                    }
                case ASI_TECHNOLOGY_HYDR:
                    {
                        // Same conversion and formatting as the pneumatic case, using the
                        // hydraulic unit setting.
                        string pressureunit = asiproperties.getpressureunit(ASI_TECHNOLOGY_HYDR);
                        if (!(pressureunit == "psi"))
                        {
                            if (pressureunit == "bar")
                            {
                                v /= 100.0;
                            }
                            else if (pressureunit == "hPa")
                            {
                                v /= 0.1f;
                            }
                            else if (pressureunit == "mPa")
                            {
                                v /= 1000.0;
                            }
                        }
                        else
                        {
                            v = asiproperties.bartopsi(v / 100.0);
                        }
                        if (v >= 100.0)
                        {
                            text = v.ToString("0");
                        }
                        else if (v < 0.01)
                        {
                            text = v.ToString("0.0000");
                        }
                        else
                        {
                            text = v.ToString("0.00");
                        }
                        text = text + " " + pressureunit;
                        break;
                    }
            }
            return text;
        }

        /// <summary>
        /// Same magnitude-based precision as formattechval, shown in litres per minute.
        /// </summary>
        private string formatflowval(double v)
        {
            string text = "";
            if (v >= 100.0)
            {
                text = v.ToString("0");
            }
            else if (v < 0.01)
            {
                text = v.ToString("0.0000");
            }
            else
            {
                text = v.ToString("0.00");
            }
            text += " l/min";
            return text;
        }

        /// <summary>
        /// Same magnitude-based precision as formattechval, shown in amperes.
        /// </summary>
        private string formatcurrentval(double v)
        {
            string text = "";
            if (v >= 100.0)
            {
                text = v.ToString("0");
            }
            else if (v < 0.01)
            {
                text = v.ToString("0.0000");
            }
            else
            {
                text = v.ToString("0.00");
            }
            text += " A";
            return text;
        }
    }
}
