namespace ServiceStatistics.ServiceModel
{
    /// <summary>
    /// Adds the stored record's Id to the submitted fields.
    /// </summary>
    public class StatisticsResponse : StatisticsInfo
    {
        public virtual long Id { get; set; }
    }
}
