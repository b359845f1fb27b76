/*
 * Turns a managerial accounting entry into IRPF entries when the entry is relevant to that book.
 * Contabiliza does the work in a fixed order. It stops on a null entry, when the IRPF_ATIVADO
 * parameter is off, or when the entry falls on or before the IRPF closing date. It then removes
 * the IRPF entries already derived from the entry and tests five relevance criteria. If one holds,
 * it asks the entry for its IRPF entries, validates all of them, replaces existing entries of the
 * same origins and commits. Only the closing date is cached. Every other property queries the
 * repository again on each read.
 */
namespace Domain.IRPF
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using ContabilidadeGerencial;
    using Financeiro;
    using service;

    public class LancamentoIRPFService : BasicService
    {
        /// <summary>
        /// Each read lists all current accounts and returns the distinct ledger account ids linked
        /// to them. Accounts without a linked ledger account are skipped.
        /// </summary>
        public List<int> IdsContasContabeisRelacionadasAoCaixa => repositorio.ContasCorrentes
                .ListaContas()
                .Where(c => c.IdContaContabil != null)
                .Select(c => c.IdContaContabil.Value)
                .Distinct()
                .ToList();

        public bool IsConsiderarCompensacoesDeAdiantamentosAFornecedores => repositorio.ParametrosDeSistema
                .ValorDeParametroAsBool("CONSIDERAR_COMPENSACOES_DE_ADIANTAMENTOS_A_FORNECEDORES_NO_IRPF");

        /// <summary>
        /// Returns 0 when the system parameter names no account. Callers treat only values above 0
        /// as configured.
        /// </summary>
        public int IdContaDeAdiantamentosAFornecedores
        {
            get
            {
                ContaContabilBO conta = repositorio.ContasContabeis
                    .ConsultaContaParametrizada(
                        "CONTA_CONTABIL_ADIANTAMENTOS_A_FORNECEDORES");

                return conta != null ? conta.Id : 0;
            }
        }

        public int IdContaDeAdiantamentosDeClientes
        {
            get
            {
                ContaContabilBO conta = repositorio.ContasContabeis
                        .ConsultaContaParametrizada(
                            "CONTA_CONTABIL_ADIANTAMENTOS_DE_CLIENTES");

                return conta != null ? conta.Id : 0;
            }
        }

        public int IdContaDeMercadoriasAReceberFaturamentoAntecipado
        {
            get
            {
                ContaContabilBO conta = repositorio.ContasContabeis
                        .ConsultaContaParametrizada(
                            "CONTA_CONTABIL_FATURAMENTO_ANTECIPADO");

                return conta != null ? conta.Id : 0;
            }
        }

        /// <summary>
        /// Cache for the closing date. It is filled only after a successful read, so a missing
        /// parameter makes every access throw again.
        /// </summary>
        private DateTime? dataDeEncerramentoIRPF;

        private DateTime DataDeEncerramentoIRPF
        {
            get
            {
                if (dataDeEncerramentoIRPF != null)
                {
                    return dataDeEncerramentoIRPF.Value;
                }

                dataDeEncerramentoIRPF = repositorio.ParametrosDeSistema.ValorDeParametroAsNullableDateTime("DATA_FECHAMENTO_IRPF");
                if (dataDeEncerramentoIRPF == null)
                {
                    throw new Exception("Data de encerramento IRPF não encontrada!");
                }

                return dataDeEncerramentoIRPF.Value;
            }
        }

        public LancamentoIRPFService(interfaces.IRepositorio repositorio) => this.repositorio = repositorio;

        public void Contabiliza(LancamentoContabilBO lancamentoGerencial)
        {
            if (lancamentoGerencial == null)
            {
                return;
            }

            if (!repositorio.ParametrosDeSistema.ValorDeParametroAsBool("IRPF_ATIVADO"))
            {
                return;
            }

            // The comparison is <=, so an entry dated exactly on the closing date is also skipped.
            // Either the original reference date or the current one being closed is enough to
            // leave the entry untouched.
            if (lancamentoGerencial.DataReferenciaOriginal != null && lancamentoGerencial.DataReferenciaOriginal <= DataDeEncerramentoIRPF)
            {
                return;
            }

            if (lancamentoGerencial.DataReferencia <= DataDeEncerramentoIRPF)
            {
                return;
            }

            // Earlier IRPF entries of this origin are removed before the relevance tests. An entry
            // that no longer qualifies therefore loses its earlier IRPF entries and gets no new
            // ones.
            repositorio.LancamentosIRPF.ExcluiLancamentoDaOrigem(lancamentoGerencial.Id);

            bool isLancamentoDeContasAPagar = lancamentoGerencial.Origem == "ContasAPagar";

            // Reading IdsContasContabeisRelacionadasAoCaixa here queries all current accounts for
            // this one test.
            bool encontrouRelacaoComConta = lancamentoGerencial.IdsContasAcionadas.Intersect(IdsContasContabeisRelacionadasAoCaixa).Any();

            bool isRecebimentoExecutadoCreditandoSaldoAdiantadoDoCliente = lancamentoGerencial.Origem == "RecebimentoDeTitulo" &&
                (IdContaDeAdiantamentosDeClientes > 0 && lancamentoGerencial.IdsContasAcionadas.Contains(IdContaDeAdiantamentosDeClientes));

            bool isFaturamentoAntecipado = IdContaDeMercadoriasAReceberFaturamentoAntecipado > 0
                && lancamentoGerencial.Creditos.Any(c => c.IdContaContabil == IdContaDeMercadoriasAReceberFaturamentoAntecipado);

            // Continues only if at least one criterion holds. These are: an accounts-payable
            // origin, a cash-linked account, a receipt touching the client-advances account, a
            // supplier-advances compensation when that parameter is on, or a credit to the
            // advance-billing account. The supplier-advances account is looked up twice in this
            // condition.
            if (!isLancamentoDeContasAPagar && !encontrouRelacaoComConta && !isRecebimentoExecutadoCreditandoSaldoAdiantadoDoCliente && !(IsConsiderarCompensacoesDeAdiantamentosAFornecedores && IdContaDeAdiantamentosAFornecedores > 0 && lancamentoGerencial.IdsContasAcionadas.Contains(IdContaDeAdiantamentosAFornecedores)) && !isFaturamentoAntecipado)
            {
                return;
            }

            List<LancamentoIRPFBO> lancamentoIRPFList = lancamentoGerencial.ContabilizaIRPF();

            // A null list means nothing to record. An empty list still continues, deleting no
            // origins and saving nothing before the commit.
            if (lancamentoIRPFList == null)
            {
                return;
            }

            // All entries are validated before the deletions and the save below, so validation
            // runs ahead of any of those writes.
            foreach (var lancamentoIRPF in lancamentoIRPFList)
            {
                lancamentoIRPF.Valida();
            }

            // Entries without an origin id are left out, so no existing entries are deleted on
            // their behalf.
            List<int> idsOrigens = lancamentoIRPFList
                .Where(l => l.IdOrigem != null)
                .Select(l => l.IdOrigem.Value)
                .ToList();

            repositorio.LancamentosIRPF.ExcluiLancamentosDasOrigens(idsOrigens);

            repositorio.LancamentosIRPF.Salva(lancamentoIRPFList);
            // The deletions and the save above are committed together here.
            repositorio.SubmitChanges();
        }

        /// <summary>
        /// Processes the entries one at a time, in order. Each Contabiliza call commits on its own,
        /// so a failure partway leaves the earlier entries already committed.
        /// </summary>
        public void AtualizaLancamentoIRPF(IEnumerable<LancamentoContabilBO> lancamentos)
        {
            foreach (LancamentoContabilBO lancamento in lancamentos)
            {
                Contabiliza(lancamento);
            }
        }
    }
}
