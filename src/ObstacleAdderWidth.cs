/*
 * Hangs a yinying shadow under this obstacle at a fixed 5×5 local scale, with no tag copying. Only
 * the shadow's vertical offset depends on whether the obstacle is wider than tall.
 */
using UnityEngine;

public class ObstacleAdderWidth : MonoBehaviour {

    private float scaleX;
    private float scaleY;

    // Use this for initialization
    void Start () {
        scaleX = gameObject.transform.localScale.x;
        scaleY = gameObject.transform.localScale.y;
        GameObject yinying = Instantiate(Resources.Load("prefab/Obstacle/yinying"), Vector3.zero, Quaternion.identity) as GameObject;
        yinying.transform.parent = transform;
        yinying.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));
        yinying.transform.localScale = new Vector3(5, 5, 1);

        if (scaleX > scaleY)
        {
            yinying.transform.localPosition = new Vector3(0f, -0.7f, 0f);
        }
        else
        {
            // The offset is −0.07 divided by scaleY/3, that is −0.21/scaleY: scaleY 3 gives −0.07
            // and scaleY 6 gives −0.035, so taller obstacles get a smaller local offset.
            float offsetY = -0.07f;
            float divisor = scaleY / 3;
            //长方体
            offsetY = offsetY / divisor;
            yinying.transform.localScale = new Vector3(5, 5, 1);
            yinying.transform.localPosition = new Vector3(0f, offsetY, 0f);
        }
    }
	
	// Update is called once per frame
	void Update () {
	
	}
}
