/*
 * Tests LancamentoContabilValidator, which refuses accounting dates on or before the closing date
 * read from the DATA_FECHAMENTO_CONTABIL parameter. The mocked repository supplies that date
 * (31/03/2024), user 6 with profile 2, an optional permission 703 and the user's current
 * out-of-term authorisations. Each overload of Valida is run against these, and the exception
 * messages are compared in full.
 */
using System;
using System.Collections.Generic;
using DataTransfer.DTO;
using Domain.Administracao;
using Domain.ContabilidadeGerencial;
using Domain.interfaces;
using Moq;
using Xunit;

namespace Domain.Tests.C6
{
	public class LancamentoContabilValidatorTests
	{
		static readonly DateTime Encerramento = new DateTime(2024, 3, 31);

		/// <summary>
		/// Builds a repository where permission 703 for profile 2 exists only when asked for. The
		/// given authorisations become user 6's current list, which is empty by default.
		/// </summary>
		static Mock<IRepositorio> Repo(bool permissao703 = false, params AutorizacaoDeLancamentoForaDoPrazoBO[] autorizacoes)
		{
			var repo = Fakes.Repo(new UsuarioBO { Id = 6, IdPerfil = 2 });
			repo.Setup(r => r.ParametrosDeSistema.ValorDeParametroAsNullableDateTime("DATA_FECHAMENTO_CONTABIL")).Returns(Encerramento);
			repo.Setup(r => r.PermissoesPorFuncionalidade.ConsultaPermissao(2, 703)).Returns(permissao703 ? new PermissaoPorFuncionalidadeBO() : null);
			repo.Setup(r => r.AutorizacoesDeLancamentoForaDoPrazo.ListaAutorizacoesVigentes(6)).Returns(new List<AutorizacaoDeLancamentoForaDoPrazoBO>(autorizacoes));
			repo.Setup(r => r.Usuarios.Consulta(6)).Returns(new UsuarioBO { Id = 6, IdPerfil = 2 });
			return repo;
		}

		[Fact]
		public void C6_19_data_encerrada_sem_permissao_nem_autorizacao_e_recusada()
		{
			Fakes.EmPtBr(() =>
			{
				var validator = new LancamentoContabilValidator(Repo().Object);
				var usuario = new UsuarioDTO { Id = 6, IdPerfil = 2 };

				// 1 April is after the closing date, so it passes. The call with the true flag
				// lets a closed date through, and a null date is accepted without error.
				validator.Valida(new DateTime(2024, 4, 1));
				validator.Valida(new DateTime(2024, 3, 10), usuario, true);
				validator.Valida((DateTime?)null, usuario, false);
				Assert.Equal("A contabilidade de 10/03/2024 já está encerrada!", Assert.Throws<Exception>(() => validator.Valida(new DateTime(2024, 3, 10), usuario, false)).Message);
				// The closing date itself counts as closed, so 31/03 is refused as well.
				Assert.Equal("A contabilidade de 31/03/2024 já está encerrada!", Assert.Throws<Exception>(() => validator.Valida((DateTime?)Encerramento, usuario, false)).Message);
				// The overloads taking only a user id, or no user at all, apply the same rule.
				Assert.Throws<Exception>(() => validator.Valida(new DateTime(2024, 3, 10), 6, false));
				Assert.Throws<Exception>(() => validator.Valida(new DateTime(2024, 3, 10)));
			});
		}

		[Fact]
		public void C6_19_permissao_703_ou_autorizacao_vigente_liberam_a_data()
		{
			var data = new DateTime(2024, 3, 10);
			new LancamentoContabilValidator(Repo(permissao703: true).Object).Valida(data);
			// An authorisation covering 1 to 15 March frees 10 March, while 20 March is still
			// refused.
			var autorizado = new LancamentoContabilValidator(Repo(false, new AutorizacaoDeLancamentoForaDoPrazoBO { DataDeReferenciaInicial = new DateTime(2024, 3, 1), DataDeReferenciaFinal = new DateTime(2024, 3, 15) }).Object);
			autorizado.Valida(data, 6, false);
			Assert.Throws<Exception>(() => autorizado.Valida(new DateTime(2024, 3, 20), 6, false));
		}

		[Fact]
		public void C6_19_sem_data_de_encerramento_parametrizada()
		{
			var repo = Repo();
			// With the parameter returning null, validation fails with the missing-closing-date
			// message even for 1 April, a date that otherwise passes.
			repo.Setup(r => r.ParametrosDeSistema.ValorDeParametroAsNullableDateTime("DATA_FECHAMENTO_CONTABIL")).Returns((DateTime?)null);
			Assert.Equal("Data de encerramento contábil não encontrada!", Assert.Throws<Exception>(() => new LancamentoContabilValidator(repo.Object).Valida(new DateTime(2024, 4, 1))).Message);
		}
	}
}
