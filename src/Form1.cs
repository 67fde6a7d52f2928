/*
 * Runs a window that turns a chosen wavelength and retardation into a control voltage for a PEM
 * head, sends it over a serial port, and can poll the head's frequency. Every edit to either
 * field, whether typed, dragged, incremented or caused by a unit switch, passes through
 * updateVoltage. That method converts both values to nm and waves, applies the head type's
 * coefficients and sends a 'V' command through SetVControl. A result of 4.85 or more is refused,
 * and the field rolls back to its last accepted value. Each serial exchange opens the port with
 * OpenCOM, writes one CR-terminated command and closes the handle, and the port number is kept in
 * com.ini between runs.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using JH.CommBase;

namespace WindowsApplication2
{
	/// <summary>
	/// Summary description for Form1.
	/// </summary>
	public class Form1 : System.Windows.Forms.Form
	{
		private System.Windows.Forms.NumericUpDown wavelength;
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem menuItem2;
		private System.Windows.Forms.MenuItem menuItem5;
		private System.Windows.Forms.MenuItem menuItem7;
		private System.Windows.Forms.MenuItem menuItem4;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.GroupBox groupBox3;
		private System.Windows.Forms.NumericUpDown retardation;
		private System.Windows.Forms.ComboBox retardationUnits;
		private System.Windows.Forms.TrackBar retardationTrackBar;
		private System.Windows.Forms.Timer timer1;
		private System.Windows.Forms.ComboBox wavelengthUnits;
		private System.Windows.Forms.Label frequency;
		private System.Windows.Forms.ComboBox harmonic;
		private System.Windows.Forms.TrackBar wavelengthTrackBar;
		private System.Windows.Forms.CheckBox updateFreqCheckBox;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.GroupBox groupBox4;

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Button wavIncbutton;
		private System.Windows.Forms.Button rtdIncButton;
		private System.Windows.Forms.NumericUpDown wavelengthInc;
		private System.Windows.Forms.NumericUpDown retardationInc;
		/// <summary>
		/// Head model index (0 to 5 as set through Form3). It selects the coefficients in
		/// updateVoltage, and the value 4 widens the wavelength limits.
		/// </summary>
		private int headType;
		#region Test Module Fields
		// Added for Test Modules
		private System.Windows.Forms.MenuItem menuItem3;
		private System.Windows.Forms.MenuItem menuItem6;

		// For Pohotoelastic program hooks
		int oldWavUnits = 0;

		/// <summary>
		/// COM port number. It is read from com.ini at startup, can be changed through Form3, and
		/// is written back on closing.
		/// </summary>
		int comPort = 1;	
		/// <summary>
		/// Last wavelength and retardation values that updateVoltage accepted, restored when a new
		/// value would need too high a voltage.
		/// </summary>
		decimal prevWavVal = 632.8M;
		decimal prevRetVal = 0.0M;
		#endregion
		/// <summary>
		/// Unit index that the retardation field's value is currently in (0 waves, 1 rad, 2
		/// degrees). oldWavUnits plays the same role for wavelength (0 nm, 1 µm, 2 1/cm).
		/// </summary>
		int oldRetUnits = 1;

		public Form1()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// Load Com Port From File
			try
			{
				// Only the first line of com.ini is used. A missing file or a non-numeric line
				// throws before the reset below, so comPort stays 1 and no zero voltage is sent.
				System.IO.StreamReader settings = System.IO.File.OpenText("com.ini");
				string tempHold = settings.ReadLine();
				settings.Close();
				tempHold.ToString();
				comPort=Convert.ToInt16(tempHold);
				// Reset Retardation to 0
				SetVControl(0.0M, comPort);
			}
			catch
			{
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Events are wired after the designer values are set, so the initial wavelength of 632.8
		/// does not trigger a voltage write here. The ranges set here (retardation 0–3, wavelength
		/// 0–6000) last only until Form1_Load selects units.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.retardation = new System.Windows.Forms.NumericUpDown();
			this.wavelength = new System.Windows.Forms.NumericUpDown();
			this.retardationUnits = new System.Windows.Forms.ComboBox();
			this.wavelengthUnits = new System.Windows.Forms.ComboBox();
			this.retardationTrackBar = new System.Windows.Forms.TrackBar();
			this.wavelengthTrackBar = new System.Windows.Forms.TrackBar();
			this.mainMenu1 = new System.Windows.Forms.MainMenu(this.components);
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.menuItem5 = new System.Windows.Forms.MenuItem();
			this.menuItem2 = new System.Windows.Forms.MenuItem();
			this.menuItem7 = new System.Windows.Forms.MenuItem();
			this.menuItem4 = new System.Windows.Forms.MenuItem();
			this.menuItem3 = new System.Windows.Forms.MenuItem();
			this.menuItem6 = new System.Windows.Forms.MenuItem();
			this.frequency = new System.Windows.Forms.Label();
			this.harmonic = new System.Windows.Forms.ComboBox();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.groupBox3 = new System.Windows.Forms.GroupBox();
			this.updateFreqCheckBox = new System.Windows.Forms.CheckBox();
			this.timer1 = new System.Windows.Forms.Timer(this.components);
			this.label1 = new System.Windows.Forms.Label();
			this.groupBox4 = new System.Windows.Forms.GroupBox();
			this.wavIncbutton = new System.Windows.Forms.Button();
			this.rtdIncButton = new System.Windows.Forms.Button();
			this.wavelengthInc = new System.Windows.Forms.NumericUpDown();
			this.retardationInc = new System.Windows.Forms.NumericUpDown();
			((System.ComponentModel.ISupportInitialize)(this.retardation)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.wavelength)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.retardationTrackBar)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.wavelengthTrackBar)).BeginInit();
			this.groupBox3.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.wavelengthInc)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.retardationInc)).BeginInit();
			this.SuspendLayout();
			// 
			// retardation
			// 
			this.retardation.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.retardation.DecimalPlaces = 3;
			this.retardation.Font = new System.Drawing.Font("Microsoft Sans Serif", 20.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.retardation.Increment = new System.Decimal(new int[] {
																		  1,
																		  0,
																		  0,
																		  196608});
			this.retardation.Location = new System.Drawing.Point(24, 186);
			this.retardation.Maximum = new System.Decimal(new int[] {
																		3,
																		0,
																		0,
																		0});
			this.retardation.Name = "retardation";
			this.retardation.Size = new System.Drawing.Size(320, 38);
			this.retardation.TabIndex = 0;
			this.retardation.ValueChanged += new System.EventHandler(this.retardation_ValueChanged);
			// 
			// wavelength
			// 
			this.wavelength.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.wavelength.DecimalPlaces = 1;
			this.wavelength.Font = new System.Drawing.Font("Microsoft Sans Serif", 20.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.wavelength.Location = new System.Drawing.Point(24, 16);
			this.wavelength.Maximum = new System.Decimal(new int[] {
																	   6000,
																	   0,
																	   0,
																	   0});
			this.wavelength.Name = "wavelength";
			this.wavelength.Size = new System.Drawing.Size(320, 38);
			this.wavelength.TabIndex = 1;
			this.wavelength.Value = new System.Decimal(new int[] {
																	 6328,
																	 0,
																	 0,
																	 65536});
			this.wavelength.ValueChanged += new System.EventHandler(this.wavelength_ValueChanged);
			// 
			// retardationUnits
			// 
			this.retardationUnits.Anchor = System.Windows.Forms.AnchorStyles.Right;
			this.retardationUnits.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.retardationUnits.Font = new System.Drawing.Font("Microsoft Sans Serif", 20.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.retardationUnits.Items.AddRange(new object[] {
																  "λ",
																  "rad",
																  "°"});
			this.retardationUnits.Location = new System.Drawing.Point(352, 186);
			this.retardationUnits.Name = "retardationUnits";
			this.retardationUnits.Size = new System.Drawing.Size(88, 39);
			this.retardationUnits.TabIndex = 2;
			this.retardationUnits.SelectedIndexChanged += new System.EventHandler(this.retardationUnits_SelectedIndexChanged);
			// 
			// wavelengthUnits
			// 
			this.wavelengthUnits.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.wavelengthUnits.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.wavelengthUnits.Font = new System.Drawing.Font("Microsoft Sans Serif", 20.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.wavelengthUnits.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.wavelengthUnits.Items.AddRange(new object[] {
																 "nm",
																 "µm",
																 "1/cm"});
			this.wavelengthUnits.Location = new System.Drawing.Point(352, 16);
			this.wavelengthUnits.Name = "wavelengthUnits";
			this.wavelengthUnits.Size = new System.Drawing.Size(88, 39);
			this.wavelengthUnits.TabIndex = 3;
			this.wavelengthUnits.SelectedIndexChanged += new System.EventHandler(this.wavelengthUnits_SelectedIndexChanged);
			// 
			// retardationTrackBar
			// 
			this.retardationTrackBar.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.retardationTrackBar.LargeChange = 50;
			this.retardationTrackBar.Location = new System.Drawing.Point(24, 242);
			this.retardationTrackBar.Maximum = 10000;
			this.retardationTrackBar.Name = "retardationTrackBar";
			this.retardationTrackBar.Size = new System.Drawing.Size(400, 42);
			this.retardationTrackBar.TabIndex = 4;
			this.retardationTrackBar.TickFrequency = 1000;
			this.retardationTrackBar.Scroll += new System.EventHandler(this.retardationTrackBar_Scroll);
			// 
			// wavelengthTrackBar
			// 
			this.wavelengthTrackBar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.wavelengthTrackBar.Location = new System.Drawing.Point(24, 72);
			this.wavelengthTrackBar.Maximum = 10000;
			this.wavelengthTrackBar.Name = "wavelengthTrackBar";
			this.wavelengthTrackBar.Size = new System.Drawing.Size(408, 42);
			this.wavelengthTrackBar.TabIndex = 5;
			this.wavelengthTrackBar.TickFrequency = 1000;
			this.wavelengthTrackBar.Scroll += new System.EventHandler(this.wavelengthTrackBar_Scroll);
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.menuItem1,
																					  this.menuItem3});
			// 
			// menuItem1
			// 
			this.menuItem1.Index = 0;
			this.menuItem1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.menuItem5,
																					  this.menuItem2,
																					  this.menuItem7,
																					  this.menuItem4});
			this.menuItem1.Text = "Settings";
			// 
			// menuItem5
			// 
			this.menuItem5.Index = 0;
			this.menuItem5.Text = "Advanced";
			this.menuItem5.Click += new System.EventHandler(this.menuItem5_Click);
			// 
			// menuItem2
			// 
			this.menuItem2.Index = 1;
			this.menuItem2.Text = "V Control";
			this.menuItem2.Click += new System.EventHandler(this.menuItem2_Click);
			// 
			// menuItem7
			// 
			this.menuItem7.Index = 2;
			this.menuItem7.Text = "Advanced Servo";
			this.menuItem7.Click += new System.EventHandler(this.menuItem7_Click);
			// 
			// menuItem4
			// 
			this.menuItem4.Index = 3;
			this.menuItem4.Text = "Advanced Wavelength";
			this.menuItem4.Click += new System.EventHandler(this.menuItem3_Click);
			// 
			// menuItem3
			// 
			this.menuItem3.Index = 1;
			this.menuItem3.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.menuItem6});
			this.menuItem3.Text = "Help";
			// 
			// menuItem6
			// 
			this.menuItem6.Index = 0;
			this.menuItem6.Text = "About";
			this.menuItem6.Click += new System.EventHandler(this.menuItem6_Click);
			// 
			// frequency
			// 
			this.frequency.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.frequency.BackColor = System.Drawing.SystemColors.HighlightText;
			this.frequency.Font = new System.Drawing.Font("Microsoft Sans Serif", 24F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.frequency.Location = new System.Drawing.Point(88, 16);
			this.frequency.Name = "frequency";
			this.frequency.Size = new System.Drawing.Size(208, 39);
			this.frequency.TabIndex = 8;
			// 
			// harmonic
			// 
			this.harmonic.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.harmonic.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.harmonic.Font = new System.Drawing.Font("Microsoft Sans Serif", 20.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.harmonic.Items.AddRange(new object[] {
														  "1f",
														  "2f"});
			this.harmonic.Location = new System.Drawing.Point(24, 356);
			this.harmonic.Name = "harmonic";
			this.harmonic.Size = new System.Drawing.Size(64, 39);
			this.harmonic.TabIndex = 1;
			this.harmonic.SelectedIndexChanged += new System.EventHandler(this.harmonic_SelectedIndexChanged);
			// 
			// groupBox1
			// 
			this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.groupBox1.Location = new System.Drawing.Point(8, 170);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(440, 120);
			this.groupBox1.TabIndex = 10;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Retardation";
			// 
			// groupBox2
			// 
			this.groupBox2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.groupBox2.Location = new System.Drawing.Point(8, 0);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(440, 120);
			this.groupBox2.TabIndex = 11;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = "Wavelength";
			// 
			// groupBox3
			// 
			this.groupBox3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.groupBox3.Controls.AddRange(new System.Windows.Forms.Control[] {
																					this.updateFreqCheckBox,
																					this.frequency});
			this.groupBox3.Location = new System.Drawing.Point(8, 340);
			this.groupBox3.Name = "groupBox3";
			this.groupBox3.Size = new System.Drawing.Size(312, 96);
			this.groupBox3.TabIndex = 12;
			this.groupBox3.TabStop = false;
			this.groupBox3.Text = "Frequency";
			// 
			// updateFreqCheckBox
			// 
			this.updateFreqCheckBox.Location = new System.Drawing.Point(24, 64);
			this.updateFreqCheckBox.Name = "updateFreqCheckBox";
			this.updateFreqCheckBox.Size = new System.Drawing.Size(128, 24);
			this.updateFreqCheckBox.TabIndex = 9;
			this.updateFreqCheckBox.Text = "Update Frequency";
			this.updateFreqCheckBox.CheckedChanged += new System.EventHandler(this.updateFreqCheckBox_CheckedChanged);
			// 
			// timer1
			// 
			this.timer1.Interval = 5000;
			this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
			// 
			// label1
			// 
			this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.label1.BackColor = System.Drawing.SystemColors.HighlightText;
			this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 20.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label1.Location = new System.Drawing.Point(336, 364);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(104, 40);
			this.label1.TabIndex = 10;
			this.label1.Text = "-000";
			this.label1.Click += new System.EventHandler(this.label1_Click);
			// 
			// groupBox4
			// 
			this.groupBox4.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.groupBox4.Location = new System.Drawing.Point(328, 344);
			this.groupBox4.Name = "groupBox4";
			this.groupBox4.Size = new System.Drawing.Size(120, 72);
			this.groupBox4.TabIndex = 13;
			this.groupBox4.TabStop = false;
			this.groupBox4.Text = "PEM Head Type";
			// 
			// wavIncbutton
			// 
			this.wavIncbutton.Location = new System.Drawing.Point(8, 128);
			this.wavIncbutton.Name = "wavIncbutton";
			this.wavIncbutton.Size = new System.Drawing.Size(128, 23);
			this.wavIncbutton.TabIndex = 14;
			this.wavIncbutton.Text = "Increment Wavelength";
			this.wavIncbutton.Click += new System.EventHandler(this.button1_Click);
			// 
			// rtdIncButton
			// 
			this.rtdIncButton.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.rtdIncButton.Location = new System.Drawing.Point(8, 300);
			this.rtdIncButton.Name = "rtdIncButton";
			this.rtdIncButton.Size = new System.Drawing.Size(128, 23);
			this.rtdIncButton.TabIndex = 15;
			this.rtdIncButton.Text = " Increment Retardation";
			this.rtdIncButton.Click += new System.EventHandler(this.button2_Click);
			// 
			// wavelengthInc
			// 
			this.wavelengthInc.DecimalPlaces = 3;
			this.wavelengthInc.Location = new System.Drawing.Point(144, 128);
			this.wavelengthInc.Maximum = new System.Decimal(new int[] {
																		  10000,
																		  0,
																		  0,
																		  0});
			this.wavelengthInc.Minimum = new System.Decimal(new int[] {
																		  10000,
																		  0,
																		  0,
																		  -2147483648});
			this.wavelengthInc.Name = "wavelengthInc";
			this.wavelengthInc.Size = new System.Drawing.Size(96, 20);
			this.wavelengthInc.TabIndex = 16;
			// 
			// retardationInc
			// 
			this.retardationInc.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.retardationInc.DecimalPlaces = 3;
			this.retardationInc.Location = new System.Drawing.Point(144, 300);
			this.retardationInc.Maximum = new System.Decimal(new int[] {
																		   10000,
																		   0,
																		   0,
																		   0});
			this.retardationInc.Minimum = new System.Decimal(new int[] {
																		   10000,
																		   0,
																		   0,
																		   -2147483648});
			this.retardationInc.Name = "retardationInc";
			this.retardationInc.Size = new System.Drawing.Size(96, 20);
			this.retardationInc.TabIndex = 17;
			// 
			// Form1
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(456, 493);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.retardationInc,
																		  this.wavelengthInc,
																		  this.rtdIncButton,
																		  this.wavIncbutton,
																		  this.harmonic,
																		  this.wavelengthTrackBar,
																		  this.retardationTrackBar,
																		  this.wavelengthUnits,
																		  this.retardationUnits,
																		  this.wavelength,
																		  this.retardation,
																		  this.groupBox1,
																		  this.groupBox2,
																		  this.groupBox3,
																		  this.label1,
																		  this.groupBox4});
			this.Menu = this.mainMenu1;
			this.MinimumSize = new System.Drawing.Size(464, 520);
			this.Name = "Form1";
			this.Text = "PEM Control";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.Form1_Closing);
			this.Load += new System.EventHandler(this.Form1_Load);
			((System.ComponentModel.ISupportInitialize)(this.retardation)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.wavelength)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.retardationTrackBar)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.wavelengthTrackBar)).EndInit();
			this.groupBox3.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.wavelengthInc)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.retardationInc)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main() 
		{
			// Runs the message loop until the form closes.
			Application.Run(new Form1());
		}
		/// <summary>
		/// Used only in the degrees-to-radians branch of rtd_convert.
		/// </summary>
		const decimal PI = (decimal)3.14159265;

		/// <summary>
		/// sets Control voltage to current values.
		/// Changes units if necessary.
		/// Returns 0 on success, -1 on failure. (failure == volt's too high)
		/// does not update screen value
		/// </summary>
		private int updateVoltage()
		{
			decimal aphaPIDC = (decimal) 0.000759;
			decimal PIDCF = (decimal) ( -69.9 );
			// The fields may be shown in any unit, so both are normalised before the formulas,
			// which expect waves and nm.
			decimal rtd_val_waves = rtd_convert(retardation.Value,oldRetUnits,0); // make retardation waves
			decimal wav_val_nm = wav_convert(wavelength.Value,oldWavUnits,0);	// make wavelength nm
			decimal volts = 0;
	
			// Each case computes alpha × waves × (nm − offset) / divisor. Example with headType 1
			// (case 2): 0.0025 × 0.5 × 632.8 / 0.989 ≈ 0.800 V. With headType 0: 0.01 × 0.5 ×
			// (632.8 − 63.4) / 1.186 ≈ 2.40 V. A headType outside 0–5 matches no case and leaves
			// volts at 0.
			switch ( headType+ 1 )
			{
				case 1:  //Mini-89
					aphaPIDC = (decimal) 0.01;
					PIDCF = (decimal) 63.4;
					volts = aphaPIDC * rtd_val_waves * ( wav_val_nm - PIDCF ) / 1.186M;
					break; 
				case 2:  //PEM-90/90XP
					aphaPIDC = (decimal) 0.0025;
					PIDCF = 0;
					volts = aphaPIDC * rtd_val_waves * ( wav_val_nm - PIDCF ) / 0.989M;
					break; 
				case 3:  //MAX PEM-100
					aphaPIDC = (decimal) 0.000833;
					PIDCF = 0;
					volts = aphaPIDC * rtd_val_waves * ( wav_val_nm - PIDCF ) / 1.098M;
					break; 
				case 4:
					aphaPIDC = (decimal) 0.00125;
					PIDCF = 0;
					volts = aphaPIDC * rtd_val_waves * ( wav_val_nm - PIDCF ) / 0.659M;
					break; 
				case 5:  // OEM-Series
					aphaPIDC = (decimal) 0.0003138;
					PIDCF = 0;
					volts = aphaPIDC * rtd_val_waves * ( wav_val_nm - PIDCF ) / 0.9929M;
					break; 
				case 6:  // Hemi
					aphaPIDC = (decimal) 0.01;
					PIDCF = (decimal) 63.4;
					volts = aphaPIDC * rtd_val_waves * ( wav_val_nm - PIDCF ) / 1.186M;
					break; 
			} // end of switch

			// Only voltages below 4.85 are sent. A rejected value causes no serial write, and the
			// return value of -1 tells the caller to roll back.
			if ( volts < 4.85M ) // in volts
			{
				// set Control Voltage
				SetVControl(volts, comPort);
				return 0;
			}
			return -1;
		}
		#region on changed hooks

		private void wavelength_ValueChanged(object sender, System.EventArgs e)
		{
			if ( updateVoltage() == -1 )
			{
				// Assigning the old value raises ValueChanged again, so updateVoltage runs once
				// more with the restored wavelength.
				wavelength.Value = prevWavVal;
			}
			else prevWavVal = wavelength.Value;
		}

		private void retardationUnits_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// The conversion must read oldRetUnits before it is overwritten.
			decimal rtdTempVal = rtd_convert(retardation.Value,oldRetUnits, retardationUnits.SelectedIndex);

			// The range is widened first so the converted value (up to 360 in degrees) fits when
			// it is assigned.
			retardation.Minimum = (decimal) 0.0;
			retardation.Maximum = 360;
			// Updated before Value is set, because setting Value fires retardation_ValueChanged,
			// and updateVoltage must then convert from the new unit.
			oldRetUnits = retardationUnits.SelectedIndex;
			retardation.Value = rtdTempVal;
			switch( retardationUnits.SelectedIndex )
			{ 
				case 0:  // Lambda
					retardation.Minimum = (decimal) 0.0;
					retardation.Maximum = (decimal) 1.0;
					retardation.DecimalPlaces = 3;
					retardation.Increment = (decimal) 0.001;
					break;
				case 1:  // Radians
					retardation.Minimum = (decimal) 0.0;
					retardation.Maximum = (decimal) 6.28318530;
					retardation.DecimalPlaces = 3;
					retardation.Increment = (decimal) 0.001;
					break;
				case 2:  // Degrees
					retardation.Minimum = (decimal) 0.0;
					retardation.Maximum = (decimal) 360.0;
					retardation.DecimalPlaces = 3;
					retardation.Increment = (decimal) 0.001;
					break;
			}
		}

		private void wavelengthUnits_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			decimal wavTempVal = wav_convert(wavelength.Value,oldWavUnits, wavelengthUnits.SelectedIndex);

			// The range is widened to 0–100000 so any converted value fits before the
			// unit-specific limits are applied.
			wavelength.Minimum = (decimal) 0.0;
			wavelength.Maximum = 100000.0M;

			// Set before Value for the same reason as in the retardation handler: the resulting
			// ValueChanged converts from oldWavUnits.
			oldWavUnits = wavelengthUnits.SelectedIndex;
			wavelength.Value = wavTempVal;
			switch( wavelengthUnits.SelectedIndex )
			{ 
				case 0:  // Nano
					wavelength.Minimum = (decimal) 100.0;
					// These limits follow headType only at the moment the unit changes. Changing
					// the head type later does not re-run this handler.
					if( headType == 4)
					{
						wavelength.Maximum = (decimal)60000.0;
					}
					else
					{
						wavelength.Maximum = (decimal) 12700.0;
					}
					wavelength.DecimalPlaces = 1;
					wavelength.Increment = (decimal) 0.1;
					break;
				case 1:  // Micron
					wavelength.Minimum = (decimal) 0.1;
					if( headType == 4)
					{
						wavelength.Maximum = (decimal)60.0;
					}
					else
					{
						wavelength.Maximum = (decimal) 12.7;
					}
					wavelength.DecimalPlaces = 3;
					wavelength.Increment = (decimal) 0.001;
					break;
				case 2:  // Invs CM
					if( headType == 4)
					{
						wavelength.Minimum = (decimal) 166.67;
					}
					else
					{
						// 787.41 1/cm is about 10000 / 12.7, the reciprocal of the 12.7 µm maximum.
						// 166.67 likewise matches 60 µm.
						wavelength.Minimum = (decimal) 787.41;
					}
					wavelength.Maximum = 100000.0M;
					wavelength.DecimalPlaces = 0;
					wavelength.Increment = 1;
					break;
			}
		}

		private void harmonic_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Index 0 sends the 1f command and index 1 the 2f command. Form1_Load's selection of
			// index 0 sends 1f at startup.
			switch( harmonic.SelectedIndex )
			{
				case 0:  // h
					this.changeHarmonic(1);
					break;
				case 1:  // 2h
					this.changeHarmonic(2);
					break;
			} // End Switch
		}


		private void retardationTrackBar_Scroll(object sender, System.EventArgs e)
		{
			// Maps the slider's 0–10000 range linearly onto the field's range. For example, with
			// waves (0–1), a slider position of 2500 gives 0.25. The new Value then goes through
			// the usual voltage check.
			retardation.Value = ((retardation.Maximum - retardation.Minimum) 
				/ retardationTrackBar.Maximum)
				* retardationTrackBar.Value + retardation.Minimum;

		}

		private void wavelengthTrackBar_Scroll(object sender, System.EventArgs e)
		{
			// Example in nm for a non-4 head (100–12700): (12600 / 10000) × 5000 + 100 = 6400 nm.
			wavelength.Value = ((wavelength.Maximum - wavelength.Minimum) 
				/ wavelengthTrackBar.Maximum)
				* wavelengthTrackBar.Value + wavelength.Minimum;	
		}
		#endregion

		/// <summary>
		/// Convert Between Retardation units
		/// </summary>
		private decimal rtd_convert(decimal oldValue, int unitIn, int unitOut)
		{
			// If the units match or are unknown, the value is returned unchanged. Example: 0.25
			// waves becomes 90 degrees or about 1.5708 rad.
			decimal rtdConversionVal = oldValue;
			if( oldValue == 0 ) 
			{
				return 0.0M;  // 0 to 0...  no need to jump in
			}

			switch( unitIn )
			{
				case 0:  // Lambda
					if ( unitOut == 1 ){ rtdConversionVal = (decimal)6.28318530 * oldValue;}
					if ( unitOut == 2 ){ rtdConversionVal = 360 * oldValue;}
					break;
				case 1:  // Radians
					if ( unitOut == 0 ){ rtdConversionVal = oldValue / (decimal)6.28318530;}
					if ( unitOut == 2 ){ rtdConversionVal = oldValue * 360 / (decimal)6.28318530;}
					break;
				case 2:  // Degrees
					if ( unitOut == 0 ){ rtdConversionVal = oldValue / 360;}
					if ( unitOut == 1 ){ rtdConversionVal = oldValue * 2 * PI / 360 ;}
					break;
			} // end switch 1
			return rtdConversionVal;
		}

		/// <summary>
		/// Convert between units of wavelength
		/// </summary>
		public decimal wav_convert(decimal oldValue, int unitIn, int unitOut)
		{
			// Example: 632.8 nm becomes 0.6328 µm, or 10000000 / 632.8 ≈ 15802.8 1/cm. The zero
			// check above keeps the reciprocal branches from dividing by zero.
			decimal wavConversionVal = oldValue;
			if( oldValue == 0 ) 
			{
				return 0.0M;  // 0 to 0... no need to jump in
			}
			switch( unitIn )
			{
				case 0:  // To Nano
					if ( unitOut == 1 ){ wavConversionVal = oldValue / 1000;}
					if ( unitOut == 2 ){ wavConversionVal = 10000000 / oldValue;}
					break;
				case 1:  // Micron
					if ( unitOut == 0 ){ wavConversionVal = oldValue * 1000;}
					if ( unitOut == 2 ){ wavConversionVal = 10000 / oldValue;}
					break;
				case 2:  // Invs CM
					if ( unitOut == 0 ){ wavConversionVal = 10000000 / oldValue;}
					if ( unitOut == 1 ){ wavConversionVal = 10000 / oldValue;}
					break;
			} // end switch 1
			return wavConversionVal;
		}

		/// <summary>
		/// Set Voltage Control on the C90
		/// </summary>
		public static int SetVControl(decimal voltage, int comPort)
		{
			uint numBytesWritten;

			// The message is 'V', at most six characters of the number's text, then CR. For
			// example, 2.40050… is sent as "V2.4005\r" (8 bytes), and 0 as "V0\r" (3 bytes).
			int limit = 6; // number of significant digits
			int loop;
			byte[] buffer = new byte[60];
			buffer[0]=86; //v for value
			// The text always takes a point as the decimal separator, whatever the culture.
			string voltageText = voltage.ToString(System.Globalization.CultureInfo.InvariantCulture);
			if ( voltageText.Length < 6)
			{
				limit = voltageText.Length;
			}
			for(loop = 0; loop < limit; loop ++)
			{
				buffer[loop +1]=(byte) voltageText[loop];
			}
			buffer[limit+1]=13;//0xD CR
			// Open Com Port
			IntPtr portHandle = OpenCOM(comPort);

			// If OpenCOM failed, the handle is -1 and this write fails, so the method returns -1.
			if (!Win32Com.WriteFile(portHandle,buffer,(uint) (limit +2),out numBytesWritten,IntPtr.Zero))
			{
				Win32Com.CloseHandle(portHandle);
				return -1;
			}
			Win32Com.CloseHandle(portHandle);
			return 0;
		}

		private void Form1_Load(object sender, System.EventArgs e)
		{
			// reset widgets
			wavelengthUnits.SelectedIndex = 0;
			// Selecting an index raises SelectedIndexChanged, so these lines also set the field
			// ranges and send the initial harmonic command.
			retardationUnits.SelectedIndex = 0;
			harmonic.SelectedIndex = 0;
		}



		private void retardation_ValueChanged(object sender, System.EventArgs e)
		{
			// The same accept-or-restore step as in wavelength_ValueChanged, applied to
			// retardation.
			if ( updateVoltage() == -1 )
			{
				retardation.Value = prevRetVal;
			}
			else prevRetVal = retardation.Value;

		}


		private void menuItem2_Click(object sender, System.EventArgs e)
		{
			Form2 Vtest = new Form2();
			// Form2 gets the current port so it can talk to the same device.
			Vtest.comPort = comPort;
			Vtest.ShowDialog();
		}

		private void timer1_Tick(object sender, System.EventArgs e)
		{
			uint numBytesWritten;

			uint numBytesRead;
			bool fnDone = false;
			byte[] curValue = new byte[60];
			string curVal = "";
			int loop = 0;

			byte[] buffer = new byte[60];
			// The query is 3 bytes: 'F', 63, then CR.
			buffer[0]=70; //F for read Frequency
			buffer[1]=63;
			buffer[2]=13;

			IntPtr portHandle = OpenCOM(comPort);
				
			if (!Win32Com.WriteFile(portHandle,buffer,3,out numBytesWritten,IntPtr.Zero))
			{
				Win32Com.CloseHandle(portHandle);
				return;
			}
			// Reads accumulate until a CR byte arrives, since one reply can span several ReadFile
			// calls. A read that times out with nothing gives up.
			while(!fnDone)
			{
				// A failed read, or one that returns no bytes within the port timeouts, abandons
				// the poll and leaves the shown frequency unchanged.
				if (!Win32Com.ReadFile(portHandle,curValue,(uint) curValue.Length,out numBytesRead,IntPtr.Zero) || numBytesRead == 0)
				{
					Win32Com.CloseHandle(portHandle);
					return;
				}
				for(loop = 0; loop < numBytesRead; loop ++)
				{
					// convert byte to string
					curVal = curVal + (char) curValue[loop];
					if (curValue[loop] == 13)
					{
						fnDone = true;
					}
				}
			}
			// update screen with current values
			frequency.Text = curVal.Trim('\r').Trim('\n');
			Win32Com.CloseHandle(portHandle);
		}

		private void updateFreqCheckBox_CheckedChanged(object sender, System.EventArgs e)
		{
			// While the box is checked, the timer polls the frequency every 5000 ms.
			if( updateFreqCheckBox.Checked)
			{
				timer1.Start();
			}
			else
			{
				timer1.Stop();
			}
		}

		
		/// <summary>
		/// Change PEM Control Mode from 1f to 2f and visa versa
		/// </summary>
		private void changeHarmonic(int harmonic)
		{
			uint numBytesWritten;

			byte[] buffer = new byte[60];
			// Sends '1' or '2' followed by 'F' and CR.
			if (harmonic == 1)
			{
				buffer[0]=49; //1
			}
			if (harmonic == 2)
			{
				buffer[0]=50; //2
			}
			buffer[1]=70; //F
			buffer[2]=13;

			IntPtr portHandle = OpenCOM(comPort);
				
			if (!Win32Com.WriteFile(portHandle,buffer,3,out numBytesWritten,IntPtr.Zero))
			{
				Win32Com.CloseHandle(portHandle);
				return;
			}
			// clear the frequency on screen
			frequency.Text = "";
			Win32Com.CloseHandle(portHandle);
		}

		private void label1_Click(object sender, System.EventArgs e)
		{
			//Clicking the display will open a form to change head_type
			Form3 headConfig = new Form3();
			headConfig.comPort = comPort;
			// Form3 edits the port and head type as a modal dialog, and both are copied back after
			// it closes.
			headConfig.headType = headType;
			headConfig.ShowDialog();
			comPort = headConfig.comPort;
			headType = headConfig.headType;
			// Shows a code for the selected head. Index 4 shows "-010" and index 5 shows "-011".
			switch(headType)
			{
				case 0:
					label1.Text = "-000";
					break;

				case 1:
					label1.Text = "-001";
					break;

				case 2:
					label1.Text = "-002";
					break;

				case 3:
					label1.Text = "-003";
					break;

				case 4:
					label1.Text = "-010";
					break;

				case 5:
					label1.Text = "-011";
					break;
			}
			// The head coefficients have changed, so the voltage is recomputed. If it is now too
			// high, retardation is restored to its last accepted value.
			if ( updateVoltage() == -1 )
			{
				retardation.Value = prevRetVal;
			}
			else prevRetVal = retardation.Value;
		}

		/// <summary>
		/// Does the same as label1_Click: edits the port and head type through Form3, updates the
		/// label and re-checks the voltage.
		/// </summary>
		private void menuItem5_Click(object sender, System.EventArgs e)
		{
			Form3 headConfig = new Form3();
			headConfig.comPort = comPort;
			headConfig.headType = headType;
			headConfig.ShowDialog();
			comPort = headConfig.comPort;
			headType = headConfig.headType;
			switch(headType)
			{
				case 0:
					label1.Text = "-000";
					break;

				case 1:
					label1.Text = "-001";
					break;

				case 2:
					label1.Text = "-002";
					break;

				case 3:
					label1.Text = "-003";
					break;

				case 4:
					label1.Text = "-010";
					break;

				case 5:
					label1.Text = "-011";
					break;
			}
			if ( updateVoltage() == -1 )
			{
				retardation.Value = prevRetVal;
			}
			else prevRetVal = retardation.Value;
		}

		private void menuItem7_Click(object sender, System.EventArgs e)
		{
			Form4 advServo = new Form4();
			// Form4 always receives retardation in waves and wavelength in nm.
			advServo.retardation = rtd_convert(retardation.Value, retardationUnits.SelectedIndex,0);
			advServo.retUnits = 0;
			advServo.wavelength = wav_convert(wavelength.Value, wavelengthUnits.SelectedIndex,0);
			advServo.retUnits = 0;
			advServo.headType = headType;
			advServo.ShowDialog();
		}

		/// <summary>
		/// Runs from the "Advanced Wavelength" item (menuItem4). Form5 gets the wavelength in nm
		/// along with the currently selected unit index.
		/// </summary>
		private void menuItem3_Click(object sender, System.EventArgs e)
		{
			Form5 advWave = new Form5();
			advWave.wavelength = wav_convert(wavelength.Value, oldWavUnits, 0);
			advWave.wavUnits = wavelengthUnits.SelectedIndex;
			advWave.ShowDialog();
		}

		/// <summary>
		/// convenience method for opening com port. Returns the port handle, or the invalid handle (-1) on failure.
		/// </summary>
		static IntPtr OpenCOM(int comPort)
		{
			// Called before every command, and each caller closes the handle it gets back, so no
			// port stays open between commands.
			string portName = "COM" + comPort.ToString();
			Win32Com.DCB sCom = new Win32Com.DCB(); 
			Win32Com.COMMTIMEOUTS CommTimeouts = new Win32Com.COMMTIMEOUTS(); 	
			IntPtr portHandle;
			// open the com port.
			portHandle = Win32Com.CreateFile(portName,0xC0000000,0,IntPtr.Zero,
				3,0,IntPtr.Zero);
			// CreateFile is called with read/write access, no sharing and an existing device. A
			// result of -1 is the invalid handle.
			if (portHandle.ToInt32() == -1)
			{
				// Opening the port failed
				return portHandle;
			}
			// A read ends once a gap of more than 100 ms follows received bytes, or after one
			// second with no reply.
			CommTimeouts.ReadIntervalTimeout         = 100;
			CommTimeouts.ReadTotalTimeoutConstant    = 1000;
			CommTimeouts.ReadTotalTimeoutMultiplier  = 0;
			// configure the Comm Port
			if (Win32Com.GetCommState(portHandle,ref sCom))
			{
				// Sets 2400 baud, 8 data bits, no parity and one stop bit.
				sCom.BaudRate = 2400;
				sCom.ByteSize = 8;
				sCom.Parity = 0;
				sCom.StopBits = 0;
				sCom.init(
					false,
					false,
					false,
					1,
					false,
					false,
					false,
					false,
					1
					);
			}

			// If setting the state or the timeouts fails, the handle is closed and -1 is returned,
			// matching the failure value from CreateFile.
			if(!Win32Com.SetCommState(portHandle,ref sCom))
			{
				Win32Com.CloseHandle(portHandle);
				return new IntPtr(-1);
			}

			if(!Win32Com.SetCommTimeouts(portHandle,ref CommTimeouts))
			{
				Win32Com.CloseHandle(portHandle);
				return new IntPtr(-1);
			}
			return portHandle;
		}

		#region Misc Button Routines
		/// <summary>
		/// Increments wavelength depending on the wavelength increment value
		/// </summary>
		private void button1_Click(object sender, System.EventArgs e)
		{
			try
			{
				// NumericUpDown throws when the sum falls outside Minimum–Maximum. The catch then
				// leaves the value unchanged.
				wavelength.Value = wavelength.Value + wavelengthInc.Value;
			}
			catch
			{
			}

		}


		/// <summary>
		/// Increments retardation depending on the retardation increment value.
		/// </summary>
		private void button2_Click(object sender, System.EventArgs e)
		{
			try
			{
				// The increment may be negative (down to −10000), so this button can also step
				// backward.
				retardation.Value = retardation.Value + retardationInc.Value;
			}
			catch
			{
			}
		}
		#endregion

		#region About and Settings

		private void menuItem6_Click(object sender, System.EventArgs e)
		{
			Form6 about = new Form6();
			about.ShowDialog();
		}

		private void Form1_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			try
			{
				// write settings to a file
				System.IO.StreamWriter settings = System.IO.File.CreateText("com.ini");
				// Only the port number is saved. The head type starts at 0 on the next run.
				settings.Write(comPort.ToString());
				settings.Close();
			}
			catch
			{
			}
		}
		#endregion
	}
}
