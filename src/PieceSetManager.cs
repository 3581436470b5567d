/*
 * Tracks how many of each part from a piece set have been placed, against that set's limits.
 * SetPieceSet rebuilds the counts and lists: placed counts start at zero, limits come from the
 * set, and parts are split into run blocks and building blocks. AddPiece and RemovePiece keep
 * availableRunBlocks in step, dropping a run block when it reaches its limit and restoring it when
 * one is removed. Building blocks stay available at any count.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PieceSetManager
{
    private PieceSetSO pieceSetSO;
    private Dictionary<GardevelPartSOold, int> blocksCounts;
    private Dictionary<GardevelPartSOold, int> maxCounts;
    private List<GardevelPartSOold> availableRunBlocks;
    private List<GardevelPartSOold> availableBuildingBlocks;
    /// <summary>
    /// Set to the last Terminal part found; a set without one leaves the earlier value in place.
    /// </summary>
    private GardevelPartSOold terminal;

    public PieceSetManager(PieceSetSO pieceSetSO)
    {
        SetPieceSet(pieceSetSO);
    }

    public void SetPieceSet(PieceSetSO pieceSetSO)
    {
        this.pieceSetSO = pieceSetSO;
        availableRunBlocks = new List<GardevelPartSOold>();
        availableBuildingBlocks = new List<GardevelPartSOold>();
        blocksCounts = pieceSetSO.CreateDictionary(true);
        maxCounts = pieceSetSO.CreateDictionary(false);

        foreach (GardevelPartSOold gardevelPartSO in pieceSetSO.GetgardevelPartSOList())
        {
            if (gardevelPartSO.IsRunBlock()) availableRunBlocks.Add(gardevelPartSO);
            else availableBuildingBlocks.Add(gardevelPartSO);
            if (gardevelPartSO.IsType(PieceCategory.Terminal)) terminal = gardevelPartSO;
        }
    }

    private int GetBlockRemainingCount(GardevelPartSOold gardevelPartSO)
    {
        // A part outside the set throws KeyNotFoundException from either dictionary, here and in
        // CanAddPiece, CanRemovePiece, AddPiece and RemovePiece.
        return maxCounts[gardevelPartSO] - blocksCounts[gardevelPartSO];
    }

    public int GetTotalCount()
    {
        return blocksCounts.Values.Sum();
    }

    public int GetRunBlocksRemainingCount()
    {
        int remainingCount = 0;
        foreach (GardevelPartSOold gardevelPartSO in availableRunBlocks)
        {
            remainingCount += GetBlockRemainingCount(gardevelPartSO);
        }

        return remainingCount;
    }

    public int GetRunBlocksPlacedCount()
    {
        int placedCount = 0;
        foreach (GardevelPartSOold gardevelPartSO in blocksCounts.Keys.Where(block => block.IsRunBlock()))
        {
            placedCount += blocksCounts[gardevelPartSO];
        }

        return placedCount;
    }

    public bool CanAddPiece(GardevelPartSOold gardevelPartSO)
    {
        return blocksCounts[gardevelPartSO] < maxCounts[gardevelPartSO];
    }

    public bool CanRemovePiece(GardevelPartSOold gardevelPartSO)
    {
        return blocksCounts[gardevelPartSO] > 0;
    }

    public void AddPiece(GardevelPartSOold gardevelPartSO)
    {
        if (CanAddPiece(gardevelPartSO))
        {
            blocksCounts[gardevelPartSO]++;
            // For a building block this Remove has no effect, since List.Remove returns false when
            // the item is absent.
            if(!CanAddPiece(gardevelPartSO)) availableRunBlocks.Remove(gardevelPartSO);
        }
    }

    public void RemovePiece(GardevelPartSOold gardevelPartSO)
    {
        if (CanRemovePiece(gardevelPartSO))
        {
            // The limit is checked before decrementing. Example: with a limit of 3 and 3 placed,
            // the part had been dropped, so it is added back and the count becomes 2.
            if(!CanAddPiece(gardevelPartSO) && gardevelPartSO.IsRunBlock()) availableRunBlocks.Add(gardevelPartSO);
            blocksCounts[gardevelPartSO]--;
        }
    }

    public List<GardevelPartSOold> GetAvailableBlocks()
    {
        List<GardevelPartSOold> availableBlocks = new List<GardevelPartSOold>();
        availableBlocks.AddRange(availableRunBlocks);
        availableBlocks.AddRange(availableBuildingBlocks);
        return availableBlocks;
    }

    public List<GardevelPartSOold> GetAvailableBuildingBlocks()
    {
        return new List<GardevelPartSOold>(availableBuildingBlocks);
    }

    public List<GardevelPartSOold> GetAvailableRunBlocks()
    {
        return new List<GardevelPartSOold>(availableRunBlocks);
    }

    public GardevelPartSOold GetTerminal()
    {
        return terminal;
    }

    public bool HasEndingTerminal()
    {
        // True only when exactly two terminals are placed.
        return blocksCounts[terminal] == 2;
    }
}
