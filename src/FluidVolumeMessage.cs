using UnityEngine;
using UnityEngine.UI;
//***************************************自定义数据***************************************
public struct FluidVolumeMessage{
	/// <summary>
	/// The fluid volume.
	/// </summary>
	public FluidVolume fluidVolume;
	/// <summary>
	/// The collider.
	/// </summary>
	public Collider collider;

	/// <summary>
	/// Pairs a fluid volume with a collider; both are stored as given, unchecked.
	/// </summary>
	public FluidVolumeMessage(FluidVolume fluidVolume, Collider collider){
		this.fluidVolume = fluidVolume;
		this.collider = collider;
	}
}
