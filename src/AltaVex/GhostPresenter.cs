/*
 * Keeps the placement preview ghost in step with the current selection and build state. Part,
 * rotation and position changes are copied onto the ghost. Visibility is recomputed whenever the
 * part, position, placement permission or game state changes.
 */
using UnityEngine;

namespace AltaVex
{
    public class GhostPresenter
    {
        private Ghost ghost;
        private SelectionManager selectionManager;
        private BuilderManager builderManager;
        private GameStates.GameStateManager gameStateManager;

        public GhostPresenter(Ghost ghost, SelectionManager selectionManager, BuilderManager builderManager, GameStates.GameStateManager gameStateManager)
        {
            this.ghost = ghost;
            // The ghost starts hidden until the first event shows that a placement is possible.
            ghost.Hide();
            this.selectionManager = selectionManager;
            this.builderManager = builderManager;
            this.gameStateManager = gameStateManager;

            selectionManager.RotationChanged += HandleRotationChanged;
            selectionManager.PartChanged += HandlePartChanged;

            builderManager.CellPositionChanged += HandlePositionChanged;
            builderManager.CanPlaceChanged += HandleCanPlaceChanged;

            gameStateManager.GameStateChanged += HandleGameStateChanged;
        }

        private void HandleCanPlaceChanged(object sender, bool e)
        {
            HandleShowingConditions();
        }

        private void HandleGameStateChanged(object sender, GameStates.GameState e)
        {
            HandleShowingConditions();
        }

        private void HandlePartChanged(object sender, Parts.PartSO e)
        {
            ghost.Part = e;
            HandleShowingConditions();
        }

        private void HandleRotationChanged(object sender, Rotation e)
        {
            // A rotation change does not re-run the visibility check, since rotation is not one of
            // its conditions.
            ghost.Rotation = e;
        }

        private void HandlePositionChanged(object sender, Vector3Int e)
        {
            // Reads LastCellPosition from the builder instead of the event argument, so the ghost
            // uses the builder's stored cell.
            ghost.Position = builderManager.LastCellPosition;
            HandleShowingConditions();
        }

        private void HandleShowingConditions()
        {
            // The ghost is visible only when both hold: placement is allowed and the game is in
            // Placing mode.
            if (builderManager.CanPlace && gameStateManager.IsCurrentState(GameStates.GameState.Placing))
            {
                ghost.Show();
            }
            else
            {
                ghost.Hide();
            }
        }
    }
}
