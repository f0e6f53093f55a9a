// Stand-in for the dashboard's auxiliary-file contracts (BelneLia.ActivationDashboard.Infrastructure.Contracts): products that keep files next to a case register with the host's file manager.
namespace BelneLia.ActivationDashboard.Infrastructure.Contracts
{
    /// <summary>The file actions the host relays to every registered provider.</summary>
    public enum AuxFileAction
    {
        CreateRecoveryFiles,
        DeleteRecoveryFiles,
        RestoreRecoveryFiles,
        FileSave,
        FileSaveAs,
        FileClose,
        CleanRecoveredFiles,
        CascadeBackups,
    }

    /// <summary>A product that keeps files next to a case.</summary>
    public partial interface IAuxiliaryFilesProvider
    {
        string[] CreateRecoveryFiles(string casepath, string recoverycasepath);

        void DeleteRecoveryFiles(string casepath, string recoverycasepath);

        string[] RestoreRecoveryFiles(string casepath, string recoverycasepath);

        void OnSave(string casepath);

        void OnSaveAs(string casepath, string newcasepath);

        void OnQuit(string casepath);

        void DeleteRecoveredFiles(string casepath);

        void CascadeBackups(string casepath, int number_to_save);
    }

    /// <summary>The host's register of auxiliary-file providers.</summary>
    public partial interface IAuxiliaryFileManager
    {
        int RegisterHandler(IAuxiliaryFilesProvider provider);

        void Unregisterhandler(int cookie);

        object DoFileAction(AuxFileAction action, string arg1, string arg2);
    }
}
