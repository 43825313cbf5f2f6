/*
 * Represents a color as hue in degrees, saturation, lightness and alpha, and converts to and from
 * Unity's RGBA Color. FromRGBA derives HSL from the channel minimum and maximum. ToRGBA rebuilds
 * each channel through Value at hue offsets of +120, 0 and -120 degrees. The implicit operators
 * let either type stand in for the other.
 */
using UnityEngine;

public struct HSLColor
{
	public float h;
	public float s;
	public float l;
	public float a;

	public HSLColor(float h, float s, float l, float a)
	{
		this.h = h;
		this.s = s;
		this.l = l;
		this.a = a;
	}
	
	public HSLColor(float h, float s, float l)
	{
		this.h = h;
		this.s = s;
		this.l = l;
		this.a = 1f;
	}
	
	public HSLColor( Color c )
	{
		HSLColor temp = FromRGBA( c );
		this.h = temp.h;
		this.s = temp.s;
		this.l = temp.l;
		this.a = temp.a;
	}
	
	public static HSLColor FromRGBA(Color c)
	{
		float h,s,l;
		float a = c.a;
	    float min = Mathf.Min(Mathf.Min(c.r, c.g), c.b);
	    float max = Mathf.Max(Mathf.Max(c.r, c.g), c.b);

	    l = (min + max) / 2f;
	    // Gray input has no spread between channels, so saturation and hue are set to 0, which
	    // also avoids dividing by a zero delta.
	    if(min == max)
	    {
	        s = 0f;
	        h = 0f; //undefined
	    }
	    else
	    {
	        float delta = max - min;
	        s = (l <= 0.5f) ? (delta / (max + min)) : (delta / (2 - (max + min)));
	        h = 0f;

	        if(c.r == max)
	            h = (c.g - c.b) / delta;
	        else if(c.g == max)
	            h = 2 + (c.b - c.r) / delta;
	        else if(c.b == max)
	            h = 4 + (c.r - c.g) / delta;

	        // The sector result is scaled to degrees and wrapped. For example, pure blue (0,0,1)
	        // gives 4, which becomes 240. For (1,0,0.5), red is max and gives -0.5, so -30 wraps
	        // to 330.
	        h = Mathf.Repeat(h * 60, 360);
	    }

	    return new HSLColor(h, s, l, a);
	}
	
	public Color ToRGBA()
	{
	    float r,g,b;
		float a = this.a;
		
	    float h = this.h;
	    float s = this.s;
	    float l = this.l;
	
	    float m1, m2;

	    // m2 is the largest channel value and m1 the smallest, recovered from lightness and
	    // saturation.
	    m2 = (l <= 0.5f) ? (l * (1 + s)) : (l + s - l * s);
	    m1 = 2 * l - m2;

	    if(s == 0f)
	    {
	        r = g = b = l;
	    }
	    else
	    {
	        r = Value(m1, m2, h + 120);
	        g = Value(m1, m2, h);
	        b = Value(m1, m2, h - 120);
	    }

	    return new Color(r, g, b, a);
	}
	
	/// <summary>
	/// Value samples a ramp over hue. It rises from n1 to n2 on 0–60, holds n2 on 60–180, falls
	/// back on 180–240, and is n1 otherwise. For example, hue 30 gives the midpoint.
	/// </summary>
	private static float Value(float n1, float n2, float hue)
	{
	    hue = Mathf.Repeat(hue, 360);
	    if(hue < 60)
	        return n1 + (n2 - n1) * hue / 60;
	    if(hue < 180)
	        return n2;
	    if(hue < 240)
	        return n1 + (n2 - n1) * (240 - hue) / 60;
	    return n1;
	}
	public static implicit operator HSLColor(Color src)
	{
	    return FromRGBA(src);
	}
	
	public static implicit operator Color(HSLColor src)
	{
	    return src.ToRGBA();
	
	}
	
	
}
