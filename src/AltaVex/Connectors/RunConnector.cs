/*
 * A connector that carries run speed between parts, with two values flowing through it. The actual
 * speed moves forward: a counter's output becomes this input, then passes through inside
 * connections to the other connectors' outputs. The minimum speed needed moves backward: a
 * counter's minimum input becomes this minimum output, then passes through inside connections to
 * the other connectors' minimum inputs. Each setter returns early when the value is unchanged,
 * which ends the propagation once the values settle.
 */
using AltaVex.Logic;
using System.Collections.Generic;
using UnityEngine;

namespace AltaVex.Connectors
{
    public class RunConnector : Connector
    {
        private const float ZeroSpeed = 0;
        private const float MaxPossibleSpeed = 1;

        private static float terminalOutputSpeed = 0.3f;

        private float inputSpeed;
        private float outputSpeed;

        private float minInputSpeed;
        private float minOutputSpeed;

        public RunConnector(int connectorIndex, LogicPart part) : base(connectorIndex, part)
        {
            // End parts act as sources: they output a fixed 0.3 and need no input. Other parts
            // start with no output and need the full speed.
            if (part.Part.IsEndPart)
            {             
                outputSpeed = terminalOutputSpeed;

                minInputSpeed = ZeroSpeed;  
            }
            else
            {
                outputSpeed = ZeroSpeed;

                minInputSpeed = MaxPossibleSpeed;
            }

            // Fields are set directly, so nothing propagates at construction.
            inputSpeed = ZeroSpeed;
            minOutputSpeed = MaxPossibleSpeed;

        }

        public override Connector CounterConnector
        {
            get { return counterConnector; }
            protected set
            {
                base.CounterConnector = value;

                // Assumes the counter is also a run connector. On link, this side takes the
                // partner's needs and output; on unlink, it goes back to needing full speed with
                // no input.
                if (value != null)
                {
                    var counterRunConnector = value as RunConnector;
                    MinOutputSpeed = counterRunConnector.MinInputSpeed;
                    InputSpeed = counterRunConnector.OutputSpeed;
                }
                else
                {
                    MinOutputSpeed = MaxPossibleSpeed;
                    InputSpeed = ZeroSpeed;
                }

            }
        }

        private List<Connector> GetOtherConnectors()
        {
            // Lists the connectors at the other end of each inside connection from this one.
            List<InsideConnection> insideConnections = logicPart.Part.RunConnectionData.GetInsideConnections(connectorIndex);
            List<Connector> connectors = new List<Connector>();

            foreach (InsideConnection insideConnection in insideConnections)
            {
                connectors.Add(logicPart.GetConnector(insideConnection.OtherConnectorIndex(connectorIndex)));
            }

            return connectors;
        }

        public float MinInputSpeed
        {
            get { return minInputSpeed; }
            set
            {
                if (value != minInputSpeed)
                {
                    minInputSpeed = value;

                    // Pushes the need to the linked partner, whose minimum output then reaches
                    // back into its own part.
                    if (CounterConnector != null)
                        (CounterConnector as RunConnector).MinOutputSpeed = minInputSpeed;
                }
            }
        }
        public float OutputSpeed
        {
            get { return outputSpeed; }
            set
            {
                if (value != outputSpeed)
                {
                    outputSpeed = value;

                    if (CounterConnector != null)
                        (CounterConnector as RunConnector).InputSpeed = outputSpeed;
                }
            }
        }
        public float MinOutputSpeed
        {
            get { return minOutputSpeed; }
            set
            {
                if (value != minOutputSpeed)
                {
                    minOutputSpeed = value;

                    List<InsideConnection> insideConnections = logicPart.Part.RunConnectionData.GetInsideConnections(connectorIndex);

                    foreach (InsideConnection insideConnection in insideConnections)
                    {
                        Connector connector = logicPart.GetConnector(insideConnection.OtherConnectorIndex(connectorIndex));
                        // The change is read in the direction from the other connector toward this
                        // one. For example, a minimum output of 1 through a +0.5 change means the
                        // other input needs 0.5.
                        float speedChange = insideConnection.GetSpeedChange(connector.ConnectorIndex);
                        (connector as RunConnector).MinInputSpeed = Mathf.Clamp(minOutputSpeed - speedChange, ZeroSpeed, MaxPossibleSpeed);
                    }
                }
            }
        }
        public float InputSpeed
        {
            get { return inputSpeed; }
            set
            {
                if (value != inputSpeed)
                {
                    inputSpeed = value;

                    List<InsideConnection> insideConnections = logicPart.Part.RunConnectionData.GetInsideConnections(connectorIndex);

                    foreach (InsideConnection insideConnection in insideConnections)
                    {
                        Connector connector = logicPart.GetConnector(insideConnection.OtherConnectorIndex(connectorIndex));
                        float speedChange = insideConnection.GetSpeedChange(ConnectorIndex);
                        // A stopped input stops every output, even when the change is positive.
                        // Otherwise the change applies, so 0.3 through +0.2 gives 0.5.
                        if (inputSpeed == ZeroSpeed)
                        {
                            (connector as RunConnector).OutputSpeed = ZeroSpeed;
                        }
                        else
                        {
                            (connector as RunConnector).OutputSpeed = Mathf.Clamp(inputSpeed + speedChange, ZeroSpeed, MaxPossibleSpeed);
                        }
                    }
                }
            }
        }
    }
}
