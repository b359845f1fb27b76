/*
 * Builds an HTML e-mail DTO that lists import exceptions for a set of readings. After a fixed
 * introductory paragraph, each reading adds a header table (id, date, client name) and a bordered
 * table with one row per exception, followed by two line breaks. Empty readings produce only the
 * introduction.
 */
using System.Collections.Generic;

using DataTransfer.DTO;

namespace Domain.Frotas
{
	public class NotificacaoDeExcecaoFrotasFactory
	{
		public NotificacaoDeExcecaoDTO CriaNotificacao(
			string destinatarios,
			IEnumerable<LeituraFrotasBO> leituras)
		{
			NotificacaoDeExcecaoDTO notificacao = new NotificacaoDeExcecaoDTO();
			notificacao.Destinatarios = destinatarios;
			// The recipient string is passed on unchanged, and the subject is fixed.
			notificacao.Assunto = "Gerente Global - Notificação de exceções";
			
			notificacao.Texto = "<p style='font-family: Calibri, Tahoma, Arial; font-size: 10pt'>O processo de importação de ordens de serviços encontrou as seguintes exceções:</p>";
			
			foreach (LeituraFrotasBO leitura in leituras)
			{
				string cabecalho = string.Empty;
				cabecalho += "<table style='font-family: Calibri, Tahoma, Arial; font-size: 10pt; border-style: none'>";
				cabecalho += "<tr>";
				cabecalho += "<td style='text-align: left; white-space: nowrap'>";
				cabecalho += "Leitura:";
				cabecalho += "</td>";
				cabecalho += "<td style='text-align: left; white-space: nowrap'>";
				cabecalho += leitura.Id.ToString();
				cabecalho += "</td>";
				cabecalho += "</tr>";
				cabecalho += "<tr>";
				cabecalho += "<td style='text-align: left; white-space: nowrap'>";
				cabecalho += "Data:";
				cabecalho += "</td>";
				cabecalho += "<td style='text-align: left; white-space: nowrap'>";
				// The date is always shown as day/month/year and 24-hour time, for example
				// 05/03/2024 14:30.
				cabecalho += leitura.DataEHora.ToString("dd/MM/yyyy HH:mm");
				cabecalho += "</td>";
				cabecalho += "</tr>";
				cabecalho += "<tr>";
				cabecalho += "<td style='text-align: left; white-space: nowrap'>";
				cabecalho += "Cliente:";
				cabecalho += "</td>";
				cabecalho += "<td style='text-align: left; white-space: nowrap'>";
				// Reading Cliente can load the client from the repository on first use.
				cabecalho += leitura.Cliente == null ? string.Empty : leitura.Cliente.Nome;
				cabecalho += "</td>";
				cabecalho += "</tr>";
				cabecalho += "</table>";

				string texto = string.Empty;
				texto += "<table style='font-family: Calibri, Tahoma, Arial; font-size: 10pt; border-collapse: collapse'>";
				texto += "<tr style='font-weight: bold'>";
				texto += "<td style='text-align: center; padding-left: 4; padding-right: 4; border: 1px solid black; background-color: Gainsboro'>";
				texto += "Exceção";
				texto += "</td>";
				texto += "<td style='text-align: left; padding-left: 4; padding-right: 4; border: 1px solid black; background-color: Gainsboro'>";
				texto += "Documento";
				texto += "</td>";
				texto += "<td style='text-align: left; padding-left: 4; padding-right: 4; border: 1px solid black; background-color: Gainsboro'>";
				texto += "Descrição";
				texto += "</td>";
				texto += "</tr>";

				// A reading with no exceptions still gets a table holding only the header row.
				foreach (LeituraFrotasBO.Excecao excecao in leitura.Excecoes)
				{
					texto += "<tr>";
					texto += "<td style='text-align: center; padding-left: 4; padding-right: 4; border: 1px solid black'>";
					texto += excecao.Numero.ToString();
					texto += "</td>";
					texto += "<td style='text-align: left; padding-left: 4; padding-right: 4; border: 1px solid black; white-space: nowrap'>";
					// Shows the object kind and its formatted number, for example "OS 1,234/5".
					texto += excecao.Objeto + " " + excecao.NumeroDoObjeto;
					texto += "</td>";
					texto += "<td style='text-align: left; padding-left: 4; padding-right: 4; border: 1px solid black; white-space: nowrap'>";
					texto += excecao.Descricao;
					texto += "</td>";
					texto += "</tr>";
				}

				texto += "</table>";

				// Each reading's block is appended in the order the readings are enumerated.
				notificacao.Texto += cabecalho + texto + "<br><br>";
			}

			return notificacao;
		}
	}
}
