/*
 * Lets the user choose a COM port from 1 to 255 and a head type that indexes HeadCodes. The caller
 * sets comPort and headType before showing the dialog. Load copies them into the controls, and
 * only OK copies the controls back, so after Cancel the fields still hold what the caller gave.
 */
using System;
using System.Windows.Forms;

namespace WindowsApplication2
{
	/// <summary>
	/// Picks the COM port and the PEM head type.
	/// </summary>
	public class Form3 : System.Windows.Forms.Form
	{
		/// <summary>
		/// The codes that the main window's label1 shows for head types 0 to 5.
		/// </summary>
		internal static readonly string[] HeadCodes = { "-000", "-001", "-002", "-003", "-010", "-011" };

		public int comPort;
		public int headType;
		private System.Windows.Forms.Label comPortLabel;
		private System.Windows.Forms.NumericUpDown comPortBox;
		private System.Windows.Forms.Label headTypeLabel;
		private System.Windows.Forms.ComboBox headTypeBox;
		private System.Windows.Forms.Button okButton;
		private System.Windows.Forms.Button cancelButton;

		public Form3()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			this.comPortLabel = new System.Windows.Forms.Label();
			this.comPortBox = new System.Windows.Forms.NumericUpDown();
			this.headTypeLabel = new System.Windows.Forms.Label();
			this.headTypeBox = new System.Windows.Forms.ComboBox();
			this.okButton = new System.Windows.Forms.Button();
			this.cancelButton = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.comPortBox)).BeginInit();
			this.SuspendLayout();
			// 
			// comPortLabel
			// 
			this.comPortLabel.Location = new System.Drawing.Point(16, 18);
			this.comPortLabel.Name = "comPortLabel";
			this.comPortLabel.Size = new System.Drawing.Size(96, 20);
			this.comPortLabel.Text = "COM Port";
			// 
			// comPortBox
			// 
			this.comPortBox.Location = new System.Drawing.Point(120, 16);
			this.comPortBox.Maximum = 255;
			this.comPortBox.Minimum = 1;
			this.comPortBox.Name = "comPortBox";
			this.comPortBox.Size = new System.Drawing.Size(96, 20);
			this.comPortBox.TabIndex = 0;
			this.comPortBox.Value = 1;
			// 
			// headTypeLabel
			// 
			this.headTypeLabel.Location = new System.Drawing.Point(16, 50);
			this.headTypeLabel.Name = "headTypeLabel";
			this.headTypeLabel.Size = new System.Drawing.Size(96, 20);
			this.headTypeLabel.Text = "PEM Head Type";
			// 
			// headTypeBox
			// 
			this.headTypeBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.headTypeBox.Items.AddRange(HeadCodes);
			this.headTypeBox.Location = new System.Drawing.Point(120, 48);
			this.headTypeBox.Name = "headTypeBox";
			this.headTypeBox.Size = new System.Drawing.Size(96, 21);
			this.headTypeBox.TabIndex = 1;
			// 
			// okButton
			// 
			this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.okButton.Location = new System.Drawing.Point(40, 88);
			this.okButton.Name = "okButton";
			this.okButton.TabIndex = 2;
			this.okButton.Text = "OK";
			this.okButton.Click += new System.EventHandler(this.okButton_Click);
			// 
			// cancelButton
			// 
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.Location = new System.Drawing.Point(128, 88);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.TabIndex = 3;
			this.cancelButton.Text = "Cancel";
			// 
			// Form3
			// 
			this.AcceptButton = this.okButton;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.cancelButton;
			this.ClientSize = new System.Drawing.Size(240, 128);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.comPortLabel,
																		  this.comPortBox,
																		  this.headTypeLabel,
																		  this.headTypeBox,
																		  this.okButton,
																		  this.cancelButton});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "Form3";
			this.Text = "Advanced";
			this.Load += new System.EventHandler(this.Form3_Load);
			((System.ComponentModel.ISupportInitialize)(this.comPortBox)).EndInit();
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Shows the port and head type that the caller set after the constructor.
		/// </summary>
		private void Form3_Load(object sender, System.EventArgs e)
		{
			// A comPort outside 1 to 255 makes this assignment throw, as NumericUpDown rejects
			// values beyond its range.
			comPortBox.Value = comPort;
			// headType must be 0 to 5, the indexes of HeadCodes.
			headTypeBox.SelectedIndex = headType;
		}

		/// <summary>
		/// Hands the choice back; Cancel leaves the values as they were given.
		/// </summary>
		private void okButton_Click(object sender, System.EventArgs e)
		{
			comPort = (int) comPortBox.Value;
			headType = headTypeBox.SelectedIndex;
		}
	}
}
