/*
 * Tests asi's diagram handling: saving a diagram to bytes and loading it into a fresh asi through
 * AddObject, the undo stack that setmodified fills and popundo empties, the text lines an object
 * brings and their renumbering on delete, connection hit-testing on a turned part, mechanical
 * connexion between two cylinders, and scaling with mirroring. Each test builds its own asi, adds
 * parts with Helpers.Add and checks what asi's getters and fields give back.
 */
using System.Collections.Generic;
using lorvenor;
using Xunit;

public class DiagramTests
{
    [Fact]
    public void SavedDiagramLoadsBackWithSameParts()
    {
        asi a = new asi();
        int s = Helpers.Add(a, "static.aco");
        int q = Helpers.Add(a, "seq.aco");
        // Helpers.Add returns the new object's index, counted in the order the parts are added.
        Assert.Equal(0, s);
        Assert.Equal(1, q);
        a.SetObjectPos((uint)s, 10, 20, 0);
        a.SetObjectPos((uint)q, 40, 50, 0);
        a.SetObjectSize((uint)q, 100, 120);
        // Model 2 is given to the second part before saving so the reload below can be checked to
        // keep it.
        a.asiobjs[q].setconf___(2, null);
        a.asiobjs[q].init___();
        byte[] saved = a.SaveBytes();

        asi b = new asi();
        List<uint> added = new();
        uint n = 0;
        // The saved bytes go into an empty asi; the list and counter are ref outputs this test
        // does not read.
        Assert.True(b.AddObject(null, ref saved, ref added, ref n, false, false, true));
        Assert.Equal(2, b.GetObjectNumber());
        for (int i = 0; i < 2; i++)
        {
            Assert.Equal(a.asiobjs[i].GetType(), b.asiobjs[i].GetType());
            int x1 = 0, y1 = 0, r1 = 0, x2 = 0, y2 = 0, r2 = 0;
            uint w1 = 0, h1 = 0, w2 = 0, h2 = 0;
            a.GetObjectPos(i, ref x1, ref y1, ref r1); b.GetObjectPos(i, ref x2, ref y2, ref r2);
            a.GetObjectSize(i, ref w1, ref h1); b.GetObjectSize(i, ref w2, ref h2);
            Assert.Equal((x1, y1, r1, w1, h1), (x2, y2, r2, w2, h2));
            a.asiobjs[i].getconf___(out uint m1, out _); b.asiobjs[i].getconf___(out uint m2, out _);
            Assert.Equal(m1, m2);
        }
        Assert.Equal((10, 20), Pos(b, s));
        b.asiobjs[q].getconf___(out uint model, out _);
        Assert.Equal(2u, model);
    }

    [Fact]
    public void UndoGivesBackTheStateBeforeTheLastChangeAndKeepsTen()
    {
        asi a = new asi();
        Helpers.Add(a, "static.aco");
        a.SetObjectPos(0, 10, 10, 0);
        a.setmodified();
        a.SetObjectPos(0, 30, 10, 0);
        a.setmodified();
        // The state from before the last change comes back, with the part at (10, 10) and not at
        // (30, 10).
        byte[] before = a.popundo();
        asi b = new asi();
        List<uint> added = new();
        uint n = 0;
        b.AddObject(null, ref before, ref added, ref n, false, false, true);
        Assert.Equal((10, 10), Pos(b, 0));
        // Only one state comes back, so a second pop gives null.
        Assert.Null(a.popundo());
        // Fifteen more changes leave ten entries, so the oldest ones are dropped.
        for (int i = 0; i < 15; i++) a.setmodified();
        Assert.Equal(10, a.undo.Count);
    }

    [Fact]
    public void ObjectTextKeepsEachLineOnceAndDeleteRenumbersEachReference()
    {
        asi a = new asi();
        Helpers.Add(a, "static.aco");
        // Each ___$ placeholder is replaced by the new object's number, which is 1 because object
        // 0 already exists; the first three lines of txt belong to object 0.
        byte[] b = System.Text.Encoding.Latin1.GetBytes("//ASIITEM:BEGINOBJECT___$\r\n//ASIITEM___$:ACO=static.aco\r\n// note\r\n//ASIITEM___$:SELF=___$\r\n//ASIITEM:ENDOBJECT___$");
        List<uint> added = new();
        uint n = 0;
        Assert.True(a.AddObject(null, ref b, ref added, ref n, false, false));
        Assert.Equal(new[] { "//ASIITEM:BEGINOBJECT___1", "//ASIITEM___1:ACO=static.aco", "// note", "//ASIITEM___1:SELF=___1", "//ASIITEM:ENDOBJECT___1" }, a.txt.GetRange(3, a.txt.Count - 3));
        // Deleting object 0 removes its lines and turns every reference to object 1 into object 0.
        Assert.True(a.deleteobject(0));
        Assert.Equal(new[] { "//ASIITEM:BEGINOBJECT___0", "//ASIITEM___0:ACO=static.aco", "// note", "//ASIITEM___0:SELF=___0", "//ASIITEM:ENDOBJECT___0" }, a.txt);
    }

    [Fact]
    public void ConnectionPointsOfAQuarterTurnedPartAreHitWhereTheyAre()
    {
        asi a = new asi();
        Helpers.Add(a, "seq.aco");
        a.asiobjs[0].setconf___(3, null);
        a.asiobjs[0].init___();
        // Rotation 1 is a quarter turn; since width and height differ, a wrong turn would move the
        // points.
        a.SetObjectPos(0, 0, 0, 1);
        uint w = 0, h = 0;
        a.GetObjectSize(0, ref w, ref h);
        Assert.NotEqual(w, h);
        int[] nb = { 0 }, type = new int[64];
        decimal[] cx = new decimal[64], cy = new decimal[64];
        a.asiobjs[0].getconnexion___(ref nb, ref type, ref cx, ref cy);
        Assert.NotEqual(0, nb[0]);
        for (int j = 0; j < nb[0]; j++)
        {
            // A quarter turn takes (x, y) to (height - y, x).
            int x = (int)(h - cy[j]), y = (int)cx[j], xc = 0, yc = 0, tech = 0;
            // Starting values that are not 0 and j make sure a match comes from the call.
            uint o = 9, c = 99;
            // Each point must give back object 0, connection j and the same coordinates.
            Assert.True(a.GetPtConnexion(x, y, ref o, ref c, 1, ref xc, ref yc, ref tech));
            Assert.Equal((0u, (uint)j, x, y), (o, c, xc, yc));
        }
    }

    [Fact]
    public void APartsOwnMechanicalConnexionIsNotItsPartner()
    {
        asi a = new asi();
        Helpers.Add(a, "cylinder.aco");
        uint o = 9;
        // With only one cylinder, the rod rectangle finds no partner.
        asi.Rect rod = new asi.Rect(68, 6, 72, 14);
        Assert.False(a.asiobjs[0].ismecconnexiontrue___(ref rod, 0, ref o));
        Helpers.Add(a, "cylinder.aco");
        // The rectangle is set again because the call takes it by ref.
        rod = new asi.Rect(68, 6, 72, 14);
        Assert.True(a.asiobjs[0].ismecconnexiontrue___(ref rod, 0, ref o));
        Assert.Equal(1u, o);
    }

    [Fact]
    public void ScaleShrinksAndMirroringOnOneAxisTurnsArcsTheOtherWay()
    {
        asi a = new asi();
        // Code 1 halves 10 to 5, and 0x81 halves it with a sign flip.
        Assert.Equal(5, a.scale(10, 1));
        Assert.Equal(-5, a.scale(10, 0x81));
        Helpers.Add(a, "static.aco");
        // Mirroring on the x axis turns arc direction 1 into 0, while no scaling keeps it at 1.
        a.asiobjs[0].SetArcDirection_(0xC0 << asi.ASI_SCALEX_POS, 1);
        Assert.Equal(0u, asi.arcdirection);
        a.asiobjs[0].SetArcDirection_(0, 1);
        Assert.Equal(1u, asi.arcdirection);
    }

    static (int, int) Pos(asi a, int o) { int x = 0, y = 0, r = 0; a.GetObjectPos(o, ref x, ref y, ref r); return (x, y); }
}
