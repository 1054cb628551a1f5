using System;
using System.Globalization;
using System.IO;

namespace ESMon2026
{
    /// <summary>
    /// Writes the CSV data file: a header row for the model, a row of values every recording
    /// interval, and event rows (run start/stop, setpoint changes, alarms). Rows go only to the
    /// kept writer while it is open; once the file is closed nothing is written.
    /// </summary>
    class FileWriter
    {
        private const string ssNon = "該当なし";

        /// <summary>
        /// Alarm messages, one row a code: the row index is the code.
        /// </summary>
        private static readonly string[] alarmMsgs = new string[] {
            ssNon,              // 0: アラームなし
            "温度上限警報",     // 1
            "温度下限警報",     // 2
            "湿度上限警報",     // 3
            "湿度下限警報",     // 4
            "センサ異常",       // 5
            "過昇防止器作動",   // 6
        };

        private StreamWriter logger;
        private DateTime runStartTime = DateTime.Now;
        private int secCnt;

        /// <summary>
        /// Keeps logger as the file to write to and writes the header row for the model.
        /// </summary>
        public void Write_Label(StreamWriter logger, CommForm.ModelType md)
        {
            this.logger = logger;
            string ss = "日付,時刻,経過時間";
            for (int n = 0; InfoDisp.Get_PrmID(md, n) != InfoDisp.RcvID.RcvIDNum; n++)
            {
                ss += "," + InfoDisp.prmRcv[(int)InfoDisp.Get_PrmID(md, n)].ss;
            }
            Write_Line(ss);
        }

        /// <summary>
        /// Now becomes the base of the elapsed-time column, and the next Added writes a row.
        /// </summary>
        public void Set_runStartTime()
        {
            runStartTime = DateTime.Now;
            secCnt = 0;
        }

        /// <summary>
        /// Called once a second while recording; writes a row on the first call and then every
        /// sec-th call. A value whose received flag is false is left empty.
        /// </summary>
        public void Added(int sec, StreamWriter logger, CommForm.ModelType md, int[] val, bool[] rcvFlag)
        {
            this.logger = logger;
            if (secCnt++ % sec != 0) return;

            string ss = Get_DateTime() + "," + LogBuffer.Get_hms((int)(DateTime.Now - runStartTime).TotalSeconds);
            for (int n = 0; InfoDisp.Get_PrmID(md, n) != InfoDisp.RcvID.RcvIDNum; n++)
            {
                int id = (int)InfoDisp.Get_PrmID(md, n);
                ss += "," + (rcvFlag[id] ? InfoDisp.Val_to_String(val[id], InfoDisp.prmRcv[id].c) : "");
            }
            Write_Line(ss);
        }

        public void Write_RunningStart()
        {
            Write_Line(Get_DateTime() + ",運転開始");
        }

        public void Write_RunningStop()
        {
            Write_Line(Get_DateTime() + ",運転停止");
        }

        /// <summary>
        /// sid is the svPrms row; the value takes its parameter's display format.
        /// </summary>
        public void Write_ChangeSV(CommForm.ModelType md, int sid, float value)
        {
            InfoDisp.SvPrm sp = InfoDisp.svPrms[sid];
            Write_Line(Get_DateTime() + "," + sp.ss + "," + value.ToString(InfoDisp.Get_Format((InfoDisp.RcvID)sp.CId)) + "," + sp.ssUnit);
        }

        public void Write_AlarmOccur(CommForm.ModelType md, string msg, string code)
        {
            Write_Line(Get_DateTime() + ",アラーム発生," + msg + "[" + code + "]");
        }

        public void Write_AlarmClr()
        {
            Write_Line(Get_DateTime() + ",アラーム解除");
        }

        public void Write_AlarmClr(CommForm.ModelType md, string msg, string code)
        {
            Write_Line(Get_DateTime() + ",アラーム解除," + msg + "[" + code + "]");
        }

        /// <summary>
        /// The message for a controller alarm code, compared as a number. The no-alarm code 0 and
        /// a code not in the table give Get_ssNon().
        /// </summary>
        public static string Get_AlarmMsg(CommForm.ModelType md, string code)
        {
            int n;
            if (int.TryParse(code, out n) && n > 0 && n < alarmMsgs.Length)
                return alarmMsgs[n];
            return ssNon;
        }

        public static string Get_ssNon()
        {
            return ssNon;
        }

        private static string Get_DateTime()
        {
            return DateTime.Now.ToString("yyyy/MM/dd,HH:mm:ss", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// A closed writer has no BaseStream; then nothing is written.
        /// </summary>
        private void Write_Line(string ss)
        {
            if (logger == null || logger.BaseStream == null) return;
            logger.WriteLine(ss);
            logger.Flush();
        }
    }
}
