/*
 * About dialog that shows the product name and this assembly's version; the OK button, which Enter
 * also triggers, closes it.
 */
using System;
using System.Windows.Forms;

namespace FalseToothWebBrowser
{
    /// <summary>
    /// 关于
    /// </summary>
    public class AboutForm : Form
    {
        private Label nameLabel;
        private Label versionLabel;
        private Button okBut;

        public AboutForm()
        {
            InitializeComponent();
            // Must follow InitializeComponent, which creates versionLabel; before that call the
            // field is still null.
            versionLabel.Text = "版本：" + typeof(AboutForm).Assembly.GetName().Version;
        }

        private void okBut_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void InitializeComponent()
        {
            this.nameLabel = new System.Windows.Forms.Label();
            this.versionLabel = new System.Windows.Forms.Label();
            this.okBut = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // nameLabel
            // 
            this.nameLabel.AutoSize = true;
            this.nameLabel.Font = new System.Drawing.Font("宋体", 15F, System.Drawing.FontStyle.Bold);
            this.nameLabel.Location = new System.Drawing.Point(60, 100);
            this.nameLabel.Name = "nameLabel";
            this.nameLabel.Text = "聚力义齿加工企业管理系统 客户端";
            // 
            // versionLabel
            // 
            this.versionLabel.AutoSize = true;
            this.versionLabel.Location = new System.Drawing.Point(62, 150);
            this.versionLabel.Name = "versionLabel";
            // 
            // okBut
            // 
            this.okBut.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.okBut.Location = new System.Drawing.Point(495, 295);
            this.okBut.Name = "okBut";
            this.okBut.Size = new System.Drawing.Size(75, 23);
            this.okBut.TabIndex = 0;
            this.okBut.Text = "确定";
            this.okBut.Click += new System.EventHandler(this.okBut_Click);
            // 
            // AboutForm
            // 
            this.AcceptButton = this.okBut;
            this.ClientSize = new System.Drawing.Size(590, 340);
            this.Controls.Add(this.nameLabel);
            this.Controls.Add(this.versionLabel);
            this.Controls.Add(this.okBut);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AboutForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "关于";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
