/*
 * Builds a MimeKit message from a ParametrosParaEMail and sends it over a new SMTP connection on
 * each call. Send fills in the sender, the recipients and the reply-to addresses; Enderecos drops
 * blank entries and trims the rest. Send then chooses an HTML or plain-text body with a tag regex,
 * adds the attachments, and connects, authenticates, sends and disconnects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using MailKit.Net.Smtp;
using MailKit.Security;
using MimeKit;

namespace Infra.Email
{
	/// <summary>Envia e-mails por SMTP (MailKit), com usuário e senha ou token OAuth2.</summary>
	public class EmailSender
	{
		/// <summary>
		/// Reply-to addresses arrive as one string, so either ';' or ',' splits them, while
		/// recipients already come as a list.
		/// </summary>
		private static readonly char[] Separadores = { ';', ',' };

		/// <summary>
		/// Envia o e-mail descrito em <paramref name="parametros"/> a todos os destinatários,
		/// anexando os arquivos cujos caminhos estão em <paramref name="anexos"/> (pode ser null).
		/// </summary>
		public void Send(ParametrosParaEMail parametros, IEnumerable<string> anexos)
		{
			if (parametros == null) throw new ArgumentNullException(nameof(parametros));

			var mensagem = new MimeMessage();
			mensagem.From.Add(MailboxAddress.Parse(parametros.Remetente));
			foreach (var destinatario in Enderecos(parametros.Destinatarios))
				mensagem.To.Add(MailboxAddress.Parse(destinatario));
			if (!string.IsNullOrWhiteSpace(parametros.EmailsParaResposta))
				foreach (var endereco in Enderecos(parametros.EmailsParaResposta.Split(Separadores)))
					mensagem.ReplyTo.Add(MailboxAddress.Parse(endereco));
			mensagem.Subject = parametros.Assunto ?? string.Empty;

			var corpo = new BodyBuilder();
			var texto = parametros.Texto ?? string.Empty;
			// Only the listed tags count: "a < b" stays plain text, but any "<br" or "<p" turns
			// the whole text into HTML.
			if (Regex.IsMatch(texto, @"<\s*(body|br|p|div|table|html|a)\b", RegexOptions.IgnoreCase))
				corpo.HtmlBody = texto;
			else
				corpo.TextBody = texto;
			if (anexos != null)
				foreach (var anexo in anexos.Where(a => !string.IsNullOrWhiteSpace(a)))
					corpo.Attachments.Add(anexo);
			mensagem.Body = corpo.ToMessageBody();

			using (var cliente = new SmtpClient())
			{
				cliente.Connect(parametros.Host, parametros.Porta,
					parametros.IsSslHabilitado ? SecureSocketOptions.Auto : SecureSocketOptions.None);
				// A token takes precedence over the password and is sent through the OAuth2 SASL
				// mechanism with the user name. With neither a token nor a user name, the message
				// goes out without authenticating.
				if (!string.IsNullOrEmpty(parametros.Token))
					cliente.Authenticate(new SaslMechanismOAuth2(parametros.NomeDoUsuario, parametros.Token));
				else if (!string.IsNullOrEmpty(parametros.NomeDoUsuario))
					cliente.Authenticate(parametros.NomeDoUsuario, parametros.Senha ?? string.Empty);
				cliente.Send(mensagem);
				cliente.Disconnect(true);
			}
		}

		private static IEnumerable<string> Enderecos(IEnumerable<string> enderecos)
		{
			return (enderecos ?? Enumerable.Empty<string>())
				.Where(e => !string.IsNullOrWhiteSpace(e))
				.Select(e => e.Trim());
		}
	}
}
