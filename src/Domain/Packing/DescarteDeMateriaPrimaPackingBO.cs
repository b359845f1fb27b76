/*
 * Holds the three discard quantities recorded against one production order and keeps them in step
 * with a DescarteDeMateriaPrimaPackingDTO. Each setter stores a new value and calls
 * NotifyPropertyChange only when the value differs. Atualiza copies the DTO through those setters,
 * so only the fields that actually change are reported.
 */
using System;
using Infra.TypeExtension;
using DataTransfer.DTO;

namespace Domain.Packing
{
    public class DescarteDeMateriaPrimaPackingBO : BasicBO
    {
        protected int _idOrdemDeProducao;
        public int IdOrdemDeProducao
        {
            get { return _idOrdemDeProducao; }
            set 
            {
                if (_idOrdemDeProducao != value)
                {
                    _idOrdemDeProducao = value;
                    NotifyPropertyChange(nameof(IdOrdemDeProducao));
                }
            }
        }

        protected decimal? _descartePreLimpeza;
        public decimal? DescartePreLimpeza
        {
            get { return _descartePreLimpeza; }
            set 
            {
                // With decimal? arguments this binds to object.Equals on boxed values. Two nulls
                // are equal and null against a number is a change. 1.0 against 1.00 compares
                // equal, so a change of scale alone is neither stored nor reported.
                if (!Decimal.Equals(_descartePreLimpeza, value))
                {
                    _descartePreLimpeza = value;
                    NotifyPropertyChange(nameof(DescartePreLimpeza));
                }
            }
        }

        protected decimal? _descarteDeColheita;
        public decimal? DescarteDeColheita
        {
            get { return _descarteDeColheita; }
            set 
            {
                if (!Decimal.Equals(_descarteDeColheita, value))
                {
                    _descarteDeColheita = value;
                    NotifyPropertyChange(nameof(DescarteDeColheita));
                }
            }
        }

        protected decimal? _descarteDeEmbalamento;
        public decimal? DescarteDeEmbalamento
        {
            get { return _descarteDeEmbalamento; }
            set 
            {
                if (!Decimal.Equals(_descarteDeEmbalamento, value))
                {
                    _descarteDeEmbalamento = value;
                    NotifyPropertyChange(nameof(DescarteDeEmbalamento));
                }
            }
        }

        /// <summary>
        /// Copies Id and TimeStamp as well as the data fields, so afterwards the object carries the
        /// DTO's identity and version.
        /// </summary>
        public void Atualiza(DescarteDeMateriaPrimaPackingDTO descarteDTO)
        {
            this.Id = descarteDTO.Id;
            this.IdOrdemDeProducao = descarteDTO.IdOrdemDeProducao;
            this.DescartePreLimpeza = descarteDTO.DescartePreLimpeza;
            this.DescarteDeColheita = descarteDTO.DescarteDeColheita;
            this.DescarteDeEmbalamento = descarteDTO.DescarteDeEmbalamento;
            this.TimeStamp = descarteDTO.TimeStamp;
        }
    }
}
