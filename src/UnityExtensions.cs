/*
 * Helpers that create a new GameObject holding one component of type T, name it after the type or
 * a given name, and return the component, optionally parented.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public static class UnityExtensions
{
	public static T CreateSimple<T>() where T : Component
	{
		return CreateSimple<T>(typeof(T).Name, null);
	}

	public static T CreateSimple<T>(this Transform parent) where T : Component
	{
		T component = CreateSimple<T>();
		// The object starts at the scene root, and assigning parent keeps its world position.
		component.transform.parent = parent;
		return component;
	}

	public static T CreateSimple<T>(string name, Transform parent = null) where T : Component
	{
		GameObject go = new GameObject(name, typeof(T));
		if (null != parent) {
			go.transform.parent = parent;
		}
		return go.GetComponent<T>();
	}
}
