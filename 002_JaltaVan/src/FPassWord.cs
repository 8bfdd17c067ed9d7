/*
 * Stores the school password typed here in the user's config table, as the row with item1 "학교정보",
 * item2 "PWD" and an empty year. The opener puts the userinfo array in Tag before showing the
 * form. Load moves it into userinfo, and the save button reads the school from userinfo[1] and the
 * user from userinfo[3].
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace JaltaVan
{
	/// <summary>
	/// 학교정보/PWD: 학교 비밀번호를 저장합니다.
	/// </summary>
	public class FPassWord : System.Windows.Forms.Form
	{
		private INreport.kr.co.albetec.www.login lservice1=new INreport.kr.co.albetec.www.login();
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox textBox1;
		private System.Windows.Forms.Button button1;
		String[] userinfo=new String[11];
		/// <summary>
		/// 필수 디자이너 변수입니다.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public FPassWord()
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
			this.label1 = new System.Windows.Forms.Label();
			this.textBox1 = new System.Windows.Forms.TextBox();
			this.button1 = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(24, 28);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(72, 20);
			this.label1.TabIndex = 0;
			this.label1.Text = "비밀번호";
			// 
			// textBox1
			// 
			this.textBox1.Location = new System.Drawing.Point(96, 24);
			this.textBox1.Name = "textBox1";
			this.textBox1.PasswordChar = '*';
			this.textBox1.Size = new System.Drawing.Size(160, 21);
			this.textBox1.TabIndex = 1;
			this.textBox1.Text = "";
			// 
			// button1
			// 
			this.button1.Location = new System.Drawing.Point(96, 64);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(80, 24);
			this.button1.TabIndex = 2;
			this.button1.Text = "저장";
			this.button1.Click += new System.EventHandler(this.button1_Click);
			// 
			// FPassWord
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.ClientSize = new System.Drawing.Size(288, 142);
			this.Controls.Add(this.button1);
			this.Controls.Add(this.textBox1);
			this.Controls.Add(this.label1);
			this.Name = "FPassWord";
			this.Text = "PWD";
			this.Load += new System.EventHandler(this.FPassWord_Load);
			this.ResumeLayout(false);

		}
		#endregion

		private void FPassWord_Load(object sender, System.EventArgs e)
		{
			userinfo=(string[]) Tag;
			Tag=null;
		}

		private void button1_Click(object sender, System.EventArgs e)
		{
			// FindC returns the string "null", not a null reference, when there is no row or item3
			// is NULL. In that case a row is inserted; otherwise its item3 is updated.
			if (lservice1.FindC(userinfo[1],userinfo[3],"학교정보","PWD","")=="null")
				lservice1.InsC(userinfo[1],userinfo[3],"학교정보","PWD","",textBox1.Text);
			else
				lservice1.UpdC(userinfo[1],userinfo[3],"학교정보","PWD","",textBox1.Text);
			Close();
		}
	}
}
