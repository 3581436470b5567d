/*
 * Links two connectors inside one part and sets how much the speed changes in each direction, with
 * speeds kept between 0 and 1.
 */
using AltaVex.Utility;
using UnityEngine;

namespace AltaVex.Connectors
{
    [System.Serializable]
    public class InsideConnection
    {
        [SerializeField, Header("Connection data")]
        private int connectorAIndex;
        [SerializeField]
        private int connectorBIndex;

        [SerializeField]
        private float aToBSpeedChange;
        [SerializeField]
        private float bToASpeedChange;

        private static float MinSpeed = 0;
        private static float MaxSpeed = 1;

        public static Range SpeedRange { get => Range.FromValues(MinSpeed, MaxSpeed); }

        public int ConnectorAIndex { get => connectorAIndex; }
        public int ConnectorBIndex { get => connectorBIndex; }

        public bool Contains(int connectorIndex)
        {
            return connectorIndex == connectorAIndex || connectorIndex == connectorBIndex;
        }

        public int OtherConnectorIndex(int connectorIndex)
        {
            if (connectorIndex == connectorAIndex) return connectorBIndex;
            else if (connectorIndex == connectorBIndex) return connectorAIndex;

            // -1 signals that the index is neither end.
            return -1;
        }

        public float GetSpeedChange(int inputConnectorIndex)
        {
            if (inputConnectorIndex == connectorAIndex) return aToBSpeedChange;
            else if (inputConnectorIndex == connectorBIndex) return bToASpeedChange;
            // An index outside the connection gets no change.
            return 0;
        }

        public float GetOutputSpeed(int inputConnectorIndex, float inputSpeed)
        {
            if (inputConnectorIndex == connectorAIndex)
            {
                // For example, input 0.6 with a change of 0.5 gives 1.1, which is clamped to 1; a
                // change of -0.8 gives -0.2, which is clamped to 0.
                return Mathf.Clamp(inputSpeed + aToBSpeedChange, MinSpeed, MaxSpeed);
            }
            else if (inputConnectorIndex == connectorBIndex)
            {
                return Mathf.Clamp(inputSpeed + bToASpeedChange, MinSpeed, MaxSpeed);
            }

            // An index outside the connection gives 0 rather than passing the input speed through.
            return 0;
        }

        public Range GetOutputRange(int inputConnectorIndex, Range inputRange)
        {
            // Adding a fixed change and clamping never reverses order, so mapping both ends gives
            // the output range of the whole input range.
            float min = GetOutputSpeed(inputConnectorIndex, inputRange.Min);
            float max = GetOutputSpeed(inputConnectorIndex, inputRange.Max);
            return Range.FromValues(min, max);
        }
    }
}
