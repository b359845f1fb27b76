/*
 * Models an agricultural service order as a change-tracked business object. It holds header data,
 * five child collections (fields, inputs, machines, operators and time entries) and lazily loaded
 * references read through the shared repositorio. Atualiza merges a DTO into the order and its
 * children, and Cancela, DesfazCancelamento, Encerra and Reabre move Situacao between the text
 * states "Em Aberto", "Cancelada" and "Encerrada". Withdrawals and returns of inputs become
 * unsaved MovimentoDeEstoqueBO records, which the ContabilizaRetirada and ContabilizaDevolucao
 * methods turn into accounting entries split across fields by area. Children subscribe to the
 * order's PropertyChanged through OrdemChanged, and the EntityChanged handlers copy Id and
 * TimeStamp back from a sender, so the order, its children and the entries stay linked. The nested
 * ApontamentoBO also books fuel consumption into a stock card and an accounting entry.
 */
using DataTransfer.DTO;
using Domain.Administracao;
using Domain.Compras;
using Domain.ContabilidadeGerencial;
using Domain.Estoques;
using Domain.Evento;
using Domain.Imobilizado;
using Domain.PlanejamentoAgricola;
using Infra;
using Infra.TypeExtension;
using TypeExtension = Infra.TypeExtension;
using MobileDataTransfer.Events;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;

namespace Domain.ControleAgricola
{
    /// <summary>
    /// Aggregate root for one service order. Scalar setters ignore an assignment equal to the
    /// current value and otherwise report the property through Changed. Setters of foreign keys
    /// that back a cached reference also report the reference property and clear the cache, so the
    /// next read reloads it. The lazy reference getters and most business methods read the
    /// inherited repositorio field, so it has to be set before they are used.
    /// </summary>
    public class OrdemDeServicoBO : BasicBO
    {
        /// <summary>
        /// Foreign keys and their caches come in pairs: each of these four id fields backs one lazy
        /// reference property below, and its setter nulls the matching cache.
        /// </summary>
        private int? idOrdemDeCompra;
        private int idOperacaoAgricola;
        private int idCultura;
        private int idAnoAgricola;
        /// <summary>
        /// Caches filled on first read by OrdemDeCompra, Operacao, Cultura and AnoAgricola; null
        /// means not loaded yet.
        /// </summary>
        private OrdemDeCompraBO ordemDeCompra;
        private OperacaoAgricolaBO operacao;
        private CulturaBO cultura;
        private AnoAgricolaBO anoAgricola;

        private string safra;
        /// <summary>
        /// Setting a different year also reports AnoAgricola and drops the cached anoAgricola, so
        /// the next read of AnoAgricola queries the repository again. Assigning the current value
        /// reports nothing.
        /// </summary>
        public int IdAnoAgricola
        {
            get
            {
                return this.idAnoAgricola;
            }
            set
            {
                if (this.idAnoAgricola == value)
                    return;
                this.idAnoAgricola = value;
                this.Changed(JrProperties.AnoAgricola);
                this.Changed(JrProperties.IdAnoAgricola);
                this.anoAgricola = null;
            }
        }

        public string Safra
        {
            get
            {
                return this.safra;
            }
            set
            {
                // Strings are compared ordinally, so a change of letter case counts as a change
                // and is reported; null and the empty string are treated as different values. The
                // other string setters in this file follow the same rule.
                if (string.Equals(this.safra, value, StringComparison.Ordinal))
                    return;
                this.safra = value;
                this.Changed(JrProperties.Safra);
            }
        }

        private DateTime dataDeEmissao;
        public DateTime DataDeEmissao
        {
            get
            {
                return this.dataDeEmissao;
            }
            set
            {
                // DateTime.Equals compares ticks only, so two values differing just in
                // DateTimeKind count as equal and the assignment is skipped.
                if (DateTime.Equals(this.dataDeEmissao, value))
                    return;
                this.dataDeEmissao = value;
                this.Changed(JrProperties.DataDeEmissao);
            }
        }

        private DateTime dataExecucaoInicial;
        public DateTime DataExecucaoInicial
        {
            get
            {
                return this.dataExecucaoInicial;
            }
            set
            {
                if (DateTime.Equals(this.dataExecucaoInicial, value))
                    return;
                this.dataExecucaoInicial = value;
                this.Changed(JrProperties.DataExecucaoInicial);
            }
        }

        private DateTime dataExecucaoFinal;
        public DateTime DataExecucaoFinal
        {
            get
            {
                return this.dataExecucaoFinal;
            }
            set
            {
                if (DateTime.Equals(this.dataExecucaoFinal, value))
                    return;
                this.dataExecucaoFinal = value;
                this.Changed(JrProperties.DataExecucaoFinal);
            }
        }

        private int idUsuario;
        public int IdUsuario
        {
            get
            {
                return this.idUsuario;
            }
            set
            {
                if (this.idUsuario == value)
                    return;
                this.idUsuario = value;
                this.Changed(JrProperties.IdUsuario);
            }
        }

        private int idFazenda;
        public int IdFazenda
        {
            get
            {
                return this.idFazenda;
            }
            set
            {
                if (this.idFazenda == value)
                    return;
                this.idFazenda = value;
                this.Changed(JrProperties.IdFazenda);
            }
        }

        public int IdOperacaoAgricola
        {
            get
            {
                return this.idOperacaoAgricola;
            }
            set
            {
                // Changing the operation reports both Operacao and IdOperacaoAgricola and drops
                // the cached operation, so Operacao loads the new one on its next read.
                if (this.idOperacaoAgricola == value)
                    return;
                this.idOperacaoAgricola = value;
                this.Changed(JrProperties.Operacao);
                this.Changed(JrProperties.IdOperacaoAgricola);
                this.operacao = null;
            }
        }

        public int IdCultura
        {
            get
            {
                return this.idCultura;
            }
            set
            {
                // Same cache rule as the operation id: a new culture id clears the cached
                // CulturaBO, which the stock and ledger history texts read through Cultura.
                if (this.idCultura == value)
                    return;
                this.idCultura = value;
                this.Changed(JrProperties.Cultura);
                this.Changed(JrProperties.IdCultura);
                this.cultura = null;
            }
        }

        private int? idFaseDaCultura;
        public int? IdFaseDaCultura
        {
            get
            {
                return this.idFaseDaCultura;
            }
            set
            {
                // The static Equals treats two nulls as equal, so clearing a value that is already
                // empty reports nothing; a null and any number are different.
                if (Nullable<int>.Equals(this.idFaseDaCultura, value))
                    return;
                this.idFaseDaCultura = value;
                this.Changed(JrProperties.IdFaseDaCultura);
            }
        }

        private string situacao;
        /// <summary>
        /// Lifecycle state compared by exact string in Cancela, DesfazCancelamento, Encerra and
        /// Reabre: "Em Aberto", "Cancelada" and "Encerrada". Any other text, null included, falls
        /// into the default branches of Encerra and Reabre.
        /// </summary>
        public string Situacao
        {
            get
            {
                return this.situacao;
            }
            set
            {
                if (string.Equals(this.situacao, value, StringComparison.Ordinal))
                    return;
                this.situacao = value;
                this.Changed(JrProperties.Situacao);
            }
        }

        private int quantidadeDeLavouras;
        public int QuantidadeDeLavouras
        {
            get
            {
                return this.quantidadeDeLavouras;
            }
            set
            {
                if (this.quantidadeDeLavouras == value)
                    return;
                this.quantidadeDeLavouras = value;
                this.Changed(JrProperties.QuantidadeDeLavouras);
            }
        }

        private decimal areaTotal;
        /// <summary>
        /// Stored area, which Atualiza sets from the sum of the DTO fields. It is distinct from the
        /// computed Area property: the return entries, the internal service entry and the fuel
        /// entry divide by this stored value, while the withdrawal entries use Area.
        /// </summary>
        public decimal AreaTotal
        {
            get
            {
                return this.areaTotal;
            }
            set
            {
                if (decimal.Equals(this.areaTotal, value))
                    return;
                this.areaTotal = value;
                // Balanco is reported too, because the balance it builds carries this AreaTotal.
                this.Changed(JrProperties.Balanco);
                this.Changed(JrProperties.AreaTotal);
            }
        }

        private string observacao;
        public string Observacao
        {
            get
            {
                return this.observacao;
            }
            set
            {
                if (string.Equals(this.observacao, value, StringComparison.Ordinal))
                    return;
                this.observacao = value;
                this.Changed(JrProperties.Observacao);
            }
        }

        private string numero;
        public string Numero
        {
            get
            {
                return this.numero;
            }
            set
            {
                if (string.Equals(this.numero, value, StringComparison.Ordinal))
                    return;
                this.numero = value;
                this.Changed(JrProperties.Numero);
            }
        }

        private decimal? valorPorHa;
        public decimal? ValorPorHa
        {
            get
            {
                return this.valorPorHa;
            }
            set
            {
                if (Nullable<decimal>.Equals(this.valorPorHa, value))
                    return;
                this.valorPorHa = value;
                this.Changed(JrProperties.ValorPorHa);
            }
        }

        private DateTime? dataLiquidacao;
        public DateTime? DataLiquidacao
        {
            get
            {
                return this.dataLiquidacao;
            }
            set
            {
                if (Nullable<DateTime>.Equals(this.dataLiquidacao, value))
                    return;
                this.dataLiquidacao = value;
                this.Changed(JrProperties.DataLiquidacao);
            }
        }

        private DateTime? dataCancelamento;
        public DateTime? DataCancelamento
        {
            get
            {
                return this.dataCancelamento;
            }
            set
            {
                if (Nullable<DateTime>.Equals(this.dataCancelamento, value))
                    return;
                this.dataCancelamento = value;
                this.Changed(JrProperties.DataCancelamento);
            }
        }

        private string motivoCancelamento;
        public string MotivoCancelamento
        {
            get
            {
                return this.motivoCancelamento;
            }
            set
            {
                if (string.Equals(this.motivoCancelamento, value, StringComparison.Ordinal))
                    return;
                this.motivoCancelamento = value;
                this.Changed(JrProperties.MotivoCancelamento);
            }
        }

        public int? IdOrdemDeCompra
        {
            get
            {
                return this.idOrdemDeCompra;
            }
            set
            {
                if (Nullable<int>.Equals(this.idOrdemDeCompra, value))
                    return;
                this.idOrdemDeCompra = value;
                this.Changed(JrProperties.OrdemDeCompra);
                this.Changed(JrProperties.IdOrdemDeCompra);
                this.ordemDeCompra = null;
            }
        }

        private int? idRequisicaoDeMaterial;
        public int? IdRequisicaoDeMaterial
        {
            get
            {
                return this.idRequisicaoDeMaterial;
            }
            set
            {
                if (Nullable<int>.Equals(this.idRequisicaoDeMaterial, value))
                    return;
                this.idRequisicaoDeMaterial = value;
                this.Changed(JrProperties.IdRequisicaoDeMaterial);
            }
        }

        private int? idAutorizacaoDePagamento;
        /// <summary>
        /// Once this has a value, Reabre refuses to reopen the order.
        /// </summary>
        public int? IdAutorizacaoDePagamento
        {
            get
            {
                return this.idAutorizacaoDePagamento;
            }
            set
            {
                if (Nullable<int>.Equals(this.idAutorizacaoDePagamento, value))
                    return;
                this.idAutorizacaoDePagamento = value;
                this.Changed(JrProperties.IdAutorizacaoDePagamento);
            }
        }

        private decimal vazao;
        public decimal Vazao
        {
            get
            {
                return this.vazao;
            }
            set
            {
                if (decimal.Equals(this.vazao, value))
                    return;
                this.vazao = value;
                this.Changed(JrProperties.Vazao);
            }
        }

        private int capacidadeDoTanque;
        public int CapacidadeDoTanque
        {
            get
            {
                return this.capacidadeDoTanque;
            }
            set
            {
                if (this.capacidadeDoTanque == value)
                    return;
                this.capacidadeDoTanque = value;
                this.Changed(JrProperties.CapacidadeDoTanque);
            }
        }

        private decimal numeroDeTanques;
        public decimal NumeroDeTanques
        {
            get
            {
                return this.numeroDeTanques;
            }
            set
            {
                if (decimal.Equals(this.numeroDeTanques, value))
                    return;
                this.numeroDeTanques = value;
                this.Changed(JrProperties.NumeroDeTanques);
            }
        }

        private int? quantidadeDeAgua;
        public int? QuantidadeDeAgua
        {
            get
            {
                return this.quantidadeDeAgua;
            }
            set
            {
                if (Nullable<int>.Equals(this.quantidadeDeAgua, value))
                    return;
                this.quantidadeDeAgua = value;
                this.Changed(JrProperties.QuantidadeDeAgua);
            }
        }

        private string marchaDoTrator;
        public string MarchaDoTrator
        {
            get
            {
                return this.marchaDoTrator;
            }
            set
            {
                if (string.Equals(this.marchaDoTrator, value, StringComparison.Ordinal))
                    return;
                this.marchaDoTrator = value;
                this.Changed(JrProperties.MarchaDoTrator);
            }
        }

        private int? rotacaoDoMotor;
        public int? RotacaoDoMotor
        {
            get
            {
                return this.rotacaoDoMotor;
            }
            set
            {
                if (Nullable<int>.Equals(this.rotacaoDoMotor, value))
                    return;
                this.rotacaoDoMotor = value;
                this.Changed(JrProperties.RotacaoDoMotor);
            }
        }

        private int? pressaoNoPulverizador;
        public int? PressaoNoPulverizador
        {
            get
            {
                return this.pressaoNoPulverizador;
            }
            set
            {
                if (Nullable<int>.Equals(this.pressaoNoPulverizador, value))
                    return;
                this.pressaoNoPulverizador = value;
                this.Changed(JrProperties.PressaoNoPulverizador);
            }
        }

        private string tipoDeBico;
        public string TipoDeBico
        {
            get
            {
                return this.tipoDeBico;
            }
            set
            {
                if (string.Equals(this.tipoDeBico, value, StringComparison.Ordinal))
                    return;
                this.tipoDeBico = value;
                this.Changed(JrProperties.TipoDeBico);
            }
        }

        private int? idCoordenadorDeCampo;
        public int? IdCoordenadorDeCampo
        {
            get
            {
                return this.idCoordenadorDeCampo;
            }
            set
            {
                if (Nullable<int>.Equals(this.idCoordenadorDeCampo, value))
                    return;
                this.idCoordenadorDeCampo = value;
                this.Changed(JrProperties.IdCoordenadorDeCampo);
            }
        }

        private int? idResponsavelTecnico;
        public int? IdResponsavelTecnico
        {
            get
            {
                return this.idResponsavelTecnico;
            }
            set
            {
                if (Nullable<int>.Equals(this.idResponsavelTecnico, value))
                    return;
                this.idResponsavelTecnico = value;
                this.Changed(JrProperties.IdResponsavelTecnico);
            }
        }

        private decimal? medicao;
        public decimal? Medicao
        {
            get
            {
                return this.medicao;
            }
            set
            {
                if (Nullable<decimal>.Equals(this.medicao, value))
                    return;
                this.medicao = value;
                this.Changed(JrProperties.Medicao);
            }
        }

        private decimal? precoUnitario;
        public decimal? PrecoUnitario
        {
            get
            {
                return this.precoUnitario;
            }
            set
            {
                if (Nullable<decimal>.Equals(this.precoUnitario, value))
                    return;
                this.precoUnitario = value;
                this.Changed(JrProperties.PrecoUnitario);
            }
        }

        private decimal? valorTotal;
        public decimal? ValorTotal
        {
            get
            {
                return this.valorTotal;
            }
            set
            {
                if (Nullable<decimal>.Equals(this.valorTotal, value))
                    return;
                this.valorTotal = value;
                this.Changed(JrProperties.ValorTotal);
            }
        }

        private string unidadeDePressao;
        public string UnidadeDePressao
        {
            get
            {
                return this.unidadeDePressao;
            }
            set
            {
                if (string.Equals(this.unidadeDePressao, value, StringComparison.Ordinal))
                    return;
                this.unidadeDePressao = value;
                this.Changed(JrProperties.UnidadeDePressao);
            }
        }

        private int numeroDeAprovacoes;
        public int NumeroDeAprovacoes
        {
            get
            {
                return this.numeroDeAprovacoes;
            }
            set
            {
                if (this.numeroDeAprovacoes == value)
                    return;
                this.numeroDeAprovacoes = value;
                this.Changed(JrProperties.NumeroDeAprovacoes);
            }
        }

        /// <summary>
        /// Loads the operation on first read and caches it. A missing record throws with the id in
        /// the message instead of returning null, and the loaded object receives this order's
        /// repository so its own lazy properties work.
        /// </summary>
        public OperacaoAgricolaBO Operacao
        {
            get
            {
                if (this.operacao != null)
                    return this.operacao;
                this.operacao = this.repositorio.OperacoesAgricolas.Consulta(this.idOperacaoAgricola);
                if (this.operacao == null)
                    throw new Exception(string.Format("Operação {0} não encontrada!", this.idOperacaoAgricola));
                this.operacao.Repositorio = this.repositorio;
                return this.operacao;
            }
        }

        /// <summary>
        /// Same load-once-and-throw pattern as Operacao. The culture name goes into the history
        /// texts of withdrawals and into the ledger descriptions, so those methods trigger this
        /// load.
        /// </summary>
        public CulturaBO Cultura
        {
            get
            {
                if (this.cultura != null)
                    return this.cultura;
                this.cultura = this.repositorio.Culturas.Consulta(this.idCultura);
                if (this.cultura == null)
                    throw new Exception(string.Format("Cultura {0} não encontrada!", this.idCultura));
                this.cultura.Repositorio = this.repositorio;
                return this.cultura;
            }
        }

        /// <summary>
        /// Looked up with ConsultaAno rather than Consulta; ContabilizaPrestacaoDeServicosInterna
        /// reads its AnoFormatado for the entry history.
        /// </summary>
        public AnoAgricolaBO AnoAgricola
        {
            get
            {
                if (this.anoAgricola != null)
                    return this.anoAgricola;
                this.anoAgricola = this.repositorio.AnosAgricolas.ConsultaAno(this.idAnoAgricola);
                if (this.anoAgricola == null)
                    throw new Exception(string.Format("Ano agrícola {0} não encontrado!", this.idAnoAgricola));
                this.anoAgricola.Repositorio = this.repositorio;
                return this.anoAgricola;
            }
        }

        /// <summary>
        /// Optional reference: no id gives null. A lookup that finds nothing also returns null
        /// without caching the miss, so each later read queries the repository again, while a found
        /// order is cached and given this repository.
        /// </summary>
        public OrdemDeCompraBO OrdemDeCompra
        {
            get
            {
                if (this.ordemDeCompra != null)
                    return this.ordemDeCompra;
                if (!this.idOrdemDeCompra.HasValue)
                    return null;
                this.ordemDeCompra = this.repositorio.OrdensDeCompras.Consulta(this.idOrdemDeCompra.Value);
                if (this.ordemDeCompra != null)
                    this.ordemDeCompra.Repositorio = this.repositorio;
                return this.ordemDeCompra;
            }
        }

        /// <summary>
        /// The child lists are created with the object and are read-only properties, so they cannot
        /// be reassigned outside a constructor. Atualiza clears and refills them in place. Items
        /// should enter through the Adiciona methods, which give each one the order's Id, its
        /// repository and a subscription to the order's PropertyChanged.
        /// </summary>
        public List<OrdemDeServicoBO.LavouraAlvoBO> Lavouras { get; } = new List<OrdemDeServicoBO.LavouraAlvoBO>();

        public List<OrdemDeServicoBO.InsumoBO> Insumos { get; } = new List<OrdemDeServicoBO.InsumoBO>();

        public List<OrdemDeServicoBO.MaquinaBO> Maquinas { get; } = new List<OrdemDeServicoBO.MaquinaBO>();

        public List<OrdemDeServicoBO.OperadorBO> Operadores { get; } = new List<OrdemDeServicoBO.OperadorBO>();

        public List<OrdemDeServicoBO.ApontamentoBO> Apontamentos { get; } = new List<OrdemDeServicoBO.ApontamentoBO>();

        /// <summary>
        /// Rebuilt on every read by consultaBalanco, which also queries the order's stock
        /// movements; callers that need the balance more than once should keep the result.
        /// </summary>
        public BalancoDeOrdemDeServicoDTO Balanco
        {
            get
            {
                return this.consultaBalanco();
            }
        }

        public string NomesDosTalhoes
        {
            get
            {
                // An order without fields gives an empty string. Otherwise the distinct plot names
                // are passed to MyString.FromList with "," as separator; each access loads every
                // field's Lavoura and Talhao, so every child needs a repository.
                if (this.Lavouras == null || !this.Lavouras.Any())
                    return string.Empty;
                return TypeExtension.MyString.FromList(this.Lavouras.Select(l => l.Lavoura.Talhao.Nome).Distinct().ToList(), ",");
            }
        }

        public string CodigosDosTalhoes
        {
            get
            {
                // Same shape as NomesDosTalhoes with plot codes; the stock movement histories and
                // the ledger descriptions append this value after " TALHÃO ".
                if (this.Lavouras == null || !this.Lavouras.Any())
                    return string.Empty;
                return TypeExtension.MyString.FromList(this.Lavouras.Select(l => l.Lavoura.Talhao.Codigo).Distinct().ToList(), ",");
            }
        }

        public string NomesDosOperadores
        {
            get
            {
                // Uses ", " as separator. Each operator's record is loaded through
                // CadastroDoOperador, which throws if an operator id has no record.
                if (this.Operadores == null || !this.Operadores.Any())
                    return string.Empty;
                return TypeExtension.MyString.FromList(this.Operadores.Select(o => o.CadastroDoOperador.Nome).Distinct().ToList(), ", ");
            }
        }

        public bool ContemMovimentacoes
        {
            get
            {
                // True as soon as one input shows a withdrawn or returned quantity above zero. It
                // reads only the in-memory counters on the inputs, not the stock movements.
                return this.Insumos.Any(i => i.QuantidadeRetirada > 0.0M || i.QuantidadeDevolvida > 0.0M);
            }
        }

        public decimal Area
        {
            // Live sum of the current fields' areas, e.g. fields of 30 and 70 ha give 100. The
            // withdrawal entries divide by this value, so it reflects the list as it is now, which
            // can differ from the stored AreaTotal if fields changed after Atualiza.
            get
            {
                List<OrdemDeServicoBO.LavouraAlvoBO> lavouras = this.Lavouras;
                if (lavouras == null)
                    return 0.0M;
                return lavouras.Sum(l => l.Area);
            }
        }

        public List<int> IdsItensDeEstoque
        {
            // One entry per input in list order, so two inputs with the same stock item yield that
            // id twice. BaixaEstoques passes this list to the balance query.
            get
            {
                if (this.Insumos != null)
                    return this.Insumos.Select(i => i.IdItemDeEstoque).ToList();
                return new List<int>();
            }
        }

        /// <summary>
        /// Links the field to this order before adding it: it copies the order's current Id and
        /// repository and subscribes the field's OrdemChanged to the order's PropertyChanged, so a
        /// later change of the order's Id or Repositorio reaches the child.
        /// </summary>
        public void AdicionaLavoura(OrdemDeServicoBO.LavouraAlvoBO lavoura)
        {
            lavoura.IdOrdemDeServico = this.Id;
            lavoura.Repositorio = this.repositorio;
            this.PropertyChanged += new PropertyChangedEventHandler(lavoura.OrdemChanged);
            this.Lavouras.Add(lavoura);
        }

        /// <summary>
        /// Same linking steps as AdicionaLavoura, applied to an input.
        /// </summary>
        public void AdicionaInsumo(OrdemDeServicoBO.InsumoBO insumo)
        {
            insumo.IdOrdemDeServico = this.Id;
            insumo.Repositorio = this.repositorio;
            this.PropertyChanged += new PropertyChangedEventHandler(insumo.OrdemChanged);
            this.Insumos.Add(insumo);
        }

        /// <summary>
        /// Same linking steps as AdicionaLavoura, applied to a machine.
        /// </summary>
        public void AdicionaMaquina(OrdemDeServicoBO.MaquinaBO maquina)
        {
            maquina.IdOrdemDeServico = this.Id;
            maquina.Repositorio = this.repositorio;
            this.PropertyChanged += new PropertyChangedEventHandler(maquina.OrdemChanged);
            this.Maquinas.Add(maquina);
        }

        /// <summary>
        /// Same linking steps as AdicionaLavoura, applied to an operator.
        /// </summary>
        public void AdicionaOperador(OrdemDeServicoBO.OperadorBO operador)
        {
            operador.IdOrdemDeServico = this.Id;
            operador.Repositorio = this.repositorio;
            this.PropertyChanged += new PropertyChangedEventHandler(operador.OrdemChanged);
            this.Operadores.Add(operador);
        }

        /// <summary>
        /// Same linking steps as AdicionaLavoura, applied to a time entry.
        /// </summary>
        public void AdicionaApontamento(OrdemDeServicoBO.ApontamentoBO apontamento)
        {
            apontamento.IdOrdemDeServico = this.Id;
            apontamento.Repositorio = this.repositorio;
            this.PropertyChanged += new PropertyChangedEventHandler(apontamento.OrdemChanged);
            this.Apontamentos.Add(apontamento);
        }

        /// <summary>
        /// Adds items one at a time through AdicionaLavoura so each gets the same linking; the
        /// other plural Adiciona methods below follow the same pattern.
        /// </summary>
        public void AdicionaLavouras(IEnumerable<OrdemDeServicoBO.LavouraAlvoBO> lavouras)
        {
            foreach (OrdemDeServicoBO.LavouraAlvoBO lavoura in lavouras)
                this.AdicionaLavoura(lavoura);
        }

        public void AdicionaInsumos(IEnumerable<OrdemDeServicoBO.InsumoBO> insumos)
        {
            foreach (OrdemDeServicoBO.InsumoBO insumo in insumos)
                this.AdicionaInsumo(insumo);
        }

        public void AdicionaMaquinas(IEnumerable<OrdemDeServicoBO.MaquinaBO> maquinas)
        {
            foreach (OrdemDeServicoBO.MaquinaBO maquina in maquinas)
                this.AdicionaMaquina(maquina);
        }

        public void AdicionaOperadores(IEnumerable<OrdemDeServicoBO.OperadorBO> operadores)
        {
            foreach (OrdemDeServicoBO.OperadorBO operador in operadores)
                this.AdicionaOperador(operador);
        }

        public void AdicionaApontamentos(IEnumerable<OrdemDeServicoBO.ApontamentoBO> apontamentos)
        {
            foreach (OrdemDeServicoBO.ApontamentoBO apontamento in apontamentos)
                this.AdicionaApontamento(apontamento);
        }

        /// <summary>
        /// Copies the header from the DTO, then rebuilds each child list by matching incoming rows
        /// to existing children, so children that survive keep their object identity and cached
        /// references while rows absent from the DTO are dropped. The idUsuario argument replaces
        /// whatever user the order had. Through the setters only the values that really differ are
        /// reported.
        /// </summary>
        public void Atualiza(OrdemDeServicoDTO ordemDTO, int idUsuario)
        {
            List<OrdemDeServicoDTO.Lavoura> lavourasDoDTO = ordemDTO.Lavouras;
            // AreaTotal is recomputed from the DTO rows rather than copied, and a null list gives
            // 0. Example: rows of 12.5 and 7.5 ha give 20.
            this.AreaTotal = lavourasDoDTO != null ? lavourasDoDTO.Sum(l => l.Area) : 0.0M;
            this.CapacidadeDoTanque = ordemDTO.CapacidadeDoTanque;
            this.DataCancelamento = ordemDTO.DataCancelamento;
            this.DataDeEmissao = ordemDTO.DataDeEmissao;
            this.DataExecucaoFinal = ordemDTO.DataExecucaoFinal;
            this.DataExecucaoInicial = ordemDTO.DataExecucaoInicial;
            this.DataLiquidacao = ordemDTO.DataLiquidacao;
            // The Id is written before the child lists are rebuilt, so the Adiciona calls below
            // stamp this Id on every child.
            this.Id = ordemDTO.Id;
            this.IdAnoAgricola = ordemDTO.IdAnoAgricola;
            this.IdOrdemDeCompra = ordemDTO.IdOrdemDeCompra;
            this.IdCoordenadorDeCampo = ordemDTO.IdCoordenadorDeCampo;
            this.IdCultura = ordemDTO.IdCultura;
            this.IdFaseDaCultura = ordemDTO.IdFaseDaCultura;
            this.IdFazenda = ordemDTO.IdFazenda;
            this.IdOperacaoAgricola = ordemDTO.IdOperacaoAgricola;
            this.IdRequisicaoDeMaterial = ordemDTO.IdRequisicaoDeMaterial;
            this.IdResponsavelTecnico = ordemDTO.IdResponsavelTecnico;
            this.IdUsuario = idUsuario;
            this.MotivoCancelamento = ordemDTO.MotivoCancelamento;
            this.Numero = ordemDTO.Numero;
            this.NumeroDeTanques = ordemDTO.NumeroDeTanques;
            this.Observacao = ordemDTO.Observacao;
            this.QuantidadeDeAgua = ordemDTO.QuantidadeDeAgua;
            this.Safra = ordemDTO.Safra;
            this.Situacao = ordemDTO.Situacao;
            this.TimeStamp = ordemDTO.TimeStamp;
            this.ValorPorHa = ordemDTO.ValorPorHa;
            this.Vazao = ordemDTO.Vazao;
            this.MarchaDoTrator = ordemDTO.MarchaDoTrator;
            this.RotacaoDoMotor = ordemDTO.RotacaoDoMotor;
            this.PressaoNoPulverizador = ordemDTO.PressaoNoPulverizador;
            this.TipoDeBico = ordemDTO.TipoDeBico;
            this.UnidadeDePressao = ordemDTO.UnidadeDePressao;

            // Existing fields are indexed by row Id before the list is cleared. ToDictionary
            // throws ArgumentException if two current fields share an Id, for instance two unsaved
            // ones both at 0. A DTO row with a matching Id reuses that object; any other row gets
            // a new LavouraAlvoBO.
            var lavouras = this.Lavouras.ToDictionary(l => l.Id);
            this.Lavouras.Clear();
            foreach (var l in ordemDTO.Lavouras)
            {
                var lavoura = lavouras.ContainsKey(l.Id) ? lavouras[l.Id] : new LavouraAlvoBO();
                lavoura.Area = l.Area;
                lavoura.Id = l.Id;
                lavoura.IdLavoura = l.IdLavoura;
                // The DTO's IdOrdemDeServico written here is overwritten with this order's Id
                // inside AdicionaLavoura.
                lavoura.IdOrdemDeServico = l.IdOrdemDeServico;
                lavoura.Sequencia = l.Sequencia;
                lavoura.TimeStamp = l.TimeStamp;
                this.AdicionaLavoura(lavoura);
            }
            // Inputs are matched by row Id in the same way as fields, and each DTO value, the
            // counters of withdrawn and returned quantities included, replaces the stored one.
            var insumos = this.Insumos.ToDictionary(i => i.Id);
            this.Insumos.Clear();
            foreach (var i in ordemDTO.Insumos)
            {
                var insumo = insumos.ContainsKey(i.Id) ? insumos[i.Id] : new InsumoBO();
                insumo.Dose = i.Dose;
                insumo.DosePorTanque = i.DosePorTanque;
                insumo.Id = i.Id;
                insumo.IdItemDeEstoque = i.IdItemDeEstoque;
                insumo.IdOrdemDeServico = i.IdOrdemDeServico;
                insumo.NomeDoAlvoBiologico = i.NomeDoAlvoBiologico;
                insumo.QuantidadeDevolvida = i.QuantidadeDevolvida;
                insumo.QuantidadeRetirada = i.QuantidadeRetirada;
                insumo.QuantidadeTotal = i.QuantidadeTotal;
                insumo.Sequencia = i.Sequencia;
                insumo.TimeStamp = i.TimeStamp;
                this.AdicionaInsumo(insumo);
            }
            // Machines are matched by fixed asset item, not by row Id, and a positive existing Id
            // wins over the incoming one. Example: stored machine row Id 8 for asset 15 and a DTO
            // row with Id 0 for asset 15: the object keeps Id 8.
            var maquinas = this.Maquinas.ToDictionary(i => i.IdItemDeImobilizado);
            this.Maquinas.Clear();
            foreach (var m in ordemDTO.Maquinas)
            {
                var maquina = maquinas.ContainsKey(m.IdItemDeImobilizado) ? maquinas[m.IdItemDeImobilizado] : new MaquinaBO();
                maquina.Id = maquina.Id > 0 ? maquina.Id : m.Id;
                maquina.IdItemDeImobilizado = m.IdItemDeImobilizado;
                maquina.IdOrdemDeServico = m.IdOrdemDeServico;
                maquina.TimeStamp = m.TimeStamp;
                this.AdicionaMaquina(maquina);
            }
            // Operators are matched by IdOperador with the same rule: an existing positive row Id
            // is kept, otherwise the DTO's Id is taken.
            var operadores = this.Operadores.ToDictionary(i => i.IdOperador);
            this.Operadores.Clear();
            foreach(var o in ordemDTO.Operadores)
            {
                var operador = operadores.ContainsKey(o.IdOperador) ? operadores[o.IdOperador] : new OperadorBO();
                operador.Id = operador.Id > 0 ? operador.Id : o.Id;
                operador.IdOperador = o.IdOperador;
                operador.IdOrdemDeServico = o.IdOrdemDeServico;
                operador.TimeStamp = o.TimeStamp;
                this.AdicionaOperador(operador);
            }
        }

        /// <summary>
        /// Removes the given time entries only when every id was found; otherwise it throws before
        /// removing anything. The test compares counts, so a repeated id, e.g. {5, 5} with one
        /// entry 5, finds 1 of 2 and fails. The id sequence is enumerated more than once, so a
        /// lazily computed one is evaluated repeatedly.
        /// </summary>
        public void ExcluiApontamentos(IEnumerable<int> idsApontamentos)
        {
            List<OrdemDeServicoBO.ApontamentoBO> apontamentos = this.Apontamentos.Where(a => idsApontamentos.Contains(a.Id)).ToList();
            if (apontamentos.Count != idsApontamentos.Count())
                throw new Exception("Apontamento(s) não econtrado(s)!");
            foreach (OrdemDeServicoBO.ApontamentoBO apontamento in apontamentos)
                this.Apontamentos.Remove(apontamento);
        }

        /// <summary>
        /// Validates the request first and collects every input problem into one message, then
        /// checks the state, then refuses while any input still has a net withdrawal, and only
        /// after all that writes the cancellation fields and the caller's TimeStamp.
        /// </summary>
        public void Cancela(CancelamentoDeOrdemDeServicoDTO cancelamento)
        {
            StringBuilder mensagens = new StringBuilder();
            // DateTime.MinValue counts as no date. The comparison with the emission date runs only
            // when a date was given, so a missing date yields a single message about it.
            bool dataInformada = cancelamento.Data > DateTime.MinValue;
            if (!dataInformada)
                mensagens.AppendLine("Data não informada!");
            if (dataInformada && cancelamento.Data < this.DataDeEmissao)
                mensagens.AppendLine("Data de cancelamento inferior à data de emissão da OS!");
            // Compared with DateTime.Today, which is midnight of the current day, so any later
            // moment is treated as future, including a time later than midnight on today's date.
            if (cancelamento.Data > DateTime.Today)
                mensagens.AppendLine("Data de cancelamento está no futuro!");
            if (string.IsNullOrEmpty(cancelamento.Motivo))
                mensagens.AppendLine("Motivo não informado!");
            if (mensagens.Length > 0)
                throw new Exception(mensagens.ToString());
            // State checks come after the input checks, so a malformed request on a closed order
            // reports the input errors first.
            switch (this.Situacao)
            {
                case "Encerrada":
                    throw new Exception("Operação não permitida para ordem encerrada!");

                case "Cancelada":
                    throw new Exception("A ordem já está cancelada!");
            }
            // The balance's QuantidadeRetirada per item is withdrawn minus returned: 10 taken and
            // 10 returned gives 0 and allows cancelling, while 10 taken and 4 returned gives 6 and
            // blocks it. Reading Balanco also queries the order's movements.
            if (this.Balanco.Itens.Any(i => i.QuantidadeRetirada > 0.0M))
                throw new Exception("A OS possui retiradas!");
            this.Situacao = "Cancelada";
            this.DataCancelamento = cancelamento.Data;
            this.MotivoCancelamento = cancelamento.Motivo;
            this.TimeStamp = cancelamento.TimeStamp;
        }

        /// <summary>
        /// Reverts only a cancelled order, back to "Em Aberto"; it clears the cancellation date and
        /// reason and stores the caller's TimeStamp.
        /// </summary>
        public void DesfazCancelamento(byte[] timeStamp)
        {
            if (this.Situacao != "Cancelada")
                throw new Exception("Ordem não cancelada!");
            this.Situacao = "Em Aberto";
            this.DataCancelamento = new DateTime?();
            this.MotivoCancelamento = null;
            this.TimeStamp = timeStamp;
        }

        /// <summary>
        /// Closes an order that is neither closed nor cancelled and has at least one time entry. At
        /// least one entry must have an end date and at least one, possibly a different one, must
        /// have non-zero hours.
        /// </summary>
        public void Encerra(EncerramentoDeOrdemDeServicoDTO encerramento)
        {
            switch (this.Situacao)
            {
                case "Encerrada":
                    throw new Exception("A ordem já está encerrada!");

                case "Cancelada":
                    throw new Exception("Operação não permitida para ordem cancelada!");

                default:
                    if (!this.Apontamentos.Any())
                        throw new Exception("A ordem não possui apontamento(s)!");
                    break;
            }
            // The two conditions are tested separately: entry A with an end date but no hours and
            // entry B with hours but no end date pass both. Null hours count as zero through
            // GetValueOrDefault.
            if (this.Apontamentos.All(a => !a.DataEHoraTermino.HasValue))
                throw new Exception("A ordem não possui apontamento com informação da data de término!");
            if (this.Apontamentos.All(a => a.HorasTrabalhadas.GetValueOrDefault() == 0.0M))
                throw new Exception("A ordem não possui apontamento com informação de horas trabalhadas!");
            // The state changes before the optional measurement is read; with a null Medicao the
            // order closes without touching Medicao, PrecoUnitario or ValorTotal.
            this.Situacao = "Encerrada";
            if (encerramento.Medicao == null)
                return;
            this.Medicao = new Decimal?(encerramento.Medicao.QuantidadeMedida);
            this.PrecoUnitario = new Decimal?(encerramento.Medicao.PrecoUnitario);
            this.ValorTotal = new Decimal?(encerramento.Medicao.ValorTotal);
        }

        /// <summary>
        /// Reopens an order whose state is neither "Cancelada" nor "Em Aberto", such as "Encerrada"
        /// or any other text, provided no payment authorization is recorded. Medicao, PrecoUnitario
        /// and ValorTotal written by Encerra are left in place.
        /// </summary>
        public void Reabre()
        {
            switch (this.Situacao)
            {
                case "Cancelada":
                    throw new Exception("Operação não permitida para ordem cancelada!");

                case "Em Aberto":
                    throw new Exception("Operação não permitida para ordem em aberto!");

                default:
                    if (this.IdAutorizacaoDePagamento.HasValue)
                        throw new Exception("Ordem com pagamento já autorizado!");
                    break;
            }
            this.Situacao = "Em Aberto";
        }

        /// <summary>
        /// Returns the current inputs whose stock item is absent from the DTO, comparing by
        /// IdItemDeEstoque rather than row Id; a DTO with a null input list returns every current
        /// input. Once Atualiza has run with the same DTO, the inputs already mirror it and nothing
        /// is reported.
        /// </summary>
        public List<OrdemDeServicoBO.InsumoBO> IdentificaInsumosExcluidos(OrdemDeServicoDTO ordemDTO)
        {
            IEnumerable<int> idsInsumos = ordemDTO.Insumos != null ? ordemDTO.Insumos.Select(i => i.IdItemDeEstoque).Distinct() : new List<int>();
            return this.Insumos.Where(insumo => !idsInsumos.Contains(insumo.IdItemDeEstoque)).ToList();
        }

        /// <summary>
        /// Builds, without saving, one outgoing stock movement per withdrawal line. It checks the
        /// date against the emission date, the line's item against the order's inputs and the
        /// quantity against the remaining balance plus a tolerance.
        /// </summary>
        public List<MovimentoDeEstoqueBO> BaixaEstoques(MovimentacaoDeInsumosDTO retirada)
        {
            List<MovimentoDeEstoqueBO> movimentosDeEstoque = new List<MovimentoDeEstoqueBO>();
            if (retirada.Data < this.DataDeEmissao)
                throw new Exception("Data da retirada inferior à data de emissão da ordem de serviço!");
            // The tolerance parameter is a percentage of the planned total. Example: parameter 5,
            // QuantidadeTotal 100, 40 taken, 10 returned: SaldoARetirar is 70 and up to 70 + 100 ×
            // 0.05 = 75 may be taken.
            decimal percentagem = this.repositorio.ParametrosDeSistema.ValorDeParametroAsDecimal("PERCENTAGEM_TOLERANCIA_RETIRADAS_ESTOQUE") / 100M;
            List<int> idsLocais = retirada.Itens.Select(i => i.IdLocal).Distinct().ToList();
            // Balances for every involved location and every item of the order are loaded in one
            // query dated today, then filtered in memory for each line.
            List<SaldoDeEstoqueBO> saldos = this.repositorio.SaldosDeEstoque.ListaSaldosDosLocaisEItens(idsLocais, this.IdsItensDeEstoque, DateTime.Today);
            foreach (MovimentacaoDeInsumosDTO.ItemDTO item in retirada.Itens)
            {
                // The first input carrying the line's item is used; an item the order does not
                // list stops the whole batch with an exception.
                OrdemDeServicoBO.InsumoBO insumoDaOrdem = this.Insumos.FirstOrDefault(i => i.IdItemDeEstoque == item.IdItem);
                if (insumoDaOrdem == null)
                    throw new Exception(string.Format("O insumo {0} não consta na ordem de serviço!", item.IdItem));
                if (item.Quantidade > insumoDaOrdem.SaldoARetirar + insumoDaOrdem.QuantidadeTotal * percentagem)
                    throw new Exception("A quantidade de " + item.NomeDoItem + " está acima do saldo da ordem!");
                // A balance row matches when location and item agree and the lots agree: if
                // neither side has a lot any such row matches, if only one side has a lot the row
                // is rejected, and if both do the ids must be equal. Without a match a freshly
                // constructed SaldoDeEstoqueBO supplies cost and value.
                SaldoDeEstoqueBO saldoDoItem = saldos.Where(saldo =>
                {
                    if (saldo.IdLocal == item.IdLocal && saldo.IdItem == item.IdItem)
                    {
                        int? idLote = saldo.IdLote;
                        if (idLote.HasValue || item.Lote != null)
                        {
                            if (item.Lote == null)
                                return false;
                            idLote = saldo.IdLote;
                            int id = item.Lote.Id;
                            return idLote.GetValueOrDefault() == id && idLote.HasValue;
                        }
                        return true;
                    }
                    return false;
                }).FirstOrDefault() ?? new SaldoDeEstoqueBO();
                // DataEHora is the current time and DataReferencia the withdrawal date; Historico
                // is cut to 150 characters. When the quantity reaches the balance the whole
                // balance value is charged, otherwise quantity × average cost rounded to cents.
                // Example: 10 units at 3.4567 with 50 in stock give 34.57; 50 units with 50 in
                // stock give the balance's Valor.
                MovimentoDeEstoqueBO movimentoDeEstoqueBo = new MovimentoDeEstoqueBO()
                {
                    CustoMedio = saldoDoItem.CustoMedio,
                    DataEHora = DateTime.Now,
                    DataReferencia = retirada.Data,
                    Historico = ("APLICAÇÃO DE " + insumoDaOrdem.ItemDeEstoque.Nome.ToUpper() + " EM " + this.Cultura.Nome + " TALHÃO " + this.CodigosDosTalhoes).Truncate(150),
                    IdItem = item.IdItem,
                    IdLocal = item.IdLocal,
                    IdLote = item.Lote?.Id,
                    IdOrigem = this.Id,
                    IdPesagem = item.IdPesagem,
                    IdUnidadeDeMedida = insumoDaOrdem.ItemDeEstoque.IdUnidade,
                    IdUnidadeDeVolume = insumoDaOrdem.ItemDeEstoque.IdUnidade,
                    IdUsuario = this.repositorio.Usuarios.ConsultaUsuarioDaSessao().Id,
                    Multiplo = 1.0M,
                    Natureza = "SAIDA",
                    NumeroDocumento = string.Format("OS {0}", this.Id),
                    NumeroDeVolumes = item.Quantidade,
                    Origem = "Ordem de serviço",
                    Quantidade = item.Quantidade,
                    Valor = item.Quantidade >= saldoDoItem.Quantidade ? saldoDoItem.Valor : Decimal.Round(item.Quantidade * saldoDoItem.CustoMedio, 2),
                    Repositorio = this.repositorio
                };
                movimentosDeEstoque.Add(movimentoDeEstoqueBo);
            }
            return movimentosDeEstoque;
        }

        /// <summary>
        /// Single-withdrawal form for a RetiradaDeInsumoIncluida with the same date, tolerance and
        /// Valor rules. The balance comes from ConsultaSaldoAtual without a lot, the movement
        /// carries no lot or weighing id, and its Historico is not truncated.
        /// </summary>
        public MovimentoDeEstoqueBO BaixaEstoque(RetiradaDeInsumoIncluida retirada)
        {
            if (retirada.DataReferencia < this.DataDeEmissao)
                throw new Exception("Data da retirada inferior à data de emissão da ordem de serviço!");
            decimal percentagem = this.repositorio.ParametrosDeSistema.ValorDeParametroAsDecimal("PERCENTAGEM_TOLERANCIA_RETIRADAS_ESTOQUE") / 100M;
            OrdemDeServicoBO.InsumoBO insumoDaOrdem = this.Insumos.FirstOrDefault(i => i.IdItemDeEstoque == retirada.IdItemDeEstoque);
            if (insumoDaOrdem == null)
                throw new Exception(string.Format("O insumo {0} não consta na ordem de serviço!", retirada.IdItemDeEstoque));
            if (retirada.Quantidade > insumoDaOrdem.SaldoARetirar + insumoDaOrdem.QuantidadeTotal * percentagem)
                throw new Exception("A quantidade retirada está acima do saldo da ordem!");
            // Reads the current balance of that location and item; when the quantity reaches it,
            // the whole balance value is charged instead of a rounded product.
            SaldoDeEstoqueBO saldoDeEstoqueBo = this.repositorio.SaldosDeEstoque.ConsultaSaldoAtual(retirada.IdLocalDeArmazenagem, retirada.IdItemDeEstoque, (int?)null);
            return new MovimentoDeEstoqueBO()
            {
                CustoMedio = saldoDeEstoqueBo.CustoMedio,
                DataEHora = DateTime.Now,
                DataReferencia = retirada.DataReferencia,
                Historico = "APLICAÇÃO DE " + insumoDaOrdem.ItemDeEstoque.Nome.ToUpper() + " EM " + this.Cultura.Nome + " TALHÃO " + this.CodigosDosTalhoes,
                IdItem = retirada.IdItemDeEstoque,
                IdLocal = retirada.IdLocalDeArmazenagem,
                IdOrigem = this.Id,
                IdUnidadeDeMedida = insumoDaOrdem.ItemDeEstoque.IdUnidade,
                IdUnidadeDeVolume = insumoDaOrdem.ItemDeEstoque.IdUnidade,
                IdUsuario = this.repositorio.Usuarios.ConsultaUsuarioDaSessao().Id,
                Multiplo = 1.0M,
                Natureza = "SAIDA",
                NumeroDocumento = string.Format("OS {0}", this.Id),
                NumeroDeVolumes = retirada.Quantidade,
                Origem = "Ordem de serviço",
                Quantidade = retirada.Quantidade,
                Valor = retirada.Quantidade >= saldoDeEstoqueBo.Quantidade ? saldoDeEstoqueBo.Valor : Decimal.Round(retirada.Quantidade * saldoDeEstoqueBo.CustoMedio, 2),
                Repositorio = this.repositorio
            };
        }

        /// <summary>
        /// Builds, without saving, one incoming movement per returned line, valued at the average
        /// cost of what this order has taken of that item so far.
        /// </summary>
        public List<MovimentoDeEstoqueBO> DevolveEstoques(MovimentacaoDeInsumosDTO devolucao)
        {
            List<MovimentoDeEstoqueBO> movimentosDeEstoque = new List<MovimentoDeEstoqueBO>();
            if (devolucao.Data < this.DataDeEmissao)
                throw new Exception("Data da devolução inferior à data de emissão da ordem de serviço!");
            // All movements recorded with origin "Ordem de serviço" for this order are loaded
            // once, passed to repositorio.Associa and grouped by item.
            List<MovimentoDeEstoqueBO> movimentosDaOrdem = this.repositorio.MovimentosDeEstoque.ListaMovimentos("Ordem de serviço", this.Id);
            this.repositorio.Associa<MovimentoDeEstoqueBO>(movimentosDaOrdem);
            ILookup<int, MovimentoDeEstoqueBO> movimentosPorItem = movimentosDaOrdem.ToLookup(m => m.IdItem);
            foreach (MovimentacaoDeInsumosDTO.ItemDTO item in devolucao.Itens)
            {
                OrdemDeServicoBO.InsumoBO insumoDaOrdem = this.Insumos.FirstOrDefault(i => i.IdItemDeEstoque == item.IdItem);
                if (insumoDaOrdem == null)
                    throw new Exception(string.Format("O insumo {0} não consta na ordem de serviço!", item.IdItem));
                IEnumerable<MovimentoDeEstoqueBO> movimentos = movimentosPorItem[item.IdItem];
                // Net withdrawal per item: SAIDA rows add and every other nature subtracts, summed
                // over all locations and lots. Example: out 50 units worth 500, back 10 worth 100
                // gives 40 units and 400.
                Decimal quantidadeRetirada = movimentos.Sum(m => m.Natureza == "SAIDA" ? m.Quantidade : -m.Quantidade);
                Decimal valorRetirado = movimentos.Sum(m => m.Natureza == "SAIDA" ? m.Valor : -m.Valor);
                // Rejects a return larger than the net withdrawal; a net of zero or less also
                // throws here, before the divisions below could divide by it.
                if (quantidadeRetirada <= 0.0M || item.Quantidade > quantidadeRetirada)
                    throw new Exception("Devolução do material " + item.NomeDoItem + " excede a quantidade retirada!");
                // Continuing the example, CustoMedio is 400 / 40 = 10.0000 and returning 5 units
                // is valued 50.00. Valor uses the unrounded ratio, so it can differ by a cent from
                // Quantidade × the rounded CustoMedio.
                MovimentoDeEstoqueBO movimentoDeEstoque = new MovimentoDeEstoqueBO()
                {
                    CustoMedio = Decimal.Round(valorRetirado / quantidadeRetirada, 4),
                    DataEHora = DateTime.Now,
                    DataReferencia = devolucao.Data,
                    Historico = string.Format("DEVOLUÇÃO DE {0} CFME ORDEM DE SERVIÇO {1}", insumoDaOrdem.ItemDeEstoque.Nome.ToUpper(), this.Id),
                    IdItem = item.IdItem,
                    IdLocal = item.IdLocal,
                    IdLote = item.Lote?.Id,
                    IdOrigem = this.Id,
                    IdPesagem = item.IdPesagem,
                    IdUnidadeDeMedida = insumoDaOrdem.ItemDeEstoque.IdUnidade,
                    IdUnidadeDeVolume = insumoDaOrdem.ItemDeEstoque.IdUnidade,
                    IdUsuario = this.repositorio.Usuarios.ConsultaUsuarioDaSessao().Id,
                    Multiplo = 1.0M,
                    Natureza = "ENTRADA",
                    NumeroDeVolumes = item.Quantidade,
                    Origem = "Ordem de serviço",
                    Quantidade = item.Quantidade,
                    Repositorio = this.repositorio,
                    Valor = Decimal.Round(item.Quantidade * (valorRetirado / quantidadeRetirada), 2)
                };
                movimentosDeEstoque.Add(movimentoDeEstoque);
            }
            return movimentosDeEstoque;
        }

        /// <summary>
        /// Single-return form for a DevolucaoDeInsumoIncluida with the same net-withdrawal rule;
        /// the movement has no lot or weighing id and its movements are not passed to Associa.
        /// </summary>
        public MovimentoDeEstoqueBO DevolveEstoque(DevolucaoDeInsumoIncluida devolucao)
        {
            if (devolucao.DataReferencia < this.DataDeEmissao)
                throw new Exception("Data da devolução inferior à data de emissão da ordem de serviço!");
            // The location is loaded and given this repository; only its Id goes into the
            // movement.
            LocalDeArmazenagemBO local = this.repositorio.LocaisDeArmazenagem.ConsultaLocal(devolucao.IdLocalDeArmazenagem);
            local.Repositorio = this.repositorio;
            ILookup<int, MovimentoDeEstoqueBO> movimentosPorItem = this.repositorio.MovimentosDeEstoque.ListaMovimentos("Ordem de serviço", this.Id).ToLookup(m => m.IdItem);
            OrdemDeServicoBO.InsumoBO insumoDaOrdem = this.Insumos.FirstOrDefault(i => i.IdItemDeEstoque == devolucao.IdItemDeEstoque);
            if (insumoDaOrdem == null)
                throw new Exception("O insumo não consta na ordem de serviço!");
            IEnumerable<MovimentoDeEstoqueBO> movimentos = movimentosPorItem[devolucao.IdItemDeEstoque];
            Decimal quantidadeRetirada = movimentos.Sum(m => m.Natureza == "SAIDA" ? m.Quantidade : -m.Quantidade);
            Decimal valorRetirado = movimentos.Sum(m => m.Natureza == "SAIDA" ? m.Valor : -m.Valor);
            if (quantidadeRetirada <= 0.0M || devolucao.Quantidade > quantidadeRetirada)
                throw new Exception("Devolução do material excede a quantidade retirada!");
            return new MovimentoDeEstoqueBO()
            {
                CustoMedio = Decimal.Round(valorRetirado / quantidadeRetirada, 4),
                DataEHora = DateTime.Now,
                DataReferencia = devolucao.DataReferencia,
                Historico = string.Format("DEVOLUÇÃO DE {0} CFME ORDEM DE SERVIÇO {1}", insumoDaOrdem.ItemDeEstoque.Nome.ToUpper(), this.Id),
                IdItem = devolucao.IdItemDeEstoque,
                IdLocal = local.Id,
                IdOrigem = this.Id,
                IdUnidadeDeMedida = insumoDaOrdem.ItemDeEstoque.IdUnidade,
                IdUnidadeDeVolume = insumoDaOrdem.ItemDeEstoque.IdUnidade,
                IdUsuario = this.repositorio.Usuarios.ConsultaUsuarioDaSessao().Id,
                Multiplo = 1.0M,
                Natureza = "ENTRADA",
                NumeroDeVolumes = devolucao.Quantidade,
                Origem = "Ordem de serviço",
                Quantidade = devolucao.Quantidade,
                Repositorio = this.repositorio,
                Valor = Decimal.Round(devolucao.Quantidade * (valorRetirado / quantidadeRetirada), 2)
            };
        }

        /// <summary>
        /// Turns the movements from BaixaEstoques into one accounting entry per withdrawal line:
        /// the item's cost account is debited per field in proportion to area, and the stock
        /// group's account is credited with the whole movement value.
        /// </summary>
        public List<LancamentoContabilBO> ContabilizaRetiradasDeEstoque(MovimentacaoDeInsumosDTO retirada, IEnumerable<MovimentoDeEstoqueBO> movimentosDeEstoque)
        {
            List<LancamentoContabilBO> lancamentosContabeis = new List<LancamentoContabilBO>();
            // Movements are keyed by (location, item, lot). Two movements with the same key make
            // ToDictionary throw ArgumentException, and each withdrawal line must find its own key
            // or the method stops.
            Dictionary<ValueTuple<int, int, int?>, MovimentoDeEstoqueBO> movimentosPorChave = movimentosDeEstoque.ToDictionary(m => new ValueTuple<int, int, int?>(m.IdLocal, m.IdItem, m.IdLote));
            foreach (MovimentacaoDeInsumosDTO.ItemDTO i in retirada.Itens)
            {
                OrdemDeServicoBO.InsumoBO insumoDaOrdem = this.Insumos.FirstOrDefault(insumo => insumo.IdItemDeEstoque == i.IdItem);
                if (insumoDaOrdem == null)
                    throw new Exception(string.Format("O insumo {0} não consta na ordem de serviço!", i.IdItem));
                if (!movimentosPorChave.ContainsKey(new ValueTuple<int, int, int?>(i.IdLocal, i.IdItem, i.Lote?.Id)))
                    throw new Exception("Baixa de estoque de " + insumoDaOrdem.ItemDeEstoque.Nome + " não encontrada!");
                MovimentoDeEstoqueBO movimentoDeEstoque = movimentosPorChave[new ValueTuple<int, int, int?>(i.IdLocal, i.IdItem, i.Lote?.Id)];
                // The stock group must name a cost account, because every debit partida below
                // posts to it.
                if (!insumoDaOrdem.ItemDeEstoque.GrupoDeEstoque.IdCustoDespesa.HasValue)
                    throw new Exception("O insumo " + insumoDaOrdem.ItemDeEstoque.Nome + " não está vinculado a uma conta de custos de produção!");
                LancamentoContabilBO lancamento = new LancamentoContabilBO();
                lancamento.IdOrigem = movimentoDeEstoque.Id;
                lancamento.Origem = "MovimentoDeEstoque";
                lancamento.DataReferencia = new DateTime?(retirada.Data);
                lancamento.Historico = string.Format("APLICAÇÃO DE {0:#,##0.####} {1} DE {2} EM {3} TALHÃO {4}", i.Quantidade, insumoDaOrdem.ItemDeEstoque.Unidade.Abreviatura, i.NomeDoItem, this.Cultura.Nome, this.CodigosDosTalhoes).Truncate(150);
                lancamento.IdAnoAgricola = this.IdAnoAgricola;
                // The company comes from the movement's storage location, not from the fields.
                lancamento.IdEmpresa = movimentoDeEstoque.LocalDeArmazenagem.IdEmpresa;
                lancamento.NumeroDocumento = string.Format("OS {0}", this.Id);
                lancamento.Valor = new Decimal?(movimentoDeEstoque.Valor);
                lancamento.Repositorio = this.repositorio;
                // Area is the live sum of the fields; zero would make the shares below divide by
                // zero, so it is rejected. The test sits inside the loop but gives the same result
                // for every line.
                if (this.Area == 0.0M)
                    throw new Exception("Área total das lavouras igual a zero!");
                foreach (OrdemDeServicoBO.LavouraAlvoBO lavoura in this.Lavouras)
                {
                    // Each field's share is its area over the total. Example: fields of 30 and 70
                    // ha and a movement worth 100.01 give debits 30.00 (30.003 rounded) and 70.01
                    // (70.007 rounded). Rounding each share can leave cents over, e.g. three equal
                    // fields on 100.00 give 33.33 each, 99.99 in all.
                    Decimal participacao = lavoura.Area / this.Area;
                    LancamentoContabilBO.Partida partida = new LancamentoContabilBO.Partida();
                    partida.IdContaContabil = insumoDaOrdem.ItemDeEstoque.GrupoDeEstoque.IdCustoDespesa.Value;
                    partida.IdCentroDeCustos = new int?(lavoura.Lavoura.IdCentroDeCusto);
                    partida.IdUnidadeDeNegocios = lavoura.Lavoura.CentroDeCusto.IdUnidade;
                    partida.Quantidade = Decimal.Round(movimentoDeEstoque.Quantidade * participacao, 2);
                    partida.ValorDebito = new Decimal?(Decimal.Round(movimentoDeEstoque.Valor * participacao, 2));
                    lancamento.AdicionaPartida(partida);
                }
                // After the rounded debits, AjustaDebitos receives the full movement value.
                lancamento.AjustaDebitos(lancamento.Valor.Value);
                // One credit for the whole movement value posts to the stock group's own account.
                LancamentoContabilBO.Partida credito = new LancamentoContabilBO.Partida()
                {
                    IdContaContabil = insumoDaOrdem.ItemDeEstoque.GrupoDeEstoque.IdContaContabil,
                    ValorCredito = new Decimal?(movimentoDeEstoque.Valor)
                };
                lancamento.AdicionaPartida(credito);
                // Subscribing OrigemChanged to the movement lets the entry receive the movement's
                // later property changes; IdOrigem above holds the movement's Id as it is now.
                movimentoDeEstoque.PropertyChanged += new PropertyChangedEventHandler(lancamento.OrigemChanged);
                lancamento.Valida();
                lancamentosContabeis.Add(lancamento);
            }
            return lancamentosContabeis;
        }

        /// <summary>
        /// Single-movement form: item, unit, date and value come from the movement itself and the
        /// company from a location fetched by the movement's IdLocal, which must exist. Debit
        /// shares use the live Area as in the list form.
        /// </summary>
        public LancamentoContabilBO ContabilizaRetiradaDeEstoque(MovimentoDeEstoqueBO movimentoDeEstoque)
        {
            LocalDeArmazenagemBO local = this.repositorio.LocaisDeArmazenagem.ConsultaLocal(movimentoDeEstoque.IdLocal);
            if (local == null)
                throw new Exception(string.Format("Local de armazenagem {0} não existe ou não permitido!", movimentoDeEstoque.IdLocal));
            local.Repositorio = this.repositorio;
            if (!movimentoDeEstoque.ItemDeEstoque.GrupoDeEstoque.IdCustoDespesa.HasValue)
                throw new Exception("Conta de custos não parametrizada!");
            LancamentoContabilBO lancamento = new LancamentoContabilBO();
            lancamento.IdOrigem = movimentoDeEstoque.Id;
            lancamento.Origem = "MovimentoDeEstoque";
            lancamento.DataReferencia = new DateTime?(movimentoDeEstoque.DataReferencia);
            lancamento.Historico = string.Format("APLICAÇÃO DE {0:#,##0.####} {1} DE {2} EM {3} TALHÃO {4}", movimentoDeEstoque.Quantidade, movimentoDeEstoque.ItemDeEstoque.Unidade.Abreviatura, movimentoDeEstoque.ItemDeEstoque.Nome, this.Cultura.Nome, this.CodigosDosTalhoes).Truncate(150);
            lancamento.IdAnoAgricola = this.IdAnoAgricola;
            lancamento.IdEmpresa = local.IdEmpresa;
            lancamento.NumeroDocumento = string.Format("OS {0}", this.Id);
            lancamento.Valor = new Decimal?(movimentoDeEstoque.Valor);
            lancamento.Repositorio = this.repositorio;
            if (this.Area == 0.0M)
                throw new Exception("Área total das lavouras igual a zero!");
            foreach (OrdemDeServicoBO.LavouraAlvoBO lavoura in this.Lavouras)
            {
                Decimal participacao = lavoura.Area / this.Area;
                LancamentoContabilBO.Partida partida = new LancamentoContabilBO.Partida();
                partida.IdContaContabil = movimentoDeEstoque.ItemDeEstoque.GrupoDeEstoque.IdCustoDespesa.Value;
                partida.IdCentroDeCustos = new int?(lavoura.Lavoura.IdCentroDeCusto);
                partida.IdUnidadeDeNegocios = lavoura.Lavoura.CentroDeCusto.IdUnidade;
                partida.Quantidade = Decimal.Round(movimentoDeEstoque.Quantidade * participacao, 2);
                partida.ValorDebito = new Decimal?(Decimal.Round(movimentoDeEstoque.Valor * participacao, 2));
                lancamento.AdicionaPartida(partida);
            }
            lancamento.AjustaDebitos(lancamento.Valor.Value);
            LancamentoContabilBO.Partida credito = new LancamentoContabilBO.Partida()
            {
                IdContaContabil = movimentoDeEstoque.ItemDeEstoque.GrupoDeEstoque.IdContaContabil,
                ValorCredito = new Decimal?(movimentoDeEstoque.Valor)
            };
            lancamento.AdicionaPartida(credito);
            movimentoDeEstoque.PropertyChanged += new PropertyChangedEventHandler(lancamento.OrigemChanged);
            lancamento.Valida();
            return lancamento;
        }

        /// <summary>
        /// Mirror of ContabilizaRetiradasDeEstoque for returns: the cost account is credited per
        /// field by area share and the stock group's account debited with the whole value. Shares
        /// divide by the stored AreaTotal, not the live Area.
        /// </summary>
        public List<LancamentoContabilBO> ContabilizaDevolucaoDeEstoque(MovimentacaoDeInsumosDTO devolucao, IEnumerable<MovimentoDeEstoqueBO> movimentosDeEstoque)
        {
            List<LancamentoContabilBO> lancamentosContabeis = new List<LancamentoContabilBO>();
            Dictionary<ValueTuple<int, int, int?>, MovimentoDeEstoqueBO> movimentosPorItem = movimentosDeEstoque.ToDictionary(b => new ValueTuple<int, int, int?>(b.IdLocal, b.IdItem, b.IdLote));
            foreach (MovimentacaoDeInsumosDTO.ItemDTO i in devolucao.Itens)
            {
                OrdemDeServicoBO.InsumoBO insumoDaOrdem = this.Insumos.FirstOrDefault(insumo => insumo.IdItemDeEstoque == i.IdItem);
                if (insumoDaOrdem == null)
                    throw new Exception(string.Format("O insumo {0} não consta na ordem de serviço!", i.IdItem));
                if (!movimentosPorItem.ContainsKey(new ValueTuple<int, int, int?>(i.IdLocal, i.IdItem, i.Lote?.Id)))
                    throw new Exception("Devolução de estoque de " + insumoDaOrdem.ItemDeEstoque.Nome + " não encontrada!");
                MovimentoDeEstoqueBO movimentoDeEstoque = movimentosPorItem[new ValueTuple<int, int, int?>(i.IdLocal, i.IdItem, i.Lote?.Id)];
                if (!insumoDaOrdem.ItemDeEstoque.GrupoDeEstoque.IdCustoDespesa.HasValue)
                    throw new Exception("O insumo " + insumoDaOrdem.ItemDeEstoque.Nome + " não está vinculado a uma conta de custos de produção!");
                LancamentoContabilBO lancamento = new LancamentoContabilBO();
                lancamento.IdOrigem = movimentoDeEstoque.Id;
                lancamento.Origem = "MovimentoDeEstoque";
                lancamento.DataReferencia = new DateTime?(devolucao.Data);
                // The unit abbreviation and item name come from the DTO line rather than from the
                // item record, and this history text is not truncated.
                lancamento.Historico = string.Format("DEVOLUÇÃO DE {0:#,##0.####} {1} DE {2} CFME ORDEM DE SERVIÇO {3}", i.Quantidade, i.AbreviaturaDaUnidade, i.NomeDoItem, this.Id);
                lancamento.IdAnoAgricola = this.IdAnoAgricola;
                lancamento.IdEmpresa = movimentoDeEstoque.LocalDeArmazenagem.IdEmpresa;
                lancamento.NumeroDocumento = string.Format("OS {0}", this.Id);
                lancamento.Valor = new Decimal?(movimentoDeEstoque.Valor);
                lancamento.Repositorio = this.repositorio;
                if (this.AreaTotal == 0.0M)
                    throw new Exception("Área total das lavouras igual a zero!");
                foreach (OrdemDeServicoBO.LavouraAlvoBO lavoura in this.Lavouras)
                {
                    Decimal participacao = lavoura.Area / this.AreaTotal;
                    LancamentoContabilBO.Partida partida = new LancamentoContabilBO.Partida();
                    partida.IdContaContabil = insumoDaOrdem.ItemDeEstoque.GrupoDeEstoque.IdCustoDespesa.Value;
                    partida.IdCentroDeCustos = new int?(lavoura.Lavoura.IdCentroDeCusto);
                    partida.IdUnidadeDeNegocios = lavoura.Lavoura.CentroDeCusto.IdUnidade;
                    partida.Quantidade = Decimal.Round(movimentoDeEstoque.Quantidade * participacao, 2);
                    partida.ValorCredito = new Decimal?(Decimal.Round(movimentoDeEstoque.Valor * participacao, 2));
                    lancamento.AdicionaPartida(partida);
                }
                // AjustaCreditos receives the full value after the rounded credit shares, matching
                // AjustaDebitos on the withdrawal side.
                lancamento.AjustaCreditos(lancamento.Valor.Value);
                LancamentoContabilBO.Partida debito = new LancamentoContabilBO.Partida()
                {
                    IdContaContabil = insumoDaOrdem.ItemDeEstoque.GrupoDeEstoque.IdContaContabil,
                    ValorDebito = new Decimal?(movimentoDeEstoque.Valor)
                };
                lancamento.AdicionaPartida(debito);
                movimentoDeEstoque.PropertyChanged += new PropertyChangedEventHandler(lancamento.OrigemChanged);
                lancamento.Valida();
                lancamentosContabeis.Add(lancamento);
            }
            return lancamentosContabeis;
        }

        /// <summary>
        /// Single-movement return entry: the company comes from the movement's LocalDeArmazenagem
        /// and the accounts from its item's stock group; credit shares divide by AreaTotal.
        /// </summary>
        public LancamentoContabilBO ContabilizaDevolucaoDeEstoque(MovimentoDeEstoqueBO movimentoDeEstoque)
        {
            if (!movimentoDeEstoque.ItemDeEstoque.GrupoDeEstoque.IdCustoDespesa.HasValue)
                throw new Exception("O insumo não está vinculado a uma conta de custos de produção!");
            LancamentoContabilBO lancamento = new LancamentoContabilBO();
            lancamento.IdOrigem = movimentoDeEstoque.Id;
            lancamento.Origem = "MovimentoDeEstoque";
            lancamento.DataReferencia = new DateTime?(movimentoDeEstoque.DataReferencia);
            lancamento.Historico = string.Format("DEVOLUÇÃO DE {0:#,##0.####} {1} DE {2} CFME ORDEM DE SERVIÇO {3}", movimentoDeEstoque.Quantidade, movimentoDeEstoque.ItemDeEstoque.Unidade.Abreviatura, movimentoDeEstoque.ItemDeEstoque.Nome, this.Id);
            lancamento.IdAnoAgricola = this.IdAnoAgricola;
            lancamento.IdEmpresa = movimentoDeEstoque.LocalDeArmazenagem.IdEmpresa;
            lancamento.NumeroDocumento = string.Format("OS {0}", this.Id);
            lancamento.Valor = new Decimal?(movimentoDeEstoque.Valor);
            lancamento.Repositorio = this.repositorio;
            if (this.AreaTotal == 0.0M)
                throw new Exception("Área total das lavouras igual a zero!");
            foreach (OrdemDeServicoBO.LavouraAlvoBO lavoura in this.Lavouras)
            {
                Decimal participacao = lavoura.Area / this.AreaTotal;
                LancamentoContabilBO.Partida partida = new LancamentoContabilBO.Partida();
                partida.IdContaContabil = movimentoDeEstoque.ItemDeEstoque.GrupoDeEstoque.IdCustoDespesa.Value;
                partida.IdCentroDeCustos = new int?(lavoura.Lavoura.IdCentroDeCusto);
                partida.IdUnidadeDeNegocios = lavoura.Lavoura.CentroDeCusto.IdUnidade;
                partida.Quantidade = Decimal.Round(movimentoDeEstoque.Quantidade * participacao, 2);
                partida.ValorCredito = new Decimal?(Decimal.Round(movimentoDeEstoque.Valor * participacao, 2));
                lancamento.AdicionaPartida(partida);
            }
            lancamento.AjustaCreditos(lancamento.Valor.Value);
            LancamentoContabilBO.Partida debito = new LancamentoContabilBO.Partida()
            {
                IdContaContabil = movimentoDeEstoque.ItemDeEstoque.GrupoDeEstoque.IdContaContabil,
                ValorDebito = new Decimal?(movimentoDeEstoque.Valor)
            };
            lancamento.AdicionaPartida(debito);
            movimentoDeEstoque.PropertyChanged += new PropertyChangedEventHandler(lancamento.OrigemChanged);
            lancamento.Valida();
            return lancamento;
        }

        /// <summary>
        /// Books an internal service as one entry. The value comes from an approved measurement on
        /// the linked purchase order; it is debited to a parametrized account per field by area
        /// share and credited to another parametrized account, with cost centre and business unit
        /// added only when that account demands them.
        /// </summary>
        public LancamentoContabilBO ContabilizaPrestacaoDeServicosInterna()
        {
            // The reference time entry is the one with the latest end date; entries without an end
            // date are ignored. Its end date, without time, becomes the entry's date.
            var apontamento = Apontamentos.Where(a => a.DataEHoraTermino.HasValue).OrderByDescending(a => a.DataEHoraTermino).FirstOrDefault();
            // Both accounts come from named parametrized accounts and must exist; a loaded account
            // keeps a repository it already has and receives this one otherwise.
            ContaContabilBO contaDebito = repositorio.ContasContabeis.ConsultaContaParametrizada("CONTA_DEBITO_SERVICOS_INTERNOS");
            if (contaDebito == null)
                throw new Exception("Conta para débito do serviço prestado não encontrada!");
            contaDebito.Repositorio = contaDebito.Repositorio ?? repositorio;
            ContaContabilBO contaCredito = repositorio.ContasContabeis.ConsultaContaParametrizada("CONTA_CREDITO_SERVICOS_INTERNOS");
            if (contaCredito == null)
                throw new Exception("Conta para crédito do serviço prestado não encontrada!");
            contaCredito.Repositorio = contaCredito.Repositorio ?? repositorio;
            CentroDeCustoBO centroDeCusto = null;
            if (contaCredito.ExigeCentroDeCustos)
            {
                // A parameter value of 0 is treated as not informed and rejected before any
                // lookup; the business unit parameter below follows the same rule.
                int idCentroDeCustoCredito = repositorio.ParametrosDeSistema.ValorDeParametroAsInt("CENTRO_DE_CUSTOS_CREDITO_SERVICOS_INTERNOS");
                if (idCentroDeCustoCredito == 0)
                    throw new Exception("Centro de custos para crédito do serviço prestado não informado!");
                centroDeCusto = repositorio.CentrosDeCustos.Consulta(idCentroDeCustoCredito);
                if (centroDeCusto == null)
                    throw new Exception("Centro de custos para crédito do serviço prestado não encontrado!");
                centroDeCusto.Repositorio = centroDeCusto.Repositorio ?? repositorio;
            }
            UnidadeDeNegocioBO unidade = null;
            if (contaCredito.ExigeUnidadeDeNegocios)
            {
                int idUnidadeNegocioCredito = repositorio.ParametrosDeSistema.ValorDeParametroAsInt("UNIDADE_DE_NEGOCIO_CREDITO_SERVICOS_INTERNOS");
                if (idUnidadeNegocioCredito == 0)
                    throw new Exception("Unidade de negócios para crédito do serviço prestado não informada!");
                unidade = repositorio.UnidadesDeNegocio.ConsultaUnidade(idUnidadeNegocioCredito);
                if (unidade == null)
                    throw new Exception("Unidade de negócios para crédito do serviço prestado não encontrada!");
                unidade.Repositorio = unidade.Repositorio ?? repositorio;
            }
            // Only the first purchase order item with the same operation and culture as this order
            // is used.
            IEnumerable<OrdemDeCompraBO.ItemBO> itensDaOrdemDeCompra = OrdemDeCompra.Itens.Where(i => i.IdOperacaoAgricola == IdOperacaoAgricola && i.IdCultura == IdCultura);
            OrdemDeCompraBO.ItemBO itemDaOrdemDeCompra = itensDaOrdemDeCompra.FirstOrDefault();
            if (itemDaOrdemDeCompra == null)
                throw new Exception("A ordem de compra não contém a operação " + Operacao.Nome + " para a cultura de " + Cultura.Nome + "!");
            // Only approved measurements of that item count; they are passed to
            // repositorio.Associa before their logs are read.
            List<MedicaoDeServicoBO> medicoesAprovadas = OrdemDeCompra.Medicoes.Where(m => m.IdItemDeOrdemDeCompra == itemDaOrdemDeCompra.Id && m.IsAprovada).ToList();
            repositorio.Associa<MedicaoDeServicoBO>(medicoesAprovadas);
            // Among those with an inclusion log, it takes the most recently logged one that was
            // logged no later than the time entry's inclusion, or whose measured quantity equals
            // the entry's AreaRealizada. Each evaluation of apontamento.LogDaInclusao runs the
            // Logs query again.
            MedicaoDeServicoBO medicao = medicoesAprovadas.Where(m => m.LogDaInclusao != null && (apontamento.LogDaInclusao != null && m.LogDaInclusao.DataEHora <= apontamento.LogDaInclusao.DataEHora || m.QuantidadeMedida == apontamento.AreaRealizada)).OrderByDescending(m => m.LogDaInclusao.DataEHora).FirstOrDefault();
            if (medicao == null)
                throw new Exception("Medição não encontrada!");
            // IdEmpresa comes from the first field, so at least one field is needed; First throws
            // InvalidOperationException on an empty list.
            LancamentoContabilBO lancamento = new LancamentoContabilBO()
            {
                DataReferencia = new DateTime?(apontamento.DataEHoraTermino.Value.Date),
                Historico = "SERVIÇOS DE " + Operacao.Nome + " - " + Cultura.Nome + " SAFRA " + AnoAgricola.AnoFormatado + " " + Safra,
                IdAnoAgricola = IdAnoAgricola,
                IdEmpresa = Lavouras.First().Lavoura.IdEmpresa,
                IdOrigem = Id,
                NumeroDocumento = string.Format("OS {0}", Id),
                Origem = "Ordem de serviço",
                Valor = medicao.ValorTotal,
                Repositorio = repositorio,
            };
            foreach (LavouraAlvoBO lavoura in Lavouras)
            {
                // Example: AreaTotal 120, a 30 ha field and a measurement worth 1000.00 give a
                // share of 0.25 and a debit of 250.00.
                Decimal participacao = lavoura.Area / AreaTotal;
                LancamentoContabilBO.Partida debito = new LancamentoContabilBO.Partida
                {
                    IdCentroDeCustos = new int?(lavoura.Lavoura.IdCentroDeCusto),
                    IdContaContabil = contaDebito.Id,
                    IdUnidadeDeNegocios = lavoura.Lavoura.CentroDeCusto.IdUnidade,
                    ValorDebito = Decimal.Round(medicao.ValorTotal * participacao, 2)
                };
                lancamento.AdicionaPartida(debito);
            }
            // This AjustaDebitos overload receives the partida list explicitly along with the
            // measurement value.
            lancamento.AjustaDebitos(lancamento.Partidas.ToList(), lancamento.Valor.Value);
            // The credit's business unit is the parameter's unit when one was required, otherwise
            // the cost centre's unit when a cost centre was loaded, otherwise null.
            LancamentoContabilBO.Partida credito = new LancamentoContabilBO.Partida()
            {
                IdCentroDeCustos = centroDeCusto != null ? new int?(centroDeCusto.Id) : null,
                IdContaContabil = contaCredito.Id,
                IdUnidadeDeNegocios = unidade != null ? new int?(unidade.Id) : centroDeCusto?.IdUnidade,
                ValorCredito = new Decimal?(medicao.ValorTotal)
            };
            lancamento.AdicionaPartida(credito);
            lancamento.Valida();
            return lancamento;
        }

        /// <summary>
        /// Copies the order's Id onto fields and inputs only; machines, operators and time entries
        /// are not touched here.
        /// </summary>
        private void propagaId()
        {
            foreach (OrdemDeServicoBO.LavouraAlvoBO lavoura in this.Lavouras)
                lavoura.IdOrdemDeServico = this.Id;
            foreach (OrdemDeServicoBO.InsumoBO insumo in this.Insumos)
                insumo.IdOrdemDeServico = this.Id;
        }

        /// <summary>
        /// Assembles the balance from the in-memory inputs plus a repository query for the
        /// movements. Quantities and values are net of returns: planned 100, taken 40, returned 10,
        /// value taken 400 and returned 100 give Quantidade 100, QuantidadeRetirada 30 and
        /// ValorTotal 300. Each input loads its ItemDeEstoque and unit.
        /// </summary>
        private BalancoDeOrdemDeServicoDTO consultaBalanco()
        {
            BalancoDeOrdemDeServicoDTO balanco = new BalancoDeOrdemDeServicoDTO()
            {
                IdOrdemDeServico = this.Id,
                AreaTotal = this.AreaTotal,
                NomesDoTalhoes = this.NomesDosTalhoes,
                NomesDosOperadores = this.NomesDosOperadores,
                Itens = new List<BalancoDeOrdemDeServicoDTO.Item>()
            };
            foreach (OrdemDeServicoBO.InsumoBO insumo in this.Insumos)
            {
                BalancoDeOrdemDeServicoDTO.Item item = new BalancoDeOrdemDeServicoDTO.Item()
                {
                    AbreviaturaDaUnidadeDeMedida = insumo.ItemDeEstoque.Unidade.Abreviatura,
                    IdItemDeEstoque = insumo.IdItemDeEstoque,
                    NomeDoItemDeEstoque = insumo.ItemDeEstoque.Nome,
                    Quantidade = insumo.QuantidadeTotal,
                    QuantidadeRetirada = insumo.QuantidadeRetirada - insumo.QuantidadeDevolvida,
                    ValorTotal = insumo.ValorRetirado - insumo.ValorDevolvido
                };
                balanco.Itens.Add(item);
            }
            balanco.Movimentos = this.repositorio.MovimentosDeEstoque.ListaMovimentosDeOrdemDeServico(this.Id);
            return balanco;
        }

        /// <summary>
        /// Handler for another object's PropertyChanged. On "Id" it reads the sender's Id by
        /// reflection, stores it and pushes it to fields and inputs; on "TimeStamp" it copies the
        /// sender's TimeStamp; other names are ignored. Any sender with public Id (int) and
        /// TimeStamp (byte[]) properties fits.
        /// </summary>
        public void EntityChanged(object sender, PropertyChangedEventArgs e)
        {
            string name = e.PropertyName;
            if (!(name == "Id"))
            {
                if (!(name == "TimeStamp"))
                    return;
                this.TimeStamp = (byte[])sender.GetType().GetProperty("TimeStamp").GetValue(sender, (object[])null);
            }
            else
            {
                this.Id = (int)sender.GetType().GetProperty("Id").GetValue(sender, (object[])null);
                this.propagaId();
            }
        }

        /// <summary>
        /// One field targeted by the order, with the area it takes in this order; Lavoura loads the
        /// field record on first read and throws if it is missing.
        /// </summary>
        public class LavouraAlvoBO : BasicBO
        {
            private int idOrdemDeServico;
            private int sequencia;
            private int idLavoura;
            private decimal area;
            private LavouraBO lavoura;

            public int IdOrdemDeServico
            {
                get
                {
                    return this.idOrdemDeServico;
                }
                set
                {
                    if (this.idOrdemDeServico == value)
                        return;
                    this.idOrdemDeServico = value;
                    this.Changed(JrProperties.IdOrdemDeServico);
                }
            }

            public int Sequencia
            {
                get
                {
                    return this.sequencia;
                }
                set
                {
                    if (this.sequencia == value)
                        return;
                    this.sequencia = value;
                    this.Changed(JrProperties.Sequencia);
                }
            }

            public int IdLavoura
            {
                get
                {
                    return this.idLavoura;
                }
                set
                {
                    if (this.idLavoura == value)
                        return;
                    this.idLavoura = value;
                    this.Changed(JrProperties.Lavoura);
                    this.Changed(JrProperties.IdLavoura);
                }
            }

            /// <summary>
            /// This per-order area drives every proportional split: the order's Area sums it, and
            /// each share divides it by the order total.
            /// </summary>
            public decimal Area
            {
                get
                {
                    return this.area;
                }
                set
                {
                    if (decimal.Equals(this.area, value))
                        return;
                    this.area = value;
                    this.Changed(JrProperties.Area);
                }
            }

            public LavouraBO Lavoura
            {
                get
                {
                    if (this.lavoura != null)
                        return this.lavoura;
                    this.lavoura = this.repositorio.Lavouras.Consulta(this.IdLavoura);
                    if (this.lavoura == null)
                        throw new Exception("Lavoura não encontrada!");
                    this.lavoura.Repositorio = this.repositorio;
                    return this.lavoura;
                }
            }

            /// <summary>
            /// Subscribed by the order's Adiciona methods. An "Id" notification copies the order's
            /// Id into IdOrdemDeServico and a "Repositorio" notification takes the order's
            /// repository; the sender is expected to be an OrdemDeServicoBO. The other nested
            /// classes carry the same handler.
            /// </summary>
            public void OrdemChanged(object sender, PropertyChangedEventArgs e)
            {
                string name = e.PropertyName;
                if (!(name == "Id"))
                {
                    if (!(name == "Repositorio"))
                        return;
                    this.repositorio = (sender as OrdemDeServicoBO).Repositorio;
                }
                else
                    this.IdOrdemDeServico = (sender as OrdemDeServicoBO).Id;
            }

            /// <summary>
            /// Same reflection copy of Id and TimeStamp as the order's EntityChanged, without any
            /// propagation.
            /// </summary>
            public void EntityChanged(object sender, PropertyChangedEventArgs e)
            {
                string name = e.PropertyName;
                if (!(name == "Id"))
                {
                    if (!(name == "TimeStamp"))
                        return;
                    this.TimeStamp = (byte[])sender.GetType().GetProperty("TimeStamp").GetValue(sender, (object[])null);
                }
                else
                    this.Id = (int)sender.GetType().GetProperty("Id").GetValue(sender, (object[])null);
            }
        }

        /// <summary>
        /// One input planned for the order, with its dose and planned total plus running counters
        /// of quantities and values taken out and returned.
        /// </summary>
        public class InsumoBO : BasicBO
        {
            private int idOrdemDeServico;
            private int idItemDeEstoque;
            private string nomeDoAlvoBiologico;
            private decimal dose;
            private decimal quantidadeTotal;
            private decimal dosePorTanque;
            private decimal quantidadeRetirada;
            private decimal quantidadeDevolvida;
            private decimal valorRetirado;
            private decimal valorDevolvido;
            private short sequencia;
            private ItemDeEstoqueBO itemDeEstoque;

            public int IdOrdemDeServico
            {
                get
                {
                    return this.idOrdemDeServico;
                }
                set
                {
                    if (this.idOrdemDeServico == value)
                        return;
                    this.idOrdemDeServico = value;
                    this.Changed(JrProperties.IdOrdemDeServico);
                }
            }

            public int IdItemDeEstoque
            {
                get
                {
                    return this.idItemDeEstoque;
                }
                set
                {
                    if (this.idItemDeEstoque == value)
                        return;
                    this.idItemDeEstoque = value;
                    this.Changed(JrProperties.ItemDeEstoque);
                    this.Changed(JrProperties.IdItemDeEstoque);
                }
            }

            public string NomeDoAlvoBiologico
            {
                get
                {
                    return this.nomeDoAlvoBiologico;
                }
                set
                {
                    if (string.Equals(this.nomeDoAlvoBiologico, value, StringComparison.Ordinal))
                        return;
                    this.nomeDoAlvoBiologico = value;
                    this.Changed(JrProperties.NomeDoAlvoBiologico);
                }
            }

            public decimal Dose
            {
                get
                {
                    return this.dose;
                }
                set
                {
                    if (decimal.Equals(this.dose, value))
                        return;
                    this.dose = value;
                    this.Changed(JrProperties.Dose);
                }
            }

            public decimal QuantidadeTotal
            {
                get
                {
                    return this.quantidadeTotal;
                }
                set
                {
                    if (decimal.Equals(this.quantidadeTotal, value))
                        return;
                    this.quantidadeTotal = value;
                    // Changing the planned total, the withdrawn or the returned quantity also
                    // reports SaldoARetirar, which is derived from those three.
                    this.Changed(JrProperties.SaldoARetirar);
                    this.Changed(JrProperties.QuantidadeTotal);
                }
            }

            public decimal DosePorTanque
            {
                get
                {
                    return this.dosePorTanque;
                }
                set
                {
                    if (decimal.Equals(this.dosePorTanque, value))
                        return;
                    this.dosePorTanque = value;
                    this.Changed(JrProperties.DosePorTanque);
                }
            }

            public decimal QuantidadeRetirada
            {
                get
                {
                    return this.quantidadeRetirada;
                }
                set
                {
                    if (decimal.Equals(this.quantidadeRetirada, value))
                        return;
                    this.quantidadeRetirada = value;
                    this.Changed(JrProperties.SaldoARetirar);
                    this.Changed(JrProperties.QuantidadeRetirada);
                }
            }

            public decimal QuantidadeDevolvida
            {
                get
                {
                    return this.quantidadeDevolvida;
                }
                set
                {
                    if (decimal.Equals(this.quantidadeDevolvida, value))
                        return;
                    this.quantidadeDevolvida = value;
                    this.Changed(JrProperties.SaldoARetirar);
                    this.Changed(JrProperties.QuantidadeDevolvida);
                }
            }

            public decimal ValorRetirado
            {
                get
                {
                    return this.valorRetirado;
                }
                set
                {
                    if (decimal.Equals(this.valorRetirado, value))
                        return;
                    this.valorRetirado = value;
                    this.Changed(JrProperties.ValorRetirado);
                }
            }

            public decimal ValorDevolvido
            {
                get
                {
                    return this.valorDevolvido;
                }
                set
                {
                    if (decimal.Equals(this.valorDevolvido, value))
                        return;
                    this.valorDevolvido = value;
                    this.Changed(JrProperties.ValorDevolvido);
                }
            }

            public short Sequencia
            {
                get
                {
                    return this.sequencia;
                }
                set
                {
                    if (this.sequencia == value)
                        return;
                    this.sequencia = value;
                    this.Changed(JrProperties.Sequencia);
                }
            }

            /// <summary>
            /// Planned minus net withdrawn: 100 planned, 40 taken and 10 returned leave 70. It goes
            /// negative when more was taken than planned, which the withdrawal tolerance allows.
            /// </summary>
            public decimal SaldoARetirar
            {
                get
                {
                    return this.QuantidadeTotal - this.QuantidadeRetirada + this.QuantidadeDevolvida;
                }
            }

            /// <summary>
            /// Loaded on first read and cached; a missing record throws. A repository the loaded
            /// item already carries is kept, and only an item without one receives this input's.
            /// </summary>
            public ItemDeEstoqueBO ItemDeEstoque
            {
                get
                {
                    if (this.itemDeEstoque != null)
                        return this.itemDeEstoque;
                    this.itemDeEstoque = this.repositorio.ItensDeEstoque.Consulta(this.IdItemDeEstoque);
                    if (this.itemDeEstoque == null)
                        throw new Exception(string.Format("Item de estoque {0} não encontrado!", this.IdItemDeEstoque));
                    this.itemDeEstoque.Repositorio = this.itemDeEstoque.Repositorio ?? this.repositorio;
                    return this.itemDeEstoque;
                }
            }

            public void OrdemChanged(object sender, PropertyChangedEventArgs e)
            {
                string name = e.PropertyName;
                if (!(name == "Id"))
                {
                    if (!(name == "Repositorio"))
                        return;
                    this.repositorio = (sender as OrdemDeServicoBO).Repositorio;
                }
                else
                    this.IdOrdemDeServico = (sender as OrdemDeServicoBO).Id;
            }

            public void EntityChanged(object sender, PropertyChangedEventArgs e)
            {
                string name = e.PropertyName;
                if (!(name == "Id"))
                {
                    if (!(name == "TimeStamp"))
                        return;
                    this.TimeStamp = (byte[])sender.GetType().GetProperty("TimeStamp").GetValue(sender, (object[])null);
                }
                else
                    this.Id = (int)sender.GetType().GetProperty("Id").GetValue(sender, (object[])null);
            }
        }

        /// <summary>
        /// Link between the order and a fixed asset item; Atualiza matches these rows by
        /// IdItemDeImobilizado.
        /// </summary>
        public class MaquinaBO : BasicBO
        {
            private int idOrdemDeServico;
            private int idItemDeImobilizado;

            public int IdOrdemDeServico
            {
                get
                {
                    return this.idOrdemDeServico;
                }
                set
                {
                    if (this.idOrdemDeServico == value)
                        return;
                    this.idOrdemDeServico = value;
                    this.Changed(JrProperties.IdOrdemDeServico);
                }
            }

            public int IdItemDeImobilizado
            {
                get
                {
                    return this.idItemDeImobilizado;
                }
                set
                {
                    if (this.idItemDeImobilizado == value)
                        return;
                    this.idItemDeImobilizado = value;
                    this.Changed(JrProperties.IdItemDeImobilizado);
                }
            }

            public void OrdemChanged(object sender, PropertyChangedEventArgs e)
            {
                string name = e.PropertyName;
                if (!(name == "Id"))
                {
                    if (!(name == "Repositorio"))
                        return;
                    this.repositorio = (sender as OrdemDeServicoBO).Repositorio;
                }
                else
                    this.IdOrdemDeServico = (sender as OrdemDeServicoBO).Id;
            }

            public void EntityChanged(object sender, PropertyChangedEventArgs e)
            {
                string name = e.PropertyName;
                if (!(name == "Id"))
                {
                    if (!(name == "TimeStamp"))
                        return;
                    this.TimeStamp = (byte[])sender.GetType().GetProperty("TimeStamp").GetValue(sender, (object[])null);
                }
                else
                    this.Id = (int)sender.GetType().GetProperty("Id").GetValue(sender, (object[])null);
            }
        }

        /// <summary>
        /// Link between the order and an operator record. The cached record needs the full name
        /// Domain.ControleAgricola.OperadorBO, because inside OrdemDeServicoBO the short name
        /// resolves to this nested class.
        /// </summary>
        public class OperadorBO : BasicBO
        {
            private int idOrdemDeServico;
            private int idOperador;
            private Domain.ControleAgricola.OperadorBO cadastroDoOperador;

            public int IdOrdemDeServico
            {
                get
                {
                    return this.idOrdemDeServico;
                }
                set
                {
                    if (this.idOrdemDeServico == value)
                        return;
                    this.idOrdemDeServico = value;
                    this.Changed(JrProperties.IdOrdemDeServico);
                }
            }

            public int IdOperador
            {
                get
                {
                    return this.idOperador;
                }
                set
                {
                    if (this.idOperador == value)
                        return;
                    this.idOperador = value;
                    this.Changed(JrProperties.CadastroDoOperador);
                    this.Changed(JrProperties.IdOperador);
                    this.cadastroDoOperador = null;
                }
            }

            /// <summary>
            /// Reads through the public Repositorio property rather than the field; the IdOperador
            /// setter drops the cache, so a new operator id loads again.
            /// </summary>
            public Domain.ControleAgricola.OperadorBO CadastroDoOperador
            {
                get
                {
                    if (this.cadastroDoOperador != null)
                        return this.cadastroDoOperador;
                    this.cadastroDoOperador = this.Repositorio.Operadores.ConsultaOperador(this.idOperador);
                    if (this.cadastroDoOperador == null)
                        throw new Exception(string.Format("OperadorEntity {0} não encontrado!", this.idOperador));
                    this.cadastroDoOperador.Repositorio = this.Repositorio;
                    return this.cadastroDoOperador;
                }
            }

            public void OrdemChanged(object sender, PropertyChangedEventArgs e)
            {
                string name = e.PropertyName;
                if (!(name == "Id"))
                {
                    if (!(name == "Repositorio"))
                        return;
                    this.repositorio = (sender as OrdemDeServicoBO).Repositorio;
                }
                else
                    this.IdOrdemDeServico = (sender as OrdemDeServicoBO).Id;
            }

            public void EntityChanged(object sender, PropertyChangedEventArgs e)
            {
                string name = e.PropertyName;
                if (!(name == "Id"))
                {
                    if (!(name == "TimeStamp"))
                        return;
                    this.TimeStamp = (byte[])sender.GetType().GetProperty("TimeStamp").GetValue(sender, (object[])null);
                }
                else
                    this.Id = (int)sender.GetType().GetProperty("Id").GetValue(sender, (object[])null);
            }
        }

        /// <summary>
        /// A time entry for the order: period, field, operator, machine and implements, hour meter,
        /// work done, fuel and weather readings. It validates meter readings and books fuel use
        /// into a stock card and an accounting entry.
        /// </summary>
        public class ApontamentoBO : BasicBO
        {
            private int idOrdemDeServico;
            private DateTime? dataEHoraInicio;
            private DateTime? dataEHoraTermino;
            private int? idLavoura;
            private int? idOperador;
            private int? idMaquina;
            private int? idImplemento1;
            private int? idImplemento2;
            private decimal? horimetroInicial;
            private decimal? horimetroFinal;
            private decimal? horasTrabalhadas;
            private decimal? areaRealizada;
            private decimal? percentagemRealizada;
            private int? idCombustivel;
            private int? idLocalDeAbastecimento;
            private decimal? quantidadeDeCombustivel;
            private string observacoes;
            private decimal? umidadeRelativa;
            private decimal? temperatura;
            private decimal? velocidadeDoVento;
            /// <summary>
            /// Caches behind MaquinaDoApontamento and Combustivel; the IdMaquina and IdCombustivel
            /// setters clear them.
            /// </summary>
            private ItemDeImobilizadoBO maquinaDoApontamento;
            private ItemDeEstoqueBO combustivel;

            public int IdOrdemDeServico
            {
                get
                {
                    return this.idOrdemDeServico;
                }
                set
                {
                    if (this.idOrdemDeServico == value)
                        return;
                    this.idOrdemDeServico = value;
                    this.Changed(JrProperties.IdOrdemDeServico);
                }
            }

            public DateTime? DataEHoraInicio
            {
                get
                {
                    return this.dataEHoraInicio;
                }
                set
                {
                    if (Nullable<DateTime>.Equals(this.dataEHoraInicio, value))
                        return;
                    this.dataEHoraInicio = value;
                    this.Changed(JrProperties.DataEHoraInicio);
                }
            }

            public DateTime? DataEHoraTermino
            {
                get
                {
                    return this.dataEHoraTermino;
                }
                set
                {
                    if (Nullable<DateTime>.Equals(this.dataEHoraTermino, value))
                        return;
                    this.dataEHoraTermino = value;
                    this.Changed(JrProperties.DataEHoraTermino);
                }
            }

            public int? IdLavoura
            {
                get
                {
                    return this.idLavoura;
                }
                set
                {
                    if (Nullable<int>.Equals(this.idLavoura, value))
                        return;
                    this.idLavoura = value;
                    this.Changed(JrProperties.IdLavoura);
                }
            }

            public int? IdOperador
            {
                get
                {
                    return this.idOperador;
                }
                set
                {
                    if (Nullable<int>.Equals(this.idOperador, value))
                        return;
                    this.idOperador = value;
                    this.Changed(JrProperties.IdOperador);
                }
            }

            public int? IdMaquina
            {
                get
                {
                    return this.idMaquina;
                }
                set
                {
                    if (Nullable<int>.Equals(this.idMaquina, value))
                        return;
                    this.idMaquina = value;
                    this.Changed(JrProperties.MaquinaDoApontamento);
                    this.Changed(JrProperties.IdMaquina);
                    this.maquinaDoApontamento = null;
                }
            }

            public int? IdImplemento1
            {
                get
                {
                    return this.idImplemento1;
                }
                set
                {
                    if (Nullable<int>.Equals(this.idImplemento1, value))
                        return;
                    this.idImplemento1 = value;
                    this.Changed(JrProperties.IdImplemento1);
                }
            }

            public int? IdImplemento2
            {
                get
                {
                    return this.idImplemento2;
                }
                set
                {
                    if (Nullable<int>.Equals(this.idImplemento2, value))
                        return;
                    this.idImplemento2 = value;
                    this.Changed(JrProperties.IdImplemento2);
                }
            }

            public decimal? HorimetroInicial
            {
                get
                {
                    return this.horimetroInicial;
                }
                set
                {
                    if (Nullable<decimal>.Equals(this.horimetroInicial, value))
                        return;
                    this.horimetroInicial = value;
                    this.Changed(JrProperties.HorimetroInicial);
                }
            }

            public decimal? HorimetroFinal
            {
                get
                {
                    return this.horimetroFinal;
                }
                set
                {
                    if (Nullable<decimal>.Equals(this.horimetroFinal, value))
                        return;
                    this.horimetroFinal = value;
                    this.Changed(JrProperties.HorimetroFinal);
                }
            }

            public decimal? HorasTrabalhadas
            {
                get
                {
                    return this.horasTrabalhadas;
                }
                set
                {
                    if (Nullable<decimal>.Equals(this.horasTrabalhadas, value))
                        return;
                    this.horasTrabalhadas = value;
                    this.Changed(JrProperties.HorasTrabalhadas);
                }
            }

            public decimal? AreaRealizada
            {
                get
                {
                    return this.areaRealizada;
                }
                set
                {
                    if (Nullable<decimal>.Equals(this.areaRealizada, value))
                        return;
                    this.areaRealizada = value;
                    this.Changed(JrProperties.AreaRealizada);
                }
            }

            public decimal? PercentagemRealizada
            {
                get
                {
                    return this.percentagemRealizada;
                }
                set
                {
                    if (Nullable<decimal>.Equals(this.percentagemRealizada, value))
                        return;
                    this.percentagemRealizada = value;
                    this.Changed(JrProperties.PercentagemRealizada);
                }
            }

            public int? IdCombustivel
            {
                get
                {
                    return this.idCombustivel;
                }
                set
                {
                    if (Nullable<int>.Equals(this.idCombustivel, value))
                        return;
                    this.idCombustivel = value;
                    this.Changed(JrProperties.Combustivel);
                    this.Changed(JrProperties.IdCombustivel);
                    this.combustivel = null;
                }
            }

            public int? IdLocalDeAbastecimento
            {
                get
                {
                    return this.idLocalDeAbastecimento;
                }
                set
                {
                    if (Nullable<int>.Equals(this.idLocalDeAbastecimento, value))
                        return;
                    this.idLocalDeAbastecimento = value;
                    this.Changed(JrProperties.IdLocalDeAbastecimento);
                }
            }

            public decimal? QuantidadeDeCombustivel
            {
                get
                {
                    return this.quantidadeDeCombustivel;
                }
                set
                {
                    if (Nullable<decimal>.Equals(this.quantidadeDeCombustivel, value))
                        return;
                    this.quantidadeDeCombustivel = value;
                    this.Changed(JrProperties.QuantidadeDeCombustivel);
                }
            }

            public string Observacoes
            {
                get
                {
                    return this.observacoes;
                }
                set
                {
                    if (string.Equals(this.observacoes, value, StringComparison.Ordinal))
                        return;
                    this.observacoes = value;
                    this.Changed(JrProperties.Observacoes);
                }
            }

            public decimal? UmidadeRelativa
            {
                get
                {
                    return this.umidadeRelativa;
                }
                set
                {
                    if (Nullable<decimal>.Equals(this.umidadeRelativa, value))
                        return;
                    this.umidadeRelativa = value;
                    this.Changed(JrProperties.UmidadeRelativa);
                }
            }

            public decimal? Temperatura
            {
                get
                {
                    return this.temperatura;
                }
                set
                {
                    if (Nullable<decimal>.Equals(this.temperatura, value))
                        return;
                    this.temperatura = value;
                    this.Changed(JrProperties.Temperatura);
                }
            }

            public decimal? VelocidadeDoVento
            {
                get
                {
                    return this.velocidadeDoVento;
                }
                set
                {
                    if (Nullable<decimal>.Equals(this.velocidadeDoVento, value))
                        return;
                    this.velocidadeDoVento = value;
                    this.Changed(JrProperties.VelocidadeDoVento);
                }
            }

            /// <summary>
            /// No machine id gives null. With an id, a missing repository or a missing record
            /// throws; a found machine is cached and keeps a repository it already has.
            /// </summary>
            public ItemDeImobilizadoBO MaquinaDoApontamento
            {
                get
                {
                    if (this.maquinaDoApontamento != null)
                        return this.maquinaDoApontamento;
                    if (!this.idMaquina.HasValue)
                        return null;
                    if (this.repositorio == null)
                        throw new Exception("Sem acesso ao repositório!");
                    this.maquinaDoApontamento = this.repositorio.ItensDoImobilizado.Consulta(this.idMaquina.Value);
                    if (this.maquinaDoApontamento == null)
                        throw new Exception(string.Format("Máquina {0} não encontrada!", this.idMaquina.Value));
                    this.maquinaDoApontamento.Repositorio = this.maquinaDoApontamento.Repositorio ?? this.repositorio;
                    return this.maquinaDoApontamento;
                }
            }

            /// <summary>
            /// Same rules as MaquinaDoApontamento for the fuel's stock item.
            /// ContabilizaConsumoDeCombustivel relies on this getter to fill the combustivel field.
            /// </summary>
            public ItemDeEstoqueBO Combustivel
            {
                get
                {
                    if (this.combustivel != null)
                        return this.combustivel;
                    if (!this.idCombustivel.HasValue)
                        return null;
                    if (this.repositorio == null)
                        throw new Exception("Sem acesso ao repositório!");
                    this.combustivel = this.repositorio.ItensDeEstoque.Consulta(this.idCombustivel.Value);
                    if (this.combustivel == null)
                        throw new Exception(string.Format("Combustível {0} não encontrado!", this.idCombustivel.Value));
                    this.combustivel.Repositorio = this.combustivel.Repositorio ?? this.repositorio;
                    return this.combustivel;
                }
            }

            /// <summary>
            /// Queried from the repository on every read, filtered by the transaction name and this
            /// entry's Id; the result is not cached.
            /// </summary>
            public List<TransacaoRealizadaBO> Logs
            {
                get
                {
                    return this.repositorio.TransacoesRealizadas.ListaTransacoes("APONTAMENTOS EM ORDENS DE SERVIÇOS", this.Id);
                }
            }

            /// <summary>
            /// First log whose Transacao is "INCLUSÃO", or null; each read repeats the Logs query.
            /// </summary>
            public TransacaoRealizadaBO LogDaInclusao
            {
                get
                {
                    return this.Logs.FirstOrDefault(l => l.Transacao == "INCLUSÃO");
                }
            }

            /// <summary>
            /// Copies every editable field from the DTO, TimeStamp and weather readings included.
            /// </summary>
            public void Atualiza(ApontamentoDeOrdemDeServicoDTO apontamentoDTO)
            {
                this.AreaRealizada = apontamentoDTO.AreaRealizada;
                this.DataEHoraInicio = apontamentoDTO.DataEHoraInicio;
                this.DataEHoraTermino = apontamentoDTO.DataEHoraTermino;
                this.HorasTrabalhadas = apontamentoDTO.HorasTrabalhadas;
                this.HorimetroFinal = apontamentoDTO.HorimetroFinal;
                this.HorimetroInicial = apontamentoDTO.HorimetroInicial;
                this.IdCombustivel = apontamentoDTO.IdCombustivel;
                this.IdImplemento1 = apontamentoDTO.IdImplemento1;
                this.IdImplemento2 = apontamentoDTO.IdImplemento2;
                this.IdLavoura = apontamentoDTO.IdLavoura;
                this.IdLocalDeAbastecimento = apontamentoDTO.IdLocalDeAbastecimento;
                this.IdMaquina = apontamentoDTO.IdMaquina;
                this.IdOperador = apontamentoDTO.IdOperador;
                this.IdOrdemDeServico = apontamentoDTO.IdOrdemDeServico;
                this.Observacoes = apontamentoDTO.Observacoes;
                this.PercentagemRealizada = apontamentoDTO.PercentagemRealizada;
                this.QuantidadeDeCombustivel = apontamentoDTO.QuantidadeDeCombustivel;
                this.Temperatura = apontamentoDTO.Temperatura;
                this.TimeStamp = apontamentoDTO.TimeStamp;
                this.UmidadeRelativa = apontamentoDTO.UmidadeRelativa;
                this.VelocidadeDoVento = apontamentoDTO.VelocidadeDoVento;
            }

            /// <summary>
            /// Variant for the ApontamentoDeOrdemDeServicoAtualizado event type: the order id comes
            /// from IdOrdem, and Temperatura, UmidadeRelativa, VelocidadeDoVento and TimeStamp are
            /// left as they were.
            /// </summary>
            public void Atualiza(ApontamentoDeOrdemDeServicoAtualizado apontamentoDTO)
            {
                this.AreaRealizada = apontamentoDTO.AreaRealizada;
                this.DataEHoraInicio = apontamentoDTO.DataEHoraInicio;
                this.DataEHoraTermino = apontamentoDTO.DataEHoraTermino;
                this.HorasTrabalhadas = apontamentoDTO.HorasTrabalhadas;
                this.HorimetroFinal = apontamentoDTO.HorimetroFinal;
                this.HorimetroInicial = apontamentoDTO.HorimetroInicial;
                this.IdCombustivel = apontamentoDTO.IdCombustivel;
                this.IdImplemento1 = apontamentoDTO.IdImplemento1;
                this.IdImplemento2 = apontamentoDTO.IdImplemento2;
                this.IdLavoura = apontamentoDTO.IdLavoura;
                this.IdLocalDeAbastecimento = apontamentoDTO.IdLocalDeAbastecimento;
                this.IdMaquina = apontamentoDTO.IdMaquina;
                this.IdOperador = apontamentoDTO.IdOperador;
                this.IdOrdemDeServico = apontamentoDTO.IdOrdem;
                this.Observacoes = apontamentoDTO.Observacoes;
                this.PercentagemRealizada = apontamentoDTO.PercentagemRealizada;
                this.QuantidadeDeCombustivel = apontamentoDTO.QuantidadeDeCombustivel;
            }

            public void Valida()
            {
                StringBuilder stringBuilder = new StringBuilder();
                // The meter check applies only when fuel was recorded and the
                // HORIMETRO_OBRIGATORIO_ABASTECIMENTOS parameter is on; a null quantity compares
                // as not greater than zero and skips it.
                if (this.QuantidadeDeCombustivel > 0.0M && this.repositorio.ParametrosDeSistema.ValorDeParametroAsBool("HORIMETRO_OBRIGATORIO_ABASTECIMENTOS"))
                {
                    if (!this.HorimetroFinal.HasValue)
                    {
                        stringBuilder.AppendLine("Leitura do horímetro/odômetro não informada!");
                    }
                    else
                    {
                        // IdMaquina and DataEHoraTermino must have values here, since
                        // Nullable.Value throws InvalidOperationException when empty. Without a
                        // history record the reading is accepted; an exception from
                        // historico.Valida becomes a line of the collected message.
                        HistoricoDeHorimetroOdometroBO historico = this.repositorio.HistoricosDeHorimetrosOdometros.ConsultaHistorico(this.IdMaquina.Value);
                        if (historico != null)
                        {
                            try
                            {
                                historico.Valida(this.DataEHoraTermino.Value, this.HorimetroFinal.Value);
                            }
                            catch (Exception ex)
                            {
                                stringBuilder.AppendLine(ex.Message);
                            }
                        }
                    }
                }
                if (stringBuilder.Length > 0)
                    throw new Exception(stringBuilder.ToString());
            }

            /// <summary>
            /// Creates or updates the line of the given stock card that belongs to this entry,
            /// found by origin "Apontamento de OS" and this Id, then recalculates the card and
            /// returns the events it produced.
            /// </summary>
            public List<EventoBO> BaixaEstoqueDeCombustivel(FichaDeEstoqueBO fichaDeEstoque)
            {
                FichaDeEstoqueBO.Item itemDaFicha = fichaDeEstoque.RecuperaItem("Apontamento de OS", this.Id);
                if (itemDaFicha == null)
                {
                    // A line is created only on the first call; later calls update that same line,
                    // so posting an entry again replaces its quantity instead of adding another
                    // outgoing line.
                    itemDaFicha = new FichaDeEstoqueBO.Item()
                    {
                        IdItemDeEstoque = this.IdCombustivel.Value,
                        IdOrigem = this.Id,
                        IdUnidadeDeMedida = fichaDeEstoque.ItemDeEstoque.IdUnidade,
                        IdUnidadeDeVolume = fichaDeEstoque.ItemDeEstoque.IdUnidade,
                        Multiplo = 1.0M,
                        Natureza = "SAIDA",
                        NumeroDeVolumes = 1.0M,
                        NumeroDocumento = string.Format("OS {0}", this.IdOrdemDeServico),
                        Origem = "Apontamento de OS",
                        Repositorio = this.repositorio
                    };
                    fichaDeEstoque.Itens.Add(itemDaFicha);
                }
                itemDaFicha.DataEHora = DateTime.Now;
                itemDaFicha.DataReferencia = this.DataEHoraTermino.Value.Date;
                // The explicit cast throws InvalidOperationException if QuantidadeDeCombustivel is
                // null, and DataEHoraTermino must be set for the reference date above.
                itemDaFicha.QuantidadeMovimento = (decimal)this.QuantidadeDeCombustivel;
                itemDaFicha.Historico = string.Format("ABASTECIMENTO DE {0} CFME OS {1}", this.MaquinaDoApontamento.Descricao, this.IdOrdemDeServico);
                itemDaFicha.IdUsuario = this.UsuarioDaSessao.Id;
                StringBuilder stringBuilder = new StringBuilder();
                List<EventoBO> eventos = new List<EventoBO>();
                // An exception from Recalcula is rethrown as a plain Exception carrying only its
                // message.
                try
                {
                    List<EventoBO> eventosRecalculados = fichaDeEstoque.Recalcula();
                    if (eventosRecalculados.Any())
                        eventos.AddRange(eventosRecalculados);
                }
                catch (Exception ex)
                {
                    stringBuilder.AppendLine(ex.Message);
                }
                if (stringBuilder.Length > 0)
                    throw new Exception(stringBuilder.ToString());
                return eventos;
            }

            /// <summary>
            /// Builds the fuel consumption entry: the fuel's stock group account is credited with
            /// the whole value and its cost account debited per field of the order by area share.
            /// </summary>
            public LancamentoContabilBO ContabilizaConsumoDeCombustivel(decimal valorDoCombustivel)
            {
                // The first read of Combustivel fills the combustivel field, which the message and
                // the debit partidas below read directly.
                if (!this.Combustivel.GrupoDeEstoque.IdCustoDespesa.HasValue)
                    throw new Exception("Conta de custos do grupo de estoque " + this.combustivel.GrupoDeEstoque.Nome + " não parametrizada!");
                // The order is loaded again from the repository by IdOrdemDeServico; its first
                // field supplies the company and its AreaTotal the shares.
                OrdemDeServicoBO ordemDeServico = this.repositorio.OrdensDeServicos.ConsultaOrdem(this.IdOrdemDeServico);
                ordemDeServico.Repositorio = this.repositorio;
                LancamentoContabilBO lancamentoExistente = this.repositorio.LancamentosContabeis.Consulta("Apontamento de OS", this.Id);
                LancamentoContabilBO lancamento = new LancamentoContabilBO();
                lancamento.DataReferencia = new DateTime?(this.DataEHoraTermino.Value.Date);
                lancamento.Historico = string.Format("ABASTECIMENTO DE {0} CFME OS {1}", this.MaquinaDoApontamento.Descricao, this.IdOrdemDeServico);
                // Reuses the Id of an entry already recorded with origin "Apontamento de OS" for
                // this time entry, or 0 when there is none.
                lancamento.Id = lancamentoExistente != null ? lancamentoExistente.Id : 0;
                lancamento.IdAnoAgricola = ordemDeServico.IdAnoAgricola;
                lancamento.IdEmpresa = ordemDeServico.Lavouras.First().Lavoura.IdEmpresa;
                lancamento.IdOrigem = this.Id;
                lancamento.NumeroDocumento = string.Format("OS {0}", this.IdOrdemDeServico);
                lancamento.Origem = "Apontamento de OS";
                lancamento.Repositorio = this.repositorio;
                lancamento.Valor = new Decimal?(valorDoCombustivel);
                LancamentoContabilBO.Partida credito = new LancamentoContabilBO.Partida()
                {
                    IdContaContabil = this.Combustivel.GrupoDeEstoque.IdContaContabil,
                    ValorCredito = new Decimal?(valorDoCombustivel)
                };
                lancamento.AdicionaPartida(credito);
                foreach (OrdemDeServicoBO.LavouraAlvoBO lavoura in ordemDeServico.Lavouras)
                {
                    // With AreaTotal 0 every field gets share 1. Otherwise shares are area over
                    // total: 40 of 160 ha on 200.00 of fuel give a debit of 50.00 and a quarter of
                    // the litres.
                    Decimal participacao = ordemDeServico.AreaTotal == 0.0M ? 1M : lavoura.Area / ordemDeServico.AreaTotal;
                    LancamentoContabilBO.Partida debito = new LancamentoContabilBO.Partida()
                    {
                        IdCentroDeCustos = new int?(lavoura.Lavoura.IdCentroDeCusto),
                        IdUnidadeDeNegocios = lavoura.Lavoura.CentroDeCusto.IdUnidade,
                        IdContaContabil = this.combustivel.GrupoDeEstoque.IdCustoDespesa.Value,
                        Quantidade = Decimal.Round(this.QuantidadeDeCombustivel.Value * participacao, 2),
                        ValorDebito = new Decimal?(Decimal.Round(valorDoCombustivel * participacao, 2))
                    };
                    lancamento.AdicionaPartida(debito);
                }
                lancamento.AjustaDebitos(valorDoCombustivel);
                return lancamento;
            }

            public void OrdemChanged(object sender, PropertyChangedEventArgs e)
            {
                string name = e.PropertyName;
                if (!(name == "Id"))
                {
                    if (!(name == "Repositorio"))
                        return;
                    this.repositorio = (sender as OrdemDeServicoBO).Repositorio;
                }
                else
                    this.IdOrdemDeServico = (sender as OrdemDeServicoBO).Id;
            }

            public void EntityChanged(object sender, PropertyChangedEventArgs e)
            {
                string name = e.PropertyName;
                if (!(name == "Id"))
                {
                    if (!(name == "TimeStamp"))
                        return;
                    this.TimeStamp = (byte[])sender.GetType().GetProperty("TimeStamp").GetValue(sender, (object[])null);
                }
                else
                    this.Id = (int)sender.GetType().GetProperty("Id").GetValue(sender, (object[])null);
            }
        }
    }
}
