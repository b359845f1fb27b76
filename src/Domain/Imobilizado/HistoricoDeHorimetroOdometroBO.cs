using System;
using System.Collections.Generic;
using System.Linq;

namespace Domain.Imobilizado
{
    public class HistoricoDeHorimetroOdometroBO : BasicBO
    {
        private ItemDeImobilizado cvo;


        private List<Leitura> cvp;


        public ItemDeImobilizado Item
        {
            get
            {
                return cvo;
            }
            set
            {
                HistoricoDeHorimetroOdometroBO _this = this;
                if (Object.Equals(cvo, value))
                    return;
                cvo = value;
                _this.OnPropertyChanged(HistoricoDeHorimetroOdometroBOChangesProperty.Item);
            }
        }

        public List<Leitura> Leituras
        {
            get
            {
                return cvp;
            }
            set
            {
                HistoricoDeHorimetroOdometroBO _this = this;
                if (Object.Equals(cvp, value))
                    return;
                cvp = value;
                _this.OnPropertyChanged(HistoricoDeHorimetroOdometroBOChangesProperty.Leituras);
            }
        }

        public void Valida(DateTime dataDeReferencia, decimal valor)
        {
            var leituraAnterior = Leituras.Where(l => l.DataDeReferencia < dataDeReferencia).OrderByDescending(l => l.DataDeReferencia).FirstOrDefault();

            if (leituraAnterior != null && valor < leituraAnterior.Valor)
            {
                throw new Exception("Leitura de horímetro/odômetro de " + Item.CodigoDeFrota + " - " + Item.Descricao + " inconsistente!");
            }
            var leituraPosterior = Leituras.Where(l => l.DataDeReferencia > dataDeReferencia).OrderBy(l => l.DataDeReferencia).FirstOrDefault();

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


            private Int32 cvq;


            private String cvr;


            private Int32 cvs;


            private String cvt;


            private Decimal cvu;

            public Int32 IdItemDeImobilizado
            {
                get
                {
                    return cvq;
                }
                set
                {
                    Leitura _this = this;
                    if (cvq == value)
                        return;
                    cvq = value;
                    _this.OnPropertyChanged(HistoricoDeHorimetroOdometroBOChangesProperty.IdItemDeImobilizado);
                }
            }

            public DateTime DataDeReferencia { get { return dataDeReferencia; } set { var _this = this; if (DateTime.Equals(dataDeReferencia, value)) return; dataDeReferencia = DateTime.SpecifyKind(value, DateTimeKind.Utc); _this.OnPropertyChanged(HistoricoDeHorimetroOdometroBOChangesProperty.DataDeReferencia); } }

            public String Origem
            {
                get
                {
                    return cvr;
                }
                set
                {
                    Leitura _this = this;
                    if (String.Equals(cvr, value, StringComparison.Ordinal))
                        return;
                    cvr = value;
                    _this.OnPropertyChanged(HistoricoDeHorimetroOdometroBOChangesProperty.Origem);
                }
            }

            public Int32 IdOrigem
            {
                get
                {
                    return cvs;
                }
                set
                {
                    Leitura _this = this;
                    if (cvs == value)
                        return;
                    cvs = value;
                    _this.OnPropertyChanged(HistoricoDeHorimetroOdometroBOChangesProperty.IdOrigem);
                }
            }

            public String Detalhes
            {
                get
                {
                    return cvt;
                }
                set
                {
                    Leitura _this = this;
                    if (String.Equals(cvt, value, StringComparison.Ordinal))
                        return;
                    cvt = value;
                    _this.OnPropertyChanged(HistoricoDeHorimetroOdometroBOChangesProperty.Detalhes);
                }
            }

            public Decimal Valor
            {
                get
                {
                    return cvu;
                }
                set
                {
                    Leitura _this = this;
                    if (Decimal.Equals(cvu, value))
                        return;
                    cvu = value;
                    _this.OnPropertyChanged(HistoricoDeHorimetroOdometroBOChangesProperty.Valor);
                }
            }           
        }
       
    }
}
