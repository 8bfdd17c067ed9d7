/*
 * Builds a meal-fee statement in a new, visible Excel workbook for one date range, or two when the
 * box is checked. Loading restores the ranges from the FPrint1 section of config.xml, and closing
 * writes them back. The button first works out the school year. It then reads meal records, with
 * each student's category and memo codes, into dataSet1 (read_Data1), loads monthly per-meal
 * prices and code labels into the p, part4 and memo1 arrays (lunchp), and totals counts and
 * amounts per student onto the sheet (excel3). Those calls must keep that order, because each step
 * reads fields filled by the ones before it.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Xml;
using JaltaVan.Service;
using Excel = Microsoft.Office.Interop.Excel;

namespace JaltaVan
{
    /// <summary>
    /// FPrint11에 대한 요약 설명입니다.
    /// </summary>
    public class FPrint11 : System.Windows.Forms.Form
    {
        /// <summary>
        /// Filled from Tag on load. Entries 1 and 3 form the table-name prefix, entry 4 gives the
        /// default dates, entry 9 is overwritten with the school year on each click, and entry 10
        /// holds a comma list of category labels.
        /// </summary>
        string[] userinfo = new string[11];
        private string drcommand;
        private string config;
        private string student;
        private string mw;
        /// <summary>
        /// Per-meal prices: the row is the calendar month minus one, and the column is the meal (0
        /// breakfast, 1 lunch, 2 dinner, 3 late snack). lunchp fills it and excel3 reads it.
        /// </summary>
        int[,] p = new int[12, 4];
        /// <summary>
        /// Label lists indexed by codes stored in student records. lunchp fills slots 1 to 5 and
        /// leaves slot 0 empty, and excel3 prints nothing for code 0.
        /// </summary>
        string[] part4 = new string[6];
        string[] memo1 = new string[6];
        /// <summary>
        /// Settings document, loaded from or created for config.xml in Load and saved in Closing.
        /// </summary>
        private System.Xml.XmlDocument doc;
        private System.Xml.XmlNode newRoot;
        private System.Xml.XmlNode node1, node2, node3, node4, node5;

        /// <summary>
        /// dataSet1 holds the "mwlist" table built by read_Data1, and dataSet2 holds the
        /// per-student "price" summary built by excel3.
        /// </summary>
        private DataSet dataSet1, dataSet2;
        /// <summary>
        /// One-column key array shared by read_Data1 and excel3, each of which points it at its own
        /// id2 column before setting a primary key.
        /// </summary>
        DataColumn[] pk = new DataColumn[1];

        private JaltaVan.Service.Service service1 = new JaltaVan.Service.Service();
        private Excel._Application app;
        private Excel.Workbooks workbooks;
        private Excel._Workbook workbook;
        private Excel._Worksheet worksheet;

        private System.Windows.Forms.DateTimePicker dateTimePicker1;
        private System.Windows.Forms.DateTimePicker dateTimePicker2;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.CheckBox checkBox1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.DateTimePicker dateTimePicker4;
        private System.Windows.Forms.DateTimePicker dateTimePicker3;
        /// <summary>
        /// 필수 디자이너 변수입니다.
        /// </summary>
        private System.ComponentModel.Container components = null;

        public FPrint11()
        {

            // Windows Form 디자이너 지원에 필요합니다.
            InitializeComponent();
        }

        /// <summary>
        /// 사용중인 모든 리소스를 정리합니다.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        #region Windows Form 디자이너에서 생성한 코드
        /// <summary>
        /// 디자이너 지원에 필요한 메서드입니다.
        /// 이 메서드의 내용을 코드 편집기로 수정하지 마십시오.
        /// </summary>
        private void InitializeComponent()
        {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FPrint11));
            this.dateTimePicker1 = new System.Windows.Forms.DateTimePicker();
            this.dateTimePicker2 = new System.Windows.Forms.DateTimePicker();
            this.button1 = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.checkBox1 = new System.Windows.Forms.CheckBox();
            this.label2 = new System.Windows.Forms.Label();
            this.dateTimePicker4 = new System.Windows.Forms.DateTimePicker();
            this.dateTimePicker3 = new System.Windows.Forms.DateTimePicker();
            this.SuspendLayout();
            // 
            // dateTimePicker1
            // 
            this.dateTimePicker1.Font = new System.Drawing.Font("굴림", 10F);
            this.dateTimePicker1.Location = new System.Drawing.Point(28, 40);
            this.dateTimePicker1.Name = "dateTimePicker1";
            this.dateTimePicker1.Size = new System.Drawing.Size(172, 23);
            this.dateTimePicker1.TabIndex = 45;
            this.dateTimePicker1.Value = new System.DateTime(2011, 5, 21, 18, 12, 55, 562);
            // 
            // dateTimePicker2
            // 
            this.dateTimePicker2.Font = new System.Drawing.Font("굴림", 10F);
            this.dateTimePicker2.Location = new System.Drawing.Point(220, 40);
            this.dateTimePicker2.Name = "dateTimePicker2";
            this.dateTimePicker2.Size = new System.Drawing.Size(172, 23);
            this.dateTimePicker2.TabIndex = 46;
            this.dateTimePicker2.Value = new System.DateTime(2011, 5, 21, 18, 12, 55, 562);
            // 
            // button1
            // 
            this.button1.Image = ((System.Drawing.Image)(resources.GetObject("button1.Image")));
            this.button1.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.button1.Location = new System.Drawing.Point(416, 40);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(68, 26);
            this.button1.TabIndex = 56;
            this.button1.Text = "급식비";
            this.button1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(204, 44);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(10, 13);
            this.label1.TabIndex = 57;
            this.label1.Text = "~";
            // 
            // checkBox1
            // 
            this.checkBox1.Location = new System.Drawing.Point(28, 80);
            this.checkBox1.Name = "checkBox1";
            this.checkBox1.Size = new System.Drawing.Size(52, 20);
            this.checkBox1.TabIndex = 58;
            this.checkBox1.Text = "And";
            this.checkBox1.CheckedChanged += new System.EventHandler(this.checkBox1_CheckedChanged);
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(204, 120);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(10, 13);
            this.label2.TabIndex = 61;
            this.label2.Text = "~";
            this.label2.Visible = false;
            // 
            // dateTimePicker4
            // 
            this.dateTimePicker4.Font = new System.Drawing.Font("굴림", 10F);
            this.dateTimePicker4.Location = new System.Drawing.Point(220, 116);
            this.dateTimePicker4.Name = "dateTimePicker4";
            this.dateTimePicker4.Size = new System.Drawing.Size(172, 23);
            this.dateTimePicker4.TabIndex = 60;
            this.dateTimePicker4.Value = new System.DateTime(2011, 5, 21, 18, 12, 55, 562);
            this.dateTimePicker4.Visible = false;
            // 
            // dateTimePicker3
            // 
            this.dateTimePicker3.Font = new System.Drawing.Font("굴림", 10F);
            this.dateTimePicker3.Location = new System.Drawing.Point(28, 116);
            this.dateTimePicker3.Name = "dateTimePicker3";
            this.dateTimePicker3.Size = new System.Drawing.Size(172, 23);
            this.dateTimePicker3.TabIndex = 59;
            this.dateTimePicker3.Value = new System.DateTime(2011, 5, 21, 18, 12, 55, 562);
            this.dateTimePicker3.Visible = false;
            // 
            // FPrint11
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
            this.ClientSize = new System.Drawing.Size(512, 170);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.dateTimePicker4);
            this.Controls.Add(this.dateTimePicker3);
            this.Controls.Add(this.checkBox1);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.dateTimePicker2);
            this.Controls.Add(this.dateTimePicker1);
            this.Name = "FPrint11";
            this.Text = "기간별 신청현황";
            this.Closing += new System.ComponentModel.CancelEventHandler(this.FPrint11_Closing);
            this.Load += new System.EventHandler(this.FPrint11_Load);
            this.ResumeLayout(false);
        }
        #endregion

        private void FPrint11_Load(object sender, System.EventArgs e)
        {
            // The caller passes the user context as a string array in Tag, which is taken once and
            // cleared.
            if (Tag != null)
            {
                userinfo = (string[])Tag;
                Tag = null;
            }
            // Name of the settings table that lunchp queries for monthly prices.
            config = userinfo[1] + "_" + userinfo[3]
                + "_config";
            doc = new XmlDocument();
            // The relative path means config.xml is read from the current working directory. When
            // the file is missing, an empty document with a "setup" root is built so the lookups
            // below just find nothing.
            if (File.Exists("config.xml")) doc.Load("config.xml");
            else
            {                // make XML Declaration
                XmlDeclaration xmldecl;
                xmldecl = doc.CreateXmlDeclaration("1.0",
                   null, null);
                doc.AppendChild(xmldecl);
                XmlElement root = doc.CreateElement("setup");
                doc.AppendChild(root);
            }
            node1 = doc.SelectSingleNode("setup/FPrint1/Date1");
            // Saved dates win; otherwise each range starts on userinfo[4] and ends one month
            // later, e.g. 2011-03-02 gives 2011-03-02 to 2011-04-02.
            if (node1 != null && node1.InnerText.Length > 0) dateTimePicker1.Value = Convert.ToDateTime(node1.InnerText);
            else dateTimePicker1.Value = Convert.ToDateTime(userinfo[4]);
            node1 = doc.SelectSingleNode("setup/FPrint1/Date2");
            if (node1 != null && node1.InnerText.Length > 0) dateTimePicker2.Value = Convert.ToDateTime(node1.InnerText);
            else dateTimePicker2.Value = Convert.ToDateTime(userinfo[4]).AddMonths(1);
            node1 = doc.SelectSingleNode("setup/FPrint1/Date3");
            if (node1 != null && node1.InnerText.Length > 0) dateTimePicker3.Value = Convert.ToDateTime(node1.InnerText);
            else dateTimePicker3.Value = Convert.ToDateTime(userinfo[4]);
            node1 = doc.SelectSingleNode("setup/FPrint1/Date4");
            // Only a non-empty Date4 ticks the box, which raises CheckedChanged and shows the
            // second range.
            if (node1 != null && node1.InnerText.Length > 0)
            {
                dateTimePicker4.Value = Convert.ToDateTime(node1.InnerText);
                checkBox1.Checked = true;
            }
            else dateTimePicker4.Value = Convert.ToDateTime(userinfo[4]).AddMonths(1);
        }

        private void button1_Click(object sender, System.EventArgs e)
        {
            // The school year starts in March, so January and February count toward the previous
            // year: a start of 2012-02-10 gives "2011", and 2012-03-05 gives "2012".
            if (dateTimePicker1.Value.Month < 3) userinfo[9] = (dateTimePicker1.Value.Year - 1).ToString();
            else userinfo[9] = dateTimePicker1.Value.Year.ToString();
            // Table names for the school year, e.g. prefix_student_2011 and prefix_mw_2011.
            student = userinfo[1] + "_" + userinfo[3]
                + "_student_" + userinfo[9];
            mw = userinfo[1] + "_" + userinfo[3]
                + "_mw_" + userinfo[9];
            // read_Data1 fills dataSet1 and lunchp fills the prices and labels; excel3 needs both.
            read_Data1();
            lunchp();
            excel3();
        }

        private void FPrint11_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Missing FPrint1 and Date elements are created first so each assignment below has an
            // element to write into.
            node1 = doc.SelectSingleNode("setup/FPrint1");
            if (node1 == null)
            {
                newRoot = doc.SelectSingleNode("setup");
                node1 = doc.CreateNode(XmlNodeType.Element, "FPrint1", null);
                newRoot.AppendChild(node1);
            }
            node2 = doc.SelectSingleNode("setup/FPrint1/Date1");
            if (node2 == null)
            {
                node2 = doc.CreateNode(XmlNodeType.Element, "Date1", null);
                node1.AppendChild(node2);
            }
            node3 = doc.SelectSingleNode("setup/FPrint1/Date2");
            if (node3 == null)
            {
                node3 = doc.CreateNode(XmlNodeType.Element, "Date2", null);
                node1.AppendChild(node3);
            }
            node4 = doc.SelectSingleNode("setup/FPrint1/Date3");
            if (node4 == null)
            {
                node4 = doc.CreateNode(XmlNodeType.Element, "Date3", null);
                node1.AppendChild(node4);
            }
            node5 = doc.SelectSingleNode("setup/FPrint1/Date4");
            if (node5 == null)
            {
                node5 = doc.CreateNode(XmlNodeType.Element, "Date4", null);
                node1.AppendChild(node5);
            }            
            node2.InnerText = dateTimePicker1.Value.ToShortDateString();
            node3.InnerText = dateTimePicker2.Value.ToShortDateString();
            // The second range is written only while the box is checked; otherwise Date4 is
            // cleared, so the next Load leaves the box unchecked.
            if (checkBox1.Checked)
            {
                node4.InnerText = dateTimePicker3.Value.ToShortDateString();
                node5.InnerText = dateTimePicker4.Value.ToShortDateString();
            }
            else node5.InnerText = "";
            // Overwrites config.xml with indented output, including the XML declaration kept in
            // the document.
            XmlTextWriter textWritter =
                new XmlTextWriter("config.xml", null);
            textWritter.Formatting = Formatting.Indented;
            doc.WriteContentTo(textWritter);
            textWritter.Close();
        }

        private void read_Data1()
        {
            DataRow dr;
            string[][] dataArrays = new string[2][];
            dataArrays[0] = new string[2];
            dataArrays[1] = new string[2];
            string startDate, endDate, startDate2, endDate2;
            // The dates go into the SQL as short-date text literals, so the comparison against ymd
            // uses that text form.
            startDate = dateTimePicker1.Value.ToShortDateString();
            endDate = dateTimePicker2.Value.ToShortDateString();
            startDate2 = dateTimePicker3.Value.ToShortDateString();
            endDate2 = dateTimePicker4.Value.ToShortDateString();
            dataArrays[0][0] = "mwlist";
            dataArrays[0][1] =
                "select id1,id2,name,ymd,mplan,note,part1,part2,part3 from "
                + mw;
            // Rows named '급식계획' are skipped. The opening parenthesis wraps the first range and the
            // optional second range joined by OR, and it is closed below.
            dataArrays[0][1] = dataArrays[0][1]
                + " where name!='급식계획' and ((ymd>='" + startDate + "' and ymd<='"
                + endDate + "')";
            if (checkBox1.Checked) dataArrays[0][1] = dataArrays[0][1]
                + " or (ymd>='" + startDate2 + "' and ymd<='"
                + endDate2 + "')";
            // Ordering by id2 then ymd keeps each student's rows together for excel3.
            dataArrays[0][1] = dataArrays[0][1] + ") order by id2,ymd";
            dataArrays[1][0] = "part4";
            // Only students with a category or memo code are fetched; part4 and memo1 hold numeric
            // codes that excel3 uses as indexes.
            dataArrays[1][1] = "select id2,part4,memo1 from " + student + " where len(part4)>0 or len(memo1)>0";
            dataSet1 = service1.selectdataset(dataArrays);
            // The nine selected columns take ordinals 0 to 8, so these two become 9 and 10, the
            // ordinals the loop writes to.
            dataSet1.Tables["mwlist"].Columns.Add(new DataColumn("part4"));
            dataSet1.Tables["mwlist"].Columns.Add(new DataColumn("memo1"));
            // Keying on id2 lets Find match row[1], which is id2 in mwlist.
            pk[0] = dataSet1.Tables["part4"].Columns["id2"];
            dataSet1.Tables["part4"].PrimaryKey = pk;
            foreach (DataRow row in dataSet1.Tables["mwlist"].Rows)
            {
                dr = dataSet1.Tables["part4"].Rows.Find(row[1]);
                // Students without codes get empty strings, which excel3 reads as code 0.
                if (dr == null)
                {
                    row[9] = "";
                    row[10] = "";
                }
                else
                {
                    row[9] = dr[1];
                    row[10] = dr[2];
                }
            }
            dataSet1.Tables["mwlist"].AcceptChanges();
            // Drops the lookup table so dataSet1 keeps only mwlist.
            dataSet1.Tables.Remove("part4");
        }

        private void excel3()
        {
            int j, n;
            int k, jul, mon;
            string[] lunch;
            object[] values;
            DataRow dr;
            Excel.Range range;
            string lunch2;

            // A new one-sheet workbook is opened in a visible Excel instance, and the report goes
            // on its first sheet.
            app = new Excel.ApplicationClass();
            app.Visible = true;
            workbooks = app.Workbooks;
            workbook = workbooks.Add(Excel.XlWBATemplate.xlWBATWorksheet);
            worksheet = (Excel._Worksheet)workbook.Sheets[1];
            range = worksheet.get_Range("a1", System.Reflection.Missing.Value);
            range.Value2 = "급식비 산출 내역";
            range.Font.Size = 20;
            range = worksheet.get_Range("a2", System.Reflection.Missing.Value);
            range.Value2 = userinfo[3].ToString();
            range = worksheet.get_Range("a3", System.Reflection.Missing.Value);
            range.Value2 = "일간양식";
            range = worksheet.get_Range("b3", System.Reflection.Missing.Value);
            // B3 shows the first range and E3 the second, the latter only when the box is checked.
            range.Value2 = dateTimePicker1.Value.ToShortDateString()
                + "~" + dateTimePicker2.Value.ToShortDateString();
            if (checkBox1.Checked)
            {
                range = worksheet.get_Range("E3", System.Reflection.Missing.Value);
                range.Value2 = dateTimePicker3.Value.ToShortDateString()
                    + "~" + dateTimePicker4.Value.ToShortDateString();                
            }
            // Header row A5:N5, where each meal heading is followed by a blank cell above that
            // meal's amount column.
            range = worksheet.get_Range("A5", "N5");
            lunch = new string[] { "학년", "반", "번", "성명", "급식", "금액"
                    ,"아침","","점심","","저녁","","야식",""};
            range.Value2 = lunch;
            // Column ordinals: 0 id2, 1 to 3 part1 to part3, 4 name, 5 to 8 meal counts, 9 and 10
            // the category and memo codes, and 11 to 14 meal amounts.
            dataSet2 = new DataSet();
            dataSet2.Tables.Add("price");
            dataSet2.Tables["price"].Columns.Add("id2");
            dataSet2.Tables["price"].Columns.Add("part1");
            dataSet2.Tables["price"].Columns.Add("part2");
            dataSet2.Tables["price"].Columns.Add("part3");
            dataSet2.Tables["price"].Columns.Add("name");
            dataSet2.Tables["price"].Columns.Add("lunch1");
            dataSet2.Tables["price"].Columns.Add("lunch2");
            dataSet2.Tables["price"].Columns.Add("lunch3");
            dataSet2.Tables["price"].Columns.Add("lunch4");
            dataSet2.Tables["price"].Columns.Add("part4");
            dataSet2.Tables["price"].Columns.Add("memo1");
            dataSet2.Tables["price"].Columns.Add("pp0");
            dataSet2.Tables["price"].Columns.Add("pp1");
            dataSet2.Tables["price"].Columns.Add("pp2");
            dataSet2.Tables["price"].Columns.Add("pp3");
            pk[0] = dataSet2.Tables["price"].Columns["id2"];
            dataSet2.Tables["price"].PrimaryKey = pk;

            // Slot 0 is the total count and slot 1 the total amount; slots 2 to 9 are count and
            // amount pairs for each meal in order.
            int[] sum = new int[10];
            // The buffer is reused for every new student row. Slots 5 to 8 are never set, so a new
            // row's counts start empty.
            lunch = new string[15];
            foreach (DataRow row in dataSet1.Tables["mwlist"].Rows)
            {
                // One price row per id2, created on that student's first record with amounts set
                // to "0".
                dr = (dataSet2.Tables["price"].Rows.Find(row[1].ToString()));
                if (dr == null)
                {
                    lunch[0] = row[1].ToString();
                    lunch[1] = row[6].ToString();
                    lunch[2] = row[7].ToString();
                    lunch[3] = row[8].ToString();
                    lunch[4] = row[2].ToString();
                    lunch[9] = row[9].ToString();
                    lunch[10] = row[10].ToString();
                    lunch[11] = "0";
                    lunch[12] = "0";
                    lunch[13] = "0";
                    lunch[14] = "0";
                    dr = dataSet2.Tables["price"].Rows.Add(lunch);
                    dr.AcceptChanges();
                }
                int a, b;
                // The month comes from characters 5 and 6 of ymd, e.g. "2011-05-21" gives 5, so
                // prices are read from p[4, meal].
                jul = Convert.ToInt32(row[3].ToString().Substring(5, 2));
                lunch2 = row[4].ToString();
                // The first four characters of mplan are meal flags. In May, "0110" adds one to
                // the lunch and dinner counts and adds p[4,1] and p[4,2] to their amounts.
                for (int i = 0; i < 4; i++)
                    if (lunch2.Substring(i, 1) == "1")
                    {
                        // An empty count means this is the first meal of that kind.
                        if (dr[i + 5].ToString().Length == 0) a = 1;
                        else
                        {
                            a = Convert.ToInt32(dr[i + 5].ToString()); a++;
                        }
                        dr[i + 5] = a.ToString();
                        b = Convert.ToInt32(dr[11 + i].ToString());
                        b = b + p[jul - 1, i];
                        dr[11 + i] = b.ToString();
                    }
            }
            // With no records, only the headers and the range text are written.
            if (dataSet2.Tables["price"].Rows.Count > 0)
            {
                k = dataSet2.Tables["price"].Rows.Count;
                // k student rows fill A6 to column P, e.g. k = 3 gives A6:P8.
                range = worksheet.get_Range("A6", "P" + (k + 5));
                string[,] data = new string[k, 16];
                for (int i = 0; i < k; i++)
                {
                    int lunch3 = 0, lunch4 = 0;
                    values = dataSet2.Tables["price"].Rows[i].ItemArray;
                    data[i, 0] = values[1].ToString();
                    data[i, 1] = values[2].ToString();
                    data[i, 2] = values[3].ToString();
                    data[i, 3] = values[4].ToString();
                    // Blank codes become 0, which leaves the label cells empty.
                    if (values[9].ToString().Trim().Length == 0) j = 0;
                    else j = Convert.ToInt32(values[9].ToString());
                    if (values[10].ToString().Trim().Length == 0) n = 0;
                    else n = Convert.ToInt32(values[10].ToString());
                    data[i, 6] = values[5].ToString();
                    // A meal's count and amount cells, and its share of the totals, are filled
                    // only when the student had that meal at least once.
                    if (data[i, 6].Length > 0)
                    {
                        mon = Convert.ToInt32(data[i, 6]);
                        lunch3 = lunch3 + mon;
                        sum[2] = sum[2] + mon;
                        mon = Convert.ToInt32(values[11].ToString());
                        data[i, 7] = mon.ToString();
                        lunch4 = lunch4 + mon;
                        sum[3] = sum[3] + mon;
                    }
                    data[i, 8] = values[6].ToString();
                    if (data[i, 8].Length > 0)
                    {
                        mon = Convert.ToInt32(data[i, 8]);
                        lunch3 = lunch3 + mon;
                        sum[4] = sum[4] + mon;
                        mon = Convert.ToInt32(values[12].ToString());
                        data[i, 9] = mon.ToString();
                        lunch4 = lunch4 + mon;
                        sum[5] = sum[5] + mon;
                    }
                    data[i, 10] = values[7].ToString();
                    if (data[i, 10].Length > 0)
                    {
                        mon = Convert.ToInt32(data[i, 10]);
                        lunch3 = lunch3 + mon;
                        sum[6] = sum[6] + mon;
                        mon = Convert.ToInt32(values[13].ToString());
                        data[i, 11] = mon.ToString();
                        lunch4 = lunch4 + mon;
                        sum[7] = sum[7] + mon;
                    }
                    data[i, 12] = values[8].ToString();
                    if (data[i, 12].Length > 0)
                    {
                        mon = Convert.ToInt32(data[i, 12]);
                        lunch3 = lunch3 + mon;
                        sum[8] = sum[8] + mon;
                        mon = Convert.ToInt32(values[14].ToString());
                        data[i, 13] = mon.ToString();
                        lunch4 = lunch4 + mon;
                        sum[9] = sum[9] + mon;
                    }
                    data[i, 4] = lunch3.ToString();
                    data[i, 5] = lunch4.ToString();
                    sum[0] = sum[0] + lunch3;
                    sum[1] = sum[1] + lunch4;
                    // The codes pick labels from the arrays filled by lunchp; valid codes are 1 to
                    // 5.
                    if (j > 0) data[i, 14] = part4[j].ToString();
                    if (n > 0) data[i, 15] = memo1[n].ToString();
                }
                range.Value2 = data;
                // The totals row sits just below the data, with "Total" in column D and the sums
                // lined up under columns E to N.
                range = worksheet.get_Range("D" + (k + 6), "N" + (k + 6));
                lunch = new string[] { "Total", sum[0].ToString(), sum[1].ToString()
                        , sum[2].ToString(), sum[3].ToString(), sum[4].ToString()
                        , sum[5].ToString(), sum[6].ToString(), sum[7].ToString()
                        , sum[8].ToString(), sum[9].ToString() };
                range.Value2 = lunch;
            }
        }

        private void lunchp()
        {
            string str;
            object r;
            // Clears leftovers from an earlier click so months or labels absent now read as 0 or
            // empty.
            for (int k = 0; k < 12; k++)
                for (int i = 0; i < 4; i++)
                    p[k, i] = 0;
            for (int k = 0; k < 6; k++)
            {
                part4[k] = "";
                memo1[k] = "";
            }
            // Text up to the first comma of userinfo[10] is dropped, and the rest is split into
            // part4[1] to part4[5]. For example, "x,A,B" gives "A" and "B"; entries past the fifth
            // are ignored.
            str = userinfo[10].Substring(userinfo[10].IndexOf(",") + 1);
            for (int j = 1; str.ToString().Length > 0 && j < 6; j++)
            {
                if (str.IndexOf(",") > -1)
                {
                    drcommand = str.Substring(0, str.IndexOf(","));
                    str = str.Substring(str.IndexOf(",") + 1);
                }
                else
                {
                    drcommand = str;
                    str = "";
                }
                part4[j] = drcommand;
            }
            // Memo labels come from the settings row with item1 '구성' and item2 '6' and are split
            // the same way into memo1[1] to memo1[5]. They stay empty when no row exists.
            drcommand = "select item3 from " + userinfo[1] + "_"
                + userinfo[3] + "_config where item1='구성' and item2='6'";
            r = service1.Scalar(drcommand);
            if (r != null)
            {
                str = r.ToString();
                for (int j = 1; str.Length > 0 && j < 6; j++)
                {
                    if (str.IndexOf(",") > -1)
                    {
                        drcommand = str.Substring(0, str.IndexOf(","));
                        str = str.Substring(str.IndexOf(",") + 1);
                    }
                    else
                    {
                        drcommand = str;
                        str = "";
                    }
                    memo1[j] = drcommand;
                }
            }
            // One query per month, keyed by item2 such as "2011_05", whose prices land in p[4].
            // All twelve months use the same year text from userinfo[9].
            drcommand = "select item3 from " + config + " where item1='급식비'";
            for (int j = 0; j < 12; j++)
            {
                str = " and item2='" + userinfo[9] + "_"
                    + (j + 1).ToString().PadLeft(2, Convert.ToChar("0")) + "'";
                r = service1.Scalar(drcommand + str);
                if (r != null)
                {
                    str = r.ToString();
                    // A price text holds up to four comma-separated whole numbers for breakfast,
                    // lunch, dinner and late snack. Parts that are missing or empty stay 0.
                    for (int i = 0; i < 4; i++)
                        if (str.Length > 0)
                            if (str.IndexOf(",") > -1)
                            {
                                // A leading comma leaves that meal at 0. For example,
                                // "3000,3500,,2000" gives 3000, 3500, 0 and 2000.
                                if (str.IndexOf(",") > 0) p[j, i] = Convert.ToInt32(str.Substring(0, str.IndexOf(",")));
                                str = str.Substring(str.IndexOf(",") + 1);
                            }
                            else
                            {
                                p[j, i] = Convert.ToInt32(str);
                                str = "";
                            }
                }
            }
        }

        private void checkBox1_CheckedChanged(object sender, System.EventArgs e)
        {
            // The second range's pickers and separator are shown only while checked; read_Data1,
            // excel3 and Closing test the same box to decide whether to use that range.
            if (checkBox1.Checked)
            {
                dateTimePicker3.Visible = true;
                dateTimePicker4.Visible = true;
                label2.Visible = true;
            }
            else
            {
                dateTimePicker3.Visible = false;
                dateTimePicker4.Visible = false;
                label2.Visible = false;
            }
        }
    }
}
