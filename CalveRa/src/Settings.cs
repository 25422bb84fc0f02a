using BRIBEVIO.Helper;
using System;
using System.IO;

namespace CalveRa
{
    /// <summary>
    /// Settings of the program: the COM port and the M-Bus addressing. They are kept between runs
    /// in CalveRa.xml in the user's configuration folder.
    /// </summary>
    public class Settings
    {
        public class COMSettings
        {
            public byte Port = 1;
            public uint Speed = 2400;
        }

        public class MBusSettings
        {
            public VelnefenLibrary.MBus.EnumConnectionType Addressing = VelnefenLibrary.MBus.EnumConnectionType.PointToPoint;
            public byte Primary;
            public uint Secondary;
        }

        public COMSettings COM = new COMSettings();
        public MBusSettings MBus = new MBusSettings();

        public static string FileName { get; set; } = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "CalveRa", "CalveRa.xml");

        /// <summary>Loads the settings saved last, or the defaults.</summary>
        public static Settings Load()
        {
            return (Settings)XMLSerializer.loadObject(FileName, typeof(Settings), null) ?? new Settings();
        }

        public bool Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(FileName));
            return XMLSerializer.saveObject(FileName, this, typeof(Settings), null);
        }
    }
}
