/*
 * Pairs the inherited source text and timing with a translation, a dirty flag and Previous and
 * Next links, all held as dependency properties. Any change to TranslatedText marks the row dirty,
 * so code that loads or saves must clear IsDirty after assigning text.
 */
using System.Windows;

namespace STA2
{
    internal sealed class Subtitle : SingleLangSubtitle
    {
        public static readonly DependencyProperty TranslatedTextProperty = DependencyProperty.Register(
            "TranslatedText", typeof(string), typeof(Subtitle), new PropertyMetadata(null, OnTranslatedTextChanged));

        public static readonly DependencyProperty PreviousProperty = DependencyProperty.Register(
            "Previous", typeof(Subtitle), typeof(Subtitle), new PropertyMetadata(null));

        public static readonly DependencyProperty NextProperty = DependencyProperty.Register(
            "Next", typeof(Subtitle), typeof(Subtitle), new PropertyMetadata(null));

        public static readonly DependencyProperty IsDirtyProperty = DependencyProperty.Register(
            "IsDirty", typeof(bool), typeof(Subtitle), new PropertyMetadata(false));
        

        public string TranslatedText
        {
            get { return (string)GetValue(TranslatedTextProperty); }
            set { SetValue(TranslatedTextProperty, value); }
        }

        public Subtitle Previous
        {
            get { return (Subtitle)GetValue(PreviousProperty); }
            set { SetValue(PreviousProperty, value); }
        }

        public Subtitle Next
        {
            get { return (Subtitle)GetValue(NextProperty); }
            set { SetValue(NextProperty, value); }
        }
        
        public bool IsDirty
        {
            get { return (bool)GetValue(IsDirtyProperty); }
            set { SetValue(IsDirtyProperty, value); }
        }


        /// <summary>
        /// Copies the sequence number, text and times from a single-language subtitle; the
        /// translation starts null and IsDirty starts false.
        /// </summary>
        public Subtitle(SingleLangSubtitle source)
            : base(source)
        {
        }

        public Subtitle()
        {
        }
        /// <summary>
        /// Only ever sets IsDirty, so assigning the earlier text back still leaves the row dirty.
        /// </summary>
        private static void OnTranslatedTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var subtitle = (Subtitle) d;

            if (!Equals(e.NewValue, e.OldValue))
            {
                subtitle.IsDirty = true;
            }
        }
    }
}
