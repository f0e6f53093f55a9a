// Stand-in for the engine's property data banks (BelneLia.RensaVex.Infrastructure): the data banks installed with the engine, and the selection the options dialog changes.
using System;
using System.Collections.Generic;
using System.Security;
using System.Text;

namespace BelneLia.RensaVex.Infrastructure
{
    public sealed partial class HysysEngineStore
    {
        // The property data banks installed with the engine.
        private static readonly string[] InstalledDataBanks = { "PURE", "AQUEOUS", "SOLIDS", "INORGANIC", "BINARY", "POLYMER" };

        // The lists the options dialog reads from the engine's preferences object.
        private const string InstalledDataBanksMoniker = PreferencesPath + ":APEDDBFullList.300.[]";
        private const string SelectedDataBanksMoniker = PreferencesPath + ":APEDDBSelList.300.[]";

        // The messages that change the selection: add a bank at its end, remove one (the second form while some stay selected).
        private const string AddDataBank = "AddSelAPEDDBToList";
        private const string RemoveDataBank = "RmvSelAPEDDBFromList";
        private const string RemoveDataBankLast = "RmvSelAPEDDBFromList2";

        private readonly List<string> _selectedDataBanks = new List<string>();

        // The installed or selected data banks as <array><value><text>name</text></value>...</array>
        // (an empty list as nothing); null for other monikers.
        private string DataBankList(string fullMoniker)
        {
            IEnumerable<string> banks;
            if (string.Equals(fullMoniker, InstalledDataBanksMoniker, StringComparison.OrdinalIgnoreCase)) banks = InstalledDataBanks;
            else if (string.Equals(fullMoniker, SelectedDataBanksMoniker, StringComparison.OrdinalIgnoreCase)) banks = SelectedDataBanks();
            else return null;
            var sb = new StringBuilder();
            foreach (string bank in banks)
                sb.Append("<value><text>").Append(SecurityElement.Escape(bank)).Append("</text></value>");
            return sb.Length == 0 ? string.Empty : "<array>" + sb + "</array>";
        }

        private List<string> SelectedDataBanks()
        {
            lock (_lock) { return new List<string>(_selectedDataBanks); }
        }

        // An installed bank not yet selected is added at the end of the selection; a selected one is removed. Whether the
        // selection changed; a change, like any preference written, updates the views.
        private bool TakeDataBankMessage(string path, string command, string bank)
        {
            if (!string.Equals(path, PreferencesPath, StringComparison.OrdinalIgnoreCase) || bank == null) return false;
            lock (_lock)
            {
                if (command != AddDataBank)
                {
                    if (!_selectedDataBanks.Remove(bank)) return false;
                }
                else
                {
                    if (Array.IndexOf(InstalledDataBanks, bank) < 0 || _selectedDataBanks.Contains(bank)) return false;
                    _selectedDataBanks.Add(bank);
                }
            }
            DisplayChanged();
            return true;
        }
    }
}
