/*
 * Feeds the generator's run-length settings from the UI and from the selected parts set. The
 * possible run length is the total count over all items in the set. It is computed once at
 * construction and again on every set change. The generator's change event then pushes minimum,
 * chosen and maximum values back to the UI.
 */
using AltaVex.UI;
using AltaVex.Utility;
using UnityEngine;

namespace AltaVex
{
    public class RunLengthPresenter
    {
        private RunLengthUI runLengthUI;
        private Generator.GeneratorValues generatorValues;

        public RunLengthPresenter(RunLengthUI runLengthUI, SelectionManager selectionManager, Generator.GeneratorValues generatorValues)
        {
            this.runLengthUI = runLengthUI;
            this.generatorValues = generatorValues;
            runLengthUI.MinValueChanged += HandleMinValueRequest;
            runLengthUI.MaxValueChanged += HandleMaxValueRequest;

            selectionManager.PartsSetChanged += HandlePartsSetChanged;

            generatorValues.RunLengthValuesChanged += HandleRunLengthValuesChanged;

            // Computes the initial total here, because PartsSetChanged covers only later changes.
            // A null set gives Count.Zero.
            Count partsCount = Count.Zero;
            if(selectionManager.PartsSet != null)
            {
                foreach(var partSetItem in selectionManager.PartsSet.PartSetItems)
                {
                    // For example, items with counts 3 and 5 give a possible run length of 8.
                    partsCount += partSetItem.Count;
                }
            }
            generatorValues.SetPossibleRunLength(partsCount);
        }

        private void HandlePartsSetChanged(object sender, PartsSets.PartsSet e)
        {
            Count partsCount = Count.Zero; ;
            // A null set resets the possible run length to zero.
            if (e != null)
            {
                foreach (var partSetItem in e.PartSetItems)
                {
                    partsCount += partSetItem.Count;
                }
            }
            
            generatorValues.SetPossibleRunLength(partsCount);
        }

        private void HandleMaxValueRequest(object sender, int e)
        {
            // The UI values are passed on unchanged; any limits are left to GeneratorValues.
            generatorValues.MaxRunLength = e;
        }
        private void HandleMinValueRequest(object sender, int e)
        {
            generatorValues.MinRunLength = e;
        }

        private void HandleRunLengthValuesChanged(object sender, Generator.GeneratorValues.RunLengthEventArgs e)
        {
            runLengthUI.UpdateValues(e.minPossibleRunLength, e.minRunLength, e.maxRunLength, e.maxPossibleRunLength);
        }
    }
}
