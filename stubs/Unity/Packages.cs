// Stand-in for the camera rig package (a virtual camera and its transposer), the visual scripting
// package's AddComponent on a component, and the pool package the sound manager imports.
// Own code, written from the game's callers.
using UnityEngine;

namespace Cinemachine
{
    public class CinemachineComponentBase : MonoBehaviour { }

    /// <summary>Keeps the offset at which the camera follows its target.</summary>
    public class CinemachineTransposer : CinemachineComponentBase
    {
        public Vector3 m_FollowOffset = new Vector3(0, 0, -10);
    }

    public class CinemachineVirtualCamera : MonoBehaviour
    {
        public T GetCinemachineComponent<T>() where T : CinemachineComponentBase => GetComponentInChildren<T>(true);
    }
}

namespace Cinemachine.Utility
{
    public static class UnityVectorExtensions
    {
        public static Vector3 ProjectOntoPlane(this Vector3 vector, Vector3 planeNormal) => Vector3.ProjectOnPlane(vector, planeNormal);
    }
}

namespace Unity.VisualScripting
{
    public static class ComponentHolderProtocol
    {
        public static T AddComponent<T>(this Component component) where T : Component => component.gameObject.AddComponent<T>();
    }
}

namespace UnityEngine.Pool
{
    /// <summary>The sound manager imports this namespace and uses none of it; a list is the plainest pool.</summary>
    public static class ListPool<T>
    {
        public static System.Collections.Generic.List<T> Get() => new System.Collections.Generic.List<T>();
    }
}
