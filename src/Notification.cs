/*
 * Carries a message's sending component, name and optional payload; the two-argument constructor
 * leaves the payload null.
 */
using UnityEngine;

public class Notification  {
	
	
	public Component sender;
	public string name;
	public object data;
	
	public Notification(Component aSender, string aName){
		sender = aSender;
		name = aName;
		data = null;
	}
	public Notification(Component aSender, string aName, object aData){
		sender = aSender;
		name = aName;
		data = aData;
	}
}
