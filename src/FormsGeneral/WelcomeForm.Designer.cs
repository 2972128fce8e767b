using System;
using System.ComponentModel;
using System.Drawing;
using System.Security.Principal;
using System.Windows.Forms;
using ZenteNor.Classes;
using ZenteNor.Properties;

namespace ZenteNor.FormsGeneral
{
    public class WelcomeForm : Form
    {
        private IContainer components;
        private Button btnNext;
        private Button btnRunAsAdministrator;
        internal PictureBox picQUADENEX;
        private System.Windows.Forms.WebBrowser webIntro;
		private System.Windows.Forms.Button btnPingTool;
		public WelcomeForm()
		{
			InitializeComponent();
		}

        // Methods
        private void WelcomeForm_Load(object sender, EventArgs e)
        {
            GeneralFunctions.WriteToLogFile(string.Format(">Loaded form {0}", Name), true);
            Text = Resources.MainFormTitle;
            btnRunAsAdministrator.Text = Resources.WelcomeElevateAsAdminButton;
            btnNext.Text = Resources.Next;
            picQUADENEX.Visible = Program.ShowLogo;
            string str = string.Format("<html><head><title>Welcome</title></head><body style=\"font-family:Verdana;font-size:10px;color:#456184;\">");
            str = str + string.Format(Resources.Welcometext, ConfigurationHelper.GetConfigValue("DiagToolDemoMovieUrl"));
            if (!UACHelper.IsAdministrator())
            {
                btnRunAsAdministrator.Visible = true;
                str = str + string.Format("<p style=\"color: red\">{0}</p>", string.Format(Resources.WelcomeIsNotAdmin, Resources.MainFormTitle, Resources.WelcomeElevateAsAdminButton));
            }
            else
            {
                btnRunAsAdministrator.Visible = false;
            }
            str = str + "</body></html>";
            GeneralFunctions.WriteToLogFile(str, true);
            webIntro.DocumentText = str;
            BringToFront();
        }

        private void WelcomeForm_Shown(object sender, EventArgs e)
        {
            BringToFront();
        }

        private void btnNext_Click(object sender, EventArgs e)
        {
            GeneralFunctions.WriteToLogFile(string.Format(">Closing Form {0}", Name), true);
            Dispose();
        }

        private void btnRunAsAdministrator_Click(object sender, EventArgs e)
        {
            Hide();
            bool flag = false;
            try
            {
                flag = UACHelper.Elevate("");
            }
            finally
            {
                if (flag)
                {
                    Environment.Exit(1);
                }
                else
                {
                    Show();
                    MessageBox.Show(Resources.ErrorRunAsAdmin);
                }
            }
        }

		private void btnPingTool_Click(object sender, EventArgs e)
		{
			GeneralFunctions.WriteToLogFile(">>Start PingTool only...", true);
			Program.StartPingtoolOnly = true;
			GeneralFunctions.WriteToLogFile(string.Format(">Closing Form {0}", Name), true);
			Dispose();
		}
        private void WelcomeForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (e.CloseReason == CloseReason.UserClosing)
            {
                Environment.Exit(1);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(WelcomeForm));
            btnNext = new Button();
            btnRunAsAdministrator = new Button();
            picQUADENEX = new PictureBox();
            webIntro = new WebBrowser();
			btnPingTool = new Button();
			((ISupportInitialize)picQUADENEX).BeginInit();
            SuspendLayout();
            btnNext.FlatAppearance.BorderColor = Color.FromArgb(14, 113, 0xb8);
            btnNext.FlatAppearance.BorderSize = 0;
            btnNext.FlatAppearance.MouseDownBackColor = Color.White;
            btnNext.FlatAppearance.MouseOverBackColor = Color.WhiteSmoke;
            btnNext.FlatStyle = FlatStyle.System;
            btnNext.Font = new Font("Verdana", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
            btnNext.ForeColor = Color.FromArgb(14, 113, 0xb8);
            btnNext.Location = new Point(0x25f, 0x18f);
            btnNext.Name = "btnNext";
            btnNext.Size = new Size(0x4b, 0x17);
            btnNext.TabIndex = 1;
            btnNext.Text = "Next";
            btnNext.UseVisualStyleBackColor = true;
            btnNext.Click += btnNext_Click;
            btnRunAsAdministrator.Font = new Font("Verdana", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
            btnRunAsAdministrator.Location = new Point(12, 0x18f);
            btnRunAsAdministrator.Name = "btnRunAsAdministrator";
            btnRunAsAdministrator.Size = new Size(0x109, 0x17);
            btnRunAsAdministrator.TabIndex = 2;
            btnRunAsAdministrator.Text = "Elevate as Administrator (recommended)";
            btnRunAsAdministrator.UseVisualStyleBackColor = true;
            btnRunAsAdministrator.Visible = false;
            btnRunAsAdministrator.Click += btnRunAsAdministrator_Click;
            picQUADENEX.BackColor = Color.White;
            picQUADENEX.BackgroundImage = Resources.Banner_459x1239;
            picQUADENEX.BackgroundImageLayout = ImageLayout.Stretch;
            picQUADENEX.ErrorImage = null;
            picQUADENEX.InitialImage = null;
            picQUADENEX.Location = new Point(12, 12);
            picQUADENEX.Name = "picQUADENEX";
            picQUADENEX.Size = new Size(0x74, 0x17d);
            picQUADENEX.TabIndex = 0x13;
            picQUADENEX.TabStop = false;
            webIntro.Location = new Point(0x87, 12);
            webIntro.MinimumSize = new Size(20, 20);
            webIntro.Name = "webIntro";
            webIntro.Size = new Size(0x223, 0x179);
            webIntro.TabIndex = 0x15;
			btnPingTool.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			btnPingTool.Location = new System.Drawing.Point(473, 399);
			btnPingTool.Name = "btnPingTool";
			btnPingTool.Size = new System.Drawing.Size(128, 23);
			btnPingTool.TabIndex = 22;
			btnPingTool.Text = "Start PingTool only";
			btnPingTool.UseVisualStyleBackColor = true;
			btnPingTool.Click += btnPingTool_Click;
            AutoScaleMode = AutoScaleMode.None;
            BackColor = Color.White;
            ClientSize = new Size(0x2b6, 0x1b2);
			this.Controls.Add(this.btnPingTool);
			this.Controls.Add(webIntro);
            Controls.Add(picQUADENEX);
            Controls.Add(btnRunAsAdministrator);
            Controls.Add(btnNext);
            FormBorderStyle = FormBorderStyle.Fixed3D;
            Icon = (Icon) resources.GetObject("$this.Icon");
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "WelcomeForm";
            StartPosition = FormStartPosition.CenterScreen;
            FormClosing += WelcomeForm_FormClosing;
            Load += WelcomeForm_Load;
            Shown += WelcomeForm_Shown;
            ((ISupportInitialize)picQUADENEX).EndInit();
            ResumeLayout(false);
        }
	}
}
