using System.Collections.Generic;
using UnityEngine;

namespace Math
{
    /// <summary>
    /// Auxiliary methods to triangulate a convex polygon.
    /// </summary>
    public static class PolygonUtil
    {
        /// <summary>
        /// If the segments length of a line turn is less than this, the miter length shall be set to this.<br/>
        /// Note: This is about 8 degrees.
        /// </summary>
        public const float MITTER_EFFECT_CUTOFF = 0.14285715f;

        /// <summary>
        /// Triangulate a convex polygon "points" given in clockwise order.<br/>
        /// Preconditions: "points" is convex and given in clockwise (or counterclockwise) order.
        /// </summary>
        public static int[] Triangulate(IReadOnlyList<Vector2> points)
        {
            List<int> triangles = new List<int>();

            int vertex_count = points.Count;
            if (vertex_count < 3)
            {
                return triangles.ToArray();
            }

            int[] vertices = new int[vertex_count];

            // each vertex points to the next one (a loop)
            if (Clockwise(points))
            {
                for (int k = 0; k < vertex_count; k++)
                {
                    vertices[k] = k;
                }
            }
            else
            {
                for (int k = 0; k < vertex_count; k++)
                {
                    vertices[k] = vertex_count - 1 - k;
                }
            }

            int count = vertex_count;
            int fail_loop = 2 * count;
            int u_index = count - 1;

            while (count > 2)
            {
                // no solution
                if (fail_loop-- <= 0)
                {
                    return triangles.ToArray();
                }

                int u = u_index;
                if (count <= u)
                {
                    u = 0;
                }

                u_index = u + 1;
                if (count <= u_index)
                {
                    u_index = 0;
                }

                int v = u_index + 1;
                if (count <= v)
                {
                    v = 0;
                }

                if (IsEar(u, u_index, v, count, vertices, points))
                {
                    int index_u = vertices[u];
                    int index_u_index = vertices[u_index];
                    int index_v = vertices[v];

                    // output triangle
                    triangles.Add(index_u);
                    triangles.Add(index_u_index);
                    triangles.Add(index_v);

                    // delete current vertex
                    for (int s = u_index, t = u_index + 1; t < count; s++, t++)
                    {
                        vertices[s] = vertices[t];
                    }

                    // a vertex less to process next time
                    count--;
                    fail_loop = 2 * count;
                }
            }

            triangles.Reverse();
            return triangles.ToArray();
        }

        /// <summary>
        /// Return true if 2D polygon is given in clockwise winding order.<br/>
        /// Precondition: The points define a convex polygon.
        /// </summary>
        public static bool Clockwise(IReadOnlyList<Vector2> points)
        {
            int count = points.Count;

            float area = 0;
            for (int i = count - 1, k = 0; k < count; i = k++)
            {
                Vector2 p = points[i];
                Vector2 q = points[k];

                area += (p.x * q.y) - (q.x * p.y);
            }

            return area > 0;
        }

        /// <summary>
        /// Return true if vertex "u" is an ear (triangle).
        /// </summary>
        private static bool IsEar(int u, int v, int w, int pointsLeft, int[] vertices, IReadOnlyList<Vector2> points)
        {
            Vector2 p0 = points[vertices[u]];
            Vector2 p1 = points[vertices[v]];
            Vector2 p2 = points[vertices[w]];

            if (Mathf.Epsilon > (((p1.x - p0.x) * (p2.y - p0.y)) - ((p1.y - p0.y) * (p2.x - p0.x))))
            {
                return false;
            }

            for (int p = 0; p < pointsLeft; p++)
            {
                if ((p == u) || (p == v) || (p == w))
                {
                    continue;
                }

                Vector2 pp = points[vertices[p]];

                if (InsideTriangle(p0, p1, p2, pp))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Checks for a pixel being in a triangle.<br/>
        /// Source: https://stackoverflow.com/questions/2049582/how%20-to--determine-if-a-point-is-in-a-2D-triangle
        /// </summary>
        private static bool InsideTriangle(Vector2 a, Vector2 b, Vector2 c, Vector2 p)
        {
            // Compute vectors        
            float v0x = c.x - b.x;
            float v0y = c.y - b.y;

            float v1x = a.x - c.x;
            float v1y = a.y - c.y;

            float v2x = b.x - a.x;
            float v2y = b.y - a.y;

            // Compute perp dot products  
            float d0 = v0x * (p.y - b.y) - v0y * (p.x - b.x);
            float d2 = v2x * (p.y - a.y) - v2y * (p.x - a.x);
            float d1 = v1x * (p.y - c.y) - v1y * (p.x - c.x);

            return (d0 >= 0) && (d1 >= 0) && (d2 >= 0);
        }

        /// <summary>
        /// Creates a mesh-like border for the given shape.<br/>
        /// Simulates antialiasing of borders.<br/>
        /// Vertex positions are returned in clockwise order starting from the interior. <br/>
        /// Source: https://stackoverflow.com/questions/36475492/how-can-i-make-a-thick-polyline-using-triangles
        /// </summary>
        public static Vector2[] GetBorderVertices(IReadOnlyList<Vector2> vertices, float borderWidth, bool closed)
        {
            int count = vertices.Count;
            Vector2[] returnValue = new Vector2[count * 2];

            Vector2 p0, p1, p2, d1, d2, m, prev;
            float dClamp;
            float borderHalf = 0.5f * borderWidth;

            int index = -1;
            int i = 0;
            count--;

            p1 = vertices[0];
            p0 = vertices[count];

            prev = p0 - p1;
            prev.Normalize();

            if (!closed)
            {
                ++i;

                p2 = vertices[1];

                d2 = p2 - p1;
                d2.Normalize();

                m = d2.PerpCopy();
                m *= borderHalf;

                returnValue[++index] = p1 - m; 
                returnValue[++index] = p1 + m; 

                p0 = p1;
                p1 = p2;
                prev = -d2;
            }

            for (; i < count; ++i)
            {
                p2 = vertices[i + 1];

                d1 = p2 - p1;
                d1.Normalize();

                d2 = d1 - prev;
                d2.Normalize();

                m = d2.PerpCopy();

                dClamp = Vector2Util.Dot(d1, d2);

                if (dClamp > MITTER_EFFECT_CUTOFF) // mitter effect
                {
                    m *= (borderHalf / dClamp);
                }
                else if (dClamp < -MITTER_EFFECT_CUTOFF) // mitter effect
                {
                    m *= (borderHalf / -dClamp);
                }
                else
                {
                    m *= (borderHalf / MITTER_EFFECT_CUTOFF);
                }

                returnValue[++index] = p1 - m;
                returnValue[++index] = p1 + m;

                p0 = p1;
                p1 = p2;
                prev = -d1;
            }

            m = new Vector2(0.0f, 0.0f);

            if (closed)
            {
                p2 = vertices[0];

                d1 = p2 - p1;
                d1.Normalize();

                d2 = d1 - prev;
                d2.Normalize();

                m = d2.PerpCopy();

                dClamp = Vector2Util.Dot(d1, d2);

                if (dClamp > MITTER_EFFECT_CUTOFF) // mitter effect
                {
                    m *= (borderHalf / dClamp);
                }
                else if (dClamp < -MITTER_EFFECT_CUTOFF) // mitter effect
                {
                    m *= (borderHalf / -dClamp);
                }
                else
                {
                    if (m == Vector2Util.ZERO)
                    {
                        m = (p2 - p1).PerpCopy();
                        m.Normalize();
                        m *= borderHalf;
                    }
                    else
                    {
                        m *= (borderHalf / MITTER_EFFECT_CUTOFF);
                    }
                }
            }
            else
            {
                d2 = p1 - p0;
                d2.Normalize();

                m = d2.PerpCopy();
                m *= borderHalf;
            }

            returnValue[++index] = p1 - m;
            returnValue[++index] = p1 + m;

            return returnValue;
        }

        /// <summary>
        /// Returns an static array of vectors given from 2D to 3D.
        /// </summary>
        public static Vector3[] To3D(IReadOnlyList<Vector2> vertices2D)
        {
            int size = vertices2D.Count;
            Vector3[] returnValue = new Vector3[size];

            for (int i = 0; i < size; ++i)
            {
                returnValue[i] = vertices2D[i];
            }

            return returnValue;
        }

        /// <summary>
        /// Computes the area (a real value) of a convex polygon.<br/>
        /// Source: https://stackoverflow.com/questions/2792443/finding-the-centroid-of-a-polygon
        /// </summary>
        public static float ComputeArea(IReadOnlyList<Vector2> vertices)
        {
            float area = 0.0f;
            int count = vertices.Count;
            Vector2 p0 = vertices[count - 1];

            for (int i = 0; i < count; ++i)
            {
                Vector2 p1 = vertices[i];
                area += p0.Cross(p1);
                p0 = p1;
            }

            return area / 2.0f;
        }

        /// <summary>
        /// Computes the centroid of a convex polygon.<br/>
        /// Source: https://stackoverflow.com/questions/2792443/finding-the-centroid-of-a-polygon
        /// </summary>
        public static Vector2 ComputeCentroid(IReadOnlyList<Vector2> vertices)
        {
            Vector2 centroid;
            centroid.x = 0.0f;
            centroid.y = 0.0f;

            float area = 0.0f;
            int count = vertices.Count;
            Vector2 p0 = vertices[count - 1];

            for (int i = 0; i < count; ++i)
            {
                Vector2 p1 = vertices[i];
                float triangleArea = p0.Cross(p1);
                area += triangleArea;

                centroid += (p0 + p1) * triangleArea;
                p0 = p1;
            }

            return centroid / (3.0f * area);
        }
    }
}
