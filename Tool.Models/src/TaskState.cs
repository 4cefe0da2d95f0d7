/*
 * Shared static task state: a single WorkerTask plus a priority, an attempt count, an active flag
 * and a title. Priority and Attempts start at zero, IsActive starts false, and Title and
 * WorkerTask start null.
 */
using System.Threading.Tasks;

namespace Tool.Models
{
    internal class TaskState
    {
        internal static int Priority { get; set; } = 0;
        internal static Task WorkerTask { get; set; }
        internal static int Attempts { get; set; } = 0;
        internal static bool IsActive { get; set; }
        internal static string Title { get; set; }
    }
}
