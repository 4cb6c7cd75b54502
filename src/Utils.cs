/*
 * Shared helpers for placement and HUD code: terrain sphere casts and plane intersection for
 * fitting pipes against surfaces, walks up and down the transform hierarchy, queries on the
 * player's cached raycast hits, position lookups of connection points in the world's slabs, time
 * strings, and bit reinterpretation between int, uint and float. PlacementInfo is the common
 * result type; a fresh one has valid false, which several methods return to signal no result.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using UnityEngine;

/// <summary>
/// Class <c>Utils</c> containing a bag of miscellaneous utility functions/procedures.
/// </summary>
public static class Utils {
    public static Vector3 INVALID_VECTOR3 = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
    public class PlacementInfo {
        public bool valid;
        public Vector3 normal;
        public Vector3 position;
        public PlacementTargetProvider.PlacementTypes placeTypes;
    }

    /**
   * the answer depends on the surface orientation as follow:
   * -------/        \-------
   *     ^           ^      
   *  obstructs    does not obstruct
   */
    public static PlacementInfo GetObstructingNormal(Vector3 origin, Vector3 target, float pipeRadius) {
        // Casts a sphere of pipeRadius from origin toward target, limited to the Terrain layer and
        // to the distance between the points; on a hit, the hit point and the surface normal are
        // returned as valid.
        var info = new PlacementInfo();
        var diff = target - origin;
        var distance = diff.magnitude;

        if (Physics.SphereCast(origin, pipeRadius, diff / distance, out var hit, distance,
                LayerMask.GetMask("Terrain"))) {
            info.normal = hit.normal;
            info.position = hit.point;
            info.valid = true;
        }

        return info;
    }

    public static PlacementInfo FindNearestPlaneIntersectionPoint(Vector3 buildingFromPos, PlacementInfo info, Vector3 referencePoint, float pipeRadius,
        float placementHeight) {
        var invalid = new PlacementInfo() { valid = false };
        // The backward cast runs from the building position to the candidate point to find the
        // terrain surface in the way.
        var backwards = GetObstructingNormal(buildingFromPos, info.position, pipeRadius);
        if (!backwards.valid) return invalid;

        var sOne = backwards.normal;
        var sTwo = info.normal;
        var dot = Vector3.Dot(sOne, sTwo);
        // Rejects surfaces whose normals are less than 90 degrees apart; only surfaces whose
        // normals are at least a right angle apart give a placement line.
        if (dot > 0.0f) return invalid;

        // The two offset planes meet along a line parallel to the cross product of their normals;
        // a near-zero cross product means parallel planes, which have no single line.
        var direction = Vector3.Cross(sOne, sTwo);
        if (direction.sqrMagnitude < 1e-8f) return invalid;
        direction.Normalize();

        // Each plane is shifted along its normal, the obstructing one by pipeRadius and the target
        // one by placementHeight, and is stored as n·x = d.
        var sep_dist0 = Vector3.Dot(sOne, backwards.position + sOne * pipeRadius);
        var sep_dist1 = Vector3.Dot(sTwo, info.position + sTwo * placementHeight);

        var dot00 = Vector3.Dot(sOne, sOne);
        var dot01 = Vector3.Dot(sOne, sTwo);
        var dot11 = Vector3.Dot(sTwo, sTwo);
        // Solves n1·x = d0 and n2·x = d1 for x = p0·n1 + p1·n2, the point on the line nearest the
        // origin.
        var denom = dot00 * dot11 - dot01 * dot01;
        if (Mathf.Abs(denom) < 1e-8f) return invalid;
        var p0 = (sep_dist0 * dot11 - sep_dist1 * dot01) / denom;
        var p1 = (sep_dist1 * dot00 - sep_dist0 * dot01) / denom;

        var intersectionPos = p0 * sOne + p1 * sTwo;

        // Projects referencePoint onto the line, so the result is the point on the line closest to
        // it; the reported normal is the obstructing surface's normal.
        var t = Vector3.Dot(referencePoint - intersectionPos, direction);
        var result = new PlacementInfo();
        result.position = intersectionPos + t * direction;
        result.normal = backwards.normal;
        result.valid = true;

        return result;
    }

    /** Aligns an object to rest at a given angle to the normal vector. In addition, it is rotated once more to reflect
   * the fact that in 3d-space, the Z axis of a pipe is along the pipe whereas in U3D the Z axis is out of the surface
   */
    public static Vector3 alignObjectToSurface(Vector3 surfaceNormal) {
        // LookRotation points Z along the normal, and the extra 90 degree turn about X leaves the
        // object's Y axis along the normal; the result is returned as Euler angles.
        var targetRotation = Quaternion.LookRotation(surfaceNormal, Vector3.up);
        targetRotation *= Quaternion.Euler(90f, 0, 0);
        return targetRotation.eulerAngles;
    }

    /** Given an arbitrary game object, finds the nearest parent which has an associated PropBehaviour script */
    public static PropBehaviour getPropBehaviour(Transform obj) {
        var prop = obj.GetComponent<PropBehaviour>();
        if (prop != null) return prop;
        if (obj.parent == null) return null;
        return getPropBehaviour(obj.parent);
    }

    public static T getPropBehaviour<T>(Transform obj) where T : class {
        var prop = getPropBehaviour(obj);
        if (prop == null) return null;
        // Returns null when the nearest PropBehaviour is not a T; the search does not continue to
        // further ancestors.
        return prop as T;
    }

    public static List<T> getComponentsInChildrenFixedOrderIncludingDisabled<T>(GameObject obj) where T : class {
        var results = new List<T>();

        // Depth-first pre-order: an object's own components come before its children's, and
        // children are visited in transform index order, so the order is stable and inactive
        // children are still visited.
        void process(GameObject current) {
            foreach (var comp in current.GetComponents<T>()) {
                results.Add(comp);
            }

            for (var i = 0; i < current.transform.childCount; i++) {
                process(current.transform.GetChild(i).gameObject);
            }
        }

        process(obj);
        return results;
    }

    public static GameObject findByName(GameObject obj, string name) {
        // Searches descendants only, not obj itself, depth-first in child index order, and returns
        // the first match.
        GameObject process(GameObject current) {
            for (var i = 0; i < current.transform.childCount; i++) {
                var gameObject = current.transform.GetChild(i).gameObject;
                if (gameObject.name == name) return gameObject;
                var res = process(gameObject);
                if (res != null) return res;
            }

            return null;
        }

        return process(obj);
    }

    /** Determines the prop under the cursor (casting a ray with a maximum length of maxDist being cast) */
    public static PropBehaviour CheckPropUnderCursor(float maxDist) {
        var body = PiperMain.p.game.playerObject;
        if (body.raycastHitsCount == 0) return null;
        // Only the first entry of the player's hit buffer is considered; if that hit is beyond
        // maxDist the result is null rather than the next hit.
        var hit = body.raycastHits[0];
        if (hit.distance > maxDist) return null;
        return getPropBehaviour(hit.transform);
    }

    /** Converts a given (h, s, v) value to an rgb color */
    public static Color HSVToRGB(float h, float s, float v) {
        if (s == 0)
            return new Color(v, v, v);

        // h is in degrees and split into six 60 degree sectors; h = 150 gives sector 2 with
        // fractional 0.5, so t = v(1 - 0.5s) and the color is (p, v, t).
        var sectorF = h / 60f;
        var sector = Mathf.FloorToInt(sectorF);
        var fractional = sectorF - sector;

        var p = v * (1f - s);
        var q = v * (1f - s * fractional);
        var t = v * (1f - s * (1f - fractional));

        switch (sector) {
            case 0: return new Color(v, t, p);
            case 1: return new Color(q, v, p);
            case 2: return new Color(p, v, t);
            case 3: return new Color(p, q, v);
            case 4: return new Color(t, p, v);
            default: return new Color(v, p, q);
        }
    }

    public static PlacementInfo GetAttachSurfaceAtCursor(float maxDist) {
        var body = PiperMain.p.game.playerObject;
        var info = new PlacementInfo();

        var index = -1;
        // Picks the first hit whose collider has a PlacementTargetProvider; the distance limit is
        // applied only to that hit.
        for (var i = 0; i < body.raycastHitsCount; i++) {
            if (body.raycastHits[i].collider.GetComponent<PlacementTargetProvider>() != null) {
                index = i;
                break;
            }
        }

        if (index == -1) {
            return info;
        }

        var hit = body.raycastHits[index];
        if (hit.distance > maxDist) return info;

        var provider = hit.collider.GetComponent<PlacementTargetProvider>();
        if (provider == null) return info;

        info.normal = provider.GetPlacementNormal(hit.normal);
        info.position = provider.GetPlacementPosition(hit.point);
        info.valid = true;
        info.placeTypes = provider.AllowedPlacementTypes;
        return info;
    }

    public static unsafe ConnectionPoint* FindUnconnectedPointAt(World world, Vector3 pos) {
        for (var i = 0; i < world.connectionPoints.slabs.size; i++) {
            var pt = world.connectionPoints.slabs.get(i);
            // Linear scan over allocated slots; returns the first free point within 0.01 units of
            // pos, or null.
            if (!pt->slabHeader.allocated || pt->connectedTo != null) continue;
            var dv = pt->getPosition(world);
            if ((pos - dv).magnitude >= 1e-2f) continue;
            return pt;
        }

        return null;
    }

    public static unsafe ConnectionPoint* FindConnectedPointAt(World world, Vector3 pos) {
        for (var i = 0; i < world.connectionPoints.slabs.size; i++) {
            var pt = world.connectionPoints.slabs.get(i);
            if (!pt->slabHeader.allocated || pt->connectedTo == null) continue;
            var dv = pt->getPosition(world);
            if ((pos - dv).magnitude >= 1e-2f) continue;
            return pt;
        }

        return null;
    }

    /// <summary>
    /// Splits the seconds into 365-day years, days, hours and minutes, emitting each unit only when
    /// the remainder is strictly greater than it: 3725 gives "1h 2m 5s", while exactly 3600 gives
    /// "60m 0s".
    /// </summary>
    public static string formatSecondsAsTime(double seconds) {
        var output = "";
        var current = seconds;
        const int secsInYear = 60 * 60 * 24 * 365;
        if (current > secsInYear) {
            var years = Math.Floor(current / secsInYear);
            current -= years * secsInYear;
            output += $"{years}y ";
        }

        const int secsInDay = 60 * 60 * 24;
        if (current > secsInDay) {
            var days = Math.Floor(current / secsInDay);
            current -= days * secsInDay;
            output += $"{days}d ";
        }

        const int secsInHour = 60 * 60;
        if (current > secsInHour) {
            var hours = Math.Floor(current / secsInHour);
            current -= hours * secsInHour;
            output += $"{hours}h ";
        }

        if (current > 60) {
            var minutes = Math.Floor(current / 60);
            current -= minutes * 60;
            output += $"{minutes}m ";
        }

        output += $"{Math.Floor(current)}s";
        return output;
    }

    public static string FormatSubstrateRichPresenceStatus(double seconds) {
        if (seconds < 60) return "Substrate ready";

        // Truncates to whole minutes, then splits them: 90061 seconds is 1501 minutes, which gives
        // 1 day, 1 hour and 1 minute.
        var totalMinutes = (int)(seconds / 60.0);
        var minutes = totalMinutes % 60;
        var hours = (totalMinutes / 60) % 24;
        var days = totalMinutes / 1440;

        if (days > 0) return $"Substrate in {days}d {hours}h {minutes}m";
        if (hours > 0) return $"Substrate in {hours}h {minutes}m";
        return $"Substrate in {minutes}m";
    }

    public static bool areColinear(Vector3 A, Vector3 B, Vector3 C, float tolerance = 1e-6f)
    {
        Vector3 AB = B - A;
        Vector3 AC = C - A;

        // The cross product's length is |AB||AC| times the sine of the angle between them, so the
        // tolerance scales with the spacing of the points; comparing squared lengths avoids a
        // square root.
        Vector3 cross = Vector3.Cross(AB, AC);
        return cross.sqrMagnitude < tolerance * tolerance;
    }

    /// <summary>
    /// All fields share offset 0, so writing one and reading another reinterprets the same 32 bits
    /// without any conversion.
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    private struct IntFloat {
        [FieldOffset(0)]
        public int intValue;

        [FieldOffset(0)]
        public uint uintValue;

        [FieldOffset(0)]
        public float floatValue;
    }

    public static double fmod(double a, double b) {
        // Floored modulo whose result takes the sign of b, unlike the % operator: fmod(-1, 360) is
        // 359.
        return a - b * Math.Floor(a / b);
    }
    
    public static float fmod(float a, float b) {
        return a - b * MathF.Floor(a / b);
    }

    public static float reinterpretAsFloat(int i) {
        var tmp = new IntFloat();
        tmp.intValue = i;
        return tmp.floatValue;
    }

    public static float reinterpretAsFloat(uint i) {
        var tmp = new IntFloat();
        tmp.uintValue = i;
        return tmp.floatValue;
    }

    /// <summary>
    /// Returns the IEEE 754 bit pattern of f; for example, 1f gives 0x3F800000.
    /// </summary>
    public static int reinterpretAsInt(float f) {
        var tmp = new IntFloat();
        tmp.floatValue = f;
        return tmp.intValue;
    }

    public static uint reinterpretAsUInt(float f) {
        var tmp = new IntFloat();
        tmp.floatValue = f;
        return tmp.uintValue;
    }
}

/** Comparer helper for sorting raycast hits */
public class RaycastHitComparer : IComparer<RaycastHit> {
    public int Compare(RaycastHit x, RaycastHit y) {
        return x.distance.CompareTo(y.distance);
    }
}

/** A struct containing another struct. For usage in hash sets, dictionaries, where the underlying data structure is
 * mutable. */
public class BoxStruct<T> where T : struct {
    /// <summary>
    /// Being a class, the wrapper lets the struct be changed in place through a shared reference
    /// while it is held in a collection.
    /// </summary>
    public T v;

    public BoxStruct(T v) {
        this.v = v;
    }
}
