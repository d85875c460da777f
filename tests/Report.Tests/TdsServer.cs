using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace Report.Tests
{
	/// <summary>
	/// A port on this machine that speaks as much of SQL Server's TDS protocol as SqlClient needs to
	/// log in, run statements and insert rows, where no SQL Server can be had. Each statement is kept
	/// in Requests, with its parameters, and so are the begin, commit and rollback of a transaction.
	/// A statement gets the rows that Answer gives for it (none where Answer is null or gives null),
	/// and fails with the message of what Answer throws; a schema query returns the columns of the
	/// given table, all as nvarchar, so that a command builder can write inserts; the values of each
	/// such insert are kept in Inserted.
	/// </summary>
	public class TdsServer : IDisposable
	{
		private readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
		private readonly DataTable table;

		/// <summary>Each inserted row, column name to the value's text (null for NULL).</summary>
		public readonly List<Dictionary<string, string>> Inserted = new List<Dictionary<string, string>>();

		/// <summary>Each statement in the order it came, and BEGIN, COMMIT and ROLLBACK.</summary>
		public readonly List<Request> Requests = new List<Request>();

		/// <summary>The rows a statement returns; null for none. What it throws fails the statement.</summary>
		public Func<Request, DataTable> Answer;

		public class Request
		{
			public string Sql;
			/// <summary>Parameter name to the value's text (null for NULL).</summary>
			public readonly Dictionary<string, string> Parameters = new Dictionary<string, string>();
			public override string ToString() { return Sql; }
		}

		public TdsServer(DataTable table = null)
		{
			this.table = table;
			listener.Start();
			Task.Run(() =>
			{
				try
				{
					while (true)
					{
						TcpClient client = listener.AcceptTcpClient();
						Task.Run(() => Serve(client));
					}
				}
				catch (SocketException)
				{
				}
			});
		}

		public int Port { get { return ((IPEndPoint)listener.LocalEndpoint).Port; } }

		private void Serve(TcpClient client)
		{
			using (client)
			using (NetworkStream stream = client.GetStream())
			{
				try
				{
					for (byte type; (type = Read(stream, out byte[] message)) != 0;)
					{
						MemoryStream reply = new MemoryStream();
						BinaryWriter w = new BinaryWriter(reply);
						if (type == 0x12)           // pre-login: version 15, no encryption
							w.Write(new byte[] { 0, 0, 11, 0, 6, 1, 0, 17, 0, 1, 0xFF, 15, 0, 0, 0, 0, 0, 2 });
						else if (type == 0x10)      // login: acknowledged, with a default collation
						{
							byte[] name = Encoding.Unicode.GetBytes("T");
							w.Write((byte)0xAD); w.Write((ushort)(10 + name.Length)); w.Write((byte)1);
							w.Write(new byte[] { 0x74, 0, 0, 4 }); w.Write((byte)1); w.Write(name); w.Write(new byte[] { 15, 0, 0, 0 });
							w.Write((byte)0xE3); w.Write((ushort)8); w.Write((byte)7); w.Write((byte)5);
							w.Write(new byte[] { 0x09, 0x04, 0xD0, 0x00, 0x34 }); w.Write((byte)0);
							Done(w, 0xFD, 0);
						}
						else if (type == 0x01)      // a batch of statements
						{
							string sql = Encoding.Unicode.GetString(message, BitConverter.ToInt32(message, 0), message.Length - BitConverter.ToInt32(message, 0));
							if (sql.Contains("FMTONLY ON"))
							{
								Columns(w);
								Done(w, 0xFD, 0);
							}
							else
								Run(w, new Request { Sql = sql }, 0xFD, 0);
						}
						else if (type == 0x03)      // a call of sp_executesql
						{
							Request request = Call(new BinaryReader(new MemoryStream(message, BitConverter.ToInt32(message, 0), message.Length - BitConverter.ToInt32(message, 0))));
							Run(w, request, 0xFE, 1);
						}
						else if (type == 0x0E)      // begin (5), commit (7) or rollback (8) of a transaction
						{
							ushort kind = BitConverter.ToUInt16(message, BitConverter.ToInt32(message, 0));
							Log(new Request { Sql = kind == 5 ? "BEGIN" : kind == 7 ? "COMMIT" : "ROLLBACK" });
							w.Write((byte)0xE3); w.Write((ushort)11); w.Write((byte)(kind == 5 ? 8 : kind == 7 ? 9 : 10));
							if (kind != 5)
								w.Write((byte)0);
							w.Write((byte)8); w.Write(1L);
							if (kind == 5)
								w.Write((byte)0);
							Done(w, 0xFD, 0);
						}
						Write(stream, reply.ToArray());
					}
				}
				catch (IOException)
				{
				}
			}
		}

		/// <summary>
		/// The table's columns (COLMETADATA), its name (TABNAME) and which table each column comes
		/// from (COLINFO), as a schema query with key information gives them.
		/// </summary>
		private void Columns(BinaryWriter w)
		{
			w.Write((byte)0x81); w.Write((ushort)table.Columns.Count);
			foreach (DataColumn column in table.Columns)
			{
				w.Write(0); w.Write((ushort)0x0009); w.Write((byte)0xE7); w.Write((ushort)100);
				w.Write(new byte[] { 0x09, 0x04, 0xD0, 0x00, 0x34 });
				w.Write((byte)column.ColumnName.Length); w.Write(Encoding.Unicode.GetBytes(column.ColumnName));
			}
			w.Write((byte)0xA4); w.Write((ushort)(3 + 2 * table.TableName.Length)); w.Write((byte)1);
			w.Write((ushort)table.TableName.Length); w.Write(Encoding.Unicode.GetBytes(table.TableName));
			w.Write((byte)0xA5); w.Write((ushort)(3 * table.Columns.Count));
			for (int i = 1; i <= table.Columns.Count; i++)
				w.Write(new byte[] { (byte)i, 1, 0 });
		}

		private void Log(Request request)
		{
			lock (Requests)
				Requests.Add(request);
		}

		/// <summary>
		/// Keeps the statement and answers it: its rows, or the error of what Answer throws, then
		/// DONE (0xFD) or DONEPROC (0xFE) with the count that a statement without rows reports.
		/// </summary>
		private void Run(BinaryWriter w, Request request, byte done, long count)
		{
			Log(request);
			DataTable rows;
			try
			{
				rows = Answer == null ? null : Answer(request);
			}
			catch (Exception e)
			{
				byte[] text = Encoding.Unicode.GetBytes(e.Message);
				w.Write((byte)0xAA); w.Write((ushort)(15 + text.Length)); w.Write(50000); w.Write((byte)1); w.Write((byte)16);
				w.Write((ushort)e.Message.Length); w.Write(text); w.Write((byte)0); w.Write((byte)0); w.Write(1);
				w.Write(done); w.Write((ushort)0x02); w.Write((ushort)0); w.Write(0L);
				return;
			}
			if (rows != null)
			{
				Rows(w, rows);
				count = rows.Rows.Count;
			}
			Done(w, done, count);
		}

		/// <summary>
		/// The rows of a table as a result set: int, long and double columns as such, DateTime as
		/// datetime, the others as nvarchar text.
		/// </summary>
		private static void Rows(BinaryWriter w, DataTable rows)
		{
			w.Write((byte)0x81); w.Write((ushort)rows.Columns.Count);
			foreach (DataColumn column in rows.Columns)
			{
				w.Write(0); w.Write((ushort)0x0009);
				Type type = column.DataType;
				if (type == typeof(int) || type == typeof(long))
				{
					w.Write((byte)0x26); w.Write((byte)(type == typeof(int) ? 4 : 8));
				}
				else if (type == typeof(double) || type == typeof(DateTime))
				{
					w.Write((byte)(type == typeof(double) ? 0x6D : 0x6F)); w.Write((byte)8);
				}
				else
				{
					w.Write((byte)0xE7); w.Write((ushort)8000); w.Write(new byte[] { 0x09, 0x04, 0xD0, 0x00, 0x34 });
				}
				w.Write((byte)column.ColumnName.Length); w.Write(Encoding.Unicode.GetBytes(column.ColumnName));
			}
			foreach (DataRow row in rows.Rows)
			{
				w.Write((byte)0xD1);
				foreach (DataColumn column in rows.Columns)
				{
					object value = row[column];
					Type type = column.DataType;
					if (type == typeof(int) || type == typeof(long) || type == typeof(double) || type == typeof(DateTime))
					{
						if (value == DBNull.Value)
							w.Write((byte)0);
						else if (type == typeof(int))
						{
							w.Write((byte)4); w.Write((int)value);
						}
						else if (type == typeof(long))
						{
							w.Write((byte)8); w.Write((long)value);
						}
						else if (type == typeof(double))
						{
							w.Write((byte)8); w.Write((double)value);
						}
						else
						{
							DateTime date = (DateTime)value;
							w.Write((byte)8); w.Write((date.Date - new DateTime(1900, 1, 1)).Days); w.Write((uint)Math.Round(date.TimeOfDay.TotalMilliseconds * 0.3));
						}
					}
					else if (value == DBNull.Value)
						w.Write((ushort)0xFFFF);
					else
					{
						byte[] text = Encoding.Unicode.GetBytes(Convert.ToString(value, CultureInfo.InvariantCulture));
						w.Write((ushort)text.Length); w.Write(text);
					}
				}
			}
		}

		/// <summary>
		/// Reads the statement, the parameter list and the values of a call of sp_executesql; where it
		/// is an insert of a command builder, keeps the values under the column names it gives them.
		/// </summary>
		private Request Call(BinaryReader r)
		{
			r.ReadBytes(r.ReadUInt16() == 0xFFFF ? 4 : 0);
			List<string> names = new List<string>(), values = new List<string>();
			while (r.BaseStream.Position < r.BaseStream.Length)
			{
				names.Add(Encoding.Unicode.GetString(r.ReadBytes(r.ReadByte() * 2)));
				r.ReadByte();
				values.Add(Value(r));
			}
			Request request = new Request { Sql = values[0] };
			for (int i = 2; i < values.Count; i++)
				request.Parameters[names[i]] = values[i];
			Match insert = Regex.Match(values[0], @"^INSERT INTO \[\w+\] \((.*)\) VALUES");
			if (insert.Success)
			{
				string[] columns = Regex.Matches(insert.Groups[1].Value, @"\[(\w+)\]").Cast<Match>().Select(m => m.Groups[1].Value).ToArray();
				lock (Inserted)
					Inserted.Add(columns.Select((name, i) => new { name, value = values[i + 2] }).ToDictionary(p => p.name, p => p.value));
			}
			return request;
		}

		/// <summary>One parameter's type and value, as text (null for NULL).</summary>
		private static string Value(BinaryReader r)
		{
			byte type = r.ReadByte();
			if (type == 0xE7 || type == 0xEF || type == 0xA7 || type == 0xAF)      // n/var/char
			{
				ushort max = r.ReadUInt16();
				r.ReadBytes(5);
				Encoding encoding = type == 0xE7 || type == 0xEF ? Encoding.Unicode : Encoding.GetEncoding(1252);
				if (max != 0xFFFF)
				{
					int length = r.ReadUInt16();
					return length == 0xFFFF ? null : encoding.GetString(r.ReadBytes(length));
				}
				if (r.ReadUInt64() == ulong.MaxValue)
					return null;
				MemoryStream text = new MemoryStream();
				for (int length; (length = r.ReadInt32()) != 0;)
					text.Write(r.ReadBytes(length), 0, length);
				return encoding.GetString(text.ToArray());
			}
			r.ReadByte();
			byte scale = 0;
			if (type == 0x6A || type == 0x6C)       // decimal, numeric: precision and scale
			{
				r.ReadByte();
				scale = r.ReadByte();
			}
			byte[] data = r.ReadBytes(r.ReadByte());
			if (data.Length == 0)
				return null;
			switch (type)
			{
				case 0x26:                          // int of 1, 2, 4 or 8 bytes
				case 0x68:                          // bit
					return (data.Length == 8 ? BitConverter.ToInt64(data, 0) : data.Length == 4 ? BitConverter.ToInt32(data, 0) : data.Length == 2 ? BitConverter.ToInt16(data, 0) : data[0]).ToString();
				case 0x6D:                          // float
					return (data.Length == 8 ? BitConverter.ToDouble(data, 0) : BitConverter.ToSingle(data, 0)).ToString(CultureInfo.InvariantCulture);
				case 0x6F:                          // datetime
					return new DateTime(1900, 1, 1).AddDays(BitConverter.ToInt32(data, 0)).AddMilliseconds(BitConverter.ToUInt32(data, 4) / 0.3).ToString("yyyy-MM-dd HH:mm:ss");
				case 0x6A:
				case 0x6C:
					decimal value = 0;
					for (int i = data.Length - 1; i > 0; i--)
						value = value * 256 + data[i];
					return ((data[0] == 1 ? value : -value) / (decimal)Math.Pow(10, scale)).ToString(CultureInfo.InvariantCulture);
			}
			throw new NotSupportedException("A parameter of type 0x" + type.ToString("X2"));
		}

		/// <summary>A DONE (0xFD) or DONEPROC (0xFE) token with a row count.</summary>
		private static void Done(BinaryWriter w, byte token, long count)
		{
			w.Write(token); w.Write((ushort)0x10); w.Write((ushort)0xC3); w.Write(count);
		}

		/// <summary>Reads one message, joining its packets; 0 when the client has gone.</summary>
		private static byte Read(Stream stream, out byte[] message)
		{
			MemoryStream body = new MemoryStream();
			byte[] header = new byte[8];
			message = null;
			do
			{
				if (!Fill(stream, header))
					return 0;
				byte[] data = new byte[(header[2] << 8 | header[3]) - 8];
				if (!Fill(stream, data))
					return 0;
				body.Write(data, 0, data.Length);
			}
			while ((header[1] & 1) == 0);
			message = body.ToArray();
			return header[0];
		}

		private static bool Fill(Stream stream, byte[] buffer)
		{
			for (int done = 0, n; done < buffer.Length; done += n)
				if ((n = stream.Read(buffer, done, buffer.Length - done)) == 0)
					return false;
			return true;
		}

		private static void Write(Stream stream, byte[] data)
		{
			byte[] packet = new byte[data.Length + 8];
			packet[0] = 0x04; packet[1] = 1; packet[2] = (byte)(packet.Length >> 8); packet[3] = (byte)packet.Length; packet[6] = 1;
			data.CopyTo(packet, 8);
			stream.Write(packet, 0, packet.Length);
		}

		public void Dispose()
		{
			listener.Stop();
		}
	}
}
