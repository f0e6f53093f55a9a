// Stand-in for the texts of BelneLia.RensaVex.Localization (HysysShellDialogsResource): a plain reading of each name the shell reads.
namespace BelneLia.RensaVex.Localization
{
    public static partial class HysysShellDialogsResource
    {
        /// <summary>
        /// Each text is one fixed string for every culture. Placeholders such as {0} stay in the
        /// text, so formatting still fills them.
        /// </summary>
        public static string ACMModelHelpDialogTitle { get { return "Custom model help dialog title: {0}"; } }
        public static string AspenPropertiesOptions { get { return "Properties options"; } }
        public static string EnterNewName { get { return "Enter new name: {0}"; } }
        public static string LimitPrompt { get { return "Limit prompt: {0} {1}"; } }
        public static string ResourcesOptions { get { return "Resources options"; } }
        public static string Simulation_Default_File_Extension_HSC { get { return "Simulation default file extension HSC"; } }
        public static string Simulation_Default_File_Extension_HSCZ { get { return "Simulation default file extension HSCZ"; } }
        public static string StandardWindowsFilePicker { get { return "Standard windows file picker"; } }
        public static string ZenrevikFilePicker { get { return "Zenrevik file picker"; } }
    }
}
