using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using BaseLibrary;
using BusLibrary;
using Dradatia.MBusParser.Engine;
using Xunit;

namespace Tests
{
    [Collection("BusLibrary Communicator")]
    public class LibraryTests
    {
        private const int PORT = 41;
        private const byte PRIMARY = 3;

        /// <summary>
        /// The meter stand-in (stubs/meter/meter.py) with the meter of LibraryTests.meters.json, linked
        /// as COM41 in the working folder, where BusLibrary opens "COM" + number.
        /// </summary>
        private sealed class MeterStandIn : IDisposable
        {
            /// <summary>
            /// Two folders above the test assembly's folder; CodeBase is a URI, so LocalPath turns
            /// it into a file path first.
            /// </summary>
            private static readonly string Root = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(new Uri(typeof(MeterStandIn).Assembly.CodeBase).LocalPath), "..", ".."));
            private readonly Process _meter;

            public MeterStandIn()
            {
                var start = new ProcessStartInfo("python3", $"\"{Path.Combine(Root, "stubs", "meter", "meter.py")}\" --port COM{PORT} --dir \"{Environment.CurrentDirectory}\" --data \"{Path.Combine(Root, "tests", "LibraryTests.meters.json")}\"")
                {
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                    RedirectStandardError = true
                };
                _meter = Process.Start(start);
                _meter.ErrorDataReceived += (sender, e) => { };
                _meter.BeginErrorReadLine();
                Task<string> ready = _meter.StandardOutput.ReadLineAsync();
                Assert.True(ready.Wait(10000) && (ready.Result ?? "").StartsWith("ready"), "meter stand-in did not start");
            }

            public void Dispose()
            {
                // Kill throws if the process has already exited; that case is ignored so cleanup
                // goes on.
                try { _meter.Kill(); } catch (Exception) { }
                _meter.WaitForExit(2000);
                foreach (string file in new[] { $"COM{PORT}", $"COM{PORT}.state.json" })
                    try { File.Delete(file); } catch (Exception) { }
            }
        }

        /// <summary>Gives the test the executor thread of the communicator.</summary>
        private sealed class ProbeCommunicator : Communicator
        {
            /// <summary>
            /// Exposes the protected Executor thread, so the test can check that Shutdown ends it.
            /// </summary>
            public ProbeCommunicator(int portNr, int baud) : base(portNr, baud) { }
            public Thread ExecutorThread => Executor;
        }

        /// <summary>
        /// Builds an M-Bus short frame: start 0x10, C field, address, checksum (C + A, wrapping at
        /// 256), stop 0x16; for example ShortFrame(0x5B, 3) gives 10 5B 03 5E 16.
        /// </summary>
        private static byte[] ShortFrame(byte c, byte address)
        {
            return new byte[] { 0x10, c, address, (byte)(c + address), 0x16 };
        }

        private static void WithinSeconds(int seconds, Action action)
        {
            // Runs the action on a pool thread, so this thread can time it out.
            Task task = Task.Run(action);
            Assert.True(task.Wait(seconds * 1000), "hangs");
            task.GetAwaiter().GetResult();
        }

        // BusLibrary Communicator against the meter stand-in: SND_NKE -> E5, REQ_UD2 -> whole RSP_UD,
        // a silent meter gives a timeout, Shutdown ends the executor.
        [Fact]
        public void CommunicatorTalksToMeterStandIn()
        {
            using (new MeterStandIn())
            {
                WithinSeconds(60, () =>
                {
                    var communicator = new ProbeCommunicator(PORT, 2400);

                    // Request returns true with the whole reply once AnalyseTelegramFraction
                    // reports it complete; on failure, LastErrorMessage becomes the assertion
                    // text.
                    Assert.True(communicator.Request(ShortFrame(0x40, PRIMARY), TestLibrary.AnalyseTelegramFraction, out byte[] ack, "SND_NKE"), communicator.LastErrorMessage);
                    Assert.Equal(new byte[] { 0xE5 }, ack);

                    Assert.True(communicator.Request(ShortFrame(0x5B, PRIMARY), TestLibrary.AnalyseTelegramFraction, out byte[] answer, "REQ_UD2"), communicator.LastErrorMessage);
                    // A long frame is 68 L L 68, then L bytes, checksum and 16, so its length is 6
                    // + L, where L is answer[1].
                    Assert.Equal(6 + answer[1], answer.Length);
                    Assert.True(TestLibrary.IsValid(BaseLibrary.Byte.Array(answer)), TestLibrary.LastErrorMessageStatic);
                    // Bytes 4 to 10 follow the four-byte header: C field 0x08, the meter's
                    // address, CI 0x72, and the first four bytes after it, as the data file
                    // defines them.
                    Assert.Equal(new byte[] { 0x08, PRIMARY, 0x72, 0x14, 0x12, 0x26, 0x20 }, answer.Skip(4).Take(7).ToArray());

                    var watch = Stopwatch.StartNew();
                    // No meter answers at 77, so the call gives false and a null reply after the
                    // 1000 ms timeout; the 900 to 5000 ms range allows for timer slack.
                    Assert.False(communicator.Request(ShortFrame(0x5B, 77), TestLibrary.AnalyseTelegramFraction, out byte[] none, "REQ_UD2 to nobody", 1000));
                    Assert.Null(none);
                    Assert.InRange(watch.ElapsedMilliseconds, 900, 5000);

                    // Execute queues the command for the executor thread and returns at once.
                    Communicator.Command command = communicator.Execute(ShortFrame(0x40, PRIMARY), "SND_NKE queued", TestLibrary.AnalyseTelegramFraction, null);
                    Assert.NotNull(command);
                    // debug info of the done command leaves its signal for FetchResult
                    while (!command.GetDebugInfo().Contains("= signaled")) Thread.Sleep(10);
                    // FetchResult hands back the done command's result, whose Response holds the
                    // single E5 acknowledge.
                    Assert.Equal(new byte[] { 0xE5 }, communicator.FetchResult(command)?.Response);
                    Assert.True(communicator.ExecutorThread.IsAlive);

                    communicator.Shutdown();
                    // The thread is already dead right after Shutdown returns, so Shutdown waits
                    // for the executor to end.
                    Assert.False(communicator.ExecutorThread.IsAlive);

                    // initialized again, it queues commands; disposed, it closes its kept-alive port
                    Assert.True(communicator.Initialize((byte)PORT, 2400, true));
                    // After Initialize the queued path works again: Execute queues the command and
                    // FetchResult returns its reply.
                    Assert.Equal(new byte[] { 0xE5 }, communicator.FetchResult(communicator.Execute(ShortFrame(0x40, PRIMARY), "SND_NKE again", TestLibrary.AnalyseTelegramFraction, null))?.Response);
                    Assert.True(communicator.IsOnline);
                    // Dispose closes the port that Initialize kept open, which turns IsOnline
                    // false.
                    communicator.Dispose();
                    Assert.False(communicator.IsOnline);
                });
            }
        }

        // The RSP_UD of the stand-in, through TestLibrary.GetPayload, decodes to the records,
        // values and units the stand-in's data file holds.
        [Fact]
        public void ParserDecodesRecordsOfMeterStandIn()
        {
            using (new MeterStandIn())
            {
                WithinSeconds(60, () =>
                {
                    var communicator = new Communicator(PORT, 2400);
                    Assert.True(communicator.Request(ShortFrame(0x5B, PRIMARY), TestLibrary.AnalyseTelegramFraction, out byte[] answer, "REQ_UD2"), communicator.LastErrorMessage);
                    // The serial side is done once the reply is read; decoding below runs without
                    // the port.
                    communicator.Shutdown();

                    // GetPayload cuts the frame down to the application data that the dissector
                    // expects.
                    byte[] payload = BaseLibrary.Byte.Array(TestLibrary.GetPayload(BaseLibrary.Byte.Array(answer)), 0, -1, false);
                    var telegram = new NodeTelegram(payload) { StartPos = 0, Length = payload.Length };
                    // With leading zeros kept, the first BCD value reads "00123456" rather than
                    // "123456".
                    new MbusApplicationLayerDissector(new ParserParameters { PreserveLeadingZeroesForBcdCodedValues = true }).FullFrameDissect(telegram);

                    Assert.Null(telegram.Remark);
                    var records = telegram.MbusData.DataRecords;
                    Assert.Equal(8, records.Count);
                    Assert.Equal(new[] { "Volume", "Energy", "Flow temperature", "Volume", "Date", "Date", "Power", "Model / version" }, records.Select(r => r.Data.VifCode.Description));
                    Assert.Equal(new[] { "00123456", "4711", "702", "5000", "2026-12-31", "2026-06-30", "1.5", "ST-3" }, records.Select(r => r.Data.Value));
                    // BaseValue applies the VIF scale to Value: 00123456 becomes 123.456 m³, 4711
                    // becomes 4711000 Wh, and 702 becomes 70.2 °C.
                    Assert.Equal(new[] { "123.456", "4711000", "70.2", "5.000", "2026-12-31", "2026-06-30", "1.5", "ST-3" }, records.Select(r => r.Data.BaseValue));
                    Assert.Equal(new[] { "m³", "Wh", "°C", "m³", "", "", "W", "" }, records.Select(r => r.Data.BaseUnit));
                    // The two date records differ only by storage number, 1 and 2.
                    Assert.Equal(new long[] { 0, 0, 0, 0, 1, 2, 0, 0 }, records.Select(r => r.StorageNr));
                    Assert.Equal(new[] { 0, 0, 0, 1, 0, 0, 0, 0 }, records.Select(r => r.Tariff));
                    Assert.Equal(DifDataField.Bcd8Digit, records[0].DataField);
                    // Record 3's DIF 0x84 has its extension bit set; its DIFE 0x10 carries the
                    // tariff 1 asserted above.
                    Assert.Equal("84 10", records[3].DIF);

                    // The text table of BusLibrary shows one line per record behind its two header lines.
                    Assert.Equal(2 + 8, TestLibrary.DecodeMBusTelegram(payload).Length);
                });
            }
        }

        // The reader stops at the length AnalyseTelegramFraction gives; until the long frame header
        // is complete (or when it is damaged) the length stays unknown.
        [Fact]
        public void TelegramLengthIsKnownOnlyFromCompleteHeader()
        {
            // A single E5 byte is a complete telegram of length 1.
            Assert.Equal(1, TestLibrary.AnalyseTelegramFraction(new byte[] { 0xE5 }));
            Assert.Equal(-1, TestLibrary.AnalyseTelegramFraction(new byte[] { 0x68, 0x1F, 0x1F, 0x68 }));
            // With L = 0x1F the length is 6 + 31 = 37, known only once a byte follows the header.
            Assert.Equal(6 + 0x1F, TestLibrary.AnalyseTelegramFraction(new byte[] { 0x68, 0x1F, 0x1F, 0x68, 0x08 }));
            // The two L fields differ (1F, 1E), so the header counts as damaged and the length
            // stays -1.
            Assert.Equal(-1, TestLibrary.AnalyseTelegramFraction(new byte[] { 0x68, 0x1F, 0x1E, 0x68, 0x08 }));
            // The second argument is the start index: the byte before it is skipped and the E5 at
            // index 1 is read.
            Assert.Equal(1, TestLibrary.AnalyseTelegramFraction(new byte[] { 0x00, 0xE5 }, 1));
        }

        // Filler bytes are skipped, manufacturer data after 0F is no record, a negative BCD value
        // keeps its sign, a record cut short ends the dissection with a warning, and a real holding
        // NaN keeps its record.
        [Fact]
        public void ParserHandlesFillerManufacturerDataSignAndTruncation()
        {
            // 0x2F at position 0 is the filler, 0x0F starts manufacturer data, and F1 is the top
            // BCD byte whose F nibble marks the value negative.
            byte[] payload = { 0x2F, 0x0A, 0x5A, 0x23, 0xF1, 0x0F, 0x01, 0x02 };
            var telegram = new NodeTelegram(payload) { StartPos = 0, Length = payload.Length };
            var dissector = new MbusApplicationLayerDissector(new ParserParameters());
            dissector.FullFrameDissect(telegram);
            Assert.Null(telegram.Remark);
            // Two children: the one record and the manufacturer block, which stays out of
            // DataRecords.
            Assert.Equal(2, telegram.Children.Count);
            Assert.Equal("-123", telegram.MbusData.DataRecords.Single().Data.Value);
            Assert.Equal("-12.3", telegram.MbusData.DataRecords.Single().Data.BaseValue);
            // The record starts at 1, because the filler at 0 is skipped.
            Assert.Equal(1, telegram.Children[0].AbsStartPos);

            // DIF 0x04 announces four data bytes, but only two follow.
            payload = new byte[] { 0x04, 0x13, 0x01, 0x02 };
            telegram = new NodeTelegram(payload) { StartPos = 0, Length = payload.Length };
            dissector.FullFrameDissect(telegram);
            Assert.Equal(NodeRemark.NodeRemarkLevel.Warning, telegram.Remark?.Level);
            Assert.Empty(telegram.MbusData.DataRecords);

            // The four bytes 00 00 C0 7F, read little-endian, are 0x7FC00000, an IEEE 754 NaN; the
            // record 01 13 05 after it still decodes to 5.
            payload = new byte[] { 0x05, 0x2B, 0x00, 0x00, 0xC0, 0x7F, 0x01, 0x13, 0x05 };
            telegram = new NodeTelegram(payload) { StartPos = 0, Length = payload.Length };
            dissector.FullFrameDissect(telegram);
            Assert.Null(telegram.Remark);
            Assert.Equal(new[] { "NaN", "5" }, telegram.MbusData.DataRecords.Select(r => r.Data.Value));
        }

        // Hex, BCD and byte-array conversions of BaseLibrary on valid and invalid input.
        [Fact]
        public void BaseLibraryConvertsHexBcdAndByteArrays()
        {
            byte[] data = { 0x78, 0x56, 0x34, 0x12 };

            Assert.Equal("78 56 34 12", data.ToHex());
            Assert.Equal("56 34", data.ToHex(1, 2));
            // A length of -1 reads to the end of the array.
            Assert.Equal("34 12", data.ToHex(2, -1));
            Assert.Equal("34 12", Binary.ToHex(data, 2));
            Assert.Equal("78-56-34-12", data.ToHex("-"));
            Assert.Equal(data, Binary.FromHex("78 56 34 12"));
            Assert.Equal(System.Text.Encoding.Default.GetBytes("Zähler"), BaseLibrary.Byte.Array(BaseLibrary.Byte.Array("Zähler"), 0, -1, false));
            Assert.Null(Binary.FromHex(""));
            // The BCD bytes of 12345678, read over the whole range, come least significant pair
            // first.
            Assert.Equal(data, BaseLibrary.Byte.Array(BaseLibrary.Byte.ToBCD(12345678), 0, -1));
            Assert.Equal("12345678", new byte[] { 0x12, 0x34, 0x56, 0x78 }.FromBCDtoString());
            Assert.Equal(1234u, new byte[] { 0x12, 0x34 }.FromBCDtoUInt(0, 2));
            // A nibble above 9 is no BCD: the number is 0, the byte form keeps 0 for that byte.
            Assert.Equal(0, new byte[] { 0x1A }.FromBCDtoInteger(0, 1));
            Assert.Equal(new byte[] { 45, 0 }, new byte[] { 0x45, 0x4A }.FromBCDtoByte(0, 2));
            Assert.Equal(new byte[] { 0x12, 0x34, 0x56, 0x78 }, ((byte[])data.Clone()).Reverse());
            // Three parts, so the run of two zeros gives no empty part between 2 and 3.
            Assert.Equal(3, new byte[] { 1, 0, 2, 0, 0, 3 }.Split(0).Count);
        }

        /// <summary>
        /// Parse.TryParse gives the parsed value with true, the third argument for "OVERFLOW", and
        /// the second argument with false for unreadable or null text.
        /// </summary>
        [Fact]
        public void ParseTryParseTakesValidAndRejectsInvalidText()
        {
            Assert.True(Parse.TryParse("1.5", -1f, 99f, out float real));
            Assert.Equal(1.5f, real);
            Assert.True(Parse.TryParse("OVERFLOW", -1f, 99f, out real));
            Assert.Equal(99f, real);
            Assert.False(Parse.TryParse("abc", -1f, 99f, out real));
            Assert.Equal(-1f, real);
            Assert.False(Parse.TryParse((string)null, -1f, 99f, out real));

            // Surrounding spaces are accepted.
            Assert.True(Parse.TryParse(" 42 ", -1, 99, out int number));
            Assert.Equal(42, number);
            Assert.False(Parse.TryParse("4x2", -1, 99, out number));
            Assert.Equal(-1, number);

            // The dash inside "123-456" is dropped, giving 123456.
            Assert.True(Parse.TryParse("123-456", 7u, 99u, out uint id));
            Assert.Equal(123456u, id);
            Assert.False(Parse.TryParse("none", 7u, 99u, out id));
            Assert.Equal(7u, id);
        }
    }
}
