using System;

namespace cysaLin.Controls
{
    public delegate void LinkClickedEventHandler(object sender, LinkClickedEventArgs e);

    /// <summary>
    /// The text of the link that was clicked.
    /// </summary>
    public class LinkClickedEventArgs : EventArgs
    {
        public LinkClickedEventArgs(string text)
        {
            Text = text;
        }

        public string Text { get; private set; }
    }
}
