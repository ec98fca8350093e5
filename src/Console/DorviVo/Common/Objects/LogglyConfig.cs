/*
 * Pairs an endpoint URL with a token, both kept as plain strings.
 */
namespace Common.Objects
{
    public class LogglyConfig
    {
        public string LogglyUrl { get; set; }
        public string Token { get; set; }
    }
}
