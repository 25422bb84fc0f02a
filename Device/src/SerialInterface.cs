/*
 * Drives an M-Bus master through the MBusRacX COM component on a serial port: every public
 * operation opens the port with InitialisePort, sends its telegrams and then calls ClosePort.
 * PrimarySearch and SecondarySearch run inside a BackgroundWorker, report each decoded device as a
 * DeviceData through ReportProgress, honour cancellation and put into args.Result whether the port
 * opened. GetDeviceInfo and GetDataPointList turn the last answer held by the component into a
 * DeviceData with its DataPoint list. SetDate, SetBillingDate, SetBaudrate and ApplicationReset
 * each send one SND_UD telegram and return true once the port opened, without checking a reply.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace Device { 
    public class SerialInterface : IDevice {
        public int ConnectionType;
        public UInt32 Port = 1;
        public UInt32 BusSpeed = 2400;
        public int TimeoutOffset = 500;
        /// <summary>
        /// Timeout, TimeoutByte, Deadtime and Retries are copied onto each component InitialisePort
        /// creates, while the timeout offset, port and speed come from its arguments.
        /// </summary>
        public int Timeout = 330;
        public int TimeoutByte = 50;
        public int Deadtime = 11;
        public int Retries = 3;

        public SerialInterface(List<DeviceData> data) {
        }

        /// <summary>
        /// Creates the COM object, applies the timing settings and FIFO switch, opens the port with
        /// APPInitCom and raises RTS and DTR. Any exception is shown in a message box and the
        /// result is null, so callers test for null; a non-null component can still report a failed
        /// open, which callers test through APPIsComOpen being 0.
        /// </summary>
        private MBUSRACXCTRLLib.MBusRacX InitialisePort(int port, int speed, int timeoutOffset, bool UseFIFO)
        {
            MBUSRACXCTRLLib.MBusRacX rtnValue = null;

            try
            {
                Trace.WriteLine("Device.COMDevices.initialiseInterface : MBusRacX mbsMBus = new MBusRacX();");
                Trace.Flush();
                MBUSRACXCTRLLib.MBusRacX mbsMBus = new MBUSRACXCTRLLib.MBusRacX();
                Trace.WriteLine("Device.COMDevices.initialiseInterface : set parameters");
                Trace.Flush();
                mbsMBus.COMTimeoutOffset = timeoutOffset;
                mbsMBus.COMTimeout = Timeout;
                mbsMBus.COMTimeoutByte = TimeoutByte;
                mbsMBus.COMDeadtime = Deadtime;
                mbsMBus.COMRetries = Retries;
                // The component takes the FIFO switch as 1 or 0 rather than a bool.
                mbsMBus.COMFIFOOn = (UseFIFO ? 1:0);

                mbsMBus.APPInitCom(port, speed);
                mbsMBus.COMSetRTS();
                mbsMBus.COMSetDTR();

                Trace.WriteLine("Device.COMDevices.initialiseInterface : done");
                Trace.Flush();
                rtnValue = mbsMBus;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
            return rtnValue;
        }

        /// <summary>
        /// Accepts null, so callers can close unconditionally even when InitialisePort failed.
        /// </summary>
        private void ClosePort(MBUSRACXCTRLLib.MBusRacX mbsMBus)
        {
            if (mbsMBus != null)
                mbsMBus.COMClose(); 
        }

        /// <summary>
        /// Decodes the answer currently held by racX, or returns null when the raw hex string is
        /// shorter than 40 characters (20 bytes). Offsets count hex characters: the four bytes at
        /// 26 to 33 become the secondary address, characters 38 and 39 the version.
        /// </summary>
        private DeviceData GetDeviceInfo(MBUSRACXCTRLLib.MBusRacX racX, bool secondarySearch)
        {
            DeviceData rtnValue = null;
            string rawData = racX.APPRetrieveRawDataHex;
            if (rawData.Length >= 40)
            {
                string chipAddress = "";
                string chipAddressHex = rawData.Substring(26, 8);
                // Reverses the byte order of the four hex bytes while keeping each pair's digit
                // order, e.g. "78563412" is read as "78","56","34","12" from the end and becomes
                // "12345678".
                for (int i = chipAddressHex.Length - 1; i >= 0; i -= 2)
                {
                    chipAddress += chipAddressHex[i - 1].ToString();
                    chipAddress += chipAddressHex[i].ToString();
                }
                rtnValue = new DeviceData();
                rtnValue.PrimaryAddress = racX.APPAField;
                int result;

                // The reversed digits are parsed as a decimal number; any hex letter makes parsing
                // fail and the address becomes -1, while eight digits always fit in an int.
                if(int.TryParse(chipAddress, out result))
                {
                    rtnValue.SecondaryAddress = int.Parse(chipAddress);
                }
                else
                {
                    rtnValue.SecondaryAddress = -1;
                }
                rtnValue.ManufacturerCode = racX.APPManufacturerIDAsc;
                rtnValue.Version = rawData.Substring(38, 2);
                rtnValue.DataPointList = GetDataPointList(racX);
                // RawDataset keeps everything from character 12 onward.
                rtnValue.RawDataset = rawData.Substring(12);
            }
            return rtnValue;
        }

        /// <summary>
        /// Walks secondaryAddress in byte pairs from the end, writing the pairs last first and each
        /// byte as uppercase hex, e.g. {0x12,0x34,0x56,0x78} gives "56" + "78" then "12" + "34", so
        /// "56781234".
        /// </summary>
        private string GetMBusAddress(byte[] secondaryAddress)
        {
            string rtnValue = "";
            for (int i = secondaryAddress.Length - 1; i > 0; i -= 2)
            {
                rtnValue += secondaryAddress[i - 1].ToString("X") + secondaryAddress[i].ToString("X");
            }
            return rtnValue;
        }

        /// <summary>
        /// Polls every 10 ms while APPReceiveTest reads 0xFF, the value the loop treats as an
        /// answer still pending; it returns only once the component reports something else.
        /// </summary>
        private void WaitForAnswer(MBUSRACXCTRLLib.MBusRacX racX)
        {
            while (racX.APPReceiveTest == 0xFF)
                Thread.Sleep(10);
        }

        /// <summary>
        /// Turns the component's cooked decimal text into DataPoints, one regex match per record:
        /// 36 digits, a five-character type starting with a letter, a header of letters, spaces and
        /// '#', an optional bracketed unit, then the value between two '|' characters. Header
        /// becomes Name; the Type group is matched but not copied into the DataPoint.
        /// </summary>
        private List<DataPoint> GetDataPointList(MBUSRACXCTRLLib.MBusRacX racX)
        {
            // 30 is only the starting capacity; the list grows when there are more matches.
            List<DataPoint> rtnValue = new List<DataPoint>(30);
            
            Regex regex = new Regex(@"[0-9]{36}(?<Type>[A-Za-z]{1}[A-Za-z0-9 ]{4})(?<Header>[A-Za-z #]*?)(?<Unit>\x5B{1}.*?\x5D{1}.*?){0,1}\x7C{1}(?<Value>.*?)\x7C{1}", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            string cookedDataAsDec = racX.APPRetrieveCookedDataDec;
            
            if (regex != null)
                if(cookedDataAsDec != null)
                {
                    MatchCollection matches = regex.Matches(cookedDataAsDec);
                    if (matches != null)
                    {
                        DataPoint dp = null;
                        foreach (Match m in matches)
                        {
                            dp = new DataPoint();
                            dp.Name = m.Groups["Header"].Value;
                            dp.Value = m.Groups["Value"].Value;
                            dp.Unit = m.Groups["Unit"].Value;
                            rtnValue.Add(dp);
                        }
                    }
                }

            return rtnValue;
        }

        /// <summary>
        /// Requests data with REQ_UD2 from every primary address from lowerValue to upperValue
        /// inclusive, sleeping 1 s before and after each request, so scanning 1 to 250 takes at
        /// least 500 s. args.Result is true whenever the port opened, even if no device answered.
        /// </summary>
        public void PrimarySearch(BackgroundWorker worker, DoWorkEventArgs args, int port, int baudrate, int timeoutOffset, bool useFIFO, int lowerValue, int upperValue)
        {
            bool rtnValue = false;
            MBUSRACXCTRLLib.MBusRacX racX = InitialisePort(port, baudrate, timeoutOffset, useFIFO);
            if(racX!=null)
            {
                if(racX.APPIsComOpen==0)
                {
                    rtnValue = true;
                    int i = lowerValue;
                    Console.WriteLine(String.Format("M-Bus primary search [{0} .. {1}]", lowerValue, upperValue));
                    // Cancellation is checked before each address, so a cancel takes effect only
                    // after the current address has finished.
                    for (; i <= upperValue && !worker.CancellationPending; i++)
                    {
                        System.Threading.Thread.Sleep(1000);
                        racX.APPREQUD2(i);
                        System.Threading.Thread.Sleep(1000);
                        // Same pending-answer polling as WaitForAnswer.
                        while (racX.APPReceiveTest == 0xFF)
                            System.Threading.Thread.Sleep(10);
                        Console.Write(String.Format("Device on address {0}", i));
                        // 0x04 here counts as no answer; any other settled value is decoded as a
                        // device.
                        if (racX.APPReceiveTest != 0x04)                           //There is a device on this address?
                        {
                            DeviceData dData = GetDeviceInfo(racX, false);
                            if (dData != null)
                            {
                                Console.WriteLine(" :");
                                Console.WriteLine("  Name         = "+dData.DeviceName);
                                Console.WriteLine(String.Format("  Primary      = {0}", dData.PrimaryAddress));
                                Console.WriteLine(String.Format("  Secondary    = {0}", dData.SecondaryAddress));
                                Console.WriteLine("  Version      = "+dData.Version);
                                Console.WriteLine("  Manufacturer = "+dData.ManufacturerCode);
                                // The DeviceData travels as the ReportProgress user state to the
                                // ProgressChanged handler; the percentage is always 0.
                                worker.ReportProgress(0, dData);
                            }
                            else
                            {
                                Console.WriteLine(" : failed to retrieve details.");
                            }
                        }
                        else
                            Console.WriteLine(" is not responding.");
                    }
                    // Setting Cancel lets the RunWorkerCompleted handler see the run as cancelled.
                    if (worker.CancellationPending)
                        args.Cancel = true;
                    ClosePort(racX);
                }
                else
                    Console.WriteLine(String.Format("Failed to open RacX on COM{0}.", port));
            }
            else
                Console.WriteLine("Failed instantiate RacX.");
            args.Result = rtnValue;
        }

        /// <summary>
        /// Searches secondary addresses starting from the bytes in lowerValue: each pass selects
        /// the address with an SND_UD to 0xFD, reads the selected device with REQ_UD2 to 0xFD and
        /// then calls MBusSecondaryAddress.GetNextAddress with the same array, backward and
        /// upperValue. The next pass sends whatever lowerValue holds after that call, and the loop
        /// ends when the call returns false or cancellation is requested.
        /// </summary>
        public void SecondarySearch(BackgroundWorker worker, DoWorkEventArgs args, int port, int baudrate, int timeoutOffset, bool useFIFO, byte[] lowerValue, int upperValue, bool backward)
        {
            bool rtnValue = false;
            // Pause in milliseconds before each selection telegram.
            int sleepOffset = 100;

            MBUSRACXCTRLLib.MBusRacX racX = InitialisePort(port, baudrate, timeoutOffset, useFIFO);
            // InitialisePort returns null on failure, which is treated like a failed open.
            if (racX != null && racX.APPIsComOpen == 0)
            {
                rtnValue = true;
                bool nextAddress = true;

                while(nextAddress==true && !worker.CancellationPending)
                {
                    System.Threading.Thread.Sleep(sleepOffset);

                    Console.WriteLine(BitConverter.ToString(lowerValue) + " " + upperValue.ToString());
                    // The selection payload is "52", the address from GetMBusAddress and
                    // "FFFFFFFF".
                    racX.APPSNDUDHex(0xFD, "52" + GetMBusAddress(lowerValue) + "FFFFFFFF");
                    WaitForAnswer(racX);
                    // A clear bit 0 in APPReceiveError is taken as the selection having been
                    // answered; only then is the selected device read out.
                    if ((racX.APPReceiveError & 0x01) == 0)
                    {
                        racX.APPREQUD2(0xFD);
                        WaitForAnswer(racX);
                        // The third GetNextAddress argument is true only when the read-out
                        // answered 0x04 or carried error bits with bit 0 clear; a clean answer is
                        // decoded and reported before stepping on with false.
                        if ((racX.APPReceiveError & 0x01) == 0 || racX.APPReceiveTest == 0x04)
                        {
                            if (racX.APPReceiveError == 0 && racX.APPReceiveTest != 0x04)
                            {
                                DeviceData dData = GetDeviceInfo(racX, true);
                                if (dData != null)
                                    worker.ReportProgress(0, dData);
                                nextAddress = MBusSecondaryAddress.GetNextAddress(backward, lowerValue, false, upperValue);
                            }
                            else
                                nextAddress = MBusSecondaryAddress.GetNextAddress(backward, lowerValue, true, upperValue);
                        }
                        else
                            nextAddress = MBusSecondaryAddress.GetNextAddress(backward, lowerValue, false, upperValue);
                    }
                    else
                        nextAddress = MBusSecondaryAddress.GetNextAddress(backward, lowerValue, false, upperValue);
                    // Cancel is flagged inside the loop, and the while condition then ends it.
                    if (worker.CancellationPending)
                        args.Cancel = true;
                }
            }
            args.Result = rtnValue;

            // ClosePort runs even when opening failed because it ignores null.
            ClosePort(racX);
        }

        /// <summary>
        /// Sends one SND_UD to primaryAddress whose payload is "51", "04", "6D" and the string the
        /// component's indexer returns for the date text formatted as dd.MM.yy HH:mm. Returns true
        /// once the port opened; no reply is checked before the port is closed.
        /// </summary>
        public bool SetDate(int port, int baudrate, int timeoutOffset, bool useFIFO, int primaryAddress, DateTime date)
        {
            bool rtnValue = false;
            MBUSRACXCTRLLib.MBusRacX mbsusbRacX = InitialisePort(port, baudrate, timeoutOffset, useFIFO);
            if (mbsusbRacX != null && mbsusbRacX.APPIsComOpen == 0)
            {
                rtnValue = true;
                string setDateTimeMessage = "51" + "04" + "6D" + mbsusbRacX[date.ToString("dd.MM.yy HH:mm")];
                // The same two option values are set before sending in SetBillingDate and
                // SetBaudrate.
                mbsusbRacX.OPTFCBSNDUDOption = 0x04;
                mbsusbRacX.OPTFCBFCVoffat255 = 0;
                mbsusbRacX.APPSNDUDHex(primaryAddress, setDateTimeMessage);
            }
            ClosePort(mbsusbRacX);
            return rtnValue;
        }

        /// <summary>
        /// Sends "51", a prefix chosen by billingDateNumber and the indexer's string for the date
        /// formatted as dd.MM.yy, e.g. number 2 sends "51" + "8201EC7E" + the date string. Any
        /// number other than 1 or 2 adds no prefix, so only "51" and the date go out.
        /// </summary>
        public bool SetBillingDate(int port, int baudrate, int timeoutOffset, bool useFIFO, int primaryAddress, int billingDateNumber, DateTime date)
        {
            bool rtnValue = false;
            MBUSRACXCTRLLib.MBusRacX mbsusbRacX = InitialisePort(port, baudrate, timeoutOffset, useFIFO);

            if (mbsusbRacX != null && mbsusbRacX.APPIsComOpen == 0)
            {
                rtnValue = true;
                string setBillingDateMessage = "51";
                mbsusbRacX.OPTFCBSNDUDOption = 0x04;
                mbsusbRacX.OPTFCBFCVoffat255 = 0;
                switch (billingDateNumber)
                {
                    case 1:
                        setBillingDateMessage += "42EC7E";
                        break;
                    case 2:
                        setBillingDateMessage += "8201EC7E";
                        break;
                }
                setBillingDateMessage += mbsusbRacX[date.ToString("dd.MM.yy")];
                mbsusbRacX.APPSNDUDHex(primaryAddress, setBillingDateMessage);
            }
            ClosePort(mbsusbRacX);
            return rtnValue;
        }

        /// <summary>
        /// Opens the port at the current baudrate and sends primaryAddress a one-byte code for
        /// newBaudrate: 300, 2400 and 9600 map to "B8", "BB" and "BD". Any other value leaves the
        /// payload empty, and the method still returns true once the port opened.
        /// </summary>
        public bool SetBaudrate(int port, int baudrate, int timeoutOffset, bool useFIFO, int primaryAddress, int newBaudrate)
        {
            bool rtnValue = false;
            MBUSRACXCTRLLib.MBusRacX mbsusbRacX = InitialisePort(port, baudrate, timeoutOffset, useFIFO);
            if (mbsusbRacX != null && mbsusbRacX.APPIsComOpen == 0)
            {
                rtnValue = true;
                string setBaudrateMessage = "";
                mbsusbRacX.OPTFCBSNDUDOption = 0x04;
                mbsusbRacX.OPTFCBFCVoffat255 = 0;
                switch (newBaudrate)
                {
                    case 300:
                        setBaudrateMessage = "B8";
                        break;
                    case 2400:
                        setBaudrateMessage = "BB";
                        break;
                    case 9600:
                        setBaudrateMessage = "BD";
                        break;
                }
                mbsusbRacX.APPSNDUDHex(primaryAddress, setBaudrateMessage);
            }
            ClosePort(mbsusbRacX);
            return rtnValue;
        }

        /// <summary>
        /// Sends "50" to primaryAddress and returns true once the port opened.
        /// </summary>
        public bool ApplicationReset(int port, int baudrate, int timeoutOffset, bool useFIFO, int primaryAddress)
        {
            bool rtnValue = false;
            MBUSRACXCTRLLib.MBusRacX mbsusbRacX = InitialisePort(port, baudrate, timeoutOffset, useFIFO);
            // Unlike the other setters, only OPTFCBFCVoffat255 is changed, and it is set on any
            // non-null component before the open check.
            if (mbsusbRacX != null)
                mbsusbRacX.OPTFCBFCVoffat255 = 0;
            if (mbsusbRacX != null && mbsusbRacX.APPIsComOpen == 0)
            {
                mbsusbRacX.APPSNDUDHex(primaryAddress, "50");
                rtnValue = true;
            }
            ClosePort(mbsusbRacX);
            return rtnValue;
        }
    }
}
