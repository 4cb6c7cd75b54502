using UnityEngine;

/// <summary>
/// Marks a prop's GameObject; Utils.getPropBehaviour finds it from any of the prop's children.
/// </summary>
public class PropBehaviour : MonoBehaviour { }
