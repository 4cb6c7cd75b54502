// Stand-in for the Unity engine: the math types that the game's scripts call, written from those calls.
// The engine's conventions hold: left-handed axes, degrees, Euler angles applied Z, then X, then Y.
using System;

namespace UnityEngine {
    public struct Vector3 {
        public float x, y, z;

        public Vector3(float x, float y, float z) {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 up => new(0, 1, 0);
        public static Vector3 forward => new(0, 0, 1);

        public float sqrMagnitude => x * x + y * y + z * z;
        public float magnitude => MathF.Sqrt(sqrMagnitude);

        /// <summary>
        /// A vector too short to have a direction becomes zero.
        /// </summary>
        public void Normalize() {
            var length = magnitude;
            this = length > 1e-5f ? this / length : default;
        }

        public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;

        public static Vector3 Cross(Vector3 a, Vector3 b) =>
            new(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator -(Vector3 a) => new(-a.x, -a.y, -a.z);
        public static Vector3 operator *(Vector3 a, float d) => new(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator *(float d, Vector3 a) => a * d;
        public static Vector3 operator /(Vector3 a, float d) => new(a.x / d, a.y / d, a.z / d);

        public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
    }

    public struct Quaternion {
        public float x, y, z, w;

        public Quaternion(float x, float y, float z, float w) {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        public static Quaternion identity => new(0, 0, 0, 1);

        public static Quaternion Euler(float x, float y, float z) =>
            AngleAxis(y, Vector3.up) * AngleAxis(x, new Vector3(1, 0, 0)) * AngleAxis(z, Vector3.forward);

        private static Quaternion AngleAxis(float degrees, Vector3 axis) {
            var half = degrees * MathF.PI / 360f;
            axis *= MathF.Sin(half);
            return new Quaternion(axis.x, axis.y, axis.z, MathF.Cos(half));
        }

        public static Quaternion LookRotation(Vector3 forward, Vector3 upwards) {
            // A zero forward falls through to the parallel branch and gives identity, as in Unity,
            // but without the message Unity logs.
            forward.Normalize();
            var right = Vector3.Cross(upwards, forward);
            if (right.sqrMagnitude < 1e-12f) {
                // forward parallel to up: the shortest turn from Vector3.forward to forward.
                var axis = Vector3.Cross(Vector3.forward, forward);
                var w = 1 + forward.z;
                var length = MathF.Sqrt(axis.sqrMagnitude + w * w);
                return new Quaternion(axis.x / length, axis.y / length, axis.z / length, w / length);
            }
            right.Normalize();
            var angles = EulerOfAxes(right, Vector3.Cross(forward, right), forward);
            return Euler(angles.x, angles.y, angles.z);
        }

        public Vector3 eulerAngles => EulerOfAxes(this * new Vector3(1, 0, 0), this * Vector3.up, this * Vector3.forward);

        /// <summary>
        /// The Z-X-Y Euler angles, each in [0, 360), of the rotation that turns the unit axes into
        /// right, up and forward. Looking straight up or down, the whole turn about Y goes to y.
        /// </summary>
        private static Vector3 EulerOfAxes(Vector3 right, Vector3 up, Vector3 forward) {
            var x = MathF.Atan2(-forward.y, MathF.Sqrt(forward.x * forward.x + forward.z * forward.z));
            var looksVertical = MathF.Abs(forward.y) > 0.9999f;
            var y = looksVertical ? MathF.Atan2(-right.z, right.x) : MathF.Atan2(forward.x, forward.z);
            var z = looksVertical ? 0f : MathF.Atan2(right.y, up.y);
            return new Vector3(Wrap(x), Wrap(y), Wrap(z));
        }

        private static float Wrap(float radians) => (radians * Mathf.Rad2Deg % 360f + 360f) % 360f;

        public static Quaternion operator *(Quaternion a, Quaternion b) => new(
            a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
            a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
            a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
            a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

        public static Vector3 operator *(Quaternion q, Vector3 v) {
            var axis = new Vector3(q.x, q.y, q.z);
            return (q.w * q.w - axis.sqrMagnitude) * v + 2 * Vector3.Dot(axis, v) * axis + 2 * q.w * Vector3.Cross(axis, v);
        }
    }

    public static class Mathf {
        public const float Rad2Deg = 180f / MathF.PI;

        public static float Abs(float f) => MathF.Abs(f);
        public static float Atan2(float y, float x) => MathF.Atan2(y, x);
        public static int FloorToInt(float f) => (int)MathF.Floor(f);

        /// <summary>
        /// The signed turn from current to target, in (-180, 180].
        /// </summary>
        public static float DeltaAngle(float current, float target) {
            var delta = ((target - current) % 360f + 360f) % 360f;
            return delta > 180f ? delta - 360f : delta;
        }
    }

    public struct Color {
        public float r, g, b, a;

        public Color(float r, float g, float b) {
            this.r = r;
            this.g = g;
            this.b = b;
            a = 1f;
        }
    }
}
