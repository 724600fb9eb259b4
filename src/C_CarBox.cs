/*
 * A trigger box that moves with its car and starts or stops it. The car stops on touching another
 * car's back or a barrier that is closed or lowering. It moves again while the barrier is open, or
 * one second after the car ahead has left.
 */
using UnityEngine;

public class C_CarBox : MonoBehaviour {

	public C_Car	mc_car;

	[HideInInspector]
	public C_Car	m_carCollisionEnter;

	// Use this for initialization
	void Awake () {	
	}
	
	// Use this for initialization
	void Start () {	
	}
	
	// Update is called once per frame
	void Update () {	
	}

	public C_Car f_GetCar()
	{
		return mc_car;
	}

	void OnTriggerEnter(Collider collisionInfo)
	{
		if(collisionInfo.CompareTag("carBack"))
		{
			mc_car.s_isMoving = false;
		}

		if(collisionInfo.CompareTag("barrier"))
		{
			C_Barrier _barrier = collisionInfo.GetComponent<C_Barrier>();
			if(_barrier != null)
			{
				if(_barrier.me_barrierStatus == C_Enums.BarrierStatus.close || _barrier.me_barrierStatus == C_Enums.BarrierStatus.moveDown)
				{
					mc_car.s_isMoving = false;
				}
			}		
		}
	}

	void OnTriggerStay(Collider collisionInfo)
	{
		if(collisionInfo.CompareTag("barrier"))
		{
			C_Barrier _barrier = collisionInfo.GetComponent<C_Barrier>();

			if(_barrier != null)
			{
				// This check runs every physics step, so a car waiting at the barrier moves as
				// soon as the barrier opens.
				if(_barrier.me_barrierStatus == C_Enums.BarrierStatus.open)
				{
					mc_car.s_isMoving = true;
				}
			}
		}
	}

	void OnTriggerExit(Collider collisionInfo)
	{
		if(collisionInfo.CompareTag("carBack"))
		{
			// No resume is scheduled when the car ahead left by being moved up past y = 100, or
			// when this car has been hit.
			if(collisionInfo.transform.position.y < 100 && !mc_car.m_isHit)
			{
				Invoke("f_ResumeCar", 1.0f);
			}
		}
		if(collisionInfo.CompareTag("barrier"))
		{
			C_Barrier _barrier = collisionInfo.GetComponent<C_Barrier>();

			if(_barrier != null)
			{
				if(_barrier.me_barrierStatus == C_Enums.BarrierStatus.open)
				{
					mc_car.s_isMoving = true;
				}
			}
		}
	}

	void f_ResumeCar()
	{
		mc_car.s_isMoving = true;
	}
}
