/*
 * Holds a vehicle's registration, owner and capacity data, with setters that return early on an
 * unchanged value and otherwise store it and call ln with the property name. The owner object is
 * loaded lazily from the repository by IdProprietario and cached, and the cache is cleared
 * whenever IdProprietario changes. Atualiza copies a VeiculoDTO through the setters, so only
 * differing fields call ln.
 */
namespace Domain.Vendas
{
   using DataTransfer.DTO;
   using System;

   public class VeiculoBO : BasicBO
   {
      private int? idProprietario;
      private int idUnidadeDaFederacao;
      private bool isVeiculoDeTracao;
      private bool isAtivo;
      private string placa;
      private string renavam;
      private int tara;
      private int? capacidadeKg;
      private int? capacidadeM3;
      private string tipoDeRodado;
      private string tipoDeCarroceria;

      private ProprietarioDeVeiculoBO proprietario;

      public int? IdProprietario
      {
         get => idProprietario;
         // Besides its own name, ln also receives "Proprietario", and the cached owner is dropped
         // so the next read of Proprietario fetches the new id.
         set { if (int.Equals(idProprietario, value)) return; idProprietario = value; ln("Proprietario"); ln("IdProprietario"); proprietario = null; }
      }

      public int IdUnidadeDaFederacao
      {
         get => idUnidadeDaFederacao;
         set { if (idUnidadeDaFederacao == value) return; idUnidadeDaFederacao = value; ln("IdUnidadeDaFederacao"); }
      }

      public bool IsVeiculoDeTracao
      {
         get => isVeiculoDeTracao;
         set { if (isVeiculoDeTracao == value) return; isVeiculoDeTracao = value; ln("IsVeiculoDeTracao"); }
      }

      public bool IsAtivo
      {
         get => isAtivo;
         set { if (isAtivo == value) return; isAtivo = value; ln("IsAtivo"); }
      }

      public string Placa
      {
         get => placa;
         set { if (string.Equals(placa, value, StringComparison.Ordinal)) return; placa = value; ln("Placa"); }
      }

      public string Renavam
      {
         get => renavam;
         set { if (string.Equals(renavam, value, StringComparison.Ordinal)) return; renavam = value; ln("Renavam"); }
      }

      public int Tara
      {
         get => tara;
         set { if (tara == value) return; tara = value; ln("Tara"); }
      }

      public int? CapacidadeKg
      {
         get => capacidadeKg;
         // int.Equals on two int? values compares them as objects, so null to null counts as
         // unchanged and null to 0 counts as a change.
         set { if (int.Equals(capacidadeKg, value)) return; capacidadeKg = value; ln("CapacidadeKg"); }
      }

      public int? CapacidadeM3
      {
         get => capacidadeM3;
         set { if (int.Equals(capacidadeM3, value)) return; capacidadeM3 = value; ln("CapacidadeM3"); }
      }

      public string TipoDeRodado
      {
         get => tipoDeRodado;
         set { if (string.Equals(tipoDeRodado, value, StringComparison.Ordinal)) return; tipoDeRodado = value; ln("TipoDeRodado"); }
      }

      public string TipoDeCarroceria
      {
         get => tipoDeCarroceria;
         set { if (string.Equals(tipoDeCarroceria, value, StringComparison.Ordinal)) return; tipoDeCarroceria = value; ln("TipoDeCarroceria"); }
      }

      /// <summary>
      /// Returns null when IdProprietario is null, and otherwise the cached owner or a fresh
      /// repository lookup.
      /// </summary>
      public ProprietarioDeVeiculoBO Proprietario
      {
         get
         {
            if (this.proprietario != null) return this.proprietario;

            if (!idProprietario.HasValue) return null;

            this.proprietario = this.repositorio.ProprietariosDeVeiculos.ConsultaProprietario(this.idProprietario.Value);

            // An owner id that finds no record throws instead of returning null, so a non-null id
            // always yields an owner or an exception.
            if (proprietario == null)
            {
               throw new Exception("Proprietário não encontrado!");
            }

            // Keeps the owner's own repository when it has one and only otherwise hands it this
            // vehicle's repository.
            proprietario.Repositorio = proprietario.Repositorio ?? repositorio;

            return this.proprietario;
         }
      }

      public void Atualiza(VeiculoDTO veiculoDTO)
      {
         // Setting IdProprietario first clears the cached owner when the id differs, so a later
         // read of Proprietario reflects the DTO.
         this.IdProprietario = veiculoDTO.IdProprietario;
         this.IdUnidadeDaFederacao = veiculoDTO.IdUnidadeDaFederacao;
         this.IsVeiculoDeTracao = veiculoDTO.IsVeiculoDeTracao;
         this.IsAtivo = veiculoDTO.IsAtivo;
         this.Placa = veiculoDTO.Placa;
         this.Renavam = veiculoDTO.Renavam;
         this.Tara = veiculoDTO.Tara;
         this.CapacidadeKg = veiculoDTO.CapacidadeKg;
         this.CapacidadeM3 = veiculoDTO.CapacidadeM3;
         this.TipoDeRodado = veiculoDTO.TipoDeRodado;
         this.TipoDeCarroceria = veiculoDTO.TipoDeCarroceria;

         this.TimeStamp = veiculoDTO.TimeStamp;
      }
   }
}
