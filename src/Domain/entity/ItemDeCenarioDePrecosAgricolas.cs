/*
 * A LINQ to SQL entity mapping one row with a generated key, a row version, two id columns and
 * three price columns, plus an unmapped item name. Setters skip equal values and otherwise assign
 * and call OnPropertyChanged.
 */
using System;
using System.Data.Linq.Mapping;
using Infra.Domain.entity;

namespace Domain.entity
{
    [Table]
    public class ItemDeCenarioDePrecosAgricolas : BasicEntity
    {
        int id;
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public override int Id
        {
            get { return id; }
            set { if (id == value) return; id = value; OnPropertyChanged(); }
        }

        byte[] timeStamp;
        /// <summary>
        /// IsVersion makes LINQ to SQL use this value for optimistic concurrency; the setter
        /// compares the array by reference.
        /// </summary>
        [Column(IsVersion = true)]
        public override byte[] TimeStamp
        {
            get { return timeStamp; }
            set { if (System.Object.Equals(timeStamp, value)) return; timeStamp = value; OnPropertyChanged(); }
        }

        int idCenario;
        [Column]
        public int IdCenario
        {
            get { return idCenario; }
            set { if (idCenario == value) return; idCenario = value; OnPropertyChanged(); }
        }

        int idItemDeEstoque;
        [Column]
        public int IdItemDeEstoque
        {
            get { return idItemDeEstoque; }
            set { if (idItemDeEstoque == value) return; idItemDeEstoque = value; OnPropertyChanged(); }
        }

        decimal precoBruto;
        /// <summary>
        /// PrecoBruto, Descontos and PrecoLiquido are stored independently: setting PrecoBruto to
        /// 100 and Descontos to 5 leaves PrecoLiquido unchanged rather than 95, so the caller must
        /// keep the three consistent.
        /// </summary>
        [Column]
        public decimal PrecoBruto
        {
            get { return precoBruto; }
            set { if (decimal.Equals(precoBruto, value)) return; precoBruto = value; OnPropertyChanged(); }
        }

        decimal descontos;
        [Column]
        public decimal Descontos
        {
            get { return descontos; }
            set { if (decimal.Equals(descontos, value)) return; descontos = value; OnPropertyChanged(); }
        }

        decimal precoLiquido;
        [Column]
        public decimal PrecoLiquido
        {
            get { return precoLiquido; }
            set { if (decimal.Equals(precoLiquido, value)) return; precoLiquido = value; OnPropertyChanged(); }
        }

        string nomeDoItemDeEstoque;
        /// <summary>
        /// There is no [Column] attribute, so this name is not read from or written to the table
        /// and must be filled by other code.
        /// </summary>
        public string NomeDoItemDeEstoque
        {
            get { return nomeDoItemDeEstoque; }
            set { if (string.Equals(nomeDoItemDeEstoque, value, StringComparison.Ordinal)) return; nomeDoItemDeEstoque = value; OnPropertyChanged(); }
        }
    }
}
