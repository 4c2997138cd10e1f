/*
 * Moves the object with WASD at speed units per second: A and D along local x, W and S along local
 * z.
 */
using UnityEngine;

// 角色控制器
public class TestMove : MonoBehaviour
{
	// 移动速度
	public float speed = 5f;

	void Start()
	{

	}
	
	void Update()
	{
	  // Held opposing keys cancel, since both translations apply each frame.
	  if (Input.GetKey(KeyCode.A))
	  {
	    transform.Translate(new Vector3(-speed, 0, 0)*Time.deltaTime);
	  }

	  if (Input.GetKey(KeyCode.D))
	  {
	  	transform.Translate(new Vector3(speed, 0, 0)*Time.deltaTime);
	  }

	  if (Input.GetKey(KeyCode.W))
	  {
	  	transform.Translate(new Vector3(0, 0, speed)*Time.deltaTime);
	  }

	  if (Input.GetKey(KeyCode.S))
	  {
	  	transform.Translate(new Vector3(0, 0, -speed)*Time.deltaTime);
	  }
	}
}
