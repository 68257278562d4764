// The engine's part: builds the scenes in code, as the editor's scene files would, and plays them
// frame by frame. Here the example also stands in for the player's hand (Input) and for physics: it
// reports contacts and lowers a piece off the edge as gravity would.
using System;
using System.Collections.Generic;
using System.Linq;
using Heyzap;
using UnityEngine;
using UnityEngine.UI;

public static class Program {
	/// <summary>
	/// The player's start, inside the ground box; its y of 1.8 is above the box top at 0.5 and
	/// above the 0.1 height at which Player.Update counts a piece as fallen.
	/// </summary>
	static readonly Vector3 playerStart = new Vector3(0, 1.8f, -20);

	public static void LoadScene()
	{
		// Clear empties only the object and invoke lists, so Time.time, PlayerPrefs, the ad fields
		// and static instance fields carry over into the new scene.
		Engine.Clear();
		new GameObject("Camera").AddComponent<Camera>();
		var mapManager = new GameObject("MapManager").AddComponent<MapManager>();
		mapManager.mapList = new List<GameObject>();
		mapManager.planeList = new List<GameObject>();
		for (var m = 0; m < 3; m++)
		{
			var map = new GameObject("Map " + m);
			// The ground covers x -5..13 and z -21..6, the player's start too.
			var ground = new GameObject("Ground") { layer = 8 };
			ground.AddComponent<BoxCollider>();
			ground.transform.parent = map.transform;
			ground.transform.position = new Vector3(4, 0, -7.5f);
			ground.transform.localScale = new Vector3(18, 1, 27);
			for (var i = 0; i < 16; i++)
			{
				var point = new GameObject("Spawn " + i);
				point.transform.parent = map.transform;
				// Four columns 4 apart and four rows 5 apart, shifted in x by the map number: map
				// 1's point 5 is at x = -3 + 1 + 1 * 4 = 2, z = -15 + 1 * 5 = -10, and every point
				// lies on the ground.
				point.transform.position = new Vector3(-3 + m + i % 4 * 4, 1.8f, -15 + i / 4 * 5);
			}
			mapManager.mapList.Add(map);
			// The planes hold nothing; mapList and planeList are kept in step, one entry per map
			// at the same index.
			mapManager.planeList.Add(new GameObject("Plane " + m));
		}
		new GameObject("ColorManager").AddComponent<ColorManager>().colorList = new List<Color> {
			new Color(1, 0, 0), new Color(0, 1, 0), new Color(0, 0, 1), new Color(1, 1, 0) };
		new GameObject("AdManager").AddComponent<AdManager>();
		var ui = new GameObject("UIManager").AddComponent<UIManager>();
		ui.killCountText = new GameObject("KillCount").AddComponent<Text>();
		ui.rankText = new GameObject("Rank").AddComponent<Text>();
		var prefab = new GameObject("AI");
		// Deactivated before the Player component is added, so the template gets no Awake or
		// OnEnable, and aiPlayers, which sees only active objects, never counts it.
		prefab.SetActive(false);
		addPiece<Player>(prefab);
		var player = addPiece<MyPlayer>(new GameObject("Player"));
		player.transform.position = playerStart;
		player._particleSystem = new GameObject("Particles").AddComponent<ParticleSystem>();
		// Added last: its Awake runs inside AddComponent, before myPlayer and playerPrefab are
		// set, while its Start waits for the first Engine.Step, by which both are set.
		var gameManager = new GameObject("GameManager").AddComponent<GameManager>();
		gameManager.myPlayer = player;
		gameManager.playerPrefab = prefab;
	}

	static T addPiece<T>(GameObject piece) where T : Player, new()
	{
		// Kinematic, so Engine.Step leaves the body in place and AddForce does nothing until
		// prepareForGame clears the flag.
		piece.AddComponent<Rigidbody>().isKinematic = true;
		piece.AddComponent<Renderer>();
		return piece.AddComponent<T>();
	}

	// The test piece's scene; the piece is left disabled for the caller to enable.
	public static DenemePlayer LoadDeneme()
	{
		Engine.Clear();
		var piece = new GameObject("Piece");
		piece.SetActive(false);
		piece.AddComponent<Rigidbody>();
		var deneme = piece.AddComponent<DenemePlayer>();
		deneme.attackPath = new GameObject("AttackPath");
		deneme.attackPath.transform.parent = piece.transform;
		deneme.massText = new GameObject("MassText");
		deneme.massText.SetActive(false);
		return deneme;
	}

	public static void Play(float seconds)
	{
		// The count of 0.02-second frames is rounded: 0.1 s plays 5, 45 s plays 2250, and anything
		// under 0.01 s plays none.
		for (var i = 0; i < Math.Round(seconds / 0.02f); i++)
		{
			Engine.Step(0.02f);
		}
	}

	public static Player[] aiPlayers()
	{
		// Destroyed pieces are gone from the object list and the disabled template is skipped, so
		// this lists only the AIs still in play.
		return UnityEngine.Object.FindObjectsOfType<Player>().Where(p => !(p is MyPlayer)).ToArray();
	}

	// A contact between two pieces, as the physics engine reports it to both.
	public static void bump(Player a, Player b)
	{
		// Reported to both sides, so each marks the other as hit and each is pushed along the
		// other's direction.
		a.OnCollisionEnter(new Collision(b.gameObject));
		b.OnCollisionEnter(new Collision(a.gameObject));
	}

	// Lowers a piece below the platform, as gravity would once it is off the edge.
	public static void dropOff(Player piece)
	{
		piece.transform.position = new Vector3(piece.transform.position.x, 0, piece.transform.position.z);
	}

	public static void Main(string[] args)
	{
		if (args.Length > 0 && args[0] == "deneme")
		{
			playDeneme();
			return;
		}
		LoadScene();
		Play(0.1f);
		show("Scene loaded");
		GameManager.instance.startGame();
		show("Round started");

		// The press and the move come on separate frames, so the first step sees the button go
		// down at (100, 100) and later frames see the drag to (200, 200).
		Input.mousePosition = new Vector3(100, 100, 0);
		Input.mouseHeld = true;
		Play(0.02f);
		Input.mousePosition = new Vector3(200, 200, 0);
		Play(1f);
		Input.mouseHeld = false;
		show("Dragged up and right");

		var player = GameManager.instance.myPlayer;
		foreach (var ai in aiPlayers().Take(2))
		{
			bump(player, ai);
			dropOff(ai);
			Play(0.1f);
			show("Bumped an AI and knocked it off");
		}

		dropOff(player);
		Play(0.02f);
		show("Player fell off, particles " + (player._particleSystem.isPlaying ? "playing" : "still"));
		Play(1f);
		show("Round over");
		// Runs past the 45-second interstitial gap that the tests check, so continueClicked can
		// show one.
		Play(45f);
		GameManager.instance.continueClicked();
		show("Continue");
	}

	static void show(string step)
	{
		var player = GameManager.instance.myPlayer;
		Console.WriteLine(step + ": map " + MapManager.instance.activeMapIndex + ", " + aiPlayers().Length + " AIs, player at " + player.transform.position
			+ " heading " + player.transform.eulerAngles.y + ", kills '" + UIManager.instance.killCountText.text + "', rank '"
			+ UIManager.instance.rankText.text + "', interstitials shown " + HZInterstitialAd.shows);
	}

	static void playDeneme()
	{
		var deneme = LoadDeneme();
		deneme.gameObject.SetActive(true);
		showDeneme(deneme, "Enabled");
		// Button 0 is clicked on the next OnGUI pass only; Engine.Step then sets clicked back to
		// -1.
		GUILayout.clicked = 0;
		Engine.Step(0.02f);
		showDeneme(deneme, "First button (go forward)");
		GUILayout.clicked = 1;
		Engine.Step(0.02f);
		showDeneme(deneme, "Second button (push back)");
		Play(3f);
		showDeneme(deneme, "After 3 s");
		deneme.playerStart();
		Engine.Step(0.02f);
		showDeneme(deneme, "playerStart");
		deneme.addMass(40);
		Engine.Step(0.02f);
		showDeneme(deneme, "addMass(40)");
		deneme.gameObject.SetActive(false);
		showDeneme(deneme, "Disabled");
	}

	static void showDeneme(DenemePlayer deneme, string step)
	{
		var body = deneme.GetComponent<Rigidbody>();
		Console.WriteLine(step + ": mass " + deneme.mass.ToString("F3") + ", scale " + deneme.transform.localScale + ", drag " + body.drag.ToString("F2")
			+ ", direction " + deneme.direction + ", attackPath " + deneme.attackPath.transform.localRotation + ", velocity " + body.velocity);
	}
}
