/*
 * Connects the colour picker to the selection manager in both directions. A colour picked in the
 * UI is written to the selection manager. Colour and palette changes from the selection manager
 * are pushed back to the UI.
 */
using AltaVex.Color;
using AltaVex.UI;
using UnityEngine;

namespace AltaVex
{
    public class ColorPresenter
    {
        private ColorUI colorUI;
        private SelectionManager selectionManager;

        public ColorPresenter(ColorUI colorUI, SelectionManager selectionManager)
        {
            this.colorUI = colorUI;
            this.selectionManager = selectionManager;

            colorUI.SetValueRequest += HandleSetValueRequest;
            selectionManager.ColorChanged += HandleColorChanged;
            selectionManager.ColorPaletteChanged += HandleColorPaletteChanged;
        }

        private void HandleColorPaletteChanged(object sender, ColorPaletteSO e)
        {
            // With no palette, the UI gets a null option list rather than an empty one.
            if (e == null)
            {
                colorUI.UpdateOptions(null);
                return;
            }
            colorUI.UpdateOptions(e.Colors);
        }

        private void HandleColorChanged(object sender, ColorSO e)
        {
            colorUI.UpdateSelectedOption(e);
        }

        private void HandleSetValueRequest(object o, ColorSO color)
        {
            // The UI highlight is not updated here; it changes only when the selection manager
            // raises ColorChanged.
            selectionManager.Color = color;
        }
    }
}
