using System;
using System.IO.Ports;
using System.Text;
using System.Windows.Forms;


namespace Dradatia.Interfaces.Mbus.Com
{
    /// <summary>
    /// Eine Klasse objekt, dass die Argumente für die Verbindungs Status veränderungen aufnehmen kann.
    /// </summary>
    public class ConnectionStateChangingEventArgs : EventArgs
    {
        private enuConnectionState _eOldState;
        private enuConnectionState _eNewState;

        /// <summary>
        /// Initializes a new instance of the ConnectionStateChangingEventArgs class.
        /// </summary>
        /// <param name="oldState">Der alte Zustand</param>
        /// <param name="newState">Der neue Zustand</param>
        public ConnectionStateChangingEventArgs(enuConnectionState oldState, enuConnectionState newState)
        {
            _eOldState = oldState;
            _eNewState = newState;
        }

        /// <summary>
        /// Ruft die alten Verbindungstatus ab
        /// </summary>
        public enuConnectionState OldState
        {
            get { return _eOldState; }
        }

        /// <summary>
        /// Ruft die neuen Verbindungstatus ab
        /// </summary>
        public enuConnectionState NewState
        {
            get { return _eNewState; }
        }
    }

    /// <summary>
    /// Klasse die die Argumente für die Veränderung der Pinstatus aufnimmt.
    /// </summary>
    public class PinChangedEventArgs : EventArgs
    {
        private enuPinChange _EventType;


        /// <summary>
        /// Ruft die Art der Pinveränderung ab.
        /// </summary>
        /// <value>Art der Pinveränderung.</value>
        public enuPinChange EventType
        {
            set { _EventType = value; }
            get { return _EventType; }
        }
    }

    /// <summary>
    /// Klasse die die Argumente für Port Fehler aufnimmt.
    /// </summary>
    public class ErrorReceivedEventArgs : EventArgs
    {
        private enuError _EventType;


        /// <summary>
        /// Ruft den Fehler ab, der empfangen wurde.
        /// </summary>
        /// <value>Empfangene Fehler.</value>
        public enuError EventType
        {
            set { _EventType = value; }
            get { return _EventType; }
        }
    }

    /// <summary>
    /// Klasse die die Argumente für ein Datenupdate aufnimmt.
    /// </summary>
    public class DataEventArgs : EventArgs
    {
        /// <summary>
        /// Ruft die Empfangene Bytes ab.
        /// </summary>
        /// <value>Die empfangenen Bytes.</value>
        public byte[] Bytes
        {
            get { return _bytData; }
        }


        /// <summary>
        /// Gibt die Empfangenen Bytes in Text dar stellung.
        /// Jedes Byte wird in einzelnen Zeichen umgewandelt.
        /// Binary umwandlung.
        /// </summary>
        public string Data
        {
            get
            {
                // The text is decoded lazily and cached. Empty data always returns an empty
                // string, and the empty string doubles as the "not yet computed" marker.
                if (_bytData.Length != 0 && _strData == String.Empty)
                    _strData = System.Text.Encoding.GetEncoding("iso-8859-1").GetString(_bytData);

                return _strData;
            }
        }


        /// <summary>
        /// Gibt die Empfangen Bytes in Hex dar stelltung.
        /// </summary>
        public string DataHexPairs
        {
            get
            {
                if (_bytData.Length != 0 && _strDataHex == String.Empty)
                    _strDataHex = convertByte2Hex(_bytData);

                return _strDataHex;
            }
        }


        /// <summary>
        /// Erzeugt ein neues Daten Event.
        /// </summary>
        /// <param name="myBytes">Empfangene Bytes</param>
        public DataEventArgs(byte[] myBytes)
        {
            _bytData = myBytes;
        }

        byte[] _bytData = new byte[0];
        string _strData = String.Empty;
        string _strDataHex = String.Empty;

        private string convertByte2Hex(byte[] bytData)
        {
            // For example, 3 bytes give the capacity 3*3-1 = 8. An empty array gives -1, but this
            // method only runs when the data is non-empty.
            StringBuilder myStringBuilder = new StringBuilder(bytData.Length * 3 - 1);

            foreach (byte myByte in bytData)
            {
                string myHexString = String.Format("{0:X2}", myByte);
                myStringBuilder.Append(myHexString);	// zwischen den Bytes auch noch ein Leerzeichen.
                myStringBuilder.Append(" ");			// Das letze Zeichen ist auch ein Blank. Aber für die Ausgabe kein Problem.
            }
            return myStringBuilder.ToString();

        }

        private string convertString2Hex(string myData)
        {
            string ReturnValue;
            StringBuilder myStringBuilder = new StringBuilder();
            foreach (char myByte in myData.ToCharArray())
            {
                int myInt = Convert.ToInt32(myByte);
                string myHexString = String.Format("{0:X2}", myInt);
                myStringBuilder.Append(myHexString);	// zwischen den Bytes auch noch ein Leerzeichen.
                myStringBuilder.Append(" ");			// Das letze Zeichen ist auch ein Blank. Aber für die Ausgabe kein Problem.
            }
            ReturnValue = myStringBuilder.ToString();
            return ReturnValue;

        }
    }
}
