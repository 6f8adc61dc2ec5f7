// A plain stand-in of the Unity engine: the built-in components. Rendering, audio, particles and
// physics bodies hold their state only; colliders give trigger bounds; UI types hold their state.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Material : Object
	{
		public Color color = Color.white;
		public int renderQueue = 2000;
		Dictionary<string, float> _floats = new Dictionary<string, float>();
		public Material(string name) { this.name = name; }
		public Material(Material source) { name = source.name; color = source.color; renderQueue = source.renderQueue; _floats = new Dictionary<string, float>(source._floats); }
		public void SetFloat(string property, float value) => _floats[property] = value;
		public float GetFloat(string property) => _floats.TryGetValue(property, out var v) ? v : 0;
	}

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public int vertexCount => vertices.Length;
		/// <summary>
		/// Only vertex positions are combined here; Unity's CombineMeshes also merges triangles and
		/// the other mesh data.
		/// </summary>
		public void CombineMeshes(CombineInstance[] combine) =>
			vertices = combine.Where(c => c.mesh != null).SelectMany(c => c.mesh.vertices.Select(v => c.transform.MultiplyPoint3x4(v))).ToArray();
	}
	public struct CombineInstance { public Mesh mesh; public Matrix4x4 transform; }

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;
		/// <summary>
		/// Reading mesh gives the shared mesh itself here, unlike Unity, which hands back an
		/// instantiated copy on first access.
		/// </summary>
		public Mesh mesh { get => sharedMesh; set => sharedMesh = value; }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material[] _materials = new Material[0];
		bool instanced;
		public Material[] sharedMaterials { get => (Material[])_materials.Clone(); set { _materials = (Material[])value.Clone(); instanced = false; } }
		public Material sharedMaterial { get => _materials.FirstOrDefault(); set => sharedMaterials = new[] { value }; }
		/// <summary>Like Unity, reading these gives this renderer its own copies, named "… (Instance)".</summary>
		public Material[] materials {
			get {
				if (!instanced) { _materials = _materials.Select(m => m == null ? null : new Material(m) { name = m.name + " (Instance)" }).ToArray(); instanced = true; }
				return (Material[])_materials.Clone();
			}
			set => sharedMaterials = value;
		}
		public Material material { get => materials.FirstOrDefault(); set => sharedMaterial = value; }
	}
	public class MeshRenderer : Renderer { }

	public class ParticleSystem : Component
	{
		public bool enableEmission = true, isPlaying;
		public int particleCount;
		public float time;
		public void Emit(int count) => particleCount += count;
		/// <summary>
		/// Time only grows by t here; Unity's Simulate restarts the system by default before
		/// advancing.
		/// </summary>
		public void Simulate(float t) => time += t;
		public void Play() => isPlaying = true;
		public void Stop() => isPlaying = false;
	}

	public class AudioClip : Object { public AudioClip(string name) { this.name = name; } }
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float pitch = 1;
		public bool loop;
		public bool isPlaying { get; private set; }
		public int playCount { get; private set; }
		/// <summary>
		/// isPlaying stays true here until Stop, even for a non-looping clip, unlike Unity, where
		/// it turns false once the clip ends.
		/// </summary>
		public void Play() { isPlaying = true; playCount++; }
		public void Stop() => isPlaying = false;
	}
	public static class AudioListener { public static bool pause; }

	public class Collider : Component
	{
		public bool enabled = true, isTrigger;
		/// <summary>
		/// The base collider's bounds are a zero-size box at the object's position, where Unity
		/// gives the collider's real world extent.
		/// </summary>
		public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
	}
	public class BoxCollider : Collider
	{
		public Vector3 center, size = Vector3.one;
		/// <summary>The world-space box that holds the rotated, scaled collider.</summary>
		public override Bounds bounds {
			get {
				var m = transform.localToWorldMatrix;
				var b = new Bounds(m.MultiplyPoint3x4(center), Vector3.zero);
				for (int i = 0; i < 8; i++)
					b.Encapsulate(m.MultiplyPoint3x4(center + Vector3.Scale(size * 0.5f, new Vector3(i % 2 * 2 - 1, i / 2 % 2 * 2 - 1, i / 4 * 2 - 1))));
				return b;
			}
		}
	}
	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public float mass = 1;
		/// <summary>
		/// Velocity changes at once by force divided by mass times a fixed 0.02; Unity applies the
		/// force during the next physics step.
		/// </summary>
		public void AddForce(Vector3 force) => velocity += force / mass * 0.02f;
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60;
		/// <summary>The first enabled camera tagged "MainCamera".</summary>
		public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera"));
		public Vector3 WorldToScreenPoint(Vector3 p) {
			var v = transform.InverseTransformPoint(p);
			float f = 1 / (float)Math.Tan(fieldOfView * Math.PI / 360) / v.z;
			return new Vector3((v.x * f * Screen.height / Screen.width + 1) / 2 * Screen.width, (v.y * f + 1) / 2 * Screen.height, v.z);
		}
	}

	public class Animator : Experimental.Director.DirectorPlayer { }
	public struct AnimatorStateInfo { }
	public class StateMachineBehaviour : ScriptableObject
	{
		public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
	}

	public static class Gizmos
	{
		public static Color color;
		public static void DrawLine(Vector3 from, Vector3 to) { }
	}

	public class Sprite : Object { public Sprite(string name) { this.name = name; } }
	public class Texture : Object { }
	public class Texture2D : Texture { }
	public class RenderTexture : Texture { }

	public class Canvas : Behaviour { public float scaleFactor = 1; }
	public class CanvasGroup : Behaviour { public float alpha = 1; public bool interactable = true; }
	public class CanvasRenderer : Component
	{
		float _alpha = 1;
		public void SetAlpha(float alpha) => _alpha = alpha;
	}
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
}

namespace UnityEngine.Experimental.Director
{
	public class DirectorPlayer : Behaviour { public bool stopped; public void Stop() => stopped = true; }
}

namespace UnityEngine.Assertions
{
	public static class Assert { public static void IsTrue(bool condition, string message = null) { if (!condition) throw new Exception(message ?? "Assertion failed"); } }
}

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	public abstract class UnityEventBase { }
	public class UnityEvent : UnityEventBase
	{
		List<UnityAction> listeners = new List<UnityAction>();
		public void AddListener(UnityAction call) => listeners.Add(call);
		public void RemoveListener(UnityAction call) => listeners.Remove(call);
		public void RemoveAllListeners() => listeners.Clear();
		public void Invoke() { foreach (var l in listeners.ToList()) l(); }
	}
	public class UnityEvent<T0> : UnityEventBase
	{
		List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
		public void AddListener(UnityAction<T0> call) => listeners.Add(call);
		public void RemoveListener(UnityAction<T0> call) => listeners.Remove(call);
		public void RemoveAllListeners() => listeners.Clear();
		public void Invoke(T0 arg0) { foreach (var l in listeners.ToList()) l(arg0); }
	}
}

namespace UnityEngine.EventSystems
{
	public class UIBehaviour : MonoBehaviour { }
	public class BaseEventData { public BaseEventData(EventSystem eventSystem) { } }
	public class EventSystem : UIBehaviour
	{
		public static EventSystem current { get; set; }
		void OnEnable() => current = this;
		public GameObject currentSelectedGameObject { get; private set; }
		public void SetSelectedGameObject(GameObject selected, BaseEventData data) => currentSelectedGameObject = selected;
	}
}

namespace UnityEngine.UI
{
	public class Graphic : EventSystems.UIBehaviour { public Color color = Color.white; }
	public class Text : Graphic
	{
		public string text = "";
		public int fontSize = 14;
		public TextAnchor alignment;
	}
	public class Image : Graphic { public Sprite sprite; public float fillAmount = 1; }
	public class RawImage : Graphic { public Texture texture; }
	public class Selectable : EventSystems.UIBehaviour { public bool interactable = true; }
	public class Button : Selectable
	{
		public class ButtonClickedEvent : Events.UnityEvent { }
		public ButtonClickedEvent onClick = new ButtonClickedEvent();
	}
}
