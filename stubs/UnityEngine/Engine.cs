// Stand-in for the Unity engine's player loop, written for this project: it keeps the objects, loads
// scenes through builders that the host registers, runs frames (input, Update, Invoke, coroutines,
// FixedUpdate with 2D triggers, destroys) and delivers messages. The host-side entry (RegisterScene,
// Prefab, Child, Run, Touch, Key, Click, prefs file, Reset) is used by the player and the tests only.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object waiting;
		internal float resumeAt;
		internal int stepFrame;
		internal bool stopped, done;
	}

	public static class Engine
	{
		sealed class Invocation
		{
			internal MonoBehaviour owner;
			internal string method;
			internal float due;
		}

		const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Assembly stubs = typeof(Engine).Assembly;

		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly List<Collider2D> colliders = new List<Collider2D>();
		static readonly List<Invocation> invokes = new List<Invocation>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
		static readonly List<Action> later = new List<Action>();
		static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		static HashSet<long> touching = new HashSet<long>();
		static bool building, inFrame;
		static string pendingScene;
		static GameObject pendingClick;
		static float fixedTime;
		static int frame;
		internal static bool quitting;

		// What the scripts threw; Unity logs these and goes on.
		public static readonly List<Exception> exceptions = new List<Exception>();

		public static string scene { get; private set; }

		public static bool hasQuit { get { return quitting; } }

		// ---- host side ----

		public static void RegisterScene(string name, Action build) { builders[name] = build; }

		public static void RegisterResource(string name, Object asset) { Resources.registered[name] = asset; }

		// A prefab template: not a scene object, no Awake or Update; Instantiate clones it.
		public static GameObject Prefab(string name)
		{
			GameObject go = new GameObject(name);
			go.template = true;
			return go;
		}

		// A child object at the parent's origin.
		public static GameObject Child(GameObject parent, string name)
		{
			GameObject go = new GameObject(name);
			go.transform.Attach(parent.transform);
			return go;
		}

		public static void LoadScene(string name) { SceneManagement.SceneManager.LoadScene(name); }

		public static void Run(float seconds)
		{
			int frames = (int)Math.Round(seconds / Time.realDelta);
			for (int i = 0; i < frames && !quitting; i++) Frame();
		}

		public static void Touch(float x, float y)
		{
			Input.pointer = new Vector3(x, y, 0f);
			Input.held = true;
			Frame();
			Input.held = false;
			Input.released = true;
			Frame();
		}

		public static void Key(KeyCode key)
		{
			Input.keysDown.Add(key);
			Frame();
		}

		// A tap reaches a button only while it is active and its BoxCollider is enabled.
		public static bool Click(string name)
		{
			foreach (GameObject go in SceneObjects())
			{
				if (go.name != name) continue;
				BoxCollider box = go.GetComponent<BoxCollider>();
				if (box == null || !box.enabled) continue;
				pendingClick = go;
				Frame();
				return true;
			}
			return false;
		}

		public static IEnumerable<GameObject> SceneObjects()
		{
			foreach (GameObject go in objects.ToArray())
				if (go.inScene && go.activeInHierarchy) yield return go;
		}

		public static void LoadPrefs(string path)
		{
			PlayerPrefs.values.Clear();
			if (!File.Exists(path)) return;
			foreach (JsonProperty p in JsonDocument.Parse(File.ReadAllText(path)).RootElement.EnumerateObject())
				PlayerPrefs.values[p.Name] = p.Value.ValueKind == JsonValueKind.Number ? p.Value.GetInt32() : (object)p.Value.GetString();
		}

		public static void SavePrefs(string path)
		{
			File.WriteAllText(path, JsonSerializer.Serialize(PlayerPrefs.values, new JsonSerializerOptions { WriteIndented = true }));
		}

		// Forgets every object, timer, scene, prefab and setting, as a fresh start of the player.
		public static void Reset()
		{
			foreach (GameObject go in objects)
			{
				go.destroyed = true;
				foreach (Component c in go.components) c.destroyed = true;
			}
			objects.Clear(); behaviours.Clear(); colliders.Clear(); invokes.Clear(); coroutines.Clear();
			destroys.Clear(); later.Clear(); builders.Clear(); touching.Clear(); exceptions.Clear();
			Resources.registered.Clear();
			PlayerPrefs.values.Clear();
			Input.keysDown.Clear();
			Input.held = Input.released = false;
			Time.timeScale = 1f; Time.fixedDeltaTime = 0.02f; Time.now = 0f;
			fixedTime = 0f; building = inFrame = quitting = false;
			scene = pendingScene = null; pendingClick = null;
			GooglePlayConnection.ResetState();
			GooglePlaySavedGamesManager.ResetState();
			GooglePlayRTM.ResetState();
			AndroidInAppPurchaseManager.ResetState();
		}

		// ---- the player loop ----

		public static void Frame()
		{
			inFrame = true;
			frame++;
			Time.now += Time.deltaTime;

			Action[] due = later.ToArray();
			later.Clear();
			foreach (Action a in due) Guard(a);
			if (pendingClick != null)
			{
				GameObject click = pendingClick;
				pendingClick = null;
				if (click) click.SendMessage("OnClick");
			}

			// Update runs here before FixedUpdate, while Unity runs a frame's fixed steps ahead of
			// Update. This loop never calls LateUpdate, which Unity calls after every Update.
			foreach (MonoBehaviour mb in behaviours.ToArray())
			{
				if (!Runs(mb)) continue;
				if (!mb.started)
				{
					mb.started = true;
					Call(mb, "Start", null);
					if (!Runs(mb)) continue;
				}
				Call(mb, "Update", null);
			}

			List<Invocation> ready = invokes.Where(i => i.due <= Time.now).OrderBy(i => i.due).ToList();
			foreach (Invocation i in ready)
			{
				if (!invokes.Remove(i) || !i.owner) continue;
				MethodInfo m = Method(i.owner.GetType(), i.method, 0);
				if (m == null) Debug.Log("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.method + " couldn't be called.");
				else Invoke(i.owner, m, null);
			}

			foreach (Coroutine co in coroutines.ToArray())
			{
				if (co.done || co.stepFrame == frame || co.waiting is WaitForEndOfFrame) continue;
				if (Ready(co)) Step(co);
			}

			if (Time.fixedDeltaTime > 0f)
			{
				fixedTime += Time.deltaTime;
				while (fixedTime >= Time.fixedDeltaTime && !quitting)
				{
					fixedTime -= Time.fixedDeltaTime;
					foreach (MonoBehaviour mb in behaviours.ToArray())
						if (mb.started && Runs(mb)) Call(mb, "FixedUpdate", null);
					Triggers();
				}
			}

			foreach (KeyValuePair<Object, float> d in destroys.ToArray())
			{
				if (d.Value > Time.now) continue;
				destroys.Remove(d);
				DestroyNow(d.Key);
			}
			foreach (Coroutine co in coroutines.ToArray())
				if (!co.done && co.waiting is WaitForEndOfFrame) Step(co);
			coroutines.RemoveAll(c => c.done);

			if (pendingScene != null)
			{
				string name = pendingScene;
				pendingScene = null;
				DoLoad(name);
			}
			Compact();
			Input.keysDown.Clear();
			Input.released = false;
			inFrame = false;
		}

		static bool Runs(MonoBehaviour mb) { return !mb.destroyed && mb.awoken && mb.enabled && mb.owner.inScene && mb.owner.activeInHierarchy; }

		static void Compact()
		{
			objects.RemoveAll(o => o.destroyed);
			behaviours.RemoveAll(o => o.destroyed);
			colliders.RemoveAll(o => o.destroyed);
		}

		// ---- scenes ----

		internal static void RequestScene(string name)
		{
			if (inFrame) pendingScene = name;
			else DoLoad(name);
		}

		static void DoLoad(string name)
		{
			if (!builders.TryGetValue(name, out Action build))
			{
				Debug.Log("Scene '" + name + "' couldn't be loaded: no builder is registered for it.");
				return;
			}
			foreach (GameObject go in objects.ToArray())
				if (go.transform.parentTransform == null && !go.template && !go.kept && !go.destroyed) DestroyNow(go);
			invokes.RemoveAll(i => !i.owner);
			touching.Clear();
			Compact();
			building = true;
			try { build(); }
			finally { building = false; }
			scene = name;
			foreach (GameObject go in objects.ToArray()) AwakeObject(go);
		}

		// ---- objects ----

		internal static void Register(GameObject go) { objects.Add(go); }

		internal static IEnumerable<Object> FindAll(Type type)
		{
			foreach (GameObject go in objects.ToArray())
			{
				if (!go.inScene || !go.activeInHierarchy) continue;
				foreach (Component c in go.components)
					if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
			}
		}

		internal static Component NewComponent(GameObject go, Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.owner = go;
			go.components.Add(c);
			if (c is MonoBehaviour mb) behaviours.Add(mb);
			if (c is Collider2D col) colliders.Add(col);
			return c;
		}

		// Awake for what became active in the scene, unless a scene builder is still wiring it.
		internal static void AwakeTree(GameObject go)
		{
			if (building || !go.inScene || !go.activeInHierarchy) return;
			AwakeObject(go);
			foreach (Transform child in go.transform.children.ToArray())
				if (!child.destroyed) AwakeTree(child.owner);
		}

		static void AwakeObject(GameObject go)
		{
			if (!go.inScene || !go.activeInHierarchy) return;
			foreach (Component c in go.components.ToArray())
			{
				if (!(c is MonoBehaviour mb) || mb.awoken || mb.destroyed) continue;
				mb.awoken = true;
				Call(mb, "Awake", null);
			}
		}

		internal static GameObject Clone(GameObject source, Transform parent)
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject root = CloneTree(source, parent, map);
			root.name = source.name + "(Clone)";
			foreach (KeyValuePair<Object, Object> pair in map)
				if (pair.Key is Component) CopyFields(pair.Key, pair.Value, map);
			AwakeTree(root);
			return root;
		}

		static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(source.name);
			go.tag = source.tag;
			go.selfActive = source.selfActive;
			go.transform.Attach(parent);
			map[source] = go;
			map[source.transform] = go.transform;
			foreach (Component c in source.components)
				if (!(c is Transform) && !c.destroyed) map[c] = NewComponent(go, c.GetType());
			foreach (Transform child in source.transform.children)
				if (!child.destroyed) CloneTree(child.owner, go.transform, map);
			return go;
		}

		// As Unity serializes a prefab: public and [SerializeField] fields of the scripts, all of the stand-ins'.
		static void CopyFields(Object source, Object target, Dictionary<Object, Object> map)
		{
			for (Type t = source.GetType(); t != null && t != typeof(Object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(AnyInstance))
				{
					if (f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
					if (t.Assembly != stubs && !f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
					f.SetValue(target, Remap(f.GetValue(source), map));
				}
			}
		}

		static object Remap(object value, Dictionary<Object, Object> map)
		{
			if (value is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
			if (value is Array array)
			{
				Array copy = (Array)array.Clone();
				if (!array.GetType().GetElementType().IsValueType)
					for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
				return copy;
			}
			if (value is IList list && value.GetType().IsGenericType)
			{
				IList copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list) copy.Add(Remap(item, map));
				return copy;
			}
			// A plain class instance is shared by the source and the clone here, while Unity's
			// serializer gives the clone its own copy of a [Serializable] class field.
			return value;
		}

		internal static void Destroy(Object obj, float delay)
		{
			if (obj) destroys.Add(new KeyValuePair<Object, float>(obj, Time.now + delay));
		}

		static void DestroyNow(Object obj)
		{
			if (!obj) return;
			if (obj is GameObject go)
			{
				List<GameObject> tree = new List<GameObject>();
				Collect(go, tree);
				foreach (GameObject g in tree)
				{
					foreach (Component c in g.components.ToArray()) DestroyComponent(c);
					g.destroyed = true;
				}
				go.transform.Attach(null);
				return;
			}
			if (obj is Component comp)
			{
				comp.owner.components.Remove(comp);
				DestroyComponent(comp);
				return;
			}
			obj.destroyed = true;
		}

		static void Collect(GameObject go, List<GameObject> tree)
		{
			tree.Add(go);
			foreach (Transform child in go.transform.children.ToArray()) Collect(child.owner, tree);
		}

		static void DestroyComponent(Component c)
		{
			if (c.destroyed) return;
			if (c is MonoBehaviour mb && mb.awoken) Call(mb, "OnDestroy", null);
			c.destroyed = true;
		}

		// Deactivating an object stops the coroutines of its scripts.
		internal static void StopCoroutines()
		{
			foreach (Coroutine co in coroutines)
				if (co.owner && !co.owner.owner.activeInHierarchy) co.done = true;
		}

		// ---- messages ----

		internal static void Send(GameObject go, string name, object value)
		{
			bool received = false;
			foreach (Component c in go.components.ToArray())
			{
				if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
				MethodInfo m = Method(mb.GetType(), name, 1);
				if (m != null && m.GetParameters().Length == 1 && (value == null ? !m.GetParameters()[0].ParameterType.IsValueType : m.GetParameters()[0].ParameterType.IsInstanceOfType(value)))
				{
					received = true;
					Invoke(mb, m, new[] { value });
					continue;
				}
				m = Method(mb.GetType(), name, 0);
				if (m == null) continue;
				received = true;
				Invoke(mb, m, null);
			}
			if (!received) Debug.Log("SendMessage " + name + " has no receiver! (" + go.name + ")");
		}

		static void Call(MonoBehaviour mb, string name, object[] args)
		{
			MethodInfo m = Method(mb.GetType(), name, args == null ? 0 : args.Length);
			if (m != null) Invoke(mb, m, args);
		}

		static MethodInfo Method(Type type, string name, int parameters)
		{
			string key = type.FullName + ":" + name + ":" + parameters;
			if (methods.TryGetValue(key, out MethodInfo found)) return found;
			for (Type t = type; t != null && found == null; t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(AnyInstance))
					if (m.Name == name && m.GetParameters().Length == parameters && !m.IsGenericMethod) { found = m; break; }
			methods[key] = found;
			return found;
		}

		static void Invoke(MonoBehaviour mb, MethodInfo m, object[] args)
		{
			try { m.Invoke(mb, args); }
			catch (TargetInvocationException e) { Report(e.InnerException); }
		}

		static void Guard(Action a)
		{
			try { a(); }
			catch (Exception e) { Report(e); }
		}

		static void Report(Exception e)
		{
			exceptions.Add(e);
			Debug.Log(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
		}

		internal static void Later(Action action) { later.Add(action); }

		internal static void AddInvoke(MonoBehaviour mb, string method, float delay)
		{
			invokes.Add(new Invocation { owner = mb, method = method, due = Time.now + delay });
		}

		internal static void CancelInvokes(MonoBehaviour mb) { invokes.RemoveAll(i => ReferenceEquals(i.owner, mb)); }

		// ---- coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
		{
			// Unity refuses to start a coroutine on an inactive object and logs an error. This
			// stub starts it in any case.
			Coroutine co = new Coroutine { owner = mb };
			co.stack.Push(routine);
			coroutines.Add(co);
			Step(co);
			return co;
		}

		static bool Ready(Coroutine co)
		{
			if (co.waiting is WaitForSeconds) return Time.now >= co.resumeAt;
			if (co.waiting is WWW www) return www.isDone;
			if (co.waiting is Coroutine other) return other.done;
			return true;
		}

		static void Step(Coroutine co)
		{
			co.stepFrame = frame;
			while (true)
			{
				if (co.stopped || !co.owner) { co.done = true; return; }
				IEnumerator top = co.stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception e) { Report(e); co.done = true; return; }
				if (!moved)
				{
					co.stack.Pop();
					if (co.stack.Count == 0) { co.done = true; return; }
					continue;
				}
				if (top.Current is IEnumerator nested) { co.stack.Push(nested); continue; }
				co.waiting = top.Current;
				if (co.waiting is WaitForSeconds w) co.resumeAt = Time.now + w.seconds;
				return;
			}
		}

		// ---- 2D triggers ----

		static readonly Dictionary<Type, bool> receivers = new Dictionary<Type, bool>();

		static bool HasReceiver(GameObject go)
		{
			foreach (Component c in go.components)
			{
				if (!(c is MonoBehaviour)) continue;
				Type t = c.GetType();
				if (!receivers.TryGetValue(t, out bool has)) receivers[t] = has = Method(t, "OnTriggerEnter2D", 1) != null;
				if (has) return true;
			}
			return false;
		}

		/// <summary>
		/// Only OnTriggerEnter2D is delivered here, with no Stay or Exit and no collision messages.
		/// No Rigidbody2D is needed either, whereas Unity sends trigger messages only when one of
		/// the pair has a Rigidbody2D.
		/// </summary>
		static void Triggers()
		{
			List<Collider2D> live = new List<Collider2D>();
			foreach (Collider2D c in colliders)
				if (!c.destroyed && c.enabled && c.owner.inScene && c.owner.activeInHierarchy) live.Add(c);
			bool[] hears = live.Select(c => HasReceiver(c.owner)).ToArray();
			// Each collider's world bounds once a step; only the pairs whose bounds meet are tested closely.
			float[,] box = new float[live.Count, 4];
			for (int i = 0; i < live.Count; i++) live[i].Bounds(out box[i, 0], out box[i, 1], out box[i, 2], out box[i, 3]);
			HashSet<long> now = new HashSet<long>();
			List<Collider2D[]> entered = new List<Collider2D[]>();
			for (int i = 0; i < live.Count; i++)
			{
				for (int j = i + 1; j < live.Count; j++)
				{
					if (!hears[i] && !hears[j]) continue;
					if (box[i, 2] < box[j, 0] || box[j, 2] < box[i, 0] || box[i, 3] < box[j, 1] || box[j, 3] < box[i, 1]) continue;
					if (!Overlap.Test(live[i], live[j])) continue;
					long key = Math.Min(live[i].id, live[j].id) * 0x100000000L + Math.Max(live[i].id, live[j].id);
					now.Add(key);
					if (!touching.Contains(key)) entered.Add(new[] { live[i], live[j] });
				}
			}
			touching = now;
			foreach (Collider2D[] pair in entered)
			{
				Deliver(pair[0], pair[1]);
				Deliver(pair[1], pair[0]);
			}
		}

		static void Deliver(Collider2D self, Collider2D other)
		{
			if (!self || !other) return;
			foreach (Component c in self.owner.components.ToArray())
				if (c is MonoBehaviour mb && !mb.destroyed) Call(mb, "OnTriggerEnter2D", new object[] { other });
		}
	}
}
