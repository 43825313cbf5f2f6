// Stand-in for Pigeon Coop Toolkit's trail renderers (a bought plug-in): components that hold their settings; nothing is drawn.
using UnityEngine;

namespace PigeonCoopToolkit.Effects.Trails {
	[System.Serializable]
	public class PCTrailRendererData {
		public Gradient ColorOverLife;
	}

	public class PCTrailPoint {
		public Vector3 Position;
		public virtual void Update(float deltaTime) { }
	}

	public class TrailRenderer_Base : MonoBehaviour {
		public PCTrailRendererData TrailData = new PCTrailRendererData();
		public bool Emit = true;
	}
}
