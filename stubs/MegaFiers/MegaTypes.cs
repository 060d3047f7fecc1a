// Stand-in for MegaFiers' box and modifier stack types (MegaBox3, MegaModifiers), used by MegaModContext in src/megashapebase.cs.
using UnityEngine;

public class MegaBox3
{
}

public class MegaModifiers : MonoBehaviour
{
}
