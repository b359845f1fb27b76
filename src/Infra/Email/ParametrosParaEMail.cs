using System.Collections.Generic;

namespace Infra.Email
{
	/// <summary>Servidor, conta e conteúdo de um e-mail a enviar por <see cref="EmailSender"/>.</summary>
	public class ParametrosParaEMail
	{
		/// <summary>Servidor SMTP.</summary>
		public string Host { get; set; }

		public int Porta { get; set; }

		public string NomeDoUsuario { get; set; }

		public string Senha { get; set; }

		/// <summary>Token de acesso OAuth2; quando informado, autentica com ele em vez da senha.</summary>
		public string Token { get; set; }

		public bool IsSslHabilitado { get; set; }

		/// <summary>Endereço de quem envia.</summary>
		public string Remetente { get; set; }

		public List<string> Destinatarios { get; set; }

		/// <summary>Endereço(s) para resposta, separados por ';' ou ','.</summary>
		public string EmailsParaResposta { get; set; }

		public string Assunto { get; set; }

		/// <summary>Corpo do e-mail: HTML quando contém marcas (&lt;body&gt;, &lt;br/&gt;...), senão texto simples.</summary>
		public string Texto { get; set; }
	}
}
