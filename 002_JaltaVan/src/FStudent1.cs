/*
 * Builds a promotion roster by moving students from the previous year's table into the current
 * year's table. On load it takes the login array passed in Tag and derives the current year and
 * the year before it. It then fills the left grid (previous year), the right grid (current year)
 * and an empty middle grid of pasted moves. Rows reach either roster from an Excel sheet through a
 * two-click open-then-read button, or for the current year from a pasted list that button1
 * applies. The two save buttons then write every Added or Modified row back as insert or update
 * statements.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;
using System.Data;
using System.Data.SqlClient;
using Excel = Microsoft.Office.Interop.Excel;

namespace JaltaVan
{
	public class FStudent1 : System.Windows.Forms.Form
	{
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Holds one pair of table name and select text for service1.selectdataset. Both refresh
		/// methods overwrite this single entry, and their callers then read a table named "student"
		/// from the result.
		/// </summary>
		private string[][] adrcommand=new string[1][];
		/// <summary>
		/// dataSet1 is the previous-year roster, dataSet2 the current-year roster, and dataSet3 the
		/// pasted moves. dataSet is only a working alias that mber_data and dls_data point at one
		/// of the two rosters.
		/// </summary>
		private System.Data.DataSet dataSet,dataSet1,dataSet2,dataSet3;
		private string drcommand,config,excelpath,yyear;
		/// <summary>
		/// Login array received through Tag. Indexes 1 and 3 build every table name, and index 4
		/// must start with a four-digit year. Index 9 is filled on load with that year, and index 5
		/// is set to "Login" when the form opens without Tag.
		/// </summary>
		private string[] userinfo = new string[11];
		private JaltaVan.Service.Service service1 = new JaltaVan.Service.Service();
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.ComboBox comboBox2;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.ComboBox comboBox1;
		private System.Windows.Forms.DataGrid dataGrid1;
		private System.Windows.Forms.DataGrid dataGrid2;
		private System.Windows.Forms.DataGrid dataGrid3;
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.ComboBox comboBox3;
		private System.Windows.Forms.Button button2;
		private System.Windows.Forms.Button button3;
		private System.Windows.Forms.Button button6;
		private System.Windows.Forms.Button button4;
		private System.Windows.Forms.Button button5;
		private System.Windows.Forms.CheckBox checkBox1;
		private object answer;

		/// <summary>
		/// Shared between the two clicks of button4 or button5: the first click creates app and
		/// opens the workbook, and the second click reads the active sheet and quits app. Closing
		/// the form also quits it.
		/// </summary>
		private Microsoft.Office.Interop.Excel._Application app;
		private Microsoft.Office.Interop.Excel.Workbooks workbooks;
		private Microsoft.Office.Interop.Excel._Workbook workbook;
		private Microsoft.Office.Interop.Excel._Worksheet worksheet;

		public FStudent1()
		{
			InitializeComponent();
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null)  components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FStudent1));
            this.panel2 = new System.Windows.Forms.Panel();
            this.label2 = new System.Windows.Forms.Label();
            this.comboBox2 = new System.Windows.Forms.ComboBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.label1 = new System.Windows.Forms.Label();
            this.comboBox1 = new System.Windows.Forms.ComboBox();
            this.dataGrid1 = new System.Windows.Forms.DataGrid();
            this.dataGrid2 = new System.Windows.Forms.DataGrid();
            this.dataGrid3 = new System.Windows.Forms.DataGrid();
            this.button1 = new System.Windows.Forms.Button();
            this.comboBox3 = new System.Windows.Forms.ComboBox();
            this.button2 = new System.Windows.Forms.Button();
            this.button3 = new System.Windows.Forms.Button();
            this.button6 = new System.Windows.Forms.Button();
            this.button4 = new System.Windows.Forms.Button();
            this.button5 = new System.Windows.Forms.Button();
            this.checkBox1 = new System.Windows.Forms.CheckBox();
            this.panel2.SuspendLayout();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGrid1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGrid2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGrid3)).BeginInit();
            this.SuspendLayout();
            // 
            // panel2
            // 
            this.panel2.BackColor = System.Drawing.Color.Transparent;
            this.panel2.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("panel2.BackgroundImage")));
            this.panel2.Controls.Add(this.label2);
            this.panel2.Location = new System.Drawing.Point(800, 12);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(244, 36);
            this.panel2.TabIndex = 130;
            // 
            // label2
            // 
            this.label2.BackColor = System.Drawing.Color.Transparent;
            this.label2.Font = new System.Drawing.Font("굴림", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.Location = new System.Drawing.Point(60, 8);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(120, 21);
            this.label2.TabIndex = 64;
            this.label2.Text = "년도";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // comboBox2
            // 
            this.comboBox2.Enabled = false;
            this.comboBox2.Font = new System.Drawing.Font("굴림", 11F);
            this.comboBox2.ItemHeight = 15;
            this.comboBox2.Location = new System.Drawing.Point(528, 60);
            this.comboBox2.Name = "comboBox2";
            this.comboBox2.Size = new System.Drawing.Size(80, 23);
            this.comboBox2.TabIndex = 62;
            this.comboBox2.Text = "comboBox1";
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.Transparent;
            this.panel1.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("panel1.BackgroundImage")));
            this.panel1.Controls.Add(this.label1);
            this.panel1.Location = new System.Drawing.Point(44, 12);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(244, 36);
            this.panel1.TabIndex = 131;
            // 
            // label1
            // 
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.Font = new System.Drawing.Font("굴림", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(68, 8);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(120, 21);
            this.label1.TabIndex = 64;
            this.label1.Text = "년도";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // comboBox1
            // 
            this.comboBox1.Enabled = false;
            this.comboBox1.Font = new System.Drawing.Font("굴림", 11F);
            this.comboBox1.ItemHeight = 15;
            this.comboBox1.Location = new System.Drawing.Point(444, 60);
            this.comboBox1.Name = "comboBox1";
            this.comboBox1.Size = new System.Drawing.Size(80, 23);
            this.comboBox1.TabIndex = 62;
            this.comboBox1.Text = "comboBox1";
            // 
            // dataGrid1
            // 
            this.dataGrid1.AllowDrop = true;
            this.dataGrid1.CaptionVisible = false;
            this.dataGrid1.DataMember = "";
            this.dataGrid1.HeaderForeColor = System.Drawing.SystemColors.ControlText;
            this.dataGrid1.Location = new System.Drawing.Point(8, 104);
            this.dataGrid1.Name = "dataGrid1";
            this.dataGrid1.ReadOnly = true;
            this.dataGrid1.RowHeaderWidth = 15;
            this.dataGrid1.Size = new System.Drawing.Size(396, 504);
            this.dataGrid1.TabIndex = 132;
            this.dataGrid1.MouseEnter += new System.EventHandler(this.FStudent1_MouseEnter);
            // 
            // dataGrid2
            // 
            this.dataGrid2.AllowDrop = true;
            this.dataGrid2.CaptionVisible = false;
            this.dataGrid2.DataMember = "";
            this.dataGrid2.HeaderForeColor = System.Drawing.SystemColors.ControlText;
            this.dataGrid2.Location = new System.Drawing.Point(756, 104);
            this.dataGrid2.Name = "dataGrid2";
            this.dataGrid2.ReadOnly = true;
            this.dataGrid2.RowHeaderWidth = 15;
            this.dataGrid2.Size = new System.Drawing.Size(396, 504);
            this.dataGrid2.TabIndex = 133;
            this.dataGrid2.MouseEnter += new System.EventHandler(this.FStudent1_MouseEnter);
            // 
            // dataGrid3
            // 
            this.dataGrid3.AllowDrop = true;
            this.dataGrid3.CaptionVisible = false;
            this.dataGrid3.DataMember = "";
            this.dataGrid3.HeaderForeColor = System.Drawing.SystemColors.ControlText;
            this.dataGrid3.Location = new System.Drawing.Point(448, 160);
            this.dataGrid3.Name = "dataGrid3";
            this.dataGrid3.ReadOnly = true;
            this.dataGrid3.RowHeaderWidth = 15;
            this.dataGrid3.Size = new System.Drawing.Size(260, 412);
            this.dataGrid3.TabIndex = 134;
            this.dataGrid3.MouseEnter += new System.EventHandler(this.FStudent1_MouseEnter);
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(620, 128);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(84, 26);
            this.button1.TabIndex = 135;
            this.button1.Text = "적용->";
            this.button1.Visible = false;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // comboBox3
            // 
            this.comboBox3.Font = new System.Drawing.Font("굴림", 11F);
            this.comboBox3.Items.AddRange(new object[] {
            "학번 기준 Update",
            "code 기준 Update",
            "기존 자료 삭제"});
            this.comboBox3.Location = new System.Drawing.Point(924, 72);
            this.comboBox3.Name = "comboBox3";
            this.comboBox3.Size = new System.Drawing.Size(136, 23);
            this.comboBox3.TabIndex = 136;
            this.comboBox3.Text = "comboBox3";
            this.comboBox3.Visible = false;
            // 
            // button2
            // 
            this.button2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(192)))));
            this.button2.Font = new System.Drawing.Font("굴림", 9F);
            this.button2.ForeColor = System.Drawing.Color.Blue;
            this.button2.Location = new System.Drawing.Point(452, 128);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(88, 26);
            this.button2.TabIndex = 137;
            this.button2.Text = "붙여넣기";
            this.button2.Visible = false;
            this.button2.Click += new System.EventHandler(this.button2_Click);
            // 
            // button3
            // 
            this.button3.Location = new System.Drawing.Point(1064, 72);
            this.button3.Name = "button3";
            this.button3.Size = new System.Drawing.Size(84, 26);
            this.button3.TabIndex = 138;
            this.button3.Text = "기준파일로";
            this.button3.Click += new System.EventHandler(this.button3_Click);
            // 
            // button6
            // 
            this.button6.Location = new System.Drawing.Point(316, 72);
            this.button6.Name = "button6";
            this.button6.Size = new System.Drawing.Size(84, 26);
            this.button6.TabIndex = 141;
            this.button6.Text = "기준파일로";
            this.button6.Click += new System.EventHandler(this.button6_Click);
            // 
            // button4
            // 
            this.button4.Image = ((System.Drawing.Image)(resources.GetObject("button4.Image")));
            this.button4.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.button4.Location = new System.Drawing.Point(8, 72);
            this.button4.Name = "button4";
            this.button4.Size = new System.Drawing.Size(92, 26);
            this.button4.TabIndex = 143;
            this.button4.Text = "명렬File<-";
            this.button4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.button4.Click += new System.EventHandler(this.button4_Click);
            // 
            // button5
            // 
            this.button5.Image = ((System.Drawing.Image)(resources.GetObject("button5.Image")));
            this.button5.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.button5.Location = new System.Drawing.Point(760, 72);
            this.button5.Name = "button5";
            this.button5.Size = new System.Drawing.Size(92, 26);
            this.button5.TabIndex = 144;
            this.button5.Text = "명렬File<-";
            this.button5.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.button5.Click += new System.EventHandler(this.button5_Click);
            // 
            // checkBox1
            // 
            this.checkBox1.Location = new System.Drawing.Point(856, 72);
            this.checkBox1.Name = "checkBox1";
            this.checkBox1.Size = new System.Drawing.Size(56, 24);
            this.checkBox1.TabIndex = 145;
            this.checkBox1.Text = "->16";
            // 
            // FStudent1
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
            this.ClientSize = new System.Drawing.Size(1160, 614);
            this.Controls.Add(this.checkBox1);
            this.Controls.Add(this.button5);
            this.Controls.Add(this.button4);
            this.Controls.Add(this.button6);
            this.Controls.Add(this.button3);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.comboBox3);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.dataGrid3);
            this.Controls.Add(this.dataGrid2);
            this.Controls.Add(this.dataGrid1);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.comboBox1);
            this.Controls.Add(this.comboBox2);
            this.Name = "FStudent1";
            this.Text = "FStudent_진급처리";
            this.Closing += new System.ComponentModel.CancelEventHandler(this.FStudent1_Closing);
            this.Load += new System.EventHandler(this.FStudent1_Load);
            this.MouseEnter += new System.EventHandler(this.FStudent1_MouseEnter);
            this.panel2.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dataGrid1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGrid2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGrid3)).EndInit();
            this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Without a Tag the form hands userinfo back to the active form with index 5 set to
		/// "Login" and closes at once. Otherwise the grids are loaded in a fixed order after
		/// dataSet3 exists.
		/// </summary>
		private void FStudent1_Load(object sender, System.EventArgs e)
		{
			// The refresh methods write into adrcommand[0][0] and [0][1], so this inner array must
			// exist before they run.
			adrcommand[0]=new string[]{"",""};
			if(Tag==null){
				userinfo[5]="Login";Hide();
				if(ActiveForm!=null){
					ActiveForm.Tag=userinfo;
					ActiveForm.Refresh();
				}
				Close();return;
			}else{
				userinfo=(string[])Tag;
				Tag=null;
			}
			// If the first four characters of userinfo[4] are not digits, int.Parse on the yyear
			// line throws and loading stops.
			userinfo[9]=userinfo[4].Substring(0,4);
			label2.Text=userinfo[9]+" 년도";
			yyear=(int.Parse(userinfo[9])-1).ToString();
			label1.Text=yyear+" 년도";
			config=userinfo[1]+"_"+userinfo[3]+"_config";
			// dataSet3 must exist before dataGrid3_refresh binds it and before button2 adds pasted
			// rows to it.
			mk_dataset3();
			Cursor=Cursors.WaitCursor;
			dataGrid1_refresh();
			dataGrid2_refresh();
			dataGrid3_refresh();
			Cursor=Cursors.Default;


			
		}

		private void FStudent1_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if(app != null) app.Quit();
		}

		/// <summary>
		/// The three columns are old id, name and new id, in that order. button1_Click reads them
		/// by index 0, 1 and 2.
		/// </summary>
		private void mk_dataset3(){
			dataSet3 = new System.Data.DataSet();
			dataSet3.Tables.Add("move");
			dataSet3.Tables["move"].Columns.Add("id21");
			dataSet3.Tables["move"].Columns.Add("name");
			dataSet3.Tables["move"].Columns.Add("id22");
		}
		private void  mk_dataset1()
		{
			dataSet1 = new System.Data.DataSet();
			dataSet1.Tables.Add("student");
			dataSet1.Tables["student"].Columns.Add("id1");
			dataSet1.Tables["student"].Columns.Add("id2");
			dataSet1.Tables["student"].Columns.Add("name");
			dataSet1.Tables["student"].Columns.Add("part1");
			dataSet1.Tables["student"].Columns.Add("part2");
			dataSet1.Tables["student"].Columns.Add("part3");
			dataSet1.Tables["student"].Columns.Add("image");
			dataSet1.Tables["student"].Columns.Add("part4");
			dataSet1.Tables["student"].Columns.Add("memo1");
			dataSet1.Tables["student"].Columns.Add("mobile");
			dataSet1.Tables["student"].Columns.Add("mail");
			dataSet1.Tables["student"].Columns.Add("tel1");
			dataSet1.Tables["student"].Columns.Add("tel2");
		}

		private void  mk_dataset2()
		{
			dataSet2 = new System.Data.DataSet();
			dataSet2.Tables.Add("student");
			dataSet2.Tables["student"].Columns.Add("id1");
			dataSet2.Tables["student"].Columns.Add("id2");
			dataSet2.Tables["student"].Columns.Add("name");
			dataSet2.Tables["student"].Columns.Add("part1");
			dataSet2.Tables["student"].Columns.Add("part2");
			dataSet2.Tables["student"].Columns.Add("part3");
			dataSet2.Tables["student"].Columns.Add("image");
			dataSet2.Tables["student"].Columns.Add("part4");
			dataSet2.Tables["student"].Columns.Add("memo1");
			dataSet2.Tables["student"].Columns.Add("mobile");
			dataSet2.Tables["student"].Columns.Add("mail");
			dataSet2.Tables["student"].Columns.Add("tel1");
			dataSet2.Tables["student"].Columns.Add("tel2");

		}

		/// <summary>
		/// Loads the previous-year table sorted by id2 and makes id2 the primary key, so
		/// Rows.Find(id2) works in button1_Click and in the Excel imports. On failure
		/// Net_Error_Message may create the missing table, and an empty roster is shown instead.
		/// </summary>
		private void dataGrid1_refresh()
		{
			string sttable;
			
			sttable=userinfo[1]+"_"+userinfo[3]+"_student_"+yyear;
			// The grid is unbound before dataSet1 is replaced, so it never displays a dataset that
			// is being swapped out.
			dataGrid1.SetDataBinding(null, null);
			dataSet1 = new DataSet();
			DataColumn[] PrimaryKeyColumns=new DataColumn[1];
			adrcommand[0][0]="student";
			adrcommand[0][1]="select id1,id2,name,part1,part2,part3,image,part4,memo1,mobile,mail,tel1,tel2 from "+sttable;
			adrcommand[0][1]+=" order by id2";
			try{
				dataSet1=service1.selectdataset(adrcommand);
			}catch(Exception er){
				Net_Error_Message(er,"dataGrid1_refresh");
				mk_dataset1();
			}
			// Setting the key throws if the result has no "student" table or contains duplicate
			// id2 values.
			PrimaryKeyColumns[0]=dataSet1.Tables["student"].Columns["id2"];
			dataSet1.Tables["student"].PrimaryKey=PrimaryKeyColumns;
			dataGrid1.SetDataBinding(dataSet1, "student");
			// 읽기 전용 표: 빈 표에 새 행이 없어야 Mono의 DataGrid가 포커스를 받을 수 있다
			((DataView)((CurrencyManager)dataGrid1.BindingContext[dataSet1,"student"]).List).AllowNew=false;
		}

		private void dataGrid3_refresh()
		{
			dataGrid3.SetDataBinding(dataSet3, "move");
			((DataView)((CurrencyManager)dataGrid3.BindingContext[dataSet3,"move"]).List).AllowNew=false;
		}

		/// <summary>
		/// Same load for the current-year table. Here any error is swallowed without a message and
		/// no table is created; an empty roster is shown.
		/// </summary>
		private void dataGrid2_refresh()
		{
			string sttable;
			
			sttable=userinfo[1]+"_"+userinfo[3]+"_student_"+userinfo[9];
			dataGrid2.SetDataBinding(null, null);
			dataSet2 = new DataSet();
			DataColumn[] PrimaryKeyColumns=new DataColumn[1];
			adrcommand[0][0]="student";
			adrcommand[0][1]="select id1,id2,name,part1,part2,part3,image,part4,memo1,mobile,mail,tel1,tel2 from "+sttable;
			adrcommand[0][1]+=" order by id2";
			try {
				dataSet2=service1.selectdataset(adrcommand);
			}catch{
				mk_dataset2();
			}
			PrimaryKeyColumns[0]=dataSet2.Tables["student"].Columns["id2"];
			dataSet2.Tables["student"].PrimaryKey=PrimaryKeyColumns;
			dataGrid2.SetDataBinding(dataSet2, "student");
			((DataView)((CurrencyManager)dataGrid2.BindingContext[dataSet2,"student"]).List).AllowNew=false;

		}

		/// <summary>
		/// Shows the paste button only when the clipboard text has a line break after its first
		/// character and that first line holds at least two tabs, two commas or two semicolons. For
		/// example, "A\tB\tC\r\n" qualifies, but "A\tB\r\n" does not.
		/// </summary>
		private void FStudent1_MouseEnter(object sender, System.EventArgs e)
		{
			// 지정된 형식의 Data를 돌려줍니다.
			IDataObject iData = Clipboard.GetDataObject();
			// Clipboard의 Data를 가져옵니다.
			string temp=(string)iData?.GetData(DataFormats.Text);
			
			if (temp != null && temp.IndexOf('\r')>0){
				string g=temp.Substring(0,temp.IndexOf('\r'));
				if(at_string(g,"\t",2)>1 || at_string(g,",",2)>1 || at_string(g,";",2)>1) 	button2.Visible=true;
				else			 button2.Visible=false;
			}
			else
			{
				button2.Visible=false;
			}
		}



		/// <summary>
		/// Returns the index of the count-th occurrence of str2 in str1, or -1 when there are
		/// fewer. The loop body is empty; each step searches from just past the previous hit. For
		/// example, "a\tb\tc" with count 2 finds the first tab at 1, searches from 2, and returns
		/// 3.
		/// </summary>
		private int at_string(string str1, string str2, int count){
			int k=0, n=str1.Length,nn=0;
			for(int i=1; k<=n & nn>-1 & i<=count; nn=str1.IndexOf(str2,k),k=nn+str2.Length,i++);
			return nn;
		}

		/// <summary>
		/// Sums the character codes of s1 and takes the sum mod 10 as an offset into the 20-letter
		/// table; a sum of 213 gives offset 3, which selects table characters 3 to 12. Each letter
		/// in that window is replaced by its position digit, and "a" becomes "-". Either input
		/// being empty yields "".
		/// </summary>
		private string aton(string s1,string s2){
			if(s1.Length==0 || s2.Length==0) return "";
			int n1=0;
			string conv="edctgbujmxswvfrnhyio", t;
			char[] n1a=s1.ToCharArray();
			for(int i=0;i<n1a.Length;i++) n1+=n1a[i];
			n1%=10;conv=conv.Substring(n1,10);
			for(int i=0;i<10;i++) s2=s2.Replace(conv.Substring(i,1),i.ToString());
			return s2.Replace("a","-");
		}

		/// <summary>
		/// Inverse of aton with the same window choice. Each digit becomes the window letter at
		/// that position, and "-" becomes "a".
		/// </summary>
		private string ntoa(string s1, string s2){
			if(s1.Length==0 || s2.Length==0) return "";
			int n1=0;
			string conv="edctgbujmxswvfrnhyio";
			char[] n1a=s1.ToCharArray();
			for(int i=0;i<n1a.Length;i++) n1+=n1a[i];
			n1%=10;conv=conv.Substring(n1,10);
			for(int i=0;i<10;i++) s2=s2.Replace(i.ToString(),conv.Substring(i,1));
			return s2.Replace("-","a");
		}

		/// <summary>
		/// Doubles single quotes so the value can sit between quotes in the SQL text that button3
		/// and button6 build. A null value throws here.
		/// </summary>
		private string Quote(object value){
			return value.ToString().Replace("'","''");
		}

		/// <summary>
		/// Chooses a message by searching the exception text for a phrase. IndexOf &gt; 0 means a
		/// phrase at position 0 is not matched. For the third phrase, only a call from
		/// dataGrid1_refresh creates the previous-year table; the caller then continues with an
		/// empty roster.
		/// </summary>
		private void Net_Error_Message(Exception er, string method){
			if(er.Message.IndexOf("SQL Server")>0)
				MessageBox.Show(er.Message+ "\n 혹은, 네트워크가 연결되지 않았습니다... ","Zalmelor",MessageBoxButtons.OK,MessageBoxIcon.Warning);
			else if(er.Message.IndexOf("일반 네트워크")>0)
				MessageBox.Show("사용중인 네트워크에 문제가 발생하였습니다.","Zalmelor",MessageBoxButtons.OK,MessageBoxIcon.Warning);
			else if(er.Message.IndexOf("개체 이름")>0){
				if(method=="dataGrid1_refresh") {
					string sttable;
					// Same value as yyear, recomputed from userinfo[9].
					string yyear2 = (int.Parse(userinfo[9])-1).ToString();
			
					sttable=userinfo[1]+"_"+userinfo[3]+"_student_"+yyear2;
					drcommand="create table "+sttable;
					drcommand+=" (id1 varchar(20) not null,id2 char(10) not null,name varchar(20) not null,";
					drcommand+="part1 nchar(2) not null,part2 nchar(2) not null,part3 nchar(3) not null,image varchar(40),";
					drcommand+="tel1 varchar(20),tel2 varchar(20),mobile varchar(20),";
					drcommand+="mail varchar(20),pwd1 varchar(20),pwd2 varchar(20),part4 char(1) default '',memo1 char(1) default '')";
					service1.NonQuery(drcommand);
				}
			}
			else
				MessageBox.Show("오류발생: "+er.Message+"!\n"+er.StackTrace,"Zalmelor",MessageBoxButtons.OK,MessageBoxIcon.Warning);
		}
		/// <summary>
		/// Fills dataSet3 from clipboard lines. The separator is chosen once from the first line:
		/// tab if found past index 1, else comma, else semicolon. Only lines ending in '\r' are
		/// read, so a last line without one is dropped. Each line needs at least two separators.
		/// For example, "a01\tkim lee\t10305" becomes A01, KIMLEE, 10305: spaces are removed and
		/// the first two fields are upper-cased.
		/// </summary>
		private void button2_Click(object sender, System.EventArgs e)
		{
			if(DialogResult.Yes == MessageBox.Show("복사한 진급 명렬을 붙여 넣을까요?","Zalmelor",MessageBoxButtons.YesNo,MessageBoxIcon.Information)) {
				IDataObject iData = Clipboard.GetDataObject();
				// Clipboard의 Data를 가져옵니다.
				string temp=(string)iData.GetData(DataFormats.Text), g;
				string[] as1=new string[3];
				DataRow dr;
				string dv;
				g = temp.Substring(0, temp.IndexOf('\r'));
				if(g.IndexOf("\t")>1) dv="\t"; else if(g.IndexOf(",")>1) dv=","; else dv=";";
				while(temp.IndexOf('\r')>0){
					g = temp.Substring(0, temp.IndexOf('\r'));
					g = g.Replace("\n", "");
					g = g.Replace("?", "");
					if(at_string(g,dv,2)>0){
						as1[0]=g.Substring(0,g.IndexOf(dv)).Replace(" ","").ToUpper();
						g=g.Substring(g.IndexOf(dv)+1);
						as1[1]=g.Substring(0,g.IndexOf(dv)).Replace(" ","").ToUpper();
						as1[2]=g.Substring(g.IndexOf(dv)+1);
						dr=dataSet3.Tables["move"].Rows.Add(as1);
					}
					temp = temp.Substring(temp.IndexOf('\r') + 1);
				}
			}
			// Clearing the clipboard keeps MouseEnter from offering the paste again. This and the
			// button changes happen even when the user answers No.
			Clipboard.SetDataObject("");
			button1.Visible=true;
			button2.Visible=false;
		}

		/// <summary>
		/// Turns each pasted move into a current-year row keyed by the new id. The new id is split
		/// into part1 (1 char), part2 (2 chars) and part3 (the rest); "10305" gives 1, 3 and 5
		/// after int.Parse. When the old id is missing or the name differs, a warning is shown and
		/// id1 and fields 6 to 12 are left blank. An existing row with the new id is overwritten,
		/// not duplicated.
		/// </summary>
		private void button1_Click(object sender, System.EventArgs e)
		{

			if(DialogResult.Yes == MessageBox.Show("진급 명렬을 만들까요?","Zalmelor",MessageBoxButtons.YesNo,MessageBoxIcon.Information)){
				string[] as2 = new string[13];
				DataRow dr,dr2;
				foreach(DataRow drr in dataSet3.Tables["move"].Rows){
					dr=dataSet1.Tables["student"].Rows.Find(drr[0]);
					if(dr==null){ 
						MessageBox.Show("재학생 명렬에 자료가 없습니다.","Zalmelor",MessageBoxButtons.OK,MessageBoxIcon.Warning);
						as2[0] = ""; as2[1]=drr[2].ToString(); as2[2]=drr[1].ToString();
						as2[3]=drr[2].ToString().Substring(0,1);
						as2[4]=drr[2].ToString().Substring(1,2);
						as2[5]=drr[2].ToString().Substring(3);
						as2[6]=""; as2[7]=""; as2[8]=""; as2[9]=""; as2[10]=""; as2[11]=""; as2[12]="";
					}
					else if(dr[2].ToString() != drr[1].ToString() ) {
						MessageBox.Show("학생 명렬에 이름이 다릅니다.","Zalmelor",MessageBoxButtons.OK,MessageBoxIcon.Warning);
						as2[0] = ""; as2[1]=drr[2].ToString(); as2[2]=drr[1].ToString();
						as2[3]=drr[2].ToString().Substring(0,1);
						as2[4]=drr[2].ToString().Substring(1,2);
						as2[5]=drr[2].ToString().Substring(3);
						as2[6]=""; as2[7]=""; as2[8]=""; as2[9]=""; as2[10]=""; as2[11]=""; as2[12]="";
					}
					else {
						as2[0] = dr[0].ToString(); as2[1]=drr[2].ToString(); as2[2]=drr[1].ToString();
						as2[3]=drr[2].ToString().Substring(0,1);
						as2[4]=drr[2].ToString().Substring(1,2);
						as2[5]=drr[2].ToString().Substring(3);
						as2[6] = dr[6].ToString(); as2[7] = dr[7].ToString();
						as2[8] = dr[8].ToString(); as2[9] = dr[9].ToString(); as2[10] = dr[10].ToString(); as2[11] = dr[11].ToString(); as2[12] = dr[12].ToString();
					}
					// Throws when the parts are not digits, and the Substring calls above throw on
					// a new id shorter than three characters; either ends the loop part way.
					as2[4]=int.Parse(as2[4]).ToString();
					as2[5]=int.Parse(as2[5]).ToString();
					// Lookup by id2, which is the primary key set in dataGrid2_refresh.
					dr2=dataSet2.Tables["student"].Rows.Find(drr[2]);
					if(dr2==null) dataSet2.Tables["student"].Rows.Add(as2);
					else{
						dr2[1]=as2[1];
						dr2[2]=as2[2];dr2[3]=as2[3];dr2[4]=as2[4];dr2[5]=as2[5];
						dr2[6]=as2[6];dr2[7]=as2[7];dr2[8]=as2[8];dr2[9]=as2[9];dr2[10]=as2[10];dr2[11]=as2[11];dr2[12]=as2[12];
					}
				}
			}
		}

		private void mber_data(int nset, int nrow)
		{
			int i=nrow;
			if(nset==1) this.dataSet=this.dataSet1;
			else this.dataSet=this.dataSet2;
			DataRow dr;
			string[] as1 = new string[13];
			Excel.Range rg=this.worksheet.get_Range("B"+i.ToString(),Missing.Value);
			while(true){
				try{
					as1[1]=rg.Value2.ToString();
					dr = dataSet.Tables["student"].Rows.Find(as1[1]);
					if(dr==null){
						as1[0] = ""; as1[2]=""; as1[3]=""; as1[4]=""; as1[5]="";
						as1[6]=""; as1[7]=""; as1[8]=""; as1[9]=""; as1[10]=""; as1[11]=""; as1[12]="";
						dr = dataSet.Tables["student"].Rows.Add(as1);
					}
					rg=this.worksheet.get_Range("A"+i.ToString(),Missing.Value);
					// With the checkbox on, the current-year import writes column A as
					// hexadecimal: 26 becomes "1A".
					if(nset==2 && checkBox1.Checked) dr[0]=int.Parse(rg.Value2.ToString()).ToString("X");
					else dr[0]=rg.Value2.ToString();
					rg=this.worksheet.get_Range("C"+i.ToString(),Missing.Value);
					dr[2]=rg.Value2.ToString();
					rg=this.worksheet.get_Range("D"+i.ToString(),Missing.Value);
					dr[3]=rg.Value2.ToString();
					rg=this.worksheet.get_Range("E"+i.ToString(),Missing.Value);
					dr[4]=rg.Value2.ToString();
					rg=this.worksheet.get_Range("F"+i.ToString(),Missing.Value);
					dr[5]=rg.Value2.ToString();
					rg=this.worksheet.get_Range("G"+i.ToString(),Missing.Value);
					if(Convert.ToString(rg.Value2).Length>0)
						dr[6]=rg.Value2.ToString();
					rg=this.worksheet.get_Range("H"+i.ToString(),Missing.Value);
					if(Convert.ToString(rg.Value2).Length>0)
						dr[7]=rg.Value2.ToString();
					rg=this.worksheet.get_Range("I"+i.ToString(),Missing.Value);
					if(Convert.ToString(rg.Value2).Length>0)
						dr[8]=rg.Value2.ToString();

					i++;
					rg=this.worksheet.get_Range("B"+i.ToString(),Missing.Value);
				}
				catch{break;}
			}
		}

		/// <summary>
		/// Reads the other layout, where id2 is built from the numbers in H, J and L. For example,
		/// 1, 3 and 5 give 1*10000+3*100+5 = 10305. D becomes id1 and F the name. The loop ends
		/// when H, J or L is empty or not numeric, or when D or F is empty.
		/// </summary>
		private void dls_data(int nset, int nrow)
		{
			int i=nrow;
			if(nset==1) this.dataSet=this.dataSet1;
			else this.dataSet=this.dataSet2;
			int jmod;
			DataRow dr;
			string temp;
			Excel.Range rg;
			string[] as1 = new string[13];
			while(true){
				try{
					rg=this.worksheet.get_Range("H"+i.ToString(),Missing.Value);
					as1[3]=rg.Value2.ToString();
					rg=this.worksheet.get_Range("J"+i.ToString(),Missing.Value);
					as1[4]=rg.Value2.ToString();
					rg=this.worksheet.get_Range("L"+i.ToString(),Missing.Value);
					as1[5]=rg.Value2.ToString();
					jmod = int.Parse(as1[3])*10000+int.Parse(as1[4])*100+int.Parse(as1[5]);
					as1[1] = jmod.ToString();
					dr = dataSet.Tables["student"].Rows.Find(as1[1]);
					if(dr==null){
						as1[0] = ""; as1[2]="";
						as1[6]=""; as1[7]=""; as1[8]=""; as1[9]=""; as1[10]=""; as1[11]=""; as1[12]="";
						dr = dataSet.Tables["student"].Rows.Add(as1);
					}
					rg=this.worksheet.get_Range("D"+i.ToString(),Missing.Value);
					temp=rg.Value2.ToString();
					dr[0]=temp;
					rg=this.worksheet.get_Range("F"+i.ToString(),Missing.Value);
					temp = rg.Value2.ToString();
					dr[2]=temp;
					i++;
					rg=this.worksheet.get_Range("B"+i.ToString(),Missing.Value);
				}
				catch{break;}
			}
		}
		/// <summary>
		/// First click starts a visible Excel and opens the previous year's mber file from the
		/// excel folder under excelpath, then relabels the button. The second click scans B1 to B50
		/// for a header and picks the reader: "id2" selects mber_data, and the other header selects
		/// dls_data. Data starts on the next row, and Excel is quit afterward.
		/// </summary>
		private void button4_Click(object sender, System.EventArgs e)
		{
			if(button4.Text == "진행<<-") {
				if(app != null ) {
					// The bound DataSource is the dataset that dataGrid1_refresh created, so rows
					// added here appear in the left grid.
					dataSet1=(DataSet)dataGrid1.DataSource;
					this.workbook=this.workbooks[1];
					this.worksheet=(Microsoft.Office.Interop.Excel._Worksheet)this.workbook.ActiveSheet;
					int i=0;
					while(i++ < 50){
						Excel.Range oSRange=this.worksheet.get_Range("B"+i.ToString(),Missing.Value);
						if(oSRange.Value2 != null){
							if(oSRange.Value2.ToString()=="id2"){
								mber_data(1,i+1);
								break;
							} else if(oSRange.Value2.ToString()=="번호"){
								dls_data(1,i+1);
								break;
							}
						}
					}
				}
				button4.Text="명렬File<-";
				app.Quit();
			} else {
				app = new Microsoft.Office.Interop.Excel.ApplicationClass();
				app.Visible = true;
				workbooks = app.Workbooks;
				try{
					workbooks.Open(excelpath+"excel\\mber"+yyear+".xls", 
						Missing.Value, Missing.Value, Missing.Value, 
						Missing.Value, Missing.Value, Missing.Value, 
						Missing.Value, Missing.Value, Missing.Value, 
						Missing.Value, Missing.Value, Missing.Value, 
						Missing.Value, Missing.Value);
				}catch(Exception er){
					app.Quit();
					MessageBox.Show(er.Message,"Zalmelor",MessageBoxButtons.OK,MessageBoxIcon.Warning);
					return;
				}
				// The label changes only after a successful open. A failed open quits Excel and
				// leaves the button ready to try again.
				button4.Text="진행<<-";
			}
		}

		/// <summary>
		/// Same two-click flow for the current-year file and dataSet2. The reading is done inline,
		/// always in the id2 layout and without the hex option.
		/// </summary>
		private void button5_Click(object sender, System.EventArgs e)
		{
			if(button5.Text == "진행<<-") {
				// insert or update;
				if(app != null ) {
					dataSet2=(DataSet)dataGrid2.DataSource;
					this.workbook=this.workbooks[1];
					this.worksheet=(Microsoft.Office.Interop.Excel._Worksheet)this.workbook.ActiveSheet;
					int i=1;
					Excel.Range rg=this.worksheet.get_Range("B1",Missing.Value);
					// Skips leading rows whose B cell is empty or says "id2". With the header in
					// B1, the loop stops at B2. If no data appears by row 51, reading starts there
					// and usually ends at once.
					while(rg.Value2==null || rg.Value2.ToString() == "id2"){
						i++;
						rg=this.worksheet.get_Range("B"+i.ToString(),Missing.Value);
						if(i>50){break;}
					}
					DataRow dr;
					string[] as1 = new string[13];
					while(true){
						try{
							as1[1]=rg.Value2.ToString();
							dr = dataSet2.Tables["student"].Rows.Find(as1[1]);
							if(dr==null){
								as1[0] = ""; as1[2]=""; as1[3]=""; as1[4]=""; as1[5]="";
								as1[6]=""; as1[7]=""; as1[8]=""; as1[9]=""; as1[10]=""; as1[11]=""; as1[12]="";
								dr = dataSet2.Tables["student"].Rows.Add(as1);
							}
							rg=this.worksheet.get_Range("A"+i.ToString(),Missing.Value);
							dr[0]=rg.Value2.ToString();
							rg=this.worksheet.get_Range("C"+i.ToString(),Missing.Value);
							dr[2]=rg.Value2.ToString();
							rg=this.worksheet.get_Range("D"+i.ToString(),Missing.Value);
							dr[3]=rg.Value2.ToString();
							rg=this.worksheet.get_Range("E"+i.ToString(),Missing.Value);
							dr[4]=rg.Value2.ToString();
							rg=this.worksheet.get_Range("F"+i.ToString(),Missing.Value);
							dr[5]=rg.Value2.ToString();
							rg=this.worksheet.get_Range("G"+i.ToString(),Missing.Value);
							if(Convert.ToString(rg.Value2).Length>0)
								dr[6]=rg.Value2.ToString();
							rg=this.worksheet.get_Range("H"+i.ToString(),Missing.Value);
							if(Convert.ToString(rg.Value2).Length>0)
								dr[7]=rg.Value2.ToString();
							rg=this.worksheet.get_Range("I"+i.ToString(),Missing.Value);
							if(Convert.ToString(rg.Value2).Length>0)
								dr[8]=rg.Value2.ToString();
		
							i++;
							rg=this.worksheet.get_Range("B"+i.ToString(),Missing.Value);
						}
						catch{break;}
					}
				}
				button5.Text="명렬File<-";
				app.Quit();
			} else {
				app = new Microsoft.Office.Interop.Excel.ApplicationClass();
				app.Visible = true;
				workbooks = app.Workbooks;
				try{
					workbooks.Open(excelpath+"excel\\mber"+userinfo[9]+".xls", 
						Missing.Value, Missing.Value, Missing.Value, 
						Missing.Value, Missing.Value, Missing.Value, 
						Missing.Value, Missing.Value, Missing.Value, 
						Missing.Value, Missing.Value, Missing.Value, 
						Missing.Value, Missing.Value);
				}catch(Exception er){
					app.Quit();
					MessageBox.Show(er.Message,"Zalmelor",MessageBoxButtons.OK,MessageBoxIcon.Warning);
					return;
				}
				button5.Text="진행<<-";
			}
		}

		/// <summary>
		/// Saves dataSet2 to the current-year table. Added rows are inserted with an empty pwd1,
		/// and Modified rows are updated by id2. Unchanged rows send nothing. Each row is accepted
		/// after its statement, so a second save does not resend it. If a statement throws, rows
		/// already sent stay accepted and the rest stay pending.
		/// </summary>
		private void button3_Click(object sender, System.EventArgs e)
		{
			if(DialogResult.Yes == MessageBox.Show("자료를"+label2.Text+"기준파일로 저장할까요?","Zalmelor",MessageBoxButtons.YesNo,MessageBoxIcon.Information)) {
				string sttable;
				
				sttable=userinfo[1]+"_"+userinfo[3]+"_student_"+userinfo[9];
				Cursor=Cursors.WaitCursor;
				foreach(DataRow dr in dataSet2.Tables["student"].Rows){
					switch(dr.RowState.ToString()){
						case "Added" :
							// The part columns go through int.Parse, so a non-numeric part throws
							// before anything is sent for that row.
							drcommand="insert into "+sttable+" (id1,id2,name,part1,part2,part3,image,part4,memo1,mobile,mail,tel1,tel2,pwd1) values ('"+Quote(dr[0])+ "','" +Quote(dr[1])+"','"+Quote(dr[2]) +
								"','"+int.Parse(dr[3].ToString())+ "','"+int.Parse(dr[4].ToString()) +"','"+int.Parse(dr[5].ToString())+
								"','"+Quote(dr[6]) + "','"+Quote(dr[7]) +
								"','"+Quote(dr[8]) + "','"+Quote(dr[9]) +
								"','"+Quote(dr[10]) + "','"+Quote(dr[11]) + "','"+Quote(dr[12]) +"','')";
							service1.NonQuery(drcommand);
							break;
						case "Modified" :
							drcommand="update "+sttable+" set id1='"+Quote(dr[0])+ "',name='" +Quote(dr[2])+ 
								"',part1='"+int.Parse(dr[3].ToString()) + "',part2='"+int.Parse(dr[4].ToString())+ "',part3='"+int.Parse(dr[5].ToString()) +
								"',image='"+Quote(dr[6]) + "',part4='"+Quote(dr[7]) +
								"',memo1='"+Quote(dr[8]) +"',mobile='"+Quote(dr[9]) + "',mail='"+Quote(dr[10]) +
								"',tel1='"+Quote(dr[11]) + "',tel2='"+Quote(dr[12]) +"',pwd1='' where id2='"+ Quote(dr[1])+"'";
							service1.NonQuery(drcommand);
							break;
					}
					dr.AcceptChanges();
				}
				Cursor=Cursors.Default;
				MessageBox.Show("저장하였습니다.","Zalmelor", MessageBoxButtons.OK);
			
			}
		}

		/// <summary>
		/// Same save for dataSet1 into the previous-year table. These insert and update statements
		/// do not set pwd1.
		/// </summary>
		private void button6_Click(object sender, System.EventArgs e)
		{
			if(DialogResult.Yes == MessageBox.Show("자료를"+label1.Text+"기준파일로 저장할까요?","Zalmelor",MessageBoxButtons.YesNo,MessageBoxIcon.Information)) {
				string sttable;
				
				sttable=userinfo[1]+"_"+userinfo[3]+"_student_"+yyear;
				Cursor=Cursors.WaitCursor;
				foreach(DataRow dr in dataSet1.Tables["student"].Rows){
					switch(dr.RowState.ToString()){
						case "Added" :
							drcommand="insert into "+sttable+" (id1,id2,name,part1,part2,part3,image,part4,memo1,mobile,mail,tel1,tel2) values ('"+Quote(dr[0])+ "','" +Quote(dr[1])+"','"+Quote(dr[2]) +
								"','"+int.Parse(dr[3].ToString())+ "','"+int.Parse(dr[4].ToString()) +"','"+int.Parse(dr[5].ToString())+
								"','"+Quote(dr[6]) + "','"+Quote(dr[7]) +
								"','"+Quote(dr[8]) + "','"+Quote(dr[9]) +
								"','"+Quote(dr[10]) + "','"+Quote(dr[11]) + "','"+Quote(dr[12]) +"')";
							service1.NonQuery(drcommand);
							break;
						case "Modified" :
							drcommand="update "+sttable+" set id1='"+Quote(dr[0])+ "',name='" +Quote(dr[2])+ 
								"',part1='"+int.Parse(dr[3].ToString()) + "',part2='"+int.Parse(dr[4].ToString())+ "',part3='"+int.Parse(dr[5].ToString()) +
								"',image='"+Quote(dr[6]) + "',part4='"+Quote(dr[7]) +
								"',memo1='"+Quote(dr[8]) +"',mobile='"+Quote(dr[9]) + "',mail='"+Quote(dr[10]) +
								"',tel1='"+Quote(dr[11]) + "',tel2='"+Quote(dr[12]) +"' where id2='"+ Quote(dr[1])+"'";
							service1.NonQuery(drcommand);
							break;
					}
					dr.AcceptChanges();
				}
				Cursor=Cursors.Default;
				MessageBox.Show("저장하였습니다.","Zalmelor", MessageBoxButtons.OK);
			
			}
		}
	}
}
