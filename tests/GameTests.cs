using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

// The engine stand-in keeps one scene at a time.
[assembly: CollectionBehavior (DisableTestParallelization = true)]

public class GameTests {
	public GameTests () {
		Chartboost.CBBinding.moreAppsOpen = false;
	}

	/// <summary>
	/// Run("Play") loads level 1 at the end of its frame, as PlayShowsHover checks; "wait 0.1" then
	/// adds 3 frames so the game's Start and first updates have run.
	/// </summary>
	static GameController Game (int width = 768, int height = 1024) {
		Example.Start (width, height);
		Example.Run ("Play");
		Example.Run ("wait 0.1");
		return Player.Find<GameController> ();
	}

	static string Texture (Transform layer) {
		// A layer with no texture would throw here; cleared layers are expected to show a texture
		// named "empty".
		return layer.renderer.material.mainTexture.name;
	}

	static int SavedPictures () {
		// The count starts at 0 when the folder does not exist yet.
		return Directory.Exists ("DressUp") ? Directory.GetFiles ("DressUp", "Japanese *.png").Length : 0;
	}

	[Fact]
	public void MenuOpensWithDollsBelowAndPlaysTheMovie () {
		TextWriter console = Console.Out;
		StringWriter output = new StringWriter ();
		// The output is captured so the movie log line can be checked; finally restores the
		// console for later tests.
		Console.SetOut (output);
		try {
			Example.Start (768, 1024);
			MenuController menu = Player.Find<MenuController> ();
			// The view is 10 × 768/1024 = 7.5 units wide, so its edge is at 3.75; the expected x,
			// 3.75 − 0.5 + 0.15, is 3.4.
			Assert.Equal (3.75f - 0.5f + 0.15f, menu.trButtonMoreGames.position.x, 3);
			// The background is scaled to the full 7.5 by 10 view.
			Assert.Equal (new Vector3 (7.5f, 10f, 1f), menu.trBg.localScale);
			// The dolls start below the view at y -8; the intro test shows them risen to 0.
			Assert.Equal (-8f, menu.trDollCenter.position.y);
			// The outer dolls end up 0.42 further out than the x they were built at.
			Assert.Equal (-1.5f - 0.42f, menu.trDoll1.position.x, 3);
			Assert.Equal (3f + 0.42f, menu.trDoll4.position.x, 3);
			// Three frames (0.094 s) in, the ad service is set up and the movie logged, but the
			// cover is still in front at -15.
			Example.Run ("wait 0.1");
			Assert.Equal ("YOUR_CHARTBOOST_APP_ID", Chartboost.CBBinding.appId);
			Assert.Contains ("movie: croped.mp4", output.ToString ());
			Assert.Equal (-15f, menu.trCover.position.z);
			// 0.15 s is 4.8, so 5 frames, making 8 frames or 0.25 s in all; by then the cover is
			// back at z 20.
			Example.Run ("wait 0.15");
			Assert.Equal (20f, menu.trCover.position.z);
		} finally {
			Console.SetOut (console);
		}
	}

	[Fact]
	public void MenuIntroPlaysChimeThenLoopingMusicAndRaisesDolls () {
		Example.Start (768, 1024);
		MenuController menu = Player.Find<MenuController> ();
		// The chime is silent after 3 frames (0.094 s) and playing after 2 more (0.156 s), with
		// the looping menu music started too.
		Example.Run ("wait 0.1");
		Assert.False (menu.asChime.isPlaying);
		Example.Run ("wait 0.05");
		Assert.True (menu.asChime.isPlaying);
		Assert.Equal ("acBg", menu.audio.clip.name);
		Assert.True (menu.audio.loop && menu.audio.isPlaying);
		// 0.7 s rounds to 22 frames, about 0.84 s in all, by which time every doll has risen to y
		// 0.
		Example.Run ("wait 0.7");
		foreach (Transform doll in new Transform[] { menu.trDollCenter, menu.trDoll1, menu.trDoll2, menu.trDoll3, menu.trDoll4 })
			Assert.Equal (0f, doll.position.y);
	}

	[Fact]
	public void PlayShowsHoverWhilePressedThenLoadsTheGame () {
		Example.Start (768, 1024);
		MenuController menu = Player.Find<MenuController> ();
		tk2dUIItem play = Example.Buttons ().Find (b => b.gameObject.name == "Play");
		// Only the down message is sent, so the hover sprite can be seen before release;
		// Run("Play") then sends down, up and click, and up restores "Play".
		play.sendMessageTarget.SendMessage (play.SendMessageOnDownMethodName);
		Assert.Equal ("play_hover", menu.spriteButtonPlay.spriteName);
		Example.Run ("Play");
		Assert.Equal ("Play", menu.spriteButtonPlay.spriteName);
		Assert.Equal (1, Player.level);
		Assert.NotNull (Player.Find<GameController> ());
	}

	[Fact]
	public void MenuMoreGamesOpensMoreApps () {
		Example.Start (768, 1024);
		Example.Run ("MoreGames");
		Assert.True (Chartboost.CBBinding.moreAppsOpen);
	}

	[Fact]
	public void BackKeyQuitsFromTheMenu () {
		Example.Start (768, 1024);
		Example.Run ("back");
		Assert.True (Player.quit);
	}

	[Fact]
	public void GameOpensScaledWithWiredButtonsAndFirstItems () {
		GameController game = Game ();
		Assert.Equal (new Vector3 (7.5f, 10f, 1f), game.trCharacter.localScale);
		Assert.Equal (new Vector3 (7.5f, 10f, 1f), game.trBg.localScale);
		Assert.Equal (-3.05f, game.trButtonSound.position.x, 3);
		Assert.Equal (0f, game.trButtonCam.position.x);
		Assert.Equal (3.4f, game.trButtonMoreGames.position.x, 3);
		List<ButtonID> ids = Player.FindAll<ButtonID> ();
		// FindAll returns the buttons in creation order, so button i must carry eImageType i and
		// the i-th sprite name.
		Assert.Equal (11, ids.Count);
		for (int i = 0; i < ids.Count; i++) {
			tk2dUIItem item = ids [i].GetComponent<tk2dUIItem> ();
			Assert.Equal ((eImageType)i, ids [i].ID);
			Assert.Equal (DataController.strButtonSprites [i], ids [i].GetComponent<tk2dSlicedSprite> ().spriteName);
			Assert.Same (game.gameObject, item.sendMessageTarget);
			// Each click handler must be a non-public instance method of GameController, which
			// Call finds through reflection.
			Assert.NotNull (typeof (GameController).GetMethod (item.SendMessageOnClickMethodName, BindingFlags.Instance | BindingFlags.NonPublic));
		}
		Assert.Equal ("Nerd/Large/Background/bg1", Texture (game.trBg));
		Assert.Equal ("Nerd/Large/Hairs/hair1", Texture (game.trHair));
		Assert.Equal ("Nerd/Large/Tops/top1", Texture (game.trTops));
		// The dress layer starts with no item worn.
		Assert.Equal ("empty", Texture (game.trDress));
	}

	[Theory]
	[InlineData (768, 1024, "Large", 10f)]
	[InlineData (900, 1024, "Large", 11.72f)]
	[InlineData (640, 960, "Medium", 10f)]
	[InlineData (700, 1000, "Medium", 10.5f)]
	[InlineData (320, 480, "Small", 10f)]
	public void ScreenPicksArtSizeBackgroundHeightAndGlitterShift (int width, int height, string art, float bgHeight) {
		GameController game = Game (width, height);
		Assert.StartsWith ("Nerd/" + art + "/", Texture (game.trBody));
		Assert.Equal (bgHeight, game.trBg.localScale.y, 2);
		// Index 1 is the first anchor, built at (-1, 2); index 0 is GlitterList's own Transform.
		Vector3 anchor = game.goGlitterList.GetComponentsInChildren<Transform> () [1].position;
		Assert.Equal (art == "Large" ? -1f : -1.3f, anchor.x, 3);
		Assert.Equal (2.25f, anchor.y, 3);
	}

	[Fact]
	public void ChangeButtonsFillTwoColumnsFromTheBottomThenRefresh () {
		GameController game = Game ();
		List<ButtonID> ids = Player.FindAll<ButtonID> ();
		for (int i = 0; i < ids.Count; i++) {
			// Button i fills column i % 2 (x -3.05 or -1.95) and row i / 2, 1.25 apart from y
			// -2.7, so button 10 sits at (-3.05, 3.55).
			Assert.Equal (i % 2 == 0 ? -3.05f : -1.95f, ids [i].transform.position.x, 3);
			Assert.Equal (-2.7f + i / 2 * 1.25f, ids [i].transform.position.y, 3);
		}
		Assert.Equal (-1.95f, game.trButtonRefreash.position.x, 3);
		// Refresh takes the free slot beside the last change button, at (-1.95, 3.55).
		Assert.Equal (3.55f, game.trButtonRefreash.position.y, 3);
	}

	[Fact]
	public void EachChangeButtonShowsItsCategorysNextItem () {
		GameController game = Game ();
		Transform[] layers = { game.trBg, game.trBody, game.trBottoms, game.trDress, game.trGlasses, game.trHair, game.trJacket, game.trPants, game.trShoes, game.trSuspenders, game.trTops };
		string[][] items = { DataController.strBgs, DataController.strBody, DataController.strBottoms, DataController.strDress, DataController.strGlass, DataController.strHair, DataController.strJacket, DataController.strPants, DataController.strShoes, DataController.strSuspenders, DataController.strTop };
		for (int i = 0; i < items.Length; i++) {
			Example.Run (DataController.strButtonSprites [i]);
			// The enum value's name is the category folder, and one tap moves each layer from item
			// 0 to item 1.
			Assert.Equal ("Nerd/Large/" + (eImageType)i + "/" + items [i] [1], Texture (layers [i]));
		}
	}

	[Fact]
	public void ChangeClearsPiecesThatCannotBeWornTogetherAndWraps () {
		GameController game = Game ();
		// Each step wears a piece that clears one already on, in a chain: bottoms clear
		// suspenders, pants clear bottoms, suspenders clear pants, a dress clears suspenders and
		// tops clear the dress.
		Example.Run ("btn-bottoms");
		Assert.Equal ("empty", Texture (game.trSuspenders));
		Example.Run ("btn-pants");
		Assert.Equal ("empty", Texture (game.trBottoms));
		Example.Run ("btn-suspenders");
		Assert.Equal ("empty", Texture (game.trPants));
		Example.Run ("btn-dresses");
		Assert.Equal ("Nerd/Large/Dresses/dress2", Texture (game.trDress));
		Assert.Equal ("empty", Texture (game.trSuspenders));
		Example.Run ("btn-tops");
		Assert.Equal ("empty", Texture (game.trDress));
		Assert.Equal ("Nerd/Large/Tops/top2", Texture (game.trTops));
		// One tap per background goes past the last, bg3, and wraps back to bg1.
		for (int i = 0; i < DataController.strBgs.Length; i++)
			Example.Run ("btn-background");
		Assert.Equal ("Nerd/Large/Background/bg1", Texture (game.trBg));
	}

	[Fact]
	public void RefreshStepsEveryCategoryWithOneGlitter () {
		GameController game = Game ();
		Example.Run ("Refresh");
		foreach (Transform layer in new Transform[] { game.trBg, game.trBody, game.trGlasses, game.trHair, game.trJacket, game.trShoes, game.trSuspenders, game.trTops })
			Assert.EndsWith ("2", Texture (layer));
		// Three particle systems means one glitter copy at each of the three anchors for the whole
		// refresh.
		Assert.Equal (3, Player.FindAll<ParticleSystem> ().Count);
	}

	[Fact]
	public void GlitterOnlyOnASinglePressAtEachAnchorGoneAfterOneAndAHalfSeconds () {
		GameController game = Game ();
		Assert.Empty (Player.FindAll<ParticleSystem> ());
		Example.Run ("btn-shoes");
		List<ParticleSystem> glitter = Player.FindAll<ParticleSystem> ();
		Transform[] anchors = game.goGlitterList.GetComponentsInChildren<Transform> ();
		Assert.Equal (anchors.Length - 1, glitter.Count);
		for (int i = 0; i < glitter.Count; i++) {
			// Only x and y are compared; the glitter keeps its own z.
			Assert.Equal (anchors [i + 1].position.x, glitter [i].transform.position.x);
			Assert.Equal (anchors [i + 1].position.y, glitter [i].transform.position.y);
		}
		// The tap frame plus 45 frames is about 1.44 s, so the glitter remains; 3 more frames
		// reach about 1.53 s, past the 1.5 s, and it is gone.
		Example.Run ("wait 1.4");
		Assert.Equal (3, Player.FindAll<ParticleSystem> ().Count);
		Example.Run ("wait 0.1");
		Assert.Empty (Player.FindAll<ParticleSystem> ());
	}

	[Fact]
	public void CameraFlashesHidesUiSavesPictureThenRestores () {
		GameController game = Game ();
		int saved = SavedPictures ();
		// The picture is saved in the tap's own frame, by the end-of-frame step, so the count has
		// risen as soon as Run returns.
		Example.Run ("Camera");
		Assert.True (game.spriteCamFlash.color.a > 0f);
		Assert.Empty (Example.Buttons ());
		Assert.True (game.spriteLogo.position.z < 0f);
		Assert.Equal (saved + 1, SavedPictures ());
		Example.Run ("wait 0.6");
		Assert.False (game.spriteCamFlash.gameObject.activeSelf);
		Assert.True (game.spritePhotoSaveMsg.gameObject.activeSelf);
		Example.Run ("wait 1");
		Assert.False (game.spritePhotoSaveMsg.gameObject.activeSelf);
		Assert.Empty (Example.Buttons ());
		Example.Run ("wait 0.2");
		// 15 buttons are the 11 change buttons plus Camera, Sound, MoreGames and Refresh.
		Assert.Equal (15, Example.Buttons ().Count);
		Assert.Equal (20f, game.spriteLogo.position.z);
		Assert.Equal (-9.5f, game.spriteBar.position.z);
	}

	[Fact]
	public void CameraPressWhileSavingDoesNothing () {
		GameController game = Game ();
		tk2dUIItem camera = Example.Buttons ().Find (b => b.gameObject.name == "Camera");
		// Tap without a frame, so the second tap below lands while the first save is still in
		// progress.
		camera.Tap ();
		Example.Run ("wait 0.1");
		float flash = game.spriteCamFlash.color.a;
		int saved = SavedPictures ();
		camera.Tap ();
		Example.Run ("wait 0.1");
		Assert.Equal (saved, SavedPictures ());
		// The second tap still brightens the flash, though no new picture is saved.
		Assert.True (game.spriteCamFlash.color.a > flash);
	}

	[Fact]
	public void SoundButtonTogglesMusicAndItsSprite () {
		GameController game = Game ();
		// GetComponentInChildren checks the button object's own components first, so this is the
		// button's own sprite.
		tk2dSlicedSprite sprite = game.trButtonSound.GetComponentInChildren<tk2dSlicedSprite> ();
		Example.Run ("Sound");
		Assert.False (game.audio.isPlaying);
		Assert.Equal ("sound-off-ipad", sprite.spriteName);
		Example.Run ("Sound");
		Assert.True (game.audio.isPlaying);
		Assert.Equal ("sound-on-ipad", sprite.spriteName);
	}

	[Fact]
	public void GameMoreGamesOpensMoreApps () {
		Game ();
		Example.Run ("MoreGames");
		Assert.True (Chartboost.CBBinding.moreAppsOpen);
	}

	[Fact]
	public void BackKeyClosesMoreAppsFirstThenReturnsToTheMenu () {
		Game ();
		Example.Run ("MoreGames");
		// The first back only closes More Apps and keeps the game level; the second returns to the
		// menu.
		Example.Run ("back");
		Assert.False (Chartboost.CBBinding.moreAppsOpen);
		Assert.Equal (1, Player.level);
		Example.Run ("back");
		Assert.Equal (0, Player.level);
		Assert.NotNull (Player.Find<MenuController> ());
	}

	[Fact]
	public void BackKeyHeldOverFramesActsOnce () {
		Game ();
		Example.Run ("MoreGames");
		// Escape held over two frames is one press, because GetKeyDown compares against the
		// previous frame's keys; releasing it makes the next hold a new press, which leaves the
		// game without quitting.
		Player.keys.Add (KeyCode.Escape);
		Player.Frame ();
		Player.Frame ();
		Player.keys.Remove (KeyCode.Escape);
		Player.Frame ();
		Assert.False (Chartboost.CBBinding.moreAppsOpen);
		Assert.Equal (1, Player.level);
		Player.keys.Add (KeyCode.Escape);
		Player.Frame ();
		Player.Frame ();
		Player.keys.Remove (KeyCode.Escape);
		Player.Frame ();
		Assert.Equal (0, Player.level);
		Assert.False (Player.quit);
	}
}
