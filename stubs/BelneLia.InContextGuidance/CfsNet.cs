// Stand-in for the in-context guidance content service client (BelneLia.InContextGuidance.CfsNet): no service is reached, so every query answers empty.
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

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
        /// <summary>The content service is online and not here: the answer holds no items.</summary>
        public static Task<CfsResponse<IndexedContent>> GetIndexedContentAsync(CfsProductName productName, CfsProductVersion productVersion, string contextId)
        {
            return Task.FromResult(new CfsResponse<IndexedContent>(new IndexedContent()));
        }
    }

    public static partial class CfsClientSettings
    {
        /// <summary>No content service is configured on this machine.</summary>
        public static string GetConfiguredServiceUrl()
        {
            return string.Empty;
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

        /// <summary>The registry is Windows' and is not read here: answers null.</summary>
        public static string ReadLocalMachineRegistryKey(string keyPath, string valueName)
        {
            return null;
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
