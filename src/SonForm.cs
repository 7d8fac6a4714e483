/*
 * Hosts a browser window that exposes itself to page script and turns clicks on particular page
 * elements into printing on the client. When a page finishes loading, it looks up fixed element
 * ids and attaches Click handlers once per page, tracked by per-button flags that the page's
 * unload handler clears. Most print handlers ask a page script function for the selected records
 * and, unless the configured print type is "1", start a worker thread. The worker builds a
 * download URL from the configured server address, saves the returned .xls next to the executable,
 * and prints or previews it through Excel automation, moving to WPS when the Excel part throws
 * outside its inner handlers. Pages that open new windows get another instance of this form, sized
 * from MainForm.sizeMap by the longest URL fragment that matches.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Xml;
using System.Threading;
using System.Drawing.Printing;
using System.Net;
using System.IO;
using System.Security.Permissions;

namespace FalseToothWebBrowser
{
    /// <summary>
    /// 浏览器子窗体
    /// </summary>
    //可允许web脚本调用本窗体的方法
    [ComVisible(true)]
    [PermissionSetAttribute(SecurityAction.Demand, Name = "FullTrust")]
    public partial class SonForm : Form
    {
        /// <summary>
        /// Each of these eight flags records whether the matching page element already has its
        /// Click handler for the current document. DocumentCompleted can fire more than once for
        /// one page, for example once per frame. Without the flag, the handler would be added again
        /// and a single click would run the print path twice.
        /// </summary>
        private bool printCardAdded = false;
        private bool printBatchCardAdded = false;
        private bool printCoalescentAdded = false;
        private bool printWorkFormAdded = false;
        private bool printWorkScheduleAdded = false;
        private bool printBarCodeAdded = false;
        private bool batchButAdded = false;
        private bool labelButAdded = false;

        /// <summary>
        /// Runs the designer setup first so that webBroswer exists before it is wired to script.
        /// </summary>
        public SonForm()
        {
            InitializeComponent();

            // Page script can now call this form's public methods (autoSendBilPrint,
            // autoLabelPrint, setTopMost) through window.external. This relies on the class being
            // ComVisible.
            webBroswer.ObjectForScripting = this;
        }

        /// <summary>
        /// Nothing is done on load; all per-page wiring happens in webBroswer_DocumentCompleted.
        /// </summary>
        private void SonForm_Load(object sender, EventArgs e)
        {
        }

        //退出应用
        private void webBroswer_Quit(object sender, EventArgs e)
        {
            // Raised by the browser control's Quit event and closes only this window.
            this.Close();
        }

        //新窗口事件
        private void webBroswer_StartNewWindow(object sender, BrowserExtendedNavigatingEventArgs e)
        {
            // The new window's target URL is read before the new form exists, so it can be used
            // both to navigate and to choose a size.
            string url = e.Url.ToString();
            // Every popup gets its own SonForm, so it has its own ObjectForScripting and its own
            // button flags.
            SonForm sonForm = new SonForm();
            sonForm.webBroswer.Navigate(url);
            // Hands the new form's browser automation object back through the event args, which
            // ties the requested window to that form's browser.
            e.AutomationObject = sonForm.webBroswer.Application;
            // The size and position are set before Show. This matters because setSize may switch
            // StartPosition to Manual, which only takes effect if it is set before the form is
            // shown.
            setSize(sonForm, url);

            sonForm.Show();
        }

        //页面加载完成时添加JS事件
        private void webBroswer_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            // The window title follows the loaded page and replaces the designer's loading text.
            this.Text = webBroswer.Document.Title;
            // The Unload hook is attached on every completion, so leaving the current page always
            // resets the flags checked below.
            webBroswer.Document.Window.Unload += new HtmlElementEventHandler(webBroswer_Unload);

            // Each block below follows the same rule. If the element is present and not yet
            // hooked, attach the handler and set the flag; if it is absent, clear the flag.
            // Example: page A has printCardBut, so it is hooked and the flag becomes true. Page B
            // lacks it, so the flag becomes false. Page C has it again and is hooked afresh.
            HtmlElement printCardBut = webBroswer.Document.GetElementById("printCardBut");
            if (printCardBut != null)
            {
                if(!printCardAdded){
                    printCardBut.Click += new HtmlElementEventHandler(printCardBut_Click);
                    printCardAdded = true;
                }
            }
            else
            {
                printCardAdded = false;
            }

            HtmlElement printBatchCardBut = webBroswer.Document.GetElementById("printBatchCardBut");
            if (printBatchCardBut != null)
            {
                if (!printBatchCardAdded)
                {
                    printBatchCardBut.Click += new HtmlElementEventHandler(printBatchCardBut_Click);
                    printBatchCardAdded = true;
                }
            }
            else
            {
                printBatchCardAdded = false;
            }

            HtmlElement WorkFormBut = webBroswer.Document.GetElementById("printWorkFormBut");
            if (WorkFormBut != null)
            {
                if (!printWorkFormAdded)
                {
                    WorkFormBut.Click += new HtmlElementEventHandler(printWorkFormBut_Click);
                    printWorkFormAdded = true;
                }
            }
            else
            {
                printWorkFormAdded = false;
            }

            HtmlElement WorkScheduleBut = webBroswer.Document.GetElementById("printWorkScheduleBut");
            if (WorkScheduleBut != null)
            {
                if (!printWorkScheduleAdded)
                {
                    WorkScheduleBut.Click += new HtmlElementEventHandler(printWorkScheduleBut_Click);
                    printWorkScheduleAdded = true;
                }
            }
            else
            {
                printWorkScheduleAdded = false;
            }

            HtmlElement BarCodeBut = webBroswer.Document.GetElementById("printBarCodeBut");
            if (BarCodeBut != null)
            {
                if (!printBarCodeAdded)
                {
                    BarCodeBut.Click += new HtmlElementEventHandler(printBarCodeBut_Click);
                    printBarCodeAdded = true;
                }
            }
            else
            {
                printBarCodeAdded = false;
            }

           

            // batchBut prints delivery bills as a batch through batchBut_Click.
            HtmlElement batchBut = webBroswer.Document.GetElementById("batchBut");
            if (batchBut != null)
            {
                if (!batchButAdded)
                {
                    batchBut.Click += new HtmlElementEventHandler(batchBut_Click);
                    batchButAdded = true;
                }
            }
            else
            {
                batchButAdded = false;
            }


            // The coalescentBut element is tracked by the printCoalescentAdded flag and routed to
            // coalescentPrintBut_Click.
            HtmlElement coalescentBut = webBroswer.Document.GetElementById("coalescentBut");
            if (coalescentBut != null)
            {
                if (!printCoalescentAdded)
                {
                    coalescentBut.Click += new HtmlElementEventHandler(coalescentPrintBut_Click);
                    printCoalescentAdded = true;
                }
            }
            else
            {
                printCoalescentAdded = false;
            }


            // The element id here is printLabelBut, but the flag and handler use the label names.
            HtmlElement labelBut = webBroswer.Document.GetElementById("printLabelBut");
            if (labelBut != null)
            {
                if (!labelButAdded)
                {
                    labelBut.Click += new HtmlElementEventHandler(labelBut_Click);
                    labelButAdded = true;
                }
            }
            else
            {
                labelButAdded = false;
            }

        }

        //页面卸载后，下一个页面的按钮要重新添加事件
        private void webBroswer_Unload(object sender, HtmlElementEventArgs e)
        {
            // Clears all eight flags, so DocumentCompleted on the next page attaches handlers to
            // that page's new elements.
            printCardAdded = false;
            printBatchCardAdded = false;
            printCoalescentAdded = false;
            printWorkFormAdded = false;
            printWorkScheduleAdded = false;
            printBarCodeAdded = false;
            batchButAdded = false;
            labelButAdded = false;
        }

        //批量打印质保卡按钮
        private void printBatchCardBut_Click(object sender, HtmlElementEventArgs e)
        {
            // InvokeScript returns the script function's return value as object; it is cast to
            // string and is expected to hold card data as XML.
            string returnValue = (string)webBroswer.Document.InvokeScript("toCardClient");
            // An empty string means nothing was selected, so the user is prompted and nothing is
            // printed.
            if (returnValue.Equals(""))
            {
                MessageBox.Show("请先选择需要打印的记录！", "提醒");
            }
            else {
                // If the text is not valid XML, the user is told to retry and no dialog opens.
                XmlDocument doc = new XmlDocument();
                try
                {
                  doc.LoadXml(returnValue);
                }
                catch
                {
                    MessageBox.Show("获取质保卡数据出错，请重试!", "提醒");
                    return;
                }
               
                // ShowDialog blocks this form until the card print dialog closes. The whole card
                // path runs on the UI thread, without a worker.
                BatchCardPrintForm bcpf = new BatchCardPrintForm(doc);
                bcpf.ShowDialog();
                
            } 
        }

        //批量打印送货单按钮
        private void batchBut_Click(object sender, HtmlElementEventArgs e)
        {
            // The form is TopMost from the designer. Clearing it first lets the message boxes and
            // preview windows opened by printing come to the front.
            this.TopMost = false;
            // A fresh Settings object supplies the stored print type, server address (connUrl) and
            // printer name.
            FalseToothWebBrowser.Properties.Settings cfg = new FalseToothWebBrowser.Properties.Settings();
            String printType = cfg.dBillPrintType;
            // The print type is passed to the page function batchPrint. When it is "1", the client
            // makes only this call and prints nothing itself.
            string returnValue = (string)webBroswer.Document.InvokeScript("batchPrint", new object[] { printType });
            if (!printType.Equals("1"))
            {
                if (returnValue.Equals(""))
                {
                    MessageBox.Show("请先选择要打单的记录！", "提醒");
                }
                else
                {
                    // The argument array has a fixed order: selection, print type, server address,
                    // printer. Every worker unpacks it by index, so the order must change in both
                    // places together.
                    object[] temp = new object[] { returnValue, printType, cfg.connUrl, cfg.dBillPrinter };
                    // Running the worker on a separate thread keeps the UI responsive during the
                    // download and the automation calls. The thread is a foreground thread, so it
                    // keeps the process alive until it finishes.
                    Thread thread = new Thread(new ParameterizedThreadStart(batchPrintSendGoodsBill));
                    thread.Start(temp);
                }
            }
        }

        //自动打单
        public void autoSendBilPrint(String returnValue)
        {
            // Meant to be called from page script through window.external, with the selection
            // supplied directly instead of fetched by InvokeScript.
            this.TopMost = false;
            FalseToothWebBrowser.Properties.Settings cfg = new FalseToothWebBrowser.Properties.Settings();
            // Always forced to "3", so this path prints straight to dBillPrinter without a
            // preview, whatever dBillPrintType holds.
            String printType = "3";
            if (returnValue.Equals(""))
            {
                MessageBox.Show("请先选择要打单的记录！", "提醒");
            }
            else
            {
                object[] temp = new object[] { returnValue, printType, cfg.connUrl, cfg.dBillPrinter };
                Thread thread = new Thread(new ParameterizedThreadStart(batchPrintSendGoodsBill));
                thread.Start(temp);
            }
        }

        //自动打印标签
        public void autoLabelPrint(String returnValue)
        {
            // Script-callable counterpart of labelBut_Click. It always prints directly with type
            // "3" to labelPrinter.
            this.TopMost = false;
            FalseToothWebBrowser.Properties.Settings cfg = new FalseToothWebBrowser.Properties.Settings();
            String printType = "3";
            if (returnValue.Equals(""))
            {
                MessageBox.Show("请先选择要打单的记录！", "提醒");
            }
            else
            {
                object[] temp = new object[] { returnValue, printType, cfg.connUrl, cfg.labelPrinter };
                Thread thread = new Thread(new ParameterizedThreadStart(labelPrint));
                thread.Start(temp);
            }
        }


        
        //打印合并打单的按钮
        private void coalescentPrintBut_Click(object sender, HtmlElementEventArgs e)
        {
            // Follows the same flow as batchBut_Click, but calls the page function coalescentPrint
            // and the worker that requests type=coalescent.
            this.TopMost = false;
            FalseToothWebBrowser.Properties.Settings cfg = new FalseToothWebBrowser.Properties.Settings();
            String printType = cfg.dBillPrintType;
            string returnValue = (string)webBroswer.Document.InvokeScript("coalescentPrint", new object[] { printType });
            if (!printType.Equals("1"))
            {
                if (returnValue.Equals(""))
                {
                    MessageBox.Show("请输入需要合并打单的记录，并且同一个客户才能合并打单！", "提醒");
                }
                else
                {
                    object[] temp = new object[] { returnValue, printType, cfg.connUrl, cfg.dBillPrinter };
                    Thread thread = new Thread(new ParameterizedThreadStart(coalescentPrintSendGoodsBill));
                    thread.Start(temp);
                }
            }
        }

        //合并打单
        private void coalescentPrintSendGoodsBill(object temp) {
            // The selection has the form "ids|inputMan", split on '|'. Index 0 becomes billIds and
            // index 1 becomes inputMan; anything after a second '|' is ignored. Example: "A|B"
            // gives billIds=A&inputMan=B.
            object[] args = (object[])temp;
            String paraValue = (string)args[0];
            String printType = (string)args[1];
            String connUrl = (string)args[2];
            String printer = (string)args[3];
            //编码后的导出连接
            string[] paraIds = paraValue.Split('|');

            //导出下载连接
            if (connUrl.EndsWith("/"))
            {
                // A server address ending in "/" gets the path appended directly; otherwise a "/"
                // is inserted first. Either way, exactly one slash comes before toExcelServlet.
                connUrl += "toExcelServlet?run=com.elmetec.erp.excel.SendGoodsBillExcel&type=coalescent&billIds="
                    + paraIds[0] + "&inputMan=" + paraIds[1];
            }
            else
            {
                connUrl += "/toExcelServlet?run=com.elmetec.erp.excel.SendGoodsBillExcel&type=coalescent&billIds="
                     + paraIds[0] + "&inputMan=" + paraIds[1];
            }

            //下载文件并打印
            excelPrint(connUrl, printType, printer);
        }

        //批量打单
        private void batchPrintSendGoodsBill(object temp){
            // Builds the same kind of request as coalescentPrintSendGoodsBill, but with
            // type=batch. It also needs the "ids|inputMan" form from the page.
            object[] args = (object[])temp;
            String paraValue = (string)args[0];
            String printType = (string)args[1];
            String connUrl = (string)args[2];
            String printer = (string)args[3];
            //编码后的导出连接
            string[] paraIds = paraValue.Split('|');

            //导出下载连接
            if (connUrl.EndsWith("/"))
            {
                connUrl += "toExcelServlet?run=com.elmetec.erp.excel.SendGoodsBillExcel&type=batch&billIds=" 
                    + paraIds[0] + "&inputMan=" + paraIds[1];
            }
            else
            {
                connUrl += "/toExcelServlet?run=com.elmetec.erp.excel.SendGoodsBillExcel&type=batch&billIds=" 
                     + paraIds[0] + "&inputMan=" + paraIds[1];
            }

            //下载文件并打印
            excelPrint(connUrl, printType, printer);
        }

        //批量打印条码按钮
        private void labelBut_Click(object sender, HtmlElementEventArgs e)
        {
            // The label path uses its own settings, labelPrintType and labelPrinter, instead of
            // the delivery-bill ones.
            this.TopMost = false;
            FalseToothWebBrowser.Properties.Settings cfg = new FalseToothWebBrowser.Properties.Settings();
            String printType = cfg.labelPrintType;
            string returnValue = (string)webBroswer.Document.InvokeScript("labelPrint", new object[] { printType });
            if (!printType.Equals("1"))
            {
                if (returnValue.Equals(""))
                {
                    MessageBox.Show("请先选择要打单的记录！", "提醒");
                }
                else
                {
                    object[] temp = new object[] { returnValue, printType, cfg.connUrl, cfg.labelPrinter };
                    Thread thread = new Thread(new ParameterizedThreadStart(labelPrint));
                    thread.Start(temp);
                }
            }
        }

        /// <summary>
        /// Unlike the bill workers, the whole selection string goes into billIds as is, with no
        /// splitting.
        /// </summary>
        private void labelPrint(object temp)
        {
            object[] args = (object[])temp;
            String paraValue = (string)args[0];
            String printType = (string)args[1];
            String connUrl = (string)args[2];
            String printer = (string)args[3];
            // Uses the same trailing-slash handling as the other workers, so the request path gets
            // exactly one separator.
            if (connUrl.EndsWith("/"))
            {
                connUrl += "toExcelServlet?run=com.elmetec.erp.excel.LabelExcel&billIds=" + paraValue;
            }
            else
            {
                connUrl += "/toExcelServlet?run=com.elmetec.erp.excel.LabelExcel&billIds=" + paraValue;
            }
            excelPrint(connUrl, printType, printer);
        }




        //拍照按钮
        private void cameraBut_Click(object sender, HtmlElementEventArgs e)
        {
        }

        //加工单打印按钮
        private void printWorkFormBut_Click(object sender, HtmlElementEventArgs e)
        {
            // Unlike the bill handlers, there is no empty check here. Validation of the selection
            // happens on the worker thread in workFormPrint.
            this.TopMost = false;
            FalseToothWebBrowser.Properties.Settings cfg = new FalseToothWebBrowser.Properties.Settings();
            String printType = cfg.wBillPrintType;
            string returnValue = (string)webBroswer.Document.InvokeScript("workFormPrint", new object[] { printType });
            if (!printType.Equals("1"))
            {
                // returnValue may be null here; the worker treats null as empty through its ??
                // fallback.
                object[] temp = new object[] { returnValue, printType, cfg.connUrl, cfg.workFormPrinter };
                Thread thread = new Thread(new ParameterizedThreadStart(workFormPrint));
                thread.Start(temp);
            }
        }

        //加工单打印
        private void workFormPrint(object temp)
        {
            // The selection must look like "billId-userId", split on '-'. Example: "42-7" gives
            // billId=42 and userId=7. Parts beyond the second are ignored.
            object[] args = (object[])temp;
            String reStr = (string)args[0];
            string[] ary = (reStr ?? "").Split('-');
            // Null, empty or dash-free input produces fewer than two parts. The user is prompted,
            // and nothing is downloaded or printed.
            if (ary.Length < 2)
            {
                MessageBox.Show("请先选择要打印的记录！", "提醒");
                return;
            }
            string billId = ary[0];
            string userId = ary[1];
            String printType = (string)args[1];
            String connUrl = (string)args[2];
            String printer = (string)args[3];
            if (connUrl.EndsWith("/"))
            {
                connUrl += "toExcelServlet?run=com.elmetec.erp.excel.WorkFormExcel&billId=" + billId+"&userId="+userId;
            }
            else
            {
                connUrl += "/toExcelServlet?run=com.elmetec.erp.excel.WorkFormExcel&billId=" + billId + "&userId=" + userId;
            }

            // args[3] holds the same printer name as the local printer variable.
            excelPrint(connUrl, printType, args[3].ToString());
        }

        /// <summary>
        /// Calls the same page function, workFormPrint, and uses the same settings (wBillPrintType,
        /// workFormPrinter) as the work-form button. Only the worker differs: this one requests
        /// WorkScheduleExcel with billIds.
        /// </summary>
        private void printWorkScheduleBut_Click(object sender, HtmlElementEventArgs e)
        {
            this.TopMost = false;
            FalseToothWebBrowser.Properties.Settings cfg = new FalseToothWebBrowser.Properties.Settings();
            String printType = cfg.wBillPrintType;
            string returnValue = (string)webBroswer.Document.InvokeScript("workFormPrint", new object[] { printType });
            if (!printType.Equals("1"))
            {
                object[] temp = new object[] { returnValue, printType, cfg.connUrl, cfg.workFormPrinter };
                Thread thread = new Thread(new ParameterizedThreadStart(workSchedulePrint));
                thread.Start(temp);
            }
        }

        //工作进度成打印按钮
        private void workSchedulePrint(object temp)
        {
            object[] args = (object[])temp;
            String reStr = (string)args[0];
            // Uses the same "first-second" split and the same under-two-parts check as
            // workFormPrint. Here the first part is sent as billIds.
            string[] ary = (reStr ?? "").Split('-');
            if (ary.Length < 2)
            {
                MessageBox.Show("请先选择要打印的记录！", "提醒");
                return;
            }
            string billIds = ary[0];
            string userId = ary[1];
            String printType = (string)args[1];
            String connUrl = (string)args[2];
            String printer = (string)args[3];
            if (connUrl.EndsWith("/"))
            {
                connUrl += "toExcelServlet?run=com.elmetec.erp.excel.WorkScheduleExcel&billIds=" + billIds + "&userId=" + userId;
            }
            else
            {
                connUrl += "/toExcelServlet?run=com.elmetec.erp.excel.WorkScheduleExcel&billIds=" + billIds + "&userId=" + userId;
            }

            excelPrint(connUrl, printType, args[3].ToString());
        }

        //打印标签按钮
        private void printBarCodeBut_Click(object sender, HtmlElementEventArgs e)
        {
            // Uses the barcode settings, barCodePrintType and barCodePrinter, and the page
            // function barCodePrint.
            this.TopMost = false;
            FalseToothWebBrowser.Properties.Settings cfg = new FalseToothWebBrowser.Properties.Settings();
            String printType = cfg.barCodePrintType;
            string returnValue = (string)webBroswer.Document.InvokeScript("barCodePrint", new object[] { printType });
            if (!printType.Equals("1"))
            {
                object[] temp = new object[] { returnValue, printType, cfg.connUrl, cfg.barCodePrinter };
                Thread thread = new Thread(new ParameterizedThreadStart(barFormPrint));
                thread.Start(temp);
            }
        }

        //打印标签
        private void barFormPrint(object temp)
        {
            object[] args = (object[])temp;
            String reStr = (string)args[0];
            // Expects "billId-formType". Example: "42-A" requests BarCodeExcel with billId=42 and
            // formType=A. Input with fewer than two parts stops with a prompt.
            string[] ary = (reStr ?? "").Split('-');
            if (ary.Length < 2)
            {
                MessageBox.Show("请先选择要打印的记录！", "提醒");
                return;
            }
            string billId = ary[0];
            string formType = ary[1];
            String printType = (string)args[1];
            String connUrl = (string)args[2];
            String printer = (string)args[3];
            if (connUrl.EndsWith("/"))
            {
                connUrl += "toExcelServlet?run=com.elmetec.erp.excel.BarCodeExcel&billId=" + billId + "&formType=" + formType;
            }
            else
            {
                connUrl += "/toExcelServlet?run=com.elmetec.erp.excel.BarCodeExcel&billId=" + billId + "&formType=" + formType;
            }

            excelPrint(connUrl, printType, args[3].ToString());
        }


        /// <summary>   
        /// 打印Excel
        /// </summary>   
        private void excelPrint(string connUrl, string printType, string printer)
        {
            // The file name is the startup folder plus the current tick count plus ".xls", so
            // downloads made at different ticks get different names.
            String localFileName = Application.StartupPath+"/" + DateTime.Now.Ticks + ".xls";
            byte[] buffer;
            try
            {
                // Any download failure is reported, and the method returns before a local file is
                // created.
                buffer = new WebClient().DownloadData(connUrl);
            }
            catch
            {
                MessageBox.Show("获取打印数据出错，请重试!", "提醒");
                return;
            }
            // The bytes must be on disk because both Excel and WPS open the workbook from this
            // path.
            FileStream fs = new FileStream(localFileName, FileMode.OpenOrCreate);
            fs.Write(buffer, 0, buffer.Length);
            fs.Flush();
            fs.Close();
            //切换到excel文件的sheet        
            try
            {
                // Creating the Excel COM application, or setting its properties, is covered by the
                // outer catch below. If either throws, the same file is handed to wpsPrint.
                Excel.Application excel = new Excel.ApplicationClass();
                // Suppresses Excel's own prompts during automation, so Quit in the finally block
                // does not wait on a dialog.
                excel.DisplayAlerts = false;
                try
                {
                    // Workbooks.Add with a path creates a new workbook based on the downloaded
                    // file.
                    Excel.Workbook wb = excel.Application.Workbooks.Add(localFileName);
                    // "3" prints directly, passing the configured printer as the ActivePrinter
                    // argument. "2" opens a preview. Any other value opens the workbook and closes
                    // it without printing.
                    if (printType.Equals("3"))
                    {
                        wb.PrintOut(Type.Missing, Type.Missing, Type.Missing, Type.Missing, printer
                            , Type.Missing, Type.Missing, Type.Missing);
                    }
                    else if (printType.Equals("2"))
                    {
                        // PrintPreview takes no printer argument, so the Windows default printer
                        // is switched to the configured one for the preview.
                        PrintDocument pd = new PrintDocument();
                        // A new PrintDocument starts with the current default printer, so this
                        // reads the name that is restored afterwards.
                        String oldPrinter = pd.PrinterSettings.PrinterName;
                        SetDefaultPrinter(printer);
                        try
                        {
                            excel.Visible = true;
                            wb.Worksheets.PrintPreview(Type.Missing);
                        }
                        finally
                        {
                            // Restoring in finally puts the previous default back even if the
                            // preview throws.
                            SetDefaultPrinter(oldPrinter);
                        }
                        pd = null;
                    }


                }
                catch (System.AccessViolationException e)
                {
                    // An access violation is only written to the console, with no message box. The
                    // cleanup below still runs.
                    Console.WriteLine(e.Message);
                    
                }
                catch (Exception e)
                {
                    Console.WriteLine(e.StackTrace);
                    MessageBox.Show("打印出错：" + e.Message, "提醒");
                    
                }
                finally
                {
                    //访问然后强制关闭进程
                    if (excel != null)
                    {
                        // Quitting and releasing the COM object, followed by GC.Collect, is done
                        // so no Excel process remains. The file is then deleted whether printing
                        // succeeded or not.
                        excel.Quit();
                        Marshal.ReleaseComObject(excel);
                        excel = null;
                    }

                    GC.Collect();//垃圾回收
                    //删除文件
                    File.Delete(localFileName);
                    

                }
            }
            catch
            {
                // Reached only when the Excel part throws outside its inner handlers. wpsPrint
                // receives the same URL, print type, printer and local file.
                wpsPrint(connUrl, printType, printer, localFileName);
            }

            
           
        }

        /// <summary>   
        /// 使用WPS打印Excel
        /// </summary>   
        private void wpsPrint(string connUrl, string printType, string printer,string localFileName)
        {
            //切换到excel文件的sheet        
            try
            {
                // Follows the Excel path through the WPS spreadsheet automation library, with the
                // same branches and the same cleanup.
                ET.Application excel = new ET.ApplicationClass();
                excel.DisplayAlerts = false;
                try
                {
                    excel.Visible = false;
                    if (excel == null)
                    {
                        throw new Exception("打开 WPS Excel应用时发生错误！");
                    }
                    // Opens the downloaded file as a new workbook through the WPS workbook
                    // collection.
                    ET.Workbooks wbs = excel.Workbooks;//工作簿集合
                    ET._Workbook wb = wbs.Add(localFileName);
                    //         参数名                                                  参数类型                 
                    //--------------------------------------------------------------
                    // From:                                           object ;  
                    // To:                                                    object ;   
                    // Copies:                                            object ;             
                    // Preview:                                           object ; 
                    // ActivePrinter:                                   object ; 
                    // PrintToFile:                                        object ;  
                    // Collate:                                            object ; 
                    // PrToFileName :                                 object ;  
                    // IgnorePrintAreas :                            object ;  
                    // Active Page                                      object ;   
                    // Number of Pages                               Int32 ;           
                    // Right Flage                                         Int32 ; 
                    // Bottom Flage                                      Int32 ;  
                    // ST                                                        Boolean ;            
                    // Paper Traget                                      ETPaperTray ;   
                    // radio                                                   Boolean ;      
                    // Paper Order                                      ETPaperOrder
                    if (printType.Equals("3"))
                    {
                        //实际打印动作
                        wb.PrintOut(Type.Missing, Type.Missing, Type.Missing, Type.Missing, printer
                            , Type.Missing, Type.Missing, Type.Missing,false
                            , 1, 1,
                        0, 0, false, default(ET.ETPaperTray),false , default(ET.ETPaperOrder));
                    }
                    else if (printType.Equals("2"))
                    {
                        // Performs the same default-printer swap and restore around the preview as
                        // the Excel branch.
                        PrintDocument pd = new PrintDocument();
                        String oldPrinter = pd.PrinterSettings.PrinterName;
                        SetDefaultPrinter(printer);
                        try
                        {
                            excel.Visible = true;
                            wb.Worksheets.PrintPreview(Type.Missing);
                        }
                        finally
                        {
                            SetDefaultPrinter(oldPrinter);
                        }
                        pd = null;
                    }
                }
                catch (System.AccessViolationException e)
                {
                    Console.WriteLine(e.Message);

                }
                catch (Exception e)
                {
                    Console.WriteLine(e.StackTrace);
                    MessageBox.Show("打印出错：" + e.Message, "提醒");

                }
                finally
                {
                    //访问然后强制关闭进程
                    if (excel != null)
                    {
                        // Quits and releases WPS, collects, and deletes the local file, mirroring
                        // the Excel cleanup.
                        excel.Quit();
                        Marshal.ReleaseComObject(excel);
                        excel = null;
                    }

                    GC.Collect();//垃圾回收
                    //删除文件
                    File.Delete(localFileName);
                }
            }
            catch
            {
                // Shown when the WPS part also throws outside its inner handlers, which means both
                // automation paths have failed.
                MessageBox.Show("您的电脑上没有安装Microsoft Excel 或 WPS，请安装后重试。", "提醒");
            }
        }

        /// <summary>
        /// Calls SetDefaultPrinter in winspool.drv, which changes the default printer for the
        /// current Windows user. Other programs therefore see the changed default while a preview
        /// is open.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("winspool.drv")]
        public static extern bool SetDefaultPrinter(String Name); 


        //打印质保卡按钮
        private void printCardBut_Click(object sender, HtmlElementEventArgs e)
        {

            // The single-card button calls the same toCardClient page function as the batch card
            // button.
            string returnValue = (string)webBroswer.Document.InvokeScript("toCardClient");
            // Unlike the batch handler, null, empty or "error" ends silently without a prompt.
            if (returnValue == null || returnValue == ""||returnValue=="error")
            {
                
            }
            else
            {
                XmlDocument doc = new XmlDocument();
                try
                {
                    doc.LoadXml(returnValue);
                }
                catch
                {
                    MessageBox.Show("获取质保卡数据出错，请重试!", "提醒");
                    return;
                }

                // Uses the same BatchCardPrintForm as the batch card path, shown modally.
                BatchCardPrintForm cpf = new BatchCardPrintForm(doc);
                cpf.ShowDialog();
            }
        }


        //设定窗口尺寸
        private  void setSize(SonForm form,string url)
        {
            //地址可能含有几个键（如报表和它的统计图），取最长的那个
            String longest = "";
            // Picks the longest key of MainForm.sizeMap that occurs in the URL. IndexOf > 0 means
            // the key must start after the URL's first character. Example: with keys "list.jsp"
            // and "a/list.jsp", the URL ".../a/list.jsp?id=1" matches both, and "a/list.jsp" wins.
            foreach (String key in MainForm.sizeMap.Keys)
            {
                if (url.IndexOf(key) > 0 && key.Length > longest.Length) longest = key;
            }
            // The second pass looks up the chosen key and reads its SizeObject. It stops at the
            // first equal key.
            foreach (String key in MainForm.sizeMap.Keys)
            {
                if (key == longest)
                {
                    SizeObject so = (SizeObject)MainForm.sizeMap[key];
                    form.Width = so.width;
                    form.Height = so.height;

                    //如果当前到拍照界面，将窗口挪到屏幕的最右边
                    if (key == "camera/index.jsp")
                    {
                        // The camera page gets a fixed-size window placed directly to the left of
                        // this form, with the tops aligned.
                        String systemVersion = getSystemVersion();
                        //将窗体设置成不能放大不能缩小
                        form.MaximizeBox = false;
                        form.FormBorderStyle = FormBorderStyle.FixedSingle;
                        // The new window's right edge touches this form's left edge. On Windows 7
                        // it is moved a further 10 pixels to the left.
                        int formLeft = this.Left - form.Width;
                        if (systemVersion == "Windows 7")
                        {
                            //WIN7下不知道是否是DPI的原因，如果窗口个别控件固定在露条方法
                            //会导致撑开滚动条
                            formLeft = this.Left - form.Width - 10;
                        }
                        //如果长度不足，说明主窗体的位置离屏幕左边不够远，要先向左挪动主窗体
                        if (formLeft < 0)
                        {
                            // If the window would go past the screen's left edge, this form moves
                            // right by the shortfall first. Example: Left=300 and Width=400 give
                            // -100, so Left becomes 400 and formLeft becomes 0. With the Windows 7
                            // gap: -110, then Left becomes 410 and formLeft becomes 0.
                            this.Left += Math.Abs(formLeft);
                            formLeft = this.Left - form.Width;
                            if (systemVersion == "Windows 7")
                            {
                                //WIN7下不知道是否是DPI的原因，如果窗口个别控件固定在露条方法
                                //会导致撑开滚动条
                                formLeft = this.Left - form.Width - 10;
                            }
                        }
                        int formTop = this.Top;
                        // Manual is required because the designer sets CenterScreen, which would
                        // otherwise override Location when the form is shown.
                        form.StartPosition = FormStartPosition.Manual;
                        form.Location = new Point(formLeft, formTop);
                    }
                    break;
                }
            }
        }


        //获取系统版本
        private String getSystemVersion()
        {
            // Maps the major and minor version to a name. Only the "Windows 7" result is compared
            // elsewhere, in setSize.
            OperatingSystem os = System.Environment.OSVersion;
            //Major 获取操作系统的主版本号
            int majornum = os.Version.Major;
            switch (majornum)
            {
                case 3: return ("Windows   NT   3.51");
                case 4: return ("Windows   NT   4.0");
                case 5:
                    switch (os.Version.Minor)//Minor 获取操作系统的次版本号
                    {
                        // Major.Minor 表示操作系统的版本号
                        case 0: return ("Windows 2000");
                        case 1: return ("Windows XP");
                        case 2: return ("Windows 2003");
                    } break;
                case 6:
                    switch (os.Version.Minor)
                    {
                        case 0: return ("Windows Vista");
                        case 1: return ("Windows 7");
                    }
                    break;
            }
            // Any version not listed above, such as major 6 with minor 2 or above, or major 5 with
            // minor 3 or above, falls through to "Windows XP".
            return ("Windows XP");
        }

        private void toolStripMenuItem1_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Lets page script set TopMost through window.external, since the print handlers clear it.
        /// </summary>
        public void setTopMost(bool flag) {
            this.TopMost = flag;
        }
    }
}
