/*
 * Maps a named price scenario, together with the user and timestamp recorded on it, to a LINQ to
 * SQL table. It builds a display Caption from the name, the user's name and the date. The setters
 * of those three inputs raise Caption before their own notification, so bound views refresh the
 * label whenever any input changes. NomeDoUsuario carries no [Column] attribute, so it must be
 * assigned for the caption to show a user.
 */
namespace Domain.entity
{
    using System;
    using System.Data.Linq.Mapping;

    [Table]
    public class CenarioDePrecosAgricolas : BasicEntity
    {
        #region Fields

        private Int32 id;

        private byte[] timeStamp;

        private String nome;

        private Int32 idUsuario;

        private DateTime dataEHora;

        private String nomeDoUsuario;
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
                if (String.Equals(this.nome, value, StringComparison.Ordinal)) return;
                this.nome = value;
                // Caption is computed on each read and has no setter, so raising its notification
                // here is the only way listeners learn that the label changed.
                this.OnPropertyChanged(Names.Caption);
                this.OnPropertyChanged(Names.Nome);
            }
        }


        [Column]
        public Int32 IdUsuario
        {
            get
            {
                return this.idUsuario;
            }

            set
            {
                if (this.idUsuario == value) return;
                this.idUsuario = value;
                // IdUsuario does not feed Caption, so changing it raises no Caption notification;
                // only NomeDoUsuario does.
                this.OnPropertyChanged(Names.IdUsuario);
            }
        }


        [Column]
        public DateTime DataEHora
        {
            get
            {
                return this.dataEHora;
            }

            set
            {
                if (DateTime.Equals(this.dataEHora, value)) return;
                this.dataEHora = value;
                // Only the date part appears in Caption, so a change of time within the same day
                // still raises Caption even though the text stays the same.
                this.OnPropertyChanged(Names.Caption);
                this.OnPropertyChanged(Names.DataEHora);
            }
        }


        public override string Caption
        {
            get
            {
                // Interpolation uses the current culture, and the custom "/" is replaced by that
                // culture's date separator. Day 5 of month 3 gives 05/03 followed by the
                // four-digit year, or 05.03 under a culture that uses dots. A null Nome or
                // NomeDoUsuario renders as an empty segment, for example " - x - 05/03/…".
                return $@"{Nome} - {NomeDoUsuario} - {DataEHora:dd/MM/yyyy}";
            }
        }


        public String NomeDoUsuario
        {
            get
            {
                return this.nomeDoUsuario;
            }

            set
            {
                if (String.Equals(this.nomeDoUsuario, value, StringComparison.Ordinal)) return;
                this.nomeDoUsuario = value;
                this.OnPropertyChanged(Names.Caption);
                this.OnPropertyChanged(Names.NomeDoUsuario);
            }
        }

        #endregion
    }
}
