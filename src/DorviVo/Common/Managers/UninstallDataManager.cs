namespace Common.Managers
{
    public class UninstallDataManager
    {
        public enum SetRule
        {
            // TaskbarUrl is replaced whatever it holds
            Always,

            // TaskbarUrl is set only when it is empty
            IfEmpty
        }
    }
}
