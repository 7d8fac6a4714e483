/*
 * Builds one text receipt for each child of the XML root, shows them all in a read-only box
 * separated by dashed lines, and prints them on the default printer. Each child element of a
 * record adds a "name：value" line taken from its attributes. Printing uses one PrintDocument.
 * BeginPrint resets printIndex, and each PrintPage call draws receipts[printIndex] and asks for
 * another page while any receipts remain.
 */
using System;
using System.Collections;
using System.Drawing.Printing;
using System.Windows.Forms;
using System.Xml;

namespace FalseToothWebBrowser
{
    /// <summary>
    /// 收据打印：根节点下每条记录一张收据，记录的子节点为 name、value
    /// </summary>
    public class ReceiptPrintForm : Form
    {
        /// <summary>
        /// Receipt strings in XML order, shared by the text box and the page handler.
        /// </summary>
        ArrayList receipts = new ArrayList();
        int printIndex = 0;//正在打印的收据

        internal PrintDocument printDocument;
        private TextBox receiptBox;
        private Button printBut;
        private Button closeBut;

        public ReceiptPrintForm(XmlDocument xmldoc)
        {
            InitializeComponent();
            // Every child is cast to XmlElement, so a text or comment node under the root throws
            // here, as does a missing name or value attribute.
            foreach (XmlElement e in xmldoc.DocumentElement.ChildNodes)
            {
                string receipt = "";
                foreach (XmlElement element in e.ChildNodes)
                {
                    receipt += element.Attributes["name"].Value + "：" + element.Attributes["value"].Value + "\r\n";
                }
                receipts.Add(receipt);
            }
            // Receipts "A：1\r\n" and "B：2\r\n" give "A：1\r\n\r\n----…\r\n\r\nB：2\r\n", so each
            // receipt keeps its own trailing line break before the separator.
            receiptBox.Text = string.Join("\r\n--------------------------------\r\n\r\n", (string[])receipts.ToArray(typeof(string)));
        }

        //在默认打印机上打印，每条记录一页
        private void printBut_Click(object sender, EventArgs e)
        {
            try
            {
                printDocument.Print();
            }
            catch (Exception ex)
            {
                MessageBox.Show("打印出错：" + ex.Message, "提醒");
            }
        }

        private void printDocument_BeginPrint(object sender, PrintEventArgs e)
        {
            // Resetting here makes each print start from the first receipt; without it a second
            // print would index past the end of the list.
            printIndex = 0;
        }

        private void printDocument_PrintPage(object sender, PrintPageEventArgs e)
        {
            // PrintPage is raised at least once per print, so with no records receipts is empty
            // and this index throws, which printBut_Click reports.
            e.Graphics.DrawString((string)receipts[printIndex], receiptBox.Font, System.Drawing.Brushes.Black, CardPrint.InPoints(e.Graphics, e.MarginBounds));
            printIndex++;
            // With three receipts, pages draw indexes 0, 1 and 2; after the third, printIndex is 3
            // and HasMorePages turns false.
            e.HasMorePages = printIndex < receipts.Count;
        }

        private void closeBut_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void InitializeComponent()
        {
            this.printDocument = new System.Drawing.Printing.PrintDocument();
            this.receiptBox = new System.Windows.Forms.TextBox();
            this.printBut = new System.Windows.Forms.Button();
            this.closeBut = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // printDocument
            // 
            this.printDocument.DocumentName = "收据";
            this.printDocument.BeginPrint += new System.Drawing.Printing.PrintEventHandler(this.printDocument_BeginPrint);
            this.printDocument.PrintPage += new System.Drawing.Printing.PrintPageEventHandler(this.printDocument_PrintPage);
            // 
            // receiptBox
            // 
            this.receiptBox.Font = new System.Drawing.Font("宋体", 11F);
            this.receiptBox.Location = new System.Drawing.Point(12, 12);
            this.receiptBox.Multiline = true;
            this.receiptBox.Name = "receiptBox";
            this.receiptBox.ReadOnly = true;
            this.receiptBox.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.receiptBox.Size = new System.Drawing.Size(460, 400);
            // 
            // printBut
            // 
            this.printBut.Location = new System.Drawing.Point(306, 425);
            this.printBut.Name = "printBut";
            this.printBut.Size = new System.Drawing.Size(75, 23);
            this.printBut.Text = "打印";
            this.printBut.Click += new System.EventHandler(this.printBut_Click);
            // 
            // closeBut
            // 
            this.closeBut.Location = new System.Drawing.Point(397, 425);
            this.closeBut.Name = "closeBut";
            this.closeBut.Size = new System.Drawing.Size(75, 23);
            this.closeBut.Text = "关闭";
            this.closeBut.Click += new System.EventHandler(this.closeBut_Click);
            // 
            // ReceiptPrintForm
            // 
            this.ClientSize = new System.Drawing.Size(484, 460);
            this.Controls.Add(this.receiptBox);
            this.Controls.Add(this.printBut);
            this.Controls.Add(this.closeBut);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.Name = "ReceiptPrintForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "收据打印";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
