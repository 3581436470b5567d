/*
 * Shows this game object only while the game is in one of the listed states, switching it on or
 * off each time the game state manager reports a change.
 */
using System.Collections.Generic;
using UnityEngine;
using AltaVex.GameStates;

namespace AltaVex
{
    public class ActiveOnGameStates : MonoBehaviour
    {
        [SerializeField] private List<GameStates.GameState> gameStates;

        private void Start()
        {
            GameManager.Instance.GameStateManager.GameStateChanged += HandleGameStateChanged;
            // Applies the current state at once, because the event reports only later changes; the
            // handler still runs while the object is inactive, so it can switch itself back on.
            HandleGameStateChanged(this, GameManager.Instance.GameStateManager.CurrentState);
        }

        private void HandleGameStateChanged(object sender, GameStates.GameState e)
        {
            if (gameStates.Contains(e))
            {
                gameObject.SetActive(true);

            }
            else
            {
                gameObject.SetActive(false);
            }
        }
    }
}
