/*
 * Holds a supplier id, an active flag, a CPF and a name; each setter returns early when the new
 * value equals the stored one and only otherwise stores it and calls ln with the property name,
 * and Atualiza copies a CondutorDTO through those setters.
 */
namespace Domain.Vendas
{
   using DataTransfer.DTO;
   using System;

   public class CondutorBO : BasicBO
   {
      private int? idFornecedor;
      private bool isAtivo;
      private string cpf;
      private string nome;

      public int? IdFornecedor
      {
         get => idFornecedor;
         set { if (int.Equals(idFornecedor, value)) return; idFornecedor = value; ln("IdFornecedor"); }
      }

      public bool IsAtivo
      {
         get => isAtivo;
         set { if (isAtivo == value) return; isAtivo = value; ln("IsAtivo"); }
      }

      public string Cpf
      {
         get => cpf;
         // Ordinal comparison, so a change of letter case alone counts as a new value and reaches
         // ln.
         set { if (string.Equals(cpf, value, StringComparison.Ordinal)) return; cpf = value; ln("Cpf"); }
      }

      public string Nome
      {
         get => nome;
         set { if (string.Equals(nome, value, StringComparison.Ordinal)) return; nome = value; ln("Nome"); }
      }

      public void Atualiza(CondutorDTO condutorDTO)
      {
         // Each assignment goes through its setter, so only fields that differ from the DTO call
         // ln.
         this.IdFornecedor = condutorDTO.IdFornecedor;
         this.IsAtivo = condutorDTO.IsAtivo;
         this.Cpf = condutorDTO.Cpf;
         this.Nome = condutorDTO.Nome;

         this.TimeStamp = condutorDTO.TimeStamp;
      }
   }
}
