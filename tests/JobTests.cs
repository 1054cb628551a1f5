/*
 * Exercises the program end to end. Each fact builds a stub controller for one model and opens the
 * main window through App. It then drives the window by button captions, menu texts and control
 * positions, and waits on visible results such as readouts, the title or data-file text. Commands
 * the program sends are checked with a Mark taken before the action and Received after it. Several
 * facts dispose the App and then read App.SavedIni(), so they check what exit wrote. The serial
 * collection keeps these facts from running in parallel with one another.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Xunit;

namespace ESMon2026.Tests
{
    /// <summary>
    /// One test a job, through MainForm as Program.Main builds it, against stubs/controller.py.
    /// </summary>
    [Collection("serial")]
    public class JobTests
    {
        private const string KCL = CommForm.KCL2000AW;
        private const string DRC = CommForm.DRC2000;
        /// <summary>
        /// A two-decimal number with an optional minus: it matches "23.45" or "-5.00" but not
        /// "23.4" or "". A match is taken as proof that a box holds a live value.
        /// </summary>
        private static readonly Regex F2 = new Regex(@"^-?\d+\.\d\d$");

        /// <summary>
        /// Opened with FileShare.ReadWrite so the file can be read while the program still holds it
        /// open for logging. It is decoded as Shift_JIS so the Japanese event texts compare
        /// correctly.
        /// </summary>
        internal static string ReadData(string path)
        {
            using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (StreamReader sr = new StreamReader(fs, Encoding.GetEncoding("shift_jis")))
                return sr.ReadToEnd();
        }

        /// <summary>
        /// Handles LF and CRLF alike. Empty lines are dropped, so index 0 is the first line with
        /// text.
        /// </summary>
        internal static string[] Lines(string text)
        {
            return text.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries).Select(l => l.TrimEnd('\r')).ToArray();
        }

        /// <summary>
        /// Starts communication and returns once any visible text box shows a two-decimal value;
        /// the caller owns and disposes the App.
        /// </summary>
        internal static App Connected(Controller ctl, string model = KCL)
        {
            App app = new App(model, ctl.Port);
            app.Click("通信開始");
            Assert.True(App.Wait(() => app.Form.Controls.OfType<TextBox>().Any(t => t.Visible && F2.IsMatch(t.Text))));
            return app;
        }

        [Fact]
        public void Start_OpensThePanelFromTheSettings_AndExitSavesThem()
        {
            // The third App argument is the settings text, so the bounds and the interval box
            // start from it; the box at 495,30 reading 5 shows that Intr was loaded.
            Controller ctl = Controller.For(KCL);
            using (App app = new App(KCL, ctl.Port, "[MainForm]\nLeft=30\nTop=40\nWidth=1000\nHeight=700\nIntr=5\n"))
            {
                Assert.Equal(new Rectangle(30, 40, 1000, 700), app.Form.Bounds);
                // Before communication starts, the title shows the model and the port marked 未接続.
                Assert.Equal("ESMon2026 [KCL-2000A/W]  [" + ctl.Port + ":未接続]", app.Form.Text);
                Assert.Equal(new[] { "ファイル(F)", "操作(O)", "設定(S)", "About(H)" },
                    app.Form.Controls.OfType<MenuStrip>().Single().Items.Cast<ToolStripItem>().Select(m => m.Text));
                Assert.Equal(new[] { "通信開始", "運転開始", "設定変更", "データ記録開始" }, app.Form.Controls.OfType<Button>().Select(b => b.Text));
                Assert.Contains(app.Form.Controls.OfType<Label>(), l => l.Visible && l.Text == "湿度");
                Assert.True(app.Readout(1, 1).Visible);
                Assert.Single(app.Form.Controls.OfType<DrawPict>());
                TextBox intr = app.Control<TextBox>(new Point(495, 30));
                Assert.Equal("5", intr.Text);

                // The interval and location change without touching the size, so the saved section
                // must show the new values with 1000 by 700 kept.
                intr.Text = "7";
                app.Form.Location = new Point(50, 60);
                app.Menu("終了(X)");
            }
            // Read after the using block, by which time exit has written the file.
            IniFile ini = App.SavedIni();
            Assert.Equal(new[] { 50, 60, 1000, 700, 7 }, new[] { ini.mainFormInfo.Get_Left(), ini.mainFormInfo.Get_Top(),
                ini.mainFormInfo.Get_Width(), ini.mainFormInfo.Get_Height(), ini.mainFormInfo.Get_Intr() });
        }

        [Fact]
        public void CommSettings_ApplyStoresThemAndRebuildsThePanelForTheNewModel()
        {
            // The graph settings window is opened first so the test can see it relabel itself
            // after the model change.
            Controller ctl = Controller.For(KCL);
            using (App app = new App(KCL, ctl.Port))
            {
                app.Menu("トレンドグラフ設定(Z)");
                SettingGrapForm grap = App.Open<SettingGrapForm>();
                app.Menu("通信設定(Y)");
                CommForm comm = App.Open<CommForm>();
                // The combos come in the order port, rate, unit.
                ComboBox[] combos = comm.Controls.OfType<ComboBox>().ToArray();
                Assert.Equal(ctl.Port, combos[0].Text);
                combos[1].SelectedItem = "9600";
                combos[2].SelectedItem = DRC;
                combos[1].Text = "57600";   // typed, not listed: only a listed rate can be chosen
                comm.Controls.OfType<Button>().Single(b => b.Text == "適用").PerformClick();
                App.Pump(100);
                // After apply, the typed 57600 has been replaced by the last listed choice, 9600.
                Assert.Equal("9600", combos[1].Text);

                // With DRC chosen, the title names the new model, the panel shows SAMPLE5 instead
                // of humidity, and the graph window's second group control reads MEASURE.
                Assert.Equal("ESMon2026 [DRC-2000]  [" + ctl.Port + ":未接続]", app.Form.Text);
                Assert.Contains(app.Form.Controls.OfType<Label>(), l => l.Visible && l.Text == "SAMPLE5");
                Assert.DoesNotContain(app.Form.Controls.OfType<Label>(), l => l.Visible && l.Text == "湿度");
                Assert.Equal("MEASURE", grap.Controls.OfType<GroupBox>().Single().Controls[1].Text);
            }
            // Unit and rate must both reach the saved file.
            IniFile ini = App.SavedIni();
            Assert.Equal(DRC, ini.commFormInfo.Get_Unit());
            Assert.Equal(9600, ini.commFormInfo.Get_Boud());
        }

        [Fact]
        public void CommStartAndStop_SendXonXoff_TitleFollows_AndReadoutsAreCleared()
        {
            Controller ctl = Controller.For(KCL);
            using (App app = new App(KCL, ctl.Port))
            {
                // The mark is taken before the click so only commands sent afterwards count for
                // Received.
                int mark = ctl.Mark();
                app.Click("通信開始");
                Assert.True(ctl.Received(mark, "XON"));
                Assert.EndsWith(":通信中]", app.Form.Text);
                Assert.True(App.Wait(() => F2.IsMatch(app.Readout(0, 1).Text)));

                // A silent controller: the time-out shows while the window runs on, 通信中 once data is back.
                ctl.Silence(14000);
                // These are bounded waits: up to 13 s for the time-out title during the 14 s
                // silence, then up to 6 s more for 通信中 to return.
                Assert.True(App.Wait(() => app.Form.Text.EndsWith(":受信タイムアウト]"), 13000));
                Assert.True(App.Wait(() => app.Form.Text.EndsWith(":通信中]"), 6000));

                mark = ctl.Mark();
                app.Menu("通信停止(S)");
                Assert.True(ctl.Received(mark, "XOFF"));
                Assert.EndsWith(":未接続]", app.Form.Text);
                // Stopping clears the readouts to empty text and relabels the first button back to
                // 通信開始.
                Assert.Equal("", app.Readout(0, 1).Text);
                Assert.Equal("通信開始", app.Form.Controls.OfType<Button>().First().Text);
            }
        }

        [Fact]
        public void LiveReadouts_ShowEachMessageInItsBox()
        {
            Controller ctl = Controller.For(KCL);
            using (App app = Connected(ctl))
            {
                // A message is a letter followed by a number in hundredths: M2345 appears as 23.45
                // in row 0, column 1, and U4567 as 45.67 in row 1, column 1.
                Assert.True(ctl.SendUntil("M2345", () => app.Readout(0, 1).Text == "23.45"));
                Assert.True(ctl.SendUntil("U4567", () => app.Readout(1, 1).Text == "45.67"));
            }
        }

        [Fact]
        public void LiveReadouts_DRC2000_TakeMValuesAndProgramSegment()
        {
            Controller ctl = Controller.For(DRC);
            using (App app = Connected(ctl, DRC))
            {
                // The six measured boxes sit at y 86, 105 px apart starting from x 158: j = 0 is
                // at 158 and j = 5 at 683.
                Func<int, string> pv = j => app.Control<TextBox>(new Point(158 + j * 105, 86)).Text;
                // Each of the six comma-separated values goes to its own box: 1000 shows as 10.00
                // and 1500 as 15.00.
                Assert.True(ctl.SendUntil("M1000,1100,1200,1300,1400,1500", () => pv(0) == "10.00" && pv(5) == "15.00"));
                // An M message glued to the PS reply keeps every value in its slot.
                Assert.True(ctl.SendUntil("PS0M3000,3100,3200,3300,3400,3500", () => pv(0) == "30.00" && pv(1) == "31.00" && pv(5) == "35.00"));
                // A message behind a "PS-1" reply in the same chunk is taken at once.
                Assert.True(ctl.SendUntil("PS-1 M5000,5100,5200,5300,5400,5500", () => pv(0) == "50.00" && pv(5) == "55.00"));

                // Starting a run must fill the setpoint readout and show 1 in the boxes at 700,30
                // and 870,30.
                app.Click("運転開始");
                Assert.True(App.Wait(() => F2.IsMatch(app.Readout(0, 0).Text)
                    && app.Control<TextBox>(new Point(700, 30)).Text == "1" && app.Control<TextBox>(new Point(870, 30)).Text == "1"));
            }
        }

        [Fact]
        public void RunStartAndStop_SendRAndW_AndTheRepliesSwitchTheRunState()
        {
            Controller ctl = Controller.For(KCL);
            using (App app = Connected(ctl))
            {
                // Run start must send R and stop must send W; the state switch is checked through
                // the status text and the setpoint readout.
                int mark = ctl.Mark();
                app.Click("運転開始");
                Assert.True(ctl.Received(mark, "R"));
                Assert.True(App.Wait(() => app.Status.Contains("運転中") && F2.IsMatch(app.Readout(0, 0).Text)));
                Assert.Equal("運転停止", app.Form.Controls.OfType<Button>().ElementAt(1).Text);

                mark = ctl.Mark();
                app.Menu("運転停止(E)");
                Assert.True(ctl.Received(mark, "W"));
                // After stop, the setpoint readout is emptied and the second button reads 運転開始
                // again.
                Assert.True(App.Wait(() => app.Status.Contains("停止中") && app.Readout(0, 0).Text == ""));
                Assert.Equal("運転開始", app.Form.Controls.OfType<Button>().ElementAt(1).Text);
            }
        }

        [Fact]
        public void SetpointChange_ClosingTheDialogSendsAndLogsTheEditedSetpoint()
        {
            Controller ctl = Controller.For(KCL);
            // A fresh temp path on each run keeps data files from different runs apart.
            string path = Path.Combine(Path.GetTempPath(), "esmon-sv-" + Guid.NewGuid() + ".csv");
            using (App app = Connected(ctl))
            {
                app.NewDataFile(path);
                app.Click("運転開始");
                Assert.True(App.Wait(() => F2.IsMatch(app.Readout(0, 0).Text) && F2.IsMatch(app.Readout(1, 0).Text)));
                app.Click("設定変更");
                SettingForm1 dlg = App.Open<SettingForm1>();
                // The dialog opens with one text box for each current setpoint readout, in the
                // same order.
                Assert.Equal(new[] { app.Readout(0, 0).Text, app.Readout(1, 0).Text }, dlg.myTextBox.Select(t => t.Text));

                // The value 31.5 goes out as T03150, five digits in hundredths, and is then shown
                // and logged as 31.50.
                dlg.myTextBox[0].Text = "31.5";
                int mark = ctl.Mark();
                dlg.myBtn.PerformClick();
                Assert.True(ctl.Received(mark, "T03150"));
                Assert.True(App.Wait(() => app.Readout(0, 0).Text == "31.50"));
                Assert.Contains(",設定温度変更,31.50,℃", ReadData(path));
            }
        }

        [Fact]
        public void TrendGraph_SamplesEverySecondAndDrawsTheSeries()
        {
            Controller ctl = Controller.For(KCL);
            using (App app = Connected(ctl))
            {
                // Three seconds of elapsed time give the graph a few one-second samples before it
                // is rendered.
                Assert.True(App.Wait(() => app.Status.Contains("経過時間 00:00:03")));
                PictureBox plot = app.Form.Controls.OfType<DrawPict>().Single().myGrap;
                using (Bitmap bmp = new Bitmap(plot.Width, plot.Height))
                {
                    plot.DrawToBitmap(bmp, new Rectangle(Point.Empty, bmp.Size));
                    int red = Color.Red.ToArgb();
                    // Passes when any pixel of the rendered plot is exactly Color.Red.
                    Assert.Contains(Enumerable.Range(0, bmp.Width), x => Enumerable.Range(0, bmp.Height).Any(y => bmp.GetPixel(x, y).ToArgb() == red));
                }
            }
        }

        [Fact]
        public void GraphSettings_ApplyChecksAndStoresLimitsSpanAndSeries()
        {
            Controller ctl = Controller.For(KCL);
            using (App app = new App(KCL, ctl.Port))
            {
                app.Menu("トレンドグラフ設定(Z)");
                SettingGrapForm g = App.Open<SettingGrapForm>();
                Func<string, TextBox> box = name => g.Controls.OfType<TextBox>().Single(t => t.Name == name);
                // MaxBox3 and MinBox3 end up as TempMax and TempMin, and MaxBox2 as HumiMax; the
                // 500 entered there comes back as 100 after apply.
                box("MaxBox3").Text = "80";
                box("MinBox3").Text = "-10";
                box("MaxBox2").Text = "500";
                box("INTER").Text = "30";
                // Check box 3 in the group is HumiPV in Plot order (TempSV, TempPV, HumiSV,
                // HumiPV), so only that flag becomes 0.
                g.Controls.OfType<GroupBox>().Single().Controls.OfType<CheckBox>().ElementAt(3).Checked = false;
                g.Controls.OfType<Button>().Single(b => b.Text == "適用").PerformClick();
                Assert.Equal("100", box("MaxBox2").Text);
            }
            IniFile.GrapFormInfo gi = App.SavedIni().grapFormInfo;
            Assert.Equal(new[] { 80f, -10f, 100f }, new[] { gi.Get_TempMax(), gi.Get_TempMin(), gi.Get_HumiMax() });
            Assert.Equal(30, gi.Get_TRange());
            Assert.Equal(new[] { 1, 0 }, new[] { gi.Get_HumiSV(), gi.Get_HumiPV() });
        }

        [Fact]
        public void DataFile_HeaderRowsAtTheIntervalAndRunEvents()
        {
            Controller ctl = Controller.For(KCL);
            string path = Path.Combine(Path.GetTempPath(), "esmon-data-" + Guid.NewGuid() + ".csv");
            using (App app = Connected(ctl))
            {
                app.NewDataFile(path);
                // An interval of 1 s lets several rows be written within the 2.5 s pump.
                app.Control<TextBox>(new Point(495, 30)).Text = "1";
                app.Click("データ記録開始");
                App.Pump(2500);
                app.Click("運転開始");
                Assert.True(App.Wait(() => ReadData(path).Contains(",運転開始")));
                app.Click("運転停止");
                Assert.True(App.Wait(() => ReadData(path).Contains(",運転停止")));
                app.Click("データ記録停止");
                app.Menu("データファイルを閉じる（C)");
            }
            string[] lines = Lines(ReadData(path));
            Assert.Equal("日付,時刻,経過時間,温度設定値,温度計測値,湿度設定値,湿度計測値", lines[0]);
            // The first row after the header is at elapsed time 00:00:00, with empty setpoint
            // columns and two-decimal measured values.
            Assert.Matches(@"^\d{4}/\d\d/\d\d,\d\d:\d\d:\d\d,00:00:00,,-?\d+\.\d\d,,-?\d+\.\d\d$", lines[1]);
            // Counts rows of seven plain numeric fields, blanks allowed. Event rows carry text and
            // do not match, so at least three of these are interval rows.
            Assert.True(lines.Count(l => Regex.IsMatch(l, @"^[\d/]+,[\d:]+,[\d:]+(,[-\d.]*){4}$")) >= 3);
        }

        [Fact]
        public void Alarms_PopUpOneReusedWindow_AndAreLoggedWithTheirClears()
        {
            Controller ctl = Controller.For(KCL);
            string path = Path.Combine(Path.GetTempPath(), "esmon-alarm-" + Guid.NewGuid() + ".csv");
            using (App app = Connected(ctl))
            {
                app.NewDataFile(path);
                // An alarm still waiting when the once-a-second tick runs is read, not discarded.
                ctl.Send("A1");
                // Allows up to 2.5 s for the alarm window to appear after a single A1 send.
                Assert.True(App.Wait(() => App.Open<AlarmForm>() != null, 2500, serial: false));
                AlarmForm alarm = App.Open<AlarmForm>();
                Assert.Contains(alarm.Controls.OfType<Button>(), b => b.Text == "温度上限警報[1]");

                // A second alarm must add its button to the same window rather than open another.
                Assert.True(ctl.SendUntil("A3", () => alarm.Controls.OfType<Button>().Any(b => b.Text == "湿度上限警報[3]")));
                Assert.Single(Application.OpenForms.OfType<AlarmForm>());
                // C1 logs the clear of alarm 1 by name, while a bare C logs a clear with no name
                // as the last line.
                Assert.True(ctl.SendUntil("C1", () => ReadData(path).Contains(",アラーム解除,温度上限警報[1]")));
                Assert.True(ctl.SendUntil("C", () => ReadData(path).TrimEnd().EndsWith(",アラーム解除")));
            }
            string data = ReadData(path);
            Assert.Contains(",アラーム発生,温度上限警報[1]", data);
            Assert.Contains(",アラーム発生,湿度上限警報[3]", data);
            Assert.Contains(",アラーム解除,温度上限警報[1]", data);
        }

        [Fact]
        public void VersionBox_ShowsNameAndVersion_AndKeepsItsPlace()
        {
            Controller ctl = Controller.For(KCL);
            using (App app = new App(KCL, ctl.Port))
            {
                app.Menu("バージョン情報(Z)...");
                VersionForm v = App.Open<VersionForm>();
                Assert.Equal(new[] { "ESMon2026", "Version " + typeof(MainForm).Assembly.GetName().Version },
                    v.Controls.OfType<Label>().Select(l => l.Text));
                // Moving and then closing must store the place: reopening yields a new form at
                // 123,145, and the saved file keeps Left 123.
                v.Location = new Point(123, 145);
                v.Controls.OfType<Button>().Single().PerformClick();
                App.Pump(100);

                app.Menu("バージョン情報(Z)...");
                Assert.NotSame(v, App.Open<VersionForm>());
                Assert.Equal(new Point(123, 145), App.Open<VersionForm>().Location);
            }
            Assert.Equal(123, App.SavedIni().versionForInfo.Get_Left());
        }

        [Fact]
        public void Help_MenuOpensNoErrorAndTheHelpFileShipsBesideTheProgram()
        {
            Controller ctl = Controller.For(KCL);
            bool dialog = false;
            using (App app = new App(KCL, ctl.Port))
            {
                // Any dialog that appears is recorded and closed, so the flag must stay false.
                App.Answer(d => { dialog = true; d.Close(); });
                app.Menu("ヘルプ(H)");
                App.Pump(300);
            }
            Assert.False(dialog);
            byte[] chm = File.ReadAllBytes(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Help_V2.1.chm"));
            // The shipped help file must begin with the CHM signature "ITSF".
            Assert.Equal("ITSF", Encoding.ASCII.GetString(chm, 0, 4));
        }

        [Fact]
        public void Crash_IsAppendedToCrashLog()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            string log = Path.Combine(dir, "CrashLog.txt");
            // Deleted first so that only the two runs below count.
            File.Delete(log);
            for (int i = 0; i < 2; i++)
            {
                ProcessStartInfo psi = new ProcessStartInfo("mono", "ESMon2026.exe") { UseShellExecute = false, WorkingDirectory = dir };
                // With DISPLAY removed, each run is expected to fail in Main and append one
                // record, so two runs give exactly two matching headers.
                psi.EnvironmentVariables.Remove("DISPLAY");
                // Each run must exit within 30 s.
                using (Process p = Process.Start(psi)) Assert.True(p.WaitForExit(30000));
            }
            string text = File.ReadAllText(log);
            Assert.Equal(2, Regex.Matches(text, "種類      : Main例外 \\(step=").Count);
        }
    }
}
