// The start: plays the Unity engine's part for the game. It builds the two scenes and the two prefabs
// in code, as the engine would load them from their files, runs frames at a fixed step and reads one
// command a line: a button's label taps it, "back" holds the Android back key for a frame, "wait S"
// runs S seconds. After each command it prints what a player would see and hear.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public static class Example {
	public static void Main (string[] args) {
		// An argument such as 640x960 sets the screen size; without one the screen is 768x1024.
		string[] size = (args.Length > 0 ? args [0] : "768x1024").Split ('x');
		Start (int.Parse (size [0]), int.Parse (size [1]));
		Print ();
		string line;
		// Reading stops at the end of input or as soon as the game calls Application.Quit, which
		// sets Player.quit.
		while (!Player.quit && (line = Console.ReadLine ()) != null) {
			Run (line.Trim ());
			Print ();
		}
	}

	public static void Start (int width, int height) {
		Screen.width = width;
		Screen.height = height;
		// Resetting quit lets Start be called again, as each test does, after an earlier run quit.
		Player.quit = false;
		// The index given to Application.LoadLevel picks the builder: 0 is the menu, 1 the game.
		Player.levels = new Action[] { BuildMenu, BuildGame };

		GameObject changeButton = new GameObject ("ChangeButton");
		// The change-button prefab is an empty root with a "Button" child that holds the sprite,
		// ButtonID and tk2dUIItem; its sprite name starts blank, and Label reads it once a copy is
		// given one.
		GameObject face = Child ("Button", changeButton.transform, 0f, 0f, 0f);
		Sprite (face, "");
		face.AddComponent<ButtonID> ();
		face.AddComponent<tk2dUIItem> ();
		// AddPrefab takes each prefab out of the scene list, so prefabs built before Load are kept
		// even though Load clears the scene.
		Resources.AddPrefab ("ChangeButton", changeButton);

		GameObject glitter = new GameObject ("Glitter");
		glitter.transform.position = new Vector3 (0f, 0f, -11f);
		Child ("Particles", glitter.transform, 0f, 0f, 0f).AddComponent<ParticleSystem> ();
		Resources.AddPrefab ("Glitter", glitter);

		// Load builds the menu and runs Awake; Start and Update first run in the next
		// Player.Frame.
		Player.Load (0);
	}

	public static void Run (string command) {
		// Escape is held for one frame, then released for a second frame, so GetKeyDown is true
		// only in the first; the release frame also clears keysBefore, so a later "back" counts as
		// a new press.
		if (command == "back") {
			Player.keys.Add (KeyCode.Escape);
			Player.Frame ();
			Player.keys.Remove (KeyCode.Escape);
			Player.Frame ();
		} else if (command.StartsWith ("wait ")) {
			// Seconds become whole frames: 0.1 / (1/32) = 3.2 gives 3 frames, and 1.4 gives 44.8,
			// so 45 frames. The invariant culture makes "0.1" parse the same in every locale.
			int frames = (int)Math.Round (float.Parse (command.Substring (5), CultureInfo.InvariantCulture) / Player.step);
			for (int i = 0; i < frames && !Player.quit; i++)
				Player.Frame ();
		} else {
			// The first active button whose label matches is tapped. Tap sends its down, up and
			// click messages at once, and one frame then runs so their effects take hold.
			tk2dUIItem button = Buttons ().Find (b => Label (b) == command);
			if (button == null) {
				Console.WriteLine ("no button " + command);
				return;
			}
			button.Tap ();
			Player.Frame ();
		}
	}

	// A change button goes by the sprite it shows, any other button by its name.
	public static string Label (tk2dUIItem button) {
		// ButtonID sits on the same "Button" object as the sprite, so both lookups hit that one
		// object.
		return button.GetComponent<ButtonID> () != null ? button.GetComponent<tk2dSlicedSprite> ().spriteName : button.gameObject.name;
	}

	public static List<tk2dUIItem> Buttons () {
		// Only buttons active in the hierarchy count, so hiding a parent hides its buttons;
		// prefabs are not in the scene list, so they never appear here.
		return Player.FindAll<tk2dUIItem> ().FindAll (b => b.gameObject.activeInHierarchy);
	}

	static void Print () {
		if (Player.quit) {
			Console.WriteLine ("the game quit");
			return;
		}
		// Change buttons are already labelled by their sprite; other buttons add their sprite in
		// brackets, because their name and sprite can differ.
		List<string> buttons = Buttons ().ConvertAll (b => Label (b) + (b.GetComponent<ButtonID> () == null ? " [" + b.GetComponent<tk2dSlicedSprite> ().spriteName + "]" : "") + " at " + b.transform.position);
		Console.WriteLine ("== level " + Player.level + ", " + Screen.width + "x" + Screen.height);
		Console.WriteLine ("buttons: " + string.Join ("; ", buttons));
		MenuController menu = Player.Find<MenuController> ();
		if (menu != null) {
			Console.WriteLine ("background " + menu.trBg.localScale + ", cover z " + menu.trCover.position.z);
			// The dolls print in order of their built x, from -3 up to 3.
			foreach (Transform doll in new Transform[] { menu.trDoll2, menu.trDoll1, menu.trDollCenter, menu.trDoll3, menu.trDoll4 })
				Console.WriteLine (doll.gameObject.name + " at " + doll.position);
			Console.WriteLine ("chime " + (menu.asChime.isPlaying ? "played" : "silent") + ", music " + Playing (menu.audio));
		}
		GameController game = Player.Find<GameController> ();
		if (game != null) {
			Console.WriteLine ("background " + game.trBg.localScale + ", character " + game.trCharacter.localScale);
			foreach (Transform layer in new Transform[] { game.trBg, game.trBody, game.trBottoms, game.trDress, game.trGlasses, game.trHair, game.trJacket, game.trPants, game.trShoes, game.trSuspenders, game.trTops }) {
				Texture2D texture = layer.renderer.material.mainTexture;
				Console.WriteLine (layer.gameObject.name + ": " + (texture == null ? "none" : texture.name));
			}
			// The flash prints its alpha only while its object is active. The logo counts as shown
			// once its z drops below zero, and the glitter count is the number of particle systems
			// in the scene.
			Console.WriteLine ("saved message " + (game.spritePhotoSaveMsg.gameObject.activeSelf ? "shown" : "hidden") + ", flash " + (game.spriteCamFlash.gameObject.activeSelf ? game.spriteCamFlash.color.a.ToString ("0.##", CultureInfo.InvariantCulture) : "off") + ", logo " + (game.spriteLogo.position.z < 0f ? "shown" : "hidden") + ", glitter " + Player.FindAll<ParticleSystem> ().Count + ", music " + Playing (game.audio));
		}
		Console.WriteLine ("More Apps page " + (Chartboost.CBBinding.moreAppsOpen ? "open" : "closed"));
	}

	static string Playing (AudioSource source) {
		return (source.clip == null ? "" : source.clip.name + " ") + (source.isPlaying ? "playing" : "silent");
	}

	static GameObject Child (string name, Transform parent, float x, float y, float z) {
		GameObject go = new GameObject (name);
		go.transform.parent = parent;
		go.transform.localPosition = new Vector3 (x, y, z);
		return go;
	}

	static void Sprite (GameObject go, string spriteName) {
		tk2dSlicedSprite sprite = go.AddComponent<tk2dSlicedSprite> ();
		sprite.spriteName = spriteName;
		sprite.width = 1f;
		sprite.height = 1f;
	}

	static tk2dUIItem Button (string name, MonoBehaviour target, string click, string spriteName, float x, float y) {
		// Every button is a top-level object at z -10, placed at the given x and y.
		GameObject go = Child (name, null, x, y, -10f);
		Sprite (go, spriteName);
		tk2dUIItem item = go.AddComponent<tk2dUIItem> ();
		// SendMessage calls the named method on each behaviour of the target's object, so the
		// controller's method runs on a tap.
		item.sendMessageTarget = target.gameObject;
		item.SendMessageOnClickMethodName = click;
		return item;
	}

	static Transform Layer (string name, Transform parent, float z) {
		GameObject go = Child (name, parent, 0f, 0f, z);
		// The renderer's material starts with no texture, which Print reports as "none".
		go.AddComponent<Renderer> ();
		return go.transform;
	}

	// The scene's camera, then the object with its controller and music source.
	static GameObject Root<T> (string name) where T : MonoBehaviour, new() {
		// An orthographic size of 5 makes the view 10 units high. The camera at z -20 sees objects
		// with a lower z in front.
		Child ("Camera", null, 0f, 0f, -20f).AddComponent<Camera> ().orthographicSize = 5f;
		GameObject root = new GameObject (name);
		root.AddComponent<T> ();
		// The music source sits on the controller's object, so the controller's audio property
		// finds it.
		root.AddComponent<AudioSource> ();
		return root;
	}

	static void BuildMenu () {
		// The fields are filled in here, before Load calls Awaken, so they are set when Awake
		// runs.
		MenuController menu = Root<MenuController> ("Menu").GetComponent<MenuController> ();
		menu.trBg = Layer ("Background", null, 10f);
		tk2dUIItem play = Button ("Play", menu, "LoadGame", "Play", 0f, -3f);
		// With down and up set as well, a tap on Play sends PlayButtonDown, then PlayButtonUp,
		// then LoadGame.
		play.SendMessageOnDownMethodName = "PlayButtonDown";
		play.SendMessageOnUpMethodName = "PlayButtonUp";
		menu.spriteButtonPlay = play.GetComponent<tk2dSlicedSprite> ();
		menu.trButtonMoreGames = Button ("MoreGames", menu, "MoreAppsClicked", "more-games", 0f, 4.4f).transform;
		menu.trCover = Child ("Cover", null, 0f, 0f, -15f).transform;
		menu.trDollCenter = Child ("DollCenter", null, 0f, 0f, 0f).transform;
		// The side dolls stand 1.5 and 3 units from the centre and sit 1 and 2 units further back
		// in z.
		menu.trDoll1 = Child ("Doll1", null, -1.5f, 0f, 1f).transform;
		menu.trDoll2 = Child ("Doll2", null, -3f, 0f, 2f).transform;
		menu.trDoll3 = Child ("Doll3", null, 1.5f, 0f, 1f).transform;
		menu.trDoll4 = Child ("Doll4", null, 3f, 0f, 2f).transform;
		menu.asChime = Child ("Chime", null, 0f, 0f, 0f).AddComponent<AudioSource> ();
		menu.asChime.clip = new AudioClip { name = "chime" };
		menu.acBg = new AudioClip { name = "acBg" };
		menu.pink = new Color (1f, 0.75f, 0.8f, 1f);
	}

	static void BuildGame () {
		GameObject root = Root<GameController> ("Game");
		GameController game = root.GetComponent<GameController> ();
		game.audio.clip = new AudioClip { name = "bgm" };
		game.audio.loop = true;
		// The game's music starts while the scene is built and loops.
		game.audio.Play ();
		game.trBg = Layer ("Background", null, 10f);
		game.trCharacter = Child ("Character", null, 0f, -0.5f, 0f).transform;
		// A lower z draws nearer the camera, so hair (-0.9) covers glasses (-0.8) and both cover
		// the body (0).
		game.trBody = Layer ("Body", game.trCharacter, 0f);
		game.trBottoms = Layer ("Bottoms", game.trCharacter, -0.2f);
		game.trDress = Layer ("Dress", game.trCharacter, -0.3f);
		game.trGlasses = Layer ("Glasses", game.trCharacter, -0.8f);
		game.trHair = Layer ("Hair", game.trCharacter, -0.9f);
		game.trJacket = Layer ("Jacket", game.trCharacter, -0.6f);
		game.trPants = Layer ("Pants", game.trCharacter, -0.1f);
		game.trShoes = Layer ("Shoes", game.trCharacter, -0.05f);
		game.trSuspenders = Layer ("Suspenders", game.trCharacter, -0.5f);
		game.trTops = Layer ("Tops", game.trCharacter, -0.4f);
		game.spriteBar = Child ("Bar", null, 0f, -4.4f, -9.5f).transform;
		game.trButtonCam = Button ("Camera", game, "ButtonPressedCam", "camera", 0f, -4.4f).transform;
		game.trButtonSound = Button ("Sound", game, "ButtonPressedSound", "sound-on-ipad", 0f, 4.4f).transform;
		game.trButtonMoreGames = Button ("MoreGames", game, "MoreAppsClicked", "more-games", 0f, 4.4f).transform;
		game.trButtonRefreash = Button ("Refresh", game, "ButtonPressedRefreash", "refresh", 0f, 0f).transform;
		game.spritePhotoSaveMsg = Child ("SavedMessage", null, 0f, 0f, -12f).AddComponent<tk2dSprite> ();
		game.spriteLogo = Child ("Logo", null, 0f, 0f, 20f).transform;
		game.spriteCamFlash = Child ("Flash", null, 0f, 0f, -15f).AddComponent<tk2dSprite> ();
		game.goGlitterList = Child ("GlitterList", null, 0f, 0f, 0f);
		// GetComponentsInChildren lists GlitterList's own Transform first, then these three
		// anchors in this order.
		Child ("Anchor1", game.goGlitterList.transform, -1f, 2f, 0f);
		Child ("Anchor2", game.goGlitterList.transform, 0.5f, 0f, 0f);
		Child ("Anchor3", game.goGlitterList.transform, -0.5f, -2f, 0f);
	}
}
