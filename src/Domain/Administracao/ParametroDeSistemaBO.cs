/*
 * Holds a named system parameter whose value is kept as a string and read through typed views:
 * int, nullable int, decimal, DateTime, nullable DateTime, bool and a list of ints. All views
 * except the bool one delegate to Infra.TypeExtension string extensions, and because each is
 * computed on every read, the Valor setter passes all of them to ln along with Valor. Atualiza
 * copies a whole DTO, Id and TimeStamp included; AtualizaValor changes only the value.
 */
using DataTransfer.DTO;
using Infra.TypeExtension;
using System.Collections.Generic;

namespace Domain.Administracao {
    public class ParametroDeSistemaBO : BasicBO {
        private string nome;
        private string valor;
        private string descricao;
        private bool protegido;

        public string Nome {
            get {
                return nome;
            }
            set {
                if (string.Equals(nome, value, System.StringComparison.Ordinal))
                    return;

                nome = value;
                ln(Att.Nome);
            }
        }

        public string Valor {
            get {
                return valor;
            }
            set {
                if (string.Equals(valor, value, System.StringComparison.Ordinal))
                    return;

                valor = value;
                // A new typed view must be added to this list to be passed to ln when Valor
                // changes.
                ln(Att.ValorAsInt);
                ln(Att.ValorAsNulableInt);
                ln(Att.ValorAsDecimal);
                ln(Att.ValorAsDateTime);
                ln(Att.ValorAsNullableDateTime);
                ln(Att.ValorAsBool);
                ln(Att.ValorAsIntList);
                ln(Att.Valor);
            }
        }

        public string Descricao {
            get {
                return descricao;
            }
            set {
                if (string.Equals(descricao, value, System.StringComparison.Ordinal))
                    return;

                descricao = value;
                ln(Att.Descricao);
            }
        }

        public bool Protegido {
            get {
                return protegido;
            }
            set {
                if (protegido == value)
                    return;
                protegido = value;
                ln(Att.Protegido);
            }
        }

        public int ValorAsInt {
            get {
                // No parsing happens here; the result, and what happens on null or non-numeric
                // text, come from the ToInt extension.
                return Valor.ToInt();
            }
        }
        public int? ValorAsNulableInt {
            get {
                return Valor.ToNulableInt();
            }
        }
        public decimal ValorAsDecimal {
            get {
                return Valor.ToDecimal();
            }
        }
        public System.DateTime ValorAsDateTime {
            get {
                return Valor.ToDateTime();
            }
        }
        public System.DateTime? ValorAsNullableDateTime {
            get {
                return Valor.FromString();
            }
        }

        public bool ValorAsBool {
            get {
                // The value is trimmed and upper-cased before matching, so 1, S and SIM give true,
                // while 0, N, NAO, NÃO, empty and null give false; anything else, e.g. " yes " or
                // "2", also gives false.
                if (null == Valor)
                    return false;
                string valorAsString = Valor.Trim().ToUpper();
                if (0 == valorAsString.Length)
                    return false;
                if ("0" == valorAsString)
                    return false;
                if ("1" == valorAsString)
                    return true;
                if ("NÃO" == valorAsString || "NAO" == valorAsString || "N" == valorAsString)
                    return false;
                if ("SIM" == valorAsString || "S" == valorAsString)
                    return true;
                return false;
            }
        }

        public List<int> ValorAsIntList {
            get {
                return Valor.ToIntList();
            }
        }

        public void Atualiza(ParametroDeSistemaDTO parametroDTO) {
            Descricao = parametroDTO.Descricao;
            Id = parametroDTO.Id;
            Nome = parametroDTO.Nome;
            Protegido = parametroDTO.Protegido;
            TimeStamp = parametroDTO.TimeStamp;
            Valor = parametroDTO.Valor;
        }

        public void AtualizaValor(string valor) {
            // Goes through the Valor setter, so an unchanged value skips ln and a changed one also
            // passes every typed view.
            Valor = valor;
        }
    }
}
