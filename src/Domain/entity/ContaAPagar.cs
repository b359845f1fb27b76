using DataTransfer.DTO;
using Infra.TypeExtension;
using System;
using System.Collections.Generic;
using System.Data.Linq.Mapping;

namespace Domain.entity
{
    /// <summary>
    /// Representa uma conta a pagar.
    /// </summary>
    [Table]
    public class ContaAPagar : BasicEntity
    {
        /// <summary>
        /// Armazena o valor da propriedade DataVencimento.
        /// </summary>
        private DateTime dataVencimento;

        /// <summary>
        /// Armazena o valor da propriedade DataFluxoDeCaixa.
        /// </summary>
        private DateTime dataFluxoDeCaixa;

        /// <summary>
        /// Armazena o valor da propriedade DataEmissao.
        /// </summary>
        private DateTime? dataEmissao;

        /// <summary>
        /// Armazena o valor da propriedade Id.
        /// </summary>
        private int id;

        /// <summary>
        /// Armazena o valor da propriedade TimeStamp.
        /// </summary>
        private byte[] timeStamp;

        /// <summary>
        /// Armazena o valor da propriedade Tipo.
        /// </summary>
        private string tipo;

        /// <summary>
        /// Armazena o valor da propriedade ValorPrincipal.
        /// </summary>
        private decimal valorPrincipal;

        /// <summary>
        /// Armazena o valor da propriedade ValorDosJurosProvisionados.
        /// </summary>
        private decimal valorDosJurosProvisionados;

        /// <summary>
        /// Armazena o valor da propriedade ValorDosJurosPagos.
        /// </summary>
        private decimal valorDosJurosPagos;

        /// <summary>
        /// Armazena o valor da propriedade ValorDaMulta.
        /// </summary>
        private decimal valorDaMulta;

        /// <summary>
        /// Armazena o valor da propriedade ValorDeOutrosAcrescimos.
        /// </summary>
        private decimal valorDeOutrosAcrescimos;

        /// <summary>
        /// Armazena o valor da propriedade ValorDosDescontos.
        /// </summary>
        private decimal valorDosDescontos;

        /// <summary>
        /// Armazena o valor da propriedade Valor.
        /// </summary>
        private decimal valor;

        /// <summary>
        /// Armazena o valor da propriedade IdEmpresa.
        /// </summary>
        private int idEmpresa;

        /// <summary>
        /// Armazena o valor da propriedade IdFornecedor.
        /// </summary>
        private int idFornecedor;

        /// <summary>
        /// Armazena o valor da propriedade NumeroDocumento.
        /// </summary>
        private string numeroDocumento;

        /// <summary>
        /// Armazena o valor da propriedade NumeroDoPedido.
        /// </summary>
        private string numeroDoPedido;

        /// <summary>
        /// Armazena o valor da propriedade NumeroParcela.
        /// </summary>
        private string numeroParcela;

        /// <summary>
        /// Armazena o valor da propriedade DataLiquidacao.
        /// </summary>
        private DateTime? dataLiquidacao;

        /// <summary>
        /// Armazena o valor da propriedade Observacoes.
        /// </summary>
        private string observacoes;

        /// <summary>
        /// Armazena o valor da propriedade DataPagamento.
        /// </summary>
        private DateTime? dataPagamento;

        /// <summary>
        /// Armazena o valor da propriedade IdContaCorrente.
        /// </summary>
        private int? idContaCorrente;

        /// <summary>
        /// Armazena a forma de pagamento.
        /// </summary>
        private string formaPagamento;

        /// <summary>
        /// Armazena o número do cheque.
        /// </summary>
        private string numeroCheque;

        /// <summary>
        /// Armazena o número do comprovante.
        /// </summary>
        private string numeroComprovante;

        /// <summary>
        /// Armazena o identificador da movimentação financeira.
        /// </summary>
        private int? idMovimentacaoFinanceira;

        /// <summary>
        /// Armazena o identificador do ano agrícola.
        /// </summary>
        private int idAnoAgricola;

        /// <summary>
        /// Armazena a origem do lançamento.
        /// </summary>
        private string origem;

        /// <summary>
        /// Armazena o Id da origem do lançamento.
        /// </summary>
        private int? idOrigem;

        /// <summary>
        /// Armazena o Id da unidade de negócio.
        /// </summary>
        private int? idUnidadeDeNegocio;

        /// <summary>
        /// Armazena o identificador da moeda.
        /// </summary>
        private int idMoeda;

        /// <summary>
        /// Armazena o valor da variação cambial.
        /// </summary>
        private decimal valorDaVariacaoCambial;

        /// <summary>
        /// Armazena a forma de cobrança.
        /// </summary>
        private string formaDeCobranca;

        /// <summary>
        /// Armazena a Tag 1 usada pela integração.
        /// </summary>
        private string tag1;

        /// <summary>
        /// Armazena a Tag 2 usada pela integração.
        /// </summary>
        private string tag2;

        /// <summary>
        /// Guarda o código de barras da guia.
        /// </summary>
        private string codigoDeBarras;

        /// <summary>
        /// Armazena o identificador de contrato de financiamento.
        /// </summary>
        private int? idContratoDeFinanciamento;

        /// <summary>
        /// Armazena o código do tipo de documento (para geração de um arquivo auxiliar no contábil).
        /// </summary>
        private int? codigoDoTipoDeDocumento;

        /// <summary>
        /// Armazena o histórico no LCDPR.
        /// </summary>
        private string historicoLCDPR;

        /// <summary>
        /// Armazena o valor da propriedade DataDoUltimoPagamento.
        /// </summary>
        private DateTime? dataDoUltimoPagamento;

        /// <summary>
        /// Armazena o valor da propriedade NomeDaEmpresa.
        /// </summary>
        private string nomeDaEmpresa;

        /// <summary>
        /// Armazena o valor da coluna IdContaContabilFornecedor.
        /// </summary>
        private int? idContaContabilFornecedor;

        /// <summary>
        /// Armazena o nome do fornecedor.
        /// </summary>
        private string nomeDoFornecedor;

        /// <summary>
        /// Armazena o nome de fantasia do fornecedor.
        /// </summary>
        private string nomeFantasiaDoFornecedor;

        /// <summary>
        /// Armazena a Razão Social e o Nome Fantasia do Fornecedor.
        /// </summary>
        private string razaoSocialENomeFantasiaDoFornecedor;

        /// <summary>
        /// Armazena o valor da propriedade ValorIntegrado.
        /// </summary>
        private decimal valorIntegrado;

        /// <summary>
        /// Armazena o valor da propriedade SaldoAIntegrar.
        /// </summary>
        private decimal saldoAIntegrar;

        /// <summary>
        /// Armazena o valor da propriedade NomeDaUnidadeDeNegocio.
        /// </summary>
        private string nomeDaUnidadeDeNegocio;

        /// <summary>
        /// Armazena o tipo de contabilização.
        /// </summary>
        private string contabilizacao;

        /// <summary>
        /// Armazena o valor da propriedade IdNotaFiscal.
        /// </summary>
        private int idNotaFiscal;

        /// <summary>
        /// Armazena o valor da propriedade ValorNotaFiscal.
        /// </summary>
        private decimal valorNotaFiscal;

        /// <summary>
        /// Armazena o valor da propriedade LancamentoContabil.
        /// </summary>
        private LancamentoContabilDTO lancamentoContabil;

        /// <summary>
        /// Armazena o valor da propriedade LancamentoContabilDaProvisaoDeJuros.
        /// </summary>
        private LancamentoContabilDTO lancamentoContabilDaProvisaoDeJuros;

        /// <summary>
        /// Armazena o valor da propriedade Integracoes.
        /// </summary>
        private List<IntegracaoDeNotaFiscalDeFornecedor> integracoes;

        /// <summary>
        /// Armazena o valor da propriedade Pagamentos.
        /// </summary>
        private List<PagamentoDeTitulo> pagamentos;

        /// <summary>
        /// Armazena o valor da propriedade IdContaDeDebitoDaProvisaoDeJuros.
        /// </summary>
        private int idContaDeDebitoDaProvisaoDeJuros;

        /// <summary>
        /// Armazena o valor da propriedade IdContaDeCreditoDaProvisaoDeJuros.
        /// </summary>
        private int idContaDeCreditoDaProvisaoDeJuros;

        /// <summary>
        /// Armazena o valor da propriedade CodigoDaContaDeDebitoDaProvisaoDeJuros.
        /// </summary>
        private int codigoDaContaDeDebitoDaProvisaoDeJuros;

        /// <summary>
        /// Armazena o valor da propriedade CodigoDaContaDeCreditoDaProvisaoDeJuros.
        /// </summary>
        private int codigoDaContaDeCreditoDaProvisaoDeJuros;

        /// <summary>
        /// Armazena o valor da propriedade NomeDaContaDeDebitoDaProvisaoDeJuros.
        /// </summary>
        private string nomeDaContaDeDebitoDaProvisaoDeJuros;

        /// <summary>
        /// Armazena o valor da propriedade NomeDaContaDeCreditoDaProvisaoDeJuros.
        /// </summary>
        private string nomeDaContaDeCreditoDaProvisaoDeJuros;

        /// <summary>
        /// Armazena o valor da propriedade SaldoDeAdiantamentos.
        /// </summary>
        private decimal saldoDeAdiantamentos;

        /// <summary>
        /// Armazena o valor da propriedade IdNotaDeDebito.
        /// </summary>
        private int? idNotaDeDebito;

        /// <summary>
        /// Armazena o valor da propriedade DescricaoDaNotaDeDebito.
        /// </summary>
        private string descricaoDaNotaDeDebito;

        /// <summary>
        /// Armazena o valor da propriedade FormaDeBaixaDaPrevisao.
        /// </summary>
        private string formaDeBaixaDaPrevisao;

        /// <summary>
        /// Armazena o valor da propriedade IdPrevisaoBase.
        /// </summary>
        private int idPrevisaoBase;

        /// <summary>
        /// Armazena o valor da propriedade NomeDaMoeda.
        /// </summary>
        private string nomeDaMoeda;

        /// <summary>
        /// Armazena o valor da propriedade SimboloDaMoeda.
        /// </summary>
        private string simboloDaMoeda;

        /// <summary>
        /// Armazena o nome da conta contábil do fornecedor.
        /// </summary>
        private string nomeDaContaContabilDoFornecedor;

        /// <summary>
        /// Armazena o valor da propriedade DocumentoEmMoedaEstrangeira.
        /// </summary>
        private DocumentoEmMoedaEstrangeiraDTO documentoEmMoedaEstrangeira;

        /// <summary>
        /// Armazena o valor da propriedade ValorPrincipalEmMoedaEstrangeira.
        /// </summary>
        private decimal? valorPrincipalEmMoedaEstrangeira;

        /// <summary>
        /// Armazena o valor da propriedade ValorOriginalDosJurosEmMoedaEstrangeira.
        /// </summary>
        private decimal? valorOriginalDosJurosEmMoedaEstrangeira;

        /// <summary>
        /// Armazena o valor da propriedade ValorPrincipalEmMoedaEstrangeiraPago.
        /// </summary>
        private decimal valorPrincipalEmMoedaEstrangeiraPago;

        /// <summary>
        /// Armazena o valor da propriedade ValorDosJurosEmMoedaEstrangeiraPago.
        /// </summary>
        private decimal valorDosJurosEmMoedaEstrangeiraPago;

        /// <summary>
        /// Armazena o valor da propriedade ValorPrincipalPago.
        /// </summary>
        private decimal valorPrincipalPago;

        /// <summary>
        /// Armazena o valor da propriedade ValorDaMultaPaga.
        /// </summary>
        private decimal valorDaMultaPaga;

        /// <summary>
        /// Armazena o valor da propriedade ValorDeOutrosAcrescimosPagos.
        /// </summary>
        private decimal valorDeOutrosAcrescimosPagos;

        /// <summary>
        /// Armazena o valor da propriedade ValorDaVariacaoCambialPaga.
        /// </summary>
        private decimal valorDaVariacaoCambialPaga;

        /// <summary>
        /// Armazena o valor da propriedade ValorDosDescontosAplicados.
        /// </summary>
        private decimal valorDosDescontosAplicados;

        /// <summary>
        /// Armazena o valor da propriedade ValorPago.
        /// </summary>
        private decimal valorPago;

        /// <summary>
        /// Armazena o valor da propriedade IdSituacaoDoCambio.
        /// </summary>
        private int idSituacaoDoCambio;

        /// <summary>
        /// Armazena o valor da propriedade EmailNotificacaoPagamento.
        /// </summary>
        private string emailNotificacaoPagamento;

        /// <summary>
        /// Armazena o valor da propriedade NomeDoAnoAgricola.
        /// </summary>
        private string nomeDoAnoAgricola;

        /// <summary>
        /// Armazena as informações de alteracao de vencimento.
        /// </summary>
        private AlteracaoDeVencimentoDTO alteracaoDeVencimento;

        #region Propriedades de Contrato com o Banco Dados

        /// <summary>
        /// Obtém ou define o valor que representa o identificador da tabela.
        /// </summary>
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public override int Id
        {
            // Mapped by LINQ to SQL through [Table] and [Column]. Only members marked [Column] are
            // read from or written to the table. IsDbGenerated means the database produces Id on
            // insert and LINQ to SQL writes it back after submitting. This override keeps its own
            // backing field, separate from the base class's, and never calls the base getter or
            // setter.
            get
            {
                return this.id;
            }

            set
            {
                // Every setter in this class follows the same order: compare, return early when
                // unchanged, store, then raise notices. A no-op assignment therefore never raises
                // PropertyChanged.
                if (this.id.Equals(value))
                {
                    return;
                }

                this.id = value;
                this.PropertyListener(x => x.Id);
            }
        }

        /// <summary>
        /// Obtém ou define o valor do Timestamp.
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
                // TimeStamp is the IsVersion column that LINQ to SQL uses for optimistic
                // concurrency on update. Equals here is the static object.Equals, which compares
                // the arrays by reference.
                if (Equals(this.timeStamp, value))
                {
                    return;
                }

                this.timeStamp = value;
                this.PropertyListener(x => x.TimeStamp);
            }
        }

        /// <summary>
        /// Obtém ou define a propriedade Tipo.
        /// </summary>
        [Column]
        public string Tipo
        {
            get
            {
                return this.tipo;
            }

            set
            {
                // Ordinal comparison, so a change in letter case alone counts as a change.
                if (string.Equals(this.tipo, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.tipo = value;
                // IsPrevisao and IsTitulo are computed from Tipo and have no setters, so their
                // notices must be raised here. Without these lines, bound views keep showing the
                // old flags.
                this.PropertyListener(x => x.IsPrevisao);
                this.PropertyListener(x => x.IsTitulo);
                this.PropertyListener(x => x.Tipo);
            }
        }

        /// <summary>
        /// Obtém ou define a data de vencimento.
        /// </summary>
        [Column]
        public DateTime DataVencimento
        {
            get
            {
                return this.dataVencimento;
            }

            set
            {
                // DateTime.Equals compares ticks only and ignores Kind. The stored side of this
                // comparison is the value already returned by ToUtc.
                if (DateTime.Equals(this.dataVencimento, value))
                {
                    return;
                }

                // The field holds the result of ToUtc, so the getter can return a different value
                // from the one assigned.
                this.dataVencimento = value.ToUtc();
                this.PropertyListener(x => x.DataVencimento);
            }
        }

        /// <summary>
        /// Obtém ou define a DataFluxoDeCaixa.
        /// </summary>
        [Column]
        public DateTime DataFluxoDeCaixa
        {
            get
            {
                return this.dataFluxoDeCaixa;
            }

            set
            {
                if (DateTime.Equals(this.dataFluxoDeCaixa, value))
                {
                    return;
                }

                // Same conversion and comparison as DataVencimento.
                this.dataFluxoDeCaixa = value.ToUtc();
                this.PropertyListener(x => x.DataFluxoDeCaixa);
            }
        }

        /// <summary>
        /// Obtém ou define o valor principal.
        /// </summary>
        [Column]
        public decimal ValorPrincipal
        {
            get
            {
                return this.valorPrincipal;
            }

            set
            {
                if (decimal.Equals(this.valorPrincipal, value))
                {
                    return;
                }

                this.valorPrincipal = value;
                // ValorPrincipal is a term of ValorParaPagamento, which has no setter, so its
                // notice is raised from here.
                this.PropertyListener(x => x.ValorParaPagamento);
                this.PropertyListener(x => x.ValorPrincipal);
            }
        }

        /// <summary>
        /// Obtém ou define o valor dos juros separado por Provisão e Estorno de Juros.
        /// O Valor dos juros é apenas uma provisão de juros e não soma dos totais pagos.
        /// </summary>
        /// <remarks>
        /// O valor dos juros pagos foi separado, pois em caso de alteração do valor de pagamento, os juros devem ser alterados somente quando o título for provisionado e não a cada pagamento, o que é ruim para performance.
        /// Quando o título for pago por completo, o que representa a quitação dos juros, é verificado o total de juros provisionados para ser zerado.
        /// </remarks>
        [Column]
        public decimal ValorDosJurosProvisionados
        {
            get
            {
                return this.valorDosJurosProvisionados;
            }

            set
            {
                // No ValorParaPagamento notice here. That total uses ValorDosJurosPagos, not the
                // provisioned interest.
                if (decimal.Equals(this.valorDosJurosProvisionados, value))
                {
                    return;
                }

                this.valorDosJurosProvisionados = value;
                this.PropertyListener(x => x.ValorDosJurosProvisionados);
            }
        }

        /// <summary>
        /// Obtém ou define o valor dos juros separado por Provisão e Estorno de Juros.
        /// O Valor dos juros pagos representa a soma dos juros pagos ao somar nas movimentações de PagamentoDeTitulo.
        /// A obtenção deste valor é importante para o programa internamente obter o valor dos juros totais.
        /// </summary>
        /// <remarks>
        /// O valor dos juros pagos foi separado, pois em caso de alteração do valor de pagamento, os juros devem ser alterados somente quando o título for provisionado e não a cada pagamento, o que é ruim para performance.
        /// Quando o título for pago por completo, o que representa a quitação dos juros, é verificado o total de juros provisionados para ser zerado.
        /// </remarks>
        [Column]
        public decimal ValorDosJurosPagos
        {
            get
            {
                return this.valorDosJurosPagos;
            }

            set
            {
                if (decimal.Equals(this.valorDosJurosPagos, value))
                {
                    return;
                }

                this.valorDosJurosPagos = value;
                // ValorDosJurosPagos is the interest term inside ValorParaPagamento.
                this.PropertyListener(x => x.ValorParaPagamento);
                this.PropertyListener(x => x.ValorDosJurosPagos);
            }
        }

        /// <summary>
        /// Obtém ou define o valor da multa.
        /// </summary>
        [Column]
        public decimal ValorDaMulta
        {
            get
            {
                return this.valorDaMulta;
            }

            set
            {
                if (decimal.Equals(this.valorDaMulta, value))
                {
                    return;
                }

                this.valorDaMulta = value;
                // The fine is added in ValorParaPagamento.
                this.PropertyListener(x => x.ValorParaPagamento);
                this.PropertyListener(x => x.ValorDaMulta);
            }
        }

        /// <summary>
        /// Obtém ou define o valor de outros acréscimos.
        /// </summary>
        [Column]
        public decimal ValorDeOutrosAcrescimos
        {
            get
            {
                return this.valorDeOutrosAcrescimos;
            }

            set
            {
                if (decimal.Equals(this.valorDeOutrosAcrescimos, value))
                {
                    return;
                }

                this.valorDeOutrosAcrescimos = value;
                // Other additions are added in ValorParaPagamento.
                this.PropertyListener(x => x.ValorParaPagamento);
                this.PropertyListener(x => x.ValorDeOutrosAcrescimos);
            }
        }

        /// <summary>
        /// Obtém ou define o valor dos descontos.
        /// </summary>
        [Column]
        public decimal ValorDosDescontos
        {
            get
            {
                return this.valorDosDescontos;
            }

            set
            {
                if (decimal.Equals(this.valorDosDescontos, value))
                {
                    return;
                }

                this.valorDosDescontos = value;
                // Discounts are subtracted in ValorParaPagamento.
                this.PropertyListener(x => x.ValorParaPagamento);
                this.PropertyListener(x => x.ValorDosDescontos);
            }
        }

        /// <summary>
        /// Obtém ou define o valor do total(Principal + Juros).
        /// </summary>
        [Column]
        public decimal Valor
        {
            get
            {
                return this.valor;
            }

            set
            {
                // Valor is stored as assigned. Changing the principal or the interest does not
                // recompute it.
                if (decimal.Equals(this.valor, value))
                {
                    return;
                }

                this.valor = value;
                // SaldoAPagar is derived from Valor, so its notice is raised together with
                // Valor's.
                this.PropertyListener(x => x.SaldoAPagar);
                this.PropertyListener(x => x.Valor);
            }
        }

        /// <summary>
        /// Obtém ou define o identificador da empresa.
        /// </summary>
        [Column]
        public int IdEmpresa
        {
            get
            {
                return this.idEmpresa;
            }

            set
            {
                if (this.idEmpresa.Equals(value))
                {
                    return;
                }

                this.idEmpresa = value;
                // ChaveEmpresaFornecedor embeds IdEmpresa.
                this.PropertyListener(x => x.ChaveEmpresaFornecedor);
                this.PropertyListener(x => x.IdEmpresa);
            }
        }

        /// <summary>
        /// Obtém ou define o identificador do fornecedor.
        /// </summary>
        [Column]
        public int IdFornecedor
        {
            get
            {
                return this.idFornecedor;
            }

            set
            {
                if (this.idFornecedor.Equals(value))
                {
                    return;
                }

                this.idFornecedor = value;
                // Both NomeECodigoDoFornecedor and ChaveEmpresaFornecedor embed IdFornecedor.
                this.PropertyListener(x => x.NomeECodigoDoFornecedor);
                this.PropertyListener(x => x.ChaveEmpresaFornecedor);
                this.PropertyListener(x => x.IdFornecedor);
            }
        }

        /// <summary>
        /// Obtém ou define o número do documento.
        /// </summary>
        [Column]
        public string NumeroDocumento
        {
            get
            {
                return this.numeroDocumento;
            }

            set
            {
                if (string.Equals(this.numeroDocumento, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.numeroDocumento = value;
                this.PropertyListener(x => x.NumeroDocumento);
            }
        }

        /// <summary>
        /// Obtém ou define o número do pedido.
        /// </summary>
        [Column]
        public string NumeroDoPedido
        {
            get
            {
                return this.numeroDoPedido;
            }

            set
            {
                if (string.Equals(this.numeroDoPedido, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.numeroDoPedido = value;
                this.PropertyListener(x => x.NumeroDoPedido);
            }
        }

        /// <summary>
        /// Obtém ou define o número da parcela.
        /// </summary>
        [Column]
        public string NumeroParcela
        {
            get
            {
                return this.numeroParcela;
            }

            set
            {
                if (string.Equals(this.numeroParcela, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.numeroParcela = value;
                this.PropertyListener(x => x.NumeroParcela);
            }
        }

        /// <summary>
        /// Obtém ou define a data de Liquidacao.
        /// </summary>
        [Column]
        public DateTime? DataLiquidacao
        {
            get
            {
                return this.dataLiquidacao;
            }

            set
            {
                // Nullable equality: two nulls are equal, and null against a value never is.
                // Clearing a date that was set therefore raises a notice.
                if (this.dataLiquidacao == value)
                {
                    return;
                }

                this.dataLiquidacao = value;
                this.PropertyListener(x => x.DataLiquidacao);
            }
        }

        /// <summary>
        /// Obtém ou define as observacoes.
        /// </summary>
        [Column]
        public string Observacoes
        {
            get
            {
                return this.observacoes;
            }

            set
            {
                if (string.Equals(this.observacoes, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.observacoes = value;
                this.PropertyListener(x => x.Observacoes);
            }
        }

        /// <summary>
        /// Obtém ou define a data de pagamento.
        /// </summary>
        [Column(CanBeNull = true)]
        public DateTime? DataPagamento
        {
            get
            {
                return this.dataPagamento;
            }

            set
            {
                if (this.dataPagamento == value)
                {
                    return;
                }

                this.dataPagamento = value;
                this.PropertyListener(x => x.DataPagamento);
            }
        }

        /// <summary>
        /// Obtém ou define o identificador da conta corrente.
        /// </summary>
        [Column]
        public int? IdContaCorrente
        {
            get
            {
                return this.idContaCorrente;
            }

            set
            {
                if (this.idContaCorrente == value)
                {
                    return;
                }

                this.idContaCorrente = value;
                this.PropertyListener(x => x.IdContaCorrente);
            }
        }

        /// <summary>
        /// Preenche ou retorna a forma de pagamento.
        /// </summary>
        [Column]
        public string FormaPagamento
        {
            get
            {
                return this.formaPagamento;
            }

            set
            {
                if (string.Equals(this.formaPagamento, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.formaPagamento = value;
                this.PropertyListener(x => x.FormaPagamento);
            }
        }

        /// <summary>
        /// Preenche ou retorna o número do cheque.
        /// </summary>
        [Column]
        public string NumeroCheque
        {
            get
            {
                return this.numeroCheque;
            }

            set
            {
                if (string.Equals(this.numeroCheque, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.numeroCheque = value;
                this.PropertyListener(x => x.NumeroCheque);
            }
        }

        /// <summary>
        /// Preenche ou retorna o número do comprovante.
        /// </summary>
        [Column]
        public string NumeroComprovante
        {
            get
            {
                return this.numeroComprovante;
            }

            set
            {
                if (string.Equals(this.numeroComprovante, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.numeroComprovante = value;
                this.PropertyListener(x => x.NumeroComprovante);
            }
        }

        /// <summary>
        /// Preenche ou retorna o identificador da movimentação financeira.
        /// </summary>
        [Column]
        public int? IdMovimentacaoFinanceira
        {
            get
            {
                return this.idMovimentacaoFinanceira;
            }

            set
            {
                if (this.idMovimentacaoFinanceira == value)
                {
                    return;
                }

                this.idMovimentacaoFinanceira = value;
                this.PropertyListener(x => x.IdMovimentacaoFinanceira);
            }
        }

        /// <summary>
        /// Obtém ou define a data de emissão.
        /// </summary>
        [Column(CanBeNull = true)]
        public DateTime? DataEmissao
        {
            get
            {
                return this.dataEmissao;
            }

            set
            {
                if (this.dataEmissao == value)
                {
                    return;
                }

                // DataEmissao is converted through ToUtc as well. DataLiquidacao, DataPagamento
                // and DataDoUltimoPagamento are stored exactly as given.
                this.dataEmissao = value.ToUtc();
                this.PropertyListener(x => x.DataEmissao);
            }
        }

        /// <summary>
        /// Obtém ou define o identificador do ano agrícola.
        /// </summary>
        [Column]
        public int IdAnoAgricola
        {
            get
            {
                return this.idAnoAgricola;
            }

            set
            {
                if (this.idAnoAgricola.Equals(value))
                {
                    return;
                }

                this.idAnoAgricola = value;
                this.PropertyListener(x => x.IdAnoAgricola);
            }
        }

        /// <summary>
        /// Obtém ou define a origem do lançamento.
        /// </summary>
        [Column]
        public string Origem
        {
            get
            {
                return this.origem;
            }

            set
            {
                if (string.Equals(this.origem, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.origem = value;
                this.PropertyListener(x => x.Origem);
            }
        }

        /// <summary>
        /// Obtém ou define o identificador da origem do lançamento.
        /// </summary>
        [Column(CanBeNull = true)]
        public int? IdOrigem
        {
            get
            {
                return this.idOrigem;
            }

            set
            {
                if (this.idOrigem == value)
                {
                    return;
                }

                this.idOrigem = value;
                this.PropertyListener(x => x.IdOrigem);
            }
        }

        /// <summary>
        /// Preenche ou retorna o identificador da unidade de negócios.
        /// </summary>
        [Column(CanBeNull = true)]
        public int? IdUnidadeDeNegocio
        {
            get
            {
                return this.idUnidadeDeNegocio;
            }

            set
            {
                if (this.idUnidadeDeNegocio == value)
                {
                    return;
                }

                this.idUnidadeDeNegocio = value;
                this.PropertyListener(x => x.IdUnidadeDeNegocio);
            }
        }

        /// <summary>
        /// Obtém ou define o identificador da moeda do documento.
        /// </summary>
        [Column]
        public int IdMoeda
        {
            get
            {
                return this.idMoeda;
            }

            set
            {
                if (this.idMoeda.Equals(value))
                {
                    return;
                }

                this.idMoeda = value;
                this.PropertyListener(x => x.IdMoeda);
            }
        }

        /// <summary>
        /// Obtém ou define o valor da variação cambial em caso de títulos em moeda estrangeira.
        /// </summary>
        [Column]
        public decimal ValorDaVariacaoCambial
        {
            get
            {
                return this.valorDaVariacaoCambial;
            }

            set
            {
                if (decimal.Equals(this.valorDaVariacaoCambial, value))
                {
                    return;
                }

                // ValorDaVariacaoCambial is not part of ValorParaPagamento, so only its own notice
                // is raised.
                this.valorDaVariacaoCambial = value;
                this.PropertyListener(x => x.ValorDaVariacaoCambial);
            }
        }

        /// <summary>
        /// Obtém ou define a forma de cobrança.
        /// </summary>
        [Column]
        public string FormaDeCobranca
        {
            get
            {
                return this.formaDeCobranca;
            }

            set
            {
                if (string.Equals(this.formaDeCobranca, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.formaDeCobranca = value;
                this.PropertyListener(x => x.FormaDeCobranca);
            }
        }

        /// <summary>
        /// Obtém ou define a Tag 1 usada pela integração;
        /// </summary>
        [Column]
        public string Tag1
        {
            get
            {
                return this.tag1;
            }

            set
            {
                if (string.Equals(this.tag1, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.tag1 = value;
                this.PropertyListener(x => x.Tag1);
            }
        }

        /// <summary>
        /// Obtém ou define a Tag 2 usada pela integração.
        /// </summary>
        [Column]
        public string Tag2
        {
            get
            {
                return this.tag2;
            }

            set
            {
                if (string.Equals(this.tag2, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.tag2 = value;
                this.PropertyListener(x => x.Tag2);
            }
        }

        /// <summary>
        /// Obtém ou define o CodigoDeBarras da guia.
        /// </summary>
        [Column]
        public string CodigoDeBarras
        {
            get
            {
                return this.codigoDeBarras;
            }

            set
            {
                if (string.Equals(this.codigoDeBarras, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.codigoDeBarras = value;
                this.PropertyListener(x => x.CodigoDeBarras);
            }
        }

        /// <summary>
        /// Obtém ou define o Id do contrato.
        /// </summary>
        [Column]
        public int? IdContratoDeFinanciamento
        {
            get
            {
                return this.idContratoDeFinanciamento;
            }

            set
            {
                if (this.idContratoDeFinanciamento == value)
                {
                    return;
                }

                this.idContratoDeFinanciamento = value;
                this.PropertyListener(x => x.IdContratoDeFinanciamento);
            }
        }

        /// <summary>
        /// Obtém ou define o Código do Tipo de Documento (para geração de um arquivo auxiliar no contábil).
        /// </summary>
        [Column(DbType = "smallint")]
        public int? CodigoDoTipoDeDocumento
        {
            get
            {
                return this.codigoDoTipoDeDocumento;
            }

            set
            {
                if (this.codigoDoTipoDeDocumento == value)
                {
                    return;
                }

                // The column is smallint while the property is int?. Values outside -32768..32767
                // do not fit the column.
                this.codigoDoTipoDeDocumento = value;
                this.PropertyListener(x => x.CodigoDoTipoDeDocumento);
            }
        }

        /// <summary>
        /// Obtém ou define o Histórico no LCDPR.
        /// </summary>
        [Column]
        public string HistoricoLCDPR
        {
            get
            {
                return this.historicoLCDPR;
            }

            set
            {
                if (string.Equals(this.historicoLCDPR, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.historicoLCDPR = value;
                this.PropertyListener(x => x.HistoricoLCDPR);
            }
        }
        #endregion

        #region Propriedades Estáticas (Não mapeadas para o Banco) 

        /// <summary>
        /// Obtém o valor para pagamento.
        /// </summary>
        public decimal ValorParaPagamento
        {
            // Members from here down carry no [Column]. The table mapping neither loads nor saves
            // them, so they are not persisted with the row and must be filled by other code.
            get
            {
                // Principal minus discounts plus fine, paid interest and other additions. Example:
                // 1000 − 50 + 20 + 30 + 10 = 1010. Provisioned interest and exchange variation are
                // left out. A discount larger than the rest gives a negative amount, and decimal
                // overflow throws OverflowException.
                return this.ValorPrincipal - this.ValorDosDescontos + this.ValorDaMulta + this.ValorDosJurosPagos + this.ValorDeOutrosAcrescimos;
            }
        }

        /// <summary>
        /// Preenche ou retorna a data do último pagamento.
        /// </summary>
        public DateTime? DataDoUltimoPagamento
        {
            get
            {
                return this.dataDoUltimoPagamento;
            }

            set
            {
                if (this.dataDoUltimoPagamento == value)
                {
                    return;
                }

                this.dataDoUltimoPagamento = value;
                this.PropertyListener(x => x.DataDoUltimoPagamento);
            }
        }

        /// <summary>
        /// Obtém a origem do lançamento.
        /// </summary>
        public string OrigemDoLancamento
        {
            get
            {
                // Constant with no setter, so it never raises PropertyChanged.
                return "ContasAPagar";
            }
        }

        /// <summary>
        /// Preenche ou retorna o nome da Empresa.
        /// </summary>
        public string NomeDaEmpresa
        {
            get
            {
                return this.nomeDaEmpresa;
            }

            set
            {
                if (string.Equals(this.nomeDaEmpresa, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.nomeDaEmpresa = value;
                this.PropertyListener(x => x.NomeDaEmpresa);
            }
        }

        /// <summary>
        /// Preenche ou retorna o valor da coluna IdContaContabilFornecedor.
        /// </summary>
        public int? IdContaContabilFornecedor
        {
            get
            {
                return this.idContaContabilFornecedor;
            }

            set
            {
                if (this.idContaContabilFornecedor == value)
                {
                    return;
                }

                this.idContaContabilFornecedor = value;
                this.PropertyListener(x => x.IdContaContabilFornecedor);
            }
        }

        /// <summary>
        /// Preenche ou retorna o nome do fornecedor.
        /// </summary>
        public string NomeDoFornecedor
        {
            get
            {
                return this.nomeDoFornecedor;
            }

            set
            {
                if (string.Equals(this.nomeDoFornecedor, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.nomeDoFornecedor = value;
                // NomeECodigoDoFornecedor is built from the name, so it is refreshed here too.
                this.PropertyListener(x => x.NomeECodigoDoFornecedor);
                this.PropertyListener(x => x.NomeDoFornecedor);
            }
        }

        /// <summary>
        /// Preenche ou retorna o nome de Fantasia do fornecedor.
        /// </summary>
        public string NomeFantasiaDoFornecedor
        {
            get
            {
                return this.nomeFantasiaDoFornecedor;
            }

            set
            {
                if (string.Equals(this.nomeFantasiaDoFornecedor, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.nomeFantasiaDoFornecedor = value;
                this.PropertyListener(x => x.NomeFantasiaDoFornecedor);
            }
        }

        /// <summary>
        /// Preenche ou retorna a Razão Social e o Nome Fantasia do Fornecedor.
        /// </summary>
        public string RazaoSocialENomeFantasiaDoFornecedor
        {
            get
            {
                return this.razaoSocialENomeFantasiaDoFornecedor;
            }

            set
            {
                if (string.Equals(this.razaoSocialENomeFantasiaDoFornecedor, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.razaoSocialENomeFantasiaDoFornecedor = value;
                this.PropertyListener(x => x.RazaoSocialENomeFantasiaDoFornecedor);
            }
        }

        /// <summary>
        /// Retorna o Nome e o Código do Fornecedor (uso tipicamente para apresentação).
        /// </summary>
        public string NomeECodigoDoFornecedor
        {
            get
            {
                // Empty when the supplier id is 0 or the name is null or empty, so a half-filled
                // record shows nothing instead of a bare id or empty brackets.
                if (this.IdFornecedor == 0 || string.IsNullOrEmpty(this.NomeDoFornecedor))
                {
                    return string.Empty;
                }

                // Example: name "Sementes Sul" and id 42 give "Sementes Sul (42)".
                return string.Format("{0} ({1})", this.NomeDoFornecedor, this.IdFornecedor);
            }
        }

        /// <summary>
        /// Obtém ou define o valor integrado desta conta a pagar (somatório das integrações efetuadas em seus itens).
        /// </summary>
        public decimal ValorIntegrado
        {
            get
            {
                return this.valorIntegrado;
            }

            set
            {
                if (decimal.Equals(this.valorIntegrado, value))
                {
                    return;
                }

                this.valorIntegrado = value;
                this.PropertyListener(x => x.ValorIntegrado);
            }
        }

        /// <summary>
        /// Obtém ou define o valor do saldo a integrar desta conta a pagar (somatório das integrações efetuadas em seus itens).
        /// </summary>
        public decimal SaldoAIntegrar
        {
            get
            {
                return this.saldoAIntegrar;
            }

            set
            {
                if (decimal.Equals(this.saldoAIntegrar, value))
                {
                    return;
                }

                this.saldoAIntegrar = value;
                this.PropertyListener(x => x.SaldoAIntegrar);
            }
        }

        /// <summary>
        /// Obtém ou define o nome da unidade de negócios.
        /// </summary>
        public string NomeDaUnidadeDeNegocio
        {
            get
            {
                return this.nomeDaUnidadeDeNegocio;
            }

            set
            {
                if (string.Equals(this.nomeDaUnidadeDeNegocio, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.nomeDaUnidadeDeNegocio = value;
                this.PropertyListener(x => x.NomeDaUnidadeDeNegocio);
            }
        }

        /// <summary>
        /// Preenche ou retorna o tipo de contabilização.
        /// </summary>
        public string Contabilizacao
        {
            get
            {
                return this.contabilizacao;
            }

            set
            {
                if (string.Equals(this.contabilizacao, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.contabilizacao = value;
                this.PropertyListener(x => x.Contabilizacao);
            }
        }

        /// <summary>
        /// Obtém ou define o identificador da nota fiscal.
        /// </summary>
        public int IdNotaFiscal
        {
            get
            {
                return this.idNotaFiscal;
            }

            set
            {
                if (this.idNotaFiscal.Equals(value))
                {
                    return;
                }

                this.idNotaFiscal = value;
                this.PropertyListener(x => x.IdNotaFiscal);
            }
        }

        /// <summary>
        /// Obtém ou define o valor da nota fiscal.
        /// </summary>
        public decimal ValorNotaFiscal
        {
            get
            {
                return this.valorNotaFiscal;
            }

            set
            {
                if (decimal.Equals(this.valorNotaFiscal, value))
                {
                    return;
                }

                this.valorNotaFiscal = value;
                this.PropertyListener(x => x.ValorNotaFiscal);
            }
        }

        /// <summary>
        /// Obtém ou define o valor da propriedade LancamentoContabil.
        /// </summary>
        public LancamentoContabilDTO LancamentoContabil
        {
            get
            {
                return this.lancamentoContabil;
            }

            set
            {
                // The static Equals returns true for two nulls and false when only one side is
                // null. Otherwise it calls the DTO's own Equals, which is reference equality
                // unless the DTO overrides it.
                if (Equals(this.lancamentoContabil, value))
                {
                    return;
                }

                this.lancamentoContabil = value;
                this.PropertyListener(x => x.LancamentoContabil);
            }
        }

        /// <summary>
        /// Obtém ou define o valor da propriedade LancamentoContabilDaProvisaoDeJuros.
        /// </summary>
        public LancamentoContabilDTO LancamentoContabilDaProvisaoDeJuros
        {
            get
            {
                return this.lancamentoContabilDaProvisaoDeJuros;
            }

            set
            {
                if (Equals(this.lancamentoContabilDaProvisaoDeJuros, value))
                {
                    return;
                }

                this.lancamentoContabilDaProvisaoDeJuros = value;
                this.PropertyListener(x => x.LancamentoContabilDaProvisaoDeJuros);
            }
        }

        /// <summary>
        /// Obtém ou define o valor da propriedade Integracoes.
        /// </summary>
        public List<IntegracaoDeNotaFiscalDeFornecedor> Integracoes
        {
            get
            {
                return this.integracoes;
            }

            set
            {
                // Compares list references only. Adding or removing items in the same list raises
                // nothing; only assigning a different list does.
                if (Equals(this.integracoes, value))
                {
                    return;
                }

                this.integracoes = value;
                this.PropertyListener(x => x.Integracoes);
            }
        }

        /// <summary>
        /// Obtém ou define o valor da propriedade Pagamentos.
        /// </summary>
        public List<PagamentoDeTitulo> Pagamentos
        {
            get
            {
                return this.pagamentos;
            }

            set
            {
                if (Equals(this.pagamentos, value))
                {
                    return;
                }

                this.pagamentos = value;
                this.PropertyListener(x => x.Pagamentos);
            }
        }

        /// <summary>
        /// Obtém ou define o Id da Conta de Débito da Provisão de Juros (Conta Contábil do Fornecedor).
        /// </summary>
        public int IdContaDeDebitoDaProvisaoDeJuros
        {
            get
            {
                return this.idContaDeDebitoDaProvisaoDeJuros;
            }

            set
            {
                if (this.idContaDeDebitoDaProvisaoDeJuros == value)
                {
                    return;
                }

                this.idContaDeDebitoDaProvisaoDeJuros = value;
                this.PropertyListener(x => x.IdContaDeDebitoDaProvisaoDeJuros);
            }
        }

        /// <summary>
        /// Obtém ou define o Identificador da Conta de Crédito da Provisão de Juros (Conta de Despesas Financeiras).
        /// </summary>
        public int IdContaDeCreditoDaProvisaoDeJuros
        {
            get
            {
                return this.idContaDeCreditoDaProvisaoDeJuros;
            }

            set
            {
                if (this.idContaDeCreditoDaProvisaoDeJuros == value)
                {
                    return;
                }

                this.idContaDeCreditoDaProvisaoDeJuros = value;
                this.PropertyListener(x => x.IdContaDeCreditoDaProvisaoDeJuros);
            }
        }

        /// <summary>
        /// Obtém ou define o código da Conta de Débito da Provisão de Juros (Conta Contábil do Fornecedor).
        /// </summary>
        public int CodigoDaContaDeDebitoDaProvisaoDeJuros
        {
            get
            {
                return this.codigoDaContaDeDebitoDaProvisaoDeJuros;
            }

            set
            {
                if (this.codigoDaContaDeDebitoDaProvisaoDeJuros == value)
                {
                    return;
                }

                this.codigoDaContaDeDebitoDaProvisaoDeJuros = value;
                this.PropertyListener(x => x.CodigoDaContaDeDebitoDaProvisaoDeJuros);
            }
        }

        /// <summary>
        /// Obtém ou define o código da Conta de Crédito da Provisão de Juros (Conta de Despesas Financeiras).
        /// </summary>
        public int CodigoDaContaDeCreditoDaProvisaoDeJuros
        {
            get
            {
                return this.codigoDaContaDeCreditoDaProvisaoDeJuros;
            }

            set
            {
                if (this.codigoDaContaDeCreditoDaProvisaoDeJuros == value)
                {
                    return;
                }

                this.codigoDaContaDeCreditoDaProvisaoDeJuros = value;
                this.PropertyListener(x => x.CodigoDaContaDeCreditoDaProvisaoDeJuros);
            }
        }

        /// <summary>
        /// Obtém ou define o nome da Conta de Débito da Provisão de Juros (Conta Contábil do Fornecedor).
        /// </summary>
        public string NomeDaContaDeDebitoDaProvisaoDeJuros
        {
            get
            {
                return this.nomeDaContaDeDebitoDaProvisaoDeJuros;
            }

            set
            {
                if (string.Equals(this.nomeDaContaDeDebitoDaProvisaoDeJuros, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.nomeDaContaDeDebitoDaProvisaoDeJuros = value;
                this.PropertyListener(x => x.NomeDaContaDeDebitoDaProvisaoDeJuros);
            }
        }

        /// <summary>
        /// Obtém ou define o nome da Conta de Crédito da Provisão de Juros (Conta de Despesas Financeiras).
        /// </summary>
        public string NomeDaContaDeCreditoDaProvisaoDeJuros
        {
            get
            {
                return this.nomeDaContaDeCreditoDaProvisaoDeJuros;
            }

            set
            {
                if (string.Equals(this.nomeDaContaDeCreditoDaProvisaoDeJuros, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.nomeDaContaDeCreditoDaProvisaoDeJuros = value;
                this.PropertyListener(x => x.NomeDaContaDeCreditoDaProvisaoDeJuros);
            }
        }

        /// <summary>
        /// Obtem ou define o saldo de adiantamentos deste fornecedor.
        /// </summary>
        public decimal SaldoDeAdiantamentos
        {
            get
            {
                return this.saldoDeAdiantamentos;
            }

            set
            {
                if (decimal.Equals(this.saldoDeAdiantamentos, value))
                {
                    return;
                }

                this.saldoDeAdiantamentos = value;
                this.PropertyListener(x => x.SaldoDeAdiantamentos);
            }
        }

        /// <summary>
        /// Retorna a chave Empresa + Fornecedor (todas chaves de banco).
        /// </summary>
        public string ChaveEmpresaFornecedor
        {
            get
            {
                // Pads IdEmpresa to at least 4 digits and IdFornecedor to at least 6. Example: 7
                // and 123 give "0007000123". The formats set a minimum width only, so larger ids
                // make a longer key and negative ids keep their minus sign.
                var chaveEmpresa = IdEmpresa.ToString("0000");
                var chaveFornecedor = IdFornecedor.ToString("000000");

                return chaveEmpresa + chaveFornecedor;
            }
        }

        /// <summary>
        /// Preenche ou retorna o Id da nota de debito.
        /// </summary>
        public int? IdNotaDeDebito
        {
            get
            {
                return this.idNotaDeDebito;
            }

            set
            {
                if (this.idNotaDeDebito == value)
                {
                    return;
                }

                this.idNotaDeDebito = value;
                this.PropertyListener(x => x.IdNotaDeDebito);
            }
        }

        /// <summary>
        /// Preenche ou retorna a descrição da nota de debito.
        /// </summary>
        public string DescricaoDaNotaDeDebito
        {
            get
            {
                return this.descricaoDaNotaDeDebito;
            }

            set
            {
                if (string.Equals(this.descricaoDaNotaDeDebito, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.descricaoDaNotaDeDebito = value;
                this.PropertyListener(x => x.DescricaoDaNotaDeDebito);
            }
        }

        /// <summary>
        /// Preenche ou retorna a cobrança da forma de baixa da previsão.
        /// </summary>
        public string FormaDeBaixaDaPrevisao
        {
            get
            {
                return this.formaDeBaixaDaPrevisao;
            }

            set
            {
                if (string.Equals(this.formaDeBaixaDaPrevisao, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.formaDeBaixaDaPrevisao = value;
                this.PropertyListener(x => x.FormaDeBaixaDaPrevisao);
            }
        }

        /// <summary>
        /// Preenche ou retorna id da previsão base.
        /// </summary>
        public int IdPrevisaoBase
        {
            get
            {
                return this.idPrevisaoBase;
            }

            set
            {
                if (this.idPrevisaoBase == value)
                {
                    return;
                }

                this.idPrevisaoBase = value;
                this.PropertyListener(x => x.IdPrevisaoBase);
            }
        }

        /// <summary>
        /// Preenche ou retorna o nome da moeda.
        /// </summary>
        public string NomeDaMoeda
        {
            get
            {
                return this.nomeDaMoeda;
            }

            set
            {
                if (string.Equals(this.nomeDaMoeda, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.nomeDaMoeda = value;
                this.PropertyListener(x => x.NomeDaMoeda);
            }
        }

        /// <summary>
        /// Preenche ou retorna o símbolo da moeda.
        /// </summary>
        public string SimboloDaMoeda
        {
            get
            {
                return this.simboloDaMoeda;
            }

            set
            {
                if (string.Equals(this.simboloDaMoeda, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.simboloDaMoeda = value;
                this.PropertyListener(x => x.SimboloDaMoeda);
            }
        }

        /// <summary>
        /// Preenche ou retorna o nome da conta contábil do fornecedor.
        /// </summary>
        public string NomeDaContaContabilDoFornecedor
        {
            get
            {
                return this.nomeDaContaContabilDoFornecedor;
            }

            set
            {
                if (string.Equals(this.nomeDaContaContabilDoFornecedor, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.nomeDaContaContabilDoFornecedor = value;
                this.PropertyListener(x => x.NomeDaContaContabilDoFornecedor);
            }
        }

        /// <summary>
        /// Obtém ou define o valor da propriedade DocumentoEmMoedaEstrangeira.
        /// </summary>
        public DocumentoEmMoedaEstrangeiraDTO DocumentoEmMoedaEstrangeira
        {
            get
            {
                return this.documentoEmMoedaEstrangeira;
            }

            set
            {
                if (Equals(this.documentoEmMoedaEstrangeira, value))
                {
                    return;
                }

                this.documentoEmMoedaEstrangeira = value;
                this.PropertyListener(x => x.DocumentoEmMoedaEstrangeira);
            }
        }

        /// <summary>
        /// Obtém ou define o valor principal em Moeda Estrangeira.
        /// </summary>
        public decimal? ValorPrincipalEmMoedaEstrangeira
        {
            get
            {
                return this.valorPrincipalEmMoedaEstrangeira;
            }

            set
            {
                if (this.valorPrincipalEmMoedaEstrangeira == value)
                {
                    return;
                }

                this.valorPrincipalEmMoedaEstrangeira = value;
                // ValorTotalEmMoedaEstrangeira always adds the principal, so its notice is raised
                // here.
                this.PropertyListener(x => x.ValorTotalEmMoedaEstrangeira);
                this.PropertyListener(x => x.ValorPrincipalEmMoedaEstrangeira);
            }
        }

        /// <summary>
        /// Obtém ou define o valor dos juros em moeda estrangeira por Provisão e Estorno de Juros.
        /// </summary>
        public decimal? ValorOriginalDosJurosEmMoedaEstrangeira
        {
            get
            {
                return this.valorOriginalDosJurosEmMoedaEstrangeira;
            }

            set
            {
                if (this.valorOriginalDosJurosEmMoedaEstrangeira == value)
                {
                    return;
                }

                this.valorOriginalDosJurosEmMoedaEstrangeira = value;
                // The original interest counts in the total only while no foreign-currency
                // interest has been paid, but the notice is raised either way.
                this.PropertyListener(x => x.ValorTotalEmMoedaEstrangeira);
                this.PropertyListener(x => x.ValorOriginalDosJurosEmMoedaEstrangeira);
            }
        }

        /// <summary>
        /// Obtém o valor total em Moeda Estrangeira.
        /// </summary>
        public decimal? ValorTotalEmMoedaEstrangeira
        {
            get
            {
                // Once any foreign-currency interest has been paid, the paid amount replaces the
                // original interest in the total. Example: principal 500 and original interest 40
                // give 540 with nothing paid, and 525 once 25 has been paid. A null principal or
                // null interest counts as zero, so the result is never null despite the nullable
                // type.
                if (this.ValorDosJurosEmMoedaEstrangeiraPago > 0m)
                {
                    return this.ValorPrincipalEmMoedaEstrangeira.GetValueOrDefault() + this.ValorDosJurosEmMoedaEstrangeiraPago;
                }

                return this.ValorPrincipalEmMoedaEstrangeira.GetValueOrDefault() + this.ValorOriginalDosJurosEmMoedaEstrangeira.GetValueOrDefault();
            }
        }

        /// <summary>
        /// Obtém ou define o valor principal pago em Moeda Estrangeira.
        /// </summary>
        public decimal ValorPrincipalEmMoedaEstrangeiraPago
        {
            get
            {
                return this.valorPrincipalEmMoedaEstrangeiraPago;
            }

            set
            {
                if (decimal.Equals(this.valorPrincipalEmMoedaEstrangeiraPago, value))
                {
                    return;
                }

                this.valorPrincipalEmMoedaEstrangeiraPago = value;
                this.PropertyListener(x => x.ValorPrincipalEmMoedaEstrangeiraPago);
            }
        }

        /// <summary>
        /// Obtém ou define o valor dos juros pagos em moeda estrangeira.
        /// </summary>
        public decimal ValorDosJurosEmMoedaEstrangeiraPago
        {
            get
            {
                return this.valorDosJurosEmMoedaEstrangeiraPago;
            }

            set
            {
                if (decimal.Equals(this.valorDosJurosEmMoedaEstrangeiraPago, value))
                {
                    return;
                }

                this.valorDosJurosEmMoedaEstrangeiraPago = value;
                // Crossing zero here switches which interest figure ValorTotalEmMoedaEstrangeira
                // uses.
                this.PropertyListener(x => x.ValorTotalEmMoedaEstrangeira);
                this.PropertyListener(x => x.ValorDosJurosEmMoedaEstrangeiraPago);
            }
        }

        /// <summary>
        /// Obtém ou define o valor principal pago.
        /// </summary>
        public decimal ValorPrincipalPago
        {
            get
            {
                return this.valorPrincipalPago;
            }

            set
            {
                if (decimal.Equals(this.valorPrincipalPago, value))
                {
                    return;
                }

                // The paid breakdown values feed no derived property, so each raises only its own
                // notice. SaldoAPagar moves only through ValorPago.
                this.valorPrincipalPago = value;
                this.PropertyListener(x => x.ValorPrincipalPago);
            }
        }

        /// <summary>
        /// Obtém ou define o valor da multa paga.
        /// </summary>
        public decimal ValorDaMultaPaga
        {
            get
            {
                return this.valorDaMultaPaga;
            }

            set
            {
                if (decimal.Equals(this.valorDaMultaPaga, value))
                {
                    return;
                }

                this.valorDaMultaPaga = value;
                this.PropertyListener(x => x.ValorDaMultaPaga);
            }
        }

        /// <summary>
        /// Obtém ou define o valor de outros acréscimos pagos.
        /// </summary>
        public decimal ValorDeOutrosAcrescimosPagos
        {
            get
            {
                return this.valorDeOutrosAcrescimosPagos;
            }

            set
            {
                if (decimal.Equals(this.valorDeOutrosAcrescimosPagos, value))
                {
                    return;
                }

                this.valorDeOutrosAcrescimosPagos = value;
                this.PropertyListener(x => x.ValorDeOutrosAcrescimosPagos);
            }
        }

        /// <summary>
        /// Obtém ou define o valor da variação cambial paga.
        /// </summary>
        public decimal ValorDaVariacaoCambialPaga
        {
            get
            {
                return this.valorDaVariacaoCambialPaga;
            }

            set
            {
                if (decimal.Equals(this.valorDaVariacaoCambialPaga, value))
                {
                    return;
                }

                this.valorDaVariacaoCambialPaga = value;
                this.PropertyListener(x => x.ValorDaVariacaoCambialPaga);
            }
        }

        /// <summary>
        /// Obtém ou define o valor dos descontos aplicados.
        /// </summary>
        public decimal ValorDosDescontosAplicados
        {
            get
            {
                return this.valorDosDescontosAplicados;
            }

            set
            {
                if (decimal.Equals(this.valorDosDescontosAplicados, value))
                {
                    return;
                }

                this.valorDosDescontosAplicados = value;
                this.PropertyListener(x => x.ValorDosDescontosAplicados);
            }
        }

        /// <summary>
        /// Obtém ou define o valor total pago.
        /// </summary>
        public decimal ValorPago
        {
            get
            {
                return this.valorPago;
            }

            set
            {
                if (decimal.Equals(this.valorPago, value))
                {
                    return;
                }

                this.valorPago = value;
                // SaldoAPagar is derived from ValorPago.
                this.PropertyListener(x => x.SaldoAPagar);
                this.PropertyListener(x => x.ValorPago);
            }
        }

        /// <summary>
        /// Obtém o saldo a pagar deste objeto.
        /// </summary>
        public decimal SaldoAPagar
        {
            get
            {
                // Example: Valor 1000 and ValorPago 400 give 600. Both operands are plain stored
                // values, and paying more than Valor gives a negative balance.
                return (this.Valor - this.ValorPago);
            }
        }

        /// <summary>
        /// Obtém ou define o identificador da situação do câmbio.
        /// </summary>
        public int IdSituacaoDoCambio
        {
            get
            {
                return this.idSituacaoDoCambio;
            }

            set
            {
                if (this.idSituacaoDoCambio.Equals(value))
                {
                    return;
                }

                this.idSituacaoDoCambio = value;
                this.PropertyListener(x => x.IdSituacaoDoCambio);
            }
        }

        /// <summary>
        /// Obtém ou define o e-mail de notificação de pagamento.
        /// </summary>
        public string EmailNotificacaoPagamento
        {
            get
            {
                return this.emailNotificacaoPagamento;
            }

            set
            {
                if (string.Equals(this.emailNotificacaoPagamento, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.emailNotificacaoPagamento = value;
                this.PropertyListener(x => x.EmailNotificacaoPagamento);
            }
        }

        /// <summary>
        /// Define ou obtém o nome do ano agricola.
        /// </summary>
        public string NomeDoAnoAgricola
        {
            get
            {
                return this.nomeDoAnoAgricola;
            }

            set
            {
                if (string.Equals(this.nomeDoAnoAgricola, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.nomeDoAnoAgricola = value;
                this.PropertyListener(x => x.NomeDoAnoAgricola);
            }
        }

        /// <summary>
        /// Obtém ou define as informações de alteração de vencimento.
        /// </summary>
        public AlteracaoDeVencimentoDTO AlteracaoDeVencimento
        {
            get
            {
                return this.alteracaoDeVencimento;
            }

            set
            {
                if (Equals(this.alteracaoDeVencimento, value))
                {
                    return;
                }

                this.alteracaoDeVencimento = value;
                this.PropertyListener(x => x.AlteracaoDeVencimento);
            }
        }

        /// <summary>
        /// Obtém o valor indicando se o registro é previsão.
        /// </summary>
        public bool IsPrevisao
        {
            get
            {
                // Ordinal, case-sensitive comparison, so "previsao" or a null Tipo gives false.
                // Both this flag and IsTitulo are false for any Tipo other than these two exact
                // strings.
                return this.Tipo == "Previsao";
            }
        }

        /// <summary>
        /// Obtém o valor indicando se o registro é título.
        /// </summary>
        public bool IsTitulo
        {
            get
            {
                return this.Tipo == "Titulo";
            }
        }
        #endregion
    }
}
