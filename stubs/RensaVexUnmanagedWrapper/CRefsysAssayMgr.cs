// Stand-in for the engine's assay manager bridge (RensaVexUnmanagedWrapper.CRefsysAssayMgr): keeps the assay data sent into streams and the user properties it is given.
using System;
using System.Collections.Generic;

namespace RensaVexUnmanagedWrapper
{
    /// <summary>
    /// The engine side of the assay manager link. It keeps what the shell reads back: which assays have
    /// data in a stream and the ids of user properties; the rest is engine work and does nothing here.
    /// Assay characterization is a licensed feature: the stand-in refuses it.
    /// </summary>
    public partial class CRefsysAssayMgr
    {
        private readonly object _lock = new object();
        private readonly Dictionary<string, string> _propertiesInStream = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, int> _userProps = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);

        // ---- assays ----

        public void AFAMCreateNewAssay(string name, string assayGuid) { }
        public void AFAMRenameAssay(string newName, string assayGuid) { }

        public void AFAMAssayDelete(string assayGuid)
        {
            if (assayGuid == null) return;
            lock (_lock)
            {
                _propertiesInStream.Remove(assayGuid);
            }
        }

        public void AFAMAssaySwitchFP(string assayGuid, string fluidPackageName) { }
        public void AFAMAssayInputChgd(string assayGuid) { }
        public void AFAMMakeFCCReady(string assayGuid) { }
        public void AFAMSetAfamAssayGUID(long viewableHandle, string assayGuid) { }

        /// <summary>An assay whose data was sent into a stream is in use there and cannot be deleted.</summary>
        public bool CanDeleteAssay(string assayGuid)
        {
            if (assayGuid == null) return true;
            lock (_lock) { return !_propertiesInStream.ContainsKey(assayGuid); }
        }

        // ---- property data ----

        public void AFAMSetAssayProperties(string assayName, string characterizeData) { }

        public void AFAMSetAssayPropertiesInStream(string assayGuid, string characterizeData)
        {
            if (assayGuid == null) return;
            lock (_lock) { _propertiesInStream[assayGuid] = characterizeData; }
        }

        public void AFAMSetAssayChangedInStream(string assayGuid, bool autoCharacterize) { }
        public void AFAMSetAssaySrcCharInStream(object caseViewable, string assayGuid, int sourceType, int characterizationMethod) { }
        public void AFAMSetAssaySrcCharMethod(object caseViewable, string assayGuid, int sourceType, int characterizationMethod) { }
        public void AFAMSetAssayTempRealData(long handle, double value) { }
        public void AFAMSetAssayTempTextData(long handle, string value) { }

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
            return null;
        }

        /// <summary>Building a fluid package is engine work: no package is made, so no name is returned.</summary>
        public string CreateRefsysFluidPkg(string xmlData)
        {
            return null;
        }

        public void AFAMLaunchSpiral(string refsysFluidPackage) { }

        /// <summary>Assay characterization needs a licence; the stand-in has none.</summary>
        public bool AllowAssayCharacterize()
        {
            return false;
        }

        // ---- case recall ----

        public void PushOldFPInfoToAfam(object caseViewable) { }
        public void PushAssaysCreatedInRecallToAAM(object caseViewable) { }
        public void PushOldAssayInfoToAfam(object caseViewable) { }
        public void ReconcileUserProperties(object caseViewable) { }

    }
}
