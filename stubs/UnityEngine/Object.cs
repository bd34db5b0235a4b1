// Stand-in for the Unity engine's objects, components and transforms: only the members that
// src/ and the example call.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using N = System.Numerics;

namespace UnityEngine {
	public class Object {
		string _name;
		internal bool destroyed;
		/// <summary>
		/// Setting name on a component stores it on the component itself, where the getter never
		/// reads it; Unity instead renames the component's GameObject.
		/// </summary>
		public string name { get => this is Component c ? c.gameObject._name : _name; set => _name = value; }
		static bool Gone(Object o) => ReferenceEquals(o, null) || o.destroyed;
		// A destroyed object compares equal to null, as in Unity.
		public static bool operator ==(Object a, Object b) => Gone(a) ? Gone(b) : ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		internal Object Copy() => (Object)MemberwiseClone();
		public override string ToString() => name + " (" + GetType().Name + ")";
		public static T[] FindObjectsOfType<T>() where T : Component => Engine.Live.SelectMany(g => g.components.OfType<T>()).ToArray();
		public static T Instantiate<T>(T original) where T : Object => Engine.Clone(original, null, Quaternion.identity);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => Engine.Clone(original, position, rotation);
		public static void Destroy(Object obj, float t = 0) => Engine.doomed.Add((obj, Time.time + t));
	}

	public class GameObject : Object {
		internal List<Component> components = new List<Component>();
		internal bool active = true, inScene = true;
		public string tag = "Untagged";
		public int layer;
		public Transform transform;
		public GameObject gameObject => this;
		public GameObject(string name) {
			this.name = name;
			transform = AddComponent<Transform>();
			Engine.objects.Add(this);
		}
		public bool activeSelf => active;
		internal bool Live => !destroyed && active && (transform.parent == null ? inScene : transform.parent.gameObject.Live);
		public void SetActive(bool value) {
			active = value;
			Engine.Wake(this);
		}
		public bool CompareTag(string t) => tag == t;
		public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();
		public Component GetComponent(string type) => components.FirstOrDefault(c => c.GetType().Name == type);
		public T AddComponent<T>() where T : Component, new() {
			T c = new T { gameObject = this };
			components.Add(c);
			Engine.Wake(this);
			return c;
		}
		public static GameObject Find(string name) => Engine.Live.FirstOrDefault(g => g.name == name);
		public void SendMessage(string method, object value = null) {
			if (components.ToList().Count(c => Engine.Call(c, method, value == null ? new object[0] : new[] { value })) == 0)
				Debug.Log("SendMessage " + method + " has no receiver!");
		}
	}

	public class Component : Object {
		public GameObject gameObject;
		internal bool awoken, started;
		public Transform transform => gameObject.transform;
		public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
		public bool CompareTag(string t) => gameObject.CompareTag(t);
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		public static void print(object message) => Debug.Log(message);
		/// <summary>
		/// Returns nothing here, whereas Unity's StartCoroutine returns a Coroutine handle that can
		/// be passed to StopCoroutine.
		/// </summary>
		public void StartCoroutine(IEnumerator routine) => Engine.Step(new Engine.Routine { owner = this, body = routine });
		public void InvokeRepeating(string method, float delay, float rate) => StartCoroutine(Repeat(method, delay, rate));
		IEnumerator Repeat(string method, float delay, float rate) {
			yield return new WaitForSeconds(delay);
			while (true) {
				Engine.Call(this, method);
				yield return new WaitForSeconds(rate);
			}
		}
	}

	public class Transform : Component {
		public Vector3 localPosition;
		internal Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = new Vector3(1, 1, 1);
		internal Transform _parent;
		internal List<Transform> children = new List<Transform>();
		// Setting the parent keeps the world position and rotation.
		public Transform parent {
			get => _parent;
			set {
				Vector3 p = position;
				Quaternion r = rotation;
				_parent?.children.Remove(this);
				_parent = value;
				value?.children.Add(this);
				position = p;
				rotation = r;
			}
		}
		N.Matrix4x4 World => N.Matrix4x4.CreateScale(localScale) * N.Matrix4x4.CreateFromQuaternion(localRotation)
			* N.Matrix4x4.CreateTranslation(localPosition) * (parent == null ? N.Matrix4x4.Identity : parent.World);
		public Vector3 position {
			get => World.Translation;
			set {
				N.Matrix4x4.Invert(parent == null ? N.Matrix4x4.Identity : parent.World, out N.Matrix4x4 inverse);
				localPosition = N.Vector3.Transform(value, inverse);
			}
		}
		public Quaternion rotation {
			get => parent == null ? localRotation : parent.rotation * localRotation;
			set => localRotation = parent == null ? value : N.Quaternion.Inverse(parent.rotation) * (N.Quaternion)value;
		}
		/// <summary>
		/// Read-only in this stub; Unity's eulerAngles can also be set to rotate the transform.
		/// </summary>
		public Vector3 eulerAngles => rotation.eulerAngles;
		public void Translate(Vector3 v) => position = position + rotation * v;
		public void LookAt(Vector3 target) => rotation = Quaternion.LookRotation(target - position);
		public void RotateAround(Vector3 point, Vector3 axis, float angle) {
			Quaternion q = N.Quaternion.CreateFromAxisAngle(N.Vector3.Normalize(axis), angle * Quaternion.Deg);
			position = point + q * (position - point);
			rotation = q * rotation;
		}
		public Transform FindChild(string name) => children.FirstOrDefault(c => c.name == name);
	}
}
