using UnityEngine;
/// <summary>
/// 2016/1/25
/// 引导控制
/// </summary>
public class GuideController : MonoBehaviour {

	// Use this for initialization
	void Start () 
    {
	    // The skin child is named "pp" when players are created. It is turned 180 degrees so the
	    // guide opponent faces the player.
	    Transform uiobj = this.transform.Find("pp");
        if (uiobj)
        {
            uiobj.localRotation = Quaternion.Euler(0, 180, 0);
        }
	}
	
	// Update is called once per frame
	void Update () 
    {
	
	}
}
