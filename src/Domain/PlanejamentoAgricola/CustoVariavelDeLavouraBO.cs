/*
 * Holds one variable-cost row for a crop area's budget: version, crop area, accounting account, an
 * optional stock item or service, usage coefficient, number of applications, purchase price and
 * two derived costs. Each setter compares the new value with the stored one. Only on a change does
 * it store the value and report its column through InformaModificacao, inherited from BasicBO, so
 * assigning an equal value leaves no trace. Atualiza fills every property declared here except
 * IdServico from an item DTO and a column DTO. It derives both costs from the coefficient, the
 * column price and the item's area.
 */
using System;
using static DataTransfer.DTO.CustosVariaveisDTO;
using Infra;

namespace Domain.PlanejamentoAgricola
{
    /// <summary>
    /// Sempre que acrescentar um novo campo acrescentar também no método Atualiza[nomeDaClasse] e nos métodos ConstráiBO,
    /// ConstróiDTO e ConstróiDTO específico nos mappers.
    /// </summary>
    public class CustoVariavelDeLavouraBO : BasicBO
    {
        private int idVersao; ///NOT NULL
        public int IdVersao
        {
            get
            {
                return idVersao;
            }
            set
            {
                if (idVersao != value)
                {
                    idVersao = value;
                    InformaModificacao(Coluna.IdVersao);
                }
            }
        }

        private int idLavoura; ///NOT NULL
        public int IdLavoura
        {
            get
            {
                return idLavoura;
            }
            set
            {
                if (idLavoura != value)
                {
                    idLavoura = value;
                    InformaModificacao(Coluna.IdLavoura);
                }
            }
        }

        private int idContaContabil; ///NOT NULL
        public int IdContaContabil
        {
            get
            {
                return idContaContabil;
            }
            set
            {
                if (idContaContabil != value)
                {
                    idContaContabil = value;
                    InformaModificacao(Coluna.IdContaContabil);
                }
            }
        }

        private int? idItemDeEstoque; ///NULL
        public int? IdItemDeEstoque
        {
            get
            {
                return idItemDeEstoque;
            }
            set
            {
                // Equals(object, object) treats two nulls as equal, so setting null again reports
                // nothing, while null to 5 or 5 to null is reported.
                if (!Equals(idItemDeEstoque, value))
                {
                    idItemDeEstoque = value;
                    InformaModificacao(Coluna.IdItemDeEstoque);
                }
            }
        }

        private int? idServico; ///NULL
        public int? IdServico
        {
            get
            {
                return idServico;
            }
            set
            {
                if (!Equals(idServico, value))
                {
                    idServico = value;
                    InformaModificacao(Coluna.IdServico);
                }
            }
        }

        private decimal coeficienteDeUso; ///NOT NULL
        public decimal CoeficienteDeUso
        {
            get
            {
                return coeficienteDeUso;
            }
            set
            {
                // Boxed decimals compare by numeric value, so 1.0m and 1.00m count as equal: the
                // setter then keeps the old scale and reports nothing.
                if (!Equals(coeficienteDeUso, value))
                {
                    coeficienteDeUso = value;
                    InformaModificacao(Coluna.CoeficienteDeUso);
                }
            }
        }

        private int numeroDeAplicacoes; ///NOT NULL
        public int NumeroDeAplicacoes
        {
            get
            {
                return numeroDeAplicacoes;
            }
            set
            {
                if (numeroDeAplicacoes != value)
                {
                    numeroDeAplicacoes = value;
                    InformaModificacao(Coluna.NumeroDeAplicacoes);
                }
            }
        }

        private decimal precoDeCompra; ///NOT NULL
        public decimal PrecoDeCompra
        {
            get
            {
                return precoDeCompra;
            }
            set
            {
                if (!Equals(precoDeCompra, value))
                {
                    precoDeCompra = value;
                    InformaModificacao(Coluna.PrecoDeCompra);
                }
            }
        }

        private decimal custoPorUnidadeDeArea; ///NOT NULL
        public decimal CustoPorUnidadeDeArea
        {
            get
            {
                return custoPorUnidadeDeArea;
            }
            set
            {
                if (!Equals(custoPorUnidadeDeArea, value))
                {
                    custoPorUnidadeDeArea = value;
                    InformaModificacao(Coluna.CustoPorUnidadeDeArea);
                }
            }
        }

        private decimal custoVariavelTotal; ///NOT NULL
        public decimal CustoVariavelTotal
        {
            get
            {
                return custoVariavelTotal;
            }
            set
            {
                if (!Equals(custoVariavelTotal, value))
                {
                    custoVariavelTotal = value;
                    InformaModificacao(Coluna.CustoVariavelTotal);
                }
            }
        }

        /// <summary>
        /// Every assignment goes through the setters, so only properties whose value really changes
        /// are reported, and a repeated call with the same input reports nothing.
        /// </summary>
        public void Atualiza(ItemDTO itemDTO, ColunaDTO colunaDTO, decimal coeficienteDeUso, int idContaContabil, int idVersao)
        {
            CoeficienteDeUso = coeficienteDeUso;
            // Decimal.Round without a mode uses banker's rounding (MidpointRounding.ToEven):
            // coefficient 0.5 at price 2.25 gives 1.125, stored as 1.12.
            CustoPorUnidadeDeArea = Decimal.Round(coeficienteDeUso * colunaDTO.Preco, 2);
            // The total is rounded once from the full product, not built from the rounded unit
            // cost: 0.5, 2.25 and area 100 give 112.5, stored as 112.50, while 1.12 × 100 would be
            // 112. A product beyond decimal's range throws OverflowException, leaving the
            // coefficient and unit cost already updated.
            CustoVariavelTotal = Decimal.Round(coeficienteDeUso * colunaDTO.Preco * itemDTO.AreaDaLavoura, 2);
            IdContaContabil = idContaContabil;
            // The column's stock item id is taken as is, null included; IdServico is left
            // untouched.
            IdItemDeEstoque = colunaDTO.IdItemDeEstoque;
            IdLavoura = itemDTO.IdLavoura;
            IdVersao = idVersao;
            // The count is fixed at 1 whatever it held before, and the total above has no factor
            // for it.
            NumeroDeAplicacoes = 1;
            PrecoDeCompra = colunaDTO.Preco;
        }
    }
}
