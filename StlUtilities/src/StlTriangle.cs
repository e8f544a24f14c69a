/*
 * Holds one STL facet as three vertices and a normal. Create and Extract convert it to and from
 * plain values, and ComputeNormal recalculates the normal from the vertices.
 */
using System;
using StlUtilities.Mathematics;

namespace StlUtilities
{
    public class StlTriangle
    {
        public readonly Point3[] Vertices = new Point3[3];

        public Vector3 Normal;

        public static StlTriangle Create(Point3 vertex1, Point3 vertex2, Point3 vertex3,
            Vector3 normal)
        {
            StlTriangle tri = new StlTriangle();
            tri.Vertices[0] = vertex1;
            tri.Vertices[1] = vertex2;
            tri.Vertices[2] = vertex3;
            tri.Normal = normal;
            return tri;
        }

        public static Tuple<Point3, Point3, Point3, Vector3> Extract(StlTriangle triangle)
        {
            return new Tuple<Point3, Point3, Point3, Vector3>(triangle.Vertices[0], triangle.Vertices[1], triangle.Vertices[2], triangle.Normal);
        }

        public void ComputeNormal()
        {
            // The normal is the normalized cross product of the edges v0−v1 and v0−v2, so its
            // direction follows the vertex winding order.
            var a = Vertices[0].Subtract(Vertices[1]);
            var b = Vertices[0].Subtract(Vertices[2]);
            Normal = a.Cross(b).Normalize();
        }
    }
}
