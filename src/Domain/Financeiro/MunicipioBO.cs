/*
 * Holds a municipality's name, codes and the state it belongs to, raising a change notification
 * from each setter only when the value differs. The state object is loaded lazily from the
 * repository by IdEstado and cached; setting a different IdEstado drops the cache and notifies
 * both Estado and IdEstado.
 */
using DataTransfer.DTO;
using Domain.interfaces;
using System;

namespace Domain.Financeiro
{
  public class MunicipioBO : BasicBO
  {
    private int idEstado;
    UnidadeDaFederacaoBO estado;
    private string nome;
    public string Nome
    {
      get => this.nome;
      set
      {
        if(!string.Equals(this.nome, value))
        {
          this.nome = value;
          this.OnPropertyChanged(CamposMunicipio.Nome);
        }
      }
    }

    private string codigoIBGE;
    public string CodigoIBGE
    {
      get => this.codigoIBGE;
      set
      {
        if (!string.Equals(this.codigoIBGE,value))
        {
          this.codigoIBGE = value;
          this.OnPropertyChanged(CamposMunicipio.CodigoIBGE);
        }
      }
    }

    private string codigoTom;
    public string CodigoTom
    {
      get => this.codigoTom;
      set
      {
        if (!string.Equals(this.codigoTom,value))
        {
          this.codigoTom = value;
          this.OnPropertyChanged(CamposMunicipio.CodigoTom);
        }
      }
    }

    public int IdEstado
    {
      get => this.idEstado;
      set
      {
        if (this.idEstado!=value)
        {
          this.idEstado = value;
          this.estado = null;
          this.OnPropertyChanged(CamposMunicipio.Estado);
          this.OnPropertyChanged(CamposMunicipio.IdEstado);
        }
      }
    }

    /// <summary>
    /// Looks the state up on the first read after a change and throws if the repository has no such
    /// Id; the loaded state inherits this object's repository when it has none of its own.
    /// </summary>
    public UnidadeDaFederacaoBO Estado
    {
      get
      {
        if (this.estado != null)
          return this.estado;

        this.estado = this.repositorio.UnidadesDaFederacao.ConsultaUnidade(this.idEstado);
        if (this.estado == null)
          throw new Exception($"Estado {this.idEstado} não encontrado!");

        this.estado.Repositorio = this.estado.Repositorio ?? this.repositorio;
        return this.estado;
      }
    }
  }
}
