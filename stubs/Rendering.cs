// Stand-in for the Unity engine's meshes, renderers, materials, textures, lights, cameras,
// particles, animation, cloth and joints: not Unity. These only show or play things in Unity, so they
// keep the values they are given and do nothing else, except Mesh.RecalculateNormals (real),
// MeshFilter.mesh (made on first use) and Camera.ScreenPointToRay (a real perspective ray).
using System.Collections.Generic;

namespace UnityEngine
{
	public struct BoneWeight
	{
		public int boneIndex0;
		public float weight0;
	}

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public int[] triangles = new int[0];
		public Vector2[] uv = new Vector2[0];
		public Vector3[] normals = new Vector3[0];
		public Vector4[] tangents = new Vector4[0];
		public BoneWeight[] boneWeights = new BoneWeight[0];
		public Matrix4x4[] bindposes = new Matrix4x4[0];

		public Mesh() { name = ""; }
		public int vertexCount { get { return vertices.Length; } }

		public void Clear()
		{
			vertices = new Vector3[0]; triangles = new int[0]; uv = new Vector2[0]; normals = new Vector3[0];
			tangents = new Vector4[0]; boneWeights = new BoneWeight[0];
		}

		// Area-weighted face normals summed at each vertex.
		public void RecalculateNormals()
		{
			Vector3[] n = new Vector3[vertices.Length];
			for (int i = 0; i + 2 < triangles.Length; i += 3)
			{
				int a = triangles[i], b = triangles[i + 1], c = triangles[i + 2];
				Vector3 face = Vector3.Cross(vertices[b] - vertices[a], vertices[c] - vertices[a]);
				n[a] += face; n[b] += face; n[c] += face;
			}
			for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
			normals = n;
		}

		/// <summary>
		/// Does nothing here, whereas Unity reorders the mesh data for rendering.
		/// </summary>
		public void Optimize() { }
	}

	public class MeshFilter : Component
	{
		Mesh meshInstance;
		public Mesh sharedMesh;
		public Mesh mesh
		{
			// On first use this returns sharedMesh itself, so edits reach every user of that mesh,
			// unlike Unity, which hands out a copy.
			get { if (meshInstance == null) meshInstance = sharedMesh ?? new Mesh(); sharedMesh = meshInstance; return meshInstance; }
			set { meshInstance = value; sharedMesh = value; }
		}
	}

	public class Shader : Object
	{
		/// <summary>
		/// Any name gives a new shader here, unlike Unity, which returns null for a shader it can't
		/// find.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Texture : Object
	{
		public int width, height;
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; name = ""; }
	}

	public class Material : Object
	{
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
		public Shader shader;
		public Texture mainTexture;

		public Material(Shader shader) { this.shader = shader; name = shader == null ? "" : shader.name; }

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Color GetColor(string propertyName) { Color c; return colors.TryGetValue(propertyName, out c) ? c : Color.white; }
		public void SetColor(string propertyName, Color value) { colors[propertyName] = value; }
		public void SetFloat(string propertyName, float value) { floats[propertyName] = value; }
		public void SetTextureOffset(string propertyName, Vector2 offset) { offsets[propertyName] = offset; }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material material;
		public Material[] materials = new Material[0];
	}

	public class MeshRenderer : Renderer { }
	public class ClothRenderer : Renderer
	{
		public bool pauseWhenNotVisible = true;
	}

	public class SkinnedMeshRenderer : Renderer
	{
		public Transform[] bones = new Transform[0];
		public Mesh sharedMesh;
	}

	public class Light : Behaviour
	{
		public Color color = Color.white;
		public float intensity = 1;
	}

	public class Skybox : Behaviour
	{
		public Material material;
	}

	public class ParticleEmitter : Component
	{
		public bool emit = true;
		public float minEmission, maxEmission;
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60;

		/// <summary>
		/// The first enabled camera in the scene counts as main here, unlike Unity, which looks for
		/// a camera tagged MainCamera.
		/// </summary>
		public static Camera main
		{
			get
			{
				foreach (GameObject go in Engine.scene)
				{
					if (go.destroyed || !go.active) continue;
					Camera c = go.GetComponent<Camera>();
					if (c != null && c.enabled) return c;
				}
				return null;
			}
		}
		public static Camera mainCamera { get { return main; } }

		public float aspect { get { return (float)Screen.width / Screen.height; } }

		// A ray from the camera through a screen point (pixels, origin bottom-left).
		public Ray ScreenPointToRay(Vector3 position)
		{
			float h = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			float sx = (position.x / Screen.width * 2 - 1) * h * aspect;
			float sy = (position.y / Screen.height * 2 - 1) * h;
			Vector3 local = new Vector3(sx, sy, 1);
			// The ray starts at the camera's position here, whereas Unity starts it on the near
			// clip plane.
			return new Ray(transform.position, transform.rotation * local);
		}
	}

	public enum WrapMode { Loop }

	public struct Keyframe
	{
		public float time, value, inTangent, outTangent;
		public Keyframe(float time, float value, float inTangent, float outTangent) { this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; }
	}

	public class AnimationCurve
	{
		public Keyframe[] keys;
		public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }
	}

	public class AnimationClip : Object
	{
		internal readonly List<KeyValuePair<string, AnimationCurve>> curves = new List<KeyValuePair<string, AnimationCurve>>();
		public void SetCurve(string relativePath, System.Type type, string propertyName, AnimationCurve curve)
		{
			curves.Add(new KeyValuePair<string, AnimationCurve>(relativePath + "/" + type.Name + "." + propertyName, curve));
		}
	}

	public class Animation : Behaviour
	{
		internal readonly Dictionary<string, AnimationClip> clips = new Dictionary<string, AnimationClip>();
		public WrapMode wrapMode;
		public void AddClip(AnimationClip clip, string newName) { clips[newName] = clip; }
		/// <summary>
		/// Reports whether a clip was added under that name but animates nothing, whereas Unity
		/// plays the clip.
		/// </summary>
		public bool Play(string animation) { return clips.ContainsKey(animation); }
	}

	public class InteractiveCloth : Component
	{
		public Mesh mesh;
		public float pressure;
		public bool enabled = true;
	}

	public enum ConfigurableJointMotion { Locked }

	public struct SoftJointLimit
	{
		public float limit, spring, damper;
	}

	public class ConfigurableJoint : Component
	{
		public Rigidbody connectedBody;
		public ConfigurableJointMotion xMotion, yMotion, zMotion, angularXMotion, angularYMotion, angularZMotion;
		public SoftJointLimit linearLimit, angularZLimit, highAngularXLimit, lowAngularXLimit;
	}
}
