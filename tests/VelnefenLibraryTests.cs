/*
 * Unit tests for the Velnefen library that need no device. Page text is parsed into typed pages
 * and written back as M-Bus data strings. A VelnefenST2 device object is driven over FakeBus, and
 * its telegrams are compared byte for byte. Each test queues the answers in the same order as the
 * requests that will read them, and FakeBus.Sent keeps every telegram so the last one can be
 * checked. The library reports errors through the static MBus.LastErrorStatic, and recorded
 * production commands land in the static VelnefenST3Production.commands list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using BusLibrary;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PageTypeDefinition;
using VelnefenLibrary;
using Xunit;
using GlycolPage = VelnefenLibrary.DataTypes.VelnefenLibrary.GlycolPage;

namespace Tests
{
    public class VelnefenLibraryTests
    {
        /// <summary>Bus that records what is sent and answers from a queue.</summary>
        class FakeBus : IBinaryConnection
        {
            /// <summary>
            /// Every telegram handed to any Request overload, oldest first, so Sent.Last() is the
            /// most recent request and Sent[Count - 2] the one before it.
            /// </summary>
            public List<byte[]> Sent = new List<byte[]>();
            /// <summary>
            /// Answers handed out by the handler overload in queue order. Once the queue is empty,
            /// that overload yields a null response and reports failure.
            /// </summary>
            public Queue<byte[]> Answers = new Queue<byte[]>();
            public bool IsOnline => true;
            public bool KeepAlive => true;
            public string LastErrorMessage => "";
            public Exception LastException => null;
            public bool Open() => true;
            public bool Close() => true;
            /// <summary>
            /// Records the telegram and reports success without taking anything from Answers, so no
            /// queued answer is used up by this overload.
            /// </summary>
            public bool Request(byte[] telegram, byte[] expectedAnswer, string comment = "", int maxWaitForAnswer = -1, int waitAfterExecution = 0) { Sent.Add(telegram); return true; }
            /// <summary>
            /// Ignores the expected length, comment and waits, and takes its answer from the same
            /// queue as the handler overload.
            /// </summary>
            public bool Request(byte[] telegram, int expectedAnswerLength, out byte[] response, string comment = "", int maxWaitForAnswer = -1, int waitAfterExecution = 0) { return Request(telegram, (BaseLibrary.Data.TelegramHandler)null, out response); }
            public bool Request(byte[] telegram, BaseLibrary.Data.TelegramHandler getTelegramLength, out byte[] response, string comment = "", int maxWaitForAnswer = -1, int waitAfterExecution = 0)
            {
                Sent.Add(telegram);
                response = Answers.Count > 0 ? Answers.Dequeue() : null;
                return null != response;
            }
        }

        /// <summary>
        /// Code page 28591 maps each character up to U+00FF to one byte of the same value, so
        /// "\xA2" in a page string reaches the parser as byte 0xA2.
        /// </summary>
        static byte[] Ascii(string text) => Encoding.GetEncoding(28591).GetBytes(text);

        /// <summary>RSP_UD long frame from primary address 5 with the page text as its data.</summary>
        static byte[] Answer(string page)
        {
            // Holds the control field, address 05 and CI field 72, then the 12-byte fixed header
            // of a variable-data answer. The page text that follows is the only data the reader is
            // meant to parse.
            var body = new List<byte> { 0x08, 0x05, 0x72, 0x78, 0x56, 0x34, 0x12, 0x93, 0x15, 0x01, 0x04, 0x01, 0x00, 0x00, 0x00 };
            body.AddRange(Ascii(page));
            // An M-Bus long frame repeats the length byte between two 0x68 start bytes. The body
            // must stay at or under 255 bytes, so the page text may be at most 240 characters
            // before the byte cast wraps.
            var frame = new List<byte> { 0x68, (byte)body.Count, (byte)body.Count, 0x68 };
            frame.AddRange(body);
            // The checksum is the arithmetic sum of the body bytes; the byte cast keeps the sum
            // modulo 256.
            frame.Add((byte)body.Sum(b => b));
            frame.Add(0x16);
            return frame.ToArray();
        }

        /// <summary>
        /// BitConverter writes "68-07-07"; swapping the dashes for spaces gives "68 07 07", the
        /// form used in the expected strings.
        /// </summary>
        static string Hex(byte[] data) => BitConverter.ToString(data).Replace("-", " ");

        [Fact]
        public void PageFactory_MakesEachPageTypeWithItsValues_AndWritesThemBack()
        {
            // The first field picks the page type ("3" here gives IndexPage). Then come column and
            // row, the identifier, the lower and upper limits and the value.
            var index = Assert.IsType<IndexPage>(Page.Factory(Ascii("3;01;01;02;03;Index;0;10;4;")));
            Assert.Equal((3, 2, "Index", 0, 10, 4), (index.Row, index.Column, index.Identifier, index.LowerLimit, index.UpperLimit, index.Value));
            Assert.Equal(10, VelnefenST.GetRange(index).Maximum);
            Assert.True(index.SetValue(7));
            Assert.Equal("7;", index.MBusDataString);
            // The array carries value, lower limit and upper limit in that order. Value 15 is
            // accepted even though the old upper limit was 10, because the new limits arrive with
            // it.
            Assert.True(index.SetValue(new object[] { 15, 0, 20 }));
            Assert.Equal((15, 0, 20), (index.Value, index.LowerLimit, index.UpperLimit));

            // Byte 0xA2 separates the list entries, and the field after the list is the selected
            // index.
            var list = Assert.IsType<ListPage>(Page.Factory(Ascii("B;01;01;02;04;Medium;0;Water\xA2Glycol\xA2Oil;1;")));
            Assert.Equal(new[] { "Water", "Glycol", "Oil" }, list.IdentifierList);
            Assert.Equal(1, list.Index);
            Assert.Equal("Glycol", VelnefenST.GetSelection(list).Text);
            Assert.True(list.SetValue(2));
            Assert.Equal("2;", list.MBusDataString);

            var text = Assert.IsType<TextPage>(Page.Factory(Ascii("A;01;01;02;05;Name;Heizung;")));
            Assert.Equal("Heizung", VelnefenST.GetText(text));
            Assert.True(text.SetValue("Cooling"));
            Assert.Equal("Cooling;", text.MBusDataString);

            // Row and column are read as hex: "11" becomes row 17 and "04" column 4.
            var glycol = Assert.IsType<GlycolPage>(Page.Factory(Ascii("\x01;00;01;04;11;GLY;Propylene 30%;")));
            Assert.Equal((17, 4, "Propylene 30%"), (glycol.Row, glycol.Column, glycol.Name));
            Assert.True(glycol.SetValue(5));
            Assert.Equal(5u, glycol.ObjectValue);

            var counter = Assert.IsType<CounterPage>(Page.Factory(Ascii("4;01;01;02;06;Energy;123.45;6789;kWh;")));
            // Two digits after the point in "123.45" give AfterPointDigits 2. The write-back
            // string carries only the reading, not the rest or the unit.
            Assert.Equal((123.45f, 6789u, "kWh", (byte)2), (counter.MeterReading, counter.HighResolutionRest, counter.Unit, counter.AfterPointDigits));
            Assert.Equal("123.45;", counter.MBusDataString);

            // Dates travel as dd.MM.yy, so "24.12.25" reads as 24 December 2025 and 31 January
            // 2026 writes back as "31.01.26;".
            var date = Assert.IsType<DatePage>(Page.Factory(Ascii("5;01;01;02;07;Date;24.12.25;")));
            Assert.Equal(new DateTime(2025, 12, 24), date.ObjectValue);
            Assert.True(date.SetValue(new DateTime(2026, 1, 31)));
            Assert.Equal("31.01.26;", date.MBusDataString);

            var number = Assert.IsType<FloatPage>(Page.Factory(Ascii("6;01;01;02;08;Temp;-20;120;21.5;C;")));
            Assert.Equal(21.5f, number.ObjectValue);

            Assert.IsType<NoPage>(Page.Factory(Ascii("0;01;01;02;09;;")));
            Assert.IsType<InfoPage>(Page.Factory(Ascii("1;01;01;00;03;Display;")));
        }
        [Fact]
        public void VelnefenST_BuildsTelegrams_AndChecksAnswers()
        {
            var bus = new FakeBus();
            var st = new VelnefenST2(bus, MBus.EnumConnectionType.Primary, 5);

            // read page [3|2]: low level command 0F 02, column before row
            bus.Answers.Enqueue(Answer("3;01;01;02;03;Index;0;10;4;"));
            Assert.True(st.ReadPage(3, 2, out Page page));
            // The frame body is 53 05 51 0F 02 02 03, seven bytes, with column 02 before row 03.
            // Its checksum is 0x53+0x05+0x51+0x0F+0x02+0x02+0x03 = 191 = 0xBF.
            Assert.Equal("68 07 07 68 53 05 51 0F 02 02 03 BF 16", Hex(bus.Sent.Last()));
            Assert.Equal(4, Assert.IsType<IndexPage>(page).Value);

            // answers with a bad checksum or a length field that does not fit give no page
            byte[] bad = Answer("3;01;01;02;03;Index;0;10;4;");
            // Raises the checksum byte, which sits just before the 0x16 stop byte.
            bad[bad.Length - 2]++;
            bus.Answers.Enqueue(bad);
            st.ReadPage(3, 2, out page);
            Assert.Null(page);
            Assert.Contains("Checksum mismatch", MBus.LastErrorStatic);
            byte[] shortFrame = Answer("3;01;01;02;03;Index;0;10;4;");
            // Both length bytes now claim one byte more than the frame holds.
            shortFrame[1]++; shortFrame[2]++;
            bus.Answers.Enqueue(shortFrame);
            st.ReadPage(3, 2, out page);
            Assert.Null(page);
            Assert.Contains("incomplete", MBus.LastErrorStatic);

            // write page: 0F 03, column, row, length, data; the device acknowledges with E5
            bus.Answers.Enqueue(new byte[] { 0xE5 });
            Assert.True(st.WriteCell(new IndexPage(3, 2, 7, "Index")));
            // "7;" is sent as its length 02 followed by 37 3B. The checksum is
            // 83+5+81+15+3+2+3+2+55+59 = 308, and 308 mod 256 = 52 = 0x34.
            Assert.Equal("68 0A 0A 68 53 05 51 0F 03 02 03 02 37 3B 34 16", Hex(bus.Sent.Last()));
            // The same array already failed its checksum once; as a write answer it is not E5, so
            // the write reports failure.
            bus.Answers.Enqueue(bad);
            Assert.False(st.WriteCell(new IndexPage(3, 2, 7, "Index")));

            // lock level: 0F 0B level, then page [0|0] is read back to see the level reached
            bus.Answers.Enqueue(new byte[] { 0xE5 });
            // Its third field, 02, matches the level code sent in 0F 0B 02, so the read-back
            // confirms Program.
            bus.Answers.Enqueue(Answer("0;00;02;00;00;;"));
            Assert.True(st.SetAccessLockLevel(EnumLockLevel.Program));
            // Program is sent as 02; the checksum is 83+5+81+15+11+2 = 197 = 0xC5.
            Assert.Equal("68 06 06 68 53 05 51 0F 0B 02 C5 16", Hex(bus.Sent[bus.Sent.Count - 2]));
            Assert.Equal("68 07 07 68 53 05 51 0F 02 00 00 BA 16", Hex(bus.Sent.Last()));

            // addresses: primary (DIF 01, VIF 7A), then secondary (DIF 0C, VIF 79, BCD) at the new primary address
            bus.Answers.Enqueue(new byte[] { 0xE5 });
            Assert.True(st.SetPrimaryAddress(5, 9));
            // Sent to the old address 05, with DIF 01 (one-byte integer), VIF 7A and the new
            // address 09.
            Assert.Equal("68 06 06 68 53 05 51 01 7A 09 2D 16", Hex(bus.Sent.Last()));
            bus.Answers.Enqueue(new byte[] { 0xE5 });
            Assert.True(st.SetSecondaryAddress(12345678));
            // The address byte is now 09, set by the call above. 12345678 goes out as BCD with the
            // lowest byte first: 78 56 34 12.
            Assert.Equal("68 09 09 68 53 09 51 0C 79 78 56 34 12 46 16", Hex(bus.Sent.Last()));

            // an empty seal-year cell matches no calibration
            bus.Answers.Enqueue(Answer("0;01;01;09;04;;"));
            // The answer is a type 0 page for row 4, column 9, with no text to compare with the
            // year.
            Assert.False(st.CheckCalibration(2026, "01"));

            // a value keeps its fraction digits in M-Bus text
            Assert.Equal("2.5000;", VelnefenST.ToMBusString("2.5", 4));

            // commands recorded offline are sent later, each answer stored on its own command
            var offline = new VelnefenST2(bus, MBus.EnumConnectionType.Primary, 5) { Offline = true };
            // While Offline, the command is stored rather than sent, so no answer is queued for
            // it.
            Assert.True(offline.SetPrimaryAddress(5, 9));
            offline.Offline = false;
            bus.Answers.Enqueue(new byte[] { 0xE5 });
            // The queued E5 answers the stored command now that Offline is off.
            Assert.True(offline.ExecuteCommands());
            Assert.Contains("Response [E5]", offline.DumpCommands());
        }

        [Fact]
        public void VelnefenST_LockLevelFails_WhenDeviceStaysAtAnotherLevel()
        {
            var bus = new FakeBus();
            var st = new VelnefenST2(bus, MBus.EnumConnectionType.Primary, 5);
            bus.Answers.Enqueue(new byte[] { 0xE5 });
            // Every read-back of page [0|0] reports level 00, which the message below names
            // ReadOnly.
            for (int i = 0; i < 3; i++) bus.Answers.Enqueue(Answer("0;00;00;00;00;;"));
            Assert.False(st.SetAccessLockLevel(EnumLockLevel.Service));
            Assert.Equal("Failed to set level 'Service'. Current level is 'ReadOnly'.", st.LastErrorMessage);
        }

        [Fact]
        public void GlycolPolynomial_FitGivesCoefficientsOfKnownPoints()
        {
            // Degree 1 in concentration and temperature gives the terms 1, c, t and c·t, in that
            // coefficient order.
            var degree = new GlycolPolynomial.PolynomialDegree(1, 1);
            var fit = new GlycolPolynomial(degree, degree, 1, GlycolPolynomial.EnumUnitDensity.kg_pro_m3, GlycolPolynomial.EnumUnitHeatCapacity.kJ_pro_kg_K);
            var points = new List<GlycolPolynomial.InputValueType>();
            // Nine points on a 3 by 3 grid lie exactly on the given surfaces, so the fit must
            // return the generating coefficients up to rounding.
            foreach (double c in new[] { 0.2, 0.4, 0.6 })
                foreach (double t in new[] { 0.0, 20.0, 40.0 })
                {
                    // density = 1000 + 50 c - 0.5 t + 0.1 c t, heat capacity = 4.2 - c + 0.002 t + 0.001 c t
                    double d = 1000 + 50 * c - 0.5 * t + 0.1 * c * t;
                    double h = 4.2 - c + 0.002 * t + 0.001 * c * t;
                    points.Add(new GlycolPolynomial.InputValueType(c, t, d, d, h, h));
                }
            fit.SetMeasuredValues(points,
                GlycolPolynomial.EnumUnitDensity.kg_pro_m3, GlycolPolynomial.EnumUnitHeatCapacity.kJ_pro_kg_K,
                GlycolPolynomial.EnumUnitDensity.kg_pro_m3, GlycolPolynomial.EnumUnitHeatCapacity.kJ_pro_kg_K,
                GlycolPolynomial.EnumUnitDensity.kg_pro_m3, GlycolPolynomial.EnumUnitHeatCapacity.kJ_pro_kg_K);

            Assert.True(fit.CalculateCoefficients(GlycolPolynomial.EnumMatrixDecompositions.LU), fit.LastErrorMessage);
            // Rounding to six decimals absorbs the floating-point error of the LU solve.
            Assert.Equal(new[] { 1000, 50, -0.5, 0.1 }, fit.Coefficients.Density.Select(v => Math.Round(v, 6)));
            Assert.Equal(new[] { 4.2, -1, 0.002, 0.001 }, fit.Coefficients.HeatCapacity.Select(v => Math.Round(v, 6)));
            // enthalpy is the heat capacity integrated over the temperature
            Assert.Equal(new[] { 0, 0, 4.2, -1, 0.001, 0.0005 }, fit.Coefficients.Enthalpy.Select(v => Math.Round(v, 6)));
        }

        [Fact]
        public void Executor_RecordsCommandList_SavedAsJsonAndLoadedBack()
        {
            // The argument sets the number of socket entries, which is checked again after
            // loading.
            var recording = new VelnefenST3Config(2);
            Assert.NotNull(Executor.Write(ref recording, new IndexPage(3, 2, 7, "Index")));
            Assert.NotNull(Executor.Write(ref recording, new TextPage(4, 1, "Heizung", "Name")));
            Assert.NotNull(Executor.Write(ref recording, new DatePage(5, 1, new DateTime(2025, 12, 24), "Date")));
            // A raw high-level telegram is recorded with an empty row and column and shown as hex
            // bytes.
            Assert.True(Executor.HLFunction(ref recording, new byte[] { 0x01, 0x7A, 0x09 }, "Primary address"));

            string file = System.IO.Path.GetTempFileName();
            System.IO.File.WriteAllText(file, JsonConvert.SerializeObject(recording, Formatting.Indented));
            string json = System.IO.File.ReadAllText(file);
            System.IO.File.Delete(file);

            // dates stay text, as written
            var settings = new JsonSerializerSettings { DateParseHandling = DateParseHandling.None };
            // Reads the saved JSON without the typed model, so the field names and the stored type
            // names are checked as written.
            var cells = JsonConvert.DeserializeObject<JObject>(json, settings)["commands"].Select(c => $"{c["row"]}|{c["col"]} {c["key"]}={c["value"]} ({c["type"]})");
            // With DateParseHandling.None the date value stays the ISO text written by the
            // serializer.
            Assert.Equal(new[] { "3|2 Index=7 (System.Int32)", "4|1 Name=Heizung (System.String)", "5|1 Date=2025-12-24T00:00:00 (System.DateTime)", "| Primary address=[01, 7A, 09] (hex)" }, cells);
            var loaded = JsonConvert.DeserializeObject<VelnefenST3Config>(json, settings);
            // Only key and value are compared after the round trip through the typed config.
            Assert.Equal(recording.commands.Select(c => c.key + "=" + c.value), loaded.commands.Select(c => c.key + "=" + c.value));
            Assert.Equal(2, loaded.socket.Length);

            // Execute appends to the static production command list, and the stored value starts
            // with the command byte 43 ahead of the data bytes.
            var step = new VelnefenLibrary.Recording.ActionMBusCommand(0x43, new byte[] { 0x01, 0x02 }, "Glycol");
            Assert.True(step.Execute("Custom glycol"), step.LastErrorMessage);
            Assert.Equal("[43, 01, 02]", VelnefenSTLibrary.VelnefenST3Production.commands.Last().value);
        }
    }
}
