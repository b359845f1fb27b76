/*
 * Maps a row of servicos_iss for LINQ to SQL and serializes it as the ServicosISS data contract,
 * pairing a service code with its description, CNAE, municipal and national codes. Every setter
 * follows one pattern: ordinal comparison with the backing field, early return on a match, then
 * assignment and SendPropertyChanged with the matching ServicoISSConstants name.
 */
using System;
using System.Data.Linq.Mapping;
using System.Runtime.Serialization;



namespace Domain.Servicos
{
    /// <summary>
    /// Classe de objeto de negócio de serviços de ISS
    /// Direcionado ao BD
    /// </summary>
    [DataContract(Name = "ServicosISS", Namespace = "http://fiscal-services.example/webservices/")]
    [Table(Name="servicos_iss")]
    public class ServicoISSBO : BasicBO
    {
        /// <summary>
        /// Not a key column; the char(5) width is declared only for the database, and the setter
        /// accepts a string of any length.
        /// </summary>
        private String codigo;
        /// <summary>
        /// Identificador do tipo de serviços LC116
        /// </summary>
        [DataMember(Name = "Codigo", Order = 1)]
        [Column(Storage = "codigo", DbType = "char(5)")]
        public String Codigo
        {
            get { return codigo; }
            set
            {
                // Ordinal and case-sensitive, so "1.01" and "1.01 " differ and the second
                // assignment notifies.
                if (String.Equals(codigo, value, StringComparison.Ordinal)) return;
                codigo = value;
                SendPropertyChanged(ServicoISSConstants.Codigo);
            }
        }

        /// <summary>
        /// Holds the longest text of the class, declared varchar(1000), with no length check in the
        /// setter.
        /// </summary>
        private String descricao;
        /// <summary>
        /// Descrição do código LC116
        /// </summary>
        [DataMember(Name = "Descricao", Order = 2)]
        [Column(Storage = "descricao", DbType = "varchar(1000)")]
        public String Descricao
        {
            get { return descricao; }
            set
            {
                if (String.Equals(descricao, value, StringComparison.Ordinal)) return;
                descricao = value;
                SendPropertyChanged(ServicoISSConstants.Descricao);
            }
        }

        /// <summary>
        /// DataMember Order values 1 to 5 fix the element order when this contract is serialized,
        /// independent of the order the fields appear in.
        /// </summary>
        private String codigoCnae;
        /// <summary>
        /// Código CNAE
        /// </summary>
        [DataMember(Name = "CodigoCnae", Order = 3)]
        [Column(Storage = "codigoCnae", DbType = "char(7)")]
        public String CodigoCnae
        {
            get { return codigoCnae; }
            set
            {
                if (String.Equals(codigoCnae, value, StringComparison.Ordinal)) return;
                codigoCnae = value;
                SendPropertyChanged(ServicoISSConstants.CodigoCnae);
            }
        }

        private String codigoMunicipal;
        /// <summary>
        /// Código de serviço municipal
        /// </summary>
        [DataMember(Name = "CodigoMunicipal", Order = 4)]
        [Column(Storage = "codigoMunicipal", DbType = "char(8)")]
        public String CodigoMunicipal
        {
            get { return codigoMunicipal; }
            set
            {
                if (String.Equals(codigoMunicipal, value, StringComparison.Ordinal)) return;
                codigoMunicipal = value;
                SendPropertyChanged(ServicoISSConstants.CodigoMunicipal);
            }
        }

        /// <summary>
        /// The only column marked IsPrimaryKey, so LINQ to SQL identifies rows of this table by
        /// this value alone.
        /// </summary>
        private String codigoNacional;
        /// <summary>
        /// Código de serviço nacional
        /// </summary>
        [DataMember(Name = "CodigoNacional", Order = 5)]
        [Column(Storage = "codigoNacional", DbType = "char(6)", IsPrimaryKey = true)]
        public String CodigoNacional
        {
            get { return codigoNacional; }
            set
            {
                // Two nulls compare equal here, so clearing an already empty code raises no
                // notification.
                if (String.Equals(codigoNacional, value, StringComparison.Ordinal)) return;
                codigoNacional = value;
                SendPropertyChanged(ServicoISSConstants.CodigoNacional);
            }
        }

        /// <summary>
        /// Construir classe de serviços de ISS
        /// </summary>
        public ServicoISSBO()
        {
        }
    }
}
