/*
 * Drives the editor end to end through a Player that takes typed commands: pointer moves, clicks,
 * keys, scrolls, dropdown choices, field typing, UI presses, frame steps and show. The tests check
 * the text those commands return, the current cursor, event counts, and how many placed parts
 * stand active in the Engine's static scene. After undo, redo or a set change, a test steps a
 * frame before counting parts. The Engine collection keeps these tests from running in parallel
 * with others in that collection, because they share that scene.
 */
using System.Linq;
using AltaVex;
using AltaVex.Player;
using UnityEngine;
using Xunit;

/// <summary>The editing jobs J2 to J11, each run from the player's typed commands.</summary>
[Collection("Engine")]
public class EditingJobsTests
{
    /// <summary>
    /// xUnit builds a fresh instance of the class for each test, so each fact gets its own Player.
    /// </summary>
    private readonly Player player = new Player();

    /// <summary>
    /// Each command's returned text is joined in order, so a Contains check matches whatever any
    /// command in the batch printed, usually a closing show.
    /// </summary>
    private string Run(params string[] lines) => string.Concat(lines.Select(player.Execute));

    /// <summary>
    /// Counts only active scene objects with exactly that name, so parts deactivated rather than
    /// destroyed drop out of the count.
    /// </summary>
    private int Placed(string part) =>
        Engine.SceneObjects().Count(g => g.activeInHierarchy && g.name == $"GridObject({part})");

    [Fact]
    public void J2_GhostFollowsThePointerOnlyWhereThePartFits()
    {
        Assert.Contains("Ghost (1.6, 0, 1.6)", Run("point 5 5", "show Ghost"));
        Assert.Equal("buildingCursor", Cursor.current.name);
        // Once a floor stands at 5 5, pointing just beside it hides the ghost and shows
        // cannotBuildCursor; after 18 5 and then 40 40 the ghost is still hidden.
        Run("click 5 5", "point 5.5 5");
        Assert.Contains("Ghost (hidden)", Run("show Ghost"));
        Assert.Equal("cannotBuildCursor", Cursor.current.name);
        Run("point 18 5", "point 40 40");
        Assert.Contains("Ghost (hidden)", Run("show Ghost"));

        var ghost = Ghost.Instance.GetComponent<GridObject>();
        int started = 0, stopped = 0;
        ghost.StartedMoving += (_, _) => started++;
        ghost.StoppedMoving += (_, _) => stopped++;
        // Two pointer moves before any frame still give exactly one started and one stopped event
        // across the 120 frames.
        Run("point 18 10", "point 18 5", "frames 120");
        Assert.False(ghost.IsMoving); // glided to the new cell and stopped
        Assert.Equal((1, 1), (started, stopped));
    }

    [Fact]
    public void J3_PlacesFloorsAtTheBottomAndOtherPartsAboveUpToTheStock()
    {
        // A Straight clicked on the empty grid places nothing; once a Floor is down, a Straight
        // goes in at 4 4, 1.92 above it.
        Run("point 5 5", "choose PartSelectDropdown 2", "click 5 5");
        Assert.Equal(0, Placed("Straight"));
        var screen = Run("choose PartSelectDropdown 1", "click 5 5", "frames 1", "show");
        Assert.Contains("GridObject(Floor) (1.6, 0, 1.6)", screen);
        Assert.Contains("Model (4.8, 0, 4.8) material=Green", screen);
        Assert.Contains("Sound(Clone) (1.6, 0, 1.6) playing=Placing", screen);
        Assert.Contains("Floor (1)", Run("show PartSelectDropdown"));
        // The Floor stock is down to 1 here, so only one of these three clicks places a floor:
        // Placed goes from 1 to 2 and the dropdown then shows (0).
        Run("click 6 5", "click 12 5", "click 12 12");
        Assert.Equal(2, Placed("Floor"));
        Assert.Contains("Floor (0)", Run("show PartSelectDropdown"));
        Assert.Contains("Ghost (3.2, 1.92, 3.2)", Run("choose PartSelectDropdown 2", "point 4 4", "show Ghost"));
        Run("click 4 4");
        Assert.Equal(1, Placed("Straight"));
    }

    [Fact]
    public void J4_RemovingAPartGivesItsCountBack()
    {
        // The floor is placed, then key 2 and a second click on it remove it; the removal sound
        // plays and the stock goes back from 1 to 2.
        Run("click 5 5", "key 2", "frames 20", "click 5 5");
        var screen = Run("show");
        Assert.Equal(0, Placed("Floor"));
        Assert.Contains("playing=Removing", screen);
        Assert.Contains("Floor (2)", screen);
        Assert.Contains("RemovingButton colour=#FFC800", screen);
    }

    [Fact]
    public void J5_SelectedPartTakesTheChosenColourUntilTheFloorIsClicked()
    {
        Run("click 5 5", "key 3", "click 5 5");
        Assert.Contains("Floor(Clone) (4.8, 0, 4.8) Picked=true", Run("show GridObject(Floor)"));
        Assert.Contains("options=[Default colour | Green | Blue] value=1", Run("show ColorDropdown"));
        Assert.Contains("material=Blue", Run("choose ColorDropdown 2", "show GridObject(Floor)"));
        var screen = Run("click 18 14", "show");
        Assert.Contains("Picked=false", screen);
        Assert.Contains("ColorDropdown options=[Default colour | Green | Blue] value=0", screen);
    }

    [Fact]
    public void J6_UndoAndRedoFollowPlaceRemoveRecolourResizeAndSetChanges()
    {
        Run("click 5 5", "key 2", "click 5 5", "key z", "frames 1");
        Assert.Equal(1, Placed("Floor"));
        // The floor is Green; choosing entry 2 (Blue) and undoing brings Green back, and key y
        // redoes Blue.
        Run("key 3", "click 5 5", "choose ColorDropdown 2", "key z", "frames 1");
        Assert.Contains("material=Green", Run("show GridObject(Floor)"));
        Run("key y");
        Assert.Contains("material=Blue", Run("show GridObject(Floor)"));
        Run("key 1", "type SizeXField 4", "click 20 5", "ui SetSizeButton", "frames 1");
        Assert.Equal(0, Placed("Floor"));
        // Undoing the resize brings back two floors, so the click at 20 5 before it had placed a
        // second one.
        Run("key z", "frames 1");
        Assert.Equal(2, Placed("Floor"));
        Run("choose PartsSetsDropdown 2", "frames 1");
        Assert.Equal(0, Placed("Floor"));
        Run("key z", "frames 1");
        Assert.Equal(2, Placed("Floor"));
        Assert.Contains("Floor (0)", Run("show PartSelectDropdown"));
        Run("key y", "frames 1");
        Assert.Equal(0, Placed("Floor"));
    }

    [Fact]
    public void J7_RotationStepsTurnTheGhostAndThePlacedFootprint()
    {
        // Each of the three inputs adds 90 degrees, 0 → 270; two more key r presses wrap 270 → 0 →
        // 90.
        Run("click 5 5", "choose PartSelectDropdown 2", "ui RotationButton", "key r", "press rightButton", "release rightButton");
        Assert.Contains("Rotation: 270", Run("show RotationButtonText"));
        Run("key r", "key r");
        Assert.Contains("Rotation: 90", Run("show RotationButtonText"));
        Assert.Contains("turned=(0, 90, 0)", Run("point 5 5", "frames 30", "show Ghost"));
        Run("click 5 5");
        var straight = Engine.SceneObjects().First(g => g.name == "GridObject(Straight)").GetComponent<GridObjectController>().LogicPart;
        Assert.Equal(Rotation.R1, straight.Rotation);
        Assert.Equal(new Vector3Int(1, 1, 2), straight.Size);
    }

    [Fact]
    public void J8_PartChoiceWrapsAtTheEndsAndTheGhostFollows()
    {
        // Part values run 1 to 3, with 0 meaning no part. key n steps 1 → 2 → 3 and then wraps 3 →
        // 1, scroll -1 wraps 1 → 3, key b goes 3 → 2 and scroll 1 goes 2 → 3, never landing on 0.
        Assert.Contains("value=3", Run("key n", "key n", "show PartSelectDropdown"));
        Assert.Contains("value=1", Run("key n", "show PartSelectDropdown"));
        Assert.Contains("value=3", Run("scroll -1", "show PartSelectDropdown"));
        Assert.Contains("value=2", Run("key b", "show PartSelectDropdown"));
        Assert.Contains("value=3", Run("scroll 1", "show PartSelectDropdown"));
        GameManager.Instance.SelectionManager.Part = new Assets().Straight; // a part not in the set
        Assert.Contains("value=3", Run("key b", "show PartSelectDropdown"));
        Assert.Contains("Start(Clone)", Run("choose PartSelectDropdown 1", "click 5 5", "choose PartSelectDropdown 3", "point 4 4", "show Ghost"));
    }

    [Fact]
    public void J9_NewPartsTakeThePlacementColourAndEachPaletteKeepsItsOwn()
    {
        // Each part keeps its own palette: Straight's entry 3 is Green in its four options,
        // Floor's entry 2 is Blue, and each choice returns when that part is chosen again.
        Run("click 5 5", "choose PartSelectDropdown 2", "choose ColorDropdown 3", "click 5 5", "frames 1");
        Assert.Contains("material=Green", Run("show GridObject(Straight)"));
        Assert.Contains("value=2", Run("choose PartSelectDropdown 1", "choose ColorDropdown 2", "show ColorDropdown"));
        Assert.Contains("options=[Default colour | Red | Blue | Green] value=3", Run("choose PartSelectDropdown 2", "show ColorDropdown"));
        Assert.Contains("value=2", Run("choose PartSelectDropdown 1", "show ColorDropdown"));
    }

    [Fact]
    public void J10_GridSizeIsClampedSetAndUndoneWithTheParts()
    {
        Run("click 18 14");
        // 99 is clamped to 56, and typed letters leave 56 shown; the minus button steps 56 → 55,
        // and 3 is raised to 4.
        Assert.Contains("field=\"56\"", Run("type SizeXField 99", "show SizeXField"));
        Assert.Contains("field=\"56\"", Run("type SizeXField abc", "show SizeXField"));
        Assert.Contains("field=\"55\"", Run("ui SizeXMinus", "show SizeXField"));
        Assert.Contains("field=\"4\"", Run("type SizeXField 3", "show SizeXField"));
        Assert.Contains("field=\"11\"", Run("ui SizeYPlus", "show SizeYField"));
        // Setting the size clears the placed parts and hands their stock back (Floor (2)); undo
        // restores the old floor cube and the floor in its old place.
        Assert.Contains("FloorCube (3.2, -0.96, 8)", Run("ui SetSizeButton", "frames 1", "show FloorCube"));
        Assert.Equal(0, Placed("Floor"));
        Assert.Contains("Floor (2)", Run("show PartSelectDropdown"));
        var screen = Run("key z", "frames 1", "show");
        Assert.Contains("FloorCube (11.2, -0.96, 8)", screen);
        Assert.Contains("GridObject(Floor) (14.4, 0, 9.6)", screen);
        Run("ui Preset20x16");
        Assert.Contains("FloorCube (16, -0.96, 12.8)", Run("ui SetSizeButton", "show FloorCube"));
        Assert.Contains("field=\"10\"", Run("show SizeYField"));
    }

    [Fact]
    public void J11_ChangingThePartsSetClearsTheGridAndUndoRestoresIt()
    {
        Run("click 5 5", "choose PartSelectDropdown 2");
        var screen = Run("choose PartsSetsDropdown 2", "frames 1", "show");
        Assert.Equal(0, Placed("Floor"));
        // The Unlimited set lists every part with Infinite stock; undo brings back Starter (value
        // 1), its floor and its remaining stock of 1.
        Assert.Contains("PartSelectDropdown options=[No part selected | Floor (Infinite) | Straight (Infinite) | Start (Infinite)] value=1", screen);
        screen = Run("key z", "frames 1", "show");
        Assert.Equal(1, Placed("Floor"));
        Assert.Contains("PartsSetsDropdown options=[ | Starter | Unlimited] value=1", screen);
        Assert.Contains("Floor (1)", screen);
    }
}
