/*
 * Keeps one stock item as a change-notifying business object. Each setter compares the new value
 * with the stored one and, only when they differ, stores it and calls NotificaAlteracao with one
 * or more property-name constants. Those constants include the names of values computed from that
 * field. Related records (unit, group, culture, ISS service, feed category) are read lazily from
 * the inherited repositorio on first access, cached, and dropped when their id setter changes.
 * Atualiza copies an ItemDeEstoqueDTO onto the item and rebuilds the child collections through the
 * Adiciona/Remove methods, which hook each child's ItemDeEstoqueChanged to this item's
 * PropertyChanged. DetectaAlteracaoSped has to run before Atualiza, because it compares the DTO
 * name with the name still stored.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using DataTransfer.DTO;
using Domain.ControleAgricola;
using Domain.Financeiro;
using Domain.Racoes;
using Domain.Servicos;
using Infra.TypeExtension;
using JsonPropertyNameSpace = Constants.JsonPropertyName;
using TipoDeEstoqueVOSpace = Constants.VO.TipoDeEstoqueVO;
using TipoSpedDeProdutoVOSpace = Constants.VO.TipoSpedDeProdutoVO;

namespace Domain.Estoques
{
    /// <summary>
    /// The setters share one pattern: if the new value equals the stored one they return at once,
    /// so assigning the same value twice gives only one notification. Several setters also announce
    /// derived names, such as IsChanged or CodigoGeneroSped, so listeners re-read values that
    /// depend on that field.
    /// </summary>
    public class ItemDeEstoqueBO : BasicBO
    {
        /// <summary>
        /// Ids behind IdUnidade and IdGrupo. Each one pairs with a cached object below that its
        /// setter sets to null, so the next read of Unidade or GrupoDeEstoque reloads the record
        /// for the new id.
        /// </summary>
        private int
            idUnidade, idGrupo;
        /// <summary>
        /// Nullable ids. Null means the item has no such record, and the matching getter then
        /// returns null without querying the repository.
        /// </summary>
        private int? idCultura, idServicoISS, idCategoriaDeRacao;
        /// <summary>
        /// Caches for the lazy getters further down. A null value means "not loaded yet", not
        /// "absent". For the nullable ids, absence is decided by the id alone.
        /// </summary>
        private UnidadeDeMedidaBO unidade;
        private GrupoDeEstoqueBO grupoDeEstoque;
        private CulturaBO cultura;
        private ServicoISSBO servicoISS;
        private CategoriaDeRacaoBO categoriaDeRacao;

        public string Nome
        {
            get => nome;
            set
            {
                // Ordinal comparison is case-sensitive, so changing "abc" to "ABC" counts as a
                // change and notifies. Setting null over null returns without notifying.
                if (string.Equals(nome, value, StringComparison.Ordinal)) return;
                nome = value;
                NotificaAlteracao(JsonPropertyNameSpace.Nome);
            }
        }

        private string nome;

        public bool Ativo
        {
            get => ativo;
            set
            {
                if (ativo == value) return;
                ativo = value;
                NotificaAlteracao(JsonPropertyNameSpace.Ativo);
            }
        }

        private bool ativo;

        /// <summary>
        /// The setter announces both GrupoDeEstoque and IdGrupo because the group object is derived
        /// from the id.
        /// </summary>
        public int IdGrupo
        {
            get => idGrupo;
            set
            {
                if (idGrupo == value) return;
                idGrupo = value;
                NotificaAlteracao(JsonPropertyNameSpace.GrupoDeEstoque);
                NotificaAlteracao(JsonPropertyNameSpace.IdGrupo);
                // Clears the cache after the two notifications are sent. The next read of
                // GrupoDeEstoque then queries the repository with the new idGrupo.
                grupoDeEstoque = null;
            }
        }

        public string Codigo
        {
            get => codigo;
            set
            {
                if (string.Equals(codigo, value, StringComparison.Ordinal)) return;
                codigo = value;
                NotificaAlteracao(JsonPropertyNameSpace.Codigo);
            }
        }

        private string codigo;

        /// <summary>
        /// Works like IdGrupo: it announces Unidade and IdUnidade, then drops the cached unit.
        /// </summary>
        public int IdUnidade
        {
            get => idUnidade;
            set
            {
                if (idUnidade == value) return;
                idUnidade = value;
                NotificaAlteracao(JsonPropertyNameSpace.Unidade);
                NotificaAlteracao(JsonPropertyNameSpace.IdUnidade);
                unidade = null;
            }
        }

        /// <summary>
        /// Nullable comparison: null to null is a no-op, and null to 0 is a change. Setting it to
        /// null also makes Cultura return null without a lookup.
        /// </summary>
        public int? IdCultura
        {
            get => idCultura;
            set
            {
                if (idCultura == value) return;
                idCultura = value;
                NotificaAlteracao(JsonPropertyNameSpace.Cultura);
                NotificaAlteracao(JsonPropertyNameSpace.IdCultura);
                cultura = null;
            }
        }

        public bool ExigeRequisicao
        {
            get => exigeRequisicao;
            set
            {
                if (exigeRequisicao == value) return;
                exigeRequisicao = value;
                NotificaAlteracao(JsonPropertyNameSpace.ExigeRequisicao);
            }
        }

        private bool exigeRequisicao;

        /// <summary>
        /// Nullable decimals compare numerically, so setting 5.00 over a stored 5.0 returns early
        /// and keeps the old value with its scale. Going from null to 0 notifies.
        /// </summary>
        public decimal? EstoqueMinimo
        {
            get => estoqueMinimo;
            set
            {
                if (estoqueMinimo == value) return;
                estoqueMinimo = value;
                NotificaAlteracao(JsonPropertyNameSpace.EstoqueMinimo);
            }
        }

        private decimal? estoqueMinimo;

        public bool DeduzirDescontos
        {
            get => deduzirDescontos;
            set
            {
                if (deduzirDescontos == value) return;
                deduzirDescontos = value;
                NotificaAlteracao(JsonPropertyNameSpace.DeduzirDescontos);
            }
        }

        private bool deduzirDescontos;

        public string ReferenciaAlternativa
        {
            get => refAlternativa;
            set
            {
                if (string.Equals(refAlternativa, value, StringComparison.Ordinal)) return;
                refAlternativa = value;
                NotificaAlteracao(JsonPropertyNameSpace.ReferenciaAlternativa);
            }
        }

        private string refAlternativa;

        public string Aplicacao
        {
            get => aplicacao;
            set
            {
                if (string.Equals(aplicacao, value, StringComparison.Ordinal)) return;
                aplicacao = value;
                NotificaAlteracao(JsonPropertyNameSpace.Aplicacao);
            }
        }

        private string aplicacao;

        /// <summary>
        /// CodigoNcm feeds CodigoGeneroSped, IsCodigoNcmChanged and IsChanged, so all three are
        /// announced along with CodigoNcm itself.
        /// </summary>
        public string CodigoNcm
        {
            get => codigoNcm;
            set
            {
                if (string.Equals(codigoNcm, value, StringComparison.Ordinal)) return;
                codigoNcm = value;
                NotificaAlteracao(JsonPropertyNameSpace.CodigoGeneroSped);
                NotificaAlteracao(JsonPropertyNameSpace.IsCodigoNcmChanged);
                NotificaAlteracao(JsonPropertyNameSpace.IsChanged);
                NotificaAlteracao(JsonPropertyNameSpace.CodigoNcm);
            }
        }

        private string codigoNcm;

        /// <summary>
        /// GTIN is compared against GTINOriginal by IsGtinChanged, which is why that flag and
        /// IsChanged are announced too.
        /// </summary>
        public string GTIN
        {
            get => gtin;
            set
            {
                if (string.Equals(gtin, value, StringComparison.Ordinal)) return;
                gtin = value;
                NotificaAlteracao(JsonPropertyNameSpace.IsGtinChanged);
                NotificaAlteracao(JsonPropertyNameSpace.IsChanged);
                NotificaAlteracao(JsonPropertyNameSpace.GTIN);
            }
        }

        private string gtin;

        /// <summary>
        /// Tipo and IsMedicamento are both computed from idTipo on each read, so changing the id
        /// announces them as well.
        /// </summary>
        public int IdTipo
        {
            get => idTipo;
            set
            {
                if (idTipo == value) return;
                idTipo = value;
                NotificaAlteracao(JsonPropertyNameSpace.Tipo);
                NotificaAlteracao(JsonPropertyNameSpace.IsMedicamento);
                NotificaAlteracao(JsonPropertyNameSpace.IdTipo);
            }
        }

        private int idTipo;

        public bool ControlarEstoquePorLote
        {
            get => controlarEstoquePorLote;
            set
            {
                if (controlarEstoquePorLote == value) return;
                controlarEstoquePorLote = value;
                NotificaAlteracao(JsonPropertyNameSpace.ControlarEstoquePorLote);
            }
        }

        private bool controlarEstoquePorLote;

        public bool PesagemHabilitada
        {
            get => pesagemHabilitada;
            set
            {
                if (pesagemHabilitada == value) return;
                pesagemHabilitada = value;
                NotificaAlteracao(JsonPropertyNameSpace.PesagemHabilitada);
            }
        }

        private bool pesagemHabilitada;

        public bool PesagemObrigatoria
        {
            get => pesagemObrigatoria;
            set
            {
                if (pesagemObrigatoria == value) return;
                pesagemObrigatoria = value;
                NotificaAlteracao(JsonPropertyNameSpace.PesagemObrigatoria);
            }
        }

        private bool pesagemObrigatoria;

        /// <summary>
        /// decimal.Equals compares values, not scale. Changing 10.0 to 10.00 returns early and
        /// raises no notification.
        /// </summary>
        public decimal PrecoReferenciaDescontoFrete
        {
            get => precoReferenciaDescontoFrete;
            set
            {
                if (decimal.Equals(precoReferenciaDescontoFrete, value)) return;
                precoReferenciaDescontoFrete = value;
                NotificaAlteracao(JsonPropertyNameSpace.PrecoReferenciaDescontoFrete);
            }
        }

        private decimal precoReferenciaDescontoFrete;

        /// <summary>
        /// Announces IsOrigemMercadoriaChanged and IsChanged because both compare this value with
        /// OrigemMercadoriaOriginal.
        /// </summary>
        public string OrigemMercadoria
        {
            get => origemMercadoria;
            set
            {
                if (string.Equals(origemMercadoria, value, StringComparison.Ordinal)) return;
                origemMercadoria = value;
                NotificaAlteracao(JsonPropertyNameSpace.IsOrigemMercadoriaChanged);
                NotificaAlteracao(JsonPropertyNameSpace.IsChanged);
                NotificaAlteracao(JsonPropertyNameSpace.OrigemMercadoria);
            }
        }

        private string origemMercadoria;

        public int? IdUnidadeDeMedidaTributavel
        {
            get => idUnidadeDeMedidaTributavel;
            set
            {
                if (idUnidadeDeMedidaTributavel == value) return;
                idUnidadeDeMedidaTributavel = value;
                NotificaAlteracao(JsonPropertyNameSpace.IdUnidadeDeMedidaTributavel);
            }
        }

        private int? idUnidadeDeMedidaTributavel;

        /// <summary>
        /// TipoSped is resolved from CodigoSped on every read, so it is announced whenever the code
        /// changes.
        /// </summary>
        public string CodigoSped
        {
            get => codigoSped;
            set
            {
                if (string.Equals(codigoSped, value, StringComparison.Ordinal)) return;
                codigoSped = value;
                NotificaAlteracao(JsonPropertyNameSpace.TipoSped);
                NotificaAlteracao(JsonPropertyNameSpace.CodigoSped);
            }
        }

        private string codigoSped;

        /// <summary>
        /// CodigoExcecaoIpi is part of the fiscal pair checked by IsCodigoExcecaoIpiChanged, so
        /// that flag and IsChanged are announced.
        /// </summary>
        public string CodigoExcecaoIpi
        {
            get => codigoExcecaoIpi;
            set
            {
                if (string.Equals(codigoExcecaoIpi, value, StringComparison.Ordinal)) return;
                codigoExcecaoIpi = value;
                NotificaAlteracao(JsonPropertyNameSpace.IsCodigoExcecaoIpiChanged);
                NotificaAlteracao(JsonPropertyNameSpace.IsChanged);
                NotificaAlteracao(JsonPropertyNameSpace.CodigoExcecaoIpi);
            }
        }

        private string codigoExcecaoIpi;

        /// <summary>
        /// Also announces CodigoGeneroSped, because a loaded ServicoISS makes that value "00"
        /// whatever the NCM is. The cached service is dropped so the next read loads the new id.
        /// </summary>
        public int? IdServicoISS
        {
            get => idServicoISS;
            set
            {
                if (idServicoISS == value) return;
                idServicoISS = value;
                NotificaAlteracao(JsonPropertyNameSpace.ServicoISS);
                NotificaAlteracao(JsonPropertyNameSpace.CodigoGeneroSped);
                NotificaAlteracao(JsonPropertyNameSpace.IdServicoISS);
                servicoISS = null;
            }
        }

        public decimal? AliquotaIcms
        {
            get => aliquotaIcms;
            set
            {
                if (aliquotaIcms == value) return;
                aliquotaIcms = value;
                NotificaAlteracao(JsonPropertyNameSpace.AliquotaIcms);
            }
        }

        private decimal? aliquotaIcms;

        /// <summary>
        /// Cest is the current half of the pair compared by IsCestChanged, so that flag and
        /// IsChanged are announced too.
        /// </summary>
        public string Cest
        {
            get => cest;
            set
            {
                if (string.Equals(cest, value, StringComparison.Ordinal)) return;
                cest = value;
                NotificaAlteracao(JsonPropertyNameSpace.IsCestChanged);
                NotificaAlteracao(JsonPropertyNameSpace.IsChanged);
                NotificaAlteracao(JsonPropertyNameSpace.Cest);
            }
        }

        private string cest;

        /// <summary>
        /// Changing the feed category id announces both the object and the id, then drops the
        /// cached CategoriaDeRacaoBO.
        /// </summary>
        public int? IdCategoriaDeRacao
        {
            get => idCategoriaDeRacao;
            set
            {
                if (idCategoriaDeRacao == value) return;
                idCategoriaDeRacao = value;
                NotificaAlteracao(JsonPropertyNameSpace.CategoriaDeRacao);
                NotificaAlteracao(JsonPropertyNameSpace.IdCategoriaDeRacao);
                categoriaDeRacao = null;
            }
        }

        public int? IdClasseDeIngrediente
        {
            get => idClasseDeIngrediente;
            set
            {
                if (idClasseDeIngrediente == value) return;
                idClasseDeIngrediente = value;
                NotificaAlteracao(JsonPropertyNameSpace.IdClasseDeIngrediente);
            }
        }

        private int? idClasseDeIngrediente;

        public decimal? CustoUnitarioEstimado
        {
            get => custoUnitarioEstimado;
            set
            {
                if (custoUnitarioEstimado == value) return;
                custoUnitarioEstimado = value;
                NotificaAlteracao(JsonPropertyNameSpace.CustoUnitarioEstimado);
            }
        }

        private decimal? custoUnitarioEstimado;

        public bool IsIncideIS
        {
            get => isIncideIS;
            set
            {
                if (isIncideIS == value) return;
                isIncideIS = value;
                NotificaAlteracao(JsonPropertyNameSpace.IsIncideIS);
            }
        }

        private bool isIncideIS;

        /// <summary>
        /// The static Equals accepts null on either side. Any other comparison goes to the stored
        /// object's Equals, whose behaviour comes from BasicBO.
        /// </summary>
        public InfoCombustivelBO InfoCombustivel
        {
            get => infoCombustivel;
            set
            {
                if (Equals(infoCombustivel, value)) return;
                infoCombustivel = value;
                NotificaAlteracao(JsonPropertyNameSpace.InfoCombustivel);
            }
        }

        private InfoCombustivelBO infoCombustivel;

        public InfoInsumoBO InfoInsumo
        {
            get => infoInsumo;
            set
            {
                if (Equals(infoInsumo, value)) return;
                infoInsumo = value;
                NotificaAlteracao(JsonPropertyNameSpace.InfoInsumo);
            }
        }

        private InfoInsumoBO infoInsumo;

        public List<GranjaConsumidoraBO> GranjasConsumidoras
        {
            get => granjasConsumidoras;
            set
            {
                // List does not override Equals, so this is a reference check. Assigning a
                // different list with the same contents still replaces the list and notifies.
                if (Equals(granjasConsumidoras, value)) return;
                granjasConsumidoras = value;
                NotificaAlteracao(JsonPropertyNameSpace.GranjasConsumidoras);
            }
        }

        private List<GranjaConsumidoraBO> granjasConsumidoras;

        public NutrientesBO Nutrientes
        {
            get => nutrientes;
            set
            {
                if (Equals(nutrientes, value)) return;
                nutrientes = value;
                NotificaAlteracao(JsonPropertyNameSpace.Nutrientes);
            }
        }

        private NutrientesBO nutrientes;

        /// <summary>
        /// The id is a plain int, so there is no null short-circuit as in Cultura: idUnidade 0 is
        /// looked up like any other value. A missing unit throws with the id in the message. A
        /// found one gets this item's repositorio.
        /// </summary>
        public UnidadeDeMedidaBO Unidade
        {
            get
            {
                if (unidade != null) return unidade;

                unidade = repositorio.UnidadesDeMedida.ConsultaUnidade(idUnidade);

                if (unidade == null) throw new Exception(string.Format("Unidade de medida {0} não encontrada!", idUnidade));
                unidade.Repositorio = repositorio;

                return unidade;
            }
        }

        /// <summary>
        /// Unlike Unidade, the loaded group keeps any Repositorio it already has and only falls
        /// back to this item's repositorio when its own is null.
        /// </summary>
        public GrupoDeEstoqueBO GrupoDeEstoque
        {
            get
            {
                if (grupoDeEstoque != null) return grupoDeEstoque;

                grupoDeEstoque = repositorio.GruposDeEstoque.ConsultaGrupo(idGrupo);

                if (grupoDeEstoque == null)
                    throw new Exception(string.Format("Grupo de estoque {0} não encontrado!", idGrupo));

                grupoDeEstoque.Repositorio = grupoDeEstoque.Repositorio ?? repositorio;
                return grupoDeEstoque;
            }
        }

        /// <summary>
        /// Returns null when idCultura is null. When the id is set but the repository has no such
        /// culture, it throws instead of returning null, so a dangling id surfaces on first read.
        /// </summary>
        public CulturaBO Cultura
        {
            get
            {
                if (cultura != null) return cultura;
                if (idCultura == null) return null;
                
                cultura = repositorio.Culturas.Consulta(idCultura.Value);

                if (cultura == null) throw new Exception(string.Format("Cultura {0} não encontrada!", idCultura.Value));
                cultura.Repositorio = repositorio;
                
                return cultura;
            }
        }

        /// <summary>
        /// Built from IdTipo on every read and never cached. Changing IdTipo therefore takes effect
        /// immediately.
        /// </summary>
        public TipoDeEstoqueVOSpace Tipo => TipoDeEstoqueVOSpace.Tipo(IdTipo);

        public TipoSpedDeProdutoVOSpace TipoSped => TipoSpedDeProdutoVOSpace.Tipo(CodigoSped);

        /// <summary>
        /// Same lazy pattern as Cultura. The exception message does not carry the id, so the caller
        /// has to log idServicoISS to trace a missing service.
        /// </summary>
        public ServicoISSBO ServicoISS
        {
            get
            {
                if (servicoISS != null) return servicoISS;
                if (idServicoISS == null) return null;

                servicoISS = repositorio.ServicosISS.Consulta(idServicoISS.Value);
                if (servicoISS == null) throw new Exception("Serviço ISS não encontrado!");

                servicoISS.Repositorio = repositorio;
                return servicoISS;
            }
        }

        /// <summary>
        /// Keeps an existing Repositorio on the loaded category, like GrupoDeEstoque, rather than
        /// overwriting it as Unidade and Cultura do.
        /// </summary>
        public CategoriaDeRacaoBO CategoriaDeRacao
        {
            get
            {
                if (categoriaDeRacao != null) return categoriaDeRacao;
                if (idCategoriaDeRacao == null) return null;

                categoriaDeRacao = repositorio.CategoriasDeRacoes.ConsultaCategoria(idCategoriaDeRacao.Value);

                if (categoriaDeRacao == null) throw new Exception("Categoria de ração não encontrada!");

                categoriaDeRacao.Repositorio = categoriaDeRacao.Repositorio ?? repositorio;
                return categoriaDeRacao;
            }
        }

        /// <summary>
        /// Reading this calls the ServicoISS getter, which may query the repository and throw if
        /// IdServicoISS points to no service. With a service loaded the result is "00". With no
        /// service and CodigoNcm null the result is string.Empty. Otherwise it is Left(2) of
        /// CodigoNcm.
        /// </summary>
        public string CodigoGeneroSped => ServicoISS != null
            ? "00"
            : CodigoNcm == null ? string.Empty : CodigoNcm.Left(2);

        /// <summary>
        /// Compares the raw idTipo with the Id of MedicamentoVeterinario instead of building Tipo
        /// first.
        /// </summary>
        public bool IsMedicamento => idTipo == TipoDeEstoqueVOSpace.MedicamentoVeterinario.Id;

        /// <summary>
        /// The Original fields hold the baseline for the fiscal fields. Their setters announce the
        /// same Is...Changed flags as the current-value setters, since the flags depend on both
        /// sides.
        /// </summary>
        public string CodigoNcmOriginal
        {
            get => codigoNcmOriginal;
            set
            {
                if (string.Equals(codigoNcmOriginal, value, StringComparison.Ordinal)) return;
                codigoNcmOriginal = value;
                NotificaAlteracao(JsonPropertyNameSpace.IsCodigoNcmChanged);
                NotificaAlteracao(JsonPropertyNameSpace.IsChanged);
                NotificaAlteracao(JsonPropertyNameSpace.CodigoNcmOriginal);
            }
        }

        private string codigoNcmOriginal;

        public string GTINOriginal
        {
            get => gtinOriginal;
            set
            {
                if (string.Equals(gtinOriginal, value, StringComparison.Ordinal)) return;
                gtinOriginal = value;
                NotificaAlteracao(JsonPropertyNameSpace.IsGtinChanged);
                NotificaAlteracao(JsonPropertyNameSpace.IsChanged);
                NotificaAlteracao(JsonPropertyNameSpace.GTINOriginal);
            }
        }

        private string gtinOriginal;

        public string CodigoExcecaoIpiOriginal
        {
            get => codigoExcecaoIpiOriginal;
            set
            {
                if (string.Equals(codigoExcecaoIpiOriginal, value, StringComparison.Ordinal)) return;
                codigoExcecaoIpiOriginal = value;
                NotificaAlteracao(JsonPropertyNameSpace.IsCodigoExcecaoIpiChanged);
                NotificaAlteracao(JsonPropertyNameSpace.IsChanged);
                NotificaAlteracao(JsonPropertyNameSpace.CodigoExcecaoIpiOriginal);
            }
        }

        private string codigoExcecaoIpiOriginal;

        public string CestOriginal
        {
            get => cestOriginal;
            set
            {
                if (string.Equals(cestOriginal, value, StringComparison.Ordinal)) return;
                cestOriginal = value;
                NotificaAlteracao(JsonPropertyNameSpace.IsCestChanged);
                NotificaAlteracao(JsonPropertyNameSpace.IsChanged);
                NotificaAlteracao(JsonPropertyNameSpace.CestOriginal);
            }
        }

        private string cestOriginal;

        public string OrigemMercadoriaOriginal
        {
            get => origemMercadoriaOriginal;
            set
            {
                if (string.Equals(origemMercadoriaOriginal, value, StringComparison.Ordinal)) return;
                origemMercadoriaOriginal = value;
                NotificaAlteracao(JsonPropertyNameSpace.IsOrigemMercadoriaChanged);
                NotificaAlteracao(JsonPropertyNameSpace.IsChanged);
                NotificaAlteracao(JsonPropertyNameSpace.OrigemMercadoriaOriginal);
            }
        }

        private string origemMercadoriaOriginal;

        /// <summary>
        /// True as soon as any one of the five fiscal pairs differs. Each flag is recomputed on
        /// read, so nothing needs resetting; setting an Original equal to its current value clears
        /// that flag.
        /// </summary>
        public bool IsChanged => IsCodigoNcmChanged || 
                                 IsGtinChanged || 
                                 IsCodigoExcecaoIpiChanged ||
                                 IsCestChanged || 
                                 IsOrigemMercadoriaChanged;

        /// <summary>
        /// Ordinal string inequality: CodigoNcm "01" against CodigoNcmOriginal null gives true, and
        /// two nulls give false.
        /// </summary>
        public bool IsCodigoNcmChanged => CodigoNcm != CodigoNcmOriginal;
        public bool IsGtinChanged => GTIN != GTINOriginal;
        public bool IsCodigoExcecaoIpiChanged => CodigoExcecaoIpi != CodigoExcecaoIpiOriginal;
        public bool IsCestChanged => Cest != CestOriginal;
        public bool IsOrigemMercadoriaChanged => OrigemMercadoria != OrigemMercadoriaOriginal;

        /// <summary>
        /// Builds a record of a name change for the SPED item history without saving it. It returns
        /// null when the DTO name equals the stored Nome, so the result only means something if
        /// Atualiza has not yet copied the new name in.
        /// </summary>
        public AlteracaoItemSpedBO DetectaAlteracaoSped(ItemDeEstoqueDTO itemDTO)
        {
            // String == is ordinal, so a change in letter case alone yields a record. A null
            // itemDTO throws here.
            if (itemDTO.Nome == Nome) return null;
            
            // The default start is day 1 of the current month, used when neither an earlier change
            // nor an inclusion transaction is found.
            var dataInicial = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);

            // Sorted newest first, so First() below takes the most recent change by DataAlteracao.
            var ultimasAlteracoes = repositorio.AlteracoesItensSped.ListaAlteracoes(Id)
                .OrderByDescending(a => a.DataAlteracao)
                .ToList();
            
            // The new record starts where the latest one ended, so consecutive records chain
            // without gaps.
            if (ultimasAlteracoes.Any())
                dataInicial = ultimasAlteracoes.First().DataFinal;
            else
            {
                // With no previous change, the start falls back to the date of the inclusion
                // transaction, looked up with these literal keys and the item Id. .Date drops the
                // time of day.
                var transacaoInclusao =
                    repositorio.TransacoesRealizadas.Consulta("ITENS DE ESTOQUE", "INCLUSÃO", Id);
                if (transacaoInclusao != null) 
                    dataInicial = transacaoInclusao.DataEHora.Date;
            }
            
            // The record ends today and keeps the old name, truncated by Truncate(60), as
            // DescricaoAnterior.
            return new AlteracaoItemSpedBO {
                DataAlteracao = DateTime.Today, DataFinal = DateTime.Today, DataInicial = dataInicial,
                DescricaoAnterior = this.Nome.Truncate(60),
                IdItemDeEstoque = this.Id
            };
        }

        /// <summary>
        /// Copies a DTO onto this item. The scalar fields go through their setters, so only values
        /// that really change produce notifications. The child collections are then emptied through
        /// the Remove methods and refilled through the Adiciona methods, so every child is hooked
        /// to this item's events and stamped with this item's Id.
        /// </summary>
        public void Atualiza(ItemDeEstoqueDTO itemDTO)
        {
            AliquotaIcms = itemDTO.AliquotaIcms;
            Aplicacao = itemDTO.Aplicacao;
            Ativo = itemDTO.Ativo;
            Cest = itemDTO.Cest;
            Codigo = itemDTO.Codigo;
            CodigoExcecaoIpi = itemDTO.CodigoExcecaoIpi;
            CodigoNcm = itemDTO.CodigoNcm;
            CodigoSped = itemDTO.CodigoSped;
            ControlarEstoquePorLote = itemDTO.ControlarEstoquePorLote;
            DeduzirDescontos = itemDTO.DeduzirDescontos;
            ExigeRequisicao = itemDTO.ExigeRequisicao;
            EstoqueMinimo = itemDTO.EstoqueMinimo;
            GTIN = itemDTO.GTIN;
            // The DTO carries a whole category object. Only its Id is kept, and a missing category
            // becomes a null id.
            IdCategoriaDeRacao = itemDTO.CategoriaDeRacao?.Id;
            IdClasseDeIngrediente = itemDTO.IdClasseDeIngrediente;
            IdCultura = itemDTO.IdCultura;
            // Each id assignment that changes a value also clears the matching cached object, so
            // later reads reflect the DTO.
            IdGrupo = itemDTO.IdGrupo;
            IdServicoISS = itemDTO.IdServicoISS;
            IdTipo = itemDTO.IdTipo;
            IdUnidade = itemDTO.IdUnidade;
            IdUnidadeDeMedidaTributavel = itemDTO.IdUnidadeDeMedidaTributavel;
            IsIncideIS = itemDTO.IsIncideIS;
            Nome = itemDTO.Nome;
            OrigemMercadoria = itemDTO.OrigemMercadoria;
            PesagemHabilitada = itemDTO.PesagemHabilitada;
            PesagemObrigatoria = itemDTO.PesagemObrigatoria;
            PrecoReferenciaDescontoFrete = itemDTO.PrecoReferenciaDescontoFrete;
            ReferenciaAlternativa = itemDTO.ReferenciaAlternativa;
            TimeStamp = itemDTO.TimeStamp;
            
            // Builds a new InfoCombustivelBO from the DTO each time, or sets null when the DTO has
            // none.
            InfoCombustivel = itemDTO.InfoCombustivel == null
                ? null
                : new InfoCombustivelBO {
                    AliquotaIcmsAdRem = itemDTO.InfoCombustivel.AliquotaIcmsAdRem,
                    CodigoAnp = itemDTO.InfoCombustivel.CodigoAnp,
                    CodigoNuntec = itemDTO.InfoCombustivel.CodigoNuntec,
                    NomeAnp = itemDTO.InfoCombustivel.NomeAnp
                };

            // A non-null InfoInsumo gets new empty lists. AdicionaPrincipioAtivo and
            // AdicionaIndicacaoDeUso add straight into them and would throw on a null list.
            InfoInsumo = itemDTO.InfoInsumo == null
                ? null
                : new InfoInsumoBO {
                    PrincipiosAtivos = new List<PrincipioAtivoBO>(),
                    IndicacoesDeUso = new List<IndicacaoDeUsoBO>()
                };

            #region Princípios ativos
            // Runs after InfoInsumo was replaced just above, so it works on the lists that
            // assignment left in place.
            RemovePrincipiosAtivos();
            // The loop runs only when the DTO has an InfoInsumo with principles. In that case
            // InfoInsumo was created above from the same DTO, so the target list exists.
            if (itemDTO.InfoInsumo?.PrincipiosAtivos != null)
            {
                foreach (var principioDTO in itemDTO.InfoInsumo.PrincipiosAtivos)
                {
                    // The IdItemDeEstoque copied from the DTO is overwritten inside
                    // AdicionaPrincipioAtivo with this item's Id.
                    var princAtivo = new PrincipioAtivoBO
                    {
                        Concentracao = principioDTO.Concentracao,
                        Id = principioDTO.Id,
                        IdItemDeEstoque = principioDTO.IdItemDeEstoque,                    
                        Nome = principioDTO.Nome
                    };
                    // Adding through the helper also hooks the new object to PropertyChanged, so
                    // it follows later Id and Repositorio changes of this item.
                    AdicionaPrincipioAtivo(princAtivo);
                }
            }
            #endregion

            #region Indicações de uso
            // Same clear-and-refill sequence as the principles, against the IndicacoesDeUso list
            // of the current InfoInsumo.
            RemoveIndicacoesDeUso();
            if (itemDTO.InfoInsumo?.IndicacoesDeUso != null)
            {
                foreach (var indicacaoDTO in itemDTO.InfoInsumo.IndicacoesDeUso)
                {
                    // Every field of the indication is copied from the DTO. IdItemDeEstoque is
                    // then replaced by this item's Id in AdicionaIndicacaoDeUso.
                    var indicUso = new IndicacaoDeUsoBO
                    {
                        Carencia = indicacaoDTO.Carencia,
                        Id = indicacaoDTO.Id,
                        IdCultura = indicacaoDTO.IdCultura,
                        IdItemDeEstoque = indicacaoDTO.IdItemDeEstoque,
                        IntervaloEntreAplicacoes = indicacaoDTO.IntervaloEntreAplicacoes,
                        MaiorDose = indicacaoDTO.MaiorDose,
                        MenorDose = indicacaoDTO.MenorDose,
                        MaximoDeAplicacoes = indicacaoDTO.MaximoDeAplicacoes,
                        NomeCientificoDoAlvoBiologico = indicacaoDTO.NomeCientificoDoAlvoBiologico,
                        NomeComumDoAlvoBiologico = indicacaoDTO.NomeComumDoAlvoBiologico,
                        UnidadeDeDosagem = indicacaoDTO.UnidadeDeDosagem,
                        VolumeDeCalda = indicacaoDTO.VolumeDeCalda
                    };
                    AdicionaIndicacaoDeUso(indicUso);
                }
            }
            #endregion

            #region Granjas consumidoras
            
            // The current list is emptied in place rather than replaced. When the DTO has no
            // granjas, GranjasConsumidoras stays as an empty list, not null.
            RemoveGranjasConsumidoras();
            if (itemDTO.GranjasConsumidoras != null)
            {
                foreach (var granjaDTO in itemDTO.GranjasConsumidoras)
                {
                    // A new GranjaConsumidoraBO is created for each DTO entry. Its IdItemDeEstoque
                    // is reset to this item's Id when it is added.
                    var granjaConsumidora = new GranjaConsumidoraBO {
                        Id = granjaDTO.Id,
                        IdGranja = granjaDTO.IdGranja,
                        IdItemDeEstoque = granjaDTO.IdItemDeEstoque
                    };
                    AdicionaGranjaConsumidora(granjaConsumidora);
                }
            }

            #endregion

            // A DTO without nutrients clears Nutrientes. The early return skips nothing, since
            // nutrients are the last step.
            if (itemDTO.Nutrientes == null)
            {
                Nutrientes = null;
                return;
            }
            
            // The existing NutrientesBO is reused when present. Its setters then notify only the
            // percentages that actually change, instead of a new object replacing everything.
            if (Nutrientes == null) Nutrientes = new NutrientesBO();
            var nut = Nutrientes;
            nut.Id = itemDTO.Nutrientes.Id;
            nut.IdItemDeEstoque = itemDTO.Nutrientes.IdItemDeEstoque;
            nut.PercN = itemDTO.Nutrientes.PercN;
            nut.PercP = itemDTO.Nutrientes.PercP;
            nut.PercK = itemDTO.Nutrientes.PercK;
            nut.PercCa = itemDTO.Nutrientes.PercCa;
            nut.PercMg = itemDTO.Nutrientes.PercMg;
            nut.PercS = itemDTO.Nutrientes.PercS;
            nut.PercB = itemDTO.Nutrientes.PercB;
            nut.PercZn = itemDTO.Nutrientes.PercZn;
            nut.PercFe = itemDTO.Nutrientes.PercFe;
            nut.PercCu = itemDTO.Nutrientes.PercCu;
            nut.PercMn = itemDTO.Nutrientes.PercMn;
            nut.PercMo = itemDTO.Nutrientes.PercMo;
            nut.PercCo = itemDTO.Nutrientes.PercCo;
            nut.PercMo1 = itemDTO.Nutrientes.PercMo1;
            nut.PercC = itemDTO.Nutrientes.PercC;
            nut.PercCn = itemDTO.Nutrientes.PercCn;
            nut.PercNa = itemDTO.Nutrientes.PercNa;
            nut.PercCOT = itemDTO.Nutrientes.PercCOT;
            nut.PercP2O = itemDTO.Nutrientes.PercP2O;
            nut.PercSi = itemDTO.Nutrientes.PercSi;
            nut.PercP2O5 = itemDTO.Nutrientes.PercP2O5;
            nut.PercEHT = itemDTO.Nutrientes.PercEHT;
            nut.PercAh = itemDTO.Nutrientes.PercAh;
            nut.PercAf = itemDTO.Nutrientes.PercAf;
            nut.PercCaO = itemDTO.Nutrientes.PercCaO;
            nut.PercK2O = itemDTO.Nutrientes.PercK2O;
            nut.PercMa = itemDTO.Nutrientes.PercMa;
            nut.PercSO4 = itemDTO.Nutrientes.PercSO4;
            nut.PercMgO = itemDTO.Nutrientes.PercMgO;
            nut.PercIS = itemDTO.Nutrientes.PercIS;
        }

        #region Princípios ativos
        /// <summary>
        /// Requires InfoInsumo and its PrincipiosAtivos list to be non-null, or the Add throws. The
        /// added object gets this item's repositorio and Id, and its handler is attached so later
        /// Id or Repositorio changes reach it.
        /// </summary>
        public void AdicionaPrincipioAtivo(PrincipioAtivoBO principioAtivo)
        {
            InfoInsumo.PrincipiosAtivos.Add(principioAtivo);
            principioAtivo.Repositorio = repositorio;
            principioAtivo.IdItemDeEstoque = Id;
            PropertyChanged += principioAtivo.ItemDeEstoqueChanged;
        }

        /// <summary>
        /// Calls AdicionaPrincipioAtivo for each element in order. An empty sequence does nothing,
        /// and a null sequence throws.
        /// </summary>
        public void AdicionaPrincipiosAtivos(IEnumerable<PrincipioAtivoBO> principiosAtivos)
        {
            foreach (var princAtivo in principiosAtivos) AdicionaPrincipioAtivo(princAtivo);
        }

        /// <summary>
        /// Detaches the handler before removing the object from the list. Removing an object that
        /// is not in the list leaves the list unchanged.
        /// </summary>
        public void RemovePrincipioAtivo(PrincipioAtivoBO principioAtivo)
        {
            PropertyChanged -= principioAtivo.ItemDeEstoqueChanged;
            InfoInsumo.PrincipiosAtivos.Remove(principioAtivo);
        }

        /// <summary>
        /// Returns quietly when there is no InfoInsumo or list. ToList takes a snapshot because
        /// RemovePrincipioAtivo changes the list; looping over the live list would throw as soon as
        /// it changes.
        /// </summary>
        public void RemovePrincipiosAtivos()
        {
            if (InfoInsumo?.PrincipiosAtivos == null) return;
            
            foreach (var princAtivo in InfoInsumo.PrincipiosAtivos.ToList())
                RemovePrincipioAtivo(princAtivo);
        }
        #endregion

        #region Indicações de uso
        /// <summary>
        /// Same contract as AdicionaPrincipioAtivo: InfoInsumo and IndicacoesDeUso must already
        /// exist. The indication gets the repositorio, this Id and the change handler.
        /// </summary>
        public void AdicionaIndicacaoDeUso(IndicacaoDeUsoBO indicacaoDeUso)
        {
            InfoInsumo.IndicacoesDeUso.Add(indicacaoDeUso);
            indicacaoDeUso.Repositorio = repositorio;
            indicacaoDeUso.IdItemDeEstoque = Id;
            PropertyChanged += indicacaoDeUso.ItemDeEstoqueChanged;
        }

        /// <summary>
        /// Adds each indication through the single-item method so each one is hooked and stamped.
        /// </summary>
        public void AdicionaIndicacoesDeUso(IEnumerable<IndicacaoDeUsoBO> indicacoesDeUso)
        {
            foreach (var itemUso in indicacoesDeUso) AdicionaIndicacaoDeUso(itemUso);
        }

        /// <summary>
        /// Unhooks first, then removes. An indication that is not in the list only loses its
        /// subscription.
        /// </summary>
        public void RemoveIndicacaoDeUso(IndicacaoDeUsoBO indicacaoDeUso)
        {
            PropertyChanged -= indicacaoDeUso.ItemDeEstoqueChanged;
            InfoInsumo.IndicacoesDeUso.Remove(indicacaoDeUso);
        }

        /// <summary>
        /// Iterates over a snapshot so removal does not change the list being enumerated. A missing
        /// InfoInsumo or list makes this a no-op.
        /// </summary>
        public void RemoveIndicacoesDeUso()
        {
            if (InfoInsumo?.IndicacoesDeUso == null) return;
            
            foreach (var indicacaoDeUso in InfoInsumo.IndicacoesDeUso.ToList())
                RemoveIndicacaoDeUso(indicacaoDeUso);
        }
        #endregion
        
        #region Granjas consumidoras

        /// <summary>
        /// Unlike the insumo lists, this one is created on demand, through the setter, which also
        /// notifies GranjasConsumidoras. The granja then gets the repositorio, this Id and the
        /// change handler.
        /// </summary>
        public void AdicionaGranjaConsumidora(GranjaConsumidoraBO granjaConsumidora)
        {
            if (GranjasConsumidoras == null)
                GranjasConsumidoras = new List<GranjaConsumidoraBO>();
            
            GranjasConsumidoras.Add(granjaConsumidora);
            granjaConsumidora.Repositorio = repositorio;
            granjaConsumidora.IdItemDeEstoque = Id;
            PropertyChanged += granjaConsumidora.ItemDeEstoqueChanged;
        }

        /// <summary>
        /// Each element goes through AdicionaGranjaConsumidora, so the list is created on first use
        /// if needed.
        /// </summary>
        public void AdicionaGranjasConsumidoras(IEnumerable<GranjaConsumidoraBO> granjasConsumidoras)
        {
            foreach (var consumidora in granjasConsumidoras) AdicionaGranjaConsumidora(consumidora);
        }

        /// <summary>
        /// The handler is detached even when the list is null, so a granja never keeps listening
        /// after removal.
        /// </summary>
        public void RemoveGranjaConsumidora(GranjaConsumidoraBO granjaConsumidora)
        {
            PropertyChanged -= granjaConsumidora.ItemDeEstoqueChanged;
            if (GranjasConsumidoras == null) return;
            GranjasConsumidoras.Remove(granjaConsumidora);
        }

        /// <summary>
        /// Snapshot with ToList because each removal shrinks GranjasConsumidoras. The list object
        /// itself remains, now empty.
        /// </summary>
        public void RemoveGranjasConsumidoras()
        {
            if (GranjasConsumidoras == null) return;
            
            foreach (var granja in GranjasConsumidoras.ToList())
                RemoveGranjaConsumidora(granja);
        }
        #endregion

        /// <summary>
        /// Fuel data attached to an item. It follows the same notify-on-change setter pattern as
        /// the outer class.
        /// </summary>
        public class InfoCombustivelBO : BasicBO
        {
            public string CodigoAnp
            {
                get => codigoAnp;
                set
                {
                    if (string.Equals(codigoAnp, value, StringComparison.Ordinal)) return;
                    codigoAnp = value;
                    NotificaAlteracao(JsonPropertyNameSpace.CodigoAnp);
                }
            }

            private string codigoAnp;

            public string NomeAnp
            {
                get => nomeAnp;
                set
                {
                    if (string.Equals(nomeAnp, value, StringComparison.Ordinal)) return;
                    nomeAnp = value;
                    NotificaAlteracao(JsonPropertyNameSpace.NomeAnp);
                }
            }

            private string nomeAnp;

            public decimal AliquotaIcmsAdRem
            {
                get => aliquotaIcmsAdRem;
                set
                {
                    // Value comparison, so setting 0.10 over 0.1 returns early without notifying.
                    if (decimal.Equals(aliquotaIcmsAdRem, value)) return;
                    aliquotaIcmsAdRem = value;
                    NotificaAlteracao(JsonPropertyNameSpace.AliquotaIcmsAdRem);
                }
            }

            private decimal aliquotaIcmsAdRem;

            public int? CodigoNuntec
            {
                get => codigoNuntec;
                set
                {
                    if (codigoNuntec == value) return;
                    codigoNuntec = value;
                    NotificaAlteracao(JsonPropertyNameSpace.CodigoNuntec);
                }
            }

            private int? codigoNuntec;
        }

        /// <summary>
        /// Holds the two insumo child lists. Both start null, so code that adds through
        /// ItemDeEstoqueBO needs them assigned first, as Atualiza does.
        /// </summary>
        public class InfoInsumoBO : BasicBO
        {
            public List<PrincipioAtivoBO> PrincipiosAtivos
            {
                get => principiosAtivos;
                set
                {
                    // Reference comparison, as for any List: a new list with the same contents
                    // still notifies.
                    if (Equals(principiosAtivos, value)) return;
                    principiosAtivos = value;
                    NotificaAlteracao(JsonPropertyNameSpace.PrincipiosAtivos);
                }
            }

            private List<PrincipioAtivoBO> principiosAtivos;

            public List<IndicacaoDeUsoBO> IndicacoesDeUso
            {
                get => indicacoesDeUso;
                set
                {
                    if (Equals(indicacoesDeUso, value)) return;
                    indicacoesDeUso = value;
                    NotificaAlteracao(JsonPropertyNameSpace.IndicacoesDeUso);
                }
            }

            private List<IndicacaoDeUsoBO> indicacoesDeUso;
        }

        /// <summary>
        /// One active principle of an insumo. It keeps its own copy of the owning item's Id, which
        /// ItemDeEstoqueChanged refreshes.
        /// </summary>
        public class PrincipioAtivoBO : BasicBO
        {
            public int IdItemDeEstoque
            {
                get => idItemDeEstoque;
                set
                {
                    if (idItemDeEstoque == value) return;
                    idItemDeEstoque = value;
                    NotificaAlteracao(JsonPropertyNameSpace.IdItemDeEstoque);
                }
            }

            private int idItemDeEstoque;

            public string Nome
            {
                get => nome;
                set
                {
                    if (string.Equals(nome, value, StringComparison.Ordinal)) return;
                    nome = value;
                    NotificaAlteracao(JsonPropertyNameSpace.Nome);
                }
            }

            private string nome;

            public string Concentracao
            {
                get => concentracao;
                set
                {
                    if (string.Equals(concentracao, value, StringComparison.Ordinal)) return;
                    concentracao = value;
                    NotificaAlteracao(JsonPropertyNameSpace.Concentracao);
                }
            }

            private string concentracao;

            /// <summary>
            /// Reacts only to the names "Id" and "Repositorio" and ignores all others. The sender
            /// is cast with as, so a sender that is not an ItemDeEstoqueBO gives null and throws on
            /// access. Repositorio is written to the field directly, without a notification.
            /// </summary>
            public void ItemDeEstoqueChanged(object sender, PropertyChangedEventArgs e)
            {
                switch (e.PropertyName)
                {
                    case "Id": IdItemDeEstoque = (sender as ItemDeEstoqueBO).Id; break;
                    case "Repositorio": repositorio = (sender as ItemDeEstoqueBO).Repositorio; break;
                }
            }
        }

        /// <summary>
        /// One recommended use of an insumo (target, doses, limits, withholding time), linked to
        /// the owning item by IdItemDeEstoque.
        /// </summary>
        public class IndicacaoDeUsoBO : BasicBO
        {
            public int IdItemDeEstoque
            {
                get => idItemDeEstoque;
                set
                {
                    if (idItemDeEstoque == value) return;
                    idItemDeEstoque = value;
                    NotificaAlteracao(JsonPropertyNameSpace.IdItemDeEstoque);
                }
            }

            private int idItemDeEstoque;

            public int IdCultura
            {
                get => idCultura;
                set
                {
                    if (idCultura == value) return;
                    idCultura = value;
                    NotificaAlteracao(JsonPropertyNameSpace.IdCultura);
                }
            }

            private int idCultura;

            public string NomeComumDoAlvoBiologico
            {
                get => nomeComumDoAlvoBiologico;
                set
                {
                    if (string.Equals(nomeComumDoAlvoBiologico, value, StringComparison.Ordinal)) return;
                    nomeComumDoAlvoBiologico = value;
                    NotificaAlteracao(JsonPropertyNameSpace.NomeComumDoAlvoBiologico);
                }
            }

            private string nomeComumDoAlvoBiologico;

            public string NomeCientificoDoAlvoBiologico
            {
                get => nomeCientificoDoAlvoBiologico;
                set
                {
                    if (string.Equals(nomeCientificoDoAlvoBiologico, value, StringComparison.Ordinal)) return;
                    nomeCientificoDoAlvoBiologico = value;
                    NotificaAlteracao(JsonPropertyNameSpace.NomeCientificoDoAlvoBiologico);
                }
            }

            private string nomeCientificoDoAlvoBiologico;

            /// <summary>
            /// MenorDose and MaiorDose are stored as given. Nothing here checks that the lower dose
            /// does not exceed the higher one.
            /// </summary>
            public decimal? MenorDose
            {
                get => menorDose;
                set
                {
                    if (menorDose == value) return;
                    menorDose = value;
                    NotificaAlteracao(JsonPropertyNameSpace.MenorDose);
                }
            }

            private decimal? menorDose;

            public decimal? MaiorDose
            {
                get => maiorDose;
                set
                {
                    if (maiorDose == value) return;
                    maiorDose = value;
                    NotificaAlteracao(JsonPropertyNameSpace.MaiorDose);
                }
            }

            private decimal? maiorDose;

            public int? UnidadeDeDosagem
            {
                get => unidadeDeDosagem;
                set
                {
                    if (unidadeDeDosagem == value) return;
                    unidadeDeDosagem = value;
                    NotificaAlteracao(JsonPropertyNameSpace.UnidadeDeDosagem);
                }
            }

            private int? unidadeDeDosagem;

            public int? VolumeDeCalda
            {
                get => volumeDeCalda;
                set
                {
                    if (volumeDeCalda == value) return;
                    volumeDeCalda = value;
                    NotificaAlteracao(JsonPropertyNameSpace.VolumeDeCalda);
                }
            }

            private int? volumeDeCalda;

            public int? MaximoDeAplicacoes
            {
                get => maximoDeAplicacoes;
                set
                {
                    if (maximoDeAplicacoes == value) return;
                    maximoDeAplicacoes = value;
                    NotificaAlteracao(JsonPropertyNameSpace.MaximoDeAplicacoes);
                }
            }

            private int? maximoDeAplicacoes;

            public int? IntervaloEntreAplicacoes
            {
                get => intervaloEntreAplicacoes;
                set
                {
                    if (intervaloEntreAplicacoes == value) return;
                    intervaloEntreAplicacoes = value;
                    NotificaAlteracao(JsonPropertyNameSpace.IntervaloEntreAplicacoes);
                }
            }

            private int? intervaloEntreAplicacoes;

            public int? Carencia
            {
                get => carencia;
                set
                {
                    if (carencia == value) return;
                    carencia = value;
                    NotificaAlteracao(JsonPropertyNameSpace.Carencia);
                }
            }

            private int? carencia;

            /// <summary>
            /// Same handler as in PrincipioAtivoBO: it copies the parent's Id or repositorio when
            /// those names are announced.
            /// </summary>
            public void ItemDeEstoqueChanged(object sender, PropertyChangedEventArgs e)
            {
                switch (e.PropertyName)
                {
                    case "Id": IdItemDeEstoque = (sender as ItemDeEstoqueBO).Id; break;
                    case "Repositorio": repositorio = (sender as ItemDeEstoqueBO).Repositorio; break;
                }
            }
        }

        /// <summary>
        /// Links the item to one granja. Atualiza rebuilds all of these from the DTO each time.
        /// </summary>
        public class GranjaConsumidoraBO : BasicBO
        {
            public int IdItemDeEstoque
            {
                get => idItemDeEstoque;
                set
                {
                    if (idItemDeEstoque == value) return;
                    idItemDeEstoque = value;
                    NotificaAlteracao(JsonPropertyNameSpace.IdItemDeEstoque);
                }
            }

            private int idItemDeEstoque;

            public int IdGranja
            {
                get => idGranja;
                set
                {
                    if (idGranja == value) return;
                    idGranja = value;
                    NotificaAlteracao(JsonPropertyNameSpace.IdGranja);
                }
            }

            private int idGranja;

            /// <summary>
            /// Keeps IdItemDeEstoque and repositorio in step with the owning item after
            /// AdicionaGranjaConsumidora hooks it up.
            /// </summary>
            public void ItemDeEstoqueChanged(object sender, PropertyChangedEventArgs e)
            {
                switch (e.PropertyName)
                {
                    case "Id": IdItemDeEstoque = (sender as ItemDeEstoqueBO).Id; break;
                    case "Repositorio": repositorio = (sender as ItemDeEstoqueBO).Repositorio; break;
                }
            }
        }

        /// <summary>
        /// Nutrient percentages of the item. Each is a non-nullable decimal compared with
        /// decimal.Equals, so setting 2.0 over 2.00 is ignored.
        /// </summary>
        public class NutrientesBO : BasicBO
        {
            public int IdItemDeEstoque
            {
                get => idItemDeEstoque;
                set
                {
                    if (idItemDeEstoque == value) return;
                    idItemDeEstoque = value;
                    NotificaAlteracao(JsonPropertyNameSpace.IdItemDeEstoque);
                }
            }

            private int idItemDeEstoque;

            public decimal PercN
            {
                get => percN;
                set
                {
                    if (decimal.Equals(percN, value)) return;
                    percN = value;
                    NotificaAlteracao(JsonPropertyNameSpace.PercN);
                }
            }

            private decimal percN;

            public decimal PercP
            {
                get => percP;
                set
                {
                    if (decimal.Equals(percP, value)) return;
                    percP = value;
                    NotificaAlteracao(JsonPropertyNameSpace.PercP);
                }
            }

            private decimal percP;

            public decimal PercK
            {
                get => percK;
                set
                {
                    if (decimal.Equals(percK, value)) return;
                    percK = value;
                    NotificaAlteracao(JsonPropertyNameSpace.PercK);
                }
            }

            private decimal percK;

            public decimal PercCa
            {
                get => percCa;
                set
                {
                    if (decimal.Equals(percCa, value)) return;
                    percCa = value;
                    NotificaAlteracao(JsonPropertyNameSpace.PercCa);
                }
            }

            private decimal percCa;

            public decimal PercMg
            {
                get => percMg;
                set
                {
                    if (decimal.Equals(percMg, value)) return;
                    percMg = value;
                    NotificaAlteracao(JsonPropertyNameSpace.PercMg);
                }
            }

            private decimal percMg;

            public decimal PercS
            {
                get => percS;
                set
                {
                    if (decimal.Equals(percS, value)) return;
                    percS = value;
                    NotificaAlteracao(JsonPropertyNameSpace.PercS);
                }
            }

            private decimal percS;

            public decimal PercB
            {
                get => percB;
                set
                {
                    if (decimal.Equals(percB, value)) return;
                    percB = value;
                    NotificaAlteracao(JsonPropertyNameSpace.PercB);
                }
            }

            private decimal percB;

            public decimal PercZn
            {
                get => percZn;
                set
                {
                    if (decimal.Equals(percZn, value)) return;
                    percZn = value;
                    NotificaAlteracao(JsonPropertyNameSpace.PercZn);
                }
            }

            private decimal percZn;

            public decimal PercFe
            {
                get => percFe;
                set
                {
                    if (decimal.Equals(percFe, value)) return;
                    percFe = value;
                    NotificaAlteracao(JsonPropertyNameSpace.PercFe);
                }
            }

            private decimal percFe;

            public decimal PercCu
            {
                get => percCu;
                set
                {
                    if (decimal.Equals(percCu, value)) return;
                    percCu = value;
                    NotificaAlteracao(JsonPropertyNameSpace.PercCu);
                }
            }

            private decimal percCu;

            public decimal PercMn
            {
                get => percMn;
                set
                {
                    if (decimal.Equals(percMn, value)) return;
                    percMn = value;
                    NotificaAlteracao(JsonPropertyNameSpace.PercMn);
                }
            }

            private decimal percMn;

            public decimal PercMo
            {
                get => percMo;
                set
                {
                    if (decimal.Equals(percMo, value)) return;
                    percMo = value;
                    NotificaAlteracao(JsonPropertyNameSpace.PercMo);
                }
            }

            private decimal percMo;

            public decimal PercCo
            {
                get => percCo;
                set
                {
                    if (decimal.Equals(percCo, value)) return;
                    percCo = value;
                    NotificaAlteracao(JsonPropertyNameSpace.PercCo);
                }
            }

            private decimal percCo;

            public decimal PercMo1
            {
                get => percMo1;
                set
                {
                    if (decimal.Equals(percMo1, value)) return;
                    percMo1 = value;
                    NotificaAlteracao(JsonPropertyNameSpace.PercMo1);
                }
            }

            private decimal percMo1;

            public decimal PercC
            {
                get => percC;
                set
                {
                    if (decimal.Equals(percC, value)) return;
                    percC = value;
                    NotificaAlteracao(JsonPropertyNameSpace.PercC);
                }
            }

            private decimal percC;

            public decimal PercCn
            {
                get => percCn;
                set
                {
                    if (decimal.Equals(percCn, value)) return;
                    percCn = value;
                    NotificaAlteracao(JsonPropertyNameSpace.PercCn);
                }
            }

            private decimal percCn;

            public decimal PercNa
            {
                get => percNa;
                set
                {
                    if (decimal.Equals(percNa, value)) return;
                    percNa = value;
                    NotificaAlteracao(JsonPropertyNameSpace.PercNa);
                }
            }

            private decimal percNa;

            public decimal PercCOT
            {
                get => percCOT;
                set
                {
                    if (decimal.Equals(percCOT, value)) return;
                    percCOT = value;
                    NotificaAlteracao(JsonPropertyNameSpace.PercCOT);
                }
            }

            private decimal percCOT;

            public decimal PercP2O
            {
                get => percP2O;
                set
                {
                    if (decimal.Equals(percP2O, value)) return;
                    percP2O = value;
                    NotificaAlteracao(JsonPropertyNameSpace.PercP2O);
                }
            }

            private decimal percP2O;

            public decimal PercSi
            {
                get => percSi;
                set
                {
                    if (decimal.Equals(percSi, value)) return;
                    percSi = value;
                    NotificaAlteracao(JsonPropertyNameSpace.PercSi);
                }
            }

            private decimal percSi;

            public decimal PercP2O5
            {
                get => percP2O5;
                set
                {
                    if (decimal.Equals(percP2O5, value)) return;
                    percP2O5 = value;
                    NotificaAlteracao(JsonPropertyNameSpace.PercP2O5);
                }
            }

            private decimal percP2O5;

            public decimal PercEHT
            {
                get => percEHT;
                set
                {
                    if (decimal.Equals(percEHT, value)) return;
                    percEHT = value;
                    NotificaAlteracao(JsonPropertyNameSpace.PercEHT);
                }
            }

            private decimal percEHT;

            public decimal PercAh
            {
                get => percAh;
                set
                {
                    if (decimal.Equals(percAh, value)) return;
                    percAh = value;
                    NotificaAlteracao(JsonPropertyNameSpace.PercAh);
                }
            }

            private decimal percAh;

            public decimal PercAf
            {
                get => percAf;
                set
                {
                    if (decimal.Equals(percAf, value)) return;
                    percAf = value;
                    NotificaAlteracao(JsonPropertyNameSpace.PercAf);
                }
            }

            private decimal percAf;

            public decimal PercCaO
            {
                get => percCaO;
                set
                {
                    if (decimal.Equals(percCaO, value)) return;
                    percCaO = value;
                    NotificaAlteracao(JsonPropertyNameSpace.PercCaO);
                }
            }

            private decimal percCaO;

            public decimal PercK2O
            {
                get => percK2O;
                set
                {
                    if (decimal.Equals(percK2O, value)) return;
                    percK2O = value;
                    NotificaAlteracao(JsonPropertyNameSpace.PercK2O);
                }
            }

            private decimal percK2O;

            public decimal PercMa
            {
                get => percMa;
                set
                {
                    if (decimal.Equals(percMa, value)) return;
                    percMa = value;
                    NotificaAlteracao(JsonPropertyNameSpace.PercMa);
                }
            }

            private decimal percMa;

            public decimal PercSO4
            {
                get => percSO4;
                set
                {
                    if (decimal.Equals(percSO4, value)) return;
                    percSO4 = value;
                    NotificaAlteracao(JsonPropertyNameSpace.PercSO4);
                }
            }

            private decimal percSO4;

            public decimal PercMgO
            {
                get => percMgO;
                set
                {
                    if (decimal.Equals(percMgO, value)) return;
                    percMgO = value;
                    NotificaAlteracao(JsonPropertyNameSpace.PercMgO);
                }
            }

            private decimal percMgO;

            public decimal PercIS
            {
                get => percIS;
                set
                {
                    if (decimal.Equals(percIS, value)) return;
                    percIS = value;
                    NotificaAlteracao(JsonPropertyNameSpace.PercIS);
                }
            }

            private decimal percIS;

            /// <summary>
            /// Atualiza does not attach this handler, so unless it is hooked up some other way,
            /// Nutrientes keeps the IdItemDeEstoque copied from the DTO.
            /// </summary>
            public void ItemDeEstoqueChanged(object sender, PropertyChangedEventArgs e)
            {
                switch (e.PropertyName)
                {
                    case "Id": IdItemDeEstoque = (sender as ItemDeEstoqueBO).Id; break;
                    case "Repositorio": repositorio = (sender as ItemDeEstoqueBO).Repositorio; break;
                }
            }
        }
    }
}
