using UnityEngine;

public static class RotationalSymmetryMethods
{
    /// <summary>
    /// Symmetry에 따른 Basic Rotation 반환
    /// </summary>
    public static Rotation GetBasicRotation(this RotationalSymmetry symmetry, Rotation rotation)
    {
        // This folds a rotation onto the distinct ones. With two unique rotations, index 3 folds
        // to 1.
        return RotationMethods.GetRotation((int)rotation % symmetry.UniqueRotations());
    }

    /// <summary>
    /// Symmetry에 따른 Rotation 목록 반환
    /// </summary>
    public static Rotation[] GetRotations(this RotationalSymmetry symmetry)
    {
        switch(symmetry)
        {
            // The array length is the number of distinct orientations: four with no symmetry, two
            // for half-turn symmetry, one for quarter-turn.
            case RotationalSymmetry.C1: return new Rotation[] { Rotation.R0, Rotation.R1, Rotation.R2, Rotation.R3 };
            case RotationalSymmetry.C2: return new Rotation[] { Rotation.R0, Rotation.R1 };
            default:
            case RotationalSymmetry.C4: return new Rotation[] { Rotation.R0 };
        }
    }

    /// <summary>
    /// Symmetry에 따른 고유한 회전 개수 반환
    /// </summary>
    public static int UniqueRotations(this RotationalSymmetry symmetry)
    {
        return (int)RotationalSymmetry.C4 / (int)symmetry;
    }

    /// <summary>
    /// 그리드 정보에 따른 Symmetry 반환
    /// </summary>
    public static RotationalSymmetry GetRotationalSymmetry<T>(T[,,] grid)
    {
        // 그리드 사이즈 저장
        Vector3Int size = new Vector3Int(
            grid.GetLength(0),
            grid.GetLength(1),
            grid.GetLength(2));

        // 그리드로 이루어진 Bounds 생성
        T origin, target1, target2, target3;
        Vector3Int r1, r2;
        var bounds = new BoundsInt(Vector3Int.zero, size);
        // Every cell must equal its half-turn partner, and the first mismatch means no symmetry.
        // Equals is called on the cell, so null cells in a reference-type grid throw.
        foreach(var item in bounds.allPositionsWithin)
        {
            origin = grid[item.x, item.y, item.z];

            r2 = Rotation.R2.RotatePosition(bounds, item);
            target1 = grid[r2.x, r2.y, r2.z];

            // 180도 회전한 값과 일치 하지 않으면 C1 심메트리 반환
            if (origin.Equals(target1) == false)
                return RotationalSymmetry.C1;
        }

        // 그리드의 x, z 사이즈가 다르면
        if (size.x != size.z)
            return RotationalSymmetry.C2; // C2 심메트리 반환

        // This is reached only for half-turn symmetric grids. A quarter turn swaps X and Z, so a
        // non-square footprint has already stopped at C2. Here both quarter turns must match.
        foreach (var item in bounds.allPositionsWithin)
        {
            origin = grid[item.x, item.y, item.z];

            r1 = Rotation.R1.RotatePosition(bounds, item);
            target2 = grid[r1.x, r1.y, r1.z];

            r2 = Rotation.R3.RotatePosition(bounds, item);
            target3 = grid[r2.x, r2.y, r2.z];

            // 90도 회전한 값과 일치하지 않으면 C2 심메트리 반환
            if (origin.Equals(target2) == false ||
                origin.Equals(target3) == false ||
                target2.Equals(target3) == false)
                return RotationalSymmetry.C2;
        }
                
        return RotationalSymmetry.C4;
    }
}
