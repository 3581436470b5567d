/*
 * Scales a floor under its GridView to cover the whole grid, in edit mode as well as play mode,
 * and passes pointer presses on the floor to the grid.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace AltaVex {
    [ExecuteAlways]
    public class GridFloor : MonoBehaviour, IPointerDownHandler {
        [SerializeField] private GridView grid;

        void Start() {
            if (grid != null) {
                transform.parent = grid.transform;
            }
        }

        void Update() {
            // Resized every frame rather than on a size event, once a grid is assigned.
            if (grid != null)
                HandleOnSizeChanged(null, System.EventArgs.Empty);
        }

        /// <summary>
        /// Grid size times cell size in x and z, with one cell's height in y: a 10 by 8 grid with
        /// cells of (2,1,2) gives a scale of (20,1,16).
        /// </summary>
        private void HandleOnSizeChanged(object sender, System.EventArgs e) {
            Vector3 cellSize = new Vector3(1, 0, 1);

            cellSize.Scale(grid.GridSize);
            cellSize.y = 1;
            cellSize.Scale(grid.CellSize);

            this.transform.localScale = cellSize;
        }

        public void OnPointerDown(PointerEventData eventData) {
            grid.OnPointerDown(eventData);
        }
    }
}
