/*
 * Holds the fields of an agricultural operation and tracks which of them change. Each setter
 * stores a new value and passes the property's name to MarkProperty, inherited from BasicBO, only
 * when the value differs from the current one. Atualiza loads values from an OperacaoAgricolaDTO
 * through those same setters, so only fields that really differ get marked.
 */
using System;
using DataTransfer.DTO;

namespace Domain.ControleAgricola
{
    public class OperacaoAgricolaBO : BasicBO
    {
        private string _Nome;
        public string Nome
        {
            get { return _Nome; }
            set
            {
                // string.Equals compares ordinally and treats two nulls as equal, so assigning
                // null over null marks nothing, while assigning "a" over "A" does mark Nome.
                if (!string.Equals(_Nome, value))
                {
                    _Nome = value;
                    MarkProperty("Nome");
                }
            }
        }
        private int? _IdContaContabil;
        public int? IdContaContabil
        {
            get { return _IdContaContabil; }
            set
            {
                // Object.Equals compares the boxed nullable values, so null over null counts as no
                // change, while 5 over null marks the property.
                if (!Equals(_IdContaContabil, value))
                {
                    _IdContaContabil = value;
                    MarkProperty("IdContaContabil");
                }
            }
        }
        private int _IdUnidadeDeMedida;
        public int IdUnidadeDeMedida
        {
            get { return _IdUnidadeDeMedida; }
            set
            {
                if (_IdUnidadeDeMedida != value)
                {
                    _IdUnidadeDeMedida = value;
                    MarkProperty("IdUnidadeDeMedida");
                }
            }
        }
        private bool _Ativa;
        public bool Ativa
        {
            get { return _Ativa; }
            set
            {
                if (_Ativa != value)
                {
                    _Ativa = value;
                    MarkProperty("Ativa");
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
        /// A null operacaoDTO throws at the first read, before any field changes. IdContaContabil
        /// is not read from the DTO, so it keeps its current value. The DTO's IsAtiva feeds Ativa.
        /// </summary>
        public void Atualiza(OperacaoAgricolaDTO operacaoDTO)
        {
            Ativa = operacaoDTO.IsAtiva;
            CodigoNuntec = operacaoDTO.CodigoNuntec;
            IdUnidadeDeMedida = operacaoDTO.IdUnidadeDeMedida;
            Nome = operacaoDTO.Nome;
            TimeStamp = operacaoDTO.TimeStamp;
        }
    }
}
