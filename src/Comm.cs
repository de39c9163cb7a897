using System;
using System.IO.Ports;

namespace ProjectNameSpace
{
	/// <summary>
	/// Устройство связи: COM-порт, по которому время ПК передаётся другой ЭВМ.
	/// </summary>
	public class Comm
	{
		SerialPort port = new SerialPort { WriteTimeout = 500 };
		
		/// <summary>
		/// Состояние связи: 0 - порт закрыт, 1 - порт открыт, но ЭВМ не отвечает, 2 - связь есть.
		/// </summary>
		public int connectionState;
		
		/// <summary>
		/// Порт, который открывает ReActivateConnection.
		/// </summary>
		public string currCOM_Port = "COM1";
		
		/// <summary>
		/// Сообщение о неудачном открытии порта, потере связи или сбое порта.
		/// </summary>
		public event Action<string> UpdateCommStatus;
		
		public string[] GetPortNames()
		{
			return SerialPort.GetPortNames();
		}
		
		/// <summary>
		/// Открывает currCOM_Port, если связи нет, иначе закрывает порт.
		/// </summary>
		public void ReActivateConnection()
		{
			if (connectionState == 0) Open();
			else Close();
		}
		
		/// <summary>
		/// Переносит открытое соединение на другой порт. Без соединения ничего не делает.
		/// </summary>
		public void TryToReconnect(string newPort)
		{
			if (connectionState == 0 || newPort == currCOM_Port) return;
			Close();
			currCOM_Port = newPort;
			Open();
		}
		
		/// <summary>
		/// Отправляет время ПК строкой dd.MM.yyyy HH:mm:ss и проверяет, ответила ли ЭВМ на
		/// предыдущую строку. Ответ не ждёт: вызывается таймером главной формы каждую секунду.
		/// </summary>
		public void Sinhronize()
		{
			if (connectionState == 0) return;
			try
			{
				// Under Mono ReadExisting waits ReadTimeout when nothing has arrived.
				bool answered = port.BytesToRead > 0 && port.ReadExisting().Contains(port.NewLine);
				port.WriteLine(DateTime.Now.ToString("dd.MM.yyyy HH:mm:ss"));
				if (connectionState == 2 && !answered)
				{
					connectionState = 1;
					Report("Потеряна связь с ЭВМ на порту " + currCOM_Port);
				}
				else if (answered) connectionState = 2;
			}
			catch (Exception e)
			{
				Close();
				Report("Сбой порта " + currCOM_Port + ": " + e.Message);
			}
		}
		
		void Open()
		{
			try
			{
				port.PortName = currCOM_Port;
				port.Open();
				connectionState = 1;
			}
			catch (Exception e)
			{
				Report("Не удалось открыть порт " + currCOM_Port + ": " + e.Message);
			}
		}
		
		void Close()
		{
			connectionState = 0;
			port.Close();
		}
		
		void Report(string message)
		{
			if (UpdateCommStatus != null) UpdateCommStatus(message);
		}
	}
}
