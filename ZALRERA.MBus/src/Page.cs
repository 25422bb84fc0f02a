using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;

namespace ZALRERA.MBus {
    public partial class LLMatrixParser {
        /// <summary>Stellt die Basis für einen Datenpunkt einer Seite dar</summary>
        public abstract class Page {
            /// <summary>Spalten des Datenpunkts</summary>
            protected string[] Columns;
            /// <summary>Bezeichner des Datenpunkts</summary>
            public string Id { get; protected set; }
            /// <summary>Seitentyp</summary>
            public llPageType PageType { get; protected set; }
            /// <summary>Minimaler Schutzgrad zum Lesen/Schreiben</summary>
            public llLockLevel LockLevel { get; protected set; }
            /// <summary>Zeile im Datenpunkt</summary>
            public int Row { get; protected set; }
            /// <summary>Spalte im Datenpunkt</summary>
            public int Col { get; protected set; }
            /// <summary>String des Wertes</summary>
            public string sValue { get; protected set; }
            /// <summary>Einheit des Datenpunkts</summary>
            public string Unit { get; protected set; }
            /// <summary>Wurde ein Parsefehler erkannt?</summary>
            public bool Error { get; protected set; }
            /// <summary>Ist der Bezeichner bearbeitbar?</summary>
            public bool UnLocked { get; private set; }

            /// <summary>Stellt die Basis für die Seiten im LLMatrix dar</summary>
            /// <param name="str">GET-Datenpunkt ab der Spalte 'Info'</param>
            /// <param name="additionalColumns">Anzahl an Spalten mehr, als der Datenpunkt an der Stelle hat</param>
            protected Page(string str, int additionalColumns) {
                // Cell layout for every page: 0 type character, 1 required lock level, 2 current
                // lock level, 3 row, 4 column, 5 identifier, then the type-specific cells from
                // index 6. Fewer than 6 + additionalColumns cells sets Error and leaves sValue and
                // Unit empty.
                Columns = GetColumns(str);
                if (Columns.Length >= 6 + additionalColumns) { // 1 -> Info; 2 -> Min; 3 -> Max
                    char ptype;
                    // Header cells that do not parse keep their default values without setting
                    // Error.
                    if (char.TryParse(Columns[0], out ptype)) { PageType = (llPageType)ptype; } // PageType

                    byte level; // byte für Freigabelevel
                    if (byte.TryParse(Columns[1], out level)) { LockLevel = (llLockLevel)level; } // LockLevel
                    // Must come after the line above, since SetUnlocked compares against
                    // LockLevel.
                    if (byte.TryParse(Columns[2], out level)) { SetUnlocked((llLockLevel)level); } // CurrentLocklevel

                    int val; // int für row/col
                    if (int.TryParse(Columns[3], out val)) { Row = val; } // Row
                    if (int.TryParse(Columns[4], out val)) { Col = val; } // Col

                    Id = Columns[5]; // ID
                    sValue = ""; Unit = ""; Error = false;
                } else { sValue = ""; Unit = ""; Error = true; }
            }

            /// <summary>Bestimmt wie Parameter gesperrt werden</summary>
            /// <param name="currentLockLevel">aktueller Freigabelevel</param>
            public void SetUnlocked(llLockLevel currentLockLevel) {
                // Editable when the page requires a level other than None and the current level is
                // numerically at or below it. E.g. with required 2, current 1 or 2 is unlocked and
                // current 3 is locked.
                if (LockLevel != llLockLevel.None && currentLockLevel <= LockLevel) {
                    UnLocked = true;
                } else { UnLocked = false; }
            }

            /// <summary>Zerlegt den Datenpunkt in seine Komponenten</summary>
            /// <param name="str">Datenpunkt</param>
            /// <returns>Array mit den einzelnen Spalten im Datenpunkt</returns>
            protected static string[] GetColumns(string str) {
                string[] parts = str.Split(new char[] { ';' });
                // Only one trailing empty part is dropped, so "a;b;" gives two cells and "a;b;;"
                // three. An empty string gives no cells at all.
                if (parts[parts.Length - 1] == string.Empty) { parts = parts.Take(parts.Length - 1).ToArray(); }
                return parts;
            }

            /// <summary>Überschreibbare Methode um aus einem Wert einen MBus String zu erstellen</summary>
            /// <param name="value">Zu setzender Wert</param>
            /// <param name="str">Der zu setzende Wert als MBusString</param>
            /// <returns>Erfolg</returns>
            public static bool generateMBusString(object value, out string str) { str = "Not writeable"; return false; }
        }

        /// <summary>Parst einen Info Datenpunkt</summary>
        public class InfoPage : Page {
            /// <summary>Parst einen Info Datenpunkt</summary>
            /// <param name="str">GET Datenpunkt</param>
            public InfoPage(string str) : base(str, 0) { }

            /// <summary>Nimmt einen String und gibt einen MBus String daraus zurück</summary>
            /// <param name="value">Zu setzender Wert</param>
            /// <param name="str">Die zu setzende Zeichenkette im MBus String Format</param>
            /// <returns>Erfolg</returns>
            public new static bool generateMBusString(object value, out string str) {
                // SetValue does not call this for Info pages. The base version returns the same
                // text and false.
                str = "Not writeable";
                return false;
            }
        }

        /// <summary>Parst einen List Datenpunkt</summary>
        public class ListPage : Page {
            /// <summary>Alle Datenpunkte im Array</summary>
            public string[] Fields { get; private set; }
            /// <summary>Index des gelesenen Wertes</summary>
            public byte Index { get; private set; }

            /// <summary>Parst einen List Datenpunkt</summary>
            /// <param name="str">GET Datenpunkt</param>
            public ListPage(string str) : base(str, 2) {
                // Liste parsen
                if (!Error) {
                    switch (PageType) {
                        case llPageType.Unitlist:
                        case llPageType.List:
                        case llPageType.ExtList:
                        case llPageType.Association:
                            // Angezeigte Liste, anders sind die controller nicht parsbar
                            Fields = Columns[Columns.Length - 2].Split(new char[] { '¢' });
                            byte sel;
                            Error = !byte.TryParse(Columns[Columns.Length - 1], out sel); // Aktueller Index
                            Index = sel;
                            break; // Erfolg
                        default: Error = true; break;
                    }
                    // An index past the end of the list sets Error and leaves sValue empty.
                    if (Index >= Fields.Length) { Error = true; return; }
                    sValue = Fields[Index];
                }
            }

            /// <summary>Nimmt einen Index und gibt einen MBus String daraus zurück</summary>
            /// <param name="value">Zu setzender Wert(Index)</param>
            /// <param name="str">Die zu setzende Zeichenkette im MBus String Format</param>
            /// <returns>Erfolg</returns>
            public new static bool generateMBusString(object value, out string str) {
                try {
                    byte index = Convert.ToByte(value);
                    // The index is sent as decimal text followed by ';', e.g. 3 gives "3;". Values
                    // outside 0 to 255 fail the conversion and return false.
                    str = index.ToString() + ";";
                } catch (Exception) { str = "Invalid value"; return false; }
                return true;
            }
        }

        /// <summary>Parst einen Index Datenpunkt</summary>
        public class IndexPage : Page {
            /// <summary>Aktueller Wert</summary>
            public byte Value { get; private set; }
            /// <summary>Angezeigtes Minimum</summary>
            /// <remarks>Möglicherweise ist der kleinste Wert kleiner als das Minimum, z.B. ist der letzte Parameter nicht gültig (Summensollwertkopplung)</remarks>
            public byte Min { get; private set; }
            /// <summary>Angezeigtes Maximum</summary>
            /// <remarks>Möglicherweise ist der größte Wert größer als das Maximum, z.B. ist der letzte Parameter nicht gültig (Summensollwertkopplung)</remarks>
            public byte Max { get; private set; }

            /// <summary>Parst einen Index Datenpunkt</summary>
            /// <param name="str">GET Datenpunkt</param>
            public IndexPage(string str) : base(str, 3) {
                if (!Error) {
                    byte result;
                    // Value sits in cell 8, after Min in 6 and Max in 7. A parse failure in any of
                    // the three sets Error.
                    Error = !byte.TryParse(Columns[8], out result); Value = result; sValue = Value.ToString();
                    Error |= !byte.TryParse(Columns[6], out result); Min = result;
                    Error |= !byte.TryParse(Columns[7], out result); Max = result;
                }
            }

            /// <summary>Nimmt einen Index und gibt einen MBus String daraus zurück</summary>
            /// <param name="value">Zu setzender Wert(Index)</param>
            /// <param name="str">Die zu setzende Zeichenkette im MBus String Format</param>
            /// <returns>Erfolg</returns>
            public new static bool generateMBusString(object value, out string str) {
                try {
                    // Same format and range as list pages, e.g. 7 gives "7;".
                    byte index = Convert.ToByte(value);
                    str = index.ToString() + ";";
                } catch (Exception) { str = "Invalid value"; return false; }
                return true;
            }
        }

        /// <summary>Parst einen Counter Datenpunkt</summary>
        public class CounterPage : Page {
            /// <summary>Aktueller Wert</summary>
            public float Value { get; private set; }
            /// <summary>Aktueller Nachkommawert</summary>
            public float Rest { get; private set; }

            /// <summary>Parst einen Counter Datenpunkt</summary>
            /// <param name="str">GET Datenpunkt</param>
            public CounterPage(string str) : base(str, 3) {
                if (!Error) {
                    float result;
                    // Invariant culture, so the cells must use '.' as the decimal separator
                    // whatever the local settings. "°/o" in the unit is shown as "%".
                    Error = !Single.TryParse(Columns[6], NumberStyles.Number, CultureInfo.InvariantCulture, out result); Value = result; sValue = result.ToString();
                    Error |= !Single.TryParse(Columns[7], NumberStyles.Number, CultureInfo.InvariantCulture, out result); Rest = result;
                    Unit = Columns[8].Replace("°/o", "%");
                }
            }

            /// <summary>Nimmt einen Wert und gibt einen MBus String daraus zurück</summary>
            /// <param name="value">Zu setzender Wert</param>
            /// <param name="str">Die zu setzende Zeichenkette im MBus String Format</param>
            /// <returns>Erfolg</returns>
            public new static bool generateMBusString(object value, out string str) {
                try {
                    double val = Convert.ToDouble(value);
                    // "R" keeps enough digits for the value to round-trip.
                    str = val.ToString("R", CultureInfo.InvariantCulture) + ";";
                } catch (Exception) { str = "Invalid value"; return false; }
                return true;
            }
        }

        /// <summary>Parst einen Date Datenpunkt</summary>
        public class DatePage : Page {
            /// <summary>Aktuelles Datum</summary>
            public DateTime Date { get; private set; }

            /// <summary>Parst einen Date Datenpunkt</summary>
            /// <param name="str">GET Datenpunkt</param>
            public DatePage(string str) : base(str, 1) {
                if (!Error) {
                    sValue = Columns[6];
                    // German culture, so the text is read day first with '.' separators. Text that
                    // cannot be converted throws here, which NewPage turns into null.
                    Date = Convert.ToDateTime(sValue, CultureInfo.CreateSpecificCulture("de"));
                }
            }

            /// <summary>Nimmt ein Datum und gibt einen MBus String daraus zurück</summary>
            /// <param name="value">Zu setzender Wert</param>
            /// <param name="str">Die zu setzende Zeichenkette im MBus String Format</param>
            /// <returns>Erfolg</returns>
            public new static bool generateMBusString(object value, out string str) {
                try {
                    DateTime date = Convert.ToDateTime(value);
                    // Removes the two characters at index 6. As the date is written in the form
                    // dd.MM.yyyy this drops the century, giving dd.MM.yy, whatever the current
                    // culture.
                    str = date.ToString("dd.MM.yyyy", CultureInfo.InvariantCulture).Remove("xx.xx.xxxx".Length - 4, 2) + ";";
                } catch (Exception) { str = "Invalid value"; return false; }
                return true;
            }
        }

        /// <summary>Parst einen Float Datenpunkt</summary>
        public class FloatPage : Page {
            /// <summary>Aktueller Wert</summary>
            public float Value { get; private set; }
            /// <summary>Minimaler Wert</summary>
            public float Min { get; private set; }
            /// <summary>Maximaler Wert</summary>
            public float Max { get; private set; }

            /// <summary>Parst einen Float Datenpunkt</summary>
            /// <param name="str">GET Datenpunkt</param>
            public FloatPage(string str) : base(str, 4) {
                // Float parsen
                if (!Error) {
                    float result;
                    Error = !Single.TryParse(Columns[6], NumberStyles.Number, CultureInfo.InvariantCulture, out result); Min = result;
                    Error |= !Single.TryParse(Columns[7], NumberStyles.Number, CultureInfo.InvariantCulture, out result); Max = result;
                    // A value cell containing "overflow" becomes positive infinity without setting
                    // Error.
                    if (Columns[8].Contains("overflow")) {
                        Value = Single.PositiveInfinity;
                    } else { Error |= !Single.TryParse(Columns[8], NumberStyles.Number, CultureInfo.InvariantCulture, out result); Value = result; }
                    sValue = Value.ToString();
                    Unit = Columns[9].Replace("°/o", "%");
                }
            }

            /// <summary>Nimmt einen Wert und gibt einen MBus String daraus zurück</summary>
            /// <param name="value">Zu setzender Wert</param>
            /// <param name="str">Die zu setzende Zeichenkette im MBus String Format</param>
            /// <returns>Erfolg</returns>
            public new static bool generateMBusString(object value, out string str) {
                try {
                    float val = Convert.ToSingle(value);
                    int maxSize = 8;
                    // Counts the integer digits, treating values below 1 (negatives included) as
                    // one digit. The decimals fill up to eight, e.g. 123.4 has 3 digits and is
                    // sent as "123.40000;", while 0.5 becomes "0.5000000;".
                    int integerDigits = ((int)Math.Log10((int)Math.Max(1.0, val)) + 1);
                    str = String.Format("{0:F" + (maxSize - integerDigits).ToString() + "}", val) + ";";
                    // Cultures that use ',' as the decimal separator still send '.'.
                    str = str.Replace(',', '.');
                } catch (Exception) { str = "Invalid value"; return false; }
                return true;
            }
        }

        /// <summary>Parst einen Number / Short Datenpunkt</summary>
        public class NumberPage : Page {
            /// <summary>Aktueller Wert</summary>
            public uint Value { get; private set; }
            /// <summary>Minimaler Wert</summary>
            public uint Min { get; private set; }
            /// <summary>Maximaler Wert</summary>
            public uint Max { get; private set; }

            /// <summary>Parst einen Number / Short Datenpunkt</summary>
            /// <param name="str">GET Datenpunkt</param>
            public NumberPage(string str) : base(str, 4) {
                if (!Error) {
                    uint result;
                    Error = !UInt32.TryParse(Columns[6], out result); Min = result;
                    Error |= !UInt32.TryParse(Columns[7], out result); Max = result;
                    // Spaces inside the value are removed before parsing, e.g. "12 345" reads as
                    // 12345. Min and Max are parsed without this step.
                    Error |= !UInt32.TryParse(Columns[8].Replace(" ", ""), out result); Value = result;
                    sValue = Value.ToString();
                    Unit = Columns[9].Replace("°/o", "%");
                }
            }

            /// <summary>Nimmt einen Wert und gibt einen MBus String daraus zurück</summary>
            /// <param name="value">Zu setzender Wert</param>
            /// <param name="str">Die zu setzende Zeichenkette im MBus String Format</param>
            /// <returns>Erfolg</returns>
            public new static bool generateMBusString(object value, out string str) {
                try {
                    uint val = Convert.ToUInt32(value);
                    str = val.ToString() + ";";
                } catch (Exception) { str = "Invalid value"; return false; }
                return true;
            }
        }

        /// <summary>Parst einen Time Datenpunkt</summary>
        public class TimePage : Page {
            /// <summary>Aktuelle Zeit</summary>
            public DateTime Time { get; private set; }

            /// <summary>Parst einen Time Datenpunkt</summary>
            /// <param name="str">GET Datenpunkt</param>
            public TimePage(string str) : base(str, 1) {
                if (!Error) {
                    sValue = Columns[6];
                    // Time-only text gets today's date as its date part, as usual for
                    // Convert.ToDateTime.
                    Time = Convert.ToDateTime(sValue, CultureInfo.CreateSpecificCulture("de"));
                }
            }

            /// <summary>Nimmt eine Zeit und gibt einen MBus String daraus zurück</summary>
            /// <param name="value">Zu setzende Zeit</param>
            /// <param name="str">Die zu setzende Zeichenkette im MBus String Format</param>
            /// <returns>Erfolg</returns>
            public new static bool generateMBusString(object value, out string str) {
                try {
                    DateTime time = Convert.ToDateTime(value);
                    // Written as HH:mm, the German short time form used for reading, whatever the
                    // current culture.
                    str = time.ToString("HH:mm", CultureInfo.InvariantCulture) + ";";
                } catch (Exception) { str = "Invalid value"; return false; }
                return true;
            }
        }

        /// <summary>Parst einen Text Datenpunkt</summary>
        public class TextPage : Page {
            /// <summary>Aktueller Wert</summary>
            public string Value { get; private set; }

            /// <summary>Parst einen Text Datenpunkt</summary>
            /// <param name="str">GET Datenpunkt</param>
            public TextPage(string str) : base(str, 1) {
                if (!Error) {
                    // Only the seventh cell is kept, so text read back never contains ';'.
                    sValue = Columns[6]; Value = sValue;
                }
            }

            /// <summary>Nimmt eine Zeichenkette und gibt einen MBus String daraus zurück</summary>
            /// <param name="value">Zu setzender Wert</param>
            /// <param name="str">Die zu setzende Zeichenkette im MBus String Format</param>
            /// <returns>Erfolg</returns>
            public new static bool generateMBusString(object value, out string str) {
                try {
                    str = Convert.ToString(value);
                    str += ";";
                } catch (Exception) { str = "Invalid value"; return false; }
                return true;
            }
        }

        /// <summary>Parst einen BCD Datenpunkt</summary>
        public class BCDPage : Page {
            /// <summary>Aktueller Wert</summary>
            public uint Value { get; private set; }

            /// <summary>Parst einen BCD Datenpunkt</summary>
            /// <param name="str">GET Datenpunkt</param>
            public BCDPage(string str) : base(str, 1) {
                if (!Error) {
                    uint result;
                    // Spaces are removed as for Number pages. sValue is padded to eight digits,
                    // e.g. 1234 becomes "00001234".
                    Error = !UInt32.TryParse(Columns[6].Replace(" ", ""), out result); Value = result;
                    sValue = Value.ToString("00000000");
                }
            }

            /// <summary>Nimmt einen Wert und gibt einen MBus String daraus zurück</summary>
            /// <param name="value">Zu setzender Wert</param>
            /// <param name="str">Die zu setzende Zeichenkette im MBus String Format</param>
            /// <returns>Erfolg</returns>
            public new static bool generateMBusString(object value, out string str) {
                try {
                    UInt32 val = Convert.ToUInt32(value);
                    // Writes use the same eight-digit padding, e.g. 42 is sent as "00000042;".
                    str = val.ToString("00000000") + ";";
                } catch (Exception) { str = "Invalid value"; return false; }
                return true;
            }
        }

        /// <summary>Parst einen noch nicht implementierten Datenpunkt</summary>
        public class DummyPage : Page {
            /// <summary>Parst einen noch nicht implementierten Datenpunkt</summary>
            /// <param name="str">GET Datenpunkt</param>
            public DummyPage(string str) : base(str, 1) {
                if (!Error) { sValue = Columns[6]; }
            }

            /// <summary>Nimmt einen Wert und gibt einen MBus String daraus zurück</summary>
            /// <param name="value">Zu setzender Wert</param>
            /// <param name="str">Die zu setzende Zeichenkette im MBus String Format</param>
            /// <returns>Erfolg</returns>
            public new static bool generateMBusString(object value, out string str) {
                str = "Not writeable";
                return false;
            }
        }
    }
}
