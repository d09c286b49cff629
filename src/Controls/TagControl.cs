using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
namespace Dornezo.Windows.Controls
{
    public class TagControl : RichTextBox
    {
        public static readonly DependencyProperty WatermarkProperty =
            DependencyProperty.Register("Watermark", typeof(object), typeof(TagControl), new UIPropertyMetadata(null));

        public object Watermark
        {
            get { return GetValue(WatermarkProperty); }
            set { SetValue(WatermarkProperty, value); }
        }

        public static readonly DependencyProperty TagTemplateProperty =
            DependencyProperty.Register(
                "TagTemplate",
                typeof(DataTemplate),
                typeof(TagControl));

        public DataTemplate TagTemplate
        {
            get { return (DataTemplate)GetValue(TagTemplateProperty); }
            set { SetValue(TagTemplateProperty, value); }
        }

        // You can define a function that matches a string value with a token object
        public Func<string, object> TokenMatcher { get; set; }
        HashSet<string> Hashes = new HashSet<string>();
        public TagControl()
        {
            this.TextChanged += OnTokenTextChanged;
        }

        private void OnTokenTextChanged(
            object sender,
            TextChangedEventArgs e)
        {
            var currentTokenText = CaretPosition.GetTextInRun(LogicalDirection.Backward);
            // Try to match the text preceding the caret as a token
            if (this.TokenMatcher != null)
            {
                var token = this.TokenMatcher(currentTokenText);
                if (token != null)
                {
                    ReplaceTextWithToken(currentTokenText, token);
                }
            }
        }

        // Search for the last typed inline in the textbox, which should be the Run that endsWith the inputtext, split into two inlines
        // one that contains the new token, one that holds the string after the inputtext
        private void ReplaceTextWithToken(string inputText, object token)
        {
            // Stop listening to text change events because we are about to modify the Text property of the textbox
            this.TextChanged -= OnTokenTextChanged;
            var paragraph = CaretPosition.Paragraph;
            var inline = paragraph.Inlines.FirstOrDefault(
                x => (x as Run) != null && (x as Run).Text.EndsWith(inputText)) as Run;
            if (inline != null)
            {
                // Create a token that will be displayed inline inside the rich textbox
                var tokenContainer = CreateTokenContainer(inputText, token);

                var matchingTokenCount = paragraph.Inlines.Where(x => ((x as InlineUIContainer) != null && (x as InlineUIContainer).Child != null) &&
                    ((x as InlineUIContainer).Child as ContentPresenter) != null && ((x as InlineUIContainer).Child as ContentPresenter).Content.ToString() == token.ToString()).Count();

                if (matchingTokenCount == 0)
                paragraph.Inlines.InsertBefore(inline, tokenContainer);

                //Optional: If the inline only contains the input text then remove the inline
                if (inline.Text == inputText)
                {
                    paragraph.Inlines.Remove(inline);
                }
                else // Or grab the substring of the text that appears after the inputText and create a new inline with that text
                {
                    var indexOfInputTextEnd = inline.Text.IndexOf(inputText) + inputText.Length;
                    var textAfterInput = new Run(inline.Text.Substring(indexOfInputTextEnd));

                    paragraph.Inlines.InsertAfter(inline, textAfterInput);
                    paragraph.Inlines.Remove(inline);
                }
            }

            // Start listening to changes again
            this.TextChanged += OnTokenTextChanged;
        }

        private bool Exists(object obj)
        {
            return true;
        }

        // Generates an inline visual element that will be displayed in the rich textbox to represent a token and wraps it in an inlinecontainer so it's treated as part of the text flow
        private InlineUIContainer CreateTokenContainer(
            string inputText,
            object token)
        {
            var tokenContentPresenter = new ContentPresenter
            {
                Content = token,
                ContentTemplate = this.TagTemplate
            };

            return new InlineUIContainer(tokenContentPresenter)
            {
                BaselineAlignment = BaselineAlignment.TextBottom
            };
        }
    }
}
