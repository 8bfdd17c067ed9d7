using System.Windows.Forms;
using Xunit;

public class INreportTests
{
	[Fact]
	public void OriginIsReadSavedAndRestored()
	{
		Screen.Reset("s01_in1", "2011");
		INreport.FSetup form = Screen.Open<INreport.FSetup>("s01", "in1", "2011-03-02");
		Assert.Equal("", Screen.Sql("select item3 from s01_in1_config where item1='원산지'"));
		TextBox text = Screen.Get<TextBox>(form, "textBox1");
		text.Text = "국내산";
		Screen.Call(form, "button1_Click");
		Assert.Equal("국내산", Screen.Sql("select item3 from s01_in1_config where item1='원산지'"));
		text.Text = "수입산";
		Screen.Call(form, "button2_Click");
		Assert.Equal("국내산", text.Text);
		form.Close();
	}
}
