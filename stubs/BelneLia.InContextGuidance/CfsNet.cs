// Stand-in for the in-context guidance content service client (BelneLia.InContextGuidance.CfsNet): the content is read from the folder the CFS_SERVICE_URL setting names, the help root from the machine's registry.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Microsoft.Win32;

namespace BelneLia.InContextGuidance.CfsNet
{
    public enum CfsProductName
    {
        HYSYS
    }

    public enum CfsProductVersion
    {
        V80,
        HYSYS_V12
    }

    public partial class IndexedContentItem
    {
        public string Title { get; set; }
        public string Description { get; set; }
        public string URL { get; set; }
    }

    public partial class IndexedContent
    {
        private readonly List<IndexedContentItem> _contextItems = new List<IndexedContentItem>();
        public List<IndexedContentItem> ContextItems { get { return _contextItems; } }
    }

    public partial class CfsResponse<T>
    {
        public CfsResponse(T data)
        {
            Data = data;
        }

        public T Data { get; private set; }
    }

    public static partial class CfsClient
    {
        /// <summary>
        /// The items of a context id, read from the service folder: the context id "\a\b.htm" is the file a\b.htm.txt
        /// there, one item a line (Title, Description and URL, separated by tabs). No folder or no file: no items.
        /// </summary>
        public static Task<CfsResponse<IndexedContent>> GetIndexedContentAsync(CfsProductName productName, CfsProductVersion productVersion, string contextId)
        {
            return Task.Run(() =>
            {
                IndexedContent content = new IndexedContent();
                string root = CfsClientSettings.GetConfiguredServiceUrl();
                string file = root.Length == 0 || string.IsNullOrEmpty(contextId) ? null
                    : Path.Combine(root, contextId.Trim('\\').Replace('\\', Path.DirectorySeparatorChar) + ".txt");
                if (file != null && File.Exists(file))
                {
                    foreach (string line in File.ReadAllLines(file))
                    {
                        string[] fields = line.Split('\t');
                        if (fields.Length == 3)
                            content.ContextItems.Add(new IndexedContentItem { Title = fields[0], Description = fields[1], URL = fields[2] });
                    }
                }
                return new CfsResponse<IndexedContent>(content);
            });
        }
    }

    public static partial class CfsClientSettings
    {
        /// <summary>The content service's location: the folder the CFS_SERVICE_URL environment setting names (empty when unset).</summary>
        public static string GetConfiguredServiceUrl()
        {
            return Environment.GetEnvironmentVariable("CFS_SERVICE_URL") ?? string.Empty;
        }
    }

    /// <summary>Maps help ids to the pages of the help files found under a help root folder.</summary>
    public partial class HelpFilesMap
    {
        private readonly string _helpRoot;
        private readonly Dictionary<string, string> _links = new Dictionary<string, string>();

        public HelpFilesMap(string helpRoot)
        {
            _helpRoot = helpRoot;
        }

        /// <summary>The text value of a key under HKEY_LOCAL_MACHINE; null when the key or the value is missing.</summary>
        public static string ReadLocalMachineRegistryKey(string keyPath, string valueName)
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(keyPath))
            {
                return key == null ? null : key.GetValue(valueName) as string;
            }
        }

        /// <summary>Indexes the help pages under the root: a page named after a help id (e.g. 1216.htm) is that id's link.</summary>
        public Task PrepareAsync()
        {
            return Task.Run(() =>
            {
                if (string.IsNullOrEmpty(_helpRoot) || !Directory.Exists(_helpRoot))
                    return;
                foreach (string file in Directory.GetFiles(_helpRoot, "*.htm*", SearchOption.AllDirectories))
                {
                    string id = Path.GetFileNameWithoutExtension(file);
                    string link = file.Substring(_helpRoot.Length).TrimStart('\\', '/').Replace('\\', '/');
                    lock (_links)
                    {
                        if (!_links.ContainsKey(id))
                            _links[id] = link;
                    }
                }
            });
        }

        public string FindLink(string helpId)
        {
            string link;
            lock (_links)
            {
                return helpId != null && _links.TryGetValue(helpId, out link) ? link : null;
            }
        }
    }
}
