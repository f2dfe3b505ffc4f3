// Stand-in for the LeanTween tweening library: moveY moves an object's y to the target over that
// many game seconds, frame by frame, then the tween removes itself.
using UnityEngine;

public class LeanTween : MonoBehaviour {
	GameObject target;
	float from, to, time, elapsed;

	public static void moveY (GameObject gameObject, float to, float time) {
		LeanTween tween = new GameObject ("LeanTween").AddComponent<LeanTween> ();
		tween.target = gameObject;
		tween.from = gameObject.transform.position.y;
		tween.to = to;
		tween.time = time;
	}

	void Update () {
		elapsed += Time.deltaTime;
		Vector3 pos = target.transform.position;
		pos.y = from + (to - from) * Mathf.Min (elapsed / time, 1f);
		target.transform.position = pos;
		if (elapsed >= time)
			Destroy (gameObject);
	}
}
