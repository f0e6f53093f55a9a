// Stand-in for the feedstock assay manager's document, case and host-command contracts (BelneLia.AspenFeedstockAssayManager.*) that the application calls.
using System;
using System.Collections.Generic;
using BelneLia.AspenFeedstockAssayManager.Infrastructure;

namespace BelneLia.AspenFeedstockAssayManager.Infrastructure
{
    /// <summary>An assay-manager case: its id and its assays.</summary>
    public partial interface IAfamCase
    {
        Guid uuid { get; }
        IEnumerable<IAfamAssay> Assays { get; }
    }

    /// <summary>One assay of a case.</summary>
    public partial interface IAfamAssay
    {
        Guid uuid { get; }
    }

    /// <summary>Keeps the assay-manager cases on disk.</summary>
    public partial interface IAfamCaseManager
    {
    }
}

namespace BelneLia.AspenFeedstockAssayManager.UI.Infrastructure
{
    public partial interface IAfamDocument
    {
        IAfamCase GetCurrentCase();
        void SetCurrentCase(IAfamCase afamCase);
        void ClearDocument();
        void AddLibraryModel();
        IAfamCase OpenCase(string fileName);
        IAfamViewModel AddNewCase(string caseName);
        void CloseCase(IAfamCase afamCase);
        /// <summary>Keeps the assay in the current case and shows it under the case's assays.</summary>
        void AddAssay(IAfamAssay assay);
        /// <summary>Takes the assay out of the current case and out of the case's assays shown.</summary>
        void RemoveAssay(IAfamAssay assay);
    }

    public partial interface IAfamViewModel
    {
        /// <summary>The view model's kind, e.g. "AFAMCaseViewModel".</summary>
        string Type { get; }
        IAfamViewModel Parent { get; }
        object GetDataObject();
    }
}

namespace BelneLia.AspenFeedstockAssayManager.HysysHostWrapper
{
    /// <summary>The commands the assay manager sends to the simulation host.</summary>
    public partial interface IHysysHostCommand
    {
    }
}
