/*
 * Builds a SequenciaDeChequesBO from its DTO by copying the account, date and range, then creating
 * one cheque per number, attached through AdicionaCheque and marked as not issued. It does not
 * call Valida.
 */
using DataTransfer.DTO;

namespace Domain.Financeiro
{
    public class SequenciaDeChequesFactory
    {
        public SequenciaDeChequesBO CriaSequencia(SequenciaDeChequesDTO sequenciaDTO)
        {
            SequenciaDeChequesBO sequencia = new SequenciaDeChequesBO();
            sequencia.DataDeRegistro = sequenciaDTO.DataDeRegistro;
            sequencia.IdContaCorrente = sequenciaDTO.IdContaCorrente;
            sequencia.NumeroInicial = sequenciaDTO.NumeroInicial;
            sequencia.NumeroFinal = sequenciaDTO.NumeroFinal;
            // Inclusive: the range 10..12 gives three cheques, and an inverted range gives none.
            for (int i = sequencia.NumeroInicial; i <= sequencia.NumeroFinal; i++)
            {
                ChequeBO cheque = new ChequeBO();
                sequencia.AdicionaCheque(cheque);
                cheque.IdSequencia = sequencia.Id;
                cheque.Numero = i;
                cheque.Situacao = "Não emitido";
            }
            return sequencia;
        }
    }
}
