using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using WindowsApplication2;
using Xunit;

// Every test changes the working directory, where Form1 finds com.ini and the COM links.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PemControl.Tests
{
	/// <summary>
	/// stubs/controller.py linked as COM(port) in the test's folder, and the commands that it prints.
	/// </summary>
	sealed class Controller
	{
		public readonly Process Process;
		readonly BlockingCollection<string> lines = new BlockingCollection<string>();

		public Controller(string folder, int port)
		{
			string root = AppDomain.CurrentDomain.BaseDirectory;
			while (!File.Exists(Path.Combine(root, "stubs", "controller.py")))
			{
				root = Path.GetDirectoryName(root);
			}
			Process = Process.Start(new ProcessStartInfo("python3", "stubs/controller.py \"" + folder + "\" " + port)
				{ WorkingDirectory = root, UseShellExecute = false, RedirectStandardOutput = true });
			Process.OutputDataReceived += (sender, e) => { if (e.Data != null) lines.Add(e.Data); };
			Process.BeginOutputReadLine();
			Assert.StartsWith("listening on", Next());
		}

		/// <summary>
		/// The next command that the controller received, or "(nothing)" after 8 s.
		/// </summary>
		public string Next()
		{
			string line;
			return lines.TryTake(out line, 8000) ? line : "(nothing)";
		}
	}

	/// <summary>
	/// A new working directory with com.ini, controllers in it, and Form1 created and shown as Main does.
	/// </summary>
	sealed class Pem : IDisposable
	{
		public readonly string Folder = Path.Combine(Path.GetTempPath(), "pem-" + Guid.NewGuid().ToString("N"));
		public Form1 Form;
		readonly System.Collections.Generic.List<Controller> controllers = new System.Collections.Generic.List<Controller>();

		public Pem(string comIni = "1")
		{
			Directory.CreateDirectory(Folder);
			if (comIni != null)
			{
				File.WriteAllText(Path.Combine(Folder, "com.ini"), comIni);
			}
			Environment.CurrentDirectory = Folder;
		}

		public Controller Controller(int port = 1)
		{
			Controller controller = new Controller(Folder, port);
			controllers.Add(controller);
			return controller;
		}

		public Form1 Show()
		{
			Form = new Form1();
			Form.Show();
			Application.DoEvents();
			return Form;
		}

		/// <summary>
		/// Shows Form1 against a controller on COM1, past the V0.0 and 1F of the start.
		/// </summary>
		public Controller Start()
		{
			Controller com1 = Controller();
			Show();
			Assert.Equal("V0.0", com1.Next());
			Assert.Equal("1F", com1.Next());
			return com1;
		}

		public T Get<T>(string name) where T : Control
		{
			return Find<T>(Form, name);
		}

		public static T Find<T>(Control parent, string name) where T : Control
		{
			return (T) parent.Controls.Find(name, true)[0];
		}

		/// <summary>
		/// Raises a control's event as a user's action does, through its protected On method.
		/// </summary>
		public static void Raise(Control control, string onMethod)
		{
			control.GetType().GetMethod(onMethod, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { EventArgs.Empty });
		}

		/// <summary>
		/// Runs act on the dialog of type T once it shows; act ends by closing it.
		/// </summary>
		public static void OnDialog<T>(Action<T> act) where T : System.Windows.Forms.Form
		{
			Timer timer = new Timer { Interval = 50 };
			timer.Tick += delegate
			{
				T dialog = Application.OpenForms.OfType<T>().FirstOrDefault();
				if (dialog != null && dialog.Visible)
				{
					timer.Stop();
					act(dialog);
				}
			};
			timer.Start();
		}

		public void Dispose()
		{
			if (Form != null && !Form.IsDisposed)
			{
				Form.Dispose();
			}
			foreach (Controller controller in controllers)
			{
				controller.Process.Kill();
			}
			Directory.Delete(Folder, true);
		}
	}
}
