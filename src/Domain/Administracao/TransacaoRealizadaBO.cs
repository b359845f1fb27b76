/*
 * Records one performed transaction: the client IP, computer and user names, the transaction and
 * screen names, its date and time, an optional origin id, a description and an optional Duracao
 * held as a DateTime. Every setter returns early when the value equals the stored one, comparing
 * strings ordinally and nullable values with Nullable.Equals, and otherwise stores it and passes
 * the property's Att entry to ln. No method copies a DTO in, so each field is set through its own
 * property.
 */
using System;

using DataTransfer.DTO;

namespace Domain.Administracao {
    public class TransacaoRealizadaBO : BasicBO {
        private string ip;
        private string transacao;
        private string nomeDoComputador;
        private string nomeDoUsuario;
        private DateTime dataEHora;
        private string tela;
        private int? idOrigem;
        private string descricao;
        private DateTime? duracao;

        public string Ip {
            get {
                return ip;
            }
            set {
                // Ordinal comparison makes "Admin" and "admin" different values, while two nulls
                // count as equal and skip ln.
                if (string.Equals(ip, value, StringComparison.Ordinal)) {
                    return;
                }
                ip = value;
                ln(Att.Ip);
            }
        }

        public string Transacao {
            get {
                return transacao;
            }
            set {
                if (string.Equals(transacao, value, StringComparison.Ordinal)) {
                    return;
                }
                transacao = value;
                ln(Att.Transacao);
            }
        }

        public string NomeDoComputador {
            get {
                return nomeDoComputador;
            }
            set {
                if (string.Equals(nomeDoComputador, value, StringComparison.Ordinal)) {
                    return;
                }
                nomeDoComputador = value;
                ln(Att.NomeDoComputador);
            }
        }

        public string NomeDoUsuario {
            get {
                return nomeDoUsuario;
            }
            set {
                if (string.Equals(nomeDoUsuario, value, StringComparison.Ordinal)) {
                    return;
                }
                nomeDoUsuario = value;
                ln(Att.NomeDoUsuario);
            }
        }

        public DateTime DataEHora {
            get {
                return dataEHora;
            }
            set {
                // DateTime.Equals compares ticks only, so the same instant with a different Kind
                // is treated as unchanged and not stored.
                if (DateTime.Equals(dataEHora, value)) {
                    return;
                }
                dataEHora = value;
                ln(Att.DataEHora);
            }
        }

        public string Tela {
            get {
                return tela;
            }
            set {
                if (string.Equals(tela, value, StringComparison.Ordinal)) {
                    return;
                }
                tela = value;
                ln(Att.Tela);
            }
        }

        public int? IdOrigem {
            get {
                return idOrigem;
            }
            set {
                // Two nulls are equal and null against any id differs, so clearing a set IdOrigem
                // does reach ln.
                if (Nullable.Equals<int>(idOrigem, value)) {
                    return;
                }
                idOrigem = value;
                ln(Att.IdOrigem);
            }
        }

        public string Descricao {
            get {
                return descricao;
            }
            set {
                if (string.Equals(descricao, value, StringComparison.Ordinal)) {
                    return;
                }
                descricao = value;
                ln(Att.Descricao);
            }
        }

        public DateTime? Duracao {
            get {
                return duracao;
            }
            set {
                // Same nullable rule as IdOrigem, applied to the DateTime held in Duracao.
                if (Nullable.Equals<DateTime>(duracao, value)) {
                    return;
                }
                duracao = value;
                ln(Att.Duracao);
            }
        }
    }
}
