using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Linq;

namespace BaseLibrary
{
    /// <summary>
    /// Provides access for MS SQL databases.
    /// </summary>
    public class SqlDatabase
    {
        #region Static properties

        public static string LastErrorStatic { get; protected set; }
        public static Exception LastExceptionStatic { get; protected set; }
        public static string LastMessageStatic { get; protected set; }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the name of the database.
        /// </summary>
        /// <value>
        /// The name of the database.
        /// </value>
        public string Name { get; set; }

        /// <summary>
        /// The server of the database
        /// </summary>
        public string Server { get; set; }

        /// <summary>
        /// The reason for the last failed operation
        /// </summary>
        public string LastErrorMessage { get; private set; }

        /// <summary>
        /// The thrown exception for the last failed operation
        /// </summary>
        public Exception LastException { get; private set; }

        /// <summary>
        /// The connection string for this database.
        /// </summary>
        public string ConnectionString { get; protected set; }

        /// <summary>
        /// The ADO.NET sql connection encapsulating a MS SQL database.
        /// </summary>
        protected SqlConnection Database { get; set; }

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="SqlDatabase"/> class.
        /// </summary>
        public SqlDatabase() : this(null, null)
        {
            // Nothing to do.
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SqlDatabase"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="server">The server.</param>
        public SqlDatabase(string name, string server)
        {
            this.Initialize(name, server);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SqlDatabase"/> class.
        /// </summary>
        /// <param name="other">The other.</param>
        public SqlDatabase(SqlDatabase other) {
            this.Copy(other);
        }

        /// <summary>
        /// Copies all relevant properties from the other object to this one.
        /// </summary>
        /// <param name="other">The other.</param>
        protected void Copy(SqlDatabase other) {
            this.Name= other.Name;
            this.Server= other.Server;
            this.ConnectionString= other.ConnectionString;
            this.Database = other.Database;
        }

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="server">The server.</param>
        /// <returns></returns>
        protected bool Initialize(string name, string server)
        {
            bool success = false;

            try
            {
                this.Name = name;
                this.Server = server;

                if (!string.IsNullOrEmpty(Name) && !string.IsNullOrEmpty(Server))
                {
                    // Create a connection string encapsulation all relevant data for the database and the server.
                    ConnectionString = "Persist Security Info=False;Integrated Security=true;Initial Catalog=" + Name + ";Server=" + Server;
                    // Create the database connection
                    Database = new SqlConnection(ConnectionString);

                    success = true;
                }
            }
            catch (Exception ex)
            {
                LastException = ex;
            }

            return success;
        }

        /// <summary>
        /// Activates this database if not activated already.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if this databse is activated; otherwise, <c>false</c>.
        /// </returns>
        public bool Activate()
        {
            if (null == Database)
                this.Initialize(Name, Server);

            return (IsOpen() || OpenDB());
        }

        /// <summary>
        /// Opens the database with the name and server information of the current database.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if the database could opened successfully; otherwise, <c>false</c>.
        /// </returns>
        public bool OpenDB()
        {
            return this.OpenDB(Name, Server);
        }

        /// <summary>
        /// Opens the database with the specified name and initialization of the specified server.
        /// </summary>
        /// <param name="database">The name of the database.</param>
        /// <param name="server">The name of the server.</param>
        /// <returns>
        ///   <c>true</c> if the database could opened successfully; otherwise, <c>false</c>.
        /// </returns>
        public bool OpenDB(string database, string server)
        {
            // assume failure
            bool Success = false;
            SqlDatabase tmpDatabase = null;

            LastErrorMessage = "";
            LastException = null;

            if (string.IsNullOrEmpty(database) || string.IsNullOrEmpty(server))
            {
                Success = this.IsOpen();
            }
            else
            {
                bool successfullyInitialized = true;

                tmpDatabase = new SqlDatabase(this);

                if (database.Equals(Name) && server.Equals(Server))
                {
                    if (null == Database)
                        successfullyInitialized = this.Initialize(database, server);
                }
                else
                {
                    if (null != Database)
                        Database.Close();

                    successfullyInitialized = this.Initialize(database, server);
                }

                try
                {
                    if (!IsOpen()) { 
                        Database.Open();
                    }

                    if (successfullyInitialized)
                    {
                        switch (Database.State)
                        {
                            case System.Data.ConnectionState.Open:
                                Success = true;
                                break;
                            case System.Data.ConnectionState.Broken:
                                LastErrorMessage = string.Format("Database {0} on {1}:\n{2}", Database.Database, Database.DataSource, "Failed to open database. Current state is 'Broken'.");
                                break;
                            case System.Data.ConnectionState.Closed:
                                LastErrorMessage = string.Format("Database {0} on {1}:\n{2}", Database.Database, Database.DataSource, "Failed to open database. Current state is 'Closed'.");
                                break;
                            case System.Data.ConnectionState.Connecting:
                                LastErrorMessage = string.Format("Database {0} on {1}:\n{2}", Database.Database, Database.DataSource, "Failed to open database. Current state is 'Connecting'.");
                                break;
                            case System.Data.ConnectionState.Executing:
                                LastErrorMessage = string.Format("Database {0} on {1}:\n{2}", Database.Database, Database.DataSource, "Failed to open database. Current state is 'Executing'.");
                                break;
                            case System.Data.ConnectionState.Fetching:
                                LastErrorMessage = string.Format("Database {0} on {1}:\n{2}", Database.Database, Database.DataSource, "Failed to open database. Current state is 'Fetching'.");
                                break;
                            case System.Data.ConnectionState.Open | System.Data.ConnectionState.Connecting:
                                break;
                            case System.Data.ConnectionState.Open | System.Data.ConnectionState.Executing:
                                break;
                            case System.Data.ConnectionState.Connecting | System.Data.ConnectionState.Executing:
                                break;
                            case System.Data.ConnectionState.Open | System.Data.ConnectionState.Connecting | System.Data.ConnectionState.Executing:
                                break;
                        }
                    }
                }
                catch (System.Exception ex)
                {
                    LastException = ex;

                    if(null != tmpDatabase)
                        this.Copy(tmpDatabase);
                }
            }

            return Success;
        }

        /// <summary>
        /// Closes the db.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if the database could closed successfully; otherwise, <c>false</c>.
        /// </returns>
        public bool CloseDB()
        {
            bool success = false;

            LastErrorMessage = "";
            LastException = null;

            if (null == Database) { 
                success = true;
            }
            else if (ConnectionState.Closed != Database.State) { 
                try
                {
                    Database.Close();
                    success= (ConnectionState.Closed == Database.State);
                }
                catch (System.Exception ex)
                {
                    LastErrorMessage = string.Format("Database {0} on {1}:\n{2}", Database.Database, Database.DataSource, "CloseDB - " + ex.Message);
                }
            }

            return success;
        }

        /// <summary>
        /// Determines whether this database is opened.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if this database is open; otherwise, <c>false</c>.
        /// </returns>
        public bool IsOpen()
        {
            // is the database active at all ?
            return (Database != null && ConnectionState.Open == Database.State);
        }

        /// <summary>
        /// Executes a read query.
        /// </summary>
        /// <param name="sql">The SQL to read.</param>
        /// <returns>
        ///   <c>true</c> if the query could be executed; otherwise <c>false</c>.
        /// </returns>
        public bool Read(string sql)
        {
            bool Success = false;

            LastErrorMessage = "";
            LastException = null;

            if (!string.IsNullOrEmpty(sql) && Database != null)
            {
                SqlCommand cmd = new SqlCommand();
                    
                cmd.Connection = Database;
                cmd.CommandType = System.Data.CommandType.Text;
                cmd.CommandText = sql;
                SqlDataReader reader = null;

                try
                {
                    Debug.WriteLine(sql);
                    reader = cmd.ExecuteReader();
                    Success = true;
                }
                catch (System.Exception ex)
                {
                    LastException = ex;
                }
                finally
                {
                    reader?.Close();
                }
            }

            return Success;
        }

        /// <summary>
        /// Executes a write query.
        /// </summary>
        /// <param name="sql">The SQL to write.</param>
        /// <returns>
        /// The number of rows affected.
        /// </returns>
        public int Write(string sql)
        {
            int Success = -1;

            LastErrorMessage = "";
            LastException = null;

            if (Activate())
            {
                if (!string.IsNullOrEmpty(sql) && Database != null)
                {
                    SqlCommand cmd = new SqlCommand();

                    cmd.Connection = Database;
                    cmd.CommandType = System.Data.CommandType.Text;
                    cmd.CommandText = sql;
                    SqlDataReader reader = null;

                    try
                    {
                        Debug.WriteLine(sql);
                        Success = cmd.ExecuteNonQuery();
                    }
                    catch (System.Exception ex)
                    {
                        LastException = ex;
                    }
                    finally
                    {
                        reader?.Close();
                    }
                }
            }

            return Success;
        }

        /// <summary>
        /// Drops the specified table.
        /// </summary>
        /// <param name="sTable">The name of the table.</param>
        /// <returns>
        /// The number of rows affected.
        /// </returns>
        public int Drop(string sTable)
        {
            int nRowsAffected = 0;

            string sql = string.Concat("DROP TABLE ", sTable);

            try
            {
                if (this.Activate())
                {
                    nRowsAffected = this.Write(sql);
                }
            }
            catch (System.Exception ex)
            {
                this.LastException = ex;
            }

            return nRowsAffected;
        }

        /// <summary>
        /// Clears the specified table.
        /// </summary>
        /// <param name="sTable">The name of the table.</param>
        /// <param name="sCondition">The condition.</param>
        /// <returns>
        /// The number of rows affected.
        /// </returns>
        public int Clear(string sTable, string sCondition)
        {
            int nRowsAffected = 0;

            if (this.Activate())
            {
                string sSql = string.Concat("DELETE FROM ", sTable);
                
                if (!string.IsNullOrEmpty(sCondition))
                {
                    sSql = string.Concat(sSql, " WHERE ", sCondition);
                }

                try
                {
                    nRowsAffected = this.Write(sSql);
                }
                catch (System.Exception ex)
                {
                    this.LastException = ex;
                }
            }

            return nRowsAffected;
        }

        /// <summary>
        /// Inserts new values to database.
        /// </summary>
        /// <param name="sTable">The name of the table.</param>
        /// <param name="data">The list of columns and the list of values.</param>
        /// <returns>
        /// The number of rows affected.
        /// </returns>
        public int Insert(string sTable, List<string>[] data)
        {
            int nRowsAffected = 0;

            if (this.Activate())
            {
                string sSql = string.Concat("INSERT INTO ", sTable, "(");

                Debug.Assert(2 <= data.Length && 0 < data[0].Count && 0 < data[1].Count &&
                             data[0].Count == data[1].Count);

                string sColumns = data[0][0];
                string sValues = data[1][0];

                for (int i = 1; i < data[0].Count; i++)
                {
                    sColumns += ", " + data[0][i];
                    sValues += ", " + data[1][i];
                }

                sSql += sColumns + ") VALUES(" + sValues + ")";

                try
                {
                    nRowsAffected = Write(sSql);
                }
                catch (System.Exception ex)
                {
                    LastException = ex;
                }
            }

            return nRowsAffected;
        }

        /// <summary>
        /// Updates existing values.
        /// </summary>
        /// <param name="sTable">The table to be updated.</param>
        /// <param name="sAssignments">The assignments of values.</param>
        /// <param name="sCondition">The criterion for the assignment.</param>
        /// <returns>
        /// The number of rows affected.
        /// </returns>
        public int Update(string sTable, string sAssignments, string sCondition)
        {
            int nRowsAffected = 0;
            string sql = string.Concat("UPDATE ", sTable, " SET ", sAssignments);

            if (!string.IsNullOrEmpty(sCondition))
            {
                sql += " WHERE " + sCondition;
            }

            try
            {
                if (this.Activate())
                {
                    nRowsAffected = this.Write(sql);
                }
            }
            catch (System.Exception ex)
            {
                this.LastException = ex;
            }

            return nRowsAffected;
        }

        /// <summary>
        /// Selects specified values from table and returns them as a string list.
        /// </summary>
        /// <param name="sColumn">The column(s) to be select.</param>
        /// <param name="sTable">The table.</param>
        /// <param name="sCondition">The criterion.</param>
        /// <param name="addHeader">if set to <c>true</c> the first row of the result will contain the column names.</param>
        /// <param name="data">The results formatted as a list of rows consisting of a list of values of the respective columns..</param>
        /// <returns>
        /// The number of rows selected, or <c>-1</c> in case of an exception.
        /// </returns>
        public int Select(string sColumn, string sTable, string sCondition, bool addHeader, out List<List<string>> data)
        {
            int rowsSelected = 0;
            
            data= null;

            if (this.Activate())
            {
                SqlDataReader reader = null;

                try
                {
                    string sSql = string.Concat("SELECT ", sColumn, " FROM ", sTable);
                    int nColumns = 0;

                    if (!string.IsNullOrEmpty(sCondition))
                    {
                        sSql += " WHERE " + sCondition;
                    }

                    if (!string.IsNullOrEmpty(sColumn))
                    {
                        string[] aColumns = sColumn.Split(',');
                        data = new List<List<string>>();
                        nColumns = aColumns.Length;

                        if (addHeader)
                        {
                            List<string> headerrow = new List<string>();

                            for (int j = 0; j < nColumns; j++)
                            {
                                headerrow.Add(aColumns[j].Trim());
                            }
                            data.Add(headerrow);
                        }
                    }

                    SqlCommand command = new SqlCommand();

                    command.Connection = Database;
                    command.CommandType = System.Data.CommandType.Text;
                    command.CommandText = sSql;
                    Debug.WriteLine(sSql);
                    reader = command.ExecuteReader();

                    rowsSelected = 0;
                    while (reader.Read())
                    {
                        List<string> row = new List<string>();

                        for (int j = 0; j < nColumns; j++)
                        {
                            if (!reader.IsDBNull(j))
                            {
                                row.Add(reader.GetSqlValue(j).ToString());
                            }
                            else
                            {
                                row.Add(string.Empty);
                            }
                        }

                        data.Add(row);
                    }

                    rowsSelected= data.Count;
                }
                catch (System.Exception ex)
                {
                    LastException = ex;
                    rowsSelected = -1;
                }
                finally
                {
                    reader?.Close();
                }
            }

            return rowsSelected;
        }

        public List<string> ToString(List<List<string>> values, string columns, int maxWidth)
        {
            List<string> strings = new List<string>();

            if(null != values && 0 < values.Count)
            {
                int nColumns = columns.Split(',').Length;

                List<string> linesResults = new List<string>();
                List<int> widths = Enumerable.Repeat(0, nColumns).ToList();
                int maxLength = 0;

                for (int k = 0; k < values.Count; k++)
                {
                    for (int j = 0; j < nColumns; j++)
                    {
                        maxLength = (" " + values[k][j] + "|").Length;
                        widths[j] = Math.Min(Math.Max(widths[j], maxLength), maxWidth + 2);
                    }
                }

                for (int k = 0; k < values.Count; k++)
                {
                    string sLine = string.Format("{0:d03} |", k);

                    for (int j = 0; j < nColumns; j++)
                    {
                        string sValue = values[k][j];
                        if (maxWidth < sValue.Length)
                        {
                            maxLength = maxWidth - 2;
                            sValue = sValue.Substring(0, maxLength) + " ..";
                        }

                        sLine += " " + sValue.PadRight(widths[j]) + "|";
                    }

                    linesResults.Add(sLine);
                }

                strings= linesResults;
            }

            return strings;
        }
    }
}
