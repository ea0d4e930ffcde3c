using System.Linq;

namespace lorvenor
{
    /// <summary>
    /// Carries the frames that asi queues for the circuit engine, on both channels, to the engine,
    /// and the engine's answers back to where asi reads them.
    /// </summary>
    public class yenginepipe
    {
        readonly yengine engine = new yengine(), engine_e = new yengine();

        /// <summary>
        /// Empties the to-buffers (toyengine; toyenginefast_e and toyengine_e) into the engine
        /// of their channel and appends its answers after what asi has not read yet.
        /// </summary>
        public void transfer()
        {
            put(ref asi.fromyengine, ref asi.fromyenginelen, ref asi.fromyenginepos,
                engine.answer(take(ref asi.toyengine, asi.toyenginelen, ref asi.toyenginepos)));
            put(ref asi.fromyengine_e, ref asi.fromyenginelen_e, ref asi.fromyenginepos_e,
                engine_e.answer(take(ref asi.toyenginefast_e, asi.toyenginefastlen_e, ref asi.toyenginefastpos_e)
                    .Concat(take(ref asi.toyengine_e, asi.toyenginelen_e, ref asi.toyenginepos_e)).ToArray()));
        }

        static byte[] take(ref byte[] buf, uint len, ref int pos)
        {
            byte[] b = buf == null ? new byte[0] : buf[pos..(int)len];
            buf = null;
            pos = 0;
            return b;
        }

        static void put(ref byte[] buf, ref uint len, ref int pos, byte[] answers)
        {
            if (answers.Length == 0)
                return;
            buf = (buf == null ? new byte[0] : buf[pos..(int)len]).Concat(answers).ToArray();
            len = (uint)buf.Length;
            pos = 0;
        }
    }
}
