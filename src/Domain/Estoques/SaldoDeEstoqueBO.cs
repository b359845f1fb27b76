/*
 * Holds a stock balance for one location, item and optional lot at a reference date, with
 * quantity, total value and the average cost derived from them. Setting Quantidade or Valor
 * recomputes CustoMedio as value over quantity rounded to four places, so it stays consistent
 * whichever is set last. Item, location and lot load lazily from repositorio and are cached, and
 * the id setters clear those caches. The nested ChaveLocalItem with its EqualityComparer gives a
 * value key over location, item and lot number.
 */
using System;
using System.Collections.Generic;

namespace Domain.Estoques
{
    public class SaldoDeEstoqueBO : BasicBO
    {
        #region Membros

        private decimal quantidade;
        private decimal valor;
        private int idItem;
        private int idLocal;
        private int? idLote;
        private DateTime dataReferencia;
        private decimal custoMedio;

        private ItemDeEstoqueBO itemDeEstoque;
        private LocalDeArmazenagemBO localDeArmazenagem;
        private ContabilidadeGerencial.LoteDeEstoqueBO lote;

        #endregion

        #region Propriedades

        public int IdLocal
        {
            get { return idLocal; }
            set
            {
                if (idLocal == value) { return; }
                idLocal = value;
                OnPropertyChanged(Jr.LocalDeArmazenagem);
                OnPropertyChanged(Jr.IdLocal);
                localDeArmazenagem = null;
            }
        }

        public int IdItem
        {
            get { return idItem; }
            set
            {
                if (idItem == value) { return; }
                idItem = value;
                OnPropertyChanged(Jr.ItemDeEstoque);
                OnPropertyChanged(Jr.IdItem);
                itemDeEstoque = null;
            }
        }

        public int? IdLote
        {
            get { return idLote; }
            set
            {
                if(int.Equals(idLote, value)) { return; }
                idLote = value;

                OnPropertyChanged(Jr.Lote);
                OnPropertyChanged(Jr.IdLote);
                lote = null;
            }
        }

        public DateTime DataReferencia
        {
            get { return dataReferencia; }
            set
            {
                if (DateTime.Equals(dataReferencia, value)) { return; }
                dataReferencia = value;
                OnPropertyChanged(Jr.DataReferencia);
            }
        }

        public decimal Quantidade
        {
            get { return quantidade; }
            set
            {
                if (decimal.Equals(quantidade, value)) { return; }
                quantidade = value;
                OnPropertyChanged(Jr.Quantidade);

                // Example: valor 100 and quantidade 3 give 33.3333; a zero quantity yields 0
                // instead of dividing by zero. Setting Valor then Quantidade, or the reverse, ends
                // with the same CustoMedio.
                CustoMedio = quantidade == decimal.Zero ? decimal.Zero : Math.Round(valor / quantidade, 4);
            }
        }

        public decimal Valor
        {
            get { return valor; }
            set
            {
                if (decimal.Equals(valor, value)) { return; }
                valor = value;
                OnPropertyChanged(Jr.Valor);

                // Same formula as in Quantidade; going through the CustoMedio setter means it is
                // announced only when the rounded figure changes.
                CustoMedio = quantidade == decimal.Zero ? decimal.Zero : Math.Round(valor / quantidade, 4);
            }
        }

        /// <summary>
        /// Can be assigned directly, but the next change to Quantidade or Valor overwrites it with
        /// the computed figure.
        /// </summary>
        public decimal CustoMedio
        {
            get { return custoMedio; }
            set
            {
                if (decimal.Equals(custoMedio, value)) { return; }
                custoMedio = value;
                OnPropertyChanged(Jr.CustoMedio);
            }
        }

        public ItemDeEstoqueBO ItemDeEstoque
        {
            get
            {
                if (itemDeEstoque != null) { return itemDeEstoque; }

                itemDeEstoque = repositorio.ItensDeEstoque.Consulta(idItem);
                if (itemDeEstoque == null) { throw new Exception("Item de estoque não encontrado!"); }
                itemDeEstoque.Repositorio = itemDeEstoque.Repositorio ?? repositorio;

                return itemDeEstoque;
            }
        }

        public LocalDeArmazenagemBO LocalDeArmazenagem
        {
            get
            {
                if (localDeArmazenagem != null) { return localDeArmazenagem; }

                localDeArmazenagem = repositorio.LocaisDeArmazenagem.ConsultaLocal(idLocal);
                if (localDeArmazenagem == null) { throw new Exception("Local de armazenagem não encontrado!"); }
                localDeArmazenagem.Repositorio = localDeArmazenagem.Repositorio ?? repositorio;

                return localDeArmazenagem;
            }
        }

        public ContabilidadeGerencial.LoteDeEstoqueBO Lote
        {
            get
            {
                if(lote != null) { return lote; }
                if (!idLote.HasValue) { return null; }

                lote = repositorio.LotesDeEstoque.ConsultaLote(idLote.Value);
                lote.Repositorio = lote.Repositorio ?? repositorio;

                return lote;
            }
        }

        #endregion

        #region Construtores

        /// <summary>
        /// Leaves every field at its default: ids 0, no lot, DataReferencia at DateTime.MinValue
        /// and zero amounts.
        /// </summary>
        public SaldoDeEstoqueBO()
        {

        }

        /// <summary>
        /// Assigns through the setters, so a 0 id or DateTime.MinValue equals the field default and
        /// is skipped without calling OnPropertyChanged.
        /// </summary>
        public SaldoDeEstoqueBO(int idLocal, int idItem, DateTime dataReferencia)
        {
            IdLocal = idLocal;
            IdItem = idItem;
            DataReferencia = dataReferencia;
        }
        #endregion

        #region Classes Aninhadas

        /// <summary>
        /// Representa uma chave de um dicionário que simula um cruzamento entre local e item 
        /// </summary>
        public class ChaveLocalItem
        {
            /// <summary>
            /// The class does not override Equals or GetHashCode, so a dictionary matches keys by
            /// value only when given EqualityComparer.
            /// </summary>
            private readonly int idLocal;
            private readonly int idItem;
            private readonly string numeroDoLote;

            public ChaveLocalItem(int idLocal, int idItem, string numeroDoLote)
            {
                this.idLocal = idLocal;
                this.idItem = idItem;
                this.numeroDoLote = numeroDoLote;
            }

            /// <summary>
            /// Implementa a igualdade de valores para a classe ChaveLocalItem
            /// </summary>
            public class EqualityComparer : IEqualityComparer<ChaveLocalItem>
            {
                public bool Equals(ChaveLocalItem x, ChaveLocalItem y)
                {
                    // A null lot number counts as an empty string, so (1, 2, null) equals (1, 2,
                    // ""); lot numbers compare ordinally and case-sensitively.
                    return (x.idLocal == y.idLocal) && (x.idItem == y.idItem)
                        && string.Equals(x.numeroDoLote ?? string.Empty, y.numeroDoLote ?? string.Empty);
                }

                public int GetHashCode(ChaveLocalItem x)
                {
                    // Uses the same null-to-empty rule as Equals, so equal keys hash alike. Local
                    // 5 and item 3 combine to 6 before the lot hash is XORed in; local 3 with item
                    // 5 hashes the same, and Equals still tells them apart.
                    return x.idLocal ^ x.idItem ^ (x.numeroDoLote ?? string.Empty).GetHashCode();
                }
            }
        }
        #endregion
    }
}
