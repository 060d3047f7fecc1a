// Stand-in for the buoyancy package's floating-body component (BuoyancyForce, BuoyancyQuality): plain settings, no fluid simulation.
using UnityEngine;

public enum BuoyancyQuality { Low, Medium, High }

public class BuoyancyForce : MonoBehaviour
{
    public float WeightFactor = 1f;
    public BuoyancyQuality Quality = BuoyancyQuality.Medium;
    public Collider BuoyancyCollider;
}
