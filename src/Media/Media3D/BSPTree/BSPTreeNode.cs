/*
 * Builds a binary space partitioning tree from triangles and walks it to produce a draw list
 * ordered by an eye point. The constructor picks a splitter, sorts every other triangle to the
 * front or back of its plane, splits triangles that cross it, and recurses on both sides.
 * Triangles in the splitter's plane that face its way stay at the node. CreateDrawList visits the
 * side away from the eye first, so later entries lie nearer the eye. Splitters are flagged on the
 * triangle objects, so that state is shared by every node built from them.
 */
using System;
using System.Windows;
using System.Collections.Generic;
using System.Windows.Media.Media3D;

namespace Dornezo.Windows.Media.Media3D.BSPTree
{
    class BSPTreeNode
    {
        public BSPTreeNode Back { get; set; }
        public BSPTreeNode Front { get; set; }
        public TrianglePrimitive Splitter { get; set; }
        /// <summary>
        /// Triangles held at this node: all of the input when no splitter was chosen, otherwise
        /// those in the splitter's plane that face its way, sorted by descending ZIndex.
        /// </summary>
        List<TrianglePrimitive> polygons = new List<TrianglePrimitive>();

        #region costructor

        /// <summary>
        /// When a splitter is found it is removed from the passed list, so the caller's list is
        /// changed by construction.
        /// </summary>
        public BSPTreeNode(List<TrianglePrimitive> triangles)
        {
            Front = null;
            Back = null;

            // A null result means the set is convex or empty, or holds only triangles already used
            // as splitters, and the node becomes a leaf.
            Splitter = ChooseSplitter(triangles);

            // If the splitter is null, no need to split triangles
            if (Splitter == null)
            {
                polygons.AddRange(triangles);
            }
            else
            {
                // The chosen splitter must not be classified against itself.
                triangles.Remove(Splitter);

                List<TrianglePrimitive> frontList = new List<TrianglePrimitive>();
                List<TrianglePrimitive> backList = new List<TrianglePrimitive>();

                foreach (TrianglePrimitive triangle in triangles)
                {
                    double d;
                    PrimitiveLocation location = Splitter.ClassifyPolygon(triangle);

                    switch (location)
                    {
                        case PrimitiveLocation.Behind:
                            backList.Add(triangle);
                            break;

                        case PrimitiveLocation.Coinciding:
                            // A triangle in the splitter's plane whose normal points the same way
                            // (dot product zero or more) stays at this node; one facing the
                            // opposite way goes to the back subtree.
                            d = Vector3D.DotProduct(triangle.PlaneNormal, Splitter.PlaneNormal);

                            if (d >= 0) 
                            {
                                polygons.Add(triangle);
                            }
                            else 
                            {
                                backList.Add(triangle);
                            }
                            break;

                        case PrimitiveLocation.Infront:
                            frontList.Add(triangle);

                            break;

                        case PrimitiveLocation.Spanning:
                            // Split returns the front pieces at index 0 and the back pieces at
                            // index 1.
                            List<TrianglePrimitive>[] splits = triangle.Split(Splitter);

                            frontList.AddRange(splits[0]);
                            backList.AddRange(splits[1]);
                            break;
                    }
                }

                // The comparator reverses its operands, so higher ZIndex values come first.
                polygons.Sort(delegate (TrianglePrimitive x, TrianglePrimitive y) { return y.ZIndex.CompareTo(x.ZIndex); });

                if (frontList.Count > 0)
                {
                    // Inline sorting...
                    frontList.Sort(delegate(TrianglePrimitive x, TrianglePrimitive y) { return y.ZIndex.CompareTo(x.ZIndex); });
                    // Recursion stops at a child whose set is convex or has no unused splitter
                    // left.
                    Front = new BSPTreeNode(frontList);
                }

                if (backList.Count > 0)
                {
                    // Inline sorting...
                    backList.Sort(delegate(TrianglePrimitive x, TrianglePrimitive y) { return y.ZIndex.CompareTo(x.ZIndex); });
                    Back = new BSPTreeNode(backList);
                }
            }
        }

        #endregion costructor

        #region public methods

        //traverse the tree and create the organized list of polygons
        public void CreateDrawList(Point3D eye, List<TrianglePrimitive> drawList)
        {
            if (Splitter != null)
            {
                // Painter's order: the subtree on the far side of the plane from the eye is
                // emitted first, then this node's triangles, then the eye's side. Example: with
                // the eye in front, the order is Back, Splitter, polygons, Front.
                switch (Splitter.ClassifyPoint(eye))
                {
                    case PointPlaneLocation.Behind:
                        if (Front != null)
                            Front.CreateDrawList(eye, drawList);

                        drawList.Add(Splitter);
                        drawList.AddRange(polygons);

                        if (Back != null)
                            Back.CreateDrawList(eye, drawList);

                        break;

                    // With the eye in the splitter's plane only the two subtrees are emitted; the
                    // splitter and this node's coplanar triangles are not added.
                    case PointPlaneLocation.Coinciding:
                        if (Front != null)
                            Front.CreateDrawList(eye, drawList);
                        if (Back != null)
                            Back.CreateDrawList(eye, drawList);
                        break;

                    case PointPlaneLocation.Infront:
                        if (Back != null)
                            Back.CreateDrawList(eye, drawList);

                        drawList.Add(Splitter);
                        drawList.AddRange(polygons);

                        if (Front != null)
                            Front.CreateDrawList(eye, drawList);

                        break;
                }
            }
            else
            {
                // Leaf node: triangles are emitted in the order they were stored.
                drawList.AddRange(polygons);
            }
        }

        #endregion public methods

        #region private methods

        //choose a triangle to use as a splitter
        private TrianglePrimitive ChooseSplitter(List<TrianglePrimitive> polygons)
        {
            // There is no need to split if polygons form a convex set.
            if (IsConvexSet(polygons))
                return null;

            TrianglePrimitive splitter = null;
            // If there are triangles to begin
            if (polygons.Count > 0)
            {
                    // The middle element is tried first; for 5 triangles that is index 2. If it
                    // was already a splitter, the first unused triangle in list order is taken
                    // instead.
                    splitter = polygons[polygons.Count / 2];

                    // Get a new splitter that isn't use if the
                    // selected splitter was already used.
                    if (splitter.IsSplitter)
                    {
                        splitter = null;

                        foreach (TrianglePrimitive p in polygons)
                        {
                            if (!p.IsSplitter)
                            {
                                splitter = p;
                                break;
                            }
                        }
                    }

                // Mark this triangle as a (used) splitter
                if (splitter != null)
                    splitter.IsSplitter = true;

                // The flag stays set on the triangle, so deeper nodes that receive it will not
                // choose it again.
                return splitter;
            }
            else
            {
                return null;
            }
        }

        //check to see if a list of triangles is a convex set
        private bool IsConvexSet(List<TrianglePrimitive> triangles)
        {
            // Each pair is compared once, asking only whether the earlier triangle is in front of
            // the later one. Lists of zero or one triangle count as convex, and the cost grows
            // with the square of the count.
            for (int i = 0; i < triangles.Count - 1; i++)
            {
                for (int k = i + 1; k < triangles.Count; k++)
                {
                    if (!(triangles[i]).IsInfrontOf(triangles[k]))
                        return false;
                }
            }

            return true;
        }

        #endregion private methods

    }  
}
