namespace DataMonitoring.Model
{
    /// <summary>
    /// How one terminal is reached: its address, port, serial number and communication password.
    /// </summary>
    public class ConnectorModel
    {
        public string RemoteIP { get; set; }
        public int RemotePort { get; set; }
        public string SN { get; set; }
        public string Password { get; set; }
    }
}
