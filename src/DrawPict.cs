/*
 * Draws a live trend chart for the connected unit: a panel that holds a white PictureBox where
 * logged series are plotted, with value scales and time labels drawn on the panel around it. The
 * unit's model type, read from the ini settings, sets several things: the panel's top offset, how
 * many 50-pixel scale columns sit left of the plot, which scale drawers run and which series are
 * plotted. A one-second timer repaints the plot. Each repaint clears it, draws the grid, then
 * draws every enabled series from the shared LogBuffer, starting at the sample offset kept by
 * TimeShift. Mouse drags on the plot go to TimeShift, which shifts that offset and triggers a full
 * repaint.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace ESMon2026
{
	class DrawPict: Panel
	{
		private LogBuffer log;
		private IniFile iniFile;
		private int xOfs = 10;
		/// <summary>
		/// Top of the panel for each model, indexed by the model type's integer value; this array
		/// and myGrapXofs follow the same order as the handler table in Disp_Scale.
		/// </summary>
		private int[] yOfs = { 125, 116, 146, 116, 146, 180, 116, 125 };
		/// <summary>
		/// Count of extra 50-pixel scale columns left of the plot for each model, matching how many
		/// bars that model's DisScale handler draws before the temperature scale. E.g. LST2000
		/// draws three bars, so its plot starts at 40 + 3 * 50 = 190.
		/// </summary>
		private int[] myGrapXofs = { 1, 1, 2, 1, 2, 3, 0, 0 };
		/// <summary>
		/// Top margin of the plot inside the panel; Draw_BarLab's 20 - 16 and Draw_Scale's y + 14
		/// assume this value of 20.
		/// </summary>
		private int myGrapYofs = 20;
		private Timer tm = new Timer();

		public TimeShift timeShift;
		public PictureBox myGrap = new PictureBox();



		/// <summary>
		/// Both references are required: if either is null the constructor returns before creating
		/// TimeShift, sizing the panel or adding the plot.
		/// </summary>
		public DrawPict(ref IniFile iniFile, ref LogBuffer log, int width, int height)
		{
			if (iniFile == null) { return; }
			if (log == null) { return; }
			this.log = log;
			this.iniFile = iniFile;
			timeShift = new TimeShift(ref log, ref iniFile);
			CommForm.ModelType unitType = CommForm.GetModelType(iniFile.commFormInfo.Get_Unit());

			// The panel must be sized first, because Set_myGrap_Size_Location reads this.Size.
			Set_Size_Location((int)unitType, width, height);
			Set_myGrap_Size_Location((int)unitType);
			myGrap.BackColor = Color.White;
			myGrap.Paint += new PaintEventHandler(MyGrap_Paint);
			this.Controls.Add(myGrap);
			// The tick repaints only myGrap, so the scales and time labels on the panel itself are
			// redrawn only when the panel repaints.
			tm.Interval = 1000;         //1s
			tm.Tick += new EventHandler(tm_Tick);
			tm.Start();
			myGrap.MouseDown += new MouseEventHandler(Mouse_Down);
			myGrap.MouseUp += new MouseEventHandler(Mouse_Up);
			myGrap.MouseMove += new MouseEventHandler(Mouse_Move);
		}

		/// <summary>
		/// Places the panel 10 px from the left with a model-specific top, leaving 10 px on each
		/// side and 70 px below; e.g. n = 0, w = 800, h = 600 gives location (10, 125) and size 780
		/// x 405.
		/// </summary>
		public void Set_Size_Location(int n, int w, int h)
		{
			int x = xOfs;
			int y = yOfs[n];
			int width = w - 2 * xOfs;
			int height = h - y - 70;
			this.Location = new Point(x, y);
			this.Size = new Size(width, height);
		}

		/// <summary>
		/// Fits the plot inside the panel: left edge at 40 px plus 50 px per side bar, a 30 px
		/// right margin, top at 20 px, and 44 px less height than the panel. With the 780 x 405
		/// panel and one bar, the plot sits at (90, 20) and is 660 x 361.
		/// </summary>
		public void Set_myGrap_Size_Location(int n)
		{
			int x = myGrapXofs[n];
			int x1 = 40 + x * 50;
			int y1 = myGrapYofs;
			int x2 = this.Size.Width - 30;
			int y2 = myGrapYofs + this.Size.Height - 44;
			int width = x2 - x1;
			int height = y2 - y1;

			myGrap.Location = new Point(x1, y1);
			myGrap.Size = new Size(width, height);
		}
		/// <summary>
		/// Fills the whole panel with its own background colour, erasing earlier scale and time
		/// labels before they are drawn again.
		/// </summary>
		public void Disp_Clear(object sender, PaintEventArgs e)
		{
			SolidBrush brs = new SolidBrush(this.BackColor);

			e.Graphics.FillRectangle(brs, 0, 0, this.Size.Width, this.Size.Height);
			brs.Dispose();
		}

		private void Draw_frame(Graphics g, int x1, int y1, int x2, int y2)
		{
			if (g == null) { return; }
			g.DrawLine(Pens.Black, x1, y1, x2, y1);
			g.DrawLine(Pens.Black, x1, y2, x2, y2);
			g.DrawLine(Pens.Black, x1, y1, x1, y2);
			g.DrawLine(Pens.Black, x2, y1, x2, y2);
		}

		/// <summary>
		/// Draws the scales around the plot through the handler picked by the model type's integer
		/// value. The table order must match ModelType's values and the yOfs and myGrapXofs arrays.
		/// </summary>
		public void Disp_Scale(int cnt, IniFile iniFile, object sender, PaintEventArgs e)
		{
			int n = (int)CommForm.GetModelType(iniFile.commFormInfo.Get_Unit());
			Font fnt = new Font("MS UI Gothic", 8.5f);

			funcDisScale[] func = { DisScale_KCL2000AW, DisScale_FLI2000A, DisScale_FLI2000H, DisScale_FLI2000T, DisScale_FLI2000HT, DisScale_LST2000, DisScale_NCB_NTB_PCC,DisScale_DRC2000};
			func[n](cnt, iniFile, fnt, e.Graphics);
			fnt.Dispose();
		}
		public delegate void funcDisScale(int cnt, IniFile iniFile, Font fnt, Graphics g);

		/// <summary>
		/// Each DisScale handler draws its side bars in columns 0, 1, ... and puts the temperature
		/// scale in the next free column. The number of bars must equal the model's myGrapXofs
		/// entry so that the scale lands just left of the plot.
		/// </summary>
		public void DisScale_DRC2000(int n, IniFile iniFile, Font fnt, Graphics g)
		{
			Draw_Scale(n, iniFile, fnt, 0, g);
		}




		
		public void DisScale_KCL2000AW(int n, IniFile iniFile, Font fnt, Graphics g)
		{
			Draw_RhBar(iniFile, fnt, 0, g);
			Draw_Scale(n, iniFile, fnt, 1, g);
		}
		public void DisScale_FLI2000A(int n, IniFile iniFile, Font fnt, Graphics g)
		{
			Draw_LxBar(iniFile, fnt, 0, g);
			Draw_Scale(n, iniFile, fnt, 1, g);
		}
		public void DisScale_FLI2000H(int n, IniFile iniFile, Font fnt, Graphics g)
		{
			Draw_LxBar(iniFile, fnt, 0, g);
			Draw_RhBar(iniFile, fnt, 1, g);
			Draw_Scale(n, iniFile, fnt, 2, g);
		}
		public void DisScale_FLI2000T(int n, IniFile iniFile, Font fnt, Graphics g)
		{
			Draw_LxBar(iniFile, fnt, 0, g);
			Draw_Scale(n, iniFile, fnt, 1, g);
		}
		public void DisScale_FLI2000HT(int n, IniFile iniFile, Font fnt, Graphics g)
		{
			Draw_LxBar(iniFile, fnt, 0, g);
			Draw_RhBar(iniFile, fnt, 1, g);
			Draw_Scale(n, iniFile, fnt, 2, g);
		}
		public void DisScale_LST2000(int n, IniFile iniFile,Font fnt, Graphics g)
		{
			Draw_LxBar(iniFile, fnt, 0, g);
			Draw_mWBar(iniFile, fnt, 1, g);
			Draw_RhBar(iniFile, fnt, 2, g);
			Draw_Scale(n, iniFile, fnt, 3, g);
		}
		public void DisScale_NCB_NTB_PCC(int n, IniFile iniFile, Font fnt, Graphics g)
		{
			Draw_Scale(n, iniFile, fnt, 0, g);
		}
		private void Draw_RhBar(IniFile iniFile, Font fnt, int num, Graphics g){
			if (iniFile == null) { return; }
			Draw_BarLab(g, fnt, num, "[%RH]");
			string[] array = new string[11];
			float max = iniFile.grapFormInfo.Get_HumiMax();
			float min = iniFile.grapFormInfo.Get_HumiMin();
			Get_SclString(array, max, min, "F1");
			Draw_Bar(g, fnt, num, array); 
		}
		/// <summary>
		/// FLI2000A and FLI2000H show light as a stage number using the stage limits; every other
		/// model that calls this shows lux from the light limits. Labels use whole numbers (F0) in
		/// both cases.
		/// </summary>
		private void Draw_LxBar(IniFile iniFile, Font fnt, int num, Graphics g){
			string lab;
			float max;
			float min;
			CommForm.ModelType type = CommForm.GetModelType(iniFile.commFormInfo.Get_Unit());

			if ((type == CommForm.ModelType.FLI2000A) || (type== CommForm.ModelType.FLI2000H)){
				lab = " [L]";
				max = iniFile.grapFormInfo.Get_LightStageMax();
				min = iniFile.grapFormInfo.Get_LightStageMin();
			} else {
				lab = "[lx]";
				max = iniFile.grapFormInfo.Get_LightMax();
				min = iniFile.grapFormInfo.Get_LightMin();
			}
			Draw_BarLab(g, fnt, num, lab);
			string[] array = new string[11];
			Get_SclString(array, max, min, "F0");
			Draw_Bar(g, fnt, num, array); 
		}
		private void Draw_mWBar(IniFile iniFile, Font fnt, int num, Graphics g){
			Draw_BarLab(g, fnt, num, "[mW]");
			string[] array = new string[11];
			float max = iniFile.grapFormInfo.Get_UVMax();
			float min = iniFile.grapFormInfo.Get_UVMin();
			Get_SclString(array, max, min, "F1");
			Draw_Bar(g, fnt, num, array); 
		}
		/// <summary>
		/// Each column moves the label 50 px further right; the label sits 16 px above the plot
		/// top.
		/// </summary>
		private void Draw_BarLab(Graphics g, Font fnt, int num, string lab){
			int x = 10 + num * 50;
			int y = 20 - 16;
			g.DrawString(lab, fnt, Brushes.Black, x, y);
			}
		/// <summary>
		/// Draws a 6 px scale bar in panel coordinates, level with the plot, with 11 ticks that
		/// split its height into ten steps. Each label sits left of its tick by about 7 px per
		/// character, and by 12 px for a single character. When a step is 20 px or less, only the
		/// top, middle and bottom labels are drawn so they do not overlap; a 361 px bar has 36.1 px
		/// steps and shows all 11.
		/// </summary>
		private void Draw_Bar(Graphics g, Font fnt, int num, string[] array)
		{
			int barWidth = 6;
			int height = myGrap.Size.Height;
			int x1 = 40 + num * 50;
			int y1 = myGrap.Location.Y;
			int x2 = x1 + barWidth;
			int y2 = y1 + height;
			
			int len;
			g.FillRectangle(Brushes.White, x1, y1, barWidth, height);

			float gap = height / 10.0f;
			for (int i = 0; i <= 10; i++)
			{
				int y = (int)(y1 + gap * i + 0.5f);

				g.DrawLine(Pens.Black, x1, y, x2, y);

				len = array[i].Length * 7;
				if (len < 10) { len = 12; }
				bool f1;
				if (gap > 20)
				{
					f1 = true;
				}
				else
				{
					f1 = ((i % 5) == 0);
				}
				if (f1)
				{
					g.DrawString(array[i], fnt, Brushes.Black, x1 - len, y - 6);
				}
			}
			Draw_frame(g, x1, y1, x2, y2);
		}
		/// <summary>
		/// Fills all 11 slots from max down to min in tenths of the range. With F0, any step that
		/// is not a whole number becomes a blank, except the bottom one. E.g. max 25, min 0 gives
		/// 25, blank, 20, blank, 15 ... 0, while max 1000 shows every label from 1000 down to 0.
		/// </summary>
		private void Get_SclString(string[] array, float max, float min, string frm)
		{
			float range = (max - min) / 10.0f;

			float val;
			for (int i = 0; i <= 10; i++)
			{
				val = max - range * i;
				if (frm.Equals("F0") == true)
				{
					if (Validation.IsDecimal(val) == true)
					{
						if (i == 10)
						{
							array[i] = val.ToString(frm);
						}
						else
						{
							array[i] = " ";
						}
					}
					else
					{
						array[i] = val.ToString(frm);
					}
				}
				else
				{
					array[i] = val.ToString(frm);
				}
			}
		}
		/// <summary>
		/// Draws the temperature labels left of the plot and the time labels under it. A
		/// temperature label's y is measured from the plot top and shifted by 14 (the 20 px plot
		/// margin less 6) so it lines up with Draw_Bar's ticks.
		/// </summary>
		private void Draw_Scale(int n, IniFile iniFile, Font fnt, int num, Graphics g)
		{
			g.DrawString("[℃]", fnt, Brushes.Black, 10 + num * 50, myGrap.Location.Y - 16);

			string[] array = new string[11];
			float max = iniFile.grapFormInfo.Get_TempMax();
			float min = iniFile.grapFormInfo.Get_TempMin();
			Get_SclString(array, max, min, "F1");

			float gap = myGrap.Size.Height / 10.0f;
			for (int i = 0; i <= 10; i++)
			{
				int y = (int)(gap * i + 0.5f);
				int len = array[i].Length * 7;
				if (len < 10) { len = 12; }
				bool f1;
				if (gap > 20)
				{
					f1 = true;
				}
				else
				{
					f1 = ((i % 5) == 0);
				}
				if (f1)
				{
					g.DrawString(array[i], fnt, Brushes.Black, myGrap.Location.X - len, y + 14);
				}
			}

			// TRange is the time span across the 12 grid columns, in minutes as Get_timeString
			// formats them, and a column edge gets a label only if it falls on a whole minute.
			// E.g. with t_range 30, i * 30 is a multiple of 12 for even i, giving seven labels 5
			// minutes apart starting at xoTime.
			int t_range = iniFile.grapFormInfo.Get_TRange();
			int xoTime = timeShift.Get_XoTime();
			gap = myGrap.Size.Width / 12.0f;
			int labelCnt = 0;
			int y1 = myGrap.Location.Y + myGrap.Size.Height + 10;
			for (int i = 0; i <= 12; i++)
			{
				int t_tmp = i * t_range;
				if ((t_tmp % 12) == 0)
				{
					labelCnt++;
					int x = (int)(myGrap.Location.X + gap * i + 0.5f);
					g.DrawString(Get_timeString(t_tmp / 12 + xoTime), fnt,
						Brushes.Black, x - 14, y1);
				}
			}
			// Sometimes only the two end labels qualify; e.g. with t_range 5 only i = 0 and 12
			// pass. In that case the end label is drawn again and three quarter-point labels are
			// added: 5 * k / 4 gives 1, 2 and 3 minutes, placed by Get_X.
			if (labelCnt <= 2)
			{
				int x = myGrap.Location.X + myGrap.Size.Width - 14;
				g.DrawString(Get_timeString(xoTime + t_range), fnt,
											Brushes.Black, x, y1);
				for (int k = 1; k <= 3; k++)
				{
					int t = t_range * k / 4;
					int x1 = Get_X(t, t_range);
					g.DrawString(Get_timeString(xoTime + t), fnt,
						Brushes.Black, x1-14, y1);
				}
			}
		}
		/// <summary>
		/// Maps t out of r to a panel x across the plot width, rounded to the nearest pixel; a
		/// non-positive r returns 0 instead of dividing by zero.
		/// </summary>
		private int Get_X(int t, int r){
			if (r <= 0) { return 0; }
			float w1 = (float)t / r; 
			float w2 = myGrap.Size.Width * w1;
			int x = (int)(myGrap.Location.X + w2 + 0.5f);
			return x;
		}
		/// <summary>
		/// Formats minutes as hh:mm with two-digit fields, e.g. 125 gives 02:05. Hours are capped
		/// at 99, so 6000 gives 99:00, and negative values come back as plain numbers.
		/// </summary>
		private string Get_timeString(int tr)
		{
			if (tr < 0) { return tr.ToString(); }
			int h = tr / 60;
			int m = tr % 60;
			if (h > 99) { h = 99; }
			string s_h = h.ToString();
			if (s_h.Length <= 1) { s_h = "0" + s_h; }
			string s_m = m.ToString();
			if (s_m.Length <= 1) { s_m = "0" + s_m; }
			string s = s_h + ":" + s_m;
			return s;
		}

		/// <summary>
		/// A series is plotted only if the model sends it and its display setting is nonzero.
		/// DRC2000 uses the six measured temperatures MV1 to MV6 in place of MV, and models not
		/// listed plot only TV and MV.
		/// </summary>
		private bool Is_DrawGrap(InfoDisp.RcvID id, CommForm.ModelType mdl, IniFile.GrapFormInfo gi)
		{
			bool f;

			if (mdl == CommForm.ModelType.KCL2000AW)
			{
				if (id == InfoDisp.RcvID.TV)
				{
					f = gi.Get_TempSV() != 0;
				}
				else if (id == InfoDisp.RcvID.MV)
				{
					f = gi.Get_TempPV() != 0;
				}
				else if (id == InfoDisp.RcvID.OV)
				{
					f = gi.Get_HumiSV() != 0;
				}
				else if (id == InfoDisp.RcvID.UV)
				{
					f = gi.Get_HumiPV() != 0;
				}
				else
				{
					f = false;
				}
			}
			else if (mdl == CommForm.ModelType.FLI2000A)
			{
				if (id == InfoDisp.RcvID.TV)
				{
					f = gi.Get_TempSV() != 0;
				}
				else if (id == InfoDisp.RcvID.MV)
				{
					f = gi.Get_TempPV() != 0;
				}
				else if (id == InfoDisp.RcvID.LV)
				{
					f = gi.Get_LightSV() != 0;
				}
				else
				{
					f = false;
				}
			}
			else if (mdl == CommForm.ModelType.FLI2000H)
			{
				if (id == InfoDisp.RcvID.TV)
				{
					f = gi.Get_TempSV() != 0;
				}
				else if (id == InfoDisp.RcvID.MV)
				{
					f = gi.Get_TempPV() != 0;
				}
				else if (id == InfoDisp.RcvID.LV)
				{
					f = gi.Get_LightSV() != 0;
				}
				else if (id == InfoDisp.RcvID.OV)
				{
					f = gi.Get_HumiSV() != 0;
				}
				else if (id == InfoDisp.RcvID.UV)
				{
					f = gi.Get_HumiPV() != 0;
				}
				else
				{
					f = false;
				}
			}
			else if (mdl == CommForm.ModelType.FLI2000T)
			{
				if (id == InfoDisp.RcvID.TV)
				{
					f = gi.Get_TempSV() != 0;
				}
				else if (id == InfoDisp.RcvID.MV)
				{
					f = gi.Get_TempPV() != 0;
				}
				else if (id == InfoDisp.RcvID.LV)
				{
					f = gi.Get_LightSV() != 0;
				}
				else if (id == InfoDisp.RcvID.IV)
				{
					f = gi.Get_LightPV() != 0;
				}
				else
				{
					f = false;
				}
			}
			else if (mdl == CommForm.ModelType.FLI2000HT)
			{
				if (id == InfoDisp.RcvID.TV)
				{
					f = gi.Get_TempSV() != 0;
				}
				else if (id == InfoDisp.RcvID.MV)
				{
					f = gi.Get_TempPV() != 0;
				}
				else if (id == InfoDisp.RcvID.LV)
				{
					f = gi.Get_LightSV() != 0;
				}
				else if (id == InfoDisp.RcvID.IV)
				{
					f = gi.Get_LightPV() != 0;
				}
				else if (id == InfoDisp.RcvID.OV)
				{
					f = gi.Get_HumiSV() != 0;
				}
				else if (id == InfoDisp.RcvID.UV)
				{
					f = gi.Get_HumiPV() != 0;
				}
				else
				{
					f = false;
				}
			}
			else if (mdl == CommForm.ModelType.LST2000)
			{
				if (id == InfoDisp.RcvID.TV)
				{
					f = gi.Get_TempSV() != 0;
				}
				else if (id == InfoDisp.RcvID.MV)
				{
					f = gi.Get_TempPV() != 0;
				}
				else if (id == InfoDisp.RcvID.LV)
				{
					f = gi.Get_LightSV() != 0;
				}
				else if (id == InfoDisp.RcvID.IV)
				{
					f = gi.Get_LightPV() != 0;
				}
				else if (id == InfoDisp.RcvID.OV)
				{
					f = gi.Get_HumiSV() != 0;
				}
				else if (id == InfoDisp.RcvID.UV)
				{
					f = gi.Get_HumiPV() != 0;
				}
				else if (id == InfoDisp.RcvID.VV)
				{
					f = gi.Get_UVPV() != 0;
				}
				else
				{
					f = false;
				}
			} else if (mdl == CommForm.ModelType.DRC2000)
			 {
			 	if (id == InfoDisp.RcvID.TV)
			 	{
			 		f = gi.Get_TempSV() != 0;
			 	}
			 	else if (id == InfoDisp.RcvID.MV1)
			 	{
			 		f = gi.Get_DRCTempPV1() != 0;
			 	}
			 	else if (id == InfoDisp.RcvID.MV2)
			 	{
			 		f = gi.Get_DRCTempPV2() != 0;
			 	}
			 	else if (id == InfoDisp.RcvID.MV3)
			 	{
			 		f = gi.Get_DRCTempPV3() != 0;
			 	}
			 	else if (id == InfoDisp.RcvID.MV4)
			 	{
			 		f = gi.Get_DRCTempPV4() != 0;
			 	}
			 	else if (id == InfoDisp.RcvID.MV5)
			 	{
			 		f = gi.Get_DRCTempPV5() != 0;
			 	}
			 	else if (id == InfoDisp.RcvID.MV6)
			 	{
			 		f = gi.Get_DRCTempPV6() != 0;
			 	}
			 	else
			 	{
			 		f = false;
			 	}
			 }
			 else
			{
				if (id == InfoDisp.RcvID.TV)
				{
					f = gi.Get_TempSV() != 0;
				}
				else if (id == InfoDisp.RcvID.MV)
				{
					f = gi.Get_TempPV() != 0;
				}
				else
				{
					f = false;
				}
			}

			return f;
		}

		private void  Clear_Grap(Graphics g)
		{
			SolidBrush brs = new SolidBrush(Color.White);

			g.FillRectangle(brs, 0, 0, myGrap.Size.Width, myGrap.Size.Height);
			brs.Dispose();
		}

		/// <summary>
		/// Draws a dashed grid of 12 columns by 10 rows. The solid frame is drawn at width - 1 and
		/// height - 1 so its right and bottom edges fall inside the control.
		/// </summary>
		private void Draw_Axis(Graphics g)
		{
			Pen p1 = new Pen(Color.Black, 1.5f);
			p1.DashStyle=DashStyle.Dash;
			int c;
			int x, y;
			float gap;

			gap = myGrap.Size.Width / 12.0f;
			for (c = 1; c < 12; c++)
			{
				x = (int)(gap * c + 0.5f);
				g.DrawLine(p1, x, 0, x, myGrap.Size.Height);
			}

			gap = myGrap.Size.Height / 10.0f;
			for (c = 0; c <= 10; c++)
			{
				y = (int)(gap * c + 0.5f);
				g.DrawLine(p1, 0, y, myGrap.Size.Width, y);
			}
			Draw_frame(g, 0, 0, myGrap.Size.Width - 1, myGrap.Size.Height - 1);
			p1.Dispose();
		}

		/// <summary>
		/// Plots one series, with TRange * 60 samples spanning the plot width and min to max
		/// spanning its height; an empty or inverted value range is skipped. It walks the log from
		/// the first visible sample xo and draws each unbroken run of enabled samples as its own
		/// polyline, so gaps in the data stay blank.
		/// </summary>
		private void Draw_Grap(InfoDisp.RcvID id, CommForm.ModelType mdl, Graphics g)
		{
			float tSpan = iniFile.grapFormInfo.Get_TRange() * 60.0f;
			float xp = myGrap.Size.Width / tSpan;
			float max = iniFile.grapFormInfo.Get_Max(id, mdl);
			float min = iniFile.grapFormInfo.Get_Min(id, mdl);
			if (max <= min) { return; }
			float span = max - min;
			float yp = myGrap.Size.Height / span;

			int cnt = log.Get_cnt();
			int xo = timeShift.Get_XoTime() * 60;

			// n2 is the first index of the current run, n1 its length, and f1 is true while inside
			// a run. E.g. enabled, enabled, disabled, enabled from xo draws a two-sample line from
			// xo, then a one-sample run from xo + 3 that Draw_Lines skips.
			int n1 = 0;
			int n2 = xo;
			bool f1 = log.Is_Enable(id, n2);
			for (int i = xo; i < cnt; i++)
			{
				if (f1)
				{
					if (log.Is_Enable(id, i))
					{
						n1++;
						f1 = true;
					}
					else
					{
						Draw_Lines(g, (int)id, n2, n1, xo, min, xp, yp);
						n1 = 0;
						f1 = false;
					}
				}
				else
				{
					if (log.Is_Enable(id, i))
					{
						n1++;
						n2 = i;
						f1 = true;
					}
					else
					{
						n1 = 0;
						f1 = false;
					}
				}

			}
			// Closes a run that is still open at the last logged sample.
			if (f1)
			{
				Draw_Lines(g, (int)id, n2, n1, xo, min, xp, yp);
			}
		}
		#region "Draw vertical lines DRC2000"

		// 垂直ラインの座標を入れるリスト
		private List<int> verticalLines = new List<int>();

		// 垂直ラインを追加するメソッド
		public void AddVerticalLine()
		{
			// Stores the current sample count as a marker position. For DRC2000, MyGrap_Paint
			// draws it at that sample's x, so it moves with the time shift like the series do.
			int cnt = log.Get_cnt();
			verticalLines.Add(cnt);
		}

		#endregion
		/// <summary>
		/// Turns samples n to n + cnt - 1 into points: x is the distance in samples from xo times
		/// xp, and y puts min at the bottom and max at the top. E.g. min 0, max 50 and height 400
		/// give yp 8, so a value of 25 lands at y 200.
		/// </summary>
		private void Draw_Lines(Graphics g, int id, int n, int cnt, float xo, float yo, float xp, float yp)
		{
			// DrawLines needs at least two points, so a run of one sample is not drawn.
			if (cnt < 2) { return; }

			InfoDisp.RcvID rid = (InfoDisp.RcvID)id;
			string fmt = InfoDisp.Get_Format(rid);
			// Values of series formatted as F2 are divided by 100 before scaling, matching their
			// two-decimal display.
			float d = (fmt.Equals("F2") == true) ? 100.0f : 1;

			float x, y, y1;
			float h = myGrap.Size.Height;
			PointF[] array = new PointF[cnt];

			int k = 0;
			for (int i = n; i < n + cnt; i++)
			{
				x = (i - xo) * xp;
				y1 = log.valBuff[id][i] / d;
				y = h - (y1 - yo) * yp;
				array[k++] = new PointF(x, y);
			}
			Pen pen = new Pen(InfoDisp.Get_LineColor(rid), 3);
			g.DrawLines(pen, array);
			pen.Dispose();
		}
		private void tm_Tick(object sender, EventArgs e)
		{
			myGrap.Refresh();
		}
		/// <summary>
		/// The grid is always drawn, but series need at least two logged samples. Series ids 0 to
		/// 18 are drawn in order, so a higher id is painted over a lower one where lines cross.
		/// </summary>
		private void MyGrap_Paint(object sender, PaintEventArgs e)
		{
			Graphics g = e.Graphics;
			Clear_Grap(g);
			Draw_Axis(g);
			if (log.Get_cnt() < 2) { return; }
			CommForm.ModelType mdl = CommForm.GetModelType(iniFile.commFormInfo.Get_Unit());
			IniFile.GrapFormInfo gi = iniFile.grapFormInfo;

			for (int i = 0; i <= 18; i++)
			{
				if (Is_DrawGrap((InfoDisp.RcvID)i, mdl, gi) == true)
				{
					Draw_Grap((InfoDisp.RcvID)i, mdl, g);
				}
			}

			if (mdl == CommForm.ModelType.DRC2000)
			{
				foreach (var verticalLine in verticalLines)
				{
					// Uses the same scale as Draw_Grap so each marker lines up with its sample;
					// markers that have scrolled outside the plot width are skipped.
					float tSpan = iniFile.grapFormInfo.Get_TRange() * 60.0f;
					float width = myGrap.Size.Width;
					float xp = width / tSpan;

					int xo = timeShift.Get_XoTime() * 60;

					// 直線を引くx位置を計算
					int xPosition = (int)((verticalLine - xo) * xp);

					// 直線を引く
					if (xPosition >= 0 && xPosition <= width)
					{
						g.DrawLine(Pens.Red, xPosition, 0, xPosition, myGrap.Height);
					}
				}
			}

		}

		private void Mouse_Down(object sender, MouseEventArgs e)
		{
			timeShift.Mouse_Down(e.X);
		}
		private void Mouse_Up(object sender, MouseEventArgs e)
		{
			timeShift.Mouse_Up();
		}
		/// <summary>
		/// When TimeShift reports that a drag changed the shift, the whole panel is refreshed along
		/// with the plot, so the time labels drawn on the panel move together with the series.
		/// </summary>
		private void Mouse_Move(object sender, MouseEventArgs e)
		{
			if (timeShift.Mouse_Move(e.X, myGrap.Width) == true)
			{
				this.Refresh();
			}
		}

	}
	/// <summary>
	/// IsDecimal returns true when the value has a nonzero fractional part, e.g. 2.5 or -2.5, and
	/// false for whole numbers.
	/// </summary>
	public sealed class Validation
	{
		public static bool IsDecimal(double dValue)
		{
			if (dValue - Math.Floor(dValue) != 0) { return true; }
			return false;
		}
		public static bool IsDecimal(float fValue)
		{
			if (fValue - Math.Floor(fValue) != 0) { return true; }
			return false;
		}

	}

}
