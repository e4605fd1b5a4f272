/*
 * Object walks the name chain through Find, a breadth-first search of descendants, and the typed
 * helpers run Get on its result to fetch one component. A missing link at any step yields null
 * rather than an exception.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>Finds a child by a chain of names: each name is looked up among the descendants of the one before.</summary>
public static class GetChild
{
	/// <summary>
	/// With no names, the parent itself is returned.
	/// </summary>
	public static GameObject Object(GameObject parent, params string[] names)
	{
		GameObject current = parent;
		foreach (string name in names)
		{
			// Once a name is not found, current is null and every remaining name returns null at
			// once.
			if (current == null) return null;
			current = Find(current.transform, name);
		}
		return current;
	}

	public static UILabel Label(GameObject parent, params string[] names) { return Get<UILabel>(parent, names); }

	public static UISprite Sprite(GameObject parent, params string[] names) { return Get<UISprite>(parent, names); }

	public static UITexture Texture(GameObject parent, params string[] names) { return Get<UITexture>(parent, names); }

	public static UIToggle Toggle(GameObject parent, params string[] names) { return Get<UIToggle>(parent, names); }

	public static UIButton Button(GameObject parent, params string[] names) { return Get<UIButton>(parent, names); }

	private static T Get<T>(GameObject parent, string[] names) where T : Component
	{
		GameObject obj = Object(parent, names);
		return obj != null ? obj.GetComponent<T>() : null;
	}

	private static GameObject Find(Transform root, string name)
	{
		var queue = new Queue<Transform>();
		queue.Enqueue(root);
		while (queue.Count > 0)
		{
			Transform t = queue.Dequeue();
			for (int i = 0; i < t.childCount; i++)
			{
				// Each level is checked before any deeper one, so with duplicate names the
				// shallowest match wins, the first by sibling order among equals; root itself is
				// never matched.
				if (t.GetChild(i).name == name) return t.GetChild(i).gameObject;
				queue.Enqueue(t.GetChild(i));
			}
		}
		return null;
	}
}
