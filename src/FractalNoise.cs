using UnityEngine;

/// <summary>
/// Fractal sums of 2D gradient (Perlin) noise. h sets how fast finer octaves fade, lacunarity the
/// frequency step between octaves, and a fractional octave count adds part of one more octave.
/// </summary>
public class FractalNoise {
	private float[] exponents;
	private float lacunarity;
	private float octaves;
	private int[] perm = new int[512];
	
	public FractalNoise(float h, float lacunarity, float octaves){
		this.lacunarity = lacunarity;
		this.octaves = octaves;
		
		exponents = new float[(int)octaves + 1];
		float frequency = 1.0f;
		for(int i = 0; i < exponents.Length; i++){
			exponents[i] = Mathf.Pow(frequency, -h);
			frequency *= lacunarity;
		}
		
		// A fixed seed, so every instance and every run gives the same noise.
		System.Random random = new System.Random(0);
		for(int i = 0; i < 256; i++) perm[i] = i;
		for(int i = 255; i > 0; i--){
			int j = random.Next(i + 1);
			int swap = perm[i];
			perm[i] = perm[j];
			perm[j] = swap;
		}
		for(int i = 0; i < 256; i++) perm[i + 256] = perm[i];
	}
	
	/// <summary>
	/// Rough where the value is high and smooth where it is low; offset raises every octave's
	/// signal before it is weighted.
	/// </summary>
	public float HybridMultifractal(float x, float y, float offset){
		float result = (Noise(x, y) + offset) * exponents[0];
		float weight = result;
		x *= lacunarity;
		y *= lacunarity;
		
		int i;
		for(i = 1; i < (int)octaves; i++){
			if(weight > 1.0f) weight = 1.0f;
			float signal = (Noise(x, y) + offset) * exponents[i];
			result += weight * signal;
			weight *= signal;
			x *= lacunarity;
			y *= lacunarity;
		}
		
		float remainder = octaves - (int)octaves;
		result += remainder * Noise(x, y) * exponents[i];
		return result;
	}
	
	/// <summary>
	/// About -1 to 1, and 0 on whole-number points.
	/// </summary>
	private float Noise(float x, float y){
		int xi = Mathf.FloorToInt(x);
		int yi = Mathf.FloorToInt(y);
		float xf = x - xi;
		float yf = y - yi;
		xi &= 255;
		yi &= 255;
		
		float u = Fade(xf);
		float v = Fade(yf);
		int a = perm[xi] + yi;
		int b = perm[xi + 1] + yi;
		
		float bottom = Mathf.Lerp(Grad(perm[a], xf, yf), Grad(perm[b], xf - 1, yf), u);
		float top = Mathf.Lerp(Grad(perm[a + 1], xf, yf - 1), Grad(perm[b + 1], xf - 1, yf - 1), u);
		return Mathf.Lerp(bottom, top, v);
	}
	
	private static float Fade(float t){
		return t * t * t * (t * (t * 6 - 15) + 10);
	}
	
	/// <summary>
	/// Dot product with one of eight gradient directions picked by the hash.
	/// </summary>
	private static float Grad(int hash, float x, float y){
		switch(hash & 7){
			case 0: return x + y;
			case 1: return -x + y;
			case 2: return x - y;
			case 3: return -x - y;
			case 4: return x;
			case 5: return -x;
			case 6: return y;
			default: return -y;
		}
	}
}
