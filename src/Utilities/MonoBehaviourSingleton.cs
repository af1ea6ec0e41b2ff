/*
 * Adds no members to HiddenSingleton<T>; it only constrains T to a MonoBehaviour with a
 * parameterless constructor.
 */
using UnityEngine;

namespace Utilities
{
    public class MonoBehaviourSingleton<T> : HiddenSingleton<T> where T : MonoBehaviour, new()
    {
    }
}
