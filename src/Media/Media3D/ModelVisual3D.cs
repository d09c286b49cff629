using System.Windows;
using System.Windows.Markup;

namespace Dornezo.Windows.Media.Media3D
{
    /// <summary>
    /// Provides a Visual3D that renders Model3D objects: a GeometryModel3D, a light or a ContentModel3D.
    /// </summary>
    [ContentProperty("Content")]
    public class ModelVisual3D : UIElement3D
    {
        /// <summary>Identifies the Content dependency property.
        /// </summary>
        public static readonly DependencyProperty ContentProperty =
            Freezable.Register("Content", typeof(Model3D), typeof(ModelVisual3D),
            new PropertyMetadata(null, ContentChangedHandler));

        /// <summary>
        /// Gets or sets the model that is rendered. This is a dependency property.
        /// </summary>
        public Model3D Content
        {
            get { return (Model3D)GetValue(ContentProperty); }
            set { SetValue(ContentProperty, value); }
        }

        /// <summary>Content property changed callback: renders the new model from now on.
        /// </summary>
        private static void ContentChangedHandler(DependencyObject source, DependencyPropertyChangedEventArgs eventArgs)
        {
            ModelVisual3D visual = source as ModelVisual3D;
            if (visual != null)
            {
                visual.Visual3DModel = eventArgs.NewValue as Model3D;
                visual.OnChildObjectChanged(eventArgs.OldValue as Model3D, eventArgs.NewValue as Model3D);
            }

            PropertyChangedHandler(source, eventArgs);
        }
    }
}
