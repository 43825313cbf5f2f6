/*
 * Static helpers for Unity objects. Recursive walks set visibility, layer, color, colliders or
 * particle emission on a transform and all its descendants. Other helpers look up components up or
 * down a hierarchy, search by name, parse numbers independent of culture, and read launch state
 * from PlayerPrefs.
 */
using UnityEngine;
using System;
using System.Globalization;

public class Utilityx : MonoBehaviour 
{
	public static bool FirstLaunchOfTheDay()
	{
		// The date is kept as yyyymmdd, so each day has its own value. With nothing stored the
		// default equals today's value, so the first call ever returns false.
		int compareDate = System.DateTime.Today.Year * 10000 + System.DateTime.Today.Month * 100 + System.DateTime.Today.Day;
		int lastLaunch = PlayerPrefs.GetInt("LastLaunchDate", compareDate);
		
		// Returns true when a stored date differs from today's. This method only reads
		// LastLaunchDate and never writes it.
		return (!(compareDate == lastLaunch));
	}
	
	public static bool FirstLaunch()
	{
		// A missing key reads as 0, so this stays true until a nonzero FirstLaunch value is
		// stored.
		int firstLaunch = PlayerPrefs.GetInt("FirstLaunch", 0);
		return (firstLaunch == 0);
	}

	public static void SetVisibility(Transform trans, bool visible)
	{
		Renderer tRend = trans.GetComponent<Renderer>();
		// Only renderers whose state differs are changed. An object without a renderer is passed
		// over, but its children are still visited.
		if (tRend && tRend.enabled != visible) tRend.enabled = visible;

		foreach (Transform t in trans)
		{
			SetVisibility(t, visible);
		}
	}


	public static void SetLayer(Transform trans, int layer)
	{
		trans.gameObject.layer = layer;

		foreach (Transform t in trans)
		{
			SetLayer(t, layer);
		}
	}
	
	public static void SetColor(Transform trans, Color color)
	{
		if (trans.GetComponent<Renderer>()) trans.GetComponent<Renderer>().material.color = color;
		foreach (Transform t in trans) SetColor(t, color);
	}

	public static void SetCollider(Transform trans, bool enabled)
	{
		if (trans.GetComponent<Collider>()) trans.GetComponent<Collider>().enabled = enabled;
		foreach (Transform t in trans) SetCollider(t, enabled);
	}

	public static void EmitRecursively(Transform trans, bool emit)
	{
		if (trans.GetComponent<ParticleSystem>())
		{
			if (emit)
			{
				trans.GetComponent<ParticleSystem>().Play();
			}
			else
			{
				trans.GetComponent<ParticleSystem>().Stop();
			}
		}

		foreach (Transform t in trans) EmitRecursively(t, emit);
	}


	public static T GetComponentUpwardsFrom<T>(GameObject g) where T : Component
	{
		T component;
		
		Transform trans = g.transform;
		// Checks g itself first, then each parent up to the root, and returns null when none has a
		// T.
		while (trans != null)
		{
			component = GetComponentFrom<T>(trans);
			if (component != null)
			{
				return component;
			}
			
			trans = trans.parent;
		}
		
		return null;
	}

	public static T GetComponentFrom<T>(GameObject g) where T : Component
	{
		return (T)g.GetComponent(typeof(T));
	}

	public static T GetComponentFrom<T>(Component c) where T : Component
	{
		return (T)c.GetComponent(typeof(T));
	}

	public static T[] GetComponentsInChildrenFrom<T>(GameObject g) where T : Component
	{
		return ConvertObjectArray<T>(g.GetComponentsInChildren(typeof(T)));
	}
	
	public static T[] ConvertObjectArray<T>(UnityEngine.Object[] objects) where T : UnityEngine.Object
	{
		// Each element is cast to T, and an element of another type throws InvalidCastException.
		return System.Array.ConvertAll<UnityEngine.Object, T>(objects, (o) => {return (T)o;});
	}


	public static Transform FindTransform(Transform trans, string name)
	{
		if(trans.name == name) return trans;

		// GetComponentsInChildren also returns trans itself and skips inactive children by
		// default, so inactive descendants are not searched.
		Transform[] transChildren = trans.GetComponentsInChildren<Transform>();

		foreach(Transform t in transChildren)
		{
			if(t.name == name) return t;
		}

		return null;
	}
	
	public static Transform FindTransformContaining(Transform trans, string name)
	{
		// Case-insensitive substring match, e.g. "arm" matches "LeftArm". The first match is
		// returned, checking trans first.
		if(trans.name.ToLower().Contains(name.ToLower())) return trans;
		
		Transform[] transChildren = trans.GetComponentsInChildren<Transform>();
		
		foreach(Transform t in transChildren)
		{
			if(t.name.ToLower().Contains(name.ToLower())) return t;
		}
		
		return null;
	}

	public static Transform[] FindTransformsContaining(Transform trans, string name)
	{
		System.Collections.Generic.List<Transform> transforms = new System.Collections.Generic.List<Transform>();

		if(trans.name.ToLower().Contains(name.ToLower())) 
		{
			transforms.Add(trans);
		}
		
		Transform[] transChildren = trans.GetComponentsInChildren<Transform>();
		
		foreach(Transform t in transChildren)
		{
			if(t.name.ToLower().Contains(name.ToLower())) 
			{ 
				transforms.Add(t); 
			}
		}
		
		return transforms.ToArray();
	}

	public static T ReplaceComponent<T>(GameObject g) where T: Component
	{
		T oldComponent = g.GetComponent<T>();
		Destroy(oldComponent);
		return g.AddComponent<T>();
	}
	
	public static void RemoveComponent<T>(GameObject g) where T: Component
	{
		T component = g.GetComponent<T>();
		if(component) Destroy(component);
	}

	public static int ActiveChildCount(Transform t)
	{
		int activeChildren = 0;
		
		// Only direct children are counted, and only those active in the hierarchy, so the count
		// is 0 while t's own object is inactive.
		foreach (Transform child in t)
		{
			if (child.gameObject.activeInHierarchy)
			{
				activeChildren++;
			}
		}
		
		return activeChildren;
	}

	public static int ParseInt(string value)
	{
		return int.Parse(value, CultureInfo.InvariantCulture.NumberFormat);
	}
	
	public static int ParseInt16(string value)
	{
		// Int16.Parse throws OverflowException outside -32768..32767, and the result is then
		// widened to int.
		return Int16.Parse(value, CultureInfo.InvariantCulture.NumberFormat);
	}
	
	public static float ParseFloat(string value)
	{
		// InvariantCulture makes "1.5" parse the same on every device, whatever the locale's
		// decimal separator.
		return float.Parse(value, CultureInfo.InvariantCulture.NumberFormat);
	}

	public static string Truncate(string value, int maxLength)
	{
		// "abcdef" with maxLength 3 gives "abc". A negative maxLength makes Substring throw.
		return value.Length <= maxLength ? value : value.Substring(0, maxLength);
	}

	public static float GenerateTextWidth(Mesh mesh, float padding)
	{
		// The width is the mesh's bounding-box size along local x, plus padding.
		return mesh.bounds.size.x + padding;
	}
};
