using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One test a job of shared/GAME.md through the example's scene, then the rules the jobs rest on.
/// </summary>
public class C_GameTests
{
	/// <summary>
	/// xUnit builds a new instance for each test, so this writer holds only the current test's
	/// output; offsets taken from its length mark where a later step's lines begin.
	/// </summary>
	readonly StringWriter m_out = new StringWriter();
	/// <summary>
	/// Screen pixels on the 800 x 480 screen, measured from the bottom-left the way
	/// Input.mousePosition is read. For example, 208 240 is on the centre row, 192 pixels left of
	/// centre.
	/// </summary>
	const string c_tapIcon1 = "tap 208 240", c_tapIcon2 = "tap 400 240", c_tapBarrier1 = "tap 328 96", c_tapBarrier2 = "tap 472 384";

	/// <summary>
	/// A new app with its own PlayerPrefs file, optionally with a saved level.
	/// </summary>
	C_Example f_Start(int _seed = 1, int _level = -1, string _prefs = null)
	{
		// Must come before any PlayerPrefs call, because PlayerPrefs reads the variable again on
		// every call. A fresh temporary file is empty, so GetInt returns 0 until something is
		// saved.
		Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", _prefs ?? Path.GetTempFileName());
		// Saved before the game is built, so the menu reads this level when it starts.
		if (_level >= 0) PlayerPrefs.SetInt("level", _level);
		// Set before the constructor runs, so the lines printed at startup (menu music, analytics)
		// are captured.
		Console.SetOut(m_out);
		return new C_Example(_seed);
	}

	static bool f_Until(C_Example _game, Func<bool> _condition, float _seconds)
	{
		// Checks the condition before each 0.1-second step and returns the final check, so a
		// caller's Assert fails if it never held. For example, 20 seconds allows at most 200
		// steps.
		for (float t = 0; t < _seconds && !_condition(); t += 0.1f) _game.f_Wait(0.1f);
		return _condition();
	}

	/// <summary>
	/// Takes the track off the map's free list, so that no train comes, and opens both barriers.
	/// </summary>
	static void f_NoTrainsOpen(C_Example _game)
	{
		_game.mc_locations.f_GetLocaAction().ml_pointStart.Clear();
		// From closed, a tap only starts a barrier moving up; the barrier test shows it open two
		// seconds later.
		foreach (string _tap in new[] { c_tapBarrier1, c_tapBarrier2 }) _game.f_Command(_tap);
	}

	/// <summary>
	/// The cars in a lane, front first: C_Cars' private ml_carsBusyForward or ml_carsBusyBack.
	/// </summary>
	static C_Car[] f_Lane(C_Example _game, string _list)
	{
		// The field name must match exactly, or GetField returns null and the call throws. ToArray
		// copies the list, so later changes in the game don't alter the returned cars.
		return ((List<C_Car>)typeof(C_Cars).GetField(_list, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(_game.mc_cars)).ToArray();
	}

	/// <summary>
	/// Splitting on the line gives one more piece than it has matches; for example "x a x" split on
	/// "x" gives 3 pieces, so 2. _from skips output from earlier steps.
	/// </summary>
	int f_Count(string _line, int _from = 0) { return m_out.ToString().Substring(_from).Split(_line).Length - 1; }

	[Fact]
	public void f_StartShowsMenuWithMap2AndStartsAds()
	{
		C_Example _game = f_Start();
		Assert.Equal("MENU | camera x 0.00 | barriers close close | icons open locked locked | sound on", _game.f_Screen());
		Assert.Contains("analytics: screen main", m_out.ToString());
		Assert.Contains("sound play menu music", m_out.ToString());
		Assert.True(_game.mc_locations.ml_loca[2].gameObject.activeSelf);
		// The train count falls below 2 while a train runs; after that, the menu lanes must still
		// hold no cars.
		Assert.True(f_Until(_game, () => _game.mc_locations.ml_train.Count < 2, 20));
		_game.f_Wait(5);
		Assert.Empty(f_Lane(_game, "ml_carsBusyForward").Concat(f_Lane(_game, "ml_carsBusyBack")));
		Assert.True(AdmobManager.Instance.isInterstitialReady);
	}

	[Fact]
	public void f_UnlockedIconStartsLevelLockedOnlyClicks()
	{
		C_Example _game = f_Start();
		// A locked icon leaves the menu in place and plays only the click.
		Assert.StartsWith("MENU", _game.f_Command(c_tapIcon2));
		Assert.Contains("sound play click", m_out.ToString());
		Assert.StartsWith("LEVEL 1 | cars left 3 | time left 29", _game.f_Command(c_tapIcon1));
		Assert.True(f_Until(_game, () => _game.mc_cars.ml_cars.Count < 9 && _game.mc_locations.ml_train.Count < 2, 15));
		Assert.Contains("time left 2", _game.f_Command("wait 1"));
	}

	[Fact]
	public void f_MenuButtons()
	{
		C_Example _game = f_Start();
		Assert.True(f_Until(_game, () => _game.mc_locations.ml_train.Count < 2, 20));
		// The button at 112 48 switches sound off and on; the summary ends with its state.
		Assert.EndsWith("sound off", _game.f_Command("tap 112 48"));
		Assert.True(f_Until(_game, () => _game.mc_locations.ml_train.Count == 2, 20));
		int _from = m_out.ToString().Length;
		Assert.EndsWith("sound on", _game.f_Command("tap 112 48"));
		// Turning sound back on after the train has left must not start the train sound again.
		Assert.DoesNotContain("sound play train", m_out.ToString().Substring(_from));
		_game.f_Command("tap 400 48");
		_game.f_Command("tap 688 48");
		// Removing carriage returns lets the check work on either line ending. The trailing
		// newline separates the plain address from the one that extends it with ".pro".
		Assert.Contains("open market://details?id=com.example.app\n", m_out.ToString().Replace("\r", ""));
		Assert.Contains("open market://details?id=com.example.app.pro", m_out.ToString());
	}

	[Fact]
	public void f_DragScrollsMenuCameraWithinBounds()
	{
		C_Example _game = f_Start();
		_game.f_Command("drag 700 400 500 400");
		// A 200-pixel drag moves the camera 0.6 units, so three 600-pixel drags would reach 5.4
		// without a limit; the range checks show it stops near 1 and -1.
		Assert.Equal(0.6f, _game.mc_menu.m_camera.transform.position.x, 2);
		for (int i = 0; i < 3; i++) _game.f_Command("drag 700 400 100 400");
		Assert.InRange(_game.mc_menu.m_camera.transform.position.x, 0.8f, 1);
		for (int i = 0; i < 6; i++) _game.f_Command("drag 100 400 700 400");
		Assert.InRange(_game.mc_menu.m_camera.transform.position.x, -1, -0.8f);
	}

	[Fact]
	public void f_BackLeavesLevelThenQuits()
	{
		C_Example _game = f_Start();
		_game.f_Command(c_tapIcon1);
		Assert.StartsWith("MENU", _game.f_Command("back"));
		// Waits past the level's 30 seconds to show that leaving stopped both the cars and the
		// timer.
		_game.f_Wait(31);
		Assert.Empty(f_Lane(_game, "ml_carsBusyForward").Concat(f_Lane(_game, "ml_carsBusyBack")));
		Assert.DoesNotContain("LOSE", _game.f_Screen());

		_game.f_Command(c_tapIcon1);
		f_NoTrainsOpen(_game);
		Assert.True(f_Until(_game, () => _game.f_Screen().Contains("WIN"), 20));
		Assert.StartsWith("MENU | camera x 0.00 | barriers", _game.f_Command("back"));
		_game.f_Command(c_tapIcon1);
		// The level shows 26 three seconds after it starts again, so the timer restarts at 29.
		Assert.StartsWith("LEVEL 1 | cars left 3 | time left 26 | barriers", _game.f_Command("wait 3"));
		_game.f_Command("back");
		_game.f_Command("back");
		// The second back is pressed in the menu and quits; Application.Quit sets this flag.
		Assert.True(Engine.m_quit);
	}

	[Fact]
	public void f_BarrierTapsAndCarUnderBar()
	{
		C_Example _game = f_Start();
		_game.f_Command(c_tapIcon1);
		// Stops cars being pulled in, so the car the test moves stays where the test puts it.
		_game.mc_cars.StopCoroutine("CarPull");
		Assert.Contains("barriers moveUp close", _game.f_Command(c_tapBarrier1));
		Assert.Contains("barriers open close", _game.f_Command("wait 2"));
		_game.f_Command(c_tapBarrier1);
		Assert.Contains("barriers close close", _game.f_Command("wait 2"));

		_game.f_Command(c_tapBarrier1);
		_game.f_Wait(2);
		C_Car _car = _game.mc_cars.ml_cars[0];
		_car.transform.localRotation = Quaternion.Euler(-90, 180, 0);
		_car.transform.position = new Vector3(-1.5f, 0, -3);
		_game.f_Command(c_tapBarrier1);
		// A car placed at x -1.5, z -3 keeps the closing barrier at moveDown.
		Assert.Contains("barriers moveDown close", _game.f_Command("wait 3"));
		// Raising the car 200 units ends its box overlap, so the barrier can finish closing.
		_car.transform.position = new Vector3(-1.5f, 200, -3);
		Assert.Contains("barriers close close", _game.f_Command("wait 2"));
	}

	[Fact]
	public void f_TrainRunsSetsOffBellAndIsFreeAgain()
	{
		C_Example _game = f_Start();
		C_Loca _map = _game.mc_locations.f_GetLocaAction();
		int _run = m_out.ToString().Length;
		Assert.True(f_Until(_game, () => _game.mc_locations.ml_train.Count == 1, 20));
		Assert.Empty(_map.ml_pointStart);
		Assert.True(f_Until(_game, () => _game.mc_locations.ml_train.Count == 2, 10));
		Assert.Single(_map.ml_pointStart);
		string _printed = m_out.ToString().Substring(_run);
		// The bell plays and stops within one train run, and its last stop comes after its last
		// play.
		Assert.True(_printed.IndexOf("sound play bell") < _printed.LastIndexOf("sound stop bell"));
		Assert.True(_printed.LastIndexOf("sound play bell") < _printed.LastIndexOf("sound stop bell"));

		Assert.True(f_Until(_game, () => _game.mc_locations.ml_train.Count == 1, 20));
		_run = m_out.ToString().Length;
		_game.f_Command(c_tapIcon1);
		// Starting a level stops the train sound and puts the train back, so the count returns to
		// 2.
		Assert.Contains("sound stop train", m_out.ToString().Substring(_run));
		Assert.Equal(2, _game.mc_locations.ml_train.Count);
	}

	[Fact]
	public void f_CarsWaitAtClosedBarriersThenCrossAndWin()
	{
		C_Example _game = f_Start();
		_game.f_Command(c_tapIcon1);
		_game.mc_locations.f_GetLocaAction().ml_pointStart.Clear();
		_game.f_Wait(8);
		Assert.Contains("cars left 3", _game.f_Screen());
		// Cars leave the pool but wait, so none has crossed yet.
		Assert.True(_game.mc_cars.ml_cars.Count < 8);
		f_NoTrainsOpen(_game);
		Assert.True(f_Until(_game, () => _game.f_Screen().Contains("WIN"), 20));
		Assert.Contains("cars left 0", _game.f_Screen());
		// A second call after the win must not raise the saved level again or repeat the win sound
		// or interstitial.
		_game.mc_cars.DisplayCountCar(true);
		Assert.Equal(1, PlayerPrefs.GetInt("level"));
		Assert.Contains("sound play win", m_out.ToString());
		Assert.StartsWith("MENU | camera x 0.00 | barriers close close | icons open open locked", _game.f_Command("wait 3"));
		_game.f_Wait(4);
		Assert.Equal(1, f_Count("sound play win"));
		Assert.Equal(1, f_Count("ad: show interstitial"));
	}

	[Fact]
	public void f_TrainHittingCarLoses()
	{
		// Seed 5 with level 1 saved opens the second icon; the test relies on a train hitting a
		// car within 25 seconds once both barriers open.
		C_Example _game = f_Start(5, 1);
		_game.f_Command(c_tapIcon2);
		foreach (string _tap in new[] { c_tapBarrier1, c_tapBarrier2 }) _game.f_Command(_tap);
		Assert.True(f_Until(_game, () => _game.f_Screen().Contains("LOSE"), 25));
		Assert.Contains("sound play crash", m_out.ToString());
		Assert.Contains("sound play lose", m_out.ToString());
		Assert.StartsWith("MENU", _game.f_Command("wait 3"));

		int _from = m_out.ToString().Length;
		// The same writer keeps the first run's lines, so counts start from _from.
		_game = f_Start(5, 1);
		_game.f_Command(c_tapIcon2);
		foreach (string _tap in new[] { c_tapBarrier1, c_tapBarrier2 }) _game.f_Command(_tap);
		Assert.True(f_Until(_game, () => f_Count("sound play crash", _from) == 1, 25));
		Assert.StartsWith("MENU", _game.f_Command("back"));
		_game.f_Wait(5);
		// Leaving on crash skips the lose sound but still shows one interstitial.
		Assert.Equal(0, f_Count("sound play lose", _from));
		Assert.Equal(1, f_Count("ad: show interstitial", _from));
	}

	[Fact]
	public void f_TimerCountsDownAndLosesAtZero()
	{
		C_Example _game = f_Start();
		_game.f_Command(c_tapIcon1);
		_game.mc_locations.f_GetLocaAction().ml_pointStart.Clear();
		// 29 seconds shown at the start, less 10, is 19.
		Assert.Contains("time left 19", _game.f_Command("wait 10"));
		Assert.Contains("time left 0 | barriers", _game.f_Command("wait 19"));
		Assert.Contains("LOSE", _game.f_Command("wait 1"));
		_game.mc_cars.DisplayCountCar(true);
		_game.f_Wait(6);
		Assert.Equal(1, f_Count("sound play lose"));
		Assert.Equal(1, f_Count("ad: show interstitial"));
	}

	[Fact]
	public void f_ReturnToMenuShowsInterstitialAndAdsDeferShows()
	{
		C_Example _game = f_Start();
		AdmobManager _ads = AdmobManager.Instance;
		Assert.False(_ads.isInterstitialReady || _ads.isBannerReady);
		C_StartGoogle.f_InterStart();
		_ads.ShowBanner();
		// 0.04 seconds is two frames of 0.02.
		_game.f_Wait(0.04f);
		Assert.True(_ads.isInterstitialVisible && _ads.isBannerVisible);
		_ads.HideBanner();
		Assert.False(_ads.isBannerVisible);
		_ads.DestroyBanner();
		_ads.LoadBanner(true);
		_game.f_Wait(0.1f);
		// ShowBanner and LoadBanner each printed a load.
		Assert.Equal(2, f_Count("ad: load banner"));
		Assert.True(_ads.isBannerVisible);
		_game.f_Wait(0.1f);
		Assert.True(_ads.isInterstitialReady);

		_game.f_Command(c_tapIcon1);
		Assert.Equal(1, f_Count("ad: show interstitial"));
		_game.f_Command("back");
		// Both starting a level and going back to the menu show an interstitial.
		Assert.Equal(2, f_Count("ad: show interstitial"));
	}

	[Fact]
	public void f_DisabledAdsStayDisabledAfterRestart()
	{
		string _prefs = Path.GetTempFileName();
		f_Start(1, -1, _prefs);
		AdmobManager.Instance.DisableAllAds();
		// Same file as the first start, so the disabled flag is read back after the restart.
		C_Example _game = f_Start(1, -1, _prefs);
		Assert.True(AdmobManager.Instance.isAdvertsDisabled);
		_game.f_Wait(0.1f);
		Assert.False(AdmobManager.Instance.isInterstitialReady || AdmobManager.Instance.isInterstitialLoading);
	}

	[Fact]
	public void f_LanesHoldThreeCarsAndMovingCarStartsTheQueue()
	{
		C_Example _game = f_Start(2, 1);
		_game.f_Command(c_tapIcon2);
		_game.mc_locations.f_GetLocaAction().ml_pointStart.Clear();
		// Seed 2 on level 2; with 3 cars left in the pool, the other six fill the two lanes three
		// each.
		Assert.True(f_Until(_game, () => _game.mc_cars.ml_cars.Count == 3, 60));
		_game.f_Wait(10);
		C_Car[] _lane = f_Lane(_game, "ml_carsBusyForward");
		Assert.Equal(3, _lane.Length);
		Assert.Equal(3, f_Lane(_game, "ml_carsBusyBack").Length);
		Assert.Equal(3, _game.mc_cars.ml_cars.Count);
		Assert.All(_lane, _car => Assert.False(_car.s_isMoving));

		// A car's object name is its number, which f_MovingCar takes.
		_game.mc_cars.f_MovingCar(Vector3.forward, int.Parse(_lane[0].gameObject.name));
		Assert.True(_lane[1].s_isMoving);
		_game.f_Wait(0.5f);
		Assert.False(_lane[2].s_isMoving);
		_game.f_Wait(0.6f);
		// The second car starts at once, and the third after more than 0.5 seconds but within 1.1.
		Assert.True(_lane[2].s_isMoving);
	}

	[Fact]
	public void f_BellStopsWhenStopsAreTwiceTheStarts()
	{
		C_Example _game = f_Start();
		int _from = m_out.ToString().Length;
		_game.mc_sound.f_PlayBell(true);
		_game.mc_sound.f_PlayBell(false);
		Assert.DoesNotContain("sound stop bell", m_out.ToString().Substring(_from));
		_game.mc_sound.f_PlayBell(false);
		// After one start, the bell stops only at the second stop.
		Assert.Contains("sound stop bell", m_out.ToString().Substring(_from));
	}

	[Fact]
	public void f_WinningOlderLevelUnlocksNothing()
	{
		C_Example _game = f_Start(1, 1);
		_game.f_Command(c_tapIcon1);
		f_NoTrainsOpen(_game);
		Assert.True(f_Until(_game, () => _game.f_Screen().Contains("WIN"), 40));
		// Winning level 1 with level 1 already saved leaves the saved level and the icons
		// unchanged.
		Assert.Equal(1, PlayerPrefs.GetInt("level"));
		Assert.Contains("icons open open locked", _game.f_Command("wait 3"));
	}
}
