using System;
using UnityEngine;

/// <summary>
/// The player's body. Each frame it casts the cursor ray along its forward and keeps the hits, nearest
/// first, for the cursor queries in Utils.
/// </summary>
public class PlayerBody : MonoBehaviour {
    private const int MAX_RAYCAST_HITS = 16;
    private const float RAYCAST_DISTANCE = 100f;

    private static readonly RaycastHitComparer raycastHitComparer = new();

    public readonly RaycastHit[] raycastHits = new RaycastHit[MAX_RAYCAST_HITS];
    public int raycastHitsCount;

    private void Awake() {
        PiperMain.p.game.playerObject = this;
    }

    private void Update() {
        raycastHitsCount = Physics.RaycastNonAlloc(transform.position, transform.forward, raycastHits, RAYCAST_DISTANCE);
        Array.Sort(raycastHits, 0, raycastHitsCount, raycastHitComparer);
    }
}
