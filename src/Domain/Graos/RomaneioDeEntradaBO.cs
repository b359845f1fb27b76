/*
 * Keeps one grain receipt record as a change-notifying business object and turns it into a stock
 * movement and accounting entries. Callers fill it from a RomaneioDeEntradaDTO through Atualiza,
 * which also rebuilds the nested Desconto list. Related objects are loaded lazily from the shared
 * repositorio and cached until their Id property changes: the stock item, storage location, field,
 * carrier, freight cost center and lot. GeraMovimentoDeEstoque prices the received weight from the
 * estimated crop cost, ContabilizaEntradaEmEstoque books that movement's value, and
 * ContabilizaFreteAPagar books the net freight owed to the carrier. Each Desconto listens to the
 * romaneio's PropertyChanged event to copy its Id and repository.
 */
using Infra.TypeExtension;
using DataTransfer.DTO;
using DataTransfer;
using Domain.Estoques;
using Domain.Financeiro;
using Domain.PlanejamentoAgricola;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Domain.ContabilidadeGerencial;
using static Domain.ContabilidadeGerencial.LancamentoContabilBO;

namespace Domain.Graos
{
    /// <summary>
    /// State is a flat set of change-guarded properties. Each setter returns early when the new
    /// value equals the stored one; otherwise it stores the value and calls OnPropertyChanged with
    /// the matching JSI name. Listeners such as Desconto.RomaneioChanged therefore hear only real
    /// changes, and repeated assignments of the same value, as in Atualiza, raise nothing.
    /// </summary>
    public class RomaneioDeEntradaBO : BasicBO
    {
        private int? idLote;
        /// <summary>
        /// Cached navigation objects for the Id properties below. The matching Id setter nulls the
        /// cache, and the getter reloads it from repositorio on the next read.
        /// </summary>
        private ItemDeEstoqueBO itemDeEstoque;
        private LocalDeArmazenagemBO localDeArmazenagem;
        private LavouraBO lavoura;
        private ClienteFornecedorBO transportadora;
        private CentroDeCustoBO centroDeCustoDoFrete;
        private MovimentoDeEstoqueDTO movimentosDeEstoque;
        private LoteDeEstoqueBO lote;
        /// <summary>
        /// Date and time of entry are kept in separate fields. Only DataDaEntrada.Date is used, as
        /// the reference date of both the stock movement and the accounting entries.
        /// </summary>
        private DateTime dataDaEntrada;
        private DateTime horaDaEntrada;
        private int idLocalDeArmazenagem;
        private int? idPesagem;
        private string placaDoVeiculo1;
        private string placaDoVeiculo2;
        private string nomeDoMotorista;
        private int idItemDeEstoque;
        private int idAnoAgricola;
        private string safra;
        private string tipoDeOrigem;
        private int? idLavoura;
        private int? idFazenda;
        private int? idProdutor;
        private int? numeroRomaneioOrigem;
        private string numeroNotaFiscalOrigem;
        private int? idTabelaDeClassificacao;
        private int idUsuario;
        private int? numeroDeContentores;
        private decimal? pesoPorContentor;
        /// <summary>
        /// Weights are whole numbers. PesoLimpoESeco is printed as Kg in the movement history, and
        /// GeraMovimentoDeEstoque uses either PesoLimpoESeco or PesoLiquido as the stock quantity.
        /// </summary>
        private int pesoBruto;
        private int tara;
        private int pesoLiquido;
        private int pesoDesconto;
        private int pesoLimpoESeco;
        private string observacoes;
        private decimal valorUnitario;
        private int? idTransportadora;
        private string numeroDoConhecimento;
        /// <summary>
        /// Freight figures are stored as given and none of them is computed in this class. Only
        /// ValorLiquidoFrete feeds the payable entry built by ContabilizaFreteAPagar.
        /// </summary>
        private int pesoBaseFrete;
        private decimal fretePorTonelada;
        private decimal valorBrutoFrete;
        private int pesoBaseDescontoFrete;
        private decimal precoReferenciaDescontoFrete;
        private decimal valorDescontoFrete;
        private decimal valorLiquidoFrete;
        private DateTime? dataFechamentoFrete;
        private int? idContaDebitoFrete;
        private int? idCentroDeCustoFrete;
        private int? idDeterminacaoDeUmidade;
        private int? pmsUmido;
        private int? pmsSeco;
        private bool declarouSojaIntacta;
        private decimal quantidadeDescartePreLimpeza;
        private decimal quantidadeDescarteDeColheita;
        private decimal quantidadeDescarteDeEmbalamento;
        private string numeroTesteSojaIntacta;
        private bool testeSojaIntactaPositivo;
        private int? idAutorizacaoDePagamentoDoFrete;

        /// <summary>
        /// Returns the base Id unchanged. Desconto.RomaneioChanged reacts to a change notification
        /// carrying this property's name.
        /// </summary>
        public override int Id => base.Id;
        public DateTime DataDaEntrada
        {
            get => dataDaEntrada;
            // DateTime.Equals compares ticks only, so a value that differs just in Kind counts as
            // equal and raises no notification.
            set { if (!dataDaEntrada.Equals(value)) { dataDaEntrada = value; OnPropertyChanged(JSI.DataDaEntrada); } }
        }
        public DateTime HoraDaEntrada
        {
            get => horaDaEntrada;
            set { if (!horaDaEntrada.Equals(value)) { horaDaEntrada = value; OnPropertyChanged(JSI.HoraDaEntrada); } }
        }
        public int IdLocalDeArmazenagem
        {
            get => idLocalDeArmazenagem;
            set
            {
                // Setting the same id keeps the cached location. A different id drops the cached
                // LocalDeArmazenagem and notifies both the object name and the id name, so
                // anything bound to the location re-reads it.
                if (idLocalDeArmazenagem == value) return;

                idLocalDeArmazenagem = value;
                localDeArmazenagem = null;
                OnPropertyChanged(JSI.LocalDeArmazenagem);
                OnPropertyChanged(JSI.IdLocalDeArmazenagem);
            }
        }
        public int? IdPesagem
        {
            get => idPesagem;
            // Nullable Equals treats two nulls as equal, so assigning null over null raises
            // nothing.
            set { if (!idPesagem.Equals(value)) { idPesagem = value; OnPropertyChanged(JSI.IdPesagem); } }
        }
        public string PlacaDoVeiculo1
        {
            get => placaDoVeiculo1;
            // Strings compare ordinally. A change in letter case therefore counts as a change,
            // while null over null does not.
            set { if (!string.Equals(placaDoVeiculo1, value, StringComparison.Ordinal)) { placaDoVeiculo1 = value; OnPropertyChanged(JSI.PlacaDoVeiculo1); } }
        }
        public string PlacaDoVeiculo2
        {
            get => placaDoVeiculo2;
            set { if (!string.Equals(placaDoVeiculo2, value, StringComparison.Ordinal)) { placaDoVeiculo2 = value; OnPropertyChanged(JSI.PlacaDoVeiculo2); } }
        }
        public string NomeDoMotorista
        {
            get => nomeDoMotorista;
            set { if (!string.Equals(nomeDoMotorista, value, StringComparison.Ordinal)) { nomeDoMotorista = value; OnPropertyChanged(JSI.NomeDoMotorista); } }
        }
        public int IdItemDeEstoque
        {
            get => idItemDeEstoque;
            set
            {
                if (idItemDeEstoque == value) return;

                idItemDeEstoque = value;
                itemDeEstoque = null;
                OnPropertyChanged(JSI.ItemDeEstoque);
                OnPropertyChanged(JSI.IdItemDeEstoque);
            }
        }
        public int? IdLote
        {
            get => idLote;
            set
            {
                // Lote is re-fetched after any change here. That includes a change to null, after
                // which the getter returns null without a lookup.
                if (idLote.Equals(value)) return;

                idLote = value;
                lote = null;
                OnPropertyChanged(JSI.Lote);
                OnPropertyChanged(JSI.IdLote);
            }
        }
        public int IdAnoAgricola
        {
            get => idAnoAgricola;
            set
            {
                if (idAnoAgricola == value) return;

                idAnoAgricola = value;
                OnPropertyChanged(JSI.IdAnoAgricola);
            }
        }
        public string Safra
        {
            get => safra;
            set { if (!string.Equals(safra, value, StringComparison.Ordinal)) { safra = value; OnPropertyChanged(JSI.Safra); } }
        }
        public string TipoDeOrigem
        {
            get => tipoDeOrigem;
            set { if (!string.Equals(tipoDeOrigem, value, StringComparison.Ordinal)) { tipoDeOrigem = value; OnPropertyChanged(JSI.TipoDeOrigem); } }
        }
        public int? IdLavoura
        {
            get => idLavoura;
            set { if (!idLavoura.Equals(value)) { idLavoura = value; lavoura = null; OnPropertyChanged(JSI.Lavoura); OnPropertyChanged(JSI.IdLavoura); } }
        }
        public int? IdFazenda
        {
            get => idFazenda;
            set { if (!idFazenda.Equals(value)) { idFazenda = value; OnPropertyChanged(JSI.IdFazenda); } }
        }
        public int? IdProdutor
        {
            get => idProdutor;
            set { if (!idProdutor.Equals(value)) { idProdutor = value; OnPropertyChanged(JSI.IdProdutor); } }
        }
        public int? NumeroRomaneioOrigem
        {
            get => numeroRomaneioOrigem;
            set { if (!numeroRomaneioOrigem.Equals(value)) { numeroRomaneioOrigem = value; OnPropertyChanged(JSI.NumeroRomaneioOrigem); } }
        }
        public string NumeroNotaFiscalOrigem
        {
            get => numeroNotaFiscalOrigem;
            set { if (!string.Equals(numeroNotaFiscalOrigem, value, StringComparison.Ordinal)) { numeroNotaFiscalOrigem = value; OnPropertyChanged(JSI.NumeroNotaFiscalOrigem); } }
        }
        public int? IdTabelaDeClassificacao
        {
            get => idTabelaDeClassificacao;
            set { if (!idTabelaDeClassificacao.Equals(value)) { idTabelaDeClassificacao = value; OnPropertyChanged(JSI.IdTabelaDeClassificacao); } }
        }
        public int IdUsuario
        {
            get => idUsuario;
            // Atualiza overwrites this with the session user's Id, not with a value from the DTO.
            set { if (idUsuario == value) return; idUsuario = value; OnPropertyChanged(JSI.IdUsuario); }
        }
        /// <summary>
        /// Container count and weight per container are stored as given; nothing in this class
        /// multiplies them into a weight.
        /// </summary>
        public int? NumeroDeContentores
        {
            get => numeroDeContentores;
            set { if (!numeroDeContentores.Equals(value)) { numeroDeContentores = value; OnPropertyChanged(JSI.NumeroDeContentores); } }
        }
        public decimal? PesoPorContentor
        {
            get => pesoPorContentor;
            set { if (!pesoPorContentor.Equals(value)) { pesoPorContentor = value; OnPropertyChanged(JSI.PesoPorContentor); } }
        }
        public int PesoBruto
        {
            get => pesoBruto;
            set { if (pesoBruto == value) return; pesoBruto = value; OnPropertyChanged(JSI.PesoBruto); }
        }
        public int Tara
        {
            get => tara;
            set { if (tara == value) return; tara = value; OnPropertyChanged(JSI.Tara); }
        }
        public int PesoLiquido
        {
            get => pesoLiquido;
            set { if (pesoLiquido == value) return; pesoLiquido = value; OnPropertyChanged(JSI.PesoLiquido); }
        }
        public int PesoDesconto
        {
            get => pesoDesconto;
            set { if (pesoDesconto == value) return; pesoDesconto = value; OnPropertyChanged(JSI.PesoDesconto); }
        }
        public int PesoLimpoESeco
        {
            get => pesoLimpoESeco;
            set { if (pesoLimpoESeco == value) return; pesoLimpoESeco = value; OnPropertyChanged(JSI.PesoLimpoESeco); }
        }
        public string Observacoes
        {
            get => observacoes;
            set { if (!string.Equals(observacoes, value, StringComparison.Ordinal)) { observacoes = value; OnPropertyChanged(JSI.Observacoes); } }
        }
        public decimal ValorUnitario
        {
            get => valorUnitario;
            // decimal.Equals ignores scale. With 1.5 stored, assigning 1.50 counts as no change:
            // it raises nothing and keeps the old scale.
            set { if (!valorUnitario.Equals(value)) { valorUnitario = value; OnPropertyChanged(JSI.ValorUnitario); } }
        }
        public int? IdTransportadora
        {
            get => idTransportadora;
            set { if (!idTransportadora.Equals(value)) { idTransportadora = value; transportadora = null; OnPropertyChanged(JSI.Transportadora); OnPropertyChanged(JSI.IdTransportadora); } }
        }
        public string NumeroDoConhecimento
        {
            get => numeroDoConhecimento;
            set { if (!string.Equals(numeroDoConhecimento, value)) { numeroDoConhecimento = value; OnPropertyChanged(JSI.NumeroDoConhecimento); } }
        }
        public int PesoBaseFrete
        {
            get => pesoBaseFrete;
            set { if (pesoBaseFrete == value) return; pesoBaseFrete = value; OnPropertyChanged(JSI.PesoBaseFrete); }
        }
        public decimal FretePorTonelada
        {
            get => fretePorTonelada;
            set { if (!fretePorTonelada.Equals(value)) { fretePorTonelada = value; OnPropertyChanged(JSI.FretePorTonelada); } }
        }
        public decimal ValorBrutoFrete
        {
            get => valorBrutoFrete;
            set { if (!valorBrutoFrete.Equals(value)) { valorBrutoFrete = value; OnPropertyChanged(JSI.ValorBrutoFrete); } }
        }
        public int PesoBaseDescontoFrete
        {
            get => pesoBaseDescontoFrete;
            set { if (pesoBaseDescontoFrete == value) return; pesoBaseDescontoFrete = value; OnPropertyChanged(JSI.PesoBaseDescontoFrete); }
        }
        public decimal PrecoReferenciaDescontoFrete
        {
            get => precoReferenciaDescontoFrete;
            set { if (!precoReferenciaDescontoFrete.Equals(value)) { precoReferenciaDescontoFrete = value; OnPropertyChanged(JSI.PrecoReferenciaDescontoFrete); } }
        }
        public decimal ValorDescontoFrete
        {
            get => valorDescontoFrete;
            set { if (!valorDescontoFrete.Equals(value)) { valorDescontoFrete = value; OnPropertyChanged(JSI.ValorDescontoFrete); } }
        }
        public decimal ValorLiquidoFrete
        {
            get => valorLiquidoFrete;
            set { if (!valorLiquidoFrete.Equals(value)) { valorLiquidoFrete = value; OnPropertyChanged(JSI.ValorLiquidoFrete); } }
        }
        public DateTime? DataFechamentoFrete
        {
            get => dataFechamentoFrete;
            set { if (!dataFechamentoFrete.Equals(value)) { dataFechamentoFrete = value; OnPropertyChanged(JSI.DataFechamentoFrete); } }
        }
        public int? IdContaDebitoFrete
        {
            get => idContaDebitoFrete;
            set { if (!idContaDebitoFrete.Equals(value)) { idContaDebitoFrete = value; OnPropertyChanged(JSI.IdContaDebitoFrete); } }
        }
        public int? IdCentroDeCustoFrete
        {
            get => idCentroDeCustoFrete;
            set { if (!idCentroDeCustoFrete.Equals(value)) { idCentroDeCustoFrete = value; centroDeCustoDoFrete = null; OnPropertyChanged(JSI.CentroDeCustoDoFrete); OnPropertyChanged(JSI.IdCentroDeCustoFrete); } }
        }
        public int? IdDeterminacaoDeUmidade
        {
            get => idDeterminacaoDeUmidade;
            set { if (!idDeterminacaoDeUmidade.Equals(value)) { idDeterminacaoDeUmidade = value; OnPropertyChanged(JSI.IdDeterminacaoDeUmidade); } }
        }
        public int? PMSUmido
        {
            get => pmsUmido;
            set { if (!pmsUmido.Equals(value)) { pmsUmido = value; OnPropertyChanged(JSI.PMSUmido); } }
        }
        public int? PMSSeco
        {
            get => pmsSeco;
            set { if (!pmsSeco.Equals(value)) { pmsSeco = value; OnPropertyChanged(JSI.PMSSeco); } }
        }
        public bool DeclarouSojaIntacta
        {
            get => declarouSojaIntacta;
            set { if (declarouSojaIntacta == value) return; declarouSojaIntacta = value; OnPropertyChanged(JSI.DeclarouSojaIntacta); }
        }
        public decimal QuantidadeDescartePreLimpeza
        {
            get => quantidadeDescartePreLimpeza;
            set { if (!quantidadeDescartePreLimpeza.Equals(value)) { quantidadeDescartePreLimpeza = value; OnPropertyChanged(JSI.QuantidadeDescartePreLimpeza); } }
        }
        public decimal QuantidadeDescarteDeColheita
        {
            get => quantidadeDescarteDeColheita;
            set { if (!quantidadeDescarteDeColheita.Equals(value)) { quantidadeDescarteDeColheita = value; OnPropertyChanged(JSI.QuantidadeDescarteDeColheita); } }
        }
        public decimal QuantidadeDescarteDeEmbalamento
        {
            get => quantidadeDescarteDeEmbalamento;
            set { if (!quantidadeDescarteDeEmbalamento.Equals(value)) { quantidadeDescarteDeEmbalamento = value; OnPropertyChanged(JSI.QuantidadeDescarteDeEmbalamento); } }
        }
        public string NumeroTesteSojaIntacta
        {
            get => numeroTesteSojaIntacta;
            set { if (!string.Equals(numeroTesteSojaIntacta, value)) { numeroTesteSojaIntacta = value; OnPropertyChanged(JSI.NumeroTesteSojaIntacta); } }
        }
        public bool TesteSojaIntactaPositivo
        {
            get => testeSojaIntactaPositivo;
            set { if (testeSojaIntactaPositivo == value) return; testeSojaIntactaPositivo = value; OnPropertyChanged(JSI.TesteSojaIntactaPositivo); }
        }
        public int? IdAutorizacaoDePagamentoDoFrete
        {
            get => idAutorizacaoDePagamentoDoFrete;
            set { if (!idAutorizacaoDePagamentoDoFrete.Equals(value)) { idAutorizacaoDePagamentoDoFrete = value; OnPropertyChanged(JSI.IdAutorizacaoDePagamentoDoFrete); } }
        }
        /// <summary>
        /// The list object itself never changes; Atualiza clears and refills it in place. Each
        /// entry is added through AdicionaDesconto, which stamps it with this Id and the repository
        /// and subscribes it to PropertyChanged.
        /// </summary>
        public List<Desconto> Descontos { get; } = new List<Desconto>();

        public ItemDeEstoqueBO ItemDeEstoque
        {
            get
            {
                if (itemDeEstoque != null)
                    return itemDeEstoque;

                // Any failure in the lookup surfaces as the same not-found exception, and the
                // original exception is discarded. That includes a null result dereferenced on the
                // next line. Nothing is cached on failure, so the next read tries again.
                try
                {
                    itemDeEstoque = repositorio.ItensDeEstoque.Consulta(IdItemDeEstoque);
                    // Keeps the item's own repository if it has one; otherwise it shares this
                    // romaneio's.
                    itemDeEstoque.Repositorio = itemDeEstoque.Repositorio ?? repositorio;
                    return itemDeEstoque;
                }
                catch (Exception)
                {
                    throw new Exception("Item de estoque não encontrado!");
                }
            }
        }
        public LocalDeArmazenagemBO LocalDeArmazenagem
        {
            get
            {
                if (localDeArmazenagem != null)
                    return localDeArmazenagem;

                // Only a null result is turned into the not-found exception here; exceptions from
                // ConsultaLocal itself propagate unwrapped. The loaded location's repository is
                // always replaced with this one.
                localDeArmazenagem = repositorio.LocaisDeArmazenagem.ConsultaLocal(IdLocalDeArmazenagem);

                if (localDeArmazenagem == null)
                    throw new Exception("Local de armazenagem não encontrado!");

                localDeArmazenagem.Repositorio = repositorio;
                return localDeArmazenagem;
            }
        }
        public LavouraBO Lavoura
        {
            get
            {
                if (lavoura != null)
                    return lavoura;

                // Returns null when no field id is set. Callers that book the crop account need a
                // field to be present.
                if (IdLavoura == null)
                    return null;

                try
                {
                    lavoura = IdLavoura == null ? null : repositorio.Lavouras.Consulta(IdLavoura.Value);
                    lavoura.Repositorio = repositorio;
                    return lavoura;
                }
                catch (Exception)
                {
                    throw new Exception("Lavoura não encontrada!");
                }
            }
        }
        /// <summary>
        /// Exposed read-only. Nothing in this class assigns it, and GeraMovimentoDeEstoque returns
        /// its movement without storing it here.
        /// </summary>
        public MovimentoDeEstoqueDTO MovimentoDeEstoque
        {
            get => movimentosDeEstoque;
            private set { if (!Equals(movimentosDeEstoque, value)) { movimentosDeEstoque = value; OnPropertyChanged(JSI.MovimentoDeEstoque); } }
        }
        public ClienteFornecedorBO Transportadora
        {
            get
            {
                if (transportadora != null)
                    return transportadora;

                // A null carrier id returns null. A failed or null lookup becomes the not-found
                // exception below.
                if (IdTransportadora == null)
                    return null;

                try
                {
                    transportadora = repositorio.ClientesFornecedores.Consulta(IdTransportadora.Value);
                    transportadora.Repositorio = transportadora.Repositorio ?? repositorio;
                    return transportadora;
                }
                catch (Exception)
                {
                    throw new Exception("Transportadora não encontrada!");
                }
            }
        }
        public CentroDeCustoBO CentroDeCustoDoFrete
        {
            get
            {
                if (centroDeCustoDoFrete != null)
                    return centroDeCustoDoFrete;

                if (IdCentroDeCustoFrete == null)
                    return null;

                try
                {
                    // Unlike the other lazy getters, this one sets no repository on the loaded
                    // cost center.
                    centroDeCustoDoFrete = repositorio.CentrosDeCustos.Consulta(IdCentroDeCustoFrete.Value);
                    return centroDeCustoDoFrete;
                }
                catch (Exception)
                {
                    throw new Exception("Centro de custos do frete não encontrado!");
                }
            }
        }
        public LoteDeEstoqueBO Lote
        {
            get
            {
                if (lote != null)
                    return lote;

                if (!idLote.HasValue)
                    return null;

                // Reads the idLote field directly. Lookup errors are not wrapped here, unlike in
                // the item, field and carrier getters.
                lote = repositorio.LotesDeEstoque.ConsultaLote(idLote.Value);
                lote.Repositorio = lote.Repositorio ?? repositorio;
                return lote;
            }
        }

        public void AdicionaDesconto(Desconto desconto)
        {
            // Stamps the current Id and repository on the discount. The PropertyChanged
            // subscription then keeps IdRomaneio and the repository in step when the romaneio's Id
            // or Repositorio changes later.
            desconto.IdRomaneio = Id;
            desconto.Repositorio = repositorio;
            PropertyChanged += desconto.RomaneioChanged;
            Descontos.Add(desconto);
        }
        public void AdicionaDescontos(IEnumerable<Desconto> descontos)
        {
            // Adds in enumeration order, and each discount goes through the same stamping and
            // subscription.
            foreach (var desconto in descontos)
                AdicionaDesconto(desconto);
        }

        /// <summary>
        /// Copies every DTO field through the property setters, so only values that differ raise
        /// notifications and only changed ids drop their cached objects. IdUsuario comes from
        /// UsuarioDaSessao rather than from the DTO. IdLote comes from the DTO's Lote object and is
        /// null when that object is absent. TimeStamp is copied as well, and the discount list is
        /// rebuilt last.
        /// </summary>
        public void Atualiza(RomaneioDeEntradaDTO romaneioDTO)
        {
            DataDaEntrada = romaneioDTO.DataDaEntrada;
            DataFechamentoFrete = romaneioDTO.DataFechamentoFrete;
            DeclarouSojaIntacta = romaneioDTO.DeclarouSojaIntacta;
            QuantidadeDescartePreLimpeza = romaneioDTO.QuantidadeDescartePreLimpeza;
            QuantidadeDescarteDeColheita = romaneioDTO.QuantidadeDescarteDeColheita;
            QuantidadeDescarteDeEmbalamento = romaneioDTO.QuantidadeDescarteDeEmbalamento;
            FretePorTonelada = romaneioDTO.FretePorTonelada;
            HoraDaEntrada = romaneioDTO.HoraDaEntrada;
            IdAnoAgricola = romaneioDTO.IdAnoAgricola;
            IdCentroDeCustoFrete = romaneioDTO.IdCentroDeCustoFrete;
            IdContaDebitoFrete = romaneioDTO.IdContaDebitoFrete;
            IdDeterminacaoDeUmidade = romaneioDTO.IdDeterminacaoDeUmidade;
            IdFazenda = romaneioDTO.IdFazenda;
            IdItemDeEstoque = romaneioDTO.IdItemDeEstoque;
            IdLavoura = romaneioDTO.IdLavoura;
            IdLocalDeArmazenagem = romaneioDTO.IdLocalDeArmazenagem;
            IdPesagem = romaneioDTO.IdPesagem;
            IdProdutor = romaneioDTO.IdProdutor;
            IdTabelaDeClassificacao = romaneioDTO.IdTabelaDeClassificacao;
            IdTransportadora = romaneioDTO.IdTransportadora;
            IdUsuario = UsuarioDaSessao.Id;
            NomeDoMotorista = romaneioDTO.NomeDoMotorista;
            NumeroDoConhecimento = romaneioDTO.NumeroDoConhecimento;
            IdLote = romaneioDTO.Lote?.Id;
            NumeroNotaFiscalOrigem = romaneioDTO.NumeroNotaFiscalOrigem;
            NumeroRomaneioOrigem = romaneioDTO.NumeroRomaneioOrigem;
            NumeroTesteSojaIntacta = romaneioDTO.NumeroTesteSojaIntacta;
            Observacoes = romaneioDTO.Observacoes;
            PMSSeco = romaneioDTO.PMSSeco;
            PMSUmido = romaneioDTO.PMSUmido;
            PesoBaseDescontoFrete = romaneioDTO.PesoBaseDescontoFrete;
            PesoBaseFrete = romaneioDTO.PesoBaseFrete;
            NumeroDeContentores = romaneioDTO.NumeroDeContentores;
            PesoPorContentor = romaneioDTO.PesoPorContentor;
            PesoBruto = romaneioDTO.PesoBruto;
            PesoDesconto = romaneioDTO.PesoDesconto;
            PesoLimpoESeco = romaneioDTO.PesoLimpoESeco;
            PesoLiquido = romaneioDTO.PesoLiquido;
            PlacaDoVeiculo1 = romaneioDTO.PlacaDoVeiculo1;
            PlacaDoVeiculo2 = romaneioDTO.PlacaDoVeiculo2;
            PrecoReferenciaDescontoFrete = romaneioDTO.PrecoReferenciaDescontoFrete;
            Safra = romaneioDTO.Safra;
            Tara = romaneioDTO.Tara;
            TesteSojaIntactaPositivo = romaneioDTO.TesteSojaIntactaPositivo;
            TimeStamp = romaneioDTO.TimeStamp;
            TipoDeOrigem = romaneioDTO.TipoDeOrigem;
            ValorBrutoFrete = romaneioDTO.ValorBrutoFrete;
            ValorDescontoFrete = romaneioDTO.ValorDescontoFrete;
            ValorLiquidoFrete = romaneioDTO.ValorLiquidoFrete;
            ValorUnitario = romaneioDTO.ValorUnitario;

            // Existing discounts are indexed by Id, so a DTO entry with a matching Id updates the
            // same object. ToDictionary requires those Ids to be distinct. Example: current Ids 5
            // and 7 with DTO Ids 7 and 0 update the old 7 and create a new object for 0, unless a
            // current discount has Id 0. Discount 5 is left out of the list.
            var descontosDTOPorId = Descontos.ToDictionary(d => d.Id);
            Descontos.Clear();
            foreach (var d in romaneioDTO.Descontos)
            {
                var desconto = descontosDTOPorId.ContainsKey(d.Id) ? descontosDTOPorId[d.Id] : new Desconto();
                // Removing the key means a second DTO entry with the same Id gets a new object
                // instead of sharing the first.
                descontosDTOPorId.Remove(d.Id);
                // This value is replaced by the romaneio's own Id inside AdicionaDesconto below.
                desconto.IdRomaneio = d.IdRomaneio;
                desconto.IdVariavel = d.IdVariavel;
                desconto.IsDescontoFixado = d.IsDescontoFixado;
                desconto.PercentagemDesconto = d.PercentagemDesconto;
                desconto.PercentagemObservada = d.PercentagemObservada;
                desconto.PesoBase = d.PesoBase;
                desconto.PesoDesconto = d.PesoDesconto;
                desconto.Tipo = d.Tipo;
                AdicionaDesconto(desconto);
            }
        }

        /// <summary>
        /// Builds, but does not save, an ENTRADA stock movement for this receipt. It is valued at
        /// the estimated cost for the item, crop year and Safra, and it throws when no cost exists
        /// or the cost is zero. It reads ItemDeEstoque, Lote, Lavoura and LocalDeArmazenagem, so
        /// their lookups and their errors can fire here.
        /// </summary>
        public MovimentoDeEstoqueBO GeraMovimentoDeEstoque()
        {
            var custoProduto = repositorio.CustosEstimadosDeProdutosAgricolas.ConsultaCusto(IdItemDeEstoque, IdAnoAgricola, Safra);

            if (custoProduto == null || custoProduto.CustoUnitario.Equals(0m))
                throw new Exception("Custo estimado do produto não cadastrado!");
            
            custoProduto.Repositorio = repositorio;

            // Items flagged DeduzirDescontos enter stock at the clean-and-dry weight; all others
            // enter at net weight.
            var quantidade = ItemDeEstoque.DeduzirDescontos ? PesoLimpoESeco : PesoLiquido;
            var valorUnitario = custoProduto.CustoUnitario;
            // Example: quantidade 3 at cost 0.3333 gives 0.9999, rounded to 1.00. custoMedio is
            // then 1.00 / 3 = 0.33333, rounded to 0.3333. decimal.Round uses banker's rounding, so
            // 0.125 becomes 0.12.
            var valor = decimal.Round(quantidade * valorUnitario, 2);
            // A quantity of zero or less gives custoMedio 0 instead of dividing by it.
            var custoMedio = quantidade > 0 ? decimal.Round(valor / quantidade, 4) : 0;

            MovimentoDeEstoqueBO movimento = new MovimentoDeEstoqueBO();
            movimento.IdItem = IdItemDeEstoque;
            movimento.IdLocal = IdLocalDeArmazenagem;
            movimento.IdUsuario = IdUsuario;
            // The timestamp is the moment of generation, while DataReferencia below is the entry
            // date.
            movimento.DataEHora = DateTime.Now;
            movimento.Natureza = "ENTRADA";
            // NumeroDocumento and IdOrigem both take the Id current at the time of the call.
            movimento.NumeroDocumento = $"Romaneio {Id}";
            movimento.IdLote = Lote?.Id;
            movimento.DataReferencia = DataDaEntrada.Date;
            movimento.Quantidade = quantidade;
            movimento.NumeroDeVolumes = 1;
            movimento.Origem = "Romaneio";
            movimento.IdOrigem = Id;
            // The volume unit and the measure unit are both the item's unit, with one volume per
            // receipt.
            movimento.IdUnidadeDeVolume = ItemDeEstoque.IdUnidade;
            movimento.IdUnidadeDeMedida = ItemDeEstoque.IdUnidade;
            movimento.Valor = valor;
            movimento.CustoMedio = custoMedio;
            // The history text always shows PesoLimpoESeco, whichever weight became the quantity,
            // formatted with group separators of the current culture. With no field linked, the
            // field description is left out. Both variants pass through Truncate with 150.
            movimento.Historico = Lavoura == null
                ? string.Format("RECEPÇÃO DE {0:#,##0} Kg DE {1} EM {2}", PesoLimpoESeco, ItemDeEstoque.Nome, LocalDeArmazenagem.Nome).Truncate(150)
                : string.Format("RECEPÇÃO DE {0:#,##0} Kg DE {1} DE {2} EM {3}", PesoLimpoESeco, ItemDeEstoque.Nome, Lavoura.Descricao, LocalDeArmazenagem.Nome).Truncate(150);

            return movimento;
        }
        /// <summary>
        /// Books the value of a movement built by GeraMovimentoDeEstoque, so that method runs
        /// first. It credits the crop's culturas-em-formação account, debits the stock group's
        /// account with the same amount, then calls Valida. It needs a linked Lavoura whose Cultura
        /// has that account set, and the company comes from the field. Example: a movement valued
        /// 37035.00 yields a 37035.00 credit, a 37035.00 debit and an entry Valor of 37035.00.
        /// </summary>
        public LancamentoContabilBO ContabilizaEntradaEmEstoque(MovimentoDeEstoqueBO movimentoDeEstoque)
        {
            if (Lavoura.Cultura.IdContaCulturasEmFormacao == null)
                throw new Exception("Conta contábil de culturas em formação não parametrizada!");

            // Reusing the movement's Historico and NumeroDocumento ties the entry's text and
            // document to the stock movement.
            LancamentoContabilBO lancamento = new LancamentoContabilBO
            {
                DataReferencia = DataDaEntrada.Date,
                Historico = movimentoDeEstoque.Historico,
                NumeroDocumento = movimentoDeEstoque.NumeroDocumento,
                IdAnoAgricola = IdAnoAgricola,
                IdEmpresa = Lavoura.IdEmpresa,
                IdOrigem = Id,
                Origem = "Romaneio",
                Valor = movimentoDeEstoque.Valor,
                Repositorio = repositorio
            };

            Partida partidaDeCredito = new Partida()
            {
                IdContaContabil = (int)Lavoura.Cultura.IdContaCulturasEmFormacao,
                ValorCredito = movimentoDeEstoque.Valor
            };
            lancamento.AdicionaPartida(partidaDeCredito);

            Partida partidaDeDebito = new Partida()
            {
                IdContaContabil = ItemDeEstoque.GrupoDeEstoque.IdContaContabil,
                ValorDebito = movimentoDeEstoque.Valor
            };
            lancamento.AdicionaPartida(partidaDeDebito);

            // Validation runs before the caller receives the entry.
            lancamento.Valida();

            return lancamento;
        }
        /// <summary>
        /// Books the net freight as a payable. It credits the carrier's supplier account, tagged
        /// with IdTransportadora, and debits IdContaDebitoFrete with the freight cost center and
        /// its business unit. IdTransportadora, the carrier's IdContaFornecedor and
        /// IdContaDebitoFrete must have values, since Nullable.Value throws
        /// InvalidOperationException otherwise. Transportadora must also resolve, because its Nome
        /// is read.
        /// </summary>
        public LancamentoContabilBO ContabilizaFreteAPagar()
        {
            LancamentoContabilBO lancamento = new LancamentoContabilBO
            {
                IdOrigem = Id,
                Origem = "FreteDeGraos",
                DataReferencia = DataDaEntrada.Date,
                Historico = ("CTRC " + NumeroDoConhecimento) + " DE " + Transportadora.Nome,
                IdAnoAgricola = IdAnoAgricola,
                IdEmpresa = LocalDeArmazenagem?.IdEmpresa ?? IdProdutor.Value,
                NumeroDocumento = NumeroDoConhecimento,
                Valor = ValorLiquidoFrete,
                Repositorio = repositorio
            };

            Partida partidaFornecedor = new Partida()
            {
                IdClienteFornecedor = IdTransportadora.Value,
                IdContaContabil = Transportadora.IdContaFornecedor.Value,
                ValorCredito = ValorLiquidoFrete
            };
            lancamento.AdicionaPartida(partidaFornecedor);

            Partida partidaDebito = new Partida()
            {
                IdCentroDeCustos = IdCentroDeCustoFrete,
                IdContaContabil = IdContaDebitoFrete.Value,
                IdUnidadeDeNegocios = CentroDeCustoDoFrete?.IdUnidade,
                ValorDebito = ValorLiquidoFrete
            };
            lancamento.AdicionaPartida(partidaDebito);

            lancamento.Valida();

            return lancamento;
        }

        /// <summary>
        /// One discount line of the receipt. Its setters follow the same change-guarded pattern as
        /// the romaneio, and Atualiza reuses existing instances by Id.
        /// </summary>
        public class Desconto : BasicBO
        {
            private int idRomaneio;
            private int idVariavel;
            private int pesoBase;
            private decimal percentagemObservada;
            private decimal percentagemDesconto;
            private int pesoDesconto;
            private string tipo;
            private bool isDescontoFixado;

            public int IdRomaneio
            {
                get => idRomaneio;
                set { if (idRomaneio == value) return; idRomaneio = value; OnPropertyChanged(JSI.IdRomaneio); }
            }
            public int IdVariavel
            {
                get => idVariavel;
                set { if (idVariavel == value) return; idVariavel = value; OnPropertyChanged(JSI.IdVariavel); }
            }
            public int PesoBase
            {
                get => pesoBase;
                set { if (pesoBase == value) return; pesoBase = value; OnPropertyChanged(JSI.PesoBase); }
            }
            public decimal PercentagemObservada
            {
                get => percentagemObservada;
                set { if (!percentagemObservada.Equals(value)) { percentagemObservada = value; OnPropertyChanged(JSI.PercentagemObservada); } }
            }
            public decimal PercentagemDesconto
            {
                get => percentagemDesconto;
                set { if (!percentagemDesconto.Equals(value)) { percentagemDesconto = value; OnPropertyChanged(JSI.PercentagemDesconto); } }
            }
            public int PesoDesconto
            {
                get => pesoDesconto;
                set { if (pesoDesconto == value) return; pesoDesconto = value; OnPropertyChanged(JSI.PesoDesconto); }
            }
            public string Tipo
            {
                get => tipo;
                set { if (!string.Equals(tipo, value, StringComparison.Ordinal)) { tipo = value; OnPropertyChanged(JSI.Tipo); } }
            }
            public bool IsDescontoFixado
            {
                get => isDescontoFixado;
                set { if (isDescontoFixado == value) return; isDescontoFixado = value; OnPropertyChanged(JSI.IsDescontoFixado); }
            }
            /// <summary>
            /// Handler attached by AdicionaDesconto. It copies the romaneio's Id when a
            /// notification named Id arrives and its Repositorio when one named Repositorio
            /// arrives, and ignores every other property name. The repository is written to the
            /// repositorio field directly, not through a property setter.
            /// </summary>
            public void RomaneioChanged(object sender, PropertyChangedEventArgs e)
            {
                switch (e.PropertyName)
                {
                    case nameof(RomaneioDeEntradaBO.Id):
                        IdRomaneio = (sender as RomaneioDeEntradaBO).Id;
                        break;
                    case nameof(RomaneioDeEntradaBO.Repositorio):
                        repositorio = (sender as RomaneioDeEntradaBO).Repositorio;
                        break;
                }
            }
        }
    }
}
