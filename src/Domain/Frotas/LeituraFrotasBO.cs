/*
 * Holds a fleet import reading, its counts of service orders, orçamentos and maintenance fees, and
 * its list of exceptions. Each exception subscribes to the reading's PropertyChanged while it is
 * attached. Through that subscription it picks up the reading's Id and Repositorio when they
 * change. The client is loaded lazily from the repository and cached until IdCliente changes.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;

using Domain.Financeiro;

namespace Domain.Frotas
{
	public class LeituraFrotasBO : BasicBO
	{
		private DateTime dataEHora;
		public DateTime DataEHora
		{
			get { return dataEHora; }
			set
			{
				if (DateTime.Equals(dataEHora, value)) { return; }
				dataEHora = value;
				ln(jr.DataEHora);
			}
		}
		
		private int idCliente;
		public int IdCliente
		{
			get { return idCliente; }
			set
			{
				if (idCliente == value) { return; }
				idCliente = value;
				ln(jr.Cliente);
				ln(jr.IdCliente);
				// Clearing the cache makes the next Cliente read load the client for the new id.
				cliente = null;
			}
		}
		
		/// <summary>
		/// One problem found in a reading, naming the document (Objeto with its OS and orçamento
		/// numbers) and a description.
		/// </summary>
		public class Excecao : BasicBO
		{
			private int idLeitura;
			public int IdLeitura
			{
				get { return idLeitura; }
				set
				{
					if (idLeitura == value) { return; }
					idLeitura = value;
					ln(jr.IdLeitura);
				}
			}
			
			private string objeto;
			public string Objeto
			{
				get { return objeto; }
				set
				{
					if (String.Equals(objeto, value, StringComparison.Ordinal)) { return; }
					objeto = value;
					ln(jr.Objeto);
				}
			}
			
			private int idObjeto;
			public int IdObjeto
			{
				get { return idObjeto; }
				set
				{
					if (idObjeto == value) { return; }
					idObjeto = value;
					ln(jr.IdObjeto);
				}
			}
			
			private int numero;
			public int Numero
			{
				get { return numero; }
				set
				{
					if (numero == value) { return; }
					numero = value;
					ln(jr.Numero);
				}
			}
			
			private string descricao;
			public string Descricao
			{
				get { return descricao; }
				set
				{
					if (String.Equals(descricao, value, StringComparison.Ordinal)) { return; }
					descricao = value;
					ln(jr.Descricao);
				}
			}

			private int? numeroDaOS;
			public int? NumeroDaOS
			{
				get { return numeroDaOS; }
				set
				{
					if (Nullable.Equals(numeroDaOS, value)) { return; }
					numeroDaOS = value;
					// NumeroDoObjeto is built from this number, so both names are passed to ln.
					ln(jr.NumeroDoObjeto);
					ln(jr.NumeroDaOS);
				}
			}

			private int? numeroDoOrcamento;
			public int? NumeroDoOrcamento
			{
				get { return numeroDoOrcamento; }
				set
				{
					if (Nullable.Equals(numeroDoOrcamento, value)) { return; }
					numeroDoOrcamento = value;
					ln(jr.NumeroDoObjeto);
					ln(jr.NumeroDoOrcamento);
				}
			}

			public string NumeroDoObjeto
			{
				get
				{
					// 1234 with no orçamento gives "1,234" under a comma-grouping culture, and
					// with orçamento 5 it gives "1,234/5". With no OS the result is empty even
					// when an orçamento is set.
					if (NumeroDaOS.HasValue	== false) { return String.Empty; }
					if (NumeroDoOrcamento.HasValue == false) { return NumeroDaOS.Value.ToString("#,##0"); }
					return String.Format("{0:#,##0}/{1:#,##0}", NumeroDaOS.Value, NumeroDoOrcamento.Value);
				}
			}
			
			public void LeituraChanged(
				object sender,
				PropertyChangedEventArgs e)
			{
				// Only Id and Repositorio changes are copied. Any other property name is ignored.
				LeituraFrotasBO leitura = sender as LeituraFrotasBO;
				switch (e.PropertyName)
				{
					case "Id":
						IdLeitura = leitura.Id;
						break;
					case "Repositorio":
						Repositorio = leitura.Repositorio;
						break;
				}
			}
		}
		
		public List<Excecao> Excecoes { get; } = new List<Excecao>();
		
		/// <summary>
		/// Adding the same exception twice stores it twice and subscribes it twice.
		/// </summary>
		public void AdicionaExcecao(Excecao excecao)
		{
			Excecoes.Add(excecao);
			// The exception gets the repository the reading has now. Later changes arrive through
			// LeituraChanged.
			excecao.Repositorio = repositorio;
			PropertyChanged += excecao.LeituraChanged;
		}
		
		public void AdicionaExcecoes(IEnumerable<Excecao> excecoes)
		{
			foreach (Excecao excecao in excecoes) { AdicionaExcecao(excecao); }
		}

		public void RemoveExcecao(Excecao excecao)
		{
			// Unsubscribes first, so a removed exception no longer follows the reading. Remove
			// drops only the first occurrence.
			PropertyChanged -= excecao.LeituraChanged;
			Excecoes.Remove(excecao);
		}

		public void RemoveExcecoes()
		{
			// Iterates over a copy, because RemoveExcecao changes Excecoes, and changing a List
			// during foreach would throw.
			foreach (Excecao excecao in Excecoes.ToList()) { RemoveExcecao(excecao); }
		}
		
		private int numeroDeOrdensDeServico;
		public int NumeroDeOrdensDeServico
		{
			get { return numeroDeOrdensDeServico; }
			set
			{
				if (numeroDeOrdensDeServico == value) { return; }
				numeroDeOrdensDeServico = value;
				ln(jr.NumeroDeOrdensDeServico);
			}
		}
		
		private int numeroDeOrcamentos;
		public int NumeroDeOrcamentos
		{
			get { return numeroDeOrcamentos; }
			set
			{
				if (numeroDeOrcamentos == value) { return; }
				numeroDeOrcamentos = value;
				ln(jr.NumeroDeOrcamentos);
			}
		}
		
		private int numeroDeTaxasDeManutencao;
		public int NumeroDeTaxasDeManutencao
		{
			get { return numeroDeTaxasDeManutencao; }
			set
			{
				if (numeroDeTaxasDeManutencao == value) { return; }
				numeroDeTaxasDeManutencao = value;
				ln(jr.NumeroDeTaxasDeManutencao);
			}
		}
		
		// Navegação
		
		private ClienteFornecedorBO cliente;
		public ClienteFornecedorBO Cliente
		{
			get
			{
				// Loads on first read and throws when there is no repository or no client with
				// idCliente. A Repositorio the client already has is kept.
				if (cliente != null) { return cliente; }
				if (repositorio == null) { throw new Exception("Repositório não encontrado!"); }
				cliente = repositorio.ClientesFornecedores.Consulta(idCliente);
				if (cliente == null) { throw new Exception($"Cliente {idCliente} não encontrado!"); }
				cliente.Repositorio = cliente.Repositorio ?? repositorio;
				return cliente;
			}
		}
	}
}
