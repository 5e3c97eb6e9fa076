// A plain stand-in for the Unity engine, not the engine: its value types, an immediate-mode GUI
// that records the boxes drawn instead of rendering them, and the one physics cast the HUD makes.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public struct Vector3 {
		public float x, y, z;

		public Vector3 (float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 operator + (Vector3 a, Vector3 b) {
			return new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z);
		}

		public override string ToString () {
			return "(" + x + ", " + y + ", " + z + ")";
		}
	}

	public struct Quaternion {
		public float x, y, z, w;

		public static Quaternion identity { get { return new Quaternion { w = 1f }; } }
	}

	public struct Color {
		public float r, g, b, a;

		public Color (float r, float g, float b) {
			this.r = r;
			this.g = g;
			this.b = b;
			a = 1f;
		}

		public static Color white { get { return new Color (1f, 1f, 1f); } }
		public static Color cyan { get { return new Color (0f, 1f, 1f); } }
		public static Color gray { get { return new Color (0.5f, 0.5f, 0.5f); } }

		public override string ToString () {
			return "RGBA(" + r + ", " + g + ", " + b + ", " + a + ")";
		}
	}

	public struct Rect {
		public float x, y, width, height;

		public Rect (float x, float y, float width, float height) {
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}

		public override string ToString () {
			return "(x:" + x + ", y:" + y + ", width:" + width + ", height:" + height + ")";
		}
	}

	public class Texture2D {
		Color pixel;

		public Texture2D (int width, int height) {
		}

		/// <summary>
		/// Keeps only the last colour set, where Unity stores one colour per pixel; Apply does
		/// nothing.
		/// </summary>
		public void SetPixel (int x, int y, Color color) {
			pixel = color;
		}

		public void Apply () {
		}
	}

	public class GUIStyleState {
		public Color textColor;
		public Texture2D background;
	}

	public class GUIStyle {
		public int fontSize;
		public GUIStyleState normal = new GUIStyleState ();

		public GUIStyle () {
		}

		public GUIStyle (GUIStyle other) {
			fontSize = other.fontSize;
			normal.textColor = other.normal.textColor;
			normal.background = other.normal.background;
		}
	}

	public class GUISkin {
		public GUIStyle box = new GUIStyle ();
	}

	public class GUIContent {
		public static GUIContent none = new GUIContent ();
	}

	public static class GUI {
		public static GUISkin skin = new GUISkin ();
		public static Color color = Color.white;
		/// <summary>
		/// The boxes drawn in the last frame, for the host to show.
		/// </summary>
		public static readonly List<(Rect rect, string text, Color color)> boxes = new List<(Rect, string, Color)> ();

		public static void Box (Rect position, string text, GUIStyle style) {
			boxes.Add ((position, text, color));
		}

		public static void Box (Rect position, GUIContent content) {
			// Drops the content and draws an empty-text box styled with skin.box, whereas Unity
			// draws the content.
			Box (position, string.Empty, skin.box);
		}
	}

	public struct RaycastHit {
		public Transform transform;
	}

	public class Collision {
		public GameObject gameObject;
	}

	public static class Physics {
		/// <summary>
		/// Every active object on a layer of the mask whose position lies in the box swept from
		/// center along direction, at most maxDistance. Axis-aligned; objects count as points.
		/// </summary>
		public static RaycastHit[] BoxCastAll (Vector3 center, Vector3 halfExtents, Vector3 direction, Quaternion orientation, float maxDistance, int layerMask) {
			// The orientation argument is never read, so the box is never rotated as Unity's would
			// be, and each hit carries only a transform, not a distance or point.
			float[] c = { center.x, center.y, center.z }, h = { halfExtents.x, halfExtents.y, halfExtents.z }, d = { direction.x, direction.y, direction.z };
			List<RaycastHit> hits = new List<RaycastHit> ();
			foreach (GameObject o in Engine.scene) {
				if (!o.activeSelf || (layerMask & (1 << o.layer)) == 0) {
					continue;
				}
				Vector3 position = o.transform.position;
				float[] p = { position.x, position.y, position.z };
				float from = 0f, to = maxDistance;
				for (int k = 0; k < 3; k++) {
					float offset = p[k] - c[k];
					if (d[k] == 0f) {
						to = Math.Abs (offset) > h[k] ? -1f : to;
					} else {
						float s1 = (offset - h[k]) / d[k], s2 = (offset + h[k]) / d[k];
						from = Math.Max (from, Math.Min (s1, s2));
						to = Math.Min (to, Math.Max (s1, s2));
					}
				}
				if (from <= to) {
					hits.Add (new RaycastHit { transform = o.transform });
				}
			}
			return hits.ToArray ();
		}
	}

	public class SerializeField : Attribute {
	}

	public class AddComponentMenu : Attribute {
		public AddComponentMenu (string menuName) {
		}
	}

	public class RequireComponent : Attribute {
		public RequireComponent (Type requiredComponent) {
		}
	}
}
