namespace ZenteNor.FormsCitrix
{
    partial class PrinterForm
    {
        /// <summary>
        ///     Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        ///     Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        ///     Required method for Designer support - do not modify
        ///     the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PrinterForm));
            this.lblSelectTitle = new System.Windows.Forms.Label();
            this.btnExit = new System.Windows.Forms.Button();
            this.lblMessage = new System.Windows.Forms.Label();
            this.lstPrinters = new System.Windows.Forms.ListView();
            this.colPrinterNames = new System.Windows.Forms.ColumnHeader();
            this.colPrinterDriver = new System.Windows.Forms.ColumnHeader();
            this.colNetworkPrinter = new System.Windows.Forms.ColumnHeader();
            this.colAPF = new System.Windows.Forms.ColumnHeader();
            this.SuspendLayout();
            // 
            // lblSelectTitle
            // 
            this.lblSelectTitle.AutoSize = true;
            this.lblSelectTitle.Location = new System.Drawing.Point(14, 9);
            this.lblSelectTitle.Name = "lblSelectTitle";
            this.lblSelectTitle.Size = new System.Drawing.Size(79, 13);
            this.lblSelectTitle.TabIndex = 0;
            this.lblSelectTitle.Text = "lblSelectTitle";
            // 
            // btnExit
            // 
            this.btnExit.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnExit.Location = new System.Drawing.Point(745, 459);
            this.btnExit.Name = "btnExit";
            this.btnExit.Size = new System.Drawing.Size(87, 23);
            this.btnExit.TabIndex = 26;
            this.btnExit.UseVisualStyleBackColor = true;
            this.btnExit.Click += new System.EventHandler(this.btnExit_Click);
            // 
            // lblMessage
            // 
            this.lblMessage.AutoSize = true;
            this.lblMessage.ForeColor = System.Drawing.Color.Red;
            this.lblMessage.Location = new System.Drawing.Point(14, 464);
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.Size = new System.Drawing.Size(69, 13);
            this.lblMessage.TabIndex = 35;
            this.lblMessage.Text = "lblMessage";
            this.lblMessage.Visible = false;
            // 
            // lstPrinters
            // 
            this.lstPrinters.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.colPrinterNames,
            this.colPrinterDriver,
            this.colNetworkPrinter,
            this.colAPF});
            this.lstPrinters.Enabled = false;
            this.lstPrinters.FullRowSelect = true;
            this.lstPrinters.GridLines = true;
            this.lstPrinters.HideSelection = false;
            this.lstPrinters.Location = new System.Drawing.Point(14, 44);
            this.lstPrinters.MultiSelect = false;
            this.lstPrinters.Name = "lstPrinters";
            this.lstPrinters.ShowGroups = false;
            this.lstPrinters.Size = new System.Drawing.Size(818, 409);
            this.lstPrinters.TabIndex = 36;
            this.lstPrinters.UseCompatibleStateImageBehavior = false;
            this.lstPrinters.View = System.Windows.Forms.View.Details;
            this.lstPrinters.ItemSelectionChanged += new System.Windows.Forms.ListViewItemSelectionChangedEventHandler(this.lstPrinters_ItemSelectionChanged);
            // 
            // colPrinterNames
            // 
            this.colPrinterNames.Text = "Printer Name";
            this.colPrinterNames.Width = 250;
            // 
            // colPrinterDriver
            // 
            this.colPrinterDriver.Text = "Printer Driver";
            this.colPrinterDriver.Width = 250;
            // 
            // colNetworkPrinter
            // 
            this.colNetworkPrinter.Text = "Network Printer";
            this.colNetworkPrinter.Width = 110;
            // 
            // colAPF
            // 
            this.colAPF.Text = "Advanced Printing Features";
            this.colAPF.Width = 170;
            // 
            // PrinterForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(844, 494);
            this.Controls.Add(this.lstPrinters);
            this.Controls.Add(this.lblMessage);
            this.Controls.Add(this.btnExit);
            this.Controls.Add(this.lblSelectTitle);
            this.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PrinterForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.PrinterForm_FormClosing);
            this.Load += new System.EventHandler(this.PrinterForm_Load);
            this.Shown += new System.EventHandler(this.PrinterForm_Shown);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label lblSelectTitle;
        private System.Windows.Forms.Button btnExit;
        private System.Windows.Forms.Label lblMessage;
        private System.Windows.Forms.ListView lstPrinters;
        private System.Windows.Forms.ColumnHeader colPrinterNames;
        private System.Windows.Forms.ColumnHeader colPrinterDriver;
        private System.Windows.Forms.ColumnHeader colNetworkPrinter;
        private System.Windows.Forms.ColumnHeader colAPF;
    }
}
