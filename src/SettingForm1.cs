/*
 * Builds a small fixed-size dialog with one row per set-value parameter of the configured model.
 * Each row holds a parameter name, an editable box prefilled with the current set value, and a
 * unit label. The model comes from the unit stored in the IniFile, Get_ParmCnt gives the row
 * count, and Get_Sid maps each row to an InfoDisp.svPrms entry whose PId selects the texts in
 * InfoDisp.prmDef. The boxes and close button are public so the caller can read entered values;
 * the button itself only closes the form.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ESMon2026
{
    class SettingForm1 : Form
    {
        private Label[] myLab1;
        private Label[] myLab2;
        public TextBox[] myTextBox;
        public Button myBtn;
        /// <summary>
        /// Row i copies svText[i], except row 4, which copies svText[5]. LST2000 is the only model
        /// with five rows, so its boxes take svText 0, 1, 2, 3 and 5, and svText needs at least six
        /// entries there.
        /// </summary>
        public SettingForm1(IniFile iniFile, TextBox[] svText)
        {
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = FormStartPosition.Manual;
            // The position comes from the saved settingFormInfo; the Manual start position makes
            // the form use it.
            this.Location = new Point(iniFile.settingFormInfo.Get_Left(), iniFile.settingFormInfo.Get_Top());
            this.Size = new Size(320, 300);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Text = "設定値入力";
            this.Icon = global::ESMon2026.Properties.Resources.epmon128;

            CommForm.ModelType mdl = CommForm.GetModelType(iniFile.commFormInfo.Get_Unit());
            int parmCnt = SettingForm1.Get_ParmCnt(mdl);
            myLab1 = new Label[parmCnt];
            myLab2 = new Label[parmCnt];
            myTextBox = new TextBox[parmCnt];
            Size mySize1 = new Size(60, 30);
            Font myFont = new Font("Arial", 14, FontStyle.Bold);
            Font myFont2 = new Font("Arial", 12, FontStyle.Bold);
            int yPos;
            int sp;
            int PId;
            for (int i = 0; i < parmCnt; i++)
            {
                // Rows are 40 pixels apart from y = 20, so a fifth row sits at y = 180, above the
                // close button at y = 220.
                yPos = 20 + i * 40;
                sp = SettingForm1.Get_Sid(mdl, i);
                PId = InfoDisp.svPrms[sp].PId;
                myLab1[i] = new Label();
                myLab1[i].Text = InfoDisp.prmDef[PId].ss1;
                myLab1[i].Font = myFont;
                myLab1[i].Size = mySize1;
                myLab1[i].Location = new Point(20, yPos);
                this.Controls.Add(myLab1[i]);

                myTextBox[i] = new TextBox();
                myTextBox[i].Font = myFont;
                myTextBox[i].Location = new Point(80, yPos - 4);
                if (i == 4)
                {
                    myTextBox[i].Text = svText[i+1].Text;
                }
                else
                { 
                    myTextBox[i].Text = svText[i].Text;
                }
                this.Controls.Add(myTextBox[i]);

                myLab2[i] = new Label();
                myLab2[i].Text = InfoDisp.prmDef[PId].ss2;
                // For the FLI2000A and FLI2000H models, a unit text of "lx" is shown as "Level".
                if ((mdl == CommForm.ModelType.FLI2000A) || (mdl == CommForm.ModelType.FLI2000H))
                {
                    if (myLab2[i].Text.Equals("lx"))
                        myLab2[i].Text = "Level";
                }
                myLab2[i].Font = myFont2;
                myLab2[i].Location = new Point(180, yPos);
                this.Controls.Add(myLab2[i]);
            }
            myBtn = new Button();
            myBtn.Text = "閉じる";
            myBtn.Size = new Size(100, 30);
            myBtn.Location = new Point(80, 220);
            myBtn.Font = new Font("Arial", 12);
            myBtn.Click += new EventHandler(CloseBtn_Click);
            this.Controls.Add(myBtn);
        }
        /// <summary>
        /// Every row, row 4 included, is prefilled with the same svText text; the layout matches
        /// the other constructor apart from the narrower form and the close button at (70, 200).
        /// </summary>
        public SettingForm1(IniFile iniFile, TextBox svText)
        {
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = FormStartPosition.Manual;
            this.Location = new Point(iniFile.settingFormInfo.Get_Left(), iniFile.settingFormInfo.Get_Top());
            this.Size = new Size(250, 300);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Text = "設定値入力";
            this.Icon = global::ESMon2026.Properties.Resources.epmon128;

            CommForm.ModelType mdl = CommForm.GetModelType(iniFile.commFormInfo.Get_Unit());
            int parmCnt = SettingForm1.Get_ParmCnt(mdl);
            myLab1 = new Label[parmCnt];
            myLab2 = new Label[parmCnt];
            myTextBox = new TextBox[parmCnt];

            Size mySize1 = new Size(60, 30);
            Font myFont = new Font("Arial", 14, FontStyle.Bold);
            Font myFont2 = new Font("Arial", 12, FontStyle.Bold);
            int yPos;
            int sp;
            int PId;
            for (int i = 0; i < parmCnt; i++)
            {
                yPos = 20 + i * 40;
                sp = SettingForm1.Get_Sid(mdl, i);
                PId = InfoDisp.svPrms[sp].PId;
                myLab1[i] = new Label();
                myLab1[i].Text = InfoDisp.prmDef[PId].ss1;
                myLab1[i].Font = myFont;
                myLab1[i].Size = mySize1;
                myLab1[i].Location = new Point(20, yPos);
                this.Controls.Add(myLab1[i]);
                myTextBox[i] = new TextBox();
                myTextBox[i].Font = myFont;
                myTextBox[i].Location = new Point(80, yPos - 4);

                if (i == 4)
                {
                    myTextBox[i].Text = svText.Text;
                }
                else
                {
                    myTextBox[i].Text = svText.Text;
                }
                this.Controls.Add(myTextBox[i]);

                myLab2[i] = new Label();
                myLab2[i].Text = InfoDisp.prmDef[PId].ss2;
                if ((mdl == CommForm.ModelType.FLI2000A) || (mdl == CommForm.ModelType.FLI2000H))
                {
                    if (myLab2[i].Text.Equals("lx"))
                        myLab2[i].Text = "Level";
                }
                myLab2[i].Font = myFont2;
                myLab2[i].Location = new Point(180, yPos);
                this.Controls.Add(myLab2[i]);
            }
            myBtn = new Button();
            myBtn.Text = "閉じる";
            myBtn.Size = new Size(100, 30);
            myBtn.Location = new Point(70, 200);
            myBtn.Font = new Font("Arial", 12);
            myBtn.Click += new EventHandler(CloseBtn_Click);
            this.Controls.Add(myBtn);
        }
        void CloseBtn_Click(object sender, EventArgs e)
        {
            this.Close();
        }
        /// <summary>
        /// Number of set-value rows per model; an unlisted model gives 0, which leaves the form
        /// with only the close button.
        /// </summary>
        static public int Get_ParmCnt(CommForm.ModelType mdl)
        {
            if (mdl == CommForm.ModelType.DRC2000)
                return 1;
            else if (mdl == CommForm.ModelType.KCL2000AW)
                return 2;
            else if (mdl == CommForm.ModelType.FLI2000A)
                return 2;
            else if (mdl == CommForm.ModelType.FLI2000H)
                return 3;
            else if (mdl == CommForm.ModelType.FLI2000T)
                return 2;
            else if (mdl == CommForm.ModelType.FLI2000HT)
                return 3;
            else if (mdl == CommForm.ModelType.LST2000)
                return 5;
            else if (mdl == CommForm.ModelType.NCB_NTB_PCC)
                return 1;
            else
                return 0;
        }
        /// <summary>
        /// Maps row i to an svPrms index. FLI2000A and FLI2000T skip entry 1, so their rows 0 and 1
        /// use entries 0 and 2, while the other multi-row models map i to itself. DRC2000,
        /// NCB_NTB_PCC, an unlisted model, and any i beyond a model's rows all give 0.
        /// </summary>
        static public int Get_Sid(CommForm.ModelType mdl, int i)
        {
            if (mdl == CommForm.ModelType.DRC2000)
                return 0;
            else if (mdl == CommForm.ModelType.KCL2000AW)
            {
                if (i == 0) return 0;
                else if(i == 1) return 1;
            }
            else if (mdl == CommForm.ModelType.FLI2000A)
            {
                if (i == 0) return 0;
                else if (i == 1) return 2;
            }
            else if (mdl == CommForm.ModelType.FLI2000H)
            {
                if (i == 0) return 0;
                else if (i == 1) return 1;
                else if (i == 2) return 2;
            }
            else if (mdl == CommForm.ModelType.FLI2000T)
            {
                if (i == 0) return 0;
                else if (i == 1) return 2;
            }
            else if (mdl == CommForm.ModelType.FLI2000HT)
            {
                if (i == 0) return 0;
                else if (i == 1) return 1;
                else if (i == 2) return 2;
            }
            else if (mdl == CommForm.ModelType.LST2000)
            {
                if (i == 0) return 0;
                else if (i == 1) return 1;
                else if (i == 2) return 2;
                else if (i == 3) return 3;
                else if (i == 4) return 4;
            }
            else if (mdl == CommForm.ModelType.NCB_NTB_PCC)
            {
                return 0;
            }
            return 0;
        }
    }
}
