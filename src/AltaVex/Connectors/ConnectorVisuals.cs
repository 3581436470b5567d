/*
 * Shows a connector as a cube in the scene, colored by whether it is connected and shown or hidden
 * with the game's connector-display setting. Create builds the cube and places it under the part's
 * transform. Start hooks the connector and game-state events, and OnDestroy unhooks them. Pointer
 * presses are passed up to the part's handler while placing or removing.
 */
using AltaVex.GameStates;
using AltaVex.Utility;
using UnityEngine;
using UnityEngine.EventSystems;

namespace AltaVex.Connectors
{
    public class ConnectorVisuals : MonoBehaviour, IPointerDownHandler
    {
        private Connector connector;    
        
        private MeshRenderer meshRenderer;     

        public static ConnectorVisuals Create(Transform parent, Connector connector)
        {
            // No connector means no cube, and the caller gets null.
            if (connector == null)
                return null;

            PrimitiveType visualPrimitive = PrimitiveType.Cube;
            ConnectorVisuals createdVisuals = GameObject.CreatePrimitive(visualPrimitive).AddComponent<ConnectorVisuals>();
            
            createdVisuals.transform.parent = parent;
            createdVisuals.name = $"{connector.ConnectorData.ConnectorType.name} : {connector.ConnectorIndex}";
            createdVisuals.connector = connector;

            // The size is stretched by 1.2 in y and then scaled by 0.49; for example, bounds of
            // (2,1,2) give (0.98, 0.588, 0.98).
            Vector3 scale = connector.ConnectorData.ConnectorBounds.size;
            scale.Scale(new Vector3(1f, 1.2f, 1f));
            scale.Scale(Vector3.one * 0.49f);
            createdVisuals.transform.localScale = scale;

            // The offset runs from the connector's own center toward its connection area center.
            // It is reshaped by ScaleDivision with (2,4,2) before being added to the area center.
            Vector3 offset = connector.ConnectorData.ConnectionArea.center - connector.ConnectorData.ConnectorBounds.center;
            offset = offset.ScaleDivision(new Vector3(2f, 4f, 2f));
            createdVisuals.transform.localPosition = connector.ConnectorData.ConnectionArea.center + offset;
            // Stretches y by the same 1.2 as the scale, so the position matches the stretched
            // size.
            createdVisuals.transform.localPosition = Vector3.Scale(new Vector3(1f, 1.2f, 1f), createdVisuals.transform.localPosition);

            return createdVisuals;
        }

        private void Start()
        {
            // Subscribed in Start, so Create must set connector before the first frame. The
            // handlers stay attached while the object is inactive, which lets the showing event
            // turn it back on.
            connector.IsConnectedChanged += HandleIsConnectedChanged;           
            GameManager.Instance.GameStateManager.ConnectorsShowingChanged += HandleConnectorsShowingChanged;

            meshRenderer = GetComponent<MeshRenderer>();
            UpdateMaterial();
            UpdateVisuals();
        }
        private void OnDestroy()
        {
            connector.IsConnectedChanged -= HandleIsConnectedChanged;
            GameManager.Instance.GameStateManager.ConnectorsShowingChanged -= HandleConnectorsShowingChanged;
        }

        private void UpdateMaterial()
        {
            Material material = connector.IsConnected ? connector.ConnectorData.ConnectorType.ConnectedMaterial :
                connector.ConnectorData.ConnectorType.UnconnectedMaterial;

            if (meshRenderer != null)
            {
                meshRenderer.material = material;
            }
        }
        private void UpdateVisuals()
        {
            gameObject.SetActive(GameManager.Instance.GameStateManager.ConnectorsShowing);
        }

        private void HandleConnectorsShowingChanged(object sender, bool connectorsShowing)
        {
            UpdateVisuals();
        }
        private void HandleIsConnectedChanged(object sender, bool isConnected)
        {
            UpdateMaterial();
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            // Outside removing, a click on a connector is ignored when no part is chosen or the
            // chosen part cannot attach to it.
            if (!GameManager.Instance.GameStateManager.IsCurrentState(GameState.Removing) && GameManager.Instance.SelectionManager.Part?.CounterConnectorPartTransformsData.GetCounterConnectorPartTransforms(connector.ConnectorData.ConnectorType, connector.ConnectorData.Rotation) == null)
            {
                return;
            }

            // Run connectors log their speeds on every click that gets past the check above.
            if (connector is RunConnector runConnector)
            {
                Debug.Log($"Minimal input speed needed: {runConnector.MinInputSpeed}");
                Debug.Log($"Current input speed: {runConnector.InputSpeed}");
            }

            if (GameManager.Instance.GameStateManager.IsCurrentState(GameState.Placing) || GameManager.Instance.GameStateManager.IsCurrentState(GameState.Removing))
            {
                // Starts from the parent because GetComponentInParent also checks the object
                // itself, which would find this handler again.
                IPointerDownHandler parentPointerDownHandler = transform.parent.GetComponentInParent<IPointerDownHandler>();
                if (parentPointerDownHandler != null)
                    parentPointerDownHandler.OnPointerDown(eventData);
            }
        }
    }
}
