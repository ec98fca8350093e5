/*
 * Settable launch parameters: app-data path, hardware and install ids, Playstore JSON, source, app
 * id, command and analytics id.
 */
namespace Common.Interfaces
{
    public interface ILaunchingArgs
    {
        string LocalAppDataPath { get; set; }
        string Hwid { get; set; }
        string InstallId { get; set; }
        string PlaystoreJson { get; set; }
        string Source { get; set; }
        string AppId { get; set; }
        LaunchingCommand Command { get; set; }
        string GoogleAnalyticsId { get; set; }
    }
}
