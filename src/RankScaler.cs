using UnityEngine;
using System.Collections.Generic;
public class RankScaler : MonoBehaviour
{

	public List<UILabel> labelList = new List<UILabel>();
	// Use this for initialization
	void Start ()
	{
		float width = Screen.width;
		float height = Screen.height;
		float ratioW = width / 1136;
		float ratioH = height / 640;
		// The smaller ratio keeps the 1136x640 layout inside the screen: 2272x640 gives min(2, 1)
		// = 1.
		float ratio = Mathf.Min(ratioW,ratioH);
		
		// Only x and y are scaled; z keeps its current value.
		transform.localScale = new Vector3(ratio,ratio,transform.localScale.z);
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}
}
