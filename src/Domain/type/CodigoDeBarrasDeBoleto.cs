/*
 * Wraps a 44-digit boleto barcode and reads its fields by fixed position: bank 0–2, currency 3,
 * check digit 4, due-date factor 5–8, amount 9–18 and free field 19–43. The string constructor
 * strips non-digits and enforces the length, while the other constructor rebuilds the barcode from
 * a 47-digit RepresentacaoNumericaDeBoleto. The RepresentacaoNumerica property converts in the
 * opposite direction. The field getters fall back to zero values when Codigo is null or empty.
 */
using System;
using Domain.singleton;
using Infra.TypeExtension;

namespace Domain.type
{
    public class CodigoDeBarrasDeBoleto
    {
        #region Propriedades

        /// <summary>
        /// The public setter skips the constructor checks, so a value shorter than 44 characters
        /// makes the field getters throw ArgumentOutOfRangeException from Substring.
        /// </summary>
        public string Codigo { get; set; }

        public int CodigoDoBancoFavorecido
        {
            get
            {
                if (!string.IsNullOrEmpty(Codigo))
                {
                    return Codigo.Substring(0, 3).ToInt();
                }
                return 0;
            }
        }

        public int CodigoDaMoeda
        {
            get
            {
                if (!string.IsNullOrEmpty(Codigo))
                {
                    return Codigo.Substring(3, 1).ToInt();
                }
                return 0;
            }
        }

        public int DigitoVerificador
        {
            get
            {
                if (!string.IsNullOrEmpty(Codigo))
                {
                    return Codigo.Substring(4, 1).ToInt();
                }
                return 0;
            }
        }

        public int FatorDeVencimento
        {
            get
            {
                if (!string.IsNullOrEmpty(Codigo))
                {
                    return Codigo.Substring(5, 4).ToInt();
                }
                return 0;
            }
        }

        public decimal Valor
        {
            get
            {
                if (string.IsNullOrEmpty(Codigo))
                {
                    return decimal.Zero;
                }
                // The ten digits carry cents: "0000012345" becomes 12345 / 100 = 123.45.
                return decimal.Round(Codigo.Substring(9, 10).ToLong() / 100M, 2);
            }
        }

        public string CampoLivre
        {
            get
            {
                if (!string.IsNullOrEmpty(Codigo))
                {
                    return Codigo.Substring(19, 25);
                }
                // An empty barcode reports 25 zeros, so the conversion to the numeric
                // representation still finds the 25 characters it slices.
                return new string('0', 25);
            }
        }

        public string RepresentacaoNumerica
        {
            get
            {
                try
                {
                    // Any failure while converting, including a malformed Codigo, is caught and
                    // reported as null.
                    return new RepresentacaoNumericaDeBoleto(this).Representacao;
                }
                catch 
                {
                    return null;
                }
            }
        }

        public DateTime DataDeVencimento
        {
            get
            {
                DateTime fatorDeVencimentoBase = new DateTime(2025, 2, 22);
                // Factor 1000 maps to the base date and each unit adds one day, so factor 1005
                // falls five days later; an empty Codigo gives factor 0, which lands 1000 days
                // before the base.
                return fatorDeVencimentoBase.AddDays(FatorDeVencimento - 1000);
            }
        }

        #endregion Propriedades

        #region Construtores

        public CodigoDeBarrasDeBoleto() 
        {
        }

        public CodigoDeBarrasDeBoleto(string codigo)
        {
            #region validações
            if (codigo == null)
            {
                throw new Exception("Código de barras nulo!");
            }
            if (codigo.Length == 0)
            {
                throw new Exception("Código de barras vazio!");
            }
            // Separators are dropped before the length check, so a barcode typed with spaces or
            // dots passes if 44 digits remain.
            string apenasOsNumeros = codigo.RemoveNonNumericChars();
            if (apenasOsNumeros.Length != 44)
            {
                throw new Exception("Tamanho do código de barras diferente do padrão!");
            }
            if (!apenasOsNumeros.IsNumeric())
            {
                throw new Exception("Código de barras não numérico!");
            }
            #endregion validações
            Codigo = apenasOsNumeros;
        }

        public CodigoDeBarrasDeBoleto(RepresentacaoNumericaDeBoleto representacao)
        {
            #region validações
            if (representacao == null)
            {
                throw new Exception("Representação numérica do código de barras nula!");
            }
            #endregion validações

            // Slices the 47-digit line: the check digits at positions 9, 20 and 31 lie between the
            // fields and are not carried into the barcode; position 32 is the barcode's own check
            // digit, and 33–46 hold the factor followed by the amount.
            string campo1 = representacao.Representacao.Substring(0, 9);
            string campo2 = representacao.Representacao.Substring(10, 10);
            string campo3 = representacao.Representacao.Substring(21, 10);
            string dvCodigoDeBarras = representacao.Representacao.Substring(32, 1);
            string fatorValor = representacao.Representacao.Substring(33, 14);

            string codigoBanco = campo1.Substring(0, 3);
            string codigoDaMoeda = campo1.Substring(3, 1);
            string campoLivre = campo1.Substring(4, 5) + campo2 + campo3;

            string fatorDeVencimento = fatorValor.Substring(0, 4);
            string valor = fatorValor.Substring(4, 10);
            string dvNoCodigoDeBarra = dvCodigoDeBarras;

            // Reassembles the parts in barcode order, 3+1+1+4+10+25 = 44 digits.
            Codigo = 
                codigoBanco +
                codigoDaMoeda +
                dvNoCodigoDeBarra +
                fatorDeVencimento +
                valor +
                campoLivre;
        }

        #endregion Construtores

    }
}
