using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

using DX = DevExpress.XtraEditors;

namespace Braberex.UI
{
    /// <summary>
    /// Shows the logo with the add-in's name, version and copyright, as its assembly states them.
    /// </summary>
    public class AboutBox : Form
    {
        public AboutBox()
        {
            InitializeComponent();
            // This must run after InitializeComponent, because it writes to the labels that
            // InitializeComponent creates.
            LoadResStrings();
        }

        private void LoadResStrings()
        {
            var assembly = Assembly.GetExecutingAssembly();
            this.Text = Extensions._("about");
            btnClose.Text = Extensions._("close");
            // A missing attribute leaves the label empty.
            labelProduct.Text = assembly.GetCustomAttribute<AssemblyProductAttribute>()?.Product;
            labelVersion.Text = Extensions._("version", assembly.GetName().Version);
            labelCopyright.Text = assembly.GetCustomAttribute<AssemblyCopyrightAttribute>()?.Copyright;
        }

        private void InitializeComponent()
        {
            this.pictureLogo = new PictureBox();
            this.labelProduct = new Label();
            this.labelVersion = new Label();
            this.labelCopyright = new Label();
            this.btnClose = new DX.SimpleButton();
            ((System.ComponentModel.ISupportInitialize)(this.pictureLogo)).BeginInit();
            this.SuspendLayout();
            // 
            // pictureLogo
            // 
            this.pictureLogo.Image = Properties.Resources.logo;
            this.pictureLogo.Location = new Point(12, 12);
            this.pictureLogo.Name = "pictureLogo";
            this.pictureLogo.Size = new Size(96, 96);
            this.pictureLogo.SizeMode = PictureBoxSizeMode.Zoom;
            // 
            // labelProduct
            // 
            this.labelProduct.AutoSize = true;
            this.labelProduct.Font = new Font(this.Font, FontStyle.Bold);
            this.labelProduct.Location = new Point(124, 16);
            this.labelProduct.Name = "labelProduct";
            // 
            // labelVersion
            // 
            this.labelVersion.AutoSize = true;
            this.labelVersion.Location = new Point(124, 44);
            this.labelVersion.Name = "labelVersion";
            // 
            // labelCopyright
            // 
            this.labelCopyright.AutoSize = true;
            this.labelCopyright.Location = new Point(124, 72);
            this.labelCopyright.Name = "labelCopyright";
            // 
            // btnClose
            // 
            this.btnClose.DialogResult = DialogResult.OK;
            this.btnClose.Location = new Point(277, 120);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new Size(75, 23);
            this.btnClose.TabIndex = 1;
            this.btnClose.Text = "Close_";
            // 
            // AboutBox
            // 
            this.AcceptButton = this.btnClose;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = SystemColors.Window;
            this.ClientSize = new Size(364, 155);
            this.Controls.Add(this.pictureLogo);
            this.Controls.Add(this.labelProduct);
            this.Controls.Add(this.labelVersion);
            this.Controls.Add(this.labelCopyright);
            this.Controls.Add(this.btnClose);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AboutBox";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "About_";
            ((System.ComponentModel.ISupportInitialize)(this.pictureLogo)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private PictureBox pictureLogo;
        private Label labelProduct;
        private Label labelVersion;
        private Label labelCopyright;
        private DX.SimpleButton btnClose;
    }
}
