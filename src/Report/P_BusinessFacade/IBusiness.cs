using System.Data;
using P_Public;

namespace P_BusinessFacade
{
	/// <summary>
	/// 报表业务: what an annual report window (FrmCreditReport) asks of its business facade:
	/// the report's figures ("open" the stored ones or "calculate" them anew), saving them, and
	/// committing them to the server above.
	/// </summary>
	public interface IBusiness
	{
		DataSet GetDataFromDataBase(P_ParameterCollection[] parameters);
		bool SaveDataToDataBase(DataSet ds);
		bool DataCommit(int server, DataSet ds, object state);
	}
}
