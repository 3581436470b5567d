/*
 * Holds a set of color assets made from the asset menu. It hands out a copy of the list, a random
 * entry or a membership test.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace AltaVex.Color
{    
    [CreateAssetMenu(fileName = "new Color Palette", menuName = "My Assets/Color Palette")]
    public class ColorPaletteSO : ScriptableObject
    {
        [SerializeField]
        private ColorSO[] colors;

        /// <summary>
        /// Builds a new list on each read, so callers can change it without touching the serialized
        /// array.
        /// </summary>
        public List<ColorSO> Colors { get { return new List<ColorSO>(colors); } }

        public ColorSO GetRandomColor()
        {
            // Random.Range with int arguments excludes the upper bound, so i runs from 0 to Length
            // - 1.
            int i = Random.Range(0, colors.Length);
            return colors[i];
        }

        public bool Contain(ColorSO color)
        {
            if (colors == null)
                return false;

            return colors.Contains(color);
        }
    }
}
