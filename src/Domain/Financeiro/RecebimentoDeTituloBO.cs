/*
 * Holds one receipt against a receivable title and can turn its settlement by advance into an IRPF
 * entry. Setters follow the same store-if-changed-then-ln pattern, and ContaAReceber loads the
 * receivable lazily from the repository. ContabilizaBaixaDeContaAReceberPorAdiantamento takes an
 * accounting entry that is already built and copies its header and first debit. It then adds one
 * debit per invoice retention and one credit per receivable credit, each prorated to the received
 * principal, and copies the remaining partidas that have no client or supplier. Finally the IRPF
 * entry adjusts, prunes and consolidates its partidas. Any exception along the way yields null.
 */
namespace Domain.Financeiro {
    using System.Collections.Generic;
    using System.Linq;
    using DataTransfer.DTO;
    using Domain.ContabilidadeGerencial;
    using Domain.IRPF;
    using Infra.TypeExtension;

    public class RecebimentoDeTituloBO : BasicBO {
        /// <summary>
        /// Cache for the ContaAReceber getter. It is filled on first read.
        /// </summary>
        private ContaAReceberBO contaAReceber;
        private int m_IdContaAReceber;
        private System.DateTime m_DataRecebimento;
        private int? m_IdContaCorrente;
        private string m_NumeroDoCheque;
        private int? m_IdMovimentacaoFinanceira;
        private decimal m_ValorPrincipal;
        private decimal m_ValorDosJuros;
        private decimal m_ValorDaMulta;
        private decimal m_ValorDeOutrosAcrescimos;
        private decimal m_ValorDaVariacaoCambial;
        private decimal m_ValorDosDescontos;
        private decimal m_ValorRecebido;
        /// <summary>
        /// Factor applied to ValorPrincipal when the IRPF build prorates receivable credits. A
        /// value of 1 credits the whole principal, and 0.8 credits 80 percent of it.
        /// </summary>
        private decimal m_CoeficienteDeRetencao;

        public int IdContaAReceber {
          get { return this.m_IdContaAReceber; }
          set {
            if (this.m_IdContaAReceber == value) return;
            this.m_IdContaAReceber = value;
            // Passes both the navigation property and the id to ln, because ContaAReceber is
            // looked up by this id.
            this.ln(jrMov.ContaAReceber);
            this.ln(jrMov.IdContaAReceber);
          }
        }

        public System.DateTime DataRecebimento {
          get { return this.m_DataRecebimento; }
          set {
            if (System.DateTime.Equals(this.m_DataRecebimento, value)) return;
            this.m_DataRecebimento = value;
            this.ln(jrMov.DataRecebimento);
          }
        }

        public int? IdContaCorrente {
          get { return this.m_IdContaCorrente; }
          set {
            if (System.Nullable.Equals(this.m_IdContaCorrente, value)) return;
            this.m_IdContaCorrente = value;
            this.ln(jrMov.IdContaCorrente);
          }
        }

        public string NumeroDoCheque {
          get { return this.m_NumeroDoCheque; }
          set {
            if (string.Equals(this.m_NumeroDoCheque, value, System.StringComparison.Ordinal)) return;
            this.m_NumeroDoCheque = value;
            this.ln(jrMov.NumeroDoCheque);
          }
        }

        public int? IdMovimentacaoFinanceira {
          get { return this.m_IdMovimentacaoFinanceira; }
          set {
            if (System.Nullable.Equals(this.m_IdMovimentacaoFinanceira, value)) return;
            this.m_IdMovimentacaoFinanceira = value;
            this.ln(jrMov.IdMovimentacaoFinanceira);
          }
        }

        public decimal ValorPrincipal {
          get { return this.m_ValorPrincipal; }
          set {
            if (decimal.Equals(this.m_ValorPrincipal, value)) return;
            this.m_ValorPrincipal = value;
            this.ln(jrMov.ValorPrincipal);
          }
        }

        public decimal ValorDosJuros {
          get { return this.m_ValorDosJuros; }
          set {
            if (decimal.Equals(this.m_ValorDosJuros, value)) return;
            this.m_ValorDosJuros = value;
            this.ln(jrMov.ValorDosJuros);
          }
        }

        public decimal ValorDaMulta {
          get { return this.m_ValorDaMulta; }
          set {
            if (decimal.Equals(this.m_ValorDaMulta, value)) return;
            this.m_ValorDaMulta = value;
            this.ln(jrMov.ValorDaMulta);
          }
        }

        public decimal ValorDeOutrosAcrescimos {
          get { return this.m_ValorDeOutrosAcrescimos; }
          set {
            if (decimal.Equals(this.m_ValorDeOutrosAcrescimos, value)) return;
            this.m_ValorDeOutrosAcrescimos = value;
            this.ln(jrMov.ValorDeOutrosAcrescimos);
          }
        }

        public decimal ValorDaVariacaoCambial {
          get { return this.m_ValorDaVariacaoCambial; }
          set {
            if (decimal.Equals(this.m_ValorDaVariacaoCambial, value)) return;
            this.m_ValorDaVariacaoCambial = value;
            this.ln(jrMov.ValorDaVariacaoCambial);
          }
        }

        public decimal ValorDosDescontos {
          get { return this.m_ValorDosDescontos; }
          set {
            if (decimal.Equals(this.m_ValorDosDescontos, value)) return;
            this.m_ValorDosDescontos = value;
            this.ln(jrMov.ValorDosDescontos);
          }
        }

        /// <summary>
        /// Besides being stored, this value is used in the IRPF build to skip any source partida
        /// whose credit equals the amount received.
        /// </summary>
        public decimal ValorRecebido {
          get { return this.m_ValorRecebido; }
          set {
            if (decimal.Equals(this.m_ValorRecebido, value)) return;
            this.m_ValorRecebido = value;
            this.ln(jrMov.ValorRecebido);
          }
        }

        public decimal CoeficienteDeRetencao {
          get { return this.m_CoeficienteDeRetencao; }
          set {
            if (decimal.Equals(this.m_CoeficienteDeRetencao, value)) return;
            this.m_CoeficienteDeRetencao = value;
            this.ln(jrMov.CoeficienteDeRetencao);
          }
        }

        public ContaAReceberBO ContaAReceber {
            get {
                if (this.contaAReceber != null) return this.contaAReceber;

                // Unlike the lazy getters that do not check, this one fails with an explicit
                // message when no repository has been set.
                if (null == this.repositorio) throw new System.Exception("Sem acesso ao repositório!");
                this.contaAReceber = this.repositorio.ContasAReceber.Consulta(this.IdContaAReceber);
                // A missing receivable throws with its id in the message. Nothing is cached, so
                // the next read retries the query.
                if (null == this.contaAReceber) throw new System.Exception(string.Format("Conta a receber {0} não encontrada!", this.IdContaAReceber));
                // Keeps the receivable's own repository if it has one. Otherwise the receivable
                // gets this object's repository.
                this.contaAReceber.Repositorio = this.contaAReceber.Repositorio ?? this.repositorio;
                return this.contaAReceber;
            }
        }

        /// <summary>
        /// Returns null instead of throwing on any failure, so callers must test the result.
        /// Failures include a missing IRPF account, an empty Debitos list, a null DataReferencia or
        /// Valor, and a zero divisor in the prorating.
        /// </summary>
        public LancamentoIRPFBO ContabilizaBaixaDeContaAReceberPorAdiantamento(LancamentoContabilBO lancamentoContabil) {
            try {
                // The header total starts as the accounting entry's value and grows below by each
                // retention, and Historico goes through Truncate(150). The casts from
                // DataReferencia and Valor throw when those are null, and the catch then returns
                // null.
                var lancamentoIRPF = new LancamentoIRPFBO(this.repositorio) {
                    DataReferencia = (System.DateTime)lancamentoContabil.DataReferencia,
                    Historico = lancamentoContabil.Historico.Truncate(150),
                    IdEmpresa = lancamentoContabil.IdEmpresa,
                    IdOrigem = lancamentoContabil.Id,
                    NumeroDocumento = lancamentoContabil.NumeroDocumento,
                    Valor = (decimal)lancamentoContabil.Valor,
                };
                // Subscribes the IRPF entry to changes on its source entry. The subscription stays
                // on lancamentoContabil after this method returns.
                lancamentoContabil.PropertyChanged += lancamentoIRPF.OrigemChanged;

                // Both lists are keyed by the receivable id, not by this receipt. creditosDeConta
                // also serves as the proration base and as the source of IdImovelRural for
                // partidas that lack one.
                var creditosDeConta = this.repositorio.CreditosDeContasAReceber.ListaCreditosDeContaAReceber(this.IdContaAReceber);
                var retecoes = this.repositorio.Faturas.ListaRetencoesDeContaAReceber(this.IdContaAReceber);

                // Débito data de recebimento
                var debitoLancamentoIRPF = lancamentoContabil.Debitos.First();
                // Only the first debit of the source entry is copied. First throws on an empty
                // list, and IdContaIRPF.Value throws when the account has no IRPF account; both
                // end in null.
                var debitoConta = this.repositorio.ContasContabeis.ConsultaConta(debitoLancamentoIRPF.IdContaContabil);
                var debitoPartidaIRPF = new LancamentoIRPFBO.Partida {
                    Historico = debitoLancamentoIRPF.Historico,
                    IdContaIRPF = debitoConta.IdContaIRPF.Value,
                    IdImovelRural = debitoLancamentoIRPF.IdImovelRural,
                    IdLancamentoProvisao = debitoLancamentoIRPF.IdLancamento,
                    IdPartidaProvisao = debitoLancamentoIRPF.Id,
                    ValorDebito = debitoLancamentoIRPF.ValorDebito,
                };
                // Links the copied debit to its source partida, just as the header was linked to
                // the source entry.
                debitoLancamentoIRPF.PropertyChanged += debitoPartidaIRPF.OrigemChanged;
                lancamentoIRPF.AdicionaPartida(debitoPartidaIRPF);

                // baixa de retenções
                foreach (var retencao in retecoes) {
                    var debitoDoRetido = this.repositorio.ContasContabeis.ConsultaConta(retencao.IdContaContabil);
                    // The debit is the retention scaled twice: by this receipt's share of the
                    // receivable principal, and by the receivable's share of the invoice net
                    // total. For example, 500 received of a 1000 receivable, on an invoice netting
                    // 2000 with a retention of 40, gives 0.5 * 0.5 * 40 = 10.00. The provision ids
                    // are 0 and nothing is subscribed, because no source partida backs this debit.
                    var partidaRetido = new LancamentoIRPFBO.Partida {
                        Historico = retencao.NomeDoDesconto,
                        IdClienteFornecedor = this.ContaAReceber.IdCliente,
                        IdContaIRPF = debitoDoRetido.IdContaIRPF.Value,
                        IdImovelRural = creditosDeConta.FirstOrDefault()?.IdImovelRural,
                        IdLancamentoProvisao = 0,
                        IdPartidaProvisao = 0,
                        ValorDebito = decimal.Round((this.ValorPrincipal / this.ContaAReceber.ValorPrincipal) * (this.ContaAReceber.ValorPrincipal / this.ContaAReceber.Fatura.ValorTotalLiquido) * retencao.ValorDaRetencao, 2),
                    };
                    lancamentoIRPF.AdicionaPartida(partidaRetido);
                    // Each retention debit is added to the header total, so the adjustment calls
                    // below work against the principal plus retentions.
                    lancamentoIRPF.Valor = lancamentoIRPF.Valor + (decimal)partidaRetido.ValorDebito;
                }

                // Total of all credits, used as the proration base. With no credits the loop below
                // never divides, but credits that sum to zero throw and yield null.
                var valorLacamentosIRPF = creditosDeConta.Sum(p => p.Valor);
                // Baixa de créditos
                foreach (var credito in creditosDeConta) {
                    var creditoConta = this.repositorio.ContasContabeis.ConsultaConta(credito.IdContaContabil);
                    // Each credit gets its share of the retained principal. Credits of 300 and 100
                    // (total 400), with ValorPrincipal 500 and CoeficienteDeRetencao 0.8, give
                    // 0.75 * 400 = 300.00 and 0.25 * 400 = 100.00. Each share is rounded to 2
                    // places on its own.
                    var pc = new LancamentoIRPFBO.Partida {
                        Historico = credito.Historico,
                        IdClienteFornecedor = this.ContaAReceber.IdCliente,
                        IdContaIRPF = creditoConta.IdContaIRPF.Value,
                        IdImovelRural = credito.IdImovelRural,
                        IdLancamentoProvisao = credito.IdLancamento,
                        IdPartidaProvisao = credito.IdPartida,
                        ValorCredito = decimal.Round((credito.Valor / valorLacamentosIRPF) * (this.ValorPrincipal * this.CoeficienteDeRetencao), 2),
                    };
                    lancamentoIRPF.AdicionaPartida(pc);
                }

                foreach (var partidaDeJuros in lancamentoContabil.Partidas) {
                    // Skips partidas tied to a client or supplier, and any whose credit equals
                    // ValorRecebido. The rest are copied with their own debit and credit amounts
                    // unchanged.
                    if (0 != partidaDeJuros.IdClienteFornecedor.GetValueOrDefault() ||
                        (null != partidaDeJuros.ValorCredito && partidaDeJuros.ValorCredito == this.ValorRecebido)) continue;
       
                    var contaConta = this.repositorio.ContasContabeis.ConsultaConta(partidaDeJuros.IdContaContabil);
                    var pirj = new LancamentoIRPFBO.Partida {
                        IdClienteFornecedor = this.ContaAReceber.IdCliente,
                        IdContaIRPF = contaConta.IdContaIRPF.Value,
                        IdImovelRural = creditosDeConta.FirstOrDefault()?.IdImovelRural,
                        IdLancamentoProvisao = partidaDeJuros.IdLancamento,
                        IdPartidaProvisao = partidaDeJuros.Id,
                        ValorDebito = partidaDeJuros.ValorDebito,
                        ValorCredito = partidaDeJuros.ValorCredito,
                    };
                    // Links the copy to its source partida so later changes on the source reach
                    // it.
                    partidaDeJuros.PropertyChanged += pirj.OrigemChanged;
                    lancamentoIRPF.AdicionaPartida(pirj);
                }

                // Adjusts credits and debits against the header total first, then removes
                // zero-valued partidas and consolidates the rest, in that order.
                lancamentoIRPF.AjustaCreditos(lancamentoIRPF.Valor);
                lancamentoIRPF.AjustaDebitos(lancamentoIRPF.Valor);
                lancamentoIRPF.RemovePartidasZeradas();
                lancamentoIRPF.ConsolidaPartidas();
                return lancamentoIRPF;

            } catch {
                // Every exception, including those from repository lookups, becomes null, so the
                // caller cannot tell which step failed.
                return null;
            }
        }
    }
}
