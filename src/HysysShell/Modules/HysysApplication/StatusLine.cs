/*
 * Pairs a text string with a WPF brush; both properties are freely settable and start null.
 */
using System.Windows.Media;

namespace HysysShell.Modules.HysysApplication
{
    public class StatusLine
    {
        public string Text { get; set; }
        public Brush Color { get; set; }
    }
}
