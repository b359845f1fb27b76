/*
 * Models a CTe as a tree of domain objects. The CTeBO root holds the tax values, the parties and
 * the status, and nested objects hold the identification, cargo quantities, value components,
 * referenced NF and NF-e documents with their transport units, billing, and IBS/CBS data. Atualiza
 * copies a CTeDTO into this tree, reusing any child whose nonzero Id matches a DTO item. Children
 * are attached through Adiciona methods, which give each one the parent's repository and subscribe
 * its handler to the parent's PropertyChanged event, so later "Id" and "Repositorio" notifications
 * reach it; the Remove methods undo that subscription. The Registra methods move SituacaoCTe
 * between status strings, and Contabiliza builds a balanced accounting entry from the service
 * value.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using PropertyChanged;

namespace Domain.Vendas
{
    /// <summary>
    /// Root of the tree. Related records are loaded through the inherited repositorio field and
    /// cached in the private fields below. The child lists live inside Carga, Documentos and
    /// Cobranca, so those objects must be assigned before any Adiciona, Remove or Atualiza call
    /// reaches them.
    /// </summary>
    public class CTeBO : BasicBO
    {
        private int idInscricaoEstadual;
        /// <summary>
        /// Cache for InscricaoEstadual; the IdInscricaoEstadual setter clears it whenever the id
        /// actually changes.
        /// </summary>
        private InscricaoEstadualBO inscricaoEstadual;
        /// <summary>
        /// Cache for Cliente, filled on first read and never reset in this class, so later changes
        /// to TipoDeTomador or the party ids do not reload it.
        /// </summary>
        private Financeiro.ClienteFornecedorBO cliente;

        public IdentificacaoBO Identificacao { get; set; }
        public int IdEmpresa { get; set; }
        /// <summary>
        /// Assigning the current id does nothing; a different id drops the cached InscricaoEstadual
        /// so the next read queries the repository again.
        /// </summary>
        public int IdInscricaoEstadual { get => idInscricaoEstadual; set { if (idInscricaoEstadual == value) { return; } idInscricaoEstadual = value; inscricaoEstadual = null; } }
        /// <summary>
        /// Chooses which party IdCliente returns: 0 remetente, 1 expedidor, 2 recebedor, 3
        /// destinatario, and any other value the explicit IdTomador.
        /// </summary>
        public int TipoDeTomador { get; set; }
        /// <summary>
        /// Read by IdCliente only when TipoDeTomador is outside 0 to 3; Atualiza leaves it null
        /// when the DTO has no Tomador.
        /// </summary>
        public int? IdTomador { get; set; }
        public int IdRemetente { get; set; }
        /// <summary>
        /// Optional parties; Atualiza sets them to null when the DTO has no Expedidor or Recebedor,
        /// and IdCliente then fails if TipoDeTomador points at them.
        /// </summary>
        public int? IdExpedidor { get; set; }
        public int? IdRecebedor { get; set; }
        public int IdDestinatario { get; set; }
        public int IdMunicipioInicio { get; set; }
        public int IdMunicipioFim { get; set; }
        public int? IdMDFe { get; set; }
        /// <summary>
        /// Amount that Contabiliza posts to both the debit side and the credit side of the entry.
        /// </summary>
        public decimal ValorTotalPrestacaoServico { get; set; }
        public decimal ValorAReceber { get; set; }
        public string CstIcms { get; set; }
        public decimal ValorBcIcms { get; set; }
        public decimal AliquotaIcms { get; set; }
        public decimal ValorIcms { get; set; }
        public decimal PercReducaoBcIcms { get; set; }
        public decimal ValorBcIcmsStRetido { get; set; }
        public decimal AliquotaIcmsStRetido { get; set; }
        public decimal ValorIcmsStRetido { get; set; }
        public decimal ValorCreditoIcms { get; set; }
        public decimal PercReducaoBcIcmsOutraUF { get; set; }
        public decimal ValorBcIcmsOutraUF { get; set; }
        public decimal AliquotaIcmsOutraUF { get; set; }
        public decimal ValorIcmsOutraUF { get; set; }
        public decimal ValorTotalTributos { get; set; }
        public decimal ValorBcUFFim { get; set; }
        public decimal AliquotaFcpUFFim { get; set; }
        public decimal AliquotaIcmsUFFim { get; set; }
        public decimal AliquotaIcmsInter { get; set; }
        public decimal ValorFcpUFFim { get; set; }
        public decimal ValorIcmsUFFim { get; set; }
        public decimal ValorIcmsUFIni { get; set; }
        public int IndicadorSimplesNacional { get; set; }
        /// <summary>
        /// Status text written by the Registra methods and compared exactly, including case, by the
        /// Is properties below.
        /// </summary>
        public string SituacaoCTe { get; set; }
        public string NumeroReciboSefaz { get; set; }
        public string ChaveDeAcesso { get; set; }
        public string NumeroProtocoloAutorizacao { get; set; }
        public string InfoAdicionaisFisco { get; set; }
        public string InfoComplementaresContribuinte { get; set; }
        /// <summary>
        /// Replaced by RegistraRejeicao, and by RegistraAutorizacaoDeUso only when a non-blank XML
        /// is given.
        /// </summary>
        public string ArquivoXml { get; set; }
        public CargaBO Carga { get; set; }
        public DocumentosBO Documentos { get; set; }
        /// <summary>
        /// Plain class that does not derive from BasicBO; its Fatura and Duplicatas must be
        /// non-null before Atualiza or the duplicata methods touch them.
        /// </summary>
        public CobrancaBO Cobranca { get; set; }
        /// <summary>
        /// Atualiza replaces this on every call, or sets it to null when the DTO carries no IBS/CBS
        /// data.
        /// </summary>
        public IbsCbsBO IbsCbs { get; set; }

        /// <summary>
        /// Requires Identificacao to be set. The match is exact, so any other spelling or casing of
        /// the environment counts as not production.
        /// </summary>
        public bool IsAmbienteProducao => Identificacao.Ambiente == "Produção";
        public bool IsAutorizado => SituacaoCTe == "Autorizado";
        public bool IsEncerrado => SituacaoCTe == "Encerrado";
        public bool IsCancelado => SituacaoCTe == "Cancelado";

        /// <summary>
        /// Resolves the paying party from TipoDeTomador. The nullable ids are read with .Value, so
        /// if TipoDeTomador is 1 and IdExpedidor is null, the read throws InvalidOperationException
        /// instead of returning 0.
        /// </summary>
        public int IdCliente
        {
            get
            {
                switch (TipoDeTomador)
                {
                    case 0: return IdRemetente;
                    case 1: return IdExpedidor.Value;
                    case 2: return IdRecebedor.Value;
                    case 3: return IdDestinatario;
                    default: return IdTomador.Value;
                }
            }
        }

        /// <summary>
        /// Returns null when no inscription is set (id 0). Otherwise it loads the record once
        /// through the repository and throws if the id matches no record. The loaded object keeps
        /// its own repository if it already has one, else it gets this CTe's.
        /// </summary>
        public InscricaoEstadualBO InscricaoEstadual
        {
            get
            {
                if (idInscricaoEstadual == 0) { return null; }
                if (inscricaoEstadual != null) { return inscricaoEstadual; }
                inscricaoEstadual = repositorio.InscricoesEstaduais.Consulta(idInscricaoEstadual);
                if (inscricaoEstadual == null) { throw new Exception("Inscrição estadual não encontrada!"); }
                inscricaoEstadual.Repositorio = inscricaoEstadual.Repositorio ?? repositorio;
                return inscricaoEstadual;
            }
        }
        /// <summary>
        /// Loads the client for IdCliente on first read and throws if none exists. There is no
        /// zero-id short cut here, so IdCliente must resolve before this is read; Contabiliza reads
        /// it for the entry history.
        /// </summary>
        public Financeiro.ClienteFornecedorBO Cliente
        {
            get
            {
                if (cliente != null) { return cliente; }
                cliente = repositorio.ClientesFornecedores.Consulta(IdCliente);
                if (cliente == null) { throw new Exception("Cadastro do cliente não encontrado!"); }
                cliente.Repositorio = cliente.Repositorio ?? repositorio;
                return cliente;
            }
        }

        /// <summary>
        /// Get-only list, so it is only changed in place through the add and remove methods below,
        /// which keep event subscriptions in step with membership.
        /// </summary>
        public List<ComponenteDeValorBO> ComponentesDoValor { get; } = new List<ComponenteDeValorBO>();

        /// <summary>
        /// Appends the component, hands it this CTe's repository, and subscribes it so a later
        /// change of this CTe's Id or Repositorio is copied into it. Adding the same instance twice
        /// subscribes its handler twice.
        /// </summary>
        public void AdicionaComponenteDoValor(ComponenteDeValorBO componente)
        {
            ComponentesDoValor.Add(componente);
            componente.Repositorio = repositorio;
            PropertyChanged += componente.CTeChanged;
        }
        /// <summary>
        /// Adds each component in enumeration order through the single-item method, so every one is
        /// subscribed.
        /// </summary>
        public void AdicionaComponentesDoValor(IEnumerable<ComponenteDeValorBO> componentes)
        {
            foreach (var componente in componentes) { AdicionaComponenteDoValor(componente); }
        }
        /// <summary>
        /// Unsubscribes before removing; List.Remove drops only the first matching entry, and an
        /// item that is not in the list is simply unsubscribed.
        /// </summary>
        public void RemoveComponenteDoValor(ComponenteDeValorBO componente)
        {
            PropertyChanged -= componente.CTeChanged;
            ComponentesDoValor.Remove(componente);
        }
        /// <summary>
        /// Iterates a ToList snapshot because RemoveComponenteDoValor changes ComponentesDoValor,
        /// and changing a list while enumerating it directly throws.
        /// </summary>
        public void RemoveComponentesDoValor()
        {
            foreach (var componente in ComponentesDoValor.ToList()) { RemoveComponenteDoValor(componente); }
        }
        /// <summary>
        /// Same attach pattern as components, but the list lives in Carga, which must be non-null.
        /// </summary>
        public void AdicionaQuantidade(QuantidadeDeCargaBO quantidade)
        {
            Carga.Quantidades.Add(quantidade);
            quantidade.Repositorio = repositorio;
            PropertyChanged += quantidade.CTeChanged;
        }
        public void AdicionaQuantidades(IEnumerable<QuantidadeDeCargaBO> quantidades)
        {
            foreach (var quantidade in quantidades) { AdicionaQuantidade(quantidade); }
        }
        public void RemoveQuantidade(QuantidadeDeCargaBO quantidade)
        {
            PropertyChanged -= quantidade.CTeChanged;
            Carga.Quantidades.Remove(quantidade);
        }
        /// <summary>
        /// Snapshot for the same reason as RemoveComponentesDoValor.
        /// </summary>
        public void RemoveQuantidades()
        {
            foreach (var quantidade in Carga.Quantidades.ToList()) { RemoveQuantidade(quantidade); }
        }
        /// <summary>
        /// Attaches an NF to Documentos.NFs with the repository and the Id/Repositorio
        /// subscription; Documentos must be non-null.
        /// </summary>
        public void AdicionaNF(NFBO nf)
        {
            Documentos.NFs.Add(nf);
            nf.Repositorio = repositorio;
            PropertyChanged += nf.CTeChanged;
        }
        public void AdicionaNFs(IEnumerable<NFBO> nfs)
        {
            foreach (var nf in nfs) { AdicionaNF(nf); }
        }
        public void RemoveNF(NFBO nf)
        {
            PropertyChanged -= nf.CTeChanged;
            Documentos.NFs.Remove(nf);
        }
        /// <summary>
        /// Snapshot iteration so each NF can be unsubscribed and removed safely during the loop.
        /// </summary>
        public void RemoveNFs()
        {
            foreach (var nf in Documentos.NFs.ToList()) { RemoveNF(nf); }
        }
        /// <summary>
        /// Attaches an NF-e to Documentos.NFes in the same way as AdicionaNF.
        /// </summary>
        public void AdicionaNFe(NFeBO nfe)
        {
            Documentos.NFes.Add(nfe);
            nfe.Repositorio = repositorio;
            PropertyChanged += nfe.CTeChanged;
        }
        public void AdicionaNFes(IEnumerable<NFeBO> nfes)
        {
            foreach (var nfe in nfes) { AdicionaNFe(nfe); }
        }
        public void RemoveNFe(NFeBO nfe)
        {
            PropertyChanged -= nfe.CTeChanged;
            Documentos.NFes.Remove(nfe);
        }
        /// <summary>
        /// Snapshot iteration, as in RemoveNFs.
        /// </summary>
        public void RemoveNFes()
        {
            foreach (var nfe in Documentos.NFes.ToList()) { RemoveNFe(nfe); }
        }
        /// <summary>
        /// Attaches a duplicata to Cobranca.Duplicatas; both Cobranca and its Duplicatas list must
        /// be non-null.
        /// </summary>
        public void AdicionaDuplicata(DuplicataBO duplicata)
        {
            Cobranca.Duplicatas.Add(duplicata);
            duplicata.Repositorio = repositorio;
            PropertyChanged += duplicata.CTeChanged;
        }
        public void AdicionaDuplicatas(IEnumerable<DuplicataBO> duplicatas)
        {
            foreach (var duplicata in duplicatas) { AdicionaDuplicata(duplicata); }
        }
        public void RemoveDuplicata(DuplicataBO duplicata)
        {
            PropertyChanged -= duplicata.CTeChanged;
            Cobranca.Duplicatas.Remove(duplicata);
        }
        /// <summary>
        /// Snapshot iteration, as in the other bulk removals.
        /// </summary>
        public void RemoveDuplicatas()
        {
            foreach (var duplicata in Cobranca.Duplicatas.ToList()) { RemoveDuplicata(duplicata); }
        }

        /// <summary>
        /// Copies a DTO into this object. Scalars are overwritten; each child list is reconciled by
        /// Id; the duplicatas are rebuilt from scratch. Required DTO parts are Identificacao, Icms,
        /// ValoresDaPrestacaoDeServico, Destinatario, Remetente, both municipalities, Carga,
        /// Documentos and Cobranca.Fatura; a null in any of them throws part-way, leaving the
        /// object partly updated.
        /// </summary>
        public void Atualiza(DataTransfer.DTO.CTeDTO cteDTO)
        {
            // A new IdentificacaoBO is built on every call, which also resets its cached
            // NaturezaOperacao and AnoAgricola. InfoSubstituicao is created only when the DTO has
            // one.
            Identificacao = new IdentificacaoBO
            {
                Ambiente = cteDTO.Identificacao.Ambiente,
                CodigoDoCTe = cteDTO.Identificacao.CodigoDoCTe,
                CodigoDaUFEmitente = cteDTO.Identificacao.CodigoDaUFEmitente,
                CodigoDoMunicipioEnvio = cteDTO.Identificacao.CodigoDoMunicipioEnvio,
                DataDeEmissao = cteDTO.Identificacao.DataDeEmissao,
                DetalhesRetirada = cteDTO.Identificacao.DetalhesRetirada,
                DigitoVerificadorDoCTe = cteDTO.Identificacao.DigitoVerificadorDoCTe,
                FormaDeEmissao = cteDTO.Identificacao.FormaDeEmissao,
                FormatoDeImpressao = cteDTO.Identificacao.FormatoDeImpressao,
                IdCfop = cteDTO.Identificacao.IdCfop,
                IdNaturezaOperacao = cteDTO.Identificacao.IdNaturezaOperacao,
                IdUnidadeDeNegocio = cteDTO.Identificacao.IdUnidadeDeNegocio,
                IndicadorIcmsTomador = cteDTO.Identificacao.IndicadorIcmsTomador,
                IsGlobalizado = cteDTO.Identificacao.IsGlobalizado,
                IsRetira = cteDTO.Identificacao.IsRetira,
                Modal = cteDTO.Identificacao.Modal,
                ModeloDoDocumento = cteDTO.Identificacao.ModeloDoDocumento,
                NomeDoMunicipioEnvio = cteDTO.Identificacao.NomeDoMunicipioEnvio,
                NumeroDoCTe = cteDTO.Identificacao.NumeroDoCTe,
                Repositorio = Repositorio,
                SerieDoCTe = cteDTO.Identificacao.SerieDoCTe,
                SiglaDaUFEnvio = cteDTO.Identificacao.SiglaDaUFEnvio,
                TipoDeCTe = cteDTO.Identificacao.TipoDeCTe,
                TipoDeServico = cteDTO.Identificacao.TipoDeServico,
                VersaoDoProcessoDeEmissao = cteDTO.Identificacao.VersaoDoProcessoDeEmissao,
                InfoSubstituicao = cteDTO.Identificacao.InfoSubstituicao == null ? null : new InfoSubstituicaoBO
                {
                    ChaveDeAcessoDoCTeSubstituido = cteDTO.Identificacao.InfoSubstituicao.ChaveDeAcessoDoCTeSubstituido,
                    IsAlteracaoDeTomador = cteDTO.Identificacao.InfoSubstituicao.IsAlteracaoDeTomador
                }
            };

            // Lets the new identification follow later Repositorio changes on this CTe.
            PropertyChanged += Identificacao.CTeChanged;
            AliquotaFcpUFFim = cteDTO.AliquotaFcpUFFim;
            AliquotaIcms = cteDTO.Icms.AliquotaIcms;
            AliquotaIcmsInter = cteDTO.AliquotaIcmsInter;
            AliquotaIcmsOutraUF = cteDTO.Icms.AliquotaIcmsOutraUF;
            AliquotaIcmsStRetido = cteDTO.Icms.AliquotaIcmsStRetido;
            AliquotaIcmsUFFim = cteDTO.AliquotaIcmsUFFim;
            ArquivoXml = cteDTO.ArquivoXml;
            ChaveDeAcesso = cteDTO.ChaveDeAcesso;
            CstIcms = cteDTO.Icms.Cst;
            IdDestinatario = cteDTO.Destinatario.Id;
            IdEmpresa = cteDTO.IdEmpresa;
            // Optional parties map to null when absent on the DTO; Remetente and Destinatario are
            // required.
            IdExpedidor = cteDTO.Expedidor?.Id;
            // Goes through the setter, so the cached inscription is dropped only if the id differs
            // from the current one.
            IdInscricaoEstadual = cteDTO.IdInscricaoEstadual;
            IdMunicipioInicio = cteDTO.MunicipioInicio.Id;
            IdMunicipioFim = cteDTO.MunicipioFim.Id;
            IdRecebedor = cteDTO.Recebedor?.Id;
            IdRemetente = cteDTO.Remetente.Id;
            IdTomador = cteDTO.Tomador?.Id;
            IndicadorSimplesNacional = cteDTO.Icms.IndicadorSimplesNacional;
            InfoAdicionaisFisco = cteDTO.InfoAdicionaisFisco;
            InfoComplementaresContribuinte = cteDTO.InfoComplementaresContribuinte;
            NumeroProtocoloAutorizacao = cteDTO.NumeroProtocoloAutorizacao;
            NumeroReciboSefaz = cteDTO.NumeroReciboSefaz;
            PercReducaoBcIcms = cteDTO.Icms.PercReducaoBcIcms;
            PercReducaoBcIcmsOutraUF = cteDTO.Icms.PercReducaoBcIcmsOutraUF;
            SituacaoCTe = cteDTO.SituacaoCTe;
            TipoDeTomador = cteDTO.TipoDeTomador;
            // The DTO's TimeStamp is copied so a later save carries the value the DTO was read
            // with.
            TimeStamp = cteDTO.TimeStamp;
            ValorAReceber = cteDTO.ValoresDaPrestacaoDeServico.ValorAReceber;
            ValorBcIcms = cteDTO.Icms.ValorBcIcms;
            ValorBcIcmsOutraUF = cteDTO.Icms.ValorBcIcmsOutraUF;
            ValorBcIcmsStRetido = cteDTO.Icms.ValorBcIcmsStRetido;
            ValorBcUFFim = cteDTO.ValorBcUFFim;
            ValorCreditoIcms = cteDTO.Icms.ValorCreditoIcms;
            ValorFcpUFFim = cteDTO.ValorFcpUFFim;
            ValorIcms = cteDTO.Icms.ValorIcms;
            ValorIcmsOutraUF = cteDTO.Icms.ValorIcmsOutraUF;
            ValorIcmsStRetido = cteDTO.Icms.ValorIcmsStRetido;
            ValorIcmsUFFim = cteDTO.ValorIcmsUFFim;
            ValorIcmsUFIni = cteDTO.ValorIcmsUFIni;
            ValorTotalPrestacaoServico = cteDTO.ValoresDaPrestacaoDeServico.ValorTotalPrestacaoServico;
            ValorTotalTributos = cteDTO.ValorTotalTributos;

            Carga.OutrasCaracteristicas = cteDTO.Carga.OutrasCaracteristicas;
            Carga.ProdutoPredominante = cteDTO.Carga.ProdutoPredominante;
            Carga.ValorTotal = cteDTO.Carga.ValorTotal;
            Carga.ValorTotalAverbacao = cteDTO.Carga.ValorTotalAverbacao;
            // Reconciliation index: existing items keyed by nonzero Id. Unsaved items (Id 0) are
            // left out and are never reused. Two existing items with the same nonzero Id make
            // ToDictionary throw.
            var quantidadesPorId = Carga.Quantidades.Where(c => c.Id != 0).ToDictionary(c => c.Id);
            // Detaches every current item before rebuilding, so none keeps a subscription it
            // should not have.
            RemoveQuantidades();
            foreach (var quantidadeDTO in cteDTO.Carga.Quantidades)
            {
                // Reuses the existing instance when the DTO Id matches, else a new one is made.
                // Example: existing ids 5, 7 and 0 with DTO ids 7 and 0 reuse the 7 instance,
                // create a fresh object for 0, and drop both 5 and the old unsaved item.
                quantidadesPorId.TryGetValue(quantidadeDTO.Id, out QuantidadeDeCargaBO quantidadeDeCarga);
                quantidadeDeCarga = quantidadeDeCarga ?? new QuantidadeDeCargaBO();
                quantidadeDeCarga.Id = quantidadeDTO.Id;
                quantidadeDeCarga.IdCTe = quantidadeDTO.IdCTe;
                quantidadeDeCarga.CodigoDaUnidadeDeMedida = quantidadeDTO.CodigoDaUnidadeDeMedida;
                quantidadeDeCarga.Quantidade = quantidadeDTO.Quantidade;
                quantidadeDeCarga.TipoDaMedida = quantidadeDTO.TipoDaMedida;
                quantidadeDeCarga.ValorAverbado = quantidadeDTO.ValorAverbado;
                AdicionaQuantidade(quantidadeDeCarga);
            }

            // Same Id-based reconciliation as quantities, applied to the value components.
            var componentesPorId = ComponentesDoValor.Where(c => c.Id != 0).ToDictionary(c => c.Id);
            RemoveComponentesDoValor();
            foreach (var componenteDTO in cteDTO.ValoresDaPrestacaoDeServico.Componentes)
            {
                componentesPorId.TryGetValue(componenteDTO.Id, out ComponenteDeValorBO componenteDeValor);
                componenteDeValor = componenteDeValor ?? new ComponenteDeValorBO();
                componenteDeValor.Id = componenteDTO.Id;
                componenteDeValor.IdCTe = componenteDTO.IdCTe;
                componenteDeValor.Nome = componenteDTO.Nome;
                componenteDeValor.Valor = componenteDTO.Valor;
                AdicionaComponenteDoValor(componenteDeValor);
            }

            // Same reconciliation for NF-es. Each NF-e then reconciles its own transport units
            // against its existing ones.
            var NFEsPorId = Documentos.NFes.Where(c => c.Id != 0).ToDictionary(c => c.Id);
            RemoveNFes();
            foreach (var nfeDTO in cteDTO.Documentos.NFes)
            {
                NFEsPorId.TryGetValue(nfeDTO.Id, out NFeBO nfe);
                nfe = nfe ?? new NFeBO();
                nfe.ChaveDeAcesso = nfeDTO.ChaveDeAcesso;
                nfe.DataPrevistaDeEntrega = nfeDTO.DataPrevistaDeEntrega;
                nfe.Id = nfeDTO.Id;
                nfe.IdCTe = nfeDTO.IdCTe;
                nfe.PinSuframa = nfeDTO.PinSuframa;
                // The NF-e is attached to this CTe before its units are rebuilt, so it already
                // holds the CTe's repository when AdicionaUnidadeDeTransporte passes it on to each
                // unit.
                AdicionaNFe(nfe);
                // Unit index for this NF-e only, built from the reused instance's units; a newly
                // created NF-e has none, so all its units are new.
                var unidadesDeTransportePorId = nfe.UnidadesDeTransporte.Where(c => c.Id != 0).ToDictionary(c => c.Id);
                nfe.RemoveUnidadeDeTransporte();
                foreach (var unidadeDTO in nfeDTO.UnidadesDeTransporte)
                {
                    unidadesDeTransportePorId.TryGetValue(unidadeDTO.Id, out UnidadeDeTransporteDeNFeBO unidade);
                    unidade = unidade ?? new UnidadeDeTransporteDeNFeBO();
                    unidade.Id = unidadeDTO.Id;
                    // AdicionaUnidadeDeTransporte below overwrites this with the NF-e's own Id.
                    unidade.IdNFeDeCTe = unidadeDTO.IdNFeDeCTe;
                    unidade.Identificacao = unidadeDTO.Identificacao;
                    unidade.NumerosDosLacres = unidadeDTO.NumerosDosLacres;
                    unidade.Tipo = unidadeDTO.Tipo;
                    nfe.AdicionaUnidadeDeTransporte(unidade);
                }
            }

            // Same two-level reconciliation for NFs and their transport units.
            var NFsPorId = Documentos.NFs.Where(c => c.Id != 0).ToDictionary(c => c.Id);
            RemoveNFs();
            foreach (var nfDTO in cteDTO.Documentos.NFs)
            {
                NFsPorId.TryGetValue(nfDTO.Id, out NFBO nf);
                nf = nf ?? new NFBO();
                nf.CfopPredominante = nfDTO.CfopPredominante;
                nf.DataDeEmissao = nfDTO.DataDeEmissao;
                nf.DataPrevistaDeEntrega = nfDTO.DataPrevistaDeEntrega;
                nf.Id = nfDTO.Id;
                nf.IdCTe = nfDTO.IdCTe;
                nf.ModeloDaNF = nfDTO.ModeloDaNF;
                nf.Numero = nfDTO.Numero;
                nf.NumeroDoPedido = nfDTO.NumeroDoPedido;
                nf.NumeroDoRomaneio = nfDTO.NumeroDoRomaneio;
                nf.PesoTotalEmKg = nfDTO.PesoTotalEmKg;
                nf.PinSuframa = nfDTO.PinSuframa;
                nf.Serie = nfDTO.Serie;
                nf.ValorBcIcms = nfDTO.ValorBcIcms;
                nf.ValorBcIcmsSt = nfDTO.ValorBcIcmsSt;
                nf.ValorIcms = nfDTO.ValorIcms;
                nf.ValorIcmsSt = nfDTO.ValorIcmsSt;
                nf.ValorTotalDaNota = nfDTO.ValorTotalDaNota;
                nf.ValorTotalDosProdutos = nfDTO.ValorTotalDosProdutos;
                AdicionaNF(nf);
                var unidadesDeTransportePorId = nf.UnidadesDeTransporte.Where(c => c.Id != 0).ToDictionary(c => c.Id);
                nf.RemoveUnidadeDeTransporte();
                foreach (var unidadeDTO in nfDTO.UnidadesDeTransporte)
                {
                    unidadesDeTransportePorId.TryGetValue(unidadeDTO.Id, out UnidadeDeTransporteDeNFBO unidade);
                    unidade = unidade ?? new UnidadeDeTransporteDeNFBO();
                    unidade.Id = unidadeDTO.Id;
                    // Overwritten by nf.AdicionaUnidadeDeTransporte with the NF's Id.
                    unidade.IdNFDeCTe = unidadeDTO.IdNFDeCTe;
                    unidade.Identificacao = unidadeDTO.Identificacao;
                    unidade.NumerosDosLacres = unidadeDTO.NumerosDosLacres;
                    unidade.Tipo = unidadeDTO.Tipo;
                    nf.AdicionaUnidadeDeTransporte(unidade);
                }
            }

            // Fatura values are set in place, so Cobranca.Fatura must already exist.
            Cobranca.Fatura.ValorOriginal = cteDTO.Cobranca.Fatura.ValorOriginal;
            Cobranca.Fatura.ValorDoDesconto = cteDTO.Cobranca.Fatura.ValorDoDesconto;
            Cobranca.Fatura.ValorLiquido = cteDTO.Cobranca.Fatura.ValorLiquido;
            // Duplicatas are not matched by Id. Every call discards the current ones and builds
            // new objects, whose Id and IdCTe stay at their defaults until the CTe raises an "Id"
            // change.
            RemoveDuplicatas();
            foreach (var duplicataDTO in cteDTO.Cobranca.Duplicatas)
            {
                var duplicata = new DuplicataBO()
                {
                    DataDeVencimento = duplicataDTO.DataDeVencimento,
                    IdContaAReceber = duplicataDTO.IdContaAReceber,
                    NumeroDaParcela = duplicataDTO.NumeroDaParcela,
                    Valor = duplicataDTO.Valor
                };
                AdicionaDuplicata(duplicata);
            }

            // Either level being null clears IbsCbs. Otherwise a fresh object is filled from the
            // DTO and tagged with this CTe as its origin.
            if (cteDTO.IbsCbsIs?.IbsCbs == null) { IbsCbs = null; }
            else
            {
                IbsCbs = new IbsCbsBO();
                IbsCbs.Atualiza(cteDTO.IbsCbsIs.IbsCbs);
                IbsCbs.Origem = "CTe";
                // Takes the current Id, which is 0 for an unsaved CTe; the OrigemChanged
                // subscription below lets the IBS/CBS object react to later changes on this CTe.
                IbsCbs.IdOrigem = Id;
                PropertyChanged += IbsCbs.OrigemChanged;
            }
        }

        /// <summary>
        /// Marks the CTe as sent and stores the access key; the XML and protocol are left
        /// untouched.
        /// </summary>
        public void RegistraTransmissao(string chaveDeAcesso)
        {
            SituacaoCTe = "Transmitido";
            ChaveDeAcesso = chaveDeAcesso;
        }
        /// <summary>
        /// Stores the rejection status, key and returned XML, replacing any earlier XML even when
        /// the new value is null.
        /// </summary>
        public void RegistraRejeicao(string chaveDeAcesso, string arquivoXml)
        {
            SituacaoCTe = "Rejeitado";
            ChaveDeAcesso = chaveDeAcesso;
            ArquivoXml = arquivoXml;
        }
        /// <summary>
        /// Stores the authorization protocol and key. A blank or null arguivoXml keeps the XML
        /// already held, so an authorization without a returned file does not erase it.
        /// </summary>
        public void RegistraAutorizacaoDeUso(string numeroProtocoloAutorizacao, string chaveDeAcesso, string arquivoXml)
        {
            SituacaoCTe = "Autorizado";
            ChaveDeAcesso = chaveDeAcesso;
            NumeroProtocoloAutorizacao = numeroProtocoloAutorizacao;
            ArquivoXml = string.IsNullOrWhiteSpace(arquivoXml) ? ArquivoXml : arquivoXml;
        }
        /// <summary>
        /// Changes only the status text; IsCancelado becomes true.
        /// </summary>
        public void RegistraCancelamento()
        {
            SituacaoCTe = "Cancelado";
        }
        /// <summary>
        /// Changes only the status text; IsEncerrado becomes true.
        /// </summary>
        public void RegistraEncerramento()
        {
            SituacaoCTe = "Encerrado";
        }
        /// <summary>
        /// Builds or updates the accounting entry for this CTe. The entry has one debit and one
        /// credit, both for ValorTotalPrestacaoServico, with accounts taken from the operation
        /// nature's accounting rule. Identificacao.IdNaturezaOperacao must be nonzero, and the
        /// client must be found, because the history text reads Cliente.Nome.
        /// </summary>
        public ContabilidadeGerencial.LancamentoContabilBO Contabiliza()
        {
            NaturezaDeOperacaoBO.RegraDeContabilizacaoBO regra = Identificacao.NaturezaOperacao
                .ObtemRegraDeContabilizacao(null);
            // Throws, naming the operation nature, when there is no rule or the rule lacks either
            // account, so the .Value reads further down always have a value.
            if (regra?.IdContaDebitoDoValorDaOperacao == null || regra?.IdContaCreditoDoValorDaOperacao == null)
            { throw new Exception("Regra de contabilização não definida para a natureza de operação " + Identificacao.NaturezaOperacao.Nome); }

            // Looks up an entry already linked to this CTe through the ("CTe", Id) origin, so
            // running this again updates that entry instead of making a second one.
            var lancamento = repositorio.LancamentosContabeis.Consulta("CTe", Id) ?? new ContabilidadeGerencial.LancamentoContabilBO();
            lancamento.Repositorio = repositorio;
            lancamento.DataReferencia = Identificacao.DataDeEmissao.Date;
            lancamento.Historico = "PRESTAÇÃO DE SERVIÇO DE TRANSPORTE A " + Cliente.Nome;
            lancamento.IdOrigem = Id;
            // Falls back to 0 when no agricultural year covers the issue date.
            lancamento.IdAnoAgricola = repositorio.AnosAgricolas.ConsultaAno(Identificacao.DataDeEmissao.Date)?.Id ?? 0;
            // Example: NumeroDoCTe "123" and SerieDoCTe "1" give "CTe 123/1".
            lancamento.NumeroDocumento = "CTe " + Identificacao.NumeroDoCTe + "/" + Identificacao.SerieDoCTe;
            lancamento.IdEmpresa = IdEmpresa;
            lancamento.Origem = "CTe";
            lancamento.Repositorio = repositorio;
            lancamento.Valor = ValorTotalPrestacaoServico;
            // Reuses the first existing debit line, else a new Partida. Example: a value of
            // 1500.00 puts 1500.00 on the debit account for the client and 1500.00 on the credit
            // account, so the entry balances.
            var debito = lancamento.Debitos.FirstOrDefault() ?? new ContabilidadeGerencial.LancamentoContabilBO.Partida();
            debito.IdClienteFornecedor = IdCliente;
            debito.IdContaContabil = regra.IdContaDebitoDoValorDaOperacao.Value;
            debito.ValorDebito = ValorTotalPrestacaoServico;
            // Only a line with Id 0 is added; a reused line with a nonzero Id is already in the
            // entry.
            if (debito.Id == 0) { lancamento.AdicionaPartida(debito); }
            var credito = lancamento.Creditos.FirstOrDefault() ?? new ContabilidadeGerencial.LancamentoContabilBO.Partida();
            credito.IdContaContabil = regra.IdContaCreditoDoValorDaOperacao.Value;
            // The business unit is carried on the credit line only, just as the client is carried
            // only on the debit line.
            credito.IdUnidadeDeNegocios = Identificacao.IdUnidadeDeNegocio;
            credito.ValorCredito = ValorTotalPrestacaoServico;
            if (credito.Id == 0) { lancamento.AdicionaPartida(credito); }
            return lancamento;
        }

        /// <summary>
        /// Identification block of the CTe. Like the root, it lazily loads its operation nature and
        /// agricultural year through repositorio, and its setters drop those caches when the key
        /// changes.
        /// </summary>
        public class IdentificacaoBO : BasicBO
        {
            private DateTime dataDeEmissao;
            private int idNaturezaOperacao;
            private Domain.ContabilidadeGerencial.AnoAgricolaBO anoAgricola;
            private NaturezaDeOperacaoBO naturezaOperacao;

            public int CodigoDaUFEmitente { get; set; }
            public string CodigoDoCTe { get; set; }
            /// <summary>
            /// A different id clears the cached NaturezaOperacao; assigning the same id keeps it.
            /// </summary>
            public int IdNaturezaOperacao { get => idNaturezaOperacao; set { if (idNaturezaOperacao == value) { return; } idNaturezaOperacao = value; naturezaOperacao = null; } }
            public string NomeDaNaturezaDaOperacao { get; set; }
            public int IdCfop { get; set; }
            public string NomeDoCfop { get; set; }
            public int ModeloDoDocumento { get; set; }
            public string SerieDoCTe { get; set; }
            public string NumeroDoCTe { get; set; }
            /// <summary>
            /// A different date clears the cached AnoAgricola, since the year is looked up by date.
            /// </summary>
            public DateTime DataDeEmissao { get => dataDeEmissao; set { if (dataDeEmissao == value) { return; } dataDeEmissao = value; anoAgricola = null; } }
            public int FormatoDeImpressao { get; set; }
            public int FormaDeEmissao { get; set; }
            public string DigitoVerificadorDoCTe { get; set; }
            public string Ambiente { get; set; }
            public int TipoDeCTe { get; set; }
            public string VersaoDoProcessoDeEmissao { get; set; }
            public bool IsGlobalizado { get; set; }
            public string CodigoDoMunicipioEnvio { get; set; }
            public string NomeDoMunicipioEnvio { get; set; }
            public string SiglaDaUFEnvio { get; set; }
            public int Modal { get; set; }
            public int TipoDeServico { get; set; }
            public string CodigoDoMunicipioInicio { get; set; }
            public string NomeDoMunicipioInicio { get; set; }
            public string SiglaDaUFInicio { get; set; }
            public string CodigoDoMunicipioFim { get; set; }
            public string NomeDoMunicipioFim { get; set; }
            public string SiglaDaUFFim { get; set; }
            public bool IsRetira { get; set; }
            public string DetalhesRetirada { get; set; }
            public int IndicadorIcmsTomador { get; set; }
            public int? IdUnidadeDeNegocio { get; set; }
            public InfoSubstituicaoBO InfoSubstituicao { get; set; }

            /// <summary>
            /// Loads the agricultural year that covers DataDeEmissao. A missing year returns null
            /// without throwing, and because null is not cached, each later read queries again.
            /// </summary>
            public Domain.ContabilidadeGerencial.AnoAgricolaBO AnoAgricola
            {
                get
                {
                    if (anoAgricola != null) { return anoAgricola; }
                    anoAgricola = repositorio.AnosAgricolas.ConsultaAno(DataDeEmissao);
                    if (anoAgricola != null) { anoAgricola.Repositorio = anoAgricola.Repositorio ?? repositorio; }
                    return anoAgricola;
                }
            }

            /// <summary>
            /// Returns null for id 0, throws when a nonzero id matches no record, and otherwise
            /// caches the result. Contabiliza relies on this to reach the accounting rule.
            /// </summary>
            public NaturezaDeOperacaoBO NaturezaOperacao
            {
                get
                {
                    if (idNaturezaOperacao == 0) { return null; }
                    if (naturezaOperacao != null) { return naturezaOperacao; }
                    naturezaOperacao = repositorio.NaturezasDeOperacoes.Consulta(idNaturezaOperacao);
                    if (naturezaOperacao == null) { throw new Exception("Natureza da operação não encontrada!"); }
                    naturezaOperacao.Repositorio = naturezaOperacao.Repositorio ?? repositorio;
                    return naturezaOperacao;
                }
            }

            /// <summary>
            /// Follows only "Repositorio" changes, because this object holds no CTe id. The cast
            /// assumes the sender is a CTeBO.
            /// </summary>
            public void CTeChanged(object sender, PropertyChangedEventArgs e)
            {
                if (e.PropertyName == "Repositorio") { repositorio = (sender as CTeBO).Repositorio; }
            }
        }

        /// <summary>
        /// One named part of the service value. IdCTe follows the CTe through CTeChanged once
        /// attached.
        /// </summary>
        public class ComponenteDeValorBO : BasicBO
        {
            public int IdCTe { get; set; }
            public string Nome { get; set; }
            public decimal Valor { get; set; }

            /// <summary>
            /// Shared handler pattern for CTe children: an "Id" change copies the CTe's new Id into
            /// IdCTe, and a "Repositorio" change copies the repository. Other property names are
            /// ignored, and the sender must be a CTeBO.
            /// </summary>
            public void CTeChanged(object sender, PropertyChangedEventArgs e)
            {
                switch (e.PropertyName)
                {
                    case "Id":
                        IdCTe = (sender as CTeBO).Id;
                        break;
                    case "Repositorio":
                        repositorio = (sender as CTeBO).Repositorio;
                        break;
                }
            }
        }

        /// <summary>
        /// Cargo data. Its Quantidades list is changed through CTeBO.AdicionaQuantidade and
        /// RemoveQuantidade so that subscriptions stay in step with membership.
        /// </summary>
        public class CargaBO : BasicBO
        {
            public List<QuantidadeDeCargaBO> Quantidades { get; } = new List<QuantidadeDeCargaBO>();

            public decimal ValorTotal { get; set; }
            public string ProdutoPredominante { get; set; }
            public string OutrasCaracteristicas { get; set; }
            public decimal ValorTotalAverbacao { get; set; }
        }

        /// <summary>
        /// One measured quantity of the cargo, linked to the CTe by IdCTe.
        /// </summary>
        public class QuantidadeDeCargaBO : BasicBO
        {
            public int IdCTe { get; set; }
            public int CodigoDaUnidadeDeMedida { get; set; }
            public string TipoDaMedida { get; set; }
            public decimal Quantidade { get; set; }
            public decimal ValorAverbado { get; set; }

            /// <summary>
            /// Same Id/Repositorio propagation as ComponenteDeValorBO.CTeChanged.
            /// </summary>
            public void CTeChanged(object sender, PropertyChangedEventArgs e)
            {
                switch (e.PropertyName)
                {
                    case "Id":
                        IdCTe = (sender as CTeBO).Id;
                        break;
                    case "Repositorio":
                        repositorio = (sender as CTeBO).Repositorio;
                        break;
                }
            }
        }

        /// <summary>
        /// Holds the NF and NF-e lists that CTeBO manages through its Adiciona and Remove methods.
        /// </summary>
        public class DocumentosBO : BasicBO
        {
            public List<NFBO> NFs { get; } = new List<NFBO>();
            public List<NFeBO> NFes { get; } = new List<NFeBO>();
        }

        /// <summary>
        /// Referenced NF. It is both a child of the CTe and, through its own PropertyChanged, the
        /// parent of its transport units.
        /// </summary>
        public class NFBO : BasicBO
        {
            public int IdCTe { get; set; }
            public string NumeroDoRomaneio { get; set; }
            public string NumeroDoPedido { get; set; }
            public int ModeloDaNF { get; set; }
            public string Serie { get; set; }
            public string Numero { get; set; }
            public DateTime DataDeEmissao { get; set; }
            public decimal ValorBcIcms { get; set; }
            public decimal ValorIcms { get; set; }
            public decimal ValorBcIcmsSt { get; set; }
            public decimal ValorIcmsSt { get; set; }
            public decimal ValorTotalDosProdutos { get; set; }
            public decimal ValorTotalDaNota { get; set; }
            public string CfopPredominante { get; set; }
            public decimal PesoTotalEmKg { get; set; }
            public string PinSuframa { get; set; }
            public DateTime? DataPrevistaDeEntrega { get; set; }

            /// <summary>
            /// Follows the CTe's Id and Repositorio, as the other CTe children do.
            /// </summary>
            public void CTeChanged(object sender, PropertyChangedEventArgs e)
            {
                switch (e.PropertyName)
                {
                    case "Id":
                        IdCTe = (sender as CTeBO).Id;
                        break;
                    case "Repositorio":
                        repositorio = (sender as CTeBO).Repositorio;
                        break;
                }
            }

            public List<UnidadeDeTransporteDeNFBO> UnidadesDeTransporte { get; } = new List<UnidadeDeTransporteDeNFBO>();

            /// <summary>
            /// Stamps the unit with this NF's current Id (0 while the NF is unsaved) and
            /// repository. It then subscribes the unit so a later Id or repository change on this
            /// NF reaches it.
            /// </summary>
            public void AdicionaUnidadeDeTransporte(UnidadeDeTransporteDeNFBO unidade)
            {
                UnidadesDeTransporte.Add(unidade);
                unidade.IdNFDeCTe = Id;
                unidade.Repositorio = repositorio;
                PropertyChanged += unidade.NFDeCTeChanged;
            }
            public void AdicionaUnidadesDeTransporte(IEnumerable<UnidadeDeTransporteDeNFBO> unidades)
            {
                foreach (var unidade in unidades) { AdicionaUnidadeDeTransporte(unidade); }
            }
            public void RemoveUnidadeDeTransporte(UnidadeDeTransporteDeNFBO unidade)
            {
                PropertyChanged -= unidade.NFDeCTeChanged;
                UnidadesDeTransporte.Remove(unidade);
            }
            /// <summary>
            /// Parameterless overload removes all units, working on a snapshot so the list can be
            /// modified during the loop.
            /// </summary>
            public void RemoveUnidadeDeTransporte()
            {
                foreach (var unidade in UnidadesDeTransporte.ToList()) { RemoveUnidadeDeTransporte(unidade); }
            }
        }

        /// <summary>
        /// Referenced NF-e, parent of its own transport units in the same way as NFBO.
        /// </summary>
        public class NFeBO : BasicBO
        {
            public int IdCTe { get; set; }
            public string ChaveDeAcesso { get; set; }
            public string PinSuframa { get; set; }
            public DateTime? DataPrevistaDeEntrega { get; set; }

            public void CTeChanged(object sender, PropertyChangedEventArgs e)
            {
                switch (e.PropertyName)
                {
                    case "Id":
                        IdCTe = (sender as CTeBO).Id;
                        break;
                    case "Repositorio":
                        repositorio = (sender as CTeBO).Repositorio;
                        break;
                }
            }

            public List<UnidadeDeTransporteDeNFeBO> UnidadesDeTransporte { get; } = new List<UnidadeDeTransporteDeNFeBO>();

            /// <summary>
            /// Same as NFBO.AdicionaUnidadeDeTransporte: the unit takes this NF-e's current Id and
            /// repository, then follows later changes.
            /// </summary>
            public void AdicionaUnidadeDeTransporte(UnidadeDeTransporteDeNFeBO unidade)
            {
                UnidadesDeTransporte.Add(unidade);
                unidade.IdNFeDeCTe = Id;
                unidade.Repositorio = repositorio;
                PropertyChanged += unidade.NFeDeCTeChanged;
            }
            public void AdicionaUnidadesDeTransporte(IEnumerable<UnidadeDeTransporteDeNFeBO> unidades)
            {
                foreach (var unidade in unidades) { AdicionaUnidadeDeTransporte(unidade); }
            }
            public void RemoveUnidadeDeTransporte(UnidadeDeTransporteDeNFeBO unidade)
            {
                PropertyChanged -= unidade.NFeDeCTeChanged;
                UnidadesDeTransporte.Remove(unidade);
            }
            /// <summary>
            /// Removes all units, iterating a snapshot.
            /// </summary>
            public void RemoveUnidadeDeTransporte()
            {
                foreach (var unidade in UnidadesDeTransporte.ToList()) { RemoveUnidadeDeTransporte(unidade); }
            }
        }

        /// <summary>
        /// Transport unit of an NF, linked by IdNFDeCTe.
        /// </summary>
        public class UnidadeDeTransporteDeNFBO : BasicBO
        {
            public int IdNFDeCTe { get; set; }
            public int Tipo { get; set; }
            public string Identificacao { get; set; }
            public string NumerosDosLacres { get; set; }

            /// <summary>
            /// The cast assumes the sender is the owning NFBO; "Id" updates IdNFDeCTe and
            /// "Repositorio" updates the repository.
            /// </summary>
            public void NFDeCTeChanged(object sender, PropertyChangedEventArgs e)
            {
                switch (e.PropertyName)
                {
                    case "Id":
                        IdNFDeCTe = (sender as NFBO).Id;
                        break;
                    case "Repositorio":
                        repositorio = (sender as NFBO).Repositorio;
                        break;
                }
            }
        }

        /// <summary>
        /// Transport unit of an NF-e, linked by IdNFeDeCTe.
        /// </summary>
        public class UnidadeDeTransporteDeNFeBO : BasicBO
        {
            public int IdNFeDeCTe { get; set; }
            public int Tipo { get; set; }
            public string Identificacao { get; set; }
            public string NumerosDosLacres { get; set; }

            /// <summary>
            /// The sender must be the owning NFeBO; the rest mirrors NFDeCTeChanged.
            /// </summary>
            public void NFeDeCTeChanged(object sender, PropertyChangedEventArgs e)
            {
                switch (e.PropertyName)
                {
                    case "Id":
                        IdNFeDeCTe = (sender as NFeBO).Id;
                        break;
                    case "Repositorio":
                        repositorio = (sender as NFeBO).Repositorio;
                        break;
                }
            }
        }

        /// <summary>
        /// Plain billing totals. The attribute from PropertyChanged.Fody weaves
        /// INotifyPropertyChanged into this class, since it does not derive from BasicBO.
        /// </summary>
        [Serializable]
        [AddINotifyPropertyChangedInterface]
        public class FaturaBO
        {
            public decimal ValorOriginal { get; set; }
            public decimal ValorDoDesconto { get; set; }
            public decimal ValorLiquido { get; set; }
        }

        /// <summary>
        /// One installment of the billing. Atualiza rebuilds these on every call.
        /// </summary>
        public class DuplicataBO : BasicBO
        {
            public int IdCTe { get; set; }
            public int IdContaAReceber { get; set; }
            public string NumeroDaParcela { get; set; }
            public DateTime DataDeVencimento { get; set; }
            public string NumeroDoDocumento { get; set; }
            public decimal Valor { get; set; }

            /// <summary>
            /// On an "Id" change it also sets the document number from the CTe Id, for example Id
            /// 42 gives "CTe 42". The number stays null until such a change is raised.
            /// </summary>
            public void CTeChanged(object sender, PropertyChangedEventArgs e)
            {
                switch (e.PropertyName)
                {
                    case "Id":
                        IdCTe = (sender as CTeBO).Id;
                        NumeroDoDocumento = $"CTe {(sender as CTeBO).Id}";
                        break;
                    case "Repositorio":
                        repositorio = (sender as CTeBO).Repositorio;
                        break;
                }
            }
        }

        /// <summary>
        /// Serializable container with notification woven in by PropertyChanged.Fody. Both members
        /// are settable and start as null until assigned.
        /// </summary>
        [Serializable]
        [AddINotifyPropertyChangedInterface]
        public class CobrancaBO
        {
            public FaturaBO Fatura { get; set; }
            /// <summary>
            /// Settable list with no initializer, unlike the other child lists; it must be assigned
            /// before duplicatas are added, removed or rebuilt.
            /// </summary>
            public List<DuplicataBO> Duplicatas { get; set; }
        }

        /// <summary>
        /// Replacement details, created by Atualiza only when the DTO supplies them.
        /// </summary>
        [Serializable]
        [AddINotifyPropertyChangedInterface]
        public class InfoSubstituicaoBO
        {
            public string ChaveDeAcessoDoCTeSubstituido { get; set; }
            public bool IsAlteracaoDeTomador { get; set; }
        }
    }
}
