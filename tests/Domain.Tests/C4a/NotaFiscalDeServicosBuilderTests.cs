/*
 * Tests NotaFiscalDeServicosBuilder against a mocked IRepositorio. BuildNota yields a note with no
 * items, filled from the company, its head-office municipality, the ISS service, revenue account,
 * business unit, CFOP and tax list. CriaNotas turns selected faturaveis into notes, one per
 * faturavel or grouped by sacado and due date. Repo builds the shared fixture and Parametros the
 * request. Faturaveis must run after Repo on the same mock, because it ties each FaturavelBO to
 * that repository and to sacado 7, account 20 and unit 8.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DataTransfer.DTO;
using Domain.Administracao;
using Domain.ContabilidadeGerencial;
using Domain.Financeiro;
using Domain.interfaces;
using Domain.Servicos;
using Domain.Vendas;
using Moq;
using Xunit;

namespace Domain.Tests.C4a
{
	public class NotaFiscalDeServicosBuilderTests
	{
		/// <summary>Empresa 1 com sede no município 100 (Rio Verde - GO), serviço ISS 3, conta de receita 20, unidade 8, CFOP 5933, impostos ISS 5%, IRRF retido 1,5%, PIS inativo e COFINS zerado; sacado 7 (município 100).</summary>
		static Mock<IRepositorio> Repo(EmpresaBO empresa = null)
		{
			var repo = Fakes.Repo();
			// A caller-supplied EmpresaBO keeps its own fields, such as a series or a NFSe
			// municipality. Either way, the head-office address for municipality 100 is appended
			// to it, and that address gives the note its municipality name and IBGE code.
			empresa = empresa ?? new EmpresaBO { Id = 1, Nome = "Fazenda Boa Vista", CnpjCpf = "11222333000181", NaturezaTributacaoMunicipal = 1, IdRegimeTributacaoMunicipal = 6 };
			empresa.Enderecos.Add(new EmpresaBO.Endereco { IsSede = true, IdMunicipio = 100, Repositorio = repo.Object });
			repo.Setup(r => r.Empresas.ConsultaEmpresa(1)).Returns(empresa);
			// Municipality 100 points to state 9 and state 9 to GO, so the municipality name
			// asserted below is composed as "Rio Verde - GO".
			repo.Setup(r => r.Municipios.ConsultaMunicipio(100)).Returns(new MunicipioBO { Nome = "Rio Verde", CodigoIBGE = "5218805", IdEstado = 9 });
			repo.Setup(r => r.UnidadesDaFederacao.ConsultaUnidade(9)).Returns(new UnidadeDaFederacaoBO { Sigla = "GO" });
			repo.Setup(r => r.ServicosISS.Consulta(3)).Returns(new ServicoISSBO { Id = 3, Codigo = "14.01", CodigoCnae = "0161003", CodigoMunicipal = "1401", Descricao = "Lubrificação" });
			repo.Setup(r => r.ContasContabeis.ConsultaConta(20)).Returns(new ContaContabilBO { Id = 20, CodigoReduzido = 2001, Nome = "Receita de serviços", GrupoDoDRE = "RECEITA BRUTA" });
			repo.Setup(r => r.UnidadesDeNegocio.ConsultaUnidade(8)).Returns(new UnidadeDeNegocioBO { Id = 8, Nome = "Oficina" });
			// The only usable CFOP, 5933, is the one expected in nota.IdCfop.
			repo.Setup(r => r.Cfops.ListaCfopsUtilizaveisEmNFSe()).Returns(new List<CfopBO> { new CfopBO { Id = 5933 } });
			// The four taxes cover the filter cases. ISS has a rate, IRRF has only a retention,
			// PIS is inactive and COFINS is active with neither. Only ISS and IRRF are expected on
			// the notes.
			repo.Setup(r => r.Impostos.ListaImpostos(1)).Returns(new List<ImpostoBO>
			{
				new ImpostoBO { Id = 1, Nome = "ISS", Ativo = true, Aliquota = 5 }, new ImpostoBO { Id = 2, Nome = "IRRF", Ativo = true, Retencao = 1.5m, ValorMinimoRetencao = 10 },
				new ImpostoBO { Id = 3, Nome = "PIS", Aliquota = 0.65m }, new ImpostoBO { Id = 4, Nome = "COFINS", Ativo = true }
			});
			// TaxaDeAdministracao 10 makes CriaNotas add a 10% administration-fee item to notes
			// for this sacado.
			repo.Setup(r => r.ClientesFornecedores.Consulta(7)).Returns(new ClienteFornecedorBO { Id = 7, Nome = "Transportes Sul", Juridica = true, Cnpj = "44555666000172", IdMunicipio = 100, TaxaDeAdministracao = 10 });
			return repo;
		}

		/// <summary>
		/// The same ids fill both IdsFaturaveis and Faturaveis. With no ids, the request selects
		/// nothing, which is how the BuildNota tests call it.
		/// </summary>
		static ParametrosParaNotasFiscaisDeServicosDTO Parametros(bool consolidar, params int[] ids) => new ParametrosParaNotasFiscaisDeServicosDTO
		{
			IdEmpresa = 1, IdServicoISS = 3, IdContaDeReceita = 20, IdUnidadeDeNegocio = 8, IdMunicipioDePrestacao = 100, NaturezaTributacaoMunicipal = 1, ModoDeDescricaoDosServicos = "Texto",
			IdsFaturaveis = ids, Faturaveis = ids.Select(id => new FaturavelDTO { Id = id }).ToList(),
			Preferencias = new ParametrosParaNotasFiscaisDeServicosDTO.PreferenciasDTO { IsConsolidarNotasDoMesmoSacado = consolidar }
		};

		static void Faturaveis(Mock<IRepositorio> repo, params FaturavelBO[] faturaveis)
		{
			foreach (var f in faturaveis) { f.Repositorio = repo.Object; f.IdSacado = 7; f.IdContaDeReceita = 20; f.IdUnidadeDeNegocio = 8; }
			// Lista returns every faturavel whatever ids it is given, so any filtering to the
			// selected ids has to happen inside the builder.
			repo.Setup(r => r.Faturaveis.Lista(It.IsAny<IEnumerable<int>>())).Returns(faturaveis.ToList());
		}

		/// <summary>
		/// Computed from today so it is always in the future and is kept unchanged as the notes'
		/// due date.
		/// </summary>
		static readonly DateTime vencimento = DateTime.Today.AddDays(10);

		/// <summary>
		/// BuildNota with no faturaveis still fills every header field and one revenue line, with
		/// account 20 and unit 8 shown as "reduced code - name" and "id - name". The emission date
		/// is today.
		/// </summary>
		[Fact]
		public void C4_20_nota_em_branco_com_dados_da_empresa_servico_e_impostos()
		{
			var parametros = Parametros(false);
			parametros.DataDeVencimento = new DateTime(2030, 1, 5);

			var nota = new NotaFiscalDeServicosBuilder(Repo().Object, parametros).BuildNota();

			Assert.Equal(new object[] { "11222333000181", "Fazenda Boa Vista", "5218805", "Rio Verde - GO", "14.01", "0161003", "1401", "Lubrificação", 3, 5933, "1", 6, "Texto", new DateTime(2030, 1, 5), DateTime.Today },
				new object[] { nota.CnpjDaEmpresa, nota.NomeDaEmpresa, nota.CodigoDoIbgeDoMunicipioDePrestacao, nota.NomeDoMunicipioDePrestacao, nota.CodigoDoServicoISS, nota.CodigoCnae, nota.CodigoMunicipalDoServico,
					nota.DescricaoDoServicoISS, nota.IdServicoISS, nota.IdCfop, nota.Serie, nota.IdRegimeTributacaoMunicipal, nota.ModoDeDescricaoDosServicos, nota.DataDeVencimento, nota.DataDeEmissao });
			var receita = Assert.Single(nota.Receitas);
			Assert.Equal(new object[] { 20, 8, "2001 - Receita de serviços", "8 - Oficina" }, new object[] { receita.IdContaContabil, receita.IdUnidadeDeNegocio, receita.NomeDaContaContabil, receita.NomeDaUnidadeDeNegocio });
			// PIS is dropped as inactive and COFINS because it has no rate or retention. IRRF
			// keeps its 1.5% retention and its minimum of 10.
			Assert.Equal(new[] { "ISS", "IRRF" }, nota.Impostos.Select(i => i.NomeDoImposto));
			Assert.Equal(new object[] { "Serviços", 2, 1.5m, 10m }, new object[] { nota.Impostos[1].TipoDeNota, nota.Impostos[1].IdImposto, nota.Impostos[1].PercentagemRetencao, nota.Impostos[1].ValorMinimoRetencao });
		}

		/// <summary>
		/// NaturezaTributacaoMunicipal 3 removes ISS from the taxes. The series is taken from the
		/// company's SerieNFServicos, while the previous test, with none set, expects "1".
		/// </summary>
		[Fact]
		public void C4_20_isento_de_iss_nao_leva_o_iss()
		{
			var nota = new NotaFiscalDeServicosBuilder(Repo(new EmpresaBO { Id = 1, NaturezaTributacaoMunicipal = 3, SerieNFServicos = "A" }).Object, Parametros(false)).BuildNota();

			Assert.Equal("IRRF", Assert.Single(nota.Impostos).NomeDoImposto);
			Assert.Equal("A", nota.Serie);
		}

		/// <summary>
		/// Faturaveis 1 and 2 share sacado and due date, so they form one note. Faturavel 3 is
		/// overdue, so it forms a second note whose due date becomes today.
		/// </summary>
		[Fact]
		public void C4_21_notas_consolidadas_por_sacado_e_vencimento_com_taxa_de_administracao()
		{
			var repo = Repo();
			Faturaveis(repo,
				new FaturavelBO { Id = 1, DataDeVencimento = vencimento, ValorTotal = 100, ValorAjuste = 10, Quantidade = 2, UnidadeDeMedida = "H", Descricao = "Colheita" },
				new FaturavelBO { Id = 2, DataDeVencimento = vencimento, ValorTotal = 50, Descricao = "Frete", IdContrato = 4 },
				new FaturavelBO { Id = 3, DataDeVencimento = DateTime.Today.AddDays(-3), ValorTotal = 30, Descricao = "Plantio" });
			repo.Setup(r => r.ContratosDeServicos.ConsultaContrato(4)).Returns(new ContratoDeServicosBO { NumeroContrato = "CT-4" });

			// The expected text uses comma decimals and dotted CNPJ masks, so the build runs
			// inside Fakes.EmPtBrR.
			var notas = Fakes.EmPtBrR(() => new NotaFiscalDeServicosBuilder(repo.Object, Parametros(true, 1, 2, 3)).CriaNotas());

			Assert.Equal(2, notas.Count);
			var nota = notas[0];
			Assert.Equal(new object[] { "Transportes Sul", "44.555.666/0001-72", null, "GO", 7, vencimento, "Tabela" },
				new object[] { nota.NomeDoCliente, nota.CnpjDoCliente, nota.CpfDoCliente, nota.EstadoDoCliente, nota.IdCliente, nota.DataDeVencimento, nota.ModoDeDescricaoDosServicos });
			Assert.Equal(new[] { "Colheita", "Frete", "Taxa de administração" }, nota.Itens.Select(i => i.Descricao));
			// Colheita is 100 plus an adjustment of 10, giving 110. The 10% fee is taken before
			// adjustments: (100 + 50) × 10% = 15, not 16.
			Assert.Equal(new[] { 110m, 50m, 15m }, nota.Itens.Select(i => i.Valor));
			Assert.Equal(new object[] { 175m, 175m, 0m }, new object[] { nota.ValorTotalDosServicos, nota.ValorTotalDaNota, nota.ValorDoReembolso });
			// Revenue lines are per faturavel and carry the adjusted values. The fee item gets no
			// revenue line, and only faturavel 2's contract 4 contributes a contract number.
			Assert.Equal(new decimal[] { 110, 50 }, nota.Receitas.Select(r => r.Valor));
			Assert.Equal(new[] { null, "CT-4" }, nota.Receitas.Select(r => r.NumeroDoContrato));
			// Lines carry "quantity unit description" only when a quantity is set. Every line, the
			// last included, ends with a newline.
			Assert.Equal("2 H Colheita" + Environment.NewLine + "Frete" + Environment.NewLine + "Taxa de administração" + Environment.NewLine, nota.DiscriminacaoDosServicos);
			Assert.Equal(DateTime.Today, notas[1].DataDeVencimento);
			Assert.Equal(new[] { "ISS", "IRRF" }, nota.Impostos.Select(i => i.NomeDoImposto));
			// The tax pool for company 1 must be created during CriaNotas.
			Mock.Get(repo.Object.Impostos).Verify(i => i.CriaPool(1));
		}

		/// <summary>
		/// Without consolidation each selected faturavel gets its own note with its own 10% fee:
		/// 100 + 10 = 110 and 50 + 5 = 55. Faturavel 9 is returned by the repository but not
		/// selected, so it yields no note.
		/// </summary>
		[Fact]
		public void C4_21_uma_nota_por_faturavel_e_so_os_selecionados()
		{
			var repo = Repo();
			Faturaveis(repo, new FaturavelBO { Id = 1, DataDeVencimento = vencimento, ValorTotal = 100 }, new FaturavelBO { Id = 2, DataDeVencimento = vencimento, ValorTotal = 50 }, new FaturavelBO { Id = 9, ValorTotal = 1 });
			var parametros = Parametros(false, 1, 2);

			var notas = new NotaFiscalDeServicosBuilder(repo.Object, parametros).CriaNotas();

			Assert.Equal(new[] { 110m, 55m }, notas.Select(n => n.ValorTotalDaNota));
		}

		/// <summary>
		/// Here the sacado has a CPF and no administration fee. A service-order faturavel is split
		/// into reimbursements, and the description is built from document template 2.
		/// </summary>
		[Fact]
		public void C4_21_reembolso_de_ordem_de_servico_na_plataforma_gif_e_modelo_de_texto()
		{
			var repo = Repo(new EmpresaBO { Id = 1, MunicipioNFSe = "GIF", NaturezaTributacaoMunicipal = 1 });
			repo.Setup(r => r.ClientesFornecedores.Consulta(7)).Returns(new ClienteFornecedorBO { Id = 7, Nome = "Prefeitura", Cpf = "12345678909", IdMunicipio = 100 });
			Faturaveis(repo, new FaturavelBO { Id = 1, Origem = "Ordem de serviço", IdOrigem = 55, DataDeVencimento = vencimento, ValorTotal = 1000, ValorMateriais = 600, ValorServicos = 400, ValorAjuste = 0.01m, Descricao = "OS 1" });
			repo.Setup(r => r.OrdensDeServicosFrotas.ConsultaOrdem(55)).Returns(new Domain.Compras.OrdemDeServicoFrotasBO { NumeroDaOS = 812 });
			repo.Setup(r => r.ModelosDeDocumentos.Consulta(2)).Returns(new ModeloDeDocumentoBO { Nome = "Padrão", Texto = "[Nome do Sacado]: [Valor Total] ([Valor Total das Peças] + [Valor Total dos Servicos]) OS [Números das Ordens de Serviços]\n[Descrição]" });
			var parametros = Parametros(true, 1);
			parametros.IdModeloDeDocumento = 2;

			var nota = Fakes.EmPtBrR(() => new NotaFiscalDeServicosBuilder(repo.Object, parametros).CriaNotas()).Single();

			// The 0.01 adjustment lands on the parts reimbursement, making 600.01, while services
			// stay at 400. All 1000.01 is counted as note total and none as service value.
			Assert.Equal(new[] { "PEÇAS", "SERVIÇOS" }, nota.Reembolsos.Select(r => r.Descricao));
			Assert.Equal(new[] { 600.01m, 400m }, nota.Reembolsos.Select(r => r.ValorLiquido));
			Assert.Equal(new object[] { 0m, 1000.01m, "123.456.789-09" }, new object[] { nota.ValorTotalDosServicos, nota.ValorTotalDaNota, nota.CpfDoCliente });
			// The template placeholders are replaced by the sacado name, the formatted totals and
			// OS number 812, read through IdOrigem 55. The template's "\n" becomes
			// Environment.NewLine, and no trailing newline is added.
			Assert.Equal("Prefeitura: 1.000,01 (600,01 + 400,00) OS 812" + Environment.NewLine + "OS 1", nota.DiscriminacaoDosServicos);
		}
	}
}
