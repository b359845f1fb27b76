/*
 * Holds the data of a service order and turns it into the financial and purchasing records tied to
 * it: attached files, a parts purchase invoice read from NF-e XML, billable faturáveis with
 * contract discounts and rebates, and a purchase order with installments. The client, the órgão do
 * empenho, the purchase order and the integration origin are read lazily from the shared
 * repository and then kept in fields. Orcamento entries join through AdicionaOrcamento, which
 * subscribes each one to PropertyChanged so that later Id and Repositorio changes reach it.
 * LancaNotaFiscalDePecas needs the purchase order already stored, because its nested builder reads
 * the parts item from it. The situation methods check SituacaoOS, change it and return the records
 * they built.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using Constants.VO;
using DataTransfer.DTO;
using Domain.ContabilidadeGerencial;
using Domain.Administracao;
using Domain.Financeiro;
using Domain.Frotas;
using Domain.Vendas;
using Domain.Estoques;
using Infra;
using Infra.NFe;
using Infra.Service;
using Infra.Service.MultipartParser;
using Infra.TypeExtension;
using nfe200;
using Newtonsoft.Json;

namespace Domain.Compras
{
    public class OrdemDeServicoFrotasBO : BasicBO
    {
        /// <summary>
        /// Cached id read from the system parameters. Zero means not loaded yet, so the getter
        /// queries again until it gets a positive value.
        /// </summary>
        private int idUsuarioAnonimo;
        /// <summary>
        /// Cached folder id for attachments; zero means not loaded yet, just like the field above.
        /// </summary>
        private int idPastaAnexos;
        /// <summary>
        /// Lazily loaded lookups. Each is assigned only inside its own getter and no member here
        /// clears it, so changing IdCliente or CnpjDoOrgaoDoEmpenho after a first read keeps
        /// returning the object loaded before.
        /// </summary>
        private ClienteFornecedorBO cliente;
        private ClienteFornecedorBO orgaoDoEmpenho;
        private OrdemDeCompraBO ordemDeCompra;
        private OrigemDeIntegracaoBO origemDaIntegracao;

        /// <summary>
        /// Backing fields of the order data. Each setter below first compares with the stored value
        /// and returns without calling ln when nothing changed. Strings are compared ordinally, so
        /// a change in letter case alone still counts as a change.
        /// </summary>
        private int idCliente;
        private string cnpjDoCliente;
        private string cnpjDoOrgaoDoEmpenho;
        private string numeroDaNotaDeEmpenho;
        private string numeroDaDotacao;
        private int numeroDaOS;
        private int? medicao;
        private int? numeroDoOrcamento;
        private DateTime dataDeFaturamento;
        private decimal valorTotal;
        private decimal valorDasPecas;
        private decimal valorDosServicos;
        private string situacaoOS;
        private string nomeOrgao;
        private string nomeDepartamento;
        private string nomeUnidade;
        private string nomeCentroDeCusto;
        private string placaOuIdentificacao;
        private int sequencia;
        /// <summary>
        /// Contract discount amounts. CriaOrdemDeCompra copies them into ValorNaoReembolsavel of
        /// the parts and services items.
        /// </summary>
        private decimal valorDescontoContratualPecas;
        private decimal valorDescontoContratualServicos;
        /// <summary>
        /// Rebate percentages, written as whole numbers (3 means 3%). A value above zero overrides
        /// the supplier's percentage in CriaOrdemDeCompra. AtualizaPercentagensDeDesconto forces
        /// them to zero when the matching value of the order is zero.
        /// </summary>
        private decimal percentagemDeRebatePecas;
        private decimal percentagemDeRebateServicos;
        private string formaDePagamento;

        /// <summary>
        /// Reads ID_USUARIO_ANONIMO once and reuses it. A zero result throws and is left in the
        /// field, so the next read queries the parameter again instead of returning zero.
        /// </summary>
        public int IdUsuarioAnonimo
        {
            get
            {
                if (idUsuarioAnonimo > 0) return idUsuarioAnonimo;

                idUsuarioAnonimo = repositorio.ParametrosDeSistema
                    .ValorDeParametroAsInt("ID_USUARIO_ANONIMO");
                
                if (idUsuarioAnonimo == 0) throw new Exception("Cadastro do usuário não encontrado!");
                return idUsuarioAnonimo;
            }
        }
        /// <summary>
        /// Same caching rule as IdUsuarioAnonimo. Both AnexaDocumento and the closing-without-cost
        /// authorization file store into this folder.
        /// </summary>
        private int IdPastaAnexos
        {
            get
            {
                if (idPastaAnexos > 0) return idPastaAnexos;

                idPastaAnexos = repositorio.ParametrosDeSistema.ValorDeParametroAsInt("ID_PASTA_ANEXOS");
                if (idPastaAnexos == 0) throw new Exception("Pasta de anexos não definida!");
                return idPastaAnexos;
            }
        }
        /// <summary>
        /// Uses the entry type configured on the integration origin. Any exception falls back to
        /// CompraGestaoDeFrotas: a missing origin makes OrigemDaIntegracao throw, and a null
        /// IdTipoDeEntrada makes .Value throw InvalidOperationException. Because that getter stores
        /// nothing on failure, each read retries the lookup. LancaNotaFiscalDePecas uses the result
        /// to pick which CNPJ the invoice recipient must match.
        /// </summary>
        private int IdTipoDeEntrada
        {
            get
            {
                try
                {
                    return OrigemDaIntegracao.IdTipoDeEntrada.Value;
                }
                catch (Exception)
                {
                    return TipoDeEntradaVO.CompraGestaoDeFrotas.Id;
                }
            }
        }
        
        /// <summary>
        /// Besides IdCliente itself, the setter calls ln for Cliente, OrigemDaIntegracao and
        /// IdTipoDeEntrada, whose getters read IdCliente either directly or through the origin.
        /// </summary>
        public int IdCliente
        {
            get
            {
                return idCliente;
            }
            set
            {
                if (idCliente == value) return;
                idCliente = value;
                ln(jr.Cliente);
                ln(jr.OrigemDaIntegracao);
                ln(jr.IdTipoDeEntrada);
                ln(jr.IdCliente);
            }
        }
        public string CnpjDoCliente
        {
            get
            {
                return cnpjDoCliente;
            }
            set
            {
                if (string.Equals(cnpjDoCliente, value, StringComparison.Ordinal)) return;
                cnpjDoCliente = value;
                ln(jr.CnpjDoCliente);
            }
        }
        /// <summary>
        /// OrgaoDoEmpenho is looked up by this CNPJ. For reimbursable-expense entries,
        /// LancaNotaFiscalDePecas also compares it with the invoice recipient.
        /// </summary>
        public string CnpjDoOrgaoDoEmpenho
        {
            get
            {
                return cnpjDoOrgaoDoEmpenho;
            }
            set
            {
                if (string.Equals(cnpjDoOrgaoDoEmpenho, value, StringComparison.Ordinal)) return;
                cnpjDoOrgaoDoEmpenho = value;
                ln(jr.OrgaoDoEmpenho);
                ln(jr.CnpjDoOrgaoDoEmpenho);
            }
        }
        public string NumeroDaNotaDeEmpenho
        {
            get
            {
                return numeroDaNotaDeEmpenho;
            }
            set
            {
                if (string.Equals(numeroDaNotaDeEmpenho, value, StringComparison.Ordinal)) return;
                numeroDaNotaDeEmpenho = value;
                ln(jr.NumeroDaNotaDeEmpenho);
            }
        }
        public string NumeroDaDotacao
        {
            get
            {
                return numeroDaDotacao;
            }
            set
            {
                if (string.Equals(numeroDaDotacao, value, StringComparison.Ordinal)) return;
                numeroDaDotacao = value;
                ln(jr.NumeroDaDotacao);
            }
        }
        /// <summary>
        /// The OS number appears in attachment names, faturável descriptions and the purchase
        /// order's NumeroDoPedido, and it must appear in the parts invoice's complementary
        /// information.
        /// </summary>
        public int NumeroDaOS
        {
            get
            {
                return numeroDaOS;
            }
            set
            {
                if (numeroDaOS == value) return;
                numeroDaOS = value;
                ln(jr.NumeroDaOS);
            }
        }
        /// <summary>
        /// When null, the " Medição n" part is left out of the faturável descriptions;
        /// NumeroDoOrcamento works the same way for " Orçamento n".
        /// </summary>
        public int? Medicao
        {
            get
            {
                return medicao;
            }
            set
            {
                if (medicao == value) return;
                medicao = value;
                ln(jr.Medicao);
            }
        }
        public int? NumeroDoOrcamento
        {
            get
            {
                return numeroDoOrcamento;
            }
            set
            {
                if (numeroDoOrcamento == value) return;
                numeroDoOrcamento = value;
                ln(jr.NumeroDoOrcamento);
            }
        }
        /// <summary>
        /// Faturáveis take only its date part as DataDeCriacao. CriaOrdemDeCompra uses it as
        /// DataDeElaboracao, which is the base for installment due dates.
        /// </summary>
        public DateTime DataDeFaturamento
        {
            get
            {
                return dataDeFaturamento;
            }
            set
            {
                if (dataDeFaturamento == value) return;
                dataDeFaturamento = value;
                ln(jr.DataDeFaturamento);
            }
        }
        public decimal ValorTotal
        {
            get
            {
                return valorTotal;
            }
            set
            {
                if (valorTotal == value) return;
                valorTotal = value;
                ln(jr.ValorTotal);
            }
        }
        /// <summary>
        /// The parts value must equal the net product total of the parts invoice exactly. It is the
        /// base of the contract discount, and it divides in CarregaItemPecas, which skips the
        /// division when it is zero.
        /// </summary>
        public decimal ValorDasPecas 
        { 
            get
            {
                return valorDasPecas;
            }
            set
            {
                if (valorDasPecas == value) return;
                valorDasPecas = value;
                ln(jr.ValorDasPecas);
            }
        }
        public decimal ValorDosServicos
        {
            get
            {
                return valorDosServicos;
            }
            set
            {
                if (valorDosServicos == value) return;
                valorDosServicos = value;
                ln(jr.ValorDosServicos);
            }
        }
        /// <summary>
        /// Compared against literal strings: "Enviado para Financeiro" is the only state
        /// AtribuiSituacaoFaturada accepts, and "Sem Custo" blocks a second no-cost closing.
        /// </summary>
        public string SituacaoOS
        {
            get
            {
                return situacaoOS;
            }
            set
            {
                if (string.Equals(situacaoOS, value, StringComparison.Ordinal)) return;
                situacaoOS = value;
                ln(jr.SituacaoOS);
            }
        }
        public string NomeOrgao
        {
            get
            {
                return nomeOrgao;
            }
            set
            {
                if (string.Equals(nomeOrgao, value, StringComparison.Ordinal)) return;
                nomeOrgao = value;
                ln(jr.NomeOrgao);
            }
        }
        public string NomeDepartamento
        {
            get
            {
                return nomeDepartamento;
            }
            set
            {
                if (string.Equals(nomeDepartamento, value, StringComparison.Ordinal)) return;
                nomeDepartamento = value;
                ln(jr.NomeDepartamento);
            }
        }
        public string NomeUnidade
        {
            get
            {
                return nomeUnidade;
            }
            set
            {
                if (string.Equals(nomeUnidade, value, StringComparison.Ordinal)) return;
                nomeUnidade = value;
                ln(jr.NomeUnidade);
            }
        }
        public string NomeCentroDeCusto
        {
            get
            {
                return nomeCentroDeCusto;
            }
            set
            {
                if (string.Equals(nomeCentroDeCusto, value, StringComparison.Ordinal)) return;
                nomeCentroDeCusto = value;
                ln(jr.NomeCentroDeCusto);
            }
        }
        /// <summary>
        /// When empty, LancaNotaFiscalDePecas skips the plate check. CriaOrdemDeCompra also copies
        /// this value into PrazoDeEntrega.
        /// </summary>
        public string PlacaOuIdentificacao
        {
            get
            {
                return placaOuIdentificacao;
            }
            set
            {
                if (string.Equals(placaOuIdentificacao, value, StringComparison.Ordinal)) return;
                placaOuIdentificacao = value;
                ln(jr.PlacaOuIdentificacao);
            }
        }
        public int Sequencia
        {
            get
            {
                return sequencia;
            }
            set
            {
                if (sequencia == value) return;
                sequencia = value;
                ln(jr.Sequencia);
            }
        }
        public decimal ValorDescontoContratualPecas
        {
            get
            {
                return valorDescontoContratualPecas;
            }

            set
            {
                if (valorDescontoContratualPecas == value) return;
                valorDescontoContratualPecas = value;
                ln(jr.ValorDescontoContratualPecas);
            }
        }

        public decimal ValorDescontoContratualServicos
        {
            get
            {
                return valorDescontoContratualServicos;
            }
            set
            {
                if (valorDescontoContratualServicos == value) return;
                valorDescontoContratualServicos = value;
                ln(jr.ValorDescontoContratualServicos);
            }
        }

        public decimal PercentagemDeRebatePecas
        {
            get
            {
                return percentagemDeRebatePecas;
            }
            
            set
            {
                if (percentagemDeRebatePecas == value) return;
                percentagemDeRebatePecas = value;
                ln(jr.PercentagemDeRebatePecas);
            }
        }

        public decimal PercentagemDeRebateServicos
        {
            get
            {
                return percentagemDeRebateServicos;
            }
            set
            {
                if (percentagemDeRebateServicos == value) return;
                percentagemDeRebateServicos = value;
                ln(jr.PercentagemDeRebateServicos);
            }
        }

        public string FormaDePagamento
        {
            get
            {
                return formaDePagamento;
            }

            set
            {
                if (string.Equals(formaDePagamento, value, StringComparison.Ordinal)) return;
                formaDePagamento = value;
                ln(jr.FormaDePagamento);
            }
        }

        /// <summary>
        /// Highest Sequencia among the entries, or 0 when there are none; for sequences 1, 3, 2 it
        /// returns 3.
        /// </summary>
        public int SequenciaDeOrcamento 
        {
            get
            {
                return Orcamentos == null || !Orcamentos.Any() ? 
                    0 : Orcamentos.Max(o => o.Sequencia);
            }
        }

        /// <summary>
        /// Loads the client by IdCliente and throws if it is missing. The loaded object gets this
        /// repository only when it has none of its own.
        /// </summary>
        public ClienteFornecedorBO Cliente
        {
            get
            {
                if (cliente != null) return cliente;
                cliente = repositorio.ClientesFornecedores.Consulta(IdCliente);
                if (cliente == null) throw new Exception("Cliente não encontrado!");
                cliente.Repositorio = cliente.Repositorio ?? repositorio;
                return cliente;
            }
        }
        /// <summary>
        /// Looks the órgão up by CnpjDoOrgaoDoEmpenho. Its Id becomes IdSacado of the main
        /// faturável, so billing fails here when the CNPJ is not registered.
        /// </summary>
        public ClienteFornecedorBO OrgaoDoEmpenho
        {
            get
            {
                if (orgaoDoEmpenho != null) return orgaoDoEmpenho;
                orgaoDoEmpenho = repositorio.ClientesFornecedores
                    .ConsultaPeloCnpj(CnpjDoOrgaoDoEmpenho);
                if (orgaoDoEmpenho == null) throw new Exception("Órgão do empenho não encontrado!");
                orgaoDoEmpenho.Repositorio = orgaoDoEmpenho.Repositorio ?? repositorio;
                return orgaoDoEmpenho;
            }
        }
        /// <summary>
        /// Finds the purchase order by the same Origem string that CriaOrdemDeCompra writes,
        /// together with IdOrigem equal to this order's Id. Unlike Cliente, it always overwrites
        /// the repository of the loaded object.
        /// </summary>
        public OrdemDeCompraBO OrdemDeCompra
        {
            get
            {
                if (ordemDeCompra != null) return ordemDeCompra;
                ordemDeCompra = repositorio.OrdensDeCompras.Consulta("Ordem de Serviço DORNEVO", Id);
                if (ordemDeCompra == null) throw new Exception("Ordem de compra não encontrada!");
                ordemDeCompra.Repositorio = repositorio;
                return ordemDeCompra;
            }
        }
        /// <summary>
        /// Returns the first entry in insertion order, not the one with the lowest Sequencia. It
        /// throws when the list is empty.
        /// </summary>
        public Orcamento PrimeiroOrcamento
        {
            get
            {
                if (Orcamentos == null || !Orcamentos.Any()) throw new Exception("Orçamento não encontrado!");
                return Orcamentos.First();
            }
        }
        /// <summary>
        /// Loads the origin related to IdCliente. The origin supplies contract discounts, the
        /// due-date method and its number of days, the entry type and the client of rebate
        /// faturáveis.
        /// </summary>
        public OrigemDeIntegracaoBO OrigemDaIntegracao
        {
            get
            {
                if (origemDaIntegracao != null) return origemDaIntegracao;
                origemDaIntegracao = repositorio.OrigensDeIntegracao.ConsultaOrigemRelacionadaAoCliente(IdCliente);
                if (origemDaIntegracao == null) throw new Exception("Órgão do empenho não encontrado!");
                origemDaIntegracao.Repositorio = repositorio;
                return origemDaIntegracao;
            }
        }
        
        /// <summary>
        /// Get-only and created with the object, so it is never null. Change it through the
        /// Adiciona and Remove methods so that event subscriptions stay paired with the entries.
        /// </summary>
        public List<Orcamento> Orcamentos { get; } = new List<Orcamento>();

        /// <summary>
        /// Hands the order's repository to the entry now; the subscription keeps later Id and
        /// Repositorio changes of the order flowing into it. There is no duplicate check: adding
        /// the same entry twice subscribes it twice.
        /// </summary>
        public void AdicionaOrcamento(Orcamento orcamento)
        {
            Orcamentos.Add(orcamento);
            orcamento.Repositorio = repositorio;
            PropertyChanged += orcamento.OrdemDeServicoChanged;
        }
        public void AdicionaOrcamentos(IEnumerable<Orcamento> orcamentos)
        {
            foreach (var orcamento in orcamentos)
            {
                AdicionaOrcamento(orcamento);
            }
        }
        /// <summary>
        /// Unsubscribes first and then removes the first matching entry. For an entry that is not
        /// in the list, both steps do nothing and no error is raised.
        /// </summary>
        public void RemoveOrcamento(Orcamento orcamento)
        {
            PropertyChanged -= orcamento.OrdemDeServicoChanged;
            Orcamentos.Remove(orcamento);
        }
        /// <summary>
        /// Iterates over a ToList copy because RemoveOrcamento changes Orcamentos, and changing a
        /// List while enumerating it directly throws InvalidOperationException.
        /// </summary>
        public void RemoveOrcamentos()
        {
            foreach (var orcamento in Orcamentos.ToList())
            {
                RemoveOrcamento(orcamento);
            }
        }
        
        /// <summary>
        /// Validates an uploaded file against the attachment type named by its PropertyName and
        /// builds an ArquivoBO for it; nothing is stored here. It returns null for an optional type
        /// that came with no file, so callers must handle null.
        /// </summary>
        public ArquivoBO AnexaDocumento(StreamContent documento)
        {
            var tipoDeAnexo = TipoDeAnexoDeOrdemDeServicoJMKVO.Tipo(documento.PropertyName);
            if (tipoDeAnexo == null) throw new Exception("Tipo " + documento.PropertyName + " não conhecido!");
            // Only the services XML and the bank slips may be omitted; every other known type must
            // come with a file.
            var anexoEObrigatorio = tipoDeAnexo != TipoDeAnexoDeOrdemDeServicoJMKVO.NotaFiscalDeServicosXml &&
                                    tipoDeAnexo != TipoDeAnexoDeOrdemDeServicoJMKVO.BoletosBancarios;

            // An empty FileName means nothing was uploaded for that field.
            if (string.IsNullOrEmpty(documento.FileName))
            {
                if (anexoEObrigatorio) throw new Exception("Arquivo " + tipoDeAnexo.Descricao + " não anexado!");
                return null;
            }
            
            // Content checks run on the bytes themselves, whatever the file name or extension
            // says.
            var ftc = new FileTypeChecker();
            if (tipoDeAnexo == TipoDeAnexoDeOrdemDeServicoJMKVO.NotaFiscalDePecasXml && !ftc.IsXml(documento.Data))
                throw new Exception(documento.FileName + " não é um arquivo XML válido!");
            // The services XML is checked only when it has more than 20 bytes, so a near-empty
            // upload passes without the XML test.
            if (tipoDeAnexo == TipoDeAnexoDeOrdemDeServicoJMKVO.NotaFiscalDeServicosXml && 
                documento.Data != null && documento.Data.Length > 20 && !ftc.IsXml(documento.Data))
                throw new Exception(documento.FileName + " não é um arquivo XML válido!");
            // The parts and services PDFs and the complementary invoice must be PDF.
            if (tipoDeAnexo == TipoDeAnexoDeOrdemDeServicoJMKVO.NotaFiscalDePecasPdf || 
                tipoDeAnexo == TipoDeAnexoDeOrdemDeServicoJMKVO.NotaFiscalDeServicosPdf || 
                tipoDeAnexo == TipoDeAnexoDeOrdemDeServicoJMKVO.NotaFiscalComplementar)
                if (!ftc.IsPdf(documento.Data))
                    throw new Exception(documento.FileName + " não é um arquivo PDF válido!");
            // The service request, the authorization and the bank slips accept either PDF or an
            // image.
            if (tipoDeAnexo == TipoDeAnexoDeOrdemDeServicoJMKVO.RequisicaoDeServicosExternos)
                if (!ftc.IsPdf(documento.Data) && !ftc.IsImage(documento.Data))
                    throw new Exception(documento.FileName + " não é um arquivo PDF ou de imagem válido!");
            if (tipoDeAnexo == TipoDeAnexoDeOrdemDeServicoJMKVO.AutorizacaoDeServico)
                if (!ftc.IsPdf(documento.Data) && !ftc.IsImage(documento.Data))
                    throw new Exception(documento.FileName + " não é um arquivo PDF ou de imagem válido!");
            if (tipoDeAnexo == TipoDeAnexoDeOrdemDeServicoJMKVO.BoletosBancarios)
                if (!ftc.IsPdf(documento.Data) && !ftc.IsImage(documento.Data))
                    throw new Exception(documento.FileName + " não é um arquivo PDF ou de imagem válido!");
            // Files larger than 2,048,000 bytes are rejected after the type checks.
            if (documento.Data != null && documento.Data.Length > 2048000)
                throw new Exception("O arquivo " + documento.FileName + " é maior que o limite permitido (Limite: 2MB)");
            // An Orcamento is required because the name uses its supplier.
            if (Orcamentos == null || !Orcamentos.Any())
                throw new Exception("Orçamento não encontrado!");

            var primeiroOrcamento = Orcamentos.First();
            
            // For example, supplier "X", OS 123 and type "Y" give the name "X - OS 123 - Y".
            // Tamanho is in kilobytes, truncated by integer division: 1500 bytes give 1. Origem
            // together with IdOrigem ties the file to this order.
            return new ArquivoBO
            {
                ArquivadoEm = DateTime.Now,
                Dados = documento.Data,
                Extensao = "." + documento.FileExtension,
                IdPasta = IdPastaAnexos,
                IdTipoDeDocumento = tipoDeAnexo.IdTipoDeDocumento,
                IdUsuario = IdUsuarioAnonimo,
                Nome = string.Format("{0} - OS {1} - {2}",
                    primeiroOrcamento.Fornecedor.Nome, NumeroDaOS, tipoDeAnexo.Descricao),
                Tamanho = documento.Data.Length / 1024,
                Origem = "Ordem de Serviço DORNEVO",
                IdOrigem = Id
            };
        }

        /// <summary>
        /// Reads a parts NF-e XML file, checks its issuer, recipient, value, OS number and plate
        /// against this order, and returns an unsaved NotaFiscalDeCompraBO holding one parts item.
        /// It needs at least one Orcamento and an existing purchase order.
        /// </summary>
        public NotaFiscalDeCompraBO LancaNotaFiscalDePecas(ArquivoBO arquivo)
        {
            object nfe;
            try
            {
                // Any parse failure is rethrown with a message naming the parts invoice and the
                // original cause.
                nfe = new NFeDeserializer().Deserialize(new MemoryStream(arquivo.Dados));
            }
            catch (Exception erro)
            {
                throw new Exception("Falha na leitura da NF de peças XML.\nCausa: " + erro.Message + "!");
            }

            // The deserializer returns the layout-specific root type. Unsupported layouts stop
            // here, before any field is read.
            var typeOfNfe = nfe.GetType();
            if (!new VerificadorDeVersaoDeNFe().IsVersaoSuportada(typeOfNfe)) 
                throw new Exception($"XML versão {typeOfNfe} não suportada!");
            
            var emitente = new EmitenteDeNotaFiscalFactory().CriaEmitente(nfe);
            var destinatario = new DestinatarioDeNotaFiscalFactory().CriaDestinatario(nfe);
            // Plain string equality against the first entry's supplier CNPJ, so both values must
            // use the same formatting. First() throws on an empty list.
            if (emitente.CnpjCpf != Orcamentos.First().CnpjDoFornecedor)
                throw new Exception("O CNPJ do emitente da NF de peças não corresponde ao CNPJ que consta na OS!");
            // For reimbursable expenses the invoice must be addressed to the órgão do empenho; for
            // every other entry type it must be addressed to the purchase order's company,
            // compared with its unformatted CNPJ.
            if (IdTipoDeEntrada == TipoDeEntradaVO.DespesasReembolsaveisGestaoDeFrotas.Id && 
                destinatario.CnpjCpf != CnpjDoOrgaoDoEmpenho)
                throw new Exception("Destinatário da NF de peças incorreto!");
            if (IdTipoDeEntrada != TipoDeEntradaVO.DespesasReembolsaveisGestaoDeFrotas.Id &&
                destinatario.CnpjCpf != OrdemDeCompra.Empresa.CnpjCpfSemFormatacao)
                throw new Exception("Destinatário da NF de peças incorreto!");

            // The supplier comes from the first entry, and IdFornecedor.Value throws when that
            // entry has none. The nested builder later reads nota.Repositorio, so it is set here.
            var nota = new NotaFiscalDeCompraBO
            {
                Repositorio = repositorio,
                IdTipoDeEntrada = IdTipoDeEntrada,
                IdFornecedor = Orcamentos.First().IdFornecedor.Value,
                IdEmpresa = OrdemDeCompra.Empresa.Id
            };
            // The builder fills the nota from the XML and from this order.
            // CarregaValorLiquidoDaNota must run before CarregaItemPecas, which prices the item
            // from nota.ValorLiquido.
            var builder = new NotaFiscalDeFornecedorBuilder(this, nota);
            
            if (typeOfNfe == typeof(TNFeInfNFe))
            {
                var nfe200 = nfe as TNFeInfNFe;
                builder.CarregaValorLiquidoDaNota(nfe200);
                builder.CarregaDadosGerais(nfe200);
                builder.CarregaItemPecas();
            }
            else if (typeOfNfe == typeof(nfe310.TNFeInfNFe))
            {
                var nfeVersao310 = nfe as nfe310.TNFeInfNFe;
                builder.CarregaDadosGerais(nfeVersao310);
                builder.CarregaValorLiquidoDaNota(nfeVersao310);
                builder.CarregaItemPecas();
            }
            else 
            {
                // Any type past the version check that is neither 2.00 nor 3.10 is handled as
                // layout 4.00.
                var nfeVersao400 = nfe as nfe400.TNFeInfNFe;
                builder.CarregaDadosGerais(nfeVersao400);
                builder.CarregaValorLiquidoDaNota(nfeVersao400);
                builder.CarregaItemPecas();
            }

            // Runs after the item is added, so the retention merge sees the final item list.
            builder.CarregaRetencoes();

            // With the single item from CarregaItemPecas, ValorTotalDosProdutos equals the
            // invoice's net value and ValorLiquido equals that value less the proportional
            // discount, replacing the sum set by CarregaValorLiquidoDaNota.
            nota.ValorTotalDosProdutos = 
                nota.Itens.Sum(i => i.Valor);
            nota.ValorLiquido = 
                nota.Itens.Sum(i => i.ValorLiquido);
            // DataDeEntrada was set to today by CarregaDadosGerais, so the agricultural year is
            // the current one, not the year of emission.
            var anoAgricola = repositorio.AnosAgricolas.ConsultaAno(nota.DataDeEntrada);
            if (anoAgricola == null) throw new Exception(string.Format("Ano {0} não cadastrado!", nota.DataDeEntrada.Year));
            nota.IdAnoAgricola = anoAgricola.Id;
            // Exact decimal comparison with no tolerance: an invoice totalling 1000.01 against a
            // ValorDasPecas of 1000.00 is rejected.
            if (nota.ValorTotalDosProdutos != ValorDasPecas)
                throw new Exception("O valor da NF de peças não corresponde ao valor que consta na OS!");
            
            // The OS number has to appear in the invoice's complementary information. The plate is
            // checked only when the order has one.
            var obsParser = new ObservacoesDeNotaFiscalParser();
            if (!obsParser.ContemNumeroDaOrdemDeServico(nota.InformacoesComplementares, NumeroDaOS.ToString()))
                throw new Exception("A NF de peças não contém o número da OS!");
            if (!string.IsNullOrEmpty(PlacaOuIdentificacao) && 
                !obsParser.ContemPlacaDoVeiculo(nota.InformacoesComplementares, PlacaOuIdentificacao))
                throw new Exception("A NF de peças não contém a placa do veículo!");
            
            return nota;
        }

        /// <summary>
        /// Moves the order from "Enviado para Financeiro" to "Faturada" and returns the records
        /// that result: the main faturável, an optional rebate faturável and an integration event.
        /// </summary>
        public ResultadoDeAtribuicaoDeSituacaoFaturada AtribuiSituacaoFaturada(int idUsuario)
        {
            if (SituacaoOS != "Enviado para Financeiro")
                throw new Exception("Para esta operação, selecione apenas ordens de serviços que estejam na " +
                                    "situação Enviado para Financeiro!");
            
            // The situation changes before the results are built, so the object keeps "Faturada"
            // even if a builder below throws.
            SituacaoOS = "Faturada";
            // The rebate faturável is built only when the first entry's supplier bills its rebates
            // (Faturamento); otherwise it is null. Initializers run in written order: main
            // faturável, then rebate, then event.
            return new ResultadoDeAtribuicaoDeSituacaoFaturada
            {
                FaturavelPrincipal = CriaFaturavel(),
                FaturavelDoRebate = PrimeiroOrcamento.Fornecedor.FormaDeLancamentoDosRebates == Constants.Constants
                    .FormasDeLancamentoDeRebates.Faturamento ? CriaFaturavelDoRebate() : null,
                Evento = CriaEventoOrdemDeServicoFaturada(idUsuario)
            };
            
            // Builds the faturável from the loaded origin. The client is this order's client, and
            // the órgão do empenho is the sacado.
            FaturavelBO CriaFaturavel()
            {
                // The discount percentage is applied to the order value and rounded to two places:
                // parts of 1000.00 with a 5% contract discount give 50.00, so ValorMateriais is
                // 950.00. A zero percentage skips the arithmetic.
                var descontoContratualPecas = OrigemDaIntegracao.DescontoContratualPecas == 0m ? 
                    Decimal.Zero : Decimal.Round(ValorDasPecas * (OrigemDaIntegracao.DescontoContratualPecas / 100), 2);
                var descontoContratualServicos = OrigemDaIntegracao.DescontoContratualServicos == 0m ? 
                    Decimal.Zero : Decimal.Round(ValorDosServicos * (OrigemDaIntegracao.DescontoContratualServicos / 100), 2);
                var textoDeMedicao = !Medicao.HasValue ? string.Empty : $" Medição {Medicao}";
                var textoDeOrcamento = !NumeroDoOrcamento.HasValue 
                    ? string.Empty 
                    : $" Orçamento {NumeroDoOrcamento}";
                
                // "Dias corridos" adds calendar days to today. Any other method is handed to
                // MyDate.AdicionaDiasUteis with the same number of days.
                return new FaturavelBO
                {
                    DataDeVencimento = OrigemDaIntegracao.MetodoDeCalculoVencimentoFaturas == "Dias corridos"
                        ? DateTime.Today.AddDays(OrigemDaIntegracao.DiasVencimentoFaturas)
                        : new MyDate().AdicionaDiasUteis(DateTime.Today, OrigemDaIntegracao.DiasVencimentoFaturas),
                    Descricao = $"OS {NumeroDaOS}{textoDeMedicao}{textoDeOrcamento}",
                    IdCliente = IdCliente,
                    IdEmpresa = OrdemDeCompra.IdEmpresa,
                    IdOrigem = Id,
                    Origem = "Ordem de serviço",
                    Situacao = "Aguardando encaminhamento",
                    IdSacado = OrgaoDoEmpenho.Id,
                    ValorMateriais = ValorDasPecas - descontoContratualPecas,
                    ValorServicos = ValorDosServicos - descontoContratualServicos,
                    ValorTotal = ValorDasPecas + ValorDosServicos - descontoContratualPecas - descontoContratualServicos,
                    NumeroDaNotaDeEmpenho = NumeroDaNotaDeEmpenho,
                    NumeroDaDotacao = NumeroDaDotacao,
                    NomeDoDepartamento = NomeDepartamento,
                    NomeDaUnidade = NomeUnidade,
                    NomeDoCentroDeCustos = NomeCentroDeCusto,
                    PlacaOuIdentificacao = PlacaOuIdentificacao,
                    DataDeCriacao = DataDeFaturamento.Date
                };
            }
            
            // Rebate owed by the supplier: the origin's client is the client, and the supplier of
            // the first entry is the sacado. It uses the first entry's values with this order's
            // rebate percentages; for example, 3% of 1000.00 in parts gives 30.00.
            FaturavelBO CriaFaturavelDoRebate()
            {
                if (!PrimeiroOrcamento.IdFornecedor.HasValue) throw new Exception("Fornecedor não cadastrado!");
                var rebatePecas = decimal.Round(PrimeiroOrcamento.ValorDasPecas * (PercentagemDeRebatePecas / 100), 2);
                var rebateServicos = decimal.Round(PrimeiroOrcamento.ValorDosServicos * (PercentagemDeRebateServicos / 100), 2);
                var textoDeMedicao = !Medicao.HasValue ? string.Empty : $" Medição {Medicao}";
                var textoDeOrcamento = !NumeroDoOrcamento.HasValue 
                    ? string.Empty 
                    : $" Orçamento {NumeroDoOrcamento}";
                
                return new FaturavelBO
                {
                    DataDeVencimento = DateTime.Today,
                    Descricao = $"Rebate sobre a OS {NumeroDaOS}{textoDeMedicao}{textoDeOrcamento}",
                    IdCliente = OrigemDaIntegracao.IdCliente,
                    IdEmpresa = OrdemDeCompra.IdEmpresa,
                    IdOrigem = Id,
                    Origem = "Rebate",
                    Situacao = "Aguardando encaminhamento",
                    IdSacado = PrimeiroOrcamento.IdFornecedor.Value,
                    NumeroDaNotaDeEmpenho = NumeroDaNotaDeEmpenho,
                    NumeroDaDotacao = NumeroDaDotacao,
                    ValorMateriais = rebatePecas,
                    ValorServicos = rebateServicos,
                    ValorTotal = rebatePecas + rebateServicos,
                    NomeDoDepartamento = NomeDepartamento,
                    NomeDaUnidade = NomeUnidade,
                    NomeDoCentroDeCustos = NomeCentroDeCusto,
                    PlacaOuIdentificacao = PlacaOuIdentificacao,
                    DataDeCriacao = DateTime.Today
                };
            }
            
        }

        /// <summary>
        /// Closes the order as "Sem Custo" from any other situation, and returns the integration
        /// event and the authorization file built from the DTO.
        /// </summary>
        public ResultadoDeAtribuicaoDeSituacaoFaturadaSemCustos 
            AtribuiSituacaoFaturadaSemCustos(int idUsuario, EncerramentoDeOrdemDeServicoFrotasSemCustosDTO encerramento)
        {
            // Only a repeated no-cost closing is refused. The situation is set before the
            // parameter lookup for the file, so a missing parameter throws after the change.
            if (SituacaoOS == "Sem Custo") throw new Exception("Ordem já encerrada sem custos!");

            SituacaoOS = "Sem Custo";
            return new ResultadoDeAtribuicaoDeSituacaoFaturadaSemCustos
            {
                Evento = CriaEventoOrdemDeServicoFaturadaSemCustos(idUsuario),
                ArquivoDeAutorizacao = CriaArquivoDeAutorizacaoDeEncerramentoSemCustos(idUsuario, encerramento)
            };
        }

        /// <summary>
        /// A percentage is kept only when the matching value is nonzero: with parts at 0 and
        /// services at 500, the parts rebate becomes 0 and the services rebate takes the given
        /// value.
        /// </summary>
        public void AtualizaPercentagensDeDesconto(decimal percentagemDeDescontoPecas, decimal percentagemDeDescontoServicos)
        {
            PercentagemDeRebatePecas = ValorDasPecas == decimal.Zero ? decimal.Zero : percentagemDeDescontoPecas;
            PercentagemDeRebateServicos = ValorDosServicos == decimal.Zero ? decimal.Zero : percentagemDeDescontoServicos;
        }

        /// <summary>
        /// Same amounts and rounding as the faturável built inside AtribuiSituacaoFaturada, but it
        /// uses the origin passed in. The client is origem.IdCliente rather than this order's
        /// IdCliente, and it also sets Repositorio.
        /// </summary>
        public FaturavelBO CriaFaturavel(OrigemDeIntegracaoBO origem)
        {
            var descontoContratualPecas = origem.DescontoContratualPecas == 0m ?
                Decimal.Zero : Decimal.Round(ValorDasPecas * (origem.DescontoContratualPecas / 100), 2);
            var descontoContratualServicos = origem.DescontoContratualServicos == 0m ?
                Decimal.Zero : Decimal.Round(ValorDosServicos * (origem.DescontoContratualServicos / 100), 2);
            var textoDeMedicao = !Medicao.HasValue ? string.Empty : $" Medição {Medicao}";
            var textoDeOrcamento = !NumeroDoOrcamento.HasValue
                ? string.Empty
                : $" Orçamento {NumeroDoOrcamento}";

            return new FaturavelBO
            {
                DataDeCriacao = DataDeFaturamento.Date,
                DataDeVencimento = origem.MetodoDeCalculoVencimentoFaturas == "Dias corridos"
                        ? DateTime.Today.AddDays(origem.DiasVencimentoFaturas)
                        : new MyDate().AdicionaDiasUteis(DateTime.Today, origem.DiasVencimentoFaturas),
                Descricao = $"OS {NumeroDaOS}{textoDeMedicao}{textoDeOrcamento}",
                IdCliente = origem.IdCliente,
                IdEmpresa = OrdemDeCompra.IdEmpresa,
                IdOrigem = Id,
                IdSacado = OrgaoDoEmpenho.Id,
                NumeroDaDotacao = NumeroDaDotacao,
                NumeroDaNotaDeEmpenho = NumeroDaNotaDeEmpenho,
                NomeDaUnidade = NomeUnidade,
                NomeDoCentroDeCustos = NomeCentroDeCusto,
                NomeDoDepartamento = NomeDepartamento,
                Origem = "Ordem de serviço",
                PlacaOuIdentificacao = PlacaOuIdentificacao,
                Repositorio = repositorio,
                Situacao = "Aguardando encaminhamento",
                ValorMateriais = ValorDasPecas - descontoContratualPecas,
                ValorServicos = ValorDosServicos - descontoContratualServicos,
                ValorTotal = ValorDasPecas + ValorDosServicos - descontoContratualPecas - descontoContratualServicos,
            };
        }

        /// <summary>
        /// Rebate faturável based on this order's values and the first entry's supplier
        /// percentages. For example, parts of 2000.00 at 2.5% give 50.00. IdFornecedor.Value throws
        /// when the first entry has no supplier.
        /// </summary>
        public FaturavelBO CriaFaturavelDeRebate(OrigemDeIntegracaoBO origem, int idEmpresa)
        {
            var rebatePecas = decimal.Round(ValorDasPecas * (PrimeiroOrcamento.Fornecedor.PercentagemDeRebateMateriais / 100), 2);
            var rebateServicos = decimal.Round(ValorDosServicos * (PrimeiroOrcamento.Fornecedor.PercentagemDeRebateServicos / 100), 2);
            var textoDeMedicao = !Medicao.HasValue ? string.Empty : $" Medição {Medicao}";
            var textoDeOrcamento = !NumeroDoOrcamento.HasValue
                ? string.Empty
                : $" Orçamento {NumeroDoOrcamento}";

            return new FaturavelBO
            {
                DataDeCriacao = DataDeFaturamento.Date,
                DataDeVencimento = DateTime.Today,
                Descricao = $"Rebate sobre a OS {NumeroDaOS}{textoDeMedicao}{textoDeOrcamento}",
                IdCliente = origem.IdCliente,
                IdEmpresa = idEmpresa,
                IdSacado = PrimeiroOrcamento.IdFornecedor.Value,
                IdOrigem = Id,
                NomeDaUnidade = NomeUnidade,
                NomeDoCentroDeCustos = NomeCentroDeCusto,
                NomeDoDepartamento = NomeDepartamento,
                NumeroDaNotaDeEmpenho = NumeroDaNotaDeEmpenho,
                NumeroDaDotacao = NumeroDaDotacao,
                Origem = "Rebate",
                PlacaOuIdentificacao = PlacaOuIdentificacao,
                Repositorio = repositorio,
                Situacao = "Aguardando encaminhamento",
                ValorMateriais = rebatePecas,
                ValorServicos = rebateServicos,
                ValorTotal = rebatePecas + rebateServicos,
            };
        }

        /// <summary>
        /// Builds an approved purchase order with one item for parts and one for services, each
        /// added only when the entry's value is above zero, and spreads Total over the given
        /// payment terms. Nothing is saved here.
        /// </summary>
        public OrdemDeCompraBO CriaOrdemDeCompra(OrigemDeIntegracaoBO origem, Orcamento orcamento, int idEmpresa,
            ItemDeEstoqueBO itemDeEstoquePecas, ItemDeEstoqueBO itemDeEstoqueServicos, List<PrazoDePagamentoDTO> prazosDePagamento)
        {
            var compra = new OrdemDeCompraBO
            {
                CondicaoDePagamento = "Vide previsão financeira",
                DataDeElaboracao = DataDeFaturamento,
                FormaDePagamento = "Não especificado",
                IdCiente = origem.IdCliente,
                IdEmpresa = idEmpresa,
                IdFornecedor = orcamento.IdFornecedor.GetValueOrDefault(),
                IdMoeda = 1,
                IdOrigem = Id,
                NumeroDoPedido = NumeroDaOS.ToString(),
                Origem = "Ordem de Serviço DORNEVO",
                Paga = false,
                PrazoDeEntrega = PlacaOuIdentificacao,
                QuantidadeDeItens = 1,
                Repositorio = repositorio,
                Situacao = (int)Constants.Enumeration.SituacaoDeOrdemDeCompra.Aprovada,
                TipoDeOrdem = "Compra",
                Titulo = NomeCentroDeCusto
            };

            // The rebate uses the order's percentage when it is set and the supplier's materials
            // percentage otherwise. For example, 1000.00 at 3% is 30.00.
            if (orcamento.ValorDasPecas > decimal.Zero)
            {
                var desconto = PercentagemDeRebatePecas > decimal.Zero
                    ? decimal.Round(orcamento.ValorDasPecas * (PercentagemDeRebatePecas / 100), 2)
                    : decimal.Round(orcamento.ValorDasPecas * (orcamento.Fornecedor.PercentagemDeRebateMateriais / 100), 2);
                // The rebate reduces the item only when the supplier takes rebates as a discount;
                // otherwise the item stays at gross value and the rebate is billed through the
                // rebate faturável.
                var descontoFaturavel = orcamento.Fornecedor.FormaDeLancamentoDosRebates ==
                                        Constants.Constants.FormasDeLancamentoDeRebates.Desconto
                    ? desconto
                    : decimal.Zero;
                // A single unit priced at the entry's parts value. With a discount of 30.00 on
                // 1000.00, ValorDaCompra is 970.00. CarregaItemPecas later reads this Desconto to
                // split the discount over the invoice.
                var itemDaCompraDePecas = new OrdemDeCompraBO.ItemBO
                {
                    Desconto = descontoFaturavel,
                    Destino = "Consumo",
                    IdItemDeEstoque = itemDeEstoquePecas.Id,
                    IdUnidadeDeMedida = itemDeEstoquePecas.IdUnidade,
                    NomeDoItem = itemDeEstoquePecas.Nome,
                    Observacoes = string.Empty,
                    PrecoUnitario = orcamento.ValorDasPecas,
                    Prioridade = "Normal",
                    Quantidade = decimal.One,
                    Referencia = orcamento.NumeroDoOrcamento.ToString(),
                    ValorBruto = orcamento.ValorDasPecas,
                    ValorDaCompra = orcamento.ValorDasPecas - descontoFaturavel,
                    ValorUnitarioMedio = orcamento.ValorDasPecas - descontoFaturavel,
                    ValorNaoReembolsavel = ValorDescontoContratualPecas
                };
                compra.AdicionaItem(itemDaCompraDePecas);
                compra.Total += itemDaCompraDePecas.ValorDaCompra;
                compra.ValorAtualEmMoedaCorrente += itemDaCompraDePecas.ValorDaCompra;
            }

            // Same rule for services, using the supplier's services percentage as the fallback.
            if (orcamento.ValorDosServicos > decimal.Zero)
            {
                var desconto = PercentagemDeRebateServicos > decimal.Zero
                    ? decimal.Round(orcamento.ValorDosServicos * (PercentagemDeRebateServicos / 100), 2)
                    : decimal.Round(orcamento.ValorDosServicos * (orcamento.Fornecedor.PercentagemDeRebateServicos / 100), 2);
                var descontoFaturavel = orcamento.Fornecedor.FormaDeLancamentoDosRebates ==
                                        Constants.Constants.FormasDeLancamentoDeRebates.Desconto
                    ? desconto
                    : decimal.Zero;
                var itemDaCompraDeServicos = new OrdemDeCompraBO.ItemBO
                {
                    Desconto = descontoFaturavel,
                    Destino = "Consumo",
                    IdItemDeEstoque = itemDeEstoqueServicos.Id,
                    IdUnidadeDeMedida = itemDeEstoqueServicos.IdUnidade,
                    NomeDoItem = itemDeEstoqueServicos.Nome,
                    Observacoes = string.Empty,
                    PrecoUnitario = orcamento.ValorDosServicos,
                    Prioridade = "Normal",
                    Quantidade = decimal.One,
                    Referencia = orcamento.NumeroDoOrcamento.ToString(),
                    ValorBruto = orcamento.ValorDosServicos,
                    ValorDaCompra = orcamento.ValorDosServicos - descontoFaturavel,
                    ValorUnitarioMedio = orcamento.ValorDosServicos - descontoFaturavel,
                    ValorNaoReembolsavel = ValorDescontoContratualServicos
                };
                compra.AdicionaItem(itemDaCompraDeServicos);
                compra.Total += itemDaCompraDeServicos.ValorDaCompra;
                compra.ValorAtualEmMoedaCorrente += itemDaCompraDeServicos.ValorDaCompra;
            }

            // The header values are recomputed from the items, so they match the sum of the item
            // lines.
            compra.ValorBruto = compra.Itens.Sum(i => i.ValorBruto);
            compra.ValorAtualEmMoedaCorrente = compra.Itens.Sum(i => i.ValorDaCompra);
            compra.ValorLiquidoEmMoedaCorrente = compra.Itens.Sum(i => i.ValorDaCompra);
            
            // Each term adds its Dias to DataDeElaboracao and takes its Percentagem of Total,
            // rounded to two places. Installments are numbered from 1 in list order.
            var numeroDaParcela = 1;
            foreach (var prazo in prazosDePagamento)
            {
                var parcela = new OrdemDeCompraBO.Parcela
                {
                    DataVencimento = compra.DataDeElaboracao.AddDays(prazo.Dias),
                    Numero = numeroDaParcela ++,
                    Valor = decimal.Round(compra.Total * (prazo.Percentagem / 100), 2)
                };
                compra.AdicionaParcela(parcela);
            }

            // Rounding leftovers go to the first installment: a total of 100.00 split into three
            // terms of 33.33% gives 33.33 each, 99.99 in all, and the first becomes 33.34. With no
            // terms and a nonzero total, First() throws InvalidOperationException.
            var totalDasParcelas = compra.Parcelas.Sum(p => p.Valor);
            var diferenca = compra.Total - totalDasParcelas;
            if (diferenca != 0) compra.Parcelas.First().Valor += diferenca;
            
            return compra;
        }

        /// <summary>
        /// The event carries a JSON copy of the id, client, OS number and new situation. Classe
        /// names the payload type so that a reader knows what to deserialize.
        /// </summary>
        private EventoDeIntegracaoFrotasBO CriaEventoOrdemDeServicoFaturada(int idUsuario)
        {
            var infosDaOrdemDeServico = new OrdemDeServicoFrotasFaturada
            {
                IdOrdemDeServico = Id,
                IdCliente = IdCliente,
                NumeroDaOS = NumeroDaOS,
                Situacao = "Faturada"
            };

            return new EventoDeIntegracaoFrotasBO
            {
                Classe = "OrdemDeServicoFrotasFaturada",
                Dados = JsonConvert.SerializeObject(infosDaOrdemDeServico),
                DataEHoraDaCriacao = DateTime.Now,
                IdOrigem = Id,
                IdUsuario = idUsuario,
                Origem = "OrdemDeServicoDORNEVO",
                Repositorio = Repositorio
            };
        }

        /// <summary>
        /// Same event shape as for billing, with the no-cost payload and situation.
        /// </summary>
        private EventoDeIntegracaoFrotasBO CriaEventoOrdemDeServicoFaturadaSemCustos(int idUsuario)
        {
            var infosDaOrdemDeServico = new OrdemDeServicoFrotasFaturadaSemCustos
            {
                IdOrdemDeServico = Id,
                IdCliente = IdCliente,
                NumeroDaOS = NumeroDaOS,
                Situacao = "Sem Custo"
            };

            return new EventoDeIntegracaoFrotasBO
            {
                Classe = "OrdemDeServicoFrotasFaturadaSemCustos",
                Dados = JsonConvert.SerializeObject(infosDaOrdemDeServico),
                DataEHoraDaCriacao = DateTime.Now,
                IdOrigem = Id,
                IdUsuario = idUsuario,
                Origem = "OrdemDeServicoDORNEVO",
                Repositorio = Repositorio
            };
        }

        /// <summary>
        /// The document type comes from a system parameter and a zero value throws. The name reads
        /// Cliente.NomeFantasia, which loads the client and throws if it is not found.
        /// </summary>
        private ArquivoBO CriaArquivoDeAutorizacaoDeEncerramentoSemCustos(int idUsuario, EncerramentoDeOrdemDeServicoFrotasSemCustosDTO encerramento)
        {
            var idTipoDeDocumento = repositorio.ParametrosDeSistema
                .ValorDeParametroAsInt("DORNEVO_ID_TIPO_DOCUMENTO_AUTORIZACAO_OS_SEM_CUSTOS");
            if (idTipoDeDocumento == 0) throw new Exception("O tipo de documento de autorização de encerramento de OS sem custos não foi parametrizado!");

            return new ArquivoBO
            {
                ArquivadoEm = DateTime.Now,
                Dados = encerramento.ConteudoDoArquivoDeAutorizacao,
                Extensao = "." + encerramento.ExtensaoDoArquivoDeAutorizacao,
                IdPasta = IdPastaAnexos,
                IdTipoDeDocumento = idTipoDeDocumento,
                IdUsuario = idUsuario,
                Nome = $"AUTORIZAÇÃO DE ENCERRAMENTO SEM CUSTOS OS {Cliente.NomeFantasia}-{NumeroDaOS}",
                Tamanho = encerramento.ConteudoDoArquivoDeAutorizacao.Length / 1024,
                Origem = "Ordem de Serviço DORNEVO",
                IdOrigem = Id
            };
        }
        
        /// <summary>
        /// An Orcamento attached to the order, with its supplier and its parts and services values.
        /// Its IdOrdem and Repositorio follow the parent order through OrdemDeServicoChanged.
        /// </summary>
        public class Orcamento : BasicBO
        {
            private int? idFornecedor;
            private ClienteFornecedorBO fornecedor;

            private int idCliente;
            private int idOrdem;
            private int numeroDaOS;
            private int? medicao;
            private int numeroDoOrcamento;
            private string cnpjDoFornecedor;
            private decimal valorDasPecas;
            private decimal valorDosServicos;
            private decimal valorTotal;
            private int sequencia;
            private string urlNotaFiscalPecas;
            private string urlNotaFiscalServicos;

            public int IdCliente
            {
                get
                {
                    return idCliente;
                }
                set
                {
                    if (idCliente == value) return;
                    idCliente = value;
                    ln(jr.IdCliente);
                }
            }
            public int IdOrdem
            {
                get
                {
                    return idOrdem;
                }
                set
                {
                    if (idOrdem == value) return;
                    idOrdem = value;
                    ln(jr.IdOrdem);
                }
            }
            public int NumeroDaOS
            {
                get
                {
                    return numeroDaOS;
                }
                set
                {
                    if (numeroDaOS == value) return;
                    numeroDaOS = value;
                    ln(jr.NumeroDaOS);
                }
            }
            public int? Medicao
            {
                get
                {
                    return medicao;
                }
                set
                {
                    if (medicao == value) return;
                    medicao = value;
                    ln(jr.Medicao);
                }
            }
            public int NumeroDoOrcamento
            {
                get
                {
                    return numeroDoOrcamento;
                }
                set
                {
                    if (numeroDoOrcamento == value) return;
                    numeroDoOrcamento = value;
                    ln(jr.NumeroDoOrcamento);
                }
            }
            /// <summary>
            /// A new supplier id also drops the loaded supplier object.
            /// </summary>
            public int? IdFornecedor
            {
                get
                {
                    return idFornecedor;
                }
                set
                {
                    if (idFornecedor == value) return;
                    idFornecedor = value;
                    ln(jr.Fornecedor);
                    ln(jr.IdFornecedor);
                    fornecedor = null;
                }
            }
            public string CnpjDoFornecedor
            {
                get
                {
                    return cnpjDoFornecedor;
                }
                set
                {
                    if (string.Equals(cnpjDoFornecedor, value, StringComparison.Ordinal)) return;
                    cnpjDoFornecedor = value;
                    ln(jr.CnpjDoFornecedor);
                }
            }
            public decimal ValorDasPecas
            {
                get
                {
                    return valorDasPecas;
                }
                set
                {
                    if (valorDasPecas == value) return;
                    valorDasPecas = value;
                    ln(jr.ValorDasPecas);
                }
            }
            public decimal ValorDosServicos
            {
                get
                {
                    return valorDosServicos;
                }
                set
                {
                    if (valorDosServicos == value) return;
                    valorDosServicos = value;
                    ln(jr.ValorDosServicos);
                }
            }
            public decimal ValorTotal
            {
                get
                {
                    return valorTotal;
                }
                set
                {
                    if (valorTotal == value) return;
                    valorTotal = value;
                    ln(jr.ValorTotal);
                }
            }
            public int Sequencia
            {
                get
                {
                    return sequencia;
                }
                set
                {
                    if (sequencia == value) return;
                    sequencia = value;
                    ln(jr.Sequencia);
                }
            }
            public string UrlNotaFiscalPecas
            {
                get
                {
                    return urlNotaFiscalPecas;
                }
                set
                {
                    if (string.Equals(urlNotaFiscalPecas, value, StringComparison.Ordinal)) return;
                    urlNotaFiscalPecas = value;
                    ln(jr.UrlNotaFiscalPecas);
                }
            }
            public string UrlNotaFiscalServicos
            {
                get
                {
                    return urlNotaFiscalServicos;
                }
                set
                {
                    if (string.Equals(urlNotaFiscalServicos, value, StringComparison.Ordinal)) return;
                    urlNotaFiscalServicos = value;
                    ln(jr.UrlNotaFiscalServicos);
                }
            }

            /// <summary>
            /// Returns null when there is no supplier id. Otherwise it queries the repository on
            /// every read, replacing the field, and throws when the supplier is not found.
            /// </summary>
            public ClienteFornecedorBO Fornecedor
            {
                get
                {
                    if (!idFornecedor.HasValue) return null;
                    fornecedor = repositorio.ClientesFornecedores.Consulta(idFornecedor.Value);
                    if (fornecedor == null) throw new Exception("Fornecedor não encontrado!");
                    fornecedor.Repositorio = fornecedor.Repositorio ?? repositorio;
                    return fornecedor;
                }
            }

            /// <summary>
            /// Copies the parent's Id into IdOrdem and its Repositorio into this entry when those
            /// properties change; other property names are ignored. The sender must be the order:
            /// any other sender leaves ordem null and these two cases throw.
            /// </summary>
            public void OrdemDeServicoChanged(object sender, PropertyChangedEventArgs e)
            {
                var ordem = sender as OrdemDeServicoFrotasBO;
                switch (e.PropertyName)
                {
                    case "Id":
                        IdOrdem = ordem.Id;
                        break;
                    case "Repositorio":
                        Repositorio = ordem.Repositorio;
                        break;
                }
            }
        }

        /// <summary>
        /// Holders for what the situation methods return; the caller decides what to persist.
        /// FaturavelDoRebate is null when rebates are not billed.
        /// </summary>
        public class ResultadoDeAtribuicaoDeSituacaoFaturada
        {
            public EventoDeIntegracaoFrotasBO Evento { get; set; }
            public FaturavelBO FaturavelPrincipal{ get; set; }
            public FaturavelBO FaturavelDoRebate { get; set; }
        }
        public class ResultadoDeAtribuicaoDeSituacaoFaturadaSemCustos
        {
            public EventoDeIntegracaoFrotasBO Evento { get; set; }
            public ArquivoBO ArquivoDeAutorizacao { get; set; }
        }

        /// <summary>
        /// Fills a NotaFiscalDeCompraBO from the deserialized NF-e, with one overload per layout
        /// type, and reads the service order for the parts item and its discount.
        /// </summary>
        private class NotaFiscalDeFornecedorBuilder
        {
            private readonly OrdemDeServicoFrotasBO ordem;
            private readonly NotaFiscalDeCompraBO nota;

            public NotaFiscalDeFornecedorBuilder(OrdemDeServicoFrotasBO ordem, NotaFiscalDeCompraBO nota)
            {
                this.ordem = ordem;
                this.nota = nota;
            }

            /// <summary>
            /// Only TAmb.Item1 may be imported; any other environment throws the homologation
            /// message. Layout 2.00 reads the date-only dEmi.
            /// </summary>
            public void CarregaDadosGerais(TNFeInfNFe nfe)
            {
                if (nfe.ide.tpAmb != TAmb.Item1)
                    throw new Exception("Nota fiscal emitida em ambiente de homologação não pode ser importada!");

                // tpNF Item0 is ENTRADA and anything else is SAÍDA. The state pair below follows
                // this choice: for ENTRADA the destination state comes from the emitter and the
                // origin state from the recipient.
                nota.TipoDeOperacao = nfe.ide.tpNF == TNFeInfNFeIdeTpNF.Item0 ? "ENTRADA" : "SAÍDA";
                nota.DataDeEmissao = Convert.ToDateTime(nfe.ide.dEmi);
                nota.DataDeEntrada = DateTime.Today;
                nota.NumeroNotaFiscal = Convert.ToInt32(nfe.ide.nNF);
                nota.SerieNotaFiscal = nfe.ide.serie;
                nota.SiglaDoEstadoDeDestino = nota.TipoDeOperacao == "ENTRADA" ? 
                    nfe.emit.enderEmit.UF.ToString() 
                    : nfe.dest.enderDest.UF.ToString();
                nota.SiglaDoEstadoDeOrigem = nota.TipoDeOperacao == "ENTRADA" ? 
                    nfe.dest.enderDest.UF.ToString() 
                    : nfe.emit.enderEmit.UF.ToString();
                // Drops the three-character prefix of the Id attribute and keeps the next 44
                // characters. An Id shorter than 47 characters throws ArgumentOutOfRangeException.
                nota.ChaveDeAcesso = nfe.Id.Substring(3, 44);
                nota.NaturezaDaOperacao = nfe.ide.natOp;
                nota.InformacoesComplementares = nfe.infAdic == null ? null : nfe.infAdic.infCpl;
                // The due date comes from the duplicata only when there is exactly one and it has
                // dVenc. With none, several, or a missing dVenc, the emission date is used.
                var numeroDeDuplicatas = nfe.cobr == null || nfe.cobr.dup == null ? 
                    0 : nfe.cobr.dup.Length;
                nota.DataDeVencimento = numeroDeDuplicatas == 0 || numeroDeDuplicatas > 1 ||
                                        nfe.cobr.dup[0].dVenc == null 
                    ? new DateTime?(nota.DataDeEmissao) 
                    : Convert.ToDateTime(nfe.cobr.dup[0].dVenc);
            }

            /// <summary>
            /// Same as the 2.00 overload, but emission comes from dhEmi and only its date part is
            /// kept.
            /// </summary>
            public void CarregaDadosGerais(nfe310.TNFeInfNFe nfe)
            {
                if (nfe.ide.tpAmb != nfe310.TAmb.Item1)
                    throw new Exception("Nota fiscal emitida em ambiente de homologação não pode ser importada!");

                nota.TipoDeOperacao = nfe.ide.tpNF == nfe310.TNFeInfNFeIdeTpNF.Item0 ? "ENTRADA" : "SAÍDA";
                nota.DataDeEmissao = Convert.ToDateTime(nfe.ide.dhEmi).Date;
                nota.DataDeEntrada = DateTime.Today;
                nota.NumeroNotaFiscal = Convert.ToInt32(nfe.ide.nNF);
                nota.SerieNotaFiscal = nfe.ide.serie;
                nota.SiglaDoEstadoDeDestino = nota.TipoDeOperacao == "ENTRADA" ?
                    nfe.emit.enderEmit.UF.ToString()
                    : nfe.dest.enderDest.UF.ToString();
                nota.SiglaDoEstadoDeOrigem = nota.TipoDeOperacao == "ENTRADA" ?
                    nfe.dest.enderDest.UF.ToString()
                    : nfe.emit.enderEmit.UF.ToString();
                nota.ChaveDeAcesso = nfe.Id.Substring(3, 44);
                nota.NaturezaDaOperacao = nfe.ide.natOp;
                nota.InformacoesComplementares = nfe.infAdic == null ? null : nfe.infAdic.infCpl;
                var numeroDeDuplicatas = nfe.cobr == null || nfe.cobr.dup == null ?
                    0 : nfe.cobr.dup.Length;
                nota.DataDeVencimento = numeroDeDuplicatas == 0 || numeroDeDuplicatas > 1 ||
                                        nfe.cobr.dup[0].dVenc == null
                    ? new DateTime?(nota.DataDeEmissao)
                    : Convert.ToDateTime(nfe.cobr.dup[0].dVenc);
            }
            /// <summary>
            /// Identical to the 3.10 overload, using the 4.00 types.
            /// </summary>
            public void CarregaDadosGerais(nfe400.TNFeInfNFe nfe)
            {
                if (nfe.ide.tpAmb != nfe400.TAmb.Item1)
                    throw new Exception("Nota fiscal emitida em ambiente de homologação não pode ser importada!");

                nota.TipoDeOperacao = nfe.ide.tpNF == nfe400.TNFeInfNFeIdeTpNF.Item0 ? "ENTRADA" : "SAÍDA";
                nota.DataDeEmissao = Convert.ToDateTime(nfe.ide.dhEmi).Date;
                nota.DataDeEntrada = DateTime.Today;
                nota.NumeroNotaFiscal = Convert.ToInt32(nfe.ide.nNF);
                nota.SerieNotaFiscal = nfe.ide.serie;
                nota.SiglaDoEstadoDeDestino = nota.TipoDeOperacao == "ENTRADA" ?
                    nfe.emit.enderEmit.UF.ToString()
                    : nfe.dest.enderDest.UF.ToString();
                nota.SiglaDoEstadoDeOrigem = nota.TipoDeOperacao == "ENTRADA" ?
                    nfe.dest.enderDest.UF.ToString()
                    : nfe.emit.enderEmit.UF.ToString();
                nota.ChaveDeAcesso = nfe.Id.Substring(3, 44);
                nota.NaturezaDaOperacao = nfe.ide.natOp;
                nota.InformacoesComplementares = nfe.infAdic == null ? null : nfe.infAdic.infCpl;
                var numeroDeDuplicatas = nfe.cobr == null || nfe.cobr.dup == null ?
                    0 : nfe.cobr.dup.Length;
                nota.DataDeVencimento = numeroDeDuplicatas == 0 || numeroDeDuplicatas > 1 ||
                                        nfe.cobr.dup[0].dVenc == null
                    ? new DateTime?(nota.DataDeEmissao)
                    : Convert.ToDateTime(nfe.cobr.dup[0].dVenc);
            }
            /// <summary>
            /// Passes the list of tax names that carry retention to the nota's merge.
            /// </summary>
            public void CarregaRetencoes()
            {
                nota.MergeRetencoes(Constants.Constants.NomeDeImposto.NomesDeImpostosComRetencao);
            }

            /// <summary>
            /// Sums, over every det line, vProd plus freight, insurance and other expenses, minus
            /// discount; missing optional values count as zero. The XML uses a dot as the decimal
            /// separator, so it is replaced with a comma before parsing as pt-BR: "123.45" becomes
            /// 123.45.
            /// </summary>
            public void CarregaValorLiquidoDaNota(TNFeInfNFe nfe)
            {
                nota.ValorLiquido = 0;
                foreach (var det in nfe.det)
                {
                    var valorDosProdutos = Convert.ToDecimal(det.prod.vProd.Replace(".", ","), new CultureInfo("pt-BR"));
                    var valorDeFrete = det.prod.vFrete == null
                        ? decimal.Zero
                        : Convert.ToDecimal(det.prod.vFrete.Replace(".", ","), new CultureInfo("pt-BR"));
                    var valorDeSeguro = det.prod.vSeg == null
                        ? decimal.Zero
                        : Convert.ToDecimal(det.prod.vSeg.Replace(".", ","), new CultureInfo("pt-BR"));
                    var valorDeOutrasDespesas = det.prod.vOutro == null
                        ? decimal.Zero
                        : Convert.ToDecimal(det.prod.vOutro.Replace(".", ","), new CultureInfo("pt-BR"));
                    var valorDeDescontos = det.prod.vDesc == null
                        ? decimal.Zero
                        : Convert.ToDecimal(det.prod.vDesc.Replace(".", ","), new CultureInfo("pt-BR"));
                    // For a line with vProd 100.00, vFrete 10.00 and vDesc 5.00, the line value is
                    // 105.00.
                    var valorTotalDeAcrescimosEDescontos = valorDeFrete +
                                                           valorDeSeguro +
                                                           valorDeOutrasDespesas -
                                                           valorDeDescontos;
                    var valorDaLinha = valorDosProdutos + valorTotalDeAcrescimosEDescontos;
                    nota.ValorLiquido += valorDaLinha;
                }
            }

            /// <summary>
            /// Same per-line sum for the 3.10 types.
            /// </summary>
            public void CarregaValorLiquidoDaNota(nfe310.TNFeInfNFe nfe)
            {
                nota.ValorLiquido = 0;
                foreach (var det in nfe.det)
                {
                    var valorDosProdutos = Convert.ToDecimal(det.prod.vProd.Replace(".", ","), new CultureInfo("pt-BR"));
                    var valorDeFrete = det.prod.vFrete == null
                        ? decimal.Zero
                        : Convert.ToDecimal(det.prod.vFrete.Replace(".", ","), new CultureInfo("pt-BR"));
                    var valorDeSeguro = det.prod.vSeg == null
                        ? decimal.Zero
                        : Convert.ToDecimal(det.prod.vSeg.Replace(".", ","), new CultureInfo("pt-BR"));
                    var valorDeOutrasDespesas = det.prod.vOutro == null
                        ? decimal.Zero
                        : Convert.ToDecimal(det.prod.vOutro.Replace(".", ","), new CultureInfo("pt-BR"));
                    var valorDeDescontos = det.prod.vDesc == null
                        ? decimal.Zero
                        : Convert.ToDecimal(det.prod.vDesc.Replace(".", ","), new CultureInfo("pt-BR"));
                    var valorTotalDeAcrescimosEDescontos = valorDeFrete +
                                                           valorDeSeguro +
                                                           valorDeOutrasDespesas -
                                                           valorDeDescontos;
                    var valorDaLinha = valorDosProdutos + valorTotalDeAcrescimosEDescontos;
                    nota.ValorLiquido += valorDaLinha;
                }
            }

            /// <summary>
            /// Same per-line sum for the 4.00 types.
            /// </summary>
            public void CarregaValorLiquidoDaNota(nfe400.TNFeInfNFe nfe)
            {
                nota.ValorLiquido = 0;
                foreach (var det in nfe.det)
                {
                    var valorDosProdutos = Convert.ToDecimal(det.prod.vProd.Replace(".", ","), new CultureInfo("pt-BR"));
                    var valorDeFrete = det.prod.vFrete == null
                        ? decimal.Zero
                        : Convert.ToDecimal(det.prod.vFrete.Replace(".", ","), new CultureInfo("pt-BR"));
                    var valorDeSeguro = det.prod.vSeg == null
                        ? decimal.Zero
                        : Convert.ToDecimal(det.prod.vSeg.Replace(".", ","), new CultureInfo("pt-BR"));
                    var valorDeOutrasDespesas = det.prod.vOutro == null
                        ? decimal.Zero
                        : Convert.ToDecimal(det.prod.vOutro.Replace(".", ","), new CultureInfo("pt-BR"));
                    var valorDeDescontos = det.prod.vDesc == null
                        ? decimal.Zero
                        : Convert.ToDecimal(det.prod.vDesc.Replace(".", ","), new CultureInfo("pt-BR"));
                    var valorTotalDeAcrescimosEDescontos = valorDeFrete +
                                                           valorDeSeguro +
                                                           valorDeOutrasDespesas -
                                                           valorDeDescontos;
                    var valorDaLinha = valorDosProdutos + valorTotalDeAcrescimosEDescontos;
                    nota.ValorLiquido += valorDaLinha;
                }
            }

            /// <summary>
            /// Adds one item holding the whole invoice value. The stock item id comes from a system
            /// parameter and is matched against the existing purchase order's items, so
            /// CriaOrdemDeCompra's parts item must already be stored.
            /// </summary>
            public void CarregaItemPecas()
            {
                var idItemPecas = nota.Repositorio.ParametrosDeSistema
                    .ValorDeParametroAsInt("DORNEVO_ID_ITEM_DE_ESTOQUE_PECAS");
                if (idItemPecas == 0) throw new Exception("Item de estoque não parametrizado!");
                var itemPecas = nota.Repositorio.ItensDeEstoque.Consulta(idItemPecas);
                if (itemPecas == null) throw new Exception("Item de estoque não encontrado!");
                // Items without a stock id count as 0 and so never match, because a zero parameter
                // has already thrown.
                var itemOrdemDeCompra = ordem.OrdemDeCompra.Itens
                    .FirstOrDefault(i => i.IdItemDeEstoque.GetValueOrDefault() == idItemPecas);
                if (itemOrdemDeCompra == null) 
                    throw new Exception("Item da ordem de compra não encontrado!");
                // The purchase item's discount is scaled to the invoice value: invoice 980.00,
                // item discount 30.00 and order parts 1000.00 give 29.40, so ValorLiquido is
                // 950.60.
                var descontoFaturavel = ordem.ValorDasPecas == decimal.Zero ? 
                    decimal.Zero : decimal.Round(nota.ValorLiquido * itemOrdemDeCompra.Desconto / ordem.ValorDasPecas, 2);

                // The item links back to the purchase order and its item, and carries the OS
                // number as its order number. ValorAcrescimosEDescontos holds the discount as a
                // negative amount.
                var item = new NotaFiscalDeCompraBO.Item
                {
                    Destino = "Consumo",
                    Especificacoes = itemPecas.Nome,
                    IdCliente = ordem.IdCliente,
                    IdItem = idItemPecas,
                    IdItemDeOrdemDeCompra = itemOrdemDeCompra.Id,
                    IdOrdemDeCompra = itemOrdemDeCompra.IdOrdem,
                    IdUnidade = itemPecas.IdUnidade,
                    NumeroDoPedido = ordem.NumeroDaOS.ToString(),
                    Quantidade = decimal.One,
                    ValorUnitario = nota.ValorLiquido,
                    Valor = nota.ValorLiquido,
                    ValorDesconto = descontoFaturavel,
                    ValorAcrescimosEDescontos = -descontoFaturavel,
                    ValorLiquido = nota.ValorLiquido - descontoFaturavel,
                    ValorFinalLiquido = nota.ValorLiquido - descontoFaturavel
                };
                
                nota.AdicionaItem(item);
            }
        }
    }
}
