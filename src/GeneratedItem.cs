using System.Collections.Generic;

/// <summary>
/// Functions as a data class.
/// Data needed by the RunGenerationSystem to keep track of which blocks can be placed.
/// It contains its GardevelPart, the input as a Connector, an Orientation and a list of available building blocks.
/// </summary>
public class GeneratedItem
{
    public GardevelPartSOold gardevelPartSO;
    public ConnectorOLD input;
    public Orientation orientation;

    /// <summary>
    /// Set at most once; after that IsSwitchable stays false, so one item tries its other
    /// orientation at most one time.
    /// </summary>
    private bool switched;
    private List<GardevelPartSOold> remainingBlocks;

    public GeneratedItem(GardevelPartSOold gardevelPartSO, ConnectorOLD input, Orientation orientation, List<GardevelPartSOold> blockList)
    {
        this.gardevelPartSO = gardevelPartSO;
        this.input = input;
        this.orientation = orientation;
        // Copied so that removing tried candidates here never shrinks the shared list or another
        // item's candidates.
        remainingBlocks = new List<GardevelPartSOold>(blockList);
    }

    public ConnectorOLD NextInput()
    {
        // The input for the next part is the counter of this part's output, one block further
        // along.
        return gardevelPartSO.GetOutput(input, orientation).GetCounterConnector();
    }

    public bool HasBlocksLeft()
    {
        return remainingBlocks.Count > 0;
    }

    public List<GardevelPartSOold> GetRemainingBlocks()
    {
        return remainingBlocks;
    }

    public void RemoveFromRemainingBlocks(GardevelPartSOold gardevelPartSO)
    {
        // Removes one matching entry per call; a candidate listed twice remains pickable once
        // more.
        remainingBlocks.Remove(gardevelPartSO);
    }

    public bool IsSwitchable()
    {
        return gardevelPartSO.IsSwitchable() && !switched;
    }

    public void SetSwitched()
    {
        switched = true;
    }
}
