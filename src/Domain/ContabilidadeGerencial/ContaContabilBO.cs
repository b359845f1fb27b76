/*
 * Models a ledger account as a serializable business object whose setters ignore unchanged values
 * and raise change notifications for the property itself and for each computed property that reads
 * it, so bound views refresh derived flags too. The derived flags compare GrupoDoDRE,
 * GrupoDeOrcamentoAgricola or the start of Classificacao against fixed strings. The hierarchy
 * members query the repository on every read and find children whose IdContaMae equals this
 * account's Id. Atualiza copies a DTO in through the setters. AtualizaContasSubordinadas pushes
 * the parent's grouping fields, grade and a rebuilt classification code down through every
 * descendant, one level at a time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

using DataTransfer.DTO;
using Infra.TypeExtension;
using Domain.interfaces;
using Domain.IRPF;

namespace Domain.ContabilidadeGerencial
{
    [DataContract]
    public class ContaContabilBO : BasicBO
    {
        private int? idContaIrpf;
        /// <summary>
        /// Holds the account loaded by ContaIrpf. It belongs to the current idContaIrpf, which is
        /// why the IdContaIRPF setter clears it.
        /// </summary>
        private ContaIRPFBO contaIRPF;

        #region Propriedades

        [DataMember]
        public int CodigoReduzido
        {
            get { return codigoReduzido; }
            set
            {
                if (codigoReduzido == value) return;

                codigoReduzido = value;

                FirePropertyChanged(nameof(CodigoReduzido));
            }
        }
        int codigoReduzido;

        [DataMember]
        public int? IdContaMae
        {
            get { return idContaMae; }
            set
            {
                if (idContaMae == value) return;

                idContaMae = value;

                FirePropertyChanged(nameof(ContasSubordinadas));
                FirePropertyChanged(nameof(ContasSubordinadasTodosOsGraus));
                FirePropertyChanged(nameof(IdContaMae));
            }
        }
        int? idContaMae;

        [DataMember]
        public string Natureza
        {
            get { return natureza; }
            set
            {
                if (string.Equals(natureza, value, StringComparison.Ordinal)) return;

                natureza = value;

                FirePropertyChanged(nameof(Natureza));
            }
        }
        string natureza;

        [DataMember]
        public string GrupoDeOrcamentoAgricola
        {
            get { return grupoDeOrcamentoAgricola; }
            set
            {
                if (string.Equals(grupoDeOrcamentoAgricola, value, StringComparison.Ordinal)) return;

                grupoDeOrcamentoAgricola = value;

                // ExigeCentroDeCustos reads this field, so listeners are told to re-read it as
                // well.
                FirePropertyChanged(nameof(ExigeCentroDeCustos));
                FirePropertyChanged(nameof(GrupoDeOrcamentoAgricola));
            }
        }
        string grupoDeOrcamentoAgricola;

        [DataMember]
        public string TipoDeCustoVariavel
        {
            get { return tipoDeCustoVariavel; }
            set
            {
                if (string.Equals(tipoDeCustoVariavel, value, StringComparison.Ordinal)) return;

                tipoDeCustoVariavel = value;

                FirePropertyChanged(nameof(TipoDeCustoVariavel));
            }
        }
        string tipoDeCustoVariavel;

        [DataMember]
        public string Nome
        {
            get { return nome; }
            set
            {
                if (string.Equals(nome, value, StringComparison.Ordinal)) return;

                nome = value;

                FirePropertyChanged(nameof(Nome));
            }
        }
        string nome;

        [DataMember]
        public int SequenciaClassificacao
        {
            get { return sequenciaClassificacao; }
            set
            {
                if (sequenciaClassificacao == value) return;

                sequenciaClassificacao = value;

                FirePropertyChanged(nameof(SequenciaClassificacao));
            }
        }
        int sequenciaClassificacao;

        [DataMember]
        public int Grau
        {
            get { return grau; }
            set
            {
                if (grau == value) return;

                grau = value;

                // IsContaSintetica compares Grau with the repository's highest grade, so it is
                // re-announced whenever the grade changes.
                FirePropertyChanged(nameof(IsContaSintetica));
                FirePropertyChanged(nameof(Grau));
            }
        }
        int grau;

        [DataMember]
        public bool Ativa
        {
            get { return ativa; }
            set
            {
                if (ativa == value) return;

                ativa = value;

                FirePropertyChanged(nameof(Ativa));
            }
        }
        bool ativa;

        [DataMember]
        public string GrupoDoDRE
        {
            get { return grupoDoDre; }
            set
            {
                if (string.Equals(grupoDoDre, value, StringComparison.Ordinal)) return;

                grupoDoDre = value;

                // Every DRE flag, ExigeCentroDeCustos, ExigeUnidadeDeNegocios and
                // GrupoDoDreComEbitda read GrupoDoDRE, so each is re-announced before the property
                // itself.
                FirePropertyChanged(nameof(ExigeCentroDeCustos));
                FirePropertyChanged(nameof(ExigeUnidadeDeNegocios));
                FirePropertyChanged(nameof(IsReceitaBruta));
                FirePropertyChanged(nameof(IsDeducoesDaReceitaBruta));
                FirePropertyChanged(nameof(IsCustos));
                FirePropertyChanged(nameof(GrupoDoDreComEbitda));
                FirePropertyChanged(nameof(IsDespesas));
                FirePropertyChanged(nameof(IsCpv));
                FirePropertyChanged(nameof(IsReceitasNaoOperacionais));
                FirePropertyChanged(nameof(IsDespesasNaoOperacionais));
                FirePropertyChanged(nameof(GrupoDoDRE));
            }
        }
        string grupoDoDre;

        [DataMember]
        public string Classificacao
        {
            get { return classificacao; }
            set
            {
                if (string.Equals(classificacao, value, StringComparison.Ordinal)) return;

                classificacao = value;

                // IsAtivo and IsPassivo read the start of Classificacao.
                FirePropertyChanged(nameof(IsAtivo));
                FirePropertyChanged(nameof(IsPassivo));
                FirePropertyChanged(nameof(Classificacao));
            }
        }
        string classificacao;

        [DataMember]
        public string ClassificacaoDestino
        {
            get { return classificacaoDestino; }
            set
            {
                if (string.Equals(classificacaoDestino, value, StringComparison.Ordinal)) return;

                classificacaoDestino = value;

                FirePropertyChanged(nameof(ClassificacaoDestino));
            }
        }
        string classificacaoDestino;

        [DataMember]
        public int? IdContaIRPF
        {
            get { return idContaIrpf; }
            set
            {
                if (idContaIrpf == value) return;

                idContaIrpf = value;
                // Dropping the cached account makes the next ContaIrpf read load the account for
                // the new id instead of returning the old one.
                contaIRPF = null;

                FirePropertyChanged(nameof(ContaIrpf));
                FirePropertyChanged(nameof(IdContaIRPF));
            }
        }
        [DataMember]
        public int? IdContaDaDfc
        {
            get { return idContaDaDfc; }
            set
            {
                if (idContaDaDfc == value) return;

                idContaDaDfc = value;

                FirePropertyChanged(nameof(IdContaDaDfc));
            }
        }
        int? idContaDaDfc;

        [DataMember]
        public bool IsEbitda
        {
            get { return isEbitda; }
            set
            {
                if (isEbitda == value) return;

                isEbitda = value;

                FirePropertyChanged(nameof(GrupoDoDreComEbitda));
                FirePropertyChanged(nameof(IsEbitda));
            }
        }
        bool isEbitda;

        /// <summary>
        /// Finalidade and NivelDeAcesso have no DataMember attribute, so data-contract
        /// serialization leaves them out even though Atualiza fills them.
        /// </summary>
        public string Finalidade
        {
            get { return finalidade; }
            set
            {
                if (string.Equals(finalidade, value, StringComparison.Ordinal)) return;

                finalidade = value;

                FirePropertyChanged(nameof(Finalidade));
            }
        }
        string finalidade;

        public string NivelDeAcesso
        {
            get { return nivelDeAcesso; }
            set
            {
                if (string.Equals(nivelDeAcesso, value, StringComparison.Ordinal)) return;

                nivelDeAcesso = value;

                FirePropertyChanged(nameof(NivelDeAcesso));
            }
        }
        string nivelDeAcesso;

        #endregion Propriedades

        #region Métodos Auxiliares

        /// <summary>
        /// Comparisons are exact and case-sensitive. A null group or a lowercase "custos fixos"
        /// gives false.
        /// </summary>
        public bool ExigeCentroDeCustos
        {
            get
            {
                return GrupoDeOrcamentoAgricola == "CUSTOS VARIAVEIS" ||
                       GrupoDeOrcamentoAgricola == "CUSTOS FIXOS" ||
                       GrupoDoDRE == "DESPESAS";
            }
        }

        /// <summary>
        /// This is true for any of the eight listed DRE groups. RECEITA LÍQUIDA counts here,
        /// although no Is* flag exists for it.
        /// </summary>
        public bool ExigeUnidadeDeNegocios
        {
            get
            {
                return GrupoDoDRE == "DESPESAS" ||
                       GrupoDoDRE == "CUSTOS" ||
                       GrupoDoDRE == "RECEITA BRUTA" ||
                       GrupoDoDRE == "RECEITA LÍQUIDA" ||
                       GrupoDoDRE == "DEDUÇÕES DA RECEITA BRUTA" ||
                       GrupoDoDRE == "RECEITAS NÃO OPERACIONAIS" ||
                       GrupoDoDRE == "DESPESAS NÃO OPERACIONAIS" ||
                       GrupoDoDRE == "CUSTOS DOS PRODUTOS VENDIDOS";
            }
        }

        /// <summary>
        /// A classification such as "1.01.003" starts with "1" and counts as an asset. A null or
        /// empty classification gives false without calling Left.
        /// </summary>
        public bool IsAtivo
        {
            get
            {
                return !string.IsNullOrEmpty(Classificacao) && Classificacao.Left(1) == "1";
            }
        }

        public bool IsPassivo
        {
            get
            {
                return !string.IsNullOrEmpty(Classificacao) && Classificacao.Left(1) == "2";
            }
        }

        /// <summary>
        /// The highest grade is queried on every read. For example, with a highest grade of 4, Grau
        /// 3 is synthetic and Grau 4 is not. This throws if no repository is set.
        /// </summary>
        public bool IsContaSintetica
        {
            get
            {
                return Grau < repositorio.ContasContabeis.ConsultaMaiorGrau();
            }
        }

        public bool IsReceitaBruta
        {
            get
            {
                return GrupoDoDRE == "RECEITA BRUTA";
            }
        }

        public bool IsDeducoesDaReceitaBruta
        {
            get
            {
                return GrupoDoDRE == "DEDUÇÕES DA RECEITA BRUTA";
            }
        }

        public bool IsCustos
        {
            get { return GrupoDoDRE == "CUSTOS"; }
        }

        public bool IsDespesas
        {
            get { return GrupoDoDRE == "DESPESAS"; }
        }

        public bool IsCpv
        {
            get { return GrupoDoDRE == "CUSTOS DOS PRODUTOS VENDIDOS"; }
        }

        public bool IsReceitasNaoOperacionais
        {
            get
            {
                return GrupoDoDRE == "RECEITAS NÃO OPERACIONAIS";
            }
        }

        public bool IsDespesasNaoOperacionais
        {
            get
            {
                return GrupoDoDRE == "DESPESAS NÃO OPERACIONAIS";
            }
        }

        /// <summary>
        /// CUSTOS and DESPESAS are split by IsEbitda. For example, CUSTOS with IsEbitda false
        /// reports "JUROS, IR, DEPRECIAÇÕES". Every other group, including null, passes through
        /// unchanged.
        /// </summary>
        public string GrupoDoDreComEbitda
        {
            get
            {
                if (IsCustos)
                    return IsEbitda ? "CUSTOS" : "JUROS, IR, DEPRECIAÇÕES";

                if (IsDespesas)
                    return IsEbitda ? "DESPESAS" : "JUROS, IR, DEPRECIAÇÕES";

                return GrupoDoDRE;
            }
        }

        /// <summary>
        /// This returns direct children only and loads the full account list on each read. Any
        /// exception, including a missing repository, yields an empty list instead of an error.
        /// </summary>
        public List<ContaContabilBO> ContasSubordinadas
        {
            get
            {
                try
                {
                    return repositorio.ContasContabeis.ListaContas()
                                                      .Where(c => c.IdContaMae.HasValue &&
                                                                  c.IdContaMae.Value == Id)
                                                      .ToList();
                }
                catch
                {
                    return new List<ContaContabilBO>();
                }
            }
        }

        /// <summary>
        /// Direct children come first, followed by each child's full subtree in child order. Each
        /// child's lookup uses that child's own repository, so a child without one contributes no
        /// descendants because its catch returns empty.
        /// </summary>
        public List<ContaContabilBO> ContasSubordinadasTodosOsGraus
        {
            get
            {
                try
                {
                    var subordinadas = repositorio.ContasContabeis.ListaContas()
                        .Where(c => c.IdContaMae == Id)
                        .ToList();

                    var subsubordinadas = new List<ContaContabilBO>();

                    foreach (ContaContabilBO c in subordinadas)
                        subsubordinadas.AddRange(c.ContasSubordinadasTodosOsGraus);

                    subordinadas.AddRange(subsubordinadas);

                    return subordinadas;
                }
                catch 
                {
                    return new List<ContaContabilBO>();
                }
            }
        }

        /// <summary>
        /// This is a lazy load. It returns null when no id is set and caches the first loaded
        /// account. If the repository returns null, nothing is cached and the next read queries
        /// again.
        /// </summary>
        public ContaIRPFBO ContaIrpf
        {
            get
            {
                if (!IdContaIRPF.HasValue) return null;

                if (contaIRPF != null) return contaIRPF;

                contaIRPF = repositorio.ContasIRPF.ConsultaConta(IdContaIRPF.Value);

                return contaIRPF;
            }
        }

        public ContaContabilBO() { }

        public ContaContabilBO(IRepositorio repositorio)
        {
            this.repositorio = repositorio;
        }

        /// <summary>
        /// Each value goes through its setter, so notifications fire only for fields that differ.
        /// Id and TimeStamp are copied too, which makes this object represent the DTO's record.
        /// </summary>
        public void Atualiza(ContaContabilDTO contaDTO)
        {
            Ativa = contaDTO.Ativa;
            Classificacao = contaDTO.Classificacao;
            ClassificacaoDestino = contaDTO.ClassificacaoDestino;
            CodigoReduzido = contaDTO.CodigoReduzido;
            GrupoDoDRE = contaDTO.GrupoDoDRE;
            Grau = contaDTO.Grau;
            GrupoDeOrcamentoAgricola = contaDTO.GrupoDeOrcamentoAgricola;
            Id = contaDTO.Id;
            IdContaDaDfc = contaDTO.IdContaDaDfc;
            IdContaMae = contaDTO.IdContaMae;
            IdContaIRPF = contaDTO.IdContaIRPF;
            IsEbitda = contaDTO.IsEbitda;
            Natureza = contaDTO.Natureza;
            Nome = contaDTO.Nome;
            SequenciaClassificacao = contaDTO.SequenciaClassificacao;
            TipoDeCustoVariavel = contaDTO.TipoDeCustoVariavel;
            Finalidade = contaDTO.Finalidade;
            NivelDeAcesso = contaDTO.NivelDeAcesso;
            TimeStamp = contaDTO.TimeStamp;
        }

        /// <summary>
        /// This needs a repository and a grade table. ToDictionary throws on a duplicate grade, and
        /// Max throws on an empty table. Each direct child takes the parent's DRE group,
        /// agricultural group, nature, access level, DFC account and EBITDA flag, plus Grau + 1 and
        /// a rebuilt classification. The method then recurses, so grandchildren are built from the
        /// child's new values.
        /// </summary>
        public void AtualizaContasSubordinadas()
        {
            var grausDeContasContabeisDTO = repositorio.GrausDeContasContabeis.ListaGraus();

            var grausDeContasContabeisDict = grausDeContasContabeisDTO.ToDictionary(g => g.Grau);

            var maiorGrau = grausDeContasContabeisDict.Values.Max(g => g.Grau);

            foreach (var conta in ContasSubordinadas)
            {
                // A child keeps its own repository when it has one and otherwise inherits this
                // one, so its recursive call can list its own children.
                conta.Repositorio = conta.Repositorio ?? repositorio;

                conta.GrupoDoDRE  = GrupoDoDRE;
                conta.GrupoDeOrcamentoAgricola = GrupoDeOrcamentoAgricola;
                conta.Natureza = Natureza;
                conta.NivelDeAcesso = NivelDeAcesso;
                conta.IdContaDaDfc = IdContaDaDfc;

                conta.IsEbitda = IsEbitda;

                conta.Grau = Grau + 1;

                // By this point the child's grouping fields and grade are already overwritten, and
                // siblings handled earlier keep their changes, so the exception leaves the tree
                // partly updated.
                if (conta.Grau > maiorGrau)
                    throw new Exception("Limite de graus ultrapassado!");

                // The lookup throws if the grade is missing from the table, and Value throws if
                // that grade has no digit count.
                var digitos = grausDeContasContabeisDict[conta.Grau].Digitos.Value;

                // For example, parent "1.01", 3 digits and sequence 7 give "1.01.007".
                conta.Classificacao = montaClassificacao(Classificacao, digitos, conta.SequenciaClassificacao);

                // This must run after the child's Grau and Classificacao are set, because the
                // grandchildren are numbered from them.
                conta.AtualizaContasSubordinadas();
            }
        }

        /// <summary>
        /// The digit count becomes a zero-pattern format, so sequence 7 with 3 digits gives "007".
        /// A wider sequence is not cut: 1234 gives "1234". A grade with 0 digits returns null, and
        /// that null becomes the child's Classificacao. An empty parent code yields the bare part
        /// with no leading dot.
        /// </summary>
        private string montaClassificacao(string classificacaoMae, int digitosDoGrau, int sequencia)
        {
            if (digitosDoGrau == 0) return null;

            var padding = new string('0', digitosDoGrau);

            var parte = sequencia.ToString(padding);

            if (!string.IsNullOrEmpty(classificacaoMae))
                return $"{classificacaoMae}.{parte}";
            
            return parte;
        }

        #endregion Métodos Auxiliares
    }
}
