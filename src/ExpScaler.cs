/*
 * Scales this object uniformly by the smaller of screen width over 1136 and height over 640, and
 * pins it near the top. Example: a 2272 by 1080 screen gives scale 1.6875 and y = 540 − 18·1.6875
 * − 5 = 504.625.
 */
using UnityEngine;


public class ExpScaler:MonoBehaviour{

	// Use this for initialization
	void Start () {
        float screenWidth = Screen.width;
        float screenHeight = Screen.height;
        float scaleWidth = screenWidth / 1136;
        float scaleHeight = screenHeight / 640;
        float scale = Mathf.Min(scaleWidth, scaleHeight);

        gameObject.transform.localScale = new Vector3(scale, scale, gameObject.transform.localScale.z);
        gameObject.transform.localPosition = new Vector3(0,screenHeight/2 - 18 * scale - 5, gameObject.transform.localPosition.z);//状态条位置

    }
	
	// Update is called once per frame
	void Update () {

    }

   


}
