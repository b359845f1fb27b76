/*
 * Business object for an eSocial revenue code. Each setter records a change through MarcaAlteracao
 * only when the value really differs, so Atualiza marks only fields the DTO changed. The debit
 * account is loaded lazily from the repository and cached.
 */
using DataTransfer;
using DataTransfer.DTO;

namespace Domain.Financeiro
{
	public class ReceitaESocialBO : BasicBO
	{
		private string codigo;
		public string Codigo
		{
			get => codigo;
			set { if (!string.Equals(codigo, value)) { codigo = value; MarcaAlteracao(JsonHelper.Codigo); } }
		}

		private string descricao;
		public string Descricao
		{
			get => descricao;
			set { if (!string.Equals(descricao, value)) { descricao = value; MarcaAlteracao(JsonHelper.Descricao); } }
		}

		private int? idContaDebito;
		private ContabilidadeGerencial.ContaContabilBO contaDebito;
		public int? IdContaDebito
		{
			get => idContaDebito;
			set
			{
				// A new id marks both debit fields changed and drops the cached account, so the
				// next ContaDebito read reloads it.
				if (idContaDebito != value)
				{
					idContaDebito = value;
					MarcaAlteracao(JsonHelper.ContaDebito);
					MarcaAlteracao(JsonHelper.IdContaDebito);
					contaDebito = null;
				}
			}
		}
		public ContabilidadeGerencial.ContaContabilBO ContaDebito
		{
			get
			{
				if (contaDebito != null)
				{
					return contaDebito;
				}
				if (!idContaDebito.HasValue)
				{
					return null;
				}
				contaDebito = repositorio.ContasContabeis.ConsultaConta(idContaDebito.Value);
				if (contaDebito == null)
				{
					return null;
				}
				// A loaded account without a repository receives this object's one.
				contaDebito.Repositorio = contaDebito.Repositorio ?? repositorio;
				return contaDebito;
			}
		}

		public void Atualiza(ReceitaESocialDTO receitaDTO)
		{
			Codigo = receitaDTO.Codigo;
			Descricao = receitaDTO.Descricao;
			IdContaDebito = receitaDTO.IdContaDebito;
			TimeStamp = receitaDTO.TimeStamp;
		}
	}
}
