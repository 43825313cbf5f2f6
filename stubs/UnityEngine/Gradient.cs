// Stand-in for UnityEngine.Gradient (Unity is not present): holds the colour keys and alpha keys it is given; nothing here reads them.
namespace UnityEngine {
	public class Gradient {
		GradientColorKey[] colorKeys;
		GradientAlphaKey[] alphaKeys;

		public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys) {
			this.colorKeys = colorKeys;
			this.alphaKeys = alphaKeys;
		}
	}
}
