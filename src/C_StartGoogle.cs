using UnityEngine;

/// <summary>
/// Starts the ad manager with the scene and shows an interstitial when the menu asks for one.
/// </summary>
public class C_StartGoogle : MonoBehaviour {

	void Start () {
		AdmobManager.Instance.Init();
	}

	public static void f_InterStart()
	{
		AdmobManager.Instance.ShowInterstitial();
	}
}
