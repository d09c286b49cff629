// Tests the 3D engine as a user joins it: Viewport3D drawing lit meshes as polygons on PART_Canvas,
// ContentModel3D placing 2D content, ContainerUIElement3D, FindName, the XAML text of the 3D types,
// the forwarded CompositionTarget.Rendering, transform order, rotations and the BSP split.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;
using Dornezo.Windows.Media.Media3D;
using Xunit;
using Border = System.Windows.Controls.Border;
using Canvas = System.Windows.Controls.Canvas;
using Int32Collection = Dornezo.Windows.Media.Int32Collection;
using Point3D = System.Windows.Media.Media3D.Point3D;
using Vector3D = System.Windows.Media.Media3D.Vector3D;

namespace Dornezo.Windows.Tests
{
    /// <summary>
    /// Scenes are built in code, shown through Render, and checked by reading the Polygons and
    /// positioned elements that Viewport3D leaves on its PART_Canvas. Expected coordinates are
    /// worked out with the projection described above Render.
    /// </summary>
    public class Media3DTests
    {
        // A unit cube, outward counter-clockwise faces: front (+z), back, right, left, top, bottom.
        private const string CubePositions = "-0.5,-0.5,0.5 0.5,-0.5,0.5 0.5,0.5,0.5 -0.5,0.5,0.5 -0.5,-0.5,-0.5 0.5,-0.5,-0.5 0.5,0.5,-0.5 -0.5,0.5,-0.5";
        /// <summary>
        /// 36 indices make 12 triangles, two per face, in the face order given above. For example,
        /// front is 0 1 2 and 0 2 3, on the four z = 0.5 corners.
        /// </summary>
        private const string CubeIndices = "0 1 2 0 2 3 5 4 7 5 7 6 1 5 6 1 6 2 4 0 3 4 3 7 3 2 6 3 6 7 4 5 1 4 1 0";

        private static MeshGeometry3D Mesh(string positions, string indices)
        {
            return new MeshGeometry3D { Positions = Point3DCollection.Parse(positions), TriangleIndices = Int32Collection.Parse(indices) };
        }

        // Eye at z = 5 looking down -z; FieldOfView 90 makes the projection scale 1, so on a
        // 200 x 200 viewport a point (x, y, z) lands at (100 + 100 x / w, 100 - 100 y / w), w = 5 - z.
        // Shown in a window as a user would: the first layout pass has no size yet, and the
        // viewport's SizeChanged recalculates the camera and draws again.
        private static Viewport3D Render(params Visual3D[] children)
        {
            // Worked example: the point (0.5, 0, 0) has w = 5 and lands at x = 100 + 100 * 0.5 / 5
            // = 110, y = 100.
            var viewport = new Viewport3D { Width = 200, Height = 200, Camera = new ViewportCamera(new Point3D(0, 0, 5), new Vector3D(0, 0, -5), new Vector3D(0, 1, 0), 90) };
            foreach (Visual3D child in children)
            {
                viewport.Children.Add(child);
            }
            // The viewport is placed in a Canvas, so it keeps its fixed 200 x 200 size instead of
            // being stretched by its host.
            Sta.Show(new Canvas { Children = { viewport } });
            // Lets the pending layout passes and the SizeChanged redraw run before the caller
            // reads the canvas.
            Sta.DoEvents();
            return viewport;
        }

        // 128 grey lit by ambient 0x40 (32) plus a head-on white light (128).
        private static readonly Color LitGrey = Color.FromArgb(255, 160, 160, 160);

        /// <summary>
        /// The transform applies only to the cube. The ambient light and the directional light
        /// along -z stay where they are.
        /// </summary>
        private static Viewport3D RenderLitGreyCube(Transform3D transform)
        {
            return Render(
                new ModelVisual3D { Content = new AmbientLight { Color = Color.FromRgb(0x40, 0x40, 0x40) } },
                new ModelVisual3D { Content = new DirectionalLight(Colors.White, new Vector3D(0, 0, -2)) },
                new ModelVisual3D
                {
                    Content = new GeometryModel3D(Mesh(CubePositions, CubeIndices), new DiffuseMaterial(new SolidColorBrush(Color.FromRgb(128, 128, 128)))),
                    Transform = transform
                });
        }

        private static Canvas CanvasOf(Viewport3D viewport)
        {
            return (Canvas)viewport.Template.FindName("PART_Canvas", viewport);
        }

        private static List<Polygon> Polygons(Viewport3D viewport)
        {
            // OfType keeps only the drawn faces. Elements placed by ContentModel3D live on the
            // same canvas and are skipped.
            return CanvasOf(viewport).Children.OfType<Polygon>().ToList();
        }

        private static string Text(Polygon polygon)
        {
            // Three decimals with invariant formatting, so 118.1818 prints as 118.182.
            return string.Join(" ", polygon.Points.Select(p => string.Format(CultureInfo.InvariantCulture, "{0:0.###},{1:0.###}", p.X, p.Y)));
        }

        private static void AssertNear(Point3D expected, Point3D actual)
        {
            Assert.Equal(expected.X, actual.X, 9);
            Assert.Equal(expected.Y, actual.Y, 9);
            Assert.Equal(expected.Z, actual.Z, 9);
        }

        [Fact]
        public void Viewport3D_DrawsLitVisibleFacesAsPolygons_AndRedrawsWhenTheCameraMoves()
        {
            Sta.Run(() =>
            {
                // Applied in child order. A front corner (0.5, 0.5, 0.5) is scaled to (1, 1, 1),
                // turned about z to (-1, 1, 1), and moved to (-1, 1, -0.5), so w = 5 - (-0.5) =
                // 5.5.
                var transform = new Transform3DGroup();
                transform.Children.Add(new ScaleTransform3D(2, 2, 2));
                transform.Children.Add(new RotateTransform3D(new QuaternionRotation3D(new Quaternion(new Vector3D(0, 0, 1), 90))));
                transform.Children.Add(new TranslateTransform3D(0, 0, -1.5));
                Viewport3D viewport = RenderLitGreyCube(transform);

                // Only the two front triangles face the eye; doubled, turned a quarter about z and
                // moved to z = -0.5 (w = 5.5), their corners sit at 100 +- 100 / 5.5. The face normal
                // is normalised after the scale, so N.L stays 1 (unnormalised the face would be 255).
                List<Polygon> polygons = Polygons(viewport);
                // The texts are sorted ordinally, so the order in which the two triangles are
                // drawn does not matter.
                Assert.Equal(
                    new[] { "118.182,118.182 118.182,81.818 81.818,81.818", "118.182,118.182 81.818,81.818 81.818,118.182" },
                    polygons.Select(Text).OrderBy(t => t, StringComparer.Ordinal).ToArray());
                Assert.All(polygons, p => Assert.Equal(LitGrey, ((SolidColorBrush)p.Fill).Color));

                ((ViewportCamera)viewport.Camera).Position = new Point3D(0, 0, 4.5);
                // UpdateLayout alone is enough for the redraw. No DoEvents call is needed after
                // the camera moves.
                viewport.UpdateLayout();

                // Now w = 5: the face spans 80 to 120.
                IEnumerable<Point> corners = Polygons(viewport).SelectMany(p => p.Points).ToList();
                // Rounding to six decimals keeps floating-point noise from turning one coordinate
                // into two distinct values.
                Assert.Equal(new[] { 80.0, 120.0 }, corners.Select(p => Math.Round(p.X, 6)).Distinct().OrderBy(v => v));
                Assert.Equal(new[] { 80.0, 120.0 }, corners.Select(p => Math.Round(p.Y, 6)).Distinct().OrderBy(v => v));
            });
        }

        [Fact]
        public void ContentModel3D_PlacesItsElementAtTheProjectedPoint_UnlessASurfaceHidesIt()
        {
            Sta.Run(() =>
            {
                var label = new Border { Width = 20, Height = 10 };
                var hidden = new Border { Width = 20, Height = 10 };
                var nested = new Border { Width = 20, Height = 10 };
                var group = new ContainerUIElement3D();
                group.Children.Add(new ModelVisual3D { Content = new ContentModel3D { Position = new Point3D(0, 0.5, 0), Content = nested } });
                // The grey square at z = -0.5 covers 100 +- 100 / 5.5, about 81.8 to 118.2, in
                // both x and y.
                Viewport3D viewport = Render(
                    new ModelVisual3D { Content = new GeometryModel3D(Mesh("-1,-1,-0.5 1,-1,-0.5 1,1,-0.5 -1,1,-0.5", "0 1 2 0 2 3"), new DiffuseMaterial(Brushes.Gray)) },
                    new ModelVisual3D { Content = new ContentModel3D { Position = new Point3D(0.5, 0, 0), Content = label } },
                    new ModelVisual3D { Content = new ContentModel3D { Position = new Point3D(0.5, -0.5, -1.5), Content = hidden } },
                    group);

                // (0.5, 0, 0) projects to (110, 100); Alignment2D (-0.5, -0.5) centres the 20 x 10 element there.
                List<UIElement> drawn = CanvasOf(viewport).Children.Cast<UIElement>().ToList();
                Assert.Contains(label, drawn);
                // Left is 110 - 20 / 2 = 100, and top is 100 - 10 / 2 = 95. The hidden point, at w
                // = 6.5, would land near (107.7, 107.7), which is inside the square's cover.
                Assert.Equal(100, Canvas.GetLeft(label), 6);
                Assert.Equal(95, Canvas.GetTop(label), 6);
                // The square at z = -0.5 faces the eye and lies between it and (0.5, -0.5, -1.5).
                Assert.DoesNotContain(hidden, drawn);
                // Inside the container, (0, 0.5, 0) projects to (100, 90).
                Assert.Contains(nested, drawn);
                // Worked example: y = 100 - 100 * 0.5 / 5 = 90. So left = 100 - 10 = 90, and top =
                // 90 - 5 = 85.
                Assert.Equal(90, Canvas.GetLeft(nested), 6);
                Assert.Equal(85, Canvas.GetTop(nested), 6);
            });
        }

        [Fact]
        public void ContainerUIElement3D_MovesItsChildren_AndMaterialGroupDrawsOnePolygonPerMaterial_RedrawingAfterEdits()
        {
            Sta.Run(() =>
            {
                var paint = new MaterialGroup();
                paint.Children.Add(new DiffuseMaterial(Brushes.Red));
                paint.Children.Add(new DiffuseMaterial(Brushes.Blue));
                var group = new ContainerUIElement3D { Transform = new TranslateTransform3D(1, 0, 0) };
                group.Children.Add(new ModelVisual3D { Content = new GeometryModel3D(Mesh("-0.5,-0.5,0 0.5,-0.5,0 0.5,0.5,0 -0.5,0.5,0", "0 1 2 0 2 3"), paint) });

                // A white ambient light is the only light, so each fill keeps the exact colour of
                // its material's brush.
                Viewport3D viewport = Render(new ModelVisual3D { Content = new AmbientLight { Color = Colors.White } }, group);

                List<Polygon> polygons = Polygons(viewport);
                // Four polygons: two triangles, each drawn once per material in the group.
                Assert.Equal(4, polygons.Count);
                Assert.Equal(2, polygons.Count(p => ((SolidColorBrush)p.Fill).Color == Colors.Red));
                Assert.Equal(2, polygons.Count(p => ((SolidColorBrush)p.Fill).Color == Colors.Blue));
                // The square, moved to x 0.5..1.5 at z = 0 (w = 5), covers 110..130 by 90..110.
                List<Point> corners = polygons.SelectMany(p => p.Points).ToList();
                // The corners x = 0.5 and 1.5 at w = 5 map to 100 + 10 = 110 and 100 + 30 = 130.
                // The y values +-0.5 map to 90 and 110.
                Assert.Equal(110, corners.Min(p => p.X), 6);
                Assert.Equal(130, corners.Max(p => p.X), 6);
                Assert.Equal(90, corners.Min(p => p.Y), 6);
                Assert.Equal(110, corners.Max(p => p.Y), 6);

                // Edits after the first draw redraw: a third material, then the container moved to x -1.5..-0.5.
                paint.Children.Add(new DiffuseMaterial(Brushes.Green));
                viewport.UpdateLayout();
                polygons = Polygons(viewport);
                Assert.Equal(6, polygons.Count);
                Assert.Equal(2, polygons.Count(p => ((SolidColorBrush)p.Fill).Color == Colors.Green));
                Assert.Equal(3, new ArrayList(paint.Children).Count); // a non-generic copy into object[]

                // The Transform is replaced, not edited. x from -1.5 to -0.5 maps to 100 - 30 = 70
                // through 100 - 10 = 90.
                group.Transform = new TranslateTransform3D(-1, 0, 0);
                viewport.UpdateLayout();
                corners = Polygons(viewport).SelectMany(p => p.Points).ToList();
                Assert.Equal(70, corners.Min(p => p.X), 6);
                Assert.Equal(90, corners.Max(p => p.X), 6);
            });
        }

        [Fact]
        public void Viewport3D_FindName_FindsNamedChildrenAtAnyDepth()
        {
            Sta.Run(() =>
            {
                // The named material sits two levels down, inside a model inside the container.
                // FindName has to reach it as well.
                var paint = new DiffuseMaterial(Brushes.Gray) { Name = "paint" };
                var group = new ContainerUIElement3D { Name = "group" };
                group.Children.Add(new ModelVisual3D { Content = new GeometryModel3D(new MeshGeometry3D(), paint) });
                // The viewport is never shown or laid out, so name lookup works without an applied
                // template.
                var viewport = new Viewport3D();
                viewport.Children.Add(group);

                Assert.Same(group, viewport.FindName("group"));
                Assert.Same(paint, viewport.FindName("paint"));
                Assert.Null(viewport.FindName("missing"));
            });
        }

        [Theory]
        [InlineData("Int32Collection", "0 1 2 2 3 0")]
        [InlineData("Point3DCollection", "-1,0,0.5 1,0,0.5")]
        [InlineData("Vector3DCollection", "0,0,1 0,1,0")]
        [InlineData("Rect3D", "0,1,2,3,4,5")]
        [InlineData("Size3D", "1.5,2,3")]
        [InlineData("Quaternion", "0,0,0.5,1")]
        public void XamlText_ParsesAndPrintsBack(string type, string text)
        {
            Sta.Run(() =>
            {
                // The collections go through their TypeConverter, as XAML does.
                CultureInfo invariant = CultureInfo.InvariantCulture;
                // ConvertFromInvariantString parses without regard to the current culture. That is
                // how the XAML text is read.
                Func<Type, object> convert = t => TypeDescriptor.GetConverter(t).ConvertFromInvariantString(text);
                string printed =
                    type == "Int32Collection" ? ((Int32Collection)convert(typeof(Int32Collection))).ToString(invariant) :
                    type == "Point3DCollection" ? ((Point3DCollection)convert(typeof(Point3DCollection))).ToString(invariant) :
                    type == "Vector3DCollection" ? ((Vector3DCollection)convert(typeof(Vector3DCollection))).ToString(invariant) :
                    type == "Rect3D" ? Rect3D.Parse(text).ToString(invariant) :
                    type == "Size3D" ? Size3D.Parse(text).ToString(invariant) :
                    Quaternion.Parse(text).ToString(invariant);
                // Printing must give back exactly the input: commas inside an item, single spaces
                // between items.
                Assert.Equal(text, printed);
            });
        }

        [Fact]
        public void CollectionParse_AcceptsSpacesAfterCommasAndBetweenItems()
        {
            Sta.Run(() =>
            {
                // Extra spaces before, after and between the numbers are accepted on input, and
                // the output is normalised.
                Assert.Equal("1,2,3 4,5,6", Point3DCollection.Parse(" 1, 2, 3   4,5,6 ").ToString(CultureInfo.InvariantCulture));
                Assert.Equal("1,2,3 4,5,6", Vector3DCollection.Parse("1, 2, 3  4, 5, 6").ToString(CultureInfo.InvariantCulture));
            });
        }

        /// <summary>
        /// For Int32Collection an empty string fails with ArgumentNullException, the same type as
        /// null does for Vector3DCollection. A point with only two numbers is a FormatException.
        /// </summary>
        [Theory]
        [InlineData("Int32Collection", "", typeof(ArgumentNullException))]
        [InlineData("Int32Collection", "0 1 x", typeof(FormatException))]
        [InlineData("Point3DCollection", "1,2,3 4,5", typeof(FormatException))]
        [InlineData("Point3DCollection", "1,2,y", typeof(FormatException))]
        [InlineData("Vector3DCollection", null, typeof(ArgumentNullException))]
        [InlineData("Vector3DCollection", "0,0,z", typeof(FormatException))]
        public void CollectionParse_RejectsBadText(string type, string text, Type expected)
        {
            Sta.Run(() =>
            {
                Action parse =
                    type == "Int32Collection" ? (Action)(() => Int32Collection.Parse(text)) :
                    type == "Point3DCollection" ? (Action)(() => Point3DCollection.Parse(text)) :
                    () => Vector3DCollection.Parse(text);
                // This overload of Assert.Throws requires the exact exception type. A derived type
                // would fail the test.
                Assert.Throws(expected, parse);
            });
        }

        [Fact]
        public void CompositionTargetRendering_IsForwarded()
        {
            Sta.Run(() =>
            {
                int raised = 0;
                EventHandler onRendering = (s, e) => raised++;
                // Fully qualified because System.Windows.Media, which is also imported, has its
                // own CompositionTarget. The bare name would be ambiguous.
                Dornezo.Windows.Media.Media3D.CompositionTarget.Rendering += onRendering;
                try
                {
                    // The finally block removes the handler even if waiting fails, so the static
                    // event does not keep counting for later tests.
                    Sta.PumpUntil(() => raised > 0);
                }
                finally
                {
                    Dornezo.Windows.Media.Media3D.CompositionTarget.Rendering -= onRendering;
                }
            });
        }

        [Fact]
        public void Transform3DGroup_AppliesChildrenInOrder_AndReportsEachChange()
        {
            Sta.Run(() =>
            {
                var group = new Transform3DGroup();
                int changes = 0;
                group.Changed += (s, e) => changes++;

                group.Children.Add(new ScaleTransform3D(2, 2, 2));
                // Taken after the first Add, so the second Add can be shown to raise Changed again
                // on its own.
                int afterFirst = changes;
                group.Children.Add(new TranslateTransform3D(1, 0, 0));

                // Scale by 2, then move by 1 (the reverse order would give 8).
                Assert.Equal(new Point3D(7, 0, 0), group.Value.Transform(new Point3D(3, 0, 0)));
                Assert.True(afterFirst > 0);
                Assert.True(changes > afterFirst);
                Assert.Equal(2, new ArrayList(group.Children).Count); // a non-generic copy into object[]
            });
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void RotateTransform3D_TurnsAboutItsCentre_AndFollowsRotationEdits(bool useQuaternion)
        {
            Sta.Run(() =>
            {
                var axis = new Vector3D(0, 0, 1);
                var axisAngle = new AxisAngleRotation3D(axis, 90);
                var quaternion = new QuaternionRotation3D(new Quaternion(axis, 90));
                // Both rotations turn a quarter about z, around the centre (1, 1, 0).
                var turn = new RotateTransform3D(useQuaternion ? quaternion : (Rotation3D)axisAngle, new Point3D(1, 1, 0));

                // The point (2, 1, 0) is (1, 0, 0) from the centre. A quarter turn takes that to
                // (0, 1, 0), and adding the centre back gives (1, 2, 0).
                AssertNear(new Point3D(1, 2, 0), turn.Value.Transform(new Point3D(2, 1, 0)));

                if (useQuaternion)
                {
                    // The rotation object is edited in place. Value must follow without the
                    // transform being assigned again.
                    quaternion.Quaternion = new Quaternion(axis, 180);
                }
                else
                {
                    axisAngle.Angle = 180;
                }
                // A half turn takes (1, 0, 0) to (-1, 0, 0), so the point ends at (0, 1, 0).
                AssertNear(new Point3D(0, 1, 0), turn.Value.Transform(new Point3D(2, 1, 0)));
            });
        }

        /// <summary>
        /// Runs without Sta.Run. The axis (0, 1, 1) is not unit length, and the expected point
        /// assumes the axis (0, 1, 1) / sqrt(2): the part along it is (0, 0.5, 0.5), and axis x y
        /// gives (-sqrt(1/2), 0, 0).
        /// </summary>
        [Fact]
        public void Quaternion_ToMatrix_TurnsAboutATiltedAxis()
        {
            // A quarter turn about (0, 1, 1) takes y to (-sqrt(1/2), 1/2, 1/2).
            AssertNear(new Point3D(-Math.Sqrt(0.5), 0.5, 0.5), new Quaternion(new Vector3D(0, 1, 1), 90).ToMatrix().Transform(new Point3D(0, 1, 0)));
        }

        [Fact]
        public void Bsp_SplitsATriangleThatCrossesAnother()
        {
            Sta.Run(() =>
            {
                // Triangle 1 lies in z = 0; triangle 2 rises from z = -1 to z = 1 through it and is
                // split by its plane into one piece in front and two behind.
                MeshGeometry3D mesh = Mesh("-1,-1,0 1,-1,0 0,1,0 -1,0,-1 1,0,-1 0,0.5,1", "0 1 2 3 4 5");
                // No light is added to this scene, and the test checks only the polygons' points
                // and their draw order.
                Viewport3D viewport = Render(new ModelVisual3D { Content = new GeometryModel3D(mesh, new DiffuseMaterial(Brushes.Gray)) });

                // Drawn back to front: the two pieces behind, triangle 1, then the piece in front,
                // cut at (0.5, 0.25, 0) and (-0.5, 0.25, 0).
                List<Polygon> polygons = Polygons(viewport);
                // Triangle 2 is cut at its edges' midpoints. The part behind z = 0 is a
                // quadrilateral, drawn as two triangles, so together with triangle 1 and the front
                // piece there are 4 polygons.
                Assert.Equal(4, polygons.Count);
                // Triangle 1 at w = 5: (-1, -1, 0) maps to (80, 120), (1, -1, 0) to (120, 120) and
                // (0, 1, 0) to (100, 80).
                Assert.Equal("80,120 120,120 100,80", Text(polygons[2]));
                // The cuts at x = +-0.5, y = 0.25 map to 100 +- 10 and 100 - 5 = 95. The tip (0,
                // 0.5, 1) has w = 4, so y = 100 - 12.5 = 87.5.
                Assert.Equal("110,95 100,87.5 90,95", Text(polygons[3]));
            });
        }
    }
}
