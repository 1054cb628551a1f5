/*
 * Checks the rules the jobs rely on: the settings file round trip and its defaults, graph scale
 * choice, the receive timeout, run stop flags, the scrolling time window, data rows and alarm
 * lookup, and two UI rules driven through a running app. Many tests delete App.IniPath first so
 * that a new IniFile starts from defaults. The "serial" collection keeps these tests from running
 * in parallel with the others that share that file.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Xunit;
using RcvID = ESMon2026.InfoDisp.RcvID;

namespace ESMon2026.Tests
{
    /// <summary>
    /// The rules the jobs rest on: settings file, state, graph window, data file, checks.
    /// </summary>
    [Collection("serial")]
    public class RuleTests
    {
        [Fact]
        public void Settings_ValuesSetAndSavedComeBackFromANewIniFile()
        {
            // Removing the file first means anything read back below can only have come from this
            // save.
            File.Delete(App.IniPath);
            IniFile ini = new IniFile();
            ini.commFormInfo.Set_Unit(CommForm.LST2000);
            ini.commFormInfo.Set_Boud(CommForm.bps4800);
            ini.grapFormInfo.Set_TempMax(80.5f);
            ini.grapFormInfo.Set_DRCTempPV3(0);
            ini.versionForInfo.Set_Top(77);
            // With a manual start position the Bounds give left, top, width and height, and 42 is
            // read back through Get_Intr.
            using (Form f = new Form { StartPosition = FormStartPosition.Manual, Bounds = new Rectangle(11, 22, 640, 480) })
                ini.save(f, 42);

            // A second IniFile shares nothing with the first except the file written by save.
            IniFile back = new IniFile();
            Assert.Equal(CommForm.LST2000, back.commFormInfo.Get_Unit());
            // Set_Boud took the CommForm.bps4800 constant, but Get_Boud returns the plain rate
            // 4800.
            Assert.Equal(4800, back.commFormInfo.Get_Boud());
            Assert.Equal(80.5f, back.grapFormInfo.Get_TempMax());
            // After PV3 was set to 0, PV4 is expected to read 1.
            Assert.Equal(new[] { 0, 1 }, new[] { back.grapFormInfo.Get_DRCTempPV3(), back.grapFormInfo.Get_DRCTempPV4() });
            Assert.Equal(77, back.versionForInfo.Get_Top());
            Assert.Equal(new[] { 11, 22, 640, 480, 42 }, new[] { back.mainFormInfo.Get_Left(), back.mainFormInfo.Get_Top(),
                back.mainFormInfo.Get_Width(), back.mainFormInfo.Get_Height(), back.mainFormInfo.Get_Intr() });
        }

        [Fact]
        public void Settings_AMissingOrDamagedFileGivesTheDefaults()
        {
            File.Delete(App.IniPath);
            IniFile missing = new IniFile();
            // The text has a non-numeric rate, a key with no '=', a comma decimal with a trailing
            // letter, an empty value and a stray line, and it must still give the same defaults as
            // no file at all.
            File.WriteAllText(App.IniPath, "[CommForm]\nBoud=fast\nUnit\n[GrapForm]\nTempMax=1,5x\nTRange=\n garbage\n");
            IniFile damaged = new IniFile();
            foreach (IniFile ini in new[] { missing, damaged })
            {
                Assert.Equal(CommForm.KCL2000AW, ini.commFormInfo.Get_Unit());
                Assert.Equal(19200, ini.commFormInfo.Get_Boud());
                Assert.Equal("COM1", ini.commFormInfo.Get_Port());
                Assert.InRange(ini.grapFormInfo.Get_TRange(), 12, 720);
                Assert.InRange(ini.grapFormInfo.Get_TempMax(), SettingGrapForm.limit[4].MaxMin, SettingGrapForm.limit[4].MaxMax);
                // Besides the default max lying within limit[4], it must stay above the default
                // min.
                Assert.True(ini.grapFormInfo.Get_TempMax() > ini.grapFormInfo.Get_TempMin());
                Assert.Equal(-1, ini.versionForInfo.Get_Left());
                Assert.True(ini.mainFormInfo.Get_Width() > 930);
            }
        }

        [Fact]
        public void GraphScale_FollowsTheSeries_WithTheLightStageOnFLI2000AAndH()
        {
            IniFile.GrapFormInfo gi = new IniFile().grapFormInfo;
            // Get_Max and Get_Min pick the limit by series and model. MV3 on DRC2000 uses
            // temperature and UV on KCL2000AW uses humidity. LV uses the light stage limit on
            // FLI2000H but the plain light limit on FLI2000T.
            Assert.Equal(gi.Get_TempMax(), gi.Get_Max(RcvID.MV3, CommForm.ModelType.DRC2000));
            Assert.Equal(gi.Get_HumiMin(), gi.Get_Min(RcvID.UV, CommForm.ModelType.KCL2000AW));
            Assert.Equal(gi.Get_LightStageMax(), gi.Get_Max(RcvID.LV, CommForm.ModelType.FLI2000H));
            Assert.Equal(gi.Get_LightMax(), gi.Get_Max(RcvID.LV, CommForm.ModelType.FLI2000T));
            Assert.Equal(gi.Get_UVMin(), gi.Get_Min(RcvID.VV, CommForm.ModelType.LST2000));
        }

        [Fact]
        public void ReceiveTimeOut_ShowsOnceTheLimitPasses_AndAnArrivalResetsIt()
        {
            StatusMangger stat = new StatusMangger();
            stat.Set_Connect(true);
            stat.Set_RcvTimeOut(false, 0);
            // Each is_RcvTimeOut call counts toward the limit: the first ten return false and the
            // eleventh, below, returns true.
            for (int i = 0; i < 10; i++)
                Assert.False(stat.is_RcvTimeOut());
            Assert.Equal("通信中", stat.Get_ConnectName());
            Assert.True(stat.is_RcvTimeOut());
            Assert.Equal("受信タイムアウト", stat.Get_ConnectName());
            // A new arrival clears the count, so the name goes back to 通信中.
            stat.Set_RcvTimeOut(false, 0);
            Assert.Equal("通信中", stat.Get_ConnectName());
        }

        [Fact]
        public void RunStop_ClearsOnlyTheSetpointFlags()
        {
            bool[] flags = Enumerable.Repeat(true, InfoDisp.GrapLineCnt).ToArray();
            // Flags_Clear with "SV" clears TV, OV and TV0 but keeps MV, UV and MV6.
            StatusMangger.Flags_Clear(flags, "SV");
            Assert.Equal(new[] { false, true, false, true }, new[] { flags[(int)RcvID.TV], flags[(int)RcvID.MV], flags[(int)RcvID.OV], flags[(int)RcvID.UV] });
            Assert.Equal(new[] { false, true }, new[] { flags[(int)RcvID.TV0], flags[(int)RcvID.MV6] });
        }

        /// <summary>
        /// Appends n samples with every series marked received. The values are all zero because
        /// only the count matters to the window.
        /// </summary>
        private static void AddSamples(LogBuffer log, int n)
        {
            int[] val = new int[InfoDisp.GrapLineCnt];
            bool[] rcv = Enumerable.Repeat(true, InfoDisp.GrapLineCnt).ToArray();
            for (int i = 0; i < n; i++)
                log.AddVal(false, true, val, rcv);
        }

        /// <summary>
        /// Resets the settings so that only TRange differs from the defaults. TimeShift takes the
        /// log and the settings by ref.
        /// </summary>
        private static TimeShift NewWindow(LogBuffer log, int range)
        {
            File.Delete(App.IniPath);
            IniFile ini = new IniFile();
            ini.grapFormInfo.Set_TRange(range);
            return new TimeShift(ref log, ref ini);
        }

        [Fact]
        public void TimeWindow_FollowsAGrowingLog()
        {
            LogBuffer log = new LogBuffer();
            TimeShift ts = NewWindow(log, 12);
            AddSamples(log, 720);
            // With TRange 12, up to 720 samples fit. The origin follows ceil((count−720)/60): 721
            // gives 1 and 781 gives 2.
            Assert.False(ts.Is_AutoTimeShift(12, log.Get_cnt()));
            AddSamples(log, 1);
            Assert.True(ts.Is_AutoTimeShift(12, log.Get_cnt()));
            Assert.Equal(1, ts.Get_XoTime(12, log.Get_cnt()));
            AddSamples(log, 60);
            Assert.True(ts.Is_AutoTimeShift(12, log.Get_cnt()));
            Assert.Equal(2, ts.Get_XoTime(12, log.Get_cnt()));
            // After 781 samples the valid indexes run from 0 to 780.
            Assert.True(log.Is_Enable(RcvID.MV, 780));
            Assert.False(log.Is_Enable(RcvID.MV, 781));
        }

        [Fact]
        public void TimeWindow_DragMovesBack_IsBoundedAtBothEnds_AndStopsFollowingUntilDraggedBack()
        {
            LogBuffer log = new LogBuffer();
            TimeShift ts = NewWindow(log, 12);
            AddSamples(log, 2160);
            // 2160 samples give (2160−720)/60 = 24.
            Assert.Equal(24, ts.Get_XoTime(12, log.Get_cnt()));

            ts.Mouse_Down(600);
            Assert.True(ts.Get_MouseDownStat());
            // A 100-pixel drag to the right on a 1200-pixel width moves the origin back one step,
            // from 24 to 23.
            Assert.True(ts.Mouse_Move(700, 1200));
            Assert.Equal(23, ts.Get_XoTime());
            AddSamples(log, 120);
            // While the window is dragged back, new samples do not turn following back on.
            Assert.False(ts.Is_AutoTimeShift(12, log.Get_cnt()));

            // Large moves are clamped. One end is 0, and the other is 26 for the 2280 samples now
            // logged ((2280−720)/60).
            ts.Mouse_Move(100000, 1200);
            Assert.Equal(0, ts.Get_XoTime());
            ts.Mouse_Move(-100000, 1200);
            Assert.Equal(26, ts.Get_XoTime());
            // After release, moves are ignored. Because the window was left at the newest end, the
            // next 60 samples resume following.
            ts.Mouse_Up();
            Assert.False(ts.Mouse_Move(0, 1200));
            AddSamples(log, 60);
            Assert.True(ts.Is_AutoTimeShift(12, log.Get_cnt()));
        }

        [Fact]
        public void DataRows_HeaderForTheModel_ANotReceivedValueIsEmpty_RowsEverySecThSecond()
        {
            // An in-memory stream lets the rows be read back. The UTF-8 writer's BOM is stripped
            // before splitting.
            MemoryStream ms = new MemoryStream();
            StreamWriter w = new StreamWriter(ms, Encoding.UTF8);
            FileWriter fw = new FileWriter();
            int[] val = new int[InfoDisp.GrapLineCnt];
            bool[] rcv = new bool[InfoDisp.GrapLineCnt];
            val[(int)RcvID.TV] = 2534;
            val[(int)RcvID.MV] = 2012;
            val[(int)RcvID.LV] = 5;
            // TV holds a value but is not marked received, so its column must come out empty. MV
            // 2012 is written as 20.12 and LV 5 as 5.
            rcv[(int)RcvID.MV] = rcv[(int)RcvID.LV] = true;

            fw.Write_Label(w, CommForm.ModelType.FLI2000A);
            fw.Set_runStartTime();
            // Seven calls with 3 produce three data rows, so the expected result is a header plus
            // three lines.
            for (int i = 0; i < 7; i++)
                fw.Added(3, w, CommForm.ModelType.FLI2000A, val, rcv);

            string[] lines = JobTests.Lines(Encoding.UTF8.GetString(ms.ToArray()).TrimStart('\uFEFF'));
            Assert.Equal("日付,時刻,経過時間,温度設定値,温度計測値,照度設定値", lines[0]);
            Assert.Equal(4, lines.Length);
            // The first row comes right after Set_runStartTime, so its elapsed time is 00:00:00.
            Assert.Matches(@"^\d{4}/\d\d/\d\d,\d\d:\d\d:\d\d,00:00:00,,20\.12,5$", lines[1]);
        }

        [Fact]
        public void DataFile_AfterCloseNothingIsWrittenAndNothingThrows()
        {
            string path = Path.GetTempFileName();
            StreamWriter w = new StreamWriter(path, false, Encoding.GetEncoding("shift_jis"));
            FileWriter fw = new FileWriter();
            fw.Write_Label(w, CommForm.ModelType.KCL2000AW);
            // After the writer is closed, each later write must neither throw nor change the
            // file's size.
            w.Close();
            long size = new FileInfo(path).Length;

            fw.Write_RunningStart();
            fw.Write_ChangeSV(CommForm.ModelType.KCL2000AW, 0, 25f);
            fw.Write_AlarmOccur(CommForm.ModelType.KCL2000AW, "温度上限警報", "1");
            fw.Added(1, w, CommForm.ModelType.KCL2000AW, new int[InfoDisp.GrapLineCnt], new bool[InfoDisp.GrapLineCnt]);
            Assert.Equal(size, new FileInfo(path).Length);
        }

        [Fact]
        public void AlarmTable_NoAlarmAndUnknownCodesGiveNone_CodesComparedAsNumbers()
        {
            CommForm.ModelType md = CommForm.ModelType.KCL2000AW;
            // "0" means no alarm, and "99" and "x" are unknown, so all three give ssNon.
            Assert.Equal(new[] { FileWriter.Get_ssNon(), FileWriter.Get_ssNon(), FileWriter.Get_ssNon() },
                new[] { FileWriter.Get_AlarmMsg(md, "0"), FileWriter.Get_AlarmMsg(md, "99"), FileWriter.Get_AlarmMsg(md, "x") });
            // "01" finds the entry for code 1, so codes are matched by their numeric value, not by
            // their text.
            Assert.Equal("温度上限警報", FileWriter.Get_AlarmMsg(md, "01"));
        }

        [Fact]
        public void RunState_SetpointMessagesStartIt_APVOnlyStreamStopsIt_AndTheRReplyStartsIt()
        {
            // The Controller plays the unit on its own port, and JobTests.Connected returns an app
            // already talking to it.
            Controller ctl = Controller.For(CommForm.KCL2000AW);
            using (App app = JobTests.Connected(ctl))
            {
                Assert.True(app.HasButton("運転開始"));
                // SendUntil keeps sending "T2500" until the button reads 運転停止. After sending
                // stops, the button must return to 運転開始 within 8000 ms.
                Assert.True(ctl.SendUntil("T2500", () => app.HasButton("運転停止")));
                Assert.True(App.Wait(() => app.HasButton("運転開始"), 8000));
                Assert.True(ctl.SendUntil("R", () => app.HasButton("運転停止")));
            }
        }

        [Fact]
        public void LeavingALimitBox_PutsTheStoredValueBackWhenOutOfRange_AndKeepsAValidOne()
        {
            Controller ctl = Controller.For(CommForm.KCL2000AW);
            // This app is not connected, because only the settings dialog is used.
            using (App app = new App(CommForm.KCL2000AW, ctl.Port))
            {
                app.Menu("トレンドグラフ設定(Z)");
                SettingGrapForm g = App.Open<SettingGrapForm>();
                TextBox max = g.Controls.OfType<TextBox>().Single(t => t.Name == "MaxBox3");
                TextBox min = g.Controls.OfType<TextBox>().Single(t => t.Name == "MinBox3");
                string stored = max.Text;
                max.Focus();
                max.Text = "999";
                // Moving the focus to the min box triggers the max box's leave check, and Pump
                // lets it run. The out-of-range 999 is then replaced by the stored value.
                min.Focus();
                App.Pump(100);
                Assert.Equal(float.Parse(stored), float.Parse(max.Text));

                max.Focus();
                max.Text = "90";
                min.Focus();
                App.Pump(100);
                // Closing the dialog saves the settings, so the valid 90 is read back from the
                // saved file after the app is disposed.
                g.Controls.OfType<Button>().Single(b => b.Text == "閉じる").PerformClick();
            }
            Assert.Equal(90f, App.SavedIni().grapFormInfo.Get_TempMax());
        }
    }
}
