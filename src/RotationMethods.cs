/*
 * Converts between quarter-turn Rotation values, integer indices and degree angles, and maps grid
 * positions and areas into and out of a rotated bounding box. GetRotation wraps any integer into
 * the defined range and underlies the arithmetic helpers. RotatePosition and UnrotatePosition turn
 * a cell around the bounds origin and then shift it by SizeOffset so it lands back in the
 * non-negative range of the rotated box. RotateArea and UnrotateArea apply the same mapping to an
 * area's min and max corners, using corner rather than cell coordinates.
 */
using System;
using UnityEngine;

public static class RotationMethods
{
    public static Rotation GetRotation(int i)
    {
        // The C# remainder keeps the sign, so -1 % 4 is -1, and the next step turns it into 3.
        int index = i % 4;

        // 음수 index 보정
        index = index < 0
            ? index + 4
            : index;

        // index -> Rotation 변환
        bool defined = Enum.IsDefined(typeof(Rotation), index);
        // Falls back to R0 when the Rotation enum has no member with this number.
        if (defined)
            return (Rotation)index;

        return Rotation.R0;
    }

    public static Rotation AddRotation(this Rotation a, Rotation b)
    {
        return GetRotation((int)a + (int)b);
    }

    public static Rotation NextRotation(this Rotation rotation)
    {
        return GetRotation((int)rotation + 1);
    }

    public static Rotation PreviousRotation(this Rotation rotation)
    {
        return GetRotation((int)rotation - 1);
    }

    public static Rotation GetRotationFromAngle(int angle)
    {
        // Integer division truncates toward zero, so 135 gives 1 and -90 gives -1, which
        // GetRotation wraps to 3.
        return GetRotation(angle / 90);
    }

    /// <summary>
    ///  Rotation -> 각도 변환
    /// </summary>
    public static int GetAngle(this Rotation rotation)
    {
        return (int)rotation * 90;
    }

    public static Rotation GetInverseRotation(this Rotation rotation)
    {
        // The subtraction gives 4 for R0, which wraps back to 0, so R0 is its own inverse.
        return GetRotation(4 - (int)rotation);
    }

    public static Vector3Int RotatedSize(this Rotation rotation, Vector3Int size)
    {
        // Quarter turns swap the x and z extents; half turns keep them.
        if (rotation == Rotation.R0 || rotation == Rotation.R2)
            return size;
        return new Vector3Int(size.z, size.y, size.x);
    }

    /// <summary>
    /// 좌상단에서 우하단으로 셀을 회전시킬 때 적용할 오프셋 반환
    /// </summary>
    private static Vector3Int CellOffset(this Rotation rotation)
    {
        // Used only when cellOffset is false: it adds back the 1s that the cell formulas in
        // RotateAroundPoint subtract, turning them into corner mappings.
        switch(rotation)
        {
            case Rotation.R0: return new Vector3Int(0, 0, 0); // 회전 없음
            case Rotation.R1: return new Vector3Int(0, 0, 1); // 90도 회전
            case Rotation.R2: return new Vector3Int(1, 0, 1); // 180도 회전
            case Rotation.R3: return new Vector3Int(1, 0, 0); // 270도 회전
            default: return new Vector3Int(0, 0, 0); // 잘못된 rotations 값
        }
    }

    /// <summary>
    /// Size을 오프셋 만큼 회전 후 반환
    /// </summary>
    public static Vector3Int SizeOffset(this Rotation rotation, Vector3Int size)
    {
        switch (rotation)
        {
            // Shifts the raw result of RotateAroundPoint back into the box; for R1 with size
            // (3,1,2), cell (0,0,0) first becomes (0,0,-1), and adding (0,0,3) gives (0,0,2).
            case Rotation.R0: return Vector3Int.zero;
            case Rotation.R1: return new Vector3Int(0, 0, size.x);
            case Rotation.R2: return new Vector3Int(size.x, 0, size.z);
            case Rotation.R3: return new Vector3Int(size.z, 0, 0);
            default: return Vector3Int.zero;
        }
    }

    /// <summary>
    /// 정점을 기준으로 지점 회전
    /// </summary>
    private static Vector3Int RotateAroundPoint(this Rotation rotation, Vector3Int origin, Vector3Int position, bool cellOffset = true)
    {
        // Offsets from the origin; y is never changed by any case.
        var offsetX = position.x - origin.x;
        var offsetZ = position.z - origin.z;

        // -1, +1 x,z 스왑
        Vector3Int result;
        switch (rotation)
        {
            case Rotation.R0:
                result = position;
                break;
            case Rotation.R1:
                // The -1 terms treat coordinates as cells: with origin zero, cells x 0..2 map to z
                // -1..-3 rather than 0..-2.
                result = new Vector3Int(
                    x: origin.x + offsetZ,
                    y: position.y,
                    z: origin.z - offsetX - 1);
                break;
            case Rotation.R2:
                result = new Vector3Int(
                    x: origin.x - offsetX - 1,
                    y: position.y,
                    z: origin.z - offsetZ - 1);
                break;
            case Rotation.R3:
                result = new Vector3Int(
                    x: origin.x - offsetZ - 1,
                    y: position.y,
                    z: origin.z + offsetX);
                break;
            default:
                result = position;
                break;
        }

        // With cellOffset false the CellOffset adds the 1s back, which RotateArea needs for the
        // corners of an area.
        if (!cellOffset)
            result += rotation.CellOffset();
        return result;
    }

    /// <summary>
    /// 회전한 Bounds에서 기존 좌표의 회전 위치 반환
    /// </summary>
    /// <param name="unrotatedBounds">원본 Bounds</param>
    /// <param name="unrotatedPosition">원본 좌표</param>
    public static Vector3Int RotatePosition(this Rotation rotation, BoundsInt unrotatedBounds, Vector3Int unrotatedPosition, bool cellOffset = true)
    {
        return RotateAroundPoint(rotation, unrotatedBounds.position, unrotatedPosition, cellOffset)
                + rotation.SizeOffset(unrotatedBounds.size);
    }

    /// <summary>
    /// 회전된 Bounds에서 원본 상태의 위치 반환
    /// </summary>
    /// <param name="rotatedBounds">회전된 Bounds</param>
    /// <param name="rotatedPosition">회전된 상대적 좌표 (좌상단 0)</param>
    public static Vector3Int UnrotatePosition(this Rotation rotation, BoundsInt rotatedBounds, Vector3Int rotatedPosition, bool cellOffset = true)
    {
        // Uses the rotated box's own size, so reversing the R1 example runs R3 on size (2,1,3):
        // (0,0,2) becomes (-3,0,0), and adding (3,0,0) gives (0,0,0).
        var inverseRotation = rotation.GetInverseRotation();
        return RotateAroundPoint(inverseRotation, rotatedBounds.position, rotatedPosition, cellOffset) 
                + inverseRotation.SizeOffset(rotatedBounds.size);
    }

    /// <summary>
    /// 회전한 Bounds에서 기존 구역의 Bounds 반환
    /// </summary>
    /// <param name="unrotatedBounds">원본 Bounds</param>
    /// <param name="unrotatedArea">원본 구역</param>
    public static BoundsInt RotateArea(this Rotation rotation, BoundsInt unrotatedBounds, BoundsInt unrotatedArea)
    {
        // Corners are mapped with cellOffset false; under R2 in a (3,1,2) box, min (0,0,0) and max
        // (1,1,1) become (3,0,2) and (2,1,1), so the two corners can arrive at Bounds in swapped
        // order.
        var newMin = rotation.RotatePosition(unrotatedBounds, unrotatedArea.min, false);
        var newMax = rotation.RotatePosition(unrotatedBounds, unrotatedArea.max, false);
        return AltaVex.Utility.BoundsIntExtension.Bounds(newMin, newMax);
    }

    /// <summary>
    /// 회전된 Bounds에서 원본 구역의 Bounds 반환
    /// </summary>
    /// <param name="rotatedBounds">회전된 Bounds</param>
    /// <param name="rotatedArea">회전된 구역</param>
    public static BoundsInt UnrotateArea(this Rotation rotation, BoundsInt rotatedBounds, BoundsInt rotatedArea)
    {
        var inverseRotation = rotation.GetInverseRotation();
        // Mirrors RotateArea with the inverse rotation, measured against the rotated bounds.
        var originMin = inverseRotation.RotatePosition(rotatedBounds, rotatedArea.min, false);
        var originMax = inverseRotation.RotatePosition(rotatedBounds, rotatedArea.max, false);
        return AltaVex.Utility.BoundsIntExtension.Bounds(originMin, originMax);
    }
}
