using System;

namespace ESMon2026
{
    /// <summary>
    /// The left edge of the trend graph's window, in whole minutes from the first sample. The
    /// window spans iniFile.grapFormInfo.Get_TRange() minutes; it follows the newest sample
    /// until it is dragged back in time, and follows again once dragged back to the newest data.
    /// </summary>
    class TimeShift
    {
        private LogBuffer log;
        private IniFile iniFile;
        private int xoTime;
        private bool autoShift = true;
        private bool mouseDown;
        private int downX;
        private int downXoTime;

        public TimeShift(ref LogBuffer log, ref IniFile iniFile)
        {
            this.log = log;
            this.iniFile = iniFile;
        }

        public int Get_XoTime()
        {
            return xoTime;
        }

        /// <summary>
        /// Moves the window onto the newest sample and follows it again.
        /// </summary>
        public int Get_XoTime(int range, int cnt)
        {
            xoTime = Get_NewestXoTime(range, cnt);
            autoShift = true;
            return xoTime;
        }

        /// <summary>
        /// 0 while all cnt samples fit in range minutes, else the smallest whole minute whose
        /// window still holds the newest sample.
        /// </summary>
        private static int Get_NewestXoTime(int range, int cnt)
        {
            int over = cnt - range * 60;
            return (over > 0) ? (over + 59) / 60 : 0;
        }

        public bool Is_AutoTimeShift(int range, int cnt)
        {
            return autoShift && cnt > (xoTime + range) * 60;
        }

        public void Mouse_Down(int x)
        {
            mouseDown = true;
            downX = x;
            downXoTime = xoTime;
        }

        public void Mouse_Up()
        {
            mouseDown = false;
        }

        public bool Get_MouseDownStat()
        {
            return mouseDown;
        }

        /// <summary>
        /// During a drag the plot's width is the span, so dragging right by the whole width shows
        /// the span before. Returns true when the left edge changed.
        /// </summary>
        public bool Mouse_Move(int x, int width)
        {
            if (!mouseDown || width <= 0) return false;
            int range = iniFile.grapFormInfo.Get_TRange();
            int newest = Get_NewestXoTime(range, log.Get_cnt());
            int xo = downXoTime - (int)Math.Round((double)(x - downX) * range / width);
            xo = Math.Max(0, Math.Min(xo, newest));
            autoShift = (xo == newest);
            if (xo == xoTime) return false;
            xoTime = xo;
            return true;
        }
    }
}
