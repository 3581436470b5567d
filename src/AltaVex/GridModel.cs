/*
 * Wraps one LogicGrid for the rest of the game, turning edits into commands and re-raising the
 * grid's events. Size, parts set, placement and removal all go through CommandInvoker rather than
 * touching the grid directly. Listeners attach to this model once and keep receiving events when a
 * different LogicGrid is assigned, because the setter moves the subscriptions over. Selection is a
 * flag kept here alone, not on the grid.
 */
using System;
using AltaVex.Commands;
using AltaVex.Logic;
using AltaVex.Parts;
using AltaVex.PartsSets;
using UnityEngine;

namespace AltaVex
{
    public class GridModel
    {
        private bool isSelected;

        public event EventHandler<bool> Selected;

        public bool IsSelected { get => isSelected;}


        public Vector3Int Size {
            // With no grid, reading Size gives a zero vector and writing it does nothing.
            get => logicGrid != null ? logicGrid.Size : new Vector3Int();
            set
            {
                if (logicGrid != null)
                {
                    var command = new SetGridSizeCommand(LogicGrid, value);
                    CommandInvoker.Instance.Execute(command);
                }
            }
        }

        public PartsSet PartsSet
        {
            // With no grid, reading PartsSet gives null and writing it does nothing.
            get => logicGrid != null ? logicGrid.PartsSet : null;
            set
            {
                if (logicGrid != null)
                {
                    var command = new SetPartsSetCommand(LogicGrid, value);
                    CommandInvoker.Instance.Execute(command);
                }
            }
        }

        public event EventHandler<LogicGrid> LogicGridSet;
        public event EventHandler<LogicPart> LogicPartPlaced;
        public event EventHandler<LogicPart> LogicPartRemoved;
        public event EventHandler<Vector3Int> SizeChanged;
        public event EventHandler<PartsSet> PartsSetChanged;

        private LogicGrid logicGrid;

        public LogicGrid LogicGrid
        {
            get => logicGrid;
            set
            {
                // Assigning the same grid again returns early, so handlers are not subscribed
                // twice and LogicGridSet does not fire.
                if (logicGrid == value)
                    return;

                // Detaches from the old grid before switching, so the old grid's events no longer
                // reach this model's listeners.
                if (logicGrid != null)
                {
                    logicGrid.PartRemoved -= HandlePartRemoved;
                    logicGrid.PartPlaced -= HandlePartPlaced;
                    logicGrid.PartsSetChanged -= HandlePartsSetChanged;
                    logicGrid.SizeChanged -= HandleSizeChanged;
                }
                logicGrid = value;
                if (logicGrid != null)
                {
                    logicGrid.PartRemoved += HandlePartRemoved;
                    logicGrid.PartPlaced += HandlePartPlaced;
                    logicGrid.PartsSetChanged += HandlePartsSetChanged;
                    logicGrid.SizeChanged += HandleSizeChanged;
                }
                // Fires even when the new value is null, so listeners must handle a null grid.
                LogicGridSet?.Invoke(this, logicGrid);
            }
        }

        public Utility.Count RemainingCount(PartSO part)
        {
            if (part != null && logicGrid != null)
            {
                // A null part or a missing grid gives Count.Zero instead of asking the grid.
                return logicGrid.RemainingCount(part);
            }
            return Utility.Count.Zero;
        }

        public void Place(PartSO part, Vector3Int position, Rotation rotation, Color.ColorSO color)
        {
            // Without a grid the call is dropped silently, with no command created.
            if (logicGrid != null)
            {
                var command = new PlaceCommand(LogicGrid, part, position, rotation, color);
                CommandInvoker.Instance.Execute(command);
            }
        }

        public void Remove(LogicPart logicPart)
        {
            if (logicGrid != null)
            {
                var command = new RemoveCommand(LogicGrid, logicPart);
                CommandInvoker.Instance.Execute(command);
            }
        }

        public void Select()
        {
            isSelected = true;
            // Raises Selected on every call, even if the flag already had that value.
            Selected?.Invoke(this, true);
        }

        public void Unselect()
        {
            isSelected = false;
            Selected?.Invoke(this, false);
        }

        private void HandleSizeChanged(object sender, Vector3Int e)
        {
            // Forwards the original sender, so subscribers receive the LogicGrid, not this model,
            // as sender.
            SizeChanged?.Invoke(sender, e);
        }

        private void HandlePartsSetChanged(object sender, PartsSet e)
        {
            PartsSetChanged?.Invoke(sender, e);
        }

        private void HandlePartPlaced(object sender, LogicPart e)
        {
            LogicPartPlaced?.Invoke(sender, e);
        }

        private void HandlePartRemoved(object sender, LogicPart e)
        {
            LogicPartRemoved?.Invoke(sender, e);
        }
    }
}
