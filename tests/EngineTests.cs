using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using lorvenor;
using Xunit;

// Run mode as the start drives it: the example's scene, its run button and frames; the scene's
// pipe carries the frames between asi and the engine stand-in after each run.
public class EngineTests
{
    // miscelec, flip-flop and detector go to the _e channel, transformer and valve to the other.
    static readonly (string aco, uint model)[] parts = { ("miscelec.aco", 0), ("ff.aco", 0), ("transfo.aco", 0), ("vannehydr.aco", 0), ("sensor.aco", asi.TELEDETECTEUR) };
    readonly StringWriter err = new StringWriter();
    readonly scene s = new scene { framems = 60 };
    readonly asi a;
    readonly byte[] init, init_e;

    public EngineTests()
    {
        Console.SetError(err);
        a = s.main.asi;
        for (int i = 0; i < parts.Length; i++)
        {
            s.command("add " + parts[i].aco);
            a.SetObjectPos((uint)i, 100 * i, 10, 0);
            a.asiobjs[i].setconf___(parts[i].model, null);
            a.asiobjs[i].init___();
        }
        s.command("click run");
        (init, init_e) = (Queued(asi.toyengine, asi.toyenginelen), Queued(asi.toyengine_e, asi.toyenginelen_e));
    }

    // The tags of the answers waiting for asi after a frame, on both channels.
    static (uint, uint) Waiting() => (asi.fromyengine == null ? 0 : BitConverter.ToUInt32(asi.fromyengine, asi.fromyenginepos), asi.fromyengine_e == null ? 0 : BitConverter.ToUInt32(asi.fromyengine_e, asi.fromyenginepos_e));

    // A run of the simulation between two frames: what it queued for the engine on both
    // channels (the _e one with its fast events first), before the next frame carries it.
    (byte[], byte[]) Run()
    {
        Thread.Sleep(60);
        a.run();
        return (Queued(asi.toyengine, asi.toyenginelen), Queued(asi.toyenginefast_e, asi.toyenginefastlen_e).Concat(Queued(asi.toyengine_e, asi.toyenginelen_e)).ToArray());
    }

    static byte[] Queued(byte[] b, uint len) => b == null ? new byte[0] : b[..(int)len];

    static List<(uint tag, int at)> Frames(byte[] b)
    {
        var l = new List<(uint, int)>();
        for (int p = 0; p < b.Length; p += (int)BitConverter.ToUInt32(b, p + 4))
            l.Add((BitConverter.ToUInt32(b, p), p));
        return l;
    }

    // Walks the records of an init frame, checking the frame's sizes: type, object, id, points
    // and the doubles that follow each.
    internal static List<(uint type, uint obj, uint id, (int, int)[] pts, double[] values)> Records(byte[] b)
    {
        Assert.Equal((uint)b.Length, BitConverter.ToUInt32(b, 4));
        var l = new List<(uint, uint, uint, (int, int)[], double[])>();
        int p = 20;
        while (p < b.Length)
        {
            Assert.Equal(1u, BitConverter.ToUInt32(b, p));
            var pts = new (int, int)[BitConverter.ToUInt32(b, p + 16)];
            for (int k = 0; k < pts.Length; k++) pts[k] = (BitConverter.ToInt32(b, p + 20 + 8 * k), BitConverter.ToInt32(b, p + 24 + 8 * k));
            int v = p + 24 + 8 * pts.Length;
            double[] values = new double[BitConverter.ToUInt32(b, v - 4)];
            for (int k = 0; k < values.Length; k++) values[k] = BitConverter.ToDouble(b, v + 8 * k);
            l.Add((BitConverter.ToUInt32(b, p + 4), BitConverter.ToUInt32(b, p + 8), BitConverter.ToUInt32(b, p + 12), pts, values));
            p = v + 8 * values.Length;
        }
        Assert.Equal(b.Length, p);
        Assert.Equal((uint)l.Count, BitConverter.ToUInt32(b, 16));
        return l;
    }

    // A values answer of the engine's form giving values to some objects, each with its values.
    internal static byte[] ValuesAnswer(params (uint obj, double[] values)[] objs)
    {
        var b = new List<byte>();
        foreach (uint w in new uint[] { 0x2222AB11, (uint)(32 + objs.Sum(o => 12 + 8 * o.values.Length)), 1, 0 }) b.AddRange(BitConverter.GetBytes(w));
        b.AddRange(BitConverter.GetBytes(0.0));
        b.AddRange(BitConverter.GetBytes(0));
        b.AddRange(BitConverter.GetBytes(objs.Length));
        foreach (var o in objs)
        {
            foreach (uint w in new uint[] { 0, o.obj, (uint)o.values.Length }) b.AddRange(BitConverter.GetBytes(w));
            foreach (double v in o.values) b.AddRange(BitConverter.GetBytes(v));
        }
        return b.ToArray();
    }

    double Matrix(int x, int y) => (double)typeof(asi).GetMethod("getmatrixcurvalue", BindingFlags.NonPublic | BindingFlags.Instance, new[] { typeof(int), typeof(int) }).Invoke(a, new object[] { x, y });

    [Fact]
    public void RunModeSendsBothInitFramesWhole()
    {
        Assert.Equal(0x1111AACCu, BitConverter.ToUInt32(init, 0));
        Assert.Equal(0x1212AACCu, BitConverter.ToUInt32(init_e, 0));
        var r = Records(init);
        var r_e = Records(init_e);
        Assert.Equal(new[] { (0u, 2u), (10u, 3u) }, r.ConvertAll(x => (x.Item1, x.Item2)));
        Assert.Equal(new[] { (7u, 0u), (18u, 1u), (21u, 4u) }, r_e.ConvertAll(x => (x.Item1, x.Item2)));
        // Each element has its own id, kept for the fast events that address it.
        Assert.NotEqual(r[0].Item3, r[1].Item3);
        Assert.Equal(3, new HashSet<uint>(r_e.ConvertAll(x => x.Item3)).Count);
        Assert.Equal("", err.ToString());
    }

    [Fact]
    public void BothChannelsCycleThroughRequestsAndAnswers()
    {
        s.command("frames 1");
        Assert.Equal((0x2222AACCu, 0x2222AACCu), Waiting());
        // From then on each frame reads an answer (phase 3 to 4), asks again (4 or 2 to 3) and
        // gets the stand-in's next answer; the acknowledgement moved phase 1 to 2.
        for (int f = 0; f < 4; f++)
        {
            s.command("frames 1");
            Assert.Equal((0x2222AB11u, 0x2222AB11u), Waiting());
        }
        Assert.Equal(3, a.gmatsizeyengine_e);
        Assert.Equal("", err.ToString());
    }

    [Fact]
    public void ValuesAnswersSetPropertiesAndMatrix()
    {
        s.command("frames 2");
        // The transformer (led kind): value 0 is its first pin and state, value 1 its second pin.
        asi.fromyengine = ValuesAnswer((2, new[] { 0.5, 0.0 }));
        asi.fromyenginelen = (uint)asi.fromyengine.Length;
        // The flip-flop: value 0 is its measured value, values 1.. its four pins.
        asi.fromyengine_e = ValuesAnswer((1, new[] { 9, 1.0, 0, 3.0, 0 }));
        asi.fromyenginelen_e = (uint)asi.fromyengine_e.Length;
        s.command("frames 1");
        var t = ((asi_transf)a.asiobjs[2]).D;
        Assert.Equal((1, 0), (t.etat1___, t.etat2___));
        Assert.Equal(0.5, Matrix(200, 12));
        Assert.Equal((1.0, 3.0), (Matrix(100, 11), Matrix(106, 11)));
    }

    [Fact]
    public void ValveBranchesAndDetectorEventReachTheEngine()
    {
        a.updatepropvalve(0, 3, 4);
        var (sent, sent_e) = Run();
        var branches = Frames(sent).FindAll(x => x.tag == 0x1111AB13);
        Assert.Equal(new[] { 40.0, 60.0 }, branches.ConvertAll(x => Math.Round(BitConverter.ToDouble(sent, x.at + 20), 6)));
        // The detector reports its first state under the id its init record gave it.
        var ev = Frames(sent_e).Find(x => x.tag == 0x1111AB12);
        Assert.Equal(Records(init_e)[2].Item3, BitConverter.ToUInt32(sent_e, ev.at + 12));
        Assert.Equal(0.0, BitConverter.ToDouble(sent_e, ev.at + 20));
    }

    [Fact]
    public void ChangeInRunModeSendsInitAgainUnderTheSameIds()
    {
        s.command("frames 2");
        a.setmodified();
        var again = new Dictionary<uint, byte[]>();
        var (sent, sent_e) = Run();
        foreach (byte[] b in new[] { sent, sent_e })
            foreach (var x in Frames(b).Where(x => (x.tag & 0xFFFF) == 0xAACC))
                again[x.tag] = b[x.at..(x.at + (int)BitConverter.ToUInt32(b, x.at + 4))];
        Assert.Equal((2, 2), (BitConverter.ToInt32(again[0x1111AACC], 12), BitConverter.ToInt32(again[0x1212AACC], 12)));
        foreach (var (first, later) in new[] { (init, again[0x1111AACC]), (init_e, again[0x1212AACC]) })
            Assert.Equal(Records(first).ConvertAll(x => (x.type, x.obj, x.id)), Records(later).ConvertAll(x => (x.type, x.obj, x.id)));
    }

    [Fact]
    public void AMiscPartWithNoActionCountIsSentAsWithOne()
    {
        s.command("frames 2");
        // The part draws an action count of 0 as one.
        ((asi_miscelec)a.asiobjs[0]).D.ncontact___ = 0;
        a.setmodified();
        var (_, sent_e) = Run();
        var f = Frames(sent_e).Single(x => x.tag == 0x1212AACC);
        var later = Records(sent_e[f.at..(f.at + (int)BitConverter.ToUInt32(sent_e, f.at + 4))]);
        Assert.Equal(Records(init_e).ConvertAll(x => (x.type, x.pts.Length, string.Join(" ", x.values))), later.ConvertAll(x => (x.type, x.pts.Length, string.Join(" ", x.values))));
        Assert.Equal("", err.ToString());
    }
}
