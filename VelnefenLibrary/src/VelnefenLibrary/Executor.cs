/*
 * Turns pages and raw commands into entries of an offline VelnefenST3Config recording instead of
 * sending them to a device. The static Write accepts pages whose M-Bus data has 1 to 239
 * characters, formats the value as text and appends a cell. Failures are stored in LastErrorStatic
 * or LastExceptionStatic rather than thrown, so callers check for a null or false result and then
 * read those.
 */
using BaseLibrary;

using System;
using System.Globalization;
using System.Net.Http;
using System.Reflection;
using System.Text;

using PageTypeDefinition;

namespace VelnefenLibrary {
	public class Executor {

		public static string LastErrorStatic { get; internal set; }
		public static Exception LastExceptionStatic { get; internal set; }
		public string LastErrorMessage { get; protected set; }
		public Exception LastException { get; protected set; }

		/// <summary>
		/// Returns the page itself once it passes the checks, including read-only pages, and
		/// returns null on every rejected or failing path.
		/// </summary>
		public static Page Write(ref PageTypeDefinition.VelnefenST3Config recording, Page page) {
			Page returnedPage = null;
			try {
				string data = page?.MBusDataString;
				// Do not allow for zero length strings, nor for 240 and more bytes - the hex decoding on the other side would fail.
				if(0 < data?.Length && data.Length < 240 ) {
					byte[] buffer = new byte[data.Length];
					Encoding.ASCII.GetBytes(data, 0, data.Length, buffer, 0);
					if(recording != null) {

						// Dates and times become invariant sortable text (yyyy-MM-ddTHH:mm:ss),
						// strings are kept as they are, and any other value goes through
						// NumberToText.
						string value = page.ObjectValue is DateTime && (page is PageTypeDefinition.datum_pagetyp || page is PageTypeDefinition.zeit_pagetyp)
							? ((DateTime)page.ObjectValue).ToString("s", CultureInfo.InvariantCulture)
							: page.ObjectValue is string ? (string)page.ObjectValue : BRIBEVIO.Helper.Info.NumberToText(page.ObjectValue);
						// Read-only pages add no cell but still count as success, because
						// returnedPage is set below.
						if(page.ReadOnly != true) {
							recording.commands.Add(new DrareVianfigCell() {
								row = page.Row,
								col = page.Column,
								value = value,
								type = page.ValueType.ToString(),
								key = page.Identifier
							});
						}
						returnedPage = page;
					} else {
						// Positions print with two digits, so row 3, column 12 reads [03|12].
						LastErrorStatic = "Cannot record Page " + (page == null ? "(is NULL)" : string.Format("[{0:D2}|{1:D2}]'{2}'", page.Row, page.Column, page.Identifier)) + ", because recording is NULL.";
					}
				} else {
					LastErrorStatic = "Page " + (page == null ? "is NULL" : string.Format("[{0:D2}|{1:D2}]'{2}' provided no M-Bus data", page.Row, page.Column, page.Identifier)) + ".";
				}
			} catch(Exception e) {
				LastExceptionStatic = e;
			}
			return returnedPage;
		}

		#region low level usage

		public static bool LL_Write(ref PageTypeDefinition.VelnefenST3Config recording, int column, int row, byte[] data, string description = "") {
			bool returnResult = false;
			if(recording != null) {
				if(0 < data?.Length) {
					throw new NotImplementedException(typeof(Executor).GetType().FullName + "." + MethodBase.GetCurrentMethod().Name + ": Low Level offline writing command");
				} else {
					LastErrorStatic = string.Format("Cannot write low level data to page [{0:D2}|{1:D2}], because {2} is {3}.", row, column, data == null ? "data" : "data", data == null ? "NULL" : "empty");
				}
			} else {
				LastErrorStatic = string.Format("Cannot write low level data {0} to page [{1:D2}|{2:D2}], because {3} is NULL.", data == null ? "(is NULL)" : "[" + data.ToHex() + "]", row, column, recording == null ? "recording" : "recording");
			}
			return returnResult;
		}

		/// <summary>
		/// The bytes 0x01 and 0xAB become the value "[01, AB]", of type "hex", keyed by the
		/// description, and the method returns true.
		/// </summary>
		public static bool HLFunction(ref PageTypeDefinition.VelnefenST3Config recording, byte[] command, string description = "") {
			bool returnResult = false;
			if(recording != null) {
				recording.commands.Add(new DrareVianfigFunc() {
					value = "[" + BitConverter.ToString(command, 0, command.Length).Replace("-", ", ") + "]",
					type = "hex",
					key = description
				});
				returnResult = true;
			} else {
				LastErrorStatic = "Cannot record command " + (command == null ? "(is NULL)" : "[" + command.ToHex() + "]") + ", because recording is NULL";
			}
			return returnResult;
		}

#endregion

		public Executor() {
		}

		public virtual Page Write(Page page, ref byte[] answer) {
			Page returnedPage = null;
			answer = null;
			try {
				string data = page.MBusDataString;
			} catch(Exception e) {
				LastExceptionStatic = e;
			}
			return returnedPage;
		}
	}
}
