using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Newtonsoft.Json;

using VelnefenLibrary;
using VelnefenLibrary.Recording;

using BRIBEVIO.Helper;
using static VelnefenLibrary.DebugOut;
using static VelnefenLibrary.DebugOut.EnumSubject;
using DebugOut = VelnefenLibrary.DebugOut;
using Byte = BaseLibrary.Byte;
using GlycolPolynomial = VelnefenLibrary.GlycolPolynomial;
using VelnefenST3 = VelnefenLibrary.VelnefenST3;
using PageTypeDefinition;
using VelnefenLibrary.DataTypes;
using static BRIBEVIO.Helper.DB;
using BaseLibrary;

namespace PageTypeDefinition
{
    [Serializable]
    public class ArticleFluid : ArticleOption {
        [JsonIgnore, XmlIgnore]
        public bool Initialized { get; set; } = false;
        public string FluidSAP { get; set; }                            //  Sap number for the custom glycol item for the customer declaration
        public string Glycol;                                           //  Specification for a custom glycol
        public string ItemName;                                         //  Short string that describes the glycol fluid 
        public FluidPolynomial Polynomial { get; set; }                 //  Polynomial parameters   
        [JsonIgnore, XmlIgnore]
        public FluidInfo DatabaseInfo { get; set; } = null;             //  Additional information from the data base

        /// <summary>
        /// Defaults mark the fluid as unspecified until a database entry fills it in; Initialized
        /// stays false here.
        /// </summary>
        public ArticleFluid() : base() {
            ArticleType = EnumArticleType.Fluid;
            Category = EnumCategoryOption.Medium;
            FluidSAP = "n.a.";
            Glycol = "n.a.";
            ItemName = "Custom";
            Polynomial = new FluidPolynomial();
        }

        public class Coefficients {
            public double[] Density { get; private set; }
            public double[] Enthalpy { get; private set; }
            public double[] Freezing { get; private set; }

            public Coefficients(List<double> density, List<double> enthalpy, List<double> freezing,
                byte densityCount = 30, byte enthalpyCount = 30, byte freezingCount = 10)
                : this(density.ToArray(), enthalpy.ToArray(), freezing.ToArray(), densityCount, enthalpyCount, freezingCount) { }
            public Coefficients(double[] density, double[] enthalpy, double[] freezing,
                byte densityCount = 30, byte enthalpyCount = 30, byte freezingCount = 10) {
                Density  = null;    
                Enthalpy = null;    
                Freezing = null;    
                if(density != null) {
                    // Each array is sized to exactly its count (30, 30 or 10 by default); longer
                    // input throws on CopyTo, shorter input leaves trailing zeros. With a null
                    // density nothing is allocated and all three arrays stay null.
                    Density  = new double[Math.Max(densityCount, Math.Min(densityCount, density.Length))];
                    // Enthalpy and freezing are dereferenced here, so a null enthalpy or freezing
                    // list throws once density is non-null.
                    Enthalpy = new double[Math.Max(enthalpyCount, Math.Min(enthalpyCount, enthalpy.Length))];
                    Freezing = new double[Math.Max(freezingCount, Math.Min(freezingCount, freezing.Length))];
                    density?.CopyTo(Density, 0);
                    enthalpy?.CopyTo(Enthalpy, 0);
                    freezing?.CopyTo(Freezing, 0);
                }
            }
        }

        [Serializable]
        public struct PolynomialDegree {
            public byte Density { get; set; }
            public byte HeatCapacity { get; set; }
        }

        [Serializable]
        public struct PolynomialDefinition {
            public PolynomialDegree Degree;
            public byte Minimum;
            public byte Maximum;
        }

        [Serializable]
        public struct PolynomialInformation {
            /// <summary>
            /// Holds a reference back to the owning polynomial, so the counts reflect its current
            /// arrays rather than a snapshot.
            /// </summary>
            private FluidPolynomial Fluid;
            public PolynomialInformation(FluidPolynomial fluid) {
                Fluid = fluid;
            }
            public void UseFluid(FluidPolynomial fluid) {
                Fluid = fluid;
            }
            [JsonIgnore, XmlIgnore]
            public int countD => Fluid?.Density == null ? 0 : Fluid.Density.Count(i => i != 0);
            [JsonIgnore, XmlIgnore]
            public int countE => Fluid?.Enthalpy == null ? 0 : Fluid.Enthalpy.Count(i => i != 0);
            [JsonIgnore, XmlIgnore]
            public int countF => Fluid?.Freezing == null ? 0 : Fluid.Freezing.Count(i => i != 0);
            [JsonIgnore, XmlIgnore]
            public int ddc => Fluid?.Concentration == null ? 0 : Fluid.Concentration.Degree.Density;
            [JsonIgnore, XmlIgnore]
            public int hdc => Fluid?.Concentration == null ? 0 : Fluid.Concentration.Degree.HeatCapacity;
            /// <summary>
            /// Temperature degree is derived from the count of non-zero density coefficients, e.g.
            /// 12 non-zero values with density concentration degree 3 give 12 / 4 - 1 = 2. A
            /// coefficient that really is zero lowers the count and so the derived degree.
            /// </summary>
            public int DensityT => Fluid?.Density == null ? -1 : (countD / (ddc + 1)) - 1;
            public int EnthalpyC => hdc;
            public int EnthalpyT => HeatCapT + 1;
            /// <summary>
            /// Same derivation for heat capacity, e.g. 20 non-zero enthalpy values with degree 4
            /// give 20 / 5 - 1 = 3, so EnthalpyT is 4.
            /// </summary>
            public int HeatCapT => Fluid?.Enthalpy == null ? -1 : (countE / (hdc + 1)) - 1;
            /// <summary>
            /// Yields -1 when there are no non-zero freezing coefficients.
            /// </summary>
            public int FreezingC => countF - 1;
        }

        [Serializable]
        public class FluidPolynomial {
            /// <summary>
            /// A struct, so assigning it copies the back reference; call
            /// UpdatePolynomialInformation after replacing the polynomial object it should point
            /// to.
            /// </summary>
            public PolynomialInformation Degree { get; set; }
            public PolynomialDefinition Concentration;
            public PolynomialDegree Temperature;
            public byte MaxTemperature { get; set; }
            public double[] Density { get; set; }
            public double[] Enthalpy { get; set; }
            public double[] Freezing { get; set; }
            [XmlIgnore] public GlycolPolynomial.DataUnit Unit { get; set;  }

            /// <summary>
            /// The parameterless constructor leaves all arrays null; it exists for deserialization.
            /// </summary>
            public FluidPolynomial() {
                Degree = new PolynomialInformation(this);
            }

            public FluidPolynomial(
                byte polynomialDegreeDensityC, byte polynomialDegreeEnthalpyC,
                byte polynomialDegreeDensityT, byte polynomialDegreeEnthalpyT,
                byte minConcentration, byte maxConcentration, byte maxTemperature,
                Coefficients coefficients) {
                Concentration = new PolynomialDefinition() {
                    Minimum = minConcentration,
                    Maximum = maxConcentration,
                    Degree = new PolynomialDegree() {
                        Density = polynomialDegreeDensityC,
                        HeatCapacity = polynomialDegreeEnthalpyC,
                    }
                };
                Temperature = new PolynomialDegree() {
                    Density = polynomialDegreeDensityT,
                    HeatCapacity = polynomialDegreeEnthalpyT,
                };
                // Created after Concentration is set, though the properties read through the
                // reference, so order only matters for callers reading the struct meanwhile.
                Degree = new PolynomialInformation(this);
                MaxTemperature = maxTemperature;
                Density = coefficients.Density;
                Enthalpy = coefficients.Enthalpy;
                Freezing = coefficients.Freezing;
            }

            public PolynomialInformation UpdatePolynomialInformation() {
                this.Degree = new PolynomialInformation(this);
                return this.Degree;
            }
        }

        public static readonly Type[] SERIALIZATION_TYPES = new Type[] { typeof(ArticleFluid), typeof(string), typeof(double), typeof(byte) };

        public ArticleFluid(string glycol, string shortName, 
            double[] density, double[] enthalpy, double[] freezing, 
            byte polynomialDegreeDensityC, byte polynomialDegreeEnthalpyC, byte polynomialDegreeDensityT, byte polynomialDegreeEnthalpyT, 
            byte minConcentration, byte maxConcentration, byte maxTemperature) : this() {
            Initialized = true;
            Glycol = glycol;
            ItemName = shortName;
            Polynomial =
                new FluidPolynomial(
                    polynomialDegreeDensityC, polynomialDegreeEnthalpyC,
                    polynomialDegreeDensityT, polynomialDegreeEnthalpyT,
                    minConcentration, maxConcentration, maxTemperature,
                    new Coefficients(density, enthalpy, freezing));
        }

        public override List<string> Hints() {
            List<string> retVal = new List<string>();
            try {
                retVal.Add(this.Description);
            }
            catch (Exception ex) {
                retVal.Add(ex.ToString());
            }
            return retVal;
        }

        public override bool RecordActions(WriteActions recording) {
            bool success = false;
            // A missing database record (null info) compares false, so nothing is recorded without
            // a non-negative database id.
            bool databaseOk = (this.DatabaseInfo?.Id >= 0);
            string action = null;

            try {
                LastErrorMessage = "";
                LastException = null;
                string lastErrorMessage = "";

                // Built before any check, so a failure converting the polynomial lands in the
                // catch and the method returns false.
                VelnefenLibrary.FluidData fd = new VelnefenLibrary.FluidData(this.Polynomial);

                // recording glycol information
                if(databaseOk) {
                    action = "Configuring custom glycol '" + this.Description + "'";
                    databaseOk = this.Polynomial?.Density != null;
                    lastErrorMessage = "Glycol density polynomial coefficients are " + (databaseOk ? "Ok." : "missing!");
                    DebugOut.Show(lastErrorMessage, EnumType.Error, UserInput);
                }
                else {
                    DebugOut.Show("Glycol specification is missing, but it's mandatory!", EnumType.Error, UserInput);
                }

                VelnefenST3.EnumCustomGlycolInfo attribute = VelnefenST3.EnumCustomGlycolInfo.WriteDensity;
                if(databaseOk) {
                    float[] values = fd.Density;
                    Byte[] dataDensity = VelnefenST3.GetTelegramData_WriteGlycol(attribute, values);
                    // A null recording makes Add yield null, which is treated as a failed
                    // recording.
                    WriteAction wActionDensity = recording?.Add(new ActionMBusCommand((byte)VelnefenST.LowLevel_CustomGlycol, Byte.Array(dataDensity), ShortName + " (" + Glycol + ") Density"), action);
                    if(wActionDensity == null) {
                        databaseOk = false;
                        this.LastErrorMessage = "Recording write command for density polynomial coefficients failed.";
                    }
                }
                else {
                    this.LastErrorMessage = lastErrorMessage;
                }
                

                if(databaseOk) {
                    databaseOk = this.Polynomial?.Enthalpy != null;
                    lastErrorMessage = "Glycol enthalpy polynomial coefficients are " + (databaseOk ? "Ok." : "missing!");
                    DebugOut.Show(lastErrorMessage, EnumType.Error, UserInput);
                }
                if(databaseOk) {
                    attribute = VelnefenST3.EnumCustomGlycolInfo.WriteEnthalpy;
                    float[] values = fd.Enthalpy;
                    Byte[] dataEnthalpy = VelnefenST3.GetTelegramData_WriteGlycol(attribute, values);
                    WriteAction wActionEnthalpy = recording?.Add(new ActionMBusCommand((byte)VelnefenST.LowLevel_CustomGlycol, Byte.Array(dataEnthalpy), ShortName + " (" + Glycol + ") Enthalpy"), action);
                    if(wActionEnthalpy == null) {
                        databaseOk = false;
                        this.LastErrorMessage = "Recording write command for enthalpy polynomial coefficients failed.";
                    }
                }

                if(databaseOk) {
                    databaseOk = this.Polynomial?.Freezing != null;
                    lastErrorMessage = "Glycol freezing point polynomial coefficients are " + (databaseOk ? "Ok." : "missing!");
                    DebugOut.Show(lastErrorMessage, EnumType.Error, UserInput);
                }
                else {
                    this.LastErrorMessage = lastErrorMessage;
                }
                if(databaseOk) {
                    attribute = VelnefenST3.EnumCustomGlycolInfo.WriteAttributes;
                    float[] values = fd.Freezing;
                    // The freezing telegram also carries concentration range, maximum temperature
                    // and temperature degrees, so those fields must be set before recording.
                    Byte[] dataFreezing = VelnefenST3.GetTelegramData_WriteGlycol(attribute, values, this.Polynomial.Concentration.Minimum, this.Polynomial.Concentration.Maximum, this.Polynomial.MaxTemperature,
                        this.Polynomial.Temperature.Density, this.Polynomial.Temperature.HeatCapacity);
                    WriteAction wActionFreezing = recording?.Add(new ActionMBusCommand((byte)VelnefenST.LowLevel_CustomGlycol, Byte.Array(dataFreezing), ShortName + " (" + Glycol + ") Freezing Point"), action);
                    if(wActionFreezing == null) {
                        databaseOk = false;
                        this.LastErrorMessage = "Recording write command for freezing point polynomial coefficients failed.";
                    }
                }
                else {
                    this.LastErrorMessage = lastErrorMessage;
                }

                if(databaseOk) {
                    // An empty name falls back to "Custom", matching the default set by the
                    // constructor.
                    string shortName = string.IsNullOrEmpty(ItemName) ? "Custom" : ItemName;

                    Byte[] dataName = VelnefenST3.GetTelegramData_WriteGlycol(shortName);
                    WriteAction wActionName = recording?.Add(new ActionMBusCommand((byte)VelnefenST.LowLevel_CustomGlycol, Byte.Array(dataName), ShortName + " (" + Glycol + ") Glycol Name"), action);
                    if(wActionName == null) {
                        databaseOk = false;
                        this.LastErrorMessage = "Recording write command for glycol name failed.";
                    }
                }
                else {
                    this.LastErrorMessage = lastErrorMessage;
                }
                // True only when all four write commands were recorded.
                success = databaseOk;
            }
            catch(Exception ex) {
                LastException = ex;
                LastErrorMessage = "Failed to record custom glycol parametrization\n" + ex.Message;
                Show(LastErrorMessage, EnumType.Error, EnumSubject.Device);
            }
            return success;
        }

#if SAP // Device_SAP (SAP order scheduler) stays out of the build, see README.
        public void UpdateListPage(Device_SAP device, DeviceMatrix matrix, string glycolName) {
            Page page = device.GetOptionPage(matrix.HeatCarrier.Row, matrix.HeatCarrier.Column);
            if(page is list_pagetyp) {
                list_pagetyp list = (list_pagetyp)page;
                // Only renames the last sublist, and only when it is the selected one.
                if(list.SubLists.Count - 1 == list.Index) {
                    list.SubLists[list.Index].Identifier = glycolName;
                }
            }
        }
#endif
    }
}
