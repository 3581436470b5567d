using UnityEngine;
using Xunit;

public class RotationTests
{
    [Fact]
    public void RotatePositionStaysInsideTheRotatedBoundsAndUnrotatesBack()
    {
        var bounds = new BoundsInt(Vector3Int.zero, new Vector3Int(3, 2, 2));
        foreach (Rotation rotation in new[] { Rotation.R0, Rotation.R1, Rotation.R2, Rotation.R3 })
        {
            var rotatedBounds = new BoundsInt(Vector3Int.zero, rotation.RotatedSize(bounds.size));
            foreach (Vector3Int cell in bounds.allPositionsWithin)
            {
                Vector3Int rotated = rotation.RotatePosition(bounds, cell);
                Assert.True(rotatedBounds.Contains(rotated), $"{rotation}: {cell} went to {rotated}");
                Assert.Equal(cell, rotation.UnrotatePosition(rotatedBounds, rotated));
            }
        }
        // A quarter turn sends the first cell of a 3-long row to the far end of the turned row.
        Assert.Equal(new Vector3Int(0, 0, 2), Rotation.R1.RotatePosition(bounds, Vector3Int.zero));
    }
}
