
/*
 * Pairs the two MovimentoDeRebanhoBO records that make up one animal transfer: the exit at the
 * origin and the entry at the destination. Each is held both by id and by object, with an optional
 * IdPesagemVacinacao. Setters store only real changes and then call ln with the matching jr
 * member.
 */
using System;

namespace Domain.Pecuaria
{
  public class TransferenciaDeAnimaisBO : BasicBO
  {
    /// <summary>
    /// A new repository is passed to whichever of the two movements is set, and from there to their
    /// items. A movement assigned afterwards does not receive it through this class, so set the
    /// movements first.
    /// </summary>
    public Domain.interfaces.IRepositorio Repositorio
    {
      get => repositorio;
      set
      {
        if (Equals(Repositorio, value))
          return;

        repositorio = value;

        if (MovimentoDeOrigem != null)
          MovimentoDeOrigem.Repositorio = repositorio;

        if (MovimentoDeDestino != null)
          MovimentoDeDestino.Repositorio = repositorio;

        ln(jr.Repositorio);
      }
    }

    //______________________________________________________________________________________________
    private int idMovimentoDeOrigem;
    /// <summary>
    /// The id fields and the movement objects are set independently; nothing here keeps
    /// IdMovimentoDeOrigem equal to MovimentoDeOrigem.Id.
    /// </summary>
    public int IdMovimentoDeOrigem
    {
      get { return idMovimentoDeOrigem; }
      set
      {
        if (idMovimentoDeOrigem == value) return;

        idMovimentoDeOrigem = value;
        ln(jr.IdMovimentoDeOrigem);
      }
    }

    //______________________________________________________________________________________________
    private int idMovimentoDeDestino;
    public int IdMovimentoDeDestino
    {
      get { return idMovimentoDeDestino; }
      set
      {
        if (idMovimentoDeDestino == value) return;

        idMovimentoDeDestino = value;
        ln(jr.IdMovimentoDeDestino);
      }
    }

    //______________________________________________________________________________________________
    private int? idPesagemVacinacao;
    public int? IdPesagemVacinacao
    {
      get { return idPesagemVacinacao; }
      set
      {
        if (Nullable.Equals(idPesagemVacinacao, value)) return;

        idPesagemVacinacao = value;
        ln(jr.IdPesagemVacinacao);
      }
    }

    //______________________________________________________________________________________________
    private MovimentoDeRebanhoBO movimentoDeOrigem;
    public MovimentoDeRebanhoBO MovimentoDeOrigem
    {
      get => movimentoDeOrigem;
      set
      {
        if (Equals(movimentoDeOrigem, value))
          return;

        movimentoDeOrigem = value;
        ln(jr.MovimentoDeOrigem);
      }
    }

    //______________________________________________________________________________________________
    private MovimentoDeRebanhoBO movimentoDeDestino;
    public MovimentoDeRebanhoBO MovimentoDeDestino
    {
      get => movimentoDeDestino;
      set
      {
        if (Equals(movimentoDeDestino, value))
          return;

        movimentoDeDestino = value;
        ln(jr.MovimentoDeDestino);
      }
    }
  }
}
