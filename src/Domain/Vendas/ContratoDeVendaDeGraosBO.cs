/*
 * Models a grain sales contract: scalar terms, child lists of deliveries, payment instalments and
 * linked purchases, plus lazily loaded client, stock item, business unit and shipped and confirmed
 * loads, all read through the inherited repositorio. Atualiza copies a DTO into the object and
 * rebuilds the child lists through the Adiciona methods. Each child subscribes to the contract's
 * PropertyChanged, so later "Id" or "Repositorio" changes reach it. GeraPrevisoesFinanceiras and
 * AtualizaPrevisoesFinanceiras turn the instalments into "Previsao" receivables, creating new ones
 * or reusing an existing list by position.
 */
using DataTransfer.DTO;
using Domain.ContabilidadeGerencial;
using Domain.Estoques;
using Domain.Financeiro;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using static Constants.Constants;

namespace Domain.Vendas
{
    public class ContratoDeVendaDeGraosBO : BasicBO
    {
        /// <summary>
        /// Nullable backing ids: the lazy getters below call .Value on them, so reading Cliente,
        /// ItemDeEstoque or UnidadeDeNegocio before the matching Id was set throws
        /// InvalidOperationException, while the int properties read 0.
        /// </summary>
        int? idCliente;
        int? idItemDeEstoque;
        int? idUnidadeDeNegocio;
        /// <summary>
        /// Cached related objects; each Id setter nulls its cache so the next read reloads from the
        /// repository.
        /// </summary>
        ClienteFornecedorBO cliente;
        ItemDeEstoqueBO itemDeEstoque;
        UnidadeDeNegocioBO unidadeDeNegocio;

        public int IdAnoAgricola { get; set; }
        public DateTime DataDoContrato { get; set; }
        public string Tipo { get; set; }
        public string Criterio { get; set; }
        public string ResponsabilidadeDoFrete { get; set; }
        public string Numero { get; set; }
        public int IdEmpresa { get; set; }
        public int IdCliente { get => idCliente ?? default(int); set { idCliente = value; cliente = null; } }
        public int IdItemDeEstoque { get => idItemDeEstoque ?? default(int); set { idItemDeEstoque = value; itemDeEstoque = null; } }
        public string LocalDeEntrega { get; set; }
        public int VolumeNegociado { get; set; }
        public decimal PrecoDeVenda { get; set; }
        public decimal Custos { get; set; }
        public string Observacoes { get; set; }
        public string NumeroDoContratoDoCliente { get; set; }
        public string Situacao { get; set; }
        public int IdUnidadeDeNegocio { get => idUnidadeDeNegocio ?? default(int); set { idUnidadeDeNegocio = value; unidadeDeNegocio = null; } }
        public int? IdCorretor { get; set; }
        public bool DispensaFatura { get; set; }
        public bool PossuiPrevisaoFinanceira { get; set; }
        /// <summary>
        /// Sale price divided by 60; e.g. PrecoDeVenda 120 gives 2.
        /// </summary>
        public decimal PrecoPorKg => PrecoDeVenda / 60;

        public ClienteFornecedorBO Cliente
        {
            get
            {
                // Load once; a repository miss throws instead of caching null.
                if (cliente != null) return cliente;
                cliente = repositorio.ClientesFornecedores.Consulta(idCliente.Value);
                if (cliente == null) throw new Exception(String.Format("Cliente {0} não encontrado!", idCliente.Value));
                // Keeps a repository the client already carries and only fills it in when missing,
                // unlike ItemDeEstoque below, which always overwrites it.
                cliente.Repositorio = cliente.Repositorio ?? repositorio;
                return cliente;
            }
        }

        public UnidadeDeNegocioBO UnidadeDeNegocio
        {
            get
            {
                if (unidadeDeNegocio != null) return unidadeDeNegocio;
                unidadeDeNegocio = repositorio.UnidadesDeNegocio.ConsultaUnidade(idUnidadeDeNegocio.Value);
                if (unidadeDeNegocio == null) throw new Exception(String.Format("Unidade de negócio {0} não encontrada!", idUnidadeDeNegocio.Value));
                unidadeDeNegocio.Repositorio = unidadeDeNegocio.Repositorio ?? repositorio;
                return unidadeDeNegocio;
            }
        }

        public ItemDeEstoqueBO ItemDeEstoque
        {
            get
            {
                if (itemDeEstoque != null) return itemDeEstoque;
                itemDeEstoque = repositorio.ItensDeEstoque.Consulta(idItemDeEstoque.Value);
                if (itemDeEstoque == null) throw new Exception(String.Format("Item de estoque {0} não encontrado!", idItemDeEstoque.Value));
                itemDeEstoque.Repositorio = repositorio;
                return itemDeEstoque;
            }
        }

        public List<Entrega> Entregas { get; } = new List<Entrega>();
        public List<Parcela> Parcelas { get; } = new List<Parcela>();

        List<CargaExpedida> cargasExpedidas;
        /// <summary>
        /// Loaded on first access with the Id current at that moment and kept for the life of this
        /// instance; there is no setter or reset.
        /// </summary>
        public List<CargaExpedida> CargasExpedidas
        {
            get
            {
                if (cargasExpedidas != null) return cargasExpedidas;
                cargasExpedidas = repositorio.ContratosDeVendaDeGraos.ListaCargasExpedidas(Id);
                return cargasExpedidas;
            }
        }

        List<CargaConfirmada> cargasConfirmadas;
        public List<CargaConfirmada> CargasConfirmadas
        {
            get
            {
                if (cargasConfirmadas != null) return cargasConfirmadas;
                cargasConfirmadas = repositorio.ContratosDeVendaDeGraos.ListaCargasConfirmadas(Id);
                return cargasConfirmadas;
            }
        }

        public List<CompraVinculada> ComprasVinculadas { get; } = new List<CompraVinculada>();

        /// <summary>
        /// Criterio is compared with literal strings, so any other value makes both flags false.
        /// </summary>
        public bool IsPesoEClassificacaoNaOrigem => Criterio == "ORIGEM";
        public bool IsPesoEClassificacaoNoDestino => Criterio == "DESTINO";
        public bool IsPrecoFixo => Tipo == TipoDeContratoDeVendaDeGraos.PrecoFixo;
        public bool IsPrecoAFixar => Tipo == TipoDeContratoDeVendaDeGraos.PrecoAFixar;
        /// <summary>
        /// Rounded to two decimals; e.g. VolumeNegociado 1000 and PrecoDeVenda 120 give 1000 × 2 =
        /// 2000.00.
        /// </summary>
        public decimal ValorTotalBruto => Decimal.Round(VolumeNegociado * PrecoPorKg, 2);

        /// <summary>
        /// Stamps the child with the contract's current Id and repository, then subscribes it so
        /// later changes to either are copied into it by its ContratoChanged.
        /// </summary>
        public void AdicionaEntrega(Entrega entrega)
        {
            Entregas.Add(entrega);
            entrega.IdContratoDeVenda = Id;
            entrega.Repositorio = repositorio;
            PropertyChanged += entrega.ContratoChanged;
        }

        /// <summary>
        /// Adds in enumeration order, which also fixes instalment numbering for Parcelas.
        /// </summary>
        public void AdicionaEntregas(IEnumerable<Entrega> entregas)
        {
            foreach (var entrega in entregas) AdicionaEntrega(entrega);
        }

        public void AdicionaParcela(Parcela parcela)
        {
            Parcelas.Add(parcela);
            parcela.IdContratoDeVenda = Id;
            parcela.Repositorio = repositorio;
            PropertyChanged += parcela.ContratoChanged;
        }

        public void AdicionaParcelas(IEnumerable<Parcela> parcelas)
        {
            foreach (var parcela in parcelas) AdicionaParcela(parcela);
        }

        public void AdicionaCompraVinculada(CompraVinculada compraVinculada)
        {
            ComprasVinculadas.Add(compraVinculada);
            compraVinculada.IdContrato = Id;
            compraVinculada.Repositorio = repositorio;
            PropertyChanged += compraVinculada.ContratoChanged;
        }

        public void AdicionaComprasVinculadas(IEnumerable<CompraVinculada> comprasVinculadas)
        {
            foreach (var compraVinculada in comprasVinculadas) AdicionaCompraVinculada(compraVinculada);
        }

        /// <summary>
        /// Unsubscribes the handler as well, so a removed purchase no longer follows Id or
        /// Repositorio changes.
        /// </summary>
        public void RemoveCompraVinculada(CompraVinculada compraVinculada)
        {
            ComprasVinculadas.Remove(compraVinculada);
            PropertyChanged -= compraVinculada.ContratoChanged;
        }

        public void RemoveComprasVinculadas(IEnumerable<CompraVinculada> comprasVinculadas)
        {
            // ToList snapshots the input first, because Atualiza passes ComprasVinculadas itself
            // and removing from a list while enumerating it would throw.
            foreach (var compraVinculada in comprasVinculadas.ToList()) RemoveCompraVinculada(compraVinculada);
        }

        /// <summary>
        /// Delivery window with a quantity; its contract id is kept in step through
        /// ContratoChanged.
        /// </summary>
        public class Entrega : BasicBO
        {
            public int IdContratoDeVenda { get; set; }
            public DateTime DataInicial { get; set; }
            public DateTime DataFinal { get; set; }
            public int Quantidade { get; set; }

            /// <summary>
            /// Reacts only to "Id" and "Repositorio"; other property names are ignored. The cast
            /// assumes the sender is a contract.
            /// </summary>
            public void ContratoChanged(object sender, PropertyChangedEventArgs e)
            {
                switch (e.PropertyName)
                {
                    case "Id": IdContratoDeVenda = (sender as ContratoDeVendaDeGraosBO).Id; break;
                    case "Repositorio": Repositorio = (sender as ContratoDeVendaDeGraosBO).Repositorio; break;
                }
            }
        }

        /// <summary>
        /// Payment instalment; its position in Parcelas determines the "n/total" number of the
        /// receivable built from it.
        /// </summary>
        public class Parcela : BasicBO
        {
            public int IdContratoDeVenda { get; set; }
            public DateTime Data { get; set; }
            public int Quantidade { get; set; }
            public decimal ValorEstimado { get; set; }

            public void ContratoChanged(object sender, PropertyChangedEventArgs e)
            {
                switch (e.PropertyName)
                {
                    case "Id": IdContratoDeVenda = (sender as ContratoDeVendaDeGraosBO).Id; break;
                    case "Repositorio": Repositorio = (sender as ContratoDeVendaDeGraosBO).Repositorio; break;
                }
            }
        }

        /// <summary>
        /// Link to an order item with a decimal quantity; IdContrato follows the contract's Id the
        /// same way as the other children.
        /// </summary>
        public class CompraVinculada : BasicBO
        {
            public int IdContrato { get; set; }
            public int IdItemDeOrdem { get; set; }
            public decimal Quantidade { get; set; }

            public void ContratoChanged(object sender, PropertyChangedEventArgs e)
            {
                switch (e.PropertyName)
                {
                    case "Id": IdContrato = (sender as ContratoDeVendaDeGraosBO).Id; break;
                    case "Repositorio": Repositorio = (sender as ContratoDeVendaDeGraosBO).Repositorio; break;
                }
            }
        }

        /// <summary>
        /// Read-only rows returned by the repository for CargasExpedidas; they are not subscribed
        /// to contract changes.
        /// </summary>
        public class CargaExpedida
        {
            public int IdContrato { get; set; }
            public string TipoDeDocumento { get; set; }
            public int IdDocumento { get; set; }
            public decimal Quantidade { get; set; }
        }

        public class CargaConfirmada
        {
            public int IdContrato { get; set; }
            public string TipoDeDocumento { get; set; }
            public int IdDocumento { get; set; }
            public decimal Quantidade { get; set; }
        }

        /// <summary>
        /// Overwrites every scalar and rebuilds the three child lists from the DTO. Setting the id
        /// properties also clears the cached client, item and business unit.
        /// </summary>
        public void Atualiza(ContratoDeVendaDeGraosDTO contratoDTO)
        {
            Criterio = contratoDTO.Criterio;
            Custos = contratoDTO.Custos;
            DataDoContrato = contratoDTO.DataDoContrato;
            DispensaFatura = contratoDTO.DispensaFatura;
            // Id is set before any child is added, so each new child receives this Id from the
            // Adiciona methods.
            Id = contratoDTO.Id;
            IdAnoAgricola = contratoDTO.IdAnoAgricola;
            IdCliente = contratoDTO.IdCliente;
            IdCorretor = contratoDTO.IdCorretor;
            IdEmpresa = contratoDTO.IdEmpresa;
            IdItemDeEstoque = contratoDTO.IdItemDeEstoque;
            IdUnidadeDeNegocio = contratoDTO.IdUnidadeDeNegocio;
            LocalDeEntrega = contratoDTO.LocalDeEntrega;
            Numero = contratoDTO.Numero;
            NumeroDoContratoDoCliente = contratoDTO.NumeroDoContratoDoCliente;
            Observacoes = contratoDTO.Observacoes;
            PrecoDeVenda = contratoDTO.PrecoDeVenda;
            ResponsabilidadeDoFrete = contratoDTO.ResponsabilidadeDoFrete;
            Situacao = contratoDTO.Situacao;
            Tipo = contratoDTO.Tipo;
            VolumeNegociado = contratoDTO.VolumeNegociado;
            TimeStamp = contratoDTO.TimeStamp;

            Entregas.Clear();
            foreach (var e in contratoDTO.Entregas)
            {
                // Summary rows in the DTO are skipped, so only real deliveries become children.
                if (e.IsSummary) continue;
                var entrega = new Entrega { Id = e.Id, DataInicial = e.DataInicial, DataFinal = e.DataFinal, Quantidade = e.Quantidade };
                AdicionaEntrega(entrega);
            }

            Parcelas.Clear();
            foreach (var p in contratoDTO.Parcelas)
            {
                if (p.IsSummary) continue;
                var parcela = new Parcela { Id = p.Id, Data = p.Data, Quantidade = p.Quantidade, ValorEstimado = p.ValorEstimado };
                AdicionaParcela(parcela);
            }

            // Existing linked purchases are removed through RemoveCompraVinculada so they are
            // unsubscribed. A null list in the DTO leaves the contract with none.
            RemoveComprasVinculadas(ComprasVinculadas);
            if (contratoDTO.ComprasVinculadas != null)
                foreach (var cv in contratoDTO.ComprasVinculadas)
                {
                    // The IdContrato copied from the DTO is replaced by this contract's Id inside
                    // AdicionaCompraVinculada.
                    var compraVinculada = new CompraVinculada { Id = cv.Id, IdContrato = cv.IdContrato, IdItemDeOrdem = cv.IdItemDeOrdem, Quantidade = cv.Quantidade };
                    AdicionaCompraVinculada(compraVinculada);
                }
        }

        /// <summary>
        /// Builds one new receivable per instalment in list order; throws when there are no
        /// instalments.
        /// </summary>
        public List<ContaAReceberBO> GeraPrevisoesFinanceiras()
        {
            if (Parcelas == null || !Parcelas.Any()) throw new Exception("Vencimentos não definidos no contrato!");
            var previsoes = new List<ContaAReceberBO>();
            foreach (var parcela in Parcelas)
            {
                var previsao = criaPrevisaoFinanceira(parcela);
                previsoes.Add(previsao);
            }
            return previsoes;
        }

        /// <summary>
        /// Matches instalments to existing forecasts by index. Reused forecasts keep their other
        /// fields; only dates, instalment number and value are rewritten. The passed list is
        /// changed in place to hold only the unmatched leftovers, for the caller to delete.
        /// </summary>
        public List<ContaAReceberBO> AtualizaPrevisoesFinanceiras(List<ContaAReceberBO> previsoes)
        {
            var retorno = new List<ContaAReceberBO>();
            // Atualiza
            for (int i = 0; i < Parcelas.Count; i++)
            {
                var parcela = Parcelas[i];
                // More instalments than forecasts: the surplus gets new receivables. E.g. 4
                // instalments and 2 forecasts give 2 updated plus 2 new, and the input list ends
                // empty.
                if (previsoes.Count <= i)
                {
                    var previsao = criaPrevisaoFinanceira(parcela);
                    retorno.Add(previsao);
                }
                else
                {
                    var previsao = previsoes[i];
                    previsao.DataEmissao = DataDoContrato;
                    previsao.DataVencimento = parcela.Data;
                    previsao.DataFluxoDeCaixa = parcela.Data;
                    previsao.NumeroParcela = string.Format("{0}/{1}", i + 1, Parcelas.Count);
                    previsao.ValorPrincipal = parcela.ValorEstimado;
                    retorno.Add(previsao);
                    // Marks the forecast as consumed so the cleanup below does not return it as a
                    // leftover.
                    previsoes[i] = null;
                }
            }

            // E.g. 3 instalments and 5 forecasts: positions 3 and 4 remain non-null and become the
            // list's only contents.
            var previsoesParaExcluir = previsoes.Where(p => p != null).ToList();
            previsoes.Clear();
            previsoes.AddRange(previsoesParaExcluir);
            return retorno;
        }

        /// <summary>
        /// Numbers the instalment by its position in Parcelas, e.g. the second of three gives
        /// "2/3". Reading UnidadeDeNegocio and ItemDeEstoque can trigger repository loads and their
        /// not-found exceptions. The business unit recorded is the unit's IdUnidadeMae, not the
        /// contract's own unit id. The observation formats the volume with group separators, e.g.
        /// 12000 as "12,000" under a culture using commas.
        /// </summary>
        private ContaAReceberBO criaPrevisaoFinanceira(Parcela parcela)
        {
            int numeroParcela = Parcelas.IndexOf(parcela) + 1;
            int parcelas = Parcelas.Count;
            return new ContaAReceberBO
            {
                Tipo = "Previsao",
                IdMoeda = 1,
                IdEmpresa = IdEmpresa,
                IdCliente = IdCliente,
                IdUnidadeDeNegocio = UnidadeDeNegocio.IdUnidadeMae,
                ValorPrincipal = parcela.ValorEstimado,
                IdAnoAgricola = IdAnoAgricola,
                DataEmissao = DataDoContrato,
                DataVencimento = parcela.Data,
                DataFluxoDeCaixa = parcela.Data,
                Origem = "Contrato Grãos",
                IdOrigem = Id,
                NumeroDocumento = "Contrato " + Numero,
                NumeroParcela = string.Format("{0}/{1}", numeroParcela, parcelas),
                Observacoes = string.Format("{0:#,##0} {1} de {2}", VolumeNegociado, ItemDeEstoque.Unidade.Abreviatura, ItemDeEstoque.Nome),
            };
        }
    }
}
