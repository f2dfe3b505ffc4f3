/*
 * Runs the title screen: it sizes the background with GameController.InitGameScreen, parks five
 * dolls below view, plays an intro movie, then slides the dolls up with a chime and looping music.
 * Play and more-games buttons are handled by message methods named here.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MenuController : MonoBehaviour {
	public Transform trBg;
	public Transform trButtonCam;
	public tk2dSlicedSprite spriteButtonPlay;	
	
	public Transform trButtonMoreGames;
	public Transform trCover;

	public Transform trDollCenter;
	public Transform trDoll1;
	public Transform trDoll2;
	public Transform trDoll3;
	public Transform trDoll4;

	/// <summary>
	/// Its own half-width in world units, computed with the same formula as GameController's.
	/// </summary>
	static float camOrthoX;

	float dollWidth = 6.66f;
	float timePassed;
	bool chimePlayed;
	public AudioSource asChime;
	public AudioClip acBg;

	public Color pink;

	// Use this for initialization
	void Awake () {
		camOrthoX = Screen.width * Camera.main.orthographicSize / Screen.height;
		trButtonMoreGames.position = new Vector3 (camOrthoX - trButtonMoreGames.GetComponentInChildren<tk2dSlicedSprite> ().GetBounds ().size.x / 2 + 0.15f, trButtonMoreGames.position.y, trButtonMoreGames.position.z);

		Vector3 bgSize = GameController.InitGameScreen ();

		trBg.localScale = bgSize;

		ResetDoll (trDollCenter);
		ResetDoll (trDoll1);
		ResetDoll (trDoll2);
		ResetDoll (trDoll3);
		ResetDoll (trDoll4);
		Vector3 doll1Pos = trDoll1.position;
		// Outer dolls move outward by half the view width left over after the doll width, never
		// inward; e.g. camOrthoX 5 gives (10 - 6.66) / 2 = 1.67.
		doll1Pos.x -= Mathf.Max ((camOrthoX * 2 - dollWidth) / 2, 0);
		trDoll1.position = doll1Pos;

		Vector3 doll2Pos = trDoll2.position;
		doll2Pos.x -= Mathf.Max ((camOrthoX * 2 - dollWidth) / 2, 0);
		trDoll2.position = doll2Pos;

		Vector3 doll3Pos = trDoll3.position;
		doll3Pos.x += Mathf.Max ((camOrthoX * 2 - dollWidth) / 2, 0);
		trDoll3.position = doll3Pos;

		Vector3 doll4Pos = trDoll4.position;
		doll4Pos.x += Mathf.Max ((camOrthoX * 2 - dollWidth) / 2, 0);
		trDoll4.position = doll4Pos;
	}

	void ResetDoll(Transform trDoll) {
		Vector3 dollPos = trDoll.position;
		// y -8 starts each doll below view; Update tweens them to 0.
		dollPos.y = -8f;
		trDoll.position = dollPos;
	}
	
	void Start () {

		Chartboost.CBBinding.init("YOUR_CHARTBOOST_APP_ID", "YOUR_CHARTBOOST_APP_SIGNATURE");
	
		timePassed = 0.0f;

		StartCoroutine(CoroutinePlayMovie());

	}

	protected IEnumerator CoroutinePlayMovie ()
	{
		Handheld.PlayFullScreenMovie ("croped.mp4", pink, FullScreenMovieControlMode.CancelOnInput, FullScreenMovieScalingMode.AspectFit);
		yield return new WaitForSeconds(0.2f);
		// After 0.2 s the cover is pushed back to z 20.
		trCover.position = new Vector3 (trCover.position.x, trCover.position.y, 20f);
	}

	void Update()
	{
		timePassed += Time.deltaTime;
		// chimePlayed makes this run once, on the first frame after 0.1 s.
		if (chimePlayed == false && timePassed > 0.1f) {
			chimePlayed = true;
			asChime.Play ();

			audio.clip = acBg;
			audio.loop = true;
			audio.Play();

			LeanTween.moveY (trDoll1.gameObject, 0f, 0.4f);
			LeanTween.moveY (trDoll2.gameObject, 0f, 0.5f);
			LeanTween.moveY (trDoll3.gameObject, 0f, 0.3f);
			LeanTween.moveY (trDoll4.gameObject, 0f, 0.4f);
			LeanTween.moveY (trDollCenter.gameObject, 0f, 0.6f);

		}
		// On Android the back key quits from this screen.
		if (Application.platform == RuntimePlatform.Android)
			if (Input.GetKeyDown (KeyCode.Escape))
				Application.Quit ();
	}

	void PlayButtonDown()
	{
		spriteButtonPlay.SetSprite ("play_hover");
	}
	
	void PlayButtonUp()
	{
		spriteButtonPlay.SetSprite ("Play");
	}
 	
	void LoadGame()
	{
		Application.LoadLevel (1);
	}
	
	void MoreAppsClicked()
	{
		Chartboost.CBBinding.showMoreApps();
	}
}
