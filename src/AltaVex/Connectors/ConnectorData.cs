/*
 * Serializable description of one connector on a part in one rotation: its type, rotation and
 * origin. The constructor derives the rest once: the connection area, the connector's own bounds,
 * and where and how a matching counter connector would sit. The derived fields are serialized but
 * hidden in the inspector, and there are no setters, so a change of type, rotation or origin needs
 * a new instance.
 */
using UnityEngine;

namespace AltaVex.Connectors
{
    [System.Serializable]
    public class ConnectorData
    {
        [SerializeField]
        private ConnectorType connectorType;
        [SerializeField]
        private Rotation rotation;
        [SerializeField]
        private Vector3Int origin;
        [SerializeField, HideInInspector]
        private BoundsInt connectionArea;
        [SerializeField, HideInInspector]
        private BoundsInt connectorBounds;
        [SerializeField, HideInInspector]
        private ConnectorType counterConnectorType;
        [SerializeField, HideInInspector]
        private Rotation counterConnectorRotation;
        [SerializeField, HideInInspector]
        private Vector3Int counterConnectorOrigin;

        public ConnectorData(ConnectorType type, Rotation rotation, Vector3Int origin)
        {
            connectorType = type;
            this.rotation = rotation;
            this.origin = origin;
            UpdateConnectionArea();
            UpdateConnectorBounds();
            UpdateCounterConnector();
        }

        private void UpdateConnectionArea()
        {
            BoundsInt area = connectorType.GetConnectionArea(rotation);
            // Type areas start at zero; adding the origin places them in part space.
            area.position += origin;
            connectionArea = area;
        }
        private void UpdateConnectorBounds()
        {
            BoundsInt area = connectorType.GetConnectorBounds(rotation);
            area.position += origin;
            connectorBounds = area;
        }
        private void UpdateCounterConnector()
        {
            counterConnectorType = connectorType.CounterConnectorType;
            counterConnectorRotation = counterConnectorType.GetCounterConnectorRotation(rotation);

            Vector3Int connectorOffset = ConnectorType.GetConnectionAreaOffset(rotation);
            Vector3Int counterOffset = CounterConnectorType.GetConnectionAreaOffset(counterConnectorRotation);

            // Chosen so the counter's area lands on this one. For example, origin (2,0,0) with own
            // offset (0,0,1) and counter offset (0,0,-1) gives (2,0,2). Then (2,0,2) + (0,0,-1)
            // equals (2,0,0) + (0,0,1) = (2,0,1).
            counterConnectorOrigin = origin + connectorOffset - counterOffset;
        }

        public ConnectorType ConnectorType
        {
            get { return connectorType; }
        }
        public Rotation Rotation
        {
            get { return rotation; }
        }
        public Vector3Int Origin
        {
            get { return origin; }
        }
        public BoundsInt ConnectionArea
        {
            get { return connectionArea; }
        }
        public BoundsInt ConnectorBounds
        {
            get { return connectorBounds; }
        }
        public ConnectorType CounterConnectorType
        {
            get { return counterConnectorType; }
        }
        public Rotation CounterConnectorRotation
        {
            get { return counterConnectorRotation; }
        }
        public Vector3Int CounterConnectorOrigin
        {
            get { return counterConnectorOrigin; }
        }

        public ConnectorData GetRotatedConnectorData(Rotation rotation, BoundsInt unrotatedBounds)
        {
            // Adds the given turn to the current rotation, then folds the result to the basic
            // rotation allowed by the type's symmetry.
            Rotation newRotation = connectorType.Symmetry.GetBasicRotation(rotation.AddRotation(Rotation));
            Vector3Int newOrigin = RotationMethods.RotatePosition(rotation, unrotatedBounds, Origin, false);

            // This local hides the origin field from here on. It holds where the connector's zero
            // corner lands when its own bounds are rotated, and that value is subtracted from the
            // rotated origin.
            Vector3Int origin = RotationMethods.RotatePosition(rotation, connectorType.GetConnectorBounds(Rotation), Vector3Int.zero, false);
            newOrigin -= origin;

            return new ConnectorData(connectorType, newRotation, newOrigin);
        }
    }
}
