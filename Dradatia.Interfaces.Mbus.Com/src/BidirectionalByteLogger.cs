using System;
using System.Collections.Generic;
using System.Text;
using System.IO;


namespace Dradatia.Interfaces.Mbus.Com
{
    /// <summary>
    /// Modul zur Protokollierung von konkreten Bytes und der entsprechenden Richtungen, der empfangenen und gesendeten Bytes, sowie der Zeitstempel.
    /// Erkennt die Sequenzen von Empfangs- und Sendebytes anhand der Richtungswechsel.
    /// </summary>
    internal class BidirectionalByteLogger
    {


        #region Member

        /// <summary>
        /// Aktuell zugewiesene Sequenz-ID. Wird für jeden Sequenzwechsel (IN <--> OUT) inkrementiert.
        /// </summary>
        private int _intCurrentSequenceId = 0;

        /// <summary>
        /// Aktuelle Kommunikationsrichtung
        /// </summary>
        private LogByte.eDirection _eCurrentDirection = LogByte.eDirection.UNKNOWN;

        /// <summary>
        /// Startzeitpunkt der Datenaufzeichnung
        /// </summary>
        private DateTime _StartTimeOfLogCreation = DateTime.Now;

        /// <summary>
        /// Liste mit den protokollierten Byte
        /// </summary>
        private List<LogByte> _Log = new List<LogByte>();

        #endregion

        #region Properties

        private string Identification { get; set; }
        private string Description { get; set; }

        #endregion

        public BidirectionalByteLogger()
        {
        }

        /// <summary>
        /// Fügt ein Empfangenes Byte in das Protokoll ein.
        /// </summary>
        /// <param name="Value"></param>
        /// <param name="TimeStamp">Zeitstempel des empfangenen Bytes.</param>
        public void LogReveivedByte(byte Value, long TimeStamp)
        {
            // The sequence counter only advances on a change of direction, so consecutive received
            // bytes share one sequence ID until a byte is sent. The direction check and increment
            // run outside the lock, so they are not guarded against concurrent callers.
            if (_eCurrentDirection != LogByte.eDirection.IN)
            {
                _eCurrentDirection = LogByte.eDirection.IN;
                _intCurrentSequenceId++;
            }
            // The lock covers only the list, because the read methods enumerate the same list and
            // would otherwise fail if it were changed during enumeration.
            lock (_Log)
            {
                _Log.Add(new LogByte(TimeStamp, Value, LogByte.eDirection.IN, _intCurrentSequenceId));
            }
        }

        /// <summary>
        /// Fügt mehrere empfangene Byte in das Protokoll ein.
        /// </summary>
        /// <param name="Values">empfangene Bytes</param>
        /// <param name="TimeStamp">Zeitstempel des empfangenen Bytes.</param>
        public void logReveivedBytes(byte[] Values, long TimeStamp)
        {
            // A whole array gets one sequence ID and one timestamp. An empty array still switches
            // the direction and bumps the ID, which leaves a sequence with no bytes.
            if (_eCurrentDirection != LogByte.eDirection.IN)
            {
                _eCurrentDirection = LogByte.eDirection.IN;
                _intCurrentSequenceId++;
            }
            lock (_Log)
            {
                foreach (byte Value in Values)
                    _Log.Add(new LogByte(TimeStamp, Value, LogByte.eDirection.IN, _intCurrentSequenceId));
            }
        }

        /// <summary>
        /// Fügt die Bytes einer empfangenen Nachricht in das Protokoll der empfangenen Bytes ein.
        /// </summary>
        /// <param name="strReceivedString">Empfangener String / Nachricht</param>
        /// <param name="TimeStamp">Zeitstempel des auslösenden Empfangsereignisses.</param>
        public void logReceivedString(string strReceivedString, long TimeStamp)
        {
            // Each char is turned into one byte, so a char above 255 makes Convert.ToByte throw an
            // OverflowException. Any chars logged before that point stay in the log.
            char[] intChars = strReceivedString.ToCharArray();
            // Zeichen in das Protokoll einfügen.
            foreach (char c in intChars)
            {
                // Every char gets the same timestamp, so the CSV shows a dT of 0 between them.
                LogReveivedByte(Convert.ToByte(c), TimeStamp);
            }
        }

        /// <summary>
        /// Fügt ein gesendetes Byte in das Protokoll ein.
        /// </summary>
        /// <param name="Value"></param>
        /// <param name="TimeStamp">Zeitstempel des gesendeten Bytes.</param>
        public void LogSentByte(byte Value, long TimeStamp)
        {
            // The send side mirrors the receive side: the first sent byte after received bytes
            // starts a new sequence.
            if (_eCurrentDirection != LogByte.eDirection.OUT)
            {
                _eCurrentDirection = LogByte.eDirection.OUT;
                _intCurrentSequenceId++;
            }
            lock (_Log)
            {
                _Log.Add(new LogByte(TimeStamp, Value, LogByte.eDirection.OUT, _intCurrentSequenceId));
            }
        }


        /// <summary>
        /// Fügt mehrere gesendete Bytes in das Protokoll ein.
        /// </summary>
        /// <param name="Values">gesendete Bytes</param>
        /// <param name="TimeStamp">Zeitstempel der gesendeten Bytes.</param>
        public void LogSentBytes(byte[] Values, long TimeStamp)
        {
            // An empty array switches the direction to OUT and increments the ID without adding
            // any bytes.
            if (_eCurrentDirection != LogByte.eDirection.OUT)
            {
                _eCurrentDirection = LogByte.eDirection.OUT;
                _intCurrentSequenceId++;
            }
            lock (_Log)
            {
                foreach (byte Value in Values)
                    _Log.Add(new LogByte(TimeStamp, Value, LogByte.eDirection.OUT, _intCurrentSequenceId));
            }
        }

        /// <summary>
        /// Fügt die Bytes einer gesendeten Nachricht in das Protokoll der gesendeten Bytes ein.
        /// </summary>
        /// <param name="strSentString">Gesendete Antwort / Nachricht</param>
        /// <param name="TimeStamp">Zeitstempel des auslösenden Empfangsereignisses.</param>
        public void logSentString(string strSentString, long TimeStamp)
        {
            // A char above 255 makes Convert.ToByte throw, as it does on the receive side.
            char[] intChars = strSentString.ToCharArray();
            // Zeichen in das Protokoll einfügen.
            foreach (char c in intChars)
            {
                LogSentByte(Convert.ToByte(c), TimeStamp);
            }
        }

        /// <summary>
        /// Gibt eine protokollierte Bytefolge zurück anhand derer die letzte Antwort abgelesen werden kann.
        /// </summary>
        /// <returns>Bytes Antwort</returns>
        public string getLastResponseSequenceString()
        {
            // If there is no received sequence, the ID is -1 and no logged byte matches it, so the
            // result is an empty string.
            return getSequenceString(findLastSequenceId(LogByte.eDirection.IN));
        }

        /// <summary>
        /// Gibt die protokollierte Bytefolge zurück anhand der die letzte Anwort abgelesen werden kann als LohByte Array.
        /// </summary>
        /// <returns>Bytes Antwort</returns>
        public LogByte[] getLastResponseSequence()
        {
            return getSequence(findLastSequenceId(LogByte.eDirection.IN));
        }

        /// <summary>
        /// Gibt die protokollierte Bytefolge zurück anhand derer die letzte Übertragung mit Antwort abgelesen werden kann.
        /// </summary>
        /// <returns>Bytes Antwort</returns>
        public string getLastSendSequenceString()
        {
            return getSequenceString(findLastSequenceId(LogByte.eDirection.OUT));
        }

        /// <summary>
        /// Gibt die protokollierte Bytefolge zurück anhand der die letzte Übertragung mit Antwort abgelesen werden kann als LohByte Array.
        /// </summary>
        /// <returns>Bytes Antwort</returns>
        public LogByte[] getLastSendSequence()
        {
            return getSequence(findLastSequenceId(LogByte.eDirection.OUT));
        }

        /// <summary>
        /// Gibt eine protokollierte Bytefolge zurück anhand derer die letzte transaktion inkl. Antwort abgelesen werden kann.
        /// </summary>
        /// <returns>Bytes Antwort</returns>
        public string getLastSequenceString()
        {
            // The current ID is the newest sequence, whichever direction it has. Before anything
            // is logged it is 0, and no byte carries 0, so the result is empty.
            return getSequenceString(_intCurrentSequenceId);
        }

        /// <summary>
        /// Gibt die protokollierte Bytefolge zurück anhand der die letzte transaktion inkl. Antwort abgelesen werden kann als LohByte Array.
        /// </summary>
        /// <returns>Bytes Antwort</returns>
        public LogByte[] getLastSequence()
        {
            return getSequence(_intCurrentSequenceId);
        }

        /// <summary>
        /// Gibt ein protokollierte Sequenz anhand der angegebenen Sequenz-Id als Zeichenkette zurück.
        /// </summary>
        /// <param name="SequenceId">Sequenzähler</param>
        /// <returns>Protokollierte Sequenz</returns>
        public string getSequenceString(int SequenceId)
        {
            StringBuilder MyString = new StringBuilder();
            lock (_Log)
            {
                // A full linear scan under the lock, so the cost grows with the total log size,
                // not with the size of the sequence.
                foreach (LogByte LogValue in _Log)
                {
                    // Sequenz-Id treffend?
                    if (LogValue.SequenceId == SequenceId)
                    {
                        // Byte der Zeichenkette hinzufügen.
                        MyString.Append((char)LogValue.Value);
                    }
                }
            }
            return MyString.ToString();
        }

        /// <summary>
        /// Gibt ein protokollierte Sequenz anhand der angegebenen Sequenz-Id als LogByte Array zurück.
        /// </summary>
        /// <param name="SequenceId">Sequenzähler</param>
        /// <returns>Protokollierte Sequenz</returns>
        public LogByte[] getSequence(int SequenceId)
        {
            List<LogByte> MyReturnList = new List<LogByte>();
            lock (_Log)
            {
                foreach (LogByte LogValue in _Log)
                {
                    // Sequenz-Id treffend?
                    if (LogValue.SequenceId == SequenceId)
                    {
                        // Byte der Antwort hinzufügen.
                        MyReturnList.Add(LogValue);
                    }
                }
            }
            return MyReturnList.ToArray();
        }


        #region interne Methoden


        /// <summary>
        /// Bestimmt die Sequenz-ID des zuletzt gefundenen Events, Das anhand der gefiler-ten Richtung erkannt wurde.
        /// </summary>
        /// <param name="eLogDirectionToSearch">Richtung der das Ereignis entspricht</param>
        /// <returns></returns>
        private int findLastSequenceId(LogByte.eDirection eLogDirectionToSearch)
        {
            // -1 means "not found". No real sequence has that ID, because IDs start at 1.
            int intLastSequence = -1;
            // wenn Bytes empfangen wurden.
            if (_intCurrentSequenceId > 0)
            {
                //wenn das letzte Ereignis der angeforderten Richtung entsprach.
                if ((_eCurrentDirection == eLogDirectionToSearch) || ((eLogDirectionToSearch == LogByte.eDirection.UNKNOWN)))
                {
                    //aktuelle SequenzId auswählen.
                    intLastSequence = _intCurrentSequenceId;
                }
                else // wenn das letzte Ereignis der Anforerung nicht entsprach.
                {
                    // wenn es mehr als ein Ereignis gibt. Wenn ein Ereignis gibt wurde noch kein Sequenzwechsel erkannt.
                    if (_intCurrentSequenceId > 1)
                    {
                        //auf letzte Sequenz-Id eins weiter zurückstufen.
                        intLastSequence = _intCurrentSequenceId - 1;
                    }
                }

            }
            return intLastSequence;
        }


        #region Save Log




        public void SaveToFile(string strPath)
        {
            // The header is written only when the file is new, because later calls append rows
            // below the existing ones.
            if (!File.Exists(strPath))
            {
                StreamWriter CreateFile = File.AppendText(strPath);
                CreateFile.WriteLine("TimeStamp;dT;SequenceID;Direction;Character;Value (Dec); Value (Hex)");
                CreateFile.Close();
            }

            StreamWriter file = File.AppendText(strPath);

            LogByte oldByte = null;
            long diffTimeStamp = 0;
            lock (_Log)
            {
                // The first row's dT holds its absolute timestamp, because it has no previous
                // byte. Later rows hold the difference, for example timestamps 1000 and 1012 give
                // a dT of 12.
                foreach (LogByte nextByte in _Log)
                {
                    if (oldByte != null)
                    {
                        diffTimeStamp = nextByte.TimeStamp - oldByte.TimeStamp;
                    }
                    else
                    {
                        diffTimeStamp = nextByte.TimeStamp;
                    }

                    // Control characters, the double quote and the semicolon are written as bracketed
                    // names. A raw CR, LF, quote or delimiter inside a field would break the CSV rows.
                    string character;

                    switch (nextByte.Value)
                    {
                        case 0:
                            character = "[NUL]";
                            break;
                        case 1:
                            character = "[SOH]";
                            break;
                        case 2:
                            character = "[STX]";
                            break;
                        case 3:
                            character = "[ETX]";
                            break;
                        case 4:
                            character = "[EOT]";
                            break;
                        case 5:
                            character = "[ENQ]";
                            break;
                        case 6:
                            character = "[ACK]";
                            break;
                        case 7:
                            character = "[BEL]";
                            break;
                        case 8:
                            character = "[BS]";
                            break;
                        case 9:
                            character = "[TAB]";
                            break;
                        case 10:
                            character = "[LF]";
                            break;
                        case 11:
                            character = "[VT]";
                            break;
                        case 12:
                            character = "[FF]";
                            break;
                        case 13:
                            character = "[CR]";
                            break;
                        case 14:
                            character = "[SO]";
                            break;
                        case 15:
                            character = "[SI]";
                            break;
                        case 16:
                            character = "[DLE]";
                            break;
                        case 17:
                            character = "[DC1]";
                            break;
                        case 18:
                            character = "[DC2]";
                            break;
                        case 19:
                            character = "[DC3]";
                            break;
                        case 20:
                            character = "[DC4]";
                            break;
                        case 21:
                            character = "[NAK]";
                            break;
                        case 22:
                            character = "[SYN]";
                            break;
                        case 23:
                            character = "[ETB]";
                            break;
                        case 24:
                            character = "[CAN]";
                            break;
                        case 25:
                            character = "[EM]";
                            break;
                        case 26:
                            character = "[SUB]";
                            break;
                        case 27:
                            character = "[ESC]";
                            break;
                        case 28:
                            character = "[FS]";
                            break;
                        case 29:
                            character = "[GS]";
                            break;
                        case 30:
                            character = "[RS]";
                            break;
                        case 31:
                            character = "[US]";
                            break;
                        case 34:
                            character = "[QUOTE]";
                            break;
                        case 59:
                            character = "[SEMICOLON]";
                            break;
                        case 127:
                            character = "[DEL]";
                            break;
                        default:
                            character = ((char)nextByte.Value).ToString();
                            break;
                    }

                    // The columns are timestamp, dT, sequence ID, direction, character, decimal
                    // value and hex value. For example, byte 13 gives "[CR];13;0x0D".
                    string logLine = String.Format("{0};{1};{2};{3};{4};{5};0x{6}",
                                            nextByte.TimeStamp,
                                            diffTimeStamp,
                                            nextByte.SequenceId,
                                            nextByte.Direction,
                                            character,
                                            nextByte.Value,
                                            nextByte.Value.ToString("X2")
                                            );

                    file.WriteLine(logLine);
                    oldByte = nextByte;
                }
            }
            file.Close();
        }

        #endregion

        #region ##### Klasse LogByte #####

        public class LogByte
        {

            #region Member

            /// <summary>
            /// Zeitstempel
            /// </summary>
            private long _lngTimeStamp;
            /// <summary>
            /// Konkreter Wert
            /// </summary>
            private byte _bytValue;
            /// <summary>
            /// Übertragungsrichtung
            /// </summary>
            private eDirection _eDirection;
            /// <summary>
            /// Eindeutige SequenzId der Protokollierung
            /// </summary>
            private int _intSequenceId;

            #endregion

            #region properties

            /// <summary>
            /// Zeitstempel des Bytes.
            /// </summary>
            public long TimeStamp
            {
                get { return _lngTimeStamp; }
            }

            /// <summary>
            /// Konkreter Wert des Bytes.
            /// </summary>
            public byte Value
            {
                get { return _bytValue; }
            }

            /// <summary>
            /// Übertragungsrichtung des Bytes.
            /// </summary>
            public eDirection Direction
            {
                get { return _eDirection; }
            }

            /// <summary>
            /// Sequenzähler, der anhand der Richtungswechsel hochgezählt wird. Dient als einfache Markierung, welche Bytes zusammen gehören.
            /// </summary>
            public int SequenceId
            {
                get { return _intSequenceId; }
            }


            #endregion

            #region construktor

            /// <summary>
            /// Fügt ein neues Byte in den Puffer.
            /// </summary>
            /// <param name="TimeStamp">Zeitstempel</param>
            /// <param name="Value">Konkreter Wert</param>
            /// <param name="Direction">Übertragungsrichtung</param>
            /// <param name="SequenceId">Sequenzähler</param>
            public LogByte(long TimeStamp, byte Value, eDirection Direction, int SequenceId)
            {
                _lngTimeStamp = TimeStamp;
                _bytValue = Value;
                _eDirection = Direction;
                _intSequenceId = SequenceId;

            }

            #endregion

            /// <summary>
            /// Because IN is 0, flag tests on this enum do not work. It is only ever compared for
            /// equality.
            /// </summary>
            [Flags]
            public enum eDirection : byte
            {
                IN = 0,
                OUT = 1,
                UNKNOWN = 2
            }

        }

        #endregion

        #endregion


    }
}
