/*
 * Builds a fixed-width text remittance of payments from a RemessaDePagamentosDTO, writing one line
 * per record into a single StringBuilder. Serializa stores the DTO in a field and then calls
 * private writers in a fixed order: file header, the optional deposit, TED and PIX lots, every
 * title lot, and the file trailer. Each writer reads the shared remessa field and appends to the
 * shared builder, so they only work after Serializa has set that field. Money is written as whole
 * cents via decimalParaInteiro, and counts and totals in the trailers are copied from the DTO
 * rather than computed here.
 */
using System.Text;
using Infra.TypeExtension;

namespace Domain.Financeiro
{
    public class RemessaDePagamentosItauSerializer
    {
        public string Serializa(DataTransfer.DTO.RemessaDePagamentosDTO remessa)
        {
            // Kept in a field so the private writers can reach every part of the DTO without
            // taking it as a parameter; the builder is not reset here, so a second call on the
            // same instance returns the earlier lines followed by the new ones.
            this.remessa = remessa;

            // Output order is fixed by the sequence of calls below, not by the CodigoDoLote values
            // in the DTO, which are only copied into each line.
            serializaCabecalhoDoArquivo();

            // A null lot is skipped entirely, so it produces no header, detail or trailer lines;
            // own-bank deposits and TED share the LoteDeDepositos type and therefore the same
            // writer.
            if (remessa.LoteDeDepositosProprioBanco != null)
                serializaDepositos(remessa.LoteDeDepositosProprioBanco);

            if (remessa.LoteDeTed != null)
                serializaDepositos(remessa.LoteDeTed);

            // PIX lots are checked for null like deposits, but each writer reads its lot from the
            // remessa field instead of taking it as an argument.
            if (remessa.LoteDePixComChave != null)
                serializaTransferenciasPixComChave();
            
            if (remessa.LoteDePixSemChave != null)
                serializaTransferenciasPixSemChave();

            // Title lots have no null check: an empty LotesDeTitulos writes nothing, while a null
            // one makes the foreach throw.
            serializaTitulos();

            serializaRodapeDoArquivo();

            // AppendLine ends every record with Environment.NewLine, so the line terminator in the
            // result follows the platform the code runs on.
            return builder.ToString();
        }

        /// <summary>
        /// The numeric formats such as "000" only pad: they never shorten, so a value with more
        /// digits than the mask, like bank code 1234, widens the line and shifts every later
        /// column. With a one-character check digit the fixed widths here add up to 240 characters.
        /// </summary>
        private void serializaCabecalhoDoArquivo()
        {
            var linha = string.Empty;
            linha += remessa.Cabecalho.CodigoDoBanco.ToString("000");
            linha += remessa.Cabecalho.CodigoDoLote.ToString("0000");
            linha += remessa.Cabecalho.TipoDeRegistro.ToString("0");
            linha += new string(' ', 6);
            linha += remessa.Cabecalho.VersaoDoLayout.ToString("000");
            linha += remessa.Cabecalho.TipoDeInscricaoDaEmpresa.ToString("0");
            // PadLeft fills with zeros on the left up to 14 characters, so an 11-digit inscription
            // "12345678901" becomes "00012345678901"; a longer string is kept whole.
            linha += remessa.Cabecalho.InscricaoDaEmpresa.PadLeft(14, '0');
            linha += new string(' ', 20);
            linha += remessa.Cabecalho.CodigoDaAgencia.ToString("00000");
            linha += new string(' ', 1);
            linha += remessa.Cabecalho.NumeroDaContaCorrente.ToString("000000000000");
            linha += new string(' ', 1);
            // Appended exactly as stored, so its length in the DTO decides where every following
            // field starts.
            linha += remessa.Cabecalho.DigitoVerificadorDaConta;
            // The company name goes through Truncate before PadRight, but the bank name on the
            // next line is only padded, and PadRight never shortens, so a bank name over 30
            // characters lengthens the record.
            linha += remessa.Cabecalho.NomeDaEmpresa.Truncate(30).PadRight(30);
            linha += remessa.Cabecalho.NomeDoBanco.PadRight(30);
            linha += new string(' ', 10);
            linha += remessa.Cabecalho.CodigoRemessaRetorno.ToString("0");
            // Date and time come from the same DateTime: day, month and four-digit year, then
            // 24-hour hours, minutes and seconds.
            linha += remessa.Cabecalho.DataEHoraDaGeracao.ToString("ddMMyyyy");
            linha += remessa.Cabecalho.DataEHoraDaGeracao.ToString("HHmmss");
            linha += new string('0', 9);
            linha += remessa.Cabecalho.DensidadeDeGravacao.ToString("00000");
            linha += new string(' ', 69);

            builder.AppendLine(linha);
        }

        /// <summary>
        /// Writes one complete lot: a lot header, one segment A line per deposit and a lot trailer.
        /// With a one-character check digit and a two-letter state the header adds up to 240
        /// characters.
        /// </summary>
        private void serializaDepositos(DataTransfer.DTO.RemessaDePagamentosDTO.LoteDeDepositos lote)
        {
            var linha = string.Empty;
            linha += lote.Cabecalho.CodigoDoBanco.ToString("000");
            linha += lote.Cabecalho.CodigoDoLote.ToString("0000");
            linha += lote.Cabecalho.TipoDeRegistro.ToString("0");
            // The operation code is the literal "C" here, whereas the title lots take theirs from
            // TipoDeOperacao.
            linha += "C";
            linha += lote.Cabecalho.TipoDePagamento.ToString("00");
            linha += lote.Cabecalho.FormaDePagamento.ToString("00");
            linha += "040"; // versão do layout do lote
            linha += new string(' ', 1);
            linha += lote.Cabecalho.TipoDeInscricaoDaEmpresa.ToString("0");
            linha += lote.Cabecalho.InscricaoDaEmpresa.PadLeft(14, '0');
            // Fixed four-character text in this lot header; the PIX lot headers put four spaces in
            // the same position.
            linha += "1707";
            linha += new string(' ', 16);
            linha += lote.Cabecalho.CodigoDaAgencia.ToString("00000");
            linha += new string(' ', 1);
            linha += lote.Cabecalho.NumeroDaContaCorrente.ToString("000000000000");
            linha += new string(' ', 1);
            linha += lote.Cabecalho.DigitoVerificadorDaAgenciaConta;
            // Only padded, not truncated, so a company name over 30 characters pushes the address
            // and every later field to the right.
            linha += lote.Cabecalho.NomeDaEmpresa.PadRight(30);
            linha += new string(' ', 30); // mensagem 1
            linha += new string(' ', 10); // mensagem 2
            linha += lote.Cabecalho.EnderecoDaEmpresa.PadRight(30);
            linha += lote.Cabecalho.NumeroDoLocal.ToString("00000");
            linha += lote.Cabecalho.ComplementoDoEndereco.PadRight(15);
            linha += lote.Cabecalho.NomeDaCidade.PadRight(20);
            linha += lote.Cabecalho.Cep.ToString("00000000");
            linha += lote.Cabecalho.SiglaDoEstado;
            linha += new string(' ', 8); // numero de ocorrências
            linha += new string('0', 10);

            builder.AppendLine(linha);

            // Numbering starts at zero and is incremented before use, so the first detail line
            // carries 00001; the lot header and trailer get no number, and the count restarts for
            // each lot.
            var seqRegistro = 0;

            foreach (var deposito in lote.Depositos)
            {
                seqRegistro++;
                linha = string.Empty;
                linha += deposito.SegmentoA.CodigoDoBanco.ToString("000");
                linha += deposito.SegmentoA.CodigoDoLote.ToString("0000");
                linha += deposito.SegmentoA.TipoDeRegistro.ToString("0");
                linha += seqRegistro.ToString("00000");
                linha += deposito.SegmentoA.Segmento;
                linha += deposito.SegmentoA.TipoDeMovimento.ToString("000");
                linha += deposito.SegmentoA.CodigoDaCamaraCentralizadora.ToString("000");
                linha += deposito.SegmentoA.CodigoDoBancoFavorecido.ToString("000");
                // The agency and account block is 19 characters plus the check digit in both
                // branches. The branch for a favored bank equal to the constant code writes "0", a
                // four-digit agency, a space, seven zeros and a five-digit account; the other
                // branch writes a five-digit agency, a space and a twelve-digit account. For
                // agency 123, account 4567 and digit "8" both give "00123 000000004567 8", but
                // agency 12345 or account 123456 widen the same-bank form by one character.
                linha += deposito.SegmentoA.CodigoDoBancoFavorecido == Constants.Constants.Bancos.Itau.Codigo.ToInt()
                    ? $"0{deposito.SegmentoA.CodigoDaAgenciaFavorecida:0000} 0000000{deposito.SegmentoA.NumeroDaContaFavorecida:00000} {deposito.SegmentoA.DigitoVerificadorDaAgenciaContaFavorecida}"
                    : $"{deposito.SegmentoA.CodigoDaAgenciaFavorecida:00000} {deposito.SegmentoA.NumeroDaContaFavorecida:000000000000} {deposito.SegmentoA.DigitoVerificadorDaAgenciaContaFavorecida}";
                // The name goes through Truncate and then PadRight(30); PadRight alone would leave
                // a longer name untouched.
                linha += deposito.SegmentoA.NomeDoFavorecido.Truncate(30).PadRight(30);
                linha += deposito.SegmentoA.NumeroDoDocumentoDoPagador.PadRight(20);
                linha += deposito.SegmentoA.DataDePagamento.ToString("ddMMyyyy");
                // Copied as is; with a one-character segment code and a three-character currency
                // code this detail line totals 240 characters.
                linha += deposito.SegmentoA.TipoDeMoeda;
                linha += new string(' ', 8);
                linha += new string(' ', 2);
                linha += new string('0', 5);
                // Amounts are written in cents with fifteen digits: 1234.5 becomes 123450 and then
                // "000000000123450".
                linha += decimalParaInteiro(deposito.SegmentoA.ValorDoPagamento).ToString("000000000000000");
                linha += new string(' ', 15);
                linha += new string(' ', 5);
                linha += new string('0', 8);
                linha += new string('0', 15);
                linha += new string(' ', 20);
                linha += new string('0', 6);
                // The favored party's inscription is zero-padded on the left to 14 characters, the
                // same rule as the company inscription in the header.
                linha += deposito.SegmentoA.InscricaoDoFavorecido.PadLeft(14, '0');
                linha += new string(' ', 2);
                linha += deposito.SegmentoA.CodigoDaFinalidade.ToString("00000");
                linha += new string(' ', 5);
                linha += deposito.SegmentoA.AvisoAoFavorecido.ToString("0");
                linha += new string('0', 10);

                builder.AppendLine(linha);
            }

            linha = string.Empty;
            linha += lote.Rodape.CodigoDoBanco.ToString("000");
            linha += lote.Rodape.CodigoDoLote.ToString("0000");
            linha += lote.Rodape.TipoDeRegistro.ToString("0");
            linha += new string(' ', 9);
            // The record count is taken from the DTO as is; it is not compared with the number of
            // deposits written above.
            linha += lote.Rodape.QuantidadeDeRegistros.ToString("000000");
            // The lot total uses eighteen digits of cents, three more than each detail amount, so
            // a sum of many fifteen-digit amounts still fits the field.
            linha += decimalParaInteiro(lote.Rodape.ValorDosPagamentos).ToString("000000000000000000");
            linha += new string('0', 18);
            linha += new string(' ', 171);
            linha += new string(' ', 10);

            builder.AppendLine(linha);
        }

        /// <summary>
        /// Writes the PIX lot whose transfers carry a key: a header like the deposit one, then two
        /// lines per transfer (segment A and segment B), then the trailer. The header puts four
        /// spaces where the deposit header has its fixed text and ends with ten spaces instead of
        /// ten zeros.
        /// </summary>
        private void serializaTransferenciasPixComChave()
        {
            var linha = string.Empty;
            linha += remessa.LoteDePixComChave.Cabecalho.CodigoDoBanco.ToString("000");
            linha += remessa.LoteDePixComChave.Cabecalho.CodigoDoLote.ToString("0000");
            linha += remessa.LoteDePixComChave.Cabecalho.TipoDeRegistro.ToString("0");
            linha += "C";
            linha += remessa.LoteDePixComChave.Cabecalho.TipoDePagamento.ToString("00");
            linha += remessa.LoteDePixComChave.Cabecalho.FormaDePagamento.ToString("00");
            linha += "040";
            linha += new string(' ', 1);
            linha += remessa.LoteDePixComChave.Cabecalho.TipoDeInscricaoDaEmpresa.ToString("0");
            linha += remessa.LoteDePixComChave.Cabecalho.InscricaoDaEmpresa.PadLeft(14, '0');
            linha += new string(' ', 4);
            linha += new string(' ', 16);
            linha += remessa.LoteDePixComChave.Cabecalho.CodigoDaAgencia.ToString("00000");
            linha += new string(' ', 1);
            linha += remessa.LoteDePixComChave.Cabecalho.NumeroDaContaCorrente.ToString("000000000000");
            linha += new string(' ', 1);
            linha += remessa.LoteDePixComChave.Cabecalho.DigitoVerificadorDaAgenciaConta;
            linha += remessa.LoteDePixComChave.Cabecalho.NomeDaEmpresa.PadRight(30);
            linha += new string(' ', 30); // mensagem 1
            linha += new string(' ', 10); // mensagem 2
            linha += remessa.LoteDePixComChave.Cabecalho.EnderecoDaEmpresa.PadRight(30);
            linha += remessa.LoteDePixComChave.Cabecalho.NumeroDoLocal.ToString("00000");
            linha += remessa.LoteDePixComChave.Cabecalho.ComplementoDoEndereco.PadRight(15);
            linha += remessa.LoteDePixComChave.Cabecalho.NomeDaCidade.PadRight(20);
            linha += remessa.LoteDePixComChave.Cabecalho.Cep.ToString("00000000");
            linha += remessa.LoteDePixComChave.Cabecalho.SiglaDoEstado;
            linha += new string(' ', 8);
            linha += new string(' ', 10);

            builder.AppendLine(linha);
            
            // Unlike the other lots, the record numbers here come from NumeroDoRegistro in each
            // segment instead of a local counter, so the DTO must give A and B distinct,
            // increasing numbers.
            foreach (var transferencia in remessa.LoteDePixComChave.Transferencias)
            {
                linha = string.Empty;
                linha += transferencia.SegmentoA.CodigoDoBanco.ToString("000");
                linha += transferencia.SegmentoA.CodigoDoLote.ToString("0000");
                linha += transferencia.SegmentoA.TipoDeRegistro.ToString("0");
                linha += transferencia.SegmentoA.NumeroDoRegistro.ToString("00000");
                linha += transferencia.SegmentoA.Segmento;
                linha += transferencia.SegmentoA.TipoDeMovimento.ToString("000");
                linha += transferencia.SegmentoA.CodigoDaCamaraCentralizadora.ToString("000");
                linha += transferencia.SegmentoA.CodigoDoBancoFavorecido.ToString("000");
                // Twenty spaces replace the agency and account block that the deposit and keyless
                // PIX lines carry, since the payee is reached through the key written in segment
                // B.
                linha += new string(' ', 20);
                linha += transferencia.SegmentoA.NomeDoFavorecido.Truncate(30).PadRight(30);
                linha += transferencia.SegmentoA.NumeroDoDocumentoDoPagador.PadRight(20);
                linha += transferencia.SegmentoA.DataDePagamento.ToString("ddMMyyyy");
                linha += transferencia.SegmentoA.TipoDeMoeda;
                linha += new string(' ', 8);
                // TipoDeTransferencia takes the two positions that the deposit detail leaves
                // blank.
                linha += transferencia.SegmentoA.TipoDeTransferencia;
                linha += new string('0', 5);
                linha += decimalParaInteiro(transferencia.SegmentoA.ValorDoPagamento).ToString("000000000000000");
                linha += new string(' ', 15);
                linha += new string(' ', 5);
                linha += new string('0', 8);
                linha += new string('0', 15);
                linha += new string(' ', 20);
                linha += new string('0', 6);
                // The favored inscription in segment A is read from segment B, so both lines carry
                // the same value.
                linha += transferencia.SegmentoB.InscricaoDoFavorecido.PadLeft(14, '0');
                linha += new string(' ', 2);
                linha += transferencia.SegmentoA.CodigoDaFinalidade.ToString("00000");
                linha += new string(' ', 5);
                linha += transferencia.SegmentoA.AvisoAoFavorecido.ToString("0");
                // Ends with ten spaces, while the deposit and keyless PIX detail lines end with
                // ten zeros.
                linha += new string(' ', 10);
                
                builder.AppendLine(linha);
                
                linha = string.Empty;
                linha += transferencia.SegmentoB.CodigoDoBanco.ToString("000");
                linha += transferencia.SegmentoB.CodigoDoLote.ToString("0000");
                linha += transferencia.SegmentoB.TipoDeRegistro.ToString("0");
                linha += transferencia.SegmentoB.NumeroDoRegistro.ToString("00000");
                linha += transferencia.SegmentoB.Segmento;
                // With a two-character key type and a one-character inscription type, segment B
                // totals 240 characters.
                linha += transferencia.SegmentoB.TipoDeChave;
                linha += new string(' ', 1);
                // ToString() with no format gives no padding, so a value of 10 or more writes two
                // characters and shifts the line.
                linha += transferencia.SegmentoB.TipoDeInscricaoDoFavorecido.ToString();
                linha += transferencia.SegmentoB.InscricaoDoFavorecido.PadLeft(14, '0');
                // The transaction identifier and, further on, the PIX key are only padded, so
                // values over 30 and 100 characters lengthen the line; only
                // InformacaoEntreUsuarios goes through Truncate first.
                linha += transferencia.SegmentoB.UidTransacao.PadRight(30, ' ');
                linha += transferencia.SegmentoB.InformacaoEntreUsuarios.Truncate(65).PadRight(65, ' ');
                linha += transferencia.SegmentoB.ChavePix.PadRight(100, ' ');
                linha += new string(' ', 3);
                linha += new string(' ', 10); 
                
                builder.AppendLine(linha);
            }
            
            linha = string.Empty;
            linha += remessa.LoteDePixComChave.Rodape.CodigoDoBanco.ToString("000");
            linha += remessa.LoteDePixComChave.Rodape.CodigoDoLote.ToString("0000");
            linha += remessa.LoteDePixComChave.Rodape.TipoDeRegistro.ToString("0");
            linha += new string(' ', 9);
            linha += remessa.LoteDePixComChave.Rodape.QuantidadeDeRegistros.ToString("000000");
            linha += decimalParaInteiro(remessa.LoteDePixComChave.Rodape.ValorDosPagamentos).ToString("000000000000000000");
            linha += new string('0', 18);
            linha += new string(' ', 171);
            linha += new string(' ', 10);

            builder.AppendLine(linha);
        }
        
        /// <summary>
        /// Writes the PIX lot without a key: the same header layout as the keyed lot, one segment A
        /// line per transfer that carries the payee's agency and account instead of a key, and no
        /// segment B.
        /// </summary>
        private void serializaTransferenciasPixSemChave()
        {
            var linha = string.Empty;
            linha += remessa.LoteDePixSemChave.Cabecalho.CodigoDoBanco.ToString("000");
            linha += remessa.LoteDePixSemChave.Cabecalho.CodigoDoLote.ToString("0000");
            linha += remessa.LoteDePixSemChave.Cabecalho.TipoDeRegistro.ToString("0");
            linha += "C";
            linha += remessa.LoteDePixSemChave.Cabecalho.TipoDePagamento.ToString("00");
            linha += remessa.LoteDePixSemChave.Cabecalho.FormaDePagamento.ToString("00");
            linha += "040";
            linha += new string(' ', 1);
            linha += remessa.LoteDePixSemChave.Cabecalho.TipoDeInscricaoDaEmpresa.ToString("0");
            linha += remessa.LoteDePixSemChave.Cabecalho.InscricaoDaEmpresa.PadLeft(14, '0');
            linha += new string(' ', 4);
            linha += new string(' ', 16);
            linha += remessa.LoteDePixSemChave.Cabecalho.CodigoDaAgencia.ToString("00000");
            linha += new string(' ', 1);
            linha += remessa.LoteDePixSemChave.Cabecalho.NumeroDaContaCorrente.ToString("000000000000");
            linha += new string(' ', 1);
            linha += remessa.LoteDePixSemChave.Cabecalho.DigitoVerificadorDaAgenciaConta;
            linha += remessa.LoteDePixSemChave.Cabecalho.NomeDaEmpresa.PadRight(30);
            linha += new string(' ', 30); // mensagem 1
            linha += new string(' ', 10); // mensagem 2
            linha += remessa.LoteDePixSemChave.Cabecalho.EnderecoDaEmpresa.PadRight(30);
            linha += remessa.LoteDePixSemChave.Cabecalho.NumeroDoLocal.ToString("00000");
            linha += remessa.LoteDePixSemChave.Cabecalho.ComplementoDoEndereco.PadRight(15);
            linha += remessa.LoteDePixSemChave.Cabecalho.NomeDaCidade.PadRight(20);
            linha += remessa.LoteDePixSemChave.Cabecalho.Cep.ToString("00000000");
            linha += remessa.LoteDePixSemChave.Cabecalho.SiglaDoEstado;
            linha += new string(' ', 8);
            linha += new string(' ', 10);

            builder.AppendLine(linha);

            // A local counter numbers the detail lines from 00001, as in the deposit lots, and
            // does not read any record number from the DTO.
            var seqRegistro = 0;
            
            foreach (var transferencia in remessa.LoteDePixSemChave.Transferencias)
            {
                seqRegistro++;
                
                linha = string.Empty;
                linha += transferencia.SegmentoA.CodigoDoBanco.ToString("000");
                linha += transferencia.SegmentoA.CodigoDoLote.ToString("0000");
                linha += transferencia.SegmentoA.TipoDeRegistro.ToString("0");
                linha += seqRegistro.ToString("00000");
                linha += transferencia.SegmentoA.Segmento;
                linha += transferencia.SegmentoA.TipoDeMovimento.ToString("000");
                linha += transferencia.SegmentoA.CodigoDaCamaraCentralizadora.ToString("000");
                linha += transferencia.SegmentoA.CodigoDoBancoFavorecido.ToString("000");
                // Uses the same two agency and account layouts as the deposit lines, chosen by
                // comparing the favored bank code with the same constant.
                linha += transferencia.SegmentoA.CodigoDoBancoFavorecido == Constants.Constants.Bancos.Itau.Codigo.ToInt()
                    ? $"0{transferencia.SegmentoA.CodigoDaAgenciaFavorecida:0000} 0000000{transferencia.SegmentoA.NumeroDaContaFavorecida:00000} {transferencia.SegmentoA.DigitoVerificadorDaAgenciaContaFavorecida}"
                    : $"{transferencia.SegmentoA.CodigoDaAgenciaFavorecida:00000} {transferencia.SegmentoA.NumeroDaContaFavorecida:000000000000} {transferencia.SegmentoA.DigitoVerificadorDaAgenciaContaFavorecida}";
                linha += transferencia.SegmentoA.NomeDoFavorecido.Truncate(30).PadRight(30);
                linha += transferencia.SegmentoA.NumeroDoDocumentoDoPagador.PadRight(20);
                linha += transferencia.SegmentoA.DataDePagamento.ToString("ddMMyyyy");
                linha += transferencia.SegmentoA.TipoDeMoeda;
                linha += new string(' ', 8);
                linha += transferencia.SegmentoA.TipoDeTransferencia;
                linha += new string('0', 5);
                linha += decimalParaInteiro(transferencia.SegmentoA.ValorDoPagamento).ToString("000000000000000");
                linha += new string(' ', 15);
                linha += new string(' ', 5);
                linha += new string('0', 8);
                linha += new string('0', 15);
                linha += new string(' ', 20);
                linha += new string('0', 6);
                // Here the favored inscription comes from segment A, since this lot has no segment
                // B.
                linha += transferencia.SegmentoA.InscricaoDoFavorecido.PadLeft(14, '0');
                linha += new string(' ', 2);
                linha += transferencia.SegmentoA.CodigoDaFinalidade.ToString("00000");
                linha += new string(' ', 5);
                linha += transferencia.SegmentoA.AvisoAoFavorecido.ToString("0");
                linha += new string('0', 10);

                builder.AppendLine(linha);
            }
            
            linha = string.Empty;
            linha += remessa.LoteDePixSemChave.Rodape.CodigoDoBanco.ToString("000");
            linha += remessa.LoteDePixSemChave.Rodape.CodigoDoLote.ToString("0000");
            linha += remessa.LoteDePixSemChave.Rodape.TipoDeRegistro.ToString("0");
            linha += new string(' ', 9);
            linha += remessa.LoteDePixSemChave.Rodape.QuantidadeDeRegistros.ToString("000000");
            linha += decimalParaInteiro(remessa.LoteDePixSemChave.Rodape.ValorDosPagamentos).ToString("000000000000000000");
            linha += new string('0', 18);
            linha += new string(' ', 171);
            linha += new string(' ', 10);

            builder.AppendLine(linha);
        }

        /// <summary>
        /// Each title lot gets its own header, two detail lines per title and a trailer, and the
        /// record counter restarts at zero for every lot.
        /// </summary>
        private void serializaTitulos()
        {
            foreach (var loteDeTitulos in remessa.LotesDeTitulos)
            {
                var linha = string.Empty;
                linha += loteDeTitulos.Cabecalho.CodigoDoBanco.ToString("000");
                linha += loteDeTitulos.Cabecalho.CodigoDoLote.ToString("0000");
                linha += loteDeTitulos.Cabecalho.TipoDeRegistro.ToString("0");
                // The operation type is passed through Truncate(1) before being written.
                linha += loteDeTitulos.Cabecalho.TipoDeOperacao.Truncate(1);
                linha += loteDeTitulos.Cabecalho.TipoDePagamento.ToString("00");
                linha += loteDeTitulos.Cabecalho.FormaDePagamento.ToString("00");
                linha += loteDeTitulos.Cabecalho.VersaoDoLayout.ToString("000");
                linha += new string(' ', 1);
                linha += loteDeTitulos.Cabecalho.TipoDeInscricaoDaEmpresa.ToString("0");
                linha += loteDeTitulos.Cabecalho.InscricaoDaEmpresa.PadLeft(14, '0');
                linha += new string(' ', 20);
                linha += loteDeTitulos.Cabecalho.CodigoDaAgencia.ToString("00000");
                linha += new string(' ', 1);
                linha += loteDeTitulos.Cabecalho.NumeroDaContaCorrente.ToString("000000000000");
                linha += new string(' ', 1);
                linha += loteDeTitulos.Cabecalho.DigitoVerificadorDaConta;
                linha += loteDeTitulos.Cabecalho.NomeDaEmpresa.PadRight(30);
                // The purpose of the lot and the history text sit where the deposit and PIX
                // headers write blank message fields; both are only padded, not truncated.
                linha += loteDeTitulos.Cabecalho.FinalidadeDoLote.PadRight(30);
                linha += loteDeTitulos.Cabecalho.Historico.PadRight(10);
                linha += loteDeTitulos.Cabecalho.EnderecoDaEmpresa.PadRight(30);
                linha += loteDeTitulos.Cabecalho.NumeroDoLocal.ToString("00000");
                linha += loteDeTitulos.Cabecalho.ComplementoDoEndereco.PadRight(15);
                linha += loteDeTitulos.Cabecalho.NomeDaCidade.PadRight(20);
                linha += loteDeTitulos.Cabecalho.Cep.ToString("00000000");
                linha += loteDeTitulos.Cabecalho.SiglaDoEstado;
                linha += new string(' ', 8); // numero de ocorrências
                linha += new string(' ', 10);

                builder.AppendLine(linha);

                var seqRegistro = 0;
                foreach (var tituloEmCobranca in loteDeTitulos.TitulosEmCobranca)
                {
                    linha = string.Empty;
                    linha += tituloEmCobranca.CodigoDoBanco.ToString("000");
                    linha += tituloEmCobranca.CodigoDoLote.ToString("0000");
                    linha += tituloEmCobranca.TipoDeRegistro.ToString("0");
                    // The counter is bumped once for this line and again for the second line of
                    // the same title, so the first title uses 00001 and 00002 and the second uses
                    // 00003 and 00004.
                    linha += (++seqRegistro).ToString("00000");
                    linha += tituloEmCobranca.Segmento;
                    linha += tituloEmCobranca.TipoDeMovimento.ToString("000");
                    // The fixed parts of this line add up to 196 characters, so the barcode must
                    // supply 44 for the line to be 240 wide like the other records.
                    linha += tituloEmCobranca.CodigoDeBarras;
                    linha += tituloEmCobranca.NomeDoFavorecido.Truncate(30).PadRight(30);
                    linha += tituloEmCobranca.DataDeVencimento.ToString("ddMMyyyy");
                    // Face value, discounts, additions and amount paid are each written as fifteen
                    // digits of cents.
                    linha += decimalParaInteiro(tituloEmCobranca.ValorNominalDoTitulo).ToString("000000000000000");
                    linha += decimalParaInteiro(tituloEmCobranca.ValorDosDescontos).ToString("000000000000000");
                    linha += decimalParaInteiro(tituloEmCobranca.ValorDosAcrescimos).ToString("000000000000000");
                    linha += tituloEmCobranca.DataDePagamento.ToString("ddMMyyyy");
                    linha += decimalParaInteiro(tituloEmCobranca.ValorDoPagamento).ToString("000000000000000");
                    linha += new string('0', 15); // quantidade de moeda
                    linha += tituloEmCobranca.SeuNumero.PadRight(20);
                    linha += new string(' ', 13);
                    linha += new string(' ', 15);
                    linha += new string(' ', 10);
                    
                    builder.AppendLine(linha);
                    
                    linha = string.Empty;
                    linha += tituloEmCobranca.CodigoDoBanco.ToString("000");
                    linha += tituloEmCobranca.CodigoDoLote.ToString("0000");
                    linha += tituloEmCobranca.TipoDeRegistro.ToString("0");
                    linha += (++seqRegistro).ToString("00000");
                    // The second line of a title repeats the same Segmento value as the first;
                    // nothing in this method changes it.
                    linha += tituloEmCobranca.Segmento;
                    linha += tituloEmCobranca.TipoDeMovimento.ToString("000");
                    // The clearing code is the fixed text "52" here, while deposit and PIX lines
                    // take CodigoDaCamaraCentralizadora from the DTO.
                    linha += "52"; // código da câmara centralizadora
                    linha += loteDeTitulos.Cabecalho.TipoDeInscricaoDaEmpresa.ToString();
                    // The paying company's data is read from the lot header, not from the title,
                    // and its inscription is padded to 15 characters here against 14 in the lot
                    // header.
                    linha += loteDeTitulos.Cabecalho.InscricaoDaEmpresa.PadLeft(15, '0');
                    linha += loteDeTitulos.Cabecalho.NomeDaEmpresa.Truncate(40).PadRight(40);
                    linha += tituloEmCobranca.TipoDeInscricaoDoFavorecido;
                    linha += tituloEmCobranca.InscricaoDoFavorecido.PadLeft(15, '0');
                    linha += tituloEmCobranca.NomeDoFavorecido.Truncate(40).PadRight(40);
                    linha += tituloEmCobranca.TipoDeInscricaoDoBeneficiarioFinal;
                    // Only this field is guarded against null: a missing final beneficiary
                    // inscription is written as fifteen zeros.
                    linha += (tituloEmCobranca.InscricaoDoBeneficiarioFinal ?? string.Empty).PadLeft(15, '0');
                    linha += tituloEmCobranca.NomeDoBeneficiarioFinal.Truncate(40).PadRight(40);
                    linha += new string(' ', 53);
                    
                    builder.AppendLine(linha);
                }

                linha = string.Empty;
                linha += loteDeTitulos.Rodape.CodigoDoBanco.ToString("000");
                linha += loteDeTitulos.Rodape.CodigoDoLote.ToString("0000");
                linha += loteDeTitulos.Rodape.TipoDeRegistro.ToString("0");
                linha += new string(' ', 9);
                linha += loteDeTitulos.Rodape.QuantidadeDeRegistros.ToString("000000");
                // Takes the count and the total from the lot trailer in the DTO; neither is summed
                // from the titles written above.
                linha += decimalParaInteiro(loteDeTitulos.Rodape.ValorDosPagamentos).ToString("000000000000000000");
                linha += new string('0', 18); // quantidade de moedas
                linha += new string(' ', 171);
                // Title lot trailers end with ten zeros, while the deposit and PIX lot trailers
                // end with ten spaces.
                linha += new string('0', 10);

                builder.AppendLine(linha);
            }
        }

        /// <summary>
        /// Writes the final record: its record type is the literal "9", and the lot and record
        /// counts come from the DTO. The widths add up to 240 characters.
        /// </summary>
        private void serializaRodapeDoArquivo()
        {
            var linha = string.Empty;
            linha += remessa.Rodape.CodigoDoBanco.ToString("000");
            linha += remessa.Rodape.CodigoDoLote.ToString("0000");
            linha += "9";
            linha += new string(' ', 9);
            linha += remessa.Rodape.QuantidadeDeLotes.ToString("000000");
            linha += remessa.Rodape.QuantidadeDeRegistros.ToString("000000");
            linha += new string(' ', 211);

            builder.AppendLine(linha);
        }
        
        /// <summary>
        /// Converts an amount to whole cents: it multiplies by 100 and rounds with decimal.Round,
        /// which rounds halves to the even neighbour. So 10.005 becomes 1000.5 and then 1000, while
        /// 10.015 becomes 1001.5 and then 1002. Casting a decimal outside the long range throws
        /// OverflowException, and a negative result formatted with a zero mask gains a leading
        /// minus sign, which makes the field one character wider.
        /// </summary>
        private long decimalParaInteiro(decimal valor)
        {
            return (long) decimal.Round(valor * 100);
        }

        /// <summary>
        /// Set by each Serializa call and read by every writer; the writers must not be called
        /// before it is set.
        /// </summary>
        private DataTransfer.DTO.RemessaDePagamentosDTO remessa;
        /// <summary>
        /// Created once per instance and never cleared, so every line written by any call on this
        /// instance stays in the result.
        /// </summary>
        private readonly StringBuilder builder = new StringBuilder();
    }
}
