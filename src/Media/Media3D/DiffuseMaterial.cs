/*
 * Paints triangles with a brush and, for solid brushes, shades them from the scene lights.
 * FillTriangle asks CreateBrush for a brush and assigns it to the triangle's polygon. For an
 * ImageBrush, CreateBrush builds a copy with an affine transform that maps the triangle's texture
 * coordinates onto its screen points. For other brushes, when the model has lighting enabled, it
 * calls ApplyLighting to sum light contributions into a new SolidColorBrush. Changes to
 * AmbientColor or Color recompute BaseColor, and every property change is forwarded to
 * Freezable.PropertyChangedHandler.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Collections.Generic;
using System.Windows.Media.Media3D;
namespace Dornezo.Windows.Media.Media3D
{
    /// <summary>
    /// Represents a material that has been defined by applying a brush.
    /// </summary>
    public class DiffuseMaterial : Material
    {
        #region Constructors
        /// <summary>
        /// 	Initializes a new instance of the DiffuseMaterial class.
        /// </summary>
        public DiffuseMaterial()
        {
        }

        /// <summary>
        /// 	Initializes a new instance of the DiffuseMaterial class.
        /// </summary>
        /// <param name="brush"> 	The paint.
        /// </param>
        public DiffuseMaterial(System.Windows.Media.Brush brush)
        {
            // Set through the dependency property so the Brush change callback runs.
            Brush = brush;
        }
        #endregion

        #region Dependency Property Support

        /// <summary>
        /// Brush is read on every CreateBrush call, so a new value takes effect the next time
        /// triangles are filled.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1810:InitializeReferenceTypeStaticFieldsInline"),
         System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId = "Dornezo"),
         System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1707:IdentifiersShouldNotContainUnderscores", Justification = "Dependency property names MUST avoid this convention.")]
        [System.ComponentModel.Description("Identifies the Brush dependency property.")]
        public static readonly DependencyProperty BrushProperty = Freezable.Register("Brush", typeof(System.Windows.Media.Brush), typeof(DiffuseMaterial), new PropertyMetadata(null, Freezable.PropertyChangedHandler));
        /// <summary>
        /// Gets or sets Brush to be applied as a Material to a 3-D model.
        /// </summary>
        [System.ComponentModel.Description("Gets or sets Brush to be applied as a Material to a 3-D model. This is a dependency property.")]
        public System.Windows.Media.Brush Brush
        {
            get
            {
                return (System.Windows.Media.Brush)GetValue(BrushProperty);
            }
            set
            {
                SetValue(BrushProperty, value);
            }
        }

        /// <summary>
        /// Defaults to black. AmbientColor and Color share the handler that recomputes BaseColor.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1810:InitializeReferenceTypeStaticFieldsInline"),
        System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId = "Dornezo"),
        System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1707:IdentifiersShouldNotContainUnderscores", Justification = "Dependency property names MUST avoid this convention.")]
        [System.ComponentModel.Description("Identifies the AmbientColor dependency property.")]
        public static readonly DependencyProperty AmbientColorProperty = Freezable.Register("AmbientColor", typeof(System.Windows.Media.Color), typeof(DiffuseMaterial), new PropertyMetadata(Colors.Black, BaseColorChangedHandler));
        /// <summary>
        /// Represents a color.
        /// </summary>
        [System.ComponentModel.Description("Gets or sets a color that represents the ambient color emitted by the Material. This is a dependency property.")]
        public Color AmbientColor
        {
            get
            {
                return (Color)GetValue(AmbientColorProperty);
            }
            set
            {
                SetValue(AmbientColorProperty, value);
            }
        }

        /// <summary>
        /// Defaults to black and shares the BaseColor handler with AmbientColor.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1810:InitializeReferenceTypeStaticFieldsInline"),
        System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId = "Dornezo"),
        System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1707:IdentifiersShouldNotContainUnderscores", Justification = "Dependency property names MUST avoid this convention.")]
        [System.ComponentModel.Description("Identifies the Color dependency property.")]
        public static readonly DependencyProperty ColorProperty = Freezable.Register("Color", typeof(System.Windows.Media.Color), typeof(DiffuseMaterial), new PropertyMetadata(Colors.Black, BaseColorChangedHandler));
        /// <summary>
        /// Represents a color.
        /// </summary>
        [System.ComponentModel.Description("Gets or sets the color allowed to emit from the Material. This is a dependency property.")]
        public Color Color
        {
            get
            {
                return (Color)GetValue(ColorProperty);
            }
            set
            {
                SetValue(ColorProperty, value);
            }
        }

        /// <summary>
        /// Multiplies the horizontal texture coordinate in CreateBrush, turning texture coordinates
        /// into brush units. The default is positive infinity.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1810:InitializeReferenceTypeStaticFieldsInline"),
        System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId = "Dornezo"),
        System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1707:IdentifiersShouldNotContainUnderscores", Justification = "Dependency property names MUST avoid this convention.")]
        [System.ComponentModel.Description("Identifies the Width dependency property.")]
        public static readonly DependencyProperty WidthProperty = Freezable.Register("Width", typeof(double), typeof(DiffuseMaterial), new PropertyMetadata(double.PositiveInfinity, Freezable.PropertyChangedHandler));
        /// <summary>
        /// Gets or sets Brush width.
        /// </summary>
        [System.ComponentModel.Description("Gets or sets width of the image associated with the brush. This is a dependency property.")]
        public double Width
        {
            get
            {
                return (double)GetValue(WidthProperty);
            }
            set
            {
                SetValue(WidthProperty, value);
            }
        }


        /// <summary>
        /// Scales the vertical texture coordinate in CreateBrush in the same way that Width scales
        /// the horizontal one.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1810:InitializeReferenceTypeStaticFieldsInline"),
    System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId = "Dornezo"),
    System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1707:IdentifiersShouldNotContainUnderscores", Justification = "Dependency property names MUST avoid this convention.")]
        [System.ComponentModel.Description("Identifies the Height dependency property.")]
        public static readonly DependencyProperty HeightProperty = Freezable.Register("Height", typeof(double), typeof(DiffuseMaterial), new PropertyMetadata(double.PositiveInfinity, Freezable.PropertyChangedHandler));
        /// <summary>
        /// Gets or sets Brush height.
        /// </summary>
        [System.ComponentModel.Description("Gets or sets height of the image associated with the brush. This is a dependency property.")]
        public double Height
        {
            get
            {
                return (double)GetValue(HeightProperty);
            }
            set
            {
                SetValue(HeightProperty, value);
            }
        }

        /// <summary>
        /// Handles color changed notification.
        /// </summary>
        /// <param name="source">Dependency property that called this notification.</param>
        /// <param name="eventArgs">Property changed event arguments.</param>
        [System.ComponentModel.Description("Base color changed callback.")]
        private static void BaseColorChangedHandler(DependencyObject source, DependencyPropertyChangedEventArgs eventArgs)
        {
            DiffuseMaterial diffuseMaterial = source as DiffuseMaterial;
            if (diffuseMaterial != null)
            {
                // BaseColor is AmbientColor added to Color, recomputed whenever either of them
                // changes.
                diffuseMaterial.BaseColor = diffuseMaterial.AmbientColor.Add(diffuseMaterial.Color);
            }
            Freezable.PropertyChangedHandler(source, eventArgs);
        }


        #endregion

        #region Internal Methods
        /// <summary>
        /// Only solid-color brushes are shaded; any other brush is returned unchanged. The result
        /// starts as opaque black and adds one term per light. A directional light scales the brush
        /// color by the light color and the facing factor. An ambient light scales it by the light
        /// color at full strength. Other light types add nothing.
        /// </summary>
        internal override System.Windows.Media.Brush ApplyLighting(Vector3D normal, List<Light> lights)
        {
            SolidColorBrush solidBrush = Brush as SolidColorBrush;
            if (solidBrush == null)
                return Brush;

            // With a null light list, the result stays opaque black.
            Color resultColor = Color.FromArgb(255, 0, 0, 0);
            if (lights != null)
            {
                Color baseColor = solidBrush.Color;


                foreach (Light light in lights)
                {
                    if (light is DirectionalLight)
                    {
                        // Dot product of the normal with InfiniteDirection. For unit vectors this
                        // is the cosine of the angle between them, so a normal 60 degrees off the
                        // light direction gives 0.5.
                        double NdL = Vector3D.DotProduct(normal, light.InfiniteDirection);
                        // Surfaces facing away, where the factor is zero or negative, receive
                        // nothing from this light.
                        if (NdL > 0.0)
                        {
                            resultColor = resultColor.Add(baseColor.MultiplyLight(light.Color, NdL));
                        }
                    }
                    else if (light is AmbientLight)
                    {
                        resultColor = resultColor.Add(baseColor.MultiplyLight(light.Color, 1.0));
                    }
                }

                // Alpha is taken from the brush color, so lighting never changes transparency.
                resultColor.A = baseColor.A;
            }

            // A new brush is returned, and the material's own Brush is left untouched.
            solidBrush = new SolidColorBrush(resultColor);

            return solidBrush;
        }

        /// <summary>
        /// Returns the brush that fills one triangle. That is null when Brush is null; a copied,
        /// transformed ImageBrush for image brushes; a lit solid brush when lighting is enabled;
        /// and otherwise Brush itself. Any exception inside the block is caught, and the brush held
        /// at that moment is returned.
        /// </summary>
        internal override Brush CreateBrush(TrianglePrimitive triangle, GeometryModel3D model, List<Light> lights)
        {
            Brush resultBrush = Brush;

            if (resultBrush != null)
            {
                try
                {
                    // The lights are stored on the triangle before any brush is chosen, on the
                    // image path as well.
                    triangle.Lights = lights;
                    ImageBrush Bitmap = resultBrush as ImageBrush;
                    if (Bitmap != null)
                    {
                        // A new brush is built instead of transforming Bitmap, so the source brush
                        // carries no per-triangle transform. Fill stretches the image, and
                        // Left/Top alignment pins it at the corner that the transform measures
                        // from.
                        resultBrush = new ImageBrush
                        {
                            AlignmentX = AlignmentX.Left,
                            AlignmentY = AlignmentY.Top,
                            Stretch = Stretch.Fill,
                            ImageSource = Bitmap.ImageSource
                        };


                        Point UV0 = triangle.UV0;
                        Point UV1 = triangle.UV1;
                        Point UV2 = triangle.UV2;

                        // Each texture coordinate is divided by its vertex's W and then scaled by
                        // Width or Height.
                        double z0 = 1/triangle.W0;
                        double z1 = 1/triangle.W1;
                        double z2 = 1/triangle.W2;

                        // Z is set to 1 so that the third row of the matrices below acts as the
                        // translation of a 2-D affine map.
                        Point3D vertex0 = new Point3D(UV0.X * Width * z0, UV0.Y * Height * z0, 1.0);
                        Point3D vertex1 = new Point3D(UV1.X * Width * z1, UV1.Y * Height * z1, 1.0);
                        Point3D vertex2 = new Point3D(UV2.X * Width * z2, UV2.Y * Height * z2, 1.0);


                        // Rows are the texture edge from v0 to v2, the edge from v0 to v1, and the
                        // origin v0. This maps the unit basis onto the texture triangle, and
                        // inverting it maps texture space back onto that basis.
                        Matrix3D Shear = new Matrix3D(
                            vertex2.X - vertex0.X,
                            vertex2.Y - vertex0.Y,
                            0,
                            0,
                            vertex1.X - vertex0.X,
                            vertex1.Y - vertex0.Y,
                            0, 0,
                            vertex0.X,
                            vertex0.Y,
                            1, 0,
                            0, 0, 0, 1
                            );

                        Shear.Invert();

                        PointCollection Vertices = triangle.Visual.Points;

                        double Dx0 = Vertices[0].X;
                        double Dx1 = Vertices[1].X;
                        double Dx2 = Vertices[2].X;

                        double Dy0 = Vertices[0].Y;
                        double Dy1 = Vertices[1].Y;
                        double Dy2 = Vertices[2].Y;

                        // The smallest X and Y of the polygon's three points give its bounding-box
                        // corner, and the screen offsets below are measured from it.
                        double MinX = Math.Min(Math.Min(Dx0, Dx1), Dx2);
                        double MinY = Math.Min(Math.Min(Dy0, Dy1), Dy2);

                        double Dx0_m = Dx0 - MinX;
                        double Dy0_m = Dy0 - MinY;

                        // Simplifies to Dx2 - Dx0 because the MinX terms cancel. This is the
                        // screen edge from point 0 to point 2, matching the first row of Shear.
                        double Dx1_m = Dx2 - Dx0_m - MinX;
                        double Dy1_m = Dy2 - Dy0_m - MinY;

                        // Simplifies to Dx1 - Dx0, the screen edge from point 0 to point 1,
                        // matching the second row of Shear.
                        double Dx2_m = Dx1 - Dx0_m - MinX;
                        double Dy2_m = Dy1 - Dy0_m - MinY;


                        // Maps the unit basis onto the screen triangle, relative to the
                        // bounding-box corner. For example, points (10,20), (30,20) and (10,50)
                        // give MinX 10 and MinY 20, and the rows become (0,30), (20,0) and (0,0).
                        Matrix3D Translate = new Matrix3D(
                            Dx1_m, Dy1_m, 0, 0,
                            Dx2_m, Dy2_m, 0, 0,
                            Dx0_m, Dy0_m, 1, 0,
                            0, 0, 0, 1
                            );
                        // With row vectors, the inverted Shear applies first: a texture point goes
                        // to the unit basis, then the unit basis goes to screen offsets.
                        Matrix3D result = Shear * Translate;

                        // Keeps only the 2-D affine part, with M31 and M32 becoming the offsets.
                        Matrix a = new Matrix();
                        a.M11 = result.M11;
                        a.M12 = result.M12;
                        a.M21 = result.M21;
                        a.M22 = result.M22;
                        a.OffsetX = result.M31;
                        a.OffsetY = result.M32;

                        MatrixTransform t = new MatrixTransform();
                        t.Matrix = a;
                        resultBrush.Transform = t;
                    }
                    else
                    {
                        // Non-image brushes are shaded only when the model enables lighting;
                        // otherwise Brush is returned unchanged.
                        if (model.IsLightingEnabled)
                        {
                            resultBrush = ApplyLighting(triangle.Normal, lights);
                        }
                    }
                }
                catch
                {
                }
            }
            return resultBrush;
        }

        /// <summary>
        /// Assigns the brush only when one is produced, so a null Brush leaves the polygon's fill
        /// as it was.
        /// </summary>
        internal override void FillTriangle(TrianglePrimitive triangle, GeometryModel3D model, List<Light> lights)
        {
            Brush brush = CreateBrush(triangle, model, lights);
            if (brush != null)
            {
                triangle.Visual.Fill = brush;
                // When SeamSmoothing is exactly zero, the polygon also gets a white stroke 0.5
                // wide.
                if (model.SeamSmoothing == 0.0)
                {
                    triangle.Visual.Stroke = new SolidColorBrush(Colors.White);
                    triangle.Visual.StrokeThickness = 0.5;
                }
            }
        }
        #endregion

        #region Data

        /// <summary>
        /// Combined ambient and diffuse color of the material.
        /// </summary>
        private System.Windows.Media.Color BaseColor;
        #endregion
    }
}
