/*
 * Holds the dated, valued readings (Leitura) of one fixed-asset item and checks a new value
 * against them. Item and Leituras raise change notifications through BasicBO only when their
 * reference changes. Each Leitura does the same for its own fields. Valida reads Leituras and Item
 * but changes neither: it finds the nearest reading before and after the given date and throws
 * when the new value would fall outside them. Leituras must be filled before Valida is called.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Domain.Imobilizado
{
    public class HistoricoDeHorimetroOdometroBO : BasicBO
    {
        private ItemDeImobilizado item;


        private List<Leitura> leituras;


        public ItemDeImobilizado Item
        {
            get
            {
                return item;
            }
            set
            {
                // ItemDeImobilizado does not override Equals, so Object.Equals compares references
                // here. A different instance with the same Id still counts as a change.
                if (Object.Equals(item, value))
                    return;
                item = value;
                this.OnPropertyChanged(HistoricoDeHorimetroOdometroBOChangesProperty.Item);
            }
        }

        public List<Leitura> Leituras
        {
            get
            {
                return leituras;
            }
            set
            {
                // This is reference equality on the list. Assigning another list with the same
                // contents raises a notification, while adding to or removing from the current
                // list raises none.
                if (Object.Equals(leituras, value))
                    return;
                leituras = value;
                this.OnPropertyChanged(HistoricoDeHorimetroOdometroBOChangesProperty.Leituras);
            }
        }

        /// <summary>
        /// Valida compares against every entry in Leituras without filtering by
        /// IdItemDeImobilizado. Example: with readings 100 on day 1 and 150 on day 10, a value of
        /// 120 on day 5 passes, 90 throws (below 100) and 160 throws (above 150).
        /// </summary>
        public void Valida(DateTime dataDeReferencia, decimal valor)
        {
            // The comparison is strict, so readings dated exactly dataDeReferencia are taken as
            // neither previous nor next and never constrain the value.
            var leituraAnterior = Leituras.Where(l => l.DataDeReferencia < dataDeReferencia).OrderByDescending(l => l.DataDeReferencia).FirstOrDefault();

            if (leituraAnterior != null && valor < leituraAnterior.Valor)
            {
                throw new Exception("Leitura de horímetro/odômetro de " + Item.CodigoDeFrota + " - " + Item.Descricao + " inconsistente!");
            }
            var leituraPosterior = Leituras.Where(l => l.DataDeReferencia > dataDeReferencia).OrderBy(l => l.DataDeReferencia).FirstOrDefault();

            // A next reading whose Valor is 0 or less sets no upper bound. With readings 100 on
            // day 1 and 0 on day 10, a value of 500 on day 5 passes.
            if (leituraPosterior != null && leituraPosterior.Valor > 0M
                && valor > leituraPosterior.Valor)
            {
                throw new Exception("Leitura de horímetro/odômetro de " + Item.CodigoDeFrota + " - " + Item.Descricao + " inconsistente!");
            }
        }

        public HistoricoDeHorimetroOdometroBO()
        {
        }

        public class ItemDeImobilizado
        {
            public Int32 Id { get; set; }

            public String CodigoDeFrota { get; set; }

            public String Descricao { get; set; }
        }

        public class Leitura : BasicBO
        {
            private DateTime dataDeReferencia;


            private Int32 idItemDeImobilizado;


            private String origem;


            private Int32 idOrigem;


            private String detalhes;


            private Decimal valor;

            public Int32 IdItemDeImobilizado
            {
                get
                {
                    return idItemDeImobilizado;
                }
                set
                {
                    if (idItemDeImobilizado == value)
                        return;
                    idItemDeImobilizado = value;
                    this.OnPropertyChanged(HistoricoDeHorimetroOdometroBOChangesProperty.IdItemDeImobilizado);
                }
            }

            /// <summary>
            /// DateTime.Equals compares ticks and ignores Kind, so a value with equal ticks but
            /// another Kind is a no-op. Otherwise SpecifyKind only relabels the value as UTC and
            /// does not convert it, so local 08:00 is stored as 08:00 UTC.
            /// </summary>
            public DateTime DataDeReferencia { get { return dataDeReferencia; } set { var _this = this; if (DateTime.Equals(dataDeReferencia, value)) return; dataDeReferencia = DateTime.SpecifyKind(value, DateTimeKind.Utc); this.OnPropertyChanged(HistoricoDeHorimetroOdometroBOChangesProperty.DataDeReferencia); } }

            public String Origem
            {
                get
                {
                    return origem;
                }
                set
                {
                    if (String.Equals(origem, value, StringComparison.Ordinal))
                        return;
                    origem = value;
                    this.OnPropertyChanged(HistoricoDeHorimetroOdometroBOChangesProperty.Origem);
                }
            }

            public Int32 IdOrigem
            {
                get
                {
                    return idOrigem;
                }
                set
                {
                    if (idOrigem == value)
                        return;
                    idOrigem = value;
                    this.OnPropertyChanged(HistoricoDeHorimetroOdometroBOChangesProperty.IdOrigem);
                }
            }

            public String Detalhes
            {
                get
                {
                    return detalhes;
                }
                set
                {
                    if (String.Equals(detalhes, value, StringComparison.Ordinal))
                        return;
                    detalhes = value;
                    this.OnPropertyChanged(HistoricoDeHorimetroOdometroBOChangesProperty.Detalhes);
                }
            }

            public Decimal Valor
            {
                get
                {
                    return valor;
                }
                set
                {
                    if (Decimal.Equals(valor, value))
                        return;
                    valor = value;
                    this.OnPropertyChanged(HistoricoDeHorimetroOdometroBOChangesProperty.Valor);
                }
            }           
        }
       
    }
}
