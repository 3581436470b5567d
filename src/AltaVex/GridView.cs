/*
 * Turns Unity pointer events on a grid object into cell-space events and converts between cell
 * coordinates and world positions. Each pointer handler builds a GridPointerEventData holding the
 * hit point in cell units, the hit normal in local space and the GridObject under the pointer. It
 * then raises OnClick, OnMove or OnExit, and click and move are raised only for points inside the
 * grid's bounds. Cell coordinates are local positions scaled by cellSize, so the transform's
 * position, rotation and scale all apply. The class also refreshes or clears child GridObjects and
 * draws the grid outline as a gizmo.
 */
using System;
using AltaVex.Connectors;
using AltaVex.Utility;
using UnityEngine;
using UnityEngine.EventSystems;

namespace AltaVex
{
    public class GridView : MonoBehaviour, IPointerDownHandler, IPointerMoveHandler, IPointerExitHandler
    {
        public event EventHandler<GridPointerEventData> OnClick;
        public event EventHandler<GridPointerEventData> OnMove;
        public event EventHandler<GridPointerEventData> OnExit;

        // cell size in world space
        [SerializeField]
        private Vector3 cellSize = new(1.6f, 1.92f, 1.6f);

        // grid size in cells unit
        [SerializeField]
        private Vector3Int gridSize = new(10, 10, 10);

        public Vector3 CellSize
        {
            get => cellSize;
            set
            {
                cellSize = value;
                UpdateGridObjects();
            }
        }

        public Vector3Int GridSize
        {
            get => gridSize;
            set => gridSize = value.ZeroNegativeComponents();
        }

        /// <summary>
        /// Extent along the local axes before the transform's scale. For example, a 10×10×10 grid
        /// of default cells gives (16, 19.2, 16).
        /// </summary>
        public Vector3 WorldSize => Vector3.Scale(cellSize, GridSize);

        /// <summary>
        /// The result is fractional, so callers get the position inside a cell rather than a
        /// rounded index. It reverses CellToWorldPosition.
        /// </summary>
        public Vector3 WorldPositionToCell(Vector3 worldPosition)
        {
            // get position in local space
            // convert to cell position
            return transform.worldToLocalMatrix.MultiplyPoint3x4(worldPosition).ScaleDivision(cellSize);
        }

        /// <summary>
        /// Returns the cell's corner, not its center. Example: cell (2,1,3) with the default cell
        /// size gives local (3.2, 1.92, 4.8), which the transform then maps to world space.
        /// </summary>
        public Vector3 CellToWorldPosition(Vector3Int cellPosition)
        {
            var localPositionFloat = Vector3.Scale(cellPosition, cellSize);
            return transform.localToWorldMatrix.MultiplyPoint3x4(localPositionFloat);
        }

        public GridObject PlaceGridObject(
            GameObject child = null,
            Vector3Int position = default,
            Rotation rotation = Rotation.R0,
            Vector3Int size = default
        )
        {
            // The parameters default to no child, the origin, no rotation and a zero size, and the
            // created object is always marked static.
            var gridObject = GridObject.Create(this, child, position, rotation, size);
            gridObject.IsStatic = true;
            return gridObject;
        }

        public void Clear()
        {
            foreach (var gridObject in transform.GetComponentsInChildren<GridObject>())
            {
                // The ghost is also a GridObject child but is reused, so it is hidden instead of
                // destroyed.
                if (gridObject.TryGetComponent<Ghost>(out var ghost))
                    ghost.Hide();
                else
                    Destroy(gridObject.gameObject);
            }
        }

        /// <summary>
        /// Must be called everytime a parameter changes from outside the gameObject instance
        /// </summary>
        public void UpdateGridObjects()
        {

            // Every GridObject in the hierarchy recomputes itself. The CellSize setter calls this
            // so existing objects follow the new size.
            foreach (var gridObject in transform.GetComponentsInChildren<GridObject>())
            {
                gridObject.HandleGridUpdate();
            }
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            // Check mouse button '0' which corresponds to left mouse
            if (eventData.button != 0) return;

            var gridEvent = CreateGridPointerEventData(eventData);
            // A click outside the grid's cell bounds raises nothing. The same check guards OnMove.
            if (!Contains(gridEvent.position)) return;
            OnClick?.Invoke(this, gridEvent);
        }

        public void OnPointerMove(PointerEventData eventData)
        {
            // raycast on the ground catches the background of the scene, so it must be ignored
            if (eventData.pointerCurrentRaycast.worldPosition == Vector3.zero) return;

            // Checks that the raycast doesn't touch a connector visual
            if (eventData.pointerCurrentRaycast.gameObject.TryGetComponent<ConnectorVisuals>(out _)) return;

            var gridEvent = CreateGridPointerEventData(eventData);
            if (!Contains(gridEvent.position)) return;
            OnMove?.Invoke(this, gridEvent);
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            var gridEvent = CreateGridPointerEventData(eventData);
            // Exit is raised without a bounds check, wherever the last hit point was.
            OnExit?.Invoke(this, gridEvent);
        }

        /// <summary>
        /// Bounds run from the origin to gridSize in cell units, matching the fractional positions
        /// from WorldPositionToCell. With a 10×10×10 grid, (9.5, 0, 3.2) is inside and (10.5, 0,
        /// 3.2) is not.
        /// </summary>
        private bool Contains(Vector3 position)
        {
            var bounds = new Bounds();
            bounds.SetMinMax(Vector3.zero, gridSize);
            return bounds.Contains(position);
        }

        private GridPointerEventData CreateGridPointerEventData(PointerEventData eventData)
        {
            var gridEvent = new GridPointerEventData();
            gridEvent.position = WorldPositionToCell(eventData.pointerCurrentRaycast.worldPosition);

            var worldNormal = eventData.pointerCurrentRaycast.worldNormal;
            // The normal is rotated into the grid's local frame, so it can be compared with cell
            // axes whatever the grid's orientation.
            gridEvent.normal = transform.InverseTransformDirection(worldNormal);

            var go = eventData.pointerCurrentRaycast.gameObject;
            // The raycast may hit nothing. GetComponentInParent also finds the GridObject when the
            // hit collider belongs to one of its children.
            if (go)
                gridEvent.gridObject = go.GetComponentInParent<GridObject>();
            else
                gridEvent.gridObject = null;

            return gridEvent;
        }

        #region Gizmos

        private void OnDrawGizmosSelected()
        {
        }

        private void OnDrawGizmos()
        {
            DrawBoundsBordersGridGizmos(Vector3Int.zero, gridSize);
        }

        /// <summary>
        /// Draws every cell line: for each axis, one line per crossing of the other two axes' grid
        /// planes. Example: gridSize (2,1,1) needs 2×2 lines along x, 3×2 along y and 3×2 along z,
        /// which is 16 lines or 32 points.
        /// </summary>
        private void DrawFullGridGizmos()
        {
            if(gridSize.HasZeroComponent())
                return;

            Vector3[] pointList = new Vector3[((gridSize.y + 1) * (gridSize.z + 1) + (gridSize.x + 1) * (gridSize.z + 1) + (gridSize.x + 1) * (gridSize.y + 1)) * 2];
            int i = 0;

            for (int y = 0; y <= gridSize.y; y++)
            {
                for (int z = 0; z <= gridSize.z; z++)
                {
                    pointList[i] = CellToWorldPosition(new Vector3Int(0, y, z));
                    pointList[i + 1] = CellToWorldPosition(new Vector3Int(gridSize.x, y, z));
                    i += 2;
                }
            }

            for (int x = 0; x <= gridSize.x; x++)
            {
                for (int z = 0; z <= gridSize.z; z++)
                {
                    pointList[i] = CellToWorldPosition(new Vector3Int(x, 0, z));
                    pointList[i + 1] = CellToWorldPosition(new Vector3Int(x, gridSize.y, z));
                    i += 2;
                }
            }

            for (int x = 0; x <= gridSize.x; x++)
            {
                for (int y = 0; y <= gridSize.y; y++)
                {
                    pointList[i] = CellToWorldPosition(new Vector3Int(x, y, 0));
                    pointList[i + 1] = CellToWorldPosition(new Vector3Int(x, y, gridSize.z));
                    i += 2;
                }
            }

            Gizmos.DrawLineList(pointList);
        }

        /// <summary>
        /// Corners are unit-cube vertices scaled by size and offset by origin in cell units, then
        /// converted to world space, so the box follows the grid transform.
        /// </summary>
        public void DrawBoundsBordersGridGizmos(Vector3Int origin, Vector3Int size)
        {
            if(gridSize.HasZeroComponent())
                return;
            // Define the 8 corners of the bounds in local space.
            // X, Y are width & height, Z is depth.
            Vector3Int[] localCorners = {
                new Vector3Int(0, 0, 0), // Bottom-left-front
                new Vector3Int(1, 0, 0), // Bottom-right-front
                new Vector3Int(1, 0, 1), // Bottom-right-back
                new Vector3Int(0, 0, 1), // Bottom-left-back
                new Vector3Int(0, 1, 0), // Top-left-front
                new Vector3Int(1, 1, 0), // Top-right-front
                new Vector3Int(1, 1, 1), // Top-right-back
                new Vector3Int(0, 1, 1), // Top-left-back
            };

            // Corners 0, 2, 5 and 7 each pair with their three neighbours in the line list below,
            // which covers all 12 box edges once.
            var cells = new Vector3[8];
            for (int i = 0; i < localCorners.Length; i++)
            {
                cells[i] = CellToWorldPosition(origin + Vector3Int.Scale(localCorners[i], size));
            }

            // Decribing lines using the 8 points, you can add lines by duplicating existing pairs
            // Lines go by pair but order doesn't matter, {a,b,c,d} is as good as {b,a,d,c}
            Gizmos.DrawLineList(new Vector3[] {
                cells[0], cells[1], cells[0], cells[3], cells[0], cells[4],
                cells[2], cells[1], cells[2], cells[3], cells[2], cells[6],
                cells[5], cells[1], cells[5], cells[4], cells[5], cells[6],
                cells[7], cells[3], cells[7], cells[4], cells[7], cells[6]
              });
        }
        #endregion


        /// <summary>
        /// Position is in fractional cell units and normal in grid-local space. gridObject is null
        /// when nothing, or no GridObject, was hit.
        /// </summary>
        public class GridPointerEventData : EventArgs
        {
            public Vector3 position;
            public Vector3 normal;
            public GridObject gridObject;
        }
    }
}
