/*
 * Holds a document template: the name of the document type it applies to, its own name and its
 * text. Each setter returns when the new string is ordinal-equal to the stored one, and otherwise
 * stores it and passes to ln the matching Att entry, written here with its full namespace path. No
 * method copies a DTO in, so values arrive only through these setters.
 */
namespace Domain.Administracao {
    public class ModeloDeDocumentoBO : BasicBO {
        private string tipoDeDocumento;
        private string nome;
        private string texto;

        /// <summary>
        /// Nome do tipo de documento ao qual o modelo se aplica
        /// </summary>
        public string TipoDeDocumento {
            get {
                return tipoDeDocumento;
            }
            set {
                if (string.Equals(tipoDeDocumento, value, System.StringComparison.Ordinal))
                    return;

                tipoDeDocumento = value;
                ln(Infra.TypeExtension.JustReflectionHack.ReflectBase.Att.TipoDeDocumento);

            }
        }
        /// <summary>
        /// Nome do modelo
        /// </summary>
        public string Nome {
            get {
                return nome;
            }
            set {
                if (string.Equals(nome, value, System.StringComparison.Ordinal))
                    return;

                nome = value;
                ln(Infra.TypeExtension.JustReflectionHack.ReflectBase.Att.Nome);

            }
        }
        /// <summary>
        /// Texto do modelo
        /// </summary>
        public string Texto {
            get {
                return texto;
            }
            set {
                if (string.Equals(texto, value, System.StringComparison.Ordinal))
                    return;

                texto = value;
                ln(Infra.TypeExtension.JustReflectionHack.ReflectBase.Att.Texto);

            }
        }
    }
}
