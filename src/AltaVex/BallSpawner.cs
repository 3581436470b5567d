using UnityEngine;

namespace AltaVex {
    /// <summary>
    /// Launcher that fires balls along its forward axis; visuals are shown only while enabled.
    /// </summary>
    public class BallSpawner : MonoBehaviour {
        [SerializeField] private Ball ballPrefab;
        [SerializeField] private GameObject visuals;
        private bool canSpawn;

        private void Awake() {
            Disable();
        }

        public Ball SpawnBall(float startingVelocity) {
            // Instantiating under the spawner with the prefab's position taken as local, then
            // detaching, places the ball at the launcher without inheriting later movement.
            Ball newBall = Instantiate(ballPrefab, transform, false);
            newBall.transform.parent = null;

            newBall.gameObject.SetActive(true);

            Rigidbody ballRigidbody = newBall.GetComponent<Rigidbody>();
            Vector3 ballStartingVelocity = transform.forward * startingVelocity;
            // VelocityChange ignores mass, so the ball leaves at exactly startingVelocity units
            // per second.
            ballRigidbody.AddForce(ballStartingVelocity, ForceMode.VelocityChange);

            return newBall;
        }

        public void Enable() {
            visuals.SetActive(true);
            canSpawn = true;
        }

        public void Disable() {
            visuals.SetActive(false);
            canSpawn = false;
        }
    }
}
