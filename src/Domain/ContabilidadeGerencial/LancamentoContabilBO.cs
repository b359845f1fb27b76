/*
 * Models one accounting entry as a header plus a list of debit and credit lines (Partida), and
 * keeps the two sides consistent as lines are added, merged, rescaled or swapped. Lines join
 * through AdicionaPartida, which hands them the entry's repository and subscribes them to its
 * PropertyChanged, so later changes to the entry's Id and Repositorio reach every line. Most
 * related records (account, company, agricultural year, cost centre, rural property) load lazily
 * through the repository and are cached until the matching id changes. Valida checks the header,
 * then runs each line's own Valida and gathers every message into one exception. ContabilizaIRPF
 * picks a builder by Origem, drops the result when unbalanced and merges the lines of what
 * remains.
 */
using DataTransfer;
using DataTransfer.DTO;
using Domain.Evento;
using Domain.Financeiro;
using Domain.Imobilizado;
using Domain.IRPF;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;

namespace Domain.ContabilidadeGerencial
{
    /// <summary>
    /// Opt-in serialization means only members marked JsonProperty reach the JSON, so the event
    /// payload from GeraEventoDeContabilizacaoRealizada holds ids and values but none of the cached
    /// lookups or computed flags.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class LancamentoContabilBO : BasicBO
    {
        /// <summary>
        /// Getter-only, so the list object itself never changes. Add lines with AdicionaPartida,
        /// Debite or Credite rather than Partidas.Add, because only those wire the line to the
        /// entry's Id and Repositorio changes.
        /// </summary>
        [JsonProperty]
        public List<Partida> Partidas { get; } = new List<Partida>();

        /// <summary>
        /// One debit or credit line. Its side comes from which of ValorDebito and ValorCredito
        /// holds a value, not from their sign. The lookup properties below read through the base
        /// repository and cache the result until the id they depend on changes.
        /// </summary>
        [JsonObject(MemberSerialization.OptIn)]
        public class Partida : BasicBO
        {
            /// <summary>
            /// Besides direct assignment, this is filled by LancamentoChanged whenever the owning
            /// entry raises a change for Id.
            /// </summary>
            [JsonProperty]
            public int IdLancamento
            {
                get { return idLancamento; }
                set
                {
                    if (idLancamento == value) return;
                    idLancamento = value;
                    OnPropertyChanged(nameof(IdLancamento));
                }
            }
            private int idLancamento;

            [JsonProperty]
            public int IdContaContabil
            {
                get { return idContaContabil; }
                set
                {
                    if (idContaContabil == value) return;
                    idContaContabil = value;
                    // Listeners are told that both the id and the derived ContaContabil changed.
                    // The cached account is then dropped so the next read loads the account for
                    // the new id.
                    OnPropertyChanged(nameof(ContaContabil), nameof(IdContaContabil));
                    contaContabil = null;
                }
            }
            private int idContaContabil;

            [JsonProperty]
            public int? IdClienteFornecedor
            {
                get { return idClienteFornecedor; }
                set
                {
                    if (this.idClienteFornecedor == value) return;
                    this.idClienteFornecedor = value;
                    OnPropertyChanged(nameof(IdClienteFornecedor));
                }
            }
            private int? idClienteFornecedor;

            [JsonProperty]
            public int? IdCentroDeCustos
            {
                get { return idCentroDeCustos; }
                set
                {
                    if (idCentroDeCustos == value) return;
                    idCentroDeCustos = value;
                    // The cached cost centre is dropped so CentroDeCusto reloads for the new id,
                    // or returns null when the id is cleared.
                    OnPropertyChanged(nameof(CentroDeCusto), nameof(IdCentroDeCustos));
                    centroDeCusto = null;
                }
            }
            private int? idCentroDeCustos;

            [JsonProperty]
            public int? IdUnidadeDeNegocios
            {
                get { return idUnidadeDeNegocios; }
                set
                {
                    if (this.idUnidadeDeNegocios == value) return;
                    this.idUnidadeDeNegocios = value;
                    OnPropertyChanged(nameof(IdUnidadeDeNegocios));
                }
            }
            private int? idUnidadeDeNegocios;

            /// <summary>
            /// A null value means the line is not a debit. Zero still counts as a debit: with
            /// ValorDebito = 0 the line is in Debitos and IsDebito is true, but Valida reports it
            /// as having no value when the credit is also empty or zero.
            /// </summary>
            [JsonProperty]
            public decimal? ValorDebito
            {
                get { return valorDebito; }
                set
                {
                    if (this.valorDebito == value) return;
                    this.valorDebito = value;
                    // IsDebito derives from this value, so it is notified along with it.
                    OnPropertyChanged(nameof(IsDebito), nameof(ValorDebito));
                }
            }
            private decimal? valorDebito;

            [JsonProperty]
            public decimal? ValorCredito
            {
                get { return valorCredito; }
                set
                {
                    if (this.valorCredito == value) return;
                    this.valorCredito = value;
                    OnPropertyChanged(nameof(IsCredito), nameof(ValorCredito));
                }
            }
            private decimal? valorCredito;

            /// <summary>
            /// Together with IdVinculo this points at a linked record. Only the exact text
            /// "Contrato de serviços" makes ContratoDeServicos resolve anything; the text "Item NF
            /// Fornecedor" matters only to the cost-centre rule in Valida.
            /// </summary>
            [JsonProperty]
            public string TipoDeVinculo
            {
                get { return tipoDeVinculo; }
                set
                {
                    if (tipoDeVinculo == value) return;
                    tipoDeVinculo = value;
                    // A change of link type can change whether a contract applies at all, so the
                    // cached contract is cleared as well.
                    OnPropertyChanged(nameof(ContratoDeServicos), nameof(TipoDeVinculo));
                    contratoDeServicos = null;
                }
            }
            private string tipoDeVinculo;

            [JsonProperty]
            public int? IdVinculo
            {
                get { return idVinculo; }
                set
                {
                    if (idVinculo == value) return;
                    idVinculo = value;
                    // A new link id drops the cached contract so it reloads for the new id.
                    OnPropertyChanged(nameof(ContratoDeServicos), nameof(IdVinculo));
                    contratoDeServicos = null;
                }
            }
            private int? idVinculo;

            [JsonProperty]
            public bool IsPrevisao
            {
                get { return isPrevisao; }
                set
                {
                    if (isPrevisao == value) return;
                    isPrevisao = value;
                    OnPropertyChanged(nameof(IsPrevisao));
                }
            }
            /// <summary>
            /// Kept per line and copied by Copia and Atualiza; the line's own Valida takes the
            /// forecast flag from the owning entry instead of this field.
            /// </summary>
            private bool isPrevisao = false;

            [JsonProperty]
            public decimal Quantidade
            {
                get { return quantidade; }
                set
                {
                    if (quantidade == value) return;
                    quantidade = value;
                    OnPropertyChanged(nameof(Quantidade));
                }
            }
            /// <summary>
            /// Summed alongside the values when ConsolidaPartidas and its variants merge lines.
            /// </summary>
            private decimal quantidade = decimal.Zero;

            [JsonProperty]
            public string Historico
            {
                get { return historico; }
                set
                {
                    if (historico == value) return;
                    historico = value;
                    OnPropertyChanged(nameof(Historico));
                }
            }
            private string historico;

            [JsonProperty]
            public int? IdImovelRural
            {
                get { return idImovelRural; }
                set
                {
                    if (idImovelRural == value) return;
                    idImovelRural = value;
                    // Notifies ImovelRural too, then clears its cache so the property reloads for
                    // the new id.
                    OnPropertyChanged(nameof(ImovelRural), nameof(IdImovelRural));
                    imovelRural = null;
                }
            }
            private int? idImovelRural;

            public bool IsDebito { get => ValorDebito.HasValue; }

            public bool IsCredito { get => ValorCredito.HasValue; }

            /// <summary>
            /// Needs the repository to be set, which AdicionaPartida and Copia provide. A missing
            /// account throws instead of returning null, so every caller of ContaContabil, Valida
            /// included, can fail on an unknown id.
            /// </summary>
            public ContaContabilBO ContaContabil
            {
                get
                {
                    if (contaContabil != null) return contaContabil;

                    contaContabil = repositorio.ContasContabeis.ConsultaConta(idContaContabil);
                    if (contaContabil == null) throw new Exception("Conta contábil não encontrada!");

                    // An account loaded with its own repository keeps it; only a missing one is
                    // filled from this line.
                    contaContabil.Repositorio = contaContabil.Repositorio ?? repositorio;

                    return contaContabil;
                }
            }
            private ContaContabilBO contaContabil;

            /// <summary>
            /// Returns null, without querying, when the link is not a service contract or has no
            /// id. It throws only when a contract id is given but the repository finds nothing.
            /// </summary>
            public ContratoDeServicosDTO ContratoDeServicos
            {
                get
                {
                    if (contratoDeServicos != null) return contratoDeServicos;
                    if (TipoDeVinculo != "Contrato de serviços") return null;
                    if (!idVinculo.HasValue) return null;

                    // The result is cached until TipoDeVinculo or IdVinculo changes.
                    contratoDeServicos = repositorio.ContratosDeServicos.Consulta(idVinculo.Value);
                    if (contratoDeServicos == null) throw new Exception("Contrato de serviços não encontrado!");

                    return contratoDeServicos;
                }
            }
            private ContratoDeServicosDTO contratoDeServicos;

            /// <summary>
            /// Returns null when no property id is set, and throws when an id is set but the
            /// property does not exist.
            /// </summary>
            public ImovelRuralBO ImovelRural
            {
                get
                {
                    if (imovelRural != null) return imovelRural;
                    if (!idImovelRural.HasValue) return null;

                    imovelRural = repositorio.ImoveisRurais.ConsultaImovel(idImovelRural.Value);
                    if (imovelRural == null) throw new Exception("Imóvel rural não encontrado!");

                    imovelRural.Repositorio = imovelRural.Repositorio ?? repositorio;

                    return imovelRural;
                }
            }
            private ImovelRuralBO imovelRural;

            /// <summary>
            /// Same lazy pattern as ImovelRural; the error message includes the missing id so the
            /// failing line can be identified.
            /// </summary>
            public CentroDeCustoBO CentroDeCusto
            {
                get
                {
                    if (centroDeCusto != null) return centroDeCusto;
                    if (!idCentroDeCustos.HasValue) return null;

                    centroDeCusto = repositorio.CentrosDeCustos.Consulta(idCentroDeCustos.Value);
                    if (centroDeCusto == null) throw new Exception($"Centro de custos {idCentroDeCustos.Value} não encontrado!");

                    centroDeCusto.Repositorio = centroDeCusto.Repositorio ?? repositorio;

                    return centroDeCusto;
                }
            }
            private CentroDeCustoBO centroDeCusto;

            /// <summary>
            /// Checks one line against its account's rules using flags passed in by the owning
            /// entry, so the line never reads its parent. Problems are gathered and raised together
            /// in one exception at the end. A lookup that throws (unknown account, property)
            /// escapes at once.
            /// </summary>
            public void Valida(
                EmpresaBO empresa,
                string origem,
                bool isTransferenciaDeSaldo,
                bool isEncerramentoDeExercicio,
                bool isAtivacaoDeCustos,
                bool isIrpfAtivado,
                bool isImovelRuralObrigatorio,
                bool isPrevisao
            )
            {
                var erros = new StringBuilder();
                // Balance transfers, year-end closing and cost activation are system operations
                // and skip the cost-centre, contract and business-unit rules below.
                var isOperacaoSistemica = isTransferenciaDeSaldo || isEncerramentoDeExercicio || isAtivacaoDeCustos;

                // Both sides are treated as empty when null or zero, e.g. ValorDebito = 0 with
                // ValorCredito = null fails here.
                if ((ValorDebito == null || ValorDebito == decimal.Zero) && (ValorCredito == null || ValorCredito == decimal.Zero)) erros.AppendLine("Valor não informado!");
                // A summary (synthetic) account cannot take entries directly, whatever the origin.
                if (ContaContabil.IsContaSintetica) erros.AppendLine("A conta " + ContaContabil.Nome + " não é analítica!");
                // Rejects a cost centre on an account that doesn't use one; an id of 0 counts as
                // none.
                if (!isOperacaoSistemica && !ContaContabil.ExigeCentroDeCustos && IdCentroDeCustos != null && IdCentroDeCustos > 0) erros.AppendLine("A conta " + ContaContabil.Nome + " não requer centro de custos!");
                // A service-contract link is only accepted on accounts that demand a cost centre
                // or a business unit.
                if (!isOperacaoSistemica && !ContaContabil.ExigeCentroDeCustos && !ContaContabil.ExigeUnidadeDeNegocios && IdVinculo != null && IdVinculo > 0 && TipoDeVinculo == "Contrato de serviços") erros.AppendLine("A conta " + ContaContabil.Nome + " não requer contrato!");
                // A required cost centre may be replaced by a link, unless that link is a supplier
                // invoice item. Example: the account demands a cost centre, none is set,
                // TipoDeVinculo is "Contrato de serviços" and IdVinculo = 5, so no error; change
                // the type to "Item NF Fornecedor" and the error appears whatever IdVinculo holds.
                if (!isOperacaoSistemica && ContaContabil.ExigeCentroDeCustos && (IdCentroDeCustos == null || IdCentroDeCustos == 0) && (TipoDeVinculo == "Item NF Fornecedor" || IdVinculo == null || IdVinculo == 0)) erros.AppendLine("A conta " + ContaContabil.Nome + " requer centro de custos!");

                // Both parameters are read on every call, once per line validated.
                var isIncluirAdiantamentosNoResultadoNoRegimeDeCaixa = repositorio.ParametrosDeSistema.ValorDeParametroAsBool("INCLUIR_ADIANTAMENTOS_NO_RESULTADO_REGIME_DE_CAIXA");
                var idContaContabilAdiantamentosAFornecedores = repositorio.ParametrosDeSistema.ValorDeParametroAsInt("CONTA_CONTABIL_ADIANTAMENTOS_A_FORNECEDORES");
                // Because && binds tighter than ||, a business unit is needed when the account
                // demands one, or when the cash-basis advances parameter is on, the line is a
                // debit and the account's CodigoReduzido (not its Id) equals the
                // advances-to-suppliers account parameter.
                var isExigeUnidadeDeNegocios = ContaContabil.ExigeUnidadeDeNegocios || isIncluirAdiantamentosNoResultadoNoRegimeDeCaixa && ValorDebito != null && ContaContabil.CodigoReduzido == idContaContabilAdiantamentosAFornecedores;

                // A cost centre also satisfies the business-unit requirement; only when both are
                // missing or zero is the error raised.
                if (!isOperacaoSistemica && isExigeUnidadeDeNegocios && (IdUnidadeDeNegocios == null || IdUnidadeDeNegocios == 0) && (IdCentroDeCustos == null || IdCentroDeCustos == 0)) erros.AppendLine("A conta " + ContaContabil.Nome + " requer unidade de negócios!");

                // Rural-property rules run only with IRPF enabled, outside forecasts, for origins
                // that the constants helper flags and for accounts linked to an IRPF account.
                if (isIrpfAtivado && !isPrevisao && Constants.Constants.OrigensDeLancamentosContabeis.RequerImovelRural(origem) && ContaContabil.ContaIrpf != null)
                {
                    // A missing property is an error only for IRPF result accounts and only for
                    // these side and origin pairs: debits from payables or supplier invoices,
                    // credits from receivables, invoices or outgoing invoices. Any other pair
                    // passes without a property.
                    if (isImovelRuralObrigatorio && ContaContabil.ContaIrpf.IsResultado && IdImovelRural == null)
                    {
                        if (IsDebito && (origem == "ContasAPagar" || origem == "NotaFiscalDeFornecedor"))
                        {
                            erros.AppendLine("A conta " + ContaContabil.Nome + " requer imóvel rural!");
                        }
                        else if (IsCredito && (origem == "ContasAReceber" || origem == "Fatura" || origem == "Nota Fiscal de Saída"))
                        {
                            erros.AppendLine("A conta " + ContaContabil.Nome + " requer imóvel rural!");
                        }
                    }

                    // The property must be farmed by, or have a counterpart matching, the entry's
                    // company. A match is the same CNPJ/CPF, the company's principal company id,
                    // or the producer CPF matched against CNPJ/CPF in either direction. Reading
                    // ImovelRural here can throw when the id is unknown.
                    if (IdImovelRural != null && ImovelRural != null && ImovelRural.Exploracoes.FirstOrDefault(
                        e => e.Empresa.CnpjCpf == empresa.CnpjCpf || e.Empresa.Id == empresa.IdEmpresaPrincipal || e.Empresa.CpfProdutorRural == empresa.CnpjCpf || e.Empresa.CnpjCpf == empresa.CpfProdutorRural
                    ) == null && ImovelRural.Contrapartes.FirstOrDefault(
                        c => c.Empresa.CnpjCpf == empresa.CnpjCpf || c.Empresa.Id == empresa.IdEmpresaPrincipal || c.Empresa.CpfProdutorRural == empresa.CnpjCpf || c.Empresa.CnpjCpf == empresa.CpfProdutorRural
                    ) == null) erros.AppendLine($"O imóvel {IdImovelRural} não é explorado por {empresa.Nome}!");
                    // Even a property tied to the company must be enabled for entries.
                    if (IdImovelRural != null && ImovelRural != null && !ImovelRural.IsHabilitadoParaLancamentos) erros.AppendLine($"O imóvel {IdImovelRural} não está habilitado para lançamentos!");
                }

                // Messages are separated by newlines, so the caller gets every problem for the
                // line at once.
                if (erros.Length > 0) throw new Exception(erros.ToString());
            }


            public static void Copia(Partida origem, Partida destino)
            {
                destino.Id = origem.Id;
                destino.IdCentroDeCustos = origem.IdCentroDeCustos;
                destino.IdClienteFornecedor = origem.IdClienteFornecedor;
                destino.IdContaContabil = origem.IdContaContabil;
                destino.IdImovelRural = origem.IdImovelRural;
                destino.IdLancamento = origem.IdLancamento;
                destino.IdUnidadeDeNegocios = origem.IdUnidadeDeNegocios;
                destino.IdVinculo = origem.IdVinculo;
                destino.IsPrevisao = origem.IsPrevisao;
                destino.Quantidade = origem.Quantidade;
                destino.TimeStamp = origem.TimeStamp;
                destino.TipoDeVinculo = origem.TipoDeVinculo;
                destino.ValorCredito = origem.ValorCredito;
                destino.ValorDebito = origem.ValorDebito;
                destino.Repositorio = origem.Repositorio;
            }


            /// <summary>
            /// The clone is not added to any entry and so receives no Id or Repositorio updates
            /// until it is passed to AdicionaPartida. It keeps the source's Id and TimeStamp; the
            /// consolidation methods reset both.
            /// </summary>
            public Partida Clona()
            {
                var clone = new Partida();
                Copia(this, clone);
                return clone;
            }

            /// <summary>
            /// Subscribed by AdicionaPartida and removed by RemovePartida. It mirrors the entry's
            /// Id into IdLancamento and its repository into this line; any other property name is
            /// ignored.
            /// </summary>
            public void LancamentoChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
            {
                var propertyName = e.PropertyName;
                switch (propertyName)
                {
                    case "Id":
                        IdLancamento = (sender as LancamentoContabilBO).Id;
                        break;
                    case "Repositorio":
                        repositorio = (sender as LancamentoContabilBO).Repositorio;
                        break;
                }
            }
        }

        /// <summary>
        /// The first date the entry was given. Valida also checks this date's closing status, so an
        /// entry cannot be moved out of a closed period merely by giving it an open date.
        /// </summary>
        [JsonProperty]
        public DateTime? DataReferenciaOriginal
        {
            get { return dataReferenciaOriginal; }
            private set
            {
                if (Nullable.Equals(dataReferenciaOriginal, value)) return;
                dataReferenciaOriginal = value;
                OnPropertyChanged(nameof(DataReferenciaOriginal));
            }
        }
        private DateTime? dataReferenciaOriginal;

        [JsonProperty]
        public DateTime? DataReferencia
        {
            get { return dataReferencia; }
            set
            {
                if (Nullable.Equals(dataReferencia, value)) return;
                dataReferencia = value;
                OnPropertyChanged(nameof(DataReferencia));
                // Captured only on the first assignment of a non-null date. Example: set 10/01
                // then 15/01, and the original stays 10/01, so Valida checks both dates. Clearing
                // the date does not reset the original.
                if (!DataReferenciaOriginal.HasValue) DataReferenciaOriginal = value;
            }
        }
        private DateTime? dataReferencia;

        [JsonProperty]
        public int IdAnoAgricola
        {
            get { return idAnoAgricola; }
            set
            {
                if (idAnoAgricola == value) return;
                idAnoAgricola = value;
                OnPropertyChanged(nameof(AnoAgricola), nameof(IdAnoAgricola));
                anoAgricola = null;
            }
        }
        private int idAnoAgricola;

        /// <summary>
        /// Zero means no original year; AnoAgricolaOriginal returns null then and Valida skips the
        /// original-year check.
        /// </summary>
        [JsonProperty]
        public int IdAnoAgricolaOriginal
        {
            get { return idAnoAgricolaOriginal; }
            set
            {
                if (idAnoAgricolaOriginal == value) return;
                idAnoAgricolaOriginal = value;
                OnPropertyChanged(nameof(AnoAgricolaOriginal), nameof(IdAnoAgricolaOriginal));
                anoAgricolaOriginal = null;
            }
        }
        private int idAnoAgricolaOriginal;

        [JsonProperty]
        public int IdEmpresa
        {
            get { return idEmpresa; }
            set
            {
                if (idEmpresa == value) return;
                idEmpresa = value;
                OnPropertyChanged(nameof(Empresa), nameof(IdEmpresa));
                empresa = null;
            }
        }
        private int idEmpresa;

        [JsonProperty]
        public string Historico
        {
            get { return historico; }
            set
            {
                // Ordinal comparison means a change only in case still counts as a change and
                // raises the notification.
                if (StringComparer.Ordinal.Equals(historico, value)) return;
                historico = value;
                OnPropertyChanged(nameof(Historico));
            }
        }
        private string historico;

        [JsonProperty]
        public string NumeroDocumento
        {
            get { return numeroDocumento; }
            set
            {
                if (StringComparer.Ordinal.Equals(numeroDocumento, value)) return;
                numeroDocumento = value;
                OnPropertyChanged(nameof(NumeroDocumento));
            }
        }
        private string numeroDocumento;

        /// <summary>
        /// Reference total of the entry. Valida compares both sides with it, RecalculaDebitos and
        /// RecalculaCreditos scale the lines to it, and they need it to have a value.
        /// </summary>
        [JsonProperty]
        public decimal? Valor
        {
            get { return valor; }
            set
            {
                if (Nullable.Equals(valor, value)) return;
                valor = value;
                OnPropertyChanged(nameof(Valor));
            }
        }
        private decimal? valor;

        [JsonProperty]
        public decimal QuantidadeTotal
        {
            get { return quantidadeTotal; }
            set
            {
                if (decimal.Equals(quantidadeTotal, value)) return;
                quantidadeTotal = value;
                OnPropertyChanged(nameof(QuantidadeTotal));
            }
        }
        private decimal quantidadeTotal;

        [JsonProperty]
        public string Origem
        {
            get { return origem; }
            set
            {
                if (StringComparer.Ordinal.Equals(origem, value)) return;
                origem = value;
                // IsEncerramentoDeExercicio and IsAtivacaoDeCustos are derived from Origem, so
                // they are notified with it.
                OnPropertyChanged(nameof(IsEncerramentoDeExercicio), nameof(IsAtivacaoDeCustos), nameof(Origem));
            }
        }
        private string origem;

        [JsonProperty]
        public int IdOrigem
        {
            get { return idOrigem; }
            set
            {
                if (idOrigem == value) return;
                idOrigem = value;
                OnPropertyChanged(nameof(IdOrigem));
            }
        }
        private int idOrigem;

        [JsonProperty]
        public bool IsPrevisao
        {
            // An unset flag reads as false.
            get { return isPrevisao.GetValueOrDefault(); }
            set
            {
                // Runs before the equality check, so the very first assignment records the
                // original even when it equals the current value. Example: a new entry set to
                // false records false, and IsOriginalmentePrevisao is then false.
                if (isOriginalmentePrevisao == null) isOriginalmentePrevisao = value;
                if (IsPrevisao == value) return;
                isPrevisao = value;
                OnPropertyChanged(nameof(IsPrevisao));
            }
        }
        private bool? isPrevisao;
        private bool? isOriginalmentePrevisao;
        /// <summary>
        /// True when IsPrevisao was never assigned. Valida exempts an entry from the closed-period
        /// checks only when both this and IsPrevisao are true.
        /// </summary>
        public bool IsOriginalmentePrevisao => isOriginalmentePrevisao.GetValueOrDefault(true);

        [JsonProperty]
        public bool IsTransferenciaDeSaldo
        {
            get { return isTransferenciaDeSaldo; }
            set
            {
                if (isTransferenciaDeSaldo == value) return;
                isTransferenciaDeSaldo = value;
                OnPropertyChanged(nameof(IsTransferenciaDeSaldo));
            }
        }
        private bool isTransferenciaDeSaldo;

        [JsonProperty]
        public string FaseDaCultura
        {
            get { return faseDaCultura; }
            set
            {
                if (StringComparer.Ordinal.Equals(faseDaCultura, value)) return;
                faseDaCultura = value;
                OnPropertyChanged(nameof(FaseDaCultura));
            }
        }
        private string faseDaCultura;

        /// <summary>
        /// Read once from the accounting-closing parameter and cached for the life of the object; a
        /// missing parameter throws instead of letting every date pass.
        /// </summary>
        private DateTime DataDeEncerramento
        {
            get
            {
                if (dataDeEncerramento.HasValue) return dataDeEncerramento.Value;

                dataDeEncerramento = repositorio.ParametrosDeSistema.ValorDeParametroAsNullableDateTime("DATA_FECHAMENTO_CONTABIL");
                if (!dataDeEncerramento.HasValue) throw new Exception("Data de encerramento contábil não encontrada!");

                return dataDeEncerramento.Value;
            }
        }
        private DateTime? dataDeEncerramento;


        /// <summary>
        /// Built anew on each access, but it holds the same Partida objects, so changes made
        /// through it affect the entry. Lines whose debit value is zero are included.
        /// </summary>
        public List<Partida> Debitos => Partidas.Where(p => p.ValorDebito.HasValue).ToList();

        public List<Partida> Creditos => Partidas.Where(p => p.ValorCredito.HasValue).ToList();

        /// <summary>
        /// Sum of the debit values, zero when there are no debits. Each access rebuilds the debit
        /// list.
        /// </summary>
        public decimal TotalDebitos => Debitos == null || !Debitos.Any() ? decimal.Zero : Debitos.Sum(d => d.ValorDebito.Value);

        public decimal TotalCreditos => Creditos == null || !Creditos.Any() ? decimal.Zero : Creditos.Sum(d => d.ValorCredito.Value);

        /// <summary>
        /// When a tax parameter account is not found its id falls back to 0, which only matches
        /// lines whose IdContaContabil is 0. Valida uses this to skip the
        /// same-account-on-both-sides rule for entries that touch recoverable ICMS or IPI.
        /// </summary>
        public bool ContemImpostosARecuperar
        {
            get
            {
                var contaICMSARecuperar = repositorio.ContasContabeis.ConsultaContaParametrizada("CONTA_CONTABIL_ICMS_A_RECUPERAR");
                var contaIPIARecuperar = repositorio.ContasContabeis.ConsultaContaParametrizada("CONTA_CONTABIL_IPI_A_RECUPERAR");

                var idContaICMSARecuperar = contaICMSARecuperar != null ? contaICMSARecuperar.Id : 0;
                var idContaIPIARecuperar = contaIPIARecuperar != null ? contaIPIARecuperar.Id : 0;

                var contemICMSARecuperar = Partidas.Any(p => p.IdContaContabil == idContaICMSARecuperar);
                var contemIPIARecuperar = Partidas.Any(p => p.IdContaContabil == idContaIPIARecuperar);

                return contemICMSARecuperar || contemIPIARecuperar;
            }
        }

        public bool IsEncerramentoDeExercicio => Origem == "EncerramentoDeExercicio";

        public bool IsAtivacaoDeCustos => Origem == "Ativação de custos";

        /// <summary>
        /// This flag and the following parameter flags are read from the repository on every
        /// access; none of them is cached.
        /// </summary>
        public bool IsIrpfAtivado => repositorio.ParametrosDeSistema.ValorDeParametroAsBool("IRPF_ATIVADO");

        public bool IsImovelRuralObrigatorio => repositorio.ParametrosDeSistema.ValorDeParametroAsBool("IMOVEL_RURAL_OBRIGATORIO");

        public bool IsEscriturarRemessaDeFaturamentoAntecipado =>
            repositorio.ParametrosDeSistema.ValorDeParametroAsBool("IRPF_ESCRITURAR_REMESSA_FAT_ANTECIPADO");

        public bool IsEscriturarBonificacoesRecebidas =>
            repositorio.ParametrosDeSistema.ValorDeParametroAsBool("IRPF_ESCRITURAR_BONIFICACOES_RECEBIDAS");

        /// <summary>
        /// True when any credit goes to the account configured for early-billing goods receivable;
        /// a missing parameter account falls back to id 0.
        /// </summary>
        public bool IsBaixaDeMercadoriasAReceberFaturamentoAntecipado
        {
            get
            {
                var idContaDeMercadoriasAReceberFaturamentoAntecipado = repositorio.ContasContabeis.ConsultaContaParametrizada("CONTA_CONTABIL_FATURAMENTO_ANTECIPADO")?.Id ?? 0;
                return Creditos.Any(c => c.IdContaContabil == idContaDeMercadoriasAReceberFaturamentoAntecipado);
            }
        }

        /// <summary>
        /// Same test against the received-bonus account parameter.
        /// </summary>
        public bool IsBonificacaoRecebida
        {
            get
            {
                var idContaDeBonificacoes = repositorio.ContasContabeis.ConsultaContaParametrizada("CONTA_CONTABIL_BONIFICACOES_RECEBIDAS")?.Id ?? 0;
                return Creditos.Any(c => c.IdContaContabil == idContaDeBonificacoes);
            }
        }

        /// <summary>
        /// Each account id appears once, however many lines hit it.
        /// </summary>
        public List<int> IdsContasAcionadas => Partidas.Select(p => p.IdContaContabil).Distinct().ToList();

        /// <summary>
        /// Unlike the line lookups, this always replaces the loaded company's repository with the
        /// entry's own. A company id that doesn't resolve throws.
        /// </summary>
        public EmpresaBO Empresa
        {
            get
            {
                if (empresa != null) return empresa;

                empresa = repositorio.Empresas.ConsultaEmpresa(idEmpresa);
                if (empresa == null) throw new Exception("Empresa não encontrada!");

                empresa.Repositorio = repositorio;

                return empresa;
            }
        }
        private EmpresaBO empresa;

        /// <summary>
        /// Throws for an unknown year, so the null-coalescing guards in Valida only apply when the
        /// lookup returns an object.
        /// </summary>
        public AnoAgricolaBO AnoAgricola
        {
            get
            {
                if (anoAgricola != null) return anoAgricola;

                anoAgricola = repositorio.AnosAgricolas.ConsultaAno(idAnoAgricola);
                if (anoAgricola == null) throw new Exception("Ano não cadastrado!");

                anoAgricola.Repositorio = repositorio;

                return anoAgricola;
            }
        }
        private AnoAgricolaBO anoAgricola;

        /// <summary>
        /// Returns null instead of throwing when no original year is set or it no longer exists, so
        /// Valida's original-year check treats it as active.
        /// </summary>
        public AnoAgricolaBO AnoAgricolaOriginal
        {
            get
            {
                if (anoAgricolaOriginal != null) return anoAgricolaOriginal;
                if (idAnoAgricolaOriginal == 0) return null;

                anoAgricolaOriginal = repositorio.AnosAgricolas.ConsultaAno(idAnoAgricolaOriginal);
                if (anoAgricolaOriginal == null) return null;

                anoAgricolaOriginal.Repositorio = repositorio;

                return anoAgricolaOriginal;
            }
        }
        private AnoAgricolaBO anoAgricolaOriginal;

        /// <summary>
        /// Builds a fresh DTO on every access through the adapter, so edits to the returned object
        /// don't flow back into this entry.
        /// </summary>
        public LancamentoContabilDTO AsLancamentoContabilDTO
        {
            get
            {
                var dto = new LancamentoContabilDTO();
                new LancamentoContabilAdapter().Adapta(this, dto);
                return dto;
            }
        }

        #region Validação

        /// <summary>
        /// Strictly after the closing date. Example: with closing on 31/12, a date of 31/12 is out
        /// of the period and 01/01 is in.
        /// </summary>
        private bool IsDentroDoPrazo(DateTime dataDeReferencia) => DateTime.Compare(dataDeReferencia, DataDeEncerramento) > 0;

        /// <summary>
        /// Without a session user the check passes. Otherwise the user's profile must hold the
        /// functionality permission looked up by that id.
        /// </summary>
        private bool IsPermitidoForaDoPrazo() => UsuarioDaSessao == null || repositorio.PermissoesPorFuncionalidade.ConsultaPermissao(UsuarioDaSessao.IdPerfil, 703) != null;

        /// <summary>
        /// Without a session user the check passes. Otherwise the user needs a current
        /// authorization whose date range holds the date, both ends included.
        /// </summary>
        private bool IsPossuiAutorizacaoTemporariaParaLancarForaDoPrazo(DateTime dataDeReferencia)
        {
            if (UsuarioDaSessao == null) return true;

            var autorizacoesTemporarias = repositorio.AutorizacoesDeLancamentoForaDoPrazo.ListaAutorizacoesVigentes(UsuarioDaSessao.Id);
            if (!autorizacoesTemporarias.Any()) return false;
            if (!autorizacoesTemporarias.Any(t => t.DataDeReferenciaInicial <= dataDeReferencia && t.DataDeReferenciaFinal >= dataDeReferencia)) return false;

            return true;
        }

        /// <summary>
        /// Closed-period failures throw at once. Everything else is gathered and raised as one
        /// exception at the end, after every line has been validated.
        /// </summary>
        public void Valida()
        {
            var erros = new StringBuilder();

            // DateTime.MinValue counts as no date, like null.
            if (!DataReferencia.HasValue || DataReferencia.Value <= DateTime.MinValue) erros.AppendLine("Data de referência não informada!");
            // Only when the date is after the closing date, or the user has the permission or a
            // temporary authorization covering it, does the entry pass. A forecast that has always
            // been a forecast passes too. Example: IsPrevisao true but IsOriginalmentePrevisao
            // false still fails.
            if (DataReferencia.HasValue && DataReferencia.Value > DateTime.MinValue && !IsDentroDoPrazo(DataReferencia.Value) && !IsPermitidoForaDoPrazo() && !IsPossuiAutorizacaoTemporariaParaLancarForaDoPrazo(DataReferencia.Value) && (!IsPrevisao || !IsOriginalmentePrevisao)) throw new Exception($"A contabilidade de {DataReferencia.Value:dd/MM/yyyy} já está encerrada!");
            // Same test for the date the entry is leaving; it runs only when the date actually
            // changed.
            if (DataReferenciaOriginal != null && DataReferenciaOriginal != DataReferencia && !IsDentroDoPrazo((DateTime)DataReferenciaOriginal) && !IsPermitidoForaDoPrazo() && !IsPossuiAutorizacaoTemporariaParaLancarForaDoPrazo((DateTime)DataReferenciaOriginal) && (!IsPrevisao || !IsOriginalmentePrevisao)) throw new Exception($"A contabilidade de {DataReferenciaOriginal:dd/MM/yyyy} já está encerrada!");
            if (string.IsNullOrWhiteSpace(Historico)) erros.AppendLine("Histórico não informado!");
            if (Partidas.Count == 0) erros.AppendLine("Débitos e créditos não informados!");
            // Opening-balance origins may be one-sided; every other origin must have equal debit
            // and credit totals.
            if (Origem != "ImplantacaoDeSaldo" && Origem != "Implantação de saldo em c/c" && TotalCreditos != TotalDebitos) erros.AppendLine("Total dos créditos difere do total dos débitos!");
            // For origins other than manual and opening-balance, each side must also equal Valor.
            // A null Valor never matches, so e.g. debits of 100 against a null Valor add this
            // message.
            if (Origem != "Manual" && Origem != "ImplantacaoDeSaldo" && Origem != "Implantação de saldo em c/c" && TotalDebitos != Valor) erros.AppendLine("Total dos débitos não corresponde ao valor original do lançamento!");
            if (Origem != "Manual" && Origem != "ImplantacaoDeSaldo" && Origem != "Implantação de saldo em c/c" && TotalCreditos != Valor) erros.AppendLine("Total dos créditos não corresponde ao valor original do lançamento!");

            // In an opening balance, two lines with the same account, cost centre, business unit
            // and customer/supplier are rejected whatever their side; one message is enough, hence
            // the break.
            if (Origem == "ImplantacaoDeSaldo")
            {
                foreach (var partida in Partidas)
                {
                    if (Partidas.Where(p => p.IdContaContabil == partida.IdContaContabil && p.IdCentroDeCustos == partida.IdCentroDeCustos && p.IdUnidadeDeNegocios == partida.IdUnidadeDeNegocios && p.IdClienteFornecedor == partida.IdClienteFornecedor).Count() > 1)
                    {
                        erros.AppendLine("Há débitos ou créditos com classificação idêntica!");
                        break;
                    }
                }
            }

            // Transfers, allocations, payroll, processing and entries with recoverable taxes are
            // exempt from the same-account rule.
            if (!IsTransferenciaDeSaldo && Origem != "Rateio" &&
                Origem != "RateioPorCapacidade" &&
                Origem != "Folha Pgto" &&
                Origem != "Beneficiamento" &&
                !ContemImpostosARecuperar
            )
            {
                // Only lines carrying the whole Valor are compared. Example: Valor 100 with a
                // debit of 100 and a credit of 100 on account 10 fails, while debits of 60 and 40
                // on account 10 do not.
                var idContasDebitos = Partidas.Where(p => p.ValorDebito.HasValue && p.ValorDebito == Valor).Select(p => p.IdContaContabil).Distinct();
                var idContasCreditos = Partidas.Where(p => p.ValorCredito.HasValue && p.ValorCredito == Valor).Select(p => p.IdContaContabil).Distinct();
                var idContasEmComum = idContasDebitos.Intersect(idContasCreditos).Distinct().ToList();
                if (idContasEmComum.Any()) erros.AppendLine("Utilização da mesma conta contábil a débito e a crédito!");
            }

            // AnoAgricola throws when the year id doesn't resolve, and that exception leaves
            // Valida before the line checks.
            var isAnoAglicolaAtivo = AnoAgricola?.Ativo ?? true;
            // With no session user or no profile, inactive years are allowed.
            var isPermitidoLancarParaAnosAgricolasInativos = UsuarioDaSessao?.Perfil?.IsPermitidoLancamentoParaAnosAgricolasInativos ?? true;
            if (!IsPrevisao && !isAnoAglicolaAtivo && !isPermitidoLancarParaAnosAgricolasInativos) erros.AppendLine("O ano " + AnoAgricola.AnoFormatado + " está inativo!");
            var isAnoAglicolaOriginalAtivo = AnoAgricolaOriginal?.Ativo ?? true;
            // The original year is checked only when it was set and then changed, so the entry
            // can't be moved away from an inactive year either.
            var isAnoAglicolaOriginalAlterado = IdAnoAgricolaOriginal > 0 && IdAnoAgricolaOriginal != IdAnoAgricola;
            if (!IsOriginalmentePrevisao && isAnoAglicolaOriginalAlterado && !isAnoAglicolaOriginalAtivo && !isPermitidoLancarParaAnosAgricolasInativos) erros.AppendLine("O ano " + AnoAgricolaOriginal.AnoFormatado + " está inativo!");

            // Each line is validated with the entry's own flags and company. A failing line only
            // adds its message, so the remaining lines still get checked.
            foreach (var partida in Partidas)
            {
                try
                {
                    partida.Valida(Empresa, Origem, IsTransferenciaDeSaldo, IsEncerramentoDeExercicio, IsAtivacaoDeCustos, IsIrpfAtivado, IsImovelRuralObrigatorio, IsPrevisao);
                }
                catch (Exception ex)
                {
                    if (!erros.ToString().Contains(Historico + ": " + ex.Message)) erros.Append(ex.Message);
                }
            }

            if (erros.Length > 0) throw new Exception(erros.ToString());
        }

        /// <summary>
        /// Standalone form of the current-year check in Valida: forecasts and active years pass,
        /// and otherwise only users whose profile allows inactive years, or who have no session
        /// user or profile, get through.
        /// </summary>
        public void ValidaAnoAgricola()
        {
            if (IsPrevisao) return;

            var isAnoAglicolaAtivo = AnoAgricola?.Ativo ?? true;
            if (isAnoAglicolaAtivo) return;

            var isPermitidoLancarParaAnosAgricolasInativos = UsuarioDaSessao?.Perfil?.IsPermitidoLancamentoParaAnosAgricolasInativos ?? true;
            if (isPermitidoLancarParaAnosAgricolasInativos) return;

            throw new Exception("O ano " + AnoAgricola.AnoFormatado + " está inativo!");
        }

        #endregion Validação

        /// <summary>
        /// Zero-valued debits count, since only HasValue is tested.
        /// </summary>
        public bool ContemDebito(int idContaContabil) => Partidas.Any(p => p.ValorDebito.HasValue && p.IdContaContabil == idContaContabil);

        /// <summary>
        /// IdLancamento is not set here; the line only picks up the entry's Id when the entry
        /// raises a change for Id after this call.
        /// </summary>
        public void AdicionaPartida(Partida partida)
        {
            Partidas.Add(partida);
            partida.Repositorio = repositorio;
            PropertyChanged += partida.LancamentoChanged;
        }

        public void AdicionaPartidas(IEnumerable<Partida> partidasaAdicionar)
        {
            foreach (var partidaAAdicionar in partidasaAdicionar) AdicionaPartida(partidaAAdicionar);
        }

        public void RemovePartida(Partida partida)
        {
            // Unsubscribing first stops a removed line from still following the entry's Id and
            // repository.
            PropertyChanged -= partida.LancamentoChanged;
            Partidas.Remove(partida);
        }

        /// <summary>
        /// Enumerates the argument while removing from Partidas, so pass a separate collection such
        /// as Debitos, which is a new list; passing Partidas itself would break the enumeration.
        /// </summary>
        public void RemovePartidas(IEnumerable<Partida> partidas)
        {
            foreach (var partide in partidas) RemovePartida(partide);
        }

        public void RemovePartidas()
        {
            // ToList takes a snapshot so removing lines doesn't change the list being enumerated.
            foreach (var partide in Partidas.ToList()) RemovePartida(partide);
        }

        /// <summary>
        /// Swaps both sides on every line, so debits become credits and back; totals swap sides but
        /// the entry stays balanced if it was.
        /// </summary>
        public void InverteNaturezas()
        {
            foreach (var partida in Partidas)
            {
                var debito = partida.ValorDebito;
                var credito = partida.ValorCredito;
                partida.ValorDebito = credito;
                partida.ValorCredito = debito;
            }
        }

        /// <summary>
        /// Values are set before AdicionaPartida, so no repository is needed yet; the line gets one
        /// when added.
        /// </summary>
        public Partida Debite(int idContaContabil, decimal valor)
        {
            var partida = new Partida
            {
                IdContaContabil = idContaContabil,
                ValorDebito = valor
            };

            AdicionaPartida(partida);

            return partida;
        }

        public Partida Credite(int idContaContabil, decimal valor)
        {
            var partida = new Partida
            {
                IdContaContabil = idContaContabil,
                ValorCredito = valor
            };

            AdicionaPartida(partida);

            return partida;
        }

        /// <summary>
        /// Puts the whole rounding difference on the last credit. Example: reference 100 with three
        /// credits of 33.33 gives a difference of 0.01, so the last becomes 33.34. With no credits
        /// and a nonzero difference, Last throws.
        /// </summary>
        public void AjustaCreditos(decimal valorDeReferencia)
        {
            var totalDeCreditos = Creditos.Sum(c => c.ValorCredito.Value);
            var diferenca = valorDeReferencia - totalDeCreditos;
            if (diferenca == decimal.Zero) return;

            Creditos.Last().ValorCredito += diferenca;
        }

        /// <summary>
        /// Same as AjustaCreditos for the debit side; RecalculaDebitos relies on it to absorb
        /// rounding.
        /// </summary>
        public void AjustaDebitos(decimal valorDeReferencia)
        {
            var totalDeDebitos = Debitos.Sum(c => c.ValorDebito.Value);
            var diferenca = valorDeReferencia - totalDeDebitos;
            if (diferenca == decimal.Zero) return;

            Debitos.Last().ValorDebito += diferenca;
        }

        /// <summary>
        /// Only the given lines are totalled and adjusted. The sequence is enumerated twice, so it
        /// must yield the same lines both times.
        /// </summary>
        public void AjustaCreditos(IEnumerable<Partida> creditos, decimal valorDeReferencia)
        {
            var totalDeCreditos = creditos.Sum(c => c.ValorCredito.Value);
            var diferenca = valorDeReferencia - totalDeCreditos;
            if (diferenca == decimal.Zero) return;

            creditos.Last().ValorCredito += diferenca;
        }

        public void AjustaDebitos(IEnumerable<Partida> debitos, decimal valorDeReferencia)
        {
            var totalDeDebitos = debitos.Sum(c => c.ValorDebito.Value);
            var diferenca = valorDeReferencia - totalDeDebitos;
            if (diferenca == decimal.Zero) return;

            debitos.Last().ValorDebito += diferenca;
        }

        /// <summary>
        /// Merges lines that share account, cost centre, business unit and customer/supplier,
        /// separately for each side. The first line of each group is cloned and its value and
        /// quantity absorb the rest. Example: debits of 10 and 15 on the same key become one debit
        /// of 25. Other fields, such as rural property and link, come from the first line only.
        /// </summary>
        public void ConsolidaPartidas()
        {
            var debitosConsolidados = new List<Partida>();

            foreach (var debito in Debitos)
            {
                var consolidacao = debitosConsolidados.FirstOrDefault(p =>
                    p.IdContaContabil == debito.IdContaContabil &&
                    p.IdCentroDeCustos == debito.IdCentroDeCustos &&
                    p.IdUnidadeDeNegocios == debito.IdUnidadeDeNegocios &&
                    p.IdClienteFornecedor == debito.IdClienteFornecedor
                );

                if (consolidacao == null)
                {
                    consolidacao = debito.Clona();
                    // The merged line is a new row, not the first line it was cloned from, so it
                    // loses that line's Id and TimeStamp.
                    consolidacao.Id = 0;
                    consolidacao.TimeStamp = null;
                    debitosConsolidados.Add(consolidacao);
                }
                else
                {
                    consolidacao.ValorDebito += debito.ValorDebito;
                    consolidacao.Quantidade += debito.Quantidade;
                }
            }

            var creditosConsolidados = new List<Partida>();

            foreach (var credito in Creditos)
            {
                var consolidacao = creditosConsolidados.FirstOrDefault(p =>
                    p.IdContaContabil == credito.IdContaContabil &&
                    p.IdCentroDeCustos == credito.IdCentroDeCustos &&
                    p.IdUnidadeDeNegocios == credito.IdUnidadeDeNegocios &&
                    p.IdClienteFornecedor == credito.IdClienteFornecedor
                );

                if (consolidacao == null)
                {
                    consolidacao = credito.Clona();
                    consolidacao.Id = 0;
                    consolidacao.TimeStamp = null;
                    creditosConsolidados.Add(consolidacao);
                }
                else
                {
                    consolidacao.ValorCredito += credito.ValorCredito;
                    consolidacao.Quantidade += credito.Quantidade;
                }
            }

            // Afterwards all debits come before all credits in Partidas.
            Partidas.Clear();
            foreach (var debito in debitosConsolidados) AdicionaPartida(debito);
            foreach (var credito in creditosConsolidados) AdicionaPartida(credito);
        }

        /// <summary>
        /// Merges debits only with the same key as ConsolidaPartidas. Credits stay as they are, and
        /// the merged debits are appended after them.
        /// </summary>
        public void ConsolidaDebitos()
        {
            var partidasConsolidadas = new List<Partida>();

            foreach (var debito in Debitos)
            {
                var consolidacao = partidasConsolidadas.FirstOrDefault(p =>
                    p.IdContaContabil == debito.IdContaContabil &&
                    p.IdCentroDeCustos == debito.IdCentroDeCustos &&
                    p.IdUnidadeDeNegocios == debito.IdUnidadeDeNegocios &&
                    p.IdClienteFornecedor == debito.IdClienteFornecedor
                );

                if (consolidacao == null)
                {
                    consolidacao = debito.Clona();
                    consolidacao.Id = 0;
                    consolidacao.TimeStamp = null;
                    partidasConsolidadas.Add(consolidacao);
                }
                else
                {
                    consolidacao.ValorDebito += debito.ValorDebito;
                    consolidacao.Quantidade += debito.Quantidade;
                }
            }

            // Debitos is a fresh list, so removing while enumerating it is allowed.
            RemovePartidas(Debitos);
            AdicionaPartidas(partidasConsolidadas);
        }

        /// <summary>
        /// Mirror of ConsolidaDebitos for the credit side; the merged credits end up after the
        /// debits.
        /// </summary>
        public void ConsolidaCreditos()
        {
            var partidasConsolidadas = new List<Partida>();

            foreach (var credito in Creditos)
            {
                var consolidacao = partidasConsolidadas.FirstOrDefault(p =>
                    p.IdContaContabil == credito.IdContaContabil &&
                    p.IdCentroDeCustos == credito.IdCentroDeCustos &&
                    p.IdUnidadeDeNegocios == credito.IdUnidadeDeNegocios &&
                    p.IdClienteFornecedor == credito.IdClienteFornecedor
                );

                if (consolidacao == null)
                {
                    consolidacao = credito.Clona();
                    consolidacao.Id = 0;
                    consolidacao.TimeStamp = null;
                    partidasConsolidadas.Add(consolidacao);
                }
                else
                {
                    consolidacao.ValorCredito += credito.ValorCredito;
                    consolidacao.Quantidade += credito.Quantidade;
                }
            }

            RemovePartidas(Creditos);
            AdicionaPartidas(partidasConsolidadas);
        }

        /// <summary>
        /// Header fields go through the setters, so the original date and the original forecast
        /// flag are only captured if not already set. Lines are then rebuilt in the DTO's order.
        /// Existing lines matched by Id are reused, others become new lines with Id 0, and lines
        /// missing from the DTO are dropped.
        /// </summary>
        public void Atualiza(LancamentoContabilDTO lancamentoDTO)
        {
            DataReferencia = lancamentoDTO.DataReferencia;
            FaseDaCultura = lancamentoDTO.FaseDaCultura;
            Historico = lancamentoDTO.Historico;
            IdAnoAgricola = lancamentoDTO.IdAnoAgricola;
            IdEmpresa = lancamentoDTO.IdEmpresa;
            IdOrigem = lancamentoDTO.IdOrigem;
            IsPrevisao = lancamentoDTO.IsPrevisao;
            IsTransferenciaDeSaldo = lancamentoDTO.IsTransferenciaDeSaldo;
            NumeroDocumento = lancamentoDTO.NumeroDocumento;
            Origem = lancamentoDTO.Origem;
            QuantidadeTotal = lancamentoDTO.QuantidadeTotal;
            TimeStamp = lancamentoDTO.TimeStamp;
            Valor = lancamentoDTO.Valor;

            // ToDictionary throws if two current lines share the same positive Id.
            var partidasAtuais = Partidas.Where(p => p.Id > 0).ToDictionary(p => p.Id);

            Partidas.Clear();
            foreach (var partida in lancamentoDTO.Partidas)
            {
                // A reused line keeps its cached lookups unless the ids written below differ.
                var p = partida.Id > 0 && partidasAtuais.ContainsKey(partida.Id) ? partidasAtuais[partida.Id] : new Partida();
                p.IdCentroDeCustos = partida.IdCentroDeCustos;
                p.IdClienteFornecedor = partida.IdClienteFornecedor;
                p.IdContaContabil = partida.IdContaContabil;
                p.IdImovelRural = partida.IdImovelRural;
                p.IdLancamento = partida.IdLancamento;
                p.IdUnidadeDeNegocios = partida.IdUnidadeDeNegocios;
                p.IdVinculo = partida.IdVinculo;
                p.IsPrevisao = partida.IsPrevisao;
                p.Quantidade = partida.Quantidade;
                p.TimeStamp = partida.TimeStamp;
                p.TipoDeVinculo = partida.TipoDeVinculo;
                p.ValorCredito = partida.ValorCredito;
                p.ValorDebito = partida.ValorDebito;
                AdicionaPartida(p);
            }
        }

        /// <summary>
        /// Same as the DTO overload but reads another entry. The Partida objects of that entry are
        /// never reused, only this entry's own lines matched by Id.
        /// </summary>
        public void Atualiza(LancamentoContabilBO lancamento)
        {
            DataReferencia = lancamento.DataReferencia;
            FaseDaCultura = lancamento.FaseDaCultura;
            Historico = lancamento.Historico;
            IdAnoAgricola = lancamento.IdAnoAgricola;
            IdEmpresa = lancamento.IdEmpresa;
            IdOrigem = lancamento.IdOrigem;
            IsPrevisao = lancamento.IsPrevisao;
            IsTransferenciaDeSaldo = lancamento.IsTransferenciaDeSaldo;
            NumeroDocumento = lancamento.NumeroDocumento;
            Origem = lancamento.Origem;
            QuantidadeTotal = lancamento.QuantidadeTotal;
            TimeStamp = lancamento.TimeStamp;
            Valor = lancamento.Valor;

            var partidasAtuais = Partidas.Where(p => p.Id > 0).ToDictionary(p => p.Id);

            Partidas.Clear();
            foreach (var partida in lancamento.Partidas)
            {
                var p = partida.Id > 0 && partidasAtuais.ContainsKey(partida.Id) ? partidasAtuais[partida.Id] : new Partida();
                p.IdCentroDeCustos = partida.IdCentroDeCustos;
                p.IdClienteFornecedor = partida.IdClienteFornecedor;
                p.IdContaContabil = partida.IdContaContabil;
                p.IdImovelRural = partida.IdImovelRural;
                p.IdLancamento = partida.IdLancamento;
                p.IdUnidadeDeNegocios = partida.IdUnidadeDeNegocios;
                p.IdVinculo = partida.IdVinculo;
                p.IsPrevisao = partida.IsPrevisao;
                p.Quantidade = partida.Quantidade;
                p.TimeStamp = partida.TimeStamp;
                p.TipoDeVinculo = partida.TipoDeVinculo;
                p.ValorCredito = partida.ValorCredito;
                p.ValorDebito = partida.ValorDebito;
                AdicionaPartida(p);
            }
        }

        /// <summary>
        /// Rescales the debits in proportion so they add up to Valor, rounding to cents with
        /// decimal.Round's default banker's rounding. Example: three debits of 1 with Valor 100
        /// become 33.33 each, and AjustaDebitos raises the last to 33.34. If every debit is zero,
        /// all stay zero and the last receives the whole Valor. Valor must have a value.
        /// </summary>
        public void RecalculaDebitos()
        {
            if (!Debitos.Any()) return;

            var totalDebitos = Debitos.Sum(d => d.ValorDebito.Value);

            foreach (var debito in Debitos)
                debito.ValorDebito = totalDebitos == decimal.Zero ? decimal.Zero : decimal.Round(debito.ValorDebito.Value / totalDebitos * Valor.Value, 2);

            AjustaDebitos(Valor.Value);
        }

        /// <summary>
        /// Credit-side mirror of RecalculaDebitos with the same rounding and remainder handling.
        /// </summary>
        public void RecalculaCreditos()
        {
            if (!Creditos.Any()) return;

            var totalCreditos = Creditos.Sum(d => d.ValorCredito.Value);

            foreach (var credito in Creditos)
                credito.ValorCredito = totalCreditos == decimal.Zero ? decimal.Zero : decimal.Round(credito.ValorCredito.Value / totalCreditos * Valor.Value, 2);

            AjustaCreditos(Valor.Value);
        }

        /// <summary>
        /// Builds the IRPF entries mirroring this entry according to Origem. An unlisted origin, a
        /// missing source record or a disabled parameter yields null. A result with any unbalanced
        /// IRPF entry is discarded as a whole; otherwise each entry's lines are merged before
        /// returning.
        /// </summary>
        public List<LancamentoIRPFBO> ContabilizaIRPF()
        {
            List<LancamentoIRPFBO> lancamentosIRPF = null;

            switch (Origem)
            {
                case "ContasAPagar":
                    {
                        // Payables only produce IRPF entries when tied to a financing contract;
                        // the contract then builds them itself.
                        var provisao = repositorio.ContasAPagar.Consulta(IdOrigem);
                        if (provisao == null) break;
                        if (provisao.IdContratoDeFinanciamento == null) break;
                        var contrato = repositorio.ContratosDeFinanciamento.ConsultaContrato((int)provisao.IdContratoDeFinanciamento);
                        if (contrato == null) break;
                        contrato.Repositorio = repositorio;
                        lancamentosIRPF = contrato.ContabilizaIRPF();
                    }
                    break;

                case "MovimentacaoFinanceira":
                    {
                        var movimentacao = repositorio.MovimentacoesFinanceiras.ConsultaMovimentacao(IdOrigem);
                        if (movimentacao == null) break;
                        movimentacao.Repositorio = repositorio;
                        // An incoming movement tied to a financing contract is handled by that
                        // contract; every other movement builds a single entry from this
                        // accounting entry.
                        if (movimentacao.IsEntrada && movimentacao.IdContratoDeFinanciamento != null)
                        {
                            var contrato = repositorio.ContratosDeFinanciamento.ConsultaContrato((int)movimentacao.IdContratoDeFinanciamento);
                            if (contrato == null) break;
                            contrato.Repositorio = repositorio;
                            lancamentosIRPF = contrato.ContabilizaIRPF();
                        }
                        else
                        {
                            var transferenciaSimples = movimentacao.ContabilizaIRPF(this);
                            lancamentosIRPF = transferenciaSimples != null ? new List<LancamentoIRPFBO> { transferenciaSimples } : null;
                        }
                    }
                    break;
                case "Adiantamento":
                    {
                        var adiantamento = repositorio.AdiantamentosAFornecedores.Consulta(IdOrigem);
                        if (adiantamento == null) break;
                        // An advance that has a settlement origin only counts for IRPF when this
                        // parameter is on; advances without one always do.
                        var isIrpfAdiantamentosAFornecedoresAtivado = repositorio.ParametrosDeSistema.ValorDeParametroAsBool("CONSIDERAR_COMPENSACOES_DE_ADIANTAMENTOS_A_FORNECEDORES_NO_IRPF");
                        if (adiantamento.OrigemDaBaixa != null && !isIrpfAdiantamentosAFornecedoresAtivado) break;
                        adiantamento.Repositorio = repositorio;
                        var transferenciaSimples = adiantamento.ContabilizaIRPF(this);
                        lancamentosIRPF = transferenciaSimples != null ? new List<LancamentoIRPFBO> { transferenciaSimples } : null;
                    }
                    break;

                case "RecebimentoDeTitulo":
                    {
                        // Title receipts are only considered when offsetting customer advances is
                        // enabled for IRPF.
                        var isIrpfAdiantamentosDeClientesAtivado = repositorio.ParametrosDeSistema.ValorDeParametroAsBool("CONSIDERAR_COMPENSACOES_DE_ADIANTAMENTOS_DE_CLIENTES_NO_IRPF");
                        if (!isIrpfAdiantamentosDeClientesAtivado) break;

                        var recebimento = repositorio.RecebimentosDeTitulos.ConsultaRecebimento(IdOrigem);
                        if (recebimento == null) break;

                        recebimento.Repositorio = repositorio;
                        var transferenciaSimples = recebimento.ContabilizaBaixaDeContaAReceberPorAdiantamento(this);
                        lancamentosIRPF = transferenciaSimples != null ? new List<LancamentoIRPFBO> { transferenciaSimples } : null;
                    }
                    break;

                case "NotaFiscalDeFornecedor":
                    {
                        // Supplier invoices produce IRPF entries only when they write off
                        // early-billing goods or record a received bonus, and the matching
                        // escrituration parameter is on.
                        var isIrpfMercadoriasAReceberFaturamentoAntecipadoAtivado =
                            IsBaixaDeMercadoriasAReceberFaturamentoAntecipado &&
                            IsEscriturarRemessaDeFaturamentoAntecipado;

                        var isIrpfBonificacoesRecebidasAtivado = IsBonificacaoRecebida && IsEscriturarBonificacoesRecebidas;

                        var isToles = isIrpfMercadoriasAReceberFaturamentoAntecipadoAtivado || isIrpfBonificacoesRecebidasAtivado;
                        if (!isToles) break;

                        // The first credit that names a customer/supplier supplies it to every
                        // IRPF line.
                        var idClienteFornecedor = Creditos.FirstOrDefault(c => c.IdClienteFornecedor.HasValue)?.IdClienteFornecedor;
                        // Requires DataReferencia and Valor to have values; the IRPF entry points
                        // back to this entry through IdOrigem.
                        var transferencia = new LancamentoIRPFBO
                        {
                            DataReferencia = DataReferencia.Value,
                            Historico = Historico,
                            IdEmpresa = IdEmpresa,
                            IdOrigem = Id,
                            NumeroDocumento = NumeroDocumento,
                            Repositorio = repositorio,
                            Valor = Valor.Value
                        };

                        foreach (var partida in Partidas)
                        {
                            // A single line without a linked IRPF account aborts the whole method
                            // with null, skipping the balance check and the consolidation.
                            if (partida.ContaContabil.IdContaIRPF == null) return null;

                            var p = new LancamentoIRPFBO.Partida
                            {
                                IdClienteFornecedor = idClienteFornecedor,
                                IdContaIRPF = (int)partida.ContaContabil.IdContaIRPF,
                                IdImovelRural = partida.IdImovelRural,
                                IdLancamentoProvisao = Id,
                                ValorCredito = partida.ValorCredito,
                                ValorDebito = partida.ValorDebito
                            };

                            transferencia.AdicionaPartida(p);
                        }

                        lancamentosIRPF = new List<LancamentoIRPFBO> { transferencia };
                    }
                    break;
            }

            if (lancamentosIRPF == null) return null;

            // Every IRPF entry must have debits and credits both equal to its Valor. Example:
            // Valor 100 with debits of 100 and credits of 90 makes the method return null for all
            // entries, not just that one.
            foreach (var lancamentoIRPF in lancamentosIRPF)
            {
                var debitos = lancamentoIRPF.Debitos.Sum(d => d.ValorDebito.Value);
                var creditos = lancamentoIRPF.Creditos.Sum(d => d.ValorCredito.Value);

                if (lancamentoIRPF.Valor != debitos || lancamentoIRPF.Valor != creditos)
                {
                    lancamentosIRPF = null;
                    return null;
                }
            }

            // Consolidation runs only once every entry is known to balance.
            foreach (var lancamentoIRPF in lancamentosIRPF)
                lancamentoIRPF.ConsolidaPartidas();

            return lancamentosIRPF;
        }

        /// <summary>
        /// Captures this entry as a JSON snapshot of its opt-in members, stamped with the local
        /// time and the session user's id, which requires a session user.
        /// </summary>
        public Evento.EventoBO GeraEventoDeContabilizacaoRealizada()
        {
            return new EventoBO
            {
                Classe = nameof(LancamentoContabilBO),
                Dados = JsonConvert.SerializeObject(this),
                DataEHoraDaCriacao = DateTime.Now,
                IdOrigem = this.Id,
                IdUsuario = repositorio.Usuarios.ConsultaUsuarioDaSessao().Id,
                Origem = "LancamentoContabilBO",
                Repositorio = this.Repositorio,
            };
        }

        /// <summary>
        /// Ignores the instance it is called on and returns one event per given entry, in input
        /// order.
        /// </summary>
        public List<EventoBO> GeraEventosDeContabilizacaoRealizada(IEnumerable<LancamentoContabilBO> lancamentos)
        {
            var eventos = new List<EventoBO>();
            foreach (var lancamento in lancamentos)
            {
                eventos.Add(lancamento.GeraEventoDeContabilizacaoRealizada());
            }
            return eventos;
        }


        /// <summary>
        /// Meant to be subscribed to a source record's PropertyChanged. When that record raises a
        /// change for Id, its Id is read by reflection and copied into IdOrigem. Any failure (no Id
        /// property, a null or non-int value) is swallowed and leaves IdOrigem unchanged.
        /// </summary>
        public void OrigemChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName != "Id") return;
            try
            {
                IdOrigem = (int)sender.GetType().GetProperty("Id").GetValue(sender, null);
            }
            catch { }
        }
    }
}
