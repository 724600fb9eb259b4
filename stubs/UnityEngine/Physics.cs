// Stand-in for the Unity engine's physics (namespace UnityEngine): axis-aligned box colliders
// centred on their transforms, trigger events between them each frame, and raycasts.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider : Component
	{
		internal Vector3 m_min, m_max;
		internal virtual Vector3 f_Size() { return Vector3.zero; }
	}

	public sealed class BoxCollider : Collider
	{
		public Vector3 size = new Vector3(1, 1, 1);
		internal override Vector3 f_Size() { return size; }
	}

	public struct Ray
	{
		public Vector3 origin, direction;
		public Ray(Vector3 _origin, Vector3 _direction) { origin = _origin; direction = _direction; }
	}

	public struct RaycastHit
	{
		public Collider collider;
		public float distance;
	}

	public static class Physics
	{
		internal static readonly HashSet<(Collider, Collider)> m_touching = new HashSet<(Collider, Collider)>();

		/// <summary>
		/// The colliders of active objects, with their world boxes worked out for this moment.
		/// </summary>
		static List<Collider> f_Active()
		{
			List<Collider> _active = new List<Collider>();
			foreach (GameObject _object in Engine.m_objects)
				if (!_object.m_destroyed && _object.activeInHierarchy)
					foreach (Component _component in _object.m_components)
						if (_component is Collider _collider && !_collider.m_destroyed)
						{
							Vector3 _centre = _collider.transform.position, _half = _collider.f_Size() * 0.5f;
							_collider.m_min = _centre - _half;
							_collider.m_max = _centre + _half;
							_active.Add(_collider);
						}
			return _active;
		}

		/// <summary>
		/// Raises OnTriggerEnter once for two colliders that begin to overlap, OnTriggerStay while
		/// they do and OnTriggerExit when they part; a collider never meets its own ancestors.
		/// </summary>
		internal static void f_Step()
		{
			List<Collider> _active = f_Active();
			HashSet<(Collider, Collider)> _now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < _active.Count; i++)
				for (int j = i + 1; j < _active.Count; j++)
				{
					Collider _a = _active[i], _b = _active[j];
					if (_a.m_min.x < _b.m_max.x && _b.m_min.x < _a.m_max.x && _a.m_min.y < _b.m_max.y && _b.m_min.y < _a.m_max.y
						&& _a.m_min.z < _b.m_max.z && _b.m_min.z < _a.m_max.z
						&& !_a.transform.f_IsUnder(_b.transform) && !_b.transform.f_IsUnder(_a.transform))
						_now.Add((_a, _b));
				}
			foreach ((Collider, Collider) _pair in _now)
				f_Raise(_pair, m_touching.Remove(_pair) ? "OnTriggerStay" : "OnTriggerEnter");
			foreach ((Collider, Collider) _pair in m_touching)
				f_Raise(_pair, "OnTriggerExit");
			m_touching.Clear();
			m_touching.UnionWith(_now);
		}

		static void f_Raise((Collider, Collider) _pair, string _message)
		{
			foreach (Component _component in _pair.Item1.gameObject.m_components.ToArray())
				if (_component is MonoBehaviour _behaviour && _behaviour) Engine.f_Send(_behaviour, _message, _pair.Item2);
			foreach (Component _component in _pair.Item2.gameObject.m_components.ToArray())
				if (_component is MonoBehaviour _behaviour && _behaviour) Engine.f_Send(_behaviour, _message, _pair.Item1);
		}

		/// <summary>
		/// The nearest collider of an active object that the ray meets within the distance.
		/// </summary>
		public static bool Raycast(Ray _ray, out RaycastHit _hit, float _maxDistance)
		{
			_hit = new RaycastHit { distance = _maxDistance };
			foreach (Collider _collider in f_Active())
			{
				float _near = 0, _far = _hit.distance;
				for (int _axis = 0; _axis < 3 && _near <= _far; _axis++)
				{
					float _origin = f_Axis(_ray.origin, _axis), _direction = f_Axis(_ray.direction, _axis);
					float _min = f_Axis(_collider.m_min, _axis), _max = f_Axis(_collider.m_max, _axis);
					if (Math.Abs(_direction) < 1e-6f)
					{
						if (_origin < _min || _origin > _max) _near = float.MaxValue;
						continue;
					}
					float _t1 = (_min - _origin) / _direction, _t2 = (_max - _origin) / _direction;
					_near = Math.Max(_near, Math.Min(_t1, _t2));
					_far = Math.Min(_far, Math.Max(_t1, _t2));
				}
				if (_near <= _far && (_hit.collider == null || _near < _hit.distance))
					_hit = new RaycastHit { collider = _collider, distance = _near };
			}
			return _hit.collider != null;
		}

		static float f_Axis(Vector3 _v, int _axis) { return _axis == 0 ? _v.x : _axis == 1 ? _v.y : _v.z; }
	}
}
