// 替身：WPS 表格的自动化接口（COM 类型库 ET），只有客户端调用的成员。
namespace ET
{
    public enum ETPaperTray
    {
        etPaperTrayDefault = 0
    }

    public enum ETPaperOrder
    {
        etPaperOrderDefault = 0
    }

    public interface _Application
    {
        Workbooks Workbooks { get; }
        bool DisplayAlerts { get; set; }
        bool Visible { get; set; }
        void Quit();
    }

    public interface Application : _Application
    {
    }

    public class ApplicationClass : Application
    {
        private readonly Workbooks workbooks = new Workbooks();

        public Workbooks Workbooks { get { return workbooks; } }
        public bool DisplayAlerts { get; set; }
        public bool Visible { get; set; }

        /// <summary>
        /// Empty here; WPS's Quit closes the program.
        /// </summary>
        public void Quit()
        {
        }
    }

    public class Workbooks
    {
        public _Workbook Add(object Template)
        {
            return new _Workbook(ExcelWps.StandIn.Open(Template));
        }
    }

    public class _Workbook
    {
        private readonly string fileName;

        public _Workbook(string fileName)
        {
            this.fileName = fileName;
            Worksheets = new ExcelWps.Sheets("WPS", fileName);
        }

        public ExcelWps.Sheets Worksheets { get; private set; }

        /// <summary>
        /// Writes a console line instead of printing, and ignores every argument but the printer.
        /// </summary>
        public void PrintOut(object From, object To, object Copies, object Preview, object ActivePrinter,
            object PrintToFile, object Collate, object PrToFileName, object IgnorePrintAreas, object ActivePage,
            int NumberOfPages, int RightFlag, int BottomFlag, bool ST, ETPaperTray PaperTray, bool Radio, ETPaperOrder PaperOrder)
        {
            ExcelWps.StandIn.PrintOut("WPS", fileName, ActivePrinter);
        }
    }
}
