/*
 * Holds an email template for one company: its Tipo, the id of the email account it uses, subject
 * and text. The account itself is loaded lazily through repositorio.ContasDeEmails and cached in
 * conta until IdConta changes. Setters skip equal values and otherwise store the value and pass
 * the matching Att entry to ln. Atualiza copies a ModeloDeEmailDTO in through those setters.
 */
using System;

using DataTransfer.DTO;

namespace Domain.Administracao {
    public class ModeloDeEmailBO : BasicBO {
        private int idConta;
        /// <summary>
        /// Result of the Conta getter; null means not loaded yet.
        /// </summary>
        ContaDeEmailBO conta;
        private string tipo;
        private int idEmpresa;
        private string assunto;
        private string texto;

        public string Tipo {
            get {
                return tipo;
            }
            set {
                if (string.Equals(tipo, value, StringComparison.Ordinal)) {
                    return;
                }
                tipo = value;
                ln(Infra.TypeExtension.JustReflectionHack.ReflectBase.Att.Tipo);
            }
        }
        public int IdEmpresa {
            get {
                return idEmpresa;
            }
            set {
                if (idEmpresa == value) {
                    return;
                }
                idEmpresa = value;
                ln(Infra.TypeExtension.JustReflectionHack.ReflectBase.Att.IdEmpresa);
            }
        }

        public int IdConta {
            get {
                return idConta;
            }
            set {
                if (idConta == value)
                    return;
                idConta = value;
                // Conta is passed too because it is looked up from this id; clearing conta makes
                // the next Conta read query the new id, e.g. moving from 3 to 7 loads account 7,
                // while reassigning 3 keeps the cached account.
                ln(Infra.TypeExtension.JustReflectionHack.ReflectBase.Att.Conta);
                ln(Infra.TypeExtension.JustReflectionHack.ReflectBase.Att.IdConta);
                conta = null;
            }
        }

        public string Assunto {
            get {
                return assunto;
            }
            set {
                if (string.Equals(assunto, value, StringComparison.Ordinal)) {
                    return;
                }
                assunto = value;
                ln(Infra.TypeExtension.JustReflectionHack.ReflectBase.Att.Assunto);
            }
        }

        public string Texto {
            get {
                return texto;
            }
            set {
                if (string.Equals(texto, value, StringComparison.Ordinal)) {
                    return;
                }
                texto = value;
                ln(Infra.TypeExtension.JustReflectionHack.ReflectBase.Att.Texto);
            }
        }

        public ContaDeEmailBO Conta {
            get {
                if (null != conta)
                    return conta;
                // A missing account throws rather than returning null; the loaded account keeps
                // its own Repositorio if set and otherwise gets this object's repositorio.
                conta = repositorio.ContasDeEmails.ConsultaConta(idConta);
                if (null == conta)
                    throw new Exception("Conta de e-mail não encontrada!");
                conta.Repositorio = conta.Repositorio ?? repositorio;
                return conta;
            }
        }

        /// <summary>
        /// Copies the content fields and TimeStamp but not Id; setting IdConta here drops a cached
        /// account only when the id actually changes.
        /// </summary>
        public void Atualiza(ModeloDeEmailDTO modeloDTO) {
            Assunto = modeloDTO.Assunto;
            IdConta = modeloDTO.IdConta;
            IdEmpresa = modeloDTO.IdEmpresa;
            Texto = modeloDTO.Texto;
            TimeStamp = modeloDTO.TimeStamp;
            Tipo = modeloDTO.Tipo;
        }
    }
}
