// Stand-in for UnityEngine.Camera (Unity is not present): the camera's settings as holders and real projection math from screen
// pixels into the world, looking down the camera transform's +Z; rendering draws nothing.
using System.Linq;

namespace UnityEngine {
	public enum CameraClearFlags { Skybox, Color }
	public enum RenderingPath { DeferredLighting }

	public sealed class Camera : Behaviour {
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f, farClipPlane = 1000f;
		public bool orthographic;
		public float orthographicSize = 5f;
		public int cullingMask = -1;
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
		public RenderingPath renderingPath;
		public RenderTexture targetTexture;
		float? aspectSet;
		Matrix4x4? worldToCameraSet;

		// The first active, enabled camera tagged "MainCamera".
		public static Camera main {
			get { return Engine.Objects.Where(g => g.activeInHierarchy && g.tag == "MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled); }
		}

		float pixelWidth { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
		float pixelHeight { get { return targetTexture != null ? targetTexture.height : Screen.height; } }
		public float aspect { get { return aspectSet ?? pixelWidth / pixelHeight; } set { aspectSet = value; } }

		// Camera space is right-handed (looking down -Z), as in Unity.
		public Matrix4x4 worldToCameraMatrix {
			get { return worldToCameraSet ?? Matrix4x4.Scale(new Vector3(1f, 1f, -1f)) * Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one).inverse; }
			set { worldToCameraSet = value; }
		}
		public void ResetWorldToCameraMatrix() { worldToCameraSet = null; }

		// z is the distance in front of the camera, in world units.
		public Vector3 ScreenToWorldPoint(Vector3 position) {
			float nx = position.x / pixelWidth * 2f - 1f, ny = position.y / pixelHeight * 2f - 1f;
			float halfHeight = orthographic ? orthographicSize : position.z * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			Vector3 local = new Vector3(nx * halfHeight * aspect, ny * halfHeight, position.z);
			return transform.position + transform.rotation * local;
		}
		// The ray starts on the near plane.
		public Ray ScreenPointToRay(Vector3 position) {
			Vector3 origin = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
			return new Ray(origin, orthographic ? transform.forward : origin - transform.position);
		}

		public void Render() { }
		public bool RenderToCubemap(Cubemap cubemap, int faceMask) { return true; }
	}
}
