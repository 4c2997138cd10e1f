using UnityEngine;

public class UIScaler : MonoBehaviour
{

	// Use this for initialization
	void Start ()
	{
		float width = Screen.width;
		float height = Screen.height;
		float ratioW = width / 1280;
		float ratioH = height / 720;
		// The smaller ratio fits the 1280x720 layout inside the screen: 1920x1080 gives 1.5.
		float ratio = Mathf.Min(ratioW,ratioH);
		
		
		transform.localScale = Vector3.one*ratio;
		UIButtonScale scale = GetComponent<UIButtonScale>();
		if(scale)
		{
			// Hover and pressed scales get the same factor as the base scale.
			scale.hover = scale.hover*ratio;
			scale.pressed = scale.pressed*ratio;
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}
}
