/*
 * Holds a cash-flow statement account that belongs to a group. The group is loaded lazily from the
 * repository by IdGrupo and cached until IdGrupo changes. The sign of the account is read from the
 * prefix of its Nome.
 */
using System;

using Infra.TypeExtension;

namespace Domain.Financeiro
{
    public class ContaDaDemonstracaoDeFluxoDeCaixaBO : BasicBO
    {
		private int idGrupo;
		private GrupoDaDemonstracaoDeFluxoDeCaixaBO grupo;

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
				// Object.Equals on arrays compares references, so a new array with the same bytes
				// still counts as a change.
				if (Object.Equals(timeStamp, value)) { return; }
				timeStamp = value;
				ln(jr.TimeStamp);
			}
		}
		
		public int IdGrupo
		{
			get { return idGrupo; }
			set
			{
				if (idGrupo == value) { return; }
				idGrupo = value;
				ln(jr.Grupo);
				ln(jr.IdGrupo);
				// Dropping the cached group makes the next Grupo read load the one matching the
				// new IdGrupo.
				grupo = null;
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
				// IsIngresso and IsDesembolso are derived from Nome, so they are passed to ln
				// along with it.
				ln(jr.IsIngresso);
				ln(jr.IsDesembolso);
				ln(jr.Nome);
			}
		}

		public GrupoDaDemonstracaoDeFluxoDeCaixaBO Grupo
		{
			get
			{
				if (grupo != null) { return grupo; }
				// The group is loaded on first read. If none is found, an exception is thrown, and
				// a Repositorio the group already has is kept.
				grupo = repositorio.GruposDaDemonstracaoDeFluxoDeCaixa.ConsultaGrupo(idGrupo);
				if (grupo == null) { throw new Exception($"Grupo da DFC {idGrupo} não encontrado!"); }
				grupo.Repositorio = grupo.Repositorio ?? repositorio;
				return grupo;
			}
		}

		public bool IsIngresso
		{
			// This compares the first three characters returned by Left, so "(+) Vendas" is an
			// ingresso and "(-) Compras" is a desembolso.
			get	{return Nome.Left(3) == "(+)";}
		}

		public bool IsDesembolso
		{
			get	{return Nome.Left(3) == "(-)";}
		}
    }
}
