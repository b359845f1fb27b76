/*
 * Rebuilds a sales invoice's installments, records its electronic invoice (NFe) events, validates
 * it, and turns its items into stock movements and accounting entries. AtualizaDuplicatas replaces
 * the installment list from a proposal and spreads any order-versus-invoice difference that is
 * still outstanding across the new installments. Each Registra method builds an Evento tied to
 * this note's Id and appends it through AdicionaEvento, most of them also changing the SituacaoNFe
 * text. GeraSaidasDeEstoque and GeraEntradasEmEstoque store a movement on each stocked item, and
 * the matching Contabiliza method reads those movements, so a Gera call must come first.
 */
using Constants.VO;
using DataTransfer.DTO;
using Domain.ContabilidadeGerencial;
using Domain.Estoques;
using Domain.Financeiro;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Domain.Vendas
{
    public partial class NotaFiscalDeSaidaBO : BasicBO
    {
        /// <summary>
        /// Replaces every installment with the proposed ones, keeping the existing objects whose
        /// receivable id matches. For fatura notes with an order, it then splits the surcharge or
        /// discount not yet received in proportion to each installment's principal.
        /// </summary>
        public void AtualizaDuplicatas(AlteracaoDeDuplicatasDTO alteracao)
        {
            // Only installments already linked to a receivable (id above zero) can be reused.
            // ToDictionary throws if two of them share the same receivable id.
            var duplicatasAtuais = Duplicatas.Where(d => d.IdContaAReceber > 0).ToDictionary(d => d.IdContaAReceber);

            // ToList takes a snapshot, so the removal walks a list separate from Duplicatas.
            RemoveDuplicatas(Duplicatas.ToList());

            foreach (var duplicataProposta in alteracao.DuplicatasPropostas)
            {
                // A proposal with id 0 or an unknown id gets a fresh Duplicata. Its
                // IdContaAReceber is still set from the proposal below.
                var duplicata = duplicataProposta.Id > 0 && duplicatasAtuais.ContainsKey(duplicataProposta.Id) ? duplicatasAtuais[duplicataProposta.Id] : new Duplicata();
                duplicata.DataVencimento = duplicataProposta.DataVencimento;
                duplicata.IdContaAReceber = duplicataProposta.Id;
                duplicata.IdNota = Id;
                // Every installment gets the parent business unit of the first item's credit
                // coding. It is null when there are no items or that coding has no unit id.
                duplicata.IdUnidadeDeNegocio = !Itens.Any()
                    || Itens.First().CodificacaoDoCredito == null || !Itens.First().CodificacaoDoCredito.IdUnidadeDeNegocio.HasValue
                    ? null
                    : Itens.First().CodificacaoDoCredito.UnidadeDeNegocio.IdUnidadeMae;
                duplicata.NumeroParcela = duplicataProposta.NumeroParcela;
                duplicata.ValorPrincipal = duplicataProposta.Valor;
                duplicata.ValorDasRetencoes = duplicataProposta.ValorDasRetencoes;

                AdicionaDuplicata(duplicata);
            }

            // The adjustment applies only to fatura notes that still have installments after the
            // rebuild and a linked order.
            if (!IsNotaFiscalFatura || !Duplicatas.Any() || Pedido == null) return;

            // A positive difference becomes a surcharge and a negative one a discount. For
            // example, order 1000 and net 950 gives a surcharge of 50; order 900 and net 950 gives
            // a discount of 50.
            var diferenca = (Pedido.ValorTotal - ValorLiquido);
            var valorDeAcrescimo = diferenca > 0 ? diferenca : 0m;
            var valorDeDesconto = diferenca < 0 ? -diferenca : 0m;

            // Amounts already settled on this note's receivables are subtracted, so only the part
            // still open is spread over the installments.
            var recebimentos = IdsContasAReceber.Any() ? repositorio.RecebimentosDeTitulos.ListaRecebimentosDosTitulos(IdsContasAReceber) : new List<RecebimentoDeTituloBO>();

            var valorDeAcrescimoRecebido = recebimentos.Any() ? recebimentos.Sum(r => r.ValorDeOutrosAcrescimos) : 0m;
            var valorDeDescontoRecebido = recebimentos.Any() ? recebimentos.Sum(r => r.ValorDosDescontos) : 0m;

            var acrescimoResidual = valorDeAcrescimo - valorDeAcrescimoRecebido;
            var descontoResidual = valorDeDesconto - valorDeDescontoRecebido;

            // The test uses the gross amounts, not the residuals, so a residual can be zero or
            // negative here when receipts meet or exceed the difference.
            if (valorDeAcrescimo > 0 || valorDeDesconto > 0)
            {
                foreach (var duplicata in Duplicatas)
                {
                    // The share is the principal over the installment total. A zero total makes
                    // this decimal division throw DivideByZeroException.
                    var participacao = duplicata.ValorPrincipal / ValorTotalDasDuplicatas;
                    duplicata.ValorDosAcrescimosAReceber = decimal.Round(acrescimoResidual * participacao, 2);
                    duplicata.ValorDosDescontosAAplicar = decimal.Round(descontoResidual * participacao, 2);
                }

                // These hold the rounding leftover, which goes to the last installment. For
                // example, a residual of 100 over three equal installments gives 33.33 each, and
                // the remaining 0.01 is added to the last one.
                var acrescimosAplicados = acrescimoResidual - Duplicatas.Sum(d => d.ValorDosAcrescimosAReceber);
                var descontosAplicados = descontoResidual - Duplicatas.Sum(d => d.ValorDosDescontosAAplicar);

                Duplicatas.Last().ValorDosAcrescimosAReceber += acrescimosAplicados;
                Duplicatas.Last().ValorDosDescontosAAplicar += descontosAplicados;
            }
        }

        /// <summary>
        /// Records the submission event with code "000" and the submitted XML. The status becomes
        /// "Enviada" only when a receipt number is given, but NumeroReciboSefaz is overwritten even
        /// with null.
        /// </summary>
        public void RegistraEnvioDeNFe(string numeroDoRecibo, string xmlEnvio)
        {
            var evento = new Evento
            {
                CodigoSituacao = "000",
                DataEHora = DateTime.Now,
                IdNota = Id,
                NomeEvento = "NFe enviada à Sefaz",
                ArquivoXml = xmlEnvio
            };

            SituacaoNFe = numeroDoRecibo == null ? SituacaoNFe : "Enviada";

            NumeroReciboSefaz = numeroDoRecibo;

            AdicionaEvento(evento);
        }

        /// <summary>
        /// Both checks throw before anything changes, so a failed call leaves the note untouched.
        /// The access key and XML are stored on the note itself, not on the event.
        /// </summary>
        public void RegistraAutorizacaoDeUsoDeNFe(NotaFiscalDeSaidaDTO.EventoDTO eventoDTO)
        {
            if (eventoDTO.ChaveDeAcesso == null)
                throw new Exception("Chave de acesso não informada!");
            if (eventoDTO.ArquivoXml == null)
                throw new Exception("O arquivo xml está vazio!");

            var evento = new Evento
            {
                CodigoSituacao = eventoDTO.CodigoSituacao,
                DataEHora = DateTime.Now,
                IdNota = Id,
                NomeEvento = eventoDTO.NomeEvento,
                NumeroProtocolo = eventoDTO.NumeroProtocolo
            };

            SituacaoNFe = "Autorizada";
            ChaveDeAcesso = eventoDTO.ChaveDeAcesso;
            ArquivoXml = eventoDTO.ArquivoXml;

            AdicionaEvento(evento);
        }

        /// <summary>
        /// The rejection XML is kept only on the event, so the note's own ArquivoXml stays as it
        /// was.
        /// </summary>
        public void RegistraRejeicaoDeNFe(NotaFiscalDeSaidaDTO.EventoDTO eventoDTO)
        {
            var evento = new Evento
            {
                ArquivoXml = eventoDTO.ArquivoXml,
                CodigoSituacao = eventoDTO.CodigoSituacao,
                DataEHora = DateTime.Now,
                IdNota = Id,
                NomeEvento = eventoDTO.NomeEvento,
                NumeroProtocolo = eventoDTO.NumeroProtocolo
            };

            SituacaoNFe = "Rejeitada";

            AdicionaEvento(evento);
        }

        /// <summary>
        /// Cancellation clears the weighing link and each item's grain contract and romaneio links.
        /// The event carries no XML or protocol.
        /// </summary>
        public void RegistraCancelamentoDeNFe(NotaFiscalDeSaidaDTO.EventoDTO eventoDTO)
        {
            var evento = new Evento
            {
                CodigoSituacao = eventoDTO.CodigoSituacao,
                DataEHora = DateTime.Now,
                IdNota = Id,
                NomeEvento = eventoDTO.NomeEvento
            };

            SituacaoNFe = "Cancelada";

            IdPesagem = null;

            foreach (var item in Itens)
            {
                item.IdContratoDeVendaDeGraos = null;
                item.IdRomaneio = null;
            }

            AdicionaEvento(evento);
        }

        /// <summary>
        /// A correction letter only adds an event and leaves SituacaoNFe unchanged.
        /// </summary>
        public void RegistraCartaDeCorrecaoDeNFe(NotaFiscalDeSaidaDTO.EventoDTO eventoDTO)
        {
            var evento = new Evento
            {
                ArquivoXml = eventoDTO.ArquivoXml,
                CodigoSituacao = eventoDTO.CodigoSituacao,
                DataEHora = DateTime.Now,
                IdNota = Id,
                NomeEvento = eventoDTO.NomeEvento,
                NumeroProtocolo = eventoDTO.NumeroProtocolo
            };
            AdicionaEvento(evento);
        }

        /// <summary>
        /// The event time comes from the summary's receipt date, not the current clock. The event
        /// is returned so the caller can use it after it has been added.
        /// </summary>
        public Evento RegistraAverbacaoDeExportacao(ResumoNFeDTO resumoNFe)
        {
            var evento = new Evento
            {
                ArquivoXml = resumoNFe.ArquivoXml,
                CodigoSituacao = resumoNFe.CodigoManifestacao.ToString(),
                DataEHora = resumoNFe.DataDoRecebimento,
                IdNota = Id,
                NomeEvento = TipoDeEventoNFeVO.AverbacaoDeExportacao.Nome,
                NumeroProtocolo = resumoNFe.NumeroDoProtocolo,
                TipoDeEvento = resumoNFe.TipoDeEvento
            };

            AdicionaEvento(evento);

            return evento;
        }

        /// <summary>
        /// Collects every problem found into one message and throws a single exception at the end.
        /// Errors from items and installments are caught and listed with their 1-based position.
        /// </summary>
        public void Valida()
        {
            var sb = new System.Text.StringBuilder();
            // This parameter value is passed to each item's validation and also turns on the
            // "Agrícola" checks below.
            var tipoProducaoGraos = repositorio.ParametrosDeSistema.ValorDeParametro("VERTICAL");

            // With a manually numbered state registration, an empty number fails. With no
            // registration or manual numbering, the number must also parse to a non-zero Int64. A
            // null number converts to 0, while non-numeric text makes Convert throw
            // FormatException instead of adding a message. Automatic numbering skips both checks.
            if ((InscricaoEstadual != null && !InscricaoEstadual.IsNumeracaoAutomatica && string.IsNullOrEmpty(NumeroNotaFiscal))
                || ((InscricaoEstadual == null || !InscricaoEstadual.IsNumeracaoAutomatica) && Convert.ToInt64(NumeroNotaFiscal) == 0)) sb.AppendLine("Número de nota inválido!");
            if (SerieNotaFiscal == null || SerieNotaFiscal.Trim().Length == 0)
                sb.AppendLine("Série inválida!");
            if (IdNaturezaDeOperacao == 0)
                sb.AppendLine("Natureza da operação não informada");
            // Any time today is accepted; only dates from tomorrow's midnight onward are rejected.
            if (DataDeEmissao >= System.DateTime.Today.AddDays(1))
                sb.AppendLine("Data de emissão está no futuro!");
            if (IdEmpresa == 0)
                sb.AppendLine("Emitente não informado!");
            if (IdCliente == 0)
                sb.AppendLine("Destinatário não informado!");

            for (int i = 0; i < Itens.Count; i++)
            {
                var item = Itens[i];

                try
                {
                    item.Valida(tipoProducaoGraos, this);
                }
                catch (System.Exception e)
                {
                    sb.AppendLine(string.Format("Item {0} inválido:", i + 1));
                    sb.AppendLine(e.Message);
                }
            }
            for (int i = 0; i < Duplicatas.Count; i++)
            {
                var duplicata = Duplicatas[i];

                try
                {
                    duplicata.Valida();
                }
                catch (System.Exception e)
                {
                    sb.AppendLine(string.Format("Parcela {0} inválida:", i + 1));
                    sb.AppendLine(e.Message);
                }
            }
            if (tipoProducaoGraos == "Agrícola")
            {
                if (!IdAnoAgricola.HasValue)
                    sb.AppendLine("Ano agrícola não informado!");
                if (!IdInscricaoEstadual.HasValue || IdInscricaoEstadual.Value == 0)
                    sb.AppendLine("Inscrição estadual não informada!");
            }
            // The installments must equal the net value minus retentions unless their total is
            // zero. For example, net 1000 with 50 retained requires installments summing to 950.
            if (IsNotaFiscalFatura && (ValorTotalDasDuplicatas != ValorLiquido - ValorTotalDasRetencoes) && ValorTotalDasDuplicatas != 0)
                sb.AppendLine("Valor das parcelas difere do valor líquido da nota!");
            if (sb.Length > 0) throw new System.Exception(sb.ToString());
        }

        /// <summary>
        /// Builds one SAIDA movement per item that has a storage location, costs it from current
        /// balances, and attaches it to the item for ContabilizaSaidasDeEstoque.
        /// </summary>
        public List<MovimentoDeEstoqueBO> GeraSaidasDeEstoque()
        {
            var movimentos = new List<MovimentoDeEstoqueBO>();

            var idsDosItens = ItensComIndicacaoDeLocalDeArmazenagem.Select(i => i.IdItem.Value).Distinct().ToList();
            var idsDeLocais = ItensComIndicacaoDeLocalDeArmazenagem.Select(i => i.IdLocalDeArmazenagem.Value).Distinct().ToList();
            // Balances for the distinct items and locations are loaded in one call and then looked
            // up per item.
            var saldosDeEstoqueDosItensDestaNota = repositorio.SaldosDeEstoque.ListaSaldosAtuais(idsDeLocais, idsDosItens);

            foreach (var item in ItensComIndicacaoDeLocalDeArmazenagem)
            {
                if (!item.IdItem.HasValue) throw new Exception("Item de estoque não informado para " + item.Especificacoes + "!");
                if (!item.IdUnidadeDeMedida.HasValue) throw new Exception("Unidade de medida não informada para " + item.Especificacoes + "!");

                // The item's unit must be the stock unit itself or have the stock unit as its
                // basic unit.
                if (item.UnidadeDeMedida.Id != item.ItemDeEstoque.IdUnidade
                        && (!item.UnidadeDeMedida.IdUnidadeBasica.HasValue || item.UnidadeDeMedida.IdUnidadeBasica.Value != item.ItemDeEstoque.IdUnidade))
                    throw new Exception("A unidade de medida " + item.UnidadeDeMedida.Abreviatura + " não é compatível com " + item.ItemDeEstoque.Unidade.Abreviatura + "!");

                // Volumes are converted to stock units. For example, 10 volumes of a unit with
                // Multiplo 60 gives a Quantidade of 600.
                var multiplo = item.IdUnidadeDeMedida == item.ItemDeEstoque.IdUnidade
                    ? 1
                    : item.UnidadeDeMedida.Multiplo;

                var movimento = new MovimentoDeEstoqueBO
                {
                    DataEHora = System.DateTime.Now,
                    DataReferencia = this.DataDeSaida.Date,
                    Historico = "NF " + NumeroNotaFiscal + "/" + SerieNotaFiscal.Trim() + " " + NaturezaDeOperacao.Descricao.Trim() + " A " + Cliente.Nome.Trim(),
                    IdItem = item.IdItem.Value,
                    IdLocal = item.IdLocalDeArmazenagem.Value,
                    IdOrigem = this.Id,
                    IdUnidadeDeMedida = item.ItemDeEstoque.IdUnidade,
                    IdUnidadeDeVolume = item.IdUnidadeDeMedida.Value,
                    IdUsuario = repositorio.Usuarios.ConsultaUsuarioDaSessao().Id,
                    Multiplo = multiplo,
                    Natureza = "SAIDA",
                    NumeroDeVolumes = item.Quantidade,
                    NumeroDocumento = "NF " + NumeroNotaFiscal,
                    IdLote = item.Lote?.Id,
                    Origem = "Nota Fiscal de Saída",
                    Quantidade = decimal.Round(item.Quantidade * multiplo, 2),
                    Repositorio = repositorio
                };

                // Balances are keyed by location, item and lot. A missing key leaves the balance
                // null.
                var chaveDoLocalDoItem = new DataTransfer.DTO.SaldoDeEstoqueDTO.ChaveLocalItem(movimento.IdLocal, movimento.IdItem, movimento.IdLote);
                var saldoDeEstoqueDoItem = saldosDeEstoqueDosItensDestaNota.ContainsKey(chaveDoLocalDoItem) ? saldosDeEstoqueDosItensDestaNota[chaveDoLocalDoItem] : null;

                // For a return, the value is the item's net value plus ICMS ST, and a zero
                // quantity divides by 1.
                if (Finalidade == FinalidadeDeNFeVO.Devolucao.Codigo)
                {
                    movimento.Valor = item.ValorLiquido + item.ValorIcmsSt;
                    movimento.CustoMedio = Math.Round(movimento.Valor / (movimento.Quantidade == 0 ? 1 : movimento.Quantidade), 4);
                }
                else if (saldoDeEstoqueDoItem == null)
                {
                    movimento.CustoMedio = 0;
                    movimento.Valor = 0;
                }
                else if (movimento.Quantidade == saldoDeEstoqueDoItem.Quantidade && movimento.Quantidade != 0)
                {
                    movimento.Valor = saldoDeEstoqueDoItem.Valor;
                    movimento.CustoMedio = Math.Round(movimento.Valor / movimento.Quantidade, 4);
                }
                else
                {
                    movimento.CustoMedio = saldoDeEstoqueDoItem.CustoMedio;
                    movimento.Valor = Math.Round(movimento.Quantidade * movimento.CustoMedio, 2);
                }

                // The contabilização methods read this stored movement, so it must be set before
                // they run.
                item.MovimentoDeEstoque = movimento;
                movimentos.Add(movimento);
            }

            return movimentos;
        }

        /// <summary>
        /// Mirrors the outflow for incoming stock, except that the value is always the item's net
        /// value and the average cost is that value over the quantity, or 0 when the quantity is 0.
        /// </summary>
        public List<MovimentoDeEstoqueBO> GeraEntradasEmEstoque()
        {
            var movimentos = new List<MovimentoDeEstoqueBO>();

            foreach (var item in ItensComIndicacaoDeLocalDeArmazenagem)
            {
                if (!item.IdItem.HasValue) throw new Exception("Item de estoque não informado para " + item.Especificacoes + "!");
                if (!item.IdUnidadeDeMedida.HasValue) throw new Exception("Unidade de medida não informada para " + item.Especificacoes + "!");

                if (item.UnidadeDeMedida.Id != item.ItemDeEstoque.IdUnidade
                        && (!item.UnidadeDeMedida.IdUnidadeBasica.HasValue || item.UnidadeDeMedida.IdUnidadeBasica.Value != item.ItemDeEstoque.IdUnidade))
                    throw new Exception("A unidade de medida " + item.UnidadeDeMedida.Abreviatura + " não é compatível com " + item.ItemDeEstoque.Unidade.Abreviatura + "!");

                var multiplo = item.IdUnidadeDeMedida == item.ItemDeEstoque.IdUnidade
                    ? 1
                    : item.UnidadeDeMedida.Multiplo;

                var quantidade = decimal.Round(item.Quantidade * multiplo, 2);

                var movimento = new MovimentoDeEstoqueBO
                {
                    DataEHora = System.DateTime.Now,
                    DataReferencia = this.DataDeSaida.Date,
                    Historico = "NF " + NumeroNotaFiscal + "/" + SerieNotaFiscal.Trim() + " " + NaturezaDeOperacao.Descricao.Trim() + " DE " + Cliente.Nome.Trim(),
                    IdItem = item.IdItem.Value,
                    IdLocal = item.IdLocalDeArmazenagem.Value,
                    IdOrigem = this.Id,
                    IdUnidadeDeMedida = item.ItemDeEstoque.IdUnidade,
                    IdUnidadeDeVolume = item.IdUnidadeDeMedida.Value,
                    IdUsuario = repositorio.Usuarios.ConsultaUsuarioDaSessao().Id,
                    Multiplo = multiplo,
                    Natureza = "ENTRADA",
                    NumeroDeVolumes = item.Quantidade,
                    NumeroDocumento = "NF " + NumeroNotaFiscal,
                    IdLote = item.Lote?.Id,
                    Origem = "Nota Fiscal de Saída",
                    Quantidade = quantidade,
                    Valor = item.ValorLiquido,
                    CustoMedio = quantidade == 0 ? 0 : decimal.Round(item.ValorLiquido / quantidade, 4),
                    Repositorio = repositorio
                };

                item.MovimentoDeEstoque = movimento;
                movimentos.Add(movimento);
            }

            return movimentos;
        }

        /// <summary>
        /// Debits a cost account for each stocked item and credits the item's stock group account,
        /// both for the movement value. It needs GeraSaidasDeEstoque to have run, or reading
        /// MovimentoDeEstoque.Valor throws on null.
        /// </summary>
        public LancamentoContabilBO ContabilizaSaidasDeEstoque()
        {
            var lc = new LancamentoContabilBO
            {
                DataReferencia = DataDeSaida.Date,
                Historico = "NF " + NumeroNotaFiscal + "/" + SerieNotaFiscal.Trim() + " " + NaturezaDeOperacao.Descricao.Trim() + " A " + Cliente.Nome.Trim(),
                IdAnoAgricola = IdAnoAgricola.GetValueOrDefault(),
                IdEmpresa = IdEmpresa,
                IdOrigem = Id,
                Origem = "Baixa de Estoque NF Saída",
                Repositorio = repositorio
            };

            var itensDeSaida = Itens.Where(i => i.MovimentoDeEstoque != null).ToList();

            foreach (var item in ItensComIndicacaoDeLocalDeArmazenagem)
            {
                // The debit account comes from the operation nature's rule for this stock item. If
                // there is none, it falls back to the crop's CMV account, then to the general CMV
                // account.
                var regraDeContabilizacao = NaturezaDeOperacao.ObtemRegraDeContabilizacao(item.ItemDeEstoque);

                lc.AdicionaPartida(new LancamentoContabilBO.Partida
                {
                    IdContaContabil = regraDeContabilizacao?.IdContaDebitoMovEstoque ?? item.ItemDeEstoque.Cultura?.ContaCmv?.Id ?? ContaCmvGeral.Id,
                    IdUnidadeDeNegocios = item.CodificacaoDoCredito?.IdUnidadeDeNegocio ?? item.LocalDeArmazenagem.IdUnidadeDeNegocio,
                    ValorDebito = item.MovimentoDeEstoque.Valor
                });
            }

            foreach (var item in itensDeSaida)
            {
                lc.AdicionaPartida(new LancamentoContabilBO.Partida
                {
                    IdContaContabil = item.ItemDeEstoque.GrupoDeEstoque.IdContaContabil,
                    ValorCredito = item.MovimentoDeEstoque.Valor
                });
            }

            // The entry total is the sum of the debits. Partidas are consolidated before Valida
            // checks the entry.
            lc.Valor = lc.Debitos.Sum(d => d.ValorDebito.Value);
            lc.ConsolidaPartidas();
            lc.Valida();

            return lc;
        }

        /// <summary>
        /// Reverses the outflow entry for incoming stock: it debits the stock group account and
        /// credits the CMV account, using the debit coding's business unit. It uses the movements
        /// that GeraEntradasEmEstoque attached to the items.
        /// </summary>
        public LancamentoContabilBO ContabilizaEntradasEmEstoque()
        {
            var lc = new LancamentoContabilBO
            {
                DataReferencia = DataDeSaida.Date,
                Historico = "NF " + NumeroNotaFiscal + "/" + SerieNotaFiscal.Trim() + " " + NaturezaDeOperacao.Descricao.Trim() + " DE " + Cliente.Nome.Trim(),
                IdAnoAgricola = IdAnoAgricola.GetValueOrDefault(),
                IdEmpresa = IdEmpresa,
                IdOrigem = Id,
                Origem = "Baixa de Estoque NF Saída",
                Repositorio = repositorio
            };

            var itensDeEntrada = Itens.Where(i => i.MovimentoDeEstoque != null).ToList();

            foreach (var item in itensDeEntrada)
            {
                lc.AdicionaPartida(new LancamentoContabilBO.Partida
                {
                    IdContaContabil = item.ItemDeEstoque.GrupoDeEstoque.IdContaContabil,
                    ValorDebito = item.MovimentoDeEstoque.Valor
                });
            }

            foreach (var item in itensDeEntrada)
            {
                lc.AdicionaPartida(new LancamentoContabilBO.Partida
                {
                    IdContaContabil = item.ItemDeEstoque.Cultura?.ContaCmv?.Id ?? ContaCmvGeral.Id,
                    IdUnidadeDeNegocios = item.CodificacaoDoDebito?.IdUnidadeDeNegocio,
                    ValorCredito = item.MovimentoDeEstoque.Valor
                });
            }

            // Only debits with values were added above, so reading each ValorDebito.Value
            // succeeds.
            lc.Valor = lc.Debitos.Sum(d => d.ValorDebito.Value);
            lc.ConsolidaPartidas();
            lc.Valida();

            return lc;
        }

    }
}
