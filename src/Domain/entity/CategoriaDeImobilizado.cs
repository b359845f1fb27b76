/*
 * Maps an asset category with only a database-generated key, a row version and a name to a LINQ to
 * SQL table. Each setter skips values equal to the current one and otherwise stores the value and
 * raises its change notification.
 */
namespace Domain.entity
{
    using System;
    using System.Data.Linq.Mapping;

    [Table]
    public class CategoriaDeImobilizado : BasicEntity
    {
        #region Fields

        private Int32 id;

        private byte[] timeStamp;

        private String nome;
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


        [Column]
        public String Nome
        {
            get
            {
                return this.nome;
            }

            set
            {
                // Because the comparison is ordinal, a rename that only changes letter case counts
                // as a change, is stored and raises Nome.
                if (String.Equals(this.nome, value, StringComparison.Ordinal)) return;
                this.nome = value;
                this.OnPropertyChanged(Names.Nome);
            }
        }

        #endregion
    }
}
