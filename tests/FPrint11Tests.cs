/*
 * Runs FPrint11's print button on seeded sign-ups and reads the sheet it fills: one row of columns
 * A to P per student, then a Total row. Config gives four per-meal prices for each month, and each
 * of the four mplan digits marks whether that meal was taken that day.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using Excel = Microsoft.Office.Interop.Excel;
using Xunit;

public class FPrint11Tests
{
	// two students' sign-ups, March and April prices, and the labels of part4 and memo1
	static void SignUps(string prefix)
	{
		Screen.Reset(prefix, "2011");
		Screen.Sql("insert into " + prefix + "_student_2011 (id1,id2,name,part1,part2,part3,part4,memo1) values ('S001','10101','홍길동','1','1','1','1','2'),('S002','10102','김철수','1','1','2','','')");
		Screen.Sql("insert into " + prefix + "_mw_2011 (id1,id2,name,ymd,mplan,part1,part2,part3) values "
			+ "('S001','10101','홍길동','2011-03-05','1100','1','1','1'),('S001','10101','홍길동','2011-04-01','0100','1','1','1'),"
			+ "('S001','10101','홍길동','2011-05-01','1111','1','1','1'),('S002','10102','김철수','2011-03-10','0010','1','1','2'),"
			+ "('','10103','급식계획','2011-03-10','1111','','','')");
		Screen.Sql("insert into " + prefix + "_config (item1,item2,yyear,item3) values ('급식비','2011_03','','2000,3000,4000,1000'),"
			+ "('급식비','2011_04','','2100,3100,4100,1100'),('급식비','2011_05','','500,500,500,500'),('구성','6','','a,b,c')");
	}

	static string Row(JaltaVan.FPrint11 form, int row)
	{
		Excel._Worksheet sheet = Screen.Get<Excel._Worksheet>(form, "worksheet");
		string cells = "";
		// An empty cell's Value2 is null and concatenates as nothing, so blanks show as "||".
		for (char c = 'A'; c <= 'P'; c++) cells += sheet.get_Range(c + row.ToString(), Missing.Value).Value2 + "|";
		return cells;
	}

	[Fact]
	public void FeesOfOneRange()
	{
		SignUps("s01_pr1");
		JaltaVan.FPrint11 form = Screen.Open<JaltaVan.FPrint11>("s01", "pr1", "2011-03-02");
		Screen.Call(form, "button1_Click");
		// With the range starting 2011-03-02, March 1100 and April 0100 count. Meal 1 is taken
		// once at 2000, and meal 2 costs 3000 plus 3100, which is 6100, for 3 meals and 8100 in
		// all. May and the row with no id1 are left out.
		Assert.Equal("1|1|1|홍길동|3|8100|1|2000|2|6100|||||teacher|b|", Row(form, 6));
		Assert.Equal("1|1|2|김철수|1|4000|||||1|4000|||||", Row(form, 7));
		Assert.Equal("|||Total|4|12100|1|2000|2|6100|1|4000|0|0|||", Row(form, 8));
		Screen.Get<Excel._Application>(form, "app").Quit();
		form.Close();
	}

	[Fact]
	public void SecondRangeCountsAndDatesAreKept()
	{
		SignUps("s01_pr2");
		JaltaVan.FPrint11 form = Screen.Open<JaltaVan.FPrint11>("s01", "pr2", "2011-03-02");
		Screen.Get<CheckBox>(form, "checkBox1").Checked = true;
		Screen.Get<DateTimePicker>(form, "dateTimePicker3").Value = new DateTime(2011, 5, 1);
		Screen.Get<DateTimePicker>(form, "dateTimePicker4").Value = new DateTime(2011, 5, 31);
		Screen.Call(form, "button1_Click");
		// The May range adds 1111 at 500 each, giving 7 meals and 8100+2000=10100, with meal 1 at
		// 2500 and meal 2 at 6600.
		Assert.Equal("1|1|1|홍길동|7|10100|2|2500|3|6600|1|500|1|500|teacher|b|", Row(form, 6));
		Screen.Get<Excel._Application>(form, "app").Quit();
		form.Close();
		// Reopened with another date, the check box and both ranges are still those last used.
		form = Screen.Open<JaltaVan.FPrint11>("s01", "pr2", "2011-09-09");
		Assert.True(Screen.Get<CheckBox>(form, "checkBox1").Checked);
		Assert.Equal(new DateTime(2011, 3, 2), Screen.Get<DateTimePicker>(form, "dateTimePicker1").Value.Date);
		Assert.Equal(new DateTime(2011, 5, 31), Screen.Get<DateTimePicker>(form, "dateTimePicker4").Value.Date);
		form.Close();
	}
}
