/*
 * xUnit tests of SubtitleFactory.ReadFromStream on in-memory UTF-8 text with CRLF line ends. They
 * cover multi-line text, timestamp parsing, the null returned once the stream is exhausted, and
 * the refusal of a time line without the arrow.
 */
using System;
using System.IO;
using System.Text;
using STA2;
using Xunit;

namespace STA2.Tests
{
    public class SubtitleTests
    {
        private static StreamReader Reader(string text)
        {
            return new StreamReader(new MemoryStream(Encoding.UTF8.GetBytes(text)));
        }

        [Fact]
        public void ReadFromStreamReadsEachBlockThenNull()
        {
            // Block 1 has two text lines, and block 2 has no trailing blank line, so the end of
            // the stream has to close it.
            var reader = Reader("1\r\n00:00:01,500 --> 00:00:03,250\r\nHello\r\nthere\r\n\r\n2\r\n00:01:02,007 --> 00:01:04,000\r\nBye\r\n");

            var first = SubtitleFactory.ReadFromStream<SingleLangSubtitle>(reader);
            var second = SubtitleFactory.ReadFromStream<SingleLangSubtitle>(reader);

            Assert.Equal(1, first.SequenceNo);
            Assert.Equal(TimeSpan.FromMilliseconds(1500), first.StartsAt);
            Assert.Equal(TimeSpan.FromMilliseconds(3250), first.EndAt);
            // The text lines of a block are joined with Environment.NewLine, not with the CRLF
            // read from the input.
            Assert.Equal("Hello" + Environment.NewLine + "there", first.OriginalText);
            Assert.Equal(2, second.SequenceNo);
            // 00:01:02,007 means 1 minute, 2 seconds and 7 milliseconds, because the digits after
            // the comma are milliseconds.
            Assert.Equal(new TimeSpan(0, 0, 1, 2, 7), second.StartsAt);
            Assert.Equal("Bye", second.OriginalText);
            // A call after the last block returns null instead of throwing.
            Assert.Null(SubtitleFactory.ReadFromStream<SingleLangSubtitle>(reader));
        }

        [Fact]
        public void ReadFromStreamRefusesATimeLineWithoutArrow()
        {
            var reader = Reader("1\r\n00:00:01,500 00:00:03,250\r\nHello\r\n");

            Assert.Throws<FormatException>(() => SubtitleFactory.ReadFromStream<SingleLangSubtitle>(reader));
        }
    }
}
