// Stand-in for NGUI's UIGrid: its children in order (no sorting); nothing is drawn, so Reposition places nothing.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public bool repositionNow;

	// NGUI: built anew from the transform's children each time
	public List<Transform> GetChildList()
	{
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < transform.childCount; i++) list.Add(transform.GetChild(i));
		return list;
	}

	public Transform GetChild(int index)
	{
		List<Transform> list = GetChildList();
		return index < list.Count ? list[index] : null;
	}

	public bool RemoveChild(Transform t)
	{
		return GetChildList().Contains(t);
	}

	public void Reposition()
	{
		repositionNow = false;
	}
}
