/*
 * Backs the main window: it owns the subtitle collection, a collection view whose current item is
 * the selected subtitle, playback and audio flags, a status line and the video source. The
 * constructor binds the commands and passes them to CommandHelper.SetCommands. File commands go to
 * a Model, whose StatusUpdated and VideoOpended events set StatusBarInfo and VideoSource.
 * CurrentIndex and the view's current position mirror each other, and each side checks before
 * acting, so the pair settles instead of looping.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Microsoft.Win32;

namespace STA2
{
    internal class ViewModel : DependencyObject
    {
        /// <summary>
        /// Used only by the Last command's enable check.
        /// </summary>
        private const int PageSize = 10;

        public Uri VideoSource
        {
            get { return (Uri) GetValue(VideoSourceProperty); }
            set { SetValue(VideoSourceProperty, value); }
        }

        public static readonly DependencyProperty VideoSourceProperty =
            DependencyProperty.Register("VideoSource", typeof (Uri), typeof (ViewModel), new PropertyMetadata(null));

        public event EventHandler VideoOpended;
        public bool IsPlayback
        {
            get { return (bool)GetValue(IsPlaybackProperty); }
            set { SetValue(IsPlaybackProperty, value); }
        }

        public static readonly DependencyProperty IsPlaybackProperty =
            DependencyProperty.Register("IsPlayback", typeof(bool), typeof(ViewModel), new PropertyMetadata(true));
        public bool IsAudioOn
        {
            get { return (bool)GetValue(IsAudioOnProperty); }
            set { SetValue(IsAudioOnProperty, value); }
        }

        public static readonly DependencyProperty IsAudioOnProperty =
            DependencyProperty.Register("IsAudioOn", typeof(bool), typeof(ViewModel), new PropertyMetadata(true));



        public string StatusBarInfo
        {
            get { return (string)GetValue(StatusBarInfoProperty); }
            set { SetValue(StatusBarInfoProperty, value); }
        }

        public static readonly DependencyProperty StatusBarInfoProperty =
            DependencyProperty.Register("StatusBarInfo", typeof(string), typeof(ViewModel), new PropertyMetadata(null));

        /// <summary>
        /// Moves the CurrentChanged subscription from the old view to the new one, so a replaced
        /// view no longer drives CurrentIndex. Count is set only here, from the source collection's
        /// size when the view is assigned.
        /// </summary>
        private static void OnViewChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var viewModel = (ViewModel)d;
            var oldView = e.OldValue as ICollectionView;
            if (oldView != null)
            {
                oldView.CurrentChanged -= viewModel.OnViewCurrentChanged;
            }

            var newView = e.NewValue as ICollectionView;

            if (newView != null)
            {
                newView.CurrentChanged += viewModel.OnViewCurrentChanged;
                viewModel.Count = ((ObservableCollection<Subtitle>)newView.SourceCollection).Count;
            }
        }

        /// <summary>
        /// Forwards the selection change as CurrentChanged, then copies the position into
        /// CurrentIndex; OnCurrentIndexSet finds the view already there and does not move it again.
        /// </summary>
        private void OnViewCurrentChanged(object sender, EventArgs e)
        {
            var changed = CurrentChanged;
            if (changed != null)
            {
                changed(this, EventArgs.Empty);
            }
            CurrentIndex = View.CurrentPosition;
        }

        public ICollectionView View
        {
            get { return (ICollectionView) GetValue(ViewProperty); }
            set { SetValue(ViewProperty, value); }
        }

        public static readonly DependencyProperty ViewProperty =
            DependencyProperty.Register("View", typeof (ICollectionView), typeof (ViewModel),
                                        new PropertyMetadata(OnViewChanged));

        public event EventHandler CurrentChanged;

        public int? Count
        {
            get { return (int?) GetValue(CountProperty); }
            set { SetValue(CountProperty, value); }
        }

        public static readonly DependencyProperty CountProperty =
            DependencyProperty.Register("Count", typeof (int?), typeof (ViewModel), new PropertyMetadata(default(int?)));
        /// <summary>
        /// Moves the view only when one exists and it sits at a different position. With no view,
        /// as while Open has View set to null, the index is only stored.
        /// </summary>
        private static void OnCurrentIndexSet(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var viewModel = ((ViewModel) d);
            var newIndex = (int) e.NewValue;
            if(viewModel.View != null &&  viewModel.View.CurrentPosition != newIndex)
            viewModel.View.MoveCurrentToPosition(newIndex);
        }

        public int CurrentIndex
        {
            get { return (int)GetValue(CurrentIndexProperty); }
            set { SetValue(CurrentIndexProperty, value); }
        }

        public static readonly DependencyProperty CurrentIndexProperty =
            DependencyProperty.Register("CurrentIndex", typeof(int), typeof(ViewModel), new PropertyMetadata(0, OnCurrentIndexSet));
        
        private readonly ObservableCollection<Subtitle> _subtitles = new ObservableCollection<Subtitle>();

        public ObservableCollection<Subtitle> Subtitles
        {
            get { return _subtitles; }
        }

        /// <summary>
        /// Null when there is no view or when the view has no current item.
        /// </summary>
        public Subtitle CurrentSubtitle
        {
            get { return View == null ? null : (Subtitle) View.CurrentItem; }
        }

        private Model _model = new Model();
        public ViewModel()
        {
            _model.StatusUpdated += OnStatusUpdated;
            _model.VideoOpended += OnVideoOpened;

            // Each binding pairs a command with an execute handler and a can-execute handler. Open
            // Video reuses OpenTranslatedCanExecute, so it is enabled only after source subtitles
            // are loaded.
            var cmds = new CommandBindingCollection
            {
                new CommandBinding(ApplicationCommands.Open, (sender, e) =>
                    {
                        // Goes ahead at once when there is no view or no dirty row; otherwise it
                        // asks, with No as the default, and continues only on Yes.
                        if (View == null || !_subtitles.Any(a => a.IsDirty) 
                            || MessageBox.Show(Application.Current.MainWindow, "You've made some changes. Do you want to dump them?", 
                            "Confirmation",MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No) == MessageBoxResult.Yes)
                        {
                            // Nulling View first unhooks the old view, so clearing the collection
                            // and reopening no longer feed CurrentIndex through it. SetupView runs
                            // even if the dialog is cancelled, which leaves a view over an empty
                            // collection.
                            View = null;
                            _model.Clear();
                            Subtitles.Clear();
                            CurrentIndex = -1;
                            _model.OpenExecuted(this, Subtitles);
                            SetupView();
                        }
                    }, OpenCanExecute),
                    new CommandBinding(ApplicationCommands.Save, (sender, e) => _model.SaveExecuted(Subtitles), SaveCanExecute),
                    new CommandBinding(ApplicationCommands.SaveAs, (sender, e) => _model.SaveAsExecuted(Subtitles), SaveAsCanExecute),
                    new CommandBinding(Cmd.OpenTranslated, (sender, e) => _model.OpenTranslatedExecuted(Subtitles), OpenTranslatedCanExecute),
                    new CommandBinding(Cmd.OpenVideo, (sender, e) => _model.OpenVideoExecuted(), OpenTranslatedCanExecute),
                    
                    

                    new CommandBinding(Cmd.First, FirstPageExecuted, FirstPageCanExecute),
                    new CommandBinding(Cmd.Last, LastPageExecuted, LastPageCanExecute),
                    new CommandBinding(Cmd.Previous, PreviousExecuted, PreviousCanExecute),
                    new CommandBinding(Cmd.Next, NextExecuted, NextCanExecute),
                };

            CommandHelper.SetCommands(this, cmds);
        }


        /// <summary>
        /// UriBuilder turns the file path into a URI; a null or empty name clears VideoSource. In
        /// both cases this object's own VideoOpended is raised afterwards.
        /// </summary>
        private void OnVideoOpened(object sender, FileOpenedEventArgs e)
        {
            if(!string.IsNullOrEmpty(e.FileName))
                VideoSource = new UriBuilder(e.FileName).Uri;
            else
                VideoSource = null;

            var openedEvent = VideoOpended;
            if (openedEvent != null)
            {
                openedEvent(this, EventArgs.Empty);
            }
        }

        private void OnStatusUpdated(object sender, StatusUpdateEventArgs e)
        {
            StatusBarInfo = e.Status;
        }



        #region cmds

        /// <summary>
        /// Save As needs at least one dirty row but no file name; Save also requires
        /// TranslatedFileName.
        /// </summary>
        private void SaveAsCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = _subtitles.Any(a => a.IsDirty);
        }
        private void SaveCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = !string.IsNullOrEmpty(_model.TranslatedFileName) && _subtitles.Any(a => a.IsDirty);
        }

        /// <summary>
        /// Translations are merged into existing rows, so loading one needs source subtitles first.
        /// </summary>
        private void OpenTranslatedCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = _subtitles.Count > 0;
        }


        private void OpenCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        /// <summary>
        /// Builds a new default view over Subtitles. Assigning View runs OnViewChanged, which hooks
        /// CurrentChanged and sets Count before the move to the first item.
        /// </summary>
        public void SetupView()
        {
            View = new CollectionViewSource { Source = Subtitles }.View;
            View.MoveCurrentToFirst();
        }


        


        private void FirstPageCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = View != null && View.CurrentPosition > 0;
        }
        private void FirstPageExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            View.MoveCurrentToFirst();
        }

        /// <summary>
        /// Enabled only while the position is more than PageSize rows before the end. With 25 rows,
        /// 25 - 10 = 15, so positions 0 to 14 qualify; with 10 rows or fewer it is never enabled.
        /// </summary>
        private void LastPageCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = View != null && View.CurrentPosition >= 0 && View.CurrentPosition < Subtitles.Count - PageSize;
        }
        private void LastPageExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            View.MoveCurrentToLast();
        }

        /// <summary>
        /// Shares First's rule that the current row must not already be the first one.
        /// </summary>
        private void PreviousCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = View != null && View.CurrentPosition > 0;
        }
        private void PreviousExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            View.MoveCurrentToPrevious();
        }

        /// <summary>
        /// Position -1 and the last row both disable Next; with 25 rows, the last enabled position
        /// is 23.
        /// </summary>
        private void NextCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = View != null && View.CurrentPosition >= 0 && View.CurrentPosition < Subtitles.Count - 1;
        }
        private void NextExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            View.MoveCurrentToNext();
        }

        /// <summary>
        /// The constructor's StatusUpdated and VideoOpended handlers stay on the model created at
        /// construction; a model assigned here carries none from this view model.
        /// </summary>
        public Model Model
        {
            get { return _model; }
            set { _model = value; }
        }

        #endregion
    }

    /// <summary>
    /// Seeds one sample subtitle and builds the view at construction, so bindings have data without
    /// a file being opened.
    /// </summary>
    internal class MockViewModel : ViewModel
    {
        public MockViewModel():base()
        {
            Subtitles.Add(new Subtitle(new SingleLangSubtitle
            {
                SequenceNo = 1,
                StartsAt = TimeSpan.FromSeconds(3),
                EndAt = TimeSpan.FromSeconds(60),
                OriginalText = "Original Text"
            })
            {
                // Assigning the translation fires OnTranslatedTextChanged, so the sample row
                // starts out dirty.
                TranslatedText = "Перевод"
            });

            SetupView();
        }
    }
}
