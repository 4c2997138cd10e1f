/*
 * At start, hangs a shadow from the yinying prefab under this obstacle. It then copies the
 * obstacle's tag onto every SpriteRenderer in its hierarchy, including any on the new shadow.
 */
using UnityEngine;



public class ObstacleAdder : MonoBehaviour {
    private float scaleX;
    private float scaleY;

    void Start()
    {
        scaleX = gameObject.transform.localScale.x;
        scaleY = gameObject.transform.localScale.y;
        GameObject yinying = Instantiate(Resources.Load("prefab/Obstacle/yinying"), Vector3.zero, Quaternion.identity) as GameObject;
        yinying.transform.parent = transform;
        yinying.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));
        // A local y scale of 2/scaleY cancels the obstacle's own y scale, so the shadow is 2 units
        // tall in the obstacle's parent space; scaleY 4 gives 0.5.
        yinying.transform.localScale = new Vector3(5, 2 / scaleY, 1);//长方体
        // Obstacles wider than tall get a lower shadow that also sits further back in z.
        if (scaleX > scaleY)
        {
            yinying.transform.localPosition = new Vector3(0f, -0.7f, -0.1f);
        }
        else
        {
            yinying.transform.localPosition = new Vector3(0f, -0.52f, -0.05f);
        }

        SpriteRenderer[] spriteChildrens = transform.GetComponentsInChildren<SpriteRenderer>();
        int len = spriteChildrens.Length;
        for (int i = 0; i < len; i++)
        {
            spriteChildrens[i].transform.tag = transform.tag;
        }
    }
    // Update is called once per frame
    void Update()
    {
    }
}
