/*
 * Holds a packing house's name, company, business unit, active flag, state registration,
 * abbreviation and optional storage location, refreshed from a PackingHouseDTO. Each setter stores
 * the value and calls NotifyPropertyChange only when it differs, and Atualiza sends every copied
 * field through those setters. EntradaDeMateriaPrimaPackingBO reads IdLocalDeArmazenagem for its
 * LocalDeArmazenagem and for the stock movement's IdLocal.
 */
using System;
using Infra.TypeExtension;
using DataTransfer.DTO;

namespace Domain.Packing
{
    public class PackingHouseBO : BasicBO
    {
        protected string _nome;
        public string Nome
        {
            get { return _nome; }
            set 
            {
                // Ordinal, case-sensitive comparison: changing "Packing A" to "PACKING A" is a
                // change, while null to null is not.
                if (!String.Equals(_nome, value, StringComparison.Ordinal))
                {
                    _nome = value;
                    NotifyPropertyChange(nameof(Nome));
                }
            }
        }

        protected int _idEmpresa;
        public int IdEmpresa
        {
            get { return _idEmpresa; }
            set 
            {
                if (_idEmpresa != value)
                {
                    _idEmpresa = value;
                    NotifyPropertyChange(nameof(IdEmpresa));
                }
            }
        }

        protected int _idUnidadeDeNegocio;
        public int IdUnidadeDeNegocio
        {
            get { return _idUnidadeDeNegocio; }
            set 
            {
                if (_idUnidadeDeNegocio != value)
                {
                    _idUnidadeDeNegocio = value;
                    NotifyPropertyChange(nameof(IdUnidadeDeNegocio));
                }
            }
        }

        protected bool _ativa;
        public bool Ativa
        {
            get { return _ativa; }
            set 
            {
                // Setting Ativa to its current value stores nothing and raises no notification.
                if (_ativa != value)
                {
                    _ativa = value;
                    NotifyPropertyChange(nameof(Ativa));
                }
            }
        }

        protected string _inscricaoEstadual;
        public string InscricaoEstadual
        {
            get { return _inscricaoEstadual; }
            set 
            {
                // The registration is kept both as text and as IdInscricaoEstadual. The two
                // setters are independent, and neither updates the other.
                if (!String.Equals(_inscricaoEstadual, value, StringComparison.Ordinal))
                {
                    _inscricaoEstadual = value;
                    NotifyPropertyChange(nameof(InscricaoEstadual));
                }
            }
        }

        protected int? _idInscricaoEstadual;
        public int? IdInscricaoEstadual
        {
            get { return _idInscricaoEstadual; }
            set 
            {
                if (_idInscricaoEstadual != value)
                {
                    _idInscricaoEstadual = value;
                    NotifyPropertyChange(nameof(IdInscricaoEstadual));
                }
            }
        }

        protected int? _idLocalDeArmazenagem;
        public int? IdLocalDeArmazenagem
        {
            get { return _idLocalDeArmazenagem; }
            set 
            {
                // A null here makes the LocalDeArmazenagem lookup in
                // EntradaDeMateriaPrimaPackingBO fail with its not-found message. That also aborts
                // GeraMovimentoDeEstoque when it builds the history text.
                if (_idLocalDeArmazenagem != value)
                {
                    _idLocalDeArmazenagem = value;
                    NotifyPropertyChange(nameof(IdLocalDeArmazenagem));
                }
            }
        }

        protected string _sigla;
        public string Sigla
        {
            get { return _sigla; }
            set 
            {
                if (!String.Equals(_sigla, value, StringComparison.Ordinal))
                {
                    _sigla = value;
                    NotifyPropertyChange(nameof(Sigla));
                }
            }
        }

        /// <summary>
        /// Copies all data fields and TimeStamp but not Id, so the object keeps its own identity.
        /// </summary>
        public void Atualiza(PackingHouseDTO packingDTO)
        {
            this.Nome = packingDTO.Nome;
            this.IdEmpresa = packingDTO.IdEmpresa;
            this.IdUnidadeDeNegocio = packingDTO.IdUnidadeDeNegocio;
            this.Ativa = packingDTO.Ativa;
            this.InscricaoEstadual = packingDTO.InscricaoEstadual;
            this.IdInscricaoEstadual = packingDTO.IdInscricaoEstadual;
            this.IdLocalDeArmazenagem = packingDTO.IdLocalDeArmazenagem;
            this.Sigla = packingDTO.Sigla;
            this.TimeStamp = packingDTO.TimeStamp;
        }

    }
}
