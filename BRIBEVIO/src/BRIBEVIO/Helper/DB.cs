//! Compile time definition to enable debug functionality.
#define DEBUG

#region Using Directives

using System;
using System.Collections.Generic; 
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Diagnostics;
using System.Linq;
using System.Text; 

#endregion Using Directives

namespace BRIBEVIO.Helper
{
    /// <summary>
    /// Provides access to Microsoft SQL Server database.
    /// </summary>
    public class DB
    {
        /// <summary>
        /// Represent database name.
        /// </summary>
        public string Name;

        /// <summary>
        /// Represent database server.
        /// </summary>
        public string Server;

        /// <summary>
        /// Represents last error that occurred on SQL server.
        /// </summary>
        private string m_LastError;
                
        /// <summary>
        /// Represents SQL connection object.
        /// </summary>
        private SqlConnection m_DB;

        /// <summary>
        /// Gets or sets last message for debugging purpose.
        /// </summary>
        public static string LastMessageStatic { get; internal set; }

        /// <summary>
        /// Gets or sets last SQL server specific error.
        /// </summary>
        public static string LastErrorStatic { get; internal set; }

        /// <summary>
        /// Gets or sets last exception that was thrown.
        /// </summary>
        public static System.Exception LastExceptionStatic { get; internal set; }

        /// <summary>
        /// Gets connection string of internal SQL connection.
        /// </summary>
        public string ConnectionString { get => m_DB?.ConnectionString; }

        /// <summary>
        /// Contains data on device actions in the set and test devices description.
        /// </summary>
        public enum EnumDeviceStates
        {
            /// <summary>
            /// The numeric values are part of the stored data, so existing numbers must not be
            /// reordered or reused.
            /// </summary>
            Invalid                 = 0,
            Ok                      = 1,
            Unknown                 = 2,
            ConfigurationWritten    = 3,
            ProductionStarted       = 4,
            DeviceFWChecked         = 5,
            DeviceModuleChecked     = 6,
            DeviceCalibrated        = 7,
            DeviceSealed            = 8,
            ErrorDeviceHW           = 9,
            ErrorDeviceFW           = 10,
            ErrorDeviceConfig       = 11,
            ErrorReleaserHW         = 12,
            ErrorReleaserSW         = 13,
            ErrorReleaserConfig     = 14
        }

        /// <summary>
        /// Array for available device states, primary key is on of <see cref="EnumDeviceStates"/>.
        /// </summary>
        public static readonly System.Collections.Generic.Dictionary<EnumDeviceStates, string> DeviceStates = new System.Collections.Generic.Dictionary<EnumDeviceStates, string> {
                { EnumDeviceStates.Invalid, "Invalid Code" },
                { EnumDeviceStates.Ok, "Ok" },
                { EnumDeviceStates.Unknown, "Unknown" },
                { EnumDeviceStates.ConfigurationWritten, "Configuration written" },
                { EnumDeviceStates.ProductionStarted, "Production started" },
                { EnumDeviceStates.DeviceFWChecked, "Device FW checked" },
                { EnumDeviceStates.DeviceModuleChecked, "Device Module checked" },
                { EnumDeviceStates.DeviceCalibrated, "Device calibrated" },
                { EnumDeviceStates.DeviceSealed, "Device sealed" },
                { EnumDeviceStates.ErrorDeviceHW, "Error Device HW" },
                { EnumDeviceStates.ErrorDeviceFW, "Error Device FW" },
                { EnumDeviceStates.ErrorDeviceConfig, "Error Device Configuration" },
                { EnumDeviceStates.ErrorReleaserHW, "Error Releaser HW" },
                { EnumDeviceStates.ErrorReleaserSW, "Error Releaser SW" },
                { EnumDeviceStates.ErrorReleaserConfig, "Error Releaser Configuration" }
        };

        /// <summary>
        /// Container structure for key information.
        /// </summary>
        public struct KeyInfo
        {
            /// <summary>Article number as in matrix.</summary>
            public uint Article;
            /// <summary>Key indicator to identify devices.</summary>
            public int Indicator;
            /// <summary>Key type</summary>
            public int Typ;
            /// <summary>Visible name of the key.</summary>
            public string Name;
            /// <summary>Internal note for administration, not used by device.</summary>
            public string Note;
            /// <summary>Name of key provider.</summary>
            public string Provider;
            /// <summary>Id of key provider.</summary>
            public int ProviderId;

            /// <summary>
            /// Constructor; fills structure.
            /// </summary>
            /// <param name="article"></param>
            /// <param name="indicator"></param>
            /// <param name="typ"></param>
            /// <param name="name"></param>
            /// <param name="note"></param>
            /// <param name="provider"></param>
            /// <param name="providerId"></param>
            public KeyInfo(uint article, int indicator, int typ, string name, string note, string provider, int providerId)
            {
                // All fields are copied unchanged, and no range check is made on article or
                // indicator.
                Article = article;
                Indicator = indicator;
                Typ = typ;
                Name = name;
                Note = note;
                Provider = provider;
                ProviderId = providerId;
            }
        }

        /// <summary>
        /// Container structure for exported key information.
        /// </summary>
        public struct ExportKMS
        {
            public int Id;
            public int SerialNumber;
            public int Indicator;
            public string Data;
            public DateTime Produced;
            public DateTime Export;
            public DateTime Stored;

            /// <summary>
            /// Constructor; fills structure.
            /// </summary>
            /// <param name="id"></param>
            /// <param name="serialNumber"></param>
            /// <param name="indicator"></param>
            /// <param name="data"></param>
            /// <param name="produced"></param>
            /// <param name="export"></param>
            /// <param name="stored"></param>
            public ExportKMS(int id, int serialNumber, int indicator, string data, DateTime produced, DateTime export, DateTime stored)
            {
                Id = id;
                SerialNumber = serialNumber;
                Indicator = indicator;
                Data = data;
                Produced = produced;
                Export = export;
                Stored = stored;
            }
        }

        /// <summary>
        /// The known glycol data types.
        /// </summary>
        public struct GlycolDataType
        {
            /// <summary>
            /// These names must match the data type names known to SP_GetDataType, since StoreFluid
            /// and GetPolynomialCoefficients look up IDs by them.
            /// </summary>
            public static readonly string DataTypeNameDensity = "Density";
            public static readonly string DataTypeNameEnthalpy = "Enthalpy";
            public static readonly string DataTypeNameFreezing = "Freezing Point";

            /// <summary> Fluid concentration (0 … 100) </summary>
            public double Concentration;
            /// <summary> Temperature (°C) </summary>
            public double Temperature;
            /// <summary> Density (g/cm³) </summary>
            public double Density;
            /// <summary> Specific heat capacity (Wh/kg/K) </summary>
            public double HeatCapacity;

            /// <summary>
            /// Constructor to map input value tuple on new structure.
            /// </summary>
            /// <param name="data">Measured data tuple (concentration, temperature, (density, unit), (heat capacity, unit))</param>
            public GlycolDataType((double, double, (double, double), (double, double)) data)
            {
                // The unit parts of the density and heat-capacity pairs are dropped, and only the
                // values are kept.
                Concentration = data.Item1;
                Temperature = data.Item2;
                Density = data.Item3.Item1;
                HeatCapacity = data.Item4.Item1;
            }

            /// <summary>
            /// Constructor to map input value tuple on new structure.
            /// </summary>
            /// <param name="data">Measured data tuple (concentration, temperature, density, heat capacity)</param>
            public GlycolDataType((double, decimal, decimal, decimal) data)
            {
                // Converting decimal to double may lose digits beyond double precision.
                Concentration = data.Item1;
                Temperature = (double)data.Item2;
                Density = (double)data.Item3;
                HeatCapacity = (double)data.Item4;
            }
        }

        /// <summary>
        /// Settings read from SP_GetConfiguration. The defaults (no super users, serial 0) apply
        /// when the procedure returns no row.
        /// </summary>
        public class VelnefenWinSettings
        {
            public string[] SuperUsers = null;
            public int TestDeviceSN = 0;
        }

        /// <summary>
        /// Summary data of a stored fluid.
        /// </summary>
        public class FluidInfo
        {
            public int Id;
            public string Name;
            public string Display;
            public string Customer;
            public string Manufacturer;
            public string InputUnitDensity;
            public string InputUnitHeatCapacity;
            public int DegreeDensityC;
            public int DegreeDensityT;
            public int DegreeEnthalpyC;
            public int DegreeEnthalpyT;
            public int DegreeFreezingC;
            public double MinConcentration;
            public double MaxConcentration;
            public double MaxTemperature;
            public DateTime Created;
            public string Author;

            /// <summary>
            /// Constructor; fills structure with default values.
            /// </summary>
            public FluidInfo() : this(-1, "Not initialized", "Void", "n.a.", "n.a.", "unknown", "unknown", -1, -1, -1, -1, -1, 0d, 0d, 0d, DateTime.Now, "n.a.")
            {
            }

            /// <summary>
            /// Constructor; fills structure.
            /// </summary>
            public FluidInfo(int id, string name, string display, string customer, string manufacturer, string inputUnitDensity, string inputUnitHeatCapacity, int degreeDensityC, int degreeDensityT, int degreeEnthalpyC, int degreeEnthalpyT, int degreeFreezingC, double minConcentration, double maxConcentration, double maxTemperature, DateTime created, string author)
            {
                Id = id;
                Name = name;
                Display = display;
                Customer = customer;
                Manufacturer = manufacturer;
                InputUnitDensity = inputUnitDensity;
                InputUnitHeatCapacity = inputUnitHeatCapacity;
                DegreeDensityC = degreeDensityC;
                DegreeDensityT = degreeDensityT;
                DegreeEnthalpyC = degreeEnthalpyC;
                DegreeEnthalpyT = degreeEnthalpyT;
                DegreeFreezingC = degreeFreezingC;
                MinConcentration = minConcentration;
                MaxConcentration = maxConcentration;
                MaxTemperature = maxTemperature;
                Created = created;
                Author = author;
            }
        }

        /// <summary>
        /// Container structure for device information.
        /// </summary>
        public struct DeviceInfo
        {
            public uint DatabaseID;
            public uint SerialNumber;
            public uint OrderNumber;
            public DateTime ConfigDate;
            public string Remark;
            public string Xml;
            public string ProductCode;
            public string MatrixVersion;
        }

        //--- constructor ---------------------------------------------------------------
        /// <summary>
        /// Constructor, creates an instance of the '<see cref="DB"/>'class.
        /// </summary>
        public DB()
        {
            //
            // Create database instance
            //
            m_DB = new SqlConnection();
        }

        //--- properties ----------------------------------------------------------------
        /// <summary>
        /// Gets the last database error message. 
        /// If no error occurred the error code is set to 0 and the message contains just valid information.
        /// </summary>
        public string LastErrorMessage
        {
            get { return m_LastError; }
        }

        //--- GetLastError --------------------------------------------------------------
        /// <summary>
        /// Gets last occurred database error, <c>0</c> if no error occurred.
        /// </summary>
        /// <param name="sErrorMsg">Contain the error message on the return of the function.</param>
        /// <returns>Last occurred database error.</returns>
            [EditorBrowsable(EditorBrowsableState.Never)]
        public int GetLastError(out string sErrorMsg)
        {
            // An empty message, or one starting with '0', is treated as "no error", and a readable
            // placeholder replaces it.
            if (String.IsNullOrEmpty(m_LastError) || '0' == m_LastError[0])
            {
                m_LastError = string.Format($"Database {m_DB.Database} on {m_DB.DataSource}:\n" + "no error available");
            }

            sErrorMsg = m_LastError;

            // The return value is the length of the message text, not an error code. It is never
            // 0, because the placeholder above is always filled in.
            return m_LastError.Length;
        }

        //--- activate ------------------------------------------------------------------
        /// <summary>
        /// Activate the database connection.
        /// </summary>
        /// <returns>True on success; otherwise false.</returns>
            [EditorBrowsable(EditorBrowsableState.Never)]
        public bool Activate()
        {
            //
            // (Re-)activate database if not already available
            //
            return (ConnectionState.Open == m_DB.State || 0 <= OpenDB());
        }

        //--- connect to DB -------------------------------------------------------------
        /// <summary>
        /// Connect to a given database on a server. 
        /// Database and server has to be set through <see cref="OpenDB(string, string)"/> previously.
        /// </summary>
        /// <returns>
        /// On success it returns <c>0</c>; otherwise <c>(-1)</c>.
        /// </returns>
        public int OpenDB()
        {
            // This relies on Name and Server from the last successful OpenDB(database, server).
            // While they are empty, the parameter check fails and -1 is returned.
            return OpenDB(Name, Server);
        }

        /// <summary>
        /// Connect to a given database on a server.
        /// </summary>
        /// <param name="sDatabase">Name of the database.</param>
        /// <param name="sServer">Server for the database.</param>
        /// <returns>
        /// On success it returns <c>0</c>; otherwise <c>(-1)</c>.
        /// </returns>
        public int OpenDB(string sDatabase, string sServer)
        {
            int ret = -1;

            //
            // Parameter check
            //
            if (!((null == sDatabase) || (0 >= sDatabase.Length) || (null == sServer) || (0 >= sServer.Length)))
            {
                // Name and Server are cleared before the attempt and set again only on success.
                // After a failed open, the parameterless OpenDB() and Activate() keep returning -1
                // until OpenDB(database, server) succeeds.
                Name = "";
                Server = "";
                m_LastError = "";

                //
                // Create SQL instance if it doesn't exist
                //
                if ((null == m_DB) || !(IsOpen()))
                {
                    m_DB = new SqlConnection();
                }

                //
                // Create connection string. Connection timeout of 3s.
                //
                m_DB.Close();
                // Integrated security means the Windows account of the running process logs in, so
                // no credentials are kept here. The 3 s connection timeout bounds how long each
                // Activate() can block when the server is down. MultipleActiveResultSets allows a
                // new command on this connection while an earlier reader is still open.
                m_DB.ConnectionString =
                    $"Persist Security Info=False;Connection Timeout=3;" +
                    $"Integrated Security=true;MultipleActiveResultSets=true;Pooling=true;" +
                    $"Initial Catalog={sDatabase};" +
                    $"Server=tcp:{sServer}";

                //
                // Open connection
                //
                try
                {
                    // Clear error buffer
                    m_LastError = "";

                    // Open connection
                    m_DB.Open();

                    // Check if open
                    switch (m_DB.State)
                    {
                        // Only the plain Open state counts as success. Combined flag states leave
                        // ret at -1 without setting an error text.
                        case ConnectionState.Open:
                            ret = 0;
                            Name = sDatabase;
                            Server = sServer;
                            break;

                        case ConnectionState.Broken:
                            m_LastError = string.Format($"Database {m_DB.Database} on {m_DB.DataSource}:\n" + "Failed to open database. Current state is 'Broken'.");
                            break;

                        case ConnectionState.Closed:
                            m_LastError = string.Format($"Database {m_DB.Database} on {m_DB.DataSource}:\n" + "Failed to open database. Current state is 'Closed'.");
                            break;

                        case ConnectionState.Connecting:
                            m_LastError = string.Format($"Database {m_DB.Database} on {m_DB.DataSource}:\n" + "Failed to open database. Current state is 'Connecting'.");
                            break;

                        case ConnectionState.Executing:
                            m_LastError = string.Format($"Database {m_DB.Database} on {m_DB.DataSource}:\n" + "Failed to open database. Current state is 'Executing'.");
                            break;

                        case ConnectionState.Fetching:
                            m_LastError = string.Format($"Database {m_DB.Database} on {m_DB.DataSource}:\n" + "Failed to open database. Current state is 'Fetching'.");
                            break;

                        case ConnectionState.Open | ConnectionState.Connecting:
                            break;

                        case ConnectionState.Open | ConnectionState.Executing:
                            break;

                        case ConnectionState.Connecting | ConnectionState.Executing:
                            break;

                        case ConnectionState.Open | ConnectionState.Connecting | ConnectionState.Executing:
                            break;
                    }
                }
                catch (Exception E)
                {
                    //
                    // Something goes wrong while open connection
                    //
                    m_LastError = string.Format($"Database {m_DB.Database} on {m_DB.DataSource}:\n" + "OpenDB - " + E.Message);
                    ret = (-1);
                }
            }

            return ret;
        }

        //--- disconnect from DB --------------------------------------------------------
        /// <summary>
        /// Disconnect database.
        /// </summary>
        /// <returns>0 on success, -1 on error.</returns>
            [EditorBrowsable(EditorBrowsableState.Never)]
        public int CloseDB()
        {
            //
            // Close connection if open
            //
            if (ConnectionState.Closed != m_DB.State)
            {
                // Close on an already closed connection is skipped, so 0 is also returned when
                // nothing had to be closed.
                try
                {
                    // Clear error buffer
                    m_LastError = "";

                    // Close connection
                    m_DB.Close();
                }
                catch (Exception E)
                {
                    //
                    // Something goes wrong while closing SQL connection
                    //
                    m_LastError = string.Format($"Database {m_DB.Database} on {m_DB.DataSource}:\n" + "CloseDB - " + E.Message);

                    return (-1);
                }
            }

            return 0;
        }

        //--- IsOpen --------------------------------------------------------------------
        /// <summary>
        /// Gets state of database connection.
        /// </summary>
        /// <returns><c>True</c> if the connection is open; otherwise <c>false</c>.</returns>
            [EditorBrowsable(EditorBrowsableState.Never)]
        public bool IsOpen()
        {
            // Only the plain Open state counts. Broken and Closed both return false, which makes
            // Activate() reopen.
            return (ConnectionState.Open == m_DB.State);
        }

        //--- InsertMatrix --------------------------------------------------------------
        /// <summary>
        /// Stores given matrix in the database.
        /// </summary>
        /// <param name="nID">Gets database ID of the matrix.</param>
        /// <param name="Major"></param>
        /// <param name="Minor"></param>
        /// <param name="Build"></param>
        /// <param name="xml">The serialized matrix.</param>
        /// <returns>
        /// On success it returns <c>&gt;= 0</c>; otherwise <c>-1</c>.
        /// </returns>
            [EditorBrowsable(EditorBrowsableState.Never)]
        public int InsertMatrix(out int nID, int Major, int Minor, int Build, string xml)
        {
            // nID is always assigned first, so callers see -1 on every early return.
            nID = -1;

            if (false == Activate())
            {
                return -1;
            }

            //
            // Create command.
            //
            SqlCommand cmd = new SqlCommand();

            //
            // Create stored procedure invoke.
            //
            cmd.Connection = m_DB;
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.CommandText = "SP_Store_Matrix";

            //
            // Create input parameter.
            //
            cmd.Parameters.Add("@ID", SqlDbType.Int).Direction = ParameterDirection.Output;
            cmd.Parameters.Add("@Major", SqlDbType.Int).Value = Major;
            cmd.Parameters.Add("@Minor", SqlDbType.Int).Value = Minor;
            cmd.Parameters.Add("@Build", SqlDbType.Int).Value = Build;
            cmd.Parameters.Add("@Matrix", SqlDbType.NVarChar).Value = xml;

            try
            {
                // Clear error buffer
                m_LastError = "";

                // Add parameters and execute query
                cmd.ExecuteNonQuery();

                // Check for return value
                String sID = cmd.Parameters["@ID"]?.Value?.ToString();

                // A missing or NULL @ID output is treated as failure, and the ID stays -1.
                if (!String.IsNullOrEmpty(sID))
                {
                    // Convert.ToInt32 throws on non-numeric text, which ends in the catch with -1.
                    nID = Convert.ToInt32(sID);
                }
                else
                {
                    m_LastError = "Execution failed on SQL Server.";
                }
            }
            catch (Exception E)
            {
                //
                // Something goes wrong while writing
                //
                m_LastError = string.Format($"Database {m_DB.Database} on {m_DB.DataSource}:\n" + "InsertMatrix - " + E.Message);
                nID = -1;
            }

            return nID;
        }

        //--- InsertMatrixLabels --------------------------------------------------------
        /// <summary>
        /// Stores given matrix labels in the database.
        /// </summary>
        /// <param name="nID">Gets database ID of the serialized labels.</param>
        /// <param name="xml">The serialized labels.</param>
        /// <returns>
        /// On success it returns <c>&gt;= 0</c>; otherwise <c>-1</c>.
        /// </returns>
            [EditorBrowsable(EditorBrowsableState.Never)]
        public int InsertMatrixLabels(out int nID, string xml, string version)
        {
            nID = -1;

            if (false == Activate())
            {
                return -1;
            }

            //
            // Create command.
            //
            SqlCommand cmd = new SqlCommand();

            //
            // Create stored procedure invoke.
            //
            cmd.Connection = m_DB;
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.CommandText = "SP_Store_MatrixLabels";

            //
            // Create input parameter.
            //
            cmd.Parameters.Add("@ID", SqlDbType.Int).Direction = ParameterDirection.Output;
            cmd.Parameters.Add("@Labels", SqlDbType.NVarChar).Value = xml;
            cmd.Parameters.Add("@Version", SqlDbType.NVarChar).Value = version;

            try
            {
                // Clear error buffer
                m_LastError = "";

                // Add parameters and execute query
                cmd.ExecuteNonQuery();

                // Check for return value
                String sID = cmd.Parameters["@ID"]?.Value?.ToString();

                if (!String.IsNullOrEmpty(sID))
                {
                    nID = Convert.ToInt32(sID);
                }
                else
                {
                    m_LastError = "Execution failed on SQL Server.";
                }
            }
            catch (Exception E)
            {
                //
                // Something goes wrong while writing
                //
                m_LastError = string.Format($"Database {m_DB.Database} on {m_DB.DataSource}:\n" + "InsertMatrixLabels - " + E.Message);
                nID = -1;
            }

            return nID;
        }

        //--- StoreDevice ------------------------------------------------------------
        /// <summary>
        /// Stores given configuration in the database.
        /// </summary>
        /// <param name="nID">Gets database ID of the configuration.</param>
        /// <param name="SN">Serial number of the device</param>
        /// <param name="orderNr">Order number of the device</param>
        /// <param name="configuration">The serialized current device configuration.</param>
        /// <param name="matrixID">Matrix id for which the current device configuration is valid.</param>
        /// <param name="appVersion">Version of the application that wrote the configuration.</param>
        /// <returns>
        /// On success it returns <c>&gt;= 0</c>; otherwise <c>-1</c>.
        /// </returns>
            [EditorBrowsable(EditorBrowsableState.Never)]
        public int StoreDevice(out int nID, uint SN, uint orderNr, string deviceXml, string configuration, int matrixID, string appVersion, string productCode, string allArticles)
        {
            nID = -1;

            if (false == Activate())
            {
                return -1;
            }

            //
            // Create command.
            //
            SqlCommand cmd = new SqlCommand();

            //
            // Create stored procedure invoke.
            //
            cmd.Connection = m_DB;
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.CommandText = "SP_Store_Device";

            //
            // Create input parameter.
            //              
            cmd.Parameters.Add("@SerialNumber", SqlDbType.Int).Value = SN;
            cmd.Parameters.Add("@OrderNumber", SqlDbType.Int).Value = orderNr;
            cmd.Parameters.Add("@Device", SqlDbType.Xml).Value = deviceXml;
            cmd.Parameters.Add("@Configuration", SqlDbType.Text).Value = configuration;
            cmd.Parameters.Add("@MatrixID", SqlDbType.Int).Value = matrixID;
            cmd.Parameters.Add("@AppVersion", SqlDbType.NVarChar).Value = appVersion;

            // Empty product code or article list leaves the parameter out entirely, so the stored
            // procedure's own default applies instead of an empty string.
            if (!String.IsNullOrEmpty(productCode))
            {
                cmd.Parameters.Add("@ProductCode", SqlDbType.NVarChar).Value = productCode;
            }

            if (!String.IsNullOrEmpty(allArticles))
            {
                cmd.Parameters.Add("@Articles", SqlDbType.NVarChar).Value = allArticles;
            }

            cmd.Parameters.Add("@ID", SqlDbType.Int).Direction = ParameterDirection.Output;

            try
            {
                // Clear error buffer
                m_LastError = "";

                // Add parameters and execute query
                cmd.ExecuteNonQuery();

                // Check for return value
                String sID = cmd.Parameters["@ID"]?.Value?.ToString();

                if (!String.IsNullOrEmpty(sID))
                {
                    nID = Convert.ToInt32(sID);
                }
                else
                {
                    m_LastError = "Execution failed on SQL Server.";
                }
            }
            catch (Exception E)
            {
                //
                // Something goes wrong while writing
                //
                m_LastError = "Database " + (m_DB?.Database ?? "?") + " on " + (m_DB?.DataSource ?? "?") + ":\n" + "StoreDevice - " + E.Message;
                nID = -1;
            }

            return nID;
        }

        //--- CreateConfiguration ------------------------------------------------------------
        /// <summary>
        /// <b>DEPRECATED</b>: Create initial configuration instance in the database for 
        /// adding subsequent configurations.
        /// </summary>
        /// <param name="nID">Gets database ID of the configuration.</param>
        /// <param name="SN">Serial number of the device</param>
        /// <param name="orderNr">Order number of the device</param>
        /// <param name="configuration">The serialized current device configuration.</param>
        /// <param name="information">Information about change from last configuration, .</param>
        /// <returns>
        /// Always <c>-1</c>; the database ID is returned in <paramref name="nID"/>.
        /// </returns>
            [EditorBrowsable(EditorBrowsableState.Never), Obsolete("Use DB.StoreDevice() instead.", true)]
        public int CreateConfiguration(out int nID, uint SN, uint orderNr, string configuration, string information)
        {
            nID = -1;

            if (false == Activate())
            {
                return -1;
            }

            //
            // Create command.
            //
            SqlCommand cmd = new SqlCommand();

            //
            // Create stored procedure invoke.
            //
            cmd.Connection = m_DB;
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.CommandText = "SP_Pdb_AddConfig";

            //
            // Create input parameter.
            //
            cmd.Parameters.Add("@SerialNumber", SqlDbType.Int).Value = SN;
            cmd.Parameters.Add("@OrderNumber", SqlDbType.Int).Value = orderNr;
            cmd.Parameters.Add("@Configuration", SqlDbType.Text).Value = configuration;
            cmd.Parameters.Add("@Information", SqlDbType.NVarChar).Value = information;
            cmd.Parameters.Add("@ID", SqlDbType.Int).Direction = ParameterDirection.Output;

            try
            {
                // Clear error buffer
                m_LastError = "";

                // Add parameters and execute query
                cmd.ExecuteNonQuery();

                // Check for return value
                String sID = cmd.Parameters["@ID"]?.Value?.ToString();

                if (!String.IsNullOrEmpty(sID))
                {
                    nID = Convert.ToInt32(sID);
                }
                else
                {
                    m_LastError = "Execution failed on SQL Server.";
                }
            }
            catch (Exception E)
            {
                //
                // Something goes wrong while writing
                //
                m_LastError = "Database " + (m_DB?.Database ?? "?") + " on " + (m_DB?.DataSource ?? "?") + ":\n" + "CreateConfiguration - " + E.Message;
                nID = -1;
            }

            return -1;
        }

        //--- AddConfiguration --------------------------------------------------------
        /// <summary>
        /// <b>DEPRECATED</b>: Stores given configuration in the database.
        /// </summary>
        /// <param name="nID">Gets database ID of the configuration.</param>
        /// <param name="SN">Serial number of the device</param>
        /// <param name="orderNr">Order number of the device</param>
        /// <param name="configuration">The serialized current device configuration.</param>
        /// <param name="information">Information about change from last configuration.</param>
        /// <returns>
        /// Always <c>-1</c>; the database ID is returned in <paramref name="nID"/>.
        /// </returns>
            [EditorBrowsable(EditorBrowsableState.Never), Obsolete("Use DB.StoreDevice() instead.", true)]
        public int AddConfiguration(out int nID, uint SN, uint orderNr, string configuration, string information)
        {
            nID = -1;

            if (false == Activate())
            {
                return -1;
            }

            //
            // Create command.
            //
            SqlCommand cmd = new SqlCommand();

            //
            // Create stored procedure invoke.
            //
            cmd.Connection = m_DB;
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.CommandText = "SP_AddConfig";

            //
            // Create input parameter.
            //              
            cmd.Parameters.Add("@SerialNumber", SqlDbType.Int).Value = SN;
            cmd.Parameters.Add("@OrderNumber", SqlDbType.Int).Value = orderNr;
            cmd.Parameters.Add("@Configuration", SqlDbType.Text).Value = configuration;
            cmd.Parameters.Add("@Remark", SqlDbType.NVarChar).Value = information;
            cmd.Parameters.Add("@ID", SqlDbType.Int).Direction = ParameterDirection.Output;

            try
            {
                // Clear error buffer
                m_LastError = "";

                // Add parameters and execute query
                cmd.ExecuteNonQuery();

                // Check for return value
                String sID = cmd.Parameters["@ID"]?.Value?.ToString();

                if (!String.IsNullOrEmpty(sID))
                {
                    nID = Convert.ToInt32(sID);
                }
                else
                {
                    m_LastError = "Execution failed on SQL Server.";
                }
            }
            catch (Exception E)
            {
                //
                // Something goes wrong while writing
                //
                m_LastError = "Database " + (m_DB?.Database ?? "?") + " on " + (m_DB?.DataSource ?? "?") + ":\n" + "AddConfiguration - " + E.Message;
                nID = -1;
            }

            return -1;
        }

        //--- InsertExtra ------------------------------------------------------------
        /// <summary>
        /// Stores device extra data in the database.
        /// </summary>
        /// <param name="nID">Gets database ID of the configuration.</param>
        /// <param name="SN">Serial number of the device</param>
        /// <param name="typ">Type of the extra data</param>
        /// <param name="data">Arbitrary data with length limit</param>
        /// <returns>
        /// On success it returns <c>&gt;= 0</c>; otherwise <c>-1</c>.
        /// </returns>
            [EditorBrowsable(EditorBrowsableState.Never)]
        public int StoreDeviceExtra(out int nID, uint SN, uint typ, string data)
        {
            nID = -1;

            if (false == Activate())
            {
                return -1;
            }

            //
            // Create command.
            //
            SqlCommand cmd = new SqlCommand();

            //
            // Create stored procedure invoke.
            //
            cmd.Connection = m_DB;
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.CommandText = "SP_Store_Extra";

            //
            // Create input parameter.
            //              
            cmd.Parameters.Add("@SerialNumber", SqlDbType.Int).Value = SN;
            cmd.Parameters.Add("@Typ", SqlDbType.Int).Value = typ;
            cmd.Parameters.Add("@Data", SqlDbType.NVarChar).Value = data;
            cmd.Parameters.Add("@ID", SqlDbType.Int).Direction = ParameterDirection.Output;

            try
            {
                // Clear error buffer
                m_LastError = "";

                // Add parameters and execute query
                cmd.ExecuteNonQuery();

                // Check for return value
                String sID = cmd.Parameters["@ID"]?.Value?.ToString();

                if (!String.IsNullOrEmpty(sID))
                {
                    nID = Convert.ToInt32(sID);
                }
                else
                {
                    m_LastError = "Execution failed on SQL Server.";
                }
            }
            catch (Exception E)
            {
                //
                // Something goes wrong while writing
                //
                m_LastError = "Database " + (m_DB?.Database ?? "?") + " on " + (m_DB?.DataSource ?? "?") + ":\n" + "StoreDeviceExtra - " + E.Message;
                nID = -1;
            }

            return nID;
        }

        //--- InsertKMS ------------------------------------------------------------
        /// <summary>
        /// Stores given key data in the database.
        /// </summary>
        /// <param name="nID">Gets database ID of the key.</param>
        /// <param name="SN">Serial number of the device</param>
        /// <param name="providerID">Enum identifying the key provider.</param>
        /// <param name="device">The serialized device data, the key is based on.</param>
        /// <returns>
        /// On success it returns <c>&gt;= 0</c>; otherwise <c>-1</c>.
        /// </returns>
            [EditorBrowsable(EditorBrowsableState.Never)]
        public int StoreDeviceKMS(out int nID, uint SN, int providerID, string device)
        {
            nID = -1;

            if (false == Activate())
            {
                return -1;
            }

            //
            // Create command.
            //
            SqlCommand cmd = new SqlCommand();

            //
            // Create stored procedure invoke.
            //
            cmd.Connection = m_DB;
            cmd.CommandType = CommandType.StoredProcedure;
            // The serialized device text is sent as @ObjectID.
            cmd.CommandText = "SP_Store_DeviceKMS";

            //
            // Create input parameter.
            //              
            cmd.Parameters.Add("@SerialNumber", SqlDbType.Int).Value = SN;
            // The device data is passed as nvarchar without a length, so SqlClient sizes the
            // parameter from the value.
            cmd.Parameters.Add("@ObjectID", SqlDbType.NVarChar).Value = device;
            cmd.Parameters.Add("@ProviderID", SqlDbType.Int).Value = providerID;
            cmd.Parameters.Add("@ID", SqlDbType.Int).Direction = ParameterDirection.Output;

            try
            {
                // Clear error buffer
                m_LastError = "";

                // Add parameters and execute query
                int execResult = cmd.ExecuteNonQuery();

                // Check for return value
                String sID = cmd.Parameters["@ID"]?.Value?.ToString();

                if (!String.IsNullOrEmpty(sID))
                {
                    nID = Convert.ToInt32(sID);
                }
                else
                {
                    m_LastError = "Execution failed on SQL Server.";
                }
            }
            catch (Exception E)
            {
                //
                // Something goes wrong while writing
                //
                m_LastError = "Database " + (m_DB?.Database ?? "?") + " on " + (m_DB?.DataSource ?? "?") + ":\n" + "StoreDeviceKMS - " + E.Message;
                nID = -1;
            }

            return nID;
        }

        //--- LogRestAPI -----------------------------------------------------------
        /// <summary>
        /// RESTful API log function.
        /// </summary>
        /// <param name="server">IP Address or server name.</param>
        /// <param name="path">Server path to API .</param>
        /// <param name="url">Complete URL</param>
        /// <param name="function">Name of the API function</param>
        /// <param name="status">Returned low level status.</param>
        /// <param name="response">Returned high level response.</param>
        /// <param name="program">Identifier of calling application.</param>
            [EditorBrowsable(EditorBrowsableState.Never)]
        public void LogRestAPI(string server, string path, string url, string function, int status, string response, string program)
        {
            // Logging is best effort. A missing connection or a failed insert only sets the error
            // text and never throws.
            if (false == Activate())
            {
                return;
            }

            SqlCommand cmd;
            // Gives "DOMAIN\USER" in upper case, so log entries for the same account compare equal
            // regardless of how Windows reports the case.
            string useracc = Environment.UserDomainName.ToUpper() + "\\" + Environment.UserName.ToUpper();

            //
            // Create command.
            //
            cmd = new SqlCommand();

            //
            // Create stored procedure invoke.
            //
            cmd.Connection = m_DB;
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.CommandText = "SP_LogMongoDB";

            //
            // Create input parameter.
            //
            cmd.Parameters.Add("@Server", SqlDbType.Text).Value = server;
            cmd.Parameters.Add("@Path", SqlDbType.Text).Value = path;
            cmd.Parameters.Add("@URL", SqlDbType.Text).Value = url;
            cmd.Parameters.Add("@Function", SqlDbType.Text).Value = function;
            cmd.Parameters.Add("@Status", SqlDbType.Int).Value = status;
            cmd.Parameters.Add("@Response", SqlDbType.Text).Value = response;
            cmd.Parameters.Add("@User", SqlDbType.Text).Value = useracc;
            cmd.Parameters.Add("@Application", SqlDbType.Text).Value = program;

            try
            {
                // Clear error buffer
                m_LastError = "";

                // Add parameters and execute query
                int execResult = cmd.ExecuteNonQuery();
            }
            catch (Exception E)
            {
                //
                // Something goes wrong while writing
                //
                m_LastError = "Database " + (m_DB?.Database ?? "?") + " on " + (m_DB?.DataSource ?? "?") + ":\n" + "LogRestAPI - " + E.Message;
            }
        }

        //-- StoreFluid -----------------------------------------------------------
        /// <summary>
        /// Stores data for a new fluid.
        /// </summary>
        /// <param name="name">Full name of the fluid</param>
        /// <param name="shortname">Short name for display</param>
        /// <param name="customer">Generic/original fluid customer</param>
        /// <param name="customerSAP"></param>
        /// <param name="manufacturer">Generic/original fluid manufacturer</param>
        /// <param name="contact">Contact of/for customer</param>
        /// <param name="densityUnit">Unit of density</param>
        /// <param name="heatCapacityUnit">Unit of heat capacity</param>
        /// <param name="factor_HeatCapacityToWh"></param>
        /// <param name="factor_DensityTo_kg_dm3"></param>
        /// <param name="density">Polynomial coefficients for density</param>
        /// <param name="enthalpy">Polynomial coefficients for enthalpy</param>
        /// <param name="freezing">Polynomial coefficients for freezing point</param>
        /// <param name="polynomialDegreeDensityC"></param>
        /// <param name="polynomialDegreeDensityT"></param>
        /// <param name="polynomialDegreeEnthalpyC"></param>
        /// <param name="polynomialDegreeEnthalpyT"></param>
        /// <param name="polynomialDegreeFreezingC"></param>
        /// <param name="minConcentration"></param>
        /// <param name="maxConcentration"></param>
        /// <param name="maxTemperature"></param>
        /// <param name="measured">Measured data used for polynomial fit correction (concentration, temperature, density, heat capacity)</param>
        /// <returns> The fluid Id in database > 0 on success, otherwise < 0</returns>
            [EditorBrowsable(EditorBrowsableState.Never)]
        public int StoreFluid(string name, string shortName, string customer, int customerSAP, string manufacturer, string contact, string densityUnit, string heatCapacityUnit, double factor_HeatCapacityToWh, double factor_DensityTo_kg_dm3, List<double> density, List<double> enthalpy, List<double> freezing, byte polynomialDegreeDensityC, byte polynomialDegreeDensityT, byte polynomialDegreeEnthalpyC, byte polynomialDegreeEnthalpyT, byte polynomialDegreeFreezingC, double minConcentration, double maxConcentration, double maxTemperature, List<(double, double, (double, double), (double, double))> measured)
        {
            // Each step below runs only if the previous one produced a valid ID. error keeps the
            // code of the last failed step, and 0 means every step succeeded.
            int retVal = -1;
            int error = 0;

            if (false == Activate())
            {
                return -1;
            }

            // Basic check of parameters
            if (density?.Count < 1)
                error = -2;
            if (enthalpy?.Count < 1)
                error = -3;
            if (freezing?.Count < 1)
                error = -4;
            if (freezing?.Count < 1)
                error = -4;

            int idGlycol = -1;
            int idCustomer = -1;
            int dataTypeDensity = -1;
            int dataTypeEnthalpy = -1;
            int dataTypeFreezing = -1;
            int resultDensity = -1;
            int resultEnthalpy = -1;
            int resultFreezing = -1;

            // Get/set data type ids (used lower when writing coefficients)
            dataTypeDensity = GetDataType(GlycolDataType.DataTypeNameDensity);
            // The three lookups are chained, so a failure on one type skips the later lookups and
            // sets its own error code.
            if (0 <= dataTypeDensity)
            {
                dataTypeEnthalpy = GetDataType(GlycolDataType.DataTypeNameEnthalpy);
            }
            else
            {
                error = -101;
            }
            if (0 <= dataTypeEnthalpy)
            {
                dataTypeFreezing = GetDataType(GlycolDataType.DataTypeNameFreezing);
            }
            else
            {
                error = -102;
            }

            // Add customer if necessary an get ID
            if (0 <= dataTypeFreezing)
            {
                idCustomer = AddCustomer(customer, contact, customerSAP);
            }
            else
            {
                error = -110;
            }

            // Add glycol
            if (0 <= idCustomer)
            {
                idGlycol = AddGlycol(name, shortName, idCustomer, manufacturer,
                                         densityUnit, heatCapacityUnit, factor_HeatCapacityToWh, factor_DensityTo_kg_dm3,
                                         polynomialDegreeDensityC, polynomialDegreeDensityT, polynomialDegreeEnthalpyC, polynomialDegreeEnthalpyT, polynomialDegreeFreezingC,
                                         minConcentration, maxConcentration, maxTemperature);
            }


            // Add polynomial coefficients
            if (0 <= idGlycol && null != density)
            {
                // Density and enthalpy take 30 coefficients each and freezing takes 8. These
                // counts must match the procedures chosen in StoreCoefficients.
                resultDensity = StoreCoefficients(dataTypeDensity, idGlycol, density, 30);
            }
            else
            {
                error = -120;
            }
            if (0 <= resultDensity && null != enthalpy)
            {
                resultEnthalpy = StoreCoefficients(dataTypeEnthalpy, idGlycol, enthalpy, 30);
            }
            else
            {
                error = -121;
            }
            // The freezing coefficients are written last, and their result gates the measured
            // data.
            if (0 <= resultEnthalpy && null != freezing)
            {
                resultFreezing = StoreCoefficients(dataTypeFreezing, idGlycol, freezing, 8);
            }
            else
            {
                error = -122;
            }

            // Add user data for polynomial corrections
            if (0 <= resultFreezing)
            {
                // measured must not be null, because foreach on null throws. Storing stops at the
                // first row the server rejects.
                foreach ((double, double, (double, double), (double, double)) measure in measured)
                {
                    int result = StoreMeasuredData(idGlycol, new GlycolDataType(measure));
                    // A negative result from any measured row stops the loop, and the later
                    // cleanup then removes everything stored so far.
                    if (0 > result)
                    {
                        error = -130;
                        break;
                    }
                }
            }
            else
            {
                error = -140;
            }

            // Return data id on success
            if (0 == error)
            {
                // On success the new glycol ID is returned. It is only returned when every step
                // succeeded.
                retVal = idGlycol;
            }
            else // Clean up in case of error
            {
                // On any error, the glycol record is removed together with whatever coefficients
                // and measured data were already written. idGlycol is still -1 here if AddGlycol
                // never ran or failed.
                DeleteGlycolPolynomial(idGlycol);
            }

            return retVal;
        }

        public int AddCustomer(string customer, string contact, int customerSAP)
        {
            int id = -1;

            if (false == Activate())
            {
                return -1;
            }

            // Create command
            SqlCommand cmd = new SqlCommand();

            // Create stored procedure invoke.
            cmd.Connection = m_DB;
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.CommandText = "SP_AddCustomer";

            // Create input parameter.
            cmd.Parameters.Add("@Customer", SqlDbType.NVarChar).Value = customer;
            cmd.Parameters.Add("@Contact", SqlDbType.NVarChar).Value = contact;

            cmd.Parameters.Add("@SAP_ID", SqlDbType.Int).Value = customerSAP;

            cmd.Parameters.Add("@ID", SqlDbType.Int).Direction = ParameterDirection.Output;

            try
            {
                // Clear error buffer
                m_LastError = "";

                // Add parameters and execute query
                cmd.ExecuteNonQuery();

                // Check for return value
                String sID = cmd.Parameters["@ID"]?.Value?.ToString();
                if (!String.IsNullOrEmpty(sID))
                {
                    id = Convert.ToInt32(sID);
                }
                else
                {
                    m_LastError = "Execution failed on SQL Server.";
                }
            }
            catch (Exception E)
            {
                //
                // Something goes wrong while writing
                //
                m_LastError = "Database " + (m_DB?.Database ?? "?") + " on " + (m_DB?.DataSource ?? "?") + ":\n" + "AddCustomer - " + E.Message;
                id = -1;
            }

            return id;
        }

        /// <summary>
        /// Creates the glycol header record that the coefficients and measured data refer to. It
        /// must succeed before StoreCoefficients or StoreMeasuredData is called with the returned
        /// ID.
        /// </summary>
        public int AddGlycol(string name, string shortName, int customerID, string manufacturer, string densityUnit, string heatCapacityUnit, double factor_HeatCapacityToWh, double factor_DensityTo_kg_dm3, byte polynomialDegreeDensityC, byte polynomialDegreeDensityT, byte polynomialDegreeEnthalpyC, byte polynomialDegreeEnthalpyT, byte polynomialDegreeFreezingC, double minConcentration, double maxConcentration, double maxTemperature)
        {
            int id = -1;

            if (false == Activate())
            {
                return -1;
            }

            // Create command
            SqlCommand cmd = new SqlCommand();

            // Create stored procedure invoke.
            cmd.Connection = m_DB;
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.CommandText = "SP_AddGlycolPolynomial";

            // Create input parameter.
            if (string.IsNullOrEmpty(shortName))
            {
                // Without a short name, up to the first 10 characters of name are used. For
                // example, "Glycol-Water 30%" becomes "Glycol-Wat". name must not be null here.
                shortName = name.Substring(0, Math.Min(10, name.Length));
            }

            cmd.Parameters.Add("@Name", SqlDbType.NVarChar).Value = name;
            cmd.Parameters.Add("@Display", SqlDbType.NVarChar).Value = shortName;
            cmd.Parameters.Add("@Manufacturer", SqlDbType.NVarChar).Value = manufacturer;
            cmd.Parameters.Add("@CustomerID", SqlDbType.Int).Value = customerID;
            cmd.Parameters.Add("@DensityUnit", SqlDbType.NVarChar).Value = densityUnit;
            cmd.Parameters.Add("@HeatCapacityUnit", SqlDbType.NVarChar).Value = heatCapacityUnit;
            cmd.Parameters.Add("@Factor_HeatCapacityToWh", SqlDbType.Float).Value = factor_HeatCapacityToWh;
            cmd.Parameters.Add("@Factor_DensityTo_kg_dm3", SqlDbType.Float).Value = factor_DensityTo_kg_dm3;
            cmd.Parameters.Add("@MinConcentration", SqlDbType.Float).Value = minConcentration;
            cmd.Parameters.Add("@MaxConcentration", SqlDbType.Float).Value = maxConcentration;
            cmd.Parameters.Add("@MaxTemperature", SqlDbType.Float).Value = maxTemperature;
            cmd.Parameters.Add("@DegreeDensityC", SqlDbType.Int).Value = polynomialDegreeDensityC;
            cmd.Parameters.Add("@DegreeDensityT", SqlDbType.Int).Value = polynomialDegreeDensityT;
            cmd.Parameters.Add("@DegreeEnthalpyC", SqlDbType.Int).Value = polynomialDegreeEnthalpyC;
            cmd.Parameters.Add("@DegreeEnthalpyT", SqlDbType.Int).Value = polynomialDegreeEnthalpyT;
            cmd.Parameters.Add("@DegreeFreezingC", SqlDbType.Int).Value = polynomialDegreeFreezingC;

            cmd.Parameters.Add("@ID", SqlDbType.Int).Direction = ParameterDirection.Output;

            try
            {
                // Clear error buffer
                m_LastError = "";

                // Add parameters and execute query
                cmd.ExecuteNonQuery();

                // Check for return value
                String sID = cmd.Parameters["@ID"]?.Value?.ToString();
                if (!String.IsNullOrEmpty(sID))
                {
                    id = Convert.ToInt32(sID);
                }
                else
                {
                    m_LastError = "Execution failed on SQL Server.";
                }
            }
            catch (Exception E)
            {
                //
                // Something goes wrong while writing
                //
                m_LastError = "Database " + (m_DB?.Database ?? "?") + " on " + (m_DB?.DataSource ?? "?") + ":\n" + "AddGlycol - " + E.Message;
                id = -1;
            }

            return id;
        }

        //--- StoreCoefficients ---------------------------------------------------------
        /// <summary>
        /// Stores given polynomial coefficients for data type and glycol in the database.
        /// </summary>
        /// <param name="idDataType">ID of data type in the database.</param>
        /// <param name="idGlycol">ID of glycol in the database.</param>
        /// <param name="coefficients">List of coefficients for input parameters temperature/concentration.</param>
        /// <param name="coefficientCount">Allowed coefficient counts are '8' for freezing and '30' for heat capacity and density.</param>
        /// <returns>
        /// On success it returns <c>&gt;= 0</c>; otherwise <c>-1</c>.
        /// </returns>
        public int StoreCoefficients(int idDataType, int idGlycol, List<double> coefficients, int coefficientCount)
        {
            string storedProcedure = "";
            int ID = -1;

            // Only 8 or 30 select a stored procedure. Any other count returns -100 before any
            // database access, which is distinct from the -1 used for connection failure.
            if (30 == coefficientCount)
            {
                storedProcedure = "SP_Add30PolynomialCoefficients";
            }
            else if (8 == coefficientCount)
            {
                storedProcedure = "SP_Add8PolynomialCoefficients";
            }
            else
            {
                m_LastError = "Allowed number of coefficients are 8 and 30.";

                // -100 tells the caller the count was rejected locally, before any database
                // access.
                return -100;
            }

            if (false == Activate())
            {
                return -1;
            }

            // Create command.
            SqlCommand cmd = new SqlCommand();

            // Create stored procedure invoke.
            cmd.Connection = m_DB;
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.CommandText = storedProcedure;

            // Add input parameters.
            cmd.Parameters.Add("@DataTypeID", SqlDbType.Int).Value = idDataType;
            cmd.Parameters.Add("@GlycolID", SqlDbType.Int).Value = idGlycol;

            // Add input coefficients (a0, a1, a2, ...)
            for (int i = 0; i < coefficientCount; i++)
            {
                // Missing coefficients are padded with 0, and entries beyond coefficientCount are
                // ignored. For example, 10 values stored with count 30 give A_0..A_9 from the list
                // and A_10..A_29 = 0.
                double coefficient = i < coefficients.Count ? coefficients[i] : (double)0;
                cmd.Parameters.Add($"@A_{i}", SqlDbType.Float).Value = coefficient;
            }

            cmd.Parameters.Add("@ID", SqlDbType.Int).Direction = ParameterDirection.Output;

            try
            {
                // Clear error buffer
                m_LastError = "";

                // Add parameters and execute query
                cmd.ExecuteNonQuery();

                // Check for return value
                var result = cmd.Parameters["@ID"]?.Value?.ToString();
                if (!String.IsNullOrEmpty(result))
                {
                    ID = Convert.ToInt32(result);
                }
                else
                {
                    m_LastError = "Execution failed on SQL Server.";
                }
            }
            catch (Exception E)
            {
                //
                // Something goes wrong while writing
                //
                m_LastError = "Database " + (m_DB?.Database ?? "?") + " on " + (m_DB?.DataSource ?? "?") + ":\n" + "StoreCoefficients - " + E.Message;
                ID = -1;
            }

            return ID;
        }

        //--- StoreMeasuredData ---------------------------------------------------------
        /// <summary>
        /// Stores, on demand, measured data that is used for polynomial fit correcture in the database.
        /// </summary>
        /// <param name="idGlycol">ID of data type in the database.</param>
        /// <param name="measured">Data set to be stored.</param>
        /// <returns>Gets ID in database > 0 on success, otherwise < 0</returns>
        protected int StoreMeasuredData(int idGlycol, GlycolDataType measured)
        {
            int id = -1;

            if (false == Activate())
            {
                return -1;
            }

            // Create command.
            SqlCommand cmd = new SqlCommand();

            // Create stored procedure invoke.
            cmd.Connection = m_DB;
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.CommandText = "SP_AddGlycolPolynomialData";

            // Add input parameters.
            cmd.Parameters.Add("@GlycolID", SqlDbType.Int).Value = idGlycol;
            cmd.Parameters.Add("@Concentration", SqlDbType.Float).Value = measured.Concentration;
            cmd.Parameters.Add("@Temperature", SqlDbType.Float).Value = measured.Temperature;
            cmd.Parameters.Add("@Density", SqlDbType.Float).Value = measured.Density;
            cmd.Parameters.Add("@HeatCapacity", SqlDbType.Float).Value = measured.HeatCapacity;
            cmd.Parameters.Add("@ID", SqlDbType.Int).Direction = ParameterDirection.Output;

            try
            {
                // Clear error buffer
                m_LastError = "";

                // Add parameters and execute query
                cmd.ExecuteNonQuery();

                // Check for return value
                String result = cmd.Parameters["@ID"]?.Value?.ToString();

                if (!String.IsNullOrEmpty(result))
                {
                    id = Convert.ToInt32(result);
                }
                else
                {
                    m_LastError = "Execution failed on SQL Server.";
                }
            }
            catch (Exception E)
            {
                //
                // Something goes wrong while writing
                //
                m_LastError = "Database " + (m_DB?.Database ?? "?") + " on " + (m_DB?.DataSource ?? "?") + ":\n" + "StoreMeasuredData - " + E.Message;
                id = -1;
            }

            return id;
        }

        //--- InsertArticle --------------------------------------------------------
        /// <summary>
        /// Stores given article in the database.
        /// </summary>
        /// <param name="nID">Gets database ID of the article.</param>
        /// <param name="Nr">Article number</param>
        /// <param name="description">Article description</param>
        /// <param name="version">Article version</param>
        /// <param name="xml">The serialized article.</param>
        /// <param name="MatrixID">Matrix Id for which the current article should be used.</param>
        /// <returns>
        /// On success it returns <c>&gt;= 0</c>; otherwise <c>-1</c>.
        /// </returns>
            [EditorBrowsable(EditorBrowsableState.Never)]
        public int InsertArticle(out int nID, uint Nr, string description, string version, string xml, int MatrixID)
        {
            nID = -1;

            if (false == Activate())
            {
                return -1;
            }

            //
            // Create command.
            //
            SqlCommand cmd = new SqlCommand();

            //
            // Create stored procedure invoke.
            //
            cmd.Connection = m_DB;
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.CommandText = "SP_Store_Article";

            //
            // Create input parameter.
            //
            cmd.Parameters.Add("@ID", SqlDbType.Int).Direction = ParameterDirection.Output;
            cmd.Parameters.Add("@Nr", SqlDbType.Int).Value = Nr;
            cmd.Parameters.Add("@Text", SqlDbType.NVarChar).Value = description;
            cmd.Parameters.Add("@Version", SqlDbType.NVarChar).Value = version;
            cmd.Parameters.Add("@Data", SqlDbType.NVarChar).Value = xml;
            // The article is tied to the matrix ID given here. That ID must exist for
            // SP_Store_Article to accept it.
            cmd.Parameters.Add("@MatrixID", SqlDbType.Int).Value = MatrixID;

            try
            {
                // Clear error buffer
                m_LastError = "";

                // Add parameters and execute query
                cmd.ExecuteNonQuery();

                // Check for return value
                String sID = cmd.Parameters["@ID"]?.Value?.ToString();

                if (!String.IsNullOrEmpty(sID))
                {
                    nID = Convert.ToInt32(sID);
                }
                else
                {
                    m_LastError = "Execution failed on SQL Server.";
                }
            }
            catch (Exception E)
            {
                //
                // Something goes wrong while writing
                //
                m_LastError = string.Format($"Database {m_DB.Database} on {m_DB.DataSource}:\n" + "InsertParameter - " + E.Message);
                nID = -1;
            }

            return nID;
        }

        //--- InsertLoRaParameter --------------------------------------------------------
        /// <summary>
        /// Stores LoRa parameters of a connected device in the database.
        /// </summary>
        /// <param name="nID">Gets database ID of the LoRa data.</param>
        /// <param name="SN">Serial number of the device.</param>
        /// <param name="AppEUI">Application EUI provided by LoRa WAN instance.</param>
        /// <param name="DevEUI">Device EUI provided by LoRa WAN instance.</param>
        /// <returns>
        /// On success it returns <c>&gt;= 0</c>; otherwise <c>-1</c>.
        /// </returns>
            [EditorBrowsable(EditorBrowsableState.Never)]
        public int InsertLoRaParameter(out int nID, uint SN, string AppEUI, string DevEUI)
        {
            nID = -1;

            if (false == Activate())
            {
                return -1;
            }

            //
            // Create command.
            //
            SqlCommand cmd = new SqlCommand();

            //
            // Create stored procedure invoke.
            //
            cmd.Connection = m_DB;
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.CommandText = "SP_Store_LoRaParameter";

            //
            // Create input parameter.
            //
            cmd.Parameters.Add("@ID", SqlDbType.Int).Direction = ParameterDirection.Output;
            // The EUI values are sent as text exactly as given, without format checks.
            cmd.Parameters.Add("@SN", SqlDbType.Int).Value = SN;
            cmd.Parameters.Add("@AppEUI", SqlDbType.NVarChar).Value = AppEUI;
            cmd.Parameters.Add("@DevEUI", SqlDbType.NVarChar).Value = DevEUI;

            try
            {
                // Clear error buffer
                m_LastError = "";

                // Add parameters and execute query
                int execResult = cmd.ExecuteNonQuery();

                // Check for return value
                String sID = cmd.Parameters["@ID"]?.Value?.ToString();

                if (!String.IsNullOrEmpty(sID))
                {
                    nID = Convert.ToInt32(sID);
                }
                else
                {
                    m_LastError = "Execution failed on SQL Server.";
                }
            }
            catch (Exception E)
            {
                //
                // Something goes wrong while writing
                //
                m_LastError = string.Format($"Database {m_DB.Database} on {m_DB.DataSource}:\n" + "InsertParameter - " + E.Message);
                nID = -1;
            }

            return nID;
        }

        //--- SetReminder --------------------------------------------------------
        /// <summary>
        /// Sets date when a reminder was sent (to recipient) is stored in the database.
        /// </summary>
        /// <param name="recipient">Name of the report recipient</param>
        /// <returns>
        /// On success it returns <c>&gt; 0</c>; otherwise <c>-1</c>.
        /// </returns>
            [EditorBrowsable(EditorBrowsableState.Never)]
        public int SetReminder(string recipient)
        {
            int ID = -1;

            if (false == Activate())
            {
                return -1;
            }

            //
            // Create command.
            //
            SqlCommand cmd = new SqlCommand();

            //
            // Create stored procedure invoke.
            //
            cmd.Connection = m_DB;
            cmd.CommandType = CommandType.StoredProcedure;
            // A single row with column "ID" is expected as the result.
            cmd.CommandText = "SP_SetReminderDate";

            //
            // Create input parameter.
            //
            cmd.Parameters.Add("@Recipient", SqlDbType.NVarChar).Value = recipient;

            SqlDataReader reader = null;

            try
            {
                // Clear error buffer
                m_LastError = "";

                // Add parameters and execute query
                reader = cmd.ExecuteReader(CommandBehavior.CloseConnection);

                // Check for return value
                if (reader.Read())
                {
                    SqlInt32 id = Get<SqlInt32>(reader, "ID");
                    // Only the first row is read. A missing row or a NULL ID both leave -1.
                    ID = id.IsNull ? -1 : id.Value;
                }
            }
            catch (Exception E)
            {
                //
                // Something goes wrong while writing
                //
                m_LastError = string.Format($"Database {m_DB.Database} on {m_DB.DataSource}:\n" + "InsertMatrixLabels - " + E.Message);
                ID = -1;
            }

            return ID;
        }

        //--- SetDeviceState -------------------------------------------------------
        /// <summary>
        /// Inserts or updates state entry in database for a device identified by serial.
        /// </summary>
        /// <param name="serial">Device serial</param> 
        /// <param name="state">State identifier</param>
        /// <param name="info">Additional information</param>
        /// <returns>Return database ID > 0 on success, otherwise < 0</returns>
            [EditorBrowsable(EditorBrowsableState.Never)]
        public int SetDeviceState(string serial, string state, string info, string data = null)
        {
            int ID = -1;

            if (false == Activate())
            {
                return -1;
            }

            //
            // Create command.
            //
            SqlCommand cmd = new SqlCommand();

            //
            // Create stored procedure invoke.
            //
            cmd.Connection = m_DB;
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.CommandText = "SP_Store_DeviceState";

            //
            // Create input parameter.
            //
            cmd.Parameters.Add("@ID", SqlDbType.Int).Direction = ParameterDirection.Output;
            // serial is a string bound to an Int parameter. The conversion happens only at
            // execution, and non-numeric text ends in the catch with -1.
            cmd.Parameters.Add("@SerialNumber", SqlDbType.Int).Value = serial;
            cmd.Parameters.Add("@State", SqlDbType.NVarChar).Value = state;
            cmd.Parameters.Add("@Information", SqlDbType.NVarChar).Value = info;

            // @Data is sent only when data is non-empty, and otherwise the stored procedure's
            // default applies.
            if (!String.IsNullOrEmpty(data))
            {
                cmd.Parameters.Add("@Data", SqlDbType.NVarChar).Value = data;
            }

            try
            {
                // Clear error buffer
                m_LastError = "";

                // Add parameters and execute query
                cmd.ExecuteNonQuery();

                // Check for return value
                String sID = cmd.Parameters["@ID"]?.Value?.ToString();

                if (!String.IsNullOrEmpty(sID))
                {
                    ID = Convert.ToInt32(sID);
                }
                else
                {
                    m_LastError = "Execution failed on SQL Server.";
                }
            }
            catch (Exception E)
            {
                //
                // Something goes wrong while writing
                //
                m_LastError = string.Format($"Database {m_DB.Database} on {m_DB.DataSource}:\n" + "SetDeviceState - " + E.Message);
                ID = -1;
            }

            return ID;
        }

        //--- UpdateMatrix --------------------------------------------------------------
        /// <summary>
        /// Stores given matrix in the database.
        /// </summary>
        /// <param name="nID">Gets database ID of the matrix.</param>
        /// <param name="Major"></param>
        /// <param name="Minor"></param>
        /// <param name="Build"></param>
        /// <param name="xml">The serialized matrix.</param>
        /// <returns>
        /// On success it returns <c>&gt;= 0</c>; otherwise <c>-1</c>.
        /// </returns>
            [EditorBrowsable(EditorBrowsableState.Never)]
        public int UpdateMatrix(out int nID, int Major, int Minor, int Build, string xml)
        {
            nID = -1;

            if (false == Activate())
            {
                return -1;
            }

            //
            // Create command.
            //
            SqlCommand cmd = new SqlCommand();

            //
            // Create stored procedure invoke.
            //
            cmd.Connection = m_DB;
            cmd.CommandType = CommandType.StoredProcedure;
            // Same parameter layout as InsertMatrix, so the same @ID rules apply.
            cmd.CommandText = "SP_Update_Matrix";

            //
            // Create input parameter.
            //
            cmd.Parameters.Add("@ID", SqlDbType.Int).Direction = ParameterDirection.Output;
            cmd.Parameters.Add("@Major", SqlDbType.Int).Value = Major;
            cmd.Parameters.Add("@Minor", SqlDbType.Int).Value = Minor;
            cmd.Parameters.Add("@Build", SqlDbType.Int).Value = Build;
            cmd.Parameters.Add("@Matrix", SqlDbType.NVarChar).Value = xml;

            try
            {
                // Clear error buffer
                m_LastError = "";

                // Add parameters and execute query
                cmd.ExecuteNonQuery();

                // Check for return value
                String sID = cmd.Parameters["@ID"]?.Value?.ToString();

                if (!String.IsNullOrEmpty(sID))
                {
                    nID = Convert.ToInt32(sID);
                }
                else
                {
                    m_LastError = "Execution failed on SQL Server.";
                }
            }
            catch (Exception E)
            {
                //
                // Something goes wrong while writing
                //
                m_LastError = string.Format($"Database {m_DB.Database} on {m_DB.DataSource}:\n" + "UpdateMatrix - " + E.Message);
                nID = -1;
            }

            return nID;
        }

        //--- UpdateDeviceExtra ------------------------------------------------------
        /// <summary>
        /// Update date and time device specific data is, was successfully exported.
        /// </summary>
        /// <param name="serial">SerialNumber of device to be updated</param>
        /// <param name="produced">Time data has been exported successfully</param>
        /// <returns>
        /// On success it <c>true</c>; otherwise <c>false</c>.
        /// </returns>
            [EditorBrowsable(EditorBrowsableState.Never)]
        public bool UpdateDeviceExtra(int serial, System.DateTime produced)
        {
            bool retVal = false;

            if (false == Activate())
            {
                return retVal;
            }

            //
            // Create command.
            //
            SqlCommand cmd = new SqlCommand();

            //
            // Create stored procedure invoke.
            //
            cmd.Connection = m_DB;
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.CommandText = "SP_Update_Extra";

            //
            // Create input parameter.
            //              
            cmd.Parameters.Add("@SerialNumber", SqlDbType.Int).Value = serial;
            cmd.Parameters.Add("@Produced", SqlDbType.DateTime).Value = produced;

            try
            {
                // Clear error buffer
                m_LastError = "";

                // Add parameters and execute query
                retVal = (0 < cmd.ExecuteNonQuery());
            }
            catch (Exception E)
            {
                //
                // Something goes wrong while writing
                //
                m_LastError = string.Format($"Database {m_DB.Database} on {m_DB.DataSource}:\n" + "UpdateDeviceExtra - " + E.Message);
            }

            return retVal;
        }

        //-- DeleteGlycolPolynomial -----------------------------------------------
        /// <summary>
        /// Removes the complete set (polynomial coefficients, fixed data, measured data)
        /// of a given glycol/fluid from the database.
        /// </summary>
        /// <param name="idGlycol">The ID of fluid/glycol within the database</param>
        /// <returns></returns>
        public bool DeleteGlycolPolynomial(int idGlycol)
        {
            bool ret = true;

            if (false == Activate())
            {
                return false;
            }

            //
            // Create command.
            //
            SqlCommand cmd = new SqlCommand();

            //
            // Create stored procedure invoke.
            //
            cmd.Connection = m_DB;
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.CommandText = "SP_DeleteGlycolPolynomial";

            //
            // Create input parameter.
            //
            cmd.Parameters.Add("@GlycolID", SqlDbType.Int).Value = idGlycol;

            SqlDataReader reader = null;

            try
            {
                // Add parameters and execute query
                reader = cmd.ExecuteReader(CommandBehavior.CloseConnection);
            }
            catch (Exception E)
            {
                ret = false;

                // The message is appended rather than overwritten, so the error from the step that
                // triggered this cleanup is kept ahead of a cleanup failure.
                if (!String.IsNullOrEmpty(m_LastError))
                    m_LastError += " ";
                m_LastError += "Database " + m_DB.Database + " on " + m_DB.DataSource + ":\n" + "DeleteGlycolPolynomial - " + E.Message;
            }
            finally
            {
                if (null != reader)
                    reader.Close();
            }

            return ret;
        }

        //--- GetDataType-----------------------------------------------------------
        /// <summary>
        /// GetDataType() reads ID in the database of the given data type name.
        /// </summary>
        /// <param name="name">Name of data type possibly returned by function GetGlycolDataType(). 
        /// Valid names are GlycolDataType.DataTypeNameDensity, GlycolDataType.DataTypeNameEnthalpy
        /// GlycolDataType.DataTypeNameFreezing.</param>
        ///<returns>Gets ID in database > 0 is successful, otherwise < 0</returns>
        public int GetDataType(string name)
        {
            int ID = -1;

            if (false == Activate())
            {
                return -1;
            }

            //
            // Create command.
            //
            SqlCommand cmd = new SqlCommand();

            //
            // Create stored procedure invoke.
            //
            cmd.Connection = m_DB;
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.CommandText = "SP_GetDataType";

            //
            // Create input parameter.
            //              
            cmd.Parameters.Add("@DataType", SqlDbType.NVarChar).Value = name;

            SqlDataReader reader = null;

            try
            {
                // Clear error buffer
                m_LastError = "";

                // Add parameters and execute query
                reader = cmd.ExecuteReader(CommandBehavior.CloseConnection);

                // Check for return value
                if (reader.Read())
                {
                    // A NULL first column is read as 0, which callers treat as a valid ID.
                    ID = reader.IsDBNull(0) ? 0 : reader.GetInt32(0);
                }

                if (ID < 0)
                {
                    // This branch is reached only when no row came back. A NULL ID is mapped to 0
                    // above and therefore counts as found.
                    m_LastError = "Database " + m_DB.Database + " on " + m_DB.DataSource + ":\n" + "Failed to get data type ID!";
                }
            }
            catch (Exception E)
            {
                //
                // Something goes wrong while writing
                //
                m_LastError = "Database " + m_DB.Database + " on " + m_DB.DataSource + ":\n" + "GetDataType - " + E.Message;
            }
            finally
            {
                if (null != reader)
                    reader.Close();
            }

            return ID;
        }

        //--- GetLoRaDeviceInfoByOrderNumber ----------------------------------
        /// <summary>
        /// Gets LoRa related data for the given order number in the database.
        /// </summary>
        /// <param name="order">Order number to get a list of devices for.</param>
        /// <param name="dataTable">If data is available on success it's returned using this parameter.</param>
        /// <returns>Returns value >= 0 on success, otherwise a value < 0</returns>
        public int GetLoRaDeviceInfoByOrderNumber(uint order, out System.Data.DataTable dataTable)
        {
            int res = -1;
            dataTable = null;

            if (false == Activate())
            {
                return -1;
            }

            SqlCommand cmd;

            //
            // Create command.
            //
            cmd = new SqlCommand();

            //
            // Create stored procedure invoke.
            //
            cmd.Connection = m_DB;
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.CommandText = "SP_GetLoRaDeviceInfoByOrderNumber";

            //
            // Create input parameter.
            //
            cmd.Parameters.Add("@OrderNumber", SqlDbType.Int).Value = order;

            SqlDataReader reader = null;

            try
            {
                // Clear error buffer
                m_LastError = "";

                // Add parameters and execute query
                SqlDataReader dataReader = cmd.ExecuteReader();

                // An empty result counts as failure (-1) and dataTable stays null. Callers cannot
                // tell "no devices" from an error by the return value.
                res = dataReader.HasRows ? 1 : -1;

                if (dataReader.HasRows)
                {
                    dataTable = new System.Data.DataTable();
                    dataTable.Load(dataReader);
                }
            }
            catch (Exception E)
            {
                //
                // Something goes wrong while writing
                //
                m_LastError = string.Format($"Database {m_DB.Database} on {m_DB.DataSource}:\n" + "GetLoRaDeviceInfoByOrderNumber - " + E.Message);
                res = -1;
            }
            finally
            {
                if (null != reader)
                    reader.Close();
            }

            return res;
        }

        //--- GetLoRaDeviceInfoByDate ----------------------------------
        /// <summary>
        /// Gets LoRa parameters for the given date.
        /// </summary>
        /// <param name="date">Date to get a list of devices for.</param>
        /// <param name="dataTable">If data is available on success it's returned using this parameter.</param>
        /// <returns>Returns value >= 0 on success, otherwise a value < 0</returns>
        public int GetLoRaDeviceInfoByDate(System.DateTime date, out System.Data.DataTable dataTable)
        {
            int res = -1;
            dataTable = null;

            // The time of day is removed, so every call for the same calendar day sends the same
            // value, for example 14:35 on a date becomes 00:00 on that date.
            System.DateTime datum = new DateTime(date.Year, date.Month, date.Day);

            if (false == Activate())
            {
                return -1;
            }

            SqlCommand cmd;

            //
            // Create command.
            //
            cmd = new SqlCommand();

            //
            // Create stored procedure invoke.
            //
            cmd.Connection = m_DB;
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.CommandText = "SP_GetLoRaDeviceInfoByDate";

            //
            // Create input parameter.
            //
            cmd.Parameters.Add("@Datum", SqlDbType.DateTime).Value = datum;

            SqlDataReader reader = null;

            try
            {
                // Clear error buffer
                m_LastError = "";

                // Add parameters and execute query
                SqlDataReader dataReader = cmd.ExecuteReader();

                res = dataReader.HasRows ? 1 : -1;

                if (dataReader.HasRows)
                {
                    dataTable = new System.Data.DataTable();
                    dataTable.Load(dataReader);
                }
            }
            catch (Exception E)
            {
                //
                // Something goes wrong while writing
                //
                m_LastError = string.Format($"Database {m_DB.Database} on {m_DB.DataSource}:\n" + "GetLoRaDeviceInfoByDate - " + E.Message);
                res = -1;
            }
            finally
            {
                if (null != reader)
                    reader.Close();
            }

            return res;
        }

        //--- GetArtikelInfos -----------------------------------------------------------
        /// <summary>
        /// <b>To be deprecated</b>: Gets a list of all artikel numbers in the database that are used for the given 
        /// matrix version.
        /// </summary>
        /// <param name="articles">List of available article numbers</param>
        /// <returns>
        /// Number of articles on success, otherwise <c>&lt; 0</c>.
        /// </returns>
            [EditorBrowsable(EditorBrowsableState.Never), Obsolete("Don't use! Will be replaced in future.", false)]
        public int GetArtikelInfos(int matrixID, out List<string> articles)
        {
            int retVal = -1;
            articles = null;

            if (false == Activate())
            {
                return -1;
            }

            //
            // Create command.
            //
            SqlCommand cmd = new SqlCommand();

            //
            // Create stored procedure invoke.
            //
            cmd.Connection = m_DB;
            // Only the first three columns are read, by position: ID, number, description.
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.CommandText = "SP_GetArticlesDebug";

            //
            // Create input parameter.
            //              
            cmd.Parameters.Add("@MatrixID", SqlDbType.Int).Value = matrixID;

            SqlDataReader reader = null;

            try
            {
                // Clear error buffer
                m_LastError = "";

                // Add parameters and execute query
                reader = cmd.ExecuteReader();

                int count = 0;
                articles = new List<string>();
                retVal = 0;

                while (reader.Read())
                {
                    // NULL numeric columns become 0 and a NULL description becomes an empty
                    // string, so a row is never dropped.
                    int ID = reader.IsDBNull(0) ? 0 : reader.GetInt32(0);
                    int nr = reader.IsDBNull(1) ? 0 : reader.GetInt32(1);
                    string desc = reader.IsDBNull(2) ? "" : reader.GetString(2);

                    // Each entry has the form "number;description;ID".
                    articles.Add(nr + ";" + desc + ";" + ID);

                    count = articles.Count;
                    retVal = count;
                }

                if (null != reader)
                    reader.Close();
            }
            catch (Exception E)
            {
                //
                // Something goes wrong while writing
                //
                m_LastError = string.Format($"Database {m_DB.Database} on {m_DB.DataSource}:\n" + "GetArtikelInfos - " + E.Message);
                retVal = -1;
            }

            finally
            {
                if (null != reader)
                    reader.Close();
            }


            return retVal;
        }

        //--- GetArtikel ------------------------------------------------------------
        /// <summary>
        /// <b>DEPRECATED</b>: Gets article information for the given article number.
        /// </summary>
        /// <param name="articleNr">Article number to get a list of versions for.</param>
        /// <returns>Returns article infos as named value tuple: Item1 contains artikel info in format (number, short name, id, short name, version, firmware));
        /// Item2 contains XML content of article</returns>
        public int GetArtikelInfo(int articleNr, out List<(String, String)> infos, int matrixID = -1)
        {
            int retVal = -1;
            infos = null;

            if (false == Activate())
            {
                return -1;
            }

            //
            // Create command.
            //
            SqlCommand cmd = new SqlCommand();

            //
            // Create stored procedure invoke.
            //
            cmd.Connection = m_DB;
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.CommandText = "SP_GetArticle";

            //
            // Create input parameter.
            //
            cmd.Parameters.Add("@ArticleNr", SqlDbType.Int).Value = articleNr;

            // @MatrixID is sent only for non-negative values. The default -1 leaves the
            // procedure's own default in effect.
            if (0 <= matrixID)
                cmd.Parameters.Add("@MatrixID", SqlDbType.Int).Value = matrixID;

            SqlDataReader reader = null;

            try
            {
                // Clear error buffer
                m_LastError = "";

                // Add parameters and execute query
                reader = cmd.ExecuteReader();

                infos = new List<(string, string)>();
                retVal = 0;

                while (reader.Read())
                {
                    int ordId = reader.GetOrdinal("ID");
                    int ID = reader.IsDBNull(ordId) ? 0 : reader.GetInt32(ordId);
                    int ordNr = reader.GetOrdinal("Number");
                    int nr = reader.IsDBNull(ordNr) ? 0 : reader.GetInt32(ordNr);
                    int ordShortName = reader.GetOrdinal("ShortName");
                    string name = reader.IsDBNull(ordShortName) ? "" : reader.GetString(ordShortName);
                    int ordVersion = reader.GetOrdinal("Version");
                    string version = reader.IsDBNull(ordVersion) ? "" : reader.GetString(ordVersion);
                    int ordFirmware = reader.GetOrdinal("Firmware");
                    string firmware = reader.IsDBNull(ordFirmware) ? "" : reader.GetString(ordFirmware);
                    int ordXML = reader.GetOrdinal("XML");
                    string xml = reader.IsDBNull(ordXML) ? "" : reader.GetString(ordXML);

                    // The short name appears twice in the key string, in positions 2 and 4 of the
                    // ';'-separated fields.
                    infos.Add(($"{nr};{name};{ID};{name};{version};{firmware}", xml));
                }

                retVal = infos.Count;
            }
            catch (Exception E)
            {
                //
                // Something goes wrong while writing
                //
                m_LastError = string.Format($"Database {m_DB.Database} on {m_DB.DataSource}:\n" + "GetArtikelInfo - " + E.Message);
                retVal = -1;
            }

            finally
            {
                if (null != reader)
                    reader.Close();
            }

            return retVal;
        }

        //--- GetArtikel ------------------------------------------------------------
        /// <summary>
        /// <b>DEPRECATED</b>: Gets a list of all custom articles in the database that are matchin the given matrix version.
        /// </summary>
        /// <returns>Returns article infos as named value tuple list: Item1 contains the ID,
        /// Item2 contains article information in format (id, number, particularity, name).</returns>
        public int GetCustomArticleInfos(out List<(String, String)> infos, int matrixID = -1)
        {
            int retVal = -1;
            infos = null;

            if (false == Activate())
            {
                return -1;
            }

            //
            // Create command.
            //
            SqlCommand cmd = new SqlCommand();

            //
            // Create stored procedure invoke.
            //
            cmd.Connection = m_DB;
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.CommandText = "SP_GetCustomArticles";
            //
            // Create input parameter.
            //
            if (0 <= matrixID)
                cmd.Parameters.Add("@MatrixID", SqlDbType.Int).Value = matrixID;

            SqlDataReader reader = null;

            try
            {
                // Clear error buffer
                m_LastError = "";

                // Add parameters and execute query
                reader = cmd.ExecuteReader();

                infos = new List<(string, string)>();
                retVal = 0;

                while (reader.Read())
                {
                    int ordId = reader.GetOrdinal("ID"); // 0
                    int ID = reader.IsDBNull(ordId) ? 0 : reader.GetInt32(ordId);

                    int ordArticleId = reader.GetOrdinal("ArticleID"); // 1
                    string articleId = reader.IsDBNull(ordArticleId) ? "" : reader.GetString(ordArticleId);

                    int ordName = reader.GetOrdinal("Name"); // 2
                    string name = reader.IsDBNull(ordName) ? "" : reader.GetString(ordName);

                    int ordArticleNr = reader.GetOrdinal("ArticleNr"); // 3
                    int artNr = reader.IsDBNull(ordArticleNr) ? 0 : reader.GetInt32(ordArticleNr);

                    int ordReplaces = reader.GetOrdinal("Replaces"); // 4
                    int artNrReplaces = reader.IsDBNull(ordReplaces) ? 0 : reader.GetInt32(ordReplaces);

                    // The first tuple item is the article ID text, and the second is
                    // "ID;number;replaces;name". For example, ID 5, number 1200, replaces 0 and
                    // name X give "5;1200;0;X".
                    infos.Add((articleId, $"{ID};{artNr};{artNrReplaces};{name}"));
                }

                retVal = infos.Count;
            }
            catch (Exception E)
            {
                //
                // Something goes wrong while writing
                //
                m_LastError = string.Format($"Database {m_DB.Database} on {m_DB.DataSource}:\n" + "GetCustomArticleInfos - " + E.Message);
                retVal = -1;
            }

            finally
            {
                if (null != reader)
                    reader.Close();
            }

            return retVal;
        }

        //--- GetArtikel ------------------------------------------------------------
        /// <summary>
        /// Gets data structure of the previously selecteed device module.
        /// </summary>
        /// <param name="ID">Name of selected device to get article information for</param>
        /// <returns>Returns article XML data on success, otherwise null</returns>
        public int GetArtikel(int ID, out string xml)
        {
            int retVal = -1;
            xml = "";

            if (false == Activate())
            {
                return -1;
            }

            //
            // Create command.
            //
            SqlCommand cmd = new SqlCommand();

            //
            // Create stored procedure invoke.
            //
            cmd.Connection = m_DB;
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.CommandText = "SP_LoadArticle";

            //
            // Create input parameter.
            //
            cmd.Parameters.Add("@ArticleID", SqlDbType.Int).Value = ID;

            // Create output value
            cmd.Parameters.Add("@Data", SqlDbType.Xml).Direction = ParameterDirection.Output;

            SqlDataReader reader = null;

            // We repeat the query if connection is lost during first attempt.
            int retries = 5; // maximum number of retries
            int retry = 0;   // number of retries
            Exception retryException = null;
            retry = 0;
            // retVal stays negative until an attempt completes without an exception, and retry
            // counts the attempts made.
            while (retVal < 0 && (retry < retries))
            {
                try
                {
                    // Clear error buffer
                    m_LastError = "";

                    // Add parameters and execute query
                    reader = cmd.ExecuteReader();

                    // Check for return value
                    xml = cmd.Parameters["@Data"].SqlValue is SqlXml && !((SqlXml)cmd.Parameters["@Data"].SqlValue).IsNull ? ((SqlXml)cmd.Parameters["@Data"].SqlValue).Value : "";

                    // Success is recorded before the output value is checked, so empty XML still
                    // ends the retry loop.
                    retVal = 1;
                }
                catch (Exception E)
                {
                    //
                    // Something goes wrong while writing
                    //
                    retryException = E;
                    m_LastError = string.Format($"Database {m_DB.Database} on {m_DB.DataSource}:\n" + "GetArtikel - " + E.Message);
                    retVal = -1;
                }
                finally
                {
                    if (null != reader)
                        reader.Close();
                }
                retry++;
            }

            // Debug info if retried
            if (retVal < 0)
            {
                // After all attempts fail, the last exception text replaces the per-attempt
                // message.
                m_LastError = $"Tried to load article XML {retry} time in vain.";
                if (null != retryException)
                {
                    m_LastError += " Exception: " + retryException.Message;
                }
            }
            else if (1 < retry)
            {
                Debug.WriteLine($"Needed {retry} times to successfully read article XML (ID = {ID}).");
            }

            return retVal;
        }

        /// <summary>
        /// Gets the versions of the artikel identified by article number using the given context (articleNumbers, matrixVersion).
        /// NOTE: This can be and early part of a process to get version and EOL status of an artikel number list.
        /// </summary>
        /// <param name="articleNumbers"></param>
        /// <param name="matrixVersion"></param>
        /// <returns></returns>
        public List<Tuple<UInt32, System.Version>> GetArtikelVersions(string articleNumbers, string matrixVersion)
        {
            List<Tuple<UInt32, System.Version>> articleVersions = null;

            if (Activate())
            {
                // Create command.
                SqlCommand cmd = new SqlCommand();

                // Create stored procedure invoke.
                cmd.Connection = m_DB;
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = "SP_GetLatestVersions";

                // Create input parameter.
                cmd.Parameters.Add("@ArticleList", SqlDbType.Text).Value = articleNumbers == null ? "" : articleNumbers;
                cmd.Parameters.Add("@MatrixVersion", SqlDbType.Text).Value = matrixVersion == null ? "" : matrixVersion;

                SqlDataReader reader = null;

                try
                {
                    // Clear error buffer
                    m_LastError = "";

                    // Add parameters and execute query
                    reader = cmd.ExecuteReader(CommandBehavior.CloseConnection);

                    // With no rows the method returns null, the same as on error.
                    if (reader.HasRows)
                    {
                        articleVersions = new List<Tuple<UInt32, System.Version>>();

                        const string numberColumnName = "Number";
                        const string versionColumnName = "Version";

                        int ordinalNumber = reader.GetOrdinal(numberColumnName);
                        int ordinalVersion = reader.GetOrdinal(versionColumnName);

                        Type fieldTypeNumber = reader.GetFieldType(ordinalNumber);
                        Type fieldTypeVersion = reader.GetFieldType(ordinalVersion);

                        // These asserts only run in debug builds. In release, a wrong column type
                        // surfaces as a cast exception in the read loop.
                        Debug.Assert(typeof(int) == fieldTypeNumber,
                            $"Wrong type in column {ordinalNumber} '{numberColumnName}' of result set from stored procedure 'SP_GetLatestVersions'. It should be Int32, but it's {fieldTypeNumber}");
                        Debug.Assert(typeof(string) == fieldTypeVersion,
                            $"Wrong type in column {ordinalVersion} '{versionColumnName}' of result set from stored procedure 'SP_GetLatestVersions'. It should be String, but it's {fieldTypeVersion}");

                        while (reader.Read())
                        {
                            SqlInt32 artNum = reader.GetSqlInt32(ordinalNumber);
                            // A NULL article number becomes -1, which the cast below turns into
                            // 4294967295.
                            int artNr = artNum.IsNull ? -1 : artNum.Value;

                            SqlString artVer = reader.GetSqlString(ordinalVersion);
                            // A NULL version gives a null Version object in the tuple, and callers
                            // must handle that.
                            System.Version articleVersion = artVer.IsNull ? null : new System.Version(artVer.Value);

                            articleVersions.Add(new Tuple<uint, System.Version>((UInt32)artNr, articleVersion));
                        }
                    }
                }
                catch (Exception E)
                {
                    //
                    // Something goes wrong while writing
                    //
                    m_LastError = string.Format($"Database {m_DB.Database} on {m_DB.DataSource}:\n" + "GetArtikelVersions - " + E.Message);
                }
                finally
                {
                    if (null != reader)
                        reader.Close();
                }
            }

            return articleVersions;
        }

        //--- GetFluidsOverview ---------------------------------------------------
        /// <summary>
        /// Gets surmmary data on stored fluids.
        /// </summary>
        /// <param name="glycolId">ID of a specific fluid; negative value to retreive all</param>
        /// <returns>List of fluid data records - in case of error the list is null.</returns>
        public List<FluidInfo> GetFluidsOverview(int glycolId = -1)
        {
            // null means error or no connection, and an empty list means no fluids matched.
            List<FluidInfo> fluids = null;

            if (Activate())
            {
                // Create command.
                SqlCommand cmd = new SqlCommand();

                // Create stored procedure invoke.
                cmd.Connection = m_DB;
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = "SP_GetFluidsOverview";

                // Create input parameter.
                if (0 <= glycolId)
                    cmd.Parameters.Add("@FluidID", SqlDbType.Int).Value = glycolId;

                SqlDataReader reader = null;

                try
                {
                    // Clear error buffer
                    m_LastError = "";

                    // Add parameters and execute query
                    reader = cmd.ExecuteReader(CommandBehavior.CloseConnection);

                    // The list is created before any row is read, so an empty result gives an
                    // empty list, while an error gives null.
                    fluids = new List<FluidInfo>();

                    if (reader.HasRows)
                    {
                        const string cIdColumnName = "ID";
                        const string cNameColumnName = "Name";
                        const string cDisplayColumnName = "Display";
                        const string cManufacturerColumnName = "Manufacturer";
                        const string cCustomerColumnName = "Customer";
                        const string cDensityColumnName = "Density";
                        const string cHeatCapacityColumnName = "HeatCapacity";
                        const string cFactor_HeatCapacityToWhColumnName = "Factor_HeatCapacityToWh";
                        const string cFactor_DensityTo_kg_dm3Name = "Factor_DensityTo_kg_dm3";
                        const string cMinConcentrationColumnName = "MinConcentration";
                        const string cMaxConcentrationColumnName = "MaxConcentration";
                        const string cMaxTemperatureColumnName = "MaxTemperature";
                        const string cDegreeDensityCColumnName = "DegreeDensityC";
                        const string cDegreeDensityTColumnName = "DegreeDensityT";
                        const string cDegreeEnthalpyCColumnName = "DegreeEnthalpyC";
                        const string cDegreeEnthalpyTName = "DegreeEnthalpyT";
                        const string cDegreeFreezingCColumnName = "DegreeFreezingC";
                        const string cCreatedColumnName = "Created";
                        const string cAuthorColumnName = "Author";

                        int ordinalId = reader.GetOrdinal(cIdColumnName);
                        int ordinalName = reader.GetOrdinal(cNameColumnName);
                        int ordinalDisplay = reader.GetOrdinal(cDisplayColumnName);
                        int ordinalManufacturer = reader.GetOrdinal(cManufacturerColumnName);
                        int ordinalCustomer = reader.GetOrdinal(cCustomerColumnName);
                        int ordinalDensity = reader.GetOrdinal(cDensityColumnName);
                        int ordinalHeatCap = reader.GetOrdinal(cHeatCapacityColumnName);
                        int ordinalMinConc = reader.GetOrdinal(cMinConcentrationColumnName);
                        int ordinalMaxConc = reader.GetOrdinal(cMaxConcentrationColumnName);
                        int ordinalMaxTempC = reader.GetOrdinal(cMaxTemperatureColumnName);
                        int ordinalDegDCs = reader.GetOrdinal(cDegreeDensityCColumnName);
                        int ordinalDegDTs = reader.GetOrdinal(cDegreeDensityTColumnName);
                        int ordinalDegECs = reader.GetOrdinal(cDegreeEnthalpyCColumnName);
                        int ordinalDegETs = reader.GetOrdinal(cDegreeEnthalpyTName);
                        int ordinalDegFCs = reader.GetOrdinal(cDegreeFreezingCColumnName);
                        int ordinalCreated = reader.GetOrdinal(cCreatedColumnName);
                        int ordinalAauthor = reader.GetOrdinal(cAuthorColumnName);

                        Type fieldTypeId = reader.GetFieldType(ordinalId);
                        Type fieldTypeName = reader.GetFieldType(ordinalName);
                        Type fieldTypeDisplay = reader.GetFieldType(ordinalDisplay);
                        Type fieldTypeManuf = reader.GetFieldType(ordinalManufacturer);
                        Type fieldTypeCustomer = reader.GetFieldType(ordinalCustomer);
                        Type fieldTypeDensity = reader.GetFieldType(ordinalDensity);
                        Type fieldTypeHeatCap = reader.GetFieldType(ordinalHeatCap);
                        Type fieldTypeMinConc = reader.GetFieldType(ordinalMinConc);
                        Type fieldTypeMaxConc = reader.GetFieldType(ordinalMaxConc);
                        Type fieldTypeMaxTempC = reader.GetFieldType(ordinalMaxTempC);
                        Type fieldTypeDegDCs = reader.GetFieldType(ordinalDegDCs);
                        Type fieldTypeDegDTs = reader.GetFieldType(ordinalDegDTs);
                        Type fieldTypeDegECs = reader.GetFieldType(ordinalDegECs);
                        Type fieldTypeDegETs = reader.GetFieldType(ordinalDegETs);
                        Type fieldTypeDegFCs= reader.GetFieldType(ordinalDegFCs);
                        Type fieldTypeCreated = reader.GetFieldType(ordinalCreated);
                        Type fieldTypeAuthor = reader.GetFieldType(ordinalAauthor);

                        Debug.Assert(typeof(int) == fieldTypeId, $"Wrong type in column {ordinalId} '{cIdColumnName}' of result set from stored procedure '{cmd.CommandText}'. It should be Int32, but it's {fieldTypeId}");
                        Debug.Assert(typeof(string) == fieldTypeName, $"Wrong type in column {ordinalName} '{cNameColumnName}' of result set from stored procedure '{cmd.CommandText}'. It should be String, but it's {fieldTypeName}");
                        Debug.Assert(typeof(string) == fieldTypeDisplay, $"Wrong type in column {ordinalDisplay} '{cDisplayColumnName}' of result set from stored procedure '{cmd.CommandText}'. It should be String, but it's {fieldTypeDisplay}");
                        Debug.Assert(typeof(string) == fieldTypeManuf, $"Wrong type in column {ordinalManufacturer} '{cManufacturerColumnName}' of result set from stored procedure '{cmd.CommandText}'. It should be String, but it's {fieldTypeManuf}");
                        Debug.Assert(typeof(string) == fieldTypeCustomer, $"Wrong type in column {ordinalCustomer} '{cCustomerColumnName}' of result set from stored procedure '{cmd.CommandText}'. It should be String, but it's {fieldTypeCustomer}");
                        Debug.Assert(typeof(string) == fieldTypeDensity, $"Wrong type in column {ordinalDensity} '{cDensityColumnName}' of result set from stored procedure '{cmd.CommandText}'. It should be String, but it's {fieldTypeDensity}");
                        Debug.Assert(typeof(string) == fieldTypeHeatCap, $"Wrong type in column {ordinalHeatCap} '{cHeatCapacityColumnName}' of result set from stored procedure '{cmd.CommandText}'. It should be String, but it's {fieldTypeHeatCap}");
                        Debug.Assert(typeof(double) == fieldTypeMinConc, $"Wrong type in column {ordinalMinConc} '{cMinConcentrationColumnName}' of result set from stored procedure '{cmd.CommandText}'. It should be Double, but it's {fieldTypeMinConc}");
                        Debug.Assert(typeof(double) == fieldTypeMaxConc, $"Wrong type in column {ordinalMaxConc} '{cMaxConcentrationColumnName}' of result set from stored procedure '{cmd.CommandText}'. It should be Double, but it's {fieldTypeMaxConc}");
                        Debug.Assert(typeof(double) == fieldTypeMaxTempC, $"Wrong type in column {ordinalMaxTempC} '{cMaxTemperatureColumnName}' of result set from stored procedure '{cmd.CommandText}'. It should be Double, but it's {fieldTypeMaxTempC}");
                        Debug.Assert(typeof(int) == fieldTypeDegDCs, $"Wrong type in column {ordinalDegDCs} '{cDegreeDensityCColumnName}' of result set from stored procedure '{cmd.CommandText}'. It should be Int32, but it's {fieldTypeDegDCs}");
                        Debug.Assert(typeof(int) == fieldTypeDegDTs, $"Wrong type in column {ordinalDegDTs} '{cDegreeDensityTColumnName}' of result set from stored procedure '{cmd.CommandText}'. It should be Int32, but it's {fieldTypeDegDTs}");
                        Debug.Assert(typeof(int) == fieldTypeDegECs, $"Wrong type in column {ordinalDegECs} '{cDegreeEnthalpyCColumnName}' of result set from stored procedure '{cmd.CommandText}'. It should be Int32, but it's {fieldTypeDegECs}");
                        Debug.Assert(typeof(int) == fieldTypeDegETs, $"Wrong type in column {ordinalDegETs} '{cDegreeEnthalpyTName}' of result set from stored procedure '{cmd.CommandText}'. It should be Int32, but it's {fieldTypeDegETs}");
                        Debug.Assert(typeof(int) == fieldTypeDegFCs, $"Wrong type in column {ordinalDegFCs} '{cDegreeFreezingCColumnName}' of result set from stored procedure '{cmd.CommandText}'. It should be Int32, but it's {fieldTypeDegFCs}");
                        Debug.Assert(typeof(DateTime) == fieldTypeCreated, $"Wrong type in column {ordinalCreated} '{cCreatedColumnName}' of result set from stored procedure '{cmd.CommandText}'. It should be DateTime, but it's {fieldTypeCreated}");
                        Debug.Assert(typeof(string) == fieldTypeAuthor, $"Wrong type in column {ordinalAauthor} '{cAuthorColumnName}' of result set from stored procedure '{cmd.CommandText}'. It should be String, but it's {fieldTypeAuthor}");

                        while (reader.Read())
                        {
                            SqlInt32 idVal = reader.GetSqlInt32(ordinalId);
                            // A NULL ID becomes -1, the same value the default FluidInfo
                            // constructor uses for "not initialized".
                            int id = idVal.IsNull ? -1 : idVal.Value;

                            SqlString nameVal = reader.GetSqlString(ordinalName);
                            string name = nameVal.IsNull ? null : nameVal.Value;

                            SqlString displayVal = reader.GetSqlString(ordinalDisplay);
                            string display = displayVal.IsNull ? null : displayVal.Value;

                            SqlString customerVal = reader.GetSqlString(ordinalCustomer);
                            string customer = customerVal.IsNull ? null : customerVal.Value;

                            SqlString manufacturerVal = reader.GetSqlString(ordinalManufacturer);
                            string manufacturer = manufacturerVal.IsNull ? null : manufacturerVal.Value;

                            SqlInt32 degDCsVal = reader.GetSqlInt32(ordinalDegDCs);
                            int degDCs = degDCsVal.IsNull ? -1 : degDCsVal.Value;

                            SqlInt32 degDTsVal = reader.GetSqlInt32(ordinalDegDTs);
                            int degDTs = degDTsVal.IsNull ? -1 : degDTsVal.Value;

                            SqlInt32 degECsVal = reader.GetSqlInt32(ordinalDegECs);
                            int degECs = degECsVal.IsNull ? -1 : degECsVal.Value;

                            SqlInt32 degETsVal = reader.GetSqlInt32(ordinalDegETs);
                            int degETs = degETsVal.IsNull ? -1 : degETsVal.Value;

                            SqlInt32 degFCsVal = reader.GetSqlInt32(ordinalDegFCs);
                            int degFCs = degFCsVal.IsNull ? -1 : degFCsVal.Value;

                            SqlDouble minConcVal = reader.GetSqlDouble(ordinalMinConc);
                            double minConc = minConcVal.IsNull ? (double)0 : minConcVal.Value;

                            SqlDouble maxConcVal = reader.GetSqlDouble(ordinalMaxConc);
                            double maxConc = maxConcVal.IsNull ? (double)0 : maxConcVal.Value;

                            SqlDouble maxTempVal = reader.GetSqlDouble(ordinalMaxTempC);
                            double maxTemp = maxTempVal.IsNull ? (double)0 : maxTempVal.Value;

                            SqlDateTime createdVal = reader.GetSqlDateTime(ordinalCreated);
                            // A NULL creation time is replaced by the current local time, so such
                            // records look newly created.
                            DateTime created = createdVal.IsNull ? DateTime.Now : createdVal.Value;

                            SqlString authorVal = reader.GetSqlString(ordinalAauthor);
                            string author = authorVal.IsNull ? null : authorVal.Value;

                            SqlString inpuDensityVal = reader.GetSqlString(ordinalDensity);
                            string inputDensityUnit = inpuDensityVal.IsNull ? null : inpuDensityVal.Value;

                            SqlString inpuHeatCapVal = reader.GetSqlString(ordinalHeatCap);
                            string inputHeatCapUnit = inpuHeatCapVal.IsNull ? null : inpuHeatCapVal.Value;

                            fluids.Add(new FluidInfo(id, name, display, customer, manufacturer, inputDensityUnit, inputHeatCapUnit, degDCs, degDTs, degECs, degETs, degFCs, minConc, maxConc, maxTemp, created, author));
                        }
                    }
                }
                catch (Exception E)
                {
                    //
                    // Something goes wrong while writing
                    //
                    m_LastError = string.Format($"{System.Reflection.MethodBase.GetCurrentMethod().Name} ({cmd?.CommandText})\n" +
                        $"Database {m_DB?.Database} on {m_DB?.DataSource}:\n" +
                        $"{E.GetType()}: {E.Message}");
                    fluids = null;
                }
                finally
                {
                    if (null != reader)
                        reader.Close();
                }
            }

            return fluids;
        }

        //--- GetMatrixVersion() --------------------------------------------------------
        /// <summary>
        /// <b>DEPRECATED</b>: Gets latest matrix version from server.
        /// </summary>
        /// <param name="matrixId">Matrix database ID for version</param>
        /// <param name="version">Matrix version information on success, otherwise null</param>
        /// <returns>True on success otherwise false</returns>
            [EditorBrowsable(EditorBrowsableState.Never), Obsolete("Don't use! Will be replaced in future.", false)]
        public bool GetMatrixVersion(out int matrixId, out string version)
        {
            bool retVal = false;
            const string dbProcedureName = "SP_GetMatrixVersion";

            matrixId = -1;
            version = null;

            if (Activate())
            {
                // Create command.
                SqlCommand cmd = new SqlCommand();

                // Create stored procedure invoke.
                cmd.Connection = m_DB;
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = dbProcedureName;

                SqlDataReader reader = null;

                try
                {
                    // Clear error buffer
                    m_LastError = "";

                    // Add parameters and execute query
                    reader = cmd.ExecuteReader(CommandBehavior.CloseConnection);

                    if (reader.HasRows)
                    {
                        const string cVersionColumnName = "Version";

                        int ordinalVersion = reader.GetOrdinal(cVersionColumnName);

                        Type fieldTypeVersion = reader.GetFieldType(ordinalVersion);

                        Debug.Assert(typeof(string) == fieldTypeVersion,
                            $"Wrong type in column {ordinalVersion} '{cVersionColumnName}' of result set from stored procedure '{dbProcedureName}'. It should be String, but it's {fieldTypeVersion}");

                        const string cMatrixIdColumnName = "ID";

                        int ordinalMatrixId = reader.GetOrdinal(cMatrixIdColumnName);

                        Type fieldTypeMatrixId = reader.GetFieldType(ordinalMatrixId);

                        Debug.Assert(typeof(int) == fieldTypeMatrixId,
                            $"Wrong type in column {ordinalMatrixId} '{cMatrixIdColumnName}' of result set from stored procedure '{dbProcedureName}'. It should be String, but it's {fieldTypeMatrixId}");

                        // Only the first row is used.
                        if (reader.Read())
                        {
                            // A NULL version or ID throws SqlNullValueException and ends in the
                            // catch, with retVal false.
                            version = reader.GetSqlString(ordinalVersion).Value;

                            matrixId = reader.GetSqlInt32(ordinalMatrixId).Value;

                            retVal = true;
                        }
                    }
                }
                catch (Exception E)
                {
                    //
                    // Something goes wrong while retrieving the data.
                    //
                    m_LastError = string.Format($"Database {m_DB.Database} on {m_DB.DataSource}:\n" +
                        $"{dbProcedureName} - " + E.Message);
                }
                finally
                {
                    if (null != reader)
                        reader.Close();
                }
            }

            return retVal;
        }

        //--- GetMatrixVersions -----------------------------------------------
        /// <summary>
        /// Gets a list of known matrix versions.
        /// </summary>
        /// <returns>On success it returns full list of available versions in descending order, otherwise null.</returns>
        public List<Tuple<Int32, string>> GetMatrixVersions()
        {
            List<Tuple<Int32, string>> versions = null;

            if (Activate())
            {
                // Create command.
                SqlCommand cmd = new SqlCommand();

                // Create stored procedure invoke.
                cmd.Connection = m_DB;
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = "SP_GetMatrixVersions";

                SqlDataReader reader = null;

                try
                {
                    // Clear error buffer
                    m_LastError = "";

                    // Add parameters and execute query
                    reader = cmd.ExecuteReader(CommandBehavior.CloseConnection);

                    if (reader.HasRows)
                    {
                        versions = new List<Tuple<Int32, string>>();


                        const string versionColumnName = "Version";

                        int ordinalVersion = reader.GetOrdinal(versionColumnName);

                        Type fieldTypeVersion = reader.GetFieldType(ordinalVersion);

                        Debug.Assert(typeof(string) == fieldTypeVersion,
                            $"Wrong type in column {ordinalVersion} '{versionColumnName}' of result set from stored procedure 'SP_GetLatestVersions'. It should be String, but it's {fieldTypeVersion}");

                        const string idColumnName = "ID";

                        int ordinalId = reader.GetOrdinal(idColumnName);

                        Type fieldTypeId = reader.GetFieldType(ordinalId);

                        Debug.Assert(typeof(Int32) == fieldTypeId,
                            $"Wrong type in column {ordinalId} '{idColumnName}' of result set from stored procedure 'SP_GetLatestVersions'. It should be String, but it's {fieldTypeId}");

                        // Rows are taken in the order the stored procedure returns them. NULL in
                        // either column throws SqlNullValueException and ends in the catch with
                        // the list left partly filled.
                        while (reader.Read())
                        {
                            string version = reader.GetSqlString(ordinalVersion).Value;

                            Int32 id = reader.GetSqlInt32(ordinalId).Value;

                            versions.Add(new Tuple<Int32, string>(id, version));
                        }
                    }
                }
                catch (Exception E)
                {
                    //
                    // Something goes wrong while writing
                    //
                    m_LastError = string.Format($"Database {m_DB.Database} on {m_DB.DataSource}:\n" + "GetMatrixVersions - " + E.Message);
                }
                finally
                {
                    if (null != reader)
                        reader.Close();
                }
            }

            return versions;
        }

        //--- GetMatrixXml ---------------------------------------------------------
        /// <summary>
        /// Gets LATEST (!!!) matrix version from server.
        /// matrixId contains id in database of the store matrix version.
        /// </summary>
        /// <param name="xml">Matrix on success, otherwise null</param>
        /// <param name="matrixVersion"></param>
        /// <returns>True on success otherwise false</returns>
        public bool GetMatrixXml(out string xml, string matrixVersion = "")
        {
            int matrixId = -1;
            // -1 means that no specific ID is requested, so @RequestedID is left out below.
            return GetMatrixXml(ref matrixId, out xml, matrixVersion);
        }

        /// <summary>
        /// Gets matrix for given ID or, if no ID is provided, latest version from server raw XML string.
        /// matrixId contains id in database of the matrix.
        /// </summary>
        /// <param name="matrixId">ID of the matrix in database</param>
        /// <param name="xml">Matrix on success, otherwise null</param>
        /// <param name="matrixVersion"></param>
        /// <returns>True on success otherwise false</returns>
        public bool GetMatrixXml(ref int matrixId, out string xml, string matrixVersion = "")
        {
            bool retVal = false;
            xml = "";

            if (Activate())
            {
                // Create command.
                SqlCommand cmd = new SqlCommand();

                // Create stored procedure invoke.
                cmd.Connection = m_DB;
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = "SP_Load_FirmwareMatrix";

                cmd.Parameters.Add("@MatrixID", SqlDbType.Int).Direction = ParameterDirection.Output;
                cmd.Parameters.Add("@Data", SqlDbType.Xml).Direction = ParameterDirection.Output;

                // Create input parameter.
                cmd.Parameters.Add("@MatrixVersion", SqlDbType.Text).Value = matrixVersion == null ? "" : matrixVersion;

                // @RequestedID is sent only for a non-negative ID, so a negative ID asks for the
                // version given by @MatrixVersion, or the latest one.
                if (0 <= matrixId)
                    cmd.Parameters.Add("@RequestedID", SqlDbType.Int).Value = matrixId;


                SqlDataReader reader = null;

                try
                {
                    // Clear error buffer
                    m_LastError = "";

                    // Add parameters and execute query
                    reader = cmd.ExecuteReader(CommandBehavior.CloseConnection);

                    // A missing or NULL output ID becomes -1, which the check below treats as
                    // failure.
                    matrixId = cmd.Parameters["@MatrixID"].SqlValue is SqlInt32 && !((SqlInt32)cmd.Parameters["@MatrixID"].SqlValue).IsNull ? (int)((SqlInt32)cmd.Parameters["@MatrixID"].SqlValue) : -1;

                    xml = cmd.Parameters["@Data"].SqlValue is SqlXml && !((SqlXml)cmd.Parameters["@Data"].SqlValue).IsNull ? ((SqlXml)cmd.Parameters["@Data"].SqlValue).Value : "";

                    // Success requires both a valid ID and non-empty XML.
                    if (0 <= matrixId && !String.IsNullOrEmpty(xml))
                    {
                        retVal = true;
                    }
                    else
                    {
                        m_LastError = string.Format($"Database {m_DB.Database} on {m_DB.DataSource}:\n" + "Failed to load matrix!");
                    }
                }
                catch (Exception E)
                {
                    //
                    // Something goes wrong while writing
                    //
                    m_LastError = string.Format($"Database {m_DB.Database} on {m_DB.DataSource}:\n" + "GetMatrixXml - " + E.Message);
                }
                finally
                {
                    if (null != reader)
                        reader.Close();
                }
            }

            return retVal;
        }

        //--- GetMatrixId -----------------------------------------------------
        /// <summary>
        /// Obtain id of given matrix version from server.
        /// </summary>
        /// <param name="matrixId">ID of the matrix in database</param>
        /// <param name="matrixVersion">Matrix version</param>
        /// <returns>True on success otherwise false</returns>
        public bool GetMatrixId(out int matrixId, string matrixVersion = "")
        {
            bool retVal = false;

            matrixId = -1;

            if (Activate())
            {
                // Create command.
                SqlCommand cmd = new SqlCommand();

                // Create stored procedure invoke.
                cmd.Connection = m_DB;
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = "SP_Get_MatrixId";

                cmd.Parameters.Add("@MatrixID", SqlDbType.Int).Direction = ParameterDirection.Output;

                // Create input parameter.
                cmd.Parameters.Add("@MatrixVersion", SqlDbType.Text).Value = matrixVersion == null ? "" : matrixVersion;

                SqlDataReader reader = null;

                try
                {
                    // Clear error buffer
                    m_LastError = "";

                    // Add parameters and execute query
                    reader = cmd.ExecuteReader(CommandBehavior.CloseConnection);

                    // As in GetMatrixXml, a NULL or missing output ID becomes -1 and counts as
                    // failure.
                    matrixId = cmd.Parameters["@MatrixID"].SqlValue is SqlInt32 && !((SqlInt32)cmd.Parameters["@MatrixID"].SqlValue).IsNull ? (int)((SqlInt32)cmd.Parameters["@MatrixID"].SqlValue) : -1;

                    if (0 <= matrixId)
                    {
                        retVal = true;
                    }
                    else
                    {
                        m_LastError = string.Format($"Database {m_DB.Database} on {m_DB.DataSource}:\n" + "Failed to get matrix ID!");
                    }
                }
                catch (Exception E)
                {
                    //
                    // Something goes wrong while getting the id
                    //
                    m_LastError = string.Format($"Database {m_DB.Database} on {m_DB.DataSource}:\n" + "GetMatrixId - " + E.Message);
                }
                finally
                {
                    if (null != reader)
                        reader.Close();
                }
            }

            return retVal;
        }

        //--- GetCurrentUser() --------------------------------------------------
        /// <summary>
        /// Gets current active user from SQL server.
        /// </summary>
        /// <returns>User name on success; otherwise null</returns>
            [EditorBrowsable(EditorBrowsableState.Never)]
        public string GetCurrentUser()
        {
            string user = "";

            if (false == Activate())
            {
                return null;
            }

            //
            // Create command.
            //
            SqlCommand cmd = new SqlCommand();

            //
            // Create stored procedure invoke.
            //
            cmd.Connection = m_DB;
            cmd.CommandType = CommandType.Text;
            // CURRENT_USER returns the database user name mapped to the Windows login, which is
            // not necessarily the Windows account name.
            cmd.CommandText = $"SELECT CURRENT_USER AS UID;";

            SqlDataReader reader = null;

            try
            {
                // Clear error buffer
                m_LastError = "";

                // Add parameters and execute query
                reader = cmd.ExecuteReader(CommandBehavior.CloseConnection);

                if (reader.Read())
                {
                    user = reader.GetString(0);
                }
            }
            catch (Exception E)
            {
                //
                // Something goes wrong while writing
                //
                m_LastError = string.Format($"Database {m_DB.Database} on {m_DB.DataSource}:\n" + "GetCurrentUser - " + E.Message);
                user = null;
            }
            finally
            {
                if (null != reader)
                    reader.Close();
            }

            return user;
        }

        //--- CheckApplication() --------------------------------------------------
        /// <summary>
        /// Checks on the SQL server whether the given application version is accepted.
        /// </summary>
        /// <param name="version">Version of the calling application.</param>
        /// <param name="required">Gets the required application version.</param>
        /// <returns>True if the server returns a non-zero value; otherwise false</returns>
            [EditorBrowsable(EditorBrowsableState.Never)]
        public bool CheckApplication(string version, out string required)
        {
            bool retVal = false;
            required = "";

            if (false == Activate())
            {
                return retVal;
            }

            //
            // Create command.
            //
            SqlCommand cmd = new SqlCommand();

            //
            // Create stored procedure invoke.
            //
            cmd.Connection = m_DB;
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.CommandText = "SP_CheckApplication";

            //
            // Create input parameter.
            //
            cmd.Parameters.Add("@AppVersion", SqlDbType.NVarChar, 20).Value = version; // Input

            // Return
            cmd.Parameters.Add("@RequiredVersion", SqlDbType.NVarChar, 20).Direction = ParameterDirection.Output;
            // The return value of the stored procedure decides acceptance. Any non-zero value
            // counts as accepted, and NULL counts as rejected.
            cmd.Parameters.Add("@ReturnValue", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;

            SqlDataReader reader = null;

            try
            {
                // Clear error buffer
                m_LastError = "";

                // Add parameters and execute query
                reader = cmd.ExecuteReader(CommandBehavior.CloseConnection);

                // Return value texts
                required = cmd.Parameters["@RequiredVersion"].SqlValue is SqlString && !((SqlString)cmd.Parameters["@RequiredVersion"].SqlValue).IsNull ? ((SqlString)cmd.Parameters["@RequiredVersion"].SqlValue).Value : "";

                // Return Value
                int returnValue = cmd.Parameters["@ReturnValue"].SqlValue is SqlInt32 && !((SqlInt32)cmd.Parameters["@ReturnValue"].SqlValue).IsNull ? (int)((SqlInt32)cmd.Parameters["@ReturnValue"].SqlValue) : 0;

                // Convert to bool expected in return value
                retVal = (returnValue != 0);
            }
            catch (Exception E)
            {
                //
                // Something goes wrong while writing
                //
                m_LastError = string.Format($"Database {m_DB.Database} on {m_DB.DataSource}:\n" + "CheckApplication - " + E.Message);
            }
            finally
            {
                if (null != reader)
                    reader.Close();
            }

            return retVal;
        }

        //--- DebugSQL() --------------------------------------------------
        /// <summary>
        /// Executes an arbitrary SQL query on the database connection. 
        /// This method should only be used for debugging purpose and is not intended for use in production code.
        /// </summary>
        /// <returns>Returns report on success, otherwise null</returns>
            [EditorBrowsable(EditorBrowsableState.Never)]
        public string DebugSQL(string sql)
        {
            string result = "";
            // The error text is cleared before Activate(), so a connection failure leaves it empty
            // unless OpenDB sets a message.
            m_LastError = "";

            if (false == Activate())
            {
                return null;
            }

            //
            // Create command.
            //
            SqlCommand cmd = new SqlCommand();

            //
            // Create stored procedure invoke.
            //
            cmd.Connection = m_DB;
            cmd.CommandType = CommandType.Text;
            cmd.CommandText = sql;


            SqlDataReader reader = null;

            try
            {
                // Clear error buffer
                m_LastError = "";

                // Add parameters and execute query
                reader = cmd.ExecuteReader(CommandBehavior.CloseConnection);

                List<string> resultSets = new List<string>();

                while (reader.Read())
                {
                    List<string> columns = new List<string>();
                    columns.Add("__________________________________________________________________________");

                    for (int i = 0; i < reader.FieldCount; i++)
                    {
                        String val = "";

                        // Only the listed SQL types are formatted as values. Any other type prints
                        // its type name instead of the value.
                        switch (reader.GetDataTypeName(i))
                        {
                            case "int":
                                val = reader.IsDBNull(i) ? "NULL" : reader.GetSqlInt32(i).ToString();
                                break;
                            case "nvarchar":
                            case "nchar":
                                val = reader.IsDBNull(i) ? "NULL" : reader.GetString(i).ToString();
                                break;
                            case "real":
                                val = reader.IsDBNull(i) ? "NULL" : reader.GetSqlSingle(i).ToString();
                                break;
                            case "float":
                                val = reader.IsDBNull(i) ? "NULL" : reader.GetSqlDouble(i).ToString();
                                break;
                            case "tinyint":
                                val = reader.IsDBNull(i) ? "NULL" : reader.GetSqlByte(i).ToString();
                                break;
                            case "datetime":
                                val = reader.IsDBNull(i) ? "NULL" : reader.GetSqlDateTime(i).ToString();
                                break;
                            default:
                                System.Diagnostics.Debug.WriteLine($"{i} : {reader.GetDataTypeName(i)}");
                                val = reader.IsDBNull(i) ? "NULL" : reader.GetDataTypeName(i);
                                break;
                        }

                        // Column names are padded to 40 characters and values are cut to 40
                        // characters, with line breaks replaced by spaces so each field stays on
                        // one line.
                        columns.Add(reader.GetName(i).PadRight(40) + " = " + val.Substring(0, Math.Min(40, val.Length)).Replace('\n', ' '));
                    }

                    if (0 < columns.Count)
                    {
                        // Each row becomes one entry, so the count in the report is the number of
                        // rows, not the number of result sets. Only the first result set is read.
                        resultSets.Add(String.Join($"\n", columns));
                    }
                }

                // Rows are joined with ';', and for example 2 rows give "2 result sets:" followed
                // by both blocks.
                result = $"{resultSets.Count} result set{(1 != resultSets.Count ? "s" : "")}:\n{String.Join(";", resultSets)}";
            }
            catch (Exception E)
            {
                //
                // Something goes wrong while writing
                //
                m_LastError = string.Format($"Database {m_DB.Database} on {m_DB.DataSource}:\n" + "DebugSQL - " + E.Message);
                result = null;
            }
            finally
            {
                if (null != reader)
                    reader.Close();
            }

            return result;
        }

        /// <summary>
        /// Returns 1 when a settings row was read, 0 when none exists (config then holds the
        /// defaults), and -1 on error.
        /// </summary>
        public int GetVelnefenWinConfiguration(out VelnefenWinSettings config)
        {
            int retVal = -1;
            config = null;

            if (false == Activate())
            {
                return -1;
            }

            //
            // Create command.
            //
            SqlCommand cmd = new SqlCommand();

            //
            // Create stored procedure invoke.
            //
            cmd.Connection = m_DB;
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.CommandText = "SP_GetConfiguration";

            SqlDataReader reader = null;

            try
            {
                // Clear error buffer
                m_LastError = "";

                // Add parameters and execute query
                reader = cmd.ExecuteReader();

                config = new VelnefenWinSettings();
                retVal = 0;

                // HasRows is checked before Read so that an empty result leaves retVal at 0 with
                // default settings.
                if (reader.HasRows && reader.Read())
                {
                    int ord = reader.GetOrdinal("SuperUsers");
                    // SuperUsers is read without a NULL check, so a NULL value throws and the
                    // method returns -1.
                    string users = reader.GetString(ord);

                    ord = reader.GetOrdinal("TestDeviceSN");
                    // A NULL test-device serial becomes -1, which differs from the class default 0
                    // used when no row exists.
                    int serial = (reader.IsDBNull(ord) ? -1 : reader.GetInt32(ord));

                    if (String.IsNullOrEmpty(users))
                    {
                        config.SuperUsers = null;
                    }
                    else
                    {
                        // The user list is comma-separated and not trimmed. "A, B" gives "A" and "
                        // B".
                        config.SuperUsers = users.Split(',');
                    }

                    config.TestDeviceSN = serial;

                    retVal++;
                }
            }
            catch (Exception E)
            {
                //
                // Something goes wrong while writing
                //
                m_LastError = "Database " + m_DB.Database + " on " + m_DB.DataSource + ":\n" + "GetVelnefenWinConfiguration - " + E.Message;
                retVal = -1;
            }
            finally
            {
                if (null != reader)
                    reader.Close();
            }

            return retVal;
        }

        //--- GetMatrixLabels ---------------------------------------------------
        /// <summary>
        /// Obtain matrix labels for given database ID. Labels are mainly required for 
        /// translations and are matrix version specific.
        /// </summary>
        /// <param name="matrixID"></param>
        /// <param name="xml">Serialized labels on success, otherwise null</param>
        /// <returns>Returns value >= 0 on success, otherwise a value < 0</returns>
        public int GetMatrixLabels(int matrixID, out string xml)
        {
            int retVal = -1;
            xml = "";

            if (false == Activate())
            {
                return -1;
            }

            //
            // Create command.
            //
            SqlCommand cmd = new SqlCommand();

            //
            // Create stored procedure invoke.
            //
            cmd.Connection = m_DB;
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.CommandText = "SP_Load_MatrixLabels";

            //
            // Create input parameter.
            //              
            cmd.Parameters.Add("@ID", SqlDbType.Int).Value = matrixID;

            // Create output value
            cmd.Parameters.Add("@Data", SqlDbType.Xml).Direction = ParameterDirection.Output;

            SqlDataReader reader = null;

            try
            {
                // Clear error buffer
                m_LastError = "";

                // Add parameters and execute query
                reader = cmd.ExecuteReader();

                // Check for return value
                xml = cmd.Parameters["@Data"].SqlValue is SqlXml && !((SqlXml)cmd.Parameters["@Data"].SqlValue).IsNull ? ((SqlXml)cmd.Parameters["@Data"].SqlValue).Value : "";

                // Empty or NULL XML counts as failure with a readable message.
                if (!String.IsNullOrEmpty(xml))
                {
                    retVal = 1;
                }
                else
                {
                    m_LastError = $"No labels available for matrix (ID {matrixID})!";
                }
            }
            catch (Exception E)
            {
                //
                // Something goes wrong while writing
                //
                m_LastError = string.Format($"Database {m_DB.Database} on {m_DB.DataSource}:\n" + "GetMatrixLabels - " + E.Message);
                retVal = -1;
            }
            finally
            {
                if (null != reader)
                    reader.Close();
            }

            return retVal;
        }

        //--- GetMatrixVersion() --------------------------------------------------
        /// <summary>
        /// Gets matrix version information from server for given matrix ID.
        /// </summary>
        /// <returns>Returns value >= 0 on success, otherwise a value < 0</returns>
            [EditorBrowsable(EditorBrowsableState.Never)]
        public int GetMatrixVersion(int ID, out string version)
        {
            int retVal = -1;
            version = "";

            if (false == Activate())
            {
                return -1;
            }

            //
            // Create command.
            //
            SqlCommand cmd = new SqlCommand();

            //
            // Create stored procedure invoke.
            //
            cmd.Connection = m_DB;
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.CommandText = "SP_GetMatrixVersionByID";

            //
            // Create input parameter.
            //              
            cmd.Parameters.Add("@ID", SqlDbType.Int).Value = ID;

            // Create output value
            cmd.Parameters.Add("@Version", SqlDbType.NVarChar, 10).Direction = ParameterDirection.Output;

            SqlDataReader reader = null;

            try
            {
                // Clear error buffer
                m_LastError = "";

                // Add parameters and execute query
                reader = cmd.ExecuteReader();

                // Check for return value
                version = cmd.Parameters["@Version"].SqlValue is SqlString && !((SqlString)cmd.Parameters["@Version"].SqlValue).IsNull ? ((SqlString)cmd.Parameters["@Version"].SqlValue).Value : "";

                // A negative ID is never reported as success, even if the procedure returns a
                // version.
                if (0 <= ID && !String.IsNullOrEmpty(version))
                {
                    retVal = 1;
                }
                else
                {
                    m_LastError = string.Format($"Database {m_DB.Database} on {m_DB.DataSource}:\n" + $"Failed to load matrix version for ID {ID}!");
                }
            }
            catch (Exception E)
            {
                //
                // Something goes wrong while writing
                //
                m_LastError = string.Format($"Database {m_DB.Database} on {m_DB.DataSource}:\n" + "GetMatrixVersion - " + E.Message);
                retVal = -1;
            }
            finally
            {
                if (null != reader)
                    reader.Close();
            }

            return retVal;
        }

        //--- GetDeviceSAP() --------------------------------------------
        /// <summary>
        /// Gets SAP order information from database for the given device.
        /// </summary>
        /// <param name="serialNr">Device serial particularity to get a list of SAP infos for.</param>
        /// <param name="orderNr">Device serial particularity to get a list of SAP infos for.</param>
        /// <param name="xml">Serialized device/calibrator xml (if available).</param>
        /// <returns>Returns value >= 0 on success, otherwise a value < 0</returns>
            [EditorBrowsable(EditorBrowsableState.Never)]
        public int GetDeviceSAP(uint serialNr, uint orderNr, out string xml, out DateTime stored)
        {
            int retVal = -1;
            xml = "";
            stored = DateTime.MinValue;

            if (false == Activate())
            {
                return -1;
            }

            //
            // Create command.
            //
            SqlCommand cmd = new SqlCommand();

            //
            // Create stored procedure invoke.
            //
            cmd.Connection = m_DB;
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.CommandText = "SP_LoadDeviceSAP";

            //
            // Create input parameter.
            //              
            cmd.Parameters.Add("@DeviceSN", SqlDbType.Int).Value = serialNr;
            cmd.Parameters.Add("@OrderNr", SqlDbType.Int).Value = orderNr;

            // Output values
            cmd.Parameters.Add("@DeviceSAP", SqlDbType.Xml).Direction = ParameterDirection.Output;
            cmd.Parameters.Add("@Stored", SqlDbType.DateTime).Direction = ParameterDirection.Output;

            SqlDataReader reader = null;

            try
            {
                // Clear error buffer
                m_LastError = "";

                // Add parameters and execute query
                reader = cmd.ExecuteReader();

                // Check for return value
                xml = cmd.Parameters["@DeviceSAP"].SqlValue is SqlXml && !((SqlXml)cmd.Parameters["@DeviceSAP"].SqlValue).IsNull ? ((SqlXml)cmd.Parameters["@DeviceSAP"].SqlValue).Value : "";
                stored = cmd.Parameters["@Stored"].SqlValue is SqlDateTime && !((SqlDateTime)cmd.Parameters["@Stored"].SqlValue).IsNull ? (DateTime)((SqlDateTime)cmd.Parameters["@Stored"].SqlValue) : DateTime.MinValue;

                // 0 means the call worked but no XML is stored, and -1 is kept for errors.
                retVal = (string.IsNullOrEmpty(xml) ? 0 : 1);
            }
            catch (Exception E)
            {
                //
                // Something goes wrong while writing
                //
                m_LastError = string.Format($"Database {m_DB.Database} on {m_DB.DataSource}:\n" + "GetDeviceSAP - " + E.Message);
                retVal = -1;
            }
            finally
            {
                if (null != reader)
                    reader.Close();
            }

            return retVal;
        }

        //--- GetDeviceConfiguration() ------------------------------------------------
        /// <summary>
        /// Gets device configuration coded as string for device of given serial number from the database.
        /// </summary>
        /// <param name="serialNr">Device serial particularity to get a list of SAP infos for.</param>
        /// <param name="configuration">Output - Serialized device configuration (if available).</param>
        /// <param name="remark">Output - Last remark</param>
        /// <param name="productCode">Output - Product reference code</param>
        /// <param name="articles">Output - List of article numbers</param>
        /// <param name="action">Output - Action tag</param>
        /// <param name="stored">Output - Time of first store in database</param>
        /// <param name="latest">Output - Time of latest store in database</param>
        /// <param name="configCount">Output - Number of configurations</param>
        /// <returns>Returns value >= 0 on success, otherwise a value < 0</returns>
            [EditorBrowsable(EditorBrowsableState.Never)]
        public int GetDeviceConfiguration(uint serialNr, out string configuration, out string remark, out string productCode, out string articles, out string action, out DateTime stored, out DateTime latest, out int configCount)
        {
            int retVal = -1;

            configuration = "";
            remark = "";
            productCode = "";
            articles = "";
            action = "";
            stored = DateTime.MinValue;
            latest = DateTime.MinValue;
            configCount = 0;

            if (false == Activate())
            {
                return -1;
            }

            //
            // Create command.
            //
            SqlCommand cmd = new SqlCommand();

            //
            // Create stored procedure invoke.
            //
            cmd.Connection = m_DB;
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.CommandText = "SP_LoadDeviceConfig";

            //
            // Create input parameter.
            //              
            cmd.Parameters.Add("@DeviceSN", SqlDbType.Int).Value = serialNr;

            // Output values
            cmd.Parameters.Add("@DeviceConfig", SqlDbType.NVarChar, int.MaxValue).Direction = ParameterDirection.Output;
            cmd.Parameters.Add("@Remark", SqlDbType.NVarChar, int.MaxValue).Direction = ParameterDirection.Output;
            cmd.Parameters.Add("@Code", SqlDbType.NVarChar, int.MaxValue).Direction = ParameterDirection.Output;
            cmd.Parameters.Add("@Articles", SqlDbType.NVarChar, int.MaxValue).Direction = ParameterDirection.Output;
            cmd.Parameters.Add("@Action", SqlDbType.NVarChar, int.MaxValue).Direction = ParameterDirection.Output;
            cmd.Parameters.Add("@Stored", SqlDbType.DateTime).Direction = ParameterDirection.Output;
            cmd.Parameters.Add("@Latest", SqlDbType.DateTime).Direction = ParameterDirection.Output;
            // The remaining output parameters are unbounded strings, so the text comes back
            // without being cut.
            cmd.Parameters.Add("@ConfigCount", SqlDbType.Int, int.MaxValue).Direction = ParameterDirection.Output;

            SqlDataReader reader = null;

            try
            {
                // Clear error buffer
                m_LastError = "";

                // Add parameters and execute query
                reader = cmd.ExecuteReader();

                // Check for return value
                configuration = cmd.Parameters["@DeviceConfig"].SqlValue is SqlString && !((SqlString)cmd.Parameters["@DeviceConfig"].SqlValue).IsNull ? ((SqlString)cmd.Parameters["@DeviceConfig"].SqlValue).Value : "";
                remark = cmd.Parameters["@Remark"].SqlValue is SqlString && !((SqlString)cmd.Parameters["@Remark"].SqlValue).IsNull ? ((SqlString)cmd.Parameters["@Remark"].SqlValue).Value : "";
                productCode = cmd.Parameters["@Code"].SqlValue is SqlString && !((SqlString)cmd.Parameters["@Code"].SqlValue).IsNull ? ((SqlString)cmd.Parameters["@Code"].SqlValue).Value : "";
                articles = cmd.Parameters["@Articles"].SqlValue is SqlString && !((SqlString)cmd.Parameters["@Articles"].SqlValue).IsNull ? ((SqlString)cmd.Parameters["@Articles"].SqlValue).Value : "";
                action = cmd.Parameters["@Action"].SqlValue is SqlString && !((SqlString)cmd.Parameters["@Action"].SqlValue).IsNull ? ((SqlString)cmd.Parameters["@Action"].SqlValue).Value : "";
                stored = cmd.Parameters["@Stored"].SqlValue is SqlDateTime && !((SqlDateTime)cmd.Parameters["@Stored"].SqlValue).IsNull ? (DateTime)((SqlDateTime)cmd.Parameters["@Stored"].SqlValue) : DateTime.MinValue;
                latest = cmd.Parameters["@Latest"].SqlValue is SqlDateTime && !((SqlDateTime)cmd.Parameters["@Latest"].SqlValue).IsNull ? (DateTime)((SqlDateTime)cmd.Parameters["@Latest"].SqlValue) : DateTime.MinValue;
                configCount = cmd.Parameters["@ConfigCount"].SqlValue is SqlInt32 && !((SqlInt32)cmd.Parameters["@ConfigCount"].SqlValue).IsNull ? (int)((SqlInt32)cmd.Parameters["@ConfigCount"].SqlValue) : 0;

                // As above, 0 means no configuration is stored for this serial number, and the
                // other outputs then hold their defaults.
                retVal = (string.IsNullOrEmpty(configuration) ? 0 : 1);
            }
            catch (Exception E)
            {
                //
                // Something goes wrong while writing
                //
                m_LastError = string.Format($"Database {m_DB.Database} on {m_DB.DataSource}:\n" + "GetDeviceConfiguration - " + E.Message);
                retVal = -1;
            }
            finally
            {
                if (null != reader)
                    reader.Close();
            }

            return retVal;
        }

        //--- GetDeviceSAP() --------------------------------------------
        /// <summary>
        /// Gets SAP order information from database for the given device.
        /// </summary>
        /// <param name="serialNr">Device serial particularity to get a list of SAP infos for.</param>
        /// <returns>Returns value >= 0 on success, otherwise a value < 0</returns>
        public int GetDeviceSAP(uint serialNr, out List<DeviceInfo> infos)
        {
            int retVal = -1;
            infos = null;

            if (false == Activate())
            {
                return -1;
            }

            //
            // Create command.
            //
            SqlCommand cmd = new SqlCommand();

            //
            // Create stored procedure invoke.
            //
            cmd.Connection = m_DB;
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.CommandText = "SP_LoadDeviceBySN";

            //
            // Create input parameter.
            //              
            cmd.Parameters.Add("@DeviceSN", SqlDbType.Int).Value = serialNr;

            SqlDataReader reader = null;

            try
            {
                // Clear error buffer
                m_LastError = "";

                // Add parameters and execute query
                reader = cmd.ExecuteReader();

                // The list is created before reading, so no matching rows gives an empty list with
                // 0, and an error gives null with -1.
                infos = new List<DeviceInfo>();
                retVal = 0;

                while (reader.Read())
                {
                    // Rows without a serial number are skipped and not counted in retVal.
                    if (!IsDBNull(reader, "SN"))
                    {
                        int nid = Get<SqlInt32>(reader, "ID").IsNull ? 0 : Get<SqlInt32>(reader, "ID").Value;
                        int sn = Get<SqlInt32>(reader, "SN").IsNull ? 0 : Get<SqlInt32>(reader, "SN").Value;
                        int orderNr = Get<SqlInt32>(reader, "Order").IsNull ? 0 : Get<SqlInt32>(reader, "Order").Value;
                        DateTime stored = Get<SqlDateTime>(reader, "Stored").IsNull ? DateTime.MinValue : Get<SqlDateTime>(reader, "Stored").Value;
                        string xml = Get<SqlXml>(reader, "Xml").IsNull ? "" : Get<SqlXml>(reader, "Xml").Value;
                        string matrix = Get<SqlString>(reader, "Matrix").IsNull ? "" : Get<SqlString>(reader, "Matrix").Value;
                        string remark = Get<SqlString>(reader, "Remark").IsNull ? "" : Get<SqlString>(reader, "Remark").Value;

                        infos.Add(new DeviceInfo()
                        {
                            SerialNumber = (uint)sn,
                            OrderNumber = (uint)orderNr,
                            ConfigDate = stored,
                            Remark = remark,
                            Xml = xml,
                            MatrixVersion = matrix,
                            DatabaseID = (uint)nid
                        });

                        retVal++;
                    }
                }
            }
            catch (Exception E)
            {
                //
                // Something goes wrong while writing
                //
                m_LastError = "Database " + m_DB.Database + " on " + m_DB.DataSource + ":\n" + E.Message;
                retVal = -1;
            }
            finally
            {
                if (null != reader)
                    reader.Close();
            }

            return retVal;
        }

        //--- GetDeviceList -----------------------------------------------
        /// <summary>
        /// Gets list of known devices information from database for given serial number and/or order number.
        /// Leaving serial number or order number or both (set them to zero) will return unlimited results, 
        /// possibly only limited by fetch size limit.
        /// </summary>
        /// <param name="serialNumber">Device serial particularity to get a list of SAP infos for.</param>
        /// <param name="orderNumber">Device order number particularity to get a list of SAP infos for.</param>
        /// <returns>Returns number of devices (>= 0) in list on success, otherwise a value < 0</returns>
        public int GetDeviceList(uint serialNumber, uint orderNumber, out List<DeviceInfo> infos)
        {
            int retVal = -1;
            infos = null;

            if (false == Activate())
            {
                return -1;
            }

            //
            // Create command.
            //
            SqlCommand cmd = new SqlCommand();

            //
            // Create stored procedure invoke.
            //
            cmd.Connection = m_DB;
            cmd.CommandType = CommandType.Text;
            cmd.CommandText = "SELECT * FROM GetDeviceInfo(@SerialNumber, @OrderNumber)";
            // The values are sent as BigInt so that uint values above int.MaxValue reach the
            // function unchanged. 0 leaves that filter open.
            cmd.Parameters.Add("@SerialNumber", SqlDbType.BigInt).Value = (long)serialNumber;
            cmd.Parameters.Add("@OrderNumber", SqlDbType.BigInt).Value = (long)orderNumber;

            SqlDataReader reader = null;

            try
            {
                // Clear error buffer
                m_LastError = "";

                // Add parameters and execute query
                reader = cmd.ExecuteReader();

                // Same rule here: empty list with 0 for no matches, null with -1 on error.
                infos = new List<DeviceInfo>();
                retVal = 0;

                while (reader.Read())
                {
                    // Rows with a NULL serial number are skipped. Remark and code are read without
                    // NULL checks, so a NULL there throws and the method returns -1.
                    if (!reader.IsDBNull(0))
                    {
                        int sn = reader.GetInt32(0);
                        int orderNr = reader.GetInt32(1);
                        DateTime stored = reader.GetSqlDateTime(2).IsNull ? DateTime.MinValue : reader.GetSqlDateTime(2).Value;
                        string remark = reader.GetString(3);
                        string code = reader.GetString(4);

                        infos.Add(new DeviceInfo() { SerialNumber = (uint)sn, OrderNumber = (uint)orderNr, ConfigDate = stored, Remark = remark, ProductCode = code });

                        retVal++;
                    }
                }
            }
            catch (Exception E)
            {
                //
                // Something goes wrong while writing
                //
                m_LastError = string.Format($"Database {m_DB.Database} on {m_DB.DataSource}:\n" + "GetDeviceList - " + E.Message);
                retVal = -1;
            }
            finally
            {
                if (null != reader)
                    reader.Close();
            }

            return retVal;
        }

        //--- GetReminder() --------------------------------------------
        /// <summary>
        /// Gets date when a reminder was sent (to recipient) is stored in the database.
        /// </summary>
        /// <param name="recipient">Name of the report recipient</param>
        /// <param name="latest">Gets the last data or <c>DateTime.MinValue</c> if not available on success.</param>
        /// <returns>Returns number of logged sending actions for given recipient on success, otherwise a value < 0</returns>
            [EditorBrowsable(EditorBrowsableState.Never)]
        public int GetReminder(string recipient, out DateTime latest)
        {
            int retVal = -1;
            latest = DateTime.MinValue;

            if (false == Activate())
            {
                return -1;
            }

            //
            // Create command.
            //
            SqlCommand cmd = new SqlCommand();

            //
            // Create stored procedure invoke.
            //
            cmd.Connection = m_DB;
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.CommandText = "SP_GetReminderDate";

            //
            // Create input parameter.
            //              
            cmd.Parameters.Add("@Recipient", SqlDbType.NVarChar).Value = recipient;

            SqlDataReader reader = null;

            try
            {
                // Clear error buffer
                m_LastError = "";

                // Add parameters and execute query
                reader = cmd.ExecuteReader();

                retVal = 0;

                // Check for return value
                if (reader.Read())
                {
                    int ordLatest = reader.GetOrdinal("Latest");

                    // 1 means a date was found, and 0 means no row or a NULL date, with latest
                    // left at DateTime.MinValue.
                    if (!reader.IsDBNull(ordLatest))
                    {
                        // GetSqlValue returns SqlDateTime only for datetime columns. Any other
                        // type makes the cast throw.
                        latest = ((SqlDateTime)reader.GetSqlValue(ordLatest)).Value;
                        retVal = 1;
                    }
                }
            }
        catch (Exception E)
        {
            //
            // Something goes wrong while writing
            //
            m_LastError = "Database " + m_DB.Database + " on " + m_DB.DataSource + ":\n" + E.Message;
            retVal = -1;
        }
            finally
            {
                if (null != reader)
                    reader.Close();
            }

            return retVal;
        }

        //--- GetDeviceExtra() --------------------------------------------
        /// <summary>
        /// Get all available extra data for given device.
        /// </summary>
        /// <param name="SN">Device serial no.</param>
        /// <param name="extras">Collected data from database, null if none.</param>
        /// <returns>Number of items in parameter 'extras' on success, otherwise a value < 0.</returns>
        public int GetDeviceExtra(UInt32 SN, out List<(byte, string, DateTime)> extras)
        {
            int retVal = -1;
            extras = null;

            if (false == Activate())
            {
                return -1;
            }

            //
            // Create command.
            //
            SqlCommand cmd = new SqlCommand();

            //
            // Create stored procedure invoke.
            //
            cmd.Connection = m_DB;
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.CommandText = "SP_Load_Extra";

            //
            // Create input parameter.
            //              
            cmd.Parameters.Add("@SerialNumber", SqlDbType.Int).Value = SN;

            SqlDataReader reader = null;

            try
            {
                // Clear error buffer
                m_LastError = "";

                // Add parameters and execute query
                reader = cmd.ExecuteReader();

                // Same rule here: empty list with 0 for no extras, null with -1 on error.
                extras = new List<(byte, string, DateTime)>();
                retVal = 0;

                while (reader.Read())
                {
                    // Rows with a NULL serial number are skipped.
                    if (!IsDBNull(reader, "SerialNumber"))
                    {
                        // ID and serial number are read but not returned. Only type, data and
                        // stored time reach the caller.
                        int ID = Get<SqlInt32>(reader, "ID").IsNull ? 0 : Get<SqlInt32>(reader, "ID").Value;
                        int sn = Get<SqlInt32>(reader, "SerialNumber").IsNull ? 0 : Get<SqlInt32>(reader, "SerialNumber").Value;
                        int typ = Get<SqlInt32>(reader, "Typ").IsNull ? 0 : Get<SqlInt32>(reader, "Typ").Value;
                        string data = Get<SqlString>(reader, "Data").IsNull ? "" : Get<SqlString>(reader, "Data").Value;
                        DateTime stored = Get<SqlDateTime>(reader, "Stored").IsNull ? DateTime.MinValue : Get<SqlDateTime>(reader, "Stored").Value;

                        (byte, string, DateTime) item = ((byte)typ, data, stored);
                        extras.Add(item);

                        retVal++;
                    }
                }
            }
            catch (Exception E)
            {
                //
                // Something goes wrong while writing
                //
                m_LastError = "Database " + m_DB.Database + " on " + m_DB.DataSource + ":\n" + E.Message;
                retVal = -1;
            }
            finally
            {
                if (null != reader)
                    reader.Close();
            }

            return retVal;
        }

        //--- GetFixDevice() --------------------------------------------
        /// <summary>
        /// Gets name from database for fixed, adjustable article.
        /// </summary>
        /// <param name="articleId">Article number to get a list of names for.</param>
        /// <returns>Returns value >= 0 on success, otherwise a value < 0</returns>
            [EditorBrowsable(EditorBrowsableState.Never)]
        public int GetFixDevice(string articleId, out string articleName)
        {
            int retVal = -1;
            articleName = null;

            if (false == Activate())
            {
                return -1;
            }

            //
            // Create command.
            //
            SqlCommand cmd = new SqlCommand();

            //
            // Create stored procedure invoke.
            //
            cmd.Connection = m_DB;
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.CommandText = "SP_Load_Customized";

            //
            // Create input parameter.
            //              
            cmd.Parameters.Add("@ArticleId", SqlDbType.NVarChar).Value = articleId;

            SqlDataReader reader = null;

            try
            {
                // Clear error buffer
                m_LastError = "";

                // Add parameters and execute query
                reader = cmd.ExecuteReader();

                retVal = 0;

                // Only the first record is used, and 1 is returned only when it has a name.
                if (reader.Read())
                {
                    if (!IsDBNull(reader, "Name"))
                    {
                        string name = Get<SqlString>(reader, "Name").IsNull ? "" : Get<SqlString>(reader, "Name").Value;

                        // First reocrd is good
                        articleName = name;
                        retVal++;
                    }
                }
            }
            catch (Exception E)
            {
                //
                // Something goes wrong while writing
                //
                m_LastError = "Database " + m_DB.Database + " on " + m_DB.DataSource + ":\n" + E.Message;
                retVal = -1;
            }
            finally
            {
                if (null != reader)
                    reader.Close();
            }

            return retVal;
        }

        //--- GetInfoKMS() --------------------------------------------
        /// <summary>
        /// Gets number of sealed/open keys information from database for the given article numbers.
        /// </summary>
        /// <param name="articleNumbers">Semicolon (;) separated list of article numbers.</param>
        /// <param name="infos">List of key information on success otherwise null.</param>
        /// <returns>Returns the number of entries in 'infos' on success, otherwise a value < 0</returns>
        public int GetInfoKMS(string articleNumbers, out List<KeyInfo> infos)
        {
            int retVal = -1;
            infos = null;

            if (false == Activate())
            {
                return -1;
            }

            //
            // Create command.
            //
            SqlCommand cmd = new SqlCommand();

            //
            // Create stored procedure invoke.
            //
            cmd.Connection = m_DB;
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.CommandText = "SP_Get_KMS_Keys";

            //
            // Create input parameter.
            //              
            cmd.Parameters.Add("@ArticleNumbers", SqlDbType.NVarChar).Value = articleNumbers;

            SqlDataReader reader = null;

            try
            {
                // Clear error buffer
                m_LastError = "";

                // Add parameters and execute query
                reader = cmd.ExecuteReader();

                // Same rule here: empty list with 0 for no keys, null with -1 on error.
                infos = new List<KeyInfo>();
                retVal = 0;

                while (reader.Read())
                {
                    // A negative article number from the database wraps on the cast to uint.
                    uint article = (uint)(Get<SqlInt32>(reader, "Article").IsNull ? 0 : Get<SqlInt32>(reader, "Article").Value);
                    int indicator = Get<SqlInt32>(reader, "Indicator").IsNull ? 0 : Get<SqlInt32>(reader, "Indicator").Value;
                    int typ = Get<SqlInt32>(reader, "Typ").IsNull ? 0 : Get<SqlInt32>(reader, "Typ").Value;
                    string name = Get<SqlString>(reader, "Name").IsNull ? "" : Get<SqlString>(reader, "Name").Value;
                    string note = Get<SqlString>(reader, "Note").IsNull ? "" : Get<SqlString>(reader, "Note").Value;
                    string provider = Get<SqlString>(reader, "Provider").IsNull ? "" : Get<SqlString>(reader, "Provider").Value;
                    int providerId = Get<SqlInt32>(reader, "ProviderID").IsNull ? 0 : Get<SqlInt32>(reader, "ProviderID").Value;

                    KeyInfo info = new KeyInfo(article, indicator, typ, name, note, provider, providerId);
                    infos.Add(info);

                    retVal++;
                }
            }
            catch (Exception E)
            {
                //
                // Something goes wrong while writing
                //
                m_LastError = "Database " + m_DB.Database + " on " + m_DB.DataSource + ":\n" + E.Message;
                retVal = -1;
            }
            finally
            {
                if (null != reader)
                    reader.Close();
            }

            return retVal;
        }

        //--- GetPreparedKMS() -----------------------------------------------
        /// <summary>
        /// Gets serial numbers of prepared, yet not exported key indicators.
        /// </summary>
        /// <param name="serials">The serial numbers.</param>
        /// <returns>Return the number of entries in 'serials' on sucess, otherwise a value < 0.</returns>
        public int GetPreparedKMS(out List<int> serials)
        {
            // DateTime.MinValue for both dates means no date limit, because neither parameter is
            // sent.
            return GetPreparedKMS(DateTime.MinValue, DateTime.MinValue, out serials);
        }

        /// <summary>
        /// Gets serial numbers of prepared, yet not exported key indicators, possibly limited by start and end date.
        /// </summary>
        /// <param name="from">Start date - optional, leave parameter at default value DateTime.MinValue for unlimited response.</param>
        /// <param name="until">End date - optional, leave parameter at default value DateTime.MinValue for unlimited response.</param>
        /// <param name="serials">The serial numbers.</param>
        /// <returns>Return the number of entries in 'serials' on sucess, otherwise a value < 0.</returns>
        public int GetPreparedKMS(DateTime from, DateTime until, out List<int> serials)
        {
            int retVal = -1;
            serials = null;

            if (false == Activate())
            {
                return -1;
            }

            //
            // Create command.
            //
            SqlCommand cmd = new SqlCommand();

            //
            // Create stored procedure invoke.
            //
            cmd.Connection = m_DB;
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.CommandText = "SP_Get_PreparedKMS";

            //
            // Create input parameter.
            //
            if (DateTime.MinValue != from)
            {
                cmd.Parameters.Add("@From", SqlDbType.Date).Value = from;

                if (DateTime.MinValue != until)
                {
                    cmd.Parameters.Add("@Until", SqlDbType.Date).Value = until;
                }
            }

            SqlDataReader reader = null;

            try
            {
                // Clear error buffer
                m_LastError = "";

                // Add parameters and execute query
                reader = cmd.ExecuteReader();

                serials = new List<int>();
                retVal = 0;

                while (reader.Read())
                {
                    // A NULL serial becomes 0 and is still added to the list.
                    int serial = Get<SqlInt32>(reader, "SerialNumber").IsNull ? 0 : Get<SqlInt32>(reader, "SerialNumber").Value;

                    serials.Add(serial);

                    retVal++;
                }
            }
            catch (Exception E)
            {
                //
                // Something goes wrong while writing
                //
                m_LastError = "Database " + m_DB.Database + " on " + m_DB.DataSource + ":\n" + E.Message;
                retVal = -1;
            }
            finally
            {
                if (null != reader)
                    reader.Close();
            }

            return retVal;
        }

        /// <summary>
        /// Gets all prepared, yet not exported key indicators, possibly limited by start and end date.
        /// </summary>
        /// <param name="infos">List of exportable key information on success otherwise null.</param>
        /// <returns>Returns the number of entries in 'infos' on success, otherwise a value < 0.</returns>
        public int GetExportKMS(out List<ExportKMS> infos)
        {
            // Without a start date, @IncludePrepared is not sent either, so includePrepared has no
            // effect here.
            return GetExportKMS(DateTime.MinValue, DateTime.MinValue, false, out infos);
        }

        /// <summary>
        /// Gets devices, possibly limited by start and end date, for which keys where prepared but not exported.
        /// </summary>
        /// <param name="from">Start date - optional, leave parameter at default value DateTime.MinValue for unlimited response.</param>
        /// <param name="until">End date - optional, leave parameter at default value DateTime.MinValue for unlimited response.</param>
        /// <param name="includePrepared">
        /// Option to include already prepared but not yet exported keys in the result set to be sent for export.
        /// </param>
        /// <param name="infos">List of exportable key information on success otherwise null.</param>
        /// <returns>Returns the number of entries in 'infos' on success, otherwise a value < 0.</returns>
        public int GetExportKMS(DateTime from, DateTime until, bool includePrepared, out List<ExportKMS> infos)
        {
            int retVal = -1;
            infos = null;

            if (false == Activate())
            {
                return -1;
            }

            //
            // Create command.
            //
            SqlCommand cmd = new SqlCommand();

            //
            // Create stored procedure invoke.
            //
            cmd.Connection = m_DB;
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.CommandText = "SP_Get_ExportKMS";

            //
            // Create input parameter.
            //
            if (DateTime.MinValue != from)
            {
                cmd.Parameters.Add("@From", SqlDbType.Date).Value = from;

                if (DateTime.MinValue != until)
                {
                    cmd.Parameters.Add("@Until", SqlDbType.Date).Value = until;
                }
                else
                {
                    cmd.Parameters.Add("@Until", SqlDbType.Date).Value = DBNull.Value;
                }

                // The bit is sent as 1 or 0, derived from includePrepared.
                cmd.Parameters.Add("@IncludePrepared", SqlDbType.Bit).Value = (includePrepared ? 1 : 0);
            }

            SqlDataReader reader = null;

            try
            {
                // Clear error buffer
                m_LastError = "";

                // Add parameters and execute query
                reader = cmd.ExecuteReader();

                infos = new List<ExportKMS>();
                retVal = 0;

                while (reader.Read())
                {
                    // NULL integers become 0 and NULL dates become DateTime.MinValue.
                    int id = Get<SqlInt32>(reader, "ID").IsNull ? 0 : Get<SqlInt32>(reader, "ID").Value;
                    int serial = Get<SqlInt32>(reader, "SerialNumber").IsNull ? 0 : Get<SqlInt32>(reader, "SerialNumber").Value;
                    // The indicator is taken from the column "Typ".
                    int indicator = Get<SqlInt32>(reader, "Typ").IsNull ? 0 : Get<SqlInt32>(reader, "Typ").Value;
                    string data = Get<SqlString>(reader, "Data").IsNull ? "" : Get<SqlString>(reader, "Data").Value;
                    DateTime produced = Get<SqlDateTime>(reader, "Produced").IsNull ? DateTime.MinValue : Get<SqlDateTime>(reader, "Produced").Value;
                    DateTime export = Get<SqlDateTime>(reader, "Export").IsNull ? DateTime.MinValue : Get<SqlDateTime>(reader, "Export").Value;
                    DateTime stored = Get<SqlDateTime>(reader, "Stored").IsNull ? DateTime.MinValue : Get<SqlDateTime>(reader, "Stored").Value;

                    ExportKMS info = new ExportKMS(id, serial, indicator, data, produced, export, stored);
                    infos.Add(info);

                    retVal++;
                }
            }
            catch (Exception E)
            {
                //
                // Something goes wrong while writing
                //
                m_LastError = "Database " + m_DB.Database + " on " + m_DB.DataSource + ":\n" + E.Message;
                retVal = -1;
            }
            finally
            {
                if (null != reader)
                    reader.Close();
            }

            return retVal;
        }

        //--- GetPolynomialCoefficients ---------------------------------------------------------
        /// <summary>
        /// Gets polynomial coefficients for data type and glycol from the database.
        /// </summary>
        /// <param name="fluidId">ID of fluid/glycol in the database.</param>
        /// <param name="density">List of density/correcture coefficients for input parameters temperature/concentration.</param>
        /// <param name="enthalpy">List of heat capacity/enthalpy coefficients for input parameters, see also <paramref name="density"></param>
        /// <param name="freezing">List of freezing coefficients for input concentration</param>
        /// <returns>
        /// On success it returns <c>&gt;= 0</c> which is the number of loaded sets; otherwise <c>&lt; 0</c>.
        /// </returns>
        public int GetPolynomialCoefficients(int fluidId, out List<double> density, out List<double> enthalpy, out List<double> freezing)
        {
            int retval = -1;
            int error = 0;
            density = null;
            enthalpy = null;
            freezing = null;

            SqlDataReader reader = null;

            try
            {
                // Basic check of different parameters
                int dataTypeDensity = GetDataType(GlycolDataType.DataTypeNameDensity);
                int dataTypeEnthalpy = -1;
                int dataTypeFreezing = -1;
                if (0 <= dataTypeDensity)
                {
                    dataTypeEnthalpy = GetDataType(GlycolDataType.DataTypeNameEnthalpy);
                }
                else
                {
                    error = -101;
                }
                if (0 <= dataTypeEnthalpy)
                {
                    dataTypeFreezing = GetDataType(GlycolDataType.DataTypeNameFreezing);
                }
                else
                {
                    error = -102;
                }
                // Activate() comes after the GetDataType calls because each of those calls may
                // close the connection through CommandBehavior.CloseConnection.
                if (!Activate())
                {
                    error = -1;
                }

                // Add polynomial coefficients
                if (0 == error)
                {
                    //
                    // Create command.
                    //
                    SqlCommand cmd = new SqlCommand();

                    //
                    // Create stored procedure invoke.
                    //
                    cmd.Connection = m_DB;
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.CommandText = "SP_LoadPolynomialCoefficients";

                    //
                    // Create stored procedure invoke.
                    //
                    cmd.Parameters.Add("@GlycolID", SqlDbType.Int).Value = fluidId;

                    // Clear error buffer
                    m_LastError = "";

                    // Add parameters and execute query
                    reader = cmd.ExecuteReader();

                    // With no rows, all three lists stay null and -1 is returned, so "fluid
                    // unknown" cannot be told apart from an error by the return value.
                    if (reader.HasRows)
                    {
                        density = new List<double>();
                        enthalpy = new List<double>();
                        freezing = new List<double>();

                        retval = 0;

                        // Check for return value
                        while (reader.Read())
                        {
                            // Each result row is one coefficient set. The data type ID decides
                            // which of the three lists receives the values.
                            int dataTypeId = Get<SqlInt32>(reader, "DataTypeID").IsNull ? 0 : Get<SqlInt32>(reader, "DataTypeID").Value;
                            string name = "A_0";

                            // Pass all coefficients
                            for (int index = 0; !IsDBNull(reader, name); index++, name = $"A_{index}")
                            {
                                SqlDouble coeffValue = Get<SqlDouble>(reader, name);

                                // Catch and break if data type is NULL
                                if (coeffValue.IsNull)
                                {
                                    break;
                                }

                                // Convert to number
                                double val = coeffValue.Value;

                                // Density dependend or correcture parameters?
                                if (dataTypeId == dataTypeDensity)
                                {
                                    density.Add(val);
                                }
                                else if (dataTypeId == dataTypeEnthalpy)
                                {
                                    enthalpy.Add(val);
                                }
                                else if (dataTypeId == dataTypeFreezing)
                                {
                                    freezing.Add(val);
                                }
                                else
                                {
                                    m_LastError = $"Unknown data type id ({dataTypeId}) - skipped reading coefficients for glycol (id={fluidId}).";
                                    break;
                                }
                            }
                            // retval counts rows read, not coefficients. A fluid with one density,
                            // one enthalpy and one freezing row returns 3.
                            retval++;
                        }
                    }
                }
                else
                {
                    retval = error;
                }
            }
            catch (Exception E)
            {
                //
                // Something goes wrong while writing
                //
                m_LastError = "Database " + m_DB.Database + " on " + m_DB.DataSource + ":\n" + E.Message;
                retval = -1;
            }
            finally
            {
                if (null != reader)
                    reader.Close();
            }

            return retval;
        }

        /// <summary>
        /// This casts the provider-specific value (SqlInt32, SqlString, SqlXml, ...). A column
        /// whose SQL type does not match T throws InvalidCastException, and a missing column throws
        /// IndexOutOfRangeException; both end in the caller's catch.
        /// </summary>
        private static T Get<T>(SqlDataReader reader, string column)
        {
            return (T)reader.GetSqlValue(reader.GetOrdinal(column));
        }

        /// <summary>
        /// A missing column is reported as NULL rather than thrown, so callers can probe optional
        /// columns. The probe failure is recorded in the static LastErrorStatic, not in the
        /// instance error.
        /// </summary>
        private static bool IsDBNull(SqlDataReader reader, string column)
        {
            bool val = true;

            try
            {
                val = reader.IsDBNull(reader.GetOrdinal(column));
            }
            catch (Exception E)
            {
                LastErrorStatic = $"Result set doesn't contain column '{E.Message}'.";
            }

            return val;
        }
    }
}
