/*
 * Runs a settings dialog that loads the media server's configuration file, found next to the
 * server executable, into a settings manager. It shows the settings across General, Directories,
 * Authorization and Clients tabs, validates edits, writes them back and offers to restart the
 * server's Windows service. On load the form builds the settings manager and parser, fills the
 * lists and controls, then creates tool tips. Apply or OK runs every validator, drains their
 * queued messages, copies each section into the in-memory settings, writes the file and re-reads
 * it. Client profiles share one set of controls: black text is the client's own value and blue
 * text is a value inherited from the Default client. The populatingClients flag keeps programmatic
 * changes from raising edit prompts or saves, and switching clients saves and rewrites the file
 * before the next client is loaded.
 */
#region Using

using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Net;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using System.ServiceProcess;
using System.Drawing.Drawing2D;

using CalnoVik.Configuration;
using IXRANEX.Configuration.UI;
using CalnoVik.Licensing;

#endregion

namespace IXRANEX.Configuration.UI
{
	/// <summary>
	/// The Locura Personal Media Server Configuration.
	/// </summary>
	public class LocuraConfiguration : Form
	{
		// Constants
		#region Constants

		private const string ServiceName = "Locura Personal Media Server";
		/// <summary>
		/// Base tool tip texts for the path boxes; SetToolTipsPath appends the translated current
		/// value, and the TextChanged handlers reuse these texts so the tip follows each edit.
		/// </summary>
		private const string ToolTipStandardWwwRoot = "The root path at which the web site is located.";
		private const string ToolTipStandardErrorDir = "The path at which the error documents are located.";
		private const string ToolTipDebugLogFile = "The file name used for logging.";
		private const string ToolTipClientTemplateRoot = "The root path at which the folder browser templates are located.";

		#endregion


		// Constructors
		#region Constructors

		/// <summary>
		/// Default constructor.
		/// </summary>
		public LocuraConfiguration()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		#endregion

		// Disposal
		#region Disposal

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">Whether or not managed resources should be disposed.</param>
		protected override void Dispose(bool disposing)
		{
			// The null check covers the case where no component container was ever created for the
			// form.
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#endregion

		// Windows Form Designer generated code
		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(LocuraConfiguration));
			this.tabSections = new System.Windows.Forms.TabControl();
			this.tabGeneral = new System.Windows.Forms.TabPage();
			this.groupBox9 = new System.Windows.Forms.GroupBox();
			this.debugLogFileBrowse = new System.Windows.Forms.Button();
			this.debugShowErrorDetail = new System.Windows.Forms.ComboBox();
			this.label21 = new System.Windows.Forms.Label();
			this.debugLogConnections = new System.Windows.Forms.CheckBox();
			this.debugLogFile = new System.Windows.Forms.TextBox();
			this.label20 = new System.Windows.Forms.Label();
			this.groupBox4 = new System.Windows.Forms.GroupBox();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.url = new System.Windows.Forms.LinkLabel();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.defaultContentType = new System.Windows.Forms.TextBox();
			this.label3 = new System.Windows.Forms.Label();
			this.responseChunkSize = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.webPort = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.tabDirectories = new System.Windows.Forms.TabPage();
			this.groupBox12 = new System.Windows.Forms.GroupBox();
			this.virtualDirsRemove = new System.Windows.Forms.Button();
			this.virtualDirsEdit = new System.Windows.Forms.Button();
			this.virtualDirsAdd = new System.Windows.Forms.Button();
			this.virtualDirs = new System.Windows.Forms.ListView();
			this.colDirectoryName = new System.Windows.Forms.ColumnHeader();
			this.colPath = new System.Windows.Forms.ColumnHeader();
			this.groupBox11 = new System.Windows.Forms.GroupBox();
			this.standardDirsErrorDirBrowse = new System.Windows.Forms.Button();
			this.standardDirsWwwRootBrowse = new System.Windows.Forms.Button();
			this.standardDirsErrorDir = new System.Windows.Forms.TextBox();
			this.label24 = new System.Windows.Forms.Label();
			this.standardDirsWwwRoot = new System.Windows.Forms.TextBox();
			this.label23 = new System.Windows.Forms.Label();
			this.tabAuthorization = new System.Windows.Forms.TabPage();
			this.groupBox10 = new System.Windows.Forms.GroupBox();
			this.label22 = new System.Windows.Forms.Label();
			this.vmaidFileTypesRemove = new System.Windows.Forms.Button();
			this.vmaidFileTypesAdd = new System.Windows.Forms.Button();
			this.vmaidFileTypesAddNew = new System.Windows.Forms.TextBox();
			this.vmaidFileTypes = new System.Windows.Forms.ListBox();
			this.groupBox3 = new System.Windows.Forms.GroupBox();
			this.label7 = new System.Windows.Forms.Label();
			this.licenseVmaid = new System.Windows.Forms.TextBox();
			this.label6 = new System.Windows.Forms.Label();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.authorizationPurchase = new System.Windows.Forms.LinkLabel();
			this.licenseKey4 = new System.Windows.Forms.TextBox();
			this.licenseKey3 = new System.Windows.Forms.TextBox();
			this.licenseKey2 = new System.Windows.Forms.TextBox();
			this.licenseKey1 = new System.Windows.Forms.TextBox();
			this.label5 = new System.Windows.Forms.Label();
			this.tabClients = new System.Windows.Forms.TabPage();
			this.clientThemes = new System.Windows.Forms.TabControl();
			this.tabClientsGeneral = new System.Windows.Forms.TabPage();
			this.groupBox6 = new System.Windows.Forms.GroupBox();
			this.clientHeight = new System.Windows.Forms.TextBox();
			this.label12 = new System.Windows.Forms.Label();
			this.clientWidth = new System.Windows.Forms.TextBox();
			this.label11 = new System.Windows.Forms.Label();
			this.groupBox5 = new System.Windows.Forms.GroupBox();
			this.clientUserAgentKeyword = new System.Windows.Forms.TextBox();
			this.Label10 = new System.Windows.Forms.Label();
			this.label9 = new System.Windows.Forms.Label();
			this.clientName = new System.Windows.Forms.TextBox();
			this.tabClientsThemes = new System.Windows.Forms.TabPage();
			this.label14 = new System.Windows.Forms.Label();
			this.clientThemePreview = new System.Windows.Forms.PictureBox();
			this.label13 = new System.Windows.Forms.Label();
			this.clientAvailableThemes = new System.Windows.Forms.ListBox();
			this.label4 = new System.Windows.Forms.Label();
			this.clientActiveTheme = new System.Windows.Forms.ComboBox();
			this.tabClientsHandlers = new System.Windows.Forms.TabPage();
			this.clientHandlers = new System.Windows.Forms.TabControl();
			this.clientHandlerFolderBrowser = new System.Windows.Forms.TabPage();
			this.clientDirectoryMaxPerPage = new System.Windows.Forms.TextBox();
			this.clientSelectedTemplate = new System.Windows.Forms.ComboBox();
			this.label15 = new System.Windows.Forms.Label();
			this.label16 = new System.Windows.Forms.Label();
			this.clientTemplateRoot = new System.Windows.Forms.TextBox();
			this.label19 = new System.Windows.Forms.Label();
			this.label18 = new System.Windows.Forms.Label();
			this.clientFileMaxPerPage = new System.Windows.Forms.TextBox();
			this.clientHandlerRSSBuilder = new System.Windows.Forms.TabPage();
			this.groupBox8 = new System.Windows.Forms.GroupBox();
			this.clientVideoImageTypes = new System.Windows.Forms.TextBox();
			this.label27 = new System.Windows.Forms.Label();
			this.clientPhotoImageTypes = new System.Windows.Forms.TextBox();
			this.label28 = new System.Windows.Forms.Label();
			this.clientAudioImageTypes = new System.Windows.Forms.TextBox();
			this.label29 = new System.Windows.Forms.Label();
			this.groupBox7 = new System.Windows.Forms.GroupBox();
			this.clientVideoFileTypes = new System.Windows.Forms.TextBox();
			this.label26 = new System.Windows.Forms.Label();
			this.clientPhotoFileTypes = new System.Windows.Forms.TextBox();
			this.label25 = new System.Windows.Forms.Label();
			this.clientAudioFileTypes = new System.Windows.Forms.TextBox();
			this.label17 = new System.Windows.Forms.Label();
			this.clientRemove = new System.Windows.Forms.Button();
			this.clientAdd = new System.Windows.Forms.Button();
			this.currentClient = new System.Windows.Forms.ComboBox();
			this.label8 = new System.Windows.Forms.Label();
			this.ok = new System.Windows.Forms.Button();
			this.cancel = new System.Windows.Forms.Button();
			this.apply = new System.Windows.Forms.Button();
			this.folderBrowser = new System.Windows.Forms.FolderBrowserDialog();
			this.fileBrowser = new System.Windows.Forms.OpenFileDialog();
			this.restoreOriginal = new System.Windows.Forms.Button();
			this.clientFBAudioImageTypes = new System.Windows.Forms.TextBox();
			this.label30 = new System.Windows.Forms.Label();
			this.clientEnableFolderCounts = new System.Windows.Forms.CheckBox();
			this.tabSections.SuspendLayout();
			this.tabGeneral.SuspendLayout();
			this.groupBox9.SuspendLayout();
			this.groupBox4.SuspendLayout();
			this.groupBox1.SuspendLayout();
			this.tabDirectories.SuspendLayout();
			this.groupBox12.SuspendLayout();
			this.groupBox11.SuspendLayout();
			this.tabAuthorization.SuspendLayout();
			this.groupBox10.SuspendLayout();
			this.groupBox3.SuspendLayout();
			this.groupBox2.SuspendLayout();
			this.tabClients.SuspendLayout();
			this.clientThemes.SuspendLayout();
			this.tabClientsGeneral.SuspendLayout();
			this.groupBox6.SuspendLayout();
			this.groupBox5.SuspendLayout();
			this.tabClientsThemes.SuspendLayout();
			this.tabClientsHandlers.SuspendLayout();
			this.clientHandlers.SuspendLayout();
			this.clientHandlerFolderBrowser.SuspendLayout();
			this.clientHandlerRSSBuilder.SuspendLayout();
			this.groupBox8.SuspendLayout();
			this.groupBox7.SuspendLayout();
			this.SuspendLayout();
			// tabSections
			this.tabSections.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.tabSections.Controls.Add(this.tabGeneral);
			this.tabSections.Controls.Add(this.tabDirectories);
			this.tabSections.Controls.Add(this.tabAuthorization);
			this.tabSections.Controls.Add(this.tabClients);
			this.tabSections.Location = new System.Drawing.Point(8, 8);
			this.tabSections.Name = "tabSections";
			this.tabSections.SelectedIndex = 0;
			this.tabSections.Size = new System.Drawing.Size(408, 320);
			this.tabSections.TabIndex = 41;
			// tabGeneral
			this.tabGeneral.Controls.Add(this.groupBox9);
			this.tabGeneral.Controls.Add(this.groupBox4);
			this.tabGeneral.Controls.Add(this.groupBox1);
			this.tabGeneral.Location = new System.Drawing.Point(4, 22);
			this.tabGeneral.Name = "tabGeneral";
			this.tabGeneral.Size = new System.Drawing.Size(400, 294);
			this.tabGeneral.TabIndex = 0;
			this.tabGeneral.Text = "General";
			// groupBox9
			this.groupBox9.Controls.Add(this.debugLogFileBrowse);
			this.groupBox9.Controls.Add(this.debugShowErrorDetail);
			this.groupBox9.Controls.Add(this.label21);
			this.groupBox9.Controls.Add(this.debugLogConnections);
			this.groupBox9.Controls.Add(this.debugLogFile);
			this.groupBox9.Controls.Add(this.label20);
			this.groupBox9.Location = new System.Drawing.Point(16, 96);
			this.groupBox9.Name = "groupBox9";
			this.groupBox9.Size = new System.Drawing.Size(368, 120);
			this.groupBox9.TabIndex = 2;
			this.groupBox9.TabStop = false;
			this.groupBox9.Text = "Logging";
			// debugLogFileBrowse
			this.debugLogFileBrowse.Location = new System.Drawing.Point(336, 40);
			this.debugLogFileBrowse.Name = "debugLogFileBrowse";
			this.debugLogFileBrowse.Size = new System.Drawing.Size(24, 24);
			this.debugLogFileBrowse.TabIndex = 4;
			this.debugLogFileBrowse.Text = "...";
			this.debugLogFileBrowse.Click += new System.EventHandler(this.debugLogFileBrowse_Click);
			// debugShowErrorDetail
			this.debugShowErrorDetail.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.debugShowErrorDetail.Location = new System.Drawing.Point(8, 88);
			this.debugShowErrorDetail.Name = "debugShowErrorDetail";
			this.debugShowErrorDetail.Size = new System.Drawing.Size(152, 21);
			this.debugShowErrorDetail.TabIndex = 5;
			// label21
			this.label21.Location = new System.Drawing.Point(8, 24);
			this.label21.Name = "label21";
			this.label21.Size = new System.Drawing.Size(352, 16);
			this.label21.TabIndex = 3;
			this.label21.Text = "Log File";
			// debugLogConnections
			this.debugLogConnections.Location = new System.Drawing.Point(184, 88);
			this.debugLogConnections.Name = "debugLogConnections";
			this.debugLogConnections.Size = new System.Drawing.Size(176, 24);
			this.debugLogConnections.TabIndex = 6;
			this.debugLogConnections.Text = "Log Connections";
			// debugLogFile
			this.debugLogFile.Location = new System.Drawing.Point(8, 40);
			this.debugLogFile.Name = "debugLogFile";
			this.debugLogFile.Size = new System.Drawing.Size(328, 20);
			this.debugLogFile.TabIndex = 3;
			this.debugLogFile.Text = "";
			this.debugLogFile.TextChanged += new System.EventHandler(this.debugLogFile_TextChanged);
			// label20
			this.label20.Location = new System.Drawing.Point(8, 72);
			this.label20.Name = "label20";
			this.label20.Size = new System.Drawing.Size(152, 16);
			this.label20.TabIndex = 0;
			this.label20.Text = "Show Detail";
			// groupBox4
			this.groupBox4.Controls.Add(this.pictureBox1);
			this.groupBox4.Controls.Add(this.url);
			this.groupBox4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.groupBox4.Location = new System.Drawing.Point(16, 224);
			this.groupBox4.Name = "groupBox4";
			this.groupBox4.Size = new System.Drawing.Size(368, 56);
			this.groupBox4.TabIndex = 1;
			this.groupBox4.TabStop = false;
			this.groupBox4.Text = "To access the media server, use this address";
			// pictureBox1
			this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
			this.pictureBox1.Location = new System.Drawing.Point(8, 16);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(32, 32);
			this.pictureBox1.TabIndex = 1;
			this.pictureBox1.TabStop = false;
			// url
			this.url.Location = new System.Drawing.Point(48, 24);
			this.url.Name = "url";
			this.url.Size = new System.Drawing.Size(304, 16);
			this.url.TabIndex = 0;
			this.url.TabStop = true;
			this.url.Text = "url";
			this.url.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.url_LinkClicked);
			// groupBox1
			this.groupBox1.Controls.Add(this.defaultContentType);
			this.groupBox1.Controls.Add(this.label3);
			this.groupBox1.Controls.Add(this.responseChunkSize);
			this.groupBox1.Controls.Add(this.label2);
			this.groupBox1.Controls.Add(this.webPort);
			this.groupBox1.Controls.Add(this.label1);
			this.groupBox1.Location = new System.Drawing.Point(16, 16);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(368, 72);
			this.groupBox1.TabIndex = 0;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Server";
			// defaultContentType
			this.defaultContentType.Location = new System.Drawing.Point(96, 40);
			this.defaultContentType.MaxLength = 100;
			this.defaultContentType.Name = "defaultContentType";
			this.defaultContentType.Size = new System.Drawing.Size(168, 20);
			this.defaultContentType.TabIndex = 1;
			this.defaultContentType.Text = "";
			// label3
			this.label3.Location = new System.Drawing.Point(96, 24);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(168, 16);
			this.label3.TabIndex = 4;
			this.label3.Text = "Default Content Type";
			// responseChunkSize
			this.responseChunkSize.Location = new System.Drawing.Point(272, 40);
			this.responseChunkSize.MaxLength = 6;
			this.responseChunkSize.Name = "responseChunkSize";
			this.responseChunkSize.Size = new System.Drawing.Size(88, 20);
			this.responseChunkSize.TabIndex = 2;
			this.responseChunkSize.Text = "";
			this.responseChunkSize.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			// label2
			this.label2.Location = new System.Drawing.Point(272, 24);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(88, 16);
			this.label2.TabIndex = 2;
			this.label2.Text = "Chunk Size";
			// webPort
			this.webPort.Location = new System.Drawing.Point(8, 40);
			this.webPort.MaxLength = 5;
			this.webPort.Name = "webPort";
			this.webPort.Size = new System.Drawing.Size(80, 20);
			this.webPort.TabIndex = 0;
			this.webPort.Text = "";
			this.webPort.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.webPort.TextChanged += new System.EventHandler(this.webPort_TextChanged);
			// label1
			this.label1.Location = new System.Drawing.Point(8, 24);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(80, 16);
			this.label1.TabIndex = 0;
			this.label1.Text = "Port";
			// tabDirectories
			this.tabDirectories.Controls.Add(this.groupBox12);
			this.tabDirectories.Controls.Add(this.groupBox11);
			this.tabDirectories.Location = new System.Drawing.Point(4, 22);
			this.tabDirectories.Name = "tabDirectories";
			this.tabDirectories.Size = new System.Drawing.Size(400, 294);
			this.tabDirectories.TabIndex = 3;
			this.tabDirectories.Text = "Directories";
			// groupBox12
			this.groupBox12.Controls.Add(this.virtualDirsRemove);
			this.groupBox12.Controls.Add(this.virtualDirsEdit);
			this.groupBox12.Controls.Add(this.virtualDirsAdd);
			this.groupBox12.Controls.Add(this.virtualDirs);
			this.groupBox12.Location = new System.Drawing.Point(16, 144);
			this.groupBox12.Name = "groupBox12";
			this.groupBox12.Size = new System.Drawing.Size(368, 136);
			this.groupBox12.TabIndex = 1;
			this.groupBox12.TabStop = false;
			this.groupBox12.Text = "Virtual Directories";
			// virtualDirsRemove
			this.virtualDirsRemove.Location = new System.Drawing.Point(280, 104);
			this.virtualDirsRemove.Name = "virtualDirsRemove";
			this.virtualDirsRemove.Size = new System.Drawing.Size(80, 24);
			this.virtualDirsRemove.TabIndex = 14;
			this.virtualDirsRemove.Text = "Remove";
			this.virtualDirsRemove.Click += new System.EventHandler(this.virtualDirsRemove_Click);
			// virtualDirsEdit
			this.virtualDirsEdit.Location = new System.Drawing.Point(192, 104);
			this.virtualDirsEdit.Name = "virtualDirsEdit";
			this.virtualDirsEdit.Size = new System.Drawing.Size(80, 24);
			this.virtualDirsEdit.TabIndex = 13;
			this.virtualDirsEdit.Text = "Edit";
			this.virtualDirsEdit.Click += new System.EventHandler(this.virtualDirsEdit_Click);
			// virtualDirsAdd
			this.virtualDirsAdd.Location = new System.Drawing.Point(104, 104);
			this.virtualDirsAdd.Name = "virtualDirsAdd";
			this.virtualDirsAdd.Size = new System.Drawing.Size(80, 24);
			this.virtualDirsAdd.TabIndex = 12;
			this.virtualDirsAdd.Text = "Add";
			this.virtualDirsAdd.Click += new System.EventHandler(this.virtualDirsAdd_Click);
			// virtualDirs
			this.virtualDirs.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
				this.colDirectoryName,
				this.colPath});
			this.virtualDirs.FullRowSelect = true;
			this.virtualDirs.Location = new System.Drawing.Point(8, 16);
			this.virtualDirs.MultiSelect = false;
			this.virtualDirs.Name = "virtualDirs";
			this.virtualDirs.Size = new System.Drawing.Size(352, 80);
			this.virtualDirs.TabIndex = 11;
			this.virtualDirs.View = System.Windows.Forms.View.Details;
			this.virtualDirs.SelectedIndexChanged += new System.EventHandler(this.virtualDirs_SelectedIndexChanged);
			// colDirectoryName
			this.colDirectoryName.Text = "Name";
			this.colDirectoryName.Width = 91;
			// colPath
			this.colPath.Text = "Path";
			this.colPath.Width = 257;
			// groupBox11
			this.groupBox11.Controls.Add(this.standardDirsErrorDirBrowse);
			this.groupBox11.Controls.Add(this.standardDirsWwwRootBrowse);
			this.groupBox11.Controls.Add(this.standardDirsErrorDir);
			this.groupBox11.Controls.Add(this.label24);
			this.groupBox11.Controls.Add(this.standardDirsWwwRoot);
			this.groupBox11.Controls.Add(this.label23);
			this.groupBox11.Location = new System.Drawing.Point(16, 16);
			this.groupBox11.Name = "groupBox11";
			this.groupBox11.Size = new System.Drawing.Size(368, 120);
			this.groupBox11.TabIndex = 0;
			this.groupBox11.TabStop = false;
			this.groupBox11.Text = "Standard Directories";
			// standardDirsErrorDirBrowse
			this.standardDirsErrorDirBrowse.Location = new System.Drawing.Point(336, 88);
			this.standardDirsErrorDirBrowse.Name = "standardDirsErrorDirBrowse";
			this.standardDirsErrorDirBrowse.Size = new System.Drawing.Size(24, 24);
			this.standardDirsErrorDirBrowse.TabIndex = 10;
			this.standardDirsErrorDirBrowse.Text = "...";
			this.standardDirsErrorDirBrowse.Click += new System.EventHandler(this.standardDirsErrorDirBrowse_Click);
			// standardDirsWwwRootBrowse
			this.standardDirsWwwRootBrowse.Location = new System.Drawing.Point(336, 40);
			this.standardDirsWwwRootBrowse.Name = "standardDirsWwwRootBrowse";
			this.standardDirsWwwRootBrowse.Size = new System.Drawing.Size(24, 24);
			this.standardDirsWwwRootBrowse.TabIndex = 8;
			this.standardDirsWwwRootBrowse.Text = "...";
			this.standardDirsWwwRootBrowse.Click += new System.EventHandler(this.standardDirsWwwRootBrowse_Click);
			// standardDirsErrorDir
			this.standardDirsErrorDir.Location = new System.Drawing.Point(8, 88);
			this.standardDirsErrorDir.MaxLength = 255;
			this.standardDirsErrorDir.Name = "standardDirsErrorDir";
			this.standardDirsErrorDir.Size = new System.Drawing.Size(328, 20);
			this.standardDirsErrorDir.TabIndex = 9;
			this.standardDirsErrorDir.Text = "";
			this.standardDirsErrorDir.TextChanged += new System.EventHandler(this.standardDirsErrorDir_TextChanged);
			// label24
			this.label24.Location = new System.Drawing.Point(8, 72);
			this.label24.Name = "label24";
			this.label24.Size = new System.Drawing.Size(336, 16);
			this.label24.TabIndex = 2;
			this.label24.Text = "Error Directory";
			// standardDirsWwwRoot
			this.standardDirsWwwRoot.Location = new System.Drawing.Point(8, 40);
			this.standardDirsWwwRoot.MaxLength = 255;
			this.standardDirsWwwRoot.Name = "standardDirsWwwRoot";
			this.standardDirsWwwRoot.Size = new System.Drawing.Size(328, 20);
			this.standardDirsWwwRoot.TabIndex = 7;
			this.standardDirsWwwRoot.Text = "";
			this.standardDirsWwwRoot.TextChanged += new System.EventHandler(this.standardDirsWwwRoot_TextChanged);
			// label23
			this.label23.Location = new System.Drawing.Point(8, 24);
			this.label23.Name = "label23";
			this.label23.Size = new System.Drawing.Size(344, 16);
			this.label23.TabIndex = 0;
			this.label23.Text = "Web Root Directory";
			// tabAuthorization
			this.tabAuthorization.Controls.Add(this.groupBox10);
			this.tabAuthorization.Controls.Add(this.groupBox3);
			this.tabAuthorization.Controls.Add(this.groupBox2);
			this.tabAuthorization.Location = new System.Drawing.Point(4, 22);
			this.tabAuthorization.Name = "tabAuthorization";
			this.tabAuthorization.Size = new System.Drawing.Size(400, 294);
			this.tabAuthorization.TabIndex = 2;
			this.tabAuthorization.Text = "Authorization";
			// groupBox10
			this.groupBox10.Controls.Add(this.label22);
			this.groupBox10.Controls.Add(this.vmaidFileTypesRemove);
			this.groupBox10.Controls.Add(this.vmaidFileTypesAdd);
			this.groupBox10.Controls.Add(this.vmaidFileTypesAddNew);
			this.groupBox10.Controls.Add(this.vmaidFileTypes);
			this.groupBox10.Location = new System.Drawing.Point(16, 176);
			this.groupBox10.Name = "groupBox10";
			this.groupBox10.Size = new System.Drawing.Size(368, 104);
			this.groupBox10.TabIndex = 2;
			this.groupBox10.TabStop = false;
			this.groupBox10.Text = "Standard File Types Requiring VMAID";
			// label22
			this.label22.Location = new System.Drawing.Point(200, 24);
			this.label22.Name = "label22";
			this.label22.Size = new System.Drawing.Size(152, 16);
			this.label22.TabIndex = 5;
			this.label22.Text = "Add New";
			// vmaidFileTypesRemove
			this.vmaidFileTypesRemove.Location = new System.Drawing.Point(280, 72);
			this.vmaidFileTypesRemove.Name = "vmaidFileTypesRemove";
			this.vmaidFileTypesRemove.Size = new System.Drawing.Size(72, 24);
			this.vmaidFileTypesRemove.TabIndex = 23;
			this.vmaidFileTypesRemove.Text = "Remove";
			this.vmaidFileTypesRemove.Click += new System.EventHandler(this.vmaidFileTypesRemove_Click);
			// vmaidFileTypesAdd
			this.vmaidFileTypesAdd.Location = new System.Drawing.Point(200, 72);
			this.vmaidFileTypesAdd.Name = "vmaidFileTypesAdd";
			this.vmaidFileTypesAdd.Size = new System.Drawing.Size(72, 24);
			this.vmaidFileTypesAdd.TabIndex = 22;
			this.vmaidFileTypesAdd.Text = "Add";
			this.vmaidFileTypesAdd.Click += new System.EventHandler(this.vmaidFileTypesAdd_Click);
			// vmaidFileTypesAddNew
			this.vmaidFileTypesAddNew.Location = new System.Drawing.Point(200, 40);
			this.vmaidFileTypesAddNew.Name = "vmaidFileTypesAddNew";
			this.vmaidFileTypesAddNew.Size = new System.Drawing.Size(152, 20);
			this.vmaidFileTypesAddNew.TabIndex = 21;
			this.vmaidFileTypesAddNew.Text = "";
			this.vmaidFileTypesAddNew.TextChanged += new System.EventHandler(this.vmaidFileTypesAddNew_TextChanged);
			// vmaidFileTypes
			this.vmaidFileTypes.Location = new System.Drawing.Point(8, 24);
			this.vmaidFileTypes.Name = "vmaidFileTypes";
			this.vmaidFileTypes.Size = new System.Drawing.Size(176, 69);
			this.vmaidFileTypes.TabIndex = 20;
			this.vmaidFileTypes.SelectedIndexChanged += new System.EventHandler(this.vmaidFileTypes_SelectedIndexChanged);
			// groupBox3
			this.groupBox3.Controls.Add(this.label7);
			this.groupBox3.Controls.Add(this.licenseVmaid);
			this.groupBox3.Controls.Add(this.label6);
			this.groupBox3.Location = new System.Drawing.Point(16, 96);
			this.groupBox3.Name = "groupBox3";
			this.groupBox3.Size = new System.Drawing.Size(368, 72);
			this.groupBox3.TabIndex = 1;
			this.groupBox3.TabStop = false;
			this.groupBox3.Text = "VMAID";
			// label7
			this.label7.Location = new System.Drawing.Point(128, 32);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(232, 32);
			this.label7.TabIndex = 4;
			this.label7.Text = "To make access to the media server not require a VMAID, leave it blank.";
			// licenseVmaid
			this.licenseVmaid.Location = new System.Drawing.Point(8, 40);
			this.licenseVmaid.MaxLength = 10;
			this.licenseVmaid.Name = "licenseVmaid";
			this.licenseVmaid.Size = new System.Drawing.Size(104, 20);
			this.licenseVmaid.TabIndex = 19;
			this.licenseVmaid.Text = "";
			this.licenseVmaid.TextChanged += new System.EventHandler(this.licenseVmaid_TextChanged);
			// label6
			this.label6.Location = new System.Drawing.Point(8, 24);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(104, 16);
			this.label6.TabIndex = 2;
			this.label6.Text = "VMAID";
			// groupBox2
			this.groupBox2.Controls.Add(this.authorizationPurchase);
			this.groupBox2.Controls.Add(this.licenseKey4);
			this.groupBox2.Controls.Add(this.licenseKey3);
			this.groupBox2.Controls.Add(this.licenseKey2);
			this.groupBox2.Controls.Add(this.licenseKey1);
			this.groupBox2.Controls.Add(this.label5);
			this.groupBox2.Location = new System.Drawing.Point(16, 16);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(368, 72);
			this.groupBox2.TabIndex = 0;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = "License";
			// authorizationPurchase
			this.authorizationPurchase.Location = new System.Drawing.Point(296, 40);
			this.authorizationPurchase.Name = "authorizationPurchase";
			this.authorizationPurchase.Size = new System.Drawing.Size(64, 16);
			this.authorizationPurchase.TabIndex = 5;
			this.authorizationPurchase.TabStop = true;
			this.authorizationPurchase.Text = "Purchase";
			this.authorizationPurchase.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.authorizationPurchase_LinkClicked);
			// licenseKey4
			this.licenseKey4.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
			this.licenseKey4.Location = new System.Drawing.Point(216, 40);
			this.licenseKey4.MaxLength = 3;
			this.licenseKey4.Name = "licenseKey4";
			this.licenseKey4.Size = new System.Drawing.Size(40, 20);
			this.licenseKey4.TabIndex = 18;
			this.licenseKey4.Text = "";
			this.licenseKey4.TextChanged += new System.EventHandler(this.licenseKey4_TextChanged);
			this.licenseKey4.Enter += new System.EventHandler(this.licenseKey4_Enter);
			// licenseKey3
			this.licenseKey3.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
			this.licenseKey3.Location = new System.Drawing.Point(152, 40);
			this.licenseKey3.MaxLength = 5;
			this.licenseKey3.Name = "licenseKey3";
			this.licenseKey3.Size = new System.Drawing.Size(64, 20);
			this.licenseKey3.TabIndex = 17;
			this.licenseKey3.Text = "";
			this.licenseKey3.TextChanged += new System.EventHandler(this.licenseKey3_TextChanged);
			this.licenseKey3.Enter += new System.EventHandler(this.licenseKey3_Enter);
			// licenseKey2
			this.licenseKey2.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
			this.licenseKey2.Location = new System.Drawing.Point(56, 40);
			this.licenseKey2.MaxLength = 8;
			this.licenseKey2.Name = "licenseKey2";
			this.licenseKey2.Size = new System.Drawing.Size(96, 20);
			this.licenseKey2.TabIndex = 16;
			this.licenseKey2.Text = "";
			this.licenseKey2.TextChanged += new System.EventHandler(this.licenseKey2_TextChanged);
			this.licenseKey2.Enter += new System.EventHandler(this.licenseKey2_Enter);
			// licenseKey1
			this.licenseKey1.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
			this.licenseKey1.Location = new System.Drawing.Point(8, 40);
			this.licenseKey1.MaxLength = 4;
			this.licenseKey1.Name = "licenseKey1";
			this.licenseKey1.Size = new System.Drawing.Size(48, 20);
			this.licenseKey1.TabIndex = 15;
			this.licenseKey1.Text = "";
			this.licenseKey1.TextChanged += new System.EventHandler(this.licenseKey1_TextChanged);
			this.licenseKey1.Enter += new System.EventHandler(this.licenseKey1_Enter);
			// label5
			this.label5.Location = new System.Drawing.Point(8, 24);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(344, 16);
			this.label5.TabIndex = 0;
			this.label5.Text = "License Key";
			// tabClients
			this.tabClients.Controls.Add(this.clientThemes);
			this.tabClients.Controls.Add(this.clientRemove);
			this.tabClients.Controls.Add(this.clientAdd);
			this.tabClients.Controls.Add(this.currentClient);
			this.tabClients.Controls.Add(this.label8);
			this.tabClients.Location = new System.Drawing.Point(4, 22);
			this.tabClients.Name = "tabClients";
			this.tabClients.Size = new System.Drawing.Size(400, 294);
			this.tabClients.TabIndex = 1;
			this.tabClients.Text = "Clients";
			// clientThemes
			this.clientThemes.Controls.Add(this.tabClientsGeneral);
			this.clientThemes.Controls.Add(this.tabClientsThemes);
			this.clientThemes.Controls.Add(this.tabClientsHandlers);
			this.clientThemes.Location = new System.Drawing.Point(16, 64);
			this.clientThemes.Name = "clientThemes";
			this.clientThemes.SelectedIndex = 0;
			this.clientThemes.Size = new System.Drawing.Size(368, 216);
			this.clientThemes.TabIndex = 42;
			// tabClientsGeneral
			this.tabClientsGeneral.Controls.Add(this.groupBox6);
			this.tabClientsGeneral.Controls.Add(this.groupBox5);
			this.tabClientsGeneral.Location = new System.Drawing.Point(4, 22);
			this.tabClientsGeneral.Name = "tabClientsGeneral";
			this.tabClientsGeneral.Size = new System.Drawing.Size(360, 190);
			this.tabClientsGeneral.TabIndex = 1;
			this.tabClientsGeneral.Text = "General";
			// groupBox6
			this.groupBox6.Controls.Add(this.clientHeight);
			this.groupBox6.Controls.Add(this.label12);
			this.groupBox6.Controls.Add(this.clientWidth);
			this.groupBox6.Controls.Add(this.label11);
			this.groupBox6.Location = new System.Drawing.Point(16, 104);
			this.groupBox6.Name = "groupBox6";
			this.groupBox6.Size = new System.Drawing.Size(328, 72);
			this.groupBox6.TabIndex = 3;
			this.groupBox6.TabStop = false;
			this.groupBox6.Text = "Size Info";
			// clientHeight
			this.clientHeight.Location = new System.Drawing.Point(128, 40);
			this.clientHeight.MaxLength = 4;
			this.clientHeight.Name = "clientHeight";
			this.clientHeight.Size = new System.Drawing.Size(104, 20);
			this.clientHeight.TabIndex = 30;
			this.clientHeight.Text = "";
			this.clientHeight.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.clientHeight.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.clientHeight_KeyPress);
			// label12
			this.label12.Location = new System.Drawing.Point(128, 24);
			this.label12.Name = "label12";
			this.label12.Size = new System.Drawing.Size(104, 16);
			this.label12.TabIndex = 2;
			this.label12.Text = "Height";
			// clientWidth
			this.clientWidth.Location = new System.Drawing.Point(8, 40);
			this.clientWidth.MaxLength = 4;
			this.clientWidth.Name = "clientWidth";
			this.clientWidth.Size = new System.Drawing.Size(104, 20);
			this.clientWidth.TabIndex = 29;
			this.clientWidth.Text = "";
			this.clientWidth.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.clientWidth.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.clientWidth_KeyPress);
			// label11
			this.label11.Location = new System.Drawing.Point(8, 24);
			this.label11.Name = "label11";
			this.label11.Size = new System.Drawing.Size(104, 16);
			this.label11.TabIndex = 0;
			this.label11.Text = "Width";
			// groupBox5
			this.groupBox5.Controls.Add(this.clientUserAgentKeyword);
			this.groupBox5.Controls.Add(this.Label10);
			this.groupBox5.Controls.Add(this.label9);
			this.groupBox5.Controls.Add(this.clientName);
			this.groupBox5.Location = new System.Drawing.Point(16, 16);
			this.groupBox5.Name = "groupBox5";
			this.groupBox5.Size = new System.Drawing.Size(328, 72);
			this.groupBox5.TabIndex = 2;
			this.groupBox5.TabStop = false;
			this.groupBox5.Text = "Client Info";
			// clientUserAgentKeyword
			this.clientUserAgentKeyword.Location = new System.Drawing.Point(168, 40);
			this.clientUserAgentKeyword.MaxLength = 150;
			this.clientUserAgentKeyword.Name = "clientUserAgentKeyword";
			this.clientUserAgentKeyword.Size = new System.Drawing.Size(152, 20);
			this.clientUserAgentKeyword.TabIndex = 28;
			this.clientUserAgentKeyword.Text = "";
			// Label10
			this.Label10.Location = new System.Drawing.Point(168, 24);
			this.Label10.Name = "Label10";
			this.Label10.Size = new System.Drawing.Size(152, 16);
			this.Label10.TabIndex = 2;
			this.Label10.Text = "User-Agent Keyword";
			// label9
			this.label9.Location = new System.Drawing.Point(8, 24);
			this.label9.Name = "label9";
			this.label9.Size = new System.Drawing.Size(152, 16);
			this.label9.TabIndex = 0;
			this.label9.Text = "Name";
			// clientName
			this.clientName.Location = new System.Drawing.Point(8, 40);
			this.clientName.MaxLength = 20;
			this.clientName.Name = "clientName";
			this.clientName.Size = new System.Drawing.Size(152, 20);
			this.clientName.TabIndex = 27;
			this.clientName.Text = "";
			// tabClientsThemes
			this.tabClientsThemes.Controls.Add(this.label14);
			this.tabClientsThemes.Controls.Add(this.clientThemePreview);
			this.tabClientsThemes.Controls.Add(this.label13);
			this.tabClientsThemes.Controls.Add(this.clientAvailableThemes);
			this.tabClientsThemes.Controls.Add(this.label4);
			this.tabClientsThemes.Controls.Add(this.clientActiveTheme);
			this.tabClientsThemes.Location = new System.Drawing.Point(4, 22);
			this.tabClientsThemes.Name = "tabClientsThemes";
			this.tabClientsThemes.Size = new System.Drawing.Size(360, 190);
			this.tabClientsThemes.TabIndex = 0;
			this.tabClientsThemes.Text = "Themes";
			// label14
			this.label14.Location = new System.Drawing.Point(16, 16);
			this.label14.Name = "label14";
			this.label14.Size = new System.Drawing.Size(144, 16);
			this.label14.TabIndex = 6;
			this.label14.Text = "Default Theme";
			// clientThemePreview
			this.clientThemePreview.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.clientThemePreview.Location = new System.Drawing.Point(184, 32);
			this.clientThemePreview.Name = "clientThemePreview";
			this.clientThemePreview.Size = new System.Drawing.Size(160, 140);
			this.clientThemePreview.TabIndex = 5;
			this.clientThemePreview.TabStop = false;
			// label13
			this.label13.Location = new System.Drawing.Point(16, 72);
			this.label13.Name = "label13";
			this.label13.Size = new System.Drawing.Size(152, 16);
			this.label13.TabIndex = 3;
			this.label13.Text = "Available Themes";
			// clientAvailableThemes
			this.clientAvailableThemes.Location = new System.Drawing.Point(16, 88);
			this.clientAvailableThemes.Name = "clientAvailableThemes";
			this.clientAvailableThemes.Size = new System.Drawing.Size(152, 82);
			this.clientAvailableThemes.TabIndex = 32;
			this.clientAvailableThemes.SelectedIndexChanged += new System.EventHandler(this.themeAvailableThemes_SelectedIndexChanged);
			// label4
			this.label4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label4.Location = new System.Drawing.Point(184, 16);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(160, 16);
			this.label4.TabIndex = 1;
			this.label4.Text = "Theme Preview";
			this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// clientActiveTheme
			this.clientActiveTheme.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.clientActiveTheme.Location = new System.Drawing.Point(16, 32);
			this.clientActiveTheme.Name = "clientActiveTheme";
			this.clientActiveTheme.Size = new System.Drawing.Size(152, 21);
			this.clientActiveTheme.TabIndex = 31;
			this.clientActiveTheme.SelectedIndexChanged += new System.EventHandler(this.clientActiveTheme_SelectedIndexChanged);
			// tabClientsHandlers
			this.tabClientsHandlers.Controls.Add(this.clientHandlers);
			this.tabClientsHandlers.Location = new System.Drawing.Point(4, 22);
			this.tabClientsHandlers.Name = "tabClientsHandlers";
			this.tabClientsHandlers.Size = new System.Drawing.Size(360, 190);
			this.tabClientsHandlers.TabIndex = 2;
			this.tabClientsHandlers.Text = "Handlers";
			// clientHandlers
			this.clientHandlers.Controls.Add(this.clientHandlerFolderBrowser);
			this.clientHandlers.Controls.Add(this.clientHandlerRSSBuilder);
			this.clientHandlers.Location = new System.Drawing.Point(8, 8);
			this.clientHandlers.Name = "clientHandlers";
			this.clientHandlers.SelectedIndex = 0;
			this.clientHandlers.Size = new System.Drawing.Size(344, 176);
			this.clientHandlers.TabIndex = 13;
			// clientHandlerFolderBrowser
			this.clientHandlerFolderBrowser.Controls.Add(this.clientEnableFolderCounts);
			this.clientHandlerFolderBrowser.Controls.Add(this.clientFBAudioImageTypes);
			this.clientHandlerFolderBrowser.Controls.Add(this.label30);
			this.clientHandlerFolderBrowser.Controls.Add(this.clientDirectoryMaxPerPage);
			this.clientHandlerFolderBrowser.Controls.Add(this.clientSelectedTemplate);
			this.clientHandlerFolderBrowser.Controls.Add(this.label15);
			this.clientHandlerFolderBrowser.Controls.Add(this.label16);
			this.clientHandlerFolderBrowser.Controls.Add(this.clientTemplateRoot);
			this.clientHandlerFolderBrowser.Controls.Add(this.label19);
			this.clientHandlerFolderBrowser.Controls.Add(this.label18);
			this.clientHandlerFolderBrowser.Controls.Add(this.clientFileMaxPerPage);
			this.clientHandlerFolderBrowser.Location = new System.Drawing.Point(4, 22);
			this.clientHandlerFolderBrowser.Name = "clientHandlerFolderBrowser";
			this.clientHandlerFolderBrowser.Size = new System.Drawing.Size(336, 150);
			this.clientHandlerFolderBrowser.TabIndex = 0;
			this.clientHandlerFolderBrowser.Text = "Folder Browser";
			// clientDirectoryMaxPerPage
			this.clientDirectoryMaxPerPage.Location = new System.Drawing.Point(16, 72);
			this.clientDirectoryMaxPerPage.Name = "clientDirectoryMaxPerPage";
			this.clientDirectoryMaxPerPage.Size = new System.Drawing.Size(144, 20);
			this.clientDirectoryMaxPerPage.TabIndex = 43;
			this.clientDirectoryMaxPerPage.Text = "";
			this.clientDirectoryMaxPerPage.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.clientDirectoryMaxPerPage.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.clientDirectoryMaxPerPage_KeyPress);
			// clientSelectedTemplate
			this.clientSelectedTemplate.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.clientSelectedTemplate.Location = new System.Drawing.Point(184, 24);
			this.clientSelectedTemplate.Name = "clientSelectedTemplate";
			this.clientSelectedTemplate.Size = new System.Drawing.Size(136, 21);
			this.clientSelectedTemplate.TabIndex = 42;
			this.clientSelectedTemplate.SelectedIndexChanged += new System.EventHandler(this.clientSelectedTemplate_SelectedIndexChanged);
			// label15
			this.label15.Location = new System.Drawing.Point(16, 8);
			this.label15.Name = "label15";
			this.label15.Size = new System.Drawing.Size(160, 16);
			this.label15.TabIndex = 37;
			this.label15.Text = "Template Folder";
			// label16
			this.label16.Location = new System.Drawing.Point(184, 8);
			this.label16.Name = "label16";
			this.label16.Size = new System.Drawing.Size(136, 16);
			this.label16.TabIndex = 38;
			this.label16.Text = "Selected Template";
			// clientTemplateRoot
			this.clientTemplateRoot.Location = new System.Drawing.Point(16, 24);
			this.clientTemplateRoot.Name = "clientTemplateRoot";
			this.clientTemplateRoot.Size = new System.Drawing.Size(160, 20);
			this.clientTemplateRoot.TabIndex = 41;
			this.clientTemplateRoot.Text = "";
			this.clientTemplateRoot.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.clientTemplateRoot_KeyPress);
			this.clientTemplateRoot.Leave += new System.EventHandler(this.clientTemplateRoot_Leave);
			// label19
			this.label19.Location = new System.Drawing.Point(168, 56);
			this.label19.Name = "label19";
			this.label19.Size = new System.Drawing.Size(144, 16);
			this.label19.TabIndex = 40;
			this.label19.Text = "Max Files Per Page";
			// label18
			this.label18.Location = new System.Drawing.Point(16, 56);
			this.label18.Name = "label18";
			this.label18.Size = new System.Drawing.Size(144, 16);
			this.label18.TabIndex = 39;
			this.label18.Text = "Max Folders Per Page";
			// clientFileMaxPerPage
			this.clientFileMaxPerPage.Location = new System.Drawing.Point(168, 72);
			this.clientFileMaxPerPage.Name = "clientFileMaxPerPage";
			this.clientFileMaxPerPage.Size = new System.Drawing.Size(152, 20);
			this.clientFileMaxPerPage.TabIndex = 44;
			this.clientFileMaxPerPage.Text = "";
			this.clientFileMaxPerPage.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.clientFileMaxPerPage.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.clientFileMaxPerPage_KeyPress);
			// clientHandlerRSSBuilder
			this.clientHandlerRSSBuilder.Controls.Add(this.groupBox8);
			this.clientHandlerRSSBuilder.Controls.Add(this.groupBox7);
			this.clientHandlerRSSBuilder.Location = new System.Drawing.Point(4, 22);
			this.clientHandlerRSSBuilder.Name = "clientHandlerRSSBuilder";
			this.clientHandlerRSSBuilder.Size = new System.Drawing.Size(336, 150);
			this.clientHandlerRSSBuilder.TabIndex = 1;
			this.clientHandlerRSSBuilder.Text = "RSS Builder";
			// groupBox8
			this.groupBox8.Controls.Add(this.clientVideoImageTypes);
			this.groupBox8.Controls.Add(this.label27);
			this.groupBox8.Controls.Add(this.clientPhotoImageTypes);
			this.groupBox8.Controls.Add(this.label28);
			this.groupBox8.Controls.Add(this.clientAudioImageTypes);
			this.groupBox8.Controls.Add(this.label29);
			this.groupBox8.Location = new System.Drawing.Point(8, 80);
			this.groupBox8.Name = "groupBox8";
			this.groupBox8.Size = new System.Drawing.Size(320, 64);
			this.groupBox8.TabIndex = 41;
			this.groupBox8.TabStop = false;
			this.groupBox8.Text = "Image File Types";
			// clientVideoImageTypes
			this.clientVideoImageTypes.Location = new System.Drawing.Point(216, 32);
			this.clientVideoImageTypes.Name = "clientVideoImageTypes";
			this.clientVideoImageTypes.Size = new System.Drawing.Size(88, 20);
			this.clientVideoImageTypes.TabIndex = 50;
			this.clientVideoImageTypes.Text = "";
			this.clientVideoImageTypes.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.clientVideoImageTypes_KeyPress);
			// label27
			this.label27.Location = new System.Drawing.Point(216, 16);
			this.label27.Name = "label27";
			this.label27.Size = new System.Drawing.Size(88, 16);
			this.label27.TabIndex = 50;
			this.label27.Text = "Video";
			// clientPhotoImageTypes
			this.clientPhotoImageTypes.Location = new System.Drawing.Point(16, 32);
			this.clientPhotoImageTypes.Name = "clientPhotoImageTypes";
			this.clientPhotoImageTypes.Size = new System.Drawing.Size(88, 20);
			this.clientPhotoImageTypes.TabIndex = 48;
			this.clientPhotoImageTypes.Text = "";
			this.clientPhotoImageTypes.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.clientVideoImageTypes_KeyPress);
			// label28
			this.label28.Location = new System.Drawing.Point(16, 16);
			this.label28.Name = "label28";
			this.label28.Size = new System.Drawing.Size(88, 16);
			this.label28.TabIndex = 48;
			this.label28.Text = "Photo";
			// clientAudioImageTypes
			this.clientAudioImageTypes.Location = new System.Drawing.Point(120, 32);
			this.clientAudioImageTypes.Name = "clientAudioImageTypes";
			this.clientAudioImageTypes.Size = new System.Drawing.Size(80, 20);
			this.clientAudioImageTypes.TabIndex = 49;
			this.clientAudioImageTypes.Text = "";
			this.clientAudioImageTypes.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.clientAudioImageTypes_KeyPress);
			// label29
			this.label29.Location = new System.Drawing.Point(120, 16);
			this.label29.Name = "label29";
			this.label29.Size = new System.Drawing.Size(80, 16);
			this.label29.TabIndex = 46;
			this.label29.Text = "Audio";
			// groupBox7
			this.groupBox7.Controls.Add(this.clientVideoFileTypes);
			this.groupBox7.Controls.Add(this.label26);
			this.groupBox7.Controls.Add(this.clientPhotoFileTypes);
			this.groupBox7.Controls.Add(this.label25);
			this.groupBox7.Controls.Add(this.clientAudioFileTypes);
			this.groupBox7.Controls.Add(this.label17);
			this.groupBox7.Location = new System.Drawing.Point(8, 8);
			this.groupBox7.Name = "groupBox7";
			this.groupBox7.Size = new System.Drawing.Size(320, 64);
			this.groupBox7.TabIndex = 40;
			this.groupBox7.TabStop = false;
			this.groupBox7.Text = "File Types";
			// clientVideoFileTypes
			this.clientVideoFileTypes.Location = new System.Drawing.Point(216, 32);
			this.clientVideoFileTypes.Name = "clientVideoFileTypes";
			this.clientVideoFileTypes.Size = new System.Drawing.Size(88, 20);
			this.clientVideoFileTypes.TabIndex = 47;
			this.clientVideoFileTypes.Text = "";
			this.clientVideoFileTypes.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.clientVideoFileTypes_KeyPress);
			// label26
			this.label26.Location = new System.Drawing.Point(224, 16);
			this.label26.Name = "label26";
			this.label26.Size = new System.Drawing.Size(80, 16);
			this.label26.TabIndex = 44;
			this.label26.Text = "Video";
			// clientPhotoFileTypes
			this.clientPhotoFileTypes.Location = new System.Drawing.Point(16, 32);
			this.clientPhotoFileTypes.Name = "clientPhotoFileTypes";
			this.clientPhotoFileTypes.Size = new System.Drawing.Size(88, 20);
			this.clientPhotoFileTypes.TabIndex = 45;
			this.clientPhotoFileTypes.Text = "";
			this.clientPhotoFileTypes.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.clientPhotoFileTypes_KeyPress);
			// label25
			this.label25.Location = new System.Drawing.Point(16, 16);
			this.label25.Name = "label25";
			this.label25.Size = new System.Drawing.Size(88, 16);
			this.label25.TabIndex = 42;
			this.label25.Text = "Photo";
			// clientAudioFileTypes
			this.clientAudioFileTypes.Location = new System.Drawing.Point(120, 32);
			this.clientAudioFileTypes.Name = "clientAudioFileTypes";
			this.clientAudioFileTypes.Size = new System.Drawing.Size(80, 20);
			this.clientAudioFileTypes.TabIndex = 46;
			this.clientAudioFileTypes.Text = "";
			this.clientAudioFileTypes.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.clientAudioFileTypes_KeyPress);
			// label17
			this.label17.Location = new System.Drawing.Point(120, 16);
			this.label17.Name = "label17";
			this.label17.Size = new System.Drawing.Size(80, 16);
			this.label17.TabIndex = 40;
			this.label17.Text = "Audio";
			// clientRemove
			this.clientRemove.Location = new System.Drawing.Point(304, 32);
			this.clientRemove.Name = "clientRemove";
			this.clientRemove.Size = new System.Drawing.Size(80, 24);
			this.clientRemove.TabIndex = 26;
			this.clientRemove.Text = "Remove";
			this.clientRemove.Click += new System.EventHandler(this.clientRemove_Click);
			// clientAdd
			this.clientAdd.Location = new System.Drawing.Point(216, 32);
			this.clientAdd.Name = "clientAdd";
			this.clientAdd.Size = new System.Drawing.Size(80, 24);
			this.clientAdd.TabIndex = 25;
			this.clientAdd.Text = "Add";
			this.clientAdd.Click += new System.EventHandler(this.clientAdd_Click);
			// currentClient
			this.currentClient.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.currentClient.Location = new System.Drawing.Point(16, 32);
			this.currentClient.Name = "currentClient";
			this.currentClient.Size = new System.Drawing.Size(184, 21);
			this.currentClient.TabIndex = 24;
			this.currentClient.SelectedIndexChanged += new System.EventHandler(this.currentClient_SelectedIndexChanged);
			// label8
			this.label8.Location = new System.Drawing.Point(16, 16);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(144, 16);
			this.label8.TabIndex = 0;
			this.label8.Text = "Current Client";
			// ok
			this.ok.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.ok.Location = new System.Drawing.Point(160, 336);
			this.ok.Name = "ok";
			this.ok.Size = new System.Drawing.Size(80, 24);
			this.ok.TabIndex = 38;
			this.ok.Text = "OK";
			this.ok.Click += new System.EventHandler(this.ok_Click);
			// cancel
			this.cancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancel.Location = new System.Drawing.Point(248, 336);
			this.cancel.Name = "cancel";
			this.cancel.Size = new System.Drawing.Size(80, 24);
			this.cancel.TabIndex = 39;
			this.cancel.Text = "Cancel";
			this.cancel.Click += new System.EventHandler(this.cancel_Click);
			// apply
			this.apply.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.apply.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.apply.Location = new System.Drawing.Point(336, 336);
			this.apply.Name = "apply";
			this.apply.Size = new System.Drawing.Size(80, 24);
			this.apply.TabIndex = 40;
			this.apply.Text = "Apply";
			this.apply.Click += new System.EventHandler(this.apply_Click);
			// fileBrowser
			this.fileBrowser.CheckFileExists = false;
			// restoreOriginal
			this.restoreOriginal.Location = new System.Drawing.Point(8, 336);
			this.restoreOriginal.Name = "restoreOriginal";
			this.restoreOriginal.Size = new System.Drawing.Size(112, 24);
			this.restoreOriginal.TabIndex = 100;
			this.restoreOriginal.Text = "Restore Original";
			this.restoreOriginal.Click += new System.EventHandler(this.restoreOriginal_Click);
			// clientFBAudioImageTypes
			this.clientFBAudioImageTypes.Location = new System.Drawing.Point(16, 120);
			this.clientFBAudioImageTypes.Name = "clientFBAudioImageTypes";
			this.clientFBAudioImageTypes.Size = new System.Drawing.Size(144, 20);
			this.clientFBAudioImageTypes.TabIndex = 46;
			this.clientFBAudioImageTypes.Text = "";
			this.clientFBAudioImageTypes.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.clientFBAudioImageTypes_KeyPress);
			// label30
			this.label30.Location = new System.Drawing.Point(16, 104);
			this.label30.Name = "label30";
			this.label30.Size = new System.Drawing.Size(144, 16);
			this.label30.TabIndex = 45;
			this.label30.Text = "Audio Image File Types";
			// clientEnableFolderCounts
			this.clientEnableFolderCounts.Location = new System.Drawing.Point(168, 120);
			this.clientEnableFolderCounts.Name = "clientEnableFolderCounts";
			this.clientEnableFolderCounts.Size = new System.Drawing.Size(152, 16);
			this.clientEnableFolderCounts.TabIndex = 47;
			this.clientEnableFolderCounts.Text = "Enable Folder Counts";
			this.clientEnableFolderCounts.Click += new System.EventHandler(this.clientEnableFolderCounts_Click);
			// LocuraConfiguration
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(424, 366);
			this.ControlBox = false;
			this.Controls.Add(this.apply);
			this.Controls.Add(this.cancel);
			this.Controls.Add(this.ok);
			this.Controls.Add(this.tabSections);
			this.Controls.Add(this.restoreOriginal);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.Name = "LocuraConfiguration";
			this.Text = "Locura Personal Media Server Configuration";
			this.Load += new System.EventHandler(this.LocuraConfiguration_Load);
			this.tabSections.ResumeLayout(false);
			this.tabGeneral.ResumeLayout(false);
			this.groupBox9.ResumeLayout(false);
			this.groupBox4.ResumeLayout(false);
			this.groupBox1.ResumeLayout(false);
			this.tabDirectories.ResumeLayout(false);
			this.groupBox12.ResumeLayout(false);
			this.groupBox11.ResumeLayout(false);
			this.tabAuthorization.ResumeLayout(false);
			this.groupBox10.ResumeLayout(false);
			this.groupBox3.ResumeLayout(false);
			this.groupBox2.ResumeLayout(false);
			this.tabClients.ResumeLayout(false);
			this.clientThemes.ResumeLayout(false);
			this.tabClientsGeneral.ResumeLayout(false);
			this.groupBox6.ResumeLayout(false);
			this.groupBox5.ResumeLayout(false);
			this.tabClientsThemes.ResumeLayout(false);
			this.tabClientsHandlers.ResumeLayout(false);
			this.clientHandlers.ResumeLayout(false);
			this.clientHandlerFolderBrowser.ResumeLayout(false);
			this.clientHandlerRSSBuilder.ResumeLayout(false);
			this.groupBox8.ResumeLayout(false);
			this.groupBox7.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		#endregion

		// Entry Point
		#region Entry Point

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		private static void Main()
		{
			// Application.Run shows the form and runs the message loop on this single-threaded
			// apartment thread until the form closes; the folder and file browser dialogs need the
			// STA setting.
			Application.Run(new LocuraConfiguration());
		}

		#endregion

		// Private Properties
		#region Private Properties

		/// <summary>
		/// Returns the url by which the server is accessable.
		/// </summary>
		private string Url
		{
			get
			{
				string serverUrl = null;

				// Resolves this machine's host name and takes the first address that is not the
				// IPv4 loopback, so other machines on the network can use the link.
				IPAddress[] addresses = Dns.Resolve(Environment.MachineName).AddressList;
				foreach (IPAddress address in addresses)
				{
					if (address.ToString() != "127.0.0.1")
					{
						serverUrl = address.ToString();
						break;
					}
				}
				// With only the loopback address, or none, the link falls back to 127.0.0.1.
				if (serverUrl == null) serverUrl = "127.0.0.1";

				// Port 80 is the HTTP default and is left out; any other text, even blank or
				// non-numeric, is appended exactly as typed.
				if (webPort.Text != "80") serverUrl += ":" + webPort.Text;

				serverUrl = "http://" + serverUrl + "/psp";

				// A blank VMAID adds no query string.
				if (licenseVmaid.Text.Length > 0) serverUrl += "?vmaid=" + licenseVmaid.Text;

				return serverUrl;
			}
		}

		#endregion

		// Events
		#region Events

		/// <summary>
		/// Called when the apply button is pressed or clicked.
		/// </summary>
		/// <param name="sender">The control that sent the event.</param>
		/// <param name="e">The event arguments.</param>
		private void apply_Click(object sender, EventArgs e)
		{
			// A validation failure leaves the form open with its edits; unlike OK, the result is
			// not used here.
			Apply();
		}

		/// <summary>
		/// Called when the cancel button is pressed or clicked.
		/// </summary>
		/// <param name="sender">The control that sent the event.</param>
		/// <param name="e">The event arguments.</param>
		private void cancel_Click(object sender, EventArgs e)
		{
			// Close drops edits not yet applied; anything written by an earlier Apply or client
			// switch stays in the file.
			Close();
		}

		/// <summary>
		/// Called when the form is loaded.
		/// </summary>
		/// <param name="sender">The control that sent the event.</param>
		/// <param name="e">The event arguments.</param>
		private void LocuraConfiguration_Load(object sender, EventArgs e)
		{
			// The server executable is expected in the same folder as this tool. Its path plus
			// .VMConfig names the configuration file, and plus .VMConfig.initial names the
			// installed copy used by RestoreOriginal.
			assemblyFile = new DirectoryInfo(Assembly.GetExecutingAssembly().Location).Parent.FullName + "\\LocuraPersonalMediaServer.exe";

			// Validators enqueue messages here and IsValid drains them, so the queue must exist
			// before any validation runs.
			errorMessages = new Queue();

			// The link must exist before PopulateForm runs, because loading the port and VMAID
			// raises TextChanged, which calls SetLinkUrl and rewrites Links[0].
			url.Links.Add(0, url.Text.Length, url.Text);
			// Stores the purchase target as link data; the click handler opens it only after the
			// user confirms.
			authorizationPurchase.Links.Add(0, authorizationPurchase.Text.Length, "https://www.calnovik.example/store/products/detail.aspx?id=17290624");

			// Reads the file and fills every control; on failure it offers a restore or closes the
			// form.
			PopulateForm();
		}

		/// <summary>
		/// Called when the OK button is pressed or clicked.
		/// </summary>
		/// <param name="sender">The control that sent the event.</param>
		/// <param name="e">The event arguments.</param>
		private void ok_Click(object sender, EventArgs e)
		{
			// OK closes only when validation and saving succeed, so invalid input keeps the dialog
			// open while the messages are acted on.
			if (Apply()) Close();
		}

		/// <summary>
		/// Restores the original configuration.
		/// </summary>
		/// <param name="sender">The control that sent the event.</param>
		/// <param name="e">The event arguments.</param>
		private void restoreOriginal_Click(object sender, EventArgs e)
		{
			// RestoreOriginal asks for confirmation itself, so no prompt is needed here.
			RestoreOriginal();
		}

		private void debugLogFile_TextChanged(object sender, EventArgs e)
		{
			// TextChanged fires while PopulateForm fills the box, before SetToolTips creates the
			// tool tip manager, so this check avoids using a null manager during loading.
			if (toolTipManager != null)
			{
				SetToolTipsPath(debugLogFile, ToolTipDebugLogFile);
			}
		}

		private void debugLogFileBrowse_Click(object sender, EventArgs e)
		{
			// The chosen file name replaces the box text, which refreshes the tool tip through
			// debugLogFile_TextChanged.
			BrowseForFile(debugLogFile, "Browse for Log File");
		}

		private void standardDirsErrorDir_TextChanged(object sender, EventArgs e)
		{
			// Uses the same guard as the log file box: the tip is refreshed only after SetToolTips
			// has run.
			if (toolTipManager != null)
			{
				SetToolTipsPath(standardDirsErrorDir, ToolTipStandardErrorDir);
			}
		}

		private void url_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			// Marks the clicked link visited and passes its data, the current Url, to the shell,
			// which opens it in the default browser.
			url.Links[url.Links.IndexOf(e.Link)].Visited = true;
			System.Diagnostics.Process.Start(e.Link.LinkData.ToString());
		}

		private void webPort_TextChanged(object sender, EventArgs e)
		{
			// Any port edit rebuilds the address shown in the link.
			SetLinkUrl();
		}

		private void standardDirsErrorDirBrowse_Click(object sender, EventArgs e)
		{
			BrowseForFolder(standardDirsErrorDir, "Browse for Error Directory");
		}

		private void standardDirsWwwRoot_TextChanged(object sender, EventArgs e)
		{
			if (toolTipManager != null)
			{
				SetToolTipsPath(standardDirsWwwRoot, ToolTipStandardWwwRoot);
			}
		}

		private void standardDirsWwwRootBrowse_Click(object sender, EventArgs e)
		{
			BrowseForFolder(standardDirsWwwRoot, "Browse for WWW Root");
		}

		private void virtualDirs_SelectedIndexChanged(object sender, EventArgs e)
		{
			// The list view has no add text box, so passing null keeps Add enabled, while Edit and
			// Remove follow the selection count.
			EnableListButtons(virtualDirs.SelectedIndices.Count, null, virtualDirsAdd, virtualDirsEdit, virtualDirsRemove);
		}

		private void virtualDirsAdd_Click(object sender, EventArgs e)
		{
			// A null item and null values open an empty dialog and make UpdateVirtualDirsList
			// append a new row.
			UpdateVirtualDirsList(null, "Add New Virtual Directory", null, null);
		}

		private void virtualDirsEdit_Click(object sender, EventArgs e)
		{
			// Edit is enabled only when a row is selected, so SelectedItems[0] exists; the current
			// name is passed so the duplicate check skips the row being edited.
			UpdateVirtualDirsList(virtualDirs.SelectedItems[0], "Edit Virtual Directory", virtualDirs.SelectedItems[0].SubItems[0].Text, virtualDirs.SelectedItems[0].SubItems[1].Text);
		}

		private void virtualDirsRemove_Click(object sender, EventArgs e)
		{
			// MultiSelect is off, so at most one row is removed; only the list changes, and the
			// file follows on the next save.
			foreach (ListViewItem item in virtualDirs.SelectedItems)
			{
				item.Remove();
			}	
		}

		private void clientActiveTheme_SelectedIndexChanged(object sender, EventArgs e)
		{
			// A blue inherited theme asks for an override first; when editing is allowed, the
			// preview list follows the chosen index.
			if (CanEdit((Control)sender))
			{
				clientAvailableThemes.SelectedIndex = clientActiveTheme.SelectedIndex;
			}
			else
			{
				if (!populatingClients)
				{
					// When the override is refused outside loading, the selection goes back to the
					// value SetControlValue stored in Tag.
					clientActiveTheme.SelectedIndex = clientActiveTheme.Items.IndexOf(clientActiveTheme.Tag);
				}
			}
		}

		private void clientAdd_Click(object sender, EventArgs e)
		{
			AddClient();
		}

		private void clientAudioFileTypes_KeyPress(object sender, KeyPressEventArgs e)
		{
			// Setting Handled swallows the key, so a blue inherited value cannot be typed over
			// unless the override prompt is accepted; CanEdit also returns false while
			// populatingClients is set.
			e.Handled = !CanEdit((Control)sender);
		}

		private void clientAudioImageTypes_KeyPress(object sender, KeyPressEventArgs e)
		{
			e.Handled = !CanEdit((Control)sender);
		}

		private void clientDirectoryMaxPerPage_KeyPress(object sender, KeyPressEventArgs e)
		{
			// Uses the same key gate as the other client boxes: black values are typed freely and
			// blue ones ask first.
			e.Handled = !CanEdit((Control)sender);
		}

		private void clientFileMaxPerPage_KeyPress(object sender, KeyPressEventArgs e)
		{
			e.Handled = !CanEdit((Control)sender);
		}

		private void clientHeight_KeyPress(object sender, KeyPressEventArgs e)
		{
			e.Handled = !CanEdit((Control)sender);
		}

		private void clientPhotoFileTypes_KeyPress(object sender, KeyPressEventArgs e)
		{
			e.Handled = !CanEdit((Control)sender);
		}

		private void clientPhotoImageTypes_KeyPress(object sender, KeyPressEventArgs e)
		{
			e.Handled = !CanEdit((Control)sender);
		}

		private void clientRemove_Click(object sender, EventArgs e)
		{
			RemoveClient();
		}

		private void clientSelectedTemplate_SelectedIndexChanged(object sender, EventArgs e)
		{
			// When editing is allowed the selection stays as chosen; otherwise, outside loading,
			// it goes back to the Tag value.
			if (CanEdit((Control)sender))
			{
				clientSelectedTemplate.SelectedIndex = clientSelectedTemplate.SelectedIndex;
			}
			else
			{
				if (!populatingClients)
				{
					clientSelectedTemplate.SelectedIndex = clientSelectedTemplate.Items.IndexOf(clientSelectedTemplate.Tag);
				}
			}
		}

		private void clientTemplateRoot_KeyPress(object sender, KeyPressEventArgs e)
		{
			e.Handled = !CanEdit((Control)sender);
		}

		private void clientTemplateRoot_Leave(object sender, EventArgs e)
		{
			// Leaving the box reloads the template names from the translated path; a missing
			// folder, or one with no subfolders, is reported to the user.
			if (!PopulateSelectedTemplate())
			{
				MessageBox.Show("No templates exist at the path specified.");
				// Tag holds the value last loaded by SetControlValue, so the box returns to that
				// value.
				clientTemplateRoot.Text = (string)clientTemplateRoot.Tag;
			}
		}

		private void clientFBAudioImageTypes_KeyPress(object sender, KeyPressEventArgs e)
		{
			e.Handled = !CanEdit((Control)sender);
		}

		private void clientEnableFolderCounts_Click(object sender, EventArgs e)
		{
			// CheckBox toggles Checked before raising Click, so when editing is refused the toggle
			// is undone by flipping it back.
			if (!CanEdit((Control)sender)) clientEnableFolderCounts.Checked = !clientEnableFolderCounts.Checked;
		}

		private void clientVideoFileTypes_KeyPress(object sender, KeyPressEventArgs e)
		{
			e.Handled = !CanEdit((Control)sender);
		}

		private void clientVideoImageTypes_KeyPress(object sender, KeyPressEventArgs e)
		{
			e.Handled = !CanEdit((Control)sender);
		}

		private void clientWidth_KeyPress(object sender, KeyPressEventArgs e)
		{
			e.Handled = !CanEdit((Control)sender);
		}

		private void currentClient_SelectedIndexChanged(object sender, EventArgs e)
		{
			// A switch by the user saves the previously shown client under currentClientName,
			// writes the file and re-reads it, so the next load sees the stored values; switches
			// made during loading skip saving.
			if (!populatingClients)
			{
				SaveConfigurationsCurrentClient();
				settingsManager.WriteSettings(parser);
				ReadConfigurationData();
			}

			// This runs in both cases to refill the shared controls for the newly selected client.
			LoadConfigurationsCurrentClient();
		}

		private void themeAvailableThemes_SelectedIndexChanged(object sender, EventArgs e)
		{
			// The preview path is the translated web root, then the themes folder, the theme name
			// and Sample.jpg; the root must end in a backslash, which
			// SaveConfigurationsDirectories ensures through CorrectPath.
			string sampleFile = settingsManager.Translator.TranslateValue(standardDirsWwwRoot.Text) + "themes\\" + ((string)clientAvailableThemes.SelectedItem) + "\\Sample.jpg";
			if (File.Exists(sampleFile))
			{
				clientThemePreview.Image = Image.FromFile(sampleFile);
			}
			else
			{
				// Without a sample file, a white bitmap carrying a message is drawn instead; the
				// leading line breaks push the text down from the top.
				clientThemePreview.Image = CreateImageFromText("\r\n\r\n\r\n\r\n  No Image Found", 176, 224);
			}
		}

		private void authorizationPurchase_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			// Opens the purchase page only after a Yes answer; No leaves the link unvisited.
			if (MessageBox.Show("This will take you to the CalnoVik web site to purchase a license key.  Do you wish to continue?", "External Link", MessageBoxButtons.YesNo) == DialogResult.Yes)
			{
				authorizationPurchase.Links[authorizationPurchase.Links.IndexOf(e.Link)].Visited = true;
				System.Diagnostics.Process.Start(e.Link.LinkData.ToString());
			}
		}

		private void licenseKey1_Enter(object sender, EventArgs e)
		{
			// Selecting all on entry lets retyped text replace the old part instead of being
			// appended to it.
			licenseKey1.SelectAll();
		}

		private void licenseKey1_TextChanged(object sender, EventArgs e)
		{
			// Auto-advance: the fourth character of the first part (MaxLength 4) moves focus to
			// the second part.
			MoveNext(licenseKey1, licenseKey2);
		}

		private void licenseKey2_Enter(object sender, EventArgs e)
		{
			licenseKey2.SelectAll();
		}

		private void licenseKey2_TextChanged(object sender, EventArgs e)
		{
			MoveNext(licenseKey2, licenseKey3);
		}

		private void licenseKey3_Enter(object sender, EventArgs e)
		{
			licenseKey3.SelectAll();
		}

		private void licenseKey3_TextChanged(object sender, EventArgs e)
		{
			MoveNext(licenseKey3, licenseKey4);
		}

		private void licenseKey4_Enter(object sender, EventArgs e)
		{
			licenseKey4.SelectAll();
		}

		private void licenseKey4_TextChanged(object sender, EventArgs e)
		{
			// The last part has MaxLength 3; once it is full, focus goes to OK because there is no
			// further key box.
			MoveNext(licenseKey4, ok);
		}

		private void licenseVmaid_TextChanged(object sender, EventArgs e)
		{
			// The VMAID appears in the link's query string, so the address is rebuilt on each
			// edit.
			SetLinkUrl();
		}

		private void vmaidFileTypes_SelectedIndexChanged(object sender, EventArgs e)
		{
			// The add text box decides whether Add is enabled and Remove follows the selection;
			// this list has no Edit button.
			EnableListButtons(vmaidFileTypes.SelectedItems.Count, vmaidFileTypesAddNew, vmaidFileTypesAdd, null, vmaidFileTypesRemove);
		}

		private void vmaidFileTypesAdd_Click(object sender, EventArgs e)
		{
			// The text is added exactly as typed, so a repeated type becomes a second entry;
			// setting the box to null raises TextChanged, which disables Add again.
			vmaidFileTypes.Items.Add(vmaidFileTypesAddNew.Text);
			vmaidFileTypesAddNew.Text = null;
		}

		private void vmaidFileTypesAddNew_TextChanged(object sender, EventArgs e)
		{
			EnableListButtons(vmaidFileTypes.SelectedItems.Count, vmaidFileTypesAddNew, vmaidFileTypesAdd, null, vmaidFileTypesRemove);
		}

		private void vmaidFileTypesRemove_Click(object sender, EventArgs e)
		{
			// Removes the entry from the list box only; the stored list is rebuilt from these
			// items on save.
			vmaidFileTypes.Items.Remove(vmaidFileTypes.SelectedItem);
		}

		#endregion

		// Private Subroutines
		#region Private Subroutines

		/// <summary>
		/// Adds a new client configuration.
		/// </summary>
		private void AddClient()
		{
			// The dialog limits the name to 20 characters, matching clientName's MaxLength, and
			// the keyword to 150.
			ItemDialog dialog = new ItemDialog("Add New Client");
			dialog.AddItem("Client Name", null, 20);
			dialog.AddItem("User-Agent Keyword", null, 150);

			if (dialog.ShowDialog(this) == DialogResult.OK)
			{
				string[] values = dialog.Values;
				// FindStringExact ignores case, as the save's match on client names does: Phone
				// is refused when Phone or PHONE exists.
				if (currentClient.FindStringExact(values[0]) > -1)
				{
					MessageBox.Show("A client with the name of \"" + values[0] + "\" is already in use.");
				}
				else
				{
					// Selecting the new name runs currentClient_SelectedIndexChanged, which saves
					// the previously shown client's fields; the new name has no entry yet, so
					// only Default values fill the controls.
					currentClient.Items.Add(values[0]);
					currentClient.SelectedIndex = currentClient.Items.IndexOf(values[0]);
					populatingClients = true;
					currentClientName = values[0];
					// Name and keyword are set in black, so ControlHasValue treats them as this
					// client's own values; the client enters the file on the next save through the
					// create branch of SaveConfigurationsCurrentClient.
					clientName.Text = values[0];
					clientName.ForeColor = Color.Black;
					clientUserAgentKeyword.Text = values[1];
					clientUserAgentKeyword.ForeColor = Color.Black;
					populatingClients = false;
				}
			}
		}

		/// <summary>
		/// Applies the changes without closing the page.
		/// </summary>
		/// <returns>True if the information is valid, othewise false.</returns>
		private bool Apply()
		{
			// Nothing is written unless every section validates.
			bool valid = IsValid();

			if (valid) SaveConfigurations();

			return valid;
		}

		/// <summary>
		/// Returns whether or not a control can be edited.
		/// </summary>
		/// <param name="control">The control to check.</param>
		/// <returns>True if the control can be edited, otherwise false.</returns>
		private bool CanEdit(Control control)
		{
			// The rules are: during loading nothing is editable; a black control holds the
			// client's own value and is editable; any other color, such as blue for inherited
			// defaults, asks the user, and a Yes turns the control black.
			bool canEdit = !populatingClients;

			if (canEdit)
			{
				canEdit = control.ForeColor == Color.Black;
				if (!canEdit) canEdit = CanOverride(control);
			}

			return canEdit;
		}

		/// <summary>
		/// Determines whether or not the control value can be overriden.
		/// </summary>
		/// <param name="control">The control that is being told it can be edited.</param>
		/// <returns>True if the value can be overriden, otherwise false.</returns>
		private bool CanOverride(Control control)
		{
			// After a Yes the control is black, so later keys pass without asking again and
			// ControlHasValue saves the value as this client's own.
			bool canOverride = MessageBox.Show("The current value is defaulted for all clients.\r\nchanging this value will override it for " + currentClient.Text + " clients.  Are you sure you want to override the default?", "Override Default", MessageBoxButtons.YesNo) == DialogResult.Yes;
			if (canOverride) control.ForeColor = Color.Black;

			return canOverride;
		}

		/// <summary>
		/// Determines whether or not the control has a value.
		/// </summary>
		/// <param name="control">The control to check.</param>
		/// <returns>True if the control has a value, otherwise false.</returns>
		private bool ControlHasValue(Control control)
		{
			// Only black, non-empty values count; a blue inherited value is treated as empty, so
			// SetSettingValue removes the key from this client and the Default value still
			// applies.
			return control.Text != null && control.Text.Length > 0 && control.ForeColor == Color.Black;
		}

		/// <summary>
		/// Corrects the path if necessary.
		/// </summary>
		/// <param name="path">The path to correct.</param>
		/// <param name="terminateInSlash">Whether or not the path should be terminated in a slash.</param>
		/// <returns>The corrected path.</returns>
		private string CorrectPath(string path, bool terminateInSlash)
		{
			// Needs a non-empty path, because Substring(-1) throws for an empty one. Examples:
			// C:\web with true becomes C:\web\, and C:\web\ with false becomes C:\web; all other
			// cases return the path unchanged.
			bool endsInSlash = path.Substring(path.Length - 1) == @"\";

			if (endsInSlash && !terminateInSlash)
			{
				path = path.Substring(0, path.Length - 1);
			}
			else if (!endsInSlash)
			{
				if (terminateInSlash)
				{
					path += @"\";
				}
			}

			return path;
		}

		/// <summary>
		/// Creates an Image based upon the text and size provided.
		/// </summary>
		/// <param name="text">The text to put in the image.</param>
		/// <param name="width">The width of the image.</param>
		/// <param name="height">The height of the image.</param>
		/// <returns>The Image representing the text.</returns>
		private Image CreateImageFromText(string text, int width, int height)
		{
			// Draws black bold Verdana text from the top-left corner of a white bitmap of the
			// given size and returns that bitmap to the caller.
			Bitmap bmp = new Bitmap(width, height);
			Graphics grp = Graphics.FromImage(bmp);
			Font fnt = new Font("Verdana", 10, FontStyle.Bold, GraphicsUnit.Point);

			grp.Clear(Color.White);
			grp.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
			grp.DrawString(text, fnt, new SolidBrush(Color.Black), 0, 0);
			// Flush sends any pending drawing to the bitmap before it is returned.
			grp.Flush();

			return bmp;
		}

        /// <summary>
        /// Enables or disables the add, edit, and remove buttons for a list control.
        /// </summary>
        /// <param name="selectedItemCount">The number of items that are selected in the list control.</param>
        /// <param name="addText">The text box associated with the add new text.</param>
        /// <param name="add">The add button.</param>
        /// <param name="edit">The edit button.</param>
        /// <param name="remove">The remove button.</param>
        private void EnableListButtons(int selectedItemCount, Control addText, Button add, Button edit, Button remove)
        {
            bool hasSelectedItems = selectedItemCount > 0;
            // A null text box means the list takes no typed input, so Add stays enabled; with a
            // box, Add needs non-empty text. Null edit or remove buttons are skipped.
            bool addTextHasValue = addText == null || (addText.Text != null && addText.Text.Length > 0);

            if (edit != null) edit.Enabled = hasSelectedItems;
            if (remove != null) remove.Enabled = hasSelectedItems;
            add.Enabled = addTextHasValue;
        }

		/// <summary>
		/// Browses for a file using the file browser and populates the path box with the
		/// result of the browser.
		/// </summary>
		/// <param name="pathBox">The path textbox to population.</param>
		/// <param name="description">The description of the browser.</param>
		public void BrowseForFile(TextBox pathBox, string description)
		{
			fileBrowser.Title = description;
			// Prefills the dialog only with a file that exists; CheckFileExists is off, so a new
			// log file name can also be chosen.
			if (File.Exists(pathBox.Text))
			{
				fileBrowser.FileName = pathBox.Text;
			}

			if (fileBrowser.ShowDialog() == DialogResult.OK)
			{
				// Cancel leaves the box unchanged.
				pathBox.Text = fileBrowser.FileName;
			}
		}

		/// <summary>
		/// Browses for a folder using the folder browser and populates the path box with the
		/// result of the browser.
		/// </summary>
		/// <param name="pathBox">The path textbox to population.</param>
		/// <param name="description">The description of the browser.</param>
		public void BrowseForFolder(TextBox pathBox, string description)
		{
			folderBrowser.Description = description;
			// Starts in the current folder only when it exists; Cancel leaves the box unchanged.
			if (Directory.Exists(pathBox.Text))
			{
				folderBrowser.SelectedPath = pathBox.Text;
			}

			if (folderBrowser.ShowDialog() == DialogResult.OK)
			{
				pathBox.Text = folderBrowser.SelectedPath;
			}
		}

		/// <summary>
		/// Moves to the next control as long as the current control's text max length is reached.
		/// </summary>
		/// <param name="current">The current text box.</param>
		/// <param name="nextControl">The next control to move to.</param>
		private void MoveNext(TextBox current, Control nextControl)
		{
			// Focus moves only when the part is exactly full; shorter text keeps the focus where
			// it is.
			if (current.Text.Length == current.MaxLength)
			{
				nextControl.Focus();
			}
		}

		/// <summary>
		/// Populates a control with an initial value.
		/// </summary>
		/// <param name="control">The control to populate.</param>
		/// <param name="initialValue">The value to populate the control with.</param>
		private void PopulateControlWithInitialValue(Control control, string initialValue)
		{
			control.Text = initialValue;
			// Tag records the loaded value alongside the text.
			control.Tag = initialValue;
		}

		/// <summary>
		/// Populates the initial form, setting to default values read from the
		/// settings manager.
		/// </summary>
		private void PopulateForm()
		{
			try
			{
				// Order matters: settings must be read before lists and controls use them, themes
				// must be listed before client loading selects one, and tool tips come last
				// because they read the loaded text.
				ReadConfigurationData();
				PopulateLists();
				LoadConfigurations();
				SetToolTips();
			}
			catch
			{
				// Any exception during loading is treated as a damaged file. Accepting restores
				// the installed copy, which calls PopulateForm again; declining closes the dialog.
				if (MessageBox.Show("The configuration could not be loaded.  The configuration file is most likely corrupt.  Do you wish to restore the configuration to the values at installation?", "Corrupt Configuration File", MessageBoxButtons.YesNo) == DialogResult.Yes)
				{
					RestoreOriginal();
				}
				else
				{
					Close();
				}
			}
		}

		/// <summary>
		/// Populates the lists on the form.
		/// </summary>
		private void PopulateLists()
		{
			// The stored root is used untranslated, with Themes appended directly, so it relies on
			// the trailing backslash written on save; the theme names are the subfolder names.
			string wwwRoot = (string)settingsManager.GetSettings("//system/server/standardDirs", null, "wwwroot").GetValue("path");
			DirectoryInfo themeFolder = new DirectoryInfo(wwwRoot + "Themes");

			if (!themeFolder.Exists)
			{
				// With no themes folder, the theme lists keep their previous items, which are
				// empty on first load.
				MessageBox.Show("The themes could not be loaded.  The most likely cause is the Web Root Folder is invalid.", "Themes Folder Missing");
			}
			else
			{
				DirectoryInfo[] folders = themeFolder.GetDirectories();

				// Both lists get the same names in the same order, which lets the theme handlers
				// copy an index from one list to the other.
				clientActiveTheme.Items.Clear();
				clientAvailableThemes.Items.Clear();

				foreach (DirectoryInfo folder in folders)
				{
					clientActiveTheme.Items.Add(folder.Name);
					clientAvailableThemes.Items.Add(folder.Name);
				}
			}
		}

		/// <summary>
		/// Populates the selected template list.
		/// </summary>
		/// <returns>True if the templates are found, otherwise false.</returns>
		private bool PopulateSelectedTemplate()
		{
			// The root is translated before the file system is checked. This returns false when
			// the folder is missing or has no subfolders, and in both cases the template list
			// keeps its current items.
			string templatePath = settingsManager.Translator.TranslateValue(clientTemplateRoot.Text);
			bool found = Directory.Exists(templatePath);

			if (found)
			{
				DirectoryInfo templateFolder = new DirectoryInfo(templatePath);
				DirectoryInfo[] folders = templateFolder.GetDirectories();

				found = folders.Length > 0;

				if (found)
				{
					// Template names are the subfolder names, and the list is rebuilt only after
					// at least one is found.
					clientSelectedTemplate.Items.Clear();

					foreach (DirectoryInfo folder in folders)
					{
						clientSelectedTemplate.Items.Add(folder.Name);
					}
				}
			}

			return found;
		}

		/// <summary>
		/// Reads the configuration data.
		/// </summary>
		private void ReadConfigurationData()
		{
			// Creates a new settings manager and parser on every call, so objects fetched from the
			// old manager no longer belong to the current one; callers re-read right after each
			// write.
			settingsManager = new SettingsManager("system", assemblyFile);
			parser = new XmlSettingsParser(assemblyFile + ".VMConfig");
			settingsManager.ReadSettings(parser);
		}

		/// <summary>
		/// Removes a client.
		/// </summary>
		private void RemoveClient()
		{
			if (MessageBox.Show("Are you sure you want to remove this client?", "Remove Client", MessageBoxButtons.YesNo) == DialogResult.Yes)
			{
				bool reloadConfiguration = false;

				// Looks up the stored entry by the name loaded for the shown client, compared
				// case-insensitively.
				Settings clients = settingsManager.GetSettings("//system", null, "clients");

				foreach (Settings client in clients.ChildList)
				{
					string name = client["name"].ToLower();
					if (name == currentClientName.ToLower())
					{
						clients.ChildList.Remove(client);
						settingsManager.WriteSettings(parser);

						reloadConfiguration = true;
						// The break right after the removal stops enumerating a list that was just
						// changed.
						break;
					}
				}

				populatingClients = true;
				currentClient.Items.Remove(currentClientName);
				// Selects the last remaining client; with the flag set, the change handler only
				// loads that client and does not save the removed one back.
				currentClient.SelectedIndex = currentClient.Items.Count - 1;
				populatingClients = false;

				// A client that existed only in the list and was never saved is removed without
				// rewriting the file or offering a restart.
				if (reloadConfiguration)
				{
					ReadConfigurationData();
					RestartService();
				}
			}
		}

		/// <summary>
		/// Restarts the service.
		/// </summary>
		private void RestartService()
		{
			if (MessageBox.Show("These changes will not take effect until the next time the media server is restarted.  Do you wish to restart the service now?", "Restart Service", MessageBoxButtons.YesNo) == DialogResult.Yes)
			{
				// Nothing happens unless the user agrees. A running service is stopped and waited
				// on for up to 10 seconds, and WaitForStatus throws a timeout exception when that
				// time passes. A stopped service is then started with the same limit, while other
				// states, such as pending ones, match neither check. A service that is not
				// installed, or does not reach the state in time, is reported and left as it is.
				ServiceController service = new ServiceController(ServiceName);
				try
				{
					if (service.Status == ServiceControllerStatus.Running)
					{
						service.Stop();
						service.WaitForStatus(ServiceControllerStatus.Stopped, new TimeSpan(0,0,10));
					}
					if (service.Status == ServiceControllerStatus.Stopped)
					{
						service.Start();
						service.WaitForStatus(ServiceControllerStatus.Running, new TimeSpan(0,0,10));
					}
				}
				catch (InvalidOperationException ex)
				{
					MessageBox.Show("The service could not be restarted.\r\n\r\n" + ex.Message, "Restart Service");
				}
				catch (System.ServiceProcess.TimeoutException ex)
				{
					MessageBox.Show("The service could not be restarted.\r\n\r\n" + ex.Message, "Restart Service");
				}
				finally
				{
					// Close releases the controller's handle; the service itself keeps running.
					service.Close();
				}
			}
		}

		/// <summary>
		/// Restores the original configuration.
		/// </summary>
		private void RestoreOriginal()
		{
			bool proceed = MessageBox.Show("This will restore all settings to their initial values when the product was installed.  Are you sure you wish to continue?", "Restore Original Configuration?", MessageBoxButtons.YesNo) == DialogResult.Yes;

			if (proceed)
			{
				// The installed copy is the configuration path plus .initial; if it is missing,
				// nothing is deleted.
				proceed = File.Exists(assemblyFile + ".VMConfig.initial");
				if (!proceed)
				{
					MessageBox.Show("The initial configuration file cannot be found.  The original configuration cannot be restored.", "Restore Failed.");
				}
			}

			if (proceed)
			{
				// The current file is deleted first because File.Copy without overwrite fails when
				// the target already exists.
				File.Delete(assemblyFile + ".VMConfig");
				File.Copy(assemblyFile + ".VMConfig.initial", assemblyFile + ".VMConfig");
				// Reloads everything from the restored file; if that load also fails,
				// PopulateForm's restore prompt appears again.
				PopulateForm();
				RestartService();
			}
		}

		/// <summary>
		/// Sets the client configuration value of a control.
		/// </summary>
		/// <param name="control">The control to set the value of.</param>
		/// <param name="text">The text to set for the control.</param>
		/// <param name="defaultValue">Whether or not the values are default values or not.</param>
		private void SetControlValue(Control control, string text, bool defaultValue)
		{
			// A supplied value sets the color, black for the client's own value and blue for an
			// inherited default; a null value leaves the color as it was.
			if (text != null)
			{
				Color color = Color.Black;
				if (defaultValue) color = Color.Blue;
				control.ForeColor = color;
			}
			// When the client's own pass brings no value for a control already blue from the
			// Default pass, the default kept in Tag is reused. Example: Default width 320 leaves
			// blue text 320 and Tag 320; the client has no width, so the text is set to 320 again
			// and stays blue.
			if (!defaultValue && control.ForeColor == Color.Blue && text == null && control.Tag != null)
			{
				text = (string)control.Tag;
			}

			if (text != null)
			{
				if (control.GetType() == typeof(ComboBox))
				{
					// Defaults select only in an empty combo, while own values always select.
					// Matching ignores case, and when nothing matches the selection is unchanged.
					if (((ComboBox)control).SelectedIndex == -1 || !defaultValue)
					{
						for (int i = 0; i < ((ComboBox)control).Items.Count; i++)
						{
							if (((string)((ComboBox)control).Items[i]).ToLower() == text.ToLower())
							{
								((ComboBox)control).SelectedIndex = i;
								break;
							}
						}
					}
				}
				else if (control.GetType() == typeof(CheckBox))
				{
					// A check box's Text is its caption, never empty, so Default's value always
					// applies and the client's own pass, which follows it, overrides it; only
					// true, in any case, counts as checked.
					((CheckBox)control).Checked = (text.ToLower() == "true");
				}
				else
				{
					// Defaults fill only empty boxes, so a client value already shown is not
					// overwritten by an inherited one.
					if (control.Text == null || control.Text == "" || !defaultValue)
					{
						control.Text = text;
					}
				}
			}
			// Tag always ends as the last value passed, including null, and the revert handlers
			// read it from there.
			control.Tag = text;
		}

		/// <summary>
		/// Sets the content of the link to the server.
		/// </summary>
		private void SetLinkUrl()
		{
			// Updates both the visible text and the link's range and data; Links[0] was added at
			// load, before the first call.
			url.Text = Url;
			url.Links[0].Length = url.Text.Length;
			url.Links[0].LinkData = url.Text;
		}

		/// <summary>
		/// Sets the value of a setting object based upon the value of a control.
		/// </summary>
		/// <param name="control">The control whose value to update the setting object with.</param>
		/// <param name="settings">The setting object being updated.</param>
		/// <param name="settingName">The name of the setting value to update.</param>
		private void SetSettingValue(Control control, Settings settings, string settingName)
		{
			SetSettingValue(control, settings, settingName, null);
		}

		/// <summary>
		/// Sets the value of a setting object based upon the value of a control.
		/// </summary>
		/// <param name="control">The control whose value to update the setting object with.</param>
		/// <param name="settings">The setting object being updated.</param>
		/// <param name="settingName">The name of the setting value to update.</param>
		/// <param name="overrideValue">The value to set in the settings.</param>
		private void SetSettingValue(Control control, Settings settings, string settingName, string overrideValue)
		{
			// Set the control.
			if (ControlHasValue(control))
			{
				// An override value replaces the control text, as with the template root's
				// backslash-terminated form; check boxes are stored as lower-case true or false.
				if (overrideValue != null)
				{
					settings[settingName] = overrideValue;
				}
				else if (control.GetType() == typeof(CheckBox))
				{
					settings[settingName] = ((CheckBox)control).Checked.ToString().ToLower();
				}
				else
				{
					settings[settingName] = control.Text;
				}
			}
			else
			{
				// An empty or blue (inherited) control removes the key from this client's
				// settings, so the Default value applies again on the next load.
				if (settings[settingName] != null) settings.Remove(settingName);
			}
		}

		/// <summary>
		/// Updates the virtual directories list.
		/// </summary>
		/// <param name="toUpdate">The existing list item to update, if any.</param>
		/// <param name="title">The title of the dialog.</param>
		/// <param name="name">The name of the virtual directory.</param>
		/// <param name="value">The value of the virtual directory.</param>
		private void UpdateVirtualDirsList(ListViewItem toUpdate, string title, string name, string value)
		{
			ItemDialog dialog = new ItemDialog(title);
			// The name may be up to 50 characters, and the path item uses the dialog's path
			// validation.
			dialog.AddItem("Name", name, 50);
			dialog.AddItem("Path", value, 255, ValidationTypes.Path);

			if (dialog.ShowDialog(this) == DialogResult.OK)
			{
				bool valid = true;
				string[] values = dialog.Values;
				foreach (ListViewItem item in virtualDirs.Items)
				{
					// Names compare case-insensitively, and the row whose name equals the original
					// name exactly is skipped so an edit can keep its own name. Example: adding
					// Music is refused when music already exists.
					if (item.SubItems[0].Text.ToLower() == values[0].ToLower() && item.SubItems[0].Text != name)
					{
						valid = false;
						MessageBox.Show("The Virtual Directory Name \"" + dialog.Values[0] + "\" already exists.");
						break;
					}
				}

				if (valid)
				{
					if (toUpdate == null)
					{
						// A new row starts with two empty sub items, so both columns exist before
						// they are filled.
						toUpdate = new ListViewItem(new string[] { "", "" });
						virtualDirs.Items.Add(toUpdate);
					}

					toUpdate.SubItems[0].Text = values[0];
					// Paths are kept without a trailing backslash, so D:\Media\ becomes D:\Media.
					toUpdate.SubItems[1].Text = CorrectPath(values[1], false);
				}
			}
		}

		/// <summary>
		/// Determines whether or not all page information is valid.
		/// </summary>
		/// <returns>True if it is valid, otherwise false.</returns>
		private bool IsValid()
		{
			// Each validator call sits before the &&, so every section runs and queues its
			// messages even after an earlier section fails.
			bool valid = IsValidGeneral();

			valid = IsValidDirectories() && valid;
			valid = IsValidAuthorization() && valid;
			valid = IsValidClients() && valid;

			// Build error message.
			StringBuilder errorOutput = new StringBuilder(100);
			// Draining the queue on every call keeps messages from one Apply out of the next.
			while (errorMessages.Count > 0)
			{
				errorOutput.Append(" - " + (string)errorMessages.Dequeue() + "\r\n");
			}
			if (!valid) MessageBox.Show("The values could not be saved because some values are invalid.  Please look over the messages below and correct any appropriate values:\r\n\r\n " + errorOutput.ToString(), "Invalid Values");

			return valid;
		}

		/// <summary>
		/// Determines whether or not all authorization information is valid.
		/// </summary>
		/// <returns>True if it is valid, otherwise false.</returns>
		private bool IsValidAuthorization()
		{
			bool returnValue;
			// The key is checked only when any of the four parts has non-blank text, and the parts
			// are joined with dashes in box order; all parts blank means no key, which is
			// accepted.
			if	(licenseKey1.Text != null && licenseKey1.Text.Trim().Length != 0 ||
				licenseKey2.Text != null && licenseKey2.Text.Trim().Length != 0 ||
				licenseKey3.Text != null && licenseKey3.Text.Trim().Length != 0 ||
				licenseKey4.Text != null && licenseKey4.Text.Trim().Length != 0)
			{
				returnValue = KeyManager.KeyIsValid(licenseKey1.Text + "-" + licenseKey2.Text + "-" + licenseKey3.Text + "-" + licenseKey4.Text);
			}
			else
			{
				returnValue = true;
			}

			if (!returnValue) errorMessages.Enqueue("The license key provided is not valid.");

			// The VMAID may be blank; otherwise, as a string, its length must be 4 to 10, so abc
			// fails and abcd passes.
			returnValue = ValidateValue("VMAID", licenseVmaid.Text, true, typeof(string), 4, 10) && returnValue;

			return returnValue;
		}

		/// <summary>
		/// Determines whether or not all clients are valid.
		/// </summary>
		/// <returns>True if it is valid, otherwise false.</returns>
		private bool IsValidClients()
		{
			// The client name is always required; the user-agent keyword is required for every
			// client except Default, whose keyword box is disabled.
			bool valid = ValidateValue("Client Name", clientName.Text);
			if (currentClientName != "Default") valid = ValidateValue("User-Agent Keyword", clientUserAgentKeyword.Text, false) && valid;
			// Blue marks a value inherited from Default. Each check below passes without a message
			// when its own control is blue; otherwise width and the other numbers may be blank but
			// must convert to Int32.
			valid = (clientWidth.ForeColor == Color.Blue || ValidateValue("Width", clientWidth.Text, true, typeof(int))) && valid;
			valid = (clientHeight.ForeColor == Color.Blue || ValidateValue("Height", clientHeight.Text, true, typeof(int))) && valid;

			// The template folder is translated, must be non-blank and must exist as a folder.
			valid = (clientTemplateRoot.ForeColor == Color.Blue || ValidateFSOValue("Template Folder", clientTemplateRoot.Text, false, true, false, true)) && valid;
			valid = (clientDirectoryMaxPerPage.ForeColor == Color.Blue || ValidateValue("Max Folders Per Page", clientDirectoryMaxPerPage.Text, true, typeof(int))) && valid;
			valid = (clientFileMaxPerPage.ForeColor == Color.Blue || ValidateValue("Max Files Per Page", clientFileMaxPerPage.Text, true, typeof(int))) && valid;

			valid = (clientFBAudioImageTypes.ForeColor == Color.Blue || ValidateValue("Audio Image File Types", clientFBAudioImageTypes.Text, false)) && valid;
			// This value comes from Checked, so it always converts to a valid Boolean.
			valid = (clientEnableFolderCounts.ForeColor == Color.Blue || ValidateValue("Enable File Counts", clientEnableFolderCounts.Checked.ToString(), true, typeof(bool))) && valid;
			valid = (clientPhotoFileTypes.ForeColor == Color.Blue || ValidateValue("Photo File Types", clientPhotoFileTypes.Text, false)) && valid;
			valid = (clientAudioFileTypes.ForeColor == Color.Blue || ValidateValue("Audio File Types", clientAudioFileTypes.Text, false)) && valid;
			valid = (clientVideoFileTypes.ForeColor == Color.Blue || ValidateValue("Video File Types", clientVideoFileTypes.Text, false)) && valid;
			valid = (clientPhotoImageTypes.ForeColor == Color.Blue || ValidateValue("Photo Image File Types", clientPhotoImageTypes.Text, false)) && valid;
			valid = (clientAudioImageTypes.ForeColor == Color.Blue || ValidateValue("Audio Image File Types", clientAudioImageTypes.Text, false)) && valid;
			valid = (clientVideoImageTypes.ForeColor == Color.Blue || ValidateValue("Video Image File Types", clientVideoImageTypes.Text, false)) && valid;

			return valid;
		}

		/// <summary>
		/// Determines whether or not all directory information is valid.
		/// </summary>
		/// <returns>True if it is valid, otherwise false.</returns>
		private bool IsValidDirectories()
		{
			// Both standard directories are translated, required and must exist as folders.
			bool valid = ValidateFSOValue("Web Root Directory", standardDirsWwwRoot.Text, false, true, false, true);
			valid = ValidateFSOValue("Error Directory", standardDirsErrorDir.Text, false, true, false, true) && valid;

			return valid;
		}

		/// <summary>
		/// Determines whether or not all general information is valid.
		/// </summary>
		/// <returns>True if it is valid, otherwise false.</returns>
		private bool IsValidGeneral()
		{
			// Port must be an Int32 from 1 to 65535: 70000 fails the range check and 80a fails the
			// conversion.
			bool valid = ValidateValue("Port", webPort.Text, false, typeof(int), 1, 65535);
			valid = ValidateValue("Default Content Type", defaultContentType.Text, false) && valid;
			// Chunk size must be from 1 to 999999, which matches the box's six-character limit.
			valid = ValidateValue("Chunk Size", responseChunkSize.Text, false, typeof(int), 1, 999999) && valid;
			// The log file itself need not exist, but with parent set its containing folder must;
			// C:\logs\server.log passes when C:\logs exists.
			valid = ValidateFSOValue("Log File", debugLogFile.Text, true, true, false, true, true) && valid;

			return valid;
		}

		/// <summary>
		/// Validates a file system object value.
		/// </summary>
		/// <param name="name">The friendly name to use in validation messages..</param>
		/// <param name="value">The value to validate.</param>
		/// <param name="file">Whether or not the value should point to a file.</param>
		/// <returns>True if it is valid, otherwise false.</returns>
		private bool ValidateFSOValue(string name, string value, bool file)
		{
			// The shorter overloads pass false for every flag they do not take.
			return ValidateFSOValue(name, value, file, false, false, false, false);
		}

		/// <summary>
		/// Validates a file system object value.
		/// </summary>
		/// <param name="name">The friendly name to use in validation messages..</param>
		/// <param name="value">The value to validate.</param>
		/// <param name="file">Whether or not the value should point to a file.</param>
		/// <param name="translate">Whether or not to translate the value first.</param>
		/// <returns>True if it is valid, otherwise false.</returns>
		private bool ValidateFSOValue(string name, string value, bool file, bool translate)
		{
			return ValidateFSOValue(name, value, file, translate, false, false, false);
		}

		/// <summary>
		/// Validates a file system object value.
		/// </summary>
		/// <param name="name">The friendly name to use in validation messages..</param>
		/// <param name="value">The value to validate.</param>
		/// <param name="file">Whether or not the value should point to a file.</param>
		/// <param name="translate">Whether or not to translate the value first.</param>
		/// <param name="canBeNull">Whether or not the value can be null.</param>
		/// <returns>True if it is valid, otherwise false.</returns>
		private bool ValidateFSOValue(string name, string value, bool file, bool translate, bool canBeNull)
		{
			return ValidateFSOValue(name, value, file, translate, canBeNull, false, false);
		}

		/// <summary>
		/// Validates a file system object value.
		/// </summary>
		/// <param name="name">The friendly name to use in validation messages..</param>
		/// <param name="value">The value to validate.</param>
		/// <param name="file">Whether or not the value should point to a file.</param>
		/// <param name="translate">Whether or not to translate the value first.</param>
		/// <param name="canBeNull">Whether or not the value can be null.</param>
		/// <param name="mustExist">Whether or not the value must actually exist.</param>
		/// <returns>True if it is valid, otherwise false.</returns>
		private bool ValidateFSOValue(string name, string value, bool file, bool translate, bool canBeNull, bool mustExist)
		{
			return ValidateFSOValue(name, value, file, translate, canBeNull, mustExist, false);
		}

		/// <summary>
		/// Validates a file system object value.
		/// </summary>
		/// <param name="name">The friendly name to use in validation messages..</param>
		/// <param name="value">The value to validate.</param>
		/// <param name="file">Whether or not the value should point to a file.</param>
		/// <param name="translate">Whether or not to translate the value first.</param>
		/// <param name="canBeNull">Whether or not the value can be null.</param>
		/// <param name="mustExist">Whether or not the value must actually exist.</param>
		/// <param name="parent">Determines if the value given should only represent a path and perform the validation against the parent folder of this path.</param>
		/// <returns>True if it is valid, otherwise false.</returns>
		private bool ValidateFSOValue(string name, string value, bool file, bool translate, bool canBeNull, bool mustExist, bool parent)
		{
			// Translation runs first, so the existence checks and the messages use the translated
			// path.
			if (translate) value = settingsManager.Translator.TranslateValue(value);

			// A blank value fails here with its own message, and no existence check follows.
			bool valid = ValidateValue(name, value);

			if (valid)
			{
				bool exists = false;
				// With parent set, the folder above the value is checked; otherwise file or folder
				// existence is checked as requested.
				if (parent) exists = new DirectoryInfo(value).Parent.Exists;
				else if (file) exists = File.Exists(value);
				else exists = Directory.Exists(value);

				// Without mustExist, a missing path still passes.
				valid = exists || !mustExist;
				if (!valid) errorMessages.Enqueue("The " + name + " path \"" + value + "\" does not exist.");
			}

			return valid;
		}

		/// <summary>
		/// Validates a value.
		/// </summary>
		/// <param name="name">The friendly name to use in validation messages.</param>
		/// <param name="value">The value to validate.</param>
		/// <returns>True if it is valid, otherwise false.</returns>
		private bool ValidateValue(string name, string value)
		{
			// The shorter overloads either require a value or allow a blank one, and they skip the
			// type and range checks.
			return ValidateValue(name, value, false, null, 0, 0);
		}

		/// <summary>
		/// Validates a value.
		/// </summary>
		/// <param name="name">The friendly name to use in validation messages.</param>
		/// <param name="value">The value to validate.</param>
		/// <param name="canBeNull">Whether or not the value can be null.</param>
		/// <returns>True if it is valid, otherwise false.</returns>
		private bool ValidateValue(string name, string value, bool canBeNull)
		{
			return ValidateValue(name, value, canBeNull, null, 0, 0);
		}

		/// <summary>
		/// Validates a value.
		/// </summary>
		/// <param name="name">The friendly name to use in validation messages.</param>
		/// <param name="value">The value to validate.</param>
		/// <param name="canBeNull">Whether or not the value can be null.</param>
		/// <param name="valueType">The type the value should be.</param>
		/// <returns>True if it is valid, otherwise false.</returns>
		private bool ValidateValue(string name, string value, bool canBeNull, Type valueType)
		{
			return ValidateValue(name, value, canBeNull, valueType, 0, 0);
		}

		/// <summary>
		/// Validates a value.
		/// </summary>
		/// <param name="name">The friendly name to use in validation messages.</param>
		/// <param name="value">The value to validate.</param>
		/// <param name="canBeNull">Whether or not the value can be null.</param>
		/// <param name="valueType">The type the value should be.</param>
		/// <param name="minValue">The lower end of the range the value must fall within.</param>
		/// <param name="maxValue">The upper end of the range the value must fall within.</param>
		/// <returns>True if it is valid, otherwise false.</returns>
		private bool ValidateValue(string name, string value, bool canBeNull, Type valueType, int minValue, int maxValue)
		{
			// Blank means null or only whitespace. A blank value fails unless canBeNull is set,
			// and blank values skip the type and range checks.
			bool isBlank = value == null || value.Trim().Length == 0;
			bool valid = !isBlank || canBeNull;
			if (!valid) errorMessages.Enqueue(name + " cannot be blank.");

			object convertedValue = null;
			if (valid && !isBlank && valueType != null)
			{
				// Check the type.
				try
				{
					// Convert.ChangeType throws for text that does not parse as the type, such as
					// 12a or a number above Int32.MaxValue for Int32; any exception is reported as
					// a type error.
					convertedValue = Convert.ChangeType(value, valueType);
				}
				catch
				{
					valid = false;
				}
				if (!valid) errorMessages.Enqueue("The value of " + name + " is incorrect.  A " + valueType.Name + " was expected.");
			}

			// The range check applies only when maxValue is positive, so passing 0 and 0 turns it
			// off.
			if (valid && !isBlank && valueType != null && maxValue > 0)
			{
				// Check the range.
				if (valueType.Name == "Int32")
				{
					// Int32 values compare numerically and inclusively: with 1 and 65535, both 1
					// and 65535 pass and 0 fails.
					valid = (int)convertedValue >= minValue && (int)convertedValue <= maxValue;
					if (!valid) errorMessages.Enqueue(name + " must be between " + minValue + " and " + maxValue + ".");
				}
				else
				{
					// Other types compare the length of the converted text, also inclusively.
					valid = convertedValue.ToString().Length >= minValue && convertedValue.ToString().Length <= maxValue;
					if (!valid) errorMessages.Enqueue(name + " must be between " + minValue + " and " + maxValue + " characters long.");
				}
			}

			return valid;
		}

		/// <summary>
		/// Sets the tool tips of all controls.
		/// </summary>
		private void SetToolTips()
		{
			// The manager is created here, after the controls are loaded, which is why the
			// TextChanged handlers check for null; an AutoPopDelay of 10000 ms keeps the longer
			// tips visible for ten seconds.
			toolTipManager = new ToolTip();
			toolTipManager.AutoPopDelay = 10000;

			SetToolTipsGeneral();
			SetToolTipsDirectories();
			SetToolTipsAuthorization();
			SetToolTipsClients();
		}

		/// <summary>
		/// Sets all authorization related tool tips.
		/// </summary>
		private void SetToolTipsAuthorization()
		{
			// All four key boxes share one tip.
			string licenseTip = "The license key for additional features.  No license key is required for basic functionality, but one must be present for specific media access.";
			toolTipManager.SetToolTip(licenseKey1, licenseTip);
			toolTipManager.SetToolTip(licenseKey2, licenseTip);
			toolTipManager.SetToolTip(licenseKey3, licenseTip);
			toolTipManager.SetToolTip(licenseKey4, licenseTip);

			toolTipManager.SetToolTip(authorizationPurchase, "Goes to the CalnoVik purchase page.");
			toolTipManager.SetToolTip(licenseVmaid, "If this value is present, connected browsers must use this ID to access most resources on the media server.  To see how it is used view the url on the General tab.");
			toolTipManager.SetToolTip(vmaidFileTypes, "File types listed cannot be accessed when a VMAID is required but not provided on the connecting browser.");
			toolTipManager.SetToolTip(vmaidFileTypesAddNew, "A file type to be added to the list of required file types by clicking the Add button.");
		}

		/// <summary>
		/// Sets all client related tool tips.
		/// </summary>
		private void SetToolTipsClients()
		{
			toolTipManager.SetToolTip(currentClient, "Displays the information for the selected client.\r\n\r\nIf the client name is \"Default\" all settings apply to all clients, except where the values are overriden by specific clients.\r\n\r\nIf a specific client is chosen, the settings provided by that client are displayed in black, and those not provided but provided by the default are displayed in blue.");
			toolTipManager.SetToolTip(clientName, "The name of the client browser.");
			toolTipManager.SetToolTip(clientUserAgentKeyword, "The keyword or phrase that exists in the connected browser's user-agent header will know which browser it is.");

			toolTipManager.SetToolTip(clientWidth, "The width to which to resize the content for the connected browser");
			toolTipManager.SetToolTip(clientHeight, "The height to which to resize the content for the connected browser");

			toolTipManager.SetToolTip(clientActiveTheme, "Themes define the overall look for the connected browser.  This is the theme that will be used for the connected browser.");
			toolTipManager.SetToolTip(clientAvailableThemes, "This list does not change any settings.  Use it to preview a theme without changing the active theme.");

			// The template root tip includes the translated current value, like the other path
			// boxes.
			SetToolTipsPath(clientTemplateRoot, ToolTipClientTemplateRoot);
			toolTipManager.SetToolTip(clientSelectedTemplate, "Templates are the engine for pages.  They do the work of reading through folders and putting together a layout.  Deciding on a template defines the way your pages operate and look.  This option allows you to select which template is active.");

			toolTipManager.SetToolTip(clientDirectoryMaxPerPage, "Certain browsers, especially on mobile platforms, can only support so much information.  Use this option to limit the number of folders within a folder that will be displayed.");
			toolTipManager.SetToolTip(clientFileMaxPerPage, "Certain browsers, especially on mobile platforms, can only support so much information.  Use this option to limit the number of files within a folder that will be displayed.");
			toolTipManager.SetToolTip(clientFBAudioImageTypes, "The types of image files the Folder Browser will use to add images for audio files.  To use more than one file type, simply use a semicolon to separate them.");
			toolTipManager.SetToolTip(clientEnableFolderCounts, "Enables the ability to see the number of matching files in folders.  This setting does not guarantee the file count will be displayed as individual templates must implement this feature.  WARNING: Enabling this feature on large media collections could cause long delays or even timeouts.");

			// The {0} in each format string takes photo, audio or video below.
			string rssFileTypesToolTip = "The types of files the RSS builder will use to build an RSS {0} feed.  To use more than one file type, simply use a semicolon to separate them.";
			string rssImageTypesToolTip = "The types of image files the RSS builder will use to add an image to an RSS {0} feed.  To use more than one file type, simply use a semicolon to separate them.";

			toolTipManager.SetToolTip(clientPhotoFileTypes, string.Format(rssFileTypesToolTip, "photo"));
			toolTipManager.SetToolTip(clientAudioFileTypes, string.Format(rssFileTypesToolTip, "audio"));
			toolTipManager.SetToolTip(clientVideoFileTypes, string.Format(rssFileTypesToolTip, "video"));

			toolTipManager.SetToolTip(clientPhotoImageTypes, string.Format(rssImageTypesToolTip, "photo"));
			toolTipManager.SetToolTip(clientAudioImageTypes, string.Format(rssImageTypesToolTip, "audio"));
			toolTipManager.SetToolTip(clientVideoImageTypes, string.Format(rssImageTypesToolTip, "video"));
		}

		/// <summary>
		/// Sets all directory related tool tips.
		/// </summary>
		private void SetToolTipsDirectories()
		{
			SetToolTipsPath(standardDirsWwwRoot, ToolTipStandardWwwRoot);
			SetToolTipsPath(standardDirsErrorDir, ToolTipStandardErrorDir);
			toolTipManager.SetToolTip(virtualDirs, "Directories that can be accessed through the media server even though they do not exist in the web site itself.");
		}

		/// <summary>
		/// Sets all general related tool tips.
		/// </summary>
		private void SetToolTipsGeneral()
		{
			toolTipManager.SetToolTip(webPort, "The port on which the media server runs.  Use 80 if no other web server exists on this machine, otherwise use a value other than 80, preferably between 1000 and 10000.");
			toolTipManager.SetToolTip(defaultContentType, "The default content type if none is available for a selected resource, such as a web page.");
			toolTipManager.SetToolTip(responseChunkSize, "The number of bytes read in memory before sending large files to a connected browser.  Larger numbers will require more memory on this machine.");
			toolTipManager.SetToolTip(debugShowErrorDetail, "When to show more detail if an error occurs.  A connected browser will always see a summary message.  To decide if more detail is provided to the connected browser choose one of the following:\r\n\r\nNever: Never show more detail\r\nAlways: Always show more detail\r\nLocalOnly: Only show more detail for a browser on this machine");
			SetToolTipsPath(debugLogFile, ToolTipDebugLogFile);
			toolTipManager.SetToolTip(debugLogConnections, "Check this box to log all connections to the media server.");

			toolTipManager.SetToolTip(url, "The address you must put in your browser to access the media server from within your network.");
		}

		/// <summary>
		/// Sets the tool tip for a directory based control.
		/// </summary>
		/// <param name="control">The control to set the tool tip of.</param>
		/// <param name="text">The text of the tool tip.</param>
		private void SetToolTipsPath(Control control, string text)
		{
			// Shows the translated value, so the path the server will resolve is visible; it reads
			// settingsManager, so it must only run after the settings are read.
			toolTipManager.SetToolTip(control, text + "\r\n\r\nCurrent Value: " + settingsManager.Translator.TranslateValue(control.Text));
		}

		#region Load Configurations

		/// <summary>
		/// Loads all configurations.
		/// </summary>
		private void LoadConfigurations()
		{
			// Clients load last; selecting a client in LoadConfigurationsClients triggers the
			// per-client load through currentClient_SelectedIndexChanged.
			LoadConfigurationsGeneral();
			LoadConfigurationsDirectories();
			LoadConfigurationsAuthorization();
			LoadConfigurationsClients();
		}
		
		/// <summary>
		/// Loads the authorization configuration details.
		/// </summary>
		private void LoadConfigurationsAuthorization()
		{
			Settings currentSettings = settingsManager.GetSettings("//system/server", null, "license");

			// A stored key is split on dashes, and only exactly four parts fill the boxes;
			// otherwise the boxes stay as they were.
			string key = (string)currentSettings.GetValue("key", true);
			if (key != null)
			{
				string[] parts = key.Split('-');
				if (parts.Length == 4)
				{
					PopulateControlWithInitialValue(licenseKey1, parts[0]);
					PopulateControlWithInitialValue(licenseKey2, parts[1]);
					PopulateControlWithInitialValue(licenseKey3, parts[2]);
					PopulateControlWithInitialValue(licenseKey4, parts[3]);
				}
			}
			PopulateControlWithInitialValue(licenseVmaid, (string)currentSettings.GetValue("vmaid", true));
			
			// Each entry under vmaId supplies its fileType value; the list is cleared first so a
			// reload does not duplicate entries.
			SettingsList list = settingsManager.GetSettingsList("//system/server/vmaId");
			vmaidFileTypes.Items.Clear();
			foreach (Settings item in list)
			{
				vmaidFileTypes.Items.Add(item["fileType"]);
			}

            // Resets Add and Remove after a reload; with nothing selected, Remove is disabled.
            EnableListButtons(vmaidFileTypes.SelectedItems.Count, vmaidFileTypesAddNew, vmaidFileTypesAdd, null, vmaidFileTypesRemove);
        }

		/// <summary>
		/// Loads the directory configuration details.
		/// </summary>
		private void LoadConfigurationsDirectories()
		{
			// Paths are shown untranslated, and the tool tips show the translated form.
			PopulateControlWithInitialValue(standardDirsWwwRoot, (string)settingsManager.GetSettings("//system/server/standardDirs", null, "wwwroot").GetValue("path", true));
			PopulateControlWithInitialValue(standardDirsErrorDir, (string)settingsManager.GetSettings("//system/server/standardDirs", null, "errorDir").GetValue("path", true));

			SettingsList list = settingsManager.GetSettingsList("//system/server/virtualDirs");
			virtualDirs.Items.Clear();
			foreach (Settings item in list)
			{
				// Each virtual directory becomes a two-column row with the name first, then the
				// path.
				string[] values = new string[] { (string)item.GetValue("directoryName", true), (string)item.GetValue("path", true) };
				virtualDirs.Items.Add(new ListViewItem(values));
			}

            EnableListButtons(virtualDirs.SelectedIndices.Count, null, virtualDirsAdd, virtualDirsEdit, virtualDirsRemove);
		}

		/// <summary>
		/// Loads the general configuration details.
		/// </summary>
		private void LoadConfigurationsGeneral()
		{
			Settings currentSettings = settingsManager.GetSettings("//system", null, "server");

			PopulateControlWithInitialValue(webPort, (string)currentSettings.GetValue("webPort", true));
			PopulateControlWithInitialValue(defaultContentType, (string)currentSettings.GetValue("defaultContentType", true));
			PopulateControlWithInitialValue(responseChunkSize, (string)currentSettings.GetValue("responseChunkSize", true));
			
			Settings debugSettings = settingsManager.GetSettings("//system/server", null, "debug");
			PopulateControlWithInitialValue(debugLogFile, (string)debugSettings.GetValue("logFile", true));
			// Stored flags compare case-insensitively, so both True and true check the box.
			debugLogConnections.Checked = ((string)debugSettings.GetValue("logConnections", true)).ToLower() == "true";
			string showErrorDetail = ((string)debugSettings.GetValue("showErrorDetail", true)).ToLower();
			debugShowErrorDetail.Items.Clear();
			// The combo lists every ShowErrorDetailTypes name and selects the one matching the
			// stored text, ignoring case; when nothing matches, nothing is selected.
			foreach (string item in Enum.GetNames(typeof(ShowErrorDetailTypes)))
			{
				int index = debugShowErrorDetail.Items.Add(item);
				if (((string)debugShowErrorDetail.Items[index]).ToLower() == showErrorDetail) debugShowErrorDetail.SelectedIndex = index;
			}
		}

		/// <summary>
		/// Loads the client details.
		/// </summary>
		private void LoadConfigurationsClients()
		{
			// With the flag set, selecting Default runs only the change handler's load path, so
			// nothing is saved while the list is built.
			populatingClients = true;
			Settings clients = settingsManager.GetSettings("//system", null, "clients");
			currentClient.Items.Clear();
			foreach (Settings client in clients.ChildList)
			{
				int index = currentClient.Items.Add(client.GetValue("name", true));
				// The list was just cleared, so this selection is a change and raises
				// SelectedIndexChanged.
				if (((string)currentClient.Items[index]).ToLower() == "default") currentClient.SelectedIndex = index;
			}
			populatingClients = false;
		}

		/// <summary>
		/// Loads the currently selected client details.
		/// </summary>
		private void LoadConfigurationsCurrentClient()
		{
			// The flag stops CanEdit from prompting and stops the handlers from reverting while
			// the controls are set.
			populatingClients = true;

			// The controls are emptied first, so SetControlValue's empty-only rule lets default
			// values fill them.
			clientName.Text = "";
			clientUserAgentKeyword.Text = "";
			clientWidth.Text = "";
			clientHeight.Text = "";
			clientActiveTheme.SelectedIndex = -1;
			clientTemplateRoot.Text = "";
			clientSelectedTemplate.Items.Clear();
			clientDirectoryMaxPerPage.Text = "";
			clientFileMaxPerPage.Text = "";
			clientFBAudioImageTypes.Text = "";
			clientEnableFolderCounts.Checked = false;
			clientPhotoFileTypes.Text = "";
			clientAudioFileTypes.Text = "";
			clientVideoFileTypes.Text = "";
			clientPhotoImageTypes.Text = "";
			clientAudioImageTypes.Text = "";
			clientVideoImageTypes.Text = "";

			Settings clients = settingsManager.GetSettings("//system", null, "clients");
			foreach (Settings client in clients.ChildList)
			{
				string name = client["name"].ToLower();
				// Both the Default entry and the selected client's entry are applied, each in
				// stored order; defaultValue is true only for the Default entry while another
				// client is shown.
				if (name == "default" || name == currentClient.Text.ToLower())
				{
					bool defaultValue = name == "default" && currentClient.Text.ToLower() != "default";

					this.SetControlValue(this.clientName, (string)client.GetValue("name", true), defaultValue);
					// Later saves and removals match against currentClientName, so it records the
					// name as loaded rather than any later edit.
					currentClientName = this.clientName.Text;
					this.SetControlValue(clientUserAgentKeyword, (string)client.GetValue("userAgentKeyword", true), defaultValue);
					this.SetControlValue(clientWidth, (string)client.GetValue("width", true), defaultValue);
					this.SetControlValue(clientHeight, (string)client.GetValue("height", true), defaultValue);
					
					this.SetControlValue(clientActiveTheme, (string)client.GetValue("defaultTheme", true), defaultValue);
					// Keeps the preview list on the same theme, since both lists hold the same
					// names in the same order.
					clientAvailableThemes.SelectedIndex = clientActiveTheme.SelectedIndex;

					LoadConfigurationsCurrentClientHandlers(client.ChildList, defaultValue);
				}
			}

			// The Default client cannot be renamed or given a keyword.
			this.clientName.Enabled = currentClient.Text.ToLower() != "default";
			this.clientUserAgentKeyword.Enabled = currentClient.Text.ToLower() != "default";
			populatingClients = false;
		}

		/// <summary>
		/// Loads the handler details for the currently selected client.
		/// </summary>
		/// <param name="clientChildList">The settings collection that holds the handler details.</param>
		/// <param name="defaultValue">Whether or not the values are default values or not.</param>
		private void LoadConfigurationsCurrentClientHandlers(SettingsList clientChildList, bool defaultValue)
		{
			foreach (Settings section in clientChildList)
			{
				// Only the first customHandlers section is read, and handler names compare
				// case-insensitively.
				if (section.Name == "customHandlers")
				{
					foreach (Settings handler in section.ChildList)
					{
						if (handler["name"].ToLower() == "folderbrowser")
						{
							SetControlValue(clientTemplateRoot, (string)handler.GetValue("templateRoot", true), defaultValue);
							// Template names are loaded before the selected template is set, so
							// the combo has items to match; this runs only when this entry itself
							// stores a root.
							if (handler["templateRoot"] != null) PopulateSelectedTemplate();
							SetControlValue(clientSelectedTemplate, (string)handler.GetValue("selectedTemplate", true), defaultValue);
							SetControlValue(clientDirectoryMaxPerPage, (string)handler.GetValue("directoryMaxPerPage", true), defaultValue);
							SetControlValue(clientFileMaxPerPage, (string)handler.GetValue("fileMaxPerPage", true), defaultValue);
							SetControlValue(clientFBAudioImageTypes, (string)handler.GetValue("audioImageTypes", true), defaultValue);
							SetControlValue(clientEnableFolderCounts, (string)handler.GetValue("enableFolderCounts", true), defaultValue);
						}
						else if (handler["name"].ToLower() == "rssbuilder")
						{
							SetControlValue(clientPhotoFileTypes, (string)handler.GetValue("photoFileTypes", true), defaultValue);
							SetControlValue(clientAudioFileTypes, (string)handler.GetValue("audioFileTypes", true), defaultValue);
							SetControlValue(clientVideoFileTypes, (string)handler.GetValue("videoFileTypes", true), defaultValue);
							SetControlValue(clientPhotoImageTypes, (string)handler.GetValue("photoImageTypes", true), defaultValue);
							SetControlValue(clientAudioImageTypes, (string)handler.GetValue("audioImageTypes", true), defaultValue);
							SetControlValue(clientVideoImageTypes, (string)handler.GetValue("videoImageTypes", true), defaultValue);
						}
					}

					break;
				}
			}
		}

		#endregion

		#region Save Configurations

		/// <summary>
		/// Saves all configurations to the configuration file and offers to restart the service.
		/// </summary>
		private void SaveConfigurations()
		{
			// Each section is copied into the in-memory settings, then the file is written once
			// and re-read so the manager matches the file, and finally a restart is offered.
			SaveConfigurationsGeneral();
			SaveConfigurationsDirectories();
			SaveConfigurationsAuthorization();
			SaveConfigurationsCurrentClient();

			settingsManager.WriteSettings(parser);
			ReadConfigurationData();
			RestartService();
		}

		/// <summary>
		/// Saves the authorization configuration details.
		/// </summary>
		private void SaveConfigurationsAuthorization()
		{
			Settings currentSettings = settingsManager.GetSettings("//system/server", null, "license");

			// The key is stored only when all four parts have text; otherwise the stored key is
			// left unchanged.
			if (licenseKey1.Text.Length > 0 && 
				licenseKey2.Text.Length > 0 && 
				licenseKey3.Text.Length > 0 && 
				licenseKey4.Text.Length > 0)
			{
				currentSettings["key"] = licenseKey1.Text + "-" + licenseKey2.Text + "-" + licenseKey3.Text + "-" + licenseKey4.Text;
			}
			// The VMAID is always written, so a blank box stores an empty value.
			currentSettings["vmaid"] = licenseVmaid.Text;

			SettingsList list = settingsManager.GetSettingsList("//system/server/vmaId");
			// The list is rebuilt from the list box, with each type stored as a requiredType entry
			// holding a fileType value.
			list.Clear();

			foreach (string item in vmaidFileTypes.Items)
			{
				Settings newSetting = new CalnoVik.Configuration.Settings("requiredType");
				newSetting.Add("fileType", item);
				list.Add(newSetting);
			}
		}

		/// <summary>
		/// Saves the direcotry configuration details.
		/// </summary>
		private void SaveConfigurationsDirectories()
		{
			Settings wwwRootSettings = settingsManager.GetSettings("//system/server/standardDirs", null, "wwwroot");
			// Standard directories are stored ending in a backslash, which PopulateLists and the
			// theme preview rely on when they append folder names.
			wwwRootSettings["path"] = CorrectPath(standardDirsWwwRoot.Text, true);

			Settings errorSettings = settingsManager.GetSettings("//system/server/standardDirs", null, "errorDir");
			errorSettings["path"] = CorrectPath(standardDirsErrorDir.Text, true);

			SettingsList virtualDirList = settingsManager.GetSettingsList("//system/server/virtualDirs");
			// Virtual directories are replaced as a whole by the list view's rows.
			virtualDirList.Clear();
			foreach (ListViewItem item in virtualDirs.Items)
			{
				Settings virtualDir = new Settings("virtualDir");
				virtualDir.Add("directoryName", item.SubItems[0].Text);
				virtualDir.Add("path", item.SubItems[1].Text);
				virtualDirList.Add(virtualDir);
			}
		}

		/// <summary>
		/// Saves the general configuration details.
		/// </summary>
		private void SaveConfigurationsGeneral()
		{
			Settings settings = settingsManager.GetSettings("//system", null, "server");
			settings["webPort"] = webPort.Text;
			settings["defaultContentType"] = defaultContentType.Text;
			settings["responseChunkSize"] = responseChunkSize.Text;
			Settings debugSettings = settingsManager.GetSettings("//system/server", null, "debug");
			debugSettings["logFile"] = debugLogFile.Text;
			// Stored as True or False; loading lowercases the value before comparing.
			debugSettings["logConnections"] = debugLogConnections.Checked.ToString();
			// Saves the selected enum name; with nothing selected, the combo's text is empty.
			debugSettings["showErrorDetail"] = debugShowErrorDetail.Text;
		}

		/// <summary>
		/// Saves the currently selected client.
		/// </summary>
		private void SaveConfigurationsCurrentClient()
		{
			bool clientExists = false;

			Settings clients = settingsManager.GetSettings("//system", null, "clients");
			foreach (Settings client in clients.ChildList)
			{
				string name = client["name"].ToLower();
				// Matches on the name as loaded, so a renamed client still finds its entry.
				if (name == currentClientName.ToLower())
				{
					// After a rename, the list entry and currentClientName take the new name as well.
					if (currentClientName != this.clientName.Text)
					{
						for (int i = 0; i < currentClient.Items.Count; i++)
						{
							if ((string)currentClient.Items[i] == currentClientName)
							{
								currentClient.Items[i] = this.clientName.Text;
								break;
							}
						}
						currentClientName = this.clientName.Text;
					}

					SaveConfigurationsCurrentClientInfo(client);
					clientExists = true;
					break;
				}
			}

			if (!clientExists)
			{
				// A client added through AddClient has no entry yet, so one is created from its
				// name and a description and attached under clients.
				Settings newClientSettings = new Settings(this.clientName.Text, this.clientName.Text + " Specific Settings");
				settingsManager.AttachSettings(newClientSettings, clients.ChildList);
				SaveConfigurationsCurrentClientInfo(newClientSettings);
			}
		}

		/// <summary>
		/// Saves the folder browser handler information for the currently selected client.
		/// </summary>
		/// <param name="handler">The Settings object that holds the client specific information being updated.</param>
		private void SaveConfigurationsCurrentClientHandlerFolderBrowser(Settings handler)
		{
			// The root is saved in its backslash-terminated form, but only when the control is
			// black and non-empty.
			SetSettingValue(clientTemplateRoot, handler, "templateRoot", CorrectPath(clientTemplateRoot.Text, true));
			SetSettingValue(clientSelectedTemplate, handler, "selectedTemplate");
			SetSettingValue(clientDirectoryMaxPerPage, handler, "directoryMaxPerPage");
			SetSettingValue(clientFileMaxPerPage, handler, "fileMaxPerPage");
			SetSettingValue(clientFBAudioImageTypes, handler, "audioImageTypes");
			SetSettingValue(clientEnableFolderCounts, handler, "enableFolderCounts");
		}

		/// <summary>
		/// Saves the handler information for the currently selected client.
		/// </summary>
		/// <param name="clientChildList">The settings collection that holds the handler details.</param>
		private void SaveConfigurationsCurrentClientHandlers(SettingsList clientChildList)
		{
			bool folderBrowserExists = false;
			bool rssBuilderExists = false;
			Settings customHandlers = null;

			// Updates the handlers already present in the first customHandlers section, matching
			// their names case-insensitively.
			foreach (Settings section in clientChildList)
			{
				if (section.Name == "customHandlers")
				{
					customHandlers = section;

					foreach (Settings handler in section.ChildList)
					{
						if (handler["name"].ToLower() == "folderbrowser")
						{
							folderBrowserExists = true;
							SaveConfigurationsCurrentClientHandlerFolderBrowser(handler);
						}
						else if (handler["name"].ToLower() == "rssbuilder")
						{
							rssBuilderExists = true;
							SaveConfigurationsCurrentClientHandlerRSSBuilder(handler);
						}
					}

					break;
				}
			}

			// Whether the client has any own (black) value for a handler decides whether a missing
			// section or handler is created.
			bool hasFolderBrowserValue = ControlHasValue(clientTemplateRoot) || ControlHasValue(clientSelectedTemplate) || ControlHasValue(clientDirectoryMaxPerPage) || ControlHasValue(clientFileMaxPerPage) || ControlHasValue(clientFBAudioImageTypes) || ControlHasValue(clientEnableFolderCounts);
			bool hasRssBuilderValue = ControlHasValue(clientPhotoFileTypes) || ControlHasValue(clientAudioFileTypes) || ControlHasValue(clientVideoFileTypes) || ControlHasValue(clientPhotoImageTypes) || ControlHasValue(clientAudioImageTypes) || ControlHasValue(clientVideoImageTypes);

			if (customHandlers == null)
			{
				if (hasFolderBrowserValue || hasRssBuilderValue)
				{
					// A customHandlers section is created only when some own handler value exists.
					customHandlers = new Settings("customHandlers", "Special client specific stuff for the custom handlers.");
					settingsManager.AttachSettings(customHandlers, clientChildList);
				}
			}

			if (!folderBrowserExists && hasFolderBrowserValue)
			{
				// A missing handler is attached and named, then filled in the same way as an
				// existing one.
				Settings newHandler = new Settings("customHandler");
				settingsManager.AttachSettings(newHandler, customHandlers.ChildList);
				newHandler["name"] = "folderBrowser";
				SaveConfigurationsCurrentClientHandlerFolderBrowser(newHandler);
			}

			if (!rssBuilderExists && hasRssBuilderValue)
			{
				Settings newHandler = new Settings("customHandler");
				settingsManager.AttachSettings(newHandler, customHandlers.ChildList);
				newHandler["name"] = "RssBuilder";
				SaveConfigurationsCurrentClientHandlerRSSBuilder(newHandler);
			}
		}

		/// <summary>
		/// Saves the rss builder handler information for the currently selected client.
		/// </summary>
		/// <param name="handler">The Settings object that holds the client specific information being updated.</param>
		private void SaveConfigurationsCurrentClientHandlerRSSBuilder(Settings handler)
		{
			SetSettingValue(clientPhotoFileTypes, handler, "photoFileTypes");
			SetSettingValue(clientAudioFileTypes, handler, "audioFileTypes");
			SetSettingValue(clientVideoFileTypes, handler, "videoFileTypes");
			SetSettingValue(clientPhotoImageTypes, handler, "photoImageTypes");
			SetSettingValue(clientAudioImageTypes, handler, "audioImageTypes");
			SetSettingValue(clientVideoImageTypes, handler, "videoImageTypes");
		}

		/// <summary>
		/// Saves the submitted client information for the currently selected client.
		/// </summary>
		/// <param name="clientSettings">The Settings object that holds the client specific information being updated.</param>
		private void SaveConfigurationsCurrentClientInfo(Settings clientSettings)
		{
			// Each field is stored only as the client's own (black) value; inherited values are
			// removed from this entry.
			SetSettingValue(clientName, clientSettings, "name");
			SetSettingValue(clientUserAgentKeyword, clientSettings, "userAgentKeyword");
			SetSettingValue(clientWidth, clientSettings, "width");
			SetSettingValue(clientHeight, clientSettings, "height");
			SetSettingValue(clientActiveTheme, clientSettings, "defaultTheme");

			SaveConfigurationsCurrentClientHandlers(clientSettings.ChildList);
		}

		#endregion

		#endregion
		
		// Private Variables
		#region Private Variables

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// The error messages that have occurred.
		/// </summary>
		Queue errorMessages = null;

		/// <summary>
		/// The media server executable that contains the configuration settings.
		/// </summary>
		private string assemblyFile = null;

		/// <summary>
		/// The currently selected client name.
		/// </summary>
		private string currentClientName = null;

		/// <summary>
		/// The Settings Manager that manages all settings.
		/// </summary>
		SettingsManager settingsManager;

		/// <summary>
		/// Whether or not the client fields are being populated.
		/// </summary>
		private bool populatingClients = false;

		/// <summary>
		/// The Settings Parser busy managing all settings.
		/// </summary>
		ISettingsParser parser;

		/// <summary>
		/// The ToolTip Manager that manages all tool tips.
		/// </summary>
		private ToolTip toolTipManager = null;

		/// <summary>
		/// Designer-created controls; their layout and event wiring are set in InitializeComponent.
		/// </summary>
		private System.Windows.Forms.TabControl tabSections;
		private System.Windows.Forms.Button ok;
		private System.Windows.Forms.Button cancel;
		private System.Windows.Forms.Button apply;
		private System.Windows.Forms.TabPage tabAuthorization;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox webPort;
		private System.Windows.Forms.TextBox responseChunkSize;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.TextBox licenseKey1;
		private System.Windows.Forms.TextBox licenseKey3;
		private System.Windows.Forms.TextBox licenseKey4;
		private System.Windows.Forms.TextBox licenseKey2;
		private System.Windows.Forms.TabPage tabGeneral;
		private System.Windows.Forms.GroupBox groupBox3;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.GroupBox groupBox4;
		private System.Windows.Forms.LinkLabel url;
		private System.Windows.Forms.TabPage tabClients;
		private System.Windows.Forms.Label label14;
		private System.Windows.Forms.Label label13;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.ComboBox currentClient;
		private System.Windows.Forms.Button clientAdd;
		private System.Windows.Forms.Button clientRemove;
		private System.Windows.Forms.TabControl clientThemes;
		private System.Windows.Forms.TabPage tabClientsThemes;
		private System.Windows.Forms.TabPage tabClientsGeneral;
		private System.Windows.Forms.TabPage tabClientsHandlers;
		private System.Windows.Forms.Label label9;
		private System.Windows.Forms.TextBox clientName;
		private System.Windows.Forms.GroupBox groupBox5;
		private System.Windows.Forms.Label Label10;
		private System.Windows.Forms.TextBox clientUserAgentKeyword;
		private System.Windows.Forms.GroupBox groupBox6;
		private System.Windows.Forms.Label label11;
		private System.Windows.Forms.TextBox clientWidth;
		private System.Windows.Forms.Label label12;
		private System.Windows.Forms.TextBox clientHeight;
		private System.Windows.Forms.ListBox clientAvailableThemes;
		private System.Windows.Forms.PictureBox clientThemePreview;
		private System.Windows.Forms.ComboBox clientActiveTheme;
		private System.Windows.Forms.TextBox licenseVmaid;
		private System.Windows.Forms.GroupBox groupBox9;
		private System.Windows.Forms.Label label20;
		private System.Windows.Forms.TextBox debugLogFile;
		private System.Windows.Forms.CheckBox debugLogConnections;
		private System.Windows.Forms.Label label21;
		private System.Windows.Forms.ComboBox debugShowErrorDetail;
		private System.Windows.Forms.Button debugLogFileBrowse;
		private System.Windows.Forms.GroupBox groupBox10;
		private System.Windows.Forms.ListBox vmaidFileTypes;
		private System.Windows.Forms.Label label22;
		private System.Windows.Forms.TabPage tabDirectories;
		private System.Windows.Forms.GroupBox groupBox11;
		private System.Windows.Forms.GroupBox groupBox12;
		private System.Windows.Forms.Label label23;
		private System.Windows.Forms.TextBox standardDirsWwwRoot;
		private System.Windows.Forms.Label label24;
		private System.Windows.Forms.TextBox standardDirsErrorDir;
		private System.Windows.Forms.Button standardDirsWwwRootBrowse;
		private System.Windows.Forms.Button standardDirsErrorDirBrowse;
		private System.Windows.Forms.ListView virtualDirs;
		private System.Windows.Forms.Button virtualDirsAdd;
		private System.Windows.Forms.Button virtualDirsEdit;
		private System.Windows.Forms.Button virtualDirsRemove;
		private System.Windows.Forms.ColumnHeader colDirectoryName;
		private System.Windows.Forms.ColumnHeader colPath;
		private System.Windows.Forms.TextBox defaultContentType;
		private System.Windows.Forms.FolderBrowserDialog folderBrowser;
		private System.Windows.Forms.OpenFileDialog fileBrowser;
		private System.Windows.Forms.Button vmaidFileTypesRemove;
		private System.Windows.Forms.Button vmaidFileTypesAdd;
		private System.Windows.Forms.TextBox vmaidFileTypesAddNew;
		private System.Windows.Forms.LinkLabel authorizationPurchase;
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.Button restoreOriginal;
		private System.Windows.Forms.TabControl clientHandlers;
		private System.Windows.Forms.TabPage clientHandlerFolderBrowser;
		private System.Windows.Forms.TabPage clientHandlerRSSBuilder;
		private System.Windows.Forms.TextBox clientDirectoryMaxPerPage;
		private System.Windows.Forms.ComboBox clientSelectedTemplate;
		private System.Windows.Forms.Label label15;
		private System.Windows.Forms.Label label16;
		private System.Windows.Forms.TextBox clientTemplateRoot;
		private System.Windows.Forms.Label label19;
		private System.Windows.Forms.Label label18;
		private System.Windows.Forms.TextBox clientFileMaxPerPage;
		private System.Windows.Forms.GroupBox groupBox7;
		private System.Windows.Forms.TextBox clientAudioFileTypes;
		private System.Windows.Forms.Label label17;
		private System.Windows.Forms.GroupBox groupBox8;
		private System.Windows.Forms.Label label25;
		private System.Windows.Forms.TextBox clientPhotoFileTypes;
		private System.Windows.Forms.TextBox clientVideoFileTypes;
		private System.Windows.Forms.Label label26;
		private System.Windows.Forms.TextBox clientVideoImageTypes;
		private System.Windows.Forms.Label label27;
		private System.Windows.Forms.TextBox clientPhotoImageTypes;
		private System.Windows.Forms.Label label28;
		private System.Windows.Forms.TextBox clientAudioImageTypes;
		private System.Windows.Forms.Label label29;
		private System.Windows.Forms.TextBox clientFBAudioImageTypes;
		private System.Windows.Forms.Label label30;
		private System.Windows.Forms.CheckBox clientEnableFolderCounts;

		#endregion
	}
}
