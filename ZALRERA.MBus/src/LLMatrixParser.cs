using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Threading;

namespace ZALRERA.MBus {
    /// <summary>MBus Projektmatrix</summary>
    public partial class LLMatrixParser {
        /// <summary>
        /// Raised by the static scan in discover, not per instance.
        /// </summary>
        public static event EventHandler Discover;
        private MBusFnc Mbus;
        public List<llPageMapping> Mapping;
        private readonly Int32 Retries;
        public llLockLevel CurrentLockLevel { get; private set; }

        /// <summary>Letzter Fehlertext</summary>
        public string LastErrorMessage
        {
            get { return m_LastError; }
            internal set { m_LastError = value; }
        }
        private string m_LastError = "";

        /// <summary>
        /// MBus Projektmatrix
        /// </summary>
        /// <param name="mbus">MBus-Objekt</param>
        /// <param name="mapping">Bezeichner-Mapping</param>
        /// <param name="retries">Anzahl Wiederholungen von [GET INFO] / [GET]</param>
        public LLMatrixParser(MBusFnc mbus, List<llPageMapping> mapping, Int32 retries = 0) {
            Mbus = mbus;
            // Assumed until the first read updates it from the device answer.
            CurrentLockLevel = llLockLevel.UserMode;
            // A null mapping becomes an empty list, so lookups by id return null instead of
            // throwing.
            if (mapping == null) { mapping = new List<llPageMapping>(); }
            Mapping = mapping;
            Retries = retries;
        }

        /// <summary>Holt das Mapping aus einer Datei</summary>
        /// <param name="datapointPath">Pfad zu einer Datenpunktdatei</param>
        /// <returns>Erfolg</returns>
        public bool GetMappingFromFile(string datapointPath) {
            List<llPageMapping> map;
            try {
                String[] lines = File.ReadAllLines(datapointPath);
                map = GetMappingFromLines(lines);
                // On an empty result or any exception the previous Mapping is kept.
                if (map.Count == 0) { Mbus.Log.Add("Empty datapoint file: " + datapointPath, MBusFnc.EventLogger.Type.ERROR); return false; }
            } catch (Exception) { Mbus.Log.Add(LastErrorMessage, MBusFnc.EventLogger.Type.ERROR); Mbus.Log.Add("Failed to parse datapoint file: " + datapointPath, MBusFnc.EventLogger.Type.ERROR); return false; }
            Mapping = map;
            return true;
        }

        /// <summary>Holt das Mapping aus einer Zeichenkette</summary>
        /// <param name="datapoints">Datenpunkte als Text</param>
        /// <returns>Erfolg</returns>
        public bool GetMappingFromString(string datapoints) {
            List<llPageMapping> map;
            try {
                // Only Environment.NewLine separates lines, and blank lines are dropped.
                String[] lines = datapoints.Split(new string[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
                map = GetMappingFromLines(lines);
                if (map.Count == 0) { Mbus.Log.Add("Empty datapoints: " + datapoints, MBusFnc.EventLogger.Type.ERROR); return false; }
            } catch (Exception) { Mbus.Log.Add(LastErrorMessage, MBusFnc.EventLogger.Type.ERROR); Mbus.Log.Add("Failed to parse datapoints: " + datapoints, MBusFnc.EventLogger.Type.ERROR); return false; }
            Mapping = map;
            return true;
        }

        /// <summary>Erzeugt ein neues Seiten-Objekt</summary>
        /// <param name="str">Ein Datenpunkt aus SND_UD / REQ_ID (möglichst ungekürzt mit Spalten)</param>
        /// <returns>Das passende Seiten-Objekt, null wenn Seitentyp unbekannt</returns>
        public static Page NewPage(string str) {
            // The empty case returns before the first character is indexed.
            if (str == "") { return null; }
            try {
                // The first character of the field selects the page class. Any exception from a
                // page constructor, e.g. a date that cannot be converted, yields null just as an
                // unknown type does.
                switch ((llPageType)str[0]) {
                    case llPageType.Invalid: return null;
                    case llPageType.Info: return new InfoPage(str);
                    case llPageType.Index: return new IndexPage(str);
                    case llPageType.Counter: return new CounterPage(str);
                    case llPageType.Date: return new DatePage(str);
                    case llPageType.Float: return new FloatPage(str);
                    case llPageType.Number: case llPageType.Short: return new NumberPage(str);
                    case llPageType.Time: return new TimePage(str);
                    case llPageType.Text: return new TextPage(str);
                    case llPageType.Unitlist: case llPageType.List: case llPageType.ExtList: case llPageType.Association: return new ListPage(str);
                    case llPageType.BCD: return new BCDPage(str);
                    default: return null;
                }
            } catch (Exception) { return null; }
        }

        #region Generator

        /// <summary>Erzeugt ein Mapping anhand der übergebenen Datei</summary>
        /// <param name="lines">Zeilen aus einem LL-Datenpunkt</param>
        /// <returns>Datenpunktliste</returns>
        public static List<llPageMapping> GetMappingFromLines(string[] lines) {
            List<llPageMapping> map = new List<llPageMapping>();
            int idCol = 0, rowCol = 0, colCol = 0, ptyCol = 0, plCol = 0;

            try {
                // Spalten lokalisieren
                foreach (string line in lines) {
                    string[] cols = line.Split(';');
                    for (int i = 0; i < cols.Length; i++) {
                        if (cols[i].Contains("Bezeichner")) { idCol = i; }
                        else if (cols[i].Contains("Typ")) { ptyCol = i; }
                        else if (cols[i].Contains("Zeile")) { rowCol = i; }
                        else if (cols[i].Contains("Spalte")) { colCol = i; }
                        else if (cols[i].Contains("Schutzgrad")) { plCol = i; }
                    }
                    // All indices start at 0, so while neighbours are still equal the header has
                    // not been found. Scanning stops at the first line where id/col, col/row,
                    // row/pl and pl/id all differ. Within a line the else-if order means a cell
                    // matching several words counts only for the first of them.
                    if (idCol != colCol && colCol != rowCol && rowCol != plCol && plCol != idCol) { break; }
                }
                int maxCol = Math.Max(Math.Max(Math.Max(idCol, colCol), rowCol), plCol);

                // Mapping generieren
                foreach (string line in lines) {
                    string[] cols = line.Split(';');
                    // Lines with fewer cells than the highest located column, or with an empty
                    // identifier, are ignored.
                    if (cols.Length > maxCol && cols[idCol].Trim() != "") {
                        char chr;
                        int val;
                        llPageMapping p = new llPageMapping("", llPageType.Invalid, llLockLevel.None, 0, 0);
                        p.Id = cols[idCol].Trim();
                        // The header line itself fails here and is skipped without notice. So is
                        // any line with a non-numeric row, column or level, or a type cell that is
                        // not exactly one character.
                        if (int.TryParse(cols[rowCol], out p.Row) && int.TryParse(cols[colCol], out p.Col) && char.TryParse(cols[ptyCol], out chr) && int.TryParse(cols[plCol], out val)) {
                            p.PageType = (llPageType)chr;
                            p.LockLevel = (llLockLevel)val;
                            map.Add(p);
                        }
                    }
                }
            } catch (Exception) { return map; }
            return map;
        }

        /// <summary>Erzeugt eine Textdatei anhand des Mapping</summary>
        /// <param name="mapping">Das Mapping aus dem die Datei generiert werden soll</param>
        /// <returns>Datenpunkte in Textform</returns>
        public static string[] GenerateLinesFromMapping(List<llPageMapping> mapping) {
            List<string> file = new List<string>();
            file.Add("Bezeichner;Typ;Zeile;Spalte;Schutzgrad;");
            foreach (llPageMapping p in mapping) {
                // Writes the same header words and column order that GetMappingFromLines searches
                // for, so its output reads back. E.g. Id "X", row 3, column 7, level 2 gives
                // "X;<type char>;3;7;2;".
                file.Add(p.Id + ";" + ((Char)p.PageType).ToString() + ";" + p.Row + ";" + p.Col + ";" + ((int)p.LockLevel).ToString() + ";");
            }
            return file.ToArray();
        }
        #endregion

        #region Discovery
        /// <summary>Holt alle Informationen von der Matrix</summary>
        /// <param name="mbus">MBus-Objekt</param>
        /// <returns>Entdecktes Mapping</returns>
        public static List<llPageMapping> discover(MBusFnc mbus) {
            List<llPageMapping> found = new List<llPageMapping>();
            string answer = "";
            // Scans at most 255 rows by 255 columns. Each field gets up to three attempts before
            // the row counts as ended at that column.
            for (int row = 0; row < 255; row++) {
                int col;
                for (col = 0; col < 255; col++) {
                    bool Break = false;
                    int i;
                    for (i = 0; i < 3; i++) {
                        answer = "";
                        if (!mbus.Matrix.GetFieldCommand(row, col, out answer)) { mbus.Matrix.GetFieldCommand(row, col, out answer); }

                        if (answer != "") {
                            // The field text is the third '|'-separated part of the answer and
                            // arrives in reverse character order, so it is reversed before being
                            // split into ';' cells.
                            var splits = answer.Split(new char[] { '|' });
                            if (splits.Length >= 3) {
                                answer = splits[2];
                                answer=Reverse(answer);
                                splits=answer.Split(new char[]{';'});
                                Char chr;
                                if (Char.TryParse(splits[0], out chr)) {
                                    if (chr == '0') { Break = true; break; } // Datenseite
                                    if (splits.Length >= 6) {
                                        Int32 Locklevel;
                                        // A non-numeric lock-level cell leads to another attempt
                                        // on the same field instead of a record.
                                        if (!int.TryParse(splits[1], out Locklevel)) { continue; }
                                        // Cells used here: the first is the type character, the
                                        // second the lock level and the sixth the identifier. Row
                                        // and column come from the scan position.
                                        llPageMapping n = new llPageMapping(splits[5], chr, Locklevel, row, col);
                                        found.Add(n);
                                        // After each new field, subscribers receive the whole list
                                        // found so far as sender, with null event arguments.
                                        if (Discover != null) {
                                            Discover(found, null);
                                        }
                                        break;
                                    } else { Break = true; break; } // Invalid
                                }
                            }
                        }
                    }
                    if (Break || i == 3) { break; } // Invalid or empty column
                }
                // A row whose very first column already ends the scan is taken as the end of the
                // grid.
                if (col == 0) { break; } // Empty row
            }
            return found;
        }
        private static string Reverse(string s) {
            char[] charArray = s.ToCharArray();
            Array.Reverse(charArray);
            return new string(charArray);
        }
        #endregion

        #region LockLevel
        /// <summary>Setzt den Freigabecode</summary>
        /// <param name="locklevel">Das neue Level</param>
        /// <returns>Erfolg</returns>
        public bool SetLocklevel(llLockLevel locklevel) {
            // Two uppercase hex digits with a leading zero, e.g. level 3 gives "03" and level 10
            // gives "0A". The byte cast keeps the number at two digits at most.
            string LL = "00" + ((byte)locklevel).ToString("X");
            LL = LL.Substring(LL.Length - 2, 2);
            string msg = "510F0B" + LL;
            bool suc = Mbus.SND_UD(msg);
            if (suc) { Mbus.Log.Add("LL SET lock level: " + locklevel.ToString(), MBusFnc.EventLogger.Type.INFO); }
            else { Mbus.Log.Add("LL SET lock level: failed", MBusFnc.EventLogger.Type.ERROR); }
            return suc;
        }

        /// <summary>Ändert das Freigabelevel auf den angegebenen Level</summary>
        /// <param name="locklevel">Der neue Freigabelevel</param>
        /// <returns>Erfolg</returns>
        public bool ChangeToLocklevel(llLockLevel locklevel) {
            string output;
            bool res = true;
            // This read matters for its side effect. GetField refreshes CurrentLockLevel from the
            // answer, so the steps below start from the level the device reports now. Its own
            // result is not counted.
            GetField(0, 0, out output, true); // Seite laden
            llLockLevel current = CurrentLockLevel; // Freigabelevel bekommen
            // Freigabelevel ändern
            if (current > locklevel) {
                while (current > locklevel) {
                    --current;
                    res &= SetLocklevel(current);
                }
            } else if (current < locklevel) {
                res = SetLocklevel(locklevel);
            }
            // Aktuelle Seite erneut holen
            res &= GetField(0, 0, out output, true);
            return res;
        }

        /// <summary>Gibt das verwendete LockLevel zurück</summary>
        /// <param name="LLString">Datenpunkt des Request-Befehls per REQ_ID</param>
        /// <returns>Freigabelevel</returns>
        private static llLockLevel findLockLevel(string LLString) {
            // The current level is the single digit in the third cell, e.g. "a;1;2;..." gives 2.
            // Anything else leaves UserMode, including a digit above 4 or longer first or second
            // cells.
            llLockLevel ll = llLockLevel.UserMode;
            if (LLString.Length >= 6 && LLString[3] == ';' && LLString[5] == ';' && LLString[4] >= '0' && LLString[4] <= '4') {
                ll = (llLockLevel)(LLString[4] - '0');
            }
            return ll;
        }
        #endregion

        #region Properties
        /// <summary>Gibt eine Seite mit der entsprechenden ID zurück</summary>
        /// <param name="id">Bezeichner der Seite</param>
        /// <returns>Seite aus dem Datenpunkt</returns>
        public llPageMapping GetPageById(string id) {
            // Both sides are trimmed before comparing. The first match wins, and null is returned
            // when none matches.
            id = id.Trim();
            foreach (llPageMapping p in Mapping) {
                if (p.Id.Trim() == id) {
                    return p;
                }
            }
            return null;
        }
        #endregion

        #region GET INFO helpers
        /// <summary>GET INFO Hilfsfunktion</summary>
        /// <param name="row">Zeile des Datenpunkts</param>
        /// <param name="col">Spalte des Datenpunkts</param>
        /// <param name="strAnswer">Die Antwort des LL-Systems</param>
        /// <returns>Erfolg</returns>
        private bool GetFieldCommand(int row, int col, out string strAnswer) {
            // Column comes before row, each as at least two hex digits: row 10, column 3 gives
            // "510F02030A". Values above 255 widen the field, so both must stay within 0 to 255.
            string msg = "510F02" + col.ToString("X2") + row.ToString("X2");
            return Mbus.SND_UD(msg, out strAnswer);
        }

        /// <summary>GET INFO</summary>
        /// <param name="row">Zeile des Datenpunkts</param>
        /// <param name="col">Spalte des Datenpunkts</param>
        /// <param name="answer">Antwort des Systems</param>
        /// <param name="wholeField">Gesamter Datenpunkt als Rückgabe?</param>
        /// <returns>Erfolg</returns>
        private bool GetField(int row, int col, out string answer, bool wholeField) {
            answer = "";
            // Retries + 1 attempts in total. Each failed attempt, including the last, waits 200
            // ms.
            for (int i = 0; i <= Retries; i++) {
                if (GetFieldCommand(row, col, out answer) && answer.Length > 0) { break; }
                Thread.Sleep(200);
            }
            if (answer != "") {
                string[] splits = answer.Split(new char[] { '|' });
                if (splits.Length >= 3) {
                    answer = Reverse(splits[2]);
                    // Every read updates CurrentLockLevel as a side effect, whatever the caller
                    // asked for.
                    if (answer.Length >= 6) { CurrentLockLevel = findLockLevel(answer); }
                    // For value reads the field is replaced by the parsed page's sValue. An
                    // unknown type, or a page that could not be built, leaves the whole field.
                    // Success depends only on the shape of the answer, not on value parsing.
                    if (!wholeField) {
                        // Nur den Wert extrahieren
                        Page p = NewPage(answer);
                        if (p != null) { answer = p.sValue; }
                    }
                    return true;
                }
            }
            return false;
        }
        #endregion

        #region GET INFO
        /// <summary>Holt sich einen Datenpunkt anhand der Spalte und Reihe</summary>
        /// <param name="row">Zeile des Datenpunkts</param>
        /// <param name="col">Spalte des Datenpunkts</param>
        /// <param name="answer">Angabe des Punktes</param>
        /// <returns>Erfolg</returns>
        public bool GetInfo(int row, int col, out string answer) {
            if (GetField(row, col, out answer, true)) {
                Mbus.Log.Add("LL GET INFO (" + row.ToString() + "," + col.ToString() + "): " + answer, MBusFnc.EventLogger.Type.INFO);
                return true;
            }
            Mbus.Log.Add("LL GET INFO (" + row.ToString() + "," + col.ToString() + "): failed", MBusFnc.EventLogger.Type.ERROR);
            return false;
        }

        /// <summary>Holt sich Informationen zu einer Seite</summary>
        /// <param name="id">Bezeichner der Seite</param>
        /// <param name="answer">Die von der Matrix gelieferte Antwort</param>
        /// <returns>Erfolg</returns>
        public bool GetInfo(string id, out string answer) {
            llPageMapping p = GetPageById(id);
            if (p != null && GetField(p.Row, p.Col, out answer, true)) {
                Mbus.Log.Add("LL GET INFO " + id + ": " + answer, MBusFnc.EventLogger.Type.INFO); return true;
            } answer = ""; Mbus.Log.Add("LL GET INFO " + id + ": failed", MBusFnc.EventLogger.Type.ERROR); return false;
        }
        #endregion

        #region GET
        /// <summary>Holt sich den Wert einer Seite und gibt je nach Seitentyp aufbereitete Daten zurück</summary>
        /// <param name="row">Zeile im LLMatrix</param>
        /// <param name="col">Spalte im LLMatrix</param>
        /// <param name="value">Die von der Matrix gelieferte Antwort</param>
        /// <returns>Erfolg</returns>
        public bool GetValue(int row, int col, out string value) {
            return GetField(row, col, out value, false);
        }

        /// <summary>Holt sich den Wert einer Seite und gibt je nach Seitentyp aufbereitete Daten zurück</summary>
        /// <param name="id">Bezeichner des Datenpunkt</param>
        /// <param name="value">Die von der Matrix gelieferte Antwort</param>
        /// <returns>Erfolg</returns>
        public bool GetValue(string id, out string value) {
            llPageMapping p = GetPageById(id);
            if (p != null && GetValue(p.Row, p.Col, out value)) {
                Mbus.Log.Add("LL GET " + id + ": " + value, MBusFnc.EventLogger.Type.INFO); return true;
            } value = ""; Mbus.Log.Add("LL GET " + id + ": failed", MBusFnc.EventLogger.Type.ERROR); return false;
        }

        #region GET 3.3.1.2
        /// <summary>Holt sich den Wert einer Seite und gibt je nach Seitentyp aufbereitete Daten zurück - Float, Counter</summary>
        /// <param name="row">Zeile im LLMatrix</param>
        /// <param name="col">Spalte im LLMatrix</param>
        /// <param name="value">Die von der Matrix gelieferte Antwort</param>
        /// <returns>Erfolg</returns>
        public bool GetValue(int row, int col, out float value) {
            string ans = "";
            if (GetField(row, col, out ans, true)) {
                FloatPage p = NewPage(ans) as FloatPage;
                if (p != null) {
                    value = p.Value;
                    // Value is assigned even when parsing flagged an error, but the result is then
                    // false.
                    return !p.Error;
                }
            }
            value = 0; return false;
        }

        /// <summary>Holt sich den Wert einer Seite und gibt je nach Seitentyp aufbereitete Daten zurück - Float, Counter</summary>
        /// <param name="id">Bezeichner des Datenpunkt</param>
        /// <param name="value">Die von der Matrix gelieferte Antwort</param>
        /// <returns>Erfolg</returns>
        public bool GetValue(string id, out float value) {
            llPageMapping p = GetPageById(id);
            if (p != null && GetValue(p.Row, p.Col, out value)) {
                Mbus.Log.Add("LL GET " + id + ": " + value.ToString(), MBusFnc.EventLogger.Type.INFO); return true;
            } value = 0; Mbus.Log.Add("LL GET " + id + ": failed", MBusFnc.EventLogger.Type.ERROR); return false;
        }

        /// <summary>Holt sich den Wert einer Seite und gibt je nach Seitentyp aufbereitete Daten zurück - Number, Short, BCD</summary>
        /// <param name="row">Zeile im LLMatrix</param>
        /// <param name="col">Spalte im LLMatrix</param>
        /// <param name="value">Die von der Matrix gelieferte Antwort</param>
        /// <returns>Erfolg</returns>
        public bool GetValue(int row, int col, out UInt32 value) {
            string ans = "";
            if (GetField(row, col, out ans, true)) {
                Page p = NewPage(ans);
                if (p != null) {
                    if (p.PageType == llPageType.Number || p.PageType == llPageType.Short) {
                        NumberPage n = p as NumberPage;
                        if (n != null) {
                            value = n.Value;
                            return !p.Error;
                        }
                    } else if (p.PageType == llPageType.BCD) {
                        BCDPage b = p as BCDPage;
                        if (b != null) {
                            value = b.Value;
                            return !p.Error;
                        }
                    }
                }
            }
            value = 0; return false;
        }

        /// <summary>Holt sich den Wert einer Seite und gibt je nach Seitentyp aufbereitete Daten zurück - Number, Short, BCD</summary>
        /// <param name="id">Bezeichner des Datenpunkt</param>
        /// <param name="value">Die von der Matrix gelieferte Antwort</param>
        /// <returns>Erfolg</returns>
        public bool GetValue(string id, out uint value) {
            llPageMapping p = GetPageById(id);
            if (p != null && GetValue(p.Row, p.Col, out value)) {
                Mbus.Log.Add("LL GET " + id + ": " + value.ToString(), MBusFnc.EventLogger.Type.INFO); return true;
            } value = 0; Mbus.Log.Add("LL GET " + id + ": failed", MBusFnc.EventLogger.Type.ERROR); return false;
        }

        /// <summary>Holt sich den Wert einer Seite und gibt je nach Seitentyp aufbereitete Daten zurück - Index, Unitlist, List, ExtList, Association</summary>
        /// <param name="row">Zeile im LLMatrix</param>
        /// <param name="col">Spalte im LLMatrix</param>
        /// <param name="value">Die von der Matrix gelieferte Antwort</param>
        /// <returns>Erfolg</returns>
        public bool GetValue(int row, int col, out Byte value) {
            string ans = "";
            if (GetField(row, col, out ans, true)) {
                Page p = NewPage(ans);
                if (p != null) {
                    // List-type pages give the selected index. Any other page is tried as an
                    // IndexPage, and anything else returns 0 and false.
                    if (p is ListPage) {
                        ListPage l = p as ListPage;
                        if (l != null) {
                            value = l.Index;
                            return !p.Error;
                        }
                    } else {
                        IndexPage i = p as IndexPage;
                        if (i != null) {
                            value = i.Value;
                            return !p.Error;
                        }
                    }
                }
            }
            value = 0; return false;
        }

        /// <summary>Holt sich den Wert einer Seite und gibt je nach Seitentyp aufbereitete Daten zurück - Index, Unitlist, List, ExtList, Association</summary>
        /// <param name="id">Bezeichner des Datenpunkt</param>
        /// <param name="value">Die von der Matrix gelieferte Antwort</param>
        /// <returns>Erfolg</returns>
        public bool GetValue(string id, out byte value) {
            llPageMapping p = GetPageById(id);
            if (p != null && GetValue(p.Row, p.Col, out value)) {
                Mbus.Log.Add("LL GET " + id + ": " + value.ToString(), MBusFnc.EventLogger.Type.INFO); return true;
            } value = 0; Mbus.Log.Add("LL GET " + id + ": failed", MBusFnc.EventLogger.Type.ERROR); return false;
        }

        /// <summary>Holt sich den Wert einer Seite und gibt je nach Seitentyp aufbereitete Daten zurück - Date Time</summary>
        /// <param name="row">Zeile im LLMatrix</param>
        /// <param name="col">Spalte im LLMatrix</param>
        /// <param name="value">Die von der Matrix gelieferte Antwort</param>
        /// <returns>Erfolg</returns>
        public bool GetValue(int row, int col, out DateTime value) {
            string ans = "";
            if (GetField(row, col, out ans, true)) {
                Page p = NewPage(ans);
                if (p != null) {
                    if (p.PageType == llPageType.Date) {
                        DatePage d = p as DatePage;
                        value = d.Date;
                        return !p.Error;
                    } else if (p.PageType == llPageType.Time) {
                        TimePage t = p as TimePage;
                        value = t.Time;
                        return !p.Error;
                    }
                }
            }
            value = new DateTime(0); return false;
        }

        /// <summary>Holt sich den Wert einer Seite und gibt je nach Seitentyp aufbereitete Daten zurück - Date, Time</summary>
        /// <param name="id">Bezeichner des Datenpunkt</param>
        /// <param name="value">Die von der Matrix gelieferte Antwort</param>
        /// <returns>Erfolg</returns>
        public bool GetValue(string id, out DateTime value) {
            llPageMapping p;
            if ((p = GetPageById(id)) != null && GetValue(p.Row, p.Col, out value)) {
                Mbus.Log.Add("LL GET " + id + ": " + value.ToString(), MBusFnc.EventLogger.Type.INFO); return true;
            } value = new DateTime(0); Mbus.Log.Add("LL GET " + id + ": failed", MBusFnc.EventLogger.Type.ERROR); return false;
        }
        #endregion
        #endregion

        #region SET
        /// <summary>SET Hilfsfunktion</summary>
        /// <param name="row">Zeile, in der der Punkt liegt</param>
        /// <param name="col">Spalte, in der der Punkt liegt</param>
        /// <param name="strValue">Wert als MBus String</param>
        /// <returns>Erfolg</returns>
        private bool SetFieldCommand(int row, int col, string strValue) {
            // Each character becomes the hex of its code, and the length byte counts characters.
            // E.g. "12;" at row 10, column 3 gives "510F03030A03" followed by "31323B".
            string hex = string.Join("", strValue.ToCharArray().Select(c => Convert.ToString((int)c, 16))).ToUpper();
            string msg = "510F03" + col.ToString("X2") + row.ToString("X2") + strValue.Length.ToString("X2") + hex;
            return Mbus.SND_UD(msg);
        }

        /// <summary>Schreibt einen neuen Wert an die angegebene Seite</summary>
        /// <param name="id">Bezeichner des Datenpunkt</param>
        /// <param name="value">Wert, der an das Mpage geschickt wird</param>
        /// <returns>Erfolg</returns>
        public bool SetValue(string id, object value) {
            llPageMapping p = GetPageById(id);
            if (p != null) {
                string msg = "";
                bool suc = false;
                // The type comes from the mapping, not from the device. Info and any unlisted type
                // leave suc false, so nothing is sent and the failure is logged.
                switch (p.PageType) {
                    case llPageType.Index:          suc = IndexPage.generateMBusString(value, out msg); break;
                    case llPageType.Counter:        suc = CounterPage.generateMBusString(value, out msg); break;
                    case llPageType.Date:           suc = DatePage.generateMBusString(value, out msg); break;
                    case llPageType.Time:           suc = TimePage.generateMBusString(value, out msg); break;
                    case llPageType.Float:          suc = FloatPage.generateMBusString(value, out msg); break;
                    case llPageType.Unitlist:
                    case llPageType.List:
                    case llPageType.ExtList:
                    case llPageType.Association:    suc = ListPage.generateMBusString(value, out msg); break;
                    case llPageType.Number:
                    case llPageType.Short:          suc = NumberPage.generateMBusString(value, out msg); break;
                    case llPageType.Text:           suc = TextPage.generateMBusString(value, out msg); break;
                    case llPageType.BCD:            suc = BCDPage.generateMBusString(value, out msg); break;
                    // not writeable
                    case llPageType.Info:           break;
                }
                if (suc && SetFieldCommand(p.Row, p.Col, msg)) {
                    Mbus.Log.Add("LL SET " + id + ": " + msg, MBusFnc.EventLogger.Type.INFO);
                    return true;
                }
            }
            Mbus.Log.Add("LL SET " + id + ": failed", MBusFnc.EventLogger.Type.ERROR);
            return false;
        }
        #endregion
    }
}
