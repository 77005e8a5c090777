// Stand-in for the Oracle database client (System.Data.OracleClient), which can't be had here:
// only the members that APIOracleDataAccess calls. It hands the SQL to MariaDB, whose session
// runs in sql_mode ORACLE, so the Oracle SQL of the service runs as it is.
using System.Text.RegularExpressions;
using MySqlConnector;

namespace System.Data.OracleClient
{
    /// <summary>
    /// Only four OracleType members exist in this stub; the real System.Data.OracleClient enum also
    /// has types such as Number, Char and Clob.
    /// </summary>
    public enum OracleType
    {
        VarChar,
        DateTime,
        Int32,
        Double
    }

    public class OracleConnection
    {
        internal MySqlConnection m_Connection = null;

        // Takes HOST, PORT, SERVICE_NAME, User ID and Password out of an Oracle connection string
        public OracleConnection(string connectionString)
        {
            MySqlConnectionStringBuilder builder = new MySqlConnectionStringBuilder();
            builder.Server = GetValue(connectionString, @"\(\s*HOST\s*=\s*([^)]*?)\s*\)");
            builder.Port = uint.Parse(GetValue(connectionString, @"\(\s*PORT\s*=\s*([^)]*?)\s*\)"));
            builder.Database = GetValue(connectionString, @"\(\s*SERVICE_NAME\s*=\s*([^)]*?)\s*\)");
            builder.UserID = GetValue(connectionString, @"User ID\s*=\s*([^;]*)");
            builder.Password = GetValue(connectionString, @"Password\s*=\s*([^;]*)");
            m_Connection = new MySqlConnection(builder.ConnectionString);
        }

        private static string GetValue(string connectionString, string pattern)
        {
            Match match = Regex.Match(connectionString, pattern, RegexOptions.IgnoreCase);
            if (match.Success == false)
            {
                // System.Data.OracleClient also accepts a TNS alias in Data Source. This stub
                // throws unless HOST, PORT, SERVICE_NAME, User ID and Password are all spelled
                // out, and uint.Parse throws on a non-numeric port.
                throw new ArgumentException("Connection string has no " + pattern);
            }

            return match.Groups[1].Value;
        }

        public void Open()
        {
            m_Connection.Open();
            using (MySqlCommand command = new MySqlCommand("SET SESSION sql_mode = 'ORACLE'", m_Connection))
            {
                command.ExecuteNonQuery();
            }
        }

        public void Close()
        {
            m_Connection.Close();
        }
    }

    public class OracleParameter
    {
        internal MySqlParameter m_Parameter = null;

        internal OracleParameter(MySqlParameter parameter)
        {
            m_Parameter = parameter;
        }

        public object Value
        {
            get { return m_Parameter.Value; }
            set { m_Parameter.Value = value; }
        }
    }

    public class OracleParameterCollection
    {
        internal MySqlParameterCollection m_Parameters = null;

        internal OracleParameterCollection(MySqlParameterCollection parameters)
        {
            m_Parameters = parameters;
        }

        // Oracle names a parameter :name; MariaDB's client takes @name
        public OracleParameter Add(string parameterName, OracleType oracleType)
        {
            MySqlDbType dbType = MySqlDbType.VarChar;
            switch (oracleType)
            {
                case OracleType.DateTime:
                    dbType = MySqlDbType.DateTime;
                    break;
                case OracleType.Int32:
                    dbType = MySqlDbType.Int32;
                    break;
                case OracleType.Double:
                    dbType = MySqlDbType.Double;
                    break;
            }

            return new OracleParameter(m_Parameters.Add("@" + parameterName.TrimStart(':'), dbType));
        }
    }

    public class OracleCommand
    {
        internal MySqlCommand m_Command = null;
        private OracleParameterCollection m_Parameters = null;

        internal OracleCommand(string commandText, OracleConnection connection)
        {
            m_Command = new MySqlCommand(commandText, connection.m_Connection);
            m_Parameters = new OracleParameterCollection(m_Command.Parameters);
        }

        public OracleParameterCollection Parameters
        {
            get { return m_Parameters; }
        }
    }

    public class OracleDataAdapter
    {
        private OracleCommand m_SelectCommand = null;

        public OracleDataAdapter(string selectCommandText, OracleConnection selectConnection)
        {
            m_SelectCommand = new OracleCommand(selectCommandText, selectConnection);
        }

        public OracleCommand SelectCommand
        {
            get { return m_SelectCommand; }
        }

        public int Fill(DataSet dataSet)
        {
            MySqlCommand command = m_SelectCommand.m_Command;
            foreach (MySqlParameter parameter in command.Parameters)
            {
                string name = parameter.ParameterName.Substring(1);
                command.CommandText = Regex.Replace(command.CommandText, ":" + Regex.Escape(name) + @"\b", "@" + name);
            }

            using (MySqlDataAdapter adapter = new MySqlDataAdapter(command))
            {
                return adapter.Fill(dataSet);
            }
        }
    }
}
