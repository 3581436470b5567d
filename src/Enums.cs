using System;
using UnityEngine;

// -------------------- Piece --------------------

public enum PieceCategory
{
    BuildingBlock,
    Curve,
    Straight,
    Slide,
    Terminal
}

// -------------------- Orientation --------------------

public enum RotationalSymmetry
{
    /// <summary>
    /// Each value equals the order of symmetry, so casting to int gives the count of distinct
    /// rotations (C4 gives 4, C1 gives 1).
    /// </summary>
    C4 = 4,
    C2 = 2,
    C1 = 1
}

public enum Orientation
{
    /// <summary> Turn the studs on the given edge </summary>
    Default = 0,

    /// <summary> Turn the studs on the given edge and mirror the piece </summary>
    Switched = 1,
}

// -------------------- Rotation --------------------

public enum Dir
{
    /// <summary>
    /// None comes first, so a default Dir value means no direction.
    /// </summary>
    None,
    East,
    South,
    West,
    North,
}

public enum Rotation
{
    R0 = 0,
    R1 = 1,  // need 1 Rotation for clockwise curve
    R2 = 2,
    R3 = 3,  // need 1 Rotation for counter-clockwise curve
}

// -------------------- Voxel Connecter --------------------

public enum VoxelType
{
    /// <summary>
    /// Empty is zero, so a newly created voxel array starts out empty.
    /// </summary>
    Empty,
    Full,
    BallSpace,
    Mouthing,
    Stud,
    Antistud,
    Bridgeable,
    Bridge,
}

public enum ConnectorTypeEnum
{
    input,
    output,
}

// -------------------- Level-editor --------------------

[Serializable]         
public struct PieceSetObject 
{
    public GardevelPartSOold gardevelPartSO;
    public int count;
}
