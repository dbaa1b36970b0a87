// Stand-in for UnityEngine: built-in components and assets (camera, renderer, collider, physics ray casts, audio, particles, material, texture, text).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float orthographicSize = 6.4f;
		public float depth;
		public float aspect => (float)Screen.width / Screen.height;

		/// <summary>
		/// Handles only an orthographic full-screen camera; Unity also projects perspective cameras
		/// and viewport rects.
		/// </summary>
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			var local = new Vector3((p.x / Screen.width * 2 - 1) * orthographicSize * aspect, (p.y / Screen.height * 2 - 1) * orthographicSize, p.z);
			return transform.position + transform.rotation * local;
		}

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			var local = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			return new Vector3((local.x / (orthographicSize * aspect) + 1) / 2 * Screen.width, (local.y / orthographicSize + 1) / 2 * Screen.height, local.z);
		}

		public Ray ScreenPointToRay(Vector3 p) => new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, 0)), transform.rotation * Vector3.forward);
	}

	public class Renderer : Component
	{
		Material shared = new Material { name = "Default", mainTexture = new Texture() };
		[NonSerialized] bool instanced;

		public Material sharedMaterial { get => shared; set => shared = value; }

		public Material material
		{
			get
			{
				if (!instanced && shared != null)
					shared = (Material)Object.Instantiate(shared);
				instanced = true;
				return shared;
			}
			set
			{
				shared = value;
				instanced = true;
			}
		}

		/// <summary>
		/// A unit square scaled by lossyScale, flat and unrotated; Unity uses the mesh's
		/// world-space bounds.
		/// </summary>
		public Bounds bounds
		{
			get
			{
				var s = transform.lossyScale;
				return new Bounds(transform.position, new Vector3(Math.Abs(s.x), Math.Abs(s.y), 0));
			}
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class Collider : Component
	{
		public bool enabled = true;
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public float distance;
		public Collider collider;
		public Transform transform => collider.transform;
	}

	public static class Physics
	{
		/// <summary>
		/// Boxes are tested unrotated and hits sorted by distance; Unity honours collider rotation
		/// and leaves RaycastAll order unspecified.
		/// </summary>
		public static RaycastHit[] RaycastAll(Ray ray, float distance = float.PositiveInfinity)
		{
			var hits = new List<RaycastHit>();
			foreach (var g in Engine.objects)
				if (g.activeInHierarchy)
					foreach (var box in g.components.OfType<BoxCollider>())
					{
						var c = box.transform.TransformPoint(box.center);
						var s = Vector3.Scale(box.size, box.transform.lossyScale);
						float[] o = { ray.origin.x, ray.origin.y, ray.origin.z }, d = { ray.direction.x, ray.direction.y, ray.direction.z };
						float[] lo = { c.x - Math.Abs(s.x) / 2, c.y - Math.Abs(s.y) / 2, c.z - Math.Abs(s.z) / 2 }, hi = { c.x + Math.Abs(s.x) / 2, c.y + Math.Abs(s.y) / 2, c.z + Math.Abs(s.z) / 2 };
						float near = float.NegativeInfinity, far = float.PositiveInfinity;
						bool hit = box.enabled && s.x != 0 && s.y != 0;
						for (int i = 0; hit && i < 3; i++)
							if (Math.Abs(d[i]) < 1e-8f)
								hit = o[i] >= lo[i] && o[i] <= hi[i];
							else
							{
								float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
								near = Math.Max(near, Math.Min(t1, t2));
								far = Math.Min(far, Math.Max(t1, t2));
								hit = near <= far;
							}
						if (hit && near >= 0 && near <= distance)
							hits.Add(new RaycastHit { point = ray.origin + ray.direction * near, distance = near, collider = box });
					}
			return hits.OrderBy(h => h.distance).ToArray();
		}
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1, pitch = 1;
		public bool loop;

		/// <summary>
		/// Plays nothing in this stub; Unity starts the clip.
		/// </summary>
		public void Play()
		{
		}
	}

	public class AudioClip : Object
	{
	}

	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }
		/// <summary>
		/// Only sets a flag that never clears, unlike Unity.
		/// </summary>
		public void Play() => isPlaying = true;
	}

	public class ParticleEmitter : Component
	{
		public bool emit;
	}

	public class Material : Object
	{
		public Texture mainTexture;
		Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();

		public void SetTextureOffset(string propertyName, Vector2 offset) => offsets[propertyName] = offset;

		internal override Object Copy()
		{
			var m = (Material)base.Copy();
			m.offsets = new Dictionary<string, Vector2>(offsets);
			return m;
		}
	}

	public class Texture : Object
	{
		public int width = 1, height = 1;
	}

	public class TextAsset : Object
	{
		public TextAsset(string text)
		{
			this.text = text;
		}

		public string text { get; }
	}
}
