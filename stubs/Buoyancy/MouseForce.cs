// Stand-in for the buoyancy package's pointer-push component (MouseForce): a type with its enabled flag, no force.
using UnityEngine;

public class MouseForce : MonoBehaviour
{
}
