// Stand-in for the Unity engine's maths (namespace UnityEngine): vectors, rotations in the engine's
// Euler order (z, then x, then y), colours, curves and a random source the host can seed.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float _x, float _y, float _z) { x = _x; y = _y; z = _z; }

		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
		public static Vector3 up { get { return new Vector3(0, 1, 0); } }
		public static Vector3 right { get { return new Vector3(1, 0, 0); } }
		public static Vector3 forward { get { return new Vector3(0, 0, 1); } }
		public static Vector3 back { get { return new Vector3(0, 0, -1); } }
		public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }

		public static Vector3 operator +(Vector3 _a, Vector3 _b) { return new Vector3(_a.x + _b.x, _a.y + _b.y, _a.z + _b.z); }
		public static Vector3 operator -(Vector3 _a, Vector3 _b) { return new Vector3(_a.x - _b.x, _a.y - _b.y, _a.z - _b.z); }
		public static Vector3 operator *(Vector3 _a, float _d) { return new Vector3(_a.x * _d, _a.y * _d, _a.z * _d); }
		public static bool operator ==(Vector3 _a, Vector3 _b) { return _a.x == _b.x && _a.y == _b.y && _a.z == _b.z; }
		public static bool operator !=(Vector3 _a, Vector3 _b) { return !(_a == _b); }
		public override bool Equals(object _o) { return _o is Vector3 _v && this == _v; }
		public override int GetHashCode() { return (x, y, z).GetHashCode(); }
		public override string ToString() { return "(" + x + ", " + y + ", " + z + ")"; }

		public static float Distance(Vector3 _a, Vector3 _b) { return (_a - _b).magnitude; }
		public static Vector3 Lerp(Vector3 _a, Vector3 _b, float _t) { return _a + (_b - _a) * Math.Clamp(_t, 0, 1); }
		public static Vector3 Cross(Vector3 _a, Vector3 _b) { return new Vector3(_a.y * _b.z - _a.z * _b.y, _a.z * _b.x - _a.x * _b.z, _a.x * _b.y - _a.y * _b.x); }

		public static Vector3 MoveTowards(Vector3 _current, Vector3 _target, float _maxDelta)
		{
			Vector3 _delta = _target - _current;
			float _length = _delta.magnitude;
			return _length <= _maxDelta || _length == 0 ? _target : _current + _delta * (_maxDelta / _length);
		}
	}

	public struct Quaternion
	{
		public float x, y, z, w;
		public Quaternion(float _x, float _y, float _z, float _w) { x = _x; y = _y; z = _z; w = _w; }

		public static Quaternion identity { get { return new Quaternion(0, 0, 0, 1); } }

		public static Quaternion Euler(float _x, float _y, float _z)
		{
			return f_Axis(0, 1, 0, _y) * f_Axis(1, 0, 0, _x) * f_Axis(0, 0, 1, _z);
		}

		public static Quaternion Euler(Vector3 _euler) { return Euler(_euler.x, _euler.y, _euler.z); }

		static Quaternion f_Axis(float _x, float _y, float _z, float _degrees)
		{
			double _half = _degrees * Math.PI / 360;
			float _sin = (float)Math.Sin(_half);
			return new Quaternion(_x * _sin, _y * _sin, _z * _sin, (float)Math.Cos(_half));
		}

		public static Quaternion Inverse(Quaternion _q) { return new Quaternion(-_q.x, -_q.y, -_q.z, _q.w); }

		public static Quaternion operator *(Quaternion _a, Quaternion _b)
		{
			return new Quaternion(
				_a.w * _b.x + _a.x * _b.w + _a.y * _b.z - _a.z * _b.y,
				_a.w * _b.y - _a.x * _b.z + _a.y * _b.w + _a.z * _b.x,
				_a.w * _b.z + _a.x * _b.y - _a.y * _b.x + _a.z * _b.w,
				_a.w * _b.w - _a.x * _b.x - _a.y * _b.y - _a.z * _b.z);
		}

		public static Vector3 operator *(Quaternion _q, Vector3 _v)
		{
			Vector3 _axis = new Vector3(_q.x, _q.y, _q.z);
			Vector3 _t = Vector3.Cross(_axis, _v) * 2;
			return _v + _t * _q.w + Vector3.Cross(_axis, _t);
		}

		/// <summary>
		/// Angles in degrees, each within 0..360.
		/// </summary>
		public Vector3 eulerAngles
		{
			get
			{
				double _m12 = 2 * (y * z - w * x);
				double _ex = Math.Asin(Math.Clamp(-_m12, -1, 1)), _ey, _ez = 0;
				if (Math.Abs(_m12) < 0.9999)
				{
					_ey = Math.Atan2(2 * (x * z + w * y), 1 - 2 * (x * x + y * y));
					_ez = Math.Atan2(2 * (x * y + w * z), 1 - 2 * (x * x + z * z));
				}
				else
					_ey = Math.Atan2(-2 * (x * z - w * y), 1 - 2 * (y * y + z * z));
				const double _deg = 180 / Math.PI;
				return f_Wrap(new Vector3((float)(_ex * _deg), (float)(_ey * _deg), (float)(_ez * _deg)));
			}
		}

		internal static Vector3 f_Wrap(Vector3 _v) { return new Vector3(f_Wrap(_v.x), f_Wrap(_v.y), f_Wrap(_v.z)); }
		static float f_Wrap(float _a) { _a %= 360; return _a < 0 ? _a + 360 : _a; }
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color(float _r, float _g, float _b, float _a = 1) { r = _r; g = _g; b = _b; a = _a; }
	}

	public static class Mathf
	{
		public static int Abs(int _value) { return Math.Abs(_value); }
	}

	public static class Random
	{
		static System.Random m_random = new System.Random();

		public static void InitState(int _seed) { m_random = new System.Random(_seed); }
		/// <summary>
		/// The maximum is left out.
		/// </summary>
		public static int Range(int _min, int _max) { return _max > _min ? m_random.Next(_min, _max) : _min; }
		public static float Range(float _min, float _max) { return _min + (float)m_random.NextDouble() * (_max - _min); }
	}

	public struct Keyframe
	{
		public float time, value;
		public Keyframe(float _time, float _value) { time = _time; value = _value; }
	}

	/// <summary>
	/// Straight lines between its keys, held flat before the first and after the last.
	/// </summary>
	public sealed class AnimationCurve
	{
		readonly List<Keyframe> m_keys;
		public AnimationCurve(params Keyframe[] _keys) { m_keys = new List<Keyframe>(_keys); }

		public float Evaluate(float _time)
		{
			if (m_keys.Count == 0) return 0;
			if (_time <= m_keys[0].time) return m_keys[0].value;
			for (int i = 1; i < m_keys.Count; i++)
				if (_time <= m_keys[i].time)
				{
					Keyframe _a = m_keys[i - 1], _b = m_keys[i];
					return _a.value + (_b.value - _a.value) * (_time - _a.time) / (_b.time - _a.time);
				}
			return m_keys[m_keys.Count - 1].value;
		}
	}
}
