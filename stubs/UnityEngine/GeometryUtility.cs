// Stand-in for the Unity engine: GeometryUtility (camera frustum tests)
using System;

namespace UnityEngine
{
    public static class GeometryUtility
    {
        /// <summary>Left, right, bottom, top, near, far; normals point into the frustum.</summary>
        public static Plane[] CalculateFrustumPlanes(Camera camera)
        {
            Transform t = camera.transform;
            Vector3 p = t.position, f = t.forward, r = t.right, u = t.up;
            // The planes come from fieldOfView and aspect only, so orthographic or custom
            // projections get perspective planes, unlike Unity, which uses the projection matrix.
            double halfV = camera.fieldOfView * 0.5 * Math.PI / 180.0;
            double halfH = Math.Atan(Math.Tan(halfV) * camera.aspect);
            float ch = (float)Math.Cos(halfH), sh = (float)Math.Sin(halfH);
            float cv = (float)Math.Cos(halfV), sv = (float)Math.Sin(halfV);
            return new Plane[]
            {
                new Plane(r * ch + f * sh, p),
                new Plane(-r * ch + f * sh, p),
                new Plane(u * cv + f * sv, p),
                new Plane(-u * cv + f * sv, p),
                new Plane(f, p + f * camera.nearClipPlane),
                new Plane(-f, p + f * camera.farClipPlane),
            };
        }

        /// <summary>False when the box is wholly behind one of the planes.</summary>
        public static bool TestPlanesAABB(Plane[] planes, Bounds bounds)
        {
            Vector3 c = bounds.center, e = bounds.extents;
            foreach (Plane plane in planes)
            {
                Vector3 n = plane.normal;
                Vector3 corner = new Vector3(c.x + (n.x >= 0f ? e.x : -e.x), c.y + (n.y >= 0f ? e.y : -e.y), c.z + (n.z >= 0f ? e.z : -e.z));
                if (plane.GetDistanceToPoint(corner) < 0f) return false;
            }
            return true;
        }
    }
}
