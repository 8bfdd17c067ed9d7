// Stand-in for the maker's web service "Service", whose server can't be had: a plain class
// (no SOAP) that runs the SQL it is given on PostgreSQL through Npgsql, at the connection
// string "db" of App.config.
using System;
using System.Configuration;
using System.Data;
using Npgsql;

namespace JaltaVan.Service
{
	public class Service
	{
		public int NonQuery(string sql)
		{
			return Run(sql,c=>c.ExecuteNonQuery());
		}

		// null when there is no row
		public object Scalar(string sql)
		{
			return Run(sql,c=>c.ExecuteScalar());
		}

		// one table per {name, sql}, named name
		public DataSet selectdataset(string[][] commands)
		{
			DataSet dataSet=new DataSet();
			foreach(string[] command in commands)
				Run(command[1],c=>new NpgsqlDataAdapter(c).Fill(dataSet,command[0]));
			return dataSet;
		}

		// values go as parameters @p0, @p1, ...
		internal static T Run<T>(string sql,Func<NpgsqlCommand,T> execute,params object[] values)
		{
			using(NpgsqlConnection connection=new NpgsqlConnection(ConfigurationManager.ConnectionStrings["db"].ConnectionString))
			using(NpgsqlCommand command=new NpgsqlCommand(sql,connection))
			{
				for(int i=0;i<values.Length;i++) command.Parameters.AddWithValue("p"+i,values[i]);
				connection.Open();
				try
				{
					return execute(command);
				}
				catch(PostgresException er) when (er.SqlState=="42P01")
				{
					// a missing table, reported as the maker's server reported it
					string table=er.MessageText.Split('"')[1];
					throw new Exception("서버가 요청을 처리할 수 없습니다. ---> 개체 이름 '"+table+"'이(가) 잘못되었습니다.",er);
				}
			}
		}
	}
}
