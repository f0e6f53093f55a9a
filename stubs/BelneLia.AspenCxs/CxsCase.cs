// Stand-in for the AspenCxs case (BelneLia.AspenCxs): answers reads from the running case it is attached to (its objects under data paths), else from the values set for each path and attribute; saving goes to the running case.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;

namespace BelneLia.AspenCxs
{
    /// <summary>What a running simulation case offers the case library: writing the case to a file, and its objects under data paths.</summary>
    public partial interface ICxsRunningCase
    {
        bool SaveTo(string filePath);

        /// <summary>The data paths of the case's objects directly under a data path; null for a path that leads nowhere in the case.</summary>
        string[] GetChildPaths(string path);

        /// <summary>An attribute of the case at a data path ("type", "model", "status", "child_ids" ...); null when the case holds none.</summary>
        object GetValue(string path, string attribute);

        /// <summary>Runs an action at a data path ("GetViewable": the engine handle of the object there); null when none runs.</summary>
        object InvokeAction(string path, string action);
    }

    public partial class CxsCase : IDisposable
    {
        private readonly Dictionary<string, Dictionary<string, object>> _values = new Dictionary<string, Dictionary<string, object>>();
        private object _runningCase;

        public string ApplicationName { get; set; }
        public string ApplicationRequirement { get; set; }
        public string CaseFilePath { get; set; }
        public string CaseWorkingDirectory { get; set; }
        public string CaseFileName { get { return string.IsNullOrEmpty(CaseFilePath) ? string.Empty : Path.GetFileName(CaseFilePath); } }
        public string CaseFullFilePath { get { return string.IsNullOrEmpty(CaseFilePath) ? string.Empty : Path.GetFullPath(CaseFilePath); } }

        /// <summary>True while attached to a running case.</summary>
        public bool IsConnected { get { return _runningCase != null; } }

        /// <summary>Attaches to a running case: the case itself, or the COM wrapper of the case the engine handed out.</summary>
        public void AttachToRunningCase(object runningCase)
        {
            _runningCase = runningCase;
            if (runningCase != null && Marshal.IsComObject(runningCase))
            {
                IntPtr unknown = Marshal.GetIUnknownForObject(runningCase);
                object target;
                if (ComWrappers.TryGetObject(unknown, out target))
                    _runningCase = target;
                Marshal.Release(unknown);
            }
        }

        /// <summary>The attached case writes itself to the case file.</summary>
        public void Save()
        {
            SaveTo(CaseFilePath);
        }

        /// <summary>The attached case writes itself to the new file, which becomes the case file.</summary>
        public void SaveAs(string filePath)
        {
            SaveTo(filePath);
            CaseFilePath = filePath;
            if (!string.IsNullOrEmpty(filePath))
                CaseWorkingDirectory = Path.GetDirectoryName(filePath);
        }

        private void SaveTo(string filePath)
        {
            ICxsRunningCase runningCase = _runningCase as ICxsRunningCase;
            if (runningCase != null)
                runningCase.SaveTo(filePath);
        }

        public bool BatchSet(string path, string attribute, object value)
        {
            if (path == null || attribute == null)
                return false;
            Dictionary<string, object> attributes;
            if (!_values.TryGetValue(path, out attributes))
            {
                attributes = new Dictionary<string, object>();
                _values[path] = attributes;
            }
            attributes[attribute] = value;
            return true;
        }

        /// <summary>The attached case's answer, else the value set for the path and attribute; null for neither.</summary>
        public object BatchGet(string path, string attribute)
        {
            if (path == null || attribute == null)
                return null;
            ICxsRunningCase runningCase = _runningCase as ICxsRunningCase;
            object answer = runningCase == null ? null : runningCase.GetValue(path, attribute);
            Dictionary<string, object> attributes;
            if (answer == null && _values.TryGetValue(path, out attributes))
                attributes.TryGetValue(attribute, out answer);
            return answer;
        }

        /// <summary>Answers every request of the batch, stores the answers in it and returns them.</summary>
        public object[] BatchGet(CxsBatchRequestData requests)
        {
            if (requests == null)
                return new object[0];
            object[] values = requests.Requests.Select(r => BatchGet(r.Key, r.Value)).ToArray();
            requests.UpdateRequestValues(values);
            return values;
        }

        /// <summary>Paths of the direct children of a path: the attached case's objects there, else among the paths that were given values.</summary>
        public string[] GetChildPaths(string path)
        {
            if (path == null)
                return new string[0];
            ICxsRunningCase runningCase = _runningCase as ICxsRunningCase;
            string[] children = runningCase == null ? null : runningCase.GetChildPaths(path);
            if (children != null)
                return children;
            return _values.Keys.Where(p => p.StartsWith(path + ".", StringComparison.Ordinal) && p.IndexOf('.', path.Length + 1) < 0).ToArray();
        }

        /// <summary>The node at a path, when values were given for it; null otherwise.</summary>
        public object ResolveNode(string path)
        {
            return path != null && _values.ContainsKey(path) ? path : null;
        }

        /// <summary>Actions run in the engine: the attached case answers them; null without one.</summary>
        public object InvokeAction(string path, string action)
        {
            ICxsRunningCase runningCase = _runningCase as ICxsRunningCase;
            return runningCase == null || path == null ? null : runningCase.InvokeAction(path, action);
        }

        public void Dispose()
        {
            _runningCase = null;
            _values.Clear();
        }
    }
}
