/*
 * Collects a requester's contact details, a description and an optional screenshot, then sends
 * them with the application's log file and ping-test file to an upload web service. Form1_Shown
 * fills the captions from resources. btnUpload_Click checks the required fields, locks the input
 * and calls StartUpload, which reads the files, configures a Service1 client from decrypted
 * configuration values and starts an asynchronous call.
 * objUploader_CreateAttachToIncidentCompleted later reports the outcome and unlocks input only on
 * failure. Inputs are locked and unlocked by the "txt" prefix of each top-level control's name.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ZenteNor.QUADENEXDiagUploadLogFile;
using ZenteNor.Classes;

namespace ZenteNor.FormsCitrix
{
	public class UploadLogFiles : Form
	{
		/// <summary>
		/// Nothing in InitializeComponent assigns this, so it stays null and Dispose skips it.
		/// </summary>
		private IContainer components;
		private Button btnExit;
		private TextBox txtUserName;
		private Label lblUserName;
		private Label lblPassWord;
		private TextBox txtPassWord;
		private Label lblTelephone;
		private TextBox txtTelephone;
		private Label lblName;
		private TextBox txtName;
		private Label lblDescription;
		private TextBox txtDescription;
		private Label lblApplication;
		private TextBox txtApplication;
		private Label lblEmail;
		private TextBox txtEmail;
		private Button btnUpload;
		private Label lblScreenshot;
		private OpenFileDialog openScreenShot;
		private TextBox txtScreenshotFile;
		private Button btnSearchScreenshot;
		private GroupBox groupBox1;
		private Label lblTitle;

		public UploadLogFiles( )
		{
			InitializeComponent( );
		}

		#region Form Events

		private void Form1_Load( object sender, EventArgs e )
		{
			GeneralFunctions.WriteToLogFile( ">Loaded form " + Name, true );
			this.BringToFront( );
		}

		private void Form1_Shown( object sender, EventArgs e )
		{
			// The designer texts such as "lblUserName" are overwritten here with resource strings,
			// each time the form is first shown.
			lblApplication.Text = Properties.Resources.UploadLogFilesFormApplication;
			lblDescription.Text = Properties.Resources.UploadLogFilesFormDescription;
			lblEmail.Text = Properties.Resources.UploadLogFilesFormEmail;
			lblName.Text = Properties.Resources.UploadLogFilesFormName;
			lblPassWord.Text = Properties.Resources.UploadLogFilesFormPassword;
			lblScreenshot.Text = Properties.Resources.UploadLogFilesFormScreenshot;
			lblTelephone.Text = Properties.Resources.UploadLogFilesFormTelephone;
			lblTitle.Text = Properties.Resources.UploadLogFilesFormTitle;
			lblUserName.Text = Properties.Resources.UploadLogFilesFormUserName;
			btnExit.Text = Properties.Resources.Close;
			btnUpload.Text = Properties.Resources.UploadLogFilesFormUpload;
			this.BringToFront( );
		}

		private void btnExit_Click( object sender, EventArgs e )
		{
			GeneralFunctions.WriteToLogFile( ">Closing the form " + Name, true );
			Dispose( );
		}

		/// <summary>
		/// Application, password and screenshot are optional. A field holding only spaces counts as
		/// filled, because only null or empty text fails.
		/// </summary>
		private bool ValidateRequiredFields( )
		{
			if( String.IsNullOrEmpty( txtUserName.Text ) )
				return false;
			if( String.IsNullOrEmpty( txtName.Text ) )
				return false;
			if( String.IsNullOrEmpty( txtDescription.Text ) )
				return false;
			if( String.IsNullOrEmpty( txtTelephone.Text ) )
				return false;
			if( String.IsNullOrEmpty( txtEmail.Text ) )
				return false;

			return true;
		}

		private void btnUpload_Click( object sender, EventArgs e )
		{
			if( !ValidateRequiredFields( ) )
			{
				MessageBox.Show( Properties.Resources.UploadLogFilesFormRequiredFieldsError );
				return;
			}

			this.btnUpload.Enabled = false;
			this.btnExit.Enabled = false;
			this.btnSearchScreenshot.Enabled = false;
			// Only top-level controls are visited. This covers every TextBox, including
			// txtPassWord and the read-only txtScreenshotFile, because all of them sit directly on
			// the form.
			foreach( Control c in this.Controls )
			{
				if( c.Name.Substring( 0, 3 ) == "txt" )
				{
					c.Enabled = false;
				}
			}

			try
			{
				// StartUpload catches its own exceptions, so this handler is reached only if that
				// catch block itself throws.
				StartUpload( );
			}
			catch( Exception evw )
			{
				GeneralFunctions.WriteToLogFile( String.Format( "Error trying to Upload Logfiles\r\nERROR={0}", evw ), true );
				MessageBox.Show( String.Format( Properties.Resources.UploadLogsUploadFailed, GeneralFunctions.Filename ) );
			}

		}

		private void StartUpload( )
		{
			try
			{
				String strLogFile = GeneralFunctions.Filename;
				String strPingTestFile = GeneralFunctions.FilenamePingTest;

				//file attachment
				Byte[] objDataLogFile = GeneralFunctions.ReturnByteDateFromFile( strLogFile );
				Byte[] objDataPingTest = GeneralFunctions.ReturnByteDateFromFile( strPingTestFile );

				Service1 objUploader = new Service1( );
				// URL, user and password are all stored encrypted in configuration and passed
				// through GeneralFunctions.Decrypt before use.
				objUploader.Url = GeneralFunctions.Decrypt( ConfigurationHelper.GetConfigValue("UploadServiceURL") );
				objUploader.Credentials = new System.Net.NetworkCredential( GeneralFunctions.Decrypt( ConfigurationHelper.GetConfigValue("UploadServiceU") ),
																			GeneralFunctions.Decrypt( ConfigurationHelper.GetConfigValue("UploadServiceP") ) );
				//callback handler
				objUploader.CreateAttachToIncidentCompleted +=
					new CreateAttachToIncidentCompletedEventHandler( objUploader_CreateAttachToIncidentCompleted );
				//proxy
				if( ConfigurationHelper.ProxyUsed )
				{
					// With ProxyUsed set, the system default proxy is used and authenticated with
					// the logged-on user's credentials.
					System.Net.IWebProxy objProxy = System.Net.WebRequest.DefaultWebProxy;
					objProxy.Credentials = System.Net.CredentialCache.DefaultCredentials;
					objUploader.Proxy = objProxy;
				}
				// The timeout is in milliseconds, so a call lasting longer than 4 seconds fails
				// and ends in the error branch of the completion handler.
				objUploader.Timeout = 4000;
				String strTicketInfo = GenerateTicketInfo( );
				if( !String.IsNullOrEmpty( txtScreenshotFile.Text ) )
				{
					Byte[] objScreenshot = GeneralFunctions.ReturnByteDateFromFile( txtScreenshotFile.Text );
					// Keeps the text after the last backslash, e.g. "C:\shots\err.png" gives
					// "err.png". With no backslash, LastIndexOf returns -1, so +1 yields 0 and the
					// whole path is kept.
					String strScreenshotFilename = txtScreenshotFile.Text.Substring( txtScreenshotFile.Text.LastIndexOf( "\\", StringComparison.Ordinal ) + 1 );
					objUploader.CreateAttachToIncidentAsync( strTicketInfo, objDataLogFile, objDataPingTest, strScreenshotFilename, objScreenshot );
				}
				else
				{
					// Without a screenshot, both the file name and the image data are sent as
					// null.
					objUploader.CreateAttachToIncidentAsync( strTicketInfo, objDataLogFile, objDataPingTest, null, null );
				}
			}
			catch( Exception evw )
			{
				GeneralFunctions.WriteToLogFile( String.Format( "Error trying to Upload Logfiles\r\nERROR={0}", evw ), true );
				MessageBox.Show( String.Format( Properties.Resources.UploadLogsUploadFailed, GeneralFunctions.Filename ) );
				// A failure before the asynchronous call starts means the completion handler never
				// runs, so input and the exit button are restored here.
				EnableInputForRetry( );
				btnExit.Enabled = true;
			}
		}

		private String GenerateTicketInfo( )
		{
			String ticketInfo = "Username: " + this.txtUserName.Text + "\r\n" +
								"Name: " + this.txtName.Text + "\r\n" +
								"Telephone: " + this.txtTelephone.Text + "\r\n" +
								"Email: " + this.txtEmail.Text + "\r\n" +
								"Application: " + this.txtApplication.Text + "\r\n" +
								"Description: " + this.txtDescription.Text + "\r\n\r\n";
			// Every line, including the blank line after Description, ends with the platform
			// newline, which on Windows is the same "\r\n".
			ticketInfo = ticketInfo.Replace( "\r\n", Environment.NewLine );

			return ticketInfo;
		}

		void objUploader_CreateAttachToIncidentCompleted( object sender, CreateAttachToIncidentCompletedEventArgs e )
		{
			// Success requires both no transport error and a service result of exactly "OK". Any
			// other result text is logged as the error.
			if( e.Error == null && e.Result == "OK" )
			{
				GeneralFunctions.WriteToLogFile( "Upload of Logfiles completed Succesfully", true );
				MessageBox.Show( String.Format( Properties.Resources.UploadLogsUploadSuccess ) );
			}
			else
			{
				GeneralFunctions.WriteToLogFile( "Error trying to Upload Logfiles\r\nERROR=" + ( e.Error != null ? e.Error.ToString( ) : e.Result ), true );
				MessageBox.Show( String.Format( Properties.Resources.UploadLogsUploadFailed, GeneralFunctions.Filename ) );
				EnableInputForRetry( );
			}
			// On success the inputs stay disabled, so only Close remains usable and the same
			// ticket cannot be sent twice. The client is disposed after each call.
			btnExit.Enabled = true;
			( ( Service1 )sender ).Dispose( );
		}

		/// <summary>
		/// This does not enable btnExit; each caller does that itself.
		/// </summary>
		private void EnableInputForRetry( )
		{
			btnSearchScreenshot.Enabled = true;
			btnUpload.Enabled = true;
			foreach( Control c in this.Controls )
			{
				if( c.Name.Substring( 0, 3 ) == "txt" )
				{
					c.Enabled = true;
				}
			}
		}

		private void btnSearchScreenshot_Click( object sender, EventArgs e )
		{
			openScreenShot.ShowDialog( );
			// FileName is copied even when the dialog is cancelled, so the box shows whatever path
			// the dialog last held.
			txtScreenshotFile.Text = openScreenShot.FileName;
		}

		#endregion

		private void UploadLogFiles_FormClosing( object sender, FormClosingEventArgs e )
		{
			// Only a close started by the user is logged and disposed here. Closes for other
			// reasons are left to the default handling.
			if( e.CloseReason == CloseReason.UserClosing )
			{
				GeneralFunctions.WriteToLogFile( ">Closing the form " + Name, true );
				Dispose( );
			}
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
			{
				components.Dispose( );
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent( )
		{
			ComponentResourceManager resources = new ComponentResourceManager( typeof( UploadLogFiles ) );
			this.btnExit = new Button( );
			this.txtUserName = new TextBox( );
			this.lblUserName = new Label( );
			this.lblPassWord = new Label( );
			this.txtPassWord = new TextBox( );
			this.lblTelephone = new Label( );
			this.txtTelephone = new TextBox( );
			this.lblName = new Label( );
			this.txtName = new TextBox( );
			this.lblDescription = new Label( );
			this.txtDescription = new TextBox( );
			this.lblApplication = new Label( );
			this.txtApplication = new TextBox( );
			this.lblEmail = new Label( );
			this.txtEmail = new TextBox( );
			this.btnUpload = new Button( );
			this.lblScreenshot = new Label( );
			this.openScreenShot = new OpenFileDialog( );
			this.txtScreenshotFile = new TextBox( );
			this.btnSearchScreenshot = new Button( );
			this.groupBox1 = new GroupBox( );
			this.lblTitle = new Label( );
			this.groupBox1.SuspendLayout( );
			this.SuspendLayout( );
			// 
			// btnExit
			// 
			this.btnExit.DialogResult = DialogResult.Cancel;
			this.btnExit.Font = new Font( "Verdana", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0 );
			this.btnExit.Location = new Point( 538, 528 );
			this.btnExit.Name = "btnExit";
			this.btnExit.Size = new Size( 87, 23 );
			this.btnExit.TabIndex = 10;
			this.btnExit.Text = "btnExit";
			this.btnExit.UseVisualStyleBackColor = true;
			this.btnExit.Click += new EventHandler( this.btnExit_Click );
			// 
			// txtUserName
			// 
			this.txtUserName.Location = new Point( 277, 183 );
			this.txtUserName.Name = "txtUserName";
			this.txtUserName.Size = new Size( 348, 21 );
			this.txtUserName.TabIndex = 0;
			// 
			// lblUserName
			// 
			this.lblUserName.AutoSize = true;
			this.lblUserName.Font = new Font( "Verdana", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0 );
			this.lblUserName.Location = new Point( 17, 184 );
			this.lblUserName.Name = "lblUserName";
			this.lblUserName.Size = new Size( 79, 13 );
			this.lblUserName.TabIndex = 29;
			this.lblUserName.Text = "lblUserName";
			// 
			// lblPassWord
			// 
			this.lblPassWord.AutoSize = true;
			this.lblPassWord.Font = new Font( "Verdana", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0 );
			this.lblPassWord.Location = new Point( 17, 210 );
			this.lblPassWord.Name = "lblPassWord";
			this.lblPassWord.Size = new Size( 75, 13 );
			this.lblPassWord.TabIndex = 31;
			this.lblPassWord.Text = "lblPassWord";
			// 
			// txtPassWord
			// 
			this.txtPassWord.Location = new Point( 277, 209 );
			this.txtPassWord.Name = "txtPassWord";
			this.txtPassWord.Size = new Size( 348, 21 );
			this.txtPassWord.TabIndex = 1;
			this.txtPassWord.UseSystemPasswordChar = true;
			// 
			// lblTelephone
			// 
			this.lblTelephone.AutoSize = true;
			this.lblTelephone.Font = new Font( "Verdana", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0 );
			this.lblTelephone.Location = new Point( 17, 262 );
			this.lblTelephone.Name = "lblTelephone";
			this.lblTelephone.Size = new Size( 78, 13 );
			this.lblTelephone.TabIndex = 35;
			this.lblTelephone.Text = "lblTelephone";
			// 
			// txtTelephone
			// 
			this.txtTelephone.Location = new Point( 277, 261 );
			this.txtTelephone.Name = "txtTelephone";
			this.txtTelephone.Size = new Size( 348, 21 );
			this.txtTelephone.TabIndex = 3;
			// 
			// lblName
			// 
			this.lblName.AutoSize = true;
			this.lblName.Font = new Font( "Verdana", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0 );
			this.lblName.Location = new Point( 17, 236 );
			this.lblName.Name = "lblName";
			this.lblName.Size = new Size( 53, 13 );
			this.lblName.TabIndex = 33;
			this.lblName.Text = "lblName";
			// 
			// txtName
			// 
			this.txtName.Location = new Point( 277, 235 );
			this.txtName.Name = "txtName";
			this.txtName.Size = new Size( 348, 21 );
			this.txtName.TabIndex = 2;
			// 
			// lblDescription
			// 
			this.lblDescription.AutoSize = true;
			this.lblDescription.Font = new Font( "Verdana", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0 );
			this.lblDescription.Location = new Point( 17, 366 );
			this.lblDescription.Name = "lblDescription";
			this.lblDescription.Size = new Size( 84, 13 );
			this.lblDescription.TabIndex = 41;
			this.lblDescription.Text = "lblDescription";
			// 
			// txtDescription
			// 
			this.txtDescription.AcceptsReturn = true;
			this.txtDescription.Location = new Point( 277, 365 );
			this.txtDescription.Multiline = true;
			this.txtDescription.Name = "txtDescription";
			this.txtDescription.ScrollBars = ScrollBars.Vertical;
			this.txtDescription.Size = new Size( 348, 131 );
			this.txtDescription.TabIndex = 7;
			// 
			// lblApplication
			// 
			this.lblApplication.AutoSize = true;
			this.lblApplication.Font = new Font( "Verdana", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0 );
			this.lblApplication.Location = new Point( 17, 314 );
			this.lblApplication.Name = "lblApplication";
			this.lblApplication.Size = new Size( 82, 13 );
			this.lblApplication.TabIndex = 39;
			this.lblApplication.Text = "lblApplication";
			// 
			// txtApplication
			// 
			this.txtApplication.Location = new Point( 277, 313 );
			this.txtApplication.Name = "txtApplication";
			this.txtApplication.Size = new Size( 348, 21 );
			this.txtApplication.TabIndex = 5;
			// 
			// lblEmail
			// 
			this.lblEmail.AutoSize = true;
			this.lblEmail.Font = new Font( "Verdana", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0 );
			this.lblEmail.Location = new Point( 17, 288 );
			this.lblEmail.Name = "lblEmail";
			this.lblEmail.Size = new Size( 51, 13 );
			this.lblEmail.TabIndex = 37;
			this.lblEmail.Text = "lblEmail";
			// 
			// txtEmail
			// 
			this.txtEmail.Location = new Point( 277, 287 );
			this.txtEmail.Name = "txtEmail";
			this.txtEmail.Size = new Size( 348, 21 );
			this.txtEmail.TabIndex = 4;
			// 
			// btnUpload
			// 
			this.btnUpload.Font = new Font( "Verdana", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0 );
			this.btnUpload.Location = new Point( 277, 528 );
			this.btnUpload.Name = "btnUpload";
			this.btnUpload.Size = new Size( 254, 23 );
			this.btnUpload.TabIndex = 9;
			this.btnUpload.Text = "btnUpload";
			this.btnUpload.UseVisualStyleBackColor = true;
			this.btnUpload.Click += new EventHandler( this.btnUpload_Click );
			// 
			// lblScreenshot
			// 
			this.lblScreenshot.AutoSize = true;
			this.lblScreenshot.Font = new Font( "Verdana", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0 );
			this.lblScreenshot.Location = new Point( 17, 503 );
			this.lblScreenshot.Name = "lblScreenshot";
			this.lblScreenshot.Size = new Size( 84, 13 );
			this.lblScreenshot.TabIndex = 44;
			this.lblScreenshot.Text = "lblScreenshot";
			// 
			// openScreenShot
			// 
			this.openScreenShot.Filter = "Images|*.jpg;*.jpeg;*.bmp;*.png;*.gif";
			// 
			// txtScreenshotFile
			// 
			this.txtScreenshotFile.Location = new Point( 277, 502 );
			this.txtScreenshotFile.Name = "txtScreenshotFile";
			this.txtScreenshotFile.ReadOnly = true;
			this.txtScreenshotFile.Size = new Size( 311, 21 );
			this.txtScreenshotFile.TabIndex = 45;
			// 
			// btnSearchScreenshot
			// 
			this.btnSearchScreenshot.Font = new Font( "Verdana", 8.25F, FontStyle.Bold, GraphicsUnit.Point, 0 );
			this.btnSearchScreenshot.Location = new Point( 589, 502 );
			this.btnSearchScreenshot.Margin = new Padding( 0 );
			this.btnSearchScreenshot.Name = "btnSearchScreenshot";
			this.btnSearchScreenshot.Size = new Size( 37, 20 );
			this.btnSearchScreenshot.TabIndex = 8;
			this.btnSearchScreenshot.Text = "...";
			this.btnSearchScreenshot.TextAlign = ContentAlignment.TopCenter;
			this.btnSearchScreenshot.UseVisualStyleBackColor = true;
			this.btnSearchScreenshot.Click += new EventHandler( this.btnSearchScreenshot_Click );
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add( this.lblTitle );
			this.groupBox1.Location = new Point( 9, 9 );
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new Size( 616, 168 );
			this.groupBox1.TabIndex = 49;
			this.groupBox1.TabStop = false;
			// 
			// lblTitle
			// 
			this.lblTitle.Font = new Font( "Verdana", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0 );
			this.lblTitle.Location = new Point( 6, 17 );
			this.lblTitle.Name = "lblTitle";
			this.lblTitle.Size = new Size( 609, 144 );
			this.lblTitle.TabIndex = 29;
			this.lblTitle.Text = resources.GetString( "lblTitle.Text" );
			// 
			// UploadLogFiles
			// 
			this.AutoScaleDimensions = new SizeF( 7F, 13F );
			this.AutoScaleMode = AutoScaleMode.Font;
			this.BackColor = Color.White;
			this.ClientSize = new Size( 646, 565 );
			this.Controls.Add( this.groupBox1 );
			this.Controls.Add( this.btnSearchScreenshot );
			this.Controls.Add( this.txtScreenshotFile );
			this.Controls.Add( this.lblScreenshot );
			this.Controls.Add( this.btnUpload );
			this.Controls.Add( this.lblDescription );
			this.Controls.Add( this.txtDescription );
			this.Controls.Add( this.lblApplication );
			this.Controls.Add( this.txtApplication );
			this.Controls.Add( this.lblEmail );
			this.Controls.Add( this.txtEmail );
			this.Controls.Add( this.lblTelephone );
			this.Controls.Add( this.txtTelephone );
			this.Controls.Add( this.lblName );
			this.Controls.Add( this.txtName );
			this.Controls.Add( this.lblPassWord );
			this.Controls.Add( this.txtPassWord );
			this.Controls.Add( this.lblUserName );
			this.Controls.Add( this.txtUserName );
			this.Controls.Add( this.btnExit );
			this.Font = new Font( "Verdana", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0 );
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.Icon = ( Icon )resources.GetObject( "$this.Icon" );
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "UploadLogFiles";
			this.StartPosition = FormStartPosition.CenterScreen;
			this.FormClosing += new FormClosingEventHandler( this.UploadLogFiles_FormClosing );
			this.Load += new EventHandler( this.Form1_Load );
			this.Shown += new EventHandler( this.Form1_Shown );
			this.groupBox1.ResumeLayout( false );
			this.ResumeLayout( false );
			this.PerformLayout( );
		}
	}
}
