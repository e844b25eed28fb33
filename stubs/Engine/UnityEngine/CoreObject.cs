// Stand-in for the Unity engine's object model: Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform and RectTransform, with Unity's null for destroyed objects and the
// placeholders that stand for scene and prefab content (see DESIGN.md).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		static int s_nextId;
		readonly int m_id = ++s_nextId;
		internal bool m_destroyed;
		string m_name = "";

		public virtual string name { get { return m_name; } set { m_name = value; } }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }
		public override bool Equals(object o) { return o is Object other ? this == other : (o == null && !this); }
		public override int GetHashCode() { return m_id; }

		public static bool operator ==(Object a, Object b)
		{
			bool an = a is null || a.m_destroyed, bn = b is null || b.m_destroyed;
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !(o is null) && !o.m_destroyed; }

		public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original, null, null, null); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Clone(original, null, position, rotation); }
		public static Object Instantiate(Object original) { return Clone(original, null, null, null); }

		static Object Clone(Object original, Transform parent, Vector3? position, Quaternion? rotation)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
			// Anything that is neither a GameObject nor a Component comes back as the same object
			// rather than as a copy, unlike Unity, which clones objects such as a
			// ScriptableObject.
			if (srcGo == null) return original;
			var map = new Dictionary<object, object>();
			GameObject copy = GameObject.CloneHierarchy(srcGo, map);
			copy.name = srcGo.name + "(Clone)";
			foreach (var pair in map.ToList()) {
				if (pair.Key is Component c && !(c is Transform)) GameObject.CopyFields(c, (Component)pair.Value, map);
			}
			if (parent != null) copy.transform.SetParent(parent, false);
			if (position.HasValue) copy.transform.position = position.Value;
			if (rotation.HasValue) copy.transform.rotation = rotation.Value;
			copy.Enter();
			return original is GameObject ? copy : (Object)map[original];
		}

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t)
		{
			if (obj == null) return;
			EngineHost.QueueDestroy(obj, t);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go != null) go.transform.root.gameObject.m_dontDestroy = true;
		}

		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
		public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }
		public static Object[] FindObjectsOfType(Type type) { return Find(type, false); }

		internal static Object[] Find(Type type, bool includeInactive)
		{
			var found = new List<Object>();
			foreach (GameObject go in GameObject.s_all.ToList()) {
				if (go.m_destroyed || (go.m_isAsset && !includeInactive) || (!includeInactive && !go.activeInHierarchy)) continue;
				if (type.IsInstanceOfType(go)) found.Add(go);
				foreach (Component c in go.m_components) if (type.IsInstanceOfType(c)) found.Add(c);
			}
			Array arr = Array.CreateInstance(type, found.Count);
			for (int i = 0; i < found.Count; i++) arr.SetValue(found[i], i);
			return (Object[])arr;
		}
	}

	public sealed class GameObject : Object
	{
		internal static readonly List<GameObject> s_all = new List<GameObject>();
		internal readonly List<Component> m_components = new List<Component>();
		internal bool m_activeSelf = true;
		internal bool m_dontDestroy;
		internal bool m_isAsset;
		internal bool m_entered;
		internal bool isPlaceholder;
		Transform m_transform;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, true) { }
		internal GameObject(string name, bool enter)
		{
			this.name = name;
			m_transform = new Transform();
			m_transform.m_gameObject = this;
			m_components.Add(m_transform);
			s_all.Add(this);
			m_entered = enter;
		}

		internal static GameObject Placeholder(string name, Transform parent)
		{
			var go = new GameObject(name) { isPlaceholder = true };
			if (parent != null) {
				go.m_isAsset = parent.gameObject.m_isAsset;
				go.transform.SetParent(parent, false);
			}
			return go;
		}

		public Transform transform { get { return m_transform; } }
		public GameObject gameObject { get { return this; } }
		public string tag { get; set; } = "Untagged";
		public int layer { get; set; }
		public bool activeSelf { get { return m_activeSelf; } }
		public bool activeInHierarchy {
			get { return m_activeSelf && !m_isAsset && (m_transform.parent == null || m_transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			if (m_activeSelf == value) return;
			bool was = activeInHierarchy;
			m_activeSelf = value;
			bool now = activeInHierarchy;
			if (was && !now) Walk(go => { foreach (var b in go.Behaviours()) b.Deactivated(); }, true);
			if (!was && now) Enter();
		}

		// Runs Awake and OnEnable for the behaviours of the active part of this hierarchy.
		internal void Enter()
		{
			if (!activeInHierarchy) return;
			var list = new List<GameObject>();
			Walk(go => list.Add(go), true);
			foreach (var go in list) { go.m_entered = true; foreach (var b in go.Behaviours().ToList()) b.Activated(); }
		}

		internal void Walk(Action<GameObject> action, bool activeOnly)
		{
			if (activeOnly && !m_activeSelf) return;
			action(this);
			foreach (Transform child in m_transform.m_children.ToList()) child.gameObject.Walk(action, activeOnly);
		}

		internal IEnumerable<MonoBehaviour> Behaviours() { return m_components.OfType<MonoBehaviour>(); }

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			if (typeof(Transform).IsAssignableFrom(type)) {
				if (type.IsInstanceOfType(m_transform)) return m_transform;
				var t = (Transform)Activator.CreateInstance(type, true);
				t.m_gameObject = this;
				m_transform.MoveTo(t);
				m_components[m_components.IndexOf(m_transform)] = t;
				m_transform = t;
				return t;
			}
			var c = (Component)Activator.CreateInstance(type, true);
			c.m_gameObject = this;
			c.name = name;
			m_components.Add(c);
			if (c is MonoBehaviour b && m_entered && activeInHierarchy) b.Activated();
			return c;
		}

		internal Component GetComponentStrict(Type type)
		{
			foreach (Component c in m_components) if (!c.m_destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}

		// On a placeholder, a component that is asked for and missing is created blank.
		Component OnDemand(Type type)
		{
			// A placeholder object creates and attaches any missing concrete component it is asked
			// for, so GetComponent on it never comes back null for such a type, unlike Unity,
			// where a missing component gives null.
			if (!isPlaceholder || type.IsAbstract || type.IsInterface || !typeof(Component).IsAssignableFrom(type)) return null;
			return AddComponent(type);
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type type) { return GetComponentStrict(type) ?? OnDemand(type); }
		public T[] GetComponents<T>() { return m_components.Where(c => !c.m_destroyed).OfType<T>().ToArray(); }

		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
		public T GetComponentInChildren<T>(bool includeInactive) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }
		public Component GetComponentInChildren(Type type, bool includeInactive)
		{
			Component found = null;
			Walk(go => { if (found == null && (includeInactive || go.activeInHierarchy)) found = go.GetComponentStrict(type); }, !includeInactive);
			return found ?? OnDemand(type);
		}
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			var list = new List<T>();
			Walk(go => list.AddRange(go.GetComponents<T>()), !includeInactive);
			return list.ToArray();
		}

		internal static IEnumerable<GameObject> Roots()
		{
			return s_all.Where(g => !g.m_destroyed && !g.m_isAsset && g.transform.parent == null).ToList();
		}

		public static GameObject Find(string name)
		{
			if (name == null) return null;
			string[] parts = name.TrimStart('/').Split('/');
			if (parts.Length == 1) {
				foreach (GameObject go in s_all.ToList())
					if (!go.m_destroyed && go.activeInHierarchy && go.name == name) return go;
			}
			else {
				foreach (GameObject root in Roots()) {
					if (root.name != parts[0] || !root.activeInHierarchy) continue;
					Transform t = root.transform.FindStrict(string.Join("/", parts.Skip(1)));
					if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
				}
			}
			// A name or path that matches no active object gives a new placeholder in this stub,
			// unlike Unity, where GameObject.Find returns null; for a path, the placeholder root
			// is named after the first part and the child named after the remaining parts is
			// created under it.
			GameObject ph = Placeholder(parts[0], null);
			ph.m_entered = true;
			return parts.Length == 1 ? ph : ph.transform.Find(string.Join("/", parts.Skip(1))).gameObject;
		}
		public static GameObject FindWithTag(string tag)
		{
			foreach (GameObject go in s_all.ToList())
				if (!go.m_destroyed && go.activeInHierarchy && go.tag == tag) return go;
			// A tag that no active object carries gives a new placeholder named and tagged after
			// it, unlike Unity, which returns null (and reports an error for an undefined tag).
			GameObject ph = Placeholder(tag, null);
			ph.tag = tag;
			return ph;
		}
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return s_all.Where(go => !go.m_destroyed && go.activeInHierarchy && go.tag == tag).ToArray();
		}

		internal static GameObject CloneHierarchy(GameObject src, Dictionary<object, object> map)
		{
			var go = new GameObject(src.name, false) {
				m_activeSelf = src.m_activeSelf, tag = src.tag, layer = src.layer, isPlaceholder = src.isPlaceholder
			};
			map[src] = go;
			foreach (Component c in src.m_components) {
				if (c.m_destroyed) continue;
				if (c is Transform t) {
					Transform nt = (Transform)go.AddComponent(t.GetType());
					nt.m_localPosition = t.m_localPosition; nt.m_localRotation = t.m_localRotation; nt.m_localScale = t.m_localScale;
					map[t] = nt;
					continue;
				}
				var nc = (Component)Activator.CreateInstance(c.GetType(), true);
				nc.m_gameObject = go;
				nc.name = src.name;
				go.m_components.Add(nc);
				map[c] = nc;
			}
			foreach (Transform child in src.transform.m_children) {
				GameObject cc = CloneHierarchy(child.gameObject, map);
				cc.transform.SetParent(go.transform, false);
			}
			return go;
		}

		static readonly HashSet<Type> s_engineBases = new HashSet<Type> { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform) };

		internal static void CopyFields(Component src, Component dst, Dictionary<object, object> map)
		{
			for (Type t = src.GetType(); t != null && !s_engineBases.Contains(t); t = t.BaseType) {
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (f.IsInitOnly && f.FieldType.IsValueType) { f.SetValue(dst, f.GetValue(src)); continue; }
					f.SetValue(dst, CopyValue(f.GetValue(src), map));
				}
			}
		}

		static object CopyValue(object v, Dictionary<object, object> map)
		{
			if (v == null) return null;
			if (v is Object o) return map.TryGetValue(o, out object m) ? m : v;
			if (v is Delegate || v is string) return v;
			if (v is Array a && !a.GetType().GetElementType().IsValueType) {
				Array na = (Array)a.Clone();
				for (int i = 0; i < na.Length; i++) na.SetValue(CopyValue(na.GetValue(i), map), i);
				return na;
			}
			if (v is Array va) return va.Clone();
			Type vt = v.GetType();
			if (vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>)) {
				var nl = (IList)Activator.CreateInstance(vt);
				foreach (object e in (IList)v) nl.Add(CopyValue(e, map));
				return nl;
			}
			// Runtime listeners of a UnityEvent are not serialized, so a clone gets a fresh event.
			for (Type b = vt; b != null; b = b.BaseType)
				if (b.Name == "UnityEventBase" && vt.GetConstructor(Type.EmptyTypes) != null) return Activator.CreateInstance(vt);
			return v;
		}
	}

	public class Component : Object
	{
		internal GameObject m_gameObject;
		public GameObject gameObject { get { return m_gameObject; } }
		public Transform transform { get { return m_gameObject.transform; } }
		public override string name { get { return m_gameObject != null ? m_gameObject.name : base.name; } set { if (m_gameObject != null) m_gameObject.name = value; else base.name = value; } }
		public bool CompareTag(string t) { return m_gameObject.tag == t; }
		public T GetComponent<T>() { return m_gameObject.GetComponent<T>(); }
		public T[] GetComponents<T>() { return m_gameObject.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return m_gameObject.GetComponentInChildren<T>(); }
	}

	public class Behaviour : Component
	{
		internal bool m_enabled = true;
		public bool enabled {
			get { return m_enabled; }
			set {
				if (m_enabled == value) return;
				m_enabled = value;
				if (this is MonoBehaviour b && gameObject.activeInHierarchy && b.m_awoken) {
					if (value) b.CallMethod("OnEnable"); else b.CallMethod("OnDisable");
				}
			}
		}
		public bool isActiveAndEnabled { get { return m_enabled && gameObject != null && gameObject.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool m_awoken, m_started;
		internal readonly List<Coroutine> m_coroutines = new List<Coroutine>();

		static readonly Dictionary<(Type, string), MethodInfo> s_methods = new Dictionary<(Type, string), MethodInfo>();

		internal static MethodInfo FindMethod(Type type, string name)
		{
			if (s_methods.TryGetValue((type, name), out MethodInfo m)) return m;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && m == null; t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == name && !x.IsGenericMethod);
			return s_methods[(type, name)] = m;
		}

		internal void CallMethod(string name, params object[] args)
		{
			MethodInfo m = FindMethod(GetType(), name);
			if (m == null || m_destroyed) return;
			ParameterInfo[] ps = m.GetParameters();
			object[] call = ps.Length == 0 ? null : ps.Select((p, i) => i < args.Length ? args[i] : (p.HasDefaultValue ? p.DefaultValue : null)).ToArray();
			try {
				object r = m.Invoke(this, call);
				if (r is IEnumerator e) StartCoroutine(e);
			}
			catch (TargetInvocationException ex) {
				Debug.LogException(ex.InnerException);
			}
		}

		internal void Activated()
		{
			if (m_destroyed) return;
			if (!m_awoken) { m_awoken = true; CallMethod("Awake"); }
			if (m_enabled && gameObject.activeInHierarchy) CallMethod("OnEnable");
		}

		internal void Deactivated()
		{
			foreach (var c in m_coroutines.ToList()) c.m_stopped = true;
			m_coroutines.Clear();
			if (m_awoken && m_enabled) CallMethod("OnDisable");
		}

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null) throw new ArgumentNullException(nameof(routine));
			var c = new Coroutine(this, routine);
			if (!gameObject.activeInHierarchy) {
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				c.m_stopped = true;
				return c;
			}
			m_coroutines.Add(c);
			c.Step();
			return c;
		}
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo m = FindMethod(GetType(), methodName);
			var e = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value });
			return StartCoroutine(e);
		}
		public void StopCoroutine(Coroutine routine) { if (routine != null) { routine.m_stopped = true; m_coroutines.Remove(routine); } }

		public static void print(object message) { Debug.Log(message); }
	}

	public class Transform : Component, IEnumerable
	{
		internal Transform m_parent;
		internal readonly List<Transform> m_children = new List<Transform>();
		internal Vector3 m_localPosition = Vector3.zero;
		internal Quaternion m_localRotation = Quaternion.identity;
		internal Vector3 m_localScale = Vector3.one;

		internal void MoveTo(Transform t)
		{
			t.m_localPosition = m_localPosition; t.m_localRotation = m_localRotation; t.m_localScale = m_localScale;
			t.m_parent = m_parent;
			if (m_parent != null) m_parent.m_children[m_parent.m_children.IndexOf(this)] = t;
			foreach (Transform c in m_children) { c.m_parent = t; t.m_children.Add(c); }
			m_children.Clear();
		}

		public Transform parent { get { return m_parent; } set { SetParent(value, true); } }
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (p == m_parent) return;
			Vector3 wp = position; Quaternion wr = rotation;
			bool wasActive = gameObject.activeInHierarchy;
			m_parent?.m_children.Remove(this);
			m_parent = p;
			if (p != null) {
				p.m_children.Add(this);
				if (!gameObject.m_isAsset || p.gameObject.m_isAsset) gameObject.m_isAsset = p.gameObject.m_isAsset;
			}
			if (worldPositionStays) { position = wp; rotation = wr; }
			bool nowActive = gameObject.activeInHierarchy;
			if (wasActive && !nowActive) gameObject.Walk(go => { foreach (var b in go.Behaviours()) b.Deactivated(); }, true);
			else if (!wasActive && nowActive && gameObject.m_entered) gameObject.Enter();
		}

		public Transform root { get { Transform t = this; while (t.m_parent != null) t = t.m_parent; return t; } }
		public int childCount { get { return m_children.Count; } }

		public Transform GetChild(int index)
		{
			if (m_destroyed) throw new UnityException("The object of type 'Transform' has been destroyed but you are still trying to access it.");
			// On a placeholder, children named "Child0", "Child1" and so on are created up to the
			// index asked for, so GetChild(2) on an empty placeholder yields three new children,
			// unlike Unity, which throws for an out-of-range index; a negative index still throws
			// here.
			if (gameObject.isPlaceholder) {
				while (m_children.Count <= index) GameObject.Placeholder("Child" + m_children.Count, this).m_entered = gameObject.m_entered;
			}
			if (index < 0 || index >= m_children.Count) throw new UnityException("Transform child out of bounds");
			return m_children[index];
		}

		internal Transform FindStrict(string path)
		{
			Transform t = this;
			foreach (string part in path.Split('/')) {
				if (part.Length == 0) continue;
				t = t.m_children.FirstOrDefault(c => c.name == part);
				if (t == null) return null;
			}
			return t;
		}

		public Transform Find(string path)
		{
			Transform t = this;
			foreach (string part in path.Split('/')) {
				if (part.Length == 0) continue;
				Transform next = t.m_children.FirstOrDefault(c => c.name == part);
				// Under a placeholder, each missing path part is created as a new child, so Find
				// never returns null there, unlike Unity, which returns null when no child
				// matches.
				if (next == null && t.gameObject.isPlaceholder) {
					GameObject ph = GameObject.Placeholder(part, t);
					ph.m_entered = t.gameObject.m_entered;
					next = ph.transform;
				}
				if (next == null) return null;
				t = next;
			}
			return t;
		}

		public Vector3 localPosition { get { return m_localPosition; } set { m_localPosition = value; } }
		public Vector3 localScale { get { return m_localScale; } set { m_localScale = value; } }

		public Vector3 lossyScale { get { return m_parent == null ? m_localScale : Vector3.Scale(m_parent.lossyScale, m_localScale); } }
		public Quaternion rotation {
			get { return m_parent == null ? m_localRotation : m_parent.rotation * m_localRotation; }
			set { m_localRotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
		}
		public Vector3 position {
			get { return m_parent == null ? m_localPosition : m_parent.TransformPoint(m_localPosition); }
			set { m_localPosition = m_parent == null ? value : m_parent.InverseTransformPoint(value); }
		}

		public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 s = lossyScale, l = Quaternion.Inverse(rotation) * (p - position);
			return new Vector3(s.x == 0 ? 0 : l.x / s.x, s.y == 0 ? 0 : l.y / s.y, s.z == 0 ? 0 : l.z / s.z);
		}
		public Vector3 TransformDirection(Vector3 d) { return rotation * d; }
		public Vector3 up { get { return rotation * Vector3.up; } }

		public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z), Space.Self); }
		public void Translate(Vector3 translation, Space relativeTo)
		{
			position += relativeTo == Space.World ? translation : TransformDirection(translation);
		}
		public void Rotate(Vector3 axis, float angle) { m_localRotation = m_localRotation * Quaternion.AngleAxis(angle, axis); }
		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}

		public IEnumerator GetEnumerator() { return m_children.ToList().GetEnumerator(); }
	}

	public enum Space { World, Self }

	/// <summary>
	/// This stub has no anchors: anchoredPosition is just the local x and y, and rect takes its
	/// size straight from sizeDelta, as in Unity only when the anchors meet at a single point, not
	/// when they are stretched over the parent.
	/// </summary>
	public sealed class RectTransform : Transform
	{
		public Vector2 pivot = new Vector2(0.5f, 0.5f);
		public Vector2 sizeDelta = new Vector2(100, 100);
		public Vector2 anchoredPosition {
			get { return new Vector2(localPosition.x, localPosition.y); }
			set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
		}
		public Vector2 offsetMin {
			get { return anchoredPosition - Vector2.Scale(sizeDelta, pivot); }
			set { Vector2 d = value - offsetMin; sizeDelta -= d; anchoredPosition += Vector2.Scale(d, Vector2.one - pivot); }
		}
		public Vector2 offsetMax {
			get { return anchoredPosition + Vector2.Scale(sizeDelta, Vector2.one - pivot); }
			set { Vector2 d = value - offsetMax; sizeDelta += d; anchoredPosition += Vector2.Scale(d, pivot); }
		}
		public Rect rect { get { return new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y); } }
	}

	public class UnityException : Exception
	{
		public UnityException(string message) : base(message) { }
	}
}
