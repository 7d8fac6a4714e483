using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using FalseToothWebBrowser.Properties;
using Xunit;

namespace FalseToothWebBrowser.Tests
{
    public class BatchCardPrintFormTests
    {
        // Three cards over the stand-in's layouts A (id 1) and B (id 2).
        private static readonly XmlDocument ThreeCards = Erp.Cards(
            new[] { "c1", "1", "12", "G001" }, new[] { "c2", "2", "13", "G002" }, new[] { "c3", "1", "15", "G003" });

        /// <summary>
        /// xUnit builds a new instance of this class for each test, so this list starts empty in
        /// every test.
        /// </summary>
        private readonly List<string> said = new List<string>();

        /// <summary>
        /// The form is shown inside Ui.Answer so that a message box raised while it loads, such as
        /// the configuration error checked below, is recorded in said.
        /// </summary>
        private BatchCardPrintForm Open(XmlDocument cards)
        {
            BatchCardPrintForm form = new BatchCardPrintForm(cards);
            using (Ui.Answer(said))
            {
                form.Show();
            }
            return form;
        }

        private static ListBox Cards(Form form)
        {
            return Ui.Find<ListBox>(form, "cardsBox");
        }

        private static ToolStripComboBox Layouts(Form form)
        {
            // The layout selector is found as the single combo box on the single ToolStrip. Single
            // throws if either becomes more than one, so adding another would break every test
            // that uses this.
            return form.Controls.OfType<ToolStrip>().Single().Items.OfType<ToolStripComboBox>().Single();
        }

        private static TextBox Text(Form form, string name)
        {
            // Searches the card drawn in contentPanel by control name. It returns null when the
            // current layout has no field of that name, and the tests rely on that to check that a
            // field is absent.
            return ((BatchCardPrintForm)form).contentPanel.Controls.OfType<TextBox>().SingleOrDefault(t => t.Name == name);
        }

        private static string[] Listed(Form form)
        {
            // The list entries' Name values, which the tests expect to be the cards' glideNo
            // values.
            return Cards(form).Items.Cast<ListItem>().Select(i => i.Name).ToArray();
        }

        private static bool[] Paging(Form form)
        {
            // Returns the Enabled state of the previous and next buttons, in that order.
            return new[] { Ui.Tool(form, "上一张").Enabled, Ui.Tool(form, "下一张").Enabled };
        }

        [Fact]
        public void CardsAreCountedPagedAndTheShownOneIsPrinted()
        {
            using (Erp erp = new Erp())
            {
                BatchCardPrintForm form = Open(ThreeCards);
                // There are 3 cards in all: A has c1 and c3, and B has c2. The label keeps a
                // trailing run of spaces after each count.
                Assert.Equal("全部：3张   A：2张   B：1张   ", Ui.Find<Label>(form, "pagesCountLabel").Text);
                Assert.Equal(new[] { "G001", "G002", "G003" }, Listed(form));
                Assert.Equal("G001", Text(form, "glideNo").Text);

                Ui.Tool(form, "下一张").PerformClick();
                Assert.Equal("G002", Text(form, "glideNo").Text);
                Assert.NotNull(Text(form, "teeth"));
                // Only the card shown is printed, so exactly one PDF is expected, and the server
                // is told that card's bill 13.
                string[] pdf = Pdf.Printed(() => Ui.Tool(form, "打印当前页").PerformClick());

                Assert.Equal(new[] { "13-" }, erp.Server.NotifiedBillIds);
                Assert.Contains("G002", Pdf.Pages(pdf[0])[0]);
                Assert.Contains("suffererName-c2", Pdf.Pages(pdf[0])[0]);
                Ui.Tool(form, "上一张").PerformClick();
                Assert.Equal("G001", Text(form, "glideNo").Text);
                // No message box appeared at any point, neither on opening, paging nor printing.
                Assert.Empty(said);
                form.Close();
            }
        }

        [Fact]
        public void PagingButtonsFollowTheCardShown()
        {
            using (new Erp())
            {
                BatchCardPrintForm form = Open(ThreeCards);
                // On the first of three cards, only the next button is enabled.
                Assert.Equal(new[] { false, true }, Paging(form));
                // Selecting in the list directly also updates the buttons: on the last card only
                // the previous button is enabled.
                Cards(form).SelectedIndex = 2;
                Assert.Equal(new[] { true, false }, Paging(form));
                Ui.Tool(form, "上一张").PerformClick();
                // The previous button moves the list selection, here from index 2 to 1, and with a
                // card on each side both buttons are enabled.
                Assert.Equal(new[] { true, true }, Paging(form));
                Assert.Equal(1, Cards(form).SelectedIndex);
                form.Close();

                // A single card of layout B. Both paging buttons are off, and 打印全部 is off as well.
                form = Open(Erp.Cards(new[] { "c1", "2", "12", "G001" }));
                Assert.Equal(new[] { false, false }, Paging(form));
                Assert.False(Ui.Tool(form, "打印全部").Enabled);
                form.Close();
            }
        }

        [Fact]
        public void ALayoutListsOnlyItsCardsAndOnlyItPrintsAsABatch()
        {
            using (new Erp())
            {
                BatchCardPrintForm form = Open(ThreeCards);
                // Index 0 of the selector is 全部. While it is selected there is no single layout to
                // batch, so 打印当前模板 stays disabled.
                Assert.False(Ui.Tool(form, "打印当前模板").Enabled);
                Layouts(form).SelectedIndex = 1;
                // Index 1 is A, so the list narrows to c1 and c3.
                Assert.Equal(new[] { "G001", "G003" }, Listed(form));
                Assert.True(Ui.Tool(form, "打印当前模板").Enabled);
                Layouts(form).SelectedIndex = 2;
                Assert.Equal(new[] { "G002" }, Listed(form));
                // B holds only one card, so neither paging button is enabled.
                Assert.Equal(new[] { false, false }, Paging(form));
                form.Close();
            }
        }

        [Fact]
        public void ChangingTheLayoutRedrawsTheCardAndKeepsTheLayout()
        {
            using (new Erp())
            {
                BatchCardPrintForm form = Open(ThreeCards);
                Assert.NotNull(Text(form, "title"));
                // This moves the shown card c1 to the layout at index 1 of the change box. The
                // listing under B below shows that this layout is B. The card is redrawn at once:
                // the title field is gone and the teeth field shows c1's lt value.
                Ui.Find<ComboBox>(form, "changeTemplateBox").SelectedIndex = 1;
                Assert.Null(Text(form, "title"));
                Assert.Equal("lt-c1", Text(form, "teeth").Text);

                Layouts(form).SelectedIndex = 2;
                // c1 now counts under B, next to c2.
                Assert.Equal(new[] { "G001", "G002" }, Listed(form));
                Assert.Equal("G001", Text(form, "glideNo").Text);
                // The card shown is still c1, drawn with B's fields, so the change of layout
                // persisted.
                Assert.Null(Text(form, "title"));
                form.Close();
            }
        }

        [Fact]
        public void TheLayoutsTextsReachTheCard()
        {
            using (new Erp())
            {
                BatchCardPrintForm form = Open(ThreeCards);
                TextBox title = Text(form, "title"), glideNo = Text(form, "glideNo"), product = Text(form, "product");
                // The values expected from layout A's field definitions on the first card: text,
                // font, alignment, position, width and border.
                Assert.Equal("义齿质保卡", title.Text);
                Assert.Equal(FontStyle.Bold, title.Font.Style);
                Assert.Equal(16F, title.Font.Size);
                Assert.Equal(HorizontalAlignment.Center, title.TextAlign);
                Assert.Equal("companyName-c1", Text(form, "company").Text);
                Assert.Equal(new Point(30, 80), glideNo.Location);
                Assert.Equal(200, glideNo.Width);
                Assert.Equal(BorderStyle.FixedSingle, glideNo.BorderStyle);
                Assert.Equal(BorderStyle.None, product.BorderStyle);
                Assert.Equal(FontStyle.Italic, product.Font.Style);
                Assert.Equal(HorizontalAlignment.Right, Text(form, "timeLimit").TextAlign);
                // Layout A has no color field, and its picture placeholder is present but hidden.
                Assert.Null(Text(form, "color"));
                Assert.False(form.contentPanel.Controls["placePicture"].Visible);

                // The second card, c2, is on layout B, and B sets its own fonts and alignment for
                // the same field names, and shows the picture at its own bounds.
                Ui.Tool(form, "下一张").PerformClick();
                Assert.Equal(FontStyle.Bold | FontStyle.Italic, Text(form, "note").Font.Style);
                Assert.Equal(HorizontalAlignment.Center, Text(form, "product").TextAlign);
                Assert.Equal(new Rectangle(380, 200, 100, 50), form.contentPanel.Controls["placePicture"].Bounds);
                Assert.True(form.contentPanel.Controls["placePicture"].Visible);
                form.Close();
            }
        }

        /// <summary>
        /// The first card names a layout, 9, that the server does not offer. The second names
        /// layout 1 but carries only billId and glideNo, so the layout's other fields have no
        /// values.
        /// </summary>
        [Theory]
        [InlineData("<cards><card cardId=\"c1\" templateId=\"9\"><f name=\"billId\" value=\"12\" /><f name=\"glideNo\" value=\"G001\" /></card></cards>")]
        [InlineData("<cards><card cardId=\"c1\" templateId=\"1\"><f name=\"billId\" value=\"12\" /><f name=\"glideNo\" value=\"G001\" /></card></cards>")]
        public void AMissingLayoutOrFieldIsAConfigurationError(string cards)
        {
            using (new Erp())
            {
                XmlDocument doc = new XmlDocument();
                doc.LoadXml(cards);
                // The form is closed as soon as it has loaded, because only the messages raised
                // while loading matter here.
                Open(doc).Close();
                // Distinct is used because the same error may be raised more than once; the test
                // only checks that it is the only text that appeared.
                Assert.Equal(new[] { "读取配置出错！" }, said.Distinct());
            }
        }

        [Fact]
        public void NothingPrintsWithoutACardPrinter()
        {
            // An empty string saves an empty card printer setting.
            using (Erp erp = new Erp(""))
            {
                BatchCardPrintForm form = Open(ThreeCards);
                // Layout A is selected so that 打印当前模板 is enabled and all three print buttons can
                // be clicked.
                Layouts(form).SelectedIndex = 1;
                using (Ui.Answer(said))
                {
                    foreach (string tool in new[] { "打印当前页", "打印当前模板", "打印全部" })
                    {
                        Ui.Tool(form, tool).PerformClick();
                    }
                    // The messages can arrive after the clicks return, so the test waits until all
                    // three have been recorded.
                    Ui.WaitFor(() => said.Count == 3);
                }
                Assert.Equal(new[] { "请先设置打印机！", "请先设置打印机！", "请先设置打印机！" }, said);
                // Since nothing printed, no bill reaches the server.
                Assert.Empty(erp.Server.NotifiedBillIds);
                form.Close();
            }
        }

        [Fact]
        public void ALayoutsBatchPrintsItsCardsAndReportsTheirBills()
        {
            using (Erp erp = new Erp())
            {
                BatchCardPrintForm form = Open(ThreeCards);
                Layouts(form).SelectedIndex = 1;
                string[] pdfs;
                using (Ui.Answer(said))
                {
                    // Two PDFs are awaited, one for each card of A. Pdf.Printed returns them
                    // oldest first, so they come in list order: G001, then G003.
                    pdfs = Pdf.Printed(() => Ui.Tool(form, "打印当前模板").PerformClick(), 2);
                    Ui.WaitFor(() => said.Count == 2);
                }
                // The first message asks the user to load 2 A cards; Ui.Answer answers it, and
                // only then does printing start. The second message confirms the whole batch.
                Assert.Equal("往打印机放入 2 张 A 卡片\n\n完毕后按 '确定' 开始打印...\n", said[0]);
                Assert.Equal("已经批量提交到打印机，操作已完成！", said[1]);
                // A whole batch is reported as one string holding both bills.
                Assert.Equal(new[] { "12-15-" }, erp.Server.NotifiedBillIds);
                Assert.Contains("G001", Pdf.Pages(pdfs[0])[0]);
                Assert.Contains("G003", Pdf.Pages(pdfs[1])[0]);
                form.Close();
            }
        }

        [Fact]
        public void PrintingAllGoesLayoutByLayout()
        {
            using (Erp erp = new Erp())
            {
                BatchCardPrintForm form = Open(ThreeCards);
                string[] pdfs;
                using (Ui.Answer(said))
                {
                    // Layout A prints first (2 cards), then B (1 card), so three PDFs are made and
                    // each layout gets its own prompt before the closing total.
                    pdfs = Pdf.Printed(() => Ui.Tool(form, "打印全部").PerformClick(), 3);
                    Ui.WaitFor(() => said.Count == 3);
                }
                Assert.StartsWith("往打印机放入 2 张 A 卡片", said[0]);
                Assert.StartsWith("往打印机放入 1 张 B 卡片", said[1]);
                Assert.Equal("全部操作已完成，一共打印 3 张卡片！", said[2]);
                // One notification for each layout's batch, in print order.
                Assert.Equal(new[] { "12-15-", "13-" }, erp.Server.NotifiedBillIds);
                Assert.Contains("G002", Pdf.Pages(pdfs[2])[0]);
                // The button is enabled again once all printing has finished.
                Assert.True(Ui.Tool(form, "打印全部").Enabled);
                form.Close();
            }
        }

        [Fact]
        public void PrintingAllStartsAtTheFirstCardOfTheLayoutShown()
        {
            using (new Erp())
            {
                BatchCardPrintForm form = Open(ThreeCards);
                Layouts(form).SelectedIndex = 1;
                // With A selected and its second card (G003) shown, printing all still starts from
                // G001.
                Ui.Tool(form, "下一张").PerformClick();
                string[] pdfs;
                using (Ui.Answer(said))
                {
                    pdfs = Pdf.Printed(() => Ui.Tool(form, "打印全部").PerformClick(), 3);
                    Ui.WaitFor(() => said.Count == 3);
                }
                // Each PDF is mapped to the one glideNo its first page contains. Single throws if
                // a page holds none of them or more than one, so the expected order is A's two
                // cards followed by B's card.
                Assert.Equal(new[] { "G001", "G003", "G002" }, pdfs.Select(p => new[] { "G001", "G002", "G003" }.Single(Pdf.Pages(p)[0].Contains)));
                form.Close();
            }
        }

        [Fact]
        public void PrintingAllFollowsTheLayoutsCardsWereChangedTo()
        {
            using (new Erp())
            {
                // Two cards, both on layout A.
                BatchCardPrintForm form = Open(Erp.Cards(new[] { "c1", "1", "12", "G001" }, new[] { "c3", "1", "15", "G003" }));
                ComboBox change = Ui.Find<ComboBox>(form, "changeTemplateBox");
                Layouts(form).SelectedIndex = 1;
                change.SelectedIndex = 1;
                Cards(form).SelectedIndex = 1;
                // Both cards are changed to B through the change box. A is left with no cards and
                // drops out of the selector, and the selector falls back to 全部.
                change.SelectedIndex = 1;
                Assert.Equal(new[] { "全部", "B" }, Layouts(form).Items.Cast<ListItem>().Select(i => i.Name));
                Assert.Equal(0, Layouts(form).SelectedIndex);
                string[] pdfs;
                using (Ui.Answer(said))
                {
                    pdfs = Pdf.Printed(() => Ui.Tool(form, "打印全部").PerformClick(), 2);
                    Ui.WaitFor(() => said.Count == 2);
                }
                Assert.StartsWith("往打印机放入 2 张 B 卡片", said[0]);
                Assert.Equal("全部操作已完成，一共打印 2 张卡片！", said[1]);
                // Layout B draws the teeth field from lt, so each PDF carries its card's lt value.
                Assert.Contains("lt-c1", Pdf.Pages(pdfs[0])[0]);
                Assert.Contains("lt-c3", Pdf.Pages(pdfs[1])[0]);
                form.Close();
            }
        }

        [Fact]
        public void TheShownCardPrintsWhenTheServerIsGone()
        {
            // The Erp is not in a using block because it is disposed partway through: the server
            // is stopped after the form has loaded.
            Erp erp = new Erp();
            BatchCardPrintForm form = Open(ThreeCards);
            erp.Dispose();
            // The shown card still prints. No message box appears, even though the server can no
            // longer be told the bill.
            string[] pdf = Pdf.Printed(() => Ui.Tool(form, "打印当前页").PerformClick());
            Assert.Contains("G001", Pdf.Pages(pdf[0])[0]);
            Assert.Empty(said);
            form.Close();
        }
    }
}
