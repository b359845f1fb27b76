/*
 * Runs a minimal SMTP server so tests can send mail through a real client and inspect it. The
 * constructor starts listening and serves one connection on a background task. Porta gives the
 * client its target. Dialogo and Mensagem wait up to ten seconds for that task before reading what
 * it recorded.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using MimeKit;

namespace Domain.Tests
{
	/// <summary>One-message SMTP server on loopback: accepts any login and keeps what the client sent and the message.</summary>
	sealed class SmtpFalso : IDisposable
	{
		/// <summary>
		/// Port 0 lets the system pick a free port, read back through Porta.
		/// </summary>
		readonly TcpListener escuta = new TcpListener(IPAddress.Loopback, 0);
		readonly Task<string> recebido;
		readonly StringBuilder dialogo = new StringBuilder();

		public SmtpFalso()
		{
			escuta.Start();
			// Listening starts before the task is queued, so a client connecting at once is not
			// refused.
			recebido = Task.Run(() => Atende());
		}

		public int Porta => ((IPEndPoint)escuta.LocalEndpoint).Port;

		/// <summary>Every line the client sent, the message included.</summary>
		public string Dialogo => recebido.Wait(10000) ? dialogo.ToString() : null;

		/// <summary>
		/// Null on timeout or when no DATA block arrived; otherwise the captured text is parsed as
		/// UTF-8 MIME.
		/// </summary>
		public MimeMessage Mensagem => recebido.Wait(10000) && recebido.Result.Length > 0
			? MimeMessage.Load(new MemoryStream(Encoding.UTF8.GetBytes(recebido.Result))) : null;

		string Atende()
		{
			var dados = new StringBuilder();
			using (var cliente = escuta.AcceptTcpClient())
			{
				var fluxo = cliente.GetStream();
				var leitor = new StreamReader(fluxo);
				var escritor = new StreamWriter(fluxo) { AutoFlush = true, NewLine = "\r\n" };
				escritor.WriteLine("220 ok");
				for (string linha; (linha = leitor.ReadLine()) != null && linha != "QUIT";)
				{
					dialogo.AppendLine(linha);
					// Only AUTH PLAIN is advertised, and any AUTH line gets 235 without
					// credentials being checked.
					if (linha.StartsWith("EHLO")) escritor.Write("250-ok\r\n250 AUTH PLAIN\r\n");
					else if (linha.StartsWith("AUTH")) escritor.WriteLine("235 ok");
					else if (linha == "DATA")
					{
						escritor.WriteLine("354 go");
						for (string d; (d = leitor.ReadLine()) != ".";)
						{
							dialogo.AppendLine(d);
							// Undoes dot-stuffing: the extra leading dot the client added is
							// dropped, so lines that began with a dot come back intact.
							dados.AppendLine(d.StartsWith("..") ? d.Substring(1) : d);
						}
						escritor.WriteLine("250 ok");
					}
					else escritor.WriteLine("250 ok");
				}
				escritor.WriteLine("221 bye");
			}
			return dados.ToString();
		}

		public void Dispose() => escuta.Stop();
	}
}
