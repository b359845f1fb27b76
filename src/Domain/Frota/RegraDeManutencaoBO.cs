/*
 * Holds one maintenance rule for an asset item: the maintenance type, a cycle kind and length, and
 * the first-occurrence threshold by hours, km or date. Each setter returns early on an equal
 * value, so RaisePropertyChanged fires only on a real change. One Atualiza overload copies every
 * field from a DTO. The other moves a single threshold forward from a scheduled maintenance's
 * realized value plus Ciclo.
 */
namespace Domain.Frota
{
    using System;
    using DataTransfer.DTO;

    public class RegraDeManutencaoBO : BasicBO
    {
        private int _IdItemDeImobilizado;
        private int _IdTipoDeManutencao;
        /// <summary>
        /// Compared ordinally in its setter, so a value that differs only in letter case counts as
        /// a change.
        /// </summary>
        private String _TipoDeCiclo;
        private int _Ciclo;
        /// <summary>
        /// The three first-occurrence fields are nullable; Atualiza(ManutencaoAgendadaBO) moves at
        /// most one of them per call.
        /// </summary>
        private int? _HorasPrimeiraOcorrencia;
        private int? _KmPrimeiraOcorrencia;
        private DateTime? _DataPrimeiraOcorrencia;
        private bool _IsAtiva;
        private String _Observacoes;

        public int IdItemDeImobilizado
        {
            get => _IdItemDeImobilizado; set
            {
                if (_IdItemDeImobilizado == value)
                    return;
                _IdItemDeImobilizado = value;
                RaisePropertyChanged(nameof(IdItemDeImobilizado));
            }
        }
        public int IdTipoDeManutencao
        {
            get => _IdTipoDeManutencao; set
            {
                if (_IdTipoDeManutencao == value)
                    return;
                _IdTipoDeManutencao = value;
                RaisePropertyChanged(nameof(IdTipoDeManutencao));
            }
        }
        public String TipoDeCiclo
        {
            get => _TipoDeCiclo; set
            {
                // The static String.Equals accepts null on either side, so setting null over null
                // raises nothing.
                if (String.Equals(_TipoDeCiclo, value, StringComparison.Ordinal))
                    return;
                _TipoDeCiclo = value;
                RaisePropertyChanged(nameof(TipoDeCiclo));
            }
        }
        public int Ciclo
        {
            get => _Ciclo; set
            {
                if (_Ciclo == value)
                    return;
                _Ciclo = value;
                RaisePropertyChanged(nameof(Ciclo));
            }
        }
        public int? HorasPrimeiraOcorrencia
        {
            get => _HorasPrimeiraOcorrencia; set
            {
                // Lifted nullable comparison: null equals null, but 5 against null is unequal, so
                // clearing the value still notifies.
                if (_HorasPrimeiraOcorrencia == value)
                    return;
                _HorasPrimeiraOcorrencia = value;
                RaisePropertyChanged(nameof(HorasPrimeiraOcorrencia));
            }
        }
        public int? KmPrimeiraOcorrencia
        {
            get => _KmPrimeiraOcorrencia; set
            {
                if (_KmPrimeiraOcorrencia == value)
                    return;
                _KmPrimeiraOcorrencia = value;
                RaisePropertyChanged(nameof(KmPrimeiraOcorrencia));
            }
        }
        public DateTime? DataPrimeiraOcorrencia
        {
            get => _DataPrimeiraOcorrencia; set
            {
                if (_DataPrimeiraOcorrencia == value)
                    return;
                _DataPrimeiraOcorrencia = value;
                RaisePropertyChanged(nameof(DataPrimeiraOcorrencia));
            }
        }
        public bool IsAtiva
        {
            get => _IsAtiva; set
            {
                if (_IsAtiva == value)
                    return;
                _IsAtiva = value;
                RaisePropertyChanged(nameof(IsAtiva));
            }
        }
        public String Observacoes
        {
            get => _Observacoes; set
            {
                if (String.Equals(_Observacoes, value, StringComparison.Ordinal))
                    return;
                _Observacoes = value;
                RaisePropertyChanged(nameof(Observacoes));
            }
        }
        /// <summary>
        /// Goes through the setters, so only fields whose value differs raise notifications; the
        /// inherited TimeStamp is copied too.
        /// </summary>
        public void Atualiza(RegraDeManutencaoDTO dto)
        {
            Ciclo = dto.Ciclo;
            DataPrimeiraOcorrencia = dto.DataPrimeiraOcorrencia;
            HorasPrimeiraOcorrencia = dto.HorasPrimeiraOcorrencia;
            IdItemDeImobilizado = dto.IdItemDeImobilizado;
            IdTipoDeManutencao = dto.IdTipoDeManutencao;
            IsAtiva = dto.IsAtiva;
            KmPrimeiraOcorrencia = dto.KmPrimeiraOcorrencia;
            Observacoes = dto.Observacoes;
            TipoDeCiclo = dto.TipoDeCiclo;
            TimeStamp = dto.TimeStamp;
        }
        /// <summary>
        /// The branch is chosen by the scheduled maintenance's TipoDeCiclo, not this rule's.
        /// Matching is case-sensitive, and any other value, including null, changes nothing.
        /// </summary>
        public void Atualiza(ManutencaoAgendadaBO manutencaoAgendada)
        {
            switch (manutencaoAgendada.TipoDeCiclo)
            {
                case "Dias":
                    // Example: realized on 10 Jan with Ciclo 30 gives a new first date of 9 Feb;
                    // an unrealized maintenance changes nothing.
                    if (manutencaoAgendada.DataRealizada.HasValue)
                        DataPrimeiraOcorrencia = manutencaoAgendada.DataRealizada.Value.AddDays(Ciclo);
                    return;
                case "Horas":
                    // Example: realized at horimeter 1200 with Ciclo 250 sets the next threshold
                    // to 1450.
                    if (manutencaoAgendada.HorimetroRealizado.HasValue)
                        HorasPrimeiraOcorrencia = manutencaoAgendada.HorimetroRealizado.Value + Ciclo;
                    return;
                case "Km":
                    // Same rule in kilometres: 48000 realized plus Ciclo 10000 gives 58000.
                    if (manutencaoAgendada.KmRealizado.HasValue)
                        KmPrimeiraOcorrencia = manutencaoAgendada.KmRealizado.Value + Ciclo;
                    return;
            }
        }
    }
}
