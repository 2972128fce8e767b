/*
 * Lists each printer returned by WMI's Win32_Printer class and lets the user flip that printer's
 * RawOnly property, which the grid shows as Advanced Printing Features "Disabled" when RawOnly is
 * True. The list is filled once the form is shown. Selecting a row drives the rest: network
 * printers are refused, otherwise the user confirms, ChangeApfForThisPrinter inverts RawOnly and
 * writes it back through WMI, and only on success is the row's text updated, without querying
 * again. The outcome is shown in lblMessage (green for saved or no change, red for failure) and
 * written to the log.
 */
#region

using System;
using System.Management;
using System.Windows.Forms;
using ZenteNor.Classes;
using ZenteNor.Properties;

#endregion

namespace ZenteNor.FormsCitrix
{
    /// <summary>
    ///     IMPORTANT NOTE:
    ///     In the printers' properties, if we run a command PRINTUI.EXE, that means that the user wants to
    ///     change the advanced printer settings (Advanced Printing Features).
    ///     However this POPS UP a window, and in some systems, is not allowing us to capture the Input by SendKeys.
    ///     i.e:
    ///     In my W7, this pop up gives the focus to the child window, so I couldn't send the Keys to this pop up window.
    ///     *********************
    ///     The only way I could find was to change a parameter (APF_DISABLED) of the Win32_Printer through WMI (ManagementObject)
    ///     No more messy Control -> print & Fax -> right click printer -> Printer properties ->
    ///     control Panel -> Printer_properties_pro_ui_Dialogbox - > advanced printing features or Ctrl+A then OK
    ///     **********************
    /// </summary>
    public partial class PrinterForm : Form
    {
        public PrinterForm()
        {
            InitializeComponent();
        }

        private void PrinterForm_Load(object sender, EventArgs e)
        {
            GeneralFunctions.WriteToLogFile(string.Format(">Loaded form {0}", Name), true);
            
            //Load any resources defined
            lblSelectTitle.Text = Resources.PrinterFormSelectPrinter;
            btnExit.Text = Resources.Close;

            BringToFront();
        }

        private void PrinterForm_Shown(object sender, EventArgs e)
        {
            // Filling happens on Shown rather than Load, so the form is already on screen while
            // the WMI query runs.
            FillupListViewWithPrinters();

            BringToFront();
        }

        private void FillupListViewWithPrinters()
        {
            // The list stays disabled while it is rebuilt and is enabled again only after every
            // printer has been added, so no row can be selected mid-fill.
            lstPrinters.Enabled = false;
            lstPrinters.Items.Clear();

            using (var query = new ManagementObjectSearcher("SELECT * from Win32_Printer"))
            using (ManagementObjectCollection queryCollection = query.Get())
            foreach (ManagementObject mo in queryCollection)
            {
                // Element order must match the designer's columns (name, driver, network, APF
                // state); the selection handler reads SubItems 0, 2 and 3 by these positions.
                var printerElement = new string[4];

                printerElement[0] = mo.GetPropertyValue("Name").ToString();
                printerElement[1] = mo.GetPropertyValue("DriverName").ToString();
                // Network is stored as the boolean's text, "True" or "False", which the selection
                // handler compares against "True".
                printerElement[2] = mo.GetPropertyValue("Network").ToString();
                // RawOnly True shows as "Disabled" and any other value as "Enabled"; e.g. a
                // printer with RawOnly False appears as Enabled.
                if (mo.GetPropertyValue("RawOnly").ToString() == "True")
                    printerElement[3] = "Disabled";
                else
                    printerElement[3] = "Enabled";

                var item = new ListViewItem(printerElement);
                lstPrinters.Items.Add(item);
                mo.Dispose();
            }

            lstPrinters.Enabled = true;
            // With no row preselected, the first click on any row raises ItemSelectionChanged with
            // IsSelected true.
            lstPrinters.SelectedIndices.Clear();
        }

        private void btnExit_Click(object sender, EventArgs e)
        {
            GeneralFunctions.WriteToLogFile(string.Format(">Closing form {0}", Name), true);

            Dispose();
        }

        private bool ChangeApfForThisPrinter(string printerName)
        {
            bool result = false;

            try
            {
                GeneralFunctions.WriteToLogFile(string.Format("Trying to change the printer {0}", printerName), true);

                // Backslashes and single quotes are escaped for the WQL string literal, so a name
                // like \\srv\HP is queried as \\\\srv\\HP.
                using (var query = new ManagementObjectSearcher(string.Format("SELECT * from Win32_Printer WHERE Name = '{0}'",
                                                                       printerName.Replace("\\", "\\\\").Replace("'", "\\'"))))
                using (var printers = query.Get())
                foreach (ManagementObject queryObj in printers)
                {
                    // RawOnly is inverted from its current WMI value, not from the grid text, and
                    // Put writes it back for each matching printer.
                    if (queryObj.GetPropertyValue("RawOnly").ToString() == "True")
                        queryObj.SetPropertyValue("RawOnly", "False");
                    else
                        queryObj.SetPropertyValue("RawOnly", "True");

                    queryObj.Put();
                    queryObj.Dispose();
                }

                // Success is reported even when no printer matched the name, since an empty result
                // raises no exception.
                lblMessage.ForeColor = System.Drawing.Color.Green;
                lblMessage.Text = Resources.PrinterFormSettingsSaved;

                result = true;

                GeneralFunctions.WriteToLogFile(string.Format("Printer Changed successfully"), true);
            }
            catch (Exception ex)
            {
                // Any exception from the query or Put lands here and leaves result false, so the
                // caller keeps the row's old text; the message is formatted with
                // GeneralFunctions.Filename.
                GeneralFunctions.WriteToLogFile(string.Format("ERROR trying to change printer settings. Error={0}", ex), true);

                lblMessage.ForeColor = System.Drawing.Color.Red;
                lblMessage.Text = string.Format(Resources.PrinterFormFailedSavingSettings,
                                                GeneralFunctions.Filename);
            }

            lblMessage.Visible = true;

            return result;
        }

        private void lstPrinters_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            // The event also fires when a row loses selection; only a newly selected row starts
            // the toggle.
            if (!e.IsSelected)
                return;

            lblMessage.Visible = false;

            // Column 2 holds the WMI Network flag; network printers are refused and nothing is
            // written.
            if (e.Item.SubItems[2].Text == "True")
            {
                GeneralFunctions.WriteToLogFile(string.Format("Cannot change Network printer:{0}", e.Item.SubItems[0].Text),
                                                true);
                MessageBox.Show(Resources.PrinterFormCannotChangeNetworkPrinter);
                return;
            }

            string printerName = e.Item.SubItems[0].Text;


            string newStatus;
            string msg;
            // The prompt and newStatus are the opposite of the row's current text; e.g. a
            // "Disabled" row asks to enable and becomes "Enabled" after a successful write.
            if (e.Item.SubItems[3].Text == "Disabled")
            {
                GeneralFunctions.WriteToLogFile(
                    string.Format(Resources.PrinterFormEnableAPF,
                                  printerName), true);

                msg = string.Format(Resources.PrinterFormEnableAPF, printerName);
                newStatus = "Enabled";
            }
            else
            {
                GeneralFunctions.WriteToLogFile(
                    string.Format(Resources.PrinterFormDisableAPF, printerName), true);
                msg = string.Format(Resources.PrinterFormDisableAPF, printerName);
                newStatus = "Disabled";
            }

            if (MessageBox.Show(msg, Resources.PrinterFormAPF,
                                MessageBoxButtons.YesNo) == DialogResult.Yes)
            {
                // The row text changes only when the WMI write succeeded; on failure
                // ChangeApfForThisPrinter has already shown the red message.
                if (ChangeApfForThisPrinter(printerName))
                    e.Item.SubItems[3].Text = newStatus;
            }
            else
            {
                lblMessage.Visible = true;
                lblMessage.ForeColor = System.Drawing.Color.Green;
                lblMessage.Text = string.Format(Resources.PrinterFormNoChangesMade, printerName);
            }
        }

        private void PrinterForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Only a close started by the user is logged and disposed here; other close reasons
            // pass straight through.
            if (e.CloseReason != CloseReason.UserClosing)
                return;

            GeneralFunctions.WriteToLogFile(string.Format(">Closing form {0}", Name), true);

            Dispose();
        }
    }
}
