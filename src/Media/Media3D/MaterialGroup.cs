/*
 * Defines a material that combines several child materials. FillTriangle asks each child for a
 * brush and gives the triangle one polygon per non-null brush, in Children order. The group stores
 * a MaterialCollection in a dependency property and listens to its Changed event, answering with
 * its own OnChanged so that edits to the children reach the group's listeners.
 * ChildrenChangedHandler moves that subscription when the property value is replaced.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Dornezo.Windows.Media.Media3D
{
    [ContentProperty("Children")]
    public class MaterialGroup : Material
    {
        public MaterialGroup()
        {
            SetValue(ChildrenProperty, new MaterialCollection());
            Children.Changed += new EventHandler(ChildrenCollectionChanged);
        }
        [Description("Identifies the Children dependency property.")]
        public static readonly DependencyProperty ChildrenProperty = Freezable.Register(
            "Children",
            typeof(MaterialCollection),
            typeof(MaterialGroup),
            new PropertyMetadata(null, new PropertyChangedCallback(ChildrenChangedHandler)));

        [Description("Gets or sets a collection of Transform3D objects. This is a dependency property.")]
        public MaterialCollection Children
        {
            get { return ((MaterialCollection)GetValue(ChildrenProperty)); }
        }

        #region Internal API

        /// <summary>
        /// A group yields no single lit brush. This method and CreateBrush both return null, so a
        /// group nested inside another group is skipped by the outer group's FillTriangle loop.
        /// </summary>
        internal override Brush ApplyLighting(System.Windows.Media.Media3D.Vector3D normal, List<Light> lights)
        {
            return null;
        }

        internal override Brush CreateBrush(TrianglePrimitive triangle, GeometryModel3D model, List<Light> lights)
        {
            return null;
        }

        internal override void FillTriangle(TrianglePrimitive triangle, GeometryModel3D model, List<Light> lights)
        {
            // With no children, triangle.VisualList keeps its old value. With children whose
            // brushes are all null, it becomes an empty list.
            if (Children.Count > 0)
            {
                List<Polygon> polygons = new List<Polygon>();
                foreach (Material material in Children)
                {
                    Brush brush = material.CreateBrush(triangle, model, lights);
                    if (brush != null)
                    {
                        Polygon polygon = new System.Windows.Shapes.Polygon();
                        // Each polygon receives its own new PointCollection filled with the points
                        // of triangle.Visual, rather than sharing one collection.
                        System.Windows.Media.PointCollection points = new System.Windows.Media.PointCollection();
                        foreach (System.Windows.Point point3d in triangle.Visual.Points)
                        {
                            points.Add(point3d);
                        }
                        polygon.Points = points;
                        polygon.Fill = brush;
                        polygons.Add(polygon);
                    }
                }
                triangle.VisualList = polygons;
            }
        }

        #endregion
        #region Private Methods

        [Description("Children property changed callback.")]
        protected static void ChildrenChangedHandler(DependencyObject source, DependencyPropertyChangedEventArgs eventArgs)
        {
            MaterialGroup materialGroup = source as MaterialGroup;
            if (materialGroup != null)
            {
                MaterialCollection oldMaterials = eventArgs.OldValue as MaterialCollection;
                if (oldMaterials != null)
                {
                    // Detaching from the old collection stops its later edits from calling
                    // OnChanged on this group.
                    oldMaterials.Changed -= new EventHandler(materialGroup.ChildrenCollectionChanged);
                }

                MaterialCollection newMaterials = eventArgs.NewValue as MaterialCollection;
                if (newMaterials != null)
                {
                    newMaterials.Changed += new EventHandler(materialGroup.ChildrenCollectionChanged);
                }
            }
            // This call runs for any source, including one that is not a MaterialGroup.
            Freezable.PropertyChangedHandler(source, eventArgs);
        }

        private void ChildrenCollectionChanged(object sender, EventArgs e)
        {
            OnChanged();
        }

        #endregion
    }
}
