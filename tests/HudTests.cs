/*
 * Tests two HUD elements made through their UXML factories. The compass is updated once from a
 * GameObject's position and yaw, and then each child's display, left and opacity are read back
 * from its inline style. The status readout is checked for its texts and for the classes its
 * setters put on itself and on its label named status.
 */
using UnityEngine;
using UnityEngine.UIElements;
using Xunit;

public class HudTests {
    /// <summary>
    /// Makes a compass 200 wide, where 100 is straight ahead, and a new GameObject at position
    /// turned heading degrees about Y, then updates it once.
    /// </summary>
    private static CompassElement compassAfter(Vector3 position, float heading, bool showSubstrate) {
        var compass = new CompassElement.UxmlFactory().Create();
        compass.style.width = 200;
        var player = new GameObject("Player");
        player.transform.position = position;
        player.transform.eulerAngles = new Vector3(0, heading, 0);
        compass.UpdateElement(player.transform, showSubstrate);
        return compass;
    }

    [Fact]
    public void CompassPlacesAndFadesTheDirectionsInsideTheHalfCircle() {
        var compass = compassAfter(Vector3.up, 45, false);
        var f = compass.ElementAt(0).style;
        var s = compass.ElementAt(1).style;
        // The values fit left = 100 + 100·d/90 and opacity = 1 - 0.85·|d|/90 for a direction d
        // degrees off the heading: at heading 45, element 0 sits at d = -45, giving 50 and 0.575,
        // and element 1 at +45, giving 150.
        Assert.Equal((DisplayStyle.Flex, 50f, 0.575f), (f.display, f.left, f.opacity));
        Assert.Equal((DisplayStyle.Flex, 150f, 0.575f), (s.display, s.left, s.opacity));
        Assert.Equal(DisplayStyle.None, compass.ElementAt(2).style.display);
        Assert.Equal(DisplayStyle.None, compass.ElementAt(3).style.display);

        // At heading 0, S and P stand exactly at +90 and -90.
        compass = compassAfter(Vector3.up, 0, false);
        Assert.Equal((DisplayStyle.Flex, 100f, 1f), (compass.ElementAt(0).style.display, compass.ElementAt(0).style.left, compass.ElementAt(0).style.opacity));
        // A direction exactly 90 off counts as outside the half circle and is hidden, not drawn at
        // the edge.
        Assert.Equal(DisplayStyle.None, compass.ElementAt(1).style.display);
        Assert.Equal(DisplayStyle.None, compass.ElementAt(3).style.display);
    }

    [Fact]
    public void CompassShowsTheSubstrateMarkerOnlyWhenAsked() {
        // The substrate lies straight along +Z from here.
        var from = new Vector3(-106, 0, 0);
        var marker = compassAfter(from, 30, true).ElementAt(4).style;
        Assert.Equal(DisplayStyle.Flex, marker.display);
        // Heading 30 puts the marker at d = -30: left 100 - 100/3 and opacity 1 - 0.85/3, each
        // checked to three decimals.
        Assert.Equal(100f - 100f / 3f, marker.left, 3);
        Assert.Equal(1f - 0.85f / 3f, marker.opacity, 3);

        // At heading 150 the marker is 150 off and hidden; with showSubstrate false it is hidden
        // even at heading 30.
        Assert.Equal(DisplayStyle.None, compassAfter(from, 150, true).ElementAt(4).style.display);
        Assert.Equal(DisplayStyle.None, compassAfter(from, 30, false).ElementAt(4).style.display);
    }

    [Fact]
    public void StatusReadoutShowsItsTextsAndStyling() {
        var status = new ConnectionPointStatusElement.UxmlFactory().Create();
        var label = status.Q<Label>("status");
        status.direction = "IN";
        status.fluid = "Water";
        status.msg = "Connected";
        Assert.Equal(("IN", "Water", "Connected"), (status.direction, status.fluid, status.msg));

        // The first call applies its class even though false is the default.
        status.SetCorrectness(false);
        Assert.True(label.ClassListContains("incorrect"));
        status.SetCorrectness(true);
        Assert.Equal((true, false), (label.ClassListContains("correct"), label.ClassListContains("incorrect")));

        status.SetHighlighted(true);
        Assert.True(status.ClassListContains("fluid-highlighted"));
        status.SetHighlighted(false);
        Assert.False(status.ClassListContains("fluid-highlighted"));
    }

    [Fact]
    public void StatusShowsIncorrectAfterNeutral() {
        var status = new ConnectionPointStatusElement.UxmlFactory().Create();
        var label = status.Q<Label>("status");
        status.SetCorrectness(true);
        status.SetNeutral();
        // SetNeutral must clear both classes, and the later SetCorrectness(false) must still add
        // incorrect.
        Assert.Equal((false, false), (label.ClassListContains("correct"), label.ClassListContains("incorrect")));
        status.SetCorrectness(false);
        Assert.True(label.ClassListContains("incorrect"));
    }
}
