/*
 * Destroys its GameObject destroyTime seconds after Start, either directly or, when fadeOut is
 * set, by tweening alpha from 1 to 0 over the last 0.2 seconds and destroying it when the tween
 * finishes.
 */
using UnityEngine;

public class AutoDestroy : MonoBehaviour {

	public bool fadeOut;
	public float destroyTime = 1;

	// Use this for initialization
	void Start () {

		if (fadeOut) {
			TweenAlpha tweenAlpha = gameObject.AddComponent<TweenAlpha>();
			tweenAlpha.from = 1;
			tweenAlpha.to = 0;
			tweenAlpha.delay = destroyTime - 0.2f;
			tweenAlpha.duration = 0.2f;
			tweenAlpha.PlayForward();
			EventDelegate.Add(tweenAlpha.onFinished, onFinish);
		} else {
			Destroy (gameObject, destroyTime);
		}
	}

	private void onFinish () {
		Destroy (gameObject);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
