/*
 * Holds one editable unit of measure. Each setter returns early on an equal value and otherwise
 * stores the new value and calls PropertyHasChanged with the property's name. Atualiza copies
 * every field from a DTO through these setters.
 */
using System;
using DataTransfer.DTO;

namespace Domain.Estoques
{
    public class UnidadeDeMedidaBO : BasicBO
    {
        private bool isAtiva;
        private string abreviatura;
        private string abreviaturaNF;
        private int? idUnidadeBasica;
        /// <summary>
        /// Initialized to 1, so an instance whose Multiplo is never assigned keeps 1 rather than
        /// decimal's default 0.
        /// </summary>
        private decimal multiplo = 1;
        private decimal? fatorDeConversaoParaKg;

        public bool IsAtiva
        {
            get
            {
                return this.isAtiva;
            }
            set
            {
                if (this.isAtiva == value)
                {
                    return;
                }
                this.isAtiva = value;
                this.PropertyHasChanged(nameof(IsAtiva));
            }
        }

        public string Abreviatura
        {
            get
            {
                return this.abreviatura;
            }
            set
            {
                // The comparison is ordinal, so differences in letter case count as changes, while
                // null assigned over null is ignored.
                if (String.Equals(this.abreviatura, value, StringComparison.Ordinal))
                {
                    return;
                }
                this.abreviatura = value;
                this.PropertyHasChanged(nameof(Abreviatura));
            }
        }

        public string AbreviaturaNF
        {
            get
            {
                return this.abreviaturaNF;
            }
            set
            {
                if (String.Equals(this.abreviaturaNF, value, StringComparison.Ordinal))
                {
                    return;
                }
                this.abreviaturaNF = value;
                this.PropertyHasChanged(nameof(AbreviaturaNF));
            }
        }

        public int? IdUnidadeBasica
        {
            get
            {
                return this.idUnidadeBasica;
            }
            set
            {
                if (Nullable.Equals(this.idUnidadeBasica, value))
                {
                    return;
                }
                this.idUnidadeBasica = value;
                this.PropertyHasChanged(nameof(IdUnidadeBasica));
            }
        }

        public decimal Multiplo
        {
            get
            {
                return this.multiplo;
            }
            set
            {
                // Decimal equality is by value, so replacing 1 with 1.00 raises no notification.
                if (decimal.Equals(this.multiplo, value))
                {
                    return;
                }
                this.multiplo = value;
                this.PropertyHasChanged(nameof(Multiplo));
            }
        }

        public decimal? FatorDeConversaoParaKg
        {
            get
            {
                return this.fatorDeConversaoParaKg;
            }
            set
            {
                // Two nulls compare equal; null against any number compares different and
                // notifies.
                if (Nullable.Equals(this.fatorDeConversaoParaKg, value))
                {
                    return;
                }
                this.fatorDeConversaoParaKg = value;
                this.PropertyHasChanged(nameof(FatorDeConversaoParaKg));
            }
        }

        /// <summary>
        /// Values are copied as given, with no checks, so for example a Multiplo of 0 or less is
        /// accepted. TimeStamp is copied last, and a null unidadeDTO throws NullReferenceException
        /// on the first line.
        /// </summary>
        public void Atualiza(UnidadeDeMedidaDTO unidadeDTO)
        {
            this.Abreviatura = unidadeDTO.Abreviatura;
            this.AbreviaturaNF = unidadeDTO.AbreviaturaNF;
            this.FatorDeConversaoParaKg = unidadeDTO.FatorDeConversaoParaKg;
            this.IdUnidadeBasica = unidadeDTO.IdUnidadeBasica;
            this.IsAtiva = unidadeDTO.IsAtiva;
            this.Multiplo = unidadeDTO.Multiplo;
            this.TimeStamp = unidadeDTO.TimeStamp;
        }
    }
}
