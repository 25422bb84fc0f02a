using VelnefenLibrary;
using System;
using System.Threading;
using System.Windows.Forms;

namespace CalveRa
{
    public static class Program
    {
        /// <summary>
        /// Tests the connection first; "Run Program" opens the service tool on the settings chosen there.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            Settings settings = Settings.Load();
            bool run = DialogResult.OK == new FormTestCOM(settings, GetAddress(settings)).ShowDialog();
            settings.Save();
            if (run)
            {
                FormVelnefenST form = new FormVelnefenST();
                Coordinator coordinator = new Coordinator(form.View);
                if (Initialize(coordinator, settings))
                {
                    form.Shown += (sender, e) => new Thread(coordinator.Connect).Start();
                }
                Application.Run(form);
            }
        }

        /// <summary>The address the test dialog sends to, as FormCOM.GetAddress gives it.</summary>
        public static byte GetAddress(Settings settings)
        {
            switch (settings.MBus.Addressing)
            {
                case MBus.EnumConnectionType.Primary: return settings.MBus.Primary;
                case MBus.EnumConnectionType.Secondary: return (byte)MBus.SlaveSelectAddress;
                default: return (byte)MBus.PointToPoint_Address;
            }
        }

        /// <summary>Opens the link of the settings: point to point, primary or secondary address.</summary>
        public static bool Initialize(Coordinator coordinator, Settings settings)
        {
            DongleType type = DongleType.OptolinkUSB;
            switch (settings.MBus.Addressing)
            {
                case MBus.EnumConnectionType.Primary: type = DongleType.WarmTransferUsbAddress; break;
                case MBus.EnumConnectionType.Secondary: type = DongleType.IRDAOverCOM; break;
            }
            return coordinator.Initialize((int)type, "COM" + settings.COM.Port, (int)settings.COM.Speed, settings.MBus.Primary, (int)settings.MBus.Secondary);
        }
    }
}
