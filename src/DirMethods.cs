using UnityEngine;

public static class DirMethods
{
    /// <summary>
    /// This steps clockwise seen from above: East, South, West, North. Any other value falls into
    /// East and gives South.
    /// </summary>
    public static Dir GetNextDir(this Dir dir)
    {
        switch (dir)
        {
            default:
            case Dir.East: return Dir.South;
            case Dir.South: return Dir.West;
            case Dir.West: return Dir.North;
            case Dir.North: return Dir.East;
        }
    }

    /// <summary>
    /// A, B 회전각도 차이, 시계방향 반환
    /// </summary>
    public static int GetRotationDifference(this Dir current, Dir target)
    {
        // This counts clockwise steps from current to target, 0 to 3. North to South is 2 steps,
        // which is 180 degrees. Target must be one of the four cycled values or the loop does not
        // end.
        int counter = 0;
        while(current != target)
        {
            current = current.GetNextDir();
            counter++;
        }

        return counter;
    }

    /// <summary>
    /// rotationDifference에 90도를 곱한 값 반환
    /// </summary>
    public static int GetRotationAngle(int rotationDifference)
    {
        return rotationDifference * 90;
    }
    /// <summary>
    /// current를 target로 회전했을 때 각도 차이 반환
    /// </summary>
    public static int GetRotationAngle(this Dir current, Dir target)
    {
        return GetRotationAngle(GetRotationDifference(current, target));
    }

    /// <summary>
    /// 회전값을 기반으로 position을 회전시킨 후 반환
    /// </summary>
    public static Vector3Int GetRotatedPosition(this Vector3Int position, int rotations)
    {
        var x = position.x;
        var y = position.y;
        var z = position.z;

        // These are clockwise quarter turns about Y. With 1, (1,0,0) goes to (0,0,-1), which is
        // East to South. Values outside 0 to 3 are not wrapped and return the input.
        switch (rotations)
        {
            case 0: return new Vector3Int(x, y, z); // 회전 없음
            case 1: return new Vector3Int(z, y, -x); // 90도 회전
            case 2: return new Vector3Int(-x, y, -z); // 180도 회전
            case 3: return new Vector3Int(-z, y, x); // 270도 회전
            default: return new Vector3Int(x, y, z); // 잘못된 rotations 값
        }
    }

    /// <summary>
    /// current Dir에서 target Dir로 회전하는 회전 값을 계산하고, 이를 기반으로 position을 회전시킨 후 반환
    /// </summary>
    public static Vector3Int GetRotatedPosition(this Vector3Int position, Dir current, Dir target)
    {
        var rot = GetRotationDifference(current, target);
        return GetRotatedPosition(position, rot);
    }

    /// <summary>
    /// index 개수만큼 회전한 방향 반환
    /// </summary>
    public static Dir RotateTimes(this Dir direction, int index)
    {
        Dir result = direction;

        // A negative index leaves the direction unchanged, because its remainder is negative and
        // the loop never runs.
        for (int i = 0; i < index % 4; i++)
        {
            result = result.GetNextDir();
        }

        return result;
    }

    public static Vector3Int GetRotationOffset(int count)
    {
        // These are the same offsets as RotationMethods.CellOffset. Any count outside 0 to 3 gives
        // zero.
        switch(count)
        {
            case 0: return new Vector3Int(0, 0, 0); // 회전 없음
            case 1: return new Vector3Int(0, 0, 1); // 90도 회전
            case 2: return new Vector3Int(1, 0, 1); // 180도 회전
            case 3: return new Vector3Int(1, 0, 0); // 270도 회전
            default: return new Vector3Int(0, 0 , 0); // 잘못된 rotations 값
        }
    }

    public static Vector3Int WorldCoordinates(this Dir dir)
    {
        // East is +X and North is +Z, which matches the clockwise order in GetNextDir.
        switch(dir)
        {
            default:
            case Dir.East: return Vector3Int.right;
            case Dir.South: return Vector3Int.back;
            case Dir.West: return Vector3Int.left;
            case Dir.North: return Vector3Int.forward;
        }
    }
}
