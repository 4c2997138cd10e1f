using UnityEngine;

/// <summary>
/// Scale follows screen height alone, so a 1000-pixel-tall screen doubles it.
/// </summary>
public class LabelScaler : MonoBehaviour
{

	// Use this for initialization
	void Start ()
	{
		float ration = Screen.height;
		gameObject.transform.localScale =Vector3.one * ration/500;
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}
}
