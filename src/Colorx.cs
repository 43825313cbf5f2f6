/*
 * Builds Unity colours from 0–255 channel values or six-character hex strings, and blends two
 * colours channel by channel with Mathfx easing; both Hex overloads decode each channel through
 * HexToInt.
 */
using UnityEngine;

public class Colorx {

	/// <summary>
	/// Only r, g and b are divided by 255; a must already be 0–1, so RGB(255, 128, 0, 1) gives
	/// about (1, 0.502, 0, 1).
	/// </summary>
	public static Color RGB(float r, float g, float b, float a){
		return new Color(r / 255, g / 255, b / 255, a);	
	}
	
	/// <summary>
	/// Characters 0–5 are read as RR GG BB, high digit × 16 + low: "FF8000" gives r = 255/255 = 1,
	/// g = 128/255 ≈ 0.502, b = 0. A leading '#' is not skipped, and fewer than six characters
	/// throws.
	/// </summary>
	public static Color Hex(string color){
		float r = ((HexToInt(color[1]) + (HexToInt(color[0])*16))) / 255f;
		float g = ((HexToInt(color[3]) + (HexToInt(color[2])*16))) / 255f;
		float b = ((HexToInt(color[5]) + (HexToInt(color[4])*16))) / 255f;
		return new Color(r,g,b,1);
	}
	
	public static Color Hex(string color, float opacity){
		float r = ((HexToInt(color[1]) + (HexToInt(color[0])*16))) / 255f;
		float g = ((HexToInt(color[3]) + (HexToInt(color[2])*16))) / 255f;
		float b = ((HexToInt(color[5]) + (HexToInt(color[4])*16))) / 255f;
		return new Color(r,g,b,opacity);
	}
	
	/// <summary>
	/// Only digits and uppercase A–F are recognised; any other character, lowercase included,
	/// counts as 0.
	/// </summary>
	public static float HexToInt(char hexChar){
		switch(hexChar){
			case '0': return 0;
			case '1': return 1;
			case '2': return 2;
			case '3': return 3;
			case '4': return 4;
			case '5': return 5;
			case '6': return 6;
			case '7': return 7;
			case '8': return 8;
			case '9': return 9;
			case 'A': return 10;
			case 'B': return 11;
			case 'C': return 12;
			case 'D': return 13;
			case 'E': return 14;
			case 'F': return 15;
			default: return 0;
		}
	}
	
	public static Color transparentWhite = new Color(1,1,1,0);
	public static Color transparentBlack = new Color(0,0,0,0);

	public static Color Hermite(Color start, Color end, float value){
		return new Color(Mathfx.Hermite(start.r, end.r, value), 
						 Mathfx.Hermite(start.g, end.g, value),
						 Mathfx.Hermite(start.b, end.b, value),
						 Mathfx.Hermite(start.a, end.a, value));
	}
	
	public static Color Berp(Color start, Color end, float value){
		return new Color(Mathfx.Berp(start.r, end.r, value),
						 Mathfx.Berp(start.g, end.g, value),
						 Mathfx.Berp(start.b, end.b, value),
						 Mathfx.Hermite(start.a, end.a, value));
	}
}
