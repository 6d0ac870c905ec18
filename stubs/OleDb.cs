// Stand-in for Jet OLE DB: the System.Data.OleDb types that frmMain calls, with the members it
// calls. Mono's own OleDb throws "OleDb is not implemented"; compiled into the program, these
// types take the place of the framework's (warning CS0436). Here an .mdb file is an SQLite
// database file, read through Mono.Data.Sqlite. Jet's CLng and Left are given to SQLite as the
// functions CLng and JetLeft (Left is an SQLite keyword, so Left( calls are renamed).
using System.Data.Common;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
    public sealed class OleDbException : DbException
    {
        public OleDbException(string message) : base(message)
        {
        }
    }

    public sealed class OleDbConnection : IDisposable
    {
        private SqliteConnection m_conn;

        static OleDbConnection()
        {
            SqliteFunction.RegisterFunction(typeof(JetCLng));
            SqliteFunction.RegisterFunction(typeof(JetLeft));
        }

        public OleDbConnection()
        {
        }

        public OleDbConnection(string connectionString)
        {
            ConnectionString = connectionString;
        }

        public string ConnectionString { get; set; }

        internal SqliteConnection Connection
        {
            get { return m_conn; }
        }

        /// <summary>
        /// Opens the file named by Data Source. A missing file throws, as Jet does; SQLite would
        /// create it. Backslashes become '/', since SQLite opens the path itself.
        /// </summary>
        public void Open()
        {
            DbConnectionStringBuilder builder = new DbConnectionStringBuilder();
            builder.ConnectionString = ConnectionString;
            string strPath = builder.ContainsKey("Data Source") ? ((string)builder["Data Source"]).Replace('\\', '/') : "";
            if (!File.Exists(strPath))
            {
                throw new OleDbException(string.Format("Could not find file '{0}'.", strPath));
            }
            m_conn = new SqliteConnection("Data Source=" + strPath);
            m_conn.Open();
        }

        public OleDbCommand CreateCommand()
        {
            return new OleDbCommand(this);
        }

        public void Close()
        {
            if (m_conn != null)
            {
                m_conn.Close();
            }
        }

        public void Dispose()
        {
            if (m_conn != null)
            {
                m_conn.Dispose();
                m_conn = null;
            }
        }

        [SqliteFunction(Name = "CLng", Arguments = 1, FuncType = FunctionType.Scalar)]
        internal sealed class JetCLng : SqliteFunction
        {
            public override object Invoke(object[] args)
            {
                if (args[0] == null || args[0] is DBNull)
                {
                    return DBNull.Value;
                }
                // Jet rounds half to even, as Convert.ToInt64 does.
                return Convert.ToInt64(Convert.ToDouble(args[0], CultureInfo.InvariantCulture));
            }
        }

        [SqliteFunction(Name = "JetLeft", Arguments = 2, FuncType = FunctionType.Scalar)]
        internal sealed class JetLeft : SqliteFunction
        {
            public override object Invoke(object[] args)
            {
                if (args[0] == null || args[0] is DBNull)
                {
                    return DBNull.Value;
                }
                string strValue = Convert.ToString(args[0], CultureInfo.InvariantCulture);
                int nLength = Convert.ToInt32(args[1], CultureInfo.InvariantCulture);
                return strValue.Length <= nLength ? strValue : strValue.Substring(0, nLength);
            }
        }
    }

    public sealed class OleDbCommand : IDisposable
    {
        private static readonly Regex LeftCall = new Regex(@"\bLeft\s*\(", RegexOptions.IgnoreCase);
        private readonly OleDbConnection m_conn;

        internal OleDbCommand(OleDbConnection conn)
        {
            m_conn = conn;
        }

        public string CommandText { get; set; }

        internal SqliteCommand ToSqlite()
        {
            return new SqliteCommand(LeftCall.Replace(CommandText, "JetLeft("), m_conn.Connection);
        }

        public OleDbDataReader ExecuteReader()
        {
            return new OleDbDataReader(ToSqlite().ExecuteReader());
        }

        public void Dispose()
        {
        }
    }

    public sealed class OleDbDataReader : IDisposable
    {
        private readonly SqliteDataReader m_reader;

        internal OleDbDataReader(SqliteDataReader reader)
        {
            m_reader = reader;
        }

        public object this[int ordinal]
        {
            get { return m_reader[ordinal]; }
        }

        public bool Read()
        {
            return m_reader.Read();
        }

        public void Close()
        {
            m_reader.Close();
        }

        public void Dispose()
        {
            m_reader.Dispose();
        }
    }

    public sealed class OleDbDataAdapter : IDisposable
    {
        public OleDbCommand SelectCommand { get; set; }

        public int Fill(DataTable dataTable)
        {
            using (SqliteCommand cmd = SelectCommand.ToSqlite())
            using (SqliteDataAdapter adapter = new SqliteDataAdapter(cmd))
            {
                return adapter.Fill(dataTable);
            }
        }

        public void Dispose()
        {
        }
    }
}
