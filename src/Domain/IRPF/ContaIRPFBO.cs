/*
 * Represents one account in an IRPF chart of accounts that is arranged as a tree, where each
 * account points to its parent through IdContaMae. Setters record a new value and call
 * PropertyChanges for the property and for the derived flags or lists that depend on it. Derived
 * values such as synthetic status, child lists and the next reduced code are read from the
 * repository each time they are asked for. Atualiza copies a DTO into the object,
 * AtualizaContasSubordinadas pushes the parent's data down the subtree, and Valida gathers every
 * rule that fails into one exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DataTransfer.DTO;
using Infra.TypeExtension;

namespace Domain.IRPF
{
    public class ContaIRPFBO : BasicBO
    {
        private int codigoReduzido;
        public int CodigoReduzido
        {
            get => codigoReduzido;
            set
            {
                if (codigoReduzido == value)
                {
                    return;
                }

                codigoReduzido = value;
                PropertyChanges(nameof(CodigoReduzido));
            }
        }

        private int? idContaMae;
        public int? IdContaMae
        {
            get => idContaMae;
            set
            {
                if (idContaMae == value)
                {
                    return;
                }

                idContaMae = value;
                // A new parent changes which accounts point here, so both child lists are notified
                // before the property itself.
                PropertyChanges(nameof(ContasSubordinadas));
                PropertyChanges(nameof(ContasSubordinadasTodosOsGraus));
                PropertyChanges(nameof(IdContaMae));
            }
        }

        private string natureza;
        public string Natureza
        {
            get => natureza;
            set
            {
                if (natureza == value)
                {
                    return;
                }

                natureza = value;
                PropertyChanges(nameof(Natureza));
            }
        }

        private string nome;
        public string Nome
        {
            get => nome;
            set
            {
                if (nome == value)
                {
                    return;
                }

                nome = value;
                PropertyChanges(nameof(Nome));
            }
        }
        
        private int sequenciaClassificacao;
        public int SequenciaClassificacao
        {
            get => sequenciaClassificacao;
            set
            {
                if (sequenciaClassificacao == value)
                {
                    return;
                }

                sequenciaClassificacao = value;
                PropertyChanges(nameof(SequenciaClassificacao));
            }
        }

        private int grau;
        public int Grau
        {
            get => grau;
            set
            {
                if (grau == value)
                {
                    return;
                }

                grau = value;
                // IsContaSintetica depends on Grau, so its notification goes out along with
                // Grau's.
                PropertyChanges(nameof(IsContaSintetica));
                PropertyChanges(nameof(Grau));
            }
        }

        private bool ativa;
        public bool Ativa
        {
            get => ativa;
            set
            {
                if (ativa == value)
                {
                    return;
                }

                ativa = value;
                PropertyChanges(nameof(Ativa));
            }
        }

        private string grupoDDRE;
        public string GrupoDoDRE
        {
            get => grupoDDRE;
            set
            {
                if (grupoDDRE == value)
                {
                    return;
                }

                grupoDDRE = value;
                // All three DRE flags are computed from GrupoDoDRE.
                PropertyChanges(nameof(IsDespesa));
                PropertyChanges(nameof(IsResultado));
                PropertyChanges(nameof(IsReceita));
                PropertyChanges(nameof(GrupoDoDRE));
            }
        }

        private string classificacao;
        public string Classificacao
        {
            get => classificacao;
            set
            {
                if (classificacao == value)
                {
                    return;
                }

                classificacao = value;
                PropertyChanges(nameof(IsAtivo));
                PropertyChanges(nameof(IsPassivo));
                PropertyChanges(nameof(Classificacao));
            }
        }

        private string classificacaoDestino;
        public string ClassificacaoDestino
        {
            get => classificacaoDestino;
            set
            {
                if (classificacaoDestino == value)
                {
                    return;
                }

                classificacaoDestino = value;
                PropertyChanges(nameof(ClassificacaoDestino));
            }
        }

        /// <summary>
        /// An account is an asset when Left(1) of its classification is "1", and a liability when
        /// it is "2". A null or empty classification makes both flags false.
        /// </summary>
        public bool IsAtivo => !string.IsNullOrEmpty(Classificacao) && Classificacao.Left(1) == "1";

        public bool IsPassivo => !string.IsNullOrEmpty(Classificacao) && Classificacao.Left(1) == "2";

        /// <summary>
        /// Holds the system parameter once it has been read, so the repository is queried once per
        /// instance at most.
        /// </summary>
        private bool? isCodigoReduzidoAutomatico;

        public bool IsCodigoReduzidoAutomatico
        {
            get
            {
                if (isCodigoReduzidoAutomatico is object)
                {
                    return (bool)isCodigoReduzidoAutomatico;
                }

                // Reads the CONTA_IRPF_CODIGO_REDUZIDO_AUTOMATICO parameter on the first access
                // and stores it for later calls.
                isCodigoReduzidoAutomatico = repositorio.ParametrosDeSistema.ValorDeParametroAsBool("CONTA_IRPF_CODIGO_REDUZIDO_AUTOMATICO");
                return (bool)isCodigoReduzidoAutomatico;
            }
        }

        /// <summary>
        /// Compares against the highest grade in the repository, which is queried on every read.
        /// Any account above the deepest level is synthetic; for example, grade 2 is synthetic when
        /// the highest grade is 4.
        /// </summary>
        public bool IsContaSintetica => Grau < repositorio.ContasIRPF.ConsultaMaiorGrau();

        public bool IsDespesa => GrupoDoDRE == "DESPESAS";

        public bool IsReceita => GrupoDoDRE == "RECEITAS";

        public bool IsResultado => IsReceita || IsDespesa;

        /// <summary>
        /// Lists only direct children, meaning accounts whose IdContaMae equals this Id. Any
        /// exception from the repository gives an empty list instead.
        /// </summary>
        public List<ContaIRPFBO> ContasSubordinadas
        {
            get
            {
                try
                {
                    return repositorio.ContasIRPF.ListaContas().Where(c => c.IdContaMae.HasValue && c.IdContaMae.Value == Id).ToList();
                }
                catch
                {
                    return new List<ContaIRPFBO>();
                }
            }
        }

        /// <summary>
        /// Lists all descendants: first the direct children, then each child's own descendants,
        /// taken child by child. An exception at any level gives an empty list for that level.
        /// </summary>
        public List<ContaIRPFBO> ContasSubordinadasTodosOsGraus
        {
            get
            {
                try
                {
                    var contasSubordinadas = repositorio.ContasIRPF.ListaContas().Where(c => c.IdContaMae == Id).ToList();
                    var contasSubordinadasDoGrauSeguinte = new List<ContaIRPFBO>();
                    foreach (var cs in contasSubordinadas)
                    {
                        contasSubordinadasDoGrauSeguinte.AddRange(cs.ContasSubordinadasTodosOsGraus);
                    }
                    contasSubordinadas.AddRange(contasSubordinadasDoGrauSeguinte);
                    return contasSubordinadas;
                }
                catch
                {
                    return new List<ContaIRPFBO>();
                }
            }
        }

        /// <summary>
        /// Next free code is the highest existing one plus one; if the highest is 57, this returns
        /// 58.
        /// </summary>
        public int GeraCodigoReduzido() => repositorio.ContasIRPF.ConsultaMaiorCodigoReduzido() + 1;

        /// <summary>
        /// Copies every field through its setter, so each field that changes is notified the same
        /// way as a manual edit.
        /// </summary>
        public void Atualiza(ContaIRPFDTO contaDTO)
        {
            Ativa = contaDTO.Ativa;
            Classificacao = contaDTO.Classificacao;
            ClassificacaoDestino = contaDTO.ClassificacaoDestino;
            CodigoReduzido = contaDTO.CodigoReduzido;
            GrupoDoDRE = contaDTO.GrupoDoDRE;
            Grau = contaDTO.Grau;
            IdContaMae = contaDTO.IdContaMae;
            Natureza = contaDTO.Natureza;
            Nome = contaDTO.Nome;
            SequenciaClassificacao = contaDTO.SequenciaClassificacao;
            TimeStamp = contaDTO.TimeStamp;
        }

        /// <summary>
        /// Keys of graus are grade numbers. Enumerable.Max throws on an empty dictionary, so at
        /// least one grade is required.
        /// </summary>
        public void AtualizaContasSubordinadas(IDictionary<int, GrauDeContaContabilDTO> graus)
        {
            var grauMaximo = graus.Values.Max(g => g.Grau);

            // Builds a child's classification by padding its sequence to the grade's digit count
            // and appending it after this account's classification. For example, "1.01" with 3
            // digits and sequence 7 gives "1.01.007". Zero digits gives null.
            string montaClassificacao(int digitosDoGrau, int sequencia)
            {
                if (digitosDoGrau == 0)
                {
                    return null;
                }

                string modelo = new string('0', digitosDoGrau);
                string numeracaoFormatada = sequencia.ToString(modelo);
                return !string.IsNullOrEmpty(Classificacao) ? $"{Classificacao}.{numeracaoFormatada}" : numeracaoFormatada;
            }

            foreach (var cs in ContasSubordinadas)
            {
                // The child receives this account's repository so that its own child lookup and
                // grade checks can query it during the recursion below.
                cs.Repositorio = repositorio;
                cs.GrupoDoDRE = GrupoDoDRE;
                cs.Natureza = Natureza;                
                // Grau is assigned before the limit check, so a child that breaks the limit keeps
                // the new grade when the exception is thrown.
                cs.Grau = Grau + 1;
                if (cs.Grau > grauMaximo)
                {
                    throw new Exception("Limite de graus ultrapassado!");
                }
                // Throws if the grade is not in the dictionary or if its Digitos has no value.
                int digitosDoGrau = graus[cs.Grau].Digitos.Value;
                cs.Classificacao = montaClassificacao(digitosDoGrau, cs.SequenciaClassificacao);
                // Recurses depth-first, so grandchildren build on the classification just assigned
                // to their parent.
                cs.AtualizaContasSubordinadas(graus);
            }
        }

        /// <summary>
        /// Checks every rule before failing, so the thrown message lists all problems, one per
        /// line.
        /// </summary>
        public void Valida()
        {
            var valida = new StringBuilder();

            // A missing reduced code is an error only when codes are not generated automatically
            // and the account is analytic, meaning it is at the deepest grade.
            if (!IsCodigoReduzidoAutomatico && !IsContaSintetica)
            {
                if (CodigoReduzido == 0)
                {
                    valida.AppendLine("Código reduzido não informado!");
                }
            }

            // Zero counts as "not informed", so only nonzero codes are checked for uniqueness
            // against other accounts.
            if (CodigoReduzido != 0 && repositorio.ContasIRPF.ListaContas().Any(c => c.CodigoReduzido == CodigoReduzido && c.Id != Id))
            {
                valida.AppendLine("Código reduzido já utilizado!");
            }

            // Null IdContaMae passes this check, but 0 is rejected.
            if (IdContaMae == 0)
            {
                valida.AppendLine("Conta mãe não informada!");
            }

            // An account cannot be its own parent.
            if (IdContaMae == Id)
            {
                valida.AppendLine("Conta mãe inválida!");
            }

            if (SequenciaClassificacao == 0)
            {
                valida.AppendLine("Classificação inválida!");
            }

            // Classifications must be unique across all other accounts. The comparison also
            // matches null against null.
            if (repositorio.ContasIRPF.ListaContas().Count(c => c.Classificacao == Classificacao && c.Id != Id) > 0)
            {
                valida.AppendLine("Classificação já utilizada!");
            }

            if (string.IsNullOrEmpty(Nome))
            {
                valida.AppendLine("Nome não informado!");
            }

            if (valida.Length > 0)
            {
                throw new Exception(valida.ToString());
            }
        }
    }
}
