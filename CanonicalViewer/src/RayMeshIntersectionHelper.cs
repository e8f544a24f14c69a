using System;
using OpenTK;
public static class RayMeshIntersectionHelper
{
    // Function to check if a ray intersects with a mesh and return the intersection point
    public static Vector3 RayMeshIntersection(Vector3 rayOrigin, Vector3 rayDirection, Vector3[] meshTriangles)
    {
        // The array is read as consecutive triples. A leftover vertex would have no triangle to
        // belong to.
        if (meshTriangles.Length % 3 != 0)
            throw new ArgumentException("Mesh triangles array must contain a multiple of 3 vertices.");

        float minDistance = float.MaxValue;
        // When nothing is hit, the result is (0,0,0) rather than a failure. Callers cannot tell a
        // miss from a hit at the origin.
        Vector3 closestIntersection = new Vector3(); // Initialize closest intersection point

        // Iterate over each triangle in the mesh
        for (int i = 0; i < meshTriangles.Length; i += 3)
        {
            Vector3 v0 = meshTriangles[i];     // Vertex 0 of the triangle
            Vector3 v1 = meshTriangles[i + 1]; // Vertex 1 of the triangle
            Vector3 v2 = meshTriangles[i + 2]; // Vertex 2 of the triangle

            Vector3 intersection;
            float distance;

            // Test the ray against the current triangle
            if (RayIntersectsTriangle(rayOrigin, rayDirection, v0, v1, v2, out intersection, out distance))
            {
                // If this intersection is closer than the previously found closest intersection, update it
                if (distance < minDistance)
                {
                    minDistance = distance;
                    closestIntersection = intersection;
                }
            }
        }

        // With a unit-length direction, minDistance is the world distance of the nearest hit.
        return closestIntersection;
    }
    // Function to check if a ray intersects with a triangle and return the intersection point
    private static bool RayIntersectsTriangle(Vector3 rayOrigin, Vector3 rayDirection, 
                                              Vector3 v0, Vector3 v1, Vector3 v2, 
                                              out Vector3 intersection, out float distance)
    {
        const float epsilon = 1e-8f;

        intersection = Vector3.Zero;
        distance = 0.0f;

        // Calculate edges
        Vector3 edge1 = v1 - v0;
        Vector3 edge2 = v2 - v0;

        // Calculate determinant
        Vector3 h = Vector3.Cross(rayDirection, edge2);
        float a = Vector3.Dot(edge1, h);

        // Check if ray and triangle are parallel
        if (a > -epsilon && a < epsilon)
            return false;

        // This is the Möller–Trumbore test. u and v are the barycentric weights of edge1 and
        // edge2, and a hit needs u ≥ 0, v ≥ 0 and u+v ≤ 1.
        float f = 1 / a;
        Vector3 s = rayOrigin - v0;
        float u = f * Vector3.Dot(s, h);

        if (u < 0.0 || u > 1.0)
            return false;

        Vector3 q = Vector3.Cross(s, edge1);
        float v = f * Vector3.Dot(rayDirection, q);

        if (v < 0.0 || u + v > 1.0)
            return false;

        // Calculate intersection point
        float t = f * Vector3.Dot(edge2, q);

        // Hits at or behind the origin are rejected, so only the side the ray points to is
        // searched.
        if (t > epsilon) // Intersection along ray direction
        {
            intersection = rayOrigin + t * rayDirection;
            distance = t;
            return true;
        }

        return false; // No intersection
    }
}
