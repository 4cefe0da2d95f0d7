/*
 * Keeps one process-wide running byte total that callers reset, add to, and read as formatted
 * text. Every access to the total goes through a single lock, so concurrent adds are not lost.
 * Only Reset returns the total to zero, so totals keep growing across calls until Reset runs.
 */
using DwrUtility;
using Tool.Models;


namespace Tool.Common
{
    internal class TransferCounter
    {
        /// <summary>
        /// The only lock guarding Len. A += on a long is a read-modify-write and is not atomic, so
        /// AddBytes must hold this lock.
        /// </summary>
        private static readonly object Obj = new object();

        private static long Len { get; set; }


        /// <summary>
        /// 重置整个 下载文件 的总长度字节
        /// </summary>
        internal static void Reset()
        {
            lock (Obj)
            {
                Len = 0L;
            }
        }

        /// <summary>
        /// 增加整个 下载文件 的总长度字节
        /// </summary>
        internal static void AddBytes(long len)
        {
            lock (Obj)
            {
                Len += len;
            }
        }




        /// <summary>
        /// 获取整个 下载文件 的总长度字节，并返回人类可识别的文件大小
        /// </summary>
        internal static string FormatTotalSize()
        {
            decimal total = default;
            lock (Obj)
            {
                // The long is copied into a decimal while the lock is held, and formatting happens
                // after the lock is released, so writers are not held up while text is built.
                total = Len;
            }

            return total.HumanFilesize(1);
        }
    }
}
