/*
 * Parses the settings file into a flat dictionary keyed "section.key", then builds one settings
 * object per window. Each object pulls its own values out of that dictionary through the typed
 * Read overloads while it is being constructed. After that the dictionary is never consulted
 * again: forms read and change the objects through their getters and setters. On save, each object
 * appends its own section to one StringBuilder in a fixed order, and the result replaces the file,
 * so only keys some object knows about survive a save. Typed reads and Write both use the
 * invariant culture, so a value written under one locale reads back the same under another.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace ESMon2026
{
    /// <summary>
    /// Every window's settings, kept in ESMon2026.ini in the program's folder: one [section] a
    /// window, key=value lines, numbers in the invariant culture. Read once at start; save writes
    /// the whole file when the main window closes. A missing file, key or unparsable value gives
    /// that value's default.
    /// </summary>
    class IniFile
    {
        /// <summary>
        /// Bare file name, always resolved against the program's base directory by Get_Path and
        /// never against the working directory.
        /// </summary>
        private const string fileName = "ESMon2026.ini";

        /// <summary>
        /// Filled by the constructor after parsing and shared by reference with the forms, which
        /// edit them in place; save writes whatever they hold at that moment.
        /// </summary>
        public MainFormInfo mainFormInfo;
        public CommFormInfo commFormInfo;
        public SettingFormInfo settingFormInfo;
        public GrapFormInfo grapFormInfo;
        public VersionForInfo versionForInfo;

        // "section.key" -> value
        private Dictionary<string, string> items = new Dictionary<string, string>();

        /// <summary>
        /// Works line by line. A trimmed line wrapped in brackets starts a section, and any other
        /// line with '=' after its first character becomes a key. Everything else (blank lines,
        /// comments, "=Value") is skipped. Keys before any header land under section "", for
        /// example ".Left". A repeated key keeps its last value, and keys compare case-sensitively.
        /// Example: "[MainForm]" followed by " Width = 1000 " stores items["MainForm.Width"] =
        /// "1000".
        /// </summary>
        public IniFile()
        {
            string path = Get_Path();
            if (File.Exists(path))
            {
                string section = "";
                foreach (string line in File.ReadAllLines(path))
                {
                    string ss = line.Trim();
                    // The split is at the first '=', so a value may itself contain '=': "A=b=c"
                    // gives key "A" and value "b=c".
                    int eq = ss.IndexOf('=');
                    // Tested before the '=' case, so a bracketed line such as "[A=B]" is a section
                    // header, not a key.
                    if (ss.StartsWith("[") && ss.EndsWith("]"))
                        section = ss.Substring(1, ss.Length - 2).Trim();
                    else if (eq > 0)
                        items[section + "." + ss.Substring(0, eq).Trim()] = ss.Substring(eq + 1).Trim();
                }
            }
            // These must run after the parse because each constructor reads its values from items
            // at once; with no file every value takes its default.
            mainFormInfo = new MainFormInfo(this);
            commFormInfo = new CommFormInfo(this);
            settingFormInfo = new SettingFormInfo(this);
            grapFormInfo = new GrapFormInfo(this);
            versionForInfo = new VersionForInfo(this);
        }

        /// <summary>
        /// Loading and save both go through this, so reads and writes always hit the same file.
        /// </summary>
        private static string Get_Path()
        {
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, fileName);
        }

        /// <summary>
        /// Returns the stored text whenever the key exists, even if it is empty: "Port=" yields "",
        /// not def.
        /// </summary>
        private string Read(string section, string key, string def)
        {
            string ss;
            return items.TryGetValue(section + "." + key, out ss) ? ss : def;
        }

        /// <summary>
        /// Asks for the text with "" as fallback, so a missing key simply fails the parse and falls
        /// back to def. Integer style allows surrounding whitespace and a sign only: "-5" parses,
        /// while "12.5" or "1,000" give def.
        /// </summary>
        private int Read(string section, string key, int def)
        {
            int val;
            return int.TryParse(Read(section, key, ""), NumberStyles.Integer, CultureInfo.InvariantCulture, out val) ? val : def;
        }

        /// <summary>
        /// Float style with the invariant culture takes '.' as the decimal point and accepts
        /// exponents, but not thousands separators: "-2.5" and "1e3" parse, while "1,5" gives def.
        /// </summary>
        private float Read(string section, string key, float def)
        {
            float val;
            return float.TryParse(Read(section, key, ""), NumberStyles.Float, CultureInfo.InvariantCulture, out val) ? val : def;
        }

        /// <summary>
        /// Formats with the invariant culture so floats are written with '.', matching what the
        /// float Read accepts; for example key TempMin with -10.5f writes "TempMin=-10.5".
        /// </summary>
        private static void Write(StringBuilder sb, string key, object val)
        {
            sb.AppendLine(key + "=" + Convert.ToString(val, CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Takes the main window's place, size and recording interval, then writes every section.
        /// A minimized or maximized window keeps its normal bounds.
        /// </summary>
        public void save(Form form, int intr)
        {
            Rectangle r = (form.WindowState == FormWindowState.Normal) ? form.Bounds : form.RestoreBounds;
            // This must happen before the sections are written; otherwise the main section would
            // be saved with the bounds from the last load.
            mainFormInfo.Set(r, intr);

            // The section order is fixed by these calls. Nothing from the parsed dictionary is
            // written back, so sections or keys that no object reads are dropped.
            StringBuilder sb = new StringBuilder();
            mainFormInfo.Write(sb);
            commFormInfo.Write(sb);
            settingFormInfo.Write(sb);
            grapFormInfo.Write(sb);
            versionForInfo.Write(sb);
            // Replaces the whole file in one write; a file-system exception propagates to the
            // caller.
            File.WriteAllText(Get_Path(), sb.ToString());
        }

        /// <summary>
        /// Left and top of a sub window, with the defaults its section starts from.
        /// </summary>
        public class FormPos
        {
            /// <summary>
            /// Protected so derived classes can read further keys from the same section and
            /// MainFormInfo.Set can overwrite left and top directly.
            /// </summary>
            protected string section;
            protected int left;
            protected int top;

            /// <summary>
            /// Reads Left and Top as integers; a missing or non-numeric value takes the default the
            /// subclass passes in.
            /// </summary>
            public FormPos(IniFile ini, string section, int defLeft, int defTop)
            {
                this.section = section;
                left = ini.Read(section, "Left", defLeft);
                top = ini.Read(section, "Top", defTop);
            }
            public int Get_Left() { return left; }
            public int Get_Top() { return top; }
            public void Set_Left(int left) { this.left = left; }
            public void Set_Top(int top) { this.top = top; }

            /// <summary>
            /// Emits the section header, then Left and Top. Overrides call this first so their
            /// extra keys fall under the same header.
            /// </summary>
            public virtual void Write(StringBuilder sb)
            {
                sb.AppendLine("[" + section + "]");
                IniFile.Write(sb, "Left", left);
                IniFile.Write(sb, "Top", top);
            }
        }

        /**
         * メイン画面
         */
        public class MainFormInfo : FormPos
        {
            private int width;
            private int height;
            private int intr;   // データ記録間隔[秒]

            /// <summary>
            /// Defaults when the file lacks a key: position 20,20, size 960 by 640, Intr 10.
            /// </summary>
            public MainFormInfo(IniFile ini) : base(ini, "MainForm", 20, 20)
            {
                width = ini.Read(section, "Width", 960);
                height = ini.Read(section, "Height", 640);
                intr = ini.Read(section, "Intr", 10);
            }
            public int Get_Width() { return width; }
            public int Get_Height() { return height; }
            public int Get_Intr() { return intr; }

            /// <summary>
            /// Overwrites all five values at once; save is the caller and passes the normal-state
            /// bounds.
            /// </summary>
            public void Set(Rectangle r, int intr)
            {
                left = r.Left;
                top = r.Top;
                width = r.Width;
                height = r.Height;
                this.intr = intr;
            }

            public override void Write(StringBuilder sb)
            {
                base.Write(sb);
                IniFile.Write(sb, "Width", width);
                IniFile.Write(sb, "Height", height);
                IniFile.Write(sb, "Intr", intr);
            }
        }

        /**
         * 通信設定画面
         */
        public class CommFormInfo : FormPos
        {
            private string port;
            private int boud;
            private string unit;    // 装置名

            /// <summary>
            /// The default position comes from static methods because a base-constructor argument
            /// cannot use the instance. Port falls back to "COM1", Boud to CommForm.bps19200 and
            /// Unit to CommForm.KCL2000AW. Because Boud is read with the integer Read, a
            /// non-numeric stored rate also falls back.
            /// </summary>
            public CommFormInfo(IniFile ini) : base(ini, "CommForm", Get_DefLeft(), Get_DefTop())
            {
                port = ini.Read(section, "Port", "COM1");
                boud = ini.Read(section, "Boud", CommForm.bps19200);
                unit = ini.Read(section, "Unit", CommForm.KCL2000AW);
            }
            public static int Get_DefLeft() { return 100; }
            public static int Get_DefTop() { return 100; }
            public string Get_Port() { return port; }
            public int Get_Boud() { return boud; }
            public string Get_Unit() { return unit; }
            public void Set_Port(string port) { this.port = port; }
            public void Set_Boud(int boud) { this.boud = boud; }
            public void Set_Unit(string unit) { this.unit = unit; }

            public override void Write(StringBuilder sb)
            {
                base.Write(sb);
                IniFile.Write(sb, "Port", port);
                IniFile.Write(sb, "Boud", boud);
                IniFile.Write(sb, "Unit", unit);
            }
        }

        /**
         * 設定値入力画面
         */
        public class SettingFormInfo : FormPos
        {
            /// <summary>
            /// Holds only a position, defaulting to 150,150.
            /// </summary>
            public SettingFormInfo(IniFile ini) : base(ini, "SettingForm", Get_DefLeft(), Get_DefTop())
            {
            }
            public static int Get_DefLeft() { return 150; }
            public static int Get_DefTop() { return 150; }
        }

        /**
         * バージョン情報画面（負の値は画面中央）
         */
        public class VersionForInfo : FormPos
        {
            /// <summary>
            /// Defaults to -1,-1. VersionForm centres the box when either coordinate is negative,
            /// so a saved real position replaces the centring.
            /// </summary>
            public VersionForInfo(IniFile ini) : base(ini, "VersionForm", -1, -1)
            {
            }
        }

        /**
         * トレンドグラフ設定画面
         */
        public class GrapFormInfo : FormPos
        {
            /// <summary>
            /// Each Max is immediately followed by its Min, and Get_Min relies on this by reading
            /// index n + 1. LimNum is both the array length and the no-scale result of Get_Lim.
            /// Member names are the ini keys, so renaming one loses the stored value.
            /// </summary>
            private enum Lim { TempMax, TempMin, HumiMax, HumiMin, UVMax, UVMin, LightMax, LightMin, LightStageMax, LightStageMin, LimNum }
            /// <summary>
            /// Defaults by Lim index, in the same order and length: TempMax 150, TempMin -50,
            /// HumiMax 100, HumiMin 0, and so on up to LightStageMin 0.
            /// </summary>
            private static readonly float[] limDef = { 150, -50, 100, 0, 10, 0, 20000, 0, 10, 0 };
            /// <summary>
            /// Member names are also the ini keys, and PlotNum gives the array length.
            /// </summary>
            private enum Plot { TempSV, TempPV, HumiSV, HumiPV, UVPV, LightSV, LightPV, DRCTempPV1, DRCTempPV2, DRCTempPV3, DRCTempPV4, DRCTempPV5, DRCTempPV6, PlotNum }

            private int tRange;     // 表示時間幅[分]
            private float[] lim = new float[(int)Lim.LimNum];
            /// <summary>
            /// Every flag defaults to 1, so a new file shows all series.
            /// </summary>
            private int[] plot = new int[(int)Plot.PlotNum];   // 1:表示 0:非表示

            public GrapFormInfo(IniFile ini) : base(ini, "GrapForm", Get_DefLeft(), Get_DefTop())
            {
                // Example: with no GrapForm section, tRange is 60, lim copies limDef, and every
                // plot flag is 1.
                tRange = ini.Read(section, "TRange", 60);
                for (int i = 0; i < lim.Length; i++)
                    lim[i] = ini.Read(section, ((Lim)i).ToString(), limDef[i]);
                for (int i = 0; i < plot.Length; i++)
                    plot[i] = ini.Read(section, ((Plot)i).ToString(), 1);
            }
            public static int Get_DefLeft() { return 200; }
            public static int Get_DefTop() { return 200; }

            public int Get_TRange() { return tRange; }
            public void Set_TRange(int tRange) { this.tRange = tRange; }

            public float Get_TempMax() { return lim[(int)Lim.TempMax]; }
            public float Get_TempMin() { return lim[(int)Lim.TempMin]; }
            public float Get_HumiMax() { return lim[(int)Lim.HumiMax]; }
            public float Get_HumiMin() { return lim[(int)Lim.HumiMin]; }
            public float Get_UVMax() { return lim[(int)Lim.UVMax]; }
            public float Get_UVMin() { return lim[(int)Lim.UVMin]; }
            public float Get_LightMax() { return lim[(int)Lim.LightMax]; }
            public float Get_LightMin() { return lim[(int)Lim.LightMin]; }
            public float Get_LightStageMax() { return lim[(int)Lim.LightStageMax]; }
            public float Get_LightStageMin() { return lim[(int)Lim.LightStageMin]; }
            public void Set_TempMax(float val) { lim[(int)Lim.TempMax] = val; }
            public void Set_TempMin(float val) { lim[(int)Lim.TempMin] = val; }
            public void Set_HumiMax(float val) { lim[(int)Lim.HumiMax] = val; }
            public void Set_HumiMin(float val) { lim[(int)Lim.HumiMin] = val; }
            public void Set_UVMax(float val) { lim[(int)Lim.UVMax] = val; }
            public void Set_UVMin(float val) { lim[(int)Lim.UVMin] = val; }
            public void Set_LightMax(float val) { lim[(int)Lim.LightMax] = val; }
            public void Set_LightMin(float val) { lim[(int)Lim.LightMin] = val; }
            public void Set_LightStageMax(float val) { lim[(int)Lim.LightStageMax] = val; }
            public void Set_LightStageMin(float val) { lim[(int)Lim.LightStageMin] = val; }

            public int Get_TempSV() { return plot[(int)Plot.TempSV]; }
            public int Get_TempPV() { return plot[(int)Plot.TempPV]; }
            public int Get_HumiSV() { return plot[(int)Plot.HumiSV]; }
            public int Get_HumiPV() { return plot[(int)Plot.HumiPV]; }
            public int Get_UVPV() { return plot[(int)Plot.UVPV]; }
            public int Get_LightSV() { return plot[(int)Plot.LightSV]; }
            public int Get_LightPV() { return plot[(int)Plot.LightPV]; }
            public int Get_DRCTempPV1() { return plot[(int)Plot.DRCTempPV1]; }
            public int Get_DRCTempPV2() { return plot[(int)Plot.DRCTempPV2]; }
            public int Get_DRCTempPV3() { return plot[(int)Plot.DRCTempPV3]; }
            public int Get_DRCTempPV4() { return plot[(int)Plot.DRCTempPV4]; }
            public int Get_DRCTempPV5() { return plot[(int)Plot.DRCTempPV5]; }
            public int Get_DRCTempPV6() { return plot[(int)Plot.DRCTempPV6]; }
            public void Set_TempSV(int val) { plot[(int)Plot.TempSV] = val; }
            public void Set_TempPV(int val) { plot[(int)Plot.TempPV] = val; }
            public void Set_HumiSV(int val) { plot[(int)Plot.HumiSV] = val; }
            public void Set_HumiPV(int val) { plot[(int)Plot.HumiPV] = val; }
            public void Set_UVPV(int val) { plot[(int)Plot.UVPV] = val; }
            public void Set_LightSV(int val) { plot[(int)Plot.LightSV] = val; }
            public void Set_LightPV(int val) { plot[(int)Plot.LightPV] = val; }
            public void Set_DRCTempPV1(int val) { plot[(int)Plot.DRCTempPV1] = val; }
            public void Set_DRCTempPV2(int val) { plot[(int)Plot.DRCTempPV2] = val; }
            public void Set_DRCTempPV3(int val) { plot[(int)Plot.DRCTempPV3] = val; }
            public void Set_DRCTempPV4(int val) { plot[(int)Plot.DRCTempPV4] = val; }
            public void Set_DRCTempPV5(int val) { plot[(int)Plot.DRCTempPV5] = val; }
            public void Set_DRCTempPV6(int val) { plot[(int)Plot.DRCTempPV6] = val; }

            /// <summary>
            /// The scale a series is drawn against, the same one DrawPict draws as its bar:
            /// temperature, humidity, light (light stage on FLI-2000A and FLI-2000H) or UV. A
            /// series without a scale gives max = min, which Draw_Grap skips.
            /// </summary>
            public float Get_Max(InfoDisp.RcvID id, CommForm.ModelType mdl)
            {
                // Example: MV3 maps to TempMax and yields lim[0], 150 by default. LV on FLI2000A
                // maps to LightStageMax and gives 10. An unmapped id gives 0.
                Lim n = Get_Lim(id, mdl);
                return (n == Lim.LimNum) ? 0 : lim[(int)n];
            }
            public float Get_Min(InfoDisp.RcvID id, CommForm.ModelType mdl)
            {
                Lim n = Get_Lim(id, mdl);
                // Min sits right after its Max, so TempMax (0) gives TempMin (1) and LightStageMax
                // (8) gives LightStageMin (9). The sentinel returns 0 here too, which makes max
                // equal min.
                return (n == Lim.LimNum) ? 0 : lim[(int)n + 1];
            }
            private static Lim Get_Lim(InfoDisp.RcvID id, CommForm.ModelType mdl)
            {
                // The model matters only for LV and IV; every other id maps the same on all
                // models. The UV id shares the humidity pair, while VV takes the UV pair.
                switch (id)
                {
                    case InfoDisp.RcvID.TV:
                    case InfoDisp.RcvID.MV:
                    case InfoDisp.RcvID.TV0:
                    case InfoDisp.RcvID.MV1:
                    case InfoDisp.RcvID.MV2:
                    case InfoDisp.RcvID.MV3:
                    case InfoDisp.RcvID.MV4:
                    case InfoDisp.RcvID.MV5:
                    case InfoDisp.RcvID.MV6:
                        return Lim.TempMax;
                    case InfoDisp.RcvID.OV:
                    case InfoDisp.RcvID.UV:
                        return Lim.HumiMax;
                    case InfoDisp.RcvID.LV:
                    case InfoDisp.RcvID.IV:
                        if ((mdl == CommForm.ModelType.FLI2000A) || (mdl == CommForm.ModelType.FLI2000H))
                            return Lim.LightStageMax;
                        return Lim.LightMax;
                    case InfoDisp.RcvID.VV:
                        return Lim.UVMax;
                    default:
                        return Lim.LimNum;
                }
            }

            /// <summary>
            /// Writes tRange, then all ten limits and thirteen flags, under the same enum-name keys
            /// the constructor reads, so a saved section loads back unchanged.
            /// </summary>
            public override void Write(StringBuilder sb)
            {
                base.Write(sb);
                IniFile.Write(sb, "TRange", tRange);
                for (int i = 0; i < lim.Length; i++)
                    IniFile.Write(sb, ((Lim)i).ToString(), lim[i]);
                for (int i = 0; i < plot.Length; i++)
                    IniFile.Write(sb, ((Plot)i).ToString(), plot[i]);
            }
        }
    }
}
