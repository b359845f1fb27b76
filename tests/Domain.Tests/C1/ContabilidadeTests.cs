/*
 * Tests for management-accounting domain objects and services, each arranged on a Moq repository.
 * Two rateio services are fed DTOs and checked on the single lancamento they return: one credit
 * for the source centre and debits spread over the destinations, with the rounding residue on the
 * last. The ContaContabilBO tests cover field copying, propagation down the account tree, derived
 * classification strings, DRE-based requirements and lookups of related accounts. A factory that
 * builds tax withholding parameters from either a BO or a DTO is tested last.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DataTransfer.DTO;
using Domain.ContabilidadeGerencial;
using Domain.interfaces;
using Domain.IRPF;
using Domain.PlanejamentoAgricola;
using Moq;
using Xunit;

namespace Domain.Tests.C1
{
	public class ContabilidadeTests
	{
		/// <summary>
		/// Shared setup. Any cost centre id maps to business unit id + 100, so centre 9 yields unit
		/// 109 and centre 11 yields unit 111 in the assertions.
		/// </summary>
		static Mock<IRepositorio> RepoRateio()
		{
			var repo = Fakes.Contabil();
			repo.Setup(r => r.ContasContabeis.ConsultaConta(500)).Returns(new ContaContabilBO { Id = 500, GrupoDeOrcamentoAgricola = "CUSTOS FIXOS" });
			repo.Setup(r => r.CentrosDeCustos.Consulta(It.IsAny<int>())).Returns((int id) => new CentroDeCustoBO { Id = id, IdUnidade = id + 100 });
			return repo;
		}

		[Fact]
		public void C1_16_Rateio_agricola_debita_as_lavouras_pela_area_com_residuo_na_ultima()
		{
			var repo = RepoRateio();
			// Three lavouras with equal area 10 each take a third of the value, debited to cost
			// centres 11, 12 and 13.
			foreach (var id in new[] { 1, 2, 3 })
				repo.Setup(r => r.Lavouras.Consulta(id)).Returns(new LavouraBO { Id = id, Area = 10m, IdCentroDeCusto = 10 + id });
			var dto = new RateioAgricolaDTO { DataReferencia = new DateTime(2024, 5, 31), Fase = "Plantio", IdAnoAgricola = 24, IdsLavouras = new List<int> { 1, 2, 3 },
				Origens = new List<RateioAgricolaDTO.Origem> { new RateioAgricolaDTO.Origem { IdEmpresa = 1, IdCentroDeCusto = 9, IdConta = 500, ValorARatear = 100m } } };

			var lancamento = Assert.Single(new RateioAgricolaService(repo.Object).Executa(dto));

			Assert.Equal(new object[] { "RateioPorCapacidade", 24, 1, 100m, "Plantio" }, new object[] { lancamento.Origem, lancamento.IdAnoAgricola, lancamento.IdEmpresa, lancamento.Valor, lancamento.FaseDaCultura });
			var credito = Assert.Single(lancamento.Creditos);
			Assert.Equal(new object[] { 9, 109, 100m }, new object[] { credito.IdCentroDeCustos, credito.IdUnidadeDeNegocios, credito.ValorCredito });
			// 100 / 3 rounds to 33.33 for the first two debits, and the last takes 100 − 66.66 =
			// 33.34, so the debits add up exactly to the credit.
			Assert.Equal(new[] { (11, 111, 33.33m), (12, 112, 33.33m), (13, 113, 33.34m) }, lancamento.Debitos.Select(d => (d.IdCentroDeCustos.Value, d.IdUnidadeDeNegocios.Value, d.ValorDebito.Value)));

			// Lavoura 4 has no setup, so its lookup finds nothing and the service must throw
			// instead of skipping it.
			dto.IdsLavouras.Add(4);
			Assert.Equal("Lavoura 4 não encontrada!", Assert.Throws<Exception>(() => new RateioAgricolaService(repo.Object).Executa(dto)).Message);
		}

		/// <summary>
		/// Spreads 1000 from centre 9 over centres 21, 22 and 23. The percentages cover only 21 and
		/// 23, so the percentage method gives centre 22 no debit.
		/// </summary>
		static RateioPorCentroDeCustoDTO Comando(string metodo, int idAno = 24) => new RateioPorCentroDeCustoDTO
		{
			DataReferencia = new DateTime(2024, 5, 31), IdAnoAgricola = idAno, Metodo = metodo, IdsCentrosDeCustosDeDestino = new List<int> { 21, 22, 23 },
			Percentagens = new Dictionary<int, decimal> { { 21, 25m }, { 23, 75m } },
			Origens = new List<RateioPorCentroDeCustoDTO.Origem> { new RateioPorCentroDeCustoDTO.Origem { IdEmpresa = 1, IdCentroDeCusto = 9, IdConta = 500, ValorARatear = 1000m } }
		};

		/// <summary>
		/// By default every destination has capacity 1 and productions are 1, 0 and 3. The
		/// arguments let a test blank out centre 21's capacity or centre 22's production.
		/// </summary>
		static Mock<IRepositorio> RepoDestinos(decimal? capacidade21 = 1m, decimal? producao22 = 0m)
		{
			var repo = RepoRateio();
			repo.Setup(r => r.CentrosDeCustos.Lista(It.IsAny<IEnumerable<int>>())).Returns(new List<CentroDeCustoBO> {
				new CentroDeCustoBO { Id = 21, IdUnidade = 1, Capacidade = capacidade21, QuantidadeProduzida = 1m },
				new CentroDeCustoBO { Id = 22, IdUnidade = 1, Capacidade = 1m, QuantidadeProduzida = producao22 },
				new CentroDeCustoBO { Id = 23, IdUnidade = 1, Capacidade = 1m, QuantidadeProduzida = 3m } });
			return repo;
		}

		/// <summary>
		/// Capacities 1+1+1 give 1000/3 = 333.33, with 333.34 on the last centre. Productions 1+0+3
		/// = 4 give 250 and 750 and drop centre 22, which produced nothing. Percentages 25 and 75
		/// give the same 250 and 750.
		/// </summary>
		[Theory]
		[InlineData("Capacidade", new[] { 21, 22, 23 }, new[] { "333.33", "333.33", "333.34" })]
		[InlineData("Produção", new[] { 21, 23 }, new[] { "250.00", "750.00" })]
		[InlineData("Percentagem", new[] { 21, 23 }, new[] { "250.00", "750.00" })]
		public void C1_17_Rateio_por_centro_de_custo_segue_o_metodo(string metodo, int[] centros, string[] valores)
		{
			var lancamento = Assert.Single(new RateioPorCentroDeCustoService(RepoDestinos().Object).Executa(Comando(metodo)));
			Assert.Equal("Rateio", lancamento.Origem);
			Assert.Equal(1000m, Assert.Single(lancamento.Creditos).ValorCredito);
			Assert.Equal(centros, lancamento.Debitos.Select(d => d.IdCentroDeCustos.Value));
			// Values are written as strings because attribute arguments cannot be decimal. They
			// are parsed with the invariant culture so the dot separator works in any locale.
			Assert.Equal(valores.Select(v => decimal.Parse(v, System.Globalization.CultureInfo.InvariantCulture)), lancamento.Debitos.Select(d => d.ValorDebito.Value));
		}

		[Fact]
		public void C1_17_cria_o_ano_agricola_ausente_e_recusa_destinos_sem_base()
		{
			var repo = RepoDestinos();
			var ano = new AnoAgricolaBO();
			// An IdAnoAgricola of 0 makes the service look up or create the year by the reference
			// date. The SalvaAno callback assigns id 31, which the lancamento must then carry, and
			// SubmitChanges must have been called.
			repo.Setup(r => r.AnosAgricolas.ConsultaOuCriaAno(new DateTime(2024, 5, 31))).Returns(ano);
			repo.Setup(r => r.AnosAgricolas.SalvaAno(ano)).Callback(() => ano.Id = 31);
			var comando = Comando("Capacidade", 0);
			Assert.Equal(31, Assert.Single(new RateioPorCentroDeCustoService(repo.Object).Executa(comando)).IdAnoAgricola);
			repo.Verify(r => r.SubmitChanges());

			// Centre 24 is absent from the mocked Lista result, so the service must reject the
			// command rather than ignore that destination.
			comando.IdsCentrosDeCustosDeDestino.Add(24);
			Assert.Equal("Um ou mais centros de custos de destino não foram encontrados!", Assert.Throws<Exception>(() => new RateioPorCentroDeCustoService(repo.Object).Executa(comando)).Message);
			// With no capacity or production on any destination, neither base can be totalled, and
			// each method must fail with its own message.
			repo = RepoDestinos(null, null);
			repo.Setup(r => r.CentrosDeCustos.Lista(It.IsAny<IEnumerable<int>>())).Returns(new List<CentroDeCustoBO> { new CentroDeCustoBO { Id = 21 }, new CentroDeCustoBO { Id = 22 }, new CentroDeCustoBO { Id = 23 } });
			Assert.Equal("Não foi possível calcular a capacidade total!", Assert.Throws<Exception>(() => new RateioPorCentroDeCustoService(repo.Object).Executa(Comando("Capacidade"))).Message);
			Assert.Equal("Não foi possível calcular a produção total!", Assert.Throws<Exception>(() => new RateioPorCentroDeCustoService(repo.Object).Executa(Comando("Produção"))).Message);
		}

		[Fact]
		public void C1_18_Atualiza_copia_a_conta_contabil()
		{
			var conta = new ContaContabilBO();
			var nomes = Fakes.Notificacoes(conta);
			conta.Atualiza(new ContaContabilDTO { Ativa = true, Classificacao = "1.01", ClassificacaoDestino = "X", CodigoReduzido = 15, GrupoDoDRE = "CUSTOS", Grau = 2, GrupoDeOrcamentoAgricola = "CUSTOS FIXOS",
				Id = 7, IdContaDaDfc = 3, IdContaMae = 1, IdContaIRPF = 4, IsEbitda = true, Natureza = "D", Nome = "ADUBOS", SequenciaClassificacao = 1, TipoDeCustoVariavel = "T", Finalidade = "F", NivelDeAcesso = "Todos" });
			Assert.Equal(new object[] { true, "1.01", "X", 15, "CUSTOS", 2, "CUSTOS FIXOS", 7, 3, 1, 4, true, "D", "ADUBOS", 1, "T", "F", "Todos" },
				new object[] { conta.Ativa, conta.Classificacao, conta.ClassificacaoDestino, conta.CodigoReduzido, conta.GrupoDoDRE, conta.Grau, conta.GrupoDeOrcamentoAgricola, conta.Id, conta.IdContaDaDfc, conta.IdContaMae,
					conta.IdContaIRPF, conta.IsEbitda, conta.Natureza, conta.Nome, conta.SequenciaClassificacao, conta.TipoDeCustoVariavel, conta.Finalidade, conta.NivelDeAcesso });
			// GrupoDoDreComEbitda is never assigned directly, so finding it among the recorded
			// names shows that Atualiza also announces this derived property.
			Assert.Contains("GrupoDoDreComEbitda", nomes);
			Assert.True(conta.IsAtivo);
		}

		/// <summary>
		/// Mocks a chart of accounts with grades 1 to maiorGrau: grade 1 uses one digit and each
		/// deeper grade two. It also holds the given accounts and reports maiorGrau as the highest
		/// grade.
		/// </summary>
		static Mock<IRepositorio> Plano(int maiorGrau, params ContaContabilBO[] contas)
		{
			var repo = Repos.Novo();
			repo.Setup(r => r.GrausDeContasContabeis.ListaGraus()).Returns(Enumerable.Range(1, maiorGrau).Select(g => new GrauDeContaContabilDTO { Grau = g, Digitos = g == 1 ? 1 : 2 }).ToList());
			repo.Setup(r => r.ContasContabeis.ListaContas()).Returns(contas.ToList());
			repo.Setup(r => r.ContasContabeis.ConsultaMaiorGrau()).Returns(maiorGrau);
			return repo;
		}

		[Fact]
		public void C1_19_AtualizaContasSubordinadas_propaga_atributos_e_refaz_a_classificacao()
		{
			var filha = new ContaContabilBO { Id = 2, IdContaMae = 1, SequenciaClassificacao = 3 };
			var neta = new ContaContabilBO { Id = 3, IdContaMae = 2, SequenciaClassificacao = 12 };
			var mae = new ContaContabilBO { Id = 1, Grau = 1, Classificacao = "3", GrupoDoDRE = "DESPESAS", GrupoDeOrcamentoAgricola = "CUSTOS FIXOS", Natureza = "D", NivelDeAcesso = "Todos", IdContaDaDfc = 8, IsEbitda = true };
			mae.Repositorio = Plano(3, mae, filha, neta).Object;

			mae.AtualizaContasSubordinadas();

			// Classification is the mother's code plus the sequence padded to the grade's digits:
			// "3" + ".03" for sequence 3 at grade 2, then "3.03" + ".12" at grade 3. The DRE
			// group, budget group, nature, access level, DFC account and EBITDA flag are
			// inherited.
			Assert.Equal(new object[] { 2, "3.03", "DESPESAS", "CUSTOS FIXOS", "D", "Todos", 8, true }, new object[] { filha.Grau, filha.Classificacao, filha.GrupoDoDRE, filha.GrupoDeOrcamentoAgricola, filha.Natureza, filha.NivelDeAcesso, filha.IdContaDaDfc, filha.IsEbitda });
			Assert.Equal(new object[] { 3, "3.03.12", "DESPESAS" }, new object[] { neta.Grau, neta.Classificacao, neta.GrupoDoDRE });

			// With the highest grade at 2, the grandchild would fall on grade 3, so propagation
			// must stop with an error.
			filha = new ContaContabilBO { Id = 2, IdContaMae = 1 };
			mae.Repositorio = Plano(2, filha, new ContaContabilBO { Id = 3, IdContaMae = 2 }).Object;
			Assert.Equal("Limite de graus ultrapassado!", Assert.Throws<Exception>(() => mae.AtualizaContasSubordinadas()).Message);
		}

		[Fact]
		public void C1_20_hierarquia_regras_do_dre_e_conta_irpf()
		{
			var filha = new ContaContabilBO { Id = 2, IdContaMae = 1, Grau = 2 };
			var neta = new ContaContabilBO { Id = 3, IdContaMae = 2, Grau = 3 };
			// Account 4 has no mother, so it must appear in neither subordinate list.
			var repo = Plano(3, filha, neta, new ContaContabilBO { Id = 4 });
			repo.Setup(r => r.ContasIRPF.ConsultaConta(6)).Returns(new ContaIRPFBO { Nome = "DESPESAS DE CUSTEIO" });
			var mae = new ContaContabilBO { Id = 1, Grau = 1, Repositorio = repo.Object };
			filha.Repositorio = neta.Repositorio = repo.Object;

			Assert.Equal(new[] { filha }, mae.ContasSubordinadas);
			Assert.Equal(new[] { filha, neta }, mae.ContasSubordinadasTodosOsGraus);
			// An account with children is synthetic: the mother has one child and the grandchild
			// none.
			Assert.True(mae.IsContaSintetica);
			Assert.False(neta.IsContaSintetica);
			Assert.Null(mae.ContaIrpf);
			mae.IdContaIRPF = 6;
			Assert.Equal("DESPESAS DE CUSTEIO", mae.ContaIrpf.Nome);
			// The list is read again on each access, and a failing read must give an empty list,
			// not an exception.
			repo.Setup(r => r.ContasContabeis.ListaContas()).Throws(new Exception());
			Assert.Empty(mae.ContasSubordinadas);
		}

		[Fact]
		public void C1_20_ouvinte_le_a_conta_irpf_nova()
		{
			var repo = Repos.Novo();
			repo.Setup(r => r.ContasIRPF.ConsultaConta(It.IsAny<int>())).Returns((int id) => new ContaIRPFBO { Id = id });
			var conta = new ContaContabilBO { Repositorio = repo.Object, IdContaIRPF = 1 };
			Assert.Equal(1, conta.ContaIrpf.Id);
			var lidas = new List<int>();
			// The handler reads ContaIrpf while the notification runs, so the lookup must already
			// use the new id 2.
			conta.PropertyChanged += (s, e) => { if (e.PropertyName == "ContaIrpf") lidas.Add(conta.ContaIrpf.Id); };
			conta.IdContaIRPF = 2;
			Assert.Equal(new[] { 2 }, lidas);
		}

		/// <summary>
		/// DESPESAS requires both a cost centre and a unit, and without EBITDA it falls in the
		/// interest, tax and depreciation group. CUSTOS with EBITDA needs no cost centre, and ATIVO
		/// needs no unit. The other rows keep their DRE group as the name.
		/// </summary>
		[Theory]
		[InlineData("DESPESAS", null, false, true, true, "JUROS, IR, DEPRECIAÇÕES")]
		[InlineData("CUSTOS", null, true, false, true, "CUSTOS")]
		[InlineData("ATIVO", "CUSTOS VARIAVEIS", true, true, false, "ATIVO")]
		[InlineData("RECEITA BRUTA", null, false, false, true, "RECEITA BRUTA")]
		public void C1_20_exigencias_e_grupo_do_dre_com_ebitda(string dre, string orcamento, bool ebitda, bool exigeCentro, bool exigeUnidade, string grupo)
		{
			var conta = new ContaContabilBO { GrupoDoDRE = dre, GrupoDeOrcamentoAgricola = orcamento, IsEbitda = ebitda };
			Assert.Equal(new object[] { exigeCentro, exigeUnidade, grupo }, new object[] { conta.ExigeCentroDeCustos, conta.ExigeUnidadeDeNegocios, conta.GrupoDoDreComEbitda });
		}

		[Fact]
		public void C1_21_CriaParametro_descreve_a_conta_do_tributo()
		{
			var fabrica = new ParametrosDasRetencoesDeImpostosFactory();
			// From a BO, the description is "code - name", and both requirements follow from the
			// account's DESPESAS group.
			var p = fabrica.CriaParametro("PIS", new ContaContabilBO { Id = 7, CodigoReduzido = 210, Nome = "PIS A RECOLHER", GrupoDoDRE = "DESPESAS" });
			Assert.Equal(new object[] { "PIS", 7, 210, "210 - PIS A RECOLHER", true, true }, new object[] { p.NomeDoTributo, p.IdConta, p.CodigoReduzidoDaConta, p.DescricaoDaConta, p.ExigeUnidadeDeNegocios, p.ExigeCentroDeCustos });
			// From a DTO, the requirement flags are taken as given, so the unset
			// ExigeUnidadeDeNegocios stays false.
			var d = fabrica.CriaParametro("IRPJ", new ContaContabilDTO { Id = 8, CodigoReduzido = 211, Nome = "IR", ExigeCentroDeCustos = true });
			Assert.Equal(new object[] { 8, "211 - IR", false, true }, new object[] { d.IdConta, d.DescricaoDaConta, d.ExigeUnidadeDeNegocios, d.ExigeCentroDeCustos });
			// A null account still yields a parameter with the tax name, id 0 and no description.
			var vazio = fabrica.CriaParametro("ISS", (ContaContabilBO)null);
			Assert.Equal(new object[] { "ISS", 0, null }, new object[] { vazio.NomeDoTributo, vazio.IdConta, vazio.DescricaoDaConta });
		}
	}
}
