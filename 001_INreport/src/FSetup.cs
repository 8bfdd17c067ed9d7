/*
 * A settings form where the user picks a category, sees its stored text in a text box, edits it
 * and saves it. 학교정보 is kept in a local config.xml document. The other categories are read and
 * written through lservice1 against a per-user table whose name is built from userinfo. Loading
 * fills the first combo and triggers the first read. Changing either combo reloads the text,
 * typing locks both combos and enables save and cancel, and closing records the window position
 * into config.xml.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using System.IO;
using System.Xml;

namespace INreport
{
	/// <summary>
	/// FSetup에 대한 요약 설명입니다.
	/// </summary>
	public class FSetup : System.Windows.Forms.Form
	{   /// <summary>
		/// 필수적인 디자이너 변수입니다.
		/// </summary>
		private string drcommand;
		/// <summary>
		/// Table name built in FSetup_Load as userinfo[1]_userinfo[3]_config; it stays null when no
		/// Tag was passed in.
		/// </summary>
		string config;

		/// <summary>
		/// Replaced by the array from the form's Tag. Index 5, when null, makes ConfigDB_Read close
		/// this form.
		/// </summary>
		private string[] userinfo=new string[11];

		INreport.kr.co.albetec.www.login lservice1=new INreport.kr.co.albetec.www.login();

		/// <summary>
		/// In-memory copy of config.xml, loaded in FSetup_Load and written back when 학교정보 is saved
		/// and when the form closes.
		/// </summary>
		private System.Xml.XmlDocument doc; 
		private System.Xml.XmlNode newRoot;
		private System.Xml.XmlNode node1;
		private System.Xml.XmlNode node2;
		private System.Xml.XmlNode node3;

		private System.Data.DataSet dataSet1;

		private System.Windows.Forms.Button button2;
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.ComboBox comboBox2;
		private System.Windows.Forms.TextBox textBox1;
		private System.Windows.Forms.ComboBox comboBox1;
		private System.ComponentModel.Container components = null;

		public FSetup()
		{
			//
			// Windows Form 디자이너 지원에 필요합니다.
			//
			InitializeComponent();
		}

		/// <summary>
		/// 사용 중인 모든 리소스를 정리합니다.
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
		/// 디자이너 지원에 필요한 메소드입니다.
		/// 이 메소드의 내용을 코드 편집기로 수정하지 마십시오.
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
			// 컴포넌트 처리인수를 얻는다 사용자정보:한국cert,성명,아이디,부서,학교구분0초,화면이동시 사용하는 폼명
			if(Tag!=null)
			{
				userinfo=(string[])Tag;
				Tag=null;
				config=userinfo[1]+"_"+userinfo[3]+"_config";
			}

			// A missing file gives a new document with a declaration and an empty setup root, so
			// later SelectSingleNode("setup") calls still find the root.
			doc=new XmlDocument();
			if(File.Exists("config.xml")) doc.Load("config.xml"); 
			else
			{
				XmlDeclaration dec = doc.CreateXmlDeclaration("1.0",null,null);
				doc.AppendChild(dec);
				XmlElement root= doc.CreateElement("setup");
				doc.AppendChild(root);
			}

			comboBox1.Items.Add("학교정보");
			comboBox1.Items.Add("원산지");
			comboBox1.Items.Add("업체군");
			comboBox1.Items.Add("납품업체");

			// Setting SelectedItem raises SelectedIndexChanged, which can already close the form
			// through ConfigDB_Read, so the explicit call is skipped once the form is disposed.
			comboBox1.SelectedItem="원산지";
			if(!IsDisposed) comboBox1_SelectedIndexChanged(sender,e);
		}

		private void comboBox1_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// These two categories hide the second combo and take their text directly from
			// ConfigDB_Read.
			if(comboBox1.Text=="원산지" || comboBox1.Text=="업체군")
			{
				comboBox2.Visible=false;
				ConfigDB_Read();
				// This reset comes after the text is set, because writing textBox1.Text raises
				// TextChanged, which enables the buttons and locks the combos.
				button1.Enabled=false;
				button2.Enabled=false;
				comboBox1.Enabled=true;
				comboBox2.Enabled=true;				
			}
			else
			{
				comboBox2.Items.Clear();
				switch (comboBox1.Text)
				{
					case "학교정보":
						comboBox2.Items.Add("학교명");
						break;
					case "납품업체":
						// 잘라서 추가 구분=업체군
						drcommand="select item3 from "+config+" where item1='업체군'";
						string Scl=lservice1.Scalar(drcommand);

						// The text "null" is treated as no result and replaced by four default
						// groups.
						if (Scl=="null") Scl="공산품,김치류,농수산물,축산물";

						int i;
						// Splits at each comma: "A,B" adds A, then B. A comma at index 0 is not
						// split, so the remaining text is added as one item.
						while (1==1)
						{
							i=Scl.IndexOf(",");
							if (i>0)
							{
								comboBox2.Items.Add(Scl.Substring(0,i));
								Scl=Scl.Substring(i+1);
							}
							else
							{
								comboBox2.Items.Add(Scl);
								break;
							}
						}
						break;
				}
				comboBox2.Visible=true;
				comboBox2.SelectedIndex=0;
				this.comboBox2_SelectedIndexChanged(sender,e);
			}
			
		}

		private void comboBox2_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			textBox1.Text="";
			switch (comboBox2.Text)
			{
				case "학교명":
					// 학교명 is read from config.xml at setup/학교정보/학교명 rather than from the service.
					node1=doc.SelectSingleNode("setup/"+comboBox1.Text+"/"+comboBox2.Text);
					if(node1!=null) textBox1.Text=node1.InnerText;
					break;
				default:
					ConfigDB_Read();
					break;
			}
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

			switch (comboBox1.Text)
			{
				case "학교정보":
					// Creates any missing setup/category and setup/category/item elements before
					// storing the text, then rewrites the whole file with indentation.
					node1=doc.SelectSingleNode("setup/"+comboBox1.Text);
					if(node1==null)
					{
						newRoot=doc.SelectSingleNode("setup");
						node1=doc.CreateNode(XmlNodeType.Element,comboBox1.Text,null);

						newRoot.AppendChild(node1);
					}
				
					node2=doc.SelectSingleNode("setup/"+comboBox1.Text+"/"+comboBox2.Text);
					if(node2==null)
					{
						node2=doc.CreateNode(XmlNodeType.Element,comboBox2.Text,null);
						node1.AppendChild(node2);
					}
					node2.InnerText=textBox1.Text;
					XmlTextWriter tw = new XmlTextWriter("config.xml",null); 
					tw.Formatting = Formatting.Indented; 
					doc.WriteContentTo(tw); 
					tw.Close(); 
					break;
				case "납품업체":
					//업체명,증개 컬럼추가. 증개분리
					string name,detail;
					// Splits at the first comma: "Acme,Seoul" gives name "Acme" and detail
					// "Seoul". Without a comma, detail is empty.
					if(textBox1.Text.IndexOf(",")>-1)
					{
						name=textBox1.Text.Substring(0,textBox1.Text.IndexOf(","));
						detail=textBox1.Text.Substring(textBox1.Text.IndexOf(",")+1);
					}
					else
					{
						name=textBox1.Text;
						detail="";
					}
					// Doubling apostrophes keeps them inside the quoted SQL literals.
					name=name.Replace("'","''");
					detail=detail.Replace("'","''");
				
					// The row is keyed by the second combo's index, stored in yyear. If the update
					// changes no row, an insert creates one.
					drcommand="update "+config+" set item2='"+name+"',item3='"+detail+"' where item1='납품업체' and yyear='"+comboBox2.SelectedIndex.ToString()+"'";
					
					int xx=lservice1.NonQuery(drcommand);
					if(xx<1)
					{
						drcommand="insert into "+config+" (item1,item2,yyear,item3) values ('납품업체','"+name+"','"+comboBox2.SelectedIndex.ToString()+"','"+detail+"')";
						lservice1.NonQuery(drcommand);
					}
					break;
				default:
					// Other categories go through UpdC with the same two userinfo fields that form
					// the table name.
					lservice1.UpdC(userinfo[1],userinfo[3],comboBox1.Text,"","",textBox1.Text);
					break;

			}
		
	 
		}

		private void textBox1_TextChanged(object sender, System.EventArgs e)
		{
			button1.Enabled=true;
			button2.Enabled=true;
			comboBox1.Enabled=false;
			comboBox2.Enabled=false;
		}

		private void ConfigDB_Read()
		{
			string Scl;

			// The array, now holding "FLogin", is handed to whichever form is active through its
			// Tag before this form closes.
			if(userinfo[5]==null)
			{
				//로그인 폼이 한번도 생성 되지 않은 상태는
				//자신을 닫을때 로그인 폼을 만들어 준다.
				userinfo[5]="FLogin";
				this.Hide();

				Form activeform=Form.ActiveForm;
				if(activeform!=null) activeform.Tag=userinfo;
				this.Close();
				return;
			}

			switch (comboBox1.Text)
			{
				case "납품업체":
					// Returns item2 and item3 joined by a comma, the same shape that button1_Click
					// splits.
					drcommand="select item2+','+item3 from "+config+" where item1='납품업체' and yyear='"+comboBox2.SelectedIndex.ToString()+"'";
					Scl=lservice1.Scalar(drcommand);
					break;
				default:
					Scl=lservice1.FindC(userinfo[1],userinfo[3],comboBox1.Text,"","");
					// When nothing is found, InsC adds an entry with empty text and the box is
					// cleared.
					if(Scl=="null") lservice1.InsC(userinfo[1],userinfo[3],comboBox1.Text,"","","");
					break;
			}
			
			if (Scl=="null") textBox1.Text="";
			else textBox1.Text=Scl;
			
		}

		private void button2_Click(object sender, System.EventArgs e)
		{
			// Cancel reloads the current entry, discarding edits and resetting the buttons.
			comboBox2_SelectedIndexChanged(null,null);
		}

		/// <summary>
		/// Pads with twenty spaces so at least 20 bytes exist. Each byte's decimal text is
		/// right-padded to three digits and its digits summed; byte 65 gives "650", which adds 11.
		/// The second loop adds the same bytes again, doubling the sum, and the result is (sum+578)
		/// followed by twice the sum.
		/// </summary>
		private string mkpwd()
		{
			byte[] ByteArray;
			string temp="",pwd;
			int die=0,x;
			System.Text.UnicodeEncoding encoding=new System.Text.UnicodeEncoding();
			pwd=comboBox2.Text+textBox1.Text;
			pwd=pwd+"                    ";
			ByteArray=encoding.GetBytes(pwd);

			die=0;
			for (x=0;x<20;x++)
			{
				temp=ByteArray[x].ToString().PadRight(3,'0');
				die=die+(int.Parse(temp.Substring(0,1))+int.Parse(temp.Substring(1,1))+int.Parse(temp.Substring(2,1)));
			}
			pwd=(die+578).ToString();

			for (x=19;x>-1;x=x-1)
			{
				temp=ByteArray[x].ToString().PadRight(3,'0');
				die=die+(int.Parse(temp.Substring(0,1))+int.Parse(temp.Substring(1,1))+int.Parse(temp.Substring(2,1)));
			}
			return pwd+die.ToString();
		}

		private void FSetup_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Stores Top and Left under setup/FSetup, creating the elements if needed, then
			// rewrites config.xml. This also runs when ConfigDB_Read closes the form.
			node1=doc.SelectSingleNode("setup/FSetup");
			if(node1==null)
			{
				newRoot=doc.SelectSingleNode("setup");
				node1=doc.CreateNode(XmlNodeType.Element,"FSetup",null);

				newRoot.AppendChild(node1);
			}
			node2=doc.SelectSingleNode("setup/FSetup/Top");
			if(node2==null)
			{
				node2=doc.CreateNode(XmlNodeType.Element,"Top",null);
				node1.AppendChild(node2);
			}
			node2.InnerText=this.Top.ToString();
			node3=doc.SelectSingleNode("setup/FSetup/Left");
			if(node3==null)
			{
				node3=doc.CreateNode(XmlNodeType.Element,"Left",null);
				node1.AppendChild(node3);
			}
			node3.InnerText=this.Left.ToString();
			
			XmlTextWriter tw = new XmlTextWriter("config.xml",null); 
			tw.Formatting = Formatting.Indented; 
			doc.WriteContentTo(tw); 
			tw.Close(); 
		}
	}

}
