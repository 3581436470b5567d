using UnityEngine;

namespace AltaVex {
    /// <summary>
    /// Marker component used to type ball prefabs and queue entries.
    /// </summary>
    public class Ball : MonoBehaviour {
        // Start is called before the first frame update
        void Start() {

        }

        // Update is called once per frame
        void Update() {

        }
    }
}
