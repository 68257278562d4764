/*
 * Holds the kill count and rank texts and writes them, reached through the static instance that
 * Awake sets.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIManager : MonoBehaviour {
	public Text killCountText;
	public Text rankText;

	public static UIManager instance;
	void Awake () {
		instance = this;
	}

	public void setInGameKillCount(int count)
	{
		killCountText.text = count.ToString();
	}

	public void gameOver(int rank, bool killedAll)
	{
		rankText.text = "#" + rank + (killedAll ? " - all knocked off!" : "");
	}
}
