/*
 * Calls check on sibling controllers in a fixed order, skipping the AI controller when absent,
 * then on the child EatController.
 */
using UnityEngine;

public class CheckController : MonoBehaviour {

 	public CheckController(){
		
	}

	public void check () {
		GetComponent<PlayerEvent>().check();
		GetComponent<ArrowEvent>().check();
		GetComponent<SkillController>().check();
		GetComponent<HPController>().check();
		AIController ctrl = GetComponent<AIController>();
		if(ctrl) ctrl.check();
		GetComponentInChildren<EatController>().check();
	}
}
