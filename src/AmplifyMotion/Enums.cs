/*
 * Declares a serializable three-level Quality enum and an internal none/solid/skinned object kind.
 */
using System;
namespace AmplifyMotion
{
	[Serializable]
	public enum Quality
	{
		Mobile,
		Standard,
		SoftEdge_SM3
	}
}

internal enum AmplifyMotionObjectType
{
	None,
	Solid,
	Skinned
}
