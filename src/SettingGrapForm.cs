/*
 * Builds a fixed-size settings window for the trend graph. It has four pairs of upper and lower
 * axis-limit boxes for light, UV, humidity and temperature, a plot-interval box in minutes, seven
 * plot-visibility checkboxes and a static preview grid, all seeded from the iniFile's
 * grapFormInfo. The model type derived from commFormInfo's unit selects the light limits, the
 * header label, the checkbox captions and, through the static limEns and chkEns tables, which
 * controls are enabled. Leaving a limit box validates and stores just that limit. Apply validates
 * and stores every limit, the interval and the checkboxes, then raises RefreshEvent. A box that
 * fails validation gets its previously stored value written back.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace ESMon2026
{
	class SettingGrapForm : Form
	{
		/// <summary>
		/// Name given to the interval box. It matches neither maxLblText nor minLblText, so
		/// TextBox_LostFocus gets index 4 for it, set_max and set_min both return without storing,
		/// and the interval is saved only by Apply.
		/// </summary>
		private string intrLblText = "INTER";

		/// <summary>
		/// Refreshイベント
		/// Refreshボタンのクリック時に発生
		/// </summary>
		public event RefreshEventHandler RefreshEvent;

		/// <summary>
		/// Refreshイベントハンドラ
		/// </summary>
		public delegate void RefreshEventHandler(object sender, EventArgs e);
		//===== Label =====
		private Label myLab;
		/// <summary>
		/// Unit header over the four limit columns; the spacing lines each unit up with the boxes
		/// at x = 20, 71, 122 and 173 (light, UV, humidity, temperature). Get_Label picks it for
		/// models other than FLI2000A and FLI2000H.
		/// </summary>
		private static string label_lx = "  [lx]      [mW/cm2]    [%RH]         [℃]";

		/// <summary>
		/// Same header with the light unit shown as [L], used for FLI2000A and FLI2000H, whose
		/// first column holds the stage limits.
		/// </summary>
		private static string label_L = "    [L]        [mW/cm2]     [%RH]          [℃]";

		//===== TextBox =====
		/// <summary>
		/// 最大値用テキストボックス　配列
		/// </summary>
		private TextBox[] hthTxt;
		/// <summary>
		/// 最小値用テキストボックス　配列
		/// </summary>
		private TextBox[] lthTxt;
		/// <summary>
		/// プロットの時間幅
		/// </summary>
		TextBox intrTxt;

		//===== Button =====
		/// <summary>
		/// ボタンのテキスト用データ配列
		/// </summary>
		private string[] btnText;
		/// <summary>
		/// Index 0 is the close button and 1 the apply button; Btn_Click tells them apart by
		/// caption, so btnText must stay equal to the texts assigned here.
		/// </summary>
		private Button[] myBtn;

		//==== CheckBox =====
		private CheckBox[] myChk;
		private Label[] ChkLab;
		private string[] chkLabText;

		//==== その他 =====
		private string[] maxLblText;
		/// <summary>
		/// Holds the names MaxBox0..3 and MinBox0..3 given to the limit boxes; Get_MaxIndex and
		/// Get_MinIndex search them to map a box that lost focus back to its column.
		/// </summary>
		private string[] minLblText;
		private IniFile iniFile;

		/// <param name="iniFile">環境設定クラス</param>
		public SettingGrapForm(IniFile iniFile)
		{
			// With a null argument the constructor returns before setting any property or building
			// controls, so the form stays empty and the control arrays stay null.
			if(iniFile == null) return;
			this.iniFile = iniFile;
			// The model is read once here. Later calls to Set_GroupBox, set_object_Enable and
			// Set_Label update the labels and enabled states when the device changes.
			CommForm.ModelType mdl = CommForm.GetModelType(iniFile.commFormInfo.Get_Unit());

			//各種表示プロパティ
			MaximizeBox = false;  //最大化ボタン
			MinimizeBox = false;  //最小化ボタン
			StartPosition = FormStartPosition.Manual;  //表示位置
			Location = new Point(iniFile.grapFormInfo.Get_Left(), iniFile.grapFormInfo.Get_Top()); //親ウィンドウからの開始位置
			Size = new Size(470, 250);	//全体のサイズ
			FormBorderStyle = FormBorderStyle.FixedSingle;  //変更な
			Text = "トレンドグラフ設定";   //フォームのタイトル
			Icon = Properties.Resources.epmon128;

			//====== ラベル文字 ======
			myLab = new Label();
			myLab.Size = new Size(200, 12);
			myLab.Location =  new Point(24, 10);
			myLab.Font = new Font("Arial", 8, System.Drawing.FontStyle.Regular);
			myLab.Text = Get_Label(mdl);
			Controls.Add(myLab);
			//=======================

			//====== テキストボックス ======
			hthTxt = new TextBox[4];
			lthTxt = new TextBox[4];
			maxLblText = new string[4];
			minLblText = new string[4];
			for(int i = 0; i < 4; i++)
			{
				hthTxt[i] = new TextBox();
				// The lab argument is maxLblText[i], still null at this point; set_initMax builds
				// the name itself and writes it into maxLblText[i].
				set_initMax(mdl, i, maxLblText[i], hthTxt[i]);

				lthTxt[i] = new TextBox();
				set_initMin(mdl, i, minLblText[i], lthTxt[i]);
			}
			//=======================


			//====== Graph表示領域 ======
			PictureBox grapBox = new PictureBox();
			grapBox.Size = new Size(92, 102);
			grapBox.Location =  new Point(220, 40);
			grapBox.BackColor = System.Drawing.Color.White;
			Controls.Add(grapBox);

			// The preview is drawn once into a bitmap: a border plus dashed lines at x = 1 + 18i
			// (1, 19, 37, 55, 73) and y = 1 + 20i (1, 21, 41, 61, 81), giving a 5 by 5 grid whose
			// last cells close on the border at 91 and 101.
			Bitmap img = new Bitmap(grapBox.Width, grapBox.Height);
			Graphics gra = Graphics.FromImage(img);
			
			gra.DrawLine(Pens.Black, 1, 1, 91, 1);
			gra.DrawLine(Pens.Black, 1, 101, 91, 101);
			gra.DrawLine(Pens.Black, 1, 1, 1, 101);
			gra.DrawLine(Pens.Black, 91, 1, 91, 101);

			Pen dashPen = new Pen(Color.Black);
			dashPen.DashStyle = DashStyle.Dash;
			for(int i=0 ; i < 5 ; i++)
			{
				int x = 1 + i * 18;
				gra.DrawLine(dashPen, x, 1, x, 101);

				int y = 1 + i * 20;
				gra.DrawLine(dashPen, 1, y, 91, y);
			}
			
			// The pen and Graphics are released once drawing ends; the bitmap stays in use as
			// grapBox.Image.
			dashPen.Dispose();
			gra.Dispose();

			grapBox.Image = img;
			//=======================

			//====== PV更新時間 ======
			intrTxt = new TextBox();
			intrTxt.Name = intrLblText;
			intrTxt.Size = new Size(40, 14);
			intrTxt.Location =  new Point(250, 130 + 17);
			intrTxt.TextAlign = HorizontalAlignment.Center;
			// Shows the stored range in minutes; it is parsed and range-checked only when Apply is
			// pressed.
			intrTxt.Text = iniFile.grapFormInfo.Get_TRange().ToString();
			intrTxt.LostFocus += new System.EventHandler(TextBox_LostFocus);	
			Controls.Add(intrTxt);

			Label intrLab = new Label();
			intrLab.Size = new Size(30, 14);
			intrLab.Location =  new Point(294, 151);
			intrLab.Text = "[分]";
			Controls.Add(intrLab);
			//=======================

			//====== ボタン ======
			EventHandler btnEnt = new EventHandler(Btn_Click);

			btnText = new string[] {"閉じる", "適用"};
			myBtn = new Button[2];
			for(int i = 0; i < 2; i++)
			{
				myBtn[i] = new Button();
				myBtn[i].Text = btnText[i];
				myBtn[i].Location = new Point(10 + i * 80, 170);
				myBtn[i].Click += btnEnt;
				Controls.Add(myBtn[i]);
			}
			//=======================

			//======
			GroupBox myGroup = new GroupBox();
			myGroup.Width = 112;
			myGroup.Height = 180;
			myGroup.Top = 10;
			myGroup.Left = 330;
			myGroup.Text = "プロット設定";

			myChk = new CheckBox[7];
			ChkLab = new Label[7];
			// DRC2000 keeps the first caption and relabels the other six; the caption order
			// matches the getter and setter lists in get_initChecked and set_checked.
			if(mdl != CommForm.ModelType.DRC2000) {
				chkLabText = new string[] {"設定温度", "測定温度", "設定湿度", "測定湿度", "測定UV", "設定照度", "測定照度"};
			}else{
				chkLabText = new string[] {"設定温度", "MEASURE", "SAMPLE1", "SAMPLE2", "SAMPLE3", "SAMPLE4", "SAMPLE5"};
			}
			for(int i = 0; i < 7; i++)
			{
				myChk[i] = new CheckBox();
				myChk[i].Location = new Point(5, 15 + i * 22);
				myChk[i].Text = chkLabText[i];
				myChk[i].Checked = get_initChecked(i);

				myGroup.Controls.Add(myChk[i]);
			}
			Controls.Add(myGroup);
			//=======================

            set_object_Enable(mdl);
		}

		/// <summary>
		/// 表示装置を変更した際にグループボックスの内容を変更する
		/// </summary>
		public void Set_GroupBox(CommForm.ModelType mdl)
		{
			//その他のモデルは想定温湿度設定器の温湿度を拡張温湿度センサーの温湿度の内容に変更
			if(mdl != CommForm.ModelType.DRC2000) {
				// Only the captions change here; checked states are not reloaded from the iniFile,
				// and enabled states change only through set_object_Enable.
				chkLabText = new string[] {"設定温度", "測定温度", "設定湿度", "測定湿度", "測定UV", "設定照度", "測定照度"};
			}else{
				chkLabText = new string[] {"設定温度", "MEASURE", "SAMPLE1", "SAMPLE2", "SAMPLE3", "SAMPLE4", "SAMPLE5"};
			}
			for(int i = 0; i < 7; i++)
			{
				myChk[i].Text = chkLabText[i];
			}
		}
		/// <summary>
		/// Places max box i on the top row at x = 20 + 51i and names it MaxBox&lt;i&gt; so
		/// LostFocus handling can find its column. It fills the box from the stored maximum; the
		/// incoming lab value is overwritten.
		/// </summary>
		private void set_initMax(CommForm.ModelType mdl, int i, string lab, TextBox tb)
		{
			Size sz = new Size(40, 14);
			lab = "MaxBox" + i.ToString();
			maxLblText[i] = lab;
			tb.Name = lab;
			tb.Size = sz;
			tb.Location =  new Point(20 + i * 51, 28);
			tb.TextAlign = HorizontalAlignment.Center;
			tb.Text = get_initMax_string(mdl, i);
			tb.LostFocus += new System.EventHandler(TextBox_LostFocus);
			Controls.Add(tb);
		}
		/// <summary>
		/// Mirror of set_initMax for the bottom row at y = 132, naming the boxes MinBox&lt;i&gt;.
		/// </summary>
		private void set_initMin(CommForm.ModelType mdl, int i, string lab, TextBox tb)
		{
			Size sz = new Size(40, 14);
			lab = "MinBox" + i.ToString();
			minLblText[i] = lab;
			tb.Name = lab;
			tb.Size = sz;
			tb.Location =  new Point(20 + i * 51, 132);
			tb.TextAlign = HorizontalAlignment.Center;
			tb.Text = get_initMin_string(mdl, i);
			tb.LostFocus += new System.EventHandler(TextBox_LostFocus);
			Controls.Add(tb);
		}

		/// <summary>
		/// Reads the stored maximum for column i: 0 light (stage value for FLI2000A and FLI2000H),
		/// 1 UV, 2 humidity, 3 temperature. Light is formatted with no decimals and the rest with
		/// one, e.g. 1500 as "1500" and 12.34 as "12.3"; indices outside 0..3 give "???".
		/// </summary>
		private string get_initMax_string(CommForm.ModelType mdl, int i)
		{
			string res = "???";
			if(i < 0) return res;
			if(i > 3) return res;
			float r;
			if(i == 0)
			{
				if((mdl == CommForm.ModelType.FLI2000A) || (mdl == CommForm.ModelType.FLI2000H))
				{
					r = iniFile.grapFormInfo.Get_LightStageMax();
				} else
				{
					r = iniFile.grapFormInfo.Get_LightMax();
				}
			} else if(i == 1)
			{
				r = iniFile.grapFormInfo.Get_UVMax();
			} else if(i == 2)
			{
				r = iniFile.grapFormInfo.Get_HumiMax();
			}else
			{
				r = iniFile.grapFormInfo.Get_TempMax();
			}
			return r.ToString(i == 0 ? "F0" : "F1");
		}
		/// <summary>
		/// Same column mapping, model choice and formatting, applied to the stored minimum.
		/// </summary>
		private string get_initMin_string(CommForm.ModelType mdl, int i)
		{
			string res = "???";
			if(i < 0) return res;
			if(i > 3) return res;
			float r;
			if(i == 0)
			{
				if((mdl == CommForm.ModelType.FLI2000A) || (mdl == CommForm.ModelType.FLI2000H))
				{
					r = iniFile.grapFormInfo.Get_LightStageMin();
				} else
				{
					r = iniFile.grapFormInfo.Get_LightMin();
				}
			} else if(i == 1)
			{
				r = iniFile.grapFormInfo.Get_UVMin();
			} else if(i == 2)
			{
				r = iniFile.grapFormInfo.Get_HumiMin();
			}else
			{
				r = iniFile.grapFormInfo.Get_TempMin();
			}
			return r.ToString(i == 0 ? "F0" : "F1");
		}

		//チェックボタンのオンオフ取得
		private delegate int funcGetCheck();
		private delegate float funcGetMaxMin();
		/// <summary>
		/// Returns the stored visibility flag for checkbox i, treating any value above zero as
		/// checked. It reads the model again from commFormInfo instead of taking it as an argument;
		/// indices outside 0..6 give false.
		/// </summary>
		private bool get_initChecked(int i)
		{
			if( CommForm.GetModelType(iniFile.commFormInfo.Get_Unit()) == CommForm.ModelType.DRC2000) {
				funcGetCheck[] ckDRC = new funcGetCheck[] {
					iniFile.grapFormInfo.Get_TempSV,
					iniFile.grapFormInfo.Get_DRCTempPV1,
					iniFile.grapFormInfo.Get_DRCTempPV2,
					iniFile.grapFormInfo.Get_DRCTempPV3,
					iniFile.grapFormInfo.Get_DRCTempPV4,
					iniFile.grapFormInfo.Get_DRCTempPV5,
					iniFile.grapFormInfo.Get_DRCTempPV6};
				if(i < 0) return false;
				if(i > 6) return false;
				return ckDRC[i]() > 0;
			}else{
				funcGetCheck[] ck = new funcGetCheck[] {
					iniFile.grapFormInfo.Get_TempSV,
					iniFile.grapFormInfo.Get_TempPV,
					iniFile.grapFormInfo.Get_HumiSV,
					iniFile.grapFormInfo.Get_HumiPV,
					iniFile.grapFormInfo.Get_UVPV,
					iniFile.grapFormInfo.Get_LightSV,
					iniFile.grapFormInfo.Get_LightPV};
				if(i < 0) return false;
				if(i > 6) return false;
				return ck[i]() > 0;
			}
		}
			
		//================================================
		//各テキストボックスの敢えて範囲を限定する
		//================================================
		//判定基準の入力制限用最大値最小値値　構造体
		public static MaxMinTh[] limit = new MaxMinTh[] {
			new MaxMinTh(){MaxMax = 10, MaxMin =  5, MinMax =  0,   MinMin = 0},
			new MaxMinTh(){MaxMax = 100000, MaxMin =  500, MinMax =  90000,   MinMin = 0},
			new MaxMinTh(){MaxMax = 20, MaxMin = 0.1f, MinMax =  19.9f,   MinMin = 0},
			new MaxMinTh(){MaxMax = 100, MaxMin =  10, MinMax =  90,   MinMin = 0},
			new MaxMinTh(){MaxMax = 300, MaxMin =  -59, MinMax =  299,   MinMin = -60}};

		/// <summary>
		/// One row per model, indexed by (int)ModelType in set_object_Enable; en0..en3 enable the
		/// light, UV, humidity and temperature columns, with a column's max and min box sharing one
		/// flag. The limit table above is indexed by set_max and set_min as j: 0 stage light, 1
		/// light, 2 UV, 3 humidity, 4 temperature.
		/// </summary>
		public static LimitEna[] limEns = new LimitEna[] {
			new LimitEna(){en0 = false, en1 = false, en2 = true,  en3 = true},
			new LimitEna(){en0 = true,  en1 = false, en2 = false, en3 = true},
			new LimitEna(){en0 = true,  en1 = false, en2 = true,  en3 = true},
			new LimitEna(){en0 = true,  en1 = false, en2 = false, en3 = true},
			new LimitEna(){en0 = true,  en1 = false, en2 = true,  en3 = true},
			new LimitEna(){en0 = true,  en1 = true,  en2 = true,  en3 = true},
			new LimitEna(){en0 = false, en1 = false, en2 = false, en3 = true},
			new LimitEna(){en0 = false, en1 = false, en2 = false, en3 = true}
		};

		/// <summary>
		/// Enabled state of the seven checkboxes, en0..en6 in myChk order, with rows in the same
		/// model order as limEns.
		/// </summary>
		public static ChkEna[] chkEns = new ChkEna[] {
			new ChkEna(){en0 = true,  en1 = true,  en2 = true,  en3 = true,  en4 = false, en5 = false, en6 = false},
			new ChkEna(){en0 = true,  en1 = true,  en2 = false, en3 = false, en4 = false, en5 = true,  en6 = false},
			new ChkEna(){en0 = true,  en1 = true,  en2 = true,  en3 = true,  en4 = false, en5 = true,  en6 = false},
			new ChkEna(){en0 = true,  en1 = true,  en2 = false, en3 = false, en4 = false, en5 = true,  en6 = true},
			new ChkEna(){en0 = true,  en1 = true,  en2 = true,  en3 = true,  en4 = false, en5 = true,  en6 = true},
			new ChkEna(){en0 = true,  en1 = true,  en2 = true,  en3 = true,  en4 = true,  en5 = true,  en6 = true},
			new ChkEna(){en0 = true,  en1 = true,  en2 =false,  en3 =false,  en4 = false, en5 =false,  en6 =false},
			new ChkEna(){en0 =true,  en1 =true,  en2 =true,  en3 =true,  en4 =true,  en5 =true,  en6 =true}
		};

		public void set_object_Enable(CommForm.ModelType mdl)
		{
			// Both tables have eight rows, so a model whose integer value lies outside 0..7 throws
			// IndexOutOfRangeException here.
			int mn = (int)mdl;

			hthTxt[0].Enabled = lthTxt[0].Enabled = limEns[mn].en0;
			hthTxt[1].Enabled = lthTxt[1].Enabled = limEns[mn].en1;
			hthTxt[2].Enabled = lthTxt[2].Enabled = limEns[mn].en2;
			hthTxt[3].Enabled = lthTxt[3].Enabled = limEns[mn].en3;

			myChk[0].Enabled = chkEns[mn].en0;
			myChk[1].Enabled = chkEns[mn].en1;
			myChk[2].Enabled = chkEns[mn].en2;
			myChk[3].Enabled = chkEns[mn].en3;
			myChk[4].Enabled = chkEns[mn].en4;
			myChk[5].Enabled = chkEns[mn].en5;
			myChk[6].Enabled = chkEns[mn].en6;
		}

		/// <summary>
		/// Applies the pairing rule. "MAX" needs d1 strictly above d2, "MIN" strictly below, and
		/// any other tag fails. A max equal to its min, e.g. 50 and 50, is therefore rejected on
		/// both sides.
		/// </summary>
		private bool Condition_Check<T>(string comp, T d1, T d2) where T: System.IComparable
		{
			bool res;
			if(comp.Equals("MAX") )
			{
				res = (d1.CompareTo(d2) > 0);
			}else if(comp.Equals("MIN") )
			{
				res = (d1.CompareTo(d2) < 0);
			}else
			{
				res = false;
			}
			return res;
		}
		/// <summary>
		/// True when dat lies in the closed range dth..uth; with humidity max limits 100 and 10,
		/// both 100 and 10 pass while 100.1 fails.
		/// </summary>
		private bool MaxMin_Check<T>(T dat, T uth, T dth) where T: System.IComparable
		{
			bool res;
			res = !(dat.CompareTo(uth) > 0);
			if(res)
			{
				res = (dat.CompareTo(dth) >= 0);
			}
			return res;
		}
		/// <summary>
		/// Parses both boxes as T (float or int) and applies Condition_Check. On a parse failure or
		/// failed comparison it writes def back into tb1 and returns def; otherwise it returns the
		/// parsed tb1 value. Any other T always resets the box to def.
		/// </summary>
		private T ValiditChk<T>(string comp, TextBox tb1, TextBox tb2, T def)
		{
			string str1 = tb1.Text;
			string str2 = tb2.Text;
			bool res = true;
			
			if(typeof(float) == typeof(T) )
			{
				float d1;
				if(!float.TryParse(str1, out d1) ) res = false;
				float d2;
				if(!float.TryParse(str2, out d2) ) res = false;
				if(res)
				{
					 res = Condition_Check<float>(comp, d1,	d2);
				}
				if(!res)
				{
					tb1.Text = def.ToString();
					return (def);
				}
				return (T)(object)d1;

			}else if(typeof(int) == typeof(T) )
			{
				int d1;
				if(!int.TryParse(str1, out d1) ) res = false;
				int d2;
				if(!int.TryParse(str2, out d2) ) res = false;
				if(res)
				{
					 res = Condition_Check<int>(comp, d1,	d2);
				}
				if(!res)
				{
					tb1.Text = def.ToString();
					return (def);
				}
				return (T)(object)d1;
			}
			tb1.Text = def.ToString();
			return (def);
		}		
		/// <summary>
		/// Range-only variant: tb1 must parse and fall within dth..uth. Apply uses it for the
		/// interval box with 12..720, so "5" or "abc" restores the stored range.
		/// </summary>
		private T ValiditChk<T>(TextBox tb1, T uth, T dth, T def)
		{
			string str1 = tb1.Text;
			bool res = true;
			
			if(typeof(float) == typeof(T) )
			{
				float d1;
				if(!float.TryParse(str1, out d1) ) res = false;
				if(res)
				{
					 res = MaxMin_Check<float>(d1, (float)(object)uth, (float)(object)dth);
				}
				if(!res)
				{
					tb1.Text = def.ToString();
					return (def);
				}
				return (T)(object)d1;
			}else if(typeof(int) == typeof(T) )
			{
				int d1;
				if(!int.TryParse(str1, out d1) ) res = false;
				if(res)
				{
					 res = MaxMin_Check<int>(d1, (int)(object)uth, (int)(object)dth);
				}
				if(!res)
				{
					tb1.Text = def.ToString();
					return (def);
				}
				return (T)(object)d1;
			}
			tb1.Text = def.ToString();
			return (def);
		}
		/// <summary>
		/// Check used by set_max and set_min: parse both boxes, require the ordering against the
		/// paired box, then the range. A reset writes def with its default ToString format, so a
		/// reverted UV max of 5 shows "5" where the constructor showed "5.0".
		/// </summary>
		private T ValiditChk<T>(string comp, TextBox tb1, TextBox tb2, T uth, T dth, T def)
		{
			string str1 = tb1.Text;
			string str2 = tb2.Text;
			bool res = true;
			
			if(typeof(float) == typeof(T) )
			{
				float d1;
				if(!float.TryParse(str1, out d1) ) res = false;
				float d2;
				if(!float.TryParse(str2, out d2) ) res = false;
				if(res)
				{
					 res = Condition_Check<float>(comp, d1,	d2);
				}
				if(res)
				{
					 res = MaxMin_Check<float>(d1, (float)(object)uth, (float)(object)dth);
				}
				if(!res)
				{
					tb1.Text = def.ToString();
					return (def);
				}
				return (T)(object)d1;
			}else if(typeof(int) == typeof(T) )
			{
				int d1;
				if(!int.TryParse(str1, out d1) ) res = false;
				int d2;
				if(!int.TryParse(str2, out d2) ) res = false;
				if(res)
				{
					 res = Condition_Check<int>(comp, d1,	d2);
				}
				if(res)
				{
					 res = MaxMin_Check<int>(d1, (int)(object)uth, (int)(object)dth);
				}
				if(!res)
				{
					tb1.Text = def.ToString();
					return (def);
				}
				return (T)(object)d1;
			}
			tb1.Text = def.ToString();
			return (def);
		}
		//================================================
		private void Btn_Click(Object sender, EventArgs e)
		{
			// Matching relies on Button.ToString returning the type name followed by ", Text: "
			// and the caption.
			string s = sender.ToString();
			string c = "System.Windows.Forms.Button, Text: " + btnText[0];
			string d = "System.Windows.Forms.Button, Text: " + btnText[1];

			if(s.Equals(c))
			{
				// Close leaves unapplied edits unsaved, except the limits of a box already left,
				// which TextBox_LostFocus has checked and stored.
				Close();
			} else if(s.Equals(d))
			{
				// Apply path. Each column's max is validated before its min, so the min is
				// compared with the max box as it stands after any reset.
				if(iniFile == null) return;
				CommForm.ModelType mdl = CommForm.GetModelType(iniFile.commFormInfo.Get_Unit());
				for(int i = 0; i < 4; i++)
				{
					set_max(mdl, i);
					set_min(mdl, i);
				}
				// The interval is kept only when it parses and lies in 12..720; otherwise the
				// stored range is kept and rewritten into the box.
				iniFile.grapFormInfo.Set_TRange(ValiditChk(intrTxt, 720, 12, iniFile.grapFormInfo.Get_TRange()));
				for(int i = 0; i < 7; i++)
				{
					set_checked(i);
				}
				// RefreshEvent is invoked without a null check, so a handler must be attached
				// before Apply is pressed.
				RefreshEvent(this, new EventArgs());
			}
		}
		/// <summary>
		/// Validates max box i against min box i and limit row j, then stores the result, which is
		/// the old value when invalid. Column 0 uses row 0 and the stage setter for
		/// FLI2000A/FLI2000H, otherwise row 1 and the plain light setter. Example: temperature max
		/// "80" with min "20" passes 80 &gt; 20 and -59..300. Indices outside 0..3 do nothing.
		/// </summary>
		private void set_max(CommForm.ModelType mdl, int i)
		{
			float f;
			int j;
			float ff;
			if(i < 0) return;
			if(i > 3) return;
			if(i == 0)
			{
				if((mdl == CommForm.ModelType.FLI2000A) || (mdl == CommForm.ModelType.FLI2000H))
				{
					f = iniFile.grapFormInfo.Get_LightStageMax();
					j = 0;
					ff = ValiditChk<float>("MAX", hthTxt[i], lthTxt[i], limit[j].MaxMax, limit[j].MaxMin, f);
					iniFile.grapFormInfo.Set_LightStageMax(ff);
				} else
				{
					f = iniFile.grapFormInfo.Get_LightMax();
					j = 1;
					ff = ValiditChk<float>("MAX", hthTxt[i], lthTxt[i], limit[j].MaxMax, limit[j].MaxMin, f);
					iniFile.grapFormInfo.Set_LightMax(ff);
				}
			} else if(i == 1)
			{
				f = iniFile.grapFormInfo.Get_UVMax();
				j = 2;
				ff = ValiditChk<float>("MAX", hthTxt[i], lthTxt[i], limit[j].MaxMax, limit[j].MaxMin, f);
				iniFile.grapFormInfo.Set_UVMax(ff);
			} else if(i == 2)
			{
				f = iniFile.grapFormInfo.Get_HumiMax();
				j = 3;
				ff = ValiditChk<float>("MAX", hthTxt[i], lthTxt[i], limit[j].MaxMax, limit[j].MaxMin, f);
				iniFile.grapFormInfo.Set_HumiMax(ff);
			}else
			{
				f = iniFile.grapFormInfo.Get_TempMax();
				j = 4;
				ff = ValiditChk<float>("MAX", hthTxt[i], lthTxt[i], limit[j].MaxMax, limit[j].MaxMin, f);
				iniFile.grapFormInfo.Set_TempMax(ff);
			}
			return;
		}
		/// <summary>
		/// Counterpart of set_max: min box i must be below max box i and within MinMin..MinMax of
		/// the same row. For stage light, row 0 has both bounds at 0, so only 0 is accepted.
		/// </summary>
		private void set_min(CommForm.ModelType mdl, int i)
		{
			float f;
			int j;
			float ff;
			if(i < 0) return;
			if(i > 3) return;
			if(i == 0)
			{
				if((mdl == CommForm.ModelType.FLI2000A) || (mdl == CommForm.ModelType.FLI2000H))
				{
					f = iniFile.grapFormInfo.Get_LightStageMin();
					j = 0;
					ff = ValiditChk("MIN", lthTxt[i], hthTxt[i], limit[j].MinMax, limit[j].MinMin, f);
					iniFile.grapFormInfo.Set_LightStageMin(ff);
				} else
				{
					f = iniFile.grapFormInfo.Get_LightMin();
					j = 1;
					ff = ValiditChk("MIN", lthTxt[i], hthTxt[i], limit[j].MinMax, limit[j].MinMin, f);
					iniFile.grapFormInfo.Set_LightMin(ff);
				}
			} else if(i == 1)
			{
				f = iniFile.grapFormInfo.Get_UVMin();
				j = 2;
				ff = ValiditChk("MIN", lthTxt[i], hthTxt[i], limit[j].MinMax, limit[j].MinMin, f);
				iniFile.grapFormInfo.Set_UVMin(ff);
			} else if(i == 2)
			{
				f = iniFile.grapFormInfo.Get_HumiMin();
				j = 3;
				ff = ValiditChk("MIN", lthTxt[i], hthTxt[i], limit[j].MinMax, limit[j].MinMin, f);
				iniFile.grapFormInfo.Set_HumiMin(ff);
			}else
			{
				f = iniFile.grapFormInfo.Get_TempMin();
				j = 4;
				ff = ValiditChk("MIN", lthTxt[i], hthTxt[i], limit[j].MinMax, limit[j].MinMin, f);
				iniFile.grapFormInfo.Set_TempMin(ff);
			}
			return;
		}
		//チェックボタンのオンオフ設定
		private delegate void funcSetCheck(int arg1);
		/// <summary>
		/// Writes checkbox i back as 1 or 0 through setters in the same order as get_initChecked's
		/// getters, again reading the model from commFormInfo.
		/// </summary>
		private void set_checked(int i)
		{
			if( CommForm.GetModelType(iniFile.commFormInfo.Get_Unit()) == CommForm.ModelType.DRC2000) {
				funcSetCheck[] ckDRC = new funcSetCheck[] {
					iniFile.grapFormInfo.Set_TempSV,
					iniFile.grapFormInfo.Set_DRCTempPV1,
					iniFile.grapFormInfo.Set_DRCTempPV2,
					iniFile.grapFormInfo.Set_DRCTempPV3,
					iniFile.grapFormInfo.Set_DRCTempPV4,
					iniFile.grapFormInfo.Set_DRCTempPV5,
					iniFile.grapFormInfo.Set_DRCTempPV6};
				if(i < 0) return;
				if(i > 6) return;
				ckDRC[i](myChk[i].Checked? 1: 0);
			}else{
				funcSetCheck[] ck = new funcSetCheck[] {
					iniFile.grapFormInfo.Set_TempSV,
					iniFile.grapFormInfo.Set_TempPV,
					iniFile.grapFormInfo.Set_HumiSV,
					iniFile.grapFormInfo.Set_HumiPV,
					iniFile.grapFormInfo.Set_UVPV,
					iniFile.grapFormInfo.Set_LightSV,
					iniFile.grapFormInfo.Set_LightPV};
				if(i < 0) return;
				if(i > 6) return;
				ck[i](myChk[i].Checked? 1: 0);
			}
		}

		private delegate void funcSetMaxMin(float arg1);


		/// <summary>
		/// Stores only the limit of the box that lost focus. A max box yields its column from
		/// Get_MaxIndex and 4 from Get_MinIndex, so set_min returns at once; a min box works the
		/// other way round.
		/// </summary>
		private void TextBox_LostFocus(Object sender, EventArgs e)
		{
			if(iniFile == null) return;
			CommForm.ModelType mdl = CommForm.GetModelType(iniFile.commFormInfo.Get_Unit());
			TextBox et = (TextBox) sender;

			set_max(mdl, Get_MaxIndex(et.Name));
			set_min(mdl, Get_MinIndex(et.Name));
		}
		/// <summary>
		/// Linear search that returns 4 when no name matches, which set_max and set_min treat as
		/// out of range.
		/// </summary>
		private int Get_MaxIndex(string ss)
		{
			int i;
			for(i = 0; i < 4; i ++)
			{
				if(ss.Equals(maxLblText[i])) break;
			}
			return i;
		}
		private int Get_MinIndex(string ss)
		{
			int i;
			for(i = 0; i < 4; i ++)
			{
				if(ss.Equals(minLblText[i])) break;
			}
			return i;
		}

		/// <summary>
		/// Static and needing no form state; FLI2000A and FLI2000H get the [L] header and every
		/// other model the [lx] one.
		/// </summary>
		public static string Get_Label(CommForm.ModelType mdl)
		{
			if((mdl == CommForm.ModelType.FLI2000A) || (mdl == CommForm.ModelType.FLI2000H))
			{
				return label_L;
			}else
			{
				return label_lx;
			}
		}
		//モデルによるラベル表示の変更
		public void Set_Label(CommForm.ModelType mdl)
		{
			// Changes only the header text; the limit boxes keep the values loaded at
			// construction.
			myLab.Text = Get_Label(mdl);
		}
	}
}
