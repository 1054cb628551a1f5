/*
 * Starts the WinForms application inside a guard that appends crash reports to CrashLog.txt beside
 * the executable. Handlers for UI-thread and other-thread exceptions are attached before the main
 * form runs. Any exception escaping Main is logged together with how far startup got, then shown
 * in a message box.
 */
using System;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows.Forms;

namespace ESMon2026
{
    static class Program
    {
        /// <summary>
        /// アプリケーションのメイン エントリ ポイントです。
        /// </summary>
        [STAThread]
        static void Main()
        {
            // step counts completed startup calls: 0 means EnableVisualStyles failed, 1 means
            // SetCompatibleTextRenderingDefault failed, and 2 means the exception came out of
            // Application.Run, from building MainForm or from its message loop.
            int step = 0;
            string logPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CrashLog.txt");
            try
            {
                // 未処理例外ハンドラ（これがないとMDIだけ黒く残ってフリーズしたように見える）
                Application.ThreadException += (s, e) => LogException("UIスレッド例外", e.Exception, logPath);
                // ExceptionObject need not be an Exception; the cast then yields null, and
                // LogException writes blank fields through its null-conditional accesses.
                AppDomain.CurrentDomain.UnhandledException += (s, e) =>
                    LogException("非UIスレッド例外", e.ExceptionObject as Exception, logPath);

                Application.EnableVisualStyles();
                step++;
                // Must run before any window is created, which is why it comes before new
                // MainForm().
                Application.SetCompatibleTextRenderingDefault(false);
                step++;
                Application.Run(new MainForm());
                step++;
            }
            catch (Exception ex)
            {
                LogException($"Main例外 (step={step})", ex, logPath);
                // Showing the box may itself fail; that failure is swallowed so Main still returns
                // after logging.
                try
                {
                    MessageBox.Show(
                        "アプリケーションで予期しないエラーが発生しました。\r\n\r\n" +
                        $"発生箇所: step={step}\r\n" +
                        $"メッセージ: {ex.Message}\r\n\r\n" +
                        "詳細は CrashLog.txt を確認してください。",
                        "致命的なエラー", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                catch { }
            }
        }

        /// <summary>
        /// 例外を CrashLog.txt に追記する（標準ライブラリのみ使用）
        /// </summary>
        private static void LogException(string type, Exception ex, string logPath)
        {
            // Any failure while logging is swallowed, so calling this from an exception handler
            // cannot raise a second exception; each call appends one block that starts with a
            // dashed line.
            try
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendLine("------------------------------------------------------------");
                sb.AppendLine($"日時      : {DateTime.Now:yyyy/MM/dd HH:mm:ss.fff}");
                sb.AppendLine($"スレッド  : {Thread.CurrentThread.ManagedThreadId}");
                sb.AppendLine($"種類      : {type}");
                sb.AppendLine($"メッセージ: {ex?.Message}");
                sb.AppendLine($"ソース    : {ex?.Source}");
                sb.AppendLine($"ターゲット: {ex?.TargetSite}");
                sb.AppendLine("スタックトレース:");
                sb.AppendLine(ex?.StackTrace);
                sb.AppendLine();
                File.AppendAllText(logPath, sb.ToString(), Encoding.UTF8);
            }
            catch { }
        }
    }
}
