/*
 * Builds a fixed-size, centred alarm dialog with a red heading, the date and time at which the
 * dialog was built, and a wide button that shows the message followed by the alarm text in square
 * brackets. After construction, show_msg can replace the message without changing the timestamp.
 * The OK button closes the form.
 */
namespace ESMon2026
{
	internal class AlarmForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Unlike the other controls, this button is kept as a field so that show_msg can rewrite
		/// its text later. It has no Click handler, so it works only as a large display area.
		/// </summary>
		private System.Windows.Forms.Button msgBtn;
		public AlarmForm(string msg, string alarm)
		{
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;

			int w = 360;
			int h = 190;

			this.Size = new System.Drawing.Size(w, h);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;


			this.Text = "アラーム";
			this.Icon = ESMon2026.Properties.Resources.epmon128;



			System.Windows.Forms.Label Label1 = new System.Windows.Forms.Label();
			Label1.Size = new System.Drawing.Size(200, 36);
			Label1.Location = new System.Drawing.Point(25, 14);
			Label1.Font = new System.Drawing.Font("MS Gothic", 18, System.Drawing.FontStyle.Bold);
			Label1.ForeColor = System.Drawing.Color.Red;
			Label1.Text = "アラーム発生";		
			this.Controls.Add( Label1 );

 
			// The date and time labels both come from this one string, so they always show the
			// same instant; its fixed format gives a ten-character date in every culture.
			string dt = System.DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss");

			System.Windows.Forms.Label Label2 = new System.Windows.Forms.Label();
			Label2.Size = new System.Drawing.Size(180, 20);
			Label2.Location = new System.Drawing.Point(240, 5);
			Label2.Font = new System.Drawing.Font("MS Gothic", 10);
			Label2.ForeColor = System.Drawing.Color.Black;
			// Takes the first ten characters as the date and everything from index 11 on as the
			// time.
			Label2.Text = dt.Substring(0, 10);
			this.Controls.Add( Label2 );


			System.Windows.Forms.Label Label3 = new System.Windows.Forms.Label();
			Label3.Size = new System.Drawing.Size(180, 20);
			Label3.Location = new System.Drawing.Point(240, 25);
			Label3.Font = new System.Drawing.Font("MS Gothic", 10);
			Label3.ForeColor = System.Drawing.Color.Black;

			int len = dt.Length;
			// The "yyyy/MM/dd HH:mm:ss" string is 19 characters long, so this takes the 8
			// characters from index 11, for example "14:05:09". Index 10 is the space between the
			// date and the time.
			Label3.Text = dt.Substring(11,(len-11));
			this.Controls.Add( Label3 );

			msgBtn = new System.Windows.Forms.Button();
			msgBtn.Size =new System.Drawing.Size(330, 60);
			msgBtn.Location = new System.Drawing.Point(10, 50);
			msgBtn.Font = new System.Drawing.Font("MS Gothic", 12);
			msgBtn.ForeColor = System.Drawing.Color.Black;

			// For example, msg "Overheat" and alarm "3" give "Overheat[3]".
			msgBtn.Text = msg + "[" + alarm + "]";

			this.Controls.Add( msgBtn );








			System.Windows.Forms.Button btn = new System.Windows.Forms.Button();
			btn.Size = new System.Drawing.Size(60, 30);
			btn.Location = new System.Drawing.Point(140, 120);
			btn.Font = new System.Drawing.Font("MS Gothic", 12);
			btn.ForeColor = System.Drawing.Color.Black;
			btn.Text = "OK";
			btn.Click += new System.EventHandler(this.Click_OK);
			this.Controls.Add( btn );




		}

		private void Click_OK(System.Object sender, System.EventArgs e)
		{
			this.Close();
		}
		/// <summary>
		/// Replaces only the message text. The date and time labels keep the moment the form was
		/// constructed. This relies on the constructor having already created msgBtn.
		/// </summary>
		public void show_msg(string msg, string alarm)
		{
			msgBtn.Text = msg + "[" + alarm + "]";
		}
	}
}
