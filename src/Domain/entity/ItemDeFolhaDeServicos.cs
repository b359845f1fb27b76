/*
 * Maps one line of a service sheet to a LINQ to SQL table, tied to its sheet through
 * IdFolhaDeServicos. Setters compare, store, then call SendPropertyChanging, and date setters
 * relabel values as UTC. Properties without [Column] (client and unit names, caption, note number,
 * description for the invoice, due day, IsTotal and Situacao) sit outside the mapping.
 * FolhaDeServicos.Clone calls Clone once per item. CalculaVencimento takes the sheet's dates as
 * arguments and reads only DiaDeVencimento from the item itself.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using Infra.TypeExtension;

namespace Domain.entity
{
    [Table]
    public class ItemDeFolhaDeServicos : BasicEntity
    {
        private DateTime _DataDeExecucao;
        private DateTime? _DataHoraDeExecucaoInicial;
        private DateTime? _DataHoraDeExecucaoFinal;
        private int _Id;
        private byte[] _TimeStamp;
        /// <summary>
        /// Holds the owning sheet's Id. This class does not check that such a sheet exists.
        /// </summary>
        private int _IdFolhaDeServicos;
        private int? _IdCliente;
        private int? _IdItemDeContrato;
        private string _DescricaoDosServicos;
        private decimal _Quantidade;
        private int? _IdUnidade;
        private decimal _ValorUnitario;
        private decimal _Valor;
        private string nomeDoCliente;
        private int? idSacado;
        private string captionDoContrato;
        private string nomeDaUnidade;
        private string numeroDaNotaOuRPS;
        private string descricaoParaNF;
        /// <summary>
        /// Day of the month read by CalculaVencimento, clamped there to the length of the reference
        /// month.
        /// </summary>
        private int _DiaDeVencimento;
        /// <summary>
        /// Unmapped flag. Within this class only Clone reads it.
        /// </summary>
        private bool isTotal;
        private string situacao;

        /// <summary>
        /// Key assigned by the database on insert. Clone copies it, so a clone refers to the same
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
                    SendPropertyChanging(PropertyNames.Id);
                }
            }
        }


        /// <summary>
        /// Version column that LINQ to SQL checks on update and delete to detect a concurrent edit.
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
                // Arrays compare by reference, so an equal-content array from a reload still
                // counts as a change.
                if (!Object.Equals(_TimeStamp, value))
                {
                    this._TimeStamp = value;
                    SendPropertyChanging(PropertyNames.TimeStamp);
                }
            }
        }

        [Column]
        public int IdFolhaDeServicos
        {
            get
            {
                return this._IdFolhaDeServicos;
            }
            set
            {
                if (_IdFolhaDeServicos != value)
                {
                    this._IdFolhaDeServicos = value;
                    SendPropertyChanging(PropertyNames.IdFolhaDeServicos);
                }
            }
        }

        [Column]
        public DateTime DataDeExecucao
        {
            get
            {
                return this._DataDeExecucao;
            }
            set
            {
                // The != operator compares ticks only, so a value that differs just in Kind is
                // treated as unchanged and not relabelled.
                if ((_DataDeExecucao != value))
                {
                    // Relabels as UTC without converting the clock time.
                    this._DataDeExecucao = DateTime.SpecifyKind(value, DateTimeKind.Utc);
                    SendPropertyChanging(PropertyNames.DataDeExecucao);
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
                    this._IdItemDeContrato = value;
                    SendPropertyChanging(PropertyNames.IdItemDeContrato);
                }
            }
        }


        [Column]
        public string DescricaoDosServicos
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
        public DateTime? DataHoraDeExecucaoInicial
        {
            get
            {
                return this._DataHoraDeExecucaoInicial;
            }
            set
            {
                // Nullable.Equals treats two nulls as equal and null against a value as a change,
                // and compares two values by ticks.
                if (!Nullable.Equals(this._DataHoraDeExecucaoInicial, value))
                {
                    this._DataHoraDeExecucaoInicial = value != null ? (DateTime?) DateTime.SpecifyKind(value.Value, DateTimeKind.Utc) : null;

                    SendPropertyChanging(PropertyNames.DataHoraDeExecucaoInicial);
                }
            }
        }

        [Column]
        public DateTime? DataHoraDeExecucaoFinal
        {
            get
            {
                return this._DataHoraDeExecucaoFinal;
            }
            set
            {
                // DateTime.Equals on two boxed nullables gives the same outcome as the
                // Nullable.Equals check in DataHoraDeExecucaoInicial.
                if (!DateTime.Equals(this._DataHoraDeExecucaoFinal, value))
                {
                    // Null stays null; a value keeps its clock time and gains Kind Utc.
                    this._DataHoraDeExecucaoFinal = value != null ? (DateTime?)DateTime.SpecifyKind(value.Value, DateTimeKind.Utc) : null;

                    SendPropertyChanging(PropertyNames.DataHoraDeExecucaoFinal);
                }
            }
        }


        /// <summary>
        /// Mapped as decimal, so fractional quantities are kept. This class does not derive Valor
        /// from it.
        /// </summary>
        [Column]
        public decimal Quantidade
        {
            get
            {
                return this._Quantidade;
            }
            set
            {
                if (!decimal.Equals(_Quantidade, value))
                {
                    this._Quantidade = value;
                    SendPropertyChanging(PropertyNames.Quantidade);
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
        public decimal ValorUnitario
        {
            get
            {
                return this._ValorUnitario;
            }
            set
            {
                if (!decimal.Equals(_ValorUnitario, value))
                {
                    this._ValorUnitario = value;
                    SendPropertyChanging(PropertyNames.ValorUnitario);
                }
            }
        }

        [Column]
        public decimal Valor
        {
            get
            {
                return this._Valor;
            }
            set
            {
                if (!decimal.Equals(_Valor, value))
                {
                    this._Valor = value;
                    // Valor is stored as given. This class never computes it from Quantidade and
                    // ValorUnitario.
                    SendPropertyChanging(PropertyNames.Valor);
                }
            }
        }

        /// <summary>
        /// No [Column] from here on, so these properties are not loaded or saved through the
        /// mapping and must be filled by other code.
        /// </summary>
        public string NomeDoCliente
        {
            get
            {
                return this.nomeDoCliente;
            }
            set
            {
                if (!string.Equals(this.nomeDoCliente, value))
                {
                    this.nomeDoCliente = value;
                    SendPropertyChanging(PropertyNames.NomeDoCliente);
                }
            }
        }

        public int? IdSacado
        {
            get
            {
                return this.idSacado;
            }
            set
            {
                // Nullable comparison: two nulls are equal and null against a number is a change.
                if (!Nullable.Equals(this.idSacado, value))
                {
                    this.idSacado = value;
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
                return this.nomeDaUnidade;
            }
            set
            {
                if (!string.Equals(this.nomeDaUnidade, value))
                {
                    this.nomeDaUnidade = value;
                    SendPropertyChanging(PropertyNames.NomeDaUnidade);
                }
            }
        }

        public string NumeroDaNotaOuRPS
        {
            get
            {
                return this.numeroDaNotaOuRPS;
            }
            set
            {
                if (!string.Equals(this.numeroDaNotaOuRPS, value))
                {
                    this.numeroDaNotaOuRPS = value;
                    SendPropertyChanging(PropertyNames.NumeroDaNotaOuRPS);
                }
            }
        }

        public string DescricaoParaNF
        {
            get
            {
                return this.descricaoParaNF;
            }
            set
            {
                if (!string.Equals(this.descricaoParaNF, value))
                {
                    this.descricaoParaNF = value;
                    SendPropertyChanging(PropertyNames.DescricaoParaNF);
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

        public bool IsTotal
        {
            get
            {
                return this.isTotal;
            }
            set
            {
                if (!bool.Equals(this.isTotal, value))
                {
                    this.isTotal = value;
                    SendPropertyChanging(PropertyNames.IsTotal);
                }
            }
        }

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


        /// <summary>
        /// Copies fields through the setters, so dates come out UTC-labelled. Id and TimeStamp
        /// carry over, so the copy refers to the same row and version. Base State is not assigned
        /// here, unlike FolhaDeServicos.Clone, so the copy keeps the State a new instance starts
        /// with.
        /// </summary>
        public ItemDeFolhaDeServicos Clone()
        {
            var itemDeFolhaDeServicos = new ItemDeFolhaDeServicos
            {
                Id = Id,
                TimeStamp = TimeStamp,
                IdItemDeContrato = IdItemDeContrato,
                CaptionDoContrato = CaptionDoContrato,
                IdFolhaDeServicos = IdFolhaDeServicos,
                DataDeExecucao = DataDeExecucao,
                IdCliente = IdCliente,
                IdSacado = IdSacado,
                NomeDoCliente = NomeDoCliente,
                DescricaoDosServicos = DescricaoDosServicos,
                DataHoraDeExecucaoInicial = DataHoraDeExecucaoInicial,
                DataHoraDeExecucaoFinal = DataHoraDeExecucaoFinal,
                Quantidade = Quantidade,
                IdUnidade = IdUnidade,
                NomeDaUnidade =NomeDaUnidade,
                ValorUnitario = ValorUnitario,
                Valor = Valor,
                NumeroDaNotaOuRPS = NumeroDaNotaOuRPS,
                DescricaoParaNF = DescricaoParaNF,
                DiaDeVencimento = DiaDeVencimento,
                IsTotal = IsTotal,
                Situacao = Situacao
            };

            return itemDeFolhaDeServicos;
        }

        /// <summary>
        /// Takes the sheet's final reference date and opening date as arguments. Unlike
        /// FolhaDeServicos.CalculaVencimento, it builds the date itself, clamping the day instead
        /// of calling MyDate.GetNewDate.
        /// </summary>
        public DateTime CalculaVencimento(DateTime? dataDeReferenciaFinal, DateTime dataDeAbertura)
        {
            // When no final reference date is passed, the MyDate.UltimoDiaDoMes result for the
            // opening month and year is used.
            DateTime referencia = dataDeReferenciaFinal.HasValue ? dataDeReferenciaFinal.Value : MyDate.UltimoDiaDoMes(dataDeAbertura.Month, dataDeAbertura.Year);
            // DiaDeVencimento 31 becomes 30 in a 30-day month and 29 in a 29-day February. A value
            // of 0 or below passes through Math.Min and makes the DateTime constructor throw
            // ArgumentOutOfRangeException.
            int dia = Math.Min(DiaDeVencimento, DateTime.DaysInMonth(referencia.Year, referencia.Month));
            // The new date is at midnight with Kind Unspecified, so referencia's time of day and
            // Kind are dropped.
            DateTime dateVencimento = new DateTime(referencia.Year, referencia.Month, dia);
            // Example: with a reference on day 20, DiaDeVencimento 10 gives day 10, which is
            // earlier, so the result is day 10 of the next month, while 25 stays in the same
            // month. A reference later than midnight on the due day itself also counts as later,
            // so that due day moves a month ahead.
            if (dateVencimento < referencia)
                dateVencimento = dateVencimento.AddMonths(1);

            return dateVencimento;
        }
    }
}
