/*
 * Keeps one running copy of the program among processes that share its name, and brings windows to
 * the front. EnforceSingleInstance first kills other copies running at BelowNormal priority with
 * priority boost off. It then counts copies running at High priority with boost on. If there is
 * exactly one, that copy is restored and focused, the callback gets 1 and this process exits; if
 * there are several, the callback gets 2 and the process exits; if there are none, the callback
 * gets 3 and this process continues. Any exception is uploaded as a log, reported as 4, and also
 * ends the process with code 1.
 */
namespace Tool.Handler
{
    using System;
    using System.Diagnostics;
    using System.Linq;
    using System.Threading.Tasks;

    /// <summary>
    /// 启动器Window的用户窗口关联
    /// </summary>
    internal class SingleInstanceGuard
    {
        /// <summary>
        /// 激活工具
        /// </summary>
        /// <param name="hWnd"></param>
        internal static void BringWindowToFront(IntPtr hWnd)
        {
            // The try covers only the scheduling of the task; an exception thrown inside the task
            // is not caught here.
            try
            {
                Task.Run(() =>
                {
                    // The 200 ms wait runs on a pool thread, so the caller returns at once and the
                    // focus change happens afterwards.
                    System.Threading.Thread.Sleep(200);

                    WinApi.SetForegroundWindow(hWnd);
                });
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 复核进程
        /// </summary>
        /// <param name="act"></param>
        internal static void EnforceSingleInstance(Action<int> act)
        {
            try
            {
                var ps = GetSameNamedProcesses(out var currentProcess);

                //找出低优先级的进程且非自己的进程
                var processes = ps.Where(p => p.Id != currentProcess.Id &&
                                              !p.PriorityBoostEnabled &&
                                              p.PriorityClass == ProcessPriorityClass.BelowNormal).ToList();

                if (processes.Count > 0)
                {
                    foreach (var process in processes)
                    {
                        // An exception from Kill goes to the catch below, which ends this process
                        // as well.
                        process.Kill();
                    }
                }

                var list = ps.Where(p => p.Id != currentProcess.Id &&
                                         p.PriorityBoostEnabled &&
                                         p.PriorityClass == ProcessPriorityClass.High).ToList();

                var total = list.Count;

                if (total == 1)
                {
                    var instance = list.FirstOrDefault();

                    // 1 is the show command passed to ShowWindowAsync.
                    const int normalState = 1;

                    if (instance != null)
                    {
                        WinApi.ShowWindowAsync(instance.MainWindowHandle, normalState);

                        WinApi.SetForegroundWindow(instance.MainWindowHandle);

                        act.Invoke(1);

                        // Environment.Exit does not return, so act.Invoke(3) below runs only when
                        // no High-priority copy was found.
                        Exit();
                    }
                }
                else if (total > 1) //存在多个
                {
                    act.Invoke(2);

                    Exit();
                }

                act.Invoke(3);
            }
            catch (Exception e)
            {
                PipelineRunner.UploadLog(e.ToString());

                act.Invoke(4);

                Exit();
            }
        }

        /// <summary>
        /// 获取当前主进程
        /// </summary>
        /// <param name="current"></param>
        /// <returns></returns>
        internal static Process[] GetSameNamedProcesses(out Process current)
        {
            current = Process.GetCurrentProcess();

            // The returned array includes the current process, which is why callers filter on Id.
            return Process.GetProcessesByName(current.ProcessName);
        }
        
        /// <summary>
        /// 本程序退出后面的机制
        /// </summary>
        /// <returns></returns>
        private static void Exit()
        {
            Environment.Exit(1);
        }
    }
}
