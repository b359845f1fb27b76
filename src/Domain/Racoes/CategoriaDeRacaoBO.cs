/*
 * Holds one feed category's identity, row version, name and active and medicated flags. Each
 * setter stores a new value and reports the property's name through SinalizaPropriedadeAlterada,
 * but returns without reporting when the value is unchanged, so listeners hear only of real
 * changes.
 */
using DataTransfer;
namespace Domain.Racoes
{
  public class CategoriaDeRacaoBO : BasicBO
  {
    private int id;
    private byte[] timeStamp;
    private string nome;
    private bool isAtiva;
    private bool isMedicada;

    public override int Id
    {
      get { return this.id; }
      set
      {
        if (this.id == value)
          return;
        this.id = value;
        this.SinalizaPropriedadeAlterada(NomesDasPropriedades.Id);
      }
    }

    public override byte[] TimeStamp
    {
      get { return this.timeStamp; }
      set
      {
        // object.Equals on two arrays compares references, so assigning a different array with the
        // same bytes still counts as a change and is reported.
        if (object.Equals(this.timeStamp, value))
          return;
        this.timeStamp = value;
        this.SinalizaPropriedadeAlterada(NomesDasPropriedades.TimeStamp);
      }
    }

    public string Nome
    {
      get { return this.nome; }
      set
      {
        if (string.Equals(this.nome, value))
          return;
        this.nome = value;
        this.SinalizaPropriedadeAlterada(NomesDasPropriedades.Nome);
      }
    }

    public bool IsAtiva
    {
      get { return this.isAtiva; }
      set
      {
        if (this.isAtiva == value)
          return;
        this.isAtiva = value;
        this.SinalizaPropriedadeAlterada(NomesDasPropriedades.IsAtiva);
      }
    }

    public bool IsMedicada
    {
      get { return this.isMedicada; }
      set
      {
        if (this.isMedicada == value)
          return;
        this.isMedicada = value;
        this.SinalizaPropriedadeAlterada(NomesDasPropriedades.IsMedicada);
      }
    }
  }
}
