/*
 * Holds one tax classification record as a business object. Each property setter raises a change
 * notification through the inherited NotificaPropriedadeAlterada, but only when the new value
 * differs from the stored one. Atualiza is the bulk path: it copies each value from a
 * ClasseTributariaDTO through the public setters, so a refresh notifies only for properties that
 * really changed, and then copies TimeStamp. The state is a flat set of strings, two optional
 * decimals, three optional dates and a long run of boolean flags.
 */
namespace Domain.Vendas {
	using System;
	using DataTransfer.DTO;

	public class ClasseTributariaBO : BasicBO {
		/// <summary>
		/// Fields start at their type defaults: 0 for idCST, null for the strings, decimals and
		/// dates, and false for every flag. A fresh instance therefore reads as empty until
		/// Atualiza or the setters run.
		/// </summary>
		private int idCST = default;
		private string codigo = default;
		private string nome = default;
		private string descricao = default;
		private string tipo = default;
		private decimal? pRedIBS = default;
		private decimal? pRedCBS = default;
		private string indRedutorBC = default;
		private bool isgTribRegular = default;
		private bool isgCredPresOper = default;
		private bool isgMonoPadrao = default;
		private bool isgMonoReten = default;
		private bool isgMonoRet = default;
		private bool isgMonoDif = default;
		private bool isgEstornoCred = default;
		private string creditoPara = default;
		private DateTime? inicioVigencia = default;
		private DateTime? fimVigencia = default;
		private DateTime? dataAtualizacao = default;
		private bool isNFeABI = default;
		private bool isNFe = default;
		private bool isNFCe = default;
		private bool isCTe = default;
		private bool isCTeOS = default;
		private bool isBPe = default;
		private bool isBPeTA = default;
		private bool isBPeTM = default;
		private bool isNF3e = default;
		private bool isNFSe = default;
		private bool isNFSeVia = default;
		private bool isNFCom = default;
		private bool isNFAg = default;
		private bool isNFGas = default;
		private bool isDERE = default;

		/// <summary>
		/// Uses int equality, so assigning the current value raises no notification. This includes
		/// assigning 0 to a new instance.
		/// </summary>
		public int IdCST {
			get => idCST;
			set {
				if (idCST == value) {
					return;
				}

				idCST = value;
				NotificaPropriedadeAlterada(Properties.IdCST);
			}
		}

		/// <summary>
		/// Strings are compared ordinally, character by character with case. Changing "a" to "A"
		/// notifies. Null to null does not notify. Null to an empty string does notify, because
		/// string.Equals treats them as different.
		/// </summary>
		public string Codigo {
			get => codigo;
			set {
				if (string.Equals(codigo, value, StringComparison.Ordinal)) {
					return;
				}

				codigo = value;
				NotificaPropriedadeAlterada(Properties.Codigo);
			}
		}

		public string Nome {
			get => nome;
			set {
				if (string.Equals(nome, value, StringComparison.Ordinal)) {
					return;
				}

				nome = value;
				NotificaPropriedadeAlterada(Properties.Nome);
			}
		}

		public string Descricao {
			get => descricao;
			set {
				if (string.Equals(descricao, value, StringComparison.Ordinal)) {
					return;
				}

				descricao = value;
				NotificaPropriedadeAlterada(Properties.Descricao);
			}
		}

		public string Tipo {
			get => tipo;
			set {
				if (string.Equals(tipo, value, StringComparison.Ordinal)) {
					return;
				}

				tipo = value;
				NotificaPropriedadeAlterada(Properties.Tipo);
			}
		}

		/// <summary>
		/// Uses lifted decimal equality. Null equals null, but null differs from 0. Scale is
		/// ignored, so replacing 1.0 with 1.00 raises no notification and the stored 1.0 is kept.
		/// </summary>
		public decimal? PRedIBS {
			get => pRedIBS;
			set {
				if (pRedIBS == value) {
					return;
				}

				pRedIBS = value;
				NotificaPropriedadeAlterada(Properties.PRedIBS);
			}
		}

		public decimal? PRedCBS {
			get => pRedCBS;
			set {
				if (pRedCBS == value) {
					return;
				}

				pRedCBS = value;
				NotificaPropriedadeAlterada(Properties.PRedCBS);
			}
		}

		public string IndRedutorBC {
			get => indRedutorBC;
			set {
				if (string.Equals(indRedutorBC, value, StringComparison.Ordinal)) {
					return;
				}

				indRedutorBC = value;
				NotificaPropriedadeAlterada(Properties.IndRedutorBC);
			}
		}

		/// <summary>
		/// This flag and each boolean after it return early on an equal value, so listeners see one
		/// notification per real change.
		/// </summary>
		public bool IsgTribRegular {
			get => isgTribRegular;
			set {
				if (isgTribRegular == value) {
					return;
				}

				isgTribRegular = value;
				NotificaPropriedadeAlterada(Properties.IsgTribRegular);
			}
		}

		public bool IsgCredPresOper {
			get => isgCredPresOper;
			set {
				if (isgCredPresOper == value) {
					return;
				}

				isgCredPresOper = value;
				NotificaPropriedadeAlterada(Properties.IsgCredPresOper);
			}
		}

		public bool IsgMonoPadrao {
			get => isgMonoPadrao;
			set {
				if (isgMonoPadrao == value) {
					return;
				}

				isgMonoPadrao = value;
				NotificaPropriedadeAlterada(Properties.IsgMonoPadrao);
			}
		}

		public bool IsgMonoReten {
			get => isgMonoReten;
			set {
				if (isgMonoReten == value) {
					return;
				}

				isgMonoReten = value;
				NotificaPropriedadeAlterada(Properties.IsgMonoReten);
			}
		}

		public bool IsgMonoRet {
			get => isgMonoRet;
			set {
				if (isgMonoRet == value) {
					return;
				}

				isgMonoRet = value;
				NotificaPropriedadeAlterada(Properties.IsgMonoRet);
			}
		}

		public bool IsgMonoDif {
			get => isgMonoDif;
			set {
				if (isgMonoDif == value) {
					return;
				}

				isgMonoDif = value;
				NotificaPropriedadeAlterada(Properties.IsgMonoDif);
			}
		}

		public bool IsgEstornoCred {
			get => isgEstornoCred;
			set {
				if (isgEstornoCred == value) {
					return;
				}

				isgEstornoCred = value;
				NotificaPropriedadeAlterada(Properties.IsgEstornoCred);
			}
		}

		public string CreditoPara {
			get => creditoPara;
			set {
				if (string.Equals(creditoPara, value, StringComparison.Ordinal)) {
					return;
				}

				creditoPara = value;
				NotificaPropriedadeAlterada(Properties.CreditoPara);
			}
		}

		/// <summary>
		/// DateTime? equality compares only ticks and ignores DateTimeKind. Setting a value with
		/// the same ticks but a different Kind neither notifies nor replaces the stored value.
		/// </summary>
		public DateTime? InicioVigencia {
			get => inicioVigencia;
			set {
				if (inicioVigencia == value) {
					return;
				}

				inicioVigencia = value;
				NotificaPropriedadeAlterada(Properties.InicioVigencia);
			}
		}

		public DateTime? FimVigencia {
			get => fimVigencia;
			set {
				if (fimVigencia == value) {
					return;
				}

				fimVigencia = value;
				NotificaPropriedadeAlterada(Properties.FimVigencia);
			}
		}

		public DateTime? DataAtualizacao {
			get => dataAtualizacao;
			set {
				if (dataAtualizacao == value) {
					return;
				}

				dataAtualizacao = value;
				NotificaPropriedadeAlterada(Properties.DataAtualizacao);
			}
		}

		/// <summary>
		/// The flags from here down to IsDERE each notify under their own Properties member. A new
		/// flag needs a field, a property built like these and a line in Atualiza, or the DTO will
		/// never refresh it.
		/// </summary>
		public bool IsNFeABI {
			get => isNFeABI;
			set {
				if (isNFeABI == value) {
					return;
				}

				isNFeABI = value;
				NotificaPropriedadeAlterada(Properties.IsNFeABI);
			}
		}

		public bool IsNFe {
			get => isNFe;
			set {
				if (isNFe == value) {
					return;
				}

				isNFe = value;
				NotificaPropriedadeAlterada(Properties.IsNFe);
			}
		}

		public bool IsNFCe {
			get => isNFCe;
			set {
				if (isNFCe == value) {
					return;
				}

				isNFCe = value;
				NotificaPropriedadeAlterada(Properties.IsNFCe);
			}
		}

		public bool IsCTe {
			get => isCTe;
			set {
				if (isCTe == value) {
					return;
				}

				isCTe = value;
				NotificaPropriedadeAlterada(Properties.IsCTe);
			}
		}

		public bool IsCTeOS {
			get => isCTeOS;
			set {
				if (isCTeOS == value) {
					return;
				}

				isCTeOS = value;
				NotificaPropriedadeAlterada(Properties.IsCTeOS);
			}
		}

		public bool IsBPe {
			get => isBPe;
			set {
				if (isBPe == value) {
					return;
				}

				isBPe = value;
				NotificaPropriedadeAlterada(Properties.IsBPe);
			}
		}

		public bool IsBPeTA {
			get => isBPeTA;
			set {
				if (isBPeTA == value) {
					return;
				}

				isBPeTA = value;
				NotificaPropriedadeAlterada(Properties.IsBPeTA);
			}
		}

		public bool IsBPeTM {
			get => isBPeTM;
			set {
				if (isBPeTM == value) {
					return;
				}

				isBPeTM = value;
				NotificaPropriedadeAlterada(Properties.IsBPeTM);
			}
		}

		public bool IsNF3e {
			get => isNF3e;
			set {
				if (isNF3e == value) {
					return;
				}

				isNF3e = value;
				NotificaPropriedadeAlterada(Properties.IsNF3e);
			}
		}

		public bool IsNFSe {
			get => isNFSe;
			set {
				if (isNFSe == value) {
					return;
				}

				isNFSe = value;
				NotificaPropriedadeAlterada(Properties.IsNFSe);
			}
		}

		public bool IsNFSeVia {
			get => isNFSeVia;
			set {
				if (isNFSeVia == value) {
					return;
				}

				isNFSeVia = value;
				NotificaPropriedadeAlterada(Properties.IsNFSeVia);
			}
		}

		public bool IsNFCom {
			get => isNFCom;
			set {
				if (isNFCom == value) {
					return;
				}

				isNFCom = value;
				NotificaPropriedadeAlterada(Properties.IsNFCom);
			}
		}

		public bool IsNFAg {
			get => isNFAg;
			set {
				if (isNFAg == value) {
					return;
				}

				isNFAg = value;
				NotificaPropriedadeAlterada(Properties.IsNFAg);
			}
		}

		public bool IsNFGas {
			get => isNFGas;
			set {
				if (isNFGas == value) {
					return;
				}

				isNFGas = value;
				NotificaPropriedadeAlterada(Properties.IsNFGas);
			}
		}

		/// <summary>
		/// Follows the same guard-and-notify pattern as the other flags; the getter is simply
		/// written on the declaration line.
		/// </summary>
		public bool IsDERE { get => isDERE;
			set {
				if (isDERE == value) {
					return;
				}

				isDERE = value;
				NotificaPropriedadeAlterada(Properties.IsDERE);
			}}

		/// <summary>
		/// Assigns through the properties rather than the fields, so the equality guards decide
		/// which notifications fire; passing an identical DTO produces none. Assignments run in the
		/// listed order. A null dto throws NullReferenceException on the first read, before
		/// anything changes.
		/// </summary>
		public void Atualiza(ClasseTributariaDTO dto) {
			IdCST = dto.IdCST;
			Codigo = dto.Codigo;
			Nome = dto.Nome;
			Descricao = dto.Descricao;
			Tipo = dto.Tipo;
			PRedIBS = dto.PRedIBS;
			PRedCBS = dto.PRedCBS;
			IndRedutorBC = dto.IndRedutorBC;
			IsgTribRegular = dto.IsgTribRegular;
			IsgCredPresOper = dto.IsgCredPresOper;
			IsgMonoPadrao = dto.IsgMonoPadrao;
			IsgMonoReten = dto.IsgMonoReten;
			IsgMonoRet = dto.IsgMonoRet;
			IsgMonoDif = dto.IsgMonoDif;
			IsgEstornoCred = dto.IsgEstornoCred;
			CreditoPara = dto.CreditoPara;
			InicioVigencia = dto.InicioVigencia;
			FimVigencia = dto.FimVigencia;
			DataAtualizacao = dto.DataAtualizacao;
			IsNFeABI = dto.IsNFeABI;
			IsNFe = dto.IsNFe;
			IsNFCe = dto.IsNFCe;
			IsCTe = dto.IsCTe;
			IsCTeOS = dto.IsCTeOS;
			IsBPe = dto.IsBPe;
			IsBPeTA = dto.IsBPeTA;
			IsBPeTM = dto.IsBPeTM;
			IsNF3e = dto.IsNF3e;
			IsNFSe = dto.IsNFSe;
			IsNFSeVia = dto.IsNFSeVia;
			IsNFCom = dto.IsNFCom;
			IsNFAg = dto.IsNFAg;
			IsNFGas = dto.IsNFGas;
			IsDERE = dto.IsDERE;
			// TimeStamp is copied after every other value. It is declared outside this class, so
			// whether assigning it raises a notification is decided there.
			TimeStamp = dto.TimeStamp;
		}
	}
}
