namespace ServiceStatistics.ServiceModel
{
    /// <summary>
    /// Adds the stored record's Id to the submitted system fields.
    /// </summary>
    public class SysInfoResponse : SystemInfo
    {
        public virtual long Id { get; set; }
    }
}
