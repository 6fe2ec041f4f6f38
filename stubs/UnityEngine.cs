// Stand-in for the Unity engine: the members of UnityEngine that the game's scripts call, and the player loop that the
// engine runs (Engine). What a renderer would show is printed as a line.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public class Object
{
	internal bool destroyed;
	public virtual string name { get; set; }

	static bool Gone(Object o) => o is null || o.destroyed;
	public static bool operator ==(Object a, Object b) => Gone(a) ? Gone(b) : ReferenceEquals(a, b);
	public static bool operator !=(Object a, Object b) => !(a == b);

	public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
	{
		GameObject copy = Instantiate(original, null);
		(copy.transform.position, copy.transform.rotation) = (position, rotation);
		return copy;
	}

	public static GameObject Instantiate(GameObject original, Transform parent)
	{
		var map = new Dictionary<Object, Object>();
		GameObject copy = original.Copy(map);
		foreach (Component c in map.Values.OfType<Component>())
			for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(Engine.Members | BindingFlags.DeclaredOnly))
					if (f.GetValue(c) is Object o && map.TryGetValue(o, out Object mine)) f.SetValue(c, mine);
		copy.name = original.name + "(Clone)";
		copy.transform.SetParent(parent);
		return copy;
	}

	public static void Destroy(Object obj, float t = 0f) => Engine.destroying.Add((obj, Engine.time + t));

	public static void DontDestroyOnLoad(Object target) => ((target as GameObject) ?? ((Component)target).gameObject).kept = true;
}

public class GameObject : Object
{
	internal readonly List<Component> comps = new();
	internal bool kept;
	bool active = true;
	public string tag = "Untagged";
	public int layer;
	public Transform transform;

	public GameObject(string name)
	{
		this.name = name;
		transform = AddComponent<Transform>();
		Engine.roots.Add(this);
	}

	public bool activeSelf => active;
	public bool activeInHierarchy => active && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

	public T AddComponent<T>() where T : Component, new()
	{
		// Unity calls Awake and OnEnable during AddComponent on an active object; this stub waits
		// until the next Engine.Frame to call them.
		var c = new T { gameObject = this };
		comps.Add(c);
		return c;
	}

	public T GetComponent<T>() => comps.OfType<T>().FirstOrDefault();

	public void SetActive(bool value)
	{
		bool was = activeInHierarchy;
		active = value;
		if (was == activeInHierarchy) return;
		foreach (MonoBehaviour m in Engine.Live(this).SelectMany(g => g.comps.OfType<MonoBehaviour>()))
			if (value) Engine.Enable(m);
			else if (m.awoke && m.enabled) Engine.Call(m, "OnDisable");
	}

	internal GameObject Copy(Dictionary<Object, Object> map)
	{
		var copy = new GameObject(name) { tag = tag, layer = layer, active = active };
		map[this] = copy;
		copy.comps.Clear();
		foreach (Component c in comps) copy.comps.Add((Component)(map[c] = c.Clone(copy)));
		copy.transform = (Transform)map[transform];
		copy.transform.parent = null;
		copy.transform.children = new();
		foreach (Transform child in transform) child.gameObject.Copy(map).transform.SetParent(copy.transform);
		return copy;
	}
}

public class Component : Object
{
	public GameObject gameObject;
	public Transform transform => gameObject.transform;
	public override string name { get => gameObject.name; set => gameObject.name = value; }
	public string tag => gameObject.tag;
	public T GetComponent<T>() => gameObject.GetComponent<T>();

	internal Component Clone(GameObject owner)
	{
		var c = (Component)MemberwiseClone();
		c.gameObject = owner;
		if (c is MonoBehaviour m) m.awoke = m.started = false;
		return c;
	}
}

public class Behaviour : Component
{
	/// <summary>
	/// A plain field here, so changing it calls neither OnEnable nor OnDisable, unlike Unity.
	/// </summary>
	public bool enabled = true;
}

public class MonoBehaviour : Behaviour
{
	internal bool awoke, started;

	public void StartCoroutine(IEnumerator routine) => Engine.Step(new Engine.Routine { owner = this, body = routine });

	public void InvokeRepeating(string methodName, float time, float repeatRate) =>
		Engine.Step(new Engine.Routine { owner = this, body = Repeat(methodName, time, repeatRate), invoke = methodName });

	IEnumerator Repeat(string methodName, float time, float repeatRate)
	{
		if (time > 0f) yield return new WaitForSeconds(time);
		while (true)
		{
			Engine.Call(this, methodName);
			yield return new WaitForSeconds(repeatRate);
		}
	}

	public void CancelInvoke(string methodName) => Engine.routines.RemoveAll(r => r.owner == this && r.invoke == methodName);
}

public class Transform : Component, IEnumerable
{
	internal Transform parent;
	internal List<Transform> children = new();
	/// <summary>
	/// Kept per transform and never follows the parent, whereas in Unity moving a parent moves its
	/// children.
	/// </summary>
	public Vector3 position;
	public Quaternion rotation = Quaternion.LookRotation(new Vector3(0f, 0f, 1f));
	public Vector3 localScale = new Vector3(1f, 1f, 1f);
	/// <summary>
	/// Gives the vector passed to LookRotation as it was, without scaling it to unit length as
	/// Unity does.
	/// </summary>
	public Vector3 forward => rotation.forward;

	public void SetParent(Transform p)
	{
		if (parent is null) Engine.roots.Remove(gameObject);
		else parent.children.Remove(this);
		parent = p;
		if (p is null) Engine.roots.Add(gameObject);
		else p.children.Add(this);
	}

	public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
}

/// <summary>
/// Added here as a second component beside the object's Transform, while in Unity a RectTransform
/// takes the Transform's place.
/// </summary>
public class RectTransform : Transform { }

public class Camera : Component
{
	public float fieldOfView = 60f;
}

public class Collider : Component
{
	public bool enabled = true;
	public float radius = 0.5f; // every collider is a sphere here
}

public class ParticleSystem : Component
{
	public void Play() => Console.WriteLine(name + " plays");
}

public class Animator : Component
{
	public void SetBool(string name, bool value) => Console.WriteLine(gameObject.name + ": " + name + " = " + value);
	public void SetTrigger(string name) => Console.WriteLine(gameObject.name + ": " + name);
}

public struct RaycastHit
{
	public Collider collider;
	public Vector3 point, normal;
}

public static class Physics
{
	// the nearest enabled sphere along the ray that doesn't hold its origin
	public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
	{
		hitInfo = default;
		Vector3 d = direction * (1f / MathF.Sqrt(Vector3.Dot(direction, direction)));
		foreach (Collider c in Engine.Live().SelectMany(g => g.comps.OfType<Collider>()))
		{
			Vector3 toCentre = c.transform.position - origin;
			float along = Vector3.Dot(toCentre, d), r2 = c.radius * c.radius, off = Vector3.Dot(toCentre, toCentre) - along * along;
			float distance = along - MathF.Sqrt(r2 - off);
			if (!c.enabled || (layerMask & 1 << c.gameObject.layer) == 0 || along * along + off <= r2 || along < 0f || off > r2 || distance > maxDistance) continue;
			maxDistance = distance;
			Vector3 point = origin + d * distance;
			hitInfo = new RaycastHit { collider = c, point = point, normal = (point - c.transform.position) * (1f / c.radius) };
		}
		return hitInfo.collider is not null;
	}
}

public struct LayerMask
{
	int value;
	public static implicit operator int(LayerMask mask) => mask.value;
	public static implicit operator LayerMask(int value) => new LayerMask { value = value };
	public static int NameToLayer(string layerName) => layerName == "Weapon" ? 8 : -1; // this project's one named layer
}

public struct Vector3
{
	public float x, y, z;
	public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
	public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
	public static Vector3 operator -(Vector3 a, Vector3 b) => new(a.x - b.x, a.y - b.y, a.z - b.z);
	public static Vector3 operator *(Vector3 a, float f) => new(a.x * f, a.y * f, a.z * f);
	public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
}

public struct Quaternion
{
	internal Vector3 forward;
	public static Quaternion LookRotation(Vector3 forward) => new Quaternion { forward = forward };
}

public static class Mathf
{
	public static int Clamp(int value, int min, int max) => Math.Clamp(value, min, max);
	public static float Clamp(float value, float min, float max) => Math.Clamp(value, min, max);
}

public static class Time
{
	/// <summary>
	/// Fixed at 0.1 s a frame, unlike Unity, which measures each frame.
	/// </summary>
	public static float deltaTime = 0.1f;
}

public static class Debug
{
	public static void Log(object message) => Console.WriteLine(message);
	public static void LogError(object message) => Console.WriteLine(message);
}

public enum KeyCode { R, M, Escape, Tab }

public static class Input
{
	internal static HashSet<string> held = new(), before = new();
	public static bool GetButton(string buttonName) => held.Contains(buttonName);
	public static bool GetButtonDown(string buttonName) => held.Contains(buttonName) && !before.Contains(buttonName);
	public static bool GetButtonUp(string buttonName) => !held.Contains(buttonName) && before.Contains(buttonName);
	public static bool GetKeyDown(KeyCode key) => GetButtonDown(key.ToString());
	public static bool GetKeyUp(KeyCode key) => GetButtonUp(key.ToString());
}

public class WaitForSeconds
{
	internal readonly float seconds;
	public WaitForSeconds(float seconds) => this.seconds = seconds;
}

public class SerializeField : Attribute { }
public class HideInInspector : Attribute { }
/// <summary>
/// Does nothing here, while Unity also adds the named component when the marked one is added.
/// </summary>
public class RequireComponent : Attribute { public RequireComponent(Type requiredComponent) { } }

// The player loop, one frame of Time.deltaTime at a time, and the scene that it runs.
public static class Engine
{
	internal class Routine { public MonoBehaviour owner; public IEnumerator body; public string invoke; public float until; public int frame; }

	internal const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
	internal static readonly List<GameObject> roots = new();
	internal static readonly List<Routine> routines = new();
	internal static readonly List<(Object obj, float when)> destroying = new();
	static Action<string> build;
	internal static string loading;
	static int frame;
	internal static float time => frame * Time.deltaTime;
	static bool Due(float when) => when <= time + 1e-4f; // frames add up in float
	public static string scene { get; private set; }
	public static GameObject localPlayer; // the one player object that this host runs as local

	// Drops everything, then loads the first scene through the host's builder.
	public static void Start(Action<string> builder, string firstScene)
	{
		roots.ForEach(g => g.kept = false);
		build = builder;
		Load(firstScene);
	}

	public static void Frame(IEnumerable<string> held)
	{
		Input.before = Input.held;
		Input.held = new HashSet<string>(held);
		frame++;
		var live = Live().SelectMany(g => g.comps.OfType<MonoBehaviour>()).ToList();
		foreach (MonoBehaviour m in live.Where(m => !m.awoke)) Enable(m);
		foreach (MonoBehaviour m in live.Where(m => m.enabled && !m.started && !m.destroyed))
		{
			m.started = true;
			Call(m, "Start");
		}
		foreach (MonoBehaviour m in live.Where(m => m.enabled && m.started && !m.destroyed)) Call(m, "Update");
		routines.RemoveAll(r => r.owner.destroyed);
		foreach (Routine r in routines.Where(r => r.frame < frame && Due(r.until)).ToList())
			if (routines.Contains(r)) Step(r);
		foreach (var d in destroying.Where(d => Due(d.when)).ToList())
		{
			destroying.Remove(d);
			Kill(d.obj);
		}
		if (loading != null) Load(loading);
	}

	internal static void Load(string name)
	{
		foreach (GameObject g in roots.Where(g => !g.kept).ToList()) Kill(g);
		scene = name;
		loading = null;
		build(name);
	}

	internal static IEnumerable<GameObject> Live() => roots.ToList().Where(g => g.activeSelf).SelectMany(Live);

	internal static IEnumerable<GameObject> Live(GameObject g) =>
		g.transform.children.Where(c => c.gameObject.activeSelf).SelectMany(c => Live(c.gameObject)).Prepend(g);

	internal static void Enable(MonoBehaviour m)
	{
		if (!m.awoke)
		{
			m.awoke = true;
			Call(m, "Awake");
		}
		if (m.enabled && !m.destroyed) Call(m, "OnEnable");
	}

	internal static void Call(MonoBehaviour m, string method) =>
		m.GetType().GetMethod(method, Members)?.Invoke(m, null);

	internal static void Step(Routine r)
	{
		if (!routines.Contains(r)) routines.Add(r);
		r.frame = frame;
		if (!r.body.MoveNext()) routines.Remove(r);
		else r.until = time + (r.body.Current is WaitForSeconds w ? w.seconds : 0f);
	}

	static void Kill(Object obj)
	{
		if (obj is Component c)
		{
			c.destroyed = true;
			c.gameObject.comps.Remove(c);
			return;
		}
		var g = (GameObject)obj;
		g.transform.SetParent(null);
		roots.Remove(g);
		foreach (Transform child in g.transform) Kill(child.gameObject);
		foreach (Component part in g.comps) part.destroyed = true;
		g.destroyed = true;
	}
}
