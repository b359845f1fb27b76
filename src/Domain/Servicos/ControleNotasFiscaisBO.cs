/*
 * Maps one row of the controle_notas_fiscais table for LINQ to SQL and exposes it as a data
 * contract for serialization, keeping per company, note type and series the last note number, last
 * RPS number and last RPS batch number. Each property setter compares the new value with its
 * backing field and returns early on a match, otherwise it stores the value and calls the
 * inherited SendPropertyChanged with the property's ControleNotasFiscaisConstants name, so
 * assigning an unchanged value raises nothing.
 */
using System;
using System.Data.Linq.Mapping;
using System.Runtime.Serialization;

namespace Domain.Servicos
{
    /// <summary>
    /// Classe de objeto de negócio de controle de notas fiscais
    /// Direcionado ao BD
    /// </summary>
    [DataContract(Name = "Controle_Notas_Fiscais", Namespace = "http://fiscal-services.example/webservices/")]
    [Table(Name="controle_notas_fiscais")]
    public class ControleNotasFiscaisBO : BasicBO
    {
        /// <summary>
        /// Backing field named by the Column Storage setting; LINQ to SQL writes loaded values here
        /// directly, so rows read from the database do not pass through the setter, and renaming
        /// the field breaks the mapping.
        /// </summary>
        private int idEmpresa;
        /// <summary>
        /// Identificador da Empresa
        /// </summary>
        [DataMember(Name = "IdEmpresa", Order = 1)]
        [Column(Storage = "idEmpresa", DbType = "int(11)", IsPrimaryKey = true)]
        public int IdEmpresa
        {
            get { return idEmpresa; }
            set
            {
                // Equal values return before the notification, so setting 7 over an existing 7
                // leaves the object looking unchanged.
                if (idEmpresa == value) return;
                idEmpresa = value;
                SendPropertyChanged(ControleNotasFiscaisConstants.IdEmpresa);
            }
        }

        /// <summary>
        /// Together with IdEmpresa and Serie this field forms a three-part primary key, so a row is
        /// found only by all three values at once.
        /// </summary>
        private String tipoDeNota;
        /// <summary>
        /// Tipo de nota fiscal
        /// </summary>
        [DataMember(Name = "TipoDeNota", Order = 2)]
        [Column(Storage = "tipoDeNota", DbType = "char(5)", IsPrimaryKey = true)]
        public String TipoDeNota
        {
            get { return tipoDeNota; }
            set
            {
                // Ordinal comparison is case-sensitive: changing "nfe" to "NFE" counts as a change
                // and notifies, while null over null compares equal and returns early.
                if (String.Equals(tipoDeNota, value, StringComparison.Ordinal)) return;
                tipoDeNota = value;
                SendPropertyChanged(ControleNotasFiscaisConstants.TipoDeNota);
            }
        }

        private String serie;
        /// <summary>
        /// Serie de nota
        /// </summary>
        [DataMember(Name = "Serie", Order = 3)]
        [Column(Storage = "serie", DbType = "varchar(10)", IsPrimaryKey = true)]
        public String Serie
        {
            get { return serie; }
            set
            {
                if (String.Equals(serie, value, StringComparison.Ordinal)) return;
                serie = value;
                SendPropertyChanged(ControleNotasFiscaisConstants.Serie);
            }
        }

        /// <summary>
        /// Not part of the key; only the setter updates it here, so any increment for a new note
        /// must be done by the caller.
        /// </summary>
        private int numeroDaUltimaNota;
        /// <summary>
        /// Número da última nota fiscal emitida
        /// </summary>
        [DataMember(Name = "NumeroDaUltimaNota", Order = 4)]
        [Column(Storage = "numeroDaUltimaNota", DbType = "int(11)")]
        public int NumeroDaUltimaNota
        {
            get { return numeroDaUltimaNota; }
            set
            {
                if (numeroDaUltimaNota == value) return;
                numeroDaUltimaNota = value;
                SendPropertyChanged(ControleNotasFiscaisConstants.NumeroDaUltimaNota);
            }
        }

        /// <summary>
        /// Counter kept apart from the note number, so the RPS sequence and the note sequence can
        /// hold different values for the same key.
        /// </summary>
        private int numeroDoUltimoRPS;
        /// <summary>
        /// Número do último rps gerado
        /// </summary>
        [DataMember(Name = "NumeroDoUltimoRPS", Order = 5)]
        [Column(Storage = "numeroDoUltimoRPS", DbType = "int(11)")]
        public int NumeroDoUltimoRPS
        {
            get { return numeroDoUltimoRPS; }
            set
            {
                if (numeroDoUltimoRPS == value) return;
                numeroDoUltimoRPS = value;
                SendPropertyChanged(ControleNotasFiscaisConstants.NumeroDoUltimoRPS);
            }
        }

        /// <summary>
        /// Batch counter for RPS; like the other counters its int(11) column and int type both cap
        /// it at Int32.MaxValue.
        /// </summary>
        private int numeroDoUltimoLoteDeRPS;
        /// <summary>
        /// Número do lote do ultimo RPS gerado
        /// </summary>
        [DataMember(Name = "NumeroDoUltimoLoteDeRPS", Order = 6)]
        [Column(Storage = "numeroDoUltimoLoteDeRPS", DbType = "int(11)")]
        public int NumeroDoUltimoLoteDeRPS
        {
            get { return numeroDoUltimoLoteDeRPS; }
            set
            {
                if (numeroDoUltimoLoteDeRPS == value) return;
                numeroDoUltimoLoteDeRPS = value;
                SendPropertyChanged(ControleNotasFiscaisConstants.NumeroDoUltimoLoteDeRPS);
            }
        }

        /// <summary>
        /// Construir classe de controle de Notas fiscais
        /// </summary>
        public ControleNotasFiscaisBO()
        {
        }
    }
}
