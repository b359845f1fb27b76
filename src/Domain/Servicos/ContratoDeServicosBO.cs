using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Constants;
using Infra.TypeExtension;

namespace Domain.Servicos
{
	/// <summary>
	/// Service contract made of items, each with its own parcels. Once added through AdicionaItem,
	/// items follow the contract's Id and Repositorio through PropertyChanged.
	/// </summary>
	public class ContratoDeServicosBO : BasicBO
	{
		#region Propriedades
		private DateTime dataContratacao;
		/// <summary>
		/// data em que contrato foi assinado
		/// </summary>
		public DateTime DataContratacao
		{
			get
			{
				return dataContratacao;
			}
			set
			{
				if (dataContratacao == value)
					return;
				dataContratacao = value;
				OnPropertyChanged(SPs.ContratoDeServicos.DataContratacao);
			}
		}
		private int idEmpresa;
		/// <summary>
		/// Id da empresa que executará os serviços
		/// </summary>
		public int IdEmpresa
		{
			get
			{
				return idEmpresa;
			}
			set
			{
				if (idEmpresa == value)
					return;
				idEmpresa = value;
				OnPropertyChanged(SPs.ContratoDeServicos.IdEmpresa);
			}
		}
		private int idUnidadeDeNegocio;
		/// <summary>
		/// Id da unidade de negócio que executará os serviços
		/// </summary>
		public int IdUnidadeDeNegocio
		{
			get
			{
				return idUnidadeDeNegocio;
			}
			set
			{
				if (idUnidadeDeNegocio == value)
					return;
				idUnidadeDeNegocio = value;
				OnPropertyChanged(SPs.ContratoDeServicos.IdUnidadeDeNegocio);
			}
		}
		private int idCliente;
		/// <summary>
		/// Id do Cliente que contratou os serviços
		/// </summary>
		public int IdCliente
		{
			get
			{
				return idCliente;
			}
			set
			{
				if (idCliente == value)
					return;
				idCliente = value;
				OnPropertyChanged(SPs.ContratoDeServicos.IdCliente);
			}
		}
		private int? idRepresentante;
		/// <summary>
		/// Id do representante do cliente
		/// </summary>
		public int? IdRepresentante
		{
			get
			{
				return idRepresentante;
			}
			set
			{
				if (idRepresentante == value)
					return;
				idRepresentante = value;
				OnPropertyChanged(SPs.ContratoDeServicos.IdRepresentante);
			}
		}
		private string numeroContrato;
		/// <summary>
		/// Numero do contrato no sistema do cliente
		/// </summary>
		public string NumeroContrato
		{
			get
			{
				return numeroContrato;
			}
			set
			{
				if (numeroContrato == value)
					return;
				numeroContrato = value;
				OnPropertyChanged(SPs.ContratoDeServicos.NumeroContrato);
			}
		}
		private DateTime dataInicio;
		/// <summary>
		/// Data de início dos serviços prestados
		/// </summary>
		public DateTime DataInicio
		{
			get
			{
				return dataInicio;
			}
			set
			{
				if (dataInicio == value)
					return;
				dataInicio = value;
				OnPropertyChanged(SPs.ContratoDeServicos.DataInicio);
			}
		}
		private DateTime dataTermino;
		/// <summary>
		/// Data de término dos serviços prestados
		/// </summary>
		public DateTime DataTermino
		{
			get
			{
				return dataTermino;
			}
			set
			{
				if (dataTermino == value)
					return;
				dataTermino = value;
				OnPropertyChanged(SPs.ContratoDeServicos.DataTermino);
			}
		}
		
		private bool ativo;
		/// <summary>
		/// Ativo
		/// </summary>
		public bool Ativo
		{
			get
			{
				return ativo;
			}
			set
			{
				if (ativo == value)
					return;
				ativo = value;
				OnPropertyChanged(SPs.ContratoDeServicos.Ativo);
			}
		}
		private string nomeDoProjeto;
		/// <summary>
		/// Nome do projeto
		/// </summary>
		public string NomeDoProjeto
		{
			get
			{
				return nomeDoProjeto;
			}
			set
			{
				if (nomeDoProjeto == value)
					return;
				nomeDoProjeto = value;
				OnPropertyChanged(SPs.ContratoDeServicos.NomeDoProjeto);
			}
		}
		private string situacaoDoProjeto;
		/// <summary>
		/// situação em que se encontra o projeto
		/// </summary>
		public string SituacaoDoProjeto
		{
			get
			{
				return situacaoDoProjeto;
			}
			set
			{
				if (situacaoDoProjeto == value)
					return;
				situacaoDoProjeto = value;
				OnPropertyChanged(SPs.ContratoDeServicos.SituacaoDoProjeto);
			}
		}
		private string nomeDoIndiceDeReajuste;
		/// <summary>
		/// Índice econômico para reajuste anual do contrato
		/// </summary>
		public string NomeDoIndiceDeReajuste
		{
			get
			{
				return nomeDoIndiceDeReajuste;
			}
			set
			{
				if (nomeDoIndiceDeReajuste == value)
					return;
				nomeDoIndiceDeReajuste = value;
				OnPropertyChanged(SPs.ContratoDeServicos.NomeDoIndiceDeReajuste);
			}
		}
		private DateTime? dataDoUltimoReajuste;
		/// <summary>
		/// Data do último  reajuste de valores dos itens do contrato
		/// </summary>
		public DateTime? DataDoUltimoReajuste
		{
			get
			{
				return dataDoUltimoReajuste;
			}
			set
			{
				if (dataDoUltimoReajuste == value)
					return;
				dataDoUltimoReajuste = value;
				OnPropertyChanged(SPs.ContratoDeServicos.DataDoUltimoReajuste);
			}
		}
		private string formaDeCobranca;
		/// <summary>
		/// Forma de cobrança dos serviços
		/// </summary>
		public string FormaDeCobranca
		{
			get
			{
				return formaDeCobranca;
			}
			set
			{
				if (formaDeCobranca == value)
					return;
				formaDeCobranca = value;
				OnPropertyChanged(SPs.ContratoDeServicos.FormaDeCobranca);
			}
		}
		private string observacao;
		/// <summary>
		/// Observação
		/// </summary>
		public string Observacao
		{
			get
			{
				return observacao;
			}
			set
			{
				if (observacao == value)
					return;
				observacao = value;
				OnPropertyChanged(SPs.ContratoDeServicos.Observacao);
			}
		}
		/// <summary>
		/// Itens do contrato
		/// </summary>
		public List<Item> Itens { get; } = new List<Item>();
		/// <summary>
		/// Valor do contrato
		/// </summary>
		public decimal? Valor
		{
			get
			{
				if (Itens == null)
					return null;
				// Items with mixed forms of remuneração have no single contract value, so null is
				// returned.
				if (Itens.Select(i => i.FormaDeRemuneracao).Distinct().Count() > 1)
					return null;
				// When the form is one of FormasComValorFixo, more than one item also gives no
				// single value. A single item's ValorTotal is the value.
				if (Itens.Count > 1 && Constants.Constants.FormasDeRemuneracaoDeServicos.FormasComValorFixo.Contains(Itens.First().FormaDeRemuneracao))
					return null;
				// With no items this yields 0. For example, two items with the same form not in
				// FormasComValorFixo, worth 100 and 50, give 150.
				return Itens.Sum(i => i.ValorTotal);
			}
		}
		/// <summary>
		/// forma de remuneração adotada neste contrato
		/// </summary>
		public string FormaDeRemuneracao
		{
			get
			{
				if (Itens == null)
					return null;
				// The distinct forms of the items are passed to FromList with "," as separator.
				// More than one form is the case where Valor is null.
				return Itens.Select(i => i.FormaDeRemuneracao).Distinct().ToList().FromList(",");
			}
		}
		#endregion
		#region Constructors
		public ContratoDeServicosBO() { }
		#endregion
		#region Métodos
		/// <summary>
		/// True as soon as any item has a parcel in situation "Faturado" or "Compensado"; false
		/// when there are no items.
		/// </summary>
		public bool IsContemParcelasFaturadas()
		{
			if (Itens == null)
				return false;
			foreach(var i in Itens) {
				if (i.IsContemParcelasFaturadas())
					return true;
			}
			return false;
		}
		/// <summary>
		/// The item takes the contract's current Id and repository and subscribes to the contract's
		/// PropertyChanged, so later changes to Id or Repositorio reach it. Adding the same item
		/// twice lists it twice and subscribes it twice.
		/// </summary>
		public void AdicionaItem(Item item)
		{
			Itens.Add(item);
			item.IdContrato = Id;
			item.Repositorio = repositorio;
			PropertyChanged += item.ContratoChanged;
		}
		public void AdicionaItens(IEnumerable<Item> itensaAdicionar)
		{
			foreach(var i in itensaAdicionar) {
				AdicionaItem(i);
			}
		}
		public void RemoveItem(Item item)
		{
			// Unsubscribing first stops a removed item from still following the contract's Id and
			// repository. Remove drops only the first occurrence of the item.
			PropertyChanged -= item.ContratoChanged;
			Itens.Remove(item);
		}
		public void RemoveItens()
		{
			// Iterates over a copy because RemoveItem changes Itens, and enumerating Itens itself
			// would throw once it is modified.
			foreach(var i in Itens.ToList()) {
				RemoveItem(i);
			}
		}
		#endregion

		#region Classes
		/// <summary>
		/// Contract item. IdContrato is kept equal to the contract Id through ContratoChanged.
		/// </summary>
		public class Item : BasicBO
		{
			#region Propriedades
			private int idContrato;
			/// <summary>
			/// Id contrato
			/// </summary>
			public int IdContrato
			{
				get
				{
					return idContrato;
				}
				set
				{
					if (idContrato == value)
						return;
					idContrato = value;
					OnPropertyChanged(SPs.ContratoDeServicos.IdContrato);
				}
			}
			private int idServico;
			/// <summary>
			/// Id do serviço em HD
			/// </summary>
			public int IdServico
			{
				get
				{
					return idServico;
				}
				set
				{
					if (idServico == value)
						return;
					idServico = value;
					OnPropertyChanged(SPs.ContratoDeServicos.IdServico);
				}
			}
			private string descricaoParaNF;
			/// <summary>
			/// Texto que deve aparecer na nota fiscal
			/// </summary>
			public string DescricaoParaNF
			{
				get
				{
					return descricaoParaNF;
				}
				set
				{
					if (descricaoParaNF == value)
						return;
					descricaoParaNF = value;
					OnPropertyChanged(SPs.ContratoDeServicos.DescricaoParaNF);
				}
			}
			private string formaDeRemuneracao;
			/// <summary>
			/// forma de remuneração que será aplicada ao item do contrato de prestação de serviços
			/// </summary>
			public string FormaDeRemuneracao
			{
				get
				{
					return formaDeRemuneracao;
				}
				set
				{
					if (formaDeRemuneracao == value)
						return;
					formaDeRemuneracao = value;
					OnPropertyChanged(SPs.ContratoDeServicos.FormaDeRemuneracao);
				}
			}
			private decimal valorTotal;
			/// <summary>
			/// Valor a ser pago pelo período
			/// </summary>
			public decimal ValorTotal
			{
				get
				{
					return valorTotal;
				}
				set
				{
					if (valorTotal == value)
						return;
					valorTotal = value;
					OnPropertyChanged(SPs.ContratoDeServicos.ValorTotal);
				}
			}
			private int diaDeVencimento;
			/// <summary>
			/// Dia do venciemnto dos recebimentos
			/// </summary>
			public int DiaDeVencimento
			{
				get
				{
					return diaDeVencimento;
				}
				set
				{
					if (diaDeVencimento == value)
						return;
					diaDeVencimento = value;
					OnPropertyChanged(SPs.ContratoDeServicos.DiaDeVencimento);
				}
			}
			private DateTime? vencimentoPrimeiraFatura;
			/// <summary>
			/// Vencimento da primeira fatura gerada. A partir da segungda será vencimento+ diaDeVencimento
			/// </summary>
			public DateTime? VencimentoPrimeiraFatura
			{
				get
				{
					return vencimentoPrimeiraFatura;
				}
				set
				{
					if (vencimentoPrimeiraFatura == value)
						return;
					vencimentoPrimeiraFatura = value;
					OnPropertyChanged(SPs.ContratoDeServicos.VencimentoPrimeiraFatura);
				}
			}
			private decimal comissao;
			/// <summary>
			/// Percentual de comissão
			/// </summary>
			public decimal Comissao
			{
				get
				{
					return comissao;
				}
				set
				{
					if (comissao == value)
						return;
					comissao = value;
					OnPropertyChanged(SPs.ContratoDeServicos.Comissao);
				}
			}
			private int idSacado;
			/// <summary>
			/// Id Sacado
			/// </summary>
			public int IdSacado
			{
				get
				{
					return idSacado;
				}
				set
				{
					if (idSacado == value)
						return;
					idSacado = value;
					OnPropertyChanged(SPs.ContratoDeServicos.IdSacado);
				}
			}
			private int idContaDeReceita;
			/// <summary>
			/// Id da conta de receitas onde tais receitas serão contabilizadas
			/// </summary>
			public int IdContaDeReceita
			{
				get
				{
					return idContaDeReceita;
				}
				set
				{
					if (idContaDeReceita == value)
						return;
					idContaDeReceita = value;
					OnPropertyChanged(SPs.ContratoDeServicos.IdContaDeReceita);
				}
			}
			private List<Parcela> parcelas = new List<Parcela>();
			/// <summary>
			/// Parcelas deste item
			/// </summary>
			public List<Parcela> Parcelas
			{
				get
				{
					return parcelas;
				}
				set
				{
					// Object.Equals on lists compares references, so assigning a different list
					// with the same parcels still raises a notification.
					if (Object.Equals(parcelas, value))
						return;
					parcelas = value;
					OnPropertyChanged(SPs.ContratoDeServicos.Parcelas);
				}
			}
			#endregion
			#region Métodos
			public bool IsContemParcelasFaturadas()
			{
				if (Parcelas == null)
					return false;
				// Situations are compared as exact, case-sensitive strings, so "Em Aberto" and
				// "Cancelada" don't count.
				return Parcelas.Where(p => p.Situacao == "Faturado" || p.Situacao == "Compensado").Any();
			}
			public void AdicionaParcelas(IEnumerable<Parcela> parcelas)
			{
				// The parameter shadows the field parcelas. AdicionaParcela still adds to the
				// Parcelas property.
				foreach(var p in parcelas) {
					AdicionaParcela(p);
				}
			}
			public void AdicionaParcela(Parcela parcela)
			{
				Parcelas.Add(parcela);
				// IdItem is copied once from the item's current Id. The item does not forward
				// later Id changes to its parcels.
				parcela.IdItem = Id;
			}
			/// <summary>
			/// Handler wired by AdicionaItem. Only "Id" and "Repositorio" are acted on, matched as
			/// literal names. The sender must be a ContratoDeServicosBO; otherwise the cast gives
			/// null and the access throws.
			/// </summary>
			public void ContratoChanged(object sender, PropertyChangedEventArgs e)
			{
				switch(e.PropertyName) {
				case "Id":
					this.IdContrato = (sender as ContratoDeServicosBO).Id;
					break;
				case "Repositorio":
					// The field is set directly, so the item raises no notification of its own for
					// this change.
					this.repositorio = (sender as ContratoDeServicosBO).Repositorio;
					break;
				default:
					break;
				}
			}
			#endregion
		}
		/// <summary>
		/// One installment of an item. Situacao holds strings such as "Em Aberto", "Faturado" or
		/// "Cancelada".
		/// </summary>
		public class Parcela : BasicBO
		{
			#region  Propriedades
			private int idItem;
			/// <summary>
			/// Id do item do contrato
			/// </summary>
			public int IdItem
			{
				get
				{
					return idItem;
				}
				set
				{
					if (idItem == value)
						return;
					idItem = value;
					OnPropertyChanged(SPs.ContratoDeServicos.IdItem);
				}
			}
			private DateTime dataDeVencimento;
			/// <summary>
			/// Data de Venciemnto da parcela
			/// </summary>
			public DateTime DataDeVencimento
			{
				get
				{
					return dataDeVencimento;
				}
				set
				{
					if (dataDeVencimento == value)
						return;
					dataDeVencimento = value;
					OnPropertyChanged(SPs.ContratoDeServicos.DataDeVencimento);
				}
			}
			private string situacao;
			/// <summary>
			/// Em Aberto, Faturado, Cancelada
			/// </summary>
			public string Situacao
			{
				get
				{
					return situacao;
				}
				set
				{
					if (situacao == value)
						return;
					situacao = value;
					OnPropertyChanged(SPs.ContratoDeServicos.Situacao);
				}
			}
			private string numeroDaNotaFiscal;
			/// <summary>
			/// Número da nota fiscal emitida
			/// </summary>
			public string NumeroDaNotaFiscal
			{
				get
				{
					return numeroDaNotaFiscal;
				}
				set
				{
					if (numeroDaNotaFiscal == value)
						return;
					numeroDaNotaFiscal = value;
					OnPropertyChanged(SPs.ContratoDeServicos.NumeroDaNotaFiscal);
				}
			}
			private decimal valor;
			/// <summary>
			/// Valor da parcela
			/// </summary>
			public decimal Valor
			{
				get
				{
					return valor;
				}
				set
				{
					if (valor == value)
						return;
					valor = value;
					OnPropertyChanged(SPs.ContratoDeServicos.Valor);
				}
			}
			private int idSacado;
			/// <summary>
			/// Id sacado
			/// </summary>
			public int IdSacado
			{
				get
				{
					return idSacado;
				}
				set
				{
					if (idSacado == value)
						return;
					idSacado = value;
					OnPropertyChanged(SPs.ContratoDeServicos.IdSacado);
				}
			}
			#endregion
		}
		#endregion
	}
}
