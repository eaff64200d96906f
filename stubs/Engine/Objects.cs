// Stand-in for the Unity engine (UnityEngine): objects, components, transforms and the messages
// the engine sends them. It is not the engine: nothing is drawn and no physics run. The host's
// part (example/, the tests) builds scenes and steps frames through Host.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		public string name;
		internal bool destroyed;

		static bool Alive (Object o)
		{
			return !ReferenceEquals (o, null) && !o.destroyed;
		}

		public static implicit operator bool (Object o)
		{
			return Alive (o);
		}

		// A destroyed object equals null, as in the engine.
		public static bool operator == (Object a, Object b)
		{
			if (!Alive (a) || !Alive (b))
				return !Alive (a) && !Alive (b);
			return ReferenceEquals (a, b);
		}

		public static bool operator != (Object a, Object b)
		{
			return !(a == b);
		}

		public override bool Equals (object other)
		{
			return other is Object o ? this == o : other == null && !Alive (this);
		}

		public override int GetHashCode ()
		{
			return base.GetHashCode ();
		}

		internal Object Clone ()
		{
			return (Object)MemberwiseClone ();
		}

		public override string ToString ()
		{
			return name;
		}

		public static T Instantiate<T> (T original) where T : Object
		{
			return Engine.Instantiate (original, null);
		}

		public static T Instantiate<T> (T original, Vector3 position, Quaternion rotation) where T : Object
		{
			// The rotation is ignored in this stub, unlike Unity, which gives the clone that
			// rotation.
			return Engine.Instantiate (original, position);
		}

		public static void Destroy (Object obj)
		{
			Engine.Destroy (obj);
		}

		public static void DontDestroyOnLoad (Object obj)
		{
			GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
			if (go != null)
				go.transform.root.gameObject.keep = true;
		}
	}

	public class GameObject : Object
	{
		public string tag = "Untagged";
		internal bool selfActive = true;
		internal bool keep;
		internal bool asset;
		internal readonly List<Component> components = new List<Component> ();
		readonly RectTransform rectTransform;

		public GameObject () : this ("New Game Object")
		{
		}

		public GameObject (string name)
		{
			this.name = name;
			// Every object gets a RectTransform here, unlike Unity, where a new GameObject has a
			// plain Transform.
			rectTransform = new RectTransform ();
			Attach (rectTransform);
			Engine.Register (this);
		}

		public Transform transform => rectTransform;
		public GameObject gameObject => this;
		public bool activeSelf => selfActive;
		public bool activeInHierarchy => !destroyed && selfActive && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		internal bool IsAsset => transform.root.gameObject.asset;

		internal void Attach (Component c)
		{
			c.gameObject = this;
			components.Add (c);
		}

		public bool CompareTag (string other)
		{
			return tag == other;
		}

		public void SetActive (bool value)
		{
			if (selfActive == value)
				return;
			List<GameObject> tree = transform.Tree ().Select (t => t.gameObject).ToList ();
			List<bool> before = tree.Select (g => g.activeInHierarchy).ToList ();
			selfActive = value;
			for (int i = 0; i < tree.Count; i++)
				if (before [i] != tree [i].activeInHierarchy)
					Engine.ActiveChanged (tree [i], tree [i].activeInHierarchy);
		}

		public T GetComponent<T> ()
		{
			return components.OfType<T> ().FirstOrDefault ();
		}

		public T[] GetComponents<T> ()
		{
			return components.OfType<T> ().ToArray ();
		}

		public T AddComponent<T> () where T : Component, new()
		{
			T c = new T ();
			Attach (c);
			Engine.Added (c);
			return c;
		}

		public static GameObject Find (string name)
		{
			// Matches the whole name only, unlike Unity, which also accepts a slash-separated path
			// through the hierarchy.
			return Engine.Live ().FirstOrDefault (g => g.name == name && g.activeInHierarchy);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public string tag { get => gameObject.tag; set => gameObject.tag = value; }

		public T GetComponent<T> ()
		{
			return gameObject.GetComponent<T> ();
		}

		public T[] GetComponents<T> ()
		{
			return gameObject.GetComponents<T> ();
		}

		public bool CompareTag (string other)
		{
			return gameObject.CompareTag (other);
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
		internal bool awoken, started;
	}

	public class Coroutine
	{
		internal IEnumerator routine;
		internal MonoBehaviour owner;
		internal int frame;
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine (IEnumerator routine)
		{
			return Engine.StartCoroutine (this, routine);
		}

		public Coroutine StartCoroutine (string methodName)
		{
			return StartCoroutine ((IEnumerator)Engine.Method (GetType (), methodName).Invoke (this, null));
		}
	}

	public class Transform : Component, IEnumerable
	{
		internal Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform> ();
		public Vector3 localPosition;
		public Vector3 localScale = new Vector3 (1, 1, 1);
		public Vector3 eulerAngles;

		public Transform parent => parentTransform;
		public Transform root => parentTransform == null ? this : parentTransform.root;
		public int childCount => children.Count;

		public Vector3 position {
			// World position here is the sum of the parents' local positions, while Unity also
			// applies each parent's rotation and scale.
			get => parentTransform == null ? localPosition : parentTransform.position + localPosition;
			set => localPosition = parentTransform == null ? value : value - parentTransform.position;
		}

		public void SetParent (Transform newParent)
		{
			parentTransform?.children.Remove (this);
			parentTransform = newParent;
			newParent?.children.Add (this);
		}

		public Transform GetChild (int index)
		{
			return children [index];
		}

		// Finds a direct child by name, active or not.
		public Transform Find (string childName)
		{
			return children.FirstOrDefault (c => c.gameObject.name == childName);
		}

		public void Rotate (float x, float y, float z)
		{
			// Adds each angle to the stored Euler angle and wraps it, unlike Unity, which rotates
			// about the object's local axes.
			eulerAngles = new Vector3 ((eulerAngles.x + x + 360) % 360, (eulerAngles.y + y + 360) % 360, (eulerAngles.z + z + 360) % 360);
		}

		public void Translate (float x, float y, float z)
		{
			// Moves along world axes in this stub, unlike Unity, whose Translate defaults to the
			// object's own axes.
			position = position + new Vector3 (x, y, z);
		}

		public IEnumerator GetEnumerator ()
		{
			return children.ToList ().GetEnumerator ();
		}

		internal IEnumerable<Transform> Tree ()
		{
			yield return this;
			foreach (Transform child in children.ToList ())
				foreach (Transform t in child.Tree ())
					yield return t;
		}
	}

	public class RectTransform : Transform
	{
		public Vector2 sizeDelta = new Vector2 (160, 30);
		public Rect rect => new Rect (0, 0, sizeDelta.x, sizeDelta.y);
	}
}
