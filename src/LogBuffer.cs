using System.Collections.Generic;

namespace ESMon2026
{
    /// <summary>
    /// The trend graph's samples: one a second of every received slot (InfoDisp.RcvID), each with
    /// whether it was valid, plus the seconds spent running.
    /// </summary>
    class LogBuffer
    {
        /// <summary>
        /// valBuff[id][i] is sample i of slot id.
        /// </summary>
        public List<int>[] valBuff;
        private List<bool>[] enaBuff;
        private int cnt;
        private int runCnt;

        public LogBuffer()
        {
            valBuff = new List<int>[InfoDisp.GrapLineCnt];
            enaBuff = new List<bool>[InfoDisp.GrapLineCnt];
            for (int i = 0; i < InfoDisp.GrapLineCnt; i++)
            {
                valBuff[i] = new List<int>();
                enaBuff[i] = new List<bool>();
            }
        }

        /// <summary>
        /// Appends one sample of every slot; a slot is valid while connected with its received
        /// flag set.
        /// </summary>
        public void AddVal(bool running, bool connect, int[] val, bool[] rcvFlag)
        {
            for (int i = 0; i < InfoDisp.GrapLineCnt; i++)
            {
                valBuff[i].Add(val[i]);
                enaBuff[i].Add(connect && rcvFlag[i]);
            }
            cnt++;
            if (running)
                runCnt++;
        }

        public int Get_cnt() { return cnt; }

        /// <summary>
        /// False for any i outside the samples.
        /// </summary>
        public bool Is_Enable(InfoDisp.RcvID id, int i)
        {
            if (i < 0 || i >= cnt) return false;
            return enaBuff[(int)id][i];
        }

        public string Get_RunTime()
        {
            return "運転時間 " + Get_hms(runCnt);
        }

        /// <summary>
        /// The time since the first sample, a second a sample.
        /// </summary>
        public string Get_PassTime()
        {
            return "経過時間 " + Get_hms(cnt);
        }

        /// <summary>
        /// Seconds as hh:mm:ss; hours go past 24.
        /// </summary>
        public static string Get_hms(int sec)
        {
            return string.Format("{0:D2}:{1:D2}:{2:D2}", sec / 3600, sec / 60 % 60, sec % 60);
        }
    }
}
