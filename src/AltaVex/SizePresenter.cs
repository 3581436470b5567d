/*
 * Binds the grid size control to the selection manager both ways: UI requests set the size, and
 * size changes update the UI.
 */
using AltaVex.UI;
using UnityEngine;

namespace AltaVex
{
    public class SizePresenter
    {
        private SizeUI sizeUI;
        private SelectionManager selectionManager;

        public SizePresenter(SizeUI sizeUI, SelectionManager selectionManager)
        {
            this.sizeUI = sizeUI;
            this.selectionManager = selectionManager;

            selectionManager.GridSizeChanged += HandleSizeChanged;

            sizeUI.SetValueRequest += HandleSetValueRequest;
        }

        private void HandleSizeChanged(object o, Vector3Int e)
        {
            sizeUI.UpdateSelectedOption(e);
        }

        private void HandleSetValueRequest(object o, Vector3Int size)
        {
            selectionManager.Size = size;
        }
    }
}
