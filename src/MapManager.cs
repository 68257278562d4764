/*
 * Keeps one map and its matching plane active at a time. It walks a shuffled order of map indices
 * and reshuffles after each full pass, so every map appears once per pass. It also supplies the
 * active map's child positions, in random order, as spawn points.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MapManager : MonoBehaviour {
	public List<GameObject> mapList;
	public List<GameObject> planeList;
	public int activeMapIndex;

	public static MapManager instance;
	void Awake () {
		instance = this;
	}

	private List<int> indexList = new List<int>();
	[HideInInspector]
	public int counter = -1;
	public void init()
	{
		for (int i = 0; i < mapList.Count; i++)
		{
			indexList.Add(i);
		}
		indexList = indexList.OrderBy(a => Guid.NewGuid()).ToList();
		activateNextMap();
	}


	public void activateNextMap()
	{
		counter++;
		if (counter >= indexList.Count)
		{
			counter = 0;
			indexList = indexList.OrderBy(a => Guid.NewGuid()).ToList();
		}

		activeMapIndex = indexList[counter];

		for (int i = 0; i < mapList.Count; i++)
		{
			mapList[i].SetActive(activeMapIndex == i);
			// planeList is paired with mapList by index and needs at least as many entries.
			planeList[i].SetActive(activeMapIndex == i);
		}
	}

	public List<Vector3> getActiveMapPositionList()
	{
		var activeMap = mapList[activeMapIndex];
		var list = new List<Vector3>();
		var allActiveMapTransforms = activeMap.GetComponentsInChildren<Transform>();
		foreach (var e in allActiveMapTransforms)
		{
			// Skips the map root, any child at exactly the root's position, and objects on layer
			// 8.
			if (e.position != activeMap.transform.position && e.gameObject.layer != 8)
			{
				list.Add(e.position);
			}
		}
		list = list.OrderBy(a => Guid.NewGuid()).ToList();
		return list;
	}
}
