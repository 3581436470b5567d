/*
 * Tracks the current game state and raises change events only when a value really changes. When
 * the state leaves one of the editor states (selecting, placing, removing), that state is
 * remembered so SetEditorMode can return to it. Whether connectors are shown is a separate flag
 * with its own event.
 */
using System;

namespace AltaVex.GameStates
{
    public static class GameStateMethods
    {
        public static bool IsEditorState(this GameState state)
        {
            return state == GameState.Selecting ||
                    state == GameState.Placing ||
                    state == GameState.Removing;
        }
    }

    public class GameStateManager
    {
        private GameState currentState;
        private GameState lastEditorState;
        private bool connectorsShowing;


        public event EventHandler<GameState> GameStateChanged;
        public event EventHandler<bool> ConnectorsShowingChanged;

        public GameStateManager(GameState startingState)
        {
            // Going through the property applies the same rule: if startingState equals the enum's
            // default value, nothing changes and no event is raised.
            CurrentState = startingState;
        }

        public GameState CurrentState
        {
            get => currentState;
            set
            {
                if(value == currentState)
                {
                    return;
                }
                // Only the state being left is recorded, so moving from Placing to a non-editor
                // state and calling SetEditorMode later restores Placing.
                if(currentState.IsEditorState())
                {
                    lastEditorState = currentState;
                }
                currentState = value;
                GameStateChanged?.Invoke(this, currentState);
            }
        }

        public bool ConnectorsShowing
        {
            get => connectorsShowing;
            set
            {
                if(value == connectorsShowing)
                {
                    return;
                }
                connectorsShowing = value;
                ConnectorsShowingChanged?.Invoke(this, connectorsShowing);
            }
        }

        /// <summary>
        /// Sets the editor state to the last one.
        /// </summary>
        public void SetEditorMode()
        {
            // Until some editor state has been left, lastEditorState still holds the enum's
            // default value.
            CurrentState = lastEditorState;
        }

        public bool IsCurrentState(GameState gameState)
        {
            return currentState == gameState;
        }        
    }
}
