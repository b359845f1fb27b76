/*
 * Builds service invoice DTOs from a parameters DTO, reading master data and billable items
 * through the repository. BuildNota returns one blank note that carries only company, ISS service
 * and revenue defaults. CriaNotas loads the selected billable items and builds either one note per
 * sacado and due date or one note per item. Each note gets items, revenue lines merged by account,
 * unit and contract, an optional administration fee item, reimbursements on the Gif platform,
 * totals, a description text and tax lines. Company, ISS service, CFOP and the other lookups are
 * loaded on first use and cached, so every note built by one instance shares them.
 */
namespace Domain.Servicos
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Text;
	using global::Infra.Service;
	using global::Infra.Type;
	using global::Domain.Financeiro;
	using global::Domain.Vendas;
	using global::Domain.Administracao;
	using global::Domain.ContabilidadeGerencial;
	using DataTransfer.DTO;
	using Domain.interfaces;
	using Constants.VO;
	using global::Infra.TypeExtension;
	using System.ComponentModel;

	public class NotaFiscalDeServicosBuilder
	{
		private readonly IRepositorio repositorio;
		private readonly ParametrosParaNotasFiscaisDeServicosDTO parametros;

		/// <summary>
		/// Loaded on first access by parametros.IdEmpresa and reused afterwards; throws when the
		/// company does not exist. Like the other lookups, it gets the builder's repository
		/// attached when it has none of its own.
		/// </summary>
		private EmpresaBO empresa;
		private EmpresaBO Empresa
		{
			get
			{
				if (this.empresa != null) return this.empresa;
				this.empresa = this.repositorio.Empresas.ConsultaEmpresa(this.parametros.IdEmpresa);
				if (this.empresa == null) throw new Exception("Empresa não encontrada!");
				this.empresa.Repositorio = this.empresa.Repositorio ?? this.repositorio;
				return this.empresa;
			}
		}

		/// <summary>
		/// Optional: stays null when no IdServicoISS is given, which is why every use goes through
		/// the null-conditional operator. A null result is not cached, so a set id with no matching
		/// record is queried again on each access.
		/// </summary>
		private ServicoISSBO servicoISS;
		private ServicoISSBO ServicoISS
		{
			get
			{
				if (this.servicoISS != null) return this.servicoISS;
				this.servicoISS = this.parametros.IdServicoISS != null ? this.repositorio.ServicosISS.Consulta(this.parametros.IdServicoISS.Value) : null;
				if (this.servicoISS != null) this.servicoISS.Repositorio = this.servicoISS.Repositorio ?? this.repositorio;
				return this.servicoISS;
			}
		}

		/// <summary>
		/// Used only by BuildNota to label its single revenue line; a missing account leaves that
		/// label null instead of throwing.
		/// </summary>
		private ContaContabilBO contaDeReceita;
		private ContaContabilBO ContaDeReceita
		{
			get
			{
				if (this.contaDeReceita != null) return this.contaDeReceita;
				this.contaDeReceita = this.repositorio.ContasContabeis.ConsultaConta(this.parametros.IdContaDeReceita);
				if (this.contaDeReceita != null) this.contaDeReceita.Repositorio = this.contaDeReceita.Repositorio ?? this.repositorio;
				return this.contaDeReceita;
			}
		}

		/// <summary>
		/// Returns null without querying when no unit id is given.
		/// </summary>
		private UnidadeDeNegocioBO unidadeDeNegocio;
		private UnidadeDeNegocioBO UnidadeDeNegocio
		{
			get
			{
				if (this.unidadeDeNegocio != null) return this.unidadeDeNegocio;
				if (this.parametros.IdUnidadeDeNegocio == null) return null;
				this.unidadeDeNegocio = this.repositorio.UnidadesDeNegocio.ConsultaUnidade(this.parametros.IdUnidadeDeNegocio.Value);
				if (this.unidadeDeNegocio != null) this.unidadeDeNegocio.Repositorio = this.unidadeDeNegocio.Repositorio ?? this.repositorio;
				return this.unidadeDeNegocio;
			}
		}

		/// <summary>
		/// Used only by criaNota for the place-of-provision code and name. A missing id is sent to
		/// the query as 0, and a lookup that finds nothing throws.
		/// </summary>
		private MunicipioBO municipioDePrestacao;
		private MunicipioBO MunicipioDePrestacao
		{
			get
			{
				if (this.municipioDePrestacao != null) return this.municipioDePrestacao;
				this.municipioDePrestacao = this.repositorio.Municipios.ConsultaMunicipio(this.parametros.IdMunicipioDePrestacao.GetValueOrDefault());
				if (this.municipioDePrestacao == null) throw new Exception("Município de prestação do serviço não encontrado!");
				this.municipioDePrestacao.Repositorio = this.municipioDePrestacao.Repositorio ?? this.repositorio;
				return this.municipioDePrestacao;
			}
		}

		/// <summary>
		/// A non-null template makes criaNota build the description from the template text; null
		/// selects the plain item listing.
		/// </summary>
		private ModeloDeDocumentoBO modelo;
		private ModeloDeDocumentoBO Modelo
		{
			get
			{
				if (this.modelo != null) return this.modelo;
				if (this.parametros.IdModeloDeDocumento == null) return null;
				this.modelo = this.repositorio.ModelosDeDocumentos.Consulta(this.parametros.IdModeloDeDocumento.Value);
				this.modelo.Repositorio = this.modelo.Repositorio ?? this.repositorio;
				return this.modelo;
			}
		}

		/// <summary>
		/// Without an explicit CFOP id, the first CFOP usable in NFS-e is taken; First throws
		/// InvalidOperationException when that list is empty.
		/// </summary>
		private CfopBO cfop;
		private CfopBO Cfop
		{
			get
			{
				if (this.cfop != null) return this.cfop;
				this.cfop = this.parametros.IdCfop == null ? repositorio.Cfops.ListaCfopsUtilizaveisEmNFSe().First() : this.repositorio.Cfops.Consulta(this.parametros.IdCfop.Value);
				this.cfop.Repositorio = this.cfop.Repositorio ?? this.repositorio;
				return this.cfop;
			}
		}

		/// <summary>
		/// Only stores its arguments; no repository query runs until BuildNota or CriaNotas touches
		/// a lookup property.
		/// </summary>
		public NotaFiscalDeServicosBuilder(IRepositorio repositorio, ParametrosParaNotasFiscaisDeServicosDTO parametros)
		{
			this.repositorio = repositorio;
			this.parametros = parametros;
		}

		/// <summary>
		/// Builds a note with no client and no items. The place of provision comes from the company
		/// headquarters, not from MunicipioDePrestacao, and the single revenue line takes its
		/// account and unit straight from the parameters.
		/// </summary>
		public NotaFiscalDeServicosDTO BuildNota()
		{
			var nota = new NotaFiscalDeServicosDTO
			{
				CnpjDaEmpresa = this.Empresa.CnpjCpf,
				CodigoCnae = this.ServicoISS?.CodigoCnae,
				CodigoDoIbgeDoMunicipioDePrestacao = this.Empresa.EnderecoDaSede.Municipio.CodigoIBGE,
				CodigoDoServicoISS = this.ServicoISS?.Codigo,
				CodigoMunicipalDoServico = this.ServicoISS?.CodigoMunicipal,
				DataDeEmissao = DateTime.Today.Date,
				DataDeReferencia = DateTime.Today.Date,
				DataDeVencimento = this.parametros.DataDeVencimento ?? DateTime.Today,
				DescricaoDoServicoISS = this.ServicoISS?.Descricao,
				DiscriminacaoDosServicos = string.Empty,
				IdCfop = this.Cfop.Id,
				IdEmpresa = this.Empresa.Id,
				IdRegimeTributacaoMunicipal = this.Empresa.IdRegimeTributacaoMunicipal,
				IdServicoISS = this.ServicoISS?.Id ?? 0,
				IncentivadorCultural = this.Empresa.IncentivadorCultural,
				Itens = new BindingList<NotaFiscalDeServicosDTO.Item>(),
				ModoDeDescricaoDosServicos = this.parametros.ModoDeDescricaoDosServicos,
				NaturezaTributacaoMunicipal = this.Empresa.NaturezaTributacaoMunicipal,
				NomeDaEmpresa = this.Empresa.Nome,
				NomeDoMunicipioDePrestacao = string.Concat(this.Empresa.EnderecoDaSede.Municipio.Nome, " - ", this.Empresa.EnderecoDaSede.Municipio.Estado.Sigla),
				OptanteSimplesNacional = this.Empresa.OptanteSimplesNacional,
				Reembolsos = new List<NotaFiscalDeServicosDTO.Reembolso>(),
				Receitas = new ExtendedBindingList<NotaFiscalDeServicosDTO.Receita>
				{
					new NotaFiscalDeServicosDTO.Receita
					{
						IdContaContabil = this.parametros.IdContaDeReceita,
						IdUnidadeDeNegocio = this.parametros.IdUnidadeDeNegocio,
						NomeDaContaContabil = this.ContaDeReceita == null ? null : $"{this.ContaDeReceita.CodigoReduzido} - {this.ContaDeReceita.Nome}",
						NomeDaUnidadeDeNegocio = this.UnidadeDeNegocio == null ? null : $"{this.UnidadeDeNegocio.Id} - {this.UnidadeDeNegocio.Nome}"
					}
				},
				Serie = this.Empresa.SerieNFServicos ?? "1"
			};
			// Assigned after the initializer because criaImpostos reads IdEmpresa and
			// NaturezaTributacaoMunicipal from the finished note.
			nota.Impostos = new BindingList<NotaFiscalDeServicosDTO.Imposto>(this.criaImpostos(nota));
			return nota;
		}

		/// <summary>
		/// Returns one DTO per note. Nothing is saved here; persisting the notes is left to the
		/// caller.
		/// </summary>
		public List<NotaFiscalDeServicosDTO> CriaNotas()
		{
			// Runs before any note is built, so it precedes every ListaImpostos call made by
			// criaImpostos.
			this.repositorio.Impostos.CriaPool(this.parametros.IdEmpresa);
			// ToDictionary throws ArgumentException if the repository returns two items with the
			// same Id.
			var faturaveis = this.repositorio.Faturaveis.Lista(this.parametros.IdsFaturaveis).ToDictionary(f => f.Id);
			this.repositorio.Associa(faturaveis.Values);
			var faturaveisASeremProcessados = new List<FaturavelBO>();
			// Walking parametros.Faturaveis keeps the caller's order. Removing each id after use
			// makes a repeated id count once, and ids the repository did not return are skipped.
			// Example: parameters [5, 3, 5] with items 3 and 5 loaded yields [5, 3].
			foreach (var fp in this.parametros.Faturaveis)
				if (faturaveis.ContainsKey(fp.Id))
				{
					faturaveisASeremProcessados.Add(faturaveis[fp.Id]);
					faturaveis.Remove(fp.Id);
				}
			// The preference decides between grouping items per sacado and due date or one note
			// per item.
			return this.parametros.Preferencias.IsConsolidarNotasDoMesmoSacado ? this.criaNotasConsolidadas(faturaveisASeremProcessados) : this.criaNotasNaoConsolidadas(faturaveisASeremProcessados);
		}

		private List<NotaFiscalDeServicosDTO> criaNotasConsolidadas(IEnumerable<FaturavelBO> faturaveis)
		{
			var notas = new List<NotaFiscalDeServicosDTO>();
			// Groups by the pair of sacado and due date, in order of first appearance. One sacado
			// with items due on two dates therefore gets two notes.
			foreach (var faturaveisDoSacado in faturaveis.ToLookup(f => new { f.IdSacado, f.DataDeVencimento }))
			{
				var nota = this.criaNota(faturaveisDoSacado.ToList());
				notas.Add(nota);
			}
			return notas;
		}

		private List<NotaFiscalDeServicosDTO> criaNotasNaoConsolidadas(List<FaturavelBO> faturaveis)
		{
			var notas = new List<NotaFiscalDeServicosDTO>();
			foreach (var faturavel in faturaveis)
			{
				var nota = this.criaNota(new List<FaturavelBO> { faturavel });
				notas.Add(nota);
			}
			return notas;
		}

		/// <summary>
		/// Header data comes from the first item's Sacado, so the list must be non-empty; First
		/// throws otherwise.
		/// </summary>
		private NotaFiscalDeServicosDTO criaNota(List<FaturavelBO> faturaveis)
		{
			var faturavel = faturaveis.First();
			// The due date is clamped to today when the item's date has passed. The client email
			// is filled only when automatic NFS-e sending is enabled, and the two Rebate origins
			// set the short description.
			var nota = new NotaFiscalDeServicosDTO
			{
				BairroDoCliente = faturavel.Sacado.Bairro,
				CepDoCliente = faturavel.Sacado.Cep,
				ClientePessoaJuridica = faturavel.Sacado.Juridica,
				CnpjDoCliente = faturavel.Sacado.IsPessoaJuridica ? new FormatadorDeCnpjCpf().Formata(faturavel.Sacado.Cnpj) : null,
				CpfDoCliente = faturavel.Sacado.IsPessoaFisica ? new FormatadorDeCnpjCpf().Formata(faturavel.Sacado.Cpf) : null,
				CnpjDaEmpresa = this.Empresa.CnpjCpf,
				CodigoDoIbgeDoMunicipioDePrestacao = this.MunicipioDePrestacao.CodigoIBGE,
				CodigoDoIbgeDoMunicipioDoCliente = faturavel.Sacado.Municipio.CodigoIBGE,
				CodigoCnae = this.ServicoISS?.CodigoCnae,
				CodigoDoServicoISS = this.ServicoISS?.Codigo,
				CodigoMunicipalDoServico = this.ServicoISS?.CodigoMunicipal,
				ComplementoDoEnderecoDoCliente = faturavel.Sacado.Complemento,
				DataDeEmissao = DateTime.Today.Date,
				DataDeReferencia = DateTime.Today.Date,
				DataDeVencimento = faturavel.DataDeVencimento >= DateTime.Today ? faturavel.DataDeVencimento : DateTime.Today,
				DescricaoDoServicoISS = this.ServicoISS?.Descricao,
				DiscriminacaoDosServicos = string.Empty,
				EmailDoCliente = faturavel.Sacado.IsEnvioAutomaticoNFSe ? faturavel.Sacado.Email : null,
				EnderecoDoCliente = faturavel.Sacado.Logradouro,
				EstadoDoCliente = faturavel.Sacado.Municipio.Estado.Sigla,
				IdCfop = this.Cfop.Id,
				IdCliente = faturavel.Sacado.Id,
				IdEmpresa = this.Empresa.Id,
				IdRegimeTributacaoMunicipal = this.Empresa.IdRegimeTributacaoMunicipal,
				IdServicoISS = this.ServicoISS?.Id,
				Impostos = new BindingList<NotaFiscalDeServicosDTO.Imposto>(),
				IncentivadorCultural = this.Empresa.IncentivadorCultural,
				InscricaoEstadualDoCliente = faturavel.Sacado.InscricaoEstadual,
				InscricaoMunicipalDoCliente = faturavel.Sacado.InscricaoMunicipal,
				Itens = new BindingList<NotaFiscalDeServicosDTO.Item>(),
				ModoDeDescricaoDosServicos = "Tabela",
				MunicipioDoCliente = faturavel.Sacado.Municipio.Nome,
				NaturezaTributacaoMunicipal = this.parametros == null ? this.Empresa.NaturezaTributacaoMunicipal : this.parametros.NaturezaTributacaoMunicipal,
				NomeDaEmpresa = this.Empresa.Nome,
				NomeDoCliente = faturavel.Sacado.Nome,
				NomeDoMunicipioDePrestacao = string.Concat(this.MunicipioDePrestacao.Nome, " - ", this.MunicipioDePrestacao.Estado.Sigla),
				NomeFantasiaDoCliente = faturavel.Sacado.NomeFantasia,
				NumeroDoEnderecoDoCliente = faturavel.Sacado.Numero,
				OptanteSimplesNacional = this.Empresa.OptanteSimplesNacional,
				Receitas = new ExtendedBindingList<NotaFiscalDeServicosDTO.Receita>(),
				Reembolsos = new List<NotaFiscalDeServicosDTO.Reembolso>(),
				DescricaoResumida = faturavel.Origem == "Rebate" || faturavel.Origem == "Rebate sobre nota fiscal" ? "TAXA ADMINISTRATIVA" : null
			};
			// Without note editing, only the first token of a multi-value company series is used:
			// "2,3" gives "2" and "A-B" gives "A". Otherwise the full series is kept, or "1" when
			// the company has none.
			nota.Serie = !this.parametros.Preferencias.IsEditarNotas && this.Empresa.SerieNFServicos != null ? this.Empresa.SerieNFServicos.Split(',', ';', '/', '-', '-').First() : this.Empresa.SerieNFServicos ?? "1";
			// Reads the cached field directly; the Empresa property has already filled it while
			// the initializer above ran.
			nota.Reembolsos = empresa.PlataformaNFSe == Constants.VO.PlataformaNFSeVO.Gif ? this.criaReembolsos(faturaveis) : new List<NotaFiscalDeServicosDTO.Reembolso>();
			foreach (var f in faturaveis)
			{
				var item = this.criaItem(f);
				nota.Itens.Add(item);
				var receita = this.criaReceita(f);
				// Revenue lines with the same account, unit and contract are merged. Two items of
				// 100 and 50 on the same keys give one line of 150.
				var receitaExistente = nota.Receitas.FirstOrDefault(r => r.IdContaContabil == receita.IdContaContabil && r.IdUnidadeDeNegocio == receita.IdUnidadeDeNegocio && r.IdContrato == receita.IdContrato);
				if (receitaExistente == null) nota.Receitas.Add(receita);
				else receitaExistente.Valor += receita.Valor;
			}
			// The rate comes from the first item's Sacado but applies to all items. The fee item
			// is added after the loop, so it gets no revenue line.
			if (faturavel.Sacado.TaxaDeAdministracao > 0)
			{
				var itemTaxaDeAdministracao = this.criaItemDaTaxaDeAdministracao(faturavel.Sacado, faturaveis);
				nota.Itens.Add(itemTaxaDeAdministracao);
			}
			nota.ValorDoReembolso = nota.Reembolsos.Sum(r => r.ValorLiquido);
			// Any non-zero reimbursement zeroes the services total, leaving the note total equal
			// to the reimbursement sum. Otherwise the total sums every item, fee included: items
			// of 100 and 5 give 105.
			nota.ValorTotalDosServicos = nota.ValorDoReembolso != 0 ? 0 : nota.Itens.Sum(i => i.Valor);
			nota.ValorTotalDaNota = nota.ValorTotalDosServicos + nota.ValorDoReembolso;
			// Runs after the items exist, because the plain listing is built from nota.Itens.
			nota.DiscriminacaoDosServicos = this.Modelo == null ? this.criaDiscriminacaoDosServicos(nota.Itens) : this.criaDiscriminacaoDosServicos(nota, faturavel.Sacado, faturaveis);
			// Taxes are rebuilt last, replacing the empty list set in the initializer.
			nota.Impostos = new BindingList<NotaFiscalDeServicosDTO.Imposto>(this.criaImpostos(nota));
			return nota;
		}

		/// <summary>
		/// Zero service and contract ids become null, and the item value uses the adjusted total.
		/// </summary>
		private NotaFiscalDeServicosDTO.Item criaItem(FaturavelBO faturavel)
		{
			return new NotaFiscalDeServicosDTO.Item
			{
				IdServico = faturavel.IdServico == 0 ? default(int?) : faturavel.IdServico,
				Valor = faturavel.ValorTotalAjustado,
				Quantidade = faturavel.Quantidade,
				UnidadeDeMedida = faturavel.UnidadeDeMedida,
				ValorUnitario = faturavel.ValorUnitario,
				IdFaturavel = faturavel.Id,
				IdContrato = faturavel.IdContrato == 0 ? default(int?) : faturavel.IdContrato,
				Descricao = faturavel.Descricao
			};
		}

		/// <summary>
		/// The percentage rate is applied to the unadjusted ValorTotal of all items. Example:
		/// 1,000.00 at rate 2.5 gives 25.00. decimal.Round(x, 2) rounds midpoints to even.
		/// </summary>
		private NotaFiscalDeServicosDTO.Item criaItemDaTaxaDeAdministracao(ClienteFornecedorBO cliente, IEnumerable<FaturavelBO> faturaveis)
		{
			return new NotaFiscalDeServicosDTO.Item
			{
				Valor = decimal.Round(faturaveis.Sum(f => f.ValorTotal) * (cliente.TaxaDeAdministracao / 100), 2),
				Descricao = "Taxa de administração"
			};
		}

		/// <summary>
		/// Only items that also appear in parametros.Faturaveis and have origin "Ordem de serviço"
		/// count. The adjustment is split between parts and services in proportion to their values.
		/// </summary>
		private List<NotaFiscalDeServicosDTO.Reembolso> criaReembolsos(IEnumerable<FaturavelBO> faturaveis)
		{
			var faturaveisDeOrdemDeServico = faturaveis.Join(this.parametros.Faturaveis, f => f.Id, f1 => f1.Id, (f, f1) => new { f, f1 }).Where(a => a.f.Origem == "Ordem de serviço").Select(a => new { ValorPecas = a.f.ValorMateriais ?? default(decimal), ValorServicos = a.f.ValorServicos ?? default(decimal), ValorAjuste = a.f.ValorAjuste }).ToList();
			if (!faturaveisDeOrdemDeServico.Any()) return new List<NotaFiscalDeServicosDTO.Reembolso>();
			var valorPecas = faturaveisDeOrdemDeServico.Sum(f => f.ValorPecas);
			var valorServicos = faturaveisDeOrdemDeServico.Sum(f => f.ValorServicos);
			var valorAjuste = faturaveisDeOrdemDeServico.Sum(f => f.ValorAjuste);
			var valorTotal = valorPecas + valorServicos;
			// The zero guard avoids a DivideByZeroException; with no parts or services both shares
			// are 0.
			var percentagemPecas = valorTotal == 0 ? 0 : valorPecas / valorTotal;
			var percentagemServicos = valorTotal == 0 ? 0 : valorServicos / valorTotal;
			List<NotaFiscalDeServicosDTO.Reembolso> reembolsos = new List<NotaFiscalDeServicosDTO.Reembolso>();
			// Example: parts 300, services 700 and adjustment -10 give shares 0.3 and 0.7, so
			// PEÇAS is 300 - 3 = 297 and SERVIÇOS is 700 - 7 = 693.
			if (valorPecas > 0)
			{
				var reembolso = new NotaFiscalDeServicosDTO.Reembolso
				{
					Descricao = "PEÇAS",
					ValorDoReembolso = valorPecas + decimal.Round((percentagemPecas * valorAjuste), 2)
				};
				reembolsos.Add(reembolso);
			}
			if (valorServicos > 0)
			{
				var reembolso = new NotaFiscalDeServicosDTO.Reembolso
				{
					Descricao = "SERVIÇOS",
					ValorDoReembolso = valorServicos + decimal.Round((percentagemServicos * valorAjuste), 2)
				};
				reembolsos.Add(reembolso);
			}
			var valorDosReembolsos = reembolsos.Sum(r => r.ValorDoReembolso);
			// Whatever rounding left over is added to the last reimbursement, so the list always
			// sums to valorTotal + valorAjuste. In the example, 297 + 693 = 990 and the residue is
			// 0.
			var ajusteDeArredondamento = valorTotal + valorAjuste - valorDosReembolsos;
			if (reembolsos.Any()) reembolsos.Last().ValorDoReembolso += ajusteDeArredondamento;
			// criaNota sums ValorLiquido into ValorDoReembolso, so it is set equal to the gross
			// value here.
			foreach (var reembolso in reembolsos)
				reembolso.ValorLiquido = reembolso.ValorDoReembolso;
			return reembolsos;
		}

		/// <summary>
		/// An item with its own revenue account uses it. The Rebate origins fall back to the
		/// parametrized account, and any other case throws. A business unit is attached only when
		/// the account requires one, and under the Rebate fallback it comes from the item's
		/// Cliente.
		/// </summary>
		private NotaFiscalDeServicosDTO.Receita criaReceita(FaturavelBO faturavel)
		{
			ContaContabilBO obtemContaContabil()
			{
				if (faturavel.IdContaDeReceita > 0) return faturavel.ContaDeReceita;
				if (faturavel.Origem == "Rebate" || faturavel.Origem == "Rebate sobre nota fiscal") return this.repositorio.ContasContabeis.ConsultaContaParametrizada("CONTA_CONTABIL_RECEITAS_GESTAO_DE_FROTAS");
				return null;
			}
			UnidadeDeNegocioBO obtemUnidadeDeNegocio()
			{
				if (faturavel.IdUnidadeDeNegocio > 0) return faturavel.UnidadeDeNegocio;
				if (faturavel.Origem == "Rebate" || faturavel.Origem == "Rebate sobre nota fiscal") return faturavel.Cliente.UnidadeDeNegocio;
				return null;
			}
			var contaContabil = obtemContaContabil();
			if (contaContabil == null) throw new Exception("Conta contábil não encontrada!");
			var unidadeDeNegocio = contaContabil.ExigeUnidadeDeNegocios ? obtemUnidadeDeNegocio() : null;
			var receita = new NotaFiscalDeServicosDTO.Receita
			{
				IdContaContabil = contaContabil.Id,
				IdUnidadeDeNegocio = unidadeDeNegocio?.Id,
				NomeDaContaContabil = $"{contaContabil.CodigoReduzido} - {contaContabil.Nome}",
				NomeDaUnidadeDeNegocio = unidadeDeNegocio == null ? null : $"{unidadeDeNegocio.Id} - {unidadeDeNegocio.Nome}",
				IdContrato = faturavel.IdContrato == 0 ? default(int?) : faturavel.IdContrato,
				NumeroDoContrato = faturavel.IdContrato == 0 ? null : faturavel.Contrato?.NumeroContrato,
				Valor = faturavel.ValorTotalAjustado
			};
			return receita;
		}

		/// <summary>
		/// The variable holds whether the note's municipal taxation nature is taxed; an unknown
		/// code counts as taxed. Inactive taxes, taxes with zero rate and zero retention, and ISS
		/// on untaxed natures are skipped. Only rates are copied; no amounts are computed here.
		/// </summary>
		private List<NotaFiscalDeServicosDTO.Imposto> criaImpostos(NotaFiscalDeServicosDTO nota)
		{
			var plataformaNFSe = Constants.VO.NaturezaTributacaoMunicipalVO.ListaNaturezasDeTributacaoMunicipal.FirstOrDefault(n => n.Codigo == nota.NaturezaTributacaoMunicipal)?.IsTributada ?? true;
			var impostos = this.repositorio.Impostos.ListaImpostos(nota.IdEmpresa);
			var impostosDaNota = new List<NotaFiscalDeServicosDTO.Imposto>();
			foreach (var imposto in impostos)
			{
				if (!imposto.Ativo) continue;
				if (imposto.Aliquota == 0 && imposto.Retencao == 0) continue;
				if (imposto.Nome == "ISS" && !plataformaNFSe) continue;
				var impostoDaNota = new NotaFiscalDeServicosDTO.Imposto
				{
					TipoDeNota = "Serviços",
					IdImposto = imposto.Id,
					NomeDoImposto = imposto.Nome,
					Aliquota = imposto.Aliquota,
					PercentagemRetencao = imposto.Retencao,
					ValorMinimoRetencao = imposto.ValorMinimoRetencao,
					AliquotaFormacaoDePreco = imposto.AliquotaFormacaoDePreco
				};
				impostosDaNota.Add(impostoDaNota);
			}
			return impostosDaNota;
		}

		/// <summary>
		/// Writes one line per item. A positive quantity, formatted with up to two decimals in the
		/// current culture, and its unit come before the description: quantity 3 with unit h gives
		/// "3 h " plus the description.
		/// </summary>
		private string criaDiscriminacaoDosServicos(IEnumerable<NotaFiscalDeServicosDTO.Item> itens)
		{
			if (itens == null) return string.Empty;
			var builder = new StringBuilder();
			foreach (var item in itens)
			{
				if (item.Quantidade > 0)
				{
					var quantidade = item.Quantidade.ToString("0.##");
					var unidadeDeMedida = item.UnidadeDeMedida ?? string.Empty;
					builder.Append(quantidade + " " + unidadeDeMedida + " ");
				}
				builder.AppendLine(item.Descricao);
			}
			return builder.ToString();
		}

		/// <summary>
		/// Each placeholder present in the template is checked before any text is produced. A check
		/// throws when items lack the data, or when department, unit or cost center differ between
		/// items.
		/// </summary>
		private string criaDiscriminacaoDosServicos(NotaFiscalDeServicosDTO nota, ClienteFornecedorBO cliente, IEnumerable<FaturavelBO> faturaveis)
		{
			if (faturaveis == null || !faturaveis.Any()) throw new Exception("Nenhum serviço a faturar selecionado!");
			if (this.Modelo.Texto.Contains("[Percentagem Taxa De Administracao]") || this.Modelo.Texto.Contains("[Percentagem Taxa De Administracao]"))
				if (cliente.TaxaDeAdministracao == 0) throw new Exception($"O modelo {this.Modelo.Nome} requer que a taxa de administração seja previamente informada no cadastro do cliente!");
			if (this.Modelo.Texto.Contains("[Nome do Departamento]"))
			{
				if (faturaveis.Where(f => string.IsNullOrEmpty(f.NomeDoDepartamento)).Any()) throw new Exception($"Para utilização do modelo {this.Modelo.Nome} selecione apenas serviços a faturar relacionados a departamentos!");
				if (faturaveis.Select(f => f.NomeDoDepartamento).Distinct().Count() > 1) throw new Exception($"Para utilização do modelo {this.Modelo.Nome} selecione serviços a faturar de apenas um departamento!");
			}
			if (this.Modelo.Texto.Contains("[Nome da Unidade]"))
			{
				if (faturaveis.Where(f => string.IsNullOrEmpty(f.NomeDaUnidade)).Any()) throw new Exception($"Para utilização do modelo {this.Modelo.Nome} selecione apenas serviços a faturar relacionados a unidades!");
				if (faturaveis.Select(f => f.NomeDaUnidade).Distinct().Count() > 1) throw new Exception($"Para utilização do modelo {this.Modelo.Nome} selecione serviços a faturar de apenas uma unidade!");
			}
			if (this.Modelo.Texto.Contains("[Nome do Centro de Custos]"))
			{
				if (faturaveis.Where(f => string.IsNullOrEmpty(f.NomeDoCentroDeCustos)).Any()) throw new Exception($"Para utilização do modelo {this.Modelo.Nome} selecione apenas serviços a faturar relacionados a centros de custos!");
				if (faturaveis.Select(f => f.NomeDoCentroDeCustos).Distinct().Count() > 1) throw new Exception($"Para utilização do modelo {this.Modelo.Nome} selecione serviços a faturar de apenas um centro de custos!");
			}
			// Distinct service order numbers are joined with " / " and distinct plates with ", ".
			var numerosDasOrdensDeServicos = faturaveis.Where(f => f.OrdemDeServico != null).Select(f => f.OrdemDeServico.NumeroDaOS.ToString()).Distinct().ToSeparatedString(" / ");
			var idsDosVeiculos = faturaveis.Where(f => !string.IsNullOrEmpty(f.PlacaOuIdentificacao)).Select(f => f.PlacaOuIdentificacao).Distinct().ToList().ToSeparatedString(", ");
			var numerosDasDotacoesOrcamentarias = string.Empty;
			if (this.Modelo.Texto.Contains("[Números das Dotações Orçamentárias]"))
			{
				if (faturaveis.Where(f => string.IsNullOrEmpty(f.NumeroDaDotacao)).Any()) throw new Exception($"Para utilização do modelo {this.Modelo.Nome} selecione apenas serviços a faturar que possuam o número da respectiva dotação orçamentária!");
				numerosDasDotacoesOrcamentarias = faturaveis.Select(f => f.NumeroDaDotacao).Distinct().ToList().ToSeparatedString(" / ");
			}
			var numerosDasNotasDeEmpenho = string.Empty;
			if (this.Modelo.Texto.Contains("[Números das Notas de Empenho]"))
			{
				if (faturaveis.Where(f => string.IsNullOrEmpty(f.NumeroDaNotaDeEmpenho)).Any()) throw new Exception($"Para utilização do modelo {this.Modelo.Nome} selecione apenas serviços a faturar que possuam o número da respectiva nota de empenho!");
				numerosDasNotasDeEmpenho = faturaveis.Select(f => f.NumeroDaNotaDeEmpenho).Distinct().ToList().ToSeparatedString(" / ");
			}
			// The adjustment goes to parts when an item has materials above zero, otherwise to
			// services when services is set. Example: materials 100, services 50, adjustment 10
			// give parts 110 and services 50; services 80 and adjustment 5 with no materials give
			// services 85.
			var valorTotal = faturaveis.Sum(f => f.ValorTotal + f.ValorAjuste);
			var valorPecas = faturaveis.Sum(f => f.ValorMateriais ?? 0) + faturaveis.Where(f => f.ValorMateriais > 0).Sum(f => f.ValorAjuste);
			var valorServicos = faturaveis.Sum(f => f.ValorServicos ?? 0) + faturaveis.Where(f => (f.ValorMateriais == null || f.ValorMateriais == 0) && f.ValorServicos != null).Sum(f => f.ValorAjuste);
			var valorMateriaisEServicos = valorPecas + valorServicos;
			// The vehicle count sums Quantidade over items whose origin is "Taxa de
			// administração".
			var numeroDeVeiculos = faturaveis.Where(f => f.Origem == "Taxa de administração").Select(f => f.Quantidade).Sum();
			// This fee is computed on parts plus services: 1,000.00 at rate 10 gives 100.00.
			var valorTaxaDeAdministracao = decimal.Round(valorMateriaisEServicos * (cliente.TaxaDeAdministracao / 100), 2);
			// Line breaks are normalised first so template lines follow Environment.NewLine.
			// Placeholders absent from the text are left alone, and amounts use the current
			// culture's "#,##0.00" format. The department, unit and cost center values come from
			// the first item; the checks above make them uniform whenever their placeholder is
			// used.
			var texto = this.Modelo.Texto
				.Replace("\n", Environment.NewLine)
				.Replace("[Nome do Sacado]", nota.NomeDoCliente)
				.Replace("[Valor Total]", valorTotal.ToString("#,##0.00"))
				.Replace("[Valor Total das Peças]", valorPecas.ToString("#,##0.00"))
				.Replace("[Valor Total dos Servicos]", valorServicos.ToString("#,##0.00"))
				.Replace("[Valor Total dos Servicos]", nota.NomeDoCliente)
				.Replace("[Percentagem Taxa De Administracao]", cliente.TaxaDeAdministracao.ToString("##0.00"))
				.Replace("[Valor Taxa De Administracao]", valorTaxaDeAdministracao.ToString("#,##0.00"))
				.Replace("[Nome do Departamento]", faturaveis.First().NomeDoDepartamento)
				.Replace("[Nome da Unidade]", faturaveis.First().NomeDaUnidade)
				.Replace("[Nome do Centro de Custos]", faturaveis.First().NomeDoCentroDeCustos)
				.Replace("[Números das Ordens de Serviços]", numerosDasOrdensDeServicos)
				.Replace("[Números das Dotações Orçamentárias]", numerosDasDotacoesOrcamentarias)
				.Replace("[Números das Notas de Empenho]", numerosDasNotasDeEmpenho)
				.Replace("[Número de Veículos]", numeroDeVeiculos.ToString("#,##0"))
				.Replace("[Placas dos Veículos]", idsDosVeiculos)
				.Replace("[Descrição]", faturaveis.Select(f => f.Descricao).ToSeparatedString("\r\n"));
			// The result replaces the empty DiscriminacaoDosServicos set in criaNota's
			// initializer.
			return texto;
		}
	}
}
