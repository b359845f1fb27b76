/*
 * Holds a bank's code and name as bindable fields. Each setter stores the value and raises a
 * change notification only when the text actually differs.
 */
using Infra.Binder;
using System;

namespace Domain.Financeiro
{
    public class BancoBO : BasicBO
    {
        public string Codigo
        {
            get
            {
                return codigo;
            }

            set
            {
                // Ordinal comparison is case-sensitive, so changing "abc" to "ABC" notifies. Two
                // nulls count as equal, but going from null to an empty string does notify.
                if (!String.Equals(codigo, value, StringComparison.Ordinal))
                {
                    this.codigo = value;
                    OnPropertyChanged(Ref<BancoBO>.GetMemberName(x => x.Codigo));
                }
            }
        }

        public string Nome
        {
            get
            {
                return nome;
            }

            set
            {
                if (!String.Equals(nome, value, StringComparison.Ordinal))
                {
                    this.nome = value;
                    OnPropertyChanged(Ref<BancoBO>.GetMemberName(x => x.Nome));
                }
            }
        }

        private string codigo;
        private string nome;
    }
}
