/*
 * Tracks connectors in a 3D grid of cells keyed by each connector's connection-area position, so
 * that connectors from different parts that meet in one cell can be paired. ConnectPart registers
 * a part's connectors and tries to pair each with one already waiting in its cell. UnconnectPart
 * undoes both steps, so it expects a part that was earlier passed to ConnectPart.
 */
using AltaVex.Logic;
using System.Collections.Generic;
using UnityEngine;

namespace AltaVex.Connectors
{
    public class ConnectionsManager
    {
        private Vector3Int size;
        private List<Connector>[,,] connectorsGrid;

        public ConnectionsManager(Vector3Int size)
        {
            // Each axis gets one extra cell, so connection positions from 0 up to the given size
            // inclusive can be indexed; a size of (2,1,3) yields a 3×2×4 grid.
            this.size = size + Vector3Int.one;
            connectorsGrid = InitializeGrid(this.size);
        }

        public BoundsInt Bounds => new BoundsInt(Vector3Int.zero, size);
        public Vector3Int Size => size;

        private List<Connector>[,,] InitializeGrid(Vector3Int size)
        {
            List<Connector>[,,] connectorsGrid = new List<Connector>[size.x, size.y, size.z];
            foreach (Vector3Int position in new BoundsInt(Vector3Int.zero, size).allPositionsWithin)
            {
                connectorsGrid[position.x, position.y, position.z] = new List<Connector>();
            }
            return connectorsGrid;
        }

        public void ConnectPart(LogicPart part)
        {
            foreach (Connector connector in part.Connectors)
            {
                Vector3Int position = connector.ConnectionArea.position;
                // A connection position outside Bounds makes this array index throw.
                List<Connector> expectionList = connectorsGrid[position.x, position.y, position.z];

                // Candidates are tried in the order they were added, and pairing stops at the
                // first one for which Connector.Connect returns true.
                foreach (Connector expectedCounter in expectionList)
                {
                    if (Connector.Connect(connector, expectedCounter))
                    {
                        break;
                    }
                }

                // The connector is added even when it was paired, so every registered connector
                // can later be found and removed by UnconnectPart.
                expectionList.Add(connector);
            }
        }

        public void UnconnectPart(LogicPart part)
        {
            foreach (Connector connector in part.Connectors)
            {
                // The pairing is undone before the cell entry is removed, so the counterpart
                // connector is released as well.
                if (connector.IsConnected)
                {
                    Connector.Unconnect(connector, connector.CounterConnector);
                }

                Vector3Int position = connector.ConnectionArea.position;
                connectorsGrid[position.x, position.y, position.z].Remove(connector);
            }
        }
    }
}
