/*
 * A toggle button that turns the display of connectors on or off in the game state manager,
 * extending the shared switchable button.
 */
using UnityEngine;
using AltaVex.UI;

namespace AltaVex
{
    public class ConnectorButton : SwitchableButton
    {
        private void Start()
        {
            base.Start();
            button.onClick.AddListener(HandleOnClick);
        }

        /// <summary>
        /// Hides the base Select with `new`, so only calls made through this class, such as the
        /// click handler, also set ConnectorsShowing.
        /// </summary>
        protected new void Select()
        {
            base.Select();
            GameManager.Instance.GameStateManager.ConnectorsShowing = true;
        }

        protected new void Unselect()
        {
            base.Unselect();
            GameManager.Instance.GameStateManager.ConnectorsShowing = false;
        }

        private void HandleOnClick()
        {
            // isSelected belongs to the base class, so each click flips between the two methods
            // below.
            if (isSelected)
            {
                Unselect();
            }
            else
            {
                Select();
            }
        }
    }
}
