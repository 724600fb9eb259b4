/*
 * A crossing barrier whose arm is driven by clicks through the states close, moveUp, open,
 * moveDown and back to close. A click during moveUp or moveDown does nothing. C_CarBox reads
 * me_barrierStatus to stop or release cars.
 */
using UnityEngine;
using System.Collections;

public class C_Barrier : C_Object
{
	public Transform   mh_perecladina;

	public C_Barrier   mc_barrier2;

	[HideInInspector]
	public C_Car       m_carCollisionEnter;
	
	[HideInInspector]
	public C_Enums.BarrierStatus me_barrierStatus;

	private bool       m_isClose;
	private bool       m_CarHit;

	public void f_PullStart()
	{
		mh_perecladina.localEulerAngles = new Vector3(mh_perecladina.localEulerAngles.x, 0, 0);
		me_barrierStatus = C_Enums.BarrierStatus.close;
	}

	public void f_Click(bool _click_two)
	{
		if(me_barrierStatus == C_Enums.BarrierStatus.close)
		{
			StartCoroutine("ChangeState", C_Enums.BarrierStatus.moveUp);
		}
		else if(me_barrierStatus == C_Enums.BarrierStatus.open)
		{
			// The arm is lowered only when m_carCollisionEnter is null. Otherwise only m_isClose
			// is set and the arm stays open.
			if(m_carCollisionEnter == null)
			{
				m_isClose = false;
				StartCoroutine("ChangeState", C_Enums.BarrierStatus.moveDown);
			}
			else
			{
				m_isClose = true;
			}
		}
	}

	IEnumerator ChangeState(C_Enums.BarrierStatus _meBarrierStatus)
	{
		if(_meBarrierStatus == C_Enums.BarrierStatus.moveUp)
		{
			me_barrierStatus = C_Enums.BarrierStatus.moveUp;
			// Lerp slows down as it nears 90 degrees, so the loop ends at 75 degrees instead of
			// waiting for 90.
			while(mh_perecladina.localEulerAngles.y < 75)
			{
				mh_perecladina.localEulerAngles = Vector3.Lerp(mh_perecladina.localEulerAngles, new Vector3(mh_perecladina.localEulerAngles.x, 90, 0), Time.deltaTime*1.21f);
				yield return null;
			}
			me_barrierStatus = C_Enums.BarrierStatus.open;
		}
		else
		{
			me_barrierStatus = C_Enums.BarrierStatus.moveDown;
			// localEulerAngles reads back in the range 0 to 360, so the upper bound ends the loop
			// if the angle reads just under 360 instead of near 0.
			while(mh_perecladina.localEulerAngles.y > 0.1f && mh_perecladina.localEulerAngles.y < 100)
			{
				// While a car is inside the trigger the arm pauses, and it carries on lowering
				// after the car leaves.
				if(!m_CarHit)
				{
					mh_perecladina.localEulerAngles = Vector3.MoveTowards(mh_perecladina.localEulerAngles, new Vector3(mh_perecladina.localEulerAngles.x, 0, 0), Time.deltaTime*55);
				}
				yield return null;
			}
			mh_perecladina.localEulerAngles = new Vector3(mh_perecladina.localEulerAngles.x, 0, mh_perecladina.localEulerAngles.z);
			me_barrierStatus = C_Enums.BarrierStatus.close;
		}
	}

	void OnTriggerEnter(Collider collisionInfo)
	{
		if(collisionInfo.CompareTag("car"))
		{
			m_CarHit = true;
		}
	}

	void OnTriggerExit(Collider collisionInfo)
	{
		if(collisionInfo.CompareTag("car"))
		{
			m_CarHit = false;
		}
	}
}
