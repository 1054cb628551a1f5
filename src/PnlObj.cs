/*
 * Holds the static layout and text rules for the main window's menus, command buttons, labels and
 * value boxes, so callers can place and refresh WinForms controls by index. Menu text and shortcut
 * letters come from the MenuPrm tables, which are bounds-checked against the Cnt constants;
 * out-of-range lookups fall back to "???" or a default key. Button captions, button enabled flags
 * and menu enabled flags are worked out on each call from the StatusMangger's connect, running,
 * recording and file-open flags. Set_btn and Set_m2 build the controls, and Change_property works
 * them out again after a state change. Value rows use a two-column grid computed from the row
 * index by Get_labXpos and Get_LabYpos.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;

namespace ESMon2026
{
    class PnlObj
    {
        /// <summary>
        /// Top-level menu captions with the letter that Set_m1 combines with Control as the
        /// shortcut; the array position is the i used by Get_m1SS and Get_m1Key, and the length
        /// must agree with m1Cnt.
        /// </summary>
        static public MenuPrm[] m1Prms = new MenuPrm[]
        {
            new MenuPrm{ss ="ファイル(F)",myKey=Keys.F}       //index:0
            ,new MenuPrm{ss ="操作(O)",myKey=Keys.O}         //index:1
            ,new MenuPrm{ss ="設定(S)",myKey=Keys.S}         //index:2
            ,new MenuPrm{ss ="About(H)",myKey=Keys.H}        //index:3
        };
        /// <summary>
        /// Submenu tables m2_0Prms to m2_3Prms are addressed as [i, j] by Get_m2SS and Get_m2Key: i
        /// picks the table and j the row, bounded by the matching m2_xCnt constant. A "-" entry
        /// with Keys.None is a separator row, which Get_m2_enable reports as disabled.
        /// </summary>
        static public MenuPrm[] m2_0Prms = new MenuPrm[]
        {
            new MenuPrm{ss ="新規データファイル(N)",myKey=Keys.N}          //index:0
            ,new MenuPrm{ss ="データファイルを閉じる（C)",myKey=Keys.C }   //index:1
            ,new MenuPrm{ss ="-",myKey=Keys.None}              //index:2
            ,new MenuPrm{ss ="終了(X)",myKey=Keys.X}           //index:3
        };
        static public MenuPrm[] m2_1Prms = new MenuPrm[]
        {
            new MenuPrm{ss ="通信開始(Q)",myKey=Keys.Q}     //index:0
            ,new MenuPrm{ss ="通信停止(S)",myKey=Keys.S}    //index:1
            ,new MenuPrm{ss ="-",myKey=Keys.None}      
            ,new MenuPrm{ss ="運転開始(R)",myKey=Keys.R}     //index:3
            ,new MenuPrm{ss ="運転停止(E)",myKey=Keys.E}    //index:4
            ,new MenuPrm{ss ="設定値変更(C)",myKey=Keys.C}    //index:5
        };
        static public MenuPrm[] m2_2Prms = new MenuPrm[]
        {
            new MenuPrm{ss ="通信設定(Y)",myKey=Keys.Y}           //index:0
            ,new MenuPrm{ss ="-",myKey=Keys.None}
            ,new MenuPrm{ss ="トレンドグラフ設定(Z)",myKey=Keys.Z} //index:2
        };
        static public MenuPrm[] m2_3Prms = new MenuPrm[]
        {
            new MenuPrm{ss ="バージョン情報(Z)...",myKey=Keys.Z}                //index:0
            ,new MenuPrm{ss ="ヘルプ(H)",myKey=Keys.H}                        //index:1
        };
        /// <summary>
        /// Each count must equal the length of its table, because the _each helpers index the array
        /// up to cnt - 1 with no check on the array itself.
        /// </summary>
        private const int m1Cnt = 4;
        private const int m2_0Cnt = 4;
        private const int m2_1Cnt = 6;
        private const int m2_2Cnt = 3;
        private const int m2_3Cnt = 2;
        private const int btnCnt = 4;
        private const int PrmCnt = 6;
        private const string CommStart = "通信開始";
        private const string CommEnd = "通信停止";
        private const string RunStart = "運転開始";
        private const string RunStop = "運転停止";
        private const string ChangSetting = "設定変更";
        private const string RecStart = "データ記録開始";
        private const string RecEnd = "データ記録停止";
        private const string NonSS = "???";
        private const string m1_0 = "ファイル(F)";
        private const string m1_1 = "操作(O)";
        private const string m1_2 = "設定(S)";
        private const string m1_3 = "About(H)";
        private const string m2___ = "-";
        private const string m2_XX = "X";
        private const string m2_00 = "新規データファイル(N)";
        private const string m2_01 = "データファイルを閉じる（C)";
        private const string m2_03 = "終了(X)";
        private const string m2_10 = "通信開始(Q)";
        private const string m2_11 = "通信停止(S)";
        private const string m2_13 = "運転開始(R)";
        private const string m2_14 = "運転停止(E)";
        private const string m2_15 = "設定値変更(C)";
        private const string m2_20 = "通信設定(Y)";
        private const string m2_22 = "トレンドグラフ設定(Z)";
        private const string m2_30 = "バージョン情報(Z)...";
        private const string m2_31 = "ヘルプ(H)";
        private const string Setteiti = "設定値";
        private const string Keisokuti = "計測値";
        static public int Get_m1Cnt() { return m1Cnt; }
        static public int Get_btnCnt() { return btnCnt; }
        static public int Get_PrmCnt() { return PrmCnt; }
        /// <summary>
        /// Returns the row count of submenu i for i from 0 to 3; any other i gives 0, so no row
        /// passes the bounds check.
        /// </summary>
        static public int Get_m2Cnt(int i)
        {
            if (i == 0) return m2_0Cnt;
            else if (i == 1) return m2_1Cnt;
            else if (i == 2) return m2_2Cnt;
            else if (i == 3) return m2_3Cnt;
            else return 0;
        }
        /// <summary>
        /// The parameterless overload returns PrmCnt, the same value as Get_PrmCnt, not a submenu
        /// count.
        /// </summary>
        static public int Get_m2Cnt() { return PrmCnt; }
        static public string Get_CommStart() { return CommStart; }
        static public string Get_CommEnd() { return CommEnd; }
        static public string Get_RunStart() { return RunStart; }
        static public string Get_RunStop() { return RunStop; }
        static public string Get_ChangSetting() { return ChangSetting; }
        static public string Get_RecStart() { return RecStart; }
        static public string Get_RecEnd() { return RecEnd; }
        static public string Get_NonSS() { return NonSS; }
        static public string Get_m2___() { return m2___; }
        static public string Get_m2_XX() { return m2_XX; }
        static public string Get_PvSvLab(int i)
        {
            if (i == 0) return Setteiti;
            return Keisokuti;
        }
        static private readonly string[] DRCPvStrings = new string[]{"MEASURE","SAMPLE1","SAMPLE2","SAMPLE3","SAMPLE4","SAMPLE5",};
        /// <summary>
        /// Index 0 gives the Setteiti label and indexes 1 to 6 map to DRCPvStrings[0] to [5]; for
        /// example i = 2 returns "SAMPLE1". Valid input is 0 to 6.
        /// </summary>
        static public string DRCGet_PvSvLab(int i)
        {
            if (i == 0) return Setteiti;
            return DRCPvStrings[i - 1];
        }
        /// <summary>
        /// Buttons 0, 1 and 3 toggle their caption on Get_Connect, Get_Running and Get_Recording
        /// respectively, while button 2 is fixed. A null stat or an index outside 0 to 3 gives
        /// NonSS.
        /// </summary>
        static public string Get_btnSS(int i, StatusMangger stat)
        {
            if (stat == null)
                return NonSS;
            if (i == 0)
                return (!stat.Get_Connect()) ? CommStart : CommEnd;
            else if (i == 1)
                   return (!stat.Get_Running()) ? RunStart : RunStop;
            else if (i == 2)
                return ChangSetting;
            else if (i == 3)
                return (!stat.Get_Recording()) ? RecStart : RecEnd;
            else
                return NonSS;
        }
        /// <summary>
        /// Button 0 is always enabled; 1 and 2 need a connection and 3 needs an open data file.
        /// There is no null check here, so stat must be non-null.
        /// </summary>
        static public bool Get_BtnEnabled(int i, StatusMangger stat)
        {
            if (i == 0) return true;
            else if (i == 1) return stat.Get_Connect();
            else if (i == 2) return stat.Get_Connect();
            else if (i == 3) return stat.Get_FileOpen();
            else return false;
        }
        /// <summary>
        /// Buttons are 90 wide, placed every 94 pixels from x = 10 at y = 30, with button 3 shifted
        /// 16 more pixels right: i = 2 gives (198, 30) and i = 3 gives (308, 30).
        /// </summary>
        static public Point Get_BtnPoint(int i)
        {
            int x = (i == 3) ? 16 : 0;
            return new Point(10 + i * 94 + x, 30);
        }
        /// <summary>
        /// Name is set to the caption current at this moment, so it reflects the state when the
        /// button was built. A null stat leaves the button untouched.
        /// </summary>
        static public void Set_btn(int i, Button myBtn, StatusMangger stat)
        {
            if (stat == null) return;
            myBtn.Location = Get_BtnPoint(i);
            myBtn.Size = new Size(90, 24);
            string ss = Get_btnSS(i, stat);
            myBtn.Text = ss;
            myBtn.Name = ss;
            myBtn.Enabled = Get_BtnEnabled(i, stat);
        }
        static public string Get_m1SS(int i)
        {
            if (0 <= i && i < m1Cnt)
                return m1Prms[i].ss;
            else
                return NonSS;
        }
        static public Keys Get_m1Key(int i)
        {
            if (0 <= i && i < m1Cnt)
                return m1Prms[i].myKey;
            else
                return Keys.X;
        }
        /// <summary>
        /// The shortcut is always Control plus the table letter, e.g. index 1 gives Control+O; an
        /// out-of-range index gives "???" with Control+X.
        /// </summary>
        static public void Set_m1(int i, ToolStripMenuItem m1)
        {
            m1.Text = Get_m1SS(i);
            m1.ShortcutKeys = Keys.Control | Get_m1Key(i);
            m1.ShowShortcutKeys = true;
        }
        /// <summary>
        /// Shared bounds check for all four submenus; cnt comes from Get_m2Cnt(i), so j outside 0
        /// to cnt - 1 yields NonSS.
        /// </summary>
        static public string Get_m2SS_each(MenuPrm[] m2, int j, int cnt)
        {
            if (0 <= j && j < cnt)
                return m2[j].ss;
            else
                return NonSS;
        }
        static public string Get_m2SS(int i, int j)
        {
            if (i == 0) return Get_m2SS_each(m2_0Prms, j, Get_m2Cnt(i));
            else if (i == 1) return Get_m2SS_each(m2_1Prms, j, Get_m2Cnt(i));
            else if (i == 2) return Get_m2SS_each(m2_2Prms, j, Get_m2Cnt(i));
            else if (i == 3) return Get_m2SS_each(m2_3Prms, j, Get_m2Cnt(i));
            else return NonSS;
        }
        static public Keys Get_m2KeyS_each(MenuPrm[] m2, int j, int cnt)
        {
            if (0 <= j && j < cnt)
                return m2[j].myKey;
            else
                return Keys.None;
        }
        static public Keys Get_m2Key(int i, int j)
        {
            if (i == 0) return Get_m2KeyS_each(m2_0Prms, j, Get_m2Cnt(i));
            else if (i == 1) return Get_m2KeyS_each(m2_1Prms, j, Get_m2Cnt(i));
            else if (i == 2) return Get_m2KeyS_each(m2_2Prms, j, Get_m2Cnt(i));
            else if (i == 3) return Get_m2KeyS_each(m2_3Prms, j, Get_m2Cnt(i));
            else return Keys.None;
        }
        /// <summary>
        /// Reads the three status flags once, then decides row j of submenu i. File menu: new only
        /// while no file is open, close only while one is. Operation menu: communication start and
        /// stop mirror each other on the connection flag; run start needs a connection and no run;
        /// run stop needs a connection and a run; setting change needs only a connection. Settings
        /// and About rows are enabled except separators. An unknown i or j, or a null stat, gives
        /// false.
        /// </summary>
        static public bool Get_m2_enable(int i, int j, StatusMangger stat)
        {
            if (stat == null) return false;
            bool isOpen = stat.Get_FileOpen();
            bool isConn = stat.Get_Connect();
            bool isRun = stat.Get_Running();
            if (i == 0)
            {
                if (j == 0) return (!isOpen);
                else if (j == 1) return (isOpen);
                else if (j == 2) return false;
                else if (j == 3) return true;   //終了は動作を止めてよいので、真にする。
                else return false;
            }
            else if (i == 1)
            {
                if (j == 0) return (!isConn);
                else if (j == 1) return (isConn);
                else if (j == 2) return false;
                else if (j == 3) return (isConn && !isRun);
                else if (j == 4) return (isConn) ? isRun : false;
                else if (j == 5) return (isConn);
                else return false;
            }
            else if (i == 2)
            {
                if (j == 0) return true;    //常時、通信設定はいつでもできる
                else if (j == 1) return false;  //-
                else if (j == 2) return true;   //常時、表示条件設定はいつでもできる
                else return false;
            }
            else if (i == 3)
            {
                if (j == 0) return true;    //バージョン
                else if (j == 1) return true;   //ヘルプ
                else return false;
            }
            return false;
        }
        /// <summary>
        /// Fills text, Control-based shortcut and enabled state for one submenu item; a null stat
        /// leaves the item untouched.
        /// </summary>
        static public void Set_m2(int i, int j, ToolStripMenuItem m2, StatusMangger stat)
        {
            if (stat == null) return;
            m2.Text = Get_m2SS(i, j);
            m2.ShortcutKeys = Keys.Control | Get_m2Key(i, j);
            m2.ShowShortcutKeys = true;
            m2.Enabled = Get_m2_enable(i, j, stat);
        }
        /// <summary>
        /// The four header labels sit along y = 34 at x = 420, 560, 600 and 770, interleaved with
        /// the text boxes at x = 495, 700 and 870 set up below.
        /// </summary>
        static public void Set_Lab1(Label lab)
        {
            lab.AutoSize = true;
            lab.Location = new Point(420, 34);
            lab.TextAlign = ContentAlignment.MiddleLeft;
            lab.Text = "記録間隔";
            lab.Font = new Font("Arial",  10, FontStyle.Bold);
        }
        static public void Set_Lab2(Label lab)
        {
            lab.AutoSize = true;
            lab.Location = new Point(560, 34);
            lab.TextAlign = ContentAlignment.MiddleLeft;
            lab.Text = "[秒]";
            lab.Font = new Font("Arial", 10);
        }
        static public void Set_LabProNo(Label lab)
        {
            lab.AutoSize = true;
            lab.Location = new Point(600, 34);
            lab.TextAlign = ContentAlignment.MiddleLeft;
            lab.Text = "プログラム番号";
            lab.Font = new Font("Arial", 10, FontStyle.Bold);
        }
        static public void Set_LabSegNo(Label lab)
        {
            lab.AutoSize = true;
            lab.Location = new Point(770, 34);
            lab.TextAlign = ContentAlignment.MiddleLeft;
            lab.Text = "セグメント番号";
            lab.Font = new Font("Arial", 10, FontStyle.Bold);
        }
        /// <summary>
        /// Only this box gets initial text; the program and segment number boxes are sized and
        /// placed but their text is left as it is.
        /// </summary>
        static public void Set_textBox(TextBox tb, string ss)
        {
            tb.Size = new Size(60, 32);
            tb.Font = new Font("Arial", 11);
            tb.Location = new Point(495, 30);
            tb.TextAlign = HorizontalAlignment.Right;
            tb.Text =  ss;
        }
        static public void Set_textBoxProNo(TextBox tb)
        {
            tb.Size = new Size(60, 32);
            tb.Font = new Font("Arial", 11);
            tb.Location = new Point(700, 30);
            tb.TextAlign = HorizontalAlignment.Right;
        }
        static public void Set_textBoxSegNo(TextBox tb)
        {
            tb.Size = new Size(60, 32);
            tb.Font = new Font("Arial", 11);
            tb.Location = new Point(870, 30);
            tb.TextAlign = HorizontalAlignment.Right;
        }
        /// <summary>
        /// x = 60 + i*280 + j*90 places header j of column i near the Sv (j = 0) and Pv (j = 1)
        /// boxes, which sit at the column base + 50 and + 140; i = 1, j = 1 gives x = 430.
        /// </summary>
        static public void Set_MyLab0(Label lab, int i, int j)
        {
            lab.AutoSize = true;
            lab.Location = new Point(60 + (i * 280) + (j * 90), 60);
            lab.Font = new Font("Arial", 13, FontStyle.Bold);
            lab.TextAlign = ContentAlignment.MiddleLeft;
            lab.Text = Get_PvSvLab(j);
        }
        /// <summary>
        /// Takes an absolute x from the caller and its text from DRCGet_PvSvLab, so i must be 0 to
        /// 6.
        /// </summary>
        static public void DRCSet_MyLab0(Label lab,int x, int i)
        {
            lab.AutoSize = true;
            lab.Location = new Point(x, 60);
            lab.Font = new Font("Arial", 13, FontStyle.Bold);
            lab.TextAlign = ContentAlignment.MiddleLeft;
            lab.Text = DRCGet_PvSvLab(i);
        }
        static public void Set_MyLab1(Label lab, int i)
        {
            lab.AutoSize = true;
            lab.Location = new Point(Get_labXpos(i), Get_LabYpos(i));
            lab.Font = new Font("MS Gothic", 13, FontStyle.Bold);
        }
        /// <summary>
        /// Rows 0 to 4 are 60 wide and later rows 70; rows 0 to 3 use a 14-point font and later
        /// rows 7 points. Get_lab2_point picks the position from the model name in ss.
        /// </summary>
        static public void Set_MyLab2(Label lab, int i, string ss)
        {
            lab.Size = new Size((i < 5) ? 60 : 70, 30);
            lab.Location = Get_lab2_point(new Point(), ss, i);
            lab.Font = new Font("Arial", (i < 4) ? 14 : 7, FontStyle.Bold);
        }
        static public void DRCSet_MyLab2(Label lab)
        {
            lab.AutoSize = true;
            lab.Location = new Point(765, 93);
            lab.Font = new Font("Arial", 11, FontStyle.Bold);
        }
        /// <summary>
        /// Even indexes fill the left column at x = 6 and odd indexes the right column at x = 284.
        /// </summary>
        static public int Get_labXpos(int i)
        {
            return ((i & 1) != 0) ? 284 : 6;
        }
        /// <summary>
        /// Two indexes share a row, each row 29 pixels below the last: i = 4 and 5 both give y =
        /// 148.
        /// </summary>
        static public int Get_LabYpos(int i)
        {
            return 90 + (i >> 1) * 29;
        }
        /// <summary>
        /// Row 1 with the FLI2000A model name, or row 2 with the FLI2000H name, puts the label 136
        /// pixels into the cell instead of 220; rows from 4 on move down 8 pixels. Example: i = 2
        /// with the FLI2000H name gives (142, 119), and with any other name (226, 119). Point is a
        /// struct, so only the returned value carries the result.
        /// </summary>
        static public Point Get_lab2_point(Point p, string ss, int i)
        {
            string mdlA = CommForm.Get_ModelName(CommForm.ModelType.FLI2000A);
            string mdlH = CommForm.Get_ModelName(CommForm.ModelType.FLI2000H);
            bool offset = (ss.Equals(mdlA)) ? (i == 1) : (ss.Equals(mdlH)) ? (i == 2) : false;
            int xPos = Get_labXpos(i);
            int yPos = Get_LabYpos(i);
            p.X = (offset) ? xPos + 136 : xPos + 220;
            p.Y = (i < 4) ? yPos : yPos + 8;
            return p;
        }
        /// <summary>
        /// The box starts 50 pixels into the cell and 4 pixels above the row line, so its 25-pixel
        /// height ends at yPos + 21.
        /// </summary>
        static public void Set_SvText(TextBox text, int i, Color color)
        {
            text.Multiline = true;
            text.Size = new Size(80, 25);
            int xPos = Get_labXpos(i);
            int yPos = Get_LabYpos(i);
            text.Location = new Point(xPos + 50, yPos -4);
            text.TextAlign = HorizontalAlignment.Right;
            text.BackColor = color;
        }
        /// <summary>
        /// Same geometry as Set_SvText, 90 pixels further right at +140.
        /// </summary>
        static public void Set_PvText(TextBox text, int i, Color color)
        {
            text.Multiline = true;
            text.Size = new Size(80, 25);
            int xPos = Get_labXpos(i);
            int yPos = Get_LabYpos(i);
            text.Location = new Point(xPos + 140, yPos - 4);
            text.TextAlign = HorizontalAlignment.Right;
            text.BackColor = color;
        }
        /// <summary>
        /// Here i is an absolute x coordinate, not a row index; y is fixed at 86.
        /// </summary>
        static public void DRCSet_PvText(TextBox text, int i, Color color)
        {
            text.Multiline = true;
            text.Size = new Size(80, 25);
            int yPos = 86;
            text.Location = new Point(i, yPos);
            text.TextAlign = HorizontalAlignment.Right;
            text.BackColor = color;
        }
        /// <summary>
        /// A 5-pixel strip starting at yPos + 21, exactly where the matching Set_SvText box ends,
        /// so it lies directly beneath it; Set_PvCText does the same under the Pv box.
        /// </summary>
        static public void Set_SvCText(TextBox text, int i)
        {
            text.Multiline = true;
            text.Size = new Size(80, 5);

            int xPos = Get_labXpos(i);
            int yPos = Get_LabYpos(i);
            text.Location = new Point(xPos + 50, yPos + 21);
        }
        static public void Set_PvCText(TextBox text, int i)
        {
            text.Multiline = true;
            text.Size = new Size(80, 5);
            int xPos = Get_labXpos(i);
            int yPos = Get_LabYpos(i);
            text.Location = new Point(xPos + 140, yPos + 21);
        }
        /// <summary>
        /// Index 0 updates the file menu's new and close items, and index 1 updates the operation
        /// menu items except the separator at row 2. Any other index updates no menu item. All four
        /// buttons are refreshed on every call, Text and Enabled only, so the Name from Set_btn
        /// stays. m2 must hold those [i, j] items and myBtn at least btnCnt buttons.
        /// </summary>
        static public void Change_property(int index, ToolStripMenuItem[,] m2, Button[] myBtn, StatusMangger stat)
        {
            if(stat == null) return;
            if (index == 0)
            {
                m2[0, 0].Enabled = Get_m2_enable(0, 0, stat);
                m2[0, 1].Enabled = Get_m2_enable(0, 1, stat);
            }
            else if (index == 1)
            {
                m2[1, 0].Enabled = Get_m2_enable(1, 0, stat);
                m2[1, 1].Enabled = Get_m2_enable(1, 1, stat);
                m2[1, 3].Enabled = Get_m2_enable(1, 3, stat);
                m2[1, 4].Enabled = Get_m2_enable(1, 4, stat);
                m2[1, 5].Enabled = Get_m2_enable(1, 5, stat);
            }
            for (int i = 0 ; i< btnCnt; i++)
            {
                myBtn[i].Text = PnlObj.Get_btnSS(i, stat);
                myBtn[i].Enabled = PnlObj.Get_BtnEnabled(i, stat);
            }
        }
        /// <summary>
        /// Control.DoubleBuffered is protected, so it is set through reflection on the control's
        /// runtime type.
        /// </summary>
        static public void EnableDoubleBuffering(Control control)
        {
            control.GetType().InvokeMember("DoubleBuffered",
                        BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.SetProperty,
                        null, control, new object[] { true });
        }
    }
}
