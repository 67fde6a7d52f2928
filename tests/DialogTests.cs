/*
 * Drives each dialog opened from the main window's menus. Pem.OnDialog is armed before the menu
 * click because ShowDialog blocks: its timer finds the visible dialog, runs the test's actions and
 * closes it. After that the click returns, and the asserts read the captured text or what the
 * controller received through Next.
 */
using System.IO;
using System.Windows.Forms;
using WindowsApplication2;
using Xunit;

namespace PemControl.Tests
{
	public class DialogTests
	{
		[Fact]
		public void AdvancedSetsTheHeadTypeAndCancelKeepsIt()
		{
			using (Pem pem = new Pem())
			{
				Controller com1 = pem.Start();
				pem.Get<NumericUpDown>("retardation").Value = 0.5M;
				// Drains the V2.4005 sent for 0.5 λ, so the next Next returns what follows the
				// dialog.
				com1.Next();
				MenuItem advanced = pem.Form.Menu.MenuItems[0].MenuItems[0];
				Pem.OnDialog<Form3>(dialog =>
				{
					Pem.Find<ComboBox>(dialog, "headTypeBox").SelectedIndex = 3;
					Pem.Find<Button>(dialog, "cancelButton").PerformClick();
				});
				advanced.PerformClick();
				Assert.Equal("-000", pem.Get<Label>("label1").Text);
				// Even after Cancel the voltage is sent again, unchanged because head type -000
				// stays.
				Assert.Equal("V2.4005", com1.Next());
				Pem.OnDialog<Form3>(dialog =>
				{
					Pem.Find<ComboBox>(dialog, "headTypeBox").SelectedIndex = 1;
					Pem.Find<Button>(dialog, "okButton").PerformClick();
				});
				advanced.PerformClick();
				Assert.Equal("-001", pem.Get<Label>("label1").Text);
				// Head type -001 gives the same 0.5 λ a different voltage, 0.7997 V.
				Assert.Equal("V0.7997", com1.Next());
			}
		}

		[Fact]
		public void ClickOnTheHeadTypePicksThePortThatClosingSaves()
		{
			using (Pem pem = new Pem())
			{
				pem.Controller();
				Controller com2 = pem.Controller(2);
				// Show rather than Start, because Start would open a second controller on COM1.
				pem.Show();
				Pem.OnDialog<Form3>(dialog =>
				{
					Pem.Find<NumericUpDown>(dialog, "comPortBox").Value = 2;
					Pem.Find<Button>(dialog, "okButton").PerformClick();
				});
				// Clicking label1 opens Form3; choosing port 2 moves the next voltage to COM2.
				Pem.Raise(pem.Get<Label>("label1"), "OnClick");
				Assert.StartsWith("V0", com2.Next());
				pem.Form.Close();
				// Closing the main window saves the port number alone in com.ini.
				Assert.Equal("2", File.ReadAllText("com.ini"));
			}
		}

		[Fact]
		public void VControlSendsTheVoltageAndSaysWhenTheWriteFails()
		{
			using (Pem pem = new Pem())
			{
				Controller com1 = pem.Start();
				string sent = null, failed = null;
				Pem.OnDialog<Form2>(dialog =>
				{
					Pem.Find<NumericUpDown>(dialog, "voltage").Value = 1.25M;
					Pem.Find<Button>(dialog, "sendButton").PerformClick();
					sent = Pem.Find<Label>(dialog, "status").Text;
					// Removing the COM1 link makes the second Send fail.
					File.Delete("COM1");
					Pem.Find<Button>(dialog, "sendButton").PerformClick();
					failed = Pem.Find<Label>(dialog, "status").Text;
					Pem.Find<Button>(dialog, "okButton").PerformClick();
				});
				pem.Form.Menu.MenuItems[0].MenuItems[1].PerformClick();
				// Only the first Send reaches the controller.
				Assert.Equal("V1.25", com1.Next());
				Assert.Equal("Sent to COM1", sent);
				Assert.Equal("Write to COM1 failed", failed);
			}
		}

		[Fact]
		public void AboutShowsTheNameAndVersion()
		{
			using (Pem pem = new Pem())
			{
				pem.Start();
				string name = null, version = null;
				Pem.OnDialog<Form6>(dialog =>
				{
					name = Pem.Find<Label>(dialog, "productName").Text;
					version = Pem.Find<Label>(dialog, "version").Text;
					Pem.Find<Button>(dialog, "okButton").PerformClick();
				});
				pem.Form.Menu.MenuItems[1].MenuItems[0].PerformClick();
				// The product name matches the main window's title.
				Assert.Equal(pem.Form.Text, name);
				Assert.Equal("Version " + typeof(Form1).Assembly.GetName().Version, version);
			}
		}

		[Fact]
		public void AdvancedServoAndAdvancedWavelengthShowTheValuesInLambdaAndNm()
		{
			using (Pem pem = new Pem())
			{
				pem.Start();
				// Units index 2 is degrees for retardation and index 1 is µm for wavelength, so
				// the values set are 90° and 0.6328 µm.
				pem.Get<ComboBox>("retardationUnits").SelectedIndex = 2;
				pem.Get<NumericUpDown>("retardation").Value = 90M;
				pem.Get<ComboBox>("wavelengthUnits").SelectedIndex = 1;
				pem.Get<NumericUpDown>("wavelength").Value = 0.6328M;
				string servo = null, wave = null;
				Pem.OnDialog<Form4>(dialog =>
				{
					servo = Pem.Find<Label>(dialog, "retardationLabel").Text + "|" + Pem.Find<Label>(dialog, "wavelengthLabel").Text
						+ "|" + Pem.Find<Label>(dialog, "headTypeLabel").Text;
					Pem.Find<Button>(dialog, "okButton").PerformClick();
				});
				pem.Form.Menu.MenuItems[0].MenuItems[2].PerformClick();
				// Form4 shows them converted to 0.25 λ and 632.8 nm, whatever units the main
				// window uses.
				Assert.Equal("Retardation: 0.25 λ|Wavelength: 632.8 nm|PEM Head Type: -000", servo);
				Pem.OnDialog<Form5>(dialog =>
				{
					wave = Pem.Find<Label>(dialog, "wavelengthLabel").Text + "|" + Pem.Find<Label>(dialog, "unitsLabel").Text;
					Pem.Find<Button>(dialog, "okButton").PerformClick();
				});
				pem.Form.Menu.MenuItems[0].MenuItems[3].PerformClick();
				// The wavelength stays in nm while the units label names the µm the main window
				// shows.
				Assert.Equal("Wavelength: 632.8 nm|Units: µm", wave);
			}
		}
	}
}
