/*
 * Asset describing a kind of connector: its size and connection area in unrotated form, its
 * rotational symmetry, which type and rotation it pairs with, its materials, and flags for run,
 * stability and support roles. Its methods turn the stored unrotated layout into the layout for a
 * given rotation.
 */
using UnityEngine;

namespace AltaVex.Connectors
{
    [CreateAssetMenu(fileName = "new ConnectorType", menuName = "My Assets/Connector Type")]
    public class ConnectorType : ScriptableObject
    {
        [SerializeField]
        public enum CounterConnectorRotation
        {
            Any,
            Same,
            Opposite
        }

        [SerializeField]
        private Vector3Int size;
        [SerializeField]
        private BoundsInt connectionArea;
        [SerializeField]
        private RotationalSymmetry symmetry = RotationalSymmetry.C1;
        [SerializeField]
        private ConnectorType counterConnectorType;
        [SerializeField]
        private CounterConnectorRotation counterConnectorRotation;
        [SerializeField]
        private Material connectedMaterial;
        [SerializeField]
        private Material unconnectedMaterial;
        [SerializeField]
        private bool isRunConnector;
        [SerializeField]
        private bool isStabilityConnector;
        [SerializeField]
        private bool isSupportConnector;

        public RotationalSymmetry Symmetry
        {
            get { return symmetry; }
        }
        public ConnectorType CounterConnectorType
        {
            get { return counterConnectorType; }
        }
        public Material ConnectedMaterial
        {
            get { return connectedMaterial; }
        }
        public Material UnconnectedMaterial
        {
            get { return unconnectedMaterial; }
        }
        public bool IsStabilityConnector
        {
            get { return isStabilityConnector; }
        }
        public bool IsSupportConnector
        {
            get { return isSupportConnector; }
        }
        public bool IsRunConnector
        {
            get { return isRunConnector; }
        }

        /// <summary>
        /// Any gives R0, Same copies the input, and Opposite adds 2 to the rotation's integer
        /// value; the result is then folded by this type's symmetry. ConnectorData calls this on
        /// the counter type, so the counter's own setting and symmetry apply.
        /// </summary>
        public Rotation GetCounterConnectorRotation(Rotation connectorRotation)
        {
            Rotation counterConnectorRotation = Rotation.R0;

            if (this.counterConnectorRotation == CounterConnectorRotation.Same)
            {
                counterConnectorRotation = connectorRotation;
            }
            else if (this.counterConnectorRotation == CounterConnectorRotation.Opposite)
            {
                counterConnectorRotation = RotationMethods.GetRotation((int)connectorRotation + 2);
            }

            return symmetry.GetBasicRotation(counterConnectorRotation);
        }

        public BoundsInt GetConnectionArea(Rotation rotation)
        {
            // The stored area is defined relative to the unrotated connector box and is rotated
            // together with it.
            return rotation.RotateArea(GetConnectorBounds(Rotation.R0), connectionArea);
        }
        public BoundsInt GetConnectorBounds(Rotation rotation)
        {
            // The box always starts at zero; only its size is rotated.
            return new BoundsInt(Vector3Int.zero, rotation.RotatedSize(size));
        }

        public Vector3Int GetConnectionAreaOffset(Rotation rotation)
        {
            // The area's minimum corner, which ConnectorData uses to line a connector up with its
            // counter.
            return GetConnectionArea(rotation).position;
        }
    }
}
