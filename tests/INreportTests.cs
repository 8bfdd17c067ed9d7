/*
 * Tests INreport.FSetup, a settings screen over the same config table. It covers starting through
 * Program.Main, reading and saving the origin, supplier groups, and the school name and window
 * position kept in config.xml.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

public class INreportTests
{
	[Fact]
	public void StartOpensTheScreenWithTheUserinfoGiven()
	{
		Screen.Reset("s01_in0", "2011");
		Screen.Sql("insert into s01_in0_config (item1,item2,yyear,item3) values ('원산지','','','국내산')");
		string shown = null;
		Timer timer = new Timer();
		timer.Interval = 200;
		// The tick comes once Application.Run's message loop is going; closing the newest open
		// form ends that loop, so Invoke returns.
		timer.Tick += delegate
		{
			timer.Stop();
			Form form = Application.OpenForms[Application.OpenForms.Count - 1];
			shown = form.GetType().FullName + " " + Screen.Get<TextBox>(form, "textBox1").Text;
			form.Close();
		};
		timer.Start();
		MethodInfo main = typeof(INreport.FSetup).Assembly.GetType("Program").GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static);
		// After the class name, the arguments fill userinfo[0..5], so the school is s01, the user
		// in0 and the date 2011-03-02.
		main.Invoke(null, new object[] { new string[] { "INreport.FSetup", "", "s01", "", "in0", "2011-03-02", "FSetup" } });
		Assert.Equal("INreport.FSetup 국내산", shown);
		// without the user's data the screen closes itself, sending the user back to sign in
		shown = null;
		Exception error = null;
		System.Threading.ThreadExceptionEventHandler record = (sender, e) => error = e.Exception;
		Application.ThreadException += record;
		timer.Start();
		// With only the class name, every userinfo entry is null. The screen closes before the 200
		// ms tick without an unhandled exception, so shown stays null.
		main.Invoke(null, new object[] { new string[] { "INreport.FSetup" } });
		timer.Stop();
		Application.ThreadException -= record;
		Assert.Null(error);
		Assert.Null(shown);
	}

	[Fact]
	public void OriginIsReadSavedAndRestored()
	{
		Screen.Reset("s01_in1", "2011");
		INreport.FSetup form = Screen.Open<INreport.FSetup>("s01", "in1", "2011-03-02");
		// Opening the screen adds an empty origin row, so the query returns "" rather than null.
		Assert.Equal("", Screen.Sql("select item3 from s01_in1_config where item1='원산지'"));
		TextBox text = Screen.Get<TextBox>(form, "textBox1");
		text.Text = "국내산";
		Screen.Call(form, "button1_Click");
		Assert.Equal("국내산", Screen.Sql("select item3 from s01_in1_config where item1='원산지'"));
		text.Text = "수입산";
		// button2 reloads the saved value over the unsaved text.
		Screen.Call(form, "button2_Click");
		Assert.Equal("국내산", text.Text);
		form.Close();
	}

	[Fact]
	public void SuppliersOfEachGroup()
	{
		Screen.Reset("s01_in2", "2011");
		INreport.FSetup form = Screen.Open<INreport.FSetup>("s01", "in2", "2011-03-02");
		ComboBox category = Screen.Get<ComboBox>(form, "comboBox1");
		ComboBox group = Screen.Get<ComboBox>(form, "comboBox2");
		TextBox text = Screen.Get<TextBox>(form, "textBox1");
		category.SelectedItem = "납품업체";
		Assert.Equal(new object[] { "공산품", "김치류", "농수산물", "축산물" }, new System.Collections.ArrayList(group.Items).ToArray());
		category.SelectedItem = "업체군";
		text.Text = "쌀,채소";
		Screen.Call(form, "button1_Click");
		category.SelectedItem = "납품업체";
		Assert.Equal(new object[] { "쌀", "채소" }, new System.Collections.ArrayList(group.Items).ToArray());
		group.SelectedIndex = 1;
		text.Text = "한국식품,대표 홍길동";
		Screen.Call(form, "button1_Click");
		// The first comma field goes to item2 and the rest to item3, and yyear holds the chosen
		// group's index, here 1 for 채소.
		Assert.Equal("한국식품|대표 홍길동", Screen.Sql("select item2||'|'||item3 from s01_in2_config where item1='납품업체' and yyear='1'"));
		text.Text = "새식품";
		Screen.Call(form, "button1_Click");
		// A second save for the same group replaces the row. Reloading then joins the name and an
		// empty rest as "새식품,".
		Assert.Equal(1L, Screen.Sql("select count(*) from s01_in2_config where item1='납품업체'"));
		text.Text = "";
		Screen.Call(form, "button2_Click");
		Assert.Equal("새식품,", text.Text);
		form.Close();
	}

	[Fact]
	public void SchoolNameAndPositionGoToConfigXml()
	{
		Screen.Reset("s01_in3", "2011");
		INreport.FSetup form = Screen.Open<INreport.FSetup>("s01", "in3", "2011-03-02");
		Screen.Get<ComboBox>(form, "comboBox1").SelectedItem = "학교정보";
		Screen.Get<TextBox>(form, "textBox1").Text = "한국초등학교";
		Screen.Call(form, "button1_Click");
		// Closing writes the school name and the form's Left into config.xml in the working
		// folder.
		form.Left = 123;
		form.Close();
		string xml = File.ReadAllText("config.xml");
		Assert.Contains("<학교명>한국초등학교</학교명>", xml);
		Assert.Contains("<Left>123</Left>", xml);
		form = Screen.Open<INreport.FSetup>("s01", "in3", "2011-03-02");
		Screen.Get<ComboBox>(form, "comboBox1").SelectedItem = "학교정보";
		Assert.Equal("한국초등학교", Screen.Get<TextBox>(form, "textBox1").Text);
		form.Close();
	}
}
