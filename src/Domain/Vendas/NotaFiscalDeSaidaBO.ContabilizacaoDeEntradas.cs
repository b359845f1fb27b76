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
                var partidaASerUsada = lancamento.Debitos.FirstOrDefault(c => c.IdContaContabil == item.CodificacaoDoDebito.IdContaContabil && c.IdUnidadeDeNegocios == item.CodificacaoDoDebito.IdUnidadeDeNegocio && c.IdCentroDeCustos == item.CodificacaoDoDebito.IdCentroDeCusto && c.IdImovelRural == item.IdImovelRural && c.IdVinculo == item.IdContratoDeServicos);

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
                        lancamento.AdicionaPartida(geraEstornoDeProvisaoDeImposto(impostos, "ICMS", item.ValorIcms));
                    }
                    if (item.ValorIcmsSt != 0)
                    {
                        lancamento.AdicionaPartida(geraCreditoDeImposto(impostos, "ICMS", item.ValorIcmsSt, item.CodificacaoDoDebito.IdUnidadeDeNegocio.Value ));
                        lancamento.AdicionaPartida(geraEstornoDeProvisaoDeImposto(impostos, "ICMS", item.ValorIcmsSt));
                    }
                    if (item.ValorIpi != 0)
                    {
                        lancamento.AdicionaPartida(geraCreditoDeImposto(impostos, "IPI", item.ValorIpi, item.CodificacaoDoDebito.IdUnidadeDeNegocio.Value));
                        lancamento.AdicionaPartida(geraEstornoDeProvisaoDeImposto(impostos, "IPI", item.ValorIpi));
                    }
                    if (item.ValorPis != 0)
                    {
                        lancamento.AdicionaPartida(geraCreditoDeImposto(impostos, "PIS", item.ValorPis,item.CodificacaoDoDebito.IdUnidadeDeNegocio.Value));
                        lancamento.AdicionaPartida(geraEstornoDeProvisaoDeImposto(impostos, "PIS", item.ValorPis));
                    }
                    if (item.ValorPisSt != 0)
                    {
                        lancamento.AdicionaPartida(geraCreditoDeImposto(impostos, "PIS ST", item.ValorPisSt, item.CodificacaoDoDebito.IdUnidadeDeNegocio.Value));
                        lancamento.AdicionaPartida(geraEstornoDeProvisaoDeImposto(impostos, "PIS ST", item.ValorPisSt));
                    }
                    if (item.ValorCofins != 0)
                    {
                        lancamento.AdicionaPartida(geraCreditoDeImposto(impostos, "COFINS", item.ValorCofins, item.CodificacaoDoDebito.IdUnidadeDeNegocio.Value));
                        lancamento.AdicionaPartida(geraEstornoDeProvisaoDeImposto(impostos, "COFINS", item.ValorCofins));
                    }
                    if (item.ValorCofinsSt != 0)
                    {
                        lancamento.AdicionaPartida(geraCreditoDeImposto(impostos, "COFINS ST", item.ValorCofinsSt, item.CodificacaoDoDebito.IdUnidadeDeNegocio.Value));
                        lancamento.AdicionaPartida(geraEstornoDeProvisaoDeImposto(impostos, "COFINS ST", item.ValorCofinsSt));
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

        private LancamentoContabilBO.Partida geraEstornoDeProvisaoDeImposto(IEnumerable<ImpostoBO> impostos, string nomeDoImposto, decimal valorDoImposto)
        {
            return new LancamentoContabilBO.Partida
            {
                IdContaContabil = geraProvisaoDeImposto(impostos, nomeDoImposto, valorDoImposto).IdContaContabil,
                ValorDebito = valorDoImposto
            };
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

            private Int32? iia;
            private Int32? iib;
            private string iic;
            private string iid;
            private decimal iie;
            private decimal iif;
            private decimal iig;
            private decimal iih;
            private decimal iii;
            private decimal iij;
            private decimal iik;
            private decimal iil;
            private decimal iim;
            private decimal iin;
            private decimal iio;
            private decimal iip;
            private decimal iiq;
            private decimal iir;
            private decimal iis;
            private decimal iit;
            private decimal iiu;
            private decimal iiv;
            private Int32? iiw;
            private string iix;
            private string iiy;
            private string iiz;
            private string ija;
            private string ijb;
            private string ijc;
            private decimal ijd;
            private decimal ije;
            private decimal ijf;
            private decimal ijg;
            private decimal ijh;
            private decimal iji;
            private decimal ijj;
            private decimal ijk;
            private decimal ijl;
            private decimal ijm;
            private decimal ijn;
            private decimal ijo;
            private decimal ijp;
            private decimal ijq;
            private decimal ijr;
            private decimal ijs;
            private decimal ijt;
            private string iju;
            private decimal ijv;
            private string ijw;
            private Int32? ijx;
            private bool ijy;
            private decimal ijz;
            private string ika;
            private string ikb;
            private decimal ikc;
            private CodificacaoContabilBO ikd;
            private CodificacaoContabilBO ike;
            private Int32? ikf;
            private Int32? ikg;
            private decimal? ikh;
            private decimal? iki;
            private decimal? ikj;
            private string ikk;
            private decimal? ikl;
            private decimal? ikm;
            private Int32? ikn;
            private Int32? iko;
            private decimal? ikp;
            private decimal? ikq;
            private decimal? ikr;
            private decimal? iks;
            private decimal? ikt;
            private decimal? iku;
            private decimal? ikv;
            private decimal? ikw;
            private decimal? ikx;
            private decimal? iky;
            private decimal? ikz;
            private decimal? ila;
            private decimal? ilb;
            private decimal? ilc;
            private decimal? ild;
            private decimal? ile;
            private decimal? ilf;
            private decimal? ilg;
            private decimal? ilh;
            private decimal? ili;
            private decimal? ilj;
            private decimal? ilk;
            private decimal? ill;
            private string ilm;
            private decimal? iln;
            private decimal? ilo;
            private decimal? ilp;
            private decimal? ilq;
            private decimal? ilr;
            private decimal? ils;
            private decimal? ilt;
            private decimal? ilu;
            private decimal? ilv;
            private decimal? ilw;
            private decimal? ilx;
            private decimal? ily;
            private decimal? ilz;
            private decimal? ima;
            private decimal? imb;
            private decimal? imc;
            private decimal? imd;
            private decimal? ime;
            private decimal? imf;
            private decimal? img;
            private decimal? imh;
            private decimal? imi;
            private decimal? imj;
            private decimal? imk;
            private decimal? iml;
            private decimal? imm;
            private decimal? imn;
            private decimal? imo;
            private decimal? imp;
            private decimal? imq;
            private string imr;
            private string ims;
            private decimal? imt;
            private Int32? imu;
            private Int32? imv;
            private decimal? imw;
            private decimal? imx;
            private decimal? imy;
            private decimal? imz;
            private decimal? ina;
            private decimal? inb;

            private NotaFiscalDeSaidaBO inc;
            private MovimentoDeEstoqueBO ind;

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
