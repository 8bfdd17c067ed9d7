/*
 * A settings form that edits values kept either in a local XML file or in a per-user database
 * table, picked through two linked combo boxes. On load it takes the login array from its Tag,
 * loads or creates config.xml and fills the first combo. Changing the first combo refills the
 * second. Changing the second fills the text box from XML, from the database, or opens a password
 * form. Editing the text locks both combos until save or cancel; save writes back to the store the
 * value came from, and closing stores the form's position in config.xml.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using System.Xml;
using System.Data.SqlClient;
using JaltaVan.Service;

namespace JaltaVan
{
	public class FSetup : System.Windows.Forms.Form
	{
		private String drcommand;
		private Service.Service service1 = new JaltaVan.Service.Service();
		private System.Xml.XmlDocument doc;
		private System.Xml.XmlNode newRoot;
		private System.Xml.XmlNode node1;
		private System.Xml.XmlNode node2;
		private System.Xml.XmlNode node3;
		private System.Windows.Forms.Button button2;
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.ComboBox comboBox2;
		private System.Windows.Forms.TextBox textBox1;
		private System.Windows.Forms.ComboBox comboBox1;
		/// <summary>
		/// Indexes 1 and 3 form the table prefix "{1}_{3}_config"; index 5 is tested for null as a
		/// login check and set to "Login" or "FLogin" when the form closes itself.
		/// </summary>
		String[] userinfo=new String[11]; // MDIParent1로부터 받은 정보를 Array로 가져옴
		/// <summary>
		/// 필수 디자이너 변수입니다.
		/// </summary>
		private System.ComponentModel.Container components = null;
		
		public FSetup()
		{
			//
			// 필수 디자이너 지원에 필요합니다.
			//
			InitializeComponent();		
		}

		/// <summary>
		/// 사용중인 모든 리소스를 정리합니다.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form 디자이너에서 생성한 코드
		/// <summary>
		/// 디자이너 지원에 필요한 메서드입니다.
		/// 이 메서드의 내용을 코드 편집기로 수정하지 마십시오.
		/// </summary>
		private void InitializeComponent()
		{
			this.button2 = new System.Windows.Forms.Button();
			this.button1 = new System.Windows.Forms.Button();
			this.comboBox2 = new System.Windows.Forms.ComboBox();
			this.textBox1 = new System.Windows.Forms.TextBox();
			this.comboBox1 = new System.Windows.Forms.ComboBox();
			this.SuspendLayout();
			// 
			// button2
			// 
			this.button2.Enabled = false;
			this.button2.Location = new System.Drawing.Point(120, 144);
			this.button2.Name = "button2";
			this.button2.Size = new System.Drawing.Size(80, 24);
			this.button2.TabIndex = 10;
			this.button2.Text = "취소";
			this.button2.Click += new System.EventHandler(this.button2_Click);
			// 
			// button1
			// 
			this.button1.Enabled = false;
			this.button1.ForeColor = System.Drawing.SystemColors.Desktop;
			this.button1.Location = new System.Drawing.Point(40, 144);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(80, 24);
			this.button1.TabIndex = 9;
			this.button1.Text = "저장";
			this.button1.Click += new System.EventHandler(this.button1_Click);
			// 
			// comboBox2
			// 
			this.comboBox2.Location = new System.Drawing.Point(88, 64);
			this.comboBox2.Name = "comboBox2";
			this.comboBox2.Size = new System.Drawing.Size(272, 20);
			this.comboBox2.TabIndex = 8;
			this.comboBox2.Text = "comboBox2";
			this.comboBox2.SelectedIndexChanged += new System.EventHandler(this.comboBox2_SelectedIndexChanged);
			// 
			// textBox1
			// 
			this.textBox1.ImeMode = System.Windows.Forms.ImeMode.Hangul;
			this.textBox1.Location = new System.Drawing.Point(40, 176);
			this.textBox1.Multiline = true;
			this.textBox1.Name = "textBox1";
			this.textBox1.Size = new System.Drawing.Size(400, 32);
			this.textBox1.TabIndex = 7;
			this.textBox1.Text = "textBox1";
			this.textBox1.TextChanged += new System.EventHandler(this.textBox1_TextChanged);
			// 
			// comboBox1
			// 
			this.comboBox1.Location = new System.Drawing.Point(40, 24);
			this.comboBox1.Name = "comboBox1";
			this.comboBox1.Size = new System.Drawing.Size(272, 20);
			this.comboBox1.TabIndex = 6;
			this.comboBox1.Text = "comboBox1";
			this.comboBox1.SelectedIndexChanged += new System.EventHandler(this.comboBox1_SelectedIndexChanged);
			// 
			// FSetup
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.ClientSize = new System.Drawing.Size(480, 238);
			this.Controls.Add(this.button2);
			this.Controls.Add(this.button1);
			this.Controls.Add(this.comboBox2);
			this.Controls.Add(this.textBox1);
			this.Controls.Add(this.comboBox1);
			this.Name = "FSetup";
			this.Text = "FSetup";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.FSetup_Closing);
			this.Load += new System.EventHandler(this.FSetup_Load);
			this.ResumeLayout(false);

		}
		#endregion

		private void FSetup_Load(object sender, System.EventArgs e)
		{
			//////////// 로그인정보
			if (Tag==null)
			{
				// With no Tag there is no login data, so the array is handed to the active form
				// and this form closes before doc is created; FSetup_Closing relies on doc being
				// null here.
				userinfo[5]="Login";
				Hide();
				if (Form.ActiveForm != null)
				{
					Form.ActiveForm.Tag = userinfo;
					Form.ActiveForm.Refresh();
				}
				Close();
				return;
			}
			else
			{
				userinfo=(string[]) Tag;
				Tag=null;
			}

			// A missing file gives an in-memory document with a declaration and an empty setup
			// root; nothing reaches disk until a save or close.
			doc=new XmlDocument();
			if (File.Exists("config.xml"))
				doc.Load("config.xml");
			else
			{
				XmlDeclaration xmldecl = doc.CreateXmlDeclaration("1.0", null, null);
				doc.AppendChild(xmldecl);
				XmlElement root = doc.CreateElement("setup");
				doc.AppendChild(root);
			}

			/////// 비정형 환경변수설정
			comboBox1.Items.Add("학교정보");
			comboBox1.Items.Add("구분명");
			comboBox1.Items.Add("구성");
			comboBox1.Items.Add("Message");
			comboBox1.SelectedItem="학교정보";
			// The explicit call runs the cascade even when setting SelectedItem raised no change
			// event, so the handler may run twice.
			this.comboBox1_SelectedIndexChanged(sender, e);
		}

		private void comboBox1_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			comboBox2.Items.Clear();

			// Text matching no case leaves comboBox2 empty, and the cascade then falls to the
			// database read with an empty key.
			switch (comboBox1.Text)
			{
				case "학교정보":
					comboBox2.Items.Add("학교명");
					comboBox2.Items.Add("주소");
					comboBox2.Items.Add("Tel");
					comboBox2.Items.Add("PWD");
					comboBox2.Items.Add("담당자");
					comboBox2.Items.Add("Mobile");
					comboBox2.Items.Add("Mail");
					comboBox2.SelectedItem="학교명";
					break;
				case "구분명":
					comboBox2.Items.Add("1");
					comboBox2.Items.Add("2");
					comboBox2.Items.Add("3");
					comboBox2.Items.Add("6");
					comboBox2.SelectedItem="1";
					break;
				case "구성":
					comboBox2.Items.Add("1");
					comboBox2.Items.Add("2");
					comboBox2.Items.Add("3");
					comboBox2.Items.Add("6");
					comboBox2.SelectedItem="1";
					break;
				case "Message":
					comboBox2.Items.Add("Login");
					comboBox2.Items.Add("신청접수");
					comboBox2.Items.Add("결과보기");
					comboBox2.SelectedItem="Login";
					break;
			}
			this.comboBox2_SelectedIndexChanged(sender, e);
		}

		private void comboBox2_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			textBox1.Text="";
			Form k;

			switch (comboBox2.Text)	
			{
				case "학교명":
					// For example the path becomes setup/학교정보/학교명; a missing node leaves the text
					// box empty.
					node1 =doc.SelectSingleNode("setup/"+comboBox1.Text+"/"+comboBox2.Text);
					if (node1 !=null)
						textBox1.Text=node1.InnerText;
					break;
				case "PWD":
					// FPassWord is shown non-modally and centred after Show so its size is known;
					// the text box is hidden for this key.
					k=new FPassWord();
					k.Tag = userinfo;
					k.Height=176;
					k.Show();
					k.Top=this.Top+(this.Height-k.Height)/2;
					k.Left=this.Left+(this.Width-k.Width)/2;
					break;
				default:
					// Every key other than 학교명 and PWD is read from the database table.
					ConfigDB_Read();
					break;
			}

			if (comboBox2.Text == "PWD")
				textBox1.Visible=false;
			else
				textBox1.Visible=true;
			// Setting textBox1.Text above raises TextChanged, which enables the buttons and locks
			// the combos; these resets must stay after every text assignment.
			button1.Enabled=false;
			button2.Enabled=false;
			comboBox1.Enabled=true;
			comboBox2.Enabled=true;			
		}

		private void button1_Click(object sender, System.EventArgs e)
		{
			button1.Enabled=false;
			button2.Enabled=false;
			comboBox1.Enabled=true;
			comboBox2.Enabled=true;
			XmlTextWriter saveAs;
			switch (comboBox2.Text)	
			{
				case "학교명":
					// Category and key nodes are created on demand, then the whole document is
					// rewritten to config.xml.
					node1 =doc.SelectSingleNode("setup/"+comboBox1.Text);
					if (node1 == null)
					{
						newRoot=doc.SelectSingleNode("setup");
						node1=doc.CreateNode(XmlNodeType.Element,comboBox1.Text,null);
						newRoot.AppendChild(node1);
					}
					node2 =doc.SelectSingleNode("setup/"+comboBox1.Text+"/"+comboBox2.Text);
					if (node2 == null)
					{
						node2=doc.CreateNode(XmlNodeType.Element,comboBox2.Text,null);
						node1.AppendChild(node2);
					}
					node2.InnerText=textBox1.Text;
					saveAs=new XmlTextWriter("config.xml",null);
					saveAs.Formatting=Formatting.Indented;
					doc.WriteContentTo(saveAs);
					saveAs.Close();
					break;
				default:
					// Quotes in the values are doubled; the update only hits a row that
					// ConfigDB_Read inserted when the key was first shown.
					drcommand="update "+userinfo[1]+"_"+userinfo[3]+"_config set item3='"+textBox1.Text.Replace("'","''")+"' where item1='"+comboBox1.Text.Replace("'","''")+"' and item2='"+comboBox2.Text.Replace("'","''")+"'";
					service1.NonQuery(drcommand);
					break;
			}
		}

		/// <summary>
		/// Programmatic text changes also land here, so callers that set text undo these settings
		/// afterwards.
		/// </summary>
		private void textBox1_TextChanged(object sender, System.EventArgs e)
		{
			button1.Enabled=true;
			button2.Enabled=true;
			comboBox1.Enabled=false;
			comboBox2.Enabled=false;
		}

		private void ConfigDB_Read()
		{
			/// 권한점검
			if (userinfo[5]==null)
			{
				userinfo[5]="FLogin";
				Hide();
				if (Form.ActiveForm != null)
					Form.ActiveForm.Tag = userinfo;
				Close();
				return;
			}
			object obj;
			drcommand ="select item3 from "+userinfo[1]+"_"+userinfo[3]+"_config  where item1='"+comboBox1.Text.Replace("'","''")+"' and item2='"+comboBox2.Text.Replace("'","''")+"'";
			obj=service1.Scalar(drcommand);
			// A missing row is inserted with empty yyear and item3, so the later update in
			// button1_Click finds it.
			if (obj==null)
			{
				drcommand ="insert into "+userinfo[1]+"_"+userinfo[3]+"_config (item1,item2,yyear,item3) values ('"+comboBox1.Text.Replace("'","''")+"','"+comboBox2.Text.Replace("'","''")+"','','')";
				service1.NonQuery(drcommand);
			}
			else
				textBox1.Text=obj.ToString();
		}

		private void button2_Click(object sender, System.EventArgs e)
		{
			// Cancel discards edits by re-reading the stored value through the second combo's
			// handler.
			comboBox2_SelectedIndexChanged(null,null);
		}

		private void FSetup_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// 로그인정보 없이 Load에서 닫히면 저장할 설정이 없다
			if (doc == null)
				return;
			// Top and Left nodes are created on demand and the whole document, including earlier
			// saves, is written over config.xml.
			node1 =doc.SelectSingleNode("setup/FSetup");
			if (node1 == null)
			{
				newRoot=doc.SelectSingleNode("setup");
				node1=doc.CreateNode(XmlNodeType.Element,"FSetup",null);
				newRoot.AppendChild(node1);
			}
			node2 =doc.SelectSingleNode("setup/FSetup/Top");
			if (node2 == null)
			{
				node2=doc.CreateNode(XmlNodeType.Element,"Top",null);
				node1.AppendChild(node2);
			}
			node2.InnerText=Top.ToString();
			node3 =doc.SelectSingleNode("setup/FSetup/Left");
			if (node3 == null)
			{
				node3=doc.CreateNode(XmlNodeType.Element,"Left",null);
				node1.AppendChild(node3);
			}
			node3.InnerText=Left.ToString();
			XmlTextWriter saveAs=new XmlTextWriter("config.xml",null);
			saveAs.Formatting=Formatting.Indented;
			doc.WriteContentTo(saveAs);
			saveAs.Close();
		}
	}
}
