/*
 * Holds one vehicle-owner record whose properties raise change notifications through
 * NotifyPropertyChanged, each keyed by its constant from Labels. Every setter writes and notifies
 * only when the new value differs from the stored one. Atualiza copies a ProprietarioDeVeiculoDTO
 * into the object through those setters, so only fields that actually change produce
 * notifications.
 */
using System;
using Constants;

namespace Domain.Vendas
{
    public class ProprietarioDeVeiculoBO : BasicBO
    {
        /// <summary>
        /// A plain Int32, so it reads as 0 until a value is assigned.
        /// </summary>
        private Int32 _IdUnidadeDaFederacao;
        /// <summary>
        /// Nullable, so "no value" stays distinct from 0.
        /// </summary>
        private Nullable<Int32> _IdFornecedor;
        private Boolean _IsAtivo;
        private String _Natureza;
        private String _Cnpj;
        private String _Cpf;
        private String _Rntrc;
        private String _Nome;
        private String _InscricaoEstadual;
        private String _TipoDeProprietario;

        public Int32 IdUnidadeDaFederacao
        {
            get { return _IdUnidadeDaFederacao; }
            set
            {
                // The guard makes repeated assignment of the same value silent, which keeps bulk
                // updates from notifying on unchanged data.
                if (_IdUnidadeDaFederacao != value)
                {
                    _IdUnidadeDaFederacao = value;
                    NotifyPropertyChanged(Labels.IdUnidadeDaFederacao);
                }
            }
        }
        public Nullable<Int32> IdFornecedor
        {
            get { return _IdFornecedor; }
            set
            {
                // Comparison on Nullable<Int32> is lifted: null to null is equal and stays silent,
                // while null to 5 or 5 to null counts as a change and notifies.
                if (_IdFornecedor != value)
                {
                    _IdFornecedor = value;
                    NotifyPropertyChanged(Labels.IdFornecedor);
                }
            }
        }
        public Boolean IsAtivo
        {
            get { return _IsAtivo; }
            set
            {
                if (_IsAtivo != value)
                {
                    _IsAtivo = value;
                    NotifyPropertyChanged(Labels.IsAtivo);
                }
            }
        }
        public String Natureza
        {
            get { return _Natureza; }
            set
            {
                // String inequality compares content, not reference, so assigning an equal string
                // built elsewhere raises no notification.
                if (_Natureza != value)
                {
                    _Natureza = value;
                    NotifyPropertyChanged(Labels.Natureza);
                }
            }
        }
        public String Cnpj
        {
            get { return _Cnpj; }
            set
            {
                if (_Cnpj != value)
                {
                    _Cnpj = value;
                    NotifyPropertyChanged(Labels.Cnpj);
                }
            }
        }
        public String Cpf
        {
            get { return _Cpf; }
            set
            {
                if (_Cpf != value)
                {
                    _Cpf = value;
                    NotifyPropertyChanged(Labels.Cpf);
                }
            }
        }
        public String Rntrc
        {
            get { return _Rntrc; }
            set
            {
                if (_Rntrc != value)
                {
                    _Rntrc = value;
                    NotifyPropertyChanged(Labels.Rntrc);
                }
            }
        }
        public String Nome
        {
            get { return _Nome; }
            set
            {
                if (_Nome != value)
                {
                    _Nome = value;
                    NotifyPropertyChanged(Labels.Nome);
                }
            }
        }
        public String InscricaoEstadual
        {
            get { return _InscricaoEstadual; }
            set
            {
                if (_InscricaoEstadual != value)
                {
                    _InscricaoEstadual = value;
                    NotifyPropertyChanged(Labels.InscricaoEstadual);
                }
            }
        }
        public String TipoDeProprietario
        {
            get { return _TipoDeProprietario; }
            set
            {
                if (_TipoDeProprietario != value)
                {
                    _TipoDeProprietario = value;
                    NotifyPropertyChanged(Labels.TipoDeProprietario);
                }
            }
        }

        /// <summary>
        /// Passing null throws NullReferenceException at the first read of the DTO, before any
        /// property changes. Notifications fire in assignment order, one per differing field. For
        /// example, a DTO that differs from the object only in Nome raises a single notification,
        /// for Labels.Nome.
        /// </summary>
        public void Atualiza(DataTransfer.DTO.ProprietarioDeVeiculoDTO proprietarioDTO)
        {
            Cnpj = proprietarioDTO.Cnpj;
            Cpf = proprietarioDTO.Cpf;
            IdFornecedor = proprietarioDTO.IdFornecedor;
            IdUnidadeDaFederacao = proprietarioDTO.IdUnidadeDaFederacao;
            InscricaoEstadual = proprietarioDTO.InscricaoEstadual;
            IsAtivo = proprietarioDTO.IsAtivo;
            Natureza = proprietarioDTO.Natureza;
            Nome = proprietarioDTO.Nome;
            Rntrc = proprietarioDTO.Rntrc;
            TipoDeProprietario = proprietarioDTO.TipoDeProprietario;
            // TimeStamp is copied last, so after the call the object also carries the DTO's
            // TimeStamp value.
            TimeStamp = proprietarioDTO.TimeStamp;
        }
    }
}
