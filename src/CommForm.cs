/*
 * Shows a small settings dialog with three drop-down lists: serial port, baud rate and device
 * model. The lists are filled from the caller's port list and from fixed tables, and are
 * preselected from values stored in the IniFile's commFormInfo. Apply writes the selections back
 * to commFormInfo, records the chosen model and raises RefreshEvent so the owner can act on the
 * new settings; the other button only closes the dialog. The static helpers convert between
 * ModelType values and the model name strings used in the list and in the stored settings.
 * Set_ComboEna lets the owner lock or unlock the lists and Apply together.
 */
namespace ESMon2026
{
	internal class CommForm : System.Windows.Forms.Form
	{
		private string[] lblText;
		private string[] btnText;
		private System.Windows.Forms.Label[] myLabel;
		private System.Windows.Forms.ComboBox[] myComb;
		private System.Windows.Forms.Button[] myBtn;

		private IniFile iniFile;
		private string[] PortList;

		public const string DRC2000 = "DRC-2000";
		public const string KCL2000AW = "KCL-2000A/W";
		public const string FLI2000A = "FLI-2000A/2010A";
		public const string FLI2000H = "FLI-2000H/2010H";
		public const string FLI2000T = "FLI-2000T/2010T";
		public const string FLI2000HT = "FLI-2000HT/2010HT";
		public const string LST2000 = "LST-2000/2010";
		public const string NCB_NTB_PCC = "NCB/NTB/PCC";

		private string selectModel;


		public enum ModelType
		{	
			KCL2000AW = 0, 
			FLI2000A, 
			FLI2000H,
			FLI2000T,
			FLI2000HT,
			LST2000,
			NCB_NTB_PCC,
			DRC2000,
			ModelNum
		}

		public delegate void RefreshEventHandler(object sender, System.EventArgs e);
		public event RefreshEventHandler RefreshEvent;

		/// <summary>
		/// The order matches ModelType, so a ModelType's numeric value is the index of its name
		/// here and in the model combo box (KCL2000AW is 0, DRC2000 is 7).
		/// </summary>
		private string[] modelName = {KCL2000AW, FLI2000A, FLI2000H, FLI2000T, FLI2000HT, LST2000, NCB_NTB_PCC, DRC2000 };


		public const int bps115200 = 115200;
		public const int bps38400 = 38400;
		public const int bps19200 = 19200;
		public const int bps9600 = 9600;
		public const int bps4800 = 4800;
		public const int bps2400 = 2400;
		public const int bps1200 = 1200;

		/// <summary>
		/// Combo item i is baud[i].ToString(), so on Apply the selected index maps straight back to
		/// the rate.
		/// </summary>
		private int[] baud = { bps115200, bps38400, bps19200, bps9600, bps4800, bps2400, bps1200};

		/// <summary>
		/// There are three label/combo rows (port, speed, model) and two buttons (close, apply).
		/// Code throughout relies on this index order.
		/// </summary>
		private static int myCombCnt = 3;
		private static int myBtnCnt = 2;



		public CommForm(IniFile iniFile, string[] portList, bool cmbEna)
		{


			this.iniFile = iniFile;
			PortList = portList;
			baud = new int[] { bps115200, bps38400, bps19200, bps9600, bps4800, bps2400, bps1200 };


			this.MaximizeBox   = false;
			this.MinimizeBox   = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			// Restores the position saved in the settings.
			this.Location      = new System.Drawing.Point(iniFile.commFormInfo.Get_Left(), iniFile.commFormInfo.Get_Top() );
			this.Size          = new System.Drawing.Size( 280, 200 ); 
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;

			this.Text          = "通信設定";
			this.Icon = ESMon2026.Properties.Resources.epmon128;

			lblText = new string[] { "通信ポート", "通信速度", "装置" };
			btnText = new string[] { "閉じる", "適用"};


			myLabel = new System.Windows.Forms.Label[myCombCnt];
			myComb = new System.Windows.Forms.ComboBox[myCombCnt];
			myBtn = new System.Windows.Forms.Button[myBtnCnt];


			System.Drawing.Font fnt = new System.Drawing.Font("Arial", 13);
			int i, n;


			for(i=0; i<myCombCnt; i++)
			{
				myLabel[i] = new System.Windows.Forms.Label();
				myLabel[i].Text = lblText[i];
				myLabel[i].TextAlign = System.Drawing.ContentAlignment.MiddleRight;
				myLabel[i].Font = fnt;
				// Rows are 30 pixels apart, so y is 10, 40 and 70.
				myLabel[i].Location = new System.Drawing.Point(  1 , 10 + i*30);
				this.Controls.Add( myLabel[i] );

				myComb[i] = new System.Windows.Forms.ComboBox();
				myComb[i].Location = new System.Drawing.Point( 120, 10 + i*30);
				// Only listed items can be chosen: Apply reads SelectedIndex, never typed text.
				myComb[i].DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
				myComb[i].Enabled = cmbEna;
				this.Controls.Add( myComb[i] );
				myComb[i].Items.Clear();
			}




			// If the saved port is not in the list, n stays -1. If the port appears more than
			// once, the last match wins.
			n = -1;
			string port = iniFile.commFormInfo.Get_Port();
			for(i=0; i<portList.Length; i++)
			{
				myComb[0].Items.Add(PortList[i]);
				if(portList[i].Equals(port))
				{
					n = i;
				}
			}

			if(n != -1)
			{
				myComb[0].SelectedIndex = n;
			}
			else
			{
				// With an empty port list nothing is selected and SelectedIndex stays -1, which
				// Apply checks before writing a port.
				if(myComb[0].Items.Count > 0)
				{
					myComb[0].SelectedIndex = 0;
				}
			}



			n = -1;
			int bd = iniFile.commFormInfo.Get_Boud();
			for(i=0; i<baud.Length; i++)
			{
				myComb[1].Items.Add( baud[i].ToString() );
				if(bd == baud[i])
				{
					n = i;
				}
			}
			if(n != -1)
			{
				myComb[1].SelectedIndex = n;
			}
			else
			{
				// Index 2 is 19200 bps, which is used when the saved rate is not one of the seven
				// offered.
				myComb[1].SelectedIndex = 2;
			}


			n = -1;
			string unt = iniFile.commFormInfo.Get_Unit();
			for(i=0; i<modelName.Length; i++)
			{
				myComb[2].Items.Add(modelName[i]);
				if(modelName[i].Equals(unt))
				{ 
					n = i;
				}
			}

			if(n != -1)
			{
				myComb[2].SelectedIndex = n;
				selectModel = modelName[n];
			}
			else
			{
				// An unrecognised saved model falls back to KCL-2000A/W at index 0.
				myComb[2].SelectedIndex = 0;
				selectModel = modelName[0];
			}


			System.EventHandler eh = new System.EventHandler(Btn_Click);
			for(i=0; i<myBtnCnt; i++)
			{
				myBtn[i] = new System.Windows.Forms.Button();
				myBtn[i].Text = btnText[i];

				// Only Apply (index 1) follows cmbEna. The close button is always enabled, so the
				// dialog can always be dismissed.
				if(i == 1)
				{
					myBtn[i].Enabled = cmbEna;
				}

				myBtn[i].Location = new System.Drawing.Point(40 + i*100, 120);
				myBtn[i].Click += eh;	
				this.Controls.Add( myBtn[i] );
			}


		}//End of constructor ///////////////////////////////////////////////////////////////////////



		

		/// <summary>
		/// Finds out which button was pressed by comparing sender.ToString() with
		/// "System.Windows.Forms.Button, Text: " plus each caption. The entries in btnText must
		/// therefore stay identical to the button texts.
		/// </summary>
		private void Btn_Click(System.Object sender, System.EventArgs e)
		{
			string bs0 = "System.Windows.Forms.Button, Text: " + btnText[0];
			string bs1 = "System.Windows.Forms.Button, Text: " + btnText[1];

			string ss;
			ss = sender.ToString();


			if( ss.Equals(bs0))
			{
				this.Close();
			}
			else if( ss.Equals(bs1))
			{
				int n;
				n = myComb[0].SelectedIndex;
				// The port is written only when one is selected. Speed and model always have a
				// selection, because the constructor sets one for each.
				if(n >= 0)
				{
					iniFile.commFormInfo.Set_Port(PortList[n]);
				}
				iniFile.commFormInfo.Set_Boud(baud[myComb[1].SelectedIndex]);

				iniFile.commFormInfo.Set_Unit(modelName[myComb[2].SelectedIndex]);
				selectModel = modelName[myComb[2].SelectedIndex];

				// Raised after the new values are stored in commFormInfo, so handlers read the
				// updated settings.
				this.RefreshEvent( this, new System.EventArgs() );
			}
		}

		/// <summary>
		/// Any value without its own branch, including ModelNum, falls through to NCB/NTB/PCC.
		/// </summary>
		public static string Get_ModelName(ModelType mdl)
		{

			if(mdl == ModelType.DRC2000)       return DRC2000;
			else if(mdl == ModelType.KCL2000AW)    return KCL2000AW;
			else if(mdl == ModelType.FLI2000A)     return FLI2000A;
			else if(mdl == ModelType.FLI2000H)     return FLI2000H;
			else if(mdl == ModelType.FLI2000T)     return FLI2000T;
			else if(mdl == ModelType.FLI2000HT)    return FLI2000HT;
			else if(mdl == ModelType.LST2000)      return LST2000;
			else                                   return NCB_NTB_PCC; 
		}



		/// <summary>
		/// Uses an exact, case-sensitive match. Any string that matches none of the seven names
		/// maps to NCB_NTB_PCC, and so does that model's own name.
		/// </summary>
		public static ModelType GetModelType(string ss)
		{
			if( ss.Equals(Get_ModelName(ModelType.DRC2000) ) )          return ModelType.DRC2000;
			else if( ss.Equals(Get_ModelName(ModelType.KCL2000AW) ) )   return ModelType.KCL2000AW;
			else if( ss.Equals(Get_ModelName(ModelType.FLI2000A)  ) )   return ModelType.FLI2000A;
			else if( ss.Equals(Get_ModelName(ModelType.FLI2000H)  ) )   return ModelType.FLI2000H;
			else if( ss.Equals(Get_ModelName(ModelType.FLI2000T)  ) )   return ModelType.FLI2000T;
			else if( ss.Equals(Get_ModelName(ModelType.FLI2000HT) ) )   return ModelType.FLI2000HT;
			else if( ss.Equals(Get_ModelName(ModelType.LST2000)   ) )   return ModelType.LST2000;
			else                                                        return ModelType.NCB_NTB_PCC;

		}

		/// <summary>
		/// Returns the model chosen at construction or at the last Apply, not the live combo
		/// selection.
		/// </summary>
		public string Get_selectModel()
		{
			return selectModel;
		}

		public void Set_ComboEna(bool ena)
		{
			for(int i=0; i<myCombCnt; i++)
			{
				myComb[i].Enabled = ena;
				// myBtn[1] is Apply. It is toggled inside the combo loop only when i is 1, so it
				// follows the same flag as the lists.
				if(i == 1)
				{
					myBtn[i].Enabled = ena;
				}
			}

		}


	}
}
