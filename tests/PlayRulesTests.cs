/*
 * Checks the rules play mode depends on: game state changes and the return to editing, connector
 * pairing of straights and Starts in every rotation, run speeds that decide which Starts may spawn
 * balls, the ball cap, generator value bounds, and camera limits. Some tests build a LogicGrid
 * directly from Assets, after NewAssets clears the Engine. Others drive a Player with text
 * commands such as choose, click, key, drag and frames, then read the scene back. The xUnit Engine
 * collection keeps these tests from running in parallel, since they share one engine scene.
 */
using System.Collections.Generic;
using System.Linq;
using AltaVex;
using AltaVex.Connectors;
using AltaVex.GameStates;
using AltaVex.Generator;
using AltaVex.Logic;
using AltaVex.Player;
using AltaVex.Utility;
using Cinemachine;
using UnityEngine;
using Xunit;

// The rules the play jobs rest on (issue 5), one test per rule group.
[Collection("Engine")]
public class PlayRulesTests
{
    [Fact]
    public void GameStateManagerReturnsToTheLastEditorStateAndRaisesOnlyRealChanges()
    {
        var manager = new GameStateManager(GameState.Placing);
        var raised = new List<GameState>();
        manager.GameStateChanged += (_, s) => raised.Add(s);

        manager.CurrentState = GameState.Placing;
        Assert.Empty(raised);

        manager.CurrentState = GameState.Removing;
        manager.CurrentState = GameState.Playing;
        // Playing -> Generator must not overwrite the remembered editor state.
        manager.CurrentState = GameState.Generator;
        // Playing and Generator are not editor states, so SetEditorMode returns to Removing, the
        // last editor state entered, and raises that as a fourth change.
        manager.SetEditorMode();
        Assert.Equal(GameState.Removing, manager.CurrentState);
        Assert.Equal(new[] { GameState.Removing, GameState.Playing, GameState.Generator, GameState.Removing }, raised);

        // Selecting now becomes the remembered editor state, which Generator leaves untouched.
        manager.CurrentState = GameState.Selecting;
        manager.CurrentState = GameState.Generator;
        manager.SetEditorMode();
        raised.Clear();
        manager.SetEditorMode(); // already back in Selecting: no event
        Assert.Empty(raised);
        Assert.True(manager.IsCurrentState(GameState.Selecting));

        // Exactly these three values pass IsEditorState, listed in the order Enum.GetValues yields
        // them.
        Assert.Equal(new[] { GameState.Selecting, GameState.Placing, GameState.Removing },
            System.Enum.GetValues(typeof(GameState)).Cast<GameState>().Where(s => s.IsEditorState()));
    }

    /// <summary>
    /// Clearing the Engine before creating Assets gives each grid test an empty scene.
    /// </summary>
    static Assets NewAssets()
    {
        Engine.Clear();
        return new Assets();
    }

    /// <summary>
    /// Fails with the part name, cell and rotation if placement is refused; otherwise returns the
    /// placed part.
    /// </summary>
    static LogicPart Place(LogicGrid grid, AltaVex.Parts.PartSO part, Vector3Int at, Rotation rotation)
    {
        Assert.True(grid.TryPlacePart(out var placed, part, at, rotation), $"{part.name} at {at} {rotation}");
        return placed;
    }

    [Fact]
    public void StartsPairWithEachRunConnectorOfAStraightInEveryRotation()
    {
        var assets = NewAssets();
        var p = new Vector3Int(3, 1, 3);
        var x = Vector3Int.right;
        var z = new Vector3Int(0, 0, 1);
        // Per rotation: connector, its cell in the straight, its facing, the Start's rotation.
        var table = new Dictionary<Rotation, (int index, Vector3Int cell, Vector3Int dir, Rotation start)[]>
        {
            // For R0, connector 0 sits in the straight's own cell facing -x, so with p=(3,1,3) the
            // near Start goes to (2,1,3) and the far one to (1,1,3); connector 1 sits at p+x
            // facing +x, giving (5,1,3) near and (6,1,3) far, turned R2.
            [Rotation.R0] = new[] { (0, Vector3Int.zero, -x, Rotation.R0), (1, x, x, Rotation.R2) },
            [Rotation.R1] = new[] { (0, z, z, Rotation.R1), (1, Vector3Int.zero, -z, Rotation.R3) },
            [Rotation.R2] = new[] { (0, x, x, Rotation.R2), (1, Vector3Int.zero, -x, Rotation.R0) },
            [Rotation.R3] = new[] { (0, Vector3Int.zero, -z, Rotation.R3), (1, z, z, Rotation.R1) },
        };
        foreach (var rotation in table.Keys)
        {
            // A fresh grid per rotation keeps Starts from earlier rotations out of the way.
            var grid = new LogicGrid(new Vector3Int(8, 3, 8), assets.Unlimited);
            var straight = Place(grid, assets.Straight, p, rotation);
            var starts = new List<LogicPart>();
            foreach (var (index, cell, dir, startRotation) in table[rotation])
            {
                var own = straight.GetConnector(index);
                // The far Start is placed first and leaves one empty cell, so it must stay
                // unpaired, and so must the straight's connector.
                var far = Place(grid, assets.Start, p + cell + dir * 2, startRotation);
                Assert.False(far.GetConnector(0).IsConnected, $"{rotation}: one cell off {index} paired");
                Assert.False(own.IsConnected);

                var near = Place(grid, assets.Start, p + cell + dir, startRotation);
                var counter = near.GetConnector(0);
                Assert.True(Connector.AreConnected(own, counter), $"{rotation}: against {index} unpaired");
                // Once two connectors are paired, CanConnect is false for them.
                Assert.False(Connector.CanConnect(own, counter));
                Assert.False(far.GetConnector(0).IsConnected);
                starts.Add(near);
            }
            // Removing the straight must unpair both Starts and clear their CounterConnector.
            Assert.True(grid.TryRemovePart(straight));
            foreach (var start in starts)
            {
                Assert.False(start.GetConnector(0).IsConnected, $"{rotation}: still paired");
                Assert.Null(start.GetConnector(0).CounterConnector);
            }
            // The freed connectors still wait in their cells: the straight pairs again.
            var again = Place(grid, assets.Straight, p, rotation);
            Assert.All(again.Connectors, c => Assert.True(c.IsConnected, $"{rotation}: no re-pair"));
        }
        // A Start against a connector but facing away does not pair.
        var wrong = new LogicGrid(new Vector3Int(8, 3, 8), assets.Unlimited);
        var lone = Place(wrong, assets.Straight, p, Rotation.R0);
        // This Start stands in the right cell for connector 1 but keeps R0 instead of R2, so it
        // faces away.
        Place(wrong, assets.Start, p + x * 2, Rotation.R0);
        Assert.False(lone.GetConnector(1).IsConnected);
        Assert.Empty(lone.GetConnector(1).GetCounterConnectorPartTransforms(assets.Floor)); // no placement fits
    }

    /// <summary>
    /// The cast throws if the connector at that index is not a RunConnector.
    /// </summary>
    static RunConnector Run(LogicPart part, int index) => (RunConnector)part.GetConnector(index);

    [Fact]
    public void RunSpeedsFlowThroughStraightsAndDecideWhichStartsCanSpawn()
    {
        var assets = NewAssets();
        var grid = new LogicGrid(new Vector3Int(20, 3, 3), assets.Unlimited);
        var a = Place(grid, assets.Start, new Vector3Int(1, 1, 1), Rotation.R0);
        Assert.False(a.CanSpawnBall);

        // One straight takes 0.05 off the Start's 0.3, giving 0.25 at its far connector.
        var s1 = Place(grid, assets.Straight, new Vector3Int(2, 1, 1), Rotation.R0);
        Assert.False(a.CanSpawnBall);
        Assert.Equal(0.25, Run(s1, 1).OutputSpeed, 4);

        var s2 = Place(grid, assets.Straight, new Vector3Int(4, 1, 1), Rotation.R0);
        var b = Place(grid, assets.Start, new Vector3Int(6, 1, 1), Rotation.R2);
        // With a Start at each end the run is closed, and both Starts can spawn; the straight
        // never can.
        Assert.True(a.CanSpawnBall);
        Assert.True(b.CanSpawnBall);
        Assert.False(s1.CanSpawnBall);
        // Actual speeds forward: 0.3 out of each Start, 0.05 less per straight.
        Assert.Equal(0.2, Run(b, 0).InputSpeed, 4);
        Assert.Equal(0.2, Run(a, 0).InputSpeed, 4);
        // Required speeds backward: a Start needs nothing, each straight adds 0.05.
        Assert.Equal(0.1, Run(a, 0).MinOutputSpeed, 4);
        Assert.Equal(0.05, Run(s1, 1).MinOutputSpeed, 4);
        Assert.Equal(0.1, Run(b, 0).MinOutputSpeed, 4);

        Assert.True(grid.TryRemovePart(b));
        // With b gone the run ends open: a's required output becomes 1, and nothing flows back, so
        // its input is 0.
        Assert.False(a.CanSpawnBall);
        Assert.Equal(1, Run(a, 0).MinOutputSpeed, 4);
        Assert.Equal(0, Run(a, 0).InputSpeed, 4);

        // Seven straights eat more than a Start's 0.3: clamped at 0, neither end can spawn.
        var longRun = new LogicGrid(new Vector3Int(20, 3, 3), assets.Unlimited);
        var first = Place(longRun, assets.Start, new Vector3Int(0, 1, 1), Rotation.R0);
        // Straights start at x = 1, 3, …, 13, each taking two cells, so the closing Start fits at
        // 15.
        var straights = Enumerable.Range(0, 7).Select(i => Place(longRun, assets.Straight, new Vector3Int(1 + 2 * i, 1, 1), Rotation.R0)).ToList();
        var last = Place(longRun, assets.Start, new Vector3Int(15, 1, 1), Rotation.R2);
        Assert.Equal(0, Run(last, 0).InputSpeed, 4);
        Assert.Equal(0, Run(straights[6], 1).OutputSpeed, 4);
        // Worked: 7 × 0.05 = 0.35 is required, above the 0.3 a Start gives, and forward flow 0.3 −
        // 0.35 is clamped to 0.
        Assert.Equal(0.35, Run(first, 0).MinOutputSpeed, 4);
        Assert.False(first.CanSpawnBall);
        Assert.False(last.CanSpawnBall);
        // From an open end the requirement is clamped at 1, not 1.05.
        Assert.True(longRun.TryRemovePart(last));
        Assert.Equal(1, Run(straights[0], 0).MinInputSpeed, 4);
    }

    /// <summary>
    /// Only active objects count, so balls that have been deactivated or destroyed drop out.
    /// </summary>
    static List<Ball> Balls() => Engine.SceneObjects().Where(g => g.activeInHierarchy)
        .Select(g => g.GetComponent<Ball>()).Where(b => b != null).ToList();

    /// <summary>
    /// Single throws unless exactly one grid object sits at the cell; the spawner is found among
    /// its children.
    /// </summary>
    static BallSpawner SpawnerAt(Vector3Int cell) => Engine.SceneObjects()
        .Select(g => g.GetComponent<GridObjectController>())
        .Single(c => c != null && c.LogicPart.Position == cell).GetComponentInChildren<BallSpawner>();

    [Fact]
    public void BallsAreCappedAtThreeLaunchedForwardAndClearedOnLeavingPlay()
    {
        var player = new Player();
        // Floor; Start, Straight, Start (turned back) on it.
        foreach (var command in new[] { "choose PartSelectDropdown 1", "click 0.8 0.8", "choose PartSelectDropdown 3", "click 0.8 0.8",
            "choose PartSelectDropdown 2", "click 3.2 0.8", "choose PartSelectDropdown 3", "key r", "key r", "click 5.6 0.8", "frames 30", "key 4" })
            player.Execute(command);
        var spawnerA = SpawnerAt(new Vector3Int(0, 1, 0));
        var spawnerB = SpawnerAt(new Vector3Int(3, 1, 0));

        var seen = new List<Ball>();
        for (int i = 0; i < 4; i++)
        {
            player.Execute("click 0.8 0.8");
            var balls = Balls();
            // Launch counts 1, 2, 3, 4 must leave 1, 2, 3, 3 balls.
            Assert.True(balls.Count == System.Math.Min(i + 1, 3), $"{balls.Count} balls, {i + 1} launches");
            seen.AddRange(balls.Except(seen));
        }
        Assert.Equal(4, seen.Count);
        // Unity's == reports a destroyed object as null, so the first ball was destroyed when the
        // fourth appeared.
        Assert.True(seen[0] == null); // oldest out first
        Assert.All(Balls(), ball => AssertVector(spawnerA.transform.forward * 2, ball.GetComponent<Rigidbody>().velocity));
        // Spawner A faces +x, and balls leave at speed 2 along its forward.
        AssertVector(new Vector3(2, 0, 0), seen[3].GetComponent<Rigidbody>().velocity);

        player.Execute("click 5.6 0.8");
        // The cap of three covers every spawner: B's ball replaces another rather than making
        // four, and it leaves along -x because B is turned back.
        Assert.Equal(3, Balls().Count);
        var fromB = Balls().Except(seen).Single();
        AssertVector(spawnerB.transform.forward * 2, fromB.GetComponent<Rigidbody>().velocity);
        AssertVector(new Vector3(-2, 0, 0), fromB.GetComponent<Rigidbody>().velocity);

        player.Execute("key 1");
        // A frame passes before counting, since Unity carries out Destroy at the end of a frame.
        player.Execute("frames 1");
        Assert.Empty(Balls());

        // A ball prefab stored elsewhere still leaves from the launcher.
        var prefab = new GameObject("BallPrefab");
        prefab.AddComponent<Rigidbody>();
        // Set replaces the spawner's ballPrefab with a bare prefab, and the spawned ball must
        // still start at the spawner's position.
        spawnerA.Set("ballPrefab", prefab.AddComponent<Ball>());
        AssertVector(spawnerA.transform.position, spawnerA.SpawnBall(2).transform.position);
    }

    /// <summary>
    /// Vectors count as equal within a distance of 1e-3.
    /// </summary>
    static void AssertVector(Vector3 expected, Vector3 actual) =>
        Assert.True(Vector3.Distance(expected, actual) < 1e-3f, $"{expected} != {actual}");

    [Fact]
    public void GeneratorValuesKeepTheSeedOnlyWhenUsedAndTheRunLengthsInsideTheirBounds()
    {
        var values = new GeneratorValues();
        var seeds = new List<int>();
        values.SeedChanged += (_, s) => seeds.Add(s);
        // With UseSeed off, setting the seed raises no event, and each read gives a new value.
        values.Seed = 42;
        Assert.Empty(seeds);
        Assert.NotEqual(values.Seed, values.Seed);
        values.UseSeed = true;
        // Turning UseSeed on does not bring back the 42 set earlier; only the next assignment
        // raises SeedChanged and then stays fixed.
        Assert.NotEqual(42, values.Seed);
        values.Seed = 42;
        Assert.Equal(new[] { 42 }, seeds);
        Assert.Equal(42, values.Seed);
        Assert.Equal(42, values.Seed);

        var ranges = new List<GeneratorValues.RunLengthEventArgs>();
        values.RunLengthValuesChanged += (_, e) => ranges.Add(e);
        // Compares the live properties with the last RunLengthValuesChanged arguments, so every
        // change must also have raised an event.
        void AssertRange(int minPossible, int min, int max, int maxPossible)
        {
            var e = ranges.Last();
            Assert.Equal((minPossible, min, max, maxPossible), (values.MinPossibleRunLength, values.MinRunLength, values.MaxRunLength, values.MaxPossibleRunLength));
            Assert.Equal((minPossible, min, max, maxPossible), (e.minPossibleRunLength, e.minRunLength, e.maxRunLength, e.maxPossibleRunLength));
        }
        values.SetPossibleRunLength(Count.FromInt(1));
        // A count of 1 drops the lowest possible length to 1; larger counts keep it at 2.
        AssertRange(1, 1, 1, 1);
        values.SetPossibleRunLength(Count.FromInt(500));
        // 500 and Infinity both cap the upper bound at 200, while 5 caps it at 5, and the chosen
        // min and max follow the new bounds.
        AssertRange(2, 2, 200, 200);
        values.SetPossibleRunLength(Count.FromInt(5));
        AssertRange(2, 2, 5, 5);
        values.SetPossibleRunLength(Count.Infinity);
        AssertRange(2, 2, 200, 200);

        int events = ranges.Count;
        // Values outside 2..200 are ignored and raise no event.
        values.MinRunLength = 1;
        values.MaxRunLength = 201;
        Assert.Equal(events, ranges.Count);
        values.MinRunLength = 50;
        values.MaxRunLength = 60;
        AssertRange(2, 50, 60, 200);
        // A min above the max or a max below the min is also ignored, leaving 50..60.
        values.MinRunLength = 61;
        values.MaxRunLength = 49;
        Assert.Equal((50, 60), (values.MinRunLength, values.MaxRunLength));
        // Min and max may be equal.
        values.MinRunLength = 60;
        values.MaxRunLength = 60;
        AssertRange(2, 60, 60, 200);
        // A smaller set brings a chosen minimum above its maximum down inside the range.
        values.SetPossibleRunLength(Count.FromInt(40));
        AssertRange(2, 40, 40, 40);
    }

    /// <summary>
    /// GameObject.Find returns null when no object has that name, so these helpers fail if the
    /// camera objects are missing.
    /// </summary>
    static float Pitch() => GameObject.Find("CameraTarget").transform.eulerAngles.x;

    static Vector3 Offset() => GameObject.Find("VirtualCamera").GetComponent<CinemachineTransposer>().m_FollowOffset;

    [Fact]
    public void CameraPitchAndZoomStayWithinTheirLimits()
    {
        var player = new Player();
        // Alt-dragging tilts the camera target; a drag of -100 stops at the 80° limit, and +100 at
        // 10°.
        player.Execute("drag leftAlt 0 0 0 -100");
        Assert.Equal(80, Pitch(), 2);
        player.Execute("drag leftAlt 0 0 0 100");
        Assert.Equal(10, Pitch(), 2);
        // Holding the down arrow for 120 frames must not push the pitch below 10°.
        player.Execute("press downArrow");
        player.Execute("frames 120");
        player.Execute("release downArrow");
        Assert.Equal(10, Pitch(), 2);

        var direction = new Vector3(0, 1, -1).normalized;
        // Each ctrl-drag zooms over 300 frames, and every frame the offset stays between 10 and 50
        // long, along (0,1,-1); it settles at 50 after the -1000 drag and at 10 after the +1000
        // drag.
        foreach (var (drag, limit) in new[] { ("drag leftCtrl 0 0 0 -1000", 50f), ("drag leftCtrl 0 0 0 1000", 10f) })
        {
            player.Execute(drag);
            for (int i = 0; i < 300; i++)
            {
                player.Execute("frames 1");
                float length = Offset().magnitude;
                Assert.True(length <= 50.001f && length >= 9.999f, $"offset {length} after {drag}");
                AssertVector(direction, Offset().normalized);
            }
            Assert.Equal(limit, Offset().magnitude, 2);
        }
    }
}
