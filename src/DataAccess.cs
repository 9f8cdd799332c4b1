using System;
using System.Configuration;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Linq;

namespace OracleDB
{
    /// <summary>
    /// The program's database access. The kind of database comes from the DbType setting and the
    /// provider from the providerName of the "DataMonitoring" connection string in App.config.
    /// </summary>
    public class DataAccess
    {
        public string strDbtype = ConfigurationManager.AppSettings["DbType"];
        public string G_AplPath = AppDomain.CurrentDomain.BaseDirectory;

        private readonly ConnectionStringSettings setting = ConfigurationManager.ConnectionStrings["DataMonitoring"];

        private DbProviderFactory Factory
        {
            get { return DbProviderFactories.GetFactory(setting.ProviderName); }
        }

        private DbConnection Open(string strConnection = "")
        {
            DbConnection connection = Factory.CreateConnection();
            connection.ConnectionString = string.IsNullOrEmpty(strConnection) ? setting.ConnectionString : strConnection;
            connection.Open();
            return connection;
        }

        public DataSet GetdataSet(string strSql)
        {
            DataSet ds = new DataSet();
            using (DbConnection connection = Open())
            using (DbCommand cmd = connection.CreateCommand())
            {
                cmd.CommandText = strSql;
                DbDataAdapter adapter = Factory.CreateDataAdapter();
                adapter.SelectCommand = cmd;
                adapter.Fill(ds);
            }
            return ds;
        }

        public int ExecuteSQL(string strSql)
        {
            using (DbConnection connection = Open())
            using (DbCommand cmd = connection.CreateCommand())
            {
                cmd.CommandText = strSql;
                return cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Inserts every row of dt into strTableName, its values as parameters, and returns how many
        /// rows were inserted. Oracle names its parameters with ':', the others with '@'. An empty
        /// strConnection uses the configured connection string.
        /// </summary>
        public int BulkInsert(ref DataTable dt, string strTableName, string strDbType, string strConnection)
        {
            string strMarker = strDbType.ToUpper() == "ORACLE" ? ":p" : "@p";
            DataColumn[] columns = dt.Columns.Cast<DataColumn>().ToArray();
            string strSql = "insert into " + strTableName + " (" + string.Join(", ", columns.Select(c => c.ColumnName)) + ") values (" + string.Join(", ", columns.Select(c => strMarker + c.Ordinal)) + ")";
            int intCount = 0;
            using (DbConnection connection = Open(strConnection))
            {
                foreach (DataRow dr in dt.Rows)
                {
                    using (DbCommand cmd = connection.CreateCommand())
                    {
                        cmd.CommandText = strSql;
                        foreach (DataColumn column in columns)
                        {
                            DbParameter parameter = cmd.CreateParameter();
                            parameter.ParameterName = strMarker + column.Ordinal;
                            parameter.Value = dr[column];
                            cmd.Parameters.Add(parameter);
                        }
                        intCount += cmd.ExecuteNonQuery();
                    }
                }
            }
            return intCount;
        }

        /// <summary>
        /// Appends the message to the file, after the date and time.
        /// </summary>
        public void ErrorLog(string strPath, string strMessage)
        {
            File.AppendAllText(strPath, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " : " + strMessage + Environment.NewLine);
        }
    }
}
