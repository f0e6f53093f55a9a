// Stand-in for the engine's assay manager bridge (RensaVexUnmanagedWrapper.CRefsysAssayMgr): keeps the assays, properties and values it is given.
using System;
using System.Collections.Generic;

namespace RensaVexUnmanagedWrapper
{
    /// <summary>
    /// The engine side of the assay manager link. Assays created, renamed, switched or deleted, the
    /// property data sent for them, and the temporary values answered to the engine are all kept here and
    /// can be read back. Assay characterization is a licensed feature: the stand-in refuses it.
    /// </summary>
    public partial class CRefsysAssayMgr
    {
        private readonly object _lock = new object();
        private readonly Dictionary<string, string> _assayNameByGuid = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, string> _fluidPackageByAssay = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, string> _propertiesByName = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, string> _propertiesInStream = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, bool> _changedInStream = new Dictionary<string, bool>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<long, double> _tempReal = new Dictionary<long, double>();
        private readonly Dictionary<long, string> _tempText = new Dictionary<long, string>();
        private readonly Dictionary<long, string> _assayGuidByHandle = new Dictionary<long, string>();
        private readonly Dictionary<string, int> _userProps = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, int[]> _sourceCharacterization = new Dictionary<string, int[]>(StringComparer.OrdinalIgnoreCase);
        private readonly List<string> _inputChanged = new List<string>();
        private readonly List<string> _fccReady = new List<string>();
        private readonly List<string> _requests = new List<string>();

        // ---- assays ----

        public void AFAMCreateNewAssay(string name, string assayGuid)
        {
            if (assayGuid == null) return;
            lock (_lock) { _assayNameByGuid[assayGuid] = name; }
        }

        public void AFAMRenameAssay(string newName, string assayGuid)
        {
            if (assayGuid == null) return;
            lock (_lock) { _assayNameByGuid[assayGuid] = newName; }
        }

        public void AFAMAssayDelete(string assayGuid)
        {
            if (assayGuid == null) return;
            lock (_lock)
            {
                _assayNameByGuid.Remove(assayGuid);
                _fluidPackageByAssay.Remove(assayGuid);
                _propertiesInStream.Remove(assayGuid);
                _changedInStream.Remove(assayGuid);
            }
        }

        public void AFAMAssaySwitchFP(string assayGuid, string fluidPackageName)
        {
            if (assayGuid == null) return;
            lock (_lock) { _fluidPackageByAssay[assayGuid] = fluidPackageName; }
        }

        public void AFAMAssayInputChgd(string assayGuid)
        {
            lock (_lock) { _inputChanged.Add(assayGuid); }
        }

        public void AFAMMakeFCCReady(string assayGuid)
        {
            lock (_lock) { _fccReady.Add(assayGuid); }
        }

        public void AFAMSetAfamAssayGUID(long viewableHandle, string assayGuid)
        {
            lock (_lock) { _assayGuidByHandle[viewableHandle] = assayGuid; }
        }

        /// <summary>An assay whose data was sent into a stream is in use there and cannot be deleted.</summary>
        public bool CanDeleteAssay(string assayGuid)
        {
            if (assayGuid == null) return true;
            lock (_lock) { return !_propertiesInStream.ContainsKey(assayGuid); }
        }

        // ---- property data ----

        public void AFAMSetAssayProperties(string assayName, string characterizeData)
        {
            if (assayName == null) return;
            lock (_lock) { _propertiesByName[assayName] = characterizeData; }
        }

        public void AFAMSetAssayPropertiesInStream(string assayGuid, string characterizeData)
        {
            if (assayGuid == null) return;
            lock (_lock) { _propertiesInStream[assayGuid] = characterizeData; }
        }

        public void AFAMSetAssayChangedInStream(string assayGuid, bool autoCharacterize)
        {
            if (assayGuid == null) return;
            lock (_lock) { _changedInStream[assayGuid] = autoCharacterize; }
        }

        public void AFAMSetAssaySrcCharInStream(object caseViewable, string assayGuid, int sourceType, int characterizationMethod)
        {
            if (assayGuid == null) return;
            lock (_lock) { _sourceCharacterization["stream:" + assayGuid] = new[] { sourceType, characterizationMethod }; }
        }

        public void AFAMSetAssaySrcCharMethod(object caseViewable, string assayGuid, int sourceType, int characterizationMethod)
        {
            if (assayGuid == null) return;
            lock (_lock) { _sourceCharacterization[assayGuid] = new[] { sourceType, characterizationMethod }; }
        }

        public void AFAMSetAssayTempRealData(long handle, double value)
        {
            lock (_lock) { _tempReal[handle] = value; }
        }

        public void AFAMSetAssayTempTextData(long handle, string value)
        {
            lock (_lock) { _tempText[handle] = value; }
        }

        /// <summary>The id of a user property; a new name is given the next free id (from 1).</summary>
        public int AFAMCreateUserProp(string propName)
        {
            if (string.IsNullOrEmpty(propName)) return 0;
            lock (_lock)
            {
                int id;
                if (!_userProps.TryGetValue(propName, out id))
                {
                    id = _userProps.Count + 1;
                    _userProps[propName] = id;
                }
                return id;
            }
        }

        // ---- fluid packages ----

        /// <summary>Null when the fluid package may be used; nothing in the stand-in engine holds one.</summary>
        public string AFAMIsFPValid(string fluidPackageName, string fluidPackageId)
        {
            return null;
        }

        /// <summary>Building a fluid package is engine work: no package is made, so no name is returned.</summary>
        public string CreateDefaultFluidPkg()
        {
            Record("CreateDefaultFluidPkg");
            return null;
        }

        /// <summary>Building a fluid package is engine work: no package is made, so no name is returned.</summary>
        public string CreateRefsysFluidPkg(string xmlData)
        {
            Record("CreateRefsysFluidPkg");
            return null;
        }

        public void AFAMLaunchSpiral(string refsysFluidPackage)
        {
            Record("AFAMLaunchSpiral " + refsysFluidPackage);
        }

        /// <summary>Assay characterization needs a licence; the stand-in has none.</summary>
        public bool AllowAssayCharacterize()
        {
            return false;
        }

        // ---- case recall ----

        public void PushOldFPInfoToAfam(object caseViewable) { Record("PushOldFPInfoToAfam"); }
        public void PushAssaysCreatedInRecallToAAM(object caseViewable) { Record("PushAssaysCreatedInRecallToAAM"); }
        public void PushOldAssayInfoToAfam(object caseViewable) { Record("PushOldAssayInfoToAfam"); }
        public void ReconcileUserProperties(object caseViewable) { Record("ReconcileUserProperties"); }

        // ---- reads ----

        public string AssayName(string assayGuid)
        {
            lock (_lock) { string name; return assayGuid != null && _assayNameByGuid.TryGetValue(assayGuid, out name) ? name : null; }
        }

        public string AssayProperties(string assayName)
        {
            lock (_lock) { string data; return assayName != null && _propertiesByName.TryGetValue(assayName, out data) ? data : null; }
        }

        public string AssayPropertiesInStream(string assayGuid)
        {
            lock (_lock) { string data; return assayGuid != null && _propertiesInStream.TryGetValue(assayGuid, out data) ? data : null; }
        }

        public double? TempRealData(long handle)
        {
            lock (_lock) { double value; return _tempReal.TryGetValue(handle, out value) ? value : (double?)null; }
        }

        public string TempTextData(long handle)
        {
            lock (_lock) { string value; return _tempText.TryGetValue(handle, out value) ? value : null; }
        }

        public IList<string> Requests()
        {
            lock (_lock) { return _requests.ToArray(); }
        }

        private void Record(string request)
        {
            lock (_lock) { _requests.Add(request); }
        }
    }
}
