/*
 * Holds a budget appropriation: its origin, description and total value, plus a list of items that
 * each give one account a value and a percentage. Each item is subscribed to the parent's
 * PropertyChanged event when it is added. From then on, whenever the parent raises a change for
 * "Id" or "Repositorio", the item copies that value from the parent. Atualiza rebuilds the item
 * list from a DTO and reuses existing items that have the same account id.
 */
namespace Domain.ContabilidadeGerencial
{
	using DataTransfer.DTO;
	using System;
	using System.Collections.Generic;
	using System.Linq;

	public class ApropriacaoDoBudgetBO : BasicBO
	{
		private string origem;
		private int idOrigem;
		private string descricao;
		private decimal valor;

		public string Origem
		{
			get
			{
				return this.origem;
			}
			set
			{

				if (!string.Equals(this.origem, value, StringComparison.Ordinal))
				{
					this.origem = value;
					this.ln(jr.Origem);
				}

			}
		}

		public int IdOrigem
		{
			get
			{
				return this.idOrigem;
			}
			set
			{

				if (this.idOrigem != value)
				{
					this.idOrigem = value;
					this.ln(jr.IdOrigem);
				}

			}
		}

		public string Descricao
		{
			get
			{
				return this.descricao;
			}
			set
			{

				if (!string.Equals(this.descricao, value, StringComparison.Ordinal))
				{
					this.descricao = value;
					this.ln(jr.Descricao);
				}

			}
		}

		public decimal Valor
		{
			get
			{
				return this.valor;
			}
			set
			{

				if (!decimal.Equals(this.valor, value))
				{
					this.valor = value;
					this.ln(jr.Valor);
				}

			}
		}

		/// <summary>
		/// The list is get-only and created once in the constructor; Atualiza clears and refills
		/// this same instance.
		/// </summary>
		public List<Item> Itens
		{
			get;
		}

		public ApropriacaoDoBudgetBO()
		{
			this.Itens = new List<Item>();
		}

		/// <summary>
		/// Items must be added through this method, not through Itens.Add, for them to follow later
		/// changes to the parent's Id and Repositorio.
		/// </summary>
		public void IncluiItem(Item item)
		{
			this.Itens.Add(item);
			this.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(item.ApropriacaoChanged);
		}

		public void IncluiItens(IEnumerable<Item> itens)
		{
			foreach (var item in itens)
			{
				this.IncluiItem(item);
			}
		}

		public void Atualiza(ApropriacaoDoBudgetDTO apropriacaoDTO)
		{
			this.Descricao = apropriacaoDTO.Descricao;
			this.IdOrigem = apropriacaoDTO.IdOrigem;
			this.Origem = apropriacaoDTO.Origem;
			this.Valor = apropriacaoDTO.Valor;
			// ToDictionary throws ArgumentException if two current items share an IdConta, and
			// nothing is changed before this line except the four header properties.
			var itensPorConta = this.Itens.ToDictionary(i => i.IdConta);
			this.Itens.Clear();

			foreach (ApropriacaoDoBudgetDTO.Item itemDTO in apropriacaoDTO.Itens)
			{
				// An existing item with the same account keeps its object identity and its other
				// state; items whose account is missing from the DTO are left out of the rebuilt
				// list.
				Item item = itensPorConta.ContainsKey(itemDTO.IdConta) ? itensPorConta[itemDTO.IdConta] : new Item();
				item.Valor = itemDTO.Valor;
				item.IdApropriacao = itemDTO.IdApropriacao;
				item.IdConta = itemDTO.IdConta;
				item.Percentagem = itemDTO.Percentagem;
				this.IncluiItem(item);
			}

		}

		public class Item : BasicBO
		{
			private int idApropriacao;
			private int idConta;
			private decimal percentagem;
			private decimal valor;

			public int IdApropriacao
			{
				get
				{
					return this.idApropriacao;
				}
				set
				{

					if (this.idApropriacao != value)
					{
						this.idApropriacao = value;
						this.ln(jr.IdApropriacao);
					}

				}
			}

			public int IdConta
			{
				get
				{
					return this.idConta;
				}
				set
				{

					if (this.idConta != value)
					{
						this.idConta = value;
						this.ln(jr.IdConta);
					}

				}
			}

			public decimal Percentagem
			{
				get
				{
					return this.percentagem;
				}
				set
				{

					if (!decimal.Equals(this.percentagem, value))
					{
						this.percentagem = value;
						this.ln(jr.Percentagem);
					}

				}
			}

			public decimal Valor
			{
				get
				{
					return this.valor;
				}
				set
				{

					if (!decimal.Equals(this.valor, value))
					{
						this.valor = value;
						this.ln(jr.Valor);
					}

				}
			}

			/// <summary>
			/// Only two property names matter here. "Id" sets IdApropriacao to the sender's Id and
			/// returns. "Repositorio" copies the sender's Repositorio. Every other name is ignored.
			/// The sender is expected to be the parent ApropriacaoDoBudgetBO.
			/// </summary>
			public void ApropriacaoChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
			{
				string propertyName = e.PropertyName;
				if (!(propertyName == "Id"))
				{
					if (!(propertyName == "Repositorio"))
					{
						return;
					}
				}
				else
				{
					this.IdApropriacao = (sender as ApropriacaoDoBudgetBO).Id;
					return;
				}
				this.Repositorio = (sender as ApropriacaoDoBudgetBO).Repositorio;
			}
		}
	}
}
