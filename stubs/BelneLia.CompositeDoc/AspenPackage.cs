// Stand-in for the compound document package (BelneLia.CompositeDoc): keeps the parts put in it; a package file is a zip of its embedded parts, a folder lists its files.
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
        private const string RootMarker = "__root__.txt";
        private readonly List<Part> _parts = new List<Part>();
        private string _packagePath;
        private bool _writable;
        private string _extractFolder;

        public string RootUri { get { Part root = _parts.FirstOrDefault(p => p.IsRoot); return root == null ? null : root.Uri; } }
        public IPart RootPart { get { return _parts.FirstOrDefault(p => p.IsRoot); } }

        public bool Open(string filePath, FileMode mode)
        {
            return Open(filePath, mode, false);
        }

        /// <summary>Opens a package file (a zip) or a folder; a new package starts empty.</summary>
        public bool Open(string filePath, FileMode mode, bool checkWriteAccess)
        {
            Close();
            if (string.IsNullOrEmpty(filePath))
                return false;
            _packagePath = filePath;
            _writable = mode != FileMode.Open;
            if (Directory.Exists(filePath))
            {
                foreach (string file in Directory.GetFiles(filePath, "*", SearchOption.AllDirectories))
                {
                    string uri = "/" + file.Substring(filePath.Length).TrimStart('\\', '/').Replace('\\', '/');
                    _parts.Add(new Part(uri, file, false, false, false));
                }
                return true;
            }
            if (!File.Exists(filePath))
                return mode == FileMode.Create || mode == FileMode.CreateNew || mode == FileMode.OpenOrCreate;
            if (mode == FileMode.Create || mode == FileMode.Truncate)
                return true;
            if (checkWriteAccess && _writable && (File.GetAttributes(filePath) & FileAttributes.ReadOnly) != 0)
                return false;
            try
            {
                _extractFolder = Path.Combine(Path.GetTempPath(), "CompositeDoc_" + Guid.NewGuid().ToString("N"));
                Directory.CreateDirectory(_extractFolder);
                string rootUri = null;
                using (ZipArchive zip = ZipFile.OpenRead(filePath))
                {
                    foreach (ZipArchiveEntry entry in zip.Entries)
                    {
                        if (entry.FullName == RootMarker)
                        {
                            using (StreamReader reader = new StreamReader(entry.Open()))
                                rootUri = reader.ReadToEnd().Trim();
                            continue;
                        }
                        string target = Path.Combine(_extractFolder, entry.FullName.Replace('/', Path.DirectorySeparatorChar));
                        Directory.CreateDirectory(Path.GetDirectoryName(target));
                        entry.ExtractToFile(target, true);
                        _parts.Add(new Part("/" + entry.FullName, target, false, false, false));
                    }
                }
                foreach (Part part in _parts)
                    part.IsRoot = part.Uri == rootUri;
                return true;
            }
            catch (InvalidDataException)
            {
                Close();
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
            return Add(new Part("/" + Path.GetFileName(filePath), filePath, isRequired, isLinkOnly, false));
        }

        public IPart CreateEmbeddedPart(string filePath, string contentType, bool isRequired, string uriInPackage)
        {
            return Add(new Part(NormalizeUri(uriInPackage ?? Path.GetFileName(filePath)), filePath, isRequired, false, false));
        }

        public IPart CreatePartWithSpecifiedUri(string uriInPackage, string filePath, string contentType, bool isRequired)
        {
            return Add(new Part(NormalizeUri(uriInPackage), filePath, isRequired, false, false));
        }

        public IPart CreateRootPartWithSpecifiedUri(string uriInPackage, string filePath, string contentType)
        {
            foreach (Part part in _parts)
                part.IsRoot = false;
            return Add(new Part(NormalizeUri(uriInPackage), filePath, true, false, true));
        }

        public bool DeletePart(string uri)
        {
            string normalized = NormalizeUri(uri);
            return _parts.RemoveAll(p => string.Equals(p.Uri, normalized, StringComparison.OrdinalIgnoreCase)) > 0;
        }

        /// <summary>Copies every embedded part into the folder, keeping its path in the package.</summary>
        public bool SaveToDirectory(string directory)
        {
            if (string.IsNullOrEmpty(directory))
                return false;
            foreach (Part part in _parts.Where(p => !p.IsLinkOnly))
            {
                if (!part.SaveToFile(Path.Combine(directory, part.Uri.TrimStart('/').Replace('/', Path.DirectorySeparatorChar))))
                    return false;
            }
            return true;
        }

        /// <summary>The manifest window is the package tool's own UI, not here.</summary>
        public bool ShowManifest(IntPtr ownerWindow)
        {
            return false;
        }

        /// <summary>Writes the package when it was opened for writing, then forgets its parts.</summary>
        public void Close()
        {
            if (_writable && _packagePath != null && !Directory.Exists(_packagePath))
            {
                string temp = _packagePath + ".tmp";
                using (ZipArchive zip = ZipFile.Open(temp, ZipArchiveMode.Create))
                {
                    foreach (Part part in _parts.Where(p => !p.IsLinkOnly && File.Exists(p.FilePath)))
                        zip.CreateEntryFromFile(part.FilePath, part.Uri.TrimStart('/'));
                    if (RootUri != null)
                    {
                        using (StreamWriter writer = new StreamWriter(zip.CreateEntry(RootMarker).Open()))
                            writer.Write(RootUri);
                    }
                }
                File.Copy(temp, _packagePath, true);
                File.Delete(temp);
            }
            _parts.Clear();
            _packagePath = null;
            _writable = false;
            if (_extractFolder != null && Directory.Exists(_extractFolder))
            {
                try { Directory.Delete(_extractFolder, true); } catch (IOException) { }
            }
            _extractFolder = null;
        }

        private IPart Add(Part part)
        {
            DeletePart(part.Uri);
            _parts.Add(part);
            return part;
        }

        private static string NormalizeUri(string uri)
        {
            if (string.IsNullOrEmpty(uri))
                return "/";
            return "/" + uri.Replace('\\', '/').TrimStart('/');
        }

        private sealed class Part : IPart
        {
            public Part(string uri, string filePath, bool isRequired, bool isLinkOnly, bool isRoot)
            {
                Uri = uri;
                FilePath = filePath;
                IsRequired = isRequired;
                IsLinkOnly = isLinkOnly;
                IsRoot = isRoot;
            }

            public string Uri { get; private set; }
            public string Name { get { return System.IO.Path.GetFileName(Uri); } }
            public string FilePath { get; private set; }
            public bool IsRequired { get; private set; }
            public bool IsRoot { get; set; }
            public bool IsLinkOnly { get; private set; }
            public bool AddedByUser { get; set; }

            public bool SaveToFile(string filePath)
            {
                if (string.IsNullOrEmpty(filePath) || !File.Exists(FilePath))
                    return false;
                string folder = System.IO.Path.GetDirectoryName(filePath);
                if (!string.IsNullOrEmpty(folder))
                    Directory.CreateDirectory(folder);
                if (!string.Equals(System.IO.Path.GetFullPath(FilePath), System.IO.Path.GetFullPath(filePath), StringComparison.OrdinalIgnoreCase))
                    File.Copy(FilePath, filePath, true);
                return true;
            }
        }
    }
}
