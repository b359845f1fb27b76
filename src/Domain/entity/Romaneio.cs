/*
 * Holds one romaneio, a load weighed at an origin and at a destination, as an entity mapped to a
 * table through LINQ to SQL column attributes. It also carries freight values, document numbers,
 * quality tests, lot data and display fields that have no column. Every setter in Romaneio follows
 * the same path: it compares the old and new value, returns early when they are equal, stores the
 * new value, and then calls ajr with the jr member that matches the property. The read-only
 * properties Caption, CaptionDoLocalDeOrigem, DiferencaPesosLiquidosFinais and
 * NumeroESerieDoConhecimento are computed from other properties, so the setters of their inputs
 * also pass the jr member of the derived property. Copia and Clona copy a whole instance, with
 * separate Clone calls for the two discount lists, and ExtraiNumerosDosDocumentos reduces the
 * entity to its document identifiers.
 */
namespace Domain.entity
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using DataTransfer.DTO;
    using static DataTransfer.DTO.LancamentoContabilDTO;
    using Domain.interfaces;
    using Domain.service;
    using global::Infra.TypeExtension;

    using Mapping = System.Data.Linq.Mapping;

    /// <summary>
    /// O romaneio representa duas pesagens, a origem e o destino. A pesagem da origem é feita sempre em silo ou talhão, já a pesagem do destino na maioria dos
    /// casos é feito em silo, mas existe também a transferência entre silos, transferências entre talhões e com isso poderíamos chegar a pesagem de devolução
    /// que também seria un romaneio entre talhões ou de um silo para um talhão. O romaneio em sí possui detalhes suficientes para detalhar os dois casos que
    /// é o de destino para silo e não necessariamente de origem para talhão. Embora seja do ponto de visto de modelagem uma entidade muito pobre, ela possui
    /// muitas propriedades e praticamente não possui métodos.
    /// </summary>
    [Mapping.Table]
    public class Romaneio : BasicEntity, IMovimentoDeEstoque
    {
        /// <summary>
        /// Paired text constants for other code to use. No member of this class compares any field
        /// against FretePesoOrigem or FretePesoDestino.
        /// </summary>
        public const string FretePesoOrigem = "PESO ORIGEM";

        public const string FretePesoDestino = "PESO DESTINO";

        /// <summary>
        /// These three values are the ones listed in the MetodoDePesagem summary. The
        /// MetodoDePesagem setter does not check its input against them.
        /// </summary>
        public const string MetodoPesagem = "PESAGEM";

        public const string MetodoCubagem = "CUBAGEM";

        public const string MetodoEstimativa = "ESTIMATIVA";

        private int id;

        /// <summary>
        /// Primary key that the database generates. LINQ to SQL reads the generated value back
        /// after an insert, so a new Romaneio has 0 here until it is saved.
        /// </summary>
        [Mapping.Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public override int Id
        {
            get
            {
                return this.id;
            }

            set
            {
                // Every setter in this class starts with this guard. Assigning an equal value
                // stores nothing and skips ajr, so ajr is only called when the value really
                // changes.
                if (this.id == value)
                {
                    return;
                }

                this.id = value;
                // Every setter passes the jr member named like the property it changed. Setters
                // whose value feeds a derived property pass that property's member as well.
                this.ajr(jr.Id);
            }
        }

        private byte[] timeStamp;

        /// <summary>
        /// IsVersion marks the row-version column. LINQ to SQL uses it for its optimistic
        /// concurrency check on update and refreshes it after submitting changes.
        /// </summary>
        [Mapping.Column(IsVersion = true)]
        public override byte[] TimeStamp
        {
            get
            {
                return this.timeStamp;
            }

            set
            {
                // object.Equals on two byte arrays compares references, not contents. A new array
                // holding the same bytes therefore counts as a change and reaches ajr.
                if (object.Equals(this.timeStamp, value))
                {
                    return;
                }

                this.timeStamp = value;
                this.ajr(jr.TimeStamp);
            }
        }

        private int idAnoAgricola;

        [Mapping.Column]
        public int IdAnoAgricola
        {
            get
            {
                return this.idAnoAgricola;
            }

            set
            {
                if (this.idAnoAgricola == value)
                {
                    return;
                }

                this.idAnoAgricola = value;
                this.ajr(jr.IdAnoAgricola);
            }
        }

        private string safra;

        [Mapping.Column]
        public string Safra
        {
            get
            {
                return this.safra;
            }

            set
            {
                // The comparison is ordinal, so "A" and "a" differ, and so do null and the empty
                // string. Either change is stored and reported.
                if (string.Equals(this.safra, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.safra = value;
                this.ajr(jr.Safra);
            }
        }

        private int idItemDeEstoque;

        [Mapping.Column]
        public int IdItemDeEstoque
        {
            get
            {
                return this.idItemDeEstoque;
            }

            set
            {
                if (this.idItemDeEstoque == value)
                {
                    return;
                }

                this.idItemDeEstoque = value;
                this.ajr(jr.IdItemDeEstoque);
            }
        }

        private string finalidade;

        [Mapping.Column]
        public string Finalidade
        {
            get
            {
                return this.finalidade;
            }

            set
            {
                if (string.Equals(this.finalidade, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.finalidade = value;
                // Caption is built from Finalidade, so its jr member is passed first, followed by
                // the member for the property itself.
                this.ajr(jr.Caption);
                this.ajr(jr.Finalidade);
            }
        }

        private string tipoDeOrigem;

        [Mapping.Column]
        public string TipoDeOrigem
        {
            get
            {
                return this.tipoDeOrigem;
            }

            set
            {
                if (string.Equals(this.tipoDeOrigem, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.tipoDeOrigem = value;
                // CaptionDoLocalDeOrigem chooses its format from this value, so any change here
                // also passes that caption's jr member.
                this.ajr(jr.CaptionDoLocalDeOrigem);
                this.ajr(jr.TipoDeOrigem);
            }
        }

        private int? numeroRomaneioOrigem;

        [Mapping.Column]
        public int? NumeroRomaneioOrigem
        {
            get
            {
                return this.numeroRomaneioOrigem;
            }

            set
            {
                // Nullable.Equals treats two nulls as equal, but null and 0 as different. Going
                // from null to 0 is stored and reported.
                if (Nullable.Equals(this.numeroRomaneioOrigem, value))
                {
                    return;
                }

                this.numeroRomaneioOrigem = value;
                // Caption shows this number in parentheses, so changing it also passes jr.Caption.
                // NumeroRomaneioDestino below feeds no derived property.
                this.ajr(jr.Caption);
                this.ajr(jr.NumeroRomaneioOrigem);
            }
        }

        private int? numeroRomaneioDestino;

        [Mapping.Column]
        public int? NumeroRomaneioDestino
        {
            get
            {
                return this.numeroRomaneioDestino;
            }

            set
            {
                if (Nullable.Equals(this.numeroRomaneioDestino, value))
                {
                    return;
                }

                this.numeroRomaneioDestino = value;
                this.ajr(jr.NumeroRomaneioDestino);
            }
        }

        private string numeroNotaFiscalOrigem;

        [Mapping.Column]
        public string NumeroNotaFiscalOrigem
        {
            get
            {
                return this.numeroNotaFiscalOrigem;
            }

            set
            {
                if (string.Equals(this.numeroNotaFiscalOrigem, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.numeroNotaFiscalOrigem = value;
                this.ajr(jr.NumeroNotaFiscalOrigem);
            }
        }

        private string numeroNotaFiscalDestino;

        [Mapping.Column]
        public string NumeroNotaFiscalDestino
        {
            get
            {
                return this.numeroNotaFiscalDestino;
            }

            set
            {
                if (string.Equals(this.numeroNotaFiscalDestino, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.numeroNotaFiscalDestino = value;
                this.ajr(jr.NumeroNotaFiscalDestino);
            }
        }

        private DateTime dataDaSaida;

        [Mapping.Column]
        public DateTime DataDaSaida
        {
            get
            {
                return this.dataDaSaida;
            }

            set
            {
                // DateTime.Equals compares ticks only and ignores Kind. Assigning the same instant
                // with a different Kind exits here, and the stored Kind stays as it was.
                if (DateTime.Equals(this.dataDaSaida, value))
                {
                    return;
                }

                // SpecifyKind only relabels the value as UTC; it does not shift the clock. A local
                // 08:00 is stored as 08:00 marked UTC.
                this.dataDaSaida = DateTime.SpecifyKind(value, DateTimeKind.Utc);
                this.ajr(jr.DataDaSaida);
            }
        }

        private DateTime dataDaEntrada;

        [Mapping.Column]
        public DateTime DataDaEntrada
        {
            get
            {
                return this.dataDaEntrada;
            }

            set
            {
                if (DateTime.Equals(this.dataDaEntrada, value))
                {
                    return;
                }

                // Same handling as DataDaSaida: the value keeps its clock time and is marked UTC,
                // unless its ticks equal the stored ones.
                this.dataDaEntrada = DateTime.SpecifyKind(value, DateTimeKind.Utc);
                this.ajr(jr.DataDaEntrada);
            }
        }

        private int? idLocalOrigem;

        /// <summary>
        /// Only the identifier is mapped. The origin's name lives in NomeDoLocalDeOrigem, which has
        /// no column and is not updated when this id changes.
        /// </summary>
        [Mapping.Column]
        public int? IdLocalOrigem
        {
            get
            {
                return this.idLocalOrigem;
            }

            set
            {
                if (Nullable.Equals(this.idLocalOrigem, value))
                {
                    return;
                }

                this.idLocalOrigem = value;
                this.ajr(jr.IdLocalOrigem);
            }
        }

        private int? idLocalDestino;

        [Mapping.Column]
        public int? IdLocalDestino
        {
            get
            {
                return this.idLocalDestino;
            }

            set
            {
                if (Nullable.Equals(this.idLocalDestino, value))
                {
                    return;
                }

                this.idLocalDestino = value;
                this.ajr(jr.IdLocalDestino);
            }
        }

        private string nomeDoLocalDeDestino;

        /// <summary>
        /// Unlike NomeDoLocalDeOrigem, the destination's name is a mapped column, so it is saved
        /// along with the row.
        /// </summary>
        [Mapping.Column]
        public string NomeDoLocalDeDestino
        {
            get
            {
                return this.nomeDoLocalDeDestino;
            }

            set
            {
                if (string.Equals(this.nomeDoLocalDeDestino, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.nomeDoLocalDeDestino = value;
                this.ajr(jr.NomeDoLocalDeDestino);
            }
        }

        private int? idFazenda;

        [Mapping.Column]
        public int? IdFazenda
        {
            get
            {
                return this.idFazenda;
            }

            set
            {
                if (Nullable.Equals(this.idFazenda, value))
                {
                    return;
                }

                this.idFazenda = value;
                this.ajr(jr.IdFazenda);
            }
        }

        private int? idLavoura;

        [Mapping.Column]
        public int? IdLavoura
        {
            get
            {
                return this.idLavoura;
            }

            set
            {
                if (Nullable.Equals(this.idLavoura, value))
                {
                    return;
                }

                this.idLavoura = value;
                this.ajr(jr.IdLavoura);
            }
        }

        private decimal precoDePauta;

        [Mapping.Column]
        public decimal PrecoDePauta
        {
            get
            {
                return this.precoDePauta;
            }

            set
            {
                // decimal.Equals compares numeric value and ignores scale. Setting 10.50 over a
                // stored 10.5 exits here, and the stored value keeps its old scale.
                if (decimal.Equals(this.precoDePauta, value))
                {
                    return;
                }

                this.precoDePauta = value;
                this.ajr(jr.PrecoDePauta);
            }
        }

        private int? idCliente;

        [Mapping.Column]
        public int? IdCliente
        {
            get
            {
                return this.idCliente;
            }

            set
            {
                if (Nullable.Equals(this.idCliente, value))
                {
                    return;
                }

                this.idCliente = value;
                this.ajr(jr.IdCliente);
            }
        }

        private string placaDoVeiculo1;

        /// <summary>
        /// Both plate strings are stored exactly as given. There is no format check or
        /// normalization, and the ordinal guard treats a case change as a new value.
        /// </summary>
        [Mapping.Column]
        public string PlacaDoVeiculo1
        {
            get
            {
                return this.placaDoVeiculo1;
            }

            set
            {
                if (string.Equals(this.placaDoVeiculo1, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.placaDoVeiculo1 = value;
                this.ajr(jr.PlacaDoVeiculo1);
            }
        }

        private string placaDoVeiculo2;

        [Mapping.Column]
        public string PlacaDoVeiculo2
        {
            get
            {
                return this.placaDoVeiculo2;
            }

            set
            {
                if (string.Equals(this.placaDoVeiculo2, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.placaDoVeiculo2 = value;
                this.ajr(jr.PlacaDoVeiculo2);
            }
        }

        private string nomeDoMotorista;

        [Mapping.Column]
        public string NomeDoMotorista
        {
            get
            {
                return this.nomeDoMotorista;
            }

            set
            {
                if (string.Equals(this.nomeDoMotorista, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.nomeDoMotorista = value;
                this.ajr(jr.NomeDoMotorista);
            }
        }

        private int? idTabelaDeClassificacao;

        [Mapping.Column]
        public int? IdTabelaDeClassificacao
        {
            get
            {
                return this.idTabelaDeClassificacao;
            }

            set
            {
                if (Nullable.Equals(this.idTabelaDeClassificacao, value))
                {
                    return;
                }

                this.idTabelaDeClassificacao = value;
                this.ajr(jr.IdTabelaDeClassificacao);
            }
        }

        private int pesoBrutoOrigem;

        /// <summary>
        /// Weights are whole numbers of the int type. No unit is stated or converted in this class.
        /// </summary>
        [Mapping.Column]
        public int PesoBrutoOrigem
        {
            get
            {
                return this.pesoBrutoOrigem;
            }

            set
            {
                if (this.pesoBrutoOrigem == value)
                {
                    return;
                }

                this.pesoBrutoOrigem = value;
                this.ajr(jr.PesoBrutoOrigem);
            }
        }

        private int pesoBrutoDestino;

        [Mapping.Column]
        public int PesoBrutoDestino
        {
            get
            {
                return this.pesoBrutoDestino;
            }

            set
            {
                if (this.pesoBrutoDestino == value)
                {
                    return;
                }

                this.pesoBrutoDestino = value;
                this.ajr(jr.PesoBrutoDestino);
            }
        }

        private int taraOrigem;

        [Mapping.Column]
        public int TaraOrigem
        {
            get
            {
                return this.taraOrigem;
            }

            set
            {
                if (this.taraOrigem == value)
                {
                    return;
                }

                this.taraOrigem = value;
                this.ajr(jr.TaraOrigem);
            }
        }

        private int taraDestino;

        [Mapping.Column]
        public int TaraDestino
        {
            get
            {
                return this.taraDestino;
            }

            set
            {
                if (this.taraDestino == value)
                {
                    return;
                }

                this.taraDestino = value;
                this.ajr(jr.TaraDestino);
            }
        }

        private int pesoLiquidoOrigem;

        /// <summary>
        /// PesoBrutoOrigem - TaraOrigem
        /// </summary>
        [Mapping.Column]
        public int PesoLiquidoOrigem
        {
            get
            {
                return this.pesoLiquidoOrigem;
            }

            set
            {
                if (this.pesoLiquidoOrigem == value)
                {
                    return;
                }

                this.pesoLiquidoOrigem = value;
                this.ajr(jr.PesoLiquidoOrigem);
            }
        }

        private int pesoLiquidoDestino;

        /// <summary>
        /// PesoBrutoDestino - TaraDestino
        /// </summary>
        [Mapping.Column]
        public int PesoLiquidoDestino
        {
            get
            {
                return this.pesoLiquidoDestino;
            }

            set
            {
                if (this.pesoLiquidoDestino == value)
                {
                    return;
                }

                this.pesoLiquidoDestino = value;
                this.ajr(jr.PesoLiquidoDestino);
            }
        }

        private int pesoDescontadoNaOrigem;

        /// <summary>
        /// This total is stored independently of the DescontosNaOrigem list. Nothing here adds up
        /// the list items into this field.
        /// </summary>
        [Mapping.Column]
        public int PesoDescontadoNaOrigem
        {
            get
            {
                return this.pesoDescontadoNaOrigem;
            }

            set
            {
                if (this.pesoDescontadoNaOrigem == value)
                {
                    return;
                }

                this.pesoDescontadoNaOrigem = value;
                this.ajr(jr.PesoDescontadoNaOrigem);
            }
        }

        private int pesoDescontadoNoDestino;

        [Mapping.Column]
        public int PesoDescontadoNoDestino
        {
            get
            {
                return this.pesoDescontadoNoDestino;
            }

            set
            {
                if (this.pesoDescontadoNoDestino == value)
                {
                    return;
                }

                this.pesoDescontadoNoDestino = value;
                this.ajr(jr.PesoDescontadoNoDestino);
            }
        }

        private int pesoLiquidoFinalOrigem;

        [Mapping.Column]
        public int PesoLiquidoFinalOrigem
        {
            get
            {
                return this.pesoLiquidoFinalOrigem;
            }

            set
            {
                if (this.pesoLiquidoFinalOrigem == value)
                {
                    return;
                }

                this.pesoLiquidoFinalOrigem = value;
                // DiferencaPesosLiquidosFinais is computed from both final weights, so a change to
                // either one passes its jr member before the member for the property itself.
                this.ajr(jr.DiferencaPesosLiquidosFinais);
                this.ajr(jr.PesoLiquidoFinalOrigem);
            }
        }

        private int pesoLiquidoFinalDestino;

        [Mapping.Column]
        public int PesoLiquidoFinalDestino
        {
            get
            {
                return this.pesoLiquidoFinalDestino;
            }

            set
            {
                if (this.pesoLiquidoFinalDestino == value)
                {
                    return;
                }

                this.pesoLiquidoFinalDestino = value;
                // Mirrors PesoLiquidoFinalOrigem. The difference is recomputed on every read, and
                // this call only reports that it may have changed.
                this.ajr(jr.DiferencaPesosLiquidosFinais);
                this.ajr(jr.PesoLiquidoFinalDestino);
            }
        }

        private int idUsuario;

        [Mapping.Column]
        public int IdUsuario
        {
            get
            {
                return this.idUsuario;
            }

            set
            {
                if (this.idUsuario == value)
                {
                    return;
                }

                this.idUsuario = value;
                this.ajr(jr.IdUsuario);
            }
        }

        private DateTime dataEHora;

        [Mapping.Column]
        public DateTime DataEHora
        {
            get
            {
                return this.dataEHora;
            }

            set
            {
                if (DateTime.Equals(this.dataEHora, value))
                {
                    return;
                }

                // Unlike DataDaSaida and DataDaEntrada, this timestamp is stored without
                // SpecifyKind, so it keeps whatever Kind the caller supplied.
                this.dataEHora = value;
                this.ajr(jr.DataEHora);
            }
        }

        private string observacoes;

        [Mapping.Column]
        public string Observacoes
        {
            get
            {
                return this.observacoes;
            }

            set
            {
                if (string.Equals(this.observacoes, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.observacoes = value;
                this.ajr(jr.Observacoes);
            }
        }

        private int? idContrato;

        [Mapping.Column]
        public int? IdContrato
        {
            get
            {
                return this.idContrato;
            }

            set
            {
                if (Nullable.Equals(this.idContrato, value))
                {
                    return;
                }

                this.idContrato = value;
                this.ajr(jr.IdContrato);
            }
        }

        private int? idTransportadora;

        [Mapping.Column]
        public int? IdTransportadora
        {
            get
            {
                return this.idTransportadora;
            }

            set
            {
                if (Nullable.Equals(this.idTransportadora, value))
                {
                    return;
                }

                this.idTransportadora = value;
                this.ajr(jr.IdTransportadora);
            }
        }

        private decimal fretePorTonelada;

        /// <summary>
        /// Freight rate. ValorBrutoFrete, ValorDescontoFrete and ValorLiquidoFrete are plain stored
        /// values, and none of them is derived from this rate inside the class.
        /// </summary>
        [Mapping.Column]
        public decimal FretePorTonelada
        {
            get
            {
                return this.fretePorTonelada;
            }

            set
            {
                if (decimal.Equals(this.fretePorTonelada, value))
                {
                    return;
                }

                this.fretePorTonelada = value;
                this.ajr(jr.FretePorTonelada);
            }
        }

        private string formaDeCalculoFrete;

        /// <summary>
        /// Stored as free text. The FretePeso constants above are not checked against it here.
        /// </summary>
        [Mapping.Column]
        public string FormaDeCalculoFrete
        {
            get
            {
                return this.formaDeCalculoFrete;
            }

            set
            {
                if (string.Equals(this.formaDeCalculoFrete, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.formaDeCalculoFrete = value;
                this.ajr(jr.FormaDeCalculoFrete);
            }
        }

        private int pesoBaseFrete;

        [Mapping.Column]
        public int PesoBaseFrete
        {
            get
            {
                return this.pesoBaseFrete;
            }

            set
            {
                if (this.pesoBaseFrete == value)
                {
                    return;
                }

                this.pesoBaseFrete = value;
                this.ajr(jr.PesoBaseFrete);
            }
        }

        private int pesoBaseDescontoFrete;

        [Mapping.Column]
        public int PesoBaseDescontoFrete
        {
            get
            {
                return this.pesoBaseDescontoFrete;
            }

            set
            {
                if (this.pesoBaseDescontoFrete == value)
                {
                    return;
                }

                this.pesoBaseDescontoFrete = value;
                this.ajr(jr.PesoBaseDescontoFrete);
            }
        }

        private decimal valorBrutoFrete;

        [Mapping.Column]
        public decimal ValorBrutoFrete
        {
            get
            {
                return this.valorBrutoFrete;
            }

            set
            {
                if (decimal.Equals(this.valorBrutoFrete, value))
                {
                    return;
                }

                this.valorBrutoFrete = value;
                this.ajr(jr.ValorBrutoFrete);
            }
        }

        private decimal valorDescontoFrete;

        [Mapping.Column]
        public decimal ValorDescontoFrete
        {
            get
            {
                return this.valorDescontoFrete;
            }

            set
            {
                if (decimal.Equals(this.valorDescontoFrete, value))
                {
                    return;
                }

                this.valorDescontoFrete = value;
                this.ajr(jr.ValorDescontoFrete);
            }
        }

        private decimal valorLiquidoFrete;

        /// <summary>
        /// Stored as assigned. It is not recomputed from ValorBrutoFrete minus ValorDescontoFrete
        /// when either of those changes.
        /// </summary>
        [Mapping.Column]
        public decimal ValorLiquidoFrete
        {
            get
            {
                return this.valorLiquidoFrete;
            }

            set
            {
                if (decimal.Equals(this.valorLiquidoFrete, value))
                {
                    return;
                }

                this.valorLiquidoFrete = value;
                this.ajr(jr.ValorLiquidoFrete);
            }
        }

        private DateTime? dataFechamentoFrete;

        [Mapping.Column]
        public DateTime? DataFechamentoFrete
        {
            get
            {
                return this.dataFechamentoFrete;
            }

            set
            {
                // Nullable.Equals on DateTime? treats null as different from any date. The value
                // is stored without changing its Kind, unlike the two mapped weighing dates.
                if (Nullable.Equals(this.dataFechamentoFrete, value))
                {
                    return;
                }

                this.dataFechamentoFrete = value;
                this.ajr(jr.DataFechamentoFrete);
            }
        }

        private int? idContaAPagarFrete;

        [Mapping.Column]
        public int? IdContaAPagarFrete
        {
            get
            {
                return this.idContaAPagarFrete;
            }

            set
            {
                if (Nullable.Equals(this.idContaAPagarFrete, value))
                {
                    return;
                }

                this.idContaAPagarFrete = value;
                this.ajr(jr.IdContaAPagarFrete);
            }
        }

        private decimal precoReferenciaDescontoFrete;

        [Mapping.Column]
        public decimal PrecoReferenciaDescontoFrete
        {
            get
            {
                return this.precoReferenciaDescontoFrete;
            }

            set
            {
                if (decimal.Equals(this.precoReferenciaDescontoFrete, value))
                {
                    return;
                }

                this.precoReferenciaDescontoFrete = value;
                this.ajr(jr.PrecoReferenciaDescontoFrete);
            }
        }

        private string numeroDoConhecimento;

        [Mapping.Column]
        public string NumeroDoConhecimento
        {
            get
            {
                return this.numeroDoConhecimento;
            }

            set
            {
                if (string.Equals(this.numeroDoConhecimento, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.numeroDoConhecimento = value;
                // NumeroESerieDoConhecimento joins number and series, so its jr member is passed
                // before the member for the number itself.
                this.ajr(jr.NumeroESerieDoConhecimento);
                this.ajr(jr.NumeroDoConhecimento);
            }
        }

        private string serieDoConhecimento;

        [Mapping.Column]
        public string SerieDoConhecimento
        {
            get
            {
                return this.serieDoConhecimento;
            }

            set
            {
                if (string.Equals(this.serieDoConhecimento, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.serieDoConhecimento = value;
                // Same pairing as NumeroDoConhecimento. A change to the series alone also changes
                // the joined caption.
                this.ajr(jr.NumeroESerieDoConhecimento);
                this.ajr(jr.SerieDoConhecimento);
            }
        }

        private int? idProdutor;

        [Mapping.Column]
        public int? IdProdutor
        {
            get
            {
                return this.idProdutor;
            }

            set
            {
                if (Nullable.Equals(this.idProdutor, value))
                {
                    return;
                }

                this.idProdutor = value;
                this.ajr(jr.IdProdutor);
            }
        }

        private string inscricaoEstadual;

        [Mapping.Column]
        public string InscricaoEstadual
        {
            get
            {
                return this.inscricaoEstadual;
            }

            set
            {
                if (string.Equals(this.inscricaoEstadual, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.inscricaoEstadual = value;
                this.ajr(jr.InscricaoEstadual);
            }
        }

        private bool dispensaFatura;

        /// <summary>
        /// The bool is mapped onto an int database column. The other bool columns below use
        /// smallint, so any DbType here must match the real column type.
        /// </summary>
        [Mapping.Column(DbType = "int")]
        public bool DispensaFatura
        {
            get
            {
                return this.dispensaFatura;
            }

            set
            {
                if (this.dispensaFatura == value)
                {
                    return;
                }

                this.dispensaFatura = value;
                this.ajr(jr.DispensaFatura);
            }
        }

        private string metodoDePesagem;

        /// <summary>
        /// PESAGEM, CUBAGEM, ESTIMATIVA.
        /// </summary>
        [Mapping.Column]
        public string MetodoDePesagem
        {
            get
            {
                return this.metodoDePesagem;
            }

            set
            {
                // The ordinal guard and the lack of validation mean "pesagem" in lower case is
                // stored as a distinct value that does not match MetodoPesagem.
                if (string.Equals(this.metodoDePesagem, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.metodoDePesagem = value;
                this.ajr(jr.MetodoDePesagem);
            }
        }

        private decimal alturaParaCubagem;

        /// <summary>
        /// This is one of three cubing dimensions. No volume or weight is computed from them in
        /// this class.
        /// </summary>
        [Mapping.Column]
        public decimal AlturaParaCubagem
        {
            get
            {
                return this.alturaParaCubagem;
            }

            set
            {
                if (decimal.Equals(this.alturaParaCubagem, value))
                {
                    return;
                }

                this.alturaParaCubagem = value;
                this.ajr(jr.AlturaParaCubagem);
            }
        }

        private decimal larguraParaCubagem;

        [Mapping.Column]
        public decimal LarguraParaCubagem
        {
            get
            {
                return this.larguraParaCubagem;
            }

            set
            {
                if (decimal.Equals(this.larguraParaCubagem, value))
                {
                    return;
                }

                this.larguraParaCubagem = value;
                this.ajr(jr.LarguraParaCubagem);
            }
        }

        private decimal comprimentoParaCubagem;

        [Mapping.Column]
        public decimal ComprimentoParaCubagem
        {
            get
            {
                return this.comprimentoParaCubagem;
            }

            set
            {
                if (decimal.Equals(this.comprimentoParaCubagem, value))
                {
                    return;
                }

                this.comprimentoParaCubagem = value;
                this.ajr(jr.ComprimentoParaCubagem);
            }
        }

        private bool contabilizarFreteSeHouver;

        /// <summary>
        /// Mapped as smallint, not int like DispensaFatura. The setter still guards and reports
        /// like every other setter.
        /// </summary>
        [Mapping.Column(DbType = "smallint")]
        public bool ContabilizarFreteSeHouver
        {
            get
            {
                return this.contabilizarFreteSeHouver;
            }

            set
            {
                if (this.contabilizarFreteSeHouver == value)
                {
                    return;
                }

                this.contabilizarFreteSeHouver = value;
                this.ajr(jr.ContabilizarFreteSeHouver);
            }
        }

        private int? idAutorizacaoDePagamentoDoFrete;

        [Mapping.Column]
        public int? IdAutorizacaoDePagamentoDoFrete
        {
            get
            {
                return this.idAutorizacaoDePagamentoDoFrete;
            }

            set
            {
                if (Nullable.Equals(this.idAutorizacaoDePagamentoDoFrete, value))
                {
                    return;
                }

                this.idAutorizacaoDePagamentoDoFrete = value;
                this.ajr(jr.IdAutorizacaoDePagamentoDoFrete);
            }
        }

        private int? idPesagem;

        [Mapping.Column]
        public int? IdPesagem
        {
            get
            {
                return this.idPesagem;
            }

            set
            {
                if (Nullable.Equals(this.idPesagem, value))
                {
                    return;
                }

                this.idPesagem = value;
                this.ajr(jr.IdPesagem);
            }
        }

        private int? idDeterminacaoDeUmidade;

        [Mapping.Column]
        public int? IdDeterminacaoDeUmidade
        {
            get
            {
                return this.idDeterminacaoDeUmidade;
            }

            set
            {
                if (Nullable.Equals(this.idDeterminacaoDeUmidade, value))
                {
                    return;
                }

                this.idDeterminacaoDeUmidade = value;
                this.ajr(jr.IdDeterminacaoDeUmidade);
            }
        }

        private int? pmsUmido;

        /// <summary>
        /// Nullable, so null means no value recorded, as distinct from 0. The same applies to
        /// PMSSeco below.
        /// </summary>
        [Mapping.Column]
        public int? PMSUmido
        {
            get
            {
                return this.pmsUmido;
            }

            set
            {
                if (Nullable.Equals(this.pmsUmido, value))
                {
                    return;
                }

                this.pmsUmido = value;
                this.ajr(jr.PMSUmido);
            }
        }

        private int? pmsSeco;

        [Mapping.Column]
        public int? PMSSeco
        {
            get
            {
                return this.pmsSeco;
            }

            set
            {
                if (Nullable.Equals(this.pmsSeco, value))
                {
                    return;
                }

                this.pmsSeco = value;
                this.ajr(jr.PMSSeco);
            }
        }

        private bool declarouSojaIntacta;

        /// <summary>
        /// This is the first of three fields about a soybean test. No rule linking the declaration,
        /// the test number and the positive flag is enforced here.
        /// </summary>
        [Mapping.Column(DbType = "smallint")]
        public bool DeclarouSojaIntacta
        {
            get
            {
                return this.declarouSojaIntacta;
            }

            set
            {
                if (this.declarouSojaIntacta == value)
                {
                    return;
                }

                this.declarouSojaIntacta = value;
                this.ajr(jr.DeclarouSojaIntacta);
            }
        }

        private string numeroTesteSojaIntacta;

        [Mapping.Column]
        public string NumeroTesteSojaIntacta
        {
            get
            {
                return this.numeroTesteSojaIntacta;
            }

            set
            {
                if (string.Equals(this.numeroTesteSojaIntacta, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.numeroTesteSojaIntacta = value;
                this.ajr(jr.NumeroTesteSojaIntacta);
            }
        }

        private bool testeSojaIntactaPositivo;

        [Mapping.Column(DbType = "smallint")]
        public bool TesteSojaIntactaPositivo
        {
            get
            {
                return this.testeSojaIntactaPositivo;
            }

            set
            {
                if (this.testeSojaIntactaPositivo == value)
                {
                    return;
                }

                this.testeSojaIntactaPositivo = value;
                this.ajr(jr.TesteSojaIntactaPositivo);
            }
        }

        private int? idLote;

        [Mapping.Column]
        public int? IdLote
        {
            get
            {
                return this.idLote;
            }

            set
            {
                if (Nullable.Equals(this.idLote, value))
                {
                    return;
                }

                this.idLote = value;
                this.ajr(jr.IdLote);
            }
        }

        private int? numeroDeContentores;

        /// <summary>
        /// This count and PesoPorContentor are independent nullable values. Their product is not
        /// computed or checked against any weight field.
        /// </summary>
        [Mapping.Column]
        public int? NumeroDeContentores
        {
            get
            {
                return this.numeroDeContentores;
            }

            set
            {
                if (Nullable.Equals(this.numeroDeContentores, value))
                {
                    return;
                }

                this.numeroDeContentores = value;
                this.ajr(jr.NumeroDeContentores);
            }
        }

        private decimal? pesoPorContentor;

        [Mapping.Column]
        public decimal? PesoPorContentor
        {
            get
            {
                return this.pesoPorContentor;
            }

            set
            {
                if (Nullable.Equals(this.pesoPorContentor, value))
                {
                    return;
                }

                this.pesoPorContentor = value;
                this.ajr(jr.PesoPorContentor);
            }
        }

        private decimal quantidadeDescartePreLimpeza;

        /// <summary>
        /// The three discard quantities are decimals stored as given. None of them is subtracted
        /// from the weight fields inside this class.
        /// </summary>
        [Mapping.Column]
        public decimal QuantidadeDescartePreLimpeza
        {
            get
            {
                return this.quantidadeDescartePreLimpeza;
            }

            set
            {
                if (decimal.Equals(this.quantidadeDescartePreLimpeza, value))
                {
                    return;
                }

                this.quantidadeDescartePreLimpeza = value;
                this.ajr(jr.QuantidadeDescartePreLimpeza);
            }
        }

        private decimal quantidadeDescarteDeColheita;

        [Mapping.Column]
        public decimal QuantidadeDescarteDeColheita
        {
            get
            {
                return this.quantidadeDescarteDeColheita;
            }

            set
            {
                if (decimal.Equals(this.quantidadeDescarteDeColheita, value))
                {
                    return;
                }

                this.quantidadeDescarteDeColheita = value;
                this.ajr(jr.QuantidadeDescarteDeColheita);
            }
        }

        private decimal quantidadeDescarteDeEmbalamento;

        [Mapping.Column]
        public decimal QuantidadeDescarteDeEmbalamento
        {
            get
            {
                return this.quantidadeDescarteDeEmbalamento;
            }

            set
            {
                if (decimal.Equals(this.quantidadeDescarteDeEmbalamento, value))
                {
                    return;
                }

                this.quantidadeDescarteDeEmbalamento = value;
                this.ajr(jr.QuantidadeDescarteDeEmbalamento);
            }
        }

        public override string Caption
        {
            get
            {
                // string.Format turns a null NumeroRomaneioOrigem into empty text. For example,
                // Finalidade "X" with number 15 gives "X (15)", and with no number gives "X ()".
                return string.Format("{0} ({1})", this.Finalidade, this.NumeroRomaneioOrigem);
            }
        }

        private int idEmpresa;

        /// <summary>
        /// From here on, properties have no Column attribute, so LINQ to SQL neither loads nor
        /// saves them. They keep their default values until something assigns them.
        /// </summary>
        public int IdEmpresa
        {
            get
            {
                return this.idEmpresa;
            }

            set
            {
                if (this.idEmpresa == value)
                {
                    return;
                }

                this.idEmpresa = value;
                this.ajr(jr.IdEmpresa);
            }
        }

        private string nomeDoAnoAgricola;

        public string NomeDoAnoAgricola
        {
            get
            {
                return this.nomeDoAnoAgricola;
            }

            set
            {
                if (string.Equals(this.nomeDoAnoAgricola, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.nomeDoAnoAgricola = value;
                this.ajr(jr.NomeDoAnoAgricola);
            }
        }

        private string nomeDaFazenda;

        public string NomeDaFazenda
        {
            get
            {
                return this.nomeDaFazenda;
            }

            set
            {
                if (string.Equals(this.nomeDaFazenda, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.nomeDaFazenda = value;
                this.ajr(jr.NomeDaFazenda);
            }
        }

        private string codigoDoTalhao;

        public string CodigoDoTalhao
        {
            get
            {
                return this.codigoDoTalhao;
            }

            set
            {
                if (string.Equals(this.codigoDoTalhao, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.codigoDoTalhao = value;
                // The code of the field (talhão) is the first part of CaptionDoLocalDeOrigem in
                // its non-warehouse branch.
                this.ajr(jr.CaptionDoLocalDeOrigem);
                this.ajr(jr.CodigoDoTalhao);
            }
        }

        private string nomeDoTalhao;

        public string NomeDoTalhao
        {
            get
            {
                return this.nomeDoTalhao;
            }

            set
            {
                if (string.Equals(this.nomeDoTalhao, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.nomeDoTalhao = value;
                this.ajr(jr.NomeDoTalhao);
            }
        }

        private int idCultura;

        /// <summary>
        /// A non-nullable int, so a missing value reads as 0. IdLavoura above is nullable instead.
        /// </summary>
        public int IdCultura
        {
            get
            {
                return this.idCultura;
            }

            set
            {
                if (this.idCultura == value)
                {
                    return;
                }

                this.idCultura = value;
                this.ajr(jr.IdCultura);
            }
        }

        private string nomeDaCultura;

        public string NomeDaCultura
        {
            get
            {
                return this.nomeDaCultura;
            }

            set
            {
                if (string.Equals(this.nomeDaCultura, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.nomeDaCultura = value;
                // The crop name is the second part of the field caption, after the code.
                this.ajr(jr.CaptionDoLocalDeOrigem);
                this.ajr(jr.NomeDaCultura);
            }
        }

        private string nomeDaVariedade;

        public string NomeDaVariedade
        {
            get
            {
                return this.nomeDaVariedade;
            }

            set
            {
                if (string.Equals(this.nomeDaVariedade, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.nomeDaVariedade = value;
                // The variety is added to the caption only when it is not null; see
                // CaptionDoLocalDeOrigem.
                this.ajr(jr.CaptionDoLocalDeOrigem);
                this.ajr(jr.NomeDaVariedade);
            }
        }

        private decimal areaDaLavoura;

        public decimal AreaDaLavoura
        {
            get
            {
                return this.areaDaLavoura;
            }

            set
            {
                if (decimal.Equals(this.areaDaLavoura, value))
                {
                    return;
                }

                this.areaDaLavoura = value;
                // The area appears in the caption through Formatted(), followed by UnidadeDeArea.
                this.ajr(jr.CaptionDoLocalDeOrigem);
                this.ajr(jr.AreaDaLavoura);
            }
        }

        private string unidadeDeArea;

        public string UnidadeDeArea
        {
            get
            {
                return this.unidadeDeArea;
            }

            set
            {
                if (string.Equals(this.unidadeDeArea, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.unidadeDeArea = value;
                this.ajr(jr.CaptionDoLocalDeOrigem);
                this.ajr(jr.UnidadeDeArea);
            }
        }

        /// <summary>
        /// Código do talhão, cultura, variedade e área da lavoura com sua unidade. Se o local de origem é um armazém, então aparece só o nome do armazém.
        /// </summary>
        public string CaptionDoLocalDeOrigem
        {
            get
            {
                var captionRetorno = string.Empty;

                // The == operator on strings compares ordinally and is exact, so the accented
                // upper-case text must match. "ARMAZEM" or "Armazém" fall into the field branch.
                if (this.TipoDeOrigem == "ARMAZÉM")
                {
                    // In this branch the result is exactly NomeDoLocalDeOrigem, which may be null.
                    // The field parts are ignored even if they are set.
                    captionRetorno = this.NomeDoLocalDeOrigem;
                }
                else
                {
                    // Concatenating null adds nothing, so a missing code leaves the string
                    // starting with " - ". A null crop name still adds " - ".
                    captionRetorno += this.CodigoDoTalhao;
                    captionRetorno += " - " + this.NomeDaCultura;
                    // Only null skips the variety. An empty string still adds " - ", which leaves
                    // two separators next to each other.
                    captionRetorno += this.NomeDaVariedade == null ? "" : " - " + this.NomeDaVariedade;
                    // Formatted() comes from the Infra.TypeExtension namespace. For example, code
                    // "T1", crop "C", no variety, area 12.5 and unit "ha" give "T1 - C - " plus
                    // the formatted area plus " ha".
                    captionRetorno += " - " + this.AreaDaLavoura.Formatted();
                    captionRetorno += " " + this.UnidadeDeArea;
                }

                return captionRetorno;
            }
        }

        private string nomeDoLocalDeOrigem;

        public string NomeDoLocalDeOrigem
        {
            get
            {
                return this.nomeDoLocalDeOrigem;
            }

            set
            {
                if (string.Equals(this.nomeDoLocalDeOrigem, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.nomeDoLocalDeOrigem = value;
                this.ajr(jr.CaptionDoLocalDeOrigem);
                this.ajr(jr.NomeDoLocalDeOrigem);
            }
        }

        private string nomeDoItemDeEstoque;

        public string NomeDoItemDeEstoque
        {
            get
            {
                return this.nomeDoItemDeEstoque;
            }

            set
            {
                if (string.Equals(this.nomeDoItemDeEstoque, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.nomeDoItemDeEstoque = value;
                this.ajr(jr.NomeDoItemDeEstoque);
            }
        }

        private string nomeDoCliente;

        public string NomeDoCliente
        {
            get
            {
                return this.nomeDoCliente;
            }

            set
            {
                if (string.Equals(this.nomeDoCliente, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.nomeDoCliente = value;
                this.ajr(jr.NomeDoCliente);
            }
        }

        /// <summary>
        /// Diferença entre o peso líquido final de destino e o de origem, zero enquanto não houver peso líquido final de origem.
        /// </summary>
        public decimal DiferencaPesosLiquidosFinais
        {
            get
            {
                // The int result is widened to decimal. A final origin weight of 30000 and a final
                // destination weight of 29800 give -200, while an origin of 0 gives 0 whatever the
                // destination holds.
                return this.PesoLiquidoFinalOrigem == 0 ? 0 : this.PesoLiquidoFinalDestino - this.PesoLiquidoFinalOrigem;
            }
        }

        /// <summary>
        /// Número e série do conhecimento de frete separados por barra. Pode retornar vazio.
        /// </summary>
        public string NumeroESerieDoConhecimento
        {
            get
            {
                var stringRetorno = string.Empty;

                // Null and empty count as missing for both parts. Number "123" with series "1"
                // gives "123/1".
                if (!string.IsNullOrEmpty(this.NumeroDoConhecimento))
                {
                    stringRetorno = this.NumeroDoConhecimento;
                }

                // The slash is added only when both parts exist. Series "1" alone gives "1",
                // number "123" alone gives "123", and neither gives the empty string.
                if (!string.IsNullOrEmpty(stringRetorno) && !string.IsNullOrEmpty(this.SerieDoConhecimento))
                {
                    stringRetorno += "/";
                }

                if (!string.IsNullOrEmpty(this.SerieDoConhecimento))
                {
                    stringRetorno += this.SerieDoConhecimento;
                }

                return stringRetorno;
            }
        }

        private string captionDoContrato;

        public string CaptionDoContrato
        {
            get
            {
                return this.captionDoContrato;
            }

            set
            {
                if (string.Equals(this.captionDoContrato, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.captionDoContrato = value;
                this.ajr(jr.CaptionDoContrato);
            }
        }

        private string nomeDaTransportadora;

        public string NomeDaTransportadora
        {
            get
            {
                return this.nomeDaTransportadora;
            }

            set
            {
                if (string.Equals(this.nomeDaTransportadora, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.nomeDaTransportadora = value;
                this.ajr(jr.NomeDaTransportadora);
            }
        }

        private string numeroDoContrato;

        public string NumeroDoContrato
        {
            get
            {
                return this.numeroDoContrato;
            }

            set
            {
                if (string.Equals(this.numeroDoContrato, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.numeroDoContrato = value;
                this.ajr(jr.NumeroDoContrato);
            }
        }

        private string nomeDoProdutor;

        public string NomeDoProdutor
        {
            get
            {
                return this.nomeDoProdutor;
            }

            set
            {
                if (string.Equals(this.nomeDoProdutor, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.nomeDoProdutor = value;
                this.ajr(jr.NomeDoProdutor);
            }
        }

        private int? idFatura;

        /// <summary>
        /// A display-only invoice id with no column, unlike DispensaFatura, which is mapped.
        /// </summary>
        public int? IdFatura
        {
            get
            {
                return this.idFatura;
            }

            set
            {
                if (Nullable.Equals(this.idFatura, value))
                {
                    return;
                }

                this.idFatura = value;
                this.ajr(jr.IdFatura);
            }
        }

        private BindingList<DescontoEmRomaneio> descontosNaOrigem;

        /// <summary>
        /// No constructor or initializer sets this field, so the getter returns null until a list
        /// is assigned.
        /// </summary>
        public BindingList<DescontoEmRomaneio> DescontosNaOrigem
        {
            get
            {
                return this.descontosNaOrigem;
            }

            set
            {
                // This compares references. Adding to or removing from the same list never passes
                // through this setter, so ajr is not called for changes inside the list.
                if (object.Equals(this.descontosNaOrigem, value))
                {
                    return;
                }

                this.descontosNaOrigem = value;
                this.ajr(jr.DescontosNaOrigem);
            }
        }

        private BindingList<DescontoEmRomaneio> descontosNoDestino;

        public BindingList<DescontoEmRomaneio> DescontosNoDestino
        {
            get
            {
                return this.descontosNoDestino;
            }

            set
            {
                if (object.Equals(this.descontosNoDestino, value))
                {
                    return;
                }

                this.descontosNoDestino = value;
                this.ajr(jr.DescontosNoDestino);
            }
        }

        private List<Partida> debitosDoFrete;

        /// <summary>
        /// Holds Partida entries. The same reference-only guard applies, and this list is not
        /// cloned explicitly in Copia.
        /// </summary>
        public List<Partida> DebitosDoFrete
        {
            get
            {
                return this.debitosDoFrete;
            }

            set
            {
                if (object.Equals(this.debitosDoFrete, value))
                {
                    return;
                }

                this.debitosDoFrete = value;
                this.ajr(jr.DebitosDoFrete);
            }
        }

        private string descricaoDaPesagem;

        public string DescricaoDaPesagem
        {
            get
            {
                return this.descricaoDaPesagem;
            }

            set
            {
                if (string.Equals(this.descricaoDaPesagem, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.descricaoDaPesagem = value;
                this.ajr(jr.DescricaoDaPesagem);
            }
        }

        /// <summary>
        /// The backing field is declared after this property, which the language allows. The setter
        /// compares references with object.Equals, like the list setters.
        /// </summary>
        public LoteDTO Lote
        {
            get
            {
                return this.lote;
            }

            set
            {
                if (object.Equals(this.lote, value))
                {
                    return;
                }

                this.lote = value;
                this.ajr(jr.Lote);
            }
        }

        private LoteDTO lote;

        /// <summary>
        /// Clone receives destino by ref, but destino is a by-value parameter here. The caller's
        /// reference never changes, so the fields must be filled into the object the caller passed.
        /// </summary>
        public static void Copia(Romaneio origem, Romaneio destino)
        {
            CloneObject<Romaneio>.Clone(origem, ref destino);

            // These two lines come after the general clone, so their results replace whatever the
            // general clone left in the discount lists. They go through the setters, so ajr is
            // called when the reference differs.
            destino.DescontosNaOrigem = CloneObject<DescontoEmRomaneio>.Clone(origem.DescontosNaOrigem);
            destino.DescontosNoDestino = CloneObject<DescontoEmRomaneio>.Clone(origem.DescontosNoDestino);
        }

        /// <summary>
        /// Builds an empty Romaneio and fills it through Copia. The result has not been saved and
        /// carries whatever Id and TimeStamp were copied.
        /// </summary>
        public Romaneio Clona()
        {
            var clone = new Romaneio();
            Copia(this, clone);
            return clone;
        }

        /// <summary>
        /// A nested carrier for lot data, with auto-properties except for the validity date. It has
        /// no change guard and no ajr calls.
        /// </summary>
        public class LoteDTO
        {
            public int Id { get; set; }

            public byte[] TimeStamp { get; set; }

            public string Numero { get; set; }

            private DateTime? dataDeValidade;


            public DateTime? DataDeValidade
            {
                get
                {
                    return this.dataDeValidade;
                }

                set
                {
                    // Every assignment goes through ToUtc(), an extension method from the imported
                    // Infra.TypeExtension namespace. It is applied even when the value is null, as
                    // the type is DateTime?.
                    this.dataDeValidade = value.ToUtc();
                }
            }

            /// <summary>
            /// The date is assigned through its setter, so ToUtc runs again on a value that was
            /// already converted once.
            /// </summary>
            public static void Copia(LoteDTO origem, LoteDTO destino)
            {
                destino.DataDeValidade = origem.DataDeValidade;
                destino.Id = origem.Id;
                destino.Numero = origem.Numero;
                // Enumerable.ToArray builds a new array, so the copies do not share the byte
                // buffer. It throws ArgumentNullException when the source TimeStamp is null.
                destino.TimeStamp = origem.TimeStamp.ToArray();
            }

            /// <summary>
            /// Same pattern as Romaneio.Clona: a new instance filled by Copia, with no other setup.
            /// </summary>
            public LoteDTO Clona()
            {
                var clone = new LoteDTO();
                Copia(this, clone);
                return clone;
            }
        }

        /// <summary>
        /// Returns a new DTO on each call, holding the id, client, destination, agricultural year,
        /// state registration and the four document numbers. The values are read at call time, so
        /// later edits to this Romaneio do not change the DTO.
        /// </summary>
        public DocumentosDeRomaneioDTO ExtraiNumerosDosDocumentos()
        {
            return new DocumentosDeRomaneioDTO
            {
                Id = this.Id,
                IdCliente = this.IdCliente,
                IdLocalDestino = this.IdLocalDestino,
                IdAnoAgricola = this.IdAnoAgricola,
                InscricaoEstadual = this.InscricaoEstadual,
                NumeroNotaFiscalDestino = this.NumeroNotaFiscalDestino,
                NumeroNotaFiscalOrigem = this.NumeroNotaFiscalOrigem,
                NumeroRomaneioDestino = this.NumeroRomaneioDestino,
                NumeroRomaneioOrigem = this.NumeroRomaneioOrigem
            };
        }
    }
}
