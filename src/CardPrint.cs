/*
 * Prints the text boxes of a card panel onto one page, each at the position it has on screen.
 * PrintHelper copies the panel's controls into an array. It then either gives a document from
 * CardPrint.CreateDocument to a preview dialog or calls CardPrint.Print to send that document
 * straight to the printer. InPoints turns control bounds into points and also serves
 * ReceiptPrintForm. Errors during direct printing are shown as a message over the given form.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;

namespace FalseToothWebBrowser
{
    /// <summary>
    /// 质保卡打印：把卡片面板上的文本框按位置打印到一页上
    /// </summary>
    public class CardPrint
    {
        //在打印线程上执行，出错时在窗体的线程上提示用户
        public void Print(Array controls, string printer, string paperName, Form form)
        {
            try
            {
                CreateDocument(controls, printer, paperName).Print();
            }
            catch (Exception ex)
            {
                // BeginInvoke only queues the message box and returns, so this method ends without
                // waiting for the user; ex is captured by the anonymous method.
                form.BeginInvoke(new MethodInvoker(delegate
                {
                    MessageBox.Show(form, "打印出错：" + ex.Message, "提醒");
                }));
            }
        }

        //打印文档：打印机有名为 paperName 的纸张时用它，否则用打印机默认的纸张
        internal static PrintDocument CreateDocument(Array controls, string printer, string paperName)
        {
            PrintDocument pd = new PrintDocument();
            pd.DocumentName = "质保卡";
            pd.PrinterSettings.PrinterName = printer;
            // The first paper whose name matches exactly wins; with no match the loop changes
            // nothing.
            foreach (PaperSize paperSize in pd.PrinterSettings.PaperSizes)
            {
                if (paperSize.PaperName == paperName)
                {
                    pd.DefaultPageSettings.PaperSize = paperSize;
                    break;
                }
            }
            // The handler draws every box in one call and never sets HasMorePages, so each print
            // yields a single page.
            pd.PrintPage += delegate(object sender, PrintPageEventArgs e)
            {
                // The controls are read when the page is drawn, not when the document is built, so
                // text changed before printing is what gets printed.
                foreach (Control control in controls)
                {
                    TextBox txtb = control as TextBox;
                    if (txtb == null)
                    {
                        continue; //定位十字线不打印
                    }
                    RectangleF rect = InPoints(e.Graphics, txtb.Bounds);
                    // Left alignment is StringFormat's default, so only Center and Right need
                    // mapping.
                    StringFormat format = new StringFormat();
                    if (txtb.TextAlign == HorizontalAlignment.Center)
                    {
                        format.Alignment = StringAlignment.Center;
                    }
                    else if (txtb.TextAlign == HorizontalAlignment.Right)
                    {
                        format.Alignment = StringAlignment.Far;
                    }
                    e.Graphics.DrawString(txtb.Text, txtb.Font, Brushes.Black, rect, format);
                    if (txtb.BorderStyle == BorderStyle.FixedSingle)
                    {
                        // A single-border box gets an outline on the same rectangle its text was
                        // drawn in.
                        e.Graphics.DrawRectangle(Pens.Black, rect.X, rect.Y, rect.Width, rect.Height);
                    }
                }
            };
            return pd;
        }

        //改用磅为单位画，位置和大小按 1/100 英寸折算（Mono 在默认单位下会把文字画到别处）
        internal static RectangleF InPoints(Graphics g, Rectangle rect)
        {
            // This changes the page unit of g itself, so all later drawing on the same Graphics is
            // also in points. Bounds are taken as hundredths of an inch: X = 100 gives 100 × 0.72
            // = 72 points, one inch.
            g.PageUnit = GraphicsUnit.Point;
            return new RectangleF(rect.X * 0.72f, rect.Y * 0.72f, rect.Width * 0.72f, rect.Height * 0.72f);
        }
    }

    /// <summary>
    /// 打印卡片面板的内容，可先显示打印预览
    /// </summary>
    public class PrintHelper
    {
        /// <summary>
        /// When true, PrintPanelContent shows a preview instead of printing; it is false until set.
        /// </summary>
        public bool IsShowPrintPreview { get; set; }

        public void PrintPanelContent(Panel panel, string printer, string paperName, Form form)
        {
            // The array holds the same control objects as the panel; only the list is copied.
            Control[] controls = new Control[panel.Controls.Count];
            panel.Controls.CopyTo(controls, 0);
            if (IsShowPrintPreview)
            {
                PrintPreviewDialog dialog = new PrintPreviewDialog();
                dialog.Document = CardPrint.CreateDocument(controls, printer, paperName);
                // ShowDialog blocks until the preview closes; the preview renders the page through
                // the same PrintPage handler.
                dialog.ShowDialog(form);
            }
            else
            {
                new CardPrint().Print(controls, printer, paperName, form);
            }
        }
    }
}
