/*
 * Holds the fields of an operator and records which of them change. Each setter writes the new
 * value and calls MarkProperty from BasicBO with the property's name only when the value differs
 * from the stored one, so repeated assignments of the same value leave no mark. Atualiza copies an
 * OperadorDTO into the object through these setters, ending with TimeStamp.
 */
using System;
using DataTransfer.DTO;

namespace Domain.ControleAgricola
{
    public class OperadorBO : BasicBO
    {
        private string _Nome;
        public string Nome
        {
            get { return _Nome; }
            set
            {
                if (!string.Equals(_Nome, value))
                {
                    _Nome = value;
                    MarkProperty("Nome");
                }
            }
        }
        private string _Funcao;
        public string Funcao
        {
            get { return _Funcao; }
            set
            {
                // An ordinal comparison, so a change in letter case alone is treated as a new
                // value and marks Funcao.
                if (!string.Equals(_Funcao, value))
                {
                    _Funcao = value;
                    MarkProperty("Funcao");
                }
            }
        }
        private int? _IdFazenda;
        public int? IdFazenda
        {
            get { return _IdFazenda; }
            set
            {
                // Nullable ids compare by value through Object.Equals: null to null is unchanged,
                // and 3 to null marks IdFazenda.
                if (!Equals(_IdFazenda, value))
                {
                    _IdFazenda = value;
                    MarkProperty("IdFazenda");
                }
            }
        }
        private int? _IdFuncionario;
        public int? IdFuncionario
        {
            get { return _IdFuncionario; }
            set
            {
                if (!Equals(_IdFuncionario, value))
                {
                    _IdFuncionario = value;
                    MarkProperty("IdFuncionario");
                }
            }
        }
        private bool _IsAtivo;
        public bool IsAtivo
        {
            get { return _IsAtivo; }
            set
            {
                // Only an actual flip of the flag marks IsAtivo; writing the same bool again does
                // nothing.
                if (_IsAtivo != value)
                {
                    _IsAtivo = value;
                    MarkProperty("IsAtivo");
                }
            }
        }
        private int? _CodigoNuntec;
        public int? CodigoNuntec
        {
            get { return _CodigoNuntec; }
            set
            {
                if (!Equals(_CodigoNuntec, value))
                {
                    _CodigoNuntec = value;
                    MarkProperty("CodigoNuntec");
                }
            }
        }

        /// <summary>
        /// Because every assignment goes through a setter, passing a DTO whose values match the
        /// object marks none of these six properties. A null operadorDTO throws on its first read,
        /// before any field is written.
        /// </summary>
        public void Atualiza(OperadorDTO operadorDTO)
        {
            CodigoNuntec = operadorDTO.CodigoNuntec;
            IsAtivo = operadorDTO.IsAtivo;
            IdFazenda = operadorDTO.IdFazenda;
            IdFuncionario = operadorDTO.IdFuncionario;
            Nome = operadorDTO.Nome;
            Funcao = operadorDTO.Funcao;
            TimeStamp = operadorDTO.TimeStamp;
        }


    }
}
