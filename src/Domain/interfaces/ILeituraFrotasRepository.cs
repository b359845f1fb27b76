/*
 * Contract to include a LeituraFrotasBO and to update or delete collections of ExcecaoFrotasProxy,
 * which is a DataTransfer.Proxy type rather than a BO.
 */
using DataTransfer.Proxy;
using Domain.Frotas;
using System.Collections.Generic;

namespace Domain.interfaces
{
    public interface ILeituraFrotasRepository
    {
        void Inclui(LeituraFrotasBO leitura);
        void AtualizaExcecoes(IEnumerable<ExcecaoFrotasProxy> excecoes);
        void ExcluiExcecoes(IEnumerable<ExcecaoFrotasProxy> excecoes);
    }
}
