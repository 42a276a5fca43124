/*
 * Holds one single-language subtitle entry as WPF dependency properties: sequence number, text,
 * start and end times, and a Duration kept in step with the times. StartsAt and EndAt default to
 * TimeSpan.MinValue, which marks a time as unset. Both share one change callback that recalculates
 * Duration.
 */
using System;
using System.Windows;

namespace STA2
{
    internal class SingleLangSubtitle : DependencyObject
    {
        public TimeSpan EndAt
        {
            get { return (TimeSpan) GetValue(EndAtProperty); }
            set { SetValue(EndAtProperty, value); }
        }

        public static readonly DependencyProperty EndAtProperty =
            DependencyProperty.Register("EndAt", typeof (TimeSpan), 
            typeof (SingleLangSubtitle), new PropertyMetadata(TimeSpan.MinValue, OnTimePropUpdated));


        public string OriginalText
        {
            get { return (string) GetValue(OriginalTextProperty); }
            set { SetValue(OriginalTextProperty, value); }
        }

        public static readonly DependencyProperty OriginalTextProperty =
            DependencyProperty.Register("OriginalText", typeof (string), 
            typeof (SingleLangSubtitle), new PropertyMetadata(null));


        public int SequenceNo
        {
            get { return (int) GetValue(SequenceNoProperty); }
            set { SetValue(SequenceNoProperty, value); }
        }

        public static readonly DependencyProperty SequenceNoProperty =
            DependencyProperty.Register("SequenceNo", typeof (int), 
            typeof (SingleLangSubtitle), new PropertyMetadata(0));


        public TimeSpan StartsAt
        {
            get { return (TimeSpan) GetValue(StartsAtProperty); }
            set { SetValue(StartsAtProperty, value); }
        }

        public static readonly DependencyProperty StartsAtProperty =
            DependencyProperty.Register("StartsAt", typeof (TimeSpan),
                typeof (SingleLangSubtitle), new PropertyMetadata(TimeSpan.MinValue, OnTimePropUpdated));



        public TimeSpan Duration
        {
            get { return (TimeSpan) GetValue(DurationProperty); }
            set { SetValue(DurationProperty, value); }
        }

        /// <summary>
        /// Registered without metadata, so it defaults to a zero TimeSpan; within this type only
        /// OnTimePropUpdated writes it.
        /// </summary>
        public static readonly DependencyProperty DurationProperty =
            DependencyProperty.Register("Duration", typeof(TimeSpan), typeof(SingleLangSubtitle));

        
        /// <summary>
        /// Runs whenever StartsAt or EndAt changes. Duration is EndAt minus StartsAt once both are
        /// set, and zero otherwise; for example, StartsAt 3 s and EndAt 60 s give 57 s.
        /// </summary>
        private static void OnTimePropUpdated(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var subtitle = (SingleLangSubtitle) d;
            if (subtitle.StartsAt != TimeSpan.MinValue && subtitle.EndAt != TimeSpan.MinValue)
            {
                subtitle.Duration = subtitle.EndAt.Subtract(subtitle.StartsAt);
            }
            else
            {
                subtitle.Duration = TimeSpan.Zero;
            }
        }

        public SingleLangSubtitle() 
        {
        }

        /// <summary>
        /// Copies the four stored values but not Duration. The change callback recomputes Duration
        /// as the times are assigned; while EndAt is set first, StartsAt is still unset, so
        /// Duration stays zero until StartsAt arrives.
        /// </summary>
        public SingleLangSubtitle(SingleLangSubtitle source)
        {
this.EndAt = source.EndAt;
this.OriginalText = source.OriginalText;
this.SequenceNo = source.SequenceNo;
this.StartsAt = source.StartsAt;
            }

    
    }
}
