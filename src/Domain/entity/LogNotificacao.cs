/*
 * Maps a notification log entry to a LINQ to SQL table with a database-generated key, a version
 * stamp for concurrency checks, an execution time stored as UTC and a description. Each setter
 * writes the field and then calls SendPropertyChanging, but only when the value actually differs.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace Domain.entity
{
    [Table]
    public class LogNotificacao : BasicEntity
    {
        private int _Id;
        private byte[] _TimeStamp;
        private DateTime dataExecucao;
        private string descricao;

        /// <summary>
        /// The database assigns the key on insert.
        /// </summary>
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public override int Id
        {
            get
            {
                return _Id;
            }
            set
            {
                if (_Id != value)
                {
                    this._Id = value;
                    SendPropertyChanging(PropertyNames.Id);
                }
            }
        }


        /// <summary>
        /// Version column that LINQ to SQL compares on update and delete.
        /// </summary>
        [Column(IsVersion = true)]
        public override byte[] TimeStamp
        {
            get
            {
                return _TimeStamp;
            }
            set
            {
                if (!Object.Equals(_TimeStamp, value))
                {
                    this._TimeStamp = value;
                    SendPropertyChanging(PropertyNames.TimeStamp);
                }
            }
        }

        [Column]
        public DateTime DataExecucao
        {
            get
            {
                return this.dataExecucao;
            }
            set
            {
                if (!DateTime.Equals(this.dataExecucao, value))
                {
                    // SpecifyKind relabels the time as UTC without shifting it; the equality check
                    // above ignores Kind.
                    this.dataExecucao = DateTime.SpecifyKind(value, DateTimeKind.Utc);

                    SendPropertyChanging(PropertyNames.DataExecucao);
                }
            }
        }

        [Column]
        public string Descricao
        {
            get
            {
                return this.descricao;
            }
            set
            {
                // string.Equals is ordinal and case-sensitive, so a change in letter case alone
                // counts as a change.
                if (!string.Equals(this.descricao, value))
                {
                    this.descricao = value;
                    SendPropertyChanging(PropertyNames.Descricao);
                }
            }
        }
    }
}
