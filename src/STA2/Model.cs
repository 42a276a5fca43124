/*
 * Carries out the file side of subtitle translation: it shows open and save dialogs, loads source
 * subtitles, merges a translated file into them by position and sequence number, writes
 * translations back out, and looks for a video named like the source file. It keeps two pieces of
 * state, the translated file name and the text encoding. LoadTranslation replaces the encoding
 * with the one its reader ended on, and SaveTranslation writes with it. Progress messages and
 * opened videos reach the caller only through the StatusUpdated and VideoOpended events.
 * Translations can be merged only after source subtitles fill the collection.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Text;
using System.Windows;
using Microsoft.Win32;

namespace STA2
{
    internal class Model
    {
        private const string FileFilter = "SRT Subtitles (*.srt)|*.srt|All Files|*.*";
        private const string VideoFileFilter = "Videos (*.avi,*.mp4)|*.avi;*.mp4|All Files|*.*";

        public Encoding Encoding
        {
            get { return _encoding; }
            set { _encoding = value; }
        }

        public string TranslatedFileName { get; set; }

        /// <summary>
        /// Defaults to UTF-8 until a translated file is loaded; every save uses whatever encoding
        /// is held here.
        /// </summary>
        private Encoding _encoding = Encoding.UTF8;

        /// <summary>
        /// Builds an open dialog that accepts only existing files and paths; the caller supplies
        /// the title, filter and default extension.
        /// </summary>
        private static OpenFileDialog GetOpenFileDialog(string title, string filter, string ext)
        {
            var openFileDialog = new OpenFileDialog
            {
                DefaultExt = ext,
                ReadOnlyChecked = true,
                AddExtension = true,
                CheckFileExists = true,
                CheckPathExists = true,
                DereferenceLinks = true,
                Filter = filter,
                ShowReadOnly = true,
                Title = title,
                ValidateNames = true,
            };

            return openFileDialog;
        }

        /// <summary>
        /// Save dialogs always use the SRT filter and add the .srt extension when the user types a
        /// bare name.
        /// </summary>
        private static SaveFileDialog GetSaveFileDialog(string title)
        {
            var saveFileDlg = new SaveFileDialog
            {
                DefaultExt = "srt",
                AddExtension = true,
                CheckPathExists = true,
                DereferenceLinks = true,
                Filter = FileFilter,
                Title = title,
                ValidateNames = true
            };
            return saveFileDlg;
        }

        #region Events

        public event EventHandler<StatusUpdateEventArgs> StatusUpdated;
        /// <summary>
        /// Reads the event into a local before testing it, so the delegate that was checked for
        /// null is the one invoked.
        /// </summary>
        private void FireStatusUpdate(string status)
        {
            var updated = StatusUpdated;
            if (updated != null)
            {
                updated(this, new StatusUpdateEventArgs(status));
            }
        }

        public event EventHandler<FileOpenedEventArgs> VideoOpended;
        /// <summary>
        /// Raises VideoOpended with the name as given; a null name is how Clear signals that no
        /// video is open.
        /// </summary>
        private void DoOpenVideo(string fileName)
        {
            var updated = VideoOpended;
            if (updated != null)
            {
                updated(this, new FileOpenedEventArgs(fileName));
            }
        }

        #endregion

        #region Command Handlers

        /// <summary>
        /// Sets TranslatedFileName before delegating to SaveExecuted, which writes to that name; on
        /// cancel nothing changes.
        /// </summary>
        public void SaveAsExecuted(ObservableCollection<Subtitle> subtitles)
        {
            var dlg = GetSaveFileDialog("Save Translated Subtitles As");

            var dlgResult = dlg.ShowDialog(Application.Current.MainWindow);
            // ShowDialog returns a nullable bool, so only an explicit true counts as confirmation.
            if (dlgResult != null && dlgResult.Value)
            {
                TranslatedFileName = dlg.FileName;
                SaveExecuted(subtitles);
                FireStatusUpdate(TranslatedFileName);
            }

        }

        /// <summary>
        /// Writes to the name already held, then clears every row's dirty flag so that Save and
        /// Save As disable until the next edit.
        /// </summary>
        public void SaveExecuted(ObservableCollection<Subtitle> subtitles)
        {
            SaveTranslation(TranslatedFileName, subtitles);
            foreach (var subtitle in subtitles)
            {
                subtitle.IsDirty = false;
            }
            FireStatusUpdate(TranslatedFileName);
        }

        public void OpenTranslatedExecuted(ObservableCollection<Subtitle> subtitles)
        {
            var dlg = GetOpenFileDialog("Open Translated Subtitles", FileFilter, "srt");

            var dlgResult = dlg.ShowDialog(Application.Current.MainWindow);
            if (dlgResult != null && dlgResult.Value)
            {
                TranslatedFileName = dlg.FileName;
                // LoadTranslation throws ArgumentException when no source subtitles are loaded.
                LoadTranslation(TranslatedFileName, subtitles);
            }
        }


        /// <summary>
        /// Loads the source file into the given collection and forgets any translated file name, so
        /// Save stays disabled until Save As picks a target. It then probes for a video beside the
        /// source: for movie.srt it checks movie.avi and then movie.mp4, and the first one that
        /// exists is opened and ends the method.
        /// </summary>
        public void OpenExecuted(ViewModel viewModel, ObservableCollection<Subtitle> subtitles)

        {
            var dlg = GetOpenFileDialog("Open Source Subtitles", FileFilter, "srt");

            var dlgResult = dlg.ShowDialog(Application.Current.MainWindow);
            if (dlgResult != null && dlgResult.Value)
            {
                
                FireStatusUpdate(string.Format("Loading {0}", dlg.FileName));
                SubtitleFactory.LoadSource(dlg.FileName, subtitles);

                TranslatedFileName = null;

                FireStatusUpdate("Searching for matching video..");
                var textToFind = dlg.FileName;

                // Drops characters from the end until the name ends in a dot, keeping the dot so
                // an extension can be appended directly.
                while(!textToFind.EndsWith("."))
                {
                    textToFind = textToFind.Substring(0, textToFind.Length - 1);
                }

                foreach (var ext in new []{"avi", "mp4"})
                {
                    var fileName = textToFind + ext;

                    if (File.Exists(fileName))
                    {
                        FireStatusUpdate("Matching video found");
                        DoOpenVideo(fileName);
                        FireStatusUpdate("Matching video loaded");
                        return;
                    }
                    FireStatusUpdate("No matching video found");
                }
            }
        }

        public void OpenVideoExecuted()
        {
            var dlg = GetOpenFileDialog("Open Video", VideoFileFilter, "avi");

            var dlgResult = dlg.ShowDialog(Application.Current.MainWindow);
            if (dlgResult != null && dlgResult.Value)
            {
                DoOpenVideo(dlg.FileName);
            }
        }
        #endregion

        #region Subtitle IO Functions

        /// <summary>
        /// Overwrites the file (append is false) with the held encoding; the using block closes the
        /// writer even if writing throws.
        /// </summary>
        private void SaveTranslation(string fileName, System.Collections.Generic.IEnumerable<Subtitle> subtitles)
        {
            using (var writer = new StreamWriter(fileName, false, _encoding))
            {
                SubtitleFactory.WriteToStream(writer, subtitles);
            }
        }

        /// <summary>
        /// Copies translated text onto the already loaded source rows in order. It stops at a null
        /// read, at the first record whose sequence number differs from the row at the same index,
        /// or once every row is filled. Example: source rows numbered 1, 2, 3 and a file holding 1,
        /// 2, 4 fill rows 0 and 1 and then stop; row 2 keeps its old translation.
        /// </summary>
        public void LoadTranslation(string fileName, ObservableCollection<Subtitle> subtitles)
        {
            if (subtitles.Count == 0)
            {
                throw new ArgumentException("Source subtitles are not loaded", "fileName");
            }


            int i = 0;
            using (var reader = new StreamReader(fileName))
            {
                while (!reader.EndOfStream)
                {
                    var s = SubtitleFactory.ReadFromStream<SingleLangSubtitle>(reader);
                    if (s == null || s.SequenceNo != subtitles[i].SequenceNo)
                    {
                        break;
                    }
                    // The translated file is read as single-language records, so its text arrives
                    // in OriginalText.
                    subtitles[i].TranslatedText = s.OriginalText;
                    // Must follow the TranslatedText assignment, whose change callback sets
                    // IsDirty; loaded text counts as saved.
                    subtitles[i].IsDirty = false;
                    i++;
                    if (i >= subtitles.Count)
                    {
                        break;
                    }
                }
                // Keeps the encoding the reader ended with, so a later save writes the translation
                // back in that encoding.
                _encoding = reader.CurrentEncoding;
            }
        }


        /// <summary>
        /// Raising VideoOpended with null lets listeners drop the current video.
        /// </summary>
        public void Clear()
        {
            DoOpenVideo(null);
            TranslatedFileName = null;
        }


        #endregion
    }
}
