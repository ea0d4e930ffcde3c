/*
 * Drives a fresh scene through text commands (adds, pointer moves with or without a trailing L,
 * key changes, button clicks, save and open) and checks the diagram state through the main asi
 * object. Each test builds its own scene, most from the two-part layout Two returns, and commands
 * run strictly in the order given, so sequences of pointer lines form one gesture. The helpers
 * only read state: grid positions, sizes and selection flags.
 */
using System.IO;
using lorvenor;
using UnityEngine;
using Xunit;

// The editing jobs, run from the program's start: the scene as the example builds it, driven by
// the example's command lines.
public class StartTests
{
    static scene Run(scene s, params string[] lines)
    {
        // Commands go to the same scene in order and its reply strings are dropped; callers
        // needing a reply call command directly.
        foreach (string l in lines) s.command(l);
        return s;
    }

    // seq.aco at grid 0,0 (80x140), static.aco in the free place beside it at 8,8 (40x40).
    static scene Two() => Run(new scene(), "add seq.aco", "add static.aco", "pointer 400 400");

    static asi A(scene s) => s.main.asi;
    /// <summary>
    /// The third value GetObjectPos fills is ignored; only the grid position is compared.
    /// </summary>
    static (int, int) Pos(scene s, int o) { int x = 0, y = 0, r = 0; A(s).GetObjectPos(o, ref x, ref y, ref r); return (x, y); }
    /// <summary>
    /// The index is cast because IsSelectedObject takes a uint.
    /// </summary>
    static bool Sel(scene s, int o) => A(s).IsSelectedObject((uint)o);

    [Fact]
    public void OpensASavedDiagramInPlaceOfTheCurrentOne()
    {
        string f = Path.GetTempFileName();
        // The saved scene still has the static part selected, so its report carries selected
        // markers.
        scene a = Run(Two(), "pointer 100 100 L", "pointer 100 100", "save " + f);
        scene b = Run(new scene(), "add sensor.aco", "open " + f, "pointer 400 400");
        // Reports match once those markers are removed, so the opened diagram is expected to come
        // back without a selection.
        Assert.Equal(a.report().Replace(" selected", ""), b.report());
        // Two displays, not three: the sensor part added before open is replaced rather than kept.
        Assert.Equal(2, b.main.diagram.transform.childCount);
        Assert.NotEmpty(A(b).asiobjs[0].d2ddrawstatic.shown);
        // Opening a file leaves the diagram unmodified.
        Assert.False(A(b).modified);
        File.Delete(f);
    }

    [Fact]
    public void AddsALibraryPartInAFreePlaceWithItsDisplay()
    {
        scene s = Two();
        Assert.Equal(2, A(s).GetObjectNumber());
        Assert.IsType<asi_static>(A(s).asiobjs[1]);
        Assert.Equal((8, 8), Pos(s, 1));
        Assert.Equal("added 2", s.command("add seq.aco"));
        // A third part goes to the next free grid place, 12,12.
        Assert.Equal((12, 12), Pos(s, 2));
        s.command("pointer 400 400");
        asi.asiobj seq = A(s).asiobjs[0];
        Assert.Contains(seq.d2ddrawstatic.shown, i => i.kind == "rect");
        // Grid 8,8 maps to 80 across and scene.H minus 80 up, ten units per grid step with y
        // counted down from the top.
        Assert.Equal(new Vector3(80, scene.H - 80, 0), A(s).asiobjs[1].linkedo.transform.localPosition);
    }

    [Fact]
    public void SelectsByClickAndByRubberBandAddingWithLeftShift()
    {
        scene s = Run(Two(), "pointer 40 70 L", "pointer 40 70");
        Assert.True(Sel(s, 0));
        Assert.False(Sel(s, 1));
        // Selection swaps the material on the first child's renderer for the highlight material.
        Assert.Same(A(s).highlightmaterial, A(s).asiobjs[0].linkedo.transform.GetChild(0).GetComponent<MeshRenderer>().material);
        // A press on empty space clears the selection; the band then selects what it covers,
        // here the static part first and then the sequencer alone.
        string[] sweep = { "pointer 150 50 L", "pointer 100 100 L", "pointer 100 100 L", "pointer 70 60 L", "pointer 70 60" };
        Run(s, sweep);
        Assert.True(Sel(s, 0));
        Assert.False(Sel(s, 1));
        // With LeftShift held, what the band covered on the way stays selected.
        Run(s, "key LeftShift down");
        // The same sweep again, now with LeftShift held.
        Run(s, sweep);
        Run(s, "key LeftShift up");
        Assert.True(Sel(s, 0) && Sel(s, 1));
        Assert.Equal(2, A(s).nselectedobjects);
    }

    [Fact]
    public void DragMovesTheSelection()
    {
        scene s = Run(Two(), "pointer 40 70 L", "pointer 50 70 L", "pointer 80 90 L", "pointer 80 90");
        Assert.Equal((3, 2), Pos(s, 0));
        Assert.Equal((8, 8), Pos(s, 1));
        // Grid 3,2 gives 30 and scene.H minus 20 by the same ten-per-step mapping.
        Assert.Equal(new Vector3(30, scene.H - 20, 0), A(s).asiobjs[0].linkedo.transform.localPosition);
        Assert.True(A(s).modified);
    }

    [Fact]
    public void TheHandleResizesTheSelectedPart()
    {
        scene s = Run(new scene(), "add static.aco", "pointer 20 20 L", "pointer 20 20", "pointer 38 38", "frames 1");
        // The extra frame lets the hover over the corner change the cursor to the sizer cursor.
        Assert.Same(s.main2.sizercursor, UnityEngine.Cursor.current);
        Run(s, "pointer 38 38 L", "pointer 58 48 L", "pointer 58 48");
        uint w = 0, h = 0;
        A(s).GetObjectSize(0, ref w, ref h);
        // The 40x40 part dragged by 20 across and 10 down ends at 60x50.
        Assert.Equal((60u, 50u), (w, h));
    }

    [Fact]
    public void DeleteRemovesTheSelectedPartsAndTheirDisplays()
    {
        scene s = Two();
        // The delete button is hidden while nothing is selected, so the click is refused.
        Assert.Equal("delete is not shown", s.command("click delete"));
        Run(s, "pointer 100 100 L", "pointer 100 100", "click delete", "pointer 400 400");
        Assert.Single(A(s).asiobjs);
        Assert.IsType<asi_seq>(A(s).asiobjs[0]);
        Assert.Equal(1, s.main.diagram.transform.childCount);
        // After the delete nothing is selected, so the button is hidden again.
        Assert.False(s.main2.deletebutton.activeSelf);
    }

    [Fact]
    public void UndoGoesBackOneChangeAtATime()
    {
        scene s = Run(Two(), "pointer 40 70 L", "pointer 50 70 L", "pointer 80 90 L", "pointer 80 90", "click undo");
        // The first undo takes back only the drag; both displays remain.
        Assert.Equal((0, 0), Pos(s, 0));
        Assert.Equal(2, s.main.diagram.transform.childCount);
        Run(s, "click undo");
        Assert.Single(A(s).asiobjs);
        Run(s, "click undo", "click undo");
        Assert.Empty(A(s).asiobjs);
    }

    [Fact]
    public void RunModeSwitchesOnAndOffWithItsButtons()
    {
        scene s = Run(Two(), "click run", "pointer 400 400");
        Assert.True(A(s).running);
        // The run button is hidden while running, so a second click is refused.
        Assert.Equal("run is not shown", s.command("click run"));
        Assert.False(A(s).asiobjs[0].d2ddrawmisc.gameObject.activeSelf);
        Run(s, "click stop", "pointer 400 400");
        Assert.False(A(s).running);
        Assert.True(s.main2.runbutton.activeSelf && !s.main2.stopbutton.activeSelf);
    }

    [Fact]
    public void WhileRunningTheProbeShowsTheValueAtAConnectionPoint()
    {
        scene s = Run(Two(), "pointer 20 0");
        Assert.DoesNotContain("probe", s.report());
        Run(s, "click run", "pointer 20 0");
        // The same point shows a probe reading only once run mode is on.
        Assert.Contains("probe 0", s.report());
    }

    [Fact]
    public void WhileRunningAClickOnAnActionZoneReachesThePart()
    {
        scene s = Run(Two(), "click run", "pointer 35 35 L", "pointer 35 35");
        Assert.Equal(1, ((asi_seq)A(s).asiobjs[0]).D.value___);
        // In run mode the click reaches the part's action zone instead of selecting it.
        Assert.False(Sel(s, 0));
    }
}
