/*
 * Represents a currency with a name and a symbol, and lazily looks up its latest value through the
 * repository inherited from BasicBO. Each setter calls OnPropertyChanged only when the value
 * actually changes. Atualiza copies a DTO into the object through those setters.
 */
using Constants.VO;
using DataTransfer.DTO;

namespace Domain.Financeiro
{
    public class MoedaBO : BasicBO
    {
        private ValorDeMoedaBO ultimoValor;
        private string nome;
        private string simbolo;

        public string Nome
        {
            get => nome;
            set
            {
                // The static string.Equals is null-safe and ordinal, so null to null is no change,
                // and a case-only difference counts as a change.
                if (string.Equals(nome, value)) return;

                nome = value;

                OnPropertyChanged(nameof(Nome));
            }
        }

        public string Simbolo
        {
            get => simbolo;
            set
            {
                if (string.Equals(simbolo, value)) return;

                simbolo = value;

                OnPropertyChanged(nameof(Simbolo));
            }
        }

        /// <summary>
        /// Precondition: repositorio must be set before the first read. A null lookup result is not
        /// cached, so every later read queries again until a value exists.
        /// </summary>
        public ValorDeMoedaBO UltimoValor
        {
            get
            {
                if (this.ultimoValor != null) return this.ultimoValor;

                this.ultimoValor = this.repositorio.ValoresDeMoedas.ConsultaUltimoValor(this.Id);

                if (this.ultimoValor != null)
                {
                    // A repository already on the value is kept; otherwise the currency shares its
                    // own.
                    this.ultimoValor.Repositorio = this.ultimoValor.Repositorio ?? this.repositorio;
                }

                return this.ultimoValor;
            }
        }

        public void Atualiza(MoedaDTO moedaDTO)
        {
            Nome = moedaDTO.Nome;
            Simbolo = moedaDTO.Simbolo;

            // TimeStamp is assigned directly rather than through a change-checking setter like the
            // fields above.
            TimeStamp = moedaDTO.TimeStamp;
        }
    }
}
