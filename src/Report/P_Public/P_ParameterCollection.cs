using System.Collections.Generic;

namespace P_Public
{
	/// <summary>
	/// 参数集合: the named parameters a report hands to its business facade (IBusiness).
	/// </summary>
	public class P_ParameterCollection
	{
		public class P_Parameter
		{
			public string Name;
			public object Value;
		}

		private readonly Dictionary<string, P_Parameter> parameters = new Dictionary<string, P_Parameter>();

		public void Add(string name, object value)
		{
			parameters[name] = new P_Parameter { Name = name, Value = value };
		}

		public P_Parameter this[string name]
		{
			get { return parameters[name]; }
		}
	}
}
