using System;
using System.Collections.Generic;
using System.Linq;
using Domain.Estoques;
using Domain.ContabilidadeGerencial;

namespace Domain.Vendas
{
    public partial class NotaFiscalDeSaidaBO : BasicBO
    {
        public LancamentoContabilBO ContabilizaEntradas()
        {
            var lancamento = new LancamentoContabilBO
            {
                DataReferencia = DataDeSaida.Date,
                Historico = "NF " + NumeroNotaFiscal + "/" + SerieNotaFiscal.Trim() + " " + NaturezaDeOperacao.Descricao.Trim() + " DE " + Cliente.Nome.Trim() ,
                IdAnoAgricola = IdAnoAgricola.Value,
                IdEmpresa = IdEmpresa,
                IdOrigem = Id,
                Origem = "Nota Fiscal de Saída",
                Repositorio = repositorio
            };

            foreach(var item in Itens)
            {
                if (item.CodificacaoDoDebito == null || item.CodificacaoDoDebito.IdContaContabil == 0)
                {
                    throw new Exception("Conta de débito não informada para o item " + item.Especificacoes + "!");
                }
                var partidaASerUsada = lancamento.Debitos.FirstOrDefault(c => c.IdContaContabil == item.CodificacaoDoDebito.IdContaContabil && c.IdUnidadeDeNegocios == item.CodificacaoDoDebito.IdUnidadeDeNegocio);

                if (partidaASerUsada == null)
                {
                    partidaASerUsada = new LancamentoContabilBO.Partida
                    {
                        IdContaContabil = item.CodificacaoDoDebito.IdContaContabil,
                        IdCentroDeCustos = item.CodificacaoDoDebito.IdCentroDeCusto,
                        IdImovelRural = item.IdImovelRural,
                        IdUnidadeDeNegocios = item.CodificacaoDoDebito.IdUnidadeDeNegocio,
                        IdVinculo = item.IdContratoDeServicos,
                        TipoDeVinculo = item.IdContratoDeServicos.HasValue ? "Contrato de serviços" : null,
                        ValorDebito = 0
                    };

                    lancamento.AdicionaPartida(partidaASerUsada);
                }
                
                partidaASerUsada.ValorDebito += item.ValorLiquido;
            }

            if (Cliente.IdContaCliente == null)
            {
                throw new Exception("Cliente não possui uma conta contábil vinculada!");
            }

            var partidaCredito = new LancamentoContabilBO.Partida
            {
                IdContaContabil = Cliente.IdContaCliente.Value,
                IdClienteFornecedor = IdCliente,
                ValorCredito = ValorLiquido
            };

            lancamento.AdicionaPartida(partidaCredito);

            List<ImpostoBO> impostos = repositorio.ParametrosDeSistema.ValorDeParametroAsBool("CONTABILIZAR_IMPOSTOS_NF_SAIDA") ?  repositorio.Impostos.ListaImpostos(this.IdEmpresa) : null;

            if (impostos != null)
            {
                foreach (var item in Itens)
                {
                    if (item.ValorIcms != 0)
                    {
                        lancamento.AdicionaPartida(geraCreditoDeImposto(impostos, "ICMS", item.ValorIcms, item.CodificacaoDoDebito.IdUnidadeDeNegocio.Value ));
                    }
                    if (item.ValorIcmsSt != 0)
                    {
                        lancamento.AdicionaPartida(geraCreditoDeImposto(impostos, "ICMS", item.ValorIcmsSt, item.CodificacaoDoDebito.IdUnidadeDeNegocio.Value ));
                    }
                    if (item.ValorIpi != 0)
                    {
                        lancamento.AdicionaPartida(geraCreditoDeImposto(impostos, "IPI", item.ValorIpi, item.CodificacaoDoDebito.IdUnidadeDeNegocio.Value));
                    }
                    if (item.ValorPis != 0)
                    {
                        lancamento.AdicionaPartida(geraCreditoDeImposto(impostos, "PIS", item.ValorPis,item.CodificacaoDoDebito.IdUnidadeDeNegocio.Value));
                    }
                    if (item.ValorPisSt != 0)
                    {
                        lancamento.AdicionaPartida(geraCreditoDeImposto(impostos, "PIS ST", item.ValorPisSt, item.CodificacaoDoDebito.IdUnidadeDeNegocio.Value));
                    }
                    if (item.ValorCofins != 0)
                    {
                        lancamento.AdicionaPartida(geraCreditoDeImposto(impostos, "COFINS", item.ValorCofins, item.CodificacaoDoDebito.IdUnidadeDeNegocio.Value));
                    }
                    if (item.ValorCofinsSt != 0)
                    {
                        lancamento.AdicionaPartida(geraCreditoDeImposto(impostos, "COFINS ST", item.ValorCofinsSt, item.CodificacaoDoDebito.IdUnidadeDeNegocio.Value));
                    }
                }
            }
            lancamento.Valor = lancamento.Debitos.Sum(d => d.ValorDebito.Value);
               lancamento.Valida();

            return lancamento;
        }

        private LancamentoContabilBO.Partida geraProvisaoDeImposto(IEnumerable<ImpostoBO> impostos, string nomeDoImposto, decimal valorDoImposto)
        {
            var imposto = impostos.Where(i => i.Nome == nomeDoImposto).FirstOrDefault();

            if (imposto == null)
            {
                throw new Exception("Imposto " + nomeDoImposto + " não encontrado!");
            }
            if (!imposto.IdContaContabilCredito.HasValue)
            {
                throw new Exception("Conta contábil para crédito da provisão não parametrizada no cadastro do imposto " + nomeDoImposto + "!");
            }

            var partida = new LancamentoContabilBO.Partida
            {
                IdContaContabil = imposto.IdContaContabilCredito.Value,
                ValorCredito = valorDoImposto
            };

            return partida;
        }


        private LancamentoContabilBO.Partida geraDebitoDeImposto(IEnumerable<ImpostoBO> impostos, string nomeDoImposto, decimal valorDoImposto, int idUnidadeDeNegocio)
        {
            var imposto = impostos.FirstOrDefault(i => i.Nome == nomeDoImposto);

            if (imposto == null)
            {
                throw new Exception("Imposto " + nomeDoImposto + " não encontrado!");
            }
            if (!imposto.IdContaContabilDebito.HasValue)
            {
                throw new Exception("Conta contábil para débito não parametrizada no cadastro do imposto " + nomeDoImposto + "!");
            }

            var partida = new LancamentoContabilBO.Partida
            {
                IdContaContabil = imposto.IdContaContabilDebito.Value,
                IdUnidadeDeNegocios = idUnidadeDeNegocio,
                ValorDebito = valorDoImposto
            };

            return partida;
        }

        private LancamentoContabilBO.Partida geraCreditoDeImposto(IEnumerable<ImpostoBO> impostos, string nomeDoImposto, decimal valorDoImposto, int idUnidadeDeNegocio)
        {
            var imposto = impostos.FirstOrDefault(i => i.Nome == nomeDoImposto);

            if (imposto == null)
            {
                throw new Exception("Imposto " + nomeDoImposto + " não encontrado!");
            }
            if (!imposto.IdContaContabilDebito.HasValue)
            {
                throw new Exception("Conta contábil para crédito não parametrizada no cadastro do imposto " + nomeDoImposto + "!");
            }

            var partida = new LancamentoContabilBO.Partida
            {
                IdContaContabil = imposto.IdContaContabilDebito.Value,
                IdUnidadeDeNegocios = idUnidadeDeNegocio,
                ValorCredito = valorDoImposto
            };

            return partida;
        }


        public List<Item> Itens { get; } = new List<Item>();

        public List<Duplicata> Duplicatas { get; } = new List<Duplicata>();
        public List<Volume> Volumes { get; } = new List<Volume>();

        public List<Evento> Eventos { get; } = new List<Evento>();

        public List<NotaReferenciada> NotasReferenciadas { get;} = new List<NotaReferenciada>();

        public List<int> IdsFaturas { get; } = new List<int>();

        public List<RetencaoBO> Retencoes { get; } = new List<RetencaoBO>();

        private int obtemIdContaDeDebitoDaOperacao()
        {
            var regra = NaturezaDeOperacao.RegrasDeContabilizacao.FirstOrDefault();

            if (regra != null && regra.IdContaDebitoDoValorDaOperacao.HasValue)
            {
                return regra.IdContaDebitoDoValorDaOperacao.Value;
            }
            if (!Cliente.IdContaCliente.HasValue)
            {
                throw new Exception("Cliente não possui uma conta contábil vinculada!");
            }
            return Cliente.IdContaCliente.Value;
        }


        public partial class Item : BasicBO
        {
            private Int32? idItem;
            private Int32? idContratoDeVendaDeGraos;
            private Int32? idUnidadeDeMedida;
            private Int32? idLocalDeArmazenagem;
            private Int32? idLote;

            private ItemDeEstoqueBO itemDeEstoque;
            private ContratoDeVendaDeGraosBO contratoDeVendaDeGraos;
            private UnidadeDeMedidaBO unidadeDeMedida;
            private LocalDeArmazenagemBO localDeArmazenagem;
            private ConfirmacaoDeEntregaBO.Item itemDeConfirmacaoDeEntrega;
            private LoteDeEstoqueBO lote;

            private int idNota;

            private Int32? idOpcional1;
            private Int32? idOpcional2;
            private string texto1;
            private string texto2;
            private decimal valor1;
            private decimal valor2;
            private decimal valor3;
            private decimal valor4;
            private decimal valor5;
            private decimal valor6;
            private decimal valor7;
            private decimal valor8;
            private decimal valor9;
            private decimal valor10;
            private decimal valor11;
            private decimal valor12;
            private decimal valor13;
            private decimal valor14;
            private decimal valor15;
            private decimal valor16;
            private decimal valor17;
            private decimal valor18;
            private Int32? idOpcional3;
            private string texto3;
            private string texto4;
            private string texto5;
            private string texto6;
            private string texto7;
            private string texto8;
            private decimal valor19;
            private decimal valor20;
            private decimal valor21;
            private decimal valor22;
            private decimal valor23;
            private decimal valor24;
            private decimal valor25;
            private decimal valor26;
            private decimal valor27;
            private decimal valor28;
            private decimal valor29;
            private decimal valor30;
            private decimal valor31;
            private decimal valor32;
            private decimal valor33;
            private decimal valor34;
            private decimal valor35;
            private string cstIcms;
            private decimal valorTotal;
            private string refCliente;
            private Int32? idContratoDeServicos;
            private bool possuiBid;
            private decimal valorDaConta;
            private string tipoDeConta;
            private string modalidadeDeConta;
            private decimal valorContaRealizado;
            private CodificacaoContabilBO codificacaoDoDebito;
            private CodificacaoContabilBO codificacaoDoContasAReceber;
            private Int32? idContratoMatriz;
            private Int32? idOpcional4;
            private decimal? valorOpcional1;
            private decimal? valorOpcional2;
            private decimal? valorOpcional3;
            private string texto9;
            private decimal? valorOpcional4;
            private decimal? valorOpcional5;
            private Int32? idOpcional5;
            private Int32? idOpcional6;
            private decimal? valorOpcional6;
            private decimal? valorOpcional7;
            private decimal? valorOpcional8;
            private decimal? valorOpcional9;
            private decimal? valorOpcional10;
            private decimal? valorOpcional11;
            private decimal? valorOpcional12;
            private decimal? valorOpcional13;
            private decimal? valorOpcional14;
            private decimal? valorOpcional15;
            private decimal? valorOpcional16;
            private decimal? valorOpcional17;
            private decimal? valorOpcional18;
            private decimal? valorOpcional19;
            private decimal? valorOpcional20;
            private decimal? valorOpcional21;
            private decimal? valorOpcional22;
            private decimal? valorOpcional23;
            private decimal? valorOpcional24;
            private decimal? valorOpcional25;
            private decimal? valorOpcional26;
            private decimal? valorOpcional27;
            private decimal? valorOpcional28;
            private string texto10;
            private decimal? valorOpcional29;
            private decimal? valorOpcional30;
            private decimal? valorOpcional31;
            private decimal? valorOpcional32;
            private decimal? valorOpcional33;
            private decimal? valorOpcional34;
            private decimal? valorOpcional35;
            private decimal? valorOpcional36;
            private decimal? valorOpcional37;
            private decimal? valorOpcional38;
            private decimal? valorOpcional39;
            private decimal? valorOpcional40;
            private decimal? valorOpcional41;
            private decimal? valorOpcional42;
            private decimal? valorOpcional43;
            private decimal? valorOpcional44;
            private decimal? valorOpcional45;
            private decimal? valorOpcional46;
            private decimal? valorOpcional47;
            private decimal? valorOpcional48;
            private decimal? valorOpcional49;
            private decimal? valorOpcional50;
            private decimal? valorOpcional51;
            private decimal? valorOpcional52;
            private decimal? valorOpcional53;
            private decimal? valorOpcional54;
            private decimal? valorOpcional55;
            private decimal? valorOpcional56;
            private decimal? valorOpcional57;
            private decimal? valorOpcional58;
            private string texto11;
            private string texto12;
            private decimal? valorOpcional59;
            private Int32? idOpcional7;
            private Int32? idOpcional8;
            private decimal? valorOpcional60;
            private decimal? valorOpcional61;
            private decimal? valorOpcional62;
            private decimal? valorOpcional63;
            private decimal? valorOpcional64;
            private decimal? valorOpcional65;

            private NotaFiscalDeSaidaBO nota;
            private MovimentoDeEstoqueBO movimentoDeEstoque;

            public int IdNota { get { return idNota; } set { if (idNota != value) { idNota = value; notifyChanged(p.IdNota); } } }
            public Int32? IdItem
            {
                get
                {
                    return idItem;
                }
                set
                {
                    if (idItem != value)
                    {
                        idItem = value;
                        notifyChanged(p.ItemDeEstoque);
                        notifyChanged("IdItem");
                        itemDeEstoque = null;
                    }
                }
            }

            public Int32? IdLote
            {
                get
                {
                    return idLote;
                }
                set
                {
                    if (idLote != value)
                    {
                        idLote = value;
                        notifyChanged(p.Lote);
                        notifyChanged("IdLote");

                        lote = null;
                    }
                }
            }

            public Int32? IdUnidadeDeMedida
            {
                get
                {
                    return idUnidadeDeMedida;
                }
                set
                {
                    if (idUnidadeDeMedida != value)
                    {
                        idUnidadeDeMedida = value;
                        notifyChanged(p.UnidadeDeMedida);
                        notifyChanged(p.PesoEmKg);
                        notifyChanged("IdUnidadeDeMedida");
                        unidadeDeMedida = null;
                    }
                }
            }

            public int? IdLocalDeArmazenagem
            {
                get
                {
                    return idLocalDeArmazenagem;
                }
                set
                {
                    if (idLocalDeArmazenagem != value)
                    {
                        idLocalDeArmazenagem = value;
                        notifyChanged(p.LocalDeArmazenagem);
                        notifyChanged("IdLocalDeArmazenagem");
                        localDeArmazenagem = null;
                    }
                }
            }

            public int? IdContratoDeVendaDeGraos
            {
                get
                {
                    return idContratoDeVendaDeGraos;
                }
                set
                {
                    if (idContratoDeVendaDeGraos != value)
                    {
                        idContratoDeVendaDeGraos = value;
                        notifyChanged(p.ContratoDeVendaDeGraos);
                        notifyChanged("IdContratoDeVendaDeGraos");
                        contratoDeVendaDeGraos = null;
                    }
                }
            }
        }
    }
}
