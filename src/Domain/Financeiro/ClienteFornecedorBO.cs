/*
 * Holds one registered party's data (identity, address, contact, accounting and Pix details) as a
 * change-notifying business object, with nested objects for its bank accounts, category links and
 * Pix data. Each settable property stores its field only when the value really changes, then
 * raises change notifications for itself and for any computed property that reads it. Categories
 * and bank accounts are attached through the Adiciona/Remove methods, which also subscribe each
 * child to this object's PropertyChanged event so that later Id and Repositorio changes reach it.
 * The Atualiza overloads copy incoming DTO data onto the object, rebuilding the child lists and
 * recording change messages. Municipio, UnidadeDeNegocio and ContaCorrente.Banco are loaded from
 * the repository on first read and cached until their id property changes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using DataTransfer.DTO;
using Domain.ContabilidadeGerencial;
using Infra.TypeExtension;

namespace Domain.Financeiro
{
    /// <summary>
    /// Party record used for customers, suppliers and employees alike; which roles apply is given
    /// by the IsCliente, IsFornecedor and IsFuncionario flags, not by separate types.
    /// </summary>
    public class ClienteFornecedorBO : BasicBO
    {
        /// <summary>
        /// Change this list only through AdicionaContaCorrente and RemoveContaCorrente, which also
        /// subscribe and unsubscribe the account's handler; calling Add or Remove on the list
        /// directly skips that wiring.
        /// </summary>
        public List<ContaCorrente> ContasCorrentes { get; } = new List<ContaCorrente>();
        /// <summary>
        /// Same rule as ContasCorrentes: use AdicionaCategoria and RemoveCategoria so that each
        /// entry's event subscription stays paired with its membership in the list.
        /// </summary>
        public List<Categoria> Categorias { get; } = new List<Categoria>();

        /// <summary>
        /// Hides the base Repositorio so that a change also reaches the Pix data; children in
        /// ContasCorrentes and Categorias are reached only through their PropertyChanged handlers,
        /// not by this setter.
        /// </summary>
        public Domain.interfaces.IRepositorio Repositorio
        {
            get => base.Repositorio;
            set
            {
                // Returns early when the same repository is assigned again, so no notification is
                // raised and DadosPix is left untouched.
                if (Equals(Repositorio, value)) return;
                base.Repositorio = value;
                // DadosPix can be null when the party has no Pix data, hence the check; a
                // DadosPixBO assigned after this point does not receive the repository from here.
                if (DadosPix != null) DadosPix.Repositorio = value;
                NotifyPropertyChanged(JrDominio.Repositorio);
            }
        }
        /// <summary>
        /// Every string setter below follows this pattern: ordinal, case-sensitive comparison, so
        /// "abc" to "ABC" counts as a change, while null to null does not.
        /// </summary>
        public string Nome { get => nome; set { if (string.Equals(nome, value, StringComparison.Ordinal)) return; nome = value; NotifyPropertyChanged(JrDominio.Nome); } }
        public string NomeFantasia { get => nomeFantasia; set { if (string.Equals(nomeFantasia, value, StringComparison.Ordinal)) return; nomeFantasia = value; NotifyPropertyChanged(JrDominio.NomeFantasia); } }
        /// <summary>
        /// Flipping the person type changes what CnpjCpf, CpfCnpjFormatado, IsPessoaJuridica and
        /// IsPessoaFisica return, so each of them is notified along with Juridica itself.
        /// </summary>
        public bool Juridica { get => juridica; set { if (juridica == value) return; juridica = value; NotifyPropertyChanged(JrDominio.CnpjCpf); NotifyPropertyChanged(JrDominio.CpfCnpjFormatado); NotifyPropertyChanged(JrDominio.IsPessoaJuridica); NotifyPropertyChanged(JrDominio.IsPessoaFisica); NotifyPropertyChanged(JrDominio.Juridica); } }
        /// <summary>
        /// RaizDoCnpj, CnpjCpf and CpfCnpjFormatado all read Cnpj, so bindings on them are
        /// refreshed here; Cpf has no root property and notifies one fewer name.
        /// </summary>
        public string Cnpj { get => cnpj; set { if (string.Equals(cnpj, value, StringComparison.Ordinal)) return; cnpj = value; NotifyPropertyChanged(JrDominio.CnpjCpf); NotifyPropertyChanged(JrDominio.CpfCnpjFormatado); NotifyPropertyChanged(JrDominio.RaizDoCnpj); NotifyPropertyChanged(JrDominio.Cnpj); } }
        public string Cpf { get => cpf; set { if (string.Equals(cpf, value, StringComparison.Ordinal)) return; cpf = value; NotifyPropertyChanged(JrDominio.CnpjCpf); NotifyPropertyChanged(JrDominio.CpfCnpjFormatado); NotifyPropertyChanged(JrDominio.Cpf); } }
        /// <summary>
        /// Picks one document by the Juridica flag; the other field is ignored even if it holds a
        /// value, so a legal-entity record with a Cpf still returns its Cnpj.
        /// </summary>
        public string CnpjCpf { get => Juridica ? Cnpj : Cpf; }
        /// <summary>
        /// Applies the 14-digit mask to Cnpj or the 11-digit mask to Cpf, chosen by Juridica; what
        /// comes out for a null or short value depends on the Formatted extension.
        /// </summary>
        public string CpfCnpjFormatado { get => Juridica ? Cnpj.Formatted("##.###.###/####-##") : Cpf.Formatted("###.###.###-##"); }
        public string Rg { get => rg; set { if (string.Equals(rg, value, StringComparison.Ordinal)) return; rg = value; NotifyPropertyChanged(JrDominio.Rg); } }
        public string InscricaoEstadual { get => inscricaoEstadual; set { if (string.Equals(inscricaoEstadual, value, StringComparison.Ordinal)) return; inscricaoEstadual = value; NotifyPropertyChanged(JrDominio.InscricaoEstadualSemFormatacao); NotifyPropertyChanged(JrDominio.InscricaoEstadual); } }
        public string Logradouro { get => logradouro; set { if (string.Equals(logradouro, value, StringComparison.Ordinal)) return; logradouro = value; NotifyPropertyChanged(JrDominio.Logradouro); } }
        public string Numero { get => numero; set { if (string.Equals(numero, value, StringComparison.Ordinal)) return; numero = value; NotifyPropertyChanged(JrDominio.Numero); } }
        public string Complemento { get => complemento; set { if (string.Equals(complemento, value, StringComparison.Ordinal)) return; complemento = value; NotifyPropertyChanged(JrDominio.Complemento); } }
        /// <summary>
        /// Clears the cached MunicipioBO after notifying, so the next read of Municipio queries the
        /// repository with the new id instead of returning the old town.
        /// </summary>
        public int IdMunicipio { get => idMunicipio; set { if (idMunicipio == value) return; idMunicipio = value; NotifyPropertyChanged(JrDominio.Municipio); NotifyPropertyChanged(JrDominio.IdMunicipio); municipio = null; } }
        public string Cep { get => cep; set { if (string.Equals(cep, value, StringComparison.Ordinal)) return; cep = value; NotifyPropertyChanged(JrDominio.Cep); } }
        public string Email { get => email; set { if (string.Equals(email, value, StringComparison.Ordinal)) return; email = value; NotifyPropertyChanged(JrDominio.Email); } }
        public string EmailNotificacaoPagamentos { get => emailNotificacaoPagamentos; set { if (string.Equals(emailNotificacaoPagamentos, value, StringComparison.Ordinal)) return; emailNotificacaoPagamentos = value; NotifyPropertyChanged(JrDominio.EmailNotificacaoPagamentos); } }
        public string Telefone { get => telefone; set { if (string.Equals(telefone, value, StringComparison.Ordinal)) return; telefone = value; NotifyPropertyChanged(JrDominio.Telefone); } }
        public string Fax { get => fax; set { if (string.Equals(fax, value, StringComparison.Ordinal)) return; fax = value; NotifyPropertyChanged(JrDominio.Fax); } }
        public string Telefone1 { get => telefone1; set { if (string.Equals(telefone1, value, StringComparison.Ordinal)) return; telefone1 = value; NotifyPropertyChanged(JrDominio.Telefone1); } }
        public string Telefone2 { get => telefone2; set { if (string.Equals(telefone2, value, StringComparison.Ordinal)) return; telefone2 = value; NotifyPropertyChanged(JrDominio.Telefone2); } }
        public bool IsCliente { get => cliente; set { if (cliente == value) return; cliente = value; NotifyPropertyChanged(JrDominio.IsCliente); } }
        public bool IsFornecedor { get => fornecedor; set { if (fornecedor == value) return; fornecedor = value; NotifyPropertyChanged(JrDominio.IsFornecedor); } }
        public bool IsFuncionario { get => funcionario; set { if (funcionario == value) return; funcionario = value; NotifyPropertyChanged(JrDominio.IsFuncionario); } }
        public bool Ativo { get => ativo; set { if (ativo == value) return; ativo = value; NotifyPropertyChanged(JrDominio.Ativo); } }
        public int? IdContaCliente { get => idContaCliente; set { if (Equals(idContaCliente, value)) return; idContaCliente = value; NotifyPropertyChanged(JrDominio.IdContaCliente); } }
        public int? IdContaFornecedor { get => idContaFornecedor; set { if (Equals(idContaFornecedor, value)) return; idContaFornecedor = value; NotifyPropertyChanged(JrDominio.IdContaFornecedor); } }
        public int? IdContaFuncionario { get => idContaFuncionario; set { if (Equals(idContaFuncionario, value)) return; idContaFuncionario = value; NotifyPropertyChanged(JrDominio.IdContaFuncionario); } }
        public string Bairro { get => bairro; set { if (string.Equals(bairro, value, StringComparison.Ordinal)) return; bairro = value; NotifyPropertyChanged(JrDominio.Bairro); } }
        public string InscricaoMunicipal { get => inscricaoMunicipal; set { if (string.Equals(inscricaoMunicipal, value, StringComparison.Ordinal)) return; inscricaoMunicipal = value; NotifyPropertyChanged(JrDominio.InscricaoMunicipal); } }
        public string FormaDeLancamentoDosRebates { get => formaDeLancamentoDosRebates; set { if (string.Equals(formaDeLancamentoDosRebates, value, StringComparison.Ordinal)) return; formaDeLancamentoDosRebates = value; NotifyPropertyChanged(JrDominio.FormaDeLancamentoDosRebates); } }
        public decimal PercentagemDeRebateMateriais { get => percentagemDeRebateMateriais; set { if (Equals(percentagemDeRebateMateriais, value)) return; percentagemDeRebateMateriais = value; NotifyPropertyChanged(JrDominio.PercentagemDeRebateMateriais); } }
        public decimal PercentagemDeRebateServicos { get => percentagemDeRebateServicos; set { if (Equals(percentagemDeRebateServicos, value)) return; percentagemDeRebateServicos = value; NotifyPropertyChanged(JrDominio.PercentagemDeRebateServicos); } }
        public int? IdModeloNFServicos { get => idModeloNFServicos; set { if (Equals(idModeloNFServicos, value)) return; idModeloNFServicos = value; NotifyPropertyChanged(JrDominio.IdModeloNFServicos); } }
        public decimal TaxaDeAdministracao { get => taxaDeAdministracao; set { if (Equals(taxaDeAdministracao, value)) return; taxaDeAdministracao = value; NotifyPropertyChanged(JrDominio.TaxaDeAdministracao); } }
        public string FormaDeCobranca { get => formaDeCobranca; set { if (string.Equals(formaDeCobranca, value, StringComparison.Ordinal)) return; formaDeCobranca = value; NotifyPropertyChanged(JrDominio.FormaDeCobranca); } }
        public int? IdContaDeReceita { get => idContaDeReceita; set { if (Equals(idContaDeReceita, value)) return; idContaDeReceita = value; NotifyPropertyChanged(JrDominio.IdContaDeReceita); } }
        /// <summary>
        /// Like IdMunicipio, drops the cached UnidadeDeNegocioBO so the lazy getter reloads it for
        /// the new id; a null id makes that getter return null.
        /// </summary>
        public int? IdUnidadeDeNegocio { get => idUnidadeDeNegocio; set { if (Equals(idUnidadeDeNegocio, value)) return; idUnidadeDeNegocio = value; NotifyPropertyChanged(JrDominio.UnidadeDeNegocio); NotifyPropertyChanged(JrDominio.IdUnidadeDeNegocio); unidadeDeNegocio = null; } }
        public string EmailNFe { get => emailNFe; set { if (string.Equals(emailNFe, value, StringComparison.Ordinal)) return; emailNFe = value; NotifyPropertyChanged(JrDominio.EmailNFe); } }
        public string CodigoIsoDoPais { get => codigoIsoDoPais; set { if (string.Equals(codigoIsoDoPais, value, StringComparison.Ordinal)) return; codigoIsoDoPais = value; NotifyPropertyChanged(JrDominio.CodigoIsoDoPais); } }
        public bool IsProtestar { get => protestar; set { if (protestar == value) return; protestar = value; NotifyPropertyChanged(JrDominio.IsProtestar); } }
        public int DiasProtesto { get => diasProtesto; set { if (diasProtesto == value) return; diasProtesto = value; NotifyPropertyChanged(JrDominio.DiasProtesto); } }
        public bool IsEnvioAutomaticoNFSe { get => envioAutomaticoNFSe; set { if (envioAutomaticoNFSe == value) return; envioAutomaticoNFSe = value; NotifyPropertyChanged(JrDominio.IsEnvioAutomaticoNFSe); } }
        public string InscricaoSuframa { get => inscricaoSuframa; set { if (string.Equals(inscricaoSuframa, value, StringComparison.Ordinal)) return; inscricaoSuframa = value; NotifyPropertyChanged(JrDominio.InscricaoSuframa); } }
        public DateTime? DataDaUltimaRevisao { get => dataDaUltimaRevisao; set { if (Equals(dataDaUltimaRevisao, value)) return; dataDaUltimaRevisao = value; NotifyPropertyChanged(JrDominio.DataDaUltimaRevisao); } }
        /// <summary>
        /// Replacing the whole Pix object is a change by object equality; changing Chave inside the
        /// existing object is notified by DadosPixBO itself, not here.
        /// </summary>
        public DadosPixBO DadosPix { get => dadosPix; set { if (Equals(dadosPix, value)) return; dadosPix = value; NotifyPropertyChanged(JrDominio.DadosPix); } }
        /// <summary>
        /// Private setter: the text is produced only by
        /// geraMensagemDeAlteracaoDaDataDaUltimaRevisao during Atualiza, and MensagensDeAlteracao
        /// is notified too because it combines both messages.
        /// </summary>
        public string MensagemDeAlteracaoDaDataDaUltimaRevisao { get => mensagemDeAlteracaoDaDataDaUltimaRevisao; private set { if (string.Equals(mensagemDeAlteracaoDaDataDaUltimaRevisao, value, StringComparison.Ordinal)) return; mensagemDeAlteracaoDaDataDaUltimaRevisao = value; NotifyPropertyChanged(JrDominio.MensagensDeAlteracao); NotifyPropertyChanged(JrDominio.MensagemDeAlteracaoDaDataDaUltimaRevisao); } }
        public string MensagemDeAlteracaoDaChavePix { get => mensagemDeAlteracaoDaChavePix; private set { if (string.Equals(mensagemDeAlteracaoDaChavePix, value, StringComparison.Ordinal)) return; mensagemDeAlteracaoDaChavePix = value; NotifyPropertyChanged(JrDominio.MensagensDeAlteracao); NotifyPropertyChanged(JrDominio.MensagemDeAlteracaoDaChavePix); } }

        /// <summary>
        /// First eight characters of Cnpj, taken with Left; for a 14-digit value this is its
        /// leading block, shared by records whose Cnpj begins the same way.
        /// </summary>
        public string RaizDoCnpj
        {
            get
            {
                // Null, empty and the all-zeros Cnpj string give no root at all, so callers
                // receive null rather than a prefix.
                if (string.IsNullOrEmpty(Cnpj) || Cnpj == "00000000000000") { return null; }
                return Cnpj.Left(8);
            }
        }
        /// <summary>
        /// Strips everything but digits from InscricaoEstadual; the result for a null value depends
        /// on RemoveNonNumericChars.
        /// </summary>
        public string InscricaoEstadualSemFormatacao => InscricaoEstadual.RemoveNonNumericChars();
        public bool IsPessoaJuridica => Juridica;
        public bool IsPessoaFisica => !Juridica;

        /// <summary>
        /// Joins whichever change messages Atualiza produced into one text, the revision-date
        /// message first and the Pix message second.
        /// </summary>
        public string MensagensDeAlteracao
        {
            get
            {
                var mensagensDeAlteracao = new List<string>();
                if (MensagemDeAlteracaoDaDataDaUltimaRevisao != null) mensagensDeAlteracao.Add(MensagemDeAlteracaoDaDataDaUltimaRevisao);
                if (MensagemDeAlteracaoDaChavePix != null) mensagensDeAlteracao.Add(MensagemDeAlteracaoDaChavePix);
                // With both messages set the result is two lines joined by "\n"; with one it is
                // that message alone; with none it is null, not an empty string.
                return mensagensDeAlteracao.Any() ? mensagensDeAlteracao.ToSeparatedString("\n") : null;
            }
        }

        /// <summary>
        /// Link between this party and one category id; it keeps the owner's id and repository in
        /// step through ClienteFornecedorChanged once added with AdicionaCategoria.
        /// </summary>
        public class Categoria : BasicBO
        {
            private int idClienteFornecedor;
            private int idCategoria;

            public int IdClienteFornecedor { get => idClienteFornecedor; set { if (idClienteFornecedor == value) return; idClienteFornecedor = value; NotifyPropertyChanged(JrDominio.IdClienteFornecedor); } }

            public int IdCategoria { get => idCategoria; set { if (idCategoria == value) return; idCategoria = value; NotifyPropertyChanged(JrDominio.IdCategoria); } }

            /// <summary>
            /// Handler attached to the owner's PropertyChanged event; it expects the sender to be a
            /// ClienteFornecedorBO, and a different sender would make the cast null and the
            /// property access throw.
            /// </summary>
            public void ClienteFornecedorChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
            {
                switch (e.PropertyName)
                {
                    case "Id":
                        // Copies the owner's id after it changes, for example once the owner
                        // receives its id on first save, so the link points at the right party.
                        IdClienteFornecedor = (sender as ClienteFornecedorBO).Id;
                        break;
                    case "Repositorio":
                        repositorio = (sender as ClienteFornecedorBO).Repositorio;
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Bank account of the party; the agency and account number are kept as text, and the
        /// computed properties split them at the first hyphen into number and check digit.
        /// </summary>
        public class ContaCorrente : BasicBO
        {
            private int idBanco;
            private BancoBO banco;
            private int idClienteFornecedor;
            private string codigoAgencia;
            private string nomeDoFavorecido;
            private string numero;
            private string tipoDeConta;
            private string operacao;
            private string variacao;

            public int IdClienteFornecedor { get => idClienteFornecedor; set { if (idClienteFornecedor == value) return; idClienteFornecedor = value; NotifyPropertyChanged(JrDominio.IdClienteFornecedor); } }
            /// <summary>
            /// Clears the cached BancoBO so that the Banco getter loads the bank for the new id on
            /// its next read.
            /// </summary>
            public int IdBanco { get => idBanco; set { if (idBanco == value) return; idBanco = value; NotifyPropertyChanged(JrDominio.Banco); NotifyPropertyChanged(JrDominio.IdBanco); banco = null; } }
            /// <summary>
            /// Both the agency number and the agency check digit are derived from this text, so
            /// both are notified with it.
            /// </summary>
            public string CodigoAgencia { get => codigoAgencia; set { if (string.Equals(codigoAgencia, value, StringComparison.Ordinal)) return; codigoAgencia = value; NotifyPropertyChanged(JrDominio.CodigoAgenciaSemDigitoVerificador); NotifyPropertyChanged(JrDominio.DigitoVerificadorDaAgencia); NotifyPropertyChanged(JrDominio.CodigoAgencia); } }
            public string NomeDoFavorecido { get => nomeDoFavorecido; set { if (string.Equals(nomeDoFavorecido, value, StringComparison.Ordinal)) return; nomeDoFavorecido = value; NotifyPropertyChanged(JrDominio.NomeDoFavorecido); } }
            /// <summary>
            /// Three derived properties read Numero, so each is notified;
            /// DigitoVerificadorDaAgenciaConta is computed from Numero as well.
            /// </summary>
            public string Numero { get => numero; set { if (string.Equals(numero, value, StringComparison.Ordinal)) return; numero = value; NotifyPropertyChanged(JrDominio.NumeroContaSemDigitoVerificador); NotifyPropertyChanged(JrDominio.DigitoVerificadorDaConta); NotifyPropertyChanged(JrDominio.DigitoVerificadorDaAgenciaConta); NotifyPropertyChanged(JrDominio.Numero); } }
            public string TipoDeConta { get => tipoDeConta; set { if (string.Equals(tipoDeConta, value, StringComparison.Ordinal)) return; tipoDeConta = value; NotifyPropertyChanged(JrDominio.TipoDeConta); } }
            public string Operacao { get => operacao; set { if (string.Equals(operacao, value, StringComparison.Ordinal)) return; operacao = value; NotifyPropertyChanged(JrDominio.Operacao); } }
            public string Variacao { get => variacao; set { if (string.Equals(variacao, value, StringComparison.Ordinal)) return; variacao = value; NotifyPropertyChanged(JrDominio.Variacao); } }
            /// <summary>
            /// Agency number without its check digit, as an int; null text gives 0.
            /// </summary>
            public int CodigoAgenciaSemDigitoVerificador
            {
                get
                {
                    if (CodigoAgencia == null) return 0;

                    // Ordinal search for the first hyphen only; in "12-34-5" the split is after
                    // "12".
                    var indexOfSplitter = CodigoAgencia.IndexOf("-", StringComparison.Ordinal);
                    // Index above zero means digits come before the hyphen: "1234-5" has the
                    // hyphen at 4, so the first four characters "1234" become 1234; a leading
                    // hyphen (index 0) or no hyphen falls through to converting the whole text.
                    if (indexOfSplitter > 0) return CodigoAgencia.Left(indexOfSplitter).ToInt();

                    return CodigoAgencia.ToInt();
                }
            }
            /// <summary>
            /// Agency check digit as a one-character string; a single space stands for "none", so
            /// the result is never null or empty.
            /// </summary>
            public string DigitoVerificadorDaAgencia
            {
                get
                {
                    if (CodigoAgencia == null) return " ";

                    var indexOfSplitter = CodigoAgencia.IndexOf("-", StringComparison.Ordinal);
                    // No hyphen (-1) or a hyphen in first place (0) yields the space placeholder.
                    if (indexOfSplitter <= 0) return " ";

                    try
                    {
                        // Takes exactly one character after the hyphen: "1234-5" gives "5",
                        // "1234-56" gives "5"; for "1234-" the start index equals the length,
                        // Substring throws and the catch returns the space.
                        return CodigoAgencia.Substring(indexOfSplitter + 1, 1);
                    }
                    catch (Exception)
                    {
                        return " ";
                    }
                }
            }
            /// <summary>
            /// Same split as CodigoAgenciaSemDigitoVerificador, applied to Numero: "98765-4" gives
            /// 98765, "98765" gives 98765, null gives 0.
            /// </summary>
            public int NumeroContaSemDigitoVerificador
            {
                get
                {
                    if (Numero == null) return 0;

                    var indexOfSplitter = Numero.IndexOf("-", StringComparison.Ordinal);
                    if (indexOfSplitter > 0) return Numero.Left(indexOfSplitter).ToInt();

                    return Numero.ToInt();
                }
            }
            /// <summary>
            /// Check digit of the account number, with one space as the placeholder when Numero is
            /// null, has no hyphen, starts with a hyphen or ends right after it.
            /// </summary>
            public string DigitoVerificadorDaConta
            {
                get
                {
                    if (Numero == null) return new string(' ', 1);

                    var indexOfSplitter = Numero.IndexOf("-", StringComparison.Ordinal);
                    if (indexOfSplitter <= 0) return new string(' ', 1);

                    try
                    {
                        return Numero.Substring(indexOfSplitter + 1, 1);
                    }
                    catch (Exception)
                    {
                        return new string(' ', 1);
                    }
                }
            }
            /// <summary>
            /// Reads the character after the first hyphen of Numero, with the same rules and
            /// results as DigitoVerificadorDaConta; the agency text is not consulted here.
            /// </summary>
            public string DigitoVerificadorDaAgenciaConta
            {
                get
                {
                    if (Numero == null) return new string(' ', 1);

                    var indexOfSplitter = Numero.IndexOf("-", StringComparison.Ordinal);
                    if (indexOfSplitter <= 0) return new string(' ', 1);

                    try
                    {
                        return Numero.Substring(indexOfSplitter + 1, 1);
                    }
                    catch (Exception)
                    {
                        return new string(' ', 1);
                    }
                }
            }
            /// <summary>
            /// Lazily loaded bank for IdBanco, cached in the field until IdBanco changes.
            /// </summary>
            public BancoBO Banco
            {
                get
                {
                    if (banco != null) return banco;

                    // Needs the repository field to be set, which AdicionaContaCorrente or a later
                    // Repositorio notification from the owner does; an account never added has no
                    // repository to query.
                    banco = repositorio.Bancos.Consulta(idBanco);
                    if (banco == null) throw new Exception($"Banco {idBanco} não encontrado!");
                    // Hands the account's repository to the loaded bank so that the bank's own
                    // lazy lookups can use it.
                    banco.Repositorio = repositorio;

                    return banco;
                }
            }

            /// <summary>
            /// Same duty as Categoria.ClienteFornecedorChanged: follows the owner's Id and
            /// Repositorio changes, requiring a ClienteFornecedorBO sender.
            /// </summary>
            public void ClienteFornecedorChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
            {
                switch (e.PropertyName)
                {
                    case "Id":
                        IdClienteFornecedor = (sender as ClienteFornecedorBO).Id;
                        break;
                    case "Repositorio":
                        repositorio = (sender as ClienteFornecedorBO).Repositorio;
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Pix data of the party; it is filled from the DTO in Atualiza and receives the repository
        /// through the owner's Repositorio setter.
        /// </summary>
        public class DadosPixBO : BasicBO
        {
            private int? idBanco;
            private BancoBO banco;
            private string tipoDeChave;
            private string chave;
            private DadosPixBancoBO bancoDoPix;

            /// <summary>
            /// Equals on nullable ints treats null and null as equal, so only a real change
            /// notifies and clears the cached banco field.
            /// </summary>
            public int? IdBanco { get => idBanco; set { if (Equals(idBanco, value)) return; idBanco = value; NotifyPropertyChanged(JrDominio.IdBanco); banco = null; } }
            public string TipoDeChave { get => tipoDeChave; set { if (string.Equals(tipoDeChave, value, StringComparison.Ordinal)) return; tipoDeChave = value; NotifyPropertyChanged(JrDominio.TipoDeChave); } }
            public string Chave { get => chave; set { if (string.Equals(chave, value, StringComparison.Ordinal)) return; chave = value; NotifyPropertyChanged(JrDominio.Chave); } }
            public DadosPixBancoBO Banco { get => bancoDoPix; set { if (Equals(bancoDoPix, value)) return; bancoDoPix = value; NotifyPropertyChanged(JrDominio.Banco); } }
        }

        /// <summary>
        /// Bank details attached to the Pix data as a code and a name; Atualiza does not copy this
        /// object from the DTO.
        /// </summary>
        public class DadosPixBancoBO : BasicBO
        {
            private string codigo;
            private string nome;

            public string Codigo { get => codigo; set { if (string.Equals(codigo, value, StringComparison.Ordinal)) return; codigo = value; NotifyPropertyChanged(JrDominio.Codigo); } }
            public string Nome { get => nome; set { if (string.Equals(nome, value, StringComparison.Ordinal)) return; nome = value; NotifyPropertyChanged(JrDominio.Nome); } }
        }

        private int idMunicipio;
        private int? idUnidadeDeNegocio;
        private MunicipioBO municipio;
        private UnidadeDeNegocioBO unidadeDeNegocio;
        private string nome;
        private string nomeFantasia;
        private bool juridica;
        private string cnpj;
        private string cpf;
        private string rg;
        private string inscricaoEstadual;
        private string logradouro;
        private string numero;
        private string complemento;
        private string cep;
        private string email;
        private string emailNotificacaoPagamentos;
        private string telefone;
        private string fax;
        private string telefone1;
        private string telefone2;
        private bool cliente;
        private bool fornecedor;
        private bool funcionario;
        private bool ativo;
        private int? idContaCliente;
        private int? idContaFornecedor;
        private int? idContaFuncionario;
        private string bairro;
        private string inscricaoMunicipal;
        private string formaDeLancamentoDosRebates;
        private decimal percentagemDeRebateMateriais;
        private decimal percentagemDeRebateServicos;
        private int? idModeloNFServicos;
        private decimal taxaDeAdministracao;
        private string formaDeCobranca;
        private int? idContaDeReceita;
        private string emailNFe;
        private string codigoIsoDoPais;
        private bool protestar;
        private int diasProtesto;
        private bool envioAutomaticoNFSe;
        private string inscricaoSuframa;
        private DateTime? dataDaUltimaRevisao;
        private DadosPixBO dadosPix;
        private string mensagemDeAlteracaoDaDataDaUltimaRevisao;
        private string mensagemDeAlteracaoDaChavePix;

        /// <summary>
        /// The owner's current Id and repository are copied in before the account joins the list,
        /// so a new account is ready for lookups at once.
        /// </summary>
        public void AdicionaContaCorrente(ContaCorrente contaCorrente)
        {
            contaCorrente.IdClienteFornecedor = this.Id;
            // Uses the repository field directly, so the account receives whatever repository the
            // owner holds at this moment, including null.
            contaCorrente.Repositorio = this.repositorio;
            // Each call adds one more subscription; adding the same account twice puts it in the
            // list twice and makes its handler run twice per notification.
            this.PropertyChanged += contaCorrente.ClienteFornecedorChanged;
            this.ContasCorrentes.Add(contaCorrente);
        }

        /// <summary>
        /// Calls AdicionaContaCorrente for each item in order; an empty sequence changes nothing.
        /// </summary>
        public void AdicionaContasCorrentes(IEnumerable<ContaCorrente> contasCorrentes)
        {
            foreach (var contaCorrente in contasCorrentes)
            {
                this.AdicionaContaCorrente(contaCorrente);
            }
        }

        /// <summary>
        /// Unsubscribes before removing so the account stops tracking this owner; removing an
        /// account that was never added leaves both the event and the list unchanged.
        /// </summary>
        public void RemoveContaCorrente(ContaCorrente contaCorrente)
        {
            this.PropertyChanged -= contaCorrente.ClienteFornecedorChanged;
            this.ContasCorrentes.Remove(contaCorrente);
        }

        public void RemoveContasCorrentes(IEnumerable<ContaCorrente> contasCorrentes)
        {
            foreach (var contaCorrente in contasCorrentes)
            {
                this.RemoveContaCorrente(contaCorrente);
            }
        }

        /// <summary>
        /// Same steps as AdicionaContaCorrente: copy owner id and repository, subscribe the
        /// handler, then append to Categorias.
        /// </summary>
        public void AdicionaCategoria(Categoria categoria)
        {
            categoria.IdClienteFornecedor = this.Id;
            categoria.Repositorio = this.repositorio;
            this.PropertyChanged += categoria.ClienteFornecedorChanged;
            this.Categorias.Add(categoria);
        }

        public void AdicionaCategorias(IEnumerable<Categoria> categorias)
        {
            foreach (var categoria in categorias)
            {
                this.AdicionaCategoria(categoria);
            }
        }

        /// <summary>
        /// Mirror of AdicionaCategoria; one call undoes one subscription and removes one list
        /// entry.
        /// </summary>
        public void RemoveCategoria(Categoria categoria)
        {
            this.PropertyChanged -= categoria.ClienteFornecedorChanged;
            this.Categorias.Remove(categoria);
        }

        public void RemoveCategorias(IEnumerable<Categoria> categorias)
        {
            foreach (var categoria in categorias)
            {
                this.RemoveCategoria(categoria);
            }
        }

        /// <summary>
        /// Compares incoming DTO values with this object's current values and returns one record
        /// per differing field, holding the old value; called before Atualiza it captures the data
        /// about to be overwritten, while after Atualiza no differences remain.
        /// </summary>
        public List<AlteracaoParticipanteSpedBO> DetectaAlteracoesSped(ClienteFornecedorDTO cliforDTO)
        {
            // Builds one change record stamped with today's date and this party's id; the field
            // number comes from the comparisons below.
            AlteracaoParticipanteSpedBO geraAlteracao(string numeroDoCampo, string conteudoAnterior)
            {
                return new AlteracaoParticipanteSpedBO
                {
                    ConteudoAnterior = conteudoAnterior,
                    DataAlteracao = DateTime.Today,
                    IdClienteFornecedor = Id,
                    NumeroDoCampo = numeroDoCampo,
                };
            }

            var alteracoes = new List < AlteracaoParticipanteSpedBO > ();

            // Comparisons use string operators, so they are ordinal and case-sensitive, and a null
            // against an empty string counts as a change.
            if (cliforDTO.Nome != Nome) alteracoes.Add(geraAlteracao("03", Nome));
            if (cliforDTO.Cnpj != Cnpj) alteracoes.Add(geraAlteracao("05", Cnpj));
            if (cliforDTO.Cpf != Cpf) alteracoes.Add(geraAlteracao("06", Cpf));
            // The old value stored is the IBGE code of the current town, read through the lazy
            // Municipio getter, which queries the repository and throws if the current id has no
            // town.
            if (cliforDTO.IdMunicipio != idMunicipio) alteracoes.Add(geraAlteracao("08", Municipio.CodigoIBGE));
            if (cliforDTO.Logradouro != Logradouro) alteracoes.Add(geraAlteracao("10", Logradouro));
            if (cliforDTO.Numero != Numero) alteracoes.Add(geraAlteracao("11", Numero));
            if (cliforDTO.Complemento != Complemento) alteracoes.Add(geraAlteracao("12", Complemento));
            if (cliforDTO.Bairro != Bairro) alteracoes.Add(geraAlteracao("13", Bairro));

            return alteracoes;
        }

        /// <summary>
        /// Copies the whole DTO onto this object: validate the Cnpj, record change messages, assign
        /// every scalar field, then rebuild the Pix data, categories and bank accounts.
        /// </summary>
        public void Atualiza(ClienteFornecedorDTO cliforDTO)
        {
            // The uniqueness check runs only for legal entities and before any field is assigned,
            // so a duplicate Cnpj throws and leaves the object unchanged.
            if (cliforDTO.Juridica) validaCnpj(cliforDTO.Cnpj, cliforDTO.Id);

            // Messages are built while the old values are still in place; the assignments below
            // overwrite them. When the values match, any message from an earlier call stays as it
            // was.
            if (DataDaUltimaRevisao != cliforDTO.DataDaUltimaRevisao)
            {
                geraMensagemDeAlteracaoDaDataDaUltimaRevisao(DataDaUltimaRevisao, cliforDTO.DataDaUltimaRevisao);
            }
            // Null-conditional access makes a missing Pix object compare as a null key, so going
            // from no Pix data to a key produces the message with "nenhuma" as the old key.
            if (DadosPix?.Chave != cliforDTO.DadosPix?.Chave)
            {
                geraMensagemDeAlteracaoDaChavePix(DadosPix?.Chave, cliforDTO.DadosPix?.Chave);
            }

            // Each assignment goes through its property setter, so only values that really differ
            // raise notifications.
            this.Ativo = cliforDTO.Ativo;
            this.Bairro = cliforDTO.Bairro;
            this.Cep = cliforDTO.Cep;
            this.Cnpj = cliforDTO.Cnpj;
            this.Complemento = cliforDTO.Complemento;
            this.Cpf = cliforDTO.Cpf;
            this.DataDaUltimaRevisao = cliforDTO.DataDaUltimaRevisao;
            this.DiasProtesto = cliforDTO.DiasProtesto;
            this.Email = cliforDTO.Email;
            this.EmailNFe = cliforDTO.EmailNFe;
            this.EmailNotificacaoPagamentos = cliforDTO.EmailNotificacaoPagamentos;
            this.Fax = cliforDTO.Fax;
            this.FormaDeCobranca = cliforDTO.FormaDeCobranca;
            this.FormaDeLancamentoDosRebates = cliforDTO.FormaDeLancamentoDosRebates;
            this.IdContaCliente = cliforDTO.IdContaCliente;
            this.IdContaDeReceita = cliforDTO.IdContaDeReceita;
            this.IdContaFornecedor = cliforDTO.IdContaFornecedor;
            this.IdContaFuncionario = cliforDTO.IdContaFuncionario;
            this.IdModeloNFServicos = cliforDTO.IdModeloNFServicos;
            this.IdMunicipio = cliforDTO.IdMunicipio;
            this.IdUnidadeDeNegocio = cliforDTO.IdUnidadeDeNegocio;
            this.InscricaoEstadual = cliforDTO.InscricaoEstadual;
            this.InscricaoMunicipal = cliforDTO.InscricaoMunicipal;
            this.InscricaoSuframa = cliforDTO.InscricaoSuframa;
            this.IsCliente = cliforDTO.IsCliente;
            this.IsEnvioAutomaticoNFSe = cliforDTO.IsEnvioAutomaticoNFSe;
            this.IsFornecedor = cliforDTO.IsFornecedor;
            this.IsFuncionario = cliforDTO.IsFuncionario;
            this.IsProtestar = cliforDTO.IsProtestar;
            this.Juridica = cliforDTO.Juridica;
            this.Logradouro = cliforDTO.Logradouro;
            this.Nome = cliforDTO.Nome;
            this.NomeFantasia = cliforDTO.NomeFantasia;
            this.Numero = cliforDTO.Numero;
            // The DTO must carry a Pais; the country is stored only as its ISO code.
            this.CodigoIsoDoPais = cliforDTO.Pais.CodigoIso;
            this.PercentagemDeRebateMateriais = cliforDTO.PercentagemDeRebateMateriais;
            this.PercentagemDeRebateServicos = cliforDTO.PercentagemDeRebateServicos;
            this.Rg = cliforDTO.Rg;
            this.TaxaDeAdministracao = cliforDTO.TaxaDeAdministracao;
            this.Telefone = cliforDTO.Telefone;
            this.Telefone1 = cliforDTO.Telefone1;
            this.Telefone2 = cliforDTO.Telefone2;
            this.TimeStamp = cliforDTO.TimeStamp;
            // A new DadosPixBO replaces the current one instead of being updated in place; a null
            // DTO Pix clears it, and the Banco details are not copied.
            this.DadosPix = cliforDTO.DadosPix == null ? null : new DadosPixBO
            {
                Chave = cliforDTO.DadosPix.Chave,
                IdBanco = cliforDTO.DadosPix.IdBanco,
                TipoDeChave = cliforDTO.DadosPix.TipoDeChave,
            };

            // Indexes the current categories by category id so that existing link objects are
            // reused; two links with the same IdCategoria make ToDictionary throw.
            var categorias = this.Categorias.ToDictionary(c => c.IdCategoria);
            // Works on a copy made with ToList because RemoveCategoria changes Categorias while it
            // is being walked.
            this.RemoveCategorias(this.Categorias.ToList());
            foreach (var idCategoria in cliforDTO.IdsCategorias)
            {
                // An id already linked reuses its existing object; for example, holding ids 1 and
                // 2 with a DTO of 2 and 3 keeps object 2, drops 1 and creates a new object for 3.
                var categoria = categorias.ContainsKey(idCategoria) ? categorias[idCategoria] : new Categoria();
                this.AdicionaCategoria(categoria);
                // Assigned after AdicionaCategoria, so a new link first takes the owner's id and
                // repository and then its category id.
                categoria.IdCategoria = idCategoria;
            }

            // Existing accounts are matched by their own Id; an account in the DTO whose Id
            // matches none gets a new ContaCorrente, and duplicate Ids among current accounts make
            // ToDictionary throw.
            var contasCorrentes = this.ContasCorrentes.ToDictionary(c => c.Id);
            // Copy with ToList for the same reason as the categories: removal changes
            // ContasCorrentes during the loop.
            this.RemoveContasCorrentes(this.ContasCorrentes.ToList());
            foreach (var contaCorrenteDTO in cliforDTO.ContasCorrentes)
            {
                // Accounts absent from the DTO stay removed and unsubscribed; kept and new ones
                // are attached again before their fields are overwritten below.
                var contaCorrente = contasCorrentes.ContainsKey(contaCorrenteDTO.Id) ? contasCorrentes[contaCorrenteDTO.Id] : new ContaCorrente();
                this.AdicionaContaCorrente(contaCorrente);
                contaCorrente.CodigoAgencia = contaCorrenteDTO.CodigoDaAgencia;
                contaCorrente.IdBanco = contaCorrenteDTO.IdBanco;
                contaCorrente.NomeDoFavorecido = contaCorrenteDTO.NomeDoFavorecido;
                contaCorrente.Numero = contaCorrenteDTO.NumeroDaConta;
                contaCorrente.Operacao = contaCorrenteDTO.Operacao;
                contaCorrente.TimeStamp = contaCorrenteDTO.TimeStamp;
                contaCorrente.TipoDeConta = contaCorrenteDTO.TipoDeConta;
                contaCorrente.Variacao = contaCorrenteDTO.Variacao;
            }
        }

        /// <summary>
        /// Creates or refreshes a customer from the sender party of a CTe: every lookup runs first,
        /// so a missing town throws before any field is changed.
        /// </summary>
        public void Atualiza(CTeDTO.RemetenteDTO remetente)
        {
            // Account configured under the given parameter name, used only as the default customer
            // account when this party has none.
            var contaContabilCliente = repositorio.ContasContabeis.ConsultaContaParametrizada("CONTA_CONTABIL_CLIENTES");
            var municipio = repositorio.Municipios.ConsultaMunicipioPeloCodigoIbge(remetente.Endereco.Municipio.CodigoIbge);
            // The town is found by IBGE code and stored by its internal id; an unknown code stops
            // the update with this message.
            if (municipio == null) throw new Exception("Município do remetente com código IBGE " + remetente.Endereco.Municipio.CodigoIbge + " não encontrado!");

            Ativo = true;
            Bairro = remetente.Endereco.Bairro;
            Cep = remetente.Endereco.Cep;
            Cnpj = remetente.Cnpj;
            Complemento = remetente.Endereco.Complemento;
            Cpf = remetente.Cpf;
            Email = remetente.Email;
            // An existing customer account is kept; otherwise the configured account's id is used,
            // and if that lookup returned null the value stays null.
            IdContaCliente = IdContaCliente ?? contaContabilCliente?.Id ?? default(int?);
            IdMunicipio = municipio.Id;
            InscricaoEstadual = remetente.InscricaoEstadual;
            IsCliente = true;
            // Person type follows the incoming Cnpj: any non-blank value makes it a legal entity,
            // while null, empty or whitespace makes it a natural person.
            Juridica = !string.IsNullOrWhiteSpace(remetente.Cnpj);
            Logradouro = remetente.Endereco.Logradouro;
            Nome = remetente.Nome;
            NomeFantasia = remetente.NomeFantasia;
            Numero = remetente.Endereco.Numero;
            CodigoIsoDoPais = remetente.Endereco.Municipio.UnidadeDaFederacao.Pais.CodigoIso;
            Telefone = remetente.Telefone;
        }

        /// <summary>
        /// Same steps as the sender overload, applied to the recipient party; this overload leaves
        /// NomeFantasia unchanged.
        /// </summary>
        public void Atualiza(CTeDTO.DestinatarioDTO destinatario)
        {
            var contaContabilCliente = repositorio.ContasContabeis.ConsultaContaParametrizada("CONTA_CONTABIL_CLIENTES");
            var municipio = repositorio.Municipios.ConsultaMunicipioPeloCodigoIbge(destinatario.Endereco.Municipio.CodigoIbge);
            if (municipio == null) throw new Exception("Município do destinatário com código IBGE " + destinatario.Endereco.Municipio.CodigoIbge + " não encontrado!");

            Ativo = true;
            Bairro = destinatario.Endereco.Bairro;
            Cep = destinatario.Endereco.Cep;
            Cnpj = destinatario.Cnpj;
            Complemento = destinatario.Endereco.Complemento;
            Cpf = destinatario.Cpf;
            Email = destinatario.Email;
            IdContaCliente = IdContaCliente ?? contaContabilCliente?.Id ?? default(int?);
            IdMunicipio = municipio.Id;
            InscricaoEstadual = destinatario.InscricaoEstadual;
            IsCliente = true;
            // Same rule as for the sender: a non-blank Cnpj means a legal entity.
            Juridica = !string.IsNullOrWhiteSpace(destinatario.Cnpj);
            Logradouro = destinatario.Endereco.Logradouro;
            Nome = destinatario.Nome;
            Numero = destinatario.Endereco.Numero;
            CodigoIsoDoPais = destinatario.Endereco.Municipio.UnidadeDaFederacao.Pais.CodigoIso;
            Telefone = destinatario.Telefone;
        }

        /// <summary>
        /// Rejects a Cnpj already held by another party; the id passed in is the one being saved,
        /// so finding the same record again is allowed.
        /// </summary>
        private void validaCnpj(string cnpj, int id)
        {
            // The all-zeros Cnpj string is exempt, so any number of records may carry it.
            if (cnpj == "00000000000000") return;
            var cliforComMesmoCnpj = repositorio.ClientesFornecedores.ConsultaPeloCnpj(cnpj);
            // No match, or a match with the same id, passes; any other match throws "Cnpj já
            // cadastrado!".
            if (cliforComMesmoCnpj == null || cliforComMesmoCnpj.Id == id) return;

            throw new Exception("Cnpj já cadastrado!");
        }

        /// <summary>
        /// Formats both dates as day/month/two-digit year, writing "nenhuma" for a missing date,
        /// and stores the sentence through the private setter, which notifies only if the text
        /// differs.
        /// </summary>
        private void geraMensagemDeAlteracaoDaDataDaUltimaRevisao(DateTime? dataDeRevisaoOriginal, DateTime? novaDataDeRevisao)
        {
            var dataDeRevisaoOriginalString = !dataDeRevisaoOriginal.HasValue ? "nenhuma" : ((DateTime)dataDeRevisaoOriginal).ToString("dd/MM/yy");
            var novaDataDeRevisaoString = !novaDataDeRevisao.HasValue ? "nenhuma" : ((DateTime)novaDataDeRevisao).ToString("dd/MM/yy");
            MensagemDeAlteracaoDaDataDaUltimaRevisao = $"Data da última revisão alterada de {dataDeRevisaoOriginalString} para {novaDataDeRevisaoString}";
        }

        /// <summary>
        /// Blank or whitespace keys are shown as "nenhuma"; any other key is placed in the message
        /// unchanged.
        /// </summary>
        private void geraMensagemDeAlteracaoDaChavePix(string chavePixOriginal, string novaChavePix)
        {
            var chavePixOriginalString = string.IsNullOrWhiteSpace(chavePixOriginal) ? "nenhuma" : chavePixOriginal;
            var novaChavePixString = string.IsNullOrWhiteSpace(novaChavePix) ? "nenhuma" : novaChavePix;
            MensagemDeAlteracaoDaChavePix = $"Chave pix alterada de {chavePixOriginalString} para {novaChavePixString}";
        }

        /// <summary>
        /// Town of this party, read lazily from IdMunicipio and cached until IdMunicipio changes.
        /// </summary>
        public MunicipioBO Municipio
        {
            get
            {
                // A cached town is returned even if the repository has changed since it was
                // loaded.
                if (municipio != null) return municipio;

                municipio = repositorio.Municipios.ConsultaMunicipio(idMunicipio);
                if (municipio == null) throw new Exception($"Município {idMunicipio} não encontrado!");
                // Keeps a repository the loaded town already has and fills in this object's
                // repository only when it has none.
                municipio.Repositorio = municipio.Repositorio ?? repositorio;

                return municipio;
            }
        }

        /// <summary>
        /// Business unit for IdUnidadeDeNegocio, loaded on first read and cached until that id
        /// changes.
        /// </summary>
        public UnidadeDeNegocioBO UnidadeDeNegocio
        {
            get
            {
                if (unidadeDeNegocio != null) return unidadeDeNegocio;
                // A missing id returns null without a query, while an id that finds no unit throws
                // below.
                if (!idUnidadeDeNegocio.HasValue) return null;

                unidadeDeNegocio = repositorio.UnidadesDeNegocio.ConsultaUnidade((int)idUnidadeDeNegocio);
                if (unidadeDeNegocio == null) throw new Exception("Unidade de negócio não encontrada!");
                unidadeDeNegocio.Repositorio = unidadeDeNegocio.Repositorio ?? repositorio;

                return unidadeDeNegocio;
            }
        }
    }
}
