/*
 * Holds the settings of an email account: description, SMTP server and port, domain, user,
 * password, SSL flag, token and reply-to address. Each setter ignores a value equal to the current
 * one (strings compared ordinally, so case matters) and otherwise stores it and passes the
 * property's Att entry to ln. Atualiza copies every one of these from a ContaDeEmailDTO, along
 * with the Id and TimeStamp inherited from BasicBO, so after it runs the object mirrors the DTO.
 */
using DataTransfer.DTO;
using System;

namespace Domain.Administracao {

    public class ContaDeEmailBO : BasicBO {
        private string descricao;
        private string servidorSMTP;
        private int porta;
        private string dominio;
        private string usuario;
        private string senha;
        private bool isSslHabilitado;
        private string token;
        private string emailParaResposta;

        public string Descricao {
            get {
                return descricao;
            }
            set {
                // Ordinal equality also treats two nulls as equal, so assigning null to a field
                // that is already null skips ln.
                if (string.Equals(descricao, value, StringComparison.Ordinal)) {
                    return;
                }
                descricao = value;
                ln(Att.Descricao);
            }
        }

        public string ServidorSMTP {
            get {
                return servidorSMTP;
            }
            set {
                if (string.Equals(servidorSMTP, value, StringComparison.Ordinal)) {
                    return;
                }
                servidorSMTP = value;
                ln(Att.ServidorSMTP);
            }
        }

        public int Porta {
            get {
                return porta;
            }
            set {
                // No range check is made; any int, including zero or a negative value, is stored
                // as given.
                if (porta == value) {
                    return;
                }
                porta = value;
                ln(Att.Porta);
            }
        }

        public string Dominio {
            get {
                return dominio;
            }
            set {
                if (string.Equals(dominio, value, StringComparison.Ordinal)) {
                    return;
                }
                dominio = value;
                ln(Att.Dominio);
            }
        }

        public string Usuario {
            get {
                return usuario;
            }
            set {
                if (string.Equals(usuario, value, StringComparison.Ordinal)) {
                    return;
                }
                usuario = value;
                ln(Att.Usuario);
            }
        }

        public string Senha {
            get {
                return senha;
            }
            set {
                if (string.Equals(senha, value, StringComparison.Ordinal)) {
                    return;
                }
                senha = value;
                ln(Att.Senha);
            }
        }

        public bool IsSslHabilitado {
            get {
                return isSslHabilitado;
            }
            set {
                if (isSslHabilitado == value) {
                    return;
                }
                isSslHabilitado = value;
                ln(Att.IsSslHabilitado);
            }
        }

        public string Token {
            get {
                return token;
            }
            set {
                if (string.Equals(token, value, StringComparison.Ordinal)) {
                    return;
                }
                token = value;
                ln(Att.Token);
            }
        }

        public string EmailParaResposta {
            get {
                return emailParaResposta;
            }
            set {
                if (string.Equals(emailParaResposta, value, StringComparison.Ordinal)) {
                    return;
                }
                emailParaResposta = value;
                ln(Att.EmailParaResposta);
            }
        }

        /// <summary>
        /// Every assignment runs through the property setters, so only fields whose values differ
        /// from the DTO's reach ln; the order carries no dependency, since no setter reads another
        /// field.
        /// </summary>
        public void Atualiza(ContaDeEmailDTO contaDTO) {
            Descricao = contaDTO.Descricao;
            Dominio = contaDTO.Dominio;
            EmailParaResposta = contaDTO.EmailParaResposta;
            // Unlike AprovacaoBO.Atualiza, this also copies Id and TimeStamp, which are BasicBO
            // members.
            Id = contaDTO.Id;
            IsSslHabilitado = contaDTO.IsSslHabilitado;
            Porta = contaDTO.Porta;
            Senha = contaDTO.Senha;
            ServidorSMTP = contaDTO.ServidorSMTP;
            TimeStamp = contaDTO.TimeStamp;
            Token = contaDTO.Token;
            Usuario = contaDTO.Usuario;
        }
    }
}
