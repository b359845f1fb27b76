/*
 * Tax-class record: code, name, CST link, nullable validity and update dates, a string reducer
 * indicator, nullable CBS and IBS reduction percentages, and one bool flag per document model and
 * per tax group. It holds data only.
 */
using System;

namespace DataTransfer.DTO
{
	public class ClasseTributariaDTO
	{
		public string Codigo { get; set; }
		public string CreditoPara { get; set; }
		public DateTime? DataAtualizacao { get; set; }
		public string Descricao { get; set; }
		public DateTime? FimVigencia { get; set; }
		public int Id { get; set; }
		public int IdCST { get; set; }
		/// <summary>
		/// A string, not a bool like the Is* flags.
		/// </summary>
		public string IndRedutorBC { get; set; }
		public DateTime? InicioVigencia { get; set; }
		public bool IsBPe { get; set; }
		public bool IsBPeTA { get; set; }
		public bool IsBPeTM { get; set; }
		public bool IsCTe { get; set; }
		public bool IsCTeOS { get; set; }
		public bool IsDERE { get; set; }
		public bool IsNF3e { get; set; }
		public bool IsNFAg { get; set; }
		public bool IsNFCe { get; set; }
		public bool IsNFCom { get; set; }
		public bool IsNFGas { get; set; }
		public bool IsNFSe { get; set; }
		public bool IsNFSeVia { get; set; }
		public bool IsNFe { get; set; }
		public bool IsNFeABI { get; set; }
		public bool IsgCredPresOper { get; set; }
		public bool IsgEstornoCred { get; set; }
		public bool IsgMonoDif { get; set; }
		public bool IsgMonoPadrao { get; set; }
		public bool IsgMonoRet { get; set; }
		public bool IsgMonoReten { get; set; }
		public bool IsgTribRegular { get; set; }
		public string Nome { get; set; }
		/// <summary>
		/// Nullable, so an absent reduction stays distinct from a reduction of 0.
		/// </summary>
		public decimal? PRedCBS { get; set; }
		public decimal? PRedIBS { get; set; }
		public byte[] TimeStamp { get; set; }
		public string Tipo { get; set; }
	}
}
