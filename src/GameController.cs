/*
 * Drives a dress-up screen: it sizes the background and character layers to the camera, builds a
 * column of per-category change buttons, and swaps each layer's texture as the player cycles
 * through items. Awake first calls InitGameScreen, which sets the shared statics camOrthoX,
 * ratioSelected and indexImageSize that every later layout step and texture path depends on.
 * Change buttons send their click by method name to this object, each BtnPressed_ method forwards
 * to ChangeItem, and ChangeItem advances a per-category index, clears clashing garments and loads
 * the matching texture. The camera button hides the UI and starts a screenshot and a flash that
 * Update fades, then timed callbacks show a saved message and restore the UI.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

/// <summary>
/// Total is not an item but the count of real categories (11); it sizes currentIndex and bounds the
/// loops in Awake, so it must stay last, and ButtonPressedRefreash also relies on Tops being the
/// last real value.
/// </summary>
public enum eImageType {
    Background, Body, Bottoms, Dresses, Glasses, Hairs, Jacket, Pants, Shoes, Suspenders, Tops, Total
};

public class GameController : MonoBehaviour {
	public Transform trBg;
	public Transform trCharacter;

	public Transform trBottoms;
	public Transform trGlasses;
	public Transform trBody;
	public Transform trDress;
	public Transform trHair;
	public Transform trJacket;
	public Transform trPants;
	public Transform trShoes;
	public Transform trSuspenders;
	public Transform trTops;
		
	/// <summary>
	/// Half the visible width in world units, derived in InitGameScreen from the orthographic
	/// half-height and the screen aspect; being static, it keeps its last value across scene loads.
	/// </summary>
	static float camOrthoX;

	/// <summary>
	/// Folder names per resolution tier; indexImageSize picks one, and InitGameScreen overwrites
	/// the default of 1 before any texture is loaded.
	/// </summary>
	public static string[] imageSize = { "Small", "Medium", "Large"};
	public static int indexImageSize = 1;
	static float ratioSelected;

	public Transform spriteBar;
	public Transform trButtonCam;
	public Transform trButtonSound;
	public Transform trButtonMoreGames;
	public Transform trButtonRefreash;
	public tk2dSprite spritePhotoSaveMsg;
	public Transform spriteLogo;
	bool bSoundEnabled = true;
	public tk2dSprite spriteCamFlash;

	/// <summary>
	/// Overwritten in Awake once InitGameScreen has set camOrthoX and ratioSelected.
	/// </summary>
	Vector3 characterSize = new Vector3 (7.5f, 10.0f, 1.0f);
	// Use this for initialization

	void Awake () {
		Vector3 bgSize = InitGameScreen ();
		// Width fills the view and height follows the chosen portrait ratio, e.g. camOrthoX 3.75
		// with ratioSelected 0.75 gives 7.5 by 10.
		characterSize = new Vector3 (2.0f * camOrthoX, 2.0f * camOrthoX / ratioSelected, 1.0f);
		trBg.localScale = bgSize;
		trCharacter.localScale = characterSize;
		trCharacter.localPosition = new Vector3 (-camOrthoX + 2.5f, trCharacter.position.y, trCharacter.position.z);
		
		trBottoms.localScale = new Vector3 (1.0f, 1.0f, 1.0f);
		trGlasses.localScale = new Vector3 (1.0f, 1.0f, 1.0f);
		trBody.localScale = new Vector3 (1f, 1f, 1f);
		trDress.localScale = new Vector3 (1f, 1f, 1f);
		trHair.localScale = new Vector3 (1f, 1f, 1f);
		trJacket.localScale = new Vector3 (1f, 1f, 1f);
		trPants.localScale = new Vector3 (1f, 1f, 1f);
		trShoes.localScale = new Vector3 (1f, 1f, 1f);
		trSuspenders.localScale = new Vector3 (1f, 1f, 1f);
		trTops.localScale = new Vector3 (1f, 1f, 1f);

		////////////////////////////////////
		// ButtonSet for UI
		////////////////////////////////////
		trButtonCam.position = new Vector3 (0.0f, trButtonCam.position.y, trButtonCam.position.z);
		// The sound button sits 0.7 units in from the left edge; the more-games button is
		// right-aligned by subtracting half its sprite width from the right edge, then nudged 0.15
		// outward.
		trButtonSound.position = new Vector3 (-camOrthoX + 0.7f, trButtonSound.position.y, trButtonSound.position.z);
		trButtonMoreGames.position = new Vector3 (camOrthoX - trButtonMoreGames.GetComponentInChildren<tk2dSlicedSprite> ().GetBounds ().size.x / 2 + 0.15f, trButtonMoreGames.position.y, trButtonMoreGames.position.z);

		// trButtons collects every button that HideUI and ShowUI toggle; change buttons are
		// appended after these four, so during the loop below the last entry is the most recently
		// created change button.
		trButtons.Add(trButtonSound);
		trButtons.Add(trButtonCam);
		trButtons.Add(trButtonMoreGames);
		trButtons.Add(trButtonRefreash);

			// This is 11 change buttons, and the loop runs one extra pass (index == buttonNum) to
			// place the refresh button.
			int buttonNum = (int)eImageType.Total;
			// With an odd count the refresh button takes the free right slot of the last row.
			bool isOdd = buttonNum % 2 != 0;
			UnityEngine.Object prefabButton = Resources.Load ("ChangeButton");
			float btnHeight = 1.25f;
			float yPos = -2.7f;
			float zPos = -10.0f;
		// Button foreach
		for (int index = 0; index <= buttonNum; index++) 
		{
			// Columns alternate left (0.7 in) and right (1.8 in), and yPos is raised only after a
			// right-column button, so each pair shares a row: indices 0 and 1 sit at -2.7, 2 and 3
			// at -1.45, up to index 10 on the left at 3.55 with the refresh slot beside it.
			Vector3 buttonPos = new Vector3(-camOrthoX + 0.7f,yPos,zPos);
			if((index+1) % 2 == 0)
			{
				buttonPos.x = -camOrthoX + 1.8f;
				if(index != 0)
					yPos += btnHeight;
			}
			else
				buttonPos.x = -camOrthoX + 0.7f;
			
			if(index == buttonNum)
			{
				if(isOdd)
				{
					trButtonRefreash.position = buttonPos;
				}
				else
				{
					// With an even count, the last change button is moved up into this left slot
					// of a new row and refresh goes beside it on the right.
					trButtons[trButtons.Count-1].transform.position = buttonPos;
					buttonPos.x = -camOrthoX + 1.8f;	
					trButtonRefreash.position = buttonPos;
				}
			}
			else
			{
				GameObject button = Instantiate (prefabButton, buttonPos, Quaternion.identity) as GameObject;
				button.transform.localScale = new Vector3 (1.2f, 1.2f, 1.2f);
				// buttonOrders maps a slot to a category, and the category value indexes both the
				// sprite names and currentIndex.
				int idx = (int)buttonOrders[index];
				button.GetComponentInChildren<tk2dSlicedSprite> ().SetSprite (DataController.strButtonSprites[idx]);
				button.GetComponentInChildren<ButtonID> ().ID = buttonOrders [index];
				// Clicks arrive as a message to this controller naming the BtnPressed_ method
				// chosen below; every category in buttonOrders has a case, so functionName is
				// reassigned for each button.
				button.GetComponentInChildren<tk2dUIItem> ().sendMessageTarget = gameObject;
				currentIndex [idx] = 0;
				trButtons.Add (button.transform);

				switch (buttonOrders [index]) {
				case eImageType.Background:
					functionName = "BtnPressed_Background";
					break;
				case eImageType.Body:
					functionName = "BtnPressed_Body";
					break;
				case eImageType.Bottoms:
					functionName = "BtnPressed_Bottoms";
					break;
				case eImageType.Dresses:
					functionName = "BtnPressed_Dress";
					break;
				case eImageType.Hairs:
					functionName = "BtnPressed_Hair";
					break;
				case eImageType.Glasses:
					functionName = "BtnPressed_Glasses";
					break;
				case eImageType.Jacket:
					functionName = "BtnPressed_Jacket";
					break;
				case eImageType.Shoes:
					functionName = "BtnPressed_Shoes";
					break;
				case eImageType.Pants:
					functionName = "BtnPressed_Pants";
					break;
				case eImageType.Tops:
					functionName = "BtnPressed_Tops";
					break;
				case eImageType.Suspenders:
					functionName = "BtnPressed_Suspenders";
					break;
				}
				button.GetComponentInChildren<tk2dUIItem> ().SendMessageOnClickMethodName = functionName;
			}
		}

		// The message and flash start hidden; flashDir 1 and flashVal 0 make the first flash fade
		// in from transparent.
		spritePhotoSaveMsg.gameObject.SetActive (false);
		spriteCamFlash.gameObject.SetActive (false);
		flashDir = 1;
		flashVal = 0.0f;
		
		// GetComponentsInChildren also returns the container's own transform, which is why it is
		// skipped here and in ShowGlitter.
		trListGlitterPos = goGlitterList.GetComponentsInChildren<Transform> ();
		foreach(Transform loc in trListGlitterPos)
		{
			if(loc != goGlitterList.transform)
			{
				Vector3 glitterLoc = loc.position;
				// Markers are raised 0.25 on every tier and moved 0.3 left only for Small and
				// Medium; this runs once, after InitGameScreen has set the tier.
				if(indexImageSize < 2)
					glitterLoc.x = glitterLoc.x-0.3f;
				glitterLoc.y = glitterLoc.y+.25f;
				loc.position = glitterLoc;
			}
		}
		// reset=true puts every category on item 0 without glitter. Because later categories clear
		// clashing layers, this order leaves Suspenders item 0 visible with Pants, Bottoms and
		// Dresses emptied, and Tops clears Dresses again.
		for(int i=0; i<(int)eImageType.Total; i++)
		{
			ChangeItem((eImageType)i, true);
		}
	}
	
	void BtnPressed_Background()
	{
		ChangeItem (eImageType.Background);
	}

	void BtnPressed_Body()
	{
		ChangeItem (eImageType.Body);
	}	
	
	void BtnPressed_Dress()
	{
		ChangeItem (eImageType.Dresses);
	}

	void BtnPressed_Hair()
	{
		ChangeItem (eImageType.Hairs);
	}
	
	void BtnPressed_Glasses()
	{
		ChangeItem (eImageType.Glasses);
	}
	
	void BtnPressed_Jacket()
	{
		ChangeItem (eImageType.Jacket);
	}
	
	void BtnPressed_Shoes()
	{
		ChangeItem (eImageType.Shoes);
	}

	void BtnPressed_Bottoms()
	{
		ChangeItem (eImageType.Bottoms);
	}

	void BtnPressed_Tops()
	{
		ChangeItem (eImageType.Tops);
	}
	
	void BtnPressed_Pants()
	{
		ChangeItem (eImageType.Pants);
	}
	
	void BtnPressed_Suspenders()
	{
		ChangeItem (eImageType.Suspenders);
	}
	
	public void ShowGlitter()
	{
		// The glitter prefab is loaded on first use and reused afterwards.
		if (null == objGlitter) {
			objGlitter = Resources.Load ("Glitter");
		}
		// The list holds only this burst's particle systems; each clone is destroyed 1.5 s after
		// spawning.
		listGlitterParticles.Clear();
		foreach(Transform loc in trListGlitterPos)
		{
			if(loc != goGlitterList.transform)
			{
				Transform trGlitter = ((GameObject)Instantiate(objGlitter)).transform;
				// Only x and y come from the marker; z stays as the prefab set it.
				Vector3 locGlitter = trGlitter.position;
				locGlitter.x = loc.position.x;
				locGlitter.y = loc.position.y;
				trGlitter.position = locGlitter;
				ParticleSystem ps = trGlitter.GetComponentInChildren<ParticleSystem>();
				listGlitterParticles.Add(ps);

				Destroy(trGlitter.gameObject, 1.5f);
			}
		}
	}

	/// <summary>
	/// Public and static so MenuController shares the same sizing; it writes camOrthoX,
	/// ratioSelected and indexImageSize as side effects and returns the background scale.
	/// </summary>
	public static Vector3 InitGameScreen ()
	{
		// orthographicSize is half the view height, so scaling by width over height gives half the
		// width, e.g. 640x960 with size 5 gives 3.33.
		camOrthoX = Screen.width * Camera.main.orthographicSize / Screen.height;
		float ratioAspect4by3 = 0.75f;
		float ratioAspect3by2 = (float)2 / 3;

		float ratioScreen = (float)Screen.width / Screen.height;

		Vector3 bgSize = new Vector3 (2.0f * camOrthoX, 2.0f * Camera.main.orthographicSize, 1.0f);
		// Picks whichever portrait ratio, 3:4 or 2:3 as width over height, is closer to the
		// screen. At 768x1024 the ratio is exactly 0.75 and selects Large; at 640x960 it is 0.667,
		// selects 2:3, and 960 pixels high gives Medium.
		if (Mathf.Abs (ratioAspect4by3 - ratioScreen) < Mathf.Abs (ratioAspect3by2 - ratioScreen)) {
			indexImageSize = 2;
			ratioSelected = ratioAspect4by3;
			if(ratioScreen > ratioAspect4by3) {
				bgSize.y = bgSize.x / ratioAspect4by3; 
			}
		} else {
			// In the 2:3 branch, 480 pixels high or less selects Small art.
			if(Screen.height <= 480) {
				indexImageSize = 0;
			} else {
				indexImageSize = 1;
			}
			ratioSelected = ratioAspect3by2;
		}

		// On a screen wider than the chosen ratio the background's height is raised to x / ratio,
		// so it keeps that ratio and extends past the view vertically; the 4:3 branch already made
		// the same adjustment.
		if (ratioScreen > ratioSelected) {
			bgSize.y = bgSize.x / ratioSelected;
		}
		return bgSize;
	}

	/// <summary>
	/// reset puts the category back on item 0; otherwise the index steps by one and wraps, e.g.
	/// index 2 of 3 items goes to 0. The next flag only suppresses glitter, so glitter shows for a
	/// plain button press alone. arrItems must be non-empty or the modulo divides by zero.
	/// </summary>
	void ChangeItem(eImageType imageType, bool reset=false, bool next=false)
	{
		Debug.Log ("Changing "+imageType.ToString ());
		if(!reset && !next)
		{
			ShowGlitter();
		}
		// Garments that cannot be worn together are cleared by loading this texture onto their
		// layers before the chosen layer is set; for Dresses its own layer is cleared and then
		// overwritten at the end.
		string clearFile = "empty";
		string[] arrItems = null;
		Material material = null;
		switch (imageType) {
		case eImageType.Background:
			arrItems = DataController.strBgs;
			material = trBg.renderer.material;
			break;
		case eImageType.Body:
			arrItems = DataController.strBody;
			material = trBody.renderer.material;
			break;		
		case eImageType.Bottoms:
			arrItems = DataController.strBottoms;
			material = trBottoms.renderer.material;

			trSuspenders.renderer.material.mainTexture = Resources.Load(clearFile) as Texture2D;
			trPants.renderer.material.mainTexture = Resources.Load(clearFile) as Texture2D;
			break;
		case eImageType.Dresses:
			arrItems = DataController.strDress;
			material = trDress.renderer.material;

			trDress.renderer.material.mainTexture = Resources.Load(clearFile) as Texture2D;
			trSuspenders.renderer.material.mainTexture = Resources.Load(clearFile) as Texture2D;
			trPants.renderer.material.mainTexture = Resources.Load(clearFile) as Texture2D;
			trBottoms.renderer.material.mainTexture = Resources.Load(clearFile) as Texture2D;
			break;
		case eImageType.Glasses:
			arrItems = DataController.strGlass;
			material = trGlasses.renderer.material;
			break;
		case eImageType.Hairs:
			arrItems = DataController.strHair;
			material = trHair.renderer.material;
			break;
		case eImageType.Jacket:
			arrItems = DataController.strJacket;
			material = trJacket.renderer.material;
			break;
		case eImageType.Pants:
			arrItems = DataController.strPants;
			material = trPants.renderer.material;

			trDress.renderer.material.mainTexture = Resources.Load(clearFile) as Texture2D;
			trSuspenders.renderer.material.mainTexture = Resources.Load(clearFile) as Texture2D;
			trBottoms.renderer.material.mainTexture = Resources.Load(clearFile) as Texture2D;
			break;
		case eImageType.Shoes:
			arrItems = DataController.strShoes;
			material = trShoes.renderer.material;
			break;
		case eImageType.Suspenders:
			arrItems = DataController.strSuspenders;
			material = trSuspenders.renderer.material;

			trDress.renderer.material.mainTexture = Resources.Load(clearFile) as Texture2D;
			trPants.renderer.material.mainTexture = Resources.Load(clearFile) as Texture2D;
			trBottoms.renderer.material.mainTexture = Resources.Load(clearFile) as Texture2D;
			break;
		case eImageType.Tops:
			arrItems = DataController.strTop;
			material = trTops.renderer.material;

			trDress.renderer.material.mainTexture = Resources.Load(clearFile) as Texture2D;
			break;
		}
		if (reset) {
			currentIndex [(int)imageType] = 0;
		} else {
			currentIndex [(int)imageType] = (currentIndex [(int)imageType] + 1) % arrItems.Length;
		}
		// The path is Nerd/<tier>/<enum name>/<item>, e.g. Hairs on a Medium screen at index 0
		// gives Nerd/Medium/Hairs/ followed by strHair[0], so resource folders must match the enum
		// names exactly.
		string file = "Nerd/" + imageSize [indexImageSize] + "/" + imageType.ToString () + "/" + arrItems [currentIndex [(int)imageType]];
		material.mainTexture = Resources.Load (file) as Texture2D;
	}

	void ButtonPressedCam()
	{
		// Ignores presses while a capture is in progress.
		if(savingPhoto)
			return;
		flashDir = 1;
		flashVal = 0.0f;
		spriteCamFlash.color = new Color(1.0f, 1.0f, 1.0f, flashVal);
		spriteCamFlash.gameObject.SetActive(true);

		savingPhoto = true;
		// The UI is hidden before the screenshot coroutine starts, so the buttons are inactive for
		// the capture; ScreenshotSaved is scheduled 0.5 s later.
		HideUI ();
		string strNow = "Japanese " + (int)System.DateTime.Now.Ticks;
		StartCoroutine(ScreenshotManager.Save (strNow, "DressUp", false));
		StartCoroutine (WaitForME (0.5f, "ScreenshotSaved"));
	}
	
	void ShowUI()
	{
		// Clears the capture guard, restores the depths HideUI changed and reactivates every
		// button in trButtons.
		savingPhoto = false;
		spriteBar.position = new Vector3 (spriteBar.position.x, spriteBar.position.y, -9.5f);
		spriteLogo.position = new Vector3 (camOrthoX - logoAdj, spriteLogo.position.y, 20.0f);
		for(int i=0; i<trButtons.Count; i++)
		{
			trButtons[i].gameObject.SetActive(true);
		}
	}
	
	void HideMess()
	{
		spritePhotoSaveMsg.gameObject.SetActive (false);
	}
	
	/// <summary>
	/// Runs 0.5 s after the capture starts; from here the message hides after 1.0 s and the UI
	/// returns after 1.2 s.
	/// </summary>
	void ScreenshotSaved ()
	{
		savingPhoto = false;
		spritePhotoSaveMsg.gameObject.SetActive (true);
		StartCoroutine (WaitForME (1.2f, "ShowUI"));
		StartCoroutine (WaitForME (1.0f, "HideMess"));
	}

	/// <summary>
	/// Waits, then calls the named method on this component through Invoke, so the string must
	/// match a method name here.
	/// </summary>
	IEnumerator WaitForME(float sec, string callback)
	{
		yield return new WaitForSeconds(sec);
		Invoke (callback, 0.0f);
	}

	/// <summary>
	/// Toggles the AudioSource on this object and swaps the sound button's sprite to match.
	/// </summary>
	void ButtonPressedSound()
	{
		bSoundEnabled = !bSoundEnabled;
		if(!bSoundEnabled) {
			audio.Stop();
			trButtonSound.GetComponentInChildren<tk2dSlicedSprite> ().SetSprite ("sound-off-ipad");
		}
		else {
			audio.Play();
			trButtonSound.GetComponentInChildren<tk2dSlicedSprite> ().SetSprite ("sound-on-ipad");
		}
	}
	/// <summary>
	/// The logo's inset from the right edge, used by ShowUI and HideUI.
	/// </summary>
	float logoAdj = 2f;

	string functionName = string.Empty;
	List<ParticleSystem> listGlitterParticles = new List<ParticleSystem> ();
	List<Transform> trButtons = new List<Transform> ();
	/// <summary>
	/// Slot order for change buttons from the bottom-left upward; it matches the enum order.
	/// </summary>
	eImageType[] buttonOrders = {eImageType.Background, eImageType.Body, eImageType.Bottoms, eImageType.Dresses, 
		eImageType.Glasses, eImageType.Hairs, eImageType.Jacket, eImageType.Pants, 
		eImageType.Shoes, eImageType.Suspenders, eImageType.Tops};
	/// <summary>
	/// One item index per category, indexed by the enum value.
	/// </summary>
	int[] currentIndex = new int[(int)eImageType.Total];

	void Start()
	{
		Chartboost.CBBinding.init("YOUR_CHARTBOOST_APP_ID", "YOUR_CHARTBOOST_APP_SIGNATURE");
		// The logo starts at a fixed spot and only becomes relative to the right edge once HideUI
		// or ShowUI runs.
		spriteLogo.position = new Vector3 (1.4f, -4.4f, 20f);
	}
	
	void Update () {
		if (spriteCamFlash.gameObject.activeSelf) {
			// Fades in at 6 per second, about 0.17 s to full, and out at 3 per second, about 0.33
			// s, then deactivates and resets direction for the next photo.
			if(flashDir == 1)
				flashVal += Time.deltaTime*6.0f*flashDir;
			else
				flashVal += Time.deltaTime*3.0f*flashDir;
			if ( flashDir == 1 && flashVal >= 1.0f ) {
				flashVal = 1.0f;
				flashDir = -1;
				} else if ( flashDir == -1 && flashVal <= 0.0f ) {
				flashVal = 0.0f;
				flashDir = 1;
				spriteCamFlash.gameObject.SetActive(false);
				}
			spriteCamFlash.color = new Color(1.0f, 1.0f, 1.0f, flashVal);
		}

		if (Application.platform == RuntimePlatform.Android)
		{
			if (Input.GetKeyDown(KeyCode.Escape))
			{
				// On Android the back key is first offered to Chartboost; if that call returns
				// false, scene 0 is loaded.
				if(Chartboost.CBBinding.onBackPressed())
					return;
				else
					Application.LoadLevel(0);
				return;
			}
		}
	}
	
	void HideUI()
	{
		// Sets the logo's z to -20 and the bar's to 20, the reverse of ShowUI's 20 and -9.5, then
		// deactivates every button.
		spriteLogo.position = new Vector3(camOrthoX - logoAdj, spriteLogo.position.y, -20.0f);
		spriteBar.position = new Vector3 (spriteBar.position.x, spriteBar.position.y, 20.0f);
		for(int i=0; i<trButtons.Count; i++)
		{
			trButtons[i].gameObject.SetActive(false);
		}

	}
	
	void MoreAppsClicked()
	{
		Chartboost.CBBinding.showMoreApps();
	}

	void ButtonPressedRefreash()
	{
		// Shuffle steps every category except Tops without glitter, then steps Tops with glitter.
		for(int i=0; i<(int)eImageType.Tops; i++)
		{
			// Suspenders steps after Dresses, Pants and Bottoms, so its clearing leaves those
			// three empty after each refresh.
			ChangeItem((eImageType)i, false, true);
		}
		ChangeItem (eImageType.Tops, false);
	}

	/// <summary>
	/// Blocks a second capture until ScreenshotSaved or ShowUI clears it; flashVal is the flash
	/// alpha and flashDir its direction, 1 rising and -1 falling.
	/// </summary>
	bool savingPhoto;
	float flashVal;
	int flashDir;
	public GameObject goGlitterList;
	Transform[] trListGlitterPos;


	UnityEngine.Object objGlitter;
}
