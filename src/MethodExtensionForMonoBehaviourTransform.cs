using UnityEngine;

/// <summary>
/// Special class definitions.
/// </summary>
public static class MethodExtensionForMonoBehaviourTransform
{
    /// <summary>
    /// Gets the or add component. Returns the component with the type provided
    /// EXPERIMENTAL EXTENTION : This might create failures with GetAllComponents etc
    /// </summary>
    /// <returns>The or add component.</returns>
    /// <param name="child">Any component you already have</param>
    /// <typeparam name="T">The Component Type you want to get or add!</typeparam>
    public static T GetOrAddComponent<T>(this  Component child) where T : Component
    {
        // Returns the existing component of type T if there is one. Otherwise it adds a new one to
        // the same GameObject, so at most one is added per call.
        T result = child.GetComponent<T>();
        if (result == null)
        {
            result = child.gameObject.AddComponent<T>();
        }
        return result;
    }
}
