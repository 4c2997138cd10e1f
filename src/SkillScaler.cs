using UnityEngine;

public class SkillScaler : MonoBehaviour {
	public int index;
	// Use this for initialization
	void Start () {
		// The float divisor keeps the fraction; with integer division any width below 1136 would
		// give 0.
		float ratio = Screen.width/1136.0f;
		// Offset grows by 150 per index at 1136 wide: index 2 gives 300.
		int wordFist = (int)(index*150*ratio);
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void OnClick()
	{

	}
}
