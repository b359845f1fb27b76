/*
 * Holds one delivery confirmation for a production pallet: the production order and pallet ids,
 * the moment of receipt, the receiver's name, a problem flag and free-text notes. Each setter
 * stores a new value and passes the property's name to LegacyNotifyPropertyChanged only when the
 * value differs from the stored one, so reassigning an equal value reports nothing. Atualiza loads
 * a ConfirmacaoDeEntregaPackingDTO through those setters, so each field that changes is reported
 * and each unchanged field stays silent.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Data.Linq.Mapping;
using Constants;
using DataTransfer.DTO;

namespace Domain.Packing
{
    public class ConfirmacaoDeEntregaPackingBO : BasicBO
    {
        private int idOrdemDeProducao;
        public int IdOrdemDeProducao
        {
            get { return idOrdemDeProducao; }
            set
            {
                if (idOrdemDeProducao != value)
                {
                    idOrdemDeProducao = value;
                    LegacyNotifyPropertyChanged("IdOrdemDeProducao");
                }
            }
        }

        private int idPalletDaProducao;
        public int IdPalletDaProducao
        {
            get { return idPalletDaProducao; }
            set
            {
                if (idPalletDaProducao != value)
                {
                    idPalletDaProducao = value;
                    LegacyNotifyPropertyChanged("IdPalletDaProducao");
                }
            }
        }

        private DateTime dataEHora;
        public DateTime DataEHora
        {
            get { return dataEHora; }
            set
            {
                if (dataEHora != value)
                {
                    dataEHora = value;
                    LegacyNotifyPropertyChanged("DataEHora");
                }
            }
        }

        private string nomeDoRecebedor;
        public string NomeDoRecebedor
        {
            get { return nomeDoRecebedor; }
            set
            {
                // String != compares by value and ordinally, so an equal string built elsewhere
                // counts as unchanged, while null and an empty string count as different values.
                if (nomeDoRecebedor != value)
                {
                    nomeDoRecebedor = value;
                    LegacyNotifyPropertyChanged("NomeDoRecebedor");
                }
            }
        }

        private bool isProblema;
        public bool IsProblema
        {
            get { return isProblema; }
            set
            {
                if (isProblema != value)
                {
                    isProblema = value;
                    LegacyNotifyPropertyChanged("IsProblema");
                }
            }
        }

        private string observacoes;
        public string Observacoes
        {
            get { return observacoes; }
            set
            {
                if (observacoes != value)
                {
                    observacoes = value;
                    LegacyNotifyPropertyChanged("Observacoes");
                }
            }
        }

        /// <summary>
        /// Goes through the public setters rather than the fields, so listeners get one
        /// notification for each field that differs from the DTO; a null DTO throws at the first
        /// assignment, before anything has changed.
        /// </summary>
        public void Atualiza(ConfirmacaoDeEntregaPackingDTO confirmacaoDTO)
        {
            Id = confirmacaoDTO.Id;
            IdOrdemDeProducao = confirmacaoDTO.IdOrdemDeProducao;
            IdPalletDaProducao = confirmacaoDTO.IdPalletDaProducao;
            DataEHora = confirmacaoDTO.DataEHora;
            NomeDoRecebedor = confirmacaoDTO.NomeDoRecebedor;
            IsProblema = confirmacaoDTO.IsProblema;
            Observacoes = confirmacaoDTO.Observacoes;
        }
    }
}
