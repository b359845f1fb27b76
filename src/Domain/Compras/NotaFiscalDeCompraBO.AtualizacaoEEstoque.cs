/*
 * Copies an edited purchase invoice from its DTO into this business object, validates it, and
 * turns its items into stock entry movements. Atualiza overwrites the header fields and then
 * rebuilds the item, retention and referenced-invoice collections. It reuses child objects that
 * already exist, matching items and referenced invoices by Id and retentions by tax name, so state
 * already loaded on them is kept. Valida runs every check, gathers all messages in one
 * StringBuilder and throws a single Exception holding one message per line.
 * GeraMovimentosDeEstoque builds one ENTRADA movement for each item that has a storage location
 * and returns the list without saving it here.
 */
using Constants.VO;
using DataTransfer.DTO;
using Domain.ContabilidadeGerencial;
using Domain.Estoques;
using Infra.TypeExtension;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Domain.Compras
{
    public partial class NotaFiscalDeCompraBO : BasicBO
    {
        /// <summary>
        /// Header fields, including Id and TimeStamp, are copied as they come from the DTO. Each
        /// child collection is then snapshotted, cleared and refilled from the DTO.
        /// </summary>
        public void Atualiza(NotaFiscalDeCompraDTO notaDTO)
        {
            ChaveDeAcesso = notaDTO.ChaveDeAcesso;
            ClassificacaoContabilDoDesconto = notaDTO.ClassificacaoContabilDoDesconto;
            ClassificacaoContabilDoCredito = notaDTO.ClassificacaoContabilDoCredito;
            CodigoDocumentoFiscalIcms = notaDTO.CodigoDocumentoFiscalIcms;
            DataDeEmissao = notaDTO.DataDeEmissao;
            DataDeEntrada = notaDTO.DataDeEntrada;
            DataDeVencimento = notaDTO.DataDeVencimento;
            Id = notaDTO.Id;
            IdAnoAgricola = notaDTO.IdAnoAgricola;
            IdArquivoPdf = notaDTO.IdArquivoPdf;
            IdArquivoRSE = notaDTO.IdArquivoRSE;
            IdArquivoXml = notaDTO.IdArquivoXml;
            IdEmpresa = notaDTO.IdEmpresa;
            IdFornecedor = notaDTO.IdFornecedor;
            IdInscricaoEstadual = notaDTO.IdInscricaoEstadual;
            IdNotaDeDebito = notaDTO.IdNotaDeDebito;
            IdPesagem = notaDTO.IdPesagem;
            IdRemetente = notaDTO.IdRemetente;
            IdTipoDeEntrada = notaDTO.IdTipoDeEntrada;
            IdUnidadeDeNegocio = notaDTO.IdUnidadeDeNegocio;
            ModalidadeFrete = notaDTO.ModalidadeFrete;
            NaturezaDaOperacao = notaDTO.NaturezaDaOperacao;
            NumeroNotaFiscal = notaDTO.NumeroNotaFiscal;
            Observacao = notaDTO.Observacao;
            InformacoesComplementares = notaDTO.InformacoesComplementares;
            SerieNotaFiscal = notaDTO.SerieNotaFiscal;
            SiglaDoEstadoDeOrigem = notaDTO.SiglaDoEstadoDeOrigem;
            SiglaDoEstadoDeDestino = notaDTO.SiglaDoEstadoDeDestino;
            SituacaoDeCompraSemOrdem = notaDTO.SituacaoDeCompraSemOrdem;
            Tag1 = notaDTO.Tag1;
            TimeStamp = notaDTO.TimeStamp;
            TipoDeOperacao = notaDTO.TipoDeOperacao;
            ValorDoDesconto = notaDTO.ValorDoDesconto;
            ValorImpostosARecuperar = notaDTO.ValorImpostosARecuperar;
            ValorLiquido = notaDTO.ValorLiquido;
            ValorTotalDasRetencoesPersistidas = notaDTO.ValorTotalDasRetencoesPersistidas;
            ValorTotalDosProdutos = notaDTO.ValorTotalDosProdutos;

            // The snapshot must be taken before RemoveItens clears the collection. ToDictionary
            // throws if two existing items share an Id.
            Dictionary<int, Item> itensSalvos = Itens.ToDictionary(i => i.Id);

            RemoveItens();
            foreach (NotaFiscalDeCompraDTO.Item itemDTO in notaDTO.Itens)
            {
                // A DTO item whose Id matches a saved item reuses that object, otherwise a new
                // Item is made. Example: saved Ids {10, 11} and DTO Ids {11, 0} give item 11
                // reused, a new item for 0, and item 10 not added back.
                Item item = itensSalvos.ContainsKey(itemDTO.Id) ? itensSalvos[itemDTO.Id] : new Item();
                AdicionaItem(item);
                item.CfopEntrada = itemDTO.CfopEntrada;
                item.CfopSaida = itemDTO.CfopSaida;
                item.ClassificacaoContabil = itemDTO.ClassificacaoContabil?.Clona();
                // When the DTO has no ItemDeImobilizado, this and the other asset fields below
                // become null. LeituraHorimetro falls back to zero instead.
                item.CodigoDeFrota = itemDTO.ItemDeImobilizado?.CodigoDeFrota;
                item.CodigoDoProduto = itemDTO.CodigoDoProduto;
                item.DataDaNotaFiscal = itemDTO.DataDaNotaFiscal;
                item.DescricaoDeItemDeImobilizado = itemDTO.ItemDeImobilizado?.Descricao;
                item.Destino = itemDTO.Destino;
                item.Especialidade = itemDTO.ItemDeImobilizado?.Especialidade;
                item.Especificacoes = itemDTO.Especificacoes;
                item.GeraCreditoIcms = itemDTO.GeraCreditoIcms;
                item.GeraCreditoIcmsSt = itemDTO.GeraCreditoIcmsSt;
                item.GeraCreditoIpi = itemDTO.GeraCreditoIpi;
                item.Id = itemDTO.Id;
                item.IdClassificaoDeProduto = itemDTO.ClassificacaoDoProduto?.Id;
                item.IdCliente = itemDTO.IdCliente;
                item.IdItem = itemDTO.IdItem;
                item.IdItemDeImobilizado = itemDTO.ItemDeImobilizado?.Id;
                item.IdItemDeOrdemDeCompra = itemDTO.IdItemDeOrdemDeCompra;
                item.IdLocalDeArmazenagem = itemDTO.IdLocalDeArmazenagem;
                item.IdLocalDeArmazenagemDeOrigem = itemDTO.IdLocalDeArmazenagemDeOrigem;
                item.IdMoedaDaOrdemDeCompra = itemDTO.IdMoedaDaOrdemDeCompra;
                item.IdNota = itemDTO.IdNota;
                item.IdOrdemDeCompra = itemDTO.IdOrdemDeCompra;
                item.IdUnidade = itemDTO.IdUnidade;
                item.IdUnidadeDeMedidaDaOrdemDeCompra = itemDTO.IdUnidadeDeMedidaDaOrdemDeCompra;
                item.LeituraHorimetro = itemDTO.ItemDeImobilizado?.LeituraHorimetro ?? decimal.Zero;
                // A new MesDeReferenciaBO is built from the DTO's Mes and Ano, or null when the
                // DTO has none.
                item.MesDeReferencia = itemDTO.MesDeReferencia == null ? null : new MesDeReferenciaBO
                {
                    Mes = itemDTO.MesDeReferencia.Mes,
                    Ano = itemDTO.MesDeReferencia.Ano
                };
                item.NomeDoLocalDeArmazenagem = itemDTO.NomeDoLocalDeArmazenagem;
                item.IdLote = itemDTO.Lote?.Id;
                item.NumeroDoPedido = itemDTO.NumeroDoPedido;
                item.NumeroESerieDaNotaFiscal = itemDTO.NumeroESerieDaNotaFiscal;
                item.Quantidade = itemDTO.Quantidade;
                item.QuantidadeDescontos = itemDTO.QuantidadeDescontos;
                item.QuantidadeLiquida = itemDTO.QuantidadeLiquida;
                item.TimeStamp = itemDTO.TimeStamp;
                item.Valor = itemDTO.Valor;
                item.ValorAcrescimosEDescontos = itemDTO.ValorAcrescimosEDescontos;
                item.ValorDesconto = itemDTO.ValorDesconto;
                item.ValorFinalLiquido = itemDTO.ValorFinalLiquido;
                item.ValorFrete = itemDTO.ValorFrete;
                item.ValorIcms = itemDTO.ValorIcms;
                item.ValorIcmsSt = itemDTO.ValorIcmsSt;
                item.ValorIpi = itemDTO.ValorIpi;
                item.ValorLiquido = itemDTO.ValorLiquido;
                item.ValorLiquidoEmMoedaEstrangeira = itemDTO.ValorLiquidoEmMoedaEstrangeira;
                item.ValorNaoReembolsavel = itemDTO.ValorNaoReembolsavel;
                item.ValorOutrasDespesas = itemDTO.ValorOutrasDespesas;
                item.ValorRateioFrete = itemDTO.ValorRateioFrete;
                item.ValorSeguro = itemDTO.ValorSeguro;
                item.ValorUnitario = itemDTO.ValorUnitario;
                item.ValorUnitarioMedioDaOrdemDeCompra = itemDTO.ValorUnitarioMedioDaOrdemDeCompra;
                item.ValorPis = itemDTO.ValorPis;
                item.ValorPisSt = itemDTO.ValorPisSt;
                item.ValorCofins = itemDTO.ValorCofins;
                item.ValorCofinsSt = itemDTO.ValorCofinsSt;
                item.CstIcmsOrigem = itemDTO.CstIcmsOrigem;
                item.CstIcmsDestino = itemDTO.CstIcmsDestino;
                item.CstPis = itemDTO.CstPis;
                item.CstCofins = itemDTO.CstCofins;
                item.ValorBcIcms = itemDTO.ValorBcIcms;
                item.ValorBcIcmsSt = itemDTO.ValorBcIcmsSt;
                item.ValorBcPis = itemDTO.ValorBcPis;
                item.ValorBcPisSt = itemDTO.ValorBcPisSt;
                item.ValorBcCofins = itemDTO.ValorBcCofins;
                item.ValorBcCofinsSt = itemDTO.ValorBcCofinsSt;
                item.AliquotaIcms = itemDTO.AliquotaIcms;
                item.AliquotaIcmsSt = itemDTO.AliquotaIcmsSt;
                item.AliquotaPis = itemDTO.AliquotaPis;
                item.AliquotaPisSt = itemDTO.AliquotaPisSt;
                item.AliquotaCofins = itemDTO.AliquotaCofins;
                item.AliquotaCofinsSt = itemDTO.AliquotaCofinsSt;

                // Runs only when the item already carries an ItemDeEstoque. Product master fields
                // take the DTO value only when it is non-blank, so a blank DTO field never erases
                // stored data.
                if (item.ItemDeEstoque != null)
                {
                    item.ItemDeEstoque.CodigoExcecaoIpi = string.IsNullOrWhiteSpace(itemDTO.CodigoExcecaoIpiDoProduto) ? item.ItemDeEstoque.CodigoExcecaoIpi : itemDTO.CodigoExcecaoIpiDoProduto;
                    item.ItemDeEstoque.CodigoNcm = string.IsNullOrWhiteSpace(itemDTO.CodigoNcmDoProduto) ? item.ItemDeEstoque.CodigoNcm : itemDTO.CodigoNcmDoProduto;
                    // GTIN follows a different rule from the fields around it. It is filled only
                    // while the stored value is blank, and only from a non-null DTO value that is
                    // not "SEM GTIN" in any letter case. A stored GTIN is never replaced, and "sem
                    // gtin" leaves a blank one blank.
                    item.ItemDeEstoque.GTIN = string.IsNullOrWhiteSpace(item.ItemDeEstoque.GTIN) && itemDTO.GTINDoProduto != null && itemDTO.GTINDoProduto.ToUpper() != "SEM GTIN" ? itemDTO.GTINDoProduto : item.ItemDeEstoque.GTIN;
                    item.ItemDeEstoque.Cest = string.IsNullOrWhiteSpace(itemDTO.Cest) ? item.ItemDeEstoque.Cest : itemDTO.Cest;
                    item.ItemDeEstoque.OrigemMercadoria = string.IsNullOrWhiteSpace(itemDTO.OrigemMercadoria) ? item.ItemDeEstoque.OrigemMercadoria : itemDTO.OrigemMercadoria;
                }
            }

            // Retentions are matched by NomeDoImposto, not by Id. ToDictionary throws if two
            // existing retentions share a tax name.
            Dictionary<string, Retencao> retencoesSalvas = Retencoes.Itens.ToDictionary(r => r.NomeDoImposto);
            RemoveRetencoes();
            // The retention totals are copied from the DTO, not recomputed from the lines.
            Retencoes.PercentagemTotal = notaDTO.Retencoes.PercentagemTotal;
            Retencoes.ValorDaBaseDeCalculo = notaDTO.Retencoes.ValorDaBaseDeCalculo;
            Retencoes.ValorTotal = notaDTO.Retencoes.ValorTotal;
            foreach (NotaFiscalDeCompraDTO.Retencao retencaoDTO in notaDTO.Retencoes.Itens)
            {
                // A reused retention object is matched by tax name and then takes the Id from the
                // DTO. Unlike items, it is added only after its fields are set.
                Retencao retencao = retencoesSalvas.ContainsKey(retencaoDTO.NomeDoImposto) ? retencoesSalvas[retencaoDTO.NomeDoImposto] : new Retencao();
                retencao.Id = retencaoDTO.Id;
                retencao.IdNota = retencaoDTO.IdNota;
                retencao.NomeDoImposto = retencaoDTO.NomeDoImposto;
                retencao.Percentagem = retencaoDTO.Percentagem;
                retencao.TimeStamp = retencaoDTO.TimeStamp;
                retencao.Valor = retencaoDTO.Valor;
                AdicionaRetencao(retencao);
            }

            // Referenced invoices are matched by Id. Only the two reference ids are copied onto
            // them.
            Dictionary<int, NotaReferenciada> notasSalvas = NotasReferenciadas.ToDictionary(n => n.Id);
            RemoveNotasReferenciadas();
            foreach (NotaFiscalDeCompraDTO.NotaReferenciada notaReferenciadaDTO in notaDTO.NotasReferenciadas)
            {
                NotaReferenciada notaReferenciada = notasSalvas.ContainsKey(notaReferenciadaDTO.Id) ? notasSalvas[notaReferenciadaDTO.Id] : new NotaReferenciada();
                AdicionaNotaReferenciada(notaReferenciada);
                notaReferenciada.IdNotaDeFornecedorReferenciada = notaReferenciadaDTO.IdNotaDeFornecedorReferenciada;
                notaReferenciada.IdNotaDeSaidaReferenciada = notaReferenciadaDTO.IdNotaDeSaidaReferenciada;
            }
        }

        /// <summary>
        /// Every check appends to the same buffer, so the caller gets every problem at once. Checks
        /// that need session permissions or system parameters call the local functions below. Those
        /// calls sit after &amp;&amp; tests, so the repository is queried only when the earlier
        /// conditions hold.
        /// </summary>
        public void Valida()
        {            
            StringBuilder erros = new StringBuilder();
            const int Margem = 100;
            // Allows years within 100 of the current one. If today is in 2024, only years 1924 to
            // 2124 pass, so an unset DateTime (year 1) is reported as invalid.
            int anoInferior = DateTime.Today.Year - Margem, anoSuperior = DateTime.Today.Year + Margem;

            if (DataDeEmissao.Year < anoInferior || DataDeEmissao.Year > anoSuperior)
                erros.AppendLine("Data de emissão inválida!");

            if (DataDeEntrada.Year < anoInferior || DataDeEntrada.Year > anoSuperior)
                erros.AppendLine("Data de entrada inválida!");

            // The comparison is against midnight today, so an entry date with a time of day later
            // today also counts as being in the future.
            if (DataDeEntrada > DateTime.Today)
                erros.AppendLine("A data de entrada está no futuro!");

            if (DataDeEmissao > DateTime.Today)
                erros.AppendLine("A data de emissão está no futuro!");

            // DataDeVencimento may be null. DateTime.MinValue is treated as no due date.
            bool possuiVencimento = DataDeVencimento != null && DataDeVencimento > DateTime.MinValue;

            // At most one due-date message is added. The entry-date test runs only when the
            // emission-date test did not fire, for example when the due date is before emission
            // but the user has that permission.
            if (possuiVencimento && DataDeVencimento < DataDeEmissao && !isAceitarVencimentoInferiorADataDeEmissao())
                erros.AppendLine("Vencimento inferior à data de emissão!");
            else if (possuiVencimento && DataDeVencimento < DataDeEntrada && !isAceitarVencimentoInferiorADataDeEntrada())
                erros.AppendLine("Vencimento inferior à data de entrada!");

            // A number of 0, or a series that is null, empty or whitespace, fails the check.
            if (NumeroNotaFiscal == 0 || string.IsNullOrEmpty(SerieNotaFiscal) || SerieNotaFiscal.Trim().Length == 0)
                erros.AppendLine("É necessário informar o número e série da nota fiscal!");

            if (IdTipoDeEntrada == 0)
                erros.AppendLine("Tipo de entrada não informado!");

            if (IdFornecedor == 0)
                erros.AppendLine("Fornecedor não informado!");

            // When the parameter is on, Fornecedor must be loaded. A CNPJ/CPF whose ToLong result
            // is 0 counts as missing.
            if (isBloquearFornecedoresSemCnpjCpf() && Fornecedor.CnpjCpf.ToLong() == 0)
                erros.AppendLine("O fornecedor não possui CNPJ/CPF!");

            if (IdEmpresa == null || IdEmpresa.Value == 0)
                erros.AppendLine("Destinatário não informado!");

            // The message wording depends on IsVerticalAgricola, but the check is the same.
            if (IdAnoAgricola == 0)
                erros.AppendLine(IsVerticalAgricola ? "Ano agrícola não informado!" : "Ano de competência não cadastrado!");

            // A zero net value is accepted only for sales returns and for shipments or transfers.
            if (ValorLiquido == decimal.Zero && !IsDevolucaoDeVenda && !IsRemessaOuTransferencia)
                erros.AppendLine("O valor total da nota não pode ser zero!");

            if (isUnidadeDeNegocioObrigatoria() && IdUnidadeDeNegocio == null)
                erros.AppendLine("Unidade de negócio não informada!");

            if (TipoDeEntrada == TipoDeEntradaVO.DespesasReembolsaveis && (IdNotaDeDebito == null || IdNotaDeDebito == 0))
                erros.AppendLine("Número da nota de débito não informado!");

            // Each item validates itself against this invoice. Its exception message is split on
            // '\n' and each part is prefixed with the item's 1-based position. An item at index 2
            // throwing "A\nB" gives "Item 3: A" and "Item 3: B".
            for (int i = 0; i < Itens.Count; i++)
            {
                try
                {
                    Itens[i].Valida(this);
                }
                catch (Exception ex)
                {
                    foreach (string erro in ex.Message.Split(new char[] { '\n' }, StringSplitOptions.RemoveEmptyEntries))
                        erros.AppendLine(string.Format("Item {0}: {1}", i + 1, erro));
                }
            }

            // Collects the distinct names of products that require weighing, and a single message
            // lists them all, joined with ", ". This applies only when no Pesagem is attached.
            List<string> produtosComPesagemObrigatoria = Itens
                .Where(i => i.ItemDeEstoque != null && i.ItemDeEstoque.PesagemObrigatoria)
                .Select(i => i.ItemDeEstoque.Nome).Distinct().ToList();

            if (produtosComPesagemObrigatoria.Any() && Pesagem == null)
            {
                string nomes = produtosComPesagemObrigatoria.FromList(", ");
                erros.AppendLine("A pesagem de " + nomes + " é obrigatória!");
            }

            // Any item linked to a purchase order requires an entry type that is compatible with
            // purchase orders.
            if (Itens.Any(i => i.IdOrdemDeCompra != null) && !TipoDeEntrada.IsCompativelComOrdemDeCompra)
                erros.AppendLine("O tipo de entrada informado não é compatível com ordens de compras!");

            // When validating against purchase orders, an item with no order-item link is an
            // error. It is accepted only if the user holds the permission or
            // SituacaoDeCompraSemOrdem is set.
            if (IsValidarNotaContraOrdemDeCompra && TipoDeEntrada.IsCompativelComOrdemDeCompra)
            {
                if (Itens.Any(i => i.IdItemDeOrdemDeCompra == null) && !isPossuiPermissaoParaLancarNotaSemVinculoComOC())
                {
                    if (SituacaoDeCompraSemOrdem == null)
                        erros.AppendLine("Ordem de compra não informada!");
                }
            }

            // Distinct purchase order ids from the items. The supplier check that uses them comes
            // after the local functions.
            List<int> ordens = Itens.Where(i => i.IdOrdemDeCompra != null)
                                          .Select(i => i.IdOrdemDeCompra.Value)
                                          .Distinct()
                                          .ToList();

            // If there is no session user, this and the other permission helpers return true,
            // which accepts the case. Otherwise they return whether the user's profile has the
            // permission.
            bool isAceitarVencimentoInferiorADataDeEmissao()
            {
                Domain.Administracao.UsuarioBO usuario = repositorio.Usuarios.ConsultaUsuarioDaSessao();
                if (usuario == null)
                    return true;

                return repositorio.PermissoesPorFuncionalidade.ConsultaPermissao(usuario.IdPerfil, 1122) != null;
            }

            bool isAceitarVencimentoInferiorADataDeEntrada()
            {
                Domain.Administracao.UsuarioBO usuario = repositorio.Usuarios.ConsultaUsuarioDaSessao();
                if (usuario == null)
                    return true;

                return repositorio.PermissoesPorFuncionalidade.ConsultaPermissao(usuario.IdPerfil, 1120) != null;
            }

            // The parameter helpers read system parameters as booleans each time they are called.
            bool isBloquearFornecedoresSemCnpjCpf()
            {
                return repositorio.ParametrosDeSistema.ValorDeParametroAsBool("BLOQUEAR_FORNECEDORES_SEM_CNPJ_CPF");
            }

            bool isUnidadeDeNegocioObrigatoria()
            {
                return repositorio.ParametrosDeSistema.ValorDeParametroAsBool("CLASSIFICAR_TITULOS_POR_UNIDADE_DE_NEGOCIO");
            }

            bool isPermitirMesmaRaizDeCnpj()
            {
                return repositorio.ParametrosDeSistema.ValorDeParametroAsBool("PERMITIR_VINCULACAO_DE_OC_PELA_RAIZ_DO_CNPJ");
            }

            bool isHorimetroObrigatorio()
            {
                return repositorio.ParametrosDeSistema.ValorDeParametroAsBool("HORIMETRO_OBRIGATORIO_MANUTENCOES");
            }

            bool isPossuiPermissaoParaLancarNotaSemVinculoComOC()
            {
                Domain.Administracao.UsuarioBO usuario = repositorio.Usuarios.ConsultaUsuarioDaSessao();
                if (usuario == null)
                    return true;

                return repositorio.PermissoesPorFuncionalidade.ConsultaPermissao(usuario.IdPerfil, 122) != null;
            }

            if (ordens.Any())
            {
                // The loop below reads ordemDeCompra.Fornecedor only after Associa has been called
                // on the loaded orders.
                List<OrdemDeCompraBO> compras = repositorio.OrdensDeCompras.ListaOrdens(ordens);
                repositorio.Associa(compras);

                foreach (OrdemDeCompraBO ordemDeCompra in compras)
                {
                    if (ordemDeCompra.IdFornecedor != IdFornecedor)
                    {
                        // An order from another supplier is accepted only when the parameter is
                        // on, both suppliers are legal entities and their CNPJ roots are equal. If
                        // any of these fails, the order id is reported.
                        if (!isPermitirMesmaRaizDeCnpj() || !Fornecedor.Juridica || !ordemDeCompra.Fornecedor.Juridica || Fornecedor.RaizDoCnpj != ordemDeCompra.Fornecedor.RaizDoCnpj)
                            erros.AppendLine(string.Format("A ordem de compra {0} não é do fornecedor emitente da nota fiscal!", ordemDeCompra.Id));
                    }
                }                    
            }

            // Maintenance items must have IdItemDeImobilizado set, since .Value is read without a
            // check and a null would throw.
            if (ManutencoesDeAtivoFixo.Any() && isHorimetroObrigatorio())
            {
                List<NotaFiscalDeCompraBO.Item> manutencoesDeAtivoFixo = ManutencoesDeAtivoFixo;

                List<int> idsItensImobilizados = manutencoesDeAtivoFixo.Select(m => m.IdItemDeImobilizado.Value).Distinct().ToList();
                // Keyed by the asset's Id, so at most one history per asset is allowed, and
                // ToDictionary throws on duplicates.
                Dictionary<int, Domain.Imobilizado.HistoricoDeHorimetroOdometroBO> historicos = repositorio.HistoricosDeHorimetrosOdometros.ListaHistoricos(idsItensImobilizados).ToDictionary(h => h.Item.Id);

                foreach (NotaFiscalDeCompraBO.Item manutencao in manutencoesDeAtivoFixo)
                {
                    // Assets with no history record are skipped without a message.
                    if (historicos.ContainsKey(manutencao.IdItemDeImobilizado.Value))
                    {
                        Domain.Imobilizado.HistoricoDeHorimetroOdometroBO historico = historicos[manutencao.IdItemDeImobilizado.Value];
                        try
                        {
                            // The history checks the meter reading at the entry date. Its message
                            // is appended as-is, without an item prefix.
                            historico.Valida(DataDeEntrada, manutencao.LeituraHorimetro);
                        }
                        catch (Exception ex)
                        {
                            erros.AppendLine(ex.Message);
                        }
                    }
                }
            }

            // All messages go into one Exception, one per line, in the order the checks ran.
            if (erros.Length > 0)
                throw new Exception(erros.ToString());
        }

        /// <summary>
        /// Needs each stocked item's ItemDeEstoque, IdItem and IdUnidade to be set, since they are
        /// dereferenced without checks. A missing unit of measure throws, and nothing from the loop
        /// is returned.
        /// </summary>
        public List<MovimentoDeEstoqueBO> GeraMovimentosDeEstoque(int idUsuario, bool isAdicionarFreteAoValorDoEstoque)
        {
            // If the ICMS account is not configured, neither ICMS nor ICMS-ST is deducted from
            // stock value. IPI depends only on its own account.
            ContaContabilBO contaContabilICMS = repositorio.ContasContabeis.ConsultaContaParametrizada("CONTA_CONTABIL_ICMS_A_RECUPERAR");
            ContaContabilBO contaContabilIPI = repositorio.ContasContabeis.ConsultaContaParametrizada("CONTA_CONTABIL_IPI_A_RECUPERAR");
            List<MovimentoDeEstoqueBO> movimentos = new List<MovimentoDeEstoqueBO>();

            foreach (NotaFiscalDeCompraBO.Item item in Itens)
            {
                // Items with a null or zero storage location produce no movement.
                if (item.IdLocalDeArmazenagem != null && item.IdLocalDeArmazenagem != 0)
                {
                    decimal valorIcms = item.GeraCreditoIcms && contaContabilICMS != null ? item.ValorIcms : decimal.Zero;
                    decimal valorIcmsSt = item.GeraCreditoIcmsSt && contaContabilICMS != null ? item.ValorIcmsSt : decimal.Zero;
                    decimal valorIpi = item.GeraCreditoIpi && contaContabilIPI != null ? item.ValorIpi : decimal.Zero;

                    if (item.UnidadeDeMedida == null)
                        throw new Exception("Unidade de medida não encontrada!");

                    // The net quantity is used when it is positive, otherwise the gross quantity.
                    decimal quantidade = item.QuantidadeLiquida > decimal.Zero ? item.QuantidadeLiquida : item.Quantidade;
                    // When the invoice unit differs from the stock unit, the quantity is converted
                    // with the unit's Multiplo. For example, 10 units with Multiplo 12 give 120 in
                    // the stock unit.
                    decimal multiplo = item.IdUnidade == item.ItemDeEstoque.IdUnidade ? decimal.One : item.UnidadeDeMedida.Multiplo;
                    decimal QuantidadeConvertida = quantidade * multiplo;
                    // Stock value is the item value plus additions and discounts, plus the freight
                    // share when requested, minus creditable taxes. Example: 1000 - 50 + 30 - 120
                    // ICMS = 860.
                    decimal valorMovimento = item.Valor + item.ValorAcrescimosEDescontos + (isAdicionarFreteAoValorDoEstoque ? item.ValorRateioFrete : decimal.Zero) - valorIcms - valorIcmsSt - valorIpi;

                    // Quantity is in the stock unit and NumeroDeVolumes keeps the invoice
                    // quantity. CustoMedio is value per converted unit rounded to 4 places with
                    // decimal.Round's default to-even mode, so 860/120 gives 7.1667, and it is 0
                    // when the quantity is 0. NumeroDocumento is cut to 20 characters. DataEHora
                    // is the current time, while DataReferencia is the entry date.
                    MovimentoDeEstoqueBO movimento = new MovimentoDeEstoqueBO
                    {
                        IdItem = item.IdItem.Value,
                        IdLocal = item.IdLocalDeArmazenagem.Value,
                        IdUsuario = idUsuario,
                        DataEHora = DateTime.Now,
                        Natureza = "ENTRADA",
                        NumeroDocumento = string.Format("NF {0}/{1}", NumeroNotaFiscal, SerieNotaFiscal).Truncate(20),
                        DataReferencia = DataDeEntrada,
                        Quantidade = QuantidadeConvertida,
                        NumeroDeVolumes = quantidade,
                        IdLote = item.Lote?.Id,
                        Valor = valorMovimento,                        
                        CustoMedio = QuantidadeConvertida == decimal.Zero ? decimal.Zero : decimal.Round(valorMovimento / QuantidadeConvertida, 4),
                        Historico = TipoDeEntrada == TipoDeEntradaVO.RemessaOuTransferencia ? "RECEBIDO DE " + Fornecedor.Nome.ToUpper() : "ADQUIRIDO DE " + Fornecedor.Nome.ToUpper(),
                        Origem = "NotaFiscalDeFornecedor",
                        IdOrigem = Id,
                        IdUnidadeDeVolume = item.IdUnidade.Value,
                        IdUnidadeDeMedida = item.ItemDeEstoque.IdUnidade,
                        Multiplo = multiplo
                    };

                    movimentos.Add(movimento);
                }
            }

            return movimentos;
        }
    }
}
