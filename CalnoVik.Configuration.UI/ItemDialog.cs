/*
 * Shows a form that grows by one labelled text box for each AddItem call and, when OK is pressed,
 * checks each box against the ValidationTypes stored in its Tag. The controls of a row share an
 * index suffix in their names (label2, text2, button2), and that is how messages and browse
 * buttons find their partners. A failed check keeps the form open, and Values returns the texts in
 * the order the rows were added.
 */
using System;
using System.Drawing;
using System.Collections;
using System.IO;
using System.ComponentModel;
using System.Windows.Forms;

namespace CalnoVik.Configuration.UI
{
	public class ItemDialog : System.Windows.Forms.Form
	{
		/// <summary>
		/// This is the same value as the default TextBox length limit, so the shorter AddItem
		/// overloads keep that default.
		/// </summary>
		public const int MaxLength = 32767;

		/// <summary>
		/// Counts the rows added so far and gives each new row its name suffix, tab index and
		/// 48-pixel vertical slot.
		/// </summary>
		private int controlCount = 0;
		private System.Windows.Forms.Button ok;
		private System.Windows.Forms.Button cancel;
		private System.Windows.Forms.OpenFileDialog fileBrowser;
		private System.Windows.Forms.FolderBrowserDialog folderBrowser;
		private string errorMessages;

		private System.ComponentModel.Container components = null;

		public ItemDialog(string title)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			Text = title;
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
			this.ok = new System.Windows.Forms.Button();
			this.cancel = new System.Windows.Forms.Button();
			this.fileBrowser = new System.Windows.Forms.OpenFileDialog();
			this.folderBrowser = new System.Windows.Forms.FolderBrowserDialog();
			this.SuspendLayout();
			// 
			// ok
			// 
			this.ok.Anchor = (((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.ok.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.ok.Location = new System.Drawing.Point(176, 16);
			this.ok.Name = "ok";
			this.ok.Size = new System.Drawing.Size(80, 24);
			this.ok.TabIndex = 100;
			this.ok.Text = "OK";
			// 
			// cancel
			// 
			this.cancel.Anchor = (((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancel.Location = new System.Drawing.Point(264, 16);
			this.cancel.Name = "cancel";
			this.cancel.Size = new System.Drawing.Size(80, 24);
			this.cancel.TabIndex = 101;
			this.cancel.Text = "Cancel";
			// 
			// fileBrowser
			// 
			this.fileBrowser.CheckFileExists = false;
			// 
			// ItemDialog
			// 
			this.AcceptButton = this.ok;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.cancel;
			this.ClientSize = new System.Drawing.Size(360, 54);
			this.Controls.Add(this.cancel);
			this.Controls.Add(this.ok);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ItemDialog";
			this.ShowInTaskbar = false;
			this.Closing += new System.ComponentModel.CancelEventHandler(this.ItemDialog_Closing);
			this.ResumeLayout(false);

		}
		#endregion

		private bool IsValid 
		{
			get 
			{
				bool valid = true;
				foreach (Control control in Controls) 
				{
					if (control.GetType() == typeof(TextBox)) 
					{
						// Uses &= rather than && so every box is checked and each failure adds its
						// own message.
						valid &= TextIsValid((TextBox)control);
					}
				}
				return valid;
			}
		}

		private bool TextIsValid(TextBox text) 
		{
			bool result = false;
			// Unboxing needs every TextBox in Controls to carry a ValidationTypes in Tag, as
			// AddItem sets it, and a null Tag would throw here.
			ValidationTypes type = (ValidationTypes)text.Tag;
			switch (type) 
			{
				case ValidationTypes.Path:
					result = Directory.Exists(text.Text);
					if (!result) 
					{
						errorMessages += "The path \"" + text.Text + "\" does not represent a valid directory.\r\n";
					}
					break;
				case ValidationTypes.File:
					result = File.Exists(text.Text);
					if (!result) 
					{
						errorMessages += "The path \"" + text.Text + "\" does not represent a valid file.\r\n";
					}
					break;
				default:
					double number;
					DateTime date;
					result = type == ValidationTypes.None || (text.Text != null && text.Text.Length > 0);
					// Double and DateTime rows must also parse as their type.
					result = result && (type != ValidationTypes.Double || double.TryParse(text.Text, out number)) && (type != ValidationTypes.DateTime || DateTime.TryParse(text.Text, out date));
					// Drops the "text" prefix, so "text2" gives "2" and matches "label2" for the
					// message wording.
					string index = text.Name.Substring(4);
					string name = null;
					foreach (Control c in this.Controls) 
					{
						if (c.Name == "label" + index) 
						{
							name = c.Text;
							break;
						}
					}
					if (!result) 
					{
						errorMessages += "The " + name + " must have a valid value.\r\n";
					}
					break;
			}
			return result;
		}
		
		public void AddItem(string name) 
		{
			AddItem(name, null, MaxLength, ValidationTypes.None);
		}
		
		public void AddItem(string name, string value) 
		{
			AddItem(name, value, MaxLength, ValidationTypes.None);
		}

		public void AddItem(string name, string value, int maxLength) 
		{
			AddItem(name, value, maxLength, ValidationTypes.None);
		}
		
		public void AddItem(string name, string value, int maxLength, ValidationTypes validationType) 
		{
			// The browse button takes 24 pixels of the 328-pixel row and sits at x = 16 + 304 =
			// 320, so its right edge lines up with the label's at 344.
			int width = 328;
			if (validationType == ValidationTypes.File || validationType == ValidationTypes.Path) 
			{
				width -= 24;
			}

			Label label = new Label();
			label.Name = "label" + controlCount.ToString();
			label.Size = new Size(328, 16);
			label.Location = new Point(16, 48 * controlCount + 16);
			label.Text = name;
			Controls.Add(label);

			TextBox text = new TextBox();
			text.Name = "text" + controlCount.ToString();
			text.Size = new Size(width, 20);
			// OK and Cancel use tab indexes 100 and 101, which keeps them after the rows.
			text.TabIndex = controlCount;
			text.MaxLength = maxLength;
			text.Location = new Point(16, 48 * controlCount + 32);
			text.Text = value;
			text.Tag = validationType;
			Controls.Add(text);
			
			if (validationType == ValidationTypes.File || validationType == ValidationTypes.Path)
			{
				Button button = new Button();
				button.Name = "button" + controlCount.ToString();
				button.Size = new Size(24, 20);
				button.Location = new Point(16 + width, 48 * controlCount + 32);
				button.Text = "...";
				button.Click += new System.EventHandler(this.Button_Click);
				Controls.Add(button);
			}

			// OK and Cancel are anchored to the bottom, so growing the form by one row moves them
			// below the new row.
			this.Height += 48;		
			controlCount++;
		}

		public string[] Values 
		{
			get 
			{
				ArrayList values = new ArrayList();
				foreach (Control control in Controls) 
				{
					if (control.GetType() == typeof(TextBox)) 
					{
						values.Add(control.Text);
					}
				}
				return (string[])values.ToArray(typeof(string));
			}
		}

		private void ItemDialog_Closing(object sender, System.ComponentModel.CancelEventArgs e) 
		{
			// Cleared first so only this attempt's messages show. When the result is not OK,
			// IsValid is never evaluated and no message appears.
			errorMessages = null;
			e.Cancel = (DialogResult == DialogResult.OK && !IsValid);
			if (errorMessages != null) 
			{
				MessageBox.Show("The information is invalid.  Please check the items below:\r\n\r\n" + errorMessages, "Invalid Info");
			}
		}

		private void Button_Click(object sender, System.EventArgs e) 
		{
			// Drops the "button" prefix to get the row index. Owner must be a LocuraConfiguration,
			// or the casts below throw.
			string index = ((Button)sender).Name.Substring(6);
			TextBox text = null;
			string title = null;

			foreach (Control c in this.Controls) 
			{
				if (c.Name == "text" + index) 
				{
					text = (TextBox)c;
				} else if (c.Name == "label" + index) 
				{
					title = "Browse for " + c.Text;
				}
			}

			if ((ValidationTypes)text.Tag == ValidationTypes.File) 
			{
				((LocuraConfiguration)Owner).BrowseForFile(text, title);
			} 
			else 
			{
				((LocuraConfiguration)Owner).BrowseForFolder(text, title);
			}
		}
	}
}
