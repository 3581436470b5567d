/*
 * Owns the placed parts of one grid and keeps the part set, space occupancy, per-part counts and
 * connector pairings in step. Placement goes through CanPlace, then PlacePart updates every store
 * and raises PartPlaced. Removal mirrors this and raises PartRemoved. Resizing and changing the
 * parts set rebuild or clear this state and announce it through their own events.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace AltaVex.Logic
{
    public class LogicGrid
    {
        private HashSet<LogicPart> logicParts;
        private Space.SpacePositioningManager spacePositioningManager;
        private PartsCountsManager partsCountsManager;
        private Connectors.ConnectionsManager connectionsManager;
        private RunManager runManager;

        public event EventHandler<LogicPart> PartPlaced;
        public event EventHandler<LogicPart> PartRemoved;
        public event EventHandler<Vector3Int> SizeChanged;
        public event EventHandler<PartsSets.PartsSet> PartsSetChanged;

        public LogicGrid(Vector3Int size, PartsSets.PartsSet partsSet)
        {
            logicParts = new HashSet<LogicPart>();
            spacePositioningManager = new Space.SpacePositioningManager(size);
            // The connections manager receives the same size and adds one cell per axis internally
            // for connection positions on the far faces.
            connectionsManager = new Connectors.ConnectionsManager(size);
            partsCountsManager = new PartsCountsManager(partsSet);
            runManager = new RunManager();
        }

        public ICollection<LogicPart> Parts => logicParts;


        public Vector3Int Size
        {
            get => spacePositioningManager.Size;
            set
            {
                // Sizes equal to the current one or with a negative component are ignored without
                // raising SizeChanged.
                if (Size != value && !Utility.Vector3IntExtensions.HasNegativeComponent(value))
                {
                    ChangeSize(value);
                }
            }
        }

        public PartsSets.PartsSet PartsSet
        {
            get => partsCountsManager.PartsSet;
            set
            {
                if (value != null && PartsSet != value)
                {
                    // All parts are removed before the switch, so their counts are decremented in
                    // the old set's counters.
                    RemoveAllParts();
                    partsCountsManager.PartsSet = value;
                    PartsSetChanged?.Invoke(this, PartsSet);
                }
            }
        }

        public Utility.Count RemainingCount(Parts.PartSO part)
        {
            return partsCountsManager.RemainingCount(part);
        }

        public bool CanPlace(Parts.PartSO part, Vector3Int position, Rotation rotation)
        {
            if (part == null)
            {
                return false;
            }
            // Floor parts may go only at y == 0 and every other part only above it; the XOR
            // rejects both mismatches.
            if ((position.y == 0) ^ part.IsFloorPart)
            {
                return false;
            }
            // Count availability is checked before space, so a part that has run out is rejected
            // without a space query.
            return partsCountsManager.IsAvailable(part) && spacePositioningManager.CanPlace(position, rotation, part.VolumeData);
        }

        public bool ContainsPart(LogicPart logicPart)
        {
            return logicParts.Contains(logicPart);
        }

        public List<LogicPart> GetPart(Vector3Int position)
        {
            return spacePositioningManager.GetObjects(position);
        }

        private LogicPart PlacePart(Parts.PartSO part, Vector3Int position, Rotation rotation, Color.ColorSO color = null)
        {
            if (color == null)
            {
                color = part.DefaultColor;
            }
            LogicPart logicPart = new LogicPart(part, position, rotation, color);

            // Space, part set, count and connections are all updated before PartPlaced fires, so
            // handlers see a fully registered part.
            spacePositioningManager.Place(logicPart);
            logicParts.Add(logicPart);
            partsCountsManager.Increment(part);
            connectionsManager.ConnectPart(logicPart);

            PartPlaced?.Invoke(this, logicPart);

            return logicPart;
        }


        public bool TryPlacePart(out LogicPart logicPart, Parts.PartSO part, Vector3Int position, Rotation rotation, Color.ColorSO color = null)
        {
            if (!CanPlace(part, position, rotation))
            {
                logicPart = null;
                return false;
            }

            logicPart = PlacePart(part, position, rotation, color);
            return true;
        }


        private void RemovePart(LogicPart logicPart)
        {
            // The part leaves every store before Removing and PartRemoved fire, so handlers no
            // longer find it in the grid.
            logicParts.Remove(logicPart);
            spacePositioningManager.Remove(logicPart);
            partsCountsManager.Decrement(logicPart.Part);
            connectionsManager.UnconnectPart(logicPart);

            logicPart.OnRemoving();

            PartRemoved?.Invoke(this, logicPart);
        }

        public bool TryRemovePart(LogicPart logicPart)
        {
            if (!ContainsPart(logicPart))
            {
                return false;
            }
            RemovePart(logicPart);
            return true;
        }

        private void RemoveAllParts()
        {
            // Removing while enumerating the HashSet would throw, so the parts are copied first.
            List<LogicPart> logicPartsCopy = new List<LogicPart>();
            foreach (LogicPart logicPart in logicParts)
            {
                logicPartsCopy.Add(logicPart);
            }
            foreach (LogicPart logicPart in logicPartsCopy)
            {
                RemovePart(logicPart);
            }
        }

        private void ChangeSize(Vector3Int newSize)
        {
            // New managers are built at the new size, and each existing part is either moved into
            // them or queued for removal.
            Space.SpacePositioningManager newSpacePositioningManager = new Space.SpacePositioningManager(newSize);
            Connectors.ConnectionsManager newConnectionsManager = new Connectors.ConnectionsManager(newSize);

            List<LogicPart> logicPartsToRemove = new List<LogicPart>();
            foreach (LogicPart logicPart in logicParts)
            {
                if (newSpacePositioningManager.CanPlace(logicPart.Position, logicPart.Rotation, logicPart.VolumeData))
                {
                    newSpacePositioningManager.Place(logicPart);
                    newConnectionsManager.ConnectPart(logicPart);
                }
                else
                {
                    logicPartsToRemove.Add(logicPart);
                }
            }

            // Removal runs before the fields are swapped, so RemovePart clears these parts from
            // the old managers, where they were registered.
            foreach (LogicPart logicPart in logicPartsToRemove)
            {
                RemovePart(logicPart);
            }

            spacePositioningManager = newSpacePositioningManager;
            connectionsManager = newConnectionsManager;

            SizeChanged?.Invoke(this, Size);
        }

        /// <summary>
        /// The copy keeps size, parts set and only the floor parts; a floor part that fails
        /// CanPlace in the copy is skipped silently.
        /// </summary>
        public LogicGrid EmptyCopy()
        {
            LogicGrid emptyCopy = new LogicGrid(Size, PartsSet);
            foreach (LogicPart logicPart in logicParts)
            {
                if(logicPart.Part.IsFloorPart)
                {
                    emptyCopy.TryPlacePart(out _, logicPart.Part, logicPart.Position, logicPart.Rotation, logicPart.Color);
                }
            }
            return emptyCopy;
        }
    }
}
