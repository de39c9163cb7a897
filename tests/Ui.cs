using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

namespace ProjectNameSpace
{
	/// <summary>
	/// Starts the main form as Program.Main does and answers the modal dialogs that it opens.
	/// </summary>
	static class Ui
	{
		const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
		
		public static readonly string SettingsFile = Path.Combine(Application.StartupPath, "Settings.ini");
		
		public static object Get(object owner, string field) { return owner.GetType().GetField(field, Any).GetValue(owner); }
		
		public static void Call(object owner, string method, params object[] args) { owner.GetType().GetMethod(method, Any).Invoke(owner, args); }
		
		public static Control Find(Form form, string name) { return form.Controls.Find(name, true)[0]; }
		
		public static void Click(Form form, string button) { ((Button)Find(form, button)).PerformClick(); }
		
		public static NotifyIcon Tray(MainForm main) { return (NotifyIcon)Get(main, "notifyIcon_TrayIcon"); }
		
		static readonly List<MainForm> started = new List<MainForm>();
		static readonly List<System.Windows.Forms.Timer> timers = new List<System.Windows.Forms.Timer>();
		
		public static MainForm Start(string settings)
		{
			File.WriteAllText(SettingsFile, settings);
			var main = new MainForm();
			started.Add(main);
			timers.Add((System.Windows.Forms.Timer)Get(main, "sinhrTimer"));
			main.Show();
			return main;
		}
		
		/// <summary>
		/// Closes each program started as its tray menu does and stops the timers that they leave behind.
		/// </summary>
		public static void CloseAll()
		{
			foreach (MainForm main in started) if (!main.IsDisposed) main.closeMainForm = true;
			foreach (var timer in timers) timer.Stop();
			started.Clear();
			timers.Clear();
		}
		
		/// <summary>
		/// Runs act; a message box that it opens is read and closed, any other dialog is handed to
		/// answer once. Returns the texts of the message boxes.
		/// </summary>
		public static List<string> Answering(Action<Form> answer, Action act)
		{
			var messages = new List<string>();
			var seen = new HashSet<Form>();
			var timer = new System.Windows.Forms.Timer { Interval = 100 };
			timer.Tick += (s, e) =>
			{
				Form top = Application.OpenForms.Cast<Form>().LastOrDefault();
				if (top == null || top is MainForm || !seen.Add(top)) return;
				FieldInfo text = top.GetType().GetField("msgbox_text", Any);
				if (text != null)
				{
					messages.Add((string)text.GetValue(top));
					top.Close();
				}
				else top.BeginInvoke(answer, top);
			};
			timer.Start();
			try { act(); }
			finally { timer.Dispose(); }
			return messages;
		}
		
		/// <summary>
		/// Pumps the messages, the main form's timer among them, until done holds or the seconds pass.
		/// </summary>
		public static bool Until(Func<bool> done, double seconds = 10)
		{
			var clock = Stopwatch.StartNew();
			while (!done())
			{
				if (clock.Elapsed.TotalSeconds > seconds) return false;
				Application.DoEvents();
				Thread.Sleep(20);
			}
			return true;
		}
	}
}
