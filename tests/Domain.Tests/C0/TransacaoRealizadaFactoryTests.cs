/*
 * Checks each TransacaoRealizadaFactory overload: from a session, from credentials, from a bare
 * user name, and CriaTransacao, which returns a BO.
 */
using System;
using System.Linq;
using DataTransfer.DTO;
using Domain.Administracao;
using Domain.dto;
using Xunit;

namespace Domain.Tests.C0
{
	public class TransacaoRealizadaFactoryTests
	{
		[Fact]
		public void C0_49_registra_a_transacao_do_usuario()
		{
			var f = new TransacaoRealizadaFactory();
			var sessao = new Session { Usuario = new UsuarioDTO { Nome = "ANA" }, EnderecoIpDoComputadorCliente = "10.0.0.1", NomeDoComputadorCliente = "PC1" };
			var duracao = new TimeSpan(0, 1, 30);
			// The four session overloads differ only in whether IdOrigem 8 and a description are
			// passed. User name, IP and computer name come from the session.
			var porSessao = new[] { f.Cria(sessao, "Tela", "Salvar", duracao), f.Cria(sessao, "Tela", "Salvar", duracao, "d"), f.Cria(sessao, "Tela", "Salvar", 8, duracao), f.Cria(sessao, "Tela", "Salvar", 8, duracao, "d") };
			// Duracao is formatted with HH:mm:ss, so it is a date value whose time of day carries
			// the 1:30 span.
			Assert.All(porSessao, t => Assert.Equal("ANA|10.0.0.1|PC1|Tela|Salvar|00:01:30", $"{t.NomeDoUsuario}|{t.Ip}|{t.NomeDoComputador}|{t.Tela}|{t.Transacao}|{t.Duracao:HH:mm:ss}"));
			Assert.Equal(new int?[] { null, null, 8, 8 }, porSessao.Select(t => t.IdOrigem));
			Assert.Equal(new[] { null, "d", null, "d" }, porSessao.Select(t => t.Descricao));
			var porCredenciais = f.Cria(new CredenciaisDeUsuario { NomeDoUsuario = "BIA", EnderecoIpDoComputadorCliente = "ip", NomeDoComputadorCliente = "pc" }, "T", "X", duracao, "d");
			Assert.Equal("BIA|ip|pc|00:01:30|d", $"{porCredenciais.NomeDoUsuario}|{porCredenciais.Ip}|{porCredenciais.NomeDoComputador}|{porCredenciais.Duracao:HH:mm:ss}|{porCredenciais.Descricao}");
			var porNome = f.Cria("CAIO", "T", "X", 8, "d");
			var porNomeComDuracao = f.Cria("CAIO", "T", "X", 8, duracao, "d");
			var bo = f.CriaTransacao("CAIO", "T", "X", 8, "d");
			// Built from a name alone, the IP is empty, and without a span Duracao is expected to
			// equal today at midnight.
			Assert.Equal(new object[] { "CAIO", "", (int?)8, DateTime.Today, "00:01:30", "CAIO", 8, DateTime.Today, "d" },
				new object[] { porNome.NomeDoUsuario, porNome.Ip, porNome.IdOrigem, porNome.Duracao, porNomeComDuracao.Duracao.Value.ToString("HH:mm:ss"), bo.NomeDoUsuario, bo.IdOrigem, bo.Duracao, bo.Descricao });
		}
	}
}
