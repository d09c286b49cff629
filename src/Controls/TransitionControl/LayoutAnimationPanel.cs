/*
 * Sizes itself from a weighted average of its children's desired sizes and stacks every child at
 * the origin. Each child's attached WidthWeight and HeightWeight set how much its desired size
 * counts toward that average. MaxWidthWeight and MaxHeightWeight blend the average toward the
 * largest child, and WidthScale and HeightScale then multiply the result before it is clamped to
 * the available size. Changing any of these properties invalidates measure, so animating them
 * makes the panel resize while its children overlap.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Dornezo.Windows.Controls;

namespace Dornezo.Windows.Controls.TransitionControl
{
    public sealed class LayoutAnimationPanel : Panel
    {
        public static readonly DependencyProperty WidthScaleProperty =
                DependencyProperty.Register(
                        "WidthScale",
                        typeof(double),
                        typeof(LayoutAnimationPanel),
                        new PropertyMetadata(1d, OnLayoutPropertyChanged));
        public static readonly DependencyProperty HeightScaleProperty =
                DependencyProperty.Register(
                        "HeightScale",
                        typeof(double),
                        typeof(LayoutAnimationPanel),
                        new PropertyMetadata(1d, OnLayoutPropertyChanged));
        /// <summary>
        /// A weight of 0 gives the pure weighted average and 1 gives the largest child's size; the
        /// value enters the blend as given.
        /// </summary>
        public static readonly DependencyProperty MaxHeightWeightProperty =
                DependencyProperty.Register(
                        "MaxHeightWeight",
                        typeof(double),
                        typeof(LayoutAnimationPanel),
                        new PropertyMetadata(0d, OnLayoutPropertyChanged));
        public static readonly DependencyProperty MaxWidthWeightProperty =
                DependencyProperty.Register(
                        "MaxWidthWeight",
                        typeof(double),
                        typeof(LayoutAnimationPanel),
                        new PropertyMetadata(0d, OnLayoutPropertyChanged));

        /// <summary>
        /// The default of 1 makes every child count equally; a weight of 0 leaves that child out of
        /// the average, though it still counts toward the largest size.
        /// </summary>
        public static readonly DependencyProperty WidthWeightProperty =
                DependencyProperty.RegisterAttached(
                        "WidthWeight",
                        typeof(double),
                        typeof(LayoutAnimationPanel),
                        new PropertyMetadata(1d, OnChildLayoutPropertyChanged));
        public static readonly DependencyProperty HeightWeightProperty =
                DependencyProperty.RegisterAttached(
                        "HeightWeight",
                        typeof(double),
                        typeof(LayoutAnimationPanel),
                        new PropertyMetadata(1d, OnChildLayoutPropertyChanged));

        public double WidthScale
        {
            get { return (double)GetValue(WidthScaleProperty); }
            set { SetValue(WidthScaleProperty, value); }
        }

        public double HeightScale
        {
            get { return (double)GetValue(HeightScaleProperty); }
            set { SetValue(HeightScaleProperty, value); }
        }

        public double MaxHeightWeight
        {
            get { return (double)GetValue(MaxHeightWeightProperty); }
            set { SetValue(MaxHeightWeightProperty, value); }
        }

        public double MaxWidthWeight
        {
            get { return (double)GetValue(MaxWidthWeightProperty); }
            set { SetValue(MaxWidthWeightProperty, value); }
        }


        public static double GetWidthWeight(DependencyObject obj)
        {
            return (double)obj.GetValue(WidthWeightProperty);
        }

        public static void SetWidthWeight(DependencyObject obj, double value)
        {
            obj.SetValue(WidthWeightProperty, value);
        }


        public static double GetHeightWeight(DependencyObject obj)
        {
            return (double)obj.GetValue(HeightWeightProperty);
        }

        public static void SetHeightWeight(DependencyObject obj, double value)
        {
            obj.SetValue(HeightWeightProperty, value);
        }

        private static void OnLayoutPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            ((LayoutAnimationPanel)sender).InvalidateMeasure();
        }

        /// <summary>
        /// Only a FrameworkElement child with a FrameworkElement parent triggers a re-measure, and
        /// the parent is invalidated whatever its type; other senders are ignored.
        /// </summary>
        private static void OnChildLayoutPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            FrameworkElement childControl = sender as FrameworkElement;
            if (childControl != null)
            {
                FrameworkElement parentControl = childControl.Parent as FrameworkElement;
                if (parentControl != null)
                {
                    parentControl.InvalidateMeasure();
                }
            }
        }

        private static double Saturate(double v)
        {
            return Math.Max(0.0, Math.Min(1.0, v));
        }

        /// <summary>
        /// If max is below min, the outer Math.Max makes min win; an infinite max leaves v
        /// unchanged, and a NaN v stays NaN.
        /// </summary>
        private static double Clamp(double v, double min, double max)
        {
            return Math.Max(min, Math.Min(max, v));
        }

        protected override Size MeasureOverride(Size availableSize)
        {
            Size totalDesiredSize = new Size(0,0);
            Size availableSizeInLayout = availableSize;
            Size largestDesiredSize = new Size(0, 0);
            Size totalWeight = new Size(0, 0);

            foreach (UIElement child in this.Children)
            {
                // Each child is measured against the panel's full available size, so the children
                // do not shrink one another.
                child.Measure(availableSize);
                Size weight = new Size(GetWidthWeight(child), GetHeightWeight(child));

                Size childDesiredSize = child.DesiredSize;
                totalWeight.Width += weight.Width;
                totalWeight.Height += weight.Height;
                // The desired sizes are accumulated multiplied by their weights, so dividing by
                // the summed weight later gives a weighted mean.
                totalDesiredSize.Width += weight.Width * childDesiredSize.Width;
                totalDesiredSize.Height += weight.Height * childDesiredSize.Height;

                availableSizeInLayout.Width = Math.Min(availableSizeInLayout.Width, childDesiredSize.Width);
                availableSizeInLayout.Height = Math.Min(availableSizeInLayout.Height, childDesiredSize.Height);

                // The largest child size is tracked separately as the target of the Max*Weight
                // blend.
                largestDesiredSize.Width = Math.Max(largestDesiredSize.Width, childDesiredSize.Width);
                largestDesiredSize.Height = Math.Max(largestDesiredSize.Height, childDesiredSize.Height);
            }

            // Example: widths 100 and 200 with weights 1 and 3 give (100 + 600) / 4 = 175. With no
            // children, or with all weights 0, this is 0 / 0 and yields NaN, which is reset below.
            Size averageSize = new Size(totalDesiredSize.Width / totalWeight.Width, totalDesiredSize.Height / totalWeight.Height);
            // Continuing the example with MaxWidthWeight 0.5 and a largest width of 200: 175 * 0.5
            // + 200 * 0.5 = 187.5.
            averageSize.Width = averageSize.Width * (1 - this.MaxWidthWeight) + largestDesiredSize.Width * this.MaxWidthWeight;
            averageSize.Height = averageSize.Height * (1 - this.MaxHeightWeight) + largestDesiredSize.Height * this.MaxHeightWeight;
            averageSize.Width = averageSize.Width * this.WidthScale;
            averageSize.Height = averageSize.Height * this.HeightScale;
            // The result never goes past the available size; an infinite available size leaves it
            // unbounded here.
            averageSize.Width = Clamp(averageSize.Width, 0.0, availableSize.Width);
            averageSize.Height = Clamp(averageSize.Height, 0.0, availableSize.Height);

            // NaN passes through Clamp unchanged, so this step turns an empty or zero-weight panel
            // into a desired size of 0 rather than an invalid size.
            if (double.IsNaN(averageSize.Width) || double.IsInfinity(averageSize.Width))
                averageSize.Width = 0.0;
            if (double.IsNaN(averageSize.Height) || double.IsInfinity(averageSize.Height))
                averageSize.Height = 0.0;

            return averageSize;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            foreach (UIElement child in this.Children)
            {
                // Every child gets the same full-size rectangle at the origin, so the children
                // overlap exactly, as a transition between old and new content needs.
                child.Arrange(new Rect(0.0, 0.0, finalSize.Width, finalSize.Height));
            }

            return finalSize;
        }
    }
}
