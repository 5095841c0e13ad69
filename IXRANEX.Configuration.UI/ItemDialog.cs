/*
 * Shows a fixed-size form that gains one labelled text box per AddItem call, optionally with a
 * browse button, and returns the entered text through Values. Every row shares one number as the
 * suffix of its "label", "text" and "button" control names, and the validation and browse handlers
 * rebuild these names to find a row's other controls. When the form closes with OK, the Closing
 * handler checks every text box against the ValidationTypes in its Tag, gathers messages in
 * errorMessages and cancels the close if any check fails. Browse clicks pass the row's text box to
 * the owning form, which must be a LocuraConfiguration.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

namespace IXRANEX.Configuration.UI
{
	/// <summary>
	/// Dialog that collects a list of named values.
	/// </summary>
	public class ItemDialog : System.Windows.Forms.Form
	{
		/// <summary>
		/// Maximum allowable length of text.
		/// </summary>
		public const int MaxLength = 32767;

		private System.Windows.Forms.Button ok;
		private System.Windows.Forms.Button cancel;
		private System.Windows.Forms.OpenFileDialog fileBrowser;
		private System.Windows.Forms.FolderBrowserDialog folderBrowser;

		/// <summary>
		/// Number of rows added so far; it gives the next row's name suffix, tab index and vertical
		/// slot.
		/// </summary>
		private int controlCount = 0;
		/// <summary>
		/// Collects failure lines during one Closing pass; reset to null at the start of each pass,
		/// so null afterwards means no failures.
		/// </summary>
		private string errorMessages = null;

		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Creates a new instance of <see cref="ItemDialog"/>.
		/// </summary>
		/// <param name="title">The dialog title.</param>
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

		#region Component Designer generated code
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
			this.ok.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.ok.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.ok.Location = new System.Drawing.Point(176, 16);
			this.ok.Name = "ok";
			this.ok.Size = new System.Drawing.Size(80, 24);
			this.ok.TabIndex = 100;
			this.ok.Text = "OK";
			// 
			// cancel
			// 
			this.cancel.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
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

		/// <summary>
		/// Checks every TextBox rather than stopping at the first failure, so errorMessages lists
		/// all invalid fields together; only controls whose exact type is TextBox are checked.
		/// </summary>
		private bool IsValid
		{
			get
			{
				bool isValid = true;
                foreach (Control text in Controls)
				{
                    if (text.GetType() == typeof (TextBox))
						isValid = (!TextIsValid((TextBox) text))? false : isValid;
				}

				return isValid;
			}
		}

		private bool TextIsValid(TextBox text)
		{
			bool isValid = false;
		
			switch((ValidationTypes) text.Tag)
			{
				case ValidationTypes.Path:

					isValid = System.IO.Directory.Exists(text.Text);

					if (!isValid)
						errorMessages += "The path \"" + text.Text + "\" does not represent a valid directory.\r\n";

					break;

				case ValidationTypes.File:

					isValid = System.IO.File.Exists(text.Text);

					if (!isValid)
						errorMessages += "The path \"" + text.Text + "\" does not represent a valid file.\r\n";

					break;

				default:

					// Default branch covers None: the field only has to be non-empty. Double and
					// DateTime fields must also parse as their type.
					double number;
					DateTime date;
					isValid = text.Text != null &&
						text.Text.Length > 0;
					isValid = isValid && ((ValidationTypes) text.Tag != ValidationTypes.Double || double.TryParse(text.Text, out number)) && ((ValidationTypes) text.Tag != ValidationTypes.DateTime || DateTime.TryParse(text.Text, out date));

					// "text" is four characters, so "text2" yields "2", which finds "label2",
					// whose caption names the field in the message.
					string index = text.Name.Substring(4);
					string fieldName = null;

					foreach (Control t in Controls)
					{
						if (t.Name == "label" + index)
						{
							fieldName = ((Label) t).Text;
							break;
						}
					}

					if (!isValid)
						errorMessages += "The " + fieldName + " must have a valid value.\r\n";

					break;
			}

			return isValid;
		}

		public void AddItem(string name)
		{
			this.AddItem(name, null, MaxLength, ValidationTypes.None);
		}

		public void AddItem(string name, string value)
		{
			this.AddItem(name, value, MaxLength, ValidationTypes.None);
		}


		public void AddItem(string name, string value, int maxLength)
		{
			this.AddItem(name, value, maxLength, ValidationTypes.None);
		}

		public void AddItem(string name, string value, int maxLength, ValidationTypes validationType)
		{
			// File and Path rows shrink the 328-pixel text box by 24, leaving room for the
			// 24-pixel browse button placed at x = 16 + 304 = 320.
			int width = 328;
			
			if (validationType == ValidationTypes.File || validationType == ValidationTypes.Path)
				width -= 24;

			Label label = new Label();
			label.Name = "label" + controlCount;
			label.Size = new Size(328, 16);
			// Each row takes 48 pixels, with the text box 16 below its label; the third row (count
			// 2) puts the label at y 112 and the text box at 128.
			label.Location = new Point(16, 48 * controlCount + 16);
			label.Text = name;
			this.Controls.Add(label);

			TextBox text = new TextBox();
			text.Name = "text" + controlCount;
			text.Size = new Size(width, 20);
			text.TabIndex = controlCount;
			text.MaxLength = maxLength;
			text.Location = new Point(16, 48 * controlCount + 32);
			text.Text = value;
			text.Tag = validationType;
			this.Controls.Add(text);

			if (validationType == ValidationTypes.File ||
				validationType == ValidationTypes.Path)
			{
				Button browseButton = new Button();
				browseButton.Name = "button" + controlCount;
				browseButton.Size = new Size(24, 20);
				browseButton.Location = new Point(16 + width, 48 * controlCount + 32);
				browseButton.Text = "...";
				browseButton.Click += new EventHandler(Button_Click);
				this.Controls.Add(browseButton);
			}

			// The form grows by one row height so the new row fits; OK and Cancel are anchored
			// bottom-right, so they move below the new row.
			this.Height += 48;

			// Must come last, because every name and position above uses the value before the
			// increment.
			controlCount++;
		}

		/// <summary>
		/// The values of all entry fields.
		/// </summary>
		public string[] Values
		{
			get
			{
                ArrayList values = new ArrayList();

                // Rows are appended in order, so the values come back in the order the items were
                // added.
                foreach (Control text in this.Controls)
				{
                    if (text.GetType() == typeof(TextBox))
                    {
                        values.Add(text.Text);
                    }
				}

				return (string[]) values.ToArray(typeof(string));
			}
		}


		private void ItemDialog_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			errorMessages = null;
			// Only an OK close is checked; Cancel closes without validation, and a failed check
			// keeps the dialog open.
			e.Cancel = DialogResult == DialogResult.OK && !IsValid;

			if (errorMessages != null)
				MessageBox.Show("The information is invalid.  Please check the items below:\r\n\r\n" + errorMessages, "Invalid Info");
		}

		private void Button_Click(object sender, EventArgs e)
		{
			// "button" is six characters, so the remainder is the row number shared with that
			// row's "text" and "label" controls.
			string index = ((Button) sender).Name.Substring(6);
			
			TextBox text = null;
			string browseText = null;

			foreach (Control t in Controls)
			{
				if (t.Name == "text" + index)
				{
					text = (TextBox) t;
				}
				else if (t.Name == "label" + index)
				{
					browseText = "Browse for " + t.Text;
				}
			}

			// The owner must be a LocuraConfiguration; it receives the row's text box and "Browse
			// for" followed by the label caption.
			if ((ValidationTypes) text.Tag == ValidationTypes.File)
				((LocuraConfiguration) Owner).BrowseForFile(text, browseText);
			else
				((LocuraConfiguration) Owner).BrowseForFolder(text, browseText);
						
		}
	}
}
