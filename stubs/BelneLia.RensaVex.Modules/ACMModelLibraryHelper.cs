// Stand-in for the custom-model library helper (BelneLia.RensaVex.Modules.Dialogs.ViewModels): a library that keeps the model files installed into it; a model file is plain text, one "name=value" line per property (Version, RevisionGuid, Timestamp).
using System;
using System.Collections.Generic;
using System.IO;

namespace BelneLia.RensaVex.Modules.Dialogs.ViewModels
{
    /// <summary>
    /// The library of custom models known to the engine. Here the library is the set of
    /// model files installed in this session, by model name (the file name without its extension).
    /// Reactions are never installed, so none is found. A model's properties (version, revision,
    /// timestamp) are read from its file's "name=value" lines when the file is opened or installed.
    /// </summary>
    public static partial class ACMModelLibraryHelper
    {
        private static readonly Dictionary<string, ACMModelFile> _models =
            new Dictionary<string, ACMModelFile>(StringComparer.OrdinalIgnoreCase);

        /// <summary>The installed model of that name, or null.</summary>
        public static object ACM_FindModel(string name)
        {
            ACMModelFile model;
            return name != null && _models.TryGetValue(name, out model) ? model : null;
        }

        /// <summary>No reaction is ever installed, so none is found.</summary>
        public static object ACM_FindReaction(string name)
        {
            return null;
        }

        /// <summary>Installs the model file under its name; an installed model of that name is replaced only when overwrite is true.</summary>
        public static void ACM_InstallModel(string file, bool overwrite)
        {
            if (string.IsNullOrEmpty(file))
                return;
            string name = Path.GetFileNameWithoutExtension(file);
            if (overwrite || !_models.ContainsKey(name))
                _models[name] = new ACMModelFile(file);
        }

        /// <summary>Opens a model file without installing it.</summary>
        public static object ACM_OpenModelFile(string file)
        {
            return string.IsNullOrEmpty(file) ? null : new ACMModelFile(file);
        }

        /// <summary>Writes the model's file to the path given.</summary>
        public static void ACM_ModelSaveTo(object model, string path, bool overwrite)
        {
            ACMModelFile source = model as ACMModelFile;
            if (source == null || string.IsNullOrEmpty(path) || !File.Exists(source.FilePath))
                return;
            if (!string.Equals(Path.GetFullPath(source.FilePath), Path.GetFullPath(path), StringComparison.OrdinalIgnoreCase))
                File.Copy(source.FilePath, path, overwrite);
        }

        /// <summary>A property of the model, as its file gave it; null when the file has no line for it.</summary>
        public static string ACM_GetModelProperty(object model, string property)
        {
            ACMModelFile modelFile = model as ACMModelFile;
            string value;
            return modelFile != null && modelFile.Properties.TryGetValue(property, out value) ? value : null;
        }

        private sealed class ACMModelFile
        {
            public ACMModelFile(string filePath)
            {
                FilePath = filePath;
                if (!File.Exists(filePath))
                    return;
                foreach (string line in File.ReadAllLines(filePath))
                {
                    int equals = line.IndexOf('=');
                    if (equals > 0)
                        Properties[line.Substring(0, equals).Trim()] = line.Substring(equals + 1).Trim();
                }
            }

            public string FilePath { get; private set; }

            /// <summary>The model's properties, read when the file is opened or installed, so an installed model keeps them after its file is gone.</summary>
            public Dictionary<string, string> Properties { get; } = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        }
    }
}
