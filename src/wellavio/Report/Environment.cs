/*
 * Resolves the configured folders and names new output files. Each folder is read from an app
 * setting, resolved against the program directory, and given a trailing separator, so callers can
 * append a file name directly.
 */
using System;
using System.Configuration;

namespace wellavio.Environment
{
	/// <summary>
	/// 文件夹，取自程序配置 ReportPath（报表定义）、ConfigPath（Page.xml）、OutputPath（生成的页面、图片与导出），
	/// 相对路径以程序目录为准
	/// </summary>
	public class Path
	{
		public static string getReportPath()
		{
			return Folder("ReportPath");
		}
		public static string getConfigPath()
		{
			return Folder("ConfigPath");
		}
		internal static string Folder(string key)
		{
			// A missing key yields "", so the program directory itself is used; an absolute
			// configured path replaces the base directory, as Path.Combine does.
			string p=System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory,ConfigurationManager.AppSettings[key]??"");
			string sep=System.IO.Path.DirectorySeparatorChar.ToString();
			return p.EndsWith(sep) || p.EndsWith("/")?p:p+sep;
		}
	}

	/// <summary>
	/// 生成文件的名称
	/// </summary>
	public class File
	{
		/// <summary>输出文件夹里一个新的文件名（该文件夹也放页面所用的样式表）</summary>
		public static string GetFileName(string ext)
		{
			// Format "N" gives 32 hex digits without hyphens, so each call names a different file.
			return Path.Folder("OutputPath")+Guid.NewGuid().ToString("N")+"."+ext;
		}
	}

	/// <summary>
	/// 登录用户与系统的常量，取自同名的程序配置；未定义的为空
	/// </summary>
	public class UserInfoClass
	{
		/// <summary>
		/// An undefined name returns "" rather than null.
		/// </summary>
		public static string SystemConst(string name)
		{
			return ConfigurationManager.AppSettings[name]??"";
		}
	}
}
