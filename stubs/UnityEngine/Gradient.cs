// Stand-in for UnityEngine.Gradient (Unity is not present): colour keys and alpha keys blended linearly over time 0..1.
using System.Linq;

namespace UnityEngine {
	public class Gradient {
		GradientColorKey[] m_ColorKeys = { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };
		GradientAlphaKey[] m_AlphaKeys = { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };

		// Reads and writes copies, sorted by time.
		public GradientColorKey[] colorKeys {
			get { return (GradientColorKey[])m_ColorKeys.Clone(); }
			set { m_ColorKeys = value == null ? new GradientColorKey[0] : value.OrderBy(k => k.time).ToArray(); }
		}
		public GradientAlphaKey[] alphaKeys {
			get { return (GradientAlphaKey[])m_AlphaKeys.Clone(); }
			set { m_AlphaKeys = value == null ? new GradientAlphaKey[0] : value.OrderBy(k => k.time).ToArray(); }
		}

		public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys) {
			this.colorKeys = colorKeys;
			this.alphaKeys = alphaKeys;
		}

		// Before the first key and after the last the end key holds; no keys give white / opaque.
		public Color Evaluate(float time) {
			Color c = Color.white;
			GradientColorKey[] ck = m_ColorKeys;
			if (ck.Length > 0) {
				int i = 0;
				while (i < ck.Length && ck[i].time < time) i++;
				if (i == 0) c = ck[0].color;
				else if (i == ck.Length) c = ck[ck.Length - 1].color;
				else c = Color.Lerp(ck[i - 1].color, ck[i].color, Fraction(ck[i - 1].time, ck[i].time, time));
			}
			float alpha = 1f;
			GradientAlphaKey[] ak = m_AlphaKeys;
			if (ak.Length > 0) {
				int i = 0;
				while (i < ak.Length && ak[i].time < time) i++;
				if (i == 0) alpha = ak[0].alpha;
				else if (i == ak.Length) alpha = ak[ak.Length - 1].alpha;
				else alpha = Mathf.Lerp(ak[i - 1].alpha, ak[i].alpha, Fraction(ak[i - 1].time, ak[i].time, time));
			}
			c.a = alpha;
			return c;
		}

		static float Fraction(float t0, float t1, float t) { return t1 > t0 ? (t - t0) / (t1 - t0) : 1f; }
	}
}
