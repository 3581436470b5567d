/*
 * Precomputes, for each connector type and rotation a part set offers, the ways a part from that
 * set can be placed so that one of its connectors becomes the counterpart of a connector sitting
 * at the origin. The outer data object builds one CounterConnectorPartTransforms per type and
 * rotation and keeps only those with at least one match. Each of those scans every part rotation
 * and every connector index for a matching counter type and rotation.
 * GetCounterConnectorPartTransforms then answers lookups from the stored array.
 */
using AltaVex.Connectors;
using AltaVex.Utility;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace AltaVex.CounterConnectors
{
    [Serializable]
    public class CounterConnectorPartTransformsData
    {
        [SerializeField]
        CounterConnectorPartTransforms[] counterConnectorPartTransformsData;

        public CounterConnectorPartTransformsData(RotationalSymmetry partSymmetry, ConnectorsData connectorsData)
        {
            List<CounterConnectorPartTransforms> counterConnectorPartTransformsList = new List<CounterConnectorPartTransforms>();
            // Every rotation in a connector type's symmetry is tried, so a type with four distinct
            // rotations produces up to four entries.
            foreach (ConnectorType connectorType in connectorsData.ConnectorTypes)
            {
                foreach (Rotation connectorRotation in connectorType.Symmetry.GetRotations())
                {
                    CounterConnectorPartTransforms counterConnectorPartTransforms = new CounterConnectorPartTransforms(connectorType, connectorRotation, connectorsData, partSymmetry);
                    // Combinations with no matching connector are dropped, so lookups for them
                    // find nothing.
                    if (counterConnectorPartTransforms.PartTransforms.Count != 0)
                    {
                        counterConnectorPartTransformsList.Add(counterConnectorPartTransforms);
                    }
                }
            }
            counterConnectorPartTransformsData = counterConnectorPartTransformsList.ToArray();
        }

        public CounterConnectorPartTransforms GetCounterConnectorPartTransforms(ConnectorType connectorType, Rotation connectorRotation)
        {
            // Array.Find returns the first entry matching both type and rotation, or null when the
            // combination was dropped in the constructor.
            return Array.Find(counterConnectorPartTransformsData, t => t.ConnectorType == connectorType && t.ConnectorRotation == connectorRotation);
        }
    }

    /// <summary>
    /// One connector type and rotation together with every part placement that offers a counterpart
    /// connector for it.
    /// </summary>
    [Serializable]
    public class CounterConnectorPartTransforms
    {
        [SerializeField]
        ConnectorType connectorType;
        [SerializeField]
        Rotation connectorRotation;
        [SerializeField]
        List<CounterConnectorPartTransform> partTransforms;

        public ConnectorType ConnectorType => connectorType;
        public Rotation ConnectorRotation => connectorRotation;
        /// <summary>
        /// Callers get a read-only wrapper and cannot change the computed list.
        /// </summary>
        public IList<CounterConnectorPartTransform> PartTransforms => partTransforms.AsReadOnly();

        public CounterConnectorPartTransforms(ConnectorType connectorType, Rotation connectorRotation, ConnectorsData connectorsData, RotationalSymmetry partSymmetry)
        {
            this.connectorType = connectorType;
            this.connectorRotation = connectorRotation;

            List<CounterConnectorPartTransform> partTransforms = new List<CounterConnectorPartTransform>();
            // A probe connector at the origin with the requested type and rotation; only its
            // counter type and counter rotation are compared below.
            ConnectorData testSelfConnectorData = new ConnectorData(connectorType, connectorRotation, Vector3Int.zero);
            foreach (Rotation rotation in partSymmetry.GetRotations())
            {
                for (int connectorIndex = 0; connectorIndex < connectorsData.Count; connectorIndex++)
                {
                    ConnectorData otherConnectorData = connectorsData.GetConnectorData(connectorIndex, rotation);
                    // A connector qualifies only when both its type and its rotation, after the
                    // part is turned by the current part rotation, equal the probe's counter
                    // values.
                    if (testSelfConnectorData.CounterConnectorType == otherConnectorData.ConnectorType &&
                        testSelfConnectorData.CounterConnectorRotation == otherConnectorData.Rotation)
                    {
                        // The part position is the negated connection area position; a connector
                        // at (1,0,2) gives a part position of (-1,0,-2).
                        Vector3Int connectorOffset = -otherConnectorData.ConnectionArea.position;
                        CounterConnectorPartTransform partTransform = new CounterConnectorPartTransform(connectorOffset, rotation, connectorIndex);
                        partTransforms.Add(partTransform);
                    }
                }
            }
            this.partTransforms = partTransforms;
        }
    }

    /// <summary>
    /// A single part placement: the position and rotation to give the part, and the index of its
    /// connector that forms the counterpart.
    /// </summary>
    [Serializable]
    public struct CounterConnectorPartTransform
    {
        [SerializeField]
        Vector3Int partPosition;
        [SerializeField]
        Rotation partRotation;

        [SerializeField]
        int connector;

        public CounterConnectorPartTransform(Vector3Int partPosition, Rotation partRotation, int connector)
        {
            this.partPosition = partPosition;
            this.partRotation = partRotation;

            this.connector = connector;
        }

        public Vector3Int PartPosition => partPosition;
        public Rotation PartRotation => partRotation;

        public int Connector => connector;
    }
}
