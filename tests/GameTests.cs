/*
 * xUnit tests of the arena game played frame by frame: scene setup, ad timing and rewards,
 * steering, bumps, knock-offs and scoring, round end and rank, map cycling and colours. load is
 * LoadScene plus one Engine.Step, and startRound adds startGame. The assembly attribute runs tests
 * one at a time, since they share the static Engine lists, Time, PlayerPrefs, the ad SDK fields
 * and the managers' instance fields. LoadScene clears only the objects and invokes, so the ad test
 * resets PlayerPrefs, consent and the listeners itself.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using GameAnalyticsSDK;
using Heyzap;
using UnityEngine;
using Xunit;
using static Program;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test loads the arena as the example does and plays it through Engine.Step.
public class GameTests {
	/// <summary>
	/// Looked up on each use rather than stored, so they follow each new LoadScene.
	/// </summary>
	static GameManager game => GameManager.instance;
	static AdManager ads => AdManager.instance;
	static MyPlayer player => game.myPlayer;
	static string rank => UIManager.instance.rankText.text;

	static void load()
	{
		LoadScene();
		// One frame runs every behaviour's Start; the tests expect the AIs to be in place after
		// it.
		Engine.Step(0.02f);
	}

	static void startRound()
	{
		load();
		game.startGame();
	}

	[Fact]
	public void SceneStartShowsOneMapAndTenColouredAIsAtSpawnPoints()
	{
		load();
		Assert.True(GameAnalytics.initialized);
		Assert.Equal(GameStates.MAIN_MENU, game.gameState);
		var maps = MapManager.instance;
		for (var i = 0; i < 3; i++)
		{
			Assert.Equal(i == maps.activeMapIndex, maps.mapList[i].activeSelf);
			Assert.Equal(i == maps.activeMapIndex, maps.planeList[i].activeSelf);
		}
		var ais = aiPlayers();
		Assert.Equal(10, ais.Length);
		Assert.All(ais, ai => Assert.Contains(ai.transform.position, maps.getActiveMapPositionList()));
		Assert.All(ais.Append<Player>(player), p => Assert.Contains(p.GetComponent<Renderer>().material.color, ColorManager.instance.colorList));
	}

	[Fact]
	public void AIsSpawnApartEvenWhenSpawnPointsRunOut()
	{
		LoadScene();
		// Two spawn points a map are left, so eight AIs are drawn from the area.
		foreach (var map in MapManager.instance.mapList)
			foreach (var point in map.GetComponentsInChildren<Transform>().Where(t => t.name.StartsWith("Spawn")).Skip(2))
				Object.Destroy(point.gameObject);
		// Start runs only in this first Step, after the points are gone, so spawning sees two
		// points per map.
		Engine.Step(0.02f);
		var positions = aiPlayers().Append<Player>(player).Select(p => p.transform.position).ToList();
		Assert.Equal(11, positions.Count);
		for (var i = 0; i < positions.Count; i++)
			for (var j = i + 1; j < positions.Count; j++)
				Assert.True(Vector3.Distance(positions[i], positions[j]) > 3f);
	}

	[Fact]
	public void AdsStartFetchesShowsTheBannerAndAsksConsentOnce()
	{
		PlayerPrefs.DeleteAll();
		HeyzapAds.gdprConsent = false;
		HZInterstitialAd.listener = null;
		HZIncentivizedAd.listener = null;
		load();
		Assert.Equal("YOUR_HEYZAP_PUBLISHER_ID", HeyzapAds.publisherId);
		Assert.NotNull(HZInterstitialAd.listener);
		Assert.NotNull(HZIncentivizedAd.listener);
		Assert.True(HZIncentivizedAd.IsAvailable());
		Assert.Equal("bottom", HZBannerAd.position);
		Assert.True(HeyzapAds.gdprConsent);
		Assert.False(ads.canShowAd());
		// The interstitial gap is closed right after load and open once 45 seconds have passed.
		Play(45.1f);
		Assert.True(ads.canShowAd());

		HeyzapAds.gdprConsent = false;
		// PlayerPrefs is not cleared this time, so the second load keeps consent false instead of
		// setting it again.
		load();
		Assert.False(HeyzapAds.gdprConsent);
	}

	[Fact]
	public void StartGameUnfreezesEveryPieceAndShowsNoKills()
	{
		startRound();
		Assert.Equal(GameStates.IN_GAME, game.gameState);
		Assert.All(aiPlayers().Append<Player>(player), p => Assert.False(p.GetComponent<Rigidbody>().isKinematic));
		Assert.Equal("0", UIManager.instance.killCountText.text);
	}

	[Fact]
	public void DragSteersTurnsAndPushesThePlayerWithTheCameraBehind()
	{
		startRound();
		Input.mousePosition = new Vector3(100, 100, 0);
		Input.mouseHeld = true;
		Engine.Step(0.02f);
		Input.mousePosition = new Vector3(150, 150, 0);
		Play(0.5f);
		Input.mouseHeld = false;
		// The drag moved (50, 50) on screen, which gives the flat direction (1, 0, 1) / sqrt 2 and
		// a 45-degree heading.
		Assert.Equal(new Vector3(0.70710677f, 0, 0.70710677f), player.direction);
		Assert.Equal(45f, player.transform.eulerAngles.y, 3);
		Assert.True(player.transform.position.x > 0 && player.transform.position.z > -20);
		// The camera trails 20 units behind the player in z.
		Assert.Equal(player.transform.position.z - 20, Camera.main.transform.position.z, 3);
	}

	[Fact]
	public void AIsSteerFlatAtTargetsWithGroundAheadOnlyInGame()
	{
		load();
		Play(1.1f);
		// Before startGame, Player.Update returns at once, so no AI steers.
		Assert.All(aiPlayers(), ai => Assert.Equal(Vector3.zero, ai.direction));
		game.startGame();
		var ais = aiPlayers();
		var start = ais.Select(ai => ai.transform.position).ToList();
		Play(1.1f);
		for (var i = 0; i < ais.Length; i++)
		{
			Assert.Equal(0f, ais[i].direction.y);
			Assert.Equal(1f, ais[i].direction.magnitude, 4);
			Assert.NotEqual(start[i], ais[i].transform.position);
		}

		var edge = ais[0];
		edge.transform.position = new Vector3(-4, 1.8f, -7);
		// From x = -4, the probe 3 units in -x lands at -7, past the ground's -5 edge; in +x it
		// lands at -1, on the ground.
		Assert.False(edge.isDirectionSuitableForAI(new Vector3(-1, 0, 0), 3f));
		Assert.True(edge.isDirectionSuitableForAI(Vector3.right, 3f));
		var targetPos = game.getATargetPosforAI(edge);
		Assert.True(edge.isDirectionSuitableForAI((targetPos - edge.transform.position).normalized, 3f));
	}

	[Fact]
	public void BumpMarksTheStruckPieceAndPushesByTheOthersDirection()
	{
		startRound();
		var ai = aiPlayers()[0];
		player.direction = Vector3.right;
		ai.direction = Vector3.forward;
		bump(player, ai);
		Assert.Same(player, ai.lastBeenHitBy);
		Assert.Same(ai, player.lastBeenHitBy);
		Assert.Equal(2f, ai.canDropTimer);
		Assert.Equal(9, ai.gameObject.layer);
		// An impulse of the other's direction times hitPower on a body of mass 1: forward * 10
		// gives velocity (0, 0, 10).
		Assert.Equal(Vector3.forward * player.hitPower, player.GetComponent<Rigidbody>().velocity);
		Assert.Equal(Vector3.right * ai.hitPower, ai.GetComponent<Rigidbody>().velocity);

		// Something that is not a piece gives no push.
		player.OnCollisionEnter(new Collision(MapManager.instance.planeList[0]));
		Assert.Equal(Vector3.forward * player.hitPower, player.GetComponent<Rigidbody>().velocity);
	}

	[Fact]
	public void StruckPieceReturnsToLayerZeroWhenTheDropTimerRunsOut()
	{
		startRound();
		var ai = aiPlayers()[0];
		bump(player, ai);
		// bump sets the timer to 2; 95 frames of 0.02 leave about 0.1, and the next 10 frames take
		// it past zero.
		Play(1.9f);
		Assert.Equal(9, ai.gameObject.layer);
		Play(0.2f);
		Assert.Equal(0, ai.gameObject.layer);
	}

	[Fact]
	public void KnockedOffAIsScoreTheirHitterOnceAndTheLastEndsTheRound()
	{
		startRound();
		var ais = aiPlayers();
		bump(player, ais[0]);
		dropOff(ais[0]);
		Play(0.1f);
		// A destroyed object converts to false.
		Assert.False(ais[0]);
		Assert.Equal(9, aiPlayers().Length);
		Assert.Equal(1, player.getScore());
		Assert.Equal("1", UIManager.instance.killCountText.text);

		foreach (var ai in ais.Skip(1))
			dropOff(ai);
		// One frame is enough: each remaining AI's Update sees y = 0 and reports itself.
		Engine.Step(0.02f);
		Assert.Empty(aiPlayers());
		Assert.Equal(GameStates.MAIN_MENU, game.gameState);
		Assert.Equal("#1 - all knocked off!", rank);
	}

	[Fact]
	public void FallingOffPlaysTheParticlesAndEndsTheRoundASecondLater()
	{
		startRound();
		player.transform.position = new Vector3(3, 0, -10);
		Engine.Step(0.02f);
		Assert.True(player._particleSystem.isPlaying);
		Assert.Equal(new Vector3(3, 0.1f, -10), player._particleSystem.transform.position);
		Assert.Equal("", rank);
		Play(1f);
		// With all 10 AIs still in play, the rank reads #11.
		Assert.Equal("#11", rank);
		// After the round every AI is frozen again.
		Assert.All(aiPlayers(), ai => Assert.True(ai.GetComponent<Rigidbody>().isKinematic));
	}

	[Fact]
	public void RankWithAIsLeftIsTheirCountPlusOneAndNeverFirst()
	{
		// The full clear's rank 1 is in the knocked-off test.
		startRound();
		dropOff(aiPlayers()[0]);
		Engine.Step(0.02f);
		game.gameOver(false);
		Assert.Equal("#10", rank);
		player.addScore();
		game.gameOver(false);
		Assert.Equal("#2", rank);
	}

	[Fact]
	public void ContinueShowsTheNextMapResetsThePlayerAndShowsAnInterstitial()
	{
		startRound();
		var oldAIs = aiPlayers();
		var firstMap = MapManager.instance.activeMapIndex;
		dropOff(player);
		// 46 seconds covers both the one-second delay before the round ends and the 45-second
		// interstitial gap.
		Play(46f);
		var shown = HZInterstitialAd.shows;
		game.continueClicked();
		Assert.NotEqual(firstMap, MapManager.instance.activeMapIndex);
		Assert.Contains(player.transform.position, MapManager.instance.getActiveMapPositionList());
		Assert.True(player.GetComponent<Rigidbody>().isKinematic);
		Assert.Equal(10, aiPlayers().Length);
		// The AIs of the new round are new objects, none carried over.
		Assert.Empty(aiPlayers().Intersect(oldAIs));
		Assert.Equal(shown + 1, HZInterstitialAd.shows);
	}

	[Fact]
	public void MapCycleShowsEachMapOnceBeforeARepeat()
	{
		load();
		var shown = new List<int> { MapManager.instance.activeMapIndex };
		for (var i = 0; i < 5; i++)
		{
			MapManager.instance.activateNextMap();
			shown.Add(MapManager.instance.activeMapIndex);
		}
		// Six activations in all: the first three and the last three each cover all three maps.
		Assert.Equal(3, shown.Take(3).Distinct().Count());
		Assert.Equal(3, shown.Skip(3).Distinct().Count());
	}

	[Fact]
	public void InterstitialShowsOnlyWhileTheWindowIsOpenAndClosesItFor45Seconds()
	{
		load();
		var shown = HZInterstitialAd.shows;
		ads.showAd();
		// Right after load the gap has not passed, so nothing is shown.
		Assert.Equal(shown, HZInterstitialAd.shows);
		Play(45.1f);
		ads.showAd();
		Assert.Equal(shown + 1, HZInterstitialAd.shows);
		Assert.False(ads.canShowAd());
		Play(45.1f);
		Assert.True(ads.canShowAd());
	}

	[Fact]
	public void RewardedAdPaysOnlyForACompletedViewAndOnce()
	{
		load();
		var paid = 0;
		// Replaces the private adSuccess callback with a counter, through reflection.
		typeof(AdManager).GetField("adSuccess", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(ads, (System.Action)(() => paid++));
		Play(45.1f);
		var shown = HZIncentivizedAd.shows;
		ads.showIncentivizedAd();
		// HZIncentivizedAd.Show clears the fetched ad, so the second call finds none available and
		// shows nothing.
		ads.showIncentivizedAd();
		Assert.Equal(shown + 1, HZIncentivizedAd.shows);
		// The view reported only "show" and "hide": nothing paid, nothing fetched, the gap not restarted.
		Assert.Equal(0, paid);
		Assert.False(ads.isIncentivizedAvailable());
		Assert.True(ads.canShowAd());

		// A completed view is reported by hand; the second report pays nothing more.
		HZIncentivizedAd.listener("incentivized_result_complete", "");
		HZIncentivizedAd.listener("incentivized_result_complete", "");
		Assert.Equal(1, paid);
		Assert.True(ads.isIncentivizedAvailable());
		Assert.False(ads.canShowAd());
	}

	[Fact]
	public void ColoursStepAndWrapBothWaysAndRandomPicksAnyListed()
	{
		load();
		var colours = ColorManager.instance;
		var list = colours.colorList;
		// Stepping from the first colour, next gives entries 1, 2 and 3 and wraps to 0; previous
		// then wraps back to 3, then 2.
		Assert.Equal(new[] { list[1], list[2], list[3], list[0] }, Enumerable.Range(0, 4).Select(_ => colours.getNextColor()));
		Assert.Equal(new[] { list[3], list[2] }, Enumerable.Range(0, 2).Select(_ => colours.getPreviousColor()));
		// 200 draws over 4 colours: a given colour is missed with chance (3/4)^200, far too small
		// to matter.
		Assert.Equal(list.Count, Enumerable.Range(0, 200).Select(_ => colours.getRandomColor()).Distinct().Count());
	}
}
