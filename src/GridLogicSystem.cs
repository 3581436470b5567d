/*
 * Declares an empty MonoBehaviour and an empty class, both without members.
 */
using UnityEngine;

public class GridLogicSystem : MonoBehaviour
{
}

public class GridObjectOLD
{

}
