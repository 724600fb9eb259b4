/*
 * Runs the car side of a level: it builds a fixed pool of car instances at start, releases them at
 * random intervals onto two lanes of the current map, counts the cars that get through, runs an
 * optional countdown and shows the win or lose screen. ml_cars holds idle cars, and the two busy
 * lists hold cars on the forward and back lanes. A car moves from the idle list to a busy list in
 * CarPull and back again through the f_ResetCar calls or f_GoMenu. A level begins with
 * f_PullStart. Coroutines are started by name so that the StopCoroutine calls with the same names
 * can end them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class C_Cars : MonoBehaviour {

    /// <summary>
    /// ml_CarOR holds one prefab per car kind, matched by index to the six material lists below;
    /// mh_objCars is the parent of every spawned instance.
    /// </summary>
    public List<GameObject> ml_CarOR = new List<GameObject>(); public GameObject mh_objCars; //pool map
    public C_Locations mc_locations; public C_Menu mc_menu;
    /// <summary>
    /// m_countCurOK counts cars that finished their run, m_countCarMax is the goal, m_timeLeft is
    /// the seconds left (0 means no limit), and m_indexCarCreate is a running spawn number handed
    /// to each released car.
    /// </summary>
    private int m_countCurOK, m_countCarMax, m_timeLeft; private float m_intervalCur; int m_indexCarCreate; public GameObject mh_win, mh_lose;
    public List<Material> ml_textureCar1 = new List<Material>();
    public List<Material> ml_textureCar2 = new List<Material>();
    public List<Material> ml_textureCar3 = new List<Material>();
    public List<Material> ml_textureCar4 = new List<Material>();
    public List<Material> ml_textureCar5 = new List<Material>();
    public List<Material> ml_textureCar6 = new List<Material>();
    [HideInInspector]
    public List<C_Car> ml_cars = new List<C_Car>(); private List<C_Car> ml_carsList = new List<C_Car>(),
        ml_carsBusyForward= new List<C_Car>(), ml_carsBusyBack = new List<C_Car>();

    public List<Sprite> ml_number = new List<Sprite>(); public List<SpriteRenderer> ml_NumberCar = new List<SpriteRenderer>(), ml_Time = new List<SpriteRenderer>(); //counter

    private void Awake()
    {

    }

    // Use this for initialization
    void Start()
    {
        // Each call makes one instance of prefab N per material in list N, so the pool size is the
        // sum of the six list counts.
        CreateCar(0, ref ml_textureCar1);
        CreateCar(1, ref ml_textureCar2);
        CreateCar(2, ref  ml_textureCar3);
        CreateCar(3, ref ml_textureCar4);
        CreateCar(4, ref ml_textureCar5);
        CreateCar(5, ref ml_textureCar6);
    }

    private void CreateCar(int _indexListCar, ref List<Material> _mlMaterialCar)
    {
        for (int i = 0; i < _mlMaterialCar.Count; i++)
        {
            // The pool count is read before the Add, so the number passed to f_Init equals the
            // car's own index in ml_carsList.
            ml_carsList.Add(((GameObject)Instantiate(ml_CarOR[_indexListCar], ml_CarOR[_indexListCar].transform.position, ml_CarOR[_indexListCar].transform.localRotation)).GetComponent<C_Car>().
                f_Init(this, _mlMaterialCar[i], ml_carsList.Count));
            // Reads back the car just added so it can be parented under mh_objCars.
            ml_carsList[ml_carsList.Count - 1].m_trans.parent = mh_objCars.transform;
        }
    }

    // Update is called once per frame
    void Update()
    {      
    }

    /// <summary>
    /// Resets the goal counter, lets f_GoMenu empty the lanes, then refills ml_cars from the whole
    /// pool, so that every car is in it once.
    /// </summary>
    public void f_PullStart(int _countCarMax, int _timeMax) //выпуск машин
    {
        // f_GoMenu first returns busy cars to ml_cars; the list is then cleared and rebuilt from
        // the full pool, so no car is listed twice.
        m_countCurOK = 0;
        m_countCarMax = _countCarMax;
        m_timeLeft = _timeMax;
        f_GoMenu();
        ml_cars.Clear();
        for (int i = 0; i < ml_carsList.Count; i++)
        {
            ml_cars.Add(ml_carsList[i]);
        }
        StartCoroutine("CarPull");
        // The timer digits are blanked and stay blank when the level has no time limit.
        ml_Time[0].sprite = null;
        ml_Time[1].sprite = null;
        ml_Time[2].sprite = null;
        // A limit of 0 skips the countdown, so only the car goal can end such a level.
        if (m_timeLeft != 0) { StartCoroutine("f_TimeLeft"); }
        // Passing false shows the starting number of cars needed without triggering a loss.
        DisplayCountCar(false);
    }

    IEnumerator f_TimeLeft()
    {
        // Each pass counts down before it draws, so a limit of 60 first shows 59; when the count
        // reaches 0 the loop ends and the level is lost.
        while (m_timeLeft != 0)
        {
            m_timeLeft--;
            // Splits the seconds into hundreds, tens and ones: 125 gives N3 = 1, N2 = 2, N1 = 5.
            // Leading zero digits get no sprite, so 7 shows as one digit.
            int N3 = m_timeLeft / 100;
            int N2 = (m_timeLeft - N3 * 100) / 10;
            int N1 = m_timeLeft - N3 * 100 - N2 * 10;
            ml_Time[0].sprite = ml_number[N1];
            if (N2 == 0 && N3 == 0) ml_Time[1].sprite = null;
            else ml_Time[1].sprite = ml_number[N2];
            if (N3 == 0)
                ml_Time[2].sprite = null;
            else
                ml_Time[2].sprite = ml_number[N3];
            yield return new WaitForSeconds(1);
        }
        DisplayCountCar(true);
    }

    public void DisplayCountCar(bool _carhit) //counter display
    {
        // Shows the cars still needed, clamped at 0: a goal of 10 with 3 done shows 7 with the
        // tens sprite hidden.
        int N2 = m_countCarMax - m_countCurOK;
        if (N2 < 0) N2 = 0;
        int N1 = N2 / 10;
        int N0 = N2 - N1 * 10;
        ml_NumberCar[0].sprite = ml_number[N0];
        if (N1 == 0)
            ml_NumberCar[1].sprite = null;
        else
            ml_NumberCar[1].sprite = ml_number[N1];
        //для проигрыша
        if (_carhit && !mh_win.activeSelf && !mh_lose.activeSelf)
        {
            // A hit or an expired timer loses only if neither result screen is already up, so a
            // loss cannot follow a win or repeat; the screen closes itself after 3 seconds.
            StopCoroutine("CarPull");
            StopCoroutine("f_TimeLeft");
            mh_lose.SetActive(true);
            C_Sound.instance.f_PlayAction(2);
            Invoke("f_CloseWin", 3);
        }
        //для выигрыша
        if (m_countCurOK == m_countCarMax && !mh_lose.activeSelf && !mh_win.activeSelf)
        {
            // The next level is unlocked and saved only when the level just won is the highest one
            // unlocked; replaying an earlier level changes nothing.
            if (mc_locations.m_indexLoca == mc_menu.m_CurrentLevel)
            {
                mc_menu.m_CurrentLevel++;
                PlayerPrefs.SetInt("level", mc_menu.m_CurrentLevel);
            }
            StopCoroutine("CarPull");
            StopCoroutine("f_TimeLeft");
            C_Sound.instance.f_PlayAction(1);
            mh_win.SetActive(true);
            Invoke("f_CloseWin", 3);
        }
    }

    /// <summary>
    /// Runs 3 seconds after a result: it hides both screens, clears the road, hides the maps and
    /// returns to the menu.
    /// </summary>
    private void f_CloseWin()
    {
        mh_win.SetActive(false);
        mh_lose.SetActive(false);
        f_GoMenu();
        mc_locations.f_NewLoca();
        mc_menu.f_GoToMenu(true);
    }

    IEnumerator CarPull()
    {
        m_intervalCur = 0;
        float _step = GetStepTimeInterval();
        while (true)
        {
            // Frame times are summed, so the interval is in seconds: with a step of 2.5, a car
            // leaves about 2.5 seconds after the previous release check.
            m_intervalCur += Time.deltaTime;
            if (m_intervalCur > _step)
            {
                m_intervalCur = 0;
                _step = GetStepTimeInterval();
                // A random idle car goes to a random lane that holds fewer than 3 cars. If that
                // lane is full, the other lane is tried, and if both are full no car leaves this
                // time.
                if (ml_cars.Count > 0)
                {
                    int _rndIndex = Random.Range(0, ml_cars.Count);
                    int _rndForward = Random.Range(0, 2);
                    bool _isPullCar = false;
                    if (_rndForward == 0)
                    {
                        if (ml_carsBusyForward.Count < 3)
                        {
                            // Start point 0 of the current map is the forward lane and point 1 the
                            // back lane; the car returned by f_Pull is what enters the busy list.
                            ml_carsBusyForward.Add(ml_cars[_rndIndex].f_Pull(m_indexCarCreate, mc_locations.f_GetLocaAction().ml_pointStartCar[0], Vector3.forward));
                            ml_cars.RemoveAt(_rndIndex);
                            // Marks the release so the fallback branch does not run again with an
                            // index that now points at a different car.
                            _isPullCar = true;
                            m_indexCarCreate++;
                        }
                        if (ml_carsBusyBack.Count < 3 && !_isPullCar)
                        {
                            ml_carsBusyBack.Add(ml_cars[_rndIndex].f_Pull(m_indexCarCreate, mc_locations.f_GetLocaAction().ml_pointStartCar[1], Vector3.back));
                            ml_cars.RemoveAt(_rndIndex);
                            m_indexCarCreate++;
                        }
                    }
                    else
                    {
                        if (ml_carsBusyBack.Count < 3)
                        {
                            ml_carsBusyBack.Add(ml_cars[_rndIndex].f_Pull(m_indexCarCreate, mc_locations.f_GetLocaAction().ml_pointStartCar[1], Vector3.back));
                            ml_cars.RemoveAt(_rndIndex);
                            _isPullCar = true;
                            m_indexCarCreate++;
                        }
                        if (ml_carsBusyForward.Count < 3 && !_isPullCar)
                        {
                            ml_carsBusyForward.Add(ml_cars[_rndIndex].f_Pull(m_indexCarCreate, mc_locations.f_GetLocaAction().ml_pointStartCar[0], Vector3.forward));
                            ml_cars.RemoveAt(_rndIndex);
                            m_indexCarCreate++;
                        }
                    }
                }
            }
            yield return null;
        }
    }

    private float GetStepTimeInterval() //интервал появления
    {
        // Float overload, so any interval from 0.89 to 6.1 seconds.
        return Random.Range(0.89f, 6.1f);
    }

    /// <summary>
    /// Finds the car with the given spawn number in its lane list and calls f_PullAgain on the one
    /// right after it, i.e. the next car queued behind; nothing happens if it is last or not found.
    /// </summary>
    public void f_MovingCar(Vector3 _forward, int _indexCarCreate) //движение машины
    {
        int _indexStart = -1;
        if (_forward == Vector3.forward)
        {
            for (int i = 0; i < ml_carsBusyForward.Count; i++)
            {
                if (_indexStart == -1)
                {
                    // Cars are matched by the number parsed from their GameObject name, so every
                    // busy car's name must parse as an integer.
                    if (int.Parse(ml_carsBusyForward[i].gameObject.name) == _indexCarCreate)
                    {
                        _indexStart = i;
                    }
                }
                else
                {
                    // The list keeps release order, so the entry after the match is the car
                    // released next on that lane, and only that car is told to continue.
                    ml_carsBusyForward[i].f_PullAgain();
                    break;
                }
            }
        }
        else
        {
            for (int i = 0; i < ml_carsBusyBack.Count; i++)
            {
                if (_indexStart == -1)
                {
                    if (int.Parse(ml_carsBusyBack[i].gameObject.name) == _indexCarCreate)
                    {
                        _indexStart = i;
                    }
                }
                else
                {
                    ml_carsBusyBack[i].f_PullAgain();
                    break;
                }
            }
        }
    }

    public void f_ResetCar(Vector3 _forward, C_Car _car)  //конец движения машины
    {
        // A car that got through returns to the idle list and counts toward the goal, which may
        // trigger the win in DisplayCountCar.
        if (_forward == Vector3.forward)
        {
            ml_cars.Add(_car);
            ml_carsBusyForward.Remove(_car);
        }
        else
        {
            ml_cars.Add(_car);
            ml_carsBusyBack.Remove(_car);
        }
        m_countCurOK++;
        DisplayCountCar(false);
    }

    /// <summary>
    /// Returns the car to the idle list like f_ResetCar but neither counts it nor updates the
    /// display.
    /// </summary>
    public void f_ResetCarHit(Vector3 _forward, C_Car _car) //конец движения машины
    {
        if (_forward == Vector3.forward)
        {
            ml_cars.Add(_car);
            ml_carsBusyForward.Remove(_car);
        }
        else
        {
            ml_cars.Add(_car);
            ml_carsBusyBack.Remove(_car);
        }
    }

    /// <summary>
    /// Stops releasing cars and the timer, and sends every car on the road back to the pool so a
    /// later level starts with all cars free; a win or lose screen still shown is closed without
    /// its own later return to the menu.
    /// </summary>
    public void f_GoMenu() //перед входом в меню чистим машины на карте
    {
        StopCoroutine("CarPull");
        StopCoroutine("f_TimeLeft");
        // Cancelling the pending f_CloseWin keeps a result screen from pulling the game back to
        // the menu after a new level has begun.
        CancelInvoke("f_CloseWin");
        mh_win.SetActive(false);
        mh_lose.SetActive(false);
        f_ClearBusyCar(ref ml_carsBusyForward);
        f_ClearBusyCar(ref ml_carsBusyBack);
    }

    private void f_ClearBusyCar(ref List<C_Car> _listCarBusy)
    {
        for (int i = 0; i < _listCarBusy.Count; i++)
        {
            // Each car is reset through its own f_GoMenu before it rejoins the idle list; the lane
            // list is cleared only after the loop, so indices stay valid.
            _listCarBusy[i].f_GoMenu();
            ml_cars.Add(_listCarBusy[i]);
        }
        _listCarBusy.Clear();
    }
    
}
