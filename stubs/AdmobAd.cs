// Stand-in for the AdMob ad plug-in (AdmobAd, AdmobAdAgent, namespace AdmobAdLib), offline: each call
// prints one line, every load succeeds, and each callback comes on a later frame, raised by the agent
// that RetainGameObject keeps on the caller's GameObject. It reports no clicks.
using System;
using System.Collections.Generic;
using UnityEngine;
using AdmobAdLib;

namespace AdmobAdLib
{
	public static class AdmobAdLog
	{
		public static void f_Print(string _call) { Console.WriteLine("ad: " + _call); }
	}
}

public class AdmobAd
{
	public enum BannerAdType { Banner, SmartBanner }
	public enum AdLayout { Top, Bottom }

	static AdmobAd m_instance;
	public static AdmobAd Instance() { return m_instance ?? (m_instance = new AdmobAd()); }

	public void Init(string _bannerId, string _interstitialId) { AdmobAdLog.f_Print("init " + _bannerId + " " + _interstitialId); }

	public void LoadInterstitialAd(bool _hide)
	{
		AdmobAdLog.f_Print("load interstitial");
		AdmobAdAgent.f_Later(() => AdmobAdAgent.OnReceiveAdInterstitial?.Invoke());
	}

	/// <summary>
	/// The ad is presented on a later frame and dismissed on the one after.
	/// </summary>
	public void ShowInterstitialAd()
	{
		AdmobAdLog.f_Print("show interstitial");
		AdmobAdAgent.f_Later(() =>
		{
			AdmobAdAgent.OnPresentScreenInterstitial?.Invoke();
			AdmobAdAgent.f_Later(() => AdmobAdAgent.OnDismissScreenInterstitial?.Invoke());
		});
	}

	public void LoadBannerAd(BannerAdType _type, AdLayout _layout, bool _hide)
	{
		AdmobAdLog.f_Print("load banner " + _type + " " + _layout);
		AdmobAdAgent.f_Later(() => AdmobAdAgent.OnReceiveAd?.Invoke());
	}

	public void ShowBannerAd()
	{
		AdmobAdLog.f_Print("show banner");
		AdmobAdAgent.f_Later(() => AdmobAdAgent.OnAdShown?.Invoke());
	}

	public void HideBannerAd()
	{
		AdmobAdLog.f_Print("hide banner");
		AdmobAdAgent.f_Later(() => AdmobAdAgent.OnAdHidden?.Invoke());
	}

	public void RefreshBannerAd() { AdmobAdLog.f_Print("refresh banner"); }
	public void DestroyBannerAd() { AdmobAdLog.f_Print("destroy banner"); }
	public void DisableAd() { AdmobAdLog.f_Print("disable ads"); }
	public void EnableAd() { AdmobAdLog.f_Print("enable ads"); }
}

public class AdmobAdAgent : MonoBehaviour
{
	public static Action OnReceiveAd, OnReceiveAdInterstitial, OnPresentScreenInterstitial, OnDismissScreenInterstitial,
		OnAdShown, OnAdHidden, OnLeaveApplicationInterstitial, OnLeaveApplication;
	public static Action<string> OnFailedToReceiveAd, OnFailedToReceiveAdInterstitial;

	static AdmobAdAgent m_agent;
	readonly List<KeyValuePair<int, Action>> m_pending = new List<KeyValuePair<int, Action>>();

	/// <summary>
	/// Puts the agent on the GameObject unless a live one is already kept.
	/// </summary>
	public static void RetainGameObject(ref bool _found, GameObject _gameObject)
	{
		_found = true;
		if (!m_agent) m_agent = _gameObject.AddComponent<AdmobAdAgent>();
	}

	internal static void f_Later(Action _callback)
	{
		if (m_agent) m_agent.m_pending.Add(new KeyValuePair<int, Action>(Time.frameCount, _callback));
	}

	void Update()
	{
		foreach (KeyValuePair<int, Action> _callback in m_pending.ToArray())
			if (_callback.Key < Time.frameCount && m_pending.Remove(_callback)) _callback.Value();
	}
}
