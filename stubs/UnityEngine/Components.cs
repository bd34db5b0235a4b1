// Stand-in for the Unity engine's cameras, physics, rendering, audio and animation components, and
// for the phone's Android activity: only the members that src/ and the example call.
using System;
using System.Collections.Generic;
using System.Linq;
using N = System.Numerics;

namespace UnityEngine {
	public class Camera : Behaviour {
		// One fixed screen size.
		internal const float width = 1280, height = 720;
		public bool orthographic;
		public static Camera main => Engine.Live.Where(g => g.CompareTag("MainCamera")).Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null);
		// Pixels per world unit at depth z: an orthographic size of 1, else a field of view of 60.
		float Scale(float z) => orthographic ? height / 2 : height / 2 / MathF.Tan(30 * Quaternion.Deg) / z;
		public Vector3 WorldToScreenPoint(Vector3 p) {
			Vector3 l = N.Vector3.Transform(p - transform.position, N.Quaternion.Inverse(transform.rotation));
			float s = Scale(l.z);
			return new Vector3(width / 2 + l.x * s, height / 2 + l.y * s, l.z);
		}
		public Vector3 ScreenToWorldPoint(Vector3 p) {
			float s = Scale(p.z);
			return transform.position + transform.rotation * new Vector3((p.x - width / 2) / s, (p.y - height / 2) / s, p.z);
		}
		public Ray ScreenPointToRay(Vector3 p) {
			Vector3 origin = ScreenToWorldPoint(new Vector3(p.x, p.y, 0));
			return new Ray { origin = origin, direction = N.Vector3.Normalize(ScreenToWorldPoint(new Vector3(p.x, p.y, 1)) - origin) };
		}
	}

	// A sphere round its object's position.
	public class Collider : Component {
		public float radius = 0.5f;
		public bool isTrigger;
		internal HashSet<Collider> inside = new HashSet<Collider>();
	}

	public static class Physics {
		static List<Collider> Colliders() => Engine.Live.SelectMany(g => g.components.OfType<Collider>()).ToList();

		// Without a mask, layer 2 (Ignore Raycast) is left out.
		public static bool Raycast(Ray ray, out RaycastHit hit) => Raycast(ray, out hit, float.MaxValue, new LayerMask { value = ~4 });
		public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, LayerMask mask) {
			hit = default;
			float nearest = maxDistance;
			foreach (Collider c in Colliders().Where(c => (mask.value & 1 << c.gameObject.layer) != 0)) {
				N.Vector3 o = ray.origin - c.transform.position;
				float b = N.Vector3.Dot(o, ray.direction), d = b * b - o.LengthSquared() + c.radius * c.radius;
				float t = -b - MathF.Sqrt(d);
				if (d >= 0 && t >= 0 && t <= nearest) {
					nearest = t;
					hit = new RaycastHit { collider = c, point = ray.origin + ray.direction * t };
				}
			}
			return hit.collider != null;
		}

		// A trigger hears of each collider that starts or stops overlapping it.
		internal static void Triggers() {
			List<Collider> all = Colliders();
			foreach (Collider trigger in all.Where(c => c.isTrigger)) {
				var now = all.Where(c => c != trigger && Vector3.Distance(c.transform.position, trigger.transform.position) < c.radius + trigger.radius).ToHashSet();
				foreach (Collider c in now.Except(trigger.inside)) {
					trigger.gameObject.components.ToList().ForEach(k => Engine.Call(k, "OnTriggerEnter", c));
				}
				foreach (Collider c in trigger.inside.Intersect(all).Except(now)) {
					trigger.gameObject.components.ToList().ForEach(k => Engine.Call(k, "OnTriggerExit", c));
				}
				trigger.inside = now;
			}
		}
	}

	// Moved each frame, gravity applied.
	public class Rigidbody : Component {
		Vector3 velocity;
		// A force acts for one physics step of 0.02 s on a mass of 1.
		public void AddForce(float x, float y, float z) => velocity = velocity + new Vector3(x, y, z) * 0.02f;
		void Update() {
			velocity.y -= 9.81f * Time.deltaTime;
			transform.position = transform.position + velocity * Time.deltaTime;
		}
	}

	public class Material : Object { }
	public class AudioClip : Object { }
	public class LineRenderer : Component { }

	public class MeshRenderer : Component {
		public Material material;
	}

	public class AudioSource : Behaviour {
		public AudioClip clip;
		public void PlayOneShot(AudioClip c) => clip = c;
		public void Stop() => clip = null;
	}

	public class Animator : Behaviour {
		public float speed = 1;
		public string trigger;
		public Dictionary<string, bool> bools = new Dictionary<string, bool>();
		public void SetTrigger(string name) => trigger = name;
		public void SetBool(string name, bool value) => bools[name] = value;
		public AnimatorTransitionInfo GetAnimatorTransitionInfo(int layer) => default;
	}

	// No transition is ever running.
	public struct AnimatorTransitionInfo {
		public bool IsName(string name) => false;
	}

	public class ParticleSystem : Component {
		public bool isPlaying;
		public void Play() => isPlaying = true;
		public void Stop() => isPlaying = false;
	}

	// Stands in for the phone's activity: a call is printed.
	public class AndroidJavaObject {
		public void Call(string method, params object[] args) => Debug.Log("Android " + method + "(" + string.Join(", ", args) + ")");
	}

	public class AndroidJavaClass : AndroidJavaObject {
		public AndroidJavaClass(string className) { }
		public T GetStatic<T>(string field) where T : new() => new T();
	}
}
