/*
 * Unity component that serves as the scene's single access point to the game's managers. Awake
 * records the instance, builds the plain C# managers and exposes them as read-only properties,
 * along with the inspector-assigned PartsManager and BallsManager.
 */
using AltaVex.GameStates;
using AltaVex.Generator;
using UnityEngine;

namespace AltaVex
{
    public class GameManager : MonoBehaviour
    {
        #region Singleton
        public static GameManager Instance { get; private set; }
        #endregion

        // External dependency
        [SerializeField]
        private PartsManager partsManager;
        public PartsManager PartsManager => partsManager;

        [SerializeField]
        private BallsManager ballsManager;

        // Internal Dependencies
        private SelectionManager selectionManager;
        public SelectionManager SelectionManager => selectionManager;

        private BuilderManager builderManager;
        public BuilderManager BuilderManager => builderManager;

        private GameStateManager gameStateManager;
        public GameStateManager GameStateManager => gameStateManager;

        private GeneratorManager generatorManager;
        public GeneratorManager GeneratorManager => generatorManager;

        public BallsManager BallsManager => ballsManager;

        /// <summary>
        /// Building the managers in Awake makes them available to the Start methods of GridManager
        /// and UIManager, which read them from here.
        /// </summary>
        private void Awake()
        {
            // Singleton
            if (Instance != null && Instance != this)
            {
                Destroy(this);
            }
            else
            {
                Instance = this;
            }

            // Construction order matters. SelectionManager subscribes to the GameStateManager in
            // its constructor, and BuilderManager subscribes to the SelectionManager, so each
            // dependency must exist first.
            gameStateManager = new GameStateManager(GameState.Placing);
            selectionManager = new SelectionManager(gameStateManager);

            IPositionCalculator positionCalculator = new SmartPositionCalculator();
            builderManager = new BuilderManager(selectionManager, positionCalculator);

            generatorManager = new GeneratorManager();
        }
    }
}
