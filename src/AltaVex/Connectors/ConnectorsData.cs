/*
 * Serialized connector layouts of a part, stored once per rotation so lookups need no rotation at
 * runtime.
 */
using System.Linq;
using UnityEngine;

namespace AltaVex.Connectors
{
    [System.Serializable]
    public class ConnectorsData
    {
        [SerializeField]
        private ConnectorType[] connectorTypes;
        [SerializeReference]
        private ConnectorData[] connectorsR0;
        [SerializeReference]
        private ConnectorData[] connectorsR1;
        [SerializeReference]
        private ConnectorData[] connectorsR2;
        [SerializeReference]
        private ConnectorData[] connectorsR3;

        public ConnectorType[] ConnectorTypes
        {
            // Returns a copy, so callers cannot change the stored types.
            get { return connectorTypes.ToArray(); }
        }
        public int Count
        {
            // Counted from R0; the arrays for the other rotations are read with the same indices,
            // so they need the same length.
            get { return connectorsR0.Length; }
        }

        public ConnectorData[] GetConnectors(Rotation rotation)
        {
            if (rotation == Rotation.R0)
                return connectorsR0;
            else if (rotation == Rotation.R1)
                return connectorsR1;
            else if (rotation == Rotation.R2)
                return connectorsR2;
            else if (rotation == Rotation.R3)
                return connectorsR3;

            // Any other value falls back to the unrotated layout.
            return connectorsR0;
        }
        public ConnectorData GetConnectorData(int index, Rotation rotation)
        {
            // An index outside the array throws.
            return GetConnectors(rotation)[index];
        }
    }
}
