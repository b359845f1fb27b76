/*
 * Models an operation type ("natureza de operação") with its flags and tax fields, plus three
 * child collections: withholdings, accounting rules and IBS/CBS parameters. Every scalar property
 * raises a change notification only when its value really changes. Children join through the
 * Adiciona methods, which copy the parent's Id and repository into them and subscribe them to the
 * parent's PropertyChanged. After that, a later change of the parent's Id or Repositorio reaches
 * them through their NaturezaChanged handlers. Atualiza rebuilds the whole object, children
 * included, from a NaturezaDeOperacaoDTO, and ObtemRegraDeContabilizacao picks the accounting rule
 * for a stock item.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Constants;
using DataTransfer.DTO;
using Domain.Estoques;

namespace Domain.Vendas
{
    /// <summary>
    /// Parent business object. Its Id and repository are passed down to every child added through
    /// AdicionaRetencao, AdicionaRegraDeContabilizacao or AdicionaIbsCbs, and they are kept in step
    /// afterwards through PropertyChanged.
    /// </summary>
    public class NaturezaDeOperacaoBO:BasicBO
    {
        #region propriedades
        /// <summary>
        /// Every setter in this class follows one pattern: return early when the new value equals
        /// the stored one, otherwise store it and call OnPropertyChanged with the property's own
        /// name, so listeners hear only real changes.
        /// </summary>
        public string Nome {
            get => _nome;
            set {
                // Ordinal comparison is case-sensitive, so "Venda" to "venda" counts as a change
                // and raises the event. Null replaced by null counts as equal and raises nothing.
                if (String.Equals(_nome, value, StringComparison.Ordinal)) return;
                _nome = value;
                OnPropertyChanged(nameof(Nome));
            }
        }
        public string Descricao {
            get => _descricao;
            set {
                if (String.Equals(_descricao, value, StringComparison.Ordinal)) return;
                _descricao = value;
                OnPropertyChanged(nameof(Descricao));
            }
        }

        public bool IsAtiva {
            get => _isAtiva;
            set {
                if (_isAtiva == value) return;
                _isAtiva = value;
                OnPropertyChanged(nameof(IsAtiva));
            }
        }

        public bool IsHabilitadoParaNFe {
            get => _isHabilitadoParaNFe;
            set {
                if (_isHabilitadoParaNFe == value) return;
                _isHabilitadoParaNFe = value;
                OnPropertyChanged(nameof(IsHabilitadoParaNFe));
            }
        }

        public bool IsMovimentacaoDeMercadorias {
            get => _isMovimentacaoDeMercadorias;
            set {
                if (_isMovimentacaoDeMercadorias == value) return;
                _isMovimentacaoDeMercadorias = value;
                OnPropertyChanged(nameof(IsMovimentacaoDeMercadorias));
            }
        }

        public bool IsContabilizavel {
            get => _isContabilizavel;
            set {
                if (_isContabilizavel == value) return;
                _isContabilizavel = value;
                OnPropertyChanged(nameof(IsContabilizavel));
            }
        }

        public bool IsContratoDeVendaObrigatorio {
            get => _isContratoDeVendaObrigatorio;
            set {
                if (_isContratoDeVendaObrigatorio == value) return;
                _isContratoDeVendaObrigatorio = value;
                OnPropertyChanged(nameof(IsContratoDeVendaObrigatorio));
            }
        }

        /// <summary>
        /// The list is get-only but still mutable. Items added straight through Retencoes.Add skip
        /// AdicionaRetencao, so they get no parent Id, no repository and no subscription to later
        /// changes.
        /// </summary>
        public List<RetencaoBO> Retencoes { get; } = new List<RetencaoBO>();

        /// <summary>
        /// A null argument fails at the first line with a NullReferenceException. Duplicates are
        /// not checked: adding the same instance twice lists it twice and subscribes its handler
        /// twice.
        /// </summary>
        public void AdicionaRetencao(RetencaoBO retencao)
        {
            // Copies the parent's current Id, which may still be the unsaved value. The
            // subscription below updates it once the parent raises a change for "Id".
            retencao.IdNaturezaDeOperacao = Id;
            retencao.Repositorio = repositorio;
            // The subscription lets NaturezaChanged copy later changes of the parent's Id or
            // Repositorio into the child. The parent holds a reference to the child through this
            // subscription for as long as it stays attached.
            PropertyChanged += retencao.NaturezaChanged;
            Retencoes.Add(retencao);
        }

        /// <summary>
        /// Calls AdicionaRetencao for each item in enumeration order, so each one is linked the
        /// same way. A null sequence throws when the foreach starts.
        /// </summary>
        public void AdicionaRetencoes(IEnumerable<RetencaoBO> retencoes)
        {
            foreach(var retencao in retencoes)
                 AdicionaRetencao(retencao);
        }

        /// <summary>
        /// Same rule as Retencoes: only AdicionaRegraDeContabilizacao links a rule to this parent.
        /// ObtemRegraDeContabilizacao searches this list in order, so insertion order decides ties.
        /// </summary>
        public List<RegraDeContabilizacaoBO> RegrasDeContabilizacao { get; } = new List<RegraDeContabilizacaoBO>();

        /// <summary>
        /// Same linking steps as AdicionaRetencao: copy the Id and repository, subscribe to
        /// PropertyChanged, then append. There is no null or duplicate check.
        /// </summary>
        public void AdicionaRegraDeContabilizacao(RegraDeContabilizacaoBO regra)
        {
            regra.IdNaturezaDeOperacao = Id;
            regra.Repositorio = repositorio;
            PropertyChanged += regra.NaturezaChanged;
            RegrasDeContabilizacao.Add(regra);
        }

        public void AdicionaRegrasDeContabilizacao(IEnumerable<RegraDeContabilizacaoBO> regras)
        {
            foreach (var regra in regras)
                AdicionaRegraDeContabilizacao(regra);
        }

        public bool IsMovimentacaoDeEstoque {
            get => _isMovimentacaoDeEstoque;
            set {
                if (_isMovimentacaoDeEstoque == value) return;
                _isMovimentacaoDeEstoque = value;
                OnPropertyChanged(nameof(IsMovimentacaoDeEstoque));
            }
        }

        public bool IsDevolucao {
            get => _isDevolucao;
            set {
                if (_isDevolucao == value) return;
                _isDevolucao = value;
                OnPropertyChanged(nameof(IsDevolucao));
            }
        }

        public int IdTipo {
            get => _idTipo;
            set {
                if (_idTipo == value) return;
                _idTipo = value;
                OnPropertyChanged(nameof(IdTipo));
            }
        }

        public bool IsGerarContasAReceber
        {
            get => _isGerarContasAReceber;
            set
            {
                if (_isGerarContasAReceber == value) return;
                _isGerarContasAReceber = value;
                OnPropertyChanged(nameof(IsGerarContasAReceber));
            }
        }

        /// <summary>
        /// Nullable int compared with lifted ==, so null to null is no change, and null to any
        /// number (or back) raises the event.
        /// </summary>
        public int? Cfop {
            get => _cfop;
            set {
                if (_cfop == value) return;
                _cfop = value;
                OnPropertyChanged(nameof(Cfop));
            }
        }

        public string CEnqIpi {
            get => _cEnqIpi;
            set {
                if (String.Equals(_cEnqIpi, value, StringComparison.Ordinal)) return;
                _cEnqIpi = value;
                OnPropertyChanged(nameof(CEnqIpi));
            }
        }

        public string CstIcms {
            get => _cstIcms;
            set {
                if (string.Equals(_cstIcms, value, StringComparison.Ordinal)) return;
                _cstIcms = value;
                OnPropertyChanged(nameof(CstIcms));
            }
        }

        public string CstPis {
            get => _cstPis;
            set {
                if (string.Equals(_cstPis, value, StringComparison.Ordinal)) return;
                _cstPis = value;
                OnPropertyChanged(nameof(CstPis));
            }
        }

        public string CstCofins {
            get => _cstCofins;
            set {
                if (string.Equals(_cstCofins, value, StringComparison.Ordinal)) return;
                _cstCofins = value;
                OnPropertyChanged(nameof(CstCofins));
            }
        }

        public string CstIpi {
            get => _cstIpi;
            set {
                if (string.Equals(_cstIpi, value, StringComparison.Ordinal)) return;
                _cstIpi = value;
                OnPropertyChanged(nameof(CstIpi));
            }
        }

        public string Csosn {
            get => _csosn;
            set {
                if (string.Equals(_csosn, value, StringComparison.Ordinal)) return;
                _csosn = value;
                OnPropertyChanged(nameof(Csosn));
            }
        }

        public string ModalidadeBcIcms {
            get => _modalidadeBcIcms;
            set {
                if (string.Equals(_modalidadeBcIcms, value, StringComparison.Ordinal)) return;
                _modalidadeBcIcms = value;
                OnPropertyChanged(nameof(ModalidadeBcIcms));
            }
        }

        public string ModalidadeBcIcmsSt {
            get => _modalidadeBcIcmsSt;
            set {
                if (string.Equals(_modalidadeBcIcmsSt, value, StringComparison.Ordinal)) return;
                _modalidadeBcIcmsSt = value;
                OnPropertyChanged(nameof(ModalidadeBcIcmsSt));
            }
        }

        /// <summary>
        /// Nullable.Equals compares decimals by value, so 1.0m and 1.00m count as equal. Setting
        /// 1.00m over a stored 1.0m raises nothing and keeps the old scale. Null to null is also no
        /// change.
        /// </summary>
        public decimal? PercReducaoBcIcms {
            get => _percReducaoBcIcms;
            set {
                if (System.Nullable.Equals(_percReducaoBcIcms, value)) return;
                _percReducaoBcIcms = value;
                OnPropertyChanged(nameof(PercReducaoBcIcms));
            }
        }

        public decimal? AliquotaIcms {
            get => _aliquotaIcms;
            set {
                if (System.Nullable.Equals(_aliquotaIcms, value)) return;
                _aliquotaIcms = value;
                OnPropertyChanged(nameof(AliquotaIcms));
            }
        }

        public decimal? AliquotaIcmsSt {
            get => _aliquotaIcmsSt;
            set {
                if (System.Nullable.Equals(_aliquotaIcmsSt, value)) return;
                _aliquotaIcmsSt = value;
                OnPropertyChanged(nameof(AliquotaIcmsSt));
            }
        }

        public decimal? AliquotaPis {
            get => _aliquotaPis;
            set {
                if (System.Nullable.Equals(_aliquotaPis, value)) return;
                _aliquotaPis = value;
                OnPropertyChanged(nameof(AliquotaPis));
            }
        }

        public decimal? AliquotaPisSt {
            get => _aliquotaPisSt;
            set {
                if (System.Nullable.Equals(_aliquotaPisSt, value)) return;
                _aliquotaPisSt = value;
                OnPropertyChanged(nameof(AliquotaPisSt));
            }
        }

        public decimal? AliquotaCofins {
            get => _aliquotaCofins;
            set {
                if (System.Nullable.Equals(_aliquotaCofins, value)) return;
                _aliquotaCofins = value;
                OnPropertyChanged(nameof(AliquotaCofins));
            }
        }

        public decimal? AliquotaCofinsSt {
            get => _aliquotaCofinsSt;
            set {
                if (System.Nullable.Equals(_aliquotaCofinsSt, value)) return;
                _aliquotaCofinsSt = value;
                OnPropertyChanged(nameof(AliquotaCofinsSt));
            }
        }

        public decimal? AliquotaIpi {
            get => _aliquotaIpi;
            set {
                if (System.Nullable.Equals(_aliquotaIpi, value)) return;
                _aliquotaIpi = value;
                OnPropertyChanged(nameof(AliquotaIpi));
            }
        }

        public string CodigoBeneficioFiscalUF {
            get => _codigoBeneficioFiscalUf;
            set {
                if (string.Equals(_codigoBeneficioFiscalUf, value, StringComparison.Ordinal)) return;
                _codigoBeneficioFiscalUf = value;
                OnPropertyChanged(nameof(CodigoBeneficioFiscalUF));
            }
        }

        public string InformacoesAdicionaisFisco {
            get => _informacoesAdicionaisFisco;
            set {
                if (string.Equals(_informacoesAdicionaisFisco, value, StringComparison.Ordinal)) return;
                _informacoesAdicionaisFisco = value;
                OnPropertyChanged(nameof(InformacoesAdicionaisFisco));
            }
        }
        #endregion
        /// <summary>
        /// Atualiza o natureza de operacao através de um DTO.
        /// </summary>
        /// <param name="naturezaDTO">DTO com as informações atualizadas</param>
        public void Atualiza(NaturezaDeOperacaoDTO naturezaDTO)
        {
            // Id is not copied from the DTO, so the object keeps its own identity. Each assignment
            // below raises PropertyChanged only when the value differs. Children already
            // subscribed receive these events but react only to "Id" and "Repositorio".
            Descricao = naturezaDTO.Descricao;
            IsAtiva = naturezaDTO.IsAtiva;
            IsContabilizavel = naturezaDTO.IsContabilizavel;
            IsContratoDeVendaObrigatorio = naturezaDTO.IsContratoDeVendaObrigatorio;
            IsDevolucao = naturezaDTO.IsDevolucao;
            IsHabilitadoParaNFe = naturezaDTO.IsHabilitadoParaNFe;
            IsMovimentacaoDeMercadorias = naturezaDTO.IsMovimentacaoDeMercadorias;
            IsMovimentacaoDeEstoque = naturezaDTO.IsMovimentacaoDeEstoque;
            IsGerarContasAReceber = naturezaDTO.IsGerarContasAReceber;
            IdTipo = naturezaDTO.IdTipo;
            Nome = naturezaDTO.Nome;
            // TimeStamp is taken as-is from the DTO. It goes through the base class, whose setter
            // is not part of this class.
            TimeStamp = naturezaDTO.TimeStamp;
            Cfop = naturezaDTO.Cfop;
            CEnqIpi = naturezaDTO.CEnqIpi;
            CstIcms = naturezaDTO.CstIcms;
            CstPis = naturezaDTO.CstPis;
            CstCofins = naturezaDTO.CstCofins;
            CstIpi = naturezaDTO.CstIpi;
            Csosn = naturezaDTO.Csosn;
            ModalidadeBcIcms = naturezaDTO.ModalidadeBcIcms;
            ModalidadeBcIcmsSt = naturezaDTO.ModalidadeBcIcmsSt;
            PercReducaoBcIcms = naturezaDTO.PercReducaoBcIcms;
            AliquotaIcms = naturezaDTO.AliquotaIcms;
            AliquotaIcmsSt = naturezaDTO.AliquotaIcmsSt;
            AliquotaPis = naturezaDTO.AliquotaPis;
            AliquotaPisSt = naturezaDTO.AliquotaPisSt;
            AliquotaCofins = naturezaDTO.AliquotaCofins;
            AliquotaCofinsSt = naturezaDTO.AliquotaCofinsSt;
            AliquotaIpi = naturezaDTO.AliquotaIpi;
            CodigoBeneficioFiscalUF = naturezaDTO.CodigoBeneficioFiscalUF;
            InformacoesAdicionaisFisco = naturezaDTO.InformacoesAdicionaisFisco;

            // Clear empties the list before it is rebuilt from the DTO, so the DTO's withholdings
            // fully replace the current ones instead of being merged.
            Retencoes.Clear();
            foreach (var retencaoDTO in naturezaDTO.Retencoes)
            {
                // ContaDebito is read without a null check, so a DTO withholding with no debit
                // account throws here. The IdNaturezaDeOperacao set in this initializer is then
                // overwritten with this object's Id inside AdicionaRetencao.
                var retencao = new RetencaoBO()
                {
                    Id = retencaoDTO.Id,
                    Nome = retencaoDTO.Nome,
                    IdContaDebito = retencaoDTO.ContaDebito.Id,
                    IdNaturezaDeOperacao = retencaoDTO.IdNaturezaDeOperacao,
                    Percentagem = retencaoDTO.Percentagem
                };
                AdicionaRetencao(retencao);
            }

            // Rules are rebuilt from scratch. Their DTO order becomes list order, which later
            // decides which rule ObtemRegraDeContabilizacao returns first.
            RegrasDeContabilizacao.Clear();
            foreach (var regraDTO in naturezaDTO.RegrasDeContabilizacao)
            {
                // Each related DTO object is optional: a missing product, group or account becomes
                // a null Id. A rule with both IdGrupoDeEstoque and IdProduto null is the general
                // rule chosen for a null item.
                var regra = new RegraDeContabilizacaoBO()
                {
                    Id = regraDTO.Id,
                    IdGrupoDeEstoque = regraDTO.GrupoDeEstoque?.Id,
                    IdProduto = regraDTO.Produto?.Id,
                    IdContaDebitoDoValorDaOperacao = regraDTO.ContaDebitoDoValorDaOperacao?.Id,
                    IdContaCreditoDoValorDaOperacao = regraDTO.ContaCreditoDoValorDaOperacao?.Id,
                    IdContaDebitoMovEstoque = regraDTO.ContaDebitoMovEstoque?.Id,
                    IdContaCreditoMovEstoque = regraDTO.ContaCreditoMovEstoque?.Id
                };
                AdicionaRegraDeContabilizacao(regra);
            }

            // The IBS/CBS table is replaced the same way as the two lists above.
            QuadroDeIbsCbs.Clear();
            foreach (var parametroDTO in naturezaDTO.ParametrosIbsCbs)
            {
                // GrupoDeEstoque and Produto may be null and give null Ids. SituacaoTributaria and
                // ClasseTributaria are read without null checks, so each DTO entry must carry both
                // or this line throws.
                var ibsCbs = new IbsCbsBO()
                {
                    Id = parametroDTO.Id,
                    IdGrupoDeEstoque = parametroDTO.GrupoDeEstoque?.Id,
                    IdProduto = parametroDTO.Produto?.Id,
                    IdSituacaoTributaria = parametroDTO.SituacaoTributaria.Id,
                    IdClasseTributaria = parametroDTO.ClasseTributaria.Id
                };
                // Goes through AdicionaIbsCbs so the entry gets this object's Id and repository
                // and is subscribed to later changes.
                AdicionaIbsCbs(ibsCbs);
            }
        }

        /// <summary>
        /// Obtém a regra de contabilização de cobertura parcial ou mais abrangente.
        /// </summary>
        /// <param name="itemDeEstoque">Item de estoque para o qual deseja-se a regra</param>
        /// <returns>A regra de contabilização encontrada ou null se não houver uma regra geral</returns>
        public RegraDeContabilizacaoBO ObtemRegraDeContabilizacao(ItemDeEstoqueBO itemDeEstoque)
        {
            // With no item, only a rule with neither group nor product counts. If several exist,
            // the first one in list order wins, and with none the result is null.
            if (itemDeEstoque == null)
                return RegrasDeContabilizacao.FirstOrDefault(r => r.IdGrupoDeEstoque == null && r.IdProduto == null);

            // Product match is tried first, then a group match. The group lookup checks only
            // IdGrupoDeEstoque, not IdProduto, and a non-null item never falls back to the general
            // rule. Example with rules A (product 5), B (group 2) and C (neither): item 5 in group
            // 2 returns A, item 7 in group 2 returns B, and item 7 in group 3 returns null even
            // though C exists.
            return RegrasDeContabilizacao.FirstOrDefault(r => r.IdProduto == itemDeEstoque.Id) ??
                   RegrasDeContabilizacao.FirstOrDefault(r => r.IdGrupoDeEstoque == itemDeEstoque.IdGrupo);
        }

        /// <summary>
        /// Backing fields for the properties above. Within this class they are written only through
        /// those setters, so every change made here passes through the equality check and the
        /// notification.
        /// </summary>
        private string _nome;
        private string _descricao;
        private bool _isAtiva;
        private bool _isHabilitadoParaNFe;
        private bool _isMovimentacaoDeMercadorias;
        private bool _isContabilizavel;
        private bool _isContratoDeVendaObrigatorio;
        private bool _isMovimentacaoDeEstoque;
        private bool _isDevolucao;
        private int _idTipo;
        private bool _isGerarContasAReceber;

        private int? _cfop;
        private string _cEnqIpi;
        private string _cstIcms;
        private string _cstPis;
        private string _cstCofins;
        private string _cstIpi;
        private string _csosn;
        private string _modalidadeBcIcms;
        private string _modalidadeBcIcmsSt;
        private decimal? _percReducaoBcIcms;
        private decimal? _aliquotaIcms;
        private decimal? _aliquotaIcmsSt;
        private decimal? _aliquotaPis;
        private decimal? _aliquotaPisSt;
        private decimal? _aliquotaCofins;
        private decimal? _aliquotaCofinsSt;
        private decimal? _aliquotaIpi;
        private string _codigoBeneficioFiscalUf;
        private string _informacoesAdicionaisFisco;

        #region classes
        /// <summary>
        /// Withholding entry tied to one operation type through IdNaturezaDeOperacao. It has its
        /// own Id and repository from BasicBO and is kept linked to its parent by NaturezaChanged.
        /// </summary>
        public class RetencaoBO : BasicBO
        {
            public int IdNaturezaDeOperacao {
                get => _idNaturezaDeOperacao;
                set {
                    if (_idNaturezaDeOperacao == value) return;
                    _idNaturezaDeOperacao = value;
                    OnPropertyChanged(nameof(IdNaturezaDeOperacao));
                }
            }

            public string Nome {
                get => _nome;
                set {
                    if (String.Equals(_nome, value, StringComparison.Ordinal)) return;
                    _nome = value;
                    OnPropertyChanged(nameof(Nome));
                }
            }

            /// <summary>
            /// decimal.Equals compares numeric value, so 5m and 5.00m count as equal and raise no
            /// event.
            /// </summary>
            public decimal Percentagem {
                get => _percentagem;
                set {
                    if (decimal.Equals(_percentagem, value)) return;
                    _percentagem = value;
                    OnPropertyChanged(nameof(Percentagem));
                }
            }

            public int IdContaDebito {
                get => _idContaDebito;
                set {
                    if (_idContaDebito == value) return;
                    _idContaDebito = value;
                    OnPropertyChanged(nameof(IdContaDebito));
                }
            }

            private int _idNaturezaDeOperacao;
            private string _nome;
            private decimal _percentagem;
            private int _idContaDebito;

            /// <summary>
            /// Handler attached by AdicionaRetencao to the parent's PropertyChanged. The sender is
            /// cast with "as", so a sender that is not a NaturezaDeOperacaoBO gives null and the
            /// member access throws.
            /// </summary>
            public void NaturezaChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
            {
                switch (e.PropertyName) {
                    case "Id":
                        // Keeps the foreign key equal to the parent's Id, for example after the
                        // parent gets its Id on first save, if that raises a change for "Id".
                        IdNaturezaDeOperacao = (sender as NaturezaDeOperacaoBO).Id;
                        break;
                    case "Repositorio":
                        // Writes the inherited repositorio field directly rather than through the
                        // Repositorio property used by AdicionaRetencao. Property names other than
                        // these two are ignored.
                        repositorio = (sender as NaturezaDeOperacaoBO).Repositorio;
                        break;
                }
            }
        }

        /// <summary>
        /// Accounting rule for one operation type. It may be limited to a stock group, a product or
        /// neither, and it carries optional debit and credit account Ids for the operation value
        /// and for stock movement.
        /// </summary>
        public class RegraDeContabilizacaoBO : BasicBO
        {
            public int IdNaturezaDeOperacao {
                get => _idNaturezaDeOperacao;
                set {
                    if (_idNaturezaDeOperacao == value) return;
                    _idNaturezaDeOperacao = value;
                    OnPropertyChanged(nameof(IdNaturezaDeOperacao));
                }
            }

            /// <summary>
            /// int?.Equals(int?) compares by value and treats two nulls as equal, so clearing an
            /// already null Id raises nothing.
            /// </summary>
            public int? IdGrupoDeEstoque {
                get => _idGrupoDeEstoque;
                set {
                    if (_idGrupoDeEstoque.Equals(value)) return;
                    _idGrupoDeEstoque = value;
                    OnPropertyChanged(nameof(IdGrupoDeEstoque));
                }
            }

            public int? IdProduto {
                get => _idProduto;
                set {
                    if (_idProduto.Equals(value)) return;
                    _idProduto = value;
                    OnPropertyChanged(nameof(IdProduto));
                }
            }

            public int? IdContaDebitoDoValorDaOperacao {
                get => _idContaDebitoDoValorDaOperacao;
                set {
                    if (_idContaDebitoDoValorDaOperacao.Equals(value)) return;
                    _idContaDebitoDoValorDaOperacao = value;
                    OnPropertyChanged(nameof(IdContaDebitoDoValorDaOperacao));
                }
            }

            public int? IdContaCreditoDoValorDaOperacao {
                get => _idContaCreditoDoValorDaOperacao;
                set {
                    // The static object.Equals used by the remaining setters boxes both values but
                    // gives the same result as the instance Equals above: equal values, or two
                    // nulls, count as no change.
                    if (Equals(_idContaCreditoDoValorDaOperacao, value)) return;
                    _idContaCreditoDoValorDaOperacao = value;
                    OnPropertyChanged(nameof(IdContaCreditoDoValorDaOperacao));
                }
            }

            public int? IdContaDebitoMovEstoque {
                get => _idContaDebitoMovEstoque;
                set {
                    if (Equals(_idContaDebitoMovEstoque, value)) return;
                    _idContaDebitoMovEstoque = value;
                    OnPropertyChanged(nameof(IdContaDebitoMovEstoque));
                }
            }

            public int? IdContaCreditoMovEstoque {
                get => _idContaCreditoMovEstoque;
                set {
                    if (Equals(_idContaCreditoMovEstoque, value)) return;
                    _idContaCreditoMovEstoque = value;
                    OnPropertyChanged(nameof(IdContaCreditoMovEstoque));
                }
            }


            private int _idNaturezaDeOperacao;
            private int? _idGrupoDeEstoque;
            private int? _idProduto;
            private int? _idContaDebitoDoValorDaOperacao;
            private int? _idContaCreditoDoValorDaOperacao;
            private int? _idContaDebitoMovEstoque;
            private int? _idContaCreditoMovEstoque;

            /// <summary>
            /// Same handler as RetencaoBO.NaturezaChanged: it follows the parent's "Id" and
            /// "Repositorio" changes. The "as" cast has the same consequence: any other sender type
            /// throws on member access.
            /// </summary>
            public void NaturezaChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e) {
                switch(e.PropertyName) {
                    case "Id":
                        IdNaturezaDeOperacao = (sender as NaturezaDeOperacaoBO).Id;
                        break;
                    case "Repositorio":
                        repositorio = (sender as NaturezaDeOperacaoBO).Repositorio;
                        break;
                }
            }
        }
        #endregion

        /// <summary>
        /// IBS/CBS parameter table for this operation type. As with the other lists, only
        /// AdicionaIbsCbs links an entry to the parent, while direct Add calls leave it unlinked.
        /// </summary>
        public List<IbsCbsBO> QuadroDeIbsCbs { get; } = new List<IbsCbsBO>();

        /// <summary>
        /// Same linking steps as AdicionaRetencao and AdicionaRegraDeContabilizacao. There is no
        /// null or duplicate check, and Atualiza also uses this method when rebuilding the table.
        /// </summary>
        public void AdicionaIbsCbs(IbsCbsBO ibsCbs)
        {
            ibsCbs.IdNaturezaDeOperacao = Id;
            ibsCbs.Repositorio = repositorio;
            PropertyChanged += ibsCbs.NaturezaChanged;
            QuadroDeIbsCbs.Add(ibsCbs);
        }

        /// <summary>
        /// Adds each entry in order through AdicionaIbsCbs. A null sequence throws when the foreach
        /// starts.
        /// </summary>
        public void AdicionaQuadroDeIbsCbs(IEnumerable<IbsCbsBO> quadro)
        {
            foreach (var ibsCbs in quadro)
                AdicionaIbsCbs(ibsCbs);
        }
        /// <summary>
        /// IBS/CBS parameter row. Like RegraDeContabilizacaoBO, it may be limited to a stock group
        /// or product (both nullable), but its tax status and tax class Ids are plain ints, so they
        /// are always present.
        /// </summary>
        public class IbsCbsBO : BasicBO
        {
            public int IdNaturezaDeOperacao
            {
                get => _idNaturezaDeOperacao;
                set
                {
                    if (_idNaturezaDeOperacao == value) return;
                    _idNaturezaDeOperacao = value;
                    OnPropertyChanged(nameof(IdNaturezaDeOperacao));
                }
            }

            public int? IdGrupoDeEstoque
            {
                get => _idGrupoDeEstoque;
                set
                {
                    if (_idGrupoDeEstoque.Equals(value)) return;
                    _idGrupoDeEstoque = value;
                    OnPropertyChanged(nameof(IdGrupoDeEstoque));
                }
            }

            public int? IdProduto
            {
                get => _idProduto;
                set
                {
                    if (_idProduto.Equals(value)) return;
                    _idProduto = value;
                    OnPropertyChanged(nameof(IdProduto));
                }
            }

            public int IdSituacaoTributaria
            {
                get => _idSituacaoTributaria;
                set
                {
                    if (_idSituacaoTributaria == value) return;
                    _idSituacaoTributaria = value;
                    OnPropertyChanged(nameof(IdSituacaoTributaria));
                }
            }

            public int IdClasseTributaria
            {
                get => _idClasseTributaria;
                set
                {
                    if (_idClasseTributaria == value) return;
                    _idClasseTributaria = value;
                    OnPropertyChanged(nameof(IdClasseTributaria));
                }
            }

            private int _idNaturezaDeOperacao;
            private int? _idGrupoDeEstoque;
            private int? _idProduto;
            private int _idSituacaoTributaria;
            private int _idClasseTributaria;

            /// <summary>
            /// Keeps IdNaturezaDeOperacao and the repository in step with the parent after
            /// AdicionaIbsCbs subscribes it. Other property names are ignored, and a sender of
            /// another type throws on member access after the "as" cast.
            /// </summary>
            public void NaturezaChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
            {
                switch (e.PropertyName)
                {
                    case "Id":
                        IdNaturezaDeOperacao = (sender as NaturezaDeOperacaoBO).Id;
                        break;
                    case "Repositorio":
                        repositorio = (sender as NaturezaDeOperacaoBO).Repositorio;
                        break;
                }
            }
        }
    }
}
