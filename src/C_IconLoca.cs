using UnityEngine;

public class C_IconLoca : MonoBehaviour {

    public GameObject mh_lock;
    public SpriteRenderer m_sprRend;
    public Sprite m_sprLock, m_sprUnlock;

    // Use this for initialization
    void Start () {
    
    }
	
	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// Locks icons whose index is above the saved level; an icon equal to m_CurrentLevel is the
    /// newest playable one.
    /// </summary>
    public void f_ShowLock (C_Menu _mc_menu, int _indloca) //если восстановлен доступ к старому уровню
    {
        if (_mc_menu.m_CurrentLevel < _indloca)
        {
            mh_lock.SetActive(true);
            m_sprRend.sprite = m_sprLock;
        }
        else
        {
            mh_lock.SetActive(false);
            m_sprRend.sprite = m_sprUnlock;
        }
    }
}
