using System;
using System.Data;
using System.Data.SqlClient;

namespace P_DataAccess
{
	/// <summary>
	/// 数据访问: runs the reports' T-SQL on SQL Server through System.Data.SqlClient.
	/// The methods that take a connection string open and close their own connection;
	/// ExecuteReader runs on Connection_DB, which the caller opens and closes. After BeginTransaction
	/// the ExecuteCommand calls run in one transaction on Connection_DB until Commit; Dispose rolls
	/// back what is not committed.
	/// </summary>
	public class DA_P_DataAccess : IDisposable
	{
		private SqlConnection connection;
		private SqlTransaction transaction;

		public SqlConnection Connection_DB
		{
			get { return connection; }
			set { connection = value; }
		}

		public SqlConnection GetConnection(string connectionString)
		{
			return new SqlConnection(connectionString);
		}

		public void BeginTransaction(string connectionString)
		{
			connection = new SqlConnection(connectionString);
			connection.Open();
			transaction = connection.BeginTransaction();
		}

		public void Commit()
		{
			transaction.Commit();
			transaction = null;
		}

		public DataSet ExecuteQuery(string connectionString, string sql)
		{
			return ExecuteQuery(connectionString, new DataSet(), "Table", sql);
		}

		/// <summary>
		/// Fills ds.Tables[tableName] with the rows of the query.
		/// </summary>
		public DataSet ExecuteQuery(string connectionString, DataSet ds, string tableName, string sql)
		{
			using (SqlDataAdapter adapter = new SqlDataAdapter(sql, connectionString))
				adapter.Fill(ds, tableName);
			return ds;
		}

		/// <summary>
		/// The first column of the first row as text; "" when there is none.
		/// </summary>
		public string ExecuteScalarQuery(string connectionString, string sql)
		{
			using (SqlConnection conn = new SqlConnection(connectionString))
			using (SqlCommand cmd = new SqlCommand(sql, conn))
			{
				conn.Open();
				object result = cmd.ExecuteScalar();
				return result == null || result == DBNull.Value ? "" : result.ToString();
			}
		}

		/// <summary>
		/// Runs a statement; false when it fails.
		/// </summary>
		public bool ExecuteCommand(string connectionString, string sql)
		{
			try
			{
				if (transaction != null)
				{
					using (SqlCommand cmd = new SqlCommand(sql, connection, transaction))
						cmd.ExecuteNonQuery();
					return true;
				}
				using (SqlConnection conn = new SqlConnection(connectionString))
				using (SqlCommand cmd = new SqlCommand(sql, conn))
				{
					conn.Open();
					cmd.ExecuteNonQuery();
				}
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}

		/// <summary>
		/// Writes the added, changed and deleted rows of each named table into the database table of the same name.
		/// </summary>
		public bool ExecuteCommand(string connectionString, DataSet ds, string[] tableNames)
		{
			try
			{
				using (SqlConnection conn = transaction == null ? new SqlConnection(connectionString) : null)
				{
					if (conn != null)
						conn.Open();
					foreach (string tableName in tableNames)
					{
						using (SqlDataAdapter adapter = new SqlDataAdapter("select * from " + tableName, conn ?? connection))
						using (SqlCommandBuilder builder = new SqlCommandBuilder(adapter))
						{
							adapter.SelectCommand.Transaction = transaction;
							adapter.Update(ds, tableName);
						}
					}
				}
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}

		public IDataReader ExecuteReader(string sql)
		{
			using (SqlCommand cmd = new SqlCommand(sql, connection))
				return cmd.ExecuteReader();
		}

		public void Dispose()
		{
			if (transaction != null)
				transaction.Dispose();
			if (connection != null)
				connection.Dispose();
		}
	}
}
