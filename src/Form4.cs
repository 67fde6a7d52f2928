/*
 * Displays, without letting them change, the retardation, wavelength and head type that the caller
 * stores in the public fields; the labels are filled on Load, so the fields must be set before the
 * dialog is shown.
 */
using System;
using System.Windows.Forms;

namespace WindowsApplication2
{
	/// <summary>
	/// Advanced Servo: shows the retardation, wavelength and head type that it is handed.
	/// </summary>
	public class Form4 : System.Windows.Forms.Form
	{
		public decimal retardation;
		public int retUnits;
		public decimal wavelength;
		public int headType;
		private System.Windows.Forms.Label retardationLabel;
		private System.Windows.Forms.Label wavelengthLabel;
		private System.Windows.Forms.Label headTypeLabel;
		private System.Windows.Forms.Button okButton;

		public Form4()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			this.retardationLabel = new System.Windows.Forms.Label();
			this.wavelengthLabel = new System.Windows.Forms.Label();
			this.headTypeLabel = new System.Windows.Forms.Label();
			this.okButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// retardationLabel
			// 
			this.retardationLabel.Location = new System.Drawing.Point(16, 16);
			this.retardationLabel.Name = "retardationLabel";
			this.retardationLabel.Size = new System.Drawing.Size(208, 20);
			// 
			// wavelengthLabel
			// 
			this.wavelengthLabel.Location = new System.Drawing.Point(16, 40);
			this.wavelengthLabel.Name = "wavelengthLabel";
			this.wavelengthLabel.Size = new System.Drawing.Size(208, 20);
			// 
			// headTypeLabel
			// 
			this.headTypeLabel.Location = new System.Drawing.Point(16, 64);
			this.headTypeLabel.Name = "headTypeLabel";
			this.headTypeLabel.Size = new System.Drawing.Size(208, 20);
			// 
			// okButton
			// 
			this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.okButton.Location = new System.Drawing.Point(152, 96);
			this.okButton.Name = "okButton";
			this.okButton.TabIndex = 0;
			this.okButton.Text = "OK";
			// 
			// Form4
			// 
			this.AcceptButton = this.okButton;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(240, 136);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.retardationLabel,
																		  this.wavelengthLabel,
																		  this.headTypeLabel,
																		  this.okButton});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "Form4";
			this.Text = "Advanced Servo";
			this.Load += new System.EventHandler(this.Form4_Load);
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Shows the values that the caller set after the constructor; unit 0 is λ.
		/// </summary>
		private void Form4_Load(object sender, System.EventArgs e)
		{
			// retUnits picks λ, rad or ° and must be 0 to 2; the format keeps at most four
			// decimals and drops trailing zeros, so 0.2500 shows as 0.25.
			retardationLabel.Text = "Retardation: " + retardation.ToString("0.####") + " " + new string[] { "λ", "rad", "°" }[retUnits];
			wavelengthLabel.Text = "Wavelength: " + wavelength.ToString("0.####") + " nm";
			// headType must be a valid index of HeadCodes, 0 to 5.
			headTypeLabel.Text = "PEM Head Type: " + Form3.HeadCodes[headType];
		}
	}
}
