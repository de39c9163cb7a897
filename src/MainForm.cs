/*
 * The main window of a tray program that keeps a serial link through a Comm object and shows its
 * state. A one-second timer calls Comm.Sinhronize and then redraws the status; the Comm
 * UpdateCommStatus event feeds the same ShowCommStatus. The port is read from Settings.ini beside
 * the executable on load and written back on close. If the window title appears in the current
 * user's Run key, the form starts minimised and connects at once. Minimising hides the window to
 * the tray icon, whose menu restores it, opens settings or really exits.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.IO;

using Microsoft.Win32;

namespace ProjectNameSpace
{
	/// <summary>
	/// Главная форма.
	/// </summary>
	public class MainForm : System.Windows.Forms.Form
	{
		#region Общерабочие переменные
		
		/// <summary>
		/// Устройство связи.
		/// </summary>
		Comm comm;
		/// <summary>
		/// Таймер синхронизации.
		/// </summary>
		static Timer sinhrTimer;
		
		/// <summary>
		/// Иконка, используемая, когда нарушена или отсутствует связь между ЭВМ.
		/// </summary>
		Icon iconNoComm;
		
		/// <summary>
		/// Starts empty; the COM_Port getter reports COM1 until a port is stored.
		/// </summary>
		string _COM_Port = "";
		
		bool _closeMainForm;
		
		#endregion
		
		#region Свойства
		/// <summary>
		/// Свойство номера COM-порта. Всегда возвращает непустую строку.
		/// </summary>
		public string COM_Port
		{
			get
			{
				if (_COM_Port == "" || _COM_Port == null)
				{return "COM1";}
				else
				{return _COM_Port;}
			}
			set
			{
				if (value == "" || value == null)
				{value = "COM1";}
				_COM_Port = value;
			}
		}
		
		/// <summary>
		/// Свойство закрытия программы.
		/// </summary>
		public bool closeMainForm
		{
			get {return _closeMainForm;}
			set
			{
				_closeMainForm = value;
				// Setting true calls Close, and MainForm_FormClosing reads this flag to let that
				// close through instead of minimising.
				if (value) {Close();}
			}
		}
		#endregion
		
		#region Main
		
		/// <summary>
		/// Конструктор.
		/// </summary>
		public MainForm()
		{
			comm = new Comm();
			sinhrTimer = new Timer();
			InitializeComponent();
			
			Icon = new Icon(Application.StartupPath+"\\App.ico");
			iconNoComm = new Icon(Application.StartupPath+"\\App_NoComm.ico");
			
			notifyIcon_TrayIcon.Icon = iconNoComm;
			// Mono's NotifyIcon(IContainer) does not join the container, so Dispose would not remove it.
			components.Add(notifyIcon_TrayIcon);
			// InitializeComponent has already set this.Text, so each menu label ends with the
			// window title.
			notifyIcon_TrayIcon.ContextMenuStrip = new ContextMenuStrip();
			notifyIcon_TrayIcon.ContextMenuStrip
				.Items.Add("Развернуть "+this.Text, null, notifyIcon_TrayIcon_DoubleClick);
			notifyIcon_TrayIcon.ContextMenuStrip
				.Items.Add("Настройки "+this.Text, null, this.ShowSettingsForm);
			notifyIcon_TrayIcon.ContextMenuStrip
				.Items.Add("Закрыть "+this.Text, null, ContextMenuStrip_CloseItemClicked);
			
			notifyIcon_TrayIcon.Text = this.Text;
			notifyIcon_TrayIcon.BalloonTipTitle = this.Text;
			
			// Comm passes its message text here; an empty text only redraws the indicators and
			// status box.
			comm.UpdateCommStatus += ShowCommStatus;
			
			sinhrTimer.Tick += SinhronizeByTimer;
			
			// A Windows Forms timer raises Tick on the UI thread, so the handler may update
			// controls directly.
			sinhrTimer.Interval = 1000;
			
			sinhrTimer.Start();
		}
		
		#endregion
		
		#region Обработчики событий формы
		
		void MainForm_Load(object sender, System.EventArgs e)
		{
			// Loads the port before the first redraw, and may already minimise the form and
			// connect.
			LoadSettings();
			
			ShowCommStatus("");
		}
		
		void MainForm_FormClosing(object sender, FormClosingEventArgs e)
		{
			// Closing a visible window by the user only minimises it to the tray. The form really
			// closes when closeMainForm is true, the window is already minimised or Windows ends the
			// session.
			if (!closeMainForm && e.CloseReason == CloseReason.UserClosing && WindowState != FormWindowState.Minimized)
			{
				// Cancelling and then minimising raises MainForm_Resize, which hides the form to
				// the tray.
				e.Cancel = true;
				
				WindowState = FormWindowState.Minimized;
			}
		}
		
		void MainForm_FormClosed(object sender, FormClosedEventArgs e)
		{
			// The port is saved on every real close, including the end of a session.
			SaveSettings();
		}
		
		/// <summary>
		/// True while a balloon or message box is up, so ShowMessage reports one error at a time;
		/// cleared on minimise, restore or a balloon click.
		/// </summary>
		bool showedMessage;
		// Resize, not ClientSizeChanged: Mono raises no ClientSizeChanged when the window is minimised.
		void MainForm_Resize(object sender, EventArgs e)
		{
			Form f =(Form)sender;
			if (f.WindowState == FormWindowState.Minimized)
			{
				f.ShowInTaskbar = false;
				f.Hide();
				
				ShowCommStatus("");
				
				showedMessage = false;
			}
		}
		
		void notifyIcon_TrayIcon_DoubleClick(object sender, System.EventArgs e)
		{
			Show();
			WindowState = FormWindowState.Normal;
			
			ShowInTaskbar = true;
			// Toggling TopMost brings the restored window to the front without leaving it always
			// on top.
			TopMost = true;
			TopMost = false;
			
			showedMessage = false;
		}
		
		void ContextMenuStrip_CloseItemClicked(object sender, System.EventArgs e)
		{
			closeMainForm = true;
		}
		
		void comboBox_COM_PortsList_Click(object sender, System.EventArgs e)
		{
			ComboBox combo= (ComboBox)sender;
			// Refilled on each click, so ports attached since the last click show up.
			string[] ports = comm.GetPortNames();
			
			combo.Items.Clear();
			combo.Items.AddRange(ports);
		}
		
		void comboBox_COM_PortsList_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			ComboBox combo= (ComboBox)sender;
			
			// COM_Port turns an empty selection into COM1 before the reconnect.
			COM_Port = combo.Text; // Выбранный COM-порт
			
			comm.TryToReconnect(COM_Port);
		}
		
		void button_Connect_Click(object sender, System.EventArgs e)
		{
			// Reuses the stored port; the button caption switches between connect and disconnect
			// in ShowCommStatus.
			comm.currCOM_Port = COM_Port;
			comm.ReActivateConnection();
		}
		#endregion
		
		#region Обработчики событий устройств
		
		// Задачи обработчика таймера:
		// 
		// 1. Синхронизация.
		void SinhronizeByTimer(object sender, EventArgs e)
		{
			// The redraw after each sync makes the clock in the status box advance once a second
			// while connected.
			comm.Sinhronize();
			
			ShowCommStatus("");
		}
		#endregion
		
		#region Прочие обработчики
		
		/// <summary>
		/// Форма настроек. Может открываться одновременно с главной формой.
		/// </summary>
		SettingsForm settingsForm;
		
		/// <summary>
		/// Открытие формы настроек.
		/// </summary>
		void ShowSettingsForm(object sender, EventArgs e)
		{
			// A non-null field means the dialog is open, so a second request does nothing. It is
			// cleared in FormClosed, if the password closed the form already or if ShowDialog throws.
			if (settingsForm == null)
			{
				settingsForm = new SettingsForm(this);
				// Subscribed before ShowDialog, so the field is cleared however the dialog ends.
				settingsForm.FormClosed += settingsForm_FormClosed;
				
				// Under Mono ShowDialog of a closed form throws only after it has disabled this form.
				if (settingsForm.IsDisposed) settingsForm = null;
				else try { using (settingsForm) settingsForm.ShowDialog(); }
				catch
				{
					settingsForm = null;
				}
			}
		}
		
		/// <summary>
		/// Событие закрытия формы настроек.
		/// </summary>
		void settingsForm_FormClosed(object sender, FormClosedEventArgs e)
		{
			settingsForm = null;
		}
		
		void notifyIcon_TrayIcon_BalloonTipClicked(object sender, EventArgs e)
		{
			showedMessage = false;
		}
		#endregion
		
		#region Методы отображения состояний
		
		// Задачи метода:
		// 
		// 1. Вывод сообщения об ошибке.
		void ShowMessage(string message)
		{
			
			// Empty text means a redraw only, so nothing is shown.
			if (message == "") return;
			
			
			if (!showedMessage)
			{
				// Hidden in the tray, the window reads as Normal under Mono, which recreates it when
				// ShowInTaskbar changes.
				if (WindowState == FormWindowState.Minimized || !Visible)
				{
					notifyIcon_TrayIcon.BalloonTipText = message;
					notifyIcon_TrayIcon.BalloonTipIcon = ToolTipIcon.Info;
					// The balloon timeout does not clear showedMessage; later errors stay silent
					// until the balloon is clicked or the window is minimised or restored.
					notifyIcon_TrayIcon.ShowBalloonTip(3000);
					showedMessage = true;
				}
				else
				{
					// Set before the modal box because timer ticks still run while it is open and
					// would otherwise stack more boxes; reset once it is dismissed.
					showedMessage = true;
					MessageBox.Show(message, "Ошибка", MessageBoxButtons.OK,
					                MessageBoxIcon.Hand);
					showedMessage = false;
				}
			}
		}
		
		void ShowCommStatus(string message)
		{
			// State 0 counts as disconnected for the caption, and any other value as connected.
			if (comm.connectionState == 0) button_Connect.Text = "Подключить";
			else button_Connect.Text = "Отключить";
			
			// 0 is red, 1 yellow, 2 green; only state 2 puts the normal icon in the tray, and an
			// unlisted value leaves colour and icon unchanged.
			switch (comm.connectionState)
			{
				case 0:
					{
						connCondition.BackColor = Color.FromArgb(255, 0, 0);
						notifyIcon_TrayIcon.Icon = iconNoComm;
						break;
					}
				case 1:
					{
						connCondition.BackColor = Color.FromArgb(255, 255, 0);
						notifyIcon_TrayIcon.Icon = iconNoComm;
						break;
					}
				case 2:
					{
						connCondition.BackColor = Color.FromArgb(0, 255, 0);
						notifyIcon_TrayIcon.Icon = Icon;
						break;
					}
			}
			
			// Вывод сообщения, полученного из параметра
			ShowMessage(message);
			
			// Вывод сообщения связанного с текущем состоянием диспетчера
			string status_message = "";
			// Every state but 2 is reported as a broken link.
			if (comm.connectionState != 2)
			{
				// Связь нарушена или отсутствует
				status_message = status_message + "Нарушена или отсутствует связь"+Environment.NewLine+Environment.NewLine;
				textBox_Comm_Status.BackColor = Color.FromArgb(255, 63, 63);
			}
			else
			{
				DateTime dtime = DateTime.Now;
				// Builds H:MM:SS, a tab, then D:MM:YYYY; e.g. hour 9, minute 5, second 7 gives
				// 9:05:07, and day 3, month 3 gives 3:03: before the year. Hour and day are not
				// padded.
				string dt = ""+dtime.Hour+":";
				if (dtime.Minute < 10) dt += "0";
				dt += ""+dtime.Minute+":";
				if (dtime.Second < 10) dt += "0";
				dt += ""+ dtime.Second+"\t";
				dt +=dtime.Day+":";
				if (dtime.Month < 10) dt += "0";
				dt += ""+dtime.Month+":";
				dt += ""+dtime.Year + Environment.NewLine;
				status_message = status_message + "Bремя и дата ПК:\t"+dt;
				textBox_Comm_Status.BackColor = Color.FromArgb(63, 255, 63);
			}
			
			textBox_Comm_Status.Text = status_message;
		}
		#endregion
		#region Методы работы с файлами
		
		/// <summary>
		/// A bare file name; both file methods join it to Application.StartupPath.
		/// </summary>
		static string setFile = "Settings.ini";
		
		void SaveSettings()
		{
			// Сохранение стартовых настроек
			using(FileStream fStream = new FileStream(Application.StartupPath+"\\"+setFile,
			                                          FileMode.Create, FileAccess.Write))
			{
				// FileMode.Create truncates any older file, so it holds only the current port
				// line.
				StreamWriter sWriter = new StreamWriter(fStream);
				
				// Порт для соединения:
				sWriter.WriteLine(COM_Port);
			
				// Closing the writer flushes the port line to the stream before the using block
				// ends.
				sWriter.Close();
			}
		}
		
		void LoadSettings()
		{
			// Загрузка настроек
			using(FileStream fStream = new FileStream(Application.StartupPath+"\\"+setFile,
			                                          FileMode.OpenOrCreate, FileAccess.Read))
			{
				// A newly created empty file makes ReadLine return null, which COM_Port turns into
				// COM1.
				StreamReader sReader = new StreamReader(fStream);
				
				// Порт для соединения
				COM_Port = sReader.ReadLine();
				
				sReader.Close();
			}
			
			// The combo box is a DropDownList, so the port is added as an item before it is set as
			// the text.
			comboBox_COM_PortsList.Items.Add(COM_Port);
			comboBox_COM_PortsList.Text = COM_Port;
			
			// Настройка запуска программы вместе с системой
			// Доставание запущенного приложения
			string keyName = "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run\\";
			// Opened for writing, and created first when the key is absent.
			RegistryKey rkApp = Registry.CurrentUser.OpenSubKey(keyName, true);
			if (rkApp == null)
			{
				Registry.CurrentUser.CreateSubKey(keyName).Close();
				rkApp = Registry.CurrentUser.OpenSubKey(keyName, true);
			}
			
			// Приложение запущено изначально на запуск системы
			try { if (rkApp.GetValue(Text) != null)
				{
					// A value named after the window title means the program starts with Windows,
					// so it starts hidden in the tray through MainForm_Resize and connects at
					// once.
					WindowState = FormWindowState.Minimized;
					
					comm.currCOM_Port = COM_Port;
					comm.ReActivateConnection();
				}
				// Any registry error is swallowed by the empty catch below, so loading still
				// finishes.
				rkApp.Close();
			}
			catch {}
		}
		#endregion
		
		#region Designer code for Form controls
		private System.Windows.Forms.TextBox connCondition;
		private System.Windows.Forms.Button button_Connect;
		private System.Windows.Forms.ComboBox comboBox_COM_PortsList;
		private System.Windows.Forms.TextBox textBox_Comm_Status;
		/// <summary>
		/// InitializeComponent makes it visible, so the tray icon is present even while the window
		/// is open.
		/// </summary>
		private System.Windows.Forms.NotifyIcon notifyIcon_TrayIcon;
		private System.Windows.Forms.GroupBox group_ConnSettings;
		private System.Windows.Forms.Button button_Settings;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if(components != null)
				{components.Dispose();}
			}
			base.Dispose(disposing);
		}
		
		/// <summary>
		/// This methods is needed to support the designer.
		/// </summary>
		private void InitializeComponent()
		{
		    this.components = new System.ComponentModel.Container();
		    System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
		    this.connCondition = new System.Windows.Forms.TextBox();
		    this.button_Connect = new System.Windows.Forms.Button();
		    this.comboBox_COM_PortsList = new System.Windows.Forms.ComboBox();
		    this.textBox_Comm_Status = new System.Windows.Forms.TextBox();
		    this.notifyIcon_TrayIcon = new System.Windows.Forms.NotifyIcon(this.components);
		    this.group_ConnSettings = new System.Windows.Forms.GroupBox();
		    this.button_Settings = new System.Windows.Forms.Button();
		    this.group_ConnSettings.SuspendLayout();
		    this.SuspendLayout();
		    // 
		    // connCondition
		    // 
		    this.connCondition.Location = new System.Drawing.Point(191, 19);
		    this.connCondition.Name = "connCondition";
		    this.connCondition.ReadOnly = true;
		    this.connCondition.Size = new System.Drawing.Size(21, 20);
		    this.connCondition.TabIndex = 12;
		    // 
		    // button_Connect
		    // 
		    this.button_Connect.Location = new System.Drawing.Point(6, 17);
		    this.button_Connect.Name = "button_Connect";
		    this.button_Connect.Size = new System.Drawing.Size(92, 23);
		    this.button_Connect.TabIndex = 11;
		    this.button_Connect.Text = "Подключиться";
		    this.button_Connect.UseVisualStyleBackColor = true;
		    this.button_Connect.Click += new System.EventHandler(this.button_Connect_Click);
		    // 
		    // comboBox_COM_PortsList
		    // 
		    this.comboBox_COM_PortsList.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
		    this.comboBox_COM_PortsList.FormattingEnabled = true;
		    this.comboBox_COM_PortsList.Location = new System.Drawing.Point(120, 19);
		    this.comboBox_COM_PortsList.Name = "comboBox_COM_PortsList";
		    this.comboBox_COM_PortsList.Size = new System.Drawing.Size(65, 21);
		    this.comboBox_COM_PortsList.TabIndex = 10;
		    this.comboBox_COM_PortsList.SelectedIndexChanged += new System.EventHandler(this.comboBox_COM_PortsList_SelectedIndexChanged);
		    this.comboBox_COM_PortsList.Click += new System.EventHandler(this.comboBox_COM_PortsList_Click);
		    // 
		    // textBox_Comm_Status
		    // 
		    this.textBox_Comm_Status.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
		    this.textBox_Comm_Status.Location = new System.Drawing.Point(12, 71);
		    this.textBox_Comm_Status.Multiline = true;
		    this.textBox_Comm_Status.Name = "textBox_Comm_Status";
		    this.textBox_Comm_Status.ReadOnly = true;
		    this.textBox_Comm_Status.Size = new System.Drawing.Size(382, 80);
		    this.textBox_Comm_Status.TabIndex = 26;
		    this.textBox_Comm_Status.TabStop = false;
		    // 
		    // notifyIcon_TrayIcon
		    // 
		    this.notifyIcon_TrayIcon.BalloonTipIcon = System.Windows.Forms.ToolTipIcon.Info;
		    this.notifyIcon_TrayIcon.Visible = true;
		    this.notifyIcon_TrayIcon.DoubleClick += new System.EventHandler(this.notifyIcon_TrayIcon_DoubleClick);
		    this.notifyIcon_TrayIcon.BalloonTipClicked += new System.EventHandler(this.notifyIcon_TrayIcon_BalloonTipClicked);
		    // 
		    // group_ConnSettings
		    // 
		    this.group_ConnSettings.Controls.Add(this.comboBox_COM_PortsList);
		    this.group_ConnSettings.Controls.Add(this.button_Connect);
		    this.group_ConnSettings.Controls.Add(this.connCondition);
		    this.group_ConnSettings.Location = new System.Drawing.Point(12, 12);
		    this.group_ConnSettings.Name = "group_ConnSettings";
		    this.group_ConnSettings.Size = new System.Drawing.Size(219, 50);
		    this.group_ConnSettings.TabIndex = 26;
		    this.group_ConnSettings.TabStop = false;
		    this.group_ConnSettings.Text = "Соединение";
		    // 
		    // button_Settings
		    // 
		    this.button_Settings.Location = new System.Drawing.Point(238, 29);
		    this.button_Settings.Name = "button_Settings";
		    this.button_Settings.Size = new System.Drawing.Size(156, 23);
		    this.button_Settings.TabIndex = 27;
		    this.button_Settings.Text = "Настройки";
		    this.button_Settings.UseVisualStyleBackColor = true;
		    this.button_Settings.Click += new System.EventHandler(this.ShowSettingsForm);
		    // 
		    // MainForm
		    // 
		    this.AcceptButton = this.button_Connect;
		    this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
		    this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		    this.ClientSize = new System.Drawing.Size(405, 162);
		    this.Controls.Add(this.button_Settings);
		    this.Controls.Add(this.group_ConnSettings);
		    this.Controls.Add(this.textBox_Comm_Status);
		    this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
		    this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
		    this.MaximizeBox = false;
		    this.MinimizeBox = false;
		    this.Name = "MainForm";
		    this.Text = "Synchronizer";
		    this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.MainForm_FormClosed);
		    this.Resize += new System.EventHandler(this.MainForm_Resize);
		    this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainForm_FormClosing);
		    this.Load += new System.EventHandler(this.MainForm_Load);
		    this.group_ConnSettings.ResumeLayout(false);
		    this.group_ConnSettings.PerformLayout();
		    this.ResumeLayout(false);
		    this.PerformLayout();
		}
		#endregion
	}
}
