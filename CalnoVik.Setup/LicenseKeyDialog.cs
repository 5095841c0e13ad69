/*
 * The installer's last dialog: the licence key written into the settings file. OK finishes the
 * installer's wizard, Cancel moves it back.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace CalnoVik.Setup
{
	public class LicenseKeyDialog : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label keyLabel;
		private System.Windows.Forms.TextBox key;
		private System.Windows.Forms.Button ok;
		private System.Windows.Forms.Button cancel;

		private System.ComponentModel.Container components = null;

		public LicenseKeyDialog()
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
			this.keyLabel = new System.Windows.Forms.Label();
			this.key = new System.Windows.Forms.TextBox();
			this.ok = new System.Windows.Forms.Button();
			this.cancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// keyLabel
			// 
			this.keyLabel.Location = new System.Drawing.Point(16, 16);
			this.keyLabel.Name = "keyLabel";
			this.keyLabel.Size = new System.Drawing.Size(328, 16);
			this.keyLabel.Text = "License Key";
			// 
			// key
			// 
			this.key.Location = new System.Drawing.Point(16, 32);
			this.key.Name = "key";
			this.key.Size = new System.Drawing.Size(328, 20);
			this.key.TabIndex = 0;
			// 
			// ok
			// 
			this.ok.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.ok.Location = new System.Drawing.Point(176, 64);
			this.ok.Name = "ok";
			this.ok.Size = new System.Drawing.Size(80, 24);
			this.ok.TabIndex = 100;
			this.ok.Text = "OK";
			// 
			// cancel
			// 
			this.cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancel.Location = new System.Drawing.Point(264, 64);
			this.cancel.Name = "cancel";
			this.cancel.Size = new System.Drawing.Size(80, 24);
			this.cancel.TabIndex = 101;
			this.cancel.Text = "Cancel";
			// 
			// LicenseKeyDialog
			// 
			this.AcceptButton = this.ok;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.cancel;
			this.ClientSize = new System.Drawing.Size(360, 102);
			this.Controls.Add(this.keyLabel);
			this.Controls.Add(this.key);
			this.Controls.Add(this.cancel);
			this.Controls.Add(this.ok);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "LicenseKeyDialog";
			this.ShowInTaskbar = false;
			this.Text = "Locura Personal Media Server Setup - License Key";
			this.ResumeLayout(false);

		}
		#endregion

		public string Key
		{
			get
			{
				return this.key.Text;
			}
		}
	}
}
