namespace ESMon2026
{
    /// <summary>
    /// The program's state: connected, running, recording and data file open, plus the receive
    /// time-out. PnlObj derives the captions and enabled menus and buttons from it, MainForm the
    /// title and the status line.
    /// </summary>
    class StatusMangger
    {
        /// <summary>
        /// Seconds without any received data, while connected, before the receive time-out.
        /// </summary>
        private const int rcvTimeOutSec = 10;

        private bool isConnect;
        private bool running;
        private bool isRecord;
        private bool isOpen;
        private bool isTimeOut;
        private int rcvCnt;

        public bool Get_Connect() { return isConnect; }
        public bool Get_Running() { return running; }
        public bool Get_Recording() { return isRecord; }
        public bool Get_FileOpen() { return isOpen; }
        public void Set_Connect(bool isConnect) { this.isConnect = isConnect; }
        public void Set_Running(bool running) { this.running = running; }
        public void Set_Recording(bool isRecord) { this.isRecord = isRecord; }
        public void Set_FileOpen(bool isOpen) { this.isOpen = isOpen; }

        /// <summary>
        /// cnt is the count of seconds without data; every arrival sets false, 0.
        /// </summary>
        public void Set_RcvTimeOut(bool isTimeOut, int cnt)
        {
            this.isTimeOut = isTimeOut;
            rcvCnt = cnt;
        }

        /// <summary>
        /// Called once a second. While connected it counts the second and enters the time-out
        /// state once the count passes rcvTimeOutSec.
        /// </summary>
        public bool is_RcvTimeOut()
        {
            if (isConnect)
            {
                rcvCnt++;
                if (rcvCnt > rcvTimeOutSec)
                    isTimeOut = true;
            }
            return isTimeOut;
        }

        public string Get_ConnectName()
        {
            if (!isConnect) return "未接続";
            return (isTimeOut) ? "受信タイムアウト" : "通信中";
        }
        public string Get_RunningName()
        {
            return (running) ? "運転中" : "停止中";
        }
        public string Get_RecordingName()
        {
            return (isRecord) ? "データ記録中" : "データ記録停止中";
        }

        /// <summary>
        /// Clears every received flag.
        /// </summary>
        public static void Flags_Clear(bool[] flags)
        {
            for (int i = 0; i < flags.Length; i++)
                flags[i] = false;
        }

        /// <summary>
        /// "SV" clears only the setpoint slots, "PV" only the measured-value slots.
        /// </summary>
        public static void Flags_Clear(bool[] flags, string kind)
        {
            for (int i = 0; i < flags.Length; i++)
            {
                bool isPv = InfoDisp.Is_Pv((InfoDisp.RcvID)i);
                if ((kind == "SV" && !isPv) || (kind == "PV" && isPv))
                    flags[i] = false;
            }
        }
    }
}
