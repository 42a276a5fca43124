/*
 * xUnit tests of Model's saving and translation loading, using a three-block source parsed through
 * SubtitleFactory.ReadFromStream. xUnit builds a new instance for each test, so every test gets
 * its own temp file from Path.GetTempFileName, which Dispose deletes afterwards.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Text;
using STA2;
using Xunit;

namespace STA2.Tests
{
    public class ModelTests : IDisposable
    {
        /// <summary>
        /// The source uses bare \n line ends, while the expected saved text uses
        /// Environment.NewLine, so saving must write its own line ends. The 05,007 timestamp checks
        /// that milliseconds keep three digits.
        /// </summary>
        private const string Source =
            "1\n00:00:01,500 --> 00:00:03,250\nHello\n\n2\n00:00:04,000 --> 00:00:05,007\nBye\n\n3\n00:00:06,000 --> 00:00:07,000\nEnd\n";

        private readonly string _fileName = Path.GetTempFileName();

        public void Dispose()
        {
            File.Delete(_fileName);
        }

        private static ObservableCollection<Subtitle> LoadSource()
        {
            var subtitles = new ObservableCollection<Subtitle>();
            using (var reader = new StreamReader(new MemoryStream(Encoding.UTF8.GetBytes(Source))))
            {
                // The loop stops on EndOfStream, so the number of subtitles is however many blocks
                // ReadFromStream consumes, which the tests expect to be three.
                while (!reader.EndOfStream)
                {
                    subtitles.Add(SubtitleFactory.ReadFromStream<Subtitle>(reader));
                }
            }
            return subtitles;
        }

        [Fact]
        public void SaveWritesTheTranslationAndClearsDirtyMarks()
        {
            var subtitles = LoadSource();
            subtitles[0].TranslatedText = "Привет";
            subtitles[1].TranslatedText = "Пока";
            subtitles[2].TranslatedText = "Конец";
            // Only the first subtitle is marked dirty, yet the save must write all three and clear
            // the mark.
            subtitles[0].IsDirty = true;
            var model = new Model { TranslatedFileName = _fileName };
            string status = null;
            // This keeps the last status reported, which the test expects to be the saved file
            // name.
            model.StatusUpdated += (sender, e) => status = e.Status;

            model.SaveExecuted(subtitles);

            // Every block, including the last, ends with a blank line, so the two trailing empty
            // strings produce a final double NewLine.
            var expected = string.Join(Environment.NewLine,
                "1", "00:00:01,500 --> 00:00:03,250", "Привет", "",
                "2", "00:00:04,000 --> 00:00:05,007", "Пока", "",
                "3", "00:00:06,000 --> 00:00:07,000", "Конец", "", "");
            Assert.Equal(expected, File.ReadAllText(_fileName));
            Assert.False(subtitles[0].IsDirty);
            Assert.Equal(_fileName, status);
        }

        [Fact]
        public void LoadTranslationMatchesBySequenceNumberUntilOneDiffers()
        {
            var subtitles = LoadSource();
            // Block 2 has two text lines, and the third block is numbered 7 instead of 3.
            File.WriteAllText(_fileName,
                "1\n00:00:01,500 --> 00:00:03,250\nПривет\n\n2\n00:00:04,000 --> 00:00:05,007\nПока\nвсем\n\n7\n00:00:06,000 --> 00:00:07,000\nКонец\n");

            new Model().LoadTranslation(_fileName, subtitles);

            Assert.Equal("Привет", subtitles[0].TranslatedText);
            Assert.Equal("Пока" + Environment.NewLine + "всем", subtitles[1].TranslatedText);
            // Matching stops at the first sequence number that differs, so block 3 keeps a null
            // translation even though its times match.
            Assert.Null(subtitles[2].TranslatedText);
        }

        [Fact]
        public void LoadTranslationNeedsLoadedSource()
        {
            File.WriteAllText(_fileName, Source);

            // An empty source collection must be refused with ArgumentException, even though the
            // translation file is well-formed.
            Assert.Throws<ArgumentException>(() => new Model().LoadTranslation(_fileName, new ObservableCollection<Subtitle>()));
        }
    }
}
