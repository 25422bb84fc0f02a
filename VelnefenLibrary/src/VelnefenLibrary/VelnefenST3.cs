/*
 * Describes the third-generation device on top of the inherited VelnefenST2 behaviour. It supplies
 * the identity strings, version codes, matrix dimensions and fixed cell positions that shared code
 * queries through the overridden members, and adds static helpers for the custom glycol telegrams.
 * A write request is built in two stages: a GetTelegramData_WriteGlycol overload lays out payload
 * bytes headed by an EnumCustomGlycolInfo code, and a wrapping overload hands that payload to
 * VelnefenST.GetLowLevelTelegram with the custom glycol command byte. A read request sends only
 * the code byte, and GetFluidFromTelegram decodes the reply for the same code into an
 * ArticleFluid. The static page readers return sentinel values rather than throwing when a
 * response does not match the expected cell.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using BaseLibrary;
using BusLibrary;
using Byte = BaseLibrary.Byte;

namespace VelnefenLibrary
{
    /// <summary>
    /// Device class for the third generation, reusing the VelnefenST2 protocol and overriding only the
    /// matrix layout, version table and custom glycol telegrams.
    /// </summary>
    public class VelnefenST3 : VelnefenST2
    {
        #region Construction
        /// <summary>
        /// The parameterless constructor leaves all setup to the base class, and the other
        /// constructors only forward the connection and addressing to VelnefenST2.
        /// </summary>
        public VelnefenST3()
        {}

        public VelnefenST3(IBinaryConnection communication) : base(communication)
        {}

        public VelnefenST3(IBinaryConnection communication, MBus.EnumConnectionType addressing, byte primaryAddress) : base(communication, addressing, primaryAddress)
        {}

        public VelnefenST3(IBinaryConnection communication, UInt32 secondaryAddress) : base(communication, secondaryAddress)
        {}
        #endregion Construction

        #region Static Properties

        public static readonly string DEVICE_MODEL = "VelnefenST III";
        public static readonly string MANUFACTURER = "AMT";
        /// <summary>
        /// Maximum number of name characters sent in a write-name telegram; longer names are cut to
        /// this length and shorter ones are padded with zero bytes.
        /// </summary>
        public static readonly byte DISPLAY_LENGTH = 8;
        /// <summary>
        /// Code placed as the first payload byte of each custom glycol telegram. Values 0 to 3
        /// select a write and 5 to 8 the matching read of the same data; for 4 the read helper
        /// builds no telegram. GetFluidFromTelegram decodes only the four read codes and throws for
        /// the rest.
        /// </summary>
        public enum EnumCustomGlycolInfo: int
        {
            WriteDensity   = 0x00,
            WriteEnthalpy  = 0x01,
            WriteAttributes= 0x02,
            WriteName      = 0x03,

            Test = 0x04,

            ReadDensity    = 0x05,
            ReadEnthalpy   = 0x06,
            ReadAttributes = 0x07,
            ReadName = 0x08,
        }

        #region Version

        /// <summary>
        /// Version codes accepted for this generation, in hex text form. There are twelve codes; C3
        /// is named in DEVICE_TYPES but is not in this list.
        /// </summary>
        public static readonly string[] VERSION_BYTES = new string[]
        {"C0", "C1", "C2", "C4", "C5", "C6", "C7", "C8", "C9", "CA", "CB", "CC"};

        /// <summary>
        /// Maps the version code byte to a readable device type. The two deprecated codes are still
        /// listed, so a lookup of them still yields a name.
        /// </summary>
        public static readonly Dictionary<byte, string> DEVICE_TYPES = new Dictionary<byte, string>
        {
            {0xC0, "Energy Calculator"},
            {0xC1, "Mass Calculator"},
            {0xC2, "Flow Calculator"},
            {0xC3, "Flow Adder"},
            {0xC4, "Energy Calculator (BDE)"},
            {0xC5, "deprecated"},
            {0xC6, "deprecated"},
            {0xC7, "Pay Scale (TGR)"},
            {0xC8, "Volume Calculator (BDV)"},
            {0xC9, "Double Pay Scale (DTF)"},
            {0xCA, "Twin-V"},
            {0xCB, "Twin-E"},
            {0xCC, "8 Tariffs"},
        };
        #endregion Version

        /// <summary>
        /// Command byte for write telegrams. It has the same value as
        /// VelnefenST.LowLevel_CustomGlycol, which the read helper uses directly, so reads and
        /// writes go out under one command.
        /// </summary>
        public static readonly Byte GLYCOL_POLYNOMIAL = VelnefenST.LowLevel_CustomGlycol;
        #endregion Static Properties

        #region IVelnefen Properties
        public override string DeviceName => DEVICE_MODEL;
        public override string Manufacturer => MANUFACTURER;
        public override string[] versionBytes => VERSION_BYTES;
        public override Dictionary<byte, string> DeviceTypes => DEVICE_TYPES;
        /// <summary>
        /// Row 17, column 4 of the matrix; GetCellInfo gives the HeatCarrier cell the same
        /// position.
        /// </summary>
        public override (byte, byte) FluidCoordinates => ((byte) 17, (byte) 4);
        
        /// <inheritdoc />
        public override bool HasLoRa => true;

        /// <inheritdoc />
        public override bool HasWMBus => true;

        #endregion IVelnefen Properties

        #region IVelnefen Methods
        /// <summary>
        /// Returns the fixed matrix position and expected page type id of a few well-known cells.
        /// Any other id yields null, so callers must check for it. ReadCalibrationYear and
        /// ReadCalibrationIssuer compare a response's type id with the TypeId given here.
        /// </summary>
        public override CellInfo GetCellInfo(EnumCellInfo id)
        {
            CellInfo result = null;

            switch (id)
            {
                // Row 18 is the highest row that GetColumnCount gives a width for.
                case EnumCellInfo.LastRow:
                    result = new CellInfo(id) {Row = 18, Column = 0, TypeId = 49};
                    break;
                // Column 23 is the last index of row 6, which GetColumnCount gives 24 columns.
                case EnumCellInfo.LastColumn:
                    result = new CellInfo(id) {Row = 6, Column = 23, TypeId = 54};
                    break;
                case EnumCellInfo.CalibrationYear:
                    result = new CellInfo(id) {Row = 4, Column = 9, TypeId = 56};
                    break;
                case EnumCellInfo.CalibrationIssuer:
                    result = new CellInfo(id){Row = 4, Column = 10, TypeId = 49};
                    break;
                case EnumCellInfo.HeatCarrier:
                    result = new CellInfo(id){Row = 17, Column = 4, TypeId = 66};
                    break;
            }

            return result;
        }

        /// <summary>
        /// Builds a fresh list on each call that pairs a matrix row number with its display name.
        /// There is no entry for row 2, so callers should look rows up by the byte value rather
        /// than by list position.
        /// </summary>
        public override List<Tuple<byte, string>> GetCategories()
        {
            var categories = new List<Tuple<byte, string>>();
            categories.Add(new Tuple<byte, string>(0, "Counter"));
            categories.Add(new Tuple<byte, string>(1, "Info"));
            categories.Add(new Tuple<byte, string>(3, "Instant"));
            categories.Add(new Tuple<byte, string>(4, "Time"));
            categories.Add(new Tuple<byte, string>(5, "Stich"));
            categories.Add(new Tuple<byte, string>(6, "Logger"));
            categories.Add(new Tuple<byte, string>(7, "Inputs"));
            categories.Add(new Tuple<byte, string>(8, "Outputs"));
            categories.Add(new Tuple<byte, string>(9, "I-Out"));
            categories.Add(new Tuple<byte, string>(10, "Units"));
            categories.Add(new Tuple<byte, string>(11, "M-Bus"));
            categories.Add(new Tuple<byte, string>(12, "Modbus"));
            categories.Add(new Tuple<byte, string>(13, "N2-Open"));
            categories.Add(new Tuple<byte, string>(14, "BACnet"));
            categories.Add(new Tuple<byte, string>(15, "WM-Bus"));
            categories.Add(new Tuple<byte, string>(16, "Lora"));
            categories.Add(new Tuple<byte, string>(17, "Config"));
            categories.Add(new Tuple<byte, string>(18, "System"));

            return categories;
        }

        /// <summary>
        /// Number of columns in a given matrix row. Rows outside 0 to 18 yield 0, which callers can
        /// treat as no such row. For example, row 6 gives 24, so its columns are indexed 0 to 23.
        /// </summary>
        public override byte GetColumnCount(byte row)
        {
            byte result = 0;

            switch (row)
            {
                case 0:  result = 20; break;
                case 1:  result = 13; break;
                case 2:  result =  9; break;
                case 3:  result = 12; break;
                case 4:  result = 11; break;
                case 5:  result = 16; break;
                case 6:  result = 24; break;
                case 7:  result = 12; break;
                case 8:  result = 15; break;
                case 9:  result =  9; break;
                case 10: result = 11; break;
                case 11: result = 15; break;
                case 12: result = 14; break;
                case 13: result =  8; break;
                case 14: result = 14; break;
                case 15: result =  9; break;
                case 16: result = 10; break;
                case 17: result = 14; break;
                case 18: result =  8; break;
            }

            return result;
        }
        /// <summary>
        /// Starts from 16 rows and raises the count to 18 when the device reports LoRa. HasLoRa is
        /// true in this class, so 18 is returned unless a subclass overrides it.
        /// </summary>
        public override byte GetMatrixRowCount()
        {
            var count = 16;
            if (HasLoRa)
            {
                count = 18;
            }

            return (byte) count;
        }
        #endregion IVelnefen Methods

        #region Protocol

        /// <summary>
        /// Parses a raw response into a page object through the page factory; the readers below
        /// treat a null result as no usable page.
        /// </summary>
        public static PageTypeDefinition.Page GetPage(byte[] response)
        {
            return PageTypeDefinition.Page.Factory(response);
        }

        /// <summary>
        /// Yields EnumLockLevel.Invalid when the response does not parse into a page, otherwise the
        /// lock level that the page reports.
        /// </summary>
        public static PageTypeDefinition.EnumLockLevel ReadAccessLevel(byte[] response)
        {
            var result = PageTypeDefinition.EnumLockLevel.Invalid;

            var page = GetPage(response);
            if (page != null)
            {
                result = page.CurrentLockLevel;
            }

            return result;
        }

        /// <summary>
        /// Returns -1 unless a cell is given, the response parses, and the page's type id equals
        /// the cell's TypeId, so a response for the wrong cell is not misread as a year. The page
        /// value is cast directly to int.
        /// </summary>
        public static int ReadCalibrationYear(byte[] response, CellInfo cell)
        {
            var result = -1;

            var page = GetPage(response);
            if (cell != null && page != null && page.TypeId == cell.TypeId)
            {
                result = (int) page.ObjectValue;
            }

            return result;
        }
        /// <summary>
        /// Uses the same matching rule as ReadCalibrationYear, but yields an empty string when the
        /// page does not match; the page value is cast to string.
        /// </summary>
        public static string ReadCalibrationIssuer(byte[] response, CellInfo cell)
        {
            var result = "";

            var page = GetPage(response);
            if (cell != null && page != null && page.TypeId == cell.TypeId)
            {
                result = (string) page.ObjectValue;
            }

            return result;
        }


         /// <summary>
         /// Decodes a custom glycol reply for the given read code into an ArticleFluid that holds
         /// only the part this code covers. The first two bytes of the answer are skipped in every
         /// case. Values are 4-byte floats read with BitConverter in the machine's byte order and
         /// widened to double. Write and test codes throw ArgumentOutOfRangeException.
         /// </summary>
         public static PageTypeDefinition.ArticleFluid GetFluidFromTelegram(EnumCustomGlycolInfo info, byte[] response)
        {
            PageTypeDefinition.ArticleFluid result = null;

            var payload = MBus.GetPayload(response);
            var answer = Byte.Array(payload, 0, -1, false);

            Debug.Assert(true);

            switch (info)
            {
                case EnumCustomGlycolInfo.ReadDensity:
                    // Counts the whole floats after the two leading bytes; a trailing remainder
                    // shorter than four bytes is ignored. A 122-byte answer gives (122 - 2) / 4 =
                    // 30 values, the same slot count the write side sends.
                    var numSingles = (answer.Length - 2) / sizeof(Single);
                    var values = new Single[numSingles];
                    for (int byteOffset = 2, valueOffset = 0; valueOffset < numSingles; byteOffset += sizeof(Single), valueOffset++)
                    {
                        values[valueOffset] = BitConverter.ToSingle(answer, byteOffset);
                    }

                    var doubles = new List<double>(values.Length);
                    doubles.AddRange(values.Cast<float>().Select(d => (double) d));


                    result = new PageTypeDefinition.ArticleFluid
                    {
                        Polynomial = new PageTypeDefinition.ArticleFluid.FluidPolynomial
                        {
                            Density = doubles.ToArray()
                        }
                    };
                    break;
                case EnumCustomGlycolInfo.ReadEnthalpy:
                    // Same layout as the density reply; only the target property differs.
                    numSingles = (answer.Length - 2) / sizeof(Single);
                    values = new Single[numSingles];
                    for (int byteOffset = 2, valueOffset = 0; valueOffset < numSingles; byteOffset += sizeof(Single), valueOffset++)
                    {
                        values[valueOffset] = BitConverter.ToSingle(answer, byteOffset);
                    }

                    doubles = new List<double>(values.Length);
                    doubles.AddRange(values.Cast<float>().Select(d => (double) d));


                    result = new PageTypeDefinition.ArticleFluid
                    {
                        Polynomial = new PageTypeDefinition.ArticleFluid.FluidPolynomial
                        {
                            Enthalpy = doubles.ToArray()
                        }
                    };
                    break;
                case EnumCustomGlycolInfo.ReadAttributes:
                    // Sets seven bytes aside: the two leading ones and five after the floats, of
                    // which the next three are read below. A 47-byte answer gives (47 - 7) / 4 =
                    // 10 floats at offsets 2 to 41, then minimum concentration, maximum
                    // concentration and maximum temperature at offsets 42, 43 and 44.
                    numSingles = (answer.Length - 7) / sizeof(Single);
                    values = new Single[numSingles];
                    // byteIndex is declared outside the loop because it must point at the first
                    // byte after the floats when the three trailing bytes are read.
                    var byteIndex = 2;
                    for (var valueIndex = 0; valueIndex < numSingles; byteIndex += sizeof(Single), valueIndex++)
                    {
                        values[valueIndex] = BitConverter.ToSingle(answer, byteIndex);
                    }
                    
                    doubles = new List<double>(values.Length);
                    doubles.AddRange(values.Cast<float>().Select(d => (double) d));

                    var conMin = answer[byteIndex++];
                    var conMax = answer[byteIndex++];
                    var tempMax = answer[byteIndex++];

                    result = new PageTypeDefinition.ArticleFluid
                    {
                        Polynomial = new PageTypeDefinition.ArticleFluid.FluidPolynomial
                        {
                            Freezing = doubles.ToArray(),
                            MaxTemperature = tempMax,
                            Concentration = new PageTypeDefinition.ArticleFluid.PolynomialDefinition
                            {
                                Minimum = conMin,
                                Maximum = conMax
                            }
                        }
                    };
                    break;
                case EnumCustomGlycolInfo.ReadName:
                    // ASCII decoding maps each byte to one character, so the substring from index
                    // 2 to the end drops exactly the two leading bytes.
                    var articleName = Encoding.ASCII.GetString(answer);
                    var name = articleName.Substring(2, answer.Length - 2);

                    result = new PageTypeDefinition.ArticleFluid
                    {
                        ItemName = name
                    };
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(info), info, null);
            }
            return result;
        }
        /// <summary>
        /// Lays out the payload for a density, enthalpy or attributes write: one code byte, then a
        /// fixed number of float slots filled from coefficients and zero-padded, and for attributes
        /// five trailing bytes. Because the slot count is fixed per code, extra coefficients are
        /// dropped and a null array sends all zeros. Other codes leave the size at zero and return
        /// null. The optional byte parameters are used only for attributes.
        /// </summary>
        public static Byte[] GetTelegramData_WriteGlycol(EnumCustomGlycolInfo info, float[] coefficients, byte minConcentration = 0, byte maxConcentration = 0, byte maxTemperature = 0, byte polynomialDegreeDensity = 5, byte polynomialDegreeEnthalpy = 5)
        {
            Byte[] result = null;

            var utilizedCoefficients = 0;
            var sizeOfArticleData = 0;
            var arraySize = 0;

            Debug.Assert(true);
            switch (info)
            {
                case EnumCustomGlycolInfo.WriteAttributes:
                    // Attributes carry 10 float slots and five single bytes: 10 * 4 + 5 = 45 data
                    // bytes, or 46 with the code byte.
                    utilizedCoefficients = Math.Min(arraySize = 10, coefficients != null ? coefficients.Length : 0);
                    sizeOfArticleData = arraySize * sizeof(Single) + sizeof(byte) + sizeof(byte) + sizeof(byte) + sizeof(byte) + sizeof(byte);
                    break;
                case EnumCustomGlycolInfo.WriteDensity:
                case EnumCustomGlycolInfo.WriteEnthalpy:
                    // Density and enthalpy carry 30 float slots: 30 * 4 = 120 data bytes, or 121
                    // with the code byte. With 3 coefficients, bytes 1 to 12 hold them and the
                    // remaining 108 are zero.
                    utilizedCoefficients = Math.Min(arraySize = 30, coefficients != null ? coefficients.Length : 0);
                    sizeOfArticleData = arraySize * sizeof(Single);
                    break;
            }

            if (0 < sizeOfArticleData)
            {
                var payloadIndex = 0;
                var articleData = new Byte[1 + sizeOfArticleData];
                articleData[payloadIndex++] = new Byte((byte) info);

                var valueIndex = 0;
                for (; valueIndex < utilizedCoefficients; valueIndex++)
                {
                    // BitConverter writes each float in the machine's byte order, which matches
                    // how GetFluidFromTelegram reads replies.
                    var array = BitConverter.GetBytes(coefficients[valueIndex]);
                    for (int i = 0; i < sizeof(Single); i++)
                    {
                        articleData[payloadIndex++] = new Byte(array[i]);
                    }
                }

                // valueIndex continues from where the coefficients ended, so unused slots are zero
                // and the payload always has its full length.
                for (; valueIndex < arraySize; valueIndex++)
                {
                    for (int i = 0; i < sizeof(Single); i++)
                    {
                        articleData[payloadIndex++] = new Byte(0);
                    }
                }

                // The five bytes follow the last float slot in this fixed order.
                if (EnumCustomGlycolInfo.WriteAttributes == info)
                {
                    articleData[payloadIndex++] = new Byte(minConcentration);
                    articleData[payloadIndex++] = new Byte(maxConcentration);
                    articleData[payloadIndex++] = new Byte(maxTemperature);
                    articleData[payloadIndex++] = new Byte(polynomialDegreeDensity);
                    articleData[payloadIndex++] = new Byte(polynomialDegreeEnthalpy);
                }

                result = articleData;
            }

            return result;
        }
        /// <summary>
        /// Builds a complete write telegram for a coefficient code using the default attribute
        /// bytes: zero bounds and temperature, and degree 5 for both polynomials. Returns null when
        /// the code has no payload layout.
        /// </summary>
        public static byte[] GetTelegram_WriteGlycol(MBus.EnumConnectionType addressing, Byte primaryAddress, EnumCustomGlycolInfo info, float[] coefficients)
        {
            byte[] result = null;

            var articleData = GetTelegramData_WriteGlycol(info, coefficients);

            if (articleData != null)
            {
                result = VelnefenST.GetLowLevelTelegram(addressing, primaryAddress, (byte) GLYCOL_POLYNOMIAL, articleData);
            }

            return result;
        }
        /// <summary>
        /// Works like GetTelegram_WriteGlycol but passes the attribute bytes through, so this is
        /// the overload that carries real values for WriteAttributes. Despite its name, it returns
        /// the full low-level telegram, not only the payload.
        /// </summary>
        public static byte[] GetTelegramData_WriteGlycol(MBus.EnumConnectionType addressing, Byte primaryAddress, EnumCustomGlycolInfo info, float[] coefficients, byte minConcentration, byte maxConcentration, byte maxTemperature, byte polynomialDegreeDensity, byte polynomialDegreeEnthalpy)
        {
            byte[] result = null;

            var articleData = GetTelegramData_WriteGlycol(info, coefficients, minConcentration, maxConcentration, maxTemperature, polynomialDegreeDensity, polynomialDegreeEnthalpy);

            if (articleData != null)
            {
                result = VelnefenST.GetLowLevelTelegram(addressing, primaryAddress, (byte) GLYCOL_POLYNOMIAL, articleData);
            }

            return result;
        }
        /// <summary>
        /// Lays out the payload for a name write: the WriteName code, up to DISPLAY_LENGTH
        /// characters, then zero bytes up to a fixed 10 bytes (1 + 8 + 1). For "ABC" that is the
        /// code byte, three character bytes and six zero bytes. A null or empty name returns null.
        /// </summary>
        public static Byte[] GetTelegramData_WriteGlycol(string name)
        {
            Byte[] result = null;

            var length = Math.Min(name?.Length ?? 0, DISPLAY_LENGTH);

            Byte[] articleData = null;
            if (0 < length)
            {
                var payloadIndex = 0;
                articleData = new Byte[1 + DISPLAY_LENGTH + 1];
                articleData[payloadIndex++] = new Byte((byte) EnumCustomGlycolInfo.WriteName);

                for (var nameIndex = 0; nameIndex < length; nameIndex++)
                {
                    articleData[payloadIndex++] = new Byte(name[nameIndex]);
                }

                // Padding fills the rest, including the final byte, which no name character can
                // reach because at most eight are copied.
                while (payloadIndex < articleData.Length)
                {
                    articleData[payloadIndex++] = new Byte(0);
                }

                result = articleData;
            }

            return result;
        }
        /// <summary>
        /// Wraps the name payload into a full telegram under the custom glycol command. The name is
        /// cut to DISPLAY_LENGTH here as well as inside the payload builder.
        /// </summary>
        public static byte[] GetTelegramData_WriteGlycol(MBus.EnumConnectionType addressing, Byte primaryAddress, string name)
        {
            byte[] result = null;

            var articleData = GetTelegramData_WriteGlycol(name.Substring(0, Math.Min(DISPLAY_LENGTH, name.Length)));

            if (articleData != null)
            {
                result = VelnefenST.GetLowLevelTelegram(addressing, primaryAddress, (byte) GLYCOL_POLYNOMIAL, articleData);
            }

            return result;
        }

        /// <summary>
        /// Builds a read request whose data is only the requested code byte. Test returns null
        /// without building a telegram, and write codes throw ArgumentOutOfRangeException.
        /// </summary>
        public static byte[] GetTelegram_ReadCustomGlycol(MBus.EnumConnectionType addressing, Byte primaryAddress, EnumCustomGlycolInfo requestedInfo)
        {
            byte[] result = null;

            var CUSTOM_GLYCOL = (byte) VelnefenST.LowLevel_CustomGlycol;
            byte[] telegram = { (byte) requestedInfo };
            switch (requestedInfo)
            {
                case EnumCustomGlycolInfo.ReadDensity:
                case EnumCustomGlycolInfo.ReadEnthalpy:
                case EnumCustomGlycolInfo.ReadAttributes:
                case EnumCustomGlycolInfo.ReadName:
                    result = GetLowLevelTelegram(addressing, primaryAddress, CUSTOM_GLYCOL, Byte.Array(telegram, 0, -1));
                    break;
                case EnumCustomGlycolInfo.Test:
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(requestedInfo), requestedInfo, null);
            }

            return result;
        }
        /// <summary>
        /// Extracts the text part of a raw reply. The reply needs more than 23 bytes and a frame
        /// that MBus.IsValid accepts; otherwise the method returns null. The text is the bytes from
        /// index 21 up to, but not including, the last two. For a 33-byte reply that is 33 - 23 =
        /// 10 bytes at indices 21 to 30.
        /// </summary>
        public static string GetCustomGlycolName(byte[] answer)
        {
            string result = null;

            int answerLength = answer?.Length ?? 0;
            if (23 < answerLength && MBus.IsValid(answer))
            {
                var answerIndex = 21;
                var answerLen = answerLength - 23;
                var part = BaseLibrary.Array.SubArray(answer, answerIndex, answerLen);

                result = Encoding.ASCII.GetString(part);
            }

            return result;
        }
        #endregion Protocol
    }
}
