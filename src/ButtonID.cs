using UnityEngine;

// Put on each change button: the category it changes.
public class ButtonID : MonoBehaviour {
	public eImageType ID;
}
