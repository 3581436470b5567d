using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Takes care of the generation of the Gardevel structure.
/// </summary>
public class RunGenerationSystem
{
    private int sizeX;
    private int sizeY;
    private int sizeZ;
    private PieceSetManager pieceSet;
    private int maxTries;

    private Stack<GeneratedItem> history;
    private bool[,,] bitmap;
    private List<GardevelPartSOold> runBlocks;
    private GeneratedItem currentRunBlock;

    public RunGenerationSystem(int sizeX, int sizeY, int sizeZ, PieceSetManager pieceSet, int maxTries)
    {
        this.sizeX = sizeX;
        this.sizeY = sizeY;
        this.sizeZ = sizeZ;
        this.pieceSet = pieceSet;
        this.maxTries = maxTries;
        runBlocks = pieceSet.GetAvailableRunBlocks();
    }
    public Stack<GeneratedItem> Generate(int seed)
    {
        // Seeding first makes the whole run, retries included, repeat for the same seed.
        Random.InitState(seed);

        for (int i = 0; i < maxTries; i++)
        {
            if (TryGenerateRun())
            {
                return history;
            }
        }

        // Null means every one of maxTries attempts failed; with maxTries zero or less it is
        // always null.
        return null;
    }

    /// <summary>
    /// Tests from the perspective of the start terminal with generating doing infinite amount of steps
    /// until it reaches a valid end condition.
    /// </summary>
    private bool TryGenerateRun()
    {
        // Each attempt starts from an empty history and grid, so nothing from a failed attempt
        // carries over.
        InitilizeGeneration();

        // Ends because each step either places a part or pops history and removes candidates, and
        // the loop stops once history is empty.
        while (true)
        {
            if (HasEndingTerminal() && ConditionsFulfilled())
            {
                return true;
            }
            else if (CanMakeGenerationStep())
            {
                GenerationStep();
            }
            else
            {
                return false;
            }
        }
    }

    /// <summary>
    /// Resets all data for generation. Places the start terminal.
    /// </summary>
    private void InitilizeGeneration()
    {
        history = new Stack<GeneratedItem>();
        bitmap = new bool[sizeX, sizeY, sizeZ];

        PlaceStartingTerminal();
    }

    /// <summary>
    /// Places the start terminal randomly in the scene depending on direction.
    /// </summary>
    private void PlaceStartingTerminal()
    {
        var terminal = pieceSet.GetTerminal();
        Dir direction = RandomDirection();
        Vector3Int position;
        switch (direction)
        {
            case Dir.East:
                // The lower bound of each range depends on the direction; Random.Range with ints
                // excludes the upper bound, and y is always 0.
                position = RandomPosition(new Vector2Int(2, sizeX - 1), new Vector2Int(0, sizeZ - 1));
                break;
            case Dir.South:
                position = RandomPosition(new Vector2Int(0, sizeX - 1), new Vector2Int(1, sizeZ - 2));
                break;
            case Dir.West:
                position = RandomPosition(new Vector2Int(1, sizeX - 2), new Vector2Int(1, sizeZ));
                break;
            default:
                position = RandomPosition(new Vector2Int(1, sizeX), new Vector2Int(2, sizeZ - 1));
                break;
        }

        var input = new ConnectorOLD(position, direction, ConnectorTypeEnum.input);
        Place(terminal, input, Orientation.Default);
    }

    /// <summary>
    /// Checks if any external conditions for generation are fulfilled to finish generation.
    /// </summary>
    private bool ConditionsFulfilled()
    {
        // Only a run longer than 25 placed run blocks counts as finished once an ending terminal
        // exists.
        return pieceSet.GetRunBlocksPlacedCount() > 25;
    }

    /// <summary>
    /// Checks if there is another block to place in the Gardevel structure.
    /// </summary>
    private bool CanMakeGenerationStep()
    {
        return history.Count > 0;
    }

    private void GenerationStep()
    {
        // Order matters: first try new parts, then the other orientation of the current block, and
        // only then discard the block.
        if (TryGenerateForward()) return;
        else if (TrySwitchCurrentRunBlock()) return;
        else BacktrackToLastRunBlock();
    }

    /// <summary>
    /// Tries to generate a forward from the current run block until it manages.
    /// </summary>
    private bool TryGenerateForward()
    {
        var nextInput = currentRunBlock.NextInput();
        while (CanPickNextBlock())
        {
            var nextItem = PickNextBlock();
            if (TryPlace(nextItem, nextInput))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Tries to switch the orientation for the current run block before it backtracks.
    /// If succesful, it gets marked as switched and no more orientation switch will be tried for that run block.
    /// </summary>
    private bool TrySwitchCurrentRunBlock()
    {
        // Keep the failed block before removing it; its part, input and orientation are needed to
        // place it again switched.
        var failedRunBlock = currentRunBlock;
        RemoveCurrentRunBlock();
        // Also pops the building blocks beneath the removed block, so the support column is not
        // left behind.
        BacktrackToLastRunBlock();

        if (failedRunBlock.IsSwitchable() && CanBePlaced(failedRunBlock.gardevelPartSO, failedRunBlock.input, OrientationMethods.SwitchOrientation(failedRunBlock.orientation)))
        {
            Place(failedRunBlock.gardevelPartSO, failedRunBlock.input, OrientationMethods.SwitchOrientation(failedRunBlock.orientation));
            // After Place, currentRunBlock is the freshly placed item, so the flag goes on the new
            // item, not the removed one.
            currentRunBlock.SetSwitched();
            return true;
        }
        return false;
    }

    private void BacktrackToLastRunBlock()
    {
        // With an empty history there is nothing left; CanMakeGenerationStep then ends the
        // attempt.
        if (history.Count == 0) return;

        // Pops non-run parts until a run block is on top; the start terminal needs to pass
        // IsRunBlock, or an empty stack throws here.
        while (!history.Peek().gardevelPartSO.IsRunBlock())
        {
            var removedBlock = history.Pop();
            RemoveBlock(removedBlock);
        }

        currentRunBlock = history.Peek();
    }

    /// <summary>
    /// Picks the next gardevel part for generation, regardless if it is placeable.
    /// Removes it from the availability list.
    /// </summary>
    private GardevelPartSOold PickNextBlock()
    {
        var blockList = currentRunBlock.GetRemainingBlocks();
        // The caller checks HasBlocksLeft first; with an empty list Range returns 0 and the index
        // throws.
        int i = Random.Range(0, blockList.Count);
        var nextItem = blockList[i];
        currentRunBlock.RemoveFromRemainingBlocks(nextItem);
        return nextItem;
    }

    private List<GardevelPartSOold> PickBlockList()
    {
        return pieceSet.GetAvailableRunBlocks();
    }

    private void Place(GardevelPartSOold gardevelPartSO, ConnectorOLD input, Orientation orientation)
    {
        // The piece set is updated first, so counts such as GetRunBlocksPlacedCount and
        // HasEndingTerminal cover this part.
        pieceSet.AddPiece(gardevelPartSO);

        var blockList = PickBlockList();
        var placedItem = new GeneratedItem(gardevelPartSO, input, orientation, blockList);

        // Building blocks are pushed but leave currentRunBlock alone, so forward steps always
        // start from the last run block.
        history.Push(placedItem);
        if (gardevelPartSO.IsRunBlock())
        {
            currentRunBlock = placedItem;
        }

        foreach (var position in gardevelPartSO.GetGridPositionList(input, orientation))
        {
            bitmap[position.x, position.y, position.z] = true;
        }
    }

    private bool TryPlace(GardevelPartSOold gardevelPartSO, ConnectorOLD input, Orientation orientation)
    {
        if (CanBePlaced(gardevelPartSO, input, orientation))
        {
            Place(gardevelPartSO, input, orientation);
            return true;
        }
        return false;
    }

    private bool TryPlace(GardevelPartSOold gardevelPartSO, ConnectorOLD input)
    {
        if (gardevelPartSO.IsSwitchable())
        {
            // A switchable part tries a random orientation first and then the other one, so both
            // are tested in random order.
            var orientation = RandomOrientation();
            if (TryPlace(gardevelPartSO, input, orientation)) return true;
            else if (TryPlace(gardevelPartSO, input, OrientationMethods.SwitchOrientation(orientation))) return true;
        }
        else
        {
            if (TryPlace(gardevelPartSO, input, Orientation.Default)) return true;
        }
        return false;
    }

    /// <summary>
    /// Tests if all positions the gardevel part would overlap with are free.
    /// Also tests for building blocks if it is a run block.
    /// </summary>
    private bool CanBePlaced(GardevelPartSOold gardevelPartSO, ConnectorOLD input, Orientation orientation)
    {
        foreach (var position in gardevelPartSO.GetGridPositionList(input, orientation))
        {
            if (!IsInBounds(position.x, position.y, position.z) || bitmap[position.x, position.y, position.z])
            {
                return false;
            }
        }

        // The support blocks are placed while checking, so a run block is only accepted when its
        // column down to y = 0 fits too.
        if (gardevelPartSO.IsRunBlock() && !TryPlaceBuildingBlocks(gardevelPartSO, input, orientation))
        {
            return false;
        }

        return true;
    }

    private bool TryPlaceBuildingBlocks(GardevelPartSOold gardevelPartSO, ConnectorOLD input, Orientation orientation)
    {
        var availableBuildingBlocks = pieceSet.GetAvailableBuildingBlocks();
        var BuildingBlock1x2 = availableBuildingBlocks.Find(x => x.HasName("BuildingBlock1x2"));
        var BuildingBlock2x2 = availableBuildingBlocks.Find(y => y.HasName("BuildingBlock2x2"));

        var lowerLeftConnector = new ConnectorOLD(input.position, input.direction, ConnectorTypeEnum.input);
        var upperLeftConnector = gardevelPartSO.GetOutput(input, orientation).GetMirroredConnector();
        // The mirror of the output marks the second column; it counts as an input so TryPlace
        // treats it like the lower one.
        upperLeftConnector.connectorType = ConnectorTypeEnum.input;

        var sizes = gardevelPartSO.GetSizes();
        bool is2x2Block = sizes.x == 2 && sizes.z == 2;

        // Fills from just below the part down to y = 0; a part on y = 0 needs no support.
        for (int i = lowerLeftConnector.position.y - 1; i >= 0; i--)
        {
            lowerLeftConnector.position.y = i;
            upperLeftConnector.position.y = i;

            if (is2x2Block)
            {
                if (!TryPlace(BuildingBlock2x2, lowerLeftConnector))
                {
                    // A failed column pops the supports placed so far, back down to the top run
                    // block, before the part itself is rejected.
                    BacktrackToLastRunBlock();
                    return false;
                }
            }
            else
            {
                if (!TryPlace(BuildingBlock1x2, lowerLeftConnector))
                {
                    BacktrackToLastRunBlock();
                    return false;
                }
                if (!TryPlace(BuildingBlock1x2, upperLeftConnector))
                {
                    BacktrackToLastRunBlock();
                    return false;
                }
            }
        }

        return true;
    }

    private void RemoveCurrentRunBlock()
    {
        RemoveBlock(currentRunBlock);
        history.Pop();
        currentRunBlock = null;
    }

    private void RemoveBlock(GeneratedItem removedBlock)
    {
        pieceSet.RemovePiece(removedBlock.gardevelPartSO);
        foreach (var position in removedBlock.gardevelPartSO.GetGridPositionList(removedBlock.input, removedBlock.orientation))
        {
            bitmap[position.x, position.y, position.z] = false;
        }
    }

    private bool CanPickNextBlock()
    {
        return !HasEndingTerminal() && currentRunBlock.HasBlocksLeft();
    }

    private bool IsInBounds(int x, int y, int z)
    {
        return 0 <= x && x < sizeX && 0 <= y && y < sizeY && 0 <= z && z < sizeZ;
    }

    private Dir RandomDirection()
    {
        // Range(0, 4) yields 0 to 3, so any of the four rotations of East is possible.
        return DirMethods.RotateTimes(Dir.East, Random.Range(0, 4));
    }

    private Vector3Int RandomPosition(Vector2Int rangeX, Vector2Int rangeZ)
    {
        return new Vector3Int(Random.Range(rangeX[0], rangeX[1]), 0, Random.Range(rangeZ[0], rangeZ[1]));
    }

    /// <summary>
    /// Picks a random orientation for a new part.
    /// </summary>
    private Orientation RandomOrientation()
    {
        return Random.value < 0.5 ? Orientation.Default : Orientation.Switched;
    }

    private bool HasEndingTerminal()
    {
        return pieceSet.HasEndingTerminal();
    }
}
