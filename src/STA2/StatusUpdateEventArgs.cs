/*
 * Defines two immutable event argument types raised by Model: one carries a status message, the
 * other a video file name, which is null when the video is cleared.
 */
using System;

namespace STA2
{
    internal sealed class StatusUpdateEventArgs : EventArgs
    {
        private readonly string _status;

        public StatusUpdateEventArgs(string status)
        {
            _status = status;
        }

        public string Status {get { return _status; }}
    }

    internal sealed class FileOpenedEventArgs : EventArgs
    {
        private readonly string _fileName;

        public FileOpenedEventArgs(string fileName)
        {
            _fileName = fileName;
        }

        public string FileName { get { return _fileName; } }
    }
}
