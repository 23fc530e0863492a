// Stand-in for NGUI's UIGrid: its children in order (no sorting), laid out in cells on Reposition.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public enum Arrangement { Horizontal, Vertical }

	public Arrangement arrangement = Arrangement.Horizontal;
	public int maxPerLine;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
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
		List<Transform> list = GetChildList();
		if (!list.Remove(t)) return false;
		Place(list);
		return true;
	}

	protected void Start() { Reposition(); }

	protected void Update()
	{
		if (repositionNow) Reposition();
	}

	public virtual void Reposition()
	{
		repositionNow = false;
		Place(GetChildList());
	}

	void Place(List<Transform> list)
	{
		for (int i = 0; i < list.Count; i++)
		{
			int line = maxPerLine > 0 ? i / maxPerLine : 0, cell = maxPerLine > 0 ? i % maxPerLine : i;
			list[i].localPosition = arrangement == Arrangement.Horizontal
				? new Vector3(cellWidth * cell, 0f - cellHeight * line, 0f)
				: new Vector3(cellWidth * line, 0f - cellHeight * cell, 0f);
		}
	}
}
