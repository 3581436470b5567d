/*
 * Asset that holds one material, created from the editor's asset menu and exposed read-only.
 */
using UnityEngine;


namespace AltaVex.Color
{
    [CreateAssetMenu(fileName = "new Color", menuName = "My Assets/Color")]
    public class ColorSO : ScriptableObject
    {
        [SerializeField] private Material material;
        public Material Material => material;
    }
}
