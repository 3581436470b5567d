/*
 * Base for buttons that show a selected or normal state by tinting the Button image. Subclasses
 * hide Start with their own and call base.Start first, so the Button component is found before
 * they add listeners.
 */
using UnityEngine;
using UnityEngine.UI;

namespace AltaVex
{
    public class SwitchableButton : MonoBehaviour
    {
        [SerializeField] private Color32 normalColor;
        [SerializeField] private Color32 selectedColor;
        [SerializeField] protected bool isSelected = false;
        protected Button button;

        protected void Start()
        {
            if(TryGetComponent(out Button comp))
            {
                button = comp;
            }
        }

        protected void Unselect()
        {
            isSelected = false;
            button.image.color = normalColor;
        }

        protected void Select()
        {
            isSelected = true;
            button.image.color = selectedColor;
        }
    }

}
