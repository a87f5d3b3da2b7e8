// Stand-in for SQL Server's System.Data.SqlClient, built only where the OS is not Windows, because
// the SQL Server LocalDB database that the form's connection string names does not run there. It
// hands the form's SQL, unchanged, with its parameters, to SQLite through Mono.Data.Sqlite. The
// database is the file that AttachDbFilename names, in the program's folder; when it does not exist
// yet, it is created and given the schema in the .sql file of the same name beside it.
namespace System.Data.SqlClient
{
    using System;
    using System.Data;
    using System.Data.Common;
    using System.IO;
    using Mono.Data.Sqlite;

    public sealed class SqlConnection
    {
        internal readonly SqliteConnection connection;
        private readonly string path;

        public SqlConnection(string connectionString)
        {
            DbConnectionStringBuilder builder = new DbConnectionStringBuilder();
            builder.ConnectionString = connectionString;
            string file = builder["AttachDbFilename"].ToString();
            this.path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, file.Substring(file.LastIndexOfAny(new char[] { '\\', '/' }) + 1));
            this.connection = new SqliteConnection("Data Source=" + this.path);
        }

        public void Open()
        {
            bool created = !File.Exists(this.path);
            this.connection.Open();
            if (created)
            {
                new SqliteCommand(File.ReadAllText(Path.ChangeExtension(this.path, ".sql")), this.connection).ExecuteNonQuery();
            }
        }

        public void Close()
        {
            this.connection.Close();
        }

        public SqlCommand CreateCommand()
        {
            return new SqlCommand(null, this);
        }
    }

    public sealed class SqlCommand
    {
        internal readonly SqliteCommand command = new SqliteCommand();

        public SqlCommand()
        {
        }

        public SqlCommand(string commandText, SqlConnection connection)
        {
            this.command.CommandText = commandText;
            this.Connection = connection;
        }

        public SqlConnection Connection
        {
            set
            {
                this.command.Connection = value.connection;
            }
        }

        public string CommandText
        {
            set
            {
                this.command.CommandText = value;
            }
        }

        public CommandType CommandType
        {
            set
            {
                this.command.CommandType = value;
            }
        }

        public SqliteParameterCollection Parameters
        {
            get
            {
                return this.command.Parameters;
            }
        }

        public int ExecuteNonQuery()
        {
            return this.command.ExecuteNonQuery();
        }

        /// <summary>
        /// Reads every row at once, so that the reader outlives the connection's Close as a
        /// SqlClient reader does.
        /// </summary>
        public SqlDataReader ExecuteReader()
        {
            DataTable table = new DataTable();
            new SqlDataAdapter(this).Fill(table);
            return new SqlDataReader(table);
        }
    }

    public sealed class SqlDataReader : IDisposable
    {
        private readonly DataTableReader reader;

        internal SqlDataReader(DataTable table)
        {
            this.reader = table.CreateDataReader();
        }

        public object this[int i]
        {
            get
            {
                return this.reader[i];
            }
        }

        public bool Read()
        {
            return this.reader.Read();
        }

        public void Dispose()
        {
            this.reader.Dispose();
        }
    }

    public sealed class SqlDataAdapter
    {
        private readonly SqlCommand selectCommand;

        public SqlDataAdapter(SqlCommand selectCommand)
        {
            this.selectCommand = selectCommand;
        }

        public int Fill(DataTable dataTable)
        {
            return new SqliteDataAdapter(this.selectCommand.command).Fill(dataTable);
        }
    }
}
