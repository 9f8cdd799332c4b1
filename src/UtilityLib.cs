using OracleDB;

namespace DataMonitoring
{
    /// <summary>
    /// Objects the whole program shares.
    /// </summary>
    public static class UtilityLib
    {
        public static readonly DataAccess oMvariable = new DataAccess();
    }
}
