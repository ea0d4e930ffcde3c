using System;

namespace lorvenor
{
    public partial class asi
    {
        /// <summary>
        /// Writes one element record of the init frame at index and moves index past it: 1, the
        /// element type, the object number o2, the element id (bit 31 set when flag is), the number
        /// of points, each point as int x and y, then nparams, the number of doubles that the caller
        /// writes right after the record. A point record is 32 bytes, two points 40, n points
        /// 24 + 8n. Reason 0 gives object o a new id; any other reason sends the id it got before,
        /// so the engine keeps that element's values. These forms use unic and unics; the _e forms
        /// use unic_e and unics_e.
        /// </summary>
        void addyo(int reason, int o, ref byte[] buf, ref int index, uint ytype, int o2, decimal x, decimal y, uint nparams, bool flag)
            => addyo(reason, o, ref buf, ref index, ytype, o2, 1, new[] { x }, new[] { y }, nparams, flag);
        void addyo(int reason, int o, ref byte[] buf, ref int index, uint ytype, int o2, decimal x1, decimal y1, decimal x2, decimal y2, uint nparams, bool flag)
            => addyo(reason, o, ref buf, ref index, ytype, o2, 2, new[] { x1, x2 }, new[] { y1, y2 }, nparams, flag);
        void addyo(int reason, int o, ref byte[] buf, ref int index, uint ytype, int o2, uint nconn, decimal[] xs, decimal[] ys, uint nparams, bool flag)
        {
            if (reason == 0)
                unics[o] = unic++;
            yrecord(unics[o], ref buf, ref index, ytype, o2, nconn, xs, ys, nparams, flag);
        }
        void addyo_e(int reason, int o, ref byte[] buf, ref int index, uint ytype, int o2, decimal x, decimal y, uint nparams, bool flag)
            => addyo_e(reason, o, ref buf, ref index, ytype, o2, 1, new[] { x }, new[] { y }, nparams, flag);
        void addyo_e(int reason, int o, ref byte[] buf, ref int index, uint ytype, int o2, decimal x1, decimal y1, decimal x2, decimal y2, uint nparams, bool flag)
            => addyo_e(reason, o, ref buf, ref index, ytype, o2, 2, new[] { x1, x2 }, new[] { y1, y2 }, nparams, flag);
        void addyo_e(int reason, int o, ref byte[] buf, ref int index, uint ytype, int o2, uint nconn, decimal[] xs, decimal[] ys, uint nparams, bool flag)
        {
            if (reason == 0)
                unics_e[o] = unic_e++;
            yrecord(unics_e[o], ref buf, ref index, ytype, o2, nconn, xs, ys, nparams, flag);
        }

        static void yrecord(uint id, ref byte[] buf, ref int index, uint ytype, int o2, uint nconn, decimal[] xs, decimal[] ys, uint nparams, bool flag)
        {
            uint[] words = new uint[6 + 2 * nconn];
            words[0] = 1;
            words[1] = ytype;
            words[2] = (uint)o2;
            words[3] = (id & 0x7FFFFFFF) | (flag ? 0x80000000 : 0);
            words[4] = nconn;
            for (int k = 0; k < nconn; k++)
            {
                words[5 + 2 * k] = (uint)(int)xs[k];
                words[6 + 2 * k] = (uint)(int)ys[k];
            }
            words[words.Length - 1] = nparams;
            if (buf.Length < index + 4 * words.Length)
                Array.Resize(ref buf, index + 4 * words.Length);
            foreach (uint w in words)
            {
                Array.Copy(BitConverter.GetBytes(w), 0, buf, index, 4);
                index += 4;
            }
        }

        /// <summary>
        /// The _e channel's twin of ygetanswer: reads one answer from fromyengine_e. An init
        /// acknowledgement with status 0 moves phase 1 to 2. A values answer moves phase 3 to 4
        /// after giving each object its values by the kind that inityengine_e sent it as: value 0
        /// is the measured value (0x202), value 1+k the potential of point k, which goes to the
        /// matrix and sets state 0x60000000+k above 0.01. Objects of other kinds use up their
        /// values and ignore them.
        /// </summary>
        void ygetanswer_e()
        {
            if (leninpipeclient_e() <= 8 || readpipeclient_e(8, 8, ref ByteBuffer_e) != 8)
                return;
            uint t = BitConverter.ToUInt32(ByteBuffer_e, 0);
            uint s = BitConverter.ToUInt32(ByteBuffer_e, 4);
            if (s <= 8 || s >= 0x10000000)
                return;
            s -= 8;
            if ((uint)leninpipeclient_e() < s || readpipeclient_e((int)s, (int)s, ref ByteBuffer_e) != s)
                return;
            if (t == 0x2222AB11)
            {
                if (s < 24)
                {
                    UnityEngine.Debug.LogError("ygetanswer_e error#1");
                    return;
                }
                uint sync = BitConverter.ToUInt32(ByteBuffer_e, 4);
                if (sync == 1)
                    ydynmodifrequired_e = 1;
                if (sync != 0 && sync != 1)
                    return; /* can not corect syncronzie */
                gesyengine_e = BitConverter.ToDouble(ByteBuffer_e, 8);
                gmatsizeyengine_e = BitConverter.ToInt32(ByteBuffer_e, 16);
                int nobjects = BitConverter.ToInt32(ByteBuffer_e, 20);
                int offset = 24;
                for (int k = 0; k < nobjects; ++k)
                {
                    uint userparam = BitConverter.ToUInt32(ByteBuffer_e, offset + 4);
                    if (userparam >= GetObjectNumber())
                    {
                        yphase_e = 4;
                        return;
                    }
                    int numbervalue = BitConverter.ToInt32(ByteBuffer_e, offset + 8);
                    offset += 12;
                    uint order = 0;
                    bool known = yekind((uint)getintproperty((int)userparam, asiobj.NPARAM));
                    if (known)
                        getmatrixconnexions(userparam, ref order, ref connexionx, ref connexiony, ref technology);
                    for (int ly = 0; ly < numbervalue; ly++, offset += 8)
                    {
                        double valued = BitConverter.ToDouble(ByteBuffer_e, offset);
                        if (ly == 0 && known)
                            setdoubleproperty(userparam, 0x000202, valued);
                        else if (ly > 0 && ly <= order)
                        {
                            setmatrixfuturevalue((int)connexionx[ly - 1], (int)connexiony[ly - 1], valued, technology[ly - 1]);
                            setintproperty((int)userparam, (uint)(0x60000000 + ly - 1), valued > 0.01 ? 1 : 0);
                        }
                    }
                }
                yphase_e = 4;
            }
            else if (t == 0x2222AACC)
            {
                if (yphase_e != 1)
                {
                    UnityEngine.Debug.LogError("ygetanswer_e error#3");
                    return;
                }
                if (s != 8)
                {
                    UnityEngine.Debug.LogError("ygetanswer_e error#5");
                    return;
                }
                if (BitConverter.ToUInt32(ByteBuffer_e, 4) != 0)
                {
                    UnityEngine.Debug.LogError("ygetanswer_e error#4:" + (int)BitConverter.ToUInt32(ByteBuffer_e, 4));
                    return;
                }
                yphase_e = 2;
            }
        }

        /// <summary>
        /// True for the engine command kinds (property 0x55667788) that inityengine_e writes a
        /// record for.
        /// </summary>
        static bool yekind(uint cmd)
        {
            switch (cmd)
            {
                case 0x80000000: case 0x80000001: case 0x80000002: case 0x80000003: case 0x80000004:
                case 0x80000005: case 0x80000006: case 0x80000008: case 0x8000000A: case 0x8000000B:
                case 0x8000000C: case 0x8000000D: case 0x8000000F: case 0x80000010: case 0x80000011:
                case 0x80000013: case 0x80000017: case 0x80000018: case 0x8000001A: case 0x8000001B:
                case 0xC000000E: case 0xC0000011: case 0xC0000012: case 0xC0000019: case 0xC000001C:
                    return true;
            }
            return false;
        }
    }
}
