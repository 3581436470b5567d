/*
 * Ties a button to one game state: clicking sets the manager's current state to that value, and
 * the button highlights only while that state is current. Start reads the state once for the
 * initial look, then the GameStateChanged handler selects or unselects the button on each change;
 * OnDestroy removes the handler.
 */
using UnityEngine;
using AltaVex.GameStates;

namespace AltaVex
{
    public class GameStateButton : SwitchableButton
    {
        [SerializeField] private GameState gameStateButtonValue;

        private void Start()
        {
            base.Start();

            GameStateManager gameStateManager = GameManager.Instance.GameStateManager;
            button.onClick.AddListener(
                () =>
                {
                    gameStateManager.CurrentState = gameStateButtonValue;
                });

            gameStateManager.GameStateChanged += HandleGameStateChange;

            if (gameStateManager.IsCurrentState(gameStateButtonValue))
            {
                Select();
            }
        }

        private void OnDestroy()
        {
            GameManager.Instance.GameStateManager.GameStateChanged -= HandleGameStateChange;
        }

        private void HandleGameStateChange(object sender, GameState e)
        {
            if (e == gameStateButtonValue)
            {
                Select();
            }
            else
            {
                Unselect();
            }
        }


    }
}
