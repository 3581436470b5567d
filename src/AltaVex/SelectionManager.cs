/*
 * Central selection state shared by the UI and the builder. It tracks the selected grid and the
 * selected placed part, and exposes the values a user edits. Grid size and parts set are forwarded
 * to the selected GridModel. Rotation, color and part come from the selected part when the game is
 * in the Selecting state with a part selected, and from a ValuesManager otherwise. Events from the
 * grid, the selected part and the ValuesManager are re-raised as this object's own events, and
 * switching grid, part or game state raises the current values again so listeners can refresh.
 */
using System;
using AltaVex.Color;
using AltaVex.Commands;
using AltaVex.GameStates;
using AltaVex.Logic;
using AltaVex.Parts;
using AltaVex.PartsSets;
using UnityEngine;

namespace AltaVex
{
    /// <summary>
    /// Make the history of a user selections
    /// </summary>
    public class SelectionManager
    {
        // Events for UIs and AbstractView
        public event EventHandler<Rotation> RotationChanged;
        public event EventHandler<ColorSO> ColorChanged;
        public event EventHandler<ColorPaletteSO> ColorPaletteChanged;
        public event EventHandler<PartSO> PartChanged;
        public event EventHandler<Vector3Int> GridSizeChanged;
        public event EventHandler<PartsSet> PartsSetChanged;
        public event EventHandler<LogicPart> SelectedPartChanged;
        public event EventHandler<LogicPart> LogicPartPlaced;
        public event EventHandler<LogicPart> LogicPartRemoved;

        /// <summary>
        /// Represents the curent selected grid
        /// </summary>
        private GridModel selectedGrid;

        /// <summary>
        /// Represents the curent selected part of the grid.
        /// </summary>
        private LogicPart selectedPart;

        private GameStateManager gameStateManager;
        private ValuesManager valuesManager;

        /// <summary>
        /// The ValuesManager is created and owned here and never replaced, so these subscriptions
        /// last for the object's lifetime.
        /// </summary>
        public SelectionManager(GameStateManager gameStateManager)
        {
            valuesManager = new ValuesManager();
            this.gameStateManager = gameStateManager;

            valuesManager.ColorChanged += HandleColorChanged;
            valuesManager.RotationChanged += HandleRotationChanged;
            valuesManager.PartChanged += HandlePartChanged;
            valuesManager.ColorPaletteChanged += HandleColorPaletteChanged;

            gameStateManager.GameStateChanged += HandleGameStateChanged;
        }

        public GridModel SelectedGrid
        {
            get => selectedGrid;
            set
            {
                if (selectedGrid == value)
                    return;

                // The previous grid is unsubscribed and unselected before the swap, so only the
                // current grid's events reach listeners.
                if (selectedGrid != null)
                {
                    selectedGrid.LogicGridSet -= HandleLogicGridSet;
                    selectedGrid.LogicPartPlaced -= HandleLogicPartPlaced;
                    selectedGrid.LogicPartRemoved -= HandleLogicPartRemoved;
                    selectedGrid.SizeChanged -= HandleSizeChanged;
                    selectedGrid.PartsSetChanged -= HandlePartsSetChanged;
                    selectedGrid.Unselect();
                }

                selectedGrid = value;

                if (selectedGrid != null)
                {
                    selectedGrid.LogicGridSet += HandleLogicGridSet;
                    selectedGrid.LogicPartPlaced += HandleLogicPartPlaced;
                    selectedGrid.LogicPartRemoved += HandleLogicPartRemoved;
                    selectedGrid.SizeChanged += HandleSizeChanged;
                    selectedGrid.PartsSetChanged += HandlePartsSetChanged;
                    selectedGrid.Select();
                }

                // Runs even when the new grid is null. That clears the selected part and announces
                // a null parts set and a zero size.
                OnSelectedGridChanged();
            }
        }

        public LogicPart SelectedPart
        {
            get => selectedPart;
            set
            {
                if (selectedPart == value)
                    return;

                // Color is the only change followed on the selected part, and it is routed to
                // ColorChanged.
                if (selectedPart != null)
                {
                    selectedPart.ColorChanged -= HandleColorChanged;
                }

                selectedPart = value;

                if (selectedPart != null)
                {
                    selectedPart.ColorChanged += HandleColorChanged;
                }

                OnSelectedPartChanged();
            }
        }

        #region Delegate to selected grid

        public Vector3Int Size
        {
            get => selectedGrid == null ? default : selectedGrid.Size;
            set
            {
                if (selectedGrid != null)
                    selectedGrid.Size = value;
            }
        }

        public PartsSet PartsSet
        {
            get => selectedGrid == null ? null : selectedGrid.PartsSet;
            set
            {
                if (selectedGrid != null)
                    selectedGrid.PartsSet = value;
            }
        }

        #endregion

        #region Delegate to ValuesManager or SelectedPart

        public Rotation Rotation
        {
            // While a placed part is selected in Selecting mode, rotation and part are read-only
            // here and writes are ignored.
            get => UseSelectedValues() ? selectedPart.Rotation : valuesManager.Rotation;
            set
            {
                if (!UseSelectedValues() && valuesManager != null)
                    valuesManager.Rotation = value;
            }
        }

        public ColorSO Color
        {
            get => UseSelectedValues() ? selectedPart.Color : valuesManager.Color;
            set
            {
                // A selected part's color changes through a ChangeColorCommand run by the
                // CommandInvoker. Any ColorChanged the part raises reaches listeners through
                // HandleColorChanged.
                if (UseSelectedValues())
                {
                    var command = new ChangeColorCommand(selectedPart, value);
                    CommandInvoker.Instance.Execute(command);
                }
                else if (valuesManager != null)
                    valuesManager.Color = value;
            }
        }

        public PartSO Part
        {
            get => UseSelectedValues() ? selectedPart.Part : valuesManager.Part;
            set
            {
                if (!UseSelectedValues() && valuesManager != null)
                    valuesManager.Part = value;
            }
        }

        #endregion

        /// <summary>
        /// Footprint of the current part after RotationMethods.RotatedSize applies the rotation. It
        /// is zero when there is no part, and BuilderManager uses it to bound its fallback cell.
        /// </summary>
        public Vector3Int PartSize => Part == null ? Vector3Int.zero : RotationMethods.RotatedSize(Rotation, Part.Size);

        public Vector3Int GridSize => selectedGrid == null ? Vector3Int.zero : selectedGrid.Size;

        public ColorPaletteSO ColorPalette => UseSelectedValues() ? selectedPart.Part.ColorPalette : valuesManager.ColorPalette;

        /// <summary>
        /// The selected part's values win only in the Selecting state. In any other state the
        /// ValuesManager supplies them, even if a part is still selected.
        /// </summary>
        private bool UseSelectedValues() => selectedPart != null && gameStateManager.IsCurrentState(GameState.Selecting);

        private void HandlePartsSetChanged(object sender, PartsSet e) => PartsSetChanged?.Invoke(this, e);

        private void HandleSizeChanged(object sender, Vector3Int e) => GridSizeChanged?.Invoke(this, e);

        private void HandleColorChanged(object sender, ColorSO e) => ColorChanged?.Invoke(this, e);

        private void HandleColorPaletteChanged(object sender, ColorPaletteSO e) => ColorPaletteChanged?.Invoke(this, e);

        private void HandlePartChanged(object sender, PartSO e) => PartChanged?.Invoke(this, e);

        private void HandleRotationChanged(object sender, Rotation e) => RotationChanged?.Invoke(this, e);

        private void HandleLogicPartRemoved(object sender, LogicPart e) => LogicPartRemoved?.Invoke(this, e);

        private void HandleLogicPartPlaced(object sender, LogicPart e) => LogicPartPlaced?.Invoke(this, e);

        /// <summary>
        /// Replacing the grid's LogicGrid is handled like selecting a new grid: the selected part
        /// is cleared and the parts set and size are announced again.
        /// </summary>
        private void HandleLogicGridSet(object sender, LogicGrid e) => OnSelectedGridChanged();

        /// <summary>
        /// A state change can switch the source of Part, ColorPalette, Color and Rotation between
        /// the selected part and the ValuesManager, so all four are raised again with their new
        /// values.
        /// </summary>
        private void HandleGameStateChanged(object sender, GameState e)
        {
            PartChanged?.Invoke(this, Part);
            ColorPaletteChanged?.Invoke(this, ColorPalette);
            ColorChanged?.Invoke(this, Color);
            RotationChanged?.Invoke(this, Rotation);
        }

        private void OnSelectedPartChanged()
        {
            SelectedPartChanged?.Invoke(this, selectedPart);
            PartChanged?.Invoke(this, Part);
            ColorPaletteChanged?.Invoke(this, ColorPalette);
            ColorChanged?.Invoke(this, Color);
            RotationChanged?.Invoke(this, Rotation);
        }

        private void OnSelectedGridChanged()
        {
            // The selected part is cleared first so that Part reads and writes the ValuesManager
            // below. A part missing from the new grid's parts set is then cleared, which also
            // clears its palette and color in the ValuesManager.
            SelectedPart = null;

            // Overrides the (maybe) invalid value
            if (Part != null && PartsSet != null && !PartsSet.Contains(Part))
                Part = null;

            PartsSetChanged?.Invoke(this, PartsSet);
            GridSizeChanged?.Invoke(this, Size);
        }
    }
}
