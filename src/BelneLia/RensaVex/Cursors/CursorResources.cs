/*
 * Loads drag-and-drop cursors from .CUR files embedded under the Cursors folder of this assembly
 * and caches each one after its first successful load. Both static properties go through one
 * loader, which builds a pack URI, reads the resource stream through the WPF Application and
 * stores the resulting Cursor in a shared dictionary keyed by file name.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.Windows.Input;

namespace BelneLia.RensaVex.Cursors
{
    /// <summary>
    /// Provides loading of cursor resource files.
    /// </summary>
    public class CursorResources
    {
        private const string DropCursorFileName = "DROP.CUR";
        private const string NoDropCursorFileName = "NODROP.CUR";
        /// <summary>
        /// Start of the pack URI; the loader appends the assembly's full name and
        /// ";component/Cursors/" and then the file name, e.g. DROP.CUR.
        /// </summary>
        private const string HysysResourcesPathBase = "pack://application:,,,/";

        public static Cursor Drop
        {
            get
            {
                return GetCursorSource(DropCursorFileName);
            }
        }

        public static Cursor NoDrop
        {
            get
            {
                return GetCursorSource(NoDropCursorFileName);
            }
        }

        /// <summary>
        /// Tries to load the specified cursor file from the
        /// Cursors resources of this assembly.
        /// </summary>
        /// <param name="cursorFileName">Cursor file name, e.g: "DROP.CUR".</param>
        /// <returns>Cursor source if found else NULL.</returns>
        private static Cursor GetCursorSource(string cursorFileName)
        {
            // Only successful loads are cached. A missing resource or any exception returns null
            // and stores nothing, so the next call tries the load again.
            if (!_cursorSources.ContainsKey(cursorFileName))
            {
                StringBuilder strBuilder = new StringBuilder();

                strBuilder.Append(HysysResourcesPathBase);
                strBuilder.Append(typeof(CursorResources).Assembly.FullName);
                strBuilder.Append(";component/");
                strBuilder.Append("Cursors");
                strBuilder.Append("/");

                strBuilder.Append(cursorFileName);

                try
                {

                    System.Windows.Resources.StreamResourceInfo streamInfo =
                       Application.GetResourceStream(new Uri(strBuilder.ToString(), UriKind.RelativeOrAbsolute));

                    if (streamInfo == null || (streamInfo.Stream == null))
                        return null;

                    _cursorSources.Add(cursorFileName,
                       new Cursor(streamInfo.Stream));

                }
                catch (Exception)
                {
                    return null;
                }
            }


            return _cursorSources[cursorFileName];
        }

        /// <summary>
        /// This cache is shared by all callers for the life of the process and is keyed by cursor
        /// file name. Entries are only added, never removed.
        /// </summary>
        private static readonly Dictionary<string, Cursor> _cursorSources
            = new Dictionary<string, Cursor>();
    }
}
