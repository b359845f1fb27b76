/*
 * Tests the exception e-mail built from frota readings. The factory sets recipients and subject
 * and writes an HTML text with a header table per reading, followed by its exceptions.
 */
using DataTransfer.DTO;
using Domain.Financeiro;
using Domain.Frotas;
using Domain.interfaces;
using Moq;
using Xunit;
using static Domain.Tests.C3.Fakes;

namespace Domain.Tests.C3
{
	public class NotificacaoDeExcecaoFrotasFactoryTests
	{
		[Fact]
		public void C3_45_email_com_tabela_de_excecoes_por_leitura()
		{
			var repo = new Mock<IRepositorio>();
			// The client name in the header comes from looking up the reading's IdCliente, 9, in
			// the repository.
			repo.Com(r => r.ClientesFornecedores).Setup(c => c.Consulta(9)).Returns(new ClienteFornecedorBO { Nome = "ACME" });
			// 14.5 hours after midnight is shown as 14:30.
			var leitura = new LeituraFrotasBO { Repositorio = repo.Object, Id = 3, IdCliente = 9, DataEHora = D(2024, 5, 2).AddHours(14.5) };
			leitura.AdicionaExcecao(new LeituraFrotasBO.Excecao { Numero = 101, Objeto = "OS", NumeroDaOS = 1234, NumeroDoOrcamento = 2, Descricao = "Peça sem cadastro" });

			NotificacaoDeExcecaoDTO notificacao;
			// Inside PtBr the date is expected day-first and the OS number with a dot grouping
			// separator.
			using (new PtBr())
				notificacao = new NotificacaoDeExcecaoFrotasFactory().CriaNotificacao("frota@acme.com", new[] { leitura });

			Assert.Equal("frota@acme.com", notificacao.Destinatarios);
			Assert.Equal("Gerente Global - Notificação de exceções", notificacao.Assunto);
			Assert.StartsWith("<p style='font-family: Calibri, Tahoma, Arial; font-size: 10pt'>O processo de importação", notificacao.Texto);
			Assert.Contains(">Leitura:</td><td style='text-align: left; white-space: nowrap'>3</td>", notificacao.Texto);
			Assert.Contains(">02/05/2024 14:30</td>", notificacao.Texto);
			Assert.Contains(">ACME</td>", notificacao.Texto);
			Assert.Contains(">101</td>", notificacao.Texto);
			// The exception's object, OS number and budget number are combined as "OS 1.234/2".
			Assert.Contains(">OS 1.234/2</td>", notificacao.Texto);
			// The last exception row closes the reading's table, followed by two line breaks.
			Assert.Contains(">Peça sem cadastro</td></tr></table><br><br>", notificacao.Texto);
		}
	}
}
