/*
 * The installer's firewall dialog, shown on Windows XP only: whether the server's exception in the
 * Windows Firewall is enabled. OK moves the installer's wizard on, Cancel moves it back.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace CalnoVik.Setup
{
	public class InternetSettingsDialog : System.Windows.Forms.Form
	{
		private System.Windows.Forms.CheckBox enableFirewallException;
		private System.Windows.Forms.Button ok;
		private System.Windows.Forms.Button cancel;

		private System.ComponentModel.Container components = null;

		public InternetSettingsDialog()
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
			this.enableFirewallException = new System.Windows.Forms.CheckBox();
			this.ok = new System.Windows.Forms.Button();
			this.cancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// enableFirewallException
			// 
			this.enableFirewallException.Checked = true;
			this.enableFirewallException.Location = new System.Drawing.Point(16, 16);
			this.enableFirewallException.Name = "enableFirewallException";
			this.enableFirewallException.Size = new System.Drawing.Size(328, 32);
			this.enableFirewallException.TabIndex = 0;
			this.enableFirewallException.Text = "Let the media server through the Windows Firewall, so other computers can reach it";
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
			// InternetSettingsDialog
			// 
			this.AcceptButton = this.ok;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.cancel;
			this.ClientSize = new System.Drawing.Size(360, 102);
			this.Controls.Add(this.enableFirewallException);
			this.Controls.Add(this.cancel);
			this.Controls.Add(this.ok);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "InternetSettingsDialog";
			this.ShowInTaskbar = false;
			this.Text = "Locura Personal Media Server Setup - Internet Settings";
			this.ResumeLayout(false);

		}
		#endregion

		public bool EnableFirewallException
		{
			get
			{
				return this.enableFirewallException.Checked;
			}
		}
	}
}
