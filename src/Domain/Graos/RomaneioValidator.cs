/*
 * Checks a new romaneio's origin and destination document numbers against already-saved romaneios.
 * It gathers every conflict it finds into one message and throws it as a single exception, so the
 * caller sees all duplicates at once. When no conflict is found it returns normally.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DataTransfer.DTO;

namespace Domain.Graos
{
    public class RomaneioValidator
    {
        /// <summary>
        /// Each check runs on its own, so several conflicts each add a line. Null or zero romaneio
        /// numbers and null or empty invoice numbers are skipped. A null IdCliente or
        /// IdLocalDestino skips the check that depends on it.
        /// </summary>
        public void VerificaDuplicidades(DocumentosDeRomaneioDTO documentosDeRomaneio, List<RomaneioBO> romaneios)
        { 
            var msgErro = new StringBuilder();

            // With no existing romaneios there is nothing to compare against, so the method
            // returns without error.
            if (!romaneios.Any())
            {
                return;
            }

            if (documentosDeRomaneio.NumeroRomaneioOrigem != null
                && documentosDeRomaneio.NumeroRomaneioOrigem != 0)
            {
                // Only the first match is used. Its crop year, safra and stock item fill the
                // message. This match is limited only by state registration, not by crop year.
                var romaneioExistente = romaneios.Where(romaneio =>
                {
                    return romaneio.InscricaoEstadual == documentosDeRomaneio.InscricaoEstadual && romaneio.NumeroRomaneioOrigem == documentosDeRomaneio.NumeroRomaneioOrigem;
                }
                ).FirstOrDefault();

                if(romaneioExistente != null)
                {
                    msgErro.AppendLine(string.Format("Romaneio {0} já lançado em {1} - {2} - {3}!", documentosDeRomaneio.NumeroRomaneioOrigem, romaneioExistente.AnoAgricola.AnoFormatado, romaneioExistente.Safra, romaneioExistente.ItemDeEstoque.Nome));
                }
            }


            // Unlike the origin romaneio check, an origin invoice counts as a duplicate only
            // within the same IdAnoAgricola. Reusing the number in another crop year passes.
            if (!string.IsNullOrEmpty(documentosDeRomaneio.NumeroNotaFiscalOrigem) && romaneios.Any(r => r.InscricaoEstadual == documentosDeRomaneio.InscricaoEstadual && r.NumeroNotaFiscalOrigem == documentosDeRomaneio.NumeroNotaFiscalOrigem && r.IdAnoAgricola == documentosDeRomaneio.IdAnoAgricola))
            {
                msgErro.AppendLine("Nota Fiscal " + documentosDeRomaneio.NumeroNotaFiscalOrigem + " já lançada!");
            }

            if (documentosDeRomaneio.NumeroRomaneioDestino != null
               && documentosDeRomaneio.NumeroRomaneioDestino != 0)
            {
                
                // The destination number is checked per client here, and per destination place
                // further down. A record that matches both adds the same message twice.
                if (documentosDeRomaneio.IdCliente != null && romaneios.Any(r => r.IdCliente == documentosDeRomaneio.IdCliente && r.NumeroRomaneioDestino == documentosDeRomaneio.NumeroRomaneioDestino))
                {
                    msgErro.AppendLine(string.Format("Romaneio {0} já lançado!", documentosDeRomaneio.NumeroRomaneioDestino));
                }

            }

            if (!string.IsNullOrEmpty(documentosDeRomaneio.NumeroNotaFiscalDestino))
            {
                    if (documentosDeRomaneio.IdCliente != null && romaneios.Any(r => r.IdCliente == documentosDeRomaneio.IdCliente && r.NumeroNotaFiscalDestino == documentosDeRomaneio.NumeroNotaFiscalDestino))
                    {
                        msgErro.AppendLine("Nota Fiscal " + documentosDeRomaneio.NumeroNotaFiscalDestino + " já lançada!");
                    }
            }

            if (documentosDeRomaneio.NumeroRomaneioDestino != null
                && documentosDeRomaneio.NumeroRomaneioDestino != 0)
            {

                if (documentosDeRomaneio.IdLocalDestino != null && romaneios.Any(r => r.IdLocalDestino == documentosDeRomaneio.IdLocalDestino && r.NumeroRomaneioDestino == documentosDeRomaneio.NumeroRomaneioDestino))
                {
                    msgErro.AppendLine(string.Format("Romaneio {0} já lançado!" ,documentosDeRomaneio.NumeroRomaneioDestino));
                }

            }

            if (!string.IsNullOrEmpty(documentosDeRomaneio.NumeroNotaFiscalDestino))
            {

                if (documentosDeRomaneio.IdLocalDestino != null && romaneios.Any(r => r.IdLocalDestino == documentosDeRomaneio.IdLocalDestino && r.NumeroNotaFiscalDestino == documentosDeRomaneio.NumeroNotaFiscalDestino))
                {
                    msgErro.AppendLine("Nota Fiscal " + documentosDeRomaneio.NumeroNotaFiscalDestino + " já lançada!");
                }
            }

            // Throwing only at the end keeps the earlier checks from stopping early, so every
            // conflict found is listed.
            if (msgErro.Length > 0)
            {
                throw new Exception(msgErro.ToString());
            }
        }
    }
}
