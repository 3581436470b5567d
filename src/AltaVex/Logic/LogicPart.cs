/*
 * Represents one placed part: its definition, grid position, rotation and colour, plus one
 * connector object per connector defined on the part. Connectors whose indexes the part's run
 * connection data lists become run connectors, and CanSpawnBall inspects their output speeds.
 * Connector geometry comes from the part definition under this part's rotation.
 */
using System;
using UnityEngine;

namespace AltaVex.Logic
{
    public class LogicPart : ILogicPart
    {
        private Parts.PartSO part;
        private Vector3Int position;
        private Rotation rotation;
        private Color.ColorSO color;

        private Connectors.Connector[] connectors;

        public event EventHandler Removing;
        public event EventHandler<Color.ColorSO> ColorChanged;

        public LogicPart(Parts.PartSO part, Vector3Int position, Rotation rotation, Color.ColorSO color)
        {
            this.part = part;
            this.position = position;
            this.rotation = rotation;

            this.color = color;

            // The array is sized from the part's connector data, so connector indexes match those
            // used by ConnectorsData.GetConnectorData.
            connectors = new Connectors.Connector[part.ConnectorsData.Count];

            // Run connectors are created first; the loop below fills only the slots they left
            // empty, so a run index is never overwritten by a plain connector.
            foreach (int runConnectorIndex in part.RunConnectionData.RunConnectorIndexes)
            {
                connectors[runConnectorIndex] = new Connectors.RunConnector(runConnectorIndex, this);
            }

            for (int i = 0; i < connectors.Length; i++)
            {
                if (connectors[i] is null)
                {
                    connectors[i] = new Connectors.Connector(i, this);
                }
            }
        }

        public LogicPart(Parts.PartSO part, Vector3Int position, Rotation rotation) :
            this(part, position, rotation, part.DefaultColor)
        {

        }


        /// <summary>
        /// Size and Bounds follow the rotation, so a rotated part can cover a different box than
        /// its definition's default size.
        /// </summary>
        public Vector3Int Size => part.GetSize(rotation);
        public BoundsInt Bounds => new BoundsInt(position, Size);
        public Parts.PartSO Part => part;
        public Vector3Int Position => position;
        public Rotation Rotation => rotation;
        public Space.VolumeData VolumeData => part.VolumeData;


        public Connectors.Connector[] Connectors => connectors;

        public Color.ColorSO Color
        {
            get => color;
            set
            {
                // A null colour is ignored; any non-null value raises ColorChanged, even one equal
                // to the current colour.
                if(value == null)
                {
                    return;
                }
                color = value;
                ColorChanged?.Invoke(this, color);
            }
        }

        public bool CanSpawnBall
        {
            get
            {
                // Only end parts can spawn a ball.
                if(!part.IsEndPart)
                {
                    return false;
                }

                foreach (int runConnectorIndex in part.RunConnectionData.RunConnectorIndexes)
                {
                    Connectors.RunConnector runConnector = connectors[runConnectorIndex] as Connectors.RunConnector;
                    // True as soon as one run connector's output speed is positive and at least
                    // its minimum; with a minimum of 2, speeds 1 and 0 fail and 2 passes.
                    if (runConnector.OutputSpeed >= runConnector.MinOutputSpeed && runConnector.OutputSpeed > 0)
                    {
                        return true;
                    }
                }
                return false;
            }
        }


        public Connectors.Connector GetConnector(int index)
        {
            return connectors[index];
        }

        /// <summary>
        /// Connector data is always looked up under this part's current rotation.
        /// </summary>
        public Connectors.ConnectorData GetConnectorData(int connectorIndex)
        {
            return part.ConnectorsData.GetConnectorData(connectorIndex, rotation);
        }


        /// <summary>
        /// Called by LogicGrid after the part has left the grid, so Removing subscribers should not
        /// expect it to be registered anymore.
        /// </summary>
        public void OnRemoving()
        {
            Removing?.Invoke(this, EventArgs.Empty);
        }
    }
}
