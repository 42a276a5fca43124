/*
 * Keeps a media player in step with the current subtitle of the view model that is set as the data
 * context. When the data context changes, the window subscribes to the model's current-item and
 * video events and adds the model's command bindings. A 250 ms timer then clamps the player to the
 * current subtitle's time range. Playback, audio and slider handlers save and restore the model's
 * playback and audio flags. Font choices are applied to both text boxes and kept in user settings.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;

namespace STA2
{
	/// <summary>
	/// Interaction logic for MainWindow.xaml
	/// </summary>
	public partial class MainWindow : Window
	{
		ViewModel _view;
		System.Windows.Threading.DispatcherTimer _timer;
		/// <summary>
		/// Audio state remembered when playback is paused and given back when it resumes.
		/// </summary>
		bool _prevAudio;
		/// <summary>
		/// Playback and audio state saved while the slider is being dragged.
		/// </summary>
		bool _oldPlaymode, _oldAudio;

		public MainWindow()
		{
			// Subscribed before InitializeComponent so that a data context assigned while the XAML
			// loads still reaches the handler.
			DataContextChanged +=
				new DependencyPropertyChangedEventHandler(OnDataContextChanged);

			InitializeComponent();

			// Ticks every 250 ms at background priority on this window's dispatcher; OnTimer does
			// nothing until a view model is attached.
			_timer = new System.Windows.Threading.DispatcherTimer(
				new TimeSpan(0, 0, 0, 0, 250),
				System.Windows.Threading.DispatcherPriority.Background,
				new EventHandler(OnTimer),
				this.Dispatcher);
		}

		void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			// Unhooks the previous model so that its events no longer reach this window.
			if (_view != null)
			{
				_view.CurrentChanged -= new EventHandler(OnCurrentItemChanged);
				_view.VideoOpended -= new EventHandler(OnVideoOpended);
				_timer.Stop();
			}

			_view = (ViewModel)e.NewValue;

			_view.CurrentChanged += new EventHandler(OnCurrentItemChanged);
			_view.VideoOpended += new EventHandler(OnVideoOpended);
			this.CommandBindings.AddRange(CommandHelper.GetCommands(_view));
		}

		void OnVideoOpended(object sender, EventArgs e)
		{
			this.Video.Source = _view.VideoSource;

			// The timer runs only while a video is loaded; a null source stops it.
			if (_view.VideoSource != null)
				_timer.Start();
			else
				_timer.Stop();
		}

		void OnCurrentItemChanged(object sender, EventArgs e)
		{
			if (this.Video.Source != null)
			{
				// Jumps to the new subtitle's start, and resumes playing only if the model is in
				// playback mode.
				this.Video.Position = _view.CurrentSubtitle.StartsAt;

				if (_view.IsPlayback)
					this.Video.Play();
			}
		}

		void OnClose(object sender, ExecutedRoutedEventArgs e)
		{
			_timer.Stop();
			Close();
		}

		void OnClosing(object sender, System.ComponentModel.CancelEventArgs e)
		{
		}

		void OnChooseFont(object sender, ExecutedRoutedEventArgs e)
		{
			var chooser = new FontChooser.FontChooser()
			{
				Owner = this
			};

			// The dialog starts from SourceBox's current font and previews the selected text when
			// there is any.
			chooser.SetPropertiesFromObject(this.SourceBox);
			chooser.PreviewSampleText = string.IsNullOrEmpty(this.SourceBox.SelectedText) ? "Sample Preview Text" : this.SourceBox.SelectedText;

			if (chooser.ShowDialog() == true)
			{
				chooser.ApplyPropertiesToObject(this.SourceBox);
				chooser.ApplyPropertiesToObject(this.TranslatedBox);

				// Only SourceBox is read, because both boxes have just been given the same font.
				Properties.Settings.Default.FontSettings =
					FontSettingsHelper.GetElementFontSettings(this.SourceBox);

				Properties.Settings.Default.Save();
			}
		}

		void OnHelp(object sender, ExecutedRoutedEventArgs e)
		{
			AboutWindow about = new AboutWindow() { Owner = this };
			about.ShowDialog();
		}

		void OnVideoOpened(object sender, RoutedEventArgs e)
		{
			this.Video.Play();
		}

		void OnVideoFailed(object sender, ExceptionRoutedEventArgs e)
		{
			e.Handled = true;
			// video failures are common if for example video file does not correspond to the source file
		}

		void OnTimer(object sender, EventArgs e)
		{
			if (this._view != null)
			{
				Subtitle tsi = _view.CurrentSubtitle;

				if (tsi != null && this.Video.Source != null)
				{
					if (_view.IsPlayback)
						this.Video.Play();

					// Loops the current subtitle. For a subtitle from 00:01:00 to 00:01:04, a
					// position of 00:01:05 is sent back to 00:01:00, and so is a position of
					// 00:00:50.
					if (this.Video.Position < tsi.StartsAt)
						this.Video.Position = tsi.StartsAt;
					else if (this.Video.Position > tsi.EndAt)
						this.Video.Position = tsi.StartsAt;

					if (!_view.IsPlayback)
						this.Video.Pause();
				}
			}
		}

		void OnTogglePlayPause(object sender, ExecutedRoutedEventArgs e)
		{
			// Pausing saves the audio flag and mutes, and resuming gives back the saved flag.
			this._view.IsPlayback = !this._view.IsPlayback;
			if (!_view.IsPlayback)
			{
				_prevAudio = _view.IsAudioOn;
				_view.IsAudioOn = false;
			}
			else
				_view.IsAudioOn = _prevAudio;
		}

		void OnToggleAudio(object sender, ExecutedRoutedEventArgs e)
		{
			this._view.IsAudioOn = !this._view.IsAudioOn;
		}
		#region Command CanExecute Event Handlers
		void OnTogglePlayPauseCanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = _view != null && this._view.VideoSource != null;
		}

		void OnMuteVolumeCanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			// Muting is offered only while a video is loaded and playing.
			e.CanExecute = _view != null && this._view.VideoSource != null && this._view.IsPlayback;
		}

		void OnTextRelatedCanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = _view != null;
		}
		#endregion

		void OnLoaded(object sender, RoutedEventArgs e)
		{
			string fs = Properties.Settings.Default.FontSettings;

			// Empty or blank settings leave the fonts from the XAML unchanged.
			if (!string.IsNullOrWhiteSpace(fs))
			{
				FontSettingsHelper.SetElementFontSettings(this.SourceBox, fs);
				FontSettingsHelper.SetElementFontSettings(this.TranslatedBox, fs);
			}
		}

		private void Slider_ManipulationStarted(object sender, System.Windows.Input.ManipulationStartedEventArgs e)
		{
			// Dragging pauses playback and mutes audio, keeping both flags until the drag ends.
			if (this._view.VideoSource != null)
			{
				this._oldPlaymode = _view.IsPlayback;
				this._oldAudio = _view.IsAudioOn;
				this._view.IsPlayback = false;
				this._view.IsAudioOn = false;
			}
		}

		private void Slider_ManipulationCompleted(object sender, System.Windows.Input.ManipulationCompletedEventArgs e)
		{
			if (this._view.VideoSource != null)
			{
				this._view.IsPlayback = this._oldPlaymode;
				this._view.IsAudioOn = this._oldAudio;
			}
		}

		private void Slider_GotMouseCapture(object sender, MouseEventArgs e)
		{
			// Mouse capture is routed through the manipulation handlers, so mouse drags save and
			// restore the same way touch drags do.
			Slider_ManipulationStarted(this, null);
		}

		private void Slider_LostMouseCapture(object sender, MouseEventArgs e)
		{
			Slider_ManipulationCompleted(this, null);
		}
	}
}
