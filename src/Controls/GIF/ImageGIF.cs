/*
 * Plays an animated GIF inside an Image by animating an integer FrameIndex property, whose change
 * callback swaps Source to the matching decoded frame. Decoding waits until StartAnimation first
 * runs, which reads the stream from Path and builds an Int32Animation that loops over all frame
 * indexes forever. Setting IsRunning to true or making the control Visible starts playback.
 * Setting IsRunning to false or hiding the control stops it by removing the animation.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Media.Animation;

namespace Dornezo.Windows.Controls.GIF
{
    public sealed  class ImageGIF : Image
    {
        #region Private Variabled

        /// <summary>
        /// Set once Initialize has run. Later starts reuse the same decoder and animation, so Path
        /// or Speed changes made after the first start do not apply.
        /// </summary>
        private bool _isInitialized = false;
        private GifBitmapDecoder _gifDecoder;
        private Int32Animation _animation;
        #endregion

        #region Public Dependency Propeties

        public static readonly DependencyProperty SpeedProperty;
        public static readonly DependencyProperty PathProperty;
        public static readonly DependencyProperty FrameIndexProperty;

        #endregion 

        #region Public Propeties

        public int FrameIndex
        {
            get { return (int)GetValue(FrameIndexProperty); }
            set { SetValue(FrameIndexProperty, value); }
        }
        /// <summary>
        /// Duration of one pass through all frames, in milliseconds
        /// </summary>
        public double Speed
        {
            get { return (double)GetValue(SpeedProperty); }
            set { SetValue(SpeedProperty, value); }
        }

        public Uri Path
        {
            get { return (Uri)GetValue(PathProperty); }
            set { SetValue(PathProperty, value); }
        }

        #endregion

        private void Initialize()
        {
            // Path must be a URI that Application.GetResourceStream can resolve to a resource or
            // content file; until it does, nothing is decoded and a later start tries again.
            var gifStream = Path == null ? null : System.Windows.Application.GetResourceStream(Path);             
            if (gifStream == null)
                return;
            // Speed has no registered default, so it starts at 0, and 0 here becomes 1000 ms per
            // cycle.
            if (Speed == 0)
                Speed = 1000;            
            _gifDecoder = new GifBitmapDecoder(gifStream.Stream, BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.Default);
            var duration = new Duration(TimeSpan.FromMilliseconds(Speed));
            // Runs from frame 0 to the last index in Speed milliseconds. For example, 10 frames
            // with Speed 1000 gives indexes 0 to 9 across one second, so each frame shows for
            // about a tenth of a second.
            _animation = new Int32Animation(0, _gifDecoder.Frames.Count - 1, duration);
            _animation.RepeatBehavior = RepeatBehavior.Forever;
            // Shows the first frame at once, so the image is not blank before the first animation
            // tick.
            Source = _gifDecoder.Frames[0];
            _isInitialized = true;
        }

        static ImageGIF()
        {
            SpeedProperty = DependencyProperty.Register("Speed", typeof(double), typeof(ImageGIF));
            PathProperty = DependencyProperty.Register("Path", typeof(Uri), typeof(ImageGIF), new UIPropertyMetadata(null, PathPropertyChanged));
            // ChangingFrameIndex runs on every effective change of FrameIndex, whether it comes
            // from the animation or from a direct set.
            FrameIndexProperty = DependencyProperty.Register("FrameIndex", typeof(int), typeof(ImageGIF), new UIPropertyMetadata(0, ChangingFrameIndex));
            IsRunningProperty = DependencyProperty.Register("IsRunning", typeof(bool), typeof(ImageGIF), new UIPropertyMetadata(false, AutoStartPropertyChanged));         
            // Hooks Visibility changes so that showing or hiding the control starts or stops
            // playback.
            VisibilityProperty.OverrideMetadata(typeof(ImageGIF), new FrameworkPropertyMetadata(VisibilityPropertyChanged));
        }
        
        private static void VisibilityPropertyChanged( DependencyObject sender,  DependencyPropertyChangedEventArgs e)
        {
            // Visible starts playback, initializing on first show, while Hidden and Collapsed both
            // stop it. This does not check IsRunning.
            if ((Visibility)e.NewValue == Visibility.Visible)
            {
                ((ImageGIF)sender).StartAnimation();
            }
            else
            {
                ((ImageGIF)sender).StopAnimation();
            }
        }

        private static void PathPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            // A Path that comes after IsRunning, as it may in markup, starts the playback that
            // IsRunning asked for.
            var tempImage = (ImageGIF)sender;
            if (tempImage.IsRunning && !tempImage._isInitialized)
                tempImage.StartAnimation();
        }

        private static void ChangingFrameIndex(DependencyObject obj, DependencyPropertyChangedEventArgs ev)
        {
            var tempImage = obj as ImageGIF;
            // Needs _gifDecoder to exist, and uses the index without a range check, so the value
            // must be between 0 and Frames.Count - 1.
            tempImage.Source = tempImage._gifDecoder.Frames[(int)ev.NewValue];
        }

        public static readonly DependencyProperty IsRunningProperty;

        public bool IsRunning
        {
                get { return (bool)GetValue(IsRunningProperty); }
                set { SetValue(IsRunningProperty, value); }
                
        }

        private static void AutoStartPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var tempImage = sender as ImageGIF;
            if (tempImage == null)
                return;
            if ((bool)e.NewValue)
                tempImage.StartAnimation();
            else
                tempImage.StopAnimation();
                
        }

        public void StartAnimation()
        {
            if (!_isInitialized)
                Initialize();
            // Replaces any animation already on FrameIndex (while no GIF is decoded, _animation is
            // null and this only removes it), and since From is 0, a repeated start begins again at
            // the first frame.
            BeginAnimation(FrameIndexProperty, _animation);
        }

        public void StopAnimation()
        {
            // Passing null removes the animation, so FrameIndex returns to its base value and
            // Source follows if that value differs.
            BeginAnimation(FrameIndexProperty, null);
        }
    }
}
