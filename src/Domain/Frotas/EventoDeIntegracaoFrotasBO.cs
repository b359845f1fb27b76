/*
 * Records an integration event: who created it and when, its origin and origin id, a class name, a
 * payload string and an optional processing time. It overrides Id and TimeStamp from BasicBO with
 * its own backing fields. Every setter returns early on an equal value, so notifications fire only
 * on change. A null DataEHoraDoProcessamento means no processing time has been set.
 */
namespace Domain.Frotas
{
    using System;

    public class EventoDeIntegracaoFrotasBO : BasicBO
    {
        private int _Id;
        /// <summary>
        /// Backing field for the overridden TimeStamp, kept here instead of in the base class.
        /// </summary>
        private Byte[] _TimeStamp;
        private DateTime _DataEHoraDaCriacao;
        private int _IdUsuario;
        private string _Origem;
        private int _IdOrigem;
        private string _Classe;
        /// <summary>
        /// The payload is one string, compared ordinally in full on every set.
        /// </summary>
        private string _Dados;
        private DateTime? _DataEHoraDoProcessamento;

        public override int Id
        {
            get => _Id; set
            {
                if (_Id == value)
                    return;
                _Id = value;
                RaisePropertyChanged(nameof(Id));
            }
        }

        public override byte[] TimeStamp
        {
            get => _TimeStamp; set
            {
                // Object.Equals on arrays compares references, not contents. A new array with the
                // same bytes therefore replaces the field and notifies, while two nulls count as
                // equal.
                if (Object.Equals(_TimeStamp, value))
                    return;
                _TimeStamp = value;
                RaisePropertyChanged(nameof(TimeStamp));
            }
        }

        public DateTime DataEHoraDaCriacao
        {
            get => _DataEHoraDaCriacao; set
            {
                // DateTime equality compares ticks only, so two values that differ only in Kind
                // count as equal and raise nothing.
                if (DateTime.Equals(_DataEHoraDaCriacao, value))
                    return;
                _DataEHoraDaCriacao = value;
                RaisePropertyChanged(nameof(DataEHoraDaCriacao));
            }
        }

        public int IdUsuario
        {
            get => _IdUsuario; set
            {
                if (_IdUsuario == value)
                    return;
                _IdUsuario = value;
                RaisePropertyChanged(nameof(IdUsuario));
            }
        }

        public string Origem
        {
            get => _Origem; set
            {
                if (string.Equals(_Origem, value, StringComparison.Ordinal))
                    return;
                _Origem = value;
                RaisePropertyChanged(nameof(Origem));
            }
        }

        public int IdOrigem
        {
            get => _IdOrigem; set
            {
                if (_IdOrigem == value)
                    return;
                _IdOrigem = value;
                RaisePropertyChanged(nameof(IdOrigem));
            }
        }

        public string Classe
        {
            get => _Classe; set
            {
                if (string.Equals(_Classe, value, StringComparison.Ordinal))
                    return;
                _Classe = value;
                RaisePropertyChanged(nameof(Classe));
            }
        }

        public string Dados
        {
            get => _Dados; set
            {
                if (string.Equals(_Dados, value, StringComparison.Ordinal))
                    return;
                _Dados = value;
                RaisePropertyChanged(nameof(Dados));
            }
        }

        public DateTime? DataEHoraDoProcessamento
        {
            get => _DataEHoraDoProcessamento; set
            {
                // Lifted comparison: assigning null over a set time, or a time over null, both
                // notify.
                if (_DataEHoraDoProcessamento == value)
                    return;
                _DataEHoraDoProcessamento = value;
                RaisePropertyChanged(nameof(DataEHoraDoProcessamento));
            }
        }
    }
}
