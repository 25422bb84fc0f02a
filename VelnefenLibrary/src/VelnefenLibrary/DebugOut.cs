/*
 * Sends each diagnostic message, prefixed by its severity, to an optional TextBox, to the
 * On_ShowMessage subscribers, to the debugger output and to an appended log file. The log path is
 * rebuilt on every access and falls back to the roaming application-data folder when the chosen
 * directory is missing. File appends go through a named mutex, so threads and processes that open
 * the same mutex name take turns on the file.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;

using static VelnefenLibrary.DebugOut;

namespace VelnefenLibrary {
	public static class DebugOut {
		public delegate void ShowMessage_Event(string text);
		public static ShowMessage_Event On_ShowMessage;

		public enum EnumType { Error, Warning, DebugInfo };
		public enum EnumSubject {
			Unspecified, Startup, Cleanup, Loading, Storing,
			UserInput, Database, NewOrder, Event, Binding, Device
		}

		public static TextBox Out = null;

		public static string LogDirectory = Application.UserAppDataPath;
		public static string LogFileName = Application.ProductName + "_log.txt";

		public static string LogFullName {
			get {
				try {
					if(!Directory.Exists(LogDirectory)) {
						LogDirectory = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
					}
				} catch(Exception) { }
				return Path.Combine(LogDirectory, LogFileName) ?? "";
			}
		}

		private static Mutex WriteToFileMutex = new Mutex(false, "Log File Access");

		public static void DeleteLogFile() {
			if(File.Exists(LogFullName)) {
				File.Delete(LogFullName);
			}
		}
		public static void Show(string s) {
			Show(s, EnumType.DebugInfo, EnumSubject.Unspecified);
		}

		public static void Show(string s, EnumType type, EnumSubject subject) {
			string unformattedMessage = "";
			switch(type) {
				case EnumType.Error:
					unformattedMessage = "ERROR: " + s;
					break;
				case EnumType.Warning:
					unformattedMessage = "Warning: " + s;
					break;
				case EnumType.DebugInfo:
				default:
					unformattedMessage = s;
					break;
			}
			if(Out != null) {
				Out.Text += unformattedMessage + "\r\n";
			}
			On_ShowMessage?.Invoke(unformattedMessage);
			Debug.WriteLine(unformattedMessage);
			bool mutexResult;
			try {
				mutexResult = WriteToFileMutex.WaitOne();
			} catch(AbandonedMutexException) {
				mutexResult = true;
			}
			try {
				using(StreamWriter sw = File.AppendText(LogFullName)) {
					sw.WriteLine(unformattedMessage);
				}
			} catch(Exception) {
			} finally {
				if(mutexResult == true) {
					WriteToFileMutex.ReleaseMutex();
				}
			}
		}

		public static void Flush() {
			using(StreamWriter sw = File.AppendText(LogFullName)) {
				sw.Flush();
			}
		}
	}
}//----- End of File
