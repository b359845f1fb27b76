/*
 * Represents a loan or financing contract: its terms, its installment schedule, and the payables
 * and accounting entries derived from them. Each setter raises change notifications, including for
 * values that depend on it, and clears any cached related record so the next read loads it again
 * from the repository. Installments must be attached through AdicionaParcela, which subscribes
 * each one to the contract's PropertyChanged so later Id and Repositorio changes flow down to it.
 * Atualiza rebuilds the schedule from a DTO and keeps paid amounts by position. The Contabiliza
 * methods read the lazy Fornecedor and AnoAgricola lookups, build a debit/credit entry and call
 * Valida before returning it.
 */
namespace Domain.Financeiro
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using Constants.VO;
    using ContabilidadeGerencial;
    using DataTransfer.DTO;
    using DataTransfer.Proxy;
    using IRPF;
    using ContratoDeFinanciamentoDto = DataTransfer.DTO.ContratoDeFinanciamentoDTO;
    using LancamentoContabilPartida = ContabilidadeGerencial.LancamentoContabilBO.Partida;
    using LancamentoIRPFPartida = IRPF.LancamentoIRPFBO.Partida;

    public partial class ContratoDeFinanciamentoBO : BasicBO
    {
        private int idFornecedor;
        /// <summary>
        /// Currency id 1 or lower is returned unconverted by the local-currency properties below;
        /// any higher id is multiplied by taxaDeCambioInicial.
        /// </summary>
        private int idMoeda;
        private DateTime dataDaContratacao;
        /// <summary>
        /// These three fields cache lazy lookups. They stay null until the matching property is
        /// first read, and are reset to null when the id or date they depend on changes.
        /// </summary>
        private ClienteFornecedorBO fornecedor;
        private AnoAgricolaBO anoAgricola;
        private MoedaBO moeda;
        private int idEmpresa;
        private Int32? idTaxaReferencial;
        private Int32? idUnidadeDeNegocio;
        private Int32? idCategoria;
        private decimal valorTomado;
        private String numeroDoContrato;
        private String objeto;
        private Int32 numeroDeParcelas;
        private Int32 carencia;
        private Boolean pagaJurosNaCarencia;
        private decimal taxaAnualDeJuros;
        private decimal taxaReferencialDeJuros;
        private decimal taxaEfetivaDeJuros;
        private DateTime? dataDoPrimeiroVencimento;
        private DateTime? dataDoPrimeiroVencimentoJuros;
        private String frequenciaAmortizacoes;
        private String frequenciaPgtoJuros;
        private String sistemaDeAmortizacao;
        private Int32? idContaDebitoCapital;
        private Int32? idContaDebitoProvisaoJuros;
        private Int32? idContaCredito;
        /// <summary>
        /// Must be non-null and non-zero whenever idMoeda is above 1, or the converted-value
        /// properties and ContabilizaProvisaoDeJuros throw.
        /// </summary>
        private Decimal? taxaDeCambioInicial;
        private Int32? idImovelRural;
        private decimal valorTotalDoInvestimento;
        private String tipoDeRecurso;
        private String garantia;
        private String formaDeCobranca;


        #region Propriedades

        public int IdEmpresa
        {
            get => this.idEmpresa;
            set
            {
                if (this.idEmpresa == value) return;
                this.idEmpresa = value;
                this.RaisePropertyChanged(RaisePropertyChangedArgsSingletons.IdEmpresa);
            }
        }

        /// <summary>
        /// Clearing the cached supplier makes the next Fornecedor read query the repository with
        /// the new id.
        /// </summary>
        public int IdFornecedor
        {
            get => this.idFornecedor;
            set
            {
                if (this.idFornecedor == value) return;
                this.idFornecedor = value;
                this.RaisePropertyChanged(RaisePropertyChangedArgsSingletons.Fornecedor);
                this.RaisePropertyChanged(RaisePropertyChangedArgsSingletons.IdFornecedor);
                this.fornecedor = null;
            }
        }

        /// <summary>
        /// The two converted values depend on the currency id, so listeners are told to re-read
        /// them as well. The cached MoedaBO is dropped so it reloads for the new id.
        /// </summary>
        public int IdMoeda
        {
            get => this.idMoeda;
            set
            {
                if (this.idMoeda == value) return;
                this.idMoeda = value;
                this.RaisePropertyChanged(RaisePropertyChangedArgsSingletons.ValorTomadoEmMoedaCorrente);
                this.RaisePropertyChanged(RaisePropertyChangedArgsSingletons.ValorDosJurosAPagarEmMoedaCorrente);
                this.RaisePropertyChanged(RaisePropertyChangedArgsSingletons.Moeda);
                this.RaisePropertyChanged(RaisePropertyChangedArgsSingletons.IdMoeda);
                this.moeda = null;
            }
        }

        public Int32? IdTaxaReferencial
        {
            get => this.idTaxaReferencial;
            set
            {
                if (this.idTaxaReferencial == value) return;
                this.idTaxaReferencial = value;
                this.RaisePropertyChanged(RaisePropertyChangedArgsSingletons.IdTaxaReferencial);
            }
        }

        public Int32? IdUnidadeDeNegocio
        {
            get => this.idUnidadeDeNegocio;
            set
            {
                if (this.idUnidadeDeNegocio == value) return;
                this.idUnidadeDeNegocio = value;
                this.RaisePropertyChanged(RaisePropertyChangedArgsSingletons.IdUnidadeDeNegocio);
            }
        }

        public Int32? IdCategoria
        {
            get => this.idCategoria;
            set
            {
                if (this.idCategoria == value) return;
                this.idCategoria = value;
                this.RaisePropertyChanged(RaisePropertyChangedArgsSingletons.IdCategoria);
            }
        }

        /// <summary>
        /// ValorTomadoEmMoedaCorrente is derived from this value, so its notification is raised
        /// too.
        /// </summary>
        public decimal ValorTomado
        {
            get => this.valorTomado;
            set
            {
                if (this.valorTomado == value) return;
                this.valorTomado = value;
                this.RaisePropertyChanged(RaisePropertyChangedArgsSingletons.ValorTomadoEmMoedaCorrente);
                this.RaisePropertyChanged(RaisePropertyChangedArgsSingletons.ValorTomado);
            }
        }

        /// <summary>
        /// The agricultural year is looked up by contract date, so a new date clears the cached
        /// AnoAgricola and notifies listeners of it.
        /// </summary>
        public DateTime DataDaContratacao
        {
            get => this.dataDaContratacao;
            set
            {
                if (this.dataDaContratacao == value) return;
                this.dataDaContratacao = value;
                this.RaisePropertyChanged(RaisePropertyChangedArgsSingletons.AnoAgricola);
                this.RaisePropertyChanged(RaisePropertyChangedArgsSingletons.DataDaContratacao);
                anoAgricola = null;
            }
        }

        /// <summary>
        /// Ordinal comparison means a change in letter case counts as a change. Two nulls compare
        /// equal, so assigning null over null raises nothing.
        /// </summary>
        public String NumeroDoContrato
        {
            get => this.numeroDoContrato;
            set
            {
                if (String.Equals(this.numeroDoContrato, value, StringComparison.Ordinal)) return;
                this.numeroDoContrato = value;
                this.RaisePropertyChanged(RaisePropertyChangedArgsSingletons.NumeroDoContrato);
            }
        }

        public String Objeto
        {
            get => this.objeto;
            set
            {
                if (String.Equals(this.objeto, value, StringComparison.Ordinal)) return;
                this.objeto = value;
                this.RaisePropertyChanged(RaisePropertyChangedArgsSingletons.Objeto);
            }
        }

        public Int32 NumeroDeParcelas
        {
            get => this.numeroDeParcelas;
            set
            {
                if (this.numeroDeParcelas == value) return;
                this.numeroDeParcelas = value;
                this.RaisePropertyChanged(RaisePropertyChangedArgsSingletons.NumeroDeParcelas);
            }
        }

        public Int32 Carencia
        {
            get => this.carencia;
            set
            {
                if (this.carencia == value) return;
                this.carencia = value;
                this.RaisePropertyChanged(RaisePropertyChangedArgsSingletons.Carencia);
            }
        }

        public Boolean PagaJurosNaCarencia
        {
            get => this.pagaJurosNaCarencia;
            set
            {
                if (this.pagaJurosNaCarencia == value) return;
                this.pagaJurosNaCarencia = value;
                this.RaisePropertyChanged(RaisePropertyChangedArgsSingletons.PagaJurosNaCarencia);
            }
        }

        public decimal TaxaAnualDeJuros
        {
            get => this.taxaAnualDeJuros;
            set
            {
                if (this.taxaAnualDeJuros == value) return;
                this.taxaAnualDeJuros = value;
                this.RaisePropertyChanged(RaisePropertyChangedArgsSingletons.TaxaAnualDeJuros);
            }
        }

        public decimal TaxaReferencialDeJuros
        {
            get => this.taxaReferencialDeJuros;
            set
            {
                if (this.taxaReferencialDeJuros == value) return;
                this.taxaReferencialDeJuros = value;
                this.RaisePropertyChanged(RaisePropertyChangedArgsSingletons.TaxaReferencialDeJuros);
            }
        }

        public decimal TaxaEfetivaDeJuros
        {
            get => this.taxaEfetivaDeJuros;
            set
            {
                if (this.taxaEfetivaDeJuros == value) return;
                this.taxaEfetivaDeJuros = value;
                this.RaisePropertyChanged(RaisePropertyChangedArgsSingletons.TaxaEfetivaDeJuros);
            }
        }

        public DateTime? DataDoPrimeiroVencimento
        {
            get => this.dataDoPrimeiroVencimento;
            set
            {
                if (this.dataDoPrimeiroVencimento == value) return;
                this.dataDoPrimeiroVencimento = value;
                this.RaisePropertyChanged(RaisePropertyChangedArgsSingletons.DataDoPrimeiroVencimento);
            }
        }

        public DateTime? DataDoPrimeiroVencimentoJuros
        {
            get => this.dataDoPrimeiroVencimentoJuros;
            set
            {
                if (this.dataDoPrimeiroVencimentoJuros == value) return;
                this.dataDoPrimeiroVencimentoJuros = value;
                this.RaisePropertyChanged(RaisePropertyChangedArgsSingletons.DataDoPrimeiroVencimentoJuros);
            }
        }

        public String FrequenciaAmortizacoes
        {
            get => this.frequenciaAmortizacoes;
            set
            {
                if (String.Equals(this.frequenciaAmortizacoes, value, StringComparison.Ordinal)) return;
                this.frequenciaAmortizacoes = value;
                this.RaisePropertyChanged(RaisePropertyChangedArgsSingletons.FrequenciaAmortizacoes);
            }
        }

        public String FrequenciaPgtoJuros
        {
            get => this.frequenciaPgtoJuros;
            set
            {
                if (String.Equals(this.frequenciaPgtoJuros, value, StringComparison.Ordinal)) return;
                this.frequenciaPgtoJuros = value;
                this.RaisePropertyChanged(RaisePropertyChangedArgsSingletons.FrequenciaPgtoJuros);
            }
        }

        public String SistemaDeAmortizacao
        {
            get => this.sistemaDeAmortizacao;
            set
            {
                if (String.Equals(this.sistemaDeAmortizacao, value, StringComparison.Ordinal)) return;
                this.sistemaDeAmortizacao = value;
                this.RaisePropertyChanged(RaisePropertyChangedArgsSingletons.SistemaDeAmortizacao);
            }
        }

        public Int32? IdContaDebitoCapital
        {
            get => this.idContaDebitoCapital;
            set
            {
                if (this.idContaDebitoCapital == value) return;
                this.idContaDebitoCapital = value;
                this.RaisePropertyChanged(RaisePropertyChangedArgsSingletons.IdContaDebitoCapital);
            }
        }

        public Int32? IdContaDebitoProvisaoJuros
        {
            get => this.idContaDebitoProvisaoJuros;
            set
            {
                if (this.idContaDebitoProvisaoJuros == value) return;
                this.idContaDebitoProvisaoJuros = value;
                this.RaisePropertyChanged(RaisePropertyChangedArgsSingletons.IdContaDebitoProvisaoJuros);
            }
        }

        public Int32? IdContaCredito
        {
            get => this.idContaCredito;
            set
            {
                if (this.idContaCredito == value) return;
                this.idContaCredito = value;
                this.RaisePropertyChanged(RaisePropertyChangedArgsSingletons.IdContaCredito);
            }
        }

        /// <summary>
        /// The rate feeds both converted values, so their notifications are raised together with
        /// this one.
        /// </summary>
        public Decimal? TaxaDeCambioInicial
        {
            get => this.taxaDeCambioInicial;
            set
            {
                if (this.taxaDeCambioInicial == value) return;
                this.taxaDeCambioInicial = value;
                this.RaisePropertyChanged(RaisePropertyChangedArgsSingletons.ValorTomadoEmMoedaCorrente);
                this.RaisePropertyChanged(RaisePropertyChangedArgsSingletons.ValorDosJurosAPagarEmMoedaCorrente);
                this.RaisePropertyChanged(RaisePropertyChangedArgsSingletons.TaxaDeCambioInicial);
            }
        }

        public Int32? IdImovelRural
        {
            get => this.idImovelRural;
            set
            {
                if (this.idImovelRural == value) return;
                this.idImovelRural = value;
                this.RaisePropertyChanged(RaisePropertyChangedArgsSingletons.IdImovelRural);
            }
        }

        public decimal ValorTotalDoInvestimento
        {
            get => this.valorTotalDoInvestimento;
            set
            {
                if (this.valorTotalDoInvestimento == value) return;
                this.valorTotalDoInvestimento = value;
                this.RaisePropertyChanged(RaisePropertyChangedArgsSingletons.ValorTotalDoInvestimento);
            }
        }

        public String TipoDeRecurso
        {
            get => this.tipoDeRecurso;
            set
            {
                if (String.Equals(this.tipoDeRecurso, value, StringComparison.Ordinal)) return;
                this.tipoDeRecurso = value;
                this.RaisePropertyChanged(RaisePropertyChangedArgsSingletons.TipoDeRecurso);
            }
        }

        public String Garantia
        {
            get => this.garantia;
            set
            {
                if (String.Equals(this.garantia, value, StringComparison.Ordinal)) return;
                this.garantia = value;
                this.RaisePropertyChanged(RaisePropertyChangedArgsSingletons.Garantia);
            }
        }

        public String FormaDeCobranca
        {
            get => this.formaDeCobranca;
            set
            {
                if (String.Equals(this.formaDeCobranca, value, StringComparison.Ordinal)) return;
                this.formaDeCobranca = value;
                this.RaisePropertyChanged(RaisePropertyChangedArgsSingletons.FormaDeCobranca);
            }
        }

        /// <summary>
        /// If the currency id is at most 1, ValorTomado is returned as is. Above 1, it is
        /// multiplied by the initial rate and rounded to two places, e.g. 1000.00 × 5.1234 =
        /// 5123.40. A foreign currency with a null or zero rate throws on every read, including
        /// reads from data bindings.
        /// </summary>
        public decimal ValorTomadoEmMoedaCorrente => this.IdMoeda > 1 && (!this.TaxaDeCambioInicial.HasValue || this.TaxaDeCambioInicial == 0)
            ? throw new Exception("Taxa de câmbio inicial inválida!")
            : this.IdMoeda <= 1
                ? this.ValorTomado
                : Math.Round(this.ValorTomado * this.TaxaDeCambioInicial.Value, 2);

        /// <summary>
        /// Only installments whose ValorPago is exactly zero count as outstanding. For example,
        /// with interest of 10, 20 and 30 where only the first is paid, the result is 50. No
        /// installments gives zero.
        /// </summary>
        public decimal ValorDosJurosAPagar => this.Parcelas.Any()
            ? this.Parcelas.Where(p => p.ValorPago == decimal.Zero).Sum(p => p.ValorDosJurosAPagar)
            : decimal.Zero;

        /// <summary>
        /// Converts ValorDosJurosAPagar with the same rule and rounding as
        /// ValorTomadoEmMoedaCorrente.
        /// </summary>
        public decimal ValorDosJurosAPagarEmMoedaCorrente => this.IdMoeda > 1 && (!this.TaxaDeCambioInicial.HasValue || this.TaxaDeCambioInicial == 0)
            ? throw new Exception("Taxa de câmbio inicial inválida!")
            : this.IdMoeda <= 1
                ? this.ValorDosJurosAPagar
                : Math.Round(this.ValorDosJurosAPagar * this.TaxaDeCambioInicial.Value, 2);

        /// <summary>
        /// Adding directly to this list skips the contract link and event subscription that
        /// AdicionaParcela sets up.
        /// </summary>
        public List<Parcela> Parcelas { get; } = new List<Parcela>();

        /// <summary>
        /// Loaded once per supplier id and cached. If the repository returns no record, this
        /// throws, so every accounting method that builds a history text can fail here.
        /// </summary>
        public ClienteFornecedorBO Fornecedor
        {
            get
            {
                if (this.fornecedor != null) return this.fornecedor;

                this.fornecedor = this.repositorio.ClientesFornecedores.Consulta(idFornecedor);
                if (this.fornecedor == null) throw new Exception("Cadastro do cedente não encontrado!");

                // Gives the loaded record this contract's repository only if it has none, so its
                // own lookups can work.
                this.fornecedor.Repositorio = this.fornecedor.Repositorio ?? this.repositorio;

                return this.fornecedor;
            }
        }

        public AnoAgricolaBO AnoAgricola
        {
            get
            {
                if (this.anoAgricola != null) return this.anoAgricola;

                // The year is found from the contracting date, not from a stored id.
                this.anoAgricola = this.repositorio.AnosAgricolas.ConsultaAno(dataDaContratacao);
                if (this.anoAgricola == null) throw new Exception("Ano não cadastrado!");

                this.anoAgricola.Repositorio = this.anoAgricola.Repositorio ?? this.repositorio;

                return this.anoAgricola;
            }
        }

        public MoedaBO Moeda
        {
            get
            {
                if (this.moeda != null) return this.moeda;

                this.moeda = this.repositorio.Moedas.ConsultaMoeda(idMoeda);
                if (this.moeda == null) throw new Exception("Moeda não encontrada!");
                
                this.moeda.Repositorio = this.moeda.Repositorio ?? this.repositorio;

                return this.moeda;
            }
        }

        #endregion

        /// <summary>
        /// Copies every stored property, including Id and TimeStamp. The cached related records are
        /// not copied, so the clone loads them again when first read.
        /// </summary>
        public ContratoDeFinanciamentoBO Clona()
        {
            var clone = new ContratoDeFinanciamentoBO
            {
                Carencia = this.Carencia,
                DataDaContratacao = this.DataDaContratacao,
                DataDoPrimeiroVencimento = this.DataDoPrimeiroVencimento,
                DataDoPrimeiroVencimentoJuros = this.DataDoPrimeiroVencimentoJuros,
                FormaDeCobranca = this.FormaDeCobranca,
                FrequenciaAmortizacoes = this.FrequenciaAmortizacoes,
                FrequenciaPgtoJuros = this.FrequenciaPgtoJuros,
                Garantia = this.Garantia,
                Id = this.Id,
                IdCategoria = this.IdCategoria,
                IdContaCredito = this.IdContaCredito,
                IdContaDebitoCapital = this.IdContaDebitoCapital,
                IdContaDebitoProvisaoJuros = this.IdContaDebitoProvisaoJuros,
                IdEmpresa = this.IdEmpresa,
                IdFornecedor = this.IdFornecedor,
                IdImovelRural = this.IdImovelRural,
                IdMoeda = this.IdMoeda,
                IdTaxaReferencial = this.IdTaxaReferencial,
                IdUnidadeDeNegocio = this.IdUnidadeDeNegocio,
                NumeroDeParcelas = this.NumeroDeParcelas,
                NumeroDoContrato = this.NumeroDoContrato,
                Objeto = this.Objeto,
                PagaJurosNaCarencia = this.PagaJurosNaCarencia,
                Repositorio = this.Repositorio,
                SistemaDeAmortizacao = this.SistemaDeAmortizacao,
                TaxaAnualDeJuros = this.TaxaAnualDeJuros,
                TaxaDeCambioInicial = this.TaxaDeCambioInicial,
                TaxaEfetivaDeJuros = this.TaxaEfetivaDeJuros,
                TaxaReferencialDeJuros = this.TaxaReferencialDeJuros,
                TimeStamp = this.TimeStamp,
                TipoDeRecurso = this.TipoDeRecurso,
                ValorTomado = this.ValorTomado,
                ValorTotalDoInvestimento = this.ValorTotalDoInvestimento
            };

            // Installment clones go straight into the list, so unlike AdicionaParcela this neither
            // subscribes them to the clone's PropertyChanged nor resets their IdContrato.
            clone.Parcelas.AddRange(this.Parcelas.Select(p => p.Clona()));

            return clone;
        }

        /// <summary>
        /// Links the installment to this contract's current Id and repository. The subscription
        /// keeps them in sync if either later changes. Adding the same instance twice stores it
        /// twice and subscribes its handler twice.
        /// </summary>
        public void AdicionaParcela(Parcela parcela)
        {
            this.Parcelas.Add(parcela);
            parcela.IdContrato = this.Id;
            parcela.Repositorio = this.repositorio;
            this.PropertyChanged += parcela.ContratoChanged;
        }

        public void AdicionaParcelas(IEnumerable<Parcela> parcelasaAdicionar)
        {
            foreach (var parcela in parcelasaAdicionar)
            {
                this.AdicionaParcela(parcela);
            }
        }

        /// <summary>
        /// List.Remove drops only the first occurrence. Removing an installment that is not in the
        /// list changes nothing, because unsubscribing an absent handler has no effect.
        /// </summary>
        public void RemoveParcela(Parcela parcela)
        {
            this.Parcelas.Remove(parcela);
            this.PropertyChanged -= parcela.ContratoChanged;
        }

        public void RemoveParcelas()
        {
            // The snapshot is needed because RemoveParcela changes Parcelas, and changing a List
            // while enumerating it throws.
            foreach (var parcela in this.Parcelas.ToList())
            {
                this.RemoveParcela(parcela);
            }
        }

        /// <summary>
        /// The account, company, supplier, currency and business-unit references are dereferenced
        /// directly, so the DTO must supply them. Category, property and reference-rate references
        /// may be null. Each assignment goes through its setter, so notifications and cache resets
        /// happen as for a user edit.
        /// </summary>
        public void Atualiza(ContratoDeFinanciamentoDto contratoDTO)
        {
            this.Carencia = contratoDTO.Carencia;
            this.DataDaContratacao = contratoDTO.DataDaContratacao;
            this.DataDoPrimeiroVencimento = contratoDTO.DataDoPrimeiroVencimento;
            this.DataDoPrimeiroVencimentoJuros = contratoDTO.DataDoPrimeiroVencimentoJuros;
            this.FormaDeCobranca = contratoDTO.FormaDeCobranca;
            this.FrequenciaAmortizacoes = contratoDTO.FrequenciaAmortizacoes;
            this.FrequenciaPgtoJuros = contratoDTO.FrequenciaPgtoJuros;
            this.Garantia = contratoDTO.Garantia;
            this.IdCategoria = contratoDTO.Categoria?.Id;
            this.IdContaCredito = contratoDTO.ContaCredito.Id;
            this.IdContaDebitoCapital = contratoDTO.ContaDebitoCapital.Id;
            this.IdContaDebitoProvisaoJuros = contratoDTO.ContaDebitoProvisaoJuros.Id;
            this.IdEmpresa = contratoDTO.Empresa.Id;
            this.IdFornecedor = contratoDTO.Fornecedor.Id;
            this.IdImovelRural = contratoDTO.Imovel?.Id;
            this.IdMoeda = contratoDTO.Moeda.Id;
            this.IdTaxaReferencial = contratoDTO.TaxaReferencial?.Id;
            // A business unit with Id 0 is stored as no unit (null).
            this.IdUnidadeDeNegocio = contratoDTO.UnidadeDeNegocio.Id == 0
                ? (Int32?)null
                : contratoDTO.UnidadeDeNegocio.Id;
            this.NumeroDoContrato = contratoDTO.NumeroDoContrato;
            this.NumeroDeParcelas = contratoDTO.NumeroDeParcelas;
            this.Objeto = contratoDTO.Objeto;
            this.PagaJurosNaCarencia = contratoDTO.PagaJurosNaCarencia;
            this.SistemaDeAmortizacao = contratoDTO.SistemaDeAmortizacao;
            this.TaxaAnualDeJuros = contratoDTO.TaxaAnualDeJuros;
            this.TaxaEfetivaDeJuros = contratoDTO.TaxaEfetivaDeJuros;
            this.TaxaReferencialDeJuros = contratoDTO.TaxaReferencialDeJuros;
            this.TaxaDeCambioInicial = contratoDTO.TaxaDeCambioInicial;
            this.TimeStamp = contratoDTO.TimeStamp;
            this.TipoDeRecurso = contratoDTO.TipoDeRecurso;
            this.ValorTomado = contratoDTO.ValorTomado;
            this.ValorTotalDoInvestimento = contratoDTO.ValorTotalDoInvestimento;

            // The old installments are kept aside before removal so their paid amounts can be
            // copied onto the rebuilt schedule.
            var parcelasSalvas = this.Parcelas.ToList();
            this.RemoveParcelas();

            for (var i = 0; i < contratoDTO.Parcelas.Count; i++)
            {
                var parcelaDTO = contratoDTO.Parcelas[i];

                // Old and new installments are paired by position, not by Sequencia. With 5
                // incoming rows and 3 saved ones, rows 1–3 keep their ValorPago and rows 4–5 start
                // at zero.
                var parcelaSalva = parcelasSalvas.ElementAtOrDefault(i);

                var novaParcela = new Parcela
                {
                    DataDeVencimento = parcelaDTO.DataDeVencimento,
                    DiasTranscorridos = parcelaDTO.DiasTranscorridos,
                    IdContrato = parcelaDTO.IdContrato,
                    PercentagemDeJuros = parcelaDTO.PercentagemDeJuros,
                    Sequencia = parcelaDTO.Sequencia,
                    ValorDaAmortizacao = parcelaDTO.ValorDaAmortizacao,
                    ValorDaPrestacao = parcelaDTO.ValorDaPrestacao,
                    ValorDoSaldoDevedor = parcelaDTO.ValorDoSaldoDevedor,
                    ValorDosJuros = parcelaDTO.ValorDosJuros,
                    ValorDosJurosAPagar = parcelaDTO.ValorDosJurosAPagar,
                    ValorPago = parcelaSalva?.ValorPago ?? decimal.Zero
                };

                // AdicionaParcela replaces the IdContrato copied from the DTO with this contract's
                // Id.
                this.AdicionaParcela(novaParcela);
            }
        }

        /// <summary>
        /// Updates only the five header fields the proxy carries. Terms and installments stay as
        /// they were.
        /// </summary>
        public void Atualiza(ContratoDeFinanciamentoProxy contratoProxy)
        {
            this.DataDaContratacao = contratoProxy.DataDaContratacao;
            this.IdEmpresa = contratoProxy.IdEmpresa;
            this.IdFornecedor = contratoProxy.IdFornecedor;
            this.IdMoeda = contratoProxy.IdMoeda;
            this.NumeroDoContrato = contratoProxy.NumeroDoContrato;
        }

        /// <summary>
        /// Pairs each installment with the original payable at the same index, or creates a new one
        /// once the originals run out. Originals beyond the number of installments are left out of
        /// the returned list. With no installments, the result is empty whatever was passed in.
        /// </summary>
        public List<ContaAPagarBO> GeraOuAtualizaContasAPagar(List<ContaAPagarBO> contasAPagarOriginais)
        {
            var contasAPagar = new List<ContaAPagarBO>();

            if (!this.Parcelas.Any()) return contasAPagar;

            for (var i = 0; i < this.Parcelas.Count; i++)
            {
                var parcela = this.Parcelas[i];

                var contaAPagar = contasAPagarOriginais.Count <= i
                    ? new ContaAPagarBO { Repositorio = this.repositorio }
                    : contasAPagarOriginais[i];

                // Once a payable has any payment, its outstanding interest is treated as zero and
                // only the interest already paid stays in its amount.
                var valorDosJurosNaoPagos = contaAPagar.Pagamentos.Any() ? decimal.Zero : parcela.ValorDosJurosAPagar;

                contaAPagar.Repositorio = contaAPagar.Repositorio ?? this.repositorio;
                contaAPagar.CodigoDoTipoDeDocumento = TipoDeDocumentoLCDPRVO.Contrato.Codigo;
                contaAPagar.DataEmissao = this.DataDaContratacao;
                contaAPagar.DataFluxoDeCaixa = parcela.DataDeVencimento;
                contaAPagar.DataVencimento = parcela.DataDeVencimento;
                contaAPagar.FormaDeCobranca = this.FormaDeCobranca;
                // Reading AnoAgricola can throw if no year matches the contracting date.
                contaAPagar.IdAnoAgricola = this.AnoAgricola.Id;
                contaAPagar.IdContratoDeFinanciamento = this.Id;
                contaAPagar.IdEmpresa = this.IdEmpresa;
                contaAPagar.IdFornecedor = this.IdFornecedor;
                contaAPagar.IdMoeda = this.IdMoeda;
                contaAPagar.IdOrigem = this.Id;
                contaAPagar.IdUnidadeDeNegocio = this.IdUnidadeDeNegocio;
                contaAPagar.NumeroDocumento = this.NumeroDoContrato;
                // Numbered from one over the total, e.g. the second of twelve is "2/12".
                contaAPagar.NumeroParcela = $"{i + 1}/{this.Parcelas.Count}";
                contaAPagar.Observacoes = this.Objeto;
                contaAPagar.Origem = "Financiamento";
                contaAPagar.Tipo = "Titulo";
                // Amount = amortization + interest paid + unpaid interest + fine + other additions
                // − discounts. For example, 1000 + 0 + 50 + 0 + 0 − 0 = 1050 before any payment.
                // After a payment with 48 of interest paid, it is 1000 + 48 + 0 = 1048.
                // Installment values are used without currency conversion.
                contaAPagar.Valor = parcela.ValorDaAmortizacao + contaAPagar.ValorDosJurosPagos + valorDosJurosNaoPagos + contaAPagar.ValorDaMulta + contaAPagar.ValorDeOutrosAcrescimos - contaAPagar.ValorDosDescontos;
                contaAPagar.ValorDosJurosProvisionados = valorDosJurosNaoPagos;
                contaAPagar.ValorPrincipal = parcela.ValorDaAmortizacao;

                contasAPagar.Add(contaAPagar);
            }

            return contasAPagar;
        }

        /// <summary>
        /// Looks for an entry stored under the same origin text and contract Id. If one exists, its
        /// splits are cleared and its Id is carried onto the new entry. The lookup text must match
        /// the Origem set below.
        /// </summary>
        public LancamentoContabilBO ContabilizaValorTomado()
        {
            var contabilizacao = this.repositorio.LancamentosContabeis.Consulta("Financiamento - Valor principal", Id);
            if (contabilizacao != null)
            {
                contabilizacao.Repositorio = this.repositorio;
                contabilizacao.RemovePartidas();
            }

            // An empty Objeto leaves a trailing space at the end of the history text.
            var referencia = string.IsNullOrEmpty(this.Objeto) ? string.Empty : $"REF. {this.Objeto}";

            var lancamentoContabil = new LancamentoContabilBO
            {
                DataReferencia = this.DataDaContratacao,
                Historico = $"EMPRÉSTIMO/FINANCIAMENTO TOMADO DE {this.Fornecedor.Nome} {referencia}"
            };

            lancamentoContabil.Id = contabilizacao?.Id ?? 0;
            lancamentoContabil.IdAnoAgricola = this.AnoAgricola.Id;
            lancamentoContabil.IdEmpresa = this.IdEmpresa;
            lancamentoContabil.IdOrigem = this.Id;
            lancamentoContabil.NumeroDocumento = this.NumeroDoContrato;
            lancamentoContabil.Origem = "Financiamento - Valor principal";
            lancamentoContabil.Repositorio = this.repositorio;
            // ValorTomadoEmMoedaCorrente is read three times here and below. Each read can throw
            // for a foreign currency without a valid rate.
            lancamentoContabil.Valor = this.ValorTomadoEmMoedaCorrente;

            var debito = new LancamentoContabilPartida
            {
                IdContaContabil = this.IdContaDebitoCapital.Value,
                IdImovelRural = this.IdImovelRural,
                ValorDebito = this.ValorTomadoEmMoedaCorrente
            };

            lancamentoContabil.AdicionaPartida(debito);

            var credito = new LancamentoContabilPartida
            {
                IdClienteFornecedor = this.IdFornecedor,
                IdContaContabil = this.IdContaCredito.Value,
                ValorCredito = this.ValorTomadoEmMoedaCorrente
            };

            lancamentoContabil.AdicionaPartida(credito);

            lancamentoContabil.Valida();

            return lancamentoContabil;
        }

        /// <summary>
        /// Builds the interest-provision entry in the same way as ContabilizaValorTomado, under a
        /// separate origin text, so each contract has at most one entry of each kind found by
        /// Consulta.
        /// </summary>
        public LancamentoContabilBO ContabilizaProvisaoDeJuros()
        {
            // Same conversion as ValorDosJurosAPagarEmMoedaCorrente, computed once so all three
            // uses share a single value.
            var valorDosJuros = this.IdMoeda > 1 && (!this.TaxaDeCambioInicial.HasValue || this.TaxaDeCambioInicial == 0)
                ? throw new Exception("Taxa de câmbio inicial inválida!")
                : this.IdMoeda <= 1
                    ? this.ValorDosJurosAPagar
                    : Math.Round(this.ValorDosJurosAPagar * this.TaxaDeCambioInicial.Value, 2);

            var contabilizacao = this.repositorio.LancamentosContabeis.Consulta("Financiamento - Provisão Juros", Id);
            if (contabilizacao != null)
            {
                contabilizacao.Repositorio = this.repositorio;
                contabilizacao.RemovePartidas();
            }

            var referencia = string.IsNullOrEmpty(this.Objeto) ? string.Empty : $"REF. {this.Objeto}";

            var lancamentoContabil = new LancamentoContabilBO
            {
                DataReferencia = this.DataDaContratacao,
                Historico = $"PROVISÃO P/PGTO DE JUROS EMPRÉSTIMO/FINANCIAMENTO TOMADO DE {this.Fornecedor.Nome} {referencia}"
            };

            lancamentoContabil.Id = contabilizacao?.Id ?? 0;
            lancamentoContabil.IdAnoAgricola = this.AnoAgricola.Id;
            lancamentoContabil.IdEmpresa = this.IdEmpresa;
            lancamentoContabil.IdOrigem = this.Id;
            lancamentoContabil.NumeroDocumento = this.NumeroDoContrato;
            lancamentoContabil.Origem = "Financiamento - Provisão Juros";
            lancamentoContabil.Repositorio = this.repositorio;
            lancamentoContabil.Valor = valorDosJuros;

            var debito = new LancamentoContabilPartida
            {
                IdContaContabil = this.IdContaDebitoProvisaoJuros.Value,
                ValorDebito = valorDosJuros
            };

            lancamentoContabil.AdicionaPartida(debito);

            var credito = new LancamentoContabilPartida
            {
                IdClienteFornecedor = this.IdFornecedor,
                IdContaContabil = this.IdContaCredito.Value,
                ValorCredito = valorDosJuros
            };

            lancamentoContabil.AdicionaPartida(credito);

            lancamentoContabil.Valida();

            return lancamentoContabil;
        }

        /// <summary>
        /// Always builds a new entry with no existing Id. The sign of the adjustment picks the
        /// direction: +200 debits the capital account and credits the creditor with 200, while −200
        /// credits capital and debits the creditor with 200. The entry's Valor is 200 either way.
        /// Zero leaves both sides of each split null.
        /// </summary>
        public LancamentoContabilBO ContabilizaAjusteDoValorTomado(DateTime dataDeReferencia, decimal valorDoAjuste)
        {
            var referencia = string.IsNullOrEmpty(this.Objeto) ? string.Empty : $"REF. {this.Objeto}";

            var lancamentoContabil = new LancamentoContabilBO
            {
                DataReferencia = dataDeReferencia,
                Historico = $"AJUSTE DO VALOR PRINCIPAL EMPRÉSTIMO/FINANCIAMENTO TOMADO DE {this.Fornecedor.Nome} {referencia}",
                IdAnoAgricola = this.AnoAgricola.Id,
                IdEmpresa = this.IdEmpresa,
                IdOrigem = this.Id,
                NumeroDocumento = this.NumeroDoContrato,
                Origem = "Financiamento - Valor principal",
                Repositorio = this.repositorio,
                Valor = Math.Abs(valorDoAjuste)
            };


            // Only the side that matches the sign gets a value. The other stays null, so each
            // split has one amount.
            var debito = new LancamentoContabilBO.Partida
            {
                IdContaContabil = this.IdContaDebitoCapital.Value,
                IdImovelRural = this.IdImovelRural,
                ValorDebito = valorDoAjuste > decimal.Zero ? valorDoAjuste : (decimal?)null,
                ValorCredito = valorDoAjuste < decimal.Zero ? Math.Abs(valorDoAjuste) : (decimal?)null,
            };

            lancamentoContabil.AdicionaPartida(debito);

            var credito = new LancamentoContabilBO.Partida
            {
                IdClienteFornecedor = this.IdFornecedor,
                IdContaContabil = this.IdContaCredito.Value,
                ValorDebito = valorDoAjuste < decimal.Zero ? Math.Abs(valorDoAjuste) : (decimal?)null,
                ValorCredito = valorDoAjuste > decimal.Zero ? valorDoAjuste : (decimal?)null,
            };

            lancamentoContabil.AdicionaPartida(credito);

            lancamentoContabil.Valida();

            return lancamentoContabil;
        }

        /// <summary>
        /// Works like the principal adjustment, but debits or credits the interest-provision
        /// account and uses the provision origin text.
        /// </summary>
        public LancamentoContabilBO ContabilizaAjusteDaProvisaoDeJuros(DateTime dataDeReferencia, decimal valorDoAjuste)
        {
            var referencia = string.IsNullOrEmpty(this.Objeto) ? string.Empty : $"REF. {this.Objeto}";

            var lancamentoContabil = new LancamentoContabilBO
            {
                DataReferencia = dataDeReferencia,
                Historico = $"AJUSTE DA PROVISÃO P/PGTO DE JUROS EMPRÉSTIMO/FINANCIAMENTO TOMADO DE {this.Fornecedor.Nome} {referencia}",
                IdAnoAgricola = this.AnoAgricola.Id,
                IdEmpresa = this.IdEmpresa,
                IdOrigem = this.Id,
                NumeroDocumento = this.NumeroDoContrato,
                Origem = "Financiamento - Provisão Juros",
                Repositorio = this.repositorio,
                Valor = Math.Abs(valorDoAjuste)
            };

            var debito = new LancamentoContabilBO.Partida
            {
                IdContaContabil = this.IdContaDebitoProvisaoJuros.Value,
                ValorDebito = valorDoAjuste > decimal.Zero ? valorDoAjuste : (decimal?)null,
                ValorCredito = valorDoAjuste < decimal.Zero ? Math.Abs(valorDoAjuste) : (decimal?)null,
            };

            lancamentoContabil.AdicionaPartida(debito);

            var credito = new LancamentoContabilBO.Partida
            {
                IdClienteFornecedor = this.IdFornecedor,
                IdContaContabil = this.IdContaCredito.Value,
                ValorDebito = valorDoAjuste < decimal.Zero ? Math.Abs(valorDoAjuste) : (decimal?)null,
                ValorCredito = valorDoAjuste > decimal.Zero ? valorDoAjuste : (decimal?)null,
            };

            lancamentoContabil.AdicionaPartida(credito);

            lancamentoContabil.Valida();

            return lancamentoContabil;
        }

        /// <summary>
        /// Produces one IRPF entry per stored release of this contract, ordered by date. The
        /// release's first debit becomes the debit, and the amount is spread over every credit
        /// split of every stored provision. Any exception makes the method return null, while
        /// having no provisions or no releases returns an empty list, so callers must tell the two
        /// apart.
        /// </summary>
        public List<LancamentoIRPFBO> ContabilizaIRPF()
        {
            // Declared outside the local function so that each loop pass assigns the entry that
            // criaPartidas fills.
            LancamentoIRPFBO lancamentoIRPF;

            void criaPartidas(LancamentoContabilBO liberacao, IEnumerable<LancamentoContabilBO> provisoes)
            {
                // First throws on a release without debit splits, which the outer catch turns into
                // a null result.
                var partidaLiberacao = liberacao.Debitos.First();

                var conta = this.repositorio.ContasContabeis.ConsultaConta(partidaLiberacao.IdContaContabil);

                if (!conta.IdContaIRPF.HasValue)
                {
                    // A debit account with no IRPF mapping leaves the entry without splits, so it
                    // is skipped by the check after the call.
                    return;
                }

                var debitoIRPF = new LancamentoIRPFBO.Partida
                {
                    Historico = partidaLiberacao.Historico,
                    IdClienteFornecedor = partidaLiberacao.IdClienteFornecedor,
                    IdContaIRPF = conta.IdContaIRPF.Value,
                    IdImovelRural = partidaLiberacao.IdImovelRural,
                    IdLancamentoProvisao = 0,
                    IdPartidaProvisao = 0,
                    ValorDebito = liberacao.Valor
                };

                lancamentoIRPF.AdicionaPartida(debitoIRPF);

                // The total of provision values is the base for each credit's share. A zero total
                // makes the division below throw, which again ends in null.
                var somaValorCredito = provisoes.Sum(p => p.Valor);

                foreach (var provisao in provisoes)
                {
                    foreach (var creditoPartida in provisao.Creditos)
                    {
                        conta = this.repositorio.ContasContabeis.ConsultaConta(creditoPartida.IdContaContabil);

                        if (!conta.IdContaIRPF.HasValue)
                        {
                            // This leaves the local function at once, so credits already added
                            // stay in place and later provisions are not processed for this
                            // release.
                            return;
                        }

                        // For example, provisions of 300 and 700 (total 1000) with a release of
                        // 500 give shares 0.3 and 0.7, so credits of 150.00 and 350.00.
                        var participacao = creditoPartida.ValorCredito.Value / somaValorCredito;

                        var creditoIRPF = new LancamentoIRPFBO.Partida
                        {
                            Historico = creditoPartida.Historico,
                            IdClienteFornecedor = partidaLiberacao.IdClienteFornecedor,
                            IdContaIRPF = conta.IdContaIRPF.Value,
                            IdImovelRural = creditoPartida.IdImovelRural,
                            IdLancamentoProvisao = provisao.Id,
                            IdPartidaProvisao = creditoPartida.Id,
                            ValorCredito = Math.Round((liberacao.Valor * participacao).Value, 2)
                        };

                        lancamentoIRPF.AdicionaPartida(creditoIRPF);
                    }
                }
            }

            try
            {
                var lancamentosIRPF = new List<LancamentoIRPFBO>();

                // Provisions are ordered by Id, so credits are added in a fixed order on every
                // run.
                var provisoes = this.repositorio.LancamentosContabeis
                                        .ListaProvisoesDoFinanciamento(this.Id)
                                        .OrderBy(l => l.Id)
                                        .ToList();

                if (!provisoes.Any()) return lancamentosIRPF;

                var liberacoes = this.repositorio.LancamentosContabeis
                                         .ListaLiberacoesDoFinanciamento(this.Id)
                                         .OrderBy(l => l.DataReferencia)
                                         .ToList();

                if (!liberacoes.Any()) return lancamentosIRPF;

                foreach (var liberacao in liberacoes)
                {
                    lancamentoIRPF = new LancamentoIRPFBO(this.repositorio)
                    {
                        DataReferencia = liberacao.DataReferencia.Value,
                        Historico = liberacao.Historico,
                        IdEmpresa = liberacao.IdEmpresa,
                        IdOrigem = liberacao.Id,
                        NumeroDocumento = liberacao.NumeroDocumento,
                        Valor = liberacao.Valor.Value
                    };

                    criaPartidas(liberacao, provisoes);

                    // An entry is kept only with at least one debit and one credit. AjustaCreditos
                    // and AjustaDebitos are then called with the release amount, before
                    // ConsolidaPartidas.
                    if (lancamentoIRPF.Debitos.Any() && lancamentoIRPF.Creditos.Any())
                    {
                        lancamentoIRPF.AjustaCreditos(lancamentoIRPF.Valor);
                        lancamentoIRPF.AjustaDebitos(lancamentoIRPF.Valor);
                        lancamentoIRPF.ConsolidaPartidas();

                        lancamentosIRPF.Add(lancamentoIRPF);
                    }
                }

                return lancamentosIRPF;
            }
            catch
            {
                return null;
            }
        }
    }
}
