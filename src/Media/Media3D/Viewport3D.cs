using System.Windows.Media.Media3D;

namespace Dornezo.Windows.Media.Media3D {
	using System;
	using System.Collections.Generic;
	using System.Collections.Specialized;
	using System.ComponentModel;
	using System.Linq;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Controls.Primitives;
	using System.Windows.Media;
	using System.Windows.Media.Animation;
	using Dornezo.Windows.Media.Media3D.BSPTree;
	using System.Windows.Shapes;

	/// <summary>
	/// Represents an element that holds 3D visual children.
	/// </summary>
	/// <ExternalAPI/>
	[TemplatePart( Name = "PART_Canvas", Type = typeof( Canvas ) )]
	public class Viewport3D : Control, INotifyPropertyChanged, ITreeNode3D {
		/// <summary>
		/// Identifies the read-only Children dependency property key.
		/// </summary>
		public static readonly DependencyPropertyKey ChildrenPropertyKey = DependencyProperty.RegisterReadOnly("Children", typeof(Visual3DCollection), typeof(Viewport3D), new PropertyMetadata(default(PropertyChangedCallback)));
		/// <summary>
		/// Identifies the Camera dependency property.
		/// </summary>
		[Description( "Identifies the Camera dependency property." )]
		public static readonly DependencyProperty CameraProperty = Viewport3D.Register("Camera", typeof(Camera), typeof(Viewport3D), new PropertyMetadata(null, new PropertyChangedCallback(Viewport3D.CameraChangedHandler)));
		/// <summary>
		/// Identifies the Children dependency property.
		/// </summary>
		[Description( "Identifies the Children dependency property." )]
		public static readonly DependencyProperty ChildrenProperty = ChildrenPropertyKey.DependencyProperty;

		/// <summary>
		/// List of all registered dependency properties (key - id of property, value - property name).
		/// </summary>
		[Description( "List of the names of all dependancy properties in the system." )]
		private static Dictionary<int, string> properties;

		/// <summary>
		/// Occurs when a property value changes.
		/// </summary>
		[Description( "Occurs when a property value changes." )]
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Flag whether the lights have to be transformed.
		/// </summary>
		private bool forceLightTransform;

		/// <summary>
		/// Flag whether the vertex stage has to be run.
		/// </summary>
		private bool forceRunVertexStage;

		/// <summary>
		///     Gets or sets a camera object that projects the 3-D contents of the Viewport3D to the 2-D surface of the Viewport3D.
		///         This is a dependency property
		/// </summary>
		[Description( "Gets or sets a camera object that projects the 3-D contents of the Viewport3D to the 2-D surface of the Viewport3D." +
		  " This is a dependency property." )]
		public Camera Camera {
			get {
				return (Camera)this.GetValue( Viewport3D.CameraProperty );
			}

			set {
				this.SetValue( Viewport3D.CameraProperty, value );
			}
		}

		/// <summary>
		///     Gets the Children.  This is a dependency property.
		/// </summary>
		[BrowsableAttribute( false )]
		[Description( "Gets a collection of the Visual3D children of the Viewport3D." +
		  " This is a dependency property." )]
		public Visual3DCollection Children {
			get {
				return (Visual3DCollection)this.GetValue( Viewport3D.ChildrenProperty );
			}
		}

		/// <summary>
		///  Node of parent.
		/// </summary>
		ITreeNode3D ITreeNode3D.Parent3D {
			get {
				return null;
			}
		}

		/// <summary>
		/// Gets current viewport or the function returns null if viewport is not connected to tree.
		/// </summary>
		Viewport3D ITreeNode3D.Viewport3D {
			get {
				return this;
			}
		}

		protected bool ForceLightTransform {
			get => forceLightTransform;
			set => forceLightTransform = value;
		}

		protected bool ForceRunVertexStage {
			get => forceRunVertexStage;
			set => forceRunVertexStage = value;
		}

		/// <summary>
		/// Visual parent.
		/// </summary>
		private DependencyObject visualParent = null;

		/// <summary>
		/// Is bsptree for views is valid.
		/// </summary>
		private bool bspTreeIsValid = false;

		/// <summary>
		/// Root node of the bsp tree.
		/// </summary>
		private BSPTreeNode rootNode = null;

		/// <summary>
		/// Initializes a new instance of the <see cref="Viewport3D"/> class.
		/// </summary>
		public Viewport3D() {
			this.DefaultStyleKey = typeof(Viewport3D);
			this.SetValue(ChildrenPropertyKey, new Visual3DCollection(this));
			Children.CollectionChanged += ChildrenCollectionChanged;
		}

		/// <summary>
		/// Find object with given name in the visual and logical tree.
		/// </summary>
		/// <param name="name">Name of the object.</param>
		/// <returns>Object with the given name. Null if object wasn't found.</returns>
		[Description( "Find object with given name in the visual and logical tree." )]
		public new object FindName( string name ) {
			object target = base.FindName( name );

			// If not found by name property firstly
			if( target == null ) {

				// Try searching by the Name property of the current visual
				foreach( Visual3D visual3D in this.Children ) {
					if( visual3D.Name == name ) {
						target = visual3D;
						break;
					}
				}

				// Try searching by the Name property of the children
				if( target == null ) {
					foreach( Visual3D visual3D in this.Children ) {
						target = visual3D.FindName( name );
						if( target != null ) {
							break;
						}
					}
				}
			}

			return target;
		}

		/// <summary>
		/// Invalidate all visual.
		/// </summary>
		public void InvalidateScene() {
			this.bspTreeIsValid = false;
			this.InvalidateMeasure();
		}

		/// <summary>
		/// Converts the NDC to screen coordinates.
		/// </summary>
		/// <param name="desiredSize">Size of the desired.</param>
		/// <returns>NDC to screen matrix transformation.</returns>
		internal static Matrix3D ConvertNDCToScreenCoordinates( Size desiredSize ) {
			double factor = 1;
			return new Matrix3D( desiredSize.Width / 2, 0, 0, 0, 0, -desiredSize.Height / 2, 0, 0, 0, 0, factor / 2, 0, desiredSize.Width / 2, desiredSize.Height / 2, factor / 2, 1 );
		}

		/// <summary>
		/// Register dependency property and put its name to the dictionary in order to be able get it by property hash./
		/// </summary>
		/// <param name="name">Name of the property.</param>
		/// <param name="propertyType">Type of the property.</param>
		/// <param name="ownerType">Type of the owner.</param>
		/// <param name="typeMetadata">Type metadata.</param>
		/// <returns>Registered by the dependency system dependency property.</returns>
		[Description( "Register dependency property and put its name to the dictionary in order to be able get it by property hash./" )]
		internal static DependencyProperty Register( string name, Type propertyType, Type ownerType, PropertyMetadata typeMetadata ) {
			if( properties == null ) {
				properties = new Dictionary<int, string>();
			}
			DependencyProperty property = DependencyProperty.Register( name, propertyType, ownerType, typeMetadata );
			properties[property.GetHashCode()] = name;
			return property;
		}

		/// <summary>
		/// Runs the lighting stage.
		/// </summary>
		internal void RunLightingStage() {
			if( this.Camera != null ) {
				Matrix3D cameraTransform = this.Camera.Value;

				// Update lights
				List<Light> lights = this.GetLights();
				if( this.ForceLightTransform ) {
					foreach( Light light in lights ) {
						light.TransformParameters( cameraTransform, Matrix3D.Identity );
					}
				}

				// Get list of triangles that should be drawn/lighted
				List<TrianglePrimitive> drawTriangles = null;

				// Get eye relative to the viewport
				Point3D eye = new Point3D(0.0, 0.0, 0.0);
				ProjectionCamera projectionCamera = this.Camera as ProjectionCamera;
				if( projectionCamera != null ) {
					eye = projectionCamera.Position;
				}
				else {
					eye = this.Camera.Value.Transform( eye );
				}

				// Get bsp tree
				if( this.rootNode != null && this.bspTreeIsValid ) {
					drawTriangles = new List<TrianglePrimitive>();
					this.rootNode.CreateDrawList( eye, drawTriangles );
				}

				// Run lighting stage
				foreach( Visual3D visual in this.Children ) {
					visual.RunLightingStage( lights, drawTriangles, this.ForceLightTransform, cameraTransform, Matrix3D.Identity );
				}

				this.ForceLightTransform = false;
			}
		}

		/// <summary>
		///     The method to listen to property changes in a generic way.
		/// </summary>
		/// <param name="source"> The reference to property's owner that causes the event. </param>
		/// <param name="eventArgs"> The arguments of the event. </param>
		[Description( "Viewport3D common property changed callback." )]
		protected static void PropertyChangedHandler( DependencyObject source, DependencyPropertyChangedEventArgs eventArgs ) {
			Viewport3D viewport = source as Viewport3D;
			if( viewport != null ) {

				// Try to get property name 
				int property = eventArgs.Property.GetHashCode();
				if( properties.ContainsKey( property ) ) {

					// Notify assotiated with this property method
					viewport.NotifyPropertyChanged( properties[property] );
				}
			}
		}

		/// <summary>
		/// The ArrangeOverride method.
		/// </summary>
		/// <param name="finalSize">The size the object should arrange its content.</param>
		/// <returns>The size the object has have its content.</returns>
		protected override Size ArrangeOverride( Size finalSize ) {

			// Run the arrange stage
			List<ContentModel3D> contents = this.GetContentModels();
			foreach( ContentModel3D contentModel in contents ) {
				bool isInvalid = double.IsNaN( contentModel.ScreenPosition.X ) || double.IsNaN( contentModel.ScreenPosition.Y ) ||
				  double.IsInfinity( contentModel.ScreenPosition.X ) || double.IsInfinity( contentModel.ScreenPosition.Y );
				if( contentModel.Content != null && !isInvalid ) {

					// Calculate new position
					double x = double.IsNaN( contentModel.Content.DesiredSize.Width ) ? 0 : contentModel.Content.DesiredSize.Width;
					double y = double.IsNaN( contentModel.Content.DesiredSize.Height ) ? 0 : contentModel.Content.DesiredSize.Height;
					x = contentModel.ScreenPosition.X + ( x * contentModel.Alignment2D.X );
					y = contentModel.ScreenPosition.Y + ( y * contentModel.Alignment2D.Y );

					// Arrange object
					Canvas.SetLeft( contentModel.Content, x );
					Canvas.SetTop( contentModel.Content, y );
				}
			}

			return base.ArrangeOverride( finalSize );
		}

		/// <summary>
		///     The method to raise the OnPropertyChanged event.
		/// </summary>
		/// <param name="propertyName">The property to notify its changes.</param>
		[Description( "The PropertyChanged event handler." )]
		protected void NotifyPropertyChanged( string propertyName ) {
			if( this.PropertyChanged != null ) {
				this.PropertyChanged( this, new PropertyChangedEventArgs( propertyName ) );
			}
		}

		/// <summary>
		/// The MeasureOverride method.
		/// </summary>
		/// <param name="availableSize">A size up to which the content can be arranged in.</param>
		/// <returns>The size of the object that it would like to have.</returns>
		protected override Size MeasureOverride( Size availableSize ) {

			// Make sure we receive some size
			Size size = base.MeasureOverride( availableSize );
			Size desiredSize = new Size( double.IsInfinity( availableSize.Width ) ? size.Width : availableSize.Width, double.IsInfinity( availableSize.Height ) ? size.Height : availableSize.Height );
			Canvas canvas = this.GetTemplateChild( "PART_Canvas" ) as Canvas;
			this.SetVisualParent( VisualTreeHelper.GetParent( this ) );
			if( canvas != null ) {
				canvas.Children.Clear();

				// Run vertex stage
				this.RunVertexStage( desiredSize );

				// Run light stage
				this.RunLightingStage();

				// Get eye relative to the viewport
				Point3D eye = new Point3D(0.0, 0.0, 0.0);
				ProjectionCamera projectionCamera = this.Camera as ProjectionCamera;
				if( projectionCamera != null ) {
					eye = projectionCamera.Position;
				}
				else if( this.Camera != null ) {
					eye = this.Camera.Value.Transform( eye );
				}

				// Get triangles and sort in the painter's way
				List<TrianglePrimitive> triangles = this.GetTriangles(eye);

				// Put facet fills in viewport, in previously calculated order
				foreach( TrianglePrimitive triangle in triangles ) {
					if( !triangle.IsCulled ) {
						if( triangle.VisualList == null ) {
							canvas.Children.Add( triangle.Visual );
						}
						else {
							foreach( Polygon polygon in triangle.VisualList ) {
								canvas.Children.Add( polygon );
							}
						}
					}
				}

				// Draw text objects do not put text objects in the ordinary list because they should be just visible in complex scene objects have.
				// So handle text objects as follow:
				// 1) sort in the painter's way (sorting done above)
				// 2) start from the last triangle element in sorted triangles list (the most nearest from viewer),
				// ray from triangle is cast between the text object position and the viewer and if ray doesn't cross other triangle (the nearest
				// triangle to this triangle) draw it.
				List<ContentModel3D> contents = this.GetContentModels();
				foreach( ContentModel3D contentModel in contents ) {

					// Check whether point is valid
					Point position = contentModel.ScreenPosition;
					bool isValid = !double.IsNaN( position.X ) && !double.IsNaN( position.Y ) && !double.IsInfinity( position.X ) && !double.IsInfinity( position.Y );
					if( !isValid ) {
						continue;
					}

					// Create ray for triangle
					Ray centerRay = new Ray(contentModel.TransformedWorld, eye - contentModel.TransformedWorld);

					// Test center ray
					isValid = true;
					foreach( TrianglePrimitive triangle in triangles ) {
						if( triangle.IntersectRay( centerRay ) ) {
							isValid = false;
							break;
						}
					}

					// Draw text if valid
					if( contentModel.Content != null && isValid ) {
						canvas.Children.Add( contentModel.Content );
					}
				}
			}

			return desiredSize;
		}

		/// <summary>
		///    The CameraProperty property changed handler.

		/// </summary>
		/// <param name="source">
		///    CameraProperty property's owner.

		///    </param>
		///    <param name="eventArgs">
		///    CameraProperty property's replacement.
		///    </param>
		[Description( "Camera property changed callback." )]
		private static void CameraChangedHandler( DependencyObject source, DependencyPropertyChangedEventArgs eventArgs ) {
			Viewport3D viewport = source as Viewport3D;
			if( viewport != null ) {
				Camera oldCamera = eventArgs.OldValue as Camera;
				if( oldCamera != null ) {
					oldCamera.Viewport = null;
					oldCamera.Changed -= viewport.CameraChanged;
				}

				Camera newCamera = eventArgs.NewValue as Camera;
				if( newCamera != null ) {
					newCamera.Viewport = viewport;
					newCamera.Changed += viewport.CameraChanged;
				}

				viewport.CameraChanged( viewport, System.EventArgs.Empty );
			}
			PropertyChangedHandler( source, eventArgs );
		}

		/// <summary>
		///    Camera changed handler.

		/// </summary>
		/// <param name="sender">
		///    The Sender.

		///    </param>
		///    <param name="e">
		///    The E.
		///    </param>
		private void CameraChanged( object sender, EventArgs e ) {
			this.ForceLightTransform = true;
			this.ForceRunVertexStage = true;
			this.InvalidateMeasure();
		}

		/// <summary>
		/// Children collection changed.
		/// </summary>
		/// <param name="sender">
		/// The sender.
		/// </param>
		/// <param name="e">
		/// The e.
		/// </param>
		private void ChildrenCollectionChanged( object sender, NotifyCollectionChangedEventArgs e ) {
			if( e.OldItems != null ) {
				foreach( object child in e.OldItems ) {
					DependencyObject dependencyObject = child as DependencyObject;
					if( dependencyObject != null ) {
						dependencyObject.SetValue( Dornezo.Windows.RoutedEvent.LogicalParentProperty, null );
					}
				}
			}
			if( e.NewItems != null ) {
				foreach( object child in e.NewItems ) {
					DependencyObject dependencyObject = child as DependencyObject;
					if( dependencyObject != null ) {
						dependencyObject.SetValue( Dornezo.Windows.RoutedEvent.LogicalParentProperty, new WeakReference( this ) );
					}
				}
			}
		}

		/// <summary>
		/// Gets the content models.
		/// </summary>
		/// <returns>
		/// Content models collection.
		/// </returns>
		private List<ContentModel3D> GetContentModels() {
			List<ContentModel3D> contents = new List<ContentModel3D>();
			IEnumerator<Visual3D> enumerator = this.Children.GetEnumerator();
			while( enumerator.MoveNext() ) {

				// Process direct model visual
				Visual3D visual = enumerator.Current;
				ModelVisual3D modelVisual = visual as ModelVisual3D;
				if( modelVisual != null && modelVisual.Content != null ) {
					ContentModel3D content = modelVisual.Content as ContentModel3D;
					if( content != null ) {
						contents.Add( content );
					}
				}
			}

			enumerator.Reset();

			while( enumerator.MoveNext() ) {

				// Process composite visuals
				Visual3D visual = enumerator.Current;
				List<ContentModel3D> subContents = visual.GetContentModels();
				if( subContents != null )
					contents.AddRange( subContents );
			}

			enumerator.Dispose();

			return contents;
		}

		/// <summary>
		/// Gets the lights.
		/// </summary>
		/// <returns>
		/// Lights.
		/// </returns>
		private List<Light> GetLights() {
			List<Light> lights = new List<Light>();
			IEnumerator<Visual3D> enumerator = this.Children.GetEnumerator();
			while( enumerator.MoveNext() ) {
				Visual3D visual = enumerator.Current;
				ModelVisual3D modelVisual = visual as ModelVisual3D;
				if( modelVisual != null && modelVisual.Content != null ) {
					Light light = modelVisual.Content as Light;
					if( light != null ) {
						light.Visual = modelVisual;
						lights.Add( light );
					}
				}
			}

			enumerator.Dispose();

			return lights;
		}

		/// <summary>
		/// Collects all visual and prepare triangles for drawing.
		/// </summary>
		/// <param name="eye">The eye.</param>
		/// <returns>
		/// List of triangles for drawing, sorted with painter's algorithm.
		/// </returns>
		private List<TrianglePrimitive> GetTriangles( Point3D eye ) {

			List<TrianglePrimitive> triangles = new List<TrianglePrimitive>();

			// Construct bsp tree
			if( this.rootNode == null || !this.bspTreeIsValid ) {
				IEnumerator<Visual3D> enumerator = this.Children.GetEnumerator();
				while( enumerator.MoveNext() ) {

					// Get triangle
					Visual3D visual = enumerator.Current;
					List<TrianglePrimitive> visualTriangles = visual.GetTriangles();

					// Append to object's triangle list
					triangles.AddRange( visualTriangles );
				}

				enumerator.Dispose();

				// Sort all triangles by z index
				triangles.Sort( ( TrianglePrimitive x, TrianglePrimitive y ) => y.ZIndex.CompareTo( x.ZIndex ) );

				triangles.ForEach( triangle => triangle.IsSplitter = false );
				this.rootNode = new BSPTreeNode( triangles );

				// Do not repeat creating BSP tree for each redraw
				triangles.Clear();
				this.bspTreeIsValid = true;
			}

			// Create triangles from BSP tree
			this.rootNode.CreateDrawList( eye, triangles );

			return triangles;
		}

		/// <summary>
		/// Runs the vertex stage.
		/// </summary>
		/// <param name="desiredSize">Size of the desired.</param>
		private void RunVertexStage( Size desiredSize ) {
			if( this.Camera != null ) {
				Matrix3D cameraTransform = this.Camera.Value;
				Matrix3D desiredSizeNDCtoScreen = Viewport3D.ConvertNDCToScreenCoordinates( desiredSize );
				IEnumerator<Visual3D> enumerator = this.Children.GetEnumerator();
				while( enumerator.MoveNext() ) {
					Visual3D visual3D = enumerator.Current;
					visual3D.RunVertexStage( cameraTransform, Matrix3D.Identity, desiredSizeNDCtoScreen, this.ForceRunVertexStage, !bspTreeIsValid );
				}

				enumerator.Dispose();
			}
		}

		/// <summary>
		/// Sets the visual parent.
		/// </summary>
		/// <param name="parent">
		/// The parent.
		/// </param>
		private void SetVisualParent( DependencyObject parent ) {

			if( this.visualParent == parent )
				return;

			// Set new visual parent
			( (ITreeElement3D)( this.Children ) ).Ancestor3DChanging( this, null );
			this.visualParent = parent;
			( (ITreeElement3D)( this.Children ) ).Ancestor3DChanged( this, null );
		}
	}
}
