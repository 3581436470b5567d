/*
 * Creates the UI presenters at startup, each linking one UI component to the managers it edits or
 * observes, all taken from the GameManager. Construction happens in Start, after GameManager's
 * Awake has built the managers. With execution order 99 this runs before GridManager's Start, so
 * the presenters exist before the default grid is selected and its selection events fire.
 */
using UnityEngine;
using AltaVex.UI;
using AltaVex.Generator;


namespace AltaVex
{
    /// <summary>
    /// Manage UI commands and  translate them into actions on the SelectionManager and BuilderManager
    /// </summary>
    [DefaultExecutionOrder(99)]
    public class UIManager : MonoBehaviour
    {
        #region UI references and Game Manager reference
        [SerializeField]
        private GameManager gameManager;

        [SerializeField]
        private SizeUI sizeUI;

        [SerializeField]
        private PartsSetUI partsSetUI;

        [SerializeField]
        private RotationUI rotationUI;

        [SerializeField]
        private ColorUI colorUI;

        [SerializeField]
        private PartSelectUI partSelectUI;

        [SerializeField]
        private CursorManager cursorManager;

        [SerializeField]
        private SeedUI seedUI;

        [SerializeField]
        private RunLengthUI runLengthUI;

        [SerializeField]
        private GenerateUI generateUI; 
        #endregion

        #region Presenters
        private ColorPresenter colorPresenter;
        private RotationPresenter rotationPresenter;
        private SizePresenter sizePresenter;
        private PartsSetPresenter partsSetPresenter;
        private PartSelectPresenter partSelectPresenter;
        private CursorPresenter cursorPresenter;
        private SeedPresenter seedPresenter;
        private RunLengthPresenter runLengthPresenter;
        private GeneratorPresenter generatorPresenter;
        #endregion

        /// <summary>
        /// Everything is binded in this function
        /// </summary>
        private void Start()
        {
            // Every reference comes from the same GameManager, so all presenters work on the
            // shared SelectionManager, BuilderManager and GameStateManager instances.
            var selectionManager = gameManager.SelectionManager;
            var builderManager = gameManager.BuilderManager;
            var gameStateManager = gameManager.GameStateManager;
            var partsManager = gameManager.PartsManager;
            var generatorManager = gameManager.GeneratorManager;

            // Instantiate all presenters : the order of instantiation is important for binding
            colorPresenter = new ColorPresenter(colorUI, selectionManager);
            rotationPresenter = new RotationPresenter(rotationUI, selectionManager);
            sizePresenter = new SizePresenter(sizeUI, selectionManager);
            partsSetPresenter = new PartsSetPresenter(partsSetUI, selectionManager, partsManager);
            partSelectPresenter = new PartSelectPresenter(partSelectUI, selectionManager);
            // The cursor presenter is the only one given the BuilderManager, together with the
            // game state rather than the selection.
            cursorPresenter = new CursorPresenter(cursorManager, builderManager, gameStateManager);
            // The seed and run-length presenters share the GeneratorManager's GeneratorValues
            // object, so both edit the same generator settings.
            seedPresenter = new SeedPresenter(seedUI, generatorManager.GeneratorValues);
            runLengthPresenter = new RunLengthPresenter(runLengthUI, selectionManager, generatorManager.GeneratorValues);
            generatorPresenter = new GeneratorPresenter(generateUI, generatorManager, selectionManager);
        }
    }
}
