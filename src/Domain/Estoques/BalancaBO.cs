/*
 * Holds one Balanca record: company id, name, prefix, an active flag, serial and network
 * connection settings, a read pattern, a block marker made of a user id and a time, an auxiliary
 * Balanca id, a correction coefficient, a ticket layout, and two child lists of authorized users
 * and farms. Each setter returns early when the new value equals the current one and otherwise
 * stores it and calls ln with the matching jr member. Atualiza copies a BalancaDTO through those
 * setters and then rebuilds both child lists. Children subscribe to this object's PropertyChanged
 * so that changes named Id or Repositorio reach them. UsuarioBloqueador is loaded on demand and
 * cached until IdUsuarioBloqueador changes.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Collections.Generic;
using System.Collections;
using System.Xml.Serialization;
using Domain;
using Domain.Administracao;

namespace Domain.Estoques
{
  public class BalancaBO : BasicBO
  {
    /// <summary>
    /// The cached user in usuarioBloqueador must belong to this id, which is why the id setter
    /// clears the cache.
    /// </summary>
    private Nullable<int> idUsuarioBloqueador;
    private UsuarioBO usuarioBloqueador;

    /// <summary>
    /// Adding to these lists directly skips setting IdBalanca and Repositorio and skips the event
    /// subscription; go through the Adiciona methods instead.
    /// </summary>
    public List<UsuarioAutorizadoBO> UsuariosAutorizados { get; } = new List<UsuarioAutorizadoBO>();
    public List<FazendaAutorizadaBO> FazendasAutorizadas { get; } = new List<FazendaAutorizadaBO>();

    public int IdEmpresa
    {
      get { return idEmpresa; }
      set
      {
        // The early return means ln runs only on a real change: setting IdEmpresa to 5 twice calls
        // ln once.
        if (idEmpresa == value) return;
        idEmpresa = value;
        ln(jr.IdEmpresa);
      }
    }

    public String Nome
    {
      get { return nome; }
      set
      {
        // Static string.Equals compares ordinally and treats two nulls as equal, so null to null
        // is ignored but null to empty string counts as a change.
        if (string.Equals(nome, value)) return;
        nome = value;
        ln(jr.Nome);
      }
    }

    public String Prefixo
    {
      get { return prefixo; }
      set
      {
        if (string.Equals(prefixo, value)) return;
        prefixo = value;
        ln(jr.Prefixo);
      }
    }

    public Boolean Ativa
    {
      get { return ativa; }
      set
      {
        if (ativa == value) return;
        ativa = value;
        ln(jr.Ativa);
      }
    }

    public String Porta
    {
      get { return porta; }
      set
      {
        if (string.Equals(porta, value)) return;
        porta = value;
        ln(jr.Porta);
      }
    }

    public String TaxaDeTransmissao
    {
      get { return taxaDeTransmissao; }
      set
      {
        if (string.Equals(taxaDeTransmissao, value)) return;
        taxaDeTransmissao = value;
        ln(jr.TaxaDeTransmissao);
      }
    }

    public String BitsDeDados
    {
      get { return bitsDeDados; }
      set
      {
        if (string.Equals(bitsDeDados, value)) return;
        bitsDeDados = value;
        ln(jr.BitsDeDados);
      }
    }

    public String Paridade
    {
      get { return paridade; }
      set
      {
        if (string.Equals(paridade, value)) return;
        paridade = value;
        ln(jr.Paridade);
      }
    }

    public String BitsDeParada
    {
      get { return bitsDeParada; }
      set
      {
        if (string.Equals(bitsDeParada, value)) return;
        bitsDeParada = value;
        ln(jr.BitsDeParada);
      }
    }

    public String ControleDeFluxo
    {
      get { return controleDeFluxo; }
      set
      {
        if (string.Equals(controleDeFluxo, value)) return;
        controleDeFluxo = value;
        ln(jr.ControleDeFluxo);
      }
    }

    public String Comunicacao
    {
      get { return comunicacao; }
      set
      {
        if (string.Equals(comunicacao, value)) return;
        comunicacao = value;
        ln(jr.Comunicacao);
      }
    }

    public String EnderecoIP
    {
      get { return enderecoIP; }
      set
      {
        if (string.Equals(enderecoIP, value)) return;
        enderecoIP = value;
        ln(jr.EnderecoIP);
      }
    }

    public Nullable<int> NumeroDaPorta
    {
      get { return numeroDaPorta; }
      set
      {
        // Nullable.Equals treats two nulls as equal, while null and 0 differ, so clearing a port
        // of 0 to null still calls ln.
        if (Nullable.Equals(numeroDaPorta, value)) return;
        numeroDaPorta = value;
        ln(jr.NumeroDaPorta);
      }
    }

    public String PadraoDeLeitura
    {
      get { return padraoDeLeitura; }
      set
      {
        if (string.Equals(padraoDeLeitura, value)) return;
        padraoDeLeitura = value;
        ln(jr.PadraoDeLeitura);
      }
    }

    public Nullable<int> IdUsuarioBloqueador
    {
      get { return idUsuarioBloqueador; }
      set
      {
        if (Nullable.Equals(idUsuarioBloqueador, value)) return;
        idUsuarioBloqueador = value;
        // Clearing the cached user makes the next UsuarioBloqueador read load the user for the new
        // id instead of returning the old one.
        usuarioBloqueador = null;
        // ln runs for the derived UsuarioBloqueador as well as for the id itself, since both
        // change together.
        ln(jr.UsuarioBloqueador);
        ln(jr.IdUsuarioBloqueador);
      }
    }

    public Nullable<DateTime> DataEHoraDoBloqueio
    {
      get { return dataEHoraDoBloqueio; }
      set
      {
        if (Nullable.Equals(dataEHoraDoBloqueio, value)) return;
        dataEHoraDoBloqueio = value;
        ln(jr.DataEHoraDoBloqueio);
      }
    }

    public Nullable<int> IdBalancaAuxiliar
    {
      get { return idBalancaAuxiliar; }
      set
      {
        if (Nullable.Equals(idBalancaAuxiliar, value)) return;
        idBalancaAuxiliar = value;
        ln(jr.IdBalancaAuxiliar);
      }
    }

    public Int32 CoeficienteDeCorrecao
    {
      get { return coeficienteDeCorrecao; }
      set
      {
        if (coeficienteDeCorrecao == value) return;
        coeficienteDeCorrecao = value;
        ln(jr.CoeficienteDeCorrecao);
      }
    }

    public String LayoutTicket
    {
      get { return layoutTicket; }
      set
      {
        if (string.Equals(layoutTicket, value)) return;
        layoutTicket = value;
        ln(jr.LayoutTicket);
      }
    }

    public UsuarioBO UsuarioBloqueador
    {
      get
      {
        // Returns the cached user when present; a repository query happens only on the first read
        // after the id was set.
        if (usuarioBloqueador != null)
          return usuarioBloqueador;
        else
        {
          // With no blocking user id, null is returned without a query, which also keeps the int
          // cast below from seeing null.
          if (idUsuarioBloqueador == null)
            return null;

          usuarioBloqueador = repositorio.Usuarios.Consulta((int)idUsuarioBloqueador);
          // The loaded user gets this object's repositorio so it can make its own lookups.
          usuarioBloqueador.Repositorio = repositorio;
          return usuarioBloqueador;
        }
      }
    }

    /// <summary>
    /// Order of steps: add to the list, stamp the current Id, share repositorio, then subscribe so
    /// later Id or Repositorio changes keep the child in step. Passing the same object twice puts
    /// it in the list twice and subscribes it twice.
    /// </summary>
    public void AdicionaUsuarioAutorizado(UsuarioAutorizadoBO usuarioAutorizado)
    {
      UsuariosAutorizados.Add(usuarioAutorizado);
      usuarioAutorizado.IdBalanca = Id;
      usuarioAutorizado.Repositorio = repositorio;
      PropertyChanged += usuarioAutorizado.BalancaChanged;
    }

    public void AdicionaUsuariosAutorizados(IEnumerable<UsuarioAutorizadoBO> usuariosAutorizados)
    {
      foreach (UsuarioAutorizadoBO usuarioAutorizado in usuariosAutorizados)
        AdicionaUsuarioAutorizado(usuarioAutorizado);
    }

    /// <summary>
    /// List.Remove returns false when the item is absent, and removing a handler that was never
    /// added does nothing; any exception, for example from a null argument, is swallowed, so this
    /// never reports failure.
    /// </summary>
    public void RemoveUsuarioAutorizado(UsuarioAutorizadoBO usuarioAutorizado)
    {
      try
      {
        UsuariosAutorizados.Remove(usuarioAutorizado);
        PropertyChanged -= usuarioAutorizado.BalancaChanged;
      }
      catch
      {
      }
    }

    /// <summary>
    /// Callers must not pass UsuariosAutorizados itself, because removing while enumerating the
    /// same list throws; Atualiza passes a ToList copy.
    /// </summary>
    public void RemoveUsuariosAutorizados(IEnumerable<UsuarioAutorizadoBO> usuariosAutorizados)
    {
      foreach (UsuarioAutorizadoBO usuarioAutorizado in usuariosAutorizados)
        RemoveUsuarioAutorizado(usuarioAutorizado);
    }

    public void AdicionaFazendaAutorizada(FazendaAutorizadaBO fazendaAutorizada)
    {
      FazendasAutorizadas.Add(fazendaAutorizada);
      fazendaAutorizada.IdBalanca = Id;
      fazendaAutorizada.Repositorio = repositorio;
      PropertyChanged += fazendaAutorizada.BalancaChanged;
    }

    public void AdicionaFazendasAutorizadas(IEnumerable<FazendaAutorizadaBO> fazendasAutorizadas)
    {
      foreach (FazendaAutorizadaBO fazendaAutorizada in fazendasAutorizadas)
        AdicionaFazendaAutorizada(fazendaAutorizada);
    }

    public void RemoveFazendaAutorizada(FazendaAutorizadaBO fazendaAutorizada)
    {
      try
      {
        FazendasAutorizadas.Remove(fazendaAutorizada);
        PropertyChanged -= fazendaAutorizada.BalancaChanged;
      }
      catch
      {
      }
    }

    public void RemoveFazendasAutorizadas(IEnumerable<FazendaAutorizadaBO> fazendasAutorizadas)
    {
      foreach (FazendaAutorizadaBO fazendaAutorizada in fazendasAutorizadas)
        RemoveFazendaAutorizada(fazendaAutorizada);
    }

    private Int32 idEmpresa;
    private String nome;
    private String prefixo;
    private Boolean ativa;
    private String porta;
    private String taxaDeTransmissao;
    private String bitsDeDados;
    private String paridade;
    private String bitsDeParada;
    private String controleDeFluxo;
    private String comunicacao;
    private String enderecoIP;
    private Nullable<int> numeroDaPorta;
    private String padraoDeLeitura;
    private Nullable<DateTime> dataEHoraDoBloqueio;
    private Nullable<int> idBalancaAuxiliar;
    private Int32 coeficienteDeCorrecao;
    private String layoutTicket;

    /// <summary>
    /// Scalar values go through the setters, so only fields that differ from the DTO call ln. The
    /// child lists are replaced, not merged: with IdsUsuariosAutorizados of [3, 7], every current
    /// UsuarioAutorizadoBO is unsubscribed and removed, and two new ones are created with IdBalanca
    /// equal to Id and IdUsuario 3 and 7, even if objects for 3 or 7 were already present.
    /// </summary>
    public void Atualiza(DataTransfer.DTO.BalancaDTO balancaDTO)
    {
      Ativa = balancaDTO.Ativa;
      BitsDeDados = balancaDTO.BitsDeDados;
      BitsDeParada = balancaDTO.BitsDeParada;
      CoeficienteDeCorrecao = balancaDTO.CoeficienteDeCorrecao;
      Comunicacao = balancaDTO.Comunicacao;
      ControleDeFluxo = balancaDTO.ControleDeFluxo;
      DataEHoraDoBloqueio = balancaDTO.DataEHoraDoBloqueio;
      EnderecoIP = balancaDTO.EnderecoIP;
      IdBalancaAuxiliar = balancaDTO.IdBalancaAuxiliar;
      IdEmpresa = balancaDTO.IdEmpresa;
      // The blocking user cache is cleared only when the DTO id differs from the current one.
      IdUsuarioBloqueador = balancaDTO.IdUsuarioBloqueador;
      LayoutTicket = balancaDTO.LayoutTicket;
      Nome = balancaDTO.Nome;
      NumeroDaPorta = balancaDTO.NumeroDaPorta;
      PadraoDeLeitura = balancaDTO.PadraoDeLeitura;
      Paridade = balancaDTO.Paridade;
      Porta = balancaDTO.Porta;
      Prefixo = balancaDTO.Prefixo;
      TaxaDeTransmissao = balancaDTO.TaxaDeTransmissao;
      TimeStamp = balancaDTO.TimeStamp;

      // The ToList copy lets RemoveUsuariosAutorizados enumerate a snapshot while it removes items
      // from the live list.
      RemoveUsuariosAutorizados(UsuariosAutorizados.ToList());
      foreach (int idUsuario in balancaDTO.IdsUsuariosAutorizados)
      {
        // IdBalanca is set here and again in AdicionaUsuarioAutorizado; the second assignment has
        // the same value and returns early.
        UsuarioAutorizadoBO usuarioAutorizado = new UsuarioAutorizadoBO { IdBalanca = Id, IdUsuario = idUsuario };
        AdicionaUsuarioAutorizado(usuarioAutorizado);
      }

      // Same snapshot-then-rebuild pattern as the user list, driven by IdsFazendasAutorizadas.
      RemoveFazendasAutorizadas(FazendasAutorizadas.ToList());
      foreach (int idFazenda in balancaDTO.IdsFazendasAutorizadas)
      {
        FazendaAutorizadaBO fazendaAutorizada = new FazendaAutorizadaBO { IdBalanca = Id, IdFazenda = idFazenda };
        AdicionaFazendaAutorizada(fazendaAutorizada);
      }
    }

    /// <summary>
    /// Link row between a Balanca and a user, identified by the IdBalanca and IdUsuario pair.
    /// </summary>
    public class UsuarioAutorizadoBO : BasicBO
    {
      private Int32 idBalanca;
      private Int32 idUsuario;

      public Int32 IdBalanca
      {
        get { return idBalanca; }
        set
        {
          if (idBalanca == value) return;
          idBalanca = value;
          ln(jr.IdBalanca);
        }
      }

      public Int32 IdUsuario
      {
        get { return idUsuario; }
        set
        {
          if (idUsuario == value) return;
          idUsuario = value;
          ln(jr.IdUsuario);
        }
      }

      /// <summary>
      /// Expects sender to be the owning BalancaBO. An Id change copies the new Id into IdBalanca,
      /// a Repositorio change copies the repository, and every other property name is ignored.
      /// </summary>
      public void BalancaChanged(object sender, PropertyChangedEventArgs e)
      {
        switch (e.PropertyName)
        {
          case "Id":
            IdBalanca = (sender as BalancaBO).Id;
            break;
          case "Repositorio":
            repositorio = (sender as BalancaBO).Repositorio;
            break;
        }
      }
    }

    /// <summary>
    /// Link row between a Balanca and a farm, identified by the IdBalanca and IdFazenda pair, kept
    /// in step with its owner the same way as UsuarioAutorizadoBO.
    /// </summary>
    public class FazendaAutorizadaBO : BasicBO
    {
      private Int32 idBalanca;
      private Int32 idFazenda;

      public Int32 IdBalanca
      {
        get { return idBalanca; }
        set
        {
          if (idBalanca == value) return;
          idBalanca = value;
          ln(jr.IdBalanca);
        }
      }

      public Int32 IdFazenda
      {
        get { return idFazenda; }
        set
        {
          if (idFazenda == value) return;
          idFazenda = value;
          ln(jr.IdFazenda);
        }
      }

      /// <summary>
      /// Reacts only to Id and Repositorio changes on the owning BalancaBO; other names fall
      /// through the switch untouched.
      /// </summary>
      public void BalancaChanged(object sender, PropertyChangedEventArgs e)
      {
        switch (e.PropertyName)
        {
          case "Id":
            IdBalanca = (sender as BalancaBO).Id;
            break;
          case "Repositorio":
            repositorio = (sender as BalancaBO).Repositorio;
            break;
        }
      }
    }
  }
}
