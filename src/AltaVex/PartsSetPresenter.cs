/*
 * Connects the parts-set picker to the selection manager. The option list is filled once from the
 * parts manager at construction. After that the UI and the selection manager sync in both
 * directions.
 */
using AltaVex.PartsSets;
using AltaVex.UI;
using UnityEngine;

namespace AltaVex
{
    public class PartsSetPresenter
    {
        private PartsSetUI partsSetUI;
        private SelectionManager selectionManager;

        public PartsSetPresenter(PartsSetUI partsSetUI, SelectionManager selectionManager, PartsManager setProvider)
        {
            this.partsSetUI = partsSetUI;
            this.selectionManager = selectionManager;

            // Options are loaded only here, so sets added to the parts manager later do not
            // appear.
            this.partsSetUI.UpdateOptions(setProvider.PartsSets);

            selectionManager.PartsSetChanged += HandlePartsSetChanged;

            partsSetUI.SetValueRequest += HandleSetValueRequest;
        }

        private void HandlePartsSetChanged(object o, PartsSet e)
        {
            partsSetUI.UpdateSelectedOption(e);

            //set to floor so in case your build is empty this is the default option to still be able to place something

            var floorPart = e.Parts.Find(p => p.IsFloorPart);
            // If the new set has no floor part, the selected part is left as it was.
            if (floorPart != null)
            {
                selectionManager.Part = floorPart;
            }
        }

        private void HandleSetValueRequest(object o, PartsSet partsSet)
        {
            selectionManager.PartsSet = partsSet;
        }
    }
}
