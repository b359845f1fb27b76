/*
 * A LINQ to SQL entity whose [Column] properties map to the table, while the remaining properties
 * carry names, related lists and a selection flag that this mapping does not persist. Each setter
 * skips equal values and otherwise assigns and calls OnPropertyChanged. Situacao is a string that
 * the computed SituacaoAsBoolean turns into a flag.
 */
using System;
using System.ComponentModel;
using System.Data.Linq.Mapping;
using Infra.Domain.entity;

namespace Domain.entity
{
    [Table]
    public class Granja : BasicEntity
    {
        public const string Ativa = "Ativa";
        public const string Inativa = "Inativa";

        int id;
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public override int Id
        {
            get { return id; }
            set { if (id == value) return; id = value; OnPropertyChanged(); }
        }

        byte[] timeStamp;
        /// <summary>
        /// This is the row-version column for LINQ to SQL concurrency checks; the setter compares
        /// the byte array by reference.
        /// </summary>
        [Column(IsVersion = true)]
        public override byte[] TimeStamp
        {
            get { return timeStamp; }
            set { if (System.Object.Equals(timeStamp, value)) return; timeStamp = value; OnPropertyChanged(); }
        }

        string nome;
        [Column]
        public string Nome
        {
            get { return nome; }
            set { if (string.Equals(nome, value, System.StringComparison.Ordinal)) return; nome = value; OnPropertyChanged(); }
        }

        int idUnidadeDeNegocio;
        [Column]
        public int IdUnidadeDeNegocio
        {
            get { return idUnidadeDeNegocio; }
            set { if (idUnidadeDeNegocio == value) return; idUnidadeDeNegocio = value; OnPropertyChanged(); }
        }

        int? idLocalDeArmazenagem;
        [Column]
        public int? IdLocalDeArmazenagem
        {
            get { return idLocalDeArmazenagem; }
            set { if (Nullable<int>.Equals(idLocalDeArmazenagem, value)) return; idLocalDeArmazenagem = value; OnPropertyChanged(); }
        }

        string situacao;
        [Column]
        public string Situacao
        {
            get { return situacao; }
            // SituacaoAsBoolean has no setter or field of its own, so this setter raises its
            // notification too, before the one for Situacao itself.
            set { if (string.Equals(situacao, value, System.StringComparison.Ordinal)) return; situacao = value; OnPropertyChanged(nameof(SituacaoAsBoolean)); OnPropertyChanged(); }
        }

        string nomeDaUnidadeDeNegocio;
        /// <summary>
        /// There is no [Column] attribute, so this name is not loaded or saved by the table mapping
        /// and must be filled by other code; the same holds for every property below it down to
        /// Selected.
        /// </summary>
        public string NomeDaUnidadeDeNegocio
        {
            get { return nomeDaUnidadeDeNegocio; }
            set { if (string.Equals(nomeDaUnidadeDeNegocio, value, System.StringComparison.Ordinal)) return; nomeDaUnidadeDeNegocio = value; OnPropertyChanged(); }
        }

        string nomeDoLocalDeArmazenagem;
        public string NomeDoLocalDeArmazenagem
        {
            get { return nomeDoLocalDeArmazenagem; }
            set { if (string.Equals(nomeDoLocalDeArmazenagem, value, System.StringComparison.Ordinal)) return; nomeDoLocalDeArmazenagem = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// True only when Situacao equals Ativa exactly; null, Inativa or a different casing such
        /// as ativa all give false, because string == is ordinal.
        /// </summary>
        public bool SituacaoAsBoolean => Situacao == Ativa;

        BindingList<UsuarioEmGranja> usuariosAutorizados;
        /// <summary>
        /// Starts null; the setter notifies only when a different list instance is assigned, and
        /// adding or removing items inside the list does not pass through it.
        /// </summary>
        public BindingList<UsuarioEmGranja> UsuariosAutorizados
        {
            get { return usuariosAutorizados; }
            set { if (System.Object.Equals(usuariosAutorizados, value)) return; usuariosAutorizados = value; OnPropertyChanged(); }
        }

        BindingList<CentroDeCustoEmGranja> centrosDeCustosAssociados;
        public BindingList<CentroDeCustoEmGranja> CentrosDeCustosAssociados
        {
            get { return centrosDeCustosAssociados; }
            set { if (System.Object.Equals(centrosDeCustosAssociados, value)) return; centrosDeCustosAssociados = value; OnPropertyChanged(); }
        }

        bool selected;
        public bool Selected
        {
            get { return selected; }
            set { if (selected == value) return; selected = value; OnPropertyChanged(); }
        }
    }
}
