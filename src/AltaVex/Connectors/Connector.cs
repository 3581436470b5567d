/*
 * A connection point on a placed part, identified by its index in the part's connector data. Two
 * connectors link symmetrically, each holding the other as its counter connector. Connect and
 * Unconnect keep both sides in step, and the change event fires on each side. Geometry comes from
 * the part's ConnectorData, moved into grid space by the part's position.
 */
using AltaVex.CounterConnectors;
using AltaVex.Logic;
using AltaVex.Parts;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace AltaVex.Connectors
{
    public class Connector
    {
        protected int connectorIndex;
        protected LogicPart logicPart;
        protected Connector counterConnector;

        /// <summary>
        /// Raised with true on connect and false on disconnect, only when the counter connector
        /// actually changes.
        /// </summary>
        public event EventHandler<bool> IsConnectedChanged;

        public Connector(int connectorIndex, LogicPart part)
        {
            this.connectorIndex = connectorIndex;
            logicPart = part;
        }       

        public int ConnectorIndex
        {
            get { return connectorIndex; }
        }
        public bool IsConnected
        {
            get { return (counterConnector != null); }
        }
        public ConnectorData ConnectorData
        {
            get { return logicPart.GetConnectorData(connectorIndex); }
        }

        public virtual Connector CounterConnector
        {
            get { return counterConnector; }
            protected set
            {
                // Setting the same value is ignored, so the event does not fire twice.
                if (counterConnector == value) 
                    return;

                counterConnector = value;
                IsConnectedChanged?.Invoke(this, counterConnector != null);
            }
        }      
        public BoundsInt ConnectionArea
        {
            get
            {
                BoundsInt newConnectionArea = ConnectorData.ConnectionArea;
                // Shifts the part-relative area by the part's grid position; connectors on two
                // parts match only when these grid-space areas are equal.
                newConnectionArea.position += logicPart.Position;
                return newConnectionArea;
            }
        }
        public BoundsInt ConnectorBounds
        {
            get
            {
                BoundsInt newConnectorBounds = ConnectorData.ConnectorBounds;
                newConnectorBounds.position += logicPart.Position;
                return newConnectorBounds;
            }
        }

        /// <summary>
        /// Both sides are set, so one call links the pair; a failed check changes nothing and
        /// returns false.
        /// </summary>
        public static bool Connect(Connector a, Connector b)
        {
            if (CanConnect(a, b))
            {
                a.CounterConnector = b;
                b.CounterConnector = a;
                return true;
            }

            return false;
        }

        public static bool Unconnect(Connector a, Connector b)
        {
            // Only a pair linked to each other can be split; trying to unlink a connector from
            // some third connector returns false.
            if (AreConnected(a, b))
            {
                a.CounterConnector = null;
                b.CounterConnector = null;
                return true;
            }

            return false;
        }

        public static bool CanConnect(Connector a, Connector b)
        {
            if (a == null || b == null || a.IsConnected || b.IsConnected)
                return false;

            ConnectorData dataA = a.ConnectorData;
            ConnectorData dataB = b.ConnectorData;

            // Each side declares the type and rotation its partner must have. The counter type and
            // rotation that a expects must equal b's actual ones, and both connection areas must
            // cover the same cells.
            return (dataA.CounterConnectorType == dataB.ConnectorType && dataA.CounterConnectorRotation == dataB.Rotation &&
                a.ConnectionArea == b.ConnectionArea);
        }

        public static bool AreConnected(Connector a, Connector b)
        {
            if (a == null || b == null || !a.IsConnected || !b.IsConnected)
                return false;

            return (a.CounterConnector == b && b.CounterConnector == a);
        }

        /// <summary>
        /// Asks the other part which placements of it fit this connector's type and rotation; none
        /// fit gives an empty list.
        /// </summary>
        public IList<CounterConnectorPartTransform> GetCounterConnectorPartTransforms(PartSO counterConnectorPart)
        {
            return counterConnectorPart.CounterConnectorPartTransformsData.GetCounterConnectorPartTransforms(
                    ConnectorData.ConnectorType, ConnectorData.Rotation)?.PartTransforms ?? Array.Empty<CounterConnectorPartTransform>();
        }

    }
}
