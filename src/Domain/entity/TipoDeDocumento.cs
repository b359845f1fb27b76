/*
 * Maps a document-type row with LINQ to SQL: a database-generated Id, a row-version TimeStamp and
 * one Tipo string column, each setter writing its own field only on a change and raising no
 * PropertyChanged.
 */
using System.Data.Linq.Mapping;
using System.Runtime.CompilerServices;

namespace Domain.entity
{
    [Table]
    public class TipoDeDocumento: BasicEntity
    {
        int _Id;
        byte[] _TimeStamp;
        private string _Tipo;

        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public override int Id
        {
            get
            {
                return _Id;
            }

            set
            {
                if ((this._Id != value))
                {
                    this._Id = value;
                }
            }
        }
        /// <summary>
        /// Row-version column; LINQ to SQL checks it on update to detect concurrent edits and
        /// reloads it after saving.
        /// </summary>
        [Column(IsVersion = true)]
        public override byte[] TimeStamp
        {
            get
            {
                return this._TimeStamp;
            }

            set
            {
                if ((this._TimeStamp != value))
                {
                    this._TimeStamp = value;
                }
            }
        }

        [Column]
        public string Tipo
        {
            get
            {
                return this._Tipo;
            }

            set
            {
                if ((this._Tipo != value))
                {
                    this._Tipo = value;
                }
            }
        }
    }

}
