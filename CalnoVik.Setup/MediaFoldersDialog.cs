/*
 * The installer's first dialog: the folders served by the photo, audio and video virtual
 * directories, and a folder for a "file" virtual directory, which is left empty when none is
 * wanted. OK moves the installer's wizard on, Cancel moves it back.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace CalnoVik.Setup
{
	public class MediaFoldersDialog : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label photoLabel;
		private System.Windows.Forms.TextBox photoFolder;
		private System.Windows.Forms.Label audioLabel;
		private System.Windows.Forms.TextBox audioFolder;
		private System.Windows.Forms.Label videoLabel;
		private System.Windows.Forms.TextBox videoFolder;
		private System.Windows.Forms.Label fileLabel;
		private System.Windows.Forms.TextBox fileFolder;
		private System.Windows.Forms.Button ok;
		private System.Windows.Forms.Button cancel;

		private System.ComponentModel.Container components = null;

		public MediaFoldersDialog()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.photoLabel = new System.Windows.Forms.Label();
			this.photoFolder = new System.Windows.Forms.TextBox();
			this.audioLabel = new System.Windows.Forms.Label();
			this.audioFolder = new System.Windows.Forms.TextBox();
			this.videoLabel = new System.Windows.Forms.Label();
			this.videoFolder = new System.Windows.Forms.TextBox();
			this.fileLabel = new System.Windows.Forms.Label();
			this.fileFolder = new System.Windows.Forms.TextBox();
			this.ok = new System.Windows.Forms.Button();
			this.cancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// photoLabel
			// 
			this.photoLabel.Location = new System.Drawing.Point(16, 16);
			this.photoLabel.Name = "photoLabel";
			this.photoLabel.Size = new System.Drawing.Size(328, 16);
			this.photoLabel.Text = "Photo folder";
			// 
			// photoFolder
			// 
			this.photoFolder.Location = new System.Drawing.Point(16, 32);
			this.photoFolder.Name = "photoFolder";
			this.photoFolder.Size = new System.Drawing.Size(328, 20);
			this.photoFolder.TabIndex = 0;
			// 
			// audioLabel
			// 
			this.audioLabel.Location = new System.Drawing.Point(16, 64);
			this.audioLabel.Name = "audioLabel";
			this.audioLabel.Size = new System.Drawing.Size(328, 16);
			this.audioLabel.Text = "Audio folder";
			// 
			// audioFolder
			// 
			this.audioFolder.Location = new System.Drawing.Point(16, 80);
			this.audioFolder.Name = "audioFolder";
			this.audioFolder.Size = new System.Drawing.Size(328, 20);
			this.audioFolder.TabIndex = 1;
			// 
			// videoLabel
			// 
			this.videoLabel.Location = new System.Drawing.Point(16, 112);
			this.videoLabel.Name = "videoLabel";
			this.videoLabel.Size = new System.Drawing.Size(328, 16);
			this.videoLabel.Text = "Video folder";
			// 
			// videoFolder
			// 
			this.videoFolder.Location = new System.Drawing.Point(16, 128);
			this.videoFolder.Name = "videoFolder";
			this.videoFolder.Size = new System.Drawing.Size(328, 20);
			this.videoFolder.TabIndex = 2;
			// 
			// fileLabel
			// 
			this.fileLabel.Location = new System.Drawing.Point(16, 160);
			this.fileLabel.Name = "fileLabel";
			this.fileLabel.Size = new System.Drawing.Size(328, 16);
			this.fileLabel.Text = "File folder (leave empty to share no files)";
			// 
			// fileFolder
			// 
			this.fileFolder.Location = new System.Drawing.Point(16, 176);
			this.fileFolder.Name = "fileFolder";
			this.fileFolder.Size = new System.Drawing.Size(328, 20);
			this.fileFolder.TabIndex = 3;
			// 
			// ok
			// 
			this.ok.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.ok.Location = new System.Drawing.Point(176, 208);
			this.ok.Name = "ok";
			this.ok.Size = new System.Drawing.Size(80, 24);
			this.ok.TabIndex = 100;
			this.ok.Text = "OK";
			// 
			// cancel
			// 
			this.cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancel.Location = new System.Drawing.Point(264, 208);
			this.cancel.Name = "cancel";
			this.cancel.Size = new System.Drawing.Size(80, 24);
			this.cancel.TabIndex = 101;
			this.cancel.Text = "Cancel";
			// 
			// MediaFoldersDialog
			// 
			this.AcceptButton = this.ok;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.cancel;
			this.ClientSize = new System.Drawing.Size(360, 246);
			this.Controls.Add(this.photoLabel);
			this.Controls.Add(this.photoFolder);
			this.Controls.Add(this.audioLabel);
			this.Controls.Add(this.audioFolder);
			this.Controls.Add(this.videoLabel);
			this.Controls.Add(this.videoFolder);
			this.Controls.Add(this.fileLabel);
			this.Controls.Add(this.fileFolder);
			this.Controls.Add(this.cancel);
			this.Controls.Add(this.ok);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "MediaFoldersDialog";
			this.ShowInTaskbar = false;
			this.Text = "Locura Personal Media Server Setup - Media Folders";
			this.ResumeLayout(false);

		}
		#endregion

		public string PhotoFolder
		{
			get
			{
				return this.photoFolder.Text;
			}
		}

		public string AudioFolder
		{
			get
			{
				return this.audioFolder.Text;
			}
		}

		public string VideoFolder
		{
			get
			{
				return this.videoFolder.Text;
			}
		}

		public string FileFolder
		{
			get
			{
				return this.fileFolder.Text;
			}
		}
	}
}
