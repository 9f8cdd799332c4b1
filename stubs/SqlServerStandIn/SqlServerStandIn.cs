// Stand-in for SQL Server, which can't run here: an ADO.NET provider that hands each statement to
// SQLite (Mono.Data.Sqlite) after mapping the T-SQL forms that DataMonitoring sends. A new database
// file is created from the schema and seed scripts named in the connection string.
using System;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace SqlServerStandIn
{
    public sealed class SqlServerStandInFactory : DbProviderFactory
    {
        public static readonly SqlServerStandInFactory Instance = new SqlServerStandInFactory();

        public override DbConnection CreateConnection() { return new StandInConnection(); }
        public override DbCommand CreateCommand() { return new StandInCommand(); }
        public override DbParameter CreateParameter() { return new SqliteParameter(); }
        public override DbDataAdapter CreateDataAdapter() { return new StandInDataAdapter(); }
    }

    public sealed class StandInDataAdapter : DbDataAdapter
    {
    }

    /// <summary>
    /// Connection string: Data Source=file;Schema=script;Seed=script, with paths relative to the
    /// program's folder.
    /// </summary>
    public sealed class StandInConnection : DbConnection
    {
        private string connectionString = "";
        private string file, schema, seed;
        internal readonly SqliteConnection Inner = new SqliteConnection();

        static StandInConnection()
        {
            foreach (Type function in typeof(StandInConnection).GetNestedTypes(System.Reflection.BindingFlags.NonPublic))
                SqliteFunction.RegisterFunction(function);
        }

        public override string ConnectionString
        {
            get { return connectionString; }
            set
            {
                connectionString = value;
                DbConnectionStringBuilder builder = new DbConnectionStringBuilder { ConnectionString = value };
                schema = Resolve(builder, "Schema");
                seed = Resolve(builder, "Seed");
                builder["Data Source"] = file = Resolve(builder, "Data Source");
                builder.Remove("Schema");
                builder.Remove("Seed");
                Inner.ConnectionString = builder.ConnectionString;
            }
        }

        private static string Resolve(DbConnectionStringBuilder builder, string key)
        {
            object path;
            return builder.TryGetValue(key, out path) ? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, (string)path) : null;
        }

        public override void Open()
        {
            bool created = !File.Exists(file);
            Inner.Open();
            if (!created)
                return;
            foreach (string script in new[] { schema, seed })
            {
                if (script == null)
                    continue;
                // Comments are dropped; batches are separated by "go" lines, as SQL Server's tools take them.
                string text = Regex.Replace(File.ReadAllText(script), "--[^\n]*", "");
                foreach (string batch in Regex.Split(text, @"^\s*go\s*$", RegexOptions.Multiline | RegexOptions.IgnoreCase))
                {
                    if (batch.Trim().Length > 0)
                        new StandInCommand { Connection = this, CommandText = batch }.ExecuteNonQuery();
                }
            }
        }

        public override void Close() { Inner.Close(); }
        public override string Database { get { return Inner.Database; } }
        public override string DataSource { get { return Inner.DataSource; } }
        public override string ServerVersion { get { return Inner.ServerVersion; } }
        public override ConnectionState State { get { return Inner.State; } }
        public override void ChangeDatabase(string databaseName) { Inner.ChangeDatabase(databaseName); }
        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel) { return Inner.BeginTransaction(isolationLevel); }
        protected override DbCommand CreateDbCommand() { return new StandInCommand { Connection = this }; }

        // T-SQL functions that the program's own queries use and SQLite lacks.
        [SqliteFunction(Name = "concat", Arguments = -1, FuncType = FunctionType.Scalar)]
        private sealed class Concat : SqliteFunction
        {
            public override object Invoke(object[] args) { return string.Concat(args); }
        }

        [SqliteFunction(Name = "day", Arguments = 1, FuncType = FunctionType.Scalar)]
        private sealed class Day : SqliteFunction
        {
            public override object Invoke(object[] args)
            {
                return args[0] is DBNull ? (object)DBNull.Value : Convert.ToDateTime(args[0], CultureInfo.InvariantCulture).Day;
            }
        }

        [SqliteFunction(Name = "len", Arguments = 1, FuncType = FunctionType.Scalar)]
        private sealed class Len : SqliteFunction
        {
            public override object Invoke(object[] args) { return Convert.ToString(args[0]).TrimEnd(' ').Length; }
        }

        [SqliteFunction(Name = "replicate", Arguments = 2, FuncType = FunctionType.Scalar)]
        private sealed class Replicate : SqliteFunction
        {
            public override object Invoke(object[] args)
            {
                int count = Convert.ToInt32(args[1]);
                return count < 0 ? (object)DBNull.Value : new System.Text.StringBuilder().Insert(0, Convert.ToString(args[0]), count).ToString();
            }
        }

        [SqliteFunction(Name = "isnumeric", Arguments = 1, FuncType = FunctionType.Scalar)]
        private sealed class IsNumeric : SqliteFunction
        {
            public override object Invoke(object[] args)
            {
                decimal number;
                return decimal.TryParse(Convert.ToString(args[0]), NumberStyles.Any, CultureInfo.InvariantCulture, out number) ? 1 : 0;
            }
        }
    }

    /// <summary>
    /// Maps the T-SQL forms the program sends: "if exists (q) begin s end rest", "select ... into T
    /// from", sysobjects, "create procedure P as begin ... end" and "exec P".
    /// </summary>
    public sealed class StandInCommand : DbCommand
    {
        private static readonly Regex IfExists = new Regex(@"^\s*if\s+exists\s*\((.*?)\)\s*begin\s+(.*?)\s+end\s+(.*)$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
        private static readonly Regex SelectInto = new Regex(@"\bselect\s+([^;]*?)\s+into\s+(\w+)\s+from\b", RegexOptions.IgnoreCase);
        private static readonly Regex CreateProcedure = new Regex(@"^\s*create\s+procedure\s+(\w+)\s+as\s+begin\s+(.*)\s+end\s*;?\s*$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
        private static readonly Regex Exec = new Regex(@"^\s*exec(ute)?\s+(\w+)\s*;?\s*$", RegexOptions.IgnoreCase);
        private readonly SqliteCommand inner = new SqliteCommand();
        private StandInConnection connection;

        public override string CommandText { get; set; }
        /// <summary>
        /// CommandTimeout starts at 0 and is never passed to the SQLite command, so no time limit
        /// applies; SqlCommand starts at 30 seconds and stops a command that runs longer.
        /// </summary>
        public override int CommandTimeout { get; set; }
        /// <summary>
        /// CommandType is stored but never read, so StoredProcedure text runs as plain SQL;
        /// SqlCommand with StoredProcedure calls the procedure named by CommandText.
        /// </summary>
        public override CommandType CommandType { get; set; }
        public override bool DesignTimeVisible { get; set; }
        public override UpdateRowSource UpdatedRowSource { get; set; }
        protected override DbParameterCollection DbParameterCollection { get { return inner.Parameters; } }
        protected override DbTransaction DbTransaction { get { return inner.Transaction; } set { inner.Transaction = (SqliteTransaction)value; } }

        protected override DbConnection DbConnection
        {
            get { return connection; }
            set
            {
                connection = (StandInConnection)value;
                inner.Connection = connection == null ? null : connection.Inner;
            }
        }

        private static string Map(string sql)
        {
            sql = Regex.Replace(sql, @"\bsysobjects\b", "sqlite_master", RegexOptions.IgnoreCase);
            return SelectInto.Replace(sql, "create table $2 as select $1 from");
        }

        public override int ExecuteNonQuery()
        {
            return NonQuery(CommandText);
        }

        private int NonQuery(string sql)
        {
            Match match;
            if ((match = IfExists.Match(sql)).Success)
            {
                inner.CommandText = "select exists(" + Map(match.Groups[1].Value) + ")";
                if (Convert.ToInt64(inner.ExecuteScalar()) == 1)
                    NonQuery(match.Groups[2].Value);
                return NonQuery(match.Groups[3].Value);
            }
            if ((match = CreateProcedure.Match(sql)).Success)
            {
                inner.CommandText = "create table if not exists standin_procedures (name text primary key, body text)";
                inner.ExecuteNonQuery();
                inner.CommandText = "insert or replace into standin_procedures (name, body) values (@name, @body)";
                inner.Parameters.Add(new SqliteParameter("@name", match.Groups[1].Value.ToLowerInvariant()));
                inner.Parameters.Add(new SqliteParameter("@body", match.Groups[2].Value));
                // This returns the insert's row count, 1, where SqlCommand.ExecuteNonQuery gives
                // -1 for a CREATE PROCEDURE statement.
                int stored = inner.ExecuteNonQuery();
                inner.Parameters.Clear();
                return stored;
            }
            if ((match = Exec.Match(sql)).Success)
            {
                inner.CommandText = "select body from standin_procedures where name = @name";
                inner.Parameters.Add(new SqliteParameter("@name", match.Groups[2].Value.ToLowerInvariant()));
                // A name with no stored body gives null here, and the next NonQuery call then
                // throws ArgumentNullException from Regex.Match, where SQL Server reports a
                // SqlException for a missing procedure.
                string body = (string)inner.ExecuteScalar();
                inner.Parameters.Clear();
                return NonQuery(body);
            }
            inner.CommandText = Map(sql);
            return inner.ExecuteNonQuery();
        }

        /// <summary>
        /// Only the sysobjects and select-into mappings reach readers and scalars; if exists,
        /// create procedure and exec text goes to SQLite unchanged, whereas SqlCommand runs such
        /// batches from any execute method.
        /// </summary>
        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            inner.CommandText = Map(CommandText);
            return inner.ExecuteReader(behavior);
        }

        public override object ExecuteScalar()
        {
            inner.CommandText = Map(CommandText);
            return inner.ExecuteScalar();
        }

        public override void Cancel() { inner.Cancel(); }
        public override void Prepare() { }
        protected override DbParameter CreateDbParameter() { return new SqliteParameter(); }
    }
}
