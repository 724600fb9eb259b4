using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Runs the active map: picks it, releases trains and turns taps into barrier clicks.
/// </summary>
public class C_Locations : MonoBehaviour {

    public C_Sound mc_sound;
    /// <summary>
    /// Raised on every map change; a running train compares it with its own copy and leaves when
    /// they differ.
    /// </summary>
    public int m_nextlevel;

    private float m_intervalCur;    [HideInInspector]
    public float m_timeTrainRespaynt;
    public C_Menu mc_menu;
    public C_Cars mc_cars;
    private Ray m_ray;    private RaycastHit m_hit;
    public TextMesh m_text;
    public List<C_Loca> ml_loca = new List<C_Loca>();
    public int m_indexLoca = -1;
    public List<C_Train> ml_train = new List<C_Train>();
    private bool m_firstClick = true;

    // Use this for initialization
    void Awake()
    {

    }

     void Start ()
     {
        for (int i = 0; i < ml_train.Count; i++)
            ml_train[i].f_Init(this);
    }
	
	/// <summary>
	/// Stops trains and cars and hides every map; the bump of m_nextlevel makes trains still moving
	/// clear themselves.
	/// </summary>
	public void f_NewLoca()
    {
        StopCoroutine("TrainPull");
        mc_cars.f_GoMenu();
        f_DisableLoca();
        m_nextlevel++;
    }

    private void f_DisableLoca()
    {
        foreach (var _loca in ml_loca)
        {
            _loca.transform.gameObject.SetActive(false);
        }
    }


    // Update is called once per frame
    void Update () {        
        // m_indexLoca stays -1 until a map is started, so no raycast happens before that.
        if (m_indexLoca > -1 && Input.GetMouseButtonDown(0) && !mc_menu.m_isMenu)  //если была нажата кнопка перепутья
        {
            m_ray = ml_loca[m_indexLoca].m_camera.ScreenPointToRay(Input.mousePosition);
            if (Physics.Raycast(m_ray, out m_hit, 300f))
            {
                // Only a tap in the frame that chose the level is swallowed (the flag is cleared at
                // the end of each Update), so that tap cannot also toggle a barrier.
                if (m_firstClick) m_firstClick = false;
                else if (m_hit.collider.CompareTag("pereclad"))
                {
                    m_hit.collider.GetComponent<C_BarrierPerecladina>().f_Click();
                }
                else if (m_hit.collider.CompareTag("barrier"))
                {
                    m_hit.collider.GetComponentInChildren<C_BarrierPerecladina>().f_Click();
                }
            }
        }
        m_firstClick = false;
    }

    /// <summary>
    /// An index past the map list is ignored. Cars run only outside the menu, since the menu shows
    /// map 2 as a background with trains but no cars.
    /// </summary>
    public void f_PullStart(int _indexLoca) //подготовка карты
    {
        if (ml_loca.Count > _indexLoca)
        {
            m_firstClick = true;
            m_indexLoca = _indexLoca;
            ml_loca[m_indexLoca].f_Display(true);
            StartCoroutine("TrainPull");//выпуск поезда на случайной перепутье
            if (!mc_menu.m_isMenu)
            {
                mc_cars.f_PullStart(ml_loca[m_indexLoca].m_countCarMax, ml_loca[m_indexLoca].m_timeMax); //выпуск машин
            }
        }
    }

    /// <summary>
    /// While a map is shown, releases a free train at a random 0.55–8.9 s interval on a random free
    /// track; both are taken off their free lists until f_PullStop hands them back, so two trains
    /// never share a track.
    /// </summary>
    IEnumerator TrainPull()
    {
       
        m_intervalCur = 0;
        float _step = GetStepTimeInterval();
        while (mc_menu.me_gameStatus == C_Enums.GameStatus.loca)
        {
            m_intervalCur += Time.deltaTime;
            if (m_intervalCur > _step)
            {
                _step = GetStepTimeInterval();
                m_intervalCur = 0;
                if (ml_train.Count > 0 && ml_loca[m_indexLoca].ml_pointStart.Count > 0)
                {
                    int _rnd = Random.Range(0, ml_train.Count);
                    int _rnd2 = Random.Range(0, ml_loca[m_indexLoca].ml_pointStart.Count);
                    ml_loca[m_indexLoca].ml_pointStart[_rnd2].f_ChangeIndexRnd();
                    ml_train[_rnd].f_Pull(ml_loca[m_indexLoca].ml_pointStart[_rnd2], m_indexLoca);
                    ml_train.RemoveAt(_rnd);
                    ml_loca[m_indexLoca].ml_pointStart.RemoveAt(_rnd2);
                }
            }
            yield return null;
        }
    }

    private float GetStepTimeInterval() //как часто поезд появляется
    {
        return Random.Range(0.55f, 8.9f);
    }

    public C_Loca f_GetLocaAction() //текущая карта
    {
        return ml_loca[m_indexLoca];
    }

    /// <summary>
    /// Returns the train and track to the free lists of the map the train started on, which may no
    /// longer be the active one.
    /// </summary>
    public void f_PullStop(C_Train _train, TrainPointStart _trainPointStart, int _indloca) //остановка
    {
        ml_loca[_indloca].ml_pointStart.Add(_trainPointStart);
        ml_train.Add(_train);
    }
}
