/*
 * Holds a crop's data as a business object that raises change notifications, plus a factory for
 * new service order DTOs. Each setter ignores an assignment equal to the current value and
 * otherwise stores it and raises OnPropertyChanged with a name from SPs.Culturas. The two
 * account-id setters also announce the dependent account property and drop its cached
 * ContaContabilBO, so the next read of that account reloads it through repositorio. Atualiza
 * copies a CulturaDTO through these setters, so only values that actually differ raise
 * notifications.
 */
using DataTransfer.DTO;
using Domain.ContabilidadeGerencial;
using System;
using System.Collections.Generic;

namespace Domain.ControleAgricola
{
	public class CulturaBO:BasicBO
	{

		#region Propriedades
		private int? idContaCmv;
		
		/// <summary>
		/// Conta de cmv
		/// </summary>
		
		public int? IdContaCmv
		{
			get
			{		
				return idContaCmv;
			}
			set
			{
				// For int? two nulls compare equal, so assigning null over null returns here
				// without notifying or clearing the cached account.
				if (idContaCmv==value)
				{
					return;
				}
				idContaCmv = value;
				// ContaCmv is derived from this id, so listeners are also told it changed.
				OnPropertyChanged(SPs.Culturas.ContaCmv);
				OnPropertyChanged(SPs.Culturas.IdContaCmv);
				// Clearing the cache makes the next ContaCmv read query the new id: changing 5 to
				// 7 discards the account loaded for 5 and loads 7 on demand; setting null makes
				// the getter return null.
				contaCmv = null;
			}
		}
		private int? idContaCulturasEmFormacao;
		
		/// <summary>
		/// Conta de ativo onde as despesas com esta cultura serão lançadas
		/// </summary>
		
		public int? IdContaCulturasEmFormacao
		{
			get
			{		
				return idContaCulturasEmFormacao;
			}
			set
			{
				if (idContaCulturasEmFormacao==value)
				{
					return;
				}
				idContaCulturasEmFormacao = value;
				OnPropertyChanged(SPs.Culturas.ContaCulturasEmFormacao);
				OnPropertyChanged(SPs.Culturas.IdContaCulturasEmFormacao);
				// Same cache reset as the CMV account, so ContaCulturasEmFormacao reloads for the
				// new id.
				contaCulturasEmFormacao = null;
			}
		}
		private string nome;
		
		/// <summary>
		/// Nome da cultura
		/// </summary>
		
		public string Nome
		{
			get
			{		
				return nome;
			}
			set
			{
				if (nome==value)
				{
					return;
				}
				nome = value;
				OnPropertyChanged(SPs.Culturas.Nome);
			}
		}
		private int comercial;
		
		/// <summary>
		/// Percentual comercial 
		/// </summary>
		
		public int Comercial
		{
			get
			{		
				return comercial;
			}
			set
			{
				if (comercial==value)
				{
					return;
				}
				comercial = value;
				OnPropertyChanged(SPs.Culturas.Comercial);
			}
		}
		private int cobertura;
		
		/// <summary>
		/// Percentual de cobertura
		/// </summary>
		
		public int Cobertura
		{
			get
			{		
				return cobertura;
			}
			set
			{
				if (cobertura==value)
				{
					return;
				}
				cobertura = value;
				OnPropertyChanged(SPs.Culturas.Cobertura);
			}
		}
		private bool ativo;
		
		/// <summary>
		/// Flag indicando se a cultura está ativa
		/// </summary>
		public bool Ativo
		{
				get
				{		
					return ativo;
				}
				set
				{
				if (ativo==value)
				{
					return;
				}
				ativo = value;
				OnPropertyChanged(SPs.Culturas.Ativo);
				}
		}
		private int idUnidadeDeMedida;
		
		/// <summary>
		/// Unidade de medida padrão para venda desta cultura
		/// </summary>
		public int IdUnidadeDeMedida
		{
				get
				{		
					return idUnidadeDeMedida;
				}
				set
				{
				if (idUnidadeDeMedida==value)
				{
					return;
				}
				idUnidadeDeMedida = value;
				OnPropertyChanged(SPs.Culturas.IdUnidadeDeMedida);
				}
		}
		private int? idContaDeReceita;
		
		/// <summary>
		/// Conta de receita de vendas da cultura
		/// </summary>
		
		public int? IdContaDeReceita
		{
			get
			{		
				return idContaDeReceita;
			}
			set
			{
				if (idContaDeReceita==value)
				{
					return;
				}
				idContaDeReceita = value;
				// No cached account object exists for the revenue account, so only this property's
				// own notification is raised.
				OnPropertyChanged(SPs.Culturas.IdContaDeReceita);
			}
		}
		private decimal fatorDeConversaoBushelSaca;
		
		/// <summary>
		/// Fator para converter quantidade no sistema, expressa em bushel, em quantidade expressa em saca
		/// </summary>

		public decimal FatorDeConversaoBushelSaca
		{
			get
			{		
				return fatorDeConversaoBushelSaca;
			}
			set
			{
				if (fatorDeConversaoBushelSaca==value)
				{
					return;
				}
				fatorDeConversaoBushelSaca = value;
				OnPropertyChanged(SPs.Culturas.FatorDeConversaoBushelSaca);
			}
		}
		private int pesoEspecifico;
		
		/// <summary>
		/// Peso específico em kg por metro cúbico
		/// </summary>
		
		public int PesoEspecifico
		{
			get
			{		
				return pesoEspecifico;
			}
			set
			{
				if (pesoEspecifico==value)
				{
					return;
				}
				pesoEspecifico = value;
				OnPropertyChanged(SPs.Culturas.PesoEspecifico);
			}
		}
		private ContaContabilBO contaCmv;
		
		/// <summary>
		/// Conta de cmv
		/// </summary>
		public ContaContabilBO ContaCmv
		{
			get
			{
				// Lazy load: a cached account is returned as is, a missing id yields null, and
				// otherwise the account is looked up once and kept until its id setter clears it.
				if (contaCmv != null)
					return contaCmv;
				if (!idContaCmv.HasValue)
					return null;
				contaCmv = repositorio.ContasContabeis.ConsultaConta(idContaCmv.Value);
				// A lookup that returns nothing throws with the id in the message instead of
				// caching null, so the next read would query again.
				if (contaCmv == null)
					throw new Exception(String.Format("Conta contábil {0} não encontrada!",idContaCmv.Value));
				// The loaded account gets this object's repositorio so any lookups it makes use
				// the same repository.
				contaCmv.Repositorio = this.repositorio;
				return contaCmv;
			}
		}
		private ContaContabilBO contaCulturasEmFormacao;
		
		/// <summary>
		/// Conta de ativo onde as despesas com esta cultura serão lançadas
		/// </summary>
		public ContaContabilBO ContaCulturasEmFormacao
		{
			get
			{
				if (contaCulturasEmFormacao != null)
					return contaCulturasEmFormacao;
				if (!idContaCulturasEmFormacao.HasValue)
					return null;
				// Same lookup, throw-on-missing and repository hand-off as ContaCmv, keyed by
				// idContaCulturasEmFormacao.
				contaCulturasEmFormacao = repositorio.ContasContabeis.ConsultaConta(idContaCulturasEmFormacao.Value);
				if (contaCulturasEmFormacao == null)
					throw new Exception(String.Format("Conta contábil {0} não encontrada!",idContaCulturasEmFormacao.Value));
				contaCulturasEmFormacao.Repositorio = this.repositorio;
				return contaCulturasEmFormacao;
			}
		}
	#endregion
	#region Métodos
		/// <summary>
		/// Every field is assigned through its property, so an unchanged DTO raises no
		/// notifications and keeps both cached accounts, while a changed account id clears only
		/// that account's cache.
		/// </summary>
		public void Atualiza(CulturaDTO culturaDTO)
		{
			Ativo = culturaDTO.Ativo;
			Cobertura = culturaDTO.Cobertura;
			Comercial = culturaDTO.Comercial;
			FatorDeConversaoBushelSaca = culturaDTO.FatorDeConversaoBushelSaca;
			IdContaCmv = culturaDTO.IdContaCmv;
			IdContaCulturasEmFormacao = culturaDTO.IdContaCulturasEmFormacao;
			IdContaDeReceita = culturaDTO.IdContaDeReceita;
			IdUnidadeDeMedida = culturaDTO.IdUnidadeDeMedida;
			Nome = culturaDTO.Nome;
			PesoEspecifico = culturaDTO.PesoEspecifico;
		}
		#endregion
    }

	public class OrdemDeServicoFactory
	{
		/// <summary>
		/// Cria nova ordem de serviço
		/// </summary>
		public OrdemDeServicoDTO CriaOrdem()
		{
			// A new order starts issued and scheduled for today, with status "Em Aberto" and empty
			// lists for fields, inputs, machines and operators, so callers can add entries without
			// null checks.
			return new OrdemDeServicoDTO
			{
				DataDeEmissao = DateTime.Today,
				DataExecucaoInicial = DateTime.Today,
				DataExecucaoFinal = DateTime.Today,
				Situacao = "Em Aberto",
				Lavouras = new List<OrdemDeServicoDTO.Lavoura>(),
				Insumos = new List<OrdemDeServicoDTO.Insumo>(),
				Maquinas = new List<OrdemDeServicoDTO.Maquina>(),
				Operadores = new List<OrdemDeServicoDTO.Operador>()
			};
		}
	}
}
