namespace P_Common
{
	/// <summary>
	/// 全局配置: the session settings the host sets at login (Program.Main fills them from App.config).
	/// </summary>
	public class GM_P_Configuration
	{
		/// <summary>
		/// The animations of the "loading" window.
		/// </summary>
		public enum AnimationType
		{
			Stack,
			Typing
		}

		/// <summary>
		/// The local report database (SQL Server).
		/// </summary>
		public static string gstrConnectionString = "";

		/// <summary>
		/// The enterprise (report unit) that is logged in.
		/// </summary>
		public static C_P_Enterprise gclsEnterprise = new C_P_Enterprise();
	}

	/// <summary>
	/// 企业: ID is the unit's manage level (nmanagelevel), Code its unit code (scode) and Unit its name.
	/// </summary>
	public class C_P_Enterprise
	{
		public int ID;
		public string Code = "";
		public string Unit = "";
		public string Name { get { return Unit; } }
	}
}
