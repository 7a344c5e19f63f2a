/*
 * Serves written workbooks from a local HTTP listener to test reading XLS, XLSX and CSV from an
 * address string or a Uri, and checks that an empty response fails. The Progress event is also
 * checked: its Percent steps must add up to 100 for each writer and each reader.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Docs.Excel;
using Xunit;

namespace Docs.Excel.Tests
{
	public class UrlAndProgressTests
	{
		// Serves one body to each request on 127.0.0.1 until disposed.
		private sealed class Server : IDisposable
		{
			private readonly HttpListener listener = new HttpListener();
			internal readonly string Address;

			internal Server(byte[] body)
			{
				// Binding port 0 lets the system pick a free port, and the HttpListener then uses
				// that port.
				TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
				probe.Start();
				int port = ((IPEndPoint)probe.LocalEndpoint).Port;
				probe.Stop();
				Address = "http://127.0.0.1:" + port + "/file";
				listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
				listener.Start();
				new Thread(() =>
				{
					try
					{
						// The loop ends when Dispose closes the listener and GetContext throws;
						// that exception is swallowed.
						while (true)
						{
							HttpListenerContext context = listener.GetContext();
							context.Response.OutputStream.Write(body, 0, body.Length);
							context.Response.Close();
						}
					}
					catch (Exception) { }
				}) { IsBackground = true }.Start();
			}

			public void Dispose()
			{
				listener.Close();
			}
		}

		private static ExcelWorkbook Sample()
		{
			ExcelWorkbook workbook = new ExcelWorkbook();
			workbook.Worksheets.Add("Web").Cells[0, 0].Value = "served";
			return workbook;
		}

		[Fact]
		public void FilesAreReadFromHttpAddresses()
		{
			using (Server xls = new Server(Sample().WriteXLS().ToArray()))
				Assert.Equal("served", ExcelWorkbook.ReadXLS(xls.Address).Worksheets[0].Cells[0, 0].Value);
			using (Server xlsx = new Server(Sample().WriteXLSX().ToArray()))
				Assert.Equal("served", ExcelWorkbook.ReadXLSX(new Uri(xlsx.Address)).Worksheets[0].Cells[0, 0].Value);
			using (Server csv = new Server(Sample().WriteCSV().ToArray()))
				Assert.Equal("served", ExcelWorkbook.ReadCSV(new Uri(csv.Address)).Worksheets[0].Cells[0, 0].Value);
		}

		[Fact]
		public void AnAddressServingNothingFails()
		{
			using (Server empty = new Server(new byte[0]))
			{
				// An empty response body is reported as a bad address.
				ArgumentException error = Assert.Throws<ArgumentException>(() => ExcelWorkbook.ReadCSV(empty.Address));
				Assert.Equal("Incorrect URL or remote address!", error.Message);
			}
		}

		[Fact]
		public void ProgressRisesToOneHundredWhileWritingAndReading()
		{
			float total = 0;
			ProgressEventHandler count = (workbook, e) => total += e.Percent;
			ExcelWorkbook sample = Sample();
			sample.Progress += count;
			Func<MemoryStream>[] writers = { sample.WriteXLS, sample.WriteXLSX, sample.WriteCSV };
			foreach (Func<MemoryStream> write in writers)
			{
				// Each writer's Percent values are summed from zero and must reach 100 to one
				// decimal place.
				total = 0;
				MemoryStream written = write();
				Assert.Equal(100f, total, 1);
			}

			Func<MemoryStream, ExcelWorkbook>[] readers = {
				s => ExcelWorkbook.ReadXLS(s, count), s => ExcelWorkbook.ReadXLSX(s, count), s => ExcelWorkbook.ReadCSV(s, count) };
			for (int i = 0; i < readers.Length; i++)
			{
				// The file is written before total is reset, because the sample's handler also
				// counts the writing.
				MemoryStream file = writers[i]();
				total = 0;
				readers[i](file);
				Assert.Equal(100f, total, 1);
			}
		}
	}
}
