/*
 * Holds the stored fields of an outgoing invoice record and the related records it loads on
 * demand. Each settable property compares the new value with the stored one and, only on a real
 * change, stores it and calls ln with one or more jr members. The Id properties also clear a
 * cached related object, so the matching read-only property loads it again through repositorio on
 * its next read. Most loaded objects are given this record's repositorio when they have none, so
 * their own lookups can use the same source.
 */
using Domain.ContabilidadeGerencial;
using Domain.Financeiro;
using Domain.Vendas;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Domain.Vendas
{
    public partial class NotaFiscalDeSaidaBO : BasicBO
    {
        #region Get e Set

        DateTime igo;
        /// <summary>
        /// DateTime.Equals compares ticks only, so assigning the same instant with a different Kind
        /// counts as no change and skips ln.
        /// </summary>
        public DateTime DataDeEmissao { get => igo; set { if (DateTime.Equals(igo, value)) return; igo = value; ln(jr.DataDeEmissao); } }

        System.DateTime igp;
        public System.DateTime DataDeSaida { get => igp; set { if (DateTime.Equals(igp, value)) return; igp = value; ln(jr.DataDeSaida); } }

        DateTime? igq;
        public DateTime? DataDeCarregamento { get => igq; set { if (Nullable.Equals(igq, value)) return; igq = value; ln(jr.DataDeCarregamento); } }

        DateTime? igr;
        public DateTime? DataPrevistaDeEntrega { get => igr; set { if (Nullable.Equals(igr, value)) return; igr = value; ln(jr.DataPrevistaDeEntrega); } }

        string igs;
        /// <summary>
        /// Ordinal comparison is case-sensitive: replacing "1a" with "1A" counts as a change, while
        /// null replacing null does not.
        /// </summary>
        public string NumeroNotaFiscal { get => igs; set { if (string.Equals(igs, value, StringComparison.Ordinal)) return; igs = value; ln(jr.NumeroNotaFiscal); } }

        string igt;
        public string SerieNotaFiscal { get => igt; set { if (string.Equals(igt, value, StringComparison.Ordinal)) return; igt = value; ln(jr.SerieNotaFiscal); } }

        int idEmpresa;
        /// <summary>
        /// The pattern here is the one every Id setter in this class follows. The caching property
        /// and the raw id are both passed to ln, and the cached field is reset to null so that a
        /// changed id never returns the previously loaded object.
        /// </summary>
        public int IdEmpresa 
        { 
            get => idEmpresa; 
            set 
            { 
                if(idEmpresa == value)
                    return;

                idEmpresa = value; 
                ln(jr.Empresa);
                ln(jr.IdEmpresa);
                // Clearing only happens when the id actually differs, because the early return
                // above skips the reset for a same-value assignment.
                empresa = null;
            } 
        }

        int idCliente;
        public int IdCliente 
        { 
            get => idCliente; 
            set 
            { 
                if(idCliente == value)
                    return;

                idCliente = value; 
                ln(jr.Cliente);
                ln(jr.IdCliente);
                cliente = null;
            } 
        }

        decimal igu;
        public decimal ValorTotalDosProdutos { get => igu; set { if (decimal.Equals(igu, value)) return; igu = value; ln(jr.ValorTotalDosProdutos); } }

        decimal igv;
        public decimal ValorAcrescimosEDescontos { get => igv; set { if (decimal.Equals(igv, value)) return; igv = value; ln(jr.ValorAcrescimosEDescontos); } }

        decimal igw;
        public decimal ValorLiquido { get => igw; set { if (decimal.Equals(igw, value)) return; igw = value; ln(jr.ValorLiquido); } }

        string igx;
        public string ChaveDeAcesso { get => igx; set { if (string.Equals(igx, value, StringComparison.Ordinal)) return; igx = value; ln(jr.ChaveDeAcesso); } }

        int idNaturezaDeOperacao;
        public int IdNaturezaDeOperacao
        {
            get => idNaturezaDeOperacao;
            set 
            {
                if (idNaturezaDeOperacao == value)
                    return;

                idNaturezaDeOperacao = value; 
                ln(jr.NaturezaDeOperacao);
                ln(jr.IdNaturezaDeOperacao);
                naturezaDeOperacao = null;
            }
        }

        string igy;
        public string Observacoes { get => igy; set { if (string.Equals(igy, value, StringComparison.Ordinal)) return; igy = value; ln(jr.Observacoes); } }

        int? idAnoAgricola;
        /// <summary>
        /// Nullable.Equals treats two nulls as equal and null against any number as different, so
        /// going from 5 to null clears the cache and calls ln.
        /// </summary>
        public int? IdAnoAgricola 
        { 
            get => idAnoAgricola;
            set 
            {
                if (Nullable.Equals(idAnoAgricola, value))
                    return;

                idAnoAgricola = value; 
                ln(jr.AnoAgricola);
                ln(jr.IdAnoAgricola);
                anoAgricola = null;
            }
        }

        int? idInscricaoEstadual;
        public int? IdInscricaoEstadual
        {
            get => idInscricaoEstadual;
            set
            {
                if (Nullable.Equals(idInscricaoEstadual, value))
                    return;

                idInscricaoEstadual = value;
                ln(jr.InscricaoEstadual);
                ln(jr.IdInscricaoEstadual);
                inscricaoEstadual = null;
            }
        }

        int? idPesagem;
        public int? IdPesagem
        {
            get => idPesagem;
            set
            {
                if (Nullable.Equals(idPesagem, value))
                    return;

                idPesagem = value;
                ln(jr.Pesagem);
                ln(jr.IdPesagem);
                pesagem = null;
            }
        }

        int idTipo;
        public int IdTipo 
        { 
            get => idTipo; 
            set 
            { 
                if(idTipo == value)
                    return;

                // Besides Tipo and IdTipo, jr.IsNotaFiscalFatura is passed to ln. The tipo field
                // is cleared so Tipo resolves the new id through TipoDeNotaFiscalDeSaidaVO on its
                // next read.
                idTipo = value; 
                ln(jr.Tipo);
                ln(jr.IsNotaFiscalFatura);
                ln(jr.IdTipo);
                tipo = null; 
            } 
        }

        bool igz;
        /// <summary>
        /// A change here calls ln for jr.ConfirmacaoDeEntrega as well, since the
        /// ConfirmacaoDeEntrega getter below reads DispensaConfirmacao.
        /// </summary>
        public bool DispensaConfirmacao { get => igz; set { if (igz == value) return; igz = value; ln(jr.ConfirmacaoDeEntrega); ln(jr.DispensaConfirmacao); } }

        string iha;
        public string ArquivoXml { get => iha; set { if (string.Equals(iha, value, StringComparison.Ordinal)) return; iha = value; ln(jr.ArquivoXml); } }

        string ihb;
        public string NumeroReciboSefaz { get => ihb; set { if (string.Equals(ihb, value, StringComparison.Ordinal)) return; ihb = value; ln(jr.NumeroReciboSefaz); } }

        string ihc;
        public string CodigoSituacaoSefaz { get => ihc; set { if (string.Equals(ihc, value, StringComparison.Ordinal)) return; ihc = value; ln(jr.CodigoSituacaoSefaz); } }

        string ihd;
        public string MotivoRejeicaoSefaz { get => ihd; set { if (string.Equals(ihd, value, StringComparison.Ordinal)) return; ihd = value; ln(jr.MotivoRejeicaoSefaz); } }

        int ihe;
        /// <summary>
        /// One change calls ln three times, with jr.IsSaida, jr.IsEntrada and jr.TipoDeNotaFiscal
        /// in that order. There is no cached object to reset.
        /// </summary>
        public int TipoDeNotaFiscal { get => ihe; set { if (ihe == value) return; ihe = value; ln(jr.IsSaida); ln(jr.IsEntrada); ln(jr.TipoDeNotaFiscal); } }

        int? ihf;
        /// <summary>
        /// As with TipoDeNotaFiscal, jr.IsDevolucao and jr.IsDevolucaoDeAtivoImobilizado are passed
        /// to ln before jr.Finalidade when the value changes.
        /// </summary>
        public int? Finalidade { get => ihf; set { if (Nullable.Equals(ihf, value)) return; ihf = value; ln(jr.IsDevolucao); ln(jr.IsDevolucaoDeAtivoImobilizado); ln(jr.Finalidade); } }

        int? ihg;
        public int? IsConsumidorFinal { get => ihg; set { if (Nullable.Equals(ihg, value)) return; ihg = value; ln(jr.IsConsumidorFinal); } }

        string ihh;
        public string InformacoesAdicionaisFisco { get => ihh; set { if (string.Equals(ihh, value, StringComparison.Ordinal)) return; ihh = value; ln(jr.InformacoesAdicionaisFisco); } }

        string ihi;
        public string InformacoesComplementares { get => ihi; set { if (string.Equals(ihi, value, StringComparison.Ordinal)) return; ihi = value; ln(jr.InformacoesComplementares); } }

        int? ihj;
        /// <summary>
        /// This id has no cached related object in this class, so the setter only stores the value
        /// and calls ln.
        /// </summary>
        public int? IdTransportadora { get => ihj; set { if (Nullable.Equals(ihj, value)) return; ihj = value; ln(jr.IdTransportadora); } }

        string ihk;
        public string PlacaDoVeiculo { get => ihk; set { if (string.Equals(ihk, value, StringComparison.Ordinal)) return; ihk = value; ln(jr.PlacaDoVeiculo); } }

        int? idUnidadeDaFederacaoDoVeiculo;
        public int? IdUnidadeDaFederacaoDoVeiculo 
        { 
            get => idUnidadeDaFederacaoDoVeiculo;
            set
            {
                if (Nullable.Equals(idUnidadeDaFederacaoDoVeiculo, value))
                    return;

                idUnidadeDaFederacaoDoVeiculo = value;
                ln(jr.UnidadeDaFederacaoDoVeiculo);
                ln(jr.IdUnidadeDaFederacaoDoVeiculo);
                unidadeDaFederacaoDoVeiculo = null;
            }
        }

        string ihl;
        public string PlacaDoReboque { get => ihl; set { if (string.Equals(ihl, value, StringComparison.Ordinal)) return; ihl = value; ln(jr.PlacaDoReboque); } }

        int? idUnidadeDaFederacaoDoReboque;
        public int? IdUnidadeDaFederacaoDoReboque 
        { 
            get => idUnidadeDaFederacaoDoReboque;
            set 
            { 
                if (Nullable.Equals(idUnidadeDaFederacaoDoReboque, value))
                    return;
                
                idUnidadeDaFederacaoDoReboque = value; 
                ln(jr.UnidadeDaFederacaoDoReboque);
                ln(jr.IdUnidadeDaFederacaoDoReboque);
                unidadeDaFederacaoDoReboque = null;
            }
        }

        int? ihm;
        public int? ModalidadeFrete { get => ihm; set { if (Nullable.Equals(ihm, value)) return; ihm = value; ln(jr.ModalidadeFrete); } }

        string ihn;
        public string SituacaoNFe { get => ihn; set { if (string.Equals(ihn, value, StringComparison.Ordinal)) return; ihn = value; ln(jr.SituacaoNFe); } }

        int? idPedido;
        public int? IdPedido 
        { 
            get => idPedido; 
            set 
            { 
                if(Nullable.Equals(idPedido, value))
                    return;

                idPedido = value; 
                ln(jr.Pedido);
                ln(jr.IdPedido);
                pedido = null;
            }
        }

        int? iho;
        public int? IdLocalDeEntrega { get => iho; set { if (Nullable.Equals(iho, value)) return; iho = value; ln(jr.IdLocalDeEntrega); } }

        decimal ihp;
        public decimal ValorTotalDasRetencoes { get => ihp; set { if (decimal.Equals(ihp, value)) return; ihp = value; ln(jr.ValorTotalDasRetencoes); } }

        decimal ihq;
        public decimal ValorTotalParaRecebimento { get => ihq; set { if (decimal.Equals(ihq, value)) return; ihq = value; ln(jr.ValorTotalParaRecebimento); } }

        string ihr;
        /// <summary>
        /// This string and DadosAgropecuarios below are set independently. Neither setter writes to
        /// the other, so code that changes one must keep the other in step itself.
        /// </summary>
        public string DadosAgropecuariosSerializados { get => ihr; set { if (string.Equals(ihr, value, StringComparison.Ordinal)) return; ihr = value; ln(jr.DadosAgropecuariosSerializados); } }

        DadosAgropecuariosNFeBO ihs;
        /// <summary>
        /// object.Equals is used, so assigning the same reference, or an instance that the type's
        /// Equals treats as equal, leaves the field and ln untouched.
        /// </summary>
        public DadosAgropecuariosNFeBO DadosAgropecuarios { get => ihs; set { if (object.Equals(ihs, value)) return; ihs = value; ln(jr.DadosAgropecuarios); } }

        Domain.ContabilidadeGerencial.EmpresaBO empresa;
        public Domain.ContabilidadeGerencial.EmpresaBO Empresa
        {
            // The getter loads once and then caches. Unlike the optional relations below,
            // idEmpresa is never checked for zero, so an unset id goes to ConsultaEmpresa and
            // throws if nothing comes back.
            get
            {
                if (empresa != null)
                    return empresa;

                empresa = repositorio.Empresas.ConsultaEmpresa(idEmpresa);

                if (empresa == null)
                    throw new Exception(string.Format("Empresa {0} não encontrado", idEmpresa));

                // The loaded company keeps its own Repositorio if it has one. Otherwise it borrows
                // this record's, so its later lookups can still run.
                empresa.Repositorio = empresa.Repositorio ?? repositorio;
                return empresa;
            }
        }

        Constants.VO.TipoDeNotaFiscalDeSaidaVO tipo;
        public Constants.VO.TipoDeNotaFiscalDeSaidaVO Tipo
        {
            get
            {
                if (tipo != null)
                    return tipo;

                // The lookup goes through the static TipoDeNotaFiscalDeSaidaVO.Tipo rather than
                // repositorio, so no Repositorio is assigned to the result.
                tipo = Constants.VO.TipoDeNotaFiscalDeSaidaVO.Tipo(idTipo);

                if (tipo == null)
                    throw new Exception("Tipo de nota não encontrado!");

                return tipo;
            }
        }

        NaturezaDeOperacaoBO naturezaDeOperacao;
        public NaturezaDeOperacaoBO NaturezaDeOperacao
        {
            get
            {
                if (naturezaDeOperacao != null)
                    return naturezaDeOperacao;

                // There is no null check on the id, so an unset idNaturezaDeOperacao of 0 is
                // queried and ends in the exception below if nothing is found.
                naturezaDeOperacao = repositorio.NaturezasDeOperacoes.Consulta(idNaturezaDeOperacao);

                if (naturezaDeOperacao == null)
                    throw new Exception("Natureza de operação não encontrada!");

                naturezaDeOperacao.Repositorio = naturezaDeOperacao.Repositorio ?? repositorio;
                return naturezaDeOperacao;
            }
        }

        Domain.Financeiro.ClienteFornecedorBO cliente;
        public Domain.Financeiro.ClienteFornecedorBO Cliente
        {
            get
            {
                if (cliente != null)
                    return cliente;

                cliente = repositorio.ClientesFornecedores.Consulta(idCliente);

                if (cliente == null)
                    throw new Exception("Cliente não encontrado");

                cliente.Repositorio = cliente.Repositorio ?? repositorio;
                return cliente;
            }
        }

        Domain.ContabilidadeGerencial.AnoAgricolaBO anoAgricola;
        public Domain.ContabilidadeGerencial.AnoAgricolaBO AnoAgricola
        {
            get
            {
                // When idAnoAgricola is null, null is returned without querying. When the id is
                // set but no year matches, an exception is thrown. Only a non-null result gets
                // cached.
                if (anoAgricola != null)
                    return anoAgricola;

                if (idAnoAgricola == null)
                    return null;

                anoAgricola = repositorio.AnosAgricolas.ConsultaAno(idAnoAgricola.Value);

                if (anoAgricola == null)
                    throw new Exception("Ano agrícola não encontrada!");

                anoAgricola.Repositorio = anoAgricola.Repositorio ?? repositorio;

                return anoAgricola;
            }
        }

        InscricaoEstadualBO inscricaoEstadual;
        public InscricaoEstadualBO InscricaoEstadual
        {
            get
            {
                // The id is tested before the cache here, so a null id always returns null even if
                // a field value were present. The setter also clears the field whenever the id
                // changes.
                if (idInscricaoEstadual == null)
                    return null;

                if (inscricaoEstadual != null)
                    return inscricaoEstadual;

                inscricaoEstadual = repositorio.InscricoesEstaduais.Consulta(idInscricaoEstadual.Value);

                if (inscricaoEstadual == null)
                    throw new Exception("Inscrição estadual não encontrada!");

                inscricaoEstadual.Repositorio = inscricaoEstadual.Repositorio ?? repositorio;

                return inscricaoEstadual;
            }
        }

        Domain.Financeiro.UnidadeDaFederacaoBO unidadeDaFederacaoDoVeiculo;
        public Domain.Financeiro.UnidadeDaFederacaoBO UnidadeDaFederacaoDoVeiculo
        {
            get
            {
                // The vehicle and trailer states use the same ConsultaUnidade lookup but separate
                // ids and caches, so changing one never resets the other.
                if (unidadeDaFederacaoDoVeiculo != null)
                    return unidadeDaFederacaoDoVeiculo;

                if (idUnidadeDaFederacaoDoVeiculo == null)
                    return null;

                unidadeDaFederacaoDoVeiculo = repositorio.UnidadesDaFederacao.ConsultaUnidade(idUnidadeDaFederacaoDoVeiculo.Value);

                if (unidadeDaFederacaoDoVeiculo == null)
                    throw new Exception("Unidade da federação do veículo não encontrada!");

                unidadeDaFederacaoDoVeiculo.Repositorio = unidadeDaFederacaoDoVeiculo.Repositorio ?? repositorio;

                return unidadeDaFederacaoDoVeiculo;
            }
        }

        Domain.Financeiro.UnidadeDaFederacaoBO unidadeDaFederacaoDoReboque;
        public Domain.Financeiro.UnidadeDaFederacaoBO UnidadeDaFederacaoDoReboque
        {
            get
            {
                if (unidadeDaFederacaoDoReboque != null)
                    return unidadeDaFederacaoDoReboque;

                if (idUnidadeDaFederacaoDoReboque == null)
                    return null;

                unidadeDaFederacaoDoReboque = repositorio.UnidadesDaFederacao.ConsultaUnidade(idUnidadeDaFederacaoDoReboque.Value);

                if (unidadeDaFederacaoDoReboque == null)
                    throw new Exception("Unidade da federação do reboque não encontrada!");

                unidadeDaFederacaoDoReboque.Repositorio = unidadeDaFederacaoDoReboque.Repositorio ?? repositorio;

                return unidadeDaFederacaoDoReboque;
            }
        }

        PedidoDeVendaBO pedido;
        public PedidoDeVendaBO Pedido
        {
            get
            {
                if (pedido != null)
                    return pedido;

                if (idPedido == null)
                    return null;

                // The lookup reads IdPedido.Value through the property. Here that returns the same
                // idPedido field already checked for null just above.
                pedido = repositorio.PedidosDeVenda.ConsultaPedido(IdPedido.Value);

                if (pedido == null)
                    throw new Exception(string.Format("Pedido de venda {0} não encontrado!", idPedido));

                pedido.Repositorio = pedido.Repositorio ?? repositorio;

                return pedido;
            }
        }

        ConfirmacaoDeEntregaBO confirmacaoDeEntrega;
        public ConfirmacaoDeEntregaBO ConfirmacaoDeEntrega
        {
            // Cache first, then the DispensaConfirmacao check, then the query by this record's Id.
            // A query that returns null is not cached, so each later read queries again until a
            // confirmation exists.
            get 
            {
                if (confirmacaoDeEntrega != null)
                    return confirmacaoDeEntrega;

                if (DispensaConfirmacao)
                    return null;

                confirmacaoDeEntrega = repositorio.ConfirmacoesDeEntrega.ConsultaConfirmacaoDaNota(Id);

                // The null check is needed because an absent confirmation is a normal outcome
                // here, not an error as in the other getters.
                if (confirmacaoDeEntrega != null)
                    confirmacaoDeEntrega.Repositorio = confirmacaoDeEntrega.Repositorio ?? repositorio;

                return confirmacaoDeEntrega;
            }
        }

        /// <summary>
        /// A new list is built on every read and never cached. Each item that has an
        /// ItemDeConfirmacaoDeEntrega with at least one entry in ApropriacoesAContratos contributes
        /// all of those entries.
        /// </summary>
        public List<ConfirmacaoDeEntregaBO.ApropriacaoPorContrato> Apropriacoes
        {
            get
            {
                List<ConfirmacaoDeEntregaBO.ApropriacaoPorContrato> retorno = new List<ConfirmacaoDeEntregaBO.ApropriacaoPorContrato>();

                // For example, three items where the first has two appropriations, the second has
                // no confirmation item and the third has an empty list give a result of two
                // entries. The result is an empty list, never null, when nothing matches.
                foreach (var item in Itens)
                {
                    if (
                         item.ItemDeConfirmacaoDeEntrega != null &&
                         item.ItemDeConfirmacaoDeEntrega.ApropriacoesAContratos.Any() &&
                         item.ItemDeConfirmacaoDeEntrega.ApropriacoesAContratos.Any()
                       )
                    {
                        retorno.AddRange(item.ItemDeConfirmacaoDeEntrega.ApropriacoesAContratos);
                    }
                }


                return retorno;
            }
        }

        Domain.Estoques.PesagemBO pesagem;
        public Domain.Estoques.PesagemBO Pesagem
        {
            get
            {
                // Same pattern as AnoAgricola: a null idPesagem gives null, an unknown id throws,
                // and a found weighing is cached until IdPesagem changes.
                if (pesagem != null)
                    return pesagem;

                if (idPesagem == null)
                    return null;

                pesagem = repositorio.Pesagens.ConsultaPesagem(IdPesagem.Value);

                if (pesagem == null)
                    throw new Exception("Pesagem não encontrada!");

                pesagem.Repositorio = pesagem.Repositorio ?? repositorio;
                return pesagem;
            }
        }

        Domain.ContabilidadeGerencial.ContaContabilBO contaCmvGeral;
        public Domain.ContabilidadeGerencial.ContaContabilBO ContaCmvGeral
        {
            get
            {
                // No id drives this lookup, and no setter in this class clears contaCmvGeral, so
                // the account found on the first read stays for the life of the instance.
                if (contaCmvGeral != null)
                    return contaCmvGeral;
                
                // The account is found by the parameter key "CONTA_CONTABIL_CMV" rather than by an
                // id stored on this record.
                contaCmvGeral = repositorio.ContasContabeis.ConsultaContaParametrizada("CONTA_CONTABIL_CMV");

                if (contaCmvGeral == null)
                    throw new Exception("Conta contábil para débito do CMV não encontrada!");

                contaCmvGeral.Repositorio = contaCmvGeral.Repositorio ?? repositorio;
                return contaCmvGeral;
            }
        }

        List<FaturaBO> faturas;
        public List<FaturaBO> Faturas
        {
            get
            {
                // The list is queried by this record's Id and cached. There is no null check, so
                // if ListaFaturasDeNotaFiscalDeSaida returns null, the next read queries again.
                if (faturas != null)
                    return faturas;

                // No Repositorio is set on the returned invoices, unlike the single related
                // objects above.
                faturas = repositorio.Faturas.ListaFaturasDeNotaFiscalDeSaida(Id);

                return faturas;
            }
        }

        /// <summary>
        /// Adds ValorPrincipal across Duplicatas. For example, duplicates of 100.50 and 200.00 give
        /// 300.50, and an empty collection gives 0 because Sum over no decimals is 0.
        /// </summary>
        public decimal ValorTotalDasDuplicatas
        {
            get
            {
                // Any exception thrown while reading Duplicatas or their values, including a null
                // Duplicatas making Select throw, is swallowed and reported as a total of 0. A
                // caller therefore cannot tell that case apart from a note with no duplicates.
                try
                {
                    return Duplicatas.Select(d => d.ValorPrincipal).Sum();
                }
                catch
                {
                    return 0;
                }
            }
        }
        #endregion
    }
}
