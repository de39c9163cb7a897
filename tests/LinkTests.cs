/*
 * Runs the serial link end to end: socat joins two pseudo-terminals, the program opens one end and
 * a Python script answers on the other. SerialLine owns both processes and the link files. Each
 * test starts the form on its port, clicks connect and waits with Ui.Until, whose message pump
 * lets the form's timer call Comm.Sinhronize. The tests cover the time sent each second, moving
 * the link between ports, and the two failure reports: a far end that has gone silent and a line
 * that has vanished.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace ProjectNameSpace
{
	/// <summary>
	/// The link's jobs over the stand-ins in stubs/: a pty pair from socat, far_end.py at its far end.
	/// </summary>
	public class LinkTests : IDisposable
	{
		/// <summary>
		/// Dispose can run twice, by hand and through using; Stop skips a process that has already
		/// exited.
		/// </summary>
		sealed class SerialLine : IDisposable
		{
			public readonly string Port;
			readonly string far;
			readonly Process socat;
			readonly Process farEnd;
			
			public SerialLine(string port)
			{
				Port = port;
				far = Path.Combine(Path.GetTempPath(), Path.GetFileName(port) + ".far");
				File.Delete(far);
				// echo=0 stops the far side from echoing the time lines back, which Comm would
				// take for an answer because it accepts any newline.
				socat = Run("socat", "pty,raw,echo=0,link=" + Port + " pty,raw,echo=0,link=" + far);
				// far_end.py is given the far path, so it can start only after socat has created
				// that link.
				Ui.Until(() => File.Exists(far));
				farEnd = Run("python3", Path.Combine(Application.StartupPath, "far_end.py") + " " + far);
			}
			
			static Process Run(string file, string arguments)
			{
				return Process.Start(new ProcessStartInfo(file, arguments) { UseShellExecute = false, RedirectStandardOutput = true });
			}
			
			static void Stop(Process process)
			{
				if (process.HasExited) return;
				process.Kill();
				process.WaitForExit();
			}
			
			/// <summary>
			/// Stops the far end, which is how the link is lost, and returns what it printed.
			/// </summary>
			public string StopFarEnd()
			{
				Stop(farEnd);
				// The output is read only after the kill, so ReadToEnd gets everything printed
				// during the run.
				return farEnd.StandardOutput.ReadToEnd();
			}
			
			public void Dispose()
			{
				StopFarEnd();
				Stop(socat);
				File.Delete(Port);
				File.Delete(far);
			}
		}
		
		public void Dispose() { Ui.CloseAll(); }
		
		static Color Lamp(MainForm main) { return Ui.Find(main, "connCondition").BackColor; }
		
		[Fact]
		public void ConnectSendsThePcTimeEachSecondUntilDisconnected()
		{
			using (var line = new SerialLine(Path.Combine(Path.GetTempPath(), "synchronizer-line")))
			{
				MainForm main = Ui.Start(line.Port + "\n");
				var comm = (Comm)Ui.Get(main, "comm");
				// One second before connecting is the lower bound for the first time received,
				// because the sent text drops the fraction of a second.
				DateTime connected = DateTime.Now.AddSeconds(-1);
				
				Ui.Click(main, "button_Connect");
				// Open sets 1 at once; 2 needs a reply seen on a later timer tick, hence the wait
				// for green.
				Assert.Equal(1, comm.connectionState);
				Assert.True(Ui.Until(() => Lamp(main) == Color.FromArgb(0, 255, 0)));
				Assert.StartsWith("Bремя и дата ПК:\t", Ui.Find(main, "textBox_Comm_Status").Text);
				Assert.Equal("Отключить", Ui.Find(main, "button_Connect").Text);
				
				Ui.Click(main, "button_Connect");
				Assert.True(Ui.Until(() => Lamp(main) == Color.FromArgb(255, 0, 0)));
				Assert.Equal(0, comm.connectionState);
				
				string[] received = line.StopFarEnd().Split('\n');
				Assert.True(received.Length > 2);
				// The far end prints each time it received after the word set, and the first of
				// these must fall between the connect and now.
				Assert.InRange(DateTime.ParseExact(received[0], "'set 'dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture),
				               connected, DateTime.Now);
			}
		}
		
		[Fact]
		public void PickingAPortFromTheListMovesTheConnectionOnlyWhileConnected()
		{
			using (var first = new SerialLine("/dev/ttyS90"))
			using (var second = new SerialLine("/dev/ttyS91"))
			{
				MainForm main = Ui.Start(first.Port + "\n");
				var comm = (Comm)Ui.Get(main, "comm");
				var list = (ComboBox)Ui.Find(main, "comboBox_COM_PortsList");
				
				Ui.Call(list, "OnClick", EventArgs.Empty);
				Assert.Contains(second.Port, list.Items.Cast<string>());
				list.SelectedItem = second.Port;
				Assert.Equal(second.Port, main.COM_Port);
				// While disconnected, a pick changes only the form's port, and TryToReconnect
				// returns at once.
				Assert.Equal(0, comm.connectionState);
				
				Ui.Click(main, "button_Connect");
				Assert.True(Ui.Until(() => comm.connectionState == 2));
				list.SelectedItem = first.Port;
				Assert.Equal(first.Port, comm.currCOM_Port);
				// While connected, a pick closes the port and reopens it on the new one, so the
				// state starts again at 1 and rises to 2 once the far end answers.
				Assert.Equal(1, comm.connectionState);
				Assert.True(Ui.Until(() => comm.connectionState == 2));
			}
		}
		
		[Fact]
		public void LosingTheFarEndAndThenTheLineIsReportedOnceEach()
		{
			using (var line = new SerialLine(Path.Combine(Path.GetTempPath(), "synchronizer-line")))
			{
				MainForm main = Ui.Start(line.Port + "\n");
				var comm = (Comm)Ui.Get(main, "comm");
				var reports = new List<string>();
				comm.UpdateCommStatus += reports.Add;
				Ui.Click(main, "button_Connect");
				Assert.True(Ui.Until(() => comm.connectionState == 2));
				// The form is hidden in the tray, so the loss report appears as a balloon tip
				// rather than a message box.
				main.Close();
				Assert.True(Ui.Until(() => !main.Visible));
				
				var boxes = Ui.Answering(form => { }, () =>
				{
					line.StopFarEnd();
					// Expected to time out: only the first tick without a reply moves 2 to 1 and
					// reports; later ticks stay at 1 without a report.
					Ui.Until(() => reports.Count > 1, 4);
				});
				Assert.Empty(boxes);
				Assert.Equal(Color.FromArgb(255, 255, 0), Lamp(main));
				Assert.Equal(new[] { "Потеряна связь с ЭВМ на порту " + line.Port }, reports);
				Assert.Equal(reports[0], Ui.Tray(main).BalloonTipText);
				
				// Killing socat removes the pty, so the next access throws, and Comm closes the
				// port and reports the failure.
				line.Dispose();
				Assert.True(Ui.Until(() => Lamp(main) == Color.FromArgb(255, 0, 0)));
				Assert.Equal(2, reports.Count);
				Assert.StartsWith("Сбой порта " + line.Port, reports[1]);
			}
		}
	}
}
