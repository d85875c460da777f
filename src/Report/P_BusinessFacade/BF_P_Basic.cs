using System;
using System.Data;
using System.Data.SqlClient;
using P_Common;

namespace P_BusinessFacade
{
	/// <summary>
	/// 基础业务: the servers a unit reports to. They are the rows of tbl_Server in the local
	/// database (nType 1: the server above; sServer, sDatabase, sUser, sPassword).
	/// </summary>
	public class BF_P_Basic : IDisposable
	{
		/// <summary>
		/// The servers of that type; none when the local database can't be read.
		/// </summary>
		public DataSet GetServer(int type)
		{
			DataSet ds = new DataSet();
			ds.Tables.Add("tbl_Server");
			using (SqlDataAdapter adapter = new SqlDataAdapter("select * from tbl_Server where nType=@nType", GM_P_Configuration.gstrConnectionString))
			{
				adapter.SelectCommand.Parameters.AddWithValue("@nType", type);
				try
				{
					adapter.Fill(ds, "tbl_Server");
				}
				catch (SqlException)
				{
				}
			}
			return ds;
		}

		/// <summary>
		/// The connection string of the server in that row of GetServer's result; "" when there is
		/// no such row, so that the commit fails and says so.
		/// </summary>
		public string SetRemoteConnectionString(DataSet ds, int row)
		{
			if (ds.Tables[0].Rows.Count <= row)
				return "";
			DataRow server = ds.Tables[0].Rows[row];
			SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder();
			builder.DataSource = server["sServer"].ToString();
			builder.InitialCatalog = server["sDatabase"].ToString();
			builder.UserID = server["sUser"].ToString();
			builder.Password = server["sPassword"].ToString();
			return builder.ConnectionString;
		}

		public void Dispose()
		{
		}
	}
}
