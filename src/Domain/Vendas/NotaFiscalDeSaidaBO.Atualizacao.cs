/*
 * Copies an outgoing-invoice DTO onto this business object in place. Header fields are assigned
 * first. Each child collection is then emptied and refilled from the DTO, reusing an existing
 * child object when its positive key matches, so that child keeps its identity. Installments are
 * rebuilt only when the DTO carries no AlteracaoDeDuplicatas instruction. For fatura invoices tied
 * to an order, the gap between the order total and the net value, less what receipts already
 * recorded, is spread over the installments. The agricultural data block is then replaced or
 * cleared.
 */
using System.Collections.Generic;
using System.Linq;
using DataTransfer.DTO;
using Domain.ContabilidadeGerencial;
using Domain.Financeiro;
using static Domain.Vendas.NotaFiscalDeSaidaBO.DadosAgropecuariosNFeBO;

namespace Domain.Vendas {
    public partial class NotaFiscalDeSaidaBO : BasicBO {
        /// <summary>
        /// The order of steps matters: ValorLiquido is set here before the fatura adjustment reads
        /// it, and Itens is rebuilt before the installment loop reads Itens.First(). notaDTO.Tipo
        /// is dereferenced, and the Itens, Volumes, Eventos and Retencoes lists are enumerated
        /// directly, so they must be non-null. Duplicatas must also be non-null when
        /// AlteracaoDeDuplicatas is null. NotasReferenciadas and each item's LavourasDeOrigem may
        /// be null.
        /// </summary>
        public void Atualiza(NotaFiscalDeSaidaDTO notaDTO) {
            ChaveDeAcesso = notaDTO.ChaveDeAcesso;
            CodigoSituacaoSefaz = notaDTO.CodigoSituacaoSefaz;
            DataDeEmissao = notaDTO.DataDeEmissao;
            DataDeSaida = notaDTO.DataDeSaida;
            DataDeCarregamento = notaDTO.DataDeCarregamento;
            DataPrevistaDeEntrega = notaDTO.DataPrevistaDeEntrega;
            DispensaConfirmacao = notaDTO.DispensaConfirmacao;
            Finalidade = notaDTO.Finalidade;
            IdAnoAgricola = notaDTO.IdAnoAgricola;
            IdCliente = notaDTO.IdCliente;
            IdEmpresa = notaDTO.IdEmpresa;
            IdInscricaoEstadual = notaDTO.IdInscricaoEstadual;
            IdLocalDeEntrega = notaDTO.IdLocalDeEntrega;
            IdNaturezaDeOperacao = notaDTO.IdNaturezaDeOperacao;
            IdPesagem = notaDTO.IdPesagem;
            IdPedido = notaDTO.IdPedido;
            // Only the Id of the Tipo object is kept, so a null Tipo throws here before any
            // collection is touched.
            IdTipo = notaDTO.Tipo.Id;
            IdTransportadora = notaDTO.IdTransportadora;
            IdUnidadeDaFederacaoDoReboque = notaDTO.IdUnidadeDaFederacaoDoReboque;
            IdUnidadeDaFederacaoDoVeiculo = notaDTO.IdUnidadeDaFederacaoDoVeiculo;
            InformacoesAdicionaisFisco = notaDTO.InformacoesAdicionaisFisco;
            InformacoesComplementares = notaDTO.InformacoesComplementares;
            IsConsumidorFinal = notaDTO.IsConsumidorFinal;
            ModalidadeFrete = notaDTO.ModalidadeFrete;
            MotivoRejeicaoSefaz = notaDTO.MotivoRejeicaoSefaz;
            NumeroNotaFiscal = notaDTO.NumeroNotaFiscal;
            NumeroReciboSefaz = notaDTO.NumeroReciboSefaz;
            Observacoes = notaDTO.Observacoes;
            PlacaDoReboque = notaDTO.PlacaDoReboque;
            PlacaDoVeiculo = notaDTO.PlacaDoVeiculo;
            SerieNotaFiscal = notaDTO.SerieNotaFiscal;
            SituacaoNFe = notaDTO.SituacaoNFe;
            TipoDeNotaFiscal = notaDTO.TipoDeNotaFiscal;
            TimeStamp = notaDTO.TimeStamp;
            ValorAcrescimosEDescontos = notaDTO.ValorAcrescimosEDescontos;
            ValorLiquido = notaDTO.ValorLiquido;
            ValorTotalDosProdutos = notaDTO.ValorTotalDosProdutos;
            ValorTotalDasRetencoes = notaDTO.ValorTotalDasRetencoes;
            ValorTotalParaRecebimento = notaDTO.ValorTotalParaRecebimento;

            // Existing items are snapshotted by Id before the collection is emptied so they can be
            // matched back. Only positive Ids are indexed, because unsaved items can share Id 0
            // and ToDictionary throws on a duplicate key.
            var itensExistentes = Itens.Where(i => i.Id > 0).ToDictionary(i => i.Id);
            // A copy of the list is passed so the removal works on a fixed snapshot rather than on
            // the collection being emptied.
            RemoveItens(Itens.ToList());
            foreach (var itemDTO in notaDTO.Itens) {
                // Reuse example: existing items have Ids 5 and 7 and the DTO sends 7 and 0. Object
                // 7 is reused and filled again, a new Item is built for 0, and item 5 is not
                // re-added, so it leaves the invoice.
                var item = itemDTO.Id > 0 && itensExistentes.ContainsKey(itemDTO.Id) ? itensExistentes[itemDTO.Id] : new Item();
                // A CFOP of 0 in the DTO is stored as null, so zero means "no CFOP" on the
                // business object.
                item.CfopSaida = itemDTO.CfopSaida == default(int) ? null : itemDTO.CfopSaida;
                item.CodigoBeneficioFiscalUF = itemDTO.CodigoBeneficioFiscalUF;
                // The accounting codifications are rebuilt as new objects from the DTO on every
                // update. They are not carried over from the reused item.
                item.CodificacaoDoCredito = itemDTO.CodificacaoDoCredito == null ? null : new CodificacaoContabilBO(itemDTO.CodificacaoDoCredito);
                item.CodificacaoDoDebito = itemDTO.CodificacaoDoDebito == null ? null : new CodificacaoContabilBO(itemDTO.CodificacaoDoDebito);
                item.Especificacoes = itemDTO.Especificacoes;
                item.IdLote = itemDTO.Lote?.Id;
                // Id is overwritten from the DTO. A new Item can therefore carry a positive Id
                // that was not among the existing items.
                item.Id = itemDTO.Id;
                item.IdContratoDeVendaDeGraos = itemDTO.IdContratoDeVendaDeGraos;
                item.IdImovelRural = itemDTO.IdImovelRural;
                item.IdItem = itemDTO.ItemDeEstoque?.Id;
                item.IdLocalDeArmazenagem = itemDTO.IdLocalDeArmazenagem;
                item.InformacoesAdicionais = itemDTO.InformacoesAdicionais;
                item.IdNota = itemDTO.IdNota;
                item.IdRomaneio = itemDTO.IdRomaneio;
                item.IdUnidadeDeMedida = itemDTO.IdUnidadeDeMedida;
                item.IsIsentoDeRetencoes = itemDTO.IsIsentoDeRetencoes;
                item.PercDiferimentoIcms = itemDTO.PercDiferimentoIcms;
                item.Quantidade = itemDTO.Quantidade;
                item.ValorAcrescimosEDescontos = itemDTO.ValorAcrescimosEDescontos;
                item.ValorCofins = itemDTO.ValorCofins;
                item.ValorCofinsSt = itemDTO.ValorCofinsSt;
                item.ValorDesconto = itemDTO.ValorDesconto;
                item.ValorFrete = itemDTO.ValorFrete;
                item.ValorIcms = itemDTO.ValorIcms;
                item.ValorIcmsSt = itemDTO.ValorIcmsSt;
                item.ValorIcmsUfDestino = itemDTO.ValorIcmsUfDestino;
                item.ValorIcmsDesonerado = itemDTO.ValorIcmsDesonerado;
                item.ValorIpi = itemDTO.ValorIpi;
                item.ValorLiquido = itemDTO.ValorLiquido;
                item.ValorOutrasDespesas = itemDTO.ValorOutrasDespesas;
                item.ValorPis = itemDTO.ValorPis;
                item.ValorPisSt = itemDTO.ValorPisSt;
                item.ValorSeguro = itemDTO.ValorSeguro;
                item.ValorTotal = itemDTO.ValorTotal;
                item.ValorUnitario = itemDTO.ValorUnitario;
                item.IdContratoDeServicos = itemDTO.IdContratoDeServicos;
                item.CstIcms = itemDTO.CstIcms;
                item.CstPis = itemDTO.CstPis;
                item.CstCofins = itemDTO.CstCofins;
                item.Csosn = itemDTO.Csosn;
                item.ModalidadeBcIcms = itemDTO.ModalidadeBcIcms;
                item.ModalidadeBcIcmsSt = itemDTO.ModalidadeBcIcmsSt;
                item.ValorBcIcms = itemDTO.ValorBcIcms;
                item.ValorBcIcmsSt = itemDTO.ValorBcIcmsSt;
                item.ValorBcIcmsUfDestino = itemDTO.ValorBcIcmsUfDestino;
                item.ValorBcIcmsDesonerado = itemDTO.ValorBcIcmsDesonerado;
                item.ValorBcPis = itemDTO.ValorBcPis;
                item.ValorBcPisSt = itemDTO.ValorBcPisSt;
                item.ValorBcCofins = itemDTO.ValorBcCofins;
                item.ValorBcCofinsSt = itemDTO.ValorBcCofinsSt;
                item.AliquotaIcms = itemDTO.AliquotaIcms;
                item.AliquotaIcmsSt = itemDTO.AliquotaIcmsSt;
                item.AliquotaIcmsUfDestino = itemDTO.AliquotaIcmsUfDestino;
                item.AliquotaIcmsInterestadual = itemDTO.AliquotaIcmsInterestadual;
                item.AliquotaIcmsDesonerado = itemDTO.AliquotaIcmsDesonerado;
                item.AliquotaPis = itemDTO.AliquotaPis;
                item.AliquotaPisSt = itemDTO.AliquotaPisSt;
                item.AliquotaCofins = itemDTO.AliquotaCofins;
                item.AliquotaCofinsSt = itemDTO.AliquotaCofinsSt;
                item.MotivoDesoneracaoIcms = itemDTO.MotivoDesoneracaoIcms;
                item.TimeStamp = itemDTO.TimeStamp;
                item.PercReducaoBcIcms = itemDTO.PercReducaoBcIcms;
                item.CEnqIpi = itemDTO.CEnqIpi;
                item.CstIpi = itemDTO.CstIpi;
                item.AliquotaIpi = itemDTO.AliquotaIpi;
                // The IS group is read through null-conditional chains. When IbsCbsIs or its Is
                // part is absent, every IS field on the item becomes null, clearing earlier
                // values.
                item.IdCstIS = itemDTO.IbsCbsIs?.Is?.SituacaoTributaria?.Id;
                item.IdClassTribIS = itemDTO.IbsCbsIs?.Is?.ClasseTributaria?.Id;
                item.ValorBcIs = itemDTO.IbsCbsIs?.Is?.ValorBcIs;
                item.AliquotaIs = itemDTO.IbsCbsIs?.Is?.AliquotaIs;
                item.AliquotaIsEspecifica = itemDTO.IbsCbsIs?.Is?.AliquotaIsEspecifica;
                item.UTribIs = itemDTO.IbsCbsIs?.Is?.UTribIs;
                item.QuantidadeTributavelIs = itemDTO.IbsCbsIs?.Is?.QuantidadeTributavelIs;
                item.ValorIs = itemDTO.IbsCbsIs?.Is?.ValorIs;
                // Shortcut to the IBS/CBS group. Every field below becomes null when the group, or
                // the subgroup on its path, is missing.
                var ibsCbs = itemDTO.IbsCbsIs?.IbsCbs;
                item.IdCstIBSCBS = ibsCbs?.SituacaoTributaria?.Id;
                item.IdClassTribIBSCBS = ibsCbs?.ClasseTributaria?.Id;
                item.ValorBcIbsCbs = ibsCbs?.IbsCbsRegimeGeral?.ValorBcIbsCbs;
                item.AliquotaIbsUf = ibsCbs?.IbsCbsRegimeGeral?.IbsDaUF?.Aliquota;
                item.PercDiferimentoIbsUf = ibsCbs?.IbsCbsRegimeGeral?.IbsDaUF?.Diferido?.PercDiferimento;
                item.ValorDiferimentoIbsUf = ibsCbs?.IbsCbsRegimeGeral?.IbsDaUF?.Diferido?.ValorDiferimento;
                item.ValorDevolucaoTributoIbsUf = ibsCbs?.IbsCbsRegimeGeral?.IbsDaUF?.ValorDevolucaoTributo;
                item.PercReducaoAliquotaIbsUf = ibsCbs?.IbsCbsRegimeGeral?.IbsDaUF?.ReducaoDeAliquota?.PercReducaoAliquota;
                item.AliquotaEfetivaIbsUf = ibsCbs?.IbsCbsRegimeGeral?.IbsDaUF?.ReducaoDeAliquota?.AliquotaEfetiva;
                item.ValorIbsUf = ibsCbs?.IbsCbsRegimeGeral?.IbsDaUF?.ValorTributo;
                item.AliquotaIbsMunicipio = ibsCbs?.IbsCbsRegimeGeral?.IbsDoMunicipio?.Aliquota;
                item.PercDiferimentoIbsMunicipio = ibsCbs?.IbsCbsRegimeGeral?.IbsDoMunicipio?.Diferido?.PercDiferimento;
                item.ValorDiferimentoIbsMunicipio = ibsCbs?.IbsCbsRegimeGeral?.IbsDoMunicipio?.Diferido?.ValorDiferimento;
                item.ValorDevolucaoTributoIbsMunicipio = ibsCbs?.IbsCbsRegimeGeral?.IbsDoMunicipio?.ValorDevolucaoTributo;
                item.PercReducaoAliquotaIbsMunicipio = ibsCbs?.IbsCbsRegimeGeral?.IbsDoMunicipio?.ReducaoDeAliquota?.PercReducaoAliquota;
                item.AliquotaEfetivaIbsMunicipio = ibsCbs?.IbsCbsRegimeGeral?.IbsDoMunicipio?.ReducaoDeAliquota?.AliquotaEfetiva;
                item.ValorIbsMunicipio = ibsCbs?.IbsCbsRegimeGeral?.IbsDoMunicipio?.ValorTributo;
                item.ValorIbs = ibsCbs?.IbsCbsRegimeGeral?.ValorIbs;
                // Cbs is reached with '.' rather than '?.'. When IbsCbsRegimeGeral is null the
                // whole chain short-circuits to null. When IbsCbsRegimeGeral is present, its Cbs
                // must be non-null or a NullReferenceException is thrown here and in the lines
                // that follow.
                item.AliquotaCbs = ibsCbs?.IbsCbsRegimeGeral?.Cbs.Aliquota;
                item.PercDiferimentoCbs = ibsCbs?.IbsCbsRegimeGeral?.Cbs.Diferido?.PercDiferimento;
                item.ValorDiferimentoCbs = ibsCbs?.IbsCbsRegimeGeral?.Cbs.Diferido?.ValorDiferimento;
                item.ValorDevolucaoTributoCbs = ibsCbs?.IbsCbsRegimeGeral?.Cbs.ValorDevolucaoTributo;
                item.PercReducaoAliquotaCbs = ibsCbs?.IbsCbsRegimeGeral?.Cbs.ReducaoDeAliquota?.PercReducaoAliquota;
                item.AliquotaEfetivaCbs = ibsCbs?.IbsCbsRegimeGeral?.Cbs.ReducaoDeAliquota?.AliquotaEfetiva;
                item.ValorCbs = ibsCbs?.IbsCbsRegimeGeral?.Cbs.ValorTributo;
                item.CodigoCredPresOper = ibsCbs?.CreditoPresumidoOperacao?.Codigo;
                item.ValorBcCredPresOper = ibsCbs?.CreditoPresumidoOperacao?.ValorBaseDeCalculo;
                item.PercCredPresIbs = ibsCbs?.CreditoPresumidoOperacao?.CreditoPresumidoIbs?.PercentagemCredito;
                item.ValorCredPresIbs = ibsCbs?.CreditoPresumidoOperacao?.CreditoPresumidoIbs?.ValorCredito;
                item.ValorCredPresCondSusIbs = ibsCbs?.CreditoPresumidoOperacao?.CreditoPresumidoIbs?.ValorCreditoCondicaoSuspensiva;
                item.PercCredPresCbs = ibsCbs?.CreditoPresumidoOperacao?.CreditoPresumidoCbs?.PercentagemCredito;
                item.ValorCredPresCbs = ibsCbs?.CreditoPresumidoOperacao?.CreditoPresumidoCbs?.ValorCredito;
                item.ValorCredPresCondSusCbs = ibsCbs?.CreditoPresumidoOperacao?.CreditoPresumidoCbs?.ValorCreditoCondicaoSuspensiva;
                item.QBcMonofasia = ibsCbs?.IbsCbsMonofasico?.IbsCbsMonofasicoPadrao?.QuantidadeTributada;
                item.AliquotaAdRemIbs = ibsCbs?.IbsCbsMonofasico?.IbsCbsMonofasicoPadrao?.AliquotaIbs;
                item.AliquotaAdRemCbs = ibsCbs?.IbsCbsMonofasico?.IbsCbsMonofasicoPadrao?.AliquotaCbs;
                item.ValorIbsMonofasico = ibsCbs?.IbsCbsMonofasico?.IbsCbsMonofasicoPadrao?.ValorIbs;
                item.ValorCbsMonofasica = ibsCbs?.IbsCbsMonofasico?.IbsCbsMonofasicoPadrao?.ValorCbs;
                item.QBcMonofasiaRetencao = ibsCbs?.IbsCbsMonofasico?.IbsCbsMonofasicoSujeitoARetencao?.QuantidadeTributada;
                item.AliquotaAdRemIbsRetencao = ibsCbs?.IbsCbsMonofasico?.IbsCbsMonofasicoSujeitoARetencao?.AliquotaIbs;
                item.ValorIbsMonofasicoRetencao = ibsCbs?.IbsCbsMonofasico?.IbsCbsMonofasicoSujeitoARetencao?.ValorIbs;
                item.AliquotaAdRemCbsRetencao = ibsCbs?.IbsCbsMonofasico?.IbsCbsMonofasicoSujeitoARetencao?.AliquotaCbs;
                item.ValorCbsMonofasicaRetencao = ibsCbs?.IbsCbsMonofasico?.IbsCbsMonofasicoSujeitoARetencao?.ValorCbs;
                item.QBcMonofasiaRetida = ibsCbs?.IbsCbsMonofasico?.IbsCbsMonofasicoRetidoAnteriormente?.QuantidadeTributada;
                item.AliquotaAdRemIbsRetida = ibsCbs?.IbsCbsMonofasico?.IbsCbsMonofasicoRetidoAnteriormente?.AliquotaIbs;
                item.ValorIbsMonofasicoRetido = ibsCbs?.IbsCbsMonofasico?.IbsCbsMonofasicoRetidoAnteriormente?.ValorIbs;
                item.AliquotaAdRemCbsRetida = ibsCbs?.IbsCbsMonofasico?.IbsCbsMonofasicoRetidoAnteriormente?.AliquotaCbs;
                item.ValorCbsMonofasicaRetida = ibsCbs?.IbsCbsMonofasico?.IbsCbsMonofasicoRetidoAnteriormente?.ValorCbs;
                // For the deferred single-phase group, the item's deferral-percentage fields are
                // filled from that group's AliquotaIbs and AliquotaCbs values.
                item.PercDiferimentoIbsMonofasia = ibsCbs?.IbsCbsMonofasico?.IbsCbsMonofasicoDiferido?.AliquotaIbs;
                item.ValorIbsMonofasicoDiferido = ibsCbs?.IbsCbsMonofasico?.IbsCbsMonofasicoDiferido?.ValorIbs;
                item.PercDiferimentoCbsMonofasia = ibsCbs?.IbsCbsMonofasico?.IbsCbsMonofasicoDiferido?.AliquotaCbs;
                item.ValorCbsMonofasicaDiferida = ibsCbs?.IbsCbsMonofasico?.IbsCbsMonofasicoDiferido?.ValorCbs;
                item.ValorTotalIbsMonofasicoItem = ibsCbs?.IbsCbsMonofasico?.TotalIbsMonofasico;
                item.ValorTotalCbsMonofasicaItem = ibsCbs?.IbsCbsMonofasico?.TotalCbsMonofasico;
                item.ValorIbsTransferido = ibsCbs?.TransferenciaDeCredito?.ValorIbs;
                item.ValorCbsTransferido = ibsCbs?.TransferenciaDeCredito?.ValorCbs;
                item.CompetApurCredPresIbsZfm = ibsCbs?.CreditoPresumidoIbsZfm?.CompetenciaApuracao;
                item.TipoCredPresIbsZfm = ibsCbs?.CreditoPresumidoIbsZfm?.Tipo;
                item.ValorCredPresIbsZfm = ibsCbs?.CreditoPresumidoIbsZfm?.Valor;
                // The regular-taxation subgroup exposes plain Id values, unlike the nested
                // SituacaoTributaria and ClasseTributaria objects used above.
                item.IdCstRegularIbsCbs = ibsCbs?.IbsCbsRegimeGeral?.TributacaoRegular?.IdSituacaoTributaria;
                item.IdClassTribRegularIbsCbs = ibsCbs?.IbsCbsRegimeGeral?.TributacaoRegular?.IdClasseTributaria;
                item.AliquotaRegularIbsUf = ibsCbs?.IbsCbsRegimeGeral?.TributacaoRegular?.AliquotaIbsUf;
                item.ValorRegularIbsUf = ibsCbs?.IbsCbsRegimeGeral?.TributacaoRegular?.ValorIbsUf;
                item.AliquotaRegularIbsMunicipio = ibsCbs?.IbsCbsRegimeGeral?.TributacaoRegular?.AliquotaIbsMunicipio;
                item.ValorRegularIbsMunicipio = ibsCbs?.IbsCbsRegimeGeral?.TributacaoRegular?.ValorIbsMunicipio;
                item.AliquotaRegularCbs = ibsCbs?.IbsCbsRegimeGeral?.TributacaoRegular?.AliquotaCbs;
                item.ValorRegularCbs = ibsCbs?.IbsCbsRegimeGeral?.TributacaoRegular?.ValorCbs;

                // Every DTO item, reused or new, goes back into Itens here, in the DTO's order.
                AdicionaItem(item);

                // Origin crops are cleared on the item itself. For a reused item this drops its
                // previous entries, and a null DTO list leaves the item with none.
                item.RemoveLavourasDeOrigem(item.LavourasDeOrigem.ToList());
                if (itemDTO.LavourasDeOrigem != null) {
                    foreach (var lavouraDeOrigemDTO in itemDTO.LavourasDeOrigem) {
                        // Origin crops are never reused by Id; a new object is always built, and
                        // the DTO Id is copied onto it.
                        var lavouraDeOrigem = new LavouraDeOrigem {
                            Id = lavouraDeOrigemDTO.Id,
                            IdLavoura = lavouraDeOrigemDTO.IdLavoura,
                            Percentagem = lavouraDeOrigemDTO.Percentagem,
                            Quantidade = lavouraDeOrigemDTO.Quantidade
                        };
                        item.AdicionaLavouraDeOrigem(lavouraDeOrigem);
                    }
                }
            }


            if (notaDTO.AlteracaoDeDuplicatas == null) {//não veio a instrução do que fazer com as duplicatas na dto
                // Installments are matched on IdContaAReceber rather than Id. Only those already
                // linked to a receivable (key > 0) can be reused, and any other installment is
                // rebuilt as a new Duplicata.
                var duplicatasExistentes = Duplicatas.Where(d => d.IdContaAReceber > 0).ToDictionary(d => d.IdContaAReceber);
                RemoveDuplicatas(Duplicatas.ToList());
                foreach (var duplicataDTO in notaDTO.Duplicatas) {
                    var duplicata = duplicataDTO.IdContaAReceber > 0 && duplicatasExistentes.ContainsKey(duplicataDTO.IdContaAReceber) ? duplicatasExistentes[duplicataDTO.IdContaAReceber] : new Duplicata();
                    duplicata.DataVencimento = duplicataDTO.DataVencimento;
                    duplicata.IdContaAReceber = duplicataDTO.IdContaAReceber;
                    duplicata.IdPrevisao = duplicataDTO.IdPrevisao;
                    duplicata.IdNota = duplicataDTO.IdNota;
                    // Itens already holds the rebuilt items here, so the first item from the DTO
                    // decides the value. It stores IdUnidadeMae of that item's UnidadeDeNegocio,
                    // not IdUnidadeDeNegocio itself, and stores null when there are no items or
                    // the credit codification has no business unit.
                    duplicata.IdUnidadeDeNegocio = Itens.Any() && Itens.First().CodificacaoDoCredito?.IdUnidadeDeNegocio != null ? Itens.First().CodificacaoDoCredito.UnidadeDeNegocio.IdUnidadeMae : null;//todos as codificações tem a mesma codificacao do credito, sendo assim esse campo é ok. Isso quando tem item, se é feito faturas de pedido, esse campo nao eh setado aqui e sim na hora de gerar o pedido de venda
                    duplicata.NumeroParcela = duplicataDTO.NumeroParcela;
                    // The DTO's Valor becomes the installment's principal, which the proportional
                    // split below uses as its weight.
                    duplicata.ValorPrincipal = duplicataDTO.Valor;
                    duplicata.ValorDasRetencoes = duplicataDTO.ValorDasRetencoes;

                    AdicionaDuplicata(duplicata);
                }
            }

            // The adjustment runs only for fatura invoices with at least one installment and a
            // loaded order. This guarantees that Duplicatas.Last() below has an element. It
            // applies whether installments were rebuilt above or kept.
            if (IsNotaFiscalFatura && Duplicatas.Any() && Pedido != null) {
                // Example: order total 1000 and ValorLiquido 950 give variacao 50, so acrescimo is
                // 50 and desconto is 0. With ValorLiquido 1030, variacao is -30, so acrescimo is 0
                // and desconto is 30. At most one of the two is ever non-zero.
                decimal variacaoDoPreco = Pedido.ValorTotal - ValorLiquido;
                decimal acrescimoDesteEvento = variacaoDoPreco > 0 ? variacaoDoPreco : 0;
                decimal descontoDesteEvento = variacaoDoPreco < 0 ? (-1) * variacaoDoPreco : 0;

                // The repository is queried only when there are receivable Ids; otherwise an empty
                // list makes both already-posted sums zero.
                var recebimentosDosTitulos = IdsContasAReceber.Any() ? repositorio.RecebimentosDeTitulos.ListaRecebimentosDosTitulos(IdsContasAReceber) : new List<RecebimentoDeTituloBO>();
                decimal acrescimosJaLancados = recebimentosDosTitulos.Any() ? recebimentosDosTitulos.Sum(r => r.ValorDeOutrosAcrescimos) : 0;
                decimal descontosJaLancados = recebimentosDosTitulos.Any() ? recebimentosDosTitulos.Sum(r => r.ValorDosDescontos) : 0;

                // Already-posted amounts are subtracted so only the remainder is charged. Example:
                // acrescimo 50 with 20 already received leaves 30. If more was posted than the
                // current gap, the remainder is negative and is spread as a negative value.
                decimal acrescimosQueFaltamSerLancados = acrescimoDesteEvento - acrescimosJaLancados;
                decimal descontosQueFaltamSerAplicados = descontoDesteEvento - descontosJaLancados;
                // The guard tests the event amounts, not the remainders. When the gap is fully
                // posted (50 due, 50 posted), the loop still runs and writes zeros. When both
                // event amounts are zero, the installment fields keep their previous values.
                if (acrescimoDesteEvento > 0 || descontoDesteEvento > 0) {
                    foreach (var duplicata in Duplicatas) {
                        // Each installment's weight is its principal divided by
                        // ValorTotalDasDuplicatas. A zero divisor makes decimal division throw
                        // DivideByZeroException.
                        decimal porcentagemSobreTotalDasParcelas = duplicata.ValorPrincipal / ValorTotalDasDuplicatas;
                        // Shares are rounded to cents with decimal.Round's default mode, which
                        // rounds halves to even. Example: 100 remaining over three equal
                        // installments gives 33.33 each, totalling 99.99.
                        duplicata.ValorDosAcrescimosAReceber = decimal.Round(acrescimosQueFaltamSerLancados * porcentagemSobreTotalDasParcelas, 2);
                        duplicata.ValorDosDescontosAAplicar = decimal.Round(descontosQueFaltamSerAplicados * porcentagemSobreTotalDasParcelas, 2);
                    }

                    // The rounding leftover is whatever the rounded shares missed. In the example
                    // above, 100 − 99.99 = 0.01. It can be negative when rounding overshoots.
                    decimal acrescimoDaPrimeiraParcelaEhAcrescidoNaUltima = acrescimosQueFaltamSerLancados - Duplicatas.Sum(d => d.ValorDosAcrescimosAReceber);
                    decimal descontoDaPrimeiraParcelaEhAcrescidoNaUltima = descontosQueFaltamSerAplicados - Duplicatas.Sum(d => d.ValorDosDescontosAAplicar);
                    // The leftover goes onto the last installment in collection order, so the
                    // installment amounts add up exactly to the remainders. In the example, the
                    // last installment becomes 33.34.
                    Duplicatas.Last().ValorDosAcrescimosAReceber += acrescimoDaPrimeiraParcelaEhAcrescidoNaUltima;
                    Duplicatas.Last().ValorDosDescontosAAplicar += descontoDaPrimeiraParcelaEhAcrescidoNaUltima;
                }
            }

            
            // Volumes follow the same snapshot-by-Id, clear and refill pattern as items. Positive
            // Ids not sent in the DTO are dropped.
            var volumesExistentes = Volumes.Where(v => v.Id > 0).ToDictionary(v => v.Id);
            RemoveVolumes(Volumes.ToList());
            foreach (var volumeDTO in notaDTO.Volumes) {
                var volume = volumeDTO.Id > 0 && volumesExistentes.ContainsKey(volumeDTO.Id) ? volumesExistentes[volumeDTO.Id] : new Volume();
                volume.Especie = volumeDTO.Especie;
                // As with items, Id is copied from the DTO even onto a newly created Volume.
                volume.Id = volumeDTO.Id;
                volume.IdNota = volumeDTO.IdNota;
                volume.PesoBruto = volumeDTO.PesoBruto;
                volume.PesoLiquido = volumeDTO.PesoLiquido;
                volume.Quantidade = volumeDTO.Quantidade;

                AdicionaVolume(volume);
            }

            // Events are matched by Id in the same way. An event absent from the DTO is removed
            // from the invoice.
            var eventosExistentes = Eventos.Where(v => v.Id > 0).ToDictionary(v => v.Id);
            RemoveEventos(Eventos.ToList());
            foreach (var eventoDTO in notaDTO.Eventos) {
                var evento = eventoDTO.Id > 0 && eventosExistentes.ContainsKey(eventoDTO.Id) ? eventosExistentes[eventoDTO.Id] : new Evento();
                evento.ArquivoXml = eventoDTO.ArquivoXml;
                evento.DataEHora = eventoDTO.DataEHora;
                evento.Id = eventoDTO.Id;
                evento.IdNota = eventoDTO.IdNota;
                evento.CodigoSituacao = eventoDTO.CodigoSituacao;
                evento.NomeEvento = eventoDTO.NomeEvento;
                evento.NumeroProtocolo = eventoDTO.NumeroProtocolo;

                AdicionaEvento(evento);
            }

            // Referenced notes are matched by Id like the other children. A null list in the DTO
            // is treated as empty, so it clears all references instead of throwing.
            var notasReferenciadasExistentes = NotasReferenciadas.Where(v => v.Id > 0).ToDictionary(v => v.Id);
            RemoveNotasReferenciadas(NotasReferenciadas.ToList());
            foreach (var notasReferenciadasDTO in notaDTO.NotasReferenciadas ?? new List<NotaFiscalDeSaidaDTO.NotaReferenciadaDTO>()) {
                var notaReferenciada = notasReferenciadasDTO.Id > 0 && notasReferenciadasExistentes.ContainsKey(notasReferenciadasDTO.Id) ? notasReferenciadasExistentes[notasReferenciadasDTO.Id] : new NotaReferenciada();
                notaReferenciada.Id = notasReferenciadasDTO.Id;
                notaReferenciada.IdNota = notasReferenciadasDTO.IdNota;
                notaReferenciada.ChaveDeAcesso = notasReferenciadasDTO.ChaveDeAcesso;

                AdicionaNotaReferenciada(notaReferenciada);
            }

            // Withholdings are never reused. Each one is rebuilt as a new RetencaoBO that carries
            // the DTO's Id, so identity is kept only through that value.
            RemoveRetencoes(Retencoes.ToList());
            foreach (var retencaoDTO in notaDTO.Retencoes) {
                var retencaoBO = new RetencaoBO {
                    Id = retencaoDTO.Id,
                    Valor = retencaoDTO.Valor,
                    Percentagem = retencaoDTO.Percentagem,
                    IdContaDebito = retencaoDTO.IdContaDebito,
                    IdNota = retencaoDTO.IdNota,
                    NomeDaRetencao = retencaoDTO.NomeDaRetencao
                };

                AdicionaRetencao(retencaoBO);
            }

            // The agricultural block is replaced wholesale with a new object. A missing transit
            // guide becomes null, and a null Defensivos list stays null because of the '?.' before
            // Select.
            if (notaDTO.DadosAgropecuarios != null) {
                DadosAgropecuarios = new DadosAgropecuariosNFeBO {
                    Tipo = notaDTO.DadosAgropecuarios.Tipo,
                    GuiaDeTransito = notaDTO.DadosAgropecuarios.GuiaDeTransito != null ? new DadosAgropecuariosNFeBO.GuiaDeTransitoBO {
                        Numero = notaDTO.DadosAgropecuarios.GuiaDeTransito.Numero,
                        Serie = notaDTO.DadosAgropecuarios.GuiaDeTransito.Serie,
                        UFDeEmissao = notaDTO.DadosAgropecuarios.GuiaDeTransito.UFDeEmissao,
                        Tipo = notaDTO.DadosAgropecuarios.GuiaDeTransito.Tipo
                    } : null,
                    Defensivos = notaDTO.DadosAgropecuarios.Defensivos?.Select(d => new DadosAgropecuariosNFeBO.DefensivoBO {
                        CpfDoResponsavel = d.CpfDoResponsavel,
                        NumeroDoReceituario = d.NumeroDoReceituario
                    }).ToList()
                };
            } else {
                // A DTO without agricultural data clears any block the invoice had before.
                DadosAgropecuarios = null;
            }

        }
    }
}
