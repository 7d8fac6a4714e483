// 替身：Excel 与 WPS 表格自动化接口共用的部分。打开的文件和打印、预览只写到控制台。
using System;
using System.IO;

namespace ExcelWps
{
    internal static class StandIn
    {
        //打开下载的文件，文件不存在时抛出异常
        public static string Open(object fileName)
        {
            string path = Convert.ToString(fileName);
            if (!File.Exists(path))
            {
                throw new FileNotFoundException("找不到文件", path);
            }
            return path;
        }

        public static void PrintOut(string program, string fileName, object printer)
        {
            Console.WriteLine(program + " PrintOut: " + fileName + " -> " + (printer is string ? printer : "默认打印机"));
        }
    }

    //工作表集合：打印预览
    public class Sheets
    {
        private readonly string program;
        private readonly string fileName;

        public Sheets(string program, string fileName)
        {
            this.program = program;
            this.fileName = fileName;
        }

        /// <summary>
        /// Writes a console line instead of showing Excel's print preview; EnableChanges is
        /// ignored.
        /// </summary>
        public void PrintPreview(object EnableChanges)
        {
            Console.WriteLine(program + " PrintPreview: " + fileName);
        }
    }
}
