/*
 * Exercises the client's printing paths and checks their output. A receipt form's print button is
 * clicked inside `Pdf.Printed`, and the first returned entry is split into pages and searched for
 * text. `CardPrint.Print` runs on a separate thread with a snapshot of card controls, and the
 * result is checked for text positions, pixels and page size. Private spreadsheet workers are
 * invoked by reflection, and every message box is answered through `Ui.Answer`, whose texts
 * collect in `said`.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using Xunit;

namespace FalseToothWebBrowser.Tests
{
    public class PrintTests
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so each test starts with an empty list.
        /// </summary>
        private readonly List<string> said = new List<string>();

        [Fact]
        public void ReceiptsPrintOnePageARecord()
        {
            XmlDocument doc = new XmlDocument();
            // Two `r` records of two `f` fields each; each record should become one page, with
            // name and value joined by a full-width colon.
            doc.LoadXml("<receipts><r><f name=\"客户\" value=\"张三诊所\" /><f name=\"金额\" value=\"100.00\" /></r>"
                + "<r><f name=\"客户\" value=\"李四医院\" /><f name=\"金额\" value=\"250.50\" /></r></receipts>");
            ReceiptPrintForm form = new ReceiptPrintForm(doc);
            form.Show();
            string[] pdf = Pdf.Printed(() => Ui.Find<Button>(form, "printBut").PerformClick());
            string[] pages = Pdf.Pages(pdf[0]);

            Assert.Equal(2, pages.Length);
            Assert.Contains("客户：张三诊所", pages[0]);
            Assert.Contains("金额：100.00", pages[0]);
            // Guards against the second record spilling onto the first page.
            Assert.DoesNotContain("李四医院", pages[0]);
            Assert.Contains("客户：李四医院", pages[1]);
            Assert.Contains("金额：250.50", pages[1]);
            form.Close();
        }

        // A card panel's snapshot as BatchCardPrintForm hands it over: text boxes and the crosshair picture.
        private static Control[] Card()
        {
            // The left box spans x 50–250 with no border, the right box x 300–450 with a border
            // and right-aligned text, and the picture spans x 100–200, y 200–250.
            TextBox left = new TextBox { Text = "LEFT-A", Bounds = new Rectangle(50, 40, 200, 25), BorderStyle = BorderStyle.None };
            TextBox right = new TextBox { Text = "RIGHT-B", Bounds = new Rectangle(300, 100, 150, 25), TextAlign = HorizontalAlignment.Right, BorderStyle = BorderStyle.FixedSingle };
            PictureBox place = new PictureBox { Bounds = new Rectangle(100, 200, 100, 50), BackColor = Color.Black };
            return new Control[] { place, left, right };
        }

        private string Print(string printer, string paperName)
        {
            Form form = new Form();
            form.Show();
            string[] pdf;
            using (Ui.Answer(said))
            {
                // Message boxes are answered only while `Pdf.Printed` runs; the form is the fourth
                // argument to `Print`.
                pdf = Pdf.Printed(() => new Thread(() => new CardPrint().Print(Card(), printer, paperName, form)).Start());
            }
            form.Close();
            return pdf[0];
        }

        [Fact]
        public void ACardPrintsEachTextAtItsPlaceAndNotThePicture()
        {
            string pdf = Print("CardPDF", "tooth_card");
            float[] left = Pdf.Word(pdf, "LEFT-A"), right = Pdf.Word(pdf, "RIGHT-B");
            // Control coordinates are scaled by 0.72, hundredths of an inch to points. For
            // example, `LEFT-A` must start between 36 and 38.16 pt, and `RIGHT-B`'s right edge at
            // `right[2]` must fall near the box's edge at 300 + 150 = 450.
            Assert.InRange(left[0], 50 * 0.72, 53 * 0.72);
            Assert.InRange(left[1], 40 * 0.72, 65 * 0.72);
            Assert.InRange(right[2], 440 * 0.72, 452 * 0.72);
            Assert.InRange(right[1], 100 * 0.72, 125 * 0.72);

            byte[,] pixels = Pdf.Pixels(pdf);
            // Indexed [y, x]: (100, 375) lies on the right box's top edge, (40, 150) on the
            // borderless left box's top edge, and (225, 150) inside the black picture.
            Assert.True(pixels[100, 375] < 128, "the frame of a bordered text");
            Assert.True(pixels[40, 150] > 200, "no frame around a text without border");
            Assert.True(pixels[225, 150] > 200, "the picture is not printed");
            Assert.Empty(said);
        }

        [Fact]
        public void TheCardPaperIsUsedWhereThePrinterHasIt()
        {
            // Each paper name must yield exactly the listed page size string.
            Assert.Equal("595 x 841", Pdf.PageSize(Print("CardPDF", "tooth_card")));
            Assert.Equal("420 x 594", Pdf.PageSize(Print("CardPDF", "A5")));
        }

        // A spreadsheet job's worker as a page button starts it: the page's value, print type, server, printer.
        private static void Spreadsheet(Form form, string worker, string value, string url)
        {
            using (form)
            {
                // The private worker takes one argument, an array of value, print type, URL and
                // printer; `using` disposes the form, which is never shown.
                form.GetType().GetMethod(worker, BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(form, new object[] { new object[] { value, "3", url, "CardPDF" } });
            }
        }

        [Fact]
        public void ASpreadsheetThatCannotBeFetchedOrHasNoRecordIsReported()
        {
            Erp erp = new Erp();
            // Disposed before use, so its `Url` is passed to a disposed server.
            erp.Dispose();
            using (Ui.Answer(said))
            {
                Spreadsheet(new MainForm(), "labelPrint", "12", erp.Url);
                Spreadsheet(new SonForm(), "labelPrint", "12", erp.Url);
                Spreadsheet(new SonForm(), "workFormPrint", "", erp.Url);
                Spreadsheet(new SonForm(), "barFormPrint", "12", erp.Url);
            }
            // The order follows the calls: the two `labelPrint` calls give the fetch-error text,
            // and the other two give the choose-a-record text.
            Assert.Equal(new[] { "获取打印数据出错，请重试!", "获取打印数据出错，请重试!", "请先选择要打印的记录！", "请先选择要打印的记录！" }, said);
        }

        [Fact]
        public void AMissingPrinterIsReported()
        {
            Form form = new Form();
            form.Show();
            using (Ui.Answer(said))
            {
                new Thread(() => new CardPrint().Print(Card(), "NoSuchPrinter", "tooth_card", form)).Start();
                // Pumps messages so the answering timer can fire until one box is recorded.
                Ui.WaitFor(() => said.Count == 1);
            }
            Assert.StartsWith("打印出错：", said[0]);
            form.Close();
        }
    }
}
