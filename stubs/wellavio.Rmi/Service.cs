// Stand-in for the remote report engine of wellavio (wellavio.Rmi), which is not available. The program sends
// "<PARAM>command</PARAM>" to the engine named in a report definition's Engine attribute. Here the command is
// run on a local SQLite database: the setting "Rmi.<Engine>" names its file (relative to the program folder).
// The text of PARAM is the SQL; each child element <NAME>value</NAME> of PARAM is bound as parameter @NAME.
// The rows come back as DataSet XML (rows named Table); on failure the message goes to stderr and null is
// returned, which the caller takes as "no report".
using System;
using System.Configuration;
using System.Data;
using System.Xml;
using Mono.Data.Sqlite;

namespace wellavio.Rmi
{
	public class Service
	{
		public static string run(string engine,string param)
		{
			try
			{
				XmlDocument doc=new XmlDocument();
				doc.LoadXml(param);
				string file=System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory,ConfigurationManager.AppSettings["Rmi."+engine]);
				using(SqliteConnection cn=new SqliteConnection("Data Source="+file+";FailIfMissing=True"))
				using(SqliteCommand cmd=new SqliteCommand(cn))
				{
					foreach(XmlNode n in doc.DocumentElement.ChildNodes)
						if(n.NodeType==XmlNodeType.Element)cmd.Parameters.AddWithValue("@"+n.Name,n.InnerText);
						else cmd.CommandText+=n.Value;
					DataSet ds=new DataSet();
					new SqliteDataAdapter(cmd).Fill(ds);
					return ds.GetXml();
				}
			}
			catch(Exception e)
			{
				Console.Error.WriteLine("Rmi "+engine+": "+e.Message);
				return null;
			}
		}
	}
}
