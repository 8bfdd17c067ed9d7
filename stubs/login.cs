// Stand-in for the maker's web service "login", whose server can't be had: a plain class
// (no SOAP) over the same PostgreSQL database as the Service stand-in.
using System;
using JaltaVan.Service;

namespace INreport.kr.co.albetec.www
{
	public class login
	{
		// "null" when there is no row or a NULL
		public string Scalar(string sql)
		{
			return Find(sql);
		}

		public int NonQuery(string sql)
		{
			return Service.Run(sql,c=>c.ExecuteNonQuery());
		}

		// item3 of the <school>_<user>_config row, or "null"
		public string FindC(string school,string user,string item1,string item2,string yyear)
		{
			return Find("select item3 from "+school+"_"+user+"_config where item1=@p0 and item2=@p1 and yyear=@p2",item1,item2,yyear);
		}

		public void InsC(string school,string user,string item1,string item2,string yyear,string item3)
		{
			Service.Run("insert into "+school+"_"+user+"_config (item1,item2,yyear,item3) values (@p0,@p1,@p2,@p3)",c=>c.ExecuteNonQuery(),item1,item2,yyear,item3);
		}

		public void UpdC(string school,string user,string item1,string item2,string yyear,string item3)
		{
			Service.Run("update "+school+"_"+user+"_config set item3=@p3 where item1=@p0 and item2=@p1 and yyear=@p2",c=>c.ExecuteNonQuery(),item1,item2,yyear,item3);
		}

		private string Find(string sql,params object[] values)
		{
			object r=Service.Run(sql,c=>c.ExecuteScalar(),values);
			return r==null || r is DBNull ? "null" : r.ToString();
		}
	}
}
