// Stand-in for the Unity engine: ray and sphere casts against every active Collider. A Collider is the
// engine's plane primitive: a one-sided 10 x 10 square through its transform's position, facing its
// transform's up, hit only from the front. A sphere that already overlaps a plane at the start passes it.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
    public struct RaycastHit {
        public Vector3 point;
        public Vector3 normal;
        public float distance;
        public Collider collider;
        public Transform transform => collider.transform;
    }

    public static class Physics {
        private const float PLANE_HALF_SIZE = 5f;

        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo,
            float maxDistance, int layerMask) {
            hitInfo = Cast(origin, radius, direction, maxDistance, layerMask).OrderBy(hit => hit.distance).FirstOrDefault();
            return hitInfo.collider != null;
        }

        /// <summary>
        /// The hits come in scene order, not by distance.
        /// </summary>
        public static int RaycastNonAlloc(Vector3 origin, Vector3 direction, RaycastHit[] results, float maxDistance) {
            var count = 0;
            foreach (var hit in Cast(origin, 0f, direction, maxDistance, ~0).Take(results.Length)) {
                results[count++] = hit;
            }
            return count;
        }

        private static IEnumerable<RaycastHit> Cast(Vector3 origin, float radius, Vector3 direction,
            float maxDistance, int layerMask) {
            direction.Normalize();
            foreach (var gameObject in GameObject.scene) {
                var collider = gameObject.GetComponent<Collider>();
                if (collider == null || !gameObject.activeInHierarchy || (layerMask & 1 << gameObject.layer) == 0) continue;
                var plane = gameObject.transform;
                var normal = plane.up;
                var approach = Vector3.Dot(direction, normal);
                var height = Vector3.Dot(origin - plane.position, normal);
                if (approach >= 0f || height < radius) continue;
                var distance = (height - radius) / -approach;
                var point = origin + direction * distance - normal * radius;
                var onPlane = point - plane.position;
                if (distance > maxDistance
                    || Mathf.Abs(Vector3.Dot(onPlane, plane.rotation * new Vector3(1, 0, 0))) > PLANE_HALF_SIZE
                    || Mathf.Abs(Vector3.Dot(onPlane, plane.forward)) > PLANE_HALF_SIZE) continue;
                yield return new RaycastHit { point = point, normal = normal, distance = distance, collider = collider };
            }
        }
    }

    public struct LayerMask {
        /// <summary>
        /// The built-in layers at their own indices; a new name takes the next user layer, from 8 on.
        /// </summary>
        private static readonly List<string> layerNames = new() {
            "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", ""
        };

        public static int NameToLayer(string layerName) {
            if (!layerNames.Contains(layerName)) layerNames.Add(layerName);
            return layerNames.IndexOf(layerName);
        }

        public static int GetMask(params string[] layerNames) =>
            layerNames.Aggregate(0, (mask, layerName) => mask | 1 << NameToLayer(layerName));
    }
}
