using System;

namespace lorvenor
{
    public partial class asi
    {
        void addyo(int reason, int o, ref byte[] buf, ref int index, uint ytype, int o2, decimal x, decimal y, uint tech, bool flag) { }
        void addyo(int reason, int o, ref byte[] buf, ref int index, uint ytype, int o2, decimal x1, decimal y1, decimal x2, decimal y2, uint tech, bool flag) { }
        void addyo(int reason, int o, ref byte[] buf, ref int index, uint ytype, int o2, uint nconn, decimal[] xs, decimal[] ys, uint tech, bool flag) { }
        void addyo_e(int reason, int o, ref byte[] buf, ref int index, uint ytype, int o2, decimal x, decimal y, uint tech, bool flag) { }
        void addyo_e(int reason, int o, ref byte[] buf, ref int index, uint ytype, int o2, decimal x1, decimal y1, decimal x2, decimal y2, uint tech, bool flag) { }
        void addyo_e(int reason, int o, ref byte[] buf, ref int index, uint ytype, int o2, uint nconn, decimal[] xs, decimal[] ys, uint tech, bool flag) { }
        void ygetanswer_e() { }
    }
}
