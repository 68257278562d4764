/*
 * Runs the match loop. Start initializes analytics, has MapManager pick a map and spawns
 * AI_PLAYER_COUNT AI players at spread-out points. startGame switches to IN_GAME and readies every
 * player. An AI death credits the last hitter and removes that AI, and the last death ends the
 * game as a win; gameOver freezes the AIs, computes a rank from scores and passes it to UIManager.
 * continueClicked moves to the next map, respawns everyone and asks AdManager to show an
 * interstitial. AI targeting returns a player or map position whose direction the asking AI
 * accepts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GameAnalyticsSDK;
using UnityEngine;
using Random = UnityEngine.Random;

public class GameManager : MonoBehaviour {
	public GameStates gameState;
	public MyPlayer myPlayer;
	public GameObject playerPrefab;
	private int AI_PLAYER_COUNT = 10;
	private List<Player> aiPlayerList = new List<Player>();

	public static GameManager instance;
	void Awake () {
		instance = this;
	}
	
	void Start () {
		GameAnalytics.Initialize();
		gameState = GameStates.MAIN_MENU;
		MapManager.instance.init();
    initAllAIPlayers();
	}

	public void startGame()
	{
		gameState = GameStates.IN_GAME;
		foreach (var e in aiPlayerList)
		{
			e.prepareForGame();
		}
		myPlayer.prepareForGame();
		UIManager.instance.setInGameKillCount(0);
	}

	public void gameOver(bool killedAll)
	{
		foreach (var e in aiPlayerList)
		{
			e.freeze();
		}

		gameState = GameStates.MAIN_MENU;
		
		var totalList = new List<Player>();
		totalList.AddRange(aiPlayerList);
		totalList.Add(myPlayer);

		// Sorts all players by score, highest first, so a player's place is its index plus one.
		var sorted = totalList.OrderByDescending(x => x.getScore()).ToList();

		var rank = sorted.IndexOf(myPlayer) + 1;
		if (rank == 1 && aiPlayerList.Count != 0)
		{
			rank = 2;
		}
		else
		{
			rank = aiPlayerList.Count + 1;
		}
		
		
		UIManager.instance.gameOver(rank, killedAll);
	}

	public void continueClicked()
	{
		MapManager.instance.activateNextMap();
		myPlayer.resetPosition(getRandomPosition(true));
		initAllAIPlayers();
		AdManager.instance.showAd();
	}



	private void initAllAIPlayers()
    {
	    // Old AIs are destroyed and the list cleared before respawning. Each new AI is added only
	    // after it is positioned, so its spawn is checked against the AIs placed before it.
	    foreach (var e in aiPlayerList)
	    {
		    Destroy(e.gameObject);
	    }
	    aiPlayerList.Clear();
        for (var i = 0; i < AI_PLAYER_COUNT; i++)
        {
            var go = Instantiate(playerPrefab, Vector3.zero, Quaternion.identity);
            go.SetActive(true);
            var player = go.GetComponent<Player>();
            go.transform.position = getRandomPosition(true);
            player.init();
            aiPlayerList.Add(player);
        }
    }

	private Vector3 getRandomPosition(bool checkForDistance)
	{
		var minPosX = -5f;
		var maxPosX = 13f;
		var minPosZ = -19f;
		var maxPosZ = 6f;
		var list = MapManager.instance.getActiveMapPositionList();
		// With the check, the first shuffled spawn point more than 3 units from every player wins.
		// If none qualifies, random points in the rectangle x -5..13, z -19..6 are retried until
		// one is clear.
		if (checkForDistance)
		{
			foreach (var e in list)
			{
				if (!isCloseToAPlayer(e))
				{
					// Every spawn sits at height 1.8, whatever the marker's own y.
					return new Vector3(e.x, 1.8f, e.z);
				}
			}
		}
		else
		{
			// The list is reshuffled on every call, so its first entry is a random spawn point; an
			// empty list throws here.
			return new Vector3(list[0].x, 1.8f, list[0].z);
		}

		var posRef = new Vector3(Random.Range(minPosX, maxPosX), 1.8f, Random.Range(minPosZ, maxPosZ));
		while (checkForDistance && isCloseToAPlayer(posRef))
		{
			posRef = new Vector3(Random.Range(minPosX, maxPosX), 1.8f, Random.Range(minPosZ, maxPosZ));
		}
		return posRef;
	}
	
	bool isCloseToAPlayer(Vector3 pos)
	{
		foreach (var e in aiPlayerList)
		{
			if (Vector3.Distance(e.transform.position, pos) <= 3f)
			{
				return true;
			}
		}

		if (Vector3.Distance(myPlayer.transform.position, pos) <= 3f)
		{
			return true;
		}

		return false;
	}

	public Player getATargetForAI(Player forWho)
	{
		// 40%
		var r = Random.Range(1, 11);
		// The int Random.Range(1, 11) yields 1 to 10, so r <= 4 covers four of the ten values.
		// With exactly three AIs left, the human player is always tried first. A rejected
		// direction falls through to the AI candidates.
		if (r <= 4 || aiPlayerList.Count == 3)
		{
			var dir = (myPlayer.transform.position - forWho.transform.position).normalized;
			if (forWho.isDirectionSuitableForAI(dir, 3f))
			{
				return myPlayer;
				
			}
		}
		var list = new List<Player>();
		list.AddRange(aiPlayerList);
		list.Remove(forWho);
		// Ordering by fresh Guids shuffles the candidates, so each AI tries the others in random
		// order; null means no direction was accepted.
		list = list.OrderBy(a => Guid.NewGuid()).ToList();
		foreach (var e in list)
		{
			var dir = (e.transform.position - forWho.transform.position).normalized;
			if (forWho.isDirectionSuitableForAI(dir, 3f))
			{
				return e;
			}
		}

		return null;
	}
	
	public Vector3 getATargetPosforAI(Player forWho)
	{
		// Up to 21 random spawn points are tried; if the AI rejects all of them, an unchecked
		// random one is returned.
		for (int i = 20; i >= 0; i--)
		{
			var e = getRandomPosition(false);
			var dir = (e - forWho.transform.position).normalized;
			if (forWho.isDirectionSuitableForAI(dir, 3f))
			{
				return e;
			}
		}
		return getRandomPosition(false);
	}

	public void anAIDied(Player aiPlayer)
	{
		if (aiPlayer.lastBeenHitBy != null)
		{
			aiPlayer.lastBeenHitBy.addScore();
		}
		aiPlayerList.Remove(aiPlayer);
		Destroy(aiPlayer.gameObject);
		// The AI is removed before the count check, so the last AI's death ends the game as a win.
		if (aiPlayerList.Count == 0)
		{
			gameOver(true);
		}
	}
}
