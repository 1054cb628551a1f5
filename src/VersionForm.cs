/*
 * Builds the about box entirely in code: a fixed-size window holding a bold title label, a version
 * label and a close button at fixed coordinates. It is placed either at the stored versionForInfo
 * position or centred on screen.
 */
namespace ESMon2026
{
	/// <summary>
	/// About box: the program's name and the assembly's version. It takes its place from
	/// iniFile.versionForInfo and is centred while that place is negative.
	/// </summary>
	internal class VersionForm : System.Windows.Forms.Form
	{
		public VersionForm(IniFile iniFile, StatusMangger stat)
		{
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			int left = iniFile.versionForInfo.Get_Left();
			int top = iniFile.versionForInfo.Get_Top();
			// A negative value in either coordinate means centre, so the default -1,-1 centres the
			// box, while a stored 0,0 is placed manually at the screen corner.
			if (left < 0 || top < 0)
			{
				this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			}
			else
			{
				this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
				this.Location = new System.Drawing.Point(left, top);
			}
			// The size is fixed here; FixedSingle with both boxes disabled keeps the user from
			// changing it.
			this.Size = new System.Drawing.Size(300, 170);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;

			this.Text = "バージョン情報";
			this.Icon = ESMon2026.Properties.Resources.epmon128;

			System.Windows.Forms.Label Label1 = new System.Windows.Forms.Label();
			Label1.Size = new System.Drawing.Size(260, 30);
			Label1.Location = new System.Drawing.Point(20, 15);
			Label1.Font = new System.Drawing.Font("Arial", 16, System.Drawing.FontStyle.Bold);
			Label1.Text = "ESMon2026";
			this.Controls.Add( Label1 );

			System.Windows.Forms.Label Label2 = new System.Windows.Forms.Label();
			Label2.Size = new System.Drawing.Size(260, 20);
			Label2.Location = new System.Drawing.Point(20, 50);
			Label2.Font = new System.Drawing.Font("Arial", 10);
			// Reads the version from the running assembly at construction, so this text follows
			// the build without any edit here.
			Label2.Text = "Version " + typeof(VersionForm).Assembly.GetName().Version.ToString();
			this.Controls.Add( Label2 );

			System.Windows.Forms.Button btn = new System.Windows.Forms.Button();
			btn.Size = new System.Drawing.Size(80, 28);
			btn.Location = new System.Drawing.Point(105, 90);
			btn.Text = "閉じる";
			btn.Click += new System.EventHandler(this.Click_Close);
			this.Controls.Add( btn );
		}

		/// <summary>
		/// Only closes the window; no dialog result is set.
		/// </summary>
		private void Click_Close(System.Object sender, System.EventArgs e)
		{
			this.Close();
		}
	}
}
