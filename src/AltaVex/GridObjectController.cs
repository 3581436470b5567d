/*
 * Binds a LogicPart to the GridObject it is placed on. The controller copies the part's size,
 * position, rotation and color to the object, and it creates connector visuals. It swaps colliders
 * to follow the game state and enables the ball spawner only while playing. When the part raises
 * Removing, the controller plays a sound and destroys its GameObject. Awake gathers the sibling
 * and child components. AddComponent runs Awake at once on an active object, so those components
 * are already found when the LogicPart setter first runs.
 */
using AltaVex.Color;
using AltaVex.Connectors;
using AltaVex.GameStates;
using AltaVex.Logic;
using System;
using Unity.VisualScripting;
using UnityEngine;

namespace AltaVex {
    public class GridObjectController : MonoBehaviour {
        private GridObject gridObject;
        private PartVisuals partVisuals;
        private BallSpawner ballSpawner;
        private LogicPart logicPart;

        public LogicPart LogicPart {
            get { return logicPart; }
            set {
                // Reassigning the same part does nothing. A new part has the old part's event
                // handlers removed first, so the old part can no longer recolor or destroy this
                // object.
                if (logicPart == value) {
                    return;
                }
                if (logicPart != null) {
                    Unsubscribe();
                }
                logicPart = value;
                if (logicPart != null) {
                    Subscribe();
                }
                // Assigning null leaves the grid object's current pose and material unchanged.
                UpdateGridObject();
            }
        }

        private void Awake() {
            gridObject = GetComponent<GridObject>();
            partVisuals = GetComponentInChildren<PartVisuals>();
            ballSpawner = GetComponentInChildren<BallSpawner>();
        }

        private void Start() {
            SoundManager.Instance.PlaySound(partVisuals.placingAudio, transform.position, 0.2f);
            // The model collider is enabled first, and HandleHitboxChanging then picks the
            // collider set for the current state.
            partVisuals.SetModelCollider(true);
            HandleHitboxChanging();

            GameManager.Instance.GameStateManager.GameStateChanged += HandleGameStateChanged;
        }

        private void HandleGameStateChanged(object sender, GameState e) {
            HandleHitboxChanging();

            if (ballSpawner != null)
                HandleBallSpawner();
        }

        private void HandleBallSpawner() {
            // The spawner is shown only when the game is in Playing and the part reports that it
            // can spawn balls; any other state hides it.
            if (GameManager.Instance.GameStateManager.IsCurrentState(GameState.Playing) && logicPart.CanSpawnBall)
                ballSpawner.Enable();
            else
                ballSpawner.Disable();
        }

        /// <summary>
        /// Removing the handlers here stops a destroyed controller from being called by the part or
        /// by the game state manager.
        /// </summary>
        private void OnDestroy() {
            if (logicPart != null) {
                Unsubscribe();
            }

            GameManager.Instance.GameStateManager.GameStateChanged -= HandleGameStateChanged;
        }

        private void Subscribe() {
            logicPart.Removing += HandleRemoving;
            logicPart.ColorChanged += HandleColorChanged;
        }

        private void Unsubscribe() {
            logicPart.Removing -= HandleRemoving;
            logicPart.ColorChanged -= HandleColorChanged;
        }

        public void Select() {
            partVisuals.Select();
        }

        public void Unselect() {
            partVisuals.Unselect();
        }

        private void HandleColorChanged(object sender, ColorSO e) {
            partVisuals.SetMaterial(e.Material);
        }

        private void HandleRemoving(object sender, EventArgs e) {
            // The sound is a separate object, so it keeps playing after this GameObject is
            // destroyed.
            SoundManager.Instance.PlaySound(partVisuals.removingAudio, transform.position, 0.4f);
            Destroy(gameObject);
        }

        private void HandleHitboxChanging() {
            // The Placing state uses the box collider; every other state uses the model's own
            // collider.
            if (GameManager.Instance.GameStateManager.IsCurrentState(GameState.Placing)) {
                partVisuals.SetBoxCollider(true);
                partVisuals.SetModelCollider(false);
            } else {
                partVisuals.SetBoxCollider(false);
                partVisuals.SetModelCollider(true);
            }
        }

        /// <summary>
        /// The setters only set GridObject targets, and the actual movement happens in the
        /// GridObject's own Update. Each non-null assignment also adds one connector visual per
        /// connector under this transform.
        /// </summary>
        private void UpdateGridObject() {
            if (logicPart != null) {
                CreateConnectors();
                gridObject.Size = LogicPart.Part.Size;
                gridObject.Position = LogicPart.Position;
                gridObject.Rotation = LogicPart.Rotation;
                partVisuals.SetMaterial(logicPart.Color.Material);
            }
        }

        private void CreateConnectors() {
            foreach (Connector connector in logicPart.Connectors) {
                ConnectorVisuals.Create(transform, connector);
            }
        }
    }
}
