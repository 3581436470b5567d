/*
 * Keeps a first-in-first-out record of the balls it spawns, caps how many exist at maxBalls, and
 * destroys all of them whenever the game state changes to anything other than Playing. Spawning
 * goes through a given BallSpawner, and the new ball is enqueued after it.
 */
using AltaVex.GameStates;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;

namespace AltaVex {
    public class BallsManager : MonoBehaviour {
        [SerializeField] private int maxBalls;
        [SerializeField] private float startingVelocity;
        private Queue<Ball> ballsQueue;

        // Start is called before the first frame update
        void Start() {
            ballsQueue = new Queue<Ball>();

            GameManager.Instance.GameStateManager.GameStateChanged += HandleGameStateChanged;
        }

        private void HandleGameStateChanged(object sender, GameState e) {
            if (e != GameState.Playing)
                DestroyBalls();
        }

        private bool CanSpawnBall {
            get { return ballsQueue.Count < maxBalls; }
        }

        /// <summary>
        /// When the cap is reached, the oldest ball is dequeued and destroyed before the new one
        /// spawns: with maxBalls 3 and three balls alive, a fourth spawn removes the first ball and
        /// three remain. With maxBalls 0, one ball still exists after each spawn.
        /// </summary>
        public void SpawnBall(BallSpawner ballSpawner) {
            if (!CanSpawnBall) {
                DestroyLastBall();
            }
            Ball spawnedBall = ballSpawner.SpawnBall(startingVelocity);
            ballsQueue.Enqueue(spawnedBall);
        }

        private void DestroyLastBall() {
            if (ballsQueue.Count == 0) {
                return;
            }

            Ball ballToDestroy = ballsQueue.Dequeue();
            // Unity's null check skips balls already destroyed elsewhere, but their queue slot is
            // still freed.
            if (ballToDestroy != null)
                Destroy(ballToDestroy.gameObject);
        }

        private void DestroyBalls() {
            while (ballsQueue.Count > 0) {
                Ball ballToDestroy = ballsQueue.Dequeue();
                if (ballToDestroy != null)
                    Destroy(ballToDestroy.gameObject);
            }
        }
    }
}
