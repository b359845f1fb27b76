/*
 * Lists GrauDeContaContabilDTO rows, reads the highest grau as an int, and deletes one grau.
 */
using DataTransfer.DTO;
using System.Collections.Generic;

namespace Domain.interfaces
{
  public interface IGrauDeContaContabilRepository
  {
    List<GrauDeContaContabilDTO> ListaGraus();

    int ConsultaMaiorGrau();

    void ExcluiGrau(int idGrau);
  }
}
