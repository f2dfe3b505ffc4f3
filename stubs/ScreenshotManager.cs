// Stand-in for the ScreenshotManager plug-in, which saves the screen to the phone's photo album. No
// renderer is rebuilt, so the picture written at the frame's end is the blank placeholder image.
using System;
using System.Collections;
using System.IO;
using UnityEngine;

public class ScreenshotManager {
	public static IEnumerator Save (string fileName, string albumName, bool callback) {
		yield return new WaitForEndOfFrame ();
		string file = Path.Combine (albumName, fileName + ".png");
		Directory.CreateDirectory (albumName);
		File.Copy (Path.Combine (AppContext.BaseDirectory, "Resources", "empty.png"), file, true);
		Debug.Log ("saved picture: " + Path.GetFullPath (file));
	}
}
