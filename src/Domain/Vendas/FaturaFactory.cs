/*
 * Builds invoice DTOs from outbound fiscal notes or from debit notes. Both outbound-note overloads
 * first run the shared validation, then build the header, the items and the installments through
 * local functions. These functions capture `notas` and `fatura`, so each must run after the values
 * it reads are set. The contract overload prices each note from the grain contract's price per kg.
 * When the invoiced quantity matches the contract volume, it absorbs the rounding residue into the
 * totals and the last item. It also spreads the total over the contract's installments. The
 * debit-note path loads notes by id from the repository and turns each one into a single item,
 * with one installment due today.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using DataTransfer.DTO;
using Domain.Estoques;
using Domain.interfaces;
using Domain.Servicos;

namespace Domain.Vendas
{
    public class FaturaFactory
    {
        /// <summary>
        /// Source of system parameters, grain sale contracts and debit notes.
        /// </summary>
        private readonly IRepositorio repositorio;

        /// <summary>
        /// Re-read from the parameters on every access. It is true only when the parameter text
        /// equals "Agrícola" exactly, and it gates the agricultural-year check in
        /// validaNotasFiscais.
        /// </summary>
        private bool IsVerticalAgricola => repositorio.ParametrosDeSistema.ValorDeParametro("VERTICAL") == "Agrícola";

        public FaturaFactory(IRepositorio repositorio)
        {
            this.repositorio = repositorio;
        }

        /// <summary>
        /// Invoice without a contract: one item per note valued at the note's net value, and a
        /// single installment due on the issue date. An empty sequence passes validation and the
        /// duplicate check, then fails at notas.First() in criaFatura.
        /// </summary>
        public FaturaDTO CriaFaturaDeNotasFiscaisDeSaida(IEnumerable<NotaFiscalDeSaidaBO> notas)
        {
            validaNotasFiscais(notas);
            verificaSeHaNotasJaFaturadas();

            var fatura = criaFatura();
            fatura.Itens = criaItens();
            fatura.Duplicatas = criaDuplicatas();
            fatura.QuantidadeTotal = fatura.Itens.Sum(i => i.Quantidade);

            return fatura;

            void verificaSeHaNotasJaFaturadas()
            {
                // Rejects the whole batch if any note already carries at least one invoice id.
                if(notas.All(n => n.IdsFaturas.Count == 0)) return;
                throw new Exception("Operação não permitida para notas já faturadas!");
            }

            FaturaDTO criaFatura()
            {
                // Header fields come from the first note. Validation has ensured that every note
                // shares its company and customer, and also its agricultural year under the
                // agricultural vertical.
                var primeiraNota = notas.First();
                // No discounts exist yet, so gross, net and discount base all start as the same
                // summed net value.
                var valorTotalLiquido = notas.Sum(n => n.ValorLiquido);
                return
                    new FaturaDTO
                    {
                        TipoDeFatura = "Vendas",
                        IdEmpresa = primeiraNota.IdEmpresa,
                        NomeDaEmpresa = primeiraNota.Empresa.Nome,
                        DataDeEmissao = notas.Max(n => n.DataDeEmissao).Date,
                        IdAnoAgricola = primeiraNota.IdAnoAgricola,
                        IdCliente = primeiraNota.IdCliente,
                        NomeDoAnoAgricola = primeiraNota.AnoAgricola.AnoFormatado,
                        NomeDoCliente = primeiraNota.Cliente.Nome,
                        Descontos = new BindingList<FaturaDTO.Desconto>(),
                        ValorLiquidoDosItens = valorTotalLiquido,
                        ValorTotalBruto = valorTotalLiquido,
                        ValorTotalLiquido = valorTotalLiquido,
                        BaseDeCalculoDosDescontos = valorTotalLiquido
                    };
            }

            BindingList<FaturaDTO.Item> criaItens()
            {
                var itens = new BindingList<FaturaDTO.Item>();
                foreach(var nota in notas)
                {
                    var quantidade = nota.Itens.Sum(i => i.Quantidade);
                    var valorTotalLiquidoDaNota = nota.ValorLiquido;
                    // Unit price is the note's net value divided by the summed item quantity,
                    // rounded to 8 places. For example, 1000.00 over 3 units gives 333.33333333. A
                    // zero quantity falls back to the whole value instead of dividing by zero.
                    var precoUnitario = quantidade == 0 ? valorTotalLiquidoDaNota : decimal.Round(valorTotalLiquidoDaNota / quantidade, 8);
                    // The unit is taken from the note's first item, so a note with no items throws
                    // here. The retention base sums only non-exempt items. IdContrato is the first
                    // contract id found on the items, or null when none has one.
                    var item =
                        new FaturaDTO.Item
                        {
                            Especificacao = $"NOTA FISCAL {nota.NumeroNotaFiscal}/{nota.SerieNotaFiscal}",
                            IdOrigem = nota.Id,
                            TipoDeOrigem = "NF DE SAÍDA",
                            PrecoUnitario = precoUnitario,
                            Quantidade = quantidade,
                            UnidadeDeMedida = nota.Itens.First().UnidadeDeMedida.Abreviatura,
                            ValorBruto = valorTotalLiquidoDaNota,
                            ValorLiquido = nota.ValorLiquido,
                            ValorDaBaseDeCalculoDasRetencoes = nota.Itens.Where(i => !i.IsIsentoDeRetencoes).Sum(i => i.ValorLiquido),
                            IdContrato = nota.Itens.Where(i => i.IdContratoDeVendaDeGraos.HasValue).Select(i => i.IdContratoDeVendaDeGraos).FirstOrDefault(),
                        };
                    itens.Add(item);
                }

                return itens;
            }

            BindingList<FaturaDTO.Duplicata> criaDuplicatas()
            {
                return new BindingList<FaturaDTO.Duplicata>
                {
                    new FaturaDTO.Duplicata
                    {
                        // Reads fatura, which is assigned before criaDuplicatas is called, so the
                        // single installment is due on the invoice's issue date.
                        DataVencimento = fatura.DataDeEmissao,
                        DataVencimentoFormatada = fatura.DataDeEmissao.ToString("dd/MM/yy"),
                        NumeroParcela = "1/1",
                        Valor = fatura.ValorTotalLiquido
                    }
                };
            }
        }

        /// <summary>
        /// Invoice tied to one grain contract. idContrato.Value throws when no contract id is
        /// given. The contract is loaded before the duplicate check because that check depends on
        /// the contract's kind.
        /// </summary>
        public FaturaDTO CriaFaturaDeNotasFiscaisDeSaida(IEnumerable<NotaFiscalDeSaidaBO> notas, int? idContrato)
        {
            validaNotasFiscais(notas);

            var primeiraNota = notas.First();
            var contrato = repositorio.ContratosDeVendaDeGraos.Consulta(idContrato.Value);
            verificaSeHaNotasJaFaturadas();

            // Every note must be related to the given contract.
            if(!notas.All(n => n.IsRelacionadaAContratoDeVenda(idContrato.Value)))
                throw new Exception($"Nota não vinculada ao contrato {contrato.Numero}!");

            var fatura = criaFatura();
            fatura.Itens = criaItens();
            // Must run after criaItens, because it sums the items. It must also run before
            // criaDuplicatas, which splits the ValorTotalLiquido set here.
            adicionaArredondamentoSeHouver();
            fatura.Duplicatas = criaDuplicatas();
            
            return fatura;

            // The strict rule (reject any note with invoices) applies when there is no contract,
            // when the contract has weight and classification at origin, or when no note has any
            // appropriation. Otherwise a note that already has invoices is accepted, unless one of
            // its invoices holds an item for this note whose quantity equals an item's
            // appropriated quantity for this contract.
            void verificaSeHaNotasJaFaturadas()
            {
                if(contrato == null || contrato.IsPesoEClassificacaoNaOrigem)
                {
                    if(notas.All(n => n.IdsFaturas.Count == 0)) return;
                    throw new Exception("Operação não permitida para notas já faturadas!");
                }

                var apropriacoes = new List<ConfirmacaoDeEntregaBO.ApropriacaoPorContrato>();
                foreach(var n in notas)
                    apropriacoes.AddRange(n.Apropriacoes);

                if(!apropriacoes.Any())
                {
                    if(notas.All(n => n.IdsFaturas.Count == 0)) return;
                    throw new Exception("Operação não permitida para notas já faturadas!");
                }

                foreach(var nota in notas)
                {
                    foreach(var item in nota.Itens)
                    {
                        // Items without a delivery confirmation, or without an appropriation to
                        // this contract, are skipped.
                        var apropriacao = item.ItemDeConfirmacaoDeEntrega?.ApropriacaoDoContrato(contrato.Id);
                        if(apropriacao == null) continue;

                        foreach(var faturaDaNota in nota.Faturas)
                        {
                            // Only the first item of an existing invoice that originates from this
                            // note is compared.
                            var itemDaFatura = faturaDaNota.Itens.FirstOrDefault(i => i.IdOrigem == nota.Id);
                            if(itemDaFatura != null && itemDaFatura.Quantidade == apropriacao.Quantidade)
                                throw new Exception("Operação não permitida para notas já faturadas!");
                        }
                    }
                }
            }

            // Totals are left unset here; adicionaArredondamentoSeHouver fills them from the
            // items.
            FaturaDTO criaFatura()
            {
                return
                    new FaturaDTO
                    {
                        TipoDeFatura = "Vendas",
                        IdEmpresa = primeiraNota.IdEmpresa,
                        NomeDaEmpresa = primeiraNota.Empresa.Nome,
                        DataDeEmissao = notas.Max(n => n.DataDeEmissao).Date,
                        IdAnoAgricola = primeiraNota.IdAnoAgricola,
                        IdCliente = primeiraNota.IdCliente,
                        NomeDoAnoAgricola = primeiraNota.AnoAgricola.AnoFormatado,
                        NomeDoCliente = primeiraNota.Cliente.Nome,
                        Descontos = new BindingList<FaturaDTO.Desconto>()
                    };
            }

            BindingList<FaturaDTO.Item> criaItens()
            {
                // A contract whose price is still to be fixed cannot be invoiced; this check runs
                // before any item is built.
                if(contrato.IsPrecoAFixar) throw new Exception("O preço do contrato não foi fixado!");

                var itens = new BindingList<FaturaDTO.Item>();
                foreach(var nota in notas)
                {
                    var quantidade = quantidadeNaNota(nota);
                    var unidadeDeMedida = nota.Itens.First().UnidadeDeMedida;
                    // The contract price is per kg, so the note's unit needs a non-zero kg
                    // conversion factor.
                    if(!unidadeDeMedida.FatorDeConversaoParaKg.HasValue || unidadeDeMedida.FatorDeConversaoParaKg == 0)
                        throw new Exception($"A unidade de medida {unidadeDeMedida.Abreviatura} não contém o fator de conversão para Kg!");

                    // Price per unit is the price per kg times the kg per unit, rounded to 8
                    // places, and the value is rounded to 2. For example, 0.50 per kg with a
                    // factor of 60 gives 30.00000000; 100 units then give 3000.00.
                    var preco = decimal.Round(contrato.PrecoPorKg * unidadeDeMedida.FatorDeConversaoParaKg.Value, 8);
                    var valorTotalLiquidoDaNota = decimal.Round(quantidade * preco, 2);
                    // The retention base is the whole item value or zero, decided only by the
                    // first note item's exemption flag.
                    var item =
                        new FaturaDTO.Item
                        {
                            Especificacao = $"NOTA FISCAL {nota.NumeroNotaFiscal}/{nota.SerieNotaFiscal}",
                            IdOrigem = nota.Id,
                            TipoDeOrigem = "NF DE SAÍDA",
                            PrecoUnitario = preco,
                            Quantidade = quantidade,
                            UnidadeDeMedida = unidadeDeMedida.Abreviatura,
                            ValorBruto = valorTotalLiquidoDaNota,
                            ValorLiquido = valorTotalLiquidoDaNota,
                            ValorDaBaseDeCalculoDasRetencoes = nota.Itens.First().IsIsentoDeRetencoes ? 0 : valorTotalLiquidoDaNota,
                            IdContrato = contrato.Id
                        };
                    itens.Add(item);
                }

                return itens;
            }

            // Quantity attributed to this contract. With weight at origin, or when the note waives
            // confirmation, it sums the items whose contract id equals idContrato, so items with a
            // null id are excluded.
            decimal quantidadeNaNota(NotaFiscalDeSaidaBO nota)
            {
                if(contrato.IsPesoEClassificacaoNaOrigem || nota.DispensaConfirmacao)
                {
                    return nota.Itens.Where(i => i.IdContratoDeVendaDeGraos == idContrato).Sum(i => i.Quantidade);
                }
                else
                {
                    var quantidade = 0m;
                    foreach(var item in nota.Itens)
                    {
                        var itemDaConfirmacao = item.ItemDeConfirmacaoDeEntrega;
                        // Without a confirmation, the full item quantity counts.
                        if(itemDaConfirmacao == null) quantidade += item.Quantidade;
                        else
                        {
                            var apropriacao = itemDaConfirmacao.ApropriacaoDoContrato(idContrato);
                            // If the confirmation has no appropriation to this contract, the
                            // confirmed quantity counts only when it has no appropriations at all,
                            // falling back to the item quantity when that is null. If it is
                            // appropriated only to other contracts, it contributes 0.
                            if(apropriacao == null)
                                quantidade += 
                                    !itemDaConfirmacao.ApropriacoesAContratos.Any() 
                                    ? (itemDaConfirmacao.Quantidade ?? item.Quantidade) 
                                    : 0;
                            else quantidade += apropriacao.Quantidade;
                        }
                    }
                    return quantidade;
                }
            }

            // Totals start as the sum of the rounded item values. The adjustment runs only when
            // the total quantity equals the contract volume exactly, so a partial invoice keeps
            // the plain item sums.
            void adicionaArredondamentoSeHouver()
            {
                fatura.ValorLiquidoDosItens = fatura.Itens.Sum(i => i.ValorLiquido);
                fatura.ValorTotalBruto = fatura.ValorLiquidoDosItens;
                fatura.ValorTotalLiquido = fatura.ValorLiquidoDosItens;
                fatura.BaseDeCalculoDosDescontos = fatura.ValorLiquidoDosItens;
                fatura.QuantidadeTotal = fatura.Itens.Sum(i => i.Quantidade);

                if(fatura.QuantidadeTotal != (decimal)contrato.VolumeNegociado) return;

                // Residue between the contract's gross value and the sum of the rounded items. For
                // example, a contract of 1000.00 billed as 999.99 gives a difference of 0.01,
                // which is added to every total below.
                var diferenca = contrato.ValorTotalBruto - fatura.ValorTotalBruto;

                fatura.ValorLiquidoDosItens += diferenca;
                fatura.ValorTotalBruto += diferenca;
                fatura.ValorTotalLiquido += diferenca;
                fatura.BaseDeCalculoDosDescontos += diferenca;
                // The last item with a positive quantity takes the residue, so the price
                // recomputed below never divides by zero. For example, 333.33 becomes 333.34 for 1
                // unit, with a price of 333.34.
                var item = fatura.Itens.Last(i => i.Quantidade > 0);
                item.ValorLiquido += diferenca;
                item.ValorBruto += diferenca;
                item.PrecoUnitario = decimal.Round(item.ValorBruto / item.Quantidade, 8);
            }

            BindingList<FaturaDTO.Duplicata> criaDuplicatas()
            {
                // With no installments on the contract, this falls back to a single installment
                // due on the issue date, as in the overload without a contract.
                if(contrato.Parcelas == null || !contrato.Parcelas.Any())
                {
                    return new BindingList<FaturaDTO.Duplicata>
                    {
                        new FaturaDTO.Duplicata
                        {
                            DataVencimento = fatura.DataDeEmissao,
                            DataVencimentoFormatada = fatura.DataDeEmissao.ToString("dd/MM/yy"),
                            NumeroParcela = "1/1",
                            Valor = fatura.ValorTotalLiquido
                        }
                    };
                }

                var duplicatas = new BindingList<FaturaDTO.Duplicata>();
                var numeroDaParcela = 1;
                foreach(var parcela in contrato.Parcelas)
                {
                    // The share is the installment quantity over the contract volume, and the
                    // value is the total times that share, rounded to 2. The parcel number reads
                    // "k/n" through the post-increment. For example, three parcels of 100 over a
                    // volume of 300 on 1000.00 give 333.33 each.
                    var proporcao = (decimal)parcela.Quantidade / (decimal)contrato.VolumeNegociado;
                    var duplicata =
                        new FaturaDTO.Duplicata
                        {
                            DataVencimento = parcela.Data,
                            DataVencimentoFormatada = parcela.Data.ToString("dd/MM/yy"),
                            NumeroParcela = $"{numeroDaParcela++}/{contrato.Parcelas.Count}",
                            Valor = decimal.Round(fatura.ValorTotalLiquido * proporcao, 2)
                        };
                    duplicatas.Add(duplicata);
                }
                // The rounding residue goes to the last installment so that the installments sum
                // exactly to the net total. In the example, 0.01 makes the last one 333.34.
                var diferencaAcumulada = fatura.ValorTotalLiquido - duplicatas.Sum(d => d.Valor);
                duplicatas.Last().Valor += diferencaAcumulada;
                return duplicatas;
            }
        }

        /// <summary>
        /// Service invoice from debit notes. If fewer notes come back than ids were given, the call
        /// throws.
        /// </summary>
        public FaturaDTO CriaFaturaDeNotasDeDebito(IEnumerable<int> idsNotas)
        {
            var notas = repositorio.NotasDeDebito.ListaNotas(idsNotas);
            if (notas.Count != idsNotas.Count()) throw new Exception("Uma ou mais notas de débito não foram encontradas!");
            repositorio.Associa(notas);

            // Issued today. The company, customer and names come from the first loaded note.
            var fatura = new FaturaDTO
            {
                TipoDeFatura = "Servicos",
                DataDeEmissao = DateTime.Today,
                IdEmpresa = notas.First().IdEmpresa,
                IdCliente = notas.First().IdCliente,
                NomeDaEmpresa = notas.First().Empresa.RazaoSocial,
                NomeDoCliente = notas.First().Cliente.Nome,
                Itens = new BindingList<FaturaDTO.Item>(),
                Descontos = new BindingList<FaturaDTO.Desconto>(),
                Duplicatas = new BindingList<FaturaDTO.Duplicata>()
            };

            var itens = new List<FaturaDTO.Item>();
            foreach (var n in notas)
            {
                var especificacao = $"Nota de Débito {n.Id}";
                var item = new FaturaDTO.Item
                {
                    Especificacao = "NOTA DE DÉBITO " + especificacao + " - " + notas.First().Cliente.Nome,
                    IdOrigem = n.Id,
                    PrecoUnitario = n.ValorTotal,
                    Quantidade = 1,
                    TipoDeOrigem = "NOTA DE DÉBITO",
                    ValorBruto = n.ValorTotal,
                    ValorLiquido = n.ValorTotal,
                    ValorDaBaseDeCalculoDasRetencoes = n.ValorTotal
                };
                itens.Add(item);
            }
            fatura.AdicionaItens(itens);

            // Totals are summed from fatura.Itens after the items are added.
            fatura.ValorTotalBruto = fatura.Itens.Sum(i => i.ValorBruto);
            fatura.ValorTotalLiquido = fatura.Itens.Sum(i => i.ValorLiquido);
           
            // One installment for the whole net value, due today, with no formatted date set.
            var duplicata = new FaturaDTO.Duplicata
            {
                DataVencimento = DateTime.Today,
                NumeroParcela = "1/1",
                Valor = fatura.ValorTotalLiquido
            };
            fatura.Duplicatas.Add(duplicata);

            return fatura;
        }

        /// <summary>
        /// Shared guard for both outbound-note overloads. It rejects fiscal-fatura notes, cancelled
        /// or rejected NF-e, and mixed emitters or recipients. It rejects mixed agricultural years
        /// only under the agricultural vertical. An empty sequence passes every check.
        /// </summary>
        private void validaNotasFiscais(IEnumerable<NotaFiscalDeSaidaBO> notas)
        {
            if(notas.Any(n => n.Tipo == Constants.VO.TipoDeNotaFiscalDeSaidaVO.NotaFiscalFatura))
                throw new Exception($"Operação não permitida para notas fiscais-fatura!");

            if(notas.Any(n => n.SituacaoNFe == "Cancelada"))
                throw new Exception($"Operação não permitida para notas canceladas!");
            
            if(notas.Any(n => n.SituacaoNFe == "Rejeitada"))
                throw new Exception($"Operação não permitida para notas rejeitadas!");
            
            if(notas.Select(n => n.IdEmpresa).Distinct().Count() > 1)
                throw new Exception($"Operação não permitida para notas de emitentes diferentes!");
            
            if(notas.Select(n => n.IdCliente).Distinct().Count() > 1)
                throw new Exception($"Operação não permitida para notas de destinatários diferentes!");
            
            if(IsVerticalAgricola && notas.Select(n => n.IdAnoAgricola).Distinct().Count() > 1)
                throw new Exception($"Operação não permitida para notas de anos agrícola diferentes!");
        }
    }
}
