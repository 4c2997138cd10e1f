using UnityEngine;

public class FoodsController : MonoBehaviour {

    public EFoodType type;
    //食物碰到障碍物后重新随机位置
    void OnTriggerEnter(Collider other) {

        if (other.CompareTag("Wall") || other.CompareTag("Walls"))
        {
            // In network play the server owns food placement, so a local wall hit does not move
            // it.
            if (Singleton<GameValues>.Instance.OnNet)
            {
                return;
            }
            Singleton<FoodsManager>.Instance.removeFood(type, this.gameObject);
        }
    }

    // Use this for initialization
    void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
