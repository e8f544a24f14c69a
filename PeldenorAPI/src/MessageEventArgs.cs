/*
 * Defines the event data and handler delegates for engine messages and progress reports.
 * ProgressEventArgs adds a percent to the message text, and both types are read-only once
 * constructed.
 */
namespace PeldenorAPI
{
    public class MessageEventArgs
    {
        public MessageEventArgs(string s)
        {
            Text = s;
        }

        public string Text { get; }
    }

    public class ProgressEventArgs : MessageEventArgs
    {
        public ProgressEventArgs(string s, int percent) : base(s)
        {
            Percent = percent;
        }

        public int Percent { get; }
    }
}

namespace PeldenorAPI
{
    public delegate void MessageEventHandler(object sender, MessageEventArgs e);

    public delegate void ProgressEventHandler(object sender, ProgressEventArgs e);
}
