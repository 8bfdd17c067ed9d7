/*
 * Tests JaltaVan.FSetup. Its items are saved to and reloaded from the user's config table, closing
 * writes config.xml, and choosing PWD hands password entry to FPassWord.
 */
using System.IO;
using System.Windows.Forms;
using Xunit;

public class JaltaVanFSetupTests
{
	[Fact]
	public void ItemsAreReadInsertedAndSaved()
	{
		Screen.Reset("s01_js1", "2011");
		JaltaVan.FSetup form = Screen.Open<JaltaVan.FSetup>("s01", "js1", "2011-03-02");
		TextBox text = Screen.Get<TextBox>(form, "textBox1");
		text.Text = "한국중학교";
		Screen.Call(form, "button1_Click");
		Screen.Get<ComboBox>(form, "comboBox1").SelectedItem = "구성";
		Screen.Get<ComboBox>(form, "comboBox2").SelectedItem = "6";
		// Choosing an item that has no row yet creates one with an empty item3.
		Assert.Equal("", Screen.Sql("select item3 from s01_js1_config where item1='구성' and item2='6'"));
		text.Text = "교사,형제";
		Screen.Call(form, "button1_Click");
		Assert.Equal("교사,형제", Screen.Sql("select item3 from s01_js1_config where item1='구성' and item2='6'"));
		text.Text = "";
		Screen.Call(form, "button2_Click");
		Assert.Equal("교사,형제", text.Text);
		form.Top = 77;
		form.Close();
		string xml = File.ReadAllText("config.xml");
		Assert.Contains("<학교명>한국중학교</학교명>", xml);
		Assert.Contains("<Top>77</Top>", xml);
		// opened without the user's data, it closes itself
		form = new JaltaVan.FSetup();
		form.Show();
		Application.DoEvents();
		Assert.True(form.IsDisposed);
	}

	[Fact]
	public void PasswordIsStoredThroughFPassWord()
	{
		Screen.Reset("s01_js2", "2011");
		JaltaVan.FSetup form = Screen.Open<JaltaVan.FSetup>("s01", "js2", "2011-03-02");
		Screen.Get<ComboBox>(form, "comboBox2").SelectedItem = "PWD";
		// Selecting PWD hides textBox1 and opens FPassWord, found by its Name among the open
		// forms. Its save writes the row and closes it.
		Application.DoEvents();
		Assert.False(Screen.Get<TextBox>(form, "textBox1").Visible);
		JaltaVan.FPassWord password = (JaltaVan.FPassWord)Application.OpenForms["FPassWord"];
		Screen.Get<TextBox>(password, "textBox1").Text = "s3cret";
		Screen.Call(password, "button1_Click");
		Assert.Equal("s3cret", Screen.Sql("select item3 from s01_js2_config where item1='학교정보' and item2='PWD'"));
		Assert.Null(Application.OpenForms["FPassWord"]);
		form.Close();
	}
}
