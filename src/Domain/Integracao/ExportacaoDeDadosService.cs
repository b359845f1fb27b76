/*
 * Builds ExportacaoDeDadosBO objects for two export kinds, "Pagamentos" and "Recebimentos", over
 * the business unit and period given in ParametrosDeExportacaoDeDadosDTO. Each method fills the
 * header with the local time, the period, the unit and the Id returned by ConsultaUsuarioDaSessao.
 * It then turns each source record into one Item whose Dados is a semicolon-separated line,
 * numbered 1, 2, 3 in Sequencia. After the items, it writes a count and column totals into
 * Sumario. Payments are read from the repository here, while receipts arrive already loaded from
 * the caller.
 */
using DataTransfer.DTO;
using Domain.interfaces;
using System.Collections.Generic;
using System.Linq;
using System;
using Domain.Financeiro;

namespace Domain.Integracao
{
    public class ExportacaoDeDadosService : Domain.service.BasicService
    {
        /// <summary>
        /// Stored in the inherited field through which both export methods reach users, payments
        /// and accounts payable.
        /// </summary>
        public ExportacaoDeDadosService(IRepositorio repositorio)
        {
            this.repositorio = repositorio;
        }

        public ExportacaoDeDadosBO ExportaPagamentos(ParametrosDeExportacaoDeDadosDTO parametros)
        {
            // #pagamentos ; Soma de Principal ; Soma Juros ; Soma de multa ; Soma de outros acréscimos ; Soma de descontos ; Soma vlr cambial ; Soma de baixas de provisão de juros
            // ID; ContasAPagar.IdOrigem; data pagamento; forma de pagamento; Numero do cheque; Numero do comprovante; Id Movimentacao Financeira; Vl principal; Vl juros; Vl multa; Vl outros acr; Vl Descontos; vl cambial; vl baixa prov juros; Id Conta Corrente (conta corrente debitada)

            ExportacaoDeDadosBO exportacao = new ExportacaoDeDadosBO()
            {
                DataEHora = DateTime.Now,
                DataInicial = parametros.Periodo.DataInicial,
                DataFinal = parametros.Periodo.DataFinal,
                IdUnidadeDeNegocio = parametros.IdUnidadeDeNegocio,
                IdUsuario = repositorio.Usuarios.ConsultaUsuarioDaSessao().Id,
                Repositorio = this.repositorio as IRepositorio,
                Tipo = "Pagamentos"
            };

            // Sorting by Id fixes the line order, so Sequencia 1 goes to the lowest payment Id.
            // ToList runs the query once, so the loop, Count and the seven Sums all read the same
            // list.
            var pagamentos = repositorio.PagamentosDeTitulos1.ListaPagamentos(parametros.IdUnidadeDeNegocio, parametros.Periodo).OrderBy(p => p.Id).ToList();
            // Associa and CarregaPool run before the loop, which reads
            // pagamento.ContaAPagar.IdOrigem; ContaAPagar must be non-null for every payment by
            // then or the loop throws.
            repositorio.Associa(pagamentos);
            repositorio.ContasAPagar.CarregaPool(parametros.IdUnidadeDeNegocio, parametros.Periodo);

            // Pre-incremented per item, so the first line gets 1 and the last gets the payment
            // count.
            int sequencia = 0;

            foreach (var pagamento in pagamentos)
            {
                string id = pagamento.Id.ToString();
                // A null id becomes an empty field rather than being dropped, so every line keeps
                // all 15 fields in fixed positions.
                string idOrigem = pagamento.ContaAPagar.IdOrigem != null ? pagamento.ContaAPagar.IdOrigem.ToString() : string.Empty;
                // The '/' in the pattern is replaced by the current culture's date separator, and
                // the day comes before the month.
                string dataPagamento = pagamento.DataPagamento.ToString("dd/MM/yyyy");
                string forma = pagamento.FormaPagamento;
                string cheque = pagamento.NumeroCheque ?? string.Empty;
                string comprovante = pagamento.NumeroComprovante ?? string.Empty;
                string movimentacao = pagamento.IdMovimentacaoFinanceira != null ? pagamento.IdMovimentacaoFinanceira.ToString() : string.Empty;
                // '#,##0.00' rounds to two decimals and uses the current culture's separators:
                // 1234.5 gives 1,234.50 under the invariant culture and 1.234,50 under pt-BR.
                // Neither form contains ';', so the field split stays intact.
                string valorPrincipal = pagamento.ValorPrincipal.ToString("#,##0.00");
                string valorJuros = pagamento.ValorDosJuros.ToString("#,##0.00");
                string valorMulta = pagamento.ValorDaMulta.ToString("#,##0.00");
                string valorAcrescimos = pagamento.ValorDeOutrosAcrescimos.ToString("#,##0.00");
                string valorDescontos = pagamento.ValorDosDescontos.ToString("#,##0.00");
                string valorCambial = pagamento.ValorDaVariacaoCambial.ToString("#,##0.00");
                string valorBaixaJuros = pagamento.ValorBaixaProvisaoJuros.ToString("#,##0.00");
                string contaCorrente = pagamento.IdContaCorrente != null ? pagamento.IdContaCorrente.ToString() : string.Empty;


                // The Repositorio set here is set again by AdicionaItem from the export, which
                // also fills IdExportacao, so items must go through AdicionaItem.
                ExportacaoDeDadosBO.Item item = new ExportacaoDeDadosBO.Item
                {
                    Dados = $"{id};{idOrigem};{dataPagamento};{forma};{cheque};{comprovante};{movimentacao};{valorPrincipal};{valorJuros};{valorMulta};{valorAcrescimos};{valorDescontos};{valorCambial};{valorBaixaJuros};{contaCorrente}",
                    Repositorio = repositorio,
                    Sequencia = ++sequencia
                };

                exportacao.AdicionaItem(item);
            }

            // Totals are summed on unrounded values and rounded once, so a total can differ by a
            // cent from the sum of the rounded line values. With no payments, Sumario is
            // 0;0.00;0.00;0.00;0.00;0.00;0.00;0.00.
            string quantidade = pagamentos.Count.ToString();
            string somaPrincipal = pagamentos.Sum(p => p.ValorPrincipal).ToString("#,##0.00");
            string somaJuros = pagamentos.Sum(p => p.ValorDosJuros).ToString("#,##0.00");
            string somaMulta = pagamentos.Sum(p => p.ValorDaMulta).ToString("#,##0.00");
            string somaAcrescimos = pagamentos.Sum(p => p.ValorDeOutrosAcrescimos).ToString("#,##0.00");
            string somaDescontos = pagamentos.Sum(p => p.ValorDosDescontos).ToString("#,##0.00");
            string somaCambial = pagamentos.Sum(p => p.ValorDaVariacaoCambial).ToString("#,##0.00");
            string somaBaixaJuros = pagamentos.Sum(p => p.ValorBaixaProvisaoJuros).ToString("#,##0.00");

            exportacao.Sumario = $"{quantidade};{somaPrincipal};{somaJuros};{somaMulta};{somaAcrescimos};{somaDescontos};{somaCambial};{somaBaixaJuros}";

            return exportacao;
        }

        /// <summary>
        /// Unlike ExportaPagamentos, this method neither loads nor sorts the records, so Sequencia
        /// follows the order the caller supplies.
        /// </summary>
        public ExportacaoDeDadosBO ExportaRecebimentos(ParametrosDeExportacaoDeDadosDTO parametros, IEnumerable<RecebimentoDeTituloDTO> recebimentos)
        {
            // #recebimentos ; Soma de Principal ; Soma Juros ; Soma de multa ; Soma de outros acréscimos ; Soma de descontos ; Soma vlr cambial
            // ID; ContasAReceber.IdOrigem; data recebimento; Numero do cheque; Id Movimentacao Financeira; Vl principal; Vl juros; Vl multa; Vl outros acr; Vl Descontos; vl cambial; Id Conta Corrente (conta corrente creditada); data de crédito

            ExportacaoDeDadosBO exportacao = new ExportacaoDeDadosBO()
            {
                DataEHora = DateTime.Now,
                DataInicial = parametros.Periodo.DataInicial,
                DataFinal = parametros.Periodo.DataFinal,
                IdUnidadeDeNegocio = parametros.IdUnidadeDeNegocio,
                IdUsuario = repositorio.Usuarios.ConsultaUsuarioDaSessao().Id,
                Repositorio = this.repositorio as IRepositorio,
                Tipo = "Recebimentos"
            };

            int sequencia = 0;

            // recebimentos is enumerated eight times: this loop, Count and six Sums. A lazy query
            // runs again each time and must return the same records for Sumario to match the
            // items. A null sequence throws here.
            foreach (var recebimento in recebimentos)
            {
                string id = recebimento.IdRecebimento.ToString();
                string idOrigem = recebimento.IdOrigemDaContaAReceber != null ? recebimento.IdOrigemDaContaAReceber.ToString() : string.Empty;
                string dataPagamento = recebimento.DataRecebimento.ToString("dd/MM/yyyy");
                string cheque = recebimento.NumeroDoCheque ?? string.Empty;
                string movimentacao = recebimento.IdMovimentacaoFinanceira != null ? recebimento.IdMovimentacaoFinanceira.ToString() : string.Empty;
                string valorPrincipal = recebimento.ValorPrincipal.ToString("#,##0.00");
                string valorJuros = recebimento.ValorDosJuros.ToString("#,##0.00");
                string valorMulta = recebimento.ValorDaMulta.ToString("#,##0.00");
                string valorAcrescimos = recebimento.ValorDeOutrosAcrescimos.ToString("#,##0.00");
                string valorDescontos = recebimento.ValorDosDescontos.ToString("#,##0.00");
                string valorCambial = recebimento.ValorDaVariacaoCambial.ToString("#,##0.00");
                string contaCorrente = recebimento.IdContaCorrente != null ? recebimento.IdContaCorrente.ToString() : string.Empty;
                // Receipt lines have 13 fields: there is no payment form, receipt number or
                // interest-provision column, and the credit date is added last.
                string dataCredito = recebimento.DataCredito.ToString("dd/MM/yyyy");
                ExportacaoDeDadosBO.Item item = new ExportacaoDeDadosBO.Item
                {
                    Dados = $"{id};{idOrigem};{dataPagamento};{cheque};{movimentacao};{valorPrincipal};{valorJuros};{valorMulta};{valorAcrescimos};{valorDescontos};{valorCambial};{contaCorrente};{dataCredito}",
                    Repositorio = repositorio,
                    Sequencia = ++sequencia
                };

                exportacao.AdicionaItem(item);
            }

            // Sumario has seven fields, one fewer than for payments because there is no
            // interest-provision total; an empty input gives 0 and 0.00 totals.
            string quantidade = recebimentos.Count().ToString();
            string somaPrincipal = recebimentos.Sum(p => p.ValorPrincipal).ToString("#,##0.00");
            string somaJuros = recebimentos.Sum(p => p.ValorDosJuros).ToString("#,##0.00");
            string somaMulta = recebimentos.Sum(p => p.ValorDaMulta).ToString("#,##0.00");
            string somaAcrescimos = recebimentos.Sum(p => p.ValorDeOutrosAcrescimos).ToString("#,##0.00");
            string somaDescontos = recebimentos.Sum(p => p.ValorDosDescontos).ToString("#,##0.00");
            string somaCambial = recebimentos.Sum(p => p.ValorDaVariacaoCambial).ToString("#,##0.00");

            exportacao.Sumario = $"{quantidade};{somaPrincipal};{somaJuros};{somaMulta};{somaAcrescimos};{somaDescontos};{somaCambial}";

            return exportacao;
        }
    }
}
