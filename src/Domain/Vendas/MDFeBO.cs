/*
 * Holds the in-memory state of one MDF-e manifest and its child records (invoices with their
 * transport units, CTe links, drivers, vehicles, insurance and predominant product) as
 * change-notifying objects built on BasicBO. Every settable property returns early on an equal
 * value and otherwise writes its field and raises a notification, and a few also announce the
 * derived properties computed from them. Children are attached through the Adiciona methods, which
 * stamp them with the manifest's Id and repositorio and, for every child type except CTe and
 * Seguro, subscribe a handler to the manifest's PropertyChanged so later notifications named Id or
 * Repositorio flow down. Atualiza copies a MDFeDTO into the object and rebuilds every child
 * collection from it, while the Registra methods move SituacaoMDFe between its status strings.
 */
using Constants;
using DataTransfer.DTO;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Domain.Vendas
{
    /// <summary>
    /// Root of the manifest aggregate. The four child lists are get-only and created with the
    /// object, so references to them held by callers stay valid across Atualiza, which clears and
    /// refills them in place rather than replacing them.
    /// </summary>
    public class MDFeBO : BasicBO
    {
        #region Fields

        private int idEmpresa;

        /// <summary>
        /// Key of the state registration. Zero means none, and InscricaoEstadual then returns null
        /// without touching the repository.
        /// </summary>
        private int idInscricaoEstadual;

        /// <summary>
        /// Cache behind InscricaoEstadual. It is filled on the first read and set back to null
        /// whenever IdInscricaoEstadual changes, so a record loaded for an old key is not returned
        /// for a new one.
        /// </summary>
        private InscricaoEstadualBO inscricaoEstadual;

        private int id;

        /// <summary>
        /// Environment name kept as text; IsAmbienteProducao compares it with an exact literal.
        /// </summary>
        private string ambiente;

        /// <summary>
        /// Status text written by Atualiza and the Registra methods. The three Is* flags read it by
        /// exact, case-sensitive comparison, so only the literal strings used there count.
        /// </summary>
        private string situacaoMdfe;

        private string numeroReciboSefaz;

        private string chaveDeAcesso;

        private string numeroProtocoloAutorizacao;

        private string codigoDaUFDoEmitente;

        private int tipoDoEmitente;

        private int tipoDoTransportador;

        private int modeloDoManifesto;

        private string serieDoManifesto;

        private string numeroDoManifesto;

        private string codigoDoManifesto;

        private string digitoVerificadorDoManifesto;

        private int modal;

        private DateTime dataDeEmissao;

        private int tipoDeEmissao;

        private int processoDeEmissao;

        private string versaoDoProcessoDeEmissao;

        private int idMunicipioOrigem;

        private int idMunicipioDestino;

        /// <summary>
        /// Route states kept as one string; nothing in this class parses or splits it.
        /// </summary>
        private string siglasDasUFsDoPercurso;

        private string versaoModal;

        private bool isTransportadorTerceirizado;

        private string ciot;

        private string cpfResponsavelCiot;

        private string cnpjResponsavelCiot;

        private string cpfContratante;

        private string cnpjContratante;

        private string codigoAgendamentoPorto;

        private string infoAdicionaisFisco;

        private string infoComplementaresContribuinte;

        /// <summary>
        /// Written by RegistraAutorizacaoDeUso and Atualiza and held as plain text; no XML handling
        /// happens here.
        /// </summary>
        private string arquivoXml;

        /// <summary>
        /// Single optional child, null when the DTO carries none. Unlike the list children it
        /// receives no IdMDFe, repositorio or handler from this object.
        /// </summary>
        private Seguro infoSeguro;

        /// <summary>
        /// Attached through AdicionaProdutoPredominante, which also subscribes its MDFeChanged
        /// handler, and detached through RemoveProdutoPredominante, which unsubscribes it.
        /// </summary>
        private ProdutoPredominante infoProdutoPredominante;

        #endregion Fields

        #region Properties

        /// <summary>
        /// Invoices carried by the manifest. Add and remove them through AdicionaNotaFiscal and
        /// RemoveNotaFiscal rather than the list itself; otherwise the child keeps whatever IdMDFe
        /// it had and the event subscription is skipped or left behind.
        /// </summary>
        public List<NotaFiscal> NotasFiscais { get; } = new List<NotaFiscal>();

        /// <summary>
        /// CTe links. AdicionaCTe stamps IdMDFe but subscribes no handler, so a later Id
        /// notification from this manifest is not copied onto entries already in the list.
        /// </summary>
        public List<CTe> CTes { get; } = new List<CTe>();

        /// <summary>
        /// Drivers; same attach and detach rules as NotasFiscais, through AdicionaCondutor and
        /// RemoveCondutor.
        /// </summary>
        public List<Condutor> Condutores { get; } = new List<Condutor>();

        /// <summary>
        /// Vehicles; same attach and detach rules as NotasFiscais, through AdicionaVeiculo and
        /// RemoveVeiculo.
        /// </summary>
        public List<Veiculo> Veiculos { get; } = new List<Veiculo>();

        /// <summary>
        /// Pattern shared by every setter in this file: an equal value returns at once so no
        /// notification fires; otherwise the field is written before the change is announced, so
        /// any listener that reads the property back gets the new value.
        /// </summary>
        public int IdEmpresa
        {
            get { return idEmpresa; }
            set
            {
                if (idEmpresa == value) return;
                idEmpresa = value;
                OnPropertyChanged(nameof(IdEmpresa));
            }
        }

        public int IdInscricaoEstadual
        {
            get { return idInscricaoEstadual; }
            set
            {
                if (idInscricaoEstadual == value) return;
                idInscricaoEstadual = value;
                // Dropping the cache before notifying means a listener that reads
                // InscricaoEstadual in response to this change triggers a fresh lookup for the new
                // key instead of getting the old record.
                inscricaoEstadual = null;
                OnPropertyChanged(nameof(InscricaoEstadual));
                OnPropertyChanged(nameof(IdInscricaoEstadual));
            }
        }

        public string Ambiente
        {
            get { return ambiente; }
            set
            {
                // Ordinal comparison: values that differ only in letter case or accents count as a
                // change and raise notifications.
                if (string.Equals(ambiente, value, StringComparison.Ordinal)) return;
                ambiente = value;
                // IsAmbienteProducao has no field of its own, so its notification is raised here
                // whenever the text it is computed from changes.
                OnPropertyChanged(nameof(IsAmbienteProducao));
                OnPropertyChanged(nameof(Ambiente));
            }
        }

        public string SituacaoMDFe
        {
            get { return situacaoMdfe; }
            set
            {
                if (string.Equals(situacaoMdfe, value, StringComparison.Ordinal)) return;
                situacaoMdfe = value;
                // The three derived flags are announced before the property itself; the field is
                // already written, so each flag already reflects the new status when its handlers
                // run.
                OnPropertyChanged(nameof(IsAutorizado));
                OnPropertyChanged(nameof(IsEncerrado));
                OnPropertyChanged(nameof(IsCancelado));
                OnPropertyChanged(nameof(SituacaoMDFe));
            }
        }

        public string NumeroReciboSefaz
        {
            get { return numeroReciboSefaz; }
            set
            {
                if (string.Equals(numeroReciboSefaz, value, StringComparison.Ordinal)) return;
                numeroReciboSefaz = value;
                OnPropertyChanged(nameof(NumeroReciboSefaz));
            }
        }

        public string ChaveDeAcesso
        {
            get { return chaveDeAcesso; }
            set
            {
                if (string.Equals(chaveDeAcesso, value, StringComparison.Ordinal)) return;
                chaveDeAcesso = value;
                OnPropertyChanged(nameof(ChaveDeAcesso));
            }
        }

        public string NumeroProtocoloAutorizacao
        {
            get { return numeroProtocoloAutorizacao; }
            set
            {
                if (string.Equals(numeroProtocoloAutorizacao, value, StringComparison.Ordinal)) return;
                numeroProtocoloAutorizacao = value;
                OnPropertyChanged(nameof(NumeroProtocoloAutorizacao));
            }
        }

        public string CodigoDaUFDoEmitente
        {
            get { return codigoDaUFDoEmitente; }
            set
            {
                if (string.Equals(codigoDaUFDoEmitente, value, StringComparison.Ordinal)) return;
                codigoDaUFDoEmitente = value;
                OnPropertyChanged(nameof(CodigoDaUFDoEmitente));
            }
        }

        public int TipoDoEmitente
        {
            get { return tipoDoEmitente; }
            set
            {
                if (tipoDoEmitente == value) return;
                tipoDoEmitente = value;
                OnPropertyChanged(nameof(TipoDoEmitente));
            }
        }

        public int TipoDoTransportador
        {
            get { return tipoDoTransportador; }
            set
            {
                if (tipoDoTransportador == value) return;
                tipoDoTransportador = value;
                OnPropertyChanged(nameof(TipoDoTransportador));
            }
        }

        public int ModeloDoManifesto
        {
            get { return modeloDoManifesto; }
            set
            {
                if (modeloDoManifesto == value) return;
                modeloDoManifesto = value;
                OnPropertyChanged(nameof(ModeloDoManifesto));
            }
        }

        public string SerieDoManifesto
        {
            get { return serieDoManifesto; }
            set
            {
                if (string.Equals(serieDoManifesto, value, StringComparison.Ordinal)) return;
                serieDoManifesto = value;
                OnPropertyChanged(nameof(SerieDoManifesto));
            }
        }

        public string NumeroDoManifesto
        {
            get { return numeroDoManifesto; }
            set
            {
                if (string.Equals(numeroDoManifesto, value, StringComparison.Ordinal)) return;
                numeroDoManifesto = value;
                OnPropertyChanged(nameof(NumeroDoManifesto));
            }
        }

        public string CodigoDoManifesto
        {
            get { return codigoDoManifesto; }
            set
            {
                if (string.Equals(codigoDoManifesto, value, StringComparison.Ordinal)) return;
                codigoDoManifesto = value;
                OnPropertyChanged(nameof(CodigoDoManifesto));
            }
        }

        public string DigitoVerificadorDoManifesto
        {
            get { return digitoVerificadorDoManifesto; }
            set
            {
                if (string.Equals(digitoVerificadorDoManifesto, value, StringComparison.Ordinal)) return;
                digitoVerificadorDoManifesto = value;
                OnPropertyChanged(nameof(DigitoVerificadorDoManifesto));
            }
        }

        public int Modal
        {
            get { return modal; }
            set
            {
                if (modal == value) return;
                modal = value;
                OnPropertyChanged(nameof(Modal));
            }
        }

        public DateTime DataDeEmissao
        {
            get { return dataDeEmissao; }
            set
            {
                // DateTime.Equals compares ticks only, so a value with the same ticks but a
                // different Kind counts as unchanged and the stored Kind is kept.
                if (DateTime.Equals(dataDeEmissao, value)) return;
                dataDeEmissao = value;
                OnPropertyChanged(nameof(DataDeEmissao));
            }
        }

        public int TipoDeEmissao
        {
            get { return tipoDeEmissao; }
            set
            {
                if (tipoDeEmissao == value) return;
                tipoDeEmissao = value;
                OnPropertyChanged(nameof(TipoDeEmissao));
            }
        }

        public int ProcessoDeEmissao
        {
            get { return processoDeEmissao; }
            set
            {
                if (processoDeEmissao == value) return;
                processoDeEmissao = value;
                OnPropertyChanged(nameof(ProcessoDeEmissao));
            }
        }

        public string VersaoDoProcessoDeEmissao
        {
            get { return versaoDoProcessoDeEmissao; }
            set
            {
                if (string.Equals(versaoDoProcessoDeEmissao, value, StringComparison.Ordinal)) return;
                versaoDoProcessoDeEmissao = value;
                OnPropertyChanged(nameof(VersaoDoProcessoDeEmissao));
            }
        }

        /// <summary>
        /// Only the municipality key is stored here; Atualiza takes it from the Id of the DTO's
        /// MunicipioDeOrigem.
        /// </summary>
        public int IdMunicipioOrigem
        {
            get { return idMunicipioOrigem; }
            set
            {
                if (idMunicipioOrigem == value) return;
                idMunicipioOrigem = value;
                OnPropertyChanged(nameof(IdMunicipioOrigem));
            }
        }

        public int IdMunicipioDestino
        {
            get { return idMunicipioDestino; }
            set
            {
                if (idMunicipioDestino == value) return;
                idMunicipioDestino = value;
                OnPropertyChanged(nameof(IdMunicipioDestino));
            }
        }

        public string SiglasDasUFsDoPercurso
        {
            get { return siglasDasUFsDoPercurso; }
            set
            {
                if (string.Equals(siglasDasUFsDoPercurso, value, StringComparison.Ordinal)) return;
                siglasDasUFsDoPercurso = value;
                OnPropertyChanged(nameof(SiglasDasUFsDoPercurso));
            }
        }

        public string VersaoModal
        {
            get { return versaoModal; }
            set
            {
                if (string.Equals(versaoModal, value, StringComparison.Ordinal)) return;
                versaoModal = value;
                OnPropertyChanged(nameof(VersaoModal));
            }
        }

        public bool IsTransportadorTerceirizado
        {
            get { return isTransportadorTerceirizado; }
            set
            {
                if (isTransportadorTerceirizado == value) return;
                isTransportadorTerceirizado = value;
                OnPropertyChanged(nameof(IsTransportadorTerceirizado));
            }
        }

        public string Ciot
        {
            get { return ciot; }
            set
            {
                if (string.Equals(ciot, value, StringComparison.Ordinal)) return;
                ciot = value;
                OnPropertyChanged(nameof(Ciot));
            }
        }

        public string CpfResponsavelCiot
        {
            get { return cpfResponsavelCiot; }
            set
            {
                if (string.Equals(cpfResponsavelCiot, value, StringComparison.Ordinal)) return;
                cpfResponsavelCiot = value;
                OnPropertyChanged(nameof(CpfResponsavelCiot));
            }
        }

        public string CnpjResponsavelCiot
        {
            get { return cnpjResponsavelCiot; }
            set
            {
                if (string.Equals(cnpjResponsavelCiot, value, StringComparison.Ordinal)) return;
                cnpjResponsavelCiot = value;
                OnPropertyChanged(nameof(CnpjResponsavelCiot));
            }
        }

        public string CpfContratante
        {
            get { return cpfContratante; }
            set
            {
                if (string.Equals(cpfContratante, value, StringComparison.Ordinal)) return;
                cpfContratante = value;
                OnPropertyChanged(nameof(CpfContratante));
            }
        }

        public string CnpjContratante
        {
            get { return cnpjContratante; }
            set
            {
                if (string.Equals(cnpjContratante, value, StringComparison.Ordinal)) return;
                cnpjContratante = value;
                OnPropertyChanged(nameof(CnpjContratante));
            }
        }

        public string CodigoAgendamentoPorto
        {
            get { return codigoAgendamentoPorto; }
            set
            {
                if (string.Equals(codigoAgendamentoPorto, value, StringComparison.Ordinal)) return;
                codigoAgendamentoPorto = value;
                OnPropertyChanged(nameof(CodigoAgendamentoPorto));
            }
        }

        public string InfoAdicionaisFisco
        {
            get { return infoAdicionaisFisco; }
            set
            {
                if (string.Equals(infoAdicionaisFisco, value, StringComparison.Ordinal)) return;
                infoAdicionaisFisco = value;
                OnPropertyChanged(nameof(InfoAdicionaisFisco));
            }
        }

        public string InfoComplementaresContribuinte
        {
            get { return infoComplementaresContribuinte; }
            set
            {
                if (string.Equals(infoComplementaresContribuinte, value, StringComparison.Ordinal)) return;
                infoComplementaresContribuinte = value;
                OnPropertyChanged(nameof(InfoComplementaresContribuinte));
            }
        }

        public string ArquivoXml
        {
            get { return arquivoXml; }
            set
            {
                if (string.Equals(arquivoXml, value, StringComparison.Ordinal)) return;
                arquivoXml = value;
                OnPropertyChanged(nameof(ArquivoXml));
            }
        }

        public Seguro InfoSeguro
        {
            get { return infoSeguro; }
            set
            {
                // object.Equals returns true for the same reference and false when exactly one
                // side is null; otherwise it defers to the stored instance's Equals, so whether a
                // freshly built Seguro counts as a change depends on that method.
                if (object.Equals(infoSeguro, value)) return;
                infoSeguro = value;
                OnPropertyChanged(nameof(InfoSeguro));
            }
        }

        public ProdutoPredominante InfoProdutoPredominante
        {
            get { return infoProdutoPredominante; }
            set
            {
                // Same comparison as InfoSeguro. AdicionaProdutoPredominante and
                // RemoveProdutoPredominante both go through this setter, so attaching or detaching
                // a product raises this notification.
                if (object.Equals(infoProdutoPredominante, value)) return;
                infoProdutoPredominante = value;
                OnPropertyChanged(nameof(InfoProdutoPredominante));
            }
        }

        #endregion Properties

        #region Computed properties

        /// <summary>
        /// Exact, case-sensitive match: "Produção" gives true, while "producao", "PRODUÇÃO" or a
        /// null Ambiente give false.
        /// </summary>
        public bool IsAmbienteProducao => (Ambiente == "Produção");

        /// <summary>
        /// True only for the text RegistraAutorizacaoDeUso writes. The flags share one field, so
        /// after RegistraEncerramento or RegistraCancelamento this reads false again.
        /// </summary>
        public bool IsAutorizado => (SituacaoMDFe == "Autorizado");

        /// <summary>
        /// Matches the text RegistraEncerramento writes.
        /// </summary>
        public bool IsEncerrado => (SituacaoMDFe == "Encerrado");

        /// <summary>
        /// Matches the text RegistraCancelamento writes.
        /// </summary>
        public bool IsCancelado => (SituacaoMDFe == "Cancelado");

        /// <summary>
        /// Lazily loaded registration record for IdInscricaoEstadual, fetched through the
        /// repository on first access and cached until the key changes.
        /// </summary>
        public InscricaoEstadualBO InscricaoEstadual
        {
            get
            {
                // A zero key means no registration: null is returned with no lookup, and nothing
                // is cached.
                if (idInscricaoEstadual == 0) return null;
                // Later reads with the same key return the cached instance without another
                // repository call.
                if (inscricaoEstadual != null) return inscricaoEstadual;
                // Loads by key through the repositorio inherited from BasicBO, so that field must
                // be set before the first read with a nonzero key. A missing record throws instead
                // of returning null, so an unknown nonzero key surfaces as an exception to whoever
                // reads this property.
                inscricaoEstadual = repositorio.InscricoesEstaduais.Consulta(idInscricaoEstadual)
                   ?? throw new Exception("Inscrição estadual não encontrada!");
                // The loaded record gets this object's repositorio only when it has none of its
                // own; a repository it already carries is kept.
                inscricaoEstadual.Repositorio = inscricaoEstadual.Repositorio ?? repositorio;
                return inscricaoEstadual;
            }
        }

        #endregion Computed properties

        #region Methods

        /// <summary>
        /// Attaches an invoice. It is stamped with this manifest's current Id and repositorio, and
        /// its MDFeChanged handler is subscribed, so whenever this object later raises a
        /// notification named Id or Repositorio the invoice copies the new value.
        /// </summary>
        public void AdicionaNotaFiscal(NotaFiscal notaFiscal)
        {
            NotasFiscais.Add(notaFiscal);
            // Whatever IdMDFe the caller set is overwritten here; in Atualiza the value copied
            // from the DTO is replaced by this manifest's Id.
            notaFiscal.IdMDFe = Id;
            notaFiscal.Repositorio = repositorio;
            // Adding the same instance twice lists it twice and subscribes its handler twice, and
            // one RemoveNotaFiscal call then takes away only one of each.
            PropertyChanged += notaFiscal.MDFeChanged;
        }

        /// <summary>
        /// Adds the invoices in enumeration order. Passing NotasFiscais itself throws
        /// InvalidOperationException, because the list grows while it is being enumerated.
        /// </summary>
        public void AdicionaNotasFiscais(IEnumerable<NotaFiscal> notasFiscais)
        {
            foreach (var notaFiscal in notasFiscais)
            {
                AdicionaNotaFiscal(notaFiscal);
            }
        }

        /// <summary>
        /// Attaches a driver with the same stamping and subscription as AdicionaNotaFiscal.
        /// </summary>
        public void AdicionaCondutor(Condutor condutor)
        {
            Condutores.Add(condutor);
            condutor.IdMDFe = Id;
            condutor.Repositorio = repositorio;
            PropertyChanged += condutor.MDFeChanged;
        }

        public void AdicionaCondutores(IEnumerable<Condutor> condutores)
        {
            foreach (var notaFiscal in condutores)
            {
                AdicionaCondutor(notaFiscal);
            }
        }

        /// <summary>
        /// Attaches a vehicle with the same stamping and subscription as AdicionaNotaFiscal.
        /// </summary>
        public void AdicionaVeiculo(Veiculo veiculo)
        {
            Veiculos.Add(veiculo);
            veiculo.IdMDFe = Id;
            veiculo.Repositorio = repositorio;
            PropertyChanged += veiculo.MDFeChanged;
        }

        public void AdicionaVeiculos(IEnumerable<Veiculo> veiculos)
        {
            foreach (var item in veiculos)
            {
                AdicionaVeiculo(item);
            }
        }

        /// <summary>
        /// A null argument is ignored and any current product stays. Otherwise the new product
        /// replaces InfoProdutoPredominante without unsubscribing the previous one's handler, so
        /// call RemoveProdutoPredominante first, as Atualiza does.
        /// </summary>
        public void AdicionaProdutoPredominante(ProdutoPredominante produtoPredominante)
        {
            if (produtoPredominante == null) return;
            // The setter runs before the product is stamped, so listeners on this object are
            // notified while the product still has its old IdMDFe and repositorio.
            InfoProdutoPredominante = produtoPredominante;
            produtoPredominante.IdMDFe = Id;
            produtoPredominante.Repositorio = repositorio;
            PropertyChanged += produtoPredominante.MDFeChanged;
        }

        /// <summary>
        /// Detaches one occurrence. List.Remove returns false for an absent item, and removing a
        /// handler that is not subscribed does nothing, so passing an invoice that is not attached
        /// changes nothing. The invoice keeps its IdMDFe and repositorio.
        /// </summary>
        public void RemoveNotaFiscal(NotaFiscal notaFiscal)
        {
            // Any exception is swallowed. For a null argument, List.Remove runs first and removes
            // a null entry if one exists, and then reading the handler of null throws
            // NullReferenceException, which is caught here.
            try
            {
                NotasFiscais.Remove(notaFiscal);
                PropertyChanged -= notaFiscal.MDFeChanged;
            }
            catch
            {
                //ignore
            }
        }

        /// <summary>
        /// When clearing the list, pass a copy such as NotasFiscais.ToList(), as Atualiza does.
        /// Enumerating NotasFiscais itself while RemoveNotaFiscal shrinks it throws
        /// InvalidOperationException from the enumerator, which the per-item catch does not cover.
        /// </summary>
        public void RemoveNotasFiscais(IEnumerable<NotaFiscal> notasFiscais)
        {
            foreach (var notaFiscal in notasFiscais)
            {
                RemoveNotaFiscal(notaFiscal);
            }
        }

        /// <summary>
        /// Same behaviour as RemoveNotaFiscal: one occurrence is removed, its handler is
        /// unsubscribed, and any exception is swallowed.
        /// </summary>
        public void RemoveVeiculo(Veiculo veiculo)
        {
            try
            {
                Veiculos.Remove(veiculo);
                PropertyChanged -= veiculo.MDFeChanged;
            }
            catch
            {
                //ignore
            }
        }

        /// <summary>
        /// Needs a copy of Veiculos when clearing all vehicles, for the same reason as
        /// RemoveNotasFiscais.
        /// </summary>
        public void RemoveVeiculos(IEnumerable<Veiculo> veiculos)
        {
            foreach (var item in veiculos)
            {
                RemoveVeiculo(item);
            }
        }

        /// <summary>
        /// Same behaviour as RemoveNotaFiscal, applied to drivers.
        /// </summary>
        public void RemoveCondutor(Condutor condutor)
        {
            try
            {
                Condutores.Remove(condutor);
                PropertyChanged -= condutor.MDFeChanged;
            }
            catch
            {
                //ignore
            }
        }

        /// <summary>
        /// Needs a copy of Condutores when clearing all drivers, for the same reason as
        /// RemoveNotasFiscais.
        /// </summary>
        public void RemoveCondutores(IEnumerable<Condutor> condutores)
        {
            foreach (var condutor in condutores)
            {
                RemoveCondutor(condutor);
            }
        }

        /// <summary>
        /// Unsubscribes the current product's handler and then clears InfoProdutoPredominante,
        /// which raises its notification; with no product it returns at once. The removed product
        /// keeps its IdMDFe and repositorio.
        /// </summary>
        public void RemoveProdutoPredominante()
        {
            try
            {
                if (InfoProdutoPredominante == null) return;
                PropertyChanged -= InfoProdutoPredominante.MDFeChanged;
                InfoProdutoPredominante = null;
            }
            catch
            {
                //ignore
            }
        }

        /// <summary>
        /// Unlike the other Adiciona methods, no handler is subscribed, because CTe has no
        /// MDFeChanged. IdMDFe is set once from the current Id and stored in the nullable field.
        /// </summary>
        public void AdicionaCTe(CTe cte)
        {
            CTes.Add(cte);
            cte.IdMDFe = Id;
            cte.Repositorio = repositorio;
        }

        public void AdicionaCTes(IEnumerable<CTe> ctes)
        {
            foreach (var cte in ctes)
            {
                AdicionaCTe(cte);
            }
        }

        /// <summary>
        /// Only removes the list entry; there is no subscription to undo.
        /// </summary>
        public void RemoveCTe(CTe cte)
        {
            try
            {
                CTes.Remove(cte);
            }
            catch
            {
                //ignore
            }
        }

        public void RemoveCTes(IEnumerable<CTe> ctes)
        {
            foreach (var cte in ctes)
            {
                RemoveCTe(cte);
            }
        }

        /// <summary>
        /// Copies every scalar from the DTO through the property setters, so only values that
        /// differ raise notifications, and then replaces each child collection with new objects
        /// built from the DTO. Id and Repositorio are not copied, so the rebuilt children get this
        /// object's existing values. The DTO's child collections and its municipalities are
        /// dereferenced without checks, so they must not be null.
        /// </summary>
        public void Atualiza(MDFeDTO mdfeDTO)
        {
            Ambiente = mdfeDTO.Ambiente;
            ArquivoXml = mdfeDTO.ArquivoXml;
            ChaveDeAcesso = mdfeDTO.ChaveDeAcesso;
            CodigoAgendamentoPorto = mdfeDTO.CodigoAgendamentoPorto;
            CodigoDaUFDoEmitente = mdfeDTO.CodigoDaUFDoEmitente;
            CodigoDoManifesto = mdfeDTO.CodigoDoManifesto;
            DataDeEmissao = mdfeDTO.DataDeEmissao;
            DigitoVerificadorDoManifesto = mdfeDTO.DigitoVerificadorDoManifesto;
            IdEmpresa = mdfeDTO.IdEmpresa;
            // When the key differs, the setter also clears the cached InscricaoEstadual, so the
            // next read loads the record for the DTO's key.
            IdInscricaoEstadual = mdfeDTO.IdInscricaoEstadual;
            // Only the municipality Ids are kept. A null MunicipioDeOrigem or MunicipioDeDestino
            // throws NullReferenceException here, after the earlier properties have already been
            // written, which leaves the object partly updated.
            IdMunicipioOrigem = mdfeDTO.MunicipioDeOrigem.Id;
            IdMunicipioDestino = mdfeDTO.MunicipioDeDestino.Id;
            InfoAdicionaisFisco = mdfeDTO.InfoAdicionaisFisco;
            InfoComplementaresContribuinte = mdfeDTO.InfoComplementaresContribuinte;
            Modal = mdfeDTO.Modal;
            ModeloDoManifesto = mdfeDTO.ModeloDoManifesto;
            NumeroDoManifesto = mdfeDTO.NumeroDoManifesto;
            NumeroProtocoloAutorizacao = mdfeDTO.NumeroProtocoloAutorizacao;
            NumeroReciboSefaz = mdfeDTO.NumeroReciboSefaz;
            ProcessoDeEmissao = mdfeDTO.ProcessoDeEmissao;
            SerieDoManifesto = mdfeDTO.SerieDoManifesto;
            SiglasDasUFsDoPercurso = mdfeDTO.SiglasDasUFsDoPercurso;
            // The status is copied as text rather than through a Registra method, so any string in
            // the DTO is accepted. The Is* notifications still fire when it changes.
            SituacaoMDFe = mdfeDTO.SituacaoMDFe;
            TimeStamp = mdfeDTO.TimeStamp;
            TipoDeEmissao = mdfeDTO.TipoDeEmissao;
            TipoDoEmitente = mdfeDTO.TipoDoEmitente;
            TipoDoTransportador = mdfeDTO.TipoDoTransportador;
            VersaoDoProcessoDeEmissao = mdfeDTO.VersaoDoProcessoDeEmissao;
            VersaoModal = mdfeDTO.VersaoModal;
            IsTransportadorTerceirizado = mdfeDTO.IsTransportadorTerceirizado;
            Ciot = mdfeDTO.Ciot;
            CpfResponsavelCiot = mdfeDTO.CpfResponsavelCiot;
            CnpjResponsavelCiot = mdfeDTO.CnpjResponsavelCiot;
            CpfContratante = mdfeDTO.CpfContratante;
            CnpjContratante = mdfeDTO.CnpjContratante;

            // Works on a copy because RemoveNotaFiscal edits NotasFiscais; enumerating the live
            // list would throw as soon as the first removal is made.
            RemoveNotasFiscais(NotasFiscais.ToList());
            foreach (var notaFiscal in mdfeDTO.NotasFiscais)
            {
                // Each DTO invoice becomes a new NotaFiscal instead of updating an existing one.
                // Both CEPs come from the manifest-level InfoProdutoPredominante and are null when
                // the DTO has no product, while MunicipioDeDescarga must be non-null because it
                // supplies CodigoIbge and Nome.
                var mdfeNotaFiscal = new NotaFiscal
                {
                    CepCarregamento = mdfeDTO.InfoProdutoPredominante?.CepCarregamento,
                    CepDescarregamento = mdfeDTO.InfoProdutoPredominante?.CepDescarregamento,
                    ChaveDeAcesso = notaFiscal.ChaveDeAcesso,
                    CodigoDoMunicipioDescarga = notaFiscal.MunicipioDeDescarga.CodigoIbge,
                    DescricaoProdutoPredominante = notaFiscal.DescricaoProdutoPredominante,
                    GtinProdutoPredominante = notaFiscal.GtinProdutoPredominante,
                    Id = notaFiscal.Id,
                    IdMDFe = notaFiscal.IdMDFe,
                    NcmProdutoPredominante = notaFiscal.NcmProdutoPredominante,
                    NomeDoMunicipioDescarga = notaFiscal.MunicipioDeDescarga.Nome,
                    DataDeEmissao = notaFiscal.DataDeEmissao,
                    IdNotaFiscalDeEntrada = notaFiscal.IdNotaFiscalDeEntrada,
                    IdNotaFiscalDeSaida = notaFiscal.IdNotaFiscalDeSaida,
                    NumeroNotaFiscal = notaFiscal.NumeroNotaFiscal,
                    Quantidade = notaFiscal.Quantidade,
                    QuantidadeProdutoPredominante = notaFiscal.QuantidadeProdutoPredominante,
                    SerieNotaFiscal = notaFiscal.SerieNotaFiscal,
                    Valor = notaFiscal.Valor,
                };
                // Attached before its units are added, so the invoice already holds this
                // manifest's repositorio to hand on to each unit. Its IdMDFe from the DTO is
                // replaced here by this manifest's Id.
                AdicionaNotaFiscal(mdfeNotaFiscal);
                // Clears the units of the invoice just created, working on a copy for the same
                // reason as the invoice list. A new NotaFiscal starts with an empty list, so it is
                // still empty when the loop below fills it.
                mdfeNotaFiscal.RemoveUnidadesDeTransporte(mdfeNotaFiscal.UnidadesDeTransporte.ToList());
                foreach (var unidade in notaFiscal.UnidadesDeTransporte)
                {
                    // The unit keeps the IdMdfe copied from the DTO. Only IdNotaFiscal is
                    // overwritten by AdicionaUnidadeDeTransporte, using the invoice Id taken from
                    // the DTO.
                    var mdfeUnidadeDeTransporte = new UnidadeDeTransporte
                    {
                        Id = unidade.Id,
                        IdMdfe = unidade.IdMdfe,
                        IdNotaFiscal = unidade.IdNotaFiscal,
                        IdentificacaoDaUnidade = unidade.IdentificacaoDaUnidade,
                        QuantidadeRateada = unidade.QuantidadeRateada,
                        TipoDeUnidade = unidade.TipoDeUnidade,
                    };
                    mdfeNotaFiscal.AdicionaUnidadeDeTransporte(mdfeUnidadeDeTransporte);
                }
            }
            // Clears the CTe links through a copy and rebuilds them from IdCTe alone. AdicionaCTe
            // replaces the DTO's IdMDFe with this manifest's Id.
            RemoveCTes(CTes.ToList());
            foreach (var cte in mdfeDTO.CTes)
            {
                var mdfeCTe = new CTe
                {
                    IdCTe = cte.IdCTe,
                    IdMDFe = cte.IdMDFe,
                };
                AdicionaCTe(mdfeCTe);
            }
            // Drivers are rebuilt the same way: cleared through a copy, then each DTO entry
            // becomes a new Condutor whose IdMDFe is overwritten on attach.
            RemoveCondutores(Condutores.ToList());
            foreach (var condutor in mdfeDTO.Condutores)
            {
                var mdfeCondutor = new Condutor
                {
                    Id = condutor.Id,
                    IdMDFe = condutor.IdMDFe,
                    IdCondutor = condutor.IdCondutor,
                };
                AdicionaCondutor(mdfeCondutor);
            }
            // Vehicles are rebuilt the same way. The DTO's owner key is nullable, and
            // GetValueOrDefault stores 0 when it is null.
            RemoveVeiculos(Veiculos.ToList());
            foreach (var veiculo in mdfeDTO.Veiculos)
            {
                var mdfeVeiculo = new Veiculo
                {
                    Id = veiculo.Id,
                    IdMDFe = veiculo.IdMDFe,
                    IdProprietario = veiculo.IdProprietario.GetValueOrDefault(),
                    IdVeiculo = veiculo.IdVeiculo,
                };
                AdicionaVeiculo(mdfeVeiculo);
            }
            RemoveVeiculos(Veiculos.ToList());
            foreach (var veiculo in mdfeDTO.Veiculos)
            {
                var mdfeVeiculo = new Veiculo
                {
                    Id = veiculo.Id,
                    IdMDFe = veiculo.IdMDFe,
                    IdProprietario = veiculo.IdProprietario.GetValueOrDefault(),
                    IdVeiculo = veiculo.IdVeiculo,
                };
                AdicionaVeiculo(mdfeVeiculo);
            }
            // A null DTO insurance gives null. Otherwise a new Seguro with new nested objects is
            // built, and InfoResponsavel and InfoSeguradora are read without null checks, so the
            // DTO must supply both whenever it supplies InfoSeguro.
            InfoSeguro = mdfeDTO.InfoSeguro is null ? null : new Seguro
            {
                Averbacoes = mdfeDTO.InfoSeguro.Averbacoes,
                NumeroDaApolice = mdfeDTO.InfoSeguro.NumeroDaApolice,
                InfoResponsavel = new ResponsavelSeguro
                {
                    Cnpj = mdfeDTO.InfoSeguro.InfoResponsavel.Cnpj,
                    Cpf = mdfeDTO.InfoSeguro.InfoResponsavel.Cpf,
                    TipoDeResponsavel = mdfeDTO.InfoSeguro.InfoResponsavel.TipoDeResponsavel,
                },
                InfoSeguradora = new Seguradora
                {
                    Cnpj = mdfeDTO.InfoSeguro.InfoSeguradora.Cnpj,
                    IdSeguradora = mdfeDTO.InfoSeguro.InfoSeguradora.IdSeguradora,
                    Nome = mdfeDTO.InfoSeguro.InfoSeguradora.Nome,
                },

            };
            // The old product is detached first so its handler stops following this manifest; with
            // no DTO product, InfoProdutoPredominante is left null.
            RemoveProdutoPredominante();
            if (mdfeDTO.InfoProdutoPredominante != null)
            {
                var produtoPredominante = new ProdutoPredominante
                {
                    CepCarregamento = mdfeDTO.InfoProdutoPredominante.CepCarregamento,
                    CepDescarregamento = mdfeDTO.InfoProdutoPredominante.CepDescarregamento,
                    Descricao = mdfeDTO.InfoProdutoPredominante.Descricao,
                    Gtin = mdfeDTO.InfoProdutoPredominante.Gtin,
                    Ncm = mdfeDTO.InfoProdutoPredominante.Ncm,
                    TipoDeCarga = mdfeDTO.InfoProdutoPredominante.TipoDeCarga,
                };
                // Goes through AdicionaProdutoPredominante so the new product is stamped with this
                // manifest's Id and repositorio and subscribed like the list children.
                AdicionaProdutoPredominante(produtoPredominante);
            }
        }

        /// <summary>
        /// Records the transmission. The status becomes "Transmitido", which none of the Is* flags
        /// match, so all three read false afterwards, and the receipt number is stored. The current
        /// status is not checked, so calling this on an authorized manifest also resets it.
        /// </summary>
        public void RegistraTransmissao(string numeroDoReciboSefaz)
        {
            SituacaoMDFe = "Transmitido";
            NumeroReciboSefaz = numeroDoReciboSefaz;
        }

        /// <summary>
        /// Only the status changes; the receipt number and every other field keep their values.
        /// </summary>
        public void RegistraRejeicao()
        {
            SituacaoMDFe = "Rejeitado";
        }

        /// <summary>
        /// The status is written first, so the IsAutorizado notification fires while DataDeEmissao,
        /// ChaveDeAcesso, the protocol and the XML still hold their previous values. Handlers that
        /// read those fields on that notification see the old data.
        /// </summary>
        public void RegistraAutorizacaoDeUso(DateTime dataDeEmissao, string chaveDeAcesso, string numeroProtocoloAutorizacao, string arquivoXml)
        {
            SituacaoMDFe = "Autorizado";
            DataDeEmissao = dataDeEmissao;
            ChaveDeAcesso = chaveDeAcesso;
            NumeroProtocoloAutorizacao = numeroProtocoloAutorizacao;
            ArquivoXml = arquivoXml;
        }

        /// <summary>
        /// Only the status text changes, which makes IsCancelado true and the other two flags
        /// false.
        /// </summary>
        public void RegistraCancelamento()
        {
            SituacaoMDFe = "Cancelado";
        }

        /// <summary>
        /// Only the status text changes, which makes IsEncerrado true and the other two flags
        /// false.
        /// </summary>
        public void RegistraEncerramento()
        {
            SituacaoMDFe = "Encerrado";
        }

        #endregion Methods

        #region Classes

        /// <summary>
        /// Invoice entry of a manifest. It owns its transport units the same way the manifest owns
        /// its children: it stamps them with its own Id and repositorio and subscribes their
        /// NotaFiscalChanged handler.
        /// </summary>
        public class NotaFiscal : BasicBO
        {
            #region Classes

            /// <summary>
            /// Get-only and created with the object, so every new invoice starts with an empty
            /// list.
            /// </summary>
            public List<UnidadeDeTransporte> UnidadesDeTransporte { get; } = new List<UnidadeDeTransporte>();

            #endregion Classes

            #region Fields

            /// <summary>
            /// Key of the owning manifest, written by AdicionaNotaFiscal and refreshed by
            /// MDFeChanged.
            /// </summary>
            private int idMDFe;

            /// <summary>
            /// Nullable links to an outgoing or an incoming invoice. Both are copied from the DTO,
            /// and nothing here checks which one is set.
            /// </summary>
            private int? idNotaFiscalDeSaida;

            private int? idNotaFiscalDeEntrada;

            private string codigoDoMunicipioDescarga;

            private string nomeDoMunicipioDescarga;

            private string chaveDeAcesso;

            private string numeroNotaFiscal;

            private string serieNotaFiscal;

            private DateTime dataDeEmissao;

            private decimal quantidade;

            private decimal valor;

            private string descricaoProdutoPredominante;

            private decimal quantidadeProdutoPredominante;

            private string gtinProdutoPredominante;

            private string ncmProdutoPredominante;

            private string cepCarregamento;

            private string cepDescarregamento;

            #endregion Fields

            #region Properties

            public int IdMDFe
            {
                get { return idMDFe; }
                set
                {
                    if (idMDFe == value) return;
                    idMDFe = value;
                    OnPropertyChanged(nameof(IdMDFe));
                }
            }

            public int? IdNotaFiscalDeSaida
            {
                get { return idNotaFiscalDeSaida; }
                set
                {
                    // Nullable.Equals treats two nulls as equal and null against a value as
                    // different, so going from null to 0 raises a notification.
                    if (Nullable.Equals(idNotaFiscalDeSaida, value)) return;
                    idNotaFiscalDeSaida = value;
                    OnPropertyChanged(nameof(IdNotaFiscalDeSaida));
                }
            }

            public int? IdNotaFiscalDeEntrada
            {
                get { return idNotaFiscalDeEntrada; }
                set
                {
                    if (Nullable.Equals(idNotaFiscalDeEntrada, value)) return;
                    idNotaFiscalDeEntrada = value;
                    OnPropertyChanged(nameof(IdNotaFiscalDeEntrada));
                }
            }

            public string CodigoDoMunicipioDescarga
            {
                get { return codigoDoMunicipioDescarga; }
                set
                {
                    if (string.Equals(codigoDoMunicipioDescarga, value, StringComparison.Ordinal)) return;
                    codigoDoMunicipioDescarga = value;
                    OnPropertyChanged(nameof(CodigoDoMunicipioDescarga));
                }
            }

            public string NomeDoMunicipioDescarga
            {
                get { return nomeDoMunicipioDescarga; }
                set
                {
                    if (string.Equals(nomeDoMunicipioDescarga, value, StringComparison.Ordinal)) return;
                    nomeDoMunicipioDescarga = value;
                    OnPropertyChanged(nameof(NomeDoMunicipioDescarga));
                }
            }

            public string ChaveDeAcesso
            {
                get { return chaveDeAcesso; }
                set
                {
                    if (string.Equals(chaveDeAcesso, value, StringComparison.Ordinal)) return;
                    chaveDeAcesso = value;
                    OnPropertyChanged(nameof(ChaveDeAcesso));
                }
            }

            public string NumeroNotaFiscal
            {
                get { return numeroNotaFiscal; }
                set
                {
                    if (string.Equals(numeroNotaFiscal, value, StringComparison.Ordinal)) return;
                    numeroNotaFiscal = value;
                    OnPropertyChanged(nameof(NumeroNotaFiscal));
                }
            }

            public string SerieNotaFiscal
            {
                get { return serieNotaFiscal; }
                set
                {
                    if (string.Equals(serieNotaFiscal, value, StringComparison.Ordinal)) return;
                    serieNotaFiscal = value;
                    OnPropertyChanged(nameof(SerieNotaFiscal));
                }
            }

            public DateTime DataDeEmissao
            {
                get { return dataDeEmissao; }
                set
                {
                    if (DateTime.Equals(dataDeEmissao, value)) return;
                    dataDeEmissao = value;
                    OnPropertyChanged(nameof(DataDeEmissao));
                }
            }

            public decimal Quantidade
            {
                get { return quantidade; }
                set
                {
                    // decimal.Equals compares numeric value only, so 1.0m and 1.00m count as
                    // equal, and the stored scale is kept.
                    if (decimal.Equals(quantidade, value)) return;
                    quantidade = value;
                    OnPropertyChanged(nameof(Quantidade));
                }
            }

            public decimal Valor
            {
                get { return valor; }
                set
                {
                    if (decimal.Equals(valor, value)) return;
                    valor = value;
                    OnPropertyChanged(nameof(Valor));
                }
            }

            public string DescricaoProdutoPredominante
            {
                get { return descricaoProdutoPredominante; }
                set
                {
                    if (string.Equals(descricaoProdutoPredominante, value, StringComparison.Ordinal)) return;
                    descricaoProdutoPredominante = value;
                    OnPropertyChanged(nameof(DescricaoProdutoPredominante));
                }
            }

            public decimal QuantidadeProdutoPredominante
            {
                get { return quantidadeProdutoPredominante; }
                set
                {
                    if (decimal.Equals(quantidadeProdutoPredominante, value)) return;
                    quantidadeProdutoPredominante = value;
                    OnPropertyChanged(nameof(QuantidadeProdutoPredominante));
                }
            }

            public string GtinProdutoPredominante
            {
                get { return gtinProdutoPredominante; }
                set
                {
                    if (string.Equals(gtinProdutoPredominante, value, StringComparison.Ordinal)) return;
                    gtinProdutoPredominante = value;
                    OnPropertyChanged(nameof(GtinProdutoPredominante));
                }
            }

            public string NcmProdutoPredominante
            {
                get { return ncmProdutoPredominante; }
                set
                {
                    if (string.Equals(ncmProdutoPredominante, value, StringComparison.Ordinal)) return;
                    ncmProdutoPredominante = value;
                    OnPropertyChanged(nameof(NcmProdutoPredominante));
                }
            }

            /// <summary>
            /// Filled from the manifest's predominant product during Atualiza, not from the invoice
            /// DTO; the same holds for CepDescarregamento.
            /// </summary>
            public string CepCarregamento
            {
                get { return cepCarregamento; }
                set
                {
                    if (string.Equals(cepCarregamento, value, StringComparison.Ordinal)) return;
                    cepCarregamento = value;
                    OnPropertyChanged(nameof(CepCarregamento));
                }
            }

            public string CepDescarregamento
            {
                get { return cepDescarregamento; }
                set
                {
                    if (string.Equals(cepDescarregamento, value, StringComparison.Ordinal)) return;
                    cepDescarregamento = value;
                    OnPropertyChanged(nameof(CepDescarregamento));
                }
            }

            #endregion Properties

            #region Methods

            /// <summary>
            /// Stamps the unit with this invoice's Id and repositorio and subscribes its
            /// NotaFiscalChanged handler. The unit's IdMdfe is left as it was.
            /// </summary>
            public void AdicionaUnidadeDeTransporte(UnidadeDeTransporte unidade)
            {
                UnidadesDeTransporte.Add(unidade);
                unidade.IdNotaFiscal = Id;
                unidade.Repositorio = repositorio;
                // Adding the same unit twice lists it twice and subscribes its handler twice,
                // matching the manifest-level Adiciona methods.
                PropertyChanged += unidade.NotaFiscalChanged;
            }

            public void AdicionaUnidadesDeTransporte(IEnumerable<UnidadeDeTransporte> unidades)
            {
                foreach (var unidade in unidades)
                {
                    AdicionaUnidadeDeTransporte(unidade);
                }
            }

            /// <summary>
            /// Removes one occurrence and unsubscribes its handler, swallowing any exception, as
            /// RemoveNotaFiscal does.
            /// </summary>
            public void RemoveUnidadeDeTransporte(UnidadeDeTransporte unidade)
            {
                try
                {
                    UnidadesDeTransporte.Remove(unidade);
                    PropertyChanged -= unidade.NotaFiscalChanged;
                }
                catch
                {
                    //ignore
                }
            }

            /// <summary>
            /// Pass a copy of UnidadesDeTransporte when clearing all units, as Atualiza does, or
            /// the enumeration throws once the list shrinks.
            /// </summary>
            public void RemoveUnidadesDeTransporte(IEnumerable<UnidadeDeTransporte> unidades)
            {
                foreach (var unidade in unidades)
                {
                    RemoveUnidadeDeTransporte(unidade);
                }
            }

            /// <summary>
            /// Handler subscribed by MDFeBO.AdicionaNotaFiscal. It reacts only to notifications
            /// named Id or Repositorio; every other property name raised by the manifest is
            /// ignored.
            /// </summary>
            public void MDFeChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
            {
                switch (e.PropertyName)
                {
                    case nameof(Id):
                        // The sender is cast with as, so a sender that is not an MDFeBO yields
                        // null and this line throws NullReferenceException.
                        IdMDFe = (sender as MDFeBO).Id;
                        break;

                    case nameof(Repositorio):
                        // Writes the field without raising a notification, so units subscribed to
                        // this invoice keep their previous repositorio.
                        repositorio = (sender as MDFeBO).Repositorio;
                        break;
                }
            }

            #endregion Methods
        }

        /// <summary>
        /// Link from a manifest to a CTe by key. IdMDFe is nullable here, while the other child
        /// types use a plain int.
        /// </summary>
        public class CTe : BasicBO
        {
            #region Fields

            private int idCTe;

            private int? idMDFe;

            #endregion Fields

            #region Properties

            public int IdCTe
            {
                get { return idCTe; }
                set
                {
                    if (idCTe == value) return;
                    idCTe = value;
                    OnPropertyChanged(nameof(IdCTe));
                }
            }

            public int? IdMDFe
            {
                get { return idMDFe; }
                set
                {
                    if (Nullable.Equals(idMDFe, value)) return;
                    idMDFe = value;
                    OnPropertyChanged(nameof(IdMDFe));
                }
            }

            #endregion Properties
        }

        /// <summary>
        /// Transport unit of one invoice, linked to it through IdNotaFiscal and kept current by
        /// NotaFiscalChanged.
        /// </summary>
        public class UnidadeDeTransporte : BasicBO
        {
            #region Fields

            /// <summary>
            /// No handler touches this field; it keeps the value copied from the DTO.
            /// </summary>
            private int idMdfe;

            private int idNotaFiscal;

            private int tipoDeUnidade;

            private string identificacaoDaUnidade;

            private decimal quantidadeRateada;

            #endregion Fields

            #region Properties

            public int IdMdfe
            {
                get { return idMdfe; }
                set
                {
                    if (idMdfe == value) return;
                    idMdfe = value;
                    OnPropertyChanged(nameof(IdMdfe));
                }
            }

            public int IdNotaFiscal
            {
                get { return idNotaFiscal; }
                set
                {
                    if (idNotaFiscal == value) return;
                    idNotaFiscal = value;
                    OnPropertyChanged(nameof(IdNotaFiscal));
                }
            }

            public int TipoDeUnidade
            {
                get { return tipoDeUnidade; }
                set
                {
                    if (tipoDeUnidade == value) return;
                    tipoDeUnidade = value;
                    OnPropertyChanged(nameof(TipoDeUnidade));
                }
            }

            public string IdentificacaoDaUnidade
            {
                get { return identificacaoDaUnidade; }
                set
                {
                    if (string.Equals(identificacaoDaUnidade, value, StringComparison.Ordinal)) return;
                    identificacaoDaUnidade = value;
                    OnPropertyChanged(nameof(IdentificacaoDaUnidade));
                }
            }

            public decimal QuantidadeRateada
            {
                get { return quantidadeRateada; }
                set
                {
                    if (decimal.Equals(quantidadeRateada, value)) return;
                    quantidadeRateada = value;
                    OnPropertyChanged(nameof(QuantidadeRateada));
                }
            }
            #endregion Properties

            #region Methods

            /// <summary>
            /// Handler subscribed by NotaFiscal.AdicionaUnidadeDeTransporte. Notifications named Id
            /// update IdNotaFiscal, those named Repositorio replace the field, and all others are
            /// ignored. A sender that is not a NotaFiscal makes the cast yield null and the access
            /// throw.
            /// </summary>
            public void NotaFiscalChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
            {
                switch (e.PropertyName)
                {
                    case nameof(Id):
                        IdNotaFiscal = (sender as NotaFiscal).Id;
                        break;

                    case nameof(Repositorio):
                        repositorio = (sender as NotaFiscal).Repositorio;
                        break;
                }
            }

            #endregion Methods

        }

        /// <summary>
        /// Driver entry of a manifest, holding only the manifest key and the driver key.
        /// </summary>
        public class Condutor : BasicBO
        {
            #region Fields

            private int idMDFe;

            private int idCondutor;

            #endregion Fields

            #region Properties

            public int IdMDFe
            {
                get { return idMDFe; }
                set
                {
                    if (idMDFe == value) return;
                    idMDFe = value;
                    OnPropertyChanged(nameof(IdMDFe));
                }
            }

            public int IdCondutor
            {
                get { return idCondutor; }
                set
                {
                    if (idCondutor == value) return;
                    idCondutor = value;
                    OnPropertyChanged(nameof(IdCondutor));
                }
            }

            #endregion Properties

            #region Methods

            /// <summary>
            /// Same handler as NotaFiscal.MDFeChanged: it follows the manifest's Id and Repositorio
            /// notifications and ignores every other name.
            /// </summary>
            public void MDFeChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
            {
                switch (e.PropertyName)
                {
                    case nameof(Id):
                        IdMDFe = (sender as MDFeBO).Id;
                        break;

                    case nameof(Repositorio):
                        repositorio = (sender as MDFeBO).Repositorio;
                        break;
                }
            }

            #endregion Methods
        }

        /// <summary>
        /// Vehicle entry of a manifest. IdProprietario is a plain int, so Atualiza stores a missing
        /// owner as 0.
        /// </summary>
        public class Veiculo : BasicBO
        {
            #region Fields

            private int idMDFe;

            private int idVeiculo;

            private int idProprietario;

            #endregion Fields

            #region Properties

            public int IdMDFe
            {
                get { return idMDFe; }
                set
                {
                    if (idMDFe == value) return;
                    idMDFe = value;
                    OnPropertyChanged(nameof(IdMDFe));
                }
            }

            public int IdVeiculo
            {
                get { return idVeiculo; }
                set
                {
                    if (idVeiculo == value) return;
                    idVeiculo = value;
                    OnPropertyChanged(nameof(IdVeiculo));
                }
            }

            public int IdProprietario
            {
                get { return idProprietario; }
                set
                {
                    if (idProprietario == value) return;
                    idProprietario = value;
                    OnPropertyChanged(nameof(IdProprietario));
                }
            }

            #endregion Properties

            #region Methods

            /// <summary>
            /// Same handler as NotaFiscal.MDFeChanged, subscribed by AdicionaVeiculo.
            /// </summary>
            public void MDFeChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
            {
                switch (e.PropertyName)
                {
                    case nameof(Id):
                        IdMDFe = (sender as MDFeBO).Id;
                        break;

                    case nameof(Repositorio):
                        repositorio = (sender as MDFeBO).Repositorio;
                        break;
                }
            }

            #endregion Methods
        }

        /// <summary>
        /// Insurance data with nested responsible-party and insurer objects. It has no IdMDFe or
        /// MDFeChanged, so it is not linked back to the manifest the way the list children are.
        /// </summary>
        public class Seguro : BasicBO
        {
            #region Fields

            private ResponsavelSeguro infoResponsavel;

            private Seguradora infoSeguradora;

            private string numeroDaApolice;

            private string averbacoes;

            #endregion Fields

            #region Properties

            public ResponsavelSeguro InfoResponsavel
            {
                get { return infoResponsavel; }
                set
                {
                    // Same object.Equals comparison as MDFeBO.InfoSeguro; the result for two
                    // different instances depends on their Equals.
                    if (object.Equals(infoResponsavel, value)) return;
                    infoResponsavel = value;
                    OnPropertyChanged(nameof(InfoResponsavel));
                }
            }

            public Seguradora InfoSeguradora
            {
                get { return infoSeguradora; }
                set
                {
                    if (object.Equals(infoSeguradora, value)) return;
                    infoSeguradora = value;
                    OnPropertyChanged(nameof(InfoSeguradora));
                }
            }

            public string NumeroDaApolice
            {
                get { return numeroDaApolice; }
                set
                {
                    if (string.Equals(numeroDaApolice, value, StringComparison.Ordinal)) return;
                    numeroDaApolice = value;
                    OnPropertyChanged(nameof(NumeroDaApolice));
                }
            }

            /// <summary>
            /// Kept as one string; nothing in this class parses it.
            /// </summary>
            public string Averbacoes
            {
                get { return averbacoes; }
                set
                {
                    if (string.Equals(averbacoes, value, StringComparison.Ordinal)) return;
                    averbacoes = value;
                    OnPropertyChanged(nameof(Averbacoes));
                }
            }

            #endregion Properties
        }

        /// <summary>
        /// Responsible party of the insurance. Both Cnpj and Cpf are stored, and nothing here
        /// checks them against TipoDeResponsavel.
        /// </summary>
        public class ResponsavelSeguro : BasicBO
        {
            #region Fields

            private int tipoDeResponsavel;

            private string cnpj;

            private string cpf;

            #endregion Fields

            #region Properties

            public int TipoDeResponsavel
            {
                get { return tipoDeResponsavel; }
                set
                {
                    if (tipoDeResponsavel == value) return;
                    tipoDeResponsavel = value;
                    OnPropertyChanged(nameof(TipoDeResponsavel));
                }
            }

            public string Cnpj
            {
                get { return cnpj; }
                set
                {
                    if (string.Equals(cnpj, value, StringComparison.Ordinal)) return;
                    cnpj = value;
                    OnPropertyChanged(nameof(Cnpj));
                }
            }

            public string Cpf
            {
                get { return cpf; }
                set
                {
                    if (string.Equals(cpf, value, StringComparison.Ordinal)) return;
                    cpf = value;
                    OnPropertyChanged(nameof(Cpf));
                }
            }

            #endregion Properties
        }

        /// <summary>
        /// Insurer data. IdSeguradora is nullable, so an instance can carry Cnpj and Nome with no
        /// key.
        /// </summary>
        public class Seguradora : BasicBO
        {
            #region Fields

            private int? idSeguradora;

            private string cnpj;

            private string nome;

            #endregion Fields

            #region Properties

            public int? IdSeguradora
            {
                get { return idSeguradora; }
                set
                {
                    if (Nullable.Equals(idSeguradora, value)) return;
                    idSeguradora = value;
                    OnPropertyChanged(nameof(IdSeguradora));
                }
            }

            public string Cnpj
            {
                get { return cnpj; }
                set
                {
                    if (string.Equals(cnpj, value, StringComparison.Ordinal)) return;
                    cnpj = value;
                    OnPropertyChanged(nameof(Cnpj));
                }
            }

            public string Nome
            {
                get { return nome; }
                set
                {
                    if (string.Equals(nome, value, StringComparison.Ordinal)) return;
                    nome = value;
                    OnPropertyChanged(nameof(Nome));
                }
            }

            #endregion Properties
        }

        /// <summary>
        /// Predominant product of the manifest. It carries the loading and unloading CEPs that
        /// Atualiza also copies onto every invoice.
        /// </summary>
        public class ProdutoPredominante : BasicBO
        {
            #region Fields

            private int idMDFe;

            private int tipoDeCarga;

            private string descricao;

            private string gtin;

            private string ncm;

            private string cepCarregamento;

            private string cepDescarregamento;

            #endregion Fields

            #region Properties

            public int IdMDFe
            {
                get { return idMDFe; }
                set
                {
                    if (idMDFe == value) return;
                    idMDFe = value;
                    OnPropertyChanged(nameof(IdMDFe));
                }
            }

            public int TipoDeCarga
            {
                get { return tipoDeCarga; }
                set
                {
                    if (tipoDeCarga == value) return;
                    tipoDeCarga = value;
                    OnPropertyChanged(nameof(TipoDeCarga));
                }
            }

            public string Descricao
            {
                get { return descricao; }
                set
                {
                    if (string.Equals(descricao, value, StringComparison.Ordinal)) return;
                    descricao = value;
                    OnPropertyChanged(nameof(Descricao));
                }
            }

            public string Gtin
            {
                get { return gtin; }
                set
                {
                    if (string.Equals(gtin, value, StringComparison.Ordinal)) return;
                    gtin = value;
                    OnPropertyChanged(nameof(Gtin));
                }
            }

            public string Ncm
            {
                get { return ncm; }
                set
                {
                    if (string.Equals(ncm, value, StringComparison.Ordinal)) return;
                    ncm = value;
                    OnPropertyChanged(nameof(Ncm));
                }
            }

            public string CepCarregamento
            {
                get { return cepCarregamento; }
                set
                {
                    if (string.Equals(cepCarregamento, value, StringComparison.Ordinal)) return;
                    cepCarregamento = value;
                    OnPropertyChanged(nameof(CepCarregamento));
                }
            }

            public string CepDescarregamento
            {
                get { return cepDescarregamento; }
                set
                {
                    if (string.Equals(cepDescarregamento, value, StringComparison.Ordinal)) return;
                    cepDescarregamento = value;
                    OnPropertyChanged(nameof(CepDescarregamento));
                }
            }

            #endregion Properties

            #region Methods

            /// <summary>
            /// Same handler as NotaFiscal.MDFeChanged, subscribed by AdicionaProdutoPredominante
            /// and unsubscribed by RemoveProdutoPredominante.
            /// </summary>
            public void MDFeChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
            {
                switch (e.PropertyName)
                {
                    case nameof(Id):
                        IdMDFe = (sender as MDFeBO).Id;
                        break;

                    case nameof(Repositorio):
                        repositorio = (sender as MDFeBO).Repositorio;
                        break;
                }
            }

            #endregion

        }

        #endregion Classes
    }
}
