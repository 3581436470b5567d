/*
 * Connects the generate UI to the generator: when the UI raises a generate request, the presenter
 * finds the logic grid of the current selection and passes it on, with the request's bool as the
 * visualise flag.
 */
using AltaVex.Logic;
using AltaVex.Utility;

namespace AltaVex.Generator
{
    public class GeneratorPresenter
    {
        GeneratorValues generatorValues;
        GeneratorManager generatorManager;
        SelectionManager selectionManager;
        GenerateUI generateUI;
        public GeneratorPresenter(GenerateUI generateUI, GeneratorManager generatorManager, SelectionManager selectionManager)
        {
            this.generatorManager = generatorManager;
            this.generateUI = generateUI;
            this.selectionManager = selectionManager;
            // The handler stays subscribed for the presenter's lifetime; nothing here unsubscribes
            // it.
            generateUI.GenerateRequest += HandleGenerateRequest;
        }

        
        private void HandleGenerateRequest(object sender, bool e)
        {
            LogicGrid grid = selectionManager.SelectedGrid.LogicGrid;
            // With no logic grid on the selection, the request is ignored.
            if (grid is null)
            {
                return;
            }

            generatorManager.Generate(grid, e);
        }
    }
}
