using System;

namespace Domain.Financeiro
{
    /// <summary>
    /// Holds text and nullable id values; every setter skips unchanged values, so OnPropertyChanged
    /// runs only on a real change, each time with its own PropriedadeUF key.
    /// </summary>
    public class UnidadeDaFederacaoBO : BasicBO
    {
        private string _Sigla;
        private string _Nome;
        /// <summary>
        /// The Homologacao and Producao members come in pairs with separate setters, so changing
        /// one never notifies for the other.
        /// </summary>
        private int? _IdCsrtNFeHomologacao;
        private int? _IdCsrtNFeProducao;
        private string _CsrtNFeHomologacao;
        private string _CsrtNFeProducao;

        public string Sigla
        {
            get => _Sigla;
            set
            {
                // Ordinal comparison is case-sensitive: changing "sp" to "SP" counts as a change
                // and notifies, while assigning the same string, or null over null, returns early.
                if (string.Equals(_Sigla, value, StringComparison.Ordinal))
                    return;
                _Sigla = value;
                // Notifying after the assignment means a handler that reads Sigla sees the new
                // value.
                OnPropertyChanged(PropriedadeUF.Sigla);
            }
        }

        public string Nome
        {
            get => _Nome;
            set
            {
                if (string.Equals(_Nome, value, StringComparison.Ordinal))
                    return;
                _Nome = value;
                OnPropertyChanged(PropriedadeUF.Nome);
            }
        }

        public int? IdCsrtNFeHomologacao
        {
            get => _IdCsrtNFeHomologacao;
            set
            {
                // Nullable.Equals treats two nulls as equal and null versus 5 as different, so
                // clearing an id that was set still notifies.
                if (Nullable.Equals(_IdCsrtNFeHomologacao, value))
                    return;
                _IdCsrtNFeHomologacao = value;
                OnPropertyChanged(PropriedadeUF.IdCsrtNFeHomologacao);
            }
        }

        public int? IdCsrtNFeProducao
        {
            get => _IdCsrtNFeProducao;
            set
            {
                if (Nullable.Equals(_IdCsrtNFeProducao, value))
                    return;
                _IdCsrtNFeProducao = value;
                OnPropertyChanged(PropriedadeUF.IdCsrtNFeProducao);
            }
        }

        public string CsrtNFeHomologacao
        {
            get => _CsrtNFeHomologacao;
            set
            {
                if (string.Equals(_CsrtNFeHomologacao, value, StringComparison.Ordinal))
                    return;
                _CsrtNFeHomologacao = value;
                OnPropertyChanged(PropriedadeUF.CsrtNFeHomologacao);
            }
        }

        public string CsrtNFeProducao
        {
            get => _CsrtNFeProducao;
            set
            {
                if (string.Equals(_CsrtNFeProducao, value, StringComparison.Ordinal))
                    return;
                _CsrtNFeProducao = value;
                OnPropertyChanged(PropriedadeUF.CsrtNFeProducao);
            }
        }
    }
}
