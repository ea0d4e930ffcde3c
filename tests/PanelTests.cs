using System.Globalization;
using UnityEngine.UI;
using lorvenor;
using Xunit;

// The properties panel as loop opens it on a click, in the scene the example builds.
public class PanelTests
{
    // Adds one part (it goes to 0,0) and clicks it twice: the first click selects it, the second,
    // with the delete button shown, opens the panel.
    static scene Open(string aco, out asi.asiobj o)
    {
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        scene s = new scene();
        s.command("add " + aco);
        for (int i = 0; i < 2; i++)
        {
            s.command("pointer 10 10 L");
            s.command("pointer 10 10");
            s.command("frames 2");
        }
        o = s.main.asi.asiobjs[0];
        Assert.True(s.props.gameObject.activeSelf);
        return s;
    }

    static string Text(scene s, int row) => s.props.fields[row].GetComponentsInChildren<InputField>()[0].text;
    static string Label(scene s, int row) => s.props.fields[row].GetComponentsInChildren<Text>()[1].text;

    [Fact]
    public void OpensWithOneRowAFieldOfThePart()
    {
        asi.setdefunit___(1, asi.ASI_PUNIT_BAR);
        scene s = Open("seq.aco", out _);
        // Threshold, state and the model row.
        Assert.Equal(3, s.props.fields.Count);
        Assert.Equal("Threshold (bar)", Label(s, 0));
        Assert.Equal("1.00", Text(s, 0));
        Assert.Equal("Model", Label(s, 2));
    }

    [Fact]
    public void PrintListsTheShownRowsWhileThePanelIsOpen()
    {
        asi.setdefunit___(1, asi.ASI_PUNIT_BAR);
        scene s = Open("seq.aco", out _);
        Assert.EndsWith("selected\nrow 0 Threshold (bar): 1.00\nrow 1 State: off\nrow 2 Model: slider 0", s.report().Replace("\r", ""));
        s.command("click close");
        Assert.DoesNotContain("row", s.report());
    }

    [Fact]
    public void TypedNumbersAreStoredAndClampedToTheLimits()
    {
        scene s = Open("miscelec.aco", out asi.asiobj o);
        var D = ((asi_miscelec)o).D;
        s.command("type 1 5");
        s.command("type 2 110.5");
        Assert.Equal((5, 110.5), (D.ncontact___, D.v1));
        s.command("type 1 500");
        Assert.Equal(64, D.ncontact___);
        Assert.Equal("64", Text(s, 1));
        s = Open("recepteurhydr.aco", out o);
        s.command("type 0 50");
        Assert.Equal(20u, ((asi_recepthydr)o).D.course___);
        Assert.Equal("20", Text(s, 0));
    }

    [Fact]
    public void PressuresAreTypedInTheChosenUnitAndStoredInHundredthsOfABar()
    {
        asi.setdefunit___(1, asi.ASI_PUNIT_BAR);
        scene s = Open("seq.aco", out asi.asiobj o);
        s.command("type 0 2.5");
        Assert.Equal(250, ((asi_seq)o).D.seuilpression___, 6);
        asi.setdefunit___(1, asi.ASI_PUNIT_PSI);
        s = Open("seq.aco", out o);
        Assert.Equal("14.50", Text(s, 0));
        s.command("type 0 29.0075476");
        Assert.Equal(200, ((asi_seq)o).D.seuilpression___, 3);
    }

    [Fact]
    public void SliderMoveStoresTheValueAndTheBoxFollowsNextFrame()
    {
        scene s = Open("recepteurhydr.aco", out asi.asiobj o);
        s.command("slider 0 12");
        Assert.Equal(12u, ((asi_recepthydr)o).D.course___);
        s.command("frames 1");
        Assert.Equal("12", Text(s, 0));
    }

    [Fact]
    public void ToggleStoresTheState()
    {
        scene s = Open("seq.aco", out asi.asiobj o);
        s.command("toggle 1 on");
        Assert.Equal(1, ((asi_seq)o).D.value___);
    }

    [Fact]
    public void StringEditKeepsTheFieldLength()
    {
        scene s = Open("sensor.aco", out asi.asiobj o);
        s.command("type 0 S12");
        var D = ((asi_sensor)o).D;
        Assert.Equal("S12", asiproperties.cstos(D.symbol___));
        Assert.Equal(512, D.symbol___.Length);
    }

    [Fact]
    public void CancelPutsBackTheValuesFromTheOpening()
    {
        scene s = Open("miscelec.aco", out asi.asiobj o);
        var D = ((asi_miscelec)o).D;
        s.command("type 0 K1");
        s.command("type 1 3");
        s.command("slider 8 4");
        Assert.Null(s.command("click cancel"));
        s.command("frames 1");
        Assert.Equal(("", 1, 0u), (asiproperties.cstos(D.symbol___), D.ncontact___, D.model___));
        Assert.Equal("1", Text(s, 1));
        Assert.Equal("cancel is not shown", s.command("click cancel"));
    }

    [Fact]
    public void ValidateRequestsTheRedraw()
    {
        scene s = Open("vanne.aco", out asi.asiobj o);
        var D = ((asi_vannepneu)o).D;
        s.command("type 0 3");
        D.pleaseredraw___ = 0;
        Assert.Null(s.command("click validate"));
        Assert.Equal(15, D.pleaseredraw___);
        Assert.Null(s.command("click close"));
        Assert.False(s.props.gameObject.activeSelf);
    }

    [Fact]
    public void ModelChoiceGoesThroughSetconfAndRedraws()
    {
        scene s = Open("seq.aco", out asi.asiobj o);
        ((asi_seq)o).D.pleaseredraw___ = 0;
        o.d2dmiscneedrefresh = 0;
        s.command("slider 2 3");
        Assert.Equal((3u, 15, 1), (((asi_seq)o).D.model___, ((asi_seq)o).D.pleaseredraw___ & 15, o.d2dmiscneedrefresh));
    }

    [Fact]
    public void DefaultPressureUnitIsKeptForPneumaticAndForHydraulic()
    {
        asi.setdefunit___(asi.ASI_TECHNOLOGY_PNEU, asi.ASI_PUNIT_PSI);
        asi.setdefunit___(asi.ASI_TECHNOLOGY_HYDR, asi.ASI_PUNIT_HPA);
        Assert.Equal("Threshold (psi)", Label(Open("vanne.aco", out _), 0));
        scene s = Open("refroidisseurs.aco", out _);
        Assert.Equal("Threshold (hPa)", Label(s, 0));
        Assert.Equal("4000.00", Text(s, 0));
    }
}
