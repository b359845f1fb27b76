/*
 * Holds the readings of one corn sample analysis as a change-notifying business object. It carries
 * the sample, company, supplier, vehicle and weighing identifiers, paired weights and percentages
 * for each grain defect class, moisture, a type code, an invoice number and notes. Every property
 * setter compares the incoming value with the stored one and calls the inherited Notify with the
 * matching PropertyNames entry only when they differ, so repeated writes of the same value
 * announce nothing. Atualiza pushes a whole AnaliseDeMilhoDTO through those same setters, so only
 * the fields that actually changed are announced.
 */
using DataTransfer.DTO;
using System;

namespace Domain.Graos
{
    /// <summary>
    /// Weights and percentages are stored independently: nothing in this class derives a percentage
    /// from a weight or checks that the defect weights add up to the sample weight, so a caller
    /// that changes one must set the other itself.
    /// </summary>
    public class AnaliseDeMilhoBO : BasicBO
    {
        /// <summary>
        /// A plain int, so an analysis holds zero here until IdEmpresa or Atualiza assigns a
        /// company.
        /// </summary>
        private int _IdEmpresa;
        private string _NumeroDaAmostra;
        private DateTime _DataEHora;
        /// <summary>
        /// Supplier and weighing references are nullable, so an analysis can exist without them,
        /// and null is distinct from zero in the setters' comparisons.
        /// </summary>
        private int? _IdFornecedor;
        private string _PlacaDoVeiculo;
        private int? _IdPesagem;
        /// <summary>
        /// Each weight field has a Percentual counterpart below; both are decimal, so values keep
        /// exact decimal digits with no binary rounding.
        /// </summary>
        private decimal _PesoAmostraSuja;
        private decimal _PesoAmostraLimpa;
        private decimal _PesoImpurezas;
        private decimal _PesoQuebrados;
        private decimal _PesoCarunchados;
        private decimal _PesoArdidos;
        private decimal _PesoAvariados;
        private decimal _PesoArdidosEAvariados;
        private decimal _PesoSadiosQuebrados;
        private decimal _PesoGraosBons;
        private decimal _PercentualUmidade;
        private decimal _PercentualAmostraSuja;
        private decimal _PercentualAmostraLimpa;
        private decimal _PercentualImpurezas;
        private decimal _PercentualQuebrados;
        private decimal _PercentualCarunchados;
        private decimal _PercentualArdidos;
        private decimal _PercentualAvariados;
        private decimal _PercentualArdidosEAvariados;
        private decimal _PercentualSadiosQuebrados;
        private decimal _PercentualGraosBons;
        /// <summary>
        /// Stored as an int code with no range check in this class.
        /// </summary>
        private int _Tipo;
        private string _NumeroNotaFiscal;
        private string _Observacoes;

        public int IdEmpresa
        {
            get => _IdEmpresa;
            set
            {
                // Skipping the assignment on equal values is what keeps Notify from firing on
                // no-op writes, such as when Atualiza copies an unchanged DTO field.
                if (_IdEmpresa == value)
                    return;
                _IdEmpresa = value;
                Notify(PropertyNames.IdEmpresa);
            }
        }

        public string NumeroDaAmostra
        {
            get => _NumeroDaAmostra;
            set
            {
                // Ordinal comparison is case-sensitive and culture-independent: replacing "a1"
                // with "A1" counts as a change and notifies. Two nulls compare equal, but null and
                // an empty string do not, so switching between them notifies.
                if (String.Equals(_NumeroDaAmostra, value, StringComparison.Ordinal))
                    return;
                _NumeroDaAmostra = value;
                Notify(PropertyNames.NumeroDaAmostra);
            }
        }

        public DateTime DataEHora
        {
            get => _DataEHora;
            set
            {
                // DateTime equality compares ticks only and ignores Kind, so assigning the same
                // instant with a different Kind neither stores the new value nor notifies, and the
                // old Kind is kept.
                if (_DataEHora == value)
                    return;
                _DataEHora = value;
                Notify(PropertyNames.DataEHora);
            }
        }

        public int? IdFornecedor
        {
            get => _IdFornecedor;
            set
            {
                // Lifted equality on int? treats two nulls as equal and null versus 0 as
                // different, so clearing a supplier from 0 to null stores null and notifies.
                if (_IdFornecedor == value)
                    return;
                _IdFornecedor = value;
                Notify(PropertyNames.IdFornecedor);
            }
        }

        public string PlacaDoVeiculo
        {
            get => _PlacaDoVeiculo;
            set
            {
                // Plates are compared ordinally too, so a difference only in letter case or
                // spacing counts as a different plate.
                if (String.Equals(_PlacaDoVeiculo, value, StringComparison.Ordinal))
                    return;
                _PlacaDoVeiculo = value;
                Notify(PropertyNames.PlacaDoVeiculo);
            }
        }

        public int? IdPesagem
        {
            get => _IdPesagem;
            set
            {
                if (_IdPesagem == value)
                    return;
                _IdPesagem = value;
                Notify(PropertyNames.IdPesagem);
            }
        }

        public decimal PesoAmostraSuja
        {
            get => _PesoAmostraSuja;
            set
            {
                // Decimal equality ignores trailing zeros: with 12.5 stored, assigning 12.50
                // compares equal, so the field keeps 12.5 with its original scale and no
                // notification is raised.
                if (_PesoAmostraSuja == value)
                    return;
                _PesoAmostraSuja = value;
                Notify(PropertyNames.PesoAmostraSuja);
            }
        }

        public decimal PesoAmostraLimpa
        {
            get => _PesoAmostraLimpa;
            set
            {
                if (_PesoAmostraLimpa == value)
                    return;
                _PesoAmostraLimpa = value;
                Notify(PropertyNames.PesoAmostraLimpa);
            }
        }

        public decimal PesoImpurezas
        {
            get => _PesoImpurezas;
            set
            {
                if (_PesoImpurezas == value)
                    return;
                _PesoImpurezas = value;
                Notify(PropertyNames.PesoImpurezas);
            }
        }

        public decimal PesoQuebrados
        {
            get => _PesoQuebrados;
            set
            {
                if (_PesoQuebrados == value)
                    return;
                _PesoQuebrados = value;
                Notify(PropertyNames.PesoQuebrados);
            }
        }

        public decimal PesoCarunchados
        {
            get => _PesoCarunchados;
            set
            {
                if (_PesoCarunchados == value)
                    return;
                _PesoCarunchados = value;
                Notify(PropertyNames.PesoCarunchados);
            }
        }

        public decimal PesoArdidos
        {
            get => _PesoArdidos;
            set
            {
                if (_PesoArdidos == value)
                    return;
                _PesoArdidos = value;
                Notify(PropertyNames.PesoArdidos);
            }
        }

        public decimal PesoAvariados
        {
            get => _PesoAvariados;
            set
            {
                if (_PesoAvariados == value)
                    return;
                _PesoAvariados = value;
                Notify(PropertyNames.PesoAvariados);
            }
        }

        public decimal PesoArdidosEAvariados
        {
            get => _PesoArdidosEAvariados;
            set
            {
                if (_PesoArdidosEAvariados == value)
                    return;
                _PesoArdidosEAvariados = value;
                Notify(PropertyNames.PesoArdidosEAvariados);
            }
        }

        public decimal PesoSadiosQuebrados
        {
            get => _PesoSadiosQuebrados;
            set
            {
                if (_PesoSadiosQuebrados == value)
                    return;
                _PesoSadiosQuebrados = value;
                Notify(PropertyNames.PesoSadiosQuebrados);
            }
        }

        public decimal PesoGraosBons
        {
            get => _PesoGraosBons;
            set
            {
                if (_PesoGraosBons == value)
                    return;
                _PesoGraosBons = value;
                Notify(PropertyNames.PesoGraosBons);
            }
        }

        public decimal PercentualUmidade
        {
            get => _PercentualUmidade;
            set
            {
                // No range check is made here; a moisture percentage of 150 or -1 is stored and
                // notified like any other value.
                if (_PercentualUmidade == value)
                    return;
                _PercentualUmidade = value;
                Notify(PropertyNames.PercentualUmidade);
            }
        }

        public decimal PercentualAmostraSuja
        {
            get => _PercentualAmostraSuja;
            set
            {
                if (_PercentualAmostraSuja == value)
                    return;
                _PercentualAmostraSuja = value;
                Notify(PropertyNames.PercentualAmostraSuja);
            }
        }

        public decimal PercentualAmostraLimpa
        {
            get => _PercentualAmostraLimpa;
            set
            {
                if (_PercentualAmostraLimpa == value)
                    return;
                _PercentualAmostraLimpa = value;
                Notify(PropertyNames.PercentualAmostraLimpa);
            }
        }

        public decimal PercentualImpurezas
        {
            get => _PercentualImpurezas;
            set
            {
                if (_PercentualImpurezas == value)
                    return;
                _PercentualImpurezas = value;
                Notify(PropertyNames.PercentualImpurezas);
            }
        }

        public decimal PercentualQuebrados
        {
            get => _PercentualQuebrados;
            set
            {
                if (_PercentualQuebrados == value)
                    return;
                _PercentualQuebrados = value;
                Notify(PropertyNames.PercentualQuebrados);
            }
        }

        public decimal PercentualCarunchados
        {
            get => _PercentualCarunchados;
            set
            {
                if (_PercentualCarunchados == value)
                    return;
                _PercentualCarunchados = value;
                Notify(PropertyNames.PercentualCarunchados);
            }
        }

        public decimal PercentualArdidos
        {
            get => _PercentualArdidos;
            set
            {
                if (_PercentualArdidos == value)
                    return;
                _PercentualArdidos = value;
                Notify(PropertyNames.PercentualArdidos);
            }
        }

        public decimal PercentualAvariados
        {
            get => _PercentualAvariados;
            set
            {
                if (_PercentualAvariados == value)
                    return;
                _PercentualAvariados = value;
                Notify(PropertyNames.PercentualAvariados);
            }
        }

        public decimal PercentualArdidosEAvariados
        {
            get => _PercentualArdidosEAvariados;
            set
            {
                if (_PercentualArdidosEAvariados == value)
                    return;
                _PercentualArdidosEAvariados = value;
                Notify(PropertyNames.PercentualArdidosEAvariados);
            }
        }

        public decimal PercentualSadiosQuebrados
        {
            get => _PercentualSadiosQuebrados;
            set
            {
                if (_PercentualSadiosQuebrados == value)
                    return;
                _PercentualSadiosQuebrados = value;
                Notify(PropertyNames.PercentualSadiosQuebrados);
            }
        }

        public decimal PercentualGraosBons
        {
            get => _PercentualGraosBons;
            set
            {
                if (_PercentualGraosBons == value)
                    return;
                _PercentualGraosBons = value;
                Notify(PropertyNames.PercentualGraosBons);
            }
        }

        public int Tipo
        {
            get => _Tipo;
            set
            {
                // Plain int equality; any integer is accepted.
                if (_Tipo == value)
                    return;
                _Tipo = value;
                Notify(PropertyNames.Tipo);
            }
        }

        public string NumeroNotaFiscal
        {
            get => _NumeroNotaFiscal;
            set
            {
                // The invoice number is compared as text, not parsed, so "0123" and "123" are
                // different values and notify.
                if (string.Equals(_NumeroNotaFiscal, value, StringComparison.Ordinal))
                    return;
                _NumeroNotaFiscal = value;
                Notify(PropertyNames.NumeroNotaFiscal);
            }
        }

        public string Observacoes
        {
            get => _Observacoes;
            set
            {
                if (string.Equals(_Observacoes, value, StringComparison.Ordinal))
                    return;
                _Observacoes = value;
                Notify(PropertyNames.Observacoes);
            }
        }

        /// <summary>
        /// Copies every analysis field of the DTO onto this object through the property setters, so
        /// each one notifies only if its value differs. For example, a DTO that differs only in
        /// PesoImpurezas raises a single analysis-field notification, for that property. A null DTO
        /// throws on the first read, before any field has changed. Id is not assigned here, so the
        /// object keeps its own identity.
        /// </summary>
        public void Atualiza(AnaliseDeMilhoDTO analiseDTO)
        {
            // The assignments run in this order, so a handler reacting to an early notification
            // may still see later fields holding their old values.
            DataEHora = analiseDTO.DataEHora;
            IdEmpresa = analiseDTO.IdEmpresa;
            IdFornecedor = analiseDTO.IdFornecedor;
            IdPesagem = analiseDTO.IdPesagem;
            NumeroDaAmostra = analiseDTO.NumeroDaAmostra;
            NumeroNotaFiscal = analiseDTO.NumeroNotaFiscal;
            Observacoes = analiseDTO.Observacoes;
            PercentualAmostraLimpa = analiseDTO.PercentualAmostraLimpa;
            PercentualAmostraSuja = analiseDTO.PercentualAmostraSuja;
            PercentualArdidos = analiseDTO.PercentualArdidos;
            PercentualArdidosEAvariados = analiseDTO.PercentualArdidosEAvariados;
            PercentualAvariados = analiseDTO.PercentualAvariados;
            PercentualCarunchados = analiseDTO.PercentualCarunchados;
            PercentualGraosBons = analiseDTO.PercentualGraosBons;
            PercentualImpurezas = analiseDTO.PercentualImpurezas;
            PercentualQuebrados = analiseDTO.PercentualQuebrados;
            PercentualSadiosQuebrados = analiseDTO.PercentualSadiosQuebrados;
            PercentualUmidade = analiseDTO.PercentualUmidade;
            PesoAmostraLimpa = analiseDTO.PesoAmostraLimpa;
            PesoAmostraSuja = analiseDTO.PesoAmostraSuja;
            PesoArdidos = analiseDTO.PesoArdidos;
            PesoArdidosEAvariados = analiseDTO.PesoArdidosEAvariados;
            PesoAvariados = analiseDTO.PesoAvariados;
            PesoCarunchados = analiseDTO.PesoCarunchados;
            PesoGraosBons = analiseDTO.PesoGraosBons;
            PesoImpurezas = analiseDTO.PesoImpurezas;
            PesoQuebrados = analiseDTO.PesoQuebrados;
            PesoSadiosQuebrados = analiseDTO.PesoSadiosQuebrados;
            PlacaDoVeiculo = analiseDTO.PlacaDoVeiculo;
            Tipo = analiseDTO.Tipo;
            // TimeStamp is inherited and assigned last, after every analysis field has been
            // updated.
            TimeStamp = analiseDTO.TimeStamp;
        }
    }
}
