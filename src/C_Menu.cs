/*
 * Drives the level-select menu and the switch between menu and play. It keeps the highest unlocked
 * level in PlayerPrefs, turns taps on level icons into a level start through C_Locations, handles
 * the sound and store buttons seen by a second camera, and pans the menu camera when the player
 * drags. Going to the menu also reloads map 2 with trains only as a backdrop, and every visit
 * after the first shows an interstitial ad.
 */
using UnityEngine;
using System.Collections.Generic;
using AdmobAdLib;

public class C_Menu : MonoBehaviour {

    public Camera m_camera, m_cameraButton;
    public C_Locations mc_locations; public C_Sound mc_Sound;
    public GameObject m_Menu; private Ray m_ray, m_rayButton; private RaycastHit m_hit;
    private bool isScrolling;
    public Transform m_MinCameraPos, m_MaxCameraPos;
    public bool m_isMenu;
    public int m_CurrentLevel;
    private C_Buttons mc_button;
    public Camera m_cameraNumber;
    private bool m_WaitNewlevel, m_ShowBanner;
    [HideInInspector]
    public C_Enums.GameStatus me_gameStatus = C_Enums.GameStatus.loca;
    public List<C_IconLoca> ml_iconloca = new List<C_IconLoca>();

    private Vector3 lastMousePos = Vector3.zero;
    private Vector3 touchDelta = new Vector3(0f, 0, 0f);
    void Awake()
    {
        m_isMenu = true;
        m_WaitNewlevel = true;
        m_ShowBanner = false;
        // On the first run level 0 is saved, so only the first icon is open.
        if (!PlayerPrefs.HasKey("level"))
        {
            PlayerPrefs.SetInt("level", 0);
        }
        m_CurrentLevel = PlayerPrefs.GetInt("level");
    }
    void Start () {
        GoogleAnalytics.Instance.LogScreen("main");
        f_GoToMenu(true);
    }
	
	// Update is called once per frame
	void Update () {
        // The back key returns from a level to the menu, and from the menu it quits.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (!m_isMenu)
                f_GoToMenu(true);
            else
                Application.Quit();
        }
        if (Input.GetMouseButtonDown(0))
        {
            m_ray = m_camera.ScreenPointToRay(Input.mousePosition);
            m_rayButton = m_cameraButton.ScreenPointToRay(Input.mousePosition);
            bool _noBody = false;
            // Icons are hit-tested from the menu camera and buttons from a separate button camera,
            // both within 50 units.
            if (Physics.Raycast(m_ray, out m_hit, 50f))
            {
                if (m_hit.collider.CompareTag("iconloca"))
                {
                    _noBody = true;
                    C_Sound.instance.f_PlayAction(0);
                    C_IconLoca _icon = m_hit.collider.GetComponent<C_IconLoca>();
                    // An icon's place in ml_iconloca is its level index; only levels up to
                    // m_CurrentLevel start, and other taps only play the click sound.
                    int _indloca = ml_iconloca.IndexOf(_icon);
                    if (_indloca <= m_CurrentLevel)
                    {
                        // The menu is left first so that m_isMenu is false when f_PullStart runs,
                        // which is what lets that call release cars.
                        f_GoToMenu(false);
                        mc_locations.f_NewLoca();
                        mc_locations.f_PullStart(_indloca);
                    }
                }
            }
            if (Physics.Raycast(m_rayButton, out m_hit, 50f))
            {
                if (m_hit.collider.CompareTag("button"))
                {
                    _noBody = true;
                    mc_button = m_hit.collider.GetComponent<C_Buttons>();
                    f_ButtonClick();
                }
            }
            // A press on empty space starts a drag, and the delta starts at zero so the camera
            // does not jump.
            if (!_noBody)
            {
                isScrolling = true;
                lastMousePos = Input.mousePosition;
                touchDelta = Vector3.zero;
            }
        }
       
        if (Input.GetMouseButtonUp(0))
        {
            isScrolling = false;
            touchDelta = Vector3.zero;
            lastMousePos = Vector3.zero;
            if (mc_button != null)
            {
                mc_button.transform.localScale = new Vector3(1, 1, 1);
                mc_button = null;
            }
        }
        Vector3 curMousePos = Input.mousePosition;
        if (isScrolling)
        {
            touchDelta = curMousePos - lastMousePos;
            lastMousePos = curMousePos;
        }
        // Dragging moves the camera opposite to the pointer at 0.003 units per pixel: 100 pixels
        // to the right moves it 0.3 left. A move that would reach or pass either bound is dropped
        // whole.
        Vector3 _cameraPos = m_camera.transform.position - new Vector3(touchDelta.x * 0.003f, 0, 0);
        if (_cameraPos.x > m_MinCameraPos.position.x)
        {
            if (_cameraPos.x < m_MaxCameraPos.position.x)
            {
                m_camera.transform.position = _cameraPos;
            }
        }
    }

    public void f_GoToMenu(bool _toMenu)    //очистка экрана и переход к меню
    {
        if (!_toMenu)
        {
            C_Sound.instance.f_PlayMenu(false);
            m_Menu.SetActive(false);
            m_isMenu = false;
            m_cameraNumber.gameObject.SetActive(true);
            C_Sound.instance.f_StopBell();
        }
        else
        {
            
            C_Sound.instance.f_PlayMenu(true);
            // Lock icons are refreshed from m_CurrentLevel, which a win may have raised.
            for (int i = 0; i < ml_iconloca.Count; i++)
                ml_iconloca[i].f_ShowLock(this, i);
            C_Sound.instance.f_StopBell();
            m_Menu.SetActive(true);
            m_isMenu = true;
            m_cameraNumber.gameObject.SetActive(false);
            // m_isMenu is already true here, so the backdrop map 2 starts its trains but releases
            // no cars.
            mc_locations.f_NewLoca();
            mc_locations.f_PullStart(2);
            // The first visit to the menu, at startup, only sets the flags; every later visit
            // shows an interstitial.
            if (m_WaitNewlevel)
            {
                m_WaitNewlevel = false;
                m_ShowBanner = true;
            }
            else
            {
                    f_ShowInterstitial();
            }
        }
                
    }

    private void f_ButtonClick()    //кнопки
    {
        // The pressed button shrinks to 0.7 and is restored to full size when the mouse is
        // released in Update.
        mc_button.transform.localScale = new Vector3(0.7f, 0.7f, 1);
        if (mc_button.m_buttontype == C_Enums.ButtonTypes.Buy)
        {
            Application.OpenURL("market://details?id=com.example.app.pro");
        }
        else if (mc_button.m_buttontype == C_Enums.ButtonTypes.Like)
        {
            Application.OpenURL("market://details?id=com.example.app");
        }
        else if (mc_button.m_buttontype == C_Enums.ButtonTypes.Sound)
        {
            mc_Sound.f_ChangeSound();
        }
    }

    #region Задержка
    
    private void f_ShowInterstitial()
    {
        C_StartGoogle.f_InterStart();
    }
    #endregion
}
