/*
 * Keeps the data of one InscricaoEstadual as a domain object that raises change notifications and
 * loads its address, contabilista and main rural property from the repository on demand. Every
 * setter compares the incoming value with the stored one and calls notify only when they differ,
 * so assigning the same value again raises nothing. Loaded related objects are cached in private
 * fields. Setting IdEndereco or IdContabilista to a new value empties the matching cache, so the
 * next read queries the repository for the new id. Atualiza copies a DTO in through these setters
 * and derives the contingency timestamp from the new NF-e settings.
 */
using System;
using System.Linq;
using Domain.ContabilidadeGerencial;
using Domain.IRPF;
using Domain.Imobilizado;
using DataTransfer.DTO;

namespace Domain.Vendas
{
    /// <summary>
    /// Uses repositorio, notify, Id and TimeStamp without declaring them, so they come from
    /// BasicBO.
    /// </summary>
    public class InscricaoEstadualBO : BasicBO
    {
        /// <summary>
        /// These ids drive the lazy lookups in Endereco and Contabilista. Their setters also reset
        /// the cached object that belongs to each id.
        /// </summary>
        private int? idEndereco;
        private int? idContabilista;

        /// <summary>
        /// Caches for the lazy getters. Null means either not loaded yet or not found, so a lookup
        /// that found nothing runs again on the next read.
        /// </summary>
        private EnderecoDeEmpresaBO endereco;
        private ContabilistaBO contabilista;
        private ImovelRuralBO imovelPrincipal;

        public string Numero
        {
            get => numero;

            set
            {
                // The static string.Equals compares ordinally and accepts nulls. Assigning null
                // over null therefore counts as no change and raises no notification.
                if (string.Equals(numero, value))
                    return;

                numero = value;
                notify(InscricaoEstadualProps.Numero);
            }
        }
        private string numero;

        public int IdEmpresa
        {
            get => idEmpresa;

            set
            {
                if (idEmpresa == value)
                    return;

                idEmpresa = value;
                notify(InscricaoEstadualProps.IdEmpresa);
            }
        }
        private int idEmpresa;

        public string Nome
        {
            get => nome;

            set
            {
                if (string.Equals(nome, value))
                    return;

                nome = value;
                notify(InscricaoEstadualProps.Nome);
            }
        }
        private string nome;

        public bool Ativa
        {
            get => ativa;

            set
            {
                if (ativa == value)
                    return;

                ativa = value;
                notify(InscricaoEstadualProps.Ativa);
            }
        }
        private bool ativa;

        public int? IdEndereco
        {
            get => idEndereco;

            set
            {
                // With nullable ints, null == null is true, so clearing an id that is already null
                // returns early.
                if (idEndereco == value)
                    return;

                idEndereco = value;
                // Emptying the cache makes the Endereco getter query the repository for the new
                // id. Endereco is notified too, because its value depends on this id.
                endereco = null;
                notify(InscricaoEstadualProps.Endereco);
                notify(InscricaoEstadualProps.IdEndereco);
            }
        }

        public string SerieNF
        {
            get => serieNF;

            set
            {
                if (string.Equals(serieNF, value))
                    return;

                serieNF = value;
                notify(InscricaoEstadualProps.SerieNF);
            }
        }
        private string serieNF;

        public bool IsNumeracaoAutomatica
        {
            get => isNumeracaoAutomatica;

            set
            {
                if (isNumeracaoAutomatica == value)
                    return;

                isNumeracaoAutomatica = value;
                notify(InscricaoEstadualProps.IsNumeracaoAutomatica);
            }
        }
        private bool isNumeracaoAutomatica;

        public bool IsEmissaoDeNFeHabilitada
        {
            get => isEmissaoDeNFeHabilitada;

            set
            {
                if (isEmissaoDeNFeHabilitada == value)
                    return;

                isEmissaoDeNFeHabilitada = value;
                notify(InscricaoEstadualProps.IsEmissaoDeNFeHabilitada);
            }
        }
        private bool isEmissaoDeNFeHabilitada;

        public string AmbienteNFe
        {
            get => ambienteNFe;

            set
            {
                if (string.Equals(ambienteNFe, value))
                    return;

                ambienteNFe = value;
                notify(InscricaoEstadualProps.AmbienteNFe);
            }
        }
        private string ambienteNFe;
        public string ModoNFe
        {
            get => modoNFe;

            set
            {
                if (string.Equals(modoNFe, value))
                    return;

                modoNFe = value;
                notify(InscricaoEstadualProps.ModoNFe);
            }
        }
        private string modoNFe;
        public string ModoDeProcessamentoNFe
        {
            get => modoDeProcessamentoNFe;

            set
            {
                if (string.Equals(modoDeProcessamentoNFe, value))
                    return;

                modoDeProcessamentoNFe = value;
                notify(InscricaoEstadualProps.ModoDeProcessamentoNFe);
            }
        }
        private string modoDeProcessamentoNFe;

        public DateTime? DataEHoraContingencia
        {
            get => dataEHoraContingencia;

            set
            {
                if (dataEHoraContingencia == value)
                    return;

                dataEHoraContingencia = value;
                notify(InscricaoEstadualProps.DataEHoraContingencia);
            }
        }
        private DateTime? dataEHoraContingencia;

        public string PerfilEFD
        {
            get => perfilEFD;

            set
            {
                if (string.Equals(perfilEFD, value))
                    return;

                perfilEFD = value;
                notify(InscricaoEstadualProps.PerfilEFD);
            }
        }
        private string perfilEFD;

        public int? IdContabilista
        {
            get => idContabilista;

            set
            {
                // Compares through the property, which returns the same field, so an unchanged id
                // returns early and keeps the cached contabilista.
                if (IdContabilista == value)
                    return;

                idContabilista = value;
                // Emptying the cache makes Contabilista reload for the new id. Only IdContabilista
                // is notified here.
                contabilista = null;
                notify(InscricaoEstadualProps.IdContabilista);
            }
        }

        public bool PossuiDireitoCreditoIcms
        {
            get => possuiDireitoCreditoIcms;

            set
            {
                if (possuiDireitoCreditoIcms == value)
                    return;

                possuiDireitoCreditoIcms = value;
                notify(InscricaoEstadualProps.PossuiDireitoCreditoIcms);
            }
        }
        private bool possuiDireitoCreditoIcms;

        public int? IndicadorAtividadeSped
        {
            get => indicadorAtividadeSped;

            set
            {
                if (indicadorAtividadeSped == value)
                    return;

                indicadorAtividadeSped = value;
                notify(InscricaoEstadualProps.IndicadorAtividadeSped);
            }
        }
        private int? indicadorAtividadeSped;

        public string SerieMDFe
        {
            get => serieMDFe;

            set
            {
                if (string.Equals(serieMDFe, value))
                    return;

                serieMDFe = value;
                notify(InscricaoEstadualProps.SerieMDFe);
            }
        }
        private string serieMDFe;

        public bool IsNumeracaoAutomaticaMDFe
        {
            get => isNumeracaoAutomaticaMDFe;

            set
            {
                if (isNumeracaoAutomaticaMDFe == value)
                    return;

                isNumeracaoAutomaticaMDFe = value;
                notify(InscricaoEstadualProps.IsNumeracaoAutomaticaMDFe);
            }
        }
        private bool isNumeracaoAutomaticaMDFe;
        public string AmbienteMDFe
        {
            get => ambienteMDFe;

            set
            {
                if (string.Equals(ambienteMDFe, value))
                    return;

                ambienteMDFe = value;
                notify(InscricaoEstadualProps.AmbienteMDFe);
            }
        }
        private string ambienteMDFe;

        public string SerieCTe
        {
            get => serieCTe;

            set
            {
                if (string.Equals(serieCTe, value))
                    return;

                serieCTe = value;
                notify(InscricaoEstadualProps.SerieCTe);
            }
        }
        private string serieCTe;

        public bool IsNumeracaoAutomaticaCTe
        {
            get => isNumeracaoAutomaticaCTe;

            set
            {
                if (isNumeracaoAutomaticaCTe == value)
                    return;

                isNumeracaoAutomaticaCTe = value;
                notify(InscricaoEstadualProps.IsNumeracaoAutomaticaCTe);
            }
        }
        private bool isNumeracaoAutomaticaCTe;
        public string AmbienteCTe
        {
            get => ambienteCTe;

            set
            {
                if (string.Equals(ambienteCTe, value))
                    return;

                ambienteCTe = value;
                notify(InscricaoEstadualProps.AmbienteCTe);
            }
        }
        private string ambienteCTe;

        public string ModoCTe
        {
            get => modoCTe;

            set
            {
                if (string.Equals(modoCTe, value))
                    return;

                modoCTe = value;
                notify(InscricaoEstadualProps.ModoCTe);
            }
        }
        private string modoCTe;

        public EnderecoDeEmpresaBO Endereco
        {
            get
            {
                if (endereco != null)
                    return endereco;

                // With no id there is nothing to look up, so the getter returns null without
                // touching the repository.
                if (idEndereco == null)
                    return null;

                endereco = repositorio.EnderecosDeEmpresas.ConsultaEndereco(idEndereco.Value);
                // When the lookup finds nothing, the cache stays null. Each later read repeats the
                // query for as long as the id stays set.
                if (endereco == null)
                    return null;

                // The loaded address receives this object's repository, so its own lazy members
                // can run queries.
                endereco.Repositorio = repositorio;
                return endereco;
            }
        }

        public ContabilistaBO Contabilista
        {
            get
            {
                // Returns the object cached by an earlier read, until IdContabilista changes and
                // empties it.
                if (contabilista != null)
                    return contabilista;

                if (idContabilista == null)
                    return null;

                contabilista = repositorio.Contabilistas.ConsultaContabilista(idContabilista.Value);
                // Unlike Endereco, a set id that matches no record throws instead of returning
                // null. Anyone reading this property must be ready for that exception.
                if (contabilista == null)
                    throw new Exception($"Contabilista {idContabilista} não cadastrado!");

                contabilista.Repositorio = repositorio;
                return contabilista;
            }
        }

        public ImovelRuralBO ImovelPrincipal
        {
            get
            {
                if (imovelPrincipal != null)
                    return imovelPrincipal;

                // Lists every imóvel linked to this Id and keeps the first one flagged as
                // principal. If several are flagged, list order decides which one wins. None of
                // this class's setters empties this cache.
                imovelPrincipal = repositorio.ImoveisRurais.ListaImoveisDaInscricao(Id).FirstOrDefault(i => i.IsImovelPrincipalDaInscricao);

                // When no imóvel is flagged, nothing is cached, so every read runs the listing
                // query again.
                if (imovelPrincipal != null)
                    imovelPrincipal.Repositorio = repositorio;

                return imovelPrincipal;
            }
        }

        /// <summary>
        /// Overwrites this object from the DTO field by field through the setters, so notifications
        /// fire only for the values that actually change.
        /// </summary>
        public void Atualiza(InscricaoEstadualDTO inscricaoDTO)
        {
            Ativa = inscricaoDTO.Ativa;
            // Assigning through the setter empties the cached contabilista when the id differs.
            IdContabilista = inscricaoDTO.IdContabilista;
            IdEmpresa = inscricaoDTO.IdEmpresa;
            // A DTO without Endereco sets the id to null. That also empties the cached address and
            // makes Endereco return null.
            IdEndereco = inscricaoDTO.Endereco?.Id;
            IndicadorAtividadeSped = inscricaoDTO.IndicadorAtividadeSped;
            IsNumeracaoAutomatica = inscricaoDTO.IsNumeracaoAutomatica;
            Nome = inscricaoDTO.Nome;
            Numero = inscricaoDTO.Numero;
            SerieNF = inscricaoDTO.SerieNF;
            // TimeStamp is copied from the DTO without any check in this method.
            TimeStamp = inscricaoDTO.TimeStamp;
            IsEmissaoDeNFeHabilitada = inscricaoDTO.IsEmissaoDeNFeHabilitada;
            AmbienteNFe = inscricaoDTO.AmbienteNFe;
            ModoNFe = inscricaoDTO.ModoNFe;
            ModoDeProcessamentoNFe = inscricaoDTO.ModoDeProcessamentoNFe;
            // This must run after IsEmissaoDeNFeHabilitada and ModoNFe are assigned, so it sees
            // the new values. For example, if emission is enabled, ModoNFe is "Contingência" and
            // no time is stored yet, the current time is stored. A later call with the same
            // settings keeps that first time. Disabling emission or choosing any other mode clears
            // it to null.
            DataEHoraContingencia = IsEmissaoDeNFeHabilitada && ModoNFe == "Contingência" ? DataEHoraContingencia ?? DateTime.Now : (DateTime?)null;
            // The remaining assignments are plain copies. Their order does not matter, because
            // none of them reads another property.
            PerfilEFD = inscricaoDTO.PerfilEFD;
            PossuiDireitoCreditoIcms = inscricaoDTO.PossuiDireitoCreditoIcms;
            SerieMDFe = inscricaoDTO.SerieMDFe;
            IsNumeracaoAutomaticaMDFe = inscricaoDTO.IsNumeracaoAutomaticaMDFe;
            AmbienteMDFe = inscricaoDTO.AmbienteMDFe;
            SerieCTe = inscricaoDTO.SerieCTe;
            IsNumeracaoAutomaticaCTe = inscricaoDTO.IsNumeracaoAutomaticaCTe;
            AmbienteCTe = inscricaoDTO.AmbienteCTe;
            ModoCTe = inscricaoDTO.ModoCTe;
        }
    }
}
