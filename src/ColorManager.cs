/*
 * Hands out colors from colorList, either stepping forward or backward through a shared index with
 * wraparound, or picking one at random.
 */
using System.Collections.Generic;
using UnityEngine;

public class ColorManager : MonoBehaviour {

	public List<Color> colorList;
	private int currentColorIndex;

	public static ColorManager instance;
	void Awake () {
		instance = this;
	}

	public Color getNextColor()
	{
		// Increment happens before the read, so the first call returns index 1 when the index
		// starts at 0.
		currentColorIndex++;
		if (currentColorIndex >= colorList.Count)
		{
			currentColorIndex = 0;
		}

		return colorList[currentColorIndex];
	}
	
	public Color getPreviousColor()
	{
		currentColorIndex--;
		if (currentColorIndex < 0)
		{
			currentColorIndex = colorList.Count - 1;
		}

		return colorList[currentColorIndex];
	}

	public Color getRandomColor()
	{
		return colorList[Random.Range(0, colorList.Count)];
	}
}
