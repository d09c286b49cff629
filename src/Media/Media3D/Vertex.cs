using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Media3D;

namespace Dornezo.Windows.Media.Media3D
{
    /// <summary>
    /// Transformed vertex model.
    /// </summary>
    internal class Vertex
    {
        /// <summary>
        /// The material.
        /// </summary>
        private Material material;

        /// <summary>
        /// The normal.
        /// </summary>
        private Vector3D normal;

        /// <summary>
        /// The transformed normal.
        /// </summary>
        private Vector3D transformedNormal;

        /// <summary>
        /// The transformed world position.
        /// </summary>
        private Point3D transformedWorld;

        /// <summary>
        /// The homogeneous w coordinate.
        /// </summary>
        private double w;

        /// <summary>
        /// The world position.
        /// </summary>
        private Point3D world;

        /// <summary>
        /// Flag is the vertex culled.
        /// </summary>
        private bool culled = false;

        /// <summary>
        /// The camera transform.
        /// </summary>
        private Matrix3D cameraTransform;

        /// <summary>
        /// The invert world transform.
        /// </summary>
        private Matrix3D invertWorldTransform;

        /// <summary>
        /// The local to NDC transform.
        /// </summary>
        private Matrix3D localToNdcTransform;

        /// <summary>
        /// The NDC to screen transform.
        /// </summary>
        private Matrix3D ndcToScreenTransform;

        /// <summary>
        /// The transformed world structure without transformation.
        /// </summary>
        private Point3D transformedWorldNoScreen;

        /// <summary>
        /// The world transform.
        /// </summary>
        private Matrix3D worldTransform;

        /// <summary>
        /// Constructor of class.
        /// </summary>
        /// <param name="world">The vertex world.</param>
        /// <param name="normal">The vertex normal</param>
        public Vertex(Point3D world, Vector3D normal)
        {
            this.world = world;
            this.normal = normal;
        }

        /// <summary>
        /// Gets a value indicating whether vertex is culled.
        /// </summary>
        /// <value>
        /// true if the vertex is culled; otherwise, false.
        /// </value>
        public bool IsCulled
        {
            get
            {
                return culled;
            }
        }

        /// <summary>
        /// Gets or sets the material.
        /// </summary>
        /// <value>
        /// The material.
        /// </value>
        public Material Material
        {
            get
            {
                return material;
            }

            set
            {
                material = value;
            }
        }

        /// <summary>
        /// Gets or sets the normal.
        /// </summary>
        /// <value>
        /// The normal.
        /// </value>
        public Vector3D Normal
        {
            get
            {
                return normal;
            }

            set
            {
                normal = value;
            }
        }

        /// <summary>
        /// Gets the transformed normal.
        /// </summary>
        /// <value>
        /// The transformed normal.
        /// </value>
        public Vector3D TransformedNormal
        {
            get
            {
                return transformedNormal;
            }
        }

        /// <summary>
        /// Gets the transformed world.
        /// </summary>
        /// <value>
        /// The transformed world.
        /// </value>
        public Point3D TransformedWorld
        {
            get
            {
                return transformedWorld;
            }
        }

        /// <summary>
        /// Gets the w.
        /// </summary>
        /// <value>
        /// The w.
        /// </value>
        public double W
        {
            get
            {
                return w;
            }
        }

        /// <summary>
        /// Gets the world.
        /// </summary>
        /// <value>
        /// The world.
        /// </value>
        public Point3D World
        {
            get
            {
                return world;
            }
        }

        /// <summary>
        /// Gets or sets the camera transform.
        /// </summary>
        /// <value>
        /// The camera transform.
        /// </value>
        internal Matrix3D CameraTransform
        {
            get => cameraTransform;
            set => cameraTransform = value;
        }

        /// <summary>
        /// Gets or sets the invert world transform.
        /// </summary>
        /// <value>
        /// The invert world transform.
        /// </value>
        internal Matrix3D InvertWorldTransform
        {
            get => invertWorldTransform;
            set => invertWorldTransform = value;
        }

        /// <summary>
        /// Gets or sets the LocalToNDC transform.
        /// </summary>
        /// <value>
        /// The LocalToNDC transform.
        /// </value>
        internal Matrix3D LocalToNDCTransform
        {
            get => localToNdcTransform;
            set => localToNdcTransform = value;
        }

        /// <summary>
        /// Gets or sets the NDC to screen transform.
        /// </summary>
        /// <value>
        /// The NDC to screen transform.
        /// </value>
        internal Matrix3D NdcToScreenTransform
        {
            get => ndcToScreenTransform;
            set => ndcToScreenTransform = value;
        }

        /// <summary>
        /// Gets or sets the transformed world (without ndc to screen transform).
        /// </summary>
        /// <value>
        /// The transformed world without transformation.
        /// </value>
        internal Point3D TransformedWorldNoScreen
        {
            get => transformedWorldNoScreen;
            set => transformedWorldNoScreen = value;
        }

        /// <summary>
        /// Gets or sets the world transform.
        /// </summary>
        /// <value>
        /// The world transform.
        /// </value>
        internal Matrix3D WorldTransform
        {
            get => worldTransform;
            set => worldTransform = value;
        }

        /// <summary>
        /// Calculate stage transforms.
        /// </summary>
        /// <param name="cameraTransform">Camera transform.</param>
        /// <param name="worldTransform">World transform.</param>
        /// <param name="ndcToScreenTransform">NDC to screen transform.</param>
        /// <param name="invertWorldTransform">Invert world transform.</param>
        public void Transform(
          Matrix3D cameraTransform,
          Matrix3D worldTransform,
          Matrix3D ndcToScreenTransform,
          Matrix3D invertWorldTransform)
        {
            this.CameraTransform = cameraTransform;
            if (this.WorldTransform != worldTransform)
            {
                this.InvertWorldTransform = invertWorldTransform;
            }

            this.WorldTransform = worldTransform;
            this.NdcToScreenTransform = ndcToScreenTransform;
            this.LocalToNDCTransform = worldTransform * cameraTransform;
            this.TransformedWorldNoScreen = this.World * worldTransform;
            Point4D clip = new Point4D(this.World.X, this.World.Y, this.World.Z, 1) * this.LocalToNDCTransform;
            this.transformedWorld = new Point3D(clip.X, clip.Y, clip.Z);
            this.transformedNormal = this.Normal * this.LocalToNDCTransform;
            this.w = (this.World.X * this.LocalToNDCTransform.M14) +
              (this.World.Y * this.LocalToNDCTransform.M24) +
              (this.World.Z * this.LocalToNDCTransform.M34) +
              this.LocalToNDCTransform.M44;
            if (this.transformedWorld.Z <= 0)
            {
                this.culled = true;
            }
            else
            {
                double a = 1.0 / this.w;
                this.transformedWorld = new Point3D(
                  this.transformedWorld.X * a,
                  this.transformedWorld.Y * a,
                  this.transformedWorld.Z * a);
                this.transformedWorld = ndcToScreenTransform.Transform(this.transformedWorld);
                this.culled = false;
            }
        }

        /// <summary>
        /// Split Transform.
        /// </summary>
        internal void SplitTransform()
        {
            this.transformedNormal = this.normal;
            this.transformedWorld = this.world;
        }

        /// <summary>
        /// Transform of vertex.
        /// </summary>
        /// <param name="vertex">The vertex.</param>
        internal void Transform(Vertex vertex)
        {
            this.Transform(
              vertex.CameraTransform,
              vertex.WorldTransform,
              vertex.NdcToScreenTransform,
              vertex.InvertWorldTransform);
        }

        /// <summary>
        /// Transform of normal.
        /// </summary>
        internal void TransformNormal()
        {
            this.transformedNormal = this.Normal * this.LocalToNDCTransform;
        }
    }
}
