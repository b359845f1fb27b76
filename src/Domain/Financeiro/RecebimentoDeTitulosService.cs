/*
 * Records the receipt of receivable titles. ExecutaRecebimento loads the receivables and their
 * provision entries for the ids in the form, and stores them with the form in instance fields that
 * every private helper reads. It then builds either one financial movement for all receipts
 * (consolidated) or one movement per receipt. It saves one receipt record per form entry and
 * updates the receivables and the form's title totals. Finally it posts the accounting entries
 * and, when the IRPF parameter is on, the accounting events. Movements are saved and submitted
 * before receipts are built, because receipts copy the movement Ids, and several steps pair lists
 * by index in the order of formulario.Recebimentos.
 */
namespace Domain.Financeiro
{
    using DataTransfer.DTO;
    using Domain.ContabilidadeGerencial;
    using Domain.dto;
    using Domain.entity;
    using Domain.Evento;
    using Domain.interfaces;
    using Infra.TypeExtension;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Constants.VO;

    /// <summary>
    /// Stateful service: each ExecutaRecebimento call overwrites the three per-call fields, so one
    /// instance must not run two receipts at the same time.
    /// </summary>
    public class RecebimentoDeTitulosService
    {
        /// <summary>
        /// Injected repository used for every read, save and SubmitChanges; it is also handed to
        /// the created movements and entries through their Repositorio property.
        /// </summary>
        private readonly IRepositorio repositorio;
        /// <summary>
        /// Form of the current call, set at the start of ExecutaRecebimento and read by all private
        /// helpers, which therefore only work after that assignment.
        /// </summary>
        private RecebimentoDeTitulosDTO formulario;
        /// <summary>
        /// Receivables keyed by Id; indexing with an IdContaAReceber that the repository did not
        /// return throws KeyNotFoundException.
        /// </summary>
        private IDictionary<int, ContaAReceberBO> contasAReceberDic;
        /// <summary>
        /// Provision partidas grouped by receivable id; a missing key yields an empty sequence
        /// rather than an exception, which contabilizaRecebimento checks explicitly.
        /// </summary>
        private ILookup<int, PartidaContabilDeContaAReceberDTO> provisoesLookup;

        /// <summary>
        /// Re-read from the system parameters on every access, so the consolidated description
        /// reads it several times per call.
        /// </summary>
        public string HistoricoPadrao => this.repositorio.ParametrosDeSistema.ValorDeParametro("HISTORICO_RECEBIMENTOS_DE_TITULOS");
        /// <summary>
        /// When true, each saved accounting entry also produces a contabilization event that is
        /// saved and returned; when false, ExecutaRecebimento returns an empty list.
        /// </summary>
        public bool IsIrpfAtivado => this.repositorio.ParametrosDeSistema.ValorDeParametroAsBool("IRPF_ATIVADO");

        public RecebimentoDeTitulosService(IRepositorio repositorio)
        {
            this.repositorio = repositorio;
        }

        /// <summary>
        /// Runs the whole receipt for one form and returns the events created, an empty list when
        /// IRPF is off. As a side effect it writes the new receipt Id and movement Id back into
        /// each entry of formulario.Recebimentos and updates the totals of
        /// formulario.TitulosRecebidos.
        /// </summary>
        public List<EventoBO> ExecutaRecebimento(RecebimentoDeTitulosDTO formulario)
        {
            // Must be set before any helper runs, since every helper reads this field instead of
            // taking the form as a parameter.
            this.formulario = formulario;

            var eventos = new List<EventoBO>();

            // Ids are taken in form order; the same list feeds both the receivable query and the
            // provision query, so both cover exactly the titles in the form.
            var idsContasAReceber = formulario.Recebimentos.Select(r => r.IdContaAReceber).ToList();
            this.contasAReceberDic = this.repositorio.ContasAReceber.Lista(idsContasAReceber).ToDictionary(c => c.Id);
            this.repositorio.Associa(this.contasAReceberDic.Values);

            // Only debit partidas from this lookup are later used to find the receivable account
            // that each receipt credits.
            this.provisoesLookup = this.repositorio.ContasAReceber.ListaPartidasContabeis(idsContasAReceber).ToLookup(c => c.IdContaAReceber);

            // Consolidated mode produces one movement and one accounting entry for the whole form;
            // otherwise there is one movement and one entry per receipt.
            if (formulario.IsConsolidado)
            {
                var movimentacao = this.criaMovimentacaoFinanceiraConsolidada();
                // The movement is saved and submitted before the receipts are built, because
                // criaRecebimentos copies movimentacao.Id into each receipt.
                this.repositorio.MovimentacoesFinanceiras.SalvaMovimentacao(movimentacao);
                this.repositorio.SubmitChanges();

                // One receipt per form entry, all pointing at the single consolidated movement.
                var recebimentos = this.criaRecebimentos(movimentacao);
                this.repositorio.Associa(recebimentos);
                this.repositorio.RecebimentosDeTitulos.SalvaRecebimentos(recebimentos);
                this.repositorio.SubmitChanges();

                foreach (var recebimento in recebimentos)
                {
                    // The stored receivable is updated from the receipt; the form's matching title
                    // below gets its running totals updated separately.
                    this.contasAReceberDic[recebimento.IdContaAReceber].Atualiza(recebimento);
                    // Form title matched by receivable Id; with duplicate ids FirstOrDefault takes
                    // the first match.
                    var contaReceber = formulario.TitulosRecebidos.FirstOrDefault(t => t.Id == recebimento.IdContaAReceber);

                    // Each pending amount is reduced by what this receipt applied and floored at
                    // zero. Example: 30 of discount pending and a receipt with 50 gives 0; a
                    // receipt with 10 leaves 20. Multa, juros and other additions follow the same
                    // rule.
                    contaReceber.ValorDosDescontosAAplicar = recebimento.ValorDosDescontos > contaReceber.ValorDosDescontosAAplicar ? 0 : contaReceber.ValorDosDescontosAAplicar - recebimento.ValorDosDescontos;
                    contaReceber.ValorDaMultaAReceber = recebimento.ValorDaMulta > contaReceber.ValorDaMultaAReceber ? 0 : contaReceber.ValorDaMultaAReceber - recebimento.ValorDaMulta;
                    contaReceber.ValorDosJurosAReceber = recebimento.ValorDosJuros > contaReceber.ValorDosJurosAReceber ? 0 : contaReceber.ValorDosJurosAReceber - recebimento.ValorDosJuros;
                    contaReceber.ValorDeOutrosAcrescimosAReceber = recebimento.ValorDeOutrosAcrescimos > contaReceber.ValorDeOutrosAcrescimosAReceber ? 0 : contaReceber.ValorDeOutrosAcrescimosAReceber - recebimento.ValorDeOutrosAcrescimos;

                    // Received totals only accumulate, so a title with several receipts in the
                    // form sums all of them.
                    contaReceber.ValorPrincipalRecebido += recebimento.ValorPrincipal;
                    contaReceber.ValorDosDescontosAplicados += recebimento.ValorDosDescontos;
                    contaReceber.ValorDaMultaRecebida += recebimento.ValorDaMulta;
                    contaReceber.ValorDosJurosRecebidos += recebimento.ValorDosJuros;
                    contaReceber.ValorDeOutrosAcrescimosRecebidos += recebimento.ValorDeOutrosAcrescimos;
                    contaReceber.ValorDaVariacaoCambialRecebida += recebimento.ValorDaVariacaoCambial;

                    // With several receipts for one title, the date of the last one in form order
                    // wins.
                    contaReceber.DataDoUltimoRecebimento = recebimento.DataRecebimento;
                    contaReceber.NumeroDaLiquidacao = formulario.NumeroDaLiquidacao;
                    contaReceber.NumeroDaDotacao = formulario.NumeroDaDotacao;
                }

                // Saves every receivable loaded for the form, not only those whose values changed.
                this.repositorio.ContasAReceber.Salva(this.contasAReceberDic.Values);

                // One entry for all receipts, built after the receipts are saved so it can read
                // their final values.
                var lancamentoContabil = this.contabilizaRecebimentoConsolidado(movimentacao, recebimentos);
                this.repositorio.LancamentosContabeis.Salva(lancamentoContabil);
                this.repositorio.SubmitChanges();
                if (this.IsIrpfAtivado)
                {
                    // Only the single consolidated entry yields an event, so the returned list
                    // holds at most one item in this branch.
                    var evento = lancamentoContabil.GeraEventoDeContabilizacaoRealizada();
                    eventos.Add(evento);
                    this.repositorio.Eventos.SalvaEvento(evento);
                    this.repositorio.SubmitChanges();
                }
                // Works by index: criaRecebimentos builds the receipts in the same order as
                // formulario.Recebimentos, one per entry, so recebimentos[i] belongs to
                // formulario.Recebimentos[i].
                for (int i = 0; i < recebimentos.Count; i++)
                {
                    formulario.Recebimentos[i].Id = recebimentos[i].Id;
                    formulario.Recebimentos[i].IdMovimentacaoFinanceira = recebimentos[i].IdMovimentacaoFinanceira;
                }
            }
            else
            {
                // One movement per form entry, in form order; index i of this list matches index i
                // of formulario.Recebimentos.
                var movimentacoes = this.criaMovimentacoesFinanceiras();
                this.repositorio.Associa(movimentacoes);
                this.repositorio.MovimentacoesFinanceiras.SalvaMovimentacoes(movimentacoes);
                // Submitted before the receipts are built, because the overload below copies each
                // movement's Id into the receipt at the same index.
                this.repositorio.SubmitChanges();

                var recebimentos = this.criaRecebimentos(movimentacoes);
                this.repositorio.Associa(recebimentos);
                this.repositorio.RecebimentosDeTitulos.SalvaRecebimentos(recebimentos);
                this.repositorio.SubmitChanges();

                foreach (var recebimento in recebimentos)
                {
                    this.contasAReceberDic[recebimento.IdContaAReceber].Atualiza(recebimento);
                    // SingleOrDefault throws InvalidOperationException when two form titles share
                    // the same Id, unlike the FirstOrDefault used in the consolidated branch.
                    var contaReceber = formulario.TitulosRecebidos.Where(t => t.Id == recebimento.IdContaAReceber).SingleOrDefault();

                    // Same floor-at-zero rule as the consolidated branch. Example: multa pending
                    // 15 and received 20 gives 0 pending and adds 20 to the multa received.
                    contaReceber.ValorDosDescontosAAplicar = recebimento.ValorDosDescontos > contaReceber.ValorDosDescontosAAplicar ? 0 : contaReceber.ValorDosDescontosAAplicar - recebimento.ValorDosDescontos;
                    contaReceber.ValorDaMultaAReceber = recebimento.ValorDaMulta > contaReceber.ValorDaMultaAReceber ? 0 : contaReceber.ValorDaMultaAReceber - recebimento.ValorDaMulta;
                    contaReceber.ValorDosJurosAReceber = recebimento.ValorDosJuros > contaReceber.ValorDosJurosAReceber ? 0 : contaReceber.ValorDosJurosAReceber - recebimento.ValorDosJuros;
                    contaReceber.ValorDeOutrosAcrescimosAReceber = recebimento.ValorDeOutrosAcrescimos > contaReceber.ValorDeOutrosAcrescimosAReceber ? 0 : contaReceber.ValorDeOutrosAcrescimosAReceber - recebimento.ValorDeOutrosAcrescimos;

                    contaReceber.ValorPrincipalRecebido += recebimento.ValorPrincipal;
                    contaReceber.ValorDosDescontosAplicados += recebimento.ValorDosDescontos;
                    contaReceber.ValorDaMultaRecebida += recebimento.ValorDaMulta;
                    contaReceber.ValorDosJurosRecebidos += recebimento.ValorDosJuros;
                    contaReceber.ValorDeOutrosAcrescimosRecebidos += recebimento.ValorDeOutrosAcrescimos;
                    contaReceber.ValorDaVariacaoCambialRecebida += recebimento.ValorDaVariacaoCambial;

                    contaReceber.DataDoUltimoRecebimento = recebimento.DataRecebimento;
                    contaReceber.NumeroDaLiquidacao = formulario.NumeroDaLiquidacao;
                    contaReceber.NumeroDaDotacao = formulario.NumeroDaDotacao;
                }

                this.repositorio.ContasAReceber.Salva(this.contasAReceberDic.Values);

                // One entry per receipt. The three lists are aligned by index: movimentacoes[i],
                // recebimentos[i] and formulario.Recebimentos[i] all describe the same title.
                var lancamentosContabeis = new List<LancamentoContabilBO>();
                for (int i = 0; i < formulario.Recebimentos.Count; i++)
                {
                    var movimentacaoFinanceira = movimentacoes.ElementAt(i);
                    var recebimento = recebimentos.ElementAt(i);
                    var contaAReceber = this.contasAReceberDic[recebimento.IdContaAReceber];

                    var lancamentoContabil = this.contabilizaRecebimento(movimentacaoFinanceira, recebimento, contaAReceber);
                    lancamentosContabeis.Add(lancamentoContabil);
                }
                this.repositorio.LancamentosContabeis.Salva(lancamentosContabeis);
                this.repositorio.SubmitChanges();

                if (this.IsIrpfAtivado)
                {
                    // eventos is still empty at this point, so SalvaEventos receives exactly one
                    // event per entry just created.
                    eventos.AddRange(lancamentosContabeis.Select(l => l.GeraEventoDeContabilizacaoRealizada()));
                    this.repositorio.Eventos.SalvaEventos(eventos);
                    this.repositorio.SubmitChanges();
                }

                // Same index-based write-back as the consolidated branch, here with a different
                // movement Id per entry.
                for (int i = 0; i < recebimentos.Count; i++)
                {
                    formulario.Recebimentos[i].Id = recebimentos[i].Id;
                    formulario.Recebimentos[i].IdMovimentacaoFinanceira = recebimentos[i].IdMovimentacaoFinanceira;
                }
            }

            // Empty unless IRPF is enabled.
            return eventos;
        }

        /// <summary>
        /// Builds the single movement for a consolidated receipt. Its value is the sum of
        /// ValorParaRecebimento over all entries, and its description comes from the history
        /// template with one repeated segment per receipt.
        /// </summary>
        private MovimentacaoFinanceiraBO criaMovimentacaoFinanceiraConsolidada()
        {
            // Distinct client ids decide whether the payer is named individually or as "CLIENTES
            // DIVERSOS", and whether the movement gets a client id.
            var countClientesDiferentes = formulario.Recebimentos.Select(r => r.IdCliente).Distinct().Count();

            // Expands the history template for the consolidated movement and throws when the
            // template parameter is null or empty.
            string montaDescricao(string nomeDoCliente)
            {
                if (string.IsNullOrEmpty(this.HistoricoPadrao))
                {
                    throw new Exception("Histórico padrão para recebimentos de títulos não encontrado. Verifique a tela de parâmetros do sistema!");
                }

                var descricao = HistoricoPadrao;
                // The repeating group is located with the first "{" and the first "}" in the
                // template.
                var indexAbreChave = this.HistoricoPadrao.IndexOf("{", StringComparison.Ordinal);
                var indexFechaChave = this.HistoricoPadrao.IndexOf("}", StringComparison.Ordinal);
                var comprimentoTexto = indexFechaChave - indexAbreChave;
                // The group runs from the "{" up to, but not including, the "}". Example: template
                // "REC [NomeDoCliente] {[NumeroDocumento][NumeroParcela]}" gives the group
                // "{[NumeroDocumento][NumeroParcela]". With no brace, only one brace, or "}"
                // before "{", the group is empty and no per-receipt text is inserted.
                var grupoRepetitivo = indexAbreChave < 0 || indexFechaChave < 0 || comprimentoTexto <= 0 ? string.Empty : this.HistoricoPadrao.Substring(indexAbreChave, comprimentoTexto);

                var listaDePartesDoGrupo = new List<string>();
                // These parcel values produce no parcel text; any other non-empty value becomes "
                // PARC.<value>" with a leading space. Example: "2/3" gives " PARC.2/3", while
                // "01/01" gives nothing.
                var parcelasQueNaoDevemSerInformadas = new List<string> { "1", "01", "1/1", "01/01" };

                // Fills one copy of the group for one receipt. The leading "{" stays in each copy
                // and is removed later with the other braces.
                string montaItemDoRecebimento(RecebimentoDeTitulo recebimento)
                {
                    var itemDoGrupo = grupoRepetitivo;

                    var numeroDoDocumento = string.IsNullOrEmpty(recebimento.NumeroDocumento) ? string.Empty : recebimento.NumeroDocumento;
                    itemDoGrupo = itemDoGrupo.Replace("[NumeroDocumento]", numeroDoDocumento);

                    var prefixoParcela = string.IsNullOrEmpty(recebimento.NumeroParcela) || parcelasQueNaoDevemSerInformadas.Contains(recebimento.NumeroParcela) ? string.Empty : " PARC." + recebimento.NumeroParcela;
                    itemDoGrupo = itemDoGrupo.Replace("[NumeroParcela]", prefixoParcela);

                    // The due date is always emitted as "VENC." plus the day/month/year format,
                    // even when the template does not use it.
                    var dataVencimento = "VENC." + recebimento.DataVencimento.ToString("dd/MM/yyyy");
                    itemDoGrupo = itemDoGrupo.Replace("[DataVencimento]", dataVencimento);

                    // Observations come from the form title with the same receivable Id; a null
                    // value becomes empty text.
                    var contaReceber = formulario.TitulosRecebidos.Where(t => t.Id == recebimento.IdContaAReceber).FirstOrDefault();
                    itemDoGrupo = itemDoGrupo.Replace("[Observacoes]", contaReceber.Observacoes ?? string.Empty);

                    return itemDoGrupo;
                }

                // One group item per form entry, in form order.
                foreach (var recebimento in formulario.Recebimentos)
                {
                    listaDePartesDoGrupo.Add(montaItemDoRecebimento(recebimento));
                }

                // Outside the group only [NomeDoCliente] is replaced; other placeholders left
                // outside the braces stay in the text as written.
                descricao = descricao.Replace("[NomeDoCliente]", nomeDoCliente);
                if (!string.IsNullOrEmpty(grupoRepetitivo))
                {
                    // The original group text is replaced by all items joined with ", ". Example:
                    // two receipts turn "{[NumeroDocumento]" into "{A, {B", which the brace
                    // removal below turns into "A, B".
                    descricao = descricao.Replace(grupoRepetitivo, MyString.FromList(listaDePartesDoGrupo, ", "));
                }
                // Braces are stripped after the group substitution, since that substitution needs
                // the "{" to match the original group text.
                descricao = descricao.Replace("{", "").Replace("}", "");
                // A single pass collapses pairs of spaces, such as those left by empty
                // placeholders; three spaces in a row become two.
                descricao = descricao.Replace("  ", " ");
                descricao = descricao.Trim();
                descricao = descricao.Truncate(150);
                return descricao;
            }

            // First() throws InvalidOperationException when the form has no receipts.
            var nomeDoPagador = countClientesDiferentes > 1 ? "CLIENTES DIVERSOS" : formulario.Recebimentos.First().NomeDoCliente;

            // With several clients IdClienteFornecedor is 0. The agricultural year always comes
            // from the first receipt, and the movement value is the sum of the amounts to receive.
            return new MovimentacaoFinanceiraBO
            {
                Data = formulario.DataDeRecebimento,
                DataVencimento = formulario.DataDeRecebimento,
                Descricao = montaDescricao(nomeDoPagador).Truncate(150),
                IdAnoAgricola = this.formulario.Recebimentos.First().IdAnoAgricola,
                IdContaCorrente = formulario.IdContaFavorecida,
                IdClienteFornecedor = countClientesDiferentes > 1 ? 0 : this.formulario.Recebimentos.First().IdCliente,
                IdOperacao = OperacaoFinanceiraVO.Recebimento.Id,
                Natureza = "ENTRADA",
                NomeFavorecido = nomeDoPagador,
                NumeroDoDocumento = formulario.NumeroDaLiquidacao,
                NumeroDoDocumentoBancario = formulario.NumeroDoDocumentoBancario,
                Origem = "Contas a receber",
                Repositorio = this.repositorio,
                Situacao = "N",
                Valor = formulario.Recebimentos.Sum(c => c.ValorParaRecebimento),
            };
        }

        /// <summary>
        /// Builds one movement per form entry, in form order, each carrying that entry's client,
        /// year and amount. Its description fills the placeholders directly, with no repeating
        /// group.
        /// </summary>
        private List<MovimentacaoFinanceiraBO> criaMovimentacoesFinanceiras()
        {
            // Per-receipt template expansion; unlike the consolidated version it adds
            // [HistoricoDaProvisao] and reads observations from the loaded receivable instead of
            // the form title.
            string montaDescricao(RecebimentoDeTitulo recebimento, ContaAReceberBO contaAReceber)
            {
                var descricao = HistoricoPadrao;
                descricao = descricao.Replace("[NomeDoCliente]", recebimento.NomeDoCliente);
                descricao = descricao.Replace("[NumeroDocumento]", recebimento.NumeroDocumento ?? string.Empty);

                // Same parcel rule as the consolidated description: "1", "01", "1/1" and "01/01"
                // produce no " PARC." text.
                var parcelasQueNaoDevemSerInformadas = new List<string> { "1", "01", "1/1", "01/01" };
                var prefixoParcela = string.IsNullOrEmpty(recebimento.NumeroParcela) || parcelasQueNaoDevemSerInformadas.Contains(recebimento.NumeroParcela) ? string.Empty : " PARC." + recebimento.NumeroParcela;
                descricao = descricao.Replace("[NumeroParcela]", prefixoParcela);

                var dataVencimento = "VENC." + recebimento.DataVencimento.ToString("dd/MM/yyyy");
                descricao = descricao.Replace("[DataVencimento]", dataVencimento);

                descricao = descricao.Replace("[Observacoes]", contaAReceber.Observacoes ?? string.Empty);
                // The receivable's LancamentoContabil is read only when the template asks for the
                // provision history.
                if (descricao.Contains("[HistoricoDaProvisao]"))
                {
                    descricao = descricao.Replace("[HistoricoDaProvisao]", contaAReceber.LancamentoContabil.Historico  ?? string.Empty);
                }

                // Removes any braces in the template, so a template written for consolidated
                // groups still gives plain text here.
                descricao = descricao.Replace("{", "").Replace("}", "");
                descricao = descricao.Replace("  ", " ");
                descricao = descricao.Trim();
                descricao = descricao.Truncate(150);
                return descricao;
            }

            var movimentacoes = new List<MovimentacaoFinanceiraBO>();

            foreach (var recebimento in formulario.Recebimentos)
            {
                // Throws KeyNotFoundException if the repository did not return this receivable.
                var contaAReceber = this.contasAReceberDic[recebimento.IdContaAReceber];

                var movimentacao = new MovimentacaoFinanceiraBO
                {
                    Data = formulario.DataDeRecebimento,
                    DataVencimento = formulario.DataDeRecebimento,
                    Descricao = montaDescricao(recebimento, contaAReceber).Truncate(150),
                    IdAnoAgricola = recebimento.IdAnoAgricola,
                    IdClienteFornecedor = recebimento.IdCliente,
                    IdContaCorrente = formulario.IdContaFavorecida,
                    IdOperacao = OperacaoFinanceiraVO.Recebimento.Id,
                    Natureza = "ENTRADA",
                    NomeFavorecido = recebimento.NomeDoCliente,
                    NumeroDoDocumento = formulario.NumeroDaLiquidacao,
                    NumeroDoDocumentoBancario = formulario.NumeroDoDocumentoBancario,
                    Origem = "Contas a receber",
                    Repositorio = this.repositorio,
                    Situacao = "N",
                    Valor = recebimento.ValorParaRecebimento,
                };
                movimentacoes.Add(movimentacao);
            }

            return movimentacoes;
        }

        /// <summary>
        /// Consolidated receipts: every receipt points at the same movement. With the parameter
        /// set, each receipt keeps its own occurrence date; otherwise all receipts use the form's
        /// receipt date.
        /// </summary>
        private List<RecebimentoDeTituloBO> criaRecebimentos(MovimentacaoFinanceiraBO movimentacao)
        {
            // Only this overload reads the parameter; the per-movement overload always uses the
            // form's date.
            var baixarPelaDataDaOcorrencia = this.repositorio.ParametrosDeSistema.ValorDeParametroAsBool("BAIXAR_TITULOS_RECEBIDOS_PELA_DATA_OCORRENCIA");

            var recebimentos = new List<RecebimentoDeTituloBO>();
            foreach (var recebimento in formulario.Recebimentos)
            {
                var recebimentoBo = new RecebimentoDeTituloBO
                {
                    DataRecebimento = baixarPelaDataDaOcorrencia ? recebimento.DataRecebimento : this.formulario.DataDeRecebimento,
                    IdContaAReceber = recebimento.IdContaAReceber,
                    IdContaCorrente = this.formulario.IdContaFavorecida,
                    IdMovimentacaoFinanceira = movimentacao.Id,
                    NumeroDoCheque = recebimento.NumeroDoCheque,
                    ValorDaMulta = recebimento.ValorDaMulta,
                    ValorDaVariacaoCambial = recebimento.ValorDaVariacaoCambial,
                    ValorDeOutrosAcrescimos = recebimento.ValorDeOutrosAcrescimos,
                    ValorDosDescontos = recebimento.ValorDosDescontos,
                    ValorDosJuros = recebimento.ValorDosJuros,
                    ValorPrincipal = recebimento.ValorPrincipal,
                    ValorRecebido = recebimento.ValorParaRecebimento
                };
                recebimentos.Add(recebimentoBo);
            }

            return recebimentos;
        }

        /// <summary>
        /// Non-consolidated receipts: the movement for entry i is taken by position. The list
        /// passed in must have at least as many items as formulario.Recebimentos, or ElementAt
        /// throws ArgumentOutOfRangeException.
        /// </summary>
        private List<RecebimentoDeTituloBO> criaRecebimentos(IEnumerable<MovimentacaoFinanceiraBO> movimentacoesFinanceiras)
        {
            var recebimentos = new List<RecebimentoDeTituloBO>();
            for (int i = 0; i < formulario.Recebimentos.Count; i++)
            {
                var recebimento = this.formulario.Recebimentos.ElementAt(i);
                var movimentacaoFinanceira = movimentacoesFinanceiras.ElementAt(i);

                var recebimentoBo = new RecebimentoDeTituloBO
                {
                    DataRecebimento = this.formulario.DataDeRecebimento,
                    IdContaAReceber = recebimento.IdContaAReceber,
                    IdContaCorrente = this.formulario.IdContaFavorecida,
                    IdMovimentacaoFinanceira = movimentacaoFinanceira.Id,
                    NumeroDoCheque = recebimento.NumeroDoCheque,
                    ValorDaMulta = recebimento.ValorDaMulta,
                    ValorDaVariacaoCambial = recebimento.ValorDaVariacaoCambial,
                    ValorDeOutrosAcrescimos = recebimento.ValorDeOutrosAcrescimos,
                    ValorDosDescontos = recebimento.ValorDosDescontos,
                    ValorDosJuros = recebimento.ValorDosJuros,
                    ValorPrincipal = recebimento.ValorPrincipal,
                    ValorRecebido = recebimento.ValorParaRecebimento
                };
                recebimentos.Add(recebimentoBo);
            }

            return recebimentos;
        }

        /// <summary>
        /// Builds the double entry for one receipt. Credits go to principal (on the receivable
        /// account), multa, juros, other additions and positive exchange variation; debits go to
        /// the amount received (on the bank account), discounts and negative exchange variation.
        /// Valida runs last on the finished entry.
        /// </summary>
        private LancamentoContabilBO contabilizaRecebimento(MovimentacaoFinanceiraBO movimentacaoFinanceira, RecebimentoDeTituloBO recebimento, ContaAReceberBO contaAReceber)
        {
            // Collects the cost-center ids set on the five classifications, which may repeat, and
            // passes them to CriaPool before the per-partida Consulta calls below.
            var idsCentrosDeCusto = new List<int>();
            if (this.formulario.ClassificacaoDesconto.IdCentroDeCusto != null)
            {
                idsCentrosDeCusto.Add(this.formulario.ClassificacaoDesconto.IdCentroDeCusto.Value);
            }
            if (this.formulario.ClassificacaoMulta.IdCentroDeCusto != null)
            {
                idsCentrosDeCusto.Add(this.formulario.ClassificacaoMulta.IdCentroDeCusto.Value);
            }
            if (this.formulario.ClassificacaoJuros.IdCentroDeCusto != null)
            {
                idsCentrosDeCusto.Add(this.formulario.ClassificacaoJuros.IdCentroDeCusto.Value);
            }
            if (this.formulario.ClassificacaoOutrosAcrescimos.IdCentroDeCusto != null)
            {
                idsCentrosDeCusto.Add(this.formulario.ClassificacaoOutrosAcrescimos.IdCentroDeCusto.Value);
            }
            if (this.formulario.ClassificacaoVariacaoCambial.IdCentroDeCusto != null)
            {
                idsCentrosDeCusto.Add(this.formulario.ClassificacaoVariacaoCambial.IdCentroDeCusto.Value);
            }
            this.repositorio.CentrosDeCustos.CriaPool(idsCentrosDeCusto);

            // An Id of 0 is treated as a year not yet stored. It is saved and submitted before its
            // Id is copied into the entry, and the year cache is cleared afterwards.
            var anoAgricola = this.repositorio.AnosAgricolas.ConsultaOuCriaAno(this.formulario.DataDeRecebimento);
            if (anoAgricola.Id == 0)
            {
                this.repositorio.AnosAgricolas.SalvaAno(anoAgricola);
                this.repositorio.SubmitChanges();
                this.repositorio.AnosAgricolas.LimpaCache();
            }
            anoAgricola.Repositorio = anoAgricola.Repositorio ?? repositorio;

            var lancamento = new LancamentoContabilBO
            {
                DataReferencia = this.formulario.DataDeRecebimento,
                Historico = movimentacaoFinanceira.Descricao,
                IdAnoAgricola = anoAgricola.Id,
                IdEmpresa = contaAReceber.IdEmpresa,
                IdOrigem = movimentacaoFinanceira.Id,
                NumeroDocumento = movimentacaoFinanceira.NumeroDoDocumento,
                Origem = "MovimentacaoFinanceira",
                Repositorio = movimentacaoFinanceira.Repositorio,
                Valor = recebimento.ValorRecebido + recebimento.ValorDosDescontos + (recebimento.ValorDaVariacaoCambial < 0 ? -recebimento.ValorDaVariacaoCambial : 0),
            };

            // Only debit partidas of the title's provision are candidates for the receivable
            // account; a title without any is rejected with an exception before any partida is
            // added.
            var contas = this.provisoesLookup[contaAReceber.Id].Where(p => p.IsDebito).ToList();
            if (!contas.Any())
            {
                throw new Exception("Título não contabilizado!");
            }

            // The largest debit is taken as the receivable account. Example: provision debits of
            // 700 and 300 pick the account of the 700 partida, with its cost center, client and
            // business unit.
            var conta = contas.OrderByDescending(d => d.Valor).FirstOrDefault();
            var partidaContaReceber = new LancamentoContabilBO.Partida
            {
                IdCentroDeCustos = conta.IdCentroDeCusto,
                IdClienteFornecedor = conta.IdClienteFornecedor,
                IdContaContabil = conta.IdContaContabil,
                IdUnidadeDeNegocios = conta.IdUnidadeDeNegocio,
                ValorCredito = recebimento.ValorPrincipal,
            };
            lancamento.AdicionaPartida(partidaContaReceber);

            // Any non-zero multa adds a credit; a negative value is still posted as a credit with
            // a negative amount.
            if (recebimento.ValorDaMulta != 0)
            {
                // The business unit comes from the classification's cost center when one is set,
                // otherwise from the classification itself; the same pattern repeats for every
                // classified partida below.
                var centroDeCusto = this.formulario.ClassificacaoMulta.IdCentroDeCusto != null ? this.repositorio.CentrosDeCustos.Consulta(this.formulario.ClassificacaoMulta.IdCentroDeCusto.Value) : null;

                var partidaMulta = new LancamentoContabilBO.Partida
                {
                    IdContaContabil = this.formulario.ClassificacaoMulta.IdConta,
                    IdCentroDeCustos = this.formulario.ClassificacaoMulta.IdCentroDeCusto,
                    IdUnidadeDeNegocios = centroDeCusto?.IdUnidade ?? this.formulario.ClassificacaoMulta.IdUnidadeDeNegocio,
                    ValorCredito = recebimento.ValorDaMulta,
                };
                lancamento.AdicionaPartida(partidaMulta);
            }

            if (recebimento.ValorDosJuros != 0)
            {
                var centroDeCusto = this.formulario.ClassificacaoJuros.IdCentroDeCusto != null ? this.repositorio.CentrosDeCustos.Consulta(this.formulario.ClassificacaoJuros.IdCentroDeCusto.Value) : null;

                var partidaJuros = new LancamentoContabilBO.Partida
                {
                    IdContaContabil = this.formulario.ClassificacaoJuros.IdConta,
                    IdCentroDeCustos = this.formulario.ClassificacaoJuros.IdCentroDeCusto,
                    IdUnidadeDeNegocios = centroDeCusto?.IdUnidade ?? this.formulario.ClassificacaoJuros.IdUnidadeDeNegocio,
                    ValorCredito = recebimento.ValorDosJuros,
                };
                lancamento.AdicionaPartida(partidaJuros);
            }

            if (recebimento.ValorDeOutrosAcrescimos != 0)
            {
                var centroDeCusto = this.formulario.ClassificacaoOutrosAcrescimos.IdCentroDeCusto != null ? this.repositorio.CentrosDeCustos.Consulta(this.formulario.ClassificacaoOutrosAcrescimos.IdCentroDeCusto.Value) : null;

                var partidaJuros = new LancamentoContabilBO.Partida
                {
                    IdContaContabil = this.formulario.ClassificacaoOutrosAcrescimos.IdConta,
                    IdCentroDeCustos = this.formulario.ClassificacaoOutrosAcrescimos.IdCentroDeCusto,
                    IdUnidadeDeNegocios = centroDeCusto?.IdUnidade ?? this.formulario.ClassificacaoOutrosAcrescimos.IdUnidadeDeNegocio,
                    ValorCredito = recebimento.ValorDeOutrosAcrescimos,
                };
                lancamento.AdicionaPartida(partidaJuros);
            }

            // Exchange variation goes to the credit side only when positive; a negative value is
            // handled by the debit block further down.
            if (recebimento.ValorDaVariacaoCambial > 0)
            {
                var centroDeCusto = this.formulario.ClassificacaoVariacaoCambial.IdCentroDeCusto != null ? this.repositorio.CentrosDeCustos.Consulta(this.formulario.ClassificacaoVariacaoCambial.IdCentroDeCusto.Value) : null;

                var partidaVariacaoCambial = new LancamentoContabilBO.Partida
                {
                    IdContaContabil = this.formulario.ClassificacaoVariacaoCambial.IdConta,
                    IdCentroDeCustos = this.formulario.ClassificacaoVariacaoCambial.IdCentroDeCusto,
                    IdUnidadeDeNegocios = centroDeCusto?.IdUnidade ?? this.formulario.ClassificacaoVariacaoCambial.IdUnidadeDeNegocio,
                    ValorCredito = recebimento.ValorDaVariacaoCambial,
                };
                lancamento.AdicionaPartida(partidaVariacaoCambial);
            }

            // The bank side uses the accounting account of the movement's current account;
            // Nullable.Value throws InvalidOperationException when that account has no accounting
            // account.
            if (recebimento.ValorRecebido > 0)
            {
                var partidaConta = new LancamentoContabilBO.Partida();
                partidaConta.IdContaContabil = movimentacaoFinanceira.ContaCorrente.IdContaContabil.Value;
                partidaConta.ValorDebito = recebimento.ValorRecebido;
                lancamento.AdicionaPartida(partidaConta);
            }

            // Discounts are debited, because the receivable account is credited for the full
            // principal while less cash came in.
            if (recebimento.ValorDosDescontos != 0)
            {
                var centroDeCusto = this.formulario.ClassificacaoDesconto.IdCentroDeCusto != null ? this.repositorio.CentrosDeCustos.Consulta(this.formulario.ClassificacaoDesconto.IdCentroDeCusto.Value) : null;

                var partidaDesconto = new LancamentoContabilBO.Partida
                {
                    IdContaContabil = this.formulario.ClassificacaoDesconto.IdConta,
                    IdCentroDeCustos = this.formulario.ClassificacaoDesconto.IdCentroDeCusto,
                    IdUnidadeDeNegocios = centroDeCusto?.IdUnidade ?? this.formulario.ClassificacaoDesconto.IdUnidadeDeNegocio,
                    ValorDebito = recebimento.ValorDosDescontos,
                };
                lancamento.AdicionaPartida(partidaDesconto);
            }
                        
            // A negative variation is negated into a positive debit. Example: -10 posts a debit of
            // 10 on the variation account.
            if (recebimento.ValorDaVariacaoCambial < 0)
            {
                var centroDeCusto = this.formulario.ClassificacaoVariacaoCambial.IdCentroDeCusto != null ? this.repositorio.CentrosDeCustos.Consulta(this.formulario.ClassificacaoVariacaoCambial.IdCentroDeCusto.Value) : null;

                var partidaDesconto = new LancamentoContabilBO.Partida
                {
                    IdContaContabil = this.formulario.ClassificacaoVariacaoCambial.IdConta,
                    IdCentroDeCustos = this.formulario.ClassificacaoVariacaoCambial.IdCentroDeCusto,
                    IdUnidadeDeNegocios = centroDeCusto?.IdUnidade ?? this.formulario.ClassificacaoVariacaoCambial.IdUnidadeDeNegocio,
                    ValorDebito = -recebimento.ValorDaVariacaoCambial,
                };
                lancamento.AdicionaPartida(partidaDesconto);
            }

            lancamento.Valida();
            return lancamento;
        }

        /// <summary>
        /// Builds one entry for all receipts of a consolidated movement, adding the same partidas
        /// as contabilizaRecebimento for each receipt. Calls ConsolidaPartidas on the combined
        /// result before Valida.
        /// </summary>
        private LancamentoContabilBO contabilizaRecebimentoConsolidado(MovimentacaoFinanceiraBO movimentacaoFinanceira, IEnumerable<RecebimentoDeTituloBO> recebimentos)
        {
            var idsCentrosDeCusto = new List<int>();
            if (this.formulario.ClassificacaoDesconto.IdCentroDeCusto != null)
            {
                idsCentrosDeCusto.Add(this.formulario.ClassificacaoDesconto.IdCentroDeCusto.Value);
            }
            if (this.formulario.ClassificacaoMulta.IdCentroDeCusto != null)
            {
                idsCentrosDeCusto.Add(this.formulario.ClassificacaoMulta.IdCentroDeCusto.Value);
            }
            if (this.formulario.ClassificacaoJuros.IdCentroDeCusto != null)
            {
                idsCentrosDeCusto.Add(this.formulario.ClassificacaoJuros.IdCentroDeCusto.Value);
            }
            if (this.formulario.ClassificacaoOutrosAcrescimos.IdCentroDeCusto != null)
            {
                idsCentrosDeCusto.Add(this.formulario.ClassificacaoOutrosAcrescimos.IdCentroDeCusto.Value);
            }
            if (this.formulario.ClassificacaoVariacaoCambial.IdCentroDeCusto != null)
            {
                idsCentrosDeCusto.Add(this.formulario.ClassificacaoVariacaoCambial.IdCentroDeCusto.Value);
            }
            // Same cost-center collection as the single-receipt version; it depends only on the
            // form, so it runs once for all receipts.
            this.repositorio.CentrosDeCustos.CriaPool(idsCentrosDeCusto);

            // Same get-or-create step for the agricultural year of the form's receipt date.
            var anoAgricola = this.repositorio.AnosAgricolas.ConsultaOuCriaAno(this.formulario.DataDeRecebimento);
            if (anoAgricola.Id == 0)
            {
                this.repositorio.AnosAgricolas.SalvaAno(anoAgricola);
                this.repositorio.SubmitChanges();
                this.repositorio.AnosAgricolas.LimpaCache();
            }
            anoAgricola.Repositorio = anoAgricola.Repositorio ?? repositorio;

            var lancamento = new LancamentoContabilBO
            {
                DataReferencia = this.formulario.DataDeRecebimento,
                Historico = movimentacaoFinanceira.Descricao,
                IdAnoAgricola = anoAgricola.Id,
                IdEmpresa = movimentacaoFinanceira.ContaCorrente.IdEmpresa,
                IdOrigem = movimentacaoFinanceira.Id,
                NumeroDocumento = movimentacaoFinanceira.NumeroDoDocumento,
                Origem = "MovimentacaoFinanceira",
                Valor = recebimentos.Sum(r => r.ValorRecebido) + recebimentos.Sum(r => r.ValorDosDescontos) + (recebimentos.Sum(r => r.ValorDaVariacaoCambial) < 0 ? -recebimentos.Sum(r => r.ValorDaVariacaoCambial) : 0),
                Repositorio = this.repositorio,
            };

            foreach (var recebimento in recebimentos)
            {
                var contaAReceber = this.contasAReceberDic[recebimento.IdContaAReceber];
                // Picks the largest debit provision of each receivable, as in
                // contabilizaRecebimento.
                var conta = this.provisoesLookup[contaAReceber.Id].Where(p => p.IsDebito).ToList().OrderByDescending(d => d.Valor).FirstOrDefault();

                var partidaContaReceber = new LancamentoContabilBO.Partida
                {
                    IdCentroDeCustos = conta.IdCentroDeCusto,
                    IdClienteFornecedor = conta.IdClienteFornecedor,
                    IdContaContabil = conta.IdContaContabil,
                    IdUnidadeDeNegocios = conta.IdUnidadeDeNegocio,
                    ValorCredito = recebimento.ValorPrincipal,
                };
                // One receivable credit per receipt, each on that title's own provision account.
                lancamento.AdicionaPartida(partidaContaReceber);

                if (recebimento.ValorDaMulta != 0)
                {
                    var centroDeCusto = this.formulario.ClassificacaoMulta.IdCentroDeCusto != null ? this.repositorio.CentrosDeCustos.Consulta(this.formulario.ClassificacaoMulta.IdCentroDeCusto.Value) : null;

                    var partidaMulta = new LancamentoContabilBO.Partida
                    {
                        IdContaContabil = this.formulario.ClassificacaoMulta.IdConta,
                        IdCentroDeCustos = this.formulario.ClassificacaoMulta.IdCentroDeCusto,
                        IdUnidadeDeNegocios = centroDeCusto?.IdUnidade ?? this.formulario.ClassificacaoMulta.IdUnidadeDeNegocio,
                        ValorCredito = recebimento.ValorDaMulta,
                    };
                    lancamento.AdicionaPartida(partidaMulta);
                }

                if (recebimento.ValorDosJuros != 0)
                {
                    var centroDeCusto = this.formulario.ClassificacaoJuros.IdCentroDeCusto != null ? this.repositorio.CentrosDeCustos.Consulta(this.formulario.ClassificacaoJuros.IdCentroDeCusto.Value) : null;

                    var partidaJuros = new LancamentoContabilBO.Partida
                    {
                        IdContaContabil = this.formulario.ClassificacaoJuros.IdConta,
                        IdCentroDeCustos = this.formulario.ClassificacaoJuros.IdCentroDeCusto,
                        IdUnidadeDeNegocios = centroDeCusto?.IdUnidade ?? this.formulario.ClassificacaoJuros.IdUnidadeDeNegocio,
                        ValorCredito = recebimento.ValorDosJuros,
                    };
                    lancamento.AdicionaPartida(partidaJuros);
                }

                if (recebimento.ValorDeOutrosAcrescimos != 0)
                {
                    var centroDeCusto = this.formulario.ClassificacaoOutrosAcrescimos.IdCentroDeCusto != null ? this.repositorio.CentrosDeCustos.Consulta(this.formulario.ClassificacaoOutrosAcrescimos.IdCentroDeCusto.Value) : null;

                    var partidaJuros = new LancamentoContabilBO.Partida
                    {
                        IdContaContabil = this.formulario.ClassificacaoOutrosAcrescimos.IdConta,
                        IdCentroDeCustos = this.formulario.ClassificacaoOutrosAcrescimos.IdCentroDeCusto,
                        IdUnidadeDeNegocios = centroDeCusto?.IdUnidade ?? this.formulario.ClassificacaoOutrosAcrescimos.IdUnidadeDeNegocio,
                        ValorCredito = recebimento.ValorDeOutrosAcrescimos,
                    };
                    lancamento.AdicionaPartida(partidaJuros);
                }

                if (recebimento.ValorDaVariacaoCambial > 0)
                {
                    var centroDeCusto = this.formulario.ClassificacaoVariacaoCambial.IdCentroDeCusto != null ? this.repositorio.CentrosDeCustos.Consulta(this.formulario.ClassificacaoVariacaoCambial.IdCentroDeCusto.Value) : null;

                    var partidaVariacaoCambial = new LancamentoContabilBO.Partida
                    {
                        IdContaContabil = this.formulario.ClassificacaoVariacaoCambial.IdConta,
                        IdCentroDeCustos = this.formulario.ClassificacaoVariacaoCambial.IdCentroDeCusto,
                        IdUnidadeDeNegocios = centroDeCusto?.IdUnidade ?? this.formulario.ClassificacaoVariacaoCambial.IdUnidadeDeNegocio,
                        ValorCredito = recebimento.ValorDaVariacaoCambial,
                    };
                    lancamento.AdicionaPartida(partidaVariacaoCambial);
                }

                // Each receipt adds its own bank debit on the same bank account; ConsolidaPartidas
                // is called after the loop.
                if (recebimento.ValorRecebido > 0)
                {
                    var partidaConta = new LancamentoContabilBO.Partida();
                    partidaConta.IdContaContabil = movimentacaoFinanceira.ContaCorrente.IdContaContabil.Value;
                    partidaConta.ValorDebito = recebimento.ValorRecebido;
                    lancamento.AdicionaPartida(partidaConta);
                }

                if (recebimento.ValorDosDescontos != 0)
                {
                    var centroDeCusto = this.formulario.ClassificacaoDesconto.IdCentroDeCusto != null ? this.repositorio.CentrosDeCustos.Consulta(this.formulario.ClassificacaoDesconto.IdCentroDeCusto.Value) : null;

                    var partidaDesconto = new LancamentoContabilBO.Partida
                    {
                        IdContaContabil = this.formulario.ClassificacaoDesconto.IdConta,
                        IdCentroDeCustos = this.formulario.ClassificacaoDesconto.IdCentroDeCusto,
                        IdUnidadeDeNegocios = centroDeCusto?.IdUnidade ?? this.formulario.ClassificacaoDesconto.IdUnidadeDeNegocio,
                        ValorDebito = recebimento.ValorDosDescontos,
                    };
                    lancamento.AdicionaPartida(partidaDesconto);
                }

                // Negative variation becomes a debit of its absolute value, mirroring the
                // single-receipt entry.
                if (recebimento.ValorDaVariacaoCambial < 0)
                {
                    var centroDeCusto = this.formulario.ClassificacaoVariacaoCambial.IdCentroDeCusto != null ? this.repositorio.CentrosDeCustos.Consulta(this.formulario.ClassificacaoVariacaoCambial.IdCentroDeCusto.Value) : null;

                    var partidaVariacaoCambial = new LancamentoContabilBO.Partida
                    {
                        IdContaContabil = this.formulario.ClassificacaoVariacaoCambial.IdConta,
                        IdCentroDeCustos = this.formulario.ClassificacaoVariacaoCambial.IdCentroDeCusto,
                        IdUnidadeDeNegocios = centroDeCusto?.IdUnidade ?? this.formulario.ClassificacaoVariacaoCambial.IdUnidadeDeNegocio,
                        ValorDebito = -recebimento.ValorDaVariacaoCambial,
                    };
                    lancamento.AdicionaPartida(partidaVariacaoCambial);
                }
            }

            // Runs after every receipt's partidas are added, and before Valida.
            lancamento.ConsolidaPartidas();
            lancamento.Valida();
            return lancamento;
        }
    }
}
