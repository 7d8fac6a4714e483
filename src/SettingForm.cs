/*
 * Edits the saved client settings: the server address, three login checkboxes, a print method and
 * a printer for each entry in printKinds, and the warranty-card printer. The constructor builds
 * one label and two drop-down lists per print kind inside printGroup and names each list after its
 * setting key. saveBut_Click finds the lists again by those names and writes their values through
 * the settings indexer before Save. Cancel, or closing the window, discards all changes.
 */
using System;
using System.Collections;
using System.Drawing.Printing;
using System.Windows.Forms;
using FalseToothWebBrowser.Properties;

namespace FalseToothWebBrowser
{
    /// <summary>
    /// 客户端设置
    /// </summary>
    public class SettingForm : Form
    {
        //打印种类：名称、打印方式的设置项、打印机的设置项
        private static readonly string[][] printKinds = new string[][] {
            new string[] { "发货通知单", "dBillPrintType", "dBillPrinter" },
            new string[] { "生产工单/进度单", "wBillPrintType", "workFormPrinter" },
            new string[] { "条形码", "barCodePrintType", "barCodePrinter" },
            new string[] { "标签", "labelPrintType", "labelPrinter" },
            new string[] { "点检卡", "checkOutPrintType", "checkOutPrinter" },
            new string[] { "发货单", "outListPrintType", "outListPrinter" } };
        //打印方式，序号即设置值："1" 网页打印，"2" 打印预览，"3" 直接打印
        private static readonly string[] printTypes = new string[] { "1 网页打印", "2 打印预览", "3 直接打印" };

        private Label label1;
        private TextBox connUrlBox;
        private CheckBox isSaveAccountBox;
        private CheckBox isSavePasswordBox;
        private CheckBox isAutoLoginBox;
        private GroupBox printGroup;
        private Label label2;
        private ComboBox cardPrinterBox;
        private Button saveBut;
        private Button cancelBut;

        public SettingForm()
        {
            InitializeComponent();
            // Installed printer names, read once and shared by every printer list.
            ArrayList printers = new ArrayList();
            foreach (string printer in PrinterSettings.InstalledPrinters)
            {
                printers.Add(printer);
            }
            Settings settings = Settings.Default;
            connUrlBox.Text = settings.connUrl;
            isSaveAccountBox.Checked = settings.isSaveAccount;
            isSavePasswordBox.Checked = settings.isSavePassword;
            isAutoLoginBox.Checked = settings.isAutoLogin;
            // Each row sits 30 pixels below the last: row 0 lists at y 25, row 5 at y 175, inside
            // the 208-high group.
            for (int i = 0; i < printKinds.Length; i++)
            {
                Label kindLabel = new Label();
                kindLabel.AutoSize = true;
                kindLabel.Location = new System.Drawing.Point(15, 28 + i * 30);
                kindLabel.Text = printKinds[i][0] + "：";
                ComboBox typeBox = new ComboBox();
                typeBox.DropDownStyle = ComboBoxStyle.DropDownList;
                // The setting key doubles as the control name, so saveBut_Click can find this list
                // with printGroup.Controls[key].
                typeBox.Name = printKinds[i][1];
                typeBox.Location = new System.Drawing.Point(125, 25 + i * 30);
                typeBox.Size = new System.Drawing.Size(100, 20);
                typeBox.Items.AddRange(printTypes);
                // Stored values "1" to "3" map to indexes 0 to 2; "0" leaves nothing selected,
                // while a larger number or non-numeric text throws and stops the form from
                // opening.
                typeBox.SelectedIndex = int.Parse((string)settings[printKinds[i][1]]) - 1;
                ComboBox printerBox = newPrinterBox(printers, (string)settings[printKinds[i][2]]);
                printerBox.Name = printKinds[i][2];
                printerBox.Location = new System.Drawing.Point(235, 25 + i * 30);
                printGroup.Controls.AddRange(new Control[] { kindLabel, typeBox, printerBox });
            }
            // This list sits on the form itself, not in printGroup, so it is kept in a field
            // rather than found by name.
            cardPrinterBox = newPrinterBox(printers, settings.cardPrinter);
            cardPrinterBox.Name = "cardPrinterBox";
            cardPrinterBox.Location = new System.Drawing.Point(125, 302);
            this.Controls.Add(cardPrinterBox);
        }

        //打印机下拉框：列出本机已安装的打印机，选中已设置的
        private ComboBox newPrinterBox(ArrayList printers, string printer)
        {
            ComboBox printerBox = new ComboBox();
            printerBox.DropDownStyle = ComboBoxStyle.DropDownList;
            printerBox.Size = new System.Drawing.Size(200, 20);
            printerBox.Items.AddRange(printers.ToArray());
            // A saved name not among the installed printers matches no item, so the list starts
            // with nothing selected.
            printerBox.SelectedItem = printer;
            return printerBox;
        }

        //保存设置
        private void saveBut_Click(object sender, EventArgs e)
        {
            string connUrl = connUrlBox.Text.Trim();
            if (connUrl == "")
            {
                MessageBox.Show("服务器地址不能为空！", "提醒");
                return;
            }
            Settings settings = Settings.Default;
            settings.connUrl = connUrl;
            settings.isSaveAccount = isSaveAccountBox.Checked;
            settings.isSavePassword = isSavePasswordBox.Checked;
            settings.isAutoLogin = isAutoLoginBox.Checked;
            foreach (string[] kind in printKinds)
            {
                ComboBox typeBox = (ComboBox)printGroup.Controls[kind[1]];
                // Index 0 to 2 is saved as "1" to "3"; with nothing selected, -1 becomes "0".
                settings[kind[1]] = (typeBox.SelectedIndex + 1).ToString();
                // Convert.ToString turns a null SelectedItem into an empty string, so a printer
                // list with no selection saves "".
                settings[kind[2]] = Convert.ToString(((ComboBox)printGroup.Controls[kind[2]]).SelectedItem);
            }
            settings.cardPrinter = Convert.ToString(cardPrinterBox.SelectedItem);
            // The Settings override of Save rewrites every setting before writing them out.
            settings.Save();
            this.Close();
        }

        private void cancelBut_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.connUrlBox = new System.Windows.Forms.TextBox();
            this.isSaveAccountBox = new System.Windows.Forms.CheckBox();
            this.isSavePasswordBox = new System.Windows.Forms.CheckBox();
            this.isAutoLoginBox = new System.Windows.Forms.CheckBox();
            this.printGroup = new System.Windows.Forms.GroupBox();
            this.label2 = new System.Windows.Forms.Label();
            this.saveBut = new System.Windows.Forms.Button();
            this.cancelBut = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(20, 23);
            this.label1.Name = "label1";
            this.label1.Text = "服务器地址：";
            // 
            // connUrlBox
            // 
            this.connUrlBox.Location = new System.Drawing.Point(125, 20);
            this.connUrlBox.Name = "connUrlBox";
            this.connUrlBox.Size = new System.Drawing.Size(325, 21);
            this.connUrlBox.TabIndex = 0;
            // 
            // isSaveAccountBox
            // 
            this.isSaveAccountBox.AutoSize = true;
            this.isSaveAccountBox.Location = new System.Drawing.Point(125, 52);
            this.isSaveAccountBox.Name = "isSaveAccountBox";
            this.isSaveAccountBox.Text = "记住账号";
            // 
            // isSavePasswordBox
            // 
            this.isSavePasswordBox.AutoSize = true;
            this.isSavePasswordBox.Location = new System.Drawing.Point(225, 52);
            this.isSavePasswordBox.Name = "isSavePasswordBox";
            this.isSavePasswordBox.Text = "记住密码";
            // 
            // isAutoLoginBox
            // 
            this.isAutoLoginBox.AutoSize = true;
            this.isAutoLoginBox.Location = new System.Drawing.Point(325, 52);
            this.isAutoLoginBox.Name = "isAutoLoginBox";
            this.isAutoLoginBox.Text = "自动登录";
            // 
            // printGroup
            // 
            this.printGroup.Location = new System.Drawing.Point(10, 82);
            this.printGroup.Name = "printGroup";
            this.printGroup.Size = new System.Drawing.Size(450, 208);
            this.printGroup.Text = "打印方式和打印机";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(20, 305);
            this.label2.Name = "label2";
            this.label2.Text = "质保卡打印机：";
            // 
            // saveBut
            // 
            this.saveBut.Location = new System.Drawing.Point(294, 340);
            this.saveBut.Name = "saveBut";
            this.saveBut.Size = new System.Drawing.Size(75, 23);
            this.saveBut.Text = "保存";
            this.saveBut.Click += new System.EventHandler(this.saveBut_Click);
            // 
            // cancelBut
            // 
            this.cancelBut.Location = new System.Drawing.Point(385, 340);
            this.cancelBut.Name = "cancelBut";
            this.cancelBut.Size = new System.Drawing.Size(75, 23);
            this.cancelBut.Text = "取消";
            this.cancelBut.Click += new System.EventHandler(this.cancelBut_Click);
            // 
            // SettingForm
            // 
            this.AcceptButton = this.saveBut;
            this.CancelButton = this.cancelBut;
            this.ClientSize = new System.Drawing.Size(474, 380);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.connUrlBox);
            this.Controls.Add(this.isSaveAccountBox);
            this.Controls.Add(this.isSavePasswordBox);
            this.Controls.Add(this.isAutoLoginBox);
            this.Controls.Add(this.printGroup);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.saveBut);
            this.Controls.Add(this.cancelBut);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SettingForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "客户端设置";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
