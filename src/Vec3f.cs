/*
 * A plain unmanaged three-float vector for slab-stored props and connection points, added
 * componentwise and converted implicitly to Vector3.
 */
using UnityEngine;

public struct Vec3f {
    public float x, y, z;

    public Vec3f(float x, float y, float z) {
        this.x = x;
        this.y = y;
        this.z = z;
    }

    public static Vec3f operator +(Vec3f a, Vec3f b) => new(a.x + b.x, a.y + b.y, a.z + b.z);

    public static implicit operator Vector3(Vec3f v) => new(v.x, v.y, v.z);
}
