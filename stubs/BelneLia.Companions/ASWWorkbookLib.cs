// Stand-in for the simulation workbook library (BelneLia.ASWXL.ASWWorkbookLib): a host program (the spreadsheet), so no workbook is made; it calls back that none was created.
namespace BelneLia.ASWXL.ASWWorkbookLib
{
    public partial class ASWWorkbookUtilities
    {
        /// <summary>Told when the workbook request ends: true when a workbook was written to the save path.</summary>
        public delegate void CallBackDelegate(bool created, string savePath);

        private readonly CallBackDelegate _callBack;

        public ASWWorkbookUtilities(CallBackDelegate callBack)
        {
            _callBack = callBack;
        }

        /// <summary>The spreadsheet program is not here, so the callback hears that no workbook was created.</summary>
        public void CreateHysysASW(string xml, string filePath, string savePath, int processId)
        {
            if (_callBack != null)
            {
                _callBack(false, savePath);
            }
        }
    }
}
