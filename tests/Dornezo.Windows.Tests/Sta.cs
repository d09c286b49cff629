// Test helper: runs a test body on its own STA thread (WPF objects need one) and rethrows its
// exception, pumps that thread's dispatcher until a condition holds, lays an element out, shows it
// in an off-screen window, and finds elements in a visual tree.
using System;
using System.Diagnostics;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;
using Xunit;

// UI tests wait on dispatcher timers and animations; running them one at a time keeps those waits short.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Dornezo.Windows.Tests
{
    internal static class Sta
    {
        public static void Run(Action body)
        {
            Exception error = null;
            var thread = new Thread(() =>
            {
                try
                {
                    // Application's type initialiser registers the pack scheme and the application's
                    // resource package, which pack:// resources (shaders, the GIF) are read through.
                    _ = Application.Current;
                    body();
                }
                catch (Exception e)
                {
                    error = e;
                }
                finally
                {
                    Dispatcher.CurrentDispatcher.InvokeShutdown();
                }
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            Assert.True(thread.Join(TimeSpan.FromSeconds(60)), "The STA test thread did not finish.");
            if (error != null)
            {
                ExceptionDispatchInfo.Capture(error).Throw();
            }
        }

        /// <summary>Runs the dispatcher until the condition holds; fails after the timeout.</summary>
        public static void PumpUntil(Func<bool> condition, int timeoutMs = 5000)
        {
            var watch = Stopwatch.StartNew();
            var frame = new DispatcherFrame();
            var timer = new DispatcherTimer(TimeSpan.FromMilliseconds(5), DispatcherPriority.Background,
                (s, e) => frame.Continue = !condition() && watch.ElapsedMilliseconds < timeoutMs,
                Dispatcher.CurrentDispatcher);
            if (!condition())
            {
                Dispatcher.PushFrame(frame);
            }
            timer.Stop();
            Assert.True(condition(), "Timed out waiting on the dispatcher.");
        }

        /// <summary>Runs every queued dispatcher operation above idle priority.</summary>
        public static void DoEvents()
        {
            Dispatcher.CurrentDispatcher.Invoke(DispatcherPriority.ApplicationIdle, new Action(() => { }));
        }

        /// <summary>Initializes a root element (which fetches its theme style), measures and arranges it at the size (applying its template), then runs pending bindings.</summary>
        public static void Layout(FrameworkElement element, double width, double height)
        {
            if (!element.IsInitialized)
            {
                element.BeginInit();
                element.EndInit();
            }
            element.Measure(new Size(width, height));
            element.Arrange(new Rect(0, 0, width, height));
            element.UpdateLayout();
            DoEvents();
        }

        /// <summary>Shows the element in a borderless, inactive window far off-screen and waits until it is loaded.</summary>
        public static Window Show(FrameworkElement content)
        {
            var window = new Window
            {
                Width = 240, Height = 160, Left = -10000, Top = -10000,
                WindowStartupLocation = WindowStartupLocation.Manual, WindowStyle = WindowStyle.None,
                ShowInTaskbar = false, ShowActivated = false, Content = content
            };
            window.Show();
            PumpUntil(() => content.IsLoaded);
            return window;
        }

        /// <summary>Returns the first descendant of type T (matching the predicate, if given), depth first.</summary>
        public static T Find<T>(DependencyObject root, Func<T, bool> match = null) where T : DependencyObject
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(root); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(root, i);
                if (child is T hit && (match == null || match(hit)))
                {
                    return hit;
                }
                T deeper = Find(child, match);
                if (deeper != null)
                {
                    return deeper;
                }
            }
            return null;
        }
    }
}
