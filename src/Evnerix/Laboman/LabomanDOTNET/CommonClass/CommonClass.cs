/*
 * Releases data objects: DisposeDataSet passes the DataSet on to the Report class's own
 * DisposeDataSet, and DisposeSDA disposes an adapter's select command before the adapter itself.
 */
using System.Data;
using System.Data.SqlClient;

namespace CommonClass
{
	/// <summary>
	/// 公共的资源释放方法
	/// </summary>
	public class CommonClass
	{
		/// <summary>
		/// 释放指定的DataSet数据集。
		/// </summary>
		public static void DisposeDataSet(ref DataSet ds)
		{
			Evnerix.Laboman.LabomanDOTNET.Report.Report.DisposeDataSet(ref ds);
		}

		/// <summary>
		/// 释放指定的SqlDataAdapter及其查询命令。
		/// </summary>
		public static void DisposeSDA(ref SqlDataAdapter da)
		{
			if (da != null)
			{
				if (da.SelectCommand != null)
					da.SelectCommand.Dispose();
				da.Dispose();
				// Clearing the ref parameter sets the caller's own variable to null, so a second
				// call finds nothing to dispose.
				da = null;
			}
		}
	}
}
