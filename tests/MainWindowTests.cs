/*
 * Exercises the main window against a controller process that prints each command it gets. The
 * tests cover the start sequence and com.ini, and the voltage sent for retardation and wavelength
 * from boxes, track bars and increments. They also cover the 4.85 V limit, unit conversion, the
 * harmonic, frequency polling with a silent controller, and the text SetVControl writes.
 */
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using WindowsApplication2;
using Xunit;

namespace PemControl.Tests
{
	public class MainWindowTests
	{
		[Fact]
		public void StartTakesThePortFromComIniAndSendsZeroVoltsThenOneF()
		{
			// com.ini holding 2 makes Form1 open COM2.
			using (Pem pem = new Pem("2"))
			{
				Controller com2 = pem.Controller(2);
				pem.Show();
				Assert.Equal("V0.0", com2.Next());
				// The start sends 0 V first, then 1F.
				Assert.Equal("1F", com2.Next());
			}
		}

		[Fact]
		public void StartWithoutComIniUsesComOneAndClosingWritesThePort()
		{
			// Without com.ini Form1 uses COM1 and writes 1 to the file on close.
			using (Pem pem = new Pem(null))
			{
				Controller com1 = pem.Controller();
				pem.Show().Close();
				Assert.Equal("1F", com1.Next());
				Assert.Equal("1", File.ReadAllText("com.ini"));
			}
		}

		[Fact]
		public void RetardationBoxTrackBarAndIncrementSendTheVoltage()
		{
			using (Pem pem = new Pem())
			{
				Controller com1 = pem.Start();
				pem.Get<NumericUpDown>("retardation").Value = 0.5M;
				// At the default 632.8 nm, 0.5 λ gives 2.4005 V.
				Assert.Equal("V2.4005", com1.Next());
				TrackBar trackBar = pem.Get<TrackBar>("retardationTrackBar");
				trackBar.Value = 2500;
				// Setting Value raises no Scroll event, so OnScroll is called as a user's drag
				// would.
				Pem.Raise(trackBar, "OnScroll");
				// A track bar value of 2500 gives 1.2002 V, the voltage for 0.25 λ: adding the
				// 0.25 increment below returns to 2.4005 V.
				Assert.Equal("V1.2002", com1.Next());
				pem.Get<NumericUpDown>("retardationInc").Value = 0.25M;
				pem.Get<Button>("rtdIncButton").PerformClick();
				Assert.Equal("V2.4005", com1.Next());
			}
		}

		[Fact]
		public void WavelengthBoxTrackBarAndIncrementSendTheVoltage()
		{
			using (Pem pem = new Pem())
			{
				Controller com1 = pem.Start();
				pem.Get<NumericUpDown>("retardation").Value = 0.5M;
				com1.Next();
				pem.Get<NumericUpDown>("wavelength").Value = 700M;
				// At 0.5 λ, raising the wavelength to 700 nm raises the voltage to 2.6838 V.
				Assert.Equal("V2.6838", com1.Next());
				TrackBar trackBar = pem.Get<TrackBar>("wavelengthTrackBar");
				trackBar.Value = 500;
				Pem.Raise(trackBar, "OnScroll");
				Assert.Equal("V2.8102", com1.Next());
				pem.Get<NumericUpDown>("wavelengthInc").Value = 10M;
				pem.Get<Button>("wavIncbutton").PerformClick();
				// An increment of 10 on top of the track bar's setting gives 2.8524 V.
				Assert.Equal("V2.8524", com1.Next());
			}
		}

		[Fact]
		public void FourPointEightFiveVoltsOrMoreIsNotSentAndThePreviousValueComesBack()
		{
			using (Pem pem = new Pem())
			{
				Controller com1 = pem.Start();
				NumericUpDown wavelength = pem.Get<NumericUpDown>("wavelength");
				wavelength.Value = 638.6M;
				com1.Next();
				pem.Get<NumericUpDown>("retardation").Value = 1M;
				// 1 λ at 638.6 nm needs 4.8499 V, just under the limit.
				Assert.Equal("V4.8499", com1.Next());
				wavelength.Value = 638.7M;
				// The restored value is sent again; the 4.8508 V for 638.7 nm never is.
				Assert.Equal("V4.8499", com1.Next());
				// The box returns to 638.6 nm instead of keeping the refused value.
				Assert.Equal(638.6M, wavelength.Value);
			}
		}

		[Fact]
		public void UnitBoxesConvertTheShownValue()
		{
			using (Pem pem = new Pem())
			{
				pem.Start();
				NumericUpDown wavelength = pem.Get<NumericUpDown>("wavelength");
				ComboBox wavelengthUnits = pem.Get<ComboBox>("wavelengthUnits");
				wavelengthUnits.SelectedIndex = 1;
				// 632.8 nm is 0.6328 µm, and 10^7/632.8 ≈ 15803 per cm; the later checks round
				// because a pass through 1/cm need not come back exact.
				Assert.Equal(0.6328M, wavelength.Value);
				wavelengthUnits.SelectedIndex = 2;
				Assert.Equal(15803M, decimal.Round(wavelength.Value));
				wavelengthUnits.SelectedIndex = 0;
				Assert.Equal(632.8M, decimal.Round(wavelength.Value, 4));
				wavelengthUnits.SelectedIndex = 2;
				wavelengthUnits.SelectedIndex = 1;
				Assert.Equal(0.6328M, decimal.Round(wavelength.Value, 4));
				wavelengthUnits.SelectedIndex = 0;
				Assert.Equal(632.8M, decimal.Round(wavelength.Value, 4));

				NumericUpDown retardation = pem.Get<NumericUpDown>("retardation");
				ComboBox retardationUnits = pem.Get<ComboBox>("retardationUnits");
				retardation.Value = 0.25M;
				retardationUnits.SelectedIndex = 1;
				// 0.25 λ is π/2 ≈ 1.5708 rad and 90°.
				Assert.Equal(1.5708M, decimal.Round(retardation.Value, 4));
				retardationUnits.SelectedIndex = 2;
				Assert.Equal(90M, decimal.Round(retardation.Value, 4));
				retardationUnits.SelectedIndex = 0;
				Assert.Equal(0.25M, retardation.Value);
				retardationUnits.SelectedIndex = 2;
				retardationUnits.SelectedIndex = 1;
				Assert.Equal(1.5708M, decimal.Round(retardation.Value, 4));
				retardationUnits.SelectedIndex = 0;
				Assert.Equal(0.25M, decimal.Round(retardation.Value, 4));
			}
		}

		[Fact]
		public void HarmonicBoxSendsTwoF()
		{
			using (Pem pem = new Pem())
			{
				Controller com1 = pem.Start();
				pem.Get<ComboBox>("harmonic").SelectedIndex = 1;
				// Harmonic index 1 sends 2F.
				Assert.Equal("2F", com1.Next());
			}
		}

		[Fact]
		public void UpdateFrequencyShowsTheControllersAnswer()
		{
			using (Pem pem = new Pem())
			{
				Controller com1 = pem.Start();
				Label frequency = pem.Get<Label>("frequency");
				pem.Get<CheckBox>("updateFreqCheckBox").Checked = true;
				Stopwatch watch = Stopwatch.StartNew();
				while (frequency.Text != "50000" && watch.ElapsedMilliseconds < 10000)
				{
					Application.DoEvents();
					Thread.Sleep(50);
				}
				Assert.Equal("50000", frequency.Text);
				// The answer to F?, 50000, shows only after more than 4 s.
				Assert.True(watch.ElapsedMilliseconds > 4000);
				Assert.Equal("F?", com1.Next());

				// A controller that never answers: the next tick gives up on its own, well before
				// the controller resumes at 10 s.
				Process.Start("kill", "-STOP " + com1.Process.Id).WaitForExit();
				using (new System.Threading.Timer(delegate { Process.Start("kill", "-CONT " + com1.Process.Id); }, null, 10000, Timeout.Infinite))
				{
					watch.Restart();
					while (watch.ElapsedMilliseconds < 7000)
					{
						Application.DoEvents();
						Thread.Sleep(50);
					}
					// A read blocked until the controller resumed would hold the loop past 10 s;
					// finishing under 9 s shows that each tick's read times out on its own.
					Assert.True(watch.ElapsedMilliseconds < 9000);
				}
			}
		}

		[Fact]
		public void VFrameCutsTheNumberToSixCharactersAndFailsWithoutAPort()
		{
			using (Pem pem = new Pem())
			{
				Controller com1 = pem.Controller();
				// 1.23456789 is cut to six characters, 1.2345, with no rounding, after the V.
				Assert.Equal(0, Form1.SetVControl(1.23456789M, 1));
				Assert.Equal("V1.2345", com1.Next());
				Assert.Equal(0, Form1.SetVControl(1M, 1));
				// Whole numbers go without a decimal point.
				Assert.Equal("V1", com1.Next());
				// COM3 has no controller, so -1 comes back.
				Assert.Equal(-1, Form1.SetVControl(1M, 3));
				// A culture with a decimal comma still sends a point.
				System.Globalization.CultureInfo culture = Thread.CurrentThread.CurrentCulture;
				// Under de-DE the decimal separator is a comma, yet the point is still sent.
				Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
				Form1.SetVControl(1.25M, 1);
				Thread.CurrentThread.CurrentCulture = culture;
				Assert.Equal("V1.25", com1.Next());
			}
		}
	}
}
