/*
 * Lists the named modes the game can be in.
 */
namespace AltaVex.GameStates
{
    public enum GameState
    {
        Selecting,
        Placing,
        Removing,
        Playing,
        Generator,
        Generating,
    }
}
