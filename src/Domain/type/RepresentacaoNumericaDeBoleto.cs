/*
 * Wraps the 47-digit typed line of a boleto, reads its fields by position, and can build that line
 * from a CodigoDeBarrasDeBoleto by reordering the same data and adding three field check digits.
 * Field 1 is bank, currency and free-field digits 0–4 at positions 0–8 with a check digit at 9;
 * field 2 is free-field digits 5–14 at 10–19 with a check digit at 20; field 3 is free-field
 * digits 15–24 at 21–30 with a check digit at 31. Then come the barcode check digit at 32, the
 * factor at 33–36 and the amount at 37–46.
 */
using Infra.Service;
using Infra.TypeExtension;
using System;

namespace Domain.type
{
    public class RepresentacaoNumericaDeBoleto
    {
        #region Propriedades

        /// <summary>
        /// Setting this directly bypasses the length check, while the position getters assume 47
        /// digits are present.
        /// </summary>
        public string Representacao { get; set; }

        public int CodigoDoBancoFavorecido
        {
            get
            {
                if (!string.IsNullOrEmpty(Representacao))
                {
                    return Representacao.Substring(0, 3).ToInt();
                }
                return 0;
            }
        }

        public int CodigoDaMoeda
        {
            get
            {
                if (!string.IsNullOrEmpty(Representacao))
                {
                    return Representacao.Substring(3, 1).ToInt();
                }
                return 0;
            }
        }

        public int DigitoVerificador
        {
            get
            {
                if (!string.IsNullOrEmpty(Representacao))
                {
                    return Representacao.Substring(32, 1).ToInt();
                }
                return 0;
            }
        }

        public int FatorDeVencimento
        {
            get
            {
                if (!string.IsNullOrEmpty(Representacao))
                {
                    return Representacao.Substring(33, 4).ToInt();
                }
                return 0;
            }
        }

        public decimal Valor
        {
            get
            {
                if (string.IsNullOrEmpty(Representacao))
                {
                    return decimal.Zero;
                }
                // Uses the same cents rule as the barcode: "0000012345" at positions 37–46 gives
                // 123.45.
                return decimal.Round(Representacao.Substring(37, 10).ToLong() / 100M, 2);
            }
        }

        public string CampoLivre
        {
            get
            {
                if (!string.IsNullOrEmpty(Representacao))
                {
                    return Representacao.Substring(4, 5) + Representacao.Substring(10, 10) + Representacao.Substring(21, 10);
                }
                // Unlike the barcode's CampoLivre, which falls back to 25 zeros, this one returns
                // null when empty.
                return null;
            }
        }

        public string CodigoDeBarras
        {
            get
            {
                try
                {
                    // With an empty Representacao the conversion's Substring calls fail, so this
                    // returns null rather than throwing.
                    return new CodigoDeBarrasDeBoleto(this).Codigo;
                }
                catch
                {
                    return null;
                }
            }
        }

        #endregion Propriedades

        #region Construtores

        public RepresentacaoNumericaDeBoleto() 
        {
        }

        public RepresentacaoNumericaDeBoleto(string representacao)
        {
            #region validações            
            if (representacao == null)
            {
                throw new Exception("Representação numérica do código de barras nula!");
            }
            if (representacao.Length == 0)
            {
                throw new Exception("Representação numérica do código de barras vazia!");
            }
            // Non-digits such as the dots and spaces of a printed line are removed first; 47
            // digits must remain.
            string apenasOsNumeros = representacao.RemoveNonNumericChars();
            if (apenasOsNumeros.Length != 47)
            {
                throw new Exception("Tamanho da representação numérica do código de barras diferente do padrão!");
            }                
            if (!apenasOsNumeros.IsNumeric())
            {
                throw new Exception("Representação do código de barras não numérica!");
            }
            #endregion validações
            Representacao = apenasOsNumeros;            
        }

        public RepresentacaoNumericaDeBoleto(CodigoDeBarrasDeBoleto codigoDeBarras)
        {
            #region validações            
            if (codigoDeBarras == null)
            {
                throw new Exception("Código de barras nulo!");
            }
            #endregion validações
                        
            string bancoEmoeda = codigoDeBarras.CodigoDoBancoFavorecido.ToString("000") + codigoDeBarras.CodigoDaMoeda.ToString("0");

            string fator = codigoDeBarras.FatorDeVencimento.ToString("0000");
            // Invariant culture guarantees '.' as the separator that Replace removes: 123.45
            // becomes "00000123.45" and then the ten digits "0000012345".
            string valor = codigoDeBarras.Valor.ToString("00000000.00", System.Globalization.CultureInfo.InvariantCulture).Replace(".", "");

            // The free field is split 5 + 10 + 10 across the three fields; a default barcode
            // contributes 25 zeros here, along with bank "000" and currency "0".
            string campo1_semDv = bancoEmoeda + codigoDeBarras.CampoLivre.Substring(0, 5);
            string campo2_semDv = codigoDeBarras.CampoLivre.Substring(5, 10);
            string campo3_semDv = codigoDeBarras.CampoLivre.Substring(15, 10);
            
            string dvCodigoDeBarras = codigoDeBarras.DigitoVerificador.ToString("0");
            
            string fatorValor = fator + valor;

            CalculadorDeDigitoVerificador calculador = new CalculadorDeDigitoVerificador();
            // Each field gets its own check digit from CalculaDVModulo10 over that field's digits
            // only; the barcode check digit is not recomputed but copied from position 4 of the
            // barcode.
            string campo1_DV = calculador.CalculaDVModulo10(campo1_semDv).ToString("0");
            string campo2_DV = calculador.CalculaDVModulo10(campo2_semDv).ToString("0");
            string campo3_DV = calculador.CalculaDVModulo10(campo3_semDv).ToString("0");
                        
            // Concatenation gives 9+1+10+1+10+1+1+14 = 47 digits.
            Representacao = campo1_semDv + campo1_DV + campo2_semDv + campo2_DV + campo3_semDv + campo3_DV + dvCodigoDeBarras + fatorValor;            
        }

        #endregion Construtores
    }
}
