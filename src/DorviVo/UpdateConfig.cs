/*
 * Install backoff state saved as JSON in updateconfig.dat: attempts made and minutes to wait.
 */
namespace DorviVo
{
    public class UpdateConfig
    {
        public int Count { get; set; }
        public double Minutes { get; set; }
    }
}
