/*
 * Toggle button that stores a geometry, with its display width, height and margin, as dependency
 * properties for its style to draw. The class holds no drawing logic itself.
 */
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace Dornezo.Windows.Controls
{
	/// <summary>
	/// Extended toggle button with vector geometry content
	/// </summary>
	public class VectorToggleButton:ToggleButton
	{
		#region dp

		/// <summary>
		/// Toggle Button geometry content
		/// </summary>
		public static readonly DependencyProperty VectorDataProperty =
		DependencyProperty.Register("VectorData", typeof(Geometry), typeof(VectorToggleButton));
		/// <summary>
		/// No metadata is registered for these properties, so VectorData defaults to null,
		/// VectorWidth and VectorHeight to 0, and VectorMargin to a zero Thickness.
		/// </summary>
		public Geometry VectorData
		{
			get
			{
				return (Geometry)GetValue(VectorDataProperty);
			}
			set
			{
				SetValue(VectorDataProperty, value);
			}
		}

		/// <summary>
		/// Toggle Button geometry width of content
		/// </summary>
		public static readonly DependencyProperty VectorWidthProperty =
		DependencyProperty.Register("VectorWidth", typeof(double), typeof(VectorToggleButton));
		/// <summary>
		/// No coercion or validation callback is registered, so any double is stored, including
		/// negatives and NaN.
		/// </summary>
		public double VectorWidth
		{
			get
			{
				return (double)GetValue(VectorWidthProperty);
			}
			set
			{
				SetValue(VectorWidthProperty, value);
			}
		}

		/// <summary>
		/// Toggle Button geometry height of content
		/// </summary>
		public static readonly DependencyProperty VectorHeightProperty =
		DependencyProperty.Register("VectorHeight", typeof(double), typeof(VectorToggleButton));

		public double VectorHeight
		{
			get
			{
				return (double)GetValue(VectorHeightProperty);
			}
			set
			{
				SetValue(VectorHeightProperty, value);
			}
		}


		/// <summary>
		/// Toggle Button geometry margin of content
		/// </summary>
		public static readonly DependencyProperty VectorMarginProperty =
		DependencyProperty.Register("VectorMargin", typeof(Thickness), typeof(VectorToggleButton));

		public Thickness VectorMargin
		{
			get
			{
				return (Thickness)GetValue(VectorMarginProperty);
			}
			set
			{
				SetValue(VectorMarginProperty, value);
			}
		}
		#endregion dp


		/// <summary>
		/// Overriding DefaultStyleKey makes WPF look up the theme style keyed by this type instead
		/// of the one for ToggleButton, so the control renders with that style's template. Without
		/// such a style it has no template.
		/// </summary>
		static VectorToggleButton()
		{
			DefaultStyleKeyProperty.OverrideMetadata(typeof(VectorToggleButton),
				new FrameworkPropertyMetadata(typeof(VectorToggleButton)));
		}

	}
}
