using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace ESMon2026.Tests
{
    /// <summary>Every test runs in this collection, so the controllers end with the run.</summary>
    [CollectionDefinition("serial")]
    public class SerialCollection : ICollectionFixture<SerialCollection>, IDisposable
    {
        public void Dispose() { Controller.StopAll(); }
    }

    /// <summary>
    /// Drives MainForm as Program.Main builds it and a user meets it: ESMon2026.ini written beside
    /// the test assembly, menus and buttons clicked, text boxes, title and status line read, and
    /// DataReceived raised as the launcher raises it.
    /// </summary>
    internal sealed class App : IDisposable
    {
        public static readonly string IniPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ESMon2026.ini");
        public readonly MainForm Form;

        public App(string model, string port, string ini = "")
        {
            File.WriteAllText(IniPath, "[CommForm]\nPort=" + port + "\nUnit=" + model + "\n" + ini);
            Form = new MainForm();
            Form.Show();
            Pump(200);
        }

        public static IniFile SavedIni() { return new IniFile(); }

        /// <summary>Pumps messages, and serial events unless serial is false, until cond holds or ms pass.</summary>
        public static bool Wait(Func<bool> cond, int ms = 6000, bool serial = true)
        {
            Stopwatch sw = Stopwatch.StartNew();
            while (true)
            {
                if (serial) SerialLauncher.Launcher.Raise_DataReceived();
                Application.DoEvents();
                if (cond()) return true;
                if (sw.ElapsedMilliseconds > ms) return false;
                Thread.Sleep(10);
            }
        }

        public static void Pump(int ms) { Wait(() => false, ms); }

        public void Menu(string caption)
        {
            MenuStrip ms = Form.Controls.OfType<MenuStrip>().Last();
            ms.Items.OfType<ToolStripMenuItem>().SelectMany(m => m.DropDownItems.OfType<ToolStripMenuItem>())
                .Single(m => m.Text == caption).PerformClick();
            Pump(100);
        }

        public Button Button(string caption)
        {
            return Form.Controls.OfType<Button>().Last(b => b.Visible && b.Text == caption);
        }

        public void Click(string caption)
        {
            Button(caption).PerformClick();
            Pump(100);
        }

        public T Control<T>(Point p) where T : Control
        {
            return Form.Controls.OfType<T>().Last(c => c.Visible && c.Location == p);
        }

        /// <summary>Setpoint (col 0) or measured-value (col 1) box of row k, where PnlObj puts it.</summary>
        public TextBox Readout(int k, int col)
        {
            return Control<TextBox>(new Point(PnlObj.Get_labXpos(k) + 50 + col * 90, PnlObj.Get_LabYpos(k) - 4));
        }

        public string Status { get { return Form.Controls.OfType<InfoTextBox>().Last().Text; } }

        public static T Open<T>() where T : Form
        {
            return Application.OpenForms.OfType<T>().LastOrDefault();
        }

        /// <summary>Answers the next modal dialog from a timer, as a user would.</summary>
        public static void Answer(Action<Form> answer)
        {
            System.Windows.Forms.Timer t = new System.Windows.Forms.Timer { Interval = 50 };
            t.Tick += (s, e) =>
            {
                Form dlg = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Modal);
                if (dlg == null) return;
                t.Stop();
                answer(dlg);
            };
            t.Start();
        }

        /// <summary>ファイル > 新規データファイル, with path typed into the file dialog.</summary>
        public void NewDataFile(string path)
        {
            Answer(dlg =>
            {
                dlg.Controls.OfType<ComboBox>().First(c => c.GetType() == typeof(ComboBox) && !c.Text.Contains("*.csv")).Text = path;
                dlg.Controls.OfType<Button>().First(b => b.Text == "Open").PerformClick();
            });
            Menu("新規データファイル(N)");
        }

        public bool HasButton(string caption)
        {
            return Form.Controls.OfType<Button>().Any(b => b.Visible && b.Text == caption);
        }

        /// <summary>Stops a run and the communication, then closes every window.</summary>
        public void Dispose()
        {
            if (!Form.IsDisposed && HasButton("運転停止"))
            {
                Click("運転停止");
                Wait(() => HasButton("運転開始"), 3000);
            }
            if (!Form.IsDisposed && HasButton("通信停止"))
                Click("通信停止");
            foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f != Form).ToList())
                f.Close();
            if (!Form.IsDisposed)
                Form.Close();
            Pump(100);
        }
    }

    /// <summary>
    /// stubs/controller.py on a pty linked where SerialPort.GetPortNames lists it; one a model,
    /// kept running for the whole test run.
    /// </summary>
    internal sealed class Controller
    {
        private static readonly Dictionary<string, Controller> running = new Dictionary<string, Controller>();
        private readonly Process proc;
        private readonly List<string> received = new List<string>();
        public readonly string Port;

        public static void StopAll()
        {
            foreach (Controller c in running.Values)
                Process.Start("kill", c.proc.Id.ToString()).WaitForExit();
        }

        public static Controller For(string model)
        {
            lock (running)
            {
                if (!running.ContainsKey(model)) running[model] = new Controller(model);
                return running[model];
            }
        }

        private Controller(string model)
        {
            Port = "/dev/ttyUSB-esmon-" + model.Substring(0, 3).ToLowerInvariant();
            string root = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(root, "ESMon2026.csproj"))) root = Path.GetDirectoryName(root);
            proc = Process.Start(new ProcessStartInfo("python3",
                "\"" + Path.Combine(root, "stubs", "controller.py") + "\" --model \"" + model + "\" --link " + Port)
            { UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true });
            proc.OutputDataReceived += (s, e) => { if (e.Data != null) lock (received) received.Add(e.Data); };
            proc.BeginOutputReadLine();
            Assert.True(App.Wait(() => File.Exists(Port), 5000), "controller did not start");
        }

        /// <summary>A message typed at the controller, sent to the program with CR.</summary>
        public void Send(string line)
        {
            proc.StandardInput.WriteLine(line);
            proc.StandardInput.Flush();
        }

        /// <summary>
        /// Sends line until cond holds, at most three times: a streamed message in the same chunk
        /// can overwrite the value before it is seen.
        /// </summary>
        public bool SendUntil(string line, Func<bool> cond)
        {
            for (int i = 0; i < 3; i++)
            {
                Send(line);
                if (App.Wait(cond, 2000)) return true;
            }
            return false;
        }

        /// <summary>Stops the controller's process for ms, so the line goes quiet, then lets it go on.</summary>
        public void Silence(int ms)
        {
            Process.Start("kill", "-STOP " + proc.Id).WaitForExit();
            new Thread(() => { Thread.Sleep(ms); Process.Start("kill", "-CONT " + proc.Id).WaitForExit(); }) { IsBackground = true }.Start();
        }

        public int Mark() { lock (received) return received.Count; }

        /// <summary>Whether the controller received cmd after mark, pumping the program meanwhile.</summary>
        public bool Received(int mark, string cmd, int ms = 3000)
        {
            return App.Wait(() => { lock (received) return received.Skip(mark).Contains("<- " + cmd); }, ms);
        }
    }
}
