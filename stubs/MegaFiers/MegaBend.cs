// Stand-in for MegaFiers' bend modifier (MegaBend): holds the bend angle, no mesh.
using UnityEngine;

public class MegaBend : MonoBehaviour
{
    public float angle;
}
