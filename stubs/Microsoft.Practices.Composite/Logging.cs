// Stand-in for Prism's logging (Microsoft.Practices.Composite.Logging): the logger facade, its categories and priorities, and a text logger.
using System;
using System.Globalization;
using System.IO;

namespace Microsoft.Practices.Composite.Logging
{
    /// <summary>Kind of a logged message.</summary>
    public enum Category
    {
        Debug,
        Exception,
        Info,
        Warn
    }

    /// <summary>Importance of a logged message.</summary>
    public enum Priority
    {
        None,
        High,
        Medium,
        Low
    }

    /// <summary>Where the shell and the framework write their log messages.</summary>
    public partial interface ILoggerFacade
    {
        void Log(string message, Category category, Priority priority);
    }

    /// <summary>Writes each message as one line to a text writer (standard output by default).</summary>
    public partial class TextLogger : ILoggerFacade, IDisposable
    {
        private readonly TextWriter _writer;

        public TextLogger() : this(Console.Out)
        {
        }

        public TextLogger(TextWriter writer)
        {
            if (writer == null) throw new ArgumentNullException("writer");
            _writer = writer;
        }

        public void Log(string message, Category category, Priority priority)
        {
            string line = string.Format(CultureInfo.InvariantCulture, "{1}: {2}. Priority: {3}. Timestamp:{0:u}.",
                DateTime.Now, category.ToString().ToUpper(CultureInfo.InvariantCulture), message, priority);
            lock (_writer)
            {
                _writer.WriteLine(line);
            }
        }

        public void Dispose()
        {
            if (!ReferenceEquals(_writer, Console.Out)) _writer.Dispose();
        }
    }
}
