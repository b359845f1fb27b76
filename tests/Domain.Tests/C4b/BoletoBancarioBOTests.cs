/*
 * Tests BoletoBancarioBO. AsBoletoBancarioDTO copies the boleto's fields and, when a final
 * beneficiary is set, fills its data from the client, municipality, state and current-account
 * records. GeraDemonstrativo builds a text statement from receipt items, debit-note items and the
 * boleto's charges.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using DataTransfer.DTO;
using Domain.Financeiro;
using Domain.interfaces;
using Moq;
using Xunit;

namespace Domain.Tests.C4b
{
	public class BoletoBancarioBOTests
	{
		[Fact]
		public void C4_92_gera_dto_do_boleto_com_beneficiario_final()
		{
			var repo = new Mock<IRepositorio>();
			repo.Em(r => r.ContasCorrentes).Setup(c => c.ConsultaConta(3)).Returns(new ContaCorrenteBO { CodigoAgenciaBeneficiarioFinal = "0001", NumeroContaBeneficiarioFinal = "555-1" });
			repo.Em(r => r.ClientesFornecedores).Setup(c => c.Consulta(8)).Returns(new ClienteFornecedorBO { Id = 8, Nome = "BENEF", Cpf = "12345678901", Logradouro = "RUA A", Numero = "10", Bairro = "CENTRO", Cep = "85800000", IdMunicipio = 4 });
			repo.Em(r => r.Municipios).Setup(m => m.ConsultaMunicipio(4)).Returns(new MunicipioBO { Nome = "CASCAVEL", IdEstado = 5 });
			repo.Em(r => r.UnidadesDaFederacao).Setup(u => u.ConsultaUnidade(5)).Returns(new UnidadeDaFederacaoBO { Sigla = "PR" });
			var boleto = new BoletoBancarioBO { Id = 1, Repositorio = repo.Object, IdContaCorrente = 3, CodigoDoBanco = "001", NossoNumero = "123", NomeDoSacado = "SACADO", Valor = 100m, ValorJuros = 2m, ValorFinal = 102m, DataDeVencimento = new DateTime(2024, 8, 10), NumeroParcela = "1/3" };

			// The property is read before and after IdBeneficiarioFinal is set, and each read
			// reflects the current state: first no beneficiary, then one.
			var semBeneficiario = boleto.AsBoletoBancarioDTO;
			boleto.IdBeneficiarioFinal = 8;
			var dto = boleto.AsBoletoBancarioDTO;

			Assert.Null(semBeneficiario.BeneficiarioFinal);
			Assert.Equal(("001", "123", "SACADO", 100m, 2m, 102m, "1/3", 3), (dto.CodigoDoBanco, dto.NossoNumero, dto.NomeDoSacado, dto.Valor, dto.ValorJuros, dto.ValorFinal, dto.NumeroParcela, dto.IdContaCorrente));
			var beneficiario = dto.BeneficiarioFinal;
			// CnpjCpf takes the client's CPF. Municipality 4 resolves through state 5 to "PR", and
			// agency and account come from current account 3's final-beneficiary fields.
			Assert.Equal((8, "BENEF", "12345678901", "RUA A", "10", "CENTRO", "85800000"), (beneficiario.Id, beneficiario.Nome, beneficiario.CnpjCpf, beneficiario.Logradouro, beneficiario.Numero, beneficiario.Bairro, beneficiario.Cep));
			Assert.Equal(("CASCAVEL", "PR", "0001", "555-1"), (beneficiario.NomeDoMunicipio, beneficiario.SiglaDoEstado, beneficiario.CodigoAgencia, beneficiario.NumeroConta));
		}

		[Fact]
		public void C4_93_gera_demonstrativo_de_recibos_notas_e_acrescimos()
		{
			// Currency text depends on the current culture, so it is set to pt-BR and restored in
			// the finally block.
			var anterior = CultureInfo.CurrentCulture;
			CultureInfo.CurrentCulture = new CultureInfo("pt-BR");
			try
			{
				var boleto = new BoletoBancarioBO { ValorDesconto = 5m, ValorJuros = 1.5m, ValorOutrosAcrescimos = 0m, ValorMulta = 2m };
				var recibos = new[] { new ReciboDeServicosDTO { Itens = new List<ReciboDeServicosDTO.Item> { new ReciboDeServicosDTO.Item { Descricao = "ARMAZENAGEM", Valor = 1234.5m } } } };
				var notas = new[] { new NotaDeDebitoDTO { Itens = new List<NotaDeDebitoDTO.Item> { new NotaDeDebitoDTO.Item { Descricao = "FRETE", Valor = 80m } } } };

				var texto = boleto.GeraDemonstrativo(recibos, notas);

				// Receipt items come first, then note items, then discount, fine and interest. The
				// zero "other additions" value gets no line, and every line, the last included,
				// ends with a newline.
				Assert.Equal(string.Join(Environment.NewLine, "ARMAZENAGEM: R$ 1.234,50", "FRETE: R$ 80,00", "DESCONTO: R$ 5,00", "MULTA: R$ 2,00", "JUROS: R$ 1,50", ""), texto);
			}
			finally { CultureInfo.CurrentCulture = anterior; }
		}
	}
}
