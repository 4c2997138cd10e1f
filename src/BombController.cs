/*
 * Relays trigger hits and bomb callbacks from a child collider to the ArrowController on its
 * parent or grandparent. A child named bomb passes on only wall contacts; other children pass on
 * every contact, trying the parent before the grandparent.
 */
using UnityEngine;

public class BombController : MonoBehaviour {

	public BombController()
	{
	}

	void OnTriggerEnter(Collider other)
	{		
		if(transform.name == "bomb")
		{
			if (other.transform.tag == "Wall" || other.transform.tag == "Walls") {
				if (transform.parent.GetComponent<ArrowController> ()) {
					transform.parent.GetComponent<ArrowController> ().OnTriggerEnter (other);
				}
			}
		}
		else
		{
			if(transform.parent.GetComponent<ArrowController>()){
				transform.parent.GetComponent<ArrowController>().OnTriggerEnter(other);
			}else if(transform.parent.parent.GetComponent<ArrowController>()){
				transform.parent.parent.GetComponent<ArrowController>().OnTriggerEnter(other);
			}
		}
	}
	
	void Start()
	{
		
	}

	public void onBombCallBack()
	{
	}

	public void onBombCircleCallBack()
	{
		// The circle callback goes to the parent's controller, and the cross callback goes to the
		// grandparent's.
		transform.parent.GetComponent<ArrowController>().onBombCircleCallBack();
	}
	
	public void onBombCrossCallBack()
	{
		transform.parent.parent.GetComponent<ArrowController>().onBombCrossCallBack();
	}
}
