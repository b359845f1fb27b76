/*
 * Turns a payment authorization and the paying company's bank account into a remittance DTO laid
 * out as a file header, numbered lots of detail segments and a file trailer. BuildRemessa first
 * rejects unsupported banks, items of other payment forms, Pix mixed with other forms and missing
 * registration data. It then asks the private lot builders for each non-empty category in a fixed
 * order, numbering lots consecutively from 1. The bank resolved at the start is kept in a field
 * that every lot builder reads, so they are only valid inside a BuildRemessa call. Finally the
 * trailer totals lots and records, and the summed lot values must equal the authorized amount
 * exactly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Constants;
using Infra.TypeExtension;
using Domain.interfaces;
using DataTransfer.DTO;

namespace Domain.Financeiro
{
    /// <summary>
    /// Stateful builder: one instance keeps the bank resolved by the last BuildRemessa call, so
    /// sharing it between concurrent calls would mix banks between remittances.
    /// </summary>
    public class RemessaDePagamentosBuilder
    {
        #region Fields

        /// <summary>
        /// Only used to read the system parameter holding the salary payment type code for deposit
        /// and Pix lot headers.
        /// </summary>
        private readonly IRepositorio repositorio;
        /// <summary>
        /// Bank profile set by BuildRemessa from the account's bank code and read by every lot
        /// builder for the payment type rule and the lot layout version; it is null until the first
        /// BuildRemessa call.
        /// </summary>
        private Constants.VO.BancoVO banco;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// The repository is only stored here; it is first used when a deposit or Pix lot is built.
        /// </summary>
        public RemessaDePagamentosBuilder(IRepositorio repositorio)
        {
            this.repositorio = repositorio;
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Validates the authorization, builds the file header, adds one lot per non-empty payment
        /// category, builds the trailer and checks the total. Every failure is reported by throwing
        /// a plain Exception with a Portuguese message, so nothing is returned partially. The file
        /// number in the header is the account's stored counter plus one; this method does not save
        /// the new counter. The returned DTO holds the lots in the same order their lot numbers
        /// were given.
        /// </summary>
        public RemessaDePagamentosDTO BuildRemessa(ContaCorrenteBO contaCorrente, AutorizacaoDePagamentoBO autorizacao)
        {
            // Null here means the bank code has no layout profile, which the next line turns into
            // an error naming the bank.
            banco = Constants.Constants.Bancos.Banco(contaCorrente.Banco.Codigo);

            if (banco == null) throw new Exception("Ainda não há suporte a geração de arquivos de pagamentos para o banco " + contaCorrente.Banco.Nome + "!");
            // An authorization with no items stops here, so every later First() on a category list
            // only runs on a non-empty list.
            if (!autorizacao.Itens.Any()) throw new Exception("Não há títulos para compor a remessa!");
            int quantidadeDeItens = autorizacao.Itens.Count;
            // Counts the items that fall into a supported category. Example: 5 items split into 2
            // deposits and 2 boleto titles gives 4, so 5 - 4 = 1 item has another payment form and
            // the check below throws.
            int quantidadeDeItensValidos = autorizacao.DepositosEmContaCorrente.Count +
                                           autorizacao.TitulosEmCobranca.Count +
                                           autorizacao.TransferenciasPixComChave.Count +
                                           autorizacao.TransferenciasPixSemChave.Count;
            if (quantidadeDeItens - quantidadeDeItensValidos > 0) throw new Exception("A autorização possui títulos com forma de cobrança incompatível com remessa bancária!\nOs tipos compatíveis são Boleto, Depósito e Pix!");
            // Evaluates to 1 when the authorization has any Pix transfer, with or without key, and
            // also any deposit or boleto title; Pix may only be combined with Pix, so a non-zero
            // result aborts.
            int autorizacoesDePixComEOutrosTipos = 
                ((autorizacao.TransferenciasPixComChave.Any() || autorizacao.TransferenciasPixSemChave.Any()) && 
                  (autorizacao.DepositosEmContaCorrente.Any() || autorizacao.TitulosEmCobranca.Any())) ? 1 : 0;
            if (autorizacoesDePixComEOutrosTipos > 0) throw new Exception("Para esta operação as transferências Pix devem compor uma autorização à parte que contenha apenas essa forma de pagamento!");


            // Every lot header reads the headquarters address fields, so a missing address would
            // otherwise fail later inside a lot builder with a null reference.
            if (contaCorrente.Empresa.EnderecoDaSede == null) throw new Exception("Endereço da sede da empresa pagadora não cadastrado!");
            // Only Banco do Brasil demands the payments agreement code here; for other banks an
            // empty code is passed to the header as it is.
            if (banco == Constants.Constants.Bancos.BancoDoBrasil && string.IsNullOrEmpty(contaCorrente.CodigoDoConvenioDePagamentos)) throw new Exception("Código do convênio não informado no cadastro da conta corrente!");

            // File header. Registration type is 2 for a legal entity and 1 otherwise. The account
            // number keeps its last character as the check digit: a number "123456" becomes
            // account 12345 with digit "6". The agency digit is also the last character of the
            // agency code. Company and bank names are cut to 30 characters. The trailer and the
            // lot list are filled in below.
            var remessa = new RemessaDePagamentosDTO
            {
                Cabecalho = new RemessaDePagamentosDTO.CabecalhoDeArquivo
                {
                    CodigoDoBanco = contaCorrente.Banco.Codigo.ToInt(),
                    VersaoDoLayout = banco.VersaoDoLayoutDoArquivoDePagamentos,
                    TipoDeInscricaoDaEmpresa = (contaCorrente.Empresa.IsJuridica ? 2 : 1),
                    InscricaoDaEmpresa = contaCorrente.Empresa.CnpjCpf.RemoveNonNumericChars(),
                    CodigoDoConvenio = contaCorrente.CodigoDoConvenioDePagamentos,
                    CodigoDaAgencia = contaCorrente.CodigoAgenciaSemDigitoVerificador,
                    DigitoVerificadorDaAgencia = contaCorrente.CodigoAgencia.Right(1),
                    NumeroDaContaCorrente = contaCorrente.Numero.RemoveRight(1).ToLong(),
                    DigitoVerificadorDaConta = contaCorrente.Numero.Right(1),
                    NomeDaEmpresa = contaCorrente.Empresa.RazaoSocial.Truncate(30),
                    NomeDoBanco = contaCorrente.Banco.Nome.Truncate(30),
                    CodigoRemessaRetorno = 1,
                    DataEHoraDaGeracao = DateTime.Now,
                    NumeroDoArquivo = contaCorrente.NumeroDoArquivoDePagamentos + 1,
                    DensidadeDeGravacao = 0
                },
                LotesDeTitulos = new List<RemessaDePagamentosDTO.LoteDeTitulos>()
            };

            // Pre-incremented before each lot is created, so lot numbers start at 1 and have no
            // gaps. Example: own-bank deposits plus boleto titles at other banks give deposit lot
            // 1 and title lot 2, while an authorization with only Pix with key gives lot 1.
            int sequencial = 0;
            if(autorizacao.DepositosEmContaCorrente.Any())
            {
                // Deposits are split in two lots by destination: same bank as the payer uses the
                // own-bank credit code, any other bank goes into the TED lot.
                if (autorizacao.DepositosEmContaCorrenteDoProprioBanco.Any())
                    remessa.LoteDeDepositosProprioBanco = criaLoteDeDepositosEmContaCorrente(++sequencial,
                                                                                             Constants.VO.FormaDePagamentoItauVO.CreditoEmContaCorrenteProprioBanco.Codigo,
                                                                                             autorizacao.DataDeReferencia,
                                                                                             contaCorrente,
                                                                                             autorizacao.DepositosEmContaCorrenteDoProprioBanco);
                if (autorizacao.DepositosEmContaCorrenteDeOutrosBancos.Any())
                    remessa.LoteDeTed = criaLoteDeDepositosEmContaCorrente(++sequencial,
                                                                           Constants.VO.FormaDePagamentoItauVO.TedOutroTitular.Codigo,
                                                                           autorizacao.DataDeReferencia,
                                                                           contaCorrente,
                                                                           autorizacao.DepositosEmContaCorrenteDeOutrosBancos);
            }
            // Both Pix lots use the same Pix transfer payment form code; they differ in how the
            // beneficiary is identified.
            if (autorizacao.TransferenciasPixComChave.Any())
            {
                remessa.LoteDePixComChave = criaLoteDeTransferenciasPixComChave(++sequencial,
                                                                                Constants.VO.FormaDePagamentoItauVO.PixTransferencia.Codigo,
                                                                                autorizacao.DataDeReferencia,
                                                                                contaCorrente,
                                                                                autorizacao.TransferenciasPixComChave);
            }
            if (autorizacao.TransferenciasPixSemChave.Any())
            {
                remessa.LoteDePixSemChave = criaLoteDeTransferenciasPixSemChave(++sequencial,
                                                                                Constants.VO.FormaDePagamentoItauVO.PixTransferencia.Codigo,
                                                                                autorizacao.DataDeReferencia,
                                                                                contaCorrente,
                                                                                autorizacao.TransferenciasPixSemChave);
            }
            // Boleto titles are split like deposits, into own-bank and other-bank lots, but both
            // go into the LotesDeTitulos list instead of dedicated properties.
            if (autorizacao.TitulosEmCobranca.Any())
            {
                if (autorizacao.TitulosEmCobrancaNoProprioBanco.Any())
                    remessa.LotesDeTitulos.Add(criaLoteDeTitulosEmCobranca(++sequencial,
                                                                           Constants.VO.FormaDePagamentoItauVO.TitulosProprioBanco.Codigo,
                                                                           autorizacao.DataDeReferencia,
                                                                           contaCorrente,
                                                                           autorizacao.TitulosEmCobrancaNoProprioBanco));
                if (autorizacao.TitulosEmCobrancaEmOutrosBancos.Any())
                    remessa.LotesDeTitulos.Add(criaLoteDeTitulosEmCobranca(++sequencial,
                                                                           Constants.VO.FormaDePagamentoItauVO.TitulosOutrosBancos.Codigo,
                                                                           autorizacao.DataDeReferencia,
                                                                           contaCorrente,
                                                                           autorizacao.TitulosEmCobrancaEmOutrosBancos));

            }

            // File trailer with the lot number 9999 and record type 9. Lot count adds one per
            // non-null lot property plus the title lot list size. Record count sums each lot's own
            // count and adds 2 for the file header and trailer. Example: one deposit lot with 3
            // suppliers on a bank other than Itaú counts 3*2+2 = 8, so the file reports 10
            // records.
            remessa.Rodape = new RemessaDePagamentosDTO.RodapeDeArquivo
            {
                CodigoDoBanco = contaCorrente.Banco.Codigo.ToInt(),
                CodigoDoLote = 9999,
                TipoDeRegistro = 9,
                QuantidadeDeLotes = (remessa.LoteDeDepositosProprioBanco != null ? 1 : 0) +
                                    (remessa.LoteDeTed != null ? 1 : 0) +
                                    remessa.LotesDeTitulos.Count +
                                    (remessa.LoteDePixComChave != null ? 1 : 0) +
                                    (remessa.LoteDePixSemChave != null ? 1 : 0),
                QuantidadeDeRegistros = (remessa.LoteDeDepositosProprioBanco == null ? 0 : remessa.LoteDeDepositosProprioBanco.Rodape.QuantidadeDeRegistros) +
                                        (remessa.LoteDeTed == null ? 0 : remessa.LoteDeTed.Rodape.QuantidadeDeRegistros) +
                                        remessa.LotesDeTitulos.Sum(l => l.Rodape.QuantidadeDeRegistros) +
                                        (remessa.LoteDePixComChave == null ? 0 : remessa.LoteDePixComChave.Rodape.QuantidadeDeRegistros) +
                                        (remessa.LoteDePixSemChave == null ? 0 : remessa.LoteDePixSemChave.Rodape.QuantidadeDeRegistros) + 2,
                QuantidadeDeContasParaConciliacao = 0
            };

            // Sums lot values; for Pix the segment A amounts are summed directly, which equals the
            // Pix lot trailer value because that trailer is computed the same way.
            decimal totalPropostas = remessa.LotesDeTitulos.Sum(l => l.Rodape.ValorDosPagamentos) +
                (remessa.LoteDeDepositosProprioBanco == null ? 0.00m : remessa.LoteDeDepositosProprioBanco.Rodape.ValorDosPagamentos) +
                (remessa.LoteDeTed == null ? 0.00m : remessa.LoteDeTed.Rodape.ValorDosPagamentos) +
                (remessa.LoteDePixComChave == null ? 0.00m : remessa.LoteDePixComChave.Transferencias.Sum(t => t.SegmentoA.ValorDoPagamento)) +
                (remessa.LoteDePixSemChave == null ? 0.00m : remessa.LoteDePixSemChave.Transferencias.Sum(t => t.SegmentoA.ValorDoPagamento));
            // Exact decimal comparison, so a single cent of difference between the lots and the
            // authorized amount aborts the remittance.
            if(totalPropostas != autorizacao.ValorAutorizado)
            {
                var msgErro = new StringBuilder();
                msgErro.AppendLine("O valor da remessa não confere com o valor autorizado!");
                msgErro.AppendLine();
                // Amounts use the thousands separator and two decimals, such as 1,234.50 under an
                // invariant culture; the actual separators follow the current culture.
                msgErro.AppendLine($"Valor da remessa: R$ {totalPropostas:#,##0.00}");
                msgErro.AppendLine($"Valor autorizado: R$ {autorizacao.ValorAutorizado:#,##0.00}");
                throw new Exception(msgErro.ToString());
            }
            return remessa;
        }

        /// <summary>
        /// Builds one deposit lot: a header with the payer's data, one deposit per supplier made of
        /// a segment A and a segment B, and a lot trailer. Items of the same supplier are merged
        /// into a single deposit whose value is the sum of their authorized values. Callers pass a
        /// non-empty list, since First() on an empty list would throw.
        /// </summary>
        private RemessaDePagamentosDTO.LoteDeDepositos criaLoteDeDepositosEmContaCorrente(int codigoDoLote,
                                                                                          int formaDePagamento,
                                                                                          DateTime dataDePagamento,
                                                                                          ContaCorrenteBO contaCorrente,
                                                                                          IEnumerable<AutorizacaoDePagamentoBO.Item> itens)
        {
            // Only the first item's origin decides whether the whole lot is treated as payroll, so
            // one payroll item first in the list makes every deposit in the lot use the salary
            // payment type.
            var lancadoPelaFolhaDePagamento = (itens.First().ContaAPagar.Origem == "Folha Pgto");
            // Read on every lot built, even when the lot is not payroll or the bank is Banco do
            // Brasil, where the value is ignored.
            var codigoParaPagamentoDeSalarios = repositorio.ParametrosDeSistema.ValorDeParametroAsInt("CODIGO_CNAB_TIPO_DE_PAGAMENTO_SALARIOS");
            // Lot header. Payment type is 98 for Banco do Brasil; for other banks it is the salary
            // parameter when the lot is payroll, else 20. Address fields are cut to fixed widths:
            // street 30, complement 15, city 20. Number and postal code go through ToInt, so any
            // formatting they contain is handled by that extension.
            var lote = new RemessaDePagamentosDTO.LoteDeDepositos
            {
                Cabecalho = new RemessaDePagamentosDTO.LoteDeDepositos.CabecalhoDeLote
                {
                    CodigoDoBanco = contaCorrente.Banco.Codigo.ToInt(),
                    CodigoDoLote = codigoDoLote,
                    TipoDeRegistro = 1,
                    TipoDeOperacao = "C",
                    TipoDePagamento = (banco.Codigo == Constants.Constants.Bancos.BancoDoBrasil.Codigo ?
                                       98 :
                                       (lancadoPelaFolhaDePagamento ? codigoParaPagamentoDeSalarios : 20)),
                    FormaDePagamento = formaDePagamento,
                    VersaoDoLayout = banco.VersaoDoLayoutDoLoteDePagamentos,
                    TipoDeInscricaoDaEmpresa = (contaCorrente.Empresa.IsJuridica ? 2 : 1),
                    InscricaoDaEmpresa = contaCorrente.Empresa.CnpjCpf.RemoveNonNumericChars(),
                    CodigoDoConvenio = contaCorrente.CodigoDoConvenioDePagamentos,
                    CodigoDaAgencia = contaCorrente.CodigoAgenciaSemDigitoVerificador,
                    DigitoVerificadorDaAgencia = contaCorrente.DigitoVerificadorDaAgencia,
                    NumeroDaContaCorrente = contaCorrente.NumeroContaSemDigitoVerificador,
                    DigitoVerificadorDaConta = contaCorrente.DigitoVerificadorDaConta,
                    DigitoVerificadorDaAgenciaConta = contaCorrente.DigitoVerificadorDaAgenciaConta,
                    NomeDaEmpresa = contaCorrente.Empresa.RazaoSocial.Truncate(30),
                    FinalidadeDoLote = string.Empty,
                    Historico = string.Empty,
                    EnderecoDaEmpresa = contaCorrente.Empresa.EnderecoDaSede.Logradouro.Truncate(30),
                    NumeroDoLocal = contaCorrente.Empresa.EnderecoDaSede.Numero.ToInt(),
                    ComplementoDoEndereco = contaCorrente.Empresa.EnderecoDaSede.Complemento.Truncate(15),
                    NomeDaCidade = contaCorrente.Empresa.EnderecoDaSede.Municipio.Nome.Truncate(20),
                    Cep = contaCorrente.Empresa.EnderecoDaSede.Cep.ToInt(),
                    SiglaDoEstado = contaCorrente.Empresa.EnderecoDaSede.Municipio.Estado.Sigla
                }
            };
            // Groups items by supplier id; groups come out in the order each supplier first
            // appears, which fixes the order of deposits and their record numbers.
            var dadosPorFornecedor = itens.ToLookup(i => i.ContaAPagar.IdFornecedor);
            lote.Depositos = new List<RemessaDePagamentosDTO.LoteDeDepositos.Deposito>();
            int indice = 0;
            foreach(var itensDoFornecedor in dadosPorFornecedor)
            {
                // Supplier data, including the destination account, is taken from the group's
                // first item, so all items of a supplier are assumed to share it.
                ClienteFornecedorBO fornecedor = itensDoFornecedor.First().ContaAPagar.Fornecedor;
                if (fornecedor.ContasCorrentes == null || !fornecedor.ContasCorrentes.Any()) throw new Exception("O fornecedor " + fornecedor.Nome + " não possui conta corrente cadastrada!");
                // When a supplier has several bank accounts, only the first one receives the
                // deposit.
                ClienteFornecedorBO.ContaCorrente contaCorrenteDeDestino = fornecedor.ContasCorrentes.First();
                // Segment A and B share the running counter, so supplier 1 gets records 1 and 2
                // and supplier 2 gets 3 and 4. The clearing code is 0 when the payment form equals
                // 1 and 18 otherwise. Itaú accounts use the currency text "REA", other banks
                // "BRL". Segment A pays the summed authorized values, while segment B reports the
                // summed principal, discounts, interest and fines with the earliest due date.
                // Example: two items authorized at 100.00 and 50.00 give a 150.00 payment.
                var deposito = new RemessaDePagamentosDTO.LoteDeDepositos.Deposito
                {
                    SegmentoA = new RemessaDePagamentosDTO.LoteDeDepositos.DepositoSegmentoA
                    {
                        CodigoDoBanco = contaCorrente.Banco.Codigo.ToInt(),
                        CodigoDoLote = codigoDoLote,
                        TipoDeRegistro = 3,
                        NumeroDoRegistro = ++indice,
                        Segmento = "A",
                        TipoDeMovimento = 0,
                        CodigoDaInstrucao = 0,
                        CodigoDaCamaraCentralizadora = formaDePagamento == 1 ? 0 : 18,
                        CodigoDoBancoFavorecido = contaCorrenteDeDestino.Banco.Codigo.ToInt(),
                        CodigoDaAgenciaFavorecida = contaCorrenteDeDestino.CodigoAgenciaSemDigitoVerificador,
                        DigitoVerificadorDaAgenciaFavorecida = contaCorrenteDeDestino.DigitoVerificadorDaAgencia,
                        NumeroDaContaFavorecida = contaCorrenteDeDestino.NumeroContaSemDigitoVerificador,
                        DigitoVerificadorDaContaFavorecida = contaCorrenteDeDestino.DigitoVerificadorDaConta,
                        DigitoVerificadorDaAgenciaContaFavorecida = contaCorrenteDeDestino.DigitoVerificadorDaAgenciaConta,
                        InscricaoDoFavorecido = fornecedor.CnpjCpf.RemoveNonNumericChars(),
                        NomeDoFavorecido = fornecedor.Nome,
                        NumeroDoDocumentoDoPagador = $"{itensDoFornecedor.First().IdAutorizacao}/{itensDoFornecedor.First().ContaAPagar.IdFornecedor}",
                        DataDePagamento = dataDePagamento,
                        TipoDeMoeda = contaCorrente.Banco.Codigo == Constants.Constants.Bancos.Itau.Codigo ? "REA" : "BRL",
                        QuantidadeDeMoeda = 0.00m,
                        ValorDoPagamento = itensDoFornecedor.Sum(i => i.ValorAutorizado),
                        CodigoDaFinalidade = 5,
                        AvisoAoFavorecido = 0
                    },
                    SegmentoB = new RemessaDePagamentosDTO.LoteDeDepositos.DepositoSegmentoB
                    {
                        CodigoDoBanco = contaCorrente.Banco.Codigo.ToInt(),
                        CodigoDoLote = codigoDoLote,
                        TipoDeRegistro = 3,
                        NumeroDoRegistro = ++indice,
                        Segmento = "B",
                        TipoDeInscricaoDoFavorecido = (fornecedor.Juridica ? 2 : 1),
                        InscricaoDoFavorecido = fornecedor.CnpjCpf.RemoveNonNumericChars(),
                        EnderecoDoFavorecido = fornecedor.Logradouro.Truncate(30),
                        NumeroDoLocal = fornecedor.Numero.ToInt(),
                        ComplementoDoEndereco = fornecedor.Complemento.Truncate(15),
                        Bairro = fornecedor.Bairro.Truncate(15),
                        NomeDaCidade = fornecedor.Municipio.Nome.Truncate(20),
                        Cep = fornecedor.Cep.ToInt(),
                        SiglaDoEstado = fornecedor.Municipio.Estado.Sigla,
                        Email = fornecedor.EmailNotificacaoPagamentos,
                        DataDeVencimento = itensDoFornecedor.Min(i => i.ContaAPagar.DataVencimento),
                        ValorDoDocumento = itensDoFornecedor.Sum(i => i.ContaAPagar.ValorPrincipal),
                        ValorDoAbatimento = 0.00m,
                        ValorDoDesconto = itensDoFornecedor.Sum(i => i.ContaAPagar.ValorDosDescontos),
                        ValorDaMora = itensDoFornecedor.Sum(i => i.ContaAPagar.ValorDosJurosProvisionados),
                        ValorDaMulta = itensDoFornecedor.Sum(i => i.ContaAPagar.ValorDaMulta),
                        CodigoDoDocumentoDoFavorecido = string.Empty,
                        AvisoAoFavorecido = 0
                    }
                };
                // Each supplier adds exactly one deposit, so the deposit count equals the number
                // of distinct supplier ids.
                lote.Depositos.Add(deposito);
            }

            // Record count is the deposits plus 2 for Itaú and two segments per deposit plus 2 for
            // other banks; the 2 stands for the lot header and trailer. Example: 3 suppliers give
            // 5 at Itaú and 8 elsewhere. The lot value is the sum of segment A amounts.
            lote.Rodape = new RemessaDePagamentosDTO.LoteDeDepositos.RodapeDeLote
            {
                CodigoDoBanco = contaCorrente.Banco.Codigo.ToInt(),
                CodigoDoLote = codigoDoLote,
                TipoDeRegistro = 5,
                QuantidadeDeRegistros = contaCorrente.Banco.Codigo == Constants.Constants.Bancos.Itau.Codigo ? lote.Depositos.Count + 2 : lote.Depositos.Count * 2 + 2,
                ValorDosPagamentos = lote.Depositos.Sum(d => d.SegmentoA.ValorDoPagamento)
            };

            return lote;
        }

        /// <summary>
        /// Builds a Pix lot addressed by key: same header and per-supplier grouping as the deposit
        /// lot, but segment A carries the Pix bank from the supplier's Pix data and transfer type
        /// "04", and segment B carries the key. No bank account of the supplier is required.
        /// </summary>
        private RemessaDePagamentosDTO.LoteDeTransferenciasPix criaLoteDeTransferenciasPixComChave(int codigoDoLote,
                                                                                                     int formaDePagamento,
                                                                                                     DateTime dataDePagamento,
                                                                                                     ContaCorrenteBO contaCorrente,
                                                                                                     IEnumerable<AutorizacaoDePagamentoBO.Item> itens)
        {
            // As in the deposit lot, the first item's origin alone marks the whole lot as payroll.
            var lancadoPelaFolhaDePagamento = (itens.First().ContaAPagar.Origem == "Folha Pgto");
            // Fetched for every Pix lot built, even when unused.
            var codigoParaPagamentoDeSalarios = repositorio.ParametrosDeSistema.ValorDeParametroAsInt("CODIGO_CNAB_TIPO_DE_PAGAMENTO_SALARIOS");
            // Header fields match the deposit lot header; only the DTO type differs.
            var lote = new RemessaDePagamentosDTO.LoteDeTransferenciasPix
            {
                Cabecalho = new RemessaDePagamentosDTO.LoteDeTransferenciasPix.CabecalhoDeLote
                {
                    CodigoDoBanco = contaCorrente.Banco.Codigo.ToInt(),
                    CodigoDoLote = codigoDoLote,
                    TipoDeRegistro = 1,
                    TipoDeOperacao = "C",
                    TipoDePagamento = (banco.Codigo == Constants.Constants.Bancos.BancoDoBrasil.Codigo ?
                                       98 :
                                       (lancadoPelaFolhaDePagamento ? codigoParaPagamentoDeSalarios : 20)),
                    FormaDePagamento = formaDePagamento,
                    VersaoDoLayout = banco.VersaoDoLayoutDoLoteDePagamentos,
                    TipoDeInscricaoDaEmpresa = (contaCorrente.Empresa.IsJuridica ? 2 : 1),
                    InscricaoDaEmpresa = contaCorrente.Empresa.CnpjCpf.RemoveNonNumericChars(),
                    CodigoDoConvenio = contaCorrente.CodigoDoConvenioDePagamentos,
                    CodigoDaAgencia = contaCorrente.CodigoAgenciaSemDigitoVerificador,
                    DigitoVerificadorDaAgencia = contaCorrente.DigitoVerificadorDaAgencia,
                    NumeroDaContaCorrente = contaCorrente.NumeroContaSemDigitoVerificador,
                    DigitoVerificadorDaConta = contaCorrente.DigitoVerificadorDaConta,
                    DigitoVerificadorDaAgenciaConta = contaCorrente.DigitoVerificadorDaAgenciaConta,
                    NomeDaEmpresa = contaCorrente.Empresa.RazaoSocial.Truncate(30),
                    FinalidadeDoLote = string.Empty,
                    Historico = string.Empty,
                    EnderecoDaEmpresa = contaCorrente.Empresa.EnderecoDaSede.Logradouro.Truncate(30),
                    NumeroDoLocal = contaCorrente.Empresa.EnderecoDaSede.Numero.ToInt(),
                    ComplementoDoEndereco = contaCorrente.Empresa.EnderecoDaSede.Complemento.Truncate(15),
                    NomeDaCidade = contaCorrente.Empresa.EnderecoDaSede.Municipio.Nome.Truncate(20),
                    Cep = contaCorrente.Empresa.EnderecoDaSede.Cep.ToInt(),
                    SiglaDoEstado = contaCorrente.Empresa.EnderecoDaSede.Municipio.Estado.Sigla
                }
            };
            // One transfer per distinct supplier id, in first-appearance order.
            var dadosPorFornecedor = itens.ToLookup(i => i.ContaAPagar.IdFornecedor);
            lote.Transferencias = new List<RemessaDePagamentosDTO.LoteDeTransferenciasPix.TransferenciaPix>();
            int indice = 0;
            foreach (var itensDoFornecedor in dadosPorFornecedor)
            {
                // All Pix data comes from the first item's supplier object, shared by the whole
                // group.
                ClienteFornecedorBO fornecedor = itensDoFornecedor.First().ContaAPagar.Fornecedor;
                // Key, key type and Pix bank id are checked in that order, so a supplier missing
                // several of them is reported only for the first one missing.
                if (string.IsNullOrWhiteSpace(fornecedor.DadosPix.Chave)) throw new Exception("O fornecedor " + fornecedor.Nome + " não possui chave pix cadastrada!");
                if (string.IsNullOrWhiteSpace(fornecedor.DadosPix.TipoDeChave)) throw new Exception("Tipo de chave pix não informada para o fornecedor " + fornecedor.Nome + "!");
                if (fornecedor.DadosPix.IdBanco == null) throw new Exception("Banco para envio do pix não informado para o fornecedor " + fornecedor.Nome + "!");
                // Records A and B take consecutive numbers from the shared counter. Clearing code
                // is always 9 in this lot. The transaction id is a fresh GUID in Base64, always 24
                // characters and different on every build, so rebuilding the same authorization
                // never repeats it. When the stored key holds several values separated by ';',
                // only the text before the first ';' is sent.
                var transferencia = new RemessaDePagamentosDTO.LoteDeTransferenciasPix.TransferenciaPix
                {
                    SegmentoA = new RemessaDePagamentosDTO.LoteDeTransferenciasPix.TransferenciaPixSegmentoA
                    {
                        CodigoDoBanco = contaCorrente.Banco.Codigo.ToInt(),
                        CodigoDoLote = codigoDoLote,
                        TipoDeRegistro = 3,
                        NumeroDoRegistro = ++indice,
                        Segmento = "A",
                        TipoDeMovimento = 0,
                        CodigoDaCamaraCentralizadora = 9,
                        CodigoDoBancoFavorecido = fornecedor.DadosPix.Banco.Codigo.ToInt(),
                        NomeDoFavorecido = fornecedor.Nome,
                        NumeroDoDocumentoDoPagador = $"{itensDoFornecedor.First().IdAutorizacao}/{itensDoFornecedor.First().ContaAPagar.IdFornecedor}",
                        DataDePagamento = dataDePagamento,
                        TipoDeMoeda = contaCorrente.Banco.Codigo == Constants.Constants.Bancos.Itau.Codigo ? "REA" : "BRL",
                        TipoDeTransferencia = "04", // PIX
                        ValorDoPagamento = itensDoFornecedor.Sum(i => i.ValorAutorizado),
                        InscricaoDoFavorecido = fornecedor.CnpjCpf.RemoveNonNumericChars(),
                        CodigoDaFinalidade = 5,
                        AvisoAoFavorecido = 0
                    },
                    SegmentoB = new RemessaDePagamentosDTO.LoteDeTransferenciasPix.TransferenciaPixSegmentoB
                    {
                        CodigoDoBanco = contaCorrente.Banco.Codigo.ToInt(),
                        CodigoDoLote = codigoDoLote,
                        TipoDeRegistro = 3,
                        NumeroDoRegistro = ++indice,
                        Segmento = "B",
                        TipoDeChave = fornecedor.DadosPix.TipoDeChave,
                        TipoDeInscricaoDoFavorecido = (fornecedor.Juridica ? 2 : 1),
                        InscricaoDoFavorecido = fornecedor.CnpjCpf.RemoveNonNumericChars(),
                        UidTransacao = Convert.ToBase64String(Guid.NewGuid().ToByteArray()),
                        InformacaoEntreUsuarios = null,
                        ChavePix = fornecedor.DadosPix.Chave.Split(new char[] { ';' }).First()
                    }
                };
                // The transfer count ends equal to the number of distinct suppliers.
                lote.Transferencias.Add(transferencia);
            }

            // Unlike the deposit and keyless Pix lots, the record count here is two per transfer
            // plus 2 for every bank, Itaú included. Example: 4 suppliers give 10.
            lote.Rodape = new RemessaDePagamentosDTO.LoteDeTransferenciasPix.RodapeDeLote
            {
                CodigoDoBanco = contaCorrente.Banco.Codigo.ToInt(),
                CodigoDoLote = codigoDoLote,
                TipoDeRegistro = 5,
                QuantidadeDeRegistros = (lote.Transferencias.Count * 2) + 2,
                ValorDosPagamentos = lote.Transferencias.Sum(d => d.SegmentoA.ValorDoPagamento)
            };

            return lote;
        }

        /// <summary>
        /// Builds a Pix lot without key: the beneficiary is identified by the supplier's first bank
        /// account, as in deposits. The transfer type comes from that account's type through
        /// tipoDeTransferencia, the key type is two spaces and the key is empty.
        /// </summary>
        private RemessaDePagamentosDTO.LoteDeTransferenciasPix criaLoteDeTransferenciasPixSemChave(int codigoDoLote,
                                                                                                    int formaDePagamento,
                                                                                                    DateTime dataDePagamento,
                                                                                                    ContaCorrenteBO contaCorrente,
                                                                                                    IEnumerable<AutorizacaoDePagamentoBO.Item> itens)
        {
            // The first item's origin decides the payroll payment type for the whole lot.
            var lancadoPelaFolhaDePagamento = (itens.First().ContaAPagar.Origem == "Folha Pgto");
            // Read on every call, whether or not the lot is payroll.
            var codigoParaPagamentoDeSalarios = repositorio.ParametrosDeSistema.ValorDeParametroAsInt("CODIGO_CNAB_TIPO_DE_PAGAMENTO_SALARIOS");
            // Header is built with the same rules as the other deposit and Pix lot headers.
            var lote = new RemessaDePagamentosDTO.LoteDeTransferenciasPix
            {
                Cabecalho = new RemessaDePagamentosDTO.LoteDeTransferenciasPix.CabecalhoDeLote
                {
                    CodigoDoBanco = contaCorrente.Banco.Codigo.ToInt(),
                    CodigoDoLote = codigoDoLote,
                    TipoDeRegistro = 1,
                    TipoDeOperacao = "C",
                    TipoDePagamento = (banco.Codigo == Constants.Constants.Bancos.BancoDoBrasil.Codigo ?
                                       98 :
                                       (lancadoPelaFolhaDePagamento ? codigoParaPagamentoDeSalarios : 20)),
                    FormaDePagamento = formaDePagamento,
                    VersaoDoLayout = banco.VersaoDoLayoutDoLoteDePagamentos,
                    TipoDeInscricaoDaEmpresa = (contaCorrente.Empresa.IsJuridica ? 2 : 1),
                    InscricaoDaEmpresa = contaCorrente.Empresa.CnpjCpf.RemoveNonNumericChars(),
                    CodigoDoConvenio = contaCorrente.CodigoDoConvenioDePagamentos,
                    CodigoDaAgencia = contaCorrente.CodigoAgenciaSemDigitoVerificador,
                    DigitoVerificadorDaAgencia = contaCorrente.DigitoVerificadorDaAgencia,
                    NumeroDaContaCorrente = contaCorrente.NumeroContaSemDigitoVerificador,
                    DigitoVerificadorDaConta = contaCorrente.DigitoVerificadorDaConta,
                    DigitoVerificadorDaAgenciaConta = contaCorrente.DigitoVerificadorDaAgenciaConta,
                    NomeDaEmpresa = contaCorrente.Empresa.RazaoSocial.Truncate(30),
                    FinalidadeDoLote = string.Empty,
                    Historico = string.Empty,
                    EnderecoDaEmpresa = contaCorrente.Empresa.EnderecoDaSede.Logradouro.Truncate(30),
                    NumeroDoLocal = contaCorrente.Empresa.EnderecoDaSede.Numero.ToInt(),
                    ComplementoDoEndereco = contaCorrente.Empresa.EnderecoDaSede.Complemento.Truncate(15),
                    NomeDaCidade = contaCorrente.Empresa.EnderecoDaSede.Municipio.Nome.Truncate(20),
                    Cep = contaCorrente.Empresa.EnderecoDaSede.Cep.ToInt(),
                    SiglaDoEstado = contaCorrente.Empresa.EnderecoDaSede.Municipio.Estado.Sigla
                }
            };
            // Same supplier grouping as the other lots: one transfer per distinct supplier id.
            var dadosPorFornecedor = itens.ToLookup(i => i.ContaAPagar.IdFornecedor);
            lote.Transferencias = new List<RemessaDePagamentosDTO.LoteDeTransferenciasPix.TransferenciaPix>();
            int indice = 0;
            foreach (var itensDoFornecedor in dadosPorFornecedor)
            {
                ClienteFornecedorBO fornecedor = itensDoFornecedor.First().ContaAPagar.Fornecedor;
                // Without a key the bank account is mandatory, so a supplier without any account
                // aborts the whole remittance.
                if (fornecedor.ContasCorrentes == null || !fornecedor.ContasCorrentes.Any()) throw new Exception("O fornecedor " + fornecedor.Nome + " não possui conta corrente cadastrada!");
                // Only the supplier's first registered account is used as the Pix destination.
                ClienteFornecedorBO.ContaCorrente contaCorrenteDeDestino = fornecedor.ContasCorrentes.First();
                // Segment A carries the full destination account data and clearing code 9; the
                // transfer type depends on the account type, e.g. a savings account gives "03".
                // Segment B gets consecutive record numbers after A, a new 24-character Base64
                // GUID as transaction id, and blank key fields.
                var transferencia = new RemessaDePagamentosDTO.LoteDeTransferenciasPix.TransferenciaPix
                {
                    SegmentoA = new RemessaDePagamentosDTO.LoteDeTransferenciasPix.TransferenciaPixSegmentoA
                    {
                        CodigoDoBanco = contaCorrente.Banco.Codigo.ToInt(),
                        CodigoDoLote = codigoDoLote,
                        TipoDeRegistro = 3,
                        NumeroDoRegistro = ++indice,
                        Segmento = "A",
                        TipoDeMovimento = 0,
                        CodigoDaCamaraCentralizadora = 9,
                        CodigoDoBancoFavorecido = contaCorrenteDeDestino.Banco.Codigo.ToInt(),
                        CodigoDaAgenciaFavorecida = contaCorrenteDeDestino.CodigoAgenciaSemDigitoVerificador,
                        DigitoVerificadorDaAgenciaFavorecida = contaCorrenteDeDestino.DigitoVerificadorDaAgencia,
                        NumeroDaContaFavorecida = contaCorrenteDeDestino.NumeroContaSemDigitoVerificador,
                        DigitoVerificadorDaContaFavorecida = contaCorrenteDeDestino.DigitoVerificadorDaConta,
                        DigitoVerificadorDaAgenciaContaFavorecida = contaCorrenteDeDestino.DigitoVerificadorDaAgenciaConta,
                        InscricaoDoFavorecido = fornecedor.CnpjCpf.RemoveNonNumericChars(),
                        NomeDoFavorecido = fornecedor.Nome,
                        NumeroDoDocumentoDoPagador = $"{itensDoFornecedor.First().IdAutorizacao}/{itensDoFornecedor.First().ContaAPagar.IdFornecedor}",
                        DataDePagamento = dataDePagamento,
                        TipoDeMoeda = contaCorrente.Banco.Codigo == Constants.Constants.Bancos.Itau.Codigo ? "REA" : "BRL",
                        TipoDeTransferencia = this.tipoDeTransferencia(contaCorrenteDeDestino.TipoDeConta),
                        ValorDoPagamento = itensDoFornecedor.Sum(i => i.ValorAutorizado),
                        CodigoDaFinalidade = 5,
                        AvisoAoFavorecido = 0
                    },
                    SegmentoB = new RemessaDePagamentosDTO.LoteDeTransferenciasPix.TransferenciaPixSegmentoB
                    {
                        CodigoDoBanco = contaCorrente.Banco.Codigo.ToInt(),
                        CodigoDoLote = codigoDoLote,
                        TipoDeRegistro = 3,
                        NumeroDoRegistro = ++indice,
                        Segmento = "B",
                        TipoDeChave = new string(' ',2),
                        TipoDeInscricaoDoFavorecido = (fornecedor.Juridica ? 2 : 1),
                        InscricaoDoFavorecido = fornecedor.CnpjCpf.RemoveNonNumericChars(),
                        UidTransacao = Convert.ToBase64String(Guid.NewGuid().ToByteArray()),
                        InformacaoEntreUsuarios = null,
                        ChavePix = string.Empty
                    }
                };
                // Each supplier adds one transfer, even when it has many items.
                lote.Transferencias.Add(transferencia);
            }

            // Record count matches the deposit rule: transfers plus 2 at Itaú, two per transfer
            // plus 2 elsewhere. Example: 3 suppliers give 5 at Itaú and 8 at any other bank.
            lote.Rodape = new RemessaDePagamentosDTO.LoteDeTransferenciasPix.RodapeDeLote
            {
                CodigoDoBanco = contaCorrente.Banco.Codigo.ToInt(),
                CodigoDoLote = codigoDoLote,
                TipoDeRegistro = 5,
                QuantidadeDeRegistros = contaCorrente.Banco.Codigo == Constants.Constants.Bancos.Itau.Codigo ?
                                        lote.Transferencias.Count + 2 :
                                        lote.Transferencias.Count * 2 + 2,
                ValorDosPagamentos = lote.Transferencias.Sum(d => d.SegmentoA.ValorDoPagamento)
            };

            return lote;
        }

        /// <summary>
        /// Builds a boleto title lot with one segment J per item; unlike deposits and Pix, items
        /// are not grouped by supplier, so two bills of the same supplier become two records. The
        /// payment type ignores payroll: 98 for Banco do Brasil and 20 for others.
        /// </summary>
        private RemessaDePagamentosDTO.LoteDeTitulos criaLoteDeTitulosEmCobranca(int codigoDoLote,
                                                                                 int formaDePagamento,
                                                                                 DateTime dataDePagamento,
                                                                                 ContaCorrenteBO contaCorrente,
                                                                                 IEnumerable<AutorizacaoDePagamentoBO.Item> itens)
        {
            var lote = new RemessaDePagamentosDTO.LoteDeTitulos
            {
                Cabecalho = new RemessaDePagamentosDTO.LoteDeTitulos.CabecalhoDeLote
                {
                    CodigoDoBanco = contaCorrente.Banco.Codigo.ToInt(),
                    CodigoDoLote = codigoDoLote,
                    TipoDeRegistro = 1,
                    TipoDeOperacao = "C",
                    TipoDePagamento = (banco.Codigo == Constants.Constants.Bancos.BancoDoBrasil.Codigo ? 98 : 20),
                    FormaDePagamento = formaDePagamento,
                    VersaoDoLayout = banco.VersaoDoLayoutDoLoteDePagamentos,
                    TipoDeInscricaoDaEmpresa = (contaCorrente.Empresa.IsJuridica ? 2 : 1),
                    InscricaoDaEmpresa = contaCorrente.Empresa.CnpjCpf.RemoveNonNumericChars(),
                    CodigoDoConvenio = contaCorrente.CodigoDoConvenioDePagamentos,
                    CodigoDaAgencia = contaCorrente.CodigoAgenciaSemDigitoVerificador,
                    DigitoVerificadorDaAgencia = contaCorrente.DigitoVerificadorDaAgencia,
                    NumeroDaContaCorrente = contaCorrente.NumeroContaSemDigitoVerificador,
                    DigitoVerificadorDaConta = contaCorrente.DigitoVerificadorDaConta,
                    DigitoVerificadorDaAgenciaConta = contaCorrente.DigitoVerificadorDaAgenciaConta,
                    NomeDaEmpresa = contaCorrente.Empresa.RazaoSocial.Truncate(30),
                    FinalidadeDoLote = string.Empty,
                    Historico = string.Empty,
                    EnderecoDaEmpresa = contaCorrente.Empresa.EnderecoDaSede.Logradouro.Truncate(30),
                    NumeroDoLocal = contaCorrente.Empresa.EnderecoDaSede.Numero.ToInt(),
                    ComplementoDoEndereco = contaCorrente.Empresa.EnderecoDaSede.Complemento.Truncate(15),
                    NomeDaCidade = contaCorrente.Empresa.EnderecoDaSede.Municipio.Nome.Truncate(20),
                    Cep = contaCorrente.Empresa.EnderecoDaSede.Cep.ToInt(),
                    SiglaDoEstado = contaCorrente.Empresa.EnderecoDaSede.Municipio.Estado.Sigla
                }
            };

            // Counter for the J record numbers, starting at 1 for the first item.
            int indice = 0;
            lote.TitulosEmCobranca = new List<RemessaDePagamentosDTO.LoteDeTitulos.TituloEmCobranca>();
            foreach (var item in itens)
            {
                // A missing bar code stops the whole remittance with the bill id in the message,
                // since the title cannot be paid without it.
                if(string.IsNullOrEmpty(item.ContaAPagar.CodigoDeBarras))
                {
                    throw new Exception($"Título {item.ContaAPagar.Id} sem código de barras!");
                }
                // Incremented only after the bar code check, so record numbers follow item order
                // without gaps.
                indice++;
                // Nominal and paid values are both the authorized value, with no discounts or
                // additions reported. The reference is "authorization id/bill id", unlike deposits
                // and Pix, which use the supplier id. Currency code is 9. The final beneficiary
                // fields are left empty with type "0".
                var titulo = new RemessaDePagamentosDTO.LoteDeTitulos.TituloEmCobranca
                {
                    CodigoDoBanco = contaCorrente.Banco.Codigo.ToInt(),
                    CodigoDoLote = codigoDoLote,
                    TipoDeRegistro = 3,
                    NumeroDoRegistro = indice,
                    Segmento = "J",
                    TipoDeMovimento = 0,
                    CodigoDaInstrucao = 0,
                    NomeDoFavorecido = item.ContaAPagar.Fornecedor.Nome,
                    DataDeVencimento = item.ContaAPagar.DataVencimento,
                    ValorNominalDoTitulo = item.ValorAutorizado,
                    ValorDosDescontos = 0.00m,
                    ValorDosAcrescimos = 0.00m,
                    DataDePagamento = dataDePagamento,
                    ValorDoPagamento = item.ValorAutorizado,
                    SeuNumero = $"{item.IdAutorizacao}/{item.IdContaAPagar}",
                    CodigoDeBarras = item.ContaAPagar.CodigoDeBarras,
                    CodigoDaMoeda = 9,
                    TipoDeInscricaoDoFavorecido = item.ContaAPagar.Fornecedor.IsPessoaJuridica ? "2" : "1",
                    InscricaoDoFavorecido = item.ContaAPagar.Fornecedor.CnpjCpf.RemoveNonNumericChars(),
                    TipoDeInscricaoDoBeneficiarioFinal = "0",
                    InscricaoDoBeneficiarioFinal = null,
                    NomeDoBeneficiarioFinal = null
                };
                // Items are added in the order received, so record numbers follow the
                // authorization's item order.
                lote.TitulosEmCobranca.Add(titulo);
            }

            // Record count is two per title plus 2 for Banco do Brasil and Itaú, and one per title
            // plus 2 for other banks. Example: 4 titles give 10 at those two banks and 6
            // elsewhere. The lot value is the sum of the paid amounts.
            lote.Rodape = new RemessaDePagamentosDTO.LoteDeTitulos.RodapeDeLote
            {
                CodigoDoBanco = contaCorrente.Banco.Codigo.ToInt(),
                CodigoDoLote = codigoDoLote,
                TipoDeRegistro = 5,
                QuantidadeDeRegistros = (contaCorrente.Banco.Codigo == Constants.Constants.Bancos.BancoDoBrasil.Codigo || contaCorrente.Banco.Codigo == Constants.Constants.Bancos.Itau.Codigo) ?
                                        lote.TitulosEmCobranca.Count * 2 + 2 : 
                                        lote.TitulosEmCobranca.Count + 2,
                ValorDosPagamentos = lote.TitulosEmCobranca.Sum(d => d.ValorDoPagamento)
            };

            return lote;
        }

        /// <summary>
        /// Maps the supplier's account type text to a transfer type code for keyless Pix. Matching
        /// is exact and case-sensitive: "Corrente" gives "01", "Poupança" gives "03" and "Salário"
        /// gives "PG". Blank, null or any other text, such as "corrente" in lowercase, falls back
        /// to "01".
        /// </summary>
        private string tipoDeTransferencia(string tipoDeContaCorrenteDeFornecedor)
        {
            if (string.IsNullOrWhiteSpace(tipoDeContaCorrenteDeFornecedor)) return "01";
            if (tipoDeContaCorrenteDeFornecedor == "Corrente") return "01";
            if (tipoDeContaCorrenteDeFornecedor == "Poupança") return "03";
            if (tipoDeContaCorrenteDeFornecedor == "Salário") return "PG";
            return "01";
        }
        #endregion Methods
    }
}
