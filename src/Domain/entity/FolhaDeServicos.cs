/*
 * Holds one service sheet as a LINQ to SQL row. The [Column] properties are mapped to the table,
 * while the rest (Situacao, the names and captions, ValorTotal, the due-date fields and the Itens
 * list) live on the object outside the mapping. Each setter compares the new value with the stored
 * one, stores it, then calls SendPropertyChanging with the matching PropertyNames entry, so
 * assigning an equal value notifies nothing. Date setters relabel incoming values as UTC. Clone
 * builds a copy whose item list holds clones of each item, and CalculaVencimento derives a due
 * date from the reference period and DiaDeVencimento.
 */
using System;
using System.ComponentModel;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using Infra.TypeExtension;

namespace Domain.entity
{
    /// <summary>
    /// No Name is given, so LINQ to SQL maps the class to a table with the class's own name.
    /// </summary>
    [Table]
    public class FolhaDeServicos : BasicEntity
    {
        private int _Id;
        private byte[] _TimeStamp;
        /// <summary>
        /// The date fields (this one, both reference dates and _DataDeVencimento) are written only
        /// through their setters, which store them with DateTimeKind.Utc.
        /// </summary>
        private DateTime dataDeAbertura;
        private int _IdEmpresa;
        private int? _IdCliente;
        private int? _IdItemDeContrato;
        private int? _IdUnidade;
        private String _Profissional;
        private DateTime? dataDeReferenciaInicial;
        private DateTime? dataDeReferenciaFinal;
        private String _DescricaoDosServicos;
        private decimal _ValorUnitario;
        private string situacao;
        private string _NomeDaEmpresa;
        private string _NomeDoCliente;
        private int? _IdSacado;
        private string captionDoContrato;
        private string _NomeDaUnidade;
        private decimal _ValorTotal;
        private string _DescricaoParaNF;
        private DateTime? _DataDeVencimento;
        /// <summary>
        /// Day of the month that CalculaVencimento passes to MyDate.GetNewDate. It is not a mapped
        /// column.
        /// </summary>
        private int _DiaDeVencimento;
        /// <summary>
        /// Null until a list is assigned. Clone enumerates it with foreach, so it must be set
        /// before Clone is called or the loop throws.
        /// </summary>
        private BindingList<ItemDeFolhaDeServicos> _Itens;

        /// <summary>
        /// The database assigns this key on insert. Clone copies it, so a clone refers to the same
        /// row.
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
                    // Notification follows the write and happens only on a real change. Every
                    // setter in this class repeats this order.
                    SendPropertyChanging(PropertyNames.Id);
                }
            }
        }


        /// <summary>
        /// Version column that LINQ to SQL compares on update and delete to detect a concurrent
        /// edit of the same row.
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
                // Object.Equals on two arrays compares references, so a new array holding
                // identical bytes still counts as a change.
                if (!Object.Equals(_TimeStamp, value))
                {
                    this._TimeStamp = value;
                    SendPropertyChanging(PropertyNames.TimeStamp);
                }
            }
        }


        [Column]
        public DateTime DataDeAbertura
        {
            get
            {
                return this.dataDeAbertura;
            }
            set
            {
                // DateTime equality compares ticks only and ignores Kind, so a value that differs
                // only in Kind counts as unchanged and keeps the stored Kind.
                if (!DateTime.Equals(this.dataDeAbertura, value))
                {
                    // SpecifyKind relabels the value without shifting the clock time: a local
                    // 09:00 is stored as 09:00 UTC.
                    this.dataDeAbertura = DateTime.SpecifyKind(value, DateTimeKind.Utc);

                    SendPropertyChanging(PropertyNames.DataDeAbertura);
                }
            }
        }

        [Column]
        public int IdEmpresa
        {
            get
            {
                return this._IdEmpresa;
            }
            set
            {
                if (_IdEmpresa != value)
                {
                    this._IdEmpresa = value;
                    SendPropertyChanging(PropertyNames.IdEmpresa);
                }
            }
        }

        [Column]
        public int? IdCliente
        {
            get
            {
                return this._IdCliente;
            }
            set
            {
                if (_IdCliente != value)
                {
                    this._IdCliente = value;
                    SendPropertyChanging(PropertyNames.IdCliente);
                }
            }
        }

        [Column]
        public int? IdItemDeContrato
        {
            get
            {
                return this._IdItemDeContrato;
            }
            set
            {
                if (_IdItemDeContrato != value)
                {
                    _IdItemDeContrato = value;
                    SendPropertyChanging(PropertyNames.IdItemDeContrato);
                }
            }
        }

        [Column]
        public int? IdUnidade
        {
            get
            {
                return this._IdUnidade;
            }
            set
            {
                if (_IdUnidade != value)
                {
                    this._IdUnidade = value;
                    SendPropertyChanging(PropertyNames.IdUnidade);
                }
            }
        }

        [Column]
        public String Profissional
        {
            get
            {
                return this._Profissional;
            }
            set
            {
                if (!String.Equals(_Profissional, value))
                {
                    this._Profissional = value;
                    SendPropertyChanging(PropertyNames.Profissional);
                }
            }
        }


        [Column]
        public DateTime? DataDeReferenciaInicial
        {
            get
            {
                return this.dataDeReferenciaInicial;
            }
            set
            {
                // Both arguments are boxed nullables. Two nulls compare equal, null against a
                // value is a change, and two values compare by ticks.
                if (!DateTime.Equals(this.dataDeReferenciaInicial, value))
                {
                    // Null stays null; a value is relabelled as UTC without conversion, as in
                    // DataDeAbertura.
                    this.dataDeReferenciaInicial = value != null ? (DateTime?)DateTime.SpecifyKind(value.Value, DateTimeKind.Utc) : null;
                    SendPropertyChanging(PropertyNames.DataDeReferenciaInicial);
                }
            }
        }

        [Column]
        public DateTime? DataDeReferenciaFinal
        {
            get
            {
                return this.dataDeReferenciaFinal;
            }
            set
            {
                if (!DateTime.Equals(this.dataDeReferenciaFinal, value))
                {
                    // Same null handling and UTC relabelling as DataDeReferenciaInicial.
                    this.dataDeReferenciaFinal = value != null ? (DateTime?)DateTime.SpecifyKind(value.Value, DateTimeKind.Utc) : null;
                    SendPropertyChanging(PropertyNames.DataDeReferenciaFinal);
                }
            }
        }

        [Column]
        public String DescricaoDosServicos
        {
            get
            {
                return this._DescricaoDosServicos;
            }
            set
            {
                if (!String.Equals(_DescricaoDosServicos, value))
                {
                    this._DescricaoDosServicos = value;
                    SendPropertyChanging(PropertyNames.DescricaoDosServicos);
                }
            }
        }

        [Column]
        public decimal ValorUnitario
        {
            get
            {
                return this._ValorUnitario;
            }
            set
            {
                // decimal equality ignores scale, so 10.0 and 10.00 count as equal and the stored
                // scale is kept.
                if (!decimal.Equals(_ValorUnitario, value))
                {
                    this._ValorUnitario = value;
                    SendPropertyChanging(PropertyNames.ValorUnitario);
                }
            }
        }

        /// <summary>
        /// From here on no property carries [Column], so the mapping neither loads nor saves them
        /// as columns of this table. Other code has to fill them.
        /// </summary>
        public string Situacao
        {
            get
            {
                return this.situacao;
            }
            set
            {
                if (!string.Equals(this.situacao, value))
                {
                    this.situacao = value;
                    SendPropertyChanging(PropertyNames.Situacao);
                }
            }
        }

        public string NomeDaEmpresa
        {
            get
            {
                return this._NomeDaEmpresa;
            }
            set
            {
                if (!string.Equals(this._NomeDaEmpresa, value))
                {
                    _NomeDaEmpresa = value;
                    SendPropertyChanging(PropertyNames.NomeDaEmpresa);
                }
            }
        }

        public string NomeDoCliente
        {
            get
            {
                return this._NomeDoCliente;
            }
            set
            {
                if (!string.Equals(this._NomeDoCliente, value))
                {
                    _NomeDoCliente = value;
                    SendPropertyChanging(PropertyNames.NomeDoCliente);
                }
            }
        }

        public int? IdSacado
        {
            get
            {
                return this._IdSacado;
            }
            set
            {
                if (_IdSacado != value)
                {
                    this._IdSacado = value;
                    SendPropertyChanging(PropertyNames.IdSacado);
                }
            }
        }
        public string CaptionDoContrato
        {
            get
            {
                return this.captionDoContrato;
            }
            set
            {
                if (!string.Equals(this.captionDoContrato, value))
                {
                    this.captionDoContrato = value;
                    SendPropertyChanging(PropertyNames.CaptionDoContrato);
                }
            }

        }

        public string NomeDaUnidade
        {
            get
            {
                return this._NomeDaUnidade;
            }
            set
            {
                if (!string.Equals(this._NomeDaUnidade, value))
                {
                    _NomeDaUnidade = value;
                    SendPropertyChanging(PropertyNames.NomeDaUnidade);
                }
            }
        }

        /// <summary>
        /// This class never derives the value from Itens; it holds whatever it is given.
        /// </summary>
        public decimal ValorTotal
        {
            get
            {
                return this._ValorTotal;
            }
            set
            {
                if (!decimal.Equals(this._ValorTotal, value))
                {
                    this._ValorTotal = value;
                    SendPropertyChanging(PropertyNames.ValorTotal);
                }
            }
        }

        public string DescricaoParaNF
        {
            get
            {
                return this._DescricaoParaNF;
            }
            set
            {
                if (!string.Equals(this._DescricaoParaNF, value))
                {
                    _DescricaoParaNF = value;
                    SendPropertyChanging(PropertyNames.DescricaoParaNF);
                }
            }
        }

        /// <summary>
        /// Relabelled as UTC like the mapped dates, though unmapped. CalculaVencimento neither
        /// reads nor writes it.
        /// </summary>
        public DateTime? DataDeVencimento
        {
            get
            {
                return this._DataDeVencimento;
            }
            set
            {
                if (!DateTime.Equals(this._DataDeVencimento, value))
                {
                    this._DataDeVencimento = value != null ? (DateTime?)DateTime.SpecifyKind(value.Value, DateTimeKind.Utc) : null;
                    SendPropertyChanging(PropertyNames.DataDeVencimento);
                }
            }
        }

        public int DiaDeVencimento
        {
            get
            {
                return this._DiaDeVencimento;
            }
            set
            {
                if (!int.Equals(this._DiaDeVencimento, value))
                {
                    this._DiaDeVencimento = value;
                    SendPropertyChanging(PropertyNames.DiaDeVencimento);
                }
            }
        }

        public BindingList<ItemDeFolhaDeServicos> Itens
        {
            get
            {
                return this._Itens;
            }
            set
            {
                // Reference comparison: assigning a different list instance notifies even if it
                // holds the same items, while adding to or removing from the current list raises
                // nothing here.
                if (!Object.Equals(_Itens, value))
                {
                    this._Itens = value;
                    SendPropertyChanging(PropertyNames.Itens);
                }
            }
        }

        /// <summary>
        /// Assigns through the setters, so the copy's dates are UTC-labelled and each assignment
        /// raises its own notification on the new object. Id, TimeStamp and base State carry over,
        /// so the copy points at the same row and version. DataDeVencimento is not among the
        /// assignments, so it stays null in the copy.
        /// </summary>
        public FolhaDeServicos Clone()
        {
            var folhaDeServicos = new FolhaDeServicos
            {
                Id = Id,
                TimeStamp = TimeStamp,
                DiaDeVencimento = DiaDeVencimento,
                State = State,
                DataDeAbertura = DataDeAbertura,
                IdEmpresa = IdEmpresa,
                IdCliente = IdCliente,
                IdSacado = IdSacado,
                IdItemDeContrato = IdItemDeContrato,
                IdUnidade = IdUnidade,
                Profissional = Profissional,
                DataDeReferenciaInicial = DataDeReferenciaInicial,
                DataDeReferenciaFinal = DataDeReferenciaFinal,
                DescricaoDosServicos = DescricaoDosServicos,
                ValorUnitario = ValorUnitario,
                Situacao = Situacao,
                NomeDaEmpresa = NomeDaEmpresa,
                NomeDoCliente = NomeDoCliente,
                CaptionDoContrato = CaptionDoContrato,
                NomeDaUnidade = NomeDaUnidade,
                DescricaoParaNF = DescricaoParaNF
            };

            // A fresh list filled with cloned items means adding, removing or editing items on
            // either object leaves the other untouched.
            folhaDeServicos.Itens = new BindingList<ItemDeFolhaDeServicos>();
            foreach (var item in Itens)
            {
                folhaDeServicos.Itens.Add(item.Clone());
            }

            // ValorTotal is copied from the source as it stands and is not recomputed from the
            // cloned items.
            folhaDeServicos.ValorTotal = ValorTotal;

            return folhaDeServicos;
        }


        /// <summary>
        /// The reference is the final reference date or, when that is null, the
        /// MyDate.UltimoDiaDoMes result for the opening month. MyDate.GetNewDate then builds a date
        /// on DiaDeVencimento in the reference's month and year, and that date moves one month
        /// ahead if it falls before the reference.
        /// </summary>
        public DateTime CalculaVencimento()
        {
            DateTime dateVencimento;

            // The fallback uses only DataDeAbertura's month and year; its day and time play no
            // part.
            DateTime dataDeReferenciaFinal = DataDeReferenciaFinal.HasValue ? DataDeReferenciaFinal.Value : MyDate.UltimoDiaDoMes(DataDeAbertura.Month, DataDeAbertura.Year);
            dateVencimento = MyDate.GetNewDate(DiaDeVencimento, dataDeReferenciaFinal.Month, dataDeReferenciaFinal.Year);

            // Example: with a reference on day 20, DiaDeVencimento 10 gives day 10 of the same
            // month, which is earlier, so the result becomes day 10 of the following month.
            // DiaDeVencimento 25 gives day 25, which is not earlier and is returned as is.
            if (dateVencimento < dataDeReferenciaFinal)
                dateVencimento = dateVencimento.AddMonths(1);

            return dateVencimento;
        }
    }
}
