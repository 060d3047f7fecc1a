// Stand-in for the buoyancy package's fluid volume component (FluidVolume): a type only.
using UnityEngine;

public class FluidVolume : MonoBehaviour
{
}
