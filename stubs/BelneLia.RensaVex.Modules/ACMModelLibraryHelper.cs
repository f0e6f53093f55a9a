// Stand-in for the custom-model library helper (BelneLia.RensaVex.Modules.Dialogs.ViewModels): a library that keeps the model files installed into it.
using System;
using System.Collections.Generic;
using System.IO;

namespace BelneLia.RensaVex.Modules.Dialogs.ViewModels
{
    /// <summary>
    /// The library of custom models known to the engine. Here the library is the set of
    /// model files installed in this session, by model name (the file name without its extension).
    /// Reactions are never installed, so none is found. A model's properties (version, revision,
    /// timestamp) live inside the engine's model format, which is not read here: they read as null.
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

        /// <summary>A property of the model; the engine's model format is not read here, so it is null.</summary>
        public static string ACM_GetModelProperty(object model, string property)
        {
            return null;
        }

        private sealed class ACMModelFile
        {
            public ACMModelFile(string filePath)
            {
                FilePath = filePath;
            }

            public string FilePath { get; private set; }
        }
    }
}
