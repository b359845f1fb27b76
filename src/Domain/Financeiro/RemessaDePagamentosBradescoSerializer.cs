/*
 * Builds a fixed-width payment remittance text from a RemessaDePagamentosDTO. The output is one
 * file header, then the own-bank deposit lot and the TED lot when each is present, then every
 * título lot, then a file footer. Serializa stores the DTO in a field and calls one method per
 * record group, and each of those concatenates padded fields into a line appended to the shared
 * builder. Compared with the BB serializer, this one pads the convênio with blanks over 20 columns
 * and writes one record per título, numbered from the DTO. It also returns the text without an
 * Encode step.
 */
using DataTransfer.DTO;
using Infra.TypeExtension;
using System;
using System.Text;

namespace Domain.Financeiro
{
    public class RemessaDePagamentosBradescoSerializer
    {
        /// <summary>
        /// Holds every record written. It is never cleared, so reusing an instance appends a second
        /// file to the first.
        /// </summary>
        private readonly StringBuilder builder = new StringBuilder();
        /// <summary>
        /// Assigned before any record is written. The file header and footer depend on it.
        /// </summary>
        private RemessaDePagamentosDTO remessa;

        public string Serializa(RemessaDePagamentosDTO remessa)
        {
            this.remessa = remessa;

            serializaCabecalhoDeArquivo();

            // A null deposit lot produces no records at all, neither its header nor its footer.
            if (remessa.LoteDeDepositosProprioBanco != null)
            {
                serializaDepositos(remessa.LoteDeDepositosProprioBanco);
            }

            if (remessa.LoteDeTed != null)
            {
                serializaDepositos(remessa.LoteDeTed);
            }

            // The título lots follow the deposit lots. The collection may be empty but must not be
            // null.
            foreach (var l in remessa.LotesDeTitulos)
            {
                serializaTitulos(l);
            }

            serializaRodapeDeArquivo();

            // Ends the footer line, which serializaRodapeDeArquivo appends without a break.
            this.builder.AppendLine();

            // The text is returned as built, with no encoding step.
            return this.builder.ToString();
        }

        /// <summary>
        /// Cents by banker's rounding. For example, 0.125 becomes 12.5, which rounds to 12, and
        /// 0.135 becomes 13.5, which rounds to 14. Negative values add a minus sign to the field,
        /// and values beyond the range of long throw.
        /// </summary>
        private long decimalParaInteiro(decimal valor) => (long)(decimal.Round(valor * 100m, 0));

        private void serializaCabecalhoDeArquivo()
        {
            var l = string.Empty;
            l += remessa.Cabecalho.CodigoDoBanco.ToString("000");
            l += remessa.Cabecalho.CodigoDoLote.ToString("0000");
            l += remessa.Cabecalho.TipoDeRegistro.ToString("0");
            l += new string(' ', 9);
            l += remessa.Cabecalho.TipoDeInscricaoDaEmpresa.ToString("0");
            l += remessa.Cabecalho.InscricaoDaEmpresa.PadLeft(14, '0');
            // The convênio is left-aligned and blank-filled over 20 columns. It uses the same 20
            // columns that the BB layout splits into zero-filled digits, a literal and blanks.
            l += remessa.Cabecalho.CodigoDoConvenio.PadRight(20);
            l += remessa.Cabecalho.CodigoDaAgencia.ToString("00000");
            // Only the file header upper-cases the check digits.
            l += remessa.Cabecalho.DigitoVerificadorDaAgencia.ToUpper();
            l += remessa.Cabecalho.NumeroDaContaCorrente.ToString("000000000000");
            l += remessa.Cabecalho.DigitoVerificadorDaConta.ToUpper();
            l += "0";
            l += remessa.Cabecalho.NomeDaEmpresa.Truncate(30).PadRight(30);
            // The bank name is padded but not truncated, so it must already fit in 30 characters.
            l += remessa.Cabecalho.NomeDoBanco.PadRight(30);
            l += new string(' ', 10);
            l += remessa.Cabecalho.CodigoRemessaRetorno.ToString("0");
            l += remessa.Cabecalho.DataEHoraDaGeracao.ToString("ddMMyyyy");
            l += remessa.Cabecalho.DataEHoraDaGeracao.ToString("HHmmss");
            l += remessa.Cabecalho.NumeroDoArquivo.ToString("000000");
            l += remessa.Cabecalho.VersaoDoLayout.ToString("000");
            l += remessa.Cabecalho.DensidadeDeGravacao.ToString("00000");
            l += new string(' ', 20);
            l += new string(' ', 20);
            // Three blank runs of 20, 20 and 29 characters bring the header to 240.
            l += new string(' ', 29);
            this.builder.AppendLine(l);
        }

        private void serializaDepositos(RemessaDePagamentosDTO.LoteDeDepositos lote)
        {
            var l = string.Empty;

            l += lote.Cabecalho.CodigoDoBanco.ToString("000");
            l += lote.Cabecalho.CodigoDoLote.ToString("0000");
            l += lote.Cabecalho.TipoDeRegistro.ToString("0");
            l += "C";
            l += lote.Cabecalho.TipoDePagamento.ToString("00");
            l += lote.Cabecalho.FormaDePagamento.ToString("00");
            l += "045"; //Layout
            l += new string(' ', 1);
            l += lote.Cabecalho.TipoDeInscricaoDaEmpresa.ToString("0");
            l += lote.Cabecalho.InscricaoDaEmpresa.PadLeft(14, '0');
            // The padded convênio takes the same 20 columns here as in the file header.
            l += lote.Cabecalho.CodigoDoConvenio.PadRight(20);
            l += lote.Cabecalho.CodigoDaAgencia.ToString("00000");
            l += lote.Cabecalho.DigitoVerificadorDaAgencia;
            l += lote.Cabecalho.NumeroDaContaCorrente.ToString("000000000000");
            l += lote.Cabecalho.DigitoVerificadorDaConta;
            l += lote.Cabecalho.DigitoVerificadorDaAgenciaConta;
            // PadRight never shortens, so the company name must be at most 30 characters.
            l += lote.Cabecalho.NomeDaEmpresa.PadRight(30);
            l += new string(' ', 40);//Mensagem
            l += lote.Cabecalho.EnderecoDaEmpresa.PadRight(30);
            l += lote.Cabecalho.NumeroDoLocal.ToString("00000");
            l += lote.Cabecalho.ComplementoDoEndereco.PadRight(15);
            l += lote.Cabecalho.NomeDaCidade.PadRight(20);
            l += lote.Cabecalho.Cep.ToString("00000000");
            l += lote.Cabecalho.SiglaDoEstado;
            // After the state, a literal "01", 6 blanks and 10 zeros close the lot header. The BB
            // layout puts 8 blanks and 10 zeros there instead.
            l += "01";
            l += new string(' ', 6); //Referencia
            l += new string('0', 10); //Ocorrencias

            this.builder.AppendLine(l);

            // Each deposit produces a segment A and a segment B record. Both take their record
            // numbers from the DTO.
            foreach (var d in lote.Depositos)
            {
                l = string.Empty;
                l += d.SegmentoA.CodigoDoBanco.ToString("000");
                l += d.SegmentoA.CodigoDoLote.ToString("0000");
                l += d.SegmentoA.TipoDeRegistro.ToString("0");
                l += d.SegmentoA.NumeroDoRegistro.ToString("00000");
                l += d.SegmentoA.Segmento;
                l += d.SegmentoA.TipoDeMovimento.ToString("0");
                l += d.SegmentoA.CodigoDaInstrucao.ToString("00");
                l += d.SegmentoA.CodigoDaCamaraCentralizadora.ToString("000");
                l += d.SegmentoA.CodigoDoBancoFavorecido.ToString("000");
                l += d.SegmentoA.CodigoDaAgenciaFavorecida.ToString("00000");
                l += d.SegmentoA.DigitoVerificadorDaAgenciaFavorecida;
                l += d.SegmentoA.NumeroDaContaFavorecida.ToString("000000000000");
                l += d.SegmentoA.DigitoVerificadorDaContaFavorecida;
                l += d.SegmentoA.DigitoVerificadorDaAgenciaContaFavorecida;
                l += d.SegmentoA.NomeDoFavorecido.Truncate(30).PadRight(30);
                // The payer's document number fills all 20 columns here.
                l += d.SegmentoA.NumeroDoDocumentoDoPagador.PadRight(20);
                l += d.SegmentoA.DataDePagamento.ToString("ddMMyyyy");
                l += d.SegmentoA.TipoDeMoeda;
                // The quantity and the amount are both written as cents over 15 digits. For
                // example, 250 becomes 000000000025000.
                l += decimalParaInteiro(d.SegmentoA.QuantidadeDeMoeda).ToString("000000000000000");
                l += decimalParaInteiro(d.SegmentoA.ValorDoPagamento).ToString("000000000000000");
                l += new string(' ', 20); //NS
                l += new string('0', 8); //Vencimento
                l += new string('0', 15); //ValorNominal
                l += new string(' ',40); //Descontos
                l += new string(' ',2); //NS
                l += d.SegmentoA.CodigoDaFinalidade.ToString("00000");
                l += new string(' ', 2); //NS
                l += new string(' ', 3); //TitularConta
                l += d.SegmentoA.AvisoAoFavorecido.ToString("0");
                l += new string('0', 10); //Ocorrencias
                this.builder.AppendLine(l);

                l = string.Empty;
                l += d.SegmentoB.CodigoDoBanco.ToString("000");
                l += d.SegmentoB.CodigoDoLote.ToString("0000");
                l += d.SegmentoB.TipoDeRegistro.ToString("0");
                l += d.SegmentoB.NumeroDoRegistro.ToString("00000");
                l += d.SegmentoB.Segmento;
                l += new string(' ', 3); //TipoDeMovimento, CodigoDaInstrucao ou CodigoCamaraCentralizadora
                l += d.SegmentoB.TipoDeInscricaoDoFavorecido.ToString("0");
                l += d.SegmentoB.InscricaoDoFavorecido.PadLeft(14, '0');
                l += d.SegmentoB.EnderecoDoFavorecido.Truncate(30).PadRight(30);
                l += d.SegmentoB.NumeroDoLocal.ToString("00000");
                l += d.SegmentoB.ComplementoDoEndereco.Truncate(15).PadRight(15);
                l += d.SegmentoB.Bairro.Truncate(15).PadRight(15);
                l += d.SegmentoB.NomeDaCidade.PadRight(20);
                l += d.SegmentoB.Cep.ToString("00000000");
                l += d.SegmentoB.SiglaDoEstado;
                l += d.SegmentoB.DataDeVencimento.ToString("ddMMyyyy");
                l += decimalParaInteiro(d.SegmentoB.ValorDoDocumento).ToString("000000000000000");
                l += decimalParaInteiro(d.SegmentoB.ValorDoAbatimento).ToString("000000000000000");
                l += decimalParaInteiro(d.SegmentoB.ValorDoDesconto).ToString("000000000000000");
                l += decimalParaInteiro(d.SegmentoB.ValorDaMora).ToString("000000000000000");
                l += decimalParaInteiro(d.SegmentoB.ValorDaMulta).ToString("000000000000000");
                l += d.SegmentoB.CodigoDoDocumentoDoFavorecido.PadRight(15);
                // Segment B repeats the notice flag read from segment A.
                l += d.SegmentoA.AvisoAoFavorecido.ToString("0");
                l += new string('0', 6); //Ocorrencias
                l += new string(' ', 8); //NS
                this.builder.AppendLine(l);
            }

            l = string.Empty;
            l += lote.Rodape.CodigoDoBanco.ToString("000");
            l += lote.Rodape.CodigoDoLote.ToString("0000");
            l += lote.Rodape.TipoDeRegistro.ToString("0");
            l += new string(' ', 9);
            // The count and the total come from the DTO unchanged, so they must match the records
            // written above for the lot to add up.
            l += lote.Rodape.QuantidadeDeRegistros.ToString("000000");
            l += decimalParaInteiro(lote.Rodape.ValorDosPagamentos).ToString("000000000000000000");
            l += new string('0', 18); //ValoresNaoPagos
            l += new string('0', 6); //QuantidadeDeSIPD
            l += new string(' ', 165); //NS
            l += new string(' ', 10); //Ocorrencias

            this.builder.AppendLine(l);
        }

        private void serializaTitulos(RemessaDePagamentosDTO.LoteDeTitulos lote)
        {
            var l = string.Empty;

            l += lote.Cabecalho.CodigoDoBanco.ToString("000");
            l += lote.Cabecalho.CodigoDoLote.ToString("0000");
            l += lote.Cabecalho.TipoDeRegistro.ToString("0");
            l += "C";
            l += lote.Cabecalho.TipoDePagamento.ToString("00");
            l += lote.Cabecalho.FormaDePagamento.ToString("00");
            // The título lot header repeats the deposit lot header's fields apart from the layout
            // code and the closing blanks.
            l += "040"; //Layout
            l += new string(' ', 1);
            l += lote.Cabecalho.TipoDeInscricaoDaEmpresa.ToString("0");
            l += lote.Cabecalho.InscricaoDaEmpresa.PadLeft(14, '0');
            l += lote.Cabecalho.CodigoDoConvenio.PadRight(20);
            l += lote.Cabecalho.CodigoDaAgencia.ToString("00000");
            l += lote.Cabecalho.DigitoVerificadorDaAgencia;
            l += lote.Cabecalho.NumeroDaContaCorrente.ToString("000000000000");
            l += lote.Cabecalho.DigitoVerificadorDaConta;
            l += lote.Cabecalho.DigitoVerificadorDaAgenciaConta;
            l += lote.Cabecalho.NomeDaEmpresa.PadRight(30);
            // The message columns are left blank here. The BB serializer fills them with purpose
            // and history.
            l += new string(' ', 40);//Mensagem
            l += lote.Cabecalho.EnderecoDaEmpresa.PadRight(30);
            l += lote.Cabecalho.NumeroDoLocal.ToString("00000");
            l += lote.Cabecalho.ComplementoDoEndereco.PadRight(15);
            l += lote.Cabecalho.NomeDaCidade.PadRight(20);
            l += lote.Cabecalho.Cep.ToString("00000000");
            l += lote.Cabecalho.SiglaDoEstado;
            l += new string(' ', 8);
            l += new string('0', 10); //Ocorrencias

            this.builder.AppendLine(l);

            // Each título writes a single record, and no second record follows it in this layout.
            foreach (var t in lote.TitulosEmCobranca)
            {
                l = string.Empty;
                l += t.CodigoDoBanco.ToString("000");
                l += t.CodigoDoLote.ToString("0000");
                l += t.TipoDeRegistro.ToString("0");
                // The record number comes from the DTO instead of a local counter, so the caller
                // sets the sequence inside the lot.
                l += t.NumeroDoRegistro.ToString("00000");
                l += t.Segmento;
                l += t.TipoDeMovimento.ToString("0");
                l += t.CodigoDaInstrucao.ToString("00");
                // The barcode is appended unpadded. The surrounding widths leave 44 columns for
                // it.
                l += t.CodigoDeBarras;
                l += t.NomeDoFavorecido.Truncate(30).PadRight(30);
                l += t.DataDeVencimento.ToString("ddMMyyyy");
                l += decimalParaInteiro(t.ValorNominalDoTitulo).ToString("000000000000000");
                l += decimalParaInteiro(t.ValorDosDescontos).ToString("000000000000000");
                l += decimalParaInteiro(t.ValorDosAcrescimos).ToString("000000000000000");
                l += t.DataDePagamento.ToString("ddMMyyyy");
                l += decimalParaInteiro(t.ValorDoPagamento).ToString("000000000000000");
                l += new string('0', 15);//QuantidadeDeMoeda
                l += t.SeuNumero.PadRight(20);
                l += new string(' ', 20); //NS
                l += t.CodigoDaMoeda.ToString("00");
                l += new string(' ', 6); //NS
                l += new string(' ', 10); //Ocorrencias

                this.builder.AppendLine(l);
            }

            l = string.Empty;
            l += lote.Rodape.CodigoDoBanco.ToString("000");
            l += lote.Rodape.CodigoDoLote.ToString("0000");
            l += lote.Rodape.TipoDeRegistro.ToString("0");
            l += new string(' ', 9);
            l += lote.Rodape.QuantidadeDeRegistros.ToString("000000");
            // This 18-digit total is in cents, the same conversion used for each título amount.
            l += decimalParaInteiro(lote.Rodape.ValorDosPagamentos).ToString("000000000000000000");
            l += new string('0', 18); //ValoresNaoPagos
            l += new string('0', 6); //QuantidadeDeSIPD
            l += new string(' ', 165); //NS
            l += new string(' ', 10); //Ocorrencias

            this.builder.AppendLine(l);
        }

        private void serializaRodapeDeArquivo()
        {
            var l = string.Empty;
            l += remessa.Rodape.CodigoDoBanco.ToString("000");
            l += remessa.Rodape.CodigoDoLote.ToString("0000");
            l += remessa.Rodape.TipoDeRegistro.ToString("0");
            l += new string(' ', 9);
            l += remessa.Rodape.QuantidadeDeLotes.ToString("000000");
            l += remessa.Rodape.QuantidadeDeRegistros.ToString("000000");
            l += remessa.Rodape.QuantidadeDeContasParaConciliacao.ToString("000000");
            // 205 blanks complete the 240-character footer. The footer is appended without a line
            // break, which Serializa adds afterwards.
            l += new string(' ', 205);

            this.builder.Append(l);
        }
    }
}
