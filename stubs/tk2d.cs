// Stand-in for the 2D Toolkit (tk2d) sprites and UI: a sprite keeps what it shows and its size, and a
// tap on a tk2dUIItem sends its down, up and click messages to its target. Nothing is drawn.
using UnityEngine;

public class tk2dSpriteCollectionData : MonoBehaviour {
}

public class tk2dSprite : MonoBehaviour {
	public Color color;
}

public class tk2dSlicedSprite : MonoBehaviour {
	public string spriteName;
	public float width, height;

	public void SetSprite (string name) {
		spriteName = name;
	}

	public Bounds GetBounds () {
		return new Bounds { size = new Vector3 (width, height, 0f) };
	}
}

public class tk2dUIItem : MonoBehaviour {
	public GameObject sendMessageTarget;
	public string SendMessageOnDownMethodName;
	public string SendMessageOnUpMethodName;
	public string SendMessageOnClickMethodName;

	public void Tap () {
		Send (SendMessageOnDownMethodName);
		Send (SendMessageOnUpMethodName);
		Send (SendMessageOnClickMethodName);
	}

	void Send (string methodName) {
		if (!string.IsNullOrEmpty (methodName))
			sendMessageTarget.SendMessage (methodName);
	}
}
