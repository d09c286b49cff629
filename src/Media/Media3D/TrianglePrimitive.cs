using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media.Media3D;
using System.Windows.Shapes;
using Dornezo.Windows.Media.Media3D.BSPTree;
using System.Windows;
using System.Windows.Media;

namespace Dornezo.Windows.Media.Media3D
{
	/// <summary>
	/// Encapsulates a triangle made up of the 3 vertices contained in the
	/// passed mesh.
	/// </summary>
	internal class TrianglePrimitive
	{
		private const double OneDivThree = 1d / 3d;

			/// <summary>
			/// Initializes a new instance of the <see cref="TrianglePrimitive"/> class.
			/// </summary>
			/// <param name="mesh">The mesh.</param>
			/// <param name="index0">The index zero.</param>
			/// <param name="index1">The index one.</param>
			/// <param name="index2">The index two.</param>
		public TrianglePrimitive(MeshGeometry3D mesh, int index0, int index1, int index2)
		{
			Mesh = mesh;
			this.index0 = index0;
			this.index1 = index1;
			this.index2 = index2;
			vertex0 = mesh.Vertices[index0];
			vertex1 = mesh.Vertices[index1];
			vertex2 = mesh.Vertices[index2];
			IsCulled = vertex0.IsCulled || vertex1.IsCulled || vertex2.IsCulled;
		}
		
		// dummy for the three splitting triangles
		/// <summary>
		/// Initializes a new instance of the <see cref="TrianglePrimitive"/> class.
		/// </summary>
		/// <param name="mesh">The mesh.</param>
		/// <param name="vertex0">The vertex zero.</param>
		/// <param name="vertex1">The vertex one.</param>
		/// <param name="vertex2">The vertex two.</param>
		public TrianglePrimitive(MeshGeometry3D mesh, Vertex vertex0, Vertex vertex1, Vertex vertex2)
		{
			Mesh = mesh;
			int zero = mesh.VertexBuffer.Count;
			index0 = zero;
			index1 = zero+1;
			index2 = zero+2;
			mesh.VertexBuffer.Add(vertex0);
			mesh.VertexBuffer.Add(vertex1);
			mesh.VertexBuffer.Add(vertex2);
			this.vertex0 = vertex0;
			this.vertex1 = vertex1;
			this.vertex2 = vertex2;
			IsCulled = this.vertex0.IsCulled || this.vertex1.IsCulled || this.vertex2.IsCulled;
		}

		private bool isCulled;
		/// <summary>
		/// Gets a value indicating whether this instance is culled.
		/// </summary>
		/// <value><c>true</c> if this instance is culled; otherwise, <c>false</c>.</value>
		public bool IsCulled
		{
			get { return isCulled; }
			private set { isCulled = value; }
		}

		private Material material;
		/// <summary>
		/// Gets or sets the material.
		/// </summary>
		/// <value>The material.</value>
		public Material Material
		{
			get { return material; }
			set { material = value; }
		}
	
		/// <summary>
		/// Weak reference on the geometry model
		/// </summary>
		private WeakReference geometryModel;
	
		/// <summary>
		/// Weak reference on the visual
		/// </summary>
		private WeakReference visual3D;
	
		/// <summary>
		/// Weak reference on the mesh
		/// </summary>
		private WeakReference mesh;

		/// <summary>
		/// Gets the mesh.
		/// </summary>
		/// <value>The mesh.</value>
		public MeshGeometry3D Mesh
		{
			get { return mesh == null ? null : mesh.Target as MeshGeometry3D; }
			private set { mesh = new WeakReference(value); }
		}

		private string name;
		/// <summary>
		/// Gets or sets the name.
		/// </summary>
		/// <value>The name.</value>
		public string Name
		{
			get { return name; }
			set { name = value; }
		}

		private Vector3D normal;
		/// <summary>
		/// Gets the normal.
		/// </summary>
		/// <value>The normal.</value>
		public Vector3D Normal
		{
			get { return normal; }
			private set { normal = value; }
		}

		private int index0;
		public Point UV0
		{
			get { return Mesh.GetNormalizedTexturePoint(index0); }
		}
		private int index1;
		public Point UV1
		{
			get { return Mesh.GetNormalizedTexturePoint(index1); }
		}
		private int index2;
		public Point UV2
		{
			get { return Mesh.GetNormalizedTexturePoint(index2); }
		}

		private Polygon visual;
		public Polygon Visual
		{
			get { return visual; }
			private set { visual = value; }
		}

		/// <summary>
		/// Gets the visual3 D.
		/// </summary>
		/// <value>The visual3 D.</value>
		public Visual3D Visual3D
		{
			get { return visual3D == null ? null : visual3D.Target as Visual3D; }
		}

		private Vector3D planeNormal;
		private double transformedPlaneD;

		private Vertex vertex0;
		private Vertex vertex1;
		private Vertex vertex2;

		// will be true for the splitting polygons
		private bool isSplitter;

		private List<Polygon> visualList;
		public List<Polygon> VisualList
		{
			get { return visualList; }
			set { visualList = value; }
		}

		/// <summary>
		/// Gets the w0.
		/// </summary>
		/// <value>The w0.</value>
		public double W0
		{
			get { return vertex0.W; }
		}

		/// <summary>
		/// Gets the w1.
		/// </summary>
		/// <value>The w1.</value>
		public double W1
		{
			get { return vertex1.W; }
		}

		/// <summary>
		/// Gets the w2.
		/// </summary>
		/// <value>The w2.</value>
		public double W2
		{
			get { return vertex2.W; }
		}

		private double zIndex;
		public double ZIndex
		{
			get { return zIndex; }
			set { zIndex = value; }
		}

		#region internal stuff

		internal bool IsSplitter
		{
			get { return isSplitter; }
			set { isSplitter = value; }
		}

		/// <summary>
		/// Gets the plane normal.
		/// </summary>
		/// <value>The plane normal.</value>
		internal Vector3D PlaneNormal
		{
			get { return planeNormal; }
		}

		// I prefer to move this out of the ray intersection algorithm
		// so we can have a bit more clarity
		/// <summary>
		/// Intersects the ray.
		/// </summary>
		/// <param name="ray">The ray.</param>
		/// <returns></returns>
		public bool IntersectRay(Ray ray)
		{
			double d = ray.IntersectPlane(Normal, transformedPlaneD);
			if (d < 0) // plane is behind
			{
				return false;
			}

			//get point of intersection		
			Point3D PonView = ray.Origin + d * ray.Direction;

			Point3D vertex0 = this.vertex0.TransformedWorldNoScreen;
			Point3D vertex1 = this.vertex1.TransformedWorldNoScreen;
			Point3D vertex2 = this.vertex2.TransformedWorldNoScreen;

			Vector3D OP = vertex0 - PonView;
			Vector3D ON = vertex1 - PonView;
			Vector3D OL = vertex2 - PonView;

			//find edge normals
			// front faces are counter-clockwise as seen from the eye, so along a ray towards the eye t + s is negative inside every edge
			Vector3D normal = Vector3D.CrossProduct(ON, OP);
			normal.Normalize();
			//test point is inside edges
			double s = -Vector3D.DotProduct((Vector3D) ray.Origin, normal);
			double t = Vector3D.DotProduct((Vector3D) PonView, normal);

			if (t + s > 0)
			{
				return false;
			}
			normal = Vector3D.CrossProduct(OL, ON);
			normal.Normalize();
			s = -Vector3D.DotProduct((Vector3D) ray.Origin, normal);
			t = Vector3D.DotProduct((Vector3D) PonView, normal);
			
			if (t + s > 0)
			{
				return false;
			}
			normal = Vector3D.CrossProduct(OP, OL);
			normal.Normalize();
			s = -Vector3D.DotProduct((Vector3D) ray.Origin, normal);
			t = Vector3D.DotProduct((Vector3D) PonView, normal);
			
			if (t + s > 0)
			{
				return false;
			}

			// ignore hits at or very close to the ray origin
			if (d <= 0.000001d)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Gets the visual model.
		/// </summary>
		/// <value>The visual model.</value>
		private GeometryModel3D GeometryModel
		{
			get {
                return geometryModel == null 
                    ? null 
                    : geometryModel.Target as GeometryModel3D;
            }
		}

		public void PrepareForScreen(GeometryModel3D model, Visual3D visual)
		{
			geometryModel = new WeakReference(model);
			visual3D = new WeakReference(visual);
			Name = model.Name + String.Format("[{0},{1},{2}]", index0, index1, index2);
			IsCulled = vertex0.IsCulled || vertex1.IsCulled || vertex2.IsCulled;
			if (IsCulled) return;
			CalculateNormals();

			bool isBackFaceCulled = Vector3D.CrossProduct(vertex1.TransformedWorld - vertex0.TransformedWorld,
			                       vertex2.TransformedWorld - vertex0.TransformedWorld).Z > 0;

			if (model.BackMaterial==null && isBackFaceCulled) 
			{
				IsCulled = true;
			}
			else if (model.BackMaterial!=null && isBackFaceCulled)
			{
				Material = model.BackMaterial;
			}
			else
			{
				Material = model.Material;
			}
			
			if (IsCulled) return;
			
			Point3D p0 = vertex0.TransformedWorld;
			Point3D p1 = vertex1.TransformedWorld;
			Point3D p2 = vertex2.TransformedWorld;

			// smooth seams to avoid anti-aliasing
			if (model.SeamSmoothing!=0)
			{
				Point3D c = new Point3D((vertex0.TransformedWorld.X + vertex1.TransformedWorld.X + vertex2.TransformedWorld.X) * OneDivThree,
						 (vertex0.TransformedWorld.Y + vertex1.TransformedWorld.Y + vertex2.TransformedWorld.Y) * OneDivThree,
						 (vertex0.TransformedWorld.Z + vertex1.TransformedWorld.Z + vertex2.TransformedWorld.Z) * OneDivThree);

				Vector3D n0 = vertex0.TransformedWorld - c;
				n0.Normalize();
				Vector3D n1 = vertex1.TransformedWorld - c;
				n1.Normalize();
				Vector3D n2 = vertex2.TransformedWorld - c;
				n2.Normalize();

				double factor = model.SeamSmoothing * model.SeamSmoothing * (3 - 2 * model.SeamSmoothing);

				p0 = vertex0.TransformedWorld + n0*factor;
				p1 = vertex1.TransformedWorld + n1*factor;
				p2 = vertex2.TransformedWorld + n2*factor;

				// make sure that triangle is still in 2d space
				Vector3D[] vs = new Vector3D[3];

				vs[0] = p1 - p0;
				vs[1] = p2 - p0;
				vs[2] = p2 - p1;
				int minl = 0;
				double mind = Double.PositiveInfinity;
				double maxd = 0;

				for (int i = 0; i < vs.Length;i++)
				{
					Vector3D v = vs[i];
					double l = v.Length;
					if (l < mind)
					{
						minl = i;
						mind = l;
					}
					if (l > maxd)
					{
						maxd = l;
					}
				}
				if (maxd > 3*mind)
				{
					Vector3D v = vs[minl];
					v.Normalize();
					switch (minl)
					{
						case 0:
							p1 = p1 + factor*v;
							p0 = p0 - factor*v;
							break;
						case 1:
							p2 = p2 + factor*v;
							p0 = p0 - factor*v;
							break;
						case 2:
							p2 = p2 + factor*v;
							p1 = p1 - factor*v;
							break;
					}
				}
			}
            
			zIndex = (vertex0.W + vertex1.W + vertex2.W) * OneDivThree;

			if (Visual == null)
			{
				Visual = new Polygon();
			}
			else
			{
				Visual.Points.Clear();
			}

			Visual.Points.Add(new Point(p0.X, p0.Y));
			Visual.Points.Add(new Point(p1.X, p1.Y));
			Visual.Points.Add(new Point(p2.X, p2.Y));

			if (Material != null)
			{
				Fill(model, Lights);
			}
		}

		public void Reset()
		{
			geometryModel = null;
			visual3D = null;
			Mesh = null;
		}

		/// <summary>
		/// Determines the relationship of the point to the plane defined by 
		/// the triangle's vertices.
		/// </summary>
		/// <param name="point">The point.</param>
		/// <returns></returns>
		internal PointPlaneLocation ClassifyPoint(Point3D point)
		{
			return ClassifyPoint(point, true);
		}

		/// <summary>
		/// Classifies the relation between this triangle and the parameter other.
		/// </summary>
		/// <param name="other">The other.</param>
		/// <returns></returns>
		internal PrimitiveLocation ClassifyPolygon(TrianglePrimitive other)
		{
			int pointsInfrontofPlane = 0;
			int pointsBehindPlane = 0;
            
			// Transform point1 of the polygon into 'Result'. Then classifiy
			// the point to the BSP Plane.
			PointPlaneLocation planeLocation = 
				ClassifyPoint(other.vertex0.TransformedWorldNoScreen);
			if(planeLocation == PointPlaneLocation.Infront)
				++pointsInfrontofPlane;
			else if(planeLocation == PointPlaneLocation.Behind)
				++pointsBehindPlane;

			// Do the same for point2
			planeLocation = ClassifyPoint(other.vertex1.TransformedWorldNoScreen);
			if(planeLocation == PointPlaneLocation.Infront)
				++pointsInfrontofPlane;
			else if(planeLocation == PointPlaneLocation.Behind)
				++pointsBehindPlane;

			// Do the same for point3
			planeLocation = ClassifyPoint(other.vertex2.TransformedWorldNoScreen);
			if(planeLocation == PointPlaneLocation.Infront)
				++pointsInfrontofPlane;
			else if(planeLocation == PointPlaneLocation.Behind)
				++pointsBehindPlane;

			if ((pointsInfrontofPlane > 0) && (pointsBehindPlane == 0))
				return PrimitiveLocation.Infront;
			else if ((pointsInfrontofPlane == 0) && (pointsBehindPlane > 0))
				return PrimitiveLocation.Behind;
			else if ((pointsInfrontofPlane == 0) && (pointsBehindPlane == 0))
				return PrimitiveLocation.Coinciding;
			else return PrimitiveLocation.Spanning;
		}

		private List<Light> lights;
		internal List<Light> Lights
		{
			get { return lights; }
			set { lights = value; }
		}

		internal void Fill(GeometryModel3D model, List<Light> lights)
		{
            if (this.Material != null) this.Material.FillTriangle(this, model, lights);
        }

		/// <summary>
		/// Gets the plane intersection.
		/// </summary>
		/// <param name="edge">The edge.</param>
		/// <returns></returns>
		internal Vertex GetPlaneIntersection(Edge edge)
		{
			Vector3D v = edge.Second.TransformedWorldNoScreen - edge.First.TransformedWorldNoScreen;
			Ray r = new Ray(edge.First.TransformedWorldNoScreen, v);

			double d = r.IntersectPlane(this.Normal, transformedPlaneD);

			if (d < 0d || d > 1d) return null;

			Point3D p = (edge.First.TransformedWorldNoScreen + v * d) * edge.First.InvertWorldTransform;
			Vertex ret = new Vertex(p, edge.First.Normal);

			// fake transform to enable interpolation
			ret.Transform(edge.First);

			return ret;
		}

		/// <summary>
		/// Determines whether this triangle primitive is infront of the supplied trianglePrimitive.
		/// </summary>
		/// <param name="trianglePrimitive">The triangle primitive.</param>
		/// <returns>
		/// 	<c>true</c> if [is infrontOf] [the specified triangle primitive]; otherwise, <c>false</c>.
		/// </returns>
		internal bool IsInfrontOf(TrianglePrimitive trianglePrimitive)
		{
			if (trianglePrimitive.ClassifyPoint(vertex0.TransformedWorldNoScreen) == PointPlaneLocation.Behind ||
				trianglePrimitive.ClassifyPoint(vertex1.TransformedWorldNoScreen) == PointPlaneLocation.Behind ||
				trianglePrimitive.ClassifyPoint(vertex2.TransformedWorldNoScreen) == PointPlaneLocation.Behind)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Splits the triangle.
		/// </summary>
		/// <param name="splitter">The splitter triangle positioned behind the return value 0</param>
		/// <returns>an array of two triangle lists.</returns>
		internal List<TrianglePrimitive>[] Split(TrianglePrimitive splitter)
		{
			List<TrianglePrimitive>[] ret = new List<TrianglePrimitive>[2];

			ret[0] = new List<TrianglePrimitive>();
			ret[1] = new List<TrianglePrimitive>();

			List<Vertex> front = new List<Vertex>();
			List<Vertex> back = new List<Vertex>();

			Edge[] edges = new[]
			               	{
			               		new Edge(vertex0, vertex1),
			               		new Edge(vertex1, vertex2),
			               		new Edge(vertex2, vertex0)
			               	};

			foreach (Edge edge in edges)
			{
				PointPlaneLocation l1 = splitter.ClassifyPoint(edge.First.TransformedWorldNoScreen);
				PointPlaneLocation l2 = splitter.ClassifyPoint(edge.Second.TransformedWorldNoScreen);

				// Second vertex is in front of splitter
				if (l2 == PointPlaneLocation.Infront)
				{
					// First vertex is behind splitter
					if (l1 == PointPlaneLocation.Behind)
					{
						Vertex v = splitter.GetPlaneIntersection(edge);
						front.Add(v);
						back.Add(v);
					}
					front.Add(edge.Second);
				}
					// Second vertex is behind splitter
				else if (l2 == PointPlaneLocation.Behind)
				{
					// First vertex is in front of splitter
					if (l1 == PointPlaneLocation.Infront)
					{
						Vertex v = splitter.GetPlaneIntersection(edge);
						front.Add(v);
						back.Add(v);
					}
					back.Add(edge.Second);
				}
				else
				{
					back.Add(edge.Second);
					front.Add(edge.Second);
				}
			}

			if (front.Count == 3)
			{
				CreateNewTriangle(ret[0], front[0], front[1], front[2]);
			}

			else if (front.Count == 4)
			{
				CreateNewTriangle(ret[0], front[0], front[1], front[2]);
				CreateNewTriangle(ret[0], front[3], front[0], front[2]);
			}

			if (back.Count == 3)
			{
				CreateNewTriangle(ret[1], back[0], back[1], back[2]);
			}

			else if (back.Count == 4)
			{
				CreateNewTriangle(ret[1], back[0], back[1], back[2]);
				CreateNewTriangle(ret[1], back[3], back[0], back[2]);
			}

			return ret;
		}
		
		#endregion

		/// <summary>
		/// Calculates the normals.
		/// </summary>
		private void CalculateNormals()
		{
			planeNormal = Vector3D.CrossProduct(
                vertex1.World - vertex0.World,
                vertex2.World - vertex0.World);

			planeNormal.Normalize();

			Vector3D normal = planeNormal * vertex0.WorldTransform;
			normal.Normalize();
			Normal = normal;

			double d = - vertex0.TransformedWorldNoScreen.X * Normal.X
			           - vertex0.TransformedWorldNoScreen.Y * Normal.Y
			           - vertex0.TransformedWorldNoScreen.Z * Normal.Z;

			transformedPlaneD = d;
			
			// replace the empty (zero) normals of vertices that have none
			if (vertex0.Normal == new Vector3D())
			{
				vertex0.Normal = planeNormal;
				vertex0.TransformNormal();
			}
			if (vertex1.Normal == new Vector3D())
			{
				vertex1.Normal = planeNormal;
				vertex1.TransformNormal();
			}
			if (vertex2.Normal == new Vector3D())
			{
				vertex2.Normal = planeNormal;
				vertex2.TransformNormal();
			}
		}


		/// <summary>
		/// Determines the relationship of the point to the plane defined by 
		/// the triangle's vertices.
		/// </summary>
		/// <param name="point">The point.</param>
		/// <param name="transformed">if set to <c>true</c> [transformed].</param>
		/// <returns></returns>
		private PointPlaneLocation ClassifyPoint(Point3D point, bool transformed)
		{
			//Calculates the side of the plane the point is on
			double side;

			Vector3D val;
			if (transformed) // use transformed information
			{
				val = point - vertex0.TransformedWorldNoScreen;
				side=Vector3D.DotProduct(val, Normal);
			}
			else // use untransformed so no thrust vertex calculations needed
			{
				val = point - vertex0.World;
				side = Vector3D.DotProduct(val, planeNormal);
			}

			if (Math.Abs(side) < 0.000001d)
            {
				//Point is on the plane
				return PointPlaneLocation.Coinciding;
			}

			// Point is behind the plane
			if (side < -0.000001d) 
			{
				return PointPlaneLocation.Behind;
			}

			// Point is in front of the plane
			return PointPlaneLocation.Infront;
		}

		private void CreateNewTriangle(List<TrianglePrimitive> list, Vertex vert0, Vertex vert1, Vertex vert2)
		{
			TrianglePrimitive t = new TrianglePrimitive(Mesh, vert0, vert1, vert2);
			t.Lights = Lights;
			t.PrepareForScreen(GeometryModel, this.Visual3D);
			t.IsSplitter = IsSplitter;
			list.Add(t);
		}
	}
}
