/*
 * Holds a crop variety: name, owning culture id, active flag, cycle and colour, refreshed from a
 * VariedadeDTO. Setters store the value and call NotifyPropertyChange only when it actually
 * changes. Atualiza copies each DTO field through those setters, so only changed fields are
 * reported.
 */
using System;
using Infra.TypeExtension;
using DataTransfer.DTO;

namespace Domain.PlanejamentoAgricola
{
    public class VariedadeBO : BasicBO
    {
        protected string _nome;
        public string Nome
        {
            get { return _nome; }
            set 
            {
                if (!String.Equals(_nome, value, StringComparison.Ordinal))
                {
                    _nome = value;
                    NotifyPropertyChange(nameof(Nome));
                }
            }
        }

        protected int _idCultura;
        public int IdCultura
        {
            get { return _idCultura; }
            set 
            {
                if (_idCultura != value)
                {
                    _idCultura = value;
                    NotifyPropertyChange(nameof(IdCultura));
                }
            }
        }

        protected bool _ativo;
        public bool Ativo
        {
            get { return _ativo; }
            set 
            {
                if (_ativo != value)
                {
                    _ativo = value;
                    NotifyPropertyChange(nameof(Ativo));
                }
            }
        }

        protected int _ciclo;
        public int Ciclo
        {
            get { return _ciclo; }
            set 
            {
                // Ciclo is a plain int with no range check, so 0 or negative values are stored
                // like any other.
                if (_ciclo != value)
                {
                    _ciclo = value;
                    NotifyPropertyChange(nameof(Ciclo));
                }
            }
        }

        protected string _cor;
        public string Cor
        {
            get { return _cor; }
            set 
            {
                // Ordinal comparison, so a colour that differs only in letter case counts as a
                // change; null to null does not.
                if (!String.Equals(_cor, value, StringComparison.Ordinal))
                {
                    _cor = value;
                    NotifyPropertyChange(nameof(Cor));
                }
            }
        }

        /// <summary>
        /// Copies the data fields and TimeStamp but not Id, so the object keeps the Id it already
        /// had.
        /// </summary>
        public void Atualiza(VariedadeDTO variedadeDTO)
        {
            this.Ativo = variedadeDTO.Ativo;
            this.Ciclo = variedadeDTO.Ciclo;
            this.Cor = variedadeDTO.Cor;
            this.IdCultura = variedadeDTO.IdCultura;
            this.Nome = variedadeDTO.Nome;
            this.TimeStamp = variedadeDTO.TimeStamp;
        }
        
    }
}
