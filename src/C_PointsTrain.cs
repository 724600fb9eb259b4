using UnityEngine;

public class C_PointsTrain : MonoBehaviour {

    public C_Arrow mc_arrow;

    // Use this for initialization
    void Awake () {
    
    }
	
	void Start () {
	
	}

    // Update is called once per frame
    void Update () {

    }

    /// <summary>
    /// Fires the arrow once per train run; the train's flag is cleared again in C_Train.f_Pull.
    /// </summary>
    void OnTriggerEnter(Collider collisionInfo) //след точка
    {
        if (collisionInfo.CompareTag("train"))
        {
            if (!collisionInfo.GetComponent<C_Train>().s_isArrowStart)
            {
                mc_arrow.f_Pull();
                collisionInfo.GetComponent<C_Train>().s_isArrowStart = true;
            }
        }
    }
}
