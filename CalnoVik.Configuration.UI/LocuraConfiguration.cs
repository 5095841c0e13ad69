/*
 * Edits the media service's settings file through four tabs: server and logging, web and virtual
 * folders, license and VMAID, and per-browser client profiles. ReadConfigurationData builds a
 * SettingsManager over the .VMConfig file beside the service executable. The Load* methods copy
 * its values into controls, the IsValid* methods queue error messages, and the Save* methods write
 * the values back before the file is reread and a restart is offered. Client controls show
 * inherited Default values in blue and the client's own values in black, and only black values are
 * saved. The populatingClients flag marks code-driven changes so handlers neither prompt nor save.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using CalnoVik.Configuration;
using System.Diagnostics;
using System.ServiceProcess;
using System.Text;

using CalnoVik.Licensing;

namespace CalnoVik.Configuration.UI
{
	/// <summary>
	/// The form is its own entry point, run by Main, and it owns all loading, validation and
	/// saving; nothing is read from disk until the Load event fires.
	/// </summary>
	public class LocuraConfiguration : System.Windows.Forms.Form
	{
		#region [ Constants ]

		/// <summary>
		/// ServiceController in RestartService looks the service up by this exact name, so it must
		/// match the installed service's name or the restart fails.
		/// </summary>
		private const string ServiceName = "Locura Personal Media Server";
		/// <summary>
		/// The four tooltip prefixes are passed to SetToolTipsPath, which appends the path's
		/// current translated value after a blank line.
		/// </summary>
		private const string ToolTipStandardWwwRoot = "The root path at which the web site is located.";
		private const string ToolTipStandardErrorDir = "The path at which the error documents are located.";
		private const string ToolTipDebugLogFile = "The file name used for logging.";
		private const string ToolTipClientTemplateRoot = "The root path at which the folder browser templates are located.";
		/// <summary>
		/// The semicolon-separated list is split by virtualDirsRemove_Click and, lowercased, by
		/// UpdateVirtualDirsList. IsNameMatch compares names ignoring case, so "Audio" counts as
		/// required too.
		/// </summary>
		private const string RequiredVirtualDirs = "audio;photo;video";		// audio, photo and video
		private const string OptionalVirtualDirs = "file";
		/// <summary>
		/// These three addresses become the LinkData of the support links in
		/// SetFloatingSupportPanel, and VisitLink hands them to Process.Start, which opens each
		/// with the shell's handler for its scheme.
		/// </summary>
		private const string SupportSiteAddress = "http://support.mediaserver.example/";
		private const string InternetAccessSupportArticleAddress = "http://support.mediaserver.example/products/Article.aspx?id=858033";
		private const string ContactSupportAddress = "mailto://support@mediaserver.example?subject=Locura Media Server Support";

		#endregion

		#region [ Controls ]

		private System.Windows.Forms.TabControl tabSections;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Button ok;
		private System.Windows.Forms.Button cancel;
		private System.Windows.Forms.Button apply;
		private System.Windows.Forms.TabPage tabAuthorization;
		private System.Windows.Forms.Label label1;
		/// <summary>
		/// MaxLength 5 lets every port up to 65535 be typed; IsValidGeneral enforces the 1 to 65535
		/// range.
		/// </summary>
		private System.Windows.Forms.TextBox webPort;
		private System.Windows.Forms.TextBox responseChunkSize;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.Label label5;
		/// <summary>
		/// The four license boxes hold hyphen-separated segments of one key, with MaxLengths 4, 8,
		/// 5 and 3; MoveNext uses those lengths to advance focus.
		/// </summary>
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
		/// <summary>
		/// Only a preview picker: choosing here changes clientThemePreview but never the saved
		/// defaultTheme, which comes from clientActiveTheme.
		/// </summary>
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
		/// <summary>
		/// Each entry becomes a requiredType node under //system/server/vmaId when saved.
		/// </summary>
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
		/// <summary>
		/// Designed inside tabGeneral but reparented to the form by SetFloatingSupportPanel.
		/// </summary>
		private System.Windows.Forms.Panel supportPanel;
		private System.Windows.Forms.TextBox textBox3;
		private System.Windows.Forms.TextBox textBox2;
		private System.Windows.Forms.TextBox textBox1;
		private System.Windows.Forms.LinkLabel contactSupportLink;
		private System.Windows.Forms.LinkLabel internetAccessSupportArticleLink;
		private System.Windows.Forms.LinkLabel supportSiteLink;
		private System.Windows.Forms.Label label25;
		private System.Windows.Forms.PictureBox pictureBox1;

		#endregion

		#region [ Fields ]

		private System.ComponentModel.IContainer components;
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
		private System.Windows.Forms.CheckBox clientEnableFolderCounts;
		private System.Windows.Forms.TabControl clientSettingsTabs;
		private System.Windows.Forms.TextBox clientFriendlyName;
		private System.Windows.Forms.Label label31;
		private System.Windows.Forms.TabPage tabClientFileTypes;
		/// <summary>
		/// Rows hold name, file patterns and thumbnail patterns; ForeColor Blue marks rows
		/// inherited from Default, Black marks rows the current client defines.
		/// </summary>
		private System.Windows.Forms.ListView clientFileTypes;
		private System.Windows.Forms.Button clientFileTypesRemove;
		private System.Windows.Forms.Button clientFileTypesEdit;
		private System.Windows.Forms.Button clientFileTypesAdd;
		private System.Windows.Forms.ColumnHeader colName;
		private System.Windows.Forms.ColumnHeader colFilePatterns;
		private System.Windows.Forms.ColumnHeader colThumbnailPatterns;
		/// <summary>
		/// Replaced by ReadConfigurationData after every write, so Settings objects fetched from an
		/// earlier manager are not used after a reread.
		/// </summary>
		private SettingsManager settingsManager;
		
		/// <summary>
		/// Stays null until SetToolTips runs at the end of PopulateForm; the path TextChanged
		/// handlers check for null because loading sets those text boxes first.
		/// </summary>
		private ToolTip toolTipManager;
		/// <summary>
		/// Name of the client whose settings are loaded into the client tab; saving and removal
		/// find its Settings node by this name, so it can differ from clientName.Text while the
		/// user is renaming.
		/// </summary>
		private string currentClientName;
		/// <summary>
		/// True while code fills client controls. CanEdit then returns false, override prompts are
		/// skipped, and currentClient_SelectedIndexChanged does not save the previous client.
		/// </summary>
		private bool populatingClients;
		/// <summary>
		/// Bound to the .VMConfig path; the same parser is passed to ReadSettings and
		/// WriteSettings.
		/// </summary>
		private ISettingsParser parser;
		/// <summary>
		/// Filled by ValidateValue, ValidateFSOValue and IsValidAuthorization, and drained by
		/// IsValid into a single message box.
		/// </summary>
		private Queue errorMessages;
		private System.Windows.Forms.Label label17;
		private System.Windows.Forms.TextBox clientRandomizeMax;
		private System.Windows.Forms.Button clientTemplateRootBrowse;
		private System.Windows.Forms.ImageList icons;
		/// <summary>
		/// Path of the service executable in the folder that holds this tool; the settings file and
		/// its initial copy use this path plus ".VMConfig" and ".VMConfig.initial".
		/// </summary>
		private string assemblyFile;

		#endregion

		#region [ Constructor ]

		/// <summary>
		/// Builds the controls only; settings are loaded in LocuraConfiguration_Load once the
		/// form's handle and controls exist.
		/// </summary>
		public LocuraConfiguration()
		{
			this.InitializeComponent();
		}

		/// <summary>
		/// The components container holds the icons ImageList, so disposing it releases the tab
		/// images.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) components.Dispose();
			}
			base.Dispose( disposing );
		}

		#endregion

		#region Windows Form Designer generated code
		/// <summary>
		/// Builds the control tree and wires events. The three tab controls use OwnerDrawFixed, so
		/// their tabs are painted only by the DrawItem handlers. MaxLength values here match the
		/// validation limits, for example 10 characters for the VMAID and 6 digits for the chunk
		/// size. Controls created here start with their default colors; client fields get their
		/// blue or black state only from SetControlValue.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LocuraConfiguration));
			this.tabSections = new System.Windows.Forms.TabControl();
			this.tabGeneral = new System.Windows.Forms.TabPage();
			this.supportPanel = new System.Windows.Forms.Panel();
			this.textBox3 = new System.Windows.Forms.TextBox();
			this.textBox2 = new System.Windows.Forms.TextBox();
			this.textBox1 = new System.Windows.Forms.TextBox();
			this.contactSupportLink = new System.Windows.Forms.LinkLabel();
			this.internetAccessSupportArticleLink = new System.Windows.Forms.LinkLabel();
			this.supportSiteLink = new System.Windows.Forms.LinkLabel();
			this.label25 = new System.Windows.Forms.Label();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.groupBox9 = new System.Windows.Forms.GroupBox();
			this.debugLogFileBrowse = new System.Windows.Forms.Button();
			this.debugShowErrorDetail = new System.Windows.Forms.ComboBox();
			this.label21 = new System.Windows.Forms.Label();
			this.debugLogConnections = new System.Windows.Forms.CheckBox();
			this.debugLogFile = new System.Windows.Forms.TextBox();
			this.label20 = new System.Windows.Forms.Label();
			this.groupBox4 = new System.Windows.Forms.GroupBox();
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
			this.vmaidFileTypesRemove = new System.Windows.Forms.Button();
			this.label22 = new System.Windows.Forms.Label();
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
			this.clientSettingsTabs = new System.Windows.Forms.TabControl();
			this.tabClientsGeneral = new System.Windows.Forms.TabPage();
			this.groupBox6 = new System.Windows.Forms.GroupBox();
			this.clientHeight = new System.Windows.Forms.TextBox();
			this.label12 = new System.Windows.Forms.Label();
			this.clientWidth = new System.Windows.Forms.TextBox();
			this.label11 = new System.Windows.Forms.Label();
			this.groupBox5 = new System.Windows.Forms.GroupBox();
			this.clientFriendlyName = new System.Windows.Forms.TextBox();
			this.label31 = new System.Windows.Forms.Label();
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
			this.tabClientFileTypes = new System.Windows.Forms.TabPage();
			this.clientFileTypesRemove = new System.Windows.Forms.Button();
			this.clientFileTypesEdit = new System.Windows.Forms.Button();
			this.clientFileTypesAdd = new System.Windows.Forms.Button();
			this.clientFileTypes = new System.Windows.Forms.ListView();
			this.colName = new System.Windows.Forms.ColumnHeader();
			this.colFilePatterns = new System.Windows.Forms.ColumnHeader();
			this.colThumbnailPatterns = new System.Windows.Forms.ColumnHeader();
			this.tabClientsHandlers = new System.Windows.Forms.TabPage();
			this.clientHandlers = new System.Windows.Forms.TabControl();
			this.clientHandlerFolderBrowser = new System.Windows.Forms.TabPage();
			this.clientTemplateRootBrowse = new System.Windows.Forms.Button();
			this.clientEnableFolderCounts = new System.Windows.Forms.CheckBox();
			this.clientDirectoryMaxPerPage = new System.Windows.Forms.TextBox();
			this.clientSelectedTemplate = new System.Windows.Forms.ComboBox();
			this.label15 = new System.Windows.Forms.Label();
			this.label16 = new System.Windows.Forms.Label();
			this.clientTemplateRoot = new System.Windows.Forms.TextBox();
			this.label19 = new System.Windows.Forms.Label();
			this.label18 = new System.Windows.Forms.Label();
			this.clientFileMaxPerPage = new System.Windows.Forms.TextBox();
			this.clientHandlerRSSBuilder = new System.Windows.Forms.TabPage();
			this.label17 = new System.Windows.Forms.Label();
			this.clientRandomizeMax = new System.Windows.Forms.TextBox();
			this.clientRemove = new System.Windows.Forms.Button();
			this.clientAdd = new System.Windows.Forms.Button();
			this.currentClient = new System.Windows.Forms.ComboBox();
			this.label8 = new System.Windows.Forms.Label();
			this.icons = new System.Windows.Forms.ImageList(this.components);
			this.ok = new System.Windows.Forms.Button();
			this.cancel = new System.Windows.Forms.Button();
			this.apply = new System.Windows.Forms.Button();
			this.folderBrowser = new System.Windows.Forms.FolderBrowserDialog();
			this.fileBrowser = new System.Windows.Forms.OpenFileDialog();
			this.restoreOriginal = new System.Windows.Forms.Button();
			this.tabSections.SuspendLayout();
			this.tabGeneral.SuspendLayout();
			this.supportPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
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
			this.clientSettingsTabs.SuspendLayout();
			this.tabClientsGeneral.SuspendLayout();
			this.groupBox6.SuspendLayout();
			this.groupBox5.SuspendLayout();
			this.tabClientsThemes.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.clientThemePreview)).BeginInit();
			this.tabClientFileTypes.SuspendLayout();
			this.tabClientsHandlers.SuspendLayout();
			this.clientHandlers.SuspendLayout();
			this.clientHandlerFolderBrowser.SuspendLayout();
			this.clientHandlerRSSBuilder.SuspendLayout();
			this.SuspendLayout();
			// 
			// tabSections
			// 
			this.tabSections.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.tabSections.Controls.Add(this.tabGeneral);
			this.tabSections.Controls.Add(this.tabDirectories);
			this.tabSections.Controls.Add(this.tabAuthorization);
			this.tabSections.Controls.Add(this.tabClients);
			this.tabSections.DrawMode = System.Windows.Forms.TabDrawMode.OwnerDrawFixed;
			this.tabSections.ImageList = this.icons;
			this.tabSections.Location = new System.Drawing.Point(31, 162);
			this.tabSections.Name = "tabSections";
			this.tabSections.SelectedIndex = 0;
			this.tabSections.Size = new System.Drawing.Size(732, 355);
			this.tabSections.TabIndex = 41;
			this.tabSections.DrawItem += new DrawItemEventHandler(this.tabSections_DrawItem);
			// 
			// tabGeneral
			// 
			this.tabGeneral.BackColor = System.Drawing.Color.White;
			this.tabGeneral.Controls.Add(this.supportPanel);
			this.tabGeneral.Controls.Add(this.groupBox9);
			this.tabGeneral.Controls.Add(this.groupBox4);
			this.tabGeneral.Controls.Add(this.groupBox1);
			this.tabGeneral.ImageIndex = 1;
			this.tabGeneral.Location = new System.Drawing.Point(4, 23);
			this.tabGeneral.Name = "tabGeneral";
			this.tabGeneral.Size = new System.Drawing.Size(724, 328);
			this.tabGeneral.TabIndex = 0;
			this.tabGeneral.Text = "General";
			// 
			// supportPanel
			// 
			this.supportPanel.BackColor = System.Drawing.Color.Transparent;
			this.supportPanel.Controls.Add(this.textBox3);
			this.supportPanel.Controls.Add(this.textBox2);
			this.supportPanel.Controls.Add(this.textBox1);
			this.supportPanel.Controls.Add(this.contactSupportLink);
			this.supportPanel.Controls.Add(this.internetAccessSupportArticleLink);
			this.supportPanel.Controls.Add(this.supportSiteLink);
			this.supportPanel.Controls.Add(this.label25);
			this.supportPanel.Controls.Add(this.pictureBox1);
			this.supportPanel.Location = new System.Drawing.Point(385, 16);
			this.supportPanel.Name = "supportPanel";
			this.supportPanel.Size = new System.Drawing.Size(325, 303);
			this.supportPanel.TabIndex = 102;
			// 
			// textBox3
			// 
			this.textBox3.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.textBox3.Location = new System.Drawing.Point(220, 233);
			this.textBox3.Multiline = true;
			this.textBox3.Name = "textBox3";
			this.textBox3.Size = new System.Drawing.Size(97, 64);
			this.textBox3.TabIndex = 19;
			this.textBox3.Text = "Can\'t figure something out?  Contact us.  We want to help.";
			// 
			// textBox2
			// 
			this.textBox2.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.textBox2.Location = new System.Drawing.Point(220, 159);
			this.textBox2.Multiline = true;
			this.textBox2.Name = "textBox2";
			this.textBox2.Size = new System.Drawing.Size(97, 48);
			this.textBox2.TabIndex = 18;
			this.textBox2.Text = "Find out how to access your media over the Internet.";
			// 
			// textBox1
			// 
			this.textBox1.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.textBox1.Location = new System.Drawing.Point(220, 75);
			this.textBox1.Multiline = true;
			this.textBox1.Name = "textBox1";
			this.textBox1.Size = new System.Drawing.Size(97, 64);
			this.textBox1.TabIndex = 17;
			this.textBox1.Text = "Our support site has answers to common questions and problems";
			// 
			// contactSupportLink
			// 
			this.contactSupportLink.AutoSize = true;
			this.contactSupportLink.Location = new System.Drawing.Point(206, 215);
			this.contactSupportLink.Name = "contactSupportLink";
			this.contactSupportLink.Size = new System.Drawing.Size(93, 13);
			this.contactSupportLink.TabIndex = 16;
			this.contactSupportLink.TabStop = true;
			this.contactSupportLink.Text = "Contact Support >";
			this.contactSupportLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.contactSupportLink_LinkClicked);
			// 
			// internetAccessSupportArticleLink
			// 
			this.internetAccessSupportArticleLink.AutoSize = true;
			this.internetAccessSupportArticleLink.Location = new System.Drawing.Point(206, 142);
			this.internetAccessSupportArticleLink.Name = "internetAccessSupportArticleLink";
			this.internetAccessSupportArticleLink.Size = new System.Drawing.Size(90, 13);
			this.internetAccessSupportArticleLink.TabIndex = 15;
			this.internetAccessSupportArticleLink.TabStop = true;
			this.internetAccessSupportArticleLink.Text = "Internet Access >";
			this.internetAccessSupportArticleLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.internetAccessSupportArticleLink_LinkClicked);
			// 
			// supportSiteLink
			// 
			this.supportSiteLink.AutoSize = true;
			this.supportSiteLink.Location = new System.Drawing.Point(206, 58);
			this.supportSiteLink.Name = "supportSiteLink";
			this.supportSiteLink.Size = new System.Drawing.Size(74, 13);
			this.supportSiteLink.TabIndex = 14;
			this.supportSiteLink.TabStop = true;
			this.supportSiteLink.Text = "Support Site >";
			this.supportSiteLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.supportSiteLink_LinkClicked);
			// 
			// label25
			// 
			this.label25.AutoSize = true;
			this.label25.Font = new System.Drawing.Font("Verdana", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label25.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(204)), ((System.Byte)(0)), ((System.Byte)(0)));
			this.label25.Location = new System.Drawing.Point(187, 13);
			this.label25.Name = "label25";
			this.label25.Size = new System.Drawing.Size(133, 25);
			this.label25.TabIndex = 13;
			this.label25.Text = "Need Help?";
			// 
			// pictureBox1
			// 
			this.pictureBox1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
			this.pictureBox1.Image = CalnoVik.Configuration.UI.Properties.Resources.CalnoVikMascot;
			this.pictureBox1.Location = new System.Drawing.Point(5, 3);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(186, 280);
			this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.pictureBox1.TabIndex = 12;
			this.pictureBox1.TabStop = false;
			// 
			// groupBox9
			// 
			this.groupBox9.Controls.Add(this.debugLogFileBrowse);
			this.groupBox9.Controls.Add(this.debugShowErrorDetail);
			this.groupBox9.Controls.Add(this.label21);
			this.groupBox9.Controls.Add(this.debugLogConnections);
			this.groupBox9.Controls.Add(this.debugLogFile);
			this.groupBox9.Controls.Add(this.label20);
			this.groupBox9.Location = new System.Drawing.Point(16, 96);
			this.groupBox9.Name = "groupBox9";
			this.groupBox9.Size = new System.Drawing.Size(352, 120);
			this.groupBox9.TabIndex = 2;
			this.groupBox9.TabStop = false;
			this.groupBox9.Text = "Logging";
			// 
			// debugLogFileBrowse
			// 
			this.debugLogFileBrowse.Location = new System.Drawing.Point(320, 40);
			this.debugLogFileBrowse.Name = "debugLogFileBrowse";
			this.debugLogFileBrowse.Size = new System.Drawing.Size(24, 24);
			this.debugLogFileBrowse.TabIndex = 4;
			this.debugLogFileBrowse.Text = "...";
			this.debugLogFileBrowse.Click += new System.EventHandler(this.debugLogFileBrowse_Click);
			// 
			// debugShowErrorDetail
			// 
			this.debugShowErrorDetail.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.debugShowErrorDetail.Location = new System.Drawing.Point(8, 88);
			this.debugShowErrorDetail.Name = "debugShowErrorDetail";
			this.debugShowErrorDetail.Size = new System.Drawing.Size(174, 21);
			this.debugShowErrorDetail.TabIndex = 5;
			// 
			// label21
			// 
			this.label21.Location = new System.Drawing.Point(8, 24);
			this.label21.Name = "label21";
			this.label21.Size = new System.Drawing.Size(336, 16);
			this.label21.TabIndex = 3;
			this.label21.Text = "Log File";
			// 
			// debugLogConnections
			// 
			this.debugLogConnections.Location = new System.Drawing.Point(200, 86);
			this.debugLogConnections.Name = "debugLogConnections";
			this.debugLogConnections.Size = new System.Drawing.Size(144, 24);
			this.debugLogConnections.TabIndex = 6;
			this.debugLogConnections.Text = "Log Connections";
			// 
			// debugLogFile
			// 
			this.debugLogFile.Location = new System.Drawing.Point(8, 40);
			this.debugLogFile.Name = "debugLogFile";
			this.debugLogFile.Size = new System.Drawing.Size(306, 20);
			this.debugLogFile.TabIndex = 3;
			this.debugLogFile.TextChanged += new System.EventHandler(this.debugLogFile_TextChanged);
			// 
			// label20
			// 
			this.label20.Location = new System.Drawing.Point(8, 72);
			this.label20.Name = "label20";
			this.label20.Size = new System.Drawing.Size(152, 16);
			this.label20.TabIndex = 0;
			this.label20.Text = "Show Detail";
			// 
			// groupBox4
			// 
			this.groupBox4.Controls.Add(this.url);
			this.groupBox4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.groupBox4.Location = new System.Drawing.Point(16, 222);
			this.groupBox4.Name = "groupBox4";
			this.groupBox4.Size = new System.Drawing.Size(352, 86);
			this.groupBox4.TabIndex = 1;
			this.groupBox4.TabStop = false;
			this.groupBox4.Text = "To access the media server, use this address";
			// 
			// url
			// 
			this.url.Location = new System.Drawing.Point(11, 40);
			this.url.Name = "url";
			this.url.Size = new System.Drawing.Size(333, 16);
			this.url.TabIndex = 0;
			this.url.TabStop = true;
			this.url.Text = "url";
			this.url.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.url_LinkClicked);
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.defaultContentType);
			this.groupBox1.Controls.Add(this.label3);
			this.groupBox1.Controls.Add(this.responseChunkSize);
			this.groupBox1.Controls.Add(this.label2);
			this.groupBox1.Controls.Add(this.webPort);
			this.groupBox1.Controls.Add(this.label1);
			this.groupBox1.Location = new System.Drawing.Point(16, 16);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(352, 72);
			this.groupBox1.TabIndex = 0;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Server";
			// 
			// defaultContentType
			// 
			this.defaultContentType.Location = new System.Drawing.Point(80, 40);
			this.defaultContentType.MaxLength = 100;
			this.defaultContentType.Name = "defaultContentType";
			this.defaultContentType.Size = new System.Drawing.Size(168, 20);
			this.defaultContentType.TabIndex = 1;
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(80, 24);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(168, 16);
			this.label3.TabIndex = 4;
			this.label3.Text = "Default Content Type";
			// 
			// responseChunkSize
			// 
			this.responseChunkSize.Location = new System.Drawing.Point(256, 40);
			this.responseChunkSize.MaxLength = 6;
			this.responseChunkSize.Name = "responseChunkSize";
			this.responseChunkSize.Size = new System.Drawing.Size(88, 20);
			this.responseChunkSize.TabIndex = 2;
			this.responseChunkSize.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(256, 24);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(88, 16);
			this.label2.TabIndex = 2;
			this.label2.Text = "Chunk Size";
			// 
			// webPort
			// 
			this.webPort.Location = new System.Drawing.Point(8, 40);
			this.webPort.MaxLength = 5;
			this.webPort.Name = "webPort";
			this.webPort.Size = new System.Drawing.Size(68, 20);
			this.webPort.TabIndex = 0;
			this.webPort.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.webPort.TextChanged += new System.EventHandler(this.webPort_TextChanged);
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 24);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(80, 16);
			this.label1.TabIndex = 0;
			this.label1.Text = "Port";
			// 
			// tabDirectories
			// 
			this.tabDirectories.BackColor = System.Drawing.Color.White;
			this.tabDirectories.Controls.Add(this.groupBox12);
			this.tabDirectories.Controls.Add(this.groupBox11);
			this.tabDirectories.ImageIndex = 0;
			this.tabDirectories.Location = new System.Drawing.Point(4, 23);
			this.tabDirectories.Name = "tabDirectories";
			this.tabDirectories.Size = new System.Drawing.Size(724, 328);
			this.tabDirectories.TabIndex = 3;
			this.tabDirectories.Text = "Directories";
			// 
			// groupBox12
			// 
			this.groupBox12.Controls.Add(this.virtualDirsRemove);
			this.groupBox12.Controls.Add(this.virtualDirsEdit);
			this.groupBox12.Controls.Add(this.virtualDirsAdd);
			this.groupBox12.Controls.Add(this.virtualDirs);
			this.groupBox12.Location = new System.Drawing.Point(16, 144);
			this.groupBox12.Name = "groupBox12";
			this.groupBox12.Size = new System.Drawing.Size(368, 165);
			this.groupBox12.TabIndex = 1;
			this.groupBox12.TabStop = false;
			this.groupBox12.Text = "Virtual Directories";
			// 
			// virtualDirsRemove
			// 
			this.virtualDirsRemove.Location = new System.Drawing.Point(279, 135);
			this.virtualDirsRemove.Name = "virtualDirsRemove";
			this.virtualDirsRemove.Size = new System.Drawing.Size(80, 24);
			this.virtualDirsRemove.TabIndex = 14;
			this.virtualDirsRemove.Text = "Remove";
			this.virtualDirsRemove.Click += new System.EventHandler(this.virtualDirsRemove_Click);
			// 
			// virtualDirsEdit
			// 
			this.virtualDirsEdit.Location = new System.Drawing.Point(191, 135);
			this.virtualDirsEdit.Name = "virtualDirsEdit";
			this.virtualDirsEdit.Size = new System.Drawing.Size(80, 24);
			this.virtualDirsEdit.TabIndex = 13;
			this.virtualDirsEdit.Text = "Edit";
			this.virtualDirsEdit.Click += new System.EventHandler(this.virtualDirsEdit_Click);
			// 
			// virtualDirsAdd
			// 
			this.virtualDirsAdd.Location = new System.Drawing.Point(103, 135);
			this.virtualDirsAdd.Name = "virtualDirsAdd";
			this.virtualDirsAdd.Size = new System.Drawing.Size(80, 24);
			this.virtualDirsAdd.TabIndex = 12;
			this.virtualDirsAdd.Text = "Add";
			this.virtualDirsAdd.Click += new System.EventHandler(this.virtualDirsAdd_Click);
			// 
			// virtualDirs
			// 
			this.virtualDirs.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																						   this.colDirectoryName,
																						   this.colPath});
			this.virtualDirs.FullRowSelect = true;
			this.virtualDirs.Location = new System.Drawing.Point(8, 16);
			this.virtualDirs.MultiSelect = false;
			this.virtualDirs.Name = "virtualDirs";
			this.virtualDirs.Size = new System.Drawing.Size(352, 113);
			this.virtualDirs.TabIndex = 11;
			this.virtualDirs.UseCompatibleStateImageBehavior = false;
			this.virtualDirs.View = System.Windows.Forms.View.Details;
			this.virtualDirs.SelectedIndexChanged += new System.EventHandler(this.virtualDirs_SelectedIndexChanged);
			this.virtualDirs.DoubleClick += new System.EventHandler(this.virtualDirs_DoubleClick);
			// 
			// colDirectoryName
			// 
			this.colDirectoryName.Text = "Name";
			this.colDirectoryName.Width = 91;
			// 
			// colPath
			// 
			this.colPath.Text = "Path";
			this.colPath.Width = 257;
			// 
			// groupBox11
			// 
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
			// 
			// standardDirsErrorDirBrowse
			// 
			this.standardDirsErrorDirBrowse.Location = new System.Drawing.Point(336, 88);
			this.standardDirsErrorDirBrowse.Name = "standardDirsErrorDirBrowse";
			this.standardDirsErrorDirBrowse.Size = new System.Drawing.Size(24, 24);
			this.standardDirsErrorDirBrowse.TabIndex = 10;
			this.standardDirsErrorDirBrowse.Text = "...";
			this.standardDirsErrorDirBrowse.Click += new System.EventHandler(this.standardDirsErrorDirBrowse_Click);
			// 
			// standardDirsWwwRootBrowse
			// 
			this.standardDirsWwwRootBrowse.Location = new System.Drawing.Point(336, 40);
			this.standardDirsWwwRootBrowse.Name = "standardDirsWwwRootBrowse";
			this.standardDirsWwwRootBrowse.Size = new System.Drawing.Size(24, 24);
			this.standardDirsWwwRootBrowse.TabIndex = 8;
			this.standardDirsWwwRootBrowse.Text = "...";
			this.standardDirsWwwRootBrowse.Click += new System.EventHandler(this.standardDirsWwwRootBrowse_Click);
			// 
			// standardDirsErrorDir
			// 
			this.standardDirsErrorDir.Location = new System.Drawing.Point(8, 88);
			this.standardDirsErrorDir.MaxLength = 255;
			this.standardDirsErrorDir.Name = "standardDirsErrorDir";
			this.standardDirsErrorDir.Size = new System.Drawing.Size(328, 20);
			this.standardDirsErrorDir.TabIndex = 9;
			this.standardDirsErrorDir.TextChanged += new System.EventHandler(this.standardDirsErrorDir_TextChanged);
			// 
			// label24
			// 
			this.label24.Location = new System.Drawing.Point(8, 72);
			this.label24.Name = "label24";
			this.label24.Size = new System.Drawing.Size(336, 16);
			this.label24.TabIndex = 2;
			this.label24.Text = "Error Directory";
			// 
			// standardDirsWwwRoot
			// 
			this.standardDirsWwwRoot.Location = new System.Drawing.Point(8, 40);
			this.standardDirsWwwRoot.MaxLength = 255;
			this.standardDirsWwwRoot.Name = "standardDirsWwwRoot";
			this.standardDirsWwwRoot.Size = new System.Drawing.Size(328, 20);
			this.standardDirsWwwRoot.TabIndex = 7;
			this.standardDirsWwwRoot.TextChanged += new System.EventHandler(this.standardDirsWwwRoot_TextChanged);
			// 
			// label23
			// 
			this.label23.Location = new System.Drawing.Point(8, 24);
			this.label23.Name = "label23";
			this.label23.Size = new System.Drawing.Size(344, 16);
			this.label23.TabIndex = 0;
			this.label23.Text = "Web Root Directory";
			// 
			// tabAuthorization
			// 
			this.tabAuthorization.BackColor = System.Drawing.Color.White;
			this.tabAuthorization.Controls.Add(this.groupBox10);
			this.tabAuthorization.Controls.Add(this.groupBox3);
			this.tabAuthorization.Controls.Add(this.groupBox2);
			this.tabAuthorization.ImageIndex = 3;
			this.tabAuthorization.Location = new System.Drawing.Point(4, 23);
			this.tabAuthorization.Name = "tabAuthorization";
			this.tabAuthorization.Size = new System.Drawing.Size(724, 328);
			this.tabAuthorization.TabIndex = 2;
			this.tabAuthorization.Text = "Authorization";
			// 
			// groupBox10
			// 
			this.groupBox10.Controls.Add(this.label22);
			this.groupBox10.Controls.Add(this.vmaidFileTypesRemove);
			this.groupBox10.Controls.Add(this.vmaidFileTypesAdd);
			this.groupBox10.Controls.Add(this.vmaidFileTypesAddNew);
			this.groupBox10.Controls.Add(this.vmaidFileTypes);
			this.groupBox10.Location = new System.Drawing.Point(16, 176);
			this.groupBox10.Name = "groupBox10";
			this.groupBox10.Size = new System.Drawing.Size(368, 131);
			this.groupBox10.TabIndex = 2;
			this.groupBox10.TabStop = false;
			this.groupBox10.Text = "Standard File Types Requiring VMAID";
			// 
			// vmaidFileTypesRemove
			// 
			this.vmaidFileTypesRemove.Location = new System.Drawing.Point(280, 72);
			this.vmaidFileTypesRemove.Name = "vmaidFileTypesRemove";
			this.vmaidFileTypesRemove.Size = new System.Drawing.Size(72, 24);
			this.vmaidFileTypesRemove.TabIndex = 23;
			this.vmaidFileTypesRemove.Text = "Remove";
			this.vmaidFileTypesRemove.Click += new System.EventHandler(this.vmaidFileTypesRemove_Click);
			// 
			// label22
			// 
			this.label22.Location = new System.Drawing.Point(200, 24);
			this.label22.Name = "label22";
			this.label22.Size = new System.Drawing.Size(152, 16);
			this.label22.TabIndex = 5;
			this.label22.Text = "Add New";
			// 
			// vmaidFileTypesAdd
			// 
			this.vmaidFileTypesAdd.Location = new System.Drawing.Point(200, 72);
			this.vmaidFileTypesAdd.Name = "vmaidFileTypesAdd";
			this.vmaidFileTypesAdd.Size = new System.Drawing.Size(72, 24);
			this.vmaidFileTypesAdd.TabIndex = 22;
			this.vmaidFileTypesAdd.Text = "Add";
			this.vmaidFileTypesAdd.Click += new System.EventHandler(this.vmaidFileTypesAdd_Click);
			// 
			// vmaidFileTypesAddNew
			// 
			this.vmaidFileTypesAddNew.Location = new System.Drawing.Point(200, 40);
			this.vmaidFileTypesAddNew.Name = "vmaidFileTypesAddNew";
			this.vmaidFileTypesAddNew.Size = new System.Drawing.Size(152, 20);
			this.vmaidFileTypesAddNew.TabIndex = 21;
			this.vmaidFileTypesAddNew.TextChanged += new System.EventHandler(this.vmaidFileTypesAddNew_TextChanged);
			// 
			// vmaidFileTypes
			// 
			this.vmaidFileTypes.Location = new System.Drawing.Point(8, 24);
			this.vmaidFileTypes.Name = "vmaidFileTypes";
			this.vmaidFileTypes.Size = new System.Drawing.Size(176, 95);
			this.vmaidFileTypes.TabIndex = 20;
			this.vmaidFileTypes.SelectedIndexChanged += new System.EventHandler(this.vmaidFileTypes_SelectedIndexChanged);
			// 
			// groupBox3
			// 
			this.groupBox3.Controls.Add(this.label7);
			this.groupBox3.Controls.Add(this.licenseVmaid);
			this.groupBox3.Controls.Add(this.label6);
			this.groupBox3.Location = new System.Drawing.Point(16, 96);
			this.groupBox3.Name = "groupBox3";
			this.groupBox3.Size = new System.Drawing.Size(368, 72);
			this.groupBox3.TabIndex = 1;
			this.groupBox3.TabStop = false;
			this.groupBox3.Text = "VMAID";
			// 
			// label7
			// 
			this.label7.Location = new System.Drawing.Point(128, 32);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(232, 32);
			this.label7.TabIndex = 4;
			this.label7.Text = "To make access to the media server not require a VMAID, leave it blank.";
			// 
			// licenseVmaid
			// 
			this.licenseVmaid.Location = new System.Drawing.Point(8, 40);
			this.licenseVmaid.MaxLength = 10;
			this.licenseVmaid.Name = "licenseVmaid";
			this.licenseVmaid.Size = new System.Drawing.Size(104, 20);
			this.licenseVmaid.TabIndex = 19;
			this.licenseVmaid.TextChanged += new System.EventHandler(this.licenseVmaid_TextChanged);
			// 
			// label6
			// 
			this.label6.Location = new System.Drawing.Point(8, 24);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(104, 16);
			this.label6.TabIndex = 2;
			this.label6.Text = "VMAID";
			// 
			// groupBox2
			// 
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
			// 
			// authorizationPurchase
			// 
			this.authorizationPurchase.Location = new System.Drawing.Point(296, 40);
			this.authorizationPurchase.Name = "authorizationPurchase";
			this.authorizationPurchase.Size = new System.Drawing.Size(64, 16);
			this.authorizationPurchase.TabIndex = 5;
			this.authorizationPurchase.TabStop = true;
			this.authorizationPurchase.Text = "Purchase";
			this.authorizationPurchase.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.authorizationPurchase_LinkClicked);
			// 
			// licenseKey4
			// 
			this.licenseKey4.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
			this.licenseKey4.Location = new System.Drawing.Point(216, 40);
			this.licenseKey4.MaxLength = 3;
			this.licenseKey4.Name = "licenseKey4";
			this.licenseKey4.Size = new System.Drawing.Size(40, 20);
			this.licenseKey4.TabIndex = 18;
			this.licenseKey4.TextChanged += new System.EventHandler(this.licenseKey4_TextChanged);
			this.licenseKey4.Enter += new System.EventHandler(this.licenseKey4_Enter);
			// 
			// licenseKey3
			// 
			this.licenseKey3.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
			this.licenseKey3.Location = new System.Drawing.Point(152, 40);
			this.licenseKey3.MaxLength = 5;
			this.licenseKey3.Name = "licenseKey3";
			this.licenseKey3.Size = new System.Drawing.Size(64, 20);
			this.licenseKey3.TabIndex = 17;
			this.licenseKey3.TextChanged += new System.EventHandler(this.licenseKey3_TextChanged);
			this.licenseKey3.Enter += new System.EventHandler(this.licenseKey3_Enter);
			// 
			// licenseKey2
			// 
			this.licenseKey2.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
			this.licenseKey2.Location = new System.Drawing.Point(56, 40);
			this.licenseKey2.MaxLength = 8;
			this.licenseKey2.Name = "licenseKey2";
			this.licenseKey2.Size = new System.Drawing.Size(96, 20);
			this.licenseKey2.TabIndex = 16;
			this.licenseKey2.TextChanged += new System.EventHandler(this.licenseKey2_TextChanged);
			this.licenseKey2.Enter += new System.EventHandler(this.licenseKey2_Enter);
			// 
			// licenseKey1
			// 
			this.licenseKey1.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
			this.licenseKey1.Location = new System.Drawing.Point(8, 40);
			this.licenseKey1.MaxLength = 4;
			this.licenseKey1.Name = "licenseKey1";
			this.licenseKey1.Size = new System.Drawing.Size(48, 20);
			this.licenseKey1.TabIndex = 15;
			this.licenseKey1.TextChanged += new System.EventHandler(this.licenseKey1_TextChanged);
			this.licenseKey1.Enter += new System.EventHandler(this.licenseKey1_Enter);
			// 
			// label5
			// 
			this.label5.Location = new System.Drawing.Point(8, 24);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(344, 16);
			this.label5.TabIndex = 0;
			this.label5.Text = "License Key";
			// 
			// tabClients
			// 
			this.tabClients.BackColor = System.Drawing.Color.White;
			this.tabClients.Controls.Add(this.clientSettingsTabs);
			this.tabClients.Controls.Add(this.clientRemove);
			this.tabClients.Controls.Add(this.clientAdd);
			this.tabClients.Controls.Add(this.currentClient);
			this.tabClients.Controls.Add(this.label8);
			this.tabClients.ImageIndex = 0;
			this.tabClients.Location = new System.Drawing.Point(4, 23);
			this.tabClients.Name = "tabClients";
			this.tabClients.Size = new System.Drawing.Size(724, 328);
			this.tabClients.TabIndex = 1;
			this.tabClients.Text = "Clients";
			// 
			// clientSettingsTabs
			// 
			this.clientSettingsTabs.Controls.Add(this.tabClientsGeneral);
			this.clientSettingsTabs.Controls.Add(this.tabClientsThemes);
			this.clientSettingsTabs.Controls.Add(this.tabClientFileTypes);
			this.clientSettingsTabs.Controls.Add(this.tabClientsHandlers);
			this.clientSettingsTabs.DrawMode = System.Windows.Forms.TabDrawMode.OwnerDrawFixed;
			this.clientSettingsTabs.Location = new System.Drawing.Point(16, 86);
			this.clientSettingsTabs.Name = "clientSettingsTabs";
			this.clientSettingsTabs.SelectedIndex = 0;
			this.clientSettingsTabs.Size = new System.Drawing.Size(368, 224);
			this.clientSettingsTabs.TabIndex = 27;
			this.clientSettingsTabs.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.clientSettingsTabs_DrawItem);
			// 
			// tabClientsGeneral
			// 
			this.tabClientsGeneral.BackColor = System.Drawing.Color.White;
			this.tabClientsGeneral.Controls.Add(this.groupBox6);
			this.tabClientsGeneral.Controls.Add(this.groupBox5);
			this.tabClientsGeneral.Location = new System.Drawing.Point(4, 22);
			this.tabClientsGeneral.Name = "tabClientsGeneral";
			this.tabClientsGeneral.Size = new System.Drawing.Size(360, 198);
			this.tabClientsGeneral.TabIndex = 1;
			this.tabClientsGeneral.Text = "General";
			// 
			// groupBox6
			// 
			this.groupBox6.Controls.Add(this.clientHeight);
			this.groupBox6.Controls.Add(this.label12);
			this.groupBox6.Controls.Add(this.clientWidth);
			this.groupBox6.Controls.Add(this.label11);
			this.groupBox6.Location = new System.Drawing.Point(264, 16);
			this.groupBox6.Name = "groupBox6";
			this.groupBox6.Size = new System.Drawing.Size(80, 160);
			this.groupBox6.TabIndex = 3;
			this.groupBox6.TabStop = false;
			this.groupBox6.Text = "Size Info";
			// 
			// clientHeight
			// 
			this.clientHeight.Location = new System.Drawing.Point(8, 112);
			this.clientHeight.MaxLength = 4;
			this.clientHeight.Name = "clientHeight";
			this.clientHeight.Size = new System.Drawing.Size(64, 20);
			this.clientHeight.TabIndex = 32;
			this.clientHeight.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.clientHeight.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.clientHeight_KeyPress);
			// 
			// label12
			// 
			this.label12.Location = new System.Drawing.Point(8, 96);
			this.label12.Name = "label12";
			this.label12.Size = new System.Drawing.Size(64, 16);
			this.label12.TabIndex = 2;
			this.label12.Text = "Height";
			// 
			// clientWidth
			// 
			this.clientWidth.Location = new System.Drawing.Point(8, 48);
			this.clientWidth.MaxLength = 4;
			this.clientWidth.Name = "clientWidth";
			this.clientWidth.Size = new System.Drawing.Size(64, 20);
			this.clientWidth.TabIndex = 31;
			this.clientWidth.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.clientWidth.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.clientWidth_KeyPress);
			// 
			// label11
			// 
			this.label11.Location = new System.Drawing.Point(8, 32);
			this.label11.Name = "label11";
			this.label11.Size = new System.Drawing.Size(56, 16);
			this.label11.TabIndex = 0;
			this.label11.Text = "Width";
			// 
			// groupBox5
			// 
			this.groupBox5.Controls.Add(this.clientFriendlyName);
			this.groupBox5.Controls.Add(this.label31);
			this.groupBox5.Controls.Add(this.clientUserAgentKeyword);
			this.groupBox5.Controls.Add(this.Label10);
			this.groupBox5.Controls.Add(this.label9);
			this.groupBox5.Controls.Add(this.clientName);
			this.groupBox5.Location = new System.Drawing.Point(16, 16);
			this.groupBox5.Name = "groupBox5";
			this.groupBox5.Size = new System.Drawing.Size(232, 160);
			this.groupBox5.TabIndex = 2;
			this.groupBox5.TabStop = false;
			this.groupBox5.Text = "Client Info";
			// 
			// clientFriendlyName
			// 
			this.clientFriendlyName.Location = new System.Drawing.Point(16, 128);
			this.clientFriendlyName.MaxLength = 50;
			this.clientFriendlyName.Name = "clientFriendlyName";
			this.clientFriendlyName.Size = new System.Drawing.Size(200, 20);
			this.clientFriendlyName.TabIndex = 30;
			// 
			// label31
			// 
			this.label31.Location = new System.Drawing.Point(16, 112);
			this.label31.Name = "label31";
			this.label31.Size = new System.Drawing.Size(200, 16);
			this.label31.TabIndex = 29;
			this.label31.Text = "Friendly Name";
			// 
			// clientUserAgentKeyword
			// 
			this.clientUserAgentKeyword.Location = new System.Drawing.Point(16, 80);
			this.clientUserAgentKeyword.MaxLength = 150;
			this.clientUserAgentKeyword.Name = "clientUserAgentKeyword";
			this.clientUserAgentKeyword.Size = new System.Drawing.Size(200, 20);
			this.clientUserAgentKeyword.TabIndex = 29;
			// 
			// Label10
			// 
			this.Label10.Location = new System.Drawing.Point(16, 64);
			this.Label10.Name = "Label10";
			this.Label10.Size = new System.Drawing.Size(200, 16);
			this.Label10.TabIndex = 2;
			this.Label10.Text = "User-Agent Keyword";
			// 
			// label9
			// 
			this.label9.Location = new System.Drawing.Point(16, 16);
			this.label9.Name = "label9";
			this.label9.Size = new System.Drawing.Size(200, 16);
			this.label9.TabIndex = 0;
			this.label9.Text = "Name";
			// 
			// clientName
			// 
			this.clientName.Location = new System.Drawing.Point(16, 32);
			this.clientName.MaxLength = 20;
			this.clientName.Name = "clientName";
			this.clientName.Size = new System.Drawing.Size(200, 20);
			this.clientName.TabIndex = 28;
			// 
			// tabClientsThemes
			// 
			this.tabClientsThemes.BackColor = System.Drawing.Color.White;
			this.tabClientsThemes.Controls.Add(this.label14);
			this.tabClientsThemes.Controls.Add(this.clientThemePreview);
			this.tabClientsThemes.Controls.Add(this.label13);
			this.tabClientsThemes.Controls.Add(this.clientAvailableThemes);
			this.tabClientsThemes.Controls.Add(this.label4);
			this.tabClientsThemes.Controls.Add(this.clientActiveTheme);
			this.tabClientsThemes.Location = new System.Drawing.Point(4, 22);
			this.tabClientsThemes.Name = "tabClientsThemes";
			this.tabClientsThemes.Size = new System.Drawing.Size(360, 198);
			this.tabClientsThemes.TabIndex = 0;
			this.tabClientsThemes.Text = "Themes";
			// 
			// label14
			// 
			this.label14.Location = new System.Drawing.Point(16, 16);
			this.label14.Name = "label14";
			this.label14.Size = new System.Drawing.Size(144, 16);
			this.label14.TabIndex = 6;
			this.label14.Text = "Default Theme";
			// 
			// clientThemePreview
			// 
			this.clientThemePreview.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.clientThemePreview.Location = new System.Drawing.Point(184, 32);
			this.clientThemePreview.Name = "clientThemePreview";
			this.clientThemePreview.Size = new System.Drawing.Size(160, 140);
			this.clientThemePreview.TabIndex = 5;
			this.clientThemePreview.TabStop = false;
			// 
			// label13
			// 
			this.label13.Location = new System.Drawing.Point(16, 72);
			this.label13.Name = "label13";
			this.label13.Size = new System.Drawing.Size(152, 16);
			this.label13.TabIndex = 3;
			this.label13.Text = "Available Themes";
			// 
			// clientAvailableThemes
			// 
			this.clientAvailableThemes.Location = new System.Drawing.Point(16, 88);
			this.clientAvailableThemes.Name = "clientAvailableThemes";
			this.clientAvailableThemes.Size = new System.Drawing.Size(152, 82);
			this.clientAvailableThemes.TabIndex = 34;
			this.clientAvailableThemes.SelectedIndexChanged += new System.EventHandler(this.themeAvailableThemes_SelectedIndexChanged);
			// 
			// label4
			// 
			this.label4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label4.Location = new System.Drawing.Point(184, 16);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(160, 16);
			this.label4.TabIndex = 1;
			this.label4.Text = "Theme Preview";
			this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// clientActiveTheme
			// 
			this.clientActiveTheme.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.clientActiveTheme.Location = new System.Drawing.Point(16, 32);
			this.clientActiveTheme.Name = "clientActiveTheme";
			this.clientActiveTheme.Size = new System.Drawing.Size(152, 21);
			this.clientActiveTheme.TabIndex = 33;
			this.clientActiveTheme.SelectedIndexChanged += new System.EventHandler(this.clientActiveTheme_SelectedIndexChanged);
			// 
			// tabClientFileTypes
			// 
			this.tabClientFileTypes.BackColor = System.Drawing.Color.White;
			this.tabClientFileTypes.Controls.Add(this.clientFileTypesRemove);
			this.tabClientFileTypes.Controls.Add(this.clientFileTypesEdit);
			this.tabClientFileTypes.Controls.Add(this.clientFileTypesAdd);
			this.tabClientFileTypes.Controls.Add(this.clientFileTypes);
			this.tabClientFileTypes.Location = new System.Drawing.Point(4, 22);
			this.tabClientFileTypes.Name = "tabClientFileTypes";
			this.tabClientFileTypes.Size = new System.Drawing.Size(360, 198);
			this.tabClientFileTypes.TabIndex = 3;
			this.tabClientFileTypes.Text = "File Types";
			// 
			// clientFileTypesRemove
			// 
			this.clientFileTypesRemove.Location = new System.Drawing.Point(272, 160);
			this.clientFileTypesRemove.Name = "clientFileTypesRemove";
			this.clientFileTypesRemove.Size = new System.Drawing.Size(80, 24);
			this.clientFileTypesRemove.TabIndex = 38;
			this.clientFileTypesRemove.Text = "Remove";
			this.clientFileTypesRemove.Click += new System.EventHandler(this.clientFileTypesRemove_Click);
			// 
			// clientFileTypesEdit
			// 
			this.clientFileTypesEdit.Location = new System.Drawing.Point(184, 160);
			this.clientFileTypesEdit.Name = "clientFileTypesEdit";
			this.clientFileTypesEdit.Size = new System.Drawing.Size(80, 24);
			this.clientFileTypesEdit.TabIndex = 37;
			this.clientFileTypesEdit.Text = "Edit";
			this.clientFileTypesEdit.Click += new System.EventHandler(this.clientFileTypesEdit_Click);
			// 
			// clientFileTypesAdd
			// 
			this.clientFileTypesAdd.Location = new System.Drawing.Point(96, 160);
			this.clientFileTypesAdd.Name = "clientFileTypesAdd";
			this.clientFileTypesAdd.Size = new System.Drawing.Size(80, 24);
			this.clientFileTypesAdd.TabIndex = 36;
			this.clientFileTypesAdd.Text = "Add";
			this.clientFileTypesAdd.Click += new System.EventHandler(this.clientFileTypesAdd_Click);
			// 
			// clientFileTypes
			// 
			this.clientFileTypes.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.clientFileTypes.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																							   this.colName,
																							   this.colFilePatterns,
																							   this.colThumbnailPatterns});
			this.clientFileTypes.FullRowSelect = true;
			this.clientFileTypes.HideSelection = false;
			this.clientFileTypes.Location = new System.Drawing.Point(8, 8);
			this.clientFileTypes.MultiSelect = false;
			this.clientFileTypes.Name = "clientFileTypes";
			this.clientFileTypes.Size = new System.Drawing.Size(344, 152);
			this.clientFileTypes.TabIndex = 35;
			this.clientFileTypes.UseCompatibleStateImageBehavior = false;
			this.clientFileTypes.View = System.Windows.Forms.View.Details;
			this.clientFileTypes.SelectedIndexChanged += new System.EventHandler(this.clientFileTypes_SelectedIndexChanged);
			this.clientFileTypes.DoubleClick += new System.EventHandler(this.clientFileTypes_DoubleClick);
			// 
			// colName
			// 
			this.colName.Text = "Name";
			this.colName.Width = 70;
			// 
			// colFilePatterns
			// 
			this.colFilePatterns.Text = "File Patterns";
			this.colFilePatterns.Width = 135;
			// 
			// colThumbnailPatterns
			// 
			this.colThumbnailPatterns.Text = "Thumbnail Patterns";
			this.colThumbnailPatterns.Width = 135;
			// 
			// tabClientsHandlers
			// 
			this.tabClientsHandlers.BackColor = System.Drawing.Color.White;
			this.tabClientsHandlers.Controls.Add(this.clientHandlers);
			this.tabClientsHandlers.Location = new System.Drawing.Point(4, 22);
			this.tabClientsHandlers.Name = "tabClientsHandlers";
			this.tabClientsHandlers.Size = new System.Drawing.Size(360, 198);
			this.tabClientsHandlers.TabIndex = 2;
			this.tabClientsHandlers.Text = "Handlers";
			// 
			// clientHandlers
			// 
			this.clientHandlers.Controls.Add(this.clientHandlerFolderBrowser);
			this.clientHandlers.Controls.Add(this.clientHandlerRSSBuilder);
			this.clientHandlers.DrawMode = System.Windows.Forms.TabDrawMode.OwnerDrawFixed;
			this.clientHandlers.Location = new System.Drawing.Point(8, 8);
			this.clientHandlers.Name = "clientHandlers";
			this.clientHandlers.SelectedIndex = 0;
			this.clientHandlers.Size = new System.Drawing.Size(344, 176);
			this.clientHandlers.TabIndex = 39;
			this.clientHandlers.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.clientHandlers_DrawItem);
			// 
			// clientHandlerFolderBrowser
			// 
			this.clientHandlerFolderBrowser.BackColor = System.Drawing.Color.White;
			this.clientHandlerFolderBrowser.Controls.Add(this.clientTemplateRootBrowse);
			this.clientHandlerFolderBrowser.Controls.Add(this.clientEnableFolderCounts);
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
			// 
			// clientTemplateRootBrowse
			// 
			this.clientTemplateRootBrowse.Location = new System.Drawing.Point(296, 24);
			this.clientTemplateRootBrowse.Name = "clientTemplateRootBrowse";
			this.clientTemplateRootBrowse.Size = new System.Drawing.Size(24, 24);
			this.clientTemplateRootBrowse.TabIndex = 41;
			this.clientTemplateRootBrowse.Text = "...";
			this.clientTemplateRootBrowse.Click += new System.EventHandler(this.clientTemplateRootBrowse_Click);
			// 
			// clientEnableFolderCounts
			// 
			this.clientEnableFolderCounts.Location = new System.Drawing.Point(184, 72);
			this.clientEnableFolderCounts.Name = "clientEnableFolderCounts";
			this.clientEnableFolderCounts.Size = new System.Drawing.Size(136, 16);
			this.clientEnableFolderCounts.TabIndex = 43;
			this.clientEnableFolderCounts.Text = "Enable Folder Counts";
			this.clientEnableFolderCounts.Click += new System.EventHandler(this.clientEnableFolderCounts_Click);
			// 
			// clientDirectoryMaxPerPage
			// 
			this.clientDirectoryMaxPerPage.Location = new System.Drawing.Point(16, 120);
			this.clientDirectoryMaxPerPage.Name = "clientDirectoryMaxPerPage";
			this.clientDirectoryMaxPerPage.Size = new System.Drawing.Size(152, 20);
			this.clientDirectoryMaxPerPage.TabIndex = 44;
			this.clientDirectoryMaxPerPage.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.clientDirectoryMaxPerPage.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.clientDirectoryMaxPerPage_KeyPress);
			// 
			// clientSelectedTemplate
			// 
			this.clientSelectedTemplate.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.clientSelectedTemplate.Location = new System.Drawing.Point(16, 72);
			this.clientSelectedTemplate.Name = "clientSelectedTemplate";
			this.clientSelectedTemplate.Size = new System.Drawing.Size(152, 21);
			this.clientSelectedTemplate.TabIndex = 42;
			this.clientSelectedTemplate.SelectedIndexChanged += new System.EventHandler(this.clientSelectedTemplate_SelectedIndexChanged);
			// 
			// label15
			// 
			this.label15.Location = new System.Drawing.Point(16, 8);
			this.label15.Name = "label15";
			this.label15.Size = new System.Drawing.Size(280, 16);
			this.label15.TabIndex = 37;
			this.label15.Text = "Template Folder";
			// 
			// label16
			// 
			this.label16.Location = new System.Drawing.Point(16, 56);
			this.label16.Name = "label16";
			this.label16.Size = new System.Drawing.Size(136, 16);
			this.label16.TabIndex = 38;
			this.label16.Text = "Selected Template";
			// 
			// clientTemplateRoot
			// 
			this.clientTemplateRoot.Location = new System.Drawing.Point(16, 24);
			this.clientTemplateRoot.Name = "clientTemplateRoot";
			this.clientTemplateRoot.Size = new System.Drawing.Size(280, 20);
			this.clientTemplateRoot.TabIndex = 40;
			this.clientTemplateRoot.Leave += new System.EventHandler(this.clientTemplateRoot_Leave);
			this.clientTemplateRoot.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.clientTemplateRoot_KeyPress);
			// 
			// label19
			// 
			this.label19.Location = new System.Drawing.Point(176, 104);
			this.label19.Name = "label19";
			this.label19.Size = new System.Drawing.Size(152, 16);
			this.label19.TabIndex = 40;
			this.label19.Text = "Max Files Per Page";
			// 
			// label18
			// 
			this.label18.Location = new System.Drawing.Point(16, 104);
			this.label18.Name = "label18";
			this.label18.Size = new System.Drawing.Size(152, 16);
			this.label18.TabIndex = 39;
			this.label18.Text = "Max Folders Per Page";
			// 
			// clientFileMaxPerPage
			// 
			this.clientFileMaxPerPage.Location = new System.Drawing.Point(176, 120);
			this.clientFileMaxPerPage.Name = "clientFileMaxPerPage";
			this.clientFileMaxPerPage.Size = new System.Drawing.Size(152, 20);
			this.clientFileMaxPerPage.TabIndex = 45;
			this.clientFileMaxPerPage.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.clientFileMaxPerPage.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.clientFileMaxPerPage_KeyPress);
			// 
			// clientHandlerRSSBuilder
			// 
			this.clientHandlerRSSBuilder.BackColor = System.Drawing.Color.White;
			this.clientHandlerRSSBuilder.Controls.Add(this.label17);
			this.clientHandlerRSSBuilder.Controls.Add(this.clientRandomizeMax);
			this.clientHandlerRSSBuilder.Location = new System.Drawing.Point(4, 22);
			this.clientHandlerRSSBuilder.Name = "clientHandlerRSSBuilder";
			this.clientHandlerRSSBuilder.Size = new System.Drawing.Size(336, 150);
			this.clientHandlerRSSBuilder.TabIndex = 1;
			this.clientHandlerRSSBuilder.Text = "RSS Builder";
			// 
			// label17
			// 
			this.label17.Location = new System.Drawing.Point(88, 48);
			this.label17.Name = "label17";
			this.label17.Size = new System.Drawing.Size(160, 16);
			this.label17.TabIndex = 42;
			this.label17.Text = "Randomize At Max";
			// 
			// clientRandomizeMax
			// 
			this.clientRandomizeMax.Location = new System.Drawing.Point(88, 64);
			this.clientRandomizeMax.Name = "clientRandomizeMax";
			this.clientRandomizeMax.Size = new System.Drawing.Size(160, 20);
			this.clientRandomizeMax.TabIndex = 46;
			// 
			// clientRemove
			// 
			this.clientRemove.Location = new System.Drawing.Point(304, 32);
			this.clientRemove.Name = "clientRemove";
			this.clientRemove.Size = new System.Drawing.Size(80, 24);
			this.clientRemove.TabIndex = 26;
			this.clientRemove.Text = "Remove";
			this.clientRemove.Click += new System.EventHandler(this.clientRemove_Click);
			// 
			// clientAdd
			// 
			this.clientAdd.Location = new System.Drawing.Point(216, 32);
			this.clientAdd.Name = "clientAdd";
			this.clientAdd.Size = new System.Drawing.Size(80, 24);
			this.clientAdd.TabIndex = 25;
			this.clientAdd.Text = "Add";
			this.clientAdd.Click += new System.EventHandler(this.clientAdd_Click);
			// 
			// currentClient
			// 
			this.currentClient.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.currentClient.Location = new System.Drawing.Point(16, 32);
			this.currentClient.Name = "currentClient";
			this.currentClient.Size = new System.Drawing.Size(184, 21);
			this.currentClient.TabIndex = 24;
			this.currentClient.SelectedIndexChanged += new System.EventHandler(this.currentClient_SelectedIndexChanged);
			// 
			// label8
			// 
			this.label8.Location = new System.Drawing.Point(16, 16);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(144, 16);
			this.label8.TabIndex = 0;
			this.label8.Text = "Current Client";
			// 
			// icons
			// 
			this.icons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("icons.ImageStream")));
			this.icons.TransparentColor = System.Drawing.Color.Transparent;
			this.icons.Images.SetKeyName(0, "LocuraIcon4.bmp");
			this.icons.Images.SetKeyName(1, "LocuraIcon1.bmp");
			this.icons.Images.SetKeyName(2, "LocuraIcon2.bmp");
			this.icons.Images.SetKeyName(3, "LocuraIcon3.bmp");
			// 
			// ok
			// 
			this.ok.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.ok.Location = new System.Drawing.Point(530, 538);
			this.ok.Name = "ok";
			this.ok.Size = new System.Drawing.Size(80, 24);
			this.ok.TabIndex = 47;
			this.ok.Text = "OK";
			this.ok.Click += new System.EventHandler(this.ok_Click);
			// 
			// cancel
			// 
			this.cancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancel.Location = new System.Drawing.Point(618, 538);
			this.cancel.Name = "cancel";
			this.cancel.Size = new System.Drawing.Size(80, 24);
			this.cancel.TabIndex = 48;
			this.cancel.Text = "Cancel";
			this.cancel.Click += new System.EventHandler(this.cancel_Click);
			// 
			// apply
			// 
			this.apply.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.apply.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.apply.Location = new System.Drawing.Point(706, 538);
			this.apply.Name = "apply";
			this.apply.Size = new System.Drawing.Size(80, 24);
			this.apply.TabIndex = 49;
			this.apply.Text = "Apply";
			this.apply.Click += new System.EventHandler(this.apply_Click);
			// 
			// fileBrowser
			// 
			this.fileBrowser.CheckFileExists = false;
			// 
			// restoreOriginal
			// 
			this.restoreOriginal.Location = new System.Drawing.Point(31, 532);
			this.restoreOriginal.Name = "restoreOriginal";
			this.restoreOriginal.Size = new System.Drawing.Size(112, 24);
			this.restoreOriginal.TabIndex = 100;
			this.restoreOriginal.Text = "Restore Original";
			this.restoreOriginal.Click += new System.EventHandler(this.restoreOriginal_Click);
			// 
			// LocuraConfiguration
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.Color.White;
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.ClientSize = new System.Drawing.Size(794, 568);
			this.Controls.Add(this.apply);
			this.Controls.Add(this.cancel);
			this.Controls.Add(this.ok);
			this.Controls.Add(this.tabSections);
			this.Controls.Add(this.restoreOriginal);
			this.ForeColor = System.Drawing.SystemColors.ControlText;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.Name = "LocuraConfiguration";
			this.Text = "Locura Personal Media Server";
			this.Load += new System.EventHandler(this.LocuraConfiguration_Load);
			this.tabSections.ResumeLayout(false);
			this.tabGeneral.ResumeLayout(false);
			this.supportPanel.ResumeLayout(false);
			this.supportPanel.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
			this.groupBox9.ResumeLayout(false);
			this.groupBox9.PerformLayout();
			this.groupBox4.ResumeLayout(false);
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.tabDirectories.ResumeLayout(false);
			this.groupBox12.ResumeLayout(false);
			this.groupBox11.ResumeLayout(false);
			this.groupBox11.PerformLayout();
			this.tabAuthorization.ResumeLayout(false);
			this.groupBox10.ResumeLayout(false);
			this.groupBox10.PerformLayout();
			this.groupBox3.ResumeLayout(false);
			this.groupBox3.PerformLayout();
			this.groupBox2.ResumeLayout(false);
			this.groupBox2.PerformLayout();
			this.tabClients.ResumeLayout(false);
			this.clientSettingsTabs.ResumeLayout(false);
			this.tabClientsGeneral.ResumeLayout(false);
			this.groupBox6.ResumeLayout(false);
			this.groupBox6.PerformLayout();
			this.groupBox5.ResumeLayout(false);
			this.groupBox5.PerformLayout();
			this.tabClientsThemes.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.clientThemePreview)).EndInit();
			this.tabClientFileTypes.ResumeLayout(false);
			this.tabClientsHandlers.ResumeLayout(false);
			this.clientHandlers.ResumeLayout(false);
			this.clientHandlerFolderBrowser.ResumeLayout(false);
			this.clientHandlerFolderBrowser.PerformLayout();
			this.clientHandlerRSSBuilder.ResumeLayout(false);
			this.clientHandlerRSSBuilder.PerformLayout();
			this.ResumeLayout(false);

		}
		#endregion

		#region [ Main ]

		/// <summary>
		/// Windows Forms and the common folder and file dialogs need a single-threaded apartment on
		/// the UI thread.
		/// </summary>
		[STAThread]
		static void Main() 
		{
			// Runs the message loop until the form closes; closing the form ends the program.
			Application.Run(new LocuraConfiguration());
		}

		#endregion

		#region [ Methods ]

		#region <Event Handlers>

		/// <summary>
		/// Order matters: errorMessages and the link data must exist before PopulateForm, because
		/// loading can run validation paths and SetLinkUrl. The support panel is moved last so it
		/// sits above the tabs once they are filled.
		/// </summary>
		private void LocuraConfiguration_Load(object sender, System.EventArgs e)
		{
			// set some instance data
			this.assemblyFile = new DirectoryInfo(System.Reflection.Assembly.GetExecutingAssembly().Location).Parent.FullName + @"\LocuraPersonalMediaServer.exe";
			this.errorMessages = new Queue();
			// Gives the address link a target so url_LinkClicked has LinkData to open; SetLinkUrl
			// later rewrites the first link with the computed address.
			this.url.Links.Add(0, this.url.Text.Length, this.url.Text);
			// The purchase address sits in the link's LinkData and is opened only after the
			// confirmation in authorizationPurchase_LinkClicked.
			this.authorizationPurchase.Links.Add(0, this.authorizationPurchase.Text.Length, "https://www.mediaserver.example/store/products/detail.aspx?id=17290624");

			// fill in the values
			this.PopulateForm();

			// move the support panel to the forefront
			this.SetFloatingSupportPanel();
		}

		/// <summary>
		/// Only the top-level tabs pass the icon list; the nested client tab controls draw text
		/// only.
		/// </summary>
		private void tabSections_DrawItem(object sender, System.Windows.Forms.DrawItemEventArgs e)
		{
			this.DrawTabControlTabs(this.tabSections, e, this.icons);
		}

		private void clientHandlers_DrawItem(object sender, System.Windows.Forms.DrawItemEventArgs e)
		{
			this.DrawTabControlTabs(this.clientHandlers, e);
		}

		private void clientSettingsTabs_DrawItem(object sender, System.Windows.Forms.DrawItemEventArgs e)
		{
			this.DrawTabControlTabs(this.clientSettingsTabs, e);
		}

		/// <summary>
		/// The form closes only when Apply returns true, so invalid input leaves it open with the
		/// error list shown.
		/// </summary>
		private void ok_Click(object sender, System.EventArgs e)
		{
			if ( this.Apply() )
			{
				this.Close();
			}
		}

		/// <summary>
		/// Closes without saving the fields on screen. Client switches and client removals have
		/// already written the file, so they are not undone here.
		/// </summary>
		private void cancel_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		private void apply_Click(object sender, System.EventArgs e)
		{
			this.Apply();
		}

		/// <summary>
		/// Add is enabled only when the new-entry box has text, and Remove only with a selection;
		/// no Edit button exists, hence null.
		/// </summary>
		private void vmaidFileTypes_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			this.EnableListButtons(this.vmaidFileTypes.SelectedItems.Count, this.vmaidFileTypesAddNew, this.vmaidFileTypesAdd, null, this.vmaidFileTypesRemove);
		}

		private void vmaidFileTypesAddNew_TextChanged(object sender, System.EventArgs e)
		{
			this.EnableListButtons(this.vmaidFileTypes.SelectedItems.Count, this.vmaidFileTypesAddNew, this.vmaidFileTypesAdd, null, this.vmaidFileTypesRemove);
		}

		/// <summary>
		/// Clearing the text box raises its TextChanged, which disables Add again until something
		/// new is typed.
		/// </summary>
		private void vmaidFileTypesAdd_Click(object sender, System.EventArgs e)
		{
			this.vmaidFileTypes.Items.Add(this.vmaidFileTypesAddNew.Text);
			this.vmaidFileTypesAddNew.Text = null;
		}

		private void vmaidFileTypesRemove_Click(object sender, System.EventArgs e)
		{
			this.vmaidFileTypes.Items.Remove(this.vmaidFileTypes.SelectedItem);
		}

		/// <summary>
		/// Url appends "?vmaid=" plus this value, so the shown address must be rebuilt on every
		/// change.
		/// </summary>
		private void licenseVmaid_TextChanged(object sender, System.EventArgs e)
		{
			this.SetLinkUrl();
		}

		/// <summary>
		/// This fires while PopulateControlWithInitialValue fills the box, before the ToolTip
		/// exists; the null check skips that first update.
		/// </summary>
		private void debugLogFile_TextChanged(object sender, System.EventArgs e)
		{
			if ( this.toolTipManager != null )
			{
				this.SetToolTipsPath(this.debugLogFile, LocuraConfiguration.ToolTipDebugLogFile);
			}
		}

		private void standardDirsWwwRoot_TextChanged(object sender, System.EventArgs e)
		{
			if ( this.toolTipManager != null )
			{
				this.SetToolTipsPath(this.standardDirsWwwRoot, LocuraConfiguration.ToolTipStandardWwwRoot);
			}
		}

		private void standardDirsErrorDir_TextChanged(object sender, System.EventArgs e)
		{
			if ( this.toolTipManager != null )
			{
				this.SetToolTipsPath(this.standardDirsErrorDir, LocuraConfiguration.ToolTipStandardErrorDir);
			}
		}

		/// <summary>
		/// Selecting the whole segment on entry lets a retyped key replace the old text without it
		/// being cleared first.
		/// </summary>
		private void licenseKey1_Enter(object sender, System.EventArgs e)
		{
			this.licenseKey1.SelectAll();
		}

		/// <summary>
		/// MoveNext compares the length to MaxLength, so focus jumps on after the 4th character
		/// here, the 8th in box 2, the 5th in box 3 and the 3rd in box 4.
		/// </summary>
		private void licenseKey1_TextChanged(object sender, System.EventArgs e)
		{
			this.MoveNext(this.licenseKey1, this.licenseKey2);
		}

		private void licenseKey2_Enter(object sender, System.EventArgs e)
		{
			this.licenseKey2.SelectAll();
		}

		private void licenseKey2_TextChanged(object sender, System.EventArgs e)
		{
			this.MoveNext(this.licenseKey2, this.licenseKey3);
		}

		private void licenseKey3_Enter(object sender, System.EventArgs e)
		{
			this.licenseKey3.SelectAll();
		}

		private void licenseKey3_TextChanged(object sender, System.EventArgs e)
		{
			this.MoveNext(this.licenseKey3, this.licenseKey4);
		}

		private void licenseKey4_Enter(object sender, System.EventArgs e)
		{
			this.licenseKey4.SelectAll();
		}

		private void licenseKey4_TextChanged(object sender, System.EventArgs e)
		{
			// The last segment passes focus to OK, ending the key entry chain.
			this.MoveNext(this.licenseKey4, this.ok);
		}

		/// <summary>
		/// The port is part of the displayed address unless it is "80", so the link text is
		/// recomputed.
		/// </summary>
		private void webPort_TextChanged(object sender, System.EventArgs e)
		{
			this.SetLinkUrl();
		}

		private void url_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			this.VisitLink(this.url, e.Link);
		}

		private void debugLogFileBrowse_Click(object sender, System.EventArgs e)
		{
			this.BrowseForFile(this.debugLogFile, "Browse for Log File");
		}

		private void standardDirsWwwRootBrowse_Click(object sender, System.EventArgs e)
		{
			this.BrowseForFolder(this.standardDirsWwwRoot, "Browse for WWW Root");
		}

		private void standardDirsErrorDirBrowse_Click(object sender, System.EventArgs e)
		{
			this.BrowseForFolder(this.standardDirsErrorDir, "Browse for Error Directory");
		}

		/// <summary>
		/// addText is null, so Add stays enabled; Edit and Remove follow the selection count.
		/// </summary>
		private void virtualDirs_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			this.EnableListButtons(this.virtualDirs.SelectedIndices.Count, null, this.virtualDirsAdd, this.virtualDirsEdit, this.virtualDirsRemove);
		}

		/// <summary>
		/// Double-clicking empty space leaves nothing selected, so the count check prevents
		/// indexing SelectedItems[0].
		/// </summary>
		private void virtualDirs_DoubleClick(object sender, System.EventArgs e)
		{
			if ( this.virtualDirs.SelectedIndices.Count > 0 )
			{
				this.UpdateVirtualDirsList(this.virtualDirs.SelectedItems[0], "Edit Virtual Directory", this.virtualDirs.SelectedItems[0].SubItems[0].Text, this.virtualDirs.SelectedItems[0].SubItems[1].Text);
			}
		}

		private void virtualDirsAdd_Click(object sender, System.EventArgs e)
		{
			this.UpdateVirtualDirsList(null, "Add New Virtual Directory", null, null);
		}

		/// <summary>
		/// The Edit button is enabled only when a row is selected, so SelectedItems[0] exists here.
		/// </summary>
		private void virtualDirsEdit_Click(object sender, System.EventArgs e)
		{
			this.UpdateVirtualDirsList(this.virtualDirs.SelectedItems[0], "Edit Virtual Directory", this.virtualDirs.SelectedItems[0].SubItems[0].Text, this.virtualDirs.SelectedItems[0].SubItems[1].Text);
		}

		/// <summary>
		/// The {0} in the message receives the blocked name, and required names are matched
		/// ignoring case.
		/// </summary>
		private void virtualDirsRemove_Click(object sender, System.EventArgs e)
		{
			this.RemoveListItems(this.virtualDirs.SelectedItems, "These virtual directory \"{0}\" is required and cannot be removed.", LocuraConfiguration.RequiredVirtualDirs.Split(';'));
		}

		/// <summary>
		/// Builds the preview path from the translated web root, which
		/// SaveConfigurationsDirectories stores with a trailing backslash: a root of "C:\web\" and
		/// theme "Blue" give "C:\web\themes\Blue\Sample.jpg". A missing file gives a white 176 by
		/// 224 image with text pushed down by the leading line breaks.
		/// </summary>
		private void themeAvailableThemes_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			string file = this.settingsManager.Translator.TranslateValue(this.standardDirsWwwRoot.Text) + "themes\\" + (string)this.clientAvailableThemes.SelectedItem + "\\Sample.jpg";
			if ( File.Exists(file) )
			{
				this.clientThemePreview.Image = Image.FromFile(file);
			}
			else
			{
				this.clientThemePreview.Image = this.CreateImageFromText("\r\n\r\n\r\n\r\n  No Image Found", 176, 224);
			}
		}

		/// <summary>
		/// On a user-driven switch, currentClientName still names the previous client, so its edits
		/// are saved, the file is written, and the manager is reread before the newly selected
		/// client is loaded. During code-driven changes only the load runs.
		/// </summary>
		private void currentClient_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if ( !this.populatingClients )
			{
				this.SaveConfigurationsCurrentClient();
				this.settingsManager.WriteSettings(this.parser);
				this.ReadConfigurationData();
			}

			this.LoadConfigurationsCurrentClient();
		}

		/// <summary>
		/// An editable change mirrors into the preview list. If the user declines to override an
		/// inherited value, the selection reverts to the Tag, which holds the value last loaded for
		/// this client.
		/// </summary>
		private void clientActiveTheme_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if ( this.CanEdit(sender) )
			{
				this.clientAvailableThemes.SelectedIndex = this.clientActiveTheme.SelectedIndex;
			}
			else if ( !this.populatingClients )
			{
				this.clientActiveTheme.SelectedIndex = this.clientActiveTheme.Items.IndexOf(this.clientActiveTheme.Tag);
			}
		}

		/// <summary>
		/// Rows inherited from Default, shown in blue, belong to the Default profile, so Remove
		/// stays disabled for them.
		/// </summary>
		private void clientFileTypes_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			int selectedItemCount = this.clientFileTypes.SelectedIndices.Count;
			bool canRemove = false;
			if ( selectedItemCount > 0 )
			{
				canRemove = this.clientFileTypes.SelectedItems[0].ForeColor != Color.Blue;
			}

			this.EnableListButtons(selectedItemCount, null, this.clientFileTypesAdd, this.clientFileTypesEdit, this.clientFileTypesRemove, canRemove);
		}

		/// <summary>
		/// CanEdit works on the ListViewItem through its ForeColor, so a blue row asks for an
		/// override before the edit dialog opens.
		/// </summary>
		private void clientFileTypes_DoubleClick(object sender, System.EventArgs e)
		{
			if ( this.clientFileTypes.SelectedIndices.Count > 0 && this.CanEdit(this.clientFileTypes.SelectedItems[0]) )
			{
				this.UpdateFileTypesList(this.clientFileTypes.SelectedItems[0], "Edit File Type", this.clientFileTypes.SelectedItems[0].SubItems[0].Text, this.clientFileTypes.SelectedItems[0].SubItems[1].Text, this.clientFileTypes.SelectedItems[0].SubItems[2].Text);
			}
		}

		private void clientFileTypesAdd_Click(object sender, System.EventArgs e)
		{
			this.UpdateFileTypesList(null, "Add New File Type", null, null, null);
		}

		private void clientFileTypesEdit_Click(object sender, System.EventArgs e)
		{
			if ( this.CanEdit(this.clientFileTypes.SelectedItems[0]) )
			{
				this.UpdateFileTypesList(this.clientFileTypes.SelectedItems[0], "Edit File Type", this.clientFileTypes.SelectedItems[0].SubItems[0].Text, this.clientFileTypes.SelectedItems[0].SubItems[1].Text, this.clientFileTypes.SelectedItems[0].SubItems[2].Text);
			}
		}

		private void clientFileTypesRemove_Click(object sender, System.EventArgs e)
		{
			// The required file type names are listed inline here and again in
			// UpdateFileTypesList; keep the two lists the same.
			this.RemoveListItems(this.clientFileTypes.SelectedItems, "These file type \"{0}\" is required and cannot be removed:", "audio;photo;video;file".Split(';'));
		}

		private void clientAdd_Click(object sender, System.EventArgs e)
		{
			this.AddClient();
		}

		private void clientRemove_Click(object sender, System.EventArgs e)
		{
			this.RemoveClient();
		}

		private void restoreOriginal_Click(object sender, System.EventArgs e)
		{
			this.RestoreOriginal();
		}

		/// <summary>
		/// Click is raised after the check box has already toggled, so flipping Checked back undoes
		/// the user's change when the override is declined.
		/// </summary>
		private void clientEnableFolderCounts_Click(object sender, System.EventArgs e)
		{
			if ( !CanEdit(sender) )
			{
				this.clientEnableFolderCounts.Checked = !this.clientEnableFolderCounts.Checked;
			}
		}

		/// <summary>
		/// Marking the key handled swallows it. The first key typed into a blue field prompts for
		/// an override, and once accepted the field is black, so later keys pass without asking.
		/// </summary>
		private void clientWidth_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			e.Handled = ! this.CanEdit(sender);
		}

		private void clientHeight_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			e.Handled = ! this.CanEdit(sender);
		}

		private void clientDirectoryMaxPerPage_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			e.Handled = ! this.CanEdit(sender);
		}

		private void clientFileMaxPerPage_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			e.Handled = ! this.CanEdit(sender);
		}

		/// <summary>
		/// Same pattern as the active theme: a declined override or blocked edit puts back the
		/// value saved in the Tag, except while controls are being filled.
		/// </summary>
		private void clientSelectedTemplate_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if ( this.CanEdit(sender) )
			{
				this.clientSelectedTemplate.SelectedIndex = this.clientSelectedTemplate.SelectedIndex;
			}
			else if ( !this.populatingClients )
			{
				this.clientSelectedTemplate.SelectedIndex = this.clientSelectedTemplate.Items.IndexOf(this.clientSelectedTemplate.Tag);
			}
		}

		private void clientTemplateRoot_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			e.Handled = ! this.CanEdit(sender);
		}

		/// <summary>
		/// Leaving the box rereads the template folders under the new root. If the path is missing
		/// or has no subfolders, the root reverts to its Tag and the old template list stays, since
		/// PopulateSelectedTemplate clears the list only on success.
		/// </summary>
		private void clientTemplateRoot_Leave(object sender, System.EventArgs e)
		{
			if ( !this.PopulateSelectedTemplate() )
			{
				MessageBox.Show("No templates exist at the path specified.");
				this.clientTemplateRoot.Text = (string) this.clientTemplateRoot.Tag;
			}
		}

		private void clientTemplateRootBrowse_Click(object sender, System.EventArgs e)
		{
			this.BrowseForFolder(this.clientTemplateRoot, "Browse for template root");
		}

		private void supportSiteLink_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			this.VisitLink(this.supportSiteLink, e.Link);
		}

		private void internetAccessSupportArticleLink_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			this.VisitLink(this.internetAccessSupportArticleLink, e.Link);
		}

		private void contactSupportLink_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			this.VisitLink(this.contactSupportLink, e.Link);
		}

		/// <summary>
		/// Asks before opening the external purchase page, then marks the link visited and opens
		/// its LinkData.
		/// </summary>
		private void authorizationPurchase_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			if ( MessageBox.Show("This will take you to the CalnoVik web site to purchase a license key.  Do you wish to continue?", "External Link", MessageBoxButtons.YesNo) == DialogResult.Yes )
			{
				this.authorizationPurchase.Links[this.authorizationPurchase.Links.IndexOf(e.Link)].Visited = true;
				Process.Start(e.Link.LinkData.ToString());
			}
		}

		#endregion

		/// <summary>
		/// Preselects the current file only if it exists, and changes the text box only on OK. The
		/// designer turns CheckFileExists off, so a log file that does not exist yet can be chosen.
		/// </summary>
		public void BrowseForFile(TextBox pathBox, string description)
		{
			this.fileBrowser.Title = description;
			if ( File.Exists(pathBox.Text) )
			{
				this.fileBrowser.FileName = pathBox.Text;
			}
			if ( this.fileBrowser.ShowDialog() == DialogResult.OK )
			{
				pathBox.Text = this.fileBrowser.FileName;
			}
		}

		/// <summary>
		/// Same as BrowseForFile but for folders: starts at the current folder when it exists and
		/// keeps the old text on cancel.
		/// </summary>
		public void BrowseForFolder(TextBox pathBox, string description)
		{
			this.folderBrowser.Description = description;
			if ( Directory.Exists(pathBox.Text) )
			{
				this.folderBrowser.SelectedPath = pathBox.Text;
			}
			if ( this.folderBrowser.ShowDialog() == DialogResult.OK )
			{
				pathBox.Text = this.folderBrowser.SelectedPath;
			}
		}

		/// <summary>
		/// The dialog's lengths of 20, 150 and 50 match the client text boxes. The new client is
		/// only added to the combo here; no Settings node exists until
		/// SaveConfigurationsCurrentClient fails to find currentClientName and creates one.
		/// </summary>
		private void AddClient()
		{
			ItemDialog dialog = new ItemDialog("Add New Client");
			dialog.AddItem("Client Name", null, 20, ValidationTypes.String);
			dialog.AddItem("User-Agent Keyword", null, 150, ValidationTypes.String);
			dialog.AddItem("Friendly Name", null, 50, ValidationTypes.String);
			if ( dialog.ShowDialog(this) == DialogResult.OK )
			{
				string[] values = dialog.Values;
				// FindStringExact ignores case, as the save's match on client names does.
				if ( this.currentClient.FindStringExact(values[0]) > -1 )
				{
					MessageBox.Show("A client with the name of \"" + values[0] + "\" is already in use.");
				}
				else
				{
					this.currentClient.Items.Add(values[0]);
					// Selecting the new entry raises SelectedIndexChanged, which saves the previous
					// client's edits and loads the Default values because no node has this name.
					// The lines after it overwrite the name, keyword and friendly name in black, so
					// the new client is not shown as Default.
					this.currentClient.SelectedIndex = this.currentClient.Items.IndexOf(values[0]);
					this.populatingClients = true;
					this.currentClientName = values[0];
					this.clientName.Text = values[0];
					this.clientName.ForeColor = Color.Black;
					this.clientUserAgentKeyword.Text = values[1];
					this.clientFriendlyName.Text = values[2];
					this.clientUserAgentKeyword.ForeColor = Color.Black;
					this.clientFriendlyName.ForeColor = Color.Black;
					this.populatingClients = false;
				}
			}
		}

		/// <summary>
		/// Validation covers every tab before anything is written, so one invalid field blocks the
		/// whole save.
		/// </summary>
		private bool Apply()
		{
			bool valid = this.IsValid();
			if ( valid )
			{
				this.SaveConfigurations();
			}
			return valid;
		}

		/// <summary>
		/// During population edits are always refused. Otherwise a black control is editable, and a
		/// blue one asks for an override. ForeColor is read through reflection so the same check
		/// serves both Controls and ListViewItems.
		/// </summary>
		private bool CanEdit(object control)
		{
			bool edit = ! this.populatingClients;
			if ( edit )
			{
				edit = (Color) control.GetType().GetProperty("ForeColor").GetValue(control, null) == Color.Black;
				if ( ! edit )
				{
					edit = this.CanOverride(control);
				}
			}
			return edit;
		}

		/// <summary>
		/// On yes the control turns black, so later CanEdit calls pass silently and ControlHasValue
		/// treats the value as the client's own when saving.
		/// </summary>
		private bool CanOverride(object control)
		{
			bool yes = MessageBox.Show("The current value is defaulted for all clients.\r\nchanging this value will override it for " + this.currentClient.Text + " clients.  Are you sure you want to override the default?", "Override Default", MessageBoxButtons.YesNo) == DialogResult.Yes;
			if ( yes )
			{
				control.GetType().GetProperty("ForeColor").SetValue(control, Color.Black, null);
			}
			return yes;
		}

		private void DrawTabControlTabs(TabControl tabControl, System.Windows.Forms.DrawItemEventArgs e)
		{
			this.DrawTabControlTabs(tabControl, e, null);
		}

		/// <summary>
		/// Paints the empty strip right of the last tab and then one tab per call. With the last
		/// tab at X 200 and width 80 in a control 732 wide, the strip starts at 280, is 452 wide
		/// and reaches 5 pixels above the tabs. The source rectangle is offset by the control's
		/// Left and Top so the parent's background image is sampled at the same place, and the
		/// strip blends with the form.
		/// </summary>
		private void DrawTabControlTabs(TabControl tabControl, System.Windows.Forms.DrawItemEventArgs e, ImageList images)
		{
			Rectangle rect = tabControl.GetTabRect(tabControl.TabPages.Count - 1);

			RectangleF blankSpace = new RectangleF(rect.X + rect.Width, rect.Y - 5, tabControl.Width - (rect.X + rect.Width), rect.Height + 5);
			if ( tabControl.Parent.BackgroundImage != null )
			{
				RectangleF source = new RectangleF(blankSpace.X + tabControl.Left, blankSpace.Y + tabControl.Top, blankSpace.Width, blankSpace.Height);
				e.Graphics.DrawImage(tabControl.Parent.BackgroundImage, blankSpace, source, GraphicsUnit.Pixel);
			}
			else
			{
				using( Brush backgroundBrush = new SolidBrush(tabControl.Parent.BackColor) )
				{
					e.Graphics.FillRectangle(backgroundBrush, blankSpace);
				}
			}

			TabPage page = tabControl.TabPages[e.Index];
			Brush backBrush = new System.Drawing.SolidBrush(page.BackColor);
			Brush fontBrush = new System.Drawing.SolidBrush(page.ForeColor);
			string text = page.Text;
			int imageWidth = 0;

			Rectangle backRect = e.Bounds;
			e.Graphics.FillRectangle(backBrush, backRect);

			if ( images != null )
			{
				Size imageSize = images.ImageSize;
				Image image = null;
				// ImageIndex wins over ImageKey; a page with neither gets no icon and no text
				// offset.
				if ( page.ImageIndex > -1 )
				{
					image = images.Images[page.ImageIndex];
				}
				else if ( page.ImageKey != "" )
				{
					image = images.Images[page.ImageKey];
				}
				if ( image != null )
				{
					// Centers the icon vertically in the tab with a 2-pixel inset; imageWidth adds
					// 4 pixels of gap so the centered text starts right of the icon.
					Point loc = new Point(backRect.X + 2 + (backRect.Height - imageSize.Height)/2, backRect.Y + 2 + (backRect.Height - imageSize.Height)/2);
					e.Graphics.DrawImage(image, new Rectangle(loc, imageSize));
					imageWidth = imageSize.Width + 4;
				}
			}

			Rectangle nameRect = new Rectangle(backRect.X + imageWidth, backRect.Y + 3, backRect.Width - imageWidth, backRect.Height - 3);
			StringFormat format = new StringFormat();
			format.Alignment = StringAlignment.Center;
			e.Graphics.DrawString(text, e.Font, fontBrush, nameRect, format);

			format.Dispose();
			backBrush.Dispose();
			fontBrush.Dispose();
		}

		/// <summary>
		/// Blue values are inherited from Default, so they count as absent: SetSettingValue then
		/// removes the key instead of copying Default's value into the client.
		/// </summary>
		private bool ControlHasValue(Control control)
		{
			return control.Text != null && control.Text.Length > 0 && control.ForeColor == Color.Black;
		}

		/// <summary>
		/// Normalizes one trailing backslash: ("C:\a\", false) gives "C:\a", ("C:\a", true) gives
		/// "C:\a\", and ("", true) gives "\". A path already in the requested form is returned
		/// unchanged.
		/// </summary>
		private string CorrectPath(string path, bool terminateInSlash)
		{
			bool terminatesInSlash = path.Length > 0 && path.Substring(path.Length - 1) == "\\";
			if ( terminatesInSlash && !terminateInSlash )
			{
				path = path.Substring(0, path.Length - 1);
			}
			else if ( !terminatesInSlash )
			{
				if ( terminateInSlash )
				{
					path += "\\";
				}
			}
			return path;
		}

		/// <summary>
		/// Draws black bold text on a white bitmap from the top-left corner; callers shift the text
		/// with leading line breaks.
		/// </summary>
		private Image CreateImageFromText(string text, int width, int height)
		{
			Bitmap bitmap = new Bitmap(width, height);
			Graphics graphics = Graphics.FromImage(bitmap);
			Font font = new Font("Verdana", 10, FontStyle.Bold, GraphicsUnit.Point);
			graphics.Clear(Color.White);
			graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
			graphics.DrawString(text, font, new SolidBrush(Color.Black), 0, 0);
			graphics.Flush();
			return bitmap;
		}

		private void EnableListButtons(int selectedItemCount, System.Windows.Forms.Control addText, System.Windows.Forms.Button add, System.Windows.Forms.Button edit, System.Windows.Forms.Button remove)
		{
			this.EnableListButtons(selectedItemCount, addText, add, edit, remove, true);
		}

		/// <summary>
		/// edit and remove may be null for lists without those buttons. canRemove false forces
		/// Remove off even with a selection, and Add needs non-empty text only when an addText
		/// control is given.
		/// </summary>
		private void EnableListButtons(int selectedItemCount, System.Windows.Forms.Control addText, System.Windows.Forms.Button add, System.Windows.Forms.Button edit, System.Windows.Forms.Button remove, bool canRemove)
		{
			bool itemSelected = selectedItemCount > 0;
			if ( edit != null )
			{
				edit.Enabled = itemSelected;
			}
			if ( remove != null )
			{
				remove.Enabled = canRemove ? itemSelected : false;
			}
			add.Enabled = addText == null || addText.Text != null && addText.Text.Length > 0;
		}

		/// <summary>
		/// Blue marks a value inherited from the Default client and black marks one the current
		/// client sets. CanEdit, ControlHasValue and the save filters all depend on this pair of
		/// colors.
		/// </summary>
		Color GetClientControlColor(bool defaultValue)
		{
			Color color = Color.Black;
			if ( defaultValue )
			{
				color = Color.Blue;
			}
			return color;
		}

		/// <summary>
		/// Case-insensitive membership test; a null name never matches.
		/// </summary>
		private bool IsNameMatch(string[] comparisons, string name)
		{
			bool compared = false;
			if ( name != null )
			{
				foreach( string comparison in comparisons )
				{
					if ( comparison.ToLower() == name.ToLower() )
					{
						compared = true;
						break;
					}
				}
			}
			return compared;
		}

		/// <summary>
		/// The jump fires only at exactly MaxLength, and the text box never holds more than that.
		/// </summary>
		private void MoveNext(TextBox current, Control nextControl)
		{
			if ( current.Text.Length == current.MaxLength )
			{
				nextControl.Focus();
			}
		}

		/// <summary>
		/// The Tag keeps the loaded value so handlers can later compare with it or restore it.
		/// </summary>
		private void PopulateControlWithInitialValue(Control control, string initialValue)
		{
			control.Text = initialValue;
			control.Tag = initialValue;
		}

		/// <summary>
		/// ReadConfigurationData must run first because every later step reads settingsManager, and
		/// PopulateLists must fill the theme combos before LoadConfigurations selects the saved
		/// theme in them. Any exception is treated as a corrupt file; accepting the offer restores
		/// the initial file, and RestoreOriginal calls this method again.
		/// </summary>
		private void PopulateForm()
		{
			try
			{
				this.ReadConfigurationData();
				this.PopulateLists();
				this.LoadConfigurations();
				this.SetToolTips();
			}
			catch
			{
				if ( MessageBox.Show("The configuration could not be loaded.  The configuration file is most likely corrupt.  Do you wish to restore the configuration to the values at installation?", "Corrupt Configuration File", MessageBoxButtons.YesNo) == DialogResult.Yes )
				{
					this.RestoreOriginal();
				}
				else
				{
					this.Close();
				}
			}
		}

		/// <summary>
		/// Appends "Themes" to the untranslated web root directly, so the stored path needs its
		/// trailing backslash. A missing folder shows a message and returns without throwing, so
		/// the rest of the form still loads.
		/// </summary>
		private void PopulateLists()
		{ 
			string root = (string) this.settingsManager.GetSettings("//system/server/standardDirs", null, "wwwroot").GetValue("path");
			DirectoryInfo directory = new DirectoryInfo(root + "Themes");
			if ( !directory.Exists )
			{
				MessageBox.Show("The themes could not be loaded.  The most likely cause is the Web Root Folder is invalid.", "Themes Folder Missing");
				return;
			}
			DirectoryInfo[] themes = directory.GetDirectories();
			this.clientActiveTheme.Items.Clear();
			this.clientAvailableThemes.Items.Clear();
			foreach ( DirectoryInfo theme in themes )
			{
				this.clientActiveTheme.Items.Add(theme.Name);
				this.clientAvailableThemes.Items.Add(theme.Name);
			}
		}

		/// <summary>
		/// Returns true only when the translated path exists and has at least one subfolder; each
		/// subfolder name becomes a template choice.
		/// </summary>
		private bool PopulateSelectedTemplate()
		{
			string path = this.settingsManager.Translator.TranslateValue(this.clientTemplateRoot.Text);
			bool exists = Directory.Exists(path);
			if ( exists )
			{
				DirectoryInfo directory = new DirectoryInfo(path);
				DirectoryInfo[] templates = directory.GetDirectories();
				exists = templates.Length > 0;
				if ( exists )
				{
					this.clientSelectedTemplate.Items.Clear();
					foreach ( DirectoryInfo template in templates )
					{
						this.clientSelectedTemplate.Items.Add(template.Name);
					}
				}
			}
			return exists;
		}

		/// <summary>
		/// Each call replaces both the manager and the parser, so after a write the in-memory tree
		/// matches the file on disk.
		/// </summary>
		private void ReadConfigurationData()
		{
			this.settingsManager = new SettingsManager("system", this.assemblyFile);
			this.parser = new XmlSettingsParser(this.assemblyFile + ".VMConfig");
			this.settingsManager.ReadSettings(this.parser);
		}

		/// <summary>
		/// Removes the node immediately and writes the file, without waiting for Apply. The combo
		/// then selects its last entry while populatingClients is true, so the switch loads that
		/// client without saving the removed one. The reread and restart prompt run only when a
		/// node was actually removed.
		/// </summary>
		private void RemoveClient()
		{
			if ( MessageBox.Show("Are you sure you want to remove this client?", "Remove Client", MessageBoxButtons.YesNo) == DialogResult.Yes )
			{
				bool removed = false;
				Settings clients = this.settingsManager.GetSettings("//system", null, "clients");
				foreach ( Settings client in clients.ChildList )
				{
					string name = client["name"].ToLower();
					if ( name == this.currentClientName.ToLower() )
					{
						// The loop breaks right after changing ChildList, so enumeration does not
						// continue over the changed collection.
						clients.ChildList.Remove(client);
						this.settingsManager.WriteSettings(this.parser);
						removed = true;
						break;
					}
				}

				this.populatingClients = true;
				this.currentClient.Items.Remove(this.currentClientName);
				this.currentClient.SelectedIndex = this.currentClient.Items.Count - 1;
				this.populatingClients = false;

				if ( removed )
				{
					this.ReadConfigurationData();
					this.RestartService();
				}
			}
		}

		private void RemoveListItems(ListView.SelectedListViewItemCollection items, string requiredMessage, string[] requiredItems)
		{
			this.RemoveListItems(items, requiredMessage, requiredItems, 0);
		}

		/// <summary>
		/// Only the first selected row is checked or removed; both lists set MultiSelect to false,
		/// so at most one row is selected.
		/// </summary>
		private void RemoveListItems(ListView.SelectedListViewItemCollection items, string requiredMessage, string[] requiredItems, int namesPosition)
		{
			bool remove = true;
			remove = ! this.IsNameMatch(requiredItems, items[0].SubItems[namesPosition].Text);
			if ( ! remove )
			{
				MessageBox.Show(string.Format(requiredMessage, items[0].SubItems[namesPosition].Text), "Cannot Remove Items");
			}
			else
			{
				items[0].Remove();
			}
		}

		/// <summary>
		/// Stops a running service and waits up to 10 seconds, then starts it only if it is
		/// stopped. A service that is not installed, or does not reach the state in time, is
		/// reported and left as it is. A service in a pending state falls through both branches
		/// and is left as it is.
		/// </summary>
		private void RestartService()
		{
			if ( MessageBox.Show("These changes will not take effect until the next time the media server is restarted.  Do you wish to restart the service now?", "Restart Service", MessageBoxButtons.YesNo) == DialogResult.Yes )
			{
				ServiceController service = new ServiceController(ServiceName);
				try
				{
					if ( service.Status == ServiceControllerStatus.Running )
					{
						service.Stop();
						service.WaitForStatus(ServiceControllerStatus.Stopped, new TimeSpan(0, 0, 10));
					}

					if ( service.Status == ServiceControllerStatus.Stopped )
					{
						service.Start();
						service.WaitForStatus(ServiceControllerStatus.Running, new TimeSpan(0, 0, 10));
					}
				}
				catch ( InvalidOperationException ex )
				{
					MessageBox.Show("The service could not be restarted.\r\n\r\n" + ex.Message, "Restart Service");
				}
				catch ( System.ServiceProcess.TimeoutException ex )
				{
					MessageBox.Show("The service could not be restarted.\r\n\r\n" + ex.Message, "Restart Service");
				}
				finally
				{
					service.Close();
				}
			}
		}

		/// <summary>
		/// The current file is deleted before the copy because File.Copy without overwrite throws
		/// when the target exists. The form is then refilled from the restored file and a restart
		/// is offered.
		/// </summary>
		private void RestoreOriginal()
		{
			bool proceed = MessageBox.Show("This will restore all settings to their initial values when the product was installed.  Are you sure you wish to continue?", "Restore Original Configuration?", MessageBoxButtons.YesNo) == DialogResult.Yes;
			if ( proceed )
			{
				proceed = File.Exists(this.assemblyFile + ".VMConfig.initial");
				if ( ! proceed )
				{
					MessageBox.Show("The initial configuration file cannot be found.  The original configuration cannot be restored.", "Restore Failed.");
				}
			}
			if ( proceed )
			{
				File.Delete(this.assemblyFile + ".VMConfig");
				File.Copy(this.assemblyFile + ".VMConfig.initial", this.assemblyFile + ".VMConfig");
				this.PopulateForm();
				this.RestartService();
			}
		}

		/// <summary>
		/// Called once per matching client node. Default's pass uses defaultValue true, sets blue
		/// and fills only empty fields. The client's pass sets black and overwrites. Example:
		/// Default width "640" makes the field blue 640; client width "320" makes it black 320. If
		/// the client has no width, text is null, so the field stays blue and the Tag's "640" is
		/// kept. A Default node listed after the client would turn the client's fields blue again,
		/// so Default is expected first. A check box has no empty state, so Default's pass sets it.
		/// </summary>
		private void SetControlValue(Control control, string text, bool defaultValue)
		{
			if ( text != null )
			{
				control.ForeColor = this.GetClientControlColor(defaultValue);
			}

			if ( !defaultValue && control.ForeColor == Color.Blue && text == null && control.Tag != null )
			{
				text = (string) control.Tag;
			}

			// set the item
			if ( text != null )
			{
				if ( control.GetType() == typeof(ComboBox) )
				{
					if ( ((ComboBox) control).SelectedIndex == -1 || !defaultValue )
					{
						for ( int i = 0; i < ((ComboBox) control).Items.Count; ++i )
						{
							if ( ((string) ((ComboBox) control).Items[i]).ToLower() == text.ToLower() )
							{
								((ComboBox) control).SelectedIndex = i;
								break;
							}
						}
					}
				}
				else if ( control.GetType() == typeof(CheckBox) )
				{
					// A check box's Text is its caption, never empty, so Default's value always
					// applies and the client's own pass, which follows it, overrides it.
					((CheckBox) control).Checked = text.ToLower() == "true";
				}
				else
				{
					if ( control.Text == null || control.Text == "" || !defaultValue )
					{
						control.Text = text;
					}
				}
			}

			control.Tag = text;
		}

		/// <summary>
		/// Moving the panel from tabGeneral to the form and bringing it to the front makes it float
		/// above the tabs. With the designer sizes, Top is 162+40 = 202 and Left is 732-(325-20) =
		/// 427.
		/// </summary>
		private void SetFloatingSupportPanel()
		{
			this.supportPanel.Parent = this;
			this.supportPanel.Top = this.tabSections.Top+40;
			this.supportPanel.Left = this.tabSections.Width - (this.supportPanel.Width-20);
			this.supportPanel.BackColor = this.tabSections.TabPages[0].BackColor;
			this.supportPanel.BringToFront();

			this.SetHyperlinkUrl(this.supportSiteLink, LocuraConfiguration.SupportSiteAddress);
			this.SetHyperlinkUrl(this.internetAccessSupportArticleLink, LocuraConfiguration.InternetAccessSupportArticleAddress);
			this.SetHyperlinkUrl(this.contactSupportLink, LocuraConfiguration.ContactSupportAddress);
		}

		/// <summary>
		/// Stretches the label's first link over the whole text and stores the address that
		/// VisitLink opens; the label must already have at least one link.
		/// </summary>
		private void SetHyperlinkUrl(LinkLabel link, string address)
		{
			link.Links[0].Length = link.Text.Length;
			link.Links[0].LinkData = address;
		}

		/// <summary>
		/// The text is set first because SetHyperlinkUrl takes the link length from the new text.
		/// </summary>
		private void SetLinkUrl()
		{
			this.url.Text = this.Url;
			this.SetHyperlinkUrl(this.url, this.url.Text);
		}

		private void SetSettingValue(Control control, Settings settings, string settingName)
		{
			this.SetSettingValue(control, settings, settingName, null);
		}

		/// <summary>
		/// Writes the value only when the control holds a black, non-empty value. An override value
		/// wins, and a check box is stored as "true" or "false". Otherwise an existing key is
		/// removed, so the client falls back to Default's value.
		/// </summary>
		private void SetSettingValue(Control control, Settings settings, string settingName, string overrideValue)
		{
			if ( this.ControlHasValue(control) )
			{
				if ( overrideValue != null )
				{
					settings[settingName] = overrideValue;
				}
				else if ( control.GetType() == typeof(CheckBox) )
				{
					settings[settingName] = ((CheckBox) control).Checked.ToString().ToLower();
				}
				else
				{
					settings[settingName] = control.Text;
				}
			}
			else if ( settings[settingName] != null )
			{
				settings.Remove(settingName);
			}
		}

		/// <summary>
		/// When editing, name is the row's old name. A required type may change only its letter
		/// case, and the duplicate check ignores case but skips the row's own original name. A new
		/// row gets three empty cells and is appended before they are filled.
		/// </summary>
		private void UpdateFileTypesList(ListViewItem toUpdate, string title, string name, string filePatterns, string thumbnailFilePatterns)
		{
			ItemDialog dialog = new ItemDialog(title);
			dialog.AddItem("Name", name, 50, ValidationTypes.String);
			dialog.AddItem("File Patterns", filePatterns, 255, ValidationTypes.String);
			dialog.AddItem("Thumbnail File Patterns", thumbnailFilePatterns, 255, ValidationTypes.String);

			if ( dialog.ShowDialog(this) == DialogResult.OK )
			{
				string[] values = dialog.Values;
				bool updated = true;
				if ( name != null )
				{
					updated = name.ToLower() == values[0].ToLower() || ! this.IsNameMatch("audio;photo;video;file".ToLower().Split(';'), name);
					if ( ! updated )
					{
						MessageBox.Show("The file type \"" + name + "\" is a required file type and the name cannot be changed.", "Cannot Change File Type Name");
					}
				}
				if ( updated )
				{
					foreach( ListViewItem existing in this.clientFileTypes.Items )
					{
						if ( existing.SubItems[0].Text.ToLower() == values[0].ToLower() && existing.SubItems[0].Text != name )
						{
							updated = false;
							MessageBox.Show("The File Types Name \"" + dialog.Values[0] + "\" already exists.");
							break;
						}
					}
					if ( updated )
					{
						if ( toUpdate == null )
						{
							toUpdate = new ListViewItem(new string[3]);
							this.clientFileTypes.Items.Add(toUpdate);
						}
						toUpdate.SubItems[0].Text = values[0];
						toUpdate.SubItems[1].Text = values[1];
						toUpdate.SubItems[2].Text = values[2];
					}
				}
			}
		}

		/// <summary>
		/// Same rules as UpdateFileTypesList but for virtual folders; the path is stored without a
		/// trailing backslash.
		/// </summary>
		private void UpdateVirtualDirsList(ListViewItem toUpdate, string title, string name, string value)
		{
			ItemDialog dialog = new ItemDialog(title);
			dialog.AddItem("Name", name, 50, ValidationTypes.String);
			dialog.AddItem("Path", value, 255, ValidationTypes.Path);

			if ( dialog.ShowDialog(this) == DialogResult.OK )
			{
				string[] values = dialog.Values;
				bool updated = true;
				if ( name != null )
				{
					updated = name.ToLower() == values[0].ToLower() || ! this.IsNameMatch(LocuraConfiguration.RequiredVirtualDirs.ToLower().Split(';'), name);
					if ( ! updated )
					{
						MessageBox.Show("The virtual directory \"" + name + "\" is a required virtual directory and the name cannot be changed.", "Cannot Change Directory Name");
					}
				}
				if ( updated )
				{
					updated = true;
					foreach( ListViewItem existing in this.virtualDirs.Items )
					{
						if ( existing.SubItems[0].Text.ToLower() == values[0].ToLower() && existing.SubItems[0].Text != name )
						{
							updated = false;
							MessageBox.Show("The Virtual Directory Name \"" + dialog.Values[0] + "\" already exists.");
							break;
						}
					}
					if ( updated )
					{
						if ( toUpdate == null )
						{
							toUpdate = new ListViewItem(new string[2]);
							this.virtualDirs.Items.Add(toUpdate);
						}
						toUpdate.SubItems[0].Text = values[0];
						toUpdate.SubItems[1].Text = CorrectPath(values[1], false);
					}
				}
			}
		}

		/// <summary>
		/// LinkData holds the full address; the shell opens http addresses in the browser and
		/// mailto addresses in the mail program.
		/// </summary>
		private void VisitLink(LinkLabel linkLabel, LinkLabel.Link link) 
		{
			// Mark the clicked link as visited.
			linkLabel.Links[linkLabel.Links.IndexOf(link)].Visited = true;
			// Open the address held in the LinkData property of the Link object.
			Process.Start(link.LinkData.ToString());
		}

		#endregion

		#region [ Validation Methods ]

		/// <summary>
		/// All four section checks run even after one fails, so every message is collected; the "?
		/// valid : false" form can only lower valid. The queue is drained even on success, so no
		/// message carries over to the next Apply.
		/// </summary>
		private bool IsValid()
		{
			bool valid = this.IsValidGeneral();
			valid = this.IsValidDirectories() ? valid : false;
			valid = this.IsValidAuthorization() ? valid : false;
			valid = this.IsValidClients() ? valid : false;

			StringBuilder errorString = new StringBuilder(100);
			while ( this.errorMessages.Count > 0 )
			{
				errorString.Append(" - " + (string) this.errorMessages.Dequeue() + "\r\n");
			}
			if ( ! valid )
			{
				MessageBox.Show("The values could not be saved because some values are invalid.  Please look over the messages below and correct any appropriate values:\r\n\r\n " + errorString.ToString(), "Invalid Values");
			}

			return valid;
		}

		/// <summary>
		/// The key is checked only if some segment has non-blank text, and the segments are joined
		/// with hyphens for KeyManager.KeyIsValid. The VMAID may be blank, but if present it must
		/// be 4 to 10 characters: "abc" fails with a length message.
		/// </summary>
		private bool IsValidAuthorization()
		{
			bool valid = true;
			if ( licenseKey1.Text != null && licenseKey1.Text.Trim().Length != 0 || licenseKey2.Text != null && licenseKey2.Text.Trim().Length != 0 || licenseKey3.Text != null && licenseKey3.Text.Trim().Length != 0 || licenseKey4.Text != null && licenseKey4.Text.Trim().Length != 0 )
			{
				valid = KeyManager.KeyIsValid(this.licenseKey1.Text + "-" + this.licenseKey2.Text + "-" + this.licenseKey3.Text + "-" + this.licenseKey4.Text);
			}
			if ( !valid )
			{
				this.errorMessages.Enqueue("The license key provided is not valid.");
			}

			valid = this.ValidateValue("VMAID", this.licenseVmaid.Text, true, typeof(string), 4, 10) ? valid : false;
			return valid;
		}

		/// <summary>
		/// The first check requires a client name. In each later line "guard &amp;&amp; !check ?
		/// false : valid", a check counts only when its guard holds: keyword and friendly name may
		/// be blank for the Default client, and each numeric and template check is gated on its own
		/// control's color. The template folder is translated and must exist as a directory.
		/// </summary>
		private bool IsValidClients()
		{
			bool valid= this.ValidateValue("Client Name", this.clientName.Text);
			valid = this.currentClientName != "Default" && !this.ValidateValue("User-Agent Keyword", this.clientUserAgentKeyword.Text, false) ? false : valid;
			valid = this.currentClientName != "Default" && !this.ValidateValue("Friendly Name", this.clientFriendlyName.Text, false) ? false : valid;
			valid = this.clientWidth.ForeColor != Color.Blue && !this.ValidateValue("Width", this.clientWidth.Text, true, typeof(int)) ? false : valid;
			valid = this.clientHeight.ForeColor != Color.Blue && !this.ValidateValue("Height", this.clientHeight.Text, true, typeof(int)) ? false : valid;
			valid = this.clientTemplateRoot.ForeColor != Color.Blue && !this.ValidateFSOValue("Template Folder", this.clientTemplateRoot.Text, false, true, false, true) ? false : valid;
			valid = this.clientDirectoryMaxPerPage.ForeColor != Color.Blue && !this.ValidateValue("Max Folders Per Page", this.clientDirectoryMaxPerPage.Text, true, typeof(int)) ? false : valid;
			valid = this.clientFileMaxPerPage.ForeColor != Color.Blue && !this.ValidateValue("Max Files Per Page", this.clientFileMaxPerPage.Text, true, typeof(int)) ? false : valid;
			valid = this.clientEnableFolderCounts.ForeColor == Color.Blue || this.ValidateValue("Enable File Counts", this.clientEnableFolderCounts.Checked.ToString(), true, typeof(bool)) ? valid : false;
			return valid;
		}

		/// <summary>
		/// Both folders are translated, required, and must exist as directories.
		/// </summary>
		private bool IsValidDirectories()
		{
			bool valid = this.ValidateFSOValue("Web Root Directory", this.standardDirsWwwRoot.Text, false, true, false, true);
			valid = this.ValidateFSOValue("Error Directory", this.standardDirsErrorDir.Text, false, true, false, true) ? valid : false;
			return valid;
		}

		/// <summary>
		/// Port must convert to an int from 1 to 65535 and chunk size from 1 to 999999. For the log
		/// file only its folder must exist: "C:\logs\server.log" checks "C:\logs", so a log file
		/// not yet created passes.
		/// </summary>
		private bool IsValidGeneral()
		{
			bool valid = this.ValidateValue("Port", this.webPort.Text, false, typeof(int), 1, 65535);
			valid = this.ValidateValue("Default Content Type", this.defaultContentType.Text, false) ? valid : false;
			valid = this.ValidateValue("Chunk Size", this.responseChunkSize.Text, false, typeof(int), 1, 999999) ? valid : false;
			valid = this.ValidateFSOValue("Log File", this.debugLogFile.Text, true, true, false, true, true) ? valid : false;
			return valid;
		}

		private bool ValidateFSOValue(string name, string value, bool file)
		{
			return this.ValidateFSOValue(name, value, file, false, false, false, false);
		}

		private bool ValidateFSOValue(string name, string value, bool file, bool translate)
		{
			return this.ValidateFSOValue(name, value, file, translate, false, false, false);
		}

		private bool ValidateFSOValue(string name, string value, bool file, bool translate, bool canBeNull)
		{
			return this.ValidateFSOValue(name, value, file, translate, canBeNull, false, false);
		}

		private bool ValidateFSOValue(string name, string value, bool file, bool translate, bool canBeNull, bool mustExist)
		{
			return this.ValidateFSOValue(name, value, file, translate, canBeNull, mustExist, false);
		}

		/// <summary>
		/// The value is translated before the blank check, so the error message shows the
		/// translated path. Existence is tested only when the value is non-blank, and it can fail
		/// the check only when mustExist is set.
		/// </summary>
		private bool ValidateFSOValue(string name, string value, bool file, bool translate, bool canBeNull, bool mustExist, bool parent)
		{
			if ( translate )
			{
				value = this.settingsManager.Translator.TranslateValue(value);
			}
			bool valid = this.ValidateValue(name, value);
			if ( valid )
			{
				bool exists = false;
				if ( parent )
				{
					exists = new DirectoryInfo(value).Parent.Exists;
				}
				else if ( file )
				{
					exists = File.Exists(value);
				}
				else
				{
					exists = Directory.Exists(value);
				}
				valid = exists || !mustExist;
				if ( ! valid )
				{
					this.errorMessages.Enqueue("The " + name + " path \"" + value + "\" does not exist.");
				}
			}

			return valid;
		}

		private bool ValidateValue(string name, string value)
		{
			return this.ValidateValue(name, value, false, null, 0, 0);
		}

		private bool ValidateValue(string name, string value, bool canBeNull)
		{
			return this.ValidateValue(name, value, canBeNull, null, 0, 0);
		}

		private bool ValidateValue(string name, string value, bool canBeNull, System.Type valueType)
		{
			return this.ValidateValue(name, value, canBeNull, valueType, 0, 0);
		}

		/// <summary>
		/// Blank values pass only with canBeNull and then skip type checks. Otherwise
		/// Convert.ChangeType tests the type, and a range applies only when maxValue is above 0.
		/// "70000" for Port converts but fails the 1 to 65535 range; "abc" fails conversion with "A
		/// Int32 was expected". For strings the range applies to length.
		/// </summary>
		private bool ValidateValue(string name, string value, bool canBeNull, System.Type valueType, int minValue, int maxValue)
		{
			bool blank = value == null || value.Trim().Length == 0;
			bool valid = !blank ? true : canBeNull;
			if ( !valid )
			{
				this.errorMessages.Enqueue(name + " cannot be blank.");
			}
			object newValue = null;
			if ( valid && !blank && valueType != null )
			{
				try
				{
					newValue = System.Convert.ChangeType(value, valueType);
				}
				catch
				{
					valid = false;
				}
				if ( !valid )
				{
					this.errorMessages.Enqueue("The value of " + name + " is incorrect.  A " + valueType.Name + " was expected.");
				}
			}
			if ( valid && !blank && valueType != null && maxValue > 0 )
			{
				if ( valueType.Name == "Int32" )
				{
					valid = (int) newValue >= minValue && (int) newValue <= maxValue;
					if ( !valid )
					{
						this.errorMessages.Enqueue(name + " must be between " + minValue.ToString() + " and " + maxValue.ToString() + ".");
					}
				}
				else
				{
					valid = newValue.ToString().Length >= minValue && newValue.ToString().Length <= maxValue;
					if ( !valid )
					{
						this.errorMessages.Enqueue(name + " must be between " + minValue.ToString() + " and " + maxValue.ToString() + " characters long.");
					}
				}
			}
			return valid;
		}

		#endregion

		#region [ Settings UI Methods ]

		/// <summary>
		/// A new ToolTip is made on every PopulateForm. AutoPopDelay is in milliseconds, so the
		/// long help texts stay visible for 10 seconds.
		/// </summary>
		private void SetToolTips()
		{
			this.toolTipManager = new ToolTip();
			this.toolTipManager.AutoPopDelay = 10000;
			this.SetToolTipsGeneral();
			this.SetToolTipsDirectories();
			this.SetToolTipsAuthorization();
			this.SetToolTipsClients();
		}

		private void SetToolTipsAuthorization()
		{
			string license = "The license key for additional features.  No license key is required for basic functionality, but one must be present for specific media access.";
			this.toolTipManager.SetToolTip(this.licenseKey1, license);
			this.toolTipManager.SetToolTip(this.licenseKey2, license);
			this.toolTipManager.SetToolTip(this.licenseKey3, license);
			this.toolTipManager.SetToolTip(this.licenseKey4, license);
			this.toolTipManager.SetToolTip(this.authorizationPurchase, "Goes to the CalnoVik purchase page.");
			this.toolTipManager.SetToolTip(this.licenseVmaid, "If this value is present, connected browsers must use this ID to access most resources on the media server.  To see how it is used view the url on the General tab.");
			this.toolTipManager.SetToolTip(this.vmaidFileTypes, "File types listed cannot be accessed when a VMAID is required but not provided on the connecting browser.");
			this.toolTipManager.SetToolTip(this.vmaidFileTypesAddNew, "A file type to be added to the list of required file types by clicking the Add button.");
		}

		private void SetToolTipsClients()
		{
			this.toolTipManager.SetToolTip(this.currentClient, "Displays the information for the selected client.\r\n\r\nIf the client name is \"Default\" all settings apply to all clients, except where the values are overriden by specific clients.\r\n\r\nIf a specific client is chosen, the settings provided by that client are displayed in black, and those not provided but provided by the default are displayed in blue.");
			this.toolTipManager.SetToolTip(this.clientName, "The name of the client browser.");
			this.toolTipManager.SetToolTip(this.clientUserAgentKeyword, "The keyword or phrase that exists in the connected browser's user-agent header that distinguishes this client.");
			this.toolTipManager.SetToolTip(this.clientFriendlyName, "The more user-friendly name used for the client browser.");
			this.toolTipManager.SetToolTip(this.clientWidth, "The width to which to resize the content for the connected browser");
			this.toolTipManager.SetToolTip(this.clientHeight, "The height to which to resize the content for the connected browser");
			this.toolTipManager.SetToolTip(this.clientActiveTheme, "Themes define the overall look for the connected browser.  This is the theme that will be used for the connected browser.");
			this.toolTipManager.SetToolTip(this.clientAvailableThemes, "This list does not change any settings.  Use it to preview a theme without changing the active theme.");
			this.toolTipManager.SetToolTip(this.clientFileTypes, "The patterns for files that are associated with a particular type of file and the associated patterns of image files that are used as thumbnails for those file types.");
			this.SetToolTipsPath(this.clientTemplateRoot, LocuraConfiguration.ToolTipClientTemplateRoot);
			this.toolTipManager.SetToolTip(this.clientSelectedTemplate, "Templates are the engine for pages.  They do the work of reading through folders and putting together a layout.  Deciding on a template defines the way your pages operate and look.  This option allows you to select which template is active.");
			this.toolTipManager.SetToolTip(this.clientDirectoryMaxPerPage, "Certain browsers, especially on mobile platforms, can only support so much information.  Use this option to limit the number of folders within a folder that will be displayed.");
			this.toolTipManager.SetToolTip(this.clientFileMaxPerPage, "Certain browsers, especially on mobile platforms, can only support so much information.  Use this option to limit the number of files within a folder that will be displayed.");
			this.toolTipManager.SetToolTip(this.clientEnableFolderCounts, "Enables the ability to see the number of matching files in folders.  This setting does not guarantee the file count will be displayed as individual templates must implement this feature.  WARNING: Enabling this feature on large media collections could cause long delays or even timeouts.");
			this.toolTipManager.SetToolTip(this.clientRandomizeMax, "The maximum number of files allowed at which point the results are randomized.  If blank, the value is unlimited.  If a number exists, any number of files present below that number will be listed normally.  If the number of files that exist are equal to or greater than that number, a random selection of files will be choosen equal to the number specified.");
		}

		private void SetToolTipsDirectories()
		{
			this.SetToolTipsPath(this.standardDirsWwwRoot, LocuraConfiguration.ToolTipStandardWwwRoot);
			this.SetToolTipsPath(this.standardDirsErrorDir, LocuraConfiguration.ToolTipStandardErrorDir);
			this.toolTipManager.SetToolTip(this.virtualDirs, "Directories that can be accessed through the media server even though they do not exist in the web site itself.");
		}

		private void SetToolTipsGeneral()
		{
			this.toolTipManager.SetToolTip(this.webPort, "The port on which the media server runs.  Use 80 if no other web server exists on this machine, otherwise use a value other than 80, preferably between 1000 and 10000.");
			this.toolTipManager.SetToolTip(this.defaultContentType, "The default content type if none is available for a selected resource, such as a web page.");
			this.toolTipManager.SetToolTip(this.responseChunkSize, "The number of bytes read in memory before sending large files to a connected browser.  Larger numbers will require more memory on this machine.");
			this.toolTipManager.SetToolTip(this.debugShowErrorDetail, "When to show more detail if an error occurs.  A connected browser will always see a summary message.  To decide if more detail is provided to the connected browser choose one of the following:\r\n\r\nNever: Never show more detail\r\nAlways: Always show more detail\r\nLocalOnly: Only show more detail for a browser on this machine");
			this.SetToolTipsPath(this.debugLogFile, LocuraConfiguration.ToolTipDebugLogFile);
			this.toolTipManager.SetToolTip(this.debugLogConnections, "Check this box to log all connections to the media server.");
			this.toolTipManager.SetToolTip(this.url, "The address you must put in your browser to access the media server from within your network.");
		}

		/// <summary>
		/// Shows the value after Translator.TranslateValue, so the tooltip reports the path the
		/// service will resolve, not the raw text.
		/// </summary>
		private void SetToolTipsPath(Control control, string text)
		{
			this.toolTipManager.SetToolTip(control, text + "\r\n\r\nCurrent Value: " + this.settingsManager.Translator.TranslateValue(control.Text));
		}

		/// <summary>
		/// Clients load last; selecting the Default client there loads theme and template values
		/// into combos that the earlier steps have already filled.
		/// </summary>
		private void LoadConfigurations()
		{
			this.LoadConfigurationsGeneral();
			this.LoadConfigurationsDirectories();
			this.LoadConfigurationsAuthorization();
			this.LoadConfigurationsClients();
		}

		/// <summary>
		/// The key is split on hyphens and loaded only if it has exactly four segments; otherwise
		/// the boxes keep their text. The VMAID list is rebuilt from the vmaId nodes.
		/// </summary>
		private void LoadConfigurationsAuthorization()
		{
			Settings authorization = this.settingsManager.GetSettings("//system/server", null, "license");
			string key = (string) authorization.GetValue("key", true);
			if ( key != null )
			{
				string[] segments = key.Split('-');
				if ( segments.Length == 4 )
				{
					this.PopulateControlWithInitialValue(this.licenseKey1, segments[0]);
					this.PopulateControlWithInitialValue(this.licenseKey2, segments[1]);
					this.PopulateControlWithInitialValue(this.licenseKey3, segments[2]);
					this.PopulateControlWithInitialValue(this.licenseKey4, segments[3]);
				}
			}

			this.PopulateControlWithInitialValue(this.licenseVmaid, (string) authorization.GetValue("vmaid", true));
			
			SettingsList requiredContent = this.settingsManager.GetSettingsList("//system/server/vmaId");
			this.vmaidFileTypes.Items.Clear();
			foreach ( Settings setting in requiredContent )
			{
				this.vmaidFileTypes.Items.Add(setting["fileType"]);
			}

			this.EnableListButtons(this.vmaidFileTypes.SelectedItems.Count, this.vmaidFileTypesAddNew, this.vmaidFileTypesAdd, null, this.vmaidFileTypesRemove);
		}

		/// <summary>
		/// Virtual folder rows are rebuilt from the settings, and the button states are reset
		/// because the list starts with no selection.
		/// </summary>
		private void LoadConfigurationsDirectories()
		{
			this.PopulateControlWithInitialValue(this.standardDirsWwwRoot, (string) this.settingsManager.GetSettings("//system/server/standardDirs", null, "wwwroot").GetValue("path", true));
			this.PopulateControlWithInitialValue(this.standardDirsErrorDir, (string) this.settingsManager.GetSettings("//system/server/standardDirs", null, "errorDir").GetValue("path", true));

			SettingsList dirs = this.settingsManager.GetSettingsList("//system/server/virtualDirs");
			this.virtualDirs.Items.Clear();
			foreach ( Settings dir in dirs )
			{
				string[] item = new string[2];
				item[0] = (string) dir.GetValue("directoryName", true);
				item[1] = (string) dir.GetValue("path", true);
				this.virtualDirs.Items.Add(new ListViewItem(item));
			}

			this.EnableListButtons(this.virtualDirs.SelectedIndices.Count, null, this.virtualDirsAdd, this.virtualDirsEdit, this.virtualDirsRemove);
		}

		/// <summary>
		/// The Show Detail choices come from the ShowErrorDetailTypes enum names, and the stored
		/// value is matched ignoring case; with no match, no entry is selected.
		/// </summary>
		private void LoadConfigurationsGeneral()
		{
			Settings settings = this.settingsManager.GetSettings("//system", null, "server");
			this.PopulateControlWithInitialValue(this.webPort, (string) settings.GetValue("webPort", true));
			this.PopulateControlWithInitialValue(this.defaultContentType, (string) settings.GetValue("defaultContentType", true));
			this.PopulateControlWithInitialValue(this.responseChunkSize, (string) settings.GetValue("responseChunkSize", true));

			Settings debug = this.settingsManager.GetSettings("//system/server", null, "debug");
			this.PopulateControlWithInitialValue(this.debugLogFile, (string) debug.GetValue("logFile", true));
			this.debugLogConnections.Checked = ((string) debug.GetValue("logConnections", true)).ToLower() == "true";
			string detailInitial = ((string) debug.GetValue("showErrorDetail", true)).ToLower();
			this.debugShowErrorDetail.Items.Clear();
			foreach( string type in System.Enum.GetNames(typeof(ShowErrorDetailTypes)) )
			{
				int index = this.debugShowErrorDetail.Items.Add(type);
				if ( ((string) this.debugShowErrorDetail.Items[index]).ToLower() == detailInitial )
				{
					this.debugShowErrorDetail.SelectedIndex = index;
				}
			}
		}

		/// <summary>
		/// Adding items with populatingClients set means selecting "default" raises
		/// SelectedIndexChanged only to load that client, never to save. With no Default entry
		/// nothing is selected, and the client tab stays empty.
		/// </summary>
		private void LoadConfigurationsClients()
		{
			this.populatingClients = true;
			Settings clients = this.settingsManager.GetSettings("//system", null, "clients");
			this.currentClient.Items.Clear();
			foreach ( Settings settings in clients.ChildList )
			{
				int index = this.currentClient.Items.Add(settings.GetValue("name", true));
				if ( ((string) this.currentClient.Items[index]).ToLower() == "default" )
				{
					this.currentClient.SelectedIndex = index;
				}
			}
			this.populatingClients = false;
		}

		/// <summary>
		/// Clears the client fields, then makes one pass over all client nodes. The Default node
		/// fills blue values when another client is chosen, and the matching node overrides them in
		/// black. Name and keyword are disabled for Default, so that entry cannot be renamed.
		/// </summary>
		private void LoadConfigurationsCurrentClient()
		{
			bool populating = this.populatingClients;
			this.populatingClients = true;

			// clear the initial values
			this.clientName.Text = "";
			this.clientUserAgentKeyword.Text = "";
			this.clientFriendlyName.Text = "";
			this.clientWidth.Text = "";
			this.clientHeight.Text = "";
			this.clientActiveTheme.SelectedIndex = -1;
			this.clientTemplateRoot.Text = "";
			this.clientSelectedTemplate.Items.Clear();
			this.clientDirectoryMaxPerPage.Text = "";
			this.clientFileMaxPerPage.Text = "";
			this.clientEnableFolderCounts.Checked = false;
			this.clientRandomizeMax.Text = "";
			this.clientFileTypes.Items.Clear();

			// find the client
			Settings clients = this.settingsManager.GetSettings("//system", null, "clients");
			foreach ( Settings settings in clients.ChildList )
			{
				string name = settings["name"].ToLower();
				if ( name == "default" || name == this.currentClient.Text.ToLower() )
				{
					bool isDefault = name == "default" && this.currentClient.Text.ToLower() != "default";
					this.SetControlValue(this.clientName, (string) settings.GetValue("name", true), isDefault);
					// Set on every matching pass, so it ends as the last match's name, which is
					// the chosen client when Default comes first.
					this.currentClientName = this.clientName.Text;
					this.SetControlValue(this.clientUserAgentKeyword, (string) settings.GetValue("userAgentKeyword", true), isDefault);
					this.SetControlValue(this.clientFriendlyName, (string) settings.GetValue("friendlyName", true), isDefault);
					this.SetControlValue(this.clientWidth, (string) settings.GetValue("width", true), isDefault);
					this.SetControlValue(this.clientHeight, (string) settings.GetValue("height", true), isDefault);
					this.SetControlValue(this.clientActiveTheme, (string) settings.GetValue("defaultTheme", true), isDefault);
					this.clientAvailableThemes.SelectedIndex = this.clientActiveTheme.SelectedIndex;
					
					this.LoadConfigurationsCurrentClientFileTypes(settings.ChildList, isDefault);
					this.LoadConfigurationsCurrentClientHandlers(settings.ChildList, isDefault);
				}
			}

			this.clientName.Enabled = this.currentClient.Text.ToLower() != "default";
			this.clientUserAgentKeyword.Enabled = this.currentClient.Text.ToLower() != "default";

			this.populatingClients = populating;
		}

		/// <summary>
		/// Merges file types by name, ignoring case: Default's rows arrive blue, and a client row
		/// with the same name replaces that row's cells and turns it black. New names are appended.
		/// Only the first fileTypes node is read.
		/// </summary>
		private void LoadConfigurationsCurrentClientFileTypes(SettingsList clientChildList, bool defaultValue)
		{
			// the types
			foreach( Settings fileTypes in clientChildList )
			{
				if ( fileTypes.Name == "fileTypes" )
				{
					foreach( Settings fileType in fileTypes.ChildList )
					{
						string[] values = new string[3];
						values[0] = fileType.Name;
						values[1] = (string) fileType.GetValue("filePattern", true);
						values[2] = (string) fileType.GetValue("thumbnailFilePattern", true);
						ListViewItem item = new ListViewItem(values);
						item.ForeColor = this.GetClientControlColor(defaultValue);
						bool found = false;
						foreach( ListViewItem existing in this.clientFileTypes.Items )
						{
							if ( existing.Text.ToLower() == fileType.Name.ToLower() )
							{
								found = true;
								existing.ForeColor = item.ForeColor;
								for ( int index = 0; index < existing.SubItems.Count; ++index )
								{
									// The cells are replaced in place so the row keeps its
									// position in the list.
									existing.SubItems[index] = item.SubItems[index];
								}
							}
						}
						if ( ! found )
						{
							this.clientFileTypes.Items.Add(item);
						}
					}
					break;
				}
			}

			this.EnableListButtons(this.clientFileTypes.SelectedIndices.Count, null, this.clientFileTypesAdd, this.clientFileTypesEdit, this.clientFileTypesRemove);
		}

		/// <summary>
		/// Handler names match ignoring case. The template list is rebuilt from the new root before
		/// selectedTemplate is applied, so SetControlValue can find that name in the combo.
		/// </summary>
		private void LoadConfigurationsCurrentClientHandlers(SettingsList clientChildList, bool defaultValue)
		{
			foreach ( Settings handlers in clientChildList )
			{
				if ( handlers.Name == "customHandlers" )
				{
					foreach ( Settings handler in handlers.ChildList )
					{
						if ( handler["name"].ToLower() == "folderbrowser" )
						{
							this.SetControlValue(this.clientTemplateRoot, (string) handler.GetValue("templateRoot", true), defaultValue);
							if ( handler["templateRoot"] != null )
							{
								this.PopulateSelectedTemplate();
							}
							this.SetControlValue(this.clientSelectedTemplate, (string) handler.GetValue("selectedTemplate", true), defaultValue);
							this.SetControlValue(this.clientDirectoryMaxPerPage, (string) handler.GetValue("directoryMaxPerPage", true), defaultValue);
							this.SetControlValue(this.clientFileMaxPerPage, (string) handler.GetValue("fileMaxPerPage", true), defaultValue);
							this.SetControlValue(this.clientEnableFolderCounts, (string) handler.GetValue("enableFolderCounts", true), defaultValue);
						}
						else if ( handler["name"].ToLower() == "rssbuilder" )
						{
							this.SetControlValue(this.clientRandomizeMax, (string) handler.GetValue("randomizeMax", true), defaultValue);
						}
					}
					break;
				}
			}
		}

		/// <summary>
		/// Every tab is copied into the in-memory tree first, then written in one call, reread so
		/// the manager matches the file, and a restart is offered.
		/// </summary>
		private void SaveConfigurations()
		{
			this.SaveConfigurationsGeneral();
			this.SaveConfigurationsDirectories();
			this.SaveConfigurationsAuthorization();
			this.SaveConfigurationsCurrentClient();
			this.settingsManager.WriteSettings(this.parser);
			this.ReadConfigurationData();
			this.RestartService();
		}

		/// <summary>
		/// A key is written only when all four segments are filled; otherwise the stored key stays.
		/// The VMAID is always written, so a blank box clears it. The vmaId list is rebuilt from
		/// scratch.
		/// </summary>
		private void SaveConfigurationsAuthorization()
		{
			Settings authorization = this.settingsManager.GetSettings("//system/server", null, "license");
			if ( this.licenseKey1.Text.Length > 0 && this.licenseKey2.Text.Length > 0 && this.licenseKey3.Text.Length > 0 && this.licenseKey4.Text.Length > 0 )
			{
				authorization["key"] = this.licenseKey1.Text + "-" + this.licenseKey2.Text + "-" + this.licenseKey3.Text + "-" + this.licenseKey4.Text;
			}

			authorization["vmaid"] = this.licenseVmaid.Text;
			SettingsList requiredContent = this.settingsManager.GetSettingsList("//system/server/vmaId");
			requiredContent.Clear();
			foreach ( string type in this.vmaidFileTypes.Items )
			{
				Settings setting = new Settings("requiredType");
				setting.Add("fileType", type);
				requiredContent.Add(setting);
			}
		}

		/// <summary>
		/// Standard folders keep a trailing backslash because PopulateLists and the theme preview
		/// append names to them directly; virtual folder nodes are recreated from the list rows.
		/// </summary>
		private void SaveConfigurationsDirectories()
		{
			this.settingsManager.GetSettings("//system/server/standardDirs", null, "wwwroot")["path"] = CorrectPath(this.standardDirsWwwRoot.Text, true);
			this.settingsManager.GetSettings("//system/server/standardDirs", null, "errorDir")["path"] = CorrectPath(this.standardDirsErrorDir.Text, true);

			SettingsList dirs = this.settingsManager.GetSettingsList("//system/server/virtualDirs");
			dirs.Clear();
			foreach ( ListViewItem item in this.virtualDirs.Items )
			{
				Settings dir = new Settings("virtualDir");
				dir.Add("directoryName", item.SubItems[0].Text);
				dir.Add("path", item.SubItems[1].Text);
				dirs.Add(dir);
			}
		}

		/// <summary>
		/// logConnections is written as "True" or "False"; the loader lowercases before comparing,
		/// so either case reads back.
		/// </summary>
		private void SaveConfigurationsGeneral()
		{
			Settings server = this.settingsManager.GetSettings("//system", null, "server");
			server["webPort"] = this.webPort.Text;
			server["defaultContentType"] = this.defaultContentType.Text;
			server["responseChunkSize"] = this.responseChunkSize.Text;

			Settings debug = this.settingsManager.GetSettings("//system/server", null, "debug");
			debug["logFile"] = this.debugLogFile.Text;
			debug["logConnections"] = this.debugLogConnections.Checked.ToString();
			debug["showErrorDetail"] = this.debugShowErrorDetail.Text;
		}

		/// <summary>
		/// Finds the node by currentClientName, ignoring case. A rename also updates the matching
		/// combo entry, compared exactly. No node means the client was added by AddClient, so a new
		/// node named after the client is attached first.
		/// </summary>
		private void SaveConfigurationsCurrentClient()
		{
			bool found = false;
			Settings clients = this.settingsManager.GetSettings("//system", null, "clients");
			foreach ( Settings settings in clients.ChildList )
			{
				string name = settings["name"].ToLower();
				if ( name == this.currentClientName.ToLower() )
				{
					if ( this.currentClientName != this.clientName.Text )
					{
						for ( int index = 0; index < this.currentClient.Items.Count; ++index )
						{
							if ( (string) this.currentClient.Items[index] == this.currentClientName )
							{
								this.currentClient.Items[index] = this.clientName.Text;
								break;
							}
						}
						this.currentClientName = this.clientName.Text;
					}
					this.SaveConfigurationsCurrentClientInfo(settings);
					found = true;
					break;
				}
			}
			if ( !found )
			{
				Settings settings = new Settings(this.clientName.Text, this.clientName.Text + " Specific Settings");
				this.settingsManager.AttachSettings(settings, clients.ChildList);
				this.SaveConfigurationsCurrentClientInfo(settings);
			}
		}

		/// <summary>
		/// The template root is stored with a trailing backslash through the override value.
		/// </summary>
		private void SaveConfigurationsCurrentClientHandlerFolderBrowser(Settings handler)
		{
			this.SetSettingValue(this.clientTemplateRoot, handler, "templateRoot", this.CorrectPath(this.clientTemplateRoot.Text, true));
			this.SetSettingValue(this.clientSelectedTemplate, handler, "selectedTemplate");
			this.SetSettingValue(this.clientDirectoryMaxPerPage, handler, "directoryMaxPerPage");
			this.SetSettingValue(this.clientFileMaxPerPage, handler, "fileMaxPerPage");
			this.SetSettingValue(this.clientEnableFolderCounts, handler, "enableFolderCounts");
		}

		/// <summary>
		/// Existing folderBrowser and rssBuilder nodes are updated in place. A customHandlers
		/// container and missing handler nodes are created only when a folder-browser or RSS field
		/// holds a black, non-empty value. New nodes are named "folderBrowser" and "RssBuilder";
		/// lookups lowercase the names, so their case does not matter on reload.
		/// </summary>
		private void SaveConfigurationsCurrentClientHandlers(SettingsList clientChildList)
		{
			bool folderBrowserExisted = false;
			bool rssBuilderExisted = false;
			Settings handlers = null;
			foreach ( Settings section in clientChildList )
			{
				if ( section.Name == "customHandlers" )
				{
					handlers = section;
					foreach ( Settings customHandler in section.ChildList )
					{
						if ( customHandler["name"].ToLower() == "folderbrowser" )
						{
							folderBrowserExisted = true;
							this.SaveConfigurationsCurrentClientHandlerFolderBrowser(customHandler);
						}
						else if ( customHandler["name"].ToLower() == "rssbuilder" )
						{
							rssBuilderExisted = true;
							this.SaveConfigurationsCurrentClientHandlerRSSBuilder(customHandler);
						}
					}
					break;
				}
			}
			bool hasFolderBrowserValue = this.ControlHasValue(this.clientTemplateRoot) || this.ControlHasValue(this.clientSelectedTemplate) || this.ControlHasValue(this.clientDirectoryMaxPerPage) || this.ControlHasValue(this.clientFileMaxPerPage) || this.ControlHasValue(this.clientEnableFolderCounts);
			bool hasRssBuilderValue = this.ControlHasValue(this.clientRandomizeMax);
			if ( handlers == null && (hasFolderBrowserValue || hasRssBuilderValue) )
			{
				handlers = new Settings("customHandlers", "Special client specific stuff for the custom handlers.");
				this.settingsManager.AttachSettings(handlers, clientChildList);
			}
			if ( !folderBrowserExisted )
			{
				if ( hasFolderBrowserValue )
				{
					Settings handler = new Settings("customHandler");
					this.settingsManager.AttachSettings(handler, handlers.ChildList);
					handler["name"] = "folderBrowser";
					this.SaveConfigurationsCurrentClientHandlerFolderBrowser(handler);
				}
			}
			if ( !rssBuilderExisted )
			{
				if ( hasRssBuilderValue )
				{
					Settings handler = new Settings("customHandler");
					this.settingsManager.AttachSettings(handler, handlers.ChildList);
					handler["name"] = "RssBuilder";
					this.SaveConfigurationsCurrentClientHandlerRSSBuilder(handler);
				}
			}
		}

		/// <summary>
		/// Writes only the client's own black rows, leaving blue rows to Default. When there are
		/// none, the whole child list is cleared; this runs before the handler save in
		/// SaveConfigurationsCurrentClientInfo, so handler nodes are rebuilt afterwards from the
		/// controls that hold values.
		/// </summary>
		private void SaveConfigurationsCurrentFileTypes(SettingsList clientChildList)
		{
			// only save if there are black values
			bool anyBlackValues = false;
			foreach ( ListViewItem item in this.clientFileTypes.Items )
			{
				if ( item.ForeColor == Color.Black )
				{
					anyBlackValues = true;
					break;
				}
			}
			if ( !anyBlackValues )
			{
				clientChildList.Clear();
				return;
			}

			Settings fileTypes = null;
			foreach ( Settings section in clientChildList )
			{
				if ( section.Name == "fileTypes" )
				{
					fileTypes = section;
					break;
				}
			}
			if ( fileTypes == null )
			{
				fileTypes = new Settings("fileTypes", "File system information");
				clientChildList.Add(fileTypes);
			}
			// The node's children are rebuilt from scratch, so rows removed in the list disappear
			// from the file; blank pattern cells add no attribute.
			fileTypes.ChildList.Clear();
			foreach( ListViewItem item in this.clientFileTypes.Items )
			{
				if ( item.ForeColor == Color.Black )
				{
					Settings fileType = new Settings(item.SubItems[0].Text);
					if ( item.SubItems[1].Text != null && item.SubItems[1].Text.Trim().Length > 0 )
					{
						fileType.Add("filePattern", item.SubItems[1].Text);
					}
					if ( item.SubItems[2].Text != null && item.SubItems[2].Text.Trim().Length > 0 )
					{
						fileType.Add("thumbnailFilePattern", item.SubItems[2].Text);
					}
					fileTypes.ChildList.Add(fileType);
				}
			}
		}

		private void SaveConfigurationsCurrentClientHandlerRSSBuilder(Settings handler)
		{
			this.SetSettingValue(this.clientRandomizeMax, handler, "randomizeMax");
		}

		/// <summary>
		/// File types are saved before handlers because the file-type step may clear the child list
		/// that the handler step then rebuilds.
		/// </summary>
		private void SaveConfigurationsCurrentClientInfo(Settings clientSettings)
		{
			this.SetSettingValue(this.clientName, clientSettings, "name");
			this.SetSettingValue(this.clientUserAgentKeyword, clientSettings, "userAgentKeyword");
			this.SetSettingValue(this.clientFriendlyName, clientSettings, "friendlyName");
			this.SetSettingValue(this.clientWidth, clientSettings, "width");
			this.SetSettingValue(this.clientHeight, clientSettings, "height");
			this.SetSettingValue(this.clientActiveTheme, clientSettings, "defaultTheme");

			this.SaveConfigurationsCurrentFileTypes(clientSettings.ChildList);
			this.SaveConfigurationsCurrentClientHandlers(clientSettings.ChildList);
		}

		private string Url
		{
			get
			{
				string url = null;
				System.Net.IPAddress[] localIpAddresses = System.Net.Dns.GetHostEntry(System.Environment.MachineName).AddressList;
				foreach( System.Net.IPAddress address in localIpAddresses )
				{
					if ( address.ToString() != "127.0.0.1" && ! address.IsIPv6LinkLocal )
					{
						url = address.ToString();
						break;
					}
				}
				if ( url == null )
				{
					url = "127.0.0.1";
				}
				if ( this.webPort.Text != "80" )
				{
					url += ":" + this.webPort.Text;
				}
				url = "http://" + url + "/media";
				if ( this.licenseVmaid.Text.Length > 0 )
				{
					url += "?vmaid=" + this.licenseVmaid.Text;
				}

				return url;
			}
		}

		#endregion
	}
}
