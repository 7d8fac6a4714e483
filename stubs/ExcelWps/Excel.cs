// 替身：Excel 的自动化接口（COM 类型库 Excel），只有客户端调用的成员。
namespace Excel
{
    public interface _Application
    {
        Application Application { get; }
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

        public Application Application { get { return this; } }
        public Workbooks Workbooks { get { return workbooks; } }
        public bool DisplayAlerts { get; set; }
        public bool Visible { get; set; }

        /// <summary>
        /// Empty here, whereas Excel's Quit closes the application.
        /// </summary>
        public void Quit()
        {
        }
    }

    public class Workbooks
    {
        public Workbook Add(object Template)
        {
            return new Workbook(ExcelWps.StandIn.Open(Template));
        }
    }

    public class Workbook
    {
        private readonly string fileName;

        public Workbook(string fileName)
        {
            this.fileName = fileName;
            Worksheets = new ExcelWps.Sheets("Excel", fileName);
        }

        public ExcelWps.Sheets Worksheets { get; private set; }

        /// <summary>
        /// Writes a console line instead of printing, ignoring all arguments but the printer.
        /// </summary>
        public void PrintOut(object From, object To, object Copies, object Preview, object ActivePrinter,
            object PrintToFile, object Collate, object PrToFileName)
        {
            ExcelWps.StandIn.PrintOut("Excel", fileName, ActivePrinter);
        }
    }
}
