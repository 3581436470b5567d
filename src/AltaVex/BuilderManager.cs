/*
 * Turns pointer hits on the selected grid into a candidate cell and a placement verdict, and
 * raises an event only when one of them changes. SetPointerValues passes the position and normal
 * to the IPositionCalculator. UpdateCellPosition then asks the selected grid's LogicGrid whether
 * the current part fits there. A failed check can keep the previous valid cell when the pointer
 * has moved less than half the part's size. Each SelectionManager change to part, rotation, grid
 * size or placed parts disables that fallback and recomputes, so the verdict follows the selection
 * without new pointer input.
 */
using System;
using AltaVex.Logic;
using AltaVex.Parts;
using UnityEngine;

namespace AltaVex
{
    public class BuilderManager
    {
        private IPositionCalculator positionCalculator;

        private Vector3 lastPosition;
        private Vector3 lastNormal;
        private Vector3Int lastCellPosition;
        private Vector3Int currentCellPosition;
        private bool isHoveringOnPart;
        private bool isLastCellPositionUsable;
        private bool canPlace;
        private SelectionManager selectionManager;

        public event EventHandler<bool> HoveredPartChanged;
        public event EventHandler<Vector3Int> CellPositionChanged;
        public event EventHandler<bool> CanPlaceChanged;

        public BuilderManager(SelectionManager selectionManager, IPositionCalculator positionCalculator)
        {
            this.positionCalculator = positionCalculator;
            this.selectionManager = selectionManager;

            selectionManager.PartChanged += HandlePartChanged;
            selectionManager.RotationChanged += HandleRotationChanged;
            selectionManager.GridSizeChanged += HandleGridSizeChanged;
            selectionManager.LogicPartPlaced += HandleLogicPartPlaced;
        }

        public void SetPointerValues(Vector3 position, Vector3 normal)
        {
            // An unchanged pointer skips recalculation. The fields start as zero vectors, so a
            // first call with zero position and zero normal is skipped too.
            if (lastPosition == position && lastNormal == normal) return;
            lastPosition = position;
            lastNormal = normal;
            UpdateCellPosition();
        }

        public bool IsHoveringOnPart
        {
            get => isHoveringOnPart;
            set
            {
                if (isHoveringOnPart != value)
                {
                    isHoveringOnPart = value;
                    HoveredPartChanged?.Invoke(this, isHoveringOnPart);
                }
            }
        }

        public Vector3Int LastCellPosition
        {
            get => lastCellPosition;
            private set
            {
                if (lastCellPosition != value)
                {
                    lastCellPosition = value;
                    CellPositionChanged?.Invoke(this, lastCellPosition);
                }
            }
        }

        public bool CanPlace
        {
            get => canPlace;
            private set
            {
                if (canPlace != value)
                {
                    canPlace = value;
                    CanPlaceChanged?.Invoke(this, canPlace);
                }
            }
        }

        /// <summary>
        /// LastCellPosition keeps its old value here. CanPlace drops, and the fallback stays off
        /// until a valid cell is found again.
        /// </summary>
        public void PositionOutsideGrid()
        {
            isLastCellPositionUsable = false;
            CanPlace = false;
        }

        private void UpdateCellPosition()
        {
            currentCellPosition = positionCalculator.CalculatePosition(lastPosition, lastNormal, selectionManager.PartSize, selectionManager.GridSize);

            var grid = selectionManager.SelectedGrid;
            // With no logic grid or no part nothing can be placed, and the fallback is disabled so
            // a later failed check cannot revive an old cell.
            if (grid?.LogicGrid == null || selectionManager.Part == null)
            {
                CanPlace = false;
                isLastCellPositionUsable = false;
                return;
            }

            if (grid.LogicGrid.CanPlace(selectionManager.Part, currentCellPosition, selectionManager.Rotation))
            {
                LastCellPosition = currentCellPosition;
                isLastCellPositionUsable = true;
                CanPlace = true;
            }
            else
            {
                // On a failed check, a nearby previous valid cell keeps CanPlace true. Otherwise
                // only CanPlace changes, and LastCellPosition stays at the last valid cell.
                if (isLastCellPositionUsable && CanUseLastCellValue()) return;

                CanPlace = false;
            }
        }

        /// <summary>
        /// Near means within half the rotated part size on every axis. Example: part size (2,1,2)
        /// gives limits (1,0.5,1). Current (5,3,4) against last (4,3,4) differs by (1,0,0) and
        /// passes, while (4,4,4) differs by 1 on y and fails.
        /// </summary>
        private bool CanUseLastCellValue()
        {
            Vector3 distance = currentCellPosition - lastCellPosition;
            distance = new Vector3(Mathf.Abs(distance.x), Mathf.Abs(distance.y), Mathf.Abs(distance.z));
            Vector3 partSize = (Vector3)selectionManager.PartSize * 0.5f;

            return distance.x <= partSize.x && distance.y <= partSize.y && distance.z <= partSize.z;
        }

        /// <summary>
        /// Each selection handler first disables the fallback, because a cell that was valid for
        /// the old part, rotation, grid or occupancy may not be valid now. It then rechecks the
        /// stored pointer values.
        /// </summary>
        private void HandleGridSizeChanged(object sender, Vector3Int e)
        {
            isLastCellPositionUsable = false;
            UpdateCellPosition();
        }

        private void HandleRotationChanged(object sender, Rotation e)
        {
            isLastCellPositionUsable = false;
            UpdateCellPosition();
        }

        private void HandlePartChanged(object sender, PartSO e)
        {
            isLastCellPositionUsable = false;
            UpdateCellPosition();
        }

        private void HandleLogicPartPlaced(object sender, LogicPart e)
        {
            isLastCellPositionUsable = false;
            UpdateCellPosition();
        }
    }
}
