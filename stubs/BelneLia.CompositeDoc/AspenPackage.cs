// Stand-in for the compound document package (BelneLia.CompositeDoc): keeps the parts put in it; a package file is a zip of its embedded parts and a list of every part's flags (and a linked part's path), written back each time its parts change; a folder lists its files.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace BelneLia.CompositeDoc
{
    public partial interface IPart
    {
        string Uri { get; }
        string Name { get; }
        bool IsRequired { get; }
        bool IsRoot { get; }
        bool IsLinkOnly { get; }
        bool AddedByUser { get; set; }
        bool SaveToFile(string filePath);
    }

    public partial class AspenPackage
    {
        /// <summary>The zip entry listing every part, one tab-separated line each: uri, root, required, link only, added by user, a linked part's path.</summary>
        private const string PartList = "__parts__.txt";
        private readonly List<Part> _parts = new List<Part>();
        private string _packagePath;
        private string _extractFolder;

        public string RootUri { get { Part root = _parts.FirstOrDefault(p => p.IsRoot); return root == null ? null : root.Uri; } }
        public IPart RootPart { get { return _parts.FirstOrDefault(p => p.IsRoot); } }

        public bool Open(string filePath, FileMode mode)
        {
            return Open(filePath, mode, false);
        }

        /// <summary>
        /// Opens a package file (a zip) for reading and writing, or a folder for reading; a new package,
        /// and an empty file (the shell makes one when it checks it may write a new compound file), start empty.
        /// </summary>
        public bool Open(string filePath, FileMode mode, bool checkWriteAccess)
        {
            Close();
            if (string.IsNullOrEmpty(filePath))
                return false;
            if (Directory.Exists(filePath))
            {
                foreach (string file in Directory.GetFiles(filePath, "*", SearchOption.AllDirectories))
                {
                    string uri = "/" + file.Substring(filePath.Length).TrimStart('\\', '/').Replace('\\', '/');
                    _parts.Add(new Part(this, uri, file, false, false, false, false));
                }
                return true;
            }
            if (!File.Exists(filePath) && mode != FileMode.Create && mode != FileMode.CreateNew && mode != FileMode.OpenOrCreate)
                return false;
            if (checkWriteAccess && File.Exists(filePath) && (File.GetAttributes(filePath) & FileAttributes.ReadOnly) != 0)
                return false;
            _extractFolder = Path.Combine(Path.GetTempPath(), "CompositeDoc_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(_extractFolder);
            if (File.Exists(filePath) && mode != FileMode.Create && mode != FileMode.Truncate && new FileInfo(filePath).Length > 0 && !Read(filePath))
            {
                Close();
                return false;
            }
            _packagePath = filePath;
            return true;
        }

        /// <summary>Extracts the zip's parts into the package's folder and takes each part's flags from the part list.</summary>
        private bool Read(string filePath)
        {
            try
            {
                string[] partList = new string[0];
                using (ZipArchive zip = ZipFile.OpenRead(filePath))
                {
                    foreach (ZipArchiveEntry entry in zip.Entries)
                    {
                        if (entry.FullName == PartList)
                        {
                            using (StreamReader reader = new StreamReader(entry.Open()))
                                partList = reader.ReadToEnd().Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
                            continue;
                        }
                        string target = PathIn(_extractFolder, entry.FullName);
                        Directory.CreateDirectory(Path.GetDirectoryName(target));
                        entry.ExtractToFile(target, true);
                        _parts.Add(new Part(this, "/" + entry.FullName, target, false, false, false, false));
                    }
                }
                foreach (string line in partList)
                {
                    string[] fields = line.Split('\t');
                    bool isLinkOnly = bool.Parse(fields[3]);
                    _parts.RemoveAll(p => p.Uri == fields[0]);
                    _parts.Add(new Part(this, fields[0], isLinkOnly ? fields[5] : PathIn(_extractFolder, fields[0]),
                        bool.Parse(fields[2]), isLinkOnly, bool.Parse(fields[1]), bool.Parse(fields[4])));
                }
                return true;
            }
            catch (InvalidDataException)
            {
                return false;
            }
        }

        public IPart[] GetParts()
        {
            return _parts.Cast<IPart>().ToArray();
        }

        /// <summary>A part for a file on disk, embedded or only linked.</summary>
        public IPart CreatePart(string filePath, string contentType, bool isRequired, bool isLinkOnly)
        {
            return Add(new Part(this, "/" + Path.GetFileName(filePath), filePath, isRequired, isLinkOnly, false, false));
        }

        public IPart CreateEmbeddedPart(string filePath, string contentType, bool isRequired, string uriInPackage)
        {
            return Add(new Part(this, NormalizeUri(uriInPackage ?? Path.GetFileName(filePath)), filePath, isRequired, false, false, false));
        }

        public IPart CreatePartWithSpecifiedUri(string uriInPackage, string filePath, string contentType, bool isRequired)
        {
            return Add(new Part(this, NormalizeUri(uriInPackage), filePath, isRequired, false, false, false));
        }

        public IPart CreateRootPartWithSpecifiedUri(string uriInPackage, string filePath, string contentType)
        {
            foreach (Part part in _parts)
                part.IsRoot = false;
            return Add(new Part(this, NormalizeUri(uriInPackage), filePath, true, false, true, false));
        }

        public bool DeletePart(string uri)
        {
            string normalized = NormalizeUri(uri);
            if (_parts.RemoveAll(p => string.Equals(p.Uri, normalized, StringComparison.OrdinalIgnoreCase)) == 0)
                return false;
            Write();
            return true;
        }

        /// <summary>Copies every embedded part into the folder, keeping its path in the package.</summary>
        public bool SaveToDirectory(string directory)
        {
            if (string.IsNullOrEmpty(directory))
                return false;
            foreach (Part part in _parts.Where(p => !p.IsLinkOnly))
            {
                if (!part.SaveToFile(PathIn(directory, part.Uri)))
                    return false;
            }
            return true;
        }

        /// <summary>The manifest window is the package tool's own UI, not here.</summary>
        public bool ShowManifest(IntPtr ownerWindow)
        {
            return false;
        }

        /// <summary>Forgets the parts. The package file already holds every change: it is written as its parts change (see Write).</summary>
        public void Close()
        {
            _parts.Clear();
            _packagePath = null;
            if (_extractFolder != null && Directory.Exists(_extractFolder))
            {
                try { Directory.Delete(_extractFolder, true); } catch (IOException) { }
            }
            _extractFolder = null;
        }

        /// <summary>
        /// Writes a package opened from a file back to it: its embedded parts and the part list. It is called
        /// on each change, because the shell's save (HysysCompoundFile.SaveCompoundFile) drops the package
        /// without closing it. A folder package, or one not open, is not written.
        /// </summary>
        private void Write()
        {
            if (_packagePath == null)
                return;
            string temp = _packagePath + ".tmp";
            using (ZipArchive zip = ZipFile.Open(temp, ZipArchiveMode.Create))
            {
                foreach (Part part in _parts.Where(p => !p.IsLinkOnly && File.Exists(p.ContentPath)))
                    zip.CreateEntryFromFile(part.ContentPath, part.Uri.TrimStart('/'));
                using (StreamWriter writer = new StreamWriter(zip.CreateEntry(PartList).Open()))
                {
                    foreach (Part part in _parts)
                        writer.WriteLine(string.Join("\t", part.Uri, part.IsRoot, part.IsRequired, part.IsLinkOnly, part.AddedByUser, part.IsLinkOnly ? part.ContentPath : string.Empty));
                }
            }
            File.Copy(temp, _packagePath, true);
            File.Delete(temp);
        }

        /// <summary>Adds the part in place of one with its uri; an embedded part keeps a copy of its file, so the package can be written after the file is gone.</summary>
        private IPart Add(Part part)
        {
            _parts.RemoveAll(p => string.Equals(p.Uri, part.Uri, StringComparison.OrdinalIgnoreCase));
            if (!part.IsLinkOnly && _extractFolder != null && part.SaveToFile(PathIn(_extractFolder, part.Uri)))
                part.ContentPath = PathIn(_extractFolder, part.Uri);
            _parts.Add(part);
            Write();
            return part;
        }

        private static string NormalizeUri(string uri)
        {
            if (string.IsNullOrEmpty(uri))
                return "/";
            return "/" + uri.Replace('\\', '/').TrimStart('/');
        }

        /// <summary>Where a part's file lies under the folder, at its path in the package.</summary>
        private static string PathIn(string folder, string uri)
        {
            return Path.Combine(folder, uri.TrimStart('/').Replace('/', Path.DirectorySeparatorChar));
        }

        private sealed class Part : IPart
        {
            private readonly AspenPackage _package;
            private bool _addedByUser;

            public Part(AspenPackage package, string uri, string contentPath, bool isRequired, bool isLinkOnly, bool isRoot, bool addedByUser)
            {
                _package = package;
                Uri = uri;
                ContentPath = contentPath;
                IsRequired = isRequired;
                IsLinkOnly = isLinkOnly;
                IsRoot = isRoot;
                _addedByUser = addedByUser;
            }

            public string Uri { get; private set; }
            public string Name { get { return System.IO.Path.GetFileName(Uri); } }
            /// <summary>The part's file on disk: the linked file, or the package's copy of an embedded one.</summary>
            public string ContentPath { get; set; }
            /// <summary>The folder the shell reads back with Name (HysysCompoundFile.CreateFilesAddedByUserList): a linked file's folder on disk, an embedded part's folder in the package.</summary>
            public string FilePath { get { return System.IO.Path.GetDirectoryName(IsLinkOnly ? ContentPath : Uri.TrimStart('/')); } }
            public bool IsRequired { get; private set; }
            public bool IsRoot { get; set; }
            public bool IsLinkOnly { get; private set; }

            /// <summary>Set by the shell on the files the user added; the change is written to the package.</summary>
            public bool AddedByUser
            {
                get { return _addedByUser; }
                set { _addedByUser = value; _package.Write(); }
            }

            public bool SaveToFile(string filePath)
            {
                if (string.IsNullOrEmpty(filePath) || !File.Exists(ContentPath))
                    return false;
                string folder = System.IO.Path.GetDirectoryName(filePath);
                if (!string.IsNullOrEmpty(folder))
                    Directory.CreateDirectory(folder);
                if (!string.Equals(System.IO.Path.GetFullPath(ContentPath), System.IO.Path.GetFullPath(filePath), StringComparison.OrdinalIgnoreCase))
                    File.Copy(ContentPath, filePath, true);
                return true;
            }
        }
    }
}
