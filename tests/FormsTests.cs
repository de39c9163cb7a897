/*
 * Drives the main form through what the user sees: the start state taken from the settings file,
 * hiding to the tray, a failed connect, the password in front of the settings, changing that
 * password and the autostart switch. Each test starts the program with Ui.Start and answers its
 * dialogs through Ui.Answering, whose callback tells the forms apart by type. The settings file,
 * the registry values and Ui's static lists are shared between tests, which is why parallel runs
 * are turned off.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ProjectNameSpace
{
	public class FormsTests : IDisposable
	{
		/// <summary>
		/// Autostart is the value named Synchronizer under this key: the executable path when it is
		/// on, and no value when it is off.
		/// </summary>
		const string RunKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Run\";
		const string PasswordKey = @"SOFTWARE\Synchronizer\";
		
		/// <summary>
		/// xUnit builds a new instance for each test, so this cleanup runs before every one.
		/// </summary>
		public FormsTests()
		{
			// Each test starts as on a new machine: no password stored and no autostart.
			Registry.CurrentUser.CreateSubKey(PasswordKey).DeleteValue("password", false);
			Registry.CurrentUser.CreateSubKey(RunKey).DeleteValue("Synchronizer", false);
		}
		
		/// <summary>
		/// Makes every started form really close and stops its timer, so a form left in the tray
		/// cannot keep ticking into the next test.
		/// </summary>
		public void Dispose() { Ui.CloseAll(); }
		
		static void EnterPassword(Form form, string password)
		{
			Ui.Find(form, "textBox_Password").Text = password;
			Ui.Click(form, "button_Accept");
		}
		
		/// <summary>
		/// Each row pairs a settings file with the port the list must show: the first line names
		/// the port, and an empty file falls back to COM1.
		/// </summary>
		[Theory]
		[InlineData("/dev/ttyS7\n", "/dev/ttyS7")]
		[InlineData("", "COM1")]
		public void StartShowsThePortFromSettingsAndNoLink(string settings, string port)
		{
			MainForm main = Ui.Start(settings);
			
			Assert.Equal("Synchronizer", main.Text);
			Assert.Equal(port, Ui.Find(main, "comboBox_COM_PortsList").Text);
			Assert.Equal("Подключить", Ui.Find(main, "button_Connect").Text);
			// Pure red means no link; LinkTests expects green for a working link and yellow for a
			// silent far end.
			Assert.Equal(Color.FromArgb(255, 0, 0), Ui.Find(main, "connCondition").BackColor);
			Assert.StartsWith("Нарушена или отсутствует связь", Ui.Find(main, "textBox_Comm_Status").Text);
			var menu = Ui.Tray(main).ContextMenuStrip;
			Assert.Equal(new[] { "Развернуть Synchronizer", "Настройки Synchronizer", "Закрыть Synchronizer" },
			             menu.Items.Cast<ToolStripItem>().Select(item => item.Text));
		}
		
		[Fact]
		public void ClosingTheWindowHidesItInTheTrayAndCloseWritesThePort()
		{
			MainForm main = Ui.Start("/dev/ttyS7\n");
			var menu = Ui.Tray(main).ContextMenuStrip;
			
			// A close by the user only hides the window without disposing it, and the first tray
			// item brings it back in the normal state.
			main.Close();
			Assert.True(Ui.Until(() => !main.Visible));
			Assert.False(main.IsDisposed);
			menu.Items[0].PerformClick();
			Assert.True(main.Visible);
			Assert.Equal(FormWindowState.Normal, main.WindowState);
			// Unlike the user close above, a Windows shutdown must not be cancelled; OnFormClosing
			// is called directly because no real shutdown is sent.
			var shutdown = new FormClosingEventArgs(CloseReason.WindowsShutDown, false);
			Ui.Call(main, "OnFormClosing", shutdown);
			Assert.False(shutdown.Cancel);
			
			// The file is emptied first, so the port found on its first line afterwards can only
			// have been written by the exit from the third tray item.
			File.WriteAllText(Ui.SettingsFile, "");
			menu.Items[2].PerformClick();
			Assert.True(main.IsDisposed);
			Assert.Equal("/dev/ttyS7", File.ReadAllLines(Ui.SettingsFile)[0]);
		}
		
		[Fact]
		public void ConnectingToAPortThatCannotBeOpenedShowsWhyAndStaysRed()
		{
			MainForm main = Ui.Start("/dev/no-such-port\n");
			
			// The empty answer is enough: Answering reads and closes message boxes by itself.
			var messages = Ui.Answering(form => { }, () => Ui.Click(main, "button_Connect"));
			
			Assert.Single(messages);
			Assert.StartsWith("Не удалось открыть порт /dev/no-such-port", messages[0]);
			Assert.Equal(Color.FromArgb(255, 0, 0), Ui.Find(main, "connCondition").BackColor);
			Assert.Equal("Подключить", Ui.Find(main, "button_Connect").Text);
		}
		
		[Fact]
		public void SettingsOpenOnlyBehindThePassword()
		{
			MainForm main = Ui.Start("");
			
			var messages = Ui.Answering(form => EnterPassword(form, "54321"),
			                            () => Ui.Click(main, "button_Settings"));
			Assert.Equal(new[] { "Неверный пароль" }, messages);
			Assert.Null(Ui.Get(main, "settingsForm"));
			Assert.True(main.Enabled);
			// The constructor deleted the password, yet after the first prompt it reads 12345, so
			// the program stores that value when none is there.
			Assert.Equal("12345", Registry.CurrentUser.OpenSubKey(PasswordKey).GetValue("password"));
			
			string opened = null;
			messages = Ui.Answering(form =>
			{
				// The callback runs once for each new dialog: first the password prompt, then the
				// settings dialog, whose title is recorded before it is cancelled.
				if (form is PasswordForm) EnterPassword(form, "12345");
				else { opened = form.Text; Ui.Click(form, "button_Cansel"); }
			}, () => Ui.Click(main, "button_Settings"));
			Assert.Empty(messages);
			Assert.Equal("Настройки", opened);
		}
		
		[Fact]
		public void ChangePasswordKeepsTheDialogOpenOnErrorsAndStoresTheNewOne()
		{
			MainForm main = Ui.Start("");
			bool openAfterErrors = false;
			
			var messages = Ui.Answering(form =>
			{
				if (form is PasswordForm) EnterPassword(form, "12345");
				else if (form is SettingsForm) { Ui.Click(form, "button_ChangePassword"); Ui.Click(form, "button_Cansel"); }
				else
				{
					// Each attempt holds the old, new and confirmation texts: a wrong old
					// password, then a mismatched confirmation, then a valid change.
					foreach (var attempt in new[] { "1111 abc abc", "12345 abc abd", "12345 abc abc" })
					{
						string[] texts = attempt.Split(' ');
						Ui.Find(form, "textBox_OldPassword").Text = texts[0];
						Ui.Find(form, "textBox_NewPassword").Text = texts[1];
						Ui.Find(form, "textBox_ControlPassword").Text = texts[2];
						// This is read before each click, so the value kept is the dialog's
						// visibility after the two failed attempts.
						openAfterErrors = form.Visible;
						Ui.Click(form, "button_Accept");
					}
				}
			}, () => Ui.Click(main, "button_Settings"));
			
			Assert.Equal(new[] { "Неверный старый пароль", "Введенный новый пароль не совпадает с подтвержденным",
			                     "Пароль изменен успешно" }, messages);
			Assert.True(openAfterErrors);
			Assert.Equal("abc", Registry.CurrentUser.OpenSubKey(PasswordKey).GetValue("password"));
		}
		
		[Fact]
		public void AutostartStartsMinimisedAndConnects()
		{
			MainForm main = Ui.Start("/dev/no-such-port\n");
			bool shownChecked = false;
			// Opens the settings from the second tray item, records whether the autostart box was
			// checked when it was shown, sets it and saves.
			Action<bool> setAutostart = on => Ui.Answering(form =>
			{
				if (form is PasswordForm) EnterPassword(form, "12345");
				else
				{
					var autostart = (CheckBox)Ui.Find(form, "checkBox_AutoStart");
					shownChecked = autostart.Checked;
					autostart.Checked = on;
					Ui.Click(form, "button_ApplyAndSave");
				}
			}, () => Ui.Tray(main).ContextMenuStrip.Items[1].PerformClick());
			
			setAutostart(true);
			Assert.False(shownChecked);
			Ui.CloseAll();
			Assert.Equal(Application.ExecutablePath, Registry.CurrentUser.OpenSubKey(RunKey).GetValue("Synchronizer"));
			
			main = Ui.Start("/dev/no-such-port\n");
			Assert.True(Ui.Until(() => !main.Visible));
			Assert.StartsWith("Не удалось открыть порт /dev/no-such-port",
			                  Ui.Tray(main).BalloonTipText);
			
			setAutostart(false);
			// The box now shows as checked, so the dialog reflects the autostart setting saved
			// before the restart.
			Assert.True(shownChecked);
			Assert.Null(Registry.CurrentUser.OpenSubKey(RunKey).GetValue("Synchronizer"));
		}
	}
}
