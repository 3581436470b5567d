/*
 * Picks the mouse cursor from the combined state of input, builder and game state. Any of five
 * events triggers a full re-evaluation, so the cursor never depends on which event fired.
 */
using UnityEngine;

namespace AltaVex
{
    public class CursorPresenter
    {
        private CursorManager cursorManager;
        private BuilderManager builderManager;
        private GameStates.GameStateManager gameStateManager;

        public CursorPresenter(CursorManager cursorManager, BuilderManager builderManager, GameStates.GameStateManager gameStateManager)
        {
            this.cursorManager = cursorManager;
            this.builderManager = builderManager;
            this.gameStateManager = gameStateManager;
            // These handlers ignore their arguments and recompute from the current properties.
            // Being lambdas, they cannot be removed later with `-=`.
            builderManager.CanPlaceChanged += (object o, bool e) => HandleCursorChoosing();
            builderManager.HoveredPartChanged += (object o, bool e) => HandleCursorChoosing();

            InputManager.Instance.PointerOverUIChanged += (object o, bool e) => HandleCursorChoosing();
            InputManager.Instance.OnHoldChanged += (object o, bool e) => HandleCursorChoosing();
            gameStateManager.GameStateChanged += (object o, GameStates.GameState e) => HandleCursorChoosing();

        }

        /// <summary>
        /// Checks run in priority order: holding beats pointer-over-UI, which beats Placing mode,
        /// which beats hovering on a part. For example, holding over the UI while placing still
        /// shows the hold cursor.
        /// </summary>
        private void HandleCursorChoosing()
        {
            if (InputManager.Instance.IsHolding)
            {
                cursorManager.SetHoldCursor();
            }
            else if (InputManager.Instance.IsPointerOverUI)
            {
                cursorManager.SetUICursor();
            }
            else if (gameStateManager.CurrentState == GameStates.GameState.Placing)
            {
                // In Placing mode the cursor shows whether the builder currently allows a
                // placement at the hovered cell.
                if (builderManager.CanPlace)
                {
                    cursorManager.SetBuildingCursor();
                }
                else
                {
                    cursorManager.SetCannotBuildCursor();
                }
            }
            else
            {
                // Outside Placing mode, the cursor shows whether a part is under the pointer.
                if (builderManager.IsHoveringOnPart)
                {
                    cursorManager.SetCanInteractCursor();
                }
                else
                {
                    cursorManager.SetNormalCursor();
                }
            }
        }
    }
}
