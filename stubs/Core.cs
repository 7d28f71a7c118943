// Stand-in for the Unity engine (UnityEngine): objects, game objects, components, behaviours, coroutines, attributes.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		string objectName = "";
		internal bool destroyed;

		public virtual string name
		{
			get { return objectName; }
			set { objectName = value; }
		}

		internal static bool Alive(Object o)
		{
			return !ReferenceEquals(o, null) && !o.destroyed;
		}

		public static implicit operator bool(Object o)
		{
			return Alive(o);
		}

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = !Alive(a);
			bool bNull = !Alive(b);
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public static void Destroy(Object obj)
		{
			Engine.Destroy(obj, 0f);
		}

		public static void Destroy(Object obj, float t)
		{
			Engine.Destroy(obj, t);
		}

		public static Object Instantiate(Object original)
		{
			return Engine.Instantiate(original, null, null);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Engine.Instantiate(original, position, rotation);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go != null)
			{
				go.transform.root.gameObject.keep = true;
			}
		}

		internal Object ShallowCopy()
		{
			return (Object)MemberwiseClone();
		}

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal Transform tr;
		internal bool inScene;
		internal bool keep;
		internal bool activeFlag = true;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name) : this(name, false)
		{
		}

		public GameObject(string name, params Type[] components) : this(name, false)
		{
			foreach (Type t in components)
			{
				AddComponent(t);
			}
		}

		internal GameObject(string name, bool rect)
		{
			this.name = name;
			tr = rect ? new RectTransform() : new Transform();
			tr.go = this;
			components.Add(tr);
			Engine.Register(this);
		}

		/// <summary>
		/// Any string is accepted as a tag in this stub, unlike Unity, which throws when the tag is
		/// not defined.
		/// </summary>
		public string tag { get; set; } = "Untagged";
		public bool isStatic { get; set; }
		public Transform transform { get { return tr; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return activeFlag; } }

		public bool activeInHierarchy
		{
			get { return inScene && !destroyed && activeFlag && (tr.parent == null || tr.parent.gameObject.activeInHierarchy); }
		}

		[Obsolete("use activeSelf / SetActive")]
		public bool active
		{
			get { return activeInHierarchy; }
			set { SetActive(value); }
		}

		public void SetActive(bool value)
		{
			if (activeFlag != value && !destroyed)
			{
				activeFlag = value;
				Engine.RefreshTree(this);
			}
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type type)
		{
			return Engine.AddComponent(this, type);
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components)
			{
				if (c is T t)
				{
					return t;
				}
			}
			return default(T);
		}

		public Component GetComponent(Type type)
		{
			return components.Find(c => type.IsInstanceOfType(c));
		}

		public Component GetComponent(string type)
		{
			return components.Find(c => c.GetType().Name == type || c.GetType().FullName == type);
		}

		public Component[] GetComponents(Type type)
		{
			return components.FindAll(c => type.IsInstanceOfType(c)).ToArray();
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			List<T> list = new List<T>();
			Collect(this, includeInactive, list);
			return list.ToArray();
		}

		static void Collect<T>(GameObject go, bool includeInactive, List<T> list)
		{
			if (!includeInactive && !go.activeInHierarchy)
			{
				return;
			}
			foreach (Component c in go.components)
			{
				if (c is T t)
				{
					list.Add(t);
				}
			}
			foreach (Transform child in go.tr.children)
			{
				Collect(child.gameObject, includeInactive, list);
			}
		}

		public void SendMessage(string methodName)
		{
			Engine.Send(this, methodName, null, false);
		}

		public void SendMessage(string methodName, object value)
		{
			Engine.Send(this, methodName, value, true);
		}

		// Only active objects in the scene; "a/b" matches b whose parent is named a.
		public static GameObject Find(string name)
		{
			string[] parts = name.Trim('/').Split('/');
			foreach (GameObject go in Engine.objects)
			{
				if (!go.activeInHierarchy)
				{
					continue;
				}
				Transform t = go.tr;
				int i = parts.Length - 1;
				while (i >= 0 && t != null && t.gameObject.name == parts[i])
				{
					t = t.parent;
					i--;
				}
				if (i < 0 && (t == null || !name.StartsWith("/")))
				{
					return go;
				}
			}
			return null;
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			// A tag that is not defined gives null in this stub, unlike Unity, which throws.
			return Engine.objects.Find(go => go.activeInHierarchy && go.tag == tag);
		}
	}

	public class Component : Object
	{
		internal GameObject go;

		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go?.tr; } }

		public string tag
		{
			get { return go?.tag; }
			set { go.tag = value; }
		}

		public override string name
		{
			get { return go != null ? go.name : base.name; }
			set
			{
				if (go != null)
				{
					go.name = value;
				}
				else
				{
					base.name = value;
				}
			}
		}

		public T GetComponent<T>()
		{
			return go == null ? default(T) : go.GetComponent<T>();
		}

		public Component GetComponent(Type type)
		{
			return go?.GetComponent(type);
		}

		public Component GetComponent(string type)
		{
			return go?.GetComponent(type);
		}

		public Component[] GetComponents(Type type)
		{
			return go?.GetComponents(type);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			return go?.GetComponentsInChildren<T>(includeInactive);
		}

		public void SendMessage(string methodName)
		{
			Engine.Send(go, methodName, null, false);
		}

		public void SendMessage(string methodName, object value)
		{
			Engine.Send(go, methodName, value, true);
		}
	}

	public class Behaviour : Component
	{
		internal bool enabledFlag = true;

		public bool enabled
		{
			get { return enabledFlag; }
			set
			{
				if (enabledFlag != value)
				{
					enabledFlag = value;
					if (this is MonoBehaviour mb)
					{
						Engine.Refresh(mb);
					}
				}
			}
		}

		public bool isActiveAndEnabled
		{
			get { return enabledFlag && go != null && go.activeInHierarchy; }
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken;
		internal bool started;
		internal bool live;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return Engine.StartCoroutine(this, routine);
		}

		public Coroutine StartCoroutine(string methodName)
		{
			return Engine.StartCoroutine(this, methodName, null, false);
		}

		public Coroutine StartCoroutine(string methodName, object value)
		{
			return Engine.StartCoroutine(this, methodName, value, true);
		}

		public void StopAllCoroutines()
		{
			Engine.StopCoroutines(this);
		}

		public static void print(object message)
		{
			Debug.Log(message);
		}
	}

	public class YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal bool done;
		internal Coroutine waiter;
		internal Coroutine child;
		internal int resumeFrame;
		internal double resumeAt;
		internal int endOfFrame = -1;
		internal object doneTarget;

		internal Coroutine()
		{
		}
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public class SpaceAttribute : Attribute
	{
		public readonly float height;

		public SpaceAttribute(float height)
		{
			this.height = height;
		}
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute
	{
		/// <summary>
		/// The menu name is ignored here; in Unity it sets where the component appears in the
		/// editor's Add Component menu.
		/// </summary>
		public AddComponentMenu(string menuName)
		{
		}
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0;

		public RequireComponent(Type requiredComponent)
		{
			m_Type0 = requiredComponent;
		}
	}
}
