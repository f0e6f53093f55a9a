// Stand-in for the simulation workbook library (BelneLia.ASWXL.ASWWorkbookLib): a host program (the spreadsheet), so no workbook is made; it keeps the request and calls back that none was created.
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

        public string Xml { get; private set; }
        public string FilePath { get; private set; }

        /// <summary>Keeps the request; the spreadsheet program is not here, so the callback hears that no workbook was created.</summary>
        public void CreateHysysASW(string xml, string filePath, string savePath, int processId)
        {
            Xml = xml;
            FilePath = filePath;
            if (_callBack != null)
            {
                _callBack(false, savePath);
            }
        }
    }
}
