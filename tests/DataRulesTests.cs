/*
 * Checks the AltaVex.Utility value types against worked numbers. A 3D grid is written through
 * JsonUtility, and the same text is read back with System.Text.Json to find single cells. A Count
 * is either a non-negative integer or infinity, and a Counter is bounded by such a Count. A float
 * Range is built either from its two ends in any order or from a start and a size.
 */
using System.Text.Json;
using AltaVex.Utility;
using UnityEngine;
using Xunit;
using Range = AltaVex.Utility.Range;

public class DataRulesTests
{
    [Fact]
    public void SerializableGridFlattensXFastestAndRebuildsFromJson()
    {
        var source = new int[4, 2, 3];
        // Each cell holds 100x + 10y + z, so its value spells its own coordinates: cell (1,1,2)
        // holds 112, the value the flat-index check below expects.
        foreach (var p in new BoundsInt(Vector3Int.zero, new Vector3Int(4, 2, 3)).allPositionsWithin) source[p.x, p.y, p.z] = 100 * p.x + 10 * p.y + p.z;

        string json = JsonUtility.ToJson(new SerializableGrid<int>(source));
        // Cell (1,1,2) is element 1 + 1*4 + 2*4*2 = 21 of the flat array.
        Assert.Equal(112, JsonDocument.Parse(json).RootElement.GetProperty("array")[21].GetInt32());
        // Reading the JSON back must restore both the 4×2×3 size and every cell, so the flat array
        // alone is enough to rebuild the grid.
        var copy = JsonUtility.FromJson<SerializableGrid<int>>(json);
        Assert.Equal(new Vector3Int(4, 2, 3), copy.Size);
        Assert.Equal(source, copy.Grid);
    }

    [Fact]
    public void CountIsAbsorbedByInfinityAndNeverNegative()
    {
        Assert.True((Count.Infinity + Count.FromInt(3)).IsInfinite);
        Assert.True((Count.FromInt(3) + Count.Infinity).IsInfinite);
        Assert.Equal(int.MaxValue, Count.Infinity.Value);
        Assert.Equal(5, (Count.FromInt(2) + Count.FromInt(3)).Value);
        Assert.Equal(0, Count.FromInt(-4).Value);
        Assert.Equal(0, (Count.FromInt(int.MaxValue) + Count.FromInt(1)).Value); // the sum wraps negative
        Assert.Equal("Infinite 7", $"{Count.Infinity} {Count.FromInt(7)}");
    }

    [Fact]
    public void CounterStopsAtZeroAndItsMaximumAndFollowsANewMaximum()
    {
        // A new Counter starts at 0: the first Decrement fails, and two Increments reach the
        // maximum of 2 with none remaining.
        var counter = new Counter(Count.FromInt(2));
        Assert.False(counter.Decrement());
        Assert.True(counter.Increment() && counter.Increment());
        Assert.True(counter.IsMax);
        Assert.False(counter.Increment());
        Assert.Equal((2, 0), (counter.CurrentValue, counter.RemainingCount.Value));

        counter.MaxValue = Count.FromInt(1); // lowering clamps the current value
        Assert.Equal(1, counter.CurrentValue);
        Assert.True(counter.IsMax);
        // Raising the maximum leaves the current value at 1, so 4 − 1 = 3 remain.
        counter.MaxValue = Count.FromInt(4);
        Assert.Equal(3, counter.RemainingCount.Value);
        // With an infinite maximum, Increment keeps succeeding, IsMax stays false and the
        // remaining count is itself infinite.
        counter.MaxValue = Count.Infinity;
        Assert.True(counter.Increment());
        Assert.False(counter.IsMax);
        Assert.True(counter.RemainingCount.IsInfinite);
    }

    [Fact]
    public void RangeOrdersItsEndsContainsThemAndIntersects()
    {
        Range range = Range.FromValues(5, 2);
        Assert.Equal((2f, 3f, 5f), (range.Min, range.Size, range.Max));
        Assert.True(range.Contains(2) && range.Contains(5));
        Assert.False(range.Contains(1.9f) || range.Contains(5.1f));
        // new Range takes a start and a size: (3, 2) spans 3 to 5 and lies inside 2 to 5, while
        // (4, 2) spans 4 to 6 and overruns the end at 5.
        Assert.True(range.Contains(new Range(3, 2)));
        Assert.False(range.Contains(new Range(4, 2)));
        // 2 to 5 meets 3 to 8 on 3 to 5, that is start 3 and size 2, whichever range is passed
        // first.
        Assert.Equal(new Range(3, 2), Range.Intersect(range, Range.FromValues(3, 8)));
        Assert.Equal(new Range(3, 2), Range.Intersect(Range.FromValues(3, 8), range));
        Assert.Equal(new Range(3, 1), Range.Intersect(range, new Range(3, 1))); // one inside the other
        Assert.Equal(new Range(3, 1), Range.Intersect(new Range(3, 1), range));
        Assert.Equal(new Range(7, 0), Range.Intersect(range, new Range(7, 1))); // disjoint: empty at the later start
    }
}
