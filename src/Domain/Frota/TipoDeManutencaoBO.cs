/*
 * Describes a maintenance type by its description, active flag and notes, raising a change
 * notification only when a value actually differs. Atualiza copies those three fields and the
 * inherited TimeStamp from a DTO through the setters.
 */
namespace Domain.Frota
{
    using System;
    using DataTransfer.DTO;

    public class TipoDeManutencaoBO : BasicBO
    {
        String _Descricao;
        bool _IsAtivo;
        String _Observacoes;
        public String Descricao
        {
            get => _Descricao; set
            {
                // Ordinal and null-tolerant, so a change of letter case alone raises a
                // notification.
                if (String.Equals(_Descricao, value, StringComparison.Ordinal))
                    return;
                _Descricao = value;
                RaisePropertyChanged(nameof(Descricao));
            }
        }
        public bool IsAtivo
        {
            get => _IsAtivo; set
            {
                if (_IsAtivo == value)
                    return;
                _IsAtivo = value;
                RaisePropertyChanged(nameof(IsAtivo));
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
        public void Atualiza(TipoDeManutencaoDTO tipoDTO)
        {
            // Because assignment goes through the setters, fields equal to the DTO's stay silent.
            this.Descricao = tipoDTO.Descricao;
            this.IsAtivo = tipoDTO.IsAtivo;
            this.Observacoes = tipoDTO.Observacoes;
            this.TimeStamp = tipoDTO.TimeStamp;
        }
    }
}
