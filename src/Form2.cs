/*
 * Lets the user pick a voltage from 0 to 4.85 in steps of 0.01 and send it with Form1.SetVControl
 * to the port in comPort, reporting the outcome in the status label.
 */
using System;
using System.Windows.Forms;

namespace WindowsApplication2
{
	/// <summary>
	/// V Control test module: sends a control voltage set by hand.
	/// </summary>
	public class Form2 : System.Windows.Forms.Form
	{
		/// <summary>
		/// Port number that Send writes to; it stays 1 unless the caller sets it before showing the
		/// dialog.
		/// </summary>
		public int comPort = 1;
		private System.Windows.Forms.Label voltageLabel;
		private System.Windows.Forms.NumericUpDown voltage;
		private System.Windows.Forms.Button sendButton;
		private System.Windows.Forms.Label status;
		private System.Windows.Forms.Button okButton;

		public Form2()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			this.voltageLabel = new System.Windows.Forms.Label();
			this.voltage = new System.Windows.Forms.NumericUpDown();
			this.sendButton = new System.Windows.Forms.Button();
			this.status = new System.Windows.Forms.Label();
			this.okButton = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.voltage)).BeginInit();
			this.SuspendLayout();
			// 
			// voltageLabel
			// 
			this.voltageLabel.Location = new System.Drawing.Point(16, 18);
			this.voltageLabel.Name = "voltageLabel";
			this.voltageLabel.Size = new System.Drawing.Size(56, 20);
			this.voltageLabel.Text = "Volts";
			// 
			// voltage
			// 
			this.voltage.DecimalPlaces = 4;
			this.voltage.Increment = 0.01M;
			this.voltage.Location = new System.Drawing.Point(80, 16);
			this.voltage.Maximum = 4.85M;
			this.voltage.Name = "voltage";
			this.voltage.Size = new System.Drawing.Size(88, 20);
			this.voltage.TabIndex = 0;
			// 
			// sendButton
			// 
			this.sendButton.Location = new System.Drawing.Point(176, 14);
			this.sendButton.Name = "sendButton";
			this.sendButton.TabIndex = 1;
			this.sendButton.Text = "Send";
			this.sendButton.Click += new System.EventHandler(this.sendButton_Click);
			// 
			// status
			// 
			this.status.Location = new System.Drawing.Point(16, 50);
			this.status.Name = "status";
			this.status.Size = new System.Drawing.Size(232, 20);
			// 
			// okButton
			// 
			this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.okButton.Location = new System.Drawing.Point(176, 80);
			this.okButton.Name = "okButton";
			this.okButton.TabIndex = 2;
			this.okButton.Text = "OK";
			// 
			// Form2
			// 
			this.AcceptButton = this.okButton;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(264, 120);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.voltageLabel,
																		  this.voltage,
																		  this.sendButton,
																		  this.status,
																		  this.okButton});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "Form2";
			this.Text = "V Control";
			((System.ComponentModel.ISupportInitialize)(this.voltage)).EndInit();
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Sends the voltage to the controller on COM(comPort) and shows whether the write went through.
		/// </summary>
		private void sendButton_Click(object sender, System.EventArgs e)
		{
			// Only a return of 0 counts as sent; the tests see -1 when no controller sits on the
			// port.
			if (Form1.SetVControl(voltage.Value, comPort) == 0)
			{
				status.Text = "Sent to COM" + comPort;
			}
			else
			{
				status.Text = "Write to COM" + comPort + " failed";
			}
		}
	}
}
