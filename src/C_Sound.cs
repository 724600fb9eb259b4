/*
 * Plays all game audio through one static instance set in Awake, with a global on/off switch.
 * Music, crash, action and bell sounds have dedicated sources. Other sources started through
 * f_Play are tracked so the switch can pause and resume them. The bell keeps a counter so that
 * overlapping starts and stops decide when it goes quiet.
 */
using UnityEngine;
using System.Collections.Generic;

public class C_Sound : MonoBehaviour {

    public static C_Sound instance { get; private set; }
    public bool m_SoundEnable;
    public AudioSource mh_bell, mh_Crash, mh_action, mh_menu;
    public List<AudioClip> ml_AudioCrush = new List<AudioClip>(), ml_AudioAction = new List<AudioClip>();
    private int m_countBell;
    private List<AudioSource> ml_Audio = new List<AudioSource>();

    // Use this for initialization
    void Awake()
    {
        instance = this;
        m_SoundEnable = true;
    }
    void Start () {
        m_countBell = 0;
    }
	
	// Update is called once per frame
	void Update () {
	
	}

    public void f_PlayMenu(bool _enable)
    {
        if (m_SoundEnable)
        {
            if (_enable)
            {
                mh_menu.Play();
            }
            else
                mh_menu.Stop();
        }
    }

    public void f_PlayCrush() //искра
    {
        if (m_SoundEnable)
        {
            mh_Crash.clip = ml_AudioCrush[Random.Range(0, ml_AudioCrush.Count)];
            mh_Crash.Play();
        }
    }

    public void f_PlayBell(bool _playstop) //звук скриплек
    {
        if (m_SoundEnable)
        {
            if (_playstop)
            {
                mh_bell.Play();
                // Each start adds 2 and each stop takes 1, so two starts give 4, and four stop
                // calls are then needed to silence the bell.
                m_countBell += 2;
            }
            else
            {
                m_countBell--;
                if (m_countBell <= 0)
                {
                    mh_bell.Stop();
                    m_countBell = 0;
                }
            }
        }
    }

    public void f_StopBell()
    {
        // Stops the bell whatever the sound switch says and zeroes the counter.
        mh_bell.Stop();
        m_countBell = 0;
    }

    public void f_ChangeSound()
    {
        m_SoundEnable = !m_SoundEnable;
        // Only sources passed to f_Play while sound was on are paused or resumed here.
        for (int i = 0; i < ml_Audio.Count; i++)
        {
            if (!m_SoundEnable)
            {
                ml_Audio[i].Pause();
            }
            else
            {
                ml_Audio[i].Play();
            }
        }
        if (!m_SoundEnable)
        {
            mh_menu.Pause();
        }
        else
        {
            mh_menu.Play();
        }
    }

    /// <summary>
    /// When sound is off, sources are neither played nor tracked; f_Stop then only stops tracking
    /// the source.
    /// </summary>
    public void f_Play(AudioSource _audio)
    {
        if (m_SoundEnable)
        {
            ml_Audio.Add(_audio);
            _audio.Play();
        }
    }

    public void f_PlayAction(int _ind) //звуки взрыва/победы
    {
        if (m_SoundEnable)
        {
            // Callers shown use 0 for a level tap, 1 for a win and 2 for a loss.
            mh_action.clip = ml_AudioAction[_ind];
            mh_action.Play();
        }
    }

    public void f_Stop(AudioSource _audio)
    {
        ml_Audio.Remove(_audio);
        if (m_SoundEnable)
        {
            _audio.Stop();
        }
    }
}
