/*
 * Holds one record for a range of NFe numbers: the date, the state registration id, the model, the
 * series, the first and last numbers, a justification, a status and an attached XML file. Each
 * property setter stores the value and raises a change notification only when the value really
 * differs. Atualiza loads the fields from a DTO through these setters. RegistraHomologacao and
 * RegistraRejeicao move the string status forward, and "Homologada" is final: once a record has
 * that status, neither method runs again.
 */
namespace Domain.Vendas
{
    using System;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;
    using DataTransfer.DTO;

    public class InutilizacaoDeNFesBO : BasicBO
    {
        private DateTime data;
        private int idInscricaoEstadual;
        private string modeloNFe;
        private string serieNFe;
        private int numeroInicialNFe;
        private int numeroFinalNFe;
        private string justificativa;
        private string situacao;
        private string arquivoXml;

        public DateTime Data
        {
            get { return data; }
            set
            {
                // DateTime.Equals compares ticks only, so two values with the same ticks but a
                // different Kind count as equal and raise no notification.
                if (DateTime.Equals(data, value))
                    return;

                data = value;
                NotifyPropertyChanged(InutilizacaoDeNFesBOPropertyNames.Data);
            }
        }

        public int IdInscricaoEstadual
        {
            get { return idInscricaoEstadual; }
            set
            {
                if (idInscricaoEstadual == value)
                    return;

                idInscricaoEstadual = value;
                NotifyPropertyChanged(InutilizacaoDeNFesBOPropertyNames.IdInscricaoEstadual);
            }
        }

        public string ModeloNFe
        {
            get { return modeloNFe; }
            set
            {
                // The comparison is ordinal and case-sensitive, so "a" replacing "A" notifies. A
                // null replacing a null does not.
                if (String.Equals(modeloNFe, value, StringComparison.Ordinal))
                    return;

                modeloNFe = value;
                NotifyPropertyChanged(InutilizacaoDeNFesBOPropertyNames.ModeloNFe);
            }
        }

        public string SerieNFe
        {
            get { return serieNFe; }
            set
            {
                if (String.Equals(serieNFe, value, StringComparison.Ordinal))
                    return;

                serieNFe = value;
                NotifyPropertyChanged(InutilizacaoDeNFesBOPropertyNames.SerieNFe);
            }
        }

        public int NumeroInicialNFe
        {
            get { return numeroInicialNFe; }
            set
            {
                if (numeroInicialNFe == value)
                    return;

                numeroInicialNFe = value;
                NotifyPropertyChanged(InutilizacaoDeNFesBOPropertyNames.NumeroInicialNFe);
            }
        }

        public int NumeroFinalNFe
        {
            get { return numeroFinalNFe; }
            set
            {
                if (numeroFinalNFe == value)
                    return;

                numeroFinalNFe = value;
                NotifyPropertyChanged(InutilizacaoDeNFesBOPropertyNames.NumeroFinalNFe);
            }
        }

        public string Justificativa
        {
            get { return justificativa; }
            set
            {
                if (String.Equals(justificativa, value, StringComparison.Ordinal))
                    return;

                justificativa = value;
                NotifyPropertyChanged(InutilizacaoDeNFesBOPropertyNames.Justificativa);
            }
        }

        public string Situacao
        {
            get { return situacao; }
            set
            {
                if (String.Equals(situacao, value, StringComparison.Ordinal))
                    return;

                situacao = value;
                NotifyPropertyChanged(InutilizacaoDeNFesBOPropertyNames.Situacao);
            }
        }

        /// <summary>
        /// Kept out of data-contract serialization, so the XML file never travels with the
        /// serialized record. It is set only through RegistraHomologacao or the setter.
        /// </summary>
        [IgnoreDataMember]
        public string ArquivoXml
        {
            get { return arquivoXml; }
            set
            {
                if (String.Equals(arquivoXml, value, StringComparison.Ordinal))
                    return;

                arquivoXml = value;
                NotifyPropertyChanged(InutilizacaoDeNFesBOPropertyNames.ArquivoXml);
            }
        }

        /// <summary>
        /// Every field except ArquivoXml is copied, so an attached file survives a refresh.
        /// Notifications fire in assignment order and only for fields that changed. A null DTO
        /// throws on the first line.
        /// </summary>
        public void Atualiza(InutilizacaoDeNFesDTO inutilizacaoDTO)
        {
            Data = inutilizacaoDTO.Data;
            IdInscricaoEstadual = inutilizacaoDTO.IdInscricaoEstadual;
            Justificativa = inutilizacaoDTO.Justificativa;
            ModeloNFe = inutilizacaoDTO.ModeloNFe;
            NumeroFinalNFe = inutilizacaoDTO.NumeroFinalNFe;
            NumeroInicialNFe = inutilizacaoDTO.NumeroInicialNFe;
            SerieNFe = inutilizacaoDTO.SerieNFe;
            Situacao = inutilizacaoDTO.Situacao;
            TimeStamp = inutilizacaoDTO.TimeStamp;
        }

        public void RegistraHomologacao(string arquivoXml)
        {
            // The check is an exact string match. A record marked "Rejeitada" can still be
            // homologated later.
            if (Situacao == "Homologada")
                throw new Exception("Inutilização já homologada!");

            // Only null is refused here; an empty string is accepted as the file.
            if (arquivoXml == null)
                throw new Exception("Arquivo xml não anexado!");

            // Situacao is set before ArquivoXml, so listeners see the status notification first.
            Situacao = "Homologada";
            ArquivoXml = arquivoXml;
        }

        public void RegistraRejeicao()
        {
            // A rejection can be recorded again. Setting "Rejeitada" a second time changes nothing
            // and raises no notification.
            if (Situacao == "Homologada")
                throw new Exception("Inutilização já homologada!");

            Situacao = "Rejeitada";
        }
    }
}
