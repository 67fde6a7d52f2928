/*
 * Displays the wavelength the caller stores, always labelled nm, beside the name of the unit
 * chosen by wavUnits; Load reads both, so they are set before showing.
 */
using System;
using System.Windows.Forms;

namespace WindowsApplication2
{
	/// <summary>
	/// Advanced Wavelength: shows the wavelength in nm and the main window's wavelength unit.
	/// </summary>
	public class Form5 : System.Windows.Forms.Form
	{
		public decimal wavelength;
		public int wavUnits;
		private System.Windows.Forms.Label wavelengthLabel;
		private System.Windows.Forms.Label unitsLabel;
		private System.Windows.Forms.Button okButton;

		public Form5()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			this.wavelengthLabel = new System.Windows.Forms.Label();
			this.unitsLabel = new System.Windows.Forms.Label();
			this.okButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// wavelengthLabel
			// 
			this.wavelengthLabel.Location = new System.Drawing.Point(16, 16);
			this.wavelengthLabel.Name = "wavelengthLabel";
			this.wavelengthLabel.Size = new System.Drawing.Size(208, 20);
			// 
			// unitsLabel
			// 
			this.unitsLabel.Location = new System.Drawing.Point(16, 40);
			this.unitsLabel.Name = "unitsLabel";
			this.unitsLabel.Size = new System.Drawing.Size(208, 20);
			// 
			// okButton
			// 
			this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.okButton.Location = new System.Drawing.Point(152, 72);
			this.okButton.Name = "okButton";
			this.okButton.TabIndex = 0;
			this.okButton.Text = "OK";
			// 
			// Form5
			// 
			this.AcceptButton = this.okButton;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(240, 112);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.wavelengthLabel,
																		  this.unitsLabel,
																		  this.okButton});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "Form5";
			this.Text = "Advanced Wavelength";
			this.Load += new System.EventHandler(this.Form5_Load);
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Shows the values that the caller set after the constructor; unit 0 is nm.
		/// </summary>
		private void Form5_Load(object sender, System.EventArgs e)
		{
			wavelengthLabel.Text = "Wavelength: " + wavelength.ToString("0.####") + " nm";
			// wavUnits must be 0, 1 or 2; any other value throws here.
			unitsLabel.Text = "Units: " + new string[] { "nm", "µm", "1/cm" }[wavUnits];
		}
	}
}
