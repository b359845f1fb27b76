/*
 * Business object holding a recipient identifier with the last NSU recorded for it. Both values
 * are strings, and each one notifies only when it really changes.
 */
namespace Domain.Compras
{
    using System;
    using System.Xml.Serialization;

    using Infra;

    public class ControleNsuBO : BasicBO
    {
        private string cnpjCpfDestinatario;
        public string CnpjCpfDestinatario
        {
            get
            {
                return this.cnpjCpfDestinatario;
            }
            set
            {
                if (string.Equals(this.cnpjCpfDestinatario, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.cnpjCpfDestinatario = value;
                this.OnPropertyChanged(Properties.CnpjCpfDestinatario);
            }
        }

        /// <summary>
        /// Kept as text, so changes are detected by ordinal string comparison, not by number: "099"
        /// and "99" count as different values.
        /// </summary>
        private string ultimoNsu;
        public string UltimoNsu
        {
            get
            {
                return this.ultimoNsu;
            }
            set
            {
                if (string.Equals(this.ultimoNsu, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.ultimoNsu = value;
                this.OnPropertyChanged(Properties.UltimoNsu);
            }
        }
    }
}
