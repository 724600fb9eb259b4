// The host's part, what a Unity scene and the phone's player do for the game: builds the scene in code
// from the game's classes (art is blank placeholders), runs the engine stand-in's loop and reads
// typed commands, one a line: tap X Y, drag X1 Y1 X2 Y2, back, wait S. An argument seeds the run.
using System;
using System.Collections.Generic;
using UnityEngine;

public class C_Example
{
	public C_Menu mc_menu;
	public C_Locations mc_locations;
	public C_Cars mc_cars;
	public C_Sound mc_sound;

	public static void Main(string[] _args)
	{
		C_Example _example = new C_Example(_args.Length > 0 ? int.Parse(_args[0]) : Environment.TickCount);
		Console.WriteLine(_example.f_Screen());
		string _line;
		while (!Engine.m_quit && (_line = Console.ReadLine()) != null)
			Console.WriteLine(_example.f_Command(_line));
	}

	/// <summary>
	/// Builds the scene, loads it and plays its first frame.
	/// </summary>
	public C_Example(int _seed)
	{
		Engine.Reset();
		UnityEngine.Random.InitState(_seed);

		mc_sound = new GameObject("sound").AddComponent<C_Sound>();
		mc_sound.mh_bell = f_Speaker(mc_sound.gameObject, "bell");
		mc_sound.mh_Crash = f_Speaker(mc_sound.gameObject, null);
		mc_sound.mh_action = f_Speaker(mc_sound.gameObject, null);
		mc_sound.mh_menu = f_Speaker(mc_sound.gameObject, "menu music");
		mc_sound.ml_AudioCrush.Add(new AudioClip { name = "crash" });
		foreach (string _clip in new[] { "click", "win", "lose" }) mc_sound.ml_AudioAction.Add(new AudioClip { name = _clip });

		GameObject _ads = new GameObject("ads");
		_ads.AddComponent<AdmobManager>();
		_ads.AddComponent<C_StartGoogle>();

		mc_menu = new GameObject("menu").AddComponent<C_Menu>();
		mc_locations = new GameObject("locations").AddComponent<C_Locations>();
		mc_cars = new GameObject("cars").AddComponent<C_Cars>();

		mc_menu.mc_locations = mc_locations;
		mc_menu.mc_Sound = mc_sound;
		mc_menu.m_camera = f_Camera(null, 100);
		mc_menu.m_cameraButton = f_Camera(null, 200);
		mc_menu.m_cameraNumber = f_Camera(null, 300);
		mc_menu.m_MinCameraPos = f_Object("camera min", null, new Vector3(-1, 30, 100)).transform;
		mc_menu.m_MaxCameraPos = f_Object("camera max", null, new Vector3(1, 30, 100)).transform;
		mc_menu.m_Menu = new GameObject("menu screen");
		Sprite _lock = new Sprite { name = "lock" }, _unlock = new Sprite { name = "unlock" };
		for (int i = 0; i < 3; i++)
		{
			C_IconLoca _icon = f_Box(f_Object("icon " + (i + 1), mc_menu.m_Menu.transform, new Vector3(-4 + 4 * i, 0, 100), "iconloca"), 2, 2, 2).AddComponent<C_IconLoca>();
			_icon.mh_lock = f_Object("lock", _icon.transform, _icon.transform.position);
			_icon.m_sprRend = _icon.gameObject.AddComponent<SpriteRenderer>();
			_icon.m_sprLock = _lock;
			_icon.m_sprUnlock = _unlock;
			mc_menu.ml_iconloca.Add(_icon);
			C_Buttons _button = f_Box(f_Object(((C_Enums.ButtonTypes)i).ToString(), mc_menu.m_Menu.transform, new Vector3(-6 + 6 * i, 0, 196), "button"), 2, 2, 2).AddComponent<C_Buttons>();
			_button.m_buttontype = (C_Enums.ButtonTypes)i;
		}

		mc_locations.mc_sound = mc_sound;
		mc_locations.mc_menu = mc_menu;
		mc_locations.mc_cars = mc_cars;
		C_Arrows _arrows = new GameObject("arrows").AddComponent<C_Arrows>();
		_arrows.mac_arrowMig = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1), new Keyframe(4, 0));
		_arrows.mc_locations = mc_locations;
		int[] _carsToWin = { 3, 5, 8 }, _timeMax = { 30, 0, 40 };
		for (int i = 0; i < 3; i++) mc_locations.ml_loca.Add(f_Map(i, _carsToWin[i], _timeMax[i], _arrows));
		for (int i = 0; i < 2; i++)
		{
			C_Train _train = f_Box(f_Object("train " + (i + 1), null, new Vector3(0, 100, 10 * i), "train"), 8, 2, 2).AddComponent<C_Train>();
			_train.m_forward = _train.transform;
			_train.mh_audio = f_Speaker(_train.gameObject, "train");
			mc_locations.ml_train.Add(_train);
		}

		mc_cars.mc_locations = mc_locations;
		mc_cars.mc_menu = mc_menu;
		mc_cars.mh_objCars = new GameObject("car pool");
		List<Material>[] _paints = { mc_cars.ml_textureCar1, mc_cars.ml_textureCar2, mc_cars.ml_textureCar3, mc_cars.ml_textureCar4, mc_cars.ml_textureCar5, mc_cars.ml_textureCar6 };
		for (int i = 0; i < 6; i++)
		{
			mc_cars.ml_CarOR.Add(f_Car(new Vector3(1000 + 10 * i, 0, 1000)));
			for (int j = 0; j <= i % 2; j++) _paints[i].Add(new Material { name = "paint " + i + j });
		}
		for (int i = 0; i < 10; i++) mc_cars.ml_number.Add(new Sprite { name = i.ToString() });
		for (int i = 0; i < 2; i++) mc_cars.ml_NumberCar.Add(f_Object("cars digit", mc_menu.m_cameraNumber.transform, Vector3.zero).AddComponent<SpriteRenderer>());
		for (int i = 0; i < 3; i++) mc_cars.ml_Time.Add(f_Object("time digit", mc_menu.m_cameraNumber.transform, Vector3.zero).AddComponent<SpriteRenderer>());
		mc_cars.mh_win = new GameObject("win");
		mc_cars.mh_lose = new GameObject("lose");
		mc_cars.mh_win.SetActive(false);
		mc_cars.mh_lose.SetActive(false);

		Engine.Play();
		Engine.Frame();
	}

	/// <summary>
	/// One map seen from above: the track along x, lane 0 driven toward +z and lane 1 toward -z, a
	/// barrier before the crossing on each lane, and on each side a point with its arrow.
	/// </summary>
	C_Loca f_Map(int _index, int _carsToWin, int _timeMax, C_Arrows _arrows)
	{
		C_Loca _loca = new GameObject("map " + (_index + 1)).AddComponent<C_Loca>();
		_loca.m_camera = f_Camera(_loca.transform, 0);
		_loca.m_countCarMax = _carsToWin;
		_loca.m_timeMax = _timeMax;
		_loca.ml_pointStart.Add(f_Track(_loca.transform, new Vector3(-20, 0, 0), new Vector3(20, 0, 0)));
		_loca.ml_pointStartCar.Add(f_Track(_loca.transform, new Vector3(-1.5f, 0, -18), new Vector3(-1.5f, 0, 18)));
		_loca.ml_pointStartCar.Add(f_Track(_loca.transform, new Vector3(1.5f, 0, 18), new Vector3(1.5f, 0, -18)));
		for (int _side = -1; _side <= 1; _side += 2)
		{
			C_Barrier _barrier = f_Box(f_Object("barrier", _loca.transform, new Vector3(1.5f * _side, 0, 3 * _side), "barrier"), 2, 2, 1).AddComponent<C_Barrier>();
			C_BarrierPerecladina _bar = f_Object("bar", _barrier.transform, _barrier.transform.position, "pereclad").AddComponent<C_BarrierPerecladina>();
			_bar.mc_barrier = _barrier;
			_barrier.mh_perecladina = _bar.transform;
			_loca.ml_barries.Add(_barrier);

			C_Arrow _arrow = f_Box(f_Object("arrow", _loca.transform, new Vector3(8 * _side, 0, 0)), 1, 2, 2).AddComponent<C_Arrow>();
			_arrow.mc_arrows = _arrows;
			_arrow.m_transArrow = f_Object("arrow sign", _arrow.transform, _arrow.transform.position).transform;
			_arrow.m_bg = f_Object("arrow light", _arrow.transform, _arrow.transform.position);
			_arrow.m_meshRendererBG = _arrow.m_bg.AddComponent<MeshRenderer>();
			_arrow.m_meshRendererBG.material = new Material();
			f_Box(f_Object("point", _loca.transform, new Vector3(17 * _side, 0, 0)), 1, 2, 2).AddComponent<C_PointsTrain>().mc_arrow = _arrow;
		}
		return _loca;
	}

	/// <summary>
	/// A car prefab, parked far off: the body faces its local +y, with a front and a back sensor.
	/// </summary>
	GameObject f_Car(Vector3 _position)
	{
		C_Car _car = f_Box(f_Object("car", null, _position, "car"), 1.2f, 1, 2.5f).AddComponent<C_Car>();
		_car.m_forward = _car.transform;
		_car.m_mesh = _car.gameObject.AddComponent<MeshRenderer>();
		f_Box(f_Object("front", _car.transform, _position + new Vector3(0, 2, 0)), 0.8f, 1, 0.8f).AddComponent<C_CarBox>().mc_car = _car;
		f_Box(f_Object("back", _car.transform, _position - new Vector3(0, 2, 0), "carBack"), 0.8f, 1, 0.8f);
		return _car.gameObject;
	}

	static TrainPointStart f_Track(Transform _parent, Vector3 _start, Vector3 _end)
	{
		TrainPointStart _track = new TrainPointStart();
		_track.ml_points.Add(f_Object("start", _parent, _start).transform);
		_track.ml_points.Add(f_Object("end", _parent, _end).transform);
		return _track;
	}

	/// <summary>
	/// Looks straight down from 30 up: a screen point (x, y) lies (x-400)/48 right of it and
	/// (y-240)/48 above it.
	/// </summary>
	static Camera f_Camera(Transform _parent, float _z)
	{
		GameObject _camera = f_Object("camera", _parent, new Vector3(0, 30, _z));
		_camera.transform.localRotation = Quaternion.Euler(90, 0, 0);
		return _camera.AddComponent<Camera>();
	}

	static GameObject f_Object(string _name, Transform _parent, Vector3 _position, string _tag = "Untagged")
	{
		GameObject _object = new GameObject(_name) { tag = _tag };
		_object.transform.parent = _parent;
		_object.transform.position = _position;
		return _object;
	}

	static GameObject f_Box(GameObject _object, float _x, float _y, float _z)
	{
		_object.AddComponent<BoxCollider>().size = new Vector3(_x, _y, _z);
		return _object;
	}

	static AudioSource f_Speaker(GameObject _object, string _clip)
	{
		AudioSource _speaker = _object.AddComponent<AudioSource>();
		if (_clip != null) _speaker.clip = new AudioClip { name = _clip };
		return _speaker;
	}

	/// <summary>
	/// Runs one typed command and returns the screen after it.
	/// </summary>
	public string f_Command(string _line)
	{
		string[] _word = _line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		float[] _n = new float[4];
		for (int i = 1; i < _word.Length && i < 5; i++) float.TryParse(_word[i], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out _n[i - 1]);
		string _command = _word.Length > 0 ? _word[0] : "";
		if (_command == "tap") f_Drag(_n[0], _n[1], _n[0], _n[1]);
		else if (_command == "drag") f_Drag(_n[0], _n[1], _n[2], _n[3]);
		else if (_command == "back") { Input.m_keyDown = KeyCode.Escape; Engine.Frame(); }
		else if (_command == "wait") f_Wait(_n[0]);
		else return "commands: tap X Y | drag X1 Y1 X2 Y2 | back | wait S";
		return f_Screen();
	}

	/// <summary>
	/// Presses at the first point, moves to the second over ten frames and releases there.
	/// </summary>
	void f_Drag(float _x1, float _y1, float _x2, float _y2)
	{
		Input.mousePosition = new Vector3(_x1, _y1, 0);
		Input.m_mouseDown = true;
		Engine.Frame();
		for (int i = 1; i <= 10 && (_x1 != _x2 || _y1 != _y2); i++)
		{
			Input.mousePosition = new Vector3(_x1 + (_x2 - _x1) * i / 10, _y1 + (_y2 - _y1) * i / 10, 0);
			Engine.Frame();
		}
		Input.m_mouseUp = true;
		Engine.Frame();
	}

	public void f_Wait(float _seconds)
	{
		for (int i = 0; i < Math.Round(_seconds / Time.deltaTime) && !Engine.m_quit; i++) Engine.Frame();
	}

	/// <summary>
	/// One line of what the screen shows.
	/// </summary>
	public string f_Screen()
	{
		string _screen = mc_menu.m_isMenu ? "MENU | camera x " + mc_menu.m_camera.transform.position.x.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture) : "LEVEL " + (mc_locations.m_indexLoca + 1);
		if (mc_menu.m_cameraNumber.gameObject.activeSelf)
			_screen += " | cars left " + f_Digits(mc_cars.ml_NumberCar) + " | time left " + f_Digits(mc_cars.ml_Time);
		if (mc_cars.mh_win.activeSelf) _screen += " | WIN";
		if (mc_cars.mh_lose.activeSelf) _screen += " | LOSE";
		_screen += " | barriers";
		if (mc_locations.m_indexLoca > -1)
			foreach (C_Barrier _barrier in mc_locations.f_GetLocaAction().ml_barries) _screen += " " + _barrier.me_barrierStatus;
		_screen += " | icons";
		foreach (C_IconLoca _icon in mc_menu.ml_iconloca) _screen += _icon.mh_lock.activeSelf ? " locked" : " open";
		return _screen + " | sound " + (mc_sound.m_SoundEnable ? "on" : "off");
	}

	static string f_Digits(List<SpriteRenderer> _digits)
	{
		string _shown = "";
		for (int i = _digits.Count - 1; i >= 0; i--) _shown += _digits[i].sprite == null ? "" : _digits[i].sprite.name;
		return _shown == "" ? "-" : _shown;
	}
}
