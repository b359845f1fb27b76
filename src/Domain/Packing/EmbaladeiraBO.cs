/*
 * Holds a packing machine's name, active flag and optional packing house and employee links,
 * refreshed from an EmbaladeiraDTO. Setters store and report through NotifyPropertyChange only on
 * a real change, and Atualiza routes every copied field through them.
 */
using System;
using Infra.TypeExtension;
using DataTransfer.DTO;

namespace Domain.Packing
{
    public class EmbaladeiraBO : BasicBO
    {
        
        protected string _nome;
        public string Nome
        {
            get { return _nome; }
            set 
            {
                // Ordinal comparison is case-sensitive, so renaming "linha 1" to "Linha 1" counts
                // as a change; two nulls compare equal.
                if (!String.Equals(_nome, value, StringComparison.Ordinal))
                {
                    _nome = value;
                    NotifyPropertyChange(nameof(Nome));
                }
            }
        }

        protected int? _idPackingHouse;
        public int? IdPackingHouse
        {
            get { return _idPackingHouse; }
            set 
            {
                // Lifted int? comparison: null against null is no change, but null against 0 is a
                // change.
                if (_idPackingHouse != value)
                {
                    _idPackingHouse = value;
                    NotifyPropertyChange(nameof(IdPackingHouse));
                }
            }
        }

        protected int? _idFuncionario;
        public int? IdFuncionario
        {
            get { return _idFuncionario; }
            set 
            {
                if (_idFuncionario != value)
                {
                    _idFuncionario = value;
                    NotifyPropertyChange(nameof(IdFuncionario));
                }
            }
        }

        protected bool _isAtivo;
        public bool IsAtivo
        {
            get { return _isAtivo; }
            set 
            {
                if (_isAtivo != value)
                {
                    _isAtivo = value;
                    NotifyPropertyChange(nameof(IsAtivo));
                }
            }
        }

        /// <summary>
        /// Copies the data fields and TimeStamp but not Id, so the object keeps whatever Id it
        /// already had.
        /// </summary>
        public void Atualiza(EmbaladeiraDTO embaladeiraDTO)
        {
            this.IsAtivo = embaladeiraDTO.IsAtivo;
            this.IdPackingHouse = embaladeiraDTO.IdPackingHouse;
            this.IdFuncionario = embaladeiraDTO.IdFuncionario;
            this.Nome = embaladeiraDTO.Nome;
            this.TimeStamp = embaladeiraDTO.TimeStamp;
        }
    }
}
