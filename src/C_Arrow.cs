/*
 * Shows an animated warning arrow with a background after f_Pull is called. f_Pull starts the
 * Action coroutine, rings the bell and notes the current level. The animation stops and hides when
 * a train enters the trigger or when the level in C_Locations changes.
 */
using UnityEngine;
using System.Collections;

public class C_Arrow : MonoBehaviour {
	public Transform	m_transArrow;
	public GameObject	m_bg;
	public MeshRenderer	m_meshRendererBG;
	
	public C_Arrows	mc_arrows;
	/// <summary>
	/// Holds the level index at the time of f_Pull. Update compares it with the current level to
	/// cancel the arrow.
	/// </summary>
	private int     m_nextlevel;


	// Use this for initialization
	void Start () {
		f_Display(false);		
	}
	
	// Update is called once per frame
	void Update () {
		if(m_nextlevel != mc_arrows.mc_locations.m_nextlevel)
		{
			StopCoroutine("Action");
			f_Display(false);
		}
	}

	public void f_Pull()
	{
		StartCoroutine("Action");
		C_Sound.instance.f_PlayBell(true);
		m_nextlevel = mc_arrows.mc_locations.m_nextlevel;
	}

	IEnumerator Action()
	{
		float _step = 0.0f;

		f_Display(true);

		// _step grows by 0.2 per second, so the loop runs for about 20 seconds while sampling the
		// curve from 0 to 4. A curve value of 1 puts the arrow at y = 1 × 2.55 + 2.89 = 5.44 and
		// sets the background alpha to 1. The spin is 3.4 degrees per frame, so its speed depends
		// on the frame rate.
		while(_step < 4.0f)
		{
			_step += Time.deltaTime*0.2f;						
			m_transArrow.Rotate(0,0,-3.4f);
			m_transArrow.localPosition = new Vector3(m_transArrow.localPosition.x, mc_arrows.mac_arrowMig.Evaluate(_step)*2.55f+2.89f, m_transArrow.localPosition.z);
			m_meshRendererBG.material.color = new Color(m_meshRendererBG.material.color.r, m_meshRendererBG.material.color.g, m_meshRendererBG.material.color.b, mc_arrows.mac_arrowMig.Evaluate(_step));
			yield return null;
		}		
		m_meshRendererBG.material.color = new Color(m_meshRendererBG.material.color.r, m_meshRendererBG.material.color.g, m_meshRendererBG.material.color.b, mc_arrows.mac_arrowMig.Evaluate(_step));		
	}

	/// <summary>
	/// When a train arrives, the arrow is cancelled and hidden and f_PlayBell(false) is called.
	/// </summary>
	void OnTriggerEnter(Collider other) {
		if(other.CompareTag("train"))
		{
			StopCoroutine("Action");
			f_Display(false);
			C_Sound.instance.f_PlayBell(false);
		}
	}

	void f_Display(bool _flag)
	{
		m_bg.SetActive(_flag);
		m_transArrow.gameObject.SetActive(_flag);
	}
}
