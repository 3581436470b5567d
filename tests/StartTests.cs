/*
 * Checks the screen a new Player starts on: Placing highlighted, the Starter set with Floor
 * chosen, a 14×10×10 grid, rotation 0, the normal cursor, no ghost, and hidden run-length sliders
 * spanning 2..10.
 */
using AltaVex.Player;
using Xunit;

[Collection("Engine")]
public class StartTests
{
    [Fact]
    public void J1_StartShowsTheGridsSetPartsSizesRotationAndNormalCursor()
    {
        var player = new Player();
        var screen = player.Execute("show");
        Assert.Contains("PlacingButton colour=#FFC800", screen);
        Assert.Contains("RemovingButton colour=#FFFFFF", screen);
        Assert.Contains("PartsSetsDropdown options=[ | Starter | Unlimited] value=1", screen);
        // The option order fixes the indices that choose commands use: 1 is Floor, 2 Straight, 3
        // Start.
        Assert.Contains("PartSelectDropdown options=[No part selected | Floor (2) | Straight (6) | Start (2)] value=1", screen);
        Assert.Contains("SizeXField field=\"14\"", screen);
        Assert.Contains("SizeYField field=\"10\"", screen);
        Assert.Contains("SizeZField field=\"10\"", screen);
        Assert.Contains("RotationButtonText text=\"Rotation: 0\"", screen);
        Assert.Contains("cursor: normalCursor", screen);
        Assert.DoesNotContain("Ghost", screen);
        Assert.Contains("RunLengthMinSlider (hidden) slider=2..10 value=2", player.Execute("show RunLengthMinSlider"));
        Assert.Contains("RunLengthMaxSlider (hidden) slider=2..10 value=10", player.Execute("show RunLengthMaxSlider"));
    }
}
