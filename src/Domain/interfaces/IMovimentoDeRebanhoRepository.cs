/*
 * Contract for MovimentoDeRebanhoBO records. It covers lookup, single and bulk save, deletion by
 * pesagem/vacinacao id or by an id set, and linking or unlinking notas.
 */
using Domain.Pecuaria;
using System.Collections.Generic;

namespace Domain.interfaces
{
    public interface IMovimentoDeRebanhoRepository
    {
        MovimentoDeRebanhoBO Consulta(int idMovimento);
        void Salva(MovimentoDeRebanhoBO movimento);
        void Salva(IEnumerable<MovimentoDeRebanhoBO> movimentos);

        void ExcluiMovimentosRelacionadosAPesagemVacinacao(int idPesagemVacinacao);
        void ExcluiMovimentos(IEnumerable<int> idsMovimentos);

        /// <summary>
        /// The link methods take one nota id each, while the unlink methods take only the movement
        /// id.
        /// </summary>
        void VinculaNotaDeFornecedor(int idMovimento, int idNota);
        void VinculaNotaDeSaida(int idMovimento, int idNota);
        void DesvinculaNotasDeFornecedores(int idMovimento);
        void DesvinculaNotasDeSaida(int idMovimento);
    }
}
