/*
 * Holds one data import: its header (type, user, business unit, ledger account, transaction date,
 * declared summary), the raw item lines and the errors found in them. Atualiza loads header and
 * items from a DTO. One validation method (clients/suppliers, payables or receivables) then
 * records Erro entries and writes resolved ids and existing business objects back onto each item's
 * view. The Cria and Altera methods turn those views into business objects, and for payables and
 * receivables the Contabiliza methods build accounting entries from them. Later steps read what
 * earlier ones attached, so this order has to be kept. Items and errors subscribe to
 * PropertyChanged to track this object's Id and repository.
 */
using Constants;
using DataTransfer.DTO;
using Domain.ContabilidadeGerencial;
using Domain.Financeiro;
using Infra;
using Infra.Service;
using Infra.TypeExtension;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Domain.Integracao
{
    public partial class ImportacaoDeDadosBO : BasicBO
    {
        #region Campos nativos

        private string tipo;
        private DateTime dataEHora;
        private int idUsuario;
        private int? idUnidadeDeNegocio;
        private int idContaContabil;
        private DateTime dataDaTransacao;
        private string sumario;

        #endregion

        #region Campos virtuais

        /// <summary>
        /// Like every header setter here, it returns early when the value is unchanged, so
        /// PropertyChanged fires only on real changes. The ordinal comparison makes a change in
        /// letter case count.
        /// </summary>
        public string Tipo
        {
            get => tipo;
            set
            {
                if(string.Equals(tipo, value, StringComparison.Ordinal))
                    return;

                tipo = value;

                NotifiquePropertyChanged(NomesDePropriedades.Tipo);
            }
        }

        /// <summary>
        /// DateTime.Equals compares ticks, so a change of only the time part still notifies.
        /// </summary>
        public DateTime DataEHora
        {
            get => dataEHora;
            set
            {
                if (DateTime.Equals(dataEHora, value))
                    return;

                dataEHora = value;

                NotifiquePropertyChanged(NomesDePropriedades.DataEHora);
            }
        }

        public int IdUsuario
        {
            get => idUsuario;
            set
            {
                if (idUsuario == value)
                    return;

                idUsuario = value;

                NotifiquePropertyChanged(NomesDePropriedades.IdUsuario);
            }
        }

        /// <summary>
        /// Required by both title validations, which read .Value and throw
        /// InvalidOperationException when it is null. It is also copied onto every payable and
        /// receivable created or changed.
        /// </summary>
        public int? IdUnidadeDeNegocio
        {
            get => idUnidadeDeNegocio;
            set
            {
                if (object.Equals(idUnidadeDeNegocio, value))
                    return;

                idUnidadeDeNegocio = value;

                NotifiquePropertyChanged(NomesDePropriedades.IdUnidadeDeNegocio);
            }
        }

        /// <summary>
        /// The import's own ledger account. For payables it is debited against the supplier
        /// account; for receivables it is credited against the client account.
        /// </summary>
        public int IdContaContabil
        {
            get => idContaContabil;
            set
            {
                if (idContaContabil == value)
                    return;

                idContaContabil = value;

                NotifiquePropertyChanged(NomesDePropriedades.IdContaContabil);
            }
        }

        /// <summary>
        /// Its date part becomes the issue date of every payable that adapta fills.
        /// </summary>
        public DateTime DataDaTransacao
        {
            get => dataDaTransacao;
            set
            {
                if (DateTime.Equals(dataDaTransacao, value))
                    return;

                dataDaTransacao = value;

                NotifiquePropertyChanged(NomesDePropriedades.DataDaTransacao);
            }
        }

        /// <summary>
        /// Semicolon-separated declared totals. The layout depends on the import kind and is read
        /// by SumarioDeContasAPagar or SumarioDeContasAReceber at the end of validation.
        /// </summary>
        public string Sumario
        {
            get => sumario;
            set
            {
                if (string.Equals(sumario, value, StringComparison.Ordinal))
                    return;

                sumario = value;

                NotifiquePropertyChanged(NomesDePropriedades.Sumario);
            }
        }
        #endregion

        #region Parâmetros de sistema necessários

        /// <summary>
        /// Uses the Id that validation resolved, so it holds 0 for deletions whose country and
        /// document matched no registered client/supplier.
        /// </summary>
        public List<int> IdsDeClientesFornecedoresAExcluir => Itens
            .Select(i => i.ClienteFornecedor)
            .Where(c => c.Operacao == "EXCLUSAO")
            .Select(c => c.Id)
            .ToList();

        /// <summary>
        /// ContaAPagarBO is attached only when validation finds the title stored and without
        /// payments. For an EXCLUSAO line that failed those checks, it stays null and this
        /// projection throws, so read it only after a validation that produced no errors for such
        /// lines.
        /// </summary>
        public List<int> IdsDeContasAPagarAExcluir => Itens
            .Select(i => i.ContaAPagar)
            .Where(c => c.IsExclusao)
            .Select(c => c.ContaAPagarBO.Id)
            .ToList();

        /// <summary>
        /// Same precondition as the payable list: an EXCLUSAO line without an attached
        /// ContaAReceberBO makes this projection throw.
        /// </summary>
        public List<int> IdsDeContasAReceberAExcluir => Itens
            .Select(i => i.ContaAReceber)
            .Where(c => c.IsExclusao)
            .Select(c => c.ContaAReceberBO.Id)
            .ToList();

        /// <summary>
        /// Read from the system parameters on every access. adapta for clients/suppliers reads it
        /// up to twice per record.
        /// </summary>
        public bool IsProtestar => repositorio.ParametrosDeSistema.ValorDeParametroAsBool("IS_PROTESTAR_VISIVEL");

        public int DiasProtesto => repositorio.ParametrosDeSistema.ValorDeParametroAsInt("DIAS_PROTESTO");

        #endregion

        /// <summary>
        /// Filled only through AdicionaItem, AdicionaItens or Atualiza. Neither list is cleared
        /// here, so running a validation again appends a second set of errors numbered from 1
        /// again.
        /// </summary>
        public List<Item> Itens { get; } = new List<Item>();

        public List<Erro> Erros { get; } = new List<Erro>();

        /// <summary>
        /// Copies the current Id and repository onto the item, then subscribes it so later changes
        /// to either reach it. Adding the same item twice adds it twice and subscribes its handler
        /// twice.
        /// </summary>
        public void AdicionaItem(Item item)
        {
            item.IdImportacao = Id;
            item.Repositorio = repositorio;
            PropertyChanged += item.ImportacaoChanged;
            Itens.Add(item);
        }

        /// <summary>
        /// Same wiring as AdicionaItem: an error added before the import has an Id receives it once
        /// the Id property changes.
        /// </summary>
        public void AdicionaErro(Erro erro)
        {
            erro.IdImportacao = Id;
            erro.Repositorio = repositorio;
            PropertyChanged += erro.ImportacaoChanged;
            Erros.Add(erro);
        }

        public void AdicionaItens(IEnumerable<Item> itens)
        {
            foreach (var item in itens)
                AdicionaItem(item);
        }

        public void AdicionaErros(IEnumerable<Erro> erros)
        {
            foreach (var erro in erros)
                AdicionaErro(erro);
        }

        /// <summary>
        /// Copies the header first and then appends one Item per DTO line with Sequencia and Dados.
        /// Existing items are kept, so calling it twice leaves every line in Itens twice.
        /// </summary>
        public void Atualiza(ImportacaoDeDadosDTO importacaoDTO)
        {
            DataDaTransacao = importacaoDTO.DataDaTransacao;
            DataEHora = importacaoDTO.DataEHora;
            IdContaContabil = importacaoDTO.IdContaContabil;
            IdUnidadeDeNegocio = importacaoDTO.IdUnidadeDeNegocio;
            IdUsuario = importacaoDTO.IdUsuario;
            Sumario = importacaoDTO.Sumario;
            Tipo = importacaoDTO.Tipo;

            foreach (var itemDTO in importacaoDTO.Itens)
            {
                var item = new Item()
                {
                    Dados = itemDTO.Dados,
                    Sequencia = itemDTO.Sequencia,
                };

                AdicionaItem(item);
            }
        }

        /// <summary>
        /// Runs every check on every client/supplier line and records one Erro per broken rule, so
        /// a single line can collect several errors. It also writes IdMunicipio and, for changes
        /// and deletions, Id onto the view. Municipalities and registered clients/suppliers are
        /// loaded once before the loop. Errors are numbered from 1 in the order found, with the
        /// item's Sequencia attached.
        /// </summary>
        public void ValidaClientesFornecedores()
        {
            var numeroDoErro = 0;
            // Accepted values for the 0/1 flag fields. The views already trim, so " 1" arrives as
            // "1", but "S" or "true" are rejected.
            var campoBinario = new string[] { "0", "1" };

            var listaMunicipios = repositorio.Municipios.ListaMunicipios();

            // Municipalities indexed by IBGE code, skipping blank codes. A lookup tolerates
            // repeated codes, and the first match is the one used.
            var municipios = listaMunicipios
                .Where(m => !string.IsNullOrWhiteSpace(m.CodigoIBGE))
                .ToLookup(m => m.CodigoIBGE);

            var listaClientesFornecedores = repositorio.ClientesFornecedores.ListaClientesFornecedores();

            // Registered clients/suppliers keyed by (country ISO code, CNPJ/CPF). Tuple equality
            // compares both strings ordinally, so "bra" does not match "BRA".
            var clientesFornecedores = listaClientesFornecedores.ToLookup(c => new Tuple<string, string>(c.CodigoIsoDoPais, c.CnpjCpf));

            // Used only to format the document shown in error messages.
            var formatador = new FormatadorDeCnpjCpf();

            foreach (var item in Itens)
            {
                var clifor = item.ClienteFornecedor;
                // Set only when the operation is present and in the allowed set. Together with a
                // valid document, it gates the existence check at the end of the loop.
                var operacaoOk = false;

                if (clifor.Operacao == null)
                    AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, "A operação é obrigatória!"));

                else if (!Constants.Constants.OperacoesInclusaoAlteracaoExclusao.operacoes.Contains(clifor.Operacao))
                    AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, $"Operação [{clifor.Operacao}] desconhecida!"));

                else
                    operacaoOk = true;

                // Lengths are measured after trimming; 61 characters is rejected.
                if (clifor.Nome == null)
                    AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, $"A razão social é obrigatória."));

                else if (clifor.Nome.Length > 60)
                    AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, $"A razão social deve conter no máximo 60 caracteres."));

                if (clifor.NomeFantasia == null)
                    AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, $"O nome fantasia é obrigatório."));

                else if (clifor.NomeFantasia.Length > 60)
                    AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, $"O nome fantasia deve conter no máximo 60 caracteres."));

                // Stays null when Juridica is missing or not "0"/"1". In that case neither CNPJ
                // nor CPF is checked, and the existence check is skipped.
                bool? isJuridica = null;

                if (clifor.Juridica == null)
                    AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, $"O campo [Jurídica] é obrigatório."));

                else if (!campoBinario.Contains(clifor.Juridica))
                    AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, $"O campo [Jurídica] deve conter apenas 0 ou 1."));

                else
                    isJuridica = clifor.Juridica == "1";

                var cnpjOk = false;

                // Only the first failing rule is reported. For example, "1234" passes the numeric
                // test and is rejected for length, so the check-digit test never runs.
                if (isJuridica == true)
                {
                    if (clifor.Cnpj == null)
                        AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, $"O CNPJ é obrigatório."));

                    else if (!clifor.Cnpj.IsNumeric())
                        AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, $"O CNPJ deve conter apenas números."));

                    else if (clifor.Cnpj.Length != 14)
                        AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, $"O CNPJ deve conter 14 dígitos."));

                    else if (!ValidadorDeCnpj.Valida(clifor.Cnpj))
                        AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, "CNPJ inválido."));

                    else
                        cnpjOk = true;
                }

                var cpfOk = false;

                // Same chain for pessoa física: present, numeric, 11 digits, valid check digits.
                if (isJuridica == false)
                {
                    if (clifor.Cpf == null)
                        AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, $"O CPF é obrigatório."));

                    else if (!clifor.Cpf.IsNumeric())
                        AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, $"O CPF deve conter apenas números."));

                    else if (clifor.Cpf.Length != 11)
                        AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, $"O CPF deve conter 11 dígitos."));

                    else if (!ValidadorDeCpf.Valida(clifor.Cpf))
                        AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, "CPF inválido."));

                    else
                        cpfOk = true;
                }

                // Only the length is checked. An unknown 3-letter code simply finds no registered
                // record in the existence check.
                if (clifor.Pais == null)
                    AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, $"O país é obrigatório."));

                else if (clifor.Pais.Length != 3)
                    AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, $"O país deve conter 3 caracteres."));

                if (clifor.InscricaoEstadual != null && clifor.InscricaoEstadual.Length > 20)
                    AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, $"A inscrição estadual deve conter no máximo 20 caracteres."));

                if (clifor.InscricaoMunicipal != null && clifor.InscricaoMunicipal.Length > 20)
                    AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, $"A inscrição municipal deve conter no máximo 20 caracteres."));

                // The 255 limit applies to the whole field, and each comma-separated part is also
                // validated.
                if (clifor.Email != null)
                {
                    if (clifor.Email.Length > 255)
                        AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, $"O e-mail deve conter no máximo 255 caracteres."));

                    // Parts are passed as split, without trimming. Whether a leading space after
                    // the comma is accepted is decided by ValidadorDeEmail.
                    foreach (var email in clifor.Email.Split(','))
                        if (!ValidadorDeEmail.Valida(email))
                            AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, $"O e-mail {email} é inválido."));
                }

                if (clifor.Logradouro != null && clifor.Logradouro.Length > 60)
                    AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, $"O logradouro deve conter no máximo 60 caracteres."));

                if (clifor.Numero != null && clifor.Numero.Length > 10)
                    AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, $"O número deve conter no máximo 10 caracteres."));

                if (clifor.Complemento != null && clifor.Complemento.Length > 40)
                    AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, $"O complemento deve conter no máximo 40 caracteres."));

                if (clifor.Bairro != null && clifor.Bairro.Length > 40)
                    AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, $"O bairro deve conter no máximo 40 caracteres."));

                // Optional, but when present it must be exactly 8 digits.
                if (clifor.Cep != null)
                {
                    if (!clifor.Cep.IsNumeric())
                        AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, $"O CEP deve conter apenas números."));

                    else if (clifor.Cep.Length != 8)
                        AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, $"O CEP deve conter 8 dígitos."));
                }

                if (clifor.Telefone != null && clifor.Telefone.Length > 14)
                    AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, $"O telefone deve conter no máximo 14 caracteres."));

                if (clifor.Telefone1 != null && clifor.Telefone1.Length > 14)
                    AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, $"O telefone1 deve conter no máximo 14 caracteres."));

                if (clifor.Telefone2 != null && clifor.Telefone2.Length > 14)
                    AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, $"O telefone2 deve conter no máximo 14 caracteres."));

                if (clifor.Fax != null && clifor.Fax.Length > 14)
                    AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, $"O fax deve conter no máximo 14 caracteres."));

                // A pessoa jurídica must not carry an RG, and a física one may have up to 20
                // characters. When isJuridica is null, RG is not checked.
                if (isJuridica == true && clifor.Rg != null)
                    AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, "O RG só deve ser informado em caso de pessoa física."));

                else if (isJuridica == false && clifor.Rg != null && clifor.Rg.Length > 20)
                    AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, $"O RG deve conter no máximo 20 caracteres."));

                if (clifor.IsCliente == null)
                    AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, $"O campo [Cliente] é obrigatório."));

                else if (!campoBinario.Contains(clifor.IsCliente))
                    AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, $"O campo [Cliente] deve conter apenas 0 ou 1."));

                if (clifor.IsFornecedor == null)
                    AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, $"O campo [Fornecedor] é obrigatório."));

                else if (!campoBinario.Contains(clifor.IsFornecedor))
                    AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, $"O campo [Fornecedor] deve conter apenas 0 ou 1."));

                if (clifor.Ativo == null)
                    AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, $"O campo [Ativo] é obrigatório."));

                else if (!campoBinario.Contains(clifor.Ativo))
                    AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, $"O campo [Ativo] deve conter apenas 0 ou 1."));

                // Checked in order: present, numeric, 7 digits, registered. Only when all four
                // pass is IdMunicipio set from the first matching municipality.
                if (clifor.CodigoMunicipio == null)
                    AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, $"O código do município é obrigatório."));

                else if (!clifor.CodigoMunicipio.IsNumeric())
                    AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, $"O código do município deve conter apenas números."));

                else if (clifor.CodigoMunicipio.Length != 7)
                    AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, $"O código do município deve conter 7 dígitos."));

                else if (!municipios.Contains(clifor.CodigoMunicipio))
                    AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, $"Município {clifor.CodigoMunicipio} não cadastrado."));

                else
                    clifor.IdMunicipio = municipios[clifor.CodigoMunicipio].First().Id;

                // Mandatory here, unlike for payables, where it is optional.
                if (clifor.FormaDeCobranca == null)
                    AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, "A forma de cobrança é obrigatória!"));

                else if (!Constants.Constants.FormasDeCobranca.Opcoes.Contains(clifor.FormaDeCobranca))
                    AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, $"Forma de cobrança [{clifor.FormaDeCobranca}] desconhecida!"));

                if (clifor.EmailNotificacaoPagamentos != null)
                {
                    if (clifor.EmailNotificacaoPagamentos.Length > 255)
                        AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, $"O e-mail de notiicação de pgto deve conter no máximo 255 caracteres."));

                    foreach (var email in clifor.EmailNotificacaoPagamentos.Split(','))
                        if (!ValidadorDeEmail.Valida(email))
                            AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, $"O e-mail de notiicação de pgto {email} é inválido."));
                }

                if (clifor.EmailNFe != null)
                {
                    if (clifor.EmailNFe.Length > 255)
                        AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, $"O e-mail para envio de NF-e deve conter no máximo 255 caracteres."));

                    foreach (var email in clifor.EmailNFe.Split(','))
                        if (!ValidadorDeEmail.Valida(email))
                            AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, $"O e-mail para envio de NF-e {email} é inválido."));
                }

                // True only when the document required by Juridica passed. For example, Juridica
                // "1" with a valid CNPJ gives true; Juridica "0" with a CPF of bad check digits
                // gives false; Juridica "X" gives false.
                var cnpjOuCpfOk = isJuridica != null && (isJuridica == true ? cnpjOk : cpfOk);

                // The registry lookup needs a known operation and a valid document; otherwise the
                // line already has an error and Id stays 0.
                if (operacaoOk && cnpjOuCpfOk)
                {
                    var cnpjOuCpf = isJuridica == true ? clifor.Cnpj : clifor.Cpf;
                    var pais = clifor.Pais;
                    // The country is used as given, so it must equal the stored CodigoIsoDoPais
                    // exactly.
                    var tupla = new Tuple<string, string>(pais, cnpjOuCpf);

                    // Inside this switch, continue moves on to the next item of the foreach,
                    // skipping the Id assignment below.
                    switch (clifor.Operacao)
                    {
                        // A new record must not already exist for this country and document. Its
                        // Id is left at 0 because nothing is stored yet.
                        case "INCLUSAO":

                            if (clientesFornecedores.Contains(tupla))
                                AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, $"Cnpj/Cpf {pais} - {formatador.Formata(cnpjOuCpf)} já cadastrado."));

                            continue;

                        // ALTERACAO falls through to EXCLUSAO: both need the record to exist, and
                        // both then receive its Id.
                        case "ALTERACAO":

                        case "EXCLUSAO":

                            if (!clientesFornecedores.Contains(tupla))
                            {
                                AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, $"Cnpj/Cpf {pais} - {formatador.Formata(cnpjOuCpf)} não cadastrado."));
                                continue;
                            }

                            break;

                        // Any other operation the constant set accepts gets no Id.
                        default:

                            continue;
                    }

                    // If several registered records share the pair, the first one in the lookup is
                    // used.
                    clifor.Id = clientesFornecedores[tupla].First().Id;
                }
            }
        }

        /// <summary>
        /// Validates every payable line, resolving IdFornecedor, IdAnoAgricola and, for changes and
        /// deletions, the stored ContaAPagarBO. Along the way it sums the valid principal, total
        /// and interest amounts. Stored titles are loaded once for the id range found in the lines.
        /// After the loop, the declared summary is compared with the count of lines and the three
        /// sums. Errors are numbered from 1 in the order found.
        /// </summary>
        public void ValidaContasAPagar()
        {
            var numeroDoErro = 0;

            // The issue date must be later than ten years before today and not after today.
            // Because the check uses <=, a date exactly ten years back is rejected.
            var validaInicio = DateTime.Today.AddYears(-10);
            var validaFim = DateTime.Today;

            // The due date may range from just after ten years back to twenty years ahead.
            var validaVctoIni = DateTime.Today.AddYears(-10);
            var validaVctoFim = DateTime.Today.AddYears(20);

            // Only companies the repository lists as permitted are accepted. ToDictionary throws
            // on repeated ids.
            var empresas = repositorio.Empresas.ListaEmpresasPermitidas().ToDictionary(e => e.Id);

            var moedas = repositorio.Moedas.ListaMoedas().ToDictionary(m => m.Id);

            var listaClientesFornecedores = repositorio.ClientesFornecedores.ListaClientesFornecedores();

            // Same (country, document) key as in the client/supplier validation. Here the match
            // gives the supplier of the title.
            var clientesFornecedores = listaClientesFornecedores.ToLookup(c => new Tuple<string, string>(c.CodigoIsoDoPais, c.CnpjCpf));

            var formatador = new FormatadorDeCnpjCpf();

            // Each total grows only by values that passed their own checks, so a rejected amount
            // also makes the matching summary comparison fail.
            var totalDoPrincipalDaImportacao = 0M;
            var totalDoTotalDaImportacao = 0M;
            var totalDosJurosDaImportacao = 0M;

            // Positive source ids, without repeats, used only to bound the query of stored titles.
            var listaIds = Itens
                .Where(i => i.ContaAPagar.IdOrigem.ToInt() > 0)
                .Select(i => i.ContaAPagar.IdOrigem.ToInt())
                .Distinct()
                .ToList();

            // DefaultIfEmpty keeps Min and Max from throwing on an empty list. With no positive
            // id, both are 0.
            var minimoId = listaIds.DefaultIfEmpty().Min();
            var maximoId = listaIds.DefaultIfEmpty().Max();

            // Loads integration titles of this business unit whose source id lies between the
            // bounds, keyed by source id. ToDictionary throws if two stored titles share a source
            // id, and .Value throws when IdUnidadeDeNegocio is null.
            var contasAPagar = repositorio.ContasAPagar.ListaContasAPagarPorOrigem(IdUnidadeDeNegocio.Value, "Integracao", minimoId, maximoId).ToDictionary(c => c.IdOrigem.Value);

            repositorio.Associa(contasAPagar.Values);

            foreach (var item in Itens)
            {
                var contaAPagar = item.ContaAPagar;

                // Set only for a known operation. Together with idOrigemOk, it gates the existence
                // check at the end of the loop.
                var operacaoOk = false;

                if (contaAPagar.Operacao == null)
                    AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, "A operação é obrigatória!"));

                else if (!Constants.Constants.OperacoesInclusaoAlteracaoExclusao.operacoes.Contains(contaAPagar.Operacao))
                    AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, $"Operação [{contaAPagar.Operacao}] desconhecida!"));

                else
                    operacaoOk = true;

                // The length is checked before the digits, so an 11-digit id is reported as too
                // long without the numeric test.
                var idOrigemOk = false;

                if (contaAPagar.IdOrigem == null)
                    AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, $"O identificador (id) do título é obrigatório."));

                else if (contaAPagar.IdOrigem.Length > 10)
                    AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, $"O identificador (id) do título deve conter no máximo 10 dígitos."));

                else if (!contaAPagar.IdOrigem.IsNumeric())
                    AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, $"O identificador (id) do título deve conter apenas números."));

                else
                    idOrigemOk = true;

                // The company must be among the permitted ones. There is no flag here, so this
                // check does not gate later steps.
                if (contaAPagar.IdEmpresa == null)
                    AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, $"O identificador (id) da empresa é obrigatório."));

                else if (contaAPagar.IdEmpresa.Length > 10)
                    AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, $"O identificador (id) da empresa deve conter no máximo 10 dígitos."));

                else if (!contaAPagar.IdEmpresa.IsNumeric())
                    AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, $"O identificador (id) da empresa deve conter apenas números."));

                else if (!empresas.ContainsKey(contaAPagar.IdEmpresa.ToInt()))
                    AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, $"Empresa {contaAPagar.IdEmpresa} não cadastrada ou não autorizada ao usuário."));

                // A CNPJ, when present, is the only document checked or matched for the line.
                var isCnpjInformado = contaAPagar.Cnpj != null;
                var cnpjOk = false;

                if (isCnpjInformado)
                {
                    if (!contaAPagar.Cnpj.IsNumeric())
                        AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, $"O CNPJ deve conter apenas números."));

                    else if (contaAPagar.Cnpj.Length != 14)
                        AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, $"O CNPJ deve conter 14 dígitos."));

                    else if (!ValidadorDeCnpj.Valida(contaAPagar.Cnpj))
                        AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, "CNPJ inválido."));

                    else
                        cnpjOk = true;
                }

                var isCpfInformado = contaAPagar.Cpf != null;
                var cpfOk = false;

                // A CPF is considered only when no CNPJ was given.
                if (!isCnpjInformado && isCpfInformado)
                {
                    if (!contaAPagar.Cpf.IsNumeric())
                        AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, $"O CPF deve conter apenas números."));

                    else if (contaAPagar.Cpf.Length != 11)
                        AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, $"O CPF deve conter 11 dígitos."));

                    else if (!ValidadorDeCpf.Valida(contaAPagar.Cpf))
                        AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, "CPF inválido."));

                    else
                        cpfOk = true;
                }

                // One of the two documents is mandatory.
                if (!isCnpjInformado && !isCpfInformado)
                    AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, $"O CNPJ ou CPF é obrigatório."));

                var paisOk = false;

                if (contaAPagar.Pais == null)
                    AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, $"O país é obrigatório."));

                else if (contaAPagar.Pais.Length != 3)
                    AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, $"O país deve conter 3 caracteres."));

                else
                    paisOk = true;

                // The supplier lookup needs a valid country and a valid document. On a match,
                // IdFornecedor is set; otherwise an error is added and the id stays 0.
                if (paisOk)
                {
                    if (isCnpjInformado && cnpjOk)
                    {
                        var tupla = new Tuple<string, string>(contaAPagar.Pais, contaAPagar.Cnpj);

                        if (!clientesFornecedores.Contains(tupla))
                            AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, $"Cnpj {contaAPagar.Pais} - {formatador.Formata(contaAPagar.Cnpj)} não cadastrado."));
                        else
                            contaAPagar.IdFornecedor = clientesFornecedores[tupla].First().Id;
                    }

                    else if (isCpfInformado && cpfOk)
                    {
                        var tupla = new Tuple<string, string>(contaAPagar.Pais, contaAPagar.Cpf);

                        if (!clientesFornecedores.Contains(tupla))
                            AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, $"Cnpj {contaAPagar.Pais} - {formatador.Formata(contaAPagar.Cpf)} não cadastrado."));
                        else
                            contaAPagar.IdFornecedor = clientesFornecedores[tupla].First().Id;
                    }
                }

                if (contaAPagar.DataEmissao == null)
                    AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, $"A data de emissão é obrigatória."));

                else
                {
                    var dataOk = false;

                    // A parse result at or below DateTime.MinValue is taken as an unreadable date.
                    var dataEmissao = contaAPagar.DataEmissao.FormatAndParse();

                    if (dataEmissao <= DateTime.MinValue)
                        AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, $"Data de emissão inválida."));

                    else if (dataEmissao <= validaInicio)
                        AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, $"A data de emissão não deve ser inferior a {validaInicio:dd/MM/yyyy}."));

                    else if (dataEmissao > validaFim)
                        AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, $"A data de emissão não deve ser superior a {validaFim:dd/MM/yyyy}."));

                    else
                        dataOk = true;

                    // The agricultural year is looked up only for dates inside the window. A date
                    // with no registered year gets an error, and IdAnoAgricola stays 0.
                    if (dataOk)
                    {
                        var anoAgricola = repositorio.AnosAgricolas.ConsultaAno(dataEmissao);

                        if (anoAgricola == null)
                            AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, "Ano não cadastrado."));
                        else
                            contaAPagar.IdAnoAgricola = anoAgricola.Id;
                    }
                }

                // Same parse rule as the issue date, with the wider window. No value is stored
                // here; adapta parses the due date again.
                if (contaAPagar.DataVencimento == null)
                    AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, $"A data de vencimento é obrigatória."));
                else
                {
                    var vctoEmissao = contaAPagar.DataVencimento.FormatAndParse();

                    if (vctoEmissao <= DateTime.MinValue)
                        AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, $"Data de vencimento inválida."));

                    else if (vctoEmissao <= validaVctoIni)
                        AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, $"A data de vencimento não deve ser inferior a {validaVctoIni:dd/MM/yyyy}."));

                    else if (vctoEmissao > validaVctoFim)
                        AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, $"A data de vencimento não deve ser superior a {validaVctoFim:dd/MM/yyyy}."));
                }

                // The nested if has no braces, so the length check runs only when a document
                // number is present.
                if (contaAPagar.NumeroDocumento != null)

                    if (contaAPagar.NumeroDocumento.Length > 50)
                        AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, $"O número do documento deve conter no máximo 50 caracteres."));

                if (contaAPagar.NumeroParcela != null)

                    if (contaAPagar.NumeroParcela.Length > 10)
                        AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, $"O número da parcela deve conter no máximo 10 caracteres."));

                // The chain lets only id 1 pass and also requires it to be registered. For
                // example, "0" is rejected as not positive, and "2" is rejected because other
                // currencies are not supported.
                if (contaAPagar.IdMoeda == null)
                    AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, $"O identificador (id) da moeda é obrigatório."));

                else if (contaAPagar.IdMoeda.Length > 10)
                    AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, $"O identificador (id) da moeda deve conter no máximo 10 dígitos."));

                else if (!contaAPagar.IdMoeda.IsNumeric())
                    AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, $"O identificador (id) da moeda deve conter apenas números."));

                else if (contaAPagar.IdMoeda.ToInt() == 0)
                    AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, $"O identificador (id) da moeda deve ser maior que zero."));

                else if (contaAPagar.IdMoeda.ToInt() > 1)
                    AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, $"Sem suporte a outras moedas."));

                else if (!moedas.ContainsKey(contaAPagar.IdMoeda.ToInt()))
                    AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, $"Moeda {contaAPagar.IdMoeda} não cadastrada."));

                // Optional. When present it must be decimal text of at most 17 characters and not
                // negative. It is not summed or stored by adapta.
                if(contaAPagar.TaxaDeCambioInicial != null)
                {
                    if(contaAPagar.TaxaDeCambioInicial.Length > 17)
                        AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, $"A taxa de câmbio inicial deve conter no máximo 17 dígitos."));

                    else if (!contaAPagar.TaxaDeCambioInicial.IsDecimal())
                        AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, $"Taxa de câmbio inicial não numérica."));

                    else if (contaAPagar.TaxaDeCambioInicial.ToDecimal() < 0)
                        AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, $"A taxa de câmbio inicial não deve ser negativa."));
                }

                // An absent principal raises no error here. It just leaves the flag false, adds
                // nothing to the sum and skips the total equation.
                var valorPrincipalOk = false;

                if (contaAPagar.ValorPrincipal != null)
                {
                    if (contaAPagar.ValorPrincipal.Length > 17)
                        AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, $"O valor principal deve conter no máximo 17 dígitos."));

                    else if (!contaAPagar.ValorPrincipal.IsDecimal())
                        AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, $"Valor principal não numérico."));

                    else if (contaAPagar.ValorPrincipal.ToDecimal() <= 0)
                        AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, $"O valor principal deve ser maior que zero."));

                    else
                    {
                        valorPrincipalOk = true;
                        // Only valid values are added. For example, lines with principal 100, 200
                        // and "abc" sum to 300, which fails against a summary that counted all
                        // three.
                        totalDoPrincipalDaImportacao += contaAPagar.ValorPrincipal.ToDecimal();
                    }
                }

                var valorTotalOk = false;

                if (contaAPagar.ValorTotal != null)
                {
                    if (contaAPagar.ValorTotal.Length > 17)
                        AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, $"O valor total deve conter no máximo 17 dígitos."));

                    else if (!contaAPagar.ValorTotal.IsDecimal())
                        AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, $"Valor total não numérico."));

                    else if (contaAPagar.ValorTotal.ToDecimal() <= 0)
                        AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, $"O valor total deve ser maior que zero."));

                    else
                    {
                        valorTotalOk = true;
                        totalDoTotalDaImportacao += contaAPagar.ValorTotal.ToDecimal();
                    }
                }

                var valorDosJurosProvisionadosOk = false;

                if (contaAPagar.ValorDosJurosProvisionados != null)
                {
                    if (contaAPagar.ValorDosJurosProvisionados.Length > 17)
                        AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, $"O valor dos juros provisionados deve conter no máximo 17 dígitos."));

                    else if (!contaAPagar.ValorDosJurosProvisionados.IsDecimal())
                        AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, $"Valor dos juros provisionados não numérico."));

                    else if (contaAPagar.ValorDosJurosProvisionados.ToDecimal() < 0)
                        AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, $"O valor dos juros provisionados não deve ser negativo."));

                    else
                    {
                        valorDosJurosProvisionadosOk = true;
                        totalDosJurosDaImportacao += contaAPagar.ValorDosJurosProvisionados.ToDecimal();
                    }
                }

                // The equation is checked only when all three amounts were present and valid.
                if (valorPrincipalOk && valorDosJurosProvisionadosOk && valorTotalOk)
                {
                    var valorPrincipal = contaAPagar.ValorPrincipal.ToDecimal();
                    var valorDosJurosProvisionados = contaAPagar.ValorDosJurosProvisionados.ToDecimal();
                    var valorTotalInformado = contaAPagar.ValorTotal.ToDecimal();

                    // For example, 100 + 2.50 must equal the informed total. Decimal equality
                    // ignores trailing zeros, so "102.5" and "102.50" both match.
                    if (valorPrincipal + valorDosJurosProvisionados != valorTotalInformado)
                        AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, "Valor total informado não confere com o calculado."));
                }

                // Optional for payables, but when present it must be one of the known forms.
                if (contaAPagar.FormaDeCobranca != null && !Constants.Constants.FormasDeCobranca.Opcoes.Contains(contaAPagar.FormaDeCobranca))
                    AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, $"Forma de cobrança [{contaAPagar.FormaDeCobranca}] desconhecida!"));

                // Optional, but when present it must be exactly 44 digits.
                if (contaAPagar.CodigoDeBarras != null)
                {
                    if (!contaAPagar.CodigoDeBarras.IsNumeric())
                        AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, $"O código de barras deve conter apenas números."));
                    else if (contaAPagar.CodigoDeBarras.Length != 44)
                        AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, $"O código de barras deve conter 44 dígitos."));
                }

                // The nested if has no braces, so the 150-character limit applies only when
                // observations exist.
                if (contaAPagar.Observacoes != null)

                    if (contaAPagar.Observacoes.Length > 150)
                        AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, $"As observações devem conter no máximo 150 caractes."));

                //Se nao deu erro em anterior...
                if (operacaoOk && idOrigemOk)
                {
                    // As in the client/supplier validation, continue inside the switch skips to
                    // the next line without attaching a stored title.
                    switch (contaAPagar.Operacao)
                    {
                        // A new title must not reuse the source id of a stored one. ContaAPagarBO
                        // stays null until CriaContaAPagar creates it.
                        case "INCLUSAO":

                            if (contasAPagar.ContainsKey(contaAPagar.IdOrigem.ToInt()))
                                AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, $"A conta a pagar com id {contaAPagar.IdOrigem.ToInt()} JÁ consta no sistema."));

                            continue;

                        // ALTERACAO falls through to EXCLUSAO: the title must be stored and have
                        // no payments, otherwise no object is attached.
                        case "ALTERACAO":

                        case "EXCLUSAO":

                            if (!contasAPagar.ContainsKey(contaAPagar.IdOrigem.ToInt()))
                            {
                                AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, $"A conta a pagar com id {contaAPagar.IdOrigem.ToInt()} NÃO consta no sistema."));
                                continue;
                            }

                            else if (contasAPagar[contaAPagar.IdOrigem.ToInt()].Pagamentos.Any())
                            {
                                AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, "Operação não permitida para títulos já pagos."));
                                continue;
                            }

                            break;

                        default:

                            continue;
                    }

                    // The stored title is attached, and later steps read it: AlteraContasAPagar
                    // changes it in place, and the exclusion list takes its Id.
                    contaAPagar.ContaAPagarBO = contasAPagar[contaAPagar.IdOrigem.ToInt()];
                }
            }

            // Summary errors carry no item sequence.
            var sumario = new SumarioDeContasAPagar(Sumario);

            // The count includes lines that had errors, while the sums include only valid amounts.
            if (Itens.Count != sumario.NumeroDeRegistros)
                AdicionaErro(new Erro(++numeroDoErro, null, "Número de registros diferente do declarado."));

            if (totalDoPrincipalDaImportacao != sumario.ValorPrincipal)
                AdicionaErro(new Erro(++numeroDoErro, null, "Soma do valor principal diferente do declarado."));

            if (totalDoTotalDaImportacao != sumario.ValorTotal)
                AdicionaErro(new Erro(++numeroDoErro, null, "Soma do valor total diferente do declarado."));

            if (totalDosJurosDaImportacao != sumario.ValorDosJurosProvisionados)
                AdicionaErro(new Erro(++numeroDoErro, null, "Soma do valor dos juros provionados diferente do declarado."));
        }

        /// <summary>
        /// Same flow as ValidaContasAPagar, but for receivables. It resolves IdCliente instead of a
        /// supplier and blocks changes to titles that already have receipts. It sums principal,
        /// interest, fine, other additions, discounts and total separately. The total must equal
        /// principal plus the three additions minus discounts, and each of the six sums is compared
        /// with the declared summary after the loop.
        /// </summary>
        public void ValidaContasAReceber()
        {
            var numeroDoErro = 0;

            var validaInicio = DateTime.Today.AddYears(-10);
            var validaFim = DateTime.Today;

            var validaVctoIni = DateTime.Today.AddYears(-10);
            var validaVctoFim = DateTime.Today.AddYears(20);

            var empresas = repositorio.Empresas.ListaEmpresasPermitidas().ToDictionary(e => e.Id);

            var moedas = repositorio.Moedas.ListaMoedas().ToDictionary(m => m.Id);

            var listaClientesFornecedores = repositorio.ClientesFornecedores.ListaClientesFornecedores();

            var clientesFornecedores = listaClientesFornecedores.ToLookup(c => new Tuple<string, string>(c.CodigoIsoDoPais, c.CnpjCpf));

            var formatador = new FormatadorDeCnpjCpf();

            var totalDoPrincipalDaImportacao = 0M;
            var totalDosJurosDaImportacao = 0M;
            var totalDaMultaDaImportacao = 0M;
            var totalDeOutrosAcrescimosDaImportacao = 0M;
            var totalDosDescontosDaImportacao = 0M;
            var totalDoTotalDaImportacao = 0M;

            // Positive source ids, without repeats, used only to bound the query of stored
            // receivables.
            var listaIds = Itens
                .Where(i => i.ContaAReceber.IdOrigem.ToInt() > 0)
                .Select(i => i.ContaAReceber.IdOrigem.ToInt())
                .Distinct()
                .ToList();

            var minimoId = listaIds.DefaultIfEmpty().Min();
            var maximoId = listaIds.DefaultIfEmpty().Max();

            // Keyed by source id. Repeated source ids among stored receivables make ToDictionary
            // throw, and a null IdUnidadeDeNegocio makes .Value throw.
            var contasAReceber = repositorio.ContasAReceber.ListaContasAReceberPorOrigem(IdUnidadeDeNegocio.Value, "Integracao", minimoId, maximoId).ToDictionary(c => c.IdOrigem.Value);

            repositorio.Associa(contasAReceber.Values);

            foreach (var item in Itens)
            {
                var contaAReceber = item.ContaAReceber;

                var operacaoOk = false;

                if (contaAReceber.Operacao == null)
                    AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, "A operação é obrigatória!"));

                else if (!Constants.Constants.OperacoesInclusaoAlteracaoExclusao.operacoes.Contains(contaAReceber.Operacao))
                    AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, $"Operação [{contaAReceber.Operacao}] desconhecida!"));

                else
                    operacaoOk = true;

                var idOrigemOk = false;

                if (contaAReceber.IdOrigem == null)
                    AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, $"O identificador (id) do título é obrigatório."));

                else if (contaAReceber.IdOrigem.Length > 10)
                    AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, $"O identificador (id) do título deve conter no máximo 10 dígitos."));

                else if (!contaAReceber.IdOrigem.IsNumeric())
                    AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, $"O identificador (id) do título deve conter apenas números."));

                else
                    idOrigemOk = true;

                if (contaAReceber.IdEmpresa == null)
                    AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, $"O identificador (id) da empresa é obrigatório."));

                else if (contaAReceber.IdEmpresa.Length > 10)
                    AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, $"O identificador (id) da empresa deve conter no máximo 10 dígitos."));

                else if (!contaAReceber.IdEmpresa.IsNumeric())
                    AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, $"O identificador (id) da empresa deve conter apenas números."));

                else if (!empresas.ContainsKey(contaAReceber.IdEmpresa.ToInt()))
                    AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, $"Empresa {contaAReceber.IdEmpresa} não cadastrada ou não autorizada ao usuário."));

                // A CNPJ, when present, is the only document checked; a CPF is considered only
                // without one.
                var isCnpjInformado = contaAReceber.Cnpj != null;
                var cnpjOk = false;

                if (isCnpjInformado)
                {
                    if (!contaAReceber.Cnpj.IsNumeric())
                        AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, $"O CNPJ deve conter apenas números."));

                    else if (contaAReceber.Cnpj.Length != 14)
                        AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, $"O CNPJ deve conter 14 dígitos."));

                    else if (!ValidadorDeCnpj.Valida(contaAReceber.Cnpj))
                        AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, "CNPJ inválido."));

                    else
                        cnpjOk = true;
                }

                var isCpfInformado = contaAReceber.Cpf != null;
                var cpfOk = false;

                if (!isCnpjInformado && isCpfInformado)
                {
                    if (!contaAReceber.Cpf.IsNumeric())
                        AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, $"O CPF deve conter apenas números."));

                    else if (contaAReceber.Cpf.Length != 11)
                        AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, $"O CPF deve conter 11 dígitos."));

                    else if (!ValidadorDeCpf.Valida(contaAReceber.Cpf))
                        AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, "CPF inválido."));

                    else
                        cpfOk = true;
                }

                if (!isCnpjInformado && !isCpfInformado)
                    AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, $"O CNPJ ou CPF é obrigatório."));

                var paisOk = false;

                if (contaAReceber.Pais == null)
                    AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, $"O país é obrigatório."));

                else if (contaAReceber.Pais.Length != 3)
                    AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, $"O país deve conter 3 caracteres."));

                else
                    paisOk = true;

                // On a match, IdCliente is set; otherwise an error is added and the id stays 0.
                if (paisOk)
                {
                    if (isCnpjInformado && cnpjOk)
                    {
                        var tupla = new Tuple<string, string>(contaAReceber.Pais, contaAReceber.Cnpj);

                        if (!clientesFornecedores.Contains(tupla))
                            AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, $"Cnpj {contaAReceber.Pais} - {formatador.Formata(contaAReceber.Cnpj)} não cadastrado."));
                        else
                            contaAReceber.IdCliente = clientesFornecedores[tupla].First().Id;
                    }

                    else if (isCpfInformado && cpfOk)
                    {
                        var tupla = new Tuple<string, string>(contaAReceber.Pais, contaAReceber.Cpf);

                        if (!clientesFornecedores.Contains(tupla))
                            AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, $"Cnpj {contaAReceber.Pais} - {formatador.Formata(contaAReceber.Cpf)} não cadastrado."));
                        else
                            contaAReceber.IdCliente = clientesFornecedores[tupla].First().Id;
                    }
                }

                if (contaAReceber.DataEmissao == null)
                    AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, $"A data de emissão é obrigatória."));

                else
                {
                    var dataOk = false;

                    // Same date windows as for payables: issue date within the last ten years up
                    // to today, due date up to twenty years ahead.
                    var dataEmissao = contaAReceber.DataEmissao.FormatAndParse();

                    if (dataEmissao <= DateTime.MinValue)
                        AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, $"Data de emissão inválida."));

                    else if (dataEmissao <= validaInicio)
                        AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, $"A data de emissão não deve ser inferior a {validaInicio:dd/MM/yyyy}."));

                    else if (dataEmissao > validaFim)
                        AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, $"A data de emissão não deve ser superior a {validaFim:dd/MM/yyyy}."));

                    else
                        dataOk = true;

                    if (dataOk)
                    {
                        var anoAgricola = repositorio.AnosAgricolas.ConsultaAno(dataEmissao);

                        if (anoAgricola == null)
                            AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, "Ano não cadastrado."));
                        else
                            contaAReceber.IdAnoAgricola = anoAgricola.Id;
                    }
                }

                if (contaAReceber.DataVencimento == null)
                    AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, $"A data de vencimento é obrigatória."));
                else
                {
                    var vctoEmissao = contaAReceber.DataVencimento.FormatAndParse();

                    if (vctoEmissao <= DateTime.MinValue)
                        AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, $"Data de vencimento inválida."));

                    else if (vctoEmissao <= validaVctoIni)
                        AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, $"A data de vencimento não deve ser inferior a {validaVctoIni:dd/MM/yyyy}."));

                    else if (vctoEmissao > validaVctoFim)
                        AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, $"A data de vencimento não deve ser superior a {validaVctoFim:dd/MM/yyyy}."));
                }

                if (contaAReceber.NumeroDocumento != null)

                    if (contaAReceber.NumeroDocumento.Length > 50)
                        AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, $"O número do documento deve conter no máximo 50 caracteres."));

                if (contaAReceber.NumeroParcela != null)

                    if (contaAReceber.NumeroParcela.Length > 10)
                        AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, $"O número da parcela deve conter no máximo 10 caracteres."));

                // Only currency id 1 passes, and it must be registered.
                if (contaAReceber.IdMoeda == null)
                    AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, $"O identificador (id) da moeda é obrigatório."));

                else if (contaAReceber.IdMoeda.Length > 10)
                    AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, $"O identificador (id) da moeda deve conter no máximo 10 dígitos."));

                else if (!contaAReceber.IdMoeda.IsNumeric())
                    AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, $"O identificador (id) da moeda deve conter apenas números."));

                else if (contaAReceber.IdMoeda.ToInt() == 0)
                    AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, $"O identificador (id) da moeda deve ser maior que zero."));

                else if (contaAReceber.IdMoeda.ToInt() > 1)
                    AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, $"Sem suporte a outras moedas."));

                else if (!moedas.ContainsKey(contaAReceber.IdMoeda.ToInt()))
                    AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, $"Moeda {contaAReceber.IdMoeda} não cadastrada."));

                if (contaAReceber.TaxaDeCambioInicial != null)
                {
                    if (contaAReceber.TaxaDeCambioInicial.Length > 17)
                        AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, $"A taxa de câmbio inicial deve conter no máximo 17 dígitos."));

                    else if (!contaAReceber.TaxaDeCambioInicial.IsDecimal())
                        AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, $"Taxa de câmbio inicial não numérica."));

                    else if (contaAReceber.TaxaDeCambioInicial.ToDecimal() < 0)
                        AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, $"A taxa de câmbio inicial não deve ser negativa."));
                }

                // Principal and total must be greater than zero, while the four components may be
                // zero but not negative.
                var valorPrincipalOk = false;

                if (contaAReceber.ValorPrincipal != null)
                {
                    if (contaAReceber.ValorPrincipal.Length > 17)
                        AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, $"O valor principal deve conter no máximo 17 dígitos."));

                    else if (!contaAReceber.ValorPrincipal.IsDecimal())
                        AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, $"Valor principal não numérico."));

                    else if (contaAReceber.ValorPrincipal.ToDecimal() <= 0)
                        AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, $"O valor principal deve ser maior que zero."));

                    else
                    {
                        totalDoPrincipalDaImportacao += contaAReceber.ValorPrincipal.ToDecimal();
                        valorPrincipalOk = true;
                    }
                }

                // Despite its name, this flag tracks the interest receivable field.
                var valorDosJurosProvisionadosOk = false;

                if (contaAReceber.ValorDosJurosAReceber != null)
                {
                    if (contaAReceber.ValorDosJurosAReceber.Length > 17)
                        AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, $"O valor dos juros a receber deve conter no máximo 17 dígitos."));

                    else if (!contaAReceber.ValorDosJurosAReceber.IsDecimal())
                        AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, $"Valor dos juros a receber não numérico."));

                    else if (contaAReceber.ValorDosJurosAReceber.ToDecimal() < 0)
                        AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, $"O valor dos juros a receber deve ser maior ou igual a zero."));

                    else
                    {
                        totalDosJurosDaImportacao += contaAReceber.ValorDosJurosAReceber.ToDecimal();
                        valorDosJurosProvisionadosOk = true;
                    }
                }

                var valorDaMultaProvisionadaOk = false;

                if (contaAReceber.ValorDaMultaAReceber != null)
                {
                    if (contaAReceber.ValorDaMultaAReceber.Length > 17)
                        AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, $"O valor da multa a receber deve conter no máximo 17 dígitos."));

                    else if (!contaAReceber.ValorDaMultaAReceber.IsDecimal())
                        AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, $"Valor da multa a receber não numérico."));

                    else if (contaAReceber.ValorDaMultaAReceber.ToDecimal() < 0)
                        AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, $"O valor da multa a receber deve ser maior ou igual a zero."));

                    else
                    {
                        totalDaMultaDaImportacao += contaAReceber.ValorDaMultaAReceber.ToDecimal();
                        valorDaMultaProvisionadaOk = true;
                    }
                }

                var valorDeOutrosAcrescimosAReceberOk = false;

                if (contaAReceber.ValorDeOutrosAcrescimosAReceber != null)
                {
                    if (contaAReceber.ValorDeOutrosAcrescimosAReceber.Length > 17)
                        AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, $"O valor de outros acréscimos a receber deve conter no máximo 17 dígitos."));

                    else if (!contaAReceber.ValorDeOutrosAcrescimosAReceber.IsDecimal())
                        AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, $"Valor de outros acréscimos a receber não numérico."));

                    else if (contaAReceber.ValorDeOutrosAcrescimosAReceber.ToDecimal() < 0)
                        AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, $"O valor de outros acréscimos a receber deve ser maior ou igual a zero."));

                    else
                    {
                        totalDeOutrosAcrescimosDaImportacao += contaAReceber.ValorDeOutrosAcrescimosAReceber.ToDecimal();
                        valorDeOutrosAcrescimosAReceberOk = true;
                    }
                }

                var valorDosDescontosAAplicarOk = false;

                if (contaAReceber.ValorDosDescontosAAplicar != null)
                {
                    if (contaAReceber.ValorDosDescontosAAplicar.Length > 17)
                        AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, $"O valor dos descontos a aplicar deve conter no máximo 17 dígitos."));

                    else if (!contaAReceber.ValorDosDescontosAAplicar.IsDecimal())
                        AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, $"Valor dos descontos a aplicar não numérico."));

                    else if (contaAReceber.ValorDosDescontosAAplicar.ToDecimal() < 0)
                        AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, $"O valor dos descontos a aplicar deve ser maior ou igual a zero."));

                    else
                    {
                        totalDosDescontosDaImportacao += contaAReceber.ValorDosDescontosAAplicar.ToDecimal();
                        valorDosDescontosAAplicarOk = true;
                    }
                }

                var valorTotalOk = false;

                if (contaAReceber.ValorTotal != null)
                {
                    if (contaAReceber.ValorTotal.Length > 17)
                        AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, $"O valor total deve conter no máximo 17 dígitos."));

                    else if (!contaAReceber.ValorTotal.IsDecimal())
                        AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, $"Valor total não numérico."));

                    else if (contaAReceber.ValorTotal.ToDecimal() <= 0)
                        AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, $"O valor total deve ser maior que zero."));

                    else
                    {
                        totalDoTotalDaImportacao += contaAReceber.ValorTotal.ToDecimal();
                        valorTotalOk = true;
                    }
                }

                // All six amounts must be present and valid before the equation is checked. For
                // example, 100 + 5 + 2 + 1 − 8 = 100, so an informed total of 100 passes, and 108
                // is rejected.
                if (valorPrincipalOk && valorDosJurosProvisionadosOk && valorDaMultaProvisionadaOk && valorDeOutrosAcrescimosAReceberOk && valorDosDescontosAAplicarOk && valorTotalOk)
                {
                    var valorPrincipal = contaAReceber.ValorPrincipal.ToDecimal();
                    var valorDosJurosProvisionados = contaAReceber.ValorDosJurosAReceber.ToDecimal();
                    var valorDaMultaProvisionada = contaAReceber.ValorDaMultaAReceber.ToDecimal();
                    var valorDeOutrosAcrescimosAReceber = contaAReceber.ValorDeOutrosAcrescimosAReceber.ToDecimal();
                    var valorDosDescontosAAplicar = contaAReceber.ValorDosDescontosAAplicar.ToDecimal();
                    var valorTotalInformado = contaAReceber.ValorTotal.ToDecimal();

                    if (valorPrincipal + valorDosJurosProvisionados + valorDaMultaProvisionada + valorDeOutrosAcrescimosAReceber - valorDosDescontosAAplicar != valorTotalInformado)
                        AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, "Valor total informado não confere com o calculado."));
                }

                if (contaAReceber.Observacoes != null)

                    if (contaAReceber.Observacoes.Length > 150)
                        AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, $"As observações devem conter no máximo 150 caractes."));

                //Se nao deu erro em anterior...
                if (operacaoOk && idOrigemOk)
                {
                    // Same operation rules as for payables. A receivable with any receipt cannot
                    // be changed or deleted, and continue skips attaching the stored title.
                    switch (contaAReceber.Operacao)
                    {
                        case "INCLUSAO":

                            if (contasAReceber.ContainsKey(contaAReceber.IdOrigem.ToInt()))
                                AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, $"A conta a receber com id {contaAReceber.IdOrigem.ToInt()} JÁ consta no sistema."));

                            continue;

                        case "ALTERACAO":

                        case "EXCLUSAO":

                            if (!contasAReceber.ContainsKey(contaAReceber.IdOrigem.ToInt()))
                            {
                                AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, $"A conta a receber com id {contaAReceber.IdOrigem.ToInt()} NÃO consta no sistema."));
                                continue;
                            }

                            else if (contasAReceber[contaAReceber.IdOrigem.ToInt()].Recebimentos.Any())
                            {
                                AdicionaErro(new Erro(++numeroDoErro, item.Sequencia, "Operação não permitida para títulos já recebidos."));
                                continue;
                            }

                            break;

                        default:

                            continue;
                    }

                    // The stored receivable is attached for AlteraContasAReceber and the exclusion
                    // list.
                    contaAReceber.ContaAReceberBO = contasAReceber[contaAReceber.IdOrigem.ToInt()];
                }
            }

            // Six sums and the line count are compared with the declared summary, one error per
            // mismatch, with no item sequence.
            var sumario = new SumarioDeContasAReceber(Sumario);

            if (Itens.Count != sumario.NumeroDeRegistros)
                AdicionaErro(new Erro(++numeroDoErro, null, "Número de registros diferente do declarado."));

            if (totalDoPrincipalDaImportacao != sumario.ValorPrincipal)
                AdicionaErro(new Erro(++numeroDoErro, null, "Soma do valor principal diferente do declarado."));

            if (totalDosJurosDaImportacao != sumario.ValorDosJurosAReceber)
                AdicionaErro(new Erro(++numeroDoErro, null, "Soma do valor dos juros diferente do declarado."));

            if (totalDaMultaDaImportacao != sumario.ValorDaMultaAReceber)
                AdicionaErro(new Erro(++numeroDoErro, null, "Soma do valor da multa diferente do declarado."));

            if (totalDeOutrosAcrescimosDaImportacao != sumario.ValorDeOutrosAcrescimosAReceber)
                AdicionaErro(new Erro(++numeroDoErro, null, "Soma do valor de outros acréscimos diferente do declarado."));

            if (totalDosDescontosDaImportacao != sumario.ValorDosDescontosAAplicar)
                AdicionaErro(new Erro(++numeroDoErro, null, "Soma do valor dos descontos diferente do declarado."));

            if (totalDoTotalDaImportacao != sumario.ValorTotal)
                AdicionaErro(new Erro(++numeroDoErro, null, "Soma do valor total diferente do declarado."));

        }

        /// <summary>
        /// Builds a new ClienteFornecedorBO for each INCLUSAO line. It relies on IdMunicipio
        /// resolved during validation, which stays 0 if validation did not run.
        /// </summary>
        public List<ClienteFornecedorBO> CriaClientesFornecedores()
        {
            var clientesFornecedores = new List<ClienteFornecedorBO>();

            // Both ledger accounts come from parameterized settings and are checked before any
            // line is processed. A missing one throws with nothing built.
            var contaCliente = repositorio.ContasContabeis.ConsultaContaParametrizada("CONTA_CONTABIL_CLIENTES_MELMELIX");

            if(contaCliente == null)
                throw new Exception("Conta contábil de clientes não parametrizada!");

            var contaFornecedor = repositorio.ContasContabeis.ConsultaContaParametrizada("CONTA_CONTABIL_FORNECEDORES_MELMELIX");

            if (contaFornecedor == null)
                throw new Exception("Conta contábil de fornecedores não parametrizada!");

            foreach (var clifor in Itens.Select(i => i.ClienteFornecedor))
            {
                // Exact comparison, so only lines whose trimmed operation is "INCLUSAO" are
                // created.
                if (clifor.Operacao != "INCLUSAO")
                    continue;

                var cliforBO = new ClienteFornecedorBO();

                adapta(clifor, cliforBO);

                // The client account is linked only when IsCliente is "1", and the supplier
                // account only when IsFornecedor is "1"; otherwise each stays null.
                cliforBO.IdContaCliente = clifor.IsCliente == "1" ? contaCliente.Id : (int?)null;
                cliforBO.IdContaFornecedor = clifor.IsFornecedor == "1" ? contaFornecedor.Id : (int?)null;

                clientesFornecedores.Add(cliforBO);
            }

            return clientesFornecedores;
        }

        /// <summary>
        /// Applies every ALTERACAO line to the registered record that validation matched through
        /// its Id. The records are modified in place and returned for saving.
        /// </summary>
        public List<ClienteFornecedorBO> AlteraClientesFornecedores()
        {
            var listaDeClientesParaAlterar = new List<ClienteFornecedorBO> ();

            var listaClientesFornecedores = repositorio.ClientesFornecedores.ListaClientesFornecedores();

            // All registered clients/suppliers keyed by Id. ToDictionary throws on repeated ids.
            var clientesFornecedores = listaClientesFornecedores.ToDictionary(c => c.Id);

            foreach (var clifor in Itens.Select(i => i.ClienteFornecedor))
            {
                if (clifor.Operacao != "ALTERACAO")
                    continue;

                // The indexer throws KeyNotFoundException for an Id not present, such as 0 on a
                // line whose existence check did not pass.
                var cliforBO = clientesFornecedores[clifor.Id];

                if(cliforBO == null)
                    throw new Exception($"Cliente/fornecedor {clifor.Id} não encontrado!");

                // adapta overwrites the registered fields with the imported ones but leaves the
                // linked ledger accounts as stored.
                adapta(clifor, cliforBO);

                listaDeClientesParaAlterar.Add(cliforBO);
            }

            return listaDeClientesParaAlterar;
        }
        
        /// <summary>
        /// Creates a new payable for each INCLUSAO line. It must run before
        /// ContabilizaContasAPagar, which reads the object attached here.
        /// </summary>
        public List<ContaAPagarBO> CriaContaAPagar()
        {
            var listaDeContasAPagarParaIncluir = new List<ContaAPagarBO>();

            foreach (var contaAPagar in Itens.Where(i => i.ContaAPagar.IsInclusao).Select(i => i.ContaAPagar))
            {
                var contaAPagarBO = new ContaAPagarBO();

                // Attached to the view so that accounting reaches the same object.
                contaAPagar.ContaAPagarBO = contaAPagarBO;

                adapta(contaAPagar, contaAPagarBO);

                // Every created title takes the import's business unit.
                contaAPagarBO.IdUnidadeDeNegocio = IdUnidadeDeNegocio;

                listaDeContasAPagarParaIncluir.Add(contaAPagarBO);
            }

            return listaDeContasAPagarParaIncluir;
        }
        
        /// <summary>
        /// Applies each ALTERACAO line to the stored title that validation attached.
        /// </summary>
        public List<ContaAPagarBO> AlteraContasAPagar()
        {
            var listaDeContasAPagarParaAlterar = new List<ContaAPagarBO>();

            foreach (var contaAPagar in Itens.Where(i => i.ContaAPagar.IsAlteracao).Select(i => i.ContaAPagar))
            {
                var contaAPagarBO = contaAPagar.ContaAPagarBO;

                // The title is null when validation did not run or failed for the line; the method
                // then throws, and earlier lines in the loop have already been modified.
                if(contaAPagarBO == null)
                    throw new Exception("Conta a pagar " + contaAPagar.IdOrigem + " não encontrada!");

                adapta(contaAPagar, contaAPagarBO);

                contaAPagarBO.IdUnidadeDeNegocio = IdUnidadeDeNegocio;

                listaDeContasAPagarParaAlterar.Add(contaAPagarBO);
            }

            return listaDeContasAPagarParaAlterar;
        }

        /// <summary>
        /// Creates a new receivable for each INCLUSAO line and attaches it to its view for
        /// ContabilizaContasAReceber.
        /// </summary>
        public List<ContaAReceberBO> CriaContaAReceber()
        {
            var listaDeContasAReceberParaIncluir = new List<ContaAReceberBO>();

            foreach (var contaAReceber in Itens.Where(i => i.ContaAReceber.IsInclusao).Select(i => i.ContaAReceber))
            {
                var contaAReceberBO = new ContaAReceberBO();

                contaAReceber.ContaAReceberBO = contaAReceberBO;

                adapta(contaAReceber, contaAReceberBO);

                contaAReceberBO.IdUnidadeDeNegocio = IdUnidadeDeNegocio;
                // Protest settings are read from the BO's Cliente after adapta has filled
                // IdCliente and Repositorio. The change path below does not touch them.
                contaAReceberBO.IsProtestar = contaAReceberBO.Cliente.IsProtestar;
                contaAReceberBO.DiasProtesto = contaAReceberBO.Cliente.DiasProtesto;

                listaDeContasAReceberParaIncluir.Add(contaAReceberBO);
            }

            return listaDeContasAReceberParaIncluir;
        }
        
        /// <summary>
        /// Applies each ALTERACAO line to the stored receivable that validation attached, and
        /// throws when none is attached.
        /// </summary>
        public List<ContaAReceberBO> AlteraContasAReceber()
        {
            var listaDeContasAReceberParaAlterar = new List<ContaAReceberBO>();

            foreach (var contaAReceber in Itens.Where(i => i.ContaAReceber.IsAlteracao).Select(i => i.ContaAReceber))
            {
                var contaAReceberBO = contaAReceber.ContaAReceberBO;

                if (contaAReceberBO == null)
                    throw new Exception("Conta a receber " + contaAReceber.IdOrigem + " não encontrada!");

                adapta(contaAReceber, contaAReceberBO);

                contaAReceberBO.IdUnidadeDeNegocio = IdUnidadeDeNegocio;

                listaDeContasAReceberParaAlterar.Add(contaAReceberBO);
            }

            return listaDeContasAReceberParaAlterar;
        }

        /// <summary>
        /// Builds one principal entry per included or changed payable, plus an interest-provision
        /// entry when interest is above zero. The titles must already be attached: new ones by
        /// CriaContaAPagar, changed ones by validation. A line without an attached title throws on
        /// c.Id. Existing principal entries are reused by Id, while interest provisions for stored
        /// titles are deleted and rebuilt.
        /// </summary>
        public List<LancamentoContabilBO> ContabilizaContasAPagar()
        {
            var listaDeLancamentosContabeis = new List<LancamentoContabilBO>();

            // Deferred query. It is enumerated twice, for the ids and for the loop, and reads the
            // attached objects each time.
            var contasAPagar = Itens
                .Where(i => i.ContaAPagar.Operacao == "INCLUSAO" || i.ContaAPagar.Operacao == "ALTERACAO")
                .Select(i => i.ContaAPagar.ContaAPagarBO);

            // Titles with Id 0 have not been stored yet, so they cannot have entries to look up or
            // delete.
            var idsDasContasAPagar = contasAPagar
                .Where(c => c.Id > 0)
                .Select(c => c.Id)
                .Distinct()
                .ToList();

            // Principal entries already recorded for these titles, keyed by title id. ToDictionary
            // throws if one title has two such entries.
            var lancamentosContabeisDasContasAPagar = repositorio.LancamentosContabeis
                .Lista("ContasAPagar", idsDasContasAPagar)
                .ToDictionary(l => l.IdOrigem);

            // Debits the import's ledger account and credits the supplier's account, or 0 when the
            // supplier has none, by the principal. It carries the Id of an existing entry so that
            // entry is replaced, or 0 for a new one.
            LancamentoContabilBO contabilizaValorPrincipal(ContaAPagarBO contaAPagar, string numeroDocumento, int idLancamentoAtual)
            {
                // The history text concatenates numeroDocumento with no separator because it
                // already ends in a space. For example, "DOC.123 " yields "... DOC.123 VENCIMENTO
                // dd/MM/yyyy", and an empty value yields "... VENCIMENTO ...".
                var lancamentoContabilBO = new LancamentoContabilBO
                {
                    DataReferencia = contaAPagar.DataEmissao,
                    Historico = $"CONTA A PAGAR A {contaAPagar.Fornecedor.Nome} {numeroDocumento}VENCIMENTO {contaAPagar.DataVencimento:dd/MM/yyyy}",
                    Id = idLancamentoAtual,
                    IdAnoAgricola = contaAPagar.IdAnoAgricola,
                    IdEmpresa = contaAPagar.IdEmpresa,
                    IdOrigem = contaAPagar.Id,
                    IsTransferenciaDeSaldo=true,
                    NumeroDocumento = contaAPagar.NumeroDocumento,
                    Origem = "ContasAPagar",
                    Repositorio = repositorio,
                    Valor = contaAPagar.ValorPrincipal,
                };

                var partidaDebito = new LancamentoContabilBO.Partida
                {
                    IdContaContabil = IdContaContabil,
                    ValorDebito = contaAPagar.ValorPrincipal
                };

                var partidaCredito = new LancamentoContabilBO.Partida
                {
                    IdClienteFornecedor = contaAPagar.IdFornecedor,
                    IdContaContabil = contaAPagar.Fornecedor.IdContaFornecedor.GetValueOrDefault(),
                    ValorCredito = contaAPagar.ValorPrincipal
                };

                lancamentoContabilBO.AdicionaPartida(partidaDebito);
                lancamentoContabilBO.AdicionaPartida(partidaCredito);

                return lancamentoContabilBO;
            }

            // Same debit and credit sides as the principal entry, for the provisioned interest. It
            // always starts with Id 0 because earlier provisions were deleted.
            LancamentoContabilBO contabilizaProvisaoDeJuros(ContaAPagarBO contaAPagar, string numeroDocumento)
            {
                var lancamentoContabilBO = new LancamentoContabilBO
                {
                    Origem = "ProvisaoDeJuros",
                    IdOrigem = contaAPagar.Id,
                    DataReferencia = contaAPagar.DataEmissao.Value,
                    Historico = $"PROVISÃO DE JUROS A PAGAR A {contaAPagar.Fornecedor.Nome} VENCIMENTO {contaAPagar.DataVencimento:dd/MM/yyyy}",
                    IdAnoAgricola = contaAPagar.IdAnoAgricola,
                    IdEmpresa = contaAPagar.IdEmpresa,
                    NumeroDocumento = numeroDocumento,
                    IsTransferenciaDeSaldo = true,
                    Repositorio = repositorio,
                    Valor = contaAPagar.ValorDosJurosProvisionados,
                };

                var partidaDebito = new LancamentoContabilBO.Partida
                {
                    IdContaContabil = IdContaContabil,
                    ValorDebito = contaAPagar.ValorDosJurosProvisionados
                };

                var partidaCredito = new LancamentoContabilBO.Partida
                {
                    ValorCredito = contaAPagar.ValorDosJurosProvisionados,
                    IdContaContabil = contaAPagar.Fornecedor.IdContaFornecedor.GetValueOrDefault(),
                    IdClienteFornecedor = contaAPagar.IdFornecedor,
                };

                lancamentoContabilBO.AdicionaPartida(partidaDebito);
                lancamentoContabilBO.AdicionaPartida(partidaCredito);

                return lancamentoContabilBO;
            }

            // Interest provisions of the stored titles are deleted before rebuilding, so changed
            // interest amounts never leave a stale provision behind.
            repositorio.LancamentosContabeis.Exclui("ProvisaoDeJuros", idsDasContasAPagar);

            foreach (var contaAPagar in contasAPagar)
            {
                // Id 0 or no recorded entry means a new principal entry.
                var lancamentoContabilBO = contaAPagar.Id == 0 || !lancamentosContabeisDasContasAPagar.ContainsKey(contaAPagar.Id) ? null : lancamentosContabeisDasContasAPagar[contaAPagar.Id];

                // For example, number "123" becomes "DOC.123 ", and a blank number becomes an
                // empty string.
                var numeroDocumento = string.IsNullOrWhiteSpace(contaAPagar.NumeroDocumento) ? string.Empty : "DOC." + contaAPagar.NumeroDocumento + " ";

                var idLancamentoAtual = lancamentoContabilBO?.Id ?? 0;

                var valorPrincipal = contabilizaValorPrincipal(contaAPagar, numeroDocumento, idLancamentoAtual);

                listaDeLancamentosContabeis.Add(valorPrincipal);

                // Titles with zero interest get only the principal entry.
                if (contaAPagar.ValorDosJurosProvisionados > 0)
                {
                    var provisaoDeJuros = contabilizaProvisaoDeJuros(contaAPagar, numeroDocumento);

                    listaDeLancamentosContabeis.Add(provisaoDeJuros);
                }
            }

            return listaDeLancamentosContabeis;
        }

        /// <summary>
        /// Builds one principal entry per included or changed receivable, reusing the Id of an
        /// entry already recorded for it. The receivables must already be attached by
        /// CriaContaAReceber or validation. Unlike payables, no interest or other amounts are
        /// posted.
        /// </summary>
        public List<LancamentoContabilBO> ContabilizaContasAReceber()
        {
            var listaDeLancamentosContabeis = new List<LancamentoContabilBO>();

            // Deferred query, enumerated twice. A line without an attached receivable throws when
            // its Id is read.
            var contasAReceber = Itens
                .Where(i => i.ContaAReceber.IsInclusao || i.ContaAReceber.IsAlteracao)
                .Select(i => i.ContaAReceber.ContaAReceberBO);

            var idsDasContasAReceber = contasAReceber
                .Where(c => c.Id > 0)
                .Select(c => c.Id)
                .Distinct()
                .ToList();

            var lancamentosContabeisDasContasAReceber = repositorio.LancamentosContabeis
                .Lista("ContasAReceber", idsDasContasAReceber)
                .ToDictionary(l => l.IdOrigem);

            LancamentoContabilBO contabilizaValorPrincipal(ContaAReceberBO contaAReceber, string numeroDocumento, int idLancamentoAtual)
            {
                var lancamentoContabilBO = new LancamentoContabilBO
                {
                    DataReferencia = contaAReceber.DataEmissao,
                    Historico = $"CONTA A RECEBER DE {contaAReceber.Cliente.Nome} {numeroDocumento}VENCIMENTO {contaAReceber.DataVencimento:dd/MM/yyyy}",
                    Id = idLancamentoAtual,
                    IdAnoAgricola = contaAReceber.IdAnoAgricola,
                    IdEmpresa = contaAReceber.IdEmpresa,
                    IdOrigem = contaAReceber.Id,
                    IsTransferenciaDeSaldo = true,
                    NumeroDocumento = contaAReceber.NumeroDocumento,
                    Origem = "ContasAReceber",
                    Repositorio = repositorio,
                    Valor = contaAReceber.ValorPrincipal,
                };

                // The sides are reversed from payables: the client's account, or 0 when unset, is
                // debited, and the import's ledger account is credited.
                var partidaDebito = new LancamentoContabilBO.Partida
                {
                    IdClienteFornecedor = contaAReceber.IdCliente,
                    IdContaContabil = contaAReceber.Cliente.IdContaCliente.GetValueOrDefault(),
                    ValorDebito = contaAReceber.ValorPrincipal
                };

                var partidaCredito = new LancamentoContabilBO.Partida
                {
                    IdContaContabil = IdContaContabil,
                    ValorCredito = contaAReceber.ValorPrincipal
                };

                lancamentoContabilBO.AdicionaPartida(partidaDebito);
                lancamentoContabilBO.AdicionaPartida(partidaCredito);

                return lancamentoContabilBO;
            }

            // Each receivable gets exactly one entry, built with the existing entry's Id or 0.
            foreach (var contaAReceber in contasAReceber)
            {
                var lancamentoContabilBO = contaAReceber.Id == 0 || !lancamentosContabeisDasContasAReceber.ContainsKey(contaAReceber.Id) ? null : lancamentosContabeisDasContasAReceber[contaAReceber.Id];

                var numeroDocumento = string.IsNullOrWhiteSpace(contaAReceber.NumeroDocumento) ? string.Empty : "DOC." + contaAReceber.NumeroDocumento + " ";

                var idLancamentoAtual = lancamentoContabilBO?.Id ?? 0;

                var valorPrincipal = contabilizaValorPrincipal(contaAReceber, numeroDocumento, idLancamentoAtual);

                listaDeLancamentosContabeis.Add(valorPrincipal);
            }

            return listaDeLancamentosContabeis;
        }

        #region Adapta objetos

        /// <summary>
        /// Copies an imported client/supplier onto a new or registered business object. The "0"/"1"
        /// flags become booleans, where only "1" is true, and the country goes into
        /// CodigoIsoDoPais. Protest settings come from the system parameters, not from the line.
        /// </summary>
        private void adapta(ClienteFornecedor clifor, ClienteFornecedorBO cliforBO)
        {
            cliforBO.Ativo = clifor.Ativo == "1";
            cliforBO.Bairro = clifor.Bairro;
            cliforBO.Cep = clifor.Cep;
            cliforBO.Cnpj = clifor.Cnpj;
            cliforBO.Complemento = clifor.Complemento;
            cliforBO.Cpf = clifor.Cpf;
            cliforBO.Email = clifor.Email;
            cliforBO.EmailNFe = clifor.EmailNFe;
            cliforBO.EmailNotificacaoPagamentos = clifor.EmailNotificacaoPagamentos;
            cliforBO.Fax = clifor.Fax;
            cliforBO.FormaDeCobranca = clifor.FormaDeCobranca;
            cliforBO.IdMunicipio = clifor.IdMunicipio;
            cliforBO.InscricaoEstadual = clifor.InscricaoEstadual;
            cliforBO.InscricaoMunicipal = clifor.InscricaoMunicipal;
            cliforBO.IsCliente = clifor.IsCliente == "1";
            cliforBO.IsFornecedor = clifor.IsFornecedor == "1";
            cliforBO.Juridica = clifor.Juridica == "1";
            cliforBO.Logradouro = clifor.Logradouro;
            cliforBO.Nome = clifor.Nome;
            cliforBO.NomeFantasia = clifor.NomeFantasia;
            cliforBO.Numero = clifor.Numero;
            cliforBO.CodigoIsoDoPais = clifor.Pais;
            // An object loaded with its own repository keeps it; a new one takes the import's.
            cliforBO.Repositorio = cliforBO.Repositorio ?? repositorio;
            cliforBO.Rg = clifor.Rg;
            cliforBO.Telefone = clifor.Telefone;
            cliforBO.Telefone1 = clifor.Telefone1;
            cliforBO.Telefone2 = clifor.Telefone2;
            cliforBO.IsProtestar = IsProtestar;
            // The protest days are 0 whenever protesting is off, whatever the parameter holds.
            cliforBO.DiasProtesto = IsProtestar ? DiasProtesto : 0;
        }

        /// <summary>
        /// Fills a payable from the validated strings. Ids and amounts are parsed with ToInt and
        /// ToDecimal, and the origin and type are fixed to "Integracao" and "Titulo".
        /// </summary>
        private void adapta(ContaAPagar contaAPagar, ContaAPagarBO contaAPagarBO)
        {
            contaAPagarBO.CodigoDeBarras = contaAPagar.CodigoDeBarras;
            // The issue date comes from the import's transaction date, not from the line's
            // DataEmissao, which only selected the agricultural year.
            contaAPagarBO.DataEmissao = DataDaTransacao.Date;
            // .Value throws InvalidOperationException if the due date does not parse with
            // "dd/MM/yyyy". The same date becomes both the cash-flow date and the due date.
            contaAPagarBO.DataFluxoDeCaixa = contaAPagar.DataVencimento.ToDateTime("dd/MM/yyyy").Value;
            contaAPagarBO.DataVencimento = contaAPagarBO.DataFluxoDeCaixa;
            contaAPagarBO.FormaDeCobranca = contaAPagar.FormaDeCobranca;
            contaAPagarBO.IdAnoAgricola = contaAPagar.IdAnoAgricola;
            contaAPagarBO.IdEmpresa = contaAPagar.IdEmpresa.ToInt();
            contaAPagarBO.IdOrigem = contaAPagar.IdOrigem.ToInt();
            contaAPagarBO.IdFornecedor = contaAPagar.IdFornecedor;
            contaAPagarBO.IdMoeda = contaAPagar.IdMoeda.ToInt();
            contaAPagarBO.NumeroDocumento = contaAPagar.NumeroDocumento;
            contaAPagarBO.NumeroParcela = contaAPagar.NumeroParcela;
            contaAPagarBO.Observacoes = contaAPagar.Observacoes;
            contaAPagarBO.Origem = "Integracao";
            contaAPagarBO.Repositorio = repositorio;
            contaAPagarBO.Tipo = "Titulo";
            // Valor takes the informed total, which validation checked against principal +
            // interest.
            contaAPagarBO.Valor = contaAPagar.ValorTotal.ToDecimal();
            contaAPagarBO.ValorDosJurosProvisionados = contaAPagar.ValorDosJurosProvisionados.ToDecimal();
            contaAPagarBO.ValorPrincipal = contaAPagar.ValorPrincipal.ToDecimal();
        }

        /// <summary>
        /// Fills a receivable from the validated strings. The five amounts are copied separately,
        /// and no Valor or billing form is set here.
        /// </summary>
        private void adapta(ContaAReceber contaAReceber, ContaAReceberBO contaAReceberBO)
        {
            // The issue date is the current day, unlike payables, which use the import's
            // transaction date.
            contaAReceberBO.DataEmissao = DateTime.Today;
            contaAReceberBO.DataFluxoDeCaixa = contaAReceber.DataVencimento.ToDateTime("dd/MM/yyyy").Value;
            contaAReceberBO.DataVencimento = contaAReceberBO.DataFluxoDeCaixa;
            contaAReceberBO.IdAnoAgricola = contaAReceber.IdAnoAgricola;
            contaAReceberBO.IdCliente = contaAReceber.IdCliente;
            contaAReceberBO.IdEmpresa = contaAReceber.IdEmpresa.ToInt();
            contaAReceberBO.IdOrigem = contaAReceber.IdOrigem.ToInt();
            contaAReceberBO.IdMoeda = contaAReceber.IdMoeda.ToInt();
            contaAReceberBO.NumeroDocumento = contaAReceber.NumeroDocumento;
            contaAReceberBO.NumeroParcela = contaAReceber.NumeroParcela;
            contaAReceberBO.Observacoes = contaAReceber.Observacoes;
            contaAReceberBO.Origem = "Integracao";
            contaAReceberBO.Repositorio = repositorio;
            contaAReceberBO.Tipo = "Titulo";
            contaAReceberBO.ValorPrincipal = contaAReceber.ValorPrincipal.ToDecimal();
            contaAReceberBO.ValorDosJurosAReceber = contaAReceber.ValorDosJurosAReceber.ToDecimal();
            contaAReceberBO.ValorDaMultaAReceber = contaAReceber.ValorDaMultaAReceber.ToDecimal();
            contaAReceberBO.ValorDeOutrosAcrescimosAReceber = contaAReceber.ValorDeOutrosAcrescimosAReceber.ToDecimal();
            contaAReceberBO.ValorDosDescontosAAplicar = contaAReceber.ValorDosDescontosAAplicar.ToDecimal();
        }
        #endregion
    }
}
