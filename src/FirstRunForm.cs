/*
 * First-run dialog for the server address. It shows the saved connUrl and refuses an empty or
 * all-blank entry. On OK it saves the trimmed address, sets firstRun to true and closes. Closing
 * the window any other way saves nothing.
 */
using System;
using System.Windows.Forms;
using FalseToothWebBrowser.Properties;

namespace FalseToothWebBrowser
{
    /// <summary>
    /// 首次运行设置：填写服务器地址
    /// </summary>
    public class FirstRunForm : Form
    {
        private Label label1;
        private TextBox connUrlBox;
        private Button okBut;

        public FirstRunForm()
        {
            InitializeComponent();
            connUrlBox.Text = Settings.Default.connUrl;
        }

        //保存服务器地址，标记首次运行设置已完成
        private void okBut_Click(object sender, EventArgs e)
        {
            string connUrl = connUrlBox.Text.Trim();
            if (connUrl == "")
            {
                MessageBox.Show("服务器地址不能为空！", "提醒");
                return;
            }
            Settings.Default.connUrl = connUrl;
            Settings.Default.firstRun = true;
            // Save is the Settings override, so both values are written together with every other
            // setting.
            Settings.Default.Save();
            this.Close();
        }

        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.connUrlBox = new System.Windows.Forms.TextBox();
            this.okBut = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(20, 20);
            this.label1.Name = "label1";
            this.label1.Text = "请输入服务器地址（例如 http://127.0.0.1:8080/erp）：";
            // 
            // connUrlBox
            // 
            this.connUrlBox.Location = new System.Drawing.Point(22, 45);
            this.connUrlBox.Name = "connUrlBox";
            this.connUrlBox.Size = new System.Drawing.Size(340, 21);
            this.connUrlBox.TabIndex = 0;
            // 
            // okBut
            // 
            this.okBut.Location = new System.Drawing.Point(287, 80);
            this.okBut.Name = "okBut";
            this.okBut.Size = new System.Drawing.Size(75, 23);
            this.okBut.TabIndex = 1;
            this.okBut.Text = "确定";
            this.okBut.Click += new System.EventHandler(this.okBut_Click);
            // 
            // FirstRunForm
            // 
            this.AcceptButton = this.okBut;
            this.ClientSize = new System.Drawing.Size(384, 120);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.connUrlBox);
            this.Controls.Add(this.okBut);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FirstRunForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "首次运行设置";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
