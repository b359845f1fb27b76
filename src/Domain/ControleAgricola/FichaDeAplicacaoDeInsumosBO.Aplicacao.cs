/*
 * Holds one Aplicacao of a FichaDeAplicacaoDeInsumosBO: the lavoura and stock item ids, dose,
 * area, quantity and value. Each setter calls PropertieHasChanged only when the stored value
 * differs. Lavoura and ItemDeEstoque are loaded lazily through the inherited repositorio and
 * cached until their id changes. The parent ficha links each Aplicacao with AdicionaAplicacao,
 * which subscribes FichaChanged to its PropertyChanged so that later changes of the ficha's Id and
 * Repositorio are copied down. Because of that, repositorio must reach the Aplicacao before
 * Lavoura or ItemDeEstoque is first read.
 */
namespace Domain.ControleAgricola
{
    using System;
    using System.ComponentModel;
    using Domain.Estoques;
    using Domain.PlanejamentoAgricola;

    public partial class FichaDeAplicacaoDeInsumosBO
    {
        public class Aplicacao : BasicBO
        {
            private int idFicha;
            private int idLavoura;
            private int idItemDeEstoque;
            private decimal dose;
            private decimal area;
            private decimal quantidadeTotal;
            /// <summary>
            /// ValorTotal is not computed in this class. BaixaEstoques, BaixaEstoque and
            /// AlteraBaixaDeEstoque write it from the stock movement's ValorMovimento, and
            /// Contabiliza skips applications whose value is zero or less.
            /// </summary>
            private decimal valorTotal;
            /// <summary>
            /// Cached lookups, where null means not yet loaded. The IdLavoura and IdItemDeEstoque
            /// setters reset them, so the next read queries the repositorio for the new id.
            /// </summary>
            private LavouraBO lavoura;
            private ItemDeEstoqueBO itemDeEstoque;

            public int IdFicha
            {
                get
                {
                    return this.idFicha;
                }

                set
                {
                    // The guard means that assigning the same IdFicha twice, for example 5 and
                    // then 5 again, raises only one notification.
                    if (this.idFicha != value)
                    {
                        this.idFicha = value;
                        this.PropertieHasChanged(FichaDeAplicacaoDeInsumosProperties.IdFicha);
                    }
                }
            }

            public int IdItemDeEstoque
            {
                get
                {
                    return this.idItemDeEstoque;
                }

                set
                {
                    if (this.idItemDeEstoque != value)
                    {
                        this.idItemDeEstoque = value;
                        // The cache is cleared before notifying, so a handler that reads
                        // ItemDeEstoque sees the item for the new id. Both the ItemDeEstoque and
                        // IdItemDeEstoque names are raised, so listeners on either one refresh.
                        this.itemDeEstoque = null;
                        this.PropertieHasChanged(FichaDeAplicacaoDeInsumosProperties.ItemDeEstoque);
                        this.PropertieHasChanged(FichaDeAplicacaoDeInsumosProperties.IdItemDeEstoque);
                    }
                }
            }

            public int IdLavoura
            {
                get
                {
                    return this.idLavoura;
                }

                set
                {
                    if (this.idLavoura != value)
                    {
                        this.idLavoura = value;
                        this.lavoura = null;
                        this.PropertieHasChanged(FichaDeAplicacaoDeInsumosProperties.Lavoura);
                        this.PropertieHasChanged(FichaDeAplicacaoDeInsumosProperties.IdLavoura);
                    }
                }
            }

            public decimal Dose
            {
                get
                {
                    return this.dose;
                }

                set
                {
                    // decimal.Equals compares numeric value, so changing Dose from 1.0 to 1.00
                    // raises no notification.
                    if (!decimal.Equals(this.dose, value))
                    {
                        this.dose = value;
                        this.PropertieHasChanged(FichaDeAplicacaoDeInsumosProperties.Dose);
                    }
                }
            }

            public decimal Area
            {
                get
                {
                    return this.area;
                }

                set
                {
                    if (!decimal.Equals(this.area, value))
                    {
                        this.area = value;
                        this.PropertieHasChanged(FichaDeAplicacaoDeInsumosProperties.Area);
                    }
                }
            }

            public decimal QuantidadeTotal
            {
                get
                {
                    return this.quantidadeTotal;
                }

                set
                {
                    if (!decimal.Equals(this.quantidadeTotal, value))
                    {
                        this.quantidadeTotal = value;
                        this.PropertieHasChanged(FichaDeAplicacaoDeInsumosProperties.QuantidadeTotal);
                    }
                }
            }

            public decimal ValorTotal
            {
                get
                {
                    return this.valorTotal;
                }

                set
                {
                    if (!decimal.Equals(this.valorTotal, value))
                    {
                        this.valorTotal = value;
                        this.PropertieHasChanged(FichaDeAplicacaoDeInsumosProperties.ValorTotal);
                    }
                }
            }

            public LavouraBO Lavoura
            {
                get
                {
                    if (this.lavoura != null)
                    {
                        return this.lavoura;
                    }

                    // Needs repositorio to be assigned already. The repositorio is also copied to
                    // the loaded LavouraBO so that object can make its own lookups.
                    this.lavoura = this.repositorio.Lavouras.Consulta(this.idLavoura);

                    if (this.lavoura == null)
                    {
                        // A missing lavoura throws instead of returning null, so callers such as
                        // the Historico text in the stock methods fail here with this message.
                        throw new Exception("Lavoura não encontrada!");
                    }

                    this.lavoura.Repositorio = this.repositorio;

                    return this.lavoura;
                }
            }

            public ItemDeEstoqueBO ItemDeEstoque
            {
                get
                {
                    if (this.itemDeEstoque != null)
                    {
                        return this.itemDeEstoque;
                    }

                    this.itemDeEstoque = this.repositorio.ItensDeEstoque.Consulta(this.idItemDeEstoque);

                    if (this.itemDeEstoque == null)
                    {
                        throw new Exception("Item de estoque não encontrado!");
                    }

                    this.itemDeEstoque.Repositorio = this.repositorio;

                    return this.itemDeEstoque;
                }
            }

            /// <summary>
            /// Only the "Id" and "Repositorio" property names are handled; any other change of the
            /// ficha is ignored.
            /// </summary>
            public void FichaChanged(object sender, PropertyChangedEventArgs e)
            {
                switch (e.PropertyName)
                {
                    case "Id":
                        {
                            // When the ficha's Id changes, for example to 42, every subscribed
                            // Aplicacao gets IdFicha 42 and raises its own IdFicha notification
                            // through the setter.
                            this.IdFicha = (sender as FichaDeAplicacaoDeInsumosBO).Id;
                            break;
                        }

                    case "Repositorio":
                        {
                            // Assigns the field directly, so no notification is raised. Lavoura or
                            // ItemDeEstoque objects already cached keep the repositorio they were
                            // given when loaded.
                            this.repositorio = (sender as FichaDeAplicacaoDeInsumosBO).Repositorio;
                            break;
                        }
                }
            }
        }
    }
}
