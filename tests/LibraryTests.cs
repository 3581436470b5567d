/*
 * Tests the older run generator, voxel models and their cell volumes, the older world-position
 * grid, run-interval end states, JSON save and load, and the parts manager's shipped sets. Parts
 * and piece sets are built in code by writing named fields through Set, so each test depends on
 * those field names. The generator test turns the stack of generated items into build order, then
 * checks chaining, bounds, overlap, support and that the same seed gives the same result.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AltaVex.Connectors;
using AltaVex.Logic;
using AltaVex.Parts;
using AltaVex.PartsSets;
using AltaVex.Run;
using AltaVex.Space;
using AltaVex.Utility;
using AltaVex.Voxels;
using UnityEngine;
using Xunit;
using AltaVex.Player;
using GamePlayer = AltaVex.Player.Player;

// The engine's Random and log are one for the process, so these run apart from other tests.
[Collection("Engine")]
public class LibraryTests
{
    // Every old part takes its input at (0,0,0) facing East, flows along +x and is 2 cells wide in z.
    // The terminal is 2x2, the only footprint the start ranges of PlaceStartingTerminal keep in the
    // space for every direction. A part off the floor rests on BuildingBlock2x2 columns if 2x2,
    // else on two BuildingBlock1x2 columns under its input and output ends: so the straight is 3
    // long (a 1-long one would put both columns in one cell). The switchable curve turns left, or
    // right when switched; the ramp climbs one level. Large counts keep every part available.
    static GardevelPartSOold Old(string name, PieceCategory category, Vector3Int size, Vector3Int output, Dir outputDir) =>
        ScriptableObject.CreateInstance<GardevelPartSOold>().Set("nameString", name).Set("pieceCategory", category)
            .Set("sizeX", size.x).Set("sizeY", size.y).Set("sizeZ", size.z).Set("switchable", category == PieceCategory.Curve)
            .Set("inputDefault", new ConnectorOLD(Vector3Int.zero, Dir.East, ConnectorTypeEnum.input))
            .Set("outputDefault", new ConnectorOLD(output, outputDir, ConnectorTypeEnum.output));

    /// <summary>
    /// Kept in fields so the generator tests can match items by reference with Assert.Same and ==;
    /// the set below allows two terminals, and the test expects them at both ends of the run.
    /// </summary>
    static readonly GardevelPartSOold Terminal = Old("Terminal", PieceCategory.Terminal, new Vector3Int(2, 1, 2), new Vector3Int(1, 0, 1), Dir.East);
    static readonly GardevelPartSOold Block1x2 = Old("BuildingBlock1x2", PieceCategory.BuildingBlock, new Vector3Int(1, 1, 2), new Vector3Int(0, 0, 1), Dir.East);
    static readonly GardevelPartSOold Block2x2 = Old("BuildingBlock2x2", PieceCategory.BuildingBlock, new Vector3Int(2, 1, 2), new Vector3Int(1, 0, 1), Dir.East);
    static readonly PieceSetSO PieceSet = ScriptableObject.CreateInstance<PieceSetSO>().Set("pieces", new[]
    {
        (Terminal, 2),
        (Old("Straight", PieceCategory.Straight, new Vector3Int(3, 1, 2), new Vector3Int(2, 0, 1), Dir.East), 100),
        (Old("Curve", PieceCategory.Curve, new Vector3Int(2, 1, 2), new Vector3Int(0, 0, 1), Dir.North), 100),
        (Old("Ramp", PieceCategory.Slide, new Vector3Int(2, 2, 2), new Vector3Int(1, 1, 1), Dir.East), 100),
        (Block1x2, 1000), (Block2x2, 1000),
    }.Select(p => new PieceSetObject { gardevelPartSO = p.Item1, count = p.Item2 }).ToList());

    // A new PieceSetManager each time: it keeps its counts after a successful Generate.
    static Stack<GeneratedItem> Generate(int side, int seed, int tries) =>
        new RunGenerationSystem(side, 2, side, new PieceSetManager(PieceSet), tries).Generate(seed);

    /// <summary>
    /// Lists the grid cells an item covers, from its part, its input connector and its orientation;
    /// the bounds, overlap and support checks below all work on these cells.
    /// </summary>
    static List<Vector3Int> Cells(GeneratedItem item) => item.gardevelPartSO.GetGridPositionList(item.input, item.orientation);

    [Fact]
    public void L1_OldGeneratorStacksASupportedRunFromTerminalToTerminal()
    {
        // Floor side 16, height 2, seed 7, up to 5 tries; enumerating a Stack yields the last
        // pushed item first, so Reverse gives build order.
        List<GeneratedItem> items = Generate(16, 7, 5).Reverse().ToList(); // bottom of the stack first
        // Run blocks include both terminals, so the chain check below runs from the first terminal
        // to the last; building blocks are left out.
        List<GeneratedItem> run = items.Where(i => i.gardevelPartSO.IsRunBlock()).ToList();
        Assert.Same(Terminal, items[0].gardevelPartSO);
        Assert.Same(Terminal, items[^1].gardevelPartSO);
        Assert.Equal(2, run.Count(i => i.gardevelPartSO == Terminal));
        // Less the two terminals, at least 26 run blocks must be placed, the same figure the 8 by
        // 8 case below depends on.
        Assert.True(run.Count - 2 > 25, $"{run.Count - 2} run blocks");
        for (int i = 1; i < run.Count; i++)
        {
            // Each block must be placed with exactly the input its predecessor offers next,
            // position and direction alike, so any gap or mismatched turn fails here.
            ConnectorOLD next = run[i - 1].NextInput();
            Assert.Equal((next.position, next.direction), (run[i].input.position, run[i].input.direction));
        }

        List<Vector3Int> cells = items.SelectMany(Cells).ToList();
        // Bounds are 16 by 2 by 16, matching the side and height passed to RunGenerationSystem.
        Assert.All(cells, c => Assert.True(c.x >= 0 && c.x < 16 && c.y >= 0 && c.y < 2 && c.z >= 0 && c.z < 16, c.ToString()));
        // No cell is covered twice: a duplicate would make the distinct list shorter than the full
        // one.
        Assert.Equal(cells.Count, cells.Distinct().Count());
        // Each building block stands under the run block pushed after it, and both kinds are used.
        for (int i = 0; i < items.Count; i++)
        {
            if (items[i].gardevelPartSO.IsRunBlock()) continue;
            // Items are in build order, so the first run block from index i on is the one pushed
            // right after this building block.
            List<Vector3Int> carried = Cells(items.Skip(i).First(x => x.gardevelPartSO.IsRunBlock()));
            // Each block cell needs a carried cell with the same x and z and a greater y, e.g.
            // block cell (3,0,5) is satisfied by run cell (3,1,5).
            Assert.All(Cells(items[i]), c => Assert.Contains(carried, r => r.x == c.x && r.z == c.z && r.y > c.y));
        }
        Assert.Contains(items, i => i.gardevelPartSO == Block1x2);
        Assert.Contains(items, i => i.gardevelPartSO == Block2x2);

        // Compares parts by reference plus input and orientation, so a second generation with seed
        // 7 must give the same parts, places and order.
        object Key(GeneratedItem i) => (i.gardevelPartSO, i.input.position, i.input.direction, i.orientation);
        Assert.Equal(items.Select(Key), Generate(16, 7, 5).Reverse().Select(Key));
        // An 8x8 floor cannot hold 26 run blocks: every try fails.
        Assert.Null(Generate(8, 7, 3));

        // Parts at their limit: the terminals still count as placed, and a building block removed
        // at its limit stays out of the run blocks.
        var limited = new PieceSetManager(ScriptableObject.CreateInstance<PieceSetSO>().Set("pieces", new List<PieceSetObject>
            { new PieceSetObject { gardevelPartSO = Terminal, count = 2 }, new PieceSetObject { gardevelPartSO = Block1x2, count = 1 } }));
        // The terminals reach their count of 2 and the single Block1x2 its count of 1 before it is
        // removed.
        foreach (var part in new[] { Terminal, Terminal, Block1x2 }) limited.AddPiece(part);
        limited.RemovePiece(Block1x2);
        // The count covers the two terminals, not the removed building block.
        Assert.Equal(2, limited.GetRunBlocksPlacedCount());
        Assert.Empty(limited.GetAvailableRunBlocks());
    }

    [Fact]
    public void L2_VoxelModelsSwapYAndZAndVolumeDataCutsThemIntoCells()
    {
        // Source axes x 6, y 3, z 4 (z is up): cell x 0..2 full, one voxel of another colour at
        // source (4,2,1), one with RGB but alpha 0 at (5,0,0).
        var indexes = new int[6, 3, 4];
        // Fills source x 0..2 over every y and z with index 1, which becomes the fully set cell 0.
        foreach (var p in new BoundsInt(Vector3Int.zero, new Vector3Int(3, 3, 4)).allPositionsWithin) indexes[p.x, p.y, p.z] = 1;
        indexes[4, 2, 1] = 2;
        indexes[5, 0, 0] = 3;
        var palette = new uint[256];
        palette[1] = 0xFF112233;
        palette[2] = 0x80AABBCC; // lowest byte red, highest alpha
        palette[3] = 0x00FFFFFF;

        var model = new VoxelModel(indexes, palette);
        // Model axes are source x, z, y: source size (6,3,4) becomes (6,4,3), and a quarter turn
        // swaps x and z to (3,4,6).
        Assert.Equal(new Vector3Int(6, 4, 3), model.GetSize(Rotation.R0));
        Assert.Equal(new Vector3Int(3, 4, 6), model.GetSize(Rotation.R1));
        // Model (4,1,2) is source (4,2,1) with y and z swapped, the index 2 voxel; 0x80AABBCC
        // unpacks to red CC, green BB, blue AA, alpha 80.
        Assert.Equal(new Color32(0xCC, 0xBB, 0xAA, 0x80), model.GetValue(new Vector3Int(4, 1, 2), Rotation.R0));
        // (2,3,2) is source (2,2,3) inside the full block; (5,0,0) has alpha 0; (3,0,0) has index
        // 0; (6,0,0) lies past x 5 and still reports empty instead of throwing.
        Assert.Equal(new[] { false, true, true, true },
            new[] { new Vector3Int(2, 3, 2), new Vector3Int(5, 0, 0), new Vector3Int(3, 0, 0), new Vector3Int(6, 0, 0) }.Select(p => model.IsEmpty(p, Rotation.R0)));
        bool[,,] turned = model.GetCell(Vector3Int.zero, Rotation.R2); // a half turn brings the lone voxel into cell 0
        // A half turn maps x to 5 - x and z to 2 - z in the 6 by 3 footprint, so (4,1,2) lands at
        // (1,1,0); the alpha 0 voxel adds nothing.
        Assert.True(turned[1, 1, 0]);
        Assert.Equal(1, turned.Cast<bool>().Count(b => b));
        // After the half turn the full source block, x 0..2, lies in the second cell, so every
        // voxel there is set.
        Assert.All(model.GetCell(Vector3Int.right, Rotation.R2).Cast<bool>(), Assert.True);

        var grid = new VoxelGrid(indexes, palette);
        // VoxelGrid takes the same model coordinates: (4,1,2) gives the same index 2 colour.
        Assert.Equal(model.GetValue(new Vector3Int(4, 1, 2), Rotation.R0), grid[4, 1, 2]);
        Assert.True(grid.IsEmpty(5, 0, 0));
        Assert.False(grid.IsEmpty(0, 0, 0));

        int[,,] Full(int x, int y, int z) { var g = new int[x, y, z]; foreach (var p in new BoundsInt(Vector3Int.zero, new Vector3Int(x, y, z)).allPositionsWithin) g[p.x, p.y, p.z] = 1; return g; }
        // The lone voxel breaks every turn (C1); a full 6 by 3 footprint matches itself only after
        // a half turn (C2); a full 3 by 3 one after any quarter turn (C4).
        Assert.Equal(new[] { RotationalSymmetry.C1, RotationalSymmetry.C2, RotationalSymmetry.C4 },
            new[] { model, new VoxelModel(Full(6, 3, 2), palette), new VoxelModel(Full(3, 3, 2), palette) }.Select(m => m.Symmetry));

        var volume = new VolumeData(model);
        // Cells are 3 voxels in x and z and 4 in y, so the 6 by 4 by 3 model is 2 by 1 by 1 cells,
        // or 1 by 1 by 2 after a quarter turn.
        Assert.Equal(new Vector3Int(2, 1, 1), volume.GetSize(Rotation.R0));
        Assert.Equal(new Vector3Int(1, 1, 2), volume.GetSize(Rotation.R1));
        // A cell holds 3 * 3 * 4 = 36 voxels at one bit each; cell 0 is full, so all 36 low bits
        // are set.
        Assert.Equal((1L << 36) - 1, volume.GetCell(Vector3Int.zero, Rotation.R0).cellBitmap);
        // Cell (1,0,0) holds only the index 2 voxel, at local x 1, y 1, z 2: bit 1 + 6 + 9 = 16;
        // the alpha 0 voxel sets no bit.
        Assert.Equal(1L << (1 + 2 * 3 + 1 * 9), volume.GetCell(Vector3Int.right, Rotation.R0).cellBitmap); // bit x + 3z + 9y
        // After a quarter turn the same voxel falls in cell 0 at local x 2, z 1, y 1: bit 2 + 3 +
        // 9 = 14.
        Assert.Equal(1L << (2 + 1 * 3 + 1 * 9), volume.GetCell(Vector3Int.zero, Rotation.R1).cellBitmap);
        // Combining merges occupancy: bitmaps 1 and 2 give 3.
        Assert.Equal(3L, new VolumeCell(1).Combine(new VolumeCell(2)).cellBitmap);
    }

    [Fact]
    public void L3_OldGridMapsWorldPositionsToFactoryCellsAndReportsChanges()
    {
        // Size 2 by 3 by 4, cells 2 wide horizontally and 0.5 tall, origin (10,0,-4); each cell
        // starts out holding its indices as text, such as "123".
        var grid = new GridOLD<string>(new Vector3Int(2, 3, 4), 2f, 0.5f, new Vector3(10, 0, -4), (g, x, y, z) => $"{x}{y}{z}");
        var changes = new List<(int, int, int)>();
        grid.OnGridObjectChanged += (sender, e) => changes.Add((e.x, e.y, e.z));

        Vector3 corner = grid.GetWorldPosition(1, 2, 3);
        // Corner of cell (1,2,3): x 10 + 1 * 2 = 12, y 0 + 2 * 0.5 = 1, z -4 + 3 * 2 = 2.
        Assert.Equal(new Vector3(12, 1, 2), corner);
        // An offset just under one cell size on each axis stays inside the same cell.
        Assert.Equal("123", grid.GetObject(corner + new Vector3(1.9f, 0.4f, 1.9f)));
        grid.SetObject(corner + new Vector3(0.1f, 0.1f, 0.1f), "new");
        // x 5 lies outside the 2-wide grid: the write is dropped and raises no change event, as
        // the single entry in changes shows.
        grid.SetObject(5, 0, 0, "lost");
        Assert.Equal("new", grid.GetObject(1, 2, 3));
        Assert.Equal(new[] { (1, 2, 3) }, changes);
        // x 9.9 is left of the origin and y 3 is past the top, so both lookups give null.
        Assert.Null(grid.GetObject(new Vector3(9.9f, 0, 0)));
        Assert.Null(grid.GetObject(0, 3, 0));
    }

    static LogicPart Placed(bool isEndPart)
    {
        // A part with no connectors and no run connections; isEndPart is the only difference
        // between the parts built here.
        var connectors = new ConnectorsData().Set("connectorsR0", new ConnectorData[0]);
        var run = new RunConnectionData().Set("runConnectorIndexes", new List<int>()).Set("insideConnections", new List<InsideConnection>());
        var part = ScriptableObject.CreateInstance<PartSO>().Set("isEndPart", isEndPart).Set("connectorsData", connectors).Set("runConnectionData", run);
        return new LogicPart(part, Vector3Int.zero, Rotation.R0, null);
    }

    [Fact]
    public void L4_RunIntervalsAreClosedSemiClosedOrOpenedByTheirEndParts()
    {
        // The three are separate LogicParts, so which object sits at each end, not the part data,
        // decides whether a run's two ends differ.
        LogicPart end = Placed(true), otherEnd = Placed(true), middle = Placed(false);
        string State(RunInterval r) => $"{r.IsClosed} {r.IsSemiClosed} {r.IsOpened} {r.GetOpenedEnds().Count}";
        Assert.Equal("True False False 2", State(new RunInterval(end, otherEnd)));
        Assert.Equal("False False False 2", State(new RunInterval(end, end))); // one end part at both ends
        Assert.Equal("False True False 1", State(new RunInterval(middle, end)));
        Assert.Equal("False False True 0", State(new RunInterval(middle, middle)));
        // For a semi-closed interval the reported opened end is the end part, not the middle part.
        Assert.Equal(new[] { end }, new RunInterval(middle, end).GetOpenedEnds());
    }

    [Fact]
    public void L5_JsonDataServiceRoundTripsAndThrowsOnMissingOrBadFiles()
    {
        var service = new JsonDataService();
        // A fresh GUID in the name keeps the file apart from every other run; the finally block
        // deletes it.
        string path = Path.Combine(Path.GetTempPath(), $"altavex-{Guid.NewGuid()}.json");
        var items = new List<PartsSetItemSerializable>
        {
            new PartsSetItemSerializable { partID = "straight", Count = Count.FromInt(4) },
            new PartsSetItemSerializable { partID = "start", Count = Count.Infinity },
        };
        var sets = new PartsSetCollectionSerializable { partsSets = new List<PartsSetSerializable> { new PartsSetSerializable { partSetName = "Mixed", parts = items } } };
        // Console output is captured so the text printed on a failed load can be checked once the
        // console is restored.
        TextWriter console = Console.Out;
        var log = new StringWriter();
        try
        {
            Assert.True(service.SaveData(path, sets));
            PartsSetSerializable loaded = service.LoadData<PartsSetCollectionSerializable>(path).partsSets.Single();
            Assert.Equal("Mixed", loaded.partSetName);
            Assert.Equal(items.Select(i => (i.partID, i.Count)), loaded.parts.Select(i => (i.partID, i.Count)));

            // Truncated JSON: the load must throw and also print its error.
            File.WriteAllText(path, "{ \"partsSets\": [");
            Console.SetOut(log);
            Assert.Throws<System.Text.Json.JsonException>(() => service.LoadData<PartsSetCollectionSerializable>(path));
        }
        finally
        {
            // Restored and deleted even if an assertion inside fails, so later tests get the real
            // console and no leftover file.
            Console.SetOut(console);
            File.Delete(path);
        }
        Assert.StartsWith("Error: Failed to load data", log.ToString());
        // The file is deleted by now, so this load must throw FileNotFoundException.
        Assert.Throws<FileNotFoundException>(() => service.LoadData<PartsSetCollectionSerializable>(path));
    }

    [Fact]
    public void J20_PartsManagerReadsTheShippedSetsByPartId()
    {
        // Built only so that GameManager.Instance is set up before it is read.
        new GamePlayer();
        PartsManager manager = AltaVex.GameManager.Instance.PartsManager;
        string Show(PartsSet set) => set.PartsSetName + ": " + string.Join(", ", set.PartSetItems.Select(i => $"{i.PartSO.PartID} {i.Count}"));
        Assert.Equal(new[] { "Starter: floor 2, straight 6, start 2", "Unlimited: floor Infinite, straight Infinite, start Infinite" },
            manager.DefaultPartsSets.Select(Show));
        Assert.Equal(new[] { "Small: floor 1, straight 2, start 2" }, manager.CustomPartsSets.Select(Show));
        // The first set in PartsSets lists the same parts as the Small custom set.
        Assert.Equal(manager.PartsSets[0].Parts, manager.CustomPartsSets[0].Parts);
    }
}
