/*
 * Small fixed dialog telling the user the client is a test build; its only action, the OK button
 * or Enter, closes it.
 */
using System;
using System.Windows.Forms;

namespace FalseToothWebBrowser
{
    /// <summary>
    /// 测试版提示
    /// </summary>
    public class AlertForm : Form
    {
        private Label label1;
        private Button okBut;

        public AlertForm()
        {
            InitializeComponent();
        }

        private void okBut_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.okBut = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(20, 25);
            this.label1.Name = "label1";
            this.label1.Text = "本客户端为测试版本，仅供测试使用。";
            // 
            // okBut
            // 
            this.okBut.Location = new System.Drawing.Point(207, 60);
            this.okBut.Name = "okBut";
            this.okBut.Size = new System.Drawing.Size(75, 23);
            this.okBut.TabIndex = 0;
            this.okBut.Text = "确定";
            this.okBut.Click += new System.EventHandler(this.okBut_Click);
            // 
            // AlertForm
            // 
            this.AcceptButton = this.okBut;
            this.ClientSize = new System.Drawing.Size(300, 100);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.okBut);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AlertForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "提醒";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
