/*
 * Shows a batch of warranty cards one at a time, each laid out from an XML template, and sends
 * them to the card printer one card per timer tick. The constructor turns the passed card XML into
 * one Hashtable per card in cardList. Load reads the template file into xmldoc and fills both
 * template lists. Choosing a layout in templateBox fills cardsBox, and each card selection calls
 * paintCard, which rebuilds contentPanel's text boxes. Printing hands a copy of the panel's
 * controls to a worker thread, then a timer moves currPage on so the next tick prints the next
 * card; currPage, cardList and the three list selections are the state every handler shares.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Printing;
using System.Threading;
using System.Xml;
using System.Collections;
using Microsoft.Win32;
using Timer = System.Windows.Forms.Timer;

using FalseToothWebBrowser.Properties;

namespace FalseToothWebBrowser
{
    public class BatchCardPrintForm : Form
    {
        /// <summary>
        /// Index-aligned with dataSource: the display name at index i names the card field key at
        /// the same index, e.g. index 2 pairs 订单编号 with glideNo; both arrays hold 17 entries, and
        /// index 0 pairs 无 with an empty key.
        /// </summary>
        string[] dataSourceName = new string[] { "无", "公司名称", "订单编号", "患者姓名", "患者性别", "医院名称", "医生姓名", "出厂日期", "产品名称", "质保期", "颜色", "第二颜色", "材料", "左上牙位", "左下牙位", "右上牙位", "右下牙位" };
        string[] dataSource = new string[] { "", "companyName", "glideNo", "suffererName", "sex", "clientName", "doctorName", "outDate", "productName", "timeLimit", "color", "otherColor", "material", "lt", "lb", "rt", "rb" };
        string xmlFileName;//模板所在的XML文件
        ///**卡片的毫米数宽度 
        private float cardWidth;
        ///**卡片的毫米数高度 
        private float cardHeight;
        /// <summary>
        /// Passed as the paper name to every print call, to CardPrint.Print and to PrintHelper
        /// alike.
        /// </summary>
        string cardCustomPaper = "tooth_card";//卡片专用纸，默认
        /// <summary>
        /// One Hashtable per card, built by the constructor: each field's name and value from the
        /// XML, plus cardId and cardTemplateId. changeTemplateBox_SelectedIndexChanged rewrites
        /// cardTemplateId in place, and every lookup by card id scans this list in order.
        /// </summary>
        ArrayList cardList = new ArrayList();
        /// <summary>
        /// Kept equal to cardsBox.SelectedIndex by the selection handler; the print timers advance
        /// it one card per tick.
        /// </summary>
        int currPage = 0;//标记当前页，这个为数组的索引,别和pagesCount搞混了
        /// <summary>
        /// Read once from Settings.cardPrinter in the constructor; createPaper refuses to print
        /// while it is null or empty.
        /// </summary>
        string printer = "";//当前所用打印机

        private PrintDocument printDocument1;

        private PictureBox placePicture;

        /// <summary>
        /// Holds the template file loaded in BatchCardPrintForm_Load; this field, not the
        /// constructor parameter of the same name, is what paintCard searches for templates.
        /// </summary>
        XmlDocument xmldoc = new XmlDocument();
        private Timer placeTimer;
        private System.ComponentModel.IContainer components = null;
        public Panel contentPanel;
        private ToolStrip toolStrip1;
        private ToolStripSeparator toolStripSeparator;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripButton 帮助LToolStripButton;
        private ToolStripLabel toolStripLabel1;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripSeparator toolStripSeparator3;
        private ToolStripComboBox templateBox;
        private ToolStripLabel toolStripLabel3;
        private ToolStripSeparator toolStripSeparator4;
        private ToolStripSeparator toolStripSeparator5;
        /// <summary>
        /// toolStripLabel2 and toolStripLabel4 are the previous and next buttons, and
        /// toolStripLabel5 is print all; setEnable and the print handlers switch them on and off.
        /// </summary>
        private ToolStripButton toolStripLabel2;
        private ToolStripButton toolStripLabel4;
        private ToolStripButton 打印PToolStripButton;
        private ToolStripButton toolStripLabel5;
        private Label pagesCountLabel;
        /// <summary>
        /// Index into templateBox of the layout being printed during print all; it starts at 1
        /// because index 0 is the all-cards entry.
        /// </summary>
        int allPrintIndex = 1;
        private Timer printTimer;
        private Timer laterTimer;
        private ListBox cardsBox;
        private ComboBox changeTemplateBox;
        private Label label2;
        private ToolStripButton toolStripButton1;
        private ToolStripSeparator toolStripSeparator6;
        private Timer templatePrintTimer;
        /// <summary>
        /// Each child element of the root is one card with cardId and templateId attributes, and
        /// each of its own child elements adds one name/value pair. The root's children are cast to
        /// XmlElement, so any other node type there throws. A repeated name within one card throws
        /// from Hashtable.Add, and so would a field named cardId or cardTemplateId, since those
        /// keys are added after the fields.
        /// </summary>
        public BatchCardPrintForm(XmlDocument xmldoc)
        {
            InitializeComponent();
            Settings connUrl = new Settings();
            // The template file path is built from the same base URL that notificationCardPrinted
            // uses.
            this.xmlFileName = connUrl.connUrl + "/clientXml/cardConfig.xml";
            this.printer = connUrl.cardPrinter;
            XmlElement root = xmldoc.DocumentElement;
            foreach (XmlElement e in root.ChildNodes)
            {
                string cardId = e.Attributes["cardId"].Value;
                string templateId = e.Attributes["templateId"].Value;
                Hashtable ht = new Hashtable();
                foreach (XmlElement element in e.ChildNodes)
                {
                    ht.Add(element.Attributes["name"].Value, element.Attributes["value"].Value);
                }
                ht.Add("cardId", cardId);
                ht.Add("cardTemplateId", templateId);
                cardList.Add(ht);
            }
        }

        private void BatchCardPrintForm_Load(object sender, EventArgs e)
        {
            try
            {
                // Any error in this block, such as a card whose template id matches no template
                // node, ends in the one message below and skips the rest, leaving the lists as far
                // as they were filled.
                xmldoc.Load(this.xmlFileName);
                XmlElement root = xmldoc.DocumentElement;
                XmlNodeList nodes = root.GetElementsByTagName("template");
                 templateBox.Items.Add(new ListItem("0", "全部"));
                SortedList sl = new SortedList();
                foreach (XmlNode node in nodes)
                {
                    // changeTemplateBox lists every template, while templateBox and sl get only
                    // those that at least one card uses; the break keeps a template from being
                    // added once per card.
                    changeTemplateBox.Items.Add(new ListItem(node.Attributes["id"].Value, node.Attributes["name"].Value));
                    foreach (Hashtable ht in cardList)
                    {
                        if (ht["cardTemplateId"].Equals(node.Attributes["id"].Value))
                        {
                            // Each sl entry is a pair of template name and card count; a repeated
                            // template id throws here.
                            sl.Add(node.Attributes["id"].Value, new object[] { node.Attributes["name"].Value, 0 });
                            templateBox.Items.Add(new ListItem(node.Attributes["id"].Value, node.Attributes["name"].Value));
                            break;
                        }
                    }
                }
                foreach (Hashtable ht in cardList)
                {
                    // Second pass counts the cards per template: cards with templates A, A and B
                    // leave sl holding A with count 2 and B with count 1.
                    var key = ht["cardTemplateId"].ToString();
                    ((object[])sl[key])[1] = (int)((object[])sl[key])[1] + 1;                
                }
                // The summary reads 全部：3张 followed by each used template's name and count, in
                // templateBox order.
                var temp = "全部：" + cardList.Count + "张   ";
                foreach (ListItem li in templateBox.Items)
                {
                    if (li.ID.Equals("0"))
                        continue;
                    var obj = ((object[])sl[li.ID]);
                    temp += obj[0] + "：" + obj[1] + "张   ";
                }
                pagesCountLabel.Text = temp;
                if (templateBox.Items.Count > 0)
                {
                    // Setting the index raises templateBox_SelectedIndexChanged, which fills
                    // cardsBox with every card and paints the first.
                    templateBox.SelectedIndex = 0;
                }
            }catch
            {
                MessageBox.Show("读取配置出错！");
                return;
            }
            // With a single card there is nothing to page through, so previous, next and print all
            // are turned off.
            if (cardList.Count==1)
            {
                toolStripLabel2.Enabled = false;
                toolStripLabel4.Enabled = false;
                toolStripLabel5.Enabled = false;
            }
        }
        /**
         * 显示辅助线（在定位图片上画一个十字线）
         */
        private void showPlace()
        {
            // Refresh first repaints the box, wiping the earlier lines; lines drawn with
            // CreateGraphics last only until the next repaint, which is why placeTimer calls this
            // every 200 ms.
            int width = placePicture.Width;
            int height = placePicture.Height;
            placePicture.Refresh();
            using (Graphics g = placePicture.CreateGraphics())
            using (Pen pen = new Pen(Color.Black))
            {
                // One line across the vertical middle and one down the horizontal middle: a 100×30
                // box gets lines at y=15 and x=50.
                g.DrawLine(pen, new Point(0, height / 2), new Point(width, height / 2));
                g.DrawLine(pen, new Point(width / 2, 0), new Point(width / 2, height));
            }
        }
        private void placeTimer_Tick(object sender, EventArgs e)
        {
            showPlace();
        }
        private void button1_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Prints every card listed in cardsBox, which holds a single layout because this button is
        /// off while the all-cards entry is selected. After OK, selecting index 0 repaints the
        /// first card, and templatePrintTimer prints one card per second from there.
        /// </summary>
        private void 打印PToolStripButton_Click(object sender, EventArgs e)
        {
            this.pagesCountLabel.Focus();
            if (!createPaper())
            {
                return;
            }
            var msg = "往打印机放入 " + this.cardsBox.Items.Count + " 张 " +
                ((ListItem)templateBox.SelectedItem).Name + " 卡片\n\n完毕后按 '确定' 开始打印...\n";
            if (MessageBox.Show(msg, "提醒 ", MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation) == DialogResult.OK)
            {
                currPage = 0;
                this.cardsBox.SelectedIndex = currPage;
                this.Text = "质保卡打印        正在打印中，请稍等......." ;
                this.打印PToolStripButton.Enabled = false;
                templatePrintTimer.Enabled = true;
                // Bill ids are collected in cardsBox order by matching each listed card id in
                // cardList; a card without a billId key leaves a null entry. They are sent at
                // once, before the timer's first tick prints anything.
                var billIds = new string[this.cardsBox.Items.Count];
                for (int i = 0; i < this.cardsBox.Items.Count; i++)
                {
                    foreach (Hashtable ht in cardList)
                    {
                        if (ht["cardId"].Equals(((ListItem)this.cardsBox.Items[i]).ID))
                        {
                            billIds[i] = (string)ht["billId"];
                            break;
                        }
                    }
                }
                this.notificationCardPrinted(billIds);
            }
        }

        private void notificationCardPrinted(string[] billIds)
        {
            // Every id is followed by a dash, so ids A and B give A-B-, and a null id adds only a
            // dash.
            string ids = "";
            for (int i = 0; i < billIds.Length; i++)
            {
                ids += billIds[i] + "-";
            }
            var config = new Settings();
            var url = config.connUrl;
            // A slash is added only when connUrl lacks a trailing one, so both forms of the base
            // give a single slash before erpIndexAction.do.
            if (url.EndsWith("/"))
            {
                url = url + "erpIndexAction.do?act=notiCardPrinted&billIds=" + ids;
            }
            else {
                url = url + "/erpIndexAction.do?act=notiCardPrinted&billIds=" + ids;
            }
            new HTTP().getHttp(url);
        }

        /** 
         * 打印所有质保卡
         */
        private void toolStripLabel5_Click(object sender, EventArgs e)
        {
            // Walks templateBox from index 1, one layout at a time. Selecting index 1 fills
            // cardsBox with that layout's cards before the prompt counts them; on OK printTimer
            // takes over, and on cancel the button and title are restored.
            this.pagesCountLabel.Focus();
            if (!createPaper())
            {
                return;
            }
            
            this.Text = "质保卡打印        正在打印中，请稍等.......";
            this.toolStripLabel5.Enabled = false;
            if (templateBox.Items.Count > 1)
            {
                templateBox.SelectedIndex = 1;
                var msg = "往打印机放入 " + this.cardsBox.Items.Count + " 张 " +
     ((ListItem)templateBox.SelectedItem).Name + " 卡片\n\n完毕后按 '确定' 开始打印...\n";
                if (MessageBox.Show(msg, "提醒 ", MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation) == DialogResult.OK)
                {
                    // The first layout may already be shown and paged on, when no change event
                    // resets currPage, so the run is put back on its first card.
                    currPage = 0;
                    this.cardsBox.SelectedIndex = currPage;
                    this.allPrintIndex = 1;
                    this.printTimer.Enabled = true;
                    var billIds = new string[this.cardsBox.Items.Count];
                    for (int i = 0; i < this.cardsBox.Items.Count; i++)
                    {
                        foreach (Hashtable ht in cardList)
                        {
                            if (ht["cardId"].Equals(((ListItem)this.cardsBox.Items[i]).ID))
                            {
                                billIds[i] = (string)ht["billId"];                           
                                break;
                            }
                        }
                    }
                    this.notificationCardPrinted(billIds);
                }
                else
                {
                    this.toolStripLabel5.Enabled = true;
                    this.Text = "质保卡打印" ;
                }
            }
        }

        /// <summary>
        /// Each tick prints the card now on the panel, then either steps to the next card or, after
        /// the last card of a layout, moves allPrintIndex to the next layout. With entries 全部, A,
        /// B: at the end of A, 2 &lt; 3 so B is selected; at the end of B, 3 &lt; 3 fails and the
        /// run finishes.
        /// </summary>
        private void printTimer_Tick(object sender, EventArgs e)
        {
            //由于 paint 事件只会发生在第一次创建的时候，一般不会发生在，用户打印界面的时候，所以这里paint不会执行画图操作
            Control[] temp = new Control[contentPanel.Controls.Count];
            // The array is a snapshot: the worker keeps these text boxes even after the next
            // tick's paintCard takes them off the panel, since Controls.Remove does not dispose
            // them.
            contentPanel.Controls.CopyTo(temp, 0);
            var paramData = new object[] { temp };
            var t = new Thread(new ParameterizedThreadStart(printThread));
            t.Start(paramData);

            if (currPage == this.cardsBox.Items.Count - 1)
            {
                if (this.allPrintIndex + 1 < templateBox.Items.Count)
                {                    
                    // The timer stops while the prompt waits, so no tick prints during the modal
                    // box.
                    printTimer.Stop();
                    this.allPrintIndex++;

                    // Selecting the next layout refills cardsBox and resets currPage to 0 through
                    // templateBox_SelectedIndexChanged, so the restarted timer begins at that
                    // layout's first card.
                    templateBox.SelectedIndex = this.allPrintIndex;
                    var msg = "往打印机放入 " + this.cardsBox.Items.Count + " 张 " +
                        ((ListItem)templateBox.SelectedItem).Name + " 卡片\n\n完毕后按 '确定' 开始打印...\n";
                    if (MessageBox.Show(msg, "提醒 ", MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation) == DialogResult.OK)
                    {
                        printTimer.Start();
                        var billIds = new string[this.cardsBox.Items.Count];
                        for (int i = 0; i < this.cardsBox.Items.Count; i++)
                        {
                            foreach (Hashtable ht in cardList)
                            {
                                if (ht["cardId"].Equals(((ListItem)this.cardsBox.Items[i]).ID))
                                {
                                    billIds[i] = (string)ht["billId"];
                                    break;
                                }
                            }
                        }
                        this.notificationCardPrinted(billIds);
                    }
                    else
                    {
                        this.toolStripLabel5.Enabled = true;
                        printTimer.Enabled = false;
                        this.Text = "质保卡打印" ;
                    }
                }
                else
                {
                    printTimer.Enabled = false;                    
                    this.Text = "质保卡打印" ;
                    // The total shown is cardList.Count, every loaded card, not a count of ticks.
                    MessageBox.Show("全部操作已完成，一共打印 " + cardList.Count + " 张卡片！", "提示");
                    this.toolStripLabel5.Enabled = true;
                }
            }
            else
            {
                // Selecting the next index raises cardsBox_SelectedIndexChanged, which repaints
                // the panel for the next tick.
                currPage++;
                this.cardsBox.SelectedIndex = currPage;
            }
        }

        /**
         * 如果用委托或者匿名内部类来执行打印，那么将会卡死用户界面.
         * 于是：我们拿出一个线程处理器来处理打印
         */
        private void printThread(object temp)
        {
            // Runs on its own thread, one per printed card; it unpacks the control array packed by
            // the caller and hands it, the printer name, the paper name and this form to
            // CardPrint.Print.
            var paramData = (object[])temp;
            CardPrint cp = new CardPrint();
            cp.Print((Array)paramData[0], this.printer, cardCustomPaper, this);
        }

        //隐藏标签 dlabel
        private void hidePrint()
        {
            this.pagesCountLabel.Visible = false;
            this.pagesCountLabel.Focus();
        }

        //显示标签 dlabel
        private void showPrint()
        {
            this.pagesCountLabel.Visible = true;
        }

        /**
         * 检查是否已经设置了打印机
         */
        private bool createPaper()
        {
            // Only checks that a printer name was configured; every print path returns early when
            // this gives false.
            if (printer == null || printer == "")
            {
                MessageBox.Show("请先设置打印机！");
                return false;
            }
            return true;
        }

        private void toolStripButton1_Click(object sender, EventArgs e)
        {
            this.pagesCountLabel.Focus();
            if (!createPaper())
            {
                return;
            }
            // Hands over the live panel rather than a snapshot, with preview turned on.
            PrintHelper ph = new PrintHelper();
            ph.IsShowPrintPreview = true;
            ph.PrintPanelContent(contentPanel, printer, cardCustomPaper, this);
        }

        private void 帮助LToolStripButton_Click(object sender, EventArgs e)
        {
            // The button captioned 退出 closes the form.
            this.Close();
        }

        private void templateBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // ID 0 is the all-cards entry and lists every card; any other ID lists only cards
            // whose cardTemplateId matches. Each row shows glideNo and carries the card id. Clear
            // raises cardsBox_SelectedIndexChanged with nothing selected, which that handler
            // ignores.
            ListItem item = (ListItem)templateBox.SelectedItem;
            String value = item.ID;
            cardsBox.Items.Clear();
            foreach (Hashtable ht in cardList)
            {
                if (value.Equals("0"))
                {
                  cardsBox.Items.Add(new ListItem(ht["cardId"].ToString(),ht["glideNo"].ToString()));  
                }
                else
                {
                    if (ht["cardTemplateId"].Equals(value))
                    {
                        cardsBox.Items.Add(new ListItem(ht["cardId"].ToString(), ht["glideNo"].ToString()));
                    } 
                }
            }
            // currPage is reset before index 0 is selected, which repaints the first card; an
            // empty list selects nothing, and setEnable then turns both arrows off.
            currPage = 0;
            if (cardsBox.Items.Count > 0)
            {
                cardsBox.SelectedIndex = 0;
            }
            setEnable();
            // Printing the current template needs a single layout, so its button is off for the
            // all-cards entry and on for any other.
            if (value.Equals("0"))
            {
                this.打印PToolStripButton.Enabled = false;
            }
            else
            {
                this.打印PToolStripButton.Enabled = true;
            }
        }

        /**
         * @param  cardTemplateId 模板id
         * @param  cardId
         */
        private void paintCard(string cardId, string cardTemplateId)
        {
            // Finds the card by id, uses the card's own layout when cardTemplateId is null, and
            // rebuilds contentPanel from that template node. Moving changeTemplateBox's selection
            // raises its change handler, which calls back here with the same card and layout; that
            // inner call finds the index already set, so no further event follows.
            Hashtable cardHt = new Hashtable(); ;
            foreach (Hashtable ht in cardList)
            {
                if (ht["cardId"].Equals(cardId))
                {
                    cardHt = ht;
                    break;
                }
            }
            if (cardTemplateId == null)
            {
                cardTemplateId = cardHt["cardTemplateId"].ToString();
            }
            for (int i = 0; i < changeTemplateBox.Items.Count; i++)
            {
                if (((ListItem)changeTemplateBox.Items[i]).ID.Equals(cardTemplateId))
                {
                    changeTemplateBox.SelectedIndex = i;
                    break;
                }
            }
            XmlElement root = null;
            try
            {
                // Each matching template first clears the panel; a parse failure or missing
                // attribute anywhere below lands in the catch and leaves the panel partly built.
                root = xmldoc.DocumentElement;
                XmlNodeList nodes = root.GetElementsByTagName("template");
                foreach (XmlNode node in nodes)
                {
                    string id = node.Attributes["id"].Value;
                    if (!id.Equals(cardTemplateId)) continue;
                    clearEdit();
                    cardWidth = float.Parse(node.Attributes["cardWidth"].Value);
                    cardHeight = float.Parse(node.Attributes["cardHeight"].Value);
                    bool isShowPlace = bool.Parse(node.Attributes["isShowPlace"].Value);
                    // The locating box is placed and sized in pixels from the template, and
                    // placeTimer keeps its crosshair drawn.
                    if (isShowPlace)
                    {
                        placePicture.Visible = true;
                        placePicture.Left = int.Parse(node.Attributes["placeX"].Value);
                        placePicture.Top = int.Parse(node.Attributes["placeY"].Value);
                        int placeWidth = int.Parse(node.Attributes["placeWidth"].Value);
                        int placeHeight = int.Parse(node.Attributes["placeHeight"].Value);
                        placePicture.Width = placeWidth;
                        placePicture.Height = placeHeight;
                        showPlace();
                        placeTimer.Enabled = true;
                    }
                    else
                    {
                        placePicture.Visible = false;
                    }
                    // The template's first child must be the list of text entries; each entry with
                    // isShow true becomes one borderless multiline TextBox.
                    XmlNode textList = node.FirstChild;
                    foreach (XmlNode text in textList.ChildNodes)
                    {
                        bool isShow = bool.Parse(text.Attributes["isShow"].Value);
                        if (!isShow)
                            continue;
                        TextBox txtbCard = new TextBox();
                        txtbCard.BorderStyle = BorderStyle.None;
                        string dataSqName = text.Attributes["dataSourceName"].Value;
                        txtbCard.Name = text.Attributes["name"].Value;
                        // An empty dataSourceName means fixed text from content; otherwise the
                        // text is the card field of that name, e.g. glideNo gives the order
                        // number. A card lacking that field throws and ends in the catch.
                        if (dataSqName == "" || dataSqName == null)
                        {
                            txtbCard.Text = text.Attributes["content"].Value;
                        }
                        else
                        {
                            txtbCard.Text = cardHt[dataSqName].ToString();
                        }
                        txtbCard.Multiline = true;
                        txtbCard.Width = int.Parse(text.Attributes["width"].Value);
                        txtbCard.Height = int.Parse(text.Attributes["height"].Value);
                        // Bold and italic combine as flags: both true gives Bold|Italic, neither
                        // leaves Regular.
                        Object myFontStyle = FontStyle.Regular;
                        bool fontBold = bool.Parse(text.Attributes["isBold"].Value);
                        bool fontItalic = bool.Parse(text.Attributes["isItalic"].Value);
                        if (fontBold && fontItalic)
                        {
                            myFontStyle = FontStyle.Bold | FontStyle.Italic;
                        }
                        else
                        {
                            if (fontBold == true)
                            {
                                myFontStyle = FontStyle.Bold;
                            }
                            else
                            {
                                if (fontItalic == true)
                                {
                                    myFontStyle = FontStyle.Italic;
                                }
                            }
                        }
                        string myFontName = text.Attributes["fontName"].Value;
                        float myFontSize = float.Parse(text.Attributes["fontSize"].Value);
                        txtbCard.Font = new Font(new FontFamily(myFontName), myFontSize, (FontStyle)myFontStyle);
                        bool isBorder = bool.Parse(text.Attributes["isBorder"].Value);
                        if (isBorder)
                        {
                            txtbCard.BorderStyle = BorderStyle.FixedSingle;
                        }
                        txtbCard.Left = int.Parse(text.Attributes["x"].Value);
                        txtbCard.Top = int.Parse(text.Attributes["y"].Value);
                        // Only left, middle and right are matched; any other value keeps the
                        // TextBox default of left alignment.
                        string align = text.Attributes["align"].Value;
                        if (align == "left")
                        {
                            txtbCard.TextAlign = HorizontalAlignment.Left;
                        }
                        else
                        {
                            if (align == "middle")
                            {
                                txtbCard.TextAlign = HorizontalAlignment.Center;
                            }
                            else if (align == "right")
                            {
                                txtbCard.TextAlign = HorizontalAlignment.Right;
                            }
                        }
                        contentPanel.Controls.Add(txtbCard);
                        // Brought to the front so the text draws over the locating box.
                        txtbCard.BringToFront();
                    }
                }
            }
            catch
            {
                MessageBox.Show("读取配置出错！");
            }
        }

        /// <summary>
        /// 清空编辑面板上的编辑标尺
        /// </summary>
        private void clearEdit()
        {
            // Walks backwards because each Remove shifts the later indices down, and a forward
            // walk would skip the control after each one removed. Only the locating box and a
            // control named like pagesCountLabel stay.
            for (int i = contentPanel.Controls.Count - 1; i >= 0; i--)
            {
                if (contentPanel.Controls[i].Name != placePicture.Name &&//不是格子就要清除
                    contentPanel.Controls[i].Name != pagesCountLabel.Name)//不能是数字标签
                {
                    contentPanel.Controls.Remove(contentPanel.Controls[i]);
                }
            }
        }

        private void toolStripLabel2_Click(object sender, EventArgs e)
        {
            // At the first card this only shows a message; otherwise selecting the lower index
            // repaints through cardsBox_SelectedIndexChanged.
            int preI = currPage;
            if (preI == 0)
            {
                MessageBox.Show("没有上一张了！");
                return;
            }
            currPage--;
            this.cardsBox.SelectedIndex = currPage;
            setEnable();
        }

        private void toolStripLabel4_Click(object sender, EventArgs e)
        {
            // At the last card this only shows a message; otherwise the higher index is selected
            // and repainted the same way.
            int nextI = currPage;
            if (nextI == this.cardsBox.Items.Count - 1)
            {
                MessageBox.Show("没有下一张了！");
                return;
            }
            currPage++;
            this.cardsBox.SelectedIndex = currPage;
            setEnable();
        }
        private void setEnable()
        {
            // An empty list makes Count - 1 equal -1, so the checks above would leave next
            // enabled; the last check turns both off.
            if (currPage == 0)
            {
                this.toolStripLabel2.Enabled = false;
            }
            else
            {
                this.toolStripLabel2.Enabled = true;
            }
            if (currPage == this.cardsBox.Items.Count - 1)
            {
                this.toolStripLabel4.Enabled = false;
            }
            else
            {
                this.toolStripLabel4.Enabled = true;
            }
            if (this.cardsBox.Items.Count == 0)
            {
                this.toolStripLabel2.Enabled = false;
                this.toolStripLabel4.Enabled = false;
            }
        }

        private void BatchCardPrintForm_Paint(object sender, PaintEventArgs e)
        {
        }

        private void laterTimer_Tick(object sender, EventArgs e)
        {
            // Two seconds after a single-card print the button comes back, so a quick second click
            // cannot start another print of the same card.
            this.toolStripButton1.Enabled = true;
            this.laterTimer.Enabled = false;
        }

        private void cardsBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Clearing the list raises this with nothing selected, hence the null check. currPage
            // follows the selection, so a click in the list also moves the paging and print
            // position.
            ListItem li = (ListItem)this.cardsBox.SelectedItem;
            if (li != null&&li.ID!=null)
            {
                paintCard(li.ID,null);
                currPage = this.cardsBox.SelectedIndex;
                setEnable();
            }
      

        }

        private void changeTemplateBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Repaints the selected card with the chosen layout and stores it in that card's
            // cardTemplateId, so later repaints and prints of the card use it. When the card was
            // the last user of its old layout, that layout leaves templateBox; otherwise the loop
            // below returns early.
            ListItem li = (ListItem)this.cardsBox.SelectedItem;
            ListItem cli = (ListItem)this.changeTemplateBox.SelectedItem;
            paintCard(li.ID, cli.ID);
            object oldId = null;
            foreach (Hashtable ht in cardList)
            {
                if (ht["cardId"].Equals(li.ID))
                {
                    oldId = ht["cardTemplateId"];
                    ht["cardTemplateId"] = cli.ID;
                    break;
                }
            }
            // templateBox keeps listing only the layouts that cards use: printing all then reaches
            // a layout that no card had at load, and meets no layout left without a card.
            ListItem oldItem = null, newItem = null;
            foreach (ListItem item in templateBox.Items)
            {
                if (item.ID.Equals(oldId)) oldItem = item;
                if (item.ID.Equals(cli.ID)) newItem = item;
            }
            if (newItem == null)
            {
                // A newly used layout is appended last, so print all reaches it after the layouts
                // loaded at start.
                templateBox.Items.Add(new ListItem(cli.ID, cli.Name));
            }
            foreach (Hashtable ht in cardList)
            {
                if (ht["cardTemplateId"].Equals(oldId)) return;
            }
            if (oldItem != null)
            {
                // The layout shown cannot simply vanish from under the list; the view goes back
                // to all cards first.
                if (templateBox.SelectedItem == oldItem) templateBox.SelectedIndex = 0;
                templateBox.Items.Remove(oldItem);
            }
        }

        private void toolStripButton1_Click_1(object sender, EventArgs e)
        {
            // Prints only the card now on the panel, on a worker thread, and reports just that
            // card's bill id; the button stays off until laterTimer fires.
            this.pagesCountLabel.Focus();
            if (!createPaper())
            {
                return;
            }
            //由于 paint 事件只会发生在第一次创建的时候，一般不会发生在，用户打印界面的时候，所以这里paint不会执行画图操作
            Control[] temp = new Control[contentPanel.Controls.Count];
            contentPanel.Controls.CopyTo(temp, 0);
            var paramData = new object[] { temp };
            var t = new Thread(new ParameterizedThreadStart(printThread));
            t.Start(paramData);
            toolStripButton1.Enabled = false;
            this.laterTimer.Enabled = true;
            foreach (Hashtable ht in cardList)
            {
                if (ht["cardId"].Equals(((ListItem)this.cardsBox.SelectedItem).ID))
                {
                    string[] billIds = new string[]{(string)ht["billId"]};
                    notificationCardPrinted(billIds);
                    break;
                }
            }
        }

        /// <summary>
        /// Same per-card snapshot and thread as print all, but the run stops at the last card in
        /// cardsBox instead of moving to another layout. Each one-second tick prints the card
        /// selected by the tick before.
        /// </summary>
        private void templatePrintTimer_Tick(object sender, EventArgs e)
        {
            //由于 paint 事件只会发生在第一次创建的时候，一般不会发生在，用户打印界面的时候，所以这里paint不会执行画图操作
            Control[] temp = new Control[contentPanel.Controls.Count];
            contentPanel.Controls.CopyTo(temp, 0);
            var paramData = new object[] { temp };
            var t = new Thread(new ParameterizedThreadStart(printThread));
            t.Start(paramData);
            if (currPage == this.cardsBox.Items.Count - 1)
            {
                this.templatePrintTimer.Enabled = false;
                this.Text = "质保卡打印";
                MessageBox.Show("已经批量提交到打印机，操作已完成！", "提示");
                this.打印PToolStripButton.Enabled = true;
            }
            else
            {
                currPage++;
                this.cardsBox.SelectedIndex = currPage;
            }
        }

        /// <summary>
        /// The timers were created with components, so disposing it disposes them too.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Builds the controls and wires their events: placeTimer every 200 ms, both print timers
        /// every 1000 ms and laterTimer after 2000 ms. The print-current-page button is wired to
        /// toolStripButton1_Click_1, and previous starts disabled.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BatchCardPrintForm));
            this.contentPanel = new System.Windows.Forms.Panel();
            this.placePicture = new System.Windows.Forms.PictureBox();
            this.pagesCountLabel = new System.Windows.Forms.Label();
            this.printDocument1 = new System.Drawing.Printing.PrintDocument();
            this.placeTimer = new System.Windows.Forms.Timer(this.components);
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.toolStripLabel3 = new System.Windows.Forms.ToolStripLabel();
            this.toolStripLabel1 = new System.Windows.Forms.ToolStripLabel();
            this.templateBox = new System.Windows.Forms.ToolStripComboBox();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripLabel2 = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripLabel4 = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripButton1 = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            this.打印PToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripLabel5 = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator = new System.Windows.Forms.ToolStripSeparator();
            this.帮助LToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.printTimer = new System.Windows.Forms.Timer(this.components);
            this.laterTimer = new System.Windows.Forms.Timer(this.components);
            this.cardsBox = new System.Windows.Forms.ListBox();
            this.changeTemplateBox = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.templatePrintTimer = new System.Windows.Forms.Timer(this.components);
            this.contentPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.placePicture)).BeginInit();
            this.toolStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // contentPanel
            // 
            this.contentPanel.BackColor = System.Drawing.Color.Transparent;
            this.contentPanel.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.contentPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.contentPanel.Controls.Add(this.placePicture);
            this.contentPanel.Location = new System.Drawing.Point(213, 91);
            this.contentPanel.Name = "contentPanel";
            this.contentPanel.Size = new System.Drawing.Size(501, 275);
            this.contentPanel.TabIndex = 2;
            // 
            // placePicture
            // 
            this.placePicture.BackColor = System.Drawing.Color.Transparent;
            this.placePicture.Location = new System.Drawing.Point(81, 59);
            this.placePicture.Name = "placePicture";
            this.placePicture.Size = new System.Drawing.Size(100, 30);
            this.placePicture.TabIndex = 1;
            this.placePicture.TabStop = false;
            // 
            // pagesCountLabel
            // 
            this.pagesCountLabel.AutoSize = true;
            this.pagesCountLabel.Font = new System.Drawing.Font("宋体", 10F);
            this.pagesCountLabel.ForeColor = System.Drawing.Color.Red;
            this.pagesCountLabel.Location = new System.Drawing.Point(24, 383);
            this.pagesCountLabel.Name = "pagesCountLabel";
            this.pagesCountLabel.Size = new System.Drawing.Size(70, 14);
            this.pagesCountLabel.TabIndex = 1;
            this.pagesCountLabel.Text = "全部 1 张";
            // 
            // placeTimer
            // 
            this.placeTimer.Interval = 200;
            this.placeTimer.Tick += new System.EventHandler(this.placeTimer_Tick);
            // 
            // toolStrip1
            // 
            this.toolStrip1.AutoSize = false;
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripLabel3,
            this.toolStripLabel1,
            this.templateBox,
            this.toolStripSeparator4,
            this.toolStripLabel2,
            this.toolStripSeparator3,
            this.toolStripLabel4,
            this.toolStripSeparator5,
            this.toolStripButton1,
            this.toolStripSeparator6,
            this.打印PToolStripButton,
            this.toolStripSeparator1,
            this.toolStripLabel5,
            this.toolStripSeparator,
            this.帮助LToolStripButton,
            this.toolStripSeparator2});
            this.toolStrip1.Location = new System.Drawing.Point(0, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new System.Drawing.Size(758, 35);
            this.toolStrip1.TabIndex = 4;
            this.toolStrip1.Text = "toolStrip1";
            // 
            // toolStripLabel3
            // 
            this.toolStripLabel3.Name = "toolStripLabel3";
            this.toolStripLabel3.Size = new System.Drawing.Size(44, 32);
            this.toolStripLabel3.Text = "模板：";
            // 
            // toolStripLabel1
            // 
            this.toolStripLabel1.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.None;
            this.toolStripLabel1.Name = "toolStripLabel1";
            this.toolStripLabel1.Size = new System.Drawing.Size(0, 32);
            this.toolStripLabel1.Text = "                  ";
            // 
            // templateBox
            // 
            this.templateBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.templateBox.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
            this.templateBox.Name = "templateBox";
            this.templateBox.Size = new System.Drawing.Size(120, 35);
            this.templateBox.SelectedIndexChanged += new System.EventHandler(this.templateBox_SelectedIndexChanged);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(6, 35);
            // 
            // toolStripLabel2
            // 
            this.toolStripLabel2.AutoToolTip = false;
            this.toolStripLabel2.Enabled = false;
            this.toolStripLabel2.Image = ((System.Drawing.Image)(resources.GetObject("toolStripLabel2.Image")));
            this.toolStripLabel2.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.toolStripLabel2.Name = "toolStripLabel2";
            this.toolStripLabel2.Size = new System.Drawing.Size(59, 32);
            this.toolStripLabel2.Text = "上一张 ";
            this.toolStripLabel2.Click += new System.EventHandler(this.toolStripLabel2_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(6, 35);
            // 
            // toolStripLabel4
            // 
            this.toolStripLabel4.AutoToolTip = false;
            this.toolStripLabel4.Image = ((System.Drawing.Image)(resources.GetObject("toolStripLabel4.Image")));
            this.toolStripLabel4.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.toolStripLabel4.Name = "toolStripLabel4";
            this.toolStripLabel4.Size = new System.Drawing.Size(59, 32);
            this.toolStripLabel4.Text = "下一张 ";
            this.toolStripLabel4.Click += new System.EventHandler(this.toolStripLabel4_Click);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            this.toolStripSeparator5.Size = new System.Drawing.Size(6, 35);
            // 
            // toolStripButton1
            // 
            this.toolStripButton1.AutoToolTip = false;
            this.toolStripButton1.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButton1.Image")));
            this.toolStripButton1.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButton1.Name = "toolStripButton1";
            this.toolStripButton1.Size = new System.Drawing.Size(88, 32);
            this.toolStripButton1.Text = "打印当前页";
            this.toolStripButton1.Click += new System.EventHandler(this.toolStripButton1_Click_1);
            // 
            // toolStripSeparator6
            // 
            this.toolStripSeparator6.Name = "toolStripSeparator6";
            this.toolStripSeparator6.Size = new System.Drawing.Size(6, 35);
            // 
            // 打印PToolStripButton
            // 
            this.打印PToolStripButton.AutoToolTip = false;
            this.打印PToolStripButton.Image = ((System.Drawing.Image)(resources.GetObject("打印PToolStripButton.Image")));
            this.打印PToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.打印PToolStripButton.Name = "打印PToolStripButton";
            this.打印PToolStripButton.Size = new System.Drawing.Size(100, 32);
            this.打印PToolStripButton.Text = "打印当前模板";
            this.打印PToolStripButton.Click += new System.EventHandler(this.打印PToolStripButton_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 35);
            // 
            // toolStripLabel5
            // 
            this.toolStripLabel5.AutoToolTip = false;
            this.toolStripLabel5.Image = ((System.Drawing.Image)(resources.GetObject("toolStripLabel5.Image")));
            this.toolStripLabel5.Name = "toolStripLabel5";
            this.toolStripLabel5.Size = new System.Drawing.Size(76, 32);
            this.toolStripLabel5.Text = "打印全部";
            this.toolStripLabel5.Click += new System.EventHandler(this.toolStripLabel5_Click);
            // 
            // toolStripSeparator
            // 
            this.toolStripSeparator.Name = "toolStripSeparator";
            this.toolStripSeparator.Size = new System.Drawing.Size(6, 35);
            // 
            // 帮助LToolStripButton
            // 
            this.帮助LToolStripButton.AutoToolTip = false;
            this.帮助LToolStripButton.Image = ((System.Drawing.Image)(resources.GetObject("帮助LToolStripButton.Image")));
            this.帮助LToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.帮助LToolStripButton.Name = "帮助LToolStripButton";
            this.帮助LToolStripButton.Size = new System.Drawing.Size(52, 32);
            this.帮助LToolStripButton.Text = "退出";
            this.帮助LToolStripButton.Click += new System.EventHandler(this.帮助LToolStripButton_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(6, 35);
            // 
            // printTimer
            // 
            this.printTimer.Interval = 1000;
            this.printTimer.Tick += new System.EventHandler(this.printTimer_Tick);
            // 
            // laterTimer
            // 
            this.laterTimer.Interval = 2000;
            this.laterTimer.Tick += new System.EventHandler(this.laterTimer_Tick);
            // 
            // cardsBox
            // 
            this.cardsBox.Font = new System.Drawing.Font("宋体", 10F);
            this.cardsBox.FormattingEnabled = true;
            this.cardsBox.Location = new System.Drawing.Point(12, 40);
            this.cardsBox.Name = "cardsBox";
            this.cardsBox.Size = new System.Drawing.Size(164, 329);
            this.cardsBox.TabIndex = 5;
            this.cardsBox.SelectedIndexChanged += new System.EventHandler(this.cardsBox_SelectedIndexChanged);
            // 
            // changeTemplateBox
            // 
            this.changeTemplateBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.changeTemplateBox.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.changeTemplateBox.FormattingEnabled = true;
            this.changeTemplateBox.Location = new System.Drawing.Point(576, 55);
            this.changeTemplateBox.Name = "changeTemplateBox";
            this.changeTemplateBox.Size = new System.Drawing.Size(138, 25);
            this.changeTemplateBox.TabIndex = 6;
            this.changeTemplateBox.SelectedIndexChanged += new System.EventHandler(this.changeTemplateBox_SelectedIndexChanged);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(507, 61);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(65, 12);
            this.label2.TabIndex = 7;
            this.label2.Text = "更换模板：";
            // 
            // templatePrintTimer
            // 
            this.templatePrintTimer.Interval = 1000;
            this.templatePrintTimer.Tick += new System.EventHandler(this.templatePrintTimer_Tick);
            // 
            // BatchCardPrintForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(758, 414);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.changeTemplateBox);
            this.Controls.Add(this.cardsBox);
            this.Controls.Add(this.pagesCountLabel);
            this.Controls.Add(this.toolStrip1);
            this.Controls.Add(this.contentPanel);
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.Name = "BatchCardPrintForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "质保卡打印";
            this.TopMost = true;
            this.Load += new System.EventHandler(this.BatchCardPrintForm_Load);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.BatchCardPrintForm_Paint);
            this.contentPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.placePicture)).EndInit();
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
