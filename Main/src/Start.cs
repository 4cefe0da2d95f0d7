using DwrUtility;
using System.IO;
using Tool.Models;

namespace Main
{
    // Steps of the start (FileActions.InitUserFolder) and of the registration form that have no body anywhere: the least each caller needs.

    /// <summary>用户文件夹初始化: the data folders exist.</summary>
    internal class UserFolder
    {
        internal static void Create()
        {
            Directory.CreateDirectory(GlobalState.D5);
            Directory.CreateDirectory(GlobalState.DataDir);
        }
    }

    /// <summary>The pair the error log sends (GlobalState.A28); nothing to send.</summary>
    internal class Ccb
    {
        internal static KeyValue A() => null;
    }

    internal class Rjs
    {
        internal static void A()
        {
        }
    }

    internal class Smi
    {
        internal static void A()
        {
        }
    }

    /// <summary>Only decides whether the registration form shows Ro.Fa: nothing is shown.</summary>
    internal class Svth
    {
        internal static bool G() => true;
    }
}
