/*
 * Mediates between one grid view, its GridModel and the shared managers. Pointer events from the
 * view are turned into model actions according to the game state. Model events rebuild or extend
 * the view's objects. It also remembers which part controller is highlighted, so that it can be
 * unselected when the selection moves elsewhere.
 */
using AltaVex.Logic;
using AltaVex.Voxels;
using UnityEngine;

namespace AltaVex
{
    public class GridPresenter
    {
        private GridView grid;
        private GridModel gridModel;
        private SelectionManager selectionManager;
        private BuilderManager builderManager;
        private GameStates.GameStateManager gameStateManager;
        private GridObjectController selectedController;

        public GridPresenter(GridView grid, GridModel gridModel, SelectionManager selectionManager, BuilderManager builderManager, GameStates.GameStateManager gameStateManager)
        {
            this.grid = grid;
            this.gridModel = gridModel;
            this.selectionManager = selectionManager;
            this.builderManager = builderManager;
            this.gameStateManager = gameStateManager;

            grid.OnClick += HandleOnClick;
            grid.OnMove += HandleOnMove;
            grid.OnExit += HandleOnExit;

            gridModel.LogicPartPlaced += HandleLogicPartPlaced;
            gridModel.SizeChanged += HandleSizeChanged;
            gridModel.LogicGridSet += HandleLogicGridSet;
            gridModel.Selected += HandleSelected;

            selectionManager.SelectedPartChanged += HandleSelectedPartChanged;

            // Sets the view's size once from the model; later sizes arrive through SizeChanged and
            // LogicGridSet.
            grid.GridSize = gridModel.Size;
        }

        private void HandleSelected(object sender, bool e)
        {
            if (e)
            {
                // Points the shared ghost at this view while this grid is selected, and detaches
                // it when the grid is unselected.
                Ghost.Instance.Grid = this.grid;
            }
            else
            {
                Ghost.Instance.Grid = null;
            }
        }

        private void HandleLogicGridSet(object sender, LogicGrid grid)
        {
            // Clears the view first, then rebuilds one controller for each part already in the new
            // grid, so that old objects do not stay next to the new ones.
            this.grid.Clear();
            this.grid.GridSize = grid.Size;
            var creator = this.grid.GetComponent<GridObjectControllerCreator>();
            foreach (var part in grid.Parts)
            {
                creator.CreateGridObjectControler(part);
            }
        }

        private void HandleLogicPartPlaced(object o, LogicPart part)
        {
            // Adds a view object for each placed part; removals are not handled in this class.
            grid.GetComponent<GridObjectControllerCreator>().CreateGridObjectControler(part);
        }

        private void HandleSizeChanged(object sender, Vector3Int e)
        {
            this.grid.GridSize = e;
        }

        private void HandleOnMove(object sender, GridView.GridPointerEventData e)
        {
            // Moves over a grid that is not selected are ignored, so only the selected grid drives
            // the builder pointer.
            if (gridModel.IsSelected == false)
            {
                return;
            }
            builderManager.SetPointerValues(e.position, e.normal);
            builderManager.IsHoveringOnPart = e.gridObject == null ? false : true;
        }

        private void HandleOnExit(object sender, GridView.GridPointerEventData e)
        {
            // Unlike moves, exits are handled even for an unselected grid, resetting hover and
            // pointer position.
            builderManager.IsHoveringOnPart = false;
            builderManager.PositionOutsideGrid();
        }

        private void HandleOnClick(object sender, GridView.GridPointerEventData e)
        {
            // The first click on an unselected grid only selects it and records the pointer; no
            // placing or removing happens on that click.
            if (gridModel.IsSelected == false)
            {
                builderManager.SetPointerValues(e.position, e.normal);
                selectionManager.SelectedGrid = gridModel;
                return;
            }
            if (gameStateManager.CurrentState == GameStates.GameState.Placing)
            {

                // Placement uses the builder's last computed cell, not the raw hit point of this
                // click.
                gridModel.Place(selectionManager.Part, builderManager.LastCellPosition, selectionManager.Rotation, selectionManager.Color);
            }
            else if (gameStateManager.CurrentState == GameStates.GameState.Selecting)
            {
                if (e.gridObject != null)
                {
                    if (!e.gridObject.TryGetComponent<GridObjectController>(out var controller))
                    {
                        return;
                    }
                    // The controller is stored after SelectedPart is set. If that set raises
                    // SelectedPartChanged, the handler below unselects the old controller and
                    // clears the field.
                    selectionManager.SelectedPart = controller.LogicPart;
                    selectedController = controller;
                    selectedController.Select();
                }
                else
                {
                    // Clicking empty space in Selecting mode clears the selection.
                    selectionManager.SelectedPart = null;
                    selectedController = null;
                }
            }
            else if (gameStateManager.CurrentState == GameStates.GameState.Removing)
            {
                if (e.gridObject != null && e.gridObject.TryGetComponent<GridObjectController>(out var controller))
                {
                    gridModel.Remove(controller.LogicPart);
                }
            }
            else if(gameStateManager.CurrentState == GameStates.GameState.Playing)
            {
                if (e.gridObject != null)
                {
                    // In Playing mode, clicking an object with a BallSpawner below it asks the
                    // balls manager to spawn a ball there.
                    var ballSpawner = e.gridObject.GetComponentInChildren<BallSpawner>();
                    if(ballSpawner != null)
                    {
                        GameManager.Instance.BallsManager.SpawnBall(ballSpawner);
                    }
                }
            }

            // The pointer is refreshed after every handled click on a selected grid, whatever the
            // mode.
            builderManager.SetPointerValues(e.position, e.normal);

        }

        private void HandleSelectedPartChanged(object sender, LogicPart e)
        {
            // if different part got selected, unselect the previously selected part
            if (selectedController != null && selectedController.LogicPart != e)
            {
                // The new selection's controller is left alone; clearing the field means it is
                // only reassigned when a click stores it again.
                selectedController.Unselect();
            }

            selectedController = null;
        }

    }
}
