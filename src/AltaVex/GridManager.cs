/*
 * Sets up one grid at startup. It builds a GridModel, binds the ghost and grid view to it through
 * presenters, gives it a 14×10×10 LogicGrid using the first parts set, and makes it the selected
 * grid.
 */
using UnityEngine;
using AltaVex.Logic;

namespace AltaVex
{
    /// <summary>
    /// This class represents the gameobject of one independent grid
    /// </summary>
    [DefaultExecutionOrder(100)]
    public class GridManager : MonoBehaviour
    {
        [SerializeField]
        private GameManager gameManager;

        [SerializeField]
        private Ghost ghost;

        [SerializeField]
        private GridView gridView;

        // Presenters : composition over inheritance
        private GhostPresenter ghostPresenter;
        private GridPresenter gridPresenter;

        private GridModel gridModel;
        private LogicGrid logicGrid;

        /// <summary>
        /// This component has execution order 100 and UIManager has 99, so UIManager's Start runs
        /// first and its presenters exist before this grid is selected.
        /// </summary>
        private void Start()
        {
            gridModel = new GridModel();

            var selectionManager = gameManager.SelectionManager;
            var builderManager = gameManager.BuilderManager;
            var gameStateManager = gameManager.GameStateManager;

            // Model-View binded in presenters and SelectionManager
            ghostPresenter = new GhostPresenter(ghost, selectionManager, builderManager, gameStateManager);
            gridPresenter = new GridPresenter(gridView, gridModel, selectionManager, builderManager, gameStateManager);

            // default grid
            logicGrid = new LogicGrid(new Vector3Int(14, 10, 10), gameManager.PartsManager.PartsSets[0]);
            // The logic grid is attached before selection so the SelectedGrid setter already sees
            // its parts set and size. PartsSets must hold at least one entry.
            gridModel.LogicGrid = logicGrid;

            selectionManager.SelectedGrid = gridModel;
        }

        private void Update()
        {

        }
    }
}
