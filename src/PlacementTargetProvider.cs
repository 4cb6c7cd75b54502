using System;
using UnityEngine;

/// <summary>
/// On a collider's GameObject: what may be placed on that surface, and where.
/// </summary>
public class PlacementTargetProvider : MonoBehaviour {
    [Flags]
    public enum PlacementTypes {
        None = 0,
        Pipe = 1 << 0
    }

    public PlacementTypes AllowedPlacementTypes;

    /// <summary>
    /// The surface as it was hit.
    /// </summary>
    public Vector3 GetPlacementNormal(Vector3 hitNormal) {
        return hitNormal;
    }

    public Vector3 GetPlacementPosition(Vector3 hitPoint) {
        return hitPoint;
    }
}
