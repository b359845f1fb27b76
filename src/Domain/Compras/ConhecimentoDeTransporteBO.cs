/*
 * Business object for a freight transport document, which keeps its fields and raises a change
 * notification only when a value really changes. Atualiza loads every field from a DTO through
 * those setters. Contabiliza turns the document into a balanced accounting entry: debits come from
 * a classification and a single credit goes to the carrier.
 * VinculaAutorizacaoDePagamentoDeServicos and DesvinculaAutorizacaoDePagamentoDeServicos lock and
 * unlock the document with a closing date and a payment authorization id. GeraEntrega converts the
 * net weight into a delivery against a purchase order item. The carrier is loaded lazily through
 * the shared repositorio and cached until IdTransportadora changes.
 */
namespace Domain.Compras
{
    using DataTransfer.DTO;
    using Domain.ContabilidadeGerencial;
    using Domain.Financeiro;
    using Infra;

    using System;
    using System.Linq;
    using System.Xml.Serialization;
    using static Constants.Constants.OrigensDeFretes;

    /// <summary>
    /// Uses the repositorio, Id, TimeStamp and OnPropertyChanged members it inherits through
    /// BasicBO; the repositorio is handed on to every object this class loads or creates.
    /// </summary>
    public class ConhecimentoDeTransporteBO : BasicBO
    {
        private int idEmpresa;

        public int IdEmpresa
        {
            get
            {
                return this.idEmpresa;
            }

            set
            {
                // Each setter in this class returns early on an equal value. Re-assigning the same
                // data, as Atualiza does on an unchanged DTO, therefore raises no notification.
                if (this.idEmpresa == value)
                {
                    return;
                }

                this.idEmpresa = value;
                this.OnPropertyChanged(Properties.IdEmpresa);
            }
        }

        private int idAnoAgricola;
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
                this.OnPropertyChanged(Properties.IdAnoAgricola);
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
                // DateTime.Equals compares ticks only, so two values that differ only in Kind
                // count as equal and do not notify.
                if (DateTime.Equals(this.dataDeEmissao, value))
                {
                    return;
                }

                this.dataDeEmissao = value;
                this.OnPropertyChanged(Properties.DataDeEmissao);
            }
        }

        private DateTime dataDeEntrada;
        public DateTime DataDeEntrada
        {
            get
            {
                return this.dataDeEntrada;
            }

            set
            {
                if (DateTime.Equals(this.dataDeEntrada, value))
                {
                    return;
                }

                this.dataDeEntrada = value;
                this.OnPropertyChanged(Properties.DataDeEntrada);
            }
        }

        /// <summary>
        /// Null means the document has no number. Contabiliza treats null, zero or negative numbers
        /// alike and leaves NumeroDocumento empty.
        /// </summary>
        private int? numero = null;
        public int? Numero
        {
            get
            {
                return this.numero;
            }

            set
            {
                if (Nullable<int>.Equals(this.numero, value))
                {
                    return;
                }

                this.numero = value;
                this.OnPropertyChanged(Properties.Numero);
            }
        }

        private string serie;
        public string Serie
        {
            get
            {
                return this.serie;
            }
            set
            {
                // The ordinal comparison is case-sensitive, and null and "" are different values,
                // so changing between them notifies.
                if (string.Equals(this.serie, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.serie = value;
                this.OnPropertyChanged(Properties.Serie);
            }
        }

        private int? idTransportadora;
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
                // Transportadora is derived from this id, so listeners are told it changed as
                // well.
                this.OnPropertyChanged(Properties.Transportadora);
                this.OnPropertyChanged(Properties.IdTransportadora);
                // Dropping the cached carrier makes the next read of Transportadora query the
                // repository with the new id.
                this.transportadora = null;
            }
        }

        private string nomeDoMotorista;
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
                this.OnPropertyChanged(Properties.NomeDoMotorista);
            }
        }

        private string placaDoVeiculo1;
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
                this.OnPropertyChanged(Properties.PlacaDoVeiculo1);
            }
        }

        private string placaDoVeiculo2;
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
                this.OnPropertyChanged(Properties.PlacaDoVeiculo2);
            }
        }

        private int pesoBruto;
        public int PesoBruto
        {
            get
            {
                return this.pesoBruto;
            }

            set
            {
                if (this.pesoBruto == value)
                {
                    return;
                }

                this.pesoBruto = value;
                this.OnPropertyChanged(Properties.PesoBruto);
            }
        }

        private int tara;
        public int Tara
        {
            get
            {
                return this.tara;
            }

            set
            {
                if (this.tara == value)
                {
                    return;
                }

                this.tara = value;
                this.OnPropertyChanged(Properties.Tara);
            }
        }

        /// <summary>
        /// The net weight is stored as given and is not computed from PesoBruto and Tara here.
        /// GeraEntrega divides it by the unit multiple to get a quantity.
        /// </summary>
        private int pesoLiquido;
        public int PesoLiquido
        {
            get
            {
                return this.pesoLiquido;
            }

            set
            {
                if (this.pesoLiquido == value)
                {
                    return;
                }

                this.pesoLiquido = value;
                this.OnPropertyChanged(Properties.PesoLiquido);
            }
        }

        private decimal valorPorTonelada;
        public decimal ValorPorTonelada
        {
            get
            {
                return this.valorPorTonelada;
            }

            set
            {
                if (decimal.Equals(this.valorPorTonelada, value))
                {
                    return;
                }

                this.valorPorTonelada = value;
                this.OnPropertyChanged(Properties.ValorPorTonelada);
            }
        }

        private decimal valorTotalBruto;
        public decimal ValorTotalBruto
        {
            get
            {
                return this.valorTotalBruto;
            }

            set
            {
                if (decimal.Equals(this.valorTotalBruto, value))
                {
                    return;
                }

                this.valorTotalBruto = value;
                this.OnPropertyChanged(Properties.ValorTotalBruto);
            }
        }

        private decimal pesoBaseDesconto;
        public decimal PesoBaseDesconto
        {
            get
            {
                return this.pesoBaseDesconto;
            }

            set
            {
                if (decimal.Equals(this.pesoBaseDesconto, value))
                {
                    return;
                }

                this.pesoBaseDesconto = value;
                this.OnPropertyChanged(Properties.PesoBaseDesconto);
            }
        }

        private decimal precoDesconto;
        public decimal PrecoDesconto
        {
            get
            {
                return this.precoDesconto;
            }

            set
            {
                if (decimal.Equals(this.precoDesconto, value))
                {
                    return;
                }

                this.precoDesconto = value;
                this.OnPropertyChanged(Properties.PrecoDesconto);
            }
        }

        private decimal valorDesconto;
        public decimal ValorDesconto
        {
            get
            {
                return this.valorDesconto;
            }

            set
            {
                if (decimal.Equals(this.valorDesconto, value))
                {
                    return;
                }

                this.valorDesconto = value;
                this.OnPropertyChanged(Properties.ValorDesconto);
            }
        }

        /// <summary>
        /// The net value is the amount of the accounting entry and of its credit in Contabiliza. It
        /// is also the base for the unit price in GeraEntrega.
        /// </summary>
        private decimal valorTotalLiquido;
        public decimal ValorTotalLiquido
        {
            get
            {
                return this.valorTotalLiquido;
            }

            set
            {
                if (decimal.Equals(this.valorTotalLiquido, value))
                {
                    return;
                }

                this.valorTotalLiquido = value;
                this.OnPropertyChanged(Properties.ValorTotalLiquido);
            }
        }
        
        private string observacoes;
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
                this.OnPropertyChanged(Properties.Observacoes);
            }
        }

        /// <summary>
        /// Set together with IdAutorizacaoDePagamento by VinculaAutorizacaoDePagamentoDeServicos;
        /// if either one is non-null, a new link is refused.
        /// </summary>
        private DateTime? dataDeFechamento;
        public DateTime? DataDeFechamento
        {
            get
            {
                return this.dataDeFechamento;
            }
            set
            {
                if (Nullable.Equals(this.dataDeFechamento, value))
                {
                    return;
                }

                this.dataDeFechamento = value;
                this.OnPropertyChanged(Properties.DataDeFechamento);
            }
        }

        private int? idAutorizacaoDePagamento;
        public int? IdAutorizacaoDePagamento
        {
            get
            {
                return this.idAutorizacaoDePagamento;
            }
            set
            {
                if (Nullable.Equals(this.idAutorizacaoDePagamento, value))
                {
                    return;
                }

                this.idAutorizacaoDePagamento = value;
                this.OnPropertyChanged(Properties.IdAutorizacaoDePagamento);
            }
        }

        /// <summary>
        /// Passed through OrigemDeLancamentoContabil, imported statically from OrigensDeFretes, to
        /// choose the origin of the accounting entry.
        /// </summary>
        private string origem;
        public string Origem
        {
            get
            {
                return origem;
            }
            set
            {
                if (string.Equals(this.origem, value, StringComparison.Ordinal))
                {
                    return;
                }

                origem = value;
                this.OnPropertyChanged(Properties.Origem);
            }
        }

        private int? idOrigem;
        public int? IdOrigem
        {
            get
            {
                return idOrigem;
            }
            set
            {
                if (Nullable.Equals(this.idOrigem, value))
                {
                    return;
                }

                idOrigem = value;
                this.OnPropertyChanged(Properties.IdOrigem);
            }
        }

        private int? tipoDeSincronizacaoDePesos = null;
        public int? TipoDeSincronizacaoDePesos
        {
            get
            {
                return this.tipoDeSincronizacaoDePesos;
            }
            set
            {
                if (Nullable.Equals(this.tipoDeSincronizacaoDePesos, value))
                {
                    return;
                }

                this.tipoDeSincronizacaoDePesos = value;
                this.OnPropertyChanged(Properties.TipoDeSincronizacaoDePesos);
            }
        }

        /// <summary>
        /// Null when the DTO has no purchase order, and in that case GeraEntrega produces nothing.
        /// </summary>
        private int? idItemDeOrdemDeCompra;
        public int? IdItemDeOrdemDeCompra
        {
            get
            {
                return this.idItemDeOrdemDeCompra;
            }
            set
            {
                if (Nullable.Equals(this.idItemDeOrdemDeCompra, value))
                {
                    return;
                }

                this.idItemDeOrdemDeCompra = value;
                this.OnPropertyChanged(Properties.IdItemDeOrdemDeCompra);
            }
        }

        /// <summary>
        /// Cache for Transportadora. It is filled on first read and cleared by the IdTransportadora
        /// setter.
        /// </summary>
        private ClienteFornecedorBO transportadora = null;
        public ClienteFornecedorBO Transportadora
        {
            get
            {
                // A carrier that is already cached is returned without querying again.
                if (this.transportadora != null)
                {
                    return this.transportadora;
                }

                // Without an id there is nothing to load, so null is returned and nothing is
                // cached.
                if (!this.idTransportadora.HasValue)
                {
                    return null;
                }

                this.transportadora = 
                    this.repositorio
                        .ClientesFornecedores
                        .Consulta(this.idTransportadora.Value);

                if (this.transportadora == null)
                {
                    // An id that the repository cannot resolve is treated as an error rather than
                    // returned as null.
                    throw new Exception("Transportadora não encontrada!");
                }

                // The loaded carrier gets this object's repositorio only if it has none of its
                // own, so it can load its own related data.
                this.transportadora.Repositorio =
                    this.transportadora.Repositorio ?? 
                        this.repositorio;

                return this.transportadora;
            }
        }
        
        /// <summary>
        /// Copies every field from the DTO through the public setters, so each changed field
        /// notifies on its own. A new IdTransportadora also drops the cached carrier. A null
        /// OrdemDeCompra leaves IdItemDeOrdemDeCompra null, and TimeStamp is copied too. A null DTO
        /// throws NullReferenceException.
        /// </summary>
        public void Atualiza(ConhecimentoDeTransporteDTO conhecimentoDTO)
        {
            this.DataDeEmissao = conhecimentoDTO.DataDeEmissao;
            this.DataDeEntrada = conhecimentoDTO.DataDeEntrada;
            this.DataDeFechamento = conhecimentoDTO.DataDeFechamento;
            this.IdAnoAgricola = conhecimentoDTO.IdAnoAgricola;
            this.IdAutorizacaoDePagamento = conhecimentoDTO.IdAutorizacaoDePagamento;
            this.IdEmpresa = conhecimentoDTO.IdEmpresa;
            this.IdItemDeOrdemDeCompra = conhecimentoDTO.OrdemDeCompra?.IdItemDeOrdem;
            this.IdOrigem = conhecimentoDTO.IdOrigem;
            this.IdTransportadora = conhecimentoDTO.IdTransportadora;
            this.NomeDoMotorista = conhecimentoDTO.NomeDoMotorista;
            this.Numero = conhecimentoDTO.Numero;
            this.Observacoes = conhecimentoDTO.Observacoes;
            this.Origem = conhecimentoDTO.Origem;
            this.PesoBaseDesconto = conhecimentoDTO.PesoBaseDesconto;
            this.PesoBruto = conhecimentoDTO.PesoBruto;
            this.PesoLiquido = conhecimentoDTO.PesoLiquido;
            this.PlacaDoVeiculo1 = conhecimentoDTO.PlacaDoVeiculo1;
            this.PlacaDoVeiculo2 = conhecimentoDTO.PlacaDoVeiculo2;
            this.PrecoDesconto = conhecimentoDTO.PrecoDesconto;
            this.Serie = conhecimentoDTO.Serie;
            this.Tara = conhecimentoDTO.Tara;
            this.TimeStamp = conhecimentoDTO.TimeStamp;
            this.TipoDeSincronizacaoDePesos = conhecimentoDTO.TipoDeSincronizacaoDePesos;
            this.ValorDesconto = conhecimentoDTO.ValorDesconto;
            this.ValorPorTonelada = conhecimentoDTO.ValorPorTonelada;
            this.ValorTotalBruto = conhecimentoDTO.ValorTotalBruto;
            this.ValorTotalLiquido = conhecimentoDTO.ValorTotalLiquido;
        }

        /// <summary>
        /// Builds an entry dated at DataDeEntrada for the net value. It reads Transportadora, so
        /// IdTransportadora must point to an existing carrier. A null id makes Transportadora.Nome
        /// throw, and an unknown id throws "Transportadora não encontrada!".
        /// </summary>
        public LancamentoContabilBO Contabiliza(ClassificacaoContabilDTO classificacao)
        {
            // Numero 123 gives NumeroDocumento "CTRC 123"; null or 0 gives null. IdOrigem ties the
            // entry back to this document's Id.
            LancamentoContabilBO lancamento = 
                new LancamentoContabilBO
                {
                    DataReferencia = this.DataDeEntrada,
                    Historico = $"FRETE A PAGAR A {Transportadora.Nome}",
                    IdAnoAgricola = this.IdAnoAgricola,
                    IdEmpresa = this.IdEmpresa,
                    IdOrigem = this.Id,
                    NumeroDocumento = this.Numero == null || this.Numero <= 0 ? null : $"CTRC {this.Numero}",
                    Origem = OrigemDeLancamentoContabil(this.Origem),
                    Valor = this.ValorTotalLiquido,
                    Repositorio = this.repositorio
                };

            // Each classification item adds one debit for its own Valor. IdContaContabil.Value
            // throws InvalidOperationException on an item without an account. The debits are not
            // summed or checked against ValorTotalLiquido here.
            foreach (ClassificacaoContabilDTO.Item item in classificacao.Itens)
            {
                LancamentoContabilBO.Partida partidaDebito =
                    new LancamentoContabilBO.Partida
                    {
                        IdContaContabil = item.IdContaContabil.Value,
                        IdCentroDeCustos = item.IdCentroDeCustos,
                        IdUnidadeDeNegocios = item.IdUnidadeDeNegocio,
                        IdClienteFornecedor = item.IdClienteFornecedor,
                        IdImovelRural = item.IdImovelRural,
                        ValorDebito = item.Valor
                    };
                lancamento.AdicionaPartida(partidaDebito);
            }

            // One credit for the whole net value goes to the carrier's supplier account and names
            // the carrier. IdContaFornecedor must have a value or .Value throws.
            LancamentoContabilBO.Partida partidaCredito =
                new LancamentoContabilBO.Partida
                {
                    IdContaContabil = this.Transportadora.IdContaFornecedor.Value,
                    IdClienteFornecedor = this.IdTransportadora,
                    ValorCredito = this.ValorTotalLiquido
                };
            lancamento.AdicionaPartida(partidaCredito);

            return lancamento;
        }

        /// <summary>
        /// Links a payment authorization, and only once. A document that already has a closing date
        /// or an authorization id throws, and none of its fields change.
        /// </summary>
        public void VinculaAutorizacaoDePagamentoDeServicos(AutorizacaoDePagamentoDeServicosDTO autorizacao)
        {
            if (this.DataDeFechamento != null
                || this.IdAutorizacaoDePagamento != null)
            {
                throw new Exception($"O conhecimento {this.Id} já está com o pagamento autorizado!");
            }

            // The closing date is taken from the authorization, not from the current time.
            this.DataDeFechamento = autorizacao.Data;
            this.IdAutorizacaoDePagamento = autorizacao.Id;
        }

        /// <summary>
        /// Clears both fields without any check, so calling it on an unlinked document changes
        /// nothing and raises no notification.
        /// </summary>
        public void DesvinculaAutorizacaoDePagamentoDeServicos()
        {
            this.DataDeFechamento = null;
            this.IdAutorizacaoDePagamento = null;
        }

        /// <summary>
        /// Builds a delivery for the linked purchase order item, using the net weight as the
        /// quantity. It returns null when there is no order item or when the item's unit of measure
        /// cannot convert the weight. It throws when the order cannot be found.
        /// </summary>
        public EntregaDeCompraBO GeraEntrega()
        {
            if (!this.IdItemDeOrdemDeCompra.HasValue)
            {
                return null;
            }

            OrdemDeCompraBO ordem =
                this.repositorio
                    .OrdensDeCompras
                    .ConsultaOrdemPeloIdDoItem(this.IdItemDeOrdemDeCompra.Value);

            if (ordem == null)
            {
                throw new Exception($"Ordem de compra relacionada ao conhecimento de transporte não encontrada!");
            }

            // The loaded order is given this object's repositorio unconditionally, which replaces
            // any it already had.
            ordem.Repositorio = this.repositorio;

            OrdemDeCompraBO.ItemBO item =
                ordem.Itens
                     .FirstOrDefault(i => i.Id == this.IdItemDeOrdemDeCompra.Value);

            // A missing unit or a zero multiple would make the division below impossible, so no
            // delivery is produced.
            if (item.UnidadeDeMedida == null
                || item.UnidadeDeMedida.Multiplo == decimal.Zero)
            {
                return null;
            }

            // Converts kilograms-like weight into order units by dividing by the multiple. For
            // example, PesoLiquido 30000 with Multiplo 1000 gives 30, and with Multiplo 60 gives
            // 500.
            decimal peso =
                (decimal)this.PesoLiquido / item.UnidadeDeMedida.Multiplo;

            EntregaDeCompraBO entrega =
                new EntregaDeCompraBO
                {
                    IdOrigem = this.Id,
                    IdItemDeOrdemDeCompra = this.IdItemDeOrdemDeCompra.Value,
                    Origem = Constants.VO.OrigemDeEntregaDeCompraVO.ConhecimentoDeTransporte.Codigo,
                    PrecoUnitario = peso == decimal.Zero ?
                        this.ValorTotalLiquido :
                        decimal.Round(this.ValorTotalLiquido / peso, 4),
                    Quantidade = peso,
                    Repositorio = this.repositorio
                };

            return entrega;
        }
    }
}
