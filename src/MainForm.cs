/*
 * Main window of a serial-port monitor. It builds its menus, buttons and SV/PV readouts from the
 * PnlObj and InfoDisp tables for the unit named in the ini file, talks to the unit over
 * serialPort1, and shows, graphs and logs the values the unit sends back. Received text goes from
 * DataReceived, or from the one-second tick, through BeginInvoke into RcvDataToText on the UI
 * thread. There Get_Msg cuts RcvBuff into messages ending in carriage return, which are parsed
 * into the shared Val and RcvFlag arrays, the text boxes, the run state and the alarms. MySecTimer
 * calls SecClck about once a second; it pushes Val and RcvFlag into LogBuffer for the graph and,
 * while recording to an open file, hands them to FileWriter for CSV rows. Choosing another unit
 * rebuilds the controls through ComponentsArrange and disp_SvPv, which also reallocate Val and
 * RcvFlag, while closing each window saves its position to IniFile.
 */
using ESMon2026.Properties;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.IO.Ports;
using System.Text;
using System.Windows.Forms;
using System.Linq;

namespace ESMon2026
{
    public class MainForm : Form
    {
        private static string myName = "ESMon2026";

        /// <summary>
        /// Upper clamp applied by Get_intr to the typed recording interval, so a typed 5000 is used
        /// as 3600.
        /// </summary>
        private static int intrMax = 3600;

        /// <summary>
        /// Lower clamp applied by Get_intr, so a typed 0 or a negative number becomes 1; only text
        /// that is not a number yields the caller's fallback.
        /// </summary>
        private static int intrMin = 1;

        /// <summary>
        /// Count of PV messages received in a row since the last non-PV message. RcvDataToText
        /// resets it on every non-PV message and calls RunningStop once it exceeds the model's
        /// receive-parameter count.
        /// </summary>
        private int pvSriCnt;

        private MenuStrip menuStrip1;

        private ToolStripMenuItem[] menuItem1;

        /// <summary>
        /// Second-level items indexed [top menu, position]. The second dimension is the overall
        /// PnlObj.Get_m2Cnt(), so shorter rows leave spare slots, and slots that stand for
        /// separators hold items that are never added to a menu.
        /// </summary>
        private ToolStripMenuItem[,] menuItem2;

        /// <summary>
        /// Buttons whose captions follow the state in stat. MyBtn_Click dispatches on the caption
        /// text, and RecStart_Click/RecStop_Click rewrite the caption of myBtn[3].
        /// </summary>
        private Button[] myBtn;

        /// <summary>
        /// Recording-interval box read by Get_intr. RecStart_Click disables it while recording, and
        /// RecStop_Click and M2_Click_01 enable it again.
        /// </summary>
        private TextBox myTxt;

        /// <summary>
        /// Program-number box, created only in the DRC2000 layout and written by RcvDataToText from
        /// "PS" messages.
        /// </summary>
        private TextBox myTxtProNo;

        /// <summary>
        /// Segment-number box, created only in the DRC2000 layout and filled from the second field
        /// of a "PS" message.
        /// </summary>
        private TextBox myTxtSegNo;

        private Label[,] myLab0;

        private Label[] myLab1;

        private Label[] myLab2;

        /// <summary>
        /// SV readouts of the normal layout, one per parameter slot. They stay null if only the
        /// DRC2000 layout has been built, which is why DRC code paths never touch them.
        /// </summary>
        private TextBox[] svTxt;

        private TextBox[] pvTxt;

        /// <summary>
        /// In the normal layout there is one coloured strip per slot under the SV box; in the
        /// DRC2000 layout only index 0 is filled.
        /// </summary>
        private LineColor[] svColorLine;

        private LineColor[] pvColorLine;

        private Label dRCsvLab;

        private Label[] dRCpvLab;

        private Label tempLab;

        private Label dRCDegLab;

        private TextBox dRCsvTxt;

        /// <summary>
        /// PV readouts of the DRC2000 layout, one per column, looked up by InfoDisp.DRCGetTextBox
        /// together with dRCsvTxt.
        /// </summary>
        private TextBox[] dRCpvTxt;

        private DRCLineColor[] dRCPvColorLine;

        private InfoTextBox infoTxt;

        private StatusMangger stat;

        /// <summary>
        /// CSV writer opened by M2_Click_00 and passed to FileWriter. It is null until the first
        /// file is created, and stat.Get_FileOpen tells whether it is usable.
        /// </summary>
        private StreamWriter logger;

        private IniFile iniFile;

        private DrawPict drawPict;

        private CommForm commForm;

        private SettingGrapForm settingGrapForm;

        private VersionForm versionForm;

        private SettingForm1 settingForm;

        private AlarmForm alarmForm;

        /// <summary>
        /// Latest value per receive slot, indexed by InfoDisp.RcvID and sized InfoDisp.GrapLineCnt.
        /// Set_objVal replaces the array on every layout rebuild. In DRC2000 mode Get_val stores
        /// -999999 for a value that did not parse.
        /// </summary>
        private int[] Val;

        /// <summary>
        /// Parallel to Val: a slot is true once a numeric value has arrived for it. LogBuffer and
        /// FileWriter receive it together with Val, and disconnecting or stopping the run clears
        /// it.
        /// </summary>
        private bool[] RcvFlag;

        /// <summary>
        /// Owns serialPort1 and timerSerial, so Dispose(bool) releases both.
        /// </summary>
        private IContainer components = null;

        private SerialPort serialPort1;

        /// <summary>
        /// Received text not yet split into messages. RcvDataToText appends to it and Get_Msg
        /// removes whole messages, both under rcvLock; a trailing partial message stays here until
        /// its carriage return arrives.
        /// </summary>
        private string RcvBuff;

        private LogBuffer logBuffer;

        private FileWriter fileWriter;

        private MySecTimer secTimer;

        /// <summary>
        /// One-second timer that M2_Click_10 starts and M2_Click_11 stops; each tick goes to
        /// SerialClock for the receive-timeout check.
        /// </summary>
        private Timer timerSerial;

        /// <summary>
        /// Gate for the graph part of SecClck, set in M2_Click_10 after the start command has been
        /// written.
        /// </summary>
        private bool buffering;

        /// <summary>
        /// True after a program number of -1 has been handled, so repeated -1 messages add no
        /// further graph separator until a normal "PS" message clears it.
        /// </summary>
        private bool wasMinusOne;

        private int iventCount;

        /// <summary>
        /// Guards RcvBuff, which RcvDataToText and Get_Msg both touch.
        /// </summary>
        private readonly object rcvLock = new object();

        public MainForm()
        {
            // n records how far construction got, and the catch prints it after the message: a
            // failure while building controls ends in ":2", one while creating the serial port
            // ends in ":5".
            int n = 0;
            pvSriCnt = 0;
            try
            {
                // stat and iniFile must exist first, because the location, size, title and layout
                // below all read from them.
                stat = new StatusMangger();
                iniFile = new IniFile();
                logBuffer = new LogBuffer();
                fileWriter = new FileWriter();
                n = 1;
                this.MinimumSize = new System.Drawing.Size(580, 300);
                // Manual start position is needed for the Location taken from the ini file to be
                // used instead of a default placement.
                StartPosition = FormStartPosition.Manual;
                base.Location = new Point(iniFile.mainFormInfo.Get_Left(), iniFile.mainFormInfo.Get_Top());
                base.Size = new Size(iniFile.mainFormInfo.Get_Width(), iniFile.mainFormInfo.Get_Height());
                base.Text = Get_Title();
                base.Icon = Resources.epmon128;
                base.DoubleBuffered = true;
                n = 2;
                // ComponentsArrange must run before disp_SvPv, which indexes the label, text box
                // and strip arrays it creates.
                ComponentsArrange();
                n = 3;
                // This also allocates Val and RcvFlag. The one-second timer and the serial
                // handlers used further down read both arrays, so they have to exist first.
                disp_SvPv(InfoDisp.Get_index(iniFile.commFormInfo.Get_Unit()));
                n = 4;
                // DrawPict gets references to the same iniFile and logBuffer that SecClck and
                // MyPict_Paint use, so graph settings and samples are shared, not copied.
                drawPict = new DrawPict(ref iniFile, ref logBuffer, base.Width, base.Height);
                drawPict.Paint += MyPict_Paint;
                base.Controls.Add(drawPict);
                base.SizeChanged += MainForm_SizeChanged;
                // Created here so that serialPort1 and timerSerial can be added to it and disposed
                // with the form.
                components = new Container();
                n = 5;
                RcvBuff = "";
                serialPort1 = new SerialPort(components);
                // SerialPort raises DataReceived on a worker thread; the handler only reads the
                // text and passes it to the UI thread.
                serialPort1.DataReceived += SerialPort1_DataReceived;
                serialPort1.ErrorReceived += SerialPort1_ErrorReceived;
                n = 6;
                // SecClck starts ticking at once. Until a connection sets buffering, it can only
                // write CSV rows and show status.
                secTimer = new MySecTimer(SecClck);
                secTimer.Start();
                n = 7;
                // Enabling and then stopping leaves the timer configured but idle; M2_Click_10
                // starts it after a successful connect.
                timerSerial = new Timer(components);
                timerSerial.Tick += SerialClock;
                timerSerial.Interval = 1000;
                timerSerial.Enabled = true;
                timerSerial.Stop();
                n = 8;
                FormClosed += Main_FormClosed;
                Application.ApplicationExit += Application_ApplicationExit;
                // A change of the system clock resets FileWriter's run start time through
                // SystemEvents_TimeChanged.
                SystemEvents.TimeChanged += SystemEvents_TimeChanged;
            }
            catch (Exception ex)
            {
                // Every construction error is shown and then swallowed, so the window may open
                // with only part of its controls built.
                MessageBox.Show(ex.Message + "(MainForm):" + n);
            }
        }

        private string Get_Title()
        {
            // The result has the form "ESMon2026 [unit]  [port:connection-name]". It is rebuilt
            // after connect, disconnect, run changes, unit changes and every SerialClock tick,
            // because the connection name comes from stat.
            return myName + " [" + iniFile.commFormInfo.Get_Unit() + "]  [" + iniFile.commFormInfo.Get_Port() + ":" + stat.Get_ConnectName() + "]";
        }

        private void ComponentsArrange()
        {
            // The DRC2000 model gets a different readout layout from all other units; Set_Control
            // receives this flag.
            bool isDRCAll = false;
            if (CommForm.GetModelType(iniFile.commFormInfo.Get_Unit()) == CommForm.ModelType.DRC2000)
                isDRCAll = true;
            // Controls from an earlier build are only hidden, not removed, so after a unit change
            // only the newly created set below is visible, while DrawPict stays shown.
            HideAllDisplayObjects();
            menuStrip1 = new MenuStrip();
            SuspendLayout();
            menuStrip1.SuspendLayout();
            // menuItem2 is sized by the largest item count, while each row below stops at its own
            // count from Get_m2Cnt(i).
            int n = PnlObj.Get_m1Cnt();
            menuItem1 = new ToolStripMenuItem[n];
            menuItem2 = new ToolStripMenuItem[n, PnlObj.Get_m2Cnt()];
            for (int i = 0; i < n; i++)
            {
                menuItem1[i] = new ToolStripMenuItem();
                PnlObj.Set_m1(i, menuItem1[i]);
                menuStrip1.Items.Add(menuItem1[i]);
                int n2 = PnlObj.Get_m2Cnt(i);
                for (int j = 0; j < n2; j++)
                {
                    menuItem2[i, j] = new ToolStripMenuItem();
                    string my_ss = PnlObj.Get_m2SS(i, j);

                    // The end marker stops this menu's items early, the separator marker adds a
                    // divider, and every other entry becomes an item whose Click is routed by its
                    // text in M2Item_Click.
                    if (my_ss.Equals(PnlObj.Get_m2_XX()))
                        break;
                    else if (my_ss.Equals(PnlObj.Get_m2___()))
                        menuItem1[i].DropDownItems.Add(new ToolStripSeparator());
                    else
                    {
                        // PnlObj fills text and state from stat, so items can come up enabled or
                        // disabled to match connection and file state.
                        PnlObj.Set_m2(i, j, menuItem2[i, j], stat);
                        menuItem2[i, j].Click += M2Item_Click;
                        menuItem1[i].DropDownItems.Add(menuItem2[i, j]);
                    }
                }
            }
            // Layout was suspended while the menu was filled so the items are laid out once; it is
            // resumed and performed here before the strip is added.
            menuStrip1.ResumeLayout(false);
            menuStrip1.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
            Controls.Add(menuStrip1);
            int btnCnt = PnlObj.Get_btnCnt();
            myBtn = new Button[btnCnt];
            for (int k = 0; k < btnCnt; k++)
            {
                myBtn[k] = new Button();
                PnlObj.Set_btn(k, myBtn[k], stat);
                // Initial enabled state of each button also follows stat, as
                // PnlObj.Change_property does later after state changes.
                myBtn[k].Enabled = PnlObj.Get_BtnEnabled(k, stat);
                myBtn[k].Click += MyBtn_Click;
                Controls.Add(myBtn[k]);
            }
            Label label = new Label();
            PnlObj.Set_Lab1(label);
            Controls.Add(label);
            myTxt = new TextBox();
            // The interval box starts with the value saved in the ini file; Main_FormClosed writes
            // the current value back.
            PnlObj.Set_textBox(myTxt, iniFile.mainFormInfo.Get_Intr().ToString());
            Controls.Add(myTxt);
            myTxt.Enabled = true;
            Label label2 = new Label();
            PnlObj.Set_Lab2(label2);
            Controls.Add(label2);
            // Builds the readouts for either the DRC2000 layout or the normal layout, as chosen
            // above.
            Set_Control(isDRCAll);
            infoTxt = new InfoTextBox();
            // The status line sits 63 px above the form's bottom edge and is anchored left, right
            // and bottom, so it follows resizes; with a form height of 400 it starts at y 337.
            infoTxt.Location = new Point(2, base.Height - 63);
            infoTxt.Size = new Size(base.Width - 20, 20);
            infoTxt.Font = new Font("Arial", 10f, FontStyle.Regular);
            infoTxt.Multiline = true;
            infoTxt.Anchor = (AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Bottom);
            infoTxt.BackColor = base.BackColor;
            PnlObj.EnableDoubleBuffering(infoTxt);
            Controls.Add(infoTxt);
        }

        private void Set_Control(bool flg)
        {
            // flg true builds the DRC2000 layout: one SV box and a row of PV columns. false builds
            // the normal layout with one SV/PV pair per parameter slot.
            if (flg)
            {
                // In the DRC2000 layout these four labels are created but kept hidden; Set_objVal
                // only toggles them in the normal layout.
                myLab0 = new Label[2, 2];
                for (int i = 0; i < 2; i++)
                {
                    for (int j = 0; j < 2; j++)
                    {
                        myLab0[i, j] = new Label();
                        myLab0[i, j].Visible = false;
                        Controls.Add(myLab0[i, j]);
                    }
                }
                Label label = new Label();
                PnlObj.Set_LabProNo(label);
                Controls.Add(label);
                myTxtProNo = new TextBox();
                PnlObj.Set_textBoxProNo(myTxtProNo);
                Controls.Add(myTxtProNo);
                Label label2 = new Label();
                PnlObj.Set_LabSegNo(label2);
                Controls.Add(label2);
                myTxtSegNo = new TextBox();
                PnlObj.Set_textBoxSegNo(myTxtSegNo);
                Controls.Add(myTxtSegNo);
                // All DRC2000 arrays share the slot count of the normal layout, but svColorLine
                // uses only index 0 here, so its other entries stay null.
                int prmCnt = PnlObj.Get_PrmCnt();
                svColorLine = new LineColor[prmCnt];
                dRCpvLab = new Label[prmCnt];
                dRCpvTxt = new TextBox[prmCnt];
                dRCPvColorLine = new DRCLineColor[prmCnt];
                dRCsvLab = new Label();
                PnlObj.DRCSet_MyLab0(dRCsvLab, 60, 0);
                Controls.Add(dRCsvLab);
                tempLab = new Label();
                PnlObj.Set_MyLab1(tempLab, 0);
                Controls.Add(tempLab);
                dRCsvTxt = new TextBox();
                PnlObj.Set_SvText(dRCsvTxt, 0, BackColor);
                Controls.Add(dRCsvTxt);
                // Strip under the single SV box, offset 50 px from the slot-0 label position, as
                // the SV strips of the normal layout are.
                svColorLine[0] = new LineColor(50, 0);
                Controls.Add(svColorLine[0].Get_myGrap());
                dRCDegLab = new Label();
                PnlObj.DRCSet_MyLab2(dRCDegLab);
                Controls.Add(dRCDegLab);
                // One DRC PV readout per parameter slot, six in all. The horizontal offset is 105 px
                // per column.
                for (int j = 0; j < prmCnt; j++)
                {
                    dRCpvLab[j] = new Label();
                    // Column j sits at 152 + 105·j for the label and strip and 6 px further right
                    // for the text box; for j = 2 that is 362 and 368.
                    PnlObj.DRCSet_MyLab0(dRCpvLab[j], 152 + j * 105, j + 1);
                    Controls.Add(dRCpvLab[j]);
                    dRCpvTxt[j] = new TextBox();
                    PnlObj.DRCSet_PvText(dRCpvTxt[j], 158 + j * 105, BackColor);
                    Controls.Add(dRCpvTxt[j]);
                    dRCPvColorLine[j] = new DRCLineColor(152 + j * 105);
                    Controls.Add(dRCPvColorLine[j].Get_myGrap());
                }
            }
            else
            {
                // Normal layout: four header labels that Set_objVal shows or hides per model.
                myLab0 = new Label[2, 2];
                for (int i = 0; i < 2; i++)
                {
                    for (int j = 0; j < 2; j++)
                    {
                        myLab0[i, j] = new Label();
                        PnlObj.Set_MyLab0(myLab0[i, j], i, j);
                        Controls.Add(myLab0[i, j]);
                    }
                }
                int n = PnlObj.Get_PrmCnt();
                myLab1 = new Label[n];
                myLab2 = new Label[n];
                svTxt = new TextBox[n];
                pvTxt = new TextBox[n];
                svColorLine = new LineColor[n];
                pvColorLine = new LineColor[n];
                for (int k = 0; k < n; k++)
                {
                    myLab1[k] = new Label();
                    PnlObj.Set_MyLab1(myLab1[k], k);
                    Controls.Add(myLab1[k]);
                    myLab2[k] = new Label();
                    PnlObj.Set_MyLab2(myLab2[k], k, iniFile.commFormInfo.Get_Unit());
                    Controls.Add(myLab2[k]);
                    svTxt[k] = new TextBox();
                    PnlObj.Set_SvText(svTxt[k], k, BackColor);
                    Controls.Add(svTxt[k]);
                    pvTxt[k] = new TextBox();
                    PnlObj.Set_PvText(pvTxt[k], k, BackColor);
                    Controls.Add(pvTxt[k]);
                    // Both strips share slot k's label row; the 50 and 140 offsets place them
                    // under the SV and the PV box.
                    svColorLine[k] = new LineColor(50, k);
                    Controls.Add(svColorLine[k].Get_myGrap());
                    pvColorLine[k] = new LineColor(140, k);
                    Controls.Add(pvColorLine[k].Get_myGrap());
                }
            }
        }

        private void disp_SvPv(CommForm.ModelType mdl)
        {
            // Only DRC2000 takes the alternate branch of Set_objVal; every other model uses the
            // per-slot table.
            bool isDRC = false;
            if (mdl == CommForm.ModelType.DRC2000)
                isDRC = true;
            Set_objVal(mdl, isDRC);
        }

        private void Set_objVal(CommForm.ModelType mdl, bool isDRC)
        {
            // One font is shared by every readout box set in this call.
            Font my_Font = new Font("Arial", 15f);
            if (!isDRC)
            {
                for (int i = 0; i < 2; i++)
                {
                    for (int j = 0; j < 2; j++)
                    {
                        // InfoDisp decides per model which of the four header labels apply;
                        // disabled ones are also hidden.
                        bool my_ena = InfoDisp.Get_MyLab0En(mdl, i, j);
                        myLab0[i, j].Enabled = my_ena;
                        myLab0[i, j].Visible = my_ena;
                    }
                }
                // Slots below the model's parameter count are configured, and the rest of the
                // PnlObj slots are hidden. A model with 2 parameters on 3 slots hides slot 2
                // completely.
                int n = InfoDisp.Get_ParmCnt(mdl);
                for (int i = 0; i < PnlObj.Get_PrmCnt(); i++)
                {
                    if (i < n)
                    {
                        myLab1[i].Text = InfoDisp.Get_MyLab1String(mdl, i);
                        myLab1[i].Enabled = myLab1[i].Visible = true;
                        bool svTxtEna = InfoDisp.Get_SvTxtEna(mdl, i);
                        svTxt[i].Enabled = svTxt[i].Visible = svTxtEna;
                        svTxt[i].Font = my_Font;
                        // Color.White stands for "no graph line": the strip is then hidden even if
                        // the box itself is shown.
                        Color color = InfoDisp.Get_SvColor(mdl, i, BackColor);
                        if (svTxtEna && color != Color.White)
                        {
                            svColorLine[i].Set_Ena(true);
                            svColorLine[i].Set_Visible(true);
                            svColorLine[i].Set_color(color);
                        }
                        else
                        {
                            svColorLine[i].Set_Ena(false);
                            svColorLine[i].Set_Visible(false);
                        }
                        bool pvTxtEna = InfoDisp.Get_PvTxtEna(mdl, i);
                        pvTxt[i].Enabled = pvTxt[i].Visible = pvTxtEna;
                        pvTxt[i].Font = my_Font;
                        color = InfoDisp.Get_PvColor(mdl, i, BackColor, isDRC);
                        if (pvTxtEna && color != Color.White)
                        {
                            pvColorLine[i].Set_Ena(true);
                            pvColorLine[i].Set_Visible(true);
                            pvColorLine[i].Set_color(color);
                        }
                        else
                        {
                            pvColorLine[i].Set_Ena(false);
                            pvColorLine[i].Set_Visible(false);
                        }
                        myLab2[i].Text = InfoDisp.Get_MyLab2String(mdl, i);
                        // These two model/slot pairs get a fixed "Level" caption instead of the
                        // table text.
                        if ((mdl == CommForm.ModelType.FLI2000A && i == 1) || (mdl == CommForm.ModelType.FLI2000H && i == 2))
                            myLab2[i].Text = "Level";
                        myLab2[i].Enabled = myLab2[i].Visible = true;
                    }
                    else
                    {
                        myLab1[i].Enabled = myLab1[i].Visible = false;
                        svTxt[i].Enabled = svTxt[i].Visible = false;
                        pvTxt[i].Enabled = pvTxt[i].Visible = false;
                        svColorLine[i].Set_Ena(false);
                        svColorLine[i].Set_Visible(false);
                        pvColorLine[i].Set_Ena(false);
                        pvColorLine[i].Set_Visible(false);
                        myLab2[i].Enabled = myLab2[i].Visible = false;
                    }
                }
                // Val and RcvFlag are replaced, not cleared, so every value and flag from the
                // previous model is dropped on a layout change.
                int my_cnt = InfoDisp.GrapLineCnt;
                Val = new int[my_cnt];
                RcvFlag = new bool[my_cnt];
                for (int i = 0; i < my_cnt; i++)
                {
                    Val[i] = 0;
                    RcvFlag[i] = false;
                }
            }
            else
            {
                // The DRC2000 layout always shows the SV label, temperature label, SV box and
                // degree label, whatever the model table says.
                dRCsvLab.Enabled = true;
                dRCsvLab.Visible = true;
                tempLab.Text = "\u6e29\u5ea6";
                tempLab.Enabled = true;
                tempLab.Visible = true;
                dRCsvTxt.Enabled = true;
                dRCsvTxt.Visible = true;
                dRCsvTxt.Font = my_Font;
                // Only a non-white colour shows and colours the SV strip; a white entry leaves it
                // as it was.
                Color color = InfoDisp.Get_SvColor(mdl, 0, BackColor);
                if (color != Color.White)
                {
                    svColorLine[0].Set_Ena(true);
                    svColorLine[0].Set_Visible(true);
                    svColorLine[0].Set_color(color);
                }
                // Every DRC2000 PV column is shown; InfoDisp's colour decides whether its strip is
                // coloured and shown.
                for (int i = 0; i < PnlObj.Get_PrmCnt(); i++)
                {
                    dRCpvLab[i].Enabled = true;
                    dRCpvLab[i].Visible = true;
                    dRCpvTxt[i].Font = my_Font;
                    color = InfoDisp.Get_PvColor(mdl, i, BackColor, isDRC);
                    if (color != Color.White)
                    {
                        dRCPvColorLine[i].Set_Ena(true);
                        dRCPvColorLine[i].Set_Visible(true);
                        dRCPvColorLine[i].Set_color(color);
                    }
                }
                dRCDegLab.Text = "\u2103";
                dRCDegLab.Enabled = true;
                dRCDegLab.Visible = true;
                int my_cnt = InfoDisp.GrapLineCnt;
                Val = new int[my_cnt];
                RcvFlag = new bool[my_cnt];
                for (int i = 0; i < my_cnt; i++)
                {
                    Val[i] = 0;
                    RcvFlag[i] = false;
                }
            }
        }

        private void HideAllDisplayObjects()
        {
            // This loop already reaches the strips, because their PictureBoxes were added to
            // Controls; only DrawPict stays visible.
            foreach (Control ctrl in this.Controls)
            {
                if (!(ctrl is DrawPict))
                {
                    ctrl.Visible = false;
                }
            }
            // The null-conditional call is needed because svColorLine holds a single entry in the
            // DRC2000 layout.
            if (svColorLine != null)
            {
                foreach (var line in svColorLine)
                    line?.Set_Visible(false);
            }
            if (pvColorLine != null)
            {
                foreach (var line in pvColorLine)
                    line?.Set_Visible(false);
            }
            if (dRCPvColorLine != null)
            {
                foreach (var line in dRCPvColorLine)
                    line?.Set_Visible(false);
            }
        }

        public int Get_intr(int n)
        {
            int result;
            // Clamped into [intrMin, intrMax], so "0" gives 1 and "5000" gives 3600; text that is
            // not a number, including an empty box, returns the caller's n.
            if (int.TryParse(myTxt.Text, out result))
            {
                if (result > intrMax)
                    result = intrMax;
                if (result < intrMin)
                    result = intrMin;
                return result;
            }
            result = n;
            return result;
        }

        private void M2Item_Click(object sender, EventArgs e)
        {
            // Rows follow the top-level menus and columns the item positions inside them.
            // M2_Click_xx fills positions that are separators or unused. PnlObj's menu table must
            // stay within 4 × 6, or the lookup below would index past this array.
            funcDelegate[,] my_f = new funcDelegate[4, 6]
            {
                {new funcDelegate(M2_Click_00), new funcDelegate(M2_Click_01), new funcDelegate(M2_Click_xx), new funcDelegate(M2_Click_03), new funcDelegate(M2_Click_xx), new funcDelegate(M2_Click_xx)},
                {new funcDelegate(M2_Click_10), new funcDelegate(M2_Click_11), new funcDelegate(M2_Click_xx), new funcDelegate(M2_Click_13), new funcDelegate(M2_Click_14), new funcDelegate(M2_Click_15)},
                {new funcDelegate(M2_Click_20), new funcDelegate(M2_Click_xx), new funcDelegate(M2_Click_22), new funcDelegate(M2_Click_xx), new funcDelegate(M2_Click_xx), new funcDelegate(M2_Click_xx)},
                {new funcDelegate(M2_Click_30), new funcDelegate(M2_Click_31), new funcDelegate(M2_Click_xx), new funcDelegate(M2_Click_xx), new funcDelegate(M2_Click_xx), new funcDelegate(M2_Click_xx)}
            };
            int[] index = new int[2];
            // For a ToolStripMenuItem, ToString gives its Text, so the clicked item is found by
            // comparing its caption with PnlObj's menu strings.
            if (Get_MenuIndex(index, PnlObj.Get_m1Cnt(), PnlObj.Get_m2Cnt(), sender.ToString()))
            {
                my_f[index[0], index[1]](sender, e);
            }
        }

        private bool Get_MenuIndex(int[] index, int m, int n, string ss)
        {
            int i = 0;
            int j = 0;
            bool flag = false;
            // The scan runs row by row, so if two entries share a caption the first one wins.
            for (i = 0; i < m; i++)
            {
                for (j = 0; j < n; j++)
                {
                    if (PnlObj.Get_m2SS(i, j).Equals(ss))
                    {
                        flag = true;
                        break;
                    }
                }
                if (flag)
                {
                    break;
                }
            }
            // With no match, both loops run to the end and index becomes {m, n}, outside the
            // table; callers must check the return value before using it.
            index[0] = i;
            index[1] = j;
            return flag;
        }

        private void M2_Click_00(object sender, EventArgs e)
        {
            // CheckFileExists is false so the user can type the name of a new file; an existing
            // file is overwritten only after confirmation.
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.FileName = "";
            openFileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            openFileDialog.Filter = "\u30ab\u30f3\u30de\u533a\u5207\u308a(*.csv)|*.csv";
            openFileDialog.CheckFileExists = false;
            openFileDialog.Title = "\u65b0\u898f\u30c7\u30fc\u30bf\u30d5\u30a1\u30a4\u30eb";
            openFileDialog.RestoreDirectory = true;
            // Cancelling the dialog or the overwrite question returns before the current logger is
            // touched, so a running log continues.
            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                Console.WriteLine(openFileDialog.FileName);
                if (File.Exists(openFileDialog.FileName))
                {
                    string text = "\u30d5\u30a1\u30a4\u30eb\u306f\u65e2\u306b\u5b58\u5728\u3057\u307e\u3059\u3002\u4e0a\u66f8\u304d\u3057\u307e\u3059\u304b\uff1f";
                    string caption = "\u65b0\u898f\u30c7\u30fc\u30bf\u30d5\u30a1\u30a4\u30eb";
                    if (MessageBox.Show(text, caption, MessageBoxButtons.OKCancel) != DialogResult.OK)
                    {
                        return;
                    }
                }
            }
            else
            {
                return;
            }
            try
            {
                // The previous writer is closed before it is replaced.
                logger?.Close();
                // append: false truncates the chosen file, and the text is written in Shift_JIS.
                logger = new StreamWriter(openFileDialog.FileName, append: false, Encoding.GetEncoding("shift_jis"));
                stat.Set_FileOpen(true);
                // FileWriter writes the column header for the current model; CommForm_Btn_Click
                // writes a new one if the model changes while the file is open.
                fileWriter.Write_Label(logger, CommForm.GetModelType(iniFile.commFormInfo.Get_Unit()));
                // Group 0 of Change_property updates the file-related menu items and buttons from
                // stat.
                PnlObj.Change_property(0, menuItem2, myBtn, stat);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void M2_Click_01(object sender, EventArgs e)
        {
            // Nothing happens when no file was ever opened. The file-open flag is cleared before
            // closing so that SecClck stops handing this writer to FileWriter.
            if (logger != null)
            {
                stat.Set_FileOpen(false);
                logger.Close();
                logger.Dispose();
                myTxt.Enabled = true;
                PnlObj.Change_property(0, menuItem2, myBtn, stat);
            }
        }

        private void M2_Click_03(object sender, EventArgs e)
        {
            Close();
        }

        private void M2_Click_10(object sender, EventArgs e)
        {
            // Only when the port is closed; a second click while connected does nothing.
            if (stat != null && !serialPort1.IsOpen)
            {
                // Port name and baud rate come from the ini file; the framing is fixed at 8 data
                // bits, no parity, one stop bit, no handshake, and text is sent as ASCII.
                serialPort1.PortName = iniFile.commFormInfo.Get_Port();
                serialPort1.BaudRate = iniFile.commFormInfo.Get_Boud();
                serialPort1.DataBits = 8;
                serialPort1.Parity = Parity.None;
                serialPort1.StopBits = StopBits.One;
                serialPort1.Handshake = Handshake.None;
                serialPort1.Encoding = Encoding.ASCII;
                try
                {
                    // If Open fails, the method returns before any state change, so stat, the
                    // title and the menus still show "not connected".
                    serialPort1.Open();
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                    return;
                }
                stat.Set_Connect(isConnect: true);
                // While connected, the port choices in an open communication form are locked.
                if (commForm != null && !commForm.IsDisposed)
                {
                    commForm.Set_ComboEna(false);
                }
                base.Text = Get_Title();
                PnlObj.Change_property(1, menuItem2, myBtn, stat);
                // Two-byte start command ending in 13, the carriage return that also ends each
                // received message in Get_Msg.
                byte[] cmd = new byte[2]
                {
                    17,
                    13
                };
                try
                {
                    serialPort1.Write(cmd, 0, 2);
                    stat.Set_Connect(isConnect: true);
                    PnlObj.Change_property(1, menuItem2, myBtn, stat);
                    // From here on SecClck feeds LogBuffer every second; nothing in this form sets
                    // buffering back to false.
                    buffering = true;
                    // Clearing the timeout state and starting timerSerial begins the one-second
                    // receive-timeout checks in SerialClock.
                    stat.Set_RcvTimeOut(isTimeOut: false, 0);
                    timerSerial.Start();
                }
                catch (Exception ex2)
                {
                    MessageBox.Show(ex2.Message);
                }
            }
        }

        private void M2_Click_11(object sender, EventArgs e)
        {
            if (stat != null && serialPort1.IsOpen)
            {
                // Two-byte command ending in carriage return, sent before the port is closed.
                byte[] cmd = new byte[2]
                {
                    19,
                    13
                };
                try
                {
                    // If the command cannot be written, the method returns and the port stays
                    // open, so the connected state stays consistent with the port.
                    serialPort1.Write(cmd, 0, 2);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                    return;
                }
                try
                {
                    serialPort1.Close();
                    // All received flags are cleared, unlike RunningStop, which clears only the SV
                    // flags.
                    StatusMangger.Flags_Clear(RcvFlag);
                    // The connection is marked closed before settingForm is closed below. Closing
                    // it runs Setting_FormClosing, whose Send_SettingValue returns early when not
                    // connected, so nothing is written to the closed port.
                    stat.Set_Connect(isConnect: false);
                    if (commForm != null && !commForm.IsDisposed)
                    {
                       commForm.Set_ComboEna(true);
                    }
                    stat.Set_RcvTimeOut(isTimeOut: false, 0);
                    timerSerial.Stop();
                    base.Text = Get_Title();
                    // Only the text boxes of the active layout are cleared, because the arrays of
                    // the other layout may be null.
                    if (CommForm.GetModelType(iniFile.commFormInfo.Get_Unit()) == CommForm.ModelType.DRC2000)
                    {
                        foreach (TextBox textBox in dRCpvTxt)
                        {
                            textBox.Text = "";
                        }
                        dRCsvTxt.Text = "";
                    }
                    else
                    {
                        foreach (TextBox textBox in pvTxt)
                        {
                            textBox.Text = "";
                        }
                        foreach (TextBox textBox in svTxt)
                        {
                            textBox.Text = "";
                        }
                    }
                    PnlObj.Change_property(1, menuItem2, myBtn, stat);
                    if (settingForm != null)
                    {
                        settingForm.Close();
                        settingForm = null;
                    }
                }
                catch (Exception ex2)
                {
                    MessageBox.Show(ex2.Message);
                }
            }
        }

        private void M2_Click_13(object sender, EventArgs e)
        {
            // Sends a two-byte command while connected; MyBtn_Click routes the run-start button
            // here. stat's run state is changed only by RunningStart/RunningStop, which
            // RcvDataToText calls from received messages.
            if (stat != null && serialPort1.IsOpen)
            {
                byte[] cmd = new byte[2]
                {
                    82,
                    13
                };
                try
                {
                    serialPort1.Write(cmd, 0, 2);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            }
        }

        private void M2_Click_14(object sender, EventArgs e)
        {
            // Same pattern with a different command byte, reached from the run-stop button; the
            // run state again changes only through received messages.
            if (stat != null && serialPort1.IsOpen)
            {
                byte[] cmd = new byte[2]
                {
                    87,
                    13
                };
                try
                {
                    serialPort1.Write(cmd, 0, 2);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            }
        }

        private void M2_Click_15(object sender, EventArgs e)
        {
            if (iniFile != null)
            {
                // One settings form at a time: a closed or never-opened one is created, and an
                // existing one is shown again.
                if (settingForm == null || settingForm.IsDisposed)
                {
                    // In DRC2000 mode the form gets the single DRC SV box, otherwise the array of
                    // SV boxes.
                    if (CommForm.GetModelType(iniFile.commFormInfo.Get_Unit()) == CommForm.ModelType.DRC2000)
                        settingForm = new SettingForm1(iniFile, dRCsvTxt);
                    else
                        settingForm = new SettingForm1(iniFile, svTxt);
                    // Closing the settings form writes its values to the unit through
                    // Setting_FormClosing and Send_SettingValue.
                    settingForm.FormClosing += Setting_FormClosing;
                    settingForm.Show();
                    settingForm.ActiveControl = null;
                }
                else
                {
                    int my_Left = iniFile.settingFormInfo.Get_Left();
                    int my_Top = iniFile.settingFormInfo.Get_Top();
                    // A negative stored position means no usable position, and the form is centred
                    // instead.
                    if (my_Left < 0 || my_Top < 0)
                    {
                        settingForm.StartPosition = FormStartPosition.CenterScreen;
                    }
                    else
                    {
                        settingForm.StartPosition = FormStartPosition.Manual;
                        settingForm.Left = my_Left;
                        settingForm.Top = my_Top;
                    }
                    settingForm.Show();
                    settingForm.ActiveControl = null;
                    settingForm.TopMost = true;
                }
            }
        }

        private void M2_Click_20(object sender, EventArgs e)
        {
            if (iniFile != null)
            {
                if (commForm == null || commForm.IsDisposed)
                {
                    // The communication form gets the port list, and its port choices are editable
                    // only while disconnected.
                    bool my_conn = stat.Get_Connect();
                    commForm = new CommForm(iniFile, SerialPort.GetPortNames(), !my_conn);
                    commForm.FormClosing += Comm_FormClosing;
                    // Its refresh event goes to CommForm_Btn_Click, which rebuilds this window for
                    // the selected unit.
                    commForm.RefreshEvent += CommForm_Btn_Click;
                    commForm.Show();
                    commForm.TopMost = true;
                    commForm.ActiveControl = null;
                }
                else
                {
                    commForm.Show();
                    commForm.ActiveControl = null;
                }
            }
        }

        private void M2_Click_22(object sender, EventArgs e)
        {
            if (iniFile != null)
            {
                if (settingGrapForm == null || settingGrapForm.IsDisposed)
                {
                    settingGrapForm = new SettingGrapForm(iniFile);
                    settingGrapForm.FormClosing += SettingGrap_FormClosing;
                    // Its refresh event goes to SettingGrapForm_Btn_Click, which recomputes the
                    // graph's time origin and repaints.
                    settingGrapForm.RefreshEvent += SettingGrapForm_Btn_Click;
                    settingGrapForm.Show();
                    settingGrapForm.TopMost = true;
                    settingGrapForm.ActiveControl = null;
                }
                else
                {
                    settingGrapForm.Show();
                    settingGrapForm.ActiveControl = null;
                }
            }
        }

        private void M2_Click_30(object sender, EventArgs e)
        {
            if (iniFile != null)
            {
                if (versionForm == null || versionForm.IsDisposed)
                {
                    versionForm = new VersionForm(iniFile, stat);
                    versionForm.FormClosing += Version_FormClosing;
                    versionForm.Show();
                    versionForm.ActiveControl = null;
                }
                else
                {
                    int my_Left = iniFile.versionForInfo.Get_Left();
                    int my_Top = iniFile.versionForInfo.Get_Top();
                    // Version_FormClosing stores -1 when it has no form, which this check turns
                    // into a centred window.
                    if (my_Left < 0 || my_Top < 0)
                    {
                        versionForm.StartPosition = FormStartPosition.CenterScreen;
                    }
                    else
                    {
                        versionForm.StartPosition = FormStartPosition.Manual;
                        versionForm.Left = my_Left;
                        versionForm.Top = my_Top;
                    }
                    versionForm.Show();
                    versionForm.TopMost = true;
                    versionForm.ActiveControl = null;
                }
            }
        }

        private void M2_Click_31(object sender, EventArgs e)
        {
            try
            {
                // Failures such as a missing help file are shown in a message box, not thrown.
                Help.ShowHelp(this, "Help_V2.1.chm", HelpNavigator.TableOfContents);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void BtnSetting_Clk(object sender, EventArgs e)
        {
            M2_Click_15(sender, e);
        }

        private void MyBtn_Click(object sender, EventArgs e)
        {
            // Routing uses the caption, which PnlObj switches with state, so one button can mean
            // start or end depending on when it is clicked. The first matching caption wins.
            string text = ((Control)sender).Text;
            if (text.Equals(PnlObj.Get_CommStart()))
                M2_Click_10(sender, e);
            else if (text.Equals(PnlObj.Get_CommEnd()))
                M2_Click_11(sender, e);
            else if (text.Equals(PnlObj.Get_RunStart()))
                M2_Click_13(sender, e);
            else if (text.Equals(PnlObj.Get_RunStop()))
                M2_Click_14(sender, e);
            else if (text.Equals(PnlObj.Get_ChangSetting()))
                BtnSetting_Clk(sender, e);
            else if (text.Equals(PnlObj.Get_RecStart()))
                RecStart_Click(sender, e);
            else if (text.Equals(PnlObj.Get_RecEnd()))
                RecStop_Click(sender, e);
        }

        private void RecStart_Click(object sender, EventArgs e)
        {
            // SecClck writes CSV rows only while both the recording and the file-open flags are
            // set, so recording without an open file writes nothing.
            stat.Set_Recording(isRecord: true);
            // The interval box is locked while recording, so the interval FileWriter receives
            // stays fixed during a recording.
            myTxt.Enabled = false;
            // PnlObj returns the recording button's caption for the new state, so the same button
            // now offers the opposite action.
            myBtn[3].Text = PnlObj.Get_btnSS(3, stat);
            if (fileWriter != null)
            {
                // FileWriter's run start time is reset at each recording start.
                fileWriter.Set_runStartTime();
            }
        }

        private void RecStop_Click(object sender, EventArgs e)
        {
            stat.Set_Recording(isRecord: false);
            myBtn[3].Text = PnlObj.Get_btnSS(3, stat);
            myTxt.Enabled = true;
        }

        private void M2_Click_xx(object sender, EventArgs e)
        {
        }

        private void NonEvent_handler(object sender, EventArgs e)
        {
            MessageBox.Show(sender.ToString());
        }

        private void CommForm_Btn_Click(object send, EventArgs ev)
        {
            if (commForm != null && !commForm.IsDisposed)
            {
                if (iniFile != null)
                {
                    // Rebuilds all controls for the unit now stored in iniFile and reallocates Val
                    // and RcvFlag; values shown before are dropped.
                    ComponentsArrange();
                    disp_SvPv(InfoDisp.Get_index(iniFile.commFormInfo.Get_Unit()));
                    var my_md = CommForm.GetModelType(iniFile.commFormInfo.Get_Unit());
                    if (settingGrapForm != null)
                    {
                        // The graph settings form, if one exists, adapts its controls and labels
                        // to the new model.
                        settingGrapForm.set_object_Enable(my_md);
                        settingGrapForm.Set_Label(my_md);
                        settingGrapForm.Set_GroupBox(my_md);
                    }
                    if (my_md != CommForm.ModelType.DRC2000)
                    {
                        // Only the normal layout has myLab2; slots 1 and 2 are moved to the
                        // positions PnlObj gives for this unit.
                        myLab2[1].Location = PnlObj.Get_lab2_point(new Point(), iniFile.commFormInfo.Get_Unit(), 1);
                        myLab2[2].Location = PnlObj.Get_lab2_point(new Point(), iniFile.commFormInfo.Get_Unit(), 2);
                    }
                    base.Text = Get_Title();
                    if (drawPict != null)
                    {
                        drawPict.Refresh();
                    }
                    // If a CSV file is open, a new header for the new model is written into it, so
                    // rows after this point follow the new column set.
                    if (stat.Get_FileOpen())
                    {
                        fileWriter.Write_Label(logger, CommForm.GetModelType(iniFile.commFormInfo.Get_Unit()));
                    }
                }
            }
        }

        private void SettingGrapForm_Btn_Click(object send, EventArgs ev)
        {
            if (settingGrapForm != null && !settingGrapForm.IsDisposed && iniFile != null && drawPict != null)
            {
                // Recomputes the graph's left time origin from the new range and the number of
                // samples in LogBuffer, then repaints.
                drawPict.timeShift.Get_XoTime(iniFile.grapFormInfo.Get_TRange(), logBuffer.Get_cnt());
                drawPict.Refresh();
            }
        }

        private void Comm_FormClosing(object sender, FormClosingEventArgs e)
        {
            int my_left;
            int my_top;
            // The form's own position is saved when available, otherwise IniFile's default
            // position.
            if (commForm != null)
            {
                my_left = commForm.Left;
                my_top = commForm.Top;
            }
            else
            {
                my_left = IniFile.CommFormInfo.Get_DefLeft();
                my_top = IniFile.CommFormInfo.Get_DefTop();
            }
            if (iniFile != null)
            {
                iniFile.commFormInfo.Set_Left(my_left);
                iniFile.commFormInfo.Set_Top(my_top);
            }
        }

        private void SettingGrap_FormClosing(object sender, FormClosingEventArgs e)
        {
            int my_left;
            int my_top;
            if (settingGrapForm != null)
            {
                my_left = settingGrapForm.Left;
                my_top = settingGrapForm.Top;
            }
            else
            {
                my_left = IniFile.GrapFormInfo.Get_DefLeft();
                my_top = IniFile.GrapFormInfo.Get_DefTop();
            }
            if (iniFile != null)
            {
                iniFile.grapFormInfo.Set_Left(my_left);
                iniFile.grapFormInfo.Set_Top(my_top);
            }
        }

        private void Version_FormClosing(object sender, FormClosingEventArgs e)
        {
            int my_left, my_top;
            if (versionForm != null)
            {
                my_left = versionForm.Left;
                my_top = versionForm.Top;
            }
            else
            {
                // -1 is stored when there is no form; M2_Click_30 treats a negative position as
                // "centre".
                my_left = -1;
                my_top = -1;
            }
            if (iniFile != null)
            {
                iniFile.versionForInfo.Set_Left(my_left);
                iniFile.versionForInfo.Set_Top(my_top);
            }
        }

        private void Setting_FormClosing(object sender, FormClosingEventArgs e)
        {
            int my_left;
            int my_top;
            if (settingForm != null)
            {
                my_left = settingForm.Left;
                my_top = settingForm.Top;
                // Closing the settings form is also what sends its values to the unit; the form's
                // own buttons are not involved here.
                Send_SettingValue();
            }
            else
            {
                my_left = IniFile.SettingFormInfo.Get_DefLeft();
                my_top = IniFile.SettingFormInfo.Get_DefTop();
            }
            if (iniFile != null)
            {
                iniFile.settingFormInfo.Set_Left(my_left);
                iniFile.settingFormInfo.Set_Top(my_top);
            }
        }

        private void Main_FormClosed(object sender, FormClosedEventArgs e)
        {
            // The file is closed only while marked open, so a file already closed through
            // M2_Click_01 is not closed again here.
            if (logger != null && stat.Get_FileOpen())
            {
                logger.Close();
                stat.Set_FileOpen(isOpen: false);
            }
            if (iniFile != null)
            {
                // The current interval is saved; if the box does not hold a number, the value
                // already stored in the ini file is kept.
                iniFile.save(this, Get_intr(iniFile.mainFormInfo.Get_Intr()));
            }
        }

        private void MainForm_SizeChanged(object sender, EventArgs e)
        {
            // The graph is repainted on every resize; MyPict_Paint recomputes its size and
            // position from the window.
            drawPict.Refresh();
        }

        private void Application_ApplicationExit(object sender, EventArgs e)
        {
            // The handler removes itself, so a second ApplicationExit does not call it again.
            Application.ApplicationExit -= Application_ApplicationExit;
        }

        private void SystemEvents_TimeChanged(object sender, EventArgs e)
        {
            // After a wall-clock change, FileWriter's run start time is reset just as when
            // recording starts.
            if (fileWriter != null)
                fileWriter.Set_runStartTime();
        }

        private void RunningStart()
        {
            // Marks the unit as running, updates the title and the group-1 menus and buttons, and
            // logs the start through FileWriter.
            stat.Set_Running(running: true);
            base.Text = Get_Title();
            PnlObj.Change_property(1, menuItem2, myBtn, stat);
            fileWriter.Write_RunningStart();
        }

        private void RunningStop()
        {
            stat.Set_Running(running: false);
            // Only the SV flags are cleared, so logged SV values count as not received until new
            // ones arrive; PV flags are kept.
            StatusMangger.Flags_Clear(RcvFlag, "SV");
            base.Text = Get_Title();
            PnlObj.Change_property(1, menuItem2, myBtn, stat);
            // SV boxes of the active layout are emptied; PV boxes keep their last value.
            if (CommForm.GetModelType(iniFile.commFormInfo.Get_Unit()) == CommForm.ModelType.DRC2000)
            {
                dRCsvTxt.Text = "";
            }
            else
            {
                foreach (TextBox textBox in svTxt)
                {
                    textBox.Text = "";
                }
            }
            fileWriter.Write_RunningStop();
        }

        private void SerialPort1_DataReceived(object sender, EventArgs e)
        {
            // DataReceived can still fire while or after the port closes; a closed port is left
            // alone.
            if (!serialPort1.IsOpen)
                return;

            try
            {
                // ReadExisting returns whatever text is buffered, which can be part of a message
                // or several messages; RcvDataToText reassembles them.
                string my_str = serialPort1.ReadExisting();
                // BeginInvoke queues the parsing on the UI thread and returns at once, so the
                // worker thread never touches controls.
                BeginInvoke(new Delegate_RcvDataToText(RcvDataToText), my_str);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }

            // Any arrival, even one whose read failed, resets the receive-timeout state.
            stat.Set_RcvTimeOut(isTimeOut: false, 0);
        }

        private void Send_SettingValue()
        {
            // Without a connection nothing is sent; M2_Click_11 relies on this when it closes the
            // settings form after disconnecting.
            if (!stat.Get_Connect())
                return;

            CommForm.ModelType my_md = CommForm.GetModelType(iniFile.commFormInfo.Get_Unit());
            int my_cnt = SettingForm1.Get_ParmCnt(my_md);
            // Make_SendBuff fills 7 of these 10 bytes; the buffer is reused for each parameter.
            byte[] my_buff = new byte[10];
            try
            {
                for (int i = 0; i < my_cnt; i++)
                {
                    int my_id = SettingForm1.Get_Sid(my_md, i);
                    // Boxes that do not hold a number are skipped, so only parseable values are
                    // sent and logged.
                    if (float.TryParse(settingForm.myTextBox[i].Text, out float my_fval))
                    {
                        int my_len = Make_SendBuff(my_id, my_fval, my_buff);
                        // Each value goes out as its own 7-byte command, and FileWriter logs the
                        // change after each successful write.
                        serialPort1.Write(my_buff, 0, my_len);
                        fileWriter.Write_ChangeSV(my_md, my_id, my_fval);
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private int Make_SendBuff(int id, float d, byte[] buff)
        {
            // The setting's receive entry supplies both the scaling format and the leading command
            // letter.
            int cid = InfoDisp.svPrms[id].CId;
            float fval;
            // Format "F2" values are sent as hundredths, so 12.34 becomes about 1234.
            if (InfoDisp.prmRcv[cid].frm.Equals("F2"))
            {
                fval = d * 100f;
            }
            else
            {
                fval = d;
            }
            // Adds 0.5 away from zero before the cast truncates, so the result rounds to nearest:
            // 1234.0 + 0.5 → 1234, -3.21 × 100 − 0.5 = -321.5 → -321.
            if (fval >= 0f)
            {
                fval += 0.5f;
            }
            else
            {
                fval -= 0.5f;
            }
            int ival = (int)fval;
            // The clamp keeps the number within five characters: up to 99999, or a minus sign plus
            // four digits down to -9999.
            if (ival > 99999)
            {
                ival = 99999;
            }
            else if (ival < -9999)
            {
                ival = -9999;
            }
            string text;
            // The sign test uses the rounded float, not ival. A tiny negative value such as -0.2
            // rounds to 0, yet still takes the "-" branch and gives "-0000".
            if (fval >= 0f)
            {
                // Non-negative values are zero-padded to five digits, so 1234 becomes "01234";
                // negative values give "-" plus four digits, so -321 becomes "-0321".
                text = $"{ival:D5}";
            }
            else
            {
                ival *= -1;
                text = "-" + $"{ival:D4}";
            }

            // Layout: command letter, five number characters, carriage return. For 1234 that is
            // [letter, '0','1','2','3','4', 13], and 7 is returned as the byte count.
            buff[0] = (byte)InfoDisp.prmRcv[cid].c;
            for (int i = 0; i < 5; i++)
            {
                buff[i + 1] = (byte)text[i];
            }

            buff[6] = 13;
            return 7;
        }

        private void RcvDataToText(string data)
        {
            // Without settings the model cannot be determined, so incoming text is not even
            // buffered.
            if (iniFile == null)
                return;

            lock (rcvLock)
            {
                RcvBuff += data; // append incoming serial data
            }

            string text = "";
            string proNo = "";
            string segNo = "";
            char first;
            // Number of parameters the model sends per cycle; pvSriCnt is compared against it
            // below to detect a stopped run.
            int rcvPrmCnt = InfoDisp.Get_RcvPrmCnt(CommForm.GetModelType(iniFile.commFormInfo.Get_Unit()));

            try
            {
                // The loop ends only when Get_Msg finds no full message; a "PS-1" reset goes on
                // to the next message.
                while (true)
                {
                    // text always includes its trailing '\r', so the value between the identifier
                    // letter and the end is Substring(1, len - 2): "S123\r" gives "123".
                    text = Get_Msg();
                    int len = text.Length;
                    if (len <= 0)
                    {
                        break; // no complete message → wait for more data
                    }

                    // DRC2000 messages need program/segment handling and the multi-value "M" form;
                    // all other models use the simple path further down.
                    if (CommForm.GetModelType(iniFile.commFormInfo.Get_Unit()) == CommForm.ModelType.DRC2000)
                    {
                        // The boxes' contents before this message are kept for the change checks
                        // that decide on graph separators.
                        var currentProNo = myTxtProNo.Text;
                        var currentSegNo = myTxtSegNo.Text;

                        if (text.StartsWith("PS"))
                        {
                            // Example: "PS3,1"
                            var parts = text.Substring(2).Split(',');
                            if (parts.Length >= 1)
                            {
                                // Trim also removes the trailing '\r', so for "PS3,1\r" the parts
                                // become "3" and "1".
                                proNo = parts[0].Trim();
                                // A program number of -1 empties both boxes; only the first -1 in
                                // a row can add a graph separator.
                                if (proNo == "-1" || proNo.StartsWith("-1"))
                                {
                                    myTxtProNo.Text = "";
                                    myTxtSegNo.Text = "";

                                    // Detect -1 → reset case
                                    if (wasMinusOne)
                                        continue; // already detected, do nothing

                                    // segNo is still empty here because it is only filled further
                                    // down, so this compares against the segment shown before this
                                    // message.
                                    if (segNo != currentSegNo || currentProNo != proNo)
                                        drawPict.AddVerticalLine();

                                    wasMinusOne = true; // set flag
                                    continue;
                                }

                                // Any other program number ends a -1 sequence, so the next -1
                                // again adds a separator.
                                wasMinusOne = false; // reset flag for normal data

                                if (currentProNo != proNo)
                                {
                                    drawPict.AddVerticalLine();
                                }

                                // A "PS" reply can carry "M" data after the program number:
                                // "PS3M12,34\r" gives proNo "3" and text "M12,34\r", which is then
                                // parsed as an M message below.
                                if (proNo.Contains("M"))
                                {
                                    // Split into prefix and suffix after "M"
                                    var split = proNo.Split(new[] { 'M' }, 2);
                                    string left = split[0];
                                    string right = "M" + split[1];

                                    for (int i = 1; i < parts.Length; i++)
                                    {
                                        right += "," + parts[i];
                                    }

                                    proNo = left;
                                    text = right;
                                }

                                // The program box is written only when its text changes.
                                if (myTxtProNo != null && !currentProNo.Equals(proNo))
                                {
                                    myTxtProNo.Enabled = false;
                                    myTxtProNo.Text = proNo;
                                    myTxtProNo.Enabled = true;
                                }

                                // Read Segment number (only if proNo != "0","2" && parts.Length >= 2)
                                if (proNo != "0" && proNo != "2" && parts.Length >= 2)
                                {
                                    segNo = parts[1].Trim();
                                    // Same split as above, one field later: "PS3,1M12,34\r" gives
                                    // segNo "1" and text "M12,34\r".
                                    if (segNo.Contains("M"))
                                    {
                                        // Split into prefix and suffix after "M"
                                        var split = segNo.Split(new[] { 'M' }, 2);
                                        string left = split[0];
                                        string right = "M" + split[1];

                                        for (int i = 2; i < parts.Length; i++)
                                        {
                                            right += "," + parts[i];
                                        }

                                        segNo = left;
                                        text = right;
                                    }

                                    if (myTxtSegNo != null && !myTxtSegNo.Text.Equals(segNo))
                                    {
                                        myTxtSegNo.Enabled = false;
                                        myTxtSegNo.Text = segNo;
                                        myTxtSegNo.Enabled = true;
                                    }
                                }
                                else
                                {
                                    myTxtSegNo.Text = "";
                                }
                            }

                            // Graph separation logic
                            if (segNo != currentSegNo || currentProNo != proNo)
                            {
                                drawPict.AddVerticalLine();
                            }
                        }

                        len = text.Length;
                        // After an "M" split, first is 'M'; otherwise a "PS" message keeps 'P' as
                        // its identifier.
                        first = text[0];
                        InfoDisp.RcvID id = InfoDisp.Get_RcvID(first);
                        if (id != InfoDisp.RcvID.RcvIDNum)
                        {
                            int idx = (int)id;
                            // An "M" message carries several comma-separated PV values, and each
                            // one triggers a new "PS" request.
                            if (first == 'M')
                            {
                                // Immediately ask for PS data to update indices
                                try
                                {
                                    // Immediately ask for PS data to update indices
                                    serialPort1.Write("PS\r");
                                }
                                catch { } // ignore if send fails

                                // Remove 'M' prefix
                                text = text.Substring(1);

                                // For "12,34\r", valueStrings is {"12", "34\r"}; int.TryParse
                                // accepts trailing white space, so "34\r" still parses as 34.
                                var valueStrings = text.Split(',');
                                // 実際の受信数に対応して PV (buttom display objects) インデックスを決める
                                var mPvIndices = new List<int>();
                                // Qualifying slots are collected in table order starting at MV1,
                                // and the i-th received value goes to the i-th slot. Values beyond
                                // the slot count are ignored, and slots beyond the value count
                                // keep their old Val.
                                for (int i = (int)InfoDisp.RcvID.MV1; i < InfoDisp.GrapLineCnt; i++)
                                {
                                    if (InfoDisp.prmRcv[i].c == 'M' && InfoDisp.prmRcv[i].isPV)
                                        mPvIndices.Add(i);
                                }

                                for (int i = 0; i < valueStrings.Length && i < mPvIndices.Count; i++)
                                {
                                    int targetIdx = mPvIndices[i]; 
                                    Val[targetIdx] = Get_val(valueStrings[i], Val[targetIdx]);
                                    if (int.TryParse(Val[targetIdx].ToString(), out int result))
                                    {
                                        // The -999999 from Get_val marks a field that did not
                                        // parse; such a slot loses its received flag, while a
                                        // parsed value sets it.
                                        if (Val[targetIdx] != -999999)
                                        {  // 受信が成功したら受信済みフラグ true にする
                                            RcvFlag[targetIdx] = true;
                                        }
                                        else if (RcvFlag[targetIdx])
                                        {  // 受信が成功しなかったら受信済みフラグ true である場合に false にする
                                            RcvFlag[targetIdx] = false;
                                        }
                                    }
                                }

                                // 配分後の Val[i] を textBox に反映
                                // SvPv textbox index を loop して値を反映させる
                                for (int i = 0; i < InfoDisp.GrapLineCnt; i++)
                                {
                                    // id は M 用として InfoDisp.RcvID に依存しない loop index を使用
                                    int textBoxIdx = InfoDisp.Get_SvPvTextBox_Index(
                                        InfoDisp.Get_index(iniFile.commFormInfo.Get_Unit()),
                                        (InfoDisp.RcvID)i  // <-- use loop 'i' only
                                    );
                                    // Only "M" PV slots that have a text box in this model are
                                    // written.
                                    if (textBoxIdx >= 0 && InfoDisp.prmRcv[i].c == 'M' && InfoDisp.prmRcv[i].isPV)
                                    {
                                        string displayVal;
                                        if (Val[i] == -999999)
                                        {
                                            // Map val[12..17] onto buffer[0..5]
                                            int mIdx = i - (int)InfoDisp.RcvID.MV1;  // 0..5
                                            // When the value did not parse, the raw field text is
                                            // shown instead, taken from the position this slot has
                                            // after MV1.
                                            displayVal = (mIdx >= 0 && mIdx < valueStrings.Length)
                                                            ? valueStrings[mIdx]
                                                            : "";
                                        }
                                        else
                                        {
                                            displayVal = InfoDisp.Val_to_String(Val[i], first);
                                        }
                                        // Picks the SV box or one of the PV columns from the
                                        // identifier letter and the table index.
                                        TextBox tb = InfoDisp.DRCGetTextBox(first, dRCsvTxt, dRCpvTxt, textBoxIdx);
                                        if (!tb.Text.Equals(displayVal))
                                        {
                                            tb.Enabled = false;
                                            tb.Text = displayVal;
                                            tb.Enabled = true;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // A bare letter plus '\r' carries no value, so the slot keeps its
                                // previous Val but is still displayed.
                                if (text.Length > 2)
                                {
                                    Val[idx] = Get_val(text.Substring(1, text.Length - 2), Val[idx]);
                                }

                                int textBoxIdx = InfoDisp.Get_SvPvTextBox_Index(InfoDisp.Get_index(iniFile.commFormInfo.Get_Unit()), id);
                                if (textBoxIdx >= 0)
                                {
                                    TextBox tb = InfoDisp.DRCGetTextBox(first, dRCsvTxt, dRCpvTxt, textBoxIdx);
                                    string valText = InfoDisp.Val_to_String(Val[idx], first);
                                    if (!tb.Text.Equals(valText))
                                    {
                                        tb.Enabled = false;
                                        tb.Text = valText;
                                        tb.Enabled = true;
                                    }
                                }
                            }

                            // A non-PV message means the unit is running, so the run starts if
                            // needed and the PV counter resets. More than rcvPrmCnt PV messages in
                            // a row with no other message stop the run: with a count of 3, the
                            // fourth PV message in a row calls RunningStop.
                            if (!InfoDisp.Is_Pv(id))
                            {
                                pvSriCnt = 0;
                                if (!stat.Get_Running())
                                {
                                    RunningStart();
                                }
                            }
                            else
                            {
                                pvSriCnt++;
                                if (stat.Get_Running() && pvSriCnt > rcvPrmCnt)
                                {
                                    RunningStop();
                                }
                            }

                            if (int.TryParse(text.Substring(1, len - 2), out int numCheck))
                            {
                                RcvFlag[(int)id] = true;
                            }
                        }
                    }
                    else
                    {

                        first = text[0];
                        InfoDisp.RcvID id = InfoDisp.Get_RcvID(first);
                        if (id != InfoDisp.RcvID.RcvIDNum)
                        {
                            int idx = (int)id;
                            // In the normal models a value that does not parse keeps the previous
                            // Val, because Get_val returns df outside DRC2000.
                            Val[idx] = Get_val(text.Substring(1, len - 2), Val[idx]);

                            int textBoxIdx = InfoDisp.Get_SvPvTextBox_Index(InfoDisp.Get_index(iniFile.commFormInfo.Get_Unit()), id);
                            if (textBoxIdx >= 0)
                            {
                                // GetTextBox picks between the SV and PV arrays by the identifier
                                // letter, as DRCGetTextBox does for the DRC layout.
                                TextBox tb = InfoDisp.GetTextBox(first, svTxt, pvTxt, textBoxIdx);
                                string valText = InfoDisp.Val_to_String(Val[idx], first);
                                if (!tb.Text.Equals(valText))
                                {
                                    tb.Enabled = false;
                                    tb.Text = valText;
                                    tb.Enabled = true;
                                }
                            }

                            if (!InfoDisp.Is_Pv(id))
                            {
                                pvSriCnt = 0;
                                if (!stat.Get_Running())
                                {
                                    RunningStart();
                                }
                            }
                            else
                            {
                                pvSriCnt++;
                                if (stat.Get_Running() && pvSriCnt > rcvPrmCnt)
                                {
                                    RunningStop();
                                }
                            }

                            // The slot counts as received only when the whole value is an integer,
                            // even if Val held an older number.
                            if (int.TryParse(text.Substring(1, len - 2), out int numCheck))
                            {
                                RcvFlag[(int)id] = true;
                            }
                        }
                    }

                    // Messages starting with 0x11 or 0x13 skip the command switch below.
                    if (first == 0x11 || first == 0x13) continue;
                    switch (first)
                    {
                        case 'R':
                            // Besides the implicit start and stop through SV/PV counting, an 'R'
                            // or 'W' message sets the run state directly.
                            RunningStart();
                            break;

                        case 'W':
                            RunningStop();
                            break;

                        case 'A':
                            // len - 2 is the length of the alarm code between the letter and '\r':
                            // "A12\r" gives a code of "12".
                            Alarm_Occur(InfoDisp.Get_index(iniFile.commFormInfo.Get_Unit()), text, len - 2);
                            break;

                        case 'C':
                            // "C\r" gives a count of 0, which Alarm_Clear logs as a general clear.
                            Alarm_Clear(InfoDisp.Get_index(iniFile.commFormInfo.Get_Unit()), text, len - 2);
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any parse error is appended to FatalError.txt in the program folder with time,
                // type, message and stack trace. The loop then stops, and messages still in
                // RcvBuff wait for the next call.
                File.AppendAllText(Path.Combine(Application.StartupPath, "FatalError.txt"),
                    string.Format("[{0}] {1}: {2}\r\n{3}\r\n",
                    DateTime.Now, ex.GetType().Name, ex.Message, ex.StackTrace));
            }           
        }

        private string Get_Msg()
        {
            string text = "";
            lock (rcvLock)
            {
                // A null or empty buffer yields "", which ends the caller's loop.
                if (string.IsNullOrEmpty(RcvBuff))
                {
                    return "";
                }
                // Only up to the first '\r' is taken. "S123\rP4" returns "S123\r" and leaves "P4"
                // waiting; text with no '\r' stays whole and "" is returned.
                int crPos = RcvBuff.IndexOf('\r');
                if (crPos != -1)
                {
                    text = RcvBuff.Substring(0, crPos + 1);
                    if (crPos + 1 < RcvBuff.Length)
                    {
                        RcvBuff = RcvBuff.Substring(crPos + 1);
                    }
                    else
                    {
                        RcvBuff = "";
                    }
                }
            }
            return text;
        }

        private int Get_val(string ss, int df)
        {
            int result;
            // A value that parses is returned as is; otherwise DRC2000 gets the -999999 marker and
            // other models keep the previous value df.
            if (int.TryParse(ss, out result))
            {
                return result;
            }
            if (CommForm.GetModelType(iniFile.commFormInfo.Get_Unit()) == CommForm.ModelType.DRC2000)
            {
                return -999999;
            }
            return df;
        }

        private void SerialPort1_ErrorReceived(object sender, EventArgs e)
        {
            // Serial errors are only reported; the port state is not changed.
            MessageBox.Show("Serial Recve Error!!");
        }

        /// <summary>
        /// Called about once a second by MySecTimer. It feeds the graph buffer, writes CSV rows,
        /// takes the waiting serial input and clears the output buffer. buffering becomes true only
        /// after the first successful connect and stays set, so the graph keeps logging samples
        /// even while disconnected.
        /// </summary>
        public void SecClck(object sender, EventArgs e)
        {
            // Guard: nothing to do until these are wired
            if (logBuffer == null || iniFile == null || stat == null)
                return;

            // Graph sampling runs only after the first connect; this copies the shared Val/RcvFlag
            // state once per tick.
            if (buffering)
            {
                // Feed current values into LogBuffer
                logBuffer.AddVal(stat.Get_Running(), stat.Get_Connect(), Val, RcvFlag);

                // Range and sample count decide whether the view should scroll to keep the newest
                // sample in sight.
                int my_range = iniFile.grapFormInfo.Get_TRange();
                int my_cnt = logBuffer.Get_cnt();

                // Only auto-shift if enabled and the user is not dragging
                if (drawPict.timeShift.Is_AutoTimeShift(my_range, my_cnt) && !drawPict.timeShift.Get_MouseDownStat())
                {
                    // Recomputes the left time origin for the current range and count before the
                    // repaint.
                    drawPict.timeShift.Get_XoTime(my_range, my_cnt);
                    drawPict.Refresh();
                }

                // The status line with run time, elapsed time, run state and recording state is
                // refreshed each tick.
                Disp_Stat();
            }

            if (fileWriter == null)
                return;

            if (stat.Get_Recording() && stat.Get_FileOpen())
            {
                // Recording interval from the user setting; nothing is written if it is not a number
                int my_sec = Get_intr(0);
                // 0 arises only from text that is not a number, because Get_intr clamps numbers to
                // at least 1. FileWriter receives the interval each tick along with the current
                // values.
                if (my_sec != 0)
                {
                    fileWriter.Added(my_sec, logger,
                                     CommForm.GetModelType(iniFile.commFormInfo.Get_Unit()),
                                     Val, RcvFlag);
                }

                // Without buffering the status line was not refreshed above, so it is refreshed
                // here while recording.
                if (!buffering)
                {
                    Disp_Stat();
                }
            }

            // Keep UART clean
            if (serialPort1 != null && serialPort1.IsOpen)
            {
                // Bytes that arrived since the last DataReceived are handed on as DataReceived
                // does, not discarded; read only when some wait, as a read on a quiet line waits.
                if (serialPort1.BytesToRead > 0)
                    BeginInvoke(new Delegate_RcvDataToText(RcvDataToText), serialPort1.ReadExisting());
                // Output still waiting to be sent is dropped on every tick.
                serialPort1.DiscardOutBuffer();
            }
        }


        private void Disp_Stat()
        {
            // Parts are joined with two spaces in a fixed order: run time, elapsed time, run-state
            // name, recording-state name.
            string text = logBuffer.Get_RunTime() + "  " + logBuffer.Get_PassTime();
            text = text + "  " + stat.Get_RunningName();
            text = text + "  " + stat.Get_RecordingName();
            infoTxt.Enabled = false;
            infoTxt.Text = text;
            infoTxt.Enabled = true;
            infoTxt.Refresh();
        }

        public void SerialClock(object sender, EventArgs e)
        {
            // Checks for a receive timeout and refreshes the title, whose connection name reflects
            // the result.
            stat.is_RcvTimeOut();
            base.Text = Get_Title();
        }

        private void Alarm_Occur(CommForm.ModelType md, string buff, int cnt)
        {
            // The code lies between the 'A' and the '\r', so cnt must equal its length.
            string code = buff.Substring(1, cnt);
            string msg = FileWriter.Get_AlarmMsg(md, code);
            // Codes with no message in FileWriter's table are ignored completely, neither logged
            // nor shown.
            if (!msg.Equals(FileWriter.Get_ssNon()))
            {
                fileWriter.Write_AlarmOccur(md, msg, code);
                // A single alarm window is reused; a new alarm replaces its text instead of
                // opening another window.
                if (alarmForm == null || alarmForm.IsDisposed)
                {
                    alarmForm = new AlarmForm(msg, code);
                    alarmForm.TopMost = true;
                }
                else
                {
                    alarmForm.show_msg(msg, code);
                }
                alarmForm.Show();
            }
        }

        private void Alarm_Clear(CommForm.ModelType md, string buff, int cnt)
        {
            // An empty code logs a general clear without a model or message.
            if (cnt <= 0)
            {
                fileWriter.Write_AlarmClr();
                return;
            }
            string code = buff.Substring(1, cnt);
            string msg = FileWriter.Get_AlarmMsg(md, code);
            if (!msg.Equals(FileWriter.Get_ssNon()))
            {
                fileWriter.Write_AlarmClr(md, msg, code);
            }
        }

        private void MyPict_Paint(object sender, PaintEventArgs e)
        {
            if (drawPict == null) return;
            if (logBuffer == null) return;

            var md = CommForm.GetModelType(iniFile.commFormInfo.Get_Unit());
            // Size and position follow the model and the window size on every paint, so resizes
            // and model changes need only a repaint.
            drawPict.Set_Size_Location((int)md, this.Width, this.Height);
            drawPict.Set_myGrap_Size_Location((int)md);

            // The graph is cleared and then redrawn with scales from the current sample count and
            // ini settings.
            drawPict.Disp_Clear(sender, e);
            drawPict.Disp_Scale(logBuffer.Get_cnt(), iniFile, sender, e);
        }


        protected override void Dispose(bool disposing)
        {
            // Disposing components also disposes serialPort1 and timerSerial.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(MainForm));
            SuspendLayout();
            ClientSize = new Size(292, 273);
            Icon = (Icon)resources.GetObject("$this.Icon");
            Name = "MainForm";
            ResumeLayout(false);
        }


        /// <summary>
        /// Coloured 80 × 4 strip drawn under a readout as the key to its graph line; Set_objVal
        /// colours, shows or hides it.
        /// </summary>
        public class LineColor
        {
            public PictureBox myGrap = new PictureBox();

            public LineColor(int ofs, int i)
            {
                // An index of -1 skips the placement here, so a subclass can set its own position.
                if (i != -1)
                {
                    myGrap.Size = new Size(80, 4);
                    myGrap.BackColor = Color.Blue;
                    int my_x = PnlObj.Get_labXpos(i);
                    int my_y = PnlObj.Get_LabYpos(i);
                    // The strip sits 21 px below slot i's label row, shifted right by ofs: 50 for
                    // SV and 140 for PV in the normal layout.
                    myGrap.Location = new Point(my_x + ofs, my_y + 21);
                }
            }

            public void Set_color(Color color)
            {
                myGrap.BackColor = color;
            }

            public PictureBox Get_myGrap()
            {
                return myGrap;
            }

            public void Set_Ena(bool ena)
            {
                myGrap.Enabled = ena;
            }

            public void Set_Visible(bool visible)
            {
                myGrap.Visible = visible;
            }
        }

        public class DRCLineColor : LineColor
        {
            /// <summary>
            /// The base is called with -1 to skip slot-based placement; DRC strips are placed on a
            /// fixed row instead.
            /// </summary>
            public DRCLineColor(int ofs) : base(ofs, -1)
            {
                myGrap.Size = new Size(80, 4);
                myGrap.BackColor = Color.Blue;
                int my_x = 6;
                int my_y = 111;
                // Fixed row at y 111, x = 6 + ofs: the column at ofs 152 gets x 158, in line with
                // its PV box.
                myGrap.Location = new Point(my_x + ofs, my_y);
            }
        }

        private delegate void Delegate_RcvDataToText(string data);

        public delegate void funcDelegate(object sender, EventArgs e);

        /// <summary>
        /// Fires secEvent about once per Interval milliseconds by polling a 10 ms UI timer against
        /// elapsed wall-clock time.
        /// </summary>
        public class MySecTimer
        {
            private Timer timer;

            /// <summary>
            /// Time, in milliseconds, of the last fire; advanced by exactly Interval per fire, so
            /// delays do not add up.
            /// </summary>
            private long lastTime;

            private funcDelegate secEvent;

            /// <summary>
            /// True between Start and Stop.
            /// </summary>
            public bool stat;

            public double Interval = 1000.0;

            public MySecTimer(funcDelegate secEvent)
            {
                this.secEvent = secEvent;
                timer = new Timer();
                timer.Interval = 10;
                timer.Tick += MsecClk;
                stat = false;
            }

            public void Start()
            {
                // DateTime.Now follows wall-clock changes, so a clock jump shifts the catch-up
                // behaviour.
                lastTime = DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond;
                timer.Start();
                stat = true;
            }

            public void Stop()
            {
                timer.Stop();
                stat = false;
            }

            public bool Get_stat()
            {
                return stat;
            }

            public void MsecClk(object sender, EventArgs e)
            {
                // Each 10 ms tick fires at most once. After a 3.5 s stall, the ticks at 3.5 s,
                // 3.51 s and 3.52 s fire one after the other, lastTime moves to 1000, 2000 and
                // 3000 ms, and then normal one-second spacing resumes.
                if ((DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond) - lastTime >= Interval)
                {
                    lastTime += (long)Interval;
                    secEvent(sender, e);
                }
            }
        }
    }
}
