/*
 * Gives each tracked object one shared ObjectContainer, so commands that hold the container still
 * reach the object after the stored object is replaced. GetContainer creates containers on demand,
 * and entries are added or dropped as objects come and go.
 */
using System.Collections.Generic;

namespace AltaVex.Commands
{
    public class ContainerPool
    {
        private Dictionary<object, ObjectContainer> pool;

        public ContainerPool()
        {
            pool = new Dictionary<object, ObjectContainer>();
        }

        public void SetReferenceToContainer(object storedObject, ObjectContainer container)
        {
            // Dictionary.Add throws if the object already has an entry, so each object can be
            // registered only once until it is removed.
            pool.Add(storedObject, container);
        }

        public ObjectContainer GetContainer(object storedObject) 
        {
            if (pool.ContainsKey(storedObject))
                return pool[storedObject];

            ObjectContainer newContainer = new ObjectContainer(storedObject);
            SetReferenceToContainer(storedObject, newContainer);

            return newContainer;
        }

        public void RemoveReferenceToContainer(object storedObject)
        {
            pool.Remove(storedObject);
        }
    }

    public class ObjectContainer
    {
        private object storedObject;

        public ObjectContainer(object storedObject)
        {
            this.storedObject = storedObject;
        }

        public object StoredObject { get { return storedObject; } set { storedObject = value; } }

        public bool IsEmpty()
        {
            return storedObject == null;
        }
    }
}
