using UnityEngine;
using System.Collections;

public class C_Car : C_Object 
{

	public Transform	m_forward;
	public MeshRenderer	m_mesh;
	public float       m_CorrectionY;

	[HideInInspector]
	public Transform	m_trans;

	bool m_isMoving = false;
	public bool s_isMoving
	{
		get{ return m_isMoving; }
		set{ m_isMoving = value; }
	}

	/// <summary>
	/// Moves the car at 13 units per second along m_forwardMoving. Within 3.34 units of the end
	/// point it is parked and recycled; a level change parks it without recycling.
	/// </summary>
	void FixedUpdate()
	{
		if(m_isMoving)
		{
			m_forward.position += m_forwardMoving * Time.deltaTime * 13;
			if(m_trainPointStart != null)
			{
				if(Vector3.Distance(m_forward.position, m_trainPointStart.f_GetPointEnd()) < 3.34f)
				{
					f_GoMenu();
					mc_cars.f_ResetCar(m_forwardMoving, this);
				}
				else if(m_nextlevel != mc_cars.mc_locations.m_nextlevel)
				{
					f_GoMenu();
				}
			}
		}
	}

	private C_Cars mc_cars;
	public C_Car f_Init(C_Cars _cars, Material _material, int _numberCar)
	{
		m_isHit = false;
		m_mesh.material = _material;
		mc_cars = _cars;
		
		m_trans = transform;
		// The 300 offset on z places new cars away from the play area until f_Pull positions them.
		m_trans.position = new Vector3(m_trans.position.x, m_trans.position.y+m_CorrectionY, m_trans.position.z+300);

		return this;
	}

	private TrainPointStart	m_trainPointStart;
	private Vector3  m_forwardMoving;
	private int      m_nextlevel;
	/// <summary>
	/// The index is stored in the object name, and f_PullNextCar reads it back with int.Parse, so
	/// the name must stay numeric.
	/// </summary>
	public C_Car f_Pull(int _indexCarCreate, TrainPointStart _trainPointStart, Vector3 _forwardMoving)
	{
		gameObject.name = _indexCarCreate.ToString();
		m_forwardMoving = _forwardMoving;
		m_trainPointStart = _trainPointStart;
		m_forward.position = new Vector3(m_trainPointStart.f_GetPointStart().x, m_CorrectionY, m_trainPointStart.f_GetPointStart().z);
		// Faces the car in its direction of travel, based on which side of z = 0 the end point
		// lies.
		if(m_trainPointStart.f_GetPointEnd().z < 0)
		{
			m_forward.localRotation = Quaternion.Euler(-90,0,0);
		}
		else
		{
			m_forward.localRotation = Quaternion.Euler(-90,180,0);
		}
		m_isHit = false;
		m_isMoving = true;
		m_nextlevel = mc_cars.mc_locations.m_nextlevel;
		return this;
	}

	public bool f_PullAgain() {
		s_isMoving = true;
		m_isHit = false;
		Invoke("f_PullNextCar", 1.05f);
		return true;
	}

	void f_PullNextCar() {
		mc_cars.f_MovingCar(m_forwardMoving, int.Parse(gameObject.name));
	}

	/// <summary>
	/// Parks the car 200 units up instead of deactivating it; C_CarBox treats y above 100 as out of
	/// play. A crash still running is ended too, so that it cannot hand the car back or lose the
	/// level a second time.
	/// </summary>
	public void f_GoMenu()
	{
		StopCoroutine("f_HitCar");
		m_isMoving = false;
		m_isHit = false;
		m_forward.position = new Vector3(m_forward.position.x, m_forward.position.y+200, m_forward.position.z);
	}

	public bool	m_isHit = false;

	void OnTriggerEnter(Collider collisionInfo)
	{
		if(collisionInfo.CompareTag("train"))
		{
			// m_isHit keeps repeated train contacts from restarting the crash or replaying the
			// sound.
			if(!m_isHit)
			{
				m_isHit = true;
				m_isMoving = false;

				StopCoroutine("f_HitCar");
				StartCoroutine("f_HitCar", collisionInfo.GetComponent<C_Train>());
				C_Sound.instance.f_PlayCrush();
			}

		}
	}

	/// <summary>
	/// For about one second the car spins 5 degrees and slides _train.m_speed per frame, away from
	/// the train's end side. It is then parked and handed back to C_Cars.
	/// </summary>
	IEnumerator f_HitCar(C_Train _train)
	{
		float dTime = 0;
		while(dTime < 1.0f)
		{
			dTime += Time.deltaTime;

			if(_train.m_posEnd.x - m_forward.position.x > 0)
			{
				//Left
				if(m_trainPointStart.f_GetPointEnd().z - m_forward.position.z > 0)
				{
					m_forward.Rotate(0,0,5);
					m_forward.position = new Vector3(m_forward.position.x+_train.m_speed, m_forward.position.y, m_forward.position.z);
				}
				else
				{				
					m_forward.Rotate(0,0,-5);
					m_forward.position = new Vector3(m_forward.position.x+_train.m_speed, m_forward.position.y, m_forward.position.z);
				}
			}
			else
			{
				//Right
				if(m_trainPointStart.f_GetPointEnd().z - m_forward.position.z > 0)
				{
					m_forward.Rotate(0,0,-5);
					m_forward.position = new Vector3(m_forward.position.x-_train.m_speed, m_forward.position.y, m_forward.position.z);
				}
				else
				{
					m_forward.Rotate(0,0,5);
					m_forward.position = new Vector3(m_forward.position.x-_train.m_speed, m_forward.position.y, m_forward.position.z);
				}
			}

			yield return null;
		}

		m_forward.position = new Vector3(m_forward.position.x, m_forward.position.y+200, m_forward.position.z);
		m_forward.localRotation = Quaternion.identity;
		mc_cars.f_ResetCarHit(m_forwardMoving, this);
		mc_cars.DisplayCountCar(true);
	}
}
