/*
 * Maps the link between a farm and a cost centre to a LINQ to SQL table, holding both foreign keys
 * as non-nullable mapped columns. The two display names and the business unit id carry no [Column]
 * attribute, so the mapping neither loads nor saves them, and they stay null until assigned. Every
 * setter stores a value only when it differs from the current one and then raises the matching
 * notification.
 */
namespace Domain.entity
{
    using System;
    using System.Data.Linq.Mapping;

    [Table]
    public class CentroDeCustoEmGranja : BasicEntity
    {
        #region Fields

        private Int32 id;

        private byte[] timeStamp;

        private Int32 idGranja;

        private Int32 idCentroDeCusto;

        private String nomeDaGranja;

        private String nomeDoCentroDeCusto;

        private Nullable<Int32> idUnidadeDeNegocio;
        #endregion

        #region Properties

        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public override Int32 Id
        {
            get
            {
                return this.id;
            }

            set
            {
                if (this.id == value) return;
                this.id = value;
                this.OnPropertyChanged(Names.Id);
            }
        }

        [Column(IsVersion = true)]
        public override byte[] TimeStamp
        {
            get
            {
                return this.timeStamp;
            }

            set
            {
                if (object.Equals(this.timeStamp, value)) return;
                this.timeStamp = value;
                this.OnPropertyChanged(Names.TimeStamp);
            }
        }


        /// <summary>
        /// This is non-nullable, so an unset link holds 0 rather than null, and assigning 0 to a
        /// fresh entity raises no change.
        /// </summary>
        [Column]
        public Int32 IdGranja
        {
            get
            {
                return this.idGranja;
            }

            set
            {
                if (this.idGranja == value) return;
                this.idGranja = value;
                this.OnPropertyChanged(Names.IdGranja);
            }
        }


        [Column]
        public Int32 IdCentroDeCusto
        {
            get
            {
                return this.idCentroDeCusto;
            }

            set
            {
                if (this.idCentroDeCusto == value) return;
                this.idCentroDeCusto = value;
                this.OnPropertyChanged(Names.IdCentroDeCusto);
            }
        }


        /// <summary>
        /// This name is not kept in step with IdGranja here. Changing the id leaves the old name in
        /// place until it is assigned separately, and the same holds for NomeDoCentroDeCusto.
        /// </summary>
        public String NomeDaGranja
        {
            get
            {
                return this.nomeDaGranja;
            }

            set
            {
                if (String.Equals(this.nomeDaGranja, value, StringComparison.Ordinal)) return;
                this.nomeDaGranja = value;
                this.OnPropertyChanged(Names.NomeDaGranja);
            }
        }


        public String NomeDoCentroDeCusto
        {
            get
            {
                return this.nomeDoCentroDeCusto;
            }

            set
            {
                if (String.Equals(this.nomeDoCentroDeCusto, value, StringComparison.Ordinal)) return;
                this.nomeDoCentroDeCusto = value;
                this.OnPropertyChanged(Names.NomeDoCentroDeCusto);
            }
        }


        /// <summary>
        /// Unlike the mapped IdUnidadeDeNegocio on Adiantamento, this one is not a column here. It
        /// is held only in memory and compared with Nullable.Equals, so null and 0 count as
        /// different values.
        /// </summary>
        public Nullable<Int32> IdUnidadeDeNegocio
        {
            get
            {
                return this.idUnidadeDeNegocio;
            }

            set
            {
                if (Nullable.Equals(this.idUnidadeDeNegocio, value)) return;
                this.idUnidadeDeNegocio = value;
                this.OnPropertyChanged(Names.IdUnidadeDeNegocio);
            }
        }

        #endregion
    }
}
