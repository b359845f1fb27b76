/*
 * Models an accounting entry made of debit and credit lines (Partida), with change notification,
 * lazy lookups through a repository, and the rules that decide whether the entry may be saved.
 * Lines are attached through AdicionaPartida, which stamps them with the entry's Id and repository
 * and subscribes them to PropertyChanged, so later Id or Repositorio changes flow down to every
 * line. Atualiza rebuilds the entry from a DTO, ConsolidaPartidas merges equivalent lines, the
 * Ajusta methods push rounding gaps onto the last line, and PareiaDebitosECreditos splits lines
 * into matching debit/credit pairs. Valida needs a repository set, since it reads the closing
 * date, a system parameter, the company and each line's account from it.
 */
using DataTransfer.DTO;
using Domain.ContabilidadeGerencial;
using Domain.Imobilizado;
using Domain.interfaces;
using Infra.Type;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using static Domain.IRPF.LancamentoIRPFBO;

namespace Domain.IRPF
{
    /// <summary>
    /// Entry aggregate that owns the Partidas list and the cached lookups below; its setters call
    /// OnPropertyChanged only when the value actually changes, and those notifications are what
    /// subscribed lines react to.
    /// </summary>
    public class LancamentoIRPFBO : BasicBO
    {
        /// <summary>
        /// Cached closing date; null until DataDeEncerramento first reads the system parameter,
        /// after which it is reused for this instance.
        /// </summary>
        private DateTime? dataDeEncerramento;
        #region Properties

        /// <summary>
        /// Key used by Empresa's lookup; changing it through IdEmpresa drops the cached company
        /// below.
        /// </summary>
        private int idEmpresa;
        private EmpresaBO empresa;
        /// <summary>
        /// Null until IsImovelRuralObrigatorio first reads the parameter, then cached.
        /// </summary>
        private bool? isImovelRuralObrigatorio;

        public override int Id { get { return base.Id; } }

        /// <summary>
        /// Setting a new repository pushes it to every current line directly and then notifies;
        /// lines added later get it from AdicionaPartida instead. A value equal to the current one
        /// is ignored.
        /// </summary>
        public IRepositorio Repositorio
        {
            get { return repositorio; }
            set
            {
                if (Equals(Repositorio, value)) return;
                repositorio = value;
                foreach (var p in Partidas)
                {
                    p.Repositorio = value;
                }
                OnPropertyChanged(nameof(Repositorio));
            }
        }

        /// <summary>
        /// Lazily reads DATA_FECHAMENTO_IRPF from the system parameters and needs repositorio to be
        /// set; throws when the parameter yields no date.
        /// </summary>
        private DateTime DataDeEncerramento
        {
            get
            {
                if (dataDeEncerramento.HasValue) return dataDeEncerramento.Value;
                this.dataDeEncerramento = repositorio.ParametrosDeSistema.ValorDeParametroAsNullableDateTime("DATA_FECHAMENTO_IRPF");
                if (!dataDeEncerramento.HasValue) throw new Exception("Data de encerramento irpf não encontrada!");


                return dataDeEncerramento.Value;
            }
        }

        #endregion

        /// <summary>
        /// Change this list only through the Adiciona/Remove methods so the PropertyChanged
        /// subscriptions stay in step with its contents.
        /// </summary>
        public List<Partida> Partidas { get; } = new List<Partida>();
        #region contrutores

        public LancamentoIRPFBO()
        {
        }
        /// <summary>
        /// The repository goes into the field directly, so no notification is raised; Partidas is
        /// still empty here.
        /// </summary>
        public LancamentoIRPFBO(IRepositorio repositorio)
        {
            this.repositorio = repositorio;
        }

        #endregion

        #region Manutenção de partidas

        /// <summary>
        /// Stamps the line with this entry's current Id and repository and subscribes it to
        /// PropertyChanged, so a later Id or Repositorio change reaches it through
        /// LancamentoChanged. Adding the same instance twice stores and subscribes it twice.
        /// </summary>
        public void AdicionaPartida(Partida partida)
        {
            partida.IdLancamento = Id;
            Partidas.Add(partida);
            partida.Repositorio = repositorio;
            PropertyChanged += new PropertyChangedEventHandler(partida.LancamentoChanged);
        }

        public void AdicionaPartidas(IEnumerable<Partida> partidasaAdicionar)
        {
            foreach (var partida in partidasaAdicionar)
            {
                AdicionaPartida(partida);
            }
        }

        /// <summary>
        /// Unsubscribing with a freshly built delegate works because delegates compare equal by
        /// target and method. The removed line keeps its IdLancamento and repository.
        /// </summary>
        public void RemovePartida(Partida partida)
        {
            Partidas.Remove(partida);
            PropertyChanged -= new PropertyChangedEventHandler(partida.LancamentoChanged);
        }

        /// <summary>
        /// Unsubscribes every line first and clears afterwards; clearing inside the loop would
        /// break the enumeration.
        /// </summary>
        public void RemovePartidas()
        {
            foreach (var p in Partidas)
            {
                PropertyChanged -= new PropertyChangedEventHandler(p.LancamentoChanged);
            }
            Partidas.Clear();
        }

        #endregion

        #region partida de ajuste

        /// <summary>
        /// Pushes the gap between valorDeReferencia and the credit total onto the last credit line.
        /// E.g. credits 33.33, 33.33, 33.33 against 100 leave a 0.01 gap, so the last line becomes
        /// 33.34. With no credit lines the sum is 0, so a non-zero reference makes Last throw.
        /// </summary>
        public void AjustaCreditos(decimal valorDeReferencia)
        {
            decimal creditos = Creditos.Sum(c => c.ValorCredito.Value);
            decimal diferenca = valorDeReferencia - creditos;
            if (diferenca == decimal.Zero) return;

            // Creditos only holds lines with a credit value, so the null branch below does not
            // occur on this path.
            var ultimo = Creditos.Last();
            var _diferenca = diferenca;
            var result = ultimo.ValorCredito == null ? (decimal?)null : (decimal?)(ultimo.ValorCredito.GetValueOrDefault() + _diferenca);
            ultimo.ValorCredito = result;

        }

        /// <summary>
        /// Same as AjustaCreditos, applied to the debit lines and ValorDebito.
        /// </summary>
        public void AjustaDebitos(decimal valorDeReferencia)
        {
            decimal debitos = Debitos.Sum(c => c.ValorDebito.Value);
            decimal diferenca = valorDeReferencia - debitos;
            if (diferenca == decimal.Zero) return;

            var ultimo = Debitos.Last();
            var _diferenca = diferenca;
            var result = ultimo.ValorDebito == null ? (decimal?)null : (decimal?)(ultimo.ValorDebito.GetValueOrDefault() + _diferenca);
            ultimo.ValorDebito = result;

        }

        /// <summary>
        /// Overload for a caller-chosen subset: every line passed must have a ValorCredito, because
        /// Value throws on null while summing. The gap lands on the subset's last element, so it
        /// only changes this entry if that element is one of its own lines.
        /// </summary>
        public void AjustaCreditos(IEnumerable<Partida> creditos, decimal valorDeReferencia)
        {
            decimal _creditos = creditos.Sum(c => c.ValorCredito.Value);
            decimal diferenca = valorDeReferencia - _creditos;
            if (diferenca == decimal.Zero) return;

            var ultimo = creditos.Last();
            var _diferenca = diferenca;
            var result = ultimo.ValorCredito == null ? (decimal?)null : (decimal?)(ultimo.ValorCredito.GetValueOrDefault() + _diferenca);
            ultimo.ValorCredito = result;

        }

        /// <summary>
        /// Debit counterpart of the overload above, with the same preconditions on ValorDebito.
        /// </summary>
        public void AjustaDebitos(IEnumerable<Partida> debitos, decimal valorDeReferencia)
        {
            decimal _debitos = debitos.Sum(c => c.ValorDebito.Value);
            decimal diferenca = valorDeReferencia - _debitos;
            if (diferenca == decimal.Zero) return;

            var ultimo = debitos.Last();
            var _diferenca = diferenca;
            var result = ultimo.ValorDebito == null ? (decimal?)null : (decimal?)(ultimo.ValorDebito.GetValueOrDefault() + _diferenca);
            ultimo.ValorDebito = result;
        }


        #endregion

        #region Manutenção de débitos e créditos
        /// <summary>
        /// Merges lines that share Natureza, account, rural property, client/supplier and provisão
        /// line into the first of them by adding ValorDebito and ValorCredito; e.g. debits of 100
        /// and 50 on the same account and property become one debit of 150. Nullable addition gives
        /// null when either side is null. The merged lines are then reattached with all debits
        /// first and credits after.
        /// </summary>
        public void ConsolidaPartidas()
        {

            var partidas = new List<Partida>();
            foreach (var partida in Partidas)
            {
                // Searches only the lines kept so far, so the first line of each group survives
                // and accumulates the values of the others.
                var partidaConsolidada = partidas.Where(p => p.Natureza == partida.Natureza
                                                           && p.IdContaIRPF == partida.IdContaIRPF
                                                           && p.IdImovelRural == partida.IdImovelRural
                                                           && p.IdClienteFornecedor == partida.IdClienteFornecedor
                                                           && p.IdPartidaProvisao == partida.IdPartidaProvisao).FirstOrDefault();
                if (partidaConsolidada == null)
                {
                    partidas.Add(partida);
                    continue;
                }
                partidaConsolidada.ValorDebito = partidaConsolidada.ValorDebito + partida.ValorDebito;
                partidaConsolidada.ValorCredito = partidaConsolidada.ValorCredito + partida.ValorCredito;
            }


            // Natureza is DEBITO whenever ValorDebito is non-null and CREDITO otherwise, so these
            // two filters together cover every merged line.
            var debitos = partidas.Where(p => p.Natureza == "DEBITO").ToList();
            var creditos = partidas.Where(p => p.Natureza == "CREDITO").ToList();

            // Clearing is safe here: the merged lines are still held by the local list and are
            // re-added below, which also resubscribes them.
            RemovePartidas();

            AdicionaPartidas(debitos);
            AdicionaPartidas(creditos);


        }

        /// <summary>
        /// Drops lines whose debit and credit are both null or zero. The ToList snapshot is needed
        /// because RemovePartida changes Partidas while the loop runs.
        /// </summary>
        public void RemovePartidasZeradas()
        {
            foreach (var partida in Partidas.Where(p => (p.ValorDebito == null || p.ValorDebito == 0) && (p.ValorCredito == null || p.ValorCredito == 0)).ToList())
            {
                RemovePartida(partida);
            }
        }

        #endregion

        /// <summary>
        /// Overwrites the entry's fields from the DTO and rebuilds Partidas from its lines.
        /// Existing lines with a non-zero Id are reused by Id; DTO lines with Id 0 or an unknown Id
        /// become new Partida objects, and existing lines absent from the DTO are dropped. Two
        /// existing lines sharing a non-zero Id make ToDictionary throw.
        /// </summary>
        public void Atualiza(LancamentoIRPFDTO lancamentoDTO)
        {
            this.DataReferencia = lancamentoDTO.DataReferencia;
            this.Historico = lancamentoDTO.Historico;
            // Id is set before the lines are rebuilt, so AdicionaPartida stamps each line with the
            // new Id.
            this.Id = lancamentoDTO.Id;
            this.IdEmpresa = lancamentoDTO.IdEmpresa;
            this.IdOrigem = lancamentoDTO.IdOrigem;
            this.IsEncerramentoDeExercicio = lancamentoDTO.IsEncerramentoDeExercicio;
            this.NumeroDocumento = lancamentoDTO.NumeroDocumento;
            this.Valor = lancamentoDTO.Valor;
            this.TimeStamp = lancamentoDTO.TimeStamp;
            var partidas = Partidas.Where(p => p.Id != default(int)).ToDictionary(p => p.Id);
            RemovePartidas();


            foreach (var pdto in lancamentoDTO.Partidas)
            {
                Partida p = partidas.ContainsKey(pdto.Id) ? partidas[pdto.Id] : new Partida();
                p.Repositorio = Repositorio;
                p.Id = pdto.Id;
                p.Historico = pdto.Historico;
                p.IdClienteFornecedor = pdto.IdClienteFornecedor;
                p.IdContaIRPF = pdto.IdContaIRPF;
                p.IdImovelRural = pdto.IdImovelRural;
                p.IdLancamento = pdto.IdLancamento;
                p.IdLancamentoProvisao = pdto.IdLancamentoProvisao;
                p.IdPartidaProvisao = pdto.IdPartidaProvisao;
                p.ValorCredito = pdto.ValorCredito;
                p.ValorDebito = pdto.ValorDebito;
                // AdicionaPartida overwrites the IdLancamento just copied from the DTO with this
                // entry's Id.
                AdicionaPartida(p);
            }


        }

        #region validações

        /// <summary>
        /// Checks the closing date first and throws at once if the entry's date is not after it;
        /// every other problem is gathered and thrown as one message at the end. Gathered rules:
        /// non-blank history, at least one line, credits equal to debits, totals equal to Valor
        /// when the entry has an origin, credits equal to Valor, and each line's own checks.
        /// </summary>
        public void Valida()
        {
            StringBuilder erros = new StringBuilder();
            if (!isDentroDoPrazo(DataReferencia))
                throw new Exception(string.Format("A contabilidade de {0:dd/MM/yyyy} já está encerrada!", DataReferencia));

            if (string.IsNullOrEmpty(Historico) || Historico.Trim().Length == 0)
            {
                erros.AppendLine("Histórico não informado!");
            }

            if (Partidas.Count == 0)
            {
                erros.AppendLine("Débitos e créditos não informados!");
            }

            if (TotalCreditos != TotalDebitos)
            {
                erros.AppendLine("Total dos créditos difere do total dos débitos!");
            }

            // An entry with an origin must keep both totals equal to Valor.
            if (IdOrigem.HasValue)
            {
                if (TotalDebitos != Valor || TotalCreditos != Valor)
                    erros.AppendLine("O valor de lançamentos originados na contabilidade gerencial não pode ser alterado!");
            }

            if (TotalCreditos != Valor)
            {
                erros.AppendLine("Total de créditos não corresponde ao valor total do lançamento!");
            }
            // Empresa and IsImovelRuralObrigatorio are evaluated inside the try, so their lookup
            // failures are collected like line errors. A message already present is skipped, so an
            // identical error from several lines appears once; messages built by Partida.Valida
            // already end with a newline, hence Append.
            foreach (var partida in Partidas)
            {
                try
                {
                    partida.Valida(Empresa, IsImovelRuralObrigatorio);
                }
                catch (Exception ex)
                {
                    if (!erros.ToString().Contains(ex.Message))
                        erros.Append(ex.Message);
                }
            }
            if (erros.Length > 0)
            {
                throw new Exception(erros.ToString());
            }
        }

        /// <summary>
        /// Runs only the closing-date check from Valida, throwing when the entry's date is not
        /// after the closing date.
        /// </summary>
        public void ValidaDataDeReferencia()
        {
            StringBuilder erros = new StringBuilder();
            if (!isDentroDoPrazo(DataReferencia))
                throw new Exception(string.Format("A contabilidade de {0:dd/MM/yyyy} já está encerrada!", DataReferencia));



            if (erros.Length > 0)
            {
                throw new Exception(erros.ToString());
            }
        }

        /// <summary>
        /// Lazily reads IMOVEL_RURAL_OBRIGATORIO, caches it, and needs repositorio on the first
        /// read.
        /// </summary>
        public bool IsImovelRuralObrigatorio
        {
            get
            {
                if (isImovelRuralObrigatorio.HasValue) return isImovelRuralObrigatorio.Value;

                isImovelRuralObrigatorio = repositorio.ParametrosDeSistema.ValorDeParametroAsBool("IMOVEL_RURAL_OBRIGATORIO");
                return isImovelRuralObrigatorio.Value;
            }
        }

        #endregion

        #region helpers


        /// <summary>
        /// Builds a fresh list on each read. A line holding both values appears in both Debitos and
        /// Creditos, while Natureza reports it as DEBITO.
        /// </summary>
        public List<Partida> Debitos
        {
            get
            {
                return this.Partidas.Where(p => p.ValorDebito.HasValue).ToList();
            }
        }

        public List<Partida> Creditos
        {
            get
            {
                return this.Partidas.Where(p => p.ValorCredito.HasValue).ToList();
            }
        }

        /// <summary>
        /// Zero when no line has a debit value; otherwise sums ValorDebito, which is non-null for
        /// every line in Debitos. Each read filters Partidas again.
        /// </summary>
        public decimal TotalDebitos
        {
            get
            {
                if (Debitos == null || !Debitos.Any()) return decimal.Zero;

                return Debitos.Sum(d => d.ValorDebito.Value);
            }
        }

        public decimal TotalCreditos
        {
            get
            {
                if (Creditos == null || !Creditos.Any()) return decimal.Zero;

                return Creditos.Sum(d => d.ValorCredito.Value);
            }
        }

        /// <summary>
        /// Provisão entry ids of the lines that have one (greater than zero); an id is repeated
        /// when several lines point at the same entry.
        /// </summary>
        public List<int> IdsLancamentosProvisao
        {
            get
            {
                return Partidas.Where(p => p.IdLancamentoProvisao > 0).Select(p => p.IdLancamentoProvisao).ToList();
            }
        }

        /// <summary>
        /// Greedily pairs debits with credits, both sorted ascending and cloned so the entry's own
        /// lines stay untouched. The head debit and head credit are compared: equal values form a
        /// pair and both leave; otherwise the larger is split, the piece equal to the smaller is
        /// paired, and the remainder stays at the head. E.g. debits 30 and 70 against a credit of
        /// 100: 30 pairs with a 30 piece, leaving credit 70, which pairs with debit 70. Stops when
        /// either side runs out, so surplus amounts are not returned.
        /// </summary>
        public IEnumerable<Par> PareiaDebitosECreditos()
        {
            List<Par> pares = new List<Par>();
            var debitos = Debitos.OrderBy(d => d.ValorDebito).Select(d => d.Clona()).ToList();
            var creditos = Creditos.OrderBy(c => c.ValorCredito).Select(d => d.Clona()).ToList();

            while (debitos.Any() && creditos.Any())
            {
                var debito = debitos.First();
                var credito = creditos.First();
                if (credito.ValorCredito == debito.ValorDebito)
                {
                    pares.Add(new Par(debito, credito));
                    debitos.Remove(debito);
                    creditos.Remove(credito);
                }
                else
                {
                    if (credito.ValorCredito > debito.ValorDebito)
                    {
                        // Pieces come from Clona, so both halves carry the same Id and other
                        // fields.
                        var credito2 = credito.Clona();
                        credito2.ValorCredito = debito.ValorDebito;
                        credito.ValorCredito = credito.ValorCredito - credito2.ValorCredito;
                        pares.Add(new Par(debito, credito2));
                        debitos.Remove(debito);
                    }
                    else
                    {
                        if (debito.ValorDebito > credito.ValorCredito)
                        {
                            var debito2 = debito.Clona();
                            debito2.ValorDebito = credito.ValorCredito;
                            debito.ValorDebito = debito.ValorDebito - debito2.ValorDebito;
                            pares.Add(new Par(debito2, credito));
                            creditos.Remove(credito);
                        }
                    }
                }
            }

            return pares;
        }

        /// <summary>
        /// Lazily loads the company for idEmpresa; throws when no repository is set or the company
        /// is not found, and gives the company this entry's repository only when it has none.
        /// </summary>
        public EmpresaBO Empresa
        {
            get
            {
                if (empresa != null) return empresa;

                if (repositorio == null) throw new Exception("Repositorio não disponível!");

                empresa = repositorio.Empresas.ConsultaEmpresa(idEmpresa);

                if (empresa == null) throw new Exception("Empresa não encontrada!");

                empresa.Repositorio = empresa.Repositorio ?? repositorio;

                return empresa;
            }
        }


        #endregion
        #region campos
        private DateTime dataReferencia;

        /// <summary>
        /// DateTime equality compares ticks, so a change of time of day alone also notifies.
        /// </summary>
        public DateTime DataReferencia
        {
            get { return dataReferencia; }
            set
            {
                if (DateTime.Equals(dataReferencia, value)) return;
                dataReferencia = value;
                OnPropertyChanged(nameof(DataReferencia));
            }
        }

        /// <summary>
        /// Changing the id clears the cached company so the next Empresa read loads the new one.
        /// </summary>
        public int IdEmpresa
        {
            get => idEmpresa;
            set
            {
                if (idEmpresa == value) return;
                idEmpresa = value;
                OnPropertyChanged(nameof(Empresa));
                OnPropertyChanged(nameof(IdEmpresa));
                empresa = null;
            }
        }

        private string historico;

        public string Historico
        {
            get { return historico; }
            set
            {
                if (string.Equals(historico, value, StringComparison.Ordinal)) return;
                historico = value;
                OnPropertyChanged(nameof(Historico));
            }
        }

        private string numeroDocumento;

        public string NumeroDocumento
        {
            get { return numeroDocumento; }
            set
            {
                if (string.Equals(numeroDocumento, value, StringComparison.Ordinal)) return;
                numeroDocumento = value;
                OnPropertyChanged(nameof(NumeroDocumento));
            }
        }

        private decimal valor;

        public decimal Valor
        {
            get { return valor; }
            set
            {
                if (Equals(valor, value)) return;
                valor = value;
                OnPropertyChanged(nameof(Valor));
            }
        }

        private int? idOrigem;

        public int? IdOrigem
        {
            get { return idOrigem; }
            set
            {
                if (Equals(idOrigem, value)) return;
                idOrigem = value;
                OnPropertyChanged(nameof(IdOrigem));
            }
        }

        private bool isEncerramentoDeExercicio;

        public bool IsEncerramentoDeExercicio
        {
            get { return isEncerramentoDeExercicio; }
            set
            {
                if (isEncerramentoDeExercicio == value) return;
                isEncerramentoDeExercicio = value;
                OnPropertyChanged(nameof(IsEncerramentoDeExercicio));
            }
        }

        #endregion


        /// <summary>
        /// Stamps the current Id onto every line, the same value AdicionaPartida sets when a line
        /// is added.
        /// </summary>
        private void propagaId()
        {

            if (Partidas != null)
            {
                foreach (var p in Partidas)
                {
                    p.IdLancamento = Id;
                }
            }
        }

        /// <summary>
        /// Open only strictly after the closing date: with a closing date of 31/12 at midnight, an
        /// entry dated 31/12 at midnight compares equal and counts as closed. The time of day takes
        /// part in the comparison.
        /// </summary>
        private bool isDentroDoPrazo(DateTime dataDeReferencia)
        {
            return DateTime.Compare(dataDeReferencia, DataDeEncerramento) > 0;
        }

        /// <summary>
        /// Handler for an origin object's PropertyChanged: when its Id changes, reads that Id by
        /// reflection into IdOrigem. Any failure, such as a sender without an int Id, is swallowed
        /// and leaves IdOrigem as it was.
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

        /// <summary>
        /// Line of an entry: a debit or credit against one account, optionally tied to a rural
        /// property, a client/supplier and a provisão line, with lazy lookups of its account and
        /// property.
        /// </summary>
        public class Partida : BasicBO
        {

            private int idContaIRPF;
            private int? idClienteFornecedor;
            private int? idImovelRural;
            private ContaIRPFBO conta;
            private ImovelRuralBO imovelRural;
            #region campos

            private int idLancamento;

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

            private int idLancamentoProvisao;

            public int IdLancamentoProvisao
            {
                get { return idLancamentoProvisao; }
                set
                {
                    if (idLancamentoProvisao == value) return;
                    idLancamentoProvisao = value;
                    OnPropertyChanged(nameof(IdLancamentoProvisao));
                }
            }

            private int idPartidaProvisao;

            public int IdPartidaProvisao
            {
                get { return idPartidaProvisao; }
                set
                {
                    if (idPartidaProvisao == value) return;
                    idPartidaProvisao = value;
                    OnPropertyChanged(nameof(IdPartidaProvisao));
                }
            }

            /// <summary>
            /// Changing the account clears the cached Conta so the next read reloads it.
            /// </summary>
            public int IdContaIRPF
            {
                get => idContaIRPF;
                set
                {
                    if (idContaIRPF == value) return;
                    idContaIRPF = value;
                    OnPropertyChanged(nameof(Conta));
                    OnPropertyChanged(nameof(IdContaIRPF));
                    conta = null;
                }
            }

            /// <summary>
            /// Zero is stored as null, so 0 and null compare equal when ConsolidaPartidas groups
            /// lines.
            /// </summary>
            public int? IdClienteFornecedor
            {
                get => idClienteFornecedor;
                set
                {
                    if (Equals(idClienteFornecedor, value)) return;
                    idClienteFornecedor = value == 0 ? (int?)null : value;
                    OnPropertyChanged(nameof(IdClienteFornecedor));
                }
            }

            private int? idImovelRuralOriginal;

            /// <summary>
            /// Baseline property id; IsImovelRuralAlterado compares IdImovelRural with it, and
            /// Valida checks the property's exploration only when they differ.
            /// </summary>
            public int? IdImovelRuralOriginal
            {
                get { return idImovelRuralOriginal; }
                set
                {
                    if (Equals(idImovelRuralOriginal, value)) return;
                    idImovelRuralOriginal = value;
                    OnPropertyChanged(nameof(IsImovelRuralAlterado));
                    OnPropertyChanged(nameof(IdImovelRuralOriginal));
                }
            }

            public int? IdImovelRural
            {
                get => idImovelRural;
                set
                {
                    if (Equals(idImovelRural, value)) return;
                    idImovelRural = value;
                    OnPropertyChanged(nameof(IsImovelRuralAlterado));
                    OnPropertyChanged(nameof(ImovelRural));
                    OnPropertyChanged(nameof(IdImovelRural));
                    imovelRural = null;
                }
            }

            private decimal? valorDebito;

            /// <summary>
            /// Natureza is derived from this value, hence the extra notification.
            /// </summary>
            public decimal? ValorDebito
            {
                get { return valorDebito; }
                set
                {
                    if (Equals(valorDebito, value)) return;
                    valorDebito = value;
                    OnPropertyChanged(nameof(Natureza));
                    OnPropertyChanged(nameof(ValorDebito));
                }
            }

            private decimal? valorCredito;

            public decimal? ValorCredito
            {
                get { return valorCredito; }
                set
                {
                    if (Equals(valorCredito, value)) return;
                    valorCredito = value;
                    OnPropertyChanged(nameof(ValorCredito));
                }
            }

            private string historico;

            public string Historico
            {
                get { return historico; }
                set
                {
                    if (string.Equals(historico, value, StringComparison.Ordinal)) return;
                    historico = value;
                    OnPropertyChanged(nameof(Historico));
                }
            }

            #endregion

            /// <summary>
            /// Any line with a debit value is DEBITO; every other line is CREDITO, including one
            /// with neither value.
            /// </summary>
            public string Natureza
            {
                get
                {
                    return this.ValorDebito == null ? "CREDITO" : "DEBITO";
                }
            }

            public bool IsImovelRuralAlterado
            {
                get
                {
                    return this.IdImovelRural != this.IdImovelRuralOriginal;
                }
            }

            /// <summary>
            /// Lazy account lookup that needs repositorio and throws when the account is not found;
            /// IdContaIRPF resets the cache.
            /// </summary>
            public ContaIRPFBO Conta
            {
                get
                {
                    if (conta != null) return conta;

                    conta = repositorio.ContasIRPF.ConsultaConta(IdContaIRPF);
                    if (conta == null) throw new Exception("Conta não encontrada!");

                    return conta;
                }
            }

            /// <summary>
            /// Null when no property id is set; otherwise loaded once, given this line's
            /// repository, and throws when the id matches no property.
            /// </summary>
            public ImovelRuralBO ImovelRural
            {
                get
                {
                    if (imovelRural != null) return imovelRural;
                    if (!idImovelRural.HasValue) return null;
                    imovelRural = repositorio.ImoveisRurais.ConsultaImovel(IdImovelRural.Value);
                    if (imovelRural == null) throw new Exception("Imóvel rural não encontrado!");
                    imovelRural.Repositorio = repositorio;
                    return imovelRural;
                }
            }

            /// <summary>
            /// Copies the stored fields, Id and TimeStamp included, onto destino through its
            /// setters; the cached Conta and ImovelRural are not copied and are looked up again in
            /// destino when read.
            /// </summary>
            public static void Copia(Partida origem, Partida destino)
            {
                destino.Historico = origem.Historico;
                destino.Id = origem.Id;
                destino.IdClienteFornecedor = origem.IdClienteFornecedor;
                destino.IdContaIRPF = origem.idContaIRPF;
                destino.IdImovelRural = origem.IdImovelRural;
                destino.IdImovelRuralOriginal = origem.IdImovelRuralOriginal;
                destino.IdLancamento = origem.IdLancamento;
                destino.IdLancamentoProvisao = origem.IdLancamentoProvisao;
                destino.IdPartidaProvisao = origem.IdPartidaProvisao;
                destino.Repositorio = origem.repositorio;
                destino.TimeStamp = origem.TimeStamp;
                destino.ValorCredito = origem.ValorCredito;
                destino.ValorDebito = origem.ValorDebito;
            }

            /// <summary>
            /// The copy shares the Id, so it is a separate object standing for the same stored
            /// line.
            /// </summary>
            public Partida Clona()
            {
                var p = new Partida();
                Copia(this, p);
                return p;
            }

            /// <summary>
            /// Collects this line's problems and throws them as one message: no non-zero value, an
            /// account flagged IsContaSintetica, a result account without a property when the
            /// parameter requires one, a changed property not explored by the company, and a
            /// property not enabled for entries. A failing account or property lookup throws on its
            /// own instead.
            /// </summary>
            public void Valida(EmpresaBO empresa, bool isImovelRuralObrigatorio)
            {
                var erros = new StringBuilder();
                if ((ValorDebito == null || ValorDebito == 0) && (ValorCredito == null || ValorCredito == 0))
                    erros.AppendLine("Valor não informado!");

                if (Conta.IsContaSintetica) erros.AppendLine("A conta fiscal " + Conta.Nome + " não é analítica!");

                if (isImovelRuralObrigatorio && Conta.IsResultado)
                {
                    if (!this.IdImovelRural.HasValue)
                        erros.AppendLine("A conta fiscal " + Conta.Nome + " requer imóvel rural!");
                }

                if (this.IsImovelRuralAlterado)
                {
                    if (IdImovelRural.HasValue)
                        if (ImovelRural != null)
                        {
                            // The company matches an exploration by CNPJ/CPF, by its main-company
                            // id, or by producer CPF in either direction; failing that, a
                            // counterpart with a company id is tried with the same four tests.
                            var exploracao = ImovelRural.Exploracoes.FirstOrDefault(e => e.Empresa.CnpjCpf == empresa.CnpjCpf || e.Empresa.Id == empresa.IdEmpresaPrincipal || e.Empresa.CnpjCpf == empresa.CpfProdutorRural || e.Empresa.CpfProdutorRural == empresa.CnpjCpf);
                            if (exploracao == null)
                            {
                                var contraparte = ImovelRural.Contrapartes.FirstOrDefault(c => c.IdEmpresa != null && (c.Empresa.CnpjCpf == empresa.CnpjCpf || c.Empresa.Id == empresa.IdEmpresaPrincipal || c.Empresa.CnpjCpf == empresa.CpfProdutorRural || c.Empresa.CpfProdutorRural == empresa.CnpjCpf));
                                if (contraparte == null)
                                {
                                    erros.AppendLine($"O imóvel {IdImovelRural} não é explorado por {empresa.Nome}!");
                                }

                            }
                        }
                }

                if (IdImovelRural != null)
                {
                    if (ImovelRural != null)
                    {
                        if (!ImovelRural.IsHabilitadoParaLancamentos)
                        {
                            erros.AppendLine($"O imóvel {IdImovelRural} não está habilitado para lançamentos!");
                        }
                    }
                }
                if (erros.Length > 0) throw new Exception(erros.ToString());
            }
            /// <summary>
            /// Keeps the line in step with its parent entry and expects sender to be a
            /// LancamentoIRPFBO. The repository goes into the field directly, so the line itself
            /// raises no notification for it.
            /// </summary>
            public void LancamentoChanged(object sender, PropertyChangedEventArgs e)
            {
                switch (e.PropertyName)
                {
                    case "Id":
                        this.IdLancamento = (sender as LancamentoIRPFBO).Id;
                        break;
                    case "Repositorio":
                        repositorio = (sender as LancamentoIRPFBO).Repositorio;
                        break;

                }
            }
            /// <summary>
            /// Links this line to a provisão source: the source's IdLancamento feeds
            /// IdLancamentoProvisao and its Id feeds IdPartidaProvisao. Reflection or cast failures
            /// are swallowed and leave both values as they were.
            /// </summary>
            public void OrigemChanged(object sender, PropertyChangedEventArgs e)
            {
                try
                {
                    switch (e.PropertyName)
                    {
                        case "IdLancamento":
                            IdLancamentoProvisao = (int)sender.GetType().GetProperty("IdLancamento").GetValue(sender, null);
                            break;
                        case "Id":
                            this.IdPartidaProvisao = (int)sender.GetType().GetProperty("Id").GetValue(sender, null);
                            break;
                    }
                }
                catch { }
            }
        }
    }
}
