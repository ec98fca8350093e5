/*
 * Progress reporting contract for an installer UI, plus an enum naming the Msi and Communicator
 * sources.
 */
namespace CommonProgressing
{
    public enum CommonProgressSource
    {
        Msi,
        Communicator
    }

    public interface ICommonProgress
    {
        void SetProgressValue(int value, int source);

        void ProgressComplete();

        void Hide();

        void CollectErrorReports( );
    }
}
