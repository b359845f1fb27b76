/*
 * Models one cheque of a numbered sequence on a current account, tracking its status as a string
 * plus the issue date, payee and amount, with every property raising notify only when its value
 * actually changes. Emite turns a cheque into "Emitido" from a ChequeAEmitirDTO, and
 * AlteraSituacao moves it between statuses, refusing the transitions its switch forbids. Both
 * report a refusal as a plain Exception with a Portuguese message and change nothing.
 * EntityChanged and SequenciaChanged are PropertyChanged handlers that copy Id, TimeStamp,
 * IdSequencia and Repositorio from other objects, so once subscribed the cheque follows changes
 * made elsewhere.
 */
using DataTransfer;
using DataTransfer.DTO;
using Domain.entity;
using Domain.interfaces;
using System;
using System.ComponentModel;
using System.Reflection;

namespace Domain.Financeiro
{
    public class ChequeBO : BasicBO
    {
        int id;
        /// <summary>
        /// Overrides the base Id with the backing field above, keeping the same
        /// skip-if-equal-then-notify pattern as the other properties.
        /// </summary>
        public override int Id
        {
            get
            {
                return id;
            }

            set
            {
                if (this.id == value) return;
                this.id = value;
                notify("Id");
            }
        }
        byte[] timeStamp;
        public override byte[] TimeStamp
        {
            get
            {
                return timeStamp;
            }

            set
            {
                // object.Equals on two arrays compares references, so assigning a different array
                // with identical bytes still counts as a change and notifies; only the same
                // instance or two nulls are skipped.
                if (object.Equals(this.timeStamp, value)) return;
                this.timeStamp = value;
                notify("TimeStamp");
            }
        }
        int idSequencia;
        public int IdSequencia
        {
            get
            {
                return idSequencia;
            }

            set
            {
                if (this.idSequencia == value) return;
                this.idSequencia = value;
                notify("IdSequencia");
            }
        }

        int idContaCorrente;
        public int IdContaCorrente
        {
            get
            {
                return idContaCorrente;
            }

            set
            {
                if (this.idContaCorrente == value) return;
                this.idContaCorrente = value;
                notify("IdContaCorrente");
            }
        }

        int numero;
        public int Numero
        {
            get
            {
                return numero;
            }

            set
            {
                if (this.numero == value) return;
                this.numero = value;
                notify("Numero");
            }
        }

        string situacao;
        public string Situacao
        {
            get
            {
                return situacao;
            }

            set
            {
                if (string.Equals(this.situacao, value, StringComparison.Ordinal)) return;
                this.situacao = value;
                notify("Situacao");
            }
        }

        int? idClienteFornecedor;
        public int? IdClienteFornecedor
        {
            get
            {
                return idClienteFornecedor;
            }
            set
            {
                if (Nullable<int>.Equals(this.idClienteFornecedor, value)) return;
                this.idClienteFornecedor = value;
                notify("IdClienteFornecedor");
            }
        }

        string nomeDoFavorecido;
        public string NomeDoFavorecido
        {
            get
            {
                return nomeDoFavorecido;
            }

            set
            {
                if (string.Equals(this.nomeDoFavorecido, value, StringComparison.Ordinal)) return;
                this.nomeDoFavorecido = value;
                notify("NomeDoFavorecido");
            }
        }

        DateTime? dataDeEmissao;
        public DateTime? DataDeEmissao
        {
            get
            {
                return dataDeEmissao;
            }

            set
            {
                // Nullable.Equals treats two nulls as equal and null versus a value as different,
                // so clearing an already empty date raises nothing.
                if (Nullable.Equals(this.dataDeEmissao, value)) return;
                this.dataDeEmissao = value;
                notify("DataDeEmissao");
            }
        }

        decimal? valor;
        public decimal? Valor
        {
            get
            {
                return valor;
            }

            set
            {
                if (Nullable.Equals(this.valor, value)) return;
                this.valor = value;
                notify("Valor");
            }
        }
        /// <summary>
        /// Only the two statuses tested below block issuing; any other status, including null, "Não
        /// emitido", "Devolvido" or "Sustado", lets the cheque be issued. The date comes from the
        /// separate argument, the other fields from the DTO, and TimeStamp is left as it was.
        /// </summary>
        public void Emite(ChequeAEmitirDTO chequeAEmitir, DateTime dataDeEmissao)
        {
            // String == is ordinal and case-sensitive, so a status stored as "emitido" would not
            // match here.
            if (this.Situacao == "Emitido") throw new Exception($"O cheque {Numero} já foi emitido!");
            if (this.Situacao == "Cancelado") throw new Exception($"O cheque {Numero} está cancelado!");
            this.DataDeEmissao = dataDeEmissao;
            this.IdClienteFornecedor = chequeAEmitir.IdClienteFornecedor;
            this.NomeDoFavorecido = chequeAEmitir.NomeDoFavorecido;
            this.Situacao = "Emitido";
            this.Valor = chequeAEmitir.Valor;
        }
        /// <summary>
        /// Checks the current status against the requested one, then stores the requested status
        /// and the DTO's TimeStamp. The target is not checked against a fixed list, so any value
        /// the switch does not reject is stored. Example: a cheque in "Devolvido" asked to become
        /// "Cancelado" passes, since that case refuses only "Devolvido" and "Sustado".
        /// </summary>
        public void AlteraSituacao(AlteracaoDeSituacaoDeChequeDTO alteracaoDeSituacao)
        {
            switch (this.Situacao)
            {
                case "Não emitido":
                    if (alteracaoDeSituacao.Situacao == "Devolvido" || alteracaoDeSituacao.Situacao == "Sustado")
                        throw new Exception("Operação incompatível com cheques ainda não emitidos!");
                    break;
                // A cancelled cheque refuses "Cancelado", "Devolvido" and "Sustado", so only other
                // values such as "Não emitido" or "Emitido" can leave this state.
                case "Cancelado":
                    if (alteracaoDeSituacao.Situacao == "Cancelado")
                        throw new Exception("Cheque já cancelado!");
                    else
                    {
                        if (alteracaoDeSituacao.Situacao == "Devolvido" || alteracaoDeSituacao.Situacao == "Sustado")
                            throw new Exception("Operação incompatível com cheques cancelados!");

                    }
                    break;
                case "Devolvido":
                    if (alteracaoDeSituacao.Situacao == "Devolvido")
                        throw new Exception("Cheque já devolvido!");
                    else
                    {
                        if (alteracaoDeSituacao.Situacao == "Sustado")
                            throw new Exception("Operação incompatível com cheques devolvidos!");

                    }
                    break;
                case "Sustado":
                    if (alteracaoDeSituacao.Situacao == "Sustado")
                        throw new Exception("O cheque já foi sustado!");
                    break;
                // Any status not named above, such as "Emitido" or null (a switch on a null string
                // lands here), accepts every requested change.
                default:
                    break;
            }
            // Reached only when no case threw, so a refused request leaves both status and
            // TimeStamp untouched.
            this.Situacao = alteracaoDeSituacao.Situacao;
            this.TimeStamp = alteracaoDeSituacao.TimeStamp;
        }
        /// <summary>
        /// Mirrors Id and TimeStamp from a sender that must be a BasicEntity; other property names
        /// are ignored. Because these setters skip equal values, echoing back an unchanged value
        /// does not notify again.
        /// </summary>
        public void EntityChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "Id":
                    Id = (sender as BasicEntity).Id;
                    break;
                case "TimeStamp":
                    TimeStamp = (sender as BasicEntity).TimeStamp;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Reads Id and Repositorio from the sender by reflection, so the sender only needs public
        /// properties with those names, not any particular type.
        /// </summary>
        public void SequenciaChanged(object sender, PropertyChangedEventArgs e)
        {
            // Any failure, such as a missing property, a value of another type, or a null Id
            // failing the int cast, is swallowed, leaving IdSequencia and Repositorio as they
            // were.
            try
            {
                switch (e.PropertyName)
                {
                    case "Id":
                        this.IdSequencia = (int)sender.GetType().GetProperty("Id").GetValue(sender, null);
                        break;
                    case "Repositorio":
                        this.Repositorio = (IRepositorio)sender.GetType().GetProperty("Repositorio").GetValue(sender, null);
                        break;
                    default:
                        break;
                }
            }
            catch (Exception)
            {
                return;
            }
        }
    }
}
