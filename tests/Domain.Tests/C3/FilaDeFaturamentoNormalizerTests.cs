/*
 * Round trip of the billing queue. Normalize moves repeated names into lookup lists and gives each
 * item keys, and Denormalize restores the text from those keys. Denormalize also marks each item
 * with its client's billing requirements.
 */
using System.Collections.Generic;
using System.Linq;
using DataTransfer.DTO;
using Domain.normalizer;
using Xunit;
using Item = DataTransfer.DTO.FilaDeFaturamentoDTO.Item;

namespace Domain.Tests.C3
{
	public class FilaDeFaturamentoNormalizerTests
	{
		[Fact]
		public void C3_62_fila_de_faturamento_ida_e_volta_com_requisitos_do_cliente()
		{
			var fila = new FilaDeFaturamentoDTO { Itens = new List<Item>
			{
				new Item { IdCliente = 9, NomeDoCliente = "ACME", NomeDaEmpresa = "FAZENDA", Origem = "OS" },
				new Item { IdCliente = 8, NomeDoCliente = "BETA", NomeDaEmpresa = "FAZENDA" },
				new Item { IdCliente = 9, NomeDoCliente = "ACME", NomeDaEmpresa = "GRANJA", Origem = "OS" },
			} };
			// Keys start at 1 in order of first appearance: FAZENDA gets 1 and GRANJA gets 2.
			// Clients are listed once per id. A null origin keeps a null key.
			fila.Normalize();

			Assert.Equal(new[] { "ACME", "BETA" }, fila.Clientes.Select(c => c.Nome));
			Assert.Equal(new int?[] { 1, 1, 2 }, fila.Itens.Select(i => i.NomeDaEmpresaKey));
			Assert.Equal(new int?[] { 1, null, 1 }, fila.Itens.Select(i => i.OrigemKey));

			// Only ids and keys are copied into the new queue, as a client would send back, so
			// every name shown afterwards comes from the lookup lists.
			var recebida = new FilaDeFaturamentoDTO
			{
				Itens = fila.Itens.Select(i => new Item { IdCliente = i.IdCliente, NomeDoClienteKey = i.NomeDoClienteKey, NomeDaEmpresaKey = i.NomeDaEmpresaKey, OrigemKey = i.OrigemKey }).ToList(),
				Empresas = fila.Empresas, Clientes = fila.Clientes, Sacados = fila.Sacados, Origens = fila.Origens, Situacoes = fila.Situacoes, NotasDeEmpenho = fila.NotasDeEmpenho, Dotacoes = fila.Dotacoes,
				Departamentos = fila.Departamentos, Unidades = fila.Unidades, CentrosDeCustos = fila.CentrosDeCustos, NomesDeFornecedores = fila.NomesDeFornecedores, CnpjsDeFornecedores = fila.CnpjsDeFornecedores,
				RequisitosParaFaturamento = new List<RequisitosParaFaturamentoDTO> { new RequisitosParaFaturamentoDTO { IdCliente = 9, NotaFiscalEmPdf = true, AutorizacaoDeServico = true } },
			};
			recebida.Denormalize();

			Assert.Equal(new[] { "ACME", "BETA", "ACME" }, recebida.Itens.Select(i => i.NomeDoCliente));
			Assert.Equal(new[] { "FAZENDA", "FAZENDA", "GRANJA" }, recebida.Itens.Select(i => i.NomeDaEmpresa));
			Assert.Equal(new[] { "OS", null, "OS" }, recebida.Itens.Select(i => i.Origem));
			// Only client 9 has requirements, so client 8's item stays all false. The XML flag is
			// never set.
			Assert.Equal(new[] { true, false, true }, recebida.Itens.Select(i => i.ExigeNotaFiscalEmPdf && i.ExigeAutorizacaoDeServico && !i.ExigeNotaFiscalEmXml));
		}
	}
}
