/*
 * Holds the rotation, part, palette and color used when placing new parts, and raises an event
 * whenever one changes. The palette is set only through Part, so it always follows the part. A
 * per-palette history brings back the color last chosen for a palette when a part using it is
 * selected again.
 */
using AltaVex.Color;
using AltaVex.Parts;
using System;
using System.Collections.Generic;

namespace AltaVex
{
    public class ValuesManager
    {
        private Rotation rotation;
        private ColorSO color;
        private ColorPaletteSO palette;
        private PartSO part;

        #region Events
        public event EventHandler<Rotation> RotationChanged;
        public event EventHandler<ColorSO> ColorChanged;
        public event EventHandler<ColorPaletteSO> ColorPaletteChanged;
        public event EventHandler<PartSO> PartChanged;
        #endregion


        // Remember the last selected color for every palettes
        private Dictionary<ColorPaletteSO, ColorSO> colorHistory = new();

        public Rotation Rotation
        {
            get => rotation;
            set
            {
                if (rotation == value)
                    return;

                rotation = value;
                RotationChanged?.Invoke(this, rotation);
            }
        }
        public ColorSO Color
        {
            get => color;
            set
            {
                if (color == value)
                    return;

                // A null palette or a null value clears the color. A color outside the palette is
                // ignored and raises no event.
                if (palette == null || value == null)
                    color = null;
                else if (palette.Contain(value))
                    color = value;
                else
                    return;

                ColorChanged?.Invoke(this, color);
            }
        }
        public PartSO Part
        {
            get => part;
            set
            {
                if (part == value)
                    return;

                // Palette changes before part, so listeners get ColorPaletteChanged and
                // ColorChanged before PartChanged. Example: with red chosen on palette P1,
                // switching to a part using P2 saves red for P1, and switching back restores red.
                ColorPalette = value != null ? value.ColorPalette : null;

                part = value;
                PartChanged?.Invoke(this, part);
            }
        }
        public ColorPaletteSO ColorPalette
        {
            get => palette;
            private set
            {
                if (palette == value)
                    return;

                // The outgoing palette's color is saved before the palette is replaced, because
                // UpdateColorHistory reads the current palette and color.
                UpdateColorHistory();

                palette = value;
                ColorPaletteChanged?.Invoke(this, palette);

                Color = GetSavedColor(palette);
            }
        }

        private void UpdateColorHistory()
        {
            if (palette == null) return;

            var color = this.color;
            // A color that is not in the palette is recorded as null.
            if (!palette.Contain(color)) color = null;

            if (colorHistory.ContainsKey(palette))
              colorHistory[palette] = color;
            else
                colorHistory.Add(palette, color);
        }

        private ColorSO GetSavedColor(ColorPaletteSO palette)
        {
            // A palette never seen before gives null, leaving no color selected.
            if (palette != null && colorHistory.ContainsKey(palette))
            {
                return colorHistory[palette];
            }

            return null;
        }
    }
}
