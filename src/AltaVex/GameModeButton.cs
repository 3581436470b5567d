/*
 * Highlights a mode button while the game state is one of a configured set, and asks the state
 * manager for editor mode when clicked. Start wires the click and subscribes to state changes,
 * then checks the current state once, because the change event only reports later switches;
 * OnDestroy unsubscribes.
 */
using UnityEngine;
using UnityEngine.UI;
using AltaVex.GameStates;
using System.Collections.Generic;

namespace AltaVex
{
    public class GameModeButton : SwitchableButton
    {
        /// <summary>
        /// States in which this button shows as selected; an empty list keeps it unselected.
        /// </summary>
        [SerializeField] private List<GameState> gameStatesActiveList;

        private void Start()
        {
            base.Start();

            GameStateManager gameStateManager = GameManager.Instance.GameStateManager;
            button.onClick.AddListener(
                () =>
                {
                    gameStateManager.SetEditorMode();
                });

            // Removed again in OnDestroy, so the manager does not keep a destroyed button.
            gameStateManager.GameStateChanged += HandleGameStateChange;

            if (gameStatesActiveList.Contains(gameStateManager.CurrentState))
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
            if (gameStatesActiveList.Contains(e))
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
