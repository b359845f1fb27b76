using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.SqlTypes;
using System.Diagnostics;
using System.Linq;
using System.Text;
using Infra.TypeExtension;
using Constants.VO;
using DataTransfer.DTO;
using Domain.ContabilidadeGerencial;
using Domain.Estoques;
using Domain.Imobilizado;
using Constants;

namespace Domain.Compras
{
    public partial class NotaFiscalDeCompraBO : BasicBO
    {
        public partial class Item : BasicBO, IEqualityComparer<Item>
        {
            private string cstPis, cstCofins, codigoDoProduto;
            private decimal valorBcIcms, valorBcIcmsSt, valorBcPis, valorBcPisSt, valorBcCofins, valorBcCofinsSt, aliquotaIcms, aliquotaIcmsSt, aliquotaPis, aliquotaPisSt, aliquotaCofins, aliquotaCofinsSt;
            public string CstPis
            {
                get => cstPis;
                set
                {
                    if (string.Equals(cstPis, value, StringComparison.Ordinal))
                        return;
                    cstPis = value;
                    OnPropertyChanged(nameof(CstPis));
                }
            }

            public string CstCofins
            {
                get => cstCofins;
                set
                {
                    if (string.Equals(cstCofins, value, StringComparison.Ordinal))
                        return;
                    cstCofins = value;
                    OnPropertyChanged(nameof(CstCofins));
                }
            }

            public decimal ValorBcIcms
            {
                get => valorBcIcms;
                set
                {
                    if (decimal.Equals(valorBcIcms, value))
                        return;
                    valorBcIcms = value;
                    OnPropertyChanged(nameof(ValorBcIcms));
                }
            }

            public decimal ValorBcIcmsSt
            {
                get => valorBcIcmsSt;
                set
                {
                    if (decimal.Equals(valorBcIcmsSt, value))
                        return;
                    valorBcIcmsSt = value;
                    OnPropertyChanged(nameof(ValorBcIcmsSt));
                }
            }

            public decimal ValorBcPis
            {
                get => valorBcPis;
                set
                {
                    if (decimal.Equals(valorBcPis, value))
                        return;
                    valorBcPis = value;
                    OnPropertyChanged(nameof(ValorBcPis));
                }
            }

            public decimal ValorBcPisSt
            {
                get => valorBcPisSt;
                set
                {
                    if (decimal.Equals(valorBcPisSt, value))
                        return;
                    valorBcPisSt = value;
                    OnPropertyChanged(nameof(ValorBcPisSt));
                }
            }

            public decimal ValorBcCofins
            {
                get => valorBcCofins;
                set
                {
                    if (decimal.Equals(valorBcCofins, value))
                        return;
                    valorBcCofins = value;
                    OnPropertyChanged(nameof(ValorBcCofins));
                }
            }

            public decimal ValorBcCofinsSt
            {
                get => valorBcCofinsSt;
                set
                {
                    if (decimal.Equals(valorBcCofinsSt, value))
                        return;
                    valorBcCofinsSt = value;
                    OnPropertyChanged(nameof(ValorBcCofinsSt));
                }
            }

            public decimal AliquotaIcms
            {
                get => aliquotaIcms;
                set
                {
                    if (decimal.Equals(aliquotaIcms, value))
                        return;
                    aliquotaIcms = value;
                    OnPropertyChanged(nameof(AliquotaIcms));
                }
            }

            public decimal AliquotaIcmsSt
            {
                get => aliquotaIcmsSt;
                set
                {
                    if (decimal.Equals(aliquotaIcmsSt, value))
                        return;
                    aliquotaIcmsSt = value;
                    OnPropertyChanged(nameof(AliquotaIcmsSt));
                }
            }

            public decimal AliquotaPis
            {
                get => aliquotaPis;
                set
                {
                    if (decimal.Equals(aliquotaPis, value))
                        return;
                    aliquotaPis = value;
                    OnPropertyChanged(nameof(AliquotaPis));
                }
            }

            public decimal AliquotaPisSt
            {
                get => aliquotaPisSt;
                set
                {
                    if (decimal.Equals(aliquotaPisSt, value))
                        return;
                    aliquotaPisSt = value;
                    OnPropertyChanged(nameof(AliquotaPisSt));
                }
            }

            public decimal AliquotaCofins
            {
                get => aliquotaCofins;
                set
                {
                    if (decimal.Equals(aliquotaCofins, value))
                        return;
                    aliquotaCofins = value;
                    OnPropertyChanged(nameof(AliquotaCofins));
                }
            }

            public decimal AliquotaCofinsSt
            {
                get => aliquotaCofinsSt;
                set
                {
                    if (decimal.Equals(aliquotaCofinsSt, value))
                        return;
                    aliquotaCofinsSt = value;
                    OnPropertyChanged(nameof(AliquotaCofinsSt));
                }
            }

            public string CodigoDoProduto
            {
                get => codigoDoProduto;
                set
                {
                    if (string.Equals(codigoDoProduto, value, StringComparison.Ordinal))
                        return;
                    codigoDoProduto = value;
                    OnPropertyChanged(nameof(CodigoDoProduto));
                }
            }

            public NotaFiscalDeCompraBO NotaFiscal
            {
                get => notaFiscal;
                internal set
                {
                    if (object.Equals(notaFiscal, value))
                        return;
                    notaFiscal = value;
                    OnPropertyChanged(nameof(NotaFiscal));
                }
            }

            public ClassificacaoContabilDTO ClassificacaoContabil
            {
                get => classificacaoContabil;
                set
                {
                    if (object.Equals(classificacaoContabil, value))
                        return;
                    classificacaoContabil = value;
                    OnPropertyChanged(nameof(ClassificacaoContabil));
                }
            }

            public ItemDeEstoqueBO ItemDeEstoque
            {
                get
                {
                    if (itemDeEstoque != null)
                        return itemDeEstoque;
                    itemDeEstoque = IdItem == null ? null : repositorio.ItensDeEstoque.Consulta(IdItem.Value);
                    if (itemDeEstoque == null)
                        return itemDeEstoque;
                    itemDeEstoque.Repositorio = repositorio;
                    return itemDeEstoque;
                }
            }

            public ItemDeImobilizadoBO ItemDeImobilizado
            {
                get
                {
                    if (itemDeImobilizado != null)
                        return itemDeImobilizado;
                    itemDeImobilizado = idItemDeImobilizado == null ? null : repositorio.ItensDoImobilizado.Consulta(idItemDeImobilizado.Value);
                    if (itemDeImobilizado == null)
                        return null;
                    itemDeImobilizado.Repositorio = repositorio;
                    return itemDeImobilizado;                    
                }
            }    

            public UnidadeDeMedidaBO UnidadeDeMedida
            {
                get
                {
                    if (unidadeDeMedida != null)
                        return unidadeDeMedida;
                    unidadeDeMedida = IdUnidade == null ? null : repositorio.UnidadesDeMedida.ConsultaUnidade(IdUnidade.Value);
                    return unidadeDeMedida;
                }
            }      

            public CfopBO CfopEntradaBO
            {
                get
                {
                    if (cfopEntradaBO != null)
                        return cfopEntradaBO;
                    if (cfopEntrada == null)
                        return null;
                    cfopEntradaBO = repositorio.Cfops.Consulta(cfopEntrada.Value);
                    if (cfopEntradaBO == null)
                        throw new Exception("Cfop de entrada não encontrado!");
                    cfopEntradaBO.Repositorio = repositorio;
                    return cfopEntradaBO;
                }
            }      

            public LoteDeEstoqueBO Lote
            {
                get
                {
                    if (lote != null)
                        return lote;
                    if (idLote == null)
                        return null;
                    lote = repositorio.LotesDeEstoque.ConsultaLote(idLote.Value);
                    lote.Repositorio = lote.Repositorio ?? repositorio;
                    return lote;
                }
            }

            public bool IsHorimetroObrigatorio => repositorio.ParametrosDeSistema.ValorDeParametroAsBool("HORIMETRO_OBRIGATORIO_MANUTENCOES");

            public bool IsManutencao => Destino == "Manutenção corretiva de ativo fixo" || Destino == "Manutenção preventiva de ativo fixo";

            public bool IsAbastecimento => Destino == "Consumo" && ItemDeEstoque != null && ItemDeEstoque.Tipo == TipoDeEstoqueVO.Combustivel;

            public string DescricaoDoDestino
            {
                get
                {
                    string retorno = string.Empty;
                    if (Destino != null && Destino.Trim().Length > 0)
                        retorno += Destino.ToUpper();
                    if (NomeDoLocalDeArmazenagem != null && NomeDoLocalDeArmazenagem.Trim().Length > 0)
                        retorno += retorno.Length > 0 ? " " + NomeDoLocalDeArmazenagem : NomeDoLocalDeArmazenagem;
                    return retorno;
                }
            }

            public string AbreviaturaDaUnidade => UnidadeDeMedida != null ? UnidadeDeMedida.Abreviatura : string.Empty;

            public decimal PesoEmKg
            {
                get
                {
                    if (UnidadeDeMedida == null || UnidadeDeMedida.FatorDeConversaoParaKg == null)
                        return 0;
                    return decimal.Round(Quantidade * UnidadeDeMedida.FatorDeConversaoParaKg.Value, 2);
                }
            }

            public bool IsVinculadoAOrdemDeCompra => IdItemDeOrdemDeCompra != null && IdUnidade != null && IdUnidadeDeMedidaDaOrdemDeCompra != null;

            public string CstIcmsDestinoCompleto => (ItemDeEstoque != null && ItemDeEstoque.OrigemMercadoria != null ? ItemDeEstoque.OrigemMercadoria : " ") + (CstIcmsDestino != null ? CstIcmsDestino : "  ");

            public bool IsDestinoEstoque => Destino == "Estoque";

            public void Valida(NotaFiscalDeCompraBO nota)
            {
                StringBuilder errors = new StringBuilder();
                if (IsDestinoEstoque && (IdItem == null || IdItem == 0))
                    errors.AppendLine("Item de estoque não informado!");
                if (!IsDestinoEstoque && (Especificacoes == null || Especificacoes.Trim().Length == 0))
                    errors.AppendLine("Especificação não informada!");
                if (nota.IsServicoRecorrente)
                {
                    if (MesDeReferencia == null)
                        errors.AppendLine("Mês de referência não informado!");
                    else
                    {
                        if (MesDeReferencia.Mes <=0 || MesDeReferencia.Mes > 12)
                            errors.AppendLine("Mês de referência inválido!");
                        if (MesDeReferencia.Ano < SqlDateTime.MinValue.Value.Year || MesDeReferencia.Ano > SqlDateTime.MaxValue.Value.Year)
                            errors.AppendLine("Ano de referência inválido!");
                    }
                }
                if (IsDestinoEstoque && UnidadeDeMedida == null)
                    errors.AppendLine("Unidade de medida não informada!");
                if (IsDestinoEstoque && ItemDeEstoque != null && IdUnidade != null)
                {
                    List<int> unidadesValidas = repositorio.UnidadesDeMedida.ListaUnidades().Where(u => u.Id == ItemDeEstoque.IdUnidade || u.IdUnidadeBasica == ItemDeEstoque.IdUnidade).Select(u => u.Id).ToList();
                    if (!unidadesValidas.Contains(IdUnidade.Value))
                        errors.AppendLine("A unidade de medida informada não é compatível com a unidade de armazenagem do produto " + ItemDeEstoque.Nome + "!");
                }
                if (IsDestinoEstoque && Quantidade > 0M && ValorUnitario == 0M)
                    errors.AppendLine("Valor unitário não informado!");
                if (ValorLiquido <= 0 && !nota.IsDevolucaoDeVenda && !nota.IsRemessaOuTransferencia)
                    errors.AppendLine("Valor líquido não informado!");
                if (IsDestinoEstoque && IdLocalDeArmazenagem == null)
                    errors.AppendLine("Local de armazenagem não informado!");
                if (IsDestinoEstoque && ItemDeEstoque != null && ItemDeEstoque.ControlarEstoquePorLote && IdLote == null)
                    errors.AppendLine("Número do lote não informado!");
                if ((Destino == "Manutenção corretiva de ativo fixo" || Destino == "Manutenção preventiva de ativo fixo") && IdItemDeImobilizado == null)
                    errors.AppendLine("Item do imobilizado não informado!");
                if (IsManutencao || IsAbastecimento)
                {
                    if (IsHorimetroObrigatorio && ItemDeImobilizado != null && ItemDeImobilizado.IsPossuiHorimetroOdometro && LeituraHorimetro < .1M)
                        errors.AppendLine("Leitura do horímetro/odômetro não informada!");
                }
                if (Destino == "Consumo" && ItemDeEstoque != null && ItemDeEstoque.Tipo == TipoDeEstoqueVO.Combustivel && ItemDeImobilizado != null && !ItemDeImobilizado.ConsomeCombustivel)
                    errors.AppendLine(itemDeImobilizado.Descricao + " não consome combustivel!");
                if (NotaFiscal.IsCfopDeEntradaObrigatorio && CfopEntrada == null)
                    errors.AppendLine("CFOP de destino não informado!");
                if (errors.Length > 0)
                    throw new Exception(errors.ToString());
            }

            public decimal CalculaValorEmMoedaEstrangeira(decimal quantidadeEquivalente) => quantidadeEquivalente * ValorUnitarioMedioDaOrdemDeCompra;

            public decimal CalculaQuantidadeEquivalente(UnidadeDeMedidaBO unidadeDeMedidaDaNota, UnidadeDeMedidaBO unidadeDeMedidaAlvo) => decimal.Round((decimal.Round(Quantidade * unidadeDeMedidaDaNota.Multiplo, 2) / unidadeDeMedidaAlvo.Multiplo), 2);

            public EntregaDeCompraBO GeraEntrega()
            {
                if (!IsVinculadoAOrdemDeCompra)
                    return null;
                UnidadeDeMedidaBO unidadeDaOrdemDeCompra = repositorio.UnidadesDeMedida.ConsultaUnidade(IdUnidadeDeMedidaDaOrdemDeCompra.Value);
                if (unidadeDaOrdemDeCompra == null || unidadeDaOrdemDeCompra.Multiplo == 0)
                    return null;
                decimal quantidadeEquivalente = CalculaQuantidadeEquivalente(UnidadeDeMedida, unidadeDaOrdemDeCompra);
                return new EntregaDeCompraBO
                {
                    IdOrigem = Id,
                    IdItemDeOrdemDeCompra = IdItemDeOrdemDeCompra.Value,
                    MesDeReferencia = MesDeReferencia != null ? new DateTime(MesDeReferencia.Ano, MesDeReferencia.Mes, 1) : (DateTime?) null,
                    Origem = OrigemDeEntregaDeCompraVO.ItemDeNotaFiscalDeEntrada.Codigo,
                    PrecoUnitario = quantidadeEquivalente == 0 ? ValorFinalLiquido : decimal.Round(ValorFinalLiquido / quantidadeEquivalente, 4),
                    Quantidade = quantidadeEquivalente,
                    Repositorio = repositorio
                };
            }

            public void NotaChanged(object sender, PropertyChangedEventArgs e)
            {
                switch (e.PropertyName)
                {
                    case "Id":
                        IdNota = (sender as NotaFiscalDeCompraBO).Id;
                        return;
                    case "Repositorio":
                        repositorio = (sender as NotaFiscalDeCompraBO).Repositorio;
                        return;
                }
            }

            public bool Equals(Item item1, Item item2) => item1.Id == item2.Id;

            public int GetHashCode(Item item) => item.Id;
        }

        public class Retencao : BasicBO
        {
            private int idNota;
            private string nomeDoImposto;
            private decimal percentagem;
            private decimal valor;

            public int IdNota
            {
                get => idNota;
                set
                {
                    if (idNota == value)
                        return;
                    idNota = value;
                    OnPropertyChanged(nameof(IdNota));
                }
            }

            public string NomeDoImposto
            {
                get => nomeDoImposto;
                set
                {
                    if (string.Equals(nomeDoImposto, value, StringComparison.Ordinal))
                        return;
                    nomeDoImposto = value;
                    OnPropertyChanged(nameof(NomeDoImposto));
                }
            }

            public decimal Percentagem
            {
                get => percentagem;
                set
                {
                    if (decimal.Equals(percentagem, value))
                        return;
                    percentagem = value;
                    OnPropertyChanged(nameof(Percentagem));
                }
            }

            public decimal Valor
            {
                get => valor;
                set
                {
                    if (decimal.Equals(valor, value))
                        return;
                    valor = value;
                    OnPropertyChanged(nameof(Valor));
                }
            }

            public LancamentoContabilBO.Partida GeraCreditoDeImpostoRetidoARecolher(DataTransfer.DTO.ParametrosDasRetencoesDeImpostosDTO parametrosDasRetencoesDeImpostos)
            {
                var requisito = (DataTransfer.DTO.ParametrosDasRetencoesDeImpostosDTO.Parametro)null;
                switch (NomeDoImposto)
                {
                    case "IRPJ":
                        requisito = parametrosDasRetencoesDeImpostos.ParametroIR;
                        break;
                    case "PIS":
                        requisito = parametrosDasRetencoesDeImpostos.ParametroPIS;
                        break;
                    case "COFINS":
                        requisito = parametrosDasRetencoesDeImpostos.ParametroCOFINS;
                        break;
                    case "CSLL":
                        requisito = parametrosDasRetencoesDeImpostos.ParametroCSLL;
                        break;
                    case "ISS":
                        requisito = parametrosDasRetencoesDeImpostos.ParametroISS;
                        break;
                    case "INSS":
                        requisito = parametrosDasRetencoesDeImpostos.ParametroINSS;
                        break;
                }
                return requisito == null || requisito.CodigoReduzidoDaConta == 0 ? (LancamentoContabilBO.Partida) null : new LancamentoContabilBO.Partida()
                {
                    Historico = ("Retenção " + requisito.NomeDoTributo).LimitLength(100),
                    IdClienteFornecedor = requisito.IdFornecedor,
                    IdContaContabil = requisito.IdConta,
                    ValorCredito = Valor
                };
            }

            public void NotaChanged(object sender, PropertyChangedEventArgs e)
            {
                switch (e.PropertyName)
                {
                    case "Id":
                        IdNota = (sender as NotaFiscalDeCompraBO).Id;
                        return;
                    case "Repositorio":
                        repositorio = (sender as NotaFiscalDeCompraBO).Repositorio;
                        return;
                }
            }

        }

        public class RetencoesDeImpostos : BasicBO
        {
            private decimal valorDaBaseDeCalculo;
            private decimal percentagemTotal;
            private decimal valorTotal;

            public decimal ValorDaBaseDeCalculo
            {
                get => valorDaBaseDeCalculo;
                set
                {
                    if (decimal.Equals(valorDaBaseDeCalculo, value))
                        return;
                    valorDaBaseDeCalculo = value;
                    OnPropertyChanged(nameof(ValorDaBaseDeCalculo));
                }
            }

            public decimal PercentagemTotal
            {
                get => percentagemTotal;
                set
                {
                    if (decimal.Equals(percentagemTotal, value))
                        return;
                    percentagemTotal = value;
                    OnPropertyChanged(nameof(PercentagemTotal));
                }
            }

            public decimal ValorTotal
            {
                get => valorTotal;
                set
                {
                    if (decimal.Equals(valorTotal, value))
                        return;
                    valorTotal = value;
                    OnPropertyChanged(nameof(ValorTotal));
                }
            }

            public List<Retencao> Itens { get; } = new List<Retencao>();
        }

        public class NotaReferenciada : BasicBO
        {
            private int idNota;
            private int? idNotaDeSaidaReferenciada;
            private int? idNotaDeFornecedorReferenciada;

            public int IdNota
            {
                get => idNota;
                set
                {
                    if (idNota == value)
                        return;
                    idNota = value;
                    OnPropertyChanged(nameof(IdNota));
                }
            }

            public int? IdNotaDeSaidaReferenciada
            {
                get => idNotaDeSaidaReferenciada;
                set
                {
                    if (Nullable.Equals(idNotaDeSaidaReferenciada, value))
                        return;
                    idNotaDeSaidaReferenciada = value;
                    OnPropertyChanged(nameof(IdNotaDeSaidaReferenciada));
                }
            }

            public int? IdNotaDeFornecedorReferenciada
            {
                get => idNotaDeFornecedorReferenciada;
                set
                {
                    if (Nullable.Equals(idNotaDeFornecedorReferenciada, value))
                        return;
                    idNotaDeFornecedorReferenciada = value;
                    OnPropertyChanged(nameof(IdNotaDeFornecedorReferenciada));
                }
            }

            public void NotaChanged(object sender, PropertyChangedEventArgs e)
            {
                switch (e.PropertyName)
                {
                    case "Id":
                        IdNota = (sender as NotaFiscalDeCompraBO).Id;
                        return;
                    case "Repositorio":
                        repositorio = (sender as NotaFiscalDeCompraBO).Repositorio;
                        return;
                }
            }
        }

        public class MesDeReferenciaBO : INotifyPropertyChanged
        {
            private int mes;
            private int ano;

            public int Mes
            {
                get => mes;
                set
                {
                    if (mes == value)
                        return;
                    mes = value;
                    OnPropertyChanged(new PropertyChangedEventArgs(nameof(Mes)));
                }
            }

            public int Ano
            {
                get => ano;
                set
                {
                    if (ano == value)
                        return;
                    ano = value;
                    OnPropertyChanged(new PropertyChangedEventArgs(nameof(Ano)));
                }
            }

            [field: NonSerialized]
            public event PropertyChangedEventHandler PropertyChanged;
            [GeneratedCode("PropertyChanged.Fody", "4.1.0.0")]
            [DebuggerNonUserCode]
            protected void OnPropertyChanged(PropertyChangedEventArgs eventArgs)
            {
                var propertyChanged = PropertyChanged;
                if (propertyChanged != null)
                    propertyChanged(this, eventArgs);
            }
        }
    }
}
