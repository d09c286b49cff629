/*
 * Renders a FrameworkElement into a RenderTargetBitmap, either at the DPI taken from its window's
 * device transform or at a DPI the caller gives. It also reports system DPI from the main window's
 * transform. During rendering, the element's layout transform and margin are reset, and it is
 * arranged at its actual size. Afterwards both values are restored, layout is updated and the
 * parent is told to redraw.
 */
using global::System;
using global::System.Windows;
using global::System.Windows.Interop;
using global::System.Windows.Media;
using global::System.Windows.Media.Imaging;

namespace Dornezo.Windows.Controls
{
    internal static class ExportHelper
    {
        internal static double SystemDpiX
        {
            get
            {
                // The device transform scale is multiplied by 96; for example, a scale of 1.25
                // gives 120 DPI.
                return TransformToDeviceMatrix.M11 * 96;
            }
        }
        internal static double SystemDpiY
        {
            get
            {
                return TransformToDeviceMatrix.M22 * 96;
            }
        }
        private static Matrix TransformToDeviceMatrix
        {
            get
            {
                // In a browser host, when there is no application or main window, or while that
                // window has no presentation source yet, the identity matrix is used, which gives
                // 96 DPI.
                if (BrowserInteropHelper.IsBrowserHosted || Application.Current == null ||
                    Application.Current.MainWindow == null)
                {
                    return Matrix.Identity;
                }
                return TransformToDevice;
            }
        }
        private static Matrix TransformToDevice
        {
            get
            {
                PresentationSource source = PresentationSource.FromVisual(Application.Current.MainWindow);
                return source != null ? source.CompositionTarget.TransformToDevice : Matrix.Identity;
            }
        }
        internal static Size GetImageSize(FrameworkElement element)
        {
            return new Size(element.ActualWidth, element.ActualHeight);
        }
        internal static BitmapSource GetElementImage(FrameworkElement element)
        {
            Matrix matrix = Matrix.Identity;
            // The identity matrix, and so 96 DPI, is kept in a browser host or when the element
            // has no window or presentation source.
            if (!BrowserInteropHelper.IsBrowserHosted)
                matrix = GetTransformToDeviceMatrix(element, matrix);
            double dpiX = matrix.M11 * 96;
            double dpiY = matrix.M22 * 96;
            return GetBitmapSource(element, dpiX, dpiY);
        }
        internal static BitmapSource GetElementImage(FrameworkElement element, double dpiX, double dpiY)
        {
            return GetBitmapSource(element, dpiX, dpiY);
        }
        private static BitmapSource GetBitmapSource(FrameworkElement element, double dpiX, double dpiY)
        {
            // The size is read before the transform and margin are reset, so it is the actual size
            // from the earlier layout.
            Size size = GetImageSize(element);
            Transform layoutTransform = element.LayoutTransform;
            Thickness margin = element.Margin;

            element.LayoutTransform = new ScaleTransform(1, 1);
            element.Margin = new Thickness(0);
            element.UpdateLayout();

            double scaleX = dpiX / 96;
            double scaleY = dpiY / 96;
            // The pixel size is scaled by DPI over 96. For example, a 200 by 100 element at 144
            // DPI gives a 300 by 150 bitmap, and any fractions are truncated.
            RenderTargetBitmap rtb = new RenderTargetBitmap((int)(size.Width * scaleX), (int)(size.Height * scaleY), dpiX, dpiY, PixelFormats.Default);

            // Arranging at the origin, with the margin already removed, puts the content at the
            // bitmap's top-left corner.
            element.Arrange(new Rect(new Size(size.Width, size.Height)));
            rtb.Render(element);

            element.LayoutTransform = layoutTransform;
            element.Margin = margin;
            element.UpdateLayout();
            UIElement parent = element.Parent as UIElement;
            if (parent != null) parent.InvalidateVisual();

            return rtb;
        }
        private static Matrix GetTransformToDeviceMatrix(FrameworkElement element, Matrix matrix)
        {
            Window window = Window.GetWindow(element);
            if (window != null)
            {
                PresentationSource source = PresentationSource.FromVisual(window);
                if (source != null)
                {
                    return source.CompositionTarget.TransformToDevice;
                }
            }
            return matrix;
        }
    }
}
