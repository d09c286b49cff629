// Tests the controls with their theme templates from Generic.xaml: icon and vector buttons,
// the watermark text boxes, TextBoxDropdown's PopupClosed, eBoxControl, OverlayControl,
// TagControl's tokens and ImageGIF playing a GIF.
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using Dornezo.Windows.Controls;
using Dornezo.Windows.Controls.GIF;
using Xunit;

namespace Dornezo.Windows.Tests
{
    /// <summary>
    /// Most tests give a control its properties, lay it out through Sta.Layout, and then look
    /// inside its applied template, either by part name or by searching for a child of a given
    /// type.
    /// </summary>
    public class ControlTests
    {
        [Theory]
        [InlineData(false)] // IconButton
        [InlineData(true)]  // ToggleButtonIcon, which borrows IconButton's style; checked
        public void IconButtons_ShowTheirIcon(bool toggle)
        {
            Sta.Run(() =>
            {
                // A 2 x 2 Bgra32 bitmap needs a stride of 2 pixels x 4 bytes = 8 and a buffer of 8
                // x 2 = 16 bytes.
                BitmapSource icon = BitmapSource.Create(2, 2, 96, 96, PixelFormats.Bgra32, null, new byte[16], 8);
                var margin = new Thickness(1, 2, 3, 4);
                // The cast gives both branches of the conditional the common type ButtonBase.
                // Without it the expression would not compile.
                ButtonBase button = toggle
                    ? new ToggleButtonIcon { Icon = icon, IconMargin = margin, IsChecked = true, Content = "Go" }
                    : (ButtonBase)new IconButton { Icon = icon, IconMargin = margin, Content = "Go" };

                Sta.Layout(button, 100, 30);

                Image image = Sta.Find<Image>(button);
                Assert.Same(icon, image.Source);
                Assert.Equal(margin, image.Margin);
                var border = (Border)button.Template.FindName("Border", button);
                // The template's Border shows the checked state. The checked toggle gets
                // HighlightColor, and the plain IconButton gets ControlColor.
                Assert.Equal(toggle ? SystemColors.HighlightColor : SystemColors.ControlColor, ((SolidColorBrush)border.Background).Color);
            });
        }

        [Theory]
        [InlineData(false)] // VectorButton
        [InlineData(true)]  // VectorToggleButton
        public void VectorButtons_DrawTheirGeometry(bool toggle)
        {
            Sta.Run(() =>
            {
                // Path mini-language for a closed triangle. The same instance is expected to reach
                // the drawn Path unchanged.
                Geometry shape = Geometry.Parse("M0,0 L4,0 L2,3 Z");
                var margin = new Thickness(2, 0, 2, 0);
                ButtonBase button = toggle
                    ? new VectorToggleButton { VectorData = shape, VectorWidth = 12, VectorHeight = 8, VectorMargin = margin, Content = "Go" }
                    : (ButtonBase)new VectorButton { VectorData = shape, VectorWidth = 12, VectorHeight = 8, VectorMargin = margin, Content = "Go" };

                Sta.Layout(button, 100, 30);

                Path path = Sta.Find<Path>(button);
                // Same, not Equal: the template hands over the very Geometry instance that was set
                // on the button.
                Assert.Same(shape, path.Data);
                Assert.Equal(12, path.Width);
                Assert.Equal(8, path.Height);
                Assert.Equal(margin, path.Margin);
            });
        }

        [Theory]
        [InlineData("TextBoxWatermark")]
        [InlineData("TextBoxTemporary")]
        [InlineData("PasswordBoxWatermark")]
        public void WatermarkBoxes_ShowWatermarkUntilTyped_IconAndTemporary(string kind)
        {
            Sta.Run(() =>
            {
                var icon = new Style(typeof(Control));
                icon.Setters.Add(new Setter(FrameworkElement.WidthProperty, 16.0));
                // All three kinds are built the same way and cast to TextBox. For the test, they
                // differ only in their templates.
                TextBox box =
                    kind == "TextBoxWatermark" ? new TextBoxWatermark { Watermark = "Name", Icon = icon, Temporary = "draft" } :
                    kind == "TextBoxTemporary" ? new TextBoxTemporary { Watermark = "Name", Icon = icon, Temporary = "draft" } :
                    (TextBox)new PasswordBoxWatermark { Watermark = "Name", Icon = icon, Temporary = "draft" };

                Sta.Layout(box, 200, 30);

                var watermark = (ContentPresenter)box.Template.FindName("Watermark", box);
                Assert.Equal("Name", watermark.Content);
                Assert.Equal(Visibility.Visible, watermark.Visibility);
                Assert.Equal(16, Sta.Find<Control>(box, c => c.Style == icon).Width);
                // The Temporary text must appear in a TextBlock somewhere in the template while
                // the box is still empty.
                Assert.NotNull(Sta.Find<TextBlock>(box, t => t.Text == "draft"));

                // The watermark is checked again right after Text is set, with no further layout
                // pass. Hiding it happens synchronously.
                box.Text = "typed";
                Assert.Equal(Visibility.Collapsed, watermark.Visibility);
            });
        }

        [Fact]
        public void TextBoxDropdown_RaisesPopupClosedWhenItsPopupCloses()
        {
            Sta.Run(() =>
            {
                var dropdown = new TextBoxDropdown();
                // The dropdown is shown in a window, so that its template is applied and its popup
                // can open.
                Window window = Sta.Show(dropdown);
                Popup popup = dropdown.CustomPopup;
                Assert.Same(dropdown.Template.FindName("PART_Popup", dropdown), popup);
                // The popup gets a small child, so that it has something to show while it opens.
                popup.Child = new Border { Width = 10, Height = 10 };
                var raised = new List<RoutedEventArgs>();
                dropdown.PopupClosed += (s, e) => raised.Add(e);
                bool opened = false;
                // Closing only after Opened makes sure the popup really went from open to closed.
                popup.Opened += (s, e) => opened = true;

                popup.IsOpen = true;
                Sta.PumpUntil(() => opened);
                // Opening must not raise PopupClosed.
                Assert.Empty(raised);
                popup.IsOpen = false;
                Sta.PumpUntil(() => raised.Count > 0);

                // The event arrives carrying TapEvent as its RoutedEvent, and it is raised from
                // the dropdown itself.
                Assert.Same(TextBoxDropdown.TapEvent, raised[0].RoutedEvent);
                Assert.Same(dropdown, raised[0].Source);
                window.Close();
            });
        }

        [Fact]
        public void EBoxControl_DrawsABorderFromItsBrushes()
        {
            Sta.Run(() =>
            {
                var box = new eBoxControl { Background = Brushes.Red, BorderBrush = Brushes.Blue, BorderThickness = new Thickness(2) };

                Sta.Layout(box, 50, 50);

                // The template's root is a Border that is bound to the control's Background,
                // BorderBrush and BorderThickness.
                var border = (Border)VisualTreeHelper.GetChild(box, 0);
                Assert.Same(Brushes.Red, border.Background);
                Assert.Same(Brushes.Blue, border.BorderBrush);
                Assert.Equal(new Thickness(2), border.BorderThickness);
            });
        }

        [Fact]
        public void OverlayControl_ShowAndClose()
        {
            Sta.Run(() =>
            {
                var overlay = new OverlayControl();
                var content = new Border();

                // Show opens the overlay with the given content. Close reverses both: IsOpen goes
                // false and Content goes back to null.
                overlay.Show(content);
                Assert.True(overlay.IsOpen);
                Assert.Same(content, overlay.Content);

                overlay.Close();
                Assert.False(overlay.IsOpen);
                Assert.Null(overlay.Content);
            });
        }

        [Fact]
        public void TagControl_TurnsMatchedTextBeforeTheCaretIntoAToken()
        {
            Sta.Run(() =>
            {
                var tag = new TagControl();
                var typed = new Run("wpf;");
                tag.Document = new FlowDocument(new Paragraph(typed));
                // The caret sits at the end of the run, so the whole text "wpf;" lies before it.
                tag.CaretPosition = typed.ContentEnd;
                // The matcher returns null for text that is not a token. "wpf;" is a token, and it
                // is trimmed to "wpf".
                tag.TokenMatcher = text => text.EndsWith(";") ? text.TrimEnd(';') : null;

                // Any edit makes the control match the text of the run before the caret.
                tag.Document.Blocks.Add(new Paragraph());
                // The conversion does not happen inside the Add call. The asserts follow DoEvents.
                Sta.DoEvents();

                var paragraph = (Paragraph)tag.Document.Blocks.FirstBlock;
                // The typed run is replaced completely. The first paragraph keeps a single inline,
                // and that inline is the token container.
                var token = Assert.IsType<InlineUIContainer>(Assert.Single(paragraph.Inlines));
                // The token's child is a ContentPresenter that shows the matcher's result.
                Assert.Equal("wpf", ((ContentPresenter)token.Child).Content);
            });
        }

        [Fact]
        public void ImageGIF_PlaysTheFramesWhileRunning()
        {
            Sta.Run(() =>
            {
                // Two 1 x 1 frames: red, then blue.
                var gif = new ImageGIF { Path = new Uri("pack://application:,,,/Dornezo.Windows.Tests;component/Assets/two-frames.gif"), Speed = 200 };
                // The current Source is converted to Bgra32 and its only pixel copied out, with
                // the bytes in blue, green, red, alpha order. So {0,0,255,255} is red and
                // {255,0,0,255} is blue.
                Func<byte[]> pixel = () =>
                {
                    var bgra = new byte[4];
                    new FormatConvertedBitmap((BitmapSource)gif.Source, PixelFormats.Bgra32, null, 0).CopyPixels(bgra, 4, 0);
                    return bgra;
                };

                gif.IsRunning = true;
                // Kept so the test can check that stopping returns to this same first-frame image.
                ImageSource first = gif.Source;
                Assert.Equal(new byte[] { 0, 0, 255, 255 }, pixel());

                Sta.PumpUntil(() => gif.FrameIndex == 1);
                Assert.Equal(new byte[] { 255, 0, 0, 255 }, pixel());

                // Stopping is more than a pause: the frame index goes back to 0, and Source goes
                // back to the first frame's object.
                gif.IsRunning = false;
                Assert.Equal(0, gif.FrameIndex);
                Assert.Same(first, gif.Source);

                // IsRunning before Path, as markup may set them: playback starts once Path arrives.
                var early = new ImageGIF { IsRunning = true, Path = gif.Path };
                // The second element gets Path after IsRunning. Reaching frame 1 shows that it
                // started playing anyway.
                Sta.PumpUntil(() => early.FrameIndex == 1);
            });
        }
    }
}
