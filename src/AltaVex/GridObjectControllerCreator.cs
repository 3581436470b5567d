/*
 * Creates a placed grid object from a LogicPart's prefab, position, rotation and size, then
 * attaches a controller bound to that part.
 */
using AltaVex.Logic;
using Unity.VisualScripting;
using UnityEngine;

namespace AltaVex {
    public class GridObjectControllerCreator : MonoBehaviour {
        private GridView grid;

        private void Awake() {
            grid = GetComponent<GridView>();
        }

        public GridObjectController CreateGridObjectControler(LogicPart logicPart) {
            GridObject gridObject = grid.PlaceGridObject(logicPart.Part.Prefab, logicPart.Position, logicPart.Rotation, logicPart.Part.Size);

            GridObjectController updater = gridObject.AddComponent<GridObjectController>();

            // Binding the part last subscribes to its events and copies its color and connectors
            // onto the freshly placed object.
            updater.LogicPart = logicPart;
            return updater;
        }   
    }
}
