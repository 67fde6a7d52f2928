/*
 * Shows a fixed product name and the assembly version in a dialog closed by OK.
 */
using System;
using System.Windows.Forms;

namespace WindowsApplication2
{
	/// <summary>
	/// About box: the program's name and version.
	/// </summary>
	public class Form6 : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label productName;
		private System.Windows.Forms.Label version;
		private System.Windows.Forms.Button okButton;

		public Form6()
		{
			InitializeComponent();
			// The version is read from the executing assembly at construction, so it follows
			// whatever version the build stamps.
			version.Text = "Version " + System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
		}

		private void InitializeComponent()
		{
			this.productName = new System.Windows.Forms.Label();
			this.version = new System.Windows.Forms.Label();
			this.okButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// productName
			// 
			this.productName.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.productName.Location = new System.Drawing.Point(16, 16);
			this.productName.Name = "productName";
			this.productName.Size = new System.Drawing.Size(208, 24);
			this.productName.Text = "PEM Control";
			// 
			// version
			// 
			this.version.Location = new System.Drawing.Point(16, 48);
			this.version.Name = "version";
			this.version.Size = new System.Drawing.Size(208, 20);
			// 
			// okButton
			// 
			this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.okButton.Location = new System.Drawing.Point(152, 80);
			this.okButton.Name = "okButton";
			this.okButton.TabIndex = 0;
			this.okButton.Text = "OK";
			// 
			// Form6
			// 
			this.AcceptButton = this.okButton;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(240, 120);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.productName,
																		  this.version,
																		  this.okButton});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "Form6";
			this.Text = "About";
			this.ResumeLayout(false);
		}
	}
}
