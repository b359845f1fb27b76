/*
 * Holds a cash-flow statement group with an Id, a TimeStamp and a Nome, each set through guarded
 * setters.
 */
using System;

namespace Domain.Financeiro
{
    public class GrupoDaDemonstracaoDeFluxoDeCaixaBO : BasicBO
    {
		private int id;
		public override int Id
		{
			get { return id; }
			set
			{
				if (id == value) { return; }
				id = value;
				ln(jr.Id);
			}
		}

		private byte[] timeStamp;
		public override byte[] TimeStamp
		{
			get { return timeStamp; }
			set
			{
				// Arrays are compared by reference here, so an equal copy still calls ln.
				if (Object.Equals(timeStamp, value)) { return; }
				timeStamp = value;
				ln(jr.TimeStamp);
			}
		}
		
		private string nome;
		public string Nome
		{
			get { return nome; }
			set
			{
				if (String.Equals(nome, value, StringComparison.Ordinal)) { return; }
				nome = value;
				ln(jr.Nome);
			}
		}
    }
}
