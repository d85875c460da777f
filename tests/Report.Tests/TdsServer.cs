using System;
using System.Collections.Generic;
using System.Data;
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
	/// log in, run statements and insert rows, where no SQL Server can be had. Every statement
	/// succeeds and returns no rows; a schema query returns the columns of the given table, all as
	/// nvarchar, so that a command builder can write inserts; the values of each insert are kept.
	/// </summary>
	public class TdsServer : IDisposable
	{
		private readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
		private readonly DataTable table;

		/// <summary>Each inserted row, column name to the value's text (null for NULL).</summary>
		public readonly List<Dictionary<string, string>> Inserted = new List<Dictionary<string, string>>();

		public TdsServer(DataTable table)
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
								Columns(w);
							Done(w, 0xFD, 0);
						}
						else if (type == 0x03)      // a call of sp_executesql
						{
							Insert(new BinaryReader(new MemoryStream(message, BitConverter.ToInt32(message, 0), message.Length - BitConverter.ToInt32(message, 0))));
							Done(w, 0xFE, 1);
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

		/// <summary>
		/// Reads the statement, the parameter list and the values of an insert, and keeps the
		/// values under the column names the statement gives them.
		/// </summary>
		private void Insert(BinaryReader r)
		{
			r.ReadBytes(r.ReadUInt16() == 0xFFFF ? 4 : 0);
			List<string> values = new List<string>();
			while (r.BaseStream.Position < r.BaseStream.Length)
			{
				r.ReadBytes(r.ReadByte() * 2 + 1);
				if (r.ReadByte() != 0xE7)
					throw new NotSupportedException("Only nvarchar values are read.");
				r.ReadBytes(7);
				int length = r.ReadUInt16();
				values.Add(length == 0xFFFF ? null : Encoding.Unicode.GetString(r.ReadBytes(length)));
			}
			Match insert = Regex.Match(values[0], @"^INSERT INTO \[\w+\] \((.*)\) VALUES");
			if (!insert.Success)
				return;
			string[] names = Regex.Matches(insert.Groups[1].Value, @"\[(\w+)\]").Cast<Match>().Select(m => m.Groups[1].Value).ToArray();
			lock (Inserted)
				Inserted.Add(names.Select((name, i) => new { name, value = values[i + 2] }).ToDictionary(p => p.name, p => p.value));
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
