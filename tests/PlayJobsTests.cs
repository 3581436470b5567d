/*
 * Drives the game through a Player that takes typed command lines such as clicks, keys, UI presses
 * and frame steps, and returns their printed output. Run executes lines in order and joins their
 * outputs, so one call can both act and read the screen, and Find looks objects up by name for the
 * camera checks. xUnit builds a new class instance for each test, so each test starts from its own
 * Player.
 */
using System.Linq;
using AltaVex.Player;
using Cinemachine;
using UnityEngine;
using Xunit;

/// <summary>The mode, play and feedback jobs J12 to J19, each run from the player's typed commands.</summary>
[Collection("Engine")]
public class PlayJobsTests
{
    private readonly Player player = new Player();

    /// <summary>
    /// Outputs are joined with no separator, so asserts search the whole string.
    /// </summary>
    private string Run(params string[] lines) => string.Concat(lines.Select(player.Execute));

    private Transform Find(string name) => GameObject.Find(name).transform;


    [Fact]
    public void J12_StatesFollowButtonsKeysAndTabWithTheirPanels()
    {
        var screen = Run("ui PlayingButton", "show");
        // The active state's button is tinted #FFC800 and the others #FFFFFF, and the editor panel
        // is not on screen while playing.
        Assert.Contains("PlayingButton colour=#FFC800", screen);
        Assert.Contains("PlacingButton colour=#FFFFFF", screen);
        Assert.DoesNotContain("EditorPanel", screen);
        Assert.Contains("PlayingButton colour=#FFC800", Run("key tab", "show PlayingButton"));
        Assert.Contains("PlacingButton colour=#FFC800", Run("key 2", "key tab", "show PlacingButton"));
        // The generator button shows the generator panel with its seed toggle and hides the editor
        // panel.
        Assert.Contains("SeedToggle", Run("ui GeneratorButton", "show GeneratorPanel"));
        Assert.Contains("EditorPanel (hidden)", Run("show EditorPanel"));
        // Key 3 highlights the selecting button, and the editor mode button takes the generator
        // panel off the screen.
        screen = Run("key 3", "ui GeneratorButton", "ui EditorModeButton", "show");
        Assert.Contains("SelectingButton colour=#FFC800", screen);
        Assert.Contains("EditorModeButton colour=#FFC800", screen);
        Assert.DoesNotContain("GeneratorPanel", screen);
    }

    [Fact]
    public void J13_CursorTakesHoldThenUiThenPlacingThenHoveredPart()
    {
        // Over the empty grid at (5,5) the building cursor shows.
        Run("point 5 5");
        Assert.Equal("buildingCursor", Cursor.current.name);
        Run("hover PlacingButton");
        Assert.Equal("UICursor", Cursor.current.name);
        // Holding the middle button overrides the UI cursor.
        Run("press middleButton");
        Assert.Equal("holdCursor", Cursor.current.name);
        // Once a click has placed a part at (5,5), pointing just beside it gives the cannot-build
        // cursor.
        Run("release middleButton", "click 5 5", "point 5.5 5");
        Assert.Equal("cannotBuildCursor", Cursor.current.name);
        // After key 2, a point at (20,14) gives the normal cursor and the placed part at (5,5) the
        // interact cursor.
        Run("key 2", "point 20 14");
        Assert.Equal("normalCursor", Cursor.current.name);
        Run("point 5 5");
        Assert.Equal("canInteractCursor", Cursor.current.name);
    }

    [Fact]
    public void J14_ConnectorsShowTheirPairingAndLogTheirSpeeds()
    {
        // Places a floor, then two parts picked from the dropdown at (2,4) and (4,4).
        Run("click 5 5", "choose PartSelectDropdown 3", "click 2 4", "choose PartSelectDropdown 2", "click 4 4");
        // One frame is stepped before each look so the visuals can update; connectors stay hidden
        // until their button is pressed.
        Assert.DoesNotContain("Run : 0", Run("frames 1", "show Grid"));
        var screen = Run("ui ConnectorsButton", "frames 1", "show Grid");
        // Run connector 0 is paired and uses the connected material; connector 1 is free.
        Assert.Contains("Run : 0 (3.6, 2.88, 4) material=Connected", screen);
        Assert.Contains("Run : 1 (6.8, 2.88, 4) material=Unconnected", screen);
        // Clicking the free connector at x 6.8 logs the minimal and the current input speed.
        var log = Run("click 6.8 4");
        Assert.Contains("Minimal input speed needed: 0.05", log);
        Assert.Contains("Current input speed: 0", log);
        Assert.DoesNotContain("Run : 0", Run("ui ConnectorsButton", "frames 1", "show Grid"));
    }

    [Fact]
    public void J15_EndPartsReachingEachOtherSpawnBallsWhilePlaying()
    {
        // Two floors, a start at each end of two straights, the far one turned to face back.
        Run("click 5 5", "click 12 5", "choose PartSelectDropdown 3", "click 2 4",
            "choose PartSelectDropdown 2", "click 4 4", "click 7.5 4", "key 4");
        // With only one start placed, no spawner appears.
        Assert.DoesNotContain("SpawnerVisuals", Run("show Grid"));
        Run("key 1", "choose PartSelectDropdown 3", "key r", "key r", "click 11 4", "frames 1", "key 4");
        // Once the two end parts reach each other, each shows a spawner.
        Assert.Equal(2, Run("show Grid").Split('\n').Count(l => l.Contains("SpawnerVisuals")));
        // Clicking a spawner launches a ball that moves along -x at speed 2 after one frame.
        var ball = Run("click 10.4 4", "frames 1", "show Ball(Clone)");
        Assert.Contains("velocity=(-2, 0, 0)", ball);
        // Leaving with key 1 removes the ball.
        Assert.DoesNotContain("Ball(Clone)", Run("key 1", "frames 1", "show"));
    }

    [Fact]
    public void J16_CameraMovesTurnsWithinItsPitchAndZoomsWithinItsLimits()
    {
        // Holding w for 29 frames brings the target to z 10, checked to one decimal place.
        Run("press w", "frames 29", "release w");
        Assert.Equal(10f, Find("CameraTarget").position.z, 1);
        // Pitch stops at 80 degrees however long the key is held.
        Run("press upArrow", "frames 300", "release upArrow");
        Assert.Equal(80f, Find("CameraTarget").eulerAngles.x, 2);
        Run("key t", "frames 29");
        Assert.Equal(10f, Find("CameraTarget").eulerAngles.y, 1);
        // Zooming out with e stops at a follow offset of 50 and zooming in with q at 10; the
        // frames after release let it settle.
        Run("press e", "frames 300", "release e", "frames 300");
        var transposer = Find("VirtualCamera").GetComponent<CinemachineTransposer>();
        Assert.Equal(50f, transposer.m_FollowOffset.magnitude, 1);
        Run("press q", "frames 600", "release q", "frames 300");
        Assert.Equal(10f, transposer.m_FollowOffset.magnitude, 1);
    }

    [Fact]
    public void J17_GeneratorPanelKeepsSeedAndRunLengthsAndClearsTheRun()
    {
        Run("click 5 5", "choose PartSelectDropdown 2", "click 4 4", "ui GeneratorButton");
        var values = AltaVex.GameManager.Instance.GeneratorManager.GeneratorValues;
        // Typing in the seed field has no effect until the seed toggle is on.
        Assert.Contains("(not interactable)", Run("type SeedField 42", "show SeedField"));
        Run("toggle SeedToggle", "type SeedField 42");
        Assert.Equal(42, values.Seed);
        // The max slider refuses a value below the min and stays at 10, the top of the 2..10
        // range.
        var screen = Run("slide RunLengthMinSlider 5", "slide RunLengthMaxSlider 3", "show GeneratorPanel");
        Assert.Contains("RunLengthMinSlider slider=2..10 value=5", screen);
        Assert.Contains("RunLengthMaxSlider slider=2..10 value=10", screen);
        // Generating clears the run and leaves a single part on the grid.
        Run("ui GenerateButton", "frames 1");
        Assert.Single(AltaVex.GameManager.Instance.SelectionManager.SelectedGrid.LogicGrid.Parts);
    }

    [Fact]
    public void J18_TimeScaleIsSetAtStartAndAgainByKeypad0()
    {
        // A time scale of 2 and a fixed step of 0.04 are in force from the start.
        Assert.Contains("time scale: 2, fixed step: 0.04", Run("show"));
        Time.timeScale = 1;
        // Keypad0 prints both values and sets the scale back to 2; carriage returns are removed so
        // line endings match.
        Assert.Equal("2\n0.04\n", Run("key keypad0").Replace("\r", ""));
        Assert.Equal(2, Time.timeScale);
    }

    [Fact]
    public void J19_VolumeSlidersSetTheirMixerParameters()
    {
        var screen = Run("slide MasterVolumeSlider -20", "slide MusicVolumeSlider -35.5", "slide SoundVolumeSlider -90", "show");
        // Each slider writes its own mixer parameter, and -90 is stored as -80.
        Assert.Contains("mixer: MasterVolume=-20, MusicVolume=-35.5, SoundVolume=-80", screen);
    }
}
