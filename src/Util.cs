using UnityEngine;
using UnityEngine.UI;

public static class Util
{
	/// <summary>
	/// Depth-first search below root for the first Transform with this name; root itself is not
	/// matched. Gives what root.Find(name) gives when no descendant has the name.
	/// </summary>
	public static Transform	Search(Transform root, string name)
	{
		Transform found = SearchBelow(root, name);
		if (found != null)
		{
			return found;
		}
		return root.Find(name);
	}

	public static GameObject	SearchChildren(GameObject root, string name)
	{
		Transform found = Search(root.transform, name);
		if (found == null)
		{
			return null;
		}
		return found.gameObject;
	}

	/// <summary>
	/// Sets the Button on go to the given interactable state, if it is not in it already.
	/// </summary>
	public static void	MakeSureInteractable(GameObject go, bool bInteractable)
	{
		Button pButton = go.GetComponent<Button>();
		if (pButton != null && pButton.interactable != bInteractable)
		{
			pButton.interactable = bInteractable;
		}
	}

	public static void	arrSet<T>(T[] arr, T value)
	{
		for (int i = 0; i < arr.Length; ++i)
		{
			arr[i] = value;
		}
	}

	static Transform	SearchBelow(Transform root, string name)
	{
		for (int i = 0; i < root.childCount; ++i)
		{
			Transform child = root.GetChild(i);
			if (child.name == name)
			{
				return child;
			}
			Transform found = SearchBelow(child, name);
			if (found != null)
			{
				return found;
			}
		}
		return null;
	}
}
