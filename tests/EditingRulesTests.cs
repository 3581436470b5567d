using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using AltaVex;
using AltaVex.Color;
using AltaVex.Commands;
using AltaVex.GameStates;
using AltaVex.Logic;
using AltaVex.Parts;
using AltaVex.PartsSets;
using AltaVex.Utility;
using UnityEngine;
using Xunit;
using GameAssets = AltaVex.Player.Assets;
using GamePlayer = AltaVex.Player.Player;
using V3 = UnityEngine.Vector3Int;
using static Rotation;
using static RotationalSymmetry;

[Collection("Engine")]
public class EditingRulesTests
{
    static GameAssets Parts() { Engine.Clear(); return new GameAssets(); }

    static V3 P(int x, int y, int z) => new V3(x, y, z);

    // 8x3x8, one floor in stock.
    static LogicGrid Grid(GameAssets a) => new LogicGrid(P(8, 3, 8), new PartsSet("One floor", new List<PartsSetItem> {
        new PartsSetItem(a.Floor, Count.FromInt(1)), new PartsSetItem(a.Straight, Count.Infinity), new PartsSetItem(a.Start, Count.Infinity) }));

    [Fact]
    public void PlacementNeedsTheRightLayerStockFreeVoxelsAndRoomInTheGrid()
    {
        var a = Parts();
        var grid = Grid(a);
        bool Can(PartSO part, int x, int y, int z, Rotation r = R0) => grid.CanPlace(part, P(x, y, z), r);
        bool Put(out LogicPart placed, PartSO part, int x, int y, int z, Rotation r = R0) =>
            grid.TryPlacePart(out placed, part, P(x, y, z), r);
        // Floors only at y 0, other parts only above.
        Assert.False(Can(a.Floor, 0, 1, 0));
        Assert.False(Can(a.Straight, 0, 0, 0));
        Assert.True(Put(out LogicPart floor, a.Floor, 0, 0, 0));
        // Stock: the second floor is refused on a free place until the first is removed.
        Assert.False(Put(out _, a.Floor, 4, 0, 4));
        Assert.True(grid.TryRemovePart(floor));
        Assert.True(Put(out _, a.Floor, 4, 0, 4));
        // Volume: on the floor is free, sharing cells is not, beside or above is.
        Assert.True(Put(out LogicPart first, a.Straight, 4, 1, 4));
        Assert.False(Can(a.Straight, 5, 1, 4));
        Assert.False(Can(a.Start, 4, 1, 4));
        Assert.True(Can(a.Straight, 6, 1, 4) && Can(a.Straight, 4, 1, 5) && Can(a.Straight, 4, 2, 4));
        // Bounds: sticking out is refused without throwing.
        Assert.False(Can(a.Straight, 7, 1, 0) || Can(a.Straight, -1, 1, 0) || Can(a.Straight, 0, 3, 0));
        // Turned a quarter, the straight is 1x1x2 (last column yes, last row no).
        Assert.Equal(P(1, 1, 2), a.Straight.GetSize(R1));
        Assert.True(Can(a.Straight, 7, 1, 0, R1));
        Assert.False(Can(a.Straight, 0, 1, 7, R1));
        Assert.False(Can(a.Straight, 5, 1, 3, R1));
        Assert.True(Put(out LogicPart turned, a.Straight, 6, 1, 3, R1));
        Assert.Equal(new[] { turned }, grid.GetPart(P(6, 1, 4)));
        // Removing frees that part's cells only.
        Assert.True(grid.TryRemovePart(first));
        Assert.False(grid.TryRemovePart(first));
        Assert.True(Can(a.Straight, 4, 1, 4));
        Assert.False(Can(a.Straight, 5, 1, 4));
    }

    [Fact]
    public void PointerHitsBecomeCellsAndTheLastValidCellIsKeptOnlyNearby()
    {
        var calc = new SmartPositionCalculator();
        V3 At(float x, float y, float z, Vector3 normal, V3 size) => calc.CalculatePosition(new Vector3(x, y, z), normal, size, P(8, 3, 8));
        V3 one = P(1, 1, 1), straight = P(2, 1, 1);
        // On a top face the part is centred on the hit.
        Assert.Equal(P(2, 1, 2), At(3.3f, 1, 2.7f, Vector3.up, straight));
        // A side face puts the part beside it, a bottom face under it.
        Assert.Equal(P(3, 1, 2), At(3, 1.5f, 2.5f, Vector3.right, straight));
        Assert.Equal(P(2, 1, 1), At(2.5f, 1.5f, 2, Vector3.back, one));
        Assert.Equal(P(2, 1, 2), At(2.7f, 2, 2.7f, Vector3.down, one));
        // Near the borders and above the top the part is pushed back inside.
        Assert.Equal(P(0, 0, 0), At(0.2f, 0, 0.1f, Vector3.up, straight));
        Assert.Equal(P(7, 0, 6), At(7.9f, 0, 7.9f, Vector3.up, P(1, 1, 2)));
        Assert.Equal(P(3, 2, 3), At(3.7f, 5, 3.7f, Vector3.up, one));

        // BuilderManager: a straight hovering by a one-cell part at (4, 1, 2).
        var a = Parts();
        var grid = new LogicGrid(P(10, 3, 10), a.Unlimited);
        Assert.True(grid.TryPlacePart(out _, a.Start, P(4, 1, 2), R0));
        var selection = new SelectionManager(new GameStateManager(GameState.Placing));
        var builder = new BuilderManager(selection, calc);
        selection.SelectedGrid = new GridModel { LogicGrid = grid };
        selection.Part = a.Straight;
        void Hover(float x, float z) => builder.SetPointerValues(new Vector3(x, 1, z), Vector3.up);
        Hover(3.3f, 2.7f);
        Assert.Equal((true, P(2, 1, 2)), (builder.CanPlace, builder.LastCellPosition));
        // Blocked (3, 1, 2) is half the straight's length away: the last cell is kept.
        Hover(4.3f, 2.7f);
        Assert.Equal((true, P(2, 1, 2)), (builder.CanPlace, builder.LastCellPosition));
        Hover(5.3f, 2.7f);
        Assert.False(builder.CanPlace);
        // Two cells back from (5, 1, 2) is too far as well.
        Hover(6.3f, 2.7f);
        Hover(4.3f, 2.7f);
        Assert.Equal((false, P(5, 1, 2)), (builder.CanPlace, builder.LastCellPosition));
        // Leaving the grid forgets the last cell.
        Hover(3.3f, 2.7f);
        builder.PositionOutsideGrid();
        Hover(4.3f, 2.7f);
        Assert.False(builder.CanPlace);
        // One cell along z is more than half the straight's width.
        Assert.True(grid.TryPlacePart(out _, a.Start, P(3, 1, 4), R0));
        Hover(3.3f, 3.7f);
        Assert.Equal((true, P(2, 1, 3)), (builder.CanPlace, builder.LastCellPosition));
        Hover(3.3f, 4.7f);
        Assert.False(builder.CanPlace);
    }

    [Fact]
    public void RotationsDirectionsAndSymmetriesWrapAndRoundTrip()
    {
        Assert.Equal(R3, RotationMethods.GetRotation(-1));
        Assert.Equal(R3, RotationMethods.GetRotation(7));
        Assert.Equal(R1, R3.AddRotation(R2));
        var all = new[] { R0, R1, R2, R3 };
        var bounds = new BoundsInt(V3.zero, P(3, 2, 2));
        var area = new BoundsInt(P(1, 0, 0), P(2, 1, 1));
        foreach (var r in all)
        {
            Assert.Equal(R0, r.AddRotation(r.GetInverseRotation()));
            // A turned area holds the turned cells and turns back to the area.
            var turned = r.RotateArea(bounds, area);
            Assert.Equal(r.RotatedSize(area.size), turned.size);
            foreach (V3 cell in area.allPositionsWithin)
                Assert.True(turned.Contains(r.RotatePosition(bounds, cell)));
            Assert.Equal(area, r.UnrotateArea(new BoundsInt(V3.zero, r.RotatedSize(bounds.size)), turned));
        }

        Assert.Equal(Dir.South, Dir.East.RotateTimes(5));
        foreach (var d in new[] { Dir.East, Dir.South, Dir.West, Dir.North })
            for (int k = 0; k < 4; k++)
            {
                // A direction's vector turned k times is the vector of the direction turned k times.
                Assert.Equal(d.RotateTimes(k).WorldCoordinates(), d.WorldCoordinates().GetRotatedPosition(k));
                Assert.Equal(k, d.GetRotationDifference(d.RotateTimes(k)));
            }
        Assert.Equal(P(-1, 2, 0), P(1, 2, 0).GetRotatedPosition(Dir.East, Dir.West));

        Assert.Equal(R1, C2.GetBasicRotation(R3));
        foreach (var (s, unique) in new[] { (C4, 1), (C2, 2), (C1, 4) })
        {
            Assert.Equal(unique, s.UniqueRotations());
            Assert.Equal(all.Take(unique), s.GetRotations());
            foreach (var r in all) Assert.Contains(s.GetBasicRotation(r), s.GetRotations());
        }
        // Grids indexed x, y, z.
        RotationalSymmetry Of(int[,,] g) => RotationalSymmetryMethods.GetRotationalSymmetry(g);
        Assert.Equal(C4, Of(new[,,] { { { 1, 1 } }, { { 1, 1 } } }));
        Assert.Equal(C2, Of(new[,,] { { { 1, 0 } }, { { 0, 1 } } }));
        Assert.Equal(C1, Of(new[,,] { { { 1, 1 } }, { { 1, 0 } } }));
    }

    [Fact]
    public void UndoAndRedoChainsFollowTheRebuiltPartThroughSharedContainers()
    {
        var a = new GamePlayer().Assets;
        var invoker = CommandInvoker.Instance;
        var grid = Grid(a);
        var model = new GridModel { LogicGrid = grid };
        LogicPart Only() => Assert.Single(grid.Parts);
        // The parts on the grid after the steps.
        string After(params System.Action[] steps)
        {
            foreach (var step in steps) step();
            return string.Join(",", grid.Parts.Select(p => $"{p.Part.name}{p.Position}{p.Color.name}").OrderBy(s => s));
        }
        System.Action undo = invoker.Undo, redo = invoker.Redo;
        System.Action Paint(ColorSO colour) => () => invoker.Execute(new ChangeColorCommand(Only(), colour));
        string red = "Straight(2, 1, 2)Red", blue = "Straight(2, 1, 2)Blue", green = "Straight(2, 1, 2)Green";

        Assert.Equal(red, After(() => model.Place(a.Straight, P(2, 1, 2), R0, a.Red)));
        Assert.Equal("", After(() => model.Remove(Only())));
        Assert.Equal(red, After(undo));
        // Made after the undo, the recolour acts on the part the undo rebuilt.
        Assert.Equal(blue, After(Paint(a.Blue)));
        Assert.Equal(red, After(undo));
        Assert.Equal("", After(undo));
        Assert.Equal(red, After(redo));
        Assert.Equal(blue, After(redo));
        // The recolour dropped the removal from the redo stack.
        Assert.Equal(blue, After(redo));
        // Remove, undo, redo, undo: the rebuilt part keeps its colour and takes the next recolour.
        Assert.Equal("", After(() => model.Remove(Only()), undo, redo));
        Assert.Equal(blue, After(undo));
        Assert.Equal(green, After(Paint(a.Green)));
        Assert.Equal("", After(undo, undo, undo));
        Assert.Equal(green, After(redo, redo, redo));
        // A new command after an undo drops the green from redo.
        Assert.Equal(red, After(undo, Paint(a.Red), redo));
        // Undoing a removal takes the only floor from the stock again.
        Assert.Equal("Floor(0, 0, 0)Green," + red, After(() => model.Place(a.Floor, P(0, 0, 0), R0, null),
            () => model.Remove(grid.Parts.Single(p => p.Part == a.Floor)), undo));
        Assert.False(grid.CanPlace(a.Floor, P(4, 0, 4), R0));
    }

    [Fact]
    public void ColourIsRememberedPerPaletteAndMustBelongToIt()
    {
        var a = Parts();
        var values = new ValuesManager();
        ColorSO On(PartSO part) { values.Part = part; return values.Color; }
        Assert.Null(On(a.Straight));
        Assert.Equal(a.Basic, values.ColorPalette);
        values.Color = a.Blue;
        Assert.Null(On(a.Floor));
        values.Color = a.Red; // not in Ground
        Assert.Null(values.Color);
        values.Color = a.Green;
        Assert.Equal((a.Blue, a.Green, a.Blue), (On(a.Straight), On(a.Floor), On(a.Start)));
        // Null is allowed and remembered too.
        values.Color = null;
        Assert.Null(values.Color);
        Assert.Equal(a.Green, On(a.Floor));
        Assert.Null(On(a.Straight));
    }

    [Fact]
    public void SelectedPartValuesApplyOnlyWhileSelectingAndRecolourIsUndoable()
    {
        var a = new GamePlayer().Assets;
        var states = new GameStateManager(GameState.Placing);
        var grid = new LogicGrid(P(8, 3, 8), a.Unlimited);
        var selection = new SelectionManager(states) { SelectedGrid = new GridModel { LogicGrid = grid } };
        selection.Part = a.Floor;
        selection.Rotation = R1;
        selection.Color = a.Green;
        Assert.True(grid.TryPlacePart(out LogicPart start, a.Start, P(5, 1, 5), R2, a.Blue));
        selection.SelectedPart = start;
        (PartSO, Rotation, ColorSO, ColorPaletteSO) Seen() => (selection.Part, selection.Rotation, selection.Color, selection.ColorPalette);
        var placing = (a.Floor, R1, a.Green, a.Ground);
        Assert.Equal(placing, Seen());
        states.CurrentState = GameState.Selecting;
        Assert.Equal((a.Start, R2, a.Blue, a.Basic), Seen());
        // Its rotation and part are not changed from here.
        selection.Rotation = R3;
        selection.Part = a.Straight;
        Assert.Equal((a.Start, R2), (selection.Part, selection.Rotation));
        // Its colour is, by an undoable command.
        selection.Color = a.Red;
        Assert.Equal(a.Red, start.Color);
        CommandInvoker.Instance.Undo();
        Assert.Equal((a.Blue, a.Blue), (start.Color, selection.Color));
        CommandInvoker.Instance.Redo();
        Assert.Equal(a.Red, start.Color);
        // Selecting without a selected part shows the placement values, untouched.
        selection.SelectedPart = null;
        Assert.Equal(placing, Seen());
        selection.SelectedPart = start;
        states.CurrentState = GameState.Placing;
        selection.Color = a.Blue;
        Assert.Equal((a.Red, a.Blue), (start.Color, selection.Color));
    }

    [Fact]
    public void SizeSetterClampsOrWrapsAndRestoresTextThatIsNoNumber()
    {
        var player = new GamePlayer();
        var setter = GameObject.Find("SizeX").GetComponent<SetterUI>();
        var field = GameObject.Find("SizeXField").GetComponent<TMPro.TMP_InputField>();
        (int, string) Set(int v) { setter.Value = v; return (setter.Value, field.text); }
        (int, string) Do(string command) { player.Execute(command); return (setter.Value, field.text); }
        // Clamped to 4..56.
        Assert.Equal((56, "56"), Set(57));
        Assert.Equal((56, "56"), Do("ui SizeXPlus"));
        Assert.Equal((4, "4"), Set(int.MinValue));
        Assert.Equal((56, "56"), Set(int.MaxValue));
        // An inverted range is ignored.
        setter.SetRange(30, 10);
        Assert.Equal((4, "4"), Set(3));
        // Typed numbers are taken and clamped; other text restores the shown value.
        Assert.Equal((20, "20"), Do("type SizeXField 20"));
        Assert.Equal((20, "20"), Do("type SizeXField abc"));
        Assert.Equal((20, "20"), Do("type SizeXField 99999999999"));
        Assert.Equal((56, "56"), Do("type SizeXField 70"));

        // With overflow (the scene designer's switch) the value wraps around 4..56.
        typeof(SetterUI).GetField("overflow", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(setter, true);
        Assert.Equal((4, "4"), Set(57));
        Assert.Equal((56, "56"), Set(3));
        Assert.Equal((4, "4"), Do("ui SizeXPlus"));
        Assert.Equal((56, "56"), Do("ui SizeXMinus"));
        Assert.Equal((6, "6"), Set(4 + 53 * 3 + 2));
        Assert.Equal((20, "20"), Set(int.MaxValue)); // (2^31 - 1 - 4) mod 53 = 16
    }
}
