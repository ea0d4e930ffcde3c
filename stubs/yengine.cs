// Plain stand-in for the circuit engine, which is not rebuilt here. It reads the frames that asi
// queues for it and answers in the form that ygetanswer and ygetanswer_e read: an init frame gets
// an acknowledgement with status 0, a values request a values answer with sync flag 0 and no
// object values; other frames (fast events, branch resistances, end) get no answer.
using System;
using System.Collections.Generic;

namespace lorvenor
{
    public class yengine
    {
        // The number of elements of the last init frame, sent back as the matrix size.
        int elements;

        /// <summary>
        /// Reads whole frames (tag, total length, body) and returns the answers in their order.
        /// </summary>
        public byte[] answer(byte[] frames)
        {
            List<byte> answers = new List<byte>();
            for (int pos = 0; frames.Length - pos >= 12;)
            {
                uint tag = BitConverter.ToUInt32(frames, pos);
                int size = (int)BitConverter.ToUInt32(frames, pos + 4);
                if (size < 12 || size > frames.Length - pos)
                    break;
                byte[] userparam = BitConverter.GetBytes(BitConverter.ToUInt32(frames, pos + 8));
                if (tag == 0x1111AACC || tag == 0x1212AACC)
                {
                    elements = BitConverter.ToInt32(frames, pos + 16);
                    answers.AddRange(BitConverter.GetBytes(0x2222AACCu));
                    answers.AddRange(BitConverter.GetBytes(16u));
                    answers.AddRange(userparam);
                    answers.AddRange(BitConverter.GetBytes(0u));
                }
                else if (tag == 0x1111AB11)
                {
                    answers.AddRange(BitConverter.GetBytes(0x2222AB11u));
                    answers.AddRange(BitConverter.GetBytes(32u));
                    answers.AddRange(userparam);
                    answers.AddRange(BitConverter.GetBytes(0u));
                    answers.AddRange(BitConverter.GetBytes(0.0));
                    answers.AddRange(BitConverter.GetBytes(elements));
                    answers.AddRange(BitConverter.GetBytes(0));
                }
                pos += size;
            }
            return answers.ToArray();
        }
    }
}
