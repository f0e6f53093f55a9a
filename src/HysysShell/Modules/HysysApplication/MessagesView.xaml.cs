/*
 * Shows a trace log and a status list for a native session, fed by a static callback that the
 * native side calls with a code. Trace lines go into a static history list and, while a view is
 * loaded, into a fixed-size ring of strings. A 200 ms render-priority timer appends the lines not
 * yet shown to the rich text document and cuts from its start the characters of lines the ring has
 * overwritten. Loading replays the newest history into the ring, unloading detaches the timers,
 * and a configuration event can resize the ring and rewrite the document. The status list is
 * rebuilt from native calls by a 500 ms timer that re-arms itself; it can be appended to a file,
 * and both panes can be dumped, copied or restyled from their context menus.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Threading;
using BelneLia.RensaVex.Infrastructure;
using BelneLia.RensaVex.Infrastructure.Events;
using BelneLia.RensaVex.Localization;
using BelneLia.RensaVex.Modules.Dialogs;
using BelneLia.Visualisation.CommonShell;
using RensaVexUnmanagedWrapper;
using Infragistics.Windows;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Presentation.Commands;
using Application = System.Windows.Application;
using DataFormats = System.Windows.DataFormats;
using FontStyleConverter = System.Windows.FontStyleConverter;
using FontWeightConverter = System.Windows.FontWeightConverter;
using MenuItem = System.Windows.Controls.MenuItem;

namespace HysysShell.Modules.HysysApplication
{
    public partial class MessagesView : ScreenContentControl
    {
        #region fields & props

        /// <summary>
        /// History of every trace line received, shared by all instances and kept while no view is
        /// loaded, so that a newly loaded view can replay it. It is also the lock for that replay.
        /// </summary>
        private static List<string> _allLines = new List<string>();

        /// <summary>
        /// Capacity of the ring in _lines; ring indexes run from 0 to this value minus one.
        /// </summary>
        private int _traceBufferSize = 1000;
        /// <summary>
        /// Ring of trace lines, guarded by locking on the array itself. RefreshConfiguration
        /// replaces the array when the capacity changes.
        /// </summary>
        private string[] _lines;
        /// <summary>
        /// Index of the newest line in the ring, or -1 when the ring is empty.
        /// </summary>
        private int _last = -1;
        /// <summary>
        /// Characters still to cut from the start of the document: for each overwritten line, its
        /// length plus one for its line break.
        /// </summary>
        private int _remove = 0;
        /// <summary>
        /// Index of the newest line already copied into the document, or -1 when none has been. The
        /// timer writes the lines after it, up to _last.
        /// </summary>
        private int _lastWritten = -1;
        /// <summary>
        /// Set once _last has wrapped to 0, which means every slot holds a line and each new line
        /// overwrites the oldest.
        /// </summary>
        private bool _full = false;
        private bool _wordWrap = true;
        /// <summary>
        /// When set, each write to the document scrolls the trace pane to its end.
        /// </summary>
        private bool _autoScrollTrace = true;
        /// <summary>
        /// Together with a non-empty _statusFile, makes every status rebuild append to that file.
        /// </summary>
        private bool _continuousStatus;
        private string _statusFile;

        /// <summary>
        /// Flushes the ring to the document and stops itself once nothing is left to write.
        /// </summary>
        private DispatcherTimer _traceTimer;
        /// <summary>
        /// Drives the status rebuild; RefreshStatus explains how it re-arms.
        /// </summary>
        private DispatcherTimer _statusTimer;

        /// <summary>
        /// Items shown in listStatus. The collection is also the lock for rebuilding and dumping
        /// it.
        /// </summary>
        private ObservableCollection<StatusLine> StatusItems = new ObservableCollection<StatusLine>();

        #endregion

        /// <summary>
        /// Binds the status list and applies the stored trace font settings before the view is
        /// shown.
        /// </summary>
        public MessagesView()
        {
            InitializeComponent();
            // The list shows this collection, so later changes to it appear without rebinding.
            listStatus.ItemsSource = StatusItems;

            // set initial trace font...
            if (!string.IsNullOrEmpty(SystemEnvironment.TraceFontFamily))
            {
                this.textTrace.FontFamily = new FontFamily(SystemEnvironment.TraceFontFamily);
            }
            // The size is applied unconditionally, while family, weight and style are applied only
            // when a stored value exists.
            this.textTrace.FontSize = SystemEnvironment.TraceFontSize;
            if (!string.IsNullOrEmpty(SystemEnvironment.TraceFontWeight))
            {
                // A weight string that the converter rejects with NotSupportedException leaves the
                // control's current weight.
                try
                {
                    FontWeightConverter fc = new FontWeightConverter();
                    this.textTrace.FontWeight = (FontWeight)fc.ConvertFromString(SystemEnvironment.TraceFontWeight);
                }
                catch (NotSupportedException)
                {
                }
            }
            if (!string.IsNullOrEmpty(SystemEnvironment.TraceFontStyle))
            {
                // A style rejected the same way leaves the control's current style.
                try
                {
                    FontStyleConverter fc = new FontStyleConverter();
                    this.textTrace.FontStyle = (FontStyle)fc.ConvertFromString(SystemEnvironment.TraceFontStyle);
                }
                catch (NotSupportedException)
                {
                }
            }
            // Loaded and Unloaded can each run more than once as the view is shown and hidden.
            // Each pair creates and drops the timers and registers or clears the current view.
            this.Loaded += this.MessagesView_Loaded;
            this.Unloaded += this.MessagesView_Unloaded;
            AllowInDocumentHost = false;

            // Sized with the default 1000; CreateScreen and RefreshConfiguration reallocate it to
            // match a new size.
            _lines = new string[_traceBufferSize];
        }

        /// <summary>
        /// Under the lock, writes the ring lines after _lastWritten into a plain-text stream.
        /// Outside the lock, it trims overwritten text from the start of the document and appends
        /// the stream at the end.
        /// </summary>
        void _traceTimer_Tick(object sender, EventArgs e)
        {
            MemoryStream ms = null;
            StreamWriter sw = null;
            int remove = 0;

            lock (_lines)
            {
                // Nothing is new since the last write, so polling stops until AddTraceLine starts
                // the timer again.
                if (_lastWritten == _last)
                {
                    if (this._traceTimer != null)
                    {
                        _traceTimer.Stop();
                    }
                    return;
                }
                // The stream is built while the lock is held, so the lines copied match the
                // indexes recorded in _lastWritten below.
                ms = new MemoryStream();
                sw = new StreamWriter(ms);

                // The ring wrapped since the last write, so the new lines run from _lastWritten +
                // 1 to the end of the array and then from 0 to _last. With capacity 1000,
                // _lastWritten 997 and _last 1, the lines written are 998, 999, 0 and 1.
                if (_full && _lastWritten > _last)
                {
                    for (int i = _lastWritten; i < _traceBufferSize - 1 && i + 1 < _lines.Length; i++)
                    {
                        // Each written line is preceded by a carriage return, which is its break
                        // from the text already in the document.
                        sw.Write("\r");
                        sw.Write(_lines[i + 1]);
                    }
                    for (int i = 0; i <= _last && i < _lines.Length; i++)
                    {
                        sw.Write("\r");
                        sw.Write(_lines[i]);
                    }
                }
                else
                {
                    for (int i = _lastWritten; i < _last && i + 1 < _lines.Length; i++)
                    {
                        // Only the first line ever written (i = -1) has nothing before it in the
                        // document, so it gets no leading break.
                        if (i != -1)
                            sw.Write("\r");
                        sw.Write(_lines[i + 1]);
                    }
                }
                sw.Flush();
                // The bookkeeping is updated inside the lock and the trim count is taken out and
                // zeroed. Lines stored by AddTraceLine while the document is being edited are
                // therefore handled on the next tick.
                _lastWritten = _last;
                remove = _remove;
                _remove = 0;
            }
            // The trim runs before the append, so the positions counted from the start cover only
            // old text.
            if (remove != 0)
            {
                // The trim count is in characters, and each line break is one insertion position,
                // so the end of the trim is found by moving that many insertion positions.
                TextPointer end = this.textTrace.Document.ContentStart.GetInsertionPosition(LogicalDirection.Forward);
                // A null pointer means the document has run out of positions, which ends the walk
                // early.
                for (int i = 0; i < remove && end != null; i++)
                {
                    end = end.GetNextInsertionPosition(LogicalDirection.Forward);
                }
                // Fewer positions than the trim count remain, so the whole document is cleared.
                if (end == null)
                {
                    TextRange t = new TextRange(this.textTrace.Document.ContentStart, this.textTrace.Document.ContentEnd);
                    t.Text = "";
                }
                else
                {
                    TextRange t = new TextRange(this.textTrace.Document.ContentStart, end);
                    t.Text = "";
                }
            }
            // Rewinds the stream that the writer filled, so Load reads it from the start.
            ms.Seek(0, SeekOrigin.Begin);
            // An empty range at the document end makes Load append rather than replace.
            TextRange pointer = new TextRange(this.textTrace.Document.ContentEnd, this.textTrace.Document.ContentEnd);
            pointer.Load(ms, DataFormats.Text);
            if (_autoScrollTrace)
            {
                this.textTrace.ScrollToEnd();
            }
            // Stops the timer only if no line arrived while the document was being edited;
            // otherwise the next tick writes that line.
            lock (_lines)
            {
                if (_lastWritten == _last && this._traceTimer != null)
                {
                    this._traceTimer.Stop();
                }
            }
        }

        /// <summary>
        /// Detaches from the static callback routing and from both timers. The check keeps a newer
        /// loaded view registered as current.
        /// </summary>
        private void MessagesView_Unloaded(object sender, RoutedEventArgs e)
        {
            if (MessagesView.Current == this)
            {
                MessagesView.Current = null;
            }
            if (this._traceTimer != null)
            {
                this._traceTimer.Tick -= this._traceTimer_Tick;
                this._traceTimer = null;
            }
            if (this._statusTimer != null)
            {
                this._statusTimer.Tick -= this._statusTimer_Tick;
                this._statusTimer = null;
            }
        }

        /// <summary>
        /// Creates the trace timer if needed, registers this view as the callback target, starts
        /// status polling and replays the newest history into a freshly cleared document.
        /// </summary>
        private void MessagesView_Loaded(object sender, RoutedEventArgs e)
        {
            if (this._traceTimer == null)
            {
                // Render priority with a 200 ms interval batches bursts of lines into one document
                // edit per tick.
                this._traceTimer = new DispatcherTimer(DispatcherPriority.Render);
                this._traceTimer.Interval = new TimeSpan(0, 0, 0, 0, 200);
                this._traceTimer.Tick += this._traceTimer_Tick;
            }
            MessagesView.Current = this;

            // Also starts the status timer through RefreshStatus.
            UpdateStatusItems();
            // The history is locked for the whole replay, so stAddTraceLine cannot grow or shrink
            // it in the middle of the copy.
            lock (_allLines)
            {
                // The replay rewrites every kept line, so what the document still holds from an
                // earlier load is cleared first.
                new TextRange(this.textTrace.Document.ContentStart, this.textTrace.Document.ContentEnd).Text = "";
                this._remove = 0;
                this._lastWritten = -1;
                int length = _allLines.Count<string>();
                if (length == 0)
                {
                    // With no history, the ring keeps whatever state it already has and nothing is
                    // written.
                    return;
                }
                // The history is at least as long as the ring, so its newest _traceBufferSize
                // lines fill the ring in order. With 2500 lines and capacity 1000, history indexes
                // 1500 to 2499 go to slots 0 to 999, _last becomes 999 and _full is set.
                if (length >= _traceBufferSize)
                {
                    for (int i = 0; i < _traceBufferSize; i++)
                    {
                        this._lines[i] = _allLines[length - _traceBufferSize + i];
                    }
                    this._last = _traceBufferSize - 1;
                    this._full = true;
                }
                else
                {
                    for (int i = 0; i < _allLines.Count<string>(); i++)
                    {
                        this._lines[i] = _allLines[i];
                    }

                    // With fewer lines than the capacity, they fill slots 0 to length - 1.
                    this._last = length - 1;
                }
            }
            // Writes the replay at once instead of waiting for the timer. Because _lastWritten is
            // -1, the tick writes slots 0 through _last.
            this._traceTimer_Tick(null, null);
        }

        /// <summary>
        /// Add a new line to Trace Messages.
        /// </summary>
        private void AddTraceLine(string content, bool tabs, int color)
        {
            // Advances to the next slot and wraps to 0 at the capacity; the first wrap marks the
            // ring full.
            _last++;
            if (_last == _traceBufferSize)
            {
                _last = 0;
                if (!_full)
                {
                    _full = true;
                    _remove = 0;
                }
            }
            lock (_lines)
            {
                if (_last >= 0 && _last < _lines.Length)
                {
                    // Once the ring is full, the slot holds the oldest line still in the document,
                    // so that line's length plus one for its break is queued for trimming. With
                    // capacity 3 holding "ab", "c" and "def", a fourth line lands in slot 0 and
                    // adds 3.
                    string remove = _lines[_last];
                    if (_full)
                    {
                        _remove += remove.Length + 1;
                    }
                    _lines[_last] = content;
                }
            }
            // Starting the timer only when it is stopped keeps ticks 200 ms apart while lines
            // stream in.
            if (!_traceTimer.IsEnabled)
            {
                _traceTimer.Start();
            }
        }

        /// <summary>
        /// Appends to the shared history. When the count reaches 100001, the oldest 50000 lines are
        /// dropped, leaving 50001.
        /// </summary>
        private static void stAddTraceLine(string strContent, bool tabs, int color)
        {
            lock (_allLines)
            {
                _allLines.Add(strContent);
                if (_allLines.Count<string>() > 100000)
                {
                    _allLines.RemoveRange(0, 50000);
                }
            }
        }

        /// <summary>
        /// Empties the ring state, the document and the shared history. With _last and _lastWritten
        /// at -1, the next line lands in slot 0 and is written without a leading break.
        /// </summary>
        private void ClearTrace(object arg)
        {
            if (!_traceTimer.IsEnabled)
            {
                _traceTimer.Stop();
            }
            _last = -1;
            _lastWritten = -1;
            _full = false;
            _remove = 0;
            TextRange text = new TextRange(
                   this.textTrace.Document.ContentStart, this.textTrace.Document.ContentEnd);

            text.Text = "";

            _allLines.Clear();
        }

        /// <summary>
        /// Posts to the dispatcher, rereads the status, auto-scroll and trace length settings, and
        /// if the length changed, rebuilds the ring at the new size, clears the document and
        /// rewrites it through the timer handler.
        /// </summary>
        private void RefreshConfiguration()
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                var hysysSession = UnityContainer.Resolve<IHysysAppSession>();
                _continuousStatus = (hysysSession.GetConfigData("ContinuousStatus") == 1);
                _statusFile = hysysSession.GetConfigString("StatusListFile");
                _autoScrollTrace = hysysSession.GetSpecValueFromSession(":AutoScrollTrace.1") == 1;
                // The trace length read here becomes the new capacity of the ring.
                int traceBufferSize = (int)hysysSession.GetConfigData("TraceLength");
                // The settings read above are applied even when the ring keeps its size.
                if (traceBufferSize == _traceBufferSize)
                {
                    return;
                }
                lock (_lines)
                {
                    // The new array is filled from the old one according to the three cases below,
                    // keeping the order of the lines.
                    string[] newLines = new string[traceBufferSize];
                    TextRange textRange = new TextRange(this.textTrace.Document.ContentStart, this.textTrace.Document.ContentEnd);
                    textRange.Text = "";
                    // With _lastWritten at -1 and nothing queued for trimming, the tick that
                    // follows writes slots 0 through _last into the now empty document.
                    _lastWritten = -1;
                    _remove = 0;
                    if (traceBufferSize < _traceBufferSize)
                    {
                        int ji = 0;
                        // Shrinking: walks backward from _last, then continues from the array end
                        // if the ring was full, stopping once the new size is filled so the most
                        // recent lines are kept. They are then put back oldest first.
                        for (int i = _last; i > -1 && i < _lines.Length; i--)
                        {
                            if (ji >= traceBufferSize) break;
                            newLines[ji] = _lines[i];
                            ji++;
                        }
                        if (_full == true)
                        {
                            for (int i = _traceBufferSize; i > _last && i - 1 > -1; i--)
                            {
                                if (ji >= traceBufferSize) break;
                                newLines[ji] = _lines[i - 1];
                                ji++;
                            }
                        }
                        // For example, with capacity 5, a full ring and _last 1, shrinking to 3
                        // takes slots 1, 0 and 4. Reversing gives 4, 0, 1, and _last becomes 2.
                        Array.Reverse(newLines, 0, ji);
                        _last = ji - 1;
                    }
                    else if (this._full == true)
                    {
                        // Growing a full ring unrolls it oldest first: slots _last + 1 to the end,
                        // then 0 to _last. Capacity 3 with _last 0 grown to 5 puts slots 1, 2 and
                        // 0 in positions 0 to 2, sets _last to 2, and the ring is no longer full.
                        int ji = 0;
                        for (int i = this._last + 1; i < this._traceBufferSize; i++)
                        {
                            newLines[ji] = this._lines[i];
                            ji++;
                        }
                        for (int i = 0; i <= _last && i < _lines.Length; i++)
                        {
                            newLines[ji] = _lines[i];
                            ji++;
                        }
                        this._last = ji - 1;
                        _full = false;
                    }
                    else
                    {
                        // Growing a ring that never wrapped keeps each line at its own index, and
                        // _last stays the same.
                        for (int i = 0; i <= _last && i < _lines.Length; i++)
                        {
                            newLines[i] = _lines[i];
                        }
                    }
                    // The array and its capacity are swapped together while the lock is held.
                    _lines = newLines;
                    _traceBufferSize = traceBufferSize;
                }
                // Rewrites the rebuilt ring at once.
                this._traceTimer_Tick(this, new EventArgs());
            }));
        }

        /// <summary>
        /// Refresh the status line list.
        /// </summary>
        private void RefreshStatus()
        {
            // The first call creates and starts the timer. Later calls do nothing while it runs
            // and start it otherwise. Each tick stops the timer and calls UpdateStatusItems, which
            // ends by calling this method, so after the first call the list is rebuilt about every
            // 500 ms.
            if (this._statusTimer == null)
            {
                this._statusTimer = new DispatcherTimer(DispatcherPriority.Render);
                this._statusTimer.Interval = new TimeSpan(0, 0, 0, 0, 500);
                this._statusTimer.Tick += this._statusTimer_Tick;
                _statusTimer.Start();
            }
            if (_statusTimer.IsEnabled)
            {
                return;
            }
            this._statusTimer.Start();
        }

        private void _statusTimer_Tick(object sender, EventArgs e)
        {
            // Stopping first lets the RefreshStatus call at the end of UpdateStatusItems start the
            // timer again.
            _statusTimer.Stop();
            UpdateStatusItems();
        }

        /// <summary>
        /// Appends a timestamped block with one line per status item to _statusFile. A name with no
        /// extension gets ".dmp", and the field keeps the extended name for later calls.
        /// </summary>
        private void WriteLogs(ObservableCollection<StatusLine> statusItems)
        {
            if (_continuousStatus && !string.IsNullOrEmpty(_statusFile) && statusItems.Count > 0)
            {
                if (string.IsNullOrEmpty(Path.GetExtension(_statusFile)))
                    _statusFile += ".dmp";

                // Errors of the three caught kinds are ignored, so a failed write does not stop
                // the status refresh.
                try
                {
                    using (StreamWriter sw = new StreamWriter(_statusFile, true))
                    {
                        sw.WriteLine(string.Format("--- {0}", DateTime.Now.ToString()));
                        // The lines written come from the StatusItems field.
                        foreach (StatusLine status in this.StatusItems)
                        {
                            sw.WriteLine(status.Text);
                        }
                    }
                }
                catch (IOException )
                {
                }
                catch (System.Security.SecurityException )
                {
                }
                catch (UnauthorizedAccessException )
                {
                }
            }
        }

        /// <summary>
        /// Maps a native color value to a brush. The values 0, 0xff and 0xff0000 give shared named
        /// brushes. Any other value is read as 0x00BBGGRR with the top byte ignored, so 0x00336699
        /// becomes red 0x99, green 0x66 and blue 0x33 in a new brush.
        /// </summary>
        private System.Windows.Media.Brush GetMappedBrush(uint color)
        {
            System.Windows.Media.Brush nRetVal;
            switch (color)
            {
                case 0:  // eHysysWindowColorBlack
                    nRetVal = System.Windows.Media.Brushes.Black;
                    break;
                case 0xff:  // eHysysWindowColorRed
                    nRetVal = System.Windows.Media.Brushes.Red;
                    break;
                case 0xff0000: // eHysysWindowColorBlue
                    nRetVal = System.Windows.Media.Brushes.Blue;
                    break;
                default: //0x00bbggrr order in the color value, but 0xrrggbb is requisted by Color class.
                    byte bTift = (byte)((color & 0x00ff0000) >> 16);
                    byte bMiddle = (byte)((color & 0x0000ff00) >> 8);
                    var col = System.Windows.Media.Color.FromRgb((byte)(color & 0x000000ff), bMiddle, bTift);
                    nRetVal = new System.Windows.Media.SolidColorBrush(col);
                    break;
            }

            return nRetVal;
        }

        /// <summary>
        /// Update Status message itmes.
        /// </summary>
        private void UpdateStatusItems()
        {
            // Rebuilds the whole list each time, under the same lock that DumpStatus takes.
            lock (this.StatusItems)
            {
                if (this.StatusItems.Count > 0)
                {
                    this.StatusItems.Clear();
                }
                // The native count is capped at 1000 before strings and colors are requested.
                int nMax = CHysysStatsuFuncs.NumOfUpdates();
                if (nMax > 1000)
                {
                    nMax = 1000;
                }

                var infos = CHysysStatsuFuncs.UpdateInfoStrings(nMax);

                var colors = CHysysStatsuFuncs.UpdateInfoColors(nMax);
                // Strings and colors pair by index and stop at the end of the shorter list;
                // entries with empty text are skipped.
                for (int i = 0; i < infos.Count && i < colors.Count; i++)
                {
                    if (string.IsNullOrEmpty(infos[i]))
                        continue;

                    this.StatusItems.Add(new StatusLine { Text = infos[i], Color = GetMappedBrush(colors[i]) });
                }
                if (_continuousStatus && !string.IsNullOrEmpty(_statusFile) && this.StatusItems.Count > 0)
                {
                    WriteLogs(this.StatusItems);
                }
            }
            // Re-arms the status timer, which keeps polling going.
            RefreshStatus();
        }

        /// <summary>
        /// The hysys's context menu opening point of Trace Message.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnContextMenuOpening(ContextMenuEventArgs e)
        {
            // Works out which pane the right-click came from and wires commands to the menu items
            // by position. The menu items must stay in this order: for status, properties then
            // dump; for trace, properties, font, dump, clear and copy. The menu is opened here and
            // the event is marked handled.
            if (Utilities.IsDescendantOf(bdStatus, e.OriginalSource as DependencyObject))
            {
                ContextMenu menu = this.listStatus.ContextMenu;
                (menu.Items[0] as MenuItem).Command = new DelegateCommand<object>(ViewStatusProperties);
                (menu.Items[0] as MenuItem).CommandTarget = this;

                (menu.Items[1] as MenuItem).Command = new DelegateCommand<object>(DumpStatus);
                (menu.Items[1] as MenuItem).CommandTarget = this;

                menu.IsOpen = true;
                e.Handled = true;
            }
            else
                if (Utilities.IsDescendantOf(bdTrace, e.OriginalSource as DependencyObject))
            {
                ContextMenu menu = this.textTrace.ContextMenu;
                (menu.Items[0] as MenuItem).Command = new DelegateCommand<object>(ViewTraceProperties);
                (menu.Items[0] as MenuItem).CommandTarget = this;

                (menu.Items[1] as MenuItem).Command = new DelegateCommand<object>(ChooseTraceFont);
                (menu.Items[1] as MenuItem).CommandTarget = this;

                (menu.Items[2] as MenuItem).Command = new DelegateCommand<object>(DumpTrace);
                (menu.Items[2] as MenuItem).CommandTarget = this;

                (menu.Items[3] as MenuItem).Command = new DelegateCommand<object>(ClearTrace);
                (menu.Items[3] as MenuItem).CommandTarget = this;

                (menu.Items[4] as MenuItem).Command = new DelegateCommand<object>(CopyTrace);
                (menu.Items[4] as MenuItem).CommandTarget = this;

                menu.IsOpen = true;
                e.Handled = true;
            }
            // The base handler is still called, whether or not a pane's menu was opened.
            base.OnContextMenuOpening(e);
        }

        /// <summary>
        /// Asks the session to show the status list settings by sending it a text command.
        /// </summary>
        private void ViewStatusProperties(object arg)
        {
             UnityContainer.Resolve<IHysysAppSession>().SendMsgToSession("View StatusListProperties");
        }

        /// <summary>
        /// Asks the session, through the same kind of text command, to show the trace settings.
        /// </summary>
        private void ViewTraceProperties(object arg)
        {
             UnityContainer.Resolve<IHysysAppSession>().SendMsgToSession("View TraceProperties");
        }

        /// <summary>
        /// Copy the trace messages, and then paste them to enother application.
        /// </summary>
        private void CopyTrace(object arg)
        {
            // Saves the whole document as plain text to a memory stream, reads it back and puts
            // the text on the clipboard.
            TextRange t = new TextRange(this.textTrace.Document.ContentStart, this.textTrace.Document.ContentEnd);
            using (MemoryStream ms = new MemoryStream())
            {
                StreamReader sr = new StreamReader(ms);
                t.Save(ms, DataFormats.Text);
                ms.Seek(0, SeekOrigin.Begin);
                System.Windows.Clipboard.SetText(sr.ReadToEnd());
            }
        }

        /// <summary>
        /// Dump all of the trace messages to a trace file.
        /// </summary>
        private void DumpTrace(object arg)
        {
            // Opens the save dialog at the configured trace file name. The chosen file is
            // overwritten with a header, the document as plain text and an end marker.
            string tracingFile = UnityContainer.Resolve<IHysysAppSession>().GetConfigString("TraceFile");
            var saveFileDialog = new System.Windows.Forms.SaveFileDialog { Filter = "Log files (*.log)|*.log" };
            saveFileDialog.FileName = tracingFile;
            if (saveFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK && !string.IsNullOrEmpty(saveFileDialog.FileName))
            {
                tracingFile = saveFileDialog.FileName;
                // A name without an extension gets ".dmp", even though the dialog filter offers
                // ".log".
                if (string.IsNullOrEmpty(Path.GetExtension(tracingFile)))
                    tracingFile += ".dmp";
                try
                {
                    using (StreamWriter sw = new StreamWriter(tracingFile, false))
                    {
                        sw.WriteLine(string.Format("--- Trace as of : {0}", DateTime.Now.ToString()));

                        TextRange t = new TextRange(this.textTrace.Document.ContentStart, this.textTrace.Document.ContentEnd);
                        using (MemoryStream ms = new MemoryStream())
                        {
                            StreamReader sr = new StreamReader(ms);
                            t.Save(ms, DataFormats.Text);
                            ms.Seek(0, SeekOrigin.Begin);
                            sw.Write(sr.ReadToEnd());
                        }
                        sw.WriteLine("--- End of Dump ---");
                    }
                }
                catch (UnauthorizedAccessException )
                {
                    // A lack of access shows a warning; other I/O errors are ignored.
                    System.Windows.MessageBox.Show(string.Format(HysysApplicationResources.NoPermissionWarningForSavingTrace, System.Environment.NewLine));
                }
                catch (IOException )
                {
                }
            }
        }

        /// <summary>
        /// Dump the status information to the log file.
        /// </summary>
        private void DumpStatus(object arg)
        {
            // Follows the same steps as DumpTrace for the status items, starting from the name
            // "Status.Log".
            var saveFileDialog = new System.Windows.Forms.SaveFileDialog { Filter = "Log files (*.log)|*.log" };
            saveFileDialog.FileName = "Status.Log";
            if (saveFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK && !string.IsNullOrEmpty(saveFileDialog.FileName))
            {
                if (string.IsNullOrEmpty(Path.GetExtension(saveFileDialog.FileName)))
                    saveFileDialog.FileName += ".dmp";

                try
                {
                    using (StreamWriter sw = new StreamWriter(saveFileDialog.FileName, false))
                    {
                        sw.WriteLine(string.Format("--- Status List as of : {0}", DateTime.Now.ToString()));
                        // The list is written under the lock that UpdateStatusItems takes.
                        lock (StatusItems)
                        {
                            foreach (StatusLine status in this.StatusItems)
                            {
                                sw.WriteLine(status.Text);
                            }
                        }
                        sw.WriteLine("--- End of Dump ---");
                    }
                }
                catch (UnauthorizedAccessException)
                {
                    System.Windows.MessageBox.Show(string.Format(HysysApplicationResources.NoPermissionWarningForSavingTrace, System.Environment.NewLine));
                }
                catch (IOException)
                {
                }
            }
        }

        /// <summary>
        /// Choose a trace message's new font family.
        /// </summary>
        private void ChooseTraceFont(object arg)
        {
            string defaultFamily = null;
            // Finds the current family's name in the current culture, then the invariant one, then
            // the US English one. If none exists, the first entry the picker lists is preselected.
            if (textTrace.FontFamily.FamilyNames.ContainsKey(XmlLanguage.GetLanguage(CultureInfo.CurrentCulture.IetfLanguageTag)))
            {
                defaultFamily = textTrace.FontFamily.FamilyNames[XmlLanguage.GetLanguage(CultureInfo.CurrentCulture.IetfLanguageTag)];
            }
            else if (textTrace.FontFamily.FamilyNames.ContainsKey(XmlLanguage.GetLanguage(CultureInfo.InvariantCulture.IetfLanguageTag)))
            {
                defaultFamily = textTrace.FontFamily.FamilyNames[XmlLanguage.GetLanguage(CultureInfo.InvariantCulture.IetfLanguageTag)];
            }
            else if (textTrace.FontFamily.FamilyNames.ContainsKey(XmlLanguage.GetLanguage("en-us")))
            {
                defaultFamily = textTrace.FontFamily.FamilyNames[XmlLanguage.GetLanguage("en-us")];
            }
            // The picker starts from the control's current size, weight and style and lists
            // fixed-pitch families only.
            var dialog = new FontPicker(UnityContainer)
            {
                Owner = Application.Current.MainWindow,
                SelectedFamily = defaultFamily,
                SelectedSize = textTrace.FontSize,
                SelectedWeight = textTrace.FontWeight.ToString(),
                SelectedStyle = textTrace.FontStyle.ToString(),
                FixedOnly = true
            };
            // When no family name was found for any of the three languages, the first listed
            // family is preselected.
            if (defaultFamily == null && dialog.FamilyList != null)
                dialog.SelectedFamily = dialog.FamilyList[0];

            dialog.ShowDialog();

            // On OK, each setting is applied to the control and stored in SystemEnvironment. A
            // style or weight that the converter rejects sets Normal on the control and leaves the
            // stored value unchanged.
            if (dialog.DialogResult == true)
            {
                // this is to reset the trace font...
                this.textTrace.FontFamily = new FontFamily(dialog.SelectedFamily);
                SystemEnvironment.TraceFontFamily = dialog.SelectedFamily;
                this.textTrace.FontSize = dialog.SelectedSize;
                SystemEnvironment.TraceFontSize = dialog.SelectedSize;
                try
                {
                    FontStyleConverter fc = new FontStyleConverter();
                    this.textTrace.FontStyle = (FontStyle)fc.ConvertFromString(dialog.SelectedStyle);
                    SystemEnvironment.TraceFontStyle = dialog.SelectedStyle;
                }
                catch (NotSupportedException)
                {
                    this.textTrace.FontStyle = FontStyles.Normal;
                }
                try
                {
                    FontWeightConverter fc = new FontWeightConverter();
                    this.textTrace.FontWeight = (FontWeight)fc.ConvertFromString(dialog.SelectedWeight);
                    SystemEnvironment.TraceFontWeight = dialog.SelectedWeight;
                }
                catch (NotSupportedException)
                {
                    this.textTrace.FontWeight = FontWeights.Normal;
                }
                // Persists the stored font settings, so the constructor applies them the next time
                // a view is created.
                SystemEnvironment.ApplicationSettings.Save();
            }
        }

        /// <summary>
        /// Resolves the view from the container, reallocates the ring at the configured trace
        /// length, reads the remaining settings and subscribes to configuration changes. The ring
        /// must be sized here, before the view loads, because the replay in MessagesView_Loaded
        /// fills up to _traceBufferSize slots.
        /// </summary>
        public static MessagesView CreateScreen(IUnityContainer container, object screenSubject, object screenState)
        {
            MessagesView screen = container.Resolve<MessagesView>();
            screen.UnityContainer = container;
            var service = container.Resolve<IHysysAppSession>();
            screen._traceBufferSize = (int)service.GetConfigData("TraceLength");
            screen._lines = new string[screen._traceBufferSize];
            screen._wordWrap = service.GetConfigData("TraceWordWrap") == 0 ? false : true;
            screen._continuousStatus = service.GetConfigData("ContinuousStatus") == 1;
            screen._statusFile = service.GetConfigString("StatusListFile");
            screen._autoScrollTrace = service.GetSpecValueFromSession(":AutoScrollTrace.1") == 1;
            // Each configuration change calls RefreshConfiguration on this instance.
            container.Resolve<IEventAggregator>().GetEvent<ConfigurationChangedEvent>().Subscribe(screen.OnConfigurationChanged);
            return screen;
        }


        #region CallBack

        /// <summary>
        /// The loaded view that the static callback forwards to. It is null while no view is
        /// loaded, and then lines only reach the history.
        /// </summary>
        private static MessagesView Current
        {
            get;
            set;
        }

        /// <summary>
        /// Deal with the trace callback function from the native side.
        /// </summary>
        /// <param name="code"></param>
        /// <param name="content"></param>
        /// <param name="bFlag"></param>
        /// <param name="color"></param>
        public static void TraceCallBackFunc(int code, IntPtr content, bool bFlag, int color)
        {
            // Code 0 clears the history and the current view, 1 adds the line that content points
            // to, 3 starts the status timer if it is not running, and any other code does nothing.
            switch (code)
            {
                case 0:
                    // clear the trace
                    _allLines.Clear();
                    if (Current != null) Current.ClearTrace(null);
                    break;
                case 1:
                    try
                    {
                        // The native text is read as a null-terminated ANSI string. Any exception
                        // while reading or storing it is caught here and does not leave this
                        // method.
                        string line = Marshal.PtrToStringAnsi(content);
                        if (Current != null)
                        {
                            // The line goes to the live view and also to the history, so a later
                            // load replays it.
                            Current.AddTraceLine(line, bFlag, color);
                        }
                        stAddTraceLine(line, bFlag, color);
                    }
                    catch (Exception)
                    {
                    }
                    break;
                case 2:
                    // do nothing
                    break;
                case 3:
                    // status changed
                    if (Current != null)
                    {
                        // The rebuild itself happens on the next tick of the status timer.
                        Current.RefreshStatus();
                    }
                    break;
            }
        }

        #endregion

        #region Configuration Changed

        /// <summary>
        /// Every configuration change, whatever it concerns, rereads the settings.
        /// </summary>
        private void OnConfigurationChanged(ConfigurationChangedEventArg arg)
        {
            RefreshConfiguration();
        }

        #endregion

        #region Update Layout

        #region dp Orientation

        /// <summary>
        /// The default is Horizontal; a change remeasures the view and runs the instance callback.
        /// </summary>
        public static DependencyProperty OrientationProperty = DependencyProperty.Register("Orientation", typeof(Orientation), typeof(MessagesView), new FrameworkPropertyMetadata(Orientation.Horizontal, FrameworkPropertyMetadataOptions.AffectsMeasure, new PropertyChangedCallback(OnOrientationChanged)));
        public Orientation Orientation
        {
            get { return (Orientation)GetValue(OrientationProperty); }
            set { SetValue(OrientationProperty, value); }
        }
        static void OnOrientationChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as MessagesView).OnOrientationChanged(e);
        }

        /// <summary>
        /// Rearranges the three grid children. Horizontal puts the status pane, a 3-pixel vertical
        /// splitter and the trace pane side by side in columns 0 to 2; Vertical stacks them in rows
        /// 0 to 2. The trace track gets 1.5 star, the matching track on the other axis goes to
        /// Auto, and the splitter's unused dimension is cleared so it stretches.
        /// </summary>
        void OnOrientationChanged(DependencyPropertyChangedEventArgs e)
        {
            if (e.OldValue != null)
            {
                if ((Orientation)e.NewValue == System.Windows.Controls.Orientation.Horizontal)
                {
                    bdStatus.SetValue(Grid.ColumnProperty, 0);
                    bdStatus.SetValue(Grid.RowProperty, 0);
                    split.SetValue(Grid.ColumnProperty, 1);
                    split.SetValue(Grid.RowProperty, 0);
                    split.SetValue(GridSplitter.HorizontalAlignmentProperty, HorizontalAlignment.Center);
                    split.SetValue(GridSplitter.VerticalAlignmentProperty, VerticalAlignment.Stretch);
                    split.SetValue(GridSplitter.WidthProperty, 3.0);
                    split.ClearValue(GridSplitter.HeightProperty);
                    bdTrace.SetValue(Grid.ColumnProperty, 2);
                    bdTrace.SetValue(Grid.RowProperty, 0);

                    this.outerGrid.ColumnDefinitions[2].Width = new GridLength(1.5, GridUnitType.Star);
                    this.outerGrid.RowDefinitions[2].Height = new GridLength(1.0, GridUnitType.Auto);

                    // The view's height is set to its current width; the vertical branch sets the
                    // width to the height.
                    this.Height = this.Width;
                }
                else
                {
                    bdStatus.SetValue(Grid.ColumnProperty, 0);
                    bdStatus.SetValue(Grid.RowProperty, 0);
                    split.SetValue(Grid.ColumnProperty, 0);
                    split.SetValue(Grid.RowProperty, 1);
                    split.SetValue(GridSplitter.HorizontalAlignmentProperty, HorizontalAlignment.Stretch);
                    split.SetValue(GridSplitter.VerticalAlignmentProperty, VerticalAlignment.Center);
                    split.SetValue(GridSplitter.HeightProperty, 3.0);
                    split.ClearValue(GridSplitter.WidthProperty);
                    bdTrace.SetValue(Grid.ColumnProperty, 0);
                    bdTrace.SetValue(Grid.RowProperty, 2);

                    this.outerGrid.ColumnDefinitions[2].Width = new GridLength(1.0, GridUnitType.Auto);
                    this.outerGrid.RowDefinitions[2].Height = new GridLength(1.5, GridUnitType.Star);

                    this.Width = this.Height;
                }
            }
        }

        #endregion

        #endregion

    }
}
