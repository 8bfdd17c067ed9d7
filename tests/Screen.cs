using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Npgsql;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Opens the screens as the start does and reaches their controls; each test works in a
// folder of its own (config.xml, excel\) and on tables of its own prefix.
static class Screen
{
	public static string Root = FindRoot();

	static string FindRoot()
	{
		string dir = AppDomain.CurrentDomain.BaseDirectory;
		while (!File.Exists(Path.Combine(dir, "App.csproj"))) dir = Path.GetDirectoryName(dir);
		return dir;
	}

	// fresh tables for <school>_<user> and the given years, and a fresh working folder
	public static void Reset(string prefix, params string[] years)
	{
		foreach (string year in years)
		{
			Sql("drop table if exists " + prefix + "_config, " + prefix + "_mw_" + year + ", " + prefix + "_student_" + year);
			Process p = Process.Start(new ProcessStartInfo("bash", "stubs/db.sh " + prefix + " " + year) { WorkingDirectory = Root, UseShellExecute = false });
			p.WaitForExit();
			Assert.Equal(0, p.ExitCode);
		}
		string work = Path.Combine(Path.GetTempPath(), "app-test-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(work);
		Environment.CurrentDirectory = work;
	}

	public static object Sql(string sql)
	{
		using (NpgsqlConnection c = new NpgsqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["db"].ConnectionString))
		using (NpgsqlCommand command = new NpgsqlCommand(sql, c))
		{
			c.Open();
			return command.ExecuteScalar();
		}
	}

	// userinfo as the start fills it: [1] school, [3] user, [4] date, [5] screen, [10] labels
	public static T Open<T>(string school, string user, string date, string labels = ",teacher,sibling") where T : Form, new()
	{
		T form = new T();
		form.Tag = new string[] { "", school, "", user, date, typeof(T).Name, "", "", "", "", labels };
		form.Show();
		Application.DoEvents();
		return form;
	}

	public static T Get<T>(object form, string field)
	{
		return (T)form.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
	}

	public static void Call(object form, string method)
	{
		form.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { null, EventArgs.Empty });
		Application.DoEvents();
	}

	// answers every message box that opens with Yes, as a user would
	public static Timer AnswerYes()
	{
		Timer timer = new Timer();
		timer.Interval = 100;
		timer.Tick += delegate
		{
			foreach (Form f in new System.Collections.ArrayList(Application.OpenForms))
				if (f.GetType().Name == "MessageBoxForm") f.DialogResult = DialogResult.Yes;
		};
		timer.Start();
		return timer;
	}
}
