/*
 * Moves one train across the current map and hands it back to C_Locations when it is done. f_Init
 * must run first to set the owner. f_Pull places the front at a start point, aims it and starts it
 * moving, and FixedUpdate advances it until it nears its end point or the level counter changes.
 * f_OnBecameInvisible then moves it out of view and returns the train and its start point to their
 * pools.
 */
using UnityEngine;

public class C_Train : C_Object {

    public Transform m_forward, m_back;
    public float m_speed;
    private bool m_isMoving;
    public Vector3 m_posEnd;
    private TrainPointStart m_trainPointStart;
    private bool m_isArrowStart;
    private C_Locations m_locations;
    private int m_indexloca;
    private int m_nextlevel;
    public AudioSource mh_audio;

    public bool s_isMoving
    {
        get { return m_isMoving; }
    }

    public bool s_isArrowStart
    {
        get { return m_isArrowStart; }
        set { m_isArrowStart = value; }
    }
    // Use this for initialization
    void Awake () {
    
    }
	
	// Update is called once per frame
	void FixedUpdate () {
        if (m_isMoving)
        {
            // m_speed is in units per physics step, not per second, so the train moves 0.2 to 0.5
            // units each fixed update.
            m_forward.position = Vector3.MoveTowards(m_forward.position, m_posEnd, m_speed);
            if (Vector3.Distance(m_forward.position, m_posEnd) < 5)
            {
                m_locations.mc_sound.f_Stop(mh_audio);
                f_OnBecameInvisible();
            }
            else if (m_nextlevel != m_locations.m_nextlevel) //если меняется уровень
            {
                // f_NewLoca raised the level counter after this train left, so it is sent to its
                // end at once and recycled.
                m_forward.position = m_posEnd;
                m_locations.mc_sound.f_Stop(mh_audio);
                f_OnBecameInvisible();
            }
        }
    }

    public void f_Init (C_Locations _locations)
    {
        m_locations = _locations;
    }

    public void f_Pull(TrainPointStart _trainPointStart, int _indloca) //движение поезда
    {
        m_isArrowStart = false;
        m_trainPointStart = _trainPointStart;
        m_forward.position = m_trainPointStart.f_GetPointStart();
        // Turns the train toward the side on which its end point lies.
        if (m_trainPointStart.f_GetPointEnd().x < 0)
        {
            m_forward.localRotation = Quaternion.Euler(0, 90, 0);
        }
        else
        {
            m_forward.localRotation = Quaternion.Euler(0, -90, 0);
        }
        // The run covers 1.89 times the start-to-end span on x, so the train passes beyond the end
        // point: start x -10 and end x 10 give 27.8.
        m_posEnd = new Vector3(m_trainPointStart.f_GetPointStart().x + (m_trainPointStart.f_GetPointEnd().x - m_trainPointStart.f_GetPointStart().x) * 1.89f, m_trainPointStart.f_GetPointEnd().y, m_trainPointStart.f_GetPointEnd().z);
        m_speed = Random.Range(0.2f, 0.5f);
        m_isMoving = true;
        m_indexloca = _indloca;
        m_nextlevel = m_locations.m_nextlevel;
        m_locations.mc_sound.f_Play(mh_audio);
    }

    public void f_OnBecameInvisible() //поезд выехал из камеры
    {
        m_isMoving = false;
        // Lifted 100 units out of view rather than deactivated.
        m_forward.position = new Vector3(m_forward.position.x, m_forward.position.y + 100, m_forward.position.z);
        m_locations.f_PullStop(this, m_trainPointStart, m_indexloca);
    }
}
