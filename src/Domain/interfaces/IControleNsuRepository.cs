/*
 * Contract to fetch a ControleNsuBO by a recipient CNPJ/CPF string and to save one.
 */
using Domain.Compras;

namespace Domain.interfaces
{
  public interface IControleNsuRepository
  {
    ControleNsuBO ConsultaControleNsu(string cnpjCpfDestinatario);

    void SalvaControleNsu(ControleNsuBO controle);
  }
}
