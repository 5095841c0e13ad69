/*
 * The installer's second dialog: the VMAID that access to the media server asks for (blank for
 * none) and the web port, from which Url builds the server's local address. OK moves the
 * installer's wizard on, Cancel moves it back.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace CalnoVik.Setup
{
	public class WebSettingsDialog : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label vmaidLabel;
		private System.Windows.Forms.TextBox vmaid;
		private System.Windows.Forms.Label portLabel;
		private System.Windows.Forms.NumericUpDown port;
		private System.Windows.Forms.Button ok;
		private System.Windows.Forms.Button cancel;

		private System.ComponentModel.Container components = null;

		public WebSettingsDialog()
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
			this.vmaidLabel = new System.Windows.Forms.Label();
			this.vmaid = new System.Windows.Forms.TextBox();
			this.portLabel = new System.Windows.Forms.Label();
			this.port = new System.Windows.Forms.NumericUpDown();
			this.ok = new System.Windows.Forms.Button();
			this.cancel = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.port)).BeginInit();
			this.SuspendLayout();
			// 
			// vmaidLabel
			// 
			this.vmaidLabel.Location = new System.Drawing.Point(16, 16);
			this.vmaidLabel.Name = "vmaidLabel";
			this.vmaidLabel.Size = new System.Drawing.Size(328, 16);
			this.vmaidLabel.Text = "VMAID (leave it blank so access needs no VMAID)";
			// 
			// vmaid
			// 
			this.vmaid.Location = new System.Drawing.Point(16, 32);
			this.vmaid.Name = "vmaid";
			this.vmaid.Size = new System.Drawing.Size(328, 20);
			this.vmaid.TabIndex = 0;
			// 
			// portLabel
			// 
			this.portLabel.Location = new System.Drawing.Point(16, 64);
			this.portLabel.Name = "portLabel";
			this.portLabel.Size = new System.Drawing.Size(328, 16);
			this.portLabel.Text = "Port";
			// 
			// port
			// 
			this.port.Location = new System.Drawing.Point(16, 80);
			this.port.Maximum = new decimal(65535);
			this.port.Minimum = new decimal(1);
			this.port.Name = "port";
			this.port.Size = new System.Drawing.Size(68, 20);
			this.port.TabIndex = 1;
			this.port.Value = new decimal(80);
			// 
			// ok
			// 
			this.ok.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.ok.Location = new System.Drawing.Point(176, 112);
			this.ok.Name = "ok";
			this.ok.Size = new System.Drawing.Size(80, 24);
			this.ok.TabIndex = 100;
			this.ok.Text = "OK";
			// 
			// cancel
			// 
			this.cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancel.Location = new System.Drawing.Point(264, 112);
			this.cancel.Name = "cancel";
			this.cancel.Size = new System.Drawing.Size(80, 24);
			this.cancel.TabIndex = 101;
			this.cancel.Text = "Cancel";
			// 
			// WebSettingsDialog
			// 
			this.AcceptButton = this.ok;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.cancel;
			this.ClientSize = new System.Drawing.Size(360, 150);
			this.Controls.Add(this.vmaidLabel);
			this.Controls.Add(this.vmaid);
			this.Controls.Add(this.portLabel);
			this.Controls.Add(this.port);
			this.Controls.Add(this.cancel);
			this.Controls.Add(this.ok);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "WebSettingsDialog";
			this.ShowInTaskbar = false;
			this.Text = "Locura Personal Media Server Setup - Web Settings";
			((System.ComponentModel.ISupportInitialize)(this.port)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		public string VMAID
		{
			get
			{
				return this.vmaid.Text;
			}
		}

		public int Port
		{
			get
			{
				return (int)this.port.Value;
			}
		}

		/// <summary>
		/// The server's address on this machine, as the configuration program builds it: the port
		/// appears only when it is not 80, and a VMAID is passed in the query string.
		/// </summary>
		public string Url
		{
			get
			{
				string url = "http://localhost";
				if (this.Port != 80)
				{
					url += ":" + this.Port.ToString();
				}
				url += "/media";
				if (this.VMAID.Length > 0)
				{
					url += "?vmaid=" + this.VMAID;
				}

				return url;
			}
		}
	}
}
