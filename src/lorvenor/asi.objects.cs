/*
 * Loads, creates, deletes and queries the program's objects. The text lines in txt describe each
 * object under keys numbered after "___". Each created instance sits in asiobjs, and its native
 * data block and that block's size sit in acodata and acodatasize at the same index. AddObject and
 * loadasifile read a file or buffer into these lists, copy stored binary blocks into each object's
 * native memory and gather objects that share a group id into grouplist. deleteobject removes an
 * object's text block and lowers every later "___" number, so the text keys keep matching the list
 * indices after RemoveAt. The rest switches between run and stop modes, reads and writes
 * properties, and scales, rotates and locates connection points on the ASIGRIDX/ASIGRIDY grid.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;

namespace lorvenor
{
    /// <summary>
    /// asi.cs AgentsDesigner7 Turtle Logo programming system source code
    /// 
    /// This is the main class unit!
    /// </summary>
    public partial class asi
    {
        /// <summary>
        /// Adds objects from a file/memory buffer.
        /// </summary>
        public unsafe bool AddObject(string objectfile, ref byte[] objectbuff, ref List<uint> num, ref uint nadded, bool dontaddextrafolder, bool putinafreeplace, bool dontchangepos = false, bool pleasepushundo = false)
        {
            // When pleasepushundo is set, the state returned by SaveBytes(-2) is pushed before
            // anything is read or changed, so the undo entry exists even if loading then returns
            // false.
            if (pleasepushundo) pushundo(SaveBytes(-2));

            // i counts the objects this call actually creates and indexes addedobjects; nadded is
            // a ref counter for the caller, so it is cleared first.
            uint i = 0;
            nadded = 0;
            int n2 = 0;
            int bsz;
            // objnum is the index the next object will take, which is the current asiobjs.Count.
            // num4 keeps that count from before the call, so the free-place search below only
            // tests objects that already existed. A full table means nothing can be added.
            uint objnum = (uint)GetObjectNumber();
            uint num4 = objnum;
            if (objnum == MAXASIOBJECT) return false;

            string text = "";
            byte[] buff;
            // A null path means the data is taken from objectbuff; otherwise the whole file is
            // read, and any read error returns false.
            if (objectfile == null)
            {
		        buff = objectbuff;
            }
            else
            {
		        try
                {
			        buff = File.ReadAllBytes(objectfile);
		        }
		        catch (Exception)
                {
			        return false;
		        }
            }

            // bsz is the total input length; a record whose end reaches it is the last one. array3
            // receives an object's stored data block, and groups maps a group id from the input to
            // the objects added under it.
            bsz = buff.Length;
            byte[] array2 = new byte[AUTOMSIMFILESIGN.Length];
            byte[] array3 = null;
            byte[] array4 = null;
            uint num5 = 0;
            uint sz = 0;
            int group = -1;
            List<uint>[] groups = new List<uint>[MAXASIOBJECT];
            int k = 0;
            bool b = false;
            // The input may start with the AUTOMSIMFILESIGN signature, followed by one more byte,
            // so k skips both. num7 ends equal to the signature length only when every byte
            // matched.
            Array.Copy(buff, k, array2, 0, AUTOMSIMFILESIGN.Length);
            k += AUTOMSIMFILESIGN.Length + 1;
            int num7;
            for (num7 = 0; num7 < AUTOMSIMFILESIGN.Length; num7++)
            {
                if (array2[num7] != AUTOMSIMFILESIGN[num7])
                {
                    break;
                }
            }

            uint version = 0;
            // Each pass handles one object record. With a signature, the layout is: version (first
            // pass only), group id when the version is at least AUTOMSIMFILEVERSION, a uint size
            // with that many data bytes, a word that may introduce an extra block, then the text
            // part. Without a signature, the whole input is a single text record.
            while (true)
            {
		        if (b || num7 == AUTOMSIMFILESIGN.Length)
                {
			        // b is false only on the first pass, so the version is read once and AsnList
			        // and AsrList are reset once per call.
			        if (!b)
                    {
				        version = BitConverter.ToUInt32(buff, k);
				        k += 4;
				        AsnList = new List<int>();
				        AsrList = new List<int>();
			        }
			        group = -1;
			        // Input that ends right after the header holds no objects; this counts as
			        // success with nadded left at 0.
			        if (k == buff.Length)
                    {
				        nadded = 0u;
				        return true;
			        }
			        if (version >= AUTOMSIMFILEVERSION)
                    {
				        group = BitConverter.ToInt32(buff, k);
				        k += 4;
			        }

			        // sz is the size of the object's binary data block. When it is zero, no block
			        // and no marker word are read.
			        sz = BitConverter.ToUInt32(buff, k);
			        k += 4;
			        if (sz > 0u)
                    {
				        array3 = new byte[(int)sz];
				        Array.Copy(buff, k, array3, 0, (int)sz);
				        k += (int)sz;
				        // num9 marks the word after the data block, and k is set back to it at the
				        // end. When the word equals the constant, the extra block follows with its
				        // own 4-byte length, and k ends past marker, length and block (num5 + 8
				        // bytes in all). When it does not, k returns to num9 and the word is read
				        // again as the next field.
				        int num9 = k;
				        uint num10 = BitConverter.ToUInt32(buff, k);
				        k += 4;
				        if (num10 == 305419896u)
                        {
					        num5 = BitConverter.ToUInt32(buff, k);
					        k++;
					        array4 = new byte[(int)num5];
					        Array.Copy(buff, k, array4, 0, (int)num5);
					        k += (int)num5;
					        num9 += (int)num5 + 8;
				        }
				        k = num9;
			        }

			        // The text part is written to AGN7ASO.ASO in the temp folder, so the
			        // line-reading code below can treat it like a real file; the file is deleted
			        // once its lines are read.
			        text = Path.GetTempPath() + "AGN7ASO.ASO";
			        byte[] array6 = new byte[0];
			        // From version 28673 on, a uint byte count comes before the text. Older
			        // versions take every remaining byte, so such input holds only one record.
			        if (version >= 28673u)
                    {
				        uint num11 = BitConverter.ToUInt32(buff, k);
				        k += 4;
				        for (uint num12 = 0u; num12 < num11; num12++)
                        {
					        byte b2 = buff[k++];
					        // The array grows by one element per byte copied.
					        Array.Resize(ref array6, array6.Length + 1);
					        array6[array6.Length - 1] = b2;
				        }
			        }
			        else
                    {
				        while (k < buff.Length)
                        {
					        byte b3 = buff[k++];
					        Array.Resize(ref array6, array6.Length + 1);
					        array6[array6.Length - 1] = b3;
				        }
			        }

			        // n2 marks where this record ended. The next pass resumes there, and n2
			        // reaching bsz marks the final record.
			        n2 = k;
			        if (n2 == -1)
                    {
				        return false;
			        }

			        try
                    {
				        File.WriteAllBytes(text, array6);
			        }
			        catch (Exception)
                    {
				        return false;
			        }

			        // From here objectfile points at the temp file, so the read below uses the
			        // extracted text instead of the original input.
			        objectfile = text;

		        }
		        else
                {
			        // Without a signature the whole input is one text record; n2 = bsz makes this
			        // pass the last.
			        n2 = bsz;
			        k = 0;
		        }

		        try
                {
			        string[] b4;
			        // objectfile is null here only for buffer input without a signature; that
			        // buffer is decoded as UTF-8 and split on CRLF line ends.
			        if (objectfile == null)
                    {
				        b4 = Encoding.UTF8.GetString(objectbuff).Split("\r\n");
			        }
			        else
                    {
				        b4 = File.ReadAllLines(objectfile);
			        }
			        atxt = b4.ToList();
		        }
		        catch (Exception)
                {
			        return false;
		        }

		        // text is non-empty only when a temp file was written in this pass.
		        if (text.Length > 0)
                {
			        File.Delete(text);
		        }

                uint num13 = 0;
                // First pass over the record's lines: header lines carrying the object count are
                // dropped, and the number after a "___" gets a '$' marker so the second pass can
                // substitute the new object number. For a removed line the index steps back; at
                // index 0 the uint wraps to its maximum and the later += 1 brings it back to 0.
                while (num13 < atxt.Count)
                {
			        string text2 = atxt[(int)num13];
			        if (text2.Length >= 21 && text2.Substring(0, 21) == "//ASIHEADER:NOBJECTS=")
                    {
				        atxt.RemoveAt((int)num13);
				        num13--;
			        }
			        int num14 = text2.IndexOf("___");
			        // A "___" that is not followed by a digit is not an object number and is left
			        // alone.
			        if (num14 >= 0 && num14 < text2.Length - 3 && (text2[num14 + 3] < '0' || text2[num14 + 3] > '9'))
                    {
			            num14 = -1;
                    }
			        while (num14 >= 0)
                    {
				        uint num15 = 4u;
				        while ((ulong)(num15 + (uint)num14) < (ulong)text2.Length && text2[num14 + (int)num15] >= '0' && text2[num14 + (int)num15] <= '\t')
                        {
					        num15 += 1u;
				        }
				        text2 = text2.Substring(0, num14 + 3) + "$" + text2.Substring(num14 + (int)num15);
				        atxt[(int)num13] = text2;
				        num14 = text2.IndexOf("___$");
				        if (num14 >= 0)
                        {
					        if (text2[num14 + 3] < '0' || text2[num14 + 3] > '9')
                            {
						        num14 = -1;
					        }
				        }
                    }
                    num13 += 1u;
                }

		        // list is a copy of txt taken before this record's lines are appended, so txt can
		        // be restored if the object cannot be created.
		        List<string> list = new List<string>();
		        for (int j = 0; j < txt.Count; j++)
                {
			        list.Add(txt[j]);
		        }

                num13 = 0u;
                // Second pass: the marked number becomes objnum, and any digits still after the
                // "$" are dropped. Example with objnum 3: "//ASIITEM___12:ACO=lamp" becomes
                // "//ASIITEM___$2:ACO=lamp" in the first pass and "//ASIITEM___3:ACO=lamp" here.
                // Every line of one record gets the same number, so a record describes one object.
                while (num13 < atxt.Count)
                {
			        string text4 = atxt[(int)num13];
			        int num17 = text4.IndexOf("___");
			        while (num17 != -1)
                    {
				        string text6 = text4.Substring(0, num17 + 3);
				        string text7 = objnum.ToString();
				        string text8 = text4.Substring(num17 + 4);
				        while (text8.Length > 0 && text8[0] >= '0' && text8[0] <= '9')
                        {
					        text8 = text8.Substring(1);
				        }
				        text4 = text6 + text7 + text8;
				        num17 = text4.IndexOf("___$");
			        }
			        // The renumbered lines are appended to txt, which lets getvalue below find
			        // this object's keys.
			        txt.Add(text4);
			        num13 += 1u;
		        }

		        // The number is reserved and reported to the caller before the class name is
		        // checked, so a record without a name still counts in num and nadded.
		        SetObjectNumber(objnum + 1u);
		        num.Add(objnum);
		        nadded += 1u;
		        addedobjects[(int)(i++)] = objnum;
		        // The class name comes from the line "//ASIITEM___<n>:ACO=". When it is missing, i
		        // steps back, so the object takes no part in the positioning and selection below,
		        // and an error is logged.
		        string text9 = "//ASIITEM___" + objnum.ToString() + ":ACO=";
		        string value = getvalue(text9);
		        if (value == null || value.Length == 0)
                {
			        i--;
			        UnityEngine.Debug.LogError("null acofile name found");
		        }
		        else
                {
			        // newobj is the index addobject will give the new instance, because it appends
			        // to asiobjs. A negative result restores txt from the copy and fails the whole
			        // call.
			        uint newobj = (uint)asiobjs.Count;
			        int num19 = addobject(value);
			        if (num19 < 0)
                    {
				        txt = list;
				        return false;
			        }
			        IntPtr num20 = acodata[(int)newobj];
			        // Stored data is copied only into an existing native block, and no more than
			        // the smaller of the two sizes. Example: sz 100 and acodatasize 64 copy 64
			        // bytes and drop the rest.
			        if (num20.ToPointer() != null)
                    {
				        if (sz != 0u)
                        {
					        uint num21 = Math.Min(sz, acodatasize[(int)newobj]);
					        if (num21 > 0u)
                            {
						        Marshal.Copy(array3, 0, acodata[(int)newobj], (int)num21);
                                asiobjs[(int)newobj].validatedata___(false);
						        SelectThisObject(newobj, 0, false);
					        }
				        }
                        asiobjs[(int)objnum].setexternals___(objnum);
				        asiobjs[(int)newobj].afterloadinit___();
				        // Group -1 means no group. The first object with a given id creates that
				        // group's list and registers it in grouplist; later objects with the same
				        // id in this call join the same list.
				        if (group != -1)
                        {
					        if (groups[group] == null)
                            {
						        groups[group] = new List<uint>();
						        grouplist.Add(groups[group]);
					        }
					        groups[group].Add(newobj);
				        }
                    }
		        }

		        // After the last record, the added objects are placed and selected. If none was
		        // created (i == 0), the call returns true without doing so.
		        if (n2 >= bsz)
                {
			        if (i == 0)
                    {
				        return true;
			        }
			        // Unless dontchangepos is set, the added objects are shifted so their smallest
			        // x and smallest y become 0, which keeps their layout. Example: (5,8) and
			        // (7,3) give minimum (5,3) and become (0,5) and (2,0).
			        if (!dontchangepos)
                    {
				        int dx = 0, dy = 0;
				        int rot = 0;
				        int minposy = 0;
				        int minposx = 0;
				        GetObjectPos((int)addedobjects[0], ref minposx, ref minposy, ref rot);
				        uint j;
				        for (j = 1u; j < i; j++)
                        {
					        GetObjectPos((int)addedobjects[(int)j], ref dx, ref dy, ref rot);
					        if (dx < minposx)
                            {
						        minposx = dx;
					        }
					        if (dy < minposy)
                            {
						        minposy = dy;
					        }
				        }
                        j = 0u;
				        while (j < i)
                        {
					        GetObjectPos((int)addedobjects[(int)j], ref dx, ref dy, ref rot);
					        dx -= minposx;
					        dy -= minposy;
					        SetObjectPos(addedobjects[(int)j], dx, dy, rot);
					        j++;
				        }
				        int shiftx = 0;
				        int shifty = 0;
				        // Sizes are measured in grid cells. num31 and num34 hold the bounding
				        // box's top-left corner, and num35 and num36 its far corner over all added
				        // objects.
				        if (putinafreeplace)
                        {
					        // A part's size comes from init___, so the added parts get it before a place is sought.
					        for (j = 0u; j < i; j++) asiobjs[(int)addedobjects[(int)j]].init___();
					        int num29 = 0;
					        int num30 = 0;
					        uint num32 = 0;
					        uint num33 = 0;
					        GetObjectPos((int)addedobjects[0], ref num29, ref num30, ref rot);
					        int num31 = num29;
					        int num34 = num30;
					        GetObjectSize((int)addedobjects[0], ref num32, ref num33);
					        int num35 = num31 + (int)num32 / ASIGRIDX;
					        int num36 = num34 + (int)num33 / ASIGRIDY;
				            for (j = 1u; j < i; j++)
                            {
						        GetObjectPos((int)addedobjects[(int)j], ref num29, ref num30, ref rot);
						        if (num29 < num31)
                                {
							        num31 = num29;
						        }
						        if (num30 < num34)
                                {
							        num34 = num30;
						        }
						        GetObjectSize((int)addedobjects[(int)j], ref num32, ref num33);
						        num32 /= ASIGRIDX;
						        num33 /= ASIGRIDY;
						        if (num29 + (long)num32 > num35)
                                {
							        num35 = num29 + (int)num32;
						        }
						        if (num30 + (long)num33 > num36)
                                {
							        num36 = num30 + (int)num33;
						        }
					        }

					        // The box moves one cell right and down per step until it overlaps
					        // none of the num4 objects that existed before this call. Example: a
					        // 2x2 box at (0,0) and an existing 1x1 object at (1,1) overlap at
					        // shift 0 and 1 and are clear at shift 2.
					        while (true)
                            {
						        Rect r1 = new Rect(num31 + shiftx, num34 + shifty, num35 - num31, num36 - num34);
						        int num37 = (int)num4;
						        int num38 = 0;
						        while (num38 < num37)
                                {
							        int num39 = 0;
							        int y = 0;
							        GetObjectPos(num38, ref num39, ref y, ref rot);
							        uint width = 0;
							        uint height = 0;
							        GetObjectSize(num38, ref width, ref height);
							        width /= ASIGRIDX;
							        height /= ASIGRIDY;
							        Rect r2 = new Rect(num39, y, (int)width, (int)height);
							        // The place is taken when the two areas (left, top, width, height) overlap.
							        if (r1.left < r2.left + r2.right && r2.left < r1.left + r1.right && r1.top < r2.top + r2.bottom && r2.top < r1.top + r1.bottom) break;
							        num38++;
						        }
						        if (num38 == num37)
                                {
							        break;
						        }
						        shiftx++;
						        shifty++;
					        }
				            // The shift that was found is applied to every added object.
				            j = 0u;
					        while (j < i)
                            {
						        GetObjectPos((int)addedobjects[(int)j], ref dx, ref dy, ref rot);
						        dx += shiftx;
						        dy += shifty;
						        SetObjectPos(addedobjects[(int)j], dx, dy, rot);
						        j++;
					        }
				        }
			        }
			        // Objects selected before the call are recorded in selectedobject and passed
			        // to SelectThisObject with 0. Added objects of type asi_static are then passed
			        // with 1, all added objects with 0, and the recorded objects with 1 again.
			        // init___ runs on each added object last.
			        uint nselected = 0;
			        uint num41 = (uint)GetObjectNumber();
			        uint n = 0u;
			        while (n < num41)
                    {
				        if (IsSelectedObject(n))
                        {
					        selectedobject[(int)(nselected++)] = n;
					        SelectThisObject(n, 0, false);
				        }
				        n++;
			        }
			        for (n = 0u; n < i; n++)
                    {
				        if (asiobjs[(int)addedobjects[(int)n]].GetType() == typeof(asi_static))
                        {
					        SelectThisObject(addedobjects[(int)n], 1, false);
				        }
			        }
			        for (n = 0u; n < i; n++)
                    {
				        SelectThisObject(addedobjects[(int)n], 0, false);
			        }
			        for (n = 0u; n < nselected; n++)
                    {
				        SelectThisObject(selectedobject[(int)n], 1, false);
			        }
			        for (n = 0; n < i; n += 1u)
                    {
                        asiobjs[(int)addedobjects[(int)n]].init___();
			        }
			        return true;
		        }

		        // More records follow. A full object table ends the loop, and the call returns
		        // false with the objects added so far kept.
		        objnum = (uint)GetObjectNumber();
		        if (objnum == MAXASIOBJECT)
                {
			        break;
		        }

		        // The next pass starts at the end of this record, and b = true skips the signature
		        // and version there.
		        k = n2;
		        b = true;
	        }

	        return false;
        }

        /// <summary>
        /// adauga un obiect dintr-un dll als/aso/aco/whatever you want scripting system
        /// </summary>
        public int addobject(string classname)
        {
            // The lowercased name is compared exactly with each txtname, so an entry matches only
            // if its txtname is stored in lower case. A matching entry whose classtype is void
            // returns 0 and creates nothing.
            string t = classname.ToLower();
            int i;
            for (i = 0; i < libasiobjs.Length; i++)
            {
                if (t == libasiobjs[i].txtname)
                {
                    if (libasiobjs[i].classtype == typeof(void))
                    {
                        return 0;
                    }
                    asiobjs.Add((asiobj)Activator.CreateInstance(libasiobjs[i].classtype));
                    break;
                }
            }

            // Having scanned every entry means no name matched; this is logged and -1 returned.
            if (i == libasiobjs.Length)
            {
                UnityEngine.Debug.LogError($"unknown {classname}");
                return -1;
            }

            uint tacodatasize = 0;
            // dllinit___ returns the instance's native block and fills its size. Both are appended
            // right after the instance, so the three lists keep the same index for each object.
            acodata.Add(asiobjs[asiobjs.Count - 1].dllinit___(this, ref tacodatasize));
            acodatasize.Add(tacodatasize);
            return asiobjs.Count - 1;

        }

        public void startup(string asofilename, ref byte[] asobuff)
        {
            // Loads without undo, with free-place search off and with position normalising on; the
            // result and the list of added indices are discarded.
            List<uint> num = new List<uint>();
            uint nadded = 0;
            AddObject(asofilename, ref asobuff, ref num, ref nadded, false, false, false, false);
        }

        private string getvalue(string key)
        {
            // Linear prefix search where the first line starting with key wins, and the rest of
            // that line is returned. Example: the key "//ASIITEM___3:ACO=" and the line
            // "//ASIITEM___3:ACO=lamp" return "lamp". null means no line matched.
            for (int i = 0; i < txt.Count; i++)
            {
                if (key.Length <= txt[i].Length && key == txt[i].Substring(0, key.Length))
                {
                    return txt[i].Substring(key.Length);
                }
            }

            return null;
        }

        private string getintvalue(string key, ref int n)
        {
            // A missing key leaves n unchanged. Text that does not parse sets n to 0, because
            // TryParse writes 0 on failure.
            string val = getvalue(key);
            if (val != null)
            {
		        int.TryParse(val, out n);
                return val;
            }
            
            return val;
        }

        /// <summary>
        /// ya , ce sa zic ?! da numarul de obiecte deja create
        /// </summary>
        public int GetObjectNumber()
        {
            // The instance count, which is also the index the next created object takes.
            return asiobjs.Count;
        }

        /// <summary>
        /// sterge un obiect .. lol .. ce altceva sa faci altceva ...?
        /// </summary>
        public unsafe bool deleteobject(uint num)
        {
            {
                // The object is deselected first. Its text block is the lines from
                // "//ASIITEM:BEGINOBJECT___n" to "//ASIITEM:ENDOBJECT___n" inclusive; without both
                // markers false is returned and no line is removed.
                SelectThisObject(num, 0, true);
                int i;
                int beginline = -1;
                int endline = -1;
                string beginmark = "//ASIITEM:BEGINOBJECT___" + num.ToString();
                string endmark = "//ASIITEM:ENDOBJECT___" + num.ToString();
                for (i = 0; i < txt.Count && (beginline == -1 || endline == -1); i++)
                {
                    if (txt[i] == beginmark)
                    {
                        beginline = i;
                    }
                    if (txt[i] == endmark)
                    {
                        endline = i;
                    }
                }

                if (endline == -1 || beginline == -1)
                {
                    return false;
                }

                if (asiobjs[(int)num].linkedo != null)
                {
                    UnityEngine.Object.Destroy(asiobjs[(int)num].linkedo);
                }

                // Lines are removed from the end backward, so each removal leaves the indices of
                // the lines still to remove unchanged.
                i = endline;
                while (i >= beginline)
                {
                    txt.RemoveAt(i);
                    i--;
                }

                // Every "___<digits>" number above num is lowered by one to follow the instances
                // moving down one index. Example: deleting 2 turns "___5:ACO" into "___4:ACO" and
                // leaves "___1" as it is. A number too large for uint parses as 0 and stays
                // unchanged.
                for (i = 0; i < txt.Count; i++)
                {
                    int pos;
                    string line = txt[i];
                    pos = line.IndexOf("___");
                    while (line.Length > pos + 3 && pos >= 0 && line[pos + 3] >= '0' && line[pos + 3] <= '9')
                    {
                        string newtext;
                        int ndigits = 1;
                        while (line.Length > pos + 3 + ndigits && line[pos + 3 + ndigits] >= '0' && line[pos + 3 + ndigits] <= '9')
                        {
                            ndigits++;
                        }

                        uint refnum = 0;
                        uint.TryParse(line.Substring(pos + 3, ndigits), out refnum);
                        if (refnum > num)
                        {
                            string tail = line.Substring(pos + 3 + ndigits);
                            line = line.Substring(0, pos + 3);
                            newtext = line + (refnum - 1).ToString() + tail;
                            txt[i] = newtext;
                            line = newtext;
                            pos = line.IndexOf("___", pos + 3);
                        }
                        else
                        {
                            pos = line.IndexOf("___", pos + 3);
                        }
                    }
                }

                // Aici dlluninit trebuie ...!
                IntPtr asoobjptr = acodata[(int)num];
                // The native block is released through dlluninit___ before the entries are
                // removed. Removing at the same index in all three lists keeps them aligned with
                // each other and with the renumbered text.
                asiobjs[(int)num].dlluninit___(asoobjptr);
                acodata[(int)num] = new IntPtr(0u);
                asiobjs[(int)num] = null;
                asiobjs.RemoveAt((int)num);
                acodata.RemoveAt((int)num);
                acodatasize.RemoveAt((int)num);
                return true;
            }
        }

        // don't touch this
        private unsafe void freeallaco()
        {
            // Every native block is released through its instance before the lists are cleared;
            // txt is left untouched.
            int count = asiobjs.Count;
            for (int i = 0; i < count; i++)
            {
                IntPtr asoobjptr = acodata[i];
                asiobjs[i].dlluninit___(asoobjptr);
                acodata[i] = new IntPtr(0u);
            }
            asiobjs.Clear();
            acodata.Clear();
            acodatasize.Clear();
        }

        /// <summary>
        /// this one loads all modules neither steps to :)   verry fast load 
        /// </summary>
        private int loadallaco()
        {
            // The object count comes from the header line; a missing or unparsable value gives 0.
            // Existing objects are freed, then one object is created per "//ASIITEM___i:ACO=" key.
            // A missing key creates nothing for that i. An unknown class returns -1, and the
            // objects created before it stay.
            int objectNumber = 0;
            getintvalue("//ASIHEADER:NOBJECTS=", ref objectNumber);
            freeallaco();

            for (int i = 0; i < objectNumber; i++)
            {
                string key = $"//ASIITEM___{i.ToString()}:ACO=";
                string value = getvalue(key);
                if (value != null && addobject(value) < 0)
                {
                    return -1;
                }
            }

            return 0;
        }

        /// <summary>
        /// <para>
        /// load asfile and also '.bin' file if exists 
        /// </para>
        /// <remarks>
        /// That <c>.bin</c> suffixes stuff is totaly free and managed by the host program - therefore if you want faster loading of large asi files, take control over and you can put here after you finish your work the ASE file ( from AgentsDesigner8 studio ), for example:  MyProgram.asi => MyProgram.bin
        /// </remarks>
        /// </summary>
        private unsafe bool loadasifile(string name)
        {
            // groups maps a group id read from the .bin file to its members, for this call only.
            int group = 0;
            List<uint>[] groups = new List<uint>[MAXASIOBJECT];

            string[] text;
            try
            {
                text = File.ReadAllLines(name);
                // txt is replaced by the file's lines before the objects are created, because
                // loadallaco reads its keys from txt.
                txt = text.ToList();
            }
            catch (Exception)
            {
                return false;
            }

            if (loadallaco() < 0)
            {
                return false;
            }

            string binname = name;
            // The extension is cut off before ".bin" is added. Example: "dir/prog.asi" gives
            // "dir/prog.bin". A name without an extension has Path.GetExtension return "", so
            // ".bin" is simply appended.
            int pos = binname.Length - Path.GetExtension(binname).Length;
            if (pos >= 0)
            {
                binname = binname.Substring(0, pos);
            }

            // typical AGN7 studio stores a binary file with same name as ASI script but with .BIN ext, of *_all_* data for ALL objects from a ASI studio
            binname = binname + ".bin";
            // A missing .bin file or any exception while reading or applying it ends this step
            // silently. Objects already filled keep their data, and the call still returns true.
            try
            {
                byte[] bindata = File.ReadAllBytes(binname);
                // Without the signature the data is read from position 0 with version 28673
                // assumed. With it, pos stands at the signature length after the loop, one more
                // byte is skipped, and then the version is read.
                uint version = 28673;
                string automsimfilesign = AUTOMSIMFILESIGN;
                pos = 0;
                int num4;
                for (num4 = 0; num4 < automsimfilesign.Length; num4++)
                {
                    char c = automsimfilesign[num4];
                    if (c != bindata[pos++])
                    {
                        break;
                    }
                }

                if (num4 < automsimfilesign.Length)
                {
                    pos = 0;
                }
                else
                {
                    pos++;
                    version = BitConverter.ToUInt32(bindata, pos);
                    pos += 4;
                }

                group = -1;
                int objectNumber = GetObjectNumber();
                // One record per object in index order: a group id when the version is at least
                // AUTOMSIMFILEVERSION, then a size and data only for objects whose acodatasize is
                // nonzero. Objects with no native block read nothing more and get no
                // afterloadinit___ or group entry.
                for (int i = 0; i < objectNumber; i++)
                {
                    if (version >= AUTOMSIMFILEVERSION)
                    {
                        group = BitConverter.ToInt32(bindata, pos);
                        pos += 4;
                    }

                    if (acodatasize[i] > 0L)
                    {
                        uint datasize = BitConverter.ToUInt32(bindata, pos);
                        pos += 4;
                        // When the stored block is larger than the native block, only acodatasize
                        // bytes are copied and the rest is skipped, so pos still lands after the
                        // stored block. Example: datasize 120 with acodatasize 100 copies 100
                        // bytes and advances pos by 120.
                        if (acodata[i] != IntPtr.Zero && datasize > acodatasize[i])
                        {
                            byte* ptr = (byte*)acodata[i].ToPointer();
                            for (int j = 0; j < acodatasize[i]; j++)
                            {
                                *(byte*)(ptr + j) = bindata[pos + j];
                            }

                            asiobjs[i].validatedata___(false);
                            pos += (int)acodatasize[i];
                            for (long k = acodatasize[i]; k < datasize; k++)
                            {
                                pos++;
                            }
                        }
                        else
                        {
                            Marshal.Copy(bindata, pos, acodata[i], (int)datasize);
                            asiobjs[i].validatedata___(false);
                            pos += (int)datasize;
                        }

                        // Right after the data block, load___ reads the object's further data,
                        // advancing pos; a negative result fails the whole load.
                        if (acodata[i] != IntPtr.Zero && asiobjs[i].load___(bindata, ref pos) < 0)
                        {
                            return false;
                        }

                        asiobjs[i].afterloadinit___();
                        if (group != -1)
                        {
                            if (groups[group] == null)
                            {
                                groups[group] = new List<uint>();
                                grouplist.Add(groups[group]);
                            }

                            groups[group].Add((uint)i);
                        }
                    }
                }

            }
            catch (Exception)
            {

            }

            return true;
        }

        public void resetdlgbuffers()
        {
            // Clears the exchange buffers and their positions and sets both phases to 0;
            // gotorunmode and gotostopmode call this first.
            yphase_e = 0;
            yphase = 0;
            toyengine = null;
            toyenginepos = 0;
            toyengine = null;
            toyenginepos = 0;
            toyengine_e = null;
            toyenginepos_e = 0;
            toyenginefast_e = null;
            toyenginefastpos_e = 0;
            fromyengine = null;
            fromyenginepos = 0;
            fromyengine_e = null;
            fromyenginepos_e = 0;
            ydynmodifrequired = 0;
            ydynmodifrequired_e = 0;
        }

        /// <summary>
        /// init asi run time
        /// </summary>
        public bool gotorunmode()
        {
            // Objects are initialised by asiinit(-1) before running is set and the two engines
            // start. An engine that fails to start sets its phase to 4, but the call still returns
            // true. initvd___ then runs on every object, and dwLastRun takes the current tick.
            setmodified(true, true);
            resetdlgbuffers();
            asiinit(-1);
            running = true;
            if (inityengine_e(0) < 0)
            {
                yphase_e = 4;
            }

            if (inityengine(0) < 0)
            {
                yphase = 4;
            }

            gpleaseredraw = 20;
            int count = asiobjs.Count;
            for (int i = 0; i < count; i++)
            {
                asiobjs[i].initvd___();
            }

            dwLastRun = GetTickCount();
            return true;
        }

        /// <summary>
        /// free ( malloc) stuff
        /// </summary>
        public bool gotostopmode()
        {
            // Every object gets uninitvd___. The connection matrix and its connection list are
            // then replaced by new empty collections with room for 1024 entries.
            resetdlgbuffers();
            setmodified(true, false);
            int count = asiobjs.Count;
            for (int i = 0; i < count; i++)
            {
                asiobjs[i].uninitvd___();
            }

            running = false;
            gpleaseredraw = 20;
            asimatrix = new Dictionary<ulong, asimatrixitem>(1024);
            asimatrixconnexions = new List<asimatrixconnexion>(1024);
            return true;
        }

        /// it calls any objects init_()
        private bool asiinit(int num)
        {
            // -1 initialises every object; any other value initialises only that index. After
            // init___, each object's d2dmiscneedrefresh is set to 1.
            if (num == -1)
            {
                uint num2 = (uint)GetObjectNumber();
                for (uint num3 = 0u; num3 < num2; num3++)
                {
                    asiobjs[(int)num3].init___();
                    asiobjs[(int)num3].d2dmiscneedrefresh = 1;
                }
            }
            else
            {
                asiobjs[num].init___();
                asiobjs[num].d2dmiscneedrefresh = 1;
            }

            return true;
        }

        /// <summary>
        /// compatible with VCL
        /// </summary>
        public static uint GetTickCount()
        {
            // Environment.TickCount is milliseconds since system start as an int. The uint cast
            // keeps the count running upward past int.MaxValue, so it wraps to 0 only after about
            // 49.7 days.
            return (uint)System.Environment.TickCount;
        }

        /// asi util
        public bool GetObjectPos(int o,  ref int x, ref int y, ref int rotation)
        {
            // All outputs are zeroed first, and the properties are read in order. The first
            // missing one returns false, leaving the values read before it set and the rest at 0.
            // x and y must be boxed as int to unbox, while rotation goes through Convert.ToInt32
            // and accepts other numeric types.
            object ob = null;
        x = ( y = ( rotation = 0));
        asiobjs[o].getproperties___(asiobj.POSX, ref ob);
        if (ob == null)
        {
            return false;
        }
        x = (int)ob;
        asiobjs[o].getproperties___(asiobj.POSY, ref ob);
        if (ob == null)
        {
            return false;
        }
        y = (int)ob;
        asiobjs[o].getproperties___(asiobj.ROTATION, ref ob);
        if (ob == null)
        {
            return false;
        }
        rotation = Convert.ToInt32(ob);
        return true;
        }

        public bool GetObjectSize(int o, ref uint dx, ref uint dy)
        {
            // Width and height must be boxed as uint. Unlike GetObjectPos, the outputs are not
            // reset, so on false they keep whatever the caller passed in.
            object ob = null;

            asiobjs[o].getproperties___(asiobj.LARGEUR, ref ob);
        if (ob == null)
        {
            return false;
        }

        dx = (uint)ob;
        asiobjs[o].getproperties___(asiobj.HAUTEUR, ref ob);
        if (ob == null)
        {
            return false;
        }

        dy = (uint)ob;

        return true;
        }

        /// <summary>
        /// AX = (((M >> 3)&255) , AY = (( M >> 11 )&255) where  AX,AY = 0 .. 64
        /// 
        /// 129 = 192 ' fw 
        /// 130 = 193 ' bk
        /// </summary>
        public static int getscalex(int modifier)
        {
            // Bits 3 to 10 hold the scale in sign-magnitude form: bit 7 is the sign and the low 7
            // bits are the size. Example: modifier 0x418 gives 0x83, which becomes -3.
            int num = (modifier >> 3) & 255;
            if ((num & 0x80) != 0)
            {
                num = -(num & 0x7F);
            }

            return num;
        }

        public static int getscaley(int modifier)
        {
            // Same decoding as getscalex for bits 11 to 18. Example: modifier 0x2800 gives 5.
            int num = (modifier >> 11) & 255;
            if ((num & 0x80) != 0)
            {
                num = -(num & 0x7F);
            }

            return num;
        }

        private int scale(int val, char scale)
        {
            // Same rule as the int overload, for a char scale; '\0' returns val unchanged.
            int num = 1;
            if (scale == '\0')
            {
                return val;
            }

            int num2 = scale;
            if ((num2 & 0x80) != 0)
            {
                num2 = -(num2 & 0x7F);
            }

            if (num2 > 0)
            {
                if (num2 >= 64)
                {
                    num = num2 - 63;
                }
                else
                {
                    val /= num2 + 1;
                }
            }
            else if (num2 <= -64)
            {
                num = num2 + 63;
            }
            else
            {
                val /= num2 - 1;
            }

            val *= num;
            return val;
        }

        public int scale(int val, int scale)
        {
            // The low 8 bits are decoded as sign-magnitude only when bit 7 is set. 1..63 divides
            // by n+1, 64 and up multiplies by n-63, -1..-63 divides by n-1 and so flips the sign,
            // and -64 and below multiplies by n+63. Examples with val 100: scale 3 gives 25, 66
            // gives 300, 0x82 (-2) gives -33 and -65 gives -200. Division truncates toward zero.
            int num = 1;
            if (scale == 0)
            {
                return val;
            }

            int num2 = scale;
            if ((num2 & 0x80) != 0)
            {
                num2 = -(num2 & 0x7F);
            }

            if (num2 > 0)
            {
                if (num2 >= 64)
                {
                    num = num2 - 63;
                }
                else
                {
                    val /= num2 + 1;
                }
            }
            else if (num2 <= -64)
            {
                num = num2 + 63;
            }
            else
            {
                val /= num2 - 1;
            }

            val *= num;
            return val;
        }

        /// <summary>
        /// modifier & 3 :  0 : rotate 0 deg , 1 : rotate 90deg , 2 : rotate 180 deg , 3 : rotate 270 deg
        /// </summary>
        private void rotatepoint_(uint modifier, ref int x1, ref int y1, uint dx, uint dy)
        {
            // Scaling is applied first, then the quarter turn from the low two bits. Each turn
            // adds dx or dy so the point stays in positive range: 1 maps (x,y) to (dy-y, x), 2 to
            // (dx-x, dy-y), 3 to (y, dx-x), and 0 leaves the scaled point. Example: turn 1 with
            // (2,5) and dy 10 gives (5,2).
            int scale = getscalex((int)modifier);
            int scale2 = getscaley((int)modifier);
            if (scale != 0)
            {
                x1 = this.scale(x1, scale);
            }

            if (scale2 != 0)
            {
                y1 = this.scale(y1, scale2);
            }

            int num;
            switch (modifier & 3)
            {
                case 1u:
                    num = x1;
                    x1 = -y1;
                    y1 = num;
                    x1 += (int)dy;
                    return;
                case 2u:
                    x1 = -x1;
                    y1 = -y1;
                    x1 += (int)dx;
                    y1 += (int)dy;
                    return;
                case 3u:
                    num = x1;
                    x1 = y1;
                    y1 = -num;
                    y1 += (int)dx;
                    return;
            }
        }

        private int getconnectedobjects3(uint num, uint co, uint tech, ref uint[] list, ref uint[] cons, ref uint n)
        {
            // Fills list with the objects that share connection co of object num and returns n as
            // their count; a co beyond num's connection count returns -1. The coordinates go into
            // num4 and num5 before GetObjectsFromConnexion runs, because that method passes
            // connexionx and connexiony to getconnexion___ for each object.
            uint num2 = 0;
            n = 0u;
            getmatrixconnexions(num, ref num2, ref connexionx, ref connexiony, ref technology);
            if (co >= num2)
            {
                return -1;
            }

            uint num3 = co;
            int num4 = (int)connexionx[(int)num3];
            int num5 = (int)connexiony[(int)num3];
            uint[] objs = new uint[128];
            uint num6 = (uint)GetObjectsFromConnexion(num4, num5, ref objs);
            for (uint num7 = 0u; num7 < num6; num7++)
            {
                int num8 = (int)objs[(int)num7];
                // Object num itself is found at its own connection point and is skipped.
                if ((long)(ulong)num8 == (long)(ulong)num)
                {
                    continue;
                }

                int num9 = num4;
                int num10 = num5;
                uint num11;
                decimal[] bconnexionx = new decimal[128];
                decimal[] bconnexiony = new decimal[128];
                int[] bconnexiontype = new int[128];
                uint num12 = 0u;
                getmatrixconnexions((uint)num8, ref num12, ref bconnexionx, ref bconnexiony, ref bconnexiontype);
                // cons[n] receives the index of the other object's connection at the same point
                // with technology tech. When no connection matches, that entry keeps its earlier
                // content.
                for (num11 = 0u; num11 < num12; num11++)
                {
                    if (bconnexionx[(int)num11] == (decimal)num4 && bconnexiony[(int)num11] == (decimal)num5 && (long)(ulong)bconnexiontype[(int)num11] == (long)(ulong)tech)
                    {
                        cons[(int)n] = num11;
                        break;
                    }
                }

                list[(int)(n++)] = (uint)num8;
                num4 = num9;
                num5 = num10;
            }

            return 0;
        }

        private int GetObjectsFromConnexion(int xt, int yt, ref uint[] objs)
        {
            // For every object, each connection point is turned into grid cells, mirrored where
            // the scale in rot is negative, rotated inside the object's size by rot & 3 and offset
            // by its position. Objects with a point on (xt,yt) are collected. Example: rot 1 at
            // (10,4), 3 cells tall, with point (2,1) lands on (12,6).
            int num = 0;
            uint num2 = (uint)GetObjectNumber();
            for (uint num3 = 0u; num3 < num2; num3++)
            {
                int dx = 0;
                int dy = 0;
                int rot = 0;
                uint width = 0;
                uint height = 0;
                GetObjectSize((int)num3, ref width, ref height);
                GetObjectPos((int)num3, ref dx, ref dy, ref rot);
                int scalex = getscalex(rot);
                int scaley = getscaley(rot);
                // getconnexion___ reports the number of connection points in boxes[0] and their
                // coordinates in connexionx and connexiony.
                int[] boxes = new int[1];
                boxes[0] = 0;
                asiobjs[(int)num3].getconnexion___(ref boxes, ref connexiontype, ref connexionx, ref connexiony);
                uint num5 = width / ASIGRIDX;
                uint num6 = height / ASIGRIDY;
                for (int i = 0; i < boxes[0]; i++)
                {
                    int num7 = (int)(connexionx[i] / ASIGRIDX);
                    int num8 = (int)(connexiony[i] / ASIGRIDY);
                    int num9 = 0;
                    int num10 = 0;
                    if (scalex < 0)
                    {
                        num7 = -num7;
                    }

                    if (scaley < 0)
                    {
                        num8 = -num8;
                    }

                    switch (rot & 3)
                    {
                        case 0:
                            num9 = dx + num7;
                            num10 = dy + num8;
                            break;
                        case 1:
                            num9 = (int)((long)(dx + (long)(ulong)num6) - (long)num8);
                            num10 = dy + num7;
                            break;
                        case 2:
                            num9 = (int)((long)(dx + (long)(ulong)num5) - (long)num7);
                            num10 = (int)((long)(dy + (long)(ulong)num6) - (long)num8);
                            break;
                        case 3:
                            num9 = dx + num8;
                            num10 = (int)((long)(dy + (long)(ulong)num5) - (long)num7);
                            break;
                    }

                    // The two pairs of comparisons amount to an exact cell match with (xt,yt).
                    if (xt >= num9 && yt >= num10 && xt <= num9 && yt <= num10)
                    {
                        objs[num++] = num3;
                        if (num == 128)
                        {
                            break;
                        }
                    }
                }
            }

            return num;
        }

        /// <summary>
        /// <para>
        /// wrapper du zwingri !
        /// </para>
        /// <remarks>
        /// There is a very interesting method invented here !<br/>
        /// For "propnumber" ( properties number ) - numbers are interpreted with this meaning, signed: ( when a property overlaps more than one meaning, it should be split in two or more properties ! ) - therefore the meaning are:
        /// <list type="bullet">
        /// <item><c>0 x size - val</c></item>
        /// <item><c>1 y size" - val</c></item>
        /// <item><c>64 size</c></item>
        /// <item><c>4 angle</c></item>
        /// <item><c>5 x</c></item>
        /// <item><c>6 y</c></item>
        /// <item><c>16 circles</c></item>
        /// <item><c>17 color</c></item>
        /// <item><c>18 join</c></item>
        /// <item><c>80 shape</c></item>
        /// <item><c>81 thickness</c></item>
        /// <item><c>2 ?</c></item>
        /// <item><c>20 fullenvelope</c></item>
        /// <item><c>21 distributed</c></item>
        /// <item><c>3 ACO ptr</c></item>
        /// <item><c>-3 ACO custom ptr</c></item>
        /// <item><c>8 dataptrsize</c></item>
        /// <item><c>22 flags</c></item>
        /// <item><c>-80 text vector size - val</c></item>
        /// <item><c>24 element number</c></item>
        /// <item><c>23 str output</c></item>
        /// <item><c>66 userdatasize</c></item>
        /// <item><c>68 userdataptr</c></item>
        /// <item><c>69 is load int os</c></item>
        /// <item><c>-7 long name</c></item>
        /// <item><c>30 code pageindex</c></item>
        /// <item><c>31 code pageno</c></item>
        /// <item><c>32 code pagesno</c></item>
        /// <item><c>24 active object number</c></item>
        /// <item><c>25  active memories</c></item>
        /// <item><c>26  active dll model</c></item>
        /// <item><c>27  collide 2d or 3d</c></item>
        /// <item><c>28  donotsave</c></item>
        /// <item><c>34 no of layers</c></item>
        /// <item><c>35 layers</c></item>
        /// <item><c>36 z</c></item>
        /// <item><c>72 effectid</c></item>
        /// <item><c>73 inshadow</c></item>
        /// <item><c>74 lightonme</c></item>
        /// <item><c>75 back</c></item>
        /// <item><c>76 vdtime</c></item>
        /// <item><c>100 memory - ptr</c></item>
        /// <item><c>101 memory - xsz</c></item>
        /// <item><c>102 memory - ysz</c></item>
        /// <item><c>96 sx</c></item>
        /// <item><c>96 sy</c></item>
        /// <item><c>128 cno</c></item>
        /// <item><c>129 layer</c></item>
        /// <item><c>130 texture</c></item>
        /// <item><c>131 corner settings</c></item>
        /// <item><c>160 char ( string) settings</c></item>
        /// <item><c>200 vertical page no</c></item>
        /// <item><c>201vertical pages no</c></item>
        /// <item><c>202 vert page ptr+32</c></item>
        /// <item><c>160 char ( string) settings</c></item>
        /// <item><c>64+33  x ford</c></item>
        /// <item><c>64+34  x fordtype</c></item>
        /// <item><c>64+35  y ford</c></item>
        /// <item><c>64+36  y fordtype</c></item>
        /// <item><c>64+35 root image pointer</c></item>
        /// <item><c>enum _TMaskOP  { mask_eq,mask_not,mask_or,mask_xor,mask_and} depth param + 37</c></item>
        /// <item><c>enum _TMaskZCmp {z_lt,z_gt,z_not,z_yes,z_le,z_ge,z_ne} </c></item>
        /// <item><c>int ztolerance = property + 9;</c></item>
        /// <item><c>byte zop = property + 39;</c></item>
        /// <item><c>byte zstencil = property + 40;</c></item>
        /// <item><c>byte zdepthcmp = property + 41;</c></item>
        /// <item><c>80+72 sort</c></item>
        /// <item><c>80+80 lock</c></item>
        /// <item><c>80+81 char resolution</c></item>
        /// </list>
        /// </remarks>
        /// </summary>
        public int getintproperty(int count, uint propnumber)
        {
            object returnvalue = 0;
            // An index past the list returns 0. The value is used only when getproperties___
            // returns 1. A boxed uint is reinterpreted as int, so 4294967295 becomes -1. A boxed
            // int is returned as is, and any other type fails both casts and yields 0.
            if (count >= asiobjs.Count)
            {
                return 0;
            }

            if (asiobjs[count].getproperties___((int)propnumber, ref returnvalue) == 1)
            {
                try
                {
			        if (returnvalue.GetType() == typeof(uint))
                    {
				        return (int)(uint)returnvalue; 
			        }

			        return (int)returnvalue;

		        }
		        catch (Exception)
		        {
                    returnvalue.GetType();
		        }

                try
                {
			        return (int)(uint)returnvalue;
		        }
		        catch (Exception)
		        {
		        }
            }

            return 0;
        }

        // ack.. don't touch this !
        private double getdoubleproperty(int count, uint propnumber)
        {
            object returnvalue = 0;
            double num;
            // A boxed double or float is returned. For any other type the cast inside the catch
            // throws to the caller, and a status other than 1 returns 0.0.
            if (asiobjs[count].getproperties___((int)propnumber, ref returnvalue) == 1)
            {
                try
                {
                    num = (double)returnvalue;
                }
                catch (Exception)
                {
                    num = (float)returnvalue;
                }
            }
            else
            {
                return 0.0;
            }

            return num;
        }

        private string getstrproperty(int count, uint propnumber)
        {
            object returnvalue = 0;
            // The property must be a char[] to be converted with tostr; any other value or a
            // failed conversion returns null.
            if (asiobjs[count].getproperties___((int)propnumber, ref returnvalue) == 1)
            {
                try
                {
                    return tostr((char[])returnvalue);
                }
                catch (Exception)
                {
                }
            }

            return null;
        }

        /// <summary>
        /// Can be used as default wrapper for SETPROPERTY  calls !
        /// </summary>
        public int setintproperty(int count, uint propnumber, int i)
        {
            // eventobject is set to the target index before the call, even when setting fails;
            // status 1 returns 0 and anything else -1.
            eventobject = count;
            object data = i;
            if (asiobjs[count].setproperties___((int)propnumber, data) == 1)
            {
                return 0;
            }

            return -1;
        }

        // ack... try not to touch it !
        private int setdoubleproperty(uint count, uint propnumber, double i)
        {
            eventobject = (int)count;
            // The double is narrowed to float before boxing, so the object receives a float and
            // loses precision beyond about seven significant digits.
            object data = (float)i;
            if (asiobjs[(int)count].setproperties___((int)propnumber, data) == 1)
            {
                return 0;
            }

            return -1;
        }
    }
}
