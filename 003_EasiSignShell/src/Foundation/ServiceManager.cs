/*
 * Keeps the shell's global state, which is set before the main window reads it: reopen flag,
 * lottery password, display mode, background path and page brushes. OnSaveData writes the page
 * list and logs any failure instead of throwing.
 */
using System;
using System.Windows.Media;
using Sytazo.IO.Log;

namespace EasiSign.Foundation.Services
{
    /// <summary>
    /// 签到程序的全局数据：App 启动时读入配置，主窗口使用。
    /// </summary>
    public static class ServiceManager
    {
        /// <summary>
        /// 是否为再次打开（存储目录中已有签名页）
        /// </summary>
        public static bool IsReOpen { get; set; }

        /// <summary>
        /// 抽奖密码，未设置时为 "null"
        /// </summary>
        public static string PassWord { get; set; }

        public static ShowingMode EasiSignShowMode { get; set; }

        public static string MainBackgroundPath { get; set; }

        public static Brush CoverBrush { get; set; }

        public static Brush SinglePageContentBrush { get; set; }

        public static Brush DoublePageContentBrush { get; set; }

        /// <summary>
        /// 保存已签名页的列表
        /// </summary>
        public static void OnSaveData()
        {
            // The page just added stays in memory even if the write fails. Callers carry on
            // without knowing whether the save worked.
            try
            {
                PageList.Save();
            }
            catch (Exception e)
            {
                LogService.WriteError(e);
            }
        }
    }
}
