/*
 * Animates a grid-placed object from its current local pose toward targets derived from integer
 * grid coordinates, size and rotation. Setting Position, Size or Rotation only recomputes a target
 * and clears an updated flag. Update then eases the object's local position and the child's
 * rotation and offset each frame, until they come within a snap threshold, where they snap and the
 * flag is set again. The object's local scale equals the grid cell size, so the child offset is
 * measured in cells. Changes in moving state raise StartedMoving and StoppedMoving, but static
 * objects raise neither and jump straight to their targets.
 */
using AltaVex.Commands;
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace AltaVex {
    public class GridObject : MonoBehaviour, IPointerDownHandler, IPointerMoveHandler {
        [SerializeField] private float positionDuration = 0.5f;
        [SerializeField] private float rotationDuration = 0.5f;

        [SerializeField] private float positionSnapThreshold = 0.01f;
        [SerializeField] private float rotationSnapThreshold = 0.1f;

        [SerializeField] private bool drawGizmo;
        /// <summary>
        /// While these flags are true, Update skips the smoothing for the object or for the child;
        /// every target change sets them back to false.
        /// </summary>
        [SerializeField] private bool isTransformUpdated;
        [SerializeField] private bool isChildTransformUpdated;

        [SerializeField] private bool isStatic;
        private bool isMoving;

        private GridView grid;
        private GameObject child;

        private Vector3Int size;
        private Vector3Int gridPosition;
        private Rotation rotation;

        private Vector3 currentPosition;
        private Vector3 targetPosition;
        private Vector3 currentPositionVelocity;

        private float currentChildRotation;
        private float targetChildRotation;
        private float currentChildRotationVelocity;

        private Vector3 currentChildPosition;
        private Vector3 targetChildPosition;
        private Vector3 currentChildPositionVelocity;

        /// <summary>
        /// StartedMoving fires on the first smoothing frame and StoppedMoving fires when the
        /// position snaps; child rotation and offset do not affect either event.
        /// </summary>
        public EventHandler StartedMoving;
        public EventHandler StoppedMoving;
        public GridView Grid {
            get { return this.grid; }
            set {
                if (grid != value) {
                    grid = value;
                    if (grid != null) {
                        // Position targets are local to the grid transform, so the object is
                        // reparented before its target is recomputed and snapped.
                        transform.parent = grid.transform;
                        HandleGridUpdate();
                    }
                }
            }
        }

        public GameObject Child {
            get { return this.child; }
            set {
                if (child != value) {
                    child = value;
                    if (child != null) {
                        // With worldPositionStays false, the child keeps no world pose and takes
                        // the current animated offset and yaw immediately.
                        child.transform.SetParent(transform, false);
                        child.transform.localPosition = currentChildPosition;
                        child.transform.localEulerAngles = new Vector3(0, currentChildRotation, 0);
                    }
                }
            }
        }
        public Vector3Int Position {
            get { return this.gridPosition; }
            set {
                if (gridPosition != value) {
                    gridPosition = value;
                    UpdateTargetValue();
                }
            }
        }
        public Vector3Int Size {
            get { return this.size; }
            set {
                if (size != value) {
                    size = value;
                    UpdateChildTargetValue();
                }
            }
        }
        public Rotation Rotation {
            get { return this.rotation; }
            set {
                if (rotation != value) {
                    rotation = value;
                    UpdateChildTargetValue();
                }
            }
        }

        public bool IsStatic { get => isStatic; set => isStatic = value; }
        public bool IsMoving 
        { 
            get { return isMoving; } 
            set 
            {                 
                // Only real transitions on non-static objects change the flag and raise an event.
                if (isStatic || isMoving == value)
                    return;

                isMoving = value;

                if (isMoving)
                    StartedMoving?.Invoke(this, EventArgs.Empty);
                else
                    StoppedMoving?.Invoke(this, EventArgs.Empty); 
            }
        }

        /// <summary>
        /// Grid is assigned before Position, so the first HandleGridUpdate snaps to the default
        /// coordinates. Position then only sets a new target, and Start snaps to it before the
        /// first Update, so a new object appears in place without sliding. Arguments equal to the
        /// current field values do not trigger their setters.
        /// </summary>
        public static GridObject Create(GridView grid, GameObject child = null, Vector3Int position = new Vector3Int(), Rotation rotation = global::Rotation.R0, Vector3Int size = new Vector3Int()) {
            GameObject container = new GameObject("GridObject");
            GridObject gridObject = container.AddComponent<GridObject>();

            if (child != null)
            {
                // Component.name renames the GameObject, for example to "GridObject(Lamp)"; the
                // child is cloned, so the passed object is left untouched.
                gridObject.name = container.name + "(" + child.name + ")";
                gridObject.Child = Instantiate(child);
            }
                
            gridObject.Grid = grid;
            gridObject.Position = position;
            gridObject.Rotation = rotation;
            gridObject.Size = size;

            return gridObject;
        }

        void Start() {
            SnapTransformToTarget();

            if (child != null)
                SnapChildTransformToTarget();
        }

        void Update() {

            // GetComponentInParent checks this object and its ancestors, so moving the object
            // under another GridView in the hierarchy makes it adopt that grid.
            if (GetComponentInParent<GridView>() != grid) {
                Grid = GetComponentInParent<GridView>();
            }

            if (!IsTransformUpdated())
                UpdateTransform();

            if (!IsChildTransformUpdated())
                UpdateChildTransform();
        }



        /// <summary>
        /// Setting IsMoving to false here is what raises StoppedMoving once a slide settles.
        /// </summary>
        public void SnapTransformToTarget() {
            currentPosition = targetPosition;
            this.transform.localPosition = targetPosition;

            isTransformUpdated = true;
            IsMoving = false;
        }

        public void SnapChildTransformToTarget() {
            currentChildRotation = targetChildRotation;
            child.transform.localEulerAngles = new Vector3(0, targetChildRotation, 0);
            currentChildPosition = targetChildPosition;
            child.transform.localPosition = targetChildPosition;

            isChildTransformUpdated = true;
        }

        private bool IsTransformUpdated() {
            if (isTransformUpdated) {
                return true;
            }

            // Within positionSnapThreshold of the target (0.01 by default), the remaining distance
            // is jumped in a single step.
            if (Vector3.Distance(currentPosition, targetPosition) < positionSnapThreshold) {
                SnapTransformToTarget();
                return true;
            }

            return false;
        }

        private bool IsChildTransformUpdated() {
            if (isChildTransformUpdated || child == null)
                return true;

            // The minus-360 term catches an angle just under 360 matching a 0 target.
            if (Vector3.Distance(currentChildPosition, targetChildPosition) < rotationSnapThreshold && 
                (Mathf.Abs(currentChildRotation - targetChildRotation) < rotationSnapThreshold || 
                Mathf.Abs(currentChildRotation - 360 - targetChildRotation) < rotationSnapThreshold)) {
                SnapChildTransformToTarget();
                return true;
            }

            return false;
        }

        public void HandleGridUpdate() {
            // The grid's cell size becomes the object's local scale, so one local unit of the
            // child equals one cell; for example, cells of (2,0.5,2) become a scale of (2,2,2).
            Vector3 cellSize = grid.CellSize;
            // keeps object shaped as a rigid ball
            if (cellSize.x == cellSize.z)
                cellSize.y = cellSize.x;
            this.transform.localScale = cellSize;

            UpdateTargetValue();
            // A grid change jumps to the new place instead of animating.
            SnapTransformToTarget();
        }

        private void UpdateTargetValue() {
            if (grid == null) { 
                return; 
            }

            // Component-wise product in grid-local space: position (3,0,2) with cells of (2,1,2)
            // gives (6,0,4).
            targetPosition = Vector3.Scale(gridPosition, grid.CellSize);
            isTransformUpdated = false;
        }

        private void UpdateChildTargetValue() {
            targetChildRotation = RotationMethods.GetAngle(rotation);
            // The child is offset by half its rotated footprint, with y dropped, so it sits
            // centred over its cells: a rotated size of (4,1,2) gives an offset of (2,0,1) cells.
            targetChildPosition = RotationMethods.RotatedSize(rotation, size);
            targetChildPosition/=2;
            targetChildPosition.y = 0;
            isChildTransformUpdated = false;
        }

        private void UpdateTransform() {
            if (isStatic) {
                SnapTransformToTarget();
                return;
            }

            if (!isMoving) {
                IsMoving = true;
            }

            // SmoothDamp carries the velocity between frames through currentPositionVelocity;
            // positionDuration is the approximate time the object takes to arrive.
            currentPosition = Vector3.SmoothDamp(currentPosition, targetPosition, ref currentPositionVelocity, positionDuration);
            this.transform.localPosition = currentPosition;
        }

        private void UpdateChildTransform() {
            if (child == null)
                return;

            if (isStatic) {
                SnapChildTransformToTarget();
                return;
            }

            // Wrapping into [0, 360) first turns, for example, -10 into 350. SmoothDampAngle then
            // takes the shorter way round to the target.
            currentChildRotation = Mathf.Repeat(currentChildRotation, 360f);
            currentChildRotation = Mathf.SmoothDampAngle(currentChildRotation, targetChildRotation, ref currentChildRotationVelocity, rotationDuration);
            child.transform.localEulerAngles = new Vector3(0, currentChildRotation, 0);

            currentChildPosition = Vector3.SmoothDamp(currentChildPosition, targetChildPosition, ref currentChildPositionVelocity, rotationDuration);
            child.transform.localPosition = currentChildPosition;

        }

        private void OnDrawGizmos() {
            if (drawGizmo && grid != null) {
                // Draws the occupied cells using the rotated footprint, the same size used for the
                // child offset.
                grid.DrawBoundsBordersGridGizmos(gridPosition, RotationMethods.RotatedSize(rotation, size));
            }
        }

        /// <summary>
        /// Presses and moves on a placed object are forwarded to the grid, so they are handled as
        /// if they were on the grid itself.
        /// </summary>
        public void OnPointerDown(PointerEventData eventData) {
            grid.OnPointerDown(eventData);
        }

        public void OnPointerMove(PointerEventData eventData) {
            grid.OnPointerMove(eventData);
        }
    }
}
