/*
 * Holds one advance record as a LINQ to SQL entity mapped by attributes, and can also be used
 * through the IMovimentoDeEstoque contract. Every property follows the same pattern: the setter
 * compares the incoming value with its backing field, returns early when they match, and otherwise
 * stores it and raises OnPropertyChanged with the matching name from Names. Change notifications
 * therefore fire only on real changes. Properties marked [Column] are read and written by the data
 * context. The unmarked ones further down are not persisted by the mapping and hold whatever
 * values are assigned to them.
 */
namespace Domain.entity
{
    using System;
    using System.Collections.Generic;
    using System.Data.Linq.Mapping;
    using Domain.interfaces;

    /// <summary>
    /// A [Table] attribute with no Name maps the class to a table with the class name,
    /// Adiantamento, so renaming the class changes the table LINQ to SQL queries.
    /// </summary>
    [Table]
    public class Adiantamento : BasicEntity, IMovimentoDeEstoque
    {
        #region Fields

        /// <summary>
        /// Backing store for Data. Any value that actually gets stored passes through SpecifyKind
        /// in the setter and is marked Utc; before any change it holds the default DateTime with
        /// Kind Unspecified.
        /// </summary>
        private DateTime data;

        private Int32 id;

        /// <summary>
        /// Row version bytes that the database supplies. The setter compares this array by
        /// reference, not by its contents.
        /// </summary>
        private byte[] timeStamp;

        private Int32 idContaDeAdiantamento;

        private String natureza;

        private DateTime dataEHora;

        private String historico;

        private Decimal valor;

        private String numeroDocumento;

        private String tipo;

        private Int32? idLocalArmazenagem;

        private Int32? idItemDeEstoque;

        private Decimal quantidade;

        private Decimal precoUnitario;

        private Int32? idContaCorrente;

        private Int32 idAnoAgricola;

        private Int32? idMovimentacaoFinanceira;

        private Decimal custoMedio;

        private Int32 idUsuario;

        private String origemDaBaixa;

        private Int32? idOrigemDaBaixa;

        private Int32? idUnidadeDeNegocio;

        private Int32? idImovelRural;

        private Int32? idOrdemDeCompra;

        private Int32? idAbastecimentoDeCombustivel;

        private Int32 idEmpresa;

        private Decimal valorCredito;

        private Decimal valorDebito;

        private Decimal saldo;

        private String nomeDoItemDeEstoque;

        private Nullable<Int32> idContaContabilContraPartida;

        /// <summary>
        /// Nothing in this class initializes this field or partidas, so Integracoes and Partidas
        /// return null until a list is assigned.
        /// </summary>
        private List<IntegracaoDeNotaFiscalDeFornecedor> integracoes;

        private List<PartidaContabil> partidas;
        #endregion

        #region Properties

        /// <summary>
        /// IsDbGenerated makes the database assign this key on insert. LINQ to SQL then writes the
        /// key back through this setter, which raises the Id notification when the value moves away
        /// from 0.
        /// </summary>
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

        /// <summary>
        /// With IsVersion, LINQ to SQL adds this value to the WHERE clause of updates and deletes
        /// and refreshes it after each submit. A stale value therefore makes the submit fail with a
        /// change conflict instead of overwriting another user's edit.
        /// </summary>
        [Column(IsVersion = true)]
        public override byte[] TimeStamp
        {
            get
            {
                return this.timeStamp;
            }

            set
            {
                // object.Equals on two arrays compares references, so a fresh array with identical
                // bytes still counts as a change and raises the notification.
                if (object.Equals(this.timeStamp, value)) return;
                this.timeStamp = value;
                this.OnPropertyChanged(Names.TimeStamp);
            }
        }


        [Column]
        public Int32 IdContaDeAdiantamento
        {
            get
            {
                return this.idContaDeAdiantamento;
            }

            set
            {
                if (this.idContaDeAdiantamento == value) return;
                this.idContaDeAdiantamento = value;
                this.OnPropertyChanged(Names.IdContaDeAdiantamento);
            }
        }


        [Column]
        public String Natureza
        {
            get
            {
                return this.natureza;
            }

            set
            {
                // Ordinal comparison treats strings that differ only in case, such as "A" and "a",
                // as different and raises a change. Two nulls compare equal and are skipped. Every
                // string setter in this class behaves the same way.
                if (String.Equals(this.natureza, value, StringComparison.Ordinal)) return;
                this.natureza = value;
                this.OnPropertyChanged(Names.Natureza);
            }
        }


        [Column]
        public DateTime Data
        {
            get
            {
                return this.data;
            }

            set
            {
                // DateTime.Equals compares ticks only and ignores Kind. If the new value has the
                // same ticks as the stored one but a different Kind, the setter skips it and the
                // stored Kind stays unchanged.
                if (DateTime.Equals(this.data, value)) return;
                // SpecifyKind only relabels the value and does not shift the clock time. A local
                // 10:00 is stored as 10:00 Utc, not converted to the UTC hour. Because the column
                // has no Storage, values loaded from the database also pass through here.
                this.data = DateTime.SpecifyKind(value, DateTimeKind.Utc);
                this.OnPropertyChanged(Names.Data);
            }
        }


        [Column]
        public String Historico
        {
            get
            {
                return this.historico;
            }

            set
            {
                if (String.Equals(this.historico, value, StringComparison.Ordinal)) return;
                this.historico = value;
                this.OnPropertyChanged(Names.Historico);
            }
        }


        [Column]
        public Decimal Valor
        {
            get
            {
                return this.valor;
            }

            set
            {
                // Decimal.Equals compares numeric value, so 1.0m and 1.00m are equal. Assigning
                // one over the other is skipped, and the stored scale, which decides how the value
                // prints, stays the old one. The other decimal setters behave the same way.
                if (Decimal.Equals(this.valor, value)) return;
                this.valor = value;
                this.OnPropertyChanged(Names.Valor);
            }
        }


        [Column]
        public String NumeroDocumento
        {
            get
            {
                return this.numeroDocumento;
            }

            set
            {
                if (String.Equals(this.numeroDocumento, value, StringComparison.Ordinal)) return;
                this.numeroDocumento = value;
                this.OnPropertyChanged(Names.NumeroDocumento);
            }
        }


        [Column]
        public String Tipo
        {
            get
            {
                return this.tipo;
            }

            set
            {
                if (String.Equals(this.tipo, value, StringComparison.Ordinal)) return;
                this.tipo = value;
                this.OnPropertyChanged(Names.Tipo);
            }
        }


        [Column]
        public Int32? IdLocalArmazenagem
        {
            get
            {
                return this.idLocalArmazenagem;
            }

            set
            {
                // Nullable.Equals treats two nulls as equal and treats null as different from any
                // value, including 0. Going from 0 to null, or back, therefore raises a change.
                // The other nullable setters follow the same rule.
                if (Nullable.Equals(this.idLocalArmazenagem, value)) return;
                this.idLocalArmazenagem = value;
                this.OnPropertyChanged(Names.IdLocalArmazenagem);
            }
        }


        [Column]
        public Int32? IdItemDeEstoque
        {
            get
            {
                return this.idItemDeEstoque;
            }

            set
            {
                if (Nullable.Equals(this.idItemDeEstoque, value)) return;
                this.idItemDeEstoque = value;
                this.OnPropertyChanged(Names.IdItemDeEstoque);
            }
        }


        [Column]
        public Decimal Quantidade
        {
            get
            {
                return this.quantidade;
            }

            set
            {
                if (Decimal.Equals(this.quantidade, value)) return;
                this.quantidade = value;
                this.OnPropertyChanged(Names.Quantidade);
            }
        }


        [Column]
        public Decimal PrecoUnitario
        {
            get
            {
                return this.precoUnitario;
            }

            set
            {
                if (Decimal.Equals(this.precoUnitario, value)) return;
                this.precoUnitario = value;
                this.OnPropertyChanged(Names.PrecoUnitario);
            }
        }


        [Column]
        public Int32? IdContaCorrente
        {
            get
            {
                return this.idContaCorrente;
            }

            set
            {
                if (Nullable.Equals(this.idContaCorrente, value)) return;
                this.idContaCorrente = value;
                this.OnPropertyChanged(Names.IdContaCorrente);
            }
        }


        /// <summary>
        /// This is a non-nullable column. A new entity holds 0 here until it is set, and assigning
        /// 0 to a fresh entity raises no notification.
        /// </summary>
        [Column]
        public Int32 IdAnoAgricola
        {
            get
            {
                return this.idAnoAgricola;
            }

            set
            {
                if (this.idAnoAgricola == value) return;
                this.idAnoAgricola = value;
                this.OnPropertyChanged(Names.IdAnoAgricola);
            }
        }


        [Column]
        public Int32? IdMovimentacaoFinanceira
        {
            get
            {
                return this.idMovimentacaoFinanceira;
            }

            set
            {
                if (Nullable.Equals(this.idMovimentacaoFinanceira, value)) return;
                this.idMovimentacaoFinanceira = value;
                this.OnPropertyChanged(Names.IdMovimentacaoFinanceira);
            }
        }


        [Column]
        public Decimal CustoMedio
        {
            get
            {
                return this.custoMedio;
            }

            set
            {
                if (Decimal.Equals(this.custoMedio, value)) return;
                this.custoMedio = value;
                this.OnPropertyChanged(Names.CustoMedio);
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
                // Unlike Data, this setter keeps whatever Kind the value arrives with, so local
                // and UTC times can both end up stored here.
                this.dataEHora = value;
                this.OnPropertyChanged(Names.DataEHora);
            }
        }


        [Column]
        public String OrigemDaBaixa
        {
            get
            {
                return this.origemDaBaixa;
            }

            set
            {
                if (String.Equals(this.origemDaBaixa, value, StringComparison.Ordinal)) return;
                this.origemDaBaixa = value;
                this.OnPropertyChanged(Names.OrigemDaBaixa);
            }
        }


        [Column]
        public Int32? IdOrigemDaBaixa
        {
            get
            {
                return this.idOrigemDaBaixa;
            }

            set
            {
                if (Nullable.Equals(this.idOrigemDaBaixa, value)) return;
                this.idOrigemDaBaixa = value;
                this.OnPropertyChanged(Names.IdOrigemDaBaixa);
            }
        }


        [Column]
        public Int32? IdUnidadeDeNegocio
        {
            get
            {
                return this.idUnidadeDeNegocio;
            }

            set
            {
                if (Nullable.Equals(this.idUnidadeDeNegocio, value)) return;
                this.idUnidadeDeNegocio = value;
                this.OnPropertyChanged(Names.IdUnidadeDeNegocio);
            }
        }


        [Column]
        public Int32? IdImovelRural
        {
            get
            {
                return this.idImovelRural;
            }

            set
            {
                if (Nullable.Equals(this.idImovelRural, value)) return;
                this.idImovelRural = value;
                this.OnPropertyChanged(Names.IdImovelRural);
            }
        }


        [Column]
        public Int32? IdOrdemDeCompra
        {
            get
            {
                return this.idOrdemDeCompra;
            }

            set
            {
                if (Nullable.Equals(this.idOrdemDeCompra, value)) return;
                this.idOrdemDeCompra = value;
                this.OnPropertyChanged(Names.IdOrdemDeCompra);
            }
        }


        [Column]
        public Int32? IdAbastecimentoDeCombustivel
        {
            get
            {
                return this.idAbastecimentoDeCombustivel;
            }

            set
            {
                if (Nullable.Equals(this.idAbastecimentoDeCombustivel, value)) return;
                this.idAbastecimentoDeCombustivel = value;
                this.OnPropertyChanged(Names.IdAbastecimentoDeCombustivel);
            }
        }


        /// <summary>
        /// From here on the properties carry no [Column] attribute, so the mapping neither loads
        /// nor saves them. On entities materialized from the table they stay at their defaults (0,
        /// null) until something assigns them.
        /// </summary>
        public Int32 IdEmpresa
        {
            get
            {
                return this.idEmpresa;
            }

            set
            {
                if (this.idEmpresa == value) return;
                this.idEmpresa = value;
                this.OnPropertyChanged(Names.IdEmpresa);
            }
        }


        public Decimal ValorCredito
        {
            get
            {
                return this.valorCredito;
            }

            set
            {
                if (Decimal.Equals(this.valorCredito, value)) return;
                this.valorCredito = value;
                this.OnPropertyChanged(Names.ValorCredito);
            }
        }
        public Decimal ValorDebito
        {
            get
            {
                return this.valorDebito;
            }

            set
            {
                if (Decimal.Equals(this.valorDebito, value)) return;
                this.valorDebito = value;
                this.OnPropertyChanged(Names.ValorDebito);
            }
        }


        /// <summary>
        /// Nothing in this class derives Saldo from ValorCredito and ValorDebito. Each of the three
        /// changes only through its own setter, so changing one leaves the others and their
        /// notifications untouched.
        /// </summary>
        public Decimal Saldo
        {
            get
            {
                return this.saldo;
            }

            set
            {
                if (Decimal.Equals(this.saldo, value)) return;
                this.saldo = value;
                this.OnPropertyChanged(Names.Saldo);
            }
        }


        public String NomeDoItemDeEstoque
        {
            get
            {
                return this.nomeDoItemDeEstoque;
            }

            set
            {
                if (String.Equals(this.nomeDoItemDeEstoque, value, StringComparison.Ordinal)) return;
                this.nomeDoItemDeEstoque = value;
                this.OnPropertyChanged(Names.NomeDoItemDeEstoque);
            }
        }


        /// <summary>
        /// Nullable&lt;Int32&gt; is the same type as Int32?, so this property follows the same
        /// nullable equality rule as the mapped foreign keys above.
        /// </summary>
        public Nullable<Int32> IdContaContabilContraPartida
        {
            get
            {
                return this.idContaContabilContraPartida;
            }

            set
            {
                if (Nullable.Equals(this.idContaContabilContraPartida, value)) return;
                this.idContaContabilContraPartida = value;
                this.OnPropertyChanged(Names.IdContaContabilContraPartida);
            }
        }


        public List<IntegracaoDeNotaFiscalDeFornecedor> Integracoes
        {
            get
            {
                return this.integracoes;
            }

            set
            {
                // The comparison is by reference. Adding or removing items in the current list
                // raises no notification, while assigning a different list instance does, even one
                // holding the same items.
                if (object.Equals(this.integracoes, value)) return;
                this.integracoes = value;
                this.OnPropertyChanged(Names.Integracoes);
            }
        }


        public List<PartidaContabil> Partidas
        {
            get
            {
                return this.partidas;
            }

            set
            {
                // Partidas uses the same reference rule as Integracoes: only swapping the list
                // notifies, and assigning null over null is skipped.
                if (object.Equals(this.partidas, value)) return;
                this.partidas = value;
                this.OnPropertyChanged(Names.Partidas);
            }
        }

        #endregion
    }
}
