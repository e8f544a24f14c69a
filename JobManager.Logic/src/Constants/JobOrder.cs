/*
 * Holds the print-order value -1 that marks a job out of order.
 */
namespace JobManager.Logic.Constants
{
    public class JobOrder
    {
        public const int OUT_OF_ORDER = -1;
    }
}
