/*
 * Drives FStudent1's roster screen. Roster copies a fixture workbook into excel\mber<year>.xls in
 * the working folder, and the clicks import it, edit it and save it to
 * <school>_<user>_student_<year>. As used here, button4 fills dataSet1 from last year's file and
 * button6 saves it, while button5 fills dataSet2 from this year's file. button2, button1 and
 * button3 paste and save a promotion list, and each import is clicked twice. Saves ask for
 * confirmation, which the AnswerYes timer answers.
 */
using System.Data;
using System.IO;
using System.Windows.Forms;
using Xunit;

public class FStudent1Tests
{
	static void Roster(string data, string year)
	{
		Directory.CreateDirectory("excel");
		File.Copy(Path.Combine(Screen.Root, "tests", "data", data), Path.Combine("excel", "mber" + year + ".xls"));
	}

	[Fact]
	public void LastYearIsCreatedImportedAndSaved()
	{
		Screen.Reset("s01_st1", "2011");
		Screen.Sql("drop table if exists s01_st1_student_2010");
		Roster("mber_id2.xls", "2010");
		JaltaVan.FStudent1 form = Screen.Open<JaltaVan.FStudent1>("s01", "st1", "2011-03-02");
		// The 2010 table was dropped, so opening the screen with a 2011 date creates it again,
		// empty; count(*) comes back as a long.
		Assert.Equal(0L, Screen.Sql("select count(*) from s01_st1_student_2010"));
		Screen.Call(form, "button4_Click");
		Screen.Call(form, "button4_Click");
		DataTable last = Screen.Get<DataSet>(form, "dataSet1").Tables["student"];
		Assert.Equal(2, last.Rows.Count);
		Assert.Equal("HONG", last.Rows.Find("10101")["name"]);
		Timer yes = Screen.AnswerYes();
		Screen.Call(form, "button6_Click");
		yes.Stop();
		Assert.Equal("S002", Screen.Sql("select id1 from s01_st1_student_2010 where id2='10102'"));
		form.Close();
	}

	[Fact]
	public void PromotionListBuildsThisYear()
	{
		Screen.Reset("s01_st2", "2010", "2011");
		Roster("mber_id2.xls", "2010");
		Roster("mber_id2.xls", "2011");
		JaltaVan.FStudent1 form = Screen.Open<JaltaVan.FStudent1>("s01", "st2", "2011-03-02");
		Screen.Call(form, "button4_Click");
		Screen.Call(form, "button4_Click");
		Screen.Call(form, "button5_Click");
		Screen.Call(form, "button5_Click");
		// Latin names: inside the test host Mono's clipboard gives '?' for Hangul asked as Text
		Button paste = Screen.Get<Button>(form, "button2");
		Clipboard.Clear();
		Screen.Call(form, "FStudent1_MouseEnter");
		Assert.False(paste.Visible);
		// a blank line and a line without its three fields are passed over
		Clipboard.SetDataObject("10101\tHONG\t20305\r\n\r\n10103\r\n10102\tKIM\t20101\r\n", true);
		Screen.Call(form, "FStudent1_MouseEnter");
		Assert.True(paste.Visible);
		Timer yes = Screen.AnswerYes();
		Screen.Call(form, "button2_Click");
		Screen.Call(form, "button1_Click");
		Screen.Call(form, "button3_Click");
		yes.Stop();
		// id1 is carried from HONG's row last year, and the parts are split from the new number
		// 20305 as 2, 03 and 05.
		Assert.Equal("S001|HONG|2|3|5", Screen.Sql("select id1||'|'||name||'|'||trim(part1)||'|'||trim(part2)||'|'||trim(part3) from s01_st2_student_2011 where id2='20305'"));
		Assert.Equal(4L, Screen.Sql("select count(*) from s01_st2_student_2011"));
		form.Close();
	}

	[Fact]
	public void RosterWithBlankCellsIsImportedWhole()
	{
		// B1 is empty above the header, and HONG's image, part4 and memo1 are empty
		Screen.Reset("s01_st4", "2010", "2011");
		Roster("mber_gap.xls", "2010");
		Roster("mber_gap.xls", "2011");
		JaltaVan.FStudent1 form = Screen.Open<JaltaVan.FStudent1>("s01", "st4", "2011-03-02");
		foreach (string button in new string[] { "button4_Click", "button5_Click" })
		{
			Screen.Call(form, button);
			Screen.Call(form, button);
		}
		foreach (string set in new string[] { "dataSet1", "dataSet2" })
		{
			DataTable roster = Screen.Get<DataSet>(form, set).Tables["student"];
			Assert.Equal(2, roster.Rows.Count);
			// KIM's image still reads b.jpg, so the blank cells in B1 and in HONG's row do not
			// shift the columns.
			Assert.Equal("b.jpg", roster.Rows.Find("10102")["image"]);
		}
		form.Close();
	}

	[Fact]
	public void NumberedRosterIsImportedThenUpdated()
	{
		Screen.Reset("s01_st3", "2010");
		Roster("mber_no.xls", "2010");
		JaltaVan.FStudent1 form = Screen.Open<JaltaVan.FStudent1>("s01", "st3", "2011-03-02");
		Timer yes = Screen.AnswerYes();
		for (int i = 0; i < 2; i++)
		{
			Screen.Sql("update s01_st3_student_2010 set name='X'");
			Screen.Call(form, "button4_Click");
			Screen.Call(form, "button4_Click");
			Screen.Call(form, "button6_Click");
		}
		yes.Stop();
		// string_agg would join a duplicate with a comma, so a single entry shows that the second
		// round updated the row in place and restored the name that X overwrote.
		Assert.Equal("S101|이영희|1|2|3", Screen.Sql("select string_agg(id1||'|'||name||'|'||trim(part1)||'|'||trim(part2)||'|'||trim(part3), ',') from s01_st3_student_2010 where id2='10203'"));
		form.Close();
	}
}
