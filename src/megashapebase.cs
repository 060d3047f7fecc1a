/*
 * Shared types for mesh modifier code: a context struct holding bounds, offset, modifier set and
 * GameObject, and global enums selecting interpolation, normals, painting, repeat, update timing,
 * volumes, weight channels, mesh shapes, texturing and UV direction.
 */
using UnityEngine;

/// <summary>
/// As a struct it is copied on assignment, but go still refers to the same GameObject.
/// </summary>
public struct MegaModContext
{
	public MegaBox3 bbox;
	public Vector3	Offset;
	public MegaModifiers mod;
	public GameObject go;
}

public enum MegaMorphAnimType
{
	Bezier,
	Hermite,
}

public enum MegaNormType
{
	Normals,
	Vertices,
	Average,
}

public enum MegaNormalMethod
{
	Unity,
	Mega,
}

public enum MegaPaintMode
{
	Add,
	Subtract,
	Set,
	Multiply,
}

public enum MegaRepeatMode
{
	Loop,
	Clamp,
	PingPong,
}

public enum MegaRubberType
{
	Custom,
	SoftRubber,
	HardRubber,
	Jelly,
	SoftLatex,
}

public enum MegaShapeBezComputeMode
{
	Old,
	New,
}

public enum MegaShapeEase
{
	Linear,
	Sine,
}

public enum MegaUpdateMode
{
	Update,
	LateUpdate,
	OnRender,
}

public enum MegaVolumeType
{
	Box,
	Sphere,
}

public enum MegaWeightChannel
{
	Red,
	Green,
	Blue,
	Alpha,
	None,
}

public enum MeshShapeType
{
	Fill,
	Tube,
	Box,
	Ribbon,
}

public enum TexturingMode
{
	None,
	Stretched,
	TiledFromBackEnd,
	TiledFromFrontEnd,
}

public enum UVLocation
{
	AlongU,
	ContraU,
	AlongV,
	ContraV,
}
