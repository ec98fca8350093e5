/*
 * Request contract carrying the hardware id and install id that identify a log request's sender.
 */
namespace ServiceStatistics.ServiceModel
{
    public interface ILogRequest
    {
        string Hwid { get; set; }
        string InstallId { get; set; }
    }
}
