/*
 * Prepares and sends e-mail notifications for fleet service orders. GeraNotificacoes loads the
 * first permitted company's e-mail template and the URL_BASE parameter. It then builds one DTO per
 * order, holding the first budget's supplier e-mail, an attachment-form URL from the database name
 * and the order's Uid, and an HTML body from the template. EnviaNotificacoes sends those DTOs
 * through the e-mail account of the first one, using a new EmailSender per message. Generation
 * must come first, since sending reads the IdContaDeEmail and Texto it fills.
 */
namespace Domain.Frotas
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using DataTransfer.DTO;
    using Domain.interfaces;
    using Infra.Email;
    using Domain.Compras;

    public class NotificacaoDeOrdemDeServicoFrotasService
    {
        private readonly IRepositorio repositorio;

        public NotificacaoDeOrdemDeServicoFrotasService(IRepositorio repositorio)
        {
            this.repositorio = repositorio;
        }

        public List<NotificacaoDeOrdemDeServicoJMKDTO> GeraNotificacoes(IEnumerable<int> idsOrdensDeServicos)
        {
            var notificacoes = new List<NotificacaoDeOrdemDeServicoJMKDTO>();
            // First() throws when the user has no permitted company.
            var empresa = repositorio.Empresas.ListaEmpresasPermitidas().First();
            empresa.Repositorio = empresa.Repositorio ?? repositorio;
            var modeloDeEmail= repositorio.ModelosDeEmails.Consulta("Notificação de ordem de serviço DORNEVO", empresa.Id);
            // This local function reads modeloDeEmail but runs only after the null check below.
            // Newlines become <br/>, then "[Número da OS]" and "[Link]" are replaced inside a body
            // tag that sets the font.
            string montaTexto(NotificacaoDeOrdemDeServicoJMKDTO notificacao)
            {
                return ("<body style='font-family: Calibri,Tahoma, Arial; font-size: 11pt'>" +
                    modeloDeEmail.Texto)
                    .Replace("\n", "<br/>")
                        .Replace("[Número da OS]", notificacao.NumeroDaOS.ToString())
                        .Replace("[Link]", notificacao.Url)
                    + "</body>";
            }
            if(modeloDeEmail == null)
                throw new Exception($"Modelo de e-mail para envio das notificações não encontrado!");
            modeloDeEmail.Repositorio = repositorio;
            var url=repositorio.ParametrosDeSistema.ValorDeParametro("URL_BASE");
            // The form link cannot be built without a base URL, so generation stops before any DTO
            // is made.
            if (string.IsNullOrEmpty(url))
                throw new Exception("Url base não parametrizada!");
            foreach (var ordemDeServico in repositorio.OrdensDeServicosFrotas.ListaOrdensIdentificadas(idsOrdensDeServicos))
            {
                ordemDeServico.Repositorio = repositorio;
                // One order without a budget aborts the whole batch.
                if (ordemDeServico.Orcamentos == null || !ordemDeServico.Orcamentos.Any())
                    throw new Exception("Orçamento não encontrado!");
                var notificacao = new NotificacaoDeOrdemDeServicoJMKDTO
                {
                    DataDoEnvio = DateTime.Today,
                    Email = ordemDeServico.Orcamentos.FirstOrDefault().Fornecedor.Email,
                    IdContaDeEmail = modeloDeEmail.IdConta,
                    IdOrdemDeServico = ordemDeServico.Id,
                    NumeroDaOS = ordemDeServico.NumeroDaOS,
                    Url = $"{url}/Documentos/OrdensDeServicos/FormularioDeAnexos/{repositorio.DatabaseName.ToLower()}/{ordemDeServico.Uid}"
                };
                notificacao.Texto = montaTexto(notificacao);
                notificacoes.Add(notificacao);
            }
            return notificacoes;
        }
        public void EnviaNotificacoes(List<NotificacaoDeOrdemDeServicoJMKDTO> notificacoes)
        {
            if (notificacoes == null || !notificacoes.Any())
                return;
            // Every notification is sent through the account of the first one; GeraNotificacoes
            // gives all of them the same IdContaDeEmail.
            var contaDeEmail = repositorio.ContasDeEmails.ConsultaConta(notificacoes.First().IdContaDeEmail);
            ParametrosParaEMail criaEmailDeNotificacao(NotificacaoDeOrdemDeServicoJMKDTO notificacao)
            {
                var parametrosParaEnvioDoEmail = new ParametrosParaEMail()
                {
                    Host = contaDeEmail.ServidorSMTP,
                    Porta = contaDeEmail.Porta,
                    NomeDoUsuario=contaDeEmail.Usuario,
                    Senha=contaDeEmail.Senha,
                    Token=contaDeEmail.Token,
                    IsSslHabilitado=contaDeEmail.IsSslHabilitado,
                    Remetente = contaDeEmail.Usuario,
                    Destinatarios = notificacao.Email.Split(';').ToList(),
                    EmailsParaResposta=contaDeEmail.EmailParaResposta,
                    Assunto = $"Faturamento da Ordem de Serviço {notificacao.NumeroDaOS}",
                    Texto = notificacao.Texto
                };
                return parametrosParaEnvioDoEmail;
            }
            if (contaDeEmail == null)
                throw new Exception($"Conta de e-mail para envio das notificações não encontrada!");
            contaDeEmail.Repositorio = repositorio;
            foreach (var notificacao in notificacoes)
            {
                var parametrosDeEmail = criaEmailDeNotificacao(notificacao);
                var sender = new EmailSender();
                // If Send throws, the remaining notifications are not sent.
                sender.Send(parametrosDeEmail, null);
            }
        }
    }
}
