/*
 * Turns the lines of a fixed-width payment remittance file into a RemessaDePagamentosDTO.
 * DeserializaCnab240 first groups the raw lines into an Arquivo, keyed by the record-type digit at
 * index 7. An Arquivo holds one file header, a list of batches (each with a header, detail lines
 * and a trailer) and one file trailer. It then reads the bank code from the file header and hands
 * the Arquivo to a per-bank parser, which slices fixed column ranges in local functions and shares
 * four static helpers for batch headers and trailers. Each parse step wraps a failure in a new
 * Exception carrying a Portuguese message plus the original message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Infra.TypeExtension;
using Constants;
using Constants.VO;
using DataTransfer.DTO;

namespace Domain.Financeiro
{
    /// <summary>
    /// Has no fields; each call works only on the lines passed in, so one instance can serve any
    /// number of files.
    /// </summary>
    public class RemessaDePagamentosDeserializer
    {
        /// <summary>
        /// Entry point. The lines are grouped before the bank is checked, so a line too short for
        /// its record-type column fails before any bank check. Returns the parsed DTO for Itau or
        /// Banco do Brasil, throws when the bank lookup returns null, always throws for Bradesco,
        /// and returns null for a bank the lookup knows but that has no branch here.
        /// </summary>
        public RemessaDePagamentosDTO DeserializaCnab240(string[] linhas)
        {
            var arquivo = carregaArquivo(linhas);
            // The first three characters of the file header are taken as the bank code; when the
            // input held no type-0 line, Cabecalho is still null at this point.
            var codigoBanco = arquivo.Cabecalho.Left(3);
            var banco = Constants.Constants.Bancos.Banco(codigoBanco);

            // A code the Bancos lookup does not resolve ends parsing with an exception that names
            // the code.
            if (banco == null)
                throw new Exception("Sem suporte a essa operação para o banco " + codigoBanco + "!");

            // Each supported bank has its own parser; Itau and Banco do Brasil fill the same DTO
            // shape.
            if (banco == Constants.Constants.Bancos.Itau)
                return deserializaCnab240Itau(arquivo);
            else if (banco == Constants.Constants.Bancos.BancoDoBrasil)
                return deserializaCnab240BancoDoBrasil(arquivo);
            else if (banco == Constants.Constants.Bancos.Bradesco)
                return deserializaCnab240Bradesco(arquivo);
            // Reached for a bank that the lookup resolves but that none of the branches above
            // handles; the caller gets null instead of an exception.
            return null;
        }

        /// <summary>
        /// In-memory grouping of the raw lines; every value stays an unparsed string until a bank
        /// parser slices it.
        /// </summary>
        private class Arquivo
        {
            public string Cabecalho { get; set; }
            /// <summary>
            /// Batches keep file order, which the title-batch parsers follow when they build their
            /// result lists.
            /// </summary>
            public List<Lote> Lotes { get; set; } = new List<Lote>();
            public string Rodape { get; set; }

        }

        /// <summary>
        /// One batch: its header line, the detail lines that came after it, and its trailer line.
        /// </summary>
        private class Lote
        {
            public string Cabecalho { get; set; }
            /// <summary>
            /// Holds every type-3 line between this batch's header and the next type-1 line, in
            /// file order, whatever their segment letter; any filtering by segment is left to the
            /// bank parsers.
            /// </summary>
            public List<string> Detalhes { get; set; } = new List<string>();
            /// <summary>
            /// Copied from header columns 11–12 when the batch is created; the bank parsers pick
            /// batches by comparing this value with payment-method codes.
            /// </summary>
            public int FormaDePagamento { get; set; }
            /// <summary>
            /// Stays null until a type-5 line arrives after this batch's header.
            /// </summary>
            public string Rodape { get; set; }
        }

        /// <summary>
        /// Routes each line in one pass by its record-type digit, attaching type-3 and type-5 lines
        /// to the most recent batch header. Lines with any other type digit are dropped without
        /// error. Each line needs at least 8 characters for the type column, and type-1 lines at
        /// least 13 for the payment-method column. Shorter lines make Substring throw
        /// ArgumentOutOfRangeException.
        /// </summary>
        private Arquivo carregaArquivo(IEnumerable<string> linhas)
        {
            var arquivo = new Arquivo()
            {
                Lotes = new List<Lote>(),
            };

            // Points to the batch opened by the latest type-1 line. A type-3 or type-5 line that
            // comes before any type-1 line finds it null, and the access throws
            // NullReferenceException.
            Lote lote = null;

            foreach (var linha in linhas)
            {
                // Index 7 is the eighth character. For example, a line whose eighth character is 3
                // is appended to the current batch's detail list.
                switch (linha.Substring(7, 1).ToInt())
                {
                    // A second type-0 line overwrites the first, so only the last file header is
                    // kept.
                    case 0:
                        ///Header de Arquivo
                        arquivo.Cabecalho = linha;
                        break;

                    // A new header implicitly closes the previous batch, and later detail and
                    // trailer lines go to this one.
                    case 1:
                        ///Header de Lote
                        lote = new Lote()
                        {
                            Cabecalho = linha,
                            FormaDePagamento = linha.Substring(11, 2).ToInt(),
                            Detalhes = new List<string>()
                        };
                        // The batch is added as soon as it is created, so it stays in the list
                        // even if no details or trailer follow.
                        arquivo.Lotes.Add(lote);
                        break;

                    case 3:
                        ///Detalhes
                        lote.Detalhes.Add(linha);
                        break;

                    // A repeated type-5 line in the same batch overwrites the earlier trailer.
                    case 5:
                        ///Trailler do Lote
                        lote.Rodape = linha;
                        break;

                    // As with the file header, the last type-9 line wins.
                    case 9:
                        ///Trailler do Arquivo
                        arquivo.Rodape = linha;
                        break;
                }
            }
            return arquivo;
        }

        /// <summary>
        /// Parses the Itau layout. The local functions capture arquivo and are called by the object
        /// initializer at the end, in property order: file header, own-bank deposit batch, TED
        /// batch, title batches, then file trailer. The first step that throws stops the rest.
        /// </summary>
        private RemessaDePagamentosDTO deserializaCnab240Itau(Arquivo arquivo)
        {
            // Reads the file header by fixed columns. A missing header or one shorter than 157
            // characters surfaces as the wrapped file-header exception.
            RemessaDePagamentosDTO.CabecalhoDeArquivo desserializaCabecalhoDoArquivo()
            {
                try
                {
                    // Each range is a zero-based start and a length: Substring(58, 12) takes
                    // characters 58 through 69. Positions between the ranges, such as 32–51, 57
                    // and 70, are not read.
                    var cabecalhoDoArquivo = new RemessaDePagamentosDTO.CabecalhoDeArquivo()
                    {
                        CodigoDoBanco = arquivo.Cabecalho.Substring(0, 3).ToInt(),
                        CodigoDoLote = arquivo.Cabecalho.Substring(3, 4).ToInt(),
                        TipoDeRegistro = arquivo.Cabecalho.Substring(7, 1).ToInt(),
                        VersaoDoLayout = arquivo.Cabecalho.Substring(14, 3).ToInt(),
                        TipoDeInscricaoDaEmpresa = arquivo.Cabecalho.Substring(17, 1).ToInt(),
                        InscricaoDaEmpresa = arquivo.Cabecalho.Substring(18, 14),
                        CodigoDaAgencia = arquivo.Cabecalho.Substring(52, 5).ToInt(),
                        NumeroDaContaCorrente = arquivo.Cabecalho.Substring(58, 12).ToInt(),
                        DigitoVerificadorDaConta = arquivo.Cabecalho.Substring(71, 1),
                        NomeDaEmpresa = arquivo.Cabecalho.Substring(72, 30),
                        NomeDoBanco = arquivo.Cabecalho.Substring(102, 30),
                        CodigoRemessaRetorno = arquivo.Cabecalho.Substring(142, 1).ToInt(),
                    };

                    // The fourteen characters are read as day, month, year, hour, minute and
                    // second. When ToDateTime yields null, the generation time falls back to
                    // today's date at midnight.
                    cabecalhoDoArquivo.DataEHoraDaGeracao = arquivo.Cabecalho.Substring(143, 14).ToDateTime("ddMMyyyyHHmmss") ?? DateTime.Today;
                    return cabecalhoDoArquivo;
                }
                catch (Exception e)
                {
                    // Only the caught exception's message is carried into the new one; the
                    // original is not attached as an inner exception, so its stack trace is not
                    // kept.
                    throw new Exception("Falha ao carregar o header do arquivo: " + e.Message + "!");
                }
            }

            // Parses only the first batch whose payment method equals the given code; any later
            // batch with the same code is ignored.
            RemessaDePagamentosDTO.LoteDeDepositos desserializaLoteDeDepositos(int formaDePagamento)
            {
                var lote = arquivo.Lotes.FirstOrDefault(l => l.FormaDePagamento == formaDePagamento);
                // No matching batch leaves the corresponding DTO property null instead of an empty
                // batch.
                if (lote == null)
                    return null;

                // Header, details and trailer are parsed in that order. A batch with no type-5
                // line gets through the first two and then fails in the trailer helper, because
                // lote.Rodape is null there.
                var loteDeDepositos = new RemessaDePagamentosDTO.LoteDeDepositos()
                {
                    Cabecalho = deserializaCabecalhoDeLoteDeDepositos(lote),
                    Depositos = desserializaDepositos(lote),
                    Rodape = deserializaRodapeDeLoteDeDepositos(lote)
                };
                return loteDeDepositos;
            }

            // Unlike the deposit batches, every batch that matches either title code is parsed, in
            // file order. When none match, the result is an empty list rather than null.
            List<RemessaDePagamentosDTO.LoteDeTitulos> desserializaLotesDeTitulos()
            {
                var lotes = new List<RemessaDePagamentosDTO.LoteDeTitulos>();
                // Accepts a batch when its payment method equals either of the two title codes
                // from FormaDePagamentoItauVO.
                var lotesDeTitulos = arquivo.Lotes
                    .Where(l => l.FormaDePagamento == FormaDePagamentoItauVO.TitulosProprioBanco.Codigo || l.FormaDePagamento == FormaDePagamentoItauVO.TitulosOutrosBancos.Codigo)
                    .ToList();

                foreach (var lote in lotesDeTitulos)
                {
                    var loteDeTitulos = new RemessaDePagamentosDTO.LoteDeTitulos()
                    {
                        Cabecalho = deserializaCabecalhoDeLoteDeTitulos(lote),
                        TitulosEmCobranca = desserializaTitulos(lote),
                        Rodape = deserializaRodapeDeLoteDeTitulos(lote)
                    };
                    lotes.Add(loteDeTitulos);
                }
                return lotes;
            }

            // Reads the batch and record counts from the file trailer. A file without a type-9
            // line has a null Rodape and fails here with the wrapped trailer message.
            RemessaDePagamentosDTO.RodapeDeArquivo desserealizaRodapeDoArquivo()
            {
                try
                {
                    var rodapeDoArquivo = new RemessaDePagamentosDTO.RodapeDeArquivo()
                    {
                        CodigoDoBanco = arquivo.Rodape.Substring(0, 3).ToInt(),
                        CodigoDoLote = arquivo.Rodape.Substring(3, 4).ToInt(),
                        TipoDeRegistro = arquivo.Rodape.Substring(7, 1).ToInt(),
                        QuantidadeDeLotes = arquivo.Rodape.Substring(17, 6).ToInt(),
                        QuantidadeDeRegistros = arquivo.Rodape.Substring(23, 6).ToInt()
                    };
                    return rodapeDoArquivo;
                }
                catch (Exception e)
                {
                    throw new Exception("Falha ao carregar o trailer do arquivo: " + e.Message + "!");
                }
            }

            // Itau variant: every detail line in the batch is parsed as a segment A record, with
            // no check of the segment letter at index 13.
            List<RemessaDePagamentosDTO.LoteDeDepositos.Deposito> desserializaDepositos(Lote lote)
            {
                try
                {
                    var depositos = new List<RemessaDePagamentosDTO.LoteDeDepositos.Deposito>();
                    foreach (var linha in lote.Detalhes)
                    {
                        // Amount fields carry two implied decimal places: a 15-digit field that
                        // ToDecimal reads as 12345 becomes 123.45 after the division. Dates use
                        // ddMMyyyy and fall back to today when ToDateTime yields null. The last
                        // field ends at index 239, so each line must be at least 240 characters
                        // long.
                        var deposito = new RemessaDePagamentosDTO.LoteDeDepositos.Deposito()
                        {
                            SegmentoA = new RemessaDePagamentosDTO.LoteDeDepositos.DepositoSegmentoA()
                            {
                                CodigoDoBanco = linha.Substring(0, 3).ToInt(),
                                CodigoDoLote = linha.Substring(3, 4).ToInt(),
                                TipoDeRegistro = linha.Substring(7, 1).ToInt(),
                                NumeroDoRegistro = linha.Substring(8, 5).ToInt(),
                                Segmento = linha.Substring(13, 1),
                                TipoDeMovimento = linha.Substring(14, 3).ToInt(),
                                CodigoDaCamaraCentralizadora = linha.Substring(17, 3).ToInt(),
                                CodigoDoBancoFavorecido = linha.Substring(20, 3).ToInt(),
                                NomeDoFavorecido = linha.Substring(43, 30),
                                NumeroDoDocumentoDoPagador = linha.Substring(73, 20),
                                DataDePagamento = linha.Substring(93, 8).ToDateTime("ddMMyyyy") ?? DateTime.Today,
                                TipoDeMoeda = linha.Substring(101, 3),
                                ValorDoPagamento = linha.Substring(119, 15).ToDecimal() / 100,
                                NossoNumero = linha.Substring(134, 15),
                                DataEfetiva = linha.Substring(154, 8).ToDateTime("ddMMyyyy") ?? DateTime.Today,
                                ValorEfetivo = linha.Substring(162, 15).ToDecimal() / 100,
                                NumeroDoDocumentoNoRetorno = linha.Substring(197, 6).ToInt(),
                                InscricaoDoFavorecido = linha.Substring(203, 14),
                                Ocorrencias = linha.Substring(230, 10)
                            }
                        };
                        depositos.Add(deposito);
                    }
                    return depositos;
                }
                catch (Exception e)
                {
                    // A single unreadable line aborts the whole batch, and deposits already built
                    // are discarded along with the list.
                    throw new Exception("Falha ao carregar depósito: " + e.Message + "!");
                }
            }

            // Itau variant: every detail line becomes one title, whatever its segment letter.
            List<RemessaDePagamentosDTO.LoteDeTitulos.TituloEmCobranca> desserializaTitulos(Lote lote)
            {
                try
                {
                    var titulos = new List<RemessaDePagamentosDTO.LoteDeTitulos.TituloEmCobranca>();
                    foreach (var linha in lote.Detalhes)
                    {
                        // All four amount fields follow the same two-implied-decimal rule as
                        // deposits. NossoNumero (215–229) and Ocorrencias (230–239) sit next to
                        // each other at the end of the 240-character line.
                        var titulo = new RemessaDePagamentosDTO.LoteDeTitulos.TituloEmCobranca()
                        {
                            CodigoDoBanco = linha.Substring(0, 3).ToInt(),
                            CodigoDoLote = linha.Substring(3, 4).ToInt(),
                            TipoDeRegistro = linha.Substring(7, 1).ToInt(),
                            NumeroDoRegistro = linha.Substring(8, 5).ToInt(),
                            Segmento = linha.Substring(13, 1),
                            TipoDeMovimento = linha.Substring(14, 3).ToInt(),
                            CodigoDeBarras = linha.Substring(17, 44),
                            NomeDoFavorecido = linha.Substring(61, 30),
                            DataDeVencimento = linha.Substring(91, 8).ToDateTime("ddMMyyyy") ?? DateTime.Today,
                            ValorNominalDoTitulo = linha.Substring(99, 15).ToDecimal() / 100,
                            ValorDosDescontos = linha.Substring(114, 15).ToDecimal() / 100,
                            ValorDosAcrescimos = linha.Substring(129, 15).ToDecimal() / 100,
                            DataDePagamento = linha.Substring(144, 8).ToDateTime("ddMMyyyy") ?? DateTime.Today,
                            ValorDoPagamento = linha.Substring(152, 15).ToDecimal() / 100,
                            SeuNumero = linha.Substring(182, 20),
                            NossoNumero = linha.Substring(215, 15),
                            Ocorrencias = linha.Substring(230, 10)
                        };
                        titulos.Add(titulo);
                    }
                    return titulos;
                }
                catch (Exception e)
                {
                    // As with deposits, one failing line discards every title in the batch.
                    throw new Exception("Falha ao carregar título: " + e.Message + "!");
                }
            }

            // The initializer order fixes the call order. The file header is parsed before any
            // batch and the trailer last, so a broken header is reported even when batches are
            // broken too.
            var remessaDePagamentos = new RemessaDePagamentosDTO()
            {
                Cabecalho = desserializaCabecalhoDoArquivo(),
                LoteDeDepositosProprioBanco = desserializaLoteDeDepositos(FormaDePagamentoItauVO.CreditoEmContaCorrenteProprioBanco.Codigo),
                LoteDeTed = desserializaLoteDeDepositos(FormaDePagamentoItauVO.TedOutroTitular.Codigo),
                LotesDeTitulos = desserializaLotesDeTitulos(),
                Rodape = desserealizaRodapeDoArquivo()
            };

            return remessaDePagamentos;
        }

        /// <summary>
        /// Parses the Banco do Brasil layout with the same structure as the Itau parser. It selects
        /// batches with the same FormaDePagamentoItauVO codes and differs only in which detail
        /// lines it skips.
        /// </summary>
        private RemessaDePagamentosDTO deserializaCnab240BancoDoBrasil(Arquivo arquivo)
        {
            // Uses the same columns and the same date fallback as the Itau file header parser.
            RemessaDePagamentosDTO.CabecalhoDeArquivo desserializaCabecalhoDoArquivo()
            {
                try
                {
                    var cabecalhoDoArquivo = new RemessaDePagamentosDTO.CabecalhoDeArquivo()
                    {
                        CodigoDoBanco = arquivo.Cabecalho.Substring(0, 3).ToInt(),
                        CodigoDoLote = arquivo.Cabecalho.Substring(3, 4).ToInt(),
                        TipoDeRegistro = arquivo.Cabecalho.Substring(7, 1).ToInt(),
                        VersaoDoLayout = arquivo.Cabecalho.Substring(14, 3).ToInt(),
                        TipoDeInscricaoDaEmpresa = arquivo.Cabecalho.Substring(17, 1).ToInt(),
                        InscricaoDaEmpresa = arquivo.Cabecalho.Substring(18, 14),
                        CodigoDaAgencia = arquivo.Cabecalho.Substring(52, 5).ToInt(),
                        NumeroDaContaCorrente = arquivo.Cabecalho.Substring(58, 12).ToInt(),
                        DigitoVerificadorDaConta = arquivo.Cabecalho.Substring(71, 1),
                        NomeDaEmpresa = arquivo.Cabecalho.Substring(72, 30),
                        NomeDoBanco = arquivo.Cabecalho.Substring(102, 30),
                        CodigoRemessaRetorno = arquivo.Cabecalho.Substring(142, 1).ToInt(),
                    };

                    cabecalhoDoArquivo.DataEHoraDaGeracao = arquivo.Cabecalho.Substring(143, 14).ToDateTime("ddMMyyyyHHmmss") ?? DateTime.Today;
                    return cabecalhoDoArquivo;
                }
                catch (Exception e)
                {
                    throw new Exception("Falha ao carregar o header do arquivo: " + e.Message + "!");
                }
            }

            // Takes the first matching batch only, or returns null, as in the Itau parser.
            RemessaDePagamentosDTO.LoteDeDepositos desserializaLoteDeDepositos(int formaDePagamento)
            {
                var lote = arquivo.Lotes.FirstOrDefault(l => l.FormaDePagamento == formaDePagamento);
                if (lote == null)
                    return null;

                var loteDeDepositos = new RemessaDePagamentosDTO.LoteDeDepositos()
                {
                    Cabecalho = deserializaCabecalhoDeLoteDeDepositos(lote),
                    Depositos = desserializaDepositos(lote),
                    Rodape = deserializaRodapeDeLoteDeDepositos(lote)
                };
                return loteDeDepositos;
            }

            // Selects title batches the same way as the Itau parser, keeping file order.
            List<RemessaDePagamentosDTO.LoteDeTitulos> desserializaLotesDeTitulos()
            {
                var lotes = new List<RemessaDePagamentosDTO.LoteDeTitulos>();
                var lotesDeTitulos = arquivo.Lotes
                    .Where(l => l.FormaDePagamento == FormaDePagamentoItauVO.TitulosProprioBanco.Codigo || l.FormaDePagamento == FormaDePagamentoItauVO.TitulosOutrosBancos.Codigo)
                    .ToList();

                foreach (var lote in lotesDeTitulos)
                {
                    var loteDeTitulos = new RemessaDePagamentosDTO.LoteDeTitulos()
                    {
                        Cabecalho = deserializaCabecalhoDeLoteDeTitulos(lote),
                        TitulosEmCobranca = desserializaTitulos(lote),
                        Rodape = deserializaRodapeDeLoteDeTitulos(lote)
                    };
                    lotes.Add(loteDeTitulos);
                }
                return lotes;
            }

            // Reads the same trailer columns as the Itau parser and fails the same way when no
            // type-9 line was present.
            RemessaDePagamentosDTO.RodapeDeArquivo desserealizaRodapeDoArquivo()
            {
                try
                {
                    var rodapeDoArquivo = new RemessaDePagamentosDTO.RodapeDeArquivo()
                    {
                        CodigoDoBanco = arquivo.Rodape.Substring(0, 3).ToInt(),
                        CodigoDoLote = arquivo.Rodape.Substring(3, 4).ToInt(),
                        TipoDeRegistro = arquivo.Rodape.Substring(7, 1).ToInt(),
                        QuantidadeDeLotes = arquivo.Rodape.Substring(17, 6).ToInt(),
                        QuantidadeDeRegistros = arquivo.Rodape.Substring(23, 6).ToInt()
                    };
                    return rodapeDoArquivo;
                }
                catch (Exception e)
                {
                    throw new Exception("Falha ao carregar o trailer do arquivo: " + e.Message + "!");
                }
            }

            // Reads the deposit batch's detail lines, building a deposit only from segment A
            // lines.
            List<RemessaDePagamentosDTO.LoteDeDepositos.Deposito> desserializaDepositos(Lote lote)
            {
                try
                {
                    var depositos = new List<RemessaDePagamentosDTO.LoteDeDepositos.Deposito>();
                    foreach (var linha in lote.Detalhes)
                    {
                        // Only lines whose segment letter at index 13 is A become deposits. Lines
                        // with other segments are skipped without any further columns being read,
                        // so they may be shorter than 240 characters.
                        if (linha.Substring(13, 1) != "A")
                            continue;
                        var deposito = new RemessaDePagamentosDTO.LoteDeDepositos.Deposito()
                        {
                            SegmentoA = new RemessaDePagamentosDTO.LoteDeDepositos.DepositoSegmentoA()
                            {
                                CodigoDoBanco = linha.Substring(0, 3).ToInt(),
                                CodigoDoLote = linha.Substring(3, 4).ToInt(),
                                TipoDeRegistro = linha.Substring(7, 1).ToInt(),
                                NumeroDoRegistro = linha.Substring(8, 5).ToInt(),
                                Segmento = linha.Substring(13, 1),
                                TipoDeMovimento = linha.Substring(14, 3).ToInt(),
                                CodigoDaCamaraCentralizadora = linha.Substring(17, 3).ToInt(),
                                CodigoDoBancoFavorecido = linha.Substring(20, 3).ToInt(),
                                NomeDoFavorecido = linha.Substring(43, 30),
                                NumeroDoDocumentoDoPagador = linha.Substring(73, 20),
                                DataDePagamento = linha.Substring(93, 8).ToDateTime("ddMMyyyy") ?? DateTime.Today,
                                TipoDeMoeda = linha.Substring(101, 3),
                                ValorDoPagamento = linha.Substring(119, 15).ToDecimal() / 100,
                                NossoNumero = linha.Substring(134, 15),
                                DataEfetiva = linha.Substring(154, 8).ToDateTime("ddMMyyyy") ?? DateTime.Today,
                                ValorEfetivo = linha.Substring(162, 15).ToDecimal() / 100,
                                NumeroDoDocumentoNoRetorno = linha.Substring(197, 6).ToInt(),
                                InscricaoDoFavorecido = linha.Substring(203, 14),
                                Ocorrencias = linha.Substring(230, 10)
                            }
                        };
                        depositos.Add(deposito);
                    }
                    return depositos;
                }
                catch (Exception e)
                {
                    throw new Exception("Falha ao carregar depósito: " + e.Message + "!");
                }
            }

            // Reads title detail lines but first drops two kinds of line, checked on short slices
            // before the full record is parsed.
            List<RemessaDePagamentosDTO.LoteDeTitulos.TituloEmCobranca> desserializaTitulos(Lote lote)
            {
                try
                {
                    var titulos = new List<RemessaDePagamentosDTO.LoteDeTitulos.TituloEmCobranca>();
                    foreach (var linha in lote.Detalhes)
                    {
                        // These three slices are taken before the skip checks, so every detail
                        // line needs at least 19 characters even when it is skipped.
                        // tipoDeMovimento here holds only index 14, while the title field below
                        // reads three characters.
                        var segmento = linha.Substring(13, 1);
                        var tipoDeMovimento = linha.Substring(14, 1);
                        var ocorrencias = linha.Substring(17, 2);

                        // Both conditions must hold: a blank at index 14 and the characters 52 at
                        // indexes 17–18. A line with 52 at 17–18 but anything other than a blank
                        // at 14 is still parsed.
                        if (tipoDeMovimento == " " && ocorrencias == "52")
                            continue;

                        // Segment Z lines are skipped whatever the other columns hold.
                        if (segmento == "Z")
                            continue;

                        // The field layout is the same as in the Itau title parser, including the
                        // 240-character minimum.
                        var titulo = new RemessaDePagamentosDTO.LoteDeTitulos.TituloEmCobranca()
                        {
                            CodigoDoBanco = linha.Substring(0, 3).ToInt(),
                            CodigoDoLote = linha.Substring(3, 4).ToInt(),
                            TipoDeRegistro = linha.Substring(7, 1).ToInt(),
                            NumeroDoRegistro = linha.Substring(8, 5).ToInt(),
                            Segmento = linha.Substring(13, 1),
                            TipoDeMovimento = linha.Substring(14, 3).ToInt(),
                            CodigoDeBarras = linha.Substring(17, 44),
                            NomeDoFavorecido = linha.Substring(61, 30),
                            DataDeVencimento = linha.Substring(91, 8).ToDateTime("ddMMyyyy") ?? DateTime.Today,
                            ValorNominalDoTitulo = linha.Substring(99, 15).ToDecimal() / 100,
                            ValorDosDescontos = linha.Substring(114, 15).ToDecimal() / 100,
                            ValorDosAcrescimos = linha.Substring(129, 15).ToDecimal() / 100,
                            DataDePagamento = linha.Substring(144, 8).ToDateTime("ddMMyyyy") ?? DateTime.Today,
                            ValorDoPagamento = linha.Substring(152, 15).ToDecimal() / 100,
                            SeuNumero = linha.Substring(182, 20),
                            NossoNumero = linha.Substring(215, 15),
                            Ocorrencias = linha.Substring(230, 10)
                        };
                        titulos.Add(titulo);
                    }
                    return titulos;
                }
                catch (Exception e)
                {
                    throw new Exception("Falha ao carregar título: " + e.Message + "!");
                }
            }

            // Same call order as the Itau parser: file header, both deposit batches, title
            // batches, then trailer.
            var remessaDePagamentos = new RemessaDePagamentosDTO()
            {
                Cabecalho = desserializaCabecalhoDoArquivo(),
                LoteDeDepositosProprioBanco = desserializaLoteDeDepositos(FormaDePagamentoItauVO.CreditoEmContaCorrenteProprioBanco.Codigo),
                LoteDeTed = desserializaLoteDeDepositos(FormaDePagamentoItauVO.TedOutroTitular.Codigo),
                LotesDeTitulos = desserializaLotesDeTitulos(),
                Rodape = desserealizaRodapeDoArquivo()
            };

            return remessaDePagamentos;
        }

        /// <summary>
        /// Always throws, after carregaArquivo has already grouped the lines.
        /// </summary>
        private RemessaDePagamentosDTO deserializaCnab240Bradesco(Arquivo arquivo)
        {
            throw new Exception("Operação indisponível para o Bradesco!");
        }

        /// <summary>
        /// Used by both bank parsers for deposit batches. Unlike the file header, the layout
        /// version here sits at 13–15, TipoDeOperacao stays a string, and FormaDePagamento re-reads
        /// the same columns carregaArquivo used to select the batch. Ocorrencias at 230–239
        /// requires a header of at least 240 characters.
        /// </summary>
        private static RemessaDePagamentosDTO.LoteDeDepositos.CabecalhoDeLote deserializaCabecalhoDeLoteDeDepositos(Lote lote)
        {
            try
            {
                var cabecalhoDoLote = new RemessaDePagamentosDTO.LoteDeDepositos.CabecalhoDeLote()
                {
                    CodigoDoBanco = lote.Cabecalho.Substring(0, 3).ToInt(),
                    CodigoDoLote = lote.Cabecalho.Substring(3, 4).ToInt(),
                    TipoDeRegistro = lote.Cabecalho.Substring(7, 1).ToInt(),
                    TipoDeOperacao = lote.Cabecalho.Substring(8, 1),
                    TipoDePagamento = lote.Cabecalho.Substring(9, 2).ToInt(),
                    FormaDePagamento = lote.Cabecalho.Substring(11, 2).ToInt(),
                    VersaoDoLayout = lote.Cabecalho.Substring(13, 3).ToInt(),
                    TipoDeInscricaoDaEmpresa = lote.Cabecalho.Substring(17, 1).ToInt(),
                    InscricaoDaEmpresa = lote.Cabecalho.Substring(18, 14),
                    CodigoDaAgencia = lote.Cabecalho.Substring(52, 5).ToInt(),
                    NumeroDaContaCorrente = lote.Cabecalho.Substring(58, 12).ToInt(),
                    DigitoVerificadorDaConta = lote.Cabecalho.Substring(71, 1),
                    NomeDaEmpresa = lote.Cabecalho.Substring(72, 30),
                    FinalidadeDoLote = lote.Cabecalho.Substring(102, 30),
                    Historico = lote.Cabecalho.Substring(132, 10),
                    Ocorrencias = lote.Cabecalho.Substring(230, 10),
                };
                return cabecalhoDoLote;
            }
            catch (Exception e)
            {
                // The wrapped message reuses the file-header wording even though this step reads a
                // batch header.
                throw new Exception("Falha ao carregar o header do arquivo: " + e.Message + "!");
            }
        }

        /// <summary>
        /// Reads a deposit batch trailer. A batch with no type-5 line has a null Rodape, and the
        /// resulting NullReferenceException is reported as a batch-trailer failure.
        /// </summary>
        private static RemessaDePagamentosDTO.LoteDeDepositos.RodapeDeLote deserializaRodapeDeLoteDeDepositos(Lote lote)
        {
            try
            {
                // The payment total spans 18 characters (23–40) with two implied decimals, so a
                // parsed value of 100000 becomes 1000.00.
                var rodapeDoLote = new RemessaDePagamentosDTO.LoteDeDepositos.RodapeDeLote()
                {
                    CodigoDoBanco = lote.Rodape.Substring(0, 3).ToInt(),
                    CodigoDoLote = lote.Rodape.Substring(3, 4).ToInt(),
                    TipoDeRegistro = lote.Rodape.Substring(7, 1).ToInt(),
                    QuantidadeDeRegistros = lote.Rodape.Substring(17, 6).ToInt(),
                    ValorDosPagamentos = lote.Rodape.Substring(23, 18).ToDecimal() / 100,
                    Ocorrencias = lote.Rodape.Substring(230, 10),
                };
                return rodapeDoLote;
            }
            catch (Exception e)
            {
                throw new Exception("Falha ao carregar o trailer do lote: " + e.Message + "!");
            }
        }

        /// <summary>
        /// Reads the same columns as the deposit batch header but builds the title DTO's header
        /// type.
        /// </summary>
        private static RemessaDePagamentosDTO.LoteDeTitulos.CabecalhoDeLote deserializaCabecalhoDeLoteDeTitulos(Lote lote)
        {
            try
            {
                var cabecalhoDoLote = new RemessaDePagamentosDTO.LoteDeTitulos.CabecalhoDeLote()
                {
                    CodigoDoBanco = lote.Cabecalho.Substring(0, 3).ToInt(),
                    CodigoDoLote = lote.Cabecalho.Substring(3, 4).ToInt(),
                    TipoDeRegistro = lote.Cabecalho.Substring(7, 1).ToInt(),
                    TipoDeOperacao = lote.Cabecalho.Substring(8, 1),
                    TipoDePagamento = lote.Cabecalho.Substring(9, 2).ToInt(),
                    FormaDePagamento = lote.Cabecalho.Substring(11, 2).ToInt(),
                    VersaoDoLayout = lote.Cabecalho.Substring(13, 3).ToInt(),
                    TipoDeInscricaoDaEmpresa = lote.Cabecalho.Substring(17, 1).ToInt(),
                    InscricaoDaEmpresa = lote.Cabecalho.Substring(18, 14),
                    CodigoDaAgencia = lote.Cabecalho.Substring(52, 5).ToInt(),
                    NumeroDaContaCorrente = lote.Cabecalho.Substring(58, 12).ToInt(),
                    DigitoVerificadorDaConta = lote.Cabecalho.Substring(71, 1),
                    NomeDaEmpresa = lote.Cabecalho.Substring(72, 30),
                    FinalidadeDoLote = lote.Cabecalho.Substring(102, 30),
                    Historico = lote.Cabecalho.Substring(132, 10),
                    Ocorrencias = lote.Cabecalho.Substring(230, 10),
                };
                return cabecalhoDoLote;
            }
            catch (Exception e)
            {
                // Reports failures with the same file-header wording as the deposit batch header
                // parser.
                throw new Exception("Falha ao carregar o header do arquivo: " + e.Message + "!");
            }
        }

        /// <summary>
        /// Reads the same trailer layout as the deposit version, including the 18-character total
        /// divided by 100, for title batches.
        /// </summary>
        private static RemessaDePagamentosDTO.LoteDeTitulos.RodapeDeLote deserializaRodapeDeLoteDeTitulos(Lote lote)
        {
            try
            {
                var rodapeDoLote = new RemessaDePagamentosDTO.LoteDeTitulos.RodapeDeLote()
                {
                    CodigoDoBanco = lote.Rodape.Substring(0, 3).ToInt(),
                    CodigoDoLote = lote.Rodape.Substring(3, 4).ToInt(),
                    TipoDeRegistro = lote.Rodape.Substring(7, 1).ToInt(),
                    QuantidadeDeRegistros = lote.Rodape.Substring(17, 6).ToInt(),
                    ValorDosPagamentos = lote.Rodape.Substring(23, 18).ToDecimal() / 100,
                    Ocorrencias = lote.Rodape.Substring(230, 10),
                };
                return rodapeDoLote;
            }
            catch (Exception e)
            {
                // A title batch with no type-5 line ends up here, because lote.Rodape is null.
                throw new Exception("Falha ao carregar o trailer do lote: " + e.Message + "!");
            }
        }
    }
}
