/*
 * Per-part run data: which connectors are run connectors, and the inside connections that carry
 * speed between them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace AltaVex.Connectors
{
    [Serializable]
    public class RunConnectionData
    {
        [SerializeField]
        private List<int> runConnectorIndexes;
        [SerializeField] 
        private List<InsideConnection> insideConnections;

        public List<int> RunConnectorIndexes
        { 
            get => runConnectorIndexes; 
            private set => runConnectorIndexes = value; 
        }
        
        public List<InsideConnection> GetInsideConnections(int connectorIndex)
        {
            // Builds a fresh list on each call; it is empty when no inside connection touches the
            // index.
            List<InsideConnection> connections = new List<InsideConnection>();

            foreach (var connection in insideConnections)
            {
                if (connection.Contains(connectorIndex))
                    connections.Add(connection);
            }

            return connections;
        }
    }
}
