/*
 * Models a services receipt with a list of items, whose totals are computed on demand from those
 * items and the discount. The crop year and the client are fetched lazily from repositorio and
 * cached until the emission date or client id changes. Each added item subscribes to the receipt's
 * PropertyChanged, so a later Id or Repositorio assignment on the receipt flows into it. Atualiza
 * rebuilds the items from a transfer object, reusing stored ones by Id. Fatura and Contabiliza
 * turn the receipt into an invoice and a journal entry, both reading AnoAgricola and Cliente,
 * which throw if not registered.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Domain.ContabilidadeGerencial;
using Domain.Financeiro;
using Domain.Vendas;

namespace Domain.Servicos
{
	public class ReciboDeServicosBO : BasicBO
	{
		private System.DateTime dataDeEmissao = System.DateTime.Today;
		public System.DateTime DataDeEmissao
		{
			get
			{
				return dataDeEmissao;
			}
			set
			{
				if (dataDeEmissao == value)
				{
					return;
				}
				dataDeEmissao = value;
				// The crop year depends on the emission date, so listeners are told and the cache
				// is cleared to force a new lookup on the next read.
				onpropertychanged(nameof(AnoAgricola));
				onpropertychanged(nameof(DataDeEmissao));
				anoAgricola = null;
			}
		}
		private System.DateTime dataDeVencimento;
		public System.DateTime DataDeVencimento
		{
			get
			{
				return dataDeVencimento;
			}
			set
			{
				if (dataDeVencimento == value)
				{
					return;
				}
				dataDeVencimento = value;
				onpropertychanged(nameof(DataDeVencimento));
			}
		}
		private int idEmpresa;
		public int IdEmpresa
		{
			get
			{
				return idEmpresa;
			}
			set
			{
				if (idEmpresa == value)
				{
					return;
				}
				idEmpresa = value;
				onpropertychanged(nameof(IdEmpresa));
			}
		}
		private int idCliente;
		public int IdCliente
		{
			get
			{
				return idCliente;
			}
			set
			{
				if (idCliente == value)
				{
					return;
				}
				idCliente = value;
				// Clearing the cached client makes the next read of Cliente query the new id.
				onpropertychanged(nameof(Cliente));
				onpropertychanged(nameof(IdCliente));
				cliente = null;
			}
		}
		private decimal valorDoDesconto;
		public decimal ValorDoDesconto
		{
			get
			{
				return valorDoDesconto;
			}
			set
			{
				if (valorDoDesconto == value)
				{
					return;
				}
				valorDoDesconto = value;
				// The net total is derived from the discount, so it is announced too.
				onpropertychanged(nameof(ValorTotalLiquido));
				onpropertychanged(nameof(ValorDoDesconto));
			}
		}
		private string observacoes;
		public string Observacoes
		{
			get
			{
				return observacoes;
			}
			set
			{
				if (observacoes == value)
				{
					return;
				}
				observacoes = value;
				onpropertychanged(nameof(Observacoes));
			}
		}

		public decimal ValorTotalBruto
		{
			get
			{
				// Any exception during the sum yields 0 instead of propagating.
				try
				{
					return Itens.Sum(i => i.Valor);
				}
				catch { return 0; }
			}
		}
		/// <summary>
		/// Example: items of 600 and 400 with a discount of 50 give a net total of 950.
		/// </summary>
		public decimal ValorTotalLiquido => ValorTotalBruto - ValorDoDesconto;
		private AnoAgricolaBO anoAgricola;
		public AnoAgricolaBO AnoAgricola
		{
			get
			{
				// The cache is filled once per emission date; a date with no registered year
				// throws instead of returning null.
				if (anoAgricola != null) return anoAgricola;
				anoAgricola = repositorio.AnosAgricolas.ConsultaAno(DataDeEmissao);
				if (anoAgricola == null) throw new Exception($"Ano {DataDeEmissao.Year} não cadastrado!");
				// An already set repository on the loaded object is kept; only a missing one is
				// filled in.
				anoAgricola.Repositorio = anoAgricola.Repositorio??repositorio;
				return anoAgricola;
			}
		}

		private ClienteFornecedorBO cliente;
		public ClienteFornecedorBO Cliente
		{
			get
			{
				if (cliente != null) return cliente;
				cliente = repositorio.ClientesFornecedores.Consulta(idCliente);
				if (cliente == null) throw new Exception($"Cliente {idCliente} não cadastrado!");
				cliente.Repositorio = cliente.Repositorio??repositorio;
				return cliente;
			}
		}
		public class Item : BasicBO
		{
			private int idRecibo;
			public int IdRecibo
			{
				get
				{
					return idRecibo;
				}
				set
				{
					if (idRecibo == value)
					{
						return;
					}
					idRecibo = value;
					onpropertychanged(nameof(IdRecibo));
				}
			}
			private int idContaCredito;
			public int IdContaCredito
			{
				get
				{
					return idContaCredito;
				}
				set
				{
					if (idContaCredito == value)
					{
						return;
					}
					idContaCredito = value;
					onpropertychanged(nameof(IdContaCredito));
				}
			}
			private int _idUnidadeDeNegocio;
			public int IdUnidadeDeNegocio
			{
				get
				{
					return _idUnidadeDeNegocio;
				}
				set
				{
					if (_idUnidadeDeNegocio == value)
					{
						return;
					}
					_idUnidadeDeNegocio = value;
					onpropertychanged(nameof(IdUnidadeDeNegocio));
				}
			}
			private string descricao;
			public string Descricao
			{
				get
				{
					return descricao;
				}
				set
				{
					if (descricao == value)
					{
						return;
					}
					descricao = value;
					onpropertychanged(nameof(Descricao));
				}
			}
			private decimal valor;
			public decimal Valor
			{
				get
				{
					return valor;
				}
				set
				{
					if (valor == value)
					{
						return;
					}
					valor = value;
					onpropertychanged(nameof(Valor));
				}
			}

			private int? idContrato;
			public int? IdContrato
			{
				get
				{
					return idContrato;
				}
				set
				{
					if (idContrato == value)
					{
						return;
					}
					idContrato = value;
					onpropertychanged(nameof(IdContrato));
				}
			}
			/// <summary>
			/// Reads the changed property from the sender by reflection, so it relies on the sender
			/// exposing an Id of type int and a Repositorio of IRepositorio type; other names are
			/// ignored.
			/// </summary>
			public void ReciboChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
			{
				switch (e.PropertyName)
				{
					case nameof(Id):
						IdRecibo = (int)sender.GetType().GetProperty(e.PropertyName).GetValue(sender);
						break;
					case nameof(Repositorio):
						Repositorio = (Domain.interfaces.IRepositorio)sender.GetType().GetProperty(e.PropertyName).GetValue(sender);
						break;
					default:
						break;
				}
			}
		}
		public List<Item> Itens { get; } = new List<Item>();

		/// <summary>
		/// IdRecibo takes the current Id, which the subscription below keeps updated when the
		/// receipt's Id is later assigned.
		/// </summary>
		public void AdicionaItem (Item item)
		{
			item.IdRecibo = Id;
			item.Repositorio = repositorio;
			PropertyChanged += item.ReciboChanged;
			Itens.Add(item);
		}

		public void AdicionaItens(IEnumerable<Item> itens)
		{
			foreach (var i in itens)
			{
				AdicionaItem(i);
			}
		}

		/// <summary>
		/// Unsubscribing first stops a removed item from tracking the receipt; List.Remove only
		/// drops the first matching entry and does nothing if the item is absent.
		/// </summary>
		public void RemoveItem(Item item)
		{
			PropertyChanged -= item.ReciboChanged;
			Itens.Remove(item);
		}

		public void RemoveItens(IEnumerable<Item> itens)
		{
			foreach (var i in itens)
			{
				RemoveItem(i);
			}
		}

		public void Atualiza(DataTransfer.DTO.ReciboDeServicosDTO reciboDTO)
		{
			DataDeEmissao = reciboDTO.DataDeEmissao;
			DataDeVencimento = reciboDTO.DataDeVencimento;
			IdCliente = reciboDTO.IdCliente;
			IdEmpresa = reciboDTO.IdEmpresa;
			Observacoes = reciboDTO.Observacoes;
			TimeStamp = reciboDTO.TimeStamp;
			ValorDoDesconto = reciboDTO.ValorDoDesconto;
			// Stored items with a nonzero Id are indexed before the list is cleared, so they can
			// be reused; items with Id 0 are never matched.
			var itensExistentes = Itens.Where(i => i.Id != 0).ToDictionary(i => i.Id);
			// A copy is enumerated because RemoveItem changes Itens.
			RemoveItens(Itens.ToList());
			foreach (var item in reciboDTO.Itens)
			{
				
				// Items absent from the transfer object are dropped; new ones are created with the
				// transfer object's Id.
				var i = itensExistentes.ContainsKey(item.Id)?itensExistentes[item.Id]:new Item { Id = item.Id };
				i.Descricao = item.Descricao;
				i.IdContaCredito = item.IdContaCredito;
				i.IdContrato = item.IdContrato;
				// AdicionaItem below overwrites this with the receipt's own Id.
				i.IdRecibo = item.IdRecibo;
				i.IdUnidadeDeNegocio = item.IdUnidadeDeNegocio;
				i.TimeStamp = item.TimeStamp;
				i.Valor = item.Valor;
				AdicionaItem(i);
			}
		}

		/// <summary>
		/// Pairs items and billable records by position; if there are fewer records than items,
		/// ElementAt throws and the catch skips the extra items.
		/// </summary>
		public void VinculaFaturaveis(IEnumerable<FaturavelBO> faturaveis)
		{
			for (int i = 0; i < Itens.Count; i++)
			{
				try
				{
					var ri = Itens.ElementAt(i);
					var fa = faturaveis.ElementAt(i);
					fa.IdItemDeRecibo = ri.Id;
					fa.Situacao = "Faturado";
				}
				catch { }
			}
		}

		/// <summary>
		/// Builds an invoice with a single item and a single installment, both valued at the
		/// receipt's net total.
		/// </summary>
		public FaturaBO Fatura()
		{
			var fatura = new FaturaBO
			{
				TipoDeFatura = "Servicos",
				DataDeEmissao = DataDeEmissao,
				IdEmpresa = IdEmpresa,
				IdCliente = IdCliente,
				IdAnoAgricola = AnoAgricola.Id,
				Repositorio = repositorio,
				ValorDescontoComercial = ValorDoDesconto,
				ValorLiquidoDosItens = ValorTotalLiquido,
				ValorTotalBruto = ValorTotalBruto,
				ValorTotalLiquido = ValorTotalLiquido
			};
			// Example: Id 7 gives "007", Id 1234 gives "1,234" with the current culture's group
			// separator.
			var numero = Id.ToString("#,000");
			var item = new FaturaBO.Item
			{
				Especificacao = $"RECIBO DE SERVIÇOS {numero} - {Cliente.Nome}",
				IdOrigem = Id,
				PrecoUnitario = ValorTotalLiquido,
				Quantidade = 1,
				TipoDeOrigem = "RECIBO DE SERVIÇOS",
				ValorBruto = ValorTotalLiquido,
				ValorLiquido = ValorTotalLiquido,
				ValorDaBaseDeCalculoDasRetencoes = ValorTotalLiquido
			};
			fatura.AdicionaItem(item);
			// Reads the invoice's net total after its item was added.
			var dup = new FaturaBO.Duplicata
			{
				DataVencimento = DataDeVencimento,
				NumeroParcela = "1/1",
				ValorPrincipal = fatura.ValorTotalLiquido
			};
			fatura.AdicionaDuplicata(dup);
			return fatura;
		}

		/// <summary>
		/// Debits the client for the net total, debits the discount spread over items, and credits
		/// each item's value to its own account.
		/// </summary>
		public LancamentoContabilBO Contabiliza()
		{
			var l = new LancamentoContabilBO
			{
				IdEmpresa = IdEmpresa,
				IdOrigem = Id,
				NumeroDocumento = $"Recibo de serviços {Id}",
				Origem = "Recibo de Serviços",
				DataReferencia = DataDeEmissao,
				Historico = $"SERVIÇOS PRESTADOS A {Cliente.Nome}",
				IdAnoAgricola = AnoAgricola.Id,
				Repositorio = repositorio,
				Valor = ValorTotalBruto
			};
			var partida = new LancamentoContabilBO.Partida
			{
				IdClienteFornecedor = IdCliente,
				IdContaContabil = Cliente.IdContaCliente??0,
				ValorDebito = ValorTotalLiquido
			};
			l.AdicionaPartida(partida);
			if (ValorDoDesconto != 0)
			{
				var contaDesconto = repositorio.ContasContabeis.ConsultaContaParametrizada("CONTA_CONTABIL_DESCONTOS_CONCEDIDOS");
				if (contaDesconto == null) throw new Exception("Conta contábil para débito do desconto não encontrada!");
				decimal sumDesconto = 0;
				foreach (var item in Itens)
				{
					partida = new LancamentoContabilBO.Partida
					{
						IdContaContabil = contaDesconto.Id,
						IdUnidadeDeNegocios = item.IdUnidadeDeNegocio,
						ValorDebito = decimal.Round((item.Valor/ ValorTotalBruto)*ValorDoDesconto, 2)
					};
					l.AdicionaPartida(partida);
					sumDesconto += partida.ValorDebito.Value;
				}
				// Rounding can leave a gap: three items of 100 with discount 10 give 3.33 each,
				// 9.99 in all, so the last discount entry absorbs 0.01 and becomes 3.34.
				if (sumDesconto != ValorDoDesconto)
				{
					var dif = ValorDoDesconto - sumDesconto;
					partida.ValorDebito += dif;
				}
			}
			// Credits total the gross value, matching the net debit plus the distributed discount.
			foreach (var item in Itens)
			{
				partida = new LancamentoContabilBO.Partida
				{
					IdContaContabil = item.IdContaCredito,
					IdUnidadeDeNegocios = item.IdUnidadeDeNegocio,
					IdVinculo = item.IdContrato,
					TipoDeVinculo = item.IdContrato==null?null:"Contrato de serviços",
					ValorCredito = item.Valor
				};
				l.AdicionaPartida(partida);
			}
			l.Valida();
			return l;
		}
	}
}
