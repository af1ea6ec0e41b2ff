using UnityEngine;

public static class GameObjectExtensions
{
    /// <summary>
    /// The object's component that implements T, or null.
    /// </summary>
    public static T GetSafeInterface<T>(this GameObject gameObject) where T : class
    {
        return gameObject.GetComponent<T>();
    }
}
